// Stand-in for Autodesk Revit's API (the host program): views, sheets and viewports.
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public class View : Element
    {
        private readonly HashSet<ElementId> hiddenCategories = new HashSet<ElementId>();
        private readonly HashSet<ElementId> hiddenElements = new HashSet<ElementId>();

        public View(Document doc) : base(doc)
        {
        }

        public ViewType ViewType { get; set; }
        public int Scale { get; set; }
        public BoundingBoxXYZ CropBox { get; set; } = new BoundingBoxXYZ();
        public SketchPlane SketchPlane { get; set; }
        public ElementId ViewTemplateId { get; set; } = ElementId.InvalidElementId;

        /// <summary>
        /// Every category can be hidden here; Revit answers per category and view.
        /// </summary>
        public bool CanCategoryBeHidden(ElementId categoryId) => true;

        public void SetCategoryHidden(ElementId categoryId, bool hide)
        {
            if (hide)
                hiddenCategories.Add(categoryId);
            else
                hiddenCategories.Remove(categoryId);
        }

        public bool GetCategoryHidden(ElementId categoryId) => hiddenCategories.Contains(categoryId);

        public void HideElements(ICollection<ElementId> elementIdSet) => hiddenElements.UnionWith(elementIdSet);

        public ViewCropRegionShapeManager GetCropRegionShapeManager() => new ViewCropRegionShapeManager(this);

        internal bool Hides(Element element) =>
            hiddenElements.Contains(element.Id) || element.Category != null && GetCategoryHidden(element.Category.Id);
    }

    public class ViewPlan : View
    {
        public ViewPlan(Document doc) : base(doc)
        {
        }

        public Level GenLevel { get; set; }
    }

    public class ViewSheet : View
    {
        public ViewSheet(Document doc) : base(doc) => ViewType = ViewType.DrawingSheet;
    }

    public class Viewport : Element
    {
        public Viewport(Document doc) : base(doc)
        {
        }

        public ElementId ViewId { get; set; } = ElementId.InvalidElementId;

        /// <summary>Stand-in: what GetBoxCenter answers.</summary>
        public XYZ BoxCenter { get; set; }

        public XYZ GetBoxCenter() => BoxCenter;

        /// <summary>VIEWPORT_ATTACHED_VIEWSCALE answers the scale of the viewport's view (read-only).</summary>
        public override Parameter get_Parameter(BuiltInParameter parameterId) =>
            parameterId == BuiltInParameter.VIEWPORT_ATTACHED_VIEWSCALE && Document.GetElement(ViewId) is View view
                ? new Parameter(parameterId, view.Scale) { IsReadOnly = true }
                : base.get_Parameter(parameterId);
    }

    public class ViewCropRegionShapeManager
    {
        private readonly View view;

        internal ViewCropRegionShapeManager(View view) => this.view = view;

        /// <summary>One loop: the crop box rectangle at z = 0, counterclockwise.</summary>
        public IList<CurveLoop> GetCropShape()
        {
            // The loop comes from the CropBox Min and Max alone, ignoring its Transform; Revit
            // returns the crop region's own shape, which can be non-rectangular.
            XYZ min = view.CropBox.Min, max = view.CropBox.Max;
            var corners = new[] { new XYZ(min.X, min.Y, 0), new XYZ(max.X, min.Y, 0), new XYZ(max.X, max.Y, 0), new XYZ(min.X, max.Y, 0) };
            var loop = new CurveLoop();
            for (var i = 0; i < 4; i++)
                loop.Append(Line.CreateBound(corners[i], corners[(i + 1) % 4]));
            return new List<CurveLoop> { loop };
        }
    }
}
