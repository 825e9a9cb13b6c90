// Stand-in for CoolStorage's database set-up (CSConfig) and direct SQL (CSDatabase): one SQLite database file,
// opened through Mono.Data.Sqlite, serves every mapped class.
using System;
using System.Collections.Generic;
using Mono.Data.Sqlite;

namespace Activa.CoolStorage
{
    public static class CSConfig
    {
        internal static SqliteConnection Verbinding;

        /// <summary>Opens (or makes) the SQLite file that all mapped classes read and write.</summary>
        public static void SetDB(string bestand)
        {
            if (Verbinding != null)
            {
                Verbinding.Dispose();
            }
            Verbinding = new SqliteConnection("Data Source=" + bestand);
            Verbinding.Open();
        }
    }

    public static class CSDatabase
    {
        /// <summary>Runs SQL statements (e.g. a schema script) with the given parameters.</summary>
        public static int ExecuteNonQuery(string sql, CSParameterCollection parameters = null)
        {
            using (SqliteCommand cmd = Commando(sql, parameters))
            {
                return cmd.ExecuteNonQuery();
            }
        }

        internal static SqliteCommand Commando(string sql, IEnumerable<KeyValuePair<string, object>> parameters)
        {
            if (CSConfig.Verbinding == null)
            {
                throw new InvalidOperationException("No database: call CSConfig.SetDB first");
            }
            SqliteCommand cmd = CSConfig.Verbinding.CreateCommand();
            cmd.CommandText = sql;
            foreach (KeyValuePair<string, object> p in parameters ?? new CSParameterCollection())
            {
                cmd.Parameters.AddWithValue(p.Key, p.Value);
            }
            return cmd;
        }
    }

    public class CSParameterCollection : List<KeyValuePair<string, object>>
    {
        public CSParameterCollection() { }

        /// <summary>Pairs of name and value, as the List and ReadFirst calls pass them.</summary>
        public CSParameterCollection(object[] paren)
        {
            for (int i = 0; i + 1 < paren.Length; i += 2)
            {
                Add((string)paren[i], paren[i + 1]);
            }
        }

        public void Add(string naam, object waarde)
        {
            Add(new KeyValuePair<string, object>(naam, waarde));
        }
    }
}
