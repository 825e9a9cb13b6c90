// Stand-in for SQL Server Compact's SqlCeEngine: creates, compacts, shrinks and verifies the SQLite file
// that stands for a .sdf database.
using System.IO;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    public sealed class SqlCeEngine : IDisposable
    {
        public SqlCeEngine() { }
        public SqlCeEngine(string connectionString) { LocalConnectionString = connectionString; }

        public string LocalConnectionString { get; set; }

        string Pad { get { return new SqlCeConnectionStringBuilder(LocalConnectionString).DataSource; } }

        public void CreateDatabase()
        {
            if (File.Exists(Pad)) throw new SqlCeException("The database file already exists. [ Data Source = " + Pad + " ]");
            // Only a plain SQLite file is created, with user_version set to 1; a password or
            // encryption given in the connection string is not applied, as SQL Server Compact
            // would apply it.
            Voer(SqlCeConnection.NaarSqlite(LocalConnectionString, true), "PRAGMA user_version = 1;");
        }

        public void Compact(string destConnectionString)
        {
            if (string.IsNullOrEmpty(destConnectionString)) { Shrink(); return; }
            string Doel = new SqlCeConnectionStringBuilder(destConnectionString).DataSource;
            if (string.IsNullOrEmpty(Doel)) Doel = Pad;
            if (File.Exists(Doel) && !string.Equals(Path.GetFullPath(Doel), Path.GetFullPath(Pad))) throw new SqlCeException("The database file already exists. [ Data Source = " + Doel + " ]");
            string Tmp = Doel + ".compact.tmp";
            File.Copy(Pad, Tmp, true);
            Voer(new SqliteConnectionStringBuilder { DataSource = Tmp }.ConnectionString, "VACUUM;");
            if (File.Exists(Doel)) File.Delete(Doel);
            File.Move(Tmp, Doel);
        }

        public void Shrink() { Voer(SqlCeConnection.NaarSqlite(LocalConnectionString, false), "VACUUM;"); }

        /// <summary>
        /// Checks the file with SQLite's integrity_check instead of the page checksums that SQL
        /// Server Compact verifies.
        /// </summary>
        public bool Verify()
        {
            using (var Conn = new SqliteConnection(SqlCeConnection.NaarSqlite(LocalConnectionString, false)))
            {
                Conn.Open();
                using (var Cmd = Conn.CreateCommand())
                {
                    Cmd.CommandText = "PRAGMA integrity_check;";
                    return string.Equals(Convert.ToString(Cmd.ExecuteScalar()), "ok", StringComparison.OrdinalIgnoreCase);
                }
            }
        }

        static void Voer(string sqliteConnectionString, string sql)
        {
            try
            {
                using (var Conn = new SqliteConnection(sqliteConnectionString))
                {
                    Conn.Open();
                    using (var Cmd = Conn.CreateCommand()) { Cmd.CommandText = sql; Cmd.ExecuteNonQuery(); }
                }
            }
            catch (SqliteException E) { throw new SqlCeException(E.Message, E); }
        }

        public void Dispose() { }
    }
}
