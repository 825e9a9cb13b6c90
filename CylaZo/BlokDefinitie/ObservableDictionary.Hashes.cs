using System.Collections.Generic;

namespace CylaZo.BlokDefinitie
{
    /// <summary>
    /// A read-only dictionary (a definition loaded for viewing) looks its keys up in a hash index
    /// instead of scanning the pairs; the index is built by PopulateHashesIfNecessary.
    /// </summary>
    public partial class ObservableDictionary<TKey, TValue>
    {
        private Dictionary<TKey, ObservableKeyValuePair<TKey, TValue>> mHashes;

        public bool ReadOnly { get; set; }

        public void PopulateHashesIfNecessary()
        {
            if (mHashes != null && mHashes.Count == Count)
                return;
            mHashes = new Dictionary<TKey, ObservableKeyValuePair<TKey, TValue>>();
            // The first pair of a key wins, as in the scanning lookups.
            foreach (var kv in this)
                if (kv.Key != null && !mHashes.ContainsKey(kv.Key))
                    mHashes.Add(kv.Key, kv);
        }

        /// <summary>
        /// True when the index answers: only while read-only and built. gevonden is then the
        /// pair of the key, or null when the key is absent.
        /// </summary>
        private bool GeefHash(TKey key, out ObservableKeyValuePair<TKey, TValue> gevonden)
        {
            gevonden = null;
            if (!ReadOnly || mHashes == null || key == null)
                return false;
            mHashes.TryGetValue(key, out gevonden);
            return true;
        }
    }
}
