/*
 * Keeps per-profile caches of processed geometry: general, sawing, alternative sawing and
 * sawing-with-hole geometry, plus marking points and marking areas, all in static dictionaries
 * keyed by the object's Key and guarded by one lock. A first lookup through GeefGeometrie runs
 * BepaalGeometrie, which extracts the geometry, strips text and dimension elements, assigns the
 * material, caches the raw result and passes it to OptimaliseerGeometrie. That step thins the
 * detail level, thickens line placements into faces for non-wood series, unites faces and builds
 * the three sawing variants in MaakZaagGeometrie. In multi-threaded sessions the work runs on a
 * BackgroundWorker on a copy, and the copy replaces the cached entry only if the entry is still
 * the same object. A counter of running optimisations drives IsGeometrieGeoptimaliseerd and the
 * completed event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.Threading;
using System.ComponentModel;

using DhObject;
using DhGeometrie;
using LorsaLin;
using FenleRex;
using CYMELIA;

namespace TelroRix
{
	/// <summary>
	/// Singleton object die toegang geeft tot de geoptimaliseerde geometrie van profielen en tekengroep details.
	///
	/// Controleert de inhoud van de cache en start indien nodig de optimalisatie.
	/// </summary>
	public class DhKozijnGeometrieCache
	{

        /// <summary>
        /// Handler signature for OptimaliseerGeometrieCompleted; EindGeometrieOptimalisatie passes
        /// the profile name stored in the running list as sender and builds the event args from the
        /// profile key.
        /// </summary>
        public delegate void OptimaliseerGeometrieCompletedDelegate(object sender, DhKozijnOptimaliseerGeometrieEventArgs e);
        /// <summary>
        /// Static event, raised by EindGeometrieOptimalisatie only at the moment the running
        /// counter drops to zero, and raised while LockObject is held, so a handler that calls back
        /// into this cache on another thread and waits for it would block.
        /// </summary>
        public static event OptimaliseerGeometrieCompletedDelegate OptimaliseerGeometrieCompleted;

		// Houdt bij hoeveel threads er op dit moment actief zijn bij het optimaliseren van de geometrie.
		static int mGeometrieOptimalisatieTeller = 0;
        /// <summary>
        /// Registrations of running optimisations as (key, name) pairs; a key is added at most once
        /// by StartGeometrieOptimalisatie, and the list is kept in step with
        /// mGeometrieOptimalisatieTeller by every method that adds or removes an entry.
        /// </summary>
        static List<Tuple<string, string>> mGeometrieOptimalisatieProfielen = new List<Tuple<string, string>>();

        /// <summary>
        /// General geometry per object Key; filled by BepaalGeometrie with the raw geometry and
        /// overwritten by the optimised version once optimisation finishes.
        /// </summary>
        static Dictionary<string, DhGeGeometrie> mGeoCache = new Dictionary<string, DhGeGeometrie>();
        /// <summary>
        /// Sawing geometry per Key, written by MaakZaagGeometrie (or CacheZaag); it stays empty
        /// until optimisation has run, which is why GeefZaagGeometrie needs a fallback.
        /// </summary>
        static Dictionary<string, DhGeGeometrie> mZaagCache = new Dictionary<string, DhGeGeometrie>();
        /// <summary>
        /// Alternative sawing geometry per Key, written by MaakZaagGeometrie together with
        /// mZaagCache and mZaagGatCache.
        /// </summary>
        static Dictionary<string, DhGeGeometrie> mZaagAlternatiefCache = new Dictionary<string, DhGeGeometrie>();
        /// <summary>
        /// Sawing geometry for the hole variant per Key; GeefGatZaagGeometrie returns null for a
        /// Key that is missing here.
        /// </summary>
        static Dictionary<string, DhGeGeometrie> mZaagGatCache = new Dictionary<string, DhGeGeometrie>();

        /// <summary>
        /// Single lock for all caches and the running list; C# Monitor locks are re-entrant, so the
        /// nested calls in this class (VerversGeometrie to ForceerGeometrie to GeefGeometrie,
        /// LeesMarkering to GeefGeometrie) do not deadlock on the same thread.
        /// </summary>
        static object LockObject = new object();

        /// <summary>
        /// Zorgt dat de geometrie bepaald en in de cache geplaatst is.
        /// </summary>
        internal static void ForceerGeometrie(DhKozijnBasisObject basisObject)
        {
            // The returned geometry is discarded; only the side effect of filling the cache (and
            // possibly starting optimisation) matters.
            GeefGeometrie(basisObject);
        }

        /// <summary>
        /// Ververst geometrie, voor als er wijzigingen worden aangebracht.
        /// </summary>
        internal static void VerversGeometrie(DhKozijnBasisObject basisObject)
        {
            // The key is read once and used for all four caches and for the running list, so all
            // data for this object is dropped together.
            var sleutel = basisObject.Key;
            lock (LockObject)
            {
                // Removing the general entry is what makes a still-running worker discard its
                // result: its completion handler compares the cached object by reference with the
                // one it started from.
                mGeoCache.Remove(sleutel);
                mZaagCache.Remove(sleutel);
                mZaagGatCache.Remove(sleutel);
                mZaagAlternatiefCache.Remove(sleutel);
                // A running optimisation for this key is unregistered here, so the completion
                // handler of that worker, which then bails out before EindGeometrieOptimalisatie,
                // leaves no stale registration behind.
                var lopend = mGeometrieOptimalisatieProfielen.FirstOrDefault(c => c.Item1 == sleutel);
                if (lopend != null)
                {
                    mGeometrieOptimalisatieProfielen.Remove(lopend);
                    mGeometrieOptimalisatieTeller--;
                }
                // Runs while the lock is still held, so no other thread can read the emptied
                // caches between the removal and the new extraction.
                ForceerGeometrie(basisObject);
            }
        }

        /// <summary>
        /// Geeft de (geoptimaliseerde) geometrie van dit profiel terug. 
        /// Eerst wordt er uit de cache gelezen, vervolgens uit het bestand.
        /// </summary>
        internal static DhGeGeometrie GeefGeometrie(DhKozijnBasisObject basisObject)
        {
            lock (LockObject)
            {
                // On a cache hit this does nothing; on a miss it extracts and caches the geometry
                // and may start optimisation, so the first call for a Key can be slow.
                BepaalGeometrie(basisObject);
                // Null when extraction produced nothing and the object is not a dummy; nothing is
                // cached then, so every later call tries the extraction again.
                return mGeoCache.ContainsKey(basisObject.Key) ? mGeoCache[basisObject.Key] : null;
            }
        }

        /// <summary>
        /// Returns the sawing geometry; until optimisation has filled mZaagCache for this Key, it
        /// records a warning in the session errors and hands back the general geometry instead.
        /// </summary>
        internal static DhGeGeometrie GeefZaagGeometrie(DhKozijnBasisObject basisObject)
        {
            lock (LockObject)
            {
                DhGeGeometrie geo = null;
                // In multi-threaded sessions this misses while the worker is still running, so
                // callers may get the fallback and a warning on early calls.
                if (mZaagCache.ContainsKey(basisObject.Key))
                {
                    geo = mZaagCache[basisObject.Key];
                }
                if ( geo == null ) {
                    DhKozijnSessieFactory.Huidig().Errors.Add(new DhKozijnError(DhKozijnErrorEnum.Waarschuwing, "Zagen", "Kan geoptimaliseerde zaaggeometrie niet vinden van profiel " + basisObject.Naam, "GeefZaagGeometrie", "DhKozijnGeometrieCache", basisObject));
                    // The fallback may itself trigger extraction and optimisation for an object
                    // not yet cached.
                    geo = GeefGeometrie(basisObject);
                }
                return geo;
            }
        }
        /// <summary>
        /// Returns the hole-variant sawing geometry, or null when it has not been built; unlike the
        /// other sawing lookups it adds no warning and has no fallback.
        /// </summary>
        internal static DhGeGeometrie GeefGatZaagGeometrie(DhKozijnBasisObject basisObject)
        {
            lock (LockObject)
            {
                DhGeGeometrie geo = null;
                if (mZaagGatCache.ContainsKey(basisObject.Key))
                {
                    geo = mZaagGatCache[basisObject.Key];
                }
                return geo;
            }
        }
        /// <summary>
        /// Returns the alternative sawing geometry; on a miss it adds a warning whose method field
        /// reads GeefZaagGeometrie and falls back as described below.
        /// </summary>
        internal static DhGeGeometrie GeefZaagAlternatieveGeometrie(DhKozijnBasisObject basisObject)
        {
            lock (LockObject)
            {
                DhGeGeometrie geo = null;
                if (mZaagAlternatiefCache.ContainsKey(basisObject.Key))
                {
                    geo = mZaagAlternatiefCache[basisObject.Key];
                }
                if ( geo == null ) {
                    DhKozijnSessieFactory.Huidig().Errors.Add(new DhKozijnError(DhKozijnErrorEnum.Waarschuwing, "Zagen", "Kan geoptimaliseerde alternatieve zaaggeometrie niet vinden van profiel " + basisObject.Naam, "GeefZaagGeometrie", "DhKozijnGeometrieCache", basisObject));
                    // Falls back to the sawing geometry first, then to the general geometry, which
                    // is loaded when it is not cached yet.
                    if ( mZaagCache.ContainsKey(basisObject.Key) ) {
                        geo = mZaagCache[basisObject.Key];
                    } else {
                        geo = GeefGeometrie(basisObject);
                    }
                }
                return geo;
            }
        }
        /// <summary>
        /// Inserts or overwrites the general geometry for a key under the lock; the optimisation
        /// paths use it to replace the raw geometry with the optimised one.
        /// </summary>
        internal static void CacheGeometrie(string sleutel, DhGeGeometrie geo)
        {
            lock (LockObject)
            {
                // The check-then-assign is equivalent to mGeoCache[sleutel] = geo; a null geo is
                // stored as a null entry, which GeefGeometrie then returns.
                if (mGeoCache.ContainsKey(sleutel))
                {
                    mGeoCache[sleutel] = geo;
                }
                else
                {
                    mGeoCache.Add(sleutel, geo);
                }
            }
        }

        /// <summary>
        /// Stores a sawing geometry built from the definitions of geo with its Model3D used as the
        /// 2D5 model; the source object itself is not stored.
        /// </summary>
        internal static void CacheZaag(string sleutel, DhGeGeometrie geo)
        {
            var cacheGeo = new DhGeGeometrie();
            cacheGeo.MergeDefinities(geo);
            // Only the model reference is assigned, so the cached entry and geo point to the same
            // Model3D instance.
            cacheGeo.Model2D5 = geo.Model3D; //2D is basis voor zaag details
            if (mZaagCache.ContainsKey(sleutel))
            {
                mZaagCache[sleutel] = cacheGeo;
            }
            else
            {
                mZaagCache.Add(sleutel, cacheGeo);
            }
        }

        /// <summary>
        /// Geeft aan of er al geometrie is voor het profiel.
        /// </summary>
        internal static bool BestaatGeometrie(DhKozijnBasisObject basisObject)
        {
            // Triggers extraction on a miss, so asking whether geometry exists can start the whole
            // load and optimisation chain for this object.
            BepaalGeometrie(basisObject);
            return mGeoCache.ContainsKey(basisObject.Key);
        }

        /// <summary>
        /// Geeft aan dat halverwege de optimalisatie van een profiel dat voorkomt in een assortiment is gestart.
        /// </summary>
        /// <returns>True als dit het eerste profiel is dat optimaliseert.</returns>
        internal static bool StartGeometrieOptimalisatie(string id, string naam)
        {
            // Registers one optimisation per key; together with EindGeometrieOptimalisatie it
            // keeps mGeometrieOptimalisatieTeller equal to the number of list entries.
            lock (LockObject)
            {
                var result = false;
                // A key that is already registered returns false, and OptimaliseerGeometrie then
                // does not start its worker, so one key never has two running workers counted.
                if (mGeometrieOptimalisatieProfielen.FirstOrDefault(c => c.Item1 == id) == null)
                {
                    mGeometrieOptimalisatieProfielen.Add(Tuple.Create(id, naam));
                    mGeometrieOptimalisatieTeller++;
                    result = true;
                }
                return result;
            }
        }

        /// <summary>
        /// Geeft aan dat een profiel dat voorkomt in een assortiment is geoptimaliseerd.
        /// </summary>
        internal static void EindGeometrieOptimalisatie(string id)
        {
            // Unregisters a finished optimisation and, when it was the last one running, raises
            // the completed event.
            lock (LockObject)
            {
                var profiel = mGeometrieOptimalisatieProfielen.FirstOrDefault(c => c.Item1 == id);
                // An unknown or already removed id changes nothing and raises no event, so a
                // second call for the same id is harmless.
                if (profiel != null)
                {
                    mGeometrieOptimalisatieProfielen.Remove(profiel);
                    mGeometrieOptimalisatieTeller--;
                    // Example: profiles A and B start, the counter is 2; A ends, the counter is 1
                    // and nothing fires; B ends, the counter is 0 and the event fires with B's
                    // name as sender.
                    if (mGeometrieOptimalisatieTeller == 0 && OptimaliseerGeometrieCompleted != null)
                    {
                        OptimaliseerGeometrieCompleted(profiel.Item2, new DhKozijnOptimaliseerGeometrieEventArgs(profiel.Item1));
                    }
                }
            }
        }

        /// <summary>
        /// Gooi de caches leeg zodat opnieuw geoptimaliseerd kan worden.
        /// </summary>
        public static void Clear()
        {
            // The running counter is reset together with the list, so runs still active no longer
            // count and IsGeometrieGeoptimaliseerd becomes true.
            lock (LockObject)
            {
                // Running workers are not stopped; when they finish, their cached reference no
                // longer matches, so their results are dropped and they do not decrement the
                // counter below zero.
                mGeometrieOptimalisatieProfielen.Clear();
                mGeometrieOptimalisatieTeller = 0;
                mGeoCache.Clear();
                mZaagCache.Clear();
                mZaagAlternatiefCache.Clear();
                mZaagGatCache.Clear();
                // Marking lists are cleared as well, since LeesMarkering caches them per key and
                // would otherwise keep lists read from the old geometry.
                mMarkeringVakken.Clear();
                mMarkeringPunten.Clear();
            }
        }

		/// <summary>
		/// Alle geometriebestanden zijn (gepoogd) geoptimaliseerd.
		/// </summary>
		public static bool IsGeometrieGeoptimaliseerd {
			get {
				// Also true before any optimisation was ever started, and always true in
				// single-threaded sessions, where nothing is registered.
				return mGeometrieOptimalisatieTeller == 0;
			}
        }

        /// <summary>
        /// Het aantal optimalisaties dat er nog loopt.
        /// </summary>
        internal static int GeometrieOptimalisatieTeller
        {
            get
            {
                // Read without taking LockObject, so the value may already be outdated when used.
                return mGeometrieOptimalisatieTeller;
            }
        }

        /// <summary>
        /// Marking areas per Key as read by LeesMarkering; an empty list is also stored so the
        /// lookup is not repeated until Clear.
        /// </summary>
        private static Dictionary<string, List<DhGeModelPlaatsing>> mMarkeringVakken = new Dictionary<string, List<DhGeModelPlaatsing>>();
        /// <summary>
        /// Marking points per Key, filled in the same way as mMarkeringVakken.
        /// </summary>
        private static Dictionary<string, List<DhGeModelPlaatsing>> mMarkeringPunten = new Dictionary<string, List<DhGeModelPlaatsing>>();

        /// <summary>
        /// Returns marking points for the profile, reading them from the section model on first
        /// use; each entry is the result of Copy(), so the cached list itself is never handed out
        /// and adding to the result does not change the cache.
        /// </summary>
        internal static List<DhGeModelPlaatsing> GeefMarkeerPunten(DhKozijnBasisObject profiel)
        {
            // Reads the cache after LeesMarkering releases the lock; a concurrent Clear in between
            // leaves the result empty rather than failing.
            LeesMarkering(profiel);
            var resultaat = new List<DhGeModelPlaatsing>();
            if (mMarkeringPunten.ContainsKey(profiel.Key))
            {
                foreach (var mp in mMarkeringPunten[profiel.Key])
                {
                    resultaat.Add(mp.Copy() as DhGeModelPlaatsing);
                }
            }
            // Empty list, never null, when the profile has no geometry, no section model or no
            // marking points.
            return resultaat;
        }
        /// <summary>
        /// Same as GeefMarkeerPunten, but for the marking areas stored in mMarkeringVakken.
        /// </summary>
        internal static List<DhGeModelPlaatsing> GeefMarkeerVakken(DhKozijnBasisObject profiel)
        {
            LeesMarkering(profiel);
            var resultaat = new List<DhGeModelPlaatsing>();
            if (mMarkeringVakken.ContainsKey(profiel.Key))
            {
                foreach (var mp in mMarkeringVakken[profiel.Key])
                {
                    resultaat.Add(mp.Copy() as DhGeModelPlaatsing);
                }
            }
            // Empty list, never null, when no marking areas were found.
            return resultaat;
        }

        /// <summary>
        /// Bepaal geometrie en plaats in cache
        /// </summary>
        private static void BepaalGeometrie(DhKozijnBasisObject basisObject)
        {
            // Runs without its own lock; GeefGeometrie and LeesMarkering call it while holding
            // LockObject.
            DhGeGeometrie geo = null;
            if (mGeoCache.ContainsKey(basisObject.Key))
            {
                geo = mGeoCache[basisObject.Key];
            }
            else
            {
                // Extraction works on the object's Instantie, while the material id comes from
                // BronInstantie.
                geo = DataExtractor.BepaalGeometrie(basisObject.Instantie);
                if (geo != null)
                {
                    var materiaalID = basisObject.BronInstantie.GeefGeoMateriaalId();
                    // Text and dimension elements are stripped from both models before caching, so
                    // no reader of the cache ever sees them.
                    geo.Model2D5.VerwijderTekstElementen();
                    geo.Model2D5.VerwijderMaatElementen();
                    geo.Model3D.VerwijderTekstElementen();
                    geo.Model3D.VerwijderMaatElementen();
                    // When the model starts with a form-fixed placement, only that first placement
                    // is split flat and its result replaces the entire model.
                    if (geo.Model2D5.Count > 0 && geo.Model2D5.First() is DhGe3DVormvastePlaatsing)
                    {
                        geo.Model2D5 = (geo.Model2D5[0] as DhGeModelPlaatsing).SplitsPlat() as DhGe3DModel;
                    }
                    if (geo.Model3D.Count > 0 && geo.Model3D.First() is DhGe3DVormvastePlaatsing)
                    {
                        geo.Model3D = (geo.Model3D[0] as DhGeModelPlaatsing).SplitsPlat() as DhGe3DModel;
                    }
                    // The same material id is set on both models, every section and every model
                    // definition, so all views of the profile share one material.
                    DhAfbeeldDefinitieBeheerder.ZetMateriaal(geo.Model2D5, materiaalID);
                    DhAfbeeldDefinitieBeheerder.ZetMateriaal(geo.Model3D, materiaalID);
                    foreach (var snede in geo.Snedes.AsEnumerable())
                    {
                        DhAfbeeldDefinitieBeheerder.ZetMateriaal(snede, materiaalID);
                    }
                    foreach (var modelDefinitie in geo.ModelDefinities)
                    {
                        DhAfbeeldDefinitieBeheerder.ZetMateriaal(modelDefinitie.Elementen, materiaalID);
                    }
                    // The raw geometry is cached before optimising; the multi-threaded completion
                    // handler compares this exact object by reference to detect a stale result.
                    CacheGeometrie(basisObject.Key, geo);
                    // The cast yields null for objects that are not profiles;
                    // OptimaliseerGeometrie then returns at once and the raw geometry stays
                    // cached.
                    OptimaliseerGeometrie(basisObject as DhKozijnBasisProfiel, geo);
                }
                else if (basisObject.IsDummy)
                {
                    var nieuw = new DhGeGeometrie() { };
                    var snede = new DhGe2DModel(DhGe2DModel.SnedeNaarBasisVlak(SnedeType.SnedeNaarAchter)) { };
                    nieuw.Snedes.Add(snede);
                    CacheGeometrie(basisObject.Key, nieuw);
                }
            }
        }

        /// <summary>
        /// De diverse soorten profielen kunnen soms meer detail bevatten dan gewenst/nodig is voor deze profielen.
        /// Het merendeel wordt gedaan door DhKozijnProfielVerdeler, maar de profielen die we uit de geometrie halen
        /// kunnen nog steeds nadere verzorging nodig hebben.
        /// </summary>
        private static void OptimaliseerGeometrie(DhKozijnBasisProfiel profiel, DhGeGeometrie geo)
        {
            // The session is captured here and used inside the worker delegates, so they keep
            // reporting to the session that started the work.
            var sessie = DhKozijnSessieFactory.Huidig();
            if (profiel == null)
                return;
            try
            {
                // Wood series skip the line thickening, and the flag is also passed to
                // VerenigVlakken.
                var isHout = sessie.ActieveSerie.HoofdMateriaal == DhKozijnHoofdMateriaalEnum.Hout;

                var profielInstatie = profiel.Instantie;
                var sleutel = profiel.Key;
                if (mGeometrieOptimalisatieProfielen.FirstOrDefault(c => c.Item1 == sleutel) == null) // magazijnProfiel kan zowel opgezocht unieke profielen als opgezocht via algemene algoritme (bijv. TelroRixkelRaam)
                {
                    if (sessie.IsMultiThread)
                    {
                        // The worker operates on a copy, so readers of mGeoCache keep getting the
                        // raw geometry until the completion handler swaps in the optimised copy.
                        var optimaliseer = geo.Copy() as DhGeGeometrie;
                        // Start time for the duration written to the trace when the worker
                        // completes.
                        var DEBUG_OPTI = DateTime.Now;
                        var worker = new BackgroundWorker()
                        {
                            WorkerSupportsCancellation=true
                        };
                        worker.DoWork += delegate(object sender, DoWorkEventArgs args)
                        { // async deel
                            // Thread names can only be set once, so a pooled thread that already
                            // has a name keeps it.
                            if (System.Threading.Thread.CurrentThread.Name == null)
                            {
                                System.Threading.Thread.CurrentThread.Name = "Geometrie optimalisatie kozijnprofiel";
                            }
                            // Design-frame mode keeps only detail flagged at scale level 6, while
                            // the normal mode keeps level 2; both routines are shown further down.
                            if (sessie.GebruikerInstellingen.MaakOntwerpKozijn)
                            {
                                VerwijderDetailNiveauOntwerp(optimaliseer.Model2D5);
                            }
                            else
                            {
                                VerwijderDetailNiveau(optimaliseer.Model2D5);
                            }
                            if (!isHout)
                            {
                                // Thickening must come before VerenigVlakken, since it turns line
                                // placements into face placements that the union can then merge.
                                VerdikMe(optimaliseer, profiel);
                            }
                            optimaliseer.Model2D5.VerenigVlakken(isHout);
                            // The 3D model is rebuilt from the processed 2D5 model, so both views
                            // come from the same reduced detail.
                            optimaliseer.Model3D = optimaliseer.Model2D5.Copy() as DhGe3DModel;
                            optimaliseer.Model3D.VerenigVlakken(isHout, true);
                            MassiefSplitsZelfsnijdend(optimaliseer);
                            // && binds tighter than ||, so this is true for a frame profile with
                            // the pass-fit rebate flag set, or for any DhKozijnProfielWissel.
                            var isPassponningProfiel = profiel is DhKozijnProfielKader && (profiel as DhKozijnProfielKader).HeeftPasvormSponningB || profiel is DhKozijnProfielWissel;
                            // Sawing caches are written from inside the worker under LockObject,
                            // before the completion handler runs.
                            MaakZaagGeometrie(profiel, sleutel, optimaliseer, isPassponningProfiel);
                        };

                        // BackgroundWorker raises this event on the synchronization context
                        // captured by RunWorkerAsync, so it runs on the starting UI thread when
                        // there is one.
                        worker.RunWorkerCompleted += delegate(object sender, RunWorkerCompletedEventArgs args)
                        { // sync deel na voltooiing
                            if (sessie.Trace) sessie.Errors.Trace(string.Format("Geometrie van profiel {0} geoptimaliseerd in {1} ms.", profielInstatie.Naam, (DateTime.Now - DEBUG_OPTI).TotalMilliseconds));
                            lock (LockObject)
                            {
                                // VerversGeometrie or Clear removed or replaced the entry since
                                // the start; both also drop this key's registration, so leaving
                                // without EindGeometrieOptimalisatie keeps the counter consistent.
                                if (!mGeoCache.ContainsKey(sleutel) || !ReferenceEquals(mGeoCache[sleutel], geo))
                                {
                                    return;
                                }
                            }
                            try
                            {
                                if (args.Error == null && !args.Cancelled)
                                {
                                    // The optimised copy replaces the raw geometry only when the
                                    // worker finished without error or cancellation.
                                    CacheGeometrie(sleutel, optimaliseer);
                                }
                                else
                                {
                                    // On failure the raw geometry stays cached and the worker's
                                    // exception is reported to the session.
                                    sessie.Errors.Exception(args.Error);
                                }
                            }
                            catch (Exception ex)
                            {
                                sessie.Errors.Exception(ex);
                            }
                            finally
                            {
                                // Unregisters in every outcome past the staleness check, so a
                                // failure still lets the counter reach zero and fire the completed
                                // event.
                                EindGeometrieOptimalisatie(sleutel);
                            }
                        };
                        // The handlers are attached first; the worker only starts when this key is
                        // newly registered, which pairs each started worker with the
                        // EindGeometrieOptimalisatie in its completion handler.
                        if (StartGeometrieOptimalisatie(sleutel, profielInstatie.Naam))
                        {
                            worker.RunWorkerAsync();
                        }
                    }
                    else
                    {
                        // Single-threaded path: the same steps run directly on the cached geo
                        // object, which is modified in place.
                        if (sessie.GebruikerInstellingen.MaakOntwerpKozijn)
                        {
                            VerwijderDetailNiveauOntwerp(geo.Model2D5);
                        }
                        else
                        {
                            VerwijderDetailNiveau(geo.Model2D5);
                        }
                        if (!isHout)
                        {
                            VerdikMe(geo, profiel);
                        }
                        geo.Model2D5.VerenigVlakken(isHout);
                        geo.Model3D = geo.Model2D5.Copy() as DhGe3DModel;
                        geo.Model3D.VerenigVlakken(isHout, true);
                        var isPassponningProfiel = profiel is DhKozijnProfielKader && (profiel as DhKozijnProfielKader).HeeftPasvormSponningB || profiel is DhKozijnProfielWissel;
                        MaakZaagGeometrie(profiel, sleutel, geo, isPassponningProfiel);
                        // Re-stores the same object that is already cached; the entry is
                        // effectively reassigned to itself after in-place changes.
                        CacheGeometrie(sleutel, geo);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, including one rethrown by VerdikMe on this thread, is reported,
                // and the geometry stays cached in whatever state it has reached.
                sessie.Errors.Exception(ex);
            }
        }



        /// <summary>
        /// For every pair of line placements in Model2D5, moves an end of the inner polyline that
        /// lies inside a segment of the outer one onto a line offset from that segment by delta, so
        /// the two lines no longer meet at an interior point.
        /// </summary>
        private static void VoorkomZelfsnijdendeLijnen(DhGeGeometrie optimaliseer, string profielnaam)
        {

            // Offset distance in model units; it sets how far the moved end point ends up from the
            // segment it touched.
            double delta = 1.0;
            // A looser point tolerance applies only inside this using block and is restored when
            // it is disposed.
            using (new DhGePuntTolerantieOverride(0.01, 0.01))
            {
                try
                {
                    var lijnen = optimaliseer.Model2D5.OfType<DhGe2DLijnvormigePlaatsing>().ToList();
                    for (var j = 0; j < lijnen.Count; j++)
                    {
                        var PlPolylijn = lijnen[j].Polylijn;
                        for (var i = 0; i < lijnen.Count; i++)
                        {
                            var PlInnerPolylijn = lijnen[i].Polylijn;
                            // A polyline is compared with itself only when it has two or more
                            // segments, since a single segment cannot end on its own interior.
                            if (PlPolylijn != PlInnerPolylijn || PlPolylijn.Segmenten.Count >= 2)
                            {
                                DhGePunt BeginPunt = PlInnerPolylijn.GeefStartPunt();
                                DhGePunt EindPunt = PlInnerPolylijn.GeefEindPunt();
                                // Index of the outer segment that contains the inner start point,
                                // or negative when none does.
                                int i1 = PlPolylijn.TussenpuntOp(BeginPunt);
                                if (i1 >= 0)
                                {
                                    var segment = PlPolylijn.Segmenten[i1];
                                    // Points that coincide with a segment end already join the
                                    // lines end-to-end and are left alone.
                                    if (!BeginPunt.Equals(segment.BeginPunt) && !BeginPunt.Equals(segment.EindPunt))
                                    {
                                        var xs = PlInnerPolylijn.Segmenten.First();

                                        var loodrecht = DhGeRichting.ZAs();
                                        // The offset is tried first with the positive Z direction
                                        // and, when the first inner segment does not reach that
                                        // line, with the negative one.
                                        var lijn = segment.MaakOffset(loodrecht, delta);
                                        var snijpunten = xs.Snij(lijn);
                                        if (snijpunten.Count == 0)
                                        {
                                            lijn = segment.MaakOffset(-loodrecht, delta);
                                            snijpunten = xs.Snij(lijn);
                                        }

                                        // With one intersection the start point moves onto it; for
                                        // example, a start point at (5,0) on the segment
                                        // (0,0)-(10,0) moves to where the first inner segment
                                        // crosses the parallel line one unit away.
                                        if (snijpunten.Count == 1)
                                        {
                                            PlInnerPolylijn.PolylijnPunten[0] = snijpunten.First();
                                        }
                                        else if (snijpunten.Count > 1)
                                        {
                                            // Of several intersections, the one closest to the
                                            // original start is chosen, counting only those nearer
                                            // than the inner polyline's length.
                                            double min = PlInnerPolylijn.Lengte();
                                            DhGePunt p = null;
                                            foreach (var punt in snijpunten)
                                            {
                                                var lengte = BeginPunt.Afstand(punt);
                                                if (lengte < min)
                                                {
                                                    p = punt;
                                                    min = lengte;
                                                }
                                            }
                                            PlInnerPolylijn.PolylijnPunten[0] = p;
                                        }
                                        else
                                        {
                                            // De offset om de lijn te verlengen is in de verkeerde richting berekend.
                                            DhKozijnSessieFactory.Huidig().Errors.Add(new DhKozijnError(DhKozijnErrorEnum.Waarschuwing, "Zagen", "De richting van de offset is verkeerdom: " + profielnaam, "VoorkomZelfsnijdendeLijnen", "DhKozijnGeometrieCache", null));
                                        }
                                        // Writes the polyline back onto the placement after its
                                        // point list was changed.
                                        lijnen[i].Polylijn = PlInnerPolylijn;
                                    }
                                }

                                // The same adjustment for the end point, which uses the last inner
                                // segment instead of the first.
                                i1 = PlPolylijn.TussenpuntOp(EindPunt);
                                if (i1 >= 0)
                                {
                                    var segment = PlPolylijn.Segmenten[i1];
                                    if (!EindPunt.Equals(segment.BeginPunt) && !EindPunt.Equals(segment.EindPunt))
                                    {
                                        var xs = PlInnerPolylijn.Segmenten.Last();

                                        var loodrecht = DhGeRichting.ZAs();
                                        var lijn = segment.MaakOffset(loodrecht, delta);

                                        var snijpunten = xs.Snij(lijn);
                                        if (snijpunten.Count == 0)
                                        {
                                            lijn = segment.MaakOffset(-loodrecht, delta);
                                            snijpunten = xs.Snij(lijn);
                                        }

                                        if (snijpunten.Count == 1)
                                        {
                                            PlInnerPolylijn.PolylijnPunten.Last = snijpunten.First();
                                        }
                                        else if (snijpunten.Count > 1)
                                        {
                                            double min = PlInnerPolylijn.Lengte();
                                            DhGePunt p = null;
                                            foreach (var punt in snijpunten)
                                            {
                                                var lengte = EindPunt.Afstand(punt);
                                                if (lengte < min)
                                                {
                                                    p = punt;
                                                    min = lengte;
                                                }
                                            }
                                            PlInnerPolylijn.PolylijnPunten.Last = p;
                                        }
                                        else
                                        {
                                            // De offset om de lijn te verlengen is in de verkeerde richting berekend.
                                            DhKozijnSessieFactory.Huidig().Errors.Add(new DhKozijnError(DhKozijnErrorEnum.Waarschuwing, "Zagen", "De richting van de offset is verkeerdom: " + profielnaam, "VoorkomZelfsnijdendeLijnen", "DhKozijnGeometrieCache", null));
                                        }
                                        lijnen[i].Polylijn = PlInnerPolylijn;
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any exception ends the pass; points already moved stay moved in the model.
                    ex.ToString();
                }
            }
        }

        /// <summary>
        /// Turns line placements flagged in scale levels 6, 7 or 8 into face placements of width
        /// one unit, trimming lines that meet another line so that the bands fit together, and
        /// replaces each line placement in Model2D5 with the new face.
        /// </summary>
        private static void verdikMe2(DhGeGeometrie optimaliseer, string profielnaam, DhGeBoundingBox bounds = null)
        {
            double delta = 1.0;
            // Tolerance override valid for this whole pass only.
            using (new DhGePuntTolerantieOverride(0.05, 0.0005))
            {
                try
                {
                    // SchaalSet is indexed by detail level; only lines present at levels 6 to 8
                    // are thickened, and other lines stay untouched.
                    var toBeModified = optimaliseer.Model2D5.OfType<DhGe2DLijnvormigePlaatsing>().Where(c => c.SchaalSet[6] || c.SchaalSet[7] || c.SchaalSet[8]).ToList();
                    if (toBeModified.Count == 0)
                    {
                        return; //no work to do;
                    }
                    var snijpunten = new DhGePunten();
                    DhGePolylijn PlPolylijn=null;
                    DhGePolylijn PlInnerPolylijn=null;
                    var ii = 0;
                    for (var j = 0; j < toBeModified.Count; j++)
                    {
                        // The intersection list is reset per line, so breedte below counts only
                        // the points found for this line.
                        snijpunten.Clear();
                        PlPolylijn = toBeModified[j].Polylijn;
                        // Closed polylines skip the partner search and go to the branch that
                        // thickens them on their own.
                        if (!PlPolylijn.IsGesloten())
                        {
                            ii = j;
                            // The search starts at j itself, so an open polyline of two or more
                            // segments can pair with itself; it stops at the first partner whose
                            // end is trimmed.
                            for (; ii < toBeModified.Count; ii++)
                            {
                                PlInnerPolylijn = toBeModified[ii].Polylijn;
                                if (!PlInnerPolylijn.IsGesloten())
                                {
                                    if (PlInnerPolylijn != PlPolylijn || PlPolylijn.Segmenten.Count >= 2)
                                    {
                                        // Trims the partner's ends that lie inside segments of the
                                        // current line and returns the intersection points used,
                                        // so their count decides the branch below.
                                        snijpunten = KortEindPuntenIn(delta, ref PlPolylijn, ref PlInnerPolylijn);
                                        if (snijpunten.Count > 0) break;
                                    }
                                }
                            }
                        }
                        DhGePolygonen aGat = new DhGePolygonen();
                        var lvp = toBeModified[j];
                        DhGe2DVlakvormigeDefinitie code = null;
                        foreach (var def in optimaliseer.ModelDefinities)
                        {
                            // Requires a code of at least three characters; a shorter code throws,
                            // which the outer catch turns into the end of the whole pass.
                            if (def is DhGe2DVlakvormigeDefinitie && def.Code.StartsWith(lvp.Code.Substring(0, 3)) && lvp.AfbeeldInfo.Kijkwijze == (def as DhGe2DVlakvormigeDefinitie).PlaatsAfbeeldInfo.Kijkwijze)
                            {
                                code = def as DhGe2DVlakvormigeDefinitie;
                                break;
                            }
                        }
                        if (code != null)
                        {
                            // The new face placement takes over style, material, view info, layer
                            // and scale flags from the line placement it replaces.
                            var plaatsing = code.MaakPlaatsing() as DhGe2DVlakvormigePlaatsing;

                            plaatsing.StijlObjectId = lvp.StijlObjectId;
                            plaatsing.StijlDefObjectId = lvp.StijlDefObjectId;
                            plaatsing.MateriaalId = lvp.MateriaalId;
                            plaatsing.MateriaalOverschrijven = lvp.MateriaalOverschrijven;
                            plaatsing.AfbeeldInfo = lvp.AfbeeldInfo;
                            plaatsing.Laag = lvp.Laag;
                            plaatsing.SchaalSet = lvp.SchaalSet;
                            DhGeOppervlak oppervlak = null;
                            var breedte = snijpunten.Count;
                            // One intersection: either the line paired with itself (j equals ii)
                            // or one end of a partner was trimmed.
                            if ( breedte == 1)
                            {
                                if (j == ii) // enkele segment
                                {
                                    var newPlPolygoon = VerdikPolylijn(PlPolylijn, ref aGat, null);
                                    var kniplijn = MaakKniplijst(newPlPolygoon, null, snijpunten);
                                    plaatsing.Oppervlak = MaakVlakvormigePlaatsing(kniplijn, aGat);
                                }
                                else
                                {
                                    // The reverse trim is applied too, so both lines are shortened
                                    // where they meet and their points are added to the list
                                    // before thickening.
                                    DhGePunten newSnijpunten2 = KortEindPuntenIn(delta, ref PlInnerPolylijn, ref PlPolylijn);
                                    snijpunten.AddRange(newSnijpunten2);

                                    // The first intersection point serves as the side hint when
                                    // both offset sides of a straight line are equally long.
                                    var newPlPolygoon = VerdikPolylijn(PlPolylijn, ref aGat, snijpunten[0]);
                                    var newPlInnerPolygoon = VerdikPolylijn(PlInnerPolylijn, ref aGat, null);
                                    try
                                    {
                                        var kniplijn = new List<DhGeSegment>();
                                        kniplijn = MaakKniplijst(newPlPolygoon, newPlInnerPolygoon, snijpunten);
                                        // Without cap segments to cut away, the thickened current
                                        // line alone becomes the surface and the partner placement
                                        // stays in the model.
                                        if (kniplijn.Count == 0)
                                        {
                                            oppervlak = plaatsing.Oppervlak = new DhGeOppervlak(newPlPolygoon);
                                        }
                                        else
                                        {
                                            plaatsing.Oppervlak = MaakVlakvormigePlaatsing(kniplijn, aGat);
                                            // The partner has been merged into this face, so its
                                            // own line placement is removed from the model.
                                            optimaliseer.Model2D5.Remove(toBeModified[ii]);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        ex.ToString();
                                        // If merging the two bands fails, the thickened current
                                        // line with any collected holes is used instead.
                                        plaatsing.Oppervlak = new DhGeOppervlak(newPlPolygoon, aGat);
                                    }
                                }
                            }

                            else if (breedte == 2)
                            {
                                var newPlPolygoon = VerdikPolylijn(PlPolylijn, ref aGat, snijpunten[0]);
                                var newPlInnerPolygoon = VerdikPolylijn(PlInnerPolylijn, ref aGat, snijpunten[0]);
                                try
                                {
                                    var kniplijn = new List<DhGeSegment>();
                                    kniplijn = MaakKniplijst(newPlPolygoon, newPlInnerPolygoon, snijpunten);
                                    plaatsing.Oppervlak = MaakVlakvormigePlaatsing(kniplijn, aGat);
                                    optimaliseer.Model2D5.Remove(toBeModified[ii]);
                                }
                                catch (Exception ex)
                                {
                                    ex.ToString();
                                    plaatsing.Oppervlak = new DhGeOppervlak(newPlPolygoon, aGat);
                                }
                            }
                            else
                            {
                                // No intersection: the line is thickened on its own; a closed line
                                // yields its own polygon plus the offset ring as a hole.
                                var newP = VerdikPolylijn(PlPolylijn, ref aGat, null);
                                if (aGat.Count > 0)
                                {
                                    oppervlak = plaatsing.Oppervlak = new DhGeOppervlak(newP);
                                    // The hole was built in model coordinates and is moved by
                                    // minus the base plane origin so it lines up with the
                                    // surface's local coordinates.
                                    var Verplaats = new DhGeTransformatie(DhGeRichting.XAs(), DhGeRichting.YAs(), DhGeRichting.ZAs(),
                                        -(oppervlak.BasisVlak as DhGeBasisVlakPlat).Oorsprong);
                                    aGat.Transformeer(Verplaats);
                                    oppervlak.Gaten.AddRange(aGat);
                                }
                                else if (newP != null)
                                {
                                    plaatsing.Oppervlak = new DhGeOppervlak(newP);
                                }
                            }

                            // The thickened geometry came from the placement's local polyline, so
                            // the new placement gets the same local-to-global transform.
                            plaatsing.Transformeer(lvp.NaarGlobaal);
                            var index = optimaliseer.Model2D5.IndexOf(lvp);
                            if (index != -1)
                            {
                                // Replaces the line placement in place, so the order of the model
                                // is kept.
                                optimaliseer.Model2D5[index] = plaatsing;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any exception ends the pass; lines already replaced stay replaced.
                    ex.ToString();
                }
            }
        }

        /// <summary>
        /// Rebuilds the polyline of each line placement in Model2D5 from its point list alone,
        /// within a 0.01 tolerance scope.
        /// </summary>
        private static void verwijderBoogSegmenten(DhGeGeometrie optimaliseer, string profielnaam, DhGeBoundingBox bounds = null)
        {
            using (new DhGePuntTolerantieOverride(0.01, 0.01))
            {
                try
                {
                    // Every line placement is rebuilt, regardless of its scale flags.
                    var toBeModified = optimaliseer.Model2D5.OfType<DhGe2DLijnvormigePlaatsing>().ToList();
                    if (toBeModified.Count == 0)
                    {
                        return; //no work to do;
                    }
                    for (var j = 0; j < toBeModified.Count; j++)
                    {
                        var lvp = toBeModified[j];
                        var punten = toBeModified[j].Polylijn.PolylijnPunten;

                        // The placement keeps its own object; only its Polylijn is replaced by one
                        // built from the same points.
                        toBeModified[j].Polylijn = new DhGePolylijn(punten);
                        var plaatsing = optimaliseer.ModelDefinities.FirstOrDefault(c => c is DhGe2DVlakvormigeDefinitie && c.Code.StartsWith(lvp.Code.Substring(0, 3)) && lvp.AfbeeldInfo.Kijkwijze == (c as DhGe2DVlakvormigeDefinitie).PlaatsAfbeeldInfo.Kijkwijze);
                        if (plaatsing is DhGe2DVlakvormigeDefinitie)
                        {
                            var index = optimaliseer.Model2D5.IndexOf(lvp);
                            if (index != -1)
                            {
                                optimaliseer.Model2D5[index] = lvp;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    ex.ToString();
                }
            }
        }

        /// <summary>
        /// Splits the segments of one or two thickened polygons into cap segments and remaining
        /// segments; cap segments are exactly one unit long (the width from VerdikPolylijn) and
        /// touch an intersection point, and the remaining copies are returned for chaining by
        /// VoeglijnenSamen.
        /// </summary>
        private static List<DhGeSegment> MaakKniplijst(DhGePolygoon pGoon1, DhGePolygoon pGoon2, DhGePunten snijpunten)
        {

            var pSegmenten = new List<DhGeSegment>();
            var kniplijn = new List<DhGeSegment>();
            if (pGoon1 != null)
            {
                foreach (var segment in pGoon1.Segmenten)
                {
                    // Exact double comparison with 1.0; a cap segment whose length differs only by
                    // rounding is kept as an ordinary segment.
                    if (segment.Lengte().Equals(1.0) && snijpunten.FirstOrDefault(c => c.Equals(segment.BeginPunt) || c.Equals(segment.EindPunt)) != null)
                    {
                        kniplijn.Add(segment);
                    }
                    else
                    {
                        // Non-cap segments are copied, so the input polygons are not changed by
                        // the splitting below.
                        pSegmenten.Add(segment.Copy() as DhGeSegment);
                    }

                }
            }
            if (pGoon2 != null)
            {
                foreach (var segment in pGoon2.Segmenten)
                {
                    if (segment.Lengte().Equals(1.0) && snijpunten.FirstOrDefault(c => c.Equals(segment.BeginPunt) || c.Equals(segment.EindPunt)) != null)
                    {
                        kniplijn.Add(segment);
                    }
                    else
                    {
                        pSegmenten.Add(segment.Copy() as DhGeSegment);
                    }

                }
            }
            // For each cap, every kept segment that contains both cap end points is split at them;
            // when the part returned by splitting at the cap end is one unit long, the piece split
            // off at the cap begin is appended, and because the loop reads Count afresh, appended
            // pieces are visited too.
            foreach (var kniplijnSegment in kniplijn)
            {
                for (var i = 0; i < pSegmenten.Count; i++)
                {
                    var segment = pSegmenten[i];
                    // Both cap ends must lie on the segment; PuntOp's check of direction and
                    // length decides this.
                    if (PuntOp(segment, kniplijnSegment.EindPunt) && PuntOp(segment, kniplijnSegment.BeginPunt))
                    {
                        var splitsEnd = segment.Splits(kniplijnSegment.EindPunt);
                        var splitsStart = splitsEnd.Splits(kniplijnSegment.BeginPunt);
                        if (splitsEnd.Lengte().Equals(1.0))
                        {
                            pSegmenten.Add(splitsStart);
                        }
                    }
                }
            }
            return pSegmenten;
        }

        /// <summary>
        /// Chains the segments into up to two closed loops and returns a surface whose outer
        /// boundary is the loop with negative drawing direction; when both loops are negative, the
        /// second one is used.
        /// </summary>
        private static DhGeOppervlak MaakVlakvormigePlaatsing(List<DhGeSegment> pSegmenten1, DhGePolygonen Extragaten)
        {
            var pGoon1 = null as DhGePolygoon;
            var Gaatjes = new DhGePolygonen();
            if (Extragaten != null)
                Gaatjes.AddRange(Extragaten);

            // Removes the chained segments from the list, so the second call below works only on
            // what is left.
            var noogEentje = VoeglijnenSamen(ref pSegmenten1);
            // VerdikPolylijn orients each thickened band to a non-positive drawing direction,
            // which is why a negative loop is taken as the outer contour here.
            if (noogEentje.Tekenrichting() < 0)
            {
                pGoon1 = noogEentje;
            }
            else
            {
                Gaatjes.Add(noogEentje);
            }
            if (pSegmenten1.Count > 0)
            {
                noogEentje = VoeglijnenSamen(ref pSegmenten1);
                if (noogEentje.Tekenrichting() < 0)
                {
                    pGoon1 = noogEentje;
                }
                else
                {
                    Gaatjes.Add(noogEentje);
                }
            }

            Gaatjes.Clear();
            return new DhGeOppervlak(pGoon1, Gaatjes);
        }
        /// <summary>
        /// Moves the end points of pLijn2 that lie strictly inside a segment of pLijn1 onto a line
        /// offset from that segment by verdikking, and returns every intersection point found at
        /// both ends, so the count can exceed two.
        /// </summary>
        private static DhGePunten KortEindPuntenIn(double verdikking, ref DhGePolylijn pLijn1, ref DhGePolylijn pLijn2)
        {
            DhGePunten punten1 = null;
            DhGePunten punten2 = null;
            var resultVerkorting = new DhGePunten();

            // Start and end are read before any change, so trimming the start does not affect the
            // lookup for the end.
            DhGePunt BeginPunt = pLijn2.GeefStartPunt();
            DhGePunt EindPunt = pLijn2.GeefEindPunt();
            var loodrecht = DhGeRichting.ZAs();
            // Negative when the start of pLijn2 lies on no segment of pLijn1; that end is then
            // left unchanged.
            int i1 = pLijn1.TussenpuntOp(BeginPunt);
            if (i1 >= 0)
            {
                var segment = pLijn1.Segmenten[i1];
                if (!BeginPunt.Equals(segment.BeginPunt) && !BeginPunt.Equals(segment.EindPunt))
                {
                    var xs = pLijn2.Segmenten.First();

                    var lijn = segment.MaakOffset(loodrecht, verdikking);
                    // The first segment of pLijn2 is intersected with the offset line, trying +Z
                    // and then -Z.
                    punten1 = xs.Snij(lijn);
                    if (punten1.Count == 0)
                    {
                        lijn = segment.MaakOffset(-loodrecht, verdikking);
                        punten1 = xs.Snij(lijn);
                    }

                    if (punten1.Count == 1)
                    {
                        pLijn2.PolylijnPunten[0] = punten1.First();
                    }
                    else if (punten1.Count > 1)
                    {
                        // Among several hits, the one nearest the original start wins, considering
                        // only hits closer than pLijn2's length.
                        double min = pLijn2.Lengte();
                        DhGePunt p = null;
                        foreach (var punt in punten1)
                        {
                            var lengte = BeginPunt.Afstand(punt);
                            if (lengte < min)
                            {
                                p = punt;
                                min = lengte;
                            }
                        }
                        pLijn2.PolylijnPunten[0] = p;
                    }
                }
            }

            // Same handling for the end of pLijn2, using its last segment.
            i1 = pLijn1.TussenpuntOp(EindPunt);
            if (i1 >= 0)
            {
                var segment = pLijn1.Segmenten[i1];
                if (!EindPunt.Equals(segment.BeginPunt) && !EindPunt.Equals(segment.EindPunt))
                {
                    var xs = pLijn2.Segmenten.Last();

                    var lijn = segment.MaakOffset(loodrecht, verdikking);

                    punten2 = xs.Snij(lijn);
                    if (punten2.Count == 0)
                    {
                        lijn = segment.MaakOffset(-loodrecht, verdikking);
                        punten2 = xs.Snij(lijn);
                    }

                    if (punten2.Count == 1)
                    {
                        pLijn2.PolylijnPunten.Last = punten2.First();
                    }
                    else if (punten2.Count > 1)
                    {
                        double min = pLijn2.Lengte();
                        DhGePunt p = null;
                        foreach (var punt in punten2)
                        {
                            var lengte = EindPunt.Afstand(punt);
                            if (lengte < min)
                            {
                                p = punt;
                                min = lengte;
                            }
                        }
                        pLijn2.PolylijnPunten.Last = p;
                    }
                }
            }
            // Returns an empty list when neither end needed trimming; verdikMe2 then keeps
            // searching for another partner.
            resultVerkorting.Clear();
            if (punten1 != null)
                resultVerkorting.AddRange(punten1);
            if (punten2 != null)
                resultVerkorting.AddRange(punten2);
            return resultVerkorting;
        }
        /// <summary>
        /// Builds one closed chain from the list: it starts with the first segment and repeatedly
        /// appends a segment whose begin equals the current end, until the chain returns to its
        /// first point or Count steps have passed, then removes the used segments from the list.
        /// </summary>
        private static DhGePolygoon VoeglijnenSamen(ref List<DhGeSegment> pSegmenten1)
        {
            var poly = new DhGePolygoon();
            var properSegmenten = new List<DhGeSegment>();
            // The list must not be empty; First throws otherwise.
            var testSegment = pSegmenten1.First();
            var FirstPt = testSegment.BeginPunt;
            poly.Add(testSegment);
            properSegmenten.Add(testSegment);
            for (var i = 0; i < pSegmenten1.Count; i++)
            {

                // Example: A (0,0)-(1,0), B (1,0)-(1,1) and C (1,1)-(0,0) chain as A, B, C, and
                // the loop stops once C's end equals A's begin.
                if (FirstPt.Equals(testSegment.EindPunt))
                    break;
                // When no segment continues the chain, the step adds nothing and the remaining
                // iterations leave the chain open.
                var strTestSegment = pSegmenten1.FirstOrDefault(c => c.BeginPunt.Equals(testSegment.EindPunt));
                if (strTestSegment != null)
                {
                    testSegment = strTestSegment;
                    poly.Add(strTestSegment);
                    properSegmenten.Add(strTestSegment);
                }
            }
            // Only segments that went into the chain are removed; the rest stay for a following
            // call.
            foreach (DhGeSegment seg in properSegmenten)
            {
                pSegmenten1.Remove(seg);
            }

            return poly;
        }
        /// <summary>
        /// True when the point is a segment end, or lies in the segment's direction from its begin
        /// point no farther than the segment is long.
        /// </summary>
        public static bool PuntOp(DhGeSegment seg, DhGePunt Punt)
        {
            // A segment missing either end point never contains a point.
            if (seg.BeginPunt == null || seg.EindPunt == null)
                return false;

            // End points are tested first, which also avoids normalising a zero-length vector when
            // the point equals the begin point.
            if (Punt.Equals(seg.BeginPunt) || Punt.Equals(seg.EindPunt))
                return true;
            DhGeRichting rPlijnRichting = new DhGeRichting(seg.BeginPunt, seg.EindPunt);
            DhGeRichting rPunting = new DhGeRichting(seg.BeginPunt, Punt);
            // Unit vectors must be almost parallel and point the same way. Example: segment
            // (0,0)-(10,0) with point (5,1) gives about 0.98, so false; point (5,0) gives 1.
            if (rPlijnRichting.Genormaliseerd().InProduct(rPunting.Genormaliseerd()) < 0.99999999)
            {
                return false;
            }
            // Example: for segment (0,0)-(10,0), point (12,0) passes the direction test but is 12
            // from the begin, more than 10, so false.
            if (rPunting.Lengte() > rPlijnRichting.Lengte())
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Thickens a polyline into a polygon one unit wide: a closed polyline becomes its own
        /// polygon with the offset ring added to gaten as a hole, and an open polyline becomes a
        /// band closed by two end caps.
        /// </summary>
        public static DhGePolygoon VerdikPolylijn(DhGePolylijn plijn, ref DhGePolygonen gaten, DhGePunt offsetpunt = null)
        {
            DhGePolygoon plg = null;
            // A tolerance of 0.2 applies to both offsets and the comparisons in this block.
            using (new DhGePuntTolerantieOverride(0.2))
            {
                // Offsets one unit to either side; the shorter result is taken, and for a bent
                // line that is the inner side of the bend.
                var p = plijn.MaakOffset(DhGeRichting.ZAs(), 1.0);
                var n = plijn.MaakOffset(-DhGeRichting.ZAs(), 1.0);

                if (p.Lengte() > n.Lengte())
                {
                    p = n;
                }
                else
                {
                    // A straight line gives equal lengths; then the negative side is taken only
                    // when the hint point lies on it.
                    if (p.Lengte() == n.Lengte() && offsetpunt != null && n.PuntOp(offsetpunt) >= 0)
                        p = n;
                }
                if (plijn.IsGesloten())
                {
                    plg = new DhGePolygoon(plijn);
                    gaten.Add(new DhGePolygoon(p));
                }
                else
                {
                    // The offset is reversed so it runs back towards the start, and the join plus
                    // closing line form the two one-unit caps that MaakKniplijst looks for.
                    p.DraaiOm();
                    var test = new DhGePolylijn(plijn);
                    test.AddLijn(new DhGePunt(p.GeefStartPunt()));
                    test.Add(p);
                    test.Sluit();
                    plg = new DhGePolygoon(test);
                }
                // Forces a non-positive drawing direction, so MaakVlakvormigePlaatsing treats the
                // band as an outer contour.
                if (plg.Tekenrichting() > 0)
                {
                    plg.DraaiOm();
                }
            }
            return plg;
        }

        /// <summary>
        /// Runs verdikMe2 and, when the result's display bounds grew in depth or height, retries on
        /// the untouched copy with every line polyline reversed, keeping that copy only if its
        /// bounds do not exceed the original bounds.
        /// </summary>
        private static void VerdikMe(DhGeGeometrie optimaliseer, DhKozijnBasisProfiel profiel)
        {
            try {
                // A copy is taken before verdikMe2 changes Model2D5 in place, so the second
                // attempt can start from the unmodified lines.
                DhGe3DModel OudModel = optimaliseer.Model2D5.Copy() as DhGe3DModel;
                OudModel.Parent = optimaliseer;
                // Reference size taken before thickening, used to detect a result that grew beyond
                // the original profile.
                DhGeBoundingBox OudeBounds = (optimaliseer.Model2D5.GeefAfbeeldModel() as DhGe3DModel).BoundingBox;
                verdikMe2(optimaliseer, profiel.Naam);
                optimaliseer.Model2D5.ClearCurrency();
                DhGeBoundingBox PiepBounds = (optimaliseer.Model2D5.GeefAfbeeldModel() as DhGe3DModel).BoundingBox;
                if (PiepBounds.Diepte > OudeBounds.Diepte || PiepBounds.Hoogte > OudeBounds.Hoogte)
                {
                    // Only line placements are reversed; face placements in the copy keep their
                    // orientation.
                    for (var i = 0; i < OudModel.Count; i++)
                    {
                        if (OudModel[i] is DhGe2DLijnvormigePlaatsing)
                        {
                            (OudModel[i] as DhGe2DLijnvormigePlaatsing).Polylijn.DraaiOm();
                        }
                    }
                    var OudBounds = (OudModel.GeefAfbeeldModel() as DhGe3DModel).BoundingBox;
                    if (OudeBounds.Diepte >= OudBounds.Diepte && OudeBounds.Hoogte >= OudBounds.Hoogte)
                    {
                        // The reversed copy replaces the model and is thickened again; the second
                        // result is not checked any further.
                        optimaliseer.Model2D5 = OudModel;
                        verdikMe2(optimaliseer, profiel.Naam);
                    }
                }
            }
            catch (Exception)
            {
                // Exceptions propagate: in the worker they end up in args.Error, and on the
                // single-threaded path in OptimaliseerGeometrie's catch.
                throw;
            }
		}

		/// <summary>
		/// Splits every self-intersecting outer boundary of a face placement in Model2D5: the
		/// placement keeps the first piece, and each further piece goes into a copy of it appended
		/// to the model.
		/// </summary>
		private static void SplitsZelfsnijdend(DhGeGeometrie geo)
		{
			// The snapshot keeps the copies added inside the loop from being visited again.
			var plaatsingen = geo.Model2D5.OfType<DhGe2DVlakvormigePlaatsing>().ToList();
			foreach (var p in plaatsingen) {
                var toSplit = p.Oppervlak.Buitenkant.SplitsZelfSnijdend();
				if (toSplit.Count > 1)
				{
					for (var i = 1; i < toSplit.Count; i++)
					{
						var nieuw = p.Copy() as DhGe2DVlakvormigePlaatsing;
						nieuw.Oppervlak.Buitenkant = toSplit[i];
						geo.Model2D5.Add(nieuw);
					}
					p.Oppervlak.Buitenkant = toSplit[0];
				}
			}
		}

		/// <summary>
		/// For face placements in Model3D whose outer boundary splits into two or more pieces,
		/// keeps only the piece with the largest Count and drops the rest.
		/// </summary>
		private static void MassiefSplitsZelfsnijdend(DhGeGeometrie geo)
		{
			var plaatsingen = geo.Model3D.OfType<DhGe2DVlakvormigePlaatsing>().ToList();
			foreach (var p in plaatsingen)
			{
                var gesplitst = p.Oppervlak.Buitenkant.SplitsZelfSnijdend();
				if (gesplitst.Count >= 2)
				{
					// Example: pieces with counts 4, 9 and 3 keep the one with 9; on a tie the
					// first such piece is kept.
					var max = gesplitst.FirstOrDefault(c => c.Count == gesplitst.Max(x => x.Count));
					if (max != null)
						p.Oppervlak.Buitenkant = max;
				}
			}
		}

        // De revisietekening gebruikt enkele ingewikkelde zaaginstructies, die er '0-0' uitzien, en die wel een correcte 1:1 tekening geven.
        // maar is gewoonweg een grote krul. 
        //
        // Deze routine maakt alternatieve zaagdetails.
        private static void  MaakZaagGeometrie(DhKozijnBasisObject profiel, string sleutel, DhGeGeometrie bron, bool alternatief = false)
        {
            // Works on a copy whose 2D5 model is replaced by a copy of Model3D, so the source
            // geometry and its models are never changed.
            var definitieVrij = bron.Copy() as DhGeGeometrie;
            DhGePolygoon BelowEquals = null;
            // Point tolerance of 0.01 for all polygon work in this method, including the cache
            // writes.
            using (new DhGePuntTolerantieOverride(0.01))
            {
                definitieVrij.Model2D5 = definitieVrij.Model3D.Copy() as DhGe3DModel;
                // Three outputs share the source definitions, each with an empty 2D5 model:
                // gatVrij goes to mZaagCache, alternatieveVrij to mZaagAlternatiefCache and
                // alternatieveOnderkant to mZaagGatCache.
                var gatVrij = new DhGeGeometrie();
                gatVrij.MergeDefinities(bron);
                gatVrij.Model2D5 = new DhGe3DModel(DhGe3DModelType.ModelType2D5);
                var alternatieveVrij = new DhGeGeometrie();
                alternatieveVrij.MergeDefinities(bron);
                alternatieveVrij.Model2D5 = new DhGe3DModel(DhGe3DModelType.ModelType2D5);
                var alternatieveOnderkant = new DhGeGeometrie();
                alternatieveOnderkant.MergeDefinities(bron);
                alternatieveOnderkant.Model2D5 = new DhGe3DModel(DhGe3DModelType.ModelType2D5);

                var plaatsingen = definitieVrij.Model2D5.OfType<DhGe2DVlakvormigePlaatsing>().ToList();
                foreach (var p in plaatsingen)
                {
                    bool loodrechtInGlobaal = false;
                    // Placements without any scale flag set are left out of all three sawing
                    // outputs.
                    if (!p.SchaalSet.AllFalse)
                    {
                        var basisVlak = p.Oppervlak.BasisVlak.Copy() as DhGeBasisVlakPlat;
                        var buitenkant = p.Oppervlak.Buitenkant.Copy() as DhGePolygoon;
                        var naarGlobaalP = p.NaarGlobaal;

                        // The transform's columns give the directions of the local X and Y axes in
                        // global coordinates; their components pick the mirroring and axis swap
                        // below.
                        var positieMatrix = naarGlobaalP.GeefKolommen();
                        var richtingX = new DhGeRichting(positieMatrix[0]);
                        var richtingY = new DhGeRichting(positieMatrix[1]);

                        // Exact comparison; a local X axis pointing along global -Y mirrors the
                        // outline and marks the placement as perpendicular in global coordinates.
                        if (richtingX.y == -1)
                        {
                            //flipX;
                            DhGeTransformatie flip = new DhGeTransformatie();
                            flip.SpiegelX(0.0);
                            buitenkant.Transformeer(flip);
                            loodrechtInGlobaal = true;
                        }
                        if (richtingY.y == -1)
                        {
                            //flipY;
                            DhGeTransformatie flip = new DhGeTransformatie();
                            flip.RoteerZ(-Math.PI / 2);
                            buitenkant.Transformeer(flip);
                            loodrechtInGlobaal = true;
                        }

                        // Bounds of the possibly mirrored or rotated outline; all corner and edge
                        // points below come from this box.
                        var swParentBounds = buitenkant.BoundingBox;

                        var verstBovenIndex = 0;
                        var dichtstBovenIndex = 0;
                        var verstOnderIndex = 0;
                        var dichtstOnderIndex = 0;
                        var kleinsteAfstandBoven = swParentBounds.Lengte;
                        var kleinsteAfstandOnder = kleinsteAfstandBoven;
                        var grootsteAfstandBoven = 0.0;
                        var grootsteAfstandOnder = 0.0;
                        // Default distance the cut shapes reach beyond the outline on both axes;
                        // frames with a pass-fit rebate use 1 instead of 50.
                        var Verschuiving2 = 50.0;
                        var Verschuiving3 = 50.0;
                        var profielKader = profiel as DhKozijnProfielKader;
                        if (profielKader != null && profielKader.HeeftPasvormSponningB)
                        {
                            Verschuiving3 = 1.0;
                            Verschuiving2 = 1.0;
                        }
                        var richtingV = DhGeRichting.XAs();
                        var richtingW = DhGeRichting.YAs();
                        var boundsLBV = swParentBounds.LinksBovenVoor;
                        var boundsLOV = swParentBounds.LinksOnderVoor;
                        var boundsRBV = swParentBounds.RechtsBovenVoor;
                        var boundsROV = swParentBounds.RechtsOnderVoor;
                        // When the local X axis runs along global Z, the roles of the axes swap: V
                        // becomes -Y, W becomes X, and the four corners are taken from other box
                        // corners.
                        if (richtingX.z == 1)
                        {
                            richtingV = -DhGeRichting.YAs();
                            richtingW = DhGeRichting.XAs();
                            kleinsteAfstandBoven = swParentBounds.Hoogte;
                            kleinsteAfstandOnder = kleinsteAfstandBoven;                  
                            boundsLBV = swParentBounds.RechtsBovenVoor;
                            boundsLOV = swParentBounds.LinksBovenVoor;
                            boundsRBV = swParentBounds.RechtsOnderVoor;
                            boundsROV = swParentBounds.LinksOnderVoor;
                            loodrechtInGlobaal = true;
                        }
                        // Top and bottom edges of the box, used to find outline points that touch
                        // them.
                        var lsGB = new DhGeLijnSegment(boundsLBV, boundsRBV);
                        var lsHB = new DhGeLijnSegment(boundsLOV, boundsROV);
                        var punt1 = Verschuiving2 * richtingW;
                        var punt2 = Verschuiving3 * richtingV;

                        // Padded box corners. Example with V=X, W=Y, shifts of 50 and a lower-left
                        // corner at (0,0): puntPasL = (0,0) - (50,0) - (0,50) = (-50,-50).
                        var puntPasL = boundsLOV - punt2 - punt1;
                        var puntPasR = boundsROV + punt2 - punt1;
                        var puntPasRB = boundsRBV + punt2 + punt1;
                        var puntPasLB = boundsLBV - punt2 + punt1;

                        // For outline begin points on the top and bottom edges, the nearest and
                        // farthest from the left corner are tracked by segment index; with equal
                        // distances the later index wins.
                        for (var iSeg = 0; iSeg < buitenkant.Segmenten.Count; iSeg++)
                        {
                            var punt1b = buitenkant.Segmenten[iSeg].BeginPunt;
                            var begingB = new DhGeRichting(boundsLBV, punt1b);
                            var begingH = new DhGeRichting(boundsLOV, punt1b);
                            if (lsGB.PuntOp(punt1b))
                            {
                                var lengte = begingB.Lengte();
                                if (lengte >= grootsteAfstandBoven)
                                {
                                    grootsteAfstandBoven = lengte;
                                    verstBovenIndex = iSeg;
                                }
                                if (lengte <= kleinsteAfstandBoven)
                                {
                                    kleinsteAfstandBoven = lengte;
                                    dichtstBovenIndex = iSeg;
                                }
                            }
                            if (lsHB.PuntOp(punt1b))
                            {
                                var lengte = begingH.Lengte();
                                if (lengte >= grootsteAfstandOnder)
                                {
                                    grootsteAfstandOnder = lengte;
                                    verstOnderIndex = iSeg;
                                }
                                if (lengte <= kleinsteAfstandOnder)
                                {
                                    kleinsteAfstandOnder = lengte;
                                    dichtstOnderIndex = iSeg;
                                }
                            }
                        }


                        var basePoly = new DhGePolygoon();
                        var zaagZelfAlternatief = new DhGePolygoon();
                        // The winding decides in which order the indices bound the contour pieces,
                        // so both windings yield pieces that run the same way around.
                        if (buitenkant.Tekenrichting() == 1)
                        {
                            // zaagZelfAlternatief spans from the nearest top point to the nearest
                            // bottom point, and basePoly spans between the farthest ones.
                            zaagZelfAlternatief = MaakContourVanProfiel(buitenkant, dichtstBovenIndex, dichtstOnderIndex);
                            basePoly = MaakContourVanProfiel(buitenkant, verstOnderIndex, verstBovenIndex);
                        }
                        else
                        {
                            zaagZelfAlternatief = MaakContourVanProfiel(buitenkant, dichtstOnderIndex, dichtstBovenIndex);
                            basePoly = MaakContourVanProfiel(buitenkant, verstBovenIndex, verstOnderIndex);
                        }
                        // Equal indices give an empty piece; the method then returns before the
                        // cache writes, so none of the three caches is updated for this key, even
                        // for placements already handled.
                        if (zaagZelfAlternatief.Count == 0 || basePoly.Count == 0)
                        {
                            return;
                        }
                        // The base and left shapes start as copies, while the right and
                        // alternative shapes reuse the pieces built above.
                        var zaagZelfBase = basePoly.Copy() as DhGePolygoon;
                        var zaagZelfZaagL = zaagZelfAlternatief.Copy() as DhGePolygoon;
                        var zaagZelfZaagR = basePoly;
                        var zaagZelfZaagLA = zaagZelfAlternatief;
                        var puntBasisL = basePoly.Segmenten.Last().EindPunt;
                        var puntBasisR = basePoly.Segmenten.First().BeginPunt;
                        var puntZaagStartL = zaagZelfAlternatief.Segmenten.Last().EindPunt;
                        var puntZaagStartR = zaagZelfAlternatief.Segmenten.First().BeginPunt;
                        DhGe2DVlakvormigePlaatsing lagelassigePolygoon = null;
                        // Each open piece is closed through padded corners on one side: the
                        // alternative and base shapes through the right corners, the right and
                        // left shapes through the left corners.
                        if (buitenkant.Tekenrichting() == 1)
                        {
                            zaagZelfZaagLA.AddLijn(puntZaagStartL - punt1);
                            zaagZelfZaagLA.AddLijn(puntPasR);
                            zaagZelfZaagLA.AddLijn(puntPasRB);
                            zaagZelfZaagLA.AddLijn(puntZaagStartR + punt1);
                            zaagZelfZaagLA.Sluit();
                            zaagZelfZaagR.AddLijn(puntBasisL + punt1);
                            zaagZelfZaagR.AddLijn(puntPasLB);
                            zaagZelfZaagR.AddLijn(puntPasL);
                            zaagZelfZaagR.AddLijn(puntBasisR - punt1);
                            zaagZelfZaagR.Sluit();
                            zaagZelfBase.AddLijn(puntBasisL + punt1);
                            zaagZelfBase.AddLijn(puntPasRB);
                            zaagZelfBase.AddLijn(puntPasR);
                            zaagZelfBase.AddLijn(puntBasisR - punt1);
                            zaagZelfBase.Sluit();
                            zaagZelfZaagL.AddLijn(puntZaagStartL - punt1);
                            zaagZelfZaagL.AddLijn(puntPasL);
                            zaagZelfZaagL.AddLijn(puntPasLB);
                            zaagZelfZaagL.AddLijn(puntZaagStartR + punt1);
                            zaagZelfZaagL.Sluit();

                        }
                        else
                        {
                            zaagZelfZaagLA.AddLijn(puntZaagStartL + punt1);
                            zaagZelfZaagLA.AddLijn(puntPasRB);
                            zaagZelfZaagLA.AddLijn(puntPasR);
                            zaagZelfZaagLA.AddLijn(puntZaagStartR - punt1);
                            zaagZelfZaagLA.Sluit();
                            zaagZelfZaagR.AddLijn(puntBasisL - punt1);
                            zaagZelfZaagR.AddLijn(puntPasL);
                            zaagZelfZaagR.AddLijn(puntPasLB);
                            zaagZelfZaagR.AddLijn(puntBasisR + punt1);
                            zaagZelfZaagR.Sluit();
                            zaagZelfBase.AddLijn(puntBasisL - punt1);
                            zaagZelfBase.AddLijn(puntPasR);
                            zaagZelfBase.AddLijn(puntPasRB);
                            zaagZelfBase.AddLijn(puntBasisR + punt1);
                            zaagZelfBase.Sluit();
                            zaagZelfZaagL.AddLijn(puntZaagStartL + punt1);
                            zaagZelfZaagL.AddLijn(puntPasLB);
                            zaagZelfZaagL.AddLijn(puntPasL);
                            zaagZelfZaagL.AddLijn(puntZaagStartR - punt1);
                            zaagZelfZaagL.Sluit();
                        }
                        zaagZelfZaagLA.Opschonen();
                        zaagZelfZaagR.Opschonen();
                        zaagZelfZaagL.Opschonen();
                        zaagZelfBase.Opschonen();



                        // Perpendicular placements use the right-hand shape for the sawing cache
                        // and the alternative one for the alternative cache; other placements use
                        // them the other way around.
                        BelowEquals = loodrechtInGlobaal ? zaagZelfZaagR : zaagZelfZaagLA;
                        lagelassigePolygoon = p.Copy() as DhGe2DVlakvormigePlaatsing;
                        // Every output placement copies the source placement and gets a new
                        // surface on the shared copied base plane.
                        lagelassigePolygoon.Oppervlak = new DhGeOppervlak(basisVlak, BelowEquals);
                        gatVrij.Model2D5.Add(lagelassigePolygoon);
                        BelowEquals = loodrechtInGlobaal ? zaagZelfZaagLA : zaagZelfZaagR;
                        lagelassigePolygoon = p.Copy() as DhGe2DVlakvormigePlaatsing;
                        lagelassigePolygoon.Oppervlak = new DhGeOppervlak(basisVlak, BelowEquals);
                        alternatieveVrij.Model2D5.Add(lagelassigePolygoon);

                        // The hole variant takes the base shape for normal placements and the left
                        // shape for perpendicular ones.
                        if (!loodrechtInGlobaal)
                        {
                            lagelassigePolygoon = p.Copy() as DhGe2DVlakvormigePlaatsing;
                            lagelassigePolygoon.Oppervlak = new DhGeOppervlak(basisVlak, zaagZelfBase);
                            alternatieveOnderkant.Model2D5.Add(lagelassigePolygoon);
                        }
                        else
                        {
                            lagelassigePolygoon = p.Copy() as DhGe2DVlakvormigePlaatsing;
                            lagelassigePolygoon.Oppervlak = new DhGeOppervlak(basisVlak, zaagZelfZaagL);
                            alternatieveOnderkant.Model2D5.Add(lagelassigePolygoon);
                        }
                    }
                }
                // All three caches are written together under the lock, so a reader sees either
                // none or all three for this key.
                lock (LockObject)
                {
                    if (mZaagCache.ContainsKey(sleutel))
                    {
                        mZaagCache[sleutel] = gatVrij;
                    }
                    else
                    {
                        mZaagCache.Add(sleutel, gatVrij);
                    }
                    if (mZaagAlternatiefCache.ContainsKey(sleutel))
                    {
                        mZaagAlternatiefCache[sleutel] = alternatieveVrij;
                    }
                    else
                    {
                        mZaagAlternatiefCache.Add(sleutel, alternatieveVrij);
                    }

                    if (mZaagGatCache.ContainsKey(sleutel))
                    {
                        mZaagGatCache[sleutel] = alternatieveOnderkant;
                    }
                    else
                    {
                        mZaagGatCache.Add(sleutel, alternatieveOnderkant);
                    }
                }
            }
        }

        /// <summary>
        /// Merges the outlines of the given face placements into one polygon by repeated cutting
        /// and union, and returns the merged polygon.
        /// </summary>
        private DhGePolygoon maakContour(List<DhGe2DVlakvormigePlaatsing> vlakPlaatsingen)
        {
            var Verbinden = new DhGePolygonen();
            var Huidige = new DhGePolygonen();

            // Works on copies of the outlines, so the placements themselves are not changed.
            var dummyhahaha = vlakPlaatsingen.Select(c => c.Oppervlak.Buitenkant.Copy() as DhGePolygoon).ToList();

            DhGePolygoon returnPol = null;
            try
            {
                // With an empty list this throws, the empty catch swallows it, and the method
                // returns null.
                returnPol = dummyhahaha[0];
                for (var i = 1; i < dummyhahaha.Count; i++)
                {
                    var test2 = dummyhahaha[i];
                    var blah = new DhGePolygonen();
                    blah.Add(test2);
                    var dennekop = blah;
                    returnPol.SnijEnSplits(dennekop);
                    // The first union result continues as the merged polygon; the extra results
                    // are queued in Huidige and merged in a second round below.
                    var kussie = returnPol.GeefVereniging(test2, Verbinden);
                    returnPol = kussie[0];
                    if (kussie.Count > 1)
                    {
                        for (var j = 1; j < kussie.Count; j++)
                        {
                            Huidige.Add(kussie[j]);
                        }
                    }
                }
            }
            catch
            {
            }

            var itters = new DhGePolygonen();

            // Second round: each queued piece is cut and merged into the result; pieces that still
            // come back separate are collected in itters.
            for (var i = 0; i < Huidige.Count; i++)
            {
                var test2 = Huidige[i];
                var blah = new DhGePolygonen();
                blah.Add(test2);
                var dennekop = blah;
                returnPol.SnijEnSplits(dennekop);
                var kussie = returnPol.GeefVereniging(test2, Verbinden);
                returnPol = kussie[0];
                if (kussie.Count > 1)
                {
                    for (var j = 1; j < kussie.Count; j++)
                    {
                        itters.Add(kussie[j]);
                    }
                }
            }
            return returnPol;
        }

        /// <summary>
        /// Collects outline segments from index iVan up to but excluding iNaar, wrapping past the
        /// end when iVan is larger than iNaar.
        /// </summary>
        private static DhGePolygoon MaakContourVanProfiel(DhGePolygoon buitenkant, int iVan, int iNaar)
        {
            var contour = new DhGePolygoon();
            var Van = iVan;
            // Example: six segments with iVan 4 and iNaar 2 give segments 4, 5, 0 and 1; equal
            // indices give an empty contour.
            if (iVan > iNaar)
            {
                for (var k = iVan; k < buitenkant.Segmenten.Count; k++)
                {
                    contour.Add(buitenkant.Segmenten[k]);
                }
                Van = 0;
            }

            for (var k = Van; k < iNaar; k++)
            {
                contour.Add(buitenkant.Segmenten[k]);
            }
            return contour;
        }

        /// <summary>
        /// Builds sawing geometry by merging into each outline the regions between the outline and
        /// its bounding box that touch the top edge (or the bottom edge when alternatief is set),
        /// then offsetting edges that lie on the box.
        /// </summary>
        [Obsolete("Lijkt niet gebruikt te worden.")]
        private static void MaakZaagGeometrieOud(DhKozijnBasisObject profiel, string sleutel, DhGeGeometrie bron, bool alternatief = false)
        {
            var vrijDefinities = bron.Copy() as DhGeGeometrie;
            vrijDefinities.Model2D5 = vrijDefinities.Model3D.Copy() as DhGe3DModel;
            var Gat_Behouden_Definities = new DhGeGeometrie();
            Gat_Behouden_Definities.MergeDefinities(bron);
            Gat_Behouden_Definities.Model2D5 = new DhGe3DModel(DhGe3DModelType.ModelType2D5);

            var plaatsingen = vrijDefinities.Model2D5.OfType<DhGe2DVlakvormigePlaatsing>().ToList();

            foreach (var p in plaatsingen)
            {
                var samengevoegd = false;
                var lokalePolygonen = new List<DhGePolygoon>();
                if (!p.SchaalSet.AllFalse)
                {
                    var richtingEnDingen = p.Oppervlak.Buitenkant.Tekenrichting();
                    // The outline is taken to global coordinates through the base plane and
                    // placement transforms, so the bounding box and y/z tests below are global.
                    var test = ((p.Oppervlak.BasisVlak as DhGeBasisVlakPlat).NaarGlobaal * p.NaarGlobaal);
                    var BuitenTest = (p.Oppervlak.Buitenkant.Copy() as DhGePolygoon);
                    BuitenTest.Transformeer(test);
                    var BoundingMalle = BuitenTest.BoundingBox;
                    var Customerkant = DhKozijnExtensions.PolygoonGlobaal(BoundingMalle);
                    Customerkant.SnijEnSplits(BuitenTest);
                    // Regions of the box not covered by the outline; more than one region is
                    // needed before any merging is tried.
                    var verschillendeT = Customerkant.GeefVerschil(BuitenTest, new DhGePolygonen());
                    if (verschillendeT.Count>1)
                    {
                        foreach (var verschil in verschillendeT)
                        {
                            foreach (var verschend in verschil.SplitsZelfSnijdend())
                            {

                                if (Customerkant.OverlaptMet(verschend))
                                {
                                    foreach (var lijnje in verschend.Segmenten)
                                    {
                                        var yMax = Customerkant.BoundingBox.YMax;
                                        if (alternatief)
                                        {
                                            yMax = Customerkant.BoundingBox.YMin;
                                        }

                                        // A region counts only if one of its segments lies on the
                                        // top box edge (bottom with alternatief) within the point
                                        // tolerance; the outline is then united with it and the
                                        // region is remembered.
                                        if (Math.Abs(lijnje.BeginPunt.y - yMax) < DhGePunt.PuntTolerantie && Math.Abs(lijnje.EindPunt.y - yMax) < DhGePunt.PuntTolerantie)
                                        {
                                            var weer = BuitenTest.GeefVereniging(verschend, new DhGePolygonen());
                                            if (weer.Count > 0)
                                            {
                                                BuitenTest = weer[0];
                                                samengevoegd = true;
                                                lokalePolygonen.Add(verschend);
                                            }
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }

                    if (samengevoegd)
                    {
                        BuitenTest.Opschonen();
                        var Buitenlijn = new DhGePolylijn();
                        var vlak = BuitenTest.GeefBasisVlak();
                        richtingEnDingen = BuitenTest.Tekenrichting();
                        // Offset direction from the plane normal and the outline's winding, so the
                        // offset points away from the outline.
                        DhGeRichting Hoogas = vlak.Normaal * -richtingEnDingen;
                        foreach (var lijnje in BuitenTest.Segmenten)
                        {
                            DhGePunt BeginPunt = null;
                            if (Buitenlijn.Count > 0)
                            {
                                BeginPunt = Buitenlijn.GeefEindPunt();
                            }
                            DhGePolylijn NieuwtLijnje = null;
                            using (new DhGePuntTolerantieOverride(DhGePunt.PuntTolerantie, DhGePunt.PuntTolerantie))
                            {
                                // Segments on the box outline that lie on the chosen y edge or on
                                // either z face are offset by 20; others are kept unchanged.
                                if (Customerkant.PuntOp(lijnje.BeginPunt) != -1 && Customerkant.PuntOp(lijnje.EindPunt) != -1)
                                {
                                    var ybound = BoundingMalle.YMax;
                                    if (alternatief)
                                    {
                                        ybound = BoundingMalle.YMin;
                                    }
                                    if (Math.Abs(lijnje.BeginPunt.y - ybound) < DhGePunt.PuntTolerantie && Math.Abs(lijnje.EindPunt.y - ybound) < DhGePunt.PuntTolerantie || 
                                        Math.Abs(lijnje.BeginPunt.z - BoundingMalle.ZMin) < DhGePunt.PuntTolerantie && Math.Abs(lijnje.EindPunt.z - BoundingMalle.ZMin) < DhGePunt.PuntTolerantie || 
                                        Math.Abs(lijnje.BeginPunt.z - BoundingMalle.ZMax) < DhGePunt.PuntTolerantie && Math.Abs(lijnje.EindPunt.z - BoundingMalle.ZMax) < DhGePunt.PuntTolerantie)
                                    {
                                        try
                                        {
                                            NieuwtLijnje = new DhGePolylijn(lijnje.MaakOffset(Hoogas, 20.0));
                                        }
                                        catch
                                        {

                                        }
                                    }
                                }
                                if (NieuwtLijnje == null)
                                {
                                    NieuwtLijnje = new DhGePolylijn(lijnje);
                                }
                            }

                            DhGePunt EindPunt = NieuwtLijnje.GeefStartPunt();
                            // Gaps between consecutive pieces are bridged with a straight line, so
                            // the rebuilt outline stays connected.
                            if (BeginPunt != null && !(BeginPunt.Equals(EindPunt)))
                            {
                                DhGePolylijn frurkelijn = new DhGePolylijn(BeginPunt, EindPunt);
                                Buitenlijn.Add(frurkelijn);
                            }
                            Buitenlijn.Add(NieuwtLijnje);
                        }
                        Buitenlijn.Sluit();
                        Buitenlijn.Opschonen();
                        // The outline goes back to local coordinates before it replaces the
                        // placement's surface.
                        Buitenlijn.Transformeer(p.NaarLokaal);
                        var nieuweBuitenkant = new DhGePolygoon(Buitenlijn);
                        p.Oppervlak = new DhGeOppervlak(nieuweBuitenkant);
                    }

                    if (lokalePolygonen.Count > 0)
                    {

                        // Each merged region becomes an extra placement in the hole geometry, with
                        // edges on the box offset by the box depth instead of 20.
                        foreach (var Embleem in lokalePolygonen)
                        {
                            var Gaatje = new DhGePolylijn();
                            var vlak = Embleem.GeefBasisVlak();
                            richtingEnDingen = Embleem.Tekenrichting();
                            DhGeRichting Hoogas = vlak.Normaal * -richtingEnDingen;
                            foreach (var lijnje in Embleem.Segmenten)
                            {
                                DhGePunt BeginPunt = null;
                                if (Gaatje.Count > 0)
                                {
                                    BeginPunt = Gaatje.GeefEindPunt();
                                }
                                DhGePolylijn NieuwtLijnje = null;
                                using (new DhGePuntTolerantieOverride(DhGePunt.PuntTolerantie, DhGePunt.PuntTolerantie))
                                {
                                    if (Customerkant.PuntOp(lijnje.BeginPunt) != -1 && Customerkant.PuntOp(lijnje.EindPunt) != -1)
                                    {
                                        var ybound = BoundingMalle.YMax;
                                        if (Math.Abs(lijnje.BeginPunt.y - ybound) < DhGePunt.PuntTolerantie && Math.Abs(lijnje.EindPunt.y - ybound) < DhGePunt.PuntTolerantie || 
                                            Math.Abs(lijnje.BeginPunt.z - BoundingMalle.ZMin) < DhGePunt.PuntTolerantie && Math.Abs(lijnje.EindPunt.z - BoundingMalle.ZMin) < DhGePunt.PuntTolerantie || 
                                            Math.Abs(lijnje.BeginPunt.z - BoundingMalle.ZMax) < DhGePunt.PuntTolerantie && Math.Abs(lijnje.EindPunt.z - BoundingMalle.ZMax) < DhGePunt.PuntTolerantie)
                                        {
                                            try
                                            {
                                                NieuwtLijnje = new DhGePolylijn(lijnje.MaakOffset(Hoogas, BoundingMalle.Diepte));
                                            }
                                            catch
                                            {

                                            }
                                        }
                                    }
                                    if (NieuwtLijnje == null)
                                    {
                                        NieuwtLijnje = new DhGePolylijn(lijnje);
                                    }
                                }

                                DhGePunt EindPunt = NieuwtLijnje.GeefStartPunt();
                                if (BeginPunt != null && !(BeginPunt.Equals(EindPunt)))
                                {
                                    DhGePolylijn frurkelijn = new DhGePolylijn(BeginPunt, EindPunt);
                                    Gaatje.Add(frurkelijn);
                                }
                                Gaatje.Add(NieuwtLijnje);
                            }
                            Gaatje.Sluit();
                            var plaatsing2 = p.Copy() as DhGe2DVlakvormigePlaatsing;
                            Gaatje.Transformeer(p.NaarLokaal);
                            var iets = new DhGePolygoon(Gaatje);
                            plaatsing2.Oppervlak = new DhGeOppervlak(iets);

                            Gat_Behouden_Definities.Model2D5.Add(plaatsing2);
                        }
                    }

                }
            }
            // With alternatief only the alternative cache is written; otherwise both the sawing
            // and the hole cache, all without taking LockObject.
            if (alternatief)
            {
                if (mZaagAlternatiefCache.ContainsKey(sleutel))
                {
                    mZaagAlternatiefCache[sleutel] = vrijDefinities;
                }
                else
                {
                    mZaagAlternatiefCache.Add(sleutel, vrijDefinities);
                }
            }
            else
            {
                if (mZaagCache.ContainsKey(sleutel))
                {
                    mZaagCache[sleutel] = vrijDefinities;
                }
                else
                {
                    mZaagCache.Add(sleutel, vrijDefinities);
                }

                if (mZaagGatCache.ContainsKey(profiel.Key))
                {
                    mZaagGatCache[sleutel] = Gat_Behouden_Definities;
                }
                else
                {
                    mZaagGatCache.Add(sleutel, Gat_Behouden_Definities);
                }
            }

        }

        /// <summary>
        /// Normal detail filter: placements flagged for level 0 or 1 are removed unless they also
        /// carry level 2, and every level-2 placement is then flagged for 0 and 1 too.
        /// </summary>
        private static void VerwijderDetailNiveau(DhGe3DModel model)
        {
            // Example: flags {0} is removed; flags {1,2} stays and becomes {0,1,2}; a placement
            // with none of 0 and 1 is left as it is.
            foreach (var definitie in model.Where(c => (c.SchaalSet[0] || c.SchaalSet[1])).ToList())
            {
                if (!definitie.SchaalSet[2])
                {
                    model.Remove(definitie);
                }
            }

            foreach (var definitie in model.Where(c => (c.SchaalSet[2])).ToList())
            {
                definitie.SchaalSet[0] = true;
                definitie.SchaalSet[1] = true;
            }
        }

        /// <summary>
        /// Design-frame filter: placements flagged in any of levels 0 to 5 are removed unless they
        /// also carry level 6, and every level-6 placement is then flagged for all of levels 0 to
        /// 5.
        /// </summary>
        private static void VerwijderDetailNiveauOntwerp(DhGe3DModel model)
        {
            foreach (var definitie in model.Where(c => (c.SchaalSet[0] || c.SchaalSet[1] || c.SchaalSet[2] || c.SchaalSet[3] || c.SchaalSet[4] || c.SchaalSet[5])).ToList())
            {
                if (!definitie.SchaalSet[6])
                {
                    model.Remove(definitie);
                }
            }

            foreach (var definitie in model.Where(c => (c.SchaalSet[6])).ToList())
            {
                for (int index = 0; index < 6; index++)
                {
                    definitie.SchaalSet[index] = true;
                }
            }
        }


        /// <summary>
        /// Reads marking points and areas for the profile on first use, from nested placements with
        /// the codes SMARKPNT and SMARKVAK in its section model, and caches both lists under the
        /// lock.
        /// </summary>
        private static void LeesMarkering(DhKozijnBasisObject profiel)
        {
            var questVoorLeesMarkeringPunten = false;
            var questVoorLeesMarkeringVakken = false;
            lock (LockObject)
            {
                var MarkeringPunten
                    = new List<DhGeModelPlaatsing>();
                var MarkeringVlak
                    = new List<DhGeModelPlaatsing>();

                // An existing list is reused and only the missing kind is read from the geometry.
                if (mMarkeringPunten.ContainsKey(profiel.Key))
                {
                    MarkeringPunten = mMarkeringPunten[profiel.Key];
                }
                else
                {
                    questVoorLeesMarkeringPunten = true;
                }
                if (mMarkeringVakken.ContainsKey(profiel.Key))
                {
                    MarkeringVlak = mMarkeringVakken[profiel.Key];
                }
                else
                {
                    questVoorLeesMarkeringVakken = true;
                }
                // May extract and optimise the geometry; this is safe here because LockObject is
                // re-entrant.
                var geo = GeefGeometrie(profiel);
                if (geo != null && (questVoorLeesMarkeringPunten || questVoorLeesMarkeringVakken))
                {

                    // The section model is chosen by the profile's Snedetype.
                    var snedeModel = geo.Snedes[profiel.Snedetype];

                    if (snedeModel != null && snedeModel.Count > 0)
                    {
                        if (questVoorLeesMarkeringVakken)
                        snedeModel.GeefGenestePlaatsingen("SMARKVAK", string.Empty, string.Empty, MarkeringVlak);

                        if (questVoorLeesMarkeringPunten)
                        snedeModel.GeefGenestePlaatsingen("SMARKPNT", string.Empty, string.Empty, MarkeringPunten);
                    }
                }
                // The list is stored even when empty or when no geometry was found, so a later
                // call does not query again until Clear.
                if (questVoorLeesMarkeringPunten && !mMarkeringPunten.ContainsKey(profiel.Key))
                {
                    mMarkeringPunten.Add(profiel.Key, MarkeringPunten);
                }

                if (questVoorLeesMarkeringVakken && !mMarkeringVakken.ContainsKey(profiel.Key))
                {
                    mMarkeringVakken.Add(profiel.Key, MarkeringVlak);
                }
            }
        }
    }
}
