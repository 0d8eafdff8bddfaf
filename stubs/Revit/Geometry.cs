// Stand-in for Autodesk Revit's API (the host program): geometry with real arithmetic.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class XYZ
    {
        public XYZ(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; }
        public double Y { get; }
        public double Z { get; }

        public static XYZ Zero => new XYZ(0, 0, 0);
        public static XYZ BasisX => new XYZ(1, 0, 0);
        public static XYZ BasisY => new XYZ(0, 1, 0);
        public static XYZ BasisZ => new XYZ(0, 0, 1);

        public static XYZ operator +(XYZ a, XYZ b) => new XYZ(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        public static XYZ operator -(XYZ a, XYZ b) => new XYZ(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        public static XYZ operator *(XYZ a, double k) => new XYZ(a.X * k, a.Y * k, a.Z * k);
        public static XYZ operator *(double k, XYZ a) => a * k;
        public static XYZ operator /(XYZ a, double k) => new XYZ(a.X / k, a.Y / k, a.Z / k);

        public double GetLength() => Math.Sqrt(DotProduct(this));

        /// <summary>The unit vector; the zero vector stays zero.</summary>
        public XYZ Normalize()
        {
            var length = GetLength();
            return length == 0 ? Zero : this / length;
        }

        public XYZ Negate() => new XYZ(-X, -Y, -Z);
        public double DotProduct(XYZ source) => X * source.X + Y * source.Y + Z * source.Z;

        public XYZ CrossProduct(XYZ source) =>
            new XYZ(Y * source.Z - Z * source.Y, Z * source.X - X * source.Z, X * source.Y - Y * source.X);

        public double DistanceTo(XYZ source) => (this - source).GetLength();
        public bool IsAlmostEqualTo(XYZ source) => DistanceTo(source) <= 1e-9;
    }

    public class UV
    {
        public UV(double u, double v)
        {
            U = u;
            V = v;
        }

        public double U { get; }
        public double V { get; }
    }

    /// <summary>A point maps to Origin + X * BasisX + Y * BasisY + Z * BasisZ.</summary>
    public class Transform
    {
        /// <summary>
        /// The origin and basis vectors are private here, whereas Revit's Transform exposes them as
        /// public properties.
        /// </summary>
        private readonly XYZ origin, basisX, basisY, basisZ;

        private Transform(XYZ origin, XYZ basisX, XYZ basisY, XYZ basisZ)
        {
            this.origin = origin;
            this.basisX = basisX;
            this.basisY = basisY;
            this.basisZ = basisZ;
        }

        public static Transform CreateTranslation(XYZ vector) => new Transform(vector, XYZ.BasisX, XYZ.BasisY, XYZ.BasisZ);

        /// <summary>Rotation by angle (radians, counterclockwise about axis) around the line through origin.</summary>
        public static Transform CreateRotationAtPoint(XYZ axis, double angle, XYZ origin)
        {
            var k = axis.Normalize();
            XYZ Rotate(XYZ v) => v * Math.Cos(angle) + k.CrossProduct(v) * Math.Sin(angle) + k * (k.DotProduct(v) * (1 - Math.Cos(angle)));
            return new Transform(origin - Rotate(origin), Rotate(XYZ.BasisX), Rotate(XYZ.BasisY), Rotate(XYZ.BasisZ));
        }

        /// <summary>The same transform with its basis vectors scaled; the origin is kept.</summary>
        public Transform ScaleBasis(double scale) => new Transform(origin, basisX * scale, basisY * scale, basisZ * scale);

        public XYZ OfPoint(XYZ point) => origin + basisX * point.X + basisY * point.Y + basisZ * point.Z;
    }

    public class BoundingBoxXYZ
    {
        public XYZ Min { get; set; } = XYZ.Zero;
        public XYZ Max { get; set; } = XYZ.Zero;
    }

    public abstract class GeometryObject
    {
    }

    public class GeometryElement : GeometryObject, IEnumerable<GeometryObject>
    {
        private readonly List<GeometryObject> objects;

        internal GeometryElement(IEnumerable<GeometryObject> objects) => this.objects = objects.ToList();

        public IEnumerator<GeometryObject> GetEnumerator() => objects.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class Options
    {
    }

    public class IntersectionResult
    {
        internal IntersectionResult(XYZ point, double distance)
        {
            XYZPoint = point;
            Distance = distance;
        }

        public XYZ XYZPoint { get; }
        public double Distance { get; }
    }

    public class IntersectionResultArray
    {
        private readonly List<IntersectionResult> results;

        internal IntersectionResultArray(List<IntersectionResult> results) => this.results = results;

        public IntersectionResult this[int index] => results[index];
        public int Size => results.Count;
    }

    public abstract class Curve : GeometryObject
    {
        private const double Tolerance = 1e-9;

        public abstract XYZ GetEndPoint(int index);

        public abstract IList<XYZ> Tessellate();

        /// <summary>The nearest point of the curve (ends included) and its distance.</summary>
        public abstract IntersectionResult Project(XYZ point);

        /// <summary>The curve moved to the side by offsetDist along (tangent x referenceVector).</summary>
        public abstract Curve CreateOffset(double offsetDist, XYZ referenceVector);

        /// <summary>The same kind of curve through the mapped defining points.</summary>
        internal abstract Curve Map(Func<XYZ, XYZ> map);

        /// <summary>The same curve run from end 1 to end 0.</summary>
        internal abstract Curve Reverse();

        /// <summary>The two pieces either side of point, which lies on the curve between its ends.</summary>
        internal abstract Curve[] Split(XYZ point);

        /// <summary>The unit direction in which the curve leaves its end index.</summary>
        internal abstract XYZ DirectionAt(int index);

        public Curve CreateTransformed(Transform transform) => Map(transform.OfPoint);

        /// <summary>Line-line and line-arc (either order): Overlap with the crossing points, else Disjoint.</summary>
        public SetComparisonResult Intersect(Curve curve, out IntersectionResultArray resultArray)
        {
            // Every other pair of curves, and also parallel or collinear lines, gives Disjoint
            // with a null array here, whereas Revit can intersect every kind of curve.
            var points = this is Line line
                ? curve is Line other ? Crossing(line, other) : curve is Arc arc ? Crossing(line, arc) : null
                : this is Arc thisArc && curve is Line otherLine ? Crossing(otherLine, thisArc) : null;
            // Each result carries only the point, and its Distance is 0.
            resultArray = points?.Count > 0
                ? new IntersectionResultArray(points.Select(p => new IntersectionResult(p, 0)).ToList())
                : null;
            return resultArray == null ? SetComparisonResult.Disjoint : SetComparisonResult.Overlap;
        }

        private static List<XYZ> Crossing(Line a, Line b)
        {
            XYZ a0 = a.GetEndPoint(0), b0 = b.GetEndPoint(0);
            XYZ da = a.GetEndPoint(1) - a0, db = b.GetEndPoint(1) - b0, w = b0 - a0;
            var n = da.CrossProduct(db);
            var nn = n.DotProduct(n);
            if (nn <= Tolerance * Tolerance * da.DotProduct(da) * db.DotProduct(db))
                return null;
            double s = w.CrossProduct(db).DotProduct(n) / nn, t = w.CrossProduct(da).DotProduct(n) / nn;
            XYZ p = a0 + da * s, q = b0 + db * t;
            return InRange(s) && InRange(t) && p.DistanceTo(q) <= 1e-6 ? new List<XYZ> { p } : null;
        }

        private static List<XYZ> Crossing(Line line, Arc arc)
        {
            XYZ p0 = line.GetEndPoint(0), d = line.GetEndPoint(1) - p0, n = arc.Normal, u = d.Normalize();
            var candidates = new List<XYZ>();
            if (Math.Abs(u.DotProduct(n)) > Tolerance)
            {
                candidates.Add(p0 + d * ((arc.Center - p0).DotProduct(n) / d.DotProduct(n)));
            }
            else if (Math.Abs((p0 - arc.Center).DotProduct(n)) <= 1e-6)
            {
                var foot = p0 + u * (arc.Center - p0).DotProduct(u);
                var half = Math.Sqrt(Math.Max(0, arc.Radius * arc.Radius - Math.Pow(foot.DistanceTo(arc.Center), 2)));
                candidates.Add(foot - u * half);
                if (half > 0)
                    candidates.Add(foot + u * half);
            }
            return candidates.Where(p => InRange((p - p0).DotProduct(d) / d.DotProduct(d))
                    && Math.Abs(p.DistanceTo(arc.Center) - arc.Radius) <= 1e-6 && arc.Contains(p))
                .ToList();
        }

        private static bool InRange(double s) => s >= -Tolerance && s <= 1 + Tolerance;
    }

    public class Line : Curve
    {
        private readonly XYZ end0, end1;

        private Line(XYZ end0, XYZ end1)
        {
            this.end0 = end0;
            this.end1 = end1;
        }

        /// <summary>
        /// Any two points are accepted, even equal ones, whereas Revit's CreateBound throws when
        /// the endpoints are too close together.
        /// </summary>
        public static Line CreateBound(XYZ endpoint1, XYZ endpoint2) => new Line(endpoint1, endpoint2);

        public override XYZ GetEndPoint(int index) => index == 0 ? end0 : end1;
        public override IList<XYZ> Tessellate() => new List<XYZ> { end0, end1 };

        public override IntersectionResult Project(XYZ point)
        {
            var d = end1 - end0;
            var length2 = d.DotProduct(d);
            var s = length2 == 0 ? 0 : Math.Max(0, Math.Min(1, (point - end0).DotProduct(d) / length2));
            var nearest = end0 + d * s;
            return new IntersectionResult(nearest, nearest.DistanceTo(point));
        }

        public override Curve CreateOffset(double offsetDist, XYZ referenceVector)
        {
            var shift = (end1 - end0).CrossProduct(referenceVector).Normalize() * offsetDist;
            return Map(p => p + shift);
        }

        internal override Curve Map(Func<XYZ, XYZ> map) => new Line(map(end0), map(end1));
        internal override Curve Reverse() => new Line(end1, end0);
        internal override Curve[] Split(XYZ point) => new Curve[] { new Line(end0, point), new Line(point, end1) };
        internal override XYZ DirectionAt(int index) => (GetEndPoint(1 - index) - GetEndPoint(index)).Normalize();
    }

    /// <summary>A circular arc from end 0 counterclockwise (about Normal) to end 1.</summary>
    public class Arc : Curve
    {
        private readonly XYZ end0, end1, xAxis, yAxis;
        private readonly double span;

        private Arc(XYZ end0, XYZ end1, XYZ pointOnArc)
        {
            this.end0 = end0;
            this.end1 = end1;
            XYZ u = end1 - end0, v = pointOnArc - end0, w = u.CrossProduct(v);
            // Three points on one line make w zero, so the division gives a NaN centre here,
            // whereas Revit's Arc.Create throws for such points.
            Center = end0 + (v.CrossProduct(w) * u.DotProduct(u) + w.CrossProduct(u) * v.DotProduct(v)) / (2 * w.DotProduct(w));
            Radius = Center.DistanceTo(end0);
            Normal = (pointOnArc - end0).CrossProduct(end1 - pointOnArc).Normalize();
            xAxis = (end0 - Center).Normalize();
            yAxis = Normal.CrossProduct(xAxis);
            span = AngleOf(end1);
            if (span <= 0)
                span += 2 * Math.PI;
        }

        /// <summary>
        /// The points are not checked, so end0, end1 and pointOnArc need to be distinct and not on
        /// one line.
        /// </summary>
        public static Arc Create(XYZ end0, XYZ end1, XYZ pointOnArc) => new Arc(end0, end1, pointOnArc);

        public XYZ Center { get; }
        public double Radius { get; }
        /// <summary>
        /// Normal is internal here, whereas it is a public property of Revit's Arc.
        /// </summary>
        internal XYZ Normal { get; }

        public override XYZ GetEndPoint(int index) => index == 0 ? end0 : end1;

        public override IList<XYZ> Tessellate()
        {
            var count = Math.Max(2, (int)Math.Ceiling(span / (Math.PI / 8)));
            var points = Enumerable.Range(0, count + 1).Select(i => PointAt(span * i / count)).ToList();
            points[0] = end0;
            points[count] = end1;
            return points;
        }

        public override IntersectionResult Project(XYZ point)
        {
            var inPlane = point - Normal * (point - Center).DotProduct(Normal);
            var nearest = inPlane.IsAlmostEqualTo(Center) ? end0
                : Contains(inPlane) ? PointAt(AngleOf(inPlane))
                : point.DistanceTo(end0) <= point.DistanceTo(end1) ? end0 : end1;
            return new IntersectionResult(nearest, nearest.DistanceTo(point));
        }

        public override Curve CreateOffset(double offsetDist, XYZ referenceVector)
        {
            var grow = offsetDist * Math.Sign(Normal.DotProduct(referenceVector));
            return Map(p => p + (p - Center).Normalize() * grow);
        }

        internal override Curve Map(Func<XYZ, XYZ> map) => new Arc(map(end0), map(end1), map(PointAt(span / 2)));
        internal override Curve Reverse() => new Arc(end1, end0, PointAt(span / 2));

        internal override Curve[] Split(XYZ point)
        {
            var angle = AngleOf(point);
            return new Curve[] { new Arc(end0, point, PointAt(angle / 2)), new Arc(point, end1, PointAt((angle + span) / 2)) };
        }

        internal override XYZ DirectionAt(int index) =>
            index == 0 ? Normal.CrossProduct(end0 - Center).Normalize() : (end1 - Center).CrossProduct(Normal).Normalize();

        /// <summary>Whether the direction from the centre to point lies within the arc's sweep.</summary>
        internal bool Contains(XYZ point)
        {
            var angle = AngleOf(point);
            return angle <= span + 1e-9 || angle >= 2 * Math.PI - 1e-9;
        }

        private double AngleOf(XYZ point)
        {
            var d = point - Center;
            var angle = Math.Atan2(d.DotProduct(yAxis), d.DotProduct(xAxis));
            return angle < 0 ? angle + 2 * Math.PI : angle;
        }

        private XYZ PointAt(double angle) => Center + (xAxis * Math.Cos(angle) + yAxis * Math.Sin(angle)) * Radius;
    }

    public class CurveLoop
    {
        private readonly List<Curve> curves = new List<Curve>();

        /// <summary>
        /// Any curve is appended, whereas Revit's Append throws when the curve does not continue
        /// from the end of the loop.
        /// </summary>
        public void Append(Curve curve) => curves.Add(curve);

        public CurveLoopIterator GetCurveLoopIterator() => new CurveLoopIterator(curves);
    }

    public class CurveLoopIterator
    {
        private readonly List<Curve> curves;
        private int index = -1;

        internal CurveLoopIterator(List<Curve> curves) => this.curves = curves;

        /// <summary>
        /// Before the first MoveNext, or after MoveNext has returned false, reading Current throws
        /// because the index is out of range.
        /// </summary>
        public Curve Current => curves[index];
        public void Reset() => index = -1;
        public bool MoveNext() => ++index < curves.Count;
    }
}
