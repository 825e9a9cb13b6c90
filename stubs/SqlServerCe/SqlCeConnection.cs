// Stand-in for SQL Server Compact's SqlCeConnection, SqlCeConnectionStringBuilder, SqlCeTransaction,
// SqlCeException and SqlCeProviderFactory: a .sdf file here is an SQLite database, opened through Mono.Data.Sqlite.
using System.Data.Common;
using System.IO;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    public sealed class SqlCeConnectionStringBuilder : DbConnectionStringBuilder
    {
        public SqlCeConnectionStringBuilder() { }
        public SqlCeConnectionStringBuilder(string connectionString) { ConnectionString = connectionString; }

        string Lees(string sleutel) { return TryGetValue(sleutel, out object w) ? Convert.ToString(w) : ""; }

        public string DataSource { get { return Lees("Data Source"); } set { this["Data Source"] = value; } }
        public int MaxDatabaseSize { get { return int.TryParse(Lees("Max Database Size"), out int n) ? n : 256; } set { this["Max Database Size"] = value; } }
        public string FileMode { get { return Lees("Mode"); } set { this["Mode"] = value; } }
        public string TempFilePath { get { return Lees("Temp File Directory"); } set { this["Temp File Directory"] = value; } }
        /// <summary>
        /// The password is stored but never passed on to SQLite, so it neither encrypts a new file
        /// nor opens an encrypted one, unlike SQL Server Compact.
        /// </summary>
        public string Password { get { return Lees("Password"); } set { this["Password"] = value; } }
    }

    public sealed class SqlCeConnection : DbConnection
    {
        string mConnectionString = "";
        internal SqliteConnection Sqlite;

        public SqlCeConnection() { }
        public SqlCeConnection(string connectionString) { mConnectionString = connectionString; }

        public override string ConnectionString { get { return mConnectionString; } set { mConnectionString = value ?? ""; } }
        public override string Database { get { return ""; } }
        public override string DataSource { get { return new SqlCeConnectionStringBuilder(mConnectionString).DataSource; } }
        public override string ServerVersion { get { return "4.0.8876.1"; } }
        public override ConnectionState State { get { return Sqlite == null ? ConnectionState.Closed : Sqlite.State; } }

        internal static string NaarSqlite(string connectionString, bool magMaken)
        {
            var Csb = new SqlCeConnectionStringBuilder(connectionString);
            string Pad = Csb.DataSource;
            if (string.IsNullOrEmpty(Pad)) throw new ArgumentException("Data Source ontbreekt in de connection string");
            if (!magMaken && !File.Exists(Pad)) throw new SqlCeException("The database file cannot be found. Check the path to the database. [ Data Source = " + Pad + " ]");
            // Max Database Size and Temp File Directory are not passed on either, so no size limit
            // is kept here.
            var Sb = new SqliteConnectionStringBuilder { DataSource = Pad, BinaryGUID = false };
            // Only a mode containing "Read Only" has any effect; "Exclusive" and "Shared Read"
            // change nothing here, unlike SQL Server Compact.
            if (Csb.FileMode.IndexOf("Read Only", StringComparison.OrdinalIgnoreCase) >= 0) Sb.ReadOnly = true;
            return Sb.ConnectionString;
        }

        public override void Open()
        {
            if (State == ConnectionState.Open) throw new InvalidOperationException("De connectie is al open");
            try
            {
                Sqlite = new SqliteConnection(NaarSqlite(mConnectionString, false));
                Sqlite.Open();
            }
            catch (SqliteException E) { Sqlite = null; throw new SqlCeException(E.Message, E); }
        }

        public override void Close()
        {
            if (Sqlite != null) { Sqlite.Close(); Sqlite.Dispose(); Sqlite = null; }
        }

        public override void ChangeDatabase(string databaseName) { throw new NotSupportedException(); }

        /// <summary>
        /// The requested isolation level is ignored and SQLite's default transaction is begun,
        /// whereas SQL Server Compact applies the level asked for.
        /// </summary>
        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            if (Sqlite == null) throw new InvalidOperationException("De connectie is niet open");
            return new SqlCeTransaction(this, Sqlite.BeginTransaction());
        }

        public new SqlCeCommand CreateCommand() { return new SqlCeCommand(null, this); }
        protected override DbCommand CreateDbCommand() { return CreateCommand(); }

        protected override void Dispose(bool disposing)
        {
            if (disposing) Close();
            base.Dispose(disposing);
        }
    }

    public sealed class SqlCeTransaction : DbTransaction
    {
        readonly SqlCeConnection mConnection;
        internal readonly SqliteTransaction Sqlite;

        internal SqlCeTransaction(SqlCeConnection connection, SqliteTransaction transaction) { mConnection = connection; Sqlite = transaction; }

        protected override DbConnection DbConnection { get { return mConnection; } }
        public override IsolationLevel IsolationLevel { get { return Sqlite.IsolationLevel; } }
        public override void Commit() { Sqlite.Commit(); }
        public override void Rollback() { Sqlite.Rollback(); }
    }

    [Serializable]
    public class SqlCeException : DbException
    {
        public SqlCeException(string message) : base(message) { }
        public SqlCeException(string message, Exception inner) : base(message, inner) { }
    }

    public sealed class SqlCeProviderFactory : DbProviderFactory
    {
        public static readonly SqlCeProviderFactory Instance = new SqlCeProviderFactory();

        public override DbConnection CreateConnection() { return new SqlCeConnection(); }
        public override DbCommand CreateCommand() { return new SqlCeCommand(); }
        public override DbParameter CreateParameter() { return new SqlCeParameter(); }
        public override DbConnectionStringBuilder CreateConnectionStringBuilder() { return new SqlCeConnectionStringBuilder(); }
    }
}
