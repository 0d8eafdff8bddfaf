using System;
using System.Collections.Generic;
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
            new Viewport(doc) { Name = plan.Name, ViewId = plan.Id, OwnerViewId = sheet.Id, BoxCenter = new XYZ(1, 0.5, 0) };
            AddArea(doc, plan, XYZ.Zero, "Living", "1");
            AddArea(doc, plan, new XYZ(10, 0, 0), "Balcony", "1");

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
        /// A 10 by 10 ft area with its corner at corner, bounded by area boundary lines.
        /// </summary>
        private static void AddArea(Document doc, ViewPlan plan, XYZ corner, string code, string apartment)
        {
            var points = new[] { corner, corner + new XYZ(10, 0, 0), corner + new XYZ(10, 10, 0), corner + new XYZ(0, 10, 0) };
            var segments = new List<BoundarySegment>();
            for (int i = 0; i < points.Length; i++)
            {
                ModelCurve line = doc.Create.NewAreaBoundaryLine(plan.SketchPlane, Line.CreateBound(points[i], points[(i + 1) % points.Length]), plan);
                segments.Add(new BoundarySegment(line.Id, line.GeometryCurve));
            }
            var area = new Area(doc) { OwnerViewId = plan.Id, Location = new LocationPoint(corner + new XYZ(5, 5, 0)) };
            area.Boundary.Add(segments);
            area.AddParameter(new Parameter(BuiltInParameter.ROOM_AREA, 100d));
            area.AddParameter(new Parameter(ListOfParameters.Get.RoomCodeRenewed.Guid, code));
            area.AddParameter(new Parameter(ListOfParameters.Get.ApartmentNumber.Guid, apartment));
        }
    }
}
