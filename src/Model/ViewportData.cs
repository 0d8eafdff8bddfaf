/*
 * Converts one sheet viewport of a Revit area plan into DXF entities through netDxf: area
 * boundaries become closed lightweight polylines, each bounded area gets an attribute block, and
 * the viewport gets an outline and a floor block. CreateLwPolylines is the public entry and calls
 * CreateScaledAreas first. That method hides site, topography and rooms in the view and builds a
 * transform that puts model points onto the sheet at one tenth of their size around the viewport
 * centre, rotated to the scope box's north when one applies. It also fills the shared Areas list,
 * and its outline helpers set insertionPointFloor. CreateAreaLines then writes the loops from
 * Areas, after which the area blocks and the floor block are inserted. Several steps create, move
 * or hide elements and commit and restart the shared transaction in Vm_export, so a transaction
 * has to be open when the entry point runs.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Zenvavan.TalvaVel.Tools.Export.Block;
using Zenvavan.TalvaVel.Tools.Export.ViewModel;
using Zenvavan.TalvaVel.Tools.Model;
using Zenvavan.TalvaVel.Tools.Setting.Parameter;
using Zenvavan.Service;
using netDxf;
using netDxf.Blocks;
using netDxf.Entities;
using netDxf.Objects;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Attribute = netDxf.Entities.Attribute;
using View = Autodesk.Revit.DB.View;
using Line = Autodesk.Revit.DB.Line;
using Viewport = Autodesk.Revit.DB.Viewport;

namespace Zenvavan.TalvaVel.Tools.Export.Model
{
   /// <summary>
   /// Holds the state of one viewport export. The fields are filled by CreateScaledAreas and its
   /// helpers and then read by CreateLwPolylines, so the private methods depend on that order, and
   /// each viewport needs its own instance because Areas and the transforms accumulate.
   /// </summary>
   public class ViewportData
    {

        /// <summary>
        /// Sheet factor used in every scale calculation. Nothing in the class assigns it after
        /// initialisation, so it stays 10; with it, scaleRatio is the view scale divided by 100,
        /// and the transform t in CreateScaledAreas always scales by 0.1.
        /// </summary>
        private double ScaleSheet { get; set; } = 10;

        public int Scale { get; private set; }
        private string Name { get; }

        /// <summary>
        /// Полилинии для границы видового экрана на полу
        /// </summary>
        private List<AreaObject> Areas = new List<AreaObject>();

        /// <summary>
        /// Вектор от начала координат до точки вставки виового экрана
        /// </summary>
        private XYZ insertionPointFloor;

        /// <summary>
        /// Начало координат области ревита на листе
        /// </summary>
        private readonly XYZ pointZero;

        /// <summary>
        /// View scale divided by ScaleSheet twice. Example: a 1:100 view gives 100 / 10 / 10 = 1
        /// and a 1:50 view gives 0.5. It sizes the viewport insertion point and the DWFX underlay.
        /// </summary>
        private double scaleRatio;

        private Document doc;

        private Viewport viewport;

        private ViewPlan viewPlan;

        /// <summary>
        /// Sheet-space image of the model origin, t(origin) plus the viewport offset. tRotate turns
        /// points about this point, so rotated and unrotated output coincide there.
        /// </summary>
        private XYZ pointRotate;
        /// <summary>
        /// Angle in radians from the scope box edge direction to the Y axis. CheckIsScopeBox sets
        /// it only when it returns true, so otherwise it keeps its previous value, which is 0 on a
        /// fresh instance; PlaceFloorBlock also reads it for the Tel Aviv rotation.
        /// </summary>
        private double rotateNorth;

        /// <summary>
        /// Rotation about Z by rotateNorth around pointRotate. CreateScaledAreas always leaves it
        /// non-null, and the curve conversions apply it to sheet points when isRotateNorth is true.
        /// </summary>
        private Transform tRotate;

        /// <summary>
        /// True when the view's scope box supplied a usable, non-horizontal edge; it decides which
        /// branches pass points through tRotate.
        /// </summary>
        private bool isRotateNorth;

        /// <summary>
        /// Stores the viewport and sheet origin and derives scaleRatio; no document changes happen
        /// here. The viewport's view has to be a ViewPlan because its Scale is read at once.
        /// Example: a view scale of 200 gives scaleRatio 2.
        /// </summary>
        public ViewportData(Viewport viewport, XYZ pointZero)
        {
            this.viewport = viewport;
            this.pointZero = pointZero;
            doc = viewport.Document;
            Name = $"temp_{viewport.Name}";
            Scale = viewport.get_Parameter((BuiltInParameter)ExportParemetrs.VIEWPORT_SCALE).AsInteger();
            viewPlan = doc.GetElement(viewport.ViewId) as ViewPlan;
            scaleRatio = viewPlan.Scale / ScaleSheet / ScaleSheet;
            ScaleKooficient = 1;
        }

        /// <summary>
        /// Factor applied to every exported point, insertion point and block scale. Only the
        /// constructor assigns it, to 1, so with that value all multiplications by it leave numbers
        /// unchanged.
        /// </summary>
        public double ScaleKooficient { get; private set; }

        private string LayerRevitAreaPartName => "A-AREA-BNDY";

        /// <summary>
        /// Создать линии контура видового экрана
        /// </summary>
        private LwPolyline CreateOutlineViewport(ProjectType projectType, DxfDocument dxf,
            View view, Transform x, XYZ vector)
        {
            // The curves are in sheet feet. In the cropped-view case they come from detail curves
            // created and moved in the document, so the transaction must be open, and the
            // regeneration below follows those changes.
            var lines = CreateEnvelopeFromView(view, x, vector);

            doc.Regenerate();

            var c = 0.5 * (view.CropBox.Min + view.CropBox.Max);
            // Viewport centre relative to pointZero, in millimetres: sheet feet times ScaleSheet
            // and scaleRatio, then 304.8 millimetres per foot. Example: an offset of (0.5, 0.2) ft
            // on a 1:100 view gives (0.5, 0.2) × 10 × 1 × 304.8 = (1524, 609.6).
            var insertionPoint = (viewport.GetBoxCenter() - pointZero) * ScaleSheet * scaleRatio * 304.8;
            // insertionPoint1 and insertionPoint2 step from that centre by one tenth of the
            // vectors from the crop box centre to its Min and Max corners, converted to
            // millimetres.
            var insertionPoint1 = insertionPoint + (view.CropBox.Min - c).Normalize() * (view.CropBox.Min - c).GetLength() * 0.1 * 304.8;
            var insertionPoint2 = insertionPoint + (view.CropBox.Max - c).Normalize() * (view.CropBox.Max - c).GetLength() * 0.1 * 304.8;
            insertionPointFloor = insertionPoint2;
            // For Tel Aviv the two steps cancel, because c is the midpoint of Min and Max, so the
            // floor block point is the viewport centre itself. Other types use the point shifted
            // towards the Max corner.
            if (projectType == ProjectType.TelAviv)
            {
                insertionPointFloor = (insertionPoint1 + insertionPoint2) * 0.5;
            }

            insertionPointFloor *= ScaleKooficient;
            var lineScale = new LwPolyline();

            // Each curve contributes only its start point, converted from feet to millimetres.
            // Closing the polyline supplies the edge from the last vertex back to the first.
            foreach (var line in lines)
            {
                var p = line.GetEndPoint(0) * ScaleKooficient;
                lineScale.Vertexes.Add(new LwPolylineVertex(p.X * 304.8, p.Y * 304.8));
            }

            LayerManager layerManager = new LayerManager(projectType);
            lineScale.IsClosed = true;
            lineScale.SetConstantWidth(0);
            lineScale.Layer = layerManager.FloorLines();
            dxf.AddEntity(lineScale);

            return lineScale;
        }

        /// <summary>
        /// Draws the outline that GetAreaCurves built around all areas and sets the floor block
        /// point to its centre. It runs only for Tel Aviv projects, after GetAreaCurves has already
        /// multiplied points and centre by ScaleKooficient.
        /// </summary>
        private void CreateTelAvivOutlineViewport(ProjectType projectType, DxfDocument dxf,
            View view, AreaObject area)
        {

            // Centred was multiplied by ScaleKooficient in GetAreaCurves, so it is divided here
            // and multiplied again below. With the factor at 1, the result is the centre in
            // millimetres, first rotated about pointRotate when north rotation is on.
            if (isRotateNorth)
            {
                insertionPointFloor = tRotate.OfPoint(area.Centred/ ScaleKooficient) * 304.8;
            }
            else
            {
                insertionPointFloor = (area.Centred/ScaleKooficient) * 304.8;
            }

            insertionPointFloor *= ScaleKooficient;

            var lineScale = new LwPolyline();

            // Each loop becomes its own closed polyline. Arc segments give both of their vertices
            // the same bulge, and straight or tessellated segments give plain vertices, all in
            // millimetres.
            foreach (var lines in area.AreaLines)
            {
                var polylineVertexs = new List<LwPolylineVertex>();
                for (var k1 = 0; lines.Count > k1; k1++)
                {
                    if (lines[k1].TypeLine == TypeLine.Arc)
                    {
                        for (var k = 0; lines[k1].Points.Count > k; k++)
                        {
                            polylineVertexs.Add(new LwPolylineVertex(lines[k1].Points[k].X * 304.8,
                                lines[k1].Points[k].Y * 304.8) { Bulge = lines[k1].Bulge });
                        }
                    }
                    else
                    {
                        for (var k = 0; lines[k1].Points.Count > k; k++)
                        {
                            polylineVertexs.Add(new LwPolylineVertex(lines[k1].Points[k].X * 304.8,
                            lines[k1].Points[k].Y * 304.8));
                        }
                    }



                }
                var lwPolyline = new LwPolyline(polylineVertexs, true);
                LayerManager layerManager = new LayerManager(projectType);

                lwPolyline.SetConstantWidth(0);
                lwPolyline.Layer = layerManager.FloorLines();
                dxf.AddEntity(lwPolyline);
            }
        }

        /// <summary>
        /// Writes every loop of every entry in Areas as a closed millimetre polyline on the
        /// area-lines layer. A loop shared by neighbouring areas is drawn once. It must run after
        /// CreateScaledAreas has filled Areas and applied ScaleKooficient.
        /// </summary>
        private void CreateAreaLines(DxfDocument dxf, ProjectType projectType)
        {
            var lwPolylinesAreaLines = new List<LwPolyline>();
            var lwPolylinesAreaLinesClean = new List<LwPolyline>();
            for (var k = 0; Areas.Count > k; k++)
            {
                var area = Areas[k];

                for (var k1 = 0; area.AreaLines.Count > k1; k1++)
                {
                    var lines = area.AreaLines[k1];
                    var polylineVertexs = new List<LwPolylineVertex>();
                    for (var k2 = 0; lines.Count > k2; k2++)
                    {
                        if (lines[k2].TypeLine == TypeLine.Arc)
                        {
                            for (var k3 = 0; lines[k2].Points.Count > k3; k3++)
                            {
                                polylineVertexs.Add(new LwPolylineVertex(lines[k2].Points[k3].X * 304.8,
                                    lines[k2].Points[k3].Y * 304.8) { Bulge = lines[k2].Bulge });
                            }
                        }
                        else
                        {
                            for (var k3 = 0; lines[k2].Points.Count > k3; k3++)
                            {
                                polylineVertexs.Add(new LwPolylineVertex(lines[k2].Points[k3].X * 304.8,
                                    lines[k2].Points[k3].Y * 304.8));
                            }
                        }
                    }
                    {
                        lwPolylinesAreaLines.Add(new LwPolyline(polylineVertexs, true));
                    }
                }
            }

            // A polyline is kept only if no kept polyline has the same vertex count and the same
            // vertices within 1e-6 mm in X and Y, in any order or from any start point. Example: a
            // square listed clockwise from one corner and then anticlockwise from another is
            // dropped the second time.
            foreach (var lwPolylinesAreaLine in lwPolylinesAreaLines)
            {
                var findDublicates = false;
                foreach (var lwPolylinesAreaLinesClean1 in lwPolylinesAreaLinesClean)
                {
                    if (lwPolylinesAreaLine.Vertexes.Count == lwPolylinesAreaLinesClean1.Vertexes.Count && EqualsPoly(lwPolylinesAreaLine, lwPolylinesAreaLinesClean1))
                    {
                        // Second check: every vertex of the candidate is looked up in the kept
                        // polyline, and the matches found must equal the kept polyline's vertex
                        // count before the candidate counts as a duplicate.
                        var findVertexex = new List<LwPolylineVertex>();
                        foreach (var vertex in lwPolylinesAreaLine.Vertexes)
                        {
                            LwPolylineVertex findVertex = lwPolylinesAreaLinesClean1.Vertexes.FirstOrDefault(e =>
                            {
                                double x = e.Position.X;
                                double x1 = vertex.Position.X;
                                if (Math.Abs(x - x1) >= 1e-6)
                                    return false;
                                double y = e.Position.Y;
                                double y1 = vertex.Position.Y;
                                return Math.Abs(y - y1) < 1e-6;
                            });
                            if (findVertex != null)
                            {
                                findVertexex.Add(findVertex);
                            }
                        }

                        if (findVertexex.Count == lwPolylinesAreaLinesClean1.Vertexes.Count)
                        {
                            findDublicates = true;
                            break;
                        }
                    }
                }

                if (!findDublicates)
                {
                    lwPolylinesAreaLinesClean.Add(lwPolylinesAreaLine);
                }
            }

            // Only the surviving polylines are written, each with zero width on the area-lines
            // layer.
            var layerManager = new LayerManager(projectType);
            foreach (var lw in lwPolylinesAreaLinesClean)
            {
                lw.SetConstantWidth(0);
                lw.Layer = layerManager.AreaLines();
                dxf.AddEntity(lw);
            }
        }

        /// <summary>
        /// Counts the vertices of p1 that have some vertex of p2 within 1e-6 in both X and Y,
        /// stopping at the first match, and returns true when every p1 vertex matched. The test is
        /// one-sided and ignores order, so repeated p1 vertices may all match one p2 vertex, and an
        /// empty p1 returns true.
        /// </summary>
        private  bool EqualsPoly(LwPolyline p1, LwPolyline p2)
        {
            var counter = 0;
            foreach (var vertex in p1.Vertexes)
            {
                foreach (var vertex1 in p2.Vertexes)
                {
                   
                    var x = vertex.Position.X;
                    var x1 = vertex1.Position.X;
                    if (Math.Abs(x - x1) < 1e-6)
                    {
                        var y = vertex.Position.Y;
                        var y1 = vertex1.Position.Y;
                        if (Math.Abs(y - y1) < 1e-6)
                        {
                            counter++;
                            break;
                        }
                    }
                }
            }

            return counter == p1.Vertexes.Count;
        }

        /// <summary>
        /// Создаёт масштабированные формы помещений согласно размерам видового экрана
        /// </summary>
        /// <returns>Возвращает созданные блоки помещений</returns>
        private List<BlockBase> CreateScaledAreas(ProjectType projectType, DxfDocument dxf)
        {
            #region Скрытие элементов

            // Hides the site category, every topography surface and every room in the view before
            // any boundaries are read. These are changes to the view in the document, so a
            // transaction must be open.
            var id = new ElementId(BuiltInCategory.OST_Site);
            if (viewPlan.CanCategoryBeHidden(id))
                viewPlan.SetCategoryHidden(id, true);
            // Also sets rotateNorth when a scope box edge qualifies; the rotation built below uses
            // it.
            isRotateNorth = CheckIsScopeBox();

            var topographys = new FilteredElementCollector(doc, viewPlan.Id)
               .OfClass(typeof(TopographySurface))
               .ToElementIds();
            if (topographys.Count > 0)
                viewPlan.HideElements(topographys);

            IEnumerable<Element> filteredElementCollector = new FilteredElementCollector(doc, viewPlan.Id)
                .OfClass(typeof(SpatialElement))
                .Where(e => e.Category.Id.IntegerValue == (int)BuiltInCategory.OST_Rooms);

            if (filteredElementCollector.Count() > 0)
                viewPlan.HideElements(filteredElementCollector
                    .Select(e => e.Id).ToArray());
            #endregion

            doc.Regenerate();

            // Viewport centre offset in sheet feet, scaled like in CreateOutlineViewport but
            // without the millimetre factor.
            var insertionPoint = (viewport.GetBoxCenter() - pointZero) * ScaleSheet * scaleRatio;
            // c is the crop box centre flattened to Z = 0.
            var c = 0.5 * (new XYZ(viewPlan.CropBox.Min.X, viewPlan.CropBox.Min.Y, 0) +
                                    new XYZ(viewPlan.CropBox.Max.X, viewPlan.CropBox.Max.Y, 0));
            // div = Scale / 10, and the basis scale is (1 / div) × scaleRatio = (10 / Scale) ×
            // (Scale / 100) = 0.1 for any view scale; for example, 1:50 gives 0.2 × 0.5.
            // ScaleBasis leaves the origin alone, so t maps p to c + 0.1 p.
            var div = viewPlan.Scale / ScaleSheet;
            var t = Transform.CreateTranslation(c)
                .ScaleBasis(1 / div * scaleRatio);
            // insertionPoint1 = insertionPoint − 1.1 c. Adding it to t(p) gives 0.1 (p − c) +
            // insertionPoint, so the crop centre lands on the viewport centre and distances shrink
            // tenfold. Example: c = (100, 0, 0), p = (120, 0, 0) and insertionPoint = (5, 5, 0)
            // give (7, 5, 0).
            var insertionPoint1 = insertionPoint + c.Normalize().Negate() * c.GetLength() * 1.1;

            if (isRotateNorth)
            {
                // The base point lookup only decides whether this block runs; its position is not
                // used. pointRotate works out to t(origin) + insertionPoint1, the sheet image of
                // the model origin.
                var projectBasePoint = new FilteredElementCollector(doc).OfClass(typeof(BasePoint)).ToElements().FirstOrDefault(e => e.get_Parameter(BuiltInParameter.BASEPOINT_NORTHSOUTH_PARAM) != null);
                if (projectBasePoint != null)
                {
                    var pMin = new XYZ(0, 0, 0);

                    var line = Line.CreateBound(viewPlan.CropBox.Min, pMin).CreateTransformed(t);
                    // v.Normalize() * v.GetLength() rebuilds v, so vectorDiff is t(origin) −
                    // origin = c and vectorMove is insertionPoint1. The same pattern appears
                    // throughout the class.
                    var vectorDiff = (line.GetEndPoint(1) - pMin).Normalize() * (line.GetEndPoint(1) - pMin).GetLength();
                    var vectorMove = insertionPoint1.Normalize() * insertionPoint1.GetLength();
                    pointRotate = pMin + (vectorDiff + vectorMove);
                    tRotate = Autodesk.Revit.DB.Transform.CreateRotationAtPoint(XYZ.BasisZ, rotateNorth, pointRotate);
                }
            }

            // Builds the same rotation when none exists yet, for example without north rotation or
            // without a base point, so tRotate is set from here on. With rotateNorth at 0 it
            // leaves points unchanged.
            if (tRotate == null)
            {
                var pMin = new XYZ(0, 0, 0);

                var line = Line.CreateBound(viewPlan.CropBox.Min, pMin).CreateTransformed(t);
                var vectorDiff = (line.GetEndPoint(1) - pMin).Normalize() * (line.GetEndPoint(1) - pMin).GetLength();
                var vectorMove = insertionPoint1.Normalize() * insertionPoint1.GetLength();
                pointRotate = pMin + (vectorDiff + vectorMove);
                tRotate = Autodesk.Revit.DB.Transform.CreateRotationAtPoint(XYZ.BasisZ, rotateNorth, pointRotate);
            }


            // Only areas whose area parameter exceeds 0.01 in Revit's internal units are exported,
            // so zero-size and near-zero areas are skipped.
            var areas =
                new FilteredElementCollector(doc, viewPlan.Id)
                    .OfClass(typeof(SpatialElement))
                    .OfCategory(BuiltInCategory.OST_Areas)
                    .Where(e =>
                     e.get_Parameter(BuiltInParameter.ROOM_AREA) != null &&
                     e.get_Parameter(BuiltInParameter.ROOM_AREA).AsDouble()>0.01);
            var blocks = new List<BlockBase>();
            // Collects every boundary segment of every exported area across all loops;
            // GetAreaCurves later uses them to size the Tel Aviv outline.
            var boundaries = new List<BoundarySegment>();

            // Each area with boundary loops yields one AreaObject, with its loops in the order
            // GetBoundarySegments returns them, and one block. Areas without loops produce
            // neither.
            for (var i = 0; areas.Count() > i; i++)
            {
                if (areas.ElementAt(i) is Autodesk.Revit.DB.Area area)
                {
                    SpatialElementBoundaryOptions spOptions = new SpatialElementBoundaryOptions();
                    IList<IList<BoundarySegment>> boundarys = area.GetBoundarySegments(spOptions);
                    if (boundarys != null && boundarys.Count > 0)
                    {
                        var areaObject = new AreaObject(area) { AreaLines = new List<List<AreaLine>>() };
                        for (var j = 0; boundarys.Count > j; j++)
                        {

                            var lines = new List<AreaLine>();
                            for (var k = 0; boundarys.ElementAt(j).Count > k; k++)
                            {
                                // Added before any filtering, so segments skipped below still
                                // count towards the Tel Aviv outline extent.
                                boundaries.Add(boundarys.ElementAt(j).ElementAt(k));



                                var id1 = boundarys.ElementAt(j).ElementAt(k)?.ElementId;
                                if (id1 == null && id1 == ElementId.InvalidElementId) continue;
                                var e = doc.GetElement(id1);

                                // The segment's own curve gives the geometry, while the type of
                                // its source element picks the conversion. Segments without a
                                // curve or without an element are skipped.
                                var curve = boundarys.ElementAt(j).ElementAt(k).GetCurve();
                                if (curve == null || e == null) continue;
                                try
                                {
                                    // curveTransform is the segment in sheet feet before the
                                    // viewport offset. Every branch below adds insertionPoint1
                                    // and, with north rotation, applies tRotate.
                                    var curveTransform = curve.CreateTransformed(t);

                                    // ModelArc, ModelLine and ModelHermiteSpline all derive from
                                    // ModelCurve, so these tests must stay ahead of the ModelCurve
                                    // branch, or every element would fall into that one.
                                    if (e is ModelArc modelArc)
                                    {
                                        var c1 = modelArc.GetCurve();
                                        // Bulge is measured on the untransformed segment and arc.
                                        // The uniform 0.1 scale of t and a rotation about Z keep
                                        // the sagitta-to-half-chord ratio, so the value still fits
                                        // the transformed end points.
                                        double bulge = GetBulge(curve, c1);

                                        var points = new List<XYZ>();
                                        if (isRotateNorth)
                                        {
                                            points = new List<XYZ>()
                                            {
                                               tRotate.OfPoint(curveTransform.GetEndPoint(0) + insertionPoint1),
                                               tRotate.OfPoint(curveTransform.GetEndPoint(1) + insertionPoint1)

                                            };
                                        }
                                        else
                                        {
                                            points = new List<XYZ>()
                                           {
                                               curveTransform.GetEndPoint(0) + insertionPoint1,
                                               curveTransform.GetEndPoint(1) + insertionPoint1

                                           };

                                        }

                                        // An arc is stored as its two ends plus the bulge, and
                                        // CreateAreaLines turns that back into a DXF arc segment.
                                        lines.Add(new AreaLine()
                                        {
                                            TypeLine = TypeLine.Arc,
                                            Points = points,
                                            Bulge = bulge
                                        });
                                    }
                                    else if (e is ModelLine modelLine)
                                    {


                                        // A straight element keeps only the segment's two ends,
                                        // moved by the viewport offset.
                                        var points = new List<XYZ>();
                                        if (isRotateNorth)
                                        {
                                            points = new List<XYZ>()
                                            {
                                               tRotate.OfPoint(curveTransform.GetEndPoint(0) + insertionPoint1.Normalize() *
                    insertionPoint1.GetLength()),
                                               tRotate.OfPoint(curveTransform.GetEndPoint(1) + insertionPoint1.Normalize() *
                                               insertionPoint1.GetLength())

                                            };
                                        }
                                        else
                                        {
                                            points = new List<XYZ>()
                                           {
                                                curveTransform.GetEndPoint(0) + insertionPoint1.Normalize() *
                                               insertionPoint1.GetLength(),
                                                curveTransform.GetEndPoint(1) + insertionPoint1.Normalize() *
                                               insertionPoint1.GetLength()

                                           };

                                        }

                                        lines.Add(new AreaLine()
                                        {
                                            TypeLine = TypeLine.Line,
                                            Points = points
                                        });
                                    }
                                    else if (e is ModelHermiteSpline modelHermiteSpline)
                                    {
                                        // Splines are tessellated after the view transform so that
                                        // their points are in the same space as curveTransform.
                                        var arcPoints = new List<XYZ>(modelHermiteSpline.GetCurve().CreateTransformed(t).Tessellate());
                                        // linePoints collects the tessellation points that lie on
                                        // this segment, which may cover only part of the spline
                                        // when other boundaries split the element.
                                        var linePoints = new List<XYZ>();

                                        // topLeft and bottomRight are simply the segment's start
                                        // and end on the sheet, not box corners.
                                        XYZ topLeft;
                                        XYZ bottomRight;
                                        if (isRotateNorth)
                                        {
                                            topLeft = tRotate.OfPoint(curveTransform.GetEndPoint(0)
                                                                       + insertionPoint1.Normalize() *
                                                                       insertionPoint1.GetLength());
                                            bottomRight = tRotate.OfPoint(curveTransform.GetEndPoint(1)
                                                                          + insertionPoint1.Normalize() *
                                                                          insertionPoint1.GetLength());

                                        }
                                        else
                                        {
                                            topLeft = curveTransform.GetEndPoint(0)
                                                                      + insertionPoint1.Normalize() *
                                                                      insertionPoint1.GetLength();
                                            bottomRight = curveTransform.GetEndPoint(1)
                                                                         + insertionPoint1.Normalize() *
                                                                         insertionPoint1.GetLength();
                                        }



                                        foreach (var item in arcPoints)
                                        {
                                            // Проверяем точку попадает ли она на заданый отрезок
                                            if (item.IsAlmostEqualTo(curveTransform.GetEndPoint(0)) ||
                                                  item.IsAlmostEqualTo(curveTransform.GetEndPoint(1))) continue;
                                            XYZ itemPoint;
                                            if (isRotateNorth)
                                            {
                                                itemPoint = tRotate.OfPoint(item
                                                                              + insertionPoint1.Normalize() *
                                                                              insertionPoint1.GetLength());

                                            }
                                            else
                                            {
                                                itemPoint = tRotate.OfPoint(item
                                                                            + insertionPoint1.Normalize() *
                                                                            insertionPoint1.GetLength());
                                            }





                                            // A tessellated point is kept only when it projects
                                            // onto the segment within 1e-6, which drops the
                                            // element's points outside this segment. Example: a
                                            // spline split by a crossing boundary contributes only
                                            // the points between the split points.
                                            var result = curveTransform.Project(item);

                                            if (result != null && result.Distance < 1e-6)
                                                linePoints.Add(itemPoint);

                                        }

                                        // Сортируем точки по удаленности от первой точки начального сегмента
                                        if (linePoints.Count > 0)
                                            if ((topLeft - linePoints.First()).GetLength() >
                                              (topLeft - linePoints.Last()).GetLength())
                                                linePoints.Reverse();

                                        // Добавляем начальную точку
                                        linePoints.Insert(0, topLeft);
                                        // Добавляем конечную точку
                                        linePoints.Add(bottomRight);

                                        // Splines are exported as a chain of straight vertices
                                        // from start to end, not as an arc.
                                        lines.Add(new AreaLine()
                                        {
                                            TypeLine = TypeLine.Line,
                                            Points = linePoints
                                        });
                                    }
                                    else if (e is ModelCurve modelCurve)
                                    {
                                        // Remaining model curve kinds are tessellated the same way
                                        // as splines, with the element's whole curve moved through
                                        // t before its points are tested against the segment.
                                        var arcPoints = new List<XYZ>(modelCurve.GetCurve().CreateTransformed(t).Tessellate());
                                        var linePoints = new List<XYZ>();
                                        XYZ topLeft;
                                        XYZ bottomRight;
                                        if (isRotateNorth)
                                        {
                                            topLeft = tRotate.OfPoint(curveTransform.GetEndPoint(0) +
                                                                      insertionPoint1.Normalize() *
                                                                      insertionPoint1.GetLength());
                                            bottomRight = tRotate.OfPoint(curveTransform.GetEndPoint(1) +
                                                                          insertionPoint1.Normalize() *
                                                                          insertionPoint1.GetLength());

                                        }
                                        else
                                        {
                                            topLeft = (curveTransform.GetEndPoint(0)) +
                                                                      insertionPoint1.Normalize() *
                                                                      insertionPoint1.GetLength();
                                            bottomRight = (curveTransform.GetEndPoint(1)) +
                                                                          insertionPoint1.Normalize() *
                                                                          insertionPoint1.GetLength();

                                        }
                                        // Only interior points are taken, because topLeft and
                                        // bottomRight are inserted after sorting.
                                        for (var i1 = 0; arcPoints.Count > i1; i1++)
                                        {


                                            if (!arcPoints.ElementAt(i1).IsAlmostEqualTo(curveTransform.GetEndPoint(0)) &&
                                                !arcPoints.ElementAt(i1).IsAlmostEqualTo(curveTransform.GetEndPoint(1))

                                            )
                                            {
                                                XYZ itemPoint;
                                                if (isRotateNorth)
                                                {
                                                    itemPoint = tRotate.OfPoint((arcPoints.ElementAt(i1) + insertionPoint1.Normalize() * insertionPoint1.GetLength()));

                                                }
                                                else
                                                {
                                                    itemPoint = tRotate.OfPoint((arcPoints.ElementAt(i1) + insertionPoint1.Normalize() * insertionPoint1.GetLength()));
                                                }


                                                var result = curveTransform.Project(arcPoints.ElementAt(i1));

                                                if (result != null && result.Distance < 1e-6)
                                                    linePoints.Add(itemPoint);
                                            }
                                        }

                                        // Orders the points from the start end, as in the spline
                                        // branch, and then frames them with both ends.
                                        if ((topLeft - linePoints.First()).GetLength() >
                                           (topLeft - linePoints.Last()).GetLength())
                                            linePoints.Reverse();

                                        linePoints.Insert(0, topLeft);
                                        linePoints.Add(bottomRight);

                                        lines.Add(new AreaLine()
                                        {
                                            TypeLine = TypeLine.Line,
                                            Points = linePoints
                                        });
                                    }
                                }
                                catch (Exception exception)
                                {


                                    // A failure in one segment shows its details in a message box,
                                    // and the loop continues with the next segment, leaving that
                                    // segment out of the loop.
                                    MessageBox.Show(exception.GetBaseException() + exception.Message +
                                                    exception.StackTrace);
                                }
                            }



                            // A loop is added even when every segment was skipped, so a loop may
                            // be empty.
                            areaObject.AreaLines.Add(lines);
                        }

                        // The AreaObject is stored before its block is made; CreateAreaBlock works
                        // from the area's location point, not from the converted lines.
                        Areas.Add(areaObject);
                        var block = CreateAreaBlock(projectType, viewPlan, t, insertionPoint1, area);
                        blocks.Add(block);
                    }
                }
            }

            // Runs once every area is collected, because it compares each area's inner loops with
            // the points of all other areas.
            RemoveDublicates();

            #region Scale

            if (blocks != null && blocks.Count() > 0)
            {
                // Tel Aviv outlines follow the combined outer edge of all areas through
                // GetAreaCurves. Other types outline the view's crop region or a box around the
                // viewport centre. Either path sets insertionPointFloor, which CreateLwPolylines
                // reads next.
                if (boundaries.Count > 0 && projectType == ProjectType.TelAviv)
                {
                    var areaObject = GetAreaCurves(viewPlan, boundaries, t, insertionPoint1.Normalize() * insertionPoint1.GetLength());
                    if (boundaries != null)
                    {
                        CreateTelAvivOutlineViewport(projectType, dxf, viewPlan, areaObject);
                    }
                }

                if (projectType != ProjectType.TelAviv)
                {
                    CreateOutlineViewport(projectType, dxf, viewPlan, t, insertionPoint1);
                }

            }

            // Multiplies every centre and point in Areas by ScaleKooficient, so CreateAreaLines
            // must run after this. With the factor at 1, values stay as they are.
            for (var k = 0; Areas.Count > k; k++)
            {
                var areaObject = Areas.ElementAt(k);
                if (areaObject != null && areaObject.Centred != null)
                {
                    areaObject.Centred *= ScaleKooficient;
                }
                for (var k1 = 0; areaObject.AreaLines.Count > k1; k1++)
                {
                    var areaLines = areaObject.AreaLines.ElementAt(k1);
                    for (var k2 = 0; areaLines.Count > k2; k2++)
                    {
                        var areaLine = areaLines.ElementAt(k2);
                        for (var k3 = 0; areaLine.Points.Count > k3; k3++)
                        {
                            if (areaLine.Points[k3] != null)
                            {
                                areaLine.Points[k3] *= ScaleKooficient;
                            }
                        }


                    }
                }

            }

            #endregion

            return blocks;
        }

        /// <summary>
        /// For an area with more than one loop, drops each loop after the first whose points all
        /// lie within 0.003 in X and Y of points of other areas. Example: a hole loop that retraces
        /// the outline of a neighbouring area inside it is removed, while the first loop is always
        /// kept.
        /// </summary>
        private void RemoveDublicates()
        {
            for (int i = 0; Areas.Count > i; i++)
            {
                if (Areas.ElementAt(i).AreaLines.Count > 1)
                {
                    var currentArea = Areas.ElementAt(i);
                    // Gathers the distinct XY points of all other areas, told apart by AreaId and
                    // merged within 1e-6.
                    var xyzCollection = Areas.Where(e => e.AreaId.IntegerValue != currentArea.AreaId.IntegerValue)
                        .SelectMany(e => e.AreaLines).SelectMany(e => e).SelectMany(e => e.Points);
                    var xyzList = new List<XYZ>();
                    foreach (var xyz in xyzCollection)
                    {
                        if (xyzList.FirstOrDefault(e => Math.Abs(e.X - xyz.X) < 1e-6 && Math.Abs(e.Y - xyz.Y) < 1e-6) == null)
                        {
                            xyzList.Add(xyz);
                        }

                    }

                    var removeareaLines = new List<List<AreaLine>>();
                    for (int j = 1; currentArea.AreaLines.Count > j; j++)
                    {
                        var areaLines = currentArea.AreaLines.ElementAt(j);
                        var xyzCurrentCollection = areaLines.SelectMany(e => e.Points);
                        var xyzCurrentList = new List<XYZ>();
                        foreach (var xyz in xyzCurrentCollection)
                        {
                            if (xyzCurrentList.FirstOrDefault(e =>
                                Math.Abs(e.X - xyz.X) < 1e-6 && Math.Abs(e.Y - xyz.Y) < 1e-6) == null)
                            {
                                xyzCurrentList.Add(xyz);
                            }
                        }

                        foreach (var xyz in xyzList)
                        {
                            // Removes every current point within 0.003 of any other-area point.
                            // This tolerance is wider than the 1e-6 used to merge points, so
                            // near-coincident boundaries also match.
                            var resultToRemove = xyzCurrentList.Where(e =>
                                Math.Abs(e.X - xyz.X) < 0.003 && Math.Abs(e.Y - xyz.Y) < 0.003).ToList();
                            if (resultToRemove.Count() > 0)
                            {
                                for (int n1 = 0; resultToRemove.Count() > n1; n1++)
                                {
                                    xyzCurrentList.Remove(resultToRemove.ElementAt(n1));
                                }
                            }
                        }

                        // Loops are collected and removed after the scan, so the list is not
                        // changed while it is being indexed.
                        if (xyzCurrentList.Count == 0)
                        {
                            removeareaLines.Add(areaLines);
                        }

                    }

                    foreach (var areaLines in removeareaLines)
                    {
                        currentArea.AreaLines.Remove(areaLines);
                    }
                }
            }
        }

       
        /// <summary>
        /// Создает блок помещения
        /// </summary>
        /// <returns>Возвращает созданный блок</returns>
        private BlockBase CreateAreaBlock(ProjectType projectType, ViewPlan view, Transform x, XYZ offset, Autodesk.Revit.DB.Area area)
        {
            var point = (area.Location as LocationPoint)?.Point;
            // vectorDiff is the transformed location minus the original one, so point + vectorDiff
            // is the location under t. Then offset moves it onto the sheet.
            var line = Line.CreateBound(view.CropBox.Min, point).CreateTransformed(x);
            var vectorDiff = (line.GetEndPoint(1) - point).Normalize() * (line.GetEndPoint(1) - point).GetLength();
            var vectorMove = offset.Normalize() * offset.GetLength();
            XYZ insertionPoint;
            // With north rotation, the location turns about pointRotate like the boundary points,
            // so the block stays inside its area.
            if (isRotateNorth)
            {
                insertionPoint = tRotate.OfPoint(point + (vectorDiff + vectorMove));

            }
            else
            {
                insertionPoint = point + (vectorDiff + vectorMove);
            }

            doc.Regenerate();

            BlockBase blockBase = null;

            insertionPoint *= ScaleKooficient;

            // Picks the block class for the project type. Its insertion point stays in sheet feet
            // and is converted to millimetres when CreateLwPolylines inserts it.
            switch (projectType)
            {
                case ProjectType.General:
                    blockBase=new BlockAreaGeneral(insertionPoint);
                    break;
                case ProjectType.Jerusalem:
                    blockBase=new BlockAreaJerusalem(insertionPoint);
                    break;
                case ProjectType.TelAviv:
                    blockBase=new BlockAreaTel_Aviv(insertionPoint);
                    break;
            }

            // Copies values from the Revit area into the block object before it is inserted.
            blockBase.SetParameterFromProject(doc, area);

            return blockBase;
        }

        /// <summary>
        /// Casts a vertical segment 1000 units up from xyz and counts the curves it overlaps; an
        /// odd count means inside. Each curve counts once, however many hits it has. Example: a
        /// point inside a square hits only the top edge, count 1, so it is inside; a point below it
        /// hits the bottom and top edges, count 2, so it is outside.
        /// </summary>
        private bool IsPointInside(IEnumerable<Curve> curves, XYZ xyz)
        {
            var datas = new List<bool>();
            var line = Line.CreateBound(xyz, new XYZ(xyz.X, xyz.Y + 1000, xyz.Z));
            for (var j = 0; curves.Count() > j; j++)
            {
                var curveSetIntersect = curves.ElementAt(j)
                    .Intersect(line,
                        out var intersectResultArray);
                if (intersectResultArray != null &&
                    curveSetIntersect == SetComparisonResult.Overlap)
                    datas.Add(true);
            }

            if (datas.Count == 0 || datas.Count % 2 == 0)
            {
                return false;
            }

            return true;

        }

        /// <summary>
        /// Signed angle from norm1 to norm2 in the XY plane, in radians from −π to π: Atan2 of the
        /// 2D cross product over the dot product, with Z ignored. Example: from X to Y gives
        /// Atan2(1, 0) = π/2, and from Y to X gives −π/2.
        /// </summary>
        private double AngleBetween(XYZ norm1, XYZ norm2)
        {
            // Calculate cross product
            double x = norm1.X * norm2.Y - norm2.X * norm1.Y;

            // Cos and sin between them
            double dot = norm1.X * norm2.X + norm1.Y * norm2.Y;

            return Math.Atan2(x, dot);

        }

        /// <summary>
        /// Takes the second geometry object of the scope box assigned to the view. When it is a
        /// non-horizontal line, the method stores the angle from its direction to the Y axis in
        /// rotateNorth and returns true. Example: an edge direction of (0.707, 0.707) gives π/4.
        /// Any other case returns false and leaves rotateNorth untouched.
        /// </summary>
        private bool CheckIsScopeBox()
        {
            var paramScopeBox = viewPlan.get_Parameter(BuiltInParameter.VIEWER_VOLUME_OF_INTEREST_CROP);
            if (paramScopeBox != null)
            {
                var scopeBoxId = paramScopeBox.AsElementId();
                if (scopeBoxId != null)
                {
                    var scopeBox = doc.GetElement(scopeBoxId);
                    if (scopeBox != null)
                    {
                        var scopeBoxGeometry = scopeBox.get_Geometry(new Options());
                        if (scopeBoxGeometry != null && scopeBoxGeometry.Count() > 1)
                        {
                            var scopeLine = scopeBoxGeometry.ElementAt(1) as Line;
                            if (scopeLine != null &&
                                scopeLine.GetEndPoint(0).Y - scopeLine.GetEndPoint(1).Y != 0)
                            {
                                rotateNorth = AngleBetween((scopeLine.GetEndPoint(0) - scopeLine.GetEndPoint(1)).Normalize(), XYZ.BasisY);
                                return true;
                            }
                        }
                    }

                    return false;
                }

                return false;
            }

            return false;
        }


        /// <summary>
        ///     Делает z=0. Читай документацию
        /// </summary>
        /// <param name="x">XYZ точка </param>
        private XYZ ToZero(XYZ x)
        {
            return new XYZ(x.X, x.Y, 0);
        }

        /// <summary>
        /// Loads the floor block for the project type, fills it from the viewport's view and
        /// inserts it at point, which is already in millimetres, on the floor-block layer.
        /// </summary>
        private void PlaceFloorBlock(netDxf.DxfDocument dxf, ProjectType projectType, Viewport viewport, XYZ point)
        {
            var rotate = 0.0;
            BlockBase blockInsert = null;

            // k sets the insert scale and, for General only, the attribute text height. General
            // uses 10 and the other types 1.
            double k = 1;

            switch (projectType)
            {
                case ProjectType.General:

                    blockInsert = new BlockFloorGeneral(point);
                    k = 10;
                    break;
                case ProjectType.Jerusalem:

                    blockInsert = new BlockFloorJerusalem(point);

                    break;
                case ProjectType.TelAviv:

                    var projectPosition = doc.ActiveProjectLocation.GetProjectPosition(XYZ.Zero);
                    blockInsert = new BlockFloorTel_Aviv(point);
                    if (projectPosition != null)
                    {
                        var angle = projectPosition.Angle;
                        // The value passed to Util.RadiansToDegrees is π/2 − (project angle −
                        // rotateNorth). Example: a project angle of 0 with rotateNorth 0 gives
                        // π/2, and a project angle of π/6 gives π/3.
                        rotate = Util.RadiansToDegrees((Math.PI / 2) - (angle - rotateNorth));
                    }

                    break;
            }

            // Reads the block definition from the file path given by the block object. Parameters
            // are written into the loaded block before it is wrapped in an Insert.
            var block = netDxf.Blocks.Block.Load(blockInsert.GetPathBlock(), blockInsert.BlockName);

            blockInsert.SetParameterFromProject(doc, doc.GetElement(viewport.ViewId));
            blockInsert.SetParameterToBlock(block);

            var layerManager = new LayerManager(projectType);
            var insert = new Insert(block, new Vector3(point.X, point.Y, 0));
            insert.Layer = layerManager.FloorBlock();

            insert.Scale = new Vector3(k * ScaleKooficient, k * ScaleKooficient, k * ScaleKooficient);
            insert.Rotation = rotate;

            if (projectType == ProjectType.General)
            {
                foreach (var att in insert.Attributes)
                {
                    att.Height = k;
                }
            }

            // Runs after scale and rotation are set, so the attributes take the insert's final
            // transform.
            insert.TransformAttributes();

            dxf.AddEntity(insert);

        }
        /// <summary>
        /// Преобразует видимые области на виде в кривые и переносит на плоскость вида
        /// </summary>
        private List<Curve> CreateEnvelopeFromView(View view, Transform x, XYZ vector)
        {
            var scopeMask = view.get_Parameter(BuiltInParameter.VIEWER_VOLUME_OF_INTEREST_CROP).AsElementId();

            var viewerMode = view.get_Parameter(BuiltInParameter.VIEWER_MODE).AsInteger();

            // Without a scope box, and unless VIEWER_MODE is 3, the first crop loop goes through
            // x, is recreated as detail curves and is moved by vector. Otherwise a rectangle
            // around the viewport centre is returned.
            if (scopeMask == null || scopeMask == ElementId.InvalidElementId)
            {
                if (viewerMode != 3)
                {
                    var curveLoop = view.GetCropRegionShapeManager().GetCropShape().FirstOrDefault();
                    var curves = new List<Curve>();
                    if (curveLoop != null)
                    {
                        var curveLoopIterator = curveLoop.GetCurveLoopIterator();
                        curveLoopIterator.Reset();
                        while (curveLoopIterator.MoveNext())
                        {
                            curves.Add(curveLoopIterator.Current.CreateTransformed(x));
                        }



                    }

                    var lines = new List<Curve>();
                    if (curves.Count > 0)
                    {
                        foreach (var curve in curves)
                        {
                            // Each curve becomes a detail curve in the view, is moved by vector
                            // and is read back after regeneration. The returned curves are
                            // therefore the moved geometry, and the detail curves remain in the
                            // document.
                            var line = doc.Create.NewDetailCurve(view, curve);
                            ElementTransformUtils.MoveElement(doc, line.Id, vector.Normalize() * vector.GetLength());

                            doc.Regenerate();
                            lines.Add(line.GetCurve());
                        }
                    }

                    return lines;
                }
            }


            // Fallback rectangle in sheet feet, with corners at the viewport centre plus one tenth
            // of the vectors from the crop centre to Min and Max. Example: a crop box from (0, 0)
            // to (200, 100), with the viewport centre at the origin, gives corners (−10, −5) and
            // (10, 5).
            var p = new List<Curve>();

            var c = 0.5 * (view.CropBox.Min + view.CropBox.Max);
            var insertionPoint = (viewport.GetBoxCenter() - pointZero) * ScaleSheet * scaleRatio;
            var insertionPoint1 = insertionPoint + (view.CropBox.Min - c).Normalize() * (view.CropBox.Min - c).GetLength() * 0.1;
            var insertionPoint2 = insertionPoint + (view.CropBox.Max - c).Normalize() * (view.CropBox.Max - c).GetLength() * 0.1;
            var insertionPoint3 = new XYZ(insertionPoint2.X, insertionPoint1.Y, 0);
            var insertionPoint4 = new XYZ(insertionPoint1.X, insertionPoint2.Y, 0);
            p.Add(Line.CreateBound(insertionPoint1, insertionPoint3));
            p.Add(Line.CreateBound(insertionPoint3, insertionPoint2));
            p.Add(Line.CreateBound(insertionPoint2, insertionPoint4));
            p.Add(Line.CreateBound(insertionPoint4, insertionPoint1));

            return p;
        }

        /// <summary>
        /// Builds the combined outer outline of all exported areas. It surrounds their boundaries
        /// with a rectangle of area boundary lines far beyond their extent, creates a new area in
        /// the gap and reads that area's inner loop, which follows the outside of the existing
        /// areas. Segments are converted as in CreateScaledAreas.
        /// </summary>
        private AreaObject GetAreaCurves(ViewPlan view, List<BoundarySegment> boundares, Transform x, XYZ offset)
        {
            var points = boundares.SelectMany(e => e.GetCurve().Tessellate());
            var minPoint = new XYZ(points.Min(e => e.X), points.Min(e => e.Y), 0);
            var maxPoint = new XYZ(points.Max(e => e.X), points.Max(e => e.Y), 0);
            // v1 and v2 push the rectangle 10000 units out in X and Y. Example: an extent of (0,
            // 0)–(50, 30) gives corners (−10000, −10000) and (10050, 10030).
            var v1 = XYZ.BasisX.Negate() * 10000 + XYZ.BasisY.Negate() * 10000;
            var v2 = XYZ.BasisX * 10000 + XYZ.BasisY * 10000;
            var p1 = minPoint + v1;
            var p2 = maxPoint + v2;
            var p3 = new XYZ(p1.X, p2.Y, 0);
            var p4 = new XYZ(p2.X, p1.Y, 0);
            var borderLine1 = Line.CreateBound(p1, p3);
            var borderLine2 = Line.CreateBound(p3, p2);
            var borderLine3 = Line.CreateBound(p2, p4);
            var borderLine4 = Line.CreateBound(p4, p1);
            doc.Create.NewAreaBoundaryLine(view.SketchPlane, borderLine1, view);
            doc.Create.NewAreaBoundaryLine(view.SketchPlane, borderLine2, view);
            doc.Create.NewAreaBoundaryLine(view.SketchPlane, borderLine3, view);
            doc.Create.NewAreaBoundaryLine(view.SketchPlane, borderLine4, view);
            // The centre is minPoint + (−5000, −5000), halfway between the areas' lower-left
            // extent and the rectangle corner, so the new area lands in the ring between the
            // rectangle and the areas.
            var center = minPoint + v1 * 0.5;
            doc.Regenerate();
            var area = doc.Create.NewArea(view, new UV(center.X, center.Y));
            // Commits the shared transaction in Vm_export, which commits all earlier document
            // changes of this export as well. It then restarts the transaction with FailureHandler
            // as failures preprocessor and clear-after-rollback set. The boundary segments are
            // read after the restart.
            Vm_export.tr.Commit();
            Autodesk.Revit.DB.FailureHandlingOptions failOpt
                = Vm_export.tr.GetFailureHandlingOptions();

            FailureHandler failProcessor = new FailureHandler();

            failOpt.SetFailuresPreprocessor(failProcessor);

            failOpt.SetClearAfterRollback(true);

            Vm_export.tr.SetFailureHandlingOptions(failOpt);
            Vm_export.tr.Start();
            SpatialElementBoundaryOptions spOptions = new SpatialElementBoundaryOptions();
            IList<IList<BoundarySegment>> boundarys = area.GetBoundarySegments(spOptions);
            if (boundarys.Count > 0)
            {
                // With two or more loops, the second is taken as the inner loop around the
                // existing areas; with one loop, the first is used.
                IList<BoundarySegment> boundary = boundarys.Count > 1 ? boundarys.ElementAt(1) : boundarys.ElementAt(0);
                AreaObject areaObject = new AreaObject(area) { AreaLines = new List<List<AreaLine>>() };
                var lines = new List<AreaLine>();
                for (var j = 0; boundary.Count > j; j++)
                {
                    var element = doc.GetElement(boundary.ElementAt(j).ElementId);
                    var curve = boundary.ElementAt(j).GetCurve();
                    // Segments are converted per source element as in CreateScaledAreas, with
                    // offset in the role of insertionPoint1 and x in the role of t.
                    var curveTransform = curve.CreateTransformed(x);
                    if (element is ModelArc modelArc)
                    {
                        var c1 = modelArc.GetCurve();
                        double bulge = GetBulge(curve, c1);

                        var p = new List<XYZ>();
                        if (isRotateNorth)
                        {
                            p = new List<XYZ>()
                            {
                                tRotate.OfPoint(curveTransform.GetEndPoint(0)+offset),
                                tRotate.OfPoint(curveTransform.GetEndPoint(1)+offset)
                            };
                        }
                        else
                        {
                            p = new List<XYZ>()
                            {
                                curveTransform.GetEndPoint(0)+offset,
                                curveTransform.GetEndPoint(1)+offset
                            };
                        }

                        lines.Add(new AreaLine()
                        {
                            TypeLine = TypeLine.Arc,
                            Points = p,
                            Bulge = bulge
                        });
                    }
                    else if (element is ModelLine modelLine)
                    {
                        var p = new List<XYZ>();
                        if (isRotateNorth)
                        {
                            p = new List<XYZ>()
                            {
                                tRotate.OfPoint(curveTransform.GetEndPoint(0)+offset.Normalize()*offset.GetLength()),
                                tRotate.OfPoint(curveTransform.GetEndPoint(1)+offset.Normalize()*offset.GetLength())
                            };
                        }
                        else
                        {
                            p = new List<XYZ>()
                            {
                                curveTransform.GetEndPoint(0)+offset.Normalize()*offset.GetLength(),
                                curveTransform.GetEndPoint(1)+offset.Normalize()*offset.GetLength()
                            };
                        }

                        lines.Add(new AreaLine()
                        {
                            TypeLine = TypeLine.Line,
                            Points = p
                        });
                    }
                    else if (element is ModelHermiteSpline modelHermiteSpline)
                    {
                        // The tessellated points kept here are those that pass the test below and
                        // project onto the segment within 1e-6. They are ordered from the start
                        // and framed by the two end points.
                        var arcPoints = new List<XYZ>(modelHermiteSpline.GetCurve().CreateTransformed(x).Tessellate());
                        var linePoints = new List<XYZ>();
                        XYZ topLeft;
                        XYZ bottomRight;
                        if (isRotateNorth)
                        {
                            topLeft = tRotate.OfPoint(curveTransform.GetEndPoint(0)
                                                      + offset.Normalize() * offset.GetLength());
                            bottomRight = tRotate.OfPoint(curveTransform.GetEndPoint(1)
                                                          + offset.Normalize() * offset.GetLength());
                        }
                        else
                        {
                            topLeft = curveTransform.GetEndPoint(0)
                                      + offset.Normalize() * offset.GetLength();
                            bottomRight = curveTransform.GetEndPoint(1)
                                          + offset.Normalize() * offset.GetLength();
                        }

                        foreach (var item in arcPoints)
                        {
                            // Проверяем точку попадает ли она на заданый отрезок
                            if (!(item.IsAlmostEqualTo(curveTransform.GetEndPoint(0)) ||
                                  !item.IsAlmostEqualTo(curveTransform.GetEndPoint(1)))) continue;
                            var itemPoint = tRotate.OfPoint(item + offset.Normalize() * offset.GetLength());
                            var result = curveTransform.Project(item);

                            if (result != null && result.Distance < 1e-6)
                                linePoints.Add(itemPoint);
                        }

                        // Сортируем точки по удаленности от первой точки начального сегмента
                        if (linePoints.Count > 0)
                            if ((topLeft - linePoints.First()).GetLength() >
                              (topLeft - linePoints.Last()).GetLength())
                                linePoints.Reverse();

                        // Добавляем начальную точку
                        linePoints.Insert(0, topLeft);
                        // Добавляем конечную точку
                        linePoints.Add(bottomRight);

                        lines.Add(new AreaLine()
                        {
                            TypeLine = TypeLine.Line,
                            Points = linePoints
                        });
                    }
                    else if (element is ModelCurve modelCurve)
                    {
                        var arcPoints = new List<XYZ>(modelCurve.GetCurve().CreateTransformed(x).Tessellate());
                        var linePoints = new List<XYZ>();
                        XYZ topLeft;
                        XYZ bottomRight;
                        if (isRotateNorth)
                        {
                            topLeft = tRotate.OfPoint((curveTransform.GetEndPoint(0)) +
                                                      offset.Normalize() * offset.GetLength());
                            bottomRight = tRotate.OfPoint((curveTransform.GetEndPoint(1)) +
                                                          offset.Normalize() * offset.GetLength());
                        }
                        else
                        {
                            topLeft = (curveTransform.GetEndPoint(0)) +
                                      offset.Normalize() * offset.GetLength();
                            bottomRight = (curveTransform.GetEndPoint(1)) +
                                          offset.Normalize() * offset.GetLength();
                        }

                        for (var i1 = 0; arcPoints.Count > i1; i1++)
                        {


                            if (arcPoints.ElementAt(i1).IsAlmostEqualTo(curveTransform.GetEndPoint(0)) ||
                                  !arcPoints.ElementAt(i1).IsAlmostEqualTo(curveTransform.GetEndPoint(1))

                            )
                            {
                                var itemPoint = tRotate.OfPoint(arcPoints.ElementAt(i1) + offset.Normalize() * offset.GetLength());
                                var result = curveTransform.Project(arcPoints.ElementAt(i1));

                                if (result != null && result.Distance < 1e-6)
                                    linePoints.Add(itemPoint);
                            }
                        }


                        if ((topLeft - linePoints.First()).GetLength() >
                           (topLeft - linePoints.Last()).GetLength())
                            linePoints.Reverse();

                        linePoints.Insert(0, topLeft);
                        linePoints.Add(bottomRight);

                        lines.Add(new AreaLine()
                        {
                            TypeLine = TypeLine.Line,
                            Points = linePoints
                        });
                    }
                }

                // The unscaled box centre is moved through the transform by using the end point of
                // a line, which is the same as x.OfPoint(center2). Then offset is added.
                var center2 = (minPoint + maxPoint) * 0.5;
                var vector = (Line.CreateBound(center2 + XYZ.BasisX, center2)).CreateTransformed(x).GetEndPoint(1) + offset;

                // Centred gets no north rotation here; CreateTelAvivOutlineViewport applies
                // tRotate to it when needed.
                areaObject.Centred = vector;
                areaObject.AreaLines.Add(lines);
                // Points and centre are multiplied by ScaleKooficient here, which is why
                // CreateTelAvivOutlineViewport divides the centre by it again.
                if (areaObject != null && areaObject.Centred != null)
                {
                    areaObject.Centred *= ScaleKooficient;
                }
                for (var k1 = 0; areaObject.AreaLines.Count > k1; k1++)
                {
                    var areaLines = areaObject.AreaLines.ElementAt(k1);
                    for (var k2 = 0; areaLines.Count > k2; k2++)
                    {
                        var areaLine = areaLines.ElementAt(k2);
                        for (var k3 = 0; areaLine.Points.Count > k3; k3++)
                        {
                            if (areaLine.Points[k3] != null)
                            {
                                areaLine.Points[k3] *= ScaleKooficient;
                            }
                        }


                    }
                }
                return areaObject;
            }
            // Reached only when the new area returned no loops; the created area is deleted and
            // the caller receives null.
            doc.Delete(area.Id);
            return null;


        }

        /// <summary>
        /// Computes the DXF bulge of the arc spanning the line's end points: sagitta over half
        /// chord, which equals the tangent of a quarter of the included angle. Example: a
        /// semicircle of radius 1 has half chord 1 and sagitta 1, so its magnitude is 1, and a
        /// quarter circle gives about 0.414. Any exception returns 0, a straight segment.
        /// </summary>
        private double GetBulge(Curve line, Curve arc)
        {
            try
            {
                var bulge = 0.0;

                // Rebuilt as a bound line between the segment's ends, so the chord is used even
                // when the segment is itself an arc.
                line = Line.CreateBound(line.GetEndPoint(0), line.GetEndPoint(1));

                var midPoint = (line.GetEndPoint(0) + line.GetEndPoint(1)) * 0.5;

                XYZ intersecPoint = null;
                // bulgeLine runs from a point 1,000,000 units to one side of the chord midpoint to
                // its mirror point on the other side. It crosses the chord at right angles, so it
                // reaches the arc on either side.
                var offsetLine = line.CreateOffset(1000 * 1000, XYZ.BasisZ);
                var offsetVector = midPoint - (offsetLine.GetEndPoint(0) + offsetLine.GetEndPoint(1)) * 0.5;
                var pBulge = midPoint + offsetVector.Normalize() * offsetVector.GetLength();
                var bulgeLine = Line.CreateBound((offsetLine.GetEndPoint(0) + offsetLine.GetEndPoint(1)) * 0.5, pBulge);

                var curveSetIntersect = arc.Intersect(bulgeLine,
                    out var intersectResultArray);

                if (intersectResultArray != null && curveSetIntersect == SetComparisonResult.Overlap)
                {
                    // The first intersection is taken. The perpendicular through the chord
                    // midpoint meets an arc on that chord at most once, at the arc's middle.
                    intersecPoint = intersectResultArray[0].XYZPoint;
                }


                if (intersecPoint != null)
                {
                    var pointLength = (midPoint - line.GetEndPoint(0)).GetLength();

                    var chordLength = (intersecPoint - midPoint).GetLength();

                    // 1 / (halfChord / sagitta) is just sagitta / halfChord.
                    var length = 1 / (pointLength / chordLength);


                    // The bulge is negative when the arc lies to the left of start-to-end, where
                    // the turn from the chord to the sagitta is anticlockwise. This matches DXF,
                    // where a positive bulge is an anticlockwise arc lying to the right.
                    if (AngleBetween((midPoint - line.GetEndPoint(0)).Normalize(), (intersecPoint - midPoint).Normalize()) >
                        0)
                        length *= -1;

                    bulge = length;

                }

                return bulge;
            }
            catch
            {
                return 0;
            }
        }


        


        /// <summary>
        /// Вставка линка dwfx
        /// </summary>
        /// <param name="dxf">Текущий dxf-документ (модель)</param>
        /// <param name="pathDXF">Путь к выгружаемому файлу (используется для выгрузки рядом)</param>
        public void InsertDWFX(netDxf.DxfDocument dxf, string pathDXF)
        {
            // Looks for a .dwfx file with the same name next to the DXF path; without one, nothing
            // is added.
            string pathToDwfx = System.IO.Path.ChangeExtension(pathDXF, ".dwfx");

            if (System.IO.File.Exists(pathToDwfx))
            {
                netDxf.Entities.Underlay dwf = new netDxf.Entities.Underlay(new UnderlayDwfDefinition(pathToDwfx));
                dwf.Position = new netDxf.Vector3(0, 0, 0);
                dwf.Rotation = 0;
                // The underlay sits at the origin, unrotated, scaled by scaleRatio × ScaleSheet,
                // which is the view scale / 10, for example 10 for a 1:100 view.
                dwf.Scale = new netDxf.Vector3(scaleRatio * ScaleSheet);

                dxf.AddEntity(dwf);
            }
        }

        /// <summary>
        /// Public entry that builds area data and blocks, writes the area loops, inserts the area
        /// blocks and then the floor block. It returns false and adds nothing when no area produced
        /// a block, though CreateScaledAreas has already hidden elements in the view by then.
        /// </summary>
        public bool CreateLwPolylines(netDxf.DxfDocument dxf, ProjectType projectType)
        {
            var blocks = CreateScaledAreas(projectType, dxf);
            if (blocks != null && blocks.Count() > 0)
            {
                var layerManager = new LayerManager(projectType);


                // Needs Areas as filled and scaled by CreateScaledAreas above.
                CreateAreaLines(dxf, projectType);

                foreach (var block in blocks)
                {
                    var createdBlock = netDxf.Blocks.Block.Load(block.GetPathBlock(), block.BlockName);
                    block.SetParameterToBlock(createdBlock);
                    // Rebuilds the sheet-foot insertion point with its length converted by
                    // Util.FootToMm and its direction kept, so the block lands in the same
                    // millimetre space as the polylines.
                    var p1 = block.InsertionPoint.Normalize() * Util.FootToMm(block.InsertionPoint.GetLength());
                    var insert = new Insert(createdBlock, new Vector3(p1.X, p1.Y, 0));
                    insert.Layer = layerManager.AreaBlock();
                    // Area blocks are inserted at 20 times ScaleKooficient in all three axes.
                    insert.Scale = new Vector3(20 * ScaleKooficient, 20 * ScaleKooficient, 20 * ScaleKooficient);
                    insert.TransformAttributes();

                    dxf.AddEntity(insert);
                }

                var insertionPointFl = insertionPointFloor;

                // Non–Tel Aviv floor blocks move left by 10 × ScaleKooficient × ScaleSheet and
                // down by 25 × ScaleKooficient × ScaleSheet, that is 100 and 250 with the current
                // factors. Tel Aviv keeps the outline centre.
                if (projectType != ProjectType.TelAviv)
                {
                    insertionPointFl = new XYZ(insertionPointFloor.X - 10 * ScaleKooficient * ScaleSheet, insertionPointFloor.Y - 25 * ScaleKooficient * ScaleSheet, 0);
                }

                PlaceFloorBlock(dxf, projectType, viewport, insertionPointFl);

                return true;
            }

            return false;
        }



    }
}
