/*
 * Turns WUID placements from a building model into Koppeling objects, optionally creating and
 * repairing a model instance for each WUID. The full path in GeefWuidKoppelingen reads a WUID's
 * parts, derives a ToestelType from its "Soort" part and filters. It then calls
 * RepareerEnVoegtoeInstantie, which goes through RepareerInstantie to VoegWuidToeAanGebouwmodel
 * and then RepareerInstantieIndienNodig. Two caches are shared across calls: ms_ReparatieWuids
 * maps each WUID to its repaired WUID string (or null after a failure), and the session's
 * WuidInfoCache holds part names per WUID. Lighter variants build Koppelingen without instances,
 * and ZoekBijbehorendeInstantie matches a name against already placed instances.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Common.Logging;
using CYMELIA;
using LorsaLin;
using DorviNo;
using DhGebouwModel;
using DhGeometrie;
using DhObject;
using EvviFen;
using BelvoRia;
using DhStramien;
using CylaZo.Sessie;
using FenleRex;
using CylaZo.Performance;
using Regelgeving.Labels;

namespace CylaZo.Analyse
{
    /// <summary> Snuffelt in gebouwmodel naar specifieke problemen </summary>
    public partial class Snuffelaar
    {
        private List<Koppeling> GeefWuidKoppelingen(List<PlaatsingsInfo> plaatsingen, bool geefAlleenToestellen, DhGebouwModel.DhGebouwModel gebouwModel, DhInstantiesModel instantiesmodel, IStopwatchService stopwatchService)
        {
            var zoekController = new ZoekController();
            // The query is lazy; parts are read and instances created and repaired only when
            // ToList runs at the return. Placements without a WUID or without a part whose class
            // display name is "Soort" are dropped before any instantiation. A placement whose
            // instance cannot be made or repaired is dropped too.
            var res = plaatsingen
                .Where(plaatsingInfo => plaatsingInfo.Plaatsing.IsWuidPlaatsing())
                .Select(plaatsingInfo => new
                {
                    plaatsingInfo,
                    wuid = plaatsingInfo.Plaatsing.GeefWUID()
                })
                .Where(a => !string.IsNullOrEmpty(a.wuid))
                .Select(a => new
                {
                    a.plaatsingInfo,
                    a.wuid,
                    deelObjecten = instantiesmodel.LeesWuidStringDeelObjecten(a.wuid)
                        .Cast<Guid>()
                        .Select(guid => Zoektocht.Model[guid])
                        .ToList()
                })
                .Select(a => new
                {
                    a.plaatsingInfo,
                    a.wuid,
                    a.deelObjecten,
                    soort = a.deelObjecten.FirstOrDefault(deelObject => deelObject.KlasseAfbeeldNaam == "Soort")
                })
                .Where(a => a.soort != null)
                .Select(a => new
                {
                    a.plaatsingInfo,
                    a.wuid,
                    a.deelObjecten,
                    a.soort,
                    toestelType = TappuntSoorten.Contains(a.soort.Naam) ? NegeerKoudwaterTappunt(a.deelObjecten) :
                                  OpwekkingsToestelSoorten.Contains(a.soort.Naam) ? ToestelType.Opwekking :
                                  ToestelType.GeenToestel
                })
                .Where(a => !geefAlleenToestellen || a.toestelType != ToestelType.GeenToestel ||
                            new ZorgLabelInstantieFilter(a.deelObjecten, a.wuid).IsWuidRelevant() ||
                            IsRelevantVoorHuurpunten(a.deelObjecten))
                .Select(a => new
                {
                    a,
                    gerepareerd = RepareerEnVoegtoeInstantie(gebouwModel, a.wuid, zoekController,
                        stopwatchService)
                })
                .Where(a => a.gerepareerd != null)
                .Select(a => new Koppeling(a.gerepareerd.Naam,
                                            a.a.plaatsingInfo.Gebouwdeel,
                                      a.a.plaatsingInfo.Relaties.Relatie,
                                      a.gerepareerd,
                                      false,
                                      "Wuid",
                                      new List<DhGeModelPlaatsing> { a.a.plaatsingInfo.Plaatsing })
                                      { ToestelType = a.a.toestelType });

            return res.ToList();
        }

        private bool IsRelevantVoorHuurpunten(List<DhDbObject> deelObjecten)
        {
            // True only when a part of class Verzoeken is named exactly "intercom"; the match is
            // case-sensitive.
            return ZoekDOT(deelObjecten, DhDbKlasseEnum.Verzoeken, "intercom");
        }

        private bool ZoekDOT(List<DhDbObject> deelObjecten, DhDbKlasseEnum DOT, params string[] mogelijkeNamen)
        {
            // Names must match exactly with default string equality, so "Intercom" does not match
            // "intercom". With no names given the result is false.
            return deelObjecten
                .Any(deelObject => deelObject.Klasse == DOT && mogelijkeNamen.Contains(deelObject.Naam));
        }

        /// <summary> Geef alle in de laatste analyse gebruikte Wuids </summary>
        public static List<string> GeefGebruikteWuids()
        {
            // Returns a snapshot of the cache keys. WUIDs that failed to instantiate are included,
            // since they are stored with a null value.
            return ms_ReparatieWuids.Keys.ToList();
        }

        /// <summary> Repareer Wuid in gebouwmodel en vul dit in zowel in de instantie als in de wuidKoppelingen-dictionary. </summary>
        public DhInstantie RepareerEnVoegtoeInstantie(DhInstantiesModel gebouwModel, string wuid, ZoekController zoekController, IStopwatchService stopwatchService)
        {
            var reparatieWuid = wuid;
            if (GebruikReparatieWuidCache)
            {
                // With the cache on, a WUID repaired earlier is instantiated from its repaired
                // string rather than being repaired again.
                if (ms_ReparatieWuids.TryGetValue(wuid, out string gecachteReparatieWuid))
                {
                    reparatieWuid = gecachteReparatieWuid;
                }
            }

            // A cached null value passes null here, and RepareerInstantie then returns null at
            // once without touching the model.
            var instantie = RepareerInstantie(gebouwModel, reparatieWuid, zoekController, stopwatchService, out bool isGerepareerd);

            if (instantie == null)
            {
                // This is stored even when the cache flag is off. TryAdd keeps an existing entry,
                // so an earlier mapping for this WUID is not overwritten.
                ms_ReparatieWuids.TryAdd(wuid, null);
                return null;
            }
            
            // A repaired WUID taken from the cache is expected to instantiate without needing a
            // second repair; a repair at this point means the cached entry no longer holds.
            if (wuid != reparatieWuid && isGerepareerd)
            {
                throw new DhException("Onverwachte nieuwe WUID reparatie");
            }

            if (GebruikReparatieWuidCache)
            {
                // Maps the original WUID to the repaired instance's WUID string, or to the WUID
                // that was used when nothing changed. For example, a first call with WUID A that
                // repairs to B stores A→B, and the next call for A starts from B.
                ms_ReparatieWuids.TryAdd(wuid, isGerepareerd ? instantie.WriteWuidString() : reparatieWuid);
            }

            return instantie;
        }

        private DhInstantie RepareerInstantie(DhInstantiesModel gebouwModel, string teInstantierenWuid, ZoekController zoekController, IStopwatchService stopwatchService, out bool isGerepareerd)
        {
            // The out flag must be set on every path, including the early null returns.
            isGerepareerd = false;

            if (teInstantierenWuid == null)
            {
                return null;
            }

            var resultaat = VoegWuidToeAanGebouwmodel(gebouwModel, out DhInstantie instantie, teInstantierenWuid, stopwatchService);
            // Any entry in the returned results is treated as failure, so the instance is neither
            // repaired nor returned.
            if (resultaat.Count != 0)
            {
                return null;
            }

            var gerepareerd = RepareerInstantieIndienNodig(instantie, teInstantierenWuid, zoekController, gebouwModel, stopwatchService);

            // A repair counts as done only when HerstelIncompleteInstantie hands back a different
            // object than the one added to the model.
            isGerepareerd = !ReferenceEquals(gerepareerd, instantie);

            return gerepareerd;
        }

        private static DhResultaten VoegWuidToeAanGebouwmodel(DhInstantiesModel gebouwModel, out DhInstantie instantie, string wuid, IStopwatchService stopwatchService)
        {
            // Times only the VoegWuidStringToe call; the elapsed milliseconds go to the trace log.
            var stopwatch = stopwatchService.StartStopwatch("VoegWuidToeAanGebouwmodel");
            var res = gebouwModel.VoegWuidStringToe(wuid, out instantie);
            var ms = stopwatch.Stop();

            if (m_Logger.IsTraceEnabled)
            {
                m_Logger.TraceFormat("VoegWuidToeAanGebouwmodel: {0} ms ({1} {2})", ms, instantie.Naam, wuid);
            }

            return res;
        }

        private ToestelType NegeerKoudwaterTappunt(List<DhDbObject> deelObjecten)
        {
            // A missing part is read as an empty name.
            // Mixer taps, thermostatic taps and symbol displays marked warm count as hot-water
            // taps; all other taps are treated as cold and ignored.
            var opbouw = deelObjecten.FirstOrDefault(deelObject => deelObject.KlasseAfbeeldNaam == "Opbouw")?.Naam.ToLowerInvariant() ?? string.Empty;
            var kenmerk = deelObjecten.FirstOrDefault(deelObject => deelObject.KlasseAfbeeldNaam == "Kenmerk")?.Naam.ToLowerInvariant() ?? string.Empty;
            // Example: Opbouw "Symboolweergave" with Kenmerk "Warm water" lowercases to
            // "symboolweergave" and "warm water", which contains "warm", so the result is Tappunt.
            // Opbouw "Mengkraan opbouw" matches "mengkraan" whatever the Kenmerk is.
            if (opbouw.Contains("mengkraan") || opbouw.Contains("thermostaat") || (opbouw == "symboolweergave" && kenmerk.Contains("warm")))
                return ToestelType.Tappunt;
            return ToestelType.GeenToestel;
        }

        private List<Koppeling> GeefWuidKoppelingenTijdelijk(List<PlaatsingsInfo> plaatsingen, DhInstantiesModel model, IStopwatchService stopwatchService)
        {
            // Both initialisations run before the query, so every call resets the search and
            // extraction state to the current Zoektocht model.
            ZoekController.Initieer(DBBCommonUI.Properties.Settings.Default.StartBOTs, null, null);
            DataExtractor.Initieer(Zoektocht.Model);
            // Each Koppeling is named after its WUID and carries no instance; the part list read
            // per WUID is not passed on.
            return plaatsingen
                .Where(plaatsingInfo => plaatsingInfo.Plaatsing.IsWuidPlaatsing())
                .Select(plaatsingInfo => new
                {
                    plaatsingInfo,
                    wuid = plaatsingInfo.Plaatsing.GeefWUID()
                })
                .Where(a => !string.IsNullOrEmpty(a.wuid))
                .Select(a => new
                {
                    a.plaatsingInfo,
                    a.wuid,
                    deelObjecten = model.LeesWuidStringDeelObjecten(a.wuid)
                })
                .Select(a => new Koppeling(a.wuid, a.plaatsingInfo.Gebouwdeel, a.plaatsingInfo.Relaties.Relatie, null, false, "Wuid", new List<DhGeModelPlaatsing> { a.plaatsingInfo.Plaatsing }))
                .ToList();
        }

        private List<Koppeling> GeefWuidKoppelingenZonderInstantieren(List<PlaatsingsInfo> plaatsingen)
        {
            // Materialises the lazy query so that WUIDs are read once.
            return GeefWuidKoppelingenZonderInstantierenLazy(plaatsingen).ToList();
        }

        private IEnumerable<Koppeling> GeefWuidKoppelingenZonderInstantierenLazy(List<PlaatsingsInfo> plaatsingen)
        {
            var geefTypeKoppelingen = DBBCommonUI.Properties.Settings.Default.StartBOTs;

            // Unlike the other variants, placements are not filtered for an empty WUID, so the
            // Koppeling name can be null or empty. Each enumeration of the result reads the WUIDs
            // again.
            var wuidKoppelingen = plaatsingen
                .Where(plaatsingInfo => plaatsingInfo.Plaatsing.IsWuidPlaatsing())
                .Select(plaatsingInfo => new
                {
                    plaatsingInfo,
                    wuid = plaatsingInfo.Plaatsing.GeefWUID()
                })
                .Select(a => new Koppeling(a.wuid, a.plaatsingInfo.Gebouwdeel, a.plaatsingInfo.Relaties.Relatie, null, false, "Wuid", new List<DhGeModelPlaatsing> { a.plaatsingInfo.Plaatsing }));
            return wuidKoppelingen;
        }

        private List<WuidInformatie> GeefWuidInformatie(List<Koppeling> wuidKoppelingen, DhInstantiesModel instantiesmodel, IStopwatchService stopwatchService, List<EigenschapFilter> eigenschapFilters = null)
        {
            var stopwatch = stopwatchService.StartStopwatch("GeefWuidInformatie");
            // Uses the WUID of the first placement of each Koppeling; the Koppelingen built in
            // this file always carry exactly one placement. The WUID is passed both as the name
            // and as the WUID of WuidInformatie.
            var res = wuidKoppelingen
                .Select(wuidKoppeling => new { wuidKoppeling, wuid = wuidKoppeling.Plaatsingen.First().GeefWUID() })
                .Select(a => new { a.wuid, a.wuidKoppeling, deelObjectNamen = GeefDeelObjectNamenVanWuid(a.wuid, instantiesmodel) })
                .Select(a => new WuidInformatie(a.wuid, a.wuid, a.deelObjectNamen, null, null, null))
                .ToList();
            stopwatch.Stop();
            return res;
        }

        private List<string> GeefDeelObjectNamenVanWuid(string wuid, DhInstantiesModel instantiesmodel)
        {
            // Part names are read from the model only on a cache miss. TryAdd keeps whatever entry
            // is already there.
            if (mSessieManager.WuidInfoCache.ContainsKey(wuid))
            {
                return mSessieManager.WuidInfoCache[wuid].DeelObjectNamen;
            }

            var deelobjectnamen = instantiesmodel.LeesWuidStringDeelObjecten(wuid).Cast<Guid>().Select(guid => Zoektocht.Model[guid].Naam).ToList();
            mSessieManager.WuidInfoCache.TryAdd(wuid, new WuidInfoCache(deelobjectnamen));
            return deelobjectnamen;
        }

        private GebouwModelInstantie ZoekBijbehorendeInstantie(string naam, DhGeModelPlaatsing plaatsing,
            DhGeRichting normaal, List<GebouwModelInstantie> gebouwmodelInstanties, double? spiegelX,
            DhInstantiesModel gebouwModel, ZoekController zoekController, bool geefKoppelingWuidInstanties,
            IStopwatchService stopwatchService)
        {
            m_Logger.InfoFormat("ZoekBijbehorendeInstantie {0}", naam);

            List<GebouwModelInstantie> kandidaten = new List<GebouwModelInstantie>();

            // Side-wall names pick a side from the normal's x component. For example, naam
            // "zijgevel" with normaal.x = -0.8 looks for "zijgevel links", and x = 0.2 looks for
            // "zijgevel rechts".
            if (naam.Contains("zijgevel"))
            { // opsplitsing in links/rechts-gevel grover ivm spaarzaam plaatsen bot-instanties
                if (normaal.x < -0.5)
                {
                    kandidaten = gebouwmodelInstanties.Where(info => info.naam == naam + " links").ToList();
                }
                else
                {
                    kandidaten = gebouwmodelInstanties.Where(info => info.naam == naam + " rechts").ToList();
                }
            }

            else if (spiegelX != null)
            { // Filter op herschikkingssuffix
                // A mirrored placement, with spiegelX set, looks for the name with the "sp" suffix
                // appended.
                kandidaten = gebouwmodelInstanties.Where(info => info.naam == naam + "sp").ToList();
            }

            if (!kandidaten.Any())
            {
                // Fallback when the suffixed lookup finds nothing or does not apply: the name is
                // compared trimmed and case-insensitively.
                kandidaten = gebouwmodelInstanties.Where(info => naam.Trim().Equals(info.naam.Trim(), StringComparison.InvariantCultureIgnoreCase)).ToList();
            }


            // Als de WUID tot een met Erik geplaatste kozijn behoort kunnen we ook zonder geplaatste instantie verder.
            if (!kandidaten.Any() && plaatsing.ModelPlaatsingStack != null && plaatsing.ModelPlaatsingStack.Last().Code.IsErikKozijn())
            {
                // The WUID comes from the placement itself, or else from the container's model
                // definition keyed by the last code on the placement stack.
                var wuid = plaatsing.GeefWUID();
                if (wuid == null)
                {
                    var kozijnCode = plaatsing.ModelPlaatsingStack.LastOrDefault()?.Code;
                    if (kozijnCode == null)
                    {
                        return null;
                    }
                    wuid = plaatsing.NaarContainer().ModelDefinities[kozijnCode].GeefWUID();
                }

            if (wuid == null)
                {
                    return null;
                }

                if (geefKoppelingWuidInstanties)
                {
                    // Instantiates the frame WUID, copies the "kozijnmerk" item value into the
                    // "naam" item, and appends the wrapped instance to the caller's list, so the
                    // caller sees it in that list afterwards.
                    DhInstantie instantie = RepareerEnVoegtoeInstantie(gebouwModel, wuid, zoekController, stopwatchService);
                    if (instantie == null)
                    {
                        return null;
                    }
                    instantie.Items["naam"].Waarde = instantie.Items["kozijnmerk"].Waarde;
                    var gebouwModelInstantie = GebouwModelInstantie.Maak(instantie, instantie.Naam);
                    gebouwmodelInstanties.Add(gebouwModelInstantie);
                    return gebouwModelInstantie;
                }

                // Without instantiation only a WUID-based placeholder is returned.
                return GebouwModelInstantie.MaakVoorKozijnWuid(wuid);
            }

            // indien er putten zijn én zowel tappunten als kamers: geef kamer 
            return kandidaten.FirstOrDefault(info => info.instantie.Klasse == DhDbKlasseEnum.Kamers) ?? 
                            kandidaten.FirstOrDefault();
        }

        private DhInstantie RepareerInstantieIndienNodig(DhInstantie instantie, string WUID, ZoekController zoekController, DhInstantiesModel gebouwModel, IStopwatchService stopwatchService)
        {
            var stopwatch = stopwatchService.StartStopwatch("HerstelIncompleteInstantie");
            // Order matters: the plus filter is applied to the restored instance, and only then is
            // the instance with all its children marked as instantiated.
            var res = new WuidInstantieerder().HerstelIncompleteInstantie(instantie, WUID, gebouwModel, zoekController);
            InstantieManager.PasPlusfilterToe(res, false);
            ZetInstantieEnKinderenOpGeinstantieerd(res);
            var stop = stopwatch.Stop();
            if (m_Logger.IsTraceEnabled)
            {
                m_Logger.TraceFormat("Repareer: {0} ({1})", stop, WUID);
            }
            return res;
        }

        private void ZetInstantieEnKinderenOpGeinstantieerd(DhInstantie instantie)
        {
            instantie.WijzigStatus = eWijzigStatus.DhGeinstantieerd;
            // Walks depth first: each ID in an item's relation is looked up in the instance's
            // model and handled the same way, so the whole tree below the instance gets the
            // status.
            var ai = (DhBasisObjectenLijst)instantie.GeefOpbouwItems();
            foreach (DhItemOpbouw item in ai)
            {
                var relatie = item.Relatie;
                if (relatie != null)
                {
                    for (var j = 0; j < relatie.Count; j++)
                    {
                        var inst = instantie.Model[relatie[j]] as DhInstantie;
                        ZetInstantieEnKinderenOpGeinstantieerd(inst);
                    }
                }
            }
        }
    }
}
