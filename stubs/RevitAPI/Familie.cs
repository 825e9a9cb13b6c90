// Stand-in for the Revit API's families (Autodesk.Revit.DB): families, their types (symbols) and
// instances, and the family manager of a family document with its parameters and types. A family
// document saved by the stand-in (see Opslag) can be loaded into a project, its types becoming symbols.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class Family : Element
    {
        internal Document Bron;
        public Category FamilyCategory { get; set; }
        /// <summary>
        /// These values are fixed in this stub. In Revit, they depend on the family: in-place
        /// families give true for IsInPlace, and placement may be work-plane based, among others.
        /// </summary>
        public bool IsEditable => true;
        public bool IsInPlace => false;
        public FamilyPlacementType FamilyPlacementType => FamilyPlacementType.OneLevelBased;
        public override Category Category { get => FamilyCategory; internal set => FamilyCategory = value; }
        public ISet<ElementId> GetFamilySymbolIds() => new HashSet<ElementId>(Document.Elementen.OfType<FamilySymbol>().Where(s => s.Eigenaar == Id).Select(s => s.Id));
        public override string Name
        {
            get => Naam;
            set
            {
                if (Document.Elementen.OfType<Family>().Any(f => f != this && f.Naam == value)) throw new Exceptions.ArgumentException("The name is already in use.");
                base.Name = value;
            }
        }

        internal Document FamilieDocument(ApplicationServices.Application app)
        {
            var doc = new Document(app, true) { Title = Name };
            doc.OwnerFamily = new Family { Naam = Name, FamilyCategory = FamilyCategory == null ? null : doc.Categorie(FamilyCategory.BuiltInCategory) };
            var t = new Transaction(doc, "Familie openen");
            t.Start();
            doc.Voegtoe(doc.OwnerFamily);
            foreach (var p in Bron?.FamilyManager.Parameters.Cast<FamilyParameter>() ?? Enumerable.Empty<FamilyParameter>())
                doc.FamilyManager.Voeg(new FamilyParameter(p.Definition, p.IsInstance));
            foreach (var id in GetFamilySymbolIds())
            {
                var s = (FamilySymbol)Document.GetElement(id);
                var type = doc.FamilyManager.NewType(s.Name);
                foreach (var p in s.mParameters)
                {
                    var fp = doc.FamilyManager.get_Parameter(p.Definition.Name);
                    if (fp != null) type.mWaarden[fp] = p.Waarde;
                }
            }
            t.Commit();
            doc.IsModified = false;
            return doc;
        }
    }

    public enum FamilyPlacementType { Invalid, OneLevelBased, WorkPlaneBased }

    public class FamilySymbol : ElementType
    {
        bool mActief;
        public Family Family => Document.GetElement(Eigenaar) as Family;
        public override string FamilyName => Family?.Name ?? "";
        public bool IsActive => mActief;
        public void Activate() => Zet(() => mActief, v => mActief = v, true);
        public override string Name
        {
            get => Naam;
            set
            {
                if (Document != null && Document.Elementen.OfType<FamilySymbol>().Any(s => s != this && s.Eigenaar == Eigenaar && s.Naam == value)) throw new Exceptions.ArgumentException("The name is already in use.");
                base.Name = value;
            }
        }
        internal override GeometryElement Geometrie() { var g = Family?.Bron?.Elementen.Select(e => e.Geometrie()).Where(x => x != null).SelectMany(x => x).ToList(); return g?.Count > 0 ? new GeometryElement(g) : null; }
    }

    public class Instance : Element
    {
        public Transform GetTransform() => Location is LocationPoint p ? Transform.CreateRotationAtPoint(XYZ.BasisZ, p.Rotation, XYZ.Zero).Multiply(Transform.Identity) is Transform r ? Verschuif(r, p.Point) : null : Transform.Identity;
        static Transform Verschuif(Transform r, XYZ p) { r.Origin = p; return r; }
    }

    public class FamilyInstance : Instance
    {
        public bool CanRotate => true;
        public bool rotate() { Location.Rotate(Line.CreateUnbound(((LocationPoint)Location).Point, XYZ.BasisZ), Math.PI); return true; }
        bool mGespiegeld, mOmgedraaid;
        public FamilySymbol Symbol { get => Document.GetElement(mTypeId) as FamilySymbol; set => ChangeTypeId(value.Id); }
        public Element Host { get; internal set; }
        /// <summary>
        /// This stub always gives null. Revit gives the parent instance of a nested shared
        /// component.
        /// </summary>
        public Element SuperComponent => null;
        public XYZ FacingOrientation => GetTransform().OfVector(mOmgedraaid ? -XYZ.BasisY : XYZ.BasisY);
        public XYZ HandOrientation => GetTransform().OfVector(mGespiegeld ? -XYZ.BasisX : XYZ.BasisX);
        public bool FacingFlipped => mOmgedraaid;
        public bool HandFlipped => mGespiegeld;
        public bool Mirrored => mGespiegeld != mOmgedraaid;
        /// <summary>
        /// This stub always gives true. In Revit, flipping is only possible where the family
        /// defines flip controls.
        /// </summary>
        public bool CanFlipFacing => true;
        public bool CanFlipHand => true;
        public bool flipFacing() { Zet(() => mOmgedraaid, v => mOmgedraaid = v, !mOmgedraaid); return true; }
        public bool flipHand() { Zet(() => mGespiegeld, v => mGespiegeld = v, !mGespiegeld); return true; }
        public Structure.StructuralType StructuralType { get; internal set; }
        public Architecture.Room Room => null;
        public override Parameter get_Parameter(BuiltInParameter b) => base.get_Parameter(b) ?? Symbol?.get_Parameter(b);
        internal override GeometryElement Geometrie()
        {
            var g = Symbol?.Family?.Bron?.Elementen.Select(e => e.Geometrie()).Where(x => x != null).SelectMany(x => x).ToList();
            if (g == null || g.Count == 0) return Location is LocationPoint p ? new GeometryElement(new[] { Line.CreateBound(p.Point, p.Point + XYZ.BasisZ) }) : null;
            return new GeometryElement(new[] { new GeometryInstance { mSymbool = new GeometryElement(g), Transform = GetTransform() } });
        }
    }

    /// <summary> A curtain panel; curtain grids do nothing here, so none is made. </summary>
    public class Panel : FamilyInstance
    {
        public void GetRefGridLines(ref ElementId u, ref ElementId v) { u = ElementId.InvalidElementId; v = ElementId.InvalidElementId; }
    }

    public class FamilyParameter
    {
        /// <summary>
        /// This stub always gives false. Revit gives true for parameters that cannot be edited and
        /// for reporting parameters.
        /// </summary>
        public bool IsReadOnly => false;
        public bool CanAssignFormula => StorageType != StorageType.ElementId || Definition.ParameterType == ParameterType.Material;
        internal FamilyParameter(Definition d, bool instantie) { Definition = d; IsInstance = instantie; }
        public Definition Definition { get; }
        public bool IsInstance { get; internal set; }
        public bool IsShared => Definition is ExternalDefinition;
        public Guid GUID => (Definition as ExternalDefinition)?.GUID ?? Guid.Empty;
        public StorageType StorageType => Definition.Opslag;
        public string Formula { get; internal set; }
        public bool IsDeterminedByFormula => !string.IsNullOrEmpty(Formula);
        public bool IsReporting => false;
        public bool UserModifiable => true;
        public ElementId Id => Definition.mId;
        public ParameterSet AssociatedParameters { get; } = new ParameterSet();
    }

    public class FamilyParameterSet : IEnumerable
    {
        internal readonly List<FamilyParameter> mLijst = new List<FamilyParameter>();
        public int Size => mLijst.Count;
        public bool IsEmpty => mLijst.Count == 0;
        public bool Contains(FamilyParameter p) => mLijst.Contains(p);
        public IEnumerator GetEnumerator() => mLijst.ToList().GetEnumerator();
    }

    public class FamilyType
    {
        internal readonly Dictionary<FamilyParameter, object> mWaarden = new Dictionary<FamilyParameter, object>();
        internal FamilyType(string naam) { Name = naam; }
        public string Name { get; internal set; }
        internal object Waarde(FamilyParameter p) => mWaarden.TryGetValue(p, out var w) ? w : null;
        public bool HasValue(FamilyParameter p) => mWaarden.ContainsKey(p);
        public double? AsDouble(FamilyParameter p) => Waarde(p) is double d ? d : (double?)null;
        public int? AsInteger(FamilyParameter p) => Waarde(p) is int i ? i : (int?)null;
        public string AsString(FamilyParameter p) => Waarde(p) as string;
        public ElementId AsElementId(FamilyParameter p) => Waarde(p) as ElementId;
        public string AsValueString(FamilyParameter p) => Convert.ToString(Waarde(p), System.Globalization.CultureInfo.InvariantCulture);
    }

    public class FamilyTypeSet : IEnumerable
    {
        internal readonly List<FamilyType> mLijst = new List<FamilyType>();
        public int Size => mLijst.Count;
        public bool IsEmpty => mLijst.Count == 0;
        public IEnumerator GetEnumerator() => mLijst.ToList().GetEnumerator();
        public FamilyTypeSetIterator ForwardIterator() => new FamilyTypeSetIterator(mLijst.ToList());
    }

    public class FamilyTypeSetIterator : IEnumerator
    {
        readonly IEnumerator mBron;
        internal FamilyTypeSetIterator(List<FamilyType> l) { mBron = l.GetEnumerator(); }
        public object Current => mBron.Current;
        public bool MoveNext() => mBron.MoveNext();
        public void Reset() => mBron.Reset();
    }

    public class FamilyManager
    {
        public FamilyParameter ReplaceParameter(FamilyParameter p, string naam, BuiltInParameterGroup groep, bool instantie)
        {
            RemoveParameter(p);
            return AddParameter(naam, groep, p.Definition.ParameterType, instantie);
        }
        public FamilyParameter ReplaceParameter(FamilyParameter p, ExternalDefinition d, BuiltInParameterGroup groep, bool instantie)
        {
            RemoveParameter(p);
            return AddParameter(d, groep, instantie);
        }
        public void SortParameters(ParametersOrder o) { var oud = mParameters.mLijst.ToList(); var n = o == ParametersOrder.Ascending ? oud.OrderBy(p => p.Definition.Name).ToList() : oud.OrderByDescending(p => p.Definition.Name).ToList(); mDoc.Wijzig(() => { mParameters.mLijst.Clear(); mParameters.mLijst.AddRange(n); }, () => { mParameters.mLijst.Clear(); mParameters.mLijst.AddRange(oud); }); }
        readonly Document mDoc;
        readonly FamilyParameterSet mParameters = new FamilyParameterSet();
        readonly FamilyTypeSet mTypen = new FamilyTypeSet();
        FamilyType mHuidig;
        internal FamilyManager(Document d) { mDoc = d; }
        public FamilyParameterSet Parameters => mParameters;
        public IList<FamilyParameter> GetParameters() => mParameters.mLijst.ToList();
        public FamilyTypeSet Types => mTypen;
        public FamilyType CurrentType
        {
            get => mHuidig;
            set { var oud = mHuidig; mDoc.Wijzig(() => mHuidig = value, () => mHuidig = oud); }
        }
        public FamilyParameter get_Parameter(string naam) => mParameters.mLijst.FirstOrDefault(p => p.Definition.Name == naam);
        public FamilyParameter get_Parameter(Guid g) => mParameters.mLijst.FirstOrDefault(p => p.GUID == g);
        public FamilyParameter get_Parameter(Definition d) => mParameters.mLijst.FirstOrDefault(p => p.Definition == d || p.Definition.Name == d.Name);
        public FamilyParameter get_Parameter(BuiltInParameter b) => mParameters.mLijst.FirstOrDefault(p => (p.Definition as InternalDefinition)?.BuiltInParameter == b);

        internal FamilyParameter Voeg(FamilyParameter p)
        {
            if (get_Parameter(p.Definition.Name) != null) throw new Exceptions.InvalidOperationException("A parameter with this name already exists: " + p.Definition.Name);
            mDoc.Wijzig(() => mParameters.mLijst.Add(p), () => mParameters.mLijst.Remove(p));
            return p;
        }
        public FamilyParameter AddParameter(string naam, BuiltInParameterGroup groep, ParameterType type, bool instantie) =>
            Voeg(new FamilyParameter(new InternalDefinition(naam, type) { ParameterGroup = groep }, instantie));
        public FamilyParameter AddParameter(string naam, ForgeTypeId groep, ForgeTypeId spec, bool instantie) =>
            AddParameter(naam, GroupTypeId.Naar(groep), SpecTypeId.Naar(spec), instantie);
        /// <summary>
        /// The parameter group is ignored in this stub and in the overload after it. Revit places
        /// the shared parameter in the given group.
        /// </summary>
        public FamilyParameter AddParameter(ExternalDefinition d, BuiltInParameterGroup groep, bool instantie) => Voeg(new FamilyParameter(d, instantie));
        public FamilyParameter AddParameter(ExternalDefinition d, ForgeTypeId groep, bool instantie) => Voeg(new FamilyParameter(d, instantie));
        /// <summary>
        /// The category is ignored in this stub, which makes a plain FamilyType parameter. In
        /// Revit, the category restricts which family types the parameter can hold.
        /// </summary>
        public FamilyParameter AddParameter(string naam, BuiltInParameterGroup groep, Category c, bool instantie) =>
            Voeg(new FamilyParameter(new InternalDefinition(naam, ParameterType.FamilyType) { ParameterGroup = groep }, instantie));
        public void RemoveParameter(FamilyParameter p)
        {
            var waarden = mTypen.mLijst.Where(t => t.mWaarden.ContainsKey(p)).ToDictionary(t => t, t => t.mWaarden[p]);
            mDoc.Wijzig(() => { mParameters.mLijst.Remove(p); foreach (var t in waarden.Keys) t.mWaarden.Remove(p); },
                () => { mParameters.mLijst.Add(p); foreach (var w in waarden) w.Key.mWaarden[p] = w.Value; });
        }
        public void RenameParameter(FamilyParameter p, string naam)
        {
            string oud = p.Definition.Name;
            if (naam != oud && get_Parameter(naam) != null) throw new Exceptions.ArgumentException("The name is already in use: " + naam);
            mDoc.Wijzig(() => p.Definition.Name = naam, () => p.Definition.Name = oud);
        }
        public FamilyType NewType(string naam)
        {
            if (mTypen.mLijst.Any(t => t.Name == naam)) throw new Exceptions.ArgumentException("A type with this name already exists: " + naam);
            var t = new FamilyType(naam);
            if (mHuidig != null) foreach (var w in mHuidig.mWaarden) t.mWaarden[w.Key] = w.Value;
            var oud = mHuidig;
            mDoc.Wijzig(() => { mTypen.mLijst.Add(t); mHuidig = t; }, () => { mTypen.mLijst.Remove(t); mHuidig = oud; });
            return t;
        }
        public void RenameCurrentType(string naam)
        {
            var t = Huidig();
            string oud = t.Name;
            mDoc.Wijzig(() => t.Name = naam, () => t.Name = oud);
        }
        public void DeleteCurrentType()
        {
            var t = Huidig();
            mDoc.Wijzig(() => { mTypen.mLijst.Remove(t); mHuidig = mTypen.mLijst.FirstOrDefault(); }, () => { mTypen.mLijst.Add(t); mHuidig = t; });
        }
        FamilyType Huidig() => mHuidig ?? throw new Exceptions.InvalidOperationException("The family has no current type.");
        void Zet(FamilyParameter p, object w)
        {
            var t = Huidig();
            bool had = t.mWaarden.TryGetValue(p, out var oud);
            mDoc.Wijzig(() => t.mWaarden[p] = w, () => { if (had) t.mWaarden[p] = oud; else t.mWaarden.Remove(p); });
        }
        public void Set(FamilyParameter p, double w) => Zet(p, w);
        public void Set(FamilyParameter p, int w) => Zet(p, w);
        public void Set(FamilyParameter p, string w) => Zet(p, w);
        public void Set(FamilyParameter p, ElementId w) => Zet(p, w);
        /// <summary>
        /// This stub always parses the text as a bare invariant-culture number in millimetres, so
        /// 300 becomes 300 / 304.8 ≈ 0.984 feet. Revit reads the text using the document's units
        /// and any unit symbol it contains.
        /// </summary>
        public void SetValueString(FamilyParameter p, string w) => Zet(p, double.Parse(w, System.Globalization.CultureInfo.InvariantCulture) / 304.8);
        public void MakeType(FamilyParameter p) => mDoc.Wijzig(() => p.IsInstance = false, () => p.IsInstance = true);
        public void MakeInstance(FamilyParameter p) => mDoc.Wijzig(() => p.IsInstance = true, () => p.IsInstance = false);
        public void SetFormula(FamilyParameter p, string formule) { string oud = p.Formula; mDoc.Wijzig(() => p.Formula = formule, () => p.Formula = oud); }
        public void AssociateElementParameterToFamilyParameter(Parameter ep, FamilyParameter fp)
        {
            if (fp == null) { foreach (FamilyParameter f in mParameters) if (f.AssociatedParameters.Contains(ep)) f.AssociatedParameters.Verwijder(ep); }
            else fp.AssociatedParameters.Insert(ep);
        }
        /// <summary>
        /// This stub always gives true. Revit gives false for groups that users cannot assign
        /// parameters to.
        /// </summary>
        public bool IsUserAssignableParameterGroup(BuiltInParameterGroup g) => true;
    }
}
