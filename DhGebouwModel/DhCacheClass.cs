/*
 * Keeps, per thread and per closed type T, a list of instance-to-object pairs. The list is only
 * filled while DhCacheUserContext.UseCache allows it, and entries are looked up by instance. Every
 * new cache registers itself with DhCacheUserContext.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DhObject;

namespace DhGebouwModel
{
    /// <summary>
    /// Klasse die voorziet in het caching van lezen en schrijfwerk naar de database.
    /// </summary>
    public class DhCacheClass<T> : IDhCacheClass
    {
        /// <summary>
        /// ThreadStatic runs this initializer only on the first thread that touches the type; other
        /// threads start with null, hence the null checks and GetThreadStaticList.
        /// </summary>
        [ThreadStatic]
        private static List<Tuple<DhInstantie, object>> mCache = new List<Tuple<DhInstantie, object>>();


        public DhCacheClass()
        {
            DhCacheUserContext.RegisterCache(this);
        }

        public static bool UseCache()
        {
            return DhCacheUserContext.UseCache();
        }

        #region IDhCacheClass Members

        public void ClearCache()
        {
            // Replaces only the calling thread's list; other threads keep theirs.
            mCache = new List<Tuple<DhInstantie, object>>();
        }

        #endregion

        protected object FindInList(DhInstantie instantie)
        {
            if (mCache == null)
                return null;

            // Yields the value of the earliest pair whose key equals instantie by ==, or null;
            // AddToCache keeps duplicates, so later pairs for the same instance are never
            // returned.
            return GetThreadStaticList()
                .Where(x => x.Item1 == instantie)
                .FirstOrDefault()
                ?.Item2;
        }

        public void AddToCache(DhInstantie Instantie, object pakket)
        {
            if (DhCacheClass<T>.UseCache())
            {
                GetThreadStaticList().Add(Tuple.Create(Instantie, pakket));
            }
        }

        protected List<Tuple<DhInstantie, object>> GetThreadStaticList()
        {
            if (mCache == null)
                mCache = new List<Tuple<DhInstantie, object>>();

            return mCache;
        }
    }
}
