// Stand-in for Revit's files: the stand-in writes a document as plain text (a family document with its
// category, family parameters and types with their values; a project with its levels, wall types and walls
// with their parameters) and reads it back; the format is at Opslag.Lees. Any other file (a real template or
// family) opens as an empty document, a family document for .rft/.rfa. Also the shared-parameter file (DefinitionFile, groups and definitions) as
// tab-separated text, and the extensible storage (schemas and entities) and document events.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Autodesk.Revit.ApplicationServices;

namespace Autodesk.Revit.DB
{
    static class Opslag
    {
        const string Kop = "#revit-standin";
        static readonly CultureInfo C = CultureInfo.InvariantCulture;

        static string Tekst(object w, Definition d) => w is ElementId id ? id.Value.ToString() : w is double g ? (d.ParameterType == ParameterType.Length ? g * 304.8 : g).ToString("R", C) : Convert.ToString(w, C);
        static object Waarde(string t, Definition d) => d.Opslag == StorageType.Double ? double.Parse(t, C) / (d.ParameterType == ParameterType.Length ? 304.8 : 1)
            : d.Opslag == StorageType.Integer ? int.Parse(t) : d.Opslag == StorageType.ElementId ? new ElementId(long.Parse(t)) : (object)t;
        static double Mm(string t) => double.Parse(t, C) / 304.8;
        static string Mm(double v) => (v * 304.8).ToString("0.###", C);
        static string Punt(XYZ p) => Mm(p.X) + "," + Mm(p.Y);

        internal static void Schrijf(Document d, string pad)
        {
            var r = new List<string> { Kop + (d.IsFamilyDocument ? " family" : " project") };
            if (d.IsFamilyDocument)
            {
                r.Add("categorie; " + (d.OwnerFamily?.FamilyCategory?.BuiltInCategory ?? BuiltInCategory.OST_GenericModel));
                foreach (FamilyParameter p in d.FamilyManager.Parameters)
                    r.Add(string.Join("; ", "parameter", p.Definition.Name, p.Definition.ParameterType, p.IsInstance ? 1 : 0, p.IsShared ? p.GUID.ToString() : ""));
                foreach (FamilyType t in d.FamilyManager.Types)
                    r.Add(string.Join("; ", new[] { "type", t.Name }.Concat(t.mWaarden.Where(w => w.Value != null).Select(w => w.Key.Definition.Name + "=" + Tekst(w.Value, w.Key.Definition)))));
            }
            else
                foreach (var e in d.Elementen)
                {
                    if (e is Level n) r.Add("niveau; " + n.Name + "; " + Mm(n.Elevation));
                    else if (e is HostObjAttributes t && t.GetCompoundStructure() != null) r.Add((t is RoofType ? "daktype; " : t is FloorType ? "vloertype; " : "wandtype; ") + t.Name + "; " + string.Join("; ", t.GetCompoundStructure().GetLayers().Select(l => Mm(l.Width) + " " + l.Function + " " + d.GetElement(l.MaterialId)?.Name)));
                    else if (e is Phase f) r.Add("fase; " + f.Name);
                    else if (e is Wall w && w.Location is LocationCurve c)
                        r.Add(string.Join("; ", new[] { "wand", d.GetElement(w.LevelId)?.Name, w.WallType?.Name, Punt(c.Curve.GetEndPoint(0)), Punt(c.Curve.GetEndPoint(1)), Mm(w.Hoogte) }
                            .Concat(w.mParameters.Where(p => p.Waarde != null && (p.Definition as InternalDefinition)?.BuiltInParameter != BuiltInParameter.WALL_USER_HEIGHT_PARAM && p.StorageType != StorageType.ElementId)
                            .Select(p => p.Definition.Name + "=" + Tekst(p.Waarde, p.Definition)))));
                    else r.Add("element; " + e.GetType().Name + "; " + e.Name);
                }
            File.WriteAllLines(pad, r);
        }

        /// <summary>
        /// Lines "soort; veld; ...", lengths in mm. A family: "categorie; OST_...", "parameter; NAAM; TYPE; INSTANTIE(0/1); [GUID]",
        /// "type; NAAM[; PARAMETER=WAARDE]...". A project: "niveau; NAAM; HOOGTE", "fase; NAAM" (in the phases' order),
        /// "wandtype|daktype|vloertype; NAAM; DIKTE[ FUNCTIE[ MATERIAAL]][; ...]" (a layer a field, exterior first; function Structure by default,
        /// the layers before and after the Structure layers the shells; a material is made when the name is new),
        /// "wand; NIVEAU; WANDTYPE; X1,Y1; X2,Y2; HOOGTE[; PARAMETER=WAARDE]...". Other lines are skipped.
        /// </summary>
        internal static Document Lees(Application app, string pad)
        {
            if (!File.Exists(pad)) throw new Exceptions.FileNotFoundException("The file does not exist: " + pad);
            var regels = File.ReadAllLines(pad);
            bool familie = regels.Length > 0 && regels[0].StartsWith(Kop) ? regels[0].EndsWith("family") : System.IO.Path.GetExtension(pad).ToLowerInvariant().StartsWith(".rf");
            var d = new Document(app, familie) { Title = System.IO.Path.GetFileNameWithoutExtension(pad), PathName = pad };
            var t = new Transaction(d, "Lezen");
            t.Start();
            if (familie) d.OwnerFamily = d.Voegtoe(new Family { Naam = d.Title, FamilyCategory = d.Categorie(BuiltInCategory.OST_GenericModel) });
            int nr = 0;
            foreach (var r in regels.Select(x => x.Split(';').Select(v => v.Trim()).ToArray()))
            {
                nr++;
                try
                {
                    if (r[0] == "categorie" && familie) d.OwnerFamily.FamilyCategory = d.Categorie((BuiltInCategory)Enum.Parse(typeof(BuiltInCategory), r[1]));
                    else if (r[0] == "parameter" && familie)
                    {
                        var type = (ParameterType)Enum.Parse(typeof(ParameterType), r[2]);
                        Definition def = r.Length > 4 && r[4].Length > 0 ? new ExternalDefinition(r[1], type, new Guid(r[4]), null) : Enum.TryParse(r[1], out BuiltInParameter b) ? new InternalDefinition(b, type) : new InternalDefinition(r[1], type);
                        d.FamilyManager.Voeg(new FamilyParameter(def, r[3] == "1"));
                    }
                    else if (r[0] == "type" && familie)
                    {
                        d.FamilyManager.NewType(r[1]);
                        foreach (var w in r.Skip(2).Select(x => x.Split('=')))
                        {
                            var p = d.FamilyManager.get_Parameter(w[0]) ?? throw new Exceptions.ArgumentException("Unknown family parameter " + w[0]);
                            d.FamilyManager.CurrentType.mWaarden[p] = Waarde(w[1], p.Definition);
                        }
                    }
                    else if (r[0] == "niveau") Level.Create(d, Mm(r[2])).Naam = r[1];
                    else if (r[0] == "fase") d.Voegtoe(new Phase { Naam = r[1] });
                    else if (r[0] == "wandtype" || r[0] == "daktype" || r[0] == "vloertype")
                    {
                        var lagen = r.Skip(2).Select(l => l.Split(new[] { ' ' }, 3)).Select(l => new CompoundStructureLayer(Mm(l[0]),
                            l.Length > 1 ? (MaterialFunctionAssignment)Enum.Parse(typeof(MaterialFunctionAssignment), l[1]) : MaterialFunctionAssignment.Structure,
                            l.Length < 3 ? ElementId.InvalidElementId : d.Elementen.OfType<Material>().FirstOrDefault(m => m.Name == l[2])?.Id ?? Material.Create(d, l[2]))).ToList();
                        var opbouw = CompoundStructure.CreateSimpleCompoundStructure(lagen);
                        int kern = lagen.FindIndex(l => l.Function == MaterialFunctionAssignment.Structure);
                        if (kern > 0) opbouw.SetNumberOfShellLayers(ShellLayerType.Exterior, kern);
                        if (kern >= 0) opbouw.SetNumberOfShellLayers(ShellLayerType.Interior, lagen.Count - 1 - lagen.FindLastIndex(l => l.Function == MaterialFunctionAssignment.Structure));
                        d.Voegtoe(r[0] == "daktype" ? new RoofType { Naam = r[1], Category = d.Categorie(BuiltInCategory.OST_Roofs) } : r[0] == "vloertype" ? new FloorType { Naam = r[1], Category = d.Categorie(BuiltInCategory.OST_Floors) } : (HostObjAttributes)new WallType { Naam = r[1], Category = d.Categorie(BuiltInCategory.OST_Walls) }).SetCompoundStructure(opbouw);
                    }
                    else if (r[0] == "wand")
                    {
                        var niveau = d.Elementen.OfType<Level>().FirstOrDefault(n => n.Name == r[1]) ?? throw new Exceptions.ArgumentException("Unknown level " + r[1]);
                        var type = d.Elementen.OfType<WallType>().FirstOrDefault(n => n.Name == r[2]) ?? throw new Exceptions.ArgumentException("Unknown wall type " + r[2]);
                        Func<string, XYZ> punt = s => { var c = s.Split(','); return new XYZ(Mm(c[0]), Mm(c[1]), niveau.Elevation); };
                        var w = Wall.Create(d, Line.CreateBound(punt(r[3]), punt(r[4])), type.Id, niveau.Id, Mm(r[5]), 0, false, false);
                        foreach (var pw in r.Skip(6).Select(x => x.Split('=')))
                        {
                            var p = w.LookupParameter(pw[0]) ?? throw new Exceptions.ArgumentException("Unknown wall parameter " + pw[0]);
                            p.Waarde = Waarde(pw[1], p.Definition);
                        }
                    }
                }
                catch (Exception e)
                {
                    throw new Exceptions.ArgumentException(pad + " line " + nr + ": " + e.Message);
                }
            }
            foreach (var n in d.Elementen.OfType<Level>().ToList()) ViewPlan.Create(d, ElementId.InvalidElementId, n.Id);
            if (familie) View.Maak<ViewPlan>(d, "Ref. Level", ViewType.FloorPlan, ElementId.InvalidElementId).SketchPlane = SketchPlane.Create(d, Plane.CreateByNormalAndOrigin(XYZ.BasisZ, XYZ.Zero));
            d.ActiveView = d.Elementen.OfType<View>().FirstOrDefault();
            if (!familie) d.Voegtoe(new ProjectInfo { Naam = d.Title, Category = d.Categorie(BuiltInCategory.OST_ProjectInformation) });
            t.Commit();
            d.IsModified = false;
            return d;
        }
    }

    public class ExternalDefinitionCreationOptions
    {
        public ExternalDefinitionCreationOptions(string naam, ParameterType type) { Name = naam; Type = type; }
        public ExternalDefinitionCreationOptions(string naam, ForgeTypeId type) : this(naam, SpecTypeId.Naar(type)) { }
        public string Name { get; set; }
        public ParameterType Type { get; set; }
        public Guid GUID { get; set; } = Guid.Empty;
        public string Description { get; set; } = "";
        public bool Visible { get; set; } = true;
        public bool UserModifiable { get; set; } = true;
    }

    public class DefinitionFile
    {
        internal DefinitionFile(string pad) { Filename = pad; Groups = new DefinitionGroups(this); }
        public string Filename { get; }
        public DefinitionGroups Groups { get; }

        internal static DefinitionFile Lees(string pad)
        {
            var f = new DefinitionFile(pad);
            var groepen = new Dictionary<string, DefinitionGroup>();
            // Only tab-separated rows that start with GROUP or PARAM are read. PARAM must have at
            // least seven columns: GUID, name, a ParameterType enum name, group number, visible
            // flag and description. Revit's shared parameter file also has *META and header rows
            // and a data-category column between type and group. A PARAM row whose group number
            // was not read earlier is skipped.
            foreach (var r in File.ReadAllLines(pad).Select(x => x.Split('\t')))
            {
                if (r[0] == "GROUP" && r.Length > 2) f.Groups.mLijst.Add(groepen[r[1]] = new DefinitionGroup(f, r[2]));
                else if (r[0] == "PARAM" && r.Length > 6 && groepen.TryGetValue(r[4], out var g))
                    g.Definitions.mLijst.Add(new ExternalDefinition(r[2], (ParameterType)Enum.Parse(typeof(ParameterType), r[3]), new Guid(r[1]), g) { Visible = r[5] == "1", Description = r[6] });
            }
            return f;
        }

        internal void Schrijf()
        {
            // The written file has only this comment line and the GROUP and PARAM rows, with no
            // *META row, no header rows and no data-category or user-modifiable column, unlike
            // Revit's shared parameter file. UserModifiable is therefore neither written nor read
            // back.
            var r = new List<string> { "# shared parameters (stand-in)" };
            for (int i = 0; i < Groups.mLijst.Count; i++) r.Add("GROUP\t" + (i + 1) + "\t" + Groups.mLijst[i].Name);
            for (int i = 0; i < Groups.mLijst.Count; i++)
                foreach (ExternalDefinition d in Groups.mLijst[i].Definitions.mLijst)
                    r.Add(string.Join("\t", "PARAM", d.GUID, d.Name, d.ParameterType, i + 1, d.Visible ? 1 : 0, d.Description));
            File.WriteAllLines(Filename, r);
        }
    }

    public class DefinitionGroups : IEnumerable<DefinitionGroup>
    {
        readonly DefinitionFile mBestand;
        internal readonly List<DefinitionGroup> mLijst = new List<DefinitionGroup>();
        internal DefinitionGroups(DefinitionFile f) { mBestand = f; }
        public DefinitionGroup this[string naam] => mLijst.FirstOrDefault(g => g.Name == naam);
        public int Size => mLijst.Count;
        public bool IsEmpty => mLijst.Count == 0;
        public DefinitionGroup Create(string naam)
        {
            if (this[naam] != null) throw new Exceptions.ArgumentException("The group already exists: " + naam);
            var g = new DefinitionGroup(mBestand, naam);
            mLijst.Add(g);
            mBestand.Schrijf();
            return g;
        }
        public IEnumerator<DefinitionGroup> GetEnumerator() => mLijst.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class DefinitionGroup
    {
        internal DefinitionGroup(DefinitionFile f, string naam) { Name = naam; Definitions = new Definitions(f, this); }
        public string Name { get; }
        public Definitions Definitions { get; }
    }

    public class Definitions : IEnumerable<Definition>
    {
        readonly DefinitionFile mBestand;
        readonly DefinitionGroup mGroep;
        internal readonly List<Definition> mLijst = new List<Definition>();
        internal Definitions(DefinitionFile f, DefinitionGroup g) { mBestand = f; mGroep = g; }
        public Definition this[string naam] => mLijst.FirstOrDefault(d => d.Name == naam);
        public int Size => mLijst.Count;
        public bool IsEmpty => mLijst.Count == 0;
        public bool Contains(Definition d) => mLijst.Contains(d);
        public Definition Create(ExternalDefinitionCreationOptions o)
        {
            if (this[o.Name] != null) throw new Exceptions.ArgumentException("The definition already exists: " + o.Name);
            var d = new ExternalDefinition(o.Name, o.Type, o.GUID == Guid.Empty ? Guid.NewGuid() : o.GUID, mGroep) { Description = o.Description, Visible = o.Visible, UserModifiable = o.UserModifiable };
            mLijst.Add(d);
            mBestand.Schrijf();
            return d;
        }
        public IEnumerator<Definition> GetEnumerator() => mLijst.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}

namespace Autodesk.Revit.DB.Events
{
    public class DocumentChangedEventArgs : EventArgs
    {
        readonly Document mDoc;
        readonly ICollection<ElementId> mToegevoegd;
        internal DocumentChangedEventArgs(Document d, ICollection<ElementId> toegevoegd) { mDoc = d; mToegevoegd = toegevoegd; }
        public Document GetDocument() => mDoc;
        public ICollection<ElementId> GetAddedElementIds() => mToegevoegd;
        /// <summary>
        /// Both lists are always new and empty in this stub, unlike Revit, which reports the ids of
        /// the elements a change modified and the names of the transactions that made it.
        /// </summary>
        public ICollection<ElementId> GetModifiedElementIds() => new List<ElementId>();
        public IList<string> GetTransactionNames() => new List<string>();
    }

    public class DocumentOpenedEventArgs : EventArgs
    {
        internal DocumentOpenedEventArgs(Document d) { Document = d; }
        public Document Document { get; }
    }
}

namespace Autodesk.Revit.DB.ExtensibleStorage
{
    public enum AccessLevel { Public, Application }

    public class Field
    {
        internal Field(string naam, Type t, Schema s) { FieldName = naam; ValueType = t; Schema = s; }
        public string FieldName { get; }
        public Type ValueType { get; }
        public Schema Schema { get; }
        public string Documentation { get; internal set; } = "";
    }

    public class FieldBuilder
    {
        internal readonly string Naam;
        internal readonly Type Type;
        internal string Uitleg = "";
        internal FieldBuilder(string naam, Type t) { Naam = naam; Type = t; }
        public FieldBuilder SetDocumentation(string s) { Uitleg = s; return this; }
    }

    public class SchemaBuilder
    {
        public FieldBuilder AddMapField(string naam, Type sleutel, Type waarde) { var f = new FieldBuilder(naam, typeof(IDictionary<,>).MakeGenericType(sleutel, waarde)); mVelden.Add(f); return f; }
        readonly Guid mGuid;
        readonly List<FieldBuilder> mVelden = new List<FieldBuilder>();
        string mNaam = "";
        public SchemaBuilder(Guid g) { mGuid = g; }
        public SchemaBuilder SetSchemaName(string n) { mNaam = n; return this; }
        /// <summary>
        /// These four setters ignore their argument and return the builder unchanged, unlike
        /// Revit's SchemaBuilder, which records the read and write access levels, the application
        /// GUID and the documentation on the schema it finishes.
        /// </summary>
        public SchemaBuilder SetReadAccessLevel(AccessLevel a) => this;
        public SchemaBuilder SetWriteAccessLevel(AccessLevel a) => this;
        public SchemaBuilder SetApplicationGUID(Guid g) => this;
        public SchemaBuilder SetDocumentation(string s) => this;
        public FieldBuilder AddSimpleField(string naam, Type t) { var f = new FieldBuilder(naam, t); mVelden.Add(f); return f; }
        public Schema Finish()
        {
            if (Schema.Lookup(mGuid) != null) throw new Exceptions.InvalidOperationException("A schema with this GUID already exists.");
            var s = new Schema(mGuid, mNaam);
            s.mVelden.AddRange(mVelden.Select(f => new Field(f.Naam, f.Type, s) { Documentation = f.Uitleg }));
            Schema.sSchemas.Add(s);
            return s;
        }
    }

    public class Schema
    {
        internal static readonly List<Schema> sSchemas = new List<Schema>();
        internal readonly List<Field> mVelden = new List<Field>();
        internal Schema(Guid g, string naam) { GUID = g; SchemaName = naam; }
        public Guid GUID { get; }
        public string SchemaName { get; }
        public static Schema Lookup(Guid g) => sSchemas.FirstOrDefault(s => s.GUID == g);
        public Field GetField(string naam) => mVelden.FirstOrDefault(f => f.FieldName == naam);
        public IList<Field> ListFields() => mVelden.ToList();
    }

    public class Entity
    {
        readonly Dictionary<string, object> mWaarden = new Dictionary<string, object>();
        public Entity() { }
        public Entity(Schema s) { Schema = s; }
        public Entity(Guid g) : this(Schema.Lookup(g)) { }
        public Schema Schema { get; }
        public bool IsValid() => Schema != null;
        public bool RecognizedField(Field f) => f != null && Schema?.GetField(f.FieldName) != null;
        Field Veld(string naam) => Schema?.GetField(naam) ?? throw new Exceptions.ArgumentException("The schema has no field " + naam);
        public void Set<T>(string naam, T w) => Set(Veld(naam), w);
        public void Set<T>(Field f, T w)
        {
            if (!f.ValueType.IsAssignableFrom(typeof(T))) throw new Exceptions.ArgumentException("The field " + f.FieldName + " holds " + f.ValueType.Name);
            mWaarden[f.FieldName] = w;
        }
        /// <summary>
        /// The overloads that take a unit drop it and pass the value through as it is, unlike
        /// Revit, which converts a value of a field that has a spec between the given unit and
        /// internal units.
        /// </summary>
        public void Set<T>(string naam, T w, ForgeTypeId eenheid) => Set(naam, w);
        public void Set<T>(Field f, T w, ForgeTypeId eenheid) => Set(f, w);
        public T Get<T>(Field f, ForgeTypeId eenheid) => Get<T>(f);
        public T Get<T>(string naam) => Get<T>(Veld(naam));
        public T Get<T>(Field f) => mWaarden.TryGetValue(f.FieldName, out var w) ? (T)w : default(T);
        public T Get<T>(string naam, ForgeTypeId eenheid) => Get<T>(naam);
    }
}

namespace Autodesk.Revit.Exceptions
{
    /// <summary>
    /// Every exception here derives from the System exception of the same name, so catching
    /// System.ArgumentException or System.InvalidOperationException also catches them. In Revit
    /// these classes derive from Autodesk.Revit.Exceptions.ApplicationException instead.
    /// </summary>
    public class ApplicationException : System.ApplicationException { public ApplicationException(string m) : base(m) { } }
    public class ArgumentException : System.ArgumentException { public ArgumentException(string m) : base(m) { } }
    public class ArgumentOutOfRangeException : System.ArgumentOutOfRangeException { public ArgumentOutOfRangeException(string p) : base(p) { } }
    public class ArgumentNullException : System.ArgumentNullException { public ArgumentNullException(string p) : base(p) { } }
    public class ArgumentsInconsistentException : ArgumentException { public ArgumentsInconsistentException(string m) : base(m) { } }
    public class InvalidOperationException : System.InvalidOperationException { public InvalidOperationException(string m) : base(m) { } }
    public class ModificationOutsideTransactionException : InvalidOperationException { public ModificationOutsideTransactionException(string m) : base(m) { } }
    public class OperationCanceledException : System.OperationCanceledException { public OperationCanceledException(string m) : base(m) { } }
    public class InternalException : ApplicationException { public InternalException(string m) : base(m) { } }
    public class FileNotFoundException : ApplicationException { public FileNotFoundException(string m) : base(m) { } }
}
