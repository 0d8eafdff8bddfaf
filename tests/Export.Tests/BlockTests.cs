/*
 * Checks the attribute values that area and floor symbols write into their block drawings. Each
 * case builds a project of a given type and creates an area or a plan view that carries parameter
 * values. It then passes that element through Fill, which reads it into the symbol, loads the
 * symbol's block from its file, writes the symbol's values into the block's attribute definitions
 * and returns them as a map from tag to value. A project created without a type serves as the case
 * with no project settings, where every attribute stays empty.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Xunit;
using Zenvavan.TalvaVel.Tools.Cmd;
using Zenvavan.TalvaVel.Tools.Export.Block;
using Zenvavan.TalvaVel.Tools.Model;
using Zenvavan.TalvaVel.Tools.Model.Parameter;
using Zenvavan.TalvaVel.Tools.Setting.Cmd;

namespace Export.Tests
{
    /// <summary>
    /// Area and floor symbols filled from the project into the blocks of the add-in's resources.
    /// </summary>
    public class BlockTests
    {
        private static readonly ListOfParameters List = ListOfParameters.Get;

        /// <summary>
        /// Reading the element comes first because SetParameterToBlock writes whatever the symbol
        /// holds at that moment. The keys of the returned map are the block's attribute tags, and
        /// the values are the text written into them.
        /// </summary>
        private static Dictionary<string, string> Fill(BlockBase symbol, Project project, Element element)
        {
            symbol.SetParameterFromProject(project.Doc, element);
            var block = netDxf.Blocks.Block.Load(symbol.GetPathBlock(), symbol.BlockName);
            symbol.SetParameterToBlock(block);
            return block.AttributeDefinitions.ToDictionary(e => e.Key, e => e.Value.Value);
        }

        /// <summary>
        /// Creates an area in the project's document and sets each given parameter on it. Values
        /// may be strings or numbers: the Tel Aviv case passes the apartment number as the integer
        /// 4.
        /// </summary>
        private static Area Area(Project project, params (ProjectParameter, object)[] values) =>
            Project.With(new Area(project.Doc), values);

        /// <summary>
        /// Creates a plan at scale 100 and elevation 10. It stores the given values as the plan's
        /// view data, keyed by each parameter's Guid, through the SetDataView command, so floor
        /// symbols find them there.
        /// </summary>
        private static ViewPlan Plan(Project project, params (ProjectParameter Parameter, string Value)[] values)
        {
            ViewPlan plan = project.Plan(100, elevation: 10);
            var data = new DataView { Parameters = values.ToDictionary(e => e.Parameter.Guid, e => e.Value) };
            new SetDataView(plan, data).Execute();
            return plan;
        }

        [Fact]
        public void JerusalemAreaStripsTheEmptySymbolAndZeroHeights()
        {
            var project = new Project(ProjectType.Jerusalem);
            // The trailing "*" is dropped from the ID ("12*" gives "12") and a lone "*" becomes
            // empty. The zero height "0,00", written with a comma, and the zero code "0" both come
            // out empty, while the real height "3.20" is kept.
            Area area = Area(project, (List.IdNumber, "12*"), (List.RoomCodeRenewed, "A1"), (List.ApartmentNumber, "*"),
                (List.OldFloorElevation, "3.20"), (List.OptionalHeightLevel, "0,00"), (List.RoomCodeBefore, "0"));

            Assert.Equal(new Dictionary<string, string>
            {
                ["NUMBER"] = "12", ["AREA"] = "", ["CODE"] = "A1", ["APPARTMENT_NUM"] = "", ["HEIGHT1"] = "3.20",
                ["HEIGHT2"] = "", ["DEMOLITION_SOURCE_CODE"] = ""
            }, Fill(new BlockAreaJerusalem(XYZ.Zero), project, area));
        }

        [Fact]
        public void TelAvivAreaKeepsTheFirstCharacterOfTheState()
        {
            // With "#" passed to the project, "7#" is written as "7" while "B*" keeps its "*". The
            // integer 4 becomes "4", and the state "Permit" is cut to "P".
            var project = new Project(ProjectType.TelAviv, "#");
            Area area = Area(project, (List.IdNumber, "7#"), (List.RoomCodeRenewed, "B*"), (List.RoomCodeBefore, "C"),
                (List.ApartmentNumber, 4), (List.OldFloorElevation, "6.40"), (List.State, "Permit"));

            Assert.Equal(new Dictionary<string, string>
            {
                ["ID"] = "7", ["CODE"] = "B*", ["CODE_BEFORE"] = "C", ["APARTMENT"] = "4", ["HEIGHT"] = "6.40", ["HETER"] = "P"
            }, Fill(new BlockAreaTel_Aviv(XYZ.Zero), project, area));
        }

        [Fact]
        public void GeneralAreaWritesValuesAsRead()
        {
            // The same values go to two projects. The General one writes them unchanged, including
            // the "*" in "R*"; the one with no type leaves every attribute empty.
            var withSettings = new Project(ProjectType.General);
            var withoutSettings = new Project();
            (ProjectParameter, object)[] values = { (List.RoomCodeRenewed, "R*"), (List.RoomCodeBefore, "S"), (List.ApartmentNumber, "9") };

            Assert.Equal(new Dictionary<string, string> { ["USAGE_TYPE"] = "R*", ["USAGE_TYPE_OLD"] = "S", ["AREA"] = "", ["ASSET"] = "9" },
                Fill(new BlockAreaGeneral(XYZ.Zero), withSettings, Area(withSettings, values)));
            Assert.All(Fill(new BlockAreaGeneral(XYZ.Zero), withoutSettings, Area(withoutSettings, values)).Values, e => Assert.Equal("", e));
        }

        [Fact]
        public void WithoutProjectSettingsTheSymbolsAreEmpty()
        {
            // With no project type, both area symbols and the General floor symbol write only
            // empty values, even though the elements carry data.
            var project = new Project();

            foreach (BlockBase symbol in new BlockBase[] { new BlockAreaJerusalem(XYZ.Zero), new BlockAreaTel_Aviv(XYZ.Zero) })
                Assert.All(Fill(symbol, project, Area(project, (List.IdNumber, "12"), (List.RoomCodeRenewed, "A1"))).Values, e => Assert.Equal("", e));
            Assert.All(Fill(new BlockFloorGeneral(XYZ.Zero), project, Plan(project, (List.CacheNameFloor, "Ground"))).Values, e => Assert.Equal("", e));
        }

        [Fact]
        public void FloorsReadThePlansViewData()
        {
            var project = new Project(ProjectType.General);

            // The General floor symbol maps each of the four view-data values to its own tag, as
            // stored.
            Assert.Equal(new Dictionary<string, string>
            {
                ["FLOOR"] = "Ground", ["BUILDING_NO"] = "2", ["LEVEL_ELEVATION"] = "3.00", ["IS_UNDERGROUND"] = "1"
            }, Fill(new BlockFloorGeneral(XYZ.Zero), project, Plan(project, (List.CacheNameFloor, "Ground"),
                (List.CacheNumberBuilding, "2"), (List.CacheFloorElevation, "3.00"), (List.CacheIsUnderground, "1"))));
            // The Jerusalem symbol takes FLOOR_NAME from the typical-levels list "2-5", not from
            // the floor name "Ground". It writes "No" for the underground value "true" and leaves
            // FLOOR_ELEVATION empty, as no floor elevation is in the view data.
            Assert.Equal(new Dictionary<string, string>
            {
                ["FLOOR_UNDERGROUND"] = "No", ["BUILDING_NAME"] = "North", ["FLOOR_NUMBER"] = "3", ["FLOOR_ELEVATION"] = "", ["FLOOR_NAME"] = "2-5"
            }, Fill(new BlockFloorJerusalem(XYZ.Zero), project, Plan(project, (List.CacheListTypicalLevels, "2-5"),
                (List.CacheNameFloor, "Ground"), (List.CacheNameBuilding, "North"), (List.CacheNumberLevel, "3"), (List.CacheIsUnderground, "true"))));
        }

        [Fact]
        public void TelAvivFloorShowsWhatTheExportWritesFromTheModel()
        {
            var project = new Project(ProjectType.TelAviv);
            // A shared base point at 100 east and 200 north: these appear as X "30.48" and Y
            // "60.96", each value times 0.3048.
            var surveyPoint = new BasePoint(project.Doc) { IsShared = true };
            surveyPoint.AddParameter(new Parameter(BuiltInParameter.BASEPOINT_EASTWEST_PARAM, 100d));
            surveyPoint.AddParameter(new Parameter(BuiltInParameter.BASEPOINT_NORTHSOUTH_PARAM, 200d));
            ViewPlan plan = Plan(project, (List.CacheNameFloor, "Roof"), (List.CacheNumberBuilding, "0"), (List.CacheAltitude0Level, "0"));

            // Runs before Fill so the symbol shows the values this command derives from the model
            // and writes for the plan.
            new UpdateFloorsTelAvivParameters(project.Doc, project.Data, new List<ViewPlan> { plan }).Execute();

            // HEIGHT "3.05" comes from the plan's elevation of 10: 10 × 0.3048 = 3.048, shown to
            // two places. BUILDING stays empty although the building number "0" was set.
            Assert.Equal(new Dictionary<string, string>
            {
                ["FLOOR"] = "Roof", ["BUILDING"] = "", ["HEIGHT"] = "3.05", ["Absolute_height"] = "", ["X"] = "30.48", ["Y"] = "60.96"
            }, Fill(new BlockFloorTel_Aviv(XYZ.Zero), project, plan));
        }
    }
}
