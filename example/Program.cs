using System;
using System.IO;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.UI;
using Zenvavan.TalvaVel.Tools.Export.Cmd;
using Zenvavan.TalvaVel.Tools.Model;
using Zenvavan.TalvaVel.Tools.Model.Parameter;

namespace Example
{
    /// <summary>
    /// Plays Revit's part: builds a small stand-in project with an area-plan sheet and runs the
    /// export command on it as Revit would.
    /// </summary>
    internal static class Program
    {
        private static int Main()
        {
            var doc = new Document("Tower");

            // The project's export settings, where GetDataArea reads them.
            var builder = new SchemaBuilder(DataArea.Guid);
            builder.SetSchemaName(nameof(DataArea));
            builder.AddSimpleField(nameof(DataArea.ProjectType), typeof(int));
            builder.AddSimpleField(nameof(DataArea.EmptySymbol), typeof(string));
            var settings = new Entity(builder.Finish());
            settings.Set(nameof(DataArea.ProjectType), (int)ProjectType.General);
            settings.Set(nameof(DataArea.EmptySymbol), "*");
            doc.ProjectInformation.SetEntity(settings);
            doc.ProjectInformation.AddParameter(new Parameter(ListOfParameters.Get.PageNumber.Guid, 1));

            var sheet = new ViewSheet(doc) { Name = "A101" };
            var titleBlock = new FamilyInstance(doc)
            {
                Category = Category.GetCategory(doc, BuiltInCategory.OST_TitleBlocks),
                OwnerViewId = sheet.Id,
                BoundingBox = new BoundingBoxXYZ { Min = XYZ.Zero, Max = new XYZ(2, 1, 0) }
            };
            titleBlock.AddParameter(new Parameter(BuiltInParameter.SHEET_WIDTH, 2d));
            titleBlock.AddParameter(new Parameter(BuiltInParameter.SHEET_HEIGHT, 1d));

            var plan = new ViewPlan(doc)
            {
                Name = "Level 1",
                ViewType = ViewType.AreaPlan,
                Scale = 100,
                GenLevel = new Level(doc),
                CropBox = new BoundingBoxXYZ { Min = new XYZ(-5, -5, 0), Max = new XYZ(25, 15, 0) }
            };
            // The view parameters that every Revit plan carries.
            plan.AddParameter(new Parameter(BuiltInParameter.VIEWER_VOLUME_OF_INTEREST_CROP, ElementId.InvalidElementId));
            plan.AddParameter(new Parameter(BuiltInParameter.VIEWER_MODE, 0));
            plan.AddParameter(new Parameter(BuiltInParameter.PLAN_VIEW_SCALE, 100));
            plan.AddParameter(new Parameter(BuiltInParameter.VIEWER_CROP_REGION, 1));
            plan.AddParameter(new Parameter(BuiltInParameter.VIEWER_CROP_REGION_VISIBLE, 1));
            plan.AddParameter(new Parameter(BuiltInParameter.VIEW_SHOWNOTES, 0));
            // The project's survey point, in feet.
            var surveyPoint = new BasePoint(doc) { IsShared = true };
            surveyPoint.AddParameter(new Parameter(BuiltInParameter.BASEPOINT_EASTWEST_PARAM, 180000 / 0.3048));
            surveyPoint.AddParameter(new Parameter(BuiltInParameter.BASEPOINT_NORTHSOUTH_PARAM, 660000 / 0.3048));
            surveyPoint.AddParameter(new Parameter(BuiltInParameter.BASEPOINT_ELEVATION_PARAM, 780 / 0.3048));
            new Viewport(doc) { Name = plan.Name, ViewId = plan.Id, OwnerViewId = sheet.Id, BoxCenter = new XYZ(1, 0.5, 0) };

            // Two 10 by 10 ft areas side by side, bounded by area boundary lines: a 20 by 10 ft outline and
            // the shared edge, drawn once, which ends on the outline's bottom and top lines.
            var corners = new[] { XYZ.Zero, new XYZ(20, 0, 0), new XYZ(20, 10, 0), new XYZ(0, 10, 0) };
            for (int i = 0; i < corners.Length; i++)
                doc.Create.NewAreaBoundaryLine(plan.SketchPlane, Line.CreateBound(corners[i], corners[(i + 1) % corners.Length]), plan);
            doc.Create.NewAreaBoundaryLine(plan.SketchPlane, Line.CreateBound(new XYZ(10, 0, 0), new XYZ(10, 10, 0)), plan);
            AddArea(doc, plan, new XYZ(5, 5, 0), "Living", "1");
            AddArea(doc, plan, new XYZ(15, 5, 0), "Balcony", "1");

            doc.ActiveView = sheet;
            var commandData = new ExternalCommandData { Application = new UIApplication(new UIDocument(doc)) };
            string message = string.Empty;
            try
            {
                Result result = new Cmd_export().Execute(commandData, ref message, new ElementSet());
                Console.WriteLine($"Export command: {result}");
                return 0;
            }
            catch (Exception e) when ((e is FileNotFoundException || e is TypeLoadException) && e.Message.Contains("PresentationFramework"))
            {
                Console.WriteLine($"Sheet {sheet.Name} is ready; the export dialog stops here, WPF does not run: {e.Message}");
                return 0;
            }
        }

        /// <summary>
        /// A 100 sq ft area of the plan at point, bounded by the plan's area boundary lines.
        /// </summary>
        private static void AddArea(Document doc, ViewPlan plan, XYZ point, string code, string apartment)
        {
            var area = new Area(doc) { OwnerViewId = plan.Id, Location = new LocationPoint(point) };
            area.AddParameter(new Parameter(BuiltInParameter.ROOM_AREA, 100d));
            area.AddParameter(new Parameter(ListOfParameters.Get.RoomCodeRenewed.Guid, code));
            area.AddParameter(new Parameter(ListOfParameters.Get.ApartmentNumber.Guid, apartment));
        }
    }
}
