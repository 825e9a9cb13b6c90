// Stand-in for the DWG (and DXF) file of AutoCAD RealDWG: a drawing database as plain text. The first line is
// "RealDWG VERSION"; then "[Database]" with the ids of its tables, and per object "[#HANDLE TYPE]" followed by its
// data as "Property=value" lines. Values: numbers (invariant), texts, enumeration names, points and vectors "x,y[,z]",
// ids "#HANDLE", colours "bylayer", "byblock", "aci N" or "R,G,B", lists of such values separated by spaces. An object
// held in a property is written as "Property=TYPE" (empty: none) with its own lines under "Property.", a list of them
// as "Property=COUNT" with the objects under "Property.0", "Property.1", ... Reading starts from the default drawing, so a file may leave out the standard tables;
// an object that no table, block or dictionary holds is added to its place (an entity to the model space, a layer to
// the layer table, a material to the material dictionary) and gets the defaults of the database.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using AcException = Autodesk.AutoCAD.Runtime.Exception;

namespace Autodesk.AutoCAD
{
    static class Opslag
    {
        const string Kop = "RealDWG ";
        static readonly CultureInfo C = CultureInfo.InvariantCulture;
        static readonly Dictionary<string, Type> Typen = typeof(Opslag).Assembly.GetTypes().Where(t => !t.IsAbstract && t.Namespace != null)
            .GroupBy(t => t.Name).ToDictionary(g => g.Key, g => g.First());
        static readonly Type[] Scalair = { typeof(string), typeof(double), typeof(int), typeof(short), typeof(bool), typeof(Point2d), typeof(Point3d),
            typeof(Vector3d), typeof(Matrix3d), typeof(ObjectId), typeof(EntityColor), typeof(Colors.Color) };

        internal static string Getallen(params double[] g) => string.Join(",", g.Select(x => x.ToString("R", C)));
        static double[] Getallen(string s) => s.Split(',').Select(x => double.Parse(x, C)).ToArray();

        static bool IsScalair(Type t) => t.IsEnum || Scalair.Contains(t);

        static IEnumerable<PropertyInfo> Eigenschappen(Type type)
        {
            var niveaus = new List<Type>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType) niveaus.Insert(0, t);
            return niveaus.SelectMany(t => t.GetProperties(BindingFlags.DeclaredOnly | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
                .Where(p => p.GetIndexParameters().Length == 0 && p.GetSetMethod(true) != null && !p.IsDefined(typeof(NietOpslaan), true));
        }

        static Type Element(Type lijst) => lijst.GetInterfaces().Concat(new[] { lijst }).FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IList<>))?.GetGenericArguments()[0];

        static string Tekst(object w) => w is string s ? s.Replace("\n", "\\n") : w is double d ? d.ToString("R", C) : w is bool b ? (b ? "true" : "false") : Convert.ToString(w, C);

        static object Waarde(Type t, string s)
        {
            if (t == typeof(string)) return s.Replace("\\n", "\n");
            if (t.IsEnum) return Enum.Parse(t, s, true);
            if (t == typeof(Point2d)) { var g = Getallen(s); return new Point2d(g[0], g[1]); }
            if (t == typeof(Point3d)) { var g = Getallen(s); return new Point3d(g[0], g[1], g.Length > 2 ? g[2] : 0); }
            if (t == typeof(Vector3d)) { var g = Getallen(s); return new Vector3d(g[0], g[1], g[2]); }
            if (t == typeof(Matrix3d)) return new Matrix3d(Getallen(s));
            if (t == typeof(ObjectId)) return new ObjectId(long.Parse(s.TrimStart('#'), C));
            if (t == typeof(EntityColor)) return EntityColor.Parse(s);
            if (t == typeof(Colors.Color)) return Colors.Color.FromEntityColor(EntityColor.Parse(s));
            return Convert.ChangeType(s, t, C);
        }

        /// <summary>The data of an object as "Property" = value pairs.</summary>
        internal static Dictionary<string, string> Velden(object o)
        {
            var r = new Dictionary<string, string>();
            foreach (PropertyInfo p in Eigenschappen(o.GetType())) Schrijf(p.GetValue(o), p.PropertyType, p.Name, r);
            return r;
        }

        static void Schrijf(object w, Type t, string naam, Dictionary<string, string> r)
        {
            Type e = t == typeof(string) ? null : Element(t);
            if (w == null) { if (!IsScalair(t)) r[naam] = ""; }
            else if (IsScalair(t)) r[naam] = Tekst(w);
            else if (e != null && IsScalair(e)) r[naam] = string.Join(" ", ((IList)w).Cast<object>().Select(Tekst));
            else if (e != null)
            {
                r[naam] = ((IList)w).Count.ToString(C);
                for (int i = 0; i < ((IList)w).Count; i++) Schrijf(((IList)w)[i], e, naam + "." + i, r);
            }
            else
            {
                r[naam] = w.GetType().Name;
                foreach (var v in Velden(w)) r[naam + "." + v.Key] = v.Value;
            }
        }

        /// <summary>Sets the properties of o that the pairs name; the others keep their values.</summary>
        internal static void Zet(object o, Dictionary<string, string> velden, string voor = "")
        {
            foreach (PropertyInfo p in Eigenschappen(o.GetType()))
            {
                string naam = voor + p.Name;
                bool heeft = velden.TryGetValue(naam, out string s);
                Type e = p.PropertyType == typeof(string) ? null : Element(p.PropertyType);
                if (IsScalair(p.PropertyType)) { if (heeft) p.SetValue(o, Waarde(p.PropertyType, s)); }
                else if (e != null && IsScalair(e))
                {
                    if (!heeft) continue;
                    var l = (IList)Activator.CreateInstance(p.PropertyType);
                    foreach (string d in s.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)) l.Add(Waarde(e, d));
                    p.SetValue(o, l);
                }
                else if (e != null)
                {
                    if (!heeft && !velden.ContainsKey(naam + ".0")) continue;
                    var l = (IList)Activator.CreateInstance(p.PropertyType);
                    for (int i = 0; velden.ContainsKey(naam + "." + i); i++) l.Add(Object(velden, naam + "." + i));
                    p.SetValue(o, l);
                }
                else if (heeft) p.SetValue(o, s.Length == 0 ? null : Object(velden, naam));
            }
        }

        static object Object(Dictionary<string, string> velden, string naam)
        {
            if (!Typen.TryGetValue(velden[naam], out Type t)) throw new AcException(ErrorStatus.InvalidInput, "Unknown type " + velden[naam] + " of " + naam + ".");
            object o = Activator.CreateInstance(t, true);
            Zet(o, velden, naam + ".");
            return o;
        }

        /// <summary>
        /// Writes each object as plain text lines in the format that the file header describes;
        /// RealDWG's Database.SaveAs writes a binary DWG instead, and versie here only completes
        /// the first line.
        /// </summary>
        internal static void Schrijf(Database db, string pad, string versie)
        {
            var r = new List<string> { Kop + versie, "[Database]" };
            r.AddRange(Velden(db).Select(v => v.Key + "=" + v.Value));
            foreach (DBObject o in db.Objecten.Values)
            {
                r.Add("[" + o.ObjectId + " " + o.GetType().Name + "]");
                r.AddRange(Velden(o).Select(v => v.Key + "=" + v.Value));
            }
            File.WriteAllLines(pad, r);
        }

        internal static void Lees(Database db, string pad)
        {
            if (!File.Exists(pad)) throw new AcException(ErrorStatus.FileNotFound, "The file does not exist: " + pad);
            string[] regels = File.ReadAllLines(pad);
            // Any file without the text header is rejected with NotADrawing, a binary DWG among
            // them, which RealDWG itself would read.
            if (regels.Length == 0 || !regels[0].StartsWith(Kop)) throw new AcException(ErrorStatus.NotADrawing, pad + " is not a drawing.");
            db.MaakStandaard();
            object huidig = null;
            var velden = new Dictionary<string, string>();
            long handle = 0;
            Action klaar = () =>
            {
                if (huidig == null) return;
                Zet(huidig, velden);
                if (huidig is DBObject o) db.Voegtoe(o, handle);
                velden.Clear();
            };
            for (int nr = 1; nr < regels.Length; nr++)
            {
                string regel = regels[nr].Trim();
                try
                {
                    if (regel.Length == 0) continue;
                    if (regel.StartsWith("["))
                    {
                        klaar();
                        string[] kop = regel.Trim('[', ']').Split(' ');
                        if (kop[0] == "Database") { huidig = db; continue; }
                        handle = long.Parse(kop[0].TrimStart('#'), C);
                        if (handle <= 0 || kop.Length < 2 || !Typen.TryGetValue(kop[1], out Type t) || !typeof(DBObject).IsAssignableFrom(t)) throw new FormatException("not an object: " + regel);
                        huidig = Activator.CreateInstance(t, true);
                    }
                    else
                    {
                        int i = regel.IndexOf('=');
                        if (i <= 0 || huidig == null) throw new FormatException("not a property: " + regel);
                        velden[regel.Substring(0, i).Trim()] = regel.Substring(i + 1).Trim();
                    }
                }
                catch (System.Exception e) when (!(e is AcException))
                {
                    throw new AcException(ErrorStatus.InvalidInput, pad + " line " + (nr + 1) + ": " + e.Message);
                }
            }
            try { klaar(); }
            catch (System.Exception e) when (!(e is AcException)) { throw new AcException(ErrorStatus.InvalidInput, pad + ": " + e.Message); }
            Plaats(db);
        }

        /// <summary>Adds each object that nothing holds to its place and gives the entities the defaults of the database.</summary>
        static void Plaats(Database db)
        {
            var gehouden = new HashSet<ObjectId> { db.BlockTableId, db.LayerTableId, db.TextStyleTableId, db.DimStyleTableId, db.MaterialDictionaryId };
            foreach (DBObject o in db.Objecten.Values)
            {
                if (o is SymbolTable t) gehouden.UnionWith(t.Records);
                if (o is BlockTableRecord b) gehouden.UnionWith(b.Entiteiten);
                if (o is DBDictionary d) gehouden.UnionWith(d.Namen.Select(n => n.Id));
            }
            foreach (DBObject o in db.Objecten.Values.Where(o => !gehouden.Contains(o.ObjectId)).ToList())
            {
                if (o is Entity) db.Tabel<BlockTableRecord>(db.Tabel<BlockTable>(db.BlockTableId)[BlockTableRecord.ModelSpace]).Entiteiten.Add(o.ObjectId);
                else if (o is SymbolTableRecord)
                {
                    ObjectId tabel = o is LayerTableRecord ? db.LayerTableId : o is BlockTableRecord ? db.BlockTableId : o is TextStyleTableRecord ? db.TextStyleTableId : db.DimStyleTableId;
                    db.Tabel<SymbolTable>(tabel).Records.Add(o.ObjectId);
                }
                else if (o is Material m) db.Tabel<DBDictionary>(db.MaterialDictionaryId).Namen.Add(new DBDictionary.Invoer { Naam = m.Name, Id = m.ObjectId });
            }
            foreach (DBObject o in db.Objecten.Values) o.Standaarden(db);
        }
    }
}
