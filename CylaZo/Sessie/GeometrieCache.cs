/*
 * Keeps computed geometry of type TValue in a general CacheManager keyed by TKey, and labels every
 * item with the name of one block operation type. The inner manager gets LeesGeometrie when it is
 * created, and uses it to turn raw bytes back into either a mesh list or a single DhGeGeometrie,
 * depending on TValue. The indexer reads items and Add stores them. Both report timing, and Add
 * also reports a memory difference, to MetriekenManager, but only while that manager has
 * listeners. Where a GeometrieCacheItem actually keeps its value depends on the shared
 * WaardeFunctie setting, not on the item alone.
 */
using DhGeometrie;
using CylaZo.Geometrie;
using CylaZo.Performance;
using CylaZo.Sessie;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

/// <summary>
/// Objecten die gecached kunnen worden tijdens het genereren van een woningtekening/ model
/// </summary>
namespace CylaZo.Sessie
{
    public class GeometrieCacheManager<TValue, TKey> : IEnumerable<KeyValuePair<TKey, GeometrieCacheItem<TValue>>>, ICacheConfiguratie
    {
        /// <summary>
        /// Inner store that does the real keeping, removal and directory handling; nearly every
        /// member here forwards to it. MaakCacheManager is the only shown code that sets it.
        /// </summary>
        CacheManager<TKey> m_CacheManager;
        /// <summary>
        /// Fixed at creation. Its ToString() is the operation string used both when storing and
        /// when reading, so an item is found only under the same operation type.
        /// </summary>
        BlokOperatieType m_BlokOperatieType;

        /// <summary>
        /// Hands LeesGeometrie to the inner manager as the function that rebuilds an item from a
        /// key, an operation string and a byte array.
        /// </summary>
        public static GeometrieCacheManager<TValue, TKey> MaakCacheManager(string naam, BlokOperatieType blokType) {
           return new GeometrieCacheManager<TValue, TKey> {
                m_CacheManager = new CacheManager<TKey>(naam,
                    new Func<TKey, string, byte[], CacheItem>(LeesGeometrie), blokType),
                m_BlokOperatieType = blokType
            };
        }

        /// <summary>
        /// Compares the exact runtime type of TValue, so a derived type does not match. Any TValue
        /// other than these two gives null, so no item is rebuilt from bytes.
        /// </summary>
        private static CacheItem LeesGeometrie(TKey sleutel, string optype, byte[] bytes) {
            if (typeof(TValue) == typeof(List<Geometrie.Mesh>)) {
                return LeesMeshes(sleutel, optype, bytes);
            }

            if (typeof(TValue) == typeof(DhGeGeometrie)) {
                return LeesDhg(sleutel, optype, bytes);
            }

            return null;
        }

        private static CacheItem LeesMeshes(TKey sleutel, string optype, byte[] bytes) {
            var rv = new GeometrieCacheItem<List<Geometrie.Mesh>>(sleutel.ToString(), optype);
            // An empty byte array gives an item whose geometry is never assigned, so without a
            // WaardeFunctie it reads back as null.
            if (bytes.Length == 0) {
                return rv;
            }

            var meshes = new List<Geometrie.Mesh>();

            using (var stream = new MemoryStream(bytes)) {
                using (var reader = new BinaryReader(stream)) {
                    // The order of reads fixes the layout: an Int32 mesh count, then for each mesh
                    // a bool, a string name, an Int32 transform count, that many transformations,
                    // one DhGeGeometrie and a final bool. A count of 2 means two such blocks back
                    // to back; any shift in order misreads everything after it.
                    var meshCount = reader.ReadInt32();
                    for (int i = 0; i < meshCount; i++) {
                        var ismat = reader.ReadBoolean();
                        var naam = reader.ReadString();
                        var transformCount = reader.ReadInt32();
                        var transforms = new List<DhGeTransformatie>();
                        for (int j = 0; j < transformCount; j++) {
                            var transform = new DhGeTransformatie();
                            transform.Read(reader);
                            transforms.Add(transform);
                        }
                        var dhgGeometry = new DhGeGeometrie();
                        dhgGeometry.Read(reader);
                        var catchColorFaces = reader.ReadBoolean();
                        var mesh = new Geometrie.Mesh(naam, dhgGeometry, ismat, catchColorFaces, transforms);
                        meshes.Add(mesh);
                    }
                }
            }
            // Assigned only after all meshes are read, through the setter, so with a WaardeFunctie
            // the list goes there and not into the item.
            rv.Geometrie = meshes;

            return rv;
        }

        private static CacheItem LeesDhg(TKey sleutel, string optype, byte[] bytes) {
            var rv = new GeometrieCacheItem<DhGeGeometrie>(sleutel.ToString(), optype);
            if (bytes.Length == 0) {
                return rv;
            }

            using (var stream = new MemoryStream(bytes)) {
                using (var reader = new BinaryReader(stream)) {
                    var g = new DhGeGeometrie();
                    // The whole byte array holds one serialized geometry, with no count in front.
                    g.Read(reader);
                    rv.Geometrie = g;
                }
            }
            return rv;
        }

        public string Naam {
            get {
                return m_CacheManager.Naam;
            }
        }

        public CacheHitStatus ContainsKey(TKey naam) {
            // Gives the inner manager's CacheHitStatus rather than a plain bool, so callers can
            // tell more than found or not found.
            return m_CacheManager.BevatSleutel(naam);
        }

        public TValue this[TKey naam] {
            get {
                var opString = m_BlokOperatieType.ToString();
                var result = m_CacheManager.GeefItem(naam, opString);
                // Fails both when nothing is found and when the stored item has another type;
                // either way the caller gets default(TValue), which is null for reference types.
                if (!(result.Item1 is GeometrieCacheItem<TValue> item)) {
                    return default(TValue);
                }

                // A metric is recorded only on a hit. The cast truncates the duration, so 12.7 ms
                // is logged as 12.
                if (MetriekenManager.HeeftLuisteraars()) {
                    MetriekenManager.Meet(new BlokOperatie {
                        LogType = LogType.CacheHit,
                        Operatie = m_BlokOperatieType,
                        Sleutel = naam.ToString(),
                        TijdsduurMs = (long)result.Item2.TotalMilliseconds
                    }, item.Geometrie);
                }
                return item.Geometrie;
            }
        }

        /// <summary>
        /// With no startMeting, the logged time and memory difference both stay 0, and the stored
        /// duration stays TimeSpan.MinValue.
        /// </summary>
        internal void Add(TKey key, TValue geometrie, GeometrieCacheMeting startMeting, string relatie = null) {
            if (MetriekenManager.HeeftLuisteraars()) {
                var metingDatum = DateTime.Now;
                long tijdMs = 0;
                long geheugenVerschil = 0;
                if (startMeting != null) {
                    var metingDuur = metingDatum - startMeting.TijdMeting;
                    geheugenVerschil = MeetGeheugen() - startMeting.GeheugenMeting;
                    // Convert.ToInt64 rounds to the nearest whole number, so 12.7 ms is logged as
                    // 13 here. The indexer's cast gives 12 for the same duration.
                    tijdMs = Convert.ToInt64(metingDuur.TotalMilliseconds);
                }

                MetriekenManager.Meet(new BlokOperatie {
                    LogType = LogType.BlokOperatie,
                    Operatie = m_BlokOperatieType,
                    Sleutel = key.ToString(),
                    TijdsduurMs = tijdMs,
                    Geheugen = geheugenVerschil
                }, geometrie);
            }

            var sleutel = key.ToString();
            var opString = m_BlokOperatieType.ToString();
            // TimeSpan.MinValue marks an unknown computation time for BewaarItem. DateTime.Now is
            // read again below, so this duration can be slightly longer than the logged tijdMs.
            TimeSpan berekeningsDuur = TimeSpan.MinValue;

            if (startMeting != null) {
                berekeningsDuur = DateTime.Now - startMeting.TijdMeting;
            }

            // The initializer goes through the Geometrie setter, so under a WaardeFunctie the
            // value is handed to that function immediately.
            var item = new GeometrieCacheItem<TValue>(sleutel, opString) {
                Geometrie = geometrie,
            };

            m_CacheManager.BewaarItem(item, key, berekeningsDuur, relatie);
        }

        internal void Remove(TKey key) {
            m_CacheManager.VerwijderItem(key);
        }

        public void Clear() {
            m_CacheManager.MaakLeeg();
        }

        /// <summary>
        /// Call this before the computation starts and pass the result to Add, which subtracts it
        /// from its own readings.
        /// </summary>
        internal GeometrieCacheMeting MeetBeginBerekening() {
            var tijdMeting = DateTime.Now;
            var geheugenMeting = MeetGeheugen();
            return new GeometrieCacheMeting {
                GeheugenMeting = geheugenMeting,
                TijdMeting = tijdMeting
            };
        }

        private static long MeetGeheugen() {
            long geheugenMeting = 0;
            if (GeometrieCacheManagerSetting.GeheugenMetingActief) {
                // Passing true forces a garbage collection before the reading, which is costly.
                // That is why it only runs when GeheugenMetingActief is set; otherwise 0 is
                // returned, so the memory difference becomes 0.
                geheugenMeting = GC.GetTotalMemory(true);
            }
            return geheugenMeting;
        }

        public IEnumerator<KeyValuePair<TKey, GeometrieCacheItem<TValue>>> GetEnumerator() {
            // The as cast yields null values for items of another type, while their keys are still
            // listed.
            return m_CacheManager.Select(kv => new KeyValuePair<TKey, GeometrieCacheItem<TValue>>(kv.Key, kv.Value as GeometrieCacheItem<TValue>)).GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
            return GetEnumerator();
        }

        public string GeefCacheDirectory() {
            return m_CacheManager.GeefCacheDirectory();
        }

        public void ZetCacheDirectory(string cacheDirectory, bool alleenLezen) {
            m_CacheManager.ZetCacheDirectory(cacheDirectory, alleenLezen);
        }

        public BlokOperatieType GeefOpType() {
            return m_BlokOperatieType;
        }

    }

    /// <summary>
    /// Snapshot taken by MeetBeginBerekening. GeheugenMeting is 0 when memory measurement is off.
    /// </summary>
    public class GeometrieCacheMeting {
        public long GeheugenMeting;
        public DateTime TijdMeting;
    }

    public class GeometrieCacheItem<T> : CacheItem {

        /// <summary>
        /// When a WaardeFunctie is set, reading and writing go through it, keyed by the key and
        /// operation strings, and m_Geometrie is neither read nor written.
        /// </summary>
        public T Geometrie {
            get {
                if (GeometrieCacheManagerSetting.WaardeFunctie != null) {
                    return (T)GeometrieCacheManagerSetting.WaardeFunctie.Geef(keyString, opString);
                }
                else {
                    return m_Geometrie;
                }
            }
            set {
                if (GeometrieCacheManagerSetting.WaardeFunctie != null) {
                    GeometrieCacheManagerSetting.WaardeFunctie.Zet(keyString, opString, value);
                }
                else {
                    m_Geometrie = value;
                }
            }
        }

        private T m_Geometrie;
        private string keyString;
        private string opString;

        public override void LeesItem(string fname) {
        }

        public override void SchrijfItem(string fname) {
        }

        public GeometrieCacheItem(string keyString, string opString) {
            this.keyString = keyString;
            this.opString = opString;
        }

        /// <summary>
        /// Without a WaardeFunctie an item always counts as cached. With one, it counts only while
        /// the function gives a non-null value for this key and operation string.
        /// </summary>
        public override bool InCache(string p) {
            if (GeometrieCacheManagerSetting.WaardeFunctie == null) {
                // zonder waardefunctie geldt het item als gecached
                return true;
            }
            return GeometrieCacheManagerSetting.WaardeFunctie.Geef(keyString, opString) != null;
        }
    }

    /// <summary>
    /// Groups 2D and 3D sub-models with image and model definitions.
    /// </summary>
    public class GeometrieDelen {
        public DhGeDefinities AfbeeldDefinities { get; private set; }
        public DhGeModelDefinities ModelDefinities { get; private set; }
        public Dictionary<string, List<Deelmodel2D>> Deelmodellen2D { get; private set; }
        public List<Deelmodel3D> Deelmodellen3D { get; private set; }

        public GeometrieDelen(List<Deelmodel3D> deelmodellen3D = null, Dictionary<string, List<Deelmodel2D>> deelmodellen2D = null, DhGeDefinities afbeeldDefinities = null, DhGeModelDefinities modelDefinities = null) {
            // Each null argument is replaced by a new empty instance, and the setters are private,
            // so after construction none of these properties is null.
            Deelmodellen2D = deelmodellen2D ?? new Dictionary<string, List<Deelmodel2D>>();
            Deelmodellen3D = deelmodellen3D ?? new List<Deelmodel3D>();
            AfbeeldDefinities = afbeeldDefinities ?? new DhGeDefinities();
            ModelDefinities = modelDefinities ?? new DhGeModelDefinities();
        }
    }
}
