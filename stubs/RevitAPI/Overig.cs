// Stand-in for the rest of the Revit API that the add-ins name (Autodesk.Revit.DB and sub-namespaces):
// more element and type classes, parameter filter rules, updaters, printing and export settings,
// worksharing options, tessellated shapes and MEP connectors. Plain: they hold what is set on them;
// printing, export, import and worksharing report that nothing was done.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class AddInId
    {
        public AddInId(Guid g) { Guid = g; }
        public Guid Guid { get; }
    }

    public class GutterType : ElementType { }
    public class FasciaType : ElementType { }
    public class WallSweepType : ElementType { }
    public class BeamSystemType : ElementType { }
    public class LevelType : ElementType { }
    public class GridType : ElementType { }
    public class TextElementType : ElementType { }
    public class LinePatternElement : Element { }
    public class PropertySetElement : Element
    {
        ThermalAsset mThermisch;
        StructuralAsset mConstructief;
        public static PropertySetElement Create(Document d, ThermalAsset a) => d.Voegtoe(new PropertySetElement { Naam = a.Name, mThermisch = a });
        public static PropertySetElement Create(Document d, StructuralAsset a) => d.Voegtoe(new PropertySetElement { Naam = a.Name, mConstructief = a });
        public ThermalAsset GetThermalAsset() => mThermisch;
        public StructuralAsset GetStructuralAsset() => mConstructief;
    }
    public class ThermalAsset { public ThermalAsset(string naam, ThermalMaterialType t) { Name = naam; } public string Name { get; set; } public ThermalAsset Copy() => (ThermalAsset)MemberwiseClone(); }
    public class StructuralAsset { public StructuralAsset(string naam, StructuralAssetClass c) { Name = naam; } public string Name { get; set; } public StructuralAsset Copy() => (StructuralAsset)MemberwiseClone(); }
    public enum ThermalMaterialType { Undefined, Solid }
    public enum StructuralAssetClass { Undefined, Basic, Generic, Metal, Concrete }
    public enum MaterialAspect { Appearance, Structural, Thermal }

    public class BeamSystem : Element { public FamilySymbol BeamType { get; set; } }
    public class WallSweep : Element { }
    public class ImportInstance : Instance
    {
        public FamilyElementVisibility GetVisibility() => new FamilyElementVisibility(FamilyElementVisibilityType.Model);
    }
    public class ElevationMarker : Element
    {
        public int MaximumViewCount => 4;
        /// <summary>
        /// Every index gives InvalidElementId in this stub, unlike Revit, which returns the id of
        /// the view hosted at that index of the marker.
        /// </summary>
        public ElementId GetViewId(int i) => ElementId.InvalidElementId;
    }
    public class Opening : Element { }
    public class Sketch : Element
    {
        public CurveArrArray Profile { get; internal set; } = new CurveArrArray();
        public SketchPlane SketchPlane { get; internal set; }
    }
    public class SweptBlend : GenericForm
    {
        public Sketch TopSketch { get; internal set; } = new Sketch();
        public Sketch BottomSketch { get; internal set; } = new Sketch();
        public Sketch PathSketch { get; internal set; } = new Sketch();
        public VertexIndexPairArray GetVertexConnectionMap() => new VertexIndexPairArray();
    }
    public class CurtainGridLine : Element
    {
        public bool Lock { get; set; }
        public CurveArray AllSegmentCurves { get { var a = new CurveArray(); if (FullCurve != null) a.Append(FullCurve); return a; } }
        public CurveArray ExistingSegmentCurves => AllSegmentCurves;
        public CurveArray SkippedSegmentCurves => new CurveArray();
        /// <summary>
        /// This stub does nothing here and keeps the segment, unlike Revit, which removes that
        /// segment from the grid line.
        /// </summary>
        public void RemoveSegment(Curve c) { }
        public bool IsUGridLine { get; internal set; }
        public Curve FullCurve { get; internal set; }
    }
    public class CurtainCell
    {
        public CurveArrArray CurveLoops { get; } = new CurveArrArray();
    }
    public class Part : Element { }
    public class Mullion : FamilyInstance { }
    public class Revision : Element { public string RevisionNumber { get; internal set; } = ""; }
    public class PrintSetting : Element, IPrintSetting
    {
        public PrintParameters PrintParameters { get; } = new PrintParameters();
    }
    public class AreaBoundaryLine : ModelCurve { }

    public class ScheduleSheetInstance : Element
    {
        public ViewportRotation Rotation { get; set; }
        public bool IsTitleblockRevisionSchedule => false;
        public ElementId ScheduleId { get; internal set; }
        public XYZ Point { get; set; }
        public static ScheduleSheetInstance Create(Document d, ElementId blad, ElementId schema, XYZ punt) =>
            d.Voegtoe(new ScheduleSheetInstance { OwnerViewId = blad, ScheduleId = schema, Point = punt, Naam = d.GetElement(schema)?.Name ?? "" });
    }

    public class ConnectorElement : Element
    {
        public Transform CoordinateSystem { get { var t = Transform.Identity; t.Origin = Origin; return t; } }
        public Domain Domain { get; internal set; }
        public ConnectorProfileType Shape { get; internal set; }
        public XYZ Origin { get; internal set; } = XYZ.Zero;
        /// <summary>
        /// The system type, profile and reference are ignored in this stub, so the connector is not
        /// placed on the referenced face as in Revit.
        /// </summary>
        static ConnectorElement Maak(Document d, Domain dom, Reference r) => d.Voegtoe(new ConnectorElement { Domain = dom, Naam = "Connector" });
        public static ConnectorElement CreateElectricalConnector(Document d, Electrical.ElectricalSystemType t, Reference r) => Maak(d, Domain.DomainElectrical, r);
        public static ConnectorElement CreateDuctConnector(Document d, Mechanical.DuctSystemType t, ConnectorProfileType p, Reference r) => Maak(d, Domain.DomainHvac, r);
        public static ConnectorElement CreatePipeConnector(Document d, Plumbing.PipeSystemType t, Reference r) => Maak(d, Domain.DomainPiping, r);
        public static ConnectorElement CreateConduitConnector(Document d, Reference r) => Maak(d, Domain.DomainCableTrayConduit, r);
        public static ConnectorElement CreateCableTrayConnector(Document d, Reference r) => Maak(d, Domain.DomainCableTrayConduit, r);
    }
    public enum Domain { DomainUndefined, DomainHvac, DomainElectrical, DomainPiping, DomainCableTrayConduit }
    public enum ConnectorProfileType { Invalid = -1, Round, Rectangular }

    public enum ChangePriority { Views, Annotations, ViewsElements, FloorsRoofsStructuralWalls, FreeStandingComponents, Rebar, Structure }

    public class UpdaterId
    {
        public UpdaterId(AddInId app, Guid g) { AddInId = app; Guid = g; }
        public AddInId AddInId { get; }
        public Guid Guid { get; }
    }

    public class ChangeType { }

    public interface IUpdater
    {
        void Execute(UpdaterData data);
        string GetAdditionalInformation();
        ChangePriority GetChangePriority();
        UpdaterId GetUpdaterId();
        string GetUpdaterName();
    }

    public class UpdaterData
    {
        readonly Document mDoc;
        readonly ICollection<ElementId> mToegevoegd;
        internal UpdaterData(Document d, ICollection<ElementId> toegevoegd) { mDoc = d; mToegevoegd = toegevoegd; }
        public Document GetDocument() => mDoc;
        public ICollection<ElementId> GetAddedElementIds() => mToegevoegd;
        /// <summary>
        /// This is always empty in this stub, unlike Revit, which lists the elements whose
        /// modification triggered the updater.
        /// </summary>
        public ICollection<ElementId> GetModifiedElementIds() => new List<ElementId>();
    }

    public static class UpdaterRegistry
    {
        class Inschrijving { public IUpdater Updater; public bool Aan = true; public readonly List<ElementFilter> Filters = new List<ElementFilter>(); }
        static readonly Dictionary<Guid, Inschrijving> sUpdaters = new Dictionary<Guid, Inschrijving>();
        public static void RegisterUpdater(IUpdater u) => RegisterUpdater(u, false);
        public static void RegisterUpdater(IUpdater u, bool optioneel)
        {
            if (IsUpdaterRegistered(u.GetUpdaterId())) throw new Exceptions.ArgumentException("The updater is already registered.");
            sUpdaters[u.GetUpdaterId().Guid] = new Inschrijving { Updater = u };
        }
        /// <summary>
        /// The document is ignored in this stub, so the updater is registered for every document
        /// rather than only the one given, as in Revit.
        /// </summary>
        public static void RegisterUpdater(IUpdater u, Document d, bool optioneel) => RegisterUpdater(u, optioneel);
        public static bool IsUpdaterRegistered(UpdaterId id) => sUpdaters.ContainsKey(id.Guid);
        /// <summary>
        /// The change type is ignored in this stub. Voer only ever passes added elements, whereas
        /// Revit fires the trigger for the kind of change given.
        /// </summary>
        public static void AddTrigger(UpdaterId id, ElementFilter f, ChangeType c) => sUpdaters[id.Guid].Filters.Add(f);
        public static void EnableUpdater(UpdaterId id) => sUpdaters[id.Guid].Aan = true;
        public static void DisableUpdater(UpdaterId id) => sUpdaters[id.Guid].Aan = false;
        internal static void Voer(Document d, ICollection<ElementId> toegevoegd)
        {
            foreach (var i in sUpdaters.Values.Where(x => x.Aan).ToList())
            {
                var ids = toegevoegd.Where(id => d.GetElement(id) is Element e && i.Filters.Any(f => f.PassesFilter(e))).ToList();
                if (ids.Count > 0) i.Updater.Execute(new UpdaterData(d, ids));
            }
        }
    }

    public abstract class FilterNumericRuleEvaluator { internal abstract bool Vergelijk(double a, double b, double marge); }
    public class FilterNumericEquals : FilterNumericRuleEvaluator { internal override bool Vergelijk(double a, double b, double m) => Math.Abs(a - b) <= m; }
    public class FilterNumericGreater : FilterNumericRuleEvaluator { internal override bool Vergelijk(double a, double b, double m) => a > b + m; }
    public class FilterNumericLess : FilterNumericRuleEvaluator { internal override bool Vergelijk(double a, double b, double m) => a < b - m; }

    public class FilterNumericValueRule : FilterRule
    {
        readonly ParameterValueProvider mBron;
        readonly FilterNumericRuleEvaluator mVergelijker;
        readonly double mWaarde, mMarge;
        readonly Func<Parameter, double> mLees;
        internal FilterNumericValueRule(ParameterValueProvider p, FilterNumericRuleEvaluator v, double w, double marge, Func<Parameter, double> lees) { mBron = p; mVergelijker = v; mWaarde = w; mMarge = marge; mLees = lees; }
        internal override bool Voldoet(Element e) { var p = mBron.Van(e); return p != null && mVergelijker.Vergelijk(mLees(p), mWaarde, mMarge); }
    }
    public class FilterDoubleRule : FilterNumericValueRule { public FilterDoubleRule(ParameterValueProvider p, FilterNumericRuleEvaluator v, double w, double marge) : base(p, v, w, marge, x => x.AsDouble()) { } }
    public class FilterIntegerRule : FilterNumericValueRule { public FilterIntegerRule(ParameterValueProvider p, FilterNumericRuleEvaluator v, int w) : base(p, v, w, 0, x => x.AsInteger()) { } }
    public class FilterElementIdRule : FilterNumericValueRule { public FilterElementIdRule(ParameterValueProvider p, FilterNumericRuleEvaluator v, ElementId w) : base(p, v, w.Value, 0, x => x.AsElementId().Value) { } }

    public class ElementDesignOptionFilter : ElementFilter
    {
        public ElementDesignOptionFilter(ElementId optie) { }
        /// <summary>
        /// This stub rejects every element, unlike Revit, which passes elements that belong to the
        /// given design option.
        /// </summary>
        public override bool PassesFilter(Element e) => false;
    }
    public class ElementPhaseStatusFilter : ElementFilter
    {
        readonly ElementId mFase;
        readonly ElementOnPhaseStatus mStatus;
        public ElementPhaseStatusFilter(ElementId fase, ElementOnPhaseStatus status) { mFase = fase; mStatus = status; }
        public override bool PassesFilter(Element e) => (e.CreatedPhaseId == mFase ? ElementOnPhaseStatus.New : ElementOnPhaseStatus.Existing) == mStatus;
    }
    public class AreaTagFilter : ElementFilter { public override bool PassesFilter(Element e) => e is AreaTag; }
    public class AreaFilter : ElementFilter { public override bool PassesFilter(Element e) => e is Area; }

    public interface IDuplicateTypeNamesHandler
    {
        DuplicateTypeAction OnDuplicateTypeNamesFound(DuplicateTypeNamesHandlerArgs args);
    }
    public enum DuplicateTypeAction { Abort, UseDestinationTypes }
    public class DuplicateTypeNamesHandlerArgs
    {
    }
    public class CopyPasteOptions
    {
        IDuplicateTypeNamesHandler mVerwerker;
        public void SetDuplicateTypeNamesHandler(IDuplicateTypeNamesHandler h) => mVerwerker = h;
        internal IDuplicateTypeNamesHandler Verwerker => mVerwerker;
    }

    public enum ViewportRotation { None }
    public enum SheetDuplicateOption { DuplicateEmptySheet, DuplicateSheetWithViewsOnly, DuplicateSheetWithViewsAndDetailing, DuplicateSheetWithViewsAsDependent }
    public enum ShellLayerType { Exterior, Interior }
    public enum OpeningWrappingCondition { None, Exterior, Interior, Always }
    public enum FamilyHostingBehavior { None, Wall, Floor, Ceiling, Roof, Face }
    public enum LeaderEndCondition { Attached, Free }
    public enum DimensionShape { Linear, Angular, Radial, ArcLength, SpotElevation, SpotCoordinate, Diameter }
    public enum ParametersOrder { Ascending }
    public enum SectionType { None = -1, Header, Body }
    public enum ACADVersion { Default, R2013 }

    public class DimensionSegment
    {
        public double? Value { get; internal set; }
        public XYZ Origin { get; internal set; }
        public string Prefix { get; set; }
        public string Suffix { get; set; }
    }
    public class DimensionSegmentArray : System.Collections.IEnumerable
    {
        internal readonly List<DimensionSegment> mLijst = new List<DimensionSegment>();
        public int Size => mLijst.Count;
        public System.Collections.IEnumerator GetEnumerator() => mLijst.GetEnumerator();
    }
    public class OrdinateDimensionSetting { public ElementId OriginTickMarkId { get; set; } = ElementId.InvalidElementId; }
    public class FormattedText
    {
        public void SetAllCapsStatus(bool b) { }
        public FormattedText(string t) { Tekst = t; }
        internal string Tekst;
    }
    public class TextNoteOptions
    {
        public TextNoteOptions() { }
        public TextNoteOptions(ElementId type) { TypeId = type; }
        public ElementId TypeId { get; set; } = ElementId.InvalidElementId;
        public HorizontalTextAlignment HorizontalAlignment { get; set; }
        public double Rotation { get; set; }
    }

    public class PolyLine : GeometryObject
    {
        readonly IList<XYZ> mPunten;
        PolyLine(IList<XYZ> p) { mPunten = p; }
        public static PolyLine Create(IList<XYZ> p) => new PolyLine(p.ToList());
        public IList<XYZ> GetCoordinates() => mPunten.ToList();
    }

    public class ModelCurveArray : System.Collections.IEnumerable
    {
        internal readonly List<ModelCurve> mLijst = new List<ModelCurve>();
        public int Size => mLijst.Count;
        public ModelCurve get_Item(int i) => mLijst[i];
        public System.Collections.IEnumerator GetEnumerator() => mLijst.GetEnumerator();
    }
    public class VertexIndexPair { public int Top { get; set; } public int Bottom { get; set; } }
    public class VertexIndexPairArray : System.Collections.IEnumerable
    {
        public VertexIndexPair this[int i] => mLijst[i];
        internal readonly List<VertexIndexPair> mLijst = new List<VertexIndexPair>();
        public int Size => mLijst.Count;
        public System.Collections.IEnumerator GetEnumerator() => mLijst.GetEnumerator();
    }
    public class FamilySymbolProfile
    {
        public FamilySymbol Profile { get; set; }
        public double Angle { get; set; }
        public bool IsFlipped { get; set; }
        public double XOffset { get; set; }
        public double YOffset { get; set; }
    }

    public class TessellatedFace
    {
        public TessellatedFace(IList<XYZ> punten, ElementId materiaal) { Punten = punten.ToList(); Materiaal = materiaal; }
        internal readonly List<XYZ> Punten;
        internal readonly ElementId Materiaal;
    }
    public enum TessellatedShapeBuilderTarget { AnyGeometry, Solid, Mesh }
    public enum TessellatedShapeBuilderFallback { Mesh, Abort }
    public enum TessellatedShapeBuilderOutcome { Nothing, Mesh, SolidOrShell }
    public class TessellatedShapeBuilderResult
    {
        internal readonly List<GeometryObject> mObjecten = new List<GeometryObject>();
        public TessellatedShapeBuilderOutcome Outcome { get; internal set; }
        public IList<GeometryObject> GetGeometricalObjects() => mObjecten.ToList();
    }
    public class TessellatedShapeBuilder
    {
        readonly List<List<TessellatedFace>> mSets = new List<List<TessellatedFace>>();
        TessellatedShapeBuilderResult mResultaat;
        public TessellatedShapeBuilderTarget Target { get; set; }
        public TessellatedShapeBuilderFallback Fallback { get; set; }
        public ElementId GraphicsStyleId { get; set; } = ElementId.InvalidElementId;
        /// <summary>
        /// The closed flag is ignored in this stub, and so are the material of each face and
        /// GraphicsStyleId.
        /// </summary>
        public void OpenConnectedFaceSet(bool dicht) => mSets.Add(new List<TessellatedFace>());
        public void AddFace(TessellatedFace f) => mSets.Last().Add(f);
        public void CloseConnectedFaceSet() { }
        public void Build()
        {
            // Target and Fallback are ignored in this stub: any non-empty face set gives
            // SolidOrShell, even when the faces do not close. Revit can instead give a mesh, or
            // nothing under Abort.
            mResultaat = new TessellatedShapeBuilderResult { Outcome = mSets.Any(s => s.Count > 0) ? TessellatedShapeBuilderOutcome.SolidOrShell : TessellatedShapeBuilderOutcome.Nothing };
            foreach (var s in mSets.Where(x => x.Count > 0))
            {
                var v = new Solid();
                foreach (var f in s.Where(x => x.Punten.Count >= 3))
                    v.mVlakken.Add(new PlanarFace(CurveLoop.Create(f.Punten.Select((p, i) => (Curve)Line.CreateBound(p, f.Punten[(i + 1) % f.Punten.Count])).ToList())));
                mResultaat.mObjecten.Add(v);
            }
        }
        public TessellatedShapeBuilderResult GetBuildResult() => mResultaat ?? throw new Exceptions.InvalidOperationException("Build has not been called.");
        public void Clear() { mSets.Clear(); mResultaat = null; }
    }

    public class DirectShape : Element
    {
        public static DirectShape CreateElement(Document d, ElementId categorie) => d.Voegtoe(new DirectShape { Naam = "DirectShape", Category = d.Categorie((BuiltInCategory)categorie.Value) });
        List<GeometryObject> mVorm = new List<GeometryObject>();
        internal override GeometryElement Geometrie() => new GeometryElement(mVorm);
    }

    public enum SubfaceType { Top, Bottom, Side }
    public class SpatialElementBoundarySubface
    {
        public SubfaceType SubfaceType => SubfaceType.Side;
        public Face GetBoundingElementFace() => null;
    }
    public class SpatialElementGeometryResults
    {
        /// <summary>
        /// This stub returns an empty solid with no boundary faces, unlike Revit, which computes
        /// the geometry and boundary faces of the spatial element.
        /// </summary>
        public Solid GetGeometry() => new Solid();
        public IList<SpatialElementBoundarySubface> GetBoundaryFaceInfo(Face f) => new List<SpatialElementBoundarySubface>();
    }
    public class SpatialElementGeometryCalculator
    {
        public SpatialElementGeometryCalculator(Document d, SpatialElementBoundaryOptions o) { }
        public SpatialElementGeometryResults CalculateSpatialElementGeometry(SpatialElement e) => new SpatialElementGeometryResults();
    }

    public static class WallUtils
    {
        /// <summary>
        /// This stub does nothing here, unlike Revit, which stops the wall from joining at that
        /// end.
        /// </summary>
        public static void DisallowWallJoinAtEnd(Wall w, int einde) { }
    }

    public interface IPrintSetting { PrintParameters PrintParameters { get; } string Name { get; } }
    public class InSessionPrintSetting : IPrintSetting
    {
        public PrintParameters PrintParameters { get; } = new PrintParameters();
        public string Name => "<In-Session>";
    }
    public enum PageOrientationType { Portrait, Landscape }
    public enum PaperPlacementType { Center, Margins }
    public enum HiddenLineViewsType { VectorProcessing, RasterProcessing }
    public enum RasterQualityType { Low, Medium, High, Presentation }
    public enum ColorDepthType { BlackLine, GrayScale, Color }
    public enum MarginType { NoMargin }
    public enum ZoomType { FitToPage, Zoom }
    public enum PrintRange { Current, Visible, Select }
    public class PaperSize { public string Name { get; internal set; } }
    public class PaperSource { public string Name { get; internal set; } }
    public class PrintParameters
    {
        public PaperSize PaperSize { get; set; }
        public PaperSource PaperSource { get; set; }
        public PageOrientationType PageOrientation { get; set; }
        public PaperPlacementType PaperPlacement { get; set; }
        public HiddenLineViewsType HiddenLineViews { get; set; }
        public RasterQualityType RasterQuality { get; set; }
        public ColorDepthType ColorDepth { get; set; }
        public MarginType MarginType { get; set; }
        public ZoomType ZoomType { get; set; }
        public int Zoom { get; set; } = 100;
    }
    public class PrintSetup
    {
        public IPrintSetting CurrentPrintSetting { get; set; }
        public InSessionPrintSetting InSession { get; } = new InSessionPrintSetting();
        /// <summary>
        /// These print-setting calls change nothing and report false in this stub, where Revit
        /// saves, renames or deletes the setting and reports success.
        /// </summary>
        public bool SaveAs(string naam) => false;
        public bool Save() => false;
        public bool Rename(string naam) => false;
        public bool Delete() => false;
        internal PrintSetup() { CurrentPrintSetting = InSession; }
    }
    public class PrintManager
    {
        public PrintSetup PrintSetup { get; } = new PrintSetup();
        public string PrinterName { get; private set; } = "";
        public void SelectNewPrintDriver(string naam) => PrinterName = naam;
        public PrintRange PrintRange { get; set; }
        public bool PrintToFile { get; set; }
        public string PrintToFileName { get; set; }
        public PaperSizeSet PaperSizes { get; } = new PaperSizeSet();
        /// <summary>
        /// Nothing is printed in this stub and false is returned, unlike Revit, which sends the
        /// views to the selected printer.
        /// </summary>
        public bool SubmitPrint() => false;
        public bool SubmitPrint(View v) => false;
        public void Apply() { }
    }
    public class PaperSizeSet : System.Collections.IEnumerable
    {
        /// <summary>
        /// This stub always lists no paper sizes, unlike Revit, which lists those of the selected
        /// printer.
        /// </summary>
        public System.Collections.IEnumerator GetEnumerator() => new List<PaperSize>().GetEnumerator();
    }

    public class BaseExportOptions
    {
        // the stand-in's documents hold no named export setups
        public static IList<string> GetPredefinedSetupNames(Document d) => new List<string>();
    }

    public class DWGExportOptions : BaseExportOptions
    {
        public ExportColorMode Colors { get; set; }
        public SolidGeometry ExportOfSolids { get; set; }
        public string HatchPatternsFileName { get; set; } = "";
        public string LinetypesFileName { get; set; } = "";
        public string LayerMapping { get; set; } = "";
        public bool HideReferencePlane { get; set; }
        public bool HideScopeBox { get; set; }
        public bool HideUnreferenceViewTags { get; set; }
        public LineScaling LineScaling { get; set; }
        public PropOverrideMode PropOverrides { get; set; }
        public TextTreatment TextTreatment { get; set; }
        public ACADVersion FileVersion { get; set; }
        public bool MergedViews { get; set; }
        /// <summary>
        /// The name is ignored in this stub and fresh default options come back, unlike Revit,
        /// which reads the named export setup.
        /// </summary>
        public static DWGExportOptions GetPredefinedOptions(Document d, string naam) => new DWGExportOptions();
    }
    public enum ExportColorMode { IndexColors, TrueColorPerView }
    public enum SolidGeometry { Polymesh }
    public enum LineScaling { ViewScale, ModelSpace, PaperSpace }
    public enum PropOverrideMode { ByEntity, ByLayer }
    public enum TextTreatment { Exact }
    public enum ExportPaperFormat { Default }
    public class DWGImportOptions
    {
        public bool AutoCorrectAlmostVHLines { get; set; }
        public double CustomScale { get; set; }
        public bool OrientToView { get; set; }
        public XYZ ReferencePoint { get; set; }
        public bool VisibleLayersOnly { get; set; }
        public bool ThisViewOnly { get; set; }
        public ImportPlacement Placement { get; set; }
        public ImportUnit Unit { get; set; }
        public ImportColorMode ColorMode { get; set; }
    }
    public enum ImportPlacement { Origin, Centered, Shared, Site }
    public enum ImportUnit { Default, Meter, Millimeter, Foot }
    public enum ImportColorMode { Inverted }
    public class PDFExportOptions
    {
        public RasterQualityType RasterQuality { get; set; }
        public bool AlwaysUseRaster { get; set; }
        public ExportPaperFormat PaperFormat { get; set; }
        public PaperPlacementType PaperPlacement { get; set; }
        public int ZoomPercentage { get; set; } = 100;
        public ZoomType ZoomType { get; set; }
        public IList<TableCellCombinedParameterData> GetNamingRule() => new List<TableCellCombinedParameterData>();
        public string FileName { get; set; }
        public bool Combine { get; set; }
    }

    public class TransactWithCentralOptions { public void SetLockCallback(ICentralLockedCallback c) { } }
    public class SynchronizeWithCentralOptions
    {
        public string Comment { get; set; }
        public bool Compact { get; set; }
        public bool SaveLocalAfter { get; set; }
        public void SetRelinquishOptions(RelinquishOptions o) { }
    }
    public class ReloadLatestOptions { public bool IsValidObject => true; }
    public class RelinquishOptions
    {
        public RelinquishOptions(bool alles) { }
    }
    public interface ICentralLockedCallback
    {
        bool ShouldWaitForLockAvailability();
    }

    public class FailureDefinitionId
    {
        public Guid Guid { get; internal set; }
    }

    public class BrowserOrganization : Element
    {
        public BrowserOrganizationSortingOrder SortingOrder => BrowserOrganizationSortingOrder.Ascending;
        /// <summary>
        /// This stub never has folder items, unlike Revit, which returns the browser folders the
        /// element falls in.
        /// </summary>
        public IList<FolderItemInfo> GetFolderItems(ElementId id) => new List<FolderItemInfo>();
        public static BrowserOrganization GetCurrentBrowserOrganizationForSchedules(Document d) => new BrowserOrganization();
        public ElementId SortingParameterId => new ElementId(BuiltInParameter.VIEW_NAME);
        public static BrowserOrganization GetCurrentBrowserOrganizationForViews(Document d) => new BrowserOrganization();
        public static BrowserOrganization GetCurrentBrowserOrganizationForSheets(Document d) => new BrowserOrganization();
    }

    public enum BrowserOrganizationSortingOrder { Ascending }
    public class FolderItemInfo
    {
        public FolderItemInfo(ElementId parameter, string naam) { ElementId = parameter; Name = naam; }
        public ElementId ElementId { get; }
        public string Name { get; }
    }
    public class TableCellCombinedParameterData
    {
        public string Prefix { get; set; } = "";
        public string Suffix { get; set; } = "";
        public string SampleValue { get; set; } = "";
    }
    public class SchedulableField
    {
        public ElementId ParameterId { get; internal set; } = ElementId.InvalidElementId;
        public string GetName(Document d) => d.GetElement(ParameterId)?.Name ?? "";
    }
    public class SaveOptions { public bool Compact { get; set; } }
    public class ModelText : GenericForm { }
    public class CeilingAndFloor : HostObject { }

    public class ScheduleDefinition
    {
        /// <summary>
        /// This stub never offers schedulable fields, unlike Revit, which lists the fields the
        /// schedule can show.
        /// </summary>
        public IList<SchedulableField> GetSchedulableFields() => new List<SchedulableField>();
    }
    public class TableSectionData
    {
        /// <summary>
        /// In this stub a row is never inserted and the row count stays 0, unlike Revit's table
        /// sections.
        /// </summary>
        public void InsertRow(int i) { }
        public int NumberOfRows => 0;
    }
    public class TableData
    {
        public TableSectionData GetSectionData(SectionType t) => new TableSectionData();
    }

    public static class HostObjectUtils
    {
        public static IList<Reference> GetSideFaces(HostObject h, ShellLayerType zijde)
        {
            var o = (h as Wall)?.Orientation ?? XYZ.BasisY;
            return h.get_Geometry(new Options()).OfType<Solid>().SelectMany(s => s.mVlakken)
                .Where(f => f.FaceNormal.DotProduct(o) * (zijde == ShellLayerType.Exterior ? 1 : -1) > 0.999)
                .Select(f => new Reference(h) { Vlak = f }).ToList();
        }
        public static IList<Reference> GetTopFaces(HostObject h) => Vlakken(h, 1);
        public static IList<Reference> GetBottomFaces(HostObject h) => Vlakken(h, -1);
        static IList<Reference> Vlakken(HostObject h, int zijde) =>
            h.get_Geometry(new Options()).OfType<Solid>().SelectMany(s => s.mVlakken).Where(f => f.FaceNormal.Z * zijde > 0.001).Select(f => new Reference(h) { Vlak = f }).ToList();
    }

    public enum BooleanOperationsType { Union, Difference, Intersect }

    /// <summary>Plain: a union takes the faces of the second solid into the first; difference and intersection leave it as it was.</summary>
    public static class BooleanOperationsUtils
    {
        public static void ExecuteBooleanOperationModifyingOriginalSolid(Solid origineel, Solid ander, BooleanOperationsType soort)
        {
            if (soort == BooleanOperationsType.Union) origineel.mVlakken.AddRange(ander.mVlakken);
        }
    }

    /// <summary>Plain: the cuts are remembered per element; the geometry stays.</summary>
    public static class SolidSolidCutUtils
    {
        internal static readonly List<Tuple<ElementId, ElementId>> Sneden = new List<Tuple<ElementId, ElementId>>();
        public static void AddCutBetweenSolids(Document d, Element gesneden, Element snijder) => Sneden.Add(Tuple.Create(gesneden.Id, snijder.Id));
    }

    public static class InstanceVoidCutUtils
    {
        public static void AddInstanceVoidCut(Document d, Element gesneden, Element snijder) => SolidSolidCutUtils.AddCutBetweenSolids(d, gesneden, snijder);
    }

    public static class PartUtils
    {
        /// <summary>
        /// Both include flags are ignored in this stub, so only parts whose owner is the source
        /// element are returned.
        /// </summary>
        public static IList<ElementId> GetAssociatedParts(Document d, ElementId bron, bool inclGedeeld, bool inclAfgeleid) =>
            d.Elementen.OfType<Part>().Where(p => p.Eigenaar == bron).Select(p => p.Id).ToList();
    }

    public static class LabelUtils
    {
        // a category's name here is its built-in name without "OST_"
        public static string GetLabelFor(BuiltInCategory c) => c.ToString().Replace("OST_", "");
    }

    public static class BuiltInFailures
    {
        public static class JoinElementsFailures
        {
            public static FailureDefinitionId CannotJoinElementsWarn { get; } = new FailureDefinitionId { Guid = new Guid("4a4b1e4c-1f0e-4c39-a4c6-6b6f2d2d9a01") };
            public static FailureDefinitionId JoiningDisjointWarn { get; } = new FailureDefinitionId { Guid = new Guid("4a4b1e4c-1f0e-4c39-a4c6-6b6f2d2d9a02") };
        }
        public static class CopyPasteFailures { public static FailureDefinitionId CannotCopyDuplicates { get; } = new FailureDefinitionId { Guid = new Guid("4a4b1e4c-1f0e-4c39-a4c6-6b6f2d2d9a03") }; }
    }
}

namespace Autodesk.Revit.DB.Architecture
{
    public class RailingType : ElementType
    {
        public NonContinuousRailStructure RailStructure { get; } = new NonContinuousRailStructure();
    }
    public class NonContinuousRailStructure
    {
        /// <summary>
        /// In this stub the count is always 0 and removal does nothing, unlike Revit, which reports
        /// and removes the railing type's rails.
        /// </summary>
        public void RemoveNonContinuousRail(int i) { }
        public int GetNonContinuousRailCount() => 0;
    }
    public class StairsType : ElementType { }
    public class RoomTagFilter : ElementFilter { public override bool PassesFilter(Element e) => e is RoomTag; }
    public class RoomFilter : ElementFilter { public override bool PassesFilter(Element e) => e is Room; }
}

namespace Autodesk.Revit.DB.Electrical
{
    public enum ElectricalSystemType { UndefinedSystemType, Data, Telephone, Security, Controls, Communication }
}

namespace Autodesk.Revit.DB.Mechanical
{
    public enum DuctSystemType { UndefinedSystemType, SupplyAir }
}

namespace Autodesk.Revit.DB.Plumbing
{
    public enum PipeSystemType { UndefinedSystemType }
    public class PipeType : ElementType { }
    public class FlexPipeType : ElementType { }
}

namespace Autodesk.Revit.DB.IFC
{
    public static class ExporterIFCUtils
    {
        public static IList<IList<CurveLoop>> SortCurveLoops(IList<CurveLoop> lussen)
        {
            var buiten = lussen.Where(l => l.IsCounterclockwise(XYZ.BasisZ) || !l.HasPlane()).ToList();
            if (buiten.Count == 0) buiten = lussen.Take(1).ToList();
            var r = buiten.Select(l => (IList<CurveLoop>)new List<CurveLoop> { l }).ToList();
            // Every loop that is not an outer loop goes under the first outer loop in this stub.
            // Revit instead places each inner loop under the outer loop that encloses it.
            foreach (var g in lussen.Except(buiten)) r[0].Add(g);
            return r;
        }
    }
}

// Namespaces the add-ins bring in with using directives only.
namespace Autodesk.Revit.DB.Analysis { class Naamruimte { } }
namespace Autodesk.Revit.DB.Visual { class Naamruimte { } }
namespace Autodesk.Revit.DB.Lighting { class Naamruimte { } }
namespace Autodesk.Revit.DB.PointClouds { class Naamruimte { } }
namespace Autodesk.Revit.DB.Drawing { class Naamruimte { } }
namespace Autodesk.Revit.DB.Analytical { class Naamruimte { } }
namespace Autodesk.Revit.DB.Structure.StructuralSections { class Naamruimte { } }
namespace Autodesk.Revit.DB.Structure.StructConnections { class Naamruimte { } }
