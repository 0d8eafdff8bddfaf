/*
 * Runs the sheet-data export end to end into a DXF and checks what survives a save and reload:
 * each title block yields a frame polyline and an attribute block whose layer, block name and
 * values depend on the project type. Draw adds a scale-100 area plan and a 2 by 1 ft title block
 * at the origin. It then saves into the project's temporary folder and returns the model-space
 * entities. Tests set parameters or add further title blocks before calling it.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using netDxf;
using netDxf.Entities;
using Xunit;
using Zenvavan.TalvaVel.Tools.Export.Model;
using Zenvavan.TalvaVel.Tools.Export.Service;
using Zenvavan.TalvaVel.Tools.Model;
using Zenvavan.TalvaVel.Tools.Model.Parameter;

namespace Export.Tests
{
    /// <summary>
    /// The sheet's frame and title block, drawn into a DXF that is saved and read back.
    /// </summary>
    public class SheetDataDxfTests
    {
        private static List<DxfObject> Draw(Project project, ProjectType projectType, int scale = 100)
        {
            // Draw always adds these, so any title block a test places itself comes before this
            // one on the sheet.
            project.Place(project.Plan(100));
            project.TitleBlock(0, 0, 2, 1);
            var dxf = new DxfDocument();
            new ServiceSheetData().GetSheetData(project.Sheet, (datas, e) =>
            {
                foreach (SheetData sheetData in datas)
                {
                    // Frame size follows this scale argument and not the plan's: with the plan at
                    // 100 and a scale of 200 the frames come out half as large.
                    sheetData.CreatePolyLine(projectType, scale, dxf);
                    sheetData.PlaceFrameBlock(dxf, projectType, scale, project.Sheet);
                }
            });
            string path = Path.Combine(project.Folder, "A101.dxf");
            // Reading the saved file back checks that polylines, blocks and attributes survive
            // writing to disk, not only creation in memory.
            Assert.True(dxf.Save(path));
            return DxfDocument.Load(path).Layouts.GetReferences("Model");
        }

        /// <summary>
        /// ToDictionary throws on a repeated tag, so a block carrying duplicate attributes also
        /// fails the test.
        /// </summary>
        private static Dictionary<string, string> Values(Insert insert) => insert.Attributes.ToDictionary(e => e.Tag, e => e.Value);

        [Fact]
        public void GeneralDrawsTheFrameAndThePageNumber()
        {
            var project = new Project(ProjectType.General);
            // The page number is given as an integer and is expected back as the text "7".
            Project.With(project.Doc.ProjectInformation, (ListOfParameters.Get.PageNumber, 7));

            List<DxfObject> entities = Draw(project, ProjectType.General);

            var frame = Assert.Single(entities.OfType<LwPolyline>());
            Assert.Equal("RZ_FRAME", frame.Layer.Name);
            Assert.True(frame.IsClosed);
            // 2 ft by 1 ft in millimetres, times ScaleSheet 10.
            Assert.Equal(new[] { (0d, 0d), (0, 3048), (6096, 3048), (6096, 0) },
                frame.Vertexes.Select(e => (System.Math.Round(e.Position.X, 6), System.Math.Round(e.Position.Y, 6))));
            var insert = Assert.Single(entities.OfType<Insert>());
            Assert.Equal(("RZ_FRAME_SYM", "RZ_FRAME"), (insert.Block.Name, insert.Layer.Name));
            Assert.Equal("7", Values(insert)["PAGE_NO"]);
        }

        [Fact]
        public void AnotherScaleScalesEachFrameAndItsBlockAlike()
        {
            var project = new Project(ProjectType.General);
            // This block is placed before Draw adds the one at the origin, so its frame and insert
            // are listed first.
            project.TitleBlock(3, 0);

            List<DxfObject> entities = Draw(project, ProjectType.General, 200);

            // Half the figures of scale 100; the first frame lies 3 ft to the right of the second.
            Assert.Equal(new[] { (4572d, 0d), (4572, 1524), (7620, 1524), (7620, 0), (0, 0), (0, 1524), (3048, 1524), (3048, 0) },
                entities.OfType<LwPolyline>().SelectMany(e => e.Vertexes).Select(e => (System.Math.Round(e.Position.X, 6), System.Math.Round(e.Position.Y, 6))));
            // At this scale each insert lies 50 to the left of its frame's top-right corner and
            // 57.5 below it.
            Assert.Equal(new[] { (7570d, 1466.5d), (2998, 1466.5) },
                entities.OfType<Insert>().Select(e => (System.Math.Round(e.Position.X, 6), System.Math.Round(e.Position.Y, 6))));
        }

        [Fact]
        public void JerusalemDrawsTheMainTable()
        {
            var project = new Project(ProjectType.Jerusalem);
            ListOfParameters list = ListOfParameters.Get;
            // All values are strings and pass through unchanged, so "750.10" keeps its trailing
            // zero in ELEVATION.
            Project.With(project.Doc.ProjectInformation, (list.OldX, "180.5"), (list.OldY, "630.25"), (list.HeightBuilding, "24"),
                (list.OldAltitude0Level, "750.10"), (list.SiteArea, "1200"), (list.ProjectName, "Tower"));

            List<DxfObject> entities = Draw(project, ProjectType.Jerusalem);

            Assert.Equal("AREA_PLAN_MAIN_FRAME", Assert.Single(entities.OfType<LwPolyline>()).Layer.Name);
            var insert = Assert.Single(entities.OfType<Insert>());
            Assert.Equal(("AREA_PLAN_MAIN_TABLE", "AREA_PLAN_MAIN_TABLE"), (insert.Block.Name, insert.Layer.Name));
            Assert.Equal(new Dictionary<string, string>
            {
                ["X"] = "180.5", ["Y"] = "630.25", ["BUILDING_HEIGHT"] = "24", ["ELEVATION"] = "750.10",
                ["SCALE"] = "100", ["LOT_AREA"] = "1200", ["PROJECT"] = "Tower"
            }, Values(insert));
        }

        [Fact]
        public void TelAvivDrawsNoFrame()
        {
            // A Tel Aviv project gets neither a frame polyline nor a block, so model space stays
            // empty.
            Assert.Empty(Draw(new Project(ProjectType.TelAviv), ProjectType.TelAviv));
        }
    }
}
