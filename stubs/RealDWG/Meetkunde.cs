// Stand-in for the geometry and colours of AutoCAD RealDWG (Autodesk.AutoCAD.Geometry, .Colors,
// .GraphicsInterface, .EditorInput): points, vectors, 2D curves of hatch loops, the matrix of a material
// mapper, and entity colours (by layer, by block, an index colour 1-9 or a true colour). Real vector maths.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Autodesk.AutoCAD.Geometry
{
    public struct Point2d
    {
        public Point2d(double x, double y) { X = x; Y = y; }
        public double X { get; }
        public double Y { get; }
        public bool IsEqualTo(Point2d p) => Math.Abs(X - p.X) < 1e-10 && Math.Abs(Y - p.Y) < 1e-10;
        public override string ToString() => Opslag.Getallen(X, Y);
    }

    public struct Point3d
    {
        public Point3d(double x, double y, double z) { X = x; Y = y; Z = z; }
        public double X { get; }
        public double Y { get; }
        public double Z { get; }
        public static Vector3d operator -(Point3d a, Point3d b) => new Vector3d(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        public override string ToString() => Opslag.Getallen(X, Y, Z);
    }

    public struct Vector3d
    {
        public Vector3d(double x, double y, double z) { X = x; Y = y; Z = z; }
        public double X { get; }
        public double Y { get; }
        public double Z { get; }
        public static Vector3d XAxis => new Vector3d(1, 0, 0);
        public static Vector3d ZAxis => new Vector3d(0, 0, 1);
        public double Length => Math.Sqrt(X * X + Y * Y + Z * Z);
        public double DotProduct(Vector3d v) => X * v.X + Y * v.Y + Z * v.Z;
        public Vector3d CrossProduct(Vector3d v) => new Vector3d(Y * v.Z - Z * v.Y, Z * v.X - X * v.Z, X * v.Y - Y * v.X);
        public static Vector3d operator *(double f, Vector3d v) => new Vector3d(f * v.X, f * v.Y, f * v.Z);
        public static Vector3d operator +(Vector3d a, Vector3d b) => new Vector3d(a.X + b.X, a.Y + b.Y, a.Z + b.Z);

        /// <summary>Rotation about an axis through the origin (Rodrigues), counter-clockwise seen against the axis.</summary>
        public Vector3d RotateBy(double angle, Vector3d axis)
        {
            Vector3d k = (1 / axis.Length) * axis;
            return Math.Cos(angle) * this + Math.Sin(angle) * k.CrossProduct(this) + (k.DotProduct(this) * (1 - Math.Cos(angle))) * k;
        }
        public override string ToString() => Opslag.Getallen(X, Y, Z);
    }

    public class Point2dCollection : List<Point2d> { }

    /// <summary>A 4x4 matrix, row by row; new Matrix3d() is all zeros.</summary>
    public struct Matrix3d
    {
        readonly double[] mWaarden;
        public Matrix3d(double[] waarden)
        {
            if (waarden == null || waarden.Length != 16) throw new ArgumentException("A matrix takes 16 values.");
            mWaarden = (double[])waarden.Clone();
        }
        public static Matrix3d Identity => new Matrix3d(new double[] { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1 });
        public double[] ToArray() => mWaarden == null ? new double[16] : (double[])mWaarden.Clone();
        public override string ToString() => Opslag.Getallen(ToArray());
    }

    public abstract class Curve2d
    {
        internal abstract IEnumerable<Point2d> Punten();
    }

    public class Curve2dCollection : List<Curve2d> { }

    public class LineSegment2d : Curve2d
    {
        LineSegment2d() { }
        public LineSegment2d(Point2d start, Point2d end) { StartPoint = start; EndPoint = end; }
        public Point2d StartPoint { get; private set; }
        public Point2d EndPoint { get; private set; }
        internal override IEnumerable<Point2d> Punten() => new[] { StartPoint, EndPoint };
    }

    /// <summary>An arc counter-clockwise from StartAngle to EndAngle (radians); a full circle has no start point.</summary>
    public class CircularArc2d : Curve2d
    {
        CircularArc2d() { }
        public CircularArc2d(Point2d center, double radius, double startAngle, double endAngle) { Center = center; Radius = radius; StartAngle = startAngle; EndAngle = endAngle; }
        /// <summary>The arc from start to end with a bulge (tan of a quarter of the sweep, counter-clockwise when positive).</summary>
        public CircularArc2d(Point2d start, Point2d end, double bulge, bool bulgeFlag)
        {
            double dx = end.X - start.X, dy = end.Y - start.Y, h = (1 - bulge * bulge) / (4 * bulge);
            Center = new Point2d((start.X + end.X) / 2 - dy * h, (start.Y + end.Y) / 2 + dx * h);
            Radius = Math.Sqrt(dx * dx + dy * dy) * (1 + bulge * bulge) / (4 * Math.Abs(bulge));
            StartAngle = Math.Atan2(start.Y - Center.Y, start.X - Center.X);
            EndAngle = StartAngle + 4 * Math.Atan(bulge);
        }
        public Point2d Center { get; private set; }
        public double Radius { get; private set; }
        public double StartAngle { get; private set; }
        public double EndAngle { get; private set; }
        public bool HasStartPoint => EndAngle - StartAngle < 2 * Math.PI - 1e-9;
        public Point2d StartPoint => Op(StartAngle);
        Point2d Op(double hoek) => new Point2d(Center.X + Radius * Math.Cos(hoek), Center.Y + Radius * Math.Sin(hoek));
        internal override IEnumerable<Point2d> Punten() => Enumerable.Range(0, 9).Select(i => Op(StartAngle + i * (EndAngle - StartAngle) / 8));
    }
}

namespace Autodesk.AutoCAD.Colors
{
    enum ColorMethod { ByLayer, ByBlock, ByAci, ByColor }

    /// <summary>
    /// A colour by layer (index 256), by block (index 0), an index colour or a true colour. The index colours
    /// kept here are 1-9 (7 is white, shown black on a white background); any other index looks up grey. A true
    /// colour equal to an index colour (black to 7) reports that index, any other true colour -1.
    /// </summary>
    public struct EntityColor
    {
        static readonly int[] Palet = { 0, 0xFF0000, 0xFFFF00, 0x00FF00, 0x00FFFF, 0x0000FF, 0xFF00FF, 0xFFFFFF, 0x808080, 0xC0C0C0 };
        internal readonly ColorMethod Methode;
        readonly short mIndex;
        readonly int mRgb;

        internal EntityColor(ColorMethod methode, short index) { Methode = methode; mIndex = index; mRgb = LookUpRgb((byte)Math.Min((int)index, 255)); }
        public EntityColor(byte red, byte green, byte blue) { Methode = ColorMethod.ByColor; mRgb = red << 16 | green << 8 | blue; mIndex = (short)(mRgb == 0 ? 7 : Array.IndexOf(Palet, mRgb, 1)); }

        public bool IsByAci => Methode == ColorMethod.ByAci;
        public short ColorIndex => Methode == ColorMethod.ByLayer ? (short)256 : Methode == ColorMethod.ByBlock ? (short)0 : mIndex;
        public byte Red => (byte)(mRgb >> 16);
        public byte Green => (byte)(mRgb >> 8);
        public byte Blue => (byte)mRgb;

        /// <summary>0x00RRGGBB of an index colour.</summary>
        public static int LookUpRgb(byte index) => index < Palet.Length ? Palet[index] : 0x808080;

        public override string ToString() => Methode == ColorMethod.ByLayer ? "bylayer" : Methode == ColorMethod.ByBlock ? "byblock"
            : IsByAci ? "aci " + mIndex : Red + "," + Green + "," + Blue;

        internal static EntityColor Parse(string s)
        {
            s = s.Trim().ToLowerInvariant();
            if (s == "bylayer") return new EntityColor(ColorMethod.ByLayer, 256);
            if (s == "byblock") return new EntityColor(ColorMethod.ByBlock, 0);
            if (s.StartsWith("aci ")) return new EntityColor(ColorMethod.ByAci, short.Parse(s.Substring(4), CultureInfo.InvariantCulture));
            byte[] c = s.Split(',').Select(byte.Parse).ToArray();
            return new EntityColor(c[0], c[1], c[2]);
        }
    }

    public sealed class Color
    {
        internal EntityColor EntityColor { get; }
        Color(EntityColor c) { EntityColor = c; }
        public static Color FromEntityColor(EntityColor c) => new Color(c);
        internal static Color ByLayer => new Color(new EntityColor(ColorMethod.ByLayer, 256));
        internal static Color ByBlock => new Color(new EntityColor(ColorMethod.ByBlock, 0));
        internal static Color FromColorIndex(short index) => index == 256 ? ByLayer : index == 0 ? ByBlock : new Color(new EntityColor(ColorMethod.ByAci, index));
        public short ColorIndex => EntityColor.ColorIndex;
        public bool IsByAci => EntityColor.IsByAci;
        public byte Red => EntityColor.Red;
        public byte Green => EntityColor.Green;
        public byte Blue => EntityColor.Blue;
        public override string ToString() => EntityColor.ToString();
    }
}

namespace Autodesk.AutoCAD.GraphicsInterface
{
    public enum Mode { Realistic, Advanced }
}

namespace Autodesk.AutoCAD.EditorInput
{
    // named by a using only
    class Naamruimte { }
}
