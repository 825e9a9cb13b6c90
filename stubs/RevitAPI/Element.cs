// Stand-in for the Revit API's element model (Autodesk.Revit.DB): elements with parameters, categories,
// locations and types, held by the in-memory Document. Each change to a name, parameter, type or location
// goes through the document's undo journal.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    /// <summary>
    /// Imitates the Revit element model in memory. Elements hold parameter lists,
    /// extensible-storage entities and a location. Setters for name, type, parameter values,
    /// location and entities pass both the new and the old value to the document, so each change
    /// can be undone. Definitions fix each parameter's storage kind, and the unit helpers convert
    /// between internal feet-based values and fixed metric display units.
    /// </summary>
    public class Element : IDisposable
    {
        internal Element Kloon(Document doel)
        {
            var k = (Element)MemberwiseClone();
            k.UniqueId = Guid.NewGuid().ToString();
            k.mParameters = mParameters.Select(p => new Parameter(k, p.Definition, p.Waarde)).ToList();
            k.mEntiteiten = new Dictionary<Guid, ExtensibleStorage.Entity>(mEntiteiten);
            k.Location = Location is LocationPoint p0 ? new LocationPoint(p0.Point, p0.Rotation) : Location is LocationCurve c0 ? new LocationCurve(c0.Curve) : (Location)null;
            if (doel != Document && Category != null) k.Category = doel.Categorie(Category.BuiltInCategory);
            return doel.Voegtoe(k);
        }
        public static ChangeType GetChangeTypeElementAddition() => new ChangeType();
        public GeometryObject GetGeometryObjectFromReference(Reference r) => r?.Vlak ?? (Geometrie()?.OfType<Solid>().SelectMany(s => s.mVlakken).FirstOrDefault(f => f.Reference == r)) ?? (GeometryObject)Geometrie()?.OfType<Solid>().SelectMany(s => s.mVlakken).FirstOrDefault();
        /// <summary>
        /// Always true here, whereas Revit reports whether the element actually has phase
        /// properties.
        /// </summary>
        public bool HasPhases() => true;
        internal List<Parameter> mParameters = new List<Parameter>();
        internal Dictionary<Guid, ExtensibleStorage.Entity> mEntiteiten = new Dictionary<Guid, ExtensibleStorage.Entity>();
        internal string Naam = "";
        internal ElementId Eigenaar = ElementId.InvalidElementId;
        internal ElementId mTypeId = ElementId.InvalidElementId;
        Location mLocatie;

        public ElementId Id { get; internal set; } = ElementId.InvalidElementId;
        public Document Document { get; internal set; }
        public string UniqueId { get; internal set; } = Guid.NewGuid().ToString();
        public bool IsValidObject => Document != null && Document.GetElement(Id) == this;
        public virtual string Name { get => Naam; set => Zet(() => Naam, v => Naam = v, value); }
        public virtual Category Category { get; internal set; }
        public ElementId LevelId { get; internal set; } = ElementId.InvalidElementId;
        public ElementId OwnerViewId { get; internal set; } = ElementId.InvalidElementId;
        public bool ViewSpecific => OwnerViewId != ElementId.InvalidElementId;
        /// <summary>
        /// Always invalid in this stub, even for an element in a group, whereas Revit gives the id
        /// of the group the element belongs to.
        /// </summary>
        public ElementId GroupId => ElementId.InvalidElementId;
        public ElementId CreatedPhaseId { get; set; } = ElementId.InvalidElementId;
        public ElementId DemolishedPhaseId { get; set; } = ElementId.InvalidElementId;
        /// <summary>
        /// Always null here, while Revit returns the element's design option when it has one.
        /// </summary>
        public DesignOption DesignOption => null;
        public bool Pinned { get; set; }
        public Location Location { get => mLocatie; internal set { mLocatie = value; if (value != null) value.Eigenaar = this; } }

        internal void Zet<T>(Func<T> lees, Action<T> schrijf, T nieuw)
        {
            T oud = lees();
            if (Document == null) { schrijf(nieuw); return; }
            Document.Wijzig(() => schrijf(nieuw), () => schrijf(oud));
        }

        internal Parameter VoegParameterToe(Definition d, object waarde)
        {
            var p = new Parameter(this, d, waarde);
            mParameters.Add(p);
            return p;
        }

        public ParameterSet Parameters { get { var s = new ParameterSet(); foreach (var p in mParameters) s.Insert(p); return s; } }
        public IList<Parameter> GetOrderedParameters() => mParameters.ToList();
        public virtual Parameter get_Parameter(BuiltInParameter b) => mParameters.FirstOrDefault(p => (p.Definition as InternalDefinition)?.BuiltInParameter == b);
        public Parameter get_Parameter(Guid g) => mParameters.FirstOrDefault(p => p.IsShared && p.GUID == g);
        public Parameter get_Parameter(Definition d) => mParameters.FirstOrDefault(p => p.Definition == d || p.Definition.Name == d.Name);
        public Parameter LookupParameter(string naam) => mParameters.FirstOrDefault(p => p.Definition.Name == naam);
        public IList<Parameter> GetParameters(string naam) => mParameters.Where(p => p.Definition.Name == naam).ToList();

        public ElementId GetTypeId() => mTypeId;
        public virtual void ChangeTypeId(ElementId id) => Zet(() => mTypeId, v => mTypeId = v, id);
        public virtual BoundingBoxXYZ get_BoundingBox(View v) => Geometrie()?.GetBoundingBox();
        public GeometryElement get_Geometry(Options o) => Geometrie();
        internal virtual GeometryElement Geometrie() => null;
        /// <summary>
        /// The paint flag is ignored. The stub lists materials referenced by ElementId parameters,
        /// while Revit returns painted materials when the flag is true.
        /// </summary>
        public ICollection<ElementId> GetMaterialIds(bool paint) => mParameters.Where(p => p.StorageType == StorageType.ElementId && Document.GetElement(p.AsElementId()) is Material).Select(p => p.AsElementId()).Distinct().ToList();
        public ICollection<ElementId> GetGeneratingElementIds(GeometryObject g) => new List<ElementId> { Id };

        public ExtensibleStorage.Entity GetEntity(ExtensibleStorage.Schema s) => mEntiteiten.TryGetValue(s.GUID, out var e) ? e : new ExtensibleStorage.Entity();
        public void SetEntity(ExtensibleStorage.Entity e)
        {
            mEntiteiten.TryGetValue(e.Schema.GUID, out var oud);
            Document.Wijzig(() => mEntiteiten[e.Schema.GUID] = e, () => { if (oud == null) mEntiteiten.Remove(e.Schema.GUID); else mEntiteiten[e.Schema.GUID] = oud; });
        }
        public bool DeleteEntity(ExtensibleStorage.Schema s)
        {
            if (!mEntiteiten.TryGetValue(s.GUID, out var oud)) return false;
            Document.Wijzig(() => mEntiteiten.Remove(s.GUID), () => mEntiteiten[s.GUID] = oud);
            return true;
        }
        public void Dispose() { }
        public override string ToString() => GetType().Name + " " + Name;
    }

    public class ElementType : Element
    {
        /// <summary>
        /// Returns a blank bitmap of the requested size, at least 1×1, instead of Revit's rendered
        /// preview.
        /// </summary>
        public System.Drawing.Bitmap GetPreviewImage(System.Drawing.Size s) => new System.Drawing.Bitmap(Math.Max(1, s.Width), Math.Max(1, s.Height));
        /// <summary>
        /// Derived from the class name with "Type" removed, so a WallType gives "Wall". Revit
        /// returns the name of the family the type belongs to.
        /// </summary>
        public virtual string FamilyName => GetType().Name.Replace("Type", "");
        /// <summary>
        /// No check for a name already in use, unlike Revit, which throws in that case.
        /// </summary>
        public ElementType Duplicate(string naam)
        {
            var kopie = (ElementType)MemberwiseClone();
            kopie.Naam = naam;
            kopie.ZetKopie();
            return Document.Voegtoe(kopie);
        }
        internal void ZetKopie()
        {
            var oud = mParameters.ToList();
            typeof(Element).GetField("mParameters", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(this, new List<Parameter>());
            foreach (var p in oud) VoegParameterToe(p.Definition, p.Waarde);
        }
    }

    public enum StorageType { None, Integer, Double, String, ElementId }

    public abstract class Definition
    {
        static long sTeller = 1;
        internal ElementId mId = new ElementId(sTeller++);
        public string Name { get; internal set; }
        public ParameterType ParameterType { get; internal set; } = ParameterType.Text;
        public BuiltInParameterGroup ParameterGroup { get; internal set; } = BuiltInParameterGroup.INVALID;
        public ForgeTypeId GetDataType() => SpecTypeId.Van(ParameterType);
        internal StorageType Opslag => ParameterType == ParameterType.Text || ParameterType == ParameterType.URL ? StorageType.String
            : ParameterType == ParameterType.Integer || ParameterType == ParameterType.YesNo ? StorageType.Integer
            : ParameterType == ParameterType.Material || ParameterType == ParameterType.FamilyType ? StorageType.ElementId : StorageType.Double;
    }

    public class InternalDefinition : Definition
    {
        internal InternalDefinition(BuiltInParameter b, ParameterType t) { BuiltInParameter = b; Name = b.ToString(); ParameterType = t; mId = new ElementId(b); }
        internal InternalDefinition(string naam, ParameterType t) { Name = naam; ParameterType = t; }
        public BuiltInParameter BuiltInParameter { get; } = BuiltInParameter.INVALID;
        public ElementId Id => mId;
        public bool Visible => true;
    }

    public class ExternalDefinition : Definition
    {
        internal ExternalDefinition(string naam, ParameterType t, Guid g, DefinitionGroup groep) { Name = naam; ParameterType = t; GUID = g; OwnerGroup = groep; }
        public Guid GUID { get; }
        public DefinitionGroup OwnerGroup { get; set; }
        public string Description { get; internal set; } = "";
        public bool Visible { get; internal set; } = true;
        public bool UserModifiable { get; internal set; } = true;
    }

    public class Parameter
    {
        /// <summary>
        /// Feet for lengths and an empty id otherwise, whereas Revit returns the unit the parameter
        /// is displayed in.
        /// </summary>
        public ForgeTypeId GetUnitTypeId() => Definition.ParameterType == ParameterType.Length ? UnitTypeId.Feet : new ForgeTypeId();
        internal object Waarde;
        internal Parameter(Element e, Definition d, object w) { Element = e; Definition = d; Waarde = w; }
        public Element Element { get; }
        public Definition Definition { get; }
        public ElementId Id => Definition.mId;
        public StorageType StorageType => Definition.Opslag;
        public bool IsShared => Definition is ExternalDefinition;
        public Guid GUID => (Definition as ExternalDefinition)?.GUID ?? throw new Exceptions.InvalidOperationException("Not a shared parameter.");
        public bool IsReadOnly { get; internal set; }
        public bool UserModifiable => !IsReadOnly;
        public bool HasValue => Waarde != null;
        public double AsDouble() => Waarde is double d ? d : Convert.ToDouble(Waarde ?? 0.0);
        public int AsInteger() => Waarde is int i ? i : Convert.ToInt32(Waarde ?? 0);
        public string AsString() => StorageType == StorageType.String ? (string)Waarde : null;
        public ElementId AsElementId() => Waarde as ElementId ?? ElementId.InvalidElementId;
        /// <summary>
        /// Uses fixed units rather than the project's unit settings. Lengths become whole
        /// millimetres (1 ft gives 305), areas and volumes m² and m³ with two decimals, angles
        /// degrees, and Yes/No values those words.
        /// </summary>
        public string AsValueString()
        {
            switch (StorageType)
            {
                case StorageType.Double:
                    double d = AsDouble();
                    if (Definition.ParameterType == ParameterType.Length) return Math.Round(d * 304.8).ToString(System.Globalization.CultureInfo.InvariantCulture);
                    if (Definition.ParameterType == ParameterType.Area) return (d * 0.09290304).ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) + " m²";
                    if (Definition.ParameterType == ParameterType.Volume) return (d * 0.028316846592).ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) + " m³";
                    if (Definition.ParameterType == ParameterType.Angle) return (d * 180 / Math.PI).ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) + "°";
                    return d.ToString(System.Globalization.CultureInfo.InvariantCulture);
                case StorageType.Integer: return Definition.ParameterType == ParameterType.YesNo ? (AsInteger() != 0 ? "Yes" : "No") : AsInteger().ToString();
                case StorageType.ElementId: return Element.Document?.GetElement(AsElementId())?.Name ?? "";
                default: return AsString();
            }
        }
        bool Zet(object w, StorageType soort)
        {
            if (IsReadOnly) throw new Exceptions.InvalidOperationException("The parameter is read-only.");
            if (soort != StorageType) return false;
            Element.Zet(() => Waarde, v => Waarde = v, w);
            return true;
        }
        public bool Set(double w) => Zet(w, StorageType.Double);
        public bool Set(int w) => Zet(w, StorageType.Integer);
        public bool Set(string w) => Zet(w, StorageType.String);
        public bool Set(ElementId w) => Zet(w, StorageType.ElementId);
        /// <summary>
        /// Only double-valued parameters are accepted here, and a length is always read as
        /// millimetres, so "3048 mm" stores 10 ft. Revit parses with the project units instead.
        /// </summary>
        public bool SetValueString(string s)
        {
            if (StorageType != StorageType.Double || !double.TryParse(s.Trim(' ', 'm', '²', '³', '°'), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double d)) return false;
            return Set(Definition.ParameterType == ParameterType.Length ? d / 304.8 : d);
        }
    }

    public class ParameterSet : IEnumerable
    {
        public void Clear() => mLijst.Clear();
        readonly List<Parameter> mLijst = new List<Parameter>();
        public int Size => mLijst.Count;
        public bool IsEmpty => mLijst.Count == 0;
        public bool Insert(Parameter p) { mLijst.Add(p); return true; }
        public bool Contains(Parameter p) => mLijst.Contains(p);
        internal void Verwijder(Parameter p) => mLijst.Remove(p);
        public IEnumerator GetEnumerator() => mLijst.GetEnumerator();
        public ParameterSetIterator ForwardIterator() => new ParameterSetIterator(mLijst);
    }

    public class ParameterSetIterator : IEnumerator
    {
        readonly IEnumerator mBron;
        internal ParameterSetIterator(List<Parameter> l) { mBron = l.GetEnumerator(); }
        public object Current => mBron.Current;
        public bool MoveNext() => mBron.MoveNext();
        public void Reset() => mBron.Reset();
    }

    public class ElementSet : IEnumerable
    {
        readonly List<Element> mLijst = new List<Element>();
        public int Size => mLijst.Count;
        public bool IsEmpty => mLijst.Count == 0;
        public bool Insert(Element e) { if (mLijst.Contains(e)) return false; mLijst.Add(e); return true; }
        public bool Contains(Element e) => mLijst.Contains(e);
        public void Clear() => mLijst.Clear();
        public IEnumerator GetEnumerator() => mLijst.GetEnumerator();
        public ElementSetIterator ForwardIterator() => new ElementSetIterator(mLijst);
    }

    public class ElementSetIterator : IEnumerator
    {
        readonly IEnumerator mBron;
        internal ElementSetIterator(List<Element> l) { mBron = l.GetEnumerator(); }
        public object Current => mBron.Current;
        public bool MoveNext() => mBron.MoveNext();
        public void Reset() => mBron.Reset();
    }

    public class Reference
    {
        public Reference(Element e) { ElementId = e.Id; }
        internal Reference(ElementId id, XYZ punt) { ElementId = id; GlobalPoint = punt; }
        public ElementId ElementId { get; }
        public XYZ GlobalPoint { get; }
        public UV UVPoint => null;
        internal Face Vlak;
    }

    public class ReferenceArray : IEnumerable
    {
        readonly List<Reference> mLijst = new List<Reference>();
        public void Append(Reference r) => mLijst.Add(r);
        public int Size => mLijst.Count;
        public bool IsEmpty => mLijst.Count == 0;
        public Reference get_Item(int i) => mLijst[i];
        public IEnumerator GetEnumerator() => mLijst.GetEnumerator();
    }

    public enum CategoryType { Invalid, Model, Annotation, Internal }

    public class Category
    {
        public void SetLineWeight(int d, GraphicsStyleType t) => mLijndikte[t] = d;
        public void SetLinePatternId(ElementId p, GraphicsStyleType t) => mPatroon[t] = p;
        readonly Dictionary<GraphicsStyleType, int> mLijndikte = new Dictionary<GraphicsStyleType, int>();
        readonly Dictionary<GraphicsStyleType, ElementId> mPatroon = new Dictionary<GraphicsStyleType, ElementId>();
        readonly Document mDoc;
        internal Category(Document d, BuiltInCategory c) { mDoc = d; BuiltInCategory = c; Id = new ElementId(c); Name = LabelUtils.GetLabelFor(c); }
        public ElementId Id { get; }
        public BuiltInCategory BuiltInCategory { get; }
        public string Name { get; internal set; }
        public Category Parent { get; internal set; }
        public CategoryNameMap SubCategories { get; } = new CategoryNameMap();
        public Material Material { get; set; }
        public Color LineColor { get; set; } = new Color(0, 0, 0);
        /// <summary>
        /// Only Model or Annotation, chosen from the category name, whereas Revit also reports
        /// other category types such as Internal.
        /// </summary>
        public CategoryType CategoryType => BuiltInCategory.ToString().EndsWith("Tags") || BuiltInCategory == BuiltInCategory.OST_TextNotes || BuiltInCategory == BuiltInCategory.OST_Dimensions ? CategoryType.Annotation : CategoryType.Model;
        public bool CanAddSubcategory => Parent == null;
        public static Category GetCategory(Document d, BuiltInCategory c) => d.Categorie(c);
        public static Category GetCategory(Document d, ElementId id) => d.Categorie((BuiltInCategory)id.Value);
        /// <summary>
        /// Always null here, while Revit returns the category's graphics style of the given type.
        /// </summary>
        public GraphicsStyle GetGraphicsStyle(GraphicsStyleType t) => null;
        public override string ToString() => Name;
    }

    public class CategoryNameMap : IEnumerable
    {
        readonly Dictionary<string, Category> mLijst = new Dictionary<string, Category>();
        public int Size => mLijst.Count;
        public bool IsEmpty => mLijst.Count == 0;
        public bool Contains(string naam) => mLijst.ContainsKey(naam);
        public Category get_Item(string naam) => mLijst.TryGetValue(naam, out var c) ? c : null;
        [System.Runtime.CompilerServices.IndexerName("Element")] public Category this[string naam] => get_Item(naam);
        internal void Insert(string naam, Category c) => mLijst[naam] = c;
        public IEnumerator GetEnumerator() => mLijst.Values.GetEnumerator();
    }

    public class Categories : IEnumerable
    {
        readonly Document mDoc;
        internal Categories(Document d) { mDoc = d; }
        public Category get_Item(BuiltInCategory c) => mDoc.Categorie(c);
        public Category get_Item(string naam) => Alle().FirstOrDefault(c => c.Name == naam);
        public bool Contains(string naam) => get_Item(naam) != null;
        [System.Runtime.CompilerServices.IndexerName("Element")] public Category this[string naam] => get_Item(naam);
        [System.Runtime.CompilerServices.IndexerName("Element")] public Category this[BuiltInCategory c] => get_Item(c);
        public int Size => Alle().Count();
        public bool IsEmpty => false;
        IEnumerable<Category> Alle() => Enum.GetValues(typeof(BuiltInCategory)).Cast<BuiltInCategory>().Where(c => c != BuiltInCategory.INVALID).Select(mDoc.Categorie);
        public Category NewSubcategory(Category ouder, string naam)
        {
            var c = new Category(mDoc, ouder.BuiltInCategory) { Name = naam, Parent = ouder };
            ouder.SubCategories.Insert(naam, c);
            return c;
        }
        public IEnumerator GetEnumerator() => Alle().GetEnumerator();
    }

    public class CategorySet : IEnumerable
    {
        readonly List<Category> mLijst = new List<Category>();
        public bool Insert(Category c) { if (mLijst.Contains(c)) return false; mLijst.Add(c); return true; }
        public bool Contains(Category c) => mLijst.Contains(c);
        public int Size => mLijst.Count;
        public bool IsEmpty => mLijst.Count == 0;
        public IEnumerator GetEnumerator() => mLijst.GetEnumerator();
    }

    public class Settings
    {
        internal Settings(Document d) { Categories = new Categories(d); }
        public Categories Categories { get; }
    }

    public abstract class Location
    {
        internal Element Eigenaar;
        public abstract bool Move(XYZ v);
        public abstract bool Rotate(Line as_, double hoek);
    }

    public class LocationPoint : Location
    {
        XYZ mPunt;
        double mRotatie;
        internal LocationPoint(XYZ p, double rotatie) { mPunt = p; mRotatie = rotatie; }
        public XYZ Point { get => mPunt; set => Eigenaar.Zet(() => mPunt, v => mPunt = v, value); }
        public double Rotation => mRotatie;
        public override bool Move(XYZ v) { Point = mPunt + v; return true; }
        public override bool Rotate(Line as_, double hoek)
        {
            var t = Transform.CreateRotationAtPoint(as_.Direction, hoek, as_.Origin);
            Point = t.OfPoint(mPunt);
            Eigenaar.Zet(() => mRotatie, v => mRotatie = v, mRotatie + hoek);
            return true;
        }
    }

    public class LocationCurve : Location
    {
        Curve mKromme;
        internal LocationCurve(Curve c) { mKromme = c; }
        public Curve Curve { get => mKromme; set => Eigenaar.Zet(() => mKromme, v => mKromme = v, value); }
        public override bool Move(XYZ v) { Curve = mKromme.CreateTransformed(Transform.CreateTranslation(v)); return true; }
        public override bool Rotate(Line as_, double hoek) { Curve = mKromme.CreateTransformed(Transform.CreateRotationAtPoint(as_.Direction, hoek, as_.Origin)); return true; }
    }


    public class ElementArray : IEnumerable
    {
        readonly List<Element> mLijst = new List<Element>();
        public int Size => mLijst.Count;
        public bool IsEmpty => mLijst.Count == 0;
        public void Append(Element e) => mLijst.Add(e);
        public Element get_Item(int i) => mLijst[i];
        public IEnumerator GetEnumerator() => mLijst.GetEnumerator();
    }

    public class ForgeTypeId : IEquatable<ForgeTypeId>
    {
        public ForgeTypeId() : this("") { }
        public ForgeTypeId(string id) { TypeId = id; }
        public string TypeId { get; }
        public bool Empty() => TypeId.Length == 0;
        public bool Equals(ForgeTypeId a) => !(a is null) && a.TypeId == TypeId;
        public override bool Equals(object o) => Equals(o as ForgeTypeId);
        public override int GetHashCode() => TypeId.GetHashCode();
        public static bool operator ==(ForgeTypeId a, ForgeTypeId b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(ForgeTypeId a, ForgeTypeId b) => !(a == b);
        public override string ToString() => TypeId;
    }

    public static class SpecTypeId
    {
        public static ForgeTypeId Length => Van(ParameterType.Length);
        public static ForgeTypeId Area => Van(ParameterType.Area);
        public static ForgeTypeId Volume => Van(ParameterType.Volume);
        public static ForgeTypeId Angle => Van(ParameterType.Angle);
        public static ForgeTypeId Number => Van(ParameterType.Number);
        public static ForgeTypeId Slope => Van(ParameterType.Slope);
        internal static ForgeTypeId Van(ParameterType t) => new ForgeTypeId("spec:" + t);
        internal static ParameterType Naar(ForgeTypeId f) => Enum.TryParse(f.TypeId.Replace("spec:", ""), out ParameterType t) ? t : ParameterType.Invalid;
        public static class String { public static ForgeTypeId Text => Van(ParameterType.Text); public static ForgeTypeId Url => Van(ParameterType.URL); }
        public static class Int { public static ForgeTypeId Integer => Van(ParameterType.Integer); }
        public static class Boolean { public static ForgeTypeId YesNo => Van(ParameterType.YesNo); }
        public static class Reference { public static ForgeTypeId Material => Van(ParameterType.Material); }
    }

    public static class UnitTypeId
    {
        public static ForgeTypeId Millimeters { get; } = new ForgeTypeId("unit:millimeters");
        public static ForgeTypeId Meters { get; } = new ForgeTypeId("unit:meters");
        public static ForgeTypeId Feet { get; } = new ForgeTypeId("unit:feet");
        public static ForgeTypeId SquareMeters { get; } = new ForgeTypeId("unit:squareMeters");
        public static ForgeTypeId CubicMeters { get; } = new ForgeTypeId("unit:cubicMeters");
        public static ForgeTypeId Degrees { get; } = new ForgeTypeId("unit:degrees");
        internal static double Factor(ForgeTypeId u) =>
            u == Millimeters ? 304.8 : u == Meters ? 0.3048 : u == SquareMeters ? 0.09290304 : u == CubicMeters ? 0.028316846592 : u == Degrees ? 180 / Math.PI : 1;
    }

    public static class UnitUtils
    {
        public static double ConvertToInternalUnits(double w, ForgeTypeId eenheid) => w / UnitTypeId.Factor(eenheid);
    }

    public class Units
    {
        /// <summary>
        /// Fixed metric units per spec, unlike Revit, whose Units follow the document's unit
        /// settings.
        /// </summary>
        public FormatOptions GetFormatOptions(ForgeTypeId spec) => new FormatOptions(spec == SpecTypeId.Length ? UnitTypeId.Millimeters : spec == SpecTypeId.Area ? UnitTypeId.SquareMeters : spec == SpecTypeId.Volume ? UnitTypeId.CubicMeters : spec == SpecTypeId.Angle ? UnitTypeId.Degrees : new ForgeTypeId());
    }
    public class FormatOptions
    {
        readonly ForgeTypeId mEenheid;
        public FormatOptions(ForgeTypeId eenheid) { mEenheid = eenheid; }
        public ForgeTypeId GetUnitTypeId() => mEenheid;
    }
}
