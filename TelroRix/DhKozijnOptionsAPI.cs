/*
 * Lists and changes the fillings and frame series of a window instance by opening a temporary
 * design session around it. Each public method first checks the instance with IsCorrectKozijn, or
 * IsCorrectOntwerpKozijn for the conversion. It then opens a DhKozijnOptionsAPIContext in a using
 * block, does its work only when Loaded is true, and relies on Dispose to close the session and
 * restore any session that was active before. Fillings of the active segment's view are split by
 * InbouwElement.IsDoorzichtig into the glass and panel reports. Replacement fillings are matched
 * by BronInstantie.ObjectId. Frame series are offered as instances tagged with their series name
 * under one shared property key, which SetNewWindowMaterial and GetMaterialName read back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LorsaLin;
using DorviNo;
using DhGeometrie;
using DhGebouwModel;
using DhObject;
using GalreLin;
using BDOPB = GalreLin.BDOPB;
using Property = GalreLin.Property;


namespace TelroRix
    {
    //-----------------------------------------------------------------
    //-----------------------------------------------------------------

    public class DhKozijnOptionsAPI
        {
        //-----------------------------------------------------------------
        //-----------------------------------------------------------------

        public static List<DhKozijnInbouwElementPlaat> GetPossibleGlassTypes(DhInstantie windowInstance)
            {
            // A null return means the instance failed validation. An empty list means validation
            // passed but the session did not load, so callers can tell the two cases apart.
            if (false == IsCorrectKozijn(windowInstance))
                {
                return null;
                }

            List<DhKozijnInbouwElementPlaat> returnList = new List<DhKozijnInbouwElementPlaat>();
            using (DhKozijnOptionsAPIContext ontwerpContext = new DhKozijnOptionsAPIContext(windowInstance))
                {
                if (ontwerpContext.Loaded)
                    {
                    // The candidate list comes straight from the session. The three flags are
                    // passed as true here, while GetCurrentAndPossibleGlassTypes passes false as
                    // the first one.
                    returnList = ontwerpContext.Sessie.LeesGlasVariantenSeriesKnijpenOpDikte(true, true, true);
                    }
                }

            return returnList;
            }

        //-----------------------------------------------------------------
        //-----------------------------------------------------------------
        public static List<DhKozijnVullingVastPlaatsing> GetCurrentGlassTypes(DhInstantie windowInstance)
            {
            if (false == IsCorrectKozijn(windowInstance))
                {
                return null;
                }
            
            // Stays null until a matching filling is found, so the caller gets null rather than an
            // empty list when nothing qualifies.
            List<DhKozijnVullingVastPlaatsing> returnList = null;
            using (DhKozijnOptionsAPIContext ontwerpContext = new DhKozijnOptionsAPIContext(windowInstance))
                {
                if (ontwerpContext.Loaded)
                    {
                    var vullingen = ontwerpContext.Sessie.Kozijn.ActiefSegment.Aanzicht.AlleVullingen;
                    if (vullingen.Count > 0)
                        {
                        // Keeps only fixed-placement fillings, because only that type exposes the
                        // InbouwElement read below.
                        var glassVullings = vullingen.Where(x => x is DhKozijnVullingVastPlaatsing).Select(x => x).ToList();
                        if (glassVullings.Count > 0)
                            {
                            foreach (var glassVulling in glassVullings)
                                {
                                // Fillings without an InbouwElement are skipped. Unlike the
                                // combined getters, this method does not filter on IsDoorzichtig,
                                // so it returns both kinds.
                                if ((glassVulling as DhKozijnVullingVastPlaatsing).InbouwElement != null)
                                    {
                                    if (returnList == null)
                                        {
                                        returnList = new List<DhKozijnVullingVastPlaatsing>();
                                        }

                                    returnList.Add((glassVulling as DhKozijnVullingVastPlaatsing));
                                    }
                                }
                            }
                        }
                    }
                }

            return returnList;
            }

        //-----------------------------------------------------------------
        //-----------------------------------------------------------------

        public class KozijnOptionsAPIVullingPlaatsing
            {
            /// <summary>
            /// The element mounted in the filling, copied from
            /// DhKozijnVullingVastPlaatsing.InbouwElement.
            /// </summary>
            public DhKozijnInbouwElementPlaat InbouwElement { get; set; }
            /// <summary>
            /// Area of this one filling, taken from the filling's Oppervlakte. The report classes
            /// sum these values into their totals.
            /// </summary>
            public double Oppervlakte { get; set; }
            /// <summary>
            /// Perimeter of the filling, copied from its omtrekVulling.
            /// </summary>
            public double Omtrek { get; set; }
            }

        /// <summary>
        /// Result of GetCurrentAndPossibleGlassTypes: the fillings currently in place, the
        /// candidates that could replace them, and their summed area.
        /// </summary>
        public class GlassSettingsAndOptions
            {
            /// <summary>
            /// Null, not empty, when the window has no filling whose element has IsDoorzichtig set.
            /// </summary>
            public List<KozijnOptionsAPIVullingPlaatsing> CurrentUsedGlass { get; set; }
            public List<DhKozijnInbouwElementPlaat> ReplacementOptions { get; set; }
            /// <summary>
            /// Sum of Oppervlakte over the entries in CurrentUsedGlass. It is 0 when that list is
            /// null.
            /// </summary>
            public double GlasOppervlak { get; set; }
            }

        /// <summary>
        /// Counterpart of GlassSettingsAndOptions for fillings whose element has IsDoorzichtig
        /// false.
        /// </summary>
        public class PanelSettingsAndOptions
            {
            /// <summary>
            /// Null when no opaque filling with an element was found.
            /// </summary>
            public List<KozijnOptionsAPIVullingPlaatsing> CurrentUsedPanels { get; set; }
            public List<DhKozijnInbouwElementPlaat> ReplacementOptions { get; set; }
            /// <summary>
            /// Sum of Oppervlakte over CurrentUsedPanels. For example, panels of 0.5 and 0.25 give
            /// 0.75.
            /// </summary>
            public double PaneelOppervlak { get; set; }
            }

        //-----------------------------------------------------------------
        //-----------------------------------------------------------------
        public static GlassSettingsAndOptions GetCurrentAndPossibleGlassTypes(DhInstantie windowInstance)
            {
            // Validation failure returns null. A failed load still returns an object, with a null
            // current list, an empty option list and an area of 0.
            if (false == IsCorrectKozijn(windowInstance))
                {
                return null;
                }

            // Filled lazily, so it stays null when no transparent filling exists.
            List<KozijnOptionsAPIVullingPlaatsing> retrungList = null;
            List<DhKozijnInbouwElementPlaat> returnList = new List<DhKozijnInbouwElementPlaat>();
            double totalOppervlakVullingen = 0;
            using (DhKozijnOptionsAPIContext ontwerpContext = new DhKozijnOptionsAPIContext(windowInstance))
                {
                if (ontwerpContext.Loaded)
                    {
                    // Called with false as the first flag, where GetPossibleGlassTypes passes
                    // true.
                    returnList = ontwerpContext.Sessie.LeesGlasVariantenSeriesKnijpenOpDikte(false, true, true);
                    var vullingen = ontwerpContext.Sessie.Kozijn.ActiefSegment.Aanzicht.AlleVullingen;
                    if (vullingen.Count > 0)
                        {
                        var glassVullings = vullingen.Where(x => x is DhKozijnVullingVastPlaatsing).Select(x => x).ToList();
                        if (glassVullings.Count > 0)
                            {
                            foreach (var glassVulling in glassVullings)
                                {
                                var inbouwElement = (glassVulling as DhKozijnVullingVastPlaatsing).InbouwElement;
                                if (inbouwElement != null)
                                    {
                                    // Only fillings whose element has IsDoorzichtig set count as
                                    // glass here. The opaque ones go to
                                    // GetCurrentAndPossiblePanelTypes, so each filling with an
                                    // element lands in exactly one of the two reports.
                                    if (inbouwElement.IsDoorzichtig)
                                        {
                                        if (retrungList == null)
                                            {
                                            retrungList = new List<KozijnOptionsAPIVullingPlaatsing>();
                                            }

                                        retrungList.Add(new KozijnOptionsAPIVullingPlaatsing()
                                            {
                                            InbouwElement = (glassVulling as DhKozijnVullingVastPlaatsing).InbouwElement,
                                            Oppervlakte = glassVulling.Oppervlakte,
                                            Omtrek = glassVulling.omtrekVulling
                                            });
                                        // Running total of the collected fillings. For example,
                                        // fillings of 1.2 and 0.8 give GlasOppervlak 2.0.
                                        totalOppervlakVullingen = totalOppervlakVullingen + glassVulling.Oppervlakte;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

            return new GlassSettingsAndOptions() { CurrentUsedGlass = retrungList, ReplacementOptions = returnList, GlasOppervlak = totalOppervlakVullingen };
            }

        //-----------------------------------------------------------------
        //-----------------------------------------------------------------
        public static PanelSettingsAndOptions GetCurrentAndPossiblePanelTypes(DhInstantie windowInstance)
            {
            // Same validation and return shape as GetCurrentAndPossibleGlassTypes, but for
            // fillings whose element is not transparent.
            if (false == IsCorrectKozijn(windowInstance))
                {
                return null;
                }

            List<KozijnOptionsAPIVullingPlaatsing> retrungList = null;
            List<DhKozijnInbouwElementPlaat> returnList = new List<DhKozijnInbouwElementPlaat>();
            double totalOppervlakVullingen = 0;
            using (DhKozijnOptionsAPIContext ontwerpContext = new DhKozijnOptionsAPIContext(windowInstance))
                {
                if (ontwerpContext.Loaded)
                    {
                    // Panel candidates come from the panel variant reader. SetNewPanels reads the
                    // same list, so every option offered here can be matched there by ObjectId.
                    returnList = ontwerpContext.Sessie.LeesPaneelVariantenSeriesKnijpenOpDikte(true);
                    var vullingen = ontwerpContext.Sessie.Kozijn.ActiefSegment.Aanzicht.AlleVullingen;
                    if (vullingen.Count > 0)
                        {
                        var glassVullings = vullingen.Where(x => x is DhKozijnVullingVastPlaatsing).Select(x => x).ToList();
                        if (glassVullings.Count > 0)
                            {
                            foreach (var glassVulling in glassVullings)
                                {
                                var inbouwElement = (glassVulling as DhKozijnVullingVastPlaatsing).InbouwElement;
                                if (inbouwElement != null)
                                    {
                                    // The mirror test of the glass report: a filling with an
                                    // element lands here exactly when IsDoorzichtig is false.
                                    if (false == inbouwElement.IsDoorzichtig)
                                        {
                                        if (retrungList == null)
                                            {
                                            retrungList = new List<KozijnOptionsAPIVullingPlaatsing>();
                                            }

                                        retrungList.Add(new KozijnOptionsAPIVullingPlaatsing()
                                            {
                                            InbouwElement = (glassVulling as DhKozijnVullingVastPlaatsing).InbouwElement,
                                            Oppervlakte = glassVulling.Oppervlakte,
                                            Omtrek = glassVulling.omtrekVulling
                                            });
                                        // Accumulates panel area in the same way the glass report
                                        // does.
                                        totalOppervlakVullingen = totalOppervlakVullingen + glassVulling.Oppervlakte;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

            return new PanelSettingsAndOptions() { CurrentUsedPanels = retrungList, ReplacementOptions = returnList, PaneelOppervlak = totalOppervlakVullingen };
            }

        //-----------------------------------------------------------------
        //-----------------------------------------------------------------

        public static bool SetNewGlass(DhInstantie windowInstance, DhInstantie glassInstance)
            {
            // Stays false unless the session accepts the new filling, so every early exit reports
            // that nothing changed.
            bool settingchanged = false;

            if (false == IsCorrectKozijn(windowInstance))
                {
                return settingchanged;
                }

            using (DhKozijnOptionsAPIContext ontwerpContext = new DhKozijnOptionsAPIContext(windowInstance))
                {
                if (ontwerpContext.Loaded)
                    {
                    // The candidate is looked up in LeesGlasVariantenSeries, and the first variant
                    // whose source instance has the same ObjectId wins. glassInstance must be
                    // non-null, because its ObjectId is read for each candidate.
                    var selectedGlass = ontwerpContext.Sessie.LeesGlasVariantenSeries().Where(x => x.BronInstantie.ObjectId.Equals(glassInstance.ObjectId)).FirstOrDefault();
                    if (null != selectedGlass)
                        {
                        // Replaces the fixed fillings in the session with the chosen variant. The
                        // boolean result from the session becomes the method's result.
                        var faseResult = ontwerpContext.Sessie.SelecteerNieuweVasteVulling(selectedGlass);
                        if (faseResult)
                            {
                            settingchanged = true;
                            }
                        }
                    }
                }

            return settingchanged;
            }

        //-----------------------------------------------------------------
        //-----------------------------------------------------------------

        public static bool SetNewPanels(DhInstantie windowInstance, DhInstantie panelInstance)
            {
            bool settingchanged = false;

            if (false == IsCorrectKozijn(windowInstance))
                {
                return settingchanged;
                }

            using (DhKozijnOptionsAPIContext ontwerpContext = new DhKozijnOptionsAPIContext(windowInstance))
                {
                if (ontwerpContext.Loaded)
                    {
                    // Matches the panel against the same list that GetCurrentAndPossiblePanelTypes
                    // offers. An id that is not in that list leaves the window unchanged and
                    // returns false.
                    var selectedPanel = ontwerpContext.Sessie.LeesPaneelVariantenSeriesKnijpenOpDikte(true).Where(x => x.BronInstantie.ObjectId.Equals(panelInstance.ObjectId)).FirstOrDefault();
                    if (null != selectedPanel)
                        {
                        // Uses the same session call as SetNewGlass, so glass and panels are
                        // replaced through one path.
                        var faseResult = ontwerpContext.Sessie.SelecteerNieuweVasteVulling(selectedPanel);
                        if (faseResult)
                            {
                            settingchanged = true;
                            }
                        }
                    }
                }

            return settingchanged;
            }

        //-----------------------------------------------------------------
        //-----------------------------------------------------------------
        public class WindowMaterialSettingsAndOptions
            {
            /// <summary>
            /// Name of the series the window currently uses, read from Sessie.Kozijn.kozijnSerie.
            /// </summary>
            public string CurrentMaterial { get; set; }
            /// <summary>
            /// Each pair holds a series name and the abstract profile instance built for that
            /// series. The instance is tagged with the same name, so it can later be passed to
            /// SetNewWindowMaterial on its own.
            /// </summary>
            public List<Tuple<string, DhInstantie>> ReplacementOptions { get; set; }
            }
        //-----------------------------------------------------------------
        //-----------------------------------------------------------------

        public static WindowMaterialSettingsAndOptions GetCurrentAndPossibleWindowMaterial(DhInstantie windowInstance, bool abstractOnly = true, bool outerwindowOnly = true, bool skipOldKVT = true)
            {
            // Stays null on validation failure or when the session does not load.
            WindowMaterialSettingsAndOptions retval = null;

            if (false == IsCorrectKozijn(windowInstance))
                {
                return retval;
                }

            using (DhKozijnOptionsAPIContext ontwerpContext = new DhKozijnOptionsAPIContext(windowInstance))
                {
                if (ontwerpContext.Loaded)
                    {
                    var kozijnSerries = ontwerpContext.Sessie.KozijnSeries.ToList();
                    if (abstractOnly)
                        {
                        // The brand value is compared in lowercase. For example, "Abstract" and
                        // "ABSTRACT" both pass.
                        kozijnSerries = kozijnSerries.Where(x => x.InfoMerk.Record.Waarde.ToLower() == "abstract").ToList();
                        }

                    if (outerwindowOnly)
                        {
                        // Series whose name contains "binnen" in any casing are dropped when
                        // outerwindowOnly is set.
                        kozijnSerries = kozijnSerries.Where(x => false == x.Naam.ToLower().Contains("binnen")).ToList();
                        }

                    if (skipOldKVT)
                        {
                        // This name test is case-sensitive. A name containing "KVT" is dropped,
                        // but one containing only "kvt" is kept.
                        kozijnSerries = kozijnSerries.Where(x => false == x.Naam.Contains("KVT")).ToList();
                        }

                    string currentSerie = ontwerpContext.Sessie.Kozijn.kozijnSerie;
                    // Removes the current series so it is not offered as its own replacement. If
                    // no series has that name, FirstOrDefault yields null and List.Remove simply
                    // returns false.
                    kozijnSerries.Remove(kozijnSerries.Where(x => x.Naam == currentSerie).FirstOrDefault());
                    // Built from the list after the removal, so index i in kozijnInstances always
                    // corresponds to index i in kozijnSerries.
                    var kozijnInstances = kozijnSerries.Select(x => x.GeefAbstractKozijnKozijnprofiel()).ToList();

                    retval = new WindowMaterialSettingsAndOptions() { CurrentMaterial = currentSerie };

                    retval.ReplacementOptions = new List<Tuple<string, DhInstantie>>();
                    
                    // Walks both lists in step. This relies on the index alignment established
                    // just above.
                    for (int i = 0; i < kozijnInstances.Count(); i++)
                    {
                       var opt1 = kozijnSerries[i].Naam;
                        var opt2 = kozijnInstances[i];

                        // Stores the series name on the profile instance under the shared property
                        // key. SetNewWindowMaterial and GetMaterialName read it back from there.
                        opt2.ZetEigenschap(plekkie, opt1);
                      
                        retval.ReplacementOptions.Add(Tuple.Create(opt1, opt2 ));
                    }
                    


                    }
                }

            return retval;
            }

        //-----------------------------------------------------------------
        //-----------------------------------------------------------------

        private static Guid plekkie = new Guid("5c1f0c46-3f12-4c49-aecc-55fa29feb1b2");
       


        /// <summary>
        /// Applies the series whose name is stored on AbstractProfielInstantie under the shared
        /// key, as tagged by GetCurrentAndPossibleWindowMaterial. Returns true only when the
        /// session reports success and also produces a new instance, which is handed back through
        /// newInstance.
        /// </summary>
        public static bool SetNewWindowMaterial(DhInstantiesModel model, DhInstantie windowInstance, DhInstantie AbstractProfielInstantie, out DhInstantie newInstance)
            {
            bool settingchanged = false;
            // Cleared first so that every false return leaves the out value null.
            newInstance = null;
            if (false == IsCorrectKozijn(windowInstance))
                {
                return settingchanged;
                }


          


            using (DhKozijnOptionsAPIContext ontwerpContext = new DhKozijnOptionsAPIContext(windowInstance))
                {
                if (ontwerpContext.Loaded)
                    {
                   
                    // Reads the series name stored on the chosen option. An instance without the
                    // tag yields null or empty and ends the method with false.
                    var huidigeTypeneeeNaam =
                        AbstractProfielInstantie.GeefEigenschapWaarde<string>(plekkie, null, true, true);

                    if (false == string.IsNullOrEmpty(huidigeTypeneeeNaam))
                        {
                        var serie =
                            ontwerpContext.Sessie.KozijnSeries.FirstOrDefault(x => x.Naam == huidigeTypeneeeNaam);

                        if (null != serie)
                            {
                            var resultint = ontwerpContext.Sessie.SelecteerNieuwMateriaal(model, serie, out newInstance);

                            // A reported success without a new instance is treated as failure, so
                            // callers can rely on newInstance being non-null whenever true is
                            // returned.
                            if (resultint && newInstance == null)
                                {
                                resultint = false;
                                }

                            settingchanged = resultint;

                            }
                        }




                    }
                }

            return settingchanged;
            }


        //-----------------------------------------------------------------
        //-----------------------------------------------------------------
        public enum MateriaalVoorVervangActie
            {
            /// <summary>
            /// Material choices used by the enum overload of SetNewWindowMaterial. Each value maps
            /// to a lowercase name fragment searched for in the series names.
            /// </summary>
            Hout,
            Staal,
            Aluminium,
            KunststofVlak,
            KunststofVerdiept
            }

        /// <summary>
        /// Picks a series by material rather than by a tagged instance, after applying the same
        /// brand and name filters that GetCurrentAndPossibleWindowMaterial applies with its default
        /// flags.
        /// </summary>
        public static bool SetNewWindowMaterial(DhInstantiesModel model, DhInstantie windowInstance, MateriaalVoorVervangActie newMateriaal, out DhInstantie newInstance)
            {
            bool settingchanged = false;
            newInstance = null;
            if (false == IsCorrectKozijn(windowInstance))
                {
                return settingchanged;
                }

            using (DhKozijnOptionsAPIContext ontwerpContext = new DhKozijnOptionsAPIContext(windowInstance))
                {
                if (ontwerpContext.Loaded)
                    {
                    var kozijnSerries = ontwerpContext.Sessie.KozijnSeries.ToList();

                    // These three filters are fixed here, matching the default arguments of
                    // GetCurrentAndPossibleWindowMaterial.
                    kozijnSerries = kozijnSerries.Where(x => x.InfoMerk.Record.Waarde.ToLower() == "abstract").ToList();

                    kozijnSerries = kozijnSerries.Where(x => false == x.Naam.ToLower().Contains("binnen")).ToList();

                    kozijnSerries = kozijnSerries.Where(x => false == x.Naam.Contains("KVT")).ToList();

                    DhKozijnSerie selectedSerie = null;

                    // Each branch takes the first remaining series whose lowercased name contains
                    // the fragment. The order of KozijnSeries therefore decides which series wins
                    // when several match.
                    if (newMateriaal == MateriaalVoorVervangActie.Aluminium)
                        {
                        selectedSerie =
                            kozijnSerries.FirstOrDefault(x => x.Naam.ToLower().Contains("aluminium"));
                        }
                    else if (newMateriaal == MateriaalVoorVervangActie.Hout)
                        {
                        selectedSerie =
                            kozijnSerries.FirstOrDefault(x => x.Naam.ToLower().Contains("hout"));
                        }
                    else if (newMateriaal == MateriaalVoorVervangActie.Staal)
                        {
                        selectedSerie =
                            kozijnSerries.FirstOrDefault(x => x.Naam.ToLower().Contains("stalen"));
                        }
                    else if (newMateriaal == MateriaalVoorVervangActie.KunststofVlak || newMateriaal == MateriaalVoorVervangActie.KunststofVerdiept)
                        {
                        // Both plastic options first narrow the list to names containing
                        // "kunststof". A series named with "vlak" but not "kunststof" can
                        // therefore not be selected here.
                        kozijnSerries =
                            kozijnSerries.Where(x => x.Naam.ToLower().Contains("kunststof")).ToList();
                        if (newMateriaal == MateriaalVoorVervangActie.KunststofVlak)
                            {
                            selectedSerie =
                                kozijnSerries.FirstOrDefault(x => x.Naam.ToLower().Contains("vlak"));
                            }
                        else
                            {
                            selectedSerie =
                                kozijnSerries.FirstOrDefault(x => x.Naam.ToLower().Contains("verdiept"));
                            }
                        }

                    // No series matched the material, so nothing is changed and false is returned.
                    if (null != selectedSerie)
                        {
                        var resultint = ontwerpContext.Sessie.SelecteerNieuwMateriaal(model, selectedSerie, out newInstance);

                        // As in the other overload, true is returned only together with a non-null
                        // new instance.
                        if (resultint && newInstance == null)
                            {
                            resultint = false;
                            }

                        settingchanged = resultint;
                        }
                    }
                }

            return settingchanged;
            }

        /// <summary>
        /// Opens a design session for one window instance and installs it as the session returned
        /// by DhKozijnSessieFactory. Dispose closes it again. It must be used in a using block or
        /// disposed explicitly, so that the session is closed and any earlier active session is put
        /// back.
        /// </summary>
        public class DhKozijnOptionsAPIContext : IDisposable
            {
#pragma warning disable CA1307
            /// <summary>
            /// The order matters: the previously active session is saved before the factory
            /// function is replaced, and user settings are set before the search session and the
            /// session itself are started.
            /// </summary>
            public DhKozijnOptionsAPIContext(DhInstantie windowInstance)
                {

                DhGeometrie.DhGeGeometrie geo = null;
                // Geometry is read only for instances that are not already a window by IsKozijn.
                // Otherwise geo stays null when it is passed to StartSessie.
                if (false == windowInstance.IsKozijn())
                    {
                    geo = windowInstance.GeefEigenschapWaarde<DhGeometrie.DhGeGeometrie>(Property.BuildingPartGeometry, null, true, true);
                    }



                DhKozijnModuleContext.Top();
                // Uses the settings user whose read and write methods have empty bodies, so
                // starting the session does not load stored user settings through it.
                IDhKozijnUser parUser = new DhKozijnParametriseerGebruiker();
                Sessie = new DhKozijnSessie();
                OldSessie = null;
                // Keeps the currently active session, if there is one, so that Dispose can restore
                // it afterwards.
                if (DhKozijnSessieFactory.isKozijnSessieActief == true)
                    {
                    OldSessie = DhKozijnSessieFactory.ActieveKozijnSessie;
                    }
                // From here on the factory returns this context's session, until Dispose replaces
                // the function.
                DhKozijnSessieFactory.ZetKozijnSessieFunctie(() => { return Sessie; });
                Sessie.ZetUserInstellingen(parUser);
                Sessie.StartZoekSessie();
                Sessie.StartSessie(windowInstance, true, geo);
                // The session's window is pointed at the given instance after the session has
                // started.
                Sessie.Kozijn.Instantie = windowInstance;

                // Loaded is the only signal of success. The public methods skip all work when no
                // view was produced.
                if (null != Sessie.Aanzicht)
                    {
                    Loaded = true;
                    }
                }

            public void Dispose()
                {
                // Closes this context's session before the factory is pointed back at the earlier
                // one.
                Sessie.SluitSessie();

                // The factory function is restored only when a session was active at construction
                // time.
                if (null != OldSessie)
                    {
                    DhKozijnSessieFactory.ZetKozijnSessieFunctie(() => OldSessie);
                    }

                Dispose(true);
                GC.SuppressFinalize(this);
                }
#pragma warning restore CA1307


            public DhKozijnSessie Sessie { get; private set; }
            /// <summary>
            /// The session that was active before this context was created, or null if there was
            /// none.
            /// </summary>
            DhKozijnSessie OldSessie { get; set; }
            public bool Loaded { get; private set; } = false;

            #region IDisposable Support
            /// <summary>
            /// Set by Dispose(bool), so that a second call to it returns early.
            /// </summary>
            bool disposed = false;

            // Protected implementation of Dispose pattern.
            protected virtual void Dispose(bool disposing)
                {
                if (disposed)
                    return;

                disposed = true;
                }
            #endregion
            }

        

        /// <summary>
        /// Converts a window marked as Ontwerpkozijn into one based on a frame series. It returns
        /// true and a renamed new instance only when the session produces one.
        /// </summary>
        public static bool ConvertBasicParametricWindowToKozijnModuleWindow(DhInstantiesModel model, DhInstantie windowInstance, out DhInstantie newInstance)
            {
            bool conversionSuccesful = false;
            newInstance = null;
            // Uses the stricter check, so an instance carrying only KozijnMetVulling is rejected
            // here even though IsCorrectKozijn would accept it.
            if (false == IsCorrectOntwerpKozijn(windowInstance))
                {
                return conversionSuccesful;
                }

            using (DhKozijnOptionsAPIContext ontwerpContext = new DhKozijnOptionsAPIContext(windowInstance))
                {
                if (ontwerpContext.Loaded)
                    {
                    var kozijnSerries = ontwerpContext.Sessie.KozijnSeries.ToList();

                    kozijnSerries = kozijnSerries.Where(x => x.InfoMerk.Record.Waarde.ToLower() == "abstract").ToList();

                    kozijnSerries = kozijnSerries.Where(x => false == x.Naam.ToLower().Contains("binnen")).ToList();

                    kozijnSerries = kozijnSerries.Where(x => false == x.Naam.Contains("KVT")).ToList();

                    // With the material set to Hout, the selection below picks the first filtered
                    // series whose lowercased name contains "hout".
                    MateriaalVoorVervangActie newMateriaal = MateriaalVoorVervangActie.Hout;
                    DhKozijnSerie selectedSerie = null;

                    if (newMateriaal == MateriaalVoorVervangActie.Aluminium)
                        {
                        selectedSerie =
                            kozijnSerries.FirstOrDefault(x => x.Naam.ToLower().Contains("aluminium"));
                        }
                    else if (newMateriaal == MateriaalVoorVervangActie.Hout)
                        {
                        selectedSerie =
                            kozijnSerries.FirstOrDefault(x => x.Naam.ToLower().Contains("hout"));
                        }
                    else if (newMateriaal == MateriaalVoorVervangActie.Staal)
                        {
                        selectedSerie =
                            kozijnSerries.FirstOrDefault(x => x.Naam.ToLower().Contains("stalen"));
                        }
                    else if (newMateriaal == MateriaalVoorVervangActie.KunststofVlak || newMateriaal == MateriaalVoorVervangActie.KunststofVerdiept)
                        {
                        kozijnSerries =
                            kozijnSerries.Where(x => x.Naam.ToLower().Contains("kunststof")).ToList();
                        if (newMateriaal == MateriaalVoorVervangActie.KunststofVlak)
                            {
                            selectedSerie =
                                kozijnSerries.FirstOrDefault(x => x.Naam.ToLower().Contains("vlak"));
                            }
                        else
                            {
                            selectedSerie =
                                kozijnSerries.FirstOrDefault(x => x.Naam.ToLower().Contains("verdiept"));
                            }
                        }

                    if (null != selectedSerie)
                        {
                        conversionSuccesful = ontwerpContext.Sessie.SelecteerNieuwMateriaal(model, selectedSerie, out newInstance);

                        // A success without an instance is downgraded to failure, so the rename
                        // below runs only on a real new instance.
                        if (conversionSuccesful && newInstance == null)
                            {
                            conversionSuccesful = false;
                            }

                        if (conversionSuccesful && newInstance != null)
                            {
                            // Replace is case-sensitive and acts on every occurrence. For example,
                            // "ontwerp 3" becomes "buitenkozijn 3", while "Ontwerp 3" keeps its
                            // name.
                            newInstance.WijzigNaam(windowInstance.Naam.Replace("ontwerp", "buitenkozijn"));
                            }
                        }
                    }
                }

            return conversionSuccesful;
            }

        /// <summary>
        /// Reads the series name stored under the shared property key, as written by
        /// GetCurrentAndPossibleWindowMaterial.
        /// </summary>
        public static string GetMaterialName(DhInstantie inst)
            {
            // A null instance yields an empty string, not null.
            string retval = "";
            if (null == inst)
                {
                return retval;
                }

            retval = inst.GeefEigenschapWaarde<string>(plekkie, null, true, true);

            return retval;
            }

        
        /// <summary>
        /// Accepts only non-null instances of class ecsDhMeetPuntCluster whose sub-object ids
        /// include KozijnMetVulling or Ontwerpkozijn. Every public getter and setter here gates on
        /// it.
        /// </summary>
        public static bool IsCorrectKozijn(DhInstantie windowInstance)
            {
            if (null == windowInstance)
                {
                return false;
                }

            if (windowInstance.Klasse != DhDbKlasseEnum.ecsDhMeetPuntCluster)
                {
                return false;
                }

            DhBasisGuidLijst deelObjectIds = windowInstance.GeefDeelObjectIds();
            // Either marker is enough. The instance is rejected only when both are missing.
            if (false == deelObjectIds.Contains(BDOPB.KozijnMetVulling) &&
                false == deelObjectIds.Contains(BDOPB.Ontwerpkozijn))
                {
                return false;
                }

            return true;
            }

        /// <summary>
        /// Like IsCorrectKozijn, but only the Ontwerpkozijn marker is accepted.
        /// </summary>
        public static bool IsCorrectOntwerpKozijn(DhInstantie windowInstance)
            {
            if (null == windowInstance)
                {
                return false;
                }

            if (windowInstance.Klasse != DhDbKlasseEnum.ecsDhMeetPuntCluster)
                {
                return false;
                }

            DhBasisGuidLijst deelObjectIds = windowInstance.GeefDeelObjectIds();
            if (deelObjectIds.Contains(BDOPB.Ontwerpkozijn))
                {
                return true;
                }

            return false;
            }
        }

    //-----------------------------------------------------------------
    //-----------------------------------------------------------------
    class DhKozijnParametriseerGebruiker : DhKozijnGebruiker, IDhKozijnUser
        {
        /// <summary>
        /// Empty explicit implementation, so reading settings through IDhKozijnUser does nothing
        /// for this user.
        /// </summary>
        void IDhKozijnUser.LeesInstellingen()
            {

            }

        /// <summary>
        /// Also empty, so a session using this user writes no settings through it.
        /// </summary>
        void IDhKozijnUser.SchrijfInstellingen()
            {
            }
        }
    }
