/*
 * Writes a one-line .dat file holding a DWFX_SCALE value. The value comes from the sheet's first
 * area-plan viewport. The file name uses the same renaming rule as the DWFX export.
 */
using System;
using Autodesk.Revit.DB;
using System.IO;
using Zenvavan.TalvaVel.Tools.Cmd;
using Zenvavan.Operation;
using System.Linq;
using Zenvavan.TalvaVel.Tools.Model;

namespace Zenvavan.TalvaVel.Tools.Export.Model
{
    public class ExportDat : Export
    {

        public ExportDat(Document doc, ViewSheet sheet, DataArea data) : base(doc, sheet, data)
        { }

        internal override string GetName()
        {
            string name = base.GetName();
            // The base Apartment name starts with "150_". Dropping its first four characters and
            // adding "100_" turns "150_Tower" into "100_Tower".
            if (data.ProjectType == ProjectType.Apartment)
                name = "100_" + name.Substring(4);
            return name;
        }

        public override bool ExportSheet(Document doc, ViewSheet sheet, string path)
        {

            using (IOperator @operator = new Operator())
            {

                @operator.RunOperation(new GetDataArea(doc, DataArea.Guid), out DataArea data);

                string pathToFileCfg = Path.Combine(path, Name + ".dat");

                string scale = string.Empty;

                var viewports = new FilteredElementCollector(doc, sheet.Id)
                    .OfClass(typeof(Viewport))?.Cast<Viewport>();

                if (viewports.Count() > 0)
                {
                    // Only the first viewport that shows an area plan is used. If there is none,
                    // scale stays empty and the file holds just the key and a tab.
                    var viewport = viewports.FirstOrDefault(e =>
                {
                    if (doc.GetElement(e.ViewId) is View view)
                    {
                        return view.ViewType == ViewType.AreaPlan;
                    }
                    return false;
                });

                    if (viewport != null)
                    {
                        // Dividing by 10 twice and then multiplying by 10 is the same as dividing
                        // the view scale by 10, so a 1:100 view gives 10. The value is written
                        // with the invariant culture, so the decimal separator is a dot.
                        var scalePointPlan = (doc.GetElement(viewport.ViewId) as View).Scale / 10.0 / 10.0;
                        scalePointPlan *= 10;
                        scale = scalePointPlan.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    }
                }

                // FileMode.Create overwrites any earlier file with the same name.
                using (FileStream fs = new FileStream(pathToFileCfg, FileMode.Create, FileAccess.Write))
                {
                    using (StreamWriter writer = new StreamWriter(fs))
                    {
                        writer.Write("DWFX_SCALE\t" + scale);
                    }
                }
                PathExportFile = pathToFileCfg;
                return true;
            }
        }
    }
}
