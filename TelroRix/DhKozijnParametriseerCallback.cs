/*
 * Regenerates a window or door frame's geometry from a width, a height and the frame's own colour
 * and mirroring properties, then writes derived figures back onto the model instance.
 * ParametriseerKozijn holds a static lock while it builds a temporary frame session, installs it
 * as the active session through DhKozijnSessieFactory, stretches the grid, renders, totals, and
 * finally closes the session and restores any session that was active before. Each result value
 * goes through ZetEigenschap, which only touches properties the instance actually has. An optional
 * static cache, keyed by the instance's wuid string, can return earlier geometry;
 * DhKozijnParametriseerCallbackCache searches the list it gets from GetThreadStaticList.
 */
using LorsaLin;
using DhGebouwModel;
using DhGeometrie;
using TorleVel;
using DhObject;
using System;
using System.Collections.Generic;
using System.Linq;
using DhGeometrieBewerkingen;

namespace TelroRix
{
    /// <summary>
    /// De implementatie van de callback welke wordt gebruikt om een kozijn te parametriseren.
    /// Dat wil zeggen het kozijn te genereren met de invoervariabelen: breedte en hoogte.
    /// </summary>
    public class DhKozijnParametriseerCallback
    {
        /// <summary>
        /// Parametriseer de callback.
        /// </summary>
        /// <param name="kozijn">Het te parametriseren kozijn/</param>
        /// <param name="breedteWaarde">De te zetten breedte.</param>
        /// <param name="hoogteWaarde">De te zetten hoogte.</param>
        /// <param name="eigenschappenTerug">De te terug te geven eigenschappen.</param>
        /// <returns>De gegenereerde geometrie.</returns>
        public static DhGeGeometrie ParametriseerKozijn(DhInstantie kozijn, DhGeGeometrie geom, object breedteWaarde, object hoogteWaarde, ref List<Tuple<string, object>> eigenschappenTerug)
        {
            // Every call runs under the one static LockObject, so parallel callers are serialized;
            // this also covers the swap of the factory's active-session function, which is static
            // state shared by all callers.
            lock (LockObject)
            {
                DhGeGeometrie geometrie = null;
                if (kozijn == null)
                {
                    // A null frame yields null geometry without touching any session.
                    return geometrie;
                }

                DhKozijnProfielKleur kleurVanKozijn = null;
                // Colour lookup: a set Waarde wins over DefaultWaarde, and a value that is not a
                // DhKleurverwijzing becomes null through the as-cast, so the default is tried
                // next; with neither present the frame keeps whatever colour the session loads.
                DhItemEigenschap itemKleur = kozijn.Items[DhKozijnConst.Properties.Kleur] as DhItemEigenschap;
                if (itemKleur != null)
                {
                    DhKleurverwijzing kleurVerwijzing = null;
                    if (itemKleur.Waarde != null)
                    {
                        kleurVerwijzing = itemKleur.Waarde as DhKleurverwijzing;
                    }
                    if (kleurVerwijzing == null && itemKleur.DefaultWaarde != null)
                    {
                        kleurVerwijzing = itemKleur.DefaultWaarde as DhKleurverwijzing;
                    }
                    if (kleurVerwijzing != null)
                    {
                        kleurVanKozijn = new DhKozijnProfielKleur(kleurVerwijzing);
                    }
                }

                bool gespiegeldGeplaatst = false;
                DhItemEigenschap itemGespiegeldGeplaatst = kozijn.Items[DhKozijnConst.Properties.GespiegeldGeplaatst] as DhItemEigenschap;
                if (itemGespiegeldGeplaatst != null)
                {
                    if (itemGespiegeldGeplaatst.Waarde != null)
                    {
                        // Unlike the colour, a non-null Waarde is used even when it is false;
                        // DefaultWaarde is read only when Waarde is null.
                        gespiegeldGeplaatst = (bool)itemGespiegeldGeplaatst.Waarde;
                    }
                    else if (itemGespiegeldGeplaatst.DefaultWaarde != null)
                    {
                        gespiegeldGeplaatst = (bool)itemGespiegeldGeplaatst.DefaultWaarde;
                    }
                }

                // With no width, no height, no colour and no mirroring there is nothing to apply,
                // so null is returned before any session work or cache lookup.
                if (breedteWaarde == null && hoogteWaarde == null && kleurVanKozijn == null && !gespiegeldGeplaatst)
                {
                    return geometrie;
                }

                if (UseKozijnCache)
                {
                    string wuidString = kozijn.WriteWuidString();
                    // The cache key is only the wuid string, so a hit returns the stored geometry
                    // whatever width, height, colour or mirroring is passed, and no properties are
                    // rewritten.
                    DhGeGeometrie cachedGeom = mKozijnenCache.FindInCache(wuidString);
                    if (cachedGeom != null)
                    {
                        return cachedGeom;
                    }
                }

                DhKozijnModuleContext.Top(); // Register module aan onze thread
                IDhKozijnUser userSettings = new DhKozijnParametriseerGebruiker();

                var sessie = new DhKozijnSessie();

                // The current session is captured before the factory is redirected, so it can be
                // put back at the end; if none was active, the factory keeps pointing at this
                // closed session after return.
                DhKozijnSessie oudeSessie = null;
                if (DhKozijnSessieFactory.isKozijnSessieActief)
                {
                    oudeSessie = DhKozijnSessieFactory.ActieveKozijnSessie;
                }
                DhKozijnSessieFactory.ZetKozijnSessieFunctie(() => sessie);

                sessie.ZetUserInstellingen(userSettings);
                sessie.StartZoekSessie();
                sessie.StartSessie(kozijn, true, geom);

                // Without an Aanzicht nothing is stretched, written back or cached, and null is
                // returned, but the session is still closed and the old one restored below.
                if (sessie.Aanzicht != null)
                {
                    DhKozijnGrid gridVanKozijn = sessie.Kozijn.ActiefSegment.Grid;
                    double kozijnBreedte = gridVanKozijn.Breedte;
                    double kozijnHoogte = gridVanKozijn.Hoogte;

                    bool b;
                    double waarde;
                    // Size starts from the current grid, and each argument overrides only when the
                    // conversion flag comes back true; e.g. a grid of 1000 by 2100 with a width
                    // converting to 1200 and an unconvertible height is stretched to 1200 by 2100.
                    waarde = DhWaarde.ObjectToDouble(breedteWaarde, out b);
                    if (b)
                    {
                        kozijnBreedte = waarde;
                    }
                    waarde = DhWaarde.ObjectToDouble(hoogteWaarde, out b);
                    if (b)
                    {
                        kozijnHoogte = waarde;
                    }

                    sessie.Kozijn.kozijn_Oprekken(gridVanKozijn, sessie, kozijnBreedte, kozijnHoogte, true, true, false);

                    if (kleurVanKozijn != null)
                    {
                        // Colour is assigned only when one was found, but Gespiegeld is always
                        // assigned, so a false value clears mirroring left from the stored frame.
                        sessie.Kozijn.ActiefSegment.Aanzicht.ProfielKleuren = kleurVanKozijn;
                    }

                    sessie.Kozijn.ActiefSegment.Aanzicht.Gespiegeld = gespiegeldGeplaatst;
                    sessie.Kozijn.ActiefSegment.BepaalGeometrieEnSnedesVoorParametrischKozijn();    //wordt bij GeometrieCompleet aangeroepen, maar die op de achtergrond laten lopen zorgt dat er soms MemoryExceptions optreden
                    geometrie = sessie.Kozijn.ActiefSegment.GeometrieCompleet;

                    DhKozijnTotalen totaal = sessie.Kozijn.BerekenTotalen();
                    // Total profile length is frame plus door plus window profile length, rounded
                    // to two decimals; gv, the visible glass area, is later written to the filling
                    // instance.
                    double kozijnProfielLengte = Math.Round(totaal.KozijnProfielLengte + totaal.DeurProfielLengte + totaal.RaamProfielLengte, 2);
                    double gv = Math.Round(totaal.ZichtbaarGlasOppervlak, 2);

                    double kozijnUwaarde = FrameNormCalculator.Uwaarde(sessie.Kozijn);
                    double kozijnBreedteNieuw = Math.Round(sessie.Kozijn.Breedte, 2);
                    double kozijnHoogteNieuw = Math.Round(sessie.Kozijn.Hoogte, 2);
                    string kozijnMerk = sessie.Kozijn.KozijnMerk;
                    var serie = sessie.Kozijn.kozijnSerie;
                    string kozijnNaam = sessie.Kozijn.Naam;
                    double kozijnOmtrek = Math.Round(sessie.Kozijn.Omtrek, 2);
                    double kozijnOppervlakte = Math.Round(sessie.Kozijn.Oppervlakte, 2);
                    var gridIndeling = sessie.Kozijn.ActiefSegment.Grid.Indeling;
                    var heeftBuitenkant = sessie.Kozijn.ActiefSegment.HeeftBuitenkant.ToString();

                    #region eigenschappen
                    //eigenschappen van het kozijn, welke gezet moeten worden
                    ZetEigenschap(kozijn, new Guid("aa3b65cb-7e62-4de4-bb33-6987b83a3faf"), kozijnMerk);
                    // Each write below gets the default DhBerekend status, and an id with no
                    // matching property item on this instance is skipped without error.
                    ZetEigenschap(kozijn, new Guid("4ec7a1ae-ffe0-4b76-a586-925c3924b982"), sessie.Kozijn.kozijnSerie);
                    ZetEigenschap(kozijn, new Guid("0cf5b7da-80f3-4b6f-9057-b957572b2b5b"), kozijnNaam);
                    ZetEigenschap(kozijn, new Guid("df07f937-4bdd-4127-b39f-06c2646a8ece"), Math.Round(kozijnOmtrek, 2));
                    ZetEigenschap(kozijn, new Guid("a03338e1-f738-4312-8f62-40156e96f894"), Math.Round(kozijnOppervlakte, 2));
                    ZetEigenschap(kozijn, new Guid("4430f7e6-7c18-4213-a269-80961680f0db"), sessie.Kozijn.ActiefSegment.Aanzicht.GeefBasisGridBeschrijving());
                    ZetEigenschap(kozijn, new Guid("16d7a286-7616-4412-bf61-dd86bd1c6e0e"), sessie.Kozijn.ActiefSegment.HeeftBuitenkant.ToString());
                    // Glass areas are written only when the glass total is non-zero, so a frame
                    // without glass leaves any earlier values of these properties as they were;
                    // the panel and BCBdeur blocks follow the same rule.
                    if (totaal.GlasOppervlak != 0)
                    {
                        ZetEigenschap(kozijn, new Guid("e2661bad-2826-4453-bc1b-8df132f23469"), Math.Round(totaal.GlasOppervlak, 2));
                        ZetEigenschap(kozijn, new Guid("2e324ba6-b94b-4792-9961-489b4744cf52"), Math.Round(totaal.ZichtbaarGlasOppervlak, 2));
                    }
                    if (totaal.PaneelOppervlak != 0)
                    {
                        ZetEigenschap(kozijn, new Guid("7ea09499-8400-40fd-8b34-029886471dfb"), Math.Round(totaal.PaneelOppervlak, 2));
                    }
                    if (totaal.DeurDerden != 0)
                    {
                        ZetEigenschap(kozijn, DhKozijnConst.Properties.BCBdeur, Math.Round(totaal.DeurDerden, 2));
                    }
                    // Profile length is written on every successful regeneration, including zero.
                    ZetEigenschap(kozijn, DhKozijnConst.Properties.Profiellengte, kozijnProfielLengte);
                    #endregion eigenschappen

                    #region vullingOppervlakte
                    DhItemOpbouw itemOpbouw = kozijn.Items[DhKozijnConst.Properties.Vulling] as DhItemOpbouw;
                    // Only the first instance in the Vulling relation receives the daylight area;
                    // further related instances are not updated.
                    if (itemOpbouw != null && itemOpbouw.Relatie != null && itemOpbouw.Relatie.Count > 0)
                    {
                        // kozijnvullingen zijn afzonderlijke instanties bij het kozijn
                        DhInstantie vullingInst = kozijn.Model[itemOpbouw.Relatie[0]] as DhInstantie;
                        if (vullingInst != null)
                        {
                            ZetEigenschap(vullingInst, DhKozijnConst.Properties.DaglichtOppervlakte, gv);
                        }
                    }
                    #endregion

                    // Only successful regenerations are cached; the entry is stored as a Tuple of
                    // wuid string and geometry, the exact shape FindInCache casts its entries to.
                    if (UseKozijnCache)
                    {
                        string wuidString = kozijn.WriteWuidString();
                        mKozijnenCache.AddToCache(kozijn, Tuple.Create(wuidString, geometrie));
                    }
                }
                // The session is closed before the previous one is reinstalled, on both the
                // Aanzicht and the no-Aanzicht path.
                sessie.SluitSessie();
                if (oudeSessie != null)
                {
                    DhKozijnSessieFactory.ZetKozijnSessieFunctie(() => oudeSessie);
                }
                return geometrie;
            }
        }
        /// <summary>
        /// Writes value and status only when the instance has an item with this id that is a
        /// DhItemEigenschap; otherwise the call does nothing, as the comment below explains.
        /// </summary>
        public static void ZetEigenschap(DhInstantie instantie, Guid eigenschapId, object waarde, eItemWaardeStatus waardeStatus = eItemWaardeStatus.DhBerekend)
        {
            DhItemEigenschap eigenschapItem = instantie.Items[eigenschapId] as DhItemEigenschap;
            if (eigenschapItem != null)
            {
                eigenschapItem.Waarde = waarde;
                eigenschapItem.WaardeStatus = waardeStatus;
            }
            // hier geen fout melden in het geval er geen item is, er kunnen meerdere instanties
            // op basis van dezelfde template worden gemaakt, hierdoor is er niet altijd
            // een item aanwezig
        }

        /// <summary>
        /// Thread-safe lockobject.
        /// </summary>
        private static object ms_LockObject = new object();

        /// <summary>
        /// Geef aan of er begebruik moet worden gemaakt van een (statische) kozijncache.
        /// </summary>
        public static bool UseKozijnCache { get; set; } = false;

        /// <summary>
        /// De (statische) cache voor het kozijn.
        /// </summary>
        internal static DhKozijnParametriseerCallbackCache mKozijnenCache = new DhKozijnParametriseerCallbackCache();


        #region GetSet


        /// <summary>
        /// Thread-safelock.
        /// </summary>
        public static object LockObject
        {
            get
            {
                return ms_LockObject;
            }
        }
        #endregion
    }

    #region DhKozijnParametriseerCallbackCache
    /// <summary>
    /// De (thread-statische) cache voor het kozijn.
    /// </summary>
    internal class DhKozijnParametriseerCallbackCache :
        DhCacheClass<DhKozijnParametriseerCallbackCache>
    {
        public DhKozijnParametriseerCallbackCache()
        {
        }

        /// <summary>
        /// Via een wuid zoekt in de cache naar een geometrie van een reeds eerder aangemaakt kozijn.
        /// </summary>
        /// <param name="wuid">De WUID van het kozijn</param>
        /// <returns>De geometrie in de cache, </returns>
        public DhGeGeometrie FindInCache(string wuid)
        {
            DhGeGeometrie geom = null;
            // When the base class's UseCache reports false, lookups always miss and return null.
            if (UseCache())
            {
                // threadstatic zijn (nog) niet gesynchroniseerd, dus geen lock nodig
                List<Tuple<DhInstantie, object>> cache = GetThreadStaticList();
                // Linear scan comparing the wuid part of each stored tuple; with several entries
                // for one wuid the first one in the list is returned, and a miss leaves geom null.
                var item = cache
                            .Where(x => (x.Item2 as Tuple<string, DhGeGeometrie>).Item1 == wuid)
                            .FirstOrDefault();
                if (item != null)
                {
                    geom = (item.Item2 as Tuple<string, DhGeGeometrie>).Item2;
                }
            }
            return geom;
        }
    }
    #endregion
}
