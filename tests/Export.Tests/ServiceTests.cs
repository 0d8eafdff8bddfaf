/*
 * Tests three export services against small models from Project: sheet data per title block,
 * viewport data filtered by view type, and a point comparer that ignores height.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Xunit;
using Zenvavan.TalvaVel.Tools.Export.Model;
using Zenvavan.TalvaVel.Tools.Export.Service;

namespace Export.Tests
{
    public class ServiceTests
    {
        private static List<SheetData> SheetData(Project project)
        {
            // This stays null unless the callback runs before GetSheetData returns, so the helper
            // relies on the service calling back at once.
            List<SheetData> result = null;
            new ServiceSheetData().GetSheetData(project.Sheet, (datas, e) => result = datas.ToList());
            return result;
        }

        [Fact]
        public void SheetDataPerTitleBlockFromTheCommonOrigin()
        {
            var project = new Project();
            // One area plan at scale 200 and two title blocks, the second 0.5 ft to the right of
            // the first and 0.25 ft above it.
            project.Place(project.Plan(200));
            project.TitleBlock(1, 2);
            project.TitleBlock(1.5, 2.25);

            List<SheetData> datas = SheetData(project);

            Assert.Equal(2, datas.Count);
            Assert.All(datas, e => Assert.Equal(2, e.ScaleRatio));
            // Both sheet datas take the first block's lower-left corner as their point zero.
            Assert.All(datas, e => Assert.True(e.PointZero.IsAlmostEqualTo(new XYZ(1, 2, 0))));
            Assert.True(datas[0].ZeroShift.IsAlmostEqualTo(XYZ.Zero));
            // 0.5 ft and 0.25 ft in millimetres, times ScaleSheet 10 and ScaleRatio 2.
            Assert.True(datas[1].ZeroShift.IsAlmostEqualTo(new XYZ(3048, 1524, 0)));
        }

        [Fact]
        public void SheetWithoutViewportsGivesNoSheetData()
        {
            var project = new Project();
            project.TitleBlock(0, 0);

            Assert.Empty(SheetData(project));
        }

        [Fact]
        public void ViewportDataKeepsOnlyAreaPlans()
        {
            var project = new Project();
            Viewport areaPlan = project.Place(project.Plan(200));
            Viewport floorPlan = project.Place(project.Plan(100, ViewType.FloorPlan));
            var results = new List<List<ViewportData>>();

            new ServiceViewportData().GetViewportData(new[] { floorPlan, areaPlan }, XYZ.Zero, (datas, e) => results.Add(datas));
            // An empty viewport list still triggers the callback, with an empty list, which is why
            // two results are expected.
            new ServiceViewportData().GetViewportData(new Viewport[0], XYZ.Zero, (datas, e) => results.Add(datas));

            Assert.Equal(2, results.Count);
            // The floor plan is dropped even though it comes first in the input; only the area
            // plan at scale 200 remains.
            Assert.Equal(200, Assert.Single(results[0]).Scale);
            Assert.Empty(results[1]);
        }

        [Fact]
        public void PointComparerMatchesPointsByXAndYWithinItsTolerance()
        {
            // The second point differs by 1e-7 in X and by 5 in Z and still matches the first; the
            // third is 0.1 away in X and stays separate.
            var points = new[] { new XYZ(1, 2, 0), new XYZ(1.0000001, 2, 5), new XYZ(1.1, 2, 0) };

            Assert.Equal(2, points.Distinct(new XYZComparer()).Count());
        }
    }
}
