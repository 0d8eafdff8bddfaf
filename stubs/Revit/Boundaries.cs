// Stand-in for Autodesk Revit's API (the host program): an area's boundary loops, worked out from the
// area boundary lines of its plan by tracing the faces of the graph the lines make.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    internal static class AreaBoundaries
    {
        private const double Tolerance = 1e-6;

        /// <summary>A piece of a boundary line run from one vertex to the next; each piece is held both ways.</summary>
        private class Edge
        {
            public ElementId LineId;
            public Curve Curve;
            public int From, To;
            public double Angle;
            public Edge Twin;
        }

        /// <summary>
        /// The smallest loop around point, counterclockwise, then the outline of each group of lines inside it
        /// that does not enclose point, clockwise; no loops when no loop encloses point.
        /// </summary>
        public static IList<IList<BoundarySegment>> Loops(Document doc, ElementId planId, XYZ point)
        {
            var edges = Edges(doc, planId);
            var outgoing = edges.OrderBy(e => e.Angle).ToLookup(e => e.From);
            var cycles = new List<(List<Edge> Edges, List<XYZ> Points, double Area)>();
            var used = new HashSet<Edge>();
            foreach (var start in edges.Where(e => !used.Contains(e)))
            {
                var cycle = new List<Edge>();
                for (var edge = start; used.Add(edge); edge = Next(edge, outgoing))
                    cycle.Add(edge);
                var points = cycle.SelectMany(e => e.Curve.Tessellate().Skip(1)).ToList();
                cycles.Add((cycle, points, SignedArea(points)));
            }

            var loops = new List<IList<BoundarySegment>>();
            var enclosing = cycles.Where(c => c.Area > 0 && Encloses(c.Points, point)).OrderBy(c => c.Area).ToList();
            if (enclosing.Count == 0)
                return loops;
            var outer = enclosing[0];
            var outerVertices = new HashSet<int>(outer.Edges.Select(e => e.From));
            var holes = cycles.Where(c => c.Area < 0 && !c.Edges.Any(e => outerVertices.Contains(e.From))
                && Encloses(outer.Points, c.Edges[0].Curve.GetEndPoint(0)) && !Encloses(c.Points, point));
            foreach (var cycle in new[] { outer }.Concat(holes))
                loops.Add(cycle.Edges.Select(e => new BoundarySegment(e.LineId, e.Curve)).ToList());
            return loops;
        }

        /// <summary>
        /// The plan's area boundary lines split where another line ends on them, with the pieces that hang
        /// loose (an end that meets nothing) taken away.
        /// </summary>
        private static List<Edge> Edges(Document doc, ElementId planId)
        {
            var lines = doc.Elements.OfType<ModelCurve>().Where(l => l.OwnerViewId == planId && l.GeometryCurve != null
                && l.Category?.Id.IntegerValue == (int)BuiltInCategory.OST_AreaSchemeLines).ToList();
            var ends = lines.SelectMany(l => new[] { l.GeometryCurve.GetEndPoint(0), l.GeometryCurve.GetEndPoint(1) }).ToList();
            var vertices = new List<XYZ>();
            int VertexOf(XYZ p)
            {
                var index = vertices.FindIndex(v => v.DistanceTo(p) <= Tolerance);
                if (index < 0)
                    vertices.Add(p);
                return index < 0 ? vertices.Count - 1 : index;
            }

            var edges = new List<Edge>();
            foreach (var line in lines)
            {
                var pieces = new List<Curve> { line.GeometryCurve };
                foreach (var end in ends)
                {
                    var i = pieces.FindIndex(c => c.Project(end).Distance <= Tolerance
                        && c.GetEndPoint(0).DistanceTo(end) > Tolerance && c.GetEndPoint(1).DistanceTo(end) > Tolerance);
                    if (i < 0)
                        continue;
                    var split = pieces[i].Split(end);
                    pieces.RemoveAt(i);
                    pieces.InsertRange(i, split);
                }
                foreach (var piece in pieces)
                {
                    int from = VertexOf(piece.GetEndPoint(0)), to = VertexOf(piece.GetEndPoint(1));
                    if (from == to)
                        continue;
                    var forward = new Edge { LineId = line.Id, Curve = piece, From = from, To = to, Angle = AngleOf(piece.DirectionAt(0)) };
                    var backward = new Edge { LineId = line.Id, Curve = piece.Reverse(), From = to, To = from, Angle = AngleOf(piece.DirectionAt(1)), Twin = forward };
                    forward.Twin = backward;
                    edges.Add(forward);
                    edges.Add(backward);
                }
            }

            for (var loose = Loose(edges); loose.Count > 0; loose = Loose(edges))
                edges.RemoveAll(e => loose.Contains(e) || loose.Contains(e.Twin));
            return edges;
        }

        private static List<Edge> Loose(List<Edge> edges) => edges.GroupBy(e => e.From).Where(g => g.Count() == 1).Select(g => g.Single()).ToList();

        /// <summary>
        /// The edge that follows edge with the face on the left: the next one clockwise from its twin
        /// (outgoing holds each vertex's edges counterclockwise).
        /// </summary>
        private static Edge Next(Edge edge, ILookup<int, Edge> outgoing)
        {
            var around = outgoing[edge.To].ToList();
            return around[(around.IndexOf(edge.Twin) + around.Count - 1) % around.Count];
        }

        private static double AngleOf(XYZ direction) => Math.Atan2(direction.Y, direction.X);

        /// <summary>Positive for a counterclockwise loop (seen in plan).</summary>
        private static double SignedArea(List<XYZ> points) =>
            points.Select((p, i) => p.X * points[(i + 1) % points.Count].Y - points[(i + 1) % points.Count].X * p.Y).Sum() / 2;

        /// <summary>Whether the loop (seen in plan) encloses point.</summary>
        private static bool Encloses(List<XYZ> points, XYZ point)
        {
            var inside = false;
            for (int i = 0, j = points.Count - 1; i < points.Count; j = i++)
            {
                if ((points[i].Y > point.Y) != (points[j].Y > point.Y)
                    && point.X < points[j].X + (points[i].X - points[j].X) * (point.Y - points[j].Y) / (points[i].Y - points[j].Y))
                    inside = !inside;
            }
            return inside;
        }
    }
}
