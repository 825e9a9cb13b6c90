// Stand-in for SQL Server Compact's SqlCeCommand, SqlCeParameter and SqlCeParameterCollection. The SQL CE
// dialect that the callers use is turned into SQLite's before it runs (see Vertaal).
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using System.Text;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    /// <summary>
    /// Commands run on the connection's SQLite connection. Each execute builds a fresh
    /// SqliteCommand from the prepared text and copies the parameters in, adding '@' to names that
    /// lack it and passing null as DBNull. Text commands go through Vertaal first. TableDirect
    /// selects the whole table, ordered by the columns of IndexName when one is set. SQLite errors
    /// raised while a statement runs come back as SqlCeException.
    /// </summary>
    [Flags]
    public enum ResultSetOptions { None = 0, Updatable = 1, Scrollable = 2, Sensitive = 4, Insensitive = 8 }

    public enum DbInsertOptions { KeepCurrentPosition = 0, PositionOnInsertedRow = 1 }

    public sealed class SqlCeCommand : DbCommand
    {
        SqlCeConnection mConnection;
        readonly SqlCeParameterCollection mParameters = new SqlCeParameterCollection();

        public SqlCeCommand() { }
        public SqlCeCommand(string commandText) { CommandText = commandText; }
        public SqlCeCommand(string commandText, SqlCeConnection connection) { CommandText = commandText; mConnection = connection; }

        public override string CommandText { get; set; }
        public override int CommandTimeout { get; set; }
        public override CommandType CommandType { get; set; } = CommandType.Text;
        public override bool DesignTimeVisible { get; set; }
        public override UpdateRowSource UpdatedRowSource { get; set; }
        public new SqlCeConnection Connection { get { return mConnection; } set { mConnection = value; } }
        protected override DbConnection DbConnection { get { return mConnection; } set { mConnection = (SqlCeConnection)value; } }
        protected override DbTransaction DbTransaction { get; set; }
        public new SqlCeParameterCollection Parameters { get { return mParameters; } }
        protected override DbParameterCollection DbParameterCollection { get { return mParameters; } }

        public new SqlCeParameter CreateParameter() { return new SqlCeParameter(); }
        protected override DbParameter CreateDbParameter() { return CreateParameter(); }
        /// <summary>
        /// Prepare does nothing in this stub, since every execute translates the text and builds a
        /// new SqliteCommand; SQL Server Compact's Prepare instead creates a prepared version of
        /// the command on the data source.
        /// </summary>
        public override void Prepare() { }
        public override void Cancel() { }

        internal SqliteCommand MaakSqlite(string tekst, bool metParameters = true)
        {
            if (mConnection == null || mConnection.Sqlite == null) throw new InvalidOperationException("De connectie van het command is niet open");
            var Cmd = mConnection.Sqlite.CreateCommand();
            Cmd.CommandText = tekst;
            if (metParameters) foreach (SqlCeParameter P in mParameters)
            {
                string Naam = P.ParameterName.StartsWith("@") ? P.ParameterName : "@" + P.ParameterName;
                Cmd.Parameters.Add(new SqliteParameter(Naam, P.Value ?? DBNull.Value));
            }
            return Cmd;
        }

        /// <summary>With TableDirect the rows come in the order of this index.</summary>
        public string IndexName { get; set; }

        string Tekst
        {
            get
            {
                if (CommandType != CommandType.TableDirect) return Vertaal(CommandText);
                string Sql = "SELECT * FROM [" + CommandText + "]";
                if (string.IsNullOrEmpty(IndexName)) return Sql;
                var Kolommen = new List<string>();
                using (var Cmd = MaakSqlite("PRAGMA index_info([" + IndexName + "]);", false))
                using (var Lezer = Cmd.ExecuteReader())
                    while (Lezer.Read()) Kolommen.Add("[" + Lezer.GetString(2) + "]");
                if (Kolommen.Count == 0) throw new SqlCeException("The specified index does not exist. [ " + IndexName + " ]");
                return Sql + " ORDER BY " + string.Join(", ", Kolommen);
            }
        }

        public override int ExecuteNonQuery()
        {
            try { using (var Cmd = MaakSqlite(Tekst)) { int N = Cmd.ExecuteNonQuery(); return Regex.IsMatch(CommandText ?? "", @"^\s*(CREATE|DROP|ALTER)\b", RegexOptions.IgnoreCase) ? -1 : N; } }
            catch (SqliteException E) { throw new SqlCeException(E.Message, E); }
        }

        public override object ExecuteScalar()
        {
            using (var Lezer = ExecuteReader())
            {
                return Lezer.Read() ? Lezer.GetValue(0) : null;
            }
        }

        public new SqlCeDataReader ExecuteReader() { return (SqlCeDataReader)ExecuteDbDataReader(CommandBehavior.Default); }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            try { return new SqlCeDataReader(MaakSqlite(Tekst).ExecuteReader(behavior)); }
            catch (SqliteException E) { throw new SqlCeException(E.Message, E); }
        }

        public SqlCeResultSet ExecuteResultSet(ResultSetOptions options)
        {
            string Tabel = CommandType == CommandType.TableDirect ? CommandText : SqlCeResultSet.TabelVan(CommandText);
            bool Bijwerkbaar = (options & ResultSetOptions.Updatable) != 0 && Tabel != null;
            string Sql = Tekst;
            if (Bijwerkbaar) Sql = Regex.Replace(Sql, @"^\s*SELECT\s+", "SELECT rowid AS " + SqlCeResultSet.RowIdKolom + ", ", RegexOptions.IgnoreCase);
            try
            {
                return new SqlCeResultSet(this, MaakSqlite(Sql).ExecuteReader(), Bijwerkbaar ? Tabel : null, CommandType == CommandType.TableDirect);
            }
            catch (SqliteException E) { throw new SqlCeException(E.Message, E); }
        }

        /// <summary>SQL CE's own forms, turned into SQLite's: N'..' literals, GUID literals (stored as lower-case text),
        /// CAST(.. AS UNIQUEIDENTIFIER),
        /// CONVERT(type, x), TOP n and GETDATE().</summary>
        internal static string Vertaal(string sql)
        {
            if (string.IsNullOrEmpty(sql)) return sql;
            var Sb = new StringBuilder(sql.Length);
            bool InString = false;
            // Drops an N or n that stands right before an opening quote, outside a string and not
            // ending a longer name. For example, WHERE A = N'x' becomes WHERE A = 'x'.
            for (int i = 0; i < sql.Length; i++)
            {
                char C = sql[i];
                if (C == '\'') InString = !InString;
                else if (!InString && (C == 'N' || C == 'n') && i + 1 < sql.Length && sql[i + 1] == '\''
                         && (i == 0 || !(char.IsLetterOrDigit(sql[i - 1]) || sql[i - 1] == '_'))) continue;
                Sb.Append(C);
            }
            string S = Sb.ToString();
            S = Regex.Replace(S, @"CAST\s*\(\s*('[^']*')\s+AS\s+UNIQUEIDENTIFIER\s*\)", "$1", RegexOptions.IgnoreCase);
            S = Regex.Replace(S, @"'\{?([0-9a-fA-F]{8}-[0-9a-fA-F]{4}-[0-9a-fA-F]{4}-[0-9a-fA-F]{4}-[0-9a-fA-F]{12})\}?'", M => "'" + M.Groups[1].Value.ToLowerInvariant() + "'");
            S = Regex.Replace(S, @"\bCONVERT\s*\(\s*n?(?:var)?char\s*\(\s*\d+\s*\)\s*,\s*([\w\[\].]+)\s*\)", "CAST($1 AS TEXT)", RegexOptions.IgnoreCase);
            S = Regex.Replace(S, @"\bGETDATE\s*\(\s*\)", "datetime('now','localtime')", RegexOptions.IgnoreCase);
            // TOP is only recognised at the very start of the statement and becomes a trailing
            // LIMIT. For example, "SELECT TOP (5) Naam FROM T;" matches with group 1 "SELECT " and
            // group 2 "5". The body becomes "SELECT Naam FROM T", and the result is "SELECT Naam
            // FROM T LIMIT 5;".
            var Top = Regex.Match(S, @"^(\s*SELECT\s+(?:DISTINCT\s+)?)TOP\s*\(?\s*(\d+)\s*\)?\s+", RegexOptions.IgnoreCase);
            if (Top.Success)
            {
                S = Top.Groups[1].Value + S.Substring(Top.Length);
                S = Regex.Replace(S, @"\s*;?\s*$", "") + " LIMIT " + Top.Groups[2].Value + ";";
            }
            return S;
        }
    }

    public sealed class SqlCeParameter : DbParameter
    {
        SqlDbType mSqlDbType = SqlDbType.NVarChar;

        public SqlCeParameter() { }
        public SqlCeParameter(string name, object value) { ParameterName = name; Value = value; }
        public SqlCeParameter(string name, SqlDbType type) { ParameterName = name; SqlDbType = type; }
        public SqlCeParameter(string name, SqlDbType type, int size) : this(name, type) { Size = size; }

        public SqlDbType SqlDbType { get { return mSqlDbType; } set { mSqlDbType = value; } }
        public override DbType DbType { get; set; } = DbType.String;
        public override ParameterDirection Direction { get; set; } = ParameterDirection.Input;
        public override bool IsNullable { get; set; }
        public override string ParameterName { get; set; } = "";
        public override int Size { get; set; }
        public override string SourceColumn { get; set; } = "";
        public override bool SourceColumnNullMapping { get; set; }
        public override object Value { get; set; }
        public override void ResetDbType() { DbType = DbType.String; }
    }

    public sealed class SqlCeParameterCollection : DbParameterCollection
    {
        readonly List<SqlCeParameter> mLijst = new List<SqlCeParameter>();

        public new SqlCeParameter this[int index] { get { return mLijst[index]; } set { mLijst[index] = value; } }
        public new SqlCeParameter this[string name] { get { return mLijst[IndexOf(name)]; } set { mLijst[IndexOf(name)] = value; } }

        public SqlCeParameter Add(SqlCeParameter value) { mLijst.Add(value); return value; }
        public SqlCeParameter Add(string name, SqlDbType type) { return Add(new SqlCeParameter(name, type)); }
        public SqlCeParameter AddWithValue(string name, object value) { return Add(new SqlCeParameter(name, value)); }

        public override int Add(object value) { mLijst.Add((SqlCeParameter)value); return mLijst.Count - 1; }
        public override void AddRange(Array values) { foreach (object V in values) Add(V); }
        public override void Clear() { mLijst.Clear(); }
        public override bool Contains(object value) { return mLijst.Contains(value as SqlCeParameter); }
        public override bool Contains(string value) { return IndexOf(value) >= 0; }
        public override void CopyTo(Array array, int index) { ((ICollection)mLijst).CopyTo(array, index); }
        public override int Count { get { return mLijst.Count; } }
        public override IEnumerator GetEnumerator() { return mLijst.GetEnumerator(); }
        public override int IndexOf(object value) { return mLijst.IndexOf(value as SqlCeParameter); }
        public override int IndexOf(string parameterName) { return mLijst.FindIndex(P => string.Equals(P.ParameterName.TrimStart('@'), parameterName.TrimStart('@'), StringComparison.OrdinalIgnoreCase)); }
        public override void Insert(int index, object value) { mLijst.Insert(index, (SqlCeParameter)value); }
        public override bool IsFixedSize { get { return false; } }
        public override bool IsReadOnly { get { return false; } }
        public override bool IsSynchronized { get { return false; } }
        public override void Remove(object value) { mLijst.Remove(value as SqlCeParameter); }
        public override void RemoveAt(int index) { mLijst.RemoveAt(index); }
        public override void RemoveAt(string parameterName) { mLijst.RemoveAt(IndexOf(parameterName)); }
        public override object SyncRoot { get { return mLijst; } }
        protected override DbParameter GetParameter(int index) { return mLijst[index]; }
        protected override DbParameter GetParameter(string parameterName) { return mLijst[IndexOf(parameterName)]; }
        protected override void SetParameter(int index, DbParameter value) { mLijst[index] = (SqlCeParameter)value; }
        protected override void SetParameter(string parameterName, DbParameter value) { mLijst[IndexOf(parameterName)] = (SqlCeParameter)value; }
    }
}
