/*
 * Memoizes an instance's name and its named property values per wuid in two static dictionaries
 * shared across the whole process. Later calls with the same wuid return the first stored result
 * and never read the passed instance again. A null wuid returns null and stores nothing.
 */
using System.Collections.Generic;
using DhObject;

namespace PelveNor
{
    public class InstantieVanWuidCache
    {
        private static Dictionary<string, object> mEigenschapCache = new Dictionary<string, object>();
        private static Dictionary<string, string> mNaamCache = new Dictionary<string, string>();

        public static string GeefNaam(string wuid, DhInstantie instantie)
        {
            if (wuid == null)
            {
                return null;
            }

            if (mNaamCache.ContainsKey(wuid))
            {
                return mNaamCache[wuid];
            }

            var ret = instantie.Naam;
            mNaamCache.Add(wuid, ret);
            return ret;
        }

        public static object GeefEigenschap(string eigenschap, string wuid, DhInstantie instantie)
        {
            if (wuid == null)
            {
                return null;
            }

            // The key joins property and wuid, e.g. "Hoogte" and "abc" give "Hoogte van abc", so
            // each property of one wuid gets its own entry.
            var key = eigenschap + " van " + wuid;
            if (mEigenschapCache.ContainsKey(key))
            {
                return mEigenschapCache[key];
            }

            // A missing item yields null, which is cached too.
            var ret = instantie.Items[eigenschap]?.Waarde;
            mEigenschapCache.Add(key, ret);
            return ret;
        }
    }
}
