/*
 * Exports the sheet as a DWFX file after saving and applying print settings named "AACprinter" on
 * the document's print manager. The file name comes from GetName. PathExportFile is set only when
 * the export reports success.
 */
using Autodesk.Revit.DB;
using Zenvavan.Operation;
using Zenvavan.TalvaVel.Tools.Model;
using System.Linq;

namespace Zenvavan.TalvaVel.Tools.Export.Model
{
    public class ExportDwfx : Export
    {
        public ExportDwfx(Document doc, ViewSheet sheet, DataArea data) : base(doc, sheet, data)
        {
        }

        internal override string GetName()
        {
            string name = base.GetName();
            // This is the same renaming as the .dat export, so both files of an Apartment project
            // share the "100_" name.
            if (data.ProjectType == ProjectType.Apartment)
                name = "100_" + name.Substring(4);
            return name;
        }

        public override bool ExportSheet(Document doc, ViewSheet sheet, string path)
        {
            using (IOperator @operator = new Operator())
            {
                var printer = doc.PrintManager;

                printer.Apply();

                PrintSetup printSetup = printer.PrintSetup;

                printer.PrintToFile = true;
                // Zoom at 100 percent with zero user-defined margins places the sheet on the paper
                // without scaling or offset.
                var opt = printSetup.CurrentPrintSetting.PrintParameters;
                opt.ZoomType = ZoomType.Zoom;
                opt.Zoom = 100;
                opt.PaperPlacement = PaperPlacementType.Margins;
                opt.MarginType = MarginType.UserDefined;
                opt.UserDefinedMarginX = 0;
                opt.UserDefinedMarginY = 0;
                opt.HiddenLineViews = HiddenLineViewsType.VectorProcessing;
                opt.RasterQuality = RasterQualityType.Presentation;
                opt.ColorDepth = ColorDepthType.Color;
                opt.HideCropBoundaries = false;
                opt.HideReforWorkPlanes = true;
                opt.HideScopeBoxes = true;
                opt.HideUnreferencedViewTags = true;
                opt.ReplaceHalftoneWithThinLines = true;

                // The last entry in the print manager's paper size list is used, whatever size
                // that is.
                opt.PaperSize = printer.PaperSizes.Cast<PaperSize>().Last();
                // SaveAs stores the changed settings under this name, and the Apply that follows
                // makes them active for the print manager.
                printSetup.SaveAs("AACprinter");
                printer.Apply();

                DWFXExportOptions export = new DWFXExportOptions
                {
                    CropBoxVisible = true,
                    ExportingAreas = true,
                    ImageFormat = DWFImageFormat.Lossless,
                    ImageQuality = DWFImageQuality.High,
                    PaperFormat = ExportPaperFormat.Default,

                    ExportObjectData = false,
                    ExportTexture = false,
                };

                var viewSet = new ViewSet();
                viewSet.Insert(sheet);


                // Export writes into path using Name. The ".dwfx" path is recorded only when the
                // result is true; a false result leaves PathExportFile unchanged.
                if (doc.Export(path, Name, viewSet, export))
                {
                    PathExportFile = System.IO.Path.Combine(path, Name + ".dwfx");
                    return true;
                }
                return false;
            }
        }
    }
}
