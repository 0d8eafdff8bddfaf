/*
 * Checks the text file written for a sheet's export, holding the DWFX scale, and the name the
 * export is given for each project type.
 */
using System.IO;
using Autodesk.Revit.DB;
using Xunit;
using Zenvavan.TalvaVel.Tools.Export.Model;
using Zenvavan.TalvaVel.Tools.Model;
using Zenvavan.TalvaVel.Tools.Model.Parameter;

namespace Export.Tests
{
    public class ExportDatTests
    {
        [Fact]
        public void WritesTheScaleOfTheAreaPlanViewport()
        {
            var project = new Project(ProjectType.General);
            // An area plan at scale 200 is placed on the sheet; the file records 20 for it, after
            // a tab that follows the DWFX_SCALE key.
            project.Place(project.Plan(200));
            var export = new ExportDat(project.Doc, project.Sheet, project.Data);

            Assert.True(export.ExportSheet(project.Doc, project.Sheet, project.Folder));

            // The file is named after the sheet, A101, and is written into the given folder.
            string path = Path.Combine(project.Folder, "A101.dat");
            Assert.Equal(path, export.PathExportFile);
            Assert.Equal("DWFX_SCALE\t20", File.ReadAllText(path));
        }

        [Fact]
        public void SheetWithoutAreaPlanGivesAnEmptyScale()
        {
            var project = new Project(ProjectType.General);
            // A floor plan is not an area plan, so the key is written with nothing after the tab.
            project.Place(project.Plan(200, ViewType.FloorPlan));
            var export = new ExportDat(project.Doc, project.Sheet, project.Data);

            export.ExportSheet(project.Doc, project.Sheet, project.Folder);

            Assert.Equal("DWFX_SCALE\t", File.ReadAllText(export.PathExportFile));
        }

        [Fact]
        public void NameFollowsTheProjectType()
        {
            // Apartment projects get "100_Tower". A Harmonica project uses "A101" until a file
            // number is set, and then "12_harmonica".
            var apartment = new Project(ProjectType.Apartment);
            Assert.Equal("100_Tower", new ExportDat(apartment.Doc, apartment.Sheet, apartment.Data).Name);

            var harmonica = new Project(ProjectType.Harmonica);
            Assert.Equal("A101", new ExportDat(harmonica.Doc, harmonica.Sheet, harmonica.Data).Name);
            Project.With(harmonica.Doc.ProjectInformation, (ListOfParameters.Get.FileNumber, 12));
            Assert.Equal("12_harmonica", new ExportDat(harmonica.Doc, harmonica.Sheet, harmonica.Data).Name);
        }
    }
}
