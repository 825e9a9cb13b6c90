/*
 * Models one frame segment: a grid of cells (DhKozijnGrid) and a view (FrameView) that holds the
 * profile and fill placements drawn on those cells, plus a series, sizes and an optional outer
 * polygon. Grid edits such as extend, shrink, cut out, mirror and a new grid from CAD each run
 * inside an undo action of the current session. They then call VerwerkGridAanpassing to rescale
 * profiles and fills to the changed cells, and let the view process the size changes. evalSelectie
 * sorts selected geometry ids into cell, profile and fill lists that callers read back through the
 * Selectie properties. State is loaded from a model instance (Lees) or XML (XmlRead) and saved
 * through the view or XmlWrite, reading and updating the session singleton along the way.
 */
namespace TelroRix
{
    using Dh2DViewer;
    using DhGeometrie;
    using DhGeometrie = global::DhGeometrie;

    using DhGeometrieBewerkingen;

    using LorsaLin;
    using DhGebouwModel;
    using DhObject;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using System.Xml;

    [DebuggerDisplay("{Serie}, B={Breedte}, H={Hoogte}")]
    public class DhKozijnSegment
    {
        /// <summary>
        /// Element name and format version for XmlWrite and XmlRead; version 2 and later also carry
        /// the "Gat" polygon.
        /// </summary>
        private const string mKlasseNaam = "TelroRix.DhKozijnSegment";
        private const int mKlasseVersie = 2;
        /// <summary>
        /// Breedte and Hoogte start at 2000 until XmlRead or a caller sets them.
        /// </summary>
        private double mBreedte = 2000;
        private FrameView mAanzicht;
        private DhGeometrie.DhGeGeometrie mGeometrie = null;
        private DhKozijnGrid mGrid;
        private double mHoekLinks;
        private double mHoekRechts;
        private double mHoogte = 2000;
        private DhGeometrie.DhGePolygoon mBuitenkant;
        private DhGeometrie.DhGeObjectIds mSelectie;
        /// <summary>
        /// The five selection lists are cleared and refilled by evalSelectie on each call.
        /// </summary>
        private List<FrameGridCell> mSelectieGridVlakken = new List<FrameGridCell>();
        private List<DhKozijnProfielPlaatsing> mSelectieProfielen = new List<DhKozijnProfielPlaatsing>();
        private List<DhKozijnVullingPlaatsing> mSelectieVullingen = new List<DhKozijnVullingPlaatsing>();
        private List<DhKozijnVullingPlaatsing> mSelectieVullingenParents = new List<DhKozijnVullingPlaatsing>();
        private List<DhKozijnVullingPlaatsing> mSelectieVullingenChilds = new List<DhKozijnVullingPlaatsing>();

        /// <summary>
        /// Each new segment gets its own id, but the copy constructor carries the source's id over,
        /// so a copy shares it.
        /// </summary>
        private Guid mObjectId = Guid.NewGuid();
        private DhKozijnSerie mSerie = null;

        /// <summary>
        /// The horizontal and vertical counts go straight to DhKozijnGrid.DefaultSegment, and an
        /// empty view is created.
        /// </summary>
        public DhKozijnSegment(int vlakkenHorizontaal, int vlakkenVerticaal)
        {
            mAanzicht = new FrameView();
            mGrid = DhKozijnGrid.DefaultSegment(vlakkenHorizontaal, vlakkenVerticaal);
        }

        /// <summary>
        /// Loading goes through XmlRead, which also updates the current session's active series and
        /// active segment.
        /// </summary>
        internal DhKozijnSegment(XmlNode ParentNode)
        {
            this.XmlRead(ParentNode);
        }

        internal DhKozijnSegment(DhInstantie kozijn, DhGebouwModel project)
        {
            Lees(kozijn, project);
        }

        /// <summary>
        /// Leaves Grid, Aanzicht and Serie null; callers must fill them before using grid or view
        /// members.
        /// </summary>
        internal DhKozijnSegment()
        {
        }

        /// <summary>
        /// Copies view, grid and geometry through their own Copy methods, while the series is
        /// shared by reference; the selection lists start empty.
        /// </summary>
        internal DhKozijnSegment(DhKozijnSegment bron)
        {
            mAanzicht = bron.mAanzicht.Copy();
            mBreedte = bron.mBreedte;
            if (bron.mGeometrie != null)
            {
                mGeometrie = bron.mGeometrie.Copy() as DhGeometrie.DhGeGeometrie;
            }

            mGrid = bron.mGrid.Copy();
            mHoekLinks = bron.mHoekLinks;
            mHoekRechts = bron.mHoekRechts;
            mHoogte = bron.mHoogte;
            mObjectId = bron.mObjectId;
            if (bron.mSerie != null)
            {
                mSerie = bron.mSerie;
            }
        }

        public FrameView Aanzicht
        {
            get
            {
                return mAanzicht;
            }
            set
            {
                // Assigning a view is recorded as an undo action named "Nieuw aanzicht".
                DhKozijnSessie sessie = DhKozijnSessieFactory.Huidig();
                sessie.Geschiedenis.BeginActie("Nieuw aanzicht");
                this.mAanzicht = value;

                // A null value is replaced by an empty view, so after this setter Aanzicht is
                // never null.
                if (this.mAanzicht == null)
                    mAanzicht = new FrameView();

                sessie.Geschiedenis.EindActieGelukt();
            }
        }

        public double Breedte
        {
            get
            {
                return this.mBreedte;
            }
            set
            {
                this.mBreedte = value;
            }
        }

        public List<DhKozijnProfielPlaatsing> SelectieProfielen
        {
            get
            {
                return this.mSelectieProfielen;
            }
            set
            {
                this.mSelectieProfielen = value;
            }
        }

        /// <summary>
        /// Sorts the ids in Selectie into grid cells, profiles and fills. Each id is tried against
        /// grid cells first, then profiles, then fills. The returned list only holds ventilation
        /// grille placements; every other hit goes into the Selectie lists.
        /// </summary>
        public List<DhKozijnPlaatsing> evalSelectie(DhGeometrie.DhGeObjectIds Selectie)
        {
            List<DhKozijnPlaatsing> plaatsingen = new List<DhKozijnPlaatsing>();

            // All lists are cleared before the Grid check, so a null grid still leaves empty lists
            // and returns null.
            SelectieProfielen.Clear();
            SelectieVullingenParents.Clear();
            SelectieVullingenChilds.Clear();
            SelectieVullingen.Clear();
            SelectieGridVlakken.Clear();

            if (Grid == null)
                return null;

            DhKozijnPlaatsingRelaties rels = DhKozijnSessieFactory.Huidig().Aanzicht.Relaties;

            for (int i = 0; i < Selectie.Count; i++)
            {
                DhGeometrie.DhGeObjectId selId = Selectie[i];
                // A cell matches on either its drawing face's link id or its object id.
                FrameGridCell vlak = Grid.Vlakken.Find(x => x.TekenVlak.KoppelId.Id == selId.Id || x.TekenVlak.ObjectId.Id == selId.Id);
                if (vlak != null && !SelectieGridVlakken.Contains(vlak))
                {
                    SelectieGridVlakken.Add(vlak);
                }
                else
                {
                    DhKozijnProfielPlaatsing prof = Aanzicht.AlleProfielen.Find(x => x.ObjectId == (selId.Id));
                    if (prof != null && !SelectieProfielen.Contains(prof))
                    {
                        SelectieProfielen.Add(prof);
                    }
                    else
                    {
                        DhKozijnVullingPlaatsing vulling = Aanzicht.AlleVullingen.Find(x => x.ObjectIds.Contains(selId));
                        if (vulling != null && !SelectieVullingen.Contains(vulling))
                        {
                            // For a fixed fill, only its first ventilation grille is checked, and
                            // it is returned when it owns the selected id.
                            if (vulling is DhKozijnVullingVastPlaatsing)
                            {
                                DhKozijnVullingVastPlaatsing vastv = vulling as DhKozijnVullingVastPlaatsing;
                                if (vastv.Ventilatieroosters.Count > 0)
                                {
                                    if (vastv.Ventilatieroosters[0].ObjectIds.Contains(selId))
                                        plaatsingen.Add(vastv.Ventilatieroosters[0]);
                                }
                            }
                            // The fill is replaced by its top-level fill before being recorded, so
                            // selecting a nested fill selects its outermost parent.
                            vulling = vulling.GeefVullingOpHoogsteNivo;
                            SelectieVullingen.Add(vulling);
                            // Only a fill without a parent counts as a parent selection and gets
                            // its size info determined.
                            if (vulling.VullingOuder == null)
                            {
                                SelectieVullingenParents.Add(vulling);
                                vulling.BepaalMaatinfo();
                            }

                            if (vulling.InnerVullingPlaatsingen != null && vulling.InnerVullingPlaatsingen.Count > 0)
                                SelectieVullingenChilds.AddRange(vulling.InnerVullingPlaatsingen);

                            if (vulling.InnerVullingPlaatsing != null)
                                SelectieVullingenChilds.Add(vulling.InnerVullingPlaatsing);

                            // The Childs list gets the inner placements and then the fill itself.
                            SelectieVullingenChilds.Add(vulling);
                        }
                    }
                }
            }

            return plaatsingen;
        }

        public List<DhKozijnVullingPlaatsing> SelectieVullingen
        {
            get
            {
                return this.mSelectieVullingen;
            }
            set
            {
                this.mSelectieVullingen = value;
            }
        }

        public List<DhKozijnVullingPlaatsing> SelectieVullingenParents
        {
            get
            {
                return this.mSelectieVullingenParents;
            }
            set
            {
                this.mSelectieVullingenParents = value;
            }
        }

        public List<DhKozijnVullingPlaatsing> SelectieVullingenChilds
        {
            get
            {
                return this.mSelectieVullingenChilds;
            }
            set
            {
                this.mSelectieVullingenChilds = value;
            }
        }


        public List<FrameGridCell> SelectieGridVlakken
        {
            get
            {
                return this.mSelectieGridVlakken;
            }
            set
            {
                this.mSelectieGridVlakken = value;
            }
        }

        public DhGeometrie.DhGeObjectIds Selectie
        {
            get
            {
                return this.mSelectie;
            }
            set
            {
                this.mSelectie = value;
            }
        }

        /// <summary>
        /// Setting the outer polygon also pushes it into the grid as the hole, when a grid exists.
        /// </summary>
        public DhGeometrie.DhGePolygoon Buitenkant
        {
            get
            {
                return this.mBuitenkant;
            }
            set
            {
                this.mBuitenkant = value;
                if (Grid != null)
                    Grid.ZetGat(mBuitenkant);
            }
        }

        /// <summary>
        /// Each read returns a fresh copy of the view's complete geometry, so changes to it do not
        /// reach the view.
        /// </summary>
        public DhGeometrie.DhGeGeometrie GeometrieCompleet
        {
            get
            {
                return this.Aanzicht.GeometrieCompleet.Copy() as DhGeometrie.DhGeGeometrie;
            }
        }

        public DhGeometrie.DhGeGeometrie GeometrieOntwerp
        {
            get
            {
                return this.mGeometrie;
            }
            set
            {
                this.mGeometrie = value;
            }
        }

        public DhKozijnGrid Grid
        {
            get
            {
                return this.mGrid;
            }
            set
            {
                this.mGrid = value;
            }
        }

        public bool HeeftBuitenkant
        {
            get
            {
                return this.mBuitenkant != null;
            }
        }

        public double HoekLinks
        {
            get
            {
                return this.mHoekLinks;
            }
            set
            {
                this.mHoekLinks = value;
            }
        }

        public double HoekRechts
        {
            get
            {
                return this.mHoekRechts;
            }
            set
            {
                this.mHoekRechts = value;
            }
        }


        public double Hoogte
        {
            get
            {
                return this.mHoogte;
            }
            set
            {
                this.mHoogte = value;
            }
        }

        public Guid ObjectId
        {
            get
            {
                return this.mObjectId;
            }
        }

        /// <summary>
        /// A null value or the current series is ignored. Otherwise the switch runs as an undo
        /// action: the session cache is cleared and the new series is read between
        /// BeginSerieInlezen and EindSerieInlezen.
        /// </summary>
        public DhKozijnSerie Serie
        {
            get
            {
                return this.mSerie;
            }
            set
            {
                if (value != null && mSerie != value)
                {
                    DhKozijnSessie sessie = DhKozijnSessieFactory.Huidig();
                    sessie.Geschiedenis.BeginActie("Serie wissel naar " + value.Naam);

                    sessie.Cache.Clear();

                    sessie.BeginSerieInlezen();

                    DhKozijnSerie serieOud = mSerie;
                    mSerie = value;

                    if (mSerie.Lees())
                    {
                        sessie.EindSerieInlezen();
                    }
                    else
                    {
                        // When reading fails, the old series is put back and EindSerieInlezen is
                        // not called.
                        mSerie = serieOud;
                    }

                    sessie.Geschiedenis.EindActieGelukt();
                    // The requested series' name is saved to user settings and the session's
                    // kozijn instance is cleared, whether or not reading succeeded.
                    sessie.GebruikerInstellingen.ActieveSerie = value.Naam;
                    sessie.GebruikerInstellingen.SchrijfInstellingen();
                    sessie.Kozijn.Instantie = null;
                }
            }
        }

        public bool ConverteerSerie(DhKozijnSerie doelSerie)
        {
            try
            {
                // Grid and view are copied before the series switch, because the Serie setter
                // clears the session cache and rereads series data.
                DhKozijnGrid grid = this.Grid.Copy();
                FrameView aanzicht = this.Aanzicht.Copy();

                this.Serie = doelSerie;
                this.Grid = grid;
                // The new empty view converts the old view copy onto the kept grid; any exception
                // gives false.
                this.Aanzicht = new FrameView();

                return this.Aanzicht.ConverteerSerie(aanzicht, grid);
            }
            catch (Exception)
            {
                return false;
            }
        }

        public DhKozijnSegment Copy()
        {
            return new DhKozijnSegment(this);
        }

        /// <summary>
        /// Restores the grid, then treats every cell as changed so all profiles and fills are
        /// rescaled.
        /// </summary>
        internal void Herstel()
        {
            Grid.Herstel();
            this.VerwerkGridAanpassing(Grid.Vlakken);
        }

        /// <summary>
        /// Reading the view's geometry properties is the whole effect here; the values are
        /// discarded. Without a module context, all six are read; otherwise the context flags
        /// choose sections and views, 3D, and 2.5D.
        /// </summary>
        public void BepaalGeometrieEnSnedesVoorParametrischKozijn()
        {
            if (Aanzicht == null)
                return;

            DhKozijnModuleContext modContext = DhKozijnModuleContext.Top();
            if (modContext == null)
            {
                var x = Aanzicht.SnedeHorizontaal;
                var y = Aanzicht.Vooraanzicht;
                var z = Aanzicht.Achteraanzicht;
                var h = Aanzicht.SnedeVerticaal;
                var h3 = Aanzicht.Geometrie3D;
                var o2 = Aanzicht.Geometrie2D5;
                return;
            }

            if (modContext.CreateSectionsAndViews)
            {
                var x = Aanzicht.SnedeHorizontaal;
                var y = Aanzicht.Vooraanzicht;
                var z = Aanzicht.Achteraanzicht;
                var h = Aanzicht.SnedeVerticaal;
            }

            if (modContext.Create3D)
            {
                var h3 = Aanzicht.Geometrie3D;
            }

            if (modContext.Create2D5)
            {
                var o2 = Aanzicht.Geometrie2D5;
            }
        }

        /// <summary>
        /// Rebuilds grid and view from a model instance. Returns false after logging any exception.
        /// </summary>
        internal bool Lees(DhInstantie kozijn, DhInstantiesModel project)
        {
            try
            {
                // The grid layout comes from the item with this fixed id, as its value's string
                // form; without it, Grid keeps its current value.
                var item = kozijn.Items[new Guid("4430f7e6-7c18-4213-a269-80961680f0db")];
                if (item != null && item.Waarde != null)
                {
                    var waarde = item.Waarde.ToString();
                    Grid = DhKozijnGrid.Nieuw(waarde);
                }

                mAanzicht = new FrameView();
                mAanzicht.Lees(kozijn, project, Grid);

                // This item's value is parsed as a bool; an unparsable value leaves gat false and
                // no hole is set.
                var itemGat = kozijn.Items[new Guid("16d7a286-7616-4412-bf61-dd86bd1c6e0e")];
                if (itemGat != null && itemGat.Waarde != null)
                {
                    var waarde = itemGat.Waarde.ToString();
                    bool gat;
                    bool.TryParse(waarde, out gat);

                    if (gat)
                    {
                        var poly = mAanzicht.Gat;
                        Grid.ZetGat(poly);
                    }
                }

                // The field is set directly, so the session's active series is taken over without
                // the reload done by the Serie setter.
                this.mSerie = DhKozijnSessieFactory.Huidig().ActieveSerie;

                return true;
            }
            catch (Exception e)
            {
                DhKozijnSessieFactory.Huidig().Errors.Exception(e);
                return false;
            }
        }

        /// <summary>
        /// Saving is done entirely by the view; its result is passed on.
        /// </summary>
        internal bool OpslaanIn(DhInstantiesModel project, DhItemOpbouw opbouwProfielen, DhItemOpbouw opbouwVulligen, DhInstantie kozijn)
        {
            if (!Aanzicht.OpslaanIn(project, opbouwProfielen, opbouwVulligen, kozijn))
                return false;

            return true;
        }

        public bool Spiegel()
        {
            return Spiegel(false);
        }

        /// <summary>
        /// Mirrors the grid, then rebuilds the view by collecting one placement request per fill,
        /// replacing the view and placing all requests again. The whole run is one undo action,
        /// marked failed on any exception.
        /// </summary>
        public bool Spiegel(bool negeerDraairichting)
        {
            DhKozijnSessieFactory.Huidig().Geschiedenis.BeginActie("Spiegel segment");
            try
            {
                this.Grid.Spiegel();

                #region Aanmaken van verzoeken om vullingen te plaatsen
                DhKozijnPlaatsRequests plaatsingReq = new DhKozijnPlaatsRequests();
                for (int i = 0; i < Aanzicht.Vullingen.Count; i++)
                {
                    DhKozijnVullingPlaatsing vulling = Aanzicht.Vullingen[i];

                    // The fill's first profile supplies the preferred profile set; a fill without
                    // profiles gets null.
                    DhKozijnProfielSet profielSet = null;
                    List<DhKozijnProfielPlaatsing> profielen = vulling.GeefProfielen();
                    if (profielen.Count > 0)
                        profielSet = profielen.First().ProfielSet;
                    // Maak keuzeitem aan met voorkeur voor het oude profielcomponent
                    DhKozijnVullingKeuzeItem keuzeItem = new DhKozijnVullingKeuzeItem(vulling, profielSet);

                    // The cell is looked up in the already mirrored grid by the link id of the
                    // fill's base face.
                    FrameGridCell vlak = this.Grid.Vlakken.Find(g => g.TekenVlak.KoppelId.Id == vulling.Basisvlak.KoppelId.Id);
                    // Maak nieuwe draairichting aan
                    DhKozijnVullingDraaiRichtingEnum draairichting = DhKozijnDraaiRichtingen.Spiegel(vulling.BewegingsKarakteristiek);

                    // Maak plaatsingsverzoek aan
                    DhKozijnPlaatsRequest req = new DhKozijnPlaatsRequest(keuzeItem, draairichting, vlak);
                    // A distribution is carried over only when its width or height is positive.
                    if (vulling.mVerdeling.Width > 0 || vulling.mVerdeling.Height > 0)
                        req.Verdeling = new FrameSize(vulling.mVerdeling);

                    plaatsingReq.Add(req);
                }
                #endregion

                #region Opheffen aanzicht
                var kleurenDict = this.Aanzicht.ProfielKleuren;
                // Profile colours survive the rebuild; everything else in the old view is dropped.
                this.Aanzicht = new FrameView() { ProfielKleuren = kleurenDict };
                #endregion

                #region Plaatsen van de vullingen
                this.Aanzicht.PlaatsVullingen(plaatsingReq);
                #endregion

                this.Aanzicht.Herteken();

                DhKozijnSessieFactory.Huidig().Geschiedenis.EindActieGelukt();
                return true;
            }
            catch (Exception e)
            {
                DhKozijnSessieFactory.Huidig().Errors.Exception(e);
                DhKozijnSessieFactory.Huidig().Geschiedenis.EindActieMislukt();
                return false;
            }
        }

        /// <summary>
        /// Extends the grid in a direction by aantal steps within one undo action. The result is
        /// whether any cell changed, not whether Grid.Uitbreiden succeeded.
        /// </summary>
        public bool Uitbreiden(DhKozijnRichtingEnum richting, int aantal, DhGeObjectIds ids)
        {
            DhKozijnSessieFactory.Huidig().Geschiedenis.BeginActie(String.Format("Grid uitbreiden naar {0} {1}x", richting.ToString(), aantal));
            List<FrameGridCell> gewijzigd = new List<FrameGridCell>();
            if (Grid.Uitbreiden(richting, aantal, out gewijzigd, ids))
            {
                this.VerwerkGridAanpassing(gewijzigd);
                DhKozijnSessieFactory.Huidig().Geschiedenis.EindActieGelukt();

                // Size changes are processed after the undo action has closed. The grid's new
                // width and height then become the frame size limits.
                Aanzicht.VerwerkMaatwijzigingen();

                Grid.MaatBeperkingen.KozijnBreedte = Grid.Breedte;
                Grid.MaatBeperkingen.KozijnHoogte = Grid.Hoogte;
            }
            else
                DhKozijnSessieFactory.Huidig().Geschiedenis.EindActieMislukt();
            return gewijzigd.Count > 0;
        }

        /// <summary>
        /// Builds a new grid from a CAD polygon with the given rows and columns; a null grid marks
        /// the action failed and returns false.
        /// </summary>
        public bool NieuwGridUitCAD(DhGeometrie.DhGePolygoon poly, int rijen, int kolommen)
        {
            DhKozijnSessie sessie = DhKozijnSessieFactory.Huidig();
            sessie.Geschiedenis.BeginActie("Zet gat uit CAD");
            List<FrameGridCell> gewijzigd = new List<FrameGridCell>();
            DhKozijnGrid grid = DhKozijnGrid.Nieuw(poly, rijen, kolommen);
            if (grid != null)
            {
                // Grid must be set before Buitenkant, because the Buitenkant setter puts the hole
                // into the current grid.
                Grid = grid;
                Buitenkant = poly.Copy() as DhGeometrie.DhGePolygoon;
                // The changed list is empty here, so only profiles are rescaled, not fills.
                VerwerkGridAanpassing(gewijzigd);
                sessie.Geschiedenis.EindActieGelukt();

                Aanzicht.VerwerkMaatwijzigingen();

                return true;
            }
            else
            {
                sessie.Geschiedenis.EindActieMislukt();
                return false;
            }
        }

        /// <summary>
        /// Cuts the grid out inside one undo action. Unlike Uitbreiden and Verkleinen, size changes
        /// are processed before the action closes.
        /// </summary>
        public bool Uitsnijden()
        {
            DhKozijnSessie sessie = DhKozijnSessieFactory.Huidig();
            sessie.Geschiedenis.BeginActie("Grid uitsnijden");
            List<FrameGridCell> gewijzigd = new List<FrameGridCell>();
            if (Grid.Uitsnijden(out gewijzigd))
            {
                this.VerwerkGridAanpassing(gewijzigd);

                Aanzicht.VerwerkMaatwijzigingen();

                sessie.Geschiedenis.EindActieGelukt();
                return true;
            }
            else
            {
                sessie.Geschiedenis.EindActieMislukt();
                return false;
            }
        }

        /// <summary>
        /// Shrinks the grid inside one undo action. The result is true when any cell changed.
        /// </summary>
        public bool Verkleinen(DhKozijnRichtingEnum richting, int aantal)
        {
            DhKozijnSessieFactory.Huidig().Geschiedenis.BeginActie(String.Format("Grid verkleinen naar {0} {1}x", richting.ToString(), aantal));
            List<FrameGridCell> gewijzigd = new List<FrameGridCell>();
            // The grid shrinks by aantal steps, the same count that appears in the undo text.
            if (Grid.Verkleinen(richting, aantal, out gewijzigd))
            {
                this.VerwerkGridAanpassing(gewijzigd);
                DhKozijnSessieFactory.Huidig().Geschiedenis.EindActieGelukt();

                Aanzicht.VerwerkMaatwijzigingen();
            }
            else
                DhKozijnSessieFactory.Huidig().Geschiedenis.EindActieMislukt();
            return gewijzigd.Count > 0;
        }

        /// <summary>
        /// Rescales every frame profile to a cell, then every fill in a changed cell to its cell's
        /// drawing face. Each profile needs at least one adjacent fill, since the first one gives
        /// its starting cell.
        /// </summary>
        public void VerwerkGridAanpassing(List<FrameGridCell> gewijzigd)
        {
            // Cells without a fill are candidates for outer profiles.
            List<FrameGridCell> lege = Grid.Vlakken.FindAll(c => c.GeefVulling() == null);

            foreach (DhKozijnProfielKaderPlaatsing profiel in Aanzicht.Profielen)
            {
                List<DhKozijnVullingPlaatsing> aangrenzend = profiel.Relatie.AangrenzendeVullingen;
                var vlak = aangrenzend[0].GeefGridvlak();
                // Profiles whose first cell is null, or whose segment is not found in it, are left
                // unscaled.
                if (vlak != null)
                {
                    var copy = vlak.OorspronkelijkeBuitenkant;
                    DhGeSegment oudSegment = zoekSegment(vlak, profiel.Segment);
                    if (oudSegment != null)
                    {
                        // An intermediate profile between two fills goes to the cell with the
                        // shorter matching segment. If the second cell has no match, the profile
                        // is skipped.
                        if (profiel.IsTussenPlaatsing && aangrenzend.Count > 1)
                        {
                            var vlak2 = aangrenzend[1].GeefGridvlak();
                            DhGeSegment oudSegment2 = zoekSegment(vlak2, profiel.Segment);
                            if (oudSegment2 == null)
                                continue;

                            if (oudSegment.Lengte() > oudSegment2.Lengte())
                                vlak = vlak2;
                        }
                        else
                        {
                            // Otherwise an empty cell wins when its matching segment length is
                            // closer to the profile's length than the first cell's. Example:
                            // profile 1000, first cell 800 (difference 200), empty cell 950
                            // (difference 50) gives the empty cell. The comparison stays against
                            // the first cell, so the last empty cell that qualifies wins.
                            foreach (FrameGridCell lv in lege)
                            {
                                DhGeSegment lvSegment = zoekSegment(lv, profiel.Segment);
                                if (lvSegment != null)
                                {
                                    double vLengte = Math.Abs(profiel.Segment.Lengte() - oudSegment.Lengte());
                                    if (Math.Abs(profiel.Segment.Lengte() - lvSegment.Lengte()) < vLengte)
                                    {
                                        vlak = lv;
                                    }
                                }
                            }
                        }

                        profiel.Verschaal(vlak);
                    }
                }
            }

            foreach (FrameGridCell vlak in gewijzigd)
            {
                var vul = vlak.GeefVulling();
                if (vul != null)
                    vul.Verschaal(vlak.TekenVlak);
            }
        }

        /// <summary>
        /// Rescales the fill of one cell, then all frame profiles, then that fill again after the
        /// profiles. Intermediate profiles need two adjacent fills whose cells both hold a matching
        /// segment, as no null checks are done here.
        /// </summary>
        public void VerwerkGridAanpassing(FrameGridCell vlak)
        {
            var vul = vlak.GeefVulling();
            if (vul != null)
                vul.Verschaal(vlak.TekenVlak);

            foreach (DhKozijnProfielKaderPlaatsing profiel in Aanzicht.Profielen)
            {
                List<DhKozijnVullingPlaatsing> aangrenzend = profiel.Relatie.AangrenzendeVullingen;
                var vlak2 = aangrenzend[0].GeefGridvlak();
                if (profiel.IsTussenPlaatsing)
                {
                    var copy = vlak2.OorspronkelijkeBuitenkant;
                    DhGeSegment oudSegment = zoekSegment(vlak2, profiel.Segment);
                    var vlak3 = aangrenzend[1].GeefGridvlak();
                    DhGeSegment oudSegment2 = zoekSegment(vlak3, profiel.Segment);

                    // The cell with the shorter matching segment is used, as in the list overload.
                    if (oudSegment.Lengte() > oudSegment2.Lengte())
                        vlak2 = vlak3;
                }
                profiel.Verschaal(vlak2);
            }

            if (vul != null)
                vul.Verschaal(vlak.TekenVlak);
        }

        /// <summary>
        /// Maps a segment of the cell's original outline to the segment at the same index in the
        /// current drawing outline. Example: a match at index 2 returns current segment 2. This
        /// depends on both outlines listing segments in the same order.
        /// </summary>
        public DhGeSegment zoekSegment(FrameGridCell nieuwVlak, DhGeSegment segment)
        {
            DhGeSegment nieuwSegment = null;

            DhGeometrie.DhGePolygoon copy = nieuwVlak.OorspronkelijkeBuitenkant;
            List<DhGeometrie.DhGeSegment> nieuweSegmenten = nieuwVlak.TekenVlak.Oppervlak.Buitenkant.Segmenten;

            DhGePunt pnt = segment.GeefTussenPunt();

            for (int i = 0; i < copy.Count; i++)
            {
                if (copy[i].EqualsKozijnen(segment))
                {
                    // An index past the end of the current outline gives null, as does no match at
                    // all.
                    if (i >= nieuweSegmenten.Count)
                        return null;
                    nieuwSegment = nieuweSegmenten[i];

                    // Both branches return the same segment, so the direction comparison does not
                    // change the result.
                    if (segment.GeefStartRichting().Genormaliseerd() == nieuwSegment.GeefStartRichting().Genormaliseerd())
                    {
                        return nieuwSegment;
                    }

                    nieuwSegment = nieuweSegmenten[i];
                    return nieuwSegment;
                }
            }

            return nieuwSegment;
        }


        /// <summary>
        /// Een complet XML record inlezen
        /// </summary>
        internal void XmlRead(XmlNode ParentNode)
        {
            // The version read decides below whether the "Gat" polygon is present.
            int versie = DhXml.XmlReadVersion(ParentNode, mKlasseVersie, mKlasseNaam);
            mBreedte = DhXml.XmlReadDouble(ParentNode, "Breedte", mKlasseNaam);
            mHoogte = DhXml.XmlReadDouble(ParentNode, "Hoogte", mKlasseNaam);

            Guid serieId = DhXml.XmlReadGuid(ParentNode, "SerieId", mKlasseNaam);

            var sessie = DhKozijnSessieFactory.Huidig();
            // The series is found by id in the session's list; an unknown id gives null, which the
            // Serie setter ignores.
            var serie = sessie.KozijnSeries.Find(c => c.Id == serieId);
            sessie.ActieveSerie = serie;

            // The session's active series and active segment are updated along with this segment.
            sessie.Kozijn.ActiefSegment.Serie = serie;
            this.Serie = serie;

            // Child order must match XmlWrite: the first child is the grid, the next one, if any,
            // the view.
            XmlNode node = ParentNode.FirstChild;
            Grid = new DhKozijnGrid(node);
            sessie.Kozijn.ActiefSegment.Grid = this.Grid;

            XmlNode node2 = node.NextSibling;

            if (node2 != null)
            {
                // The view goes through the Aanzicht setter, so loading records an undo action.
                Aanzicht = new FrameView(node2);
            }

            if (versie >= 2)
            {
                // Written straight to the field, so unlike the Buitenkant setter it is not passed
                // to the grid.
                mBuitenkant = FrameXml.XmlReadPolygoon(ParentNode, "Gat");
            }

            // Every loaded fill is then updated against the loaded grid.
            foreach (DhKozijnVullingPlaatsing vul in Aanzicht.Vullingen)
                vul.XmlUpdate(Grid);
        }

        /// <summary>
        /// Een complet XML record wegschrijven
        /// </summary>
        internal void XmlWrite(XmlNode ParentNode)
        {
            // Writes width, height, series name and id as attributes, then Grid and Aanzicht child
            // elements in the order XmlRead expects, then the hole polygon.
            XmlElement ClassNode = DhXml.XmlCreateElement(ParentNode, DhKozijnSegment.mKlasseNaam);

            DhXml.XmlWriteVersion(ClassNode, DhKozijnSegment.mKlasseVersie);
            DhXml.XmlWriteAttribute(ClassNode, "Breedte", this.mBreedte);
            DhXml.XmlWriteAttribute(ClassNode, "Hoogte", this.mHoogte);
            // Without a series, both series attributes are still written, so XmlRead always finds
            // SerieId.
            DhXml.XmlWriteAttribute(ClassNode, "Serie", this.mSerie != null ? this.mSerie.Naam : "");
            DhXml.XmlWriteAttribute(ClassNode, "SerieId", this.mSerie != null ? this.mSerie.Id : Guid.Empty);

            XmlElement ClassChildNode = DhXml.XmlCreateElement(ClassNode, "Grid");
            mGrid.XmlWrite(ClassChildNode);

            XmlElement ClassChildNode2 = DhXml.XmlCreateElement(ClassNode, "Aanzicht");
            mAanzicht.XmlWrite(ClassChildNode2);

            FrameXml.XmlWrite(ClassNode, this.mBuitenkant, "Gat");
        }
        #region Statische methodes

        /// <summary>
        /// Column and row counts come from the user settings; columns are passed as horizontal
        /// cells.
        /// </summary>
        public static DhKozijnSegment Default(double breedte, double hoogte)
        {
            var sessie = DhKozijnSessieFactory.Huidig();
            return new DhKozijnSegment(sessie.GebruikerInstellingen.Kolommen, sessie.GebruikerInstellingen.Rijen);
        }

        #endregion
    }
}
