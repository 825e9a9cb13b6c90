// Stand-in for the Revit API's creation factories (Autodesk.Revit.Creation): new instances, curves, groups,
// rooms and bindings in a project, and extrusions, sweeps, blends, revolutions and annotations in a family
// document. An extrusion gets a real solid; the other forms keep their profiles.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;

namespace Autodesk.Revit.DB
{
    public class CombinableElement : Element { }
    public class CombinableElementArray : System.Collections.IEnumerable
    {
        public CombinableElement get_Item(int i) => mLijst[i];
        public bool IsEmpty => mLijst.Count == 0;
        readonly List<CombinableElement> mLijst = new List<CombinableElement>();
        public void Append(CombinableElement e) => mLijst.Add(e);
        public int Size => mLijst.Count;
        public System.Collections.IEnumerator GetEnumerator() => mLijst.GetEnumerator();
    }

    public class GenericForm : CombinableElement
    {
        internal readonly List<GeomCombination> Combinaties = new List<GeomCombination>();
        public GeomCombinationSet Combinations { get { var s = new GeomCombinationSet(); s.mLijst.AddRange(Combinaties); return s; } }
        public Category Subcategory { get; set; }
        bool mMassief = true, mZichtbaar = true;
        internal Solid Vorm;
        public bool IsSolid { get => mMassief; set => Zet(() => mMassief, v => mMassief = v, value); }
        public bool Visible { get => mZichtbaar; set => Zet(() => mZichtbaar, v => mZichtbaar = v, value); }
        public FamilyElementVisibility GetVisibility() => Zichtbaarheid ?? new FamilyElementVisibility(FamilyElementVisibilityType.Model);
        public void SetVisibility(FamilyElementVisibility v) => Zet(() => Zichtbaarheid, x => Zichtbaarheid = x, v);
        internal FamilyElementVisibility Zichtbaarheid;
        public SketchPlane SketchPlane { get; internal set; }
        internal override GeometryElement Geometrie() => Vorm == null || !mMassief ? null : new GeometryElement(new[] { Vorm });
    }

    public class Extrusion : GenericForm
    {
        public Sketch Sketch { get; internal set; }
        public double StartOffset { get; set; }
        public double EndOffset { get; set; }
    }
    public class Sweep : GenericForm
    {
        public FamilySymbolProfile ProfileSymbol { get; internal set; } = new FamilySymbolProfile();
        public Sketch PathSketch { get; internal set; }
        public Sketch ProfileSketch { get; internal set; }
        public Path3d Path3d { get; internal set; }
    }
    public class Blend : GenericForm
    {
        public Sketch TopSketch { get; internal set; } = new Sketch();
        public Sketch BottomSketch { get; internal set; } = new Sketch();
        public double TopOffset { get; set; }
        public double BottomOffset { get; set; }
        /// <summary>
        /// Always returns an empty array, whereas Revit returns the pairs of top and bottom
        /// vertices that the blend connects.
        /// </summary>
        public VertexIndexPairArray GetVertexConnectionMap() => new VertexIndexPairArray();
    }
    public class Revolution : GenericForm
    {
        public Sketch Sketch { get; internal set; } = new Sketch();
        public ModelCurve Axis { get; internal set; }
        public double StartAngle { get; set; }
        public double EndAngle { get; set; }
    }
    public class GeomCombination : CombinableElement
    {
        public CombinableElementArray AllMembers { get; internal set; } = new CombinableElementArray();
    }
    public class FreeFormElement : GenericForm
    {
        public static FreeFormElement Create(Document d, Solid s) => d.Voegtoe(new FreeFormElement { Vorm = s, Naam = "FreeForm", Category = d.OwnerFamily?.FamilyCategory });
    }

    public class Path3d
    {
        internal CurveArray Lus = new CurveArray();
        public CurveArray get_CurveLoop(int i) => Lus;
    }
    public class GeomCombinationSet : System.Collections.IEnumerable
    {
        internal readonly List<GeomCombination> mLijst = new List<GeomCombination>();
        public int Size => mLijst.Count;
        public bool IsEmpty => mLijst.Count == 0;
        public System.Collections.IEnumerator GetEnumerator() => mLijst.GetEnumerator();
    }
    public class SweepProfile
    {
        internal IList<CurveLoop> Lussen;
    }
    public enum ProfilePlaneLocation { Start, Middle, End }

    public enum FamilyElementVisibilityType { Model, ViewSpecific }
    public class FamilyElementVisibility
    {
        public bool IsShownInPlanRCPCut { get; set; } = true;
        public FamilyElementVisibility(FamilyElementVisibilityType t) { VisibilityType = t; }
        public FamilyElementVisibilityType VisibilityType { get; }
        public bool IsShownInCoarse { get; set; } = true;
        public bool IsShownInMedium { get; set; } = true;
        public bool IsShownInFine { get; set; } = true;
        public bool IsShownInTopBottom { get; set; } = true;
        public bool IsShownInFrontBack { get; set; } = true;
        public bool IsShownInLeftRight { get; set; } = true;
    }

    public abstract class Binding { internal CategorySet Categorieen; public CategorySet Categories => Categorieen; }
    public class ElementBinding : Binding { }
    public class InstanceBinding : ElementBinding { }
    public class TypeBinding : ElementBinding { }

    public class BindingMap : System.Collections.IEnumerable
    {
        readonly Document mDoc;
        readonly List<KeyValuePair<Definition, Binding>> mLijst = new List<KeyValuePair<Definition, Binding>>();
        internal BindingMap(Document d) { mDoc = d; }
        public int Size => mLijst.Count;
        public bool IsEmpty => mLijst.Count == 0;
        public bool Contains(Definition d) => mLijst.Any(p => p.Key.Name == d.Name);
        public Binding get_Item(Definition d) => mLijst.FirstOrDefault(p => p.Key.Name == d.Name).Value;
        /// <summary>
        /// The parameter group argument is ignored here, while Revit files the bound parameter
        /// under the given group.
        /// </summary>
        public bool Insert(Definition d, Binding b, BuiltInParameterGroup g) => Insert(d, b);
        public bool Insert(Definition d, Binding b, ForgeTypeId g) => Insert(d, b);
        public bool Insert(Definition d, Binding b)
        {
            if (Contains(d)) return false;
            var paar = new KeyValuePair<Definition, Binding>(d, b);
            mDoc.Wijzig(() => mLijst.Add(paar), () => mLijst.Remove(paar));
            foreach (var e in mDoc.Elementen.ToList()) Pas(e);
            return true;
        }
        public bool ReInsert(Definition d, Binding b) { Remove(d); return Insert(d, b); }
        /// <summary>
        /// Parameters that Insert already added to elements stay on them here, whereas Revit takes
        /// the parameter off the elements when its binding is removed.
        /// </summary>
        public bool Remove(Definition d)
        {
            var paar = mLijst.FirstOrDefault(p => p.Key.Name == d.Name);
            if (paar.Key == null) return false;
            mDoc.Wijzig(() => mLijst.Remove(paar), () => mLijst.Add(paar));
            return true;
        }
        internal void Pas(Element e)
        {
            foreach (var p in mLijst)
                if (e.Category != null && p.Value.Categories.Cast<Category>().Any(c => c.Id == e.Category.Id) && (e is ElementType) == (p.Value is TypeBinding) && e.get_Parameter(p.Key) == null)
                {
                    var par = e.VoegParameterToe(p.Key, null);
                    mDoc.Wijzig(() => { }, () => e.mParameters.Remove(par));
                }
        }
        public DefinitionBindingMapIterator ForwardIterator() => new DefinitionBindingMapIterator(mLijst.ToList());
        public System.Collections.IEnumerator GetEnumerator() => mLijst.Select(p => p.Value).GetEnumerator();
    }

    public class DefinitionBindingMapIterator : System.Collections.IEnumerator
    {
        readonly List<KeyValuePair<Definition, Binding>> mLijst;
        int mPlek = -1;
        internal DefinitionBindingMapIterator(List<KeyValuePair<Definition, Binding>> l) { mLijst = l; }
        public Definition Key => mLijst[mPlek].Key;
        public object Current => mLijst[mPlek].Value;
        public bool MoveNext() => ++mPlek < mLijst.Count;
        public void Reset() => mPlek = -1;
    }

    public enum ControlShape { Arrow, NS, WE, Top, Bottom, Left, Right, BottomRight }
}

namespace Autodesk.Revit.Creation
{
    public class Application
    {
        public CurveArray NewCurveArray() => new CurveArray();
        public CurveArrArray NewCurveArrArray() => new CurveArrArray();
        public CategorySet NewCategorySet() => new CategorySet();
        public Options NewGeometryOptions() => new Options();
        public InstanceBinding NewInstanceBinding(CategorySet c) => new InstanceBinding { Categorieen = c };
        public TypeBinding NewTypeBinding(CategorySet c) => new TypeBinding { Categorieen = c };
        public SweepProfile NewCurveLoopsProfile(CurveArrArray profiel) => new SweepProfile { Lussen = profiel.Cast<CurveArray>().Select(a => CurveLoop.Create(a.mLijst)).ToList() };
    }

    public class ItemFactoryBase
    {
        protected readonly DB.Document mDoc;
        internal ItemFactoryBase(DB.Document d) { mDoc = d; }
        FamilyInstance Instantie(XYZ p, FamilySymbol s, Element gastheer, Level niveau, StructuralType t)
        {
            if (s == null) throw new Exceptions.ArgumentNullException("symbol");
            var f = mDoc.Voegtoe(new FamilyInstance { Naam = s.Name, mTypeId = s.Id, Host = gastheer, LevelId = niveau?.Id ?? gastheer?.LevelId ?? ElementId.InvalidElementId, StructuralType = t, Category = s.Category, Location = new LocationPoint(p, 0) });
            foreach (FamilyParameter fp in s.Family?.Bron?.FamilyManager.Parameters ?? new FamilyParameterSet())
                if (fp.IsInstance) f.VoegParameterToe(fp.Definition, null);
            return f;
        }
        public FamilyInstance NewFamilyInstance(XYZ p, FamilySymbol s, StructuralType t) => Instantie(p, s, null, null, t);
        public FamilyInstance NewFamilyInstance(XYZ p, FamilySymbol s, Level niveau, StructuralType t) => Instantie(p, s, null, niveau, t);
        public FamilyInstance NewFamilyInstance(XYZ p, FamilySymbol s, Element gastheer, StructuralType t) => Instantie(p, s, gastheer, null, t);
        public FamilyInstance NewFamilyInstance(XYZ p, FamilySymbol s, Element gastheer, Level niveau, StructuralType t) => Instantie(p, s, gastheer, niveau, t);
        public FamilyInstance NewFamilyInstance(XYZ p, FamilySymbol s, XYZ richting, Element gastheer, StructuralType t) => Instantie(p, s, gastheer, null, t);
        public FamilyInstance NewFamilyInstance(XYZ p, FamilySymbol s, SketchPlane vlak, StructuralType t) => Instantie(p, s, null, null, t);
        /// <summary>
        /// Only the line's start point is used and OwnerViewId is left unset, unlike the
        /// XYZ-and-view overload below; Revit places the line-based instance along the whole line
        /// in the given view.
        /// </summary>
        public FamilyInstance NewFamilyInstance(Line l, FamilySymbol s, View v) => Instantie(l.GetEndPoint(0), s, null, null, StructuralType.NonStructural);
        public FamilyInstance NewFamilyInstance(XYZ p, FamilySymbol s, View v) { var f = Instantie(p, s, null, null, StructuralType.NonStructural); f.OwnerViewId = v.Id; return f; }
        /// <summary>
        /// Any curve that is not a Line becomes a ModelArc here, an ellipse or spline included,
        /// whereas Revit makes the model curve type that matches the curve.
        /// </summary>
        public ModelCurve NewModelCurve(Curve c, SketchPlane s) => c is Line ? CurveElement.Maak<ModelLine>(mDoc, c, s, BuiltInCategory.OST_Lines) : (ModelCurve)CurveElement.Maak<ModelArc>(mDoc, c, s, BuiltInCategory.OST_Lines);
        /// <summary>
        /// Always makes a DetailLine, even for an arc, where Revit makes a DetailArc.
        /// </summary>
        public DetailCurve NewDetailCurve(View v, Curve c) { var d = CurveElement.Maak<DetailLine>(mDoc, c, null, BuiltInCategory.OST_Lines); d.OwnerViewId = v.Id; return d; }
        public DetailCurveArray NewDetailCurveArray(View v, CurveArray c) { var a = new DetailCurveArray(); foreach (Curve k in c) a.Append(NewDetailCurve(v, k)); return a; }
        public Dimension NewDimension(View v, Line l, ReferenceArray r) => mDoc.Voegtoe(new Dimension { Curve = l, References = r, OwnerViewId = v.Id, Naam = "Dimension", Category = mDoc.Categorie(BuiltInCategory.OST_Dimensions) });
        public Dimension NewDimension(View v, Line l, ReferenceArray r, DimensionType t) { var d = NewDimension(v, l, r); d.mTypeId = t.Id; return d; }
        public Group NewGroup(ICollection<ElementId> ids)
        {
            var t = mDoc.Voegtoe(new GroupType { Naam = "Group " + (mDoc.Elementen.OfType<GroupType>().Count() + 1) });
            return mDoc.Voegtoe(new Group { Naam = t.Name, mTypeId = t.Id, mLeden = ids.ToList(), Category = mDoc.Categorie(BuiltInCategory.OST_IOSModelGroups) });
        }
        /// <summary>
        /// The placed group gets no member elements here, whereas Revit places copies of the
        /// members of the group type.
        /// </summary>
        public Group PlaceGroup(XYZ p, GroupType t) => mDoc.Voegtoe(new Group { Naam = t.Name, mTypeId = t.Id, Location = new LocationPoint(p, 0), Category = mDoc.Categorie(BuiltInCategory.OST_IOSModelGroups) });
    }

    public class DetailCurveArray : System.Collections.IEnumerable
    {
        readonly List<DetailCurve> mLijst = new List<DetailCurve>();
        public void Append(DetailCurve c) => mLijst.Add(c);
        public int Size => mLijst.Count;
        public System.Collections.IEnumerator GetEnumerator() => mLijst.GetEnumerator();
    }

    public class Document : ItemFactoryBase
    {
        internal Document(DB.Document d) : base(d) { }
        public CategorySet NewCategorySet() => new CategorySet();
        public InstanceBinding NewInstanceBinding(CategorySet c) => new InstanceBinding { Categorieen = c };
        public TypeBinding NewTypeBinding(CategorySet c) => new TypeBinding { Categorieen = c };
        public DB.Architecture.Room NewRoom(Level niveau, UV p)
        {
            var r = mDoc.Voegtoe(new DB.Architecture.Room { Naam = "Room", LevelId = niveau.Id, Location = new LocationPoint(new XYZ(p.U, p.V, niveau.Elevation), 0), Category = mDoc.Categorie(BuiltInCategory.OST_Rooms) });
            r.VoegParameterToe(new InternalDefinition(BuiltInParameter.ROOM_NUMBER, ParameterType.Text), (mDoc.Elementen.OfType<DB.Architecture.Room>().Count()).ToString());
            r.VoegParameterToe(new InternalDefinition(BuiltInParameter.ROOM_NAME, ParameterType.Text), "Room");
            return r;
        }
        public Area NewArea(ViewPlan v, UV p) => mDoc.Voegtoe(new Area { Naam = "Area", LevelId = v.LevelId, Location = new LocationPoint(new XYZ(p.U, p.V, 0), 0), Category = mDoc.Categorie(BuiltInCategory.OST_Areas) });
        public AreaBoundaryLine NewAreaBoundaryLine(SketchPlane s, Curve c, ViewPlan v) => CurveElement.Maak<AreaBoundaryLine>(mDoc, c, s, BuiltInCategory.OST_Lines);
        public ReferencePlane NewReferencePlane2(XYZ bel, XYZ vrij, XYZ derde, View v) => mDoc.Voegtoe(new ReferencePlane { mBel = bel, mVrij = vrij, mRichting = derde - bel, Naam = "Reference Plane" });
        /// <summary>
        /// The profile, reference plane and extents are ignored, so no roof shape is made, unlike
        /// Revit, which extrudes the profile between begin and einde.
        /// </summary>
        public ExtrusionRoof NewExtrusionRoof(CurveArray profiel, ReferencePlane vlak, Level niveau, RoofType t, double begin, double einde) =>
            mDoc.Voegtoe(new ExtrusionRoof { Naam = t.Name, mTypeId = t.Id, LevelId = niveau.Id, Category = mDoc.Categorie(BuiltInCategory.OST_Roofs) });
    }

    public class FamilyItemFactory : ItemFactoryBase
    {
        public ModelCurveArray NewModelCurveArray(CurveArray c, SketchPlane s) { var a = new ModelCurveArray(); foreach (Curve k in c) a.mLijst.Add(NewModelCurve(k, s)); return a; }
        internal FamilyItemFactory(DB.Document d) : base(d) { }
        T Vorm<T>(T v, bool massief, SketchPlane s) where T : GenericForm
        {
            v.IsSolid = massief;
            v.SketchPlane = s;
            v.Naam = typeof(T).Name;
            v.Category = mDoc.OwnerFamily?.FamilyCategory;
            return mDoc.Voegtoe(v);
        }
        static IList<CurveLoop> Lussen(CurveArrArray a) => a.Cast<CurveArray>().Select(c => CurveLoop.Create(c.mLijst)).ToList();
        public Extrusion NewExtrusion(bool massief, CurveArrArray profiel, SketchPlane s, double einde)
        {
            if (profiel.IsEmpty) throw new Exceptions.ArgumentException("The profile is empty.");
            var v = new Extrusion { Sketch = new Sketch { Profile = profiel, SketchPlane = s }, EndOffset = einde, Vorm = Solid.Extrusie(Lussen(profiel), s.GetPlane().Normal, einde) };
            return Vorm(v, massief, s);
        }
        static CurveArrArray Profiel(SweepProfile p) { var a = new CurveArrArray(); foreach (var l in p.Lussen) { var c = new CurveArray(); foreach (var k in l) c.Append(k); a.Append(c); } return a; }
        static CurveArrArray Profiel(CurveArray c) { var a = new CurveArrArray(); a.Append(c); return a; }
        /// <summary>
        /// Blends, revolutions and sweeps get no solid here, so their Geometrie is null, unlike
        /// Revit, which builds the form's solid.
        /// </summary>
        public Blend NewBlend(bool massief, CurveArray boven, CurveArray onder, SketchPlane s) => Vorm(new Blend { TopSketch = new Sketch { Profile = Profiel(boven) }, BottomSketch = new Sketch { Profile = Profiel(onder) } }, massief, s);
        /// <summary>
        /// The axis line is not kept, so Axis stays null, where Revit sets it to the model curve of
        /// the axis.
        /// </summary>
        public Revolution NewRevolution(bool massief, CurveArrArray profiel, SketchPlane s, Line as_, double begin, double einde) => Vorm(new Revolution { Sketch = new Sketch { Profile = profiel, SketchPlane = s }, StartAngle = begin, EndAngle = einde }, massief, s);
        /// <summary>
        /// The profile index and profile plane location are ignored and Path3d stays unset, while
        /// Revit uses them to place the profile on the path.
        /// </summary>
        public Sweep NewSweep(bool massief, CurveArray pad, SketchPlane s, SweepProfile profiel, int index, ProfilePlaneLocation plaats) => Vorm(new Sweep { ProfileSketch = new Sketch { Profile = Profiel(profiel) }, PathSketch = new Sketch { Profile = Profiel(pad) } }, massief, s);
        public Dimension NewAlignment(View v, Reference a, Reference b) => mDoc.Voegtoe(new Dimension { Naam = "Alignment", OwnerViewId = v.Id, References = Paar(a, b) });
        static ReferenceArray Paar(Reference a, Reference b) { var r = new ReferenceArray(); r.Append(a); r.Append(b); return r; }
        public ElementId NewControl(ControlShape vorm, View v, XYZ p) => mDoc.Voegtoe(new Element { Naam = "Control " + vorm, OwnerViewId = v.Id, Location = new LocationPoint(p, 0) }).Id;
        public SymbolicCurve NewSymbolicCurve(Curve c, SketchPlane s) => CurveElement.Maak<SymbolicCurve>(mDoc, c, s, BuiltInCategory.OST_Lines);
    }
}
