/*
 * Keeps the state of one opened building-model project and the list of building-code checks that
 * apply to it, and passes the two between the controller and the project's stored settings.
 * ProjectModelOpenen loads a project by path, copies its model folder into the project models
 * location when needed, upgrades it when the building data version is newer, and then reconciles
 * the controller's active and inactive checks with the lists stored in the project. Most
 * properties forward to GebouwModelInfo and read as false or empty when no project is loaded.
 * Change notifications reach listeners through WijzigStatus and the public events. The remaining
 * methods pick the active CAD package and find the outdoor air or soil space that belongs to a
 * building part.
 */
using CYMELIA.Gebouwmodel.Controller;
using CYMELIA.RegelgevingDienst;
using LorsaLin;
using DhBerichtenService;
using DorviNo;
using DhGebouwModel;
using DhObject;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace CYMELIA.Gebouw
{
    public partial class DhGebouwController
    {
        #region private members
        /// <summary>
        /// Kept in a field and not set anywhere in this part of the class.
        /// </summary>
        private DhObject.DhInstantie mLaatstToegevoegdeInstantie; // De laatste instantie welke aan het project is toegevoegd.
        private DhGebouwModelInfo mGebouwModelInfo = null;
        /// <summary>
        /// Path passed to the last ProjectModelOpenen call that got a path, whether the load
        /// succeeded or not. It is also where the open dialog starts when the caller passes no
        /// path.
        /// </summary>
        private string mLaatsteGebouwModelInfo = string.Empty;
        /// <summary>
        /// Starts as an empty list. The ControleSessies setter can replace it with another list, or
        /// with null.
        /// </summary>
        private List<Guid> mControleSessies = new List<Guid>();
        private const string cNaamHdhBackupMap = "HDH Backup";
        private const string cNaamHdhProjectVorigeVersie = "vorige_versie";
        private const string cRelatieVluchtdeurRuimte = "vluchtdeur van ruimte";
        private const string cRelatieVluchtdeurSubBC = "vluchtdeur van subbc";
        private const string cRelatieVluchtdeurBeschermdSubBC = "vluchtdeur van beschermd subbc";
        /// <summary>
        /// ActiefPakketVeranderd checks the packages in this order and keeps the last one that is
        /// running, so the order decides which package wins when several run at once.
        /// </summary>
        private ePostAdres[] mOndersteundePakketten = new ePostAdres[] { 
            ePostAdres.Architect, 
            ePostAdres.Mercurius, 
            ePostAdres.HnsCadWerktekening, 
            ePostAdres.ArchiCad, 
            ePostAdres.VisioCAD };
        #endregion

        #region Public constructors
        /// <summary>
        /// Constructor.
        /// </summary>
        public DhGebouwController(Version BCBDataversie)
        {
            // The static flags below are shared by every controller, so constructing any new
            // controller resets them for all existing instances as well.
            AutomatischKoppelen = true;
            SuspendUpdate = false;
            SuspendSelection = false;
            MetingenControlerenActief = false;

            BouwbesluitType = BouwbesluitTypeEnum.Gebouw;
            // Both check lists start empty and get filled through ActiveerToets and
            // DeActiveerToets, or while a project is opened.
            ActieveBouwbesluitToetsen = new List<BouwbesluitTypeEnum>();
            NietActieveBouwbesluitToetsen = new List<BouwbesluitTypeEnum>();
            GemetenInstantieIds = new DhBasisGuidLijst();
            // No project is loaded yet, so these setters find GebouwModelInfo null and change
            // nothing. The getters keep returning false or empty until a project is opened.
            EPGToetsUitgebreid = false;
            EzieToetsActief = false;
            EPGVersieNummer = string.Empty;
            NEN1068VersieNummer = string.Empty;
            EPGBestaandBuitenmaten = false;
            this.RegelgevingDienst = RegelgevingFactory.GeefRegelgevingDienst();

            // Data versie ophalen
            string ModelVersie;
            DateTime DatumDataVersie;
            // The version and date come from DataExtractor, not from the constructor argument.
            // ProjectModelOpenen compares them with the project's stored version to decide on an
            // upgrade.
            this.BCBDataversie = DataExtractor.GeefDataVersie(out ModelVersie, out DatumDataVersie);
            BCBDatumDataversie = DatumDataVersie;

            // initialiseer verzameling verkeerde instanties
            mBouwbesluitFouteInstantiesIds = new Dictionary<BouwbesluitTypeEnum, DhBasisGuidLijst>();
            // Set to null here, and overwritten by the constructor that takes a UI factory,
            // because that constructor runs this one first.
            GebouwModelUIFactory = null;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public DhGebouwController(IDhGebouwModelUI GebouwModelUI, Version BCBDataversie) : this(BCBDataversie)
        {
            GebouwModelUIFactory = GebouwModelUI;
        }
        #endregion

        #region Public properties
        #region Private member properties
        /// <summary>
        /// Levert het geopend gebouwmodel.
        /// </summary>
        public DhGebouwModelInfo GebouwModelInfo
        {
            get { return mGebouwModelInfo; }
            set { mGebouwModelInfo = value; }
        }

        public bool BPTIntern { get; set; }

        /// <summary>
        /// Levert het geopend gebouwmodel.
        /// </summary>
        public DhGebouwModel.DhGebouwModel GebouwModel
        {
            get
            {
                // Returns null both when no project info exists and when the info holds no model.
                // Callers must check for null before using the model.
                if (GebouwModelInfo != null)
                {
                    return GebouwModelInfo.GebouwModel;
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Levert of zet de WijzigStatus van de GebouwModelInfo.
        /// </summary>
        public bool WijzigStatus
        {
            get
            {
                if (GebouwModelInfo != null)
                {
                    // Any status other than DhOnbepaald counts as changed.
                    return GebouwModelInfo.WijzigStatus != eWijzigStatus.DhOnbepaald;
                }
                else
                { return false; }
            }
            set
            {
                if (GebouwModelInfo != null)
                {
                    // Only a true value raises OnProjectVeranderd. Setting false resets the status
                    // quietly, and with no project loaded both values are ignored.
                    if (value)
                    {
                        GebouwModelInfo.WijzigStatus = eWijzigStatus.DhGewijzigd;
                        OnProjectVeranderd();
                    }
                    else
                    {
                        GebouwModelInfo.WijzigStatus = eWijzigStatus.DhOnbepaald;
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Levert het actieve CAD-pakket.
        /// </summary>
        public ePostAdres PlaatsingPakket { get; private set; }

        /// <summary>
        /// Levert het actieve bouwbesluittype
        /// </summary>
        public BouwbesluitTypeEnum BouwbesluitType
        {
            get
            {
                return mBouwbesluitType;
            }
            set
            {
                // The controller field always takes the new value. The project's current check is
                // only updated when the project already lists that check as active, so an inactive
                // type is never stored as the project's current check.
                mBouwbesluitType = value;
                if (this.GebouwModelInfo != null &&
                    this.GebouwModelInfo.ActieveBouwbesluitToetsen.Contains(value.ToString()))
                {
                    this.GebouwModelInfo.HuidigeActieveBouwbesluitToets = value.ToString();
                }
            }
        }

        public List<BouwbesluitTypeEnum> ActieveBouwbesluitToetsen
        {
            get;
            set;
        }
        /// <summary>
        /// Starts as Gebouw. The constructor sets it again through the property, which has no
        /// effect on a project at that point.
        /// </summary>
        BouwbesluitTypeEnum mBouwbesluitType = BouwbesluitTypeEnum.Gebouw;
        /// <summary>
        /// Maps each check type to the ids of instances linked to that type. The constructor
        /// creates it empty.
        /// </summary>
        Dictionary<BouwbesluitTypeEnum, DhBasisGuidLijst> mBouwbesluitFouteInstantiesIds;

        /// <summary>
        /// Levert of zet de controle sessies.
        /// </summary>
        public List<Guid> ControleSessies
        {
            get { return mControleSessies; }
            set { mControleSessies = value; }
        }

        public List<BouwbesluitTypeEnum> NietActieveBouwbesluitToetsen
        {
            get;
            set;
        }

        /// <summary>
        /// Maakt het mogelijk de uitgebreide toets aan of uit te zetten.
        /// </summary>
        public bool EPGToetsUitgebreid
        {
            get
            {
                if (GebouwModelInfo != null)
                {
                    // Reads and writes the project's own setting, so the value changes as soon as
                    // another project is loaded.
                    return GebouwModelInfo.EpgUitgebreid;
                }
                else
                {
                    return false;
                }
            }
            set
            {
                if (GebouwModelInfo != null)
                {
                    GebouwModelInfo.EpgUitgebreid = value;
                }
            }
        }

        /// <summary>
        /// Maakt het mogelijk de toets EZIE aan te zetten
        /// </summary>
        public bool EzieToetsActief
        {
            get
            {
                if (GebouwModelInfo != null)
                {
                    return GebouwModelInfo.EpgEzie;
                }
                else
                {
                    return false;
                }
            }
            set
            {
                if (GebouwModelInfo != null)
                {
                    GebouwModelInfo.EpgEzie = value;
                }
            }
        }

        public string EPGVersieNummer
        {
            // Unlike NEN1068VersieNummer, this is kept on the controller only. ProjectModelOpenen
            // copies it from the project's EpgVersie.
            get;
            set;
        }

        /// <summary>
        /// Levert of zet het versienummer van de NEN1068
        /// </summary>
        public string NEN1068VersieNummer
        {
            get
            {
                if (GebouwModelInfo != null)
                {
                    return GebouwModelInfo.NEN1068Versie;
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                if (GebouwModelInfo != null)
                {
                    GebouwModelInfo.NEN1068Versie = value;
                }
            }
        }

        public bool NTA8800Nieuwbouw
        {
            get;
            set;
        }

        public int NTA8800Versie
        {
            get;
            set;
        }

        public bool NTA8800Maatwerkadvies
        {
            get;
            set;
        }

        public bool EPGBestaandBuitenmaten
        {
            get;
            set;
        }

        public bool HeeftModelGeopend
        {
            get
            {
                // False when no project or no model is loaded, so callers can test this before
                // touching GebouwModel.
                if (GebouwModel != null)
                {
                    return GebouwModel.HeeftModelGeopend;
                }
                return false;
            }
        }

        private RegelgevingDienst.IRegelgevingDienst RegelgevingDienst
        {
            get;
            set;
        }
        #endregion

        #region Public static properties
        #region Static Members
        /// <summary>
        /// Geeft aan of GebouwModelDhCompnentToevoegenverwijderde updates opgeschort worden. Bij true wordt er niet bijgewerkt.
        /// </summary>
        public static bool SuspendUpdate { get; set; }

        /// <summary>
        /// Geeft aan of GebouwModelDhCompnentToevoegenverwijderde updates opgeschort worden. Bij true wordt er niet bijgewerkt.
        /// </summary>
        public static bool SuspendUpdateInstantieLijst { get; set; }

        /// <summary>
        /// Geeft aan of updates opgeschort worden. Bij true wordt er niet bijgewerkt.
        /// </summary>
        public static bool SuspendSelection { get; set; }

        /// <summary>
        /// Geeft aan of berekeningen uitgesteld worden.
        /// </summary>
        public static bool UitstellenBerekening { get; set; }

        /// <summary>
        /// Geeft aan dat er controle van de metingen moet komen.
        /// </summary>
        public static bool MetingenControlerenActief { get; set; }

        /// <summary>
        /// Geeft terug of zet de actieve ResultaatController.
        /// </summary>
        public ResultaatController ActieveResultaatController { get; set; }
        #endregion
        #endregion

        #region Private events
        public event ToonEigenschappenDelegate ToonEigenschappenVerzoek;
        public event InstantieVeranderdDelegate InstantieVeranderd;
        public event InstantieEigenschapVeranderdDelegate EigenschapVeranderd;
        public event InstantieToegevoegdDelegate InstantieToegevoegd;
        public event InstantieVerwijderenDelegate InstantieVerwijderen;
        public event ToonProjectDelegate ToonProject;
        public event SluitProjectDelegate SluitProject;
        public event ProjectVeranderdDelegate ProjectVeranderd;

        public static event InstantieKoppelingDelegate InstantieKoppelingAangebracht;

        public static event InstantieOntKoppelingDelegate InstantiesOntKoppeld;

        public event StartOpslaanGebouwmodelDelegate OpslaanGebouwModelInfoBegonnen;

        public event OpslaanGebouwmodelGereedDelegate OpslaanGebouwModelInfoVoltooid;

        public event StartOpenenGebouwmodelDelegate OpenenGebouwModelInfoBegonnen;

        public event OpenenGebouwmodelGereedDelegate OpenenGebouwModelInfoVoltooid;

        public event StartNieuwGebouwmodelDelegate NieuwGebouwModelInfoBegonnen;

        public event NieuwGebouwmodelGereedDelegate NieuwGebouwModelInfoVoltooid;

        public event VerversDelegate Ververs;

        public event VoerToetsUitDelegate VoerToetsUit;

        public event StartUpgradenGebouwmodelDelegate UpgradenGebouwModelInfoBegonnen;

        public event UpgradenGebouwmodelGereedDelegate UpgradenGebouwModelInfoVoltooid;

        public event InstantieSelecterenDelegate InstantieSelecteren;

        public event EventHandler ActiefCADPakketVeranderd;

        #endregion

        #region Public methods
        public void ActiveerToets(BouwbesluitTypeEnum toets)
        {
            bool isToegevoegd = false;
            // Adding is skipped when the check is already active, and the project list also gets
            // no duplicate. Example: activating Brand when the active list is {Gebouw} and the
            // inactive list is {Brand} leaves {Gebouw, Brand} active and nothing inactive.
            if (!this.ActieveBouwbesluitToetsen.Contains(toets))
            {
                this.ActieveBouwbesluitToetsen.Add(toets);
                isToegevoegd = true;
                if (this.GebouwModelInfo != null &&
                    !this.GebouwModelInfo.ActieveBouwbesluitToetsen.Contains(toets.ToString()))
                {
                    this.GebouwModelInfo.ActieveBouwbesluitToetsen.Add(toets.ToString());
                }
            }
            // Removing the check from the inactive list only happens when this call added it. If
            // it was already active and also in the inactive list, it stays in both.
            if (this.NietActieveBouwbesluitToetsen.Contains(toets) && isToegevoegd)
            {
                this.NietActieveBouwbesluitToetsen.Remove(toets);
            }
        }

        public void DeActiveerToets(BouwbesluitTypeEnum toets)
        {
            bool isVerwijderd = false;
            // Mirrors ActiveerToets. The check is moved to the inactive list only when it was
            // actually active. The project's string list is updated whenever a project is loaded.
            if (this.ActieveBouwbesluitToetsen.Contains(toets))
            {
                this.ActieveBouwbesluitToetsen.Remove(toets);
                isVerwijderd = true;
                if (this.GebouwModelInfo != null)
                {
                    this.GebouwModelInfo.ActieveBouwbesluitToetsen.Remove(toets.ToString());
                }
            }
            if (!this.NietActieveBouwbesluitToetsen.Contains(toets) && isVerwijderd)
            {
                this.NietActieveBouwbesluitToetsen.Add(toets);
            }
        }

        /// <summary>
        /// Registreert een event indien het actieve CADpakket wordt getoond.
        /// </summary>
        public void ActiefPakketVeranderd(object sender, EventArgs e)
        {
            // Architect is the fallback when none of the supported packages is running. The loop
            // does not break, so if both ArchiCad and VisioCAD are running, VisioCAD wins because
            // it comes later in the array.
            PlaatsingPakket = ePostAdres.Architect;
            foreach (ePostAdres ondersteundpakket in mOndersteundePakketten)
            {
                if (Utilities.IsAppActief(ondersteundpakket))
                {
                    PlaatsingPakket = ondersteundpakket;
                }
            }
        }

        /// <summary>
        /// Sends the event with a null sender. Setting PlaatsingPakket does not raise it;
        /// InvokeActiefPakketUpdate must be called for that.
        /// </summary>
        private void OnActiefPakketVeranderd()
        {
            if (ActiefCADPakketVeranderd != null)
            {
                ActiefCADPakketVeranderd(null, EventArgs.Empty);
            }
        }

        public void InvokeActiefPakketUpdate()
        {
            OnActiefPakketVeranderd();
        }

        /// <summary>
        /// Registreert een aangebrachte wijziging.
        /// </summary>
        /// <param name="resultaatController">resultaat controller waar de wijziging in is doorgevoerd</param>
        /// <param name="item"></param>
        public void InstantieEigenschapVeranderd(ResultaatController resultaatController, DhItem item)
        {
            // Nothing is marked or raised unless an opened model exists. The item is dereferenced
            // with no null check, so callers must pass a non-null item.
            if (GebouwModelInfo == null) { return; }

            if (GebouwModel == null) { return; }

            if (!GebouwModel.HeeftModelGeopend) { return; }

            Guid instantieId = Guid.Empty;
            // Both the parent's id and the grandparent's id are checked. When both are instances
            // in the model, EigenschapVeranderd fires twice for the same item.
            if (item.Ouder != null)
            {
                instantieId = item.Ouder.ObjectId;
                if (this.GebouwModel.BestaatInstantie(instantieId))
                {
                    WijzigStatus = true;
                    if (this.EigenschapVeranderd != null)
                    {
                        EigenschapVeranderd(resultaatController, item);
                    }
                }
            }
            if (item.Ouder != null && item.Ouder.Ouder != null)
            {
                instantieId = item.Ouder.Ouder.ObjectId;
                // When the grandparent id is found in Zoektocht.Model, the method returns before
                // the grandparent is marked as changed. A change already recorded for the parent
                // stays in place.
                if (Zoektocht.Model[instantieId] != null)
                {
                    // wizardregel gevonden, dus gewoon doen, eigenlijk is dit een uitzonderlijk geval en meer specifieke verwerking typisch voor bv kozijnen
                    // laat het model updates
                    return;
                }
                if (this.GebouwModel.BestaatInstantie(instantieId))
                {
                    WijzigStatus = true;
                    if (this.EigenschapVeranderd != null)
                    {
                        EigenschapVeranderd(resultaatController, item);
                    }
                }
            }
        }

        /// <summary>
        /// Opent een project als een project bestaat.
        /// </summary>
        /// <param name="projectpad">Locatie van het voorgaande model.</param> 
        /// <param name="isAchtergrond">Project is ingelezen vanuit het achtergrondmodel.</param>
        /// <returns>Succesvol</returns>
        public bool ProjectModelOpenen(string projectPad, bool isAchtergrond)
        {
            // Set before the path is checked, so it changes even when the user cancels the dialog
            // and nothing is opened.
            IsAchtergrondProject = isAchtergrond;
            bool isGeslaagd = false;

            // als er geen projectpad is opgegeven, geef dan de Dialogformulieren.
            if (string.IsNullOrEmpty(projectPad))
            { projectPad = ToonProjectOpenDialoog(mLaatsteGebouwModelInfo); }

            // An empty path after the dialog leaves the current project untouched and returns
            // false.
            if (!string.IsNullOrEmpty(projectPad))
            {
                // sluit het project als het al geopend is
                if (this.GebouwModelInfo == null)
                {
                    // The first open creates the project info. Later opens reuse the same object
                    // after closing it and restoring the checks, so listeners holding the old
                    // reference keep seeing the current project.
                    this.GebouwModelInfo = new DhGebouwModel.DhGebouwModelInfo(projectPad, Zoektocht.DBProjectID);
                }
                else
                {
                    this.GebouwModelInfo.Sluiten();
                    this.HerstelAlleBouwbesluitToetsen();
                    this.GebouwModelInfo.ProjectPad = projectPad;
                    this.GebouwModelInfo.BronMagazijnId = Zoektocht.DBProjectID;
                }

                this.GebouwModelInfo.LezenProjectInfo();
                // Strips the extension to form the current project name, so "C:\p\huis.hdh"
                // becomes "C:\p\huis". The path must contain a dot: LastIndexOf returns -1
                // otherwise, and Substring then throws.
                DhConfiguratie.HuidigProject = this.GebouwModelInfo.ProjectPad.Substring(0, this.GebouwModelInfo.ProjectPad.LastIndexOf('.'));

                bool eigenProject = false;
                // Treated as the project's own model only when the folder exists and holds the
                // model database. A project kept somewhere else is copied into the models path for
                // the project level, and the new location is written back to the project info.
                if (Directory.Exists(this.GebouwModelInfo.ProjectModelPad) && File.Exists(this.GebouwModelInfo.ProjectModelPad + Path.DirectorySeparatorChar + DhConfiguratie.ModelDatabaseNaam))
                {
                    string projectPadModel = DhConfiguratie.GeefModellenPad(DhConfiguratie.NivoType.Project);
                    if (projectPadModel != this.GebouwModelInfo.ProjectModelPad)
                    {
                        DhGebouwModelInfo.KopieerProjectMap(this.GebouwModelInfo.ProjectModelPad, projectPadModel, false);
                        this.GebouwModelInfo.ProjectModelPad = projectPadModel;
                        this.GebouwModelInfo.SchrijvenProjectInfo();
                    }
                    eigenProject = true;
                }

                //Upgrade project indien nodig
                if (eigenProject && this.BCBDataversie != null && this.BCBDataversie.Major < 999)
                {
                    if (BCBDataversie.Major > GebouwModelInfo.BCBDataVersieMajor || GebouwModelInfo.BCBDataVersieMajor == 0)
                    {
                        ProjectModelUpgraden();
                    }
                    else if (this.BCBDataversie.Major == GebouwModelInfo.BCBDataVersieMajor)
                    {
                        if (BCBDataversie.Minor > GebouwModelInfo.BCBDataVersieMinor)
                        {
                            ProjectModelUpgraden();
                        }
                        else if (BCBDataversie.Minor == GebouwModelInfo.BCBDataVersieMinor)
                        {
                            DateTime VorigeDatum = DataExtractor.GeefDatumDataversie(GebouwModelInfo.BCBDataVersieInfo);
                            if (this.BCBDatumDataversie > VorigeDatum)
                                ProjectModelUpgraden();
                        }
                    }
                }

                // inhoud model ophalen
                LorsaLin.DhResultaat rslt = GebouwModelInfoOpenen();       
                // A failed load shows its message, but the check reconciliation and the property
                // copies below still run. Only the return value reports the failure.
                if (!rslt.Resultaat)
                {
                    MessageBox.Show(rslt.Melding, "SyveNex Project", MessageBoxButtons.OK);
                }
                isGeslaagd = rslt.Resultaat;
                this.mLaatsteGebouwModelInfo = projectPad;
                
                // Weergeven Bouwbesluit, eerst de mogelijke toetsen.
                if (GebouwModelInfo.ActieveBouwbesluitToetsen.Count > 0)
                {
                    // Actievse toetsen toevoegen aan mogelijke toetsen, resp. heractiveren
                    foreach (BouwbesluitTypeEnum toetsType in this.ActieveBouwbesluitToetsen)
                    {
                        if (!GebouwModelInfo.ActieveBouwbesluitToetsen.Contains(toetsType.ToString()))
                        {
                            this.NietActieveBouwbesluitToetsen.Add(toetsType);
                        }
                    }

                    // Juiste lijst van actieve toetsen achterhalen
                    for (int index = GebouwModelInfo.ActieveBouwbesluitToetsen.Count - 1; index >= 0; index--)
                    {
                        string toetsString = GebouwModelInfo.ActieveBouwbesluitToetsen[index];
                        BouwbesluitTypeEnum bbTE = BouwbesluitTypeEnum.Gebouw;
                        if (Enum.TryParse(toetsString, true, out bbTE))
                        {
                            if (!this.ActieveBouwbesluitToetsen.Contains(bbTE))
                            {
                                GebouwModelInfo.ActieveBouwbesluitToetsen.Remove(toetsString);
                            }
                        }
                        else //type not found
                        {
                            GebouwModelInfo.ActieveBouwbesluitToetsen.Remove(toetsString);
                        }
                    }

                    // juiste huidige actieve toets zetten
                    BouwbesluitTypeEnum be = BouwbesluitTypeEnum.Gebouw;
                    // A stored current check that parses but is not active is reset to Gebouw.
                    if (Enum.TryParse(GebouwModelInfo.HuidigeActieveBouwbesluitToets, true, out be))
                    {
                        if (!this.ActieveBouwbesluitToetsen.Contains(be))
                        {
                            this.ActieveBouwbesluitToetsen.Remove(be);
                            GebouwModelInfo.HuidigeActieveBouwbesluitToets = BouwbesluitTypeEnum.Gebouw.ToString();
                        }
                    }
                    else // type not found
                    {
                        // When parsing fails, TryParse leaves be at the enum's default value, and
                        // that value is stored as the current check.
                        GebouwModelInfo.HuidigeActieveBouwbesluitToets = be.ToString();
                    }
                }
                else // oud project
                {
                    // alle mogelijke toetsen activeren
                    foreach (BouwbesluitTypeEnum toets in this.ActieveBouwbesluitToetsen)
                    {
                        GebouwModelInfo.ActieveBouwbesluitToetsen.Add(toets.ToString());
                    }
                }

                // Even overnemen van de project eigenschappen
                this.EPGToetsUitgebreid = GebouwModelInfo.EpgUitgebreid;
                this.EzieToetsActief = GebouwModelInfo.EpgEzie;
                this.EPGVersieNummer = GebouwModelInfo.EpgVersie;
                this.NEN1068VersieNummer = GebouwModelInfo.NEN1068Versie;
                // Projects stored with EPG 4.0.0 are moved to 4.1. When such a project is still on
                // NEN1068 2001/A4, the user is asked whether to switch to 2012/C1. Any other
                // NEN1068 version is kept as it is.
                if (GebouwModelInfo.EpgVersie == "4.0.0")
                {
                    // zet EPG-versie naar 4.1

                    this.EPGVersieNummer = "4.1";
                    if (GebouwModelInfo.NEN1068Versie == "2001/A4")
                    {
                        // vraag of het project doorgerekend moet worden volgens NEN1068:2012
                        if (MessageBox.Show("Wilt u dit project vanaf nu doorrekenen volgens NEN1068:2012/C1?", "Versie NEN1068", MessageBoxButtons.YesNo) == DialogResult.Yes)
                        {
                            this.NEN1068VersieNummer = "2012/C1";
                        }
                        else
                        {
                            this.NEN1068VersieNummer = GebouwModelInfo.NEN1068Versie;
                        }
                    }
                    // Sets the status directly on the info rather than through WijzigStatus, so
                    // the project is marked dirty without raising OnProjectVeranderd while it is
                    // being opened.
                    GebouwModelInfo.WijzigStatus = eWijzigStatus.DhGewijzigd; // zodat het project resav'd wordt bij sluiten of opslaan
                }
                this.EPGBestaandBuitenmaten = GebouwModelInfo.Buitenmaten;
                this.NTA8800Nieuwbouw = GebouwModelInfo.NTA8800Nieuwbouw;
                this.NTA8800Versie = GebouwModelInfo.NTA8800Versie;
                this.NTA8800Maatwerkadvies = GebouwModelInfo.NTA8800Maatwerkadvies;
            }
            return isGeslaagd;
        }

        /// <summary>
        /// Controleert of er instanties in het project aanwezig zijn
        /// </summary>
        /// <returns>True als er instanties aanwezig zijn</returns>
        public bool HeeftModelInstanties()
        {
            // Returns false instead of throwing when no model is open. Otherwise it checks whether
            // the model holds any instance of any kind.
            if (!this.HeeftModelGeopend) return false;

            bool hasProjectItems = false;
            if (this.GebouwModel.GeefAlleInstanties().Count > 0)
            {
                hasProjectItems = true;
            }
            return hasProjectItems;
        }

        /// <summary>
        /// Zoeken van de Ruimte wat de buitenruimte is van de omgeving
        /// </summary>
        /// <returns>GUID vna de ruimte</returns>
        public Guid GeefBuitenRuimteVanOmgeving()
        {
            Guid ruimteId = Guid.Empty;
            // Needs an opened model, because GebouwModel is dereferenced with no null check. Only
            // instances whose type is allowed as a part of "gebouw" are searched, and the first
            // one the rules service calls an environment is used.
            DhBasisGuidLijst toegestaneInstanties = this.RegelgevingDienst.GeefDeelObjectIds("gebouw");

            // zoek omgeving
            DhBasisGuidLijst instantielijst = this.GebouwModel.GeefAlleInstanties(toegestaneInstanties);
            Guid omgevingId = Guid.Empty;
            for (int i = 0; i < instantielijst.Count; i++)
            {
                // vind alleen eerste omgeving
                if (this.RegelgevingDienst.IsOmgeving(this.GebouwModel, instantielijst[i]))
                {
                    omgevingId = instantielijst[i];
                    break;
                }
            }
            // zoek ruimte wat de buitenruimte is
            if (omgevingId != Guid.Empty)
            {
                DhBasisGuidLijst ruimteIds = this.GebouwModel.GeefRuimtegroepRuimtes(omgevingId);
                // Returns the first space in that environment whose part name is exactly "lucht".
                // The match is case-sensitive. The method returns Guid.Empty when there is no
                // environment or no such space.
                foreach (Guid ruimteItem in ruimteIds)
                {
                    string deelobjectenGuids;
                    string deelObjectNaam;
                    string magazijnHoortbijNaam;
                    string huidigeMagazijnNaam;
                    this.GebouwModel.GeefRuimteDeelObjecten(ruimteItem, out deelobjectenGuids, out deelObjectNaam, out magazijnHoortbijNaam, out huidigeMagazijnNaam);
                    if (deelObjectNaam == "lucht")
                    {
                        ruimteId = ruimteItem;
                        break;
                    }
                }
            }
            return ruimteId;
        }

        /// <summary>
        /// Zoeken van de Ruimte wat de buitenruimte is van de omgeving
        /// </summary>
        /// <returns>GUID vna de ruimte</returns>
        public Guid GeefBuitenRuimteVanOmgeving(Guid bouwdeelId)
        {
            Guid ruimteId = Guid.Empty;

            // Any id that is not a Bouwdeel returns Guid.Empty at once, before the model's part
            // data is read.
            if (this.GebouwModel.GeefInstantieType(bouwdeelId) != DhDbKlasseEnum.Bouwdeel)
            {
                return ruimteId;
            }

            string deelobjectenGuids;
            string deelobjectenBouwdeelNaam;
            string deelobjectenPotnaam;
            string deelobjectenMateriaalnaam;
            string deelobjectenTypenaam;
            this.GebouwModel.GeefBouwdeelDeelObjecten(bouwdeelId, out deelobjectenGuids, out deelobjectenBouwdeelNaam, out deelobjectenPotnaam, out deelobjectenMateriaalnaam, out deelobjectenTypenaam);

            string buitenruimteNaam = string.Empty;
            // The outer-wall, roof and frame tests run first, so a part that matches both groups
            // looks for "lucht". Ground floors and the basement wall or floor names look for
            // "bodem". The name test ignores case because of ToLower, so "KelderWand" also
            // matches.
            if (this.RegelgevingDienst.IsBuitenwand(this.GebouwModel, bouwdeelId) || this.RegelgevingDienst.IsDak(this.GebouwModel, bouwdeelId) || GebouwModelDataExtractor.IsKozijn(this.GebouwModel, bouwdeelId))
            {
                buitenruimteNaam = "lucht";
            }
            else if (this.RegelgevingDienst.IsBeganeGrondvloer(this.GebouwModel, bouwdeelId) || deelobjectenBouwdeelNaam.ToLower() == "kelderwand" || deelobjectenBouwdeelNaam.ToLower() == "keldervloer")
            {
                buitenruimteNaam = "bodem";
            }

            // Any other building part, such as an inner wall, has no outdoor space and returns
            // Guid.Empty.
            if (string.IsNullOrEmpty(buitenruimteNaam))
            {
                return ruimteId;
            }

            // From here the search matches the overload without arguments, but it looks for the
            // chosen name instead of always "lucht". It reuses deelobjectenGuids as an output
            // holder, which overwrites the bouwdeel's part ids read above.
            DhBasisGuidLijst toegestaneInstanties = this.RegelgevingDienst.GeefDeelObjectIds("gebouw");

            // zoek omgeving
            DhBasisGuidLijst instantielijst = this.GebouwModel.GeefAlleInstanties(toegestaneInstanties);
            Guid omgevingId = Guid.Empty;
            for (int i = 0; i < instantielijst.Count; i++)
            {
                // vind alleen eerste omgeving
                if (this.RegelgevingDienst.IsOmgeving(this.GebouwModel, instantielijst[i]))
                {
                    omgevingId = instantielijst[i];
                    break;
                }
            }
            // zoek ruimte wat de buitenruimte is
            if (omgevingId != Guid.Empty)
            {
                DhBasisGuidLijst ruimteIds = this.GebouwModel.GeefRuimtegroepRuimtes(omgevingId);
                string deelObjectNaam;
                string magazijnHoortbijNaam;
                string huidigeMagazijnNaam;
                foreach (Guid ruimteItem in ruimteIds)
                {
                    this.GebouwModel.GeefRuimteDeelObjecten(ruimteItem, out deelobjectenGuids, out deelObjectNaam, out magazijnHoortbijNaam, out huidigeMagazijnNaam);
                    if (deelObjectNaam == buitenruimteNaam)
                    {
                        ruimteId = ruimteItem;
                        break;
                    }
                }
            }
            return ruimteId;
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Levert of zet de gemeten instantie
        /// </summary>
        public DhBasisGuidLijst GemetenInstantieIds { get; set; }

        /// <summary>
        /// Set on every ProjectModelOpenen call, including calls that end without opening a
        /// project.
        /// </summary>
        public bool IsAchtergrondProject
        {
            get;
            private set;
        }

        /// <summary>
        /// Levert het pad van het laatst geopende project.
        /// </summary>
        public string LaatsteGebouwModelInfo
        {
            // Read-only from outside. Only ProjectModelOpenen updates it.
            get { return mLaatsteGebouwModelInfo; }
        }

        /// <summary>
        /// Levert of zet het Beter Bouwen data versie
        /// </summary>
        private Version BCBDataversie { get; set; }

        /// <summary>
        /// Levert of zet het Beter Bouwen datum data versie
        /// </summary>
        private DateTime BCBDatumDataversie { get; set; }

        /// <summary>
        /// Levert GebouwModelUI factory class
        /// </summary>
        private IDhGebouwModelUI GebouwModelUIFactory { get; set; }
        #endregion
    }
}
