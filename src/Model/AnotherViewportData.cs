using Autodesk.Revit.DB;
using Zenvavan.TalvaVel.Tools.Model;
using System.IO;
using Autodesk.Revit.UI;
using System.Windows;

namespace Zenvavan.TalvaVel.Tools.Export.Model
{
    /// <summary>
    /// Exports a single view to DXF next to the target file and appends its model-space entities to
    /// the DXF at dxfPath.
    /// </summary>
    class AnotherViewportData
    {
        private readonly Document doc;
        private readonly FileInfo dxfPath;
        public AnotherViewportData(Document doc, FileInfo dxfPath)
        {
            this.doc = doc;
            this.dxfPath = dxfPath;
        }


        //dxf
        public void CreateExport(View view)
        {

            var dxfOptions = new DXFExportOptions
            {

                FileVersion = ACADVersion.R2013,
            };
            // The file is written to the directory of dxfPath under the view name, so a later
            // export of a view with the same name overwrites it.
            doc.Export(dxfPath.DirectoryName, view.Name + ".dxf", new[] { view.Id }, dxfOptions);

            MessageBox.Show(Path.Combine(dxfPath.DirectoryName, view.Name + ".dxf"));
            MessageBox.Show(File.Exists(Path.Combine(dxfPath.DirectoryName, view.Name + ".dxf")) ? "yes" : "no");
            MessageBox.Show(netDxf.DxfDocument.CheckDxfFileVersion(Path.Combine(dxfPath.DirectoryName, view.Name + ".dxf"), out bool isBin).ToString());

            var viewDxf = netDxf.DxfDocument.Load(Path.Combine(dxfPath.DirectoryName, view.Name + ".dxf"));
            MessageBox.Show("-0-");
            MessageBox.Show(viewDxf.ToString());
            // Only entities referenced by the Model layout are carried over; other referenced
            // objects are dropped by the type check below. Each entity is cloned, since the
            // loaded document still owns it.
            var data = viewDxf.Layouts.GetReferences("Model");
            MessageBox.Show(data.Count.ToString());
            netDxf.DxfDocument targetDxf = netDxf.DxfDocument.Load(dxfPath.FullName);

            foreach (netDxf.DxfObject item in data)
            {
                if (item is netDxf.Entities.EntityObject ent)
                {
                    targetDxf.AddEntity((netDxf.Entities.EntityObject)ent.Clone());
                }
            }
            // Saving overwrites the target file in place.
            targetDxf.Save(dxfPath.FullName);

        }
    }
}
