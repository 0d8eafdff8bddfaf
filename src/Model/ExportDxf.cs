/*
 * Exports a Revit sheet to a DXF file. ExportSheet reads the area data through an operator, builds
 * the target path and calls CreateSheetView. GetSheetData turns each title block on the sheet into
 * a SheetData with its size, bounding box, scale ratio and a shift from the lowest-left title
 * block corner. GetViewPorts keeps only the viewports that show area plans. CreateSheetView draws
 * those viewports, then a frame and a title block for each sheet entry, and saves, showing any
 * exception in a message box.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using Autodesk.Revit.DB;
using Zenvavan.Operation;
using Zenvavan.TalvaVel.Tools.Cmd;
using Zenvavan.TalvaVel.Tools.Model;
using Zenvavan.Service;
using netDxf;

namespace Zenvavan.TalvaVel.Tools.Export.Model
{
    internal class ExportDxf : Export
    {
        /// <summary>
        /// Filled in the constructor with every viewport on the sheet; GetSheetData collects its
        /// own set again.
        /// </summary>
        private List<Viewport> vieports = new List<Viewport>();

        public ExportDxf(Document doc, ViewSheet sheet, DataArea data) : base(doc, sheet, data)
        {
            vieports = new FilteredElementCollector(doc, sheet.Id).OfClass(typeof(Viewport))?.Cast<Viewport>()?.ToList();
        }
        public override bool ExportSheet(Document doc, ViewSheet sheet, string path)
        {
            using (IOperator operation = new Operator())
            {
                // Reads the stored area data again, keyed by DataArea.Guid; only its ProjectType
                // is used below.
                operation.RunOperation(new GetDataArea(doc, DataArea.Guid), out DataArea data);
                PathExportFile = Path.Combine(path, Name + ".dxf");
                // Failures inside are shown in a message box, and then no document is returned.
                return CreateSheetView(PathExportFile, data.ProjectType) != null;
            }
        }

        private DxfDocument CreateSheetView(string path, ProjectType projectType)
        {
            try
            {
                // Viewports and the zero point come from the first entry only; with no title block
                // the list is empty, ElementAt(0) throws and the catch reports it.
                IEnumerable<SheetData> sheetDatas = GetSheetData();
                var dxf = new DxfDocument();
                //Viewport
                List<ViewportData> viewportDatas = GetViewPorts(sheetDatas.ElementAt(0).Viewports, sheetDatas.ElementAt(0).PointZero);
                int i = 0;

                // Each viewport writes its polylines; only the last also gets InsertDWFX with the
                // target path, so that call happens once per export.
                for (; viewportDatas.Count() > i; i++)
                {
                    viewportDatas[i].CreateLwPolylines(dxf, projectType);
                    if (i == viewportDatas.Count() - 1)
                    {
                        viewportDatas[i].InsertDWFX(dxf, path);
                    }
                    viewportDatas[i] = null;
                }
                viewportDatas = null;
                foreach (var sheetData in sheetDatas)
                {
                    // With a fixed scale of 100, SheetData's ScaleKooficient becomes 100 / 100 = 1
                    // on its first call.
                    int scale = 100;
                    sheetData.CreatePolyLine(projectType, scale, dxf);
                    sheetData.PlaceFrameBlock(dxf, projectType, scale, sheet);
                }
                // Saving comes after all entities are added; an exception above skips it.
                dxf.Save(path);
                return dxf;
            }
            catch (Exception ex)
            {
                // Returning null makes ExportSheet return false.
                MessageBox.Show(ex.GetBaseException() + ex.Message + ex.StackTrace);
                return null;

            }
        }

        /// <summary>
        /// Keeps area-plan viewports in collection order; null or empty input, or viewports without
        /// a document, give an empty list rather than null.
        /// </summary>
        private List<ViewportData> GetViewPorts(IEnumerable<Viewport> viewports, XYZ pointZero)
        {
            List<ViewportData> viewDatas = new List<ViewportData>();
            if (viewports != null && viewports.Count() > 0)
            {
                foreach (var item in viewports)
                {
                    if (item.Document != null)
                    {
                        if (item.Document.GetElement(item.ViewId) is View view && view.ViewType == ViewType.AreaPlan)
                        {
                            viewDatas.Add(new ViewportData(item, pointZero));
                        }
                    }
                }
            }
            return viewDatas;
        }

        /// <summary>
        /// Builds one SheetData per title block, all sharing the same viewport sequence, then sets
        /// a common PointZero and a per-entry ZeroShift.
        /// </summary>
        private IEnumerable<SheetData> GetSheetData()
        {
            var doc = sheet.Document;
            SheetData sheetData = null;
            IList<Element> titleBlocks = new FilteredElementCollector(doc, sheet.Id)
                .OfClass(typeof(FamilyInstance))
                .OfCategory(BuiltInCategory.OST_TitleBlocks).ToElements();
            var viewports = new FilteredElementCollector(doc, sheet.Id)
                .OfClass(typeof(Viewport))?.Cast<Viewport>();
            List<SheetData> sheetDatas = new List<SheetData>();
            if (titleBlocks != null || viewports != null && viewports.Count() > 0)
            {
                foreach (var titleBlock in titleBlocks)
                {
                    double height = titleBlock.get_Parameter(BuiltInParameter.SHEET_HEIGHT)
                         .AsDouble();
                    double width = titleBlock.get_Parameter(BuiltInParameter.SHEET_WIDTH)
                       .AsDouble();
                    var boundingBoxEntryPoints = titleBlock.get_BoundingBox(sheet);
                    sheetData = new SheetData
                    {
                        Height = height,
                        Width = width,
                        TitleBlockBoundingBox = boundingBoxEntryPoints,
                        Viewports = viewports
                    };
                    // Example: viewport view scale 200 with ScaleSheet 10 gives 200 / 10 / 10 =
                    // 2; with no viewport or no value the ratio is 1.
                    sheetData.ScaleRatio = viewports.FirstOrDefault()?.get_Parameter(BuiltInParameter.VIEWPORT_ATTACHED_VIEWSCALE)?.AsInteger() is int viewScale? viewScale / sheetData.ScaleSheet / sheetData.ScaleSheet:1;
                    sheetDatas.Add(sheetData);
                }
                if (sheetDatas.Count > 0)
                {
                    // The smallest Min.X and smallest Min.Y are taken separately, so PointZero can
                    // be a corner no single title block has.
                    double posX = sheetDatas.Select(e => e.TitleBlockBoundingBox.Min.X).OrderBy(e => e).First();
                    double posY = sheetDatas.Select(e => e.TitleBlockBoundingBox.Min.Y).OrderBy(e => e).First();
                    var pointZero = new XYZ(posX, posY, 0);
                    // ZeroShift is Min minus PointZero, both through FootToMm and times ScaleSheet
                    // and ScaleRatio. Example: a block whose Min equals PointZero gets (0, 0, 0);
                    // one further right gets a positive X scaled the same way.
                    sheetDatas.ForEach(e => { e.ZeroShift = new XYZ(e.TitleBlockBoundingBox.Min.X.FootToMm() * e.ScaleSheet * e.ScaleRatio, e.TitleBlockBoundingBox.Min.Y.FootToMm() * e.ScaleSheet * e.ScaleRatio, 0) - new XYZ(pointZero.X.FootToMm() * e.ScaleSheet * e.ScaleRatio, pointZero.Y.FootToMm() * e.ScaleSheet * e.ScaleRatio, 0); e.PointZero = pointZero; });
                }
            }
            return sheetDatas;
        }
    }
}
