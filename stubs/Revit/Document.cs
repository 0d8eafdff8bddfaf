// Stand-in for Autodesk Revit's API (the host program): the document, its locations and element creation.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Autodesk.Revit.DB
{
    /// <summary>Holds its elements (ids from 1 up) and the categories asked for so far.</summary>
    public class Document
    {
        private readonly SortedDictionary<int, Element> elements = new SortedDictionary<int, Element>();
        private readonly Dictionary<BuiltInCategory, Category> categories = new Dictionary<BuiltInCategory, Category>();
        private int lastId;
        private PrintManager printManager;

        /// <summary>Stand-in: an empty document with its project information and location.</summary>
        public Document(string title)
        {
            Title = title;
            Create = new Creation.Document(this);
            // Settings.Categories lists only the categories that GetCategory has created so far,
            // not every category of the document as in Revit.
            Settings = new Settings(categories.Values);
            ProjectInformation = new ProjectInfo(this);
            ActiveProjectLocation = new ProjectLocation(this);
        }

        public string Title { get; }
        public ProjectInfo ProjectInformation { get; }
        public ProjectLocation ActiveProjectLocation { get; }
        public View ActiveView { get; set; }
        public Settings Settings { get; }
        public Creation.Document Create { get; }
        public PrintManager PrintManager => printManager ??= new PrintManager();

        internal IEnumerable<Element> Elements => elements.Values;

        public Element GetElement(ElementId id) => id != null && elements.TryGetValue(id.IntegerValue, out var e) ? e : null;

        public ICollection<ElementId> Delete(ElementId elementId) => Delete(new[] { elementId });

        /// <summary>Removes the elements; answers the ids that were there.</summary>
        public ICollection<ElementId> Delete(ICollection<ElementId> elementIds) =>
            elementIds.Where(id => elements.Remove(id.IntegerValue)).ToList();

        /// <summary>
        /// Regenerate does nothing in this stub, whereas in Revit it updates the model so geometry
        /// and parameters reflect pending changes.
        /// </summary>
        public void Regenerate()
        {
        }

        /// <summary>Writes folder/name.dwfx; false when the folder does not exist.</summary>
        public bool Export(string folder, string name, ViewSet views, DWFXExportOptions options) =>
            Write(folder, name + ".dwfx", "DWFX stand-in: " + views.Size + " view(s)\n");

        /// <summary>Writes an empty ASCII DXF folder/name(.dxf); false when the folder does not exist.</summary>
        public bool Export(string folder, string name, ICollection<ElementId> views, DXFExportOptions options) =>
            Write(folder, name.EndsWith(".dxf") ? name : name + ".dxf",
                "0\nSECTION\n2\nHEADER\n9\n$ACADVER\n1\nAC1027\n0\nENDSEC\n0\nSECTION\n2\nENTITIES\n0\nENDSEC\n0\nEOF\n");

        internal ElementId Register(Element element)
        {
            elements.Add(++lastId, element);
            return new ElementId(lastId);
        }

        internal Category GetCategory(BuiltInCategory category)
        {
            if (!categories.TryGetValue(category, out var result))
                categories.Add(category, result = new Category(category));
            return result;
        }

        /// <summary>
        /// Both Export overloads write only a short text file: a one-line note for DWFX and an
        /// empty DXF. Revit exports the views' actual drawings.
        /// </summary>
        private static bool Write(string folder, string fileName, string content)
        {
            if (!Directory.Exists(folder))
                return false;
            File.WriteAllText(Path.Combine(folder, fileName), content);
            return true;
        }
    }

    public class Settings
    {
        internal Settings(IEnumerable<Category> categories) => Categories = new Categories(categories);

        public Categories Categories { get; }
    }

    public class ProjectLocation : Element
    {
        private ProjectPosition position = new ProjectPosition(0, 0, 0, 0);

        public ProjectLocation(Document doc) : base(doc)
        {
        }

        /// <summary>
        /// Ignores point and answers the last position set (all zeros at first), whereas Revit
        /// gives the position of the point it is asked about.
        /// </summary>
        public ProjectPosition GetProjectPosition(XYZ point) => position;
        /// <summary>
        /// point is ignored: the one stored position is replaced for every point.
        /// </summary>
        public void SetProjectPosition(XYZ point, ProjectPosition position) => this.position = position;
    }

    public class ProjectPosition
    {
        public ProjectPosition(double eastWest, double northSouth, double elevation, double angle)
        {
            EastWest = eastWest;
            NorthSouth = northSouth;
            Elevation = elevation;
            Angle = angle;
        }

        public double EastWest { get; }
        public double NorthSouth { get; }
        public double Elevation { get; }

        /// <summary>Angle from project north to true north, in radians.</summary>
        public double Angle { get; }
    }
}

namespace Autodesk.Revit.Creation
{
    using Autodesk.Revit.DB;

    public class Document
    {
        private readonly DB.Document document;

        internal Document(DB.Document document) => this.document = document;

        public DetailCurve NewDetailCurve(View view, Curve geometryCurve) =>
            Owned(new DetailCurve(document), view, BuiltInCategory.OST_Lines, geometryCurve);

        /// <summary>A ModelLine for a Line, a ModelArc for an Arc, owned by the plan.</summary>
        public ModelCurve NewAreaBoundaryLine(SketchPlane sketchPlane, Curve geometryCurve, ViewPlan areaView) =>
            Owned(geometryCurve is Line ? new ModelLine(document) : geometryCurve is Arc ? new ModelArc(document) : new ModelCurve(document),
                areaView, BuiltInCategory.OST_AreaSchemeLines, geometryCurve);

        /// <summary>An area without boundary, located at the point on the plan's level.</summary>
        public Area NewArea(ViewPlan areaView, UV point) =>
            new Area(document) { OwnerViewId = areaView.Id, Location = new LocationPoint(new XYZ(point.U, point.V, areaView.GenLevel?.Elevation ?? 0)) };

        private T Owned<T>(T element, View view, BuiltInCategory category, Curve curve) where T : CurveElement
        {
            element.OwnerViewId = view.Id;
            element.Category = Category.GetCategory(document, category);
            element.GeometryCurve = curve;
            return element;
        }
    }
}
