/*
 * Caches computed geometry items by key in memory and, when a cache directory is set, in files on
 * disk. GeefItem checks memory first, then reads a file through the reader given to the
 * constructor and keeps the result in memory. BewaarItem writes a file if none exists and the
 * cache is writable, then keeps the item in memory unless one is already there. File access of one
 * closed CacheManager<T> type shares a static lock. GeometrieCacheManagerSetting separately holds
 * static settings: a value-lookup object and a memory-measurement flag.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;

using Common.Logging;

using DhGeometrie;

using CylaZo.Geometrie;
using CylaZo.Performance;

namespace CylaZo.Sessie
{
    /// <summary>Aan Geometriecachemanager te geven voorschrift voor retourneren waarden in een GeometrieCachemanager door bijvoorbeeld opvragen in application store</summary>
    public class GeometrieCacheManagerSetting
    {
        /// <summary>Voorschrift voor retourneren waarden in een GeometrieCachemanager door bijvoorbeeld opvragen in application store</summary>
        public interface IGeometrieWaardeReferentie
        {
            /// <summary>Geef de lopende waarde van de gespecificeerde sleutel.</summary>
            /// <param name="sleutel">sleutel voor naam van het gevraagde waarde</param>
            /// <param name="operatie">operatie voor de performancegegevens</param>
            /// <returns>Waarde horende bij de gespecificeerde sleutel</returns>
            object Geef(string sleutel, string operatie);
            /// <summary>zet de de gespecificeerde lopende waarde.</summary>
            /// <param name="sleutel">sleutel voor naam waarde</param>
            /// <param name="operatie">operatie voor de performancegegevens</param>
            /// <param name="waarde">waarde horende bij de gespecificeerde sleutel</param>
            void Zet(string sleutel, string operatie, object waarde);
        }
        /// <summary>Aan Geometriecachemanager te geven voorschrift voor retourneren waarden in een GeometrieCachemanager door bijvoorbeeld opvragen in application store</summary>
        private static IGeometrieWaardeReferentie ms_WaardeReferentieFunctie;
        /// <summary>Op moet geheugengebruik wordt gemeten</summary>
        public static bool GeheugenMetingActief
        {
            get;
            set;
        }
        /// <summary>Functie-object voor retourneren waarden</summary>
        public static IGeometrieWaardeReferentie WaardeFunctie
        {
            // Has its own storage, separate from the field behind ZetWaardeReferentieFunctie and
            // GeefWaardeReferentieFunctie; setting one leaves the other unchanged.
            get;
            set;
        }
        /// <summary>Zet het functieobject voor het retourneren van een waarde</summary>
        /// <param name="waardefunc">Functieobject waardebepaling</param>
        public static void ZetWaardeReferentieFunctie(IGeometrieWaardeReferentie waardefunc)
        {
            ms_WaardeReferentieFunctie = waardefunc;
        }
        /// <summary>Geef het functieobject voor het retourneren van een waarde</summary>
        public static IGeometrieWaardeReferentie GeefWaardeReferentieFunctie()
        {
            return ms_WaardeReferentieFunctie;
        }
    }

    public class CacheManager<T> : IEnumerable<KeyValuePair<T, CacheItem>>
    {
        private static ILog m_Logger = LogManager.GetLogger<CacheManager<T>>();

        private ConcurrentDictionary<T, CacheMangerItem> m_Dictionary = new ConcurrentDictionary<T, CacheMangerItem>();

        /// <summary>
        /// Static in a generic class, so there is one lock per closed type: all managers with the
        /// same T serialize file reads and writes on it, while managers with a different T do not.
        /// </summary>
        static object ms_FileLock = new object();

        public string Naam { get; private set; }

        /// <summary>
        /// Cache directory; null turns off every disk step, because GeefCacheFilename then returns
        /// null.
        /// </summary>
        public string m_FileCache { get; set; }
        /// <summary>
        /// When true, BewaarItem never writes files, but GeefItem still reads them.
        /// </summary>
        public bool m_FileCacheAlleenLezen { get; set; }
        public BlokOperatieType BlokType { get; private set; }

        /// <summary>
        /// Each match is replaced by an underscore to build the readable part of a cache file name.
        /// </summary>
        private static Regex ms_CleanupFileSleutel = new Regex(@"[\r\n/:?\\\+<>]");
        /// <summary>
        /// Turns a file's bytes back into an item given the key and operation type; when null,
        /// files are never read.
        /// </summary>
        Func<T, string, byte[], CacheItem> Reader;

        public CacheManager(string naam, Func<T, string, byte[], CacheItem> reader, BlokOperatieType bloktype)
        {
            this.Naam = naam;
            this.Reader = reader;
            this.BlokType = bloktype;
        }

        /// <summary>
        /// Returns the item with its load time: zero for a memory hit, and for a disk hit the time
        /// from before taking the lock to after storing in memory. Returns null when the key is in
        /// neither place or no Reader is set.
        /// </summary>
        public Tuple<CacheItem, TimeSpan> GeefItem(T sleutel, string optype)
        {
            CacheMangerItem cmi;
            if (this.m_Dictionary.TryGetValue(sleutel, out cmi))
            {
                cmi.LaatstekeerOpgevraagd = DateTime.Now;
                return new Tuple<CacheItem, TimeSpan>(cmi.Item, new TimeSpan());
            }
            else
            {
                var filenaam = this.GeefCacheFilename(sleutel);
                if (filenaam != null)
                {
                    ResourceMeting meting = ResourceMeting.Meting;

                    byte[] bytes = null;
                    DateTime start = DateTime.Now;
                    lock (CacheManager<T>.ms_FileLock)
                    {
                        // Time spent waiting for the lock; anything above 10 ms is logged as a
                        // warning.
                        var lockduur = (DateTime.Now - start).TotalMilliseconds;
                        if (lockduur > 10)
                        {
                            m_Logger.WarnFormat("Wachten op filelock {0} ms", lockduur);
                        }

                        if (this.Reader != null && File.Exists(filenaam))
                        {
                            m_Logger.Info("Lezen vanaf cache: " + sleutel);

                            // Only the raw read happens under the lock; the Reader deserializes
                            // outside it, so other threads wait only for disk access.
                            bytes = File.ReadAllBytes(filenaam);
                        }
                    }

                    if (bytes != null)
                    {
                        CacheItem item = this.Reader(sleutel, optype, bytes);
                        MetriekenManager.MeetOperatieDiskCache(meting, BlokType, sleutel.ToString(), null, null, Uitvoer.Onbekend);
                        var cachedItem = new CacheMangerItem() { BerekeningsDuur = TimeSpan.Zero, Item = item, LaatstekeerOpgevraagd = DateTime.Now };
                        this.m_Dictionary[sleutel] = cachedItem;

                        var stop = DateTime.Now;
                        m_Logger.Info("Lezen cache geometrie: " + (stop - start).TotalMilliseconds + ", sleutel=" + sleutel);
                        return new Tuple<CacheItem, TimeSpan>(item, stop - start);
                    }
                }
            }
            return null;
        }

        string BerekenMD5Hash(string input)
        {
            // Use input string to calculate MD5 hash
            MD5 md5 = System.Security.Cryptography.MD5.Create();
            // The key is ASCII-encoded, hashed and written as uppercase hex, always 32 characters
            // because MD5 yields 16 bytes.
            byte[] inputBytes = System.Text.Encoding.ASCII.GetBytes(input);
            byte[] hash = md5.ComputeHash(inputBytes);

            // Convert the byte array to hexadecimal string
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < hash.Length; i++)
            {
                sb.Append(hash[i].ToString("X2"));
            }
            return sb.ToString();
        }

        /// <summary>
        /// Writes the file only when a writable directory is set and the file does not yet exist,
        /// then keeps the item in memory. If the key is already in memory, the existing item is
        /// returned and the new one is dropped, so callers should use the return value.
        /// </summary>
        public CacheItem BewaarItem(CacheItem item, T sleutel, TimeSpan berekeningsDuur, string relatie)
        {
            var filename = this.GeefCacheFilename(sleutel);
            if (!this.m_FileCacheAlleenLezen && filename != null)
            {
                lock (CacheManager<T>.ms_FileLock)
                {
                    if (!File.Exists(filename))
                    {
                        // Moet mogelijk opgebouwd worden
                        var dirName = Path.GetDirectoryName(filename);
                        if (!Directory.Exists(dirName))
                        {
                            Directory.CreateDirectory(dirName);
                        }

                        var start = DateTime.Now;

                        var geometrieObject = CacheManager<T>.SchrijfItem(item, filename);
                        if (relatie != null && geometrieObject != null)
                        {
                            // Names a file next to the cache file after the relation, with slashes
                            // and backslashes turned into underscores, and lists the geometry's
                            // parameter names one per line; only single-geometry items produce it,
                            // since mesh lists make SchrijfItem return null.
                            var relname = Path.Combine(Path.GetDirectoryName(filename), relatie.Replace('\\', '_').Replace('/', '_') + ".params.txt");
                            var variabelen = geometrieObject.Parameters.Cast<DhGeParameter>().Select(param => param.Naam);
                            File.WriteAllLines(relname, variabelen);
                        }

                        var stop = DateTime.Now;
                        m_Logger.TraceFormat("Schrijven naar de cache: {0}, sleutel={1}", (stop - start).TotalMilliseconds, sleutel);
                    }
                }
            }

            CacheMangerItem cmi;
            if (this.m_Dictionary.TryGetValue(sleutel, out cmi))
            {
                m_Logger.DebugFormat("Item {0} bestaat al in de cache. Onnodig uitgerekend. ({1} ms)", sleutel, berekeningsDuur.TotalMilliseconds);
                return cmi.Item;
            }

            // cmi still holds its default value here; as a struct it is filled in and then
            // assigned back into the dictionary.
            cmi.Item = item;
            cmi.BerekeningsDuur = berekeningsDuur;
            cmi.LaatstekeerOpgevraagd = DateTime.Now;

            this.m_Dictionary[sleutel] = cmi;

            return item;
        }

        /// <summary>
        /// Mesh lists use a binary layout: the mesh count, then per mesh the can-be-cut flag, key,
        /// transformation count, each transformation, the geometry and the selectable flag, which a
        /// reader must consume in that order. A single DhGeGeometrie writes itself and is returned;
        /// other items or a null geometry write nothing.
        /// </summary>
        static DhGeGeometrie SchrijfItem(CacheItem item, string fname)
        {
            if (item is GeometrieCacheItem<List<Mesh>> mgc)
            {
                using (var bs = new BinaryWriter(File.Open(fname, FileMode.Create)))
                {
                    bs.Write(mgc.Geometrie.Count());
                    foreach (var mesh in mgc.Geometrie)
                    {
                        bs.Write(mesh.KanDoorgesnedenWorden);
                        bs.Write(mesh.Key);

                        bs.Write(mesh.Transformaties.Count());
                        foreach (var tf3 in mesh.Transformaties)
                        {
                            tf3.Write(bs);
                        }
                        mesh.Geometrie.Write(bs);

                        bs.Write(mesh.Selecteerbaar);
                    }
                }
                return null;
            }
            else if (item is GeometrieCacheItem<DhGeGeometrie> wc && wc.Geometrie != null)
            {
                wc.Geometrie.Write(fname);
                return wc.Geometrie;
            }
            return null;
        }

        /// <summary>
        /// Builds directory/Naam_hash_cleanedkey.cache.dhg. The cleaned key is lossy and cut to 100
        /// characters, so the MD5 of the full key keeps distinct keys apart: "a/b" and "a:b" both
        /// clean to "a_b" but hash differently.
        /// </summary>
        private string GeefCacheFilename(T sleutel)
        {
            if (this.m_FileCache != null)
            {
                var s = sleutel.ToString();

                var md5Hash = BerekenMD5Hash(s);

                var bestandsnaam = ms_CleanupFileSleutel.Replace(sleutel.ToString(), "_");
                if (bestandsnaam.Length > 100)
                    bestandsnaam = bestandsnaam.Substring(0, 100);

                return Path.Combine(this.m_FileCache, this.Naam + "_" + md5Hash + "_" + bestandsnaam + ".cache.dhg");
            }
            return null;
        }

        public void VerwijderItem(T sleutel)
        {
            // TryRemove is thread-safe on its own; the lock only excludes other code locking the
            // same dictionary. A missing key just logs a warning.
            lock (this.m_Dictionary)
            {
                CacheMangerItem item;
                if (!this.m_Dictionary.TryRemove(sleutel, out item))
                {
                    m_Logger.Warn("Verwijderen van item uit dictionary niet gelukt");
                }
            }
        }

        /// <summary>
        /// Reports where the key is without loading anything: memory first, calling the item's
        /// InCache with the key text and ignoring the result, then whether the cache file exists.
        /// </summary>
        internal CacheHitStatus BevatSleutel(T naam)
        {
            if (this.m_Dictionary.ContainsKey(naam))
            {
                this.m_Dictionary[naam].Item.InCache(naam.ToString());
                return CacheHitStatus.GevondenInMemory;
            }

            var f = this.GeefCacheFilename(naam);
            if (f != null & File.Exists(f))
            {
                return CacheHitStatus.GevondenOpDisk;
            }

            return CacheHitStatus.NietGevonden;
        }

        internal void MaakLeeg()
        {
            // Only memory is cleared; cache files stay on disk and are read again by the next
            // GeefItem.
            this.m_Dictionary.Clear();
        }

        public IEnumerator<KeyValuePair<T, CacheItem>> GetEnumerator()
        {
            return this.m_Dictionary.Select(kv => new KeyValuePair<T, CacheItem>(kv.Key, kv.Value.Item)).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        internal void ZetCacheDirectory(string cacheDirectory, bool alleenLezen)
        {
            // Null disables the disk cache; alleenLezen keeps reads but stops writes.
            this.m_FileCache = cacheDirectory;
            this.m_FileCacheAlleenLezen = alleenLezen;
        }

        internal string GeefCacheDirectory()
        {
            return this.m_FileCache;
        }

        /// <summary>
        /// A value type: a copy obtained with TryGetValue changes the dictionary only when assigned
        /// back.
        /// </summary>
        private struct CacheMangerItem
        {
            public CacheItem Item;
            public TimeSpan BerekeningsDuur;
            public DateTime LaatstekeerOpgevraagd;
        }
    }

    public class CacheItem
    {
        /// <summary>
        /// The base members do nothing, and InCache reports true unless overridden.
        /// </summary>
        public virtual void LeesItem(string fname) { }
        public virtual void SchrijfItem(string fname) { }
        public virtual bool InCache(string p) { return true; }

        public CacheItem()
        {

        }
    }
}
