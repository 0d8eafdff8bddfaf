/*
 * Checks that a sheet prints to a DWFX file with the expected print settings, and that a DXF
 * drawing picks that file up as an underlay.
 */
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using netDxf;
using netDxf.Entities;
using Xunit;
using Zenvavan.TalvaVel.Tools.Export.Model;
using Zenvavan.TalvaVel.Tools.Model;

namespace Export.Tests
{
    public class ExportDwfxTests
    {
        [Fact]
        public void PrintsTheSheetToDwfxWithTheSavedSetup()
        {
            var project = new Project(ProjectType.General);
            var export = new ExportDwfx(project.Doc, project.Sheet, project.Data);

            // After the export, the print manager holds the setting "AACprinter" with 100% zoom,
            // zero user margins and the last paper size in the printer's list.
            Assert.True(export.ExportSheet(project.Doc, project.Sheet, project.Folder));

            PrintManager printer = project.Doc.PrintManager;
            Assert.Equal("AACprinter", printer.PrintSetup.CurrentPrintSetting.Name);
            PrintParameters parameters = printer.PrintSetup.CurrentPrintSetting.PrintParameters;
            Assert.Equal((ZoomType.Zoom, 100), (parameters.ZoomType, parameters.Zoom));
            Assert.Equal((MarginType.UserDefined, 0d, 0d), (parameters.MarginType, parameters.UserDefinedMarginX, parameters.UserDefinedMarginY));
            Assert.Same(printer.PaperSizes.Cast<PaperSize>().Last(), parameters.PaperSize);
            string path = Path.Combine(project.Folder, "A101.dwfx");
            Assert.Equal(path, export.PathExportFile);
            Assert.True(File.Exists(path));
        }

        [Fact]
        public void FailedExportGivesNoPath()
        {
            var project = new Project(ProjectType.General);
            var export = new ExportDwfx(project.Doc, project.Sheet, project.Data);

            // A folder that does not exist makes the export fail, and the path then stays null.
            Assert.False(export.ExportSheet(project.Doc, project.Sheet, Path.Combine(project.Folder, "missing")));
            Assert.Null(export.PathExportFile);
        }

        [Fact]
        public void TheDxfTakesTheDwfxBesideItAsUnderlay()
        {
            var project = new Project(ProjectType.General);
            var viewportData = new ViewportData(project.Place(project.Plan(200)), XYZ.Zero);
            string pathDxf = Path.Combine(project.Folder, "A101.dxf");
            var dxf = new DxfDocument();

            // While no DWFX exists beside the DXF path, InsertDWFX adds nothing to model space.
            viewportData.InsertDWFX(dxf, pathDxf);
            Assert.Empty(dxf.Layouts.GetReferences("Model"));

            // Once A101.dwfx has been exported into the same folder, a second call adds a single
            // underlay with an X scale of 20, the value the DAT export writes for a viewport at
            // scale 200.
            new ExportDwfx(project.Doc, project.Sheet, project.Data).ExportSheet(project.Doc, project.Sheet, project.Folder);
            viewportData.InsertDWFX(dxf, pathDxf);
            var underlay = Assert.IsType<Underlay>(Assert.Single(dxf.Layouts.GetReferences("Model")));
            Assert.Equal(20, underlay.Scale.X);
        }
    }
}
