// Stand-in for the entities and materials of AutoCAD RealDWG (Autodesk.AutoCAD.DatabaseServices): lines, arcs,
// circles, ellipses, polylines, splines, texts, block references, rotated dimensions and hatches with their data,
// and materials with their maps. Plain: the hatch loops are taken from the boundary objects, a spline is its
// points, and exploding a hatch gives the edges of its loops, not its pattern lines.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using AcException = Autodesk.AutoCAD.Runtime.Exception;

namespace Autodesk.AutoCAD.DatabaseServices
{
    /// <summary>
    /// Only some of AutoCAD's weights; values such as LineWeight013 or LineWeight100 are missing.
    /// </summary>
    public enum LineWeight { ByLineWeightDefault = -3, ByBlock = -2, ByLayer = -1, LineWeight000 = 0, LineWeight018 = 18, LineWeight025 = 25, LineWeight035 = 35, LineWeight050 = 50, LineWeight070 = 70 }
    public enum HatchPatternType { UserDefined, PreDefined, CustomDefined }
    public enum HatchLoopTypes { Default = 0, External = 1, Polyline = 2 }

    [AttributeUsage(AttributeTargets.Property)]
    class NietOpslaan : Attribute { }

    public abstract class Entity : DBObject
    {
        public ObjectId LayerId { get; set; }
        /// <summary>
        /// Read-only here, and "0" when the layer id is unknown; in AutoCAD, Layer can also set the
        /// entity's layer by name.
        /// </summary>
        public string Layer => Db?.Tabel<LayerTableRecord>(LayerId)?.Name ?? "0";
        public Color Color { get; set; } = Color.ByLayer;
        [NietOpslaan] public short ColorIndex { get => Color.ColorIndex; set => Color = Color.FromColorIndex(value); }
        public EntityColor EntityColor => Color.EntityColor;
        public LineWeight LineWeight { get; set; } = LineWeight.ByLayer;

        /// <summary>Colour and line weight by layer, the layer the current one (0).</summary>
        public void SetDatabaseDefaults() { Color = Color.ByLayer; LineWeight = LineWeight.ByLayer; LayerId = ObjectId.Null; }

        internal override void Standaarden(Database db)
        {
            if (LayerId.IsNull) LayerId = db.Tabel<LayerTable>(db.LayerTableId)["0"];
        }

        internal virtual IEnumerable<Entity> Explodeer() => new[] { this };
    }

    public abstract class Curve : Entity { }

    public class Line : Curve
    {
        public Line() { }
        internal Line(Point3d start, Point3d end) { StartPoint = start; EndPoint = end; }
        public Point3d StartPoint { get; set; }
        public Point3d EndPoint { get; set; }
    }

    /// <summary>An arc counter-clockwise from StartAngle to EndAngle (radians) about Normal, its angles measured in the XY plane.</summary>
    public class Arc : Curve
    {
        public Point3d Center { get; set; }
        public double Radius { get; set; }
        public double StartAngle { get; set; }
        public double EndAngle { get; set; }
        public Vector3d Normal { get; set; } = Vector3d.ZAxis;
        /// <summary>
        /// Worked out in the XY plane at Center.Z, whatever Normal is, whereas AutoCAD takes it in
        /// the arc's own plane; example: center (0,0,5), radius 2 and StartAngle π/2 give (0,2,5).
        /// </summary>
        public Point3d StartPoint => new Point3d(Center.X + Radius * Math.Cos(StartAngle), Center.Y + Radius * Math.Sin(StartAngle), Center.Z);
        public double TotalAngle { get { double h = (EndAngle - StartAngle) % (2 * Math.PI); return h <= 0 ? h + 2 * Math.PI : h; } }
    }

    public class Circle : Curve
    {
        public Circle() { }
        public Circle(Point3d center, Vector3d normal, double radius) { Center = center; Normal = normal; Radius = radius; }
        public Point3d Center { get; set; }
        public Vector3d Normal { get; set; } = Vector3d.ZAxis;
        public double Radius { get; set; }
        public double Thickness { get; set; }
    }

    public class Ellipse : Curve
    {
        public Point3d Center { get; set; }
        public Vector3d MajorAxis { get; set; } = Vector3d.XAxis;
        public double MajorRadius => MajorAxis.Length;
        public double MinorRadius { get; set; }
        public double StartAngle { get; set; }
        public double EndAngle { get; set; } = 2 * Math.PI;
    }

    /// <summary>Straight segments through its vertices (a bulge other than 0 is refused) at elevation 0.</summary>
    public class Polyline : Curve
    {
        internal List<Point2d> Punten { get; private set; } = new List<Point2d>();
        public double Thickness { get; set; }
        public int NumberOfVertices => Punten.Count;

        public void AddVertexAt(int index, Point2d pt, double bulge, double startWidth, double endWidth)
        {
            if (bulge != 0) throw new AcException(ErrorStatus.InvalidInput, "Arc segments (bulge) are not kept.");
            // Start and end widths are dropped, while AutoCAD's polyline keeps them per vertex.
            Punten.Insert(index, pt);
        }

        public Point3d GetPoint3dAt(int index) => new Point3d(Punten[index].X, Punten[index].Y, 0);
    }

    public class Spline : Curve
    {
        internal List<Point3d> Punten { get; private set; } = new List<Point3d>();

        /// <summary>The polyline through the spline's points, in the XY plane.</summary>
        public Curve ToPolyline()
        {
            var p = new Polyline { Color = Color, LayerId = LayerId, LineWeight = LineWeight };
            p.Punten.AddRange(Punten.Select(q => new Point2d(q.X, q.Y)));
            return p;
        }
    }

    public class MText : Entity
    {
        public string Contents { get; set; } = "";
        public Point3d Location { get; set; }
        public Vector3d Direction { get; set; } = Vector3d.XAxis;
        public Vector3d Normal { get; set; } = Vector3d.ZAxis;
        public double TextHeight { get; set; } = 2.5;
        public ObjectId TextStyleId { get; set; }

        internal override void Standaarden(Database db)
        {
            base.Standaarden(db);
            if (TextStyleId.IsNull) TextStyleId = db.Tabel<TextStyleTable>(db.TextStyleTableId)["Standard"];
        }
    }

    public class BlockReference : Entity
    {
        public ObjectId BlockTableRecord { get; set; }
        public string Name => Db?.Tabel<BlockTableRecord>(BlockTableRecord)?.Name;
        public Point3d Position { get; set; }
        public double Rotation { get; set; }
        public Vector3d Normal { get; set; } = Vector3d.ZAxis;
    }

    public abstract class Dimension : Entity
    {
        public ObjectId DimensionStyle { get; set; }
        public Color Dimclrt { get; set; } = Color.ByBlock;
        public double Dimtxt { get; set; } = 2.5;
        public Vector3d Normal { get; set; } = Vector3d.ZAxis;
        public abstract double Measurement { get; }

        internal override void Standaarden(Database db)
        {
            base.Standaarden(db);
            if (DimensionStyle.IsNull) DimensionStyle = db.Tabel<DimStyleTable>(db.DimStyleTableId)["Standard"];
        }
    }

    /// <summary>The distance between the extension line points measured along the direction at Rotation from the X axis.</summary>
    public class RotatedDimension : Dimension
    {
        public Point3d XLine1Point { get; set; }
        public Point3d XLine2Point { get; set; }
        public Point3d DimLinePoint { get; set; }
        public double Rotation { get; set; }
        public override double Measurement => Math.Abs((XLine2Point - XLine1Point).DotProduct(Vector3d.XAxis.RotateBy(Rotation, Normal)));
    }

    public class HatchLoop
    {
        public HatchLoopTypes LoopType { get; internal set; }
        public Curve2dCollection Curves { get; internal set; } = new Curve2dCollection();
        /// <summary>Vertices of a loop kept as a polyline; loops made here from boundary objects are curves.</summary>
        public BulgeVertexCollection Polyline { get; } = new BulgeVertexCollection();
        public bool IsPolyline => Polyline.Count > 0;
    }

    public class BulgeVertex
    {
        public BulgeVertex(Point2d vertex, double bulge) { Vertex = vertex; Bulge = bulge; }
        public Point2d Vertex { get; }
        public double Bulge { get; }
    }

    public class BulgeVertexCollection : List<BulgeVertex> { }

    /// <summary>
    /// A hatch of a pattern ("SOLID" fills) inside its loops. A loop is made of its boundary objects (lines,
    /// polylines, arcs, circles) when the hatch is evaluated.
    /// </summary>
    public class Hatch : Entity
    {
        readonly List<Tuple<HatchLoopTypes, ObjectId[]>> mGrenzen = new List<Tuple<HatchLoopTypes, ObjectId[]>>();
        public HatchPatternType PatternType { get; private set; }
        public string PatternName { get; private set; } = "SOLID";
        internal List<HatchLoop> Lussen { get; private set; } = new List<HatchLoop>();
        public bool IsSolidFill => string.Equals(PatternName, "SOLID", StringComparison.OrdinalIgnoreCase);
        /// <summary>
        /// Counts loops only after EvaluateHatch has built them; AutoCAD counts a loop as soon as
        /// AppendLoop adds it.
        /// </summary>
        public int NumberOfLoops => Lussen.Count;
        public HatchLoop GetLoopAt(int index) => Lussen[index];

        public void SetHatchPattern(HatchPatternType patternType, string patternName) { PatternType = patternType; PatternName = patternName; }

        public void AppendLoop(HatchLoopTypes loopType, ObjectIdCollection dbObjIds)
        {
            if (dbObjIds == null || dbObjIds.Count == 0) throw new AcException(ErrorStatus.InvalidInput, "A hatch loop needs boundary objects.");
            mGrenzen.Add(Tuple.Create(loopType, dbObjIds.ToArray()));
        }

        /// <summary>
        /// underEstimateNumLines is ignored; each call turns the boundaries appended since the last
        /// call into loops and computes no pattern lines.
        /// </summary>
        public void EvaluateHatch(bool underEstimateNumLines)
        {
            if (Db == null) throw new AcException(ErrorStatus.NotInDatabase, "The hatch is not in a database.");
            foreach (var g in mGrenzen)
            {
                var lus = new HatchLoop { LoopType = g.Item1 };
                foreach (ObjectId id in g.Item2) lus.Curves.AddRange(Rand(Db.Tabel<DBObject>(id)));
                Lussen.Add(lus);
            }
            mGrenzen.Clear();
        }

        static IEnumerable<Curve2d> Rand(DBObject o)
        {
            Func<Point3d, Point2d> p = q => new Point2d(q.X, q.Y);
            if (o is Line l) return new[] { new LineSegment2d(p(l.StartPoint), p(l.EndPoint)) };
            if (o is Arc a) return new[] { new CircularArc2d(p(a.Center), a.Radius, a.StartAngle, a.StartAngle + a.TotalAngle) };
            if (o is Circle c) return new[] { new CircularArc2d(p(c.Center), c.Radius, 0, 2 * Math.PI) };
            if (o is Polyline pl && pl.NumberOfVertices > 1)
            {
                var punten = pl.Punten.ToList();
                if (!punten.First().Equals(punten.Last())) punten.Add(punten.First());
                return punten.Skip(1).Select((q, i) => new LineSegment2d(punten[i], q));
            }
            // Ellipses and splines are refused here, though AutoCAD accepts them as hatch
            // boundaries.
            throw new AcException(ErrorStatus.InvalidInput, "A hatch boundary must be a line, arc, circle or polyline, not " + (o?.GetType().Name ?? "nothing") + ".");
        }

        /// <summary>The edges of the loops as lines.</summary>
        public void Explode(DBObjectCollection entitySet)
        {
            foreach (Curve2d c in Lussen.SelectMany(l => l.Curves))
            {
                var punten = c.Punten().ToList();
                for (int i = 1; i < punten.Count; i++)
                    entitySet.Add(new Line(new Point3d(punten[i - 1].X, punten[i - 1].Y, 0), new Point3d(punten[i].X, punten[i].Y, 0)) { Color = Color, LayerId = LayerId, LineWeight = LineWeight });
            }
        }
    }

    public enum Source { Scene, File }
    public enum Method { Inherit, Override }
    public enum Projection { Planar, Box }
    public enum Tiling { Tile, Crop }
    public enum AutoTransform { None }

    public abstract class MaterialTexture { }

    public class ImageFileTexture : MaterialTexture
    {
        public string SourceFileName { get; set; }
    }

    public class Mapper
    {
        Mapper() { }
        public Mapper(Projection projection, Tiling uTiling, Tiling vTiling, AutoTransform autoTransform, Matrix3d transform)
        { Projection = projection; UTiling = uTiling; VTiling = vTiling; AutoTransform = autoTransform; Transform = transform; }
        public Projection Projection { get; private set; }
        public Tiling UTiling { get; private set; }
        public Tiling VTiling { get; private set; }
        public AutoTransform AutoTransform { get; private set; }
        public Matrix3d Transform { get; private set; }
    }

    public class MaterialMap
    {
        public MaterialMap() { }
        public MaterialMap(Source source, MaterialTexture texture, double blendFactor, Mapper mapper) { Source = source; Texture = texture; BlendFactor = blendFactor; Mapper = mapper; }
        public Source Source { get; private set; }
        public MaterialTexture Texture { get; private set; }
        public double BlendFactor { get; private set; } = 1;
        public Mapper Mapper { get; private set; }
    }

    public class MaterialColor
    {
        MaterialColor() { }
        public MaterialColor(Method method, double factor, EntityColor color) { Method = method; Factor = factor; Color = color; }
        public Method Method { get; private set; }
        public double Factor { get; private set; }
        public EntityColor Color { get; private set; }
    }

    public class MaterialDiffuseComponent
    {
        MaterialDiffuseComponent() { }
        public MaterialDiffuseComponent(MaterialColor color, MaterialMap map) { Color = color; Map = map; }
        public MaterialColor Color { get; private set; }
        public MaterialMap Map { get; private set; }
    }

    public class MaterialSpecularComponent
    {
        MaterialSpecularComponent() { }
        public MaterialSpecularComponent(MaterialColor color, MaterialMap map, double gloss) { Color = color; Map = map; Gloss = gloss; }
        public MaterialColor Color { get; private set; }
        public MaterialMap Map { get; private set; }
        public double Gloss { get; private set; }
    }

    public class MaterialRefractionComponent
    {
        MaterialRefractionComponent() { }
        public MaterialRefractionComponent(double index, MaterialMap map) { Index = index; Map = map; }
        public double Index { get; private set; }
        public MaterialMap Map { get; private set; }
    }

    public class Material : DBObject
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public double Translucence { get; set; }
        public double SelfIllumination { get; set; }
        public double Reflectivity { get; set; }
        public GraphicsInterface.Mode Mode { get; set; }
        public MaterialRefractionComponent Refraction { get; set; }
        public MaterialDiffuseComponent Diffuse { get; set; } = new MaterialDiffuseComponent(new MaterialColor(Method.Inherit, 1, new EntityColor(128, 128, 128)), new MaterialMap());
        public MaterialMap Bump { get; set; }
        public MaterialColor Ambient { get; set; }
        public MaterialSpecularComponent Specular { get; set; }
    }
}

namespace Autodesk.AutoCAD.DatabaseServices.Filters
{
    // named by a using only
    class Naamruimte { }
}
