// Stand-in for CoolStorage's mapped objects (CSObject<T>, CSObject<T, TKey>) and their lazy lists (CSList<T>,
// CSList<T, TKey>). A class maps to the table or view of its own name, each public property with a setter to the
// column of that name, and the key is the property named after the class plus "Id". Filters and orderings are SQL
// on those columns; values go in as parameters.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Mono.Data.Sqlite;

namespace Activa.CoolStorage
{
    public abstract class CSObject<T> where T : CSObject<T>, new()
    {
        public static CSList<T> List()
        {
            return new CSList<T>("", new CSParameterCollection(), null);
        }

        public static CSList<T> List(string filter, CSParameterCollection parameters)
        {
            return new CSList<T>(filter, parameters, null);
        }

        public static CSList<T> List(string filter, params object[] paren)
        {
            return List(filter, new CSParameterCollection(paren));
        }

        /// <summary>The first object that meets the filter, or null.</summary>
        public static T ReadFirst(string filter, params object[] paren)
        {
            CSList<T> lijst = List(filter, paren);
            return lijst.Count > 0 ? lijst[0] : null;
        }

        /// <summary>Writes the object; a key left at its default is handed out by the database.</summary>
        public void Save()
        {
            PropertyInfo sleutel = typeof(T).GetProperty(typeof(T).Name + "Id");
            bool nieuw = sleutel != null && Equals(sleutel.GetValue(this), Activator.CreateInstance(sleutel.PropertyType));
            List<PropertyInfo> kolommen = typeof(T).GetProperties().Where(p => p.GetSetMethod() != null && !(nieuw && p == sleutel)).ToList();
            CSParameterCollection parameters = new CSParameterCollection();
            foreach (PropertyInfo p in kolommen)
            {
                parameters.Add("@" + p.Name, p.GetValue(this));
            }
            string sql = "INSERT OR REPLACE INTO " + typeof(T).Name + " (" + string.Join(", ", kolommen.Select(p => p.Name))
                + ") VALUES (" + string.Join(", ", kolommen.Select(p => "@" + p.Name)) + ")";
            CSDatabase.ExecuteNonQuery(sql, parameters);
            if (nieuw)
            {
                using (SqliteCommand cmd = CSDatabase.Commando("SELECT last_insert_rowid()", null))
                {
                    sleutel.SetValue(this, Convert.ChangeType(cmd.ExecuteScalar(), sleutel.PropertyType));
                }
            }
        }

        internal static List<T> Lees(string filter, CSParameterCollection parameters, string volgorde)
        {
            string sql = "SELECT * FROM " + typeof(T).Name;
            if (!string.IsNullOrEmpty(filter))
            {
                sql += " WHERE " + filter;
            }
            if (!string.IsNullOrEmpty(volgorde))
            {
                sql += " ORDER BY " + volgorde;
            }
            List<T> lijst = new List<T>();
            using (SqliteCommand cmd = CSDatabase.Commando(sql, parameters))
            using (SqliteDataReader r = cmd.ExecuteReader())
            {
                while (r.Read())
                {
                    T obj = new T();
                    for (int i = 0; i < r.FieldCount; i++)
                    {
                        PropertyInfo p = typeof(T).GetProperty(r.GetName(i));
                        if (p != null && p.GetSetMethod() != null && !r.IsDBNull(i))
                        {
                            p.SetValue(obj, Convert.ChangeType(r.GetValue(i), p.PropertyType));
                        }
                    }
                    lijst.Add(obj);
                }
            }
            return lijst;
        }
    }

    public abstract class CSObject<T, TKey> : CSObject<T> where T : CSObject<T, TKey>, new()
    {
        public static new CSList<T, TKey> List()
        {
            return new CSList<T, TKey>("", new CSParameterCollection(), null);
        }

        /// <summary>The object with this key, or null.</summary>
        public static T Read(TKey key)
        {
            return ReadFirst(typeof(T).Name + "Id=@Sleutel", "@Sleutel", key);
        }
    }

    /// <summary>Read from the database the first time it is counted, indexed or enumerated.</summary>
    public class CSList<T> : IEnumerable<T> where T : CSObject<T>, new()
    {
        internal readonly string Filter;
        internal readonly CSParameterCollection Parameters;
        private readonly string mVolgorde;
        private List<T> mLijst;

        internal CSList(string filter, CSParameterCollection parameters, string volgorde)
        {
            Filter = filter;
            Parameters = parameters;
            mVolgorde = volgorde;
        }

        private List<T> Lijst
        {
            get { return mLijst ?? (mLijst = CSObject<T>.Lees(Filter, Parameters, mVolgorde)); }
        }

        public int Count
        {
            get { return Lijst.Count; }
        }

        public T this[int index]
        {
            get { return Lijst[index]; }
        }

        /// <summary>The same selection in the order of the given columns ("A, B DESC").</summary>
        public CSList<T> OrderedBy(string volgorde)
        {
            return new CSList<T>(Filter, Parameters, volgorde);
        }

        public IEnumerator<T> GetEnumerator()
        {
            return Lijst.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class CSList<T, TKey> : CSList<T> where T : CSObject<T, TKey>, new()
    {
        internal CSList(string filter, CSParameterCollection parameters, string volgorde) : base(filter, parameters, volgorde)
        {
        }

        public new CSList<T, TKey> OrderedBy(string volgorde)
        {
            return new CSList<T, TKey>(Filter, Parameters, volgorde);
        }
    }
}
