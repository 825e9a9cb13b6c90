/*
 * Groups profile placements (DhKozijnProfielPlaatsing) by segment, in a dictionary whose lookups
 * fall back from an exact key to any stored segment for which ZelfdeDragerKozijnen holds. Every
 * public operation first resolves the caller's segment through LijstItem, so segments that match
 * that way share one list. Add creates entries, Remove drops a key once its list empties, and
 * Replace swaps one placement for another. A nested debugger proxy shows each entry as a key/value
 * pair whose key can be changed in the debugger.
 */
using DhGeometrie;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace TelroRix
{
    [DebuggerDisplay("Count = {mVerlengden.Count}")]
    [DebuggerTypeProxy(typeof(DhKozijnProfielVerlengdenDebugView))]
    public class DhKozijnProfielVerlengden
    {
        private const string mKlasseNaam = "TelroRix.DhKozijnProfielVerlengden";
        private const int mKlasseVersie = 1;

        /// <summary>
        /// Each key maps to the list of placements stored for it; keys that resolve through
        /// LijstItem share this one list rather than getting their own.
        /// </summary>
        private Dictionary<DhGeSegment, List<DhKozijnProfielPlaatsing>> mVerlengden = new Dictionary<DhGeSegment, List<DhKozijnProfielPlaatsing>>();

        public DhKozijnProfielVerlengden()
        {
        }

        /// <summary>
        /// Copy constructor: each key gets a new list, but the placement objects in it are the same
        /// instances as in the source.
        /// </summary>
        private DhKozijnProfielVerlengden(DhKozijnProfielVerlengden bron)
        {
            foreach (DhGeSegment segment in bron.List())
            {
                mVerlengden.Add(segment, new List<DhKozijnProfielPlaatsing>(bron[segment]));
            }
        }

        /// <summary>
        /// Returns the stored list itself, so changes to it change the collection. An unknown
        /// segment gets a new empty list that is not stored, so adding to that list has no effect.
        /// </summary>
        public List<DhKozijnProfielPlaatsing> this[DhGeSegment segment]
        {
            get
            {
                DhGeSegment item = LijstItem(segment);
                // The cast to object makes this a reference null test that skips any == operator
                // DhGeSegment may define.
                if ((object)item != null)
                {
                    return mVerlengden[item];
                }

                return new List<DhKozijnProfielPlaatsing>();
            }
        }

        public void Add(DhGeSegment segment, DhKozijnProfielPlaatsing plaatsing)
        {
            DhGeSegment item = LijstItem(segment);
            // When no key matches, the caller's segment becomes the new key. Otherwise the
            // placement joins the matched key's list, which may be stored under a different
            // segment than the one passed in.
            if ((object)item == null)
            {
                List<DhKozijnProfielPlaatsing> lijst = new List<DhKozijnProfielPlaatsing>();
                lijst.Add(plaatsing);
                mVerlengden.Add(segment, lijst);
                return;
            }
            mVerlengden[item].Add(plaatsing);
        }

        public void AddRange(DhGeSegment segment, List<DhKozijnProfielPlaatsing> plaatsingen)
        {
            foreach (DhKozijnProfielPlaatsing plaatsing in plaatsingen)
            {
                Add(segment, plaatsing);
            }
        }

        public void Clear()
        {
            mVerlengden.Clear();
        }

        public DhKozijnProfielVerlengden Copy()
        {
            return new DhKozijnProfielVerlengden(this);
        }

        /// <summary>
        /// Returns the stored key that the placement's own segment resolves to, or null when there
        /// is none.
        /// </summary>
        public DhGeSegment Key(DhKozijnProfielPlaatsing plaatsing)
        {
            return LijstItem(plaatsing.Segment);
        }

        /// <summary>
        /// Returns a snapshot of the keys, so adding or removing entries while looping over the
        /// result does not disturb the loop.
        /// </summary>
        public List<DhGeSegment> List()
        {
            List<DhGeSegment> key = new List<DhGeSegment>();

            foreach (DhGeSegment segment in mVerlengden.Keys)
            {
                key.Add(segment);
            }

            return key;
        }

        public void Replace(DhGeSegment segment, DhKozijnProfielPlaatsing oudePlaatsing, DhKozijnProfielPlaatsing nieuwePlaatsing)
        {
            DhGeSegment item = LijstItem(segment);
            if ((object)item != null && mVerlengden.ContainsKey(item))
            {
                List<DhKozijnProfielPlaatsing> plaatsingen = mVerlengden[item];
                // Removes the old placement by equality when it is in the list. Otherwise it
                // removes the first placement whose segment matches by EqualsKozijnen. The new
                // placement is added in both cases, even if nothing was removed.
                if (plaatsingen.Contains(oudePlaatsing))
                {
                    plaatsingen.Remove(oudePlaatsing);
                }
                else
                {
                    DhKozijnProfielPlaatsing plaatsing = plaatsingen.Find(c => c.Segment.EqualsKozijnen(oudePlaatsing.Segment));
                    if (plaatsing != null)
                    {
                        plaatsingen.Remove(plaatsing);
                    }
                }

                plaatsingen.Add(nieuwePlaatsing);
            }
        }

        public void Remove(DhGeSegment segment, DhKozijnProfielPlaatsing plaatsing)
        {
            DhGeSegment item = LijstItem(segment);
            if ((object)item != null)
            {
                List<DhKozijnProfielPlaatsing> lijst = mVerlengden[item];
                lijst.Remove(plaatsing);
                // Example: a key holding one placement loses its entry here when that placement is
                // removed, and the indexer then returns a new empty list.
                if (lijst.Count == 0)
                {
                    mVerlengden.Remove(item);
                }
            }
        }

        public void RemoveRange(DhGeSegment segment, List<DhKozijnProfielPlaatsing> plaatsingen)
        {
            foreach (DhKozijnProfielPlaatsing plaatsing in plaatsingen)
            {
                Remove(segment, plaatsing);
            }
        }

        public void RemoveAll(DhGeSegment segment)
        {
            DhGeSegment item = LijstItem(segment);
            if ((object)item != null)
            {
                // Unlike Remove, this keeps the key with an empty list, so later lookups still
                // resolve to it.
                mVerlengden[item].Clear();
            }
        }

        private DhGeSegment LijstItem(DhGeSegment segment)
        {
            // Resolves the exact dictionary key first. If there is none, it takes the first stored
            // key the dictionary enumerates for which ZelfdeDragerKozijnen holds. It returns null
            // when neither is found.
            DhGeSegment zoekSegment = null;
            if (mVerlengden.ContainsKey(segment))
            {
                zoekSegment = segment;
            }
            else
            {
                List<DhGeSegment> lijst = mVerlengden.Keys.Where(c => c.ZelfdeDragerKozijnen(segment)).ToList();
                if (lijst.Count > 0)
                {
                    zoekSegment = lijst[0];
                }
            }

            return zoekSegment;
        }

        private class DhKozijnProfielVerlengdenDebugView
        {
            private DhKozijnProfielVerlengden dic;

            public DhKozijnProfielVerlengdenDebugView(DhKozijnProfielVerlengden dic)
            {
                this.dic = dic;
            }

            /// <summary>
            /// RootHidden makes the debugger list the pairs directly under the collection instead
            /// of under a Keys node.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.RootHidden)]
            public DhKozijnProfielVerlengdenKeyValuePair[] Keys
            {
                get
                {
                    DhKozijnProfielVerlengdenKeyValuePair[] items = new DhKozijnProfielVerlengdenKeyValuePair[dic.mVerlengden.Count];
                    int i = 0;
                    foreach (DhGeSegment segment in dic.mVerlengden.Keys)
                    {
                        items[i] = new DhKozijnProfielVerlengdenKeyValuePair(dic, segment, dic.mVerlengden[segment]);
                        ++i;
                    }
                    return items;
                }
            }
        }
    }

    /// <summary>
    /// Shows each entry with the begin and end coordinates of its segment as the name and the
    /// placement count as the value.
    /// </summary>
    [DebuggerDisplay("Aantal = {value.Count}", Name = "{key.BeginPunt.x}, {key.BeginPunt.y}, {key.BeginPunt.z} | {key.EindPunt.x}, {key.EindPunt.y}, {key.EindPunt.z}")]
    internal class DhKozijnProfielVerlengdenKeyValuePair
    {
        private DhKozijnProfielVerlengden dic;
        private DhGeSegment key;
        private List<DhKozijnProfielPlaatsing> value;

        public DhKozijnProfielVerlengdenKeyValuePair(DhKozijnProfielVerlengden dic, DhGeSegment key, List<DhKozijnProfielPlaatsing> value)
        {
            this.dic = dic;
            this.key = key;
            this.value = value;
        }

        public DhGeSegment Key
        {
            get
            {
                return key;
            }
            set
            {
                // Copies the list first because the indexer returns the stored list, which
                // RemoveAll clears. Without the copy, the placements would be lost before they are
                // re-added under the new key.
                List<DhKozijnProfielPlaatsing> lijst = new List<DhKozijnProfielPlaatsing>(dic[key]);
                dic.RemoveAll(key);
                key = value;
                dic.AddRange(key, lijst);
            }
        }

        public List<DhKozijnProfielPlaatsing> Value
        {
            get
            {
                return value;
            }
            // This replaces only this pair's reference. The collection keeps its own list
            // unchanged.
            set
            {
                this.value = value;
            }
        }
    }
}
