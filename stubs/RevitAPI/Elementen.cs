// Stand-in for the Revit API's element classes (Autodesk.Revit.DB): walls, floors, roofs, levels, views,
// sheets, materials, sketch planes, annotations and the other elements the add-ins read and create.
// Walls get their geometry from their location line, height and type width.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class HostObject : Element
    {
        /// <summary>
        /// All four flags are ignored in this stub, which returns every family instance whose Host
        /// is this element. In Revit, the flags choose whether openings, shadows, embedded walls
        /// and shared embedded inserts are included.
        /// </summary>
        public IList<ElementId> FindInserts(bool openingen, bool schaduw, bool ingebed, bool gedeeld) =>
            Document.Elementen.OfType<FamilyInstance>().Where(f => f.Host == this).Select(f => f.Id).ToList();
    }

    public class HostObjAttributes : ElementType
    {
        CompoundStructure mOpbouw;
        public CompoundStructure GetCompoundStructure() => mOpbouw?.Kopie();
        public void SetCompoundStructure(CompoundStructure c) => Zet(() => mOpbouw, v => mOpbouw = v, c.Kopie());
    }

    public enum WallKind { Unknown = -1, Basic, Curtain, Stacked }
    public class WallType : HostObjAttributes
    {
        internal WallType() => VoegParameterToe(new InternalDefinition(BuiltInParameter.FUNCTION_PARAM, ParameterType.Integer), 1);
        public WallKind Kind { get; internal set; } = WallKind.Basic;
        public double Width => GetCompoundStructure()?.GetWidth() ?? (get_Parameter(BuiltInParameter.WALL_ATTR_WIDTH_PARAM)?.AsDouble() ?? 0);
    }

    public class Wall : HostObject
    {
        /// <summary>
        /// The normal argument is ignored in this stub. In Revit, it gives the direction of the
        /// profile's plane.
        /// </summary>
        public static Wall Create(Document d, IList<Curve> profiel, ElementId type, ElementId niveau, bool constructief, XYZ normaal) => Create(d, profiel, type, niveau, constructief);
        bool mOmgedraaid;
        public WallType WallType { get => Document.GetElement(mTypeId) as WallType; set => ChangeTypeId(value.Id); }
        public double Width => WallType?.Width ?? 0;
        public bool Flipped => mOmgedraaid;
        public void Flip() => Zet(() => mOmgedraaid, v => mOmgedraaid = v, !mOmgedraaid);
        public XYZ Orientation { get { var c = ((LocationCurve)Location).Curve; var o = c.ComputeDerivatives(0.5, true).BasisX.Normalize().CrossProduct(XYZ.BasisZ); return mOmgedraaid ? -o : o; } }
        /// <summary>
        /// This stub gives null for every wall, even one whose Kind is Curtain. Revit returns the
        /// grid of a curtain wall.
        /// </summary>
        public CurtainGrid CurtainGrid => null;
        internal double Hoogte => get_Parameter(BuiltInParameter.WALL_USER_HEIGHT_PARAM)?.AsDouble() ?? 10;
        internal double Voet => (Document.GetElement(LevelId) as Level)?.Elevation + get_Parameter(BuiltInParameter.WALL_BASE_OFFSET)?.AsDouble() ?? 0;

        public static Wall Create(Document d, Curve c, ElementId niveau, bool constructief) =>
            Create(d, c, d.Elementen.OfType<WallType>().FirstOrDefault()?.Id ?? ElementId.InvalidElementId, niveau, 10, 0, false, constructief);
        public static Wall Create(Document d, Curve c, ElementId type, ElementId niveau, double hoogte, double verschuiving, bool omgedraaid, bool constructief)
        {
            var w = d.Voegtoe(new Wall { Naam = d.GetElement(type)?.Name ?? "Wall", LevelId = niveau, mTypeId = type, mOmgedraaid = omgedraaid, Category = d.Categorie(BuiltInCategory.OST_Walls), Location = new LocationCurve(c) });
            w.VoegParameterToe(new InternalDefinition(BuiltInParameter.WALL_USER_HEIGHT_PARAM, ParameterType.Length), hoogte);
            w.VoegParameterToe(new InternalDefinition(BuiltInParameter.WALL_BASE_OFFSET, ParameterType.Length), verschuiving);
            w.VoegParameterToe(new InternalDefinition(BuiltInParameter.WALL_BASE_CONSTRAINT, ParameterType.FamilyType), niveau);
            w.VoegParameterToe(new InternalDefinition(BuiltInParameter.WALL_HEIGHT_TYPE, ParameterType.FamilyType), ElementId.InvalidElementId);
            w.VoegParameterToe(new InternalDefinition(BuiltInParameter.WALL_TOP_OFFSET, ParameterType.Length), 0.0);
            w.VoegParameterToe(new InternalDefinition(BuiltInParameter.INSTANCE_FREE_HOST_OFFSET_PARAM, ParameterType.Length), 0.0);
            w.VoegParameterToe(new InternalDefinition(BuiltInParameter.ALL_MODEL_MARK, ParameterType.Text), "");
            w.VoegParameterToe(new InternalDefinition(BuiltInParameter.ALL_MODEL_INSTANCE_COMMENTS, ParameterType.Text), "");
            w.VoegParameterToe(new InternalDefinition(BuiltInParameter.WALL_ATTR_ROOM_BOUNDING, ParameterType.YesNo), 1);
            return w;
        }
        /// <summary>
        /// This stub flattens the profile into a straight wall between the first and last of its
        /// lowest tessellated points, with a height equal to the profile's vertical span. Revit
        /// keeps the profile's actual shape.
        /// </summary>
        public static Wall Create(Document d, IList<Curve> profiel, ElementId type, ElementId niveau, bool constructief)
        {
            var p = profiel.SelectMany(c => c.Tessellate()).ToList();
            double onder = p.Min(q => q.Z), boven = p.Max(q => q.Z);
            var laag = p.Where(q => q.Z < onder + 1e-6).ToList();
            return Create(d, Line.CreateBound(laag.First(), laag.Last()), type, niveau, boven - onder, 0, false, constructief);
        }

        internal override GeometryElement Geometrie()
        {
            var c = ((LocationCurve)Location).Curve;
            XYZ a = c.GetEndPoint(0), b = c.GetEndPoint(1), z = XYZ.BasisZ * (Voet - a.Z), n = (b - a).Normalize().CrossProduct(XYZ.BasisZ) * (Width / 2);
            var lus = CurveLoop.Create(new List<Curve> { Line.CreateBound(a + z - n, b + z - n), Line.CreateBound(b + z - n, b + z + n), Line.CreateBound(b + z + n, a + z + n), Line.CreateBound(a + z + n, a + z - n) });
            return new GeometryElement(new[] { Solid.Extrusie(new[] { lus }, XYZ.BasisZ, Hoogte) });
        }
    }

    public class CurtainGrid
    {
        readonly List<ElementId> mU = new List<ElementId>(), mV = new List<ElementId>();
        public ICollection<ElementId> GetUGridLineIds() => mU.ToList();
        public ICollection<ElementId> GetVGridLineIds() => mV.ToList();
        /// <summary>
        /// Panels, cells and GetCell give empty results in this stub. In Revit, they reflect the
        /// curtain grid's actual layout.
        /// </summary>
        public ICollection<ElementId> GetPanelIds() => new List<ElementId>();
        public ICollection<CurtainCell> GetCurtainCells() => new List<CurtainCell>();
        public CurtainCell GetCell(ElementId u, ElementId v) => new CurtainCell();
        /// <summary>
        /// This stub always throws. Revit adds a grid line to a curtain grid.
        /// </summary>
        public CurtainGridLine AddGridLine(bool u, XYZ p, bool eenSegment) => throw new Exceptions.InvalidOperationException("The wall has no curtain grid.");
    }

    public class FloorType : HostObjAttributes
    {
        /// <summary>
        /// This stub always gives false. In Revit, foundation slab types give true.
        /// </summary>
        public bool IsFoundationSlab => false;
    }

    public class Floor : HostObject
    {
        public FloorType FloorType { get => Document.GetElement(mTypeId) as FloorType; set => ChangeTypeId(value.Id); }
        internal IList<CurveLoop> Omtrek = new List<CurveLoop>();
        /// <summary>
        /// The structural flag, the slope arrow and the slope are all ignored in this stub. In
        /// Revit, this overload makes a sloped floor.
        /// </summary>
        public static Floor Create(Document d, IList<CurveLoop> omtrek, ElementId type, ElementId niveau, bool constructief, Line helling, double hoek) => Create(d, omtrek, type, niveau);
        public static Floor Create(Document d, IList<CurveLoop> omtrek, ElementId type, ElementId niveau)
        {
            var f = d.Voegtoe(new Floor { Naam = "Floor", LevelId = niveau, mTypeId = type, Omtrek = omtrek, Category = d.Categorie(BuiltInCategory.OST_Floors) });
            // height above the level and the level's elevation, under the numbers 036 reads them by
            f.VoegParameterToe(new InternalDefinition((BuiltInParameter)(-1001951), ParameterType.Length), 0.0);
            f.VoegParameterToe(new InternalDefinition((BuiltInParameter)(-1001900), ParameterType.Length), (d.GetElement(niveau) as Level)?.Elevation ?? 0);
            return f;
        }
        internal override GeometryElement Geometrie()
        {
            double dikte = FloorType?.GetCompoundStructure()?.GetWidth() ?? 1;
            double z = (Document.GetElement(LevelId) as Level)?.Elevation ?? 0;
            var lussen = Omtrek.Select(l => CurveLoop.CreateViaTransform(l, Transform.CreateTranslation(new XYZ(0, 0, z - l.First().GetEndPoint(0).Z)))).ToList();
            return new GeometryElement(new[] { Solid.Extrusie(lussen, -XYZ.BasisZ, dikte) });
        }
    }

    public class RoofType : HostObjAttributes { }
    public class CeilingType : HostObjAttributes { }
    public class Ceiling : HostObject { }
    public class RoofBase : HostObject
    {
        public RoofType RoofType { get => Document.GetElement(mTypeId) as RoofType; set => ChangeTypeId(value.Id); }
    }
    public class FootPrintRoof : RoofBase
    {
        /// <summary>
        /// This stub always returns an empty set. Revit returns the model curves of the roof's
        /// footprint.
        /// </summary>
        public ModelCurveArrArray GetProfiles() => new ModelCurveArrArray();
    }
    public class ModelCurveArrArray : System.Collections.IEnumerable
    {
        internal readonly List<ModelCurveArray> mLijst = new List<ModelCurveArray>();
        public int Size => mLijst.Count;
        public System.Collections.IEnumerator GetEnumerator() => mLijst.GetEnumerator();
    }
    public class ExtrusionRoof : RoofBase { }

    public class CompoundStructureLayer
    {
        public CompoundStructureLayer(CompoundStructureLayer l) : this(l.Width, l.Function, l.MaterialId) { LayerCapFlag = l.LayerCapFlag; }
        public CompoundStructureLayer() { }
        public CompoundStructureLayer(double breedte, MaterialFunctionAssignment functie, ElementId materiaal) { Width = breedte; Function = functie; MaterialId = materiaal; }
        public double Width { get; set; }
        public MaterialFunctionAssignment Function { get; set; }
        public ElementId MaterialId { get; set; } = ElementId.InvalidElementId;
        public int LayerId { get; internal set; }
        public bool LayerCapFlag { get; set; }
        internal CompoundStructureLayer Kopie() => (CompoundStructureLayer)MemberwiseClone();
    }

    public class CompoundStructure
    {
        readonly Dictionary<ShellLayerType, int> mSchil = new Dictionary<ShellLayerType, int> { { ShellLayerType.Exterior, 0 }, { ShellLayerType.Interior, 0 } };
        public bool IsValidObject => true;
        public OpeningWrappingCondition OpeningWrapping { get; set; }
        public void SetNumberOfShellLayers(ShellLayerType t, int n) { if (n < 0 || mSchil[ShellLayerType.Exterior] * 0 + n > mLagen.Count) throw new Exceptions.ArgumentOutOfRangeException("numLayers"); mSchil[t] = n; }
        public int GetCoreBoundaryLayerIndex(ShellLayerType t) => t == ShellLayerType.Exterior ? mSchil[t] : mLagen.Count - 1 - mSchil[t];
        /// <summary>
        /// This stub does nothing. In Revit, this sets whether the layer takes part in wrapping at
        /// openings and ends.
        /// </summary>
        public void SetParticipatesInWrapping(int i, bool b) { }
        List<CompoundStructureLayer> mLagen = new List<CompoundStructureLayer>();
        public static CompoundStructure CreateSimpleCompoundStructure(IList<CompoundStructureLayer> lagen) { var c = new CompoundStructure(); c.SetLayers(lagen); return c; }
        public IList<CompoundStructureLayer> GetLayers() => mLagen.Select(l => l.Kopie()).ToList();
        public void SetLayers(IList<CompoundStructureLayer> lagen) { mLagen = lagen.Select(l => l.Kopie()).ToList(); for (int i = 0; i < mLagen.Count; i++) mLagen[i].LayerId = i; }
        public int LayerCount => mLagen.Count;
        public double GetWidth() => mLagen.Sum(l => l.Width);
        public int StructuralMaterialIndex { get; set; }
        /// <summary>
        /// This stub only reports layers with a negative width, and always leaves the pairs map
        /// empty. Revit also checks core, shell, membrane and wrapping rules.
        /// </summary>
        public bool IsValid(Document d, out IDictionary<int, CompoundStructureError> fouten, out IDictionary<int, int> paren)
        {
            fouten = new Dictionary<int, CompoundStructureError>();
            paren = new Dictionary<int, int>();
            for (int i = 0; i < mLagen.Count; i++) if (mLagen[i].Width < 0) fouten[i] = CompoundStructureError.InvalidLayerWidth;
            return fouten.Count == 0;
        }
        internal CompoundStructure Kopie()
        {
            var c = CreateSimpleCompoundStructure(mLagen);
            foreach (var s in mSchil) c.mSchil[s.Key] = s.Value;
            c.StructuralMaterialIndex = StructuralMaterialIndex;
            return c;
        }
    }

    public enum CompoundStructureError { InvalidLayerWidth, CoreThickness, DuplicatedShellFunction, MembraneInWrapping, ZeroLayersBeforeStructural }

    public class Level : Element
    {
        public Reference GetPlaneReference() => new Reference(this);
        double mHoogte;
        public double Elevation { get => mHoogte; set => Zet(() => mHoogte, v => mHoogte = v, value); }
        public double ProjectElevation => mHoogte;
        public static Level Create(Document d, double hoogte) => d.Voegtoe(new Level { Naam = "Level " + (d.Elementen.OfType<Level>().Count() + 1), mHoogte = hoogte, Category = d.Categorie(BuiltInCategory.OST_Levels) });
    }

    public class Grid : Element
    {
        public Curve Curve { get; internal set; }
        public static Grid Create(Document d, Line l) => d.Voegtoe(new Grid { Curve = l, Naam = (d.Elementen.OfType<Grid>().Count() + 1).ToString(), Category = d.Categorie(BuiltInCategory.OST_Grids) });
    }

    public class Phase : Element { }

    public class PhaseArray : System.Collections.IEnumerable
    {
        internal readonly List<Phase> mLijst = new List<Phase>();
        public int Size => mLijst.Count;
        public bool IsEmpty => mLijst.Count == 0;
        public Phase get_Item(int i) => mLijst[i];
        public System.Collections.IEnumerator GetEnumerator() => mLijst.GetEnumerator();
    }

    public class ProjectInfo : Element
    {
        public string Number { get; set; } = "";
        public string Address { get; set; } = "";
        public string Status { get; set; } = "";
    }

    public class DesignOption : Element
    {
        /// <summary>
        /// This stub always gives true. In Revit, only the primary option of an option set gives
        /// true.
        /// </summary>
        public bool IsPrimary => true;
    }

    public class Material : Element
    {
        readonly Dictionary<MaterialAspect, ElementId> mAspecten = new Dictionary<MaterialAspect, ElementId>();
        public void SetMaterialAspectByPropertySet(MaterialAspect a, ElementId p) => mAspecten[a] = p;
        public ElementId SurfaceBackgroundPatternId { get; set; } = ElementId.InvalidElementId;
        public Color SurfaceBackgroundPatternColor { get; set; } = new Color(255, 255, 255);
        public ElementId CutBackgroundPatternId { get; set; } = ElementId.InvalidElementId;
        public Color CutBackgroundPatternColor { get; set; } = new Color(255, 255, 255);
        public Color Color { get; set; } = new Color(127, 127, 127);
        public int Transparency { get; set; }
        public int Shininess { get; set; }
        public string MaterialClass { get; set; } = "";
        public string MaterialCategory { get; set; } = "";
        public ElementId AppearanceAssetId { get; set; } = ElementId.InvalidElementId;
        public ElementId StructuralAssetId { get; set; } = ElementId.InvalidElementId;
        public ElementId ThermalAssetId { get; set; } = ElementId.InvalidElementId;
        public ElementId SurfaceForegroundPatternId { get; set; } = ElementId.InvalidElementId;
        public Color SurfaceForegroundPatternColor { get; set; } = new Color(0, 0, 0);
        public ElementId CutForegroundPatternId { get; set; } = ElementId.InvalidElementId;
        public Color CutForegroundPatternColor { get; set; } = new Color(0, 0, 0);
        public static ElementId Create(Document d, string naam)
        {
            if (d.Elementen.OfType<Material>().Any(m => m.Name == naam)) throw new Exceptions.ArgumentException("The name is already in use: " + naam);
            return d.Voegtoe(new Material { Naam = naam, Category = d.Categorie(BuiltInCategory.OST_Materials) }).Id;
        }
        public Material Duplicate(string naam) => (Material)Document.GetElement(Create(Document, naam));
    }

    public class GraphicsStyle : Element
    {
        public GraphicsStyleType GraphicsStyleType { get; internal set; }
    }

    public class SketchPlane : Element
    {
        Plane mVlak;
        public Plane GetPlane() => mVlak;
        public static SketchPlane Create(Document d, Plane p) => d.Voegtoe(new SketchPlane { mVlak = p, Naam = "SketchPlane" });
        public static SketchPlane Create(Document d, ElementId niveau) => d.Voegtoe(new SketchPlane { mVlak = Plane.CreateByNormalAndOrigin(XYZ.BasisZ, new XYZ(0, 0, (d.GetElement(niveau) as Level)?.Elevation ?? 0)), Naam = d.GetElement(niveau)?.Name ?? "" });
        /// <summary>
        /// The reference is ignored in this stub, which gives a horizontal plane through the
        /// origin. Revit uses the plane of the referenced face or element.
        /// </summary>
        public static SketchPlane Create(Document d, Reference r) => Create(d, Plane.CreateByNormalAndOrigin(XYZ.BasisZ, XYZ.Zero));
    }

    public class ReferencePlane : Element
    {
        internal XYZ mBel, mVrij, mRichting;
        public XYZ FreeEnd => mVrij;
        public XYZ Normal => (mVrij - mBel).CrossProduct(mRichting).Normalize();
        public XYZ Direction => (mVrij - mBel).Normalize();
        public Plane GetPlane() => Plane.CreateByNormalAndOrigin(Normal, mBel);
        public Reference GetReference() => new Reference(this);
    }

    public class CurveElement : Element
    {
        /// <summary>
        /// This stub returns every GraphicsStyle in the document. Revit returns only the line
        /// styles that can be applied to this curve.
        /// </summary>
        public ICollection<ElementId> GetLineStyleIds() => Document.Elementen.OfType<GraphicsStyle>().Select(g => g.Id).ToList();
        public void SetVisibility(FamilyElementVisibility v) => mZichtbaarheid = v;
        public FamilyElementVisibility GetVisibility() => mZichtbaarheid ?? new FamilyElementVisibility(FamilyElementVisibilityType.Model);
        FamilyElementVisibility mZichtbaarheid;
        public GraphicsStyle Subcategory { get => LineStyle; set => LineStyle = value; }
        Curve mKromme;
        public Curve GeometryCurve { get => mKromme; set => Zet(() => mKromme, v => mKromme = v, value); }
        public SketchPlane SketchPlane { get; set; }
        public GraphicsStyle LineStyle { get; set; }
        internal static T Maak<T>(Document d, Curve c, SketchPlane s, BuiltInCategory cat) where T : CurveElement, new() =>
            d.Voegtoe(new T { mKromme = c, SketchPlane = s, Naam = typeof(T).Name, Category = d.Categorie(cat) });
        internal override GeometryElement Geometrie() => new GeometryElement(new[] { mKromme });
    }
    public class ModelCurve : CurveElement { }
    public class ModelLine : ModelCurve { }
    public class ModelArc : ModelCurve { }
    public class DetailCurve : CurveElement { }
    public class DetailLine : DetailCurve { }
    public class SymbolicCurve : CurveElement { }

    public class Dimension : Element
    {
        /// <summary>
        /// This stub always gives Linear. Revit also reports radial, angular, arc length and other
        /// shapes.
        /// </summary>
        public DimensionShape DimensionShape => DimensionShape.Linear;
        public int NumberOfSegments => References.Size > 2 ? References.Size - 1 : 0;
        public XYZ Origin => Curve?.Evaluate(0.5, true);
        public string Prefix { get; set; } = "";
        public string Suffix { get; set; } = "";
        /// <summary>
        /// This stub always returns an empty array. Revit returns one segment for each gap of a
        /// multi-segment dimension.
        /// </summary>
        public DimensionSegmentArray Segments => new DimensionSegmentArray();
        public ReferenceArray References { get; internal set; } = new ReferenceArray();
        public Curve Curve { get; internal set; }
        public double? Value => References.Size == 2 ? (double?)Curve?.Length : null;
        public DimensionType DimensionType => Document.GetElement(mTypeId) as DimensionType;
    }

    public class DimensionType : ElementType
    {
        OrdinateDimensionSetting mOrdinaat;
        public bool CanHaveOrdinateDimensionSetting() => StyleType == DimensionStyleType.Linear;
        public OrdinateDimensionSetting GetOrdinateDimensionSetting() => mOrdinaat ?? new OrdinateDimensionSetting();
        public void SetOrdinateDimensionSetting(OrdinateDimensionSetting o) => mOrdinaat = o;
        public DimensionStyleType StyleType { get; internal set; }
    }

    public class TextNoteType : ElementType { }
    public class TextElement : Element
    {
        string mTekst = "";
        public string Text { get => mTekst; set => Zet(() => mTekst, v => mTekst = v, value); }
        public XYZ Coord { get; set; }
    }
    public class TextNote : TextElement
    {
        public TextNoteType TextNoteType => Document.GetElement(mTypeId) as TextNoteType;
        public FormattedText GetFormattedText() => new FormattedText(Text);
        public void SetFormattedText(FormattedText t) => Text = t.Tekst;
        public static TextNote Create(Document d, ElementId view, XYZ plaats, double breedte, string tekst, TextNoteOptions o) => Create(d, view, plaats, tekst, o.TypeId);
        public static TextNote Create(Document d, ElementId view, XYZ plaats, string tekst, TextNoteOptions o) => Create(d, view, plaats, tekst, o.TypeId);
        public static TextNote Create(Document d, ElementId view, XYZ plaats, string tekst, ElementId type) =>
            d.Voegtoe(new TextNote { Coord = plaats, mTypeId = type, OwnerViewId = view, Naam = "Text", Category = d.Categorie(BuiltInCategory.OST_TextNotes) }).Metekst(tekst);
        TextNote Metekst(string t) { Text = t; return this; }
    }

    public class FillPattern
    {
        /// <summary>
        /// This stub ignores the orientation, angle and spacing, so the fill grids stay empty.
        /// Revit builds a simple pattern with one grid from these values.
        /// </summary>
        public FillPattern(string naam, FillPatternTarget doel, FillPatternHostOrientation richting, double hoek, double afstand) { Name = naam; Target = doel; }
        public FillPattern(string naam, FillPatternTarget doel, FillPatternHostOrientation richting) { Name = naam; Target = doel; }
        public string Name { get; set; }
        public FillPatternTarget Target { get; set; }
        public bool IsSolidFill { get; internal set; }
        public void SetFillGrids(IList<FillGrid> r) => mRaster = r.ToList();
        public IList<FillGrid> GetFillGrids() => mRaster;
        List<FillGrid> mRaster = new List<FillGrid>();
    }

    public class FillGrid
    {
        public double Angle { get; set; }
        public UV Origin { get; set; } = UV.Zero;
        public double Offset { get; set; }
        public double Shift { get; set; }
        public void SetSegments(IList<double> s) => mSegmenten = s.ToList();
        List<double> mSegmenten = new List<double>();
    }

    public class FillPatternElement : Element
    {
        FillPattern mPatroon;
        public FillPattern GetFillPattern() => mPatroon;
        public static FillPatternElement Create(Document d, FillPattern p) => d.Voegtoe(new FillPatternElement { mPatroon = p, Naam = p.Name });
        public static FillPatternElement GetFillPatternElementByName(Document d, FillPatternTarget doel, string naam) =>
            d.Elementen.OfType<FillPatternElement>().FirstOrDefault(f => f.Name == naam && f.mPatroon.Target == doel);
    }

    public class FilledRegionType : ElementType
    {
        public ElementId ForegroundPatternId { get; set; } = ElementId.InvalidElementId;
        public Color ForegroundPatternColor { get; set; } = new Color(0, 0, 0);
        public int LineWeight { get; set; } = 1;
    }

    public class FilledRegion : Element
    {
        /// <summary>
        /// This stub returns every GraphicsStyle in the document. Revit returns only the styles
        /// allowed for filled region boundaries.
        /// </summary>
        public static ICollection<ElementId> GetValidLineStyleIdsForFilledRegion(Document d) => d.Elementen.OfType<GraphicsStyle>().Select(g => g.Id).ToList();
        IList<CurveLoop> mRanden;
        public IList<CurveLoop> GetBoundaries() => mRanden;
        public static FilledRegion Create(Document d, ElementId type, ElementId view, IList<CurveLoop> randen) =>
            d.Voegtoe(new FilledRegion { mTypeId = type, OwnerViewId = view, mRanden = randen, Naam = "Filled region", Category = d.Categorie(BuiltInCategory.OST_DetailComponents) });
        /// <summary>
        /// This stub ignores the id. In Revit, this sets the line style of the region's boundary.
        /// </summary>
        public void SetLineStyleId(ElementId id) { }
    }

    public class Group : Element
    {
        internal List<ElementId> mLeden = new List<ElementId>();
        public GroupType GroupType { get => Document.GetElement(mTypeId) as GroupType; set => ChangeTypeId(value.Id); }
        public IList<ElementId> GetMemberIds() => mLeden.ToList();
        public ICollection<ElementId> UngroupMembers() { var l = mLeden.ToList(); Document.Delete(Id); return l; }
    }
    public class GroupType : ElementType
    {
        public GroupSet Groups { get { var s = new GroupSet(); s.mLijst.AddRange(Document.Elementen.OfType<Group>().Where(g => g.GetTypeId() == Id)); return s; } }
    }
    public class GroupSet : System.Collections.IEnumerable
    {
        internal readonly List<Group> mLijst = new List<Group>();
        public int Size => mLijst.Count;
        public bool IsEmpty => mLijst.Count == 0;
        public System.Collections.IEnumerator GetEnumerator() => mLijst.GetEnumerator();
    }

    public class IndependentTag : Element
    {
        /// <summary>
        /// The tag mode and the reference are ignored in this stub, so the tag is tied to no
        /// element. In Revit, the referenced element is what gets tagged.
        /// </summary>
        public static IndependentTag Create(Document d, ElementId view, Reference r, bool leider, TagMode m, TagOrientation o, XYZ plaats) => Create(d, ElementId.InvalidElementId, view, r, leider, o, plaats);
        public LeaderEndCondition LeaderEndCondition { get; set; }
        public XYZ TagHeadPosition { get; set; }
        public bool HasLeader { get; set; }
        public TagOrientation TagOrientation { get; set; }
        public static IndependentTag Create(Document d, ElementId type, ElementId view, Reference r, bool leider, TagOrientation o, XYZ plaats) =>
            d.Voegtoe(new IndependentTag { mTypeId = type, OwnerViewId = view, HasLeader = leider, TagOrientation = o, TagHeadPosition = plaats, Naam = "Tag" });
    }
    public enum TagOrientation { Horizontal, Vertical }
    public enum TagMode { TM_ADDBY_CATEGORY }

    public class SpatialElement : Element
    {
        public double Area => get_Parameter(BuiltInParameter.ROOM_AREA)?.AsDouble() ?? 0;
        public string Number { get => get_Parameter(BuiltInParameter.ROOM_NUMBER)?.AsString() ?? ""; set => get_Parameter(BuiltInParameter.ROOM_NUMBER)?.Set(value); }
        public Level Level => Document.GetElement(LevelId) as Level;
        /// <summary>
        /// This stub always returns an empty list. Revit returns the segments of the room or area
        /// boundary.
        /// </summary>
        public IList<IList<BoundarySegment>> GetBoundarySegments(SpatialElementBoundaryOptions o) => new List<IList<BoundarySegment>>();
    }

    public class SpatialElementBoundaryOptions
    {
        public SpatialElementBoundaryLocation SpatialElementBoundaryLocation { get; set; }
        public bool StoreFreeBoundaryFaces { get; set; }
    }
    public enum SpatialElementBoundaryLocation { Finish, Center }

    public class BoundarySegment
    {
        /// <summary>
        /// This stub always gives null and an invalid id. Revit gives the segment's curve and the
        /// bounding element.
        /// </summary>
        public Curve GetCurve() => null;
        public ElementId ElementId => ElementId.InvalidElementId;
    }

    public class Area : SpatialElement
    {
        public AreaScheme AreaScheme { get; internal set; }
    }
    public class AreaScheme : Element { }
    public class AreaTag : Element
    {
        public Area Area { get; internal set; }
    }

    public class Toposolid : HostObject { }
    public class ToposolidType : HostObjAttributes { }
}

namespace Autodesk.Revit.DB.Architecture
{
    public class Room : SpatialElement
    {
        public double Volume => get_Parameter(BuiltInParameter.ROOM_VOLUME)?.AsDouble() ?? 0;
        public double UnboundedHeight => get_Parameter(BuiltInParameter.ROOM_HEIGHT)?.AsDouble() ?? 0;
    }
    public class RoomTag : Element
    {
        public Room Room { get; internal set; }
        public XYZ TagHeadPosition { get; set; }
    }
    public class RoomTagType : ElementType { }
}

namespace Autodesk.Revit.DB
{
    public class ParameterFilterElement : Element
    {
        ElementFilter mFilter;
        /// <summary>
        /// The categories are ignored in this stub. In Revit, they decide which categories the
        /// filter applies to.
        /// </summary>
        public static ParameterFilterElement Create(Document d, string naam, ICollection<ElementId> categorieen) => d.Voegtoe(new ParameterFilterElement { Naam = naam });
        public void SetElementFilter(ElementFilter f) => mFilter = f;
        public ElementFilter GetElementFilter() => mFilter;
    }
}
