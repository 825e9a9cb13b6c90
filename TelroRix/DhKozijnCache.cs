using System;
using System.Collections.Generic;
using System.Linq;

namespace TelroRix
{
    /// <summary>
    /// Holds profile set lists keyed by a pair of fit shapes (pasvormen).
    /// </summary>
    internal class DhKozijnCache
    {
        private Dictionary<DhKozijnProfielSetCacheKey, List<DhKozijnProfielSet>> mProfielSetCache = new Dictionary<DhKozijnProfielSetCacheKey, List<DhKozijnProfielSet>>();

        /// <summary>
        /// Constructor
        /// </summary>
        public DhKozijnCache()
        {

        }

        /// <summary>
        /// Copy
        /// </summary>
        /// <param name="bron"></param>
        private DhKozijnCache(DhKozijnCache bron)
        {

        }

        /// <summary>
        /// A missing key returns null instead of throwing. This lookup uses both the key's hash and
        /// Equals.
        /// </summary>
        public List<DhKozijnProfielSet> this[DhKozijnProfielSetCacheKey key]
        {
            get
            {
                if (mProfielSetCache.ContainsKey(key))
                {
                    return mProfielSetCache[key];
                }
                return null;
            }
        }

        public Int32 Count => this.mProfielSetCache.Count;

        public void Add(DhKozijnProfielSetCacheKey key, List<DhKozijnProfielSetKader> profielsets)
        {
            // Each typed overload stores a new list holding the same profile set objects. Later
            // changes to the caller's list do not reach the cache.
            Add(key, profielsets.Cast<DhKozijnProfielSet>().ToList());
        }

        public void Add(DhKozijnProfielSetCacheKey key, List<DhKozijnProfielSetVleugel> profielsets)
        {
            Add(key, profielsets.Cast<DhKozijnProfielSet>().ToList());
        }

        public void Add(DhKozijnProfielSetCacheKey key, List<DhKozijnProfielSetBeglazing> profielsets)
        {
            Add(key, profielsets.Cast<DhKozijnProfielSet>().ToList());
        }

        public void Clear()
        {
            this.mProfielSetCache.Clear();
        }

        public Boolean ContainsKey(DhKozijnProfielSetCacheKey key)
        {
            // This is a linear scan on Equals alone. Equal keys give the same hash code, so the
            // indexer finds such a key as well.
            foreach (DhKozijnProfielSetCacheKey cacheKey in this.mProfielSetCache.Keys)
            {
                if (cacheKey.Equals(key))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Zoek naar een end-user profielset, dat minstens één pasvorm gemeenschappelijk heeft 
        /// met het formaat van de zoeksleutel
        /// </summary>
        /// <param name="zoeksleutel"></param>
        /// <returns></returns>
        public DhKozijnProfielSetCacheKey FindKey(DhKozijnProfielSetCacheKey zoeksleutel)
        {
            // Returns the stored key instance, not the search key. Among several equal keys, the
            // first in dictionary order wins.
            foreach (DhKozijnProfielSetCacheKey profielsetKey in this.mProfielSetCache.Keys)
            {
                if (profielsetKey.Equals(zoeksleutel))
                {
                    return profielsetKey;
                }
            }
            return null;
        }

        /// <summary>
        /// Zoek naar een end-user profielset, dat minstens één pasvorm gemeenschappelijk heeft 
        /// met het formaat van de opgegeven pasvormen.
        /// </summary>
        /// <param name="pasvormA"></param>
        /// <param name="pasvormB"></param>
        /// <returns></returns>
        public DhKozijnProfielSetCacheKey FindKey(DhKozijnPasvorm pasvormA, DhKozijnPasvorm pasvormB)
        {
            DhKozijnProfielSetCacheKey zoeksleutel = new DhKozijnProfielSetCacheKey(pasvormA, pasvormB);
            return FindKey(zoeksleutel);
        }

        public void Remove(DhKozijnProfielSetCacheKey key)
        {
            // An exact dictionary match is tried first. Only then is an Equals-equal stored key
            // looked up and removed.
            if (mProfielSetCache.ContainsKey(key))
            {
                mProfielSetCache.Remove(key);
            }
            else
            {
                DhKozijnProfielSetCacheKey match = FindKey(key);
                if (match != null && mProfielSetCache.ContainsKey(match))
                {
                    mProfielSetCache.Remove(match);
                }
            }
        }

        private void Add(DhKozijnProfielSetCacheKey key, List<DhKozijnProfielSet> profielsets)
        {
            // If the key is already present, the new list is dropped: the first list stored for a
            // key stays.
            if (!mProfielSetCache.ContainsKey(key))
            {
                mProfielSetCache.Add(key, profielsets);
            }
        }
    }
}
