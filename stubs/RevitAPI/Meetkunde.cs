// Stand-in for the geometry of the Revit API (Autodesk.Revit.DB): points and vectors, transforms, curves,
// planes, boxes and plain solids, in Revit's internal units (feet, radians). The vector maths is real; a
// solid keeps its faces as planar polygons and its volume.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class XYZ
    {
        public XYZ() { }
        public XYZ(double x, double y, double z) { X = x; Y = y; Z = z; }
        public double X { get; }
        public double Y { get; }
        public double Z { get; }
        public double this[int i] => i == 0 ? X : i == 1 ? Y : Z;
        public static XYZ Zero => new XYZ(0, 0, 0);
        public static XYZ BasisX => new XYZ(1, 0, 0);
        public static XYZ BasisY => new XYZ(0, 1, 0);
        public static XYZ BasisZ => new XYZ(0, 0, 1);
        public XYZ Add(XYZ a) => new XYZ(X + a.X, Y + a.Y, Z + a.Z);
        public XYZ Subtract(XYZ a) => new XYZ(X - a.X, Y - a.Y, Z - a.Z);
        public XYZ Multiply(double f) => new XYZ(X * f, Y * f, Z * f);
        public XYZ Divide(double f) => new XYZ(X / f, Y / f, Z / f);
        public XYZ Negate() => new XYZ(-X, -Y, -Z);
        public double DotProduct(XYZ a) => X * a.X + Y * a.Y + Z * a.Z;
        public XYZ CrossProduct(XYZ a) => new XYZ(Y * a.Z - Z * a.Y, Z * a.X - X * a.Z, X * a.Y - Y * a.X);
        public double TripleProduct(XYZ b, XYZ c) => DotProduct(b.CrossProduct(c));
        public double GetLength() => Math.Sqrt(DotProduct(this));
        public double DistanceTo(XYZ a) => Subtract(a).GetLength();
        public XYZ Normalize() { double l = GetLength(); return l < 1e-15 ? Zero : Divide(l); }
        public bool IsAlmostEqualTo(XYZ a) => IsAlmostEqualTo(a, 1e-9);
        public bool IsAlmostEqualTo(XYZ a, double tol) => DistanceTo(a) <= tol;
        public double AngleTo(XYZ a) => Math.Atan2(CrossProduct(a).GetLength(), DotProduct(a));
        public double AngleOnPlaneTo(XYZ rechts, XYZ normaal)
        {
            double h = Math.Atan2(normaal.Normalize().DotProduct(CrossProduct(rechts)), DotProduct(rechts) - DotProduct(normaal.Normalize()) * rechts.DotProduct(normaal.Normalize()));
            return h < 0 ? h + 2 * Math.PI : h;
        }
        public static XYZ operator +(XYZ a, XYZ b) => a.Add(b);
        public static XYZ operator -(XYZ a, XYZ b) => a.Subtract(b);
        public static XYZ operator -(XYZ a) => a.Negate();
        public static XYZ operator *(XYZ a, double f) => a.Multiply(f);
        public static XYZ operator *(double f, XYZ a) => a.Multiply(f);
        public static XYZ operator /(XYZ a, double f) => a.Divide(f);
        public override string ToString() => string.Format(System.Globalization.CultureInfo.InvariantCulture, "({0:0.000000000}, {1:0.000000000}, {2:0.000000000})", X, Y, Z);
    }

    public class UV
    {
        public UV() { }
        public UV(double u, double v) { U = u; V = v; }
        public double U { get; }
        public double V { get; }
        public static UV Zero => new UV(0, 0);
        public UV Add(UV a) => new UV(U + a.U, V + a.V);
        public UV Subtract(UV a) => new UV(U - a.U, V - a.V);
        public double GetLength() => Math.Sqrt(U * U + V * V);
        public double DistanceTo(UV a) => Subtract(a).GetLength();
        public bool IsAlmostEqualTo(UV a) => DistanceTo(a) <= 1e-9;
        public static UV operator +(UV a, UV b) => a.Add(b);
        public static UV operator -(UV a, UV b) => a.Subtract(b);
        public static UV operator /(UV a, double d) => new UV(a.U / d, a.V / d);
        public override string ToString() => string.Format(System.Globalization.CultureInfo.InvariantCulture, "({0:0.000000000}, {1:0.000000000})", U, V);
    }

    public class Transform
    {
        public Transform(Transform t) { Origin = t.Origin; BasisX = t.BasisX; BasisY = t.BasisY; BasisZ = t.BasisZ; }
        Transform() { }
        public XYZ Origin { get; set; } = XYZ.Zero;
        public XYZ BasisX { get; set; } = XYZ.BasisX;
        public XYZ BasisY { get; set; } = XYZ.BasisY;
        public XYZ BasisZ { get; set; } = XYZ.BasisZ;
        public static Transform Identity => new Transform();
        public static Transform CreateTranslation(XYZ v) => new Transform { Origin = v };
        public static Transform CreateRotation(XYZ as_, double hoek) => CreateRotationAtPoint(as_, hoek, XYZ.Zero);
        public static Transform CreateRotationAtPoint(XYZ as_, double hoek, XYZ punt)
        {
            XYZ k = as_.Normalize();
            Func<XYZ, XYZ> draai = v => v * Math.Cos(hoek) + k.CrossProduct(v) * Math.Sin(hoek) + k * (k.DotProduct(v) * (1 - Math.Cos(hoek)));
            var t = new Transform { BasisX = draai(XYZ.BasisX), BasisY = draai(XYZ.BasisY), BasisZ = draai(XYZ.BasisZ) };
            t.Origin = punt - t.OfVector(punt);
            return t;
        }
        public static Transform CreateReflection(Plane vlak)
        {
            XYZ n = vlak.Normal.Normalize();
            Func<XYZ, XYZ> spiegel = v => v - n * (2 * n.DotProduct(v));
            var t = new Transform { BasisX = spiegel(XYZ.BasisX), BasisY = spiegel(XYZ.BasisY), BasisZ = spiegel(XYZ.BasisZ) };
            t.Origin = n * (2 * n.DotProduct(vlak.Origin));
            return t;
        }
        public XYZ OfVector(XYZ v) => BasisX * v.X + BasisY * v.Y + BasisZ * v.Z;
        public XYZ OfPoint(XYZ p) => Origin + OfVector(p);
        public Transform Multiply(Transform r) => new Transform { BasisX = OfVector(r.BasisX), BasisY = OfVector(r.BasisY), BasisZ = OfVector(r.BasisZ), Origin = OfPoint(r.Origin) };
        public static Transform operator *(Transform a, Transform b) => a.Multiply(b);
        public double Determinant => BasisX.TripleProduct(BasisY, BasisZ);
        public double Scale => BasisX.GetLength();
        public Transform Inverse
        {
            get
            {
                double d = Determinant;
                XYZ r0 = BasisY.CrossProduct(BasisZ) / d, r1 = BasisZ.CrossProduct(BasisX) / d, r2 = BasisX.CrossProduct(BasisY) / d;
                var t = new Transform { BasisX = new XYZ(r0.X, r1.X, r2.X), BasisY = new XYZ(r0.Y, r1.Y, r2.Y), BasisZ = new XYZ(r0.Z, r1.Z, r2.Z) };
                t.Origin = -t.OfVector(Origin);
                return t;
            }
        }
    }

    public class Plane : GeometryObject
    {
        Plane(XYZ oorsprong, XYZ x, XYZ y) { Origin = oorsprong; XVec = x.Normalize(); YVec = y.Normalize(); Normal = XVec.CrossProduct(YVec).Normalize(); }
        public XYZ Origin { get; }
        public XYZ Normal { get; }
        public XYZ XVec { get; }
        public XYZ YVec { get; }
        public static Plane CreateByOriginAndBasis(XYZ o, XYZ x, XYZ y) => new Plane(o, x, y);
        public static Plane CreateByNormalAndOrigin(XYZ n, XYZ o)
        {
            n = n.Normalize();
            XYZ x = Math.Abs(n.Z) > 0.9 ? XYZ.BasisX - n * n.X : XYZ.BasisZ.CrossProduct(n);
            return new Plane(o, x.Normalize(), n.CrossProduct(x).Normalize());
        }
        public static Plane CreateByThreePoints(XYZ a, XYZ b, XYZ c)
        {
            XYZ x = (b - a).Normalize(), n = x.CrossProduct(c - a).Normalize();
            return new Plane(a, x, n.CrossProduct(x));
        }
        public void Project(XYZ p, out UV uv, out double afstand)
        {
            XYZ d = p - Origin;
            uv = new UV(d.DotProduct(XVec), d.DotProduct(YVec));
            afstand = Math.Abs(d.DotProduct(Normal));
        }
    }

    public class BoundingBoxXYZ
    {
        public void set_Bounds(int i, XYZ p) { if (i == 0) Min = p; else Max = p; }
        public XYZ Min { get; set; } = XYZ.Zero;
        public XYZ Max { get; set; } = XYZ.Zero;
        public Transform Transform { get; set; } = Transform.Identity;
        public bool Enabled { get; set; } = true;
        internal static BoundingBoxXYZ Om(IEnumerable<XYZ> punten)
        {
            var p = punten.ToList();
            if (p.Count == 0) return null;
            return new BoundingBoxXYZ { Min = new XYZ(p.Min(q => q.X), p.Min(q => q.Y), p.Min(q => q.Z)), Max = new XYZ(p.Max(q => q.X), p.Max(q => q.Y), p.Max(q => q.Z)) };
        }
    }

    public class BoundingBoxUV
    {
        public BoundingBoxUV() { }
        public BoundingBoxUV(double minU, double minV, double maxU, double maxV) { Min = new UV(minU, minV); Max = new UV(maxU, maxV); }
        public UV Min { get; set; } = UV.Zero;
        public UV Max { get; set; } = UV.Zero;
    }

    public class Outline
    {
        public Outline(XYZ min, XYZ max) { MinimumPoint = min; MaximumPoint = max; }
        public XYZ MinimumPoint { get; set; }
        public XYZ MaximumPoint { get; set; }
        public bool Contains(XYZ p, double tol) => p.X >= MinimumPoint.X - tol && p.Y >= MinimumPoint.Y - tol && p.Z >= MinimumPoint.Z - tol && p.X <= MaximumPoint.X + tol && p.Y <= MaximumPoint.Y + tol && p.Z <= MaximumPoint.Z + tol;
        public bool Intersects(Outline o, double tol) => !(o.MinimumPoint.X > MaximumPoint.X + tol || o.MaximumPoint.X < MinimumPoint.X - tol || o.MinimumPoint.Y > MaximumPoint.Y + tol || o.MaximumPoint.Y < MinimumPoint.Y - tol || o.MinimumPoint.Z > MaximumPoint.Z + tol || o.MaximumPoint.Z < MinimumPoint.Z - tol);
    }

    public class Color
    {
        public Color(byte red, byte green, byte blue) { Red = red; Green = green; Blue = blue; IsValid = true; }
        Color() { }
        public byte Red { get; set; }
        public byte Green { get; set; }
        public byte Blue { get; set; }
        public bool IsValid { get; }
        public static Color InvalidColorValue => new Color();
    }

    public abstract class GeometryObject
    {
        public ElementId GraphicsStyleId { get; set; } = ElementId.InvalidElementId;
        public int Id { get; } = ++sTeller;
        static int sTeller;
    }


    public class IntersectionResult
    {
        public XYZ XYZPoint { get; set; }
        public UV UVPoint { get; set; }
        public double Parameter { get; set; }
        public double Distance { get; set; }
    }

    public class IntersectionResultArray : List<IntersectionResult>
    {
        public int Size => Count;
        public IntersectionResult get_Item(int i) => this[i];
    }

    public enum SetComparisonResult { Disjoint = 2, Overlap = 4, Subset = 8, Superset = 16, Equal = 64 }

    public abstract class Curve : GeometryObject
    {
        public void SetGraphicsStyleId(ElementId id) => GraphicsStyleId = id;
        public bool IsInside(double p) => !IsBound || (p >= Math.Min(mBegin, mEinde) - 1e-9 && p <= Math.Max(mBegin, mEinde) + 1e-9);
        protected double mBegin, mEinde;
        public bool IsBound { get; protected set; } = true;
        public abstract XYZ Punt(double t);
        public abstract Curve Getransformeerd(Transform t);
        protected abstract double Snelheid { get; }
        public virtual XYZ Raaklijn(double t) => (Punt(t + 1e-6) - Punt(t - 1e-6)).Normalize();
        public double GetEndParameter(int i) => i == 0 ? mBegin : mEinde;
        public XYZ GetEndPoint(int i) => Punt(GetEndParameter(i));
        public double Length => Math.Abs(mEinde - mBegin) * Snelheid;
        public Reference Reference { get; internal set; }
        /// <summary>
        /// Both ends return the curve's own Reference here, while Revit returns a separate
        /// reference for each end point.
        /// </summary>
        public Reference GetEndPointReference(int i) => Reference;
        public double ComputeRawParameter(double genormeerd) => mBegin + genormeerd * (mEinde - mBegin);
        public double ComputeNormalizedParameter(double ruw) => (ruw - mBegin) / (mEinde - mBegin);
        public XYZ Evaluate(double p, bool genormeerd) => Punt(genormeerd ? ComputeRawParameter(p) : p);
        /// <summary>
        /// Only Origin and a scaled tangent in BasisX are filled in. BasisY and BasisZ stay the
        /// identity axes here, whereas Revit puts the second and third derivatives there.
        /// </summary>
        public Transform ComputeDerivatives(double p, bool genormeerd)
        {
            double t = genormeerd ? ComputeRawParameter(p) : p;
            var r = Transform.Identity;
            r.Origin = Punt(t);
            r.BasisX = Raaklijn(t) * Snelheid;
            return r;
        }
        public IList<XYZ> Tessellate()
        {
            int n = this is Line ? 1 : 24;
            return Enumerable.Range(0, n + 1).Select(i => Punt(mBegin + (mEinde - mBegin) * i / n)).ToList();
        }
        public Curve Clone() => (Curve)MemberwiseClone();
        public Curve CreateTransformed(Transform t) => Getransformeerd(t);
        /// <summary>
        /// Only lines and arcs are reversed here. Any other curve, such as an Ellipse, comes back
        /// as an unreversed copy, unlike Revit, which reverses any curve.
        /// </summary>
        public Curve CreateReversed()
        {
            var l = Tessellate().Reverse().ToList();
            if (this is Line) return Line.CreateBound(l[0], l[1]);
            if (this is Arc) return Arc.Create(l[0], l[l.Count - 1], l[l.Count / 2]);
            return Getransformeerd(Transform.Identity);
        }
        public void MakeUnbound() { IsBound = false; }
        public IntersectionResult Project(XYZ p)
        {
            double beste = mBegin, d = double.MaxValue;
            for (int i = 0; i <= 200; i++)
            {
                double t = mBegin + (mEinde - mBegin) * i / 200, e = Punt(t).DistanceTo(p);
                if (e < d) { d = e; beste = t; }
            }
            if (this is Line l) { beste = Math.Max(mBegin, Math.Min(mEinde, (p - l.Origin).DotProduct(l.Direction))); }
            return new IntersectionResult { Parameter = beste, XYZPoint = Punt(beste), Distance = Punt(beste).DistanceTo(p) };
        }
        public double Distance(XYZ p) => Project(p).Distance;
        public SetComparisonResult Intersect(Curve c) => Intersect(c, out _);
        /// <summary>
        /// This stub only answers Disjoint or Overlap, found from crossings of the tessellated
        /// polylines. Revit also reports Subset, Superset or Equal for curves that coincide.
        /// </summary>
        public SetComparisonResult Intersect(Curve c, out IntersectionResultArray resultaat)
        {
            resultaat = new IntersectionResultArray();
            var a = Tessellate();
            var b = c.Tessellate();
            for (int i = 0; i + 1 < a.Count; i++)
                for (int j = 0; j + 1 < b.Count; j++)
                    if (Snijd(a[i], a[i + 1], b[j], b[j + 1], out XYZ s) && !resultaat.Any(r => r.XYZPoint.IsAlmostEqualTo(s, 1e-6)))
                        resultaat.Add(new IntersectionResult { XYZPoint = s, Parameter = Project(s).Parameter });
            if (resultaat.Count == 0) resultaat = null;
            return resultaat == null ? SetComparisonResult.Disjoint : SetComparisonResult.Overlap;
        }
        static bool Snijd(XYZ p1, XYZ p2, XYZ q1, XYZ q2, out XYZ s)
        {
            XYZ r = p2 - p1, q = q2 - q1, n = r.CrossProduct(q);
            s = null;
            double nn = n.DotProduct(n);
            if (nn < 1e-18) return false;
            double t = (q1 - p1).CrossProduct(q).DotProduct(n) / nn, u = (q1 - p1).CrossProduct(r).DotProduct(n) / nn;
            if (t < -1e-9 || t > 1 + 1e-9 || u < -1e-9 || u > 1 + 1e-9) return false;
            s = p1 + r * t;
            return s.DistanceTo(q1 + q * u) < 1e-6;
        }
        /// <summary>
        /// Only lines and arcs are handled here; any other curve fails on the cast to Arc. Revit
        /// offsets other curve kinds as well.
        /// </summary>
        public Curve CreateOffset(double afstand, XYZ normaal)
        {
            if (this is Line l)
            {
                XYZ v = l.Direction.CrossProduct(normaal).Normalize() * afstand;
                return Line.CreateBound(GetEndPoint(0) + v, GetEndPoint(1) + v);
            }
            var a = (Arc)this;
            double f = (a.Radius + (a.Normal.DotProduct(normaal) > 0 ? afstand : -afstand)) / a.Radius;
            Func<XYZ, XYZ> o = p => a.Center + (p - a.Center) * f;
            return Arc.Create(o(GetEndPoint(0)), o(GetEndPoint(1)), o(Evaluate(0.5, true)));
        }
    }

    public class Line : Curve
    {
        Line(XYZ o, XYZ r, double a, double b) { Origin = o; Direction = r.Normalize(); mBegin = a; mEinde = b; }
        public XYZ Origin { get; }
        public XYZ Direction { get; }
        protected override double Snelheid => 1;
        public override XYZ Punt(double t) => Origin + Direction * t;
        public override XYZ Raaklijn(double t) => Direction;
        public static Line CreateBound(XYZ a, XYZ b)
        {
            // Only end points closer than 1e-9 feet are refused here. Revit refuses any line
            // shorter than its far larger short-curve tolerance.
            if (a.DistanceTo(b) < 1e-9) throw new Exceptions.ArgumentsInconsistentException("Curve length is too small for Revit's tolerance.");
            return new Line(a, b - a, 0, a.DistanceTo(b));
        }
        /// <summary>
        /// Unbound lines keep the parameters 0 to 1 here, so GetEndPoint still answers. Revit
        /// throws when asked for the end points of an unbound curve.
        /// </summary>
        public static Line CreateUnbound(XYZ o, XYZ r) => new Line(o, r, 0, 1) { IsBound = false };
        public override Curve Getransformeerd(Transform t) => new Line(t.OfPoint(Origin), t.OfVector(Direction), mBegin, mEinde) { IsBound = IsBound };
    }

    public class Arc : Curve
    {
        Arc(XYZ c, double r, double a0, double a1, XYZ x, XYZ y) { Center = c; Radius = r; XDirection = x.Normalize(); YDirection = y.Normalize(); mBegin = a0; mEinde = a1; }
        public XYZ Center { get; }
        public double Radius { get; }
        public XYZ XDirection { get; }
        public XYZ YDirection { get; }
        public XYZ Normal => XDirection.CrossProduct(YDirection);
        protected override double Snelheid => Radius;
        public override XYZ Punt(double t) => Center + XDirection * (Radius * Math.Cos(t)) + YDirection * (Radius * Math.Sin(t));
        public static Arc Create(XYZ centrum, double straal, double a0, double a1, XYZ x, XYZ y) => new Arc(centrum, straal, a0, a1, x, y);
        public static Arc Create(Plane vlak, double straal, double a0, double a1) => new Arc(vlak.Origin, straal, a0, a1, vlak.XVec, vlak.YVec);
        public static Arc Create(XYZ eind0, XYZ eind1, XYZ opBoog)
        {
            XYZ a = opBoog - eind0, b = eind1 - eind0, n = a.CrossProduct(b);
            if (n.GetLength() < 1e-12) throw new Exceptions.ArgumentException("The points are on one line.");
            XYZ c = eind0 + (b.CrossProduct(n) * a.DotProduct(a) + n.CrossProduct(a) * b.DotProduct(b)) / (2 * n.DotProduct(n));
            XYZ x = (eind0 - c).Normalize(), y = n.Normalize().CrossProduct(x);
            double r = c.DistanceTo(eind0);
            Func<XYZ, double> hoek = p => { double h = Math.Atan2((p - c).DotProduct(y), (p - c).DotProduct(x)); return h < 0 ? h + 2 * Math.PI : h; };
            return new Arc(c, r, 0, hoek(eind1), x, y);
        }
        public override Curve Getransformeerd(Transform t) => new Arc(t.OfPoint(Center), Radius * t.Scale, mBegin, mEinde, t.OfVector(XDirection), t.OfVector(YDirection)) { IsBound = IsBound };
    }

    public class Ellipse : Curve
    {
        Ellipse() { }
        public XYZ Center { get; private set; }
        public double RadiusX { get; private set; }
        public double RadiusY { get; private set; }
        public XYZ XDirection { get; private set; }
        public XYZ YDirection { get; private set; }
        public XYZ Normal => XDirection.CrossProduct(YDirection);
        /// <summary>
        /// Length multiplies this mean radius by the parameter span, so an ellipse's length here is
        /// only an estimate. Revit returns the exact length.
        /// </summary>
        protected override double Snelheid => (RadiusX + RadiusY) / 2;
        public override XYZ Punt(double t) => Center + XDirection * (RadiusX * Math.Cos(t)) + YDirection * (RadiusY * Math.Sin(t));
        public static Curve CreateCurve(XYZ c, double rx, double ry, XYZ x, XYZ y, double a0, double a1) =>
            new Ellipse { Center = c, RadiusX = rx, RadiusY = ry, XDirection = x.Normalize(), YDirection = y.Normalize(), mBegin = a0, mEinde = a1 };
        public override Curve Getransformeerd(Transform t) => CreateCurve(t.OfPoint(Center), RadiusX * t.Scale, RadiusY * t.Scale, t.OfVector(XDirection), t.OfVector(YDirection), mBegin, mEinde);
    }

    public class CurveArray : IEnumerable
    {
        internal readonly List<Curve> mLijst = new List<Curve>();
        public void Append(Curve c) => mLijst.Add(c);
        public void Insert(Curve c, int i) => mLijst.Insert(i, c);
        public int Size => mLijst.Count;
        public bool IsEmpty => mLijst.Count == 0;
        public Curve get_Item(int i) => mLijst[i];
        [System.Runtime.CompilerServices.IndexerName("Element")] public Curve this[int i] => mLijst[i];
        public void Clear() => mLijst.Clear();
        public IEnumerator GetEnumerator() => mLijst.GetEnumerator();
        public CurveArrayIterator ForwardIterator() => new CurveArrayIterator(mLijst);
    }

    public class CurveArrayIterator : IEnumerator
    {
        readonly IEnumerator mBron;
        internal CurveArrayIterator(List<Curve> l) { mBron = l.GetEnumerator(); }
        public object Current => mBron.Current;
        public bool MoveNext() => mBron.MoveNext();
        public void Reset() => mBron.Reset();
    }

    public class CurveArrArray : IEnumerable
    {
        readonly List<CurveArray> mLijst = new List<CurveArray>();
        public void Append(CurveArray c) => mLijst.Add(c);
        public int Size => mLijst.Count;
        public bool IsEmpty => mLijst.Count == 0;
        public CurveArray get_Item(int i) => mLijst[i];
        [System.Runtime.CompilerServices.IndexerName("Element")] public CurveArray this[int i] => mLijst[i];
        public IEnumerator GetEnumerator() => mLijst.GetEnumerator();
    }

    public class CurveLoop : IEnumerable<Curve>
    {
        readonly List<Curve> mLijst = new List<Curve>();
        /// <summary>
        /// No check is made here that the curves join end to end. Revit's Create and Append throw
        /// when the curves are not contiguous.
        /// </summary>
        public static CurveLoop Create(IList<Curve> curves) { var l = new CurveLoop(); l.mLijst.AddRange(curves); return l; }
        public static CurveLoop CreateViaCopy(CurveLoop l) => Create(l.mLijst.ToList());
        public static CurveLoop CreateViaTransform(CurveLoop l, Transform t) => Create(l.Select(c => c.CreateTransformed(t)).ToList());
        public void Append(Curve c) => mLijst.Add(c);
        public bool IsOpen() => mLijst.Count == 0 || !mLijst[0].GetEndPoint(0).IsAlmostEqualTo(mLijst[mLijst.Count - 1].GetEndPoint(1), 1e-6);
        public double GetExactLength() => mLijst.Sum(c => c.Length);
        public void Transform(Transform t) { var n = mLijst.Select(c => c.CreateTransformed(t)).ToList(); mLijst.Clear(); mLijst.AddRange(n); }
        public void Flip() { var n = mLijst.Select(c => c.CreateReversed()).Reverse().ToList(); mLijst.Clear(); mLijst.AddRange(n); }
        internal List<XYZ> Punten() => mLijst.SelectMany(c => c.Tessellate().Take(c.Tessellate().Count - 1)).ToList();
        internal XYZ Normaal()
        {
            var p = Punten();
            XYZ n = XYZ.Zero;
            for (int i = 0; i < p.Count; i++) n = n + p[i].CrossProduct(p[(i + 1) % p.Count]);
            return n / 2;
        }
        public bool HasPlane() => Normaal().GetLength() > 1e-12;
        public Plane GetPlane() => Plane.CreateByNormalAndOrigin(Normaal().Normalize(), mLijst[0].GetEndPoint(0));
        public bool IsCounterclockwise(XYZ normaal) => Normaal().DotProduct(normaal) > 0;
        public IEnumerator<Curve> GetEnumerator() => mLijst.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => mLijst.GetEnumerator();
    }

    public class Options
    {
        public bool ComputeReferences { get; set; }
        public bool IncludeNonVisibleObjects { get; set; }
        public ViewDetailLevel DetailLevel { get; set; } = ViewDetailLevel.Medium;
        public View View { get; set; }
    }

    public class GeometryElement : GeometryObject, IEnumerable<GeometryObject>
    {
        internal readonly List<GeometryObject> mLijst = new List<GeometryObject>();
        public GeometryElement() { }
        internal GeometryElement(IEnumerable<GeometryObject> l) { mLijst.AddRange(l); }
        public GeometryElement GetTransformed(Transform t) => new GeometryElement(mLijst.Select(g => g is Curve c ? c.CreateTransformed(t) : g is Solid s ? s.Getransformeerd(t) : g));
        public BoundingBoxXYZ GetBoundingBox() => BoundingBoxXYZ.Om(mLijst.SelectMany(g => g is Curve c ? c.Tessellate() : g is Solid s ? s.Punten() : Enumerable.Empty<XYZ>()));
        public IEnumerator<GeometryObject> GetEnumerator() => mLijst.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => mLijst.GetEnumerator();
    }

    public class GeometryInstance : GeometryObject
    {
        public ElementType Symbol { get; internal set; }
        public GeometryElement SymbolGeometry => mSymbool;
        internal GeometryElement mSymbool = new GeometryElement();
        public Transform Transform { get; internal set; } = Transform.Identity;
        public GeometryElement GetSymbolGeometry() => mSymbool;
    }

    public class Solid : GeometryObject
    {
        internal readonly List<PlanarFace> mVlakken = new List<PlanarFace>();
        public double Volume { get; internal set; }
        public FaceArray Faces { get { var f = new FaceArray(); f.mLijst.AddRange(mVlakken); return f; } }
        /// <summary>
        /// Each face adds its own edges, so an edge shared by two faces appears twice. In Revit a
        /// solid lists each shared edge once.
        /// </summary>
        public EdgeArray Edges { get { var e = new EdgeArray(); foreach (var v in mVlakken) e.mLijst.AddRange(v.Randen()); return e; } }
        internal IEnumerable<XYZ> Punten() => mVlakken.SelectMany(v => v.mLus.Punten());
        public BoundingBoxXYZ GetBoundingBox() => BoundingBoxXYZ.Om(Punten()) ?? new BoundingBoxXYZ();
        /// <summary>
        /// The result here is the plain mean of the face vertices, counted once per face they
        /// belong to. Revit returns the true centroid of the volume.
        /// </summary>
        public XYZ ComputeCentroid() { var p = Punten().ToList(); return p.Count == 0 ? XYZ.Zero : p.Aggregate(XYZ.Zero, (a, b) => a + b) / p.Count; }
        internal Solid Getransformeerd(Transform t)
        {
            var s = new Solid { Volume = Volume };
            s.mVlakken.AddRange(mVlakken.Select(v => new PlanarFace(CurveLoop.CreateViaTransform(v.mLus, t))));
            return s;
        }
        internal static Solid Extrusie(IList<CurveLoop> lussen, XYZ richting, double afstand)
        {
            var s = new Solid();
            XYZ v = richting.Normalize() * afstand;
            foreach (var lus in lussen)
            {
                double opp = lus.Normaal().GetLength();
                s.Volume += (lus.IsCounterclockwise(richting) ? 1 : -1) * opp * afstand * Math.Abs(lus.Normaal().Normalize().DotProduct(richting.Normalize()));
                // the caps face outward: the start cap against the extrusion, the end cap along it
                CurveLoop begin = CurveLoop.CreateViaCopy(lus), eind = CurveLoop.CreateViaCopy(lus);
                if (begin.Normaal().DotProduct(richting) > 0) begin.Flip(); else eind.Flip();
                s.mVlakken.Add(new PlanarFace(begin));
                s.mVlakken.Add(new PlanarFace(CurveLoop.CreateViaTransform(eind, Transform.CreateTranslation(v))));
                foreach (var c in lus)
                {
                    XYZ a = c.GetEndPoint(0), b = c.GetEndPoint(1);
                    if (a.DistanceTo(b) > 1e-9)
                        s.mVlakken.Add(new PlanarFace(CurveLoop.Create(new List<Curve> { Line.CreateBound(a, b), Line.CreateBound(b, b + v), Line.CreateBound(b + v, a + v), Line.CreateBound(a + v, a) })));
                }
            }
            s.Volume = Math.Abs(s.Volume);
            return s;
        }
    }

    public abstract class Face : GeometryObject
    {
        /// <summary>
        /// Only Origin and the normal in BasisZ are set. Revit also fills BasisX and BasisY with
        /// the surface's partial derivatives.
        /// </summary>
        public Transform ComputeDerivatives(UV p) { var t = Transform.Identity; t.Origin = Evaluate(p); t.BasisZ = ComputeNormal(p); return t; }
        /// <summary>
        /// This is fixed at true here. In Revit it is false for faces whose orientation is flipped
        /// against their surface.
        /// </summary>
        public bool OrientationMatchesSurfaceOrientation => true;
        public abstract double Area { get; }
        public Reference Reference { get; internal set; }
        public ElementId MaterialElementId { get; internal set; } = ElementId.InvalidElementId;
        public virtual XYZ ComputeNormal(UV p) => XYZ.BasisZ;
        public virtual XYZ Evaluate(UV p) => XYZ.Zero;
        public virtual EdgeArrayArray EdgeLoops => new EdgeArrayArray();
        public virtual IList<CurveLoop> GetEdgesAsCurveLoops() => new List<CurveLoop>();
        public virtual IntersectionResult Project(XYZ p) => null;
        public virtual BoundingBoxUV GetBoundingBox() => new BoundingBoxUV();
        /// <summary>
        /// Both overloads return an empty Mesh and ignore the level of detail. Revit returns a real
        /// triangulation of the face.
        /// </summary>
        public Mesh Triangulate() => new Mesh();
        public Mesh Triangulate(double fijnheid) => new Mesh();
    }

    public class PlanarFace : Face
    {
        internal readonly CurveLoop mLus;
        internal PlanarFace(CurveLoop lus) { mLus = lus; }
        internal IEnumerable<Edge> Randen() => mLus.Select(c => new Edge(c, this));
        public XYZ FaceNormal => mLus.Normaal().Normalize();
        public XYZ Origin => mLus.First().GetEndPoint(0);
        public XYZ XVector => (mLus.First().GetEndPoint(1) - Origin).Normalize();
        public XYZ YVector => FaceNormal.CrossProduct(XVector);
        public override double Area => mLus.Normaal().GetLength();
        public override XYZ ComputeNormal(UV p) => FaceNormal;
        public override XYZ Evaluate(UV p) => Origin + XVector * p.U + YVector * p.V;
        public override IList<CurveLoop> GetEdgesAsCurveLoops() => new List<CurveLoop> { CurveLoop.CreateViaCopy(mLus) };
        public override EdgeArrayArray EdgeLoops { get { var a = new EdgeArrayArray(); var e = new EdgeArray(); e.mLijst.AddRange(Randen()); a.mLijst.Add(e); return a; } }
        /// <summary>
        /// A result is returned here even when the foot of the perpendicular lies outside the
        /// face's boundary, where Revit returns null.
        /// </summary>
        public override IntersectionResult Project(XYZ p)
        {
            XYZ d = p - Origin;
            return new IntersectionResult { UVPoint = new UV(d.DotProduct(XVector), d.DotProduct(YVector)), XYZPoint = p - FaceNormal * d.DotProduct(FaceNormal), Distance = Math.Abs(d.DotProduct(FaceNormal)) };
        }
    }

    public class Edge : GeometryObject
    {
        public XYZ Evaluate(double p) => mKromme.Evaluate(p, true);
        readonly Curve mKromme;
        readonly Face mVlak;
        internal Edge(Curve c, Face f) { mKromme = c; mVlak = f; }
        public Curve AsCurve() => mKromme;
        public Curve AsCurveFollowingFace(Face f) => f == mVlak ? mKromme : mKromme.CreateReversed();
        public IList<XYZ> Tessellate() => mKromme.Tessellate();
        public Reference Reference { get; internal set; }
    }

    public class FaceArray : IEnumerable
    {
        internal readonly List<Face> mLijst = new List<Face>();
        public int Size => mLijst.Count;
        public bool IsEmpty => mLijst.Count == 0;
        public Face get_Item(int i) => mLijst[i];
        [System.Runtime.CompilerServices.IndexerName("Element")] public Face this[int i] => mLijst[i];
        public void Append(Face f) => mLijst.Add(f);
        public IEnumerator GetEnumerator() => mLijst.GetEnumerator();
    }

    public class EdgeArray : IEnumerable
    {
        internal readonly List<Edge> mLijst = new List<Edge>();
        public int Size => mLijst.Count;
        public bool IsEmpty => mLijst.Count == 0;
        public Edge get_Item(int i) => mLijst[i];
        [System.Runtime.CompilerServices.IndexerName("Element")] public Edge this[int i] => mLijst[i];
        public IEnumerator GetEnumerator() => mLijst.GetEnumerator();
    }

    public class EdgeArrayArray : IEnumerable
    {
        internal readonly List<EdgeArray> mLijst = new List<EdgeArray>();
        public int Size => mLijst.Count;
        public bool IsEmpty => mLijst.Count == 0;
        public EdgeArray get_Item(int i) => mLijst[i];
        [System.Runtime.CompilerServices.IndexerName("Element")] public EdgeArray this[int i] => mLijst[i];
        public IEnumerator GetEnumerator() => mLijst.GetEnumerator();
    }

    public class Mesh : GeometryObject
    {
        public IList<XYZ> Vertices { get; } = new List<XYZ>();
        /// <summary>
        /// Meshes here never hold triangles, so NumTriangles is always 0 and get_Triangle returns
        /// null.
        /// </summary>
        public int NumTriangles => 0;
        public MeshTriangle get_Triangle(int i) => null;
    }

    public class MeshTriangle
    {
        public XYZ get_Vertex(int i) => null;
    }

    public class VertexPair { public VertexPair(int onder, int boven) { } }
    public class Frame
    {
        public Frame() { }
        public Frame(XYZ o, XYZ x, XYZ y, XYZ z) { Origin = o; BasisX = x; BasisY = y; BasisZ = z; }
        public XYZ Origin { get; set; } = XYZ.Zero;
        public XYZ BasisX { get; set; } = XYZ.BasisX;
        public XYZ BasisY { get; set; } = XYZ.BasisY;
        public XYZ BasisZ { get; set; } = XYZ.BasisZ;
    }

    public static class ElementTransformUtils
    {
        public static void MoveElement(Document d, ElementId id, XYZ v) => d.GetElement(id).Location?.Move(v);
        public static void MoveElements(Document d, ICollection<ElementId> ids, XYZ v) { foreach (var id in ids) MoveElement(d, id, v); }
        public static void RotateElement(Document d, ElementId id, Line as_, double hoek) => d.GetElement(id).Location?.Rotate(as_, hoek);
        public static void RotateElements(Document d, ICollection<ElementId> ids, Line as_, double hoek) { foreach (var id in ids) RotateElement(d, id, as_, hoek); }
        public static ICollection<ElementId> CopyElement(Document d, ElementId id, XYZ v)
        {
            var k = d.GetElement(id).Kloon(d);
            k.Location?.Move(v);
            return new List<ElementId> { k.Id };
        }
        public static ICollection<ElementId> CopyElements(Document d, ICollection<ElementId> ids, XYZ v) => ids.SelectMany(id => CopyElement(d, id, v)).ToList();
        public static ICollection<ElementId> CopyElements(Document bron, ICollection<ElementId> ids, Document doel, Transform t, CopyPasteOptions o)
        {
            var l = new List<ElementId>();
            foreach (var e in ids.Select(bron.GetElement).Where(e => e != null))
            {
                var bestaand = e is ElementType ? doel.Elementen.FirstOrDefault(x => x.GetType() == e.GetType() && x.Name == e.Name) : null;
                if (bestaand != null && o?.Verwerker?.OnDuplicateTypeNamesFound(new DuplicateTypeNamesHandlerArgs()) == DuplicateTypeAction.Abort)
                    throw new Exceptions.InvalidOperationException("The copy was aborted on duplicate type names.");
                if (bestaand != null) { l.Add(bestaand.Id); continue; }
                var k = e.Kloon(doel);
                if (t != null && k.Location is LocationPoint p) p.Point = t.OfPoint(p.Point);
                else if (t != null && k.Location is LocationCurve c) c.Curve = c.Curve.CreateTransformed(t);
                l.Add(k.Id);
            }
            return l;
        }
        public static ICollection<ElementId> CopyElements(View bron, ICollection<ElementId> ids, View doel, Transform t, CopyPasteOptions o)
        {
            var l = CopyElements(bron.Document, ids, doel.Document, t, o);
            foreach (var id in l) doel.Document.GetElement(id).OwnerViewId = doel.Id;
            return l;
        }
        public static bool CanMirrorElement(Document d, ElementId id) => d.GetElement(id)?.Location != null;
        public static void MirrorElement(Document d, ElementId id, Plane vlak)
        {
            var t = Transform.CreateReflection(vlak);
            var k = d.GetElement(id).Kloon(d);
            if (k.Location is LocationPoint p) p.Point = t.OfPoint(p.Point);
            else if (k.Location is LocationCurve c) c.Curve = c.Curve.CreateTransformed(t);
        }
    }

    public static class JoinGeometryUtils
    {
        static readonly HashSet<Tuple<Document, ElementId, ElementId>> sVerbonden = new HashSet<Tuple<Document, ElementId, ElementId>>();
        static Tuple<Document, ElementId, ElementId> Paar(Document d, Element a, Element b) => a.Id < b.Id ? Tuple.Create(d, a.Id, b.Id) : Tuple.Create(d, b.Id, a.Id);
        public static bool AreElementsJoined(Document d, Element a, Element b) => sVerbonden.Contains(Paar(d, a, b));
        public static void JoinGeometry(Document d, Element a, Element b)
        {
            var p = Paar(d, a, b);
            if (sVerbonden.Contains(p)) throw new Exceptions.ArgumentException("The elements are already joined.");
            d.Wijzig(() => sVerbonden.Add(p), () => sVerbonden.Remove(p));
        }
    }

    public static class SolidUtils
    {
        public static bool IsValidForTessellation(Solid s) => s.mVlakken.Count > 0;
        /// <summary>
        /// The tessellation controls are ignored here. Each face's polygon is fanned into triangles
        /// from its first vertex, whatever LevelOfDetail is set to.
        /// </summary>
        public static TriangulatedSolidOrShell TessellateSolidOrShell(Solid s, SolidOrShellTessellationControls c) => new TriangulatedSolidOrShell(s);
    }
    public class SolidOrShellTessellationControls
    {
        public double LevelOfDetail { get; set; } = -1;
    }
    public class TriangleInShellComponent
    {
        internal TriangleInShellComponent(int a, int b, int c) { VertexIndex0 = a; VertexIndex1 = b; VertexIndex2 = c; }
        public int VertexIndex0 { get; }
        public int VertexIndex1 { get; }
        public int VertexIndex2 { get; }
    }
    public class TriangulatedShellComponent
    {
        readonly List<XYZ> mPunten = new List<XYZ>();
        readonly List<TriangleInShellComponent> mDriehoeken = new List<TriangleInShellComponent>();
        internal TriangulatedShellComponent(Solid s)
        {
            foreach (var v in s.mVlakken)
            {
                var p = v.mLus.Punten();
                int b = mPunten.Count;
                mPunten.AddRange(p);
                for (int i = 1; i + 1 < p.Count; i++) mDriehoeken.Add(new TriangleInShellComponent(b, b + i, b + i + 1));
            }
        }
        public int TriangleCount => mDriehoeken.Count;
        public TriangleInShellComponent GetTriangle(int i) => mDriehoeken[i];
        public XYZ GetVertex(int i) => mPunten[i];
    }
    public class TriangulatedSolidOrShell
    {
        readonly TriangulatedShellComponent mDeel;
        internal TriangulatedSolidOrShell(Solid s) { mDeel = new TriangulatedShellComponent(s); }
        public int ShellComponentCount => 1;
        public TriangulatedShellComponent GetShellComponent(int i) => mDeel;
    }

    public static class GeometryCreationUtilities
    {
        /// <summary>
        /// The vertex pairs are ignored here, and the solid gets only the two end faces. Its volume
        /// is the mean end area times the height, not the real blend.
        /// </summary>
        public static Solid CreateBlendGeometry(CurveLoop onder, CurveLoop boven, ICollection<VertexPair> paren)
        {
            var s = new Solid { Volume = Math.Abs(onder.Normaal().GetLength() + boven.Normaal().GetLength()) / 2 * Math.Abs((boven.First().GetEndPoint(0) - onder.First().GetEndPoint(0)).DotProduct(onder.Normaal().Normalize())) };
            s.mVlakken.Add(new PlanarFace(onder));
            s.mVlakken.Add(new PlanarFace(boven));
            return s;
        }
        /// <summary>
        /// Only the profile loops become faces here. The volume is each loop's area times its mean
        /// distance from the axis times the angle, so no swept surfaces are built.
        /// </summary>
        public static Solid CreateRevolvedGeometry(Frame assen, IList<CurveLoop> profiel, double begin, double einde)
        {
            var s = new Solid();
            foreach (var l in profiel)
            {
                var p = l.Punten();
                double r = p.Count == 0 ? 0 : p.Average(q => (q - assen.Origin - assen.BasisZ * (q - assen.Origin).DotProduct(assen.BasisZ)).GetLength());
                s.Volume += l.Normaal().GetLength() * r * Math.Abs(einde - begin);
                s.mVlakken.Add(new PlanarFace(l));
            }
            return s;
        }
        /// <summary>
        /// The path index and parameter are ignored here. The solid holds only the profile faces,
        /// and its volume is the profile area times the path length.
        /// </summary>
        public static Solid CreateSweptGeometry(CurveLoop pad, int index, double parameter, IList<CurveLoop> profiel)
        {
            var s = new Solid { Volume = profiel.Sum(l => l.Normaal().GetLength()) * pad.GetExactLength() };
            foreach (var l in profiel) s.mVlakken.Add(new PlanarFace(l));
            return s;
        }
        public static Solid CreateExtrusionGeometry(IList<CurveLoop> profiel, XYZ richting, double afstand) => Solid.Extrusie(profiel, richting, afstand);
    }
}
