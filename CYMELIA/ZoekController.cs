/*
 * ZoekController wraps one Zoektocht search at a time and passes every change to it through one
 * path. By default, DO selections are trimmed by popularity limits and checked against earlier
 * selections before they go to mZoektocht, and SelectieBegonnen, UpdateBegin, Update, UpdateEind
 * and SelectieVoltooid are then raised in that order. Static tables built once by Initieer hold
 * the BOT ordering and the display format strings; every constructor filters BOTInfo.BOTDOTDOBoom
 * through NaarVolgordeIndex, which throws until Initieer has run. Three Sorteer overloads use
 * those format strings to order EBOs by criteria such as distance to source, status popularity,
 * "vrij tekenen" text, matches with selected DOs and name. Several methods check or rebuild
 * instances by running short-lived Zoektocht searches with the opbouw BO limit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dh = DhDbData.DhDbZoekApi;
using DhData = DhDbData.MemoryDb;
using System.Collections;
using System.Runtime.InteropServices;

namespace CYMELIA
    {
    /// <summary>
    /// Instance state is the current search in mZoektocht plus popularity limits, flags and one EBO
    /// selection; the static tables built by Initieer are shared by all instances. Replacing
    /// mZoektocht through the CYLEBEXZoekbaar setter, the Zoektocht setter or ZoekOpOpbouw swaps
    /// the whole search, including its undo and redo lists, so earlier selections do not carry
    /// over.
    /// </summary>
    public class ZoekController
        {
        #region Externe .dll-verbindingen

        /// <summary>
        /// Shell comparison used by the CompareNatural overloads: runs of digits are compared by
        /// numeric value, so "type 2" sorts before "type 10", whereas string.Compare puts "type 10"
        /// first. Loading shlwapi.dll ties these comparisons to Windows.
        /// </summary>
        [DllImport("shlwapi.dll", CharSet = CharSet.Unicode, ExactSpelling = true)]
        private static extern int StrCmpLogicalW(string psz1, string psz2);

        #endregion

        #region Delegates

        public delegate void SelecteerDOGevraagdDelegate(DOInfo SelectieDO, bool SelectieNegatief);
        public delegate void SelecteerDONaamGevraagdDelegate(string do1Naam);
        public delegate void SelecteerEigGevraagdDelegate(EigInfo SelectieEig, LorsaLin.DhBereikRegel Bereikcriterium, int Index, bool UndoRedo);
        public delegate void SelecteerEigListGevraagdDelegate(List<EigInfo> SelectieEig, LorsaLin.DhBereikRegel Bereikcriterium, int Index, bool UndoRedo);
        /// <summary>
        /// Level carries cTopLevel (0) after selections, undo, redo, SelecteerOpbouw, ResumeUpdate
        /// and a replaced Zoektocht. It carries the literal 1 after the BedrLijst, BOTLijst,
        /// IsAbstractGewenst and InformatieVlaggen setters.
        /// </summary>
        public delegate void UpdateEventHandler(object sender, int Level);
        public delegate void WijzigingEigenschapSelectieGevraagdDelegate(EigSel EigSel, int IndexUndoRedo, bool UndoRedo);

        #endregion

        #region Publieke eigenschappen

        /// <summary>
        /// Static, so one setting applies to every controller. When true, the three EBO Sorteer
        /// overloads place an entry whose DOT format text contains "vrij tekenen" after one whose
        /// text does not, but only when neither entry carries status popularity 88, 89 or 90.
        /// </summary>
        public static bool VrijTekenenEBOsOnderaanSorteren { get; set; }

        /// <summary>
        /// Read only by the opbouw constructor, which copies it into CYLEBEXZoekbaar before
        /// ZoekOpOpbouw runs. An opbouw controller built while this is true therefore uses 100 as
        /// both its DO and its BO limit.
        /// </summary>
        public static bool AllePopulariteitenBijOpbouwZoeken { get; set; }

        /// <summary>
        /// In SelecteerDOs these limits act as upper bounds: a DO is dropped when its Populariteit
        /// is above the limit, so with the standard DO limit of 97 a DO at 98 goes and one at 97
        /// stays. The constructors, the CYLEBEXZoekbaar setter and ZoekOpOpbouw set both fields;
        /// MaxPop always returns cMaxPop.
        /// </summary>
        public int DOMinPop { get { return mDOMinPop; } }  //De minimum populariteit bij een do zoekopdracht
        public int BOMinPop { get { return mBOMinPop; } }  //De minimum populariteit bij een bo zoekopdracht
        public int MaxPop { get { return cMaxPop; } }  //De populariteit bepaalt de zichtbaarheid tabv Standaardbibliotheek

        /// <summary>
        /// The Zoektocht property has no getter, so Zoektocht.Model and Zoektocht.ProjectMagazijn
        /// bind to members of the Zoektocht type itself. They do not follow mZoektocht when the
        /// search is replaced.
        /// </summary>
        public DhObject.DhModel Model { get { return Zoektocht.Model; } }

        public DhGebouwModel.DhInstantiesModel ProjectMagazijn { get { return Zoektocht.ProjectMagazijn; } }

        /// <summary>
        /// Read-only views of the lists in mZoektocht. The number of UndoLijst entries decides
        /// IsSingulier, which in turn picks the DO filter in SelecteerDOs and the NL-SfB flag in
        /// GeefTermen.
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyCollection<ISel> UndoLijst { get { return mZoektocht.UndoLijst; } }

        public System.Collections.ObjectModel.ReadOnlyCollection<ISel> RedoLijst { get { return mZoektocht.RedoLijst; } }

        /// <summary>
        /// Order matters: the current EBO selection is saved, the new list is stored,
        /// BedrLijstVeranderd and a level-1 update are raised, and only then is the saved selection
        /// checked with IsEBOSelectieGeldig, which filters active EBOs by the new BedrLijst. The
        /// field is not cleared in between, so reassigning an unchanged selection raises no event,
        /// and a selection that is no longer valid stays set.
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyCollection<BedrInfo> BedrLijst { get { return mZoektocht.BedrLijst; } set { mZoektocht.BedrLijst = value; EBOVerzInfo.EBOInfo vooraf = null; if (EBOSelectie != null) { vooraf = EBOSelectie; } OnBedrLijstVeranderd(); InvokeUpdate(1); if (vooraf != null) { if (IsEBOSelectieGeldig(vooraf)) { EBOSelectie = vooraf; } } } }  

        /// <summary>
        /// No equality check is made, so every assignment raises BOTLijstVeranderd and a level-1
        /// update, even for an identical list. HerstellenAlleBOTS, Nieuw and the second step of the
        /// SelectieVoltooid handler compare before assigning.
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyCollection<BOTInfo> BOTLijst { get { return mZoektocht.BOTLijst; } set { mZoektocht.BOTLijst = value; OnBOTLijstVeranderd(); InvokeUpdate(1); } }

        /// <summary>
        /// A request for a negative selection holds only if mZoektocht permits one at the moment of
        /// setting; otherwise the flag falls back to false. Later changes to the search do not
        /// re-check a stored true.
        /// </summary>
        public bool IsSelectieNegatief
            {
            get { return mIsSelectieNegatief; }
            set
                {
                mIsSelectieNegatief = value;
                if (mIsSelectieNegatief)
                    {
                    if (!mZoektocht.IsNegatieveSelectieToegestaan())
                        {
                        mIsSelectieNegatief = false;
                        }
                    }
                }
            }

        /// <summary>
        /// Unlike the BedrLijst setter, this one sets EBOSelectie to null after the update and then
        /// restores the saved selection only when IsEBOSelectieGeldig still finds it. The selection
        /// therefore passes through null, and one that is no longer valid ends up cleared.
        /// </summary>
        public bool? IsAbstractGewenst { get { return mZoektocht.IsAbstractGewenst; } set { mZoektocht.IsAbstractGewenst = value; EBOVerzInfo.EBOInfo vooraf = null; if (EBOSelectie != null) { vooraf = EBOSelectie; } InvokeUpdate(1); if (vooraf != null) { EBOSelectie = null; if (IsEBOSelectieGeldig(vooraf)) { EBOSelectie = vooraf; } } } }

        /// <summary>
        /// Forwards the flags and raises a level-1 update; the EBO selection is not re-checked
        /// here.
        /// </summary>
        public DhData.DhDbBedrijfVlaggenEnum InformatieVlaggen { get { return mZoektocht.InformatieVlaggen; } set { mZoektocht.InformatieVlaggen = value; InvokeUpdate(1); } }

        /// <summary>
        /// A new value is stored and EBOSelectieVeranderd is raised when the current selection is
        /// null or not Equals to it. Assigning an equal selection is silent, while assigning null
        /// over null still raises the event.
        /// </summary>
        public EBOVerzInfo.EBOInfo EBOSelectie
            {
            get
                {
                return mEBOSelectie;
                }
            set
                {
                if (this.mEBOSelectie == null || !this.mEBOSelectie.Equals(value))
                    {
                    this.mEBOSelectie = value;
                    this.OnEBOSelectieVeranderd();
                    }
                }
            }

        public bool IsOpbouwZoekController { get { return mZoektocht.IsOpbouwZoektocht; } }

        public bool IsStandaardZoekController { get { return mZoektocht.IsStandaardZoektocht; } }

        /// <summary>
        /// A null value is ignored. Otherwise the given search replaces mZoektocht together with
        /// its undo and redo lists, and a top-level update follows, which SuspendUpdate can hold
        /// back. Popularity limits and the CYLEBEX flag stay as they were.
        /// </summary>
        public Zoektocht Zoektocht  //Alleen bedoeld om door de webservice gebruikt te worden voor het opslaan van de zoekopdracht er gedherstelt bij een undo
            {
            set
                {
                if (value != null)
                    {
                    mZoektocht = value;
                    this.InvokeUpdate();
                    }
                }
            }
        /// <summary>
        /// Read from the current search, so this and OpbouwDOID change whenever ZoekOpOpbouw or the
        /// CYLEBEXZoekbaar setter replaces it.
        /// </summary>
        public Guid OpbouwItemID
            {
            get
                {
                return mZoektocht.OpbouwItemID;
                }
            }
        public Guid OpbouwDOID
            {
            get
                {
                return mZoektocht.OpbouwDOID;
                }
            }
        /// <summary>
        /// Chooses which DOT format string GeefDOTsFormatString returns; when true, it returns the
        /// variant with the merkserie DOT first. This changes the text that Compare(EBOVerzInfo,
        /// EBOVerzInfo) and the "vrij tekenen" checks in Sorteer work on. The main constructor and
        /// ZoekOpOpbouw reset it to false.
        /// </summary>
        public bool DotMerkserieVooraanTonen { get; set; }

        public bool CYLEBEXZoekbaar
            {
            get
                {
                return mIsCYLEBEXZoekbaar;
                }
            // Setting this always discards the current search: the session is closed and a fresh
            // standard Zoektocht is built. That clears all selections, and CYLEBEX mode also turns off
            // skipping of archive BOs.
            set
                {
                mIsCYLEBEXZoekbaar = value;
                if (mZoektocht != null)
                    {
                    mZoektocht.SluitSessie();
                    mZoektocht = null;
                    }
                // Both skip flags are the inverse of the CYLEBEX flag. The BOT list is then
                // limited to the BOTs indexed by Initieer, as in the constructors.
                mZoektocht = new Zoektocht(!mIsCYLEBEXZoekbaar, !mIsCYLEBEXZoekbaar);
                List<BOTInfo> teGebruikenBOTInfos = new List<BOTInfo>(BOTInfo.BOTDOTDOBoom);
                teGebruikenBOTInfos.RemoveAll(PredBOT => NaarVolgordeIndex(PredBOT) < 0);
                mZoektocht.BOTLijst = new System.Collections.ObjectModel.ReadOnlyCollection<BOTInfo>(teGebruikenBOTInfos);
                // Outside CYLEBEX mode the standard limits apply, 97 for DOs and 89 for BOs, also
                // on a controller that was built for opbouw; only ZoekOpOpbouw sets the opbouw BO
                // limit of 92.
                mDOMinPop = mIsCYLEBEXZoekbaar ? cMaxPop : ZoekController.cDOMinPopStandaard;
                mBOMinPop = mIsCYLEBEXZoekbaar ? cMaxPop : cBOMinPopStandaard;
                }
            }

        public bool ResultaatGewijzigd
            {
            get
                {
                return mZoektocht.ResultaatGewijzigd;
                }
            set
                {
                mZoektocht.ResultaatGewijzigd = value;
                }
            }

        /// <summary>
        /// When true and the search is singular, SelecteerDOs raises its DO limit to cMaxPop (100),
        /// the same as for opbouw controllers. The main constructor and ZoekOpOpbouw reset it to
        /// false.
        /// </summary>
        public bool IsWUIDZoeken { get; set; }

        #endregion

        #region Publieke gebeurtenissen

        /// <summary>
        /// SelectieBegonnen and SelectieVoltooid bracket the selections, undo and redo steps that
        /// reach mZoektocht through the public methods. The main constructor subscribes the class's
        /// own handlers first, so they run before handlers that callers add later.
        /// </summary>
        public event EventHandler EBOSelectieVeranderd;
        public event EventHandler BedrLijstVeranderd;
        public event EventHandler BOTLijstVeranderd;
        public event EventHandler SelectieBegonnen;
        public event EventHandler SelectieVoltooid;
        /// <summary>
        /// InvokeUpdate raises these in the order UpdateBegin, Update, UpdateEind, and each one is
        /// skipped while mIsUpdateSuspended is above zero. SelecteerOpbouw raises Update alone.
        /// </summary>
        public event UpdateEventHandler UpdateBegin;
        public event UpdateEventHandler Update;
        public event UpdateEventHandler UpdateEind;

        #endregion

        #region Constanten

        /// <summary>
        /// DO and BO limits per mode: standard 97 and 89, opbouw 97 and 92. In CYLEBEX mode cMaxPop
        /// (100) replaces both, and it is also passed as MaxPop in the DO queries.
        /// </summary>
        internal const int cDOMinPopStandaard = 97;
        internal const int cBOMinPopStandaard = 89;

        internal const int cDOMinPopOpbouw = 97;
        private const int cBOMinPopOpbouw = 92;

        internal const int cMaxPop = 100;

        /// <summary>
        /// Status popularity values. GeefPopulariteitOmschrijving maps each of the four to its
        /// message. The EBO Sorteer overloads treat only 88, 89 and 90 as the status group that
        /// sorts below other entries, ordered by ascending value.
        /// </summary>
        public const int cPopToetsingModule = 10;
        public const int cPopUitProductie = 88;
        public const int cPopGeenCouranteData = 89;
        public const int cPopArchief = 90;

        public const string cPopUitProductieMelding = "Uit productie";
        public const string cPopGeenCouranteDataMelding = "Niet-courante data";
        public const string cPopArchiefMelding = "Archief";
        public const string cPopToetsingModuleMelding = "Alleen voor EPG";

        /// <summary>
        /// Level values for the update events. cTopLevel is passed by name, while the list and flag
        /// setters pass the literal 1, which equals cMidLevel.
        /// </summary>
        public const int cTopLevel = 0;
        public const int cMidLevel = 1;
        public const int cLowLevel = 2;

        /// <summary>
        /// Compared as text with EBOInfo.BOID.ToString() in PreSelectieOpbouwZoeken.
        /// Guid.ToString() gives the lowercase hyphenated form that this constant is written in, so
        /// the text comparison matches the Guid.
        /// </summary>
        private const string cHetGeenBOID = "e887f4a0-bdfa-4f41-ace5-d487d372ff8b";

        private const int cAantalWhiteSpacesInEBOAfbeelding = 3;

        /// <summary>
        /// Kept in lowercase because the Sorteer overloads lower-case the formatted EBO text before
        /// Contains, which makes the match case-insensitive.
        /// </summary>
        private const string cVrijTekenenDoNaam = "vrij tekenen";

        #endregion

        #region Private declaraties

        //Static
        private static Hashtable mVolgordeIndexBijBOT;
        /// <summary>
        /// mVolgordeIndexBijBOT maps a BOTInfo to the position of its KlasseEnum name in the list
        /// given to Initieer; this table maps a DOTInfo to its VolgNrInBOT. A BOT left out of that
        /// list gets no entry, so NaarVolgordeIndex returns -1 for it and every constructor and
        /// reset drops it. The Hashtable indexer returns null for a missing key, which is why the
        /// lookups test "is int".
        /// </summary>
        private static Hashtable mVolgordeIndexBijDOT;
        /// <summary>
        /// Three format strings per BOT: the DOTs in VolgNrInBOT order, the same order with the
        /// merkserie DOT first, and the EBO variant, which adds one trailing placeholder when the
        /// BOT has kenmerk DOTs.
        /// </summary>
        private static Hashtable mDOTsFormatStringBijBOT;
        private static Hashtable mDOTsFormatStringMerkSerieBijBOT;
        private static Hashtable mEBOFormatStringBijBOT;
        private static TermenTabel mTrmTbl;
        /// <summary>
        /// Guards only against a second Initieer. Sluit clears it without dropping the tables, so
        /// they stay readable and the next Initieer rebuilds them.
        /// </summary>
        private static bool mIsGeinitialiseerd;
        /// <summary>
        /// Maps a BOT ID to whether any of its non-kenmerk DOTs has deelobject type EnkveldingLeaf.
        /// Initieer fills it for every BOT in BOTDOTDOBoom, and HeeftBotMerkserieDOT reads it.
        /// </summary>
        private static Dictionary<Guid, bool> mMerkserieDotAanwezigBijBOTs;

        //Per instantie
        private bool mBusy;
        private int mDOMinPop;
        private int mBOMinPop;
        private bool mIsSelectieNegatief;
        private EBOVerzInfo.EBOInfo mEBOSelectie;
        /// <summary>
        /// A nesting counter rather than a flag: each SuspendUpdate adds one, each ResumeUpdate
        /// removes one, and update events fire only at zero.
        /// </summary>
        private int mIsUpdateSuspended;
        /// <summary>
        /// The SelectieBegonnen handler sets this when the undo list is empty at the start of a
        /// selection; the SelectieVoltooid handler reads it and resets it.
        /// </summary>
        private bool mIsSelectieVanuitSingulier;
        private bool mIsCYLEBEXZoekbaar;
        private Zoektocht mZoektocht;

        #endregion

        #region Constructors

        /// <summary>
        /// Passes false for SkipArchiefBosZichtbaar and true for SkipArchiefBosOnzichtbaar.
        /// </summary>
        public ZoekController() : this(false, true)
            {
            }

        /// <summary>
        /// The single flag feeds SkipArchiefBosZichtbaar; SkipArchiefBosOnzichtbaar stays true.
        /// </summary>
        public ZoekController(bool skipArchiefBos) : this(skipArchiefBos, true)
            {
            }

        public ZoekController(bool SkipArchiefBosZichtbaar, bool SkipArchiefBosOnzichtbaar)
            {
            // mIsCYLEBEXZoekbaar still has its default false here, so a new controller always
            // starts with the standard limits 97 and 89. CYLEBEX mode comes only from setting
            // CYLEBEXZoekbaar later.
            mDOMinPop = mIsCYLEBEXZoekbaar ? cMaxPop : cDOMinPopStandaard;
            mBOMinPop = mIsCYLEBEXZoekbaar ? cMaxPop : cBOMinPopStandaard;
            mZoektocht = new Zoektocht(SkipArchiefBosZichtbaar, SkipArchiefBosOnzichtbaar);
            List<BOTInfo> teGebruikenBOTInfos = new List<BOTInfo>(BOTInfo.BOTDOTDOBoom);
            // Keeps only BOTs with a non-negative order index, that is, those whose KlasseEnum
            // name was in the list given to Initieer. NaarVolgordeIndex throws CYMELIAException
            // while the order table is missing, so a controller cannot be built before Initieer.
            teGebruikenBOTInfos.RemoveAll(PredBOT => NaarVolgordeIndex(PredBOT) < 0);
            mZoektocht.BOTLijst = new System.Collections.ObjectModel.ReadOnlyCollection<BOTInfo>(teGebruikenBOTInfos);
            // These handlers narrow or widen BOTLijst after every bracketed selection, undo and
            // redo; their rules are described at the handlers.
            this.SelectieBegonnen += ZoekController_SelectieBegonnen;
            this.SelectieVoltooid += ZoekController_SelectieVoltooid;
            this.AutomatischSelecterenForceren = false;
            this.DotMerkserieVooraanTonen = false;
            this.IsWUIDZoeken = false;
            }

        /// <summary>
        /// Chains with SkipArchiefBosOnzichtbaar set to true; SkipArchiefBOs defaults to false.
        /// </summary>
        public ZoekController(Guid OpbouwDOID, Guid OpbouwItmID, List<DOSel> PreSelectieDOs, bool SkipArchiefBOs = false) : this(OpbouwDOID, OpbouwItmID, PreSelectieDOs, SkipArchiefBOs, true)
            {
            }

        /// <summary>
        /// The CYLEBEXZoekbaar setter builds a standard Zoektocht, which ZoekOpOpbouw then replaces.
        /// CYLEBEXZoekbaar must be set first because ZoekOpOpbouw reads mIsCYLEBEXZoekbaar for its
        /// popularity limits. This constructor does not attach the SelectieBegonnen and
        /// SelectieVoltooid handlers.
        /// </summary>
        public ZoekController(Guid OpbouwDOID, Guid OpbouwItmID, List<DOSel> PreSelectieDOs, bool SkipArchiefBosZichtbaar, bool SkipArchiefBosOnzichtbaar)
            {
            this.CYLEBEXZoekbaar = AllePopulariteitenBijOpbouwZoeken;
            this.ZoekOpOpbouw(OpbouwDOID, OpbouwItmID, PreSelectieDOs, SkipArchiefBosZichtbaar, SkipArchiefBosOnzichtbaar);
            }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Runs at the start of each bracketed selection, undo or redo and records whether the
        /// search was still empty.
        /// </summary>
        private void ZoekController_SelectieBegonnen(object sender, EventArgs e)
            {
            mIsSelectieVanuitSingulier = (this.UndoLijst.Count == 0);
            }

        /// <summary>
        /// Makes two adjustments after a selection finishes. If the selection began on an empty
        /// undo list and the first undo entry is a DOSel, BOTLijst is narrowed to the BOTs of the
        /// active DOs. Then, if no BOT has active EBOs while selections exist, indexed BOTs of the
        /// active DOs that BOTLijst lacks are added; the list is replaced only when it grew,
        /// because each replacement raises BOTLijstVeranderd and a level-1 update.
        /// </summary>
        private void ZoekController_SelectieVoltooid(object sender, EventArgs e)
            {
            if (mIsSelectieVanuitSingulier && this.UndoLijst.Count > 0 && this.UndoLijst[0] is DOSel)
                {
                List<BOTInfo> botLijst;
                botLijst = botLijst = this.GeefBOTsVanActieveDOs();
                this.BOTLijst = new System.Collections.ObjectModel.ReadOnlyCollection<BOTInfo>(botLijst);
                }
            mIsSelectieVanuitSingulier = false;

            if (this.GeefBOTsVanActieveEBOs().Count == 0 && this.UndoLijst.Count > 0)
                {
                List<BOTInfo> botLijst = new List<BOTInfo>(this.BOTLijst);

                foreach (BOTInfo botInfo in this.GeefBOTsVanActieveDOs())
                    {
                    if (NaarVolgordeIndex(botInfo) >= 0)
                        {
                        if (!botLijst.Contains(botInfo))
                            {
                            botLijst.Add(botInfo);
                            }
                        }
                    }
                if (botLijst.Count > this.BOTLijst.Count)
                    {
                    this.BOTLijst = new System.Collections.ObjectModel.ReadOnlyCollection<BOTInfo>(botLijst);
                    }
                }
            }

        #endregion

        #region Public methods

        /// <summary>
        /// Builds all static tables once; later calls return at once until Sluit runs.
        /// BOTEnumWaarden lists KlasseEnum names in the wanted order: with "B" at position 0 and
        /// "A" at 1, the BOT whose KlasseEnum is A gets order index 1. Wizards and LegacyWizards
        /// only reach the TermenTabel. Any exception, including an ArgumentException from a
        /// repeated key in Add, is wrapped in CYMELIAException and leaves the flag false.
        /// </summary>
        public static void Initieer(System.Collections.Specialized.StringCollection BOTEnumWaarden, DhWzBundel Wizards = null, System.Collections.ObjectModel.ReadOnlyCollection<CYMELIA.Wizards.LegacyWizardInfo> LegacyWizards = null)
            {
            if (mIsGeinitialiseerd) { return; }
            try
                {
                mVolgordeIndexBijBOT = new Hashtable();
                mVolgordeIndexBijDOT = new Hashtable();
                mEBOFormatStringBijBOT = new Hashtable();
                mDOTsFormatStringBijBOT = new Hashtable();
                mDOTsFormatStringMerkSerieBijBOT = new Hashtable();
                mMerkserieDotAanwezigBijBOTs = new Dictionary<Guid, bool>();

                foreach (var botInfo in BOTInfo.BOTDOTDOBoom)
                    {
                    int botVolgNr = BOTEnumWaarden.IndexOf(botInfo.KlasseEnum.ToString());
                    if (botVolgNr != -1)
                        {
                        mVolgordeIndexBijBOT.Add(botInfo, botVolgNr);
                        // Writes the name and ID of each indexed BOT to the console.
                        Console.WriteLine("'{0}' [{1}]", botInfo.TrivNaam, botInfo.ID);
                        }

                    List<int> botsFormatIndices = new List<int>();
                    List<int> botsFormatIndicesVooropMerkSerie = new List<int>();

                    List<int> argumentsIndices = new List<int>();

                    bool isEboAanwezig = false;    // Controleer of er een kenmerk aanwezig is of niet

                    // Every BOT starts as false; a repeated BOT ID makes Dictionary.Add throw.
                    mMerkserieDotAanwezigBijBOTs.Add(botInfo.ID, false);
                    int merkSerieIndex = -1;

                    foreach (var dotInfo in botInfo.DOTs)
                        {
                        DorviNo.DhDbObjectType dbObjectType = DorviNo.AldeRenDictionary.ObjectType(dotInfo.KlasseEnum);
                        int dotVolgNr = 0;
                        dotVolgNr = dbObjectType.VolgNrInBOT;

                        // Every DOT, kenmerk or not, gets an order entry; adding the same DOTInfo
                        // key twice makes Hashtable.Add throw.
                        mVolgordeIndexBijDOT.Add(dotInfo, dotVolgNr);

                        // Kenmerk DOTs get no placeholder in the DOT format strings. However many
                        // there are, they only cause the single trailing placeholder in the EBO
                        // format string.
                        if (dotInfo.IsKenmerk)
                            {
                            isEboAanwezig = true;
                            continue;
                            }

                        //Dot maakt deel uit van de merkserie
                        if (dbObjectType.DbDeelobjectType == DorviNo.DhDbDeelobjectType.EnkveldingLeaf)
                            {
                            mMerkserieDotAanwezigBijBOTs[botInfo.ID] = true;
                            // Position of this DOT among the BOT's non-kenmerk DOTs, which matches
                            // its slot in botsFormatIndices; if several DOTs qualify, the last one
                            // wins.
                            merkSerieIndex = argumentsIndices.Count;
                            }
                        // The key is VolgNrInBOT and the value is the next argument position, so
                        // argument k is the k-th non-kenmerk DOT in DOTs order.
                        botsFormatIndices.Add(dotVolgNr);
                        argumentsIndices.Add(argumentsIndices.Count);
                        }

                    int[] argumentenIndices = argumentsIndices.ToArray();
                    // Sorting a copy of the keys reorders argumentenIndices by VolgNrInBOT.
                    // Example: VolgNrs 3, 1, 2 give keys [3,1,2] for arguments [0,1,2]; after
                    // sorting, the arguments read [1,2,0], and the format string is "{1}   |   {2}
                    // |   {0}".
                    Array.Sort(botsFormatIndices.ToArray(), argumentenIndices);
                    mDOTsFormatStringBijBOT.Add(botInfo, BepaalFormatString(argumentenIndices));

                    // The merkserie DOT gets key 0 and every other DOT its VolgNrInBOT plus one,
                    // which puts the merkserie argument first as long as VolgNrs are not negative.
                    // Continuing the example with the merkserie DOT at position 2, keys [4,2,0]
                    // sort the arguments to [2,1,0]. A BOT without such a DOT leaves this key list
                    // empty, so Array.Sort moves nothing and the arguments keep their DOTs order.
                    botsFormatIndicesVooropMerkSerie = new List<int>(botsFormatIndices.Count);
                    if (HeeftBotMerkserieDOT(botInfo.ID))
                        {
                        for (int i = 0; i < botsFormatIndices.Count; i++)
                            {
                            if (i == merkSerieIndex)
                                {
                                botsFormatIndicesVooropMerkSerie.Add(0);
                                }
                            else
                                {
                                botsFormatIndicesVooropMerkSerie.Add(botsFormatIndices[i] + 1);
                                }
                            }
                        }

                    argumentenIndices = argumentsIndices.ToArray();
                    Array.Sort(botsFormatIndicesVooropMerkSerie.ToArray(), argumentenIndices);
                    mDOTsFormatStringMerkSerieBijBOT.Add(botInfo, BepaalFormatString(argumentenIndices));

                    // Kenmerk's zijn altijd aanwezig om deze onderaan te kunnen plaatsen
                    if (isEboAanwezig)
                        {
                        // The key int.MaxValue makes the extra argument, numbered after the DOT
                        // arguments, sort last: the example becomes "{1}   |   {2}   |   {0}   |
                        // {3}".
                        botsFormatIndices.Add(int.MaxValue);
                        argumentsIndices.Add(argumentsIndices.Count);
                        argumentenIndices = argumentsIndices.ToArray();
                        Array.Sort(botsFormatIndices.ToArray(), argumentenIndices);
                        mEBOFormatStringBijBOT.Add(botInfo, BepaalFormatString(argumentenIndices));
                        }
                    else
                        {
                        // Without kenmerk DOTs the EBO format string is the plain DOT format
                        // string.
                        mEBOFormatStringBijBOT.Add(botInfo, mDOTsFormatStringBijBOT[botInfo]);
                        }
                    }

                List<BOTInfo> teGebruikenBOTInfos = new List<BOTInfo>(BOTInfo.BOTDOTDOBoom);
                // The same test as NaarVolgordeIndex(...) >= 0, read straight from the table, so
                // the TermenTabel is built over indexed BOTs only.
                teGebruikenBOTInfos.RemoveAll(PredBOT =>
                    {
                        object volgordeIndex = mVolgordeIndexBijBOT[PredBOT];
                        return !(volgordeIndex is int && (int)volgordeIndex >= 0);
                    }
                );
                mTrmTbl = new TermenTabel(teGebruikenBOTInfos, Wizards, LegacyWizards);
                // Set last, so after a failure the next call rebuilds every table from new empty
                // instances.
                mIsGeinitialiseerd = true;
                }
            catch (Exception fout)
                {
                throw new CYMELIAException("Zoekcontroller kon niet geïnitieerd worden.", fout);
                }

            return;
            }

        /// <summary>
        /// Only clears the flag. The tables and the TermenTabel remain and NaarVolgordeIndex keeps
        /// working, so existing controllers go on as before until Initieer replaces the tables.
        /// </summary>
        public static void Sluit()
            {
            if (!mIsGeinitialiseerd) { return; }
            mIsGeinitialiseerd = false;
            return;
            }

        /// <summary>
        /// Joins "{i}" placeholders in the given order with three spaces, a bar and three spaces.
        /// Example: [2,0] yields "{2}   |   {0}", and an empty array yields an empty string. Trim
        /// has nothing to remove, because the result starts and ends with braces.
        /// </summary>
        private static string BepaalFormatString(int[] FormatIndices)
            {
            string formatString = string.Empty;

            foreach (int i in FormatIndices)
                {
                if (formatString.Equals(string.Empty))
                    {
                    formatString = "{" + i.ToString() + "}";
                    }
                else
                    {
                    string spaties = "";
                    for (int j = 0; j < 3; j++) { spaties += " "; }
                    spaties += "|";
                    for (int j = 0; j < 3; j++) { spaties += " "; }
                    formatString += spaties + "{" + i.ToString() + "}";
                    }
                }
            return formatString.Trim();
            }


        /// <summary>
        /// Static query on a throwaway search that leaves every controller alone. It returns an
        /// empty list when no source item is found, when neither the source nor the item has a
        /// Waarde, or when the source DbObject is missing or gives no DOInfo in DOInfo.DOBijDOID.
        /// Otherwise it opens an opbouw Zoektocht on the source DO and the item's ObjectId, limited
        /// to indexed BOTs, and asks for the EBOs of all BOT IDs with the opbouw BO limit 92,
        /// whatever the CYLEBEX settings are.
        /// </summary>
        public static List<EBOVerzInfo> BepaalMogelijkeOpbouw(DhObject.DhItemOpbouw item)
        {
            Guid opbouwId = item.ObjectId;
            var bronItem = DataExtractor.BepaalMagazijnBronOpbouwItemOpbouw(Zoektocht.Model, item);
            if (bronItem == null || (bronItem.Waarde == null && item.Waarde == null))
                return new List<EBOVerzInfo>();
            DOInfo bron_do = null;
            if (bronItem.DbObject != null)
                bron_do = DOInfo.DOBijDOID[bronItem.DbObject.ObjectId] as DOInfo;
            if (bron_do == null)
                return new List<EBOVerzInfo>();

            Zoektocht zoekht = new Zoektocht(bron_do.ID, opbouwId, false);
            List<BOTInfo> teGebruikenBOTInfos = new List<BOTInfo>(BOTInfo.BOTDOTDOBoom);
            teGebruikenBOTInfos.RemoveAll(PredBOT => NaarVolgordeIndex(PredBOT) < 0);
            zoekht.BOTLijst = new System.Collections.ObjectModel.ReadOnlyCollection<BOTInfo>(teGebruikenBOTInfos);
            zoekht.ActiveerSessie();
            List<Guid> allBOTs = new List<BOTInfo>(BOTInfo.BOTDOTDOBoom).ConvertAll(ConvBOT => ConvBOT.ID);
            List<EBOVerzInfo> mogelijkeBOs = zoekht.GeefActieveEBOs(allBOTs, ZoekController.cBOMinPopOpbouw);
            zoekht.SluitSessie();
            return mogelijkeBOs;
        }


        /// <summary>
        /// Maps a status value to its message: 90 gives "Archief", 10 gives "Alleen voor EPG", and
        /// any unlisted value, such as 97, gives an empty string.
        /// </summary>
        public static string GeefPopulariteitOmschrijving(int Populariteit)
            {
            string s;
            switch (Populariteit)
                {
                case cPopArchief:
                    s = cPopArchiefMelding;
                    break;
                case cPopGeenCouranteData:
                    s = cPopGeenCouranteDataMelding;
                    break;
                case cPopToetsingModule:
                    s = cPopToetsingModuleMelding;
                    break;
                case cPopUitProductie:
                    s = cPopUitProductieMelding;
                    break;
                default:
                    s = string.Empty;
                    break;
                }
            return s;
            }

        /// <summary>
        /// Uses this controller's BO limit; the DO queries below pass cMaxPop together with the DO
        /// limit.
        /// </summary>
        public List<BOTInfo> GeefBOTsVanActieveEBOs()
            {
            return mZoektocht.GeefBOTsVanActieveEBOs(this.BOMinPop);
            }

        public List<BOTInfo> GeefBOTsVanActieveDOs()
            {
            return mZoektocht.GeefBOTsVanActieveDOs(this.MaxPop, this.DOMinPop);
            }

        public List<BOTInfo> GeefBOTsMetAfstandZero()
            {
            return mZoektocht.GeefBOTsMetAfstandZero();
            }

        public List<BOTInfo> GeefBOTsMetAfstandEen()
            {
            return mZoektocht.GeefBOTsMetAfstandEen();
            }

        public List<DOInfo> GeefActieveDOs(Guid DOTID)
            {
            return mZoektocht.GeefActieveDOs(DOTID, this.MaxPop, this.DOMinPop);
            }

        public List<DOInfo> GeefActieveDOs(List<Guid> BOTIDs)
            {
            return mZoektocht.GeefActieveDOs(BOTIDs, this.MaxPop, this.DOMinPop);
            }

        public List<DOInfo> GeefDOsActieveEBOs()
            {
            return mZoektocht.GeefDOsActieveEBOs();
            }

        /// <summary>
        /// Property query with the BO limit and the classification currently active in
        /// ResultaatController.
        /// </summary>
        public List<EigInfo> GeefActieveEigs(List<Guid> BOTIDs)
            {
            return mZoektocht.GeefActieveEigs(BOTIDs, this.BOMinPop, ResultaatController.ActieveClassificatie);
            }

        public List<BedrInfo> GeefActieveBedrs()
            {
            return mZoektocht.GeefActieveBedrs();
            }

        public int GeefAfstandTotBronVanActiefBedrijf(Guid BedrId)
        {
            return mZoektocht.GeefAfstandTotBronVanActiefBedrijf(BedrId);
        }
        /// <summary>
        /// int.MaxValue means no distance cap for standard searches; opbouw searches are capped at
        /// distance 1 in any case.
        /// </summary>
        public List<EBOVerzInfo> GeefActieveEBOs(List<Guid> BOTIDs)
            {
            return GeefActieveEBOs(BOTIDs, int.MaxValue);
            }

        public List<BedrInfo> GeefGoudenGidsBedrijven()
            {
            return mZoektocht.GeefGoudenGidsBedrijven();
            }

        /// <summary>
        /// Applies three filters to the Zoektocht result. An opbouw search keeps only
        /// AfstandTotBron up to 1, whatever MaxEBOAfstandNivos says. A standard search with a cap
        /// keeps distances below MinimumAfstandTotBron plus the cap, so with minimum 2 and cap 1
        /// only distance 2 remains. Finally, a non-empty BedrLijst keeps only EBO collections whose
        /// BedrInfo it contains; an empty BedrLijst keeps all.
        /// </summary>
        public List<EBOVerzInfo> GeefActieveEBOs(List<Guid> BOTIDs, int MaxEBOAfstandNivos)
            {
            List<EBOVerzInfo> rv = mZoektocht.GeefActieveEBOs(BOTIDs, this.BOMinPop);
            if (mZoektocht.IsOpbouwZoektocht)
                rv = rv.Where(e => e.AfstandTotBron <= 1).ToList();
            else if (MaxEBOAfstandNivos != int.MaxValue)
                rv = rv.Where(e => e.AfstandTotBron < mZoektocht.MinimumAfstandTotBron + MaxEBOAfstandNivos).ToList();
            if (BedrLijst.Count > 0)
                rv = rv.Where(e => BedrLijst.Contains(e.BedrInfo)).ToList();
            return rv;
            }

        public Guid GeefFiatteerderVanEbo(Guid EboID)
        {
            return mZoektocht.GeefFiatteerderVanEbo(EboID);
        }

        public int MinimumAfstandTotBron { get { return mZoektocht.MinimumAfstandTotBron; } }
        public int MaximumAfstandTotBron { get { return mZoektocht.MaximumAfstandTotBron; } }

        /// <summary>
        /// Matches Termdeel through the overload without active lists and passes true; no state of
        /// this controller goes in, so the result does not follow the current selection.
        /// </summary>
        public List<TermenTabel.TermenListItem> GeefTermen(string Termdeel)
            {
            return mTrmTbl.Match(Termdeel, true);
            }

        /// <summary>
        /// NL-SfB codes are offered only when MagNLSfBCodesTonen allows them, which needs a
        /// singular standard search; the singular and opbouw states are also passed on.
        /// </summary>
        public List<TermenTabel.TermenListItem> GeefTermen(string Termdeel, List<DOInfo> ActieveDOs, List<EigInfo> ActieveEigs, List<BedrInfo> ActieveBedrs, bool IncludeWizards)
            {
            return mTrmTbl.Match(Termdeel, ActieveDOs, ActieveEigs, ActieveBedrs, IncludeWizards, this.MagNLSfBCodesTonen(), this.IsSingulier, this.IsOpbouwZoekController);
            }

        /// <summary>
        /// The same match with the NL-SfB flag forced off.
        /// </summary>
        public List<TermenTabel.TermenListItem> GeefTermenZonderNlSfb(string Termdeel, List<DOInfo> ActieveDOs, List<EigInfo> ActieveEigs, List<BedrInfo> ActieveBedrs, bool IncludeWizards)
            {
            return mTrmTbl.Match(Termdeel, ActieveDOs, ActieveEigs, ActieveBedrs, IncludeWizards, false, this.IsSingulier, this.IsOpbouwZoekController);
            }

        public List<DhDbData.iDhDbDatabaseZoekResultaat> GeefEigInfoSub(DorviNo.DhDbKlasseEnum EigItemKlasseEnum, Guid EitItemId, List<Guid> SoortDoIds, bool PostReset)
            {
            return this.mZoektocht.GeefEigInfoSub(EigItemKlasseEnum, EitItemId, SoortDoIds, PostReset);
            }

        /// <summary>
        /// Collects the Waarde of every entry in the first result's WaardenLijst. When that result
        /// is not a DhDbDatabaseEigenschapInfo or has no values, the list stays empty. An empty
        /// result makes First throw, and the catch turns that, like any other exception, into an
        /// empty or partly filled list.
        /// </summary>
        public List<object> BepaalMogelijkeInvoerUitBereik(DorviNo.DhDbKlasseEnum DOTKlasseEnum, List<Guid> SoortDoIds, Guid eigenschapId)
            {
            List<object> possibleEntries = new List<object>();

            try
                {
                List<DhDbData.iDhDbDatabaseZoekResultaat> rv2 = this.GeefEigInfoSub(DOTKlasseEnum, eigenschapId, SoortDoIds, false);
                int aant = rv2.Count;
                DhData.DhDbDatabaseEigenschapInfo dei = rv2.First() as DhData.DhDbDatabaseEigenschapInfo;
                if (dei != null && dei.WaardenLijst != null && dei.WaardenLijst.Count > 0)
                    {
                    for (int i = 0; i < dei.WaardenLijst.Count; i++)
                        {
                        possibleEntries.Add(dei.WaardenLijst[i].Waarde);
                        }
                    }
                }
            catch (Exception)
                {
                }
            return possibleEntries;
            }

        /// <summary>
        /// True only for a singular search, one with no undo entries, on a controller that is not
        /// an opbouw controller.
        /// </summary>
        private bool MagNLSfBCodesTonen()
            {
            bool result = false;
            if (this.IsSingulier && !IsOpbouwZoekController)
                {
                result = true;
                }
            return result;
            }

        public bool IsSingulier
            {
            get
                {
                return this.UndoLijst.Count == 0;
                }
            }

        /// <summary>
        /// Forwarded to the current search; the CYLEBEXZoekbaar setter closes the old session
        /// itself before replacing it.
        /// </summary>
        public void ActiveerSessie()
            {
            mZoektocht.ActiveerSessie();
            }

        public void SluitSessie()
            {
            mZoektocht.SluitSessie();
            }

        public bool IsNegatieveSelectieToegestaan()
            {
            return mZoektocht.IsNegatieveSelectieToegestaan();
            }

        public void Selecteer(ISel Sel)
            {
            Selecteer(Sel, false);
            }

        /// <summary>
        /// Dispatches on the runtime type; any ISel other than DOSel or EigSel throws
        /// CYMELIAArgumentException. AlleDOsToestaan only affects DO selections.
        /// </summary>
        public void Selecteer(ISel Sel, bool AlleDOsToestaan)
            {
            if (Sel is DOSel)
                {
                SelecteerDO(Sel as DOSel, AlleDOsToestaan);
                }
            else if (Sel is EigSel)
                {
                SelecteerEig(Sel as EigSel);
                }
            else
                {
                throw new CYMELIAArgumentException("Type niet herkend.");
                }
            }

        public void SelecteerDO(DOSel Sel)
            {
            SelecteerDO(Sel, false);
            }

        /// <summary>
        /// A single selection goes through SelecteerDOs as a one-item list, so the same filtering
        /// and repeat rules apply.
        /// </summary>
        public void SelecteerDO(DOSel Sel, bool AlleDOsToestaan)
            {
            List<DOSel> selLijst = new List<DOSel>();
            selLijst.Add(Sel);
            SelecteerDOs(selLijst, AlleDOsToestaan);
            }

        public void SelecteerDOs(List<DOSel> Sels)
            {
            SelecteerDOs(Sels, false);
            }

        /// <summary>
        /// Unless AlleDOsToestaan is true, DOs above the popularity limit are removed in place from
        /// the DOs list of each passed DOSel, so the caller's objects change. DOSels left empty are
        /// dropped, and any DOSel that repeats an earlier selection is skipped. Only if something
        /// remains do SelectieBegonnen, the Zoektocht call, a top-level update and SelectieVoltooid
        /// run; otherwise no event is raised.
        /// </summary>
        public void SelecteerDOs(List<DOSel> Sels, bool AlleDOsToestaan)
            {
            if (!AlleDOsToestaan)
                {
                if (this.IsSingulier)
                    {
                    // On an empty search the limit is 100 in CYLEBEX mode and 97 otherwise, and it
                    // is 100 for opbouw or WUID searches in either mode; a DO survives when its
                    // Populariteit is at most the limit.
                    int DOMinPop = (mIsCYLEBEXZoekbaar ? cMaxPop : cDOMinPopStandaard);
                    if (this.IsOpbouwZoekController || this.IsWUIDZoeken)
                        {
                        DOMinPop = cMaxPop;
                        }
                    foreach (var doSel in Sels)
                        {
                        doSel.DOs.RemoveAll(doInfo =>
                            {
                            if (doInfo.Populariteit > DOMinPop)
                                {
                                return true;
                                }

                            return false;
                            });
                        }
                    }
                else
                    {
                    foreach (var doSel in Sels)
                        {
                        doSel.DOs.RemoveAll(doInfo =>
                        {
                            // Once selections exist, the stored DO limit applies: kenmerk and
                            // groepskenmerk DOs must stay at or below it, while other DOs may go
                            // one higher. With the standard limit 97, a plain DO at 98 is kept,
                            // and a kenmerk DO at 98 or a plain DO at 99 is removed.
                            if ((doInfo.DOT.IsKenmerk && doInfo.Populariteit > this.DOMinPop )|| (doInfo.DOT.IsGroepsKenmerk && doInfo.Populariteit > this.DOMinPop))
                                {
                                return true;
                                }
                            if (doInfo.Populariteit > (this.DOMinPop + 1))
                                {
                                return true;
                                }
                            return false;
                            });
                            
                        }
                    }

                }
            // ToList makes a new list, so the later RemoveAt that builds the failure message never
            // touches the caller's list.
            if (Sels.Count > 0)
                Sels = Sels.Where(x => x.DOs.Count > 0).ToList();
            List<DOSel> doSels = new List<DOSel>();
            foreach (var SelectieDO in Sels)
            {
                bool doToevoegen = true;
                // A DOSel counts as a repeat when it shares at least one DO ID with an earlier
                // DOSel in UndoLijst, or when an earlier entry that is not a DOSel has the same
                // Term.
                foreach (var selectie in this.UndoLijst)
                {
                    if (selectie is DOSel)
                    {
                        if (ZijnZelfdeDOsAanwezig((selectie as DOSel).DOs.AsReadOnly(), SelectieDO))
                        {
                            doToevoegen = false;
                            break;
                        }
                    }
                    else
                    {
                        if (selectie.Term == SelectieDO.Term)
                        {
                            doToevoegen = false;
                            break;
                        }
                    }
                }
                if (doToevoegen)
                {
                    doSels.Add(SelectieDO);
                }
            }
            if (doSels.Count > 0)
            {
                this.OnSelectieBegonnen();
                if (!mZoektocht.SelecteerDOs(doSels))
                    {
                    // The failure message joins the terms of every non-empty DOSel passed in,
                    // including those skipped as repeats, and Trace.Fail reports it before the
                    // update.
                    string selTerm = string.Empty;
                    if (Sels.Count > 0)
                        {
                        selTerm = string.Format("{0}", Sels[0].Term);
                        Sels.RemoveAt(0);
                        }
                    foreach (DOSel sel in Sels)
                        {
                        selTerm += string.Format(",{0}", sel.Term);
                        }
                    System.Diagnostics.Trace.Fail(string.Format("Selectie van DO's \"{0}\" is niet geslaagd.", selTerm));
                    }

                this.InvokeUpdate(ZoekController.cTopLevel);
                this.OnSelectieVoltooid();
                }
            }

        /// <summary>
        /// No filtering or repeat check happens here: the EigSel goes straight to mZoektocht
        /// between SelectieBegonnen and SelectieVoltooid, and a failed selection is reported
        /// through Trace.Fail before the top-level update.
        /// </summary>
        public void SelecteerEig(EigSel Sel)
            {
            this.OnSelectieBegonnen();
            if (!mZoektocht.SelecteerEig(Sel))
                {
                System.Diagnostics.Trace.Fail(string.Format("Selectie van eigenschap \"{0}\" is niet geslaagd.", Sel.Term));
                }

            this.InvokeUpdate(ZoekController.cTopLevel);
            this.OnSelectieVoltooid();
            }

        /// <summary>
        /// Builds a one-value range list holding the code and selects it as an EigSel over
        /// EigInfo.NLSfBEigs with the term "NL-SfB", so it lands in the undo list like any other
        /// property selection.
        /// </summary>
        public void SelecteerNLSfBCode(string NLSfBCode)
            {
            LorsaLin.DhBereikLijst nlSfBBereik = new LorsaLin.DhBereikLijst();
            nlSfBBereik.Waarden.Add(NLSfBCode);
            EigSel nlSfBSel = new EigSel(EigInfo.NLSfBEigs, "NL-SfB", nlSfBBereik);
            this.SelecteerEig(nlSfBSel);
            }

        /// <summary>
        /// Replaces the current search with a new opbouw search and raises only Update at top
        /// level, without SelectieBegonnen, SelectieVoltooid, UpdateBegin or UpdateEind; the
        /// popularity limits follow the current CYLEBEX flag.
        /// </summary>
        public void SelecteerOpbouw(Guid OpbouwDOID, Guid OpbouwItmID, List<DOSel> PreSelectieDOs, bool SkipArchiefBOs = false)
        {
            this.ZoekOpOpbouw(OpbouwDOID, OpbouwItmID, PreSelectieDOs, SkipArchiefBOs, true);
            OnUpdate(ZoekController.cTopLevel);
        }

        private void ZoekOpOpbouw(Guid OpbouwDOID, Guid OpbouwItmID, List<DOSel> PreSelectieDOs, bool SkipArchiefBosZichtbaar, bool SkipArchiefBosOnzichtbaar)
            {
            // Opbouw searches use stricter BO popularity limits than standard searches; in CYLEBEX
            // mode both limits are 100.
            mDOMinPop = mIsCYLEBEXZoekbaar ? cMaxPop : cDOMinPopOpbouw;
            mBOMinPop = mIsCYLEBEXZoekbaar ? cMaxPop : cBOMinPopOpbouw;
            mZoektocht = new Zoektocht(OpbouwDOID, OpbouwItmID, SkipArchiefBosZichtbaar, SkipArchiefBosOnzichtbaar);
            List<BOTInfo> teGebruikenBOTInfos = new List<BOTInfo>(BOTInfo.BOTDOTDOBoom);
            teGebruikenBOTInfos.RemoveAll(PredBOT => NaarVolgordeIndex(PredBOT) < 0);
            mZoektocht.BOTLijst = new System.Collections.ObjectModel.ReadOnlyCollection<BOTInfo>(teGebruikenBOTInfos);
            // Preselection runs on the new search before the three flags are reset, reading it
            // through GeefActieveDOs, GeefActieveEigs, GeefActieveBedrs and GeefTermen.
            this.PreSelectieOpbouwZoeken(PreSelectieDOs, teGebruikenBOTInfos);
            this.AutomatischSelecterenForceren = false;
            this.DotMerkserieVooraanTonen = false;
            this.IsWUIDZoeken = false;
            }
        #region zoeken vooraf selectie
        /// <summary>
        /// Gathers the terms still selectable in the new search: active DOs, properties and
        /// bedrijven, minus those already selected or in BedrLijst, matched against an empty
        /// Termdeel without wizards. If PreSelectieDOs is not empty and no active EBO has the BOID
        /// cHetGeenBOID, each preselected DOSel that shares a DO with some DO term is selected in
        /// one call. An active EBO with that BOID blocks the whole preselection.
        /// </summary>
        private void PreSelectieOpbouwZoeken(List<DOSel> PreSelectieDOs, List<BOTInfo> BOTs)
            {
            List<Guid> guidbots = BOTs.ConvertAll(delegate(BOTInfo ConvBOT)
            {
                return ConvBOT.ID;
            });
            List<DOInfo> doInfos = new List<DOInfo>();
            List<EigInfo> eigs = new List<EigInfo>();
            List<BedrInfo> bedrs = new List<BedrInfo>();
            // List.Remove drops only the first equal entry, so a DO selected once is removed once.
            doInfos = this.GeefActieveDOs(guidbots);
            foreach (DOInfo doInfo in this.GeefGeselecteerdeDOs())
                {
                doInfos.Remove(doInfo);
                }

            eigs = this.GeefActieveEigs(guidbots);
            foreach (EigInfo eigInfo in this.GeefGeselecteerdeEigs())
                {
                eigs.Remove(eigInfo);
                }
            bedrs = this.GeefActieveBedrs();
            foreach (var bedrInfo in this.BedrLijst)
                {
                bedrs.Remove(bedrInfo);
                }
            // Computed whether or not there is anything to preselect.
            List<TermenTabel.TermenListItem> termen = this.GeefTermen("", doInfos, eigs, bedrs, false);

            //check of EBO's actief zijn, EBO's hebben vervontargument of geen bereik vandaar dat 
            //preselect niet gaat werken bij zoekopdrachten zonder ebo.

            if (PreSelectieDOs != null && PreSelectieDOs.Count > 0)
                {
                    bool eboActief = false;
                foreach (EBOVerzInfo eboVerzInfo in this.GeefActieveEBOs(guidbots))
                    {
                    foreach (EBOVerzInfo.EBOInfo eboinfo in eboVerzInfo.EBOs)
                        {
                        // Stops at the first EBO with that BOID; the outer break then ends the
                        // search over the collections.
                        if (eboinfo.BOID.ToString() == cHetGeenBOID)
                            {
                            eboActief = true;
                            break;
                            }
                        }

                    if (eboActief)
                        {
                        break;
                        }
                    }

                if (!eboActief)
                    {
                    List<DOSel> teSelecterenDOSels = new List<DOSel>();
                    foreach (DOSel doSelectie in PreSelectieDOs)
                        {
                        for (int i = 0; i < termen.Count; i++)
                            {
                            // ZijnZelfdeDOsAanwezig is true as soon as one DO of the term item has
                            // an ID in doSelectie.DOs; the Contains check keeps a DOSel from being
                            // added twice when several terms match.
                            if (termen[i] is TermenTabel.DOTermenListItem && ZijnZelfdeDOsAanwezig((termen[i] as TermenTabel.DOTermenListItem).DOs.AsReadOnly(), doSelectie))
                                {
                                if (!teSelecterenDOSels.Contains(doSelectie))
                                    {
                                    teSelecterenDOSels.Add(doSelectie);
                                    }
                                }
                            }
                        }
                    // Goes straight to mZoektocht: no popularity filter, no repeat check, no
                    // selection events and no update.
                    mZoektocht.SelecteerDOs(teSelecterenDOSels);
                    }
                }
            }
        #endregion

        #region Verdere voorkeuzes ophalen/instellen

        public bool IsDOGeselecteerd(DOInfo EenDO)
            {
            return mZoektocht.IsDOGeselecteerd(EenDO);
            }

        public bool IsEigGeselecteerd(EigInfo EenEig)
            {
            return mZoektocht.IsEigGeselecteerd(EenEig);
            }

        /// <summary>
        /// Flattens the DOs of every DOSel in undo order, so a DO selected twice appears twice. The
        /// undo list is copied first, so later changes to it do not affect the result.
        /// </summary>
        public List<DOInfo> GeefGeselecteerdeDOs()
            {
            List<DOInfo> GeselecteerdeDOs = new List<DOInfo>();

            new List<ISel>(mZoektocht.UndoLijst).ForEach(delegate(ISel Sel)
            {
                if (Sel is DOSel)
                    {
                    GeselecteerdeDOs.AddRange((Sel as DOSel).DOs);
                    }
            });
            return GeselecteerdeDOs;
            }

        /// <summary>
        /// Same flattening for the Eigs of EigSel entries.
        /// </summary>
        public List<EigInfo> GeefGeselecteerdeEigs()
            {
            List<EigInfo> GeselecteerdeEigs = new List<EigInfo>();

            new List<ISel>(mZoektocht.UndoLijst).ForEach(delegate(ISel Sel)
            {
                if (Sel is EigSel)
                    {
                    GeselecteerdeEigs.AddRange((Sel as EigSel).Eigs);
                    }

            });
            return GeselecteerdeEigs;
            }

        /// <summary>
        /// When true, AutomatischSelecteren answers true without asking ProductPaginaExtractor. The
        /// main constructor and ZoekOpOpbouw reset it to false.
        /// </summary>
        public bool AutomatischSelecterenForceren { get; set; }

        /// <summary>
        /// True when forced, or when ProductPaginaExtractor returns ToonProduct for this
        /// controller; any other flow gives false.
        /// </summary>
        public bool AutomatischSelecteren()
            {
            if (AutomatischSelecterenForceren)
                {
                return true;
                }
            ProductPaginaExtractor.ProductPaginaFlow pp = ProductPaginaExtractor.ToonProductPagina(this);
            if (pp == ProductPaginaExtractor.ProductPaginaFlow.ToonProduct)
                {
                return true;
                }
            return false;
            }

        /// <summary>
        /// False for an ID that is not in the table; once Initieer has run, the table holds every
        /// BOT of BOTDOTDOBoom.
        /// </summary>
        public static bool HeeftBotMerkserieDOT(Guid botID)
            {
            return mMerkserieDotAanwezigBijBOTs.ContainsKey(botID) && mMerkserieDotAanwezigBijBOTs[botID];
            }

        #endregion

        #endregion

        #region Private zoekwerk

        /// <summary>
        /// Sets the flag on the current search only and raises no update.
        /// </summary>
        public void ZoekAlleenCylebexGoedgekeurd(bool waarde)
            {
            mZoektocht.AlleenCylebexGoedgekeurd = waarde;
            }

        /// <summary>
        /// Passes the values of exact-match property selections to the instance. Substring
        /// selections (MatchAlsSubString true) are skipped, and for each remaining EigSel
        /// InstantieManager is called once per EigInfo it covers, with the shared ProjectMagazijn.
        /// </summary>
        public void ZetGezochteEigenschapsWaarden(DhObject.DhInstantie Inst)
            {
            //Invloed van gezochte eigenschappen op de rekenstaven
            //Haal EigSel's op waarbij MatchAlsSubString false is
            List<EigSel> eigSels = new List<EigSel>();

            foreach (ISel undo in this.UndoLijst)
                {
                if ((undo is EigSel) && !((undo as EigSel).MatchAlsSubString))
                    {
                    eigSels.Add(undo as EigSel);
                    }
                }

            //Voor elke geselecteerde Eigenschap 'hypotheek' ophalen en de eigenschapwaarde opgeven
            foreach (var eigSel in eigSels)
                {
                foreach (var e in eigSel.Eigs)
                    {
                    InstantieManager.ZetGezochteEigenschapsWaardeVoorAlles(Inst, Zoektocht.ProjectMagazijn, e.ID, eigSel);
                    }
                }
            }



        public List<Tuple<Guid, int>> GeefSoortDOsVoorEigInfos(List<EigInfo> EigInfos)
            {
            return mZoektocht.GeefSoortDOsVoorEigInfos(EigInfos);
            }

        /// <summary>
        /// Asks the current search for the enclosing products of a BO and sorts the collections
        /// with Sorteer unless sorteren is false. It then flattens the EBOs of collections with
        /// AfstandTotBron above 0, so collections at distance 0 are left out.
        /// </summary>
        public List<EBOVerzInfo.EBOInfo> GeefOmvattendeProducten(Guid BoId, List<Guid> DoIds, List<Dh.DhDbZoekOmvattendeProductenZoekDeelOpdracht.DhDbGezetteEigenschap> GezetteEigenschappen, bool sorteren = true)
            {
            List<EBOVerzInfo.EBOInfo> rv = new List<EBOVerzInfo.EBOInfo>();
            var EBOs = this.mZoektocht.GeefOmvattendeProducten(BoId, DoIds, GezetteEigenschappen);

            if (sorteren)
                {
                this.Sorteer(EBOs);
                }

            foreach (var ebo in EBOs)
                {
                if (ebo.AfstandTotBron > 0)
                    {
                    rv.AddRange(ebo.EBOs);
                    }
                }
            return rv;
            }

        /// <summary>
        /// HerstellenAlleBOTS runs before the top-level update, so an emptied search already has
        /// its full BOT list when the update fires.
        /// </summary>
        public void Undo()
            {
            this.OnSelectieBegonnen();
            mZoektocht.Undo();
            this.HerstellenAlleBOTS();
            this.InvokeUpdate(ZoekController.cTopLevel);
            this.OnSelectieVoltooid();
            }

        /// <summary>
        /// Acts only when the undo list is empty: it resets BOTLijst to all indexed BOTs, but
        /// assigns only when the count differs or a BOT is missing, because each assignment raises
        /// BOTLijstVeranderd and a level-1 update.
        /// </summary>
        private void HerstellenAlleBOTS()
            {
            if (mZoektocht.UndoLijst.Count == 0)
                {
                List<BOTInfo> teGebruikenBOTInfos = new List<BOTInfo>(BOTInfo.BOTDOTDOBoom);
                teGebruikenBOTInfos.RemoveAll(PredBOT => NaarVolgordeIndex(PredBOT) < 0);

                if ((teGebruikenBOTInfos.Count != this.BOTLijst.Count) || !teGebruikenBOTInfos.TrueForAll(PredBOT => this.BOTLijst.Contains(PredBOT)))
                    {
                    this.BOTLijst = new System.Collections.ObjectModel.ReadOnlyCollection<BOTInfo>(teGebruikenBOTInfos);
                    }
                }
            }

        /// <summary>
        /// Undoes Aantal steps only when that many exist; a larger Aantal undoes nothing but still
        /// raises all the events. When the search ends up empty, EBOSelectie is cleared after the
        /// update and before SelectieVoltooid.
        /// </summary>
        public void Undo(int Aantal)
            {
            this.OnSelectieBegonnen();
            if (mZoektocht.UndoLijst.Count >= Aantal)
                {
                mZoektocht.Undo(Aantal);
                }

            this.HerstellenAlleBOTS();
            this.InvokeUpdate(ZoekController.cTopLevel);

            if (mZoektocht.UndoLijst.Count == 0)
                {
                EBOSelectie = null;
                }
            this.OnSelectieVoltooid();
            }

        /// <summary>
        /// Passes the range straight through without a count check and does not clear EBOSelectie.
        /// </summary>
        public void Undo(int BeginIndex, int Aantal)
            {
            this.OnSelectieBegonnen();
            mZoektocht.Undo(BeginIndex, Aantal);
            this.HerstellenAlleBOTS();
            this.InvokeUpdate(ZoekController.cTopLevel);
            this.OnSelectieVoltooid();
            }

        /// <summary>
        /// Raises nothing when the redo list is empty. None of the Redo overloads restores the full
        /// BOT list.
        /// </summary>
        public void Redo()
            {
            if (mZoektocht.RedoLijst.Count > 0)
                {
                this.OnSelectieBegonnen();
                mZoektocht.Redo();
                this.InvokeUpdate(ZoekController.cTopLevel);
                this.OnSelectieVoltooid();
                }
            }

        /// <summary>
        /// Unlike Redo(), this overload and the next forward without checking the redo list and
        /// always raise the selection events and the update.
        /// </summary>
        public void Redo(int Aantal)
            {
            this.OnSelectieBegonnen();
            mZoektocht.Redo(Aantal);
            this.InvokeUpdate(ZoekController.cTopLevel);
            this.OnSelectieVoltooid();
            }

        public void Redo(int BeginIndex, int Aantal)
            {
            this.OnSelectieBegonnen();
            mZoektocht.Redo(BeginIndex, Aantal);
            this.InvokeUpdate(ZoekController.cTopLevel);
            this.OnSelectieVoltooid();
            }

        /// <summary>
        /// Replaces a filter in the current search without selection events or an update.
        /// </summary>
        public void VervangFilter(int indexVanFilter, EigSel selFilter)
        {
            mZoektocht.VervangFilter(indexVanFilter, selFilter);
        }

        /// <summary>
        /// Clears the search as one batch. Updates are suspended; every undo step is undone or,
        /// when there were none, BedrLijst is emptied, so with undo steps present BedrLijst stays
        /// as it is. The BOT list is reset to all indexed BOTs if it differs. ResumeUpdate then
        /// raises one top-level update once the counter is back at zero, while list and selection
        /// events are not suspended and still fire.
        /// </summary>
        public void Nieuw()
            {
            this.SuspendUpdate();
            if (this.UndoLijst.Count > 0)
                {
                this.Undo(this.UndoLijst.Count);
                }
            else if (this.BedrLijst.Count > 0)
                {
                this.BedrLijst = new System.Collections.ObjectModel.ReadOnlyCollection<BedrInfo>(new List<BedrInfo>());
                }
            List<BOTInfo> teGebruikenBOTInfos = new List<BOTInfo>(BOTInfo.BOTDOTDOBoom);
            teGebruikenBOTInfos.RemoveAll(PredBOT => NaarVolgordeIndex(PredBOT) < 0);

            if ((teGebruikenBOTInfos.Count != this.BOTLijst.Count) || !teGebruikenBOTInfos.TrueForAll(PredBOT => this.BOTLijst.Contains(PredBOT)))
                {
                this.BOTLijst = new System.Collections.ObjectModel.ReadOnlyCollection<BOTInfo>(teGebruikenBOTInfos);
                }
            this.ResumeUpdate();
            }

        public bool IsEBOSelectieGeldig()
            {
            return this.IsEBOSelectieGeldig(EBOSelectie);
            }

        /// <summary>
        /// Checks every active EBO over all BOTs, filtered by BedrLijst. For each one, it counts
        /// how many of that EBO's non-kenmerk DOs occur, by ID, among the given EBO's non-kenmerk
        /// DOs, and accepts when the count equals the given EBO's number of them. For a selection
        /// with {A, B}, a candidate {A, B, C} scores 2 and passes, while {A} scores 1 and fails. A
        /// selection without non-kenmerk DOs passes as soon as any active EBO exists, and null
        /// never passes.
        /// </summary>
        public bool IsEBOSelectieGeldig(EBOVerzInfo.EBOInfo EBOInfo)
            {
            bool geldig = false;
            if (EBOInfo != null)
                {
                List<DOInfo> eboInfoNonKenmerkDOs = EBOInfo.GeefNonKenmerkDOs();
                List<Guid> allBOTs = new List<BOTInfo>(BOTInfo.BOTDOTDOBoom).ConvertAll(ConvBOT => ConvBOT.ID);
                foreach (EBOVerzInfo eboVerzInfo in GeefActieveEBOs(allBOTs))
                    {
                    foreach (EBOVerzInfo.EBOInfo eboInfo in eboVerzInfo.EBOs)
                        {
                        int aantal = 0;
                        List<DOInfo> doInfos = eboInfo.GeefNonKenmerkDOs();
                        for (int i = 0; i < doInfos.Count; i++)
                            {
                            if (eboInfoNonKenmerkDOs.Where(doInfo => doInfo.ID == doInfos[i].ID).Count() > 0)
                                {
                                aantal++;
                                }
                            }

                        if (aantal == eboInfoNonKenmerkDOs.Count)
                            {
                            geldig = true;
                            break;
                            }
                        }

                    if (geldig)
                        {
                        break;
                        }
                    }
                }
            return geldig;
            }

        #endregion

        #region Private methods

        /// <summary>
        /// mBusy blocks re-entry: if a handler assigns EBOSelectie again, the field changes but no
        /// nested EBOSelectieVeranderd is raised.
        /// </summary>
        private void OnEBOSelectieVeranderd()
            {
            if (mBusy)
                return;
            mBusy = true;

            if (EBOSelectieVeranderd != null)
                {
                EBOSelectieVeranderd(this, new EventArgs());
                }

            mBusy = false;
            }

        private void OnBedrLijstVeranderd()
            {
            if (BedrLijstVeranderd != null)
                {
                BedrLijstVeranderd(this, new EventArgs());
                }
            }

        private void OnBOTLijstVeranderd()
            {
            if (BOTLijstVeranderd != null)
                {
                BOTLijstVeranderd(this, new EventArgs());
                }
            }

        private void OnSelectieBegonnen()
            {
            if (SelectieBegonnen != null)
                {
                SelectieBegonnen(this, new EventArgs());
                }
            }

        private void OnSelectieVoltooid()
            {
            if (SelectieVoltooid != null)
                {
                SelectieVoltooid(this, new EventArgs());
                }
            }

        /// <summary>
        /// The three update raisers check the suspension counter themselves, so SuspendUpdate
        /// silences them wherever they are called from, including SelecteerOpbouw.
        /// </summary>
        private void OnUpdateBegin(int Level)
            {
            if ((UpdateBegin != null) && (mIsUpdateSuspended == 0))
                {
                UpdateBegin(this, Level);
                }
            }

        private void OnUpdate(int Level)
            {
            if ((Update != null) && (mIsUpdateSuspended == 0))
                {
                Update(this, Level);
                }
            }

        private void OnUpdateEind(int Level)
            {
            if ((UpdateEind != null) && (mIsUpdateSuspended == 0))
                {
                UpdateEind(this, Level);
                }
            }

        /// <summary>
        /// Calls nest: two SuspendUpdate calls need two ResumeUpdate calls before updates flow
        /// again.
        /// </summary>
        public void SuspendUpdate()
            {
            mIsUpdateSuspended++;
            }

        /// <summary>
        /// The counter is clamped at zero, so an extra ResumeUpdate does not drive it negative, but
        /// each call that ends at zero raises a top-level update.
        /// </summary>
        public void ResumeUpdate()
            {
            mIsUpdateSuspended--;

            mIsUpdateSuspended = Math.Max(mIsUpdateSuspended, 0);

            if (mIsUpdateSuspended == 0)
                {
                this.InvokeUpdate();
                }
            }

        private void InvokeUpdate(int Level)
            {
            OnUpdateBegin(Level);
            OnUpdate(Level);
            OnUpdateEind(Level);
            }

        /// <summary>
        /// Public top-level refresh that still respects suspension.
        /// </summary>
        public void InvokeUpdate()
            {
            InvokeUpdate(ZoekController.cTopLevel);
            }

        /// <summary>
        /// Throws CYMELIAException before Initieer and CYMELIAArgumentNullException for null; a BOT
        /// whose KlasseEnum was not in Initieer's list gives -1.
        /// </summary>
        public static int NaarVolgordeIndex(BOTInfo BOT)
            {
            if (mVolgordeIndexBijBOT == null)
                {
                throw new CYMELIAException("Klasse niet geinitieerd.");
                }
            if (BOT == null)
                {
                throw new CYMELIAArgumentNullException("Geen BOT aangeleverd.");
                }

            object r = mVolgordeIndexBijBOT[BOT];

            if (r is int)
                {
                return (int)r;
                }
            else
                {
                return -1;
                }
            }

        /// <summary>
        /// Checks the BOT table for initialisation, since Initieer builds both tables together, and
        /// gives -1 for a DOT that appeared in no BOT.
        /// </summary>
        public static int NaarVolgordeIndex(DOTInfo DOT)
            {
            if (mVolgordeIndexBijBOT == null)
                {
                throw new CYMELIAException("Klasse niet geinitieerd.");
                }
            if (DOT == null)
                {
                throw new CYMELIAArgumentNullException("Geen DOT aangeleverd.");
                }

            object r = mVolgordeIndexBijDOT[DOT];

            if (r is int)
                {
                return (int)r;
                }
            else
                {
                return -1;
                }
            }

        /// <summary>
        /// Returns the merkserie-first variant when DotMerkserieVooraanTonen is true. A BOT missing
        /// from the table yields null, because the Hashtable indexer returns null and "as string"
        /// keeps it.
        /// </summary>
        public string GeefDOTsFormatString(BOTInfo BOT)
            {
            if (mVolgordeIndexBijBOT == null)
                {
                throw new CYMELIAException("Klasse niet geinitieerd.");
                }
            if (BOT == null)
                {
                throw new CYMELIAArgumentNullException("Geen BOT aangeleverd.");
                }

            if (this.DotMerkserieVooraanTonen)
                {
                return mDOTsFormatStringMerkSerieBijBOT[BOT] as string;
                }
            else
                {
                return mDOTsFormatStringBijBOT[BOT] as string;
                }
            }

        /// <summary>
        /// Returns the EBO variant, which has a trailing placeholder when the BOT has kenmerk DOTs,
        /// and ignores DotMerkserieVooraanTonen.
        /// </summary>
        public string GeefEBOFormatString(BOTInfo BOT)
            {
            if (mVolgordeIndexBijBOT == null)
                {
                throw new CYMELIAException("Klasse niet geinitieerd.");
                }
            if (BOT == null)
                {
                throw new CYMELIAArgumentNullException("Geen BOT aangeleverd.");
                }

            return mEBOFormatStringBijBOT[BOT] as string;
            }



        /// <summary>
        /// string.Compare uses the current culture, unlike the natural comparison below, which
        /// compares digit runs by value.
        /// </summary>
        public int Compare(DOInfo x, DOInfo y)
            {
            return string.Compare(x.SysNaam, y.SysNaam);
            }

        public int CompareNatural(DOInfo x, DOInfo y)
            {
            return StrCmpLogicalW(x.SysNaam, y.SysNaam);
            }

        public int Compare(EigInfo x, EigInfo y)
            {
            return string.Compare(x.SysNaam, y.SysNaam);
            }

        private void VervangSorteerKaraktersVrijTekenen(string x, string y, ref string strX, ref string strY)
            {
            string seperator = "|";
            for (int i = 0; i < cAantalWhiteSpacesInEBOAfbeelding * 2; i++)
                {
                seperator += " ";
                }
            seperator += "|";
            string left = x.Replace(seperator, "|-|");
            string right = y.Replace(seperator, "|-|");

            seperator = "";
            for (int i = 0; i < (cAantalWhiteSpacesInEBOAfbeelding); i++)
                {
                seperator += " ";
                }
            seperator += "|";

            x = left.Replace(seperator, "-|");
            y = right.Replace(seperator, "-|");
            strX = x;
            strY = y;
            }

        /// <summary>
        /// Compares the formatted text of both collections, so the result follows
        /// DotMerkserieVooraanTonen: with the merkserie DOT first, that DOT's text decides before
        /// any other.
        /// </summary>
        public int Compare(EBOVerzInfo x, EBOVerzInfo y)
            {
            string xString = x.ToString(this.GeefDOTsFormatString(x.BOT));
            string yString = y.ToString(this.GeefDOTsFormatString(y.BOT));

            return string.Compare(xString, yString);
            }

        /// <summary>
        /// Uses the EBO format string, so this order does not depend on DotMerkserieVooraanTonen.
        /// </summary>
        public int Compare(EBOVerzInfo.EBOInfo x, EBOVerzInfo.EBOInfo y)
            {
            string xString = x.ToString(this.GeefEBOFormatString(x.BOT));
            string yString = y.ToString(this.GeefEBOFormatString(y.BOT));

            return string.Compare(xString, yString);
            }

        /// <summary>
        /// The same text as Compare, compared naturally, so "serie 9" comes before "serie 10".
        /// </summary>
        public int CompareNatural(EBOVerzInfo.EBOInfo x, EBOVerzInfo.EBOInfo y)
            {
            return StrCmpLogicalW(x.ToString(this.GeefEBOFormatString(x.BOT)), y.ToString(this.GeefEBOFormatString(y.BOT)));
            }

        /// <summary>
        /// Orders by name with the current culture.
        /// </summary>
        private int Compare(BedrInfo x, BedrInfo y)
            {
            return string.Compare(x.Naam, y.Naam);
            }

        /// <summary>
        /// The rules apply in turn: smaller AfstandTotBron first; then, if enabled, "vrij tekenen"
        /// entries after others; then entries whose MinPopulariteit is 88, 89 or 90 after all
        /// others, ordered by that value and by formatted text when equal. Among the rest, the
        /// entry that matches more selected DOSels comes first, and formatted text settles ties. A
        /// null list throws.
        /// </summary>
        public void Sorteer(List<EBOVerzInfo> EBOVerzs)
            {
            if (EBOVerzs == null)
                {
                throw new CYMELIAArgumentNullException("Geen EBO-verzamelingen aangeleverd.");
                }

            EBOVerzs.Sort((x, y) =>
            {
                //Zet EBOs met een grotere afstand tot de bron onderaan
                if (x.AfstandTotBron != y.AfstandTotBron)
                    {
                    if (x.AfstandTotBron < y.AfstandTotBron)
                        {
                        return -1;
                        }
                    else
                        {
                        return 1;
                        }
                    }

                //'Uit productie', 'Archief' en 'Alleen voor het toetsen van bouwmodellen' onderaan tonen
                int x_ordePopulariteit = x.MinPopulariteit;
                int y_ordePopulariteit = y.MinPopulariteit;

                // Example with the switch on: for two collections at the same distance with texts
                // "Wand | vrij tekenen" and "Wand | Kalk", neither with status popularity, the
                // second sorts first. When both or neither contain the text, the later rules
                // decide.
                if (ZoekController.VrijTekenenEBOsOnderaanSorteren)
                    {
                    if ((x_ordePopulariteit != cPopUitProductie && x_ordePopulariteit != cPopGeenCouranteData && x_ordePopulariteit != cPopArchief) && (y_ordePopulariteit != cPopUitProductie && y_ordePopulariteit != cPopGeenCouranteData && y_ordePopulariteit != cPopArchief))
                        {
                        // Check voor "vrij tekenen"
                        string x_ebo_string = x.ToString(this.GeefDOTsFormatString(x.BOT));
                        string y_ebo_string = y.ToString(this.GeefDOTsFormatString(y.BOT));
                        if (x_ebo_string.ToLower().Contains(cVrijTekenenDoNaam) || y_ebo_string.ToLower().Contains(cVrijTekenenDoNaam))
                            {
                            if (!x_ebo_string.ToLower().Contains(cVrijTekenenDoNaam) || !y_ebo_string.ToLower().Contains(cVrijTekenenDoNaam))
                                {
                                if (x_ebo_string.ToLower().Contains(cVrijTekenenDoNaam))
                                    {
                                    return 1;
                                    }
                                else
                                    {
                                    return -1;
                                    }
                                }
                            }
                        }
                    }

                // xDOs and yDOs count the DOSel undo entries that share at least one DO ID with
                // each collection's non-kenmerk DOs; they are used only for entries outside the
                // status group.
                int xDOs = 0;
                int yDOs = 0;
                //'Uit productie' onderaan tonen
                if (x_ordePopulariteit == cPopUitProductie || x_ordePopulariteit == cPopGeenCouranteData || x_ordePopulariteit == cPopArchief)
                    {
                    if (y_ordePopulariteit != cPopUitProductie && y_ordePopulariteit != cPopGeenCouranteData && y_ordePopulariteit != cPopArchief)
                        {
                        return 1;
                        }
                    else
                        {
                        if (x_ordePopulariteit == y_ordePopulariteit)
                            {
                            return Compare(x, y);
                            }
                        else
                            {
                            if (x_ordePopulariteit >= y_ordePopulariteit)
                                {
                                return 1;
                                }
                            else
                                {
                                return -1;
                                }
                            }
                        }
                    }
                else if (y_ordePopulariteit == cPopUitProductie || y_ordePopulariteit == cPopGeenCouranteData || y_ordePopulariteit == cPopArchief)
                    {
                    if (x_ordePopulariteit != cPopUitProductie && x_ordePopulariteit != cPopGeenCouranteData && x_ordePopulariteit != cPopArchief)
                        {
                        return -1;
                        }
                    else
                        {
                        if (x_ordePopulariteit == y_ordePopulariteit)
                            {
                            return Compare(x, y);
                            }
                        else
                            {
                            if (x_ordePopulariteit >= y_ordePopulariteit)
                                {
                                return 1;
                                }
                            else
                                {
                                return -1;
                                }
                            }
                        }
                    }
                else
                    {
                    // With two selected DOSels, a collection matching both scores 2 and sorts
                    // before one matching only the first.
                    foreach (ISel Selectie in this.UndoLijst)
                        {
                        if (Selectie is DOSel)
                            {
                            if (ZijnZelfdeDOsAanwezig(x.NonKenmerkDOs, Selectie as DOSel))
                                {
                                xDOs++;
                                }
                            if (ZijnZelfdeDOsAanwezig(y.NonKenmerkDOs, Selectie as DOSel))
                                {
                                yDOs++;
                                }
                            }
                        }

                    if (xDOs < yDOs)
                        {
                        return 1;
                        }
                    else if (xDOs > yDOs)
                        {
                        return -1;
                        }
                    else
                        {
                        return this.Compare(x, y);
                        }
                    }

            });
            }

        /// <summary>
        /// Compares by ID, so distinct DOInfo objects with the same ID count as the same DO.
        /// </summary>
        private static bool IsZelfdeDOAanwezig(List<DOInfo> DOInfos, DOInfo teZoekenDOInfo)
            {
            bool gevonden = false;
            foreach (DOInfo doInfo in DOInfos)
                {
                if (teZoekenDOInfo.ID == doInfo.ID)
                    {
                    gevonden = true;
                    break;
                    }
                }
            return gevonden;
            }

        /// <summary>
        /// True when any DO of the collection has an ID in DOSel.DOs; an empty collection or an
        /// empty DOSel gives false.
        /// </summary>
        private static bool ZijnZelfdeDOsAanwezig(System.Collections.ObjectModel.ReadOnlyCollection<DOInfo> DOInfos, DOSel DOSel)
            {
            bool gevonden = false;
            foreach (DOInfo doInfo in DOInfos)
                {
                if (IsZelfdeDOAanwezig(DOSel.DOs, doInfo))
                    {
                    gevonden = true;
                    break;
                    }
                }
            return gevonden;
            }

        /// <summary>
        /// Looks up the popularity of each EBO through DataExtractor. An empty collection gives 0
        /// here and int.MaxValue from GeefMinPopulariteitEBOVerz.
        /// </summary>
        public static int GeefMaxPopulariteitEBOVerz(EBOVerzInfo eboVerz)
            {
            int max = 0;
            foreach (var eboInfo in eboVerz.EBOs)
                {
                if (GeefPopulariteitEBOInfo(eboInfo) > max)
                    max = GeefPopulariteitEBOInfo(eboInfo);
                }
            return max;
            }

        public static int GeefMinPopulariteitEBOVerz(EBOVerzInfo eboVerz)
            {
            int min = int.MaxValue;
            foreach (var eboInfo in eboVerz.EBOs)
                {
                if (GeefPopulariteitEBOInfo(eboInfo) < min)
                    min = GeefPopulariteitEBOInfo(eboInfo);
                }
            return min;
            }

        public static int GeefPopulariteitEBOInfo(EBOVerzInfo.EBOInfo EBOInfo)
            {
            return DataExtractor.GeefPopulariteitBO(EBOInfo.BOID);
            }

        public void Sorteer(List<EBOVerzInfo.EBOInfo> EBOs)
            {
            if (EBOs == null)
                {
                throw new CYMELIAArgumentNullException("Geen EBO's aangeleverd.");
                }

            // Same ordering as the collection sort, except that status entries are compared by
            // popularity, and entries with the same status value fall back to natural order.
            // Selection matches are counted against only the first DO
            // of each DOSel, and the final tiebreak is natural (numeric-aware) order.
            EBOs.Sort((x, y) =>
            {
                //Zet EBOs met een grotere afstand tot de bron onderaan
                if (x.AfstandTotBron != y.AfstandTotBron)
                    {
                    if (x.AfstandTotBron < y.AfstandTotBron)
                        {
                        return -1;
                        }
                    else
                        {
                        return 1;
                        }
                    }
                //De EBO's worden onderaan weergegeven op populariteit
                int x_Populariteit = x.Populariteit;
                int y_Populariteit = y.Populariteit;

                if (ZoekController.VrijTekenenEBOsOnderaanSorteren)
                    {
                    if ((x_Populariteit != cPopUitProductie && x_Populariteit != cPopGeenCouranteData && x_Populariteit != cPopArchief) && (y_Populariteit != cPopUitProductie && y_Populariteit != cPopGeenCouranteData && y_Populariteit != cPopArchief))
                        {
                        // Check voor "vrij tekenen"
                        string x_ebo_string = x.ToString(this.GeefDOTsFormatString(x.BOT));
                        string y_ebo_string = y.ToString(this.GeefDOTsFormatString(y.BOT));
                        if (x_ebo_string.ToLower().Contains(cVrijTekenenDoNaam) || y_ebo_string.ToLower().Contains(cVrijTekenenDoNaam))
                            {
                            if (!x_ebo_string.ToLower().Contains(cVrijTekenenDoNaam) || !y_ebo_string.ToLower().Contains(cVrijTekenenDoNaam))
                                {
                                if (x_ebo_string.ToLower().Contains(cVrijTekenenDoNaam))
                                    {
                                    return 1;
                                    }
                                else
                                    {
                                    return -1;
                                    }
                                }
                            }
                        }
                    }

                //'Uit productie', 'Archief' en 'Alleen voor het toetsen van bouwmodellen' onderaan tonen
                if (x_Populariteit == cPopUitProductie || x_Populariteit == cPopGeenCouranteData || x_Populariteit == cPopArchief)
                    {
                    if (y_Populariteit != cPopUitProductie && y_Populariteit != cPopGeenCouranteData && y_Populariteit != cPopArchief)
                        {
                        return 1;
                        }
                    else
                        {
                        if (x_Populariteit == y_Populariteit)
                            {
                            return this.CompareNatural(x, y);
                            }
                        if (x_Populariteit >= y_Populariteit)
                            {
                            return 1;
                            }
                        else
                            {
                            return -1;
                            }
                        }
                    }
                else if (y_Populariteit == cPopUitProductie || y_Populariteit == cPopGeenCouranteData || y_Populariteit == cPopArchief)
                    {
                    return -1;
                    }

                int xDOs = 0;
                int yDOs = 0;
                // Matching uses Contains on the list from GeefDOs, so it relies on DOInfo equality
                // rather than on the ID comparison used by the other overloads.
                foreach (ISel Selectie in this.UndoLijst)
                    {
                    if (Selectie is DOSel)
                        {
                        if (x.GeefDOs().Contains((Selectie as DOSel).DOs[0]))
                            {
                            xDOs++;
                            }
                        if (y.GeefDOs().Contains((Selectie as DOSel).DOs[0]))
                            {
                            yDOs++;
                            }
                        }
                    }

                if (xDOs < yDOs)
                    {
                    return 1;
                    }
                else if (xDOs > yDOs)
                    {
                    return -1;
                    }
                else
                    {
                    return this.CompareNatural(x, y);
                    }
            });
            }

        /// <summary>
        /// Sorts a copy of the collection's EBOs into EBOs and leaves EBOVerz untouched. There is
        /// no distance key: after the optional "vrij tekenen" rule, entries with status popularity
        /// 88, 89 or 90 go last, ordered by value and then by natural kenmerk name. Among the rest,
        /// entries whose KenmerkDO is in a selected DOSel come first, and then the natural order of
        /// the kenmerk DO names decides.
        /// </summary>
        public void Sorteer(EBOVerzInfo EBOVerz, out List<EBOVerzInfo.EBOInfo> EBOs)
            {
            if (EBOVerz == null)
                {
                throw new CYMELIAArgumentNullException("Geen EBO-verzameling aangeleverd.");
                }

            EBOs = new List<EBOVerzInfo.EBOInfo>(EBOVerz.EBOs);
            EBOs.Sort((x, y) =>
            {
                //Zet EBOs met een hogere populariteit onderaan
                int x_Populariteit = x.Populariteit;
                int y_Populariteit = y.Populariteit;

                if (ZoekController.VrijTekenenEBOsOnderaanSorteren)
                    {
                    if ((x_Populariteit != cPopUitProductie && x_Populariteit != cPopGeenCouranteData && x_Populariteit != cPopArchief) && (y_Populariteit != cPopUitProductie && y_Populariteit != cPopGeenCouranteData && y_Populariteit != cPopArchief))
                        {
                        // Check voor "vrij tekenen"
                        string x_ebo_string = x.ToString(this.GeefDOTsFormatString(x.BOT));
                        string y_ebo_string = y.ToString(this.GeefDOTsFormatString(y.BOT));
                        if (x_ebo_string.ToLower().Contains(cVrijTekenenDoNaam) || y_ebo_string.ToLower().Contains(cVrijTekenenDoNaam))
                            {
                            if (!x_ebo_string.ToLower().Contains(cVrijTekenenDoNaam) || !y_ebo_string.ToLower().Contains(cVrijTekenenDoNaam))
                                {
                                if (x_ebo_string.ToLower().Contains(cVrijTekenenDoNaam))
                                    {
                                    return 1;
                                    }
                                else
                                    {
                                    return -1;
                                    }
                                }
                            }
                        }
                    }


                // Set when any DOSel in the undo list holds a DO with the same ID as the entry's
                // KenmerkDO.
                bool xKenmerkAanwezig = false;
                bool yKenmerkAanwezig = false;

                //Kijk of de kenmerken reeds zijn geselecteerd. Zijn reeds geselecteerd, zet ze dan boven.
                foreach (ISel Selectie in this.UndoLijst)
                    {
                    if (Selectie is DOSel)
                        {
                        if (IsZelfdeDOAanwezig((Selectie as DOSel).DOs, x.KenmerkDO))
                            {
                            xKenmerkAanwezig = true;
                            }
                        if (IsZelfdeDOAanwezig((Selectie as DOSel).DOs, y.KenmerkDO))
                            {
                            yKenmerkAanwezig = true;
                            }
                        }
                    }

                //'Uit productie', 'Archief' en 'Alleen voor het toetsen van bouwmodellen' onderaan tonen
                if (x_Populariteit == cPopUitProductie || x_Populariteit == cPopGeenCouranteData || x_Populariteit == cPopArchief)
                    {
                    if (y_Populariteit != cPopUitProductie && y_Populariteit != cPopGeenCouranteData && y_Populariteit != cPopArchief)
                        {
                        return 1;
                        }
                    else
                        {
                        if (x_Populariteit == y_Populariteit)
                            {
                            return CompareNatural(x.KenmerkDO, y.KenmerkDO);
                            }
                        else
                            {
                            if (x_Populariteit >= y_Populariteit)
                                {
                                return 1;
                                }
                            else
                                {
                                return -1;
                                }
                            }
                        }
                    }
                else if (y_Populariteit == cPopUitProductie || y_Populariteit == cPopGeenCouranteData || y_Populariteit == cPopArchief)
                    {
                    if (x_Populariteit != cPopUitProductie && x_Populariteit != cPopGeenCouranteData && x_Populariteit != cPopArchief)
                        {
                        return -1;
                        }
                    else
                        {
                        if (x_Populariteit == y_Populariteit)
                            {
                            return CompareNatural(x.KenmerkDO, y.KenmerkDO);
                            }
                        else
                            {
                            if (x_Populariteit >= y_Populariteit)
                                {
                                return 1;
                                }
                            else
                                {
                                return -1;
                                }
                            }
                        }
                    }

                // Example: when x's kenmerk is not selected and y's is, the result is 1, so y
                // comes first; when both or neither are selected, the natural order of the kenmerk
                // names decides.
                if (!xKenmerkAanwezig)
                    {
                    if (yKenmerkAanwezig)
                        {
                        return 1;
                        }
                    }

                if (xKenmerkAanwezig && !yKenmerkAanwezig)
                    {
                    return -1;
                    }

                return this.CompareNatural(x.KenmerkDO, y.KenmerkDO);
            });
            }

        //Bedr's sorteren op informatievlaggen
        public void Sorteer(List<BedrInfo> Bedrs)
            {
            if (Bedrs == null)
                {
                throw new CYMELIAArgumentNullException("Geen Bedr's aangeleverd.");
                }

            // Entries with UitgebreidTonen true sort first; within the same value, those with
            // HeeftProducten true come first; then names decide, using the current culture.
            Bedrs.Sort((x, y) =>
            {
                if (x.UitgebreidTonen == y.UitgebreidTonen)
                    {
                    if (x.HeeftProducten == y.HeeftProducten)
                        {
                        return this.Compare(x, y);
                        }
                    else
                        {
                        if (!x.HeeftProducten)
                            {
                            return 1;
                            }
                        else
                            {
                            return -1;
                            }
                        }
                    }
                else
                    {
                    if (!x.UitgebreidTonen)
                        {
                        return 1;
                        }
                    else
                        {
                        return -1;
                        }
                    }
            });

            //'Abstract' eerst tonen
            if (Bedrs.Contains(BedrInfo.AbstractBedr))
                {
                // Moved to the front after sorting, so AbstractBedr always comes first when
                // present.
                Bedrs.Remove(BedrInfo.AbstractBedr);
                Bedrs.Insert(0, BedrInfo.AbstractBedr);
                }
            }

        //Zoekmachine om te kijken of een bepaalde instantie is te herstellen
        /// <summary>
        /// Geeft een Hersteld bronobject of een lijst met DOSelecties terug om alsnog een object te vinden
        /// </summary>
        /// <param name="bronInstantie">Het te herstellen bronobject</param>
        /// <param name="instantiesModel"></param>
        /// <param name="hersteldeInstantie">Indien hersteld een nieuw instantie object</param>
        /// <param name="EBOVerzs">De evt gevonden BO's als het herstellen niet is gelukt</param>
        /// <param name="DOSelecties">De evt gevonden DOSelecties als het herstellen niet is gelukt</param>
        /// <returns></returns>
        public int HerstelIncompleteInstantie(DhObject.DhInstantie bronInstantie, DhGebouwModel.DhInstantiesModel instantiesModel, out DhObject.DhInstantie hersteldeInstantie, out List<EBOVerzInfo> EBOVerzs, out List<DOSel> DOSelecties)
            {
            //1. Null alle parameters zodat ze bij fout altijd goed worden terug gegeven!!!
            hersteldeInstantie = null;
            // The out values start as a null instance, null EBOVerzs and an empty DOSelecties
            // list, which is what early returns hand back. The return value is 1 when the instance
            // is kept or rebuilt from a single match, 0 when no non-kenmerk DOSels remain, and
            // otherwise the number of EBOs found by the last search.
            EBOVerzs = null;
            DOSelecties = new List<DOSel>();

            //2. Haal alle deelobjecten op van het bronobject
            DhObject.DhDbObjectenLijst alleDeelObjecten = bronInstantie.GeefDeelObjecten();

            //3. Bereken de volledige bron, zoals die hier te zien is
            /*
             * C=Constructie          12345
             * O=Opbouw               ..345
             * I=Instantie            .2345
             */
            DhObject.DhBouwObject bronBouwObj = Zoektocht.Model[bronInstantie.BronVerwijzing] as DhObject.DhBouwObject;
            // Checks for an intact instance: the leading deel-objects that belong to the source BO
            // are counted until the first one that does not. If the count equals the source's
            // number of deel-object items, the instance is returned unchanged with 1. Example: a
            // source with four items and an instance whose first four deel-objects all belong to
            // it gives 4 = 4, while a foreign third deel-object stops the count at 2.
            if (bronBouwObj != null)
                {
                int agtOverEind = 0; //Alle deelobjecten die gelijk zijn aan het einde van wat in de opbouw wordt vervangen
                for (int i = 0; i < alleDeelObjecten.Count; i++)
                    {
                    if (!bronBouwObj.HeeftDeelObject((alleDeelObjecten[i] as DhObject.DhDeelObject)))
                        {
                        //Als het deelobject niet in het bronobject zit gaan we ervanuit dat de rest van het collection gelijk is
                        break;
                        }
                    else
                        {
                        agtOverEind++;
                        }
                    }
                //4. Bereken of B het volledige bron onderdeel is van C
                //----------------------------------------------------------
                if (agtOverEind == ((LorsaLin.DhBasisObjectenLijst)bronBouwObj.GeefDeelObjectItems()).Count)
                    {
                    hersteldeInstantie = bronInstantie;
                    return 1;
                    }
                }

            //5. Maak Collectie met DOsels
            List<DOInfo> nietKenmerkDOInfosUitInstantie = new List<DOInfo>();
            DOInfo KenmerkDOInfosUitInstantie = null;
            DOInfo GroepsKenmerkDOInfosUitInstantie = null;
            List<DOSel> DOSels = new List<DOSel>();
            // Each deel-object must be known in DOInfo.DOBijDOID, or CYMELIAUnknownObjectException
            // is thrown. Non-kenmerk DOs become single-DO DOSels in instance order; of the kenmerk
            // and groepskenmerk DOs, only the last one seen of each kind is kept.
            for (int i = 0; i < alleDeelObjecten.Count; i++)
                {

                DOInfo doinfo = DOInfo.DOBijDOID[alleDeelObjecten[i].ObjectId] as DOInfo;
                if (doinfo == null)
                    {
                    throw new CYMELIAUnknownObjectException("Onbekend deelobject aangetroffen met ID: " + alleDeelObjecten[i].ObjectId);
                    }
                if (!doinfo.DOT.IsKenmerk && !doinfo.DOT.IsGroepsKenmerk)
                    {
                    if (doinfo.SysNaam.Length > 0)
                        {
                        nietKenmerkDOInfosUitInstantie.Add(doinfo);
                        }
                    DOSel dos = new DOSel(doinfo, doinfo.SysNaam, false);
                    DOSels.Add(dos);
                    }
                else if (doinfo.DOT.IsKenmerk)
                    {
                    KenmerkDOInfosUitInstantie = doinfo;
                    }
                else if (doinfo.DOT.IsGroepsKenmerk)
                    {
                    GroepsKenmerkDOInfosUitInstantie = doinfo;
                    }
                }

            //We willen 'Geen Grenzen' en DB_BoMaar uitsluiten omdat deze later weer worden toegevoegd en hierdoor wel wordt gevonden.
            DorviNo.DhDbKlasseEnum[] teVerwijderenDOTKlasseEnums =
                {
                        DorviNo.DhDbKlasseEnum.ASGBECGrensDOT,
                        DorviNo.DhDbKlasseEnum.ASGBECKPMetGrenzenDOT,
                        DorviNo.DhDbKlasseEnum.ASGBECKPMetMateriaalAlleenGrens,
                        DorviNo.DhDbKlasseEnum.BoMaarDOT,
                        DorviNo.DhDbKlasseEnum.ASG_MCS_KoelplafondXmlGrensDOT,
                        DorviNo.DhDbKlasseEnum.ASGTermos_ND1_WandGrensDOT,
                        DorviNo.DhDbKlasseEnum.ASGTermos_ND1_PlafondGrensDOT,
                        DorviNo.DhDbKlasseEnum.ASG_Termos_old_WandGrensDOT,
                        DorviNo.DhDbKlasseEnum.ASG_Termos_old_PlafondGrensDOT,
                        DorviNo.DhDbKlasseEnum.ASG_Termos_old_VloerGrensDOT,
                        DorviNo.DhDbKlasseEnum.ASGKVK_OS_MaterialenSchachtGrensDOT,
                        DorviNo.DhDbKlasseEnum.ASGKVK_OS_LWTPleisterWandGrensDOT,
                        DorviNo.DhDbKlasseEnum.ASGKVK_OS_LWTPleisterPlafondGrensDOT,
                        DorviNo.DhDbKlasseEnum.ASGKVK_OS_LWTPleisterVloerGrensDOT,
                        DorviNo.DhDbKlasseEnum.ASGKVK_OS_LWTStalenWandGrensDOT
                };

            // The popularity limit for every search below is the opbouw BO limit 92, passed to
            // ZoekMetDOs.
            bool kleiner = false;
            int aantalDOInfoTePakken = cBOMinPopOpbouw;
            int aantalGevonden = 0;
            List<DOSel> kenmerkDOSels = new List<DOSel>(5);

            // The kenmerk is tried alone first, and a single EBO found rebuilds the instance from
            // it and returns 1. If several are found and a groepskenmerk exists, both are tried
            // together; several again moves only the groepskenmerk into DOSels. Without a
            // groepskenmerk, the kenmerk itself moves into DOSels. When a search finds nothing,
            // the DOSels tried are not added to DOSels.
            if (KenmerkDOInfosUitInstantie != null)
                {
                DOSel aKenmerkDOsel = new DOSel(KenmerkDOInfosUitInstantie, KenmerkDOInfosUitInstantie.SysNaam, false);
                kenmerkDOSels.Add(aKenmerkDOsel);
                EBOVerzs = ZoekMetDOs(kenmerkDOSels, aantalDOInfoTePakken);

                aantalGevonden = EBOVerzInfo.GeefAantalEBOs(EBOVerzs);
                if (aantalGevonden == 1)
                    {
                    hersteldeInstantie = InstantieManager.MaakInstantie(Zoektocht.Model, EBOVerzInfo.KiesEersteEBOMetAfstandTotBron(EBOVerzs), instantiesModel);
                    return 1;
                    }
                else if (aantalGevonden > 0)
                    {
                    if (GroepsKenmerkDOInfosUitInstantie != null)
                        {
                        DOSel groepsKenmerkDOsel = new DOSel(GroepsKenmerkDOInfosUitInstantie, GroepsKenmerkDOInfosUitInstantie.SysNaam, false);
                        kenmerkDOSels.Add(groepsKenmerkDOsel);
                        EBOVerzs = ZoekMetDOs(kenmerkDOSels, aantalDOInfoTePakken);

                        aantalGevonden = EBOVerzInfo.GeefAantalEBOs(EBOVerzs);
                        if (aantalGevonden == 1)
                            {
                            hersteldeInstantie = InstantieManager.MaakInstantie(Zoektocht.Model, EBOVerzInfo.KiesEersteEBOMetAfstandTotBron(EBOVerzs), instantiesModel);
                            return 1;
                            }
                        else if (aantalGevonden > 0)
                            {
                            kenmerkDOSels.Remove(groepsKenmerkDOsel);
                            DOSels.Add(groepsKenmerkDOsel);
                            }
                        }
                    else
                        {
                        kenmerkDOSels.Remove(aKenmerkDOsel);
                        DOSels.Add(aKenmerkDOsel);
                        }
                    }
                }
            else if (GroepsKenmerkDOInfosUitInstantie != null)
                {
                DOSel groepsKenmerkDOsel = new DOSel(GroepsKenmerkDOInfosUitInstantie, GroepsKenmerkDOInfosUitInstantie.SysNaam, false);
                kenmerkDOSels.Add(groepsKenmerkDOsel);
                EBOVerzs = ZoekMetDOs(kenmerkDOSels, aantalDOInfoTePakken);

                aantalGevonden = EBOVerzInfo.GeefAantalEBOs(EBOVerzs);
                if (aantalGevonden == 1)
                    {
                    hersteldeInstantie = InstantieManager.MaakInstantie(Zoektocht.Model, EBOVerzInfo.KiesEersteEBOMetAfstandTotBron(EBOVerzs), instantiesModel);
                    return 1;
                    }
                else if (aantalGevonden > 0)
                    {
                    kenmerkDOSels.Remove(groepsKenmerkDOsel);
                    DOSels.Add(groepsKenmerkDOsel);
                    }
                }


            //6. Kijk wat meest lokale overeenkomst is van de bron en de opbouw door te zoeken naar: met alles, kenmerk, groepskenmerk
            //De bron moet altijd minimaal een x aantal DO's:
            //-Zoeken
            if (DOSels.Count == 0)
                {
                // An instance made only of kenmerk DOs has no DOSels and ends here with 0, keeping
                // EBOVerzs from the last kenmerk search, if any.
                return 0;
                }
            // Each pass searches with all DOSels. On zero hits with more than one DOSel, it drops
            // a DOSel holding a DO of a listed class and retries. Classes are tried in list order,
            // and for the first class present the last DOSel holding it is removed, because the
            // inner break leaves only the DO loop. Example: [A, G, B], where G holds an
            // ASGBECGrensDOT DO, becomes [A, B] after a pass without hits. The loop ends on a hit,
            // when no listed class is left, or at one DOSel.
            do
                {
                kleiner = false;
                EBOVerzs = ZoekMetDOs(DOSels, aantalDOInfoTePakken);
                aantalGevonden = EBOVerzInfo.GeefAantalEBOs(EBOVerzs);
                if (aantalGevonden == 0 && DOSels.Count > 1)//dan terug naar een niveau omhoog
                    {
                    int dosSelIndex = -1;

                    //Eerst Grenzen of BomaarDOT verwijderen
                    foreach (DorviNo.DhDbKlasseEnum klasseToVerwijderen in teVerwijderenDOTKlasseEnums)
                        {
                        //Welke verwijderen wij, kijken of het object in de dossellenlijst is aangetroffen
                        for (int i = 0; i < DOSels.Count; i++)
                            {
                            foreach (DOInfo doinfo in DOSels[i].DOs)
                                {
                                if (doinfo.DOT.KlasseEnum == klasseToVerwijderen)
                                    {
                                    dosSelIndex = i;
                                    kleiner = true;
                                    break;
                                    }
                                }
                            }
                        if (dosSelIndex != -1)
                            {
                            break;
                            }
                        }
                    if (dosSelIndex != -1) //is er toch weer 1 ontbrekend dan toch weer op die manier een object selecteren
                        {
                        DOSels.RemoveAt(dosSelIndex);
                        }
                    else
                        {
                        break;
                        }
                    }
                } while (aantalGevonden <= 0 && DOSels.Count > 0 && kleiner == true);

            //Bij 0 gevonden, 1 gevonden DOsels terug geven en antwoord 'geen verandering', anders hersteld
            if (aantalGevonden > 0)
                DOSelecties.AddRange(DOSels);

            // With several EBOs and a source reference, the EBO whose BOID equals BronVerwijzing
            // is chosen; with exactly one, KiesEersteEBOMetAfstandTotBron picks it. If nothing is
            // chosen, hersteldeInstantie stays null while the count is still returned, and
            // DOSelecties holds the DOSels used whenever hits were found.
            if (EBOVerzInfo.GeefAantalEBOs(EBOVerzs) > 0)
                {
                EBOVerzInfo.EBOInfo uiteindeLijke_bron = null;
                if ((EBOVerzInfo.GeefAantalEBOs(EBOVerzs) > 1) && (bronInstantie.BronVerwijzing != System.Guid.Empty))
                    {
                    foreach (var ebos in EBOVerzs)
                        {
                        foreach (var bronId in ebos.EBOs)
                            {
                            if (bronId.BOID == bronInstantie.BronVerwijzing)
                                {
                                uiteindeLijke_bron = bronId;
                                break;
                                }
                            }
                        }
                    }
                else if (EBOVerzInfo.GeefAantalEBOs(EBOVerzs) == 1)
                    {
                    uiteindeLijke_bron = EBOVerzInfo.KiesEersteEBOMetAfstandTotBron(EBOVerzs);
                    }
                if (uiteindeLijke_bron != null)
                    {
                    hersteldeInstantie = InstantieManager.MaakInstantie(Zoektocht.Model, uiteindeLijke_bron, instantiesModel);
                    }
                }
            //Geef het aantal BO's terug dat gevonden is.
            //Zit er niks in de lijst dan geen stijlverlies, DOSelecties waren al Minimaal
            return aantalGevonden;
            }

        //Zoeken naar een BO met een kenmerk als enige criterium
        public EBOVerzInfo.EBOInfo ZoekViaKenmerk(string guid)
            {
            // The string must parse as a Guid, or the Guid constructor throws FormatException. The
            // DO is searched alone with limit 92. With exactly one EBO, the method returns the
            // first EBO of the first collection at distance 0, or null when that single EBO lies
            // at another distance. An unknown DO or no hits returns null.
            List<EBOVerzInfo> ebov = new List<EBOVerzInfo>();
            List<DOSel> DOSelecties = new List<DOSel>();


            Guid id = new Guid(guid);
            DOInfo doinfo = DOInfo.DOBijDOID[id] as DOInfo;

            int aantalDOInfoTePakken = cBOMinPopOpbouw;


            if (doinfo != null)
                {
                DOSel doSelKenmerk = new DOSel(doinfo, doinfo.SysNaam, false);
                List<DOSel> DOSelsKenmerk = new List<DOSel>(5);
                DOSelsKenmerk.Add(doSelKenmerk);

                ebov = ZoekMetDOs(DOSelsKenmerk, aantalDOInfoTePakken);

                int rv = EBOVerzInfo.GeefAantalEBOs(ebov);
                if (rv == 1)
                    {
                    List<EBOVerzInfo> lijstmetRv = ebov.Where(x => x.AfstandTotBron == 0).ToList();
                    EBOVerzInfo.EBOInfo eboRv = null;
                    if (lijstmetRv.Count > 0)
                        {
                        eboRv = lijstmetRv[0].EBOs[0];
                        }
                    return eboRv;
                    }
                else if (rv > 0)
                    {
                    // With several hits, the DO moves into DOSelecties. The loop below then holds
                    // one DOSel, so it runs a single search and returns a result only when exactly
                    // one EBO is found.
                    DOSelsKenmerk.Remove(doSelKenmerk);
                    DOSelecties.Add(doSelKenmerk);
                    }
                }

            DorviNo.DhDbKlasseEnum[] teVerwijderenDOTKlasseEnums =
                {
                        DorviNo.DhDbKlasseEnum.ASGBECGrensDOT,
                        DorviNo.DhDbKlasseEnum.ASGBECKPMetGrenzenDOT,
                        DorviNo.DhDbKlasseEnum.ASGBECKPMetMateriaalAlleenGrens,
                        DorviNo.DhDbKlasseEnum.BoMaarDOT,
                        DorviNo.DhDbKlasseEnum.ASG_MCS_KoelplafondXmlGrensDOT,
                        DorviNo.DhDbKlasseEnum.ASGTermos_ND1_WandGrensDOT,
                        DorviNo.DhDbKlasseEnum.ASGTermos_ND1_PlafondGrensDOT,
                        DorviNo.DhDbKlasseEnum.ASG_Termos_old_WandGrensDOT,
                        DorviNo.DhDbKlasseEnum.ASG_Termos_old_PlafondGrensDOT,
                        DorviNo.DhDbKlasseEnum.ASG_Termos_old_VloerGrensDOT,
                        DorviNo.DhDbKlasseEnum.ASGKVK_OS_MaterialenSchachtGrensDOT,
                        DorviNo.DhDbKlasseEnum.ASGKVK_OS_LWTPleisterWandGrensDOT,
                        DorviNo.DhDbKlasseEnum.ASGKVK_OS_LWTPleisterPlafondGrensDOT,
                        DorviNo.DhDbKlasseEnum.ASGKVK_OS_LWTPleisterVloerGrensDOT,
                        DorviNo.DhDbKlasseEnum.ASGKVK_OS_LWTStalenWandGrensDOT
                };

            int aantalGevonden = 0;
            bool kleiner;

            if (DOSelecties.Count == 0)
                return null;

            do
                {
                kleiner = false;
                ebov = ZoekMetDOs(DOSelecties, aantalDOInfoTePakken);
                aantalGevonden = EBOVerzInfo.GeefAantalEBOs(ebov);
                if (aantalGevonden == 0 && DOSelecties.Count > 1)//dan terug naar een niveau omhoog
                    {
                    int dosSelIndex = -1;

                    //Eerst Grenzen of BomaarDOT verwijderen
                    foreach (DorviNo.DhDbKlasseEnum klasseToVerwijderen in teVerwijderenDOTKlasseEnums)
                        {
                        //Welke verwijderen wij, kijken of het object in de dossellenlijst is aangetroffen
                        for (int i = 0; i < DOSelecties.Count; i++)
                            {
                            foreach (DOInfo doinfoSel in DOSelecties[i].DOs)
                                {
                                if (doinfoSel.DOT.KlasseEnum == klasseToVerwijderen)
                                    {
                                    dosSelIndex = i;
                                    kleiner = true;
                                    break;
                                    }
                                }
                            }
                        if (dosSelIndex != -1)
                            {
                            break;
                            }
                        }
                    if (dosSelIndex != -1) //is er toch weer 1 ontbrekend dan toch weer op die manier een object selecteren
                        {
                        DOSelecties.RemoveAt(dosSelIndex);
                        }
                    else
                        {
                        break;
                        }
                    }
                } while (aantalGevonden <= 0 && DOSelecties.Count > 0 && kleiner == true);

            if (aantalGevonden > 0)
                {
                EBOVerzInfo.EBOInfo uiteindeLijke_bron = null;
                if (aantalGevonden == 1)
                    {
                    uiteindeLijke_bron = EBOVerzInfo.KiesEersteEBOMetAfstandTotBron(ebov);
                    }
                if (uiteindeLijke_bron != null)
                    {
                    return uiteindeLijke_bron;
                    }
                }
            return null;
            }

        /// <summary>
        /// Runs a throwaway standard Zoektocht. Its BOT list is made of the BOTs of the first
        /// DOSel's DOs only, all DOSels are selected, and EBOs are requested for the BOTs that have
        /// active EBOs under the given limit. DOSels must not be empty, since DOSels[0] is read.
        /// The session is closed before returning, and the controller's own search is untouched.
        /// </summary>
        private List<EBOVerzInfo> ZoekMetDOs(List<DOSel> DOSels, int BOMinPopStandaard)
            {
            List<EBOVerzInfo> ebov = null;
            Zoektocht zoektocht = new Zoektocht();


            //selecteer alle bots waarin de huidige DOinfo's aanwezig zijn
            List<BOTInfo> xybo = new List<BOTInfo>();
            foreach (var x3 in DOSels[0].DOs)
                {
                xybo.Add(x3.DOT.BOT);
                }


            zoektocht.BOTLijst = new System.Collections.ObjectModel.ReadOnlyCollection<BOTInfo>(xybo);
            zoektocht.SelecteerDOs(DOSels);
            List<Guid> guidbots = new List<BOTInfo>(zoektocht.GeefBOTsVanActieveEBOs(BOMinPopStandaard)).ConvertAll(delegate(BOTInfo ConvBOT)
            {
                return ConvBOT.ID;
            });
            ebov = zoektocht.GeefActieveEBOs(guidbots, BOMinPopStandaard);
            zoektocht.SluitSessie();
            return ebov;
            }

        //Zoekmachine om te kijken of een bepaalde opbouwinstantie is te herstellen
        public bool IsOpbouwInstantieGeldig(List<DOInfo> NonKenmerkDOs, DOInfo KenmerkDO)
            {
            // Works like IsEBOSelectieGeldig, but the candidate must also have a KenmerkDO with
            // the same ID as KenmerkDO. Example: non-kenmerk DOs {A, B} with kenmerk K accept a
            // candidate {A, B} with kenmerk K and reject one with kenmerk L.
            bool geldig = false;

            List<DOInfo> eboInfoNonKenmerkDOs = NonKenmerkDOs;
            // Active EBOs come from the current search over all BOTs, with the usual BedrLijst and
            // distance filters of GeefActieveEBOs.
            List<Guid> allBOTs = new List<BOTInfo>(BOTInfo.BOTDOTDOBoom).ConvertAll(ConvBOT => ConvBOT.ID);

            foreach (EBOVerzInfo eboVerzInfo in GeefActieveEBOs(allBOTs))
                {
                foreach (EBOVerzInfo.EBOInfo eboInfo in eboVerzInfo.EBOs)
                    {
                    int aantal = 0;
                    List<DOInfo> doInfos = eboInfo.GeefNonKenmerkDOs();
                    for (int i = 0; i < doInfos.Count; i++)
                        {
                        if (eboInfoNonKenmerkDOs.Where(doInfo => doInfo.ID == doInfos[i].ID).Count() > 0)
                            {
                            aantal++;
                            }
                        }

                    if ((aantal == eboInfoNonKenmerkDOs.Count) && (eboInfo.KenmerkDO.ID == KenmerkDO.ID))
                        {
                        geldig = true;
                        break;
                        }
                    }

                if (geldig)
                    {
                    break;
                    }
                }
            return geldig;
            }

        #endregion       
        }
    }
