// Stand-in for Autodesk Revit's API (the host program): elements, categories and collectors.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.ExtensibleStorage;

namespace Autodesk.Revit.DB
{
    public class ElementId : IEquatable<ElementId>
    {
        public ElementId(int id) => IntegerValue = id;
        public ElementId(BuiltInCategory id) : this((int)id) { }

        public static ElementId InvalidElementId { get; } = new ElementId(-1);
        public int IntegerValue { get; }

        public bool Equals(ElementId other) => other is object && other.IntegerValue == IntegerValue;
        public override bool Equals(object obj) => Equals(obj as ElementId);
        public override int GetHashCode() => IntegerValue;
        public override string ToString() => IntegerValue.ToString();
        public static bool operator ==(ElementId a, ElementId b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(ElementId a, ElementId b) => !(a == b);
    }

    public class Element
    {
        private readonly List<Parameter> parameters = new List<Parameter>();
        private readonly Dictionary<Guid, Entity> entities = new Dictionary<Guid, Entity>();

        /// <summary>Stand-in: registers the new element in doc, which gives it the next id.</summary>
        public Element(Document doc)
        {
            Document = doc;
            Id = doc.Register(this);
        }

        public ElementId Id { get; }
        public Document Document { get; }
        public string Name { get; set; }
        public Category Category { get; set; }
        public ElementId OwnerViewId { get; set; } = ElementId.InvalidElementId;
        public Location Location { get; set; }
        public ParameterSet Parameters => new ParameterSet(parameters);

        /// <summary>Stand-in: what get_BoundingBox answers.</summary>
        public BoundingBoxXYZ BoundingBox { get; set; }

        /// <summary>Stand-in: what get_Geometry answers.</summary>
        public IList<GeometryObject> Geometry { get; set; } = new List<GeometryObject>();

        /// <summary>Stand-in: adds p, replacing a parameter with the same id or Guid; returns p.</summary>
        public Parameter AddParameter(Parameter p)
        {
            parameters.RemoveAll(p.SameAs);
            parameters.Add(p);
            return p;
        }

        /// <summary>
        /// Finds only parameters added through AddParameter, so a new element has none, whereas
        /// Revit elements come with their built-in parameters.
        /// </summary>
        public virtual Parameter get_Parameter(BuiltInParameter parameterId) =>
            parameters.FirstOrDefault(p => !p.IsShared && p.BuiltIn == parameterId);

        public Parameter get_Parameter(Guid guid) => parameters.FirstOrDefault(p => p.IsShared && p.GUID == guid);

        /// <summary>
        /// view is ignored and the same stored box is answered for every view, whereas Revit can
        /// give a view-specific box.
        /// </summary>
        public BoundingBoxXYZ get_BoundingBox(View view) => BoundingBox;

        /// <summary>
        /// options are ignored, and the stored list is wrapped as it is.
        /// </summary>
        public GeometryElement get_Geometry(Options options) =>
            Geometry?.Count > 0 ? new GeometryElement(Geometry) : null;

        /// <summary>A copy of the stored entity of the schema, or an invalid entity.</summary>
        public Entity GetEntity(Schema schema) =>
            entities.TryGetValue(schema.GUID, out var entity) ? new Entity(entity) : new Entity();

        public void SetEntity(Entity entity) => entities[entity.Schema.GUID] = new Entity(entity);
    }

    public class Category
    {
        internal Category(BuiltInCategory category)
        {
            Id = new ElementId((int)category);
            // Name is the enumeration name without its OST_ prefix, not the display name Revit
            // gives the category.
            Name = category.ToString().Replace("OST_", "");
        }

        public ElementId Id { get; }
        public string Name { get; }

        public static Category GetCategory(Document document, BuiltInCategory categoryId) => document.GetCategory(categoryId);

        public bool get_Visible(View view) => !view.GetCategoryHidden(Id);
    }

    public class CategoryNameMap : IEnumerable
    {
        private readonly IEnumerable<Category> categories;

        internal CategoryNameMap(IEnumerable<Category> categories) => this.categories = categories;

        public IEnumerator GetEnumerator() => categories.GetEnumerator();
    }

    public class Categories : CategoryNameMap
    {
        internal Categories(IEnumerable<Category> categories) : base(categories)
        {
        }
    }

    public abstract class Location
    {
    }

    public class LocationPoint : Location
    {
        public LocationPoint(XYZ point) => Point = point;

        public XYZ Point { get; set; }
    }

    public class FamilyInstance : Element
    {
        public FamilyInstance(Document doc) : base(doc)
        {
        }
    }

    public class ProjectInfo : Element
    {
        public ProjectInfo(Document doc) : base(doc)
        {
        }
    }

    public class BasePoint : Element
    {
        public BasePoint(Document doc) : base(doc)
        {
        }

        public bool IsShared { get; set; }
    }

    public class Level : Element
    {
        public Level(Document doc) : base(doc)
        {
        }

        /// <summary>In feet.</summary>
        public double Elevation { get; set; }
    }

    public class SketchPlane : Element
    {
        public SketchPlane(Document doc) : base(doc)
        {
        }
    }

    public class SpatialElement : Element
    {
        public SpatialElement(Document doc) : base(doc)
        {
        }

        /// <summary>The loops around the element's point, from the area boundary lines of its plan.</summary>
        public IList<IList<BoundarySegment>> GetBoundarySegments(SpatialElementBoundaryOptions options) =>
            Location is LocationPoint location ? AreaBoundaries.Loops(Document, OwnerViewId, location.Point) : new List<IList<BoundarySegment>>();
    }

    public class Area : SpatialElement
    {
        public Area(Document doc) : base(doc) => Category = Category.GetCategory(doc, BuiltInCategory.OST_Areas);
    }

    public class SpatialElementTag : Element
    {
        public SpatialElementTag(Document doc) : base(doc)
        {
        }
    }

    public class SpatialElementBoundaryOptions
    {
    }

    public class BoundarySegment
    {
        private readonly Curve curve;

        internal BoundarySegment(ElementId elementId, Curve curve)
        {
            ElementId = elementId;
            this.curve = curve;
        }

        public ElementId ElementId { get; }
        public Curve GetCurve() => curve;
    }

    public class CurveElement : Element
    {
        public CurveElement(Document doc) : base(doc)
        {
        }

        public Curve GeometryCurve { get; set; }
    }

    public class ModelCurve : CurveElement
    {
        public ModelCurve(Document doc) : base(doc)
        {
        }
    }

    public class ModelLine : ModelCurve
    {
        public ModelLine(Document doc) : base(doc)
        {
        }
    }

    public class ModelArc : ModelCurve
    {
        public ModelArc(Document doc) : base(doc)
        {
        }
    }

    public class ModelHermiteSpline : ModelCurve
    {
        public ModelHermiteSpline(Document doc) : base(doc)
        {
        }
    }

    public class DetailCurve : CurveElement
    {
        public DetailCurve(Document doc) : base(doc)
        {
        }
    }

    public static class ElementTransformUtils
    {
        /// <summary>Moves a point-located element or a curve element.</summary>
        public static void MoveElement(Document document, ElementId elementToMove, XYZ translation)
        {
            // An element with neither a point location nor a curve is left where it is, whereas
            // Revit moves any movable element.
            var element = document.GetElement(elementToMove);
            if (element.Location is LocationPoint location)
                location.Point += translation;
            if (element is CurveElement curveElement)
                curveElement.GeometryCurve = curveElement.GeometryCurve.CreateTransformed(Transform.CreateTranslation(translation));
        }
    }

    /// <summary>The document's elements (or those owned by a view and not hidden in it), narrowed by the filters.</summary>
    public class FilteredElementCollector : IEnumerable<Element>
    {
        private List<Element> elements;

        public FilteredElementCollector(Document document) => elements = document.Elements.ToList();

        public FilteredElementCollector(Document document, ElementId viewId)
        {
            var view = document.GetElement(viewId) as View ?? throw new ArgumentException("viewId is not a view.", nameof(viewId));
            // Keeps only elements owned by the view, so model elements that Revit would collect as
            // visible in the view are left out.
            elements = document.Elements.Where(e => e.OwnerViewId == viewId && !view.Hides(e)).ToList();
        }

        public FilteredElementCollector OfClass(Type type) => Keep(type.IsInstanceOfType);

        public FilteredElementCollector OfCategory(BuiltInCategory category) =>
            Keep(e => e.Category?.Id.IntegerValue == (int)category);

        public IList<Element> ToElements() => elements.ToList();
        public ICollection<ElementId> ToElementIds() => elements.Select(e => e.Id).ToList();
        public IEnumerator<Element> GetEnumerator() => elements.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        private FilteredElementCollector Keep(Func<Element, bool> filter)
        {
            elements = elements.Where(filter).ToList();
            return this;
        }
    }
}

namespace Autodesk.Revit.DB.Architecture
{
    public class TopographySurface : Element
    {
        public TopographySurface(Document doc) : base(doc)
        {
        }
    }
}
