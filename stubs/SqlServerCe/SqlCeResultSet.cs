// Stand-in for SQL Server Compact's SqlCeDataReader, SqlCeResultSet and SqlCeUpdatableRecord. Values come
// from SQLite and are given back in SQL CE's types (a computed whole number is an Int32, a GUID a Guid).
// An updatable result set keeps its rows in memory and writes inserts and updates back with SQL.
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    public class SqlCeDataReader : DbDataReader
    {
        protected DbDataReader mLezer;

        internal SqlCeDataReader(DbDataReader lezer) { mLezer = lezer; }

        protected virtual object Ruw(int i) { return mLezer.GetValue(i); }
        protected virtual string TypeNaam(int i) { return mLezer.GetDataTypeName(i); }

        public override object GetValue(int i)
        {
            object V = Ruw(i);
            if (V is long L && string.IsNullOrEmpty(TypeNaam(i)) && L >= int.MinValue && L <= int.MaxValue) return (int)L;
            if (V is string S && IsGuidType(TypeNaam(i)) && Guid.TryParse(S, out Guid G)) return G;
            return V;
        }

        static bool IsGuidType(string t) { return string.Equals(t, "uniqueidentifier", StringComparison.OrdinalIgnoreCase); }

        public override int GetValues(object[] values)
        {
            int N = Math.Min(values.Length, FieldCount);
            for (int i = 0; i < N; i++) values[i] = GetValue(i);
            return N;
        }

        /// <summary>
        /// These getters convert with Convert or parsing, so an integer column can be read through
        /// GetBoolean (non-zero is true) and any value through GetString. SQL Server Compact's
        /// typed getters do no conversion and throw InvalidCastException on a column of another
        /// type.
        /// </summary>
        public override bool GetBoolean(int i) { object V = GetValue(i); return V is bool B ? B : Convert.ToInt64(V) != 0; }
        public override byte GetByte(int i) { return Convert.ToByte(GetValue(i)); }
        public override char GetChar(int i) { return Convert.ToChar(GetValue(i)); }
        public override DateTime GetDateTime(int i) { object V = GetValue(i); return V is DateTime D ? D : DateTime.Parse(Convert.ToString(V), CultureInfo.InvariantCulture); }
        public override decimal GetDecimal(int i) { return Convert.ToDecimal(GetValue(i), CultureInfo.InvariantCulture); }
        public override double GetDouble(int i) { return Convert.ToDouble(GetValue(i), CultureInfo.InvariantCulture); }
        public override float GetFloat(int i) { return Convert.ToSingle(GetValue(i), CultureInfo.InvariantCulture); }
        public override short GetInt16(int i) { return Convert.ToInt16(GetValue(i)); }
        public override int GetInt32(int i) { return Convert.ToInt32(GetValue(i)); }
        public override long GetInt64(int i) { return Convert.ToInt64(GetValue(i)); }
        public override string GetString(int i) { object V = GetValue(i); return V is string S ? S : Convert.ToString(V, CultureInfo.InvariantCulture); }
        public override Guid GetGuid(int i)
        {
            object V = GetValue(i);
            if (V is Guid G) return G;
            if (V is byte[] B) return new Guid(B);
            return new Guid(Convert.ToString(V));
        }

        public override long GetBytes(int i, long dataOffset, byte[] buffer, int bufferOffset, int length)
        {
            var B = (byte[])GetValue(i);
            if (buffer == null) return B.Length;
            int N = (int)Math.Max(0, Math.Min(length, B.Length - dataOffset));
            Array.Copy(B, dataOffset, buffer, bufferOffset, N);
            return N;
        }

        public override long GetChars(int i, long dataOffset, char[] buffer, int bufferOffset, int length)
        {
            string S = GetString(i);
            if (buffer == null) return S.Length;
            int N = (int)Math.Max(0, Math.Min(length, S.Length - dataOffset));
            S.CopyTo((int)dataOffset, buffer, bufferOffset, N);
            return N;
        }

        public override Type GetFieldType(int i) { return IsGuidType(TypeNaam(i)) ? typeof(Guid) : mLezer.GetFieldType(i); }
        public override string GetDataTypeName(int i) { return TypeNaam(i); }
        public override bool IsDBNull(int i) { return Ruw(i) is DBNull || Ruw(i) == null; }
        public override object this[int i] { get { return GetValue(i); } }
        public override object this[string name] { get { return GetValue(GetOrdinal(name)); } }
        public override string GetName(int i) { return mLezer.GetName(i); }
        public override int GetOrdinal(string name) { return mLezer.GetOrdinal(name); }
        public override int FieldCount { get { return mLezer.FieldCount; } }
        public override int Depth { get { return 0; } }
        public override bool HasRows { get { return mLezer.HasRows; } }
        public override bool IsClosed { get { return mLezer.IsClosed; } }
        public override int RecordsAffected { get { return mLezer.RecordsAffected; } }
        public override bool NextResult() { return mLezer.NextResult(); }
        public override bool Read() { return mLezer.Read(); }
        public override void Close() { mLezer.Close(); }
        public override DataTable GetSchemaTable() { return mLezer.GetSchemaTable(); }
        public override IEnumerator GetEnumerator() { return new DbEnumerator(this); }
        protected override void Dispose(bool disposing) { if (disposing) mLezer.Dispose(); base.Dispose(disposing); }
    }

    public sealed class SqlCeResultSet : SqlCeDataReader
    {
        internal const string RowIdKolom = "[__ce_rowid]";

        readonly SqlCeCommand mCommand;
        readonly string mTabel;
        readonly List<string> mNamen = new List<string>();
        readonly List<string> mTypes = new List<string>();
        readonly List<object[]> mRijen = new List<object[]>();
        readonly Dictionary<int, object> mGewijzigd = new Dictionary<int, object>();
        int mPositie = -1;
        bool mGesloten;

        /// <summary>
        /// A buffered result set copies its rows into memory, either here or on the first Read,
        /// HasRows or ReadFirst when tabelDirect is set. SQL Server Compact instead reads through a
        /// cursor on the table.
        /// </summary>
        internal SqlCeResultSet(SqlCeCommand command, DbDataReader lezer, string tabel, bool tabelDirect) : base(lezer)
        {
            mCommand = command;
            mTabel = tabel;
            if (mTabel == null) return;
            using (lezer)
            {
                for (int i = 1; i < lezer.FieldCount; i++) { mNamen.Add(lezer.GetName(i)); mTypes.Add(lezer.GetDataTypeName(i)); }
                if (!tabelDirect)
                {
                    while (lezer.Read())
                    {
                        var Rij = new object[lezer.FieldCount];
                        lezer.GetValues(Rij);
                        mRijen.Add(Rij);
                    }
                }
            }
            if (tabelDirect) mAlleRijenVanTabel = true;
        }

        bool mAlleRijenVanTabel;

        /// <summary>The single table a "SELECT * FROM t ..." reads, or null.</summary>
        internal static string TabelVan(string sql)
        {
            var M = Regex.Match(sql ?? "", @"^\s*SELECT\s+\*\s+FROM\s+\[?(\w+)\]?(\s+WHERE\b|\s+ORDER\b|\s*;?\s*$)", RegexOptions.IgnoreCase);
            return M.Success ? M.Groups[1].Value : null;
        }

        bool Gebufferd { get { return mTabel != null; } }

        void LaadTabel()
        {
            if (!mAlleRijenVanTabel) return;
            mAlleRijenVanTabel = false;
            using (var Cmd = mCommand.MaakSqlite("SELECT rowid, * FROM [" + mTabel + "]", false))
            using (var Lezer = Cmd.ExecuteReader())
                while (Lezer.Read()) { var Rij = new object[Lezer.FieldCount]; Lezer.GetValues(Rij); mRijen.Add(Rij); }
        }

        protected override object Ruw(int i)
        {
            if (!Gebufferd) return base.Ruw(i);
            if (mPositie < 0 || mPositie >= mRijen.Count) throw new InvalidOperationException("Geen huidige rij");
            return mGewijzigd.TryGetValue(i, out object W) ? W : mRijen[mPositie][i + 1];
        }

        protected override string TypeNaam(int i) { return Gebufferd ? mTypes[i] : base.TypeNaam(i); }
        public override string GetName(int i) { return Gebufferd ? mNamen[i] : base.GetName(i); }
        public override int GetOrdinal(string name) { return Gebufferd ? mNamen.FindIndex(N => string.Equals(N, name, StringComparison.OrdinalIgnoreCase)) : base.GetOrdinal(name); }
        public override int FieldCount { get { return Gebufferd ? mNamen.Count : base.FieldCount; } }
        /// <summary>
        /// Every column of a buffered set reports object as its field type, unlike SQL Server
        /// Compact, which gives each column's own type.
        /// </summary>
        public override Type GetFieldType(int i) { return Gebufferd ? typeof(object) : base.GetFieldType(i); }
        public override bool HasRows { get { LaadTabel(); return Gebufferd ? mRijen.Count > 0 : base.HasRows; } }
        public override bool IsClosed { get { return Gebufferd ? mGesloten : base.IsClosed; } }

        public override bool Read()
        {
            if (!Gebufferd) return base.Read();
            LaadTabel();
            mGewijzigd.Clear();
            if (mPositie < mRijen.Count) mPositie++;
            return mPositie < mRijen.Count;
        }

        public bool ReadFirst()
        {
            if (!Gebufferd) throw new InvalidOperationException("Het resultset is niet scrollable");
            LaadTabel();
            mGewijzigd.Clear();
            mPositie = 0;
            return mRijen.Count > 0;
        }

        /// <summary>
        /// For a buffered set, Close and Dispose only set the closed flag; Read, ReadFirst and the
        /// getters keep working afterwards, whereas a closed SQL Server Compact reader throws
        /// InvalidOperationException.
        /// </summary>
        public override void Close() { if (Gebufferd) mGesloten = true; else base.Close(); }
        protected override void Dispose(bool disposing) { if (Gebufferd) mGesloten = true; else base.Dispose(disposing); }

        public SqlCeUpdatableRecord CreateRecord()
        {
            if (!Gebufferd) throw new InvalidOperationException("Het resultset is niet updatable");
            return new SqlCeUpdatableRecord(mNamen.Count);
        }

        public void SetValue(int i, object value) { mGewijzigd[i] = value ?? DBNull.Value; }
        public void SetGuid(int i, Guid value) { SetValue(i, value); }
        public void SetString(int i, string value) { SetValue(i, value); }
        public void SetBoolean(int i, bool value) { SetValue(i, value); }
        public void SetInt32(int i, int value) { SetValue(i, value); }

        public void Update()
        {
            if (mGewijzigd.Count == 0) return;
            var Cmd = mCommand.MaakSqlite("", false);
            var Delen = new List<string>();
            foreach (var Kv in mGewijzigd)
            {
                Delen.Add("[" + mNamen[Kv.Key] + "]=@w" + Kv.Key);
                Cmd.Parameters.Add(new SqliteParameter("@w" + Kv.Key, Kv.Value));
                mRijen[mPositie][Kv.Key + 1] = Kv.Value;
            }
            Cmd.Parameters.Add(new SqliteParameter("@rowid", mRijen[mPositie][0]));
            Cmd.CommandText = "UPDATE [" + mTabel + "] SET " + string.Join(", ", Delen) + " WHERE rowid=@rowid;";
            using (Cmd) Voer(Cmd);
            mGewijzigd.Clear();
        }

        public void Insert(SqlCeUpdatableRecord record, DbInsertOptions options)
        {
            var Cmd = mCommand.MaakSqlite("", false);
            var Kolommen = new List<string>();
            for (int i = 0; i < record.Waarden.Length; i++)
            {
                if (!record.IsGezet[i]) continue;
                Kolommen.Add("[" + mNamen[i] + "]");
                Cmd.Parameters.Add(new SqliteParameter("@w" + i, record.Waarden[i] ?? DBNull.Value));
            }
            Cmd.CommandText = "INSERT INTO [" + mTabel + "] (" + string.Join(", ", Kolommen) + ") VALUES ("
                + string.Join(", ", Enumerable.Range(0, record.Waarden.Length).Where(i => record.IsGezet[i]).Select(i => "@w" + i)) + ");";
            using (Cmd) Voer(Cmd);
            if (options == DbInsertOptions.PositionOnInsertedRow)
            {
                var Rij = new object[mNamen.Count + 1];
                using (var Id = mCommand.MaakSqlite("SELECT last_insert_rowid();", false)) Rij[0] = Id.ExecuteScalar();
                // The buffered row holds only the values that were set on the record, so a column
                // filled by a default or identity reads as null here. SQL Server Compact positions
                // on the row as it was stored.
                for (int i = 0; i < record.Waarden.Length; i++) Rij[i + 1] = record.Waarden[i] ?? DBNull.Value;
                mRijen.Add(Rij);
                mPositie = mRijen.Count - 1;
            }
        }

        static void Voer(SqliteCommand cmd)
        {
            try { cmd.ExecuteNonQuery(); }
            catch (SqliteException E) { throw new SqlCeException(E.Message, E); }
        }
    }

    public sealed class SqlCeUpdatableRecord
    {
        internal readonly object[] Waarden;
        internal readonly bool[] IsGezet;

        internal SqlCeUpdatableRecord(int aantal) { Waarden = new object[aantal]; IsGezet = new bool[aantal]; }

        public int FieldCount { get { return Waarden.Length; } }
        public void SetValue(int i, object value) { Waarden[i] = value ?? DBNull.Value; IsGezet[i] = true; }
        public void SetGuid(int i, Guid value) { SetValue(i, value); }
        public void SetString(int i, string value) { SetValue(i, value); }
        public void SetBoolean(int i, bool value) { SetValue(i, value); }
        public void SetByte(int i, byte value) { SetValue(i, value); }
        public void SetInt32(int i, int value) { SetValue(i, value); }
        public void SetDateTime(int i, DateTime value) { SetValue(i, value); }
        public object this[int i] { get { return Waarden[i]; } set { SetValue(i, value); } }
    }
}
