// Stand-in for AutoCAD RealDWG (Autodesk.AutoCAD.DatabaseServices, .Runtime): the host services, and an in-memory
// drawing database of objects by handle (symbol tables for blocks, layers, text and dimension styles, the material
// dictionary, entities), opened through transactions whose abort undoes the changes. A drawing is saved and read as
// plain text (the format is at Opslag); DXF is the same text. A CAD system is not rebuilt: no drawing, no real DWG.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;

namespace Autodesk.AutoCAD.Runtime
{
    public enum ErrorStatus { OK, FileNotFound, NotADrawing, InvalidInput, KeyNotFound, NotOpenForWrite, NotInDatabase, NoHost }

    public class Exception : System.Exception
    {
        public Exception(ErrorStatus status, string message) : base(message) { ErrorStatus = status; }
        public ErrorStatus ErrorStatus { get; }
    }

    public static class RuntimeSystem
    {
        /// <summary>Makes host the services that every database asks for (lcid: the language, not used).</summary>
        public static void Initialize(HostApplicationServices host, int lcid) => HostApplicationServices.Current = host;
    }
}

namespace Autodesk.AutoCAD.DatabaseServices
{
    using AcException = Autodesk.AutoCAD.Runtime.Exception;
    using Autodesk.AutoCAD.Runtime;

    public enum FindFileHint { Default, FontFile, CompiledShapeFile, TrueTypeFontFile, PatternFile, ArxApplication, FontMapFile, XRefDrawing }
    public enum DwgVersion { AC1009, AC1032 }
    public enum FileOpenMode { OpenForReadAndReadShare }
    public enum OpenMode { ForRead, ForWrite }

    /// <summary>The program's host services; a database can only be made while one is initialised.</summary>
    public abstract class HostApplicationServices : IDisposable
    {
        internal static HostApplicationServices Current { get; set; }
        public abstract string FindFile(string fileName, Database database, FindFileHint hint);
        public virtual string AlternateFontName => "txt.shx";
        public void Dispose() { Dispose(true); if (Current == this) Current = null; }
        protected virtual void Dispose(bool disposing) { }
    }

    public struct ObjectId
    {
        internal ObjectId(long handle) { Handle = handle; }
        internal long Handle { get; }
        public static ObjectId Null => default(ObjectId);
        internal bool IsNull => Handle == 0;
        public static bool operator ==(ObjectId a, ObjectId b) => a.Handle == b.Handle;
        public static bool operator !=(ObjectId a, ObjectId b) => a.Handle != b.Handle;
        public override bool Equals(object o) => o is ObjectId i && i.Handle == Handle;
        public override int GetHashCode() => Handle.GetHashCode();
        public override string ToString() => "#" + Handle;
    }

    public class ObjectIdCollection : List<ObjectId> { }
    public class DBObjectCollection : List<DBObject> { }

    public abstract class DBObject : IDisposable
    {
        internal Database Db;
        internal Transaction OpenIn;
        internal bool VoorSchrijven;
        [NietOpslaan] public ObjectId ObjectId { get; internal set; }
        public bool IsWriteEnabled => VoorSchrijven || Db == null;
        public void UpgradeOpen() { OpenIn?.Bewaar(this); VoorSchrijven = true; }
        public void Dispose() { }
        internal void MoetSchrijven() { if (!IsWriteEnabled) throw new AcException(ErrorStatus.NotOpenForWrite, GetType().Name + " " + ObjectId + " is not open for write."); }
        /// <summary>The defaults of the database for a property not set (layer 0, the Standard styles).</summary>
        internal virtual void Standaarden(Database db) { }
    }

    public class Database : IDisposable
    {
        internal readonly SortedDictionary<long, DBObject> Objecten = new SortedDictionary<long, DBObject>();
        long mVolgende = 1;

        /// <summary>buildDefaultDrawing: the model space, layer 0, the Standard text and dimension styles, an empty material dictionary.</summary>
        public Database(bool buildDefaultDrawing, bool noDocument)
        {
            if (HostApplicationServices.Current == null) throw new AcException(ErrorStatus.NoHost, "No host application services are initialised.");
            TransactionManager = new TransactionManager(this);
            if (buildDefaultDrawing) MaakStandaard();
        }

        public TransactionManager TransactionManager { get; }
        public ObjectId BlockTableId { get; private set; }
        public ObjectId LayerTableId { get; private set; }
        public ObjectId TextStyleTableId { get; private set; }
        public ObjectId DimStyleTableId { get; private set; }
        public ObjectId MaterialDictionaryId { get; private set; }

        internal void MaakStandaard()
        {
            Objecten.Clear();
            mVolgende = 1;
            BlockTableId = Voegtoe(new BlockTable());
            // Only the model space block is made; a RealDWG default drawing also has a paper space
            // block and further tables, such as linetypes.
            Tabel<BlockTable>(BlockTableId).Voeg(new BlockTableRecord { Name = BlockTableRecord.ModelSpace });
            LayerTableId = Voegtoe(new LayerTable());
            Tabel<LayerTable>(LayerTableId).Voeg(new LayerTableRecord { Name = "0" });
            TextStyleTableId = Voegtoe(new TextStyleTable());
            ObjectId tekst = Tabel<TextStyleTable>(TextStyleTableId).Voeg(new TextStyleTableRecord { Name = "Standard" });
            DimStyleTableId = Voegtoe(new DimStyleTable());
            Tabel<DimStyleTable>(DimStyleTableId).Voeg(new DimStyleTableRecord { Name = "Standard", Dimtxsty = tekst });
            MaterialDictionaryId = Voegtoe(new DBDictionary());
        }

        internal T Tabel<T>(ObjectId id) where T : DBObject => Objecten.TryGetValue(id.Handle, out DBObject o) ? o as T : null;

        internal ObjectId Voegtoe(DBObject o, long handle = 0)
        {
            if (handle == 0) handle = mVolgende;
            mVolgende = Math.Max(mVolgende, handle + 1);
            o.Db = this;
            o.ObjectId = new ObjectId(handle);
            Objecten[handle] = o;
            return o.ObjectId;
        }

        /// <summary>
        /// Writes the stub's plain text, not a binary DWG as RealDWG does; the version is passed on
        /// only as its name.
        /// </summary>
        public void SaveAs(string fileName, DwgVersion version) => Opslag.Schrijf(this, fileName, version.ToString());
        /// <summary>DXF is written as the same text; precision is the number of decimals that a reader of it should keep.</summary>
        public void DxfOut(string fileName, int precision, DwgVersion version) => Opslag.Schrijf(this, fileName, "DXF " + version);
        public void DxfIn(string fileName, string logFilename)
        {
            Opslag.Lees(this, fileName);
            File.WriteAllText(logFilename, "DXF in: " + fileName + Environment.NewLine + Objecten.Count + " objects read" + Environment.NewLine);
        }
        /// <summary>
        /// The open mode, code page conversion and password are ignored, and the file is read as
        /// the stub's text format; RealDWG uses the password for encrypted drawings.
        /// </summary>
        public void ReadDwgFile(string fileName, FileOpenMode mode, bool allowCPConversion, string password) => Opslag.Lees(this, fileName);
        public void Dispose() { }
    }

    public class TransactionManager
    {
        readonly Database mDb;
        internal TransactionManager(Database db) { mDb = db; }
        public Transaction StartTransaction() => new Transaction(mDb);
    }

    /// <summary>Objects opened for write are kept as they were; Abort (or Dispose without Commit) puts them back and removes the objects added.</summary>
    public class Transaction : IDisposable
    {
        readonly Database mDb;
        readonly Dictionary<DBObject, Dictionary<string, string>> mVoor = new Dictionary<DBObject, Dictionary<string, string>>();
        readonly HashSet<long> mBestond;
        bool mKlaar;

        internal Transaction(Database db) { mDb = db; mBestond = new HashSet<long>(db.Objecten.Keys); }

        public DBObject GetObject(ObjectId id, OpenMode mode)
        {
            if (!mDb.Objecten.TryGetValue(id.Handle, out DBObject o)) throw new AcException(ErrorStatus.KeyNotFound, "No object " + id + " in the database.");
            o.OpenIn = this;
            if (mode == OpenMode.ForWrite) o.UpgradeOpen();
            return o;
        }

        internal void Bewaar(DBObject o) { if (!mVoor.ContainsKey(o) && mBestond.Contains(o.ObjectId.Handle)) mVoor[o] = Opslag.Velden(o); }

        /// <summary>
        /// The add flag is ignored: Abort removes every object added to the database after the
        /// transaction began, whether or not it was passed here, while AutoCAD leaves an object out
        /// of the transaction when add is false.
        /// </summary>
        public void AddNewlyCreatedDBObject(DBObject o, bool add)
        {
            if (o.Db != mDb) throw new AcException(ErrorStatus.NotInDatabase, o.GetType().Name + " is not in this database.");
            o.OpenIn = this;
        }

        public void Commit() => Sluit();

        public void Abort()
        {
            foreach (var v in mVoor) Opslag.Zet(v.Key, v.Value);
            foreach (long h in mDb.Objecten.Keys.Where(h => !mBestond.Contains(h)).ToList()) mDb.Objecten.Remove(h);
            Sluit();
        }

        void Sluit()
        {
            if (mKlaar) return;
            mKlaar = true;
            foreach (DBObject o in mDb.Objecten.Values.Where(o => o.OpenIn == this)) { o.VoorSchrijven = false; o.OpenIn = null; }
        }

        public void Dispose() { if (!mKlaar) Abort(); }
    }

    public abstract class SymbolTableRecord : DBObject
    {
        public string Name { get; set; }
    }

    /// <summary>A table of named records; the indexer gives the record of a name (any capitals).</summary>
    public abstract class SymbolTable : DBObject
    {
        internal List<ObjectId> Records { get; private set; } = new List<ObjectId>();
        public ObjectId this[string name] => Records.FirstOrDefault(id => string.Equals(Db.Tabel<SymbolTableRecord>(id)?.Name, name, StringComparison.OrdinalIgnoreCase)) is ObjectId r && !r.IsNull
            ? r : throw new AcException(ErrorStatus.KeyNotFound, "No record " + name + " in the " + GetType().Name + ".");
        internal ObjectId Voeg(SymbolTableRecord r) { Records.Add(Db.Voegtoe(r)); return r.ObjectId; }
    }

    public class BlockTable : SymbolTable { }
    public class LayerTable : SymbolTable { }
    public class TextStyleTable : SymbolTable { }
    public class DimStyleTable : SymbolTable { }

    public class LayerTableRecord : SymbolTableRecord
    {
        public Color Color { get; set; } = Color.FromColorIndex(7);
        public EntityColor EntityColor => Color.EntityColor;
        public LineWeight LineWeight { get; set; } = LineWeight.ByLineWeightDefault;
        public ObjectId MaterialId { get; set; }
    }

    public class FontDescriptor
    {
        public string TypeFace { get; set; } = "Arial";
    }

    public class TextStyleTableRecord : SymbolTableRecord
    {
        public FontDescriptor Font { get; set; } = new FontDescriptor();
    }

    public class DimStyleTableRecord : SymbolTableRecord
    {
        public ObjectId Dimtxsty { get; set; }
        public int Dimdec { get; set; } = 2;
    }

    /// <summary>The entities of a block (the model space is one), in the order they were appended.</summary>
    public class BlockTableRecord : SymbolTableRecord, IEnumerable
    {
        public const string ModelSpace = "*Model_Space";
        internal List<ObjectId> Entiteiten { get; private set; } = new List<ObjectId>();

        public ObjectId AppendEntity(Entity entity)
        {
            MoetSchrijven();
            if (Db == null) throw new AcException(ErrorStatus.NotInDatabase, "The block is not in a database.");
            if (entity.Db != null) throw new AcException(ErrorStatus.InvalidInput, "The entity is already in a database.");
            Entiteiten.Add(Db.Voegtoe(entity));
            entity.VoorSchrijven = true;
            entity.Standaarden(Db);
            return entity.ObjectId;
        }

        public BlockTableRecordEnumerator GetEnumerator() => new BlockTableRecordEnumerator(Entiteiten);
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public sealed class BlockTableRecordEnumerator : IEnumerator, IDisposable
    {
        readonly List<ObjectId> mIds;
        int mPlek = -1;
        internal BlockTableRecordEnumerator(List<ObjectId> ids) { mIds = ids.ToList(); }
        public ObjectId Current => mIds[mPlek];
        object IEnumerator.Current => Current;
        public bool MoveNext() => ++mPlek < mIds.Count;
        public void Reset() { mPlek = -1; }
        public void Dispose() { }
    }

    public class DBDictionary : DBObject
    {
        internal class Invoer
        {
            public string Naam { get; set; }
            public ObjectId Id { get; set; }
        }

        internal List<Invoer> Namen { get; private set; } = new List<Invoer>();

        /// <summary>Adds the object (to the database when it is new) under the name, in place of an object of that name.</summary>
        public ObjectId SetAt(string searchKey, DBObject newValue)
        {
            MoetSchrijven();
            if (string.IsNullOrEmpty(searchKey)) throw new AcException(ErrorStatus.InvalidInput, "A dictionary entry needs a name.");
            if (newValue.Db == null) { Db.Voegtoe(newValue); newValue.VoorSchrijven = true; }
            // Names are matched with case, so "Brick" and "BRICK" make two entries, whereas
            // AutoCAD's dictionary keys ignore case.
            Namen.RemoveAll(n => n.Naam == searchKey);
            Namen.Add(new Invoer { Naam = searchKey, Id = newValue.ObjectId });
            return newValue.ObjectId;
        }
    }
}
