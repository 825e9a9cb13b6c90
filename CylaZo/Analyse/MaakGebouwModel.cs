/*
 * Keeps a single shared pool of ready-made merged building models, with one queue per combination
 * of project directory, sub-map and sorted list of meta sub-model names, so callers of
 * MaakGebouwModelFunctie can often take a prebuilt model instead of merging on demand. Known
 * combinations are stored as three-line records in maakgebouw.txt and reloaded at startup. A
 * BackgroundWorker tops up the queues during idle periods, and Recycle hands used models back.
 * Merging first validates each sub-model's .hdh file, then opens its model database once and
 * caches it by lowercased path, registers selected instances, and merges it into a fresh target.
 * The expected order is WarmOpEnStart (or Setup, Opladen, StartBackgroundWorker, Start) before any
 * requests, and the debug region checks instance and part-object consistency only when trace
 * logging is on.
 */
using Common.Logging;
using CYMELIA;
using LorsaLin;
using DorviNo;
using DhGebouwModel;
using DhObject;
using CylaZo.Performance;
using Regelgeving;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml;

namespace CylaZo.Analyse
{
    /// <summary>
    /// Singleton reached through Instantie; the constructor is private, so every caller shares the
    /// same queues, sub-model cache and cache file.
    /// </summary>
    public class MaakGebouwModel
    {
        #region Nested type

        /// <summary>
        /// One combination of inputs whose merged models are pooled. The dictionary key is Sleutel,
        /// so two instances with the same directory, sub-map and model list in the same order
        /// collapse into one entry.
        /// </summary>
        public class GebouwModelSamenstelling
        {
            public string projectdir = "";

            /// <summary>
            /// Order matters for Sleutel. MaakGebouwModelFunctie sorts the names before building an
            /// entry, and the cache file keeps that order.
            /// </summary>
            public List<string> metadeelmodellen = new List<string>();

            /// <summary>
            /// Ready models waiting to be handed out. The background worker, Opladen and Recycle
            /// fill it, and GeefGebouw drains it, possibly on different threads, hence a
            /// ConcurrentQueue.
            /// </summary>
            private ConcurrentQueue<DhGebouwModel.DhGebouwModel> m_Gebouwmodellen = new ConcurrentQueue<DhGebouwModel.DhGebouwModel>();

            /// <summary>
            /// Counts every request, including those that find the queue empty, then takes the
            /// oldest queued model. It returns null when nothing is queued, so the caller falls
            /// back to merging on demand.
            /// </summary>
            public DhGebouwModel.DhGebouwModel GeefGebouw()
            {
                lock (this)
                {
                    Verzoeken++;
                }
                DhGebouwModel.DhGebouwModel res;
                if (m_Gebouwmodellen.TryDequeue(out res))
                {
                    m_Logger.DebugFormat("GeefGebouw, QueueSize={0}, Sleutel={1}", QueueSize, Sleutel);
                    return res;
                }
                return null;
            }

            public string SubMap { get; set; }

            /// <summary>
            /// Generation compares this with m_MaxAantalModellen to pick the shortest queue and to
            /// decide when an entry is full.
            /// </summary>
            public int QueueSize
            {
                get { return m_Gebouwmodellen.Count(); }
            }


            /// <summary>
            /// Joins directory, sub-map and model names with '#'. For example, projectdir "C:\P",
            /// SubMap "sub" and models ["a","b"] give "C:\P#sub#a#b". A null SubMap contributes an
            /// empty segment.
            /// </summary>
            public String Sleutel
            {
                get
                {
                    return projectdir + "#" + SubMap + "#" + String.Join("#", metadeelmodellen);
                }
            }

            /// <summary>
            /// Incremented under lock(this) in GeefGebouw, because ++ on a property is a separate
            /// read and write.
            /// </summary>
            public int Verzoeken { get; private set; }

            /// <summary>
            /// Appends without checking m_MaxAantalModellen, so Recycle can push a queue above that
            /// target.
            /// </summary>
            internal void QueueGebouw(DhGebouwModel.DhGebouwModel gebouwmodel)
            {
                m_Gebouwmodellen.Enqueue(gebouwmodel);
                m_Logger.DebugFormat("QueueGebouw, QueueSize={0}, Sleutel={1}", QueueSize, Sleutel);
            }

            /// <summary>
            /// Set when a background merge for this entry fails. GeefGoedeSamenstellingen then
            /// leaves the entry out, so no further background or Opladen builds happen for it,
            /// while GeefGebouw and Recycle still use its queue.
            /// </summary>
            public bool Fout { get; set; }
        }

        /// <summary>
        /// One parent link found by LogBovenliggendBouwObject: the name of the parent instance and
        /// the name of its build-up item that refers to the child.
        /// </summary>
        public class BuildingModelProblemContext
        {
            public string ObjectName { get; private set; }
            public string ItemName { get; private set; }

            public BuildingModelProblemContext(string itemName, string objectName)
            {
                ObjectName = objectName;
                ItemName = itemName;
            }
        }

        /// <summary>
        /// A consistency finding from VerzamelGebouwModelInstantiesProblemen, made up of the
        /// message text and the parent links gathered for it.
        /// </summary>
        public class BuildingModelProblem
        {
            public String Melding { get; private set; }
            public List<BuildingModelProblemContext> Context { get; private set; } = new List<BuildingModelProblemContext>();

            public BuildingModelProblem(string melding)
            {
                Melding = melding;
            }

            /// <summary>
            /// Only formats the message with string.Format and returns a new problem; adding it to
            /// a list is left to the caller.
            /// </summary>
            internal static BuildingModelProblem AddWithFormat(string format, params object[] obj)
            {
                return new BuildingModelProblem(string.Format(format, obj));
            }

            /// <summary>
            /// Called once for each matching relation during the upward walk, so the links appear
            /// in depth-first order: a parent, then its ancestors, then the next parent.
            /// </summary>
            internal void AddUpperBuildingObjectContext(string itemname, string objectname)
            {
                BuildingModelProblemContext plek = new BuildingModelProblemContext(itemname, objectname);
                Context.Add(plek);
            }
        }
        #endregion

        #region static members
        /// <summary>
        /// Passed as the ReadOnly argument when BepaalDeelmodel opens a database. Opened databases
        /// are cached, so a change only affects databases opened afterwards.
        /// </summary>
        public static bool ReadOnlyGebouwmodellen { get; set; }

        private static ILog m_Logger = LogManager.GetLogger<MaakGebouwModel>();
        private static MaakGebouwModel ms_Instantie = new MaakGebouwModel();

        /// <summary>
        /// Opened sub-model databases keyed by lowercased file path. A null value records a path
        /// that was missing or failed to open, and it is not retried until Clear.
        /// </summary>
        private ConcurrentDictionary<string, DhMetaModel> mDeelmodellenGebouw = new ConcurrentDictionary<string, DhMetaModel>();
        /// <summary>
        /// All known combinations keyed by Sleutel. LeesCache and MaakGebouwModelFunctie fill it,
        /// and SchrijfCache writes it back.
        /// </summary>
        private ConcurrentDictionary<string, MaakGebouwModel.GebouwModelSamenstelling> ms_GebouwSamenstellingen = new ConcurrentDictionary<string, GebouwModelSamenstelling>();

        /// <summary>
        /// Paths already warned about a data-version mismatch, so each .hdh file produces that
        /// warning at most once. Only the presence of a key is checked.
        /// </summary>
        private static ConcurrentDictionary<string, bool> ms_MeldingGegeven = new ConcurrentDictionary<string, bool>();

        /// <summary>
        /// DateTime.MaxValue until Start or a request sets it, and MagModellenMaken treats that
        /// value as "do not generate".
        /// </summary>
        private DateTime m_LaatsteVerzoek = DateTime.MaxValue;
        /// <summary>
        /// Target queue length per combination; an entry stops receiving generated models once its
        /// queue holds this many.
        /// </summary>
        private int m_MaxAantalModellen = 10;
        /// <summary>
        /// Idle time in milliseconds that must pass after the last request before the background
        /// worker may generate.
        /// </summary>
        private int m_TimeOutMs = 15 * 1000;
        /// <summary>
        /// Pause in milliseconds between background polls.
        /// </summary>
        int m_SleepTime = 100;
        private static int ms_AantalGemaakt = 0;
        /// <summary>
        /// Directory holding maakgebouw.txt. When it is null, reading and writing the cache file
        /// are skipped.
        /// </summary>
        private String m_CacheDir = null;
        private BackgroundWorker m_Backgroundworker = null;
        /// <summary>
        /// Passed to the background worker as its argument and locked around each generation, so it
        /// must be non-null for background generation to happen.
        /// </summary>
        private object m_LockObject = null;

        /// <summary>
        /// Shared lock for loading and merging sub-models. Whether MergeMetaDeelmodellen or
        /// BepaalDeelmodel takes it depends on m_LockMethodiekNieuw, and Clear always takes it.
        /// </summary>
        private object m_LockObjectMaakModel = new object();
        /// <summary>
        /// Keeps LeesCache and SchrijfCache from touching the file at the same time.
        /// </summary>
        private object m_LockObjectFileIO = new object();

        public static MaakGebouwModel Instantie
        {
            get
            {
                return ms_Instantie;
            }
        }

        private MaakGebouwModel()
        {
        }

        /// <summary>
        /// Runs the startup steps in dependency order. Setup loads the known combinations, Opladen
        /// fills their queues synchronously (it must come before StartBackgroundWorker, since it
        /// returns at once when a worker exists), and Start sets the request time so the worker can
        /// begin after the idle timeout.
        /// </summary>
        public void WarmOpEnStart(object lockobject, int maxModellen, int minTimeout, int sleepTime, String cachedir, string projectAppdata)
        {
            Setup(lockobject, maxModellen, minTimeout, sleepTime, cachedir, projectAppdata);
            Opladen();
            StartBackgroundWorker();
            Start();
        }

        /// <summary>
        /// Stores the tuning values, then reads the cache file, keeping only combinations whose
        /// project directory equals projectAppdata. It must run before Opladen, which only builds
        /// for combinations it already knows.
        /// </summary>
        public void Setup(object lockobject, int maxModellen, int minTimeout, int sleepTime, String cachedir, string projectAppdata)
        {
            m_Logger.Debug("Setup");
            m_MaxAantalModellen = maxModellen;
            m_TimeOutMs = minTimeout;
            m_SleepTime = sleepTime;
            m_CacheDir = cachedir;
            m_LockObject = lockobject;
            LeesCache(projectAppdata);
        }

        public void StartBackgroundWorker()
        {
            m_Logger.Debug("StartBackgroundWorker");
            m_Backgroundworker = new BackgroundWorker();
            m_Backgroundworker.DoWork += backgroundworker_DoWork;
            // The argument becomes e.Argument in backgroundworker_DoWork, which locks it around
            // each generation.
            m_Backgroundworker.RunWorkerAsync(m_LockObject);
        }

        /// <summary>
        /// Fills the queues on the calling thread, one model per iteration. It stops when no good
        /// combination is below the target, when a generation step returns false, or after 201
        /// attempts.
        /// </summary>
        public void Opladen()
        {
            m_Logger.Debug("Opladen");
            if (m_Backgroundworker != null)
            {
                m_Logger.Warn("Opladen aangeroepen, maar background worker is al actief");
                return;
            }

            int iteratie = 0;
            while (KanModelMaken())
            {
                m_Logger.InfoFormat("Start - iteratie {0}", iteratie);
                iteratie++;
                if (!GenereerModel())
                {
                    m_Logger.Warn("Genereer model gefaald");
                    return;
                }
                // iteratie is incremented before generating, so this stops after the 201st call. A
                // failed merge still counts, because GenereerModel marks the entry Fout and
                // returns true.
                if (iteratie > 200)
                {
                    m_Logger.Warn("Meer dan 200 modellen aangemaakt. Afgebroken.");
                    return;
                }
            }
        }

        /// <summary>
        /// Without this call m_LaatsteVerzoek stays at DateTime.MaxValue and the worker never
        /// generates. After it, generation may start once m_TimeOutMs passes without a request.
        /// </summary>
        public void Start()
        {
            m_LaatsteVerzoek = DateTime.Now;
        }


        #endregion

        #region eigenschappen
        /// <summary>
        /// Sums queue lengths over all combinations, including those marked Fout.
        /// </summary>
        public int AantalModellenTotaal()
        {
            return ms_GebouwSamenstellingen.Sum(gs => gs.Value.QueueSize);
        }

        #endregion

        #region privates

        /// <summary>
        /// Reads the file as records of three lines: model names joined with '@', project
        /// directory, and sub-map. Only records whose directory equals projectfilter, ignoring case
        /// under the current culture, become combinations. Any exception, such as an incomplete
        /// last record, is logged and ends reading, and entries added so far are kept.
        /// </summary>
        private void LeesCache(String projectfilter)
        {
            try
            {
                lock (m_LockObjectFileIO)
                {
                    String bestandsnaam = LeesFileBestandsnaam();
                    if (bestandsnaam == null)
                    {
                        return;
                    }
                    if (File.Exists(bestandsnaam))
                    {
                        List<String> lines = new List<String>(File.ReadAllLines(bestandsnaam));
                        while (lines.Count > 1)
                        {
                            String modellen = lines[0];
                            String projectdir = lines[1];
                            String subMap = lines[2];
                            lines.RemoveRange(0, 3);
                            if (projectdir.Equals(projectfilter, StringComparison.CurrentCultureIgnoreCase))
                            {
                                // Splitting restores the stored order, so "a@b" gives ["a","b"]
                                // and the rebuilt Sleutel matches the one from the original
                                // request.
                                List<String> metaDeelmodellen = new List<string>(modellen.Split('@'));
                                GebouwModelSamenstelling gebouwmodelSamenstelling = new GebouwModelSamenstelling();
                                gebouwmodelSamenstelling.metadeelmodellen = metaDeelmodellen;
                                gebouwmodelSamenstelling.projectdir = projectdir;
                                gebouwmodelSamenstelling.SubMap = subMap;
                                // GetOrAdd keeps an existing entry with the same key, including
                                // its queue.
                                ms_GebouwSamenstellingen.GetOrAdd(gebouwmodelSamenstelling.Sleutel, gebouwmodelSamenstelling);
                            }
                        }
                    }

                }
            }
            catch (Exception e)
            {
                m_Logger.Warn("LeesCache", e);
            }
        }

        /// <summary>
        /// Rewrites the whole file from the current combinations in the format LeesCache reads.
        /// Records for other project directories that LeesCache skipped are not in the dictionary,
        /// so they are not written back.
        /// </summary>
        private void SchrijfCache()
        {
            try
            {
                lock (m_LockObjectFileIO)
                {
                    String bestandsnaam = LeesFileBestandsnaam();
                    if (bestandsnaam == null)
                    {
                        return;
                    }

                    List<string> lines = new List<string>();
                    foreach (var gs in ms_GebouwSamenstellingen.Values.ToList())
                    {
                        String gevuldeMetaDeelmodellen = String.Join("@", gs.metadeelmodellen);
                        lines.Add(gevuldeMetaDeelmodellen);
                        lines.Add(gs.projectdir);
                        lines.Add(gs.SubMap);
                    }
                    File.WriteAllLines(bestandsnaam, lines);
                }
            }
            catch (Exception e)
            {
                m_Logger.Warn("SchrijfCache", e);
            }
        }

        /// <summary>
        /// Returns null when Setup got no cache directory, and both cache methods then do nothing.
        /// </summary>
        private String LeesFileBestandsnaam()
        {
            return m_CacheDir != null ? Path.Combine(m_CacheDir, "maakgebouw.txt") : null;
        }

        /// <summary>
        /// Never returns. Every m_SleepTime ms it checks whether the idle timeout has passed and a
        /// good combination is below target, and if so builds one model while holding the worker
        /// argument's lock. Exceptions are logged and the loop goes on.
        /// </summary>
        private void backgroundworker_DoWork(object sender, DoWorkEventArgs e)
        {
            m_Logger.Debug("backgroundworker_DoWork");
            while (true)
            {
                try
                {
                    Thread.Sleep(m_SleepTime);
                    //We hebben een verzoek gehad, we kijken of het modellen maak tijd is
                    if (MagModellenMaken() && KanModelMaken())
                    {
                        // Generation waits for any other holder of the object given to Setup.
                        lock (e.Argument)
                        {
                            // Checked again after the lock is acquired, because a request may have
                            // updated m_LaatsteVerzoek while this thread waited, and generation
                            // should then stay paused.
                            if (MagModellenMaken())
                            {
                                GenereerModel();
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    m_Logger.InfoFormat("backgroundworker_DoWork exceptie", ex);
                }
            }
        }

        /// <summary>
        /// True only after m_LaatsteVerzoek has been set and at least m_TimeOutMs has passed since.
        /// With 15000 ms, a request at time t blocks generation until t + 15 s.
        /// </summary>
        private bool MagModellenMaken()
        {
            if (m_LaatsteVerzoek == DateTime.MaxValue)
            {
                return false;
            }
            if ((DateTime.Now - m_LaatsteVerzoek).TotalMilliseconds < m_TimeOutMs)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// True when at least one combination not marked Fout has fewer than m_MaxAantalModellen
        /// queued models.
        /// </summary>
        private bool KanModelMaken()
        {
            var gebouwModelSamenstellingen = GeefGoedeSamenstellingen();
            if (gebouwModelSamenstellingen.Count == 0)
            {
                return false;
            }
            return gebouwModelSamenstellingen.Any(a => a.QueueSize < m_MaxAantalModellen);
        }

        /// <summary>
        /// Builds one model for the good combination with the shortest queue and queues it. It
        /// returns false only when there is nothing to build; a failed merge marks the combination
        /// Fout and still returns true.
        /// </summary>
        private bool GenereerModel()
        {
            var gebouwModelSamenstellingen = GeefGoedeSamenstellingen();
            IStopwatchService stopperService = new DummyStopwatchService();
            
            int voorraad = gebouwModelSamenstellingen.Min(a => a.QueueSize);
            if (voorraad < m_MaxAantalModellen)
            {
                // With queue sizes 3, 1, 1 and a maximum of 10, voorraad is 1 and FirstOrDefault
                // picks the second entry, the first one holding the minimum.
                var temakensamenstelling = gebouwModelSamenstellingen.FirstOrDefault(a => a.QueueSize <= voorraad);
                if (temakensamenstelling != null)
                {
                    String msg = string.Join(", ", gebouwModelSamenstellingen);

                    ms_AantalGemaakt++;
                    m_Logger.DebugFormat("Start Genereer Model {0} {1}", ms_AantalGemaakt, msg);

                    ZetBuroPad(temakensamenstelling);

                    // The pair keys only appear in log messages, so a placeholder is used.
                    List<KeyValuePair<string, string>> metaDeelmodellen = temakensamenstelling.metadeelmodellen.Select(metadeelmodel => new KeyValuePair<string, string>("<onbekend>", metadeelmodel)).ToList();
                    // No target model, and the abort callback always returns false, so the merge
                    // runs until it completes or fails.
                    DhGebouwModel.DhGebouwModel gebouwmodel = MergeMetaDeelmodellen(temakensamenstelling.projectdir, temakensamenstelling.SubMap, null, metaDeelmodellen, stopperService, () => { return false; });
                    if (gebouwmodel != null)
                    {
                        temakensamenstelling.QueueGebouw(gebouwmodel);
                    }
                    else
                    {
                        m_Logger.WarnFormat("Samenvoegen in de achtergrond voor samenstellen {0} mislukt", msg);
                        temakensamenstelling.Fout = true;
                    }

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Uses the parent directory when projectdir ends in "Data", optionally followed by slashes
        /// and ignoring case, so "C:\Proj\Data" gives "C:\Proj". Any other directory is used
        /// unchanged. The pattern needs no separator before "Data", so "C:\ProjData" also matches
        /// and gives "C:\".
        /// </summary>
        private static void ZetBuroPad(GebouwModelSamenstelling temakensamenstelling)
        {
            String buropad = null;
            if (Regex.IsMatch(temakensamenstelling.projectdir, @"Data[\\/]*$", RegexOptions.IgnoreCase))
            {
                buropad = new DirectoryInfo(temakensamenstelling.projectdir).Parent.FullName;
            }
            else
            {
                buropad = temakensamenstelling.projectdir;
            }
            DhConfiguratie.ZetBuroPad(buropad);
            m_Logger.TraceFormat("Buropad gezet op {0}", buropad);
        }

        /// <summary>
        /// GeefGoedeSamenstellingen geeft de samenstellingen die niet als fout gemarkeerd zijn. (threadsafe)
        /// </summary>
        /// <returns></returns>
        private List<GebouwModelSamenstelling> GeefGoedeSamenstellingen()
        {
            return ms_GebouwSamenstellingen.Values.Where(s => !s.Fout).ToList();
        }
        #endregion

        #region debug

        /// <summary>
        /// Guard that runs the full scan only when trace logging is on; BepaalDeelmodel calls this
        /// after every open.
        /// </summary>
        public static void ControleerGebouwModel(DhGebouwModel.DhGebouwModel gebouwmodel, string aktie)
        {
            if (!m_Logger.IsTraceEnabled)
            {
                return;
            }

            ControleerGebouwModelInstanties(gebouwmodel, aktie);
        }

        /// <summary>
        /// Logs each problem as a warning, followed by one line per parent link in the form
        /// object/item.
        /// </summary>
        private static void ControleerGebouwModelInstanties(DhGebouwModel.DhGebouwModel gebouwmodel, string aktie)
        {
            List<BuildingModelProblem> problemen = VerzamelGebouwModelInstantiesProblemen(gebouwmodel, aktie);

            foreach (BuildingModelProblem problem in problemen)
            {
                m_Logger.Warn(problem.Melding);
                foreach (BuildingModelProblemContext context in problem.Context)
                {
                    m_Logger.WarnFormat("Bovenliggend bouwobject: {0}/{1}", context.ObjectName, context.ItemName);
                }
            }
        }

        /// <summary>
        /// Scans every instance and reports three kinds of problems. The first is a source
        /// reference that is not a DhBouwObject. The second is, for a type from GeefDOTsVanBOT, a
        /// number of part objects other than one. The third is a part object missing from the build
        /// object. aktie prefixes every message.
        /// </summary>
        public static List<BuildingModelProblem> VerzamelGebouwModelInstantiesProblemen(DhGebouwModel.DhGebouwModel gebouwmodel, string aktie)
        {
            List<BuildingModelProblem> problemen = new List<BuildingModelProblem>();

            DhGebouwModel.DhInstantiesModel instantiesmodel = gebouwmodel;

            DhBasisGuidLijst instantieGuids = instantiesmodel.GeefAlleInstanties();
            DhBasisGuidLijst gebouwGuidsFilter = new DhBasisGuidLijst();
            gebouwGuidsFilter.Add(DeelObjectIds.GebouwType);
            // Only used for the logged building count.
            DhBasisGuidLijst gebouwGuids = instantiesmodel.GeefAlleInstanties(gebouwGuidsFilter);
            m_Logger.InfoFormat("Aantal gebouwen {0} ({1})", gebouwGuids.Count, aktie);

            foreach (Guid instantieGuid in instantieGuids)
            {
                DhInstantie instantie = instantiesmodel.GeefInstantie(instantieGuid);
                // Ids that yield no instance are skipped without a report.
                if (instantie == null)
                {
                    continue;
                }

                DhBouwObject bouwobject = instantiesmodel.GeefDbObject(instantie.BronVerwijzing) as DhBouwObject;
                if (bouwobject == null)
                {
                    problemen.Add(BuildingModelProblem.AddWithFormat("{0}: Instantie {1}/{2} van klasse {3} verwijst niet naar een bouwobject", aktie,
                        instantie.ObjectId, GeefInstantieNaam(instantie), instantie.KlasseAfbeeldNaam));
                    continue;
                }

                int[] dots = AldeRenDictionary.GeefDOTsVanBOT(instantie.Klasse).ToArray();
                foreach (int dot in dots)
                {
                    DhDbObjectType dbObjectType = AldeRenDictionary.ObjectType(dot);
                    Guid deelobjectguid = dbObjectType.DeelobjectItemGuid;
                    DhDbObjectenLijst deelobjecten = instantie.GeefDeelObjecten(deelobjectguid);

                    // Controle 1: Moet precies 1 deelobject zijn
                    if (deelobjecten.Count != 1)
                    {
                        BuildingModelProblem plek = BuildingModelProblem.AddWithFormat("{0}: Instantie {1}/{2} van klasse {3} bevat voor DOT {4} niet precies 1 deelobject ({5})", aktie,
                            instantie.ObjectId, GeefInstantieNaam(instantie), instantie.KlasseAfbeeldNaam, dbObjectType.AfbeeldNaam, deelobjecten.Count);
                        problemen.Add(plek);
                        // Each report gets a fresh visited list, so the walk for one problem is
                        // not cut short by parents visited for another.
                        LogBovenliggendBouwObject(plek, instantie, instantieGuids, gebouwmodel, new List<Guid>());
                        continue;
                    }

                    DhDbObject deelobject = deelobjecten[0];

                    // Controle 2: Deelobject moet bij het bouwobject zitten (tenzij het bouwobject een filter is)
                    DhDbObjectenLijst deelobjectenBouwobject = bouwobject.GeefDeelObjecten(deelobjectguid);
                    // Only the empty case is excused; a filter that does hold part objects of this
                    // type is still checked below.
                    if (deelobjectenBouwobject.Count == 0 && bouwobject.IsFilter)
                    {
                        continue;
                    }

                    if (deelobjectenBouwobject.IndexOf(deelobject.ObjectId) == -1)
                    {
                        BuildingModelProblem plek = BuildingModelProblem.AddWithFormat("{0}: Instantie {1}/{2} van klasse {3} bevat DO {4} ({5}), maar deze komt niet voor in het bouwobject", aktie,
                            instantie.ObjectId, GeefInstantieNaam(instantie), instantie.KlasseAfbeeldNaam, deelobject.Naam, dbObjectType.AfbeeldNaam);
                        problemen.Add(plek);
                        LogBovenliggendBouwObject(plek, instantie, instantieGuids, gebouwmodel, new List<Guid>());
                    }
                }
            }

            return problemen;
        }

        /// <summary>
        /// Walks upward depth-first. It scans all instances for build-up items whose Relatie lists
        /// the current instance, records each such parent and recurses into it. Ids in
        /// verwerkteInstanties, shared through the recursion, are skipped as candidate parents, so
        /// a cycle of relations ends. Each visited instance costs a full scan of instantieGuids.
        /// </summary>
        private static void LogBovenliggendBouwObject(BuildingModelProblem buildingModelProblem, DhInstantie oorspronkelijkeInstantie, DhBasisGuidLijst instantieGuids, DhGebouwModel.DhGebouwModel gebouwmodel, List<Guid> verwerkteInstanties)
        {
            verwerkteInstanties.Add(oorspronkelijkeInstantie.ObjectId);
            foreach (Guid guid in instantieGuids)
            {
                if (verwerkteInstanties.Contains(guid))
                {
                    continue;
                }

                DhInstantie instantie = gebouwmodel.GeefInstantie(guid);
                DhBasisObjectenLijst opbouwItems = instantie.GeefOpbouwItems();
                foreach (DhItemOpbouw opbouwItem in opbouwItems)
                {
                    if (opbouwItem.Relatie == null)
                    {
                        continue;
                    }

                    for (int i = 0; i < opbouwItem.Relatie.Count; i++)
                    {
                        if (opbouwItem.Relatie[i] == oorspronkelijkeInstantie.ObjectId)
                        {
                            buildingModelProblem.AddUpperBuildingObjectContext(opbouwItem.Naam, instantie.Naam);
                            LogBovenliggendBouwObject(buildingModelProblem, instantie, instantieGuids, gebouwmodel, verwerkteInstanties);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// When the "naam" property has a value, returns it joined with Naam, so value "K1" and
        /// Naam "R" give "K1/R". Otherwise it returns Naam alone.
        /// </summary>
        private static string GeefInstantieNaam(DhInstantie instantie)
        {
            DhItemEigenschap naam = instantie.Items["naam"] as DhItemEigenschap;
            if (naam != null && naam.Waarde != null)
            {
                return naam.Waarde.ToString() + "/" + instantie.Naam;
            }
            return instantie.Naam;
        }
        #endregion

        /// <summary>
        /// Genereert een gebouwmodel met behulp van alle metamodellen
        /// </summary>
        /// <param name="projectdir">De projectdir waarin alles zit</param>
        /// <param name="doelGebouwmodel">Bestaand gebouwmodel, indien dit er al een is</param>
        /// <param name="metadeelmodellen">De corresponderende deelmodellen</param>
        /// <returns></returns>
        public DhGebouwModel.DhGebouwModel MaakGebouwModelFunctie(String projectdir, String subMap, DhGebouwModel.DhGebouwModel doelGebouwmodel, List<KeyValuePair<string, string>> metadeelmodellen, IStopwatchService stopwatchservice, Func<bool> abort, out String sleutel)
        {
            sleutel = null;
            // Sorting by name makes the key independent of the caller's order, so ["b","a"] and
            // ["a","b"] map to one pooled combination. It also fixes the merge order.
            metadeelmodellen = metadeelmodellen.OrderBy(metadeelmodel => metadeelmodel.Value).ToList();
            // With a caller-supplied target the pool is bypassed: sleutel stays null and the
            // request time is not updated.
            if (doelGebouwmodel != null)
            {
                m_Logger.Trace("MaakGebouwModelFunctie met opgegeven doelGebouwmodel: We gaan geen samenstelling gebruiken");
                return MergeMetaDeelmodellen(projectdir, subMap, doelGebouwmodel, metadeelmodellen, stopwatchservice, abort);
            }

            // Every pooled request pauses background generation for m_TimeOutMs.
            m_LaatsteVerzoek = DateTime.Now;
            m_Logger.Trace("MaakGebouwModelFunctie met zonder doelGebouwmodel: In memory via metamodellen");
            GebouwModelSamenstelling temakensamenstelling = new GebouwModelSamenstelling();
            temakensamenstelling.metadeelmodellen = metadeelmodellen.Select(metadeelmodel => metadeelmodel.Value).ToList();
            temakensamenstelling.projectdir = projectdir;
            temakensamenstelling.SubMap = subMap;
            GebouwModelSamenstelling gs = ms_GebouwSamenstellingen.GetOrAdd(temakensamenstelling.Sleutel, temakensamenstelling);
            // GetOrAdd returns the stored entry, so reference equality with the new object means
            // this call added it. Only then is the cache file rewritten.
            if (gs == temakensamenstelling)
            {
                SchrijfCache();
            }
            // Dequeues from the stored entry, which may already hold models; the result is null
            // when its queue is empty.
            doelGebouwmodel = gs.GeefGebouw();
            // The key is returned even when the model is merged on demand below, so the caller can
            // pass model and key to Recycle and grow the pool.
            sleutel = temakensamenstelling.Sleutel;
            m_Logger.TraceFormat("MaakGebouwModelFunctie, sleutel={0}", sleutel);
            if (doelGebouwmodel != null)
            {
                m_Logger.Trace("doelGebouwModel gevonden via de queue");
                return doelGebouwmodel;
            }
            // Queue empty: merges now, and a newly seen combination only gets background models
            // after the idle timeout.
            return MergeMetaDeelmodellen(projectdir, subMap, doelGebouwmodel, metadeelmodellen, stopwatchservice, abort);
        }

        /// <summary>
        /// Returns a used model to its combination's queue. An unknown key is logged and the model
        /// is not kept.
        /// </summary>
        public void Recycle(DhGebouwModel.DhGebouwModel gebouwmodel, String sleutel)
        {
            GebouwModelSamenstelling gebouwModelSamenstelling;
            if (ms_GebouwSamenstellingen.TryGetValue(sleutel, out gebouwModelSamenstelling))
            {
                gebouwModelSamenstelling.QueueGebouw(gebouwmodel);
            }
            else
            {
                m_Logger.ErrorFormat("Recycle: Onbekend sleutel {0}", sleutel);
            }
        }

        /// <summary>
        /// Validates all .hdh files first, creates a fresh target when none is given, then merges
        /// each sub-model in list order through a DhMetaModel wrapper. It returns null on failed
        /// validation, a missing sub-model, a throwing merge, an abort or any other exception. A
        /// target passed in may then be partly merged.
        /// </summary>
        private DhGebouwModel.DhGebouwModel MergeMetaDeelmodellen(string projectdir, String subMap, DhGebouwModel.DhGebouwModel doelGebouwmodel, List<KeyValuePair<string, string>> metadeelmodellen, IStopwatchService stopwatchService, Func<bool> abort)
        {
            try
            {
                m_Logger.Trace("MergeMetaDeelmodellen aangeroepen");
                DateTime timeStampStart = DateTime.Now;

                
                var bepaalDeelmodellenStopWatch = stopwatchService.StartStopwatch("BepaalDeelmodellen");
                List<KeyValuePair<string, string>> gelezenMetaDeelmodellen = BepaalDeelmodellen(projectdir, subMap, metadeelmodellen);
                bepaalDeelmodellenStopWatch.Stop();

                if (gelezenMetaDeelmodellen == null)
                {
                    return null;
                }

                if (doelGebouwmodel == null)
                {
                    var gebouwModelStopWatch = stopwatchService.StartStopwatch("DhGebouwModel");
                    m_Logger.TraceFormat("new DhGebouwModel()");
                    doelGebouwmodel = new DhGebouwModel.DhGebouwModel();
                    m_Logger.TraceFormat("doelGebouwModel.Nieuw");
                    doelGebouwmodel.Nieuw(Zoektocht.Model);
                    gebouwModelStopWatch.Stop();
                }

                DhMetaModel doelModel = new DhMetaModel("doel", doelGebouwmodel);
                doelModel.GebouwModel.ZetModelNaam("MetaDoelModel");

                DhGebouwModel.DhGebouwModel merged = doelModel.GebouwModel;
                m_Logger.InfoFormat("Te gebruiken HDHs: {0}", String.Join(", ", gelezenMetaDeelmodellen.Select(metadeelmodel => metadeelmodel.Value)));

                foreach (KeyValuePair<string, string> deelmodel in gelezenMetaDeelmodellen)
                {
                    try
                    {
                        m_Logger.DebugFormat("Lock aangevraagd {0}", GeefExecutieContext());
                        // When m_LockMethodiekNieuw is false this takes the shared lock for each
                        // sub-model. Otherwise LockMethodeOud returns a fresh object, this lock
                        // excludes nothing, and BepaalDeelmodel locks instead.
                        lock (LockMethodeOud())
                        {
                            // Checked once before each sub-model inside the lock, so cancellation
                            // is seen only after the lock is acquired and the previous merge has
                            // finished.
                            if (abort != null && abort())
                            {
                                return null;
                            }

                            // Served from the cache after the first load, so later merges of the
                            // same sub-model reuse the opened database.
                            DhMetaModel metaModel = BepaalDeelmodel(projectdir, subMap, deelmodel.Value, stopwatchService);
                            if (metaModel != null)
                            {
                                m_Logger.Info(deelmodel.Value + " (uit gebouwdeel " + deelmodel.Key + ")");

                                metaModel.GebouwModel.ZetModelNaam("MetaDeelModel " + deelmodel.Value);

                                try
                                {
                                    var modelmergeStopClock = stopwatchService.StartStopwatch("MergeMetaModel");
                                    doelModel.Merge(metaModel);
                                    modelmergeStopClock.Stop();
                                }
                                catch (Exception e)
                                {
                                    m_Logger.ErrorFormat("Probleem bij het mergen van modellen: {0}", e.Message);
                                    return null;
                                }
                            }
                            else
                            {
                                m_Logger.WarnFormat("MergeMetaDeelmodellen: Model {0} niet gevonden", deelmodel.Value);
                                // A cached null, meaning a missing or unopened database, ends the
                                // whole merge.
                                return null;
                            }
                        }
                    }
                    finally
                    {
                        // Logs the release on every exit from the lock, including the early
                        // returns.
                        m_Logger.DebugFormat("Lock vrijgegeven {0}", GeefExecutieContext());
                    }
                }

                DateTime timestampStop = DateTime.Now;
                m_Logger.TraceFormat("Mergen metamodellen kost {0} milliseconden", (timestampStop - timeStampStart).TotalMilliseconds);

                return merged;
            }
            catch (Exception ex)
            {
                m_Logger.WarnFormat("Fout bij MergeMetaModellen", ex);
                return null;
            }
        }

        /// <summary>
        /// Produces text such as "pid=1234,threadid=7" so lock log lines can be matched to a
        /// process and thread.
        /// </summary>
        private string GeefExecutieContext()
        {
            int pid = Process.GetCurrentProcess().Id;
            int tid = Thread.CurrentThread.ManagedThreadId;
            return @"pid=" + pid + ",threadid=" + tid;
        }

        /// <summary>
        /// Checks that each requested .hdh file, resolved under projectdir\Gebouwmodellen with
        /// subMap, exists and loads as XML. It returns the same pairs in the same order, or null at
        /// the first failure, and warns once per path when the file's data version differs from the
        /// current one.
        /// </summary>
        private static List<KeyValuePair<string, string>> BepaalDeelmodellen(string projectdir, String subMap, List<KeyValuePair<string, string>> metadeelmodellen)
        {
            // Data versie herkennen...
            string versienummer = "";
            // Read once per call and compared with every file below.
            DataExtractor.GeefDataVersie(out versienummer);

            List<KeyValuePair<string, string>> res = new List<KeyValuePair<string, string>>();
            foreach (KeyValuePair<string, string> deelmodel in metadeelmodellen)
            {
                string modeldir = System.IO.Path.Combine(projectdir, "Gebouwmodellen");
                string hdh = deelmodel.Value + ".hdh";
                string path = CylaZo.Geometrie.BestandZoeker.GeefBestandAbsoluut(modeldir, subMap, hdh);
                m_Logger.DebugFormat("Laden informatie voor gebouwmodel {0}/{1}/{2} => {3}", modeldir, subMap, hdh, path);
                if (!File.Exists(path))
                {
                    m_Logger.ErrorFormat("Kan gebouwmodel {0} niet vinden. Dit gebouwmodel wordt opgevraagd door gebouwdeel {1}", path, deelmodel.Key);
                    return null;
                }

                XmlDocument xmlDocument = new XmlDocument();
                try
                {
                    xmlDocument.Load(path);
                }
                catch (Exception e)
                {
                    m_Logger.ErrorFormat("Probleem bij laden gebouwmodel {0}. Dit gebouwmodel wordt opgevraagd door gebouwdeel {1}", e, path, deelmodel.Key);
                    return null;
                }

                // Added before the version check, so a version mismatch only warns and never
                // fails.
                res.Add(deelmodel);

                // First() throws when the file has no BCBDataVersieInfo element. That exception is
                // not caught here, and MergeMetaDeelmodellen then returns null.
                String fileGemaaktMetData = xmlDocument.SelectNodes("//BCBDataVersieInfo").Cast<XmlNode>().First().InnerText;
                bool melding;
                // TryGetValue only tests whether a warning was given before; the stored flag is
                // not read.
                if (fileGemaaktMetData != versienummer && !ms_MeldingGegeven.TryGetValue(path, out melding))
                {
                    ms_MeldingGegeven[path] = true;
                    m_Logger.WarnFormat("De dataset waarmee {0}.hdh ({1}) is gemaakt ({2}) is niet dezelfde als de huidige datasetversie ({3})",
                        deelmodel.Value, subMap, fileGemaaktMetData, versienummer);
                }
            }
            return res;
        }

        /// <summary>
        /// Dit is de enige plek toegestaan om de lock te doen
        /// </summary>
        private object LockMethodeOud()
        {
            // Returns the shared lock only when m_LockMethodiekNieuw is false; otherwise it
            // returns a new object that never blocks. Paired with LockMethodeNieuw, exactly one of
            // the two returns the shared lock.
            if (m_LockMethodiekNieuw)
            {
                return new object();
            }
            return m_LockObjectMaakModel;
        }

        /// <summary>
        /// Dit is de enige plek toegestaan om de lock te doen
        /// </summary>
        private object LockMethodeNieuw()
        {
            // Mirror of LockMethodeOud: BepaalDeelmodel and VoegtoeModel get the shared lock only
            // when m_LockMethodiekNieuw is true.
            if (!m_LockMethodiekNieuw)
            {
                return new object();
            }
            return m_LockObjectMaakModel;
        }

        /// <summary>
        /// Deze methode leest het deelmodel in. Dit is threadsafe
        /// </summary>
        /// <param name="projectdir"></param>
        /// <param name="subMap"></param>
        /// <param name="relatie"></param>
        /// <returns></returns>
        public DhGebouwModel.DhMetaModel BepaalDeelmodel(string projectdir, String subMap, string relatie, IStopwatchService stopwatchService)
        {
            // Only used to label the consistency check in the log.
            string modeldir = System.IO.Path.Combine(subMap, relatie);
            // The database is resolved under projectdir\Gebouwmodellen with subMap, as
            // relatie\Data\Modellen\ followed by DhConfiguratie.ModelDatabaseNaam.
            string modelpath = CylaZo.Geometrie.BestandZoeker.GeefBestandAbsoluut(System.IO.Path.Combine(projectdir, "Gebouwmodellen"), subMap, System.IO.Path.Combine(relatie, "Data", "Modellen", DhConfiguratie.ModelDatabaseNaam));
            m_Logger.DebugFormat("Te laden HDH model: {0}", modelpath);
            // Lowercasing makes the cache key ignore case, so paths that differ only in case share
            // one entry.
            modelpath = modelpath.ToLower();
            lock (LockMethodeNieuw())
            {
                if (!mDeelmodellenGebouw.ContainsKey(modelpath))
                {
                    DhGebouwModel.DhGebouwModel deelgebouwmodel = new DhGebouwModel.DhGebouwModel();
                    DhGebouwModel.DhMetaModel metaModel = null;
                    if (System.IO.File.Exists(modelpath))
                    {
                        var geboudProjectStopWatch = stopwatchService.StartStopwatch("GebouwProjectInlezen");
                        m_Logger.InfoFormat("Open gebouwmodel {0}/{1}, {2}", modelpath, ReadOnlyGebouwmodellen ? "Readonly" : "ReadWrite", GeefExecutieContext());
                        var res = deelgebouwmodel.Open(Zoektocht.Model, modelpath, ReadOnly: ReadOnlyGebouwmodellen, Naam: "GebouwModel") as DhResultaat;

                        // Runs before the success test, so it also runs on a failed open, and only
                        // when trace logging is on.
                        ControleerGebouwModel(deelgebouwmodel, "Lezen " + modeldir);

                        if (res.Resultaat)
                        {
                            // Registration runs before caching, so every cached meta model already
                            // has its named instances registered.
                            metaModel = new DhGebouwModel.DhMetaModel(relatie, deelgebouwmodel);
                            RegistreerAlleInstanties(metaModel);
                        }
                        else
                        {
                            m_Logger.ErrorFormat("Fout bij openen gebouwmodel: {0}", res.Melding);
                        }
                        geboudProjectStopWatch.Stop();

                        // Caches the wrapper, or null when opening failed, so a failed database is
                        // not retried until Clear.
                        VoegtoeModel(modelpath, metaModel);
                    }
                    else
                    {
                        VoegtoeModel(modelpath, null);
                        m_Logger.ErrorFormat("Gevraagde gebouwmodel {0} bestaat niet", relatie);
                    }
                }
            }
            // Null here means the database was missing or failed to open.
            return mDeelmodellenGebouw[modelpath];
        }

        private void VoegtoeModel(string modelNaam, DhMetaModel metaModel)
        {
            lock (LockMethodeNieuw())
            {
                m_Logger.DebugFormat("Model {0} toegevoegd ({1})", modelNaam, metaModel == null ? "(null)" : "(gevuld)");
                // TryAdd leaves an existing entry in place, so the first stored result for a path
                // wins.
                mDeelmodellenGebouw.TryAdd(modelNaam, metaModel);
                string modellenInCache = string.Join(",", mDeelmodellenGebouw.Keys.ToList());
                m_Logger.DebugFormat("Toegevoegde modellen: {0}", modellenInCache);
            }
        }

        private void RegistreerAlleInstanties(DhGebouwModel.DhMetaModel metaModel)
        {
            // De lijst die bijhoudt welke instanties we willen registreren in de metaModel
            List<Guid> toRegister = new List<Guid>();

            // Inwoning of omgeving
            Guid omgevingGuid = Guid.Empty;

            // Registers named instances in the meta model, and afterwards any remaining rooms of
            // the group named "Omgeving".
            DhGebouwModel.DhGebouwModel gebouwmodel = metaModel.GebouwModel;
            DhBasisGuidLijst instanties = gebouwmodel.GeefAlleInstanties();
            for (int i = 0; i < instanties.Count; i++)
            {
                Guid currentGuid = instanties[i];

                DhDbKlasseEnum klasseType = gebouwmodel.GeefInstantieType(currentGuid);
                
                DhItem naamEigenschap = gebouwmodel.GeefInstantieEigenschap(currentGuid, "naam");
                string naam = "";
                if (naamEigenschap != null && naamEigenschap.Waarde is string)
                {
                    naam = naamEigenschap.Waarde as string;
                }

                // Qualifying classes are Kozijn, Pui, Vrijstaand and Ruimte. Ventilatiemiddel
                // qualifies only when IsKozijn says so or its name starts with "pv systeem" in any
                // case, such as "PV Systeem 2".
                if (klasseType == DhDbKlasseEnum.Kozijn || klasseType == DhDbKlasseEnum.Pui ||
                    (klasseType == DhDbKlasseEnum.Ventilatiemiddel
                    && (CYMELIA.GebouwModelDataExtractor.IsKozijn(metaModel.GebouwModel, currentGuid) 
                        || naam.ToLowerInvariant().StartsWith("pv systeem")))
                    || klasseType == DhDbKlasseEnum.Vrijstaand || klasseType == DhDbKlasseEnum.Ruimte)
                {
                    if (string.IsNullOrWhiteSpace(naam))
                    {
                        // namen mogen niet zijn leeg
                        continue;
                    }

                    // Only for instances without parents: if another instance of the same Klasse
                    // has the same "naam" value, this one is skipped. When both duplicates lack
                    // parents, neither is registered. The comparison uses the name as stored,
                    // before any '*' is removed.
                    if (!new CYMELIA.Gebouw.DhGebouwController(new Version()) { GebouwModelInfo = new DhGebouwModelInfo(metaModel.GebouwModel) }.GeefGebouwModelOudersInstantie(currentGuid).Cast<Guid>().Any())
                    {
                        DhInstantie model = metaModel.GebouwModel.GeefInstantie(currentGuid);
                        if (instanties.Cast<Guid>().Where(guid => guid != currentGuid).Any(guid =>
                            {
                                DhInstantie instantie = metaModel.GebouwModel.GeefInstantie(guid);
                                DhItemEigenschap instantieNaam = GeefInstantieNaamEigenschap(instantie);
                                return instantieNaam != null && model.Klasse == instantie.Klasse && (string)instantieNaam.Waarde == (string)naamEigenschap.Waarde;
                            }))
                        {
                            continue;
                        }
                    }

                    bool ratioToepassen = false;
                    // A trailing '*' marks ratio use, so "A*" is registered as "A" with
                    // ratioToepassen true. The stripped name is written back to the property and
                    // flagged DhGewijzigd.
                    if (naam.EndsWith("*"))
                    {
                        naam = naam.Substring(0, naam.Length - 1);
                        ratioToepassen = true;
                        naamEigenschap.Waarde = naam;
                        naamEigenschap.WijzigStatus = eWijzigStatus.DhGewijzigd;
                    }
                    try
                    {
                        metaModel.RegistreerInstantie(currentGuid, naam, ratioToepassen);
                    }
                    catch (Exception e)
                    {
                        m_Logger.ErrorFormat("Fout bij registreren instantie '{0}'", e, naam);
                    }
                    // Added even when registration threw, so the Omgeving pass below does not
                    // retry it.
                    toRegister.Add(currentGuid);
                    // Compared after '*' stripping and case-sensitive; if several match, the last
                    // one wins.
                    if (naam == "Omgeving")
                    {
                        omgevingGuid = currentGuid;
                    }
                }
            }

            // De ruimtes van de omgeving die nog niet geregistreerd zijn alsnog registreren
            if (omgevingGuid != Guid.Empty)
            {
                // Rooms of the Omgeving group that the loop did not add, such as unnamed or
                // duplicate ones, are registered with the model's instance name and no ratio,
                // provided they still exist.
                DhBasisGuidLijst ruimtegroepRuimtes = gebouwmodel.GeefRuimtegroepRuimtes(omgevingGuid);
                for (int i = 0; i < ruimtegroepRuimtes.Count; i++)
                {
                    Guid guid = ruimtegroepRuimtes[i];
                    if (!toRegister.Contains(guid) && gebouwmodel.BestaatInstantie(guid))
                    {
                        metaModel.RegistreerInstantie(guid, gebouwmodel.GeefInstantieNaam(guid), false);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the "naam" property only when its value is a string, otherwise null; the
        /// duplicate check treats null as "no name".
        /// </summary>
        private DhItemEigenschap GeefInstantieNaamEigenschap(DhInstantie instantie)
        {
            DhItemEigenschap naam = instantie.Items["naam"] as DhItemEigenschap;
            if (naam == null)
            {
                return null;
            }
            if (naam.Waarde is string)
            {
                return naam;
            }
            return null;
        }


        /// <summary>
        /// Removes every cached database and closes each non-null one, under the shared lock
        /// regardless of m_LockMethodiekNieuw. Later BepaalDeelmodel calls reopen from disk, and
        /// queued pooled models are left as they are.
        /// </summary>
        internal void Clear()
        {
            m_Logger.TraceFormat("Clear: Lock aangevraagd {0}", GeefExecutieContext());
            lock (m_LockObjectMaakModel)
            {
                foreach (var projectmodeltoClear in mDeelmodellenGebouw.Keys.ToList())
                {
                    DhMetaModel metaModelToClear;
                    if (mDeelmodellenGebouw.TryRemove(projectmodeltoClear, out metaModelToClear) && metaModelToClear != null)
                    {
                        m_Logger.InfoFormat("Sluiten projecctmodel {0}", projectmodeltoClear);
                        metaModelToClear.GebouwModel.Sluit();
                    }
                }
            }
            m_Logger.TraceFormat("Clear: Lock vrijgegeven {0}", GeefExecutieContext());
        }

        /// <summary>
        /// Chooses where the shared lock is taken. When false, the default, it is taken around each
        /// sub-model step in MergeMetaDeelmodellen; when true, inside BepaalDeelmodel and
        /// VoegtoeModel. Being a public static field, a change takes effect on the next lock
        /// request.
        /// </summary>
        public static bool m_LockMethodiekNieuw = false;
    }
}
