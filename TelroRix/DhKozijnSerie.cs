/*
 * Holds one window-frame series and turns its stored profile objects into the profile, pasvorm,
 * glazing and infill lists that the construction code picks from. A series is built either from a
 * database object or from a deelobject. Lees drives the load in a fixed order: LeesProfielen
 * queries the session's search API and files each found instance into a typed list,
 * BepaalPasvormSponningen derives pasvorm lists from those profiles, MaakBeglazingsystemen pairs
 * the pasvormen with glass profiles, and three Maak methods build infills once each behind flags.
 * Static events report load and parametrisation progress, and much of the work reads or changes
 * the current session from DhKozijnSessieFactory.Huidig().
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using CYMELIA;
using LorsaLin;
using DhDbData;
using static DhDbData.DhDbZoekApi;
using DhDbData.Info;
using TelroRix;
using DhObject;
using Zoektocht = CYMELIA.Zoektocht;

namespace TelroRix
{
    #region Serie
    // 30.06.19 - gebruik van Query: vanaf nu worden K0 profielen herkend.

    /// <summary>
    /// De stamboom van een kozijnserie begint bij het kozijnserie deelobject, dat onttrokken moet worden aan het huidige kozijnmodel gekoppeld aan een sessie.
    /// Deze kozijnserie is de basis voor het kozijnconstructieproces.
    /// </summary>
    [DebuggerDisplay("{Naam}")]
    public class DhKozijnSerie
    {
        private const string mKlasseNaam = "TelroRix.DhKozijnSerie";
        private const int mKlasseVersie = 1;

        #region delegates
        /// <summary>
        /// Handler signatures for the static events below; both parametrisation delegates share one
        /// event-args type, and so do the three load delegates.
        /// </summary>
        public delegate void ProfielenParametriserenCompletedDelegate(object sender, DhKozijnProfielenParametriserenEventArgs e);
        public delegate void ProfielenParametriserenStartedDelegate(object sender, DhKozijnProfielenParametriserenEventArgs e);
        public delegate void SerieInlezenCompletedDelegate(object sender, DhKozijnSerieInlezenEventArgs e);
        public delegate void SerieInlezenFailedDelegate(object sender, DhKozijnSerieInlezenEventArgs e);
        public delegate void SerieInlezenStartedDelegate(object sender, DhKozijnSerieInlezenEventArgs e);
        #endregion

        #region events
        /// <summary>
        /// These events are static, so a handler attached here hears every series instance. Lees
        /// raises Started before reading and then either Completed or Failed. It raises none of the
        /// three when the series was already read.
        /// </summary>
        public static event SerieInlezenStartedDelegate SerieInlezenStarted;
        public static event SerieInlezenCompletedDelegate SerieInlezenCompleted;
        public static event SerieInlezenFailedDelegate SerieInlezenFailed;
        /// <summary>
        /// Parametriseer raises these around each call, with the same profile, kopie and overig
        /// values in the started and the completed event arguments.
        /// </summary>
        public static event ProfielenParametriserenStartedDelegate ProfielenParametriserenStarted;
        public static event ProfielenParametriserenCompletedDelegate ProfielenParametriserenCompleted;
        #endregion

        #region Velden

        #region Kozijn-deelobject-velden
        // Delen van deze klasse zijn op basis van deelobjecten. Daarom hebben we 2 verschillende 'initial states':
        private List<DhKozijnProfielKader> mKozijnProfielen = new List<DhKozijnProfielKader>();
        /// <summary>
        /// The public properties hand out these same list objects, so a caller that adds to one
        /// changes the series itself. LeesProfielen fills the profile lists, and the Bepaal and
        /// Maak methods fill the pasvorm, glazing and infill lists.
        /// </summary>
        private List<DhKozijnProfielWissel> mWisselProfielen = new List<DhKozijnProfielWissel>();
        /// <summary>
        /// Holds both door and window turning sashes. LeesProfielen adds profiles of the Vleugel,
        /// Deur and Raam soorten here, and IsDeurVleugel and IsRaamVleugel tell them apart.
        /// </summary>
        private List<DhKozijnProfielVleugel> mVleugelDraaiProfielen = new List<DhKozijnProfielVleugel>(); //Voor deuren
        /// <summary>
        /// HeeftVullingVleugelTaats reads this list and GeefAlleProfielen includes it;
        /// LeesProfielen does not add to it or to the tuimel list below.
        /// </summary>
        private List<DhKozijnProfielVleugel> mVleugelTaatsProfielen = new List<DhKozijnProfielVleugel>();
        private List<DhKozijnProfielVleugel> mVleugelTuimelProfielen = new List<DhKozijnProfielVleugel>();
        private List<DhKozijnProfielStolp> mStolpProfielen = new List<DhKozijnProfielStolp>();
        private List<DhKozijnProfielStolpVleugel> mStolpVleugelProfielen = new List<DhKozijnProfielStolpVleugel>();
        private List<DhKozijnProfielGlaslat> mGlaslatten = new List<DhKozijnProfielGlaslat>();
        private List<DhKozijnProfielGlasroede> mGlasroeden = new List<DhKozijnProfielGlasroede>();
        private List<DhKozijnProfielGlaszetting> mGlaszettingsprofielen = new List<DhKozijnProfielGlaszetting>();
        private List<DhKozijnProfielTocht> mTochtprofielen = new List<DhKozijnProfielTocht>();
        /// <summary>
        /// Stretching rectangles found by LeesProfielen; MaakRekkendeRechthoeken wraps each one in
        /// an infill kept in mVullingRekkendeRechthoeken.
        /// </summary>
        private List<DhKozijnRekkendeRechthoek> mRekkendeRechthoeken = new List<DhKozijnRekkendeRechthoek>();
        /// <summary>
        /// Glazing systems for fixed fields and for sashes. MaakBeglazingsystemen replaces both on
        /// every call. The vast list also feeds MaakVullingVast and HeefVullingVast.
        /// </summary>
        private List<DhKozijnBeglazingsysteem> mBeglazingVast = new List<DhKozijnBeglazingsysteem>();
        private List<DhKozijnBeglazingsysteem> mBeglazingVleugel = new List<DhKozijnBeglazingsysteem>();
        /// <summary>
        /// BepaalPasvormSponningen replaces each of these four pasvorm lists with a new list on
        /// every call.
        /// </summary>
        private List<DhKozijnPasvorm> mPasvormSponningen = new List<DhKozijnPasvorm>();
        private List<DhKozijnPasvorm> mPasvormBeglazingVast = new List<DhKozijnPasvorm>();
        private List<DhKozijnPasvorm> mPasvormBeglazingVleugel = new List<DhKozijnPasvorm>();
        private List<DhKozijnPasvorm> mPasvormGat = new List<DhKozijnPasvorm>();
        /// <summary>
        /// Infill caches. Each one is built once by its Maak method and then kept, because the
        /// matching Gemaakt flag below stays true. The properties that expose them start that build
        /// on their first read.
        /// </summary>
        private List<DhKozijnVullingVast> mVullingVast = new List<DhKozijnVullingVast>();
        private List<DhKozijnVullingDraai> mVullingVleugelRaam = new List<DhKozijnVullingDraai>();
        private List<DhKozijnVullingDraai> mVullingVleugelDeur = new List<DhKozijnVullingDraai>();
        private List<DhKozijnVullingRekkendeRechthoek> mVullingRekkendeRechthoeken = new List<DhKozijnVullingRekkendeRechthoek>();

        /// <summary>
        /// Only the deelobject constructor sets these codes. The database-object constructor leaves
        /// all three empty, so HoofdMateriaal then gives Onbekend and IsBuitenkozijnSerie looks
        /// only at the name.
        /// </summary>
        private string mCadcodeGrondstof = string.Empty;
        private string mKenmerkendeGrondstof = string.Empty;
        private string mLaag = string.Empty;
        /// <summary>
        /// Starts true; only a constructor given populariteit 89 turns it off. There is no setter,
        /// so the choice holds for the object's whole life.
        /// </summary>
        private bool mMagOpslaan = true;

        /// <summary>
        /// Each constructor sets one of these two fields. Id, Naam and the Info properties read the
        /// database object first and fall back to the deelobject.
        /// </summary>
        private DhDbAlgObject mDbObject;
        private DhDeelObject mDeelobject;
        /// <summary>
        /// mIngelezen guards the whole Lees sequence and mSerieProfielenGelezen guards only
        /// LeesProfielen; the three Gemaakt flags latch their infill builds. Nothing in this class
        /// sets any of them back to false, Reset included.
        /// </summary>
        private bool mIngelezen;
        private bool mSerieProfielenGelezen;
        private bool mVullingVastGemaakt;
        private bool mVullingVleugelDraaiGemaakt;
        private bool mVullingRekkendeRechthoekGemaakt;
        /// <summary>
        /// LeesProfielen sets this from the kleur item of each found instance that has one, so the
        /// last such instance wins. KleurBereik and KanKleuren read it.
        /// </summary>
        private DhItemEigenschap mKleurEigenschap;
        /// <summary>
        /// Not computed in this class; it is only set and read through Uwaarde.
        /// </summary>
        private double? mUwaarde;
        #endregion

        #endregion Velden

        #region Constructors
        /// <summary>
        /// Builds a series around a stored database object. A populariteit of 89 turns off saving,
        /// which IsBeperktInGebruik reports; any other value leaves MagOpslaan true. Grondstof,
        /// cadcode and laag stay empty.
        /// </summary>
        public DhKozijnSerie(DhDbAlgObject dbObject, int populariteit)
        {
            this.mDbObject = dbObject;
            if (populariteit == 89)
            {
                this.mMagOpslaan = false;
            }
        }

        /// <summary>
        /// Builds a series from a deelobject plus its material and layer codes. cadcodeGrondstof
        /// drives HoofdMateriaal and laag feeds IsBuitenkozijnSerie. The same populariteit 89 rule
        /// applies as in the other constructor.
        /// </summary>
        public DhKozijnSerie(DhDeelObject deelobjectSerie, string grondstof, string cadcodeGrondstof, string laag, int populariteit)
        {
            this.mDeelobject = deelobjectSerie;
            this.mKenmerkendeGrondstof = grondstof;
            this.mCadcodeGrondstof = cadcodeGrondstof;
            this.mLaag = laag;
            if (populariteit == 89)
            {
                this.mMagOpslaan = false;
            }

        }
        #endregion

        #region Eigenschappen
        #region Info-eigenschappen
        /// <summary>
        /// Looks up a fixed property of the series object in the current project. When neither a
        /// database object nor a deelobject is set, the lookup runs with Guid.Empty. Every read
        /// queries again; nothing is cached.
        /// </summary>
        public DhDbData.Info.DhDbInfoEigenschap InfoMerk
        {
            get
            {
                Guid id = Guid.Empty;
                if (this.DbObject != null) id = this.DbObject.Id;
                else if (this.mDeelobject != null) id = this.mDeelobject.ObjectId;
                return DhDbEigenschap.Lees(id, new Guid("f315ed5a-7681-493b-82ee-ffbb70861df8"), Zoektocht.DBProjectID, 0);
            }
        }

        /// <summary>
        /// Same lookup as InfoMerk, but for a different fixed property id.
        /// </summary>
        public DhDbData.Info.DhDbInfoEigenschap InfoSerie
        {
            get
            {
                Guid id = Guid.Empty;
                if (this.DbObject != null) id = this.DbObject.Id;
                else if (this.mDeelobject != null) id = this.mDeelobject.ObjectId;
                return DhDbEigenschap.Lees(id, new Guid("96487b24-a116-463b-9d09-0d410a2e5ea8"), Zoektocht.DBProjectID, 0);
            }
        }
        #endregion Info-eigenschappen

        /// <summary>
        /// Reads mBeglazingVast, so it stays false until MaakBeglazingsystemen has found at least
        /// one fixed glazing system.
        /// </summary>
        public bool HeefVullingVast { get { return (mBeglazingVast.Count > 0); } }
        public bool HeeftVullingVleugelDraai { get { return (this.HeeftVullingVleugelDeur || this.HeeftVullingVleugelRaam); } }
        /// <summary>
        /// Before MaakVullingVleugelDraai has run, the answer comes from the raw sash profiles:
        /// true if any has IsDeurVleugel. Afterwards it comes from the built door infills. Those
        /// can be fewer, because sets that do not close or have no fitting glazing are dropped. So
        /// the answer can turn from true to false once the infills exist.
        /// </summary>
        public bool HeeftVullingVleugelDeur
        {
            get
            {
                if (mVullingVleugelDraaiGemaakt)
                {
                    return (mVullingVleugelDeur.Count > 0);
                }
                else
                {
                    return mVleugelDraaiProfielen.FindAll(delegate(DhKozijnProfielVleugel c) { return c.IsDeurVleugel; }).Count > 0;
                }
            }
        }
        /// <summary>
        /// Same switch as HeeftVullingVleugelDeur: raw sash profiles with IsRaamVleugel before the
        /// build, the built window infills after it.
        /// </summary>
        public bool HeeftVullingVleugelRaam
        {
            get
            {
                if (mVullingVleugelDraaiGemaakt)
                {
                    return (mVullingVleugelRaam.Count > 0);
                }
                else
                {
                    return mVleugelDraaiProfielen.Find(delegate(DhKozijnProfielVleugel c) { return c.IsRaamVleugel; }) != null;
                }
            }
        }
        /// <summary>
        /// Always false; this series offers no sliding infills.
        /// </summary>
        public bool HeeftVullingVleugelSchuif { get { return false; } }
        public bool HeeftVullingVleugelTaats { get { return (mVleugelTaatsProfielen.Count > 0); } }
        public bool HeeftVullingVleugelTuimel { get { return (mVleugelTuimelProfielen.Count > 0); } }

        /// <summary>
        /// The setters are private, and MaakBeglazingsystemen writes the backing fields directly
        /// instead of using them.
        /// </summary>
        public List<DhKozijnBeglazingsysteem> BeglazingsystemenVast
        {
            get { return mBeglazingVast; }
            private set { this.mBeglazingVast = value; }
        }
        public List<DhKozijnBeglazingsysteem> BeglazingsystemenVleugel
        {
            get { return mBeglazingVleugel; }
            private set { this.mBeglazingVleugel = value; }
        }
        public string CadcodeGrondstof
        {
            get { return mCadcodeGrondstof; }
            private set { this.mCadcodeGrondstof = value; }
        }

        public DhDbAlgObject DbObject
        {
            get { return this.mDbObject; }
        }

        /// <summary>
        /// The setter is public, so a caller can swap the whole list. LeesProfielen itself replaces
        /// it with a sorted copy.
        /// </summary>
        public List<DhKozijnProfielGlaslat> Glaslatten
        {
            get { return mGlaslatten; }
            set { this.mGlaslatten = value; }
        }
        public List<DhKozijnProfielGlasroede> Glasroeden
        {
            get { return mGlasroeden; }
            set { this.mGlasroeden = value; }
        }
        public List<DhKozijnProfielGlaszetting> Glaszettingsprofielen
        {
            get { return mGlaszettingsprofielen; }
            set { this.mGlaszettingsprofielen = value; }
        }
        /// <summary>
        /// Maps the two-character cadcode to a main material; two different codes both map to
        /// Kunststof. Example: "MA" gives Aluminium, while the empty code left by the
        /// database-object constructor gives Onbekend. The match is exact and case-sensitive, so
        /// "ma" also gives Onbekend.
        /// </summary>
        public DhKozijnHoofdMateriaalEnum HoofdMateriaal
        {
            get
            {
                switch (this.CadcodeGrondstof)
                {
                    case "MA":
                        return DhKozijnHoofdMateriaalEnum.Aluminium;
                    case "H-":
                        return DhKozijnHoofdMateriaalEnum.Hout;
                    case "K-":
                    case "K0":
                        return DhKozijnHoofdMateriaalEnum.Kunststof;
                    case "MS":
                        return DhKozijnHoofdMateriaalEnum.Staal;
                    default:
                        return DhKozijnHoofdMateriaalEnum.Onbekend;
                }
            }
        }

        /// <summary>
        /// Uses the database object id first, then the deelobject's ObjectId, and otherwise
        /// Guid.Empty. LeesProfielen uses this id as the BDMS search criterion.
        /// </summary>
        public Guid Id
        {
            get
            {
                if (this.DbObject != null) return this.DbObject.Id;
                else if (this.mDeelobject != null) return mDeelobject.ObjectId;
                return Guid.Empty;
            }
        }
        /// <summary>
        /// True exactly when MagOpslaan is false, which happens only when a constructor was given
        /// populariteit 89.
        /// </summary>
        public bool IsBeperktInGebruik
        {
            get
            {
                bool isBeperkt = false;
                if (!this.MagOpslaan)
                {
                    isBeperkt = true;
                }
                return isBeperkt;
            }
        }
        /// <summary>
        /// Treats a series as an inner frame when its layer code contains "32" anywhere or its name
        /// contains "binnen" in any case. Example: laag "K32", or the name "Serie Binnendeur",
        /// gives false. Laag "K30" with the name "Serie 70" gives true. Laag must not be null here.
        /// </summary>
        public bool IsBuitenkozijnSerie
        {
            get
            {
                if ((this.Laag.Contains("32"))
                    || (this.Naam.IndexOf("binnen", StringComparison.InvariantCultureIgnoreCase) >= 0))
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Reports only that LeesProfielen has finished; pasvormen, glazing and infills may still
        /// be unbuilt. Use Lees to run the full sequence.
        /// </summary>
        public bool IsGelezen
        {
            get
            {
                return mSerieProfielenGelezen;
            }
        }

        public string KenmerkendeGrondstof
        {
            get { return mKenmerkendeGrondstof; }
        }
        public List<DhKozijnProfielKader> Kozijnprofielen
        {
            get { return mKozijnProfielen; }
            private set { this.mKozijnProfielen = value; }
        }

        /// <summary>
        /// Gives the strictest range of the kleur property, or null when no colour property was
        /// found or it has no range.
        /// </summary>
        public DhBereik KleurBereik
        {
            get
            {
                if (mKleurEigenschap != null)
                {
                    DhBereik bereik = mKleurEigenschap.StrengsteBereik;
                    if (bereik != null)
                    {
                        return bereik;
                    }
                }
                return null;
            }
        }

        public DhItemEigenschap KleurEigenschap
        {
            get { return mKleurEigenschap; }
            set { this.mKleurEigenschap = value; }
        }
        /// <summary>
        /// True only when a colour range exists and is marked bouwkundig. Each check goes through
        /// KleurBereik again, which reads mKleurEigenschap.
        /// </summary>
        public bool KanKleuren()
        {
            if (KleurBereik == null)
            {
                return false;
            }
            if (KleurBereik.IsBouwkundig)
            {
                return true;
            }
            return false;
        }

        public string Laag
        {
            get { return mLaag; }
            private set { this.mLaag = value; }
        }
        public bool MagOpslaan
        {
            get { return mMagOpslaan; }
        }
        /// <summary>
        /// Takes the name from the same source as Id, and gives an empty string when neither source
        /// is set.
        /// </summary>
        public string Naam
        {
            get
            {
                if (this.DbObject != null) return this.DbObject.Naam;
                else if (this.mDeelobject != null) return this.mDeelobject.Naam;
                return string.Empty;
            }
        }
        public List<DhKozijnPasvorm> PasvormBeglazingVast
        {
            get { return mPasvormBeglazingVast; }
            private set { this.mPasvormBeglazingVast = value; }
        }
        public List<DhKozijnPasvorm> PasvormBeglazingVleugel
        {
            get { return mPasvormBeglazingVleugel; }
            private set { this.mPasvormBeglazingVleugel = value; }
        }
        public List<DhKozijnPasvorm> PasvormGaten
        {
            get { return mPasvormGat; }
            private set { this.mPasvormGat = value; }
        }
        public List<DhKozijnPasvorm> PasvormSponningen
        {
            get { return mPasvormSponningen; }
            private set { this.mPasvormSponningen = value; }
        }
        public List<DhKozijnRekkendeRechthoek> RekkendeRechthoeken
        {
            get { return mRekkendeRechthoeken; }
            private set { this.mRekkendeRechthoeken = value; }
        }
        public List<DhKozijnProfielStolp> StolpProfielen
        {
            get { return mStolpProfielen; }
            private set { this.mStolpProfielen = value; }
        }

        public List<DhKozijnProfielStolpVleugel> StolpVleugelProfielen
        {
            get { return mStolpVleugelProfielen; }
            private set { this.mStolpVleugelProfielen = value; }
        }
        public List<DhKozijnProfielTocht> Tochtprofielen
        {
            get { return mTochtprofielen; }
            set { this.mTochtprofielen = value; }
        }
        public double? Uwaarde
        {
            get { return mUwaarde; }
            set { this.mUwaarde = value; }
        }

        public List<DhKozijnProfielVleugel> VleugelDraaiProfielen
        {
            get { return this.mVleugelDraaiProfielen; }
            private set { this.mVleugelDraaiProfielen = value; }
        }

        public List<DhKozijnProfielVleugel> VleugelTaatsProfielen
        {
            get { return this.mVleugelTaatsProfielen; }
            private set { this.mVleugelTaatsProfielen = value; }
        }
        public List<DhKozijnProfielVleugel> VleugelTuimelProfielen
        {
            get { return this.mVleugelTuimelProfielen; }
            private set { this.mVleugelTuimelProfielen = value; }
        }

        /// <summary>
        /// The first read builds the stretching-rectangle infills. If that happens before
        /// LeesProfielen has filled RekkendeRechthoeken, the result stays empty for good, because
        /// the build flag latches.
        /// </summary>
        public List<DhKozijnVullingRekkendeRechthoek> VullingRekkendeRechthoeken
        {
            get
            {
                MaakRekkendeRechthoeken();
                return mVullingRekkendeRechthoeken;
            }
        }

        /// <summary>
        /// Same lazy build for fixed infills. It needs MaakBeglazingsystemen to have run first, or
        /// it latches an empty list. Lees calls the steps in the right order.
        /// </summary>
        public List<DhKozijnVullingVast> VullingVast
        {
            get
            {
                MaakVullingVast();
                return mVullingVast;
            }
        }
        /// <summary>
        /// Deur and Raam share one build, so reading either property fills both lists.
        /// </summary>
        public List<DhKozijnVullingDraai> VullingVleugelDeur
        {
            get
            {
                MaakVullingVleugelDraai();
                return mVullingVleugelDeur;
            }
        }
        public List<DhKozijnVullingDraai> VullingVleugelRaam
        {
            get
            {
                MaakVullingVleugelDraai();
                return mVullingVleugelRaam;
            }
        }
        public List<DhKozijnProfielWissel> Wisselprofielen
        {
            get { return this.mWisselProfielen; }
            private set { this.mWisselProfielen = value; }
        }
        #endregion Eigenschappen

        #region Methods
        /// <summary>
        /// Rebuilds the four pasvorm lists from the current kader, wissel and sash profiles. It
        /// must run after LeesProfielen and before MaakBeglazingsystemen, which reads
        /// PasvormBeglazingVast and PasvormBeglazingVleugel. Sponningen, fixed glazing and gaten
        /// come from kader plus wissel profiles; sash glazing comes only from the draai profiles.
        /// No flag guards it, so each call recomputes.
        /// </summary>
        public void BepaalPasvormSponningen()
        {
            if (DhKozijnSessieFactory.Huidig().Trace)
            {
                DhKozijnSessieFactory.Huidig().Errors.Trace("Bepaal pasvorm sponningen");
            }
            DateTime start = DateTime.Now;
            // The old list is emptied and then replaced by a new one, so callers still holding the
            // old sponning list see it empty.
            this.PasvormSponningen.Clear();
            List<DhKozijnProfiel> profielen = new List<DhKozijnProfiel>();
            // Cast needs every element to be a DhKozijnProfiel. The combined list is only a local
            // input for the sponning calculation.
            profielen.AddRange(this.Kozijnprofielen.Cast<DhKozijnProfiel>());
            profielen.AddRange(this.Wisselprofielen.Cast<DhKozijnProfiel>());
            PasvormSponningen = DhKozijnPasvorm.MaakLijstPasvormSponningen(profielen);
            PasvormBeglazingVast = DhKozijnPasvorm.MaakLijstPasvormGlaszettingVast(Kozijnprofielen, Wisselprofielen);
            PasvormBeglazingVleugel = DhKozijnPasvorm.MaakLijstPasvormGlaszettingVleugel(VleugelDraaiProfielen);
            PasvormGaten = DhKozijnPasvorm.MaakLijstPasvormGat(Kozijnprofielen, Wisselprofielen);

            if (DhKozijnSessieFactory.Huidig().Trace)
            {
                DhKozijnSessieFactory.Huidig().Errors.Trace(string.Format("Pasvorm sponningen bepaald in {0} ms.",
                        (DateTime.Now - start).TotalMilliseconds.Afronden()));
            }
        }
        /// <summary>
        /// Picks a fixed instance id by main material and asks the instance manager for the
        /// abstract frame profile of that material. Onbekend falls back to the same id as Hout.
        /// </summary>
        public DhInstantie GeefAbstractKozijnKozijnprofiel()
        {
            string id = string.Empty;
            switch (this.HoofdMateriaal)
            {
                case DhKozijnHoofdMateriaalEnum.Hout:
                    id = "80bc5a7f-f03f-4341-b320-d4a3f1f70c9a";
                    break;
                case DhKozijnHoofdMateriaalEnum.Kunststof:
                    id = "a3d93c0b-5c59-4972-a169-03c17ae02d66";
                    break;
                case DhKozijnHoofdMateriaalEnum.Staal:
                    id = "d81514b5-71f3-4594-9554-1f0cfd4c1a7f";
                    break;
                case DhKozijnHoofdMateriaalEnum.Aluminium:
                    id = "59924cbf-a980-46d6-814e-8bcf1bc1fd57";
                    break;
                default:
                    id = "80bc5a7f-f03f-4341-b320-d4a3f1f70c9a";
                    break;
            }
            return DhKozijnInstantieManager.MaakInstantieAbstractKozijnKozijnprofiel(id);
        }
        /// <summary>
        /// Gathers every profile list into one new list, in a fixed type order from the glass
        /// profiles to the wissel profiles. Changing the returned list does not touch the series.
        /// </summary>
        public List<DhKozijnBasisObject> GeefAlleProfielen()
        {
            List<DhKozijnBasisObject> alleProfielen = new List<DhKozijnBasisObject>();
            alleProfielen.AddRange(this.Glaslatten);
            alleProfielen.AddRange(this.Glasroeden);
            alleProfielen.AddRange(this.Glaszettingsprofielen);
            alleProfielen.AddRange(this.Kozijnprofielen);
            alleProfielen.AddRange(this.StolpProfielen);
            alleProfielen.AddRange(this.StolpVleugelProfielen);
            alleProfielen.AddRange(this.Tochtprofielen);
            alleProfielen.AddRange(this.VleugelDraaiProfielen);
            alleProfielen.AddRange(this.VleugelTaatsProfielen);
            alleProfielen.AddRange(this.VleugelTuimelProfielen);
            alleProfielen.AddRange(this.Wisselprofielen);
            return alleProfielen;
        }

        /// <summary>
        /// Returns the distinct Uitvoering values of the frame profiles, in the order of the sorted
        /// Kozijnprofielen list. The result is empty before LeesProfielen has run.
        /// </summary>
        public List<string> GeefUitvoeringen()
        {
            List<string> result = new List<string>();
            result = this.Kozijnprofielen.Select(c => c.Uitvoering).Distinct().ToList();
            return result;
        }

        /// <summary>
        /// Runs the full load once: profiles, pasvormen, glazing systems, then the three infill
        /// kinds, each step reading what the one before built. It returns true on success and on
        /// every later call. On an exception it raises SerieInlezenFailed and returns false without
        /// rethrowing. mIngelezen then stays false, so the next call tries again.
        /// </summary>
        public bool Lees()
        {
            DhKozijnSerie actieveSerie = null;

            try
            {
                if (!this.mIngelezen)
                {
                    if (SerieInlezenStarted != null)
                    {
                        SerieInlezenStarted(this, new DhKozijnSerieInlezenEventArgs(this));
                    }
                    // Dit stukje is toegevoegd om de model-synchronisatie fouten op te lossen:
                    actieveSerie = DhKozijnSessieFactory.Huidig().ActieveSerie;
                    // This series is the session's active series while it loads. The earlier
                    // active series is put back afterwards, but only when there was one; if none
                    // was active, this series stays active.
                    DhKozijnSessieFactory.Huidig().ActieveSerie = this;

                    // Order matters. BepaalPasvormSponningen needs the profile lists,
                    // MaakBeglazingsystemen needs the pasvorm lists, and MaakVullingVast and
                    // MaakVullingVleugelDraai need the glazing systems. Running the vulling steps
                    // early would latch empty lists.
                    LeesProfielen();
                    BepaalPasvormSponningen();
                    MaakBeglazingsystemen();
                    MaakVullingVast();
                    MaakVullingVleugelDraai();
                    MaakRekkendeRechthoeken();
                    // Set only after every step has succeeded, so a failed step leaves the series
                    // to be read again on the next Lees.
                    this.mIngelezen = true;
                    if (actieveSerie != null) DhKozijnSessieFactory.Huidig().ActieveSerie = actieveSerie;
                    if (SerieInlezenCompleted != null)
                    {
                        SerieInlezenCompleted(this, new DhKozijnSerieInlezenEventArgs(this));
                    }
                }
                return true;
            }
            catch
            {
                // Same restore as on success, so that after a failure a series that was active
                // before is active again.
                if (actieveSerie != null) DhKozijnSessieFactory.Huidig().ActieveSerie = actieveSerie;
                if (SerieInlezenFailed != null)
                {
                    SerieInlezenFailed(this, new DhKozijnSerieInlezenEventArgs(this));
                }
                return false;
            }
        }
        /// <summary>
        /// Queries the session's search API for the instances that belong to this series and files
        /// each into the profile list of its soort. It then sorts the lists and records one message
        /// for each missing kind. It runs once per object: mSerieProfielenGelezen is set at the
        /// end, even when messages were added. On failure it clears the saved active series,
        /// empties the profile lists through Reset and rethrows as DhKozijnException.
        /// </summary>
        public void LeesProfielen()
        {
            if (DhKozijnSessieFactory.Huidig().Trace)
            {
                DhKozijnSessieFactory.Huidig().Errors.Trace(string.Format("Lees profielen van serie {0}.", this.Naam));
            }
            DateTime t = DateTime.Now;

            if (!this.mSerieProfielenGelezen)
            {
                List<Guid> doIds = new List<Guid>();
                doIds.Add(this.Id);
                doIds.AddRange(GeefDeelobjecten());

                try
                    {
                    List<iDhDbZoekDeelOpdracht> opdrachten = new List<iDhDbZoekDeelOpdracht>();
                    // The search is a batch of steps run in order within the session's search
                    // context. The steps narrow by soort deelobjects (ODSO), by opbouw deelobjects
                    // (ODOPB) and by this series' id (BDMS), then collect the result and finally
                    // reset the search state.
                    DhDbDeelObjectCriteriumZoekDeelOpdracht vindSoortVanDeelobjecten = new DhDbDeelObjectCriteriumZoekDeelOpdracht(DorviNo.DhDbKlasseEnum.ODSO, true, GeefSoortDeelobjecten().ToArray());
                    DhDbDeelObjectCriteriumZoekDeelOpdracht vindOpbouwVanDeelobjecten = new DhDbDeelObjectCriteriumZoekDeelOpdracht(DorviNo.DhDbKlasseEnum.ODOPB, true, GeefOpbouwDeelobjecten().ToArray());
                    DhDbDeelObjectCriteriumZoekDeelOpdracht vindDeelobjecten = new DhDbDeelObjectCriteriumZoekDeelOpdracht(DorviNo.DhDbKlasseEnum.BDMS, true, new Guid[] { this.Id });
                    DhDbGeefZoekResultaatZoekDeelOpdracht geefResultaat = new DhDbGeefZoekResultaatZoekDeelOpdracht(null, false, false);
                    DhDbResetZoekDeelOpdracht resetten = new DhDbResetZoekDeelOpdracht();
                    opdrachten.Add(vindSoortVanDeelobjecten);
                    opdrachten.Add(vindOpbouwVanDeelobjecten);
                    opdrachten.Add(vindDeelobjecten);
                    opdrachten.Add(geefResultaat);
                    opdrachten.Add(resetten);
                    DhDbData.MemoryDb.DhDbDatabaseZoekResultaat reslutaat;
                    // Each returned item is cast to the memory-database result type; null items
                    // are skipped.
                    foreach (var item in DhDbZoekApi.VerwerkZoekDeelOpdrachten(DhKozijnSessieFactory.Huidig().ZoekSessieId, opdrachten).ToArray())
                    {
                        reslutaat = (DhDbData.MemoryDb.DhDbDatabaseZoekResultaat)item;
                        if (reslutaat == null)
                        {
                            continue;
                        }
                        // Each BoZoekRes entry points into DoZoekRes by DoIndex, and entry i owns
                        // the rows up to entry i + 1's DoIndex. The loop stops one short so that i
                        // + 1 stays in range, and the last entry is read only as an end bound.
                        // Example: DoIndex values 0, 3 and 5 give entry 0 rows 0 to 2 and entry 1
                        // rows 3 and 4.
                        for (int i = 0; i < reslutaat.BoZoekRes.Count - 1; i++)
                        {
                            // Entries with populariteit 90, 95 or 96 are the helper objects named
                            // in the labels; they produce no instance.
                            switch (reslutaat.BoZoekRes[i].Populariteit)
                            {
                                case 90: //Opbouw
                                case 95: //Soort
                                case 96: //Deelobject
                                    break;
                                default:
                                    DhBasisGuidLijst dos = new DhBasisGuidLijst();
                                    // Collects this entry's deelobject ids, again leaving out rows
                                    // with populariteit 90, 95 or 96. These ids go to the instance
                                    // manager together with the object id.
                                    for (int j = reslutaat.BoZoekRes[i].DoIndex; j < reslutaat.BoZoekRes[i + 1].DoIndex; j++)
                                    {
                                        byte p = reslutaat.DoZoekRes[j].Populariteit;
                                        switch (p)
                                        {
                                            case 95: //Soort
                                            case 90: //Opbouw
                                            case 96: //Deelobject
                                                break;
                                            default:
                                                dos.Add(reslutaat.DoZoekRes[j].DoId);
                                                break;
                                        }
                                    }
                                    // The instance is built against the session's kozijnmodel; a
                                    // null result is skipped without a message.
                                    DhObject.DhInstantie inst = InstantieManager.MaakInstantie(Zoektocht.Model, reslutaat.BoZoekRes[i].BoId, dos, DhKozijnSessieFactory.Huidig().KozijnModel, null, null, null, null);
                                    if (inst != null)
                                    {
                                        // One instance can carry several soort deelobjects; it is
                                        // then added to every matching list, and ids not listed
                                        // here are ignored. Kader, vleugel, glasroede and
                                        // rekkende-rechthoek soorten go through factory Maak
                                        // methods that can return several entries for one
                                        // instance. The other soorten wrap the instance directly.
                                        foreach (DhDeelObject dodo in ((DhBouwObject)inst).GeefDeelObjecten(DorviNo.DhDbKlasseEnum.ODSO))
                                        {
                                            switch (dodo.ObjectId.ToString())
                                            {
                                                case "893dc4ac-9ff2-4607-a0d4-d5c2b18895c9": //Kozijnprofiel
                                                    Kozijnprofielen.AddRange(DhKozijnProfielKader.Maak(inst));
                                                    break;
                                                case "5ac51bd0-0819-4791-a284-6f75f511c152": //Wisselprofiel
                                                    Wisselprofielen.Add(new DhKozijnProfielWissel(inst));
                                                    break;
                                                case "8d565b7e-9f46-4f1d-bf4c-04899b0a6d05": //Vleugelprofiel
                                                    // The Vleugel, Deur and Raam soorten all end up in
                                                    // VleugelDraaiProfielen; the enum argument tells
                                                    // Maak whether to build door or window sashes.
                                                    VleugelDraaiProfielen.AddRange(DhKozijnProfielVleugel.Maak(inst, DhKozijnVullingDraaiSoortEnum.Deur)); //Vleugelprofiel voor schuifdeur
                                                    break;
                                                case "1177983f-9ded-4c0c-a9eb-90452aa23031": //Deurprofiel
                                                    VleugelDraaiProfielen.AddRange(DhKozijnProfielVleugel.Maak(inst, DhKozijnVullingDraaiSoortEnum.Deur)); //Vleugelprofiel voor deur
                                                    break;
                                                case "e69b85e5-af61-4f28-a54a-3ab9bcfa4eb6": //Raamprofiel
                                                    VleugelDraaiProfielen.AddRange(DhKozijnProfielVleugel.Maak(inst, DhKozijnVullingDraaiSoortEnum.Raam)); //Vleugelprofiel voor raam
                                                    break;
                                                case "565e1816-89ed-4ce5-ab72-69d2c67f6bf8": //Stolpprofiel
                                                    StolpProfielen.Add(new DhKozijnProfielStolp(inst));
                                                    break;
                                                case "c745070b-ff94-4197-9860-cee0241b2cd9": //Stolpvleugelprofiel
                                                    StolpVleugelProfielen.Add(new DhKozijnProfielStolpVleugel(inst));
                                                    break;
                                                case "023b6310-f259-4935-b1bf-554c70f680d3": //Glaslatprofiel
                                                    Glaslatten.Add(new DhKozijnProfielGlaslat(inst));
                                                    break;
                                                case "f1ca4b14-2b12-4a61-8339-44f2702b631e": //Glasroedeprofiel
                                                    Glasroeden.AddRange(DhKozijnProfielGlasroede.Maak(inst));
                                                    break;
                                                case "bbd14850-33db-4924-90ac-2d52baa54418": //Glaszettingsprofiel
                                                    Glaszettingsprofielen.Add(new DhKozijnProfielGlaszetting(inst));
                                                    break;
                                                case "2dcb17f6-00e5-4412-9eb4-45a1c5d38d53": //Tochtprofiel
                                                    Tochtprofielen.Add(new DhKozijnProfielTocht(inst));
                                                    break;
                                                case "1ebaa035-0b2f-452b-b84c-667919382eb4": //Rekkende rechthoek
                                                    string uitvoering = inst.Items["uitvoering"].Waarde as string;
                                                    List<DhKozijnRekkendeRechthoek> rs = DhKozijnRekkendeRechthoek.Maak(inst);
                                                    RekkendeRechthoeken.AddRange(rs);
                                                    break;
                                                default:
                                                    break;
                                            }
                                        }
                                        // Any instance with a kleur eigenschap replaces the series
                                        // colour property, so when several have one, the last one
                                        // processed wins.
                                        DhItem kleurItem = inst.Items["kleur"];
                                        if (kleurItem != null)
                                        {
                                            DhItemEigenschap eig = kleurItem as DhItemEigenschap;
                                            if (eig != null)
                                            {
                                                this.KleurEigenschap = eig;
                                            }
                                        }

                                    }
                                    break;

                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    // On failure the user setting for the active series is cleared and saved, and
                    // Reset empties the profile lists, so the next attempt does not add to
                    // half-filled lists.
                    DhKozijnSessie s = DhKozijnSessieFactory.Huidig();
                    s.GebruikerInstellingen.ActieveSerie = null;
                    s.GebruikerInstellingen.SchrijfInstellingen();
                    this.Reset();
                    if (s.Trace)
                    {
                        s.Errors.Trace(string.Format("Lees profielen afgebroken na {0} ms.",
                            (DateTime.Now - t).TotalMilliseconds.Afronden()));
                    }

                    // The original exception is kept as the inner exception; Lees catches this one
                    // and turns it into a false result.
                    throw new DhKozijnException("Kan geen seriegegevens inlezen.", e);
                }

                if (this.Kozijnprofielen.Count != 0)
                {
                    this.Kozijnprofielen.Select(c => c.VolgNummer).ToList();
                    // Sorts by VolgNummer, then by name, then by the desired Y of sponning A and
                    // then of sponning B. OrderBy is stable, so profiles equal on all keys keep
                    // their found order. The sorted list replaces the field, so a reference taken
                    // to the old list earlier no longer follows the series.
                    this.Kozijnprofielen = this.Kozijnprofielen
                        .OrderBy(x => x.VolgNummer)
                        .ThenBy(s => s.Naam)
                        .ThenBy(c => c.PasvormSponningA.Ygewenst)
                        .ThenBy(c => c.PasvormSponningB.Ygewenst)
                        .ToList();
                }
                if (this.Wisselprofielen.Count != 0)
                {
                    // Same ordering for wissel profiles, with contra pasvormen A and B as the last
                    // keys.
                    this.Wisselprofielen = this.Wisselprofielen
                        .OrderBy(x => x.VolgNummer)
                        .ThenBy(s => s.Naam)
                        .ThenBy(c => c.PasvormContraA.Ygewenst)
                        .ThenBy(c => c.PasvormContraB.Ygewenst)
                        .ToList();
                }
                // The remaining lists are ordered by VolgNummer and then by name only.
                if (this.VleugelDraaiProfielen.Count != 0)
                {
                    this.VleugelDraaiProfielen = this.VleugelDraaiProfielen
                        .OrderBy(x => x.VolgNummer)
                        .ThenBy(s => s.Naam)
                        .ToList();
                }
                if (this.StolpProfielen.Count != 0)
                {
                    this.StolpProfielen = this.StolpProfielen
                        .OrderBy(x => x.VolgNummer)
                        .ThenBy(s => s.Naam)
                        .ToList();
                }
                if (this.StolpVleugelProfielen.Count != 0)
                {
                    this.StolpVleugelProfielen = this.StolpVleugelProfielen
                        .OrderBy(x => x.VolgNummer)
                        .ThenBy(s => s.Naam)
                        .ToList();
                }
                if (this.Glaslatten.Count != 0)
                {
                    this.Glaslatten = this.Glaslatten
                        .OrderBy(x => x.VolgNummer)
                        .ThenBy(s => s.Naam)
                        .ToList();
                }
                if (this.Glaszettingsprofielen.Count != 0)
                {
                    this.Glaszettingsprofielen = this.Glaszettingsprofielen
                        .OrderBy(x => x.VolgNummer)
                        .ThenBy(s => s.Naam)
                        .ToList();
                }
                if (this.Glasroeden.Count != 0)
                {
                    this.Glasroeden = this.Glasroeden
                        .OrderBy(x => x.VolgNummer)
                        .ThenBy(s => s.Naam)
                        .ToList();
                }
                if (this.Tochtprofielen.Count != 0)
                {
                    this.Tochtprofielen = this.Tochtprofielen
                        .OrderBy(x => x.VolgNummer)
                        .ThenBy(s => s.Naam)
                        .ToList();
                }
                // Missing kinds are reported at three levels. Fout is used for no frame profiles
                // and for a missing glaslat or glaszetting list. Waarschuwing is used for missing
                // wissel, vleugel and tocht profiles, and Melding for missing stolp and glasroede
                // profiles. The messages only inform; loading carries on.
                if (this.Kozijnprofielen.Count == 0)
                {
                    DhKozijnSessieFactory.Huidig().Errors.Add(new DhKozijnError(DhKozijnErrorEnum.Fout, "Serie inlezen", string.Format("Geen kozijnprofielen gevonden in serie {0}.", this.Naam), "LeesProfielen()", "DhKozijnSerie", this));
                }
                if (this.Wisselprofielen.Count == 0)
                {
                    DhKozijnSessieFactory.Huidig().Errors.Add(new DhKozijnError(DhKozijnErrorEnum.Waarschuwing, "Serie inlezen", string.Format("Geen wisselprofielen gevonden in serie {0}. Er kunnen alleen enkelvoudige profielen toegepast worden.", this.Naam), "LeesProfielen()", "DhKozijnSerie", this));
                }
                if (this.VleugelDraaiProfielen.Count == 0)
                {
                    DhKozijnSessieFactory.Huidig().Errors.Add(new DhKozijnError(DhKozijnErrorEnum.Waarschuwing, "Serie inlezen", string.Format("Geen vleugelprofielen gevonden in serie {0}. Er kunnen geen draaiende vullingen geplaatst worden.", this.Naam), "LeesProfielen()", "DhKozijnSerie", this));
                }
                // Reported only when both stolp lists are empty; one of the two is enough to avoid
                // the message.
                if (this.StolpProfielen.Count == 0 && this.StolpVleugelProfielen.Count == 0)
                {
                    DhKozijnSessieFactory.Huidig().Errors.Add(new DhKozijnError(DhKozijnErrorEnum.Melding, "Serie inlezen", string.Format("Geen stolp(vleugel)profielen gevonden in serie {0}. Er kunnen geen dubbele draaiende vullingen geplaatst worden.", this.Naam), "LeesProfielen()", "DhKozijnSerie", this));
                }
                // Either list being empty is enough for this Fout.
                if (this.Glaslatten.Count == 0 || this.Glaszettingsprofielen.Count == 0)
                {
                    DhKozijnSessieFactory.Huidig().Errors.Add(new DhKozijnError(DhKozijnErrorEnum.Fout, "Serie inlezen", string.Format("Geen glaslatten en/of glaszettingsprofielen gevonden in serie {0}. Er kan geen beglazing geplaatst worden.", this.Naam), "LeesProfielen()", "DhKozijnSerie", this));
                }
                if (this.Glasroeden.Count == 0)
                {
                    DhKozijnSessieFactory.Huidig().Errors.Add(new DhKozijnError(DhKozijnErrorEnum.Melding, "Serie inlezen", string.Format("Geen glasroeden gevonden in serie {0}. Er kan geen roedeverdeling toegepast worden.", this.Naam), "LeesProfielen()", "DhKozijnSerie", this));
                }
                if (this.Tochtprofielen.Count == 0)
                {
                    DhKozijnSessieFactory.Huidig().Errors.Add(new DhKozijnError(DhKozijnErrorEnum.Waarschuwing, "Serie inlezen", string.Format("Geen tochtprofielen gevonden in serie {0}. Er kan geen kierdichting toegevoegd worden aan bewegende delen.", this.Naam), "LeesProfielen()", "DhKozijnSerie", this));
                }
                // Set after the checks, so a series without frame profiles still counts as read
                // and is not queried again.
                mSerieProfielenGelezen = true;
            }
            // Traced on every call, also when the profiles were already read; the time is then
            // near zero.
            if (DhKozijnSessieFactory.Huidig().Trace)
            {
                DhKozijnSessieFactory.Huidig().Errors.Trace(string.Format("Profielen van serie {0} ingelezen in {1} ms.", this.Naam,
                        (DateTime.Now - t).TotalMilliseconds.Afronden()));
            }
        }

        /// <summary>
        /// Builds glazing systems twice from the same glass profile lists. Fixed ones come from
        /// PasvormBeglazingVast with frame and wissel profiles, and sash ones from
        /// PasvormBeglazingVleugel with turning-sash profiles. No flag guards it, so both fields
        /// are replaced on each call. Infills built earlier keep the systems they were made from.
        /// </summary>
        public void MaakBeglazingsystemen()
        {
            var alleProfielen = new List<DhKozijnProfiel>();
            alleProfielen.AddRange(Kozijnprofielen);
            alleProfielen.AddRange(Wisselprofielen);
            mBeglazingVast = DhKozijnBeglazingsysteem.MaakBeglazingSystemen(PasvormBeglazingVast, Glaslatten, Glaszettingsprofielen, Glasroeden, alleProfielen);
            var beglazingProfielen = new List<DhKozijnProfiel>();
            beglazingProfielen.AddRange(VleugelDraaiProfielen);
            mBeglazingVleugel = DhKozijnBeglazingsysteem.MaakBeglazingSystemen(PasvormBeglazingVleugel, Glaslatten, Glaszettingsprofielen, Glasroeden, beglazingProfielen);
        }

        /// <summary>
        /// Wraps each stretching rectangle in an infill, once only. A rectangle whose infill
        /// constructor throws is left out without a message, so the traced count can be lower than
        /// RekkendeRechthoeken.Count.
        /// </summary>
        public void MaakRekkendeRechthoeken()
        {
            if (!mVullingRekkendeRechthoekGemaakt)
            {
                DateTime t = DateTime.Now;
                if (DhKozijnSessieFactory.Huidig().Trace)
                {
                    DhKozijnSessieFactory.Huidig().Errors.Trace("Aanmaken van rekkende rechthoek vullingen.");
                }
                mVullingRekkendeRechthoeken = new List<DhKozijnVullingRekkendeRechthoek>();
                foreach (DhKozijnRekkendeRechthoek rekkendeRechthoek in RekkendeRechthoeken)
                {
                    try
                    {
                        mVullingRekkendeRechthoeken.Add(new DhKozijnVullingRekkendeRechthoek(rekkendeRechthoek));
                    }
                    catch (Exception)
                    {
                        // Rekkende rechthoek zonder geldige vulling overslaan.
                    }
                }
                mVullingRekkendeRechthoekGemaakt = true;
                if (DhKozijnSessieFactory.Huidig().Trace)
                {
                    DhKozijnSessieFactory.Huidig().Errors.Trace(string.Format("Rekkende rechthoek vullingen ({0}) gemaakt in {1} ms.",
                        mVullingRekkendeRechthoeken.Count, (DateTime.Now - t).TotalMilliseconds.Afronden()));
                }
            }
        }

        /// <summary>
        /// Makes one fixed infill per fixed glazing system and sorts them by name. Because the flag
        /// latches, this must run after MaakBeglazingsystemen. An earlier call, for example through
        /// the VullingVast property, fixes an empty list for the object's life.
        /// </summary>
        public void MaakVullingVast()
        {
            if (!mVullingVastGemaakt)
            {
                DateTime t = DateTime.Now;
                if (DhKozijnSessieFactory.Huidig().Trace)
                {
                    DhKozijnSessieFactory.Huidig().Errors.Trace("Vaste vullingen maken");
                }
                this.mVullingVast = new List<DhKozijnVullingVast>();
                foreach (DhKozijnBeglazingsysteem bs in this.mBeglazingVast)
                {
                    this.mVullingVast.Add(new DhKozijnVullingVast(bs));
                }
                this.mVullingVast.Sort(delegate(DhKozijnVullingVast a, DhKozijnVullingVast b)
                {
                    return a.Naam.CompareTo(b.Naam);
                });
                mVullingVastGemaakt = true;
                if (DhKozijnSessieFactory.Huidig().Trace)
                {
                    DhKozijnSessieFactory.Huidig().Errors.Trace(
                        string.Format("Vaste vullingen ({0}) gemaakt in {1} ms.",
                        mVullingVast.Count, (DateTime.Now - t).TotalMilliseconds.Afronden()));

                }
            }
        }
        /// <summary>
        /// Builds the door and window infills for turning sashes. It gathers the distinct contra-B
        /// pasvormen of all sash profiles, builds the possible sash sets for each, and groups those
        /// sets by sponning A name. For each group it looks for a sash glazing system that fits one
        /// of its sets. It makes a door infill or a window infill only when the door or window sets
        /// close all round; the rest are only traced.
        /// </summary>
        public void MaakVullingVleugelDraai()
        {
            if (!this.mVullingVleugelDraaiGemaakt)
            {
                DateTime t = DateTime.Now;
                if (DhKozijnSessieFactory.Huidig().Trace)
                {
                    DhKozijnSessieFactory.Huidig().Errors.Trace("Vleugel vullingen aanmaken.");
                }

                // Paired with the EindSerieInlezen call at the end of this block.
                DhKozijnSessieFactory.Huidig().BeginSerieInlezen();

                List<DhKozijnPasvorm> sponningen = new List<DhKozijnPasvorm>();

                // Each contra pasvorm is kept once, compared by EqualsUniek, and Vlak types are
                // left out. Example: three sashes sharing one contra B, plus one sash with a Vlak
                // contra B, give a single entry.
                foreach (var vleugel in VleugelDraaiProfielen)
                {
                    if (vleugel.PasvormContraB != null &&
                        sponningen.Find(delegate(DhKozijnPasvorm c) { return c.EqualsUniek(vleugel.PasvormContraB); }) == null
                        && vleugel.PasvormContraB.Type != DhKozijnPasvormTypeEnum.Vlak) // Een rechthoek is geen goede sponning.
                    {
                        sponningen.Add(vleugel.PasvormContraB);
                    }
                }

                List<DhKozijnVullingDraai> vullingenRaam = new List<DhKozijnVullingDraai>();
                List<DhKozijnVullingDraai> vullingenDeur = new List<DhKozijnVullingDraai>();

                foreach (var sponning in sponningen)
                {
                    // Without any sash glazing system no infill can be built, so the sponning is
                    // skipped. The check sits inside the loop, but its value does not change
                    // between passes.
                    if (BeglazingsystemenVleugel.Count > 0)
                    {
                        List<DhKozijnProfielSetVleugel> vleugelSet = DhKozijnProfielSetVleugel.Maak(null, sponning);
                        if (vleugelSet.Count > 0)
                        {
                            List<DhKozijnProfielStolp> stolpen = StolpProfielen;
                            List<DhKozijnPasvorm> sponningenVanVleugel = new List<DhKozijnPasvorm>();

                            // Collects the distinct sponning A pasvormen of the sets' base
                            // profiles, compared by name, so each group below is handled once.
                            foreach (DhKozijnProfielSetVleugel ps in vleugelSet)
                            {
                                var vleugel = ps.BasisProfiel as DhKozijnProfielVleugel;
                                if (sponningenVanVleugel.Find(delegate(DhKozijnPasvorm p)
                                { return p.Naam.Equals(vleugel.PasvormSponningA.Naam); }) == null)
                                {
                                    sponningenVanVleugel.Add((ps.BasisProfiel as DhKozijnProfielVleugel).PasvormSponningA);

                                }
                            }
                            foreach (var sponning2 in sponningenVanVleugel)
                            {
                                // The group is every set whose PasvormA has this name.
                                List<DhKozijnProfielSetVleugel> vleugelSet2 = vleugelSet.FindAll(delegate(DhKozijnProfielSetVleugel c) { return c.PasvormA.Naam.Equals(sponning2.Naam); });
                                DhKozijnBeglazingsysteem beglazing = null;
                                // Tries the group's sets in order and stops at the first set whose
                                // PasvormA satisfies some sash glazing system's contra, tested by
                                // VoldoetVoor. Find runs at once, so the lambda sees the current
                                // i.
                                for (int i = 0; i < vleugelSet2.Count; i++)
                                {
                                    beglazing = BeglazingsystemenVleugel.Find(delegate(DhKozijnBeglazingsysteem c) { return c.PasvormContra.VoldoetVoor(vleugelSet2[i].PasvormA); });
                                    if (beglazing != null)
                                    {
                                        break;
                                    }
                                }

                                if (beglazing != null)
                                {
                                    // The fixed infill over the chosen glazing system is the glass
                                    // part; the same object is wrapped by both the door infill and
                                    // the window infill.
                                    DhKozijnVulling vulling = new DhKozijnVullingVast(beglazing);
                                    if (vulling != null)
                                    {
                                        // The door sets of the group must close all round.
                                        // IsSluitend reports the missing side through
                                        // orientatieDeur, which only the trace uses.
                                        List<DhKozijnProfielSetVleugel> vleugelDeurSet = vleugelSet2.FindAll(delegate(DhKozijnProfielSetVleugel c) { return c.IsDeurSet; });
                                        DhKozijnOrientatieEnum orientatieDeur;
                                        if (DhKozijnProfielSetVleugel.IsSluitend(vleugelDeurSet, out orientatieDeur))
                                        {
                                            DhKozijnVullingDraai gv = new DhKozijnVullingDraai(vleugelDeurSet, stolpen, vulling, DhKozijnVullingDraaiSoortEnum.Deur);
                                            vullingenDeur.Add(gv);
                                        }
                                        else
                                        {
                                            if (DhKozijnSessieFactory.Huidig().Trace)
                                            {
                                                DhKozijnSessieFactory.Huidig().Errors.Trace(
                                                    string.Format("Deurvulling is niet sluitend. Missende vleugel {0}.", orientatieDeur.ToStringNL()));
                                            }
                                        }

                                        // The window sets get the same check on their own, so one
                                        // group can yield a door infill, a window infill, both or
                                        // neither.
                                        List<DhKozijnProfielSetVleugel> vleugelRaamSet = vleugelSet2.FindAll(delegate(DhKozijnProfielSetVleugel c) { return c.IsRaamSet; });
                                        DhKozijnOrientatieEnum orientatieRaam;
                                        if (DhKozijnProfielSetVleugel.IsSluitend(vleugelRaamSet, out orientatieRaam))
                                        {
                                            DhKozijnVullingDraai gv = new DhKozijnVullingDraai(vleugelRaamSet, stolpen, vulling, DhKozijnVullingDraaiSoortEnum.Raam);
                                            vullingenRaam.Add(gv);

                                        }
                                        else
                                        {
                                            if (DhKozijnSessieFactory.Huidig().Trace)
                                            {
                                                DhKozijnSessieFactory.Huidig().Errors.Trace(
                                                    string.Format("Raamvulling is niet sluitend. Missende vleugel {0}.", orientatieRaam.ToStringNL()));
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // Both lists are sorted by name with string CompareTo, which follows the current
                // culture.
                vullingenRaam.Sort(delegate(DhKozijnVullingDraai a, DhKozijnVullingDraai b)
                {
                    return a.Naam.CompareTo(b.Naam);
                });
                vullingenDeur.Sort(delegate(DhKozijnVullingDraai a, DhKozijnVullingDraai b)
                {
                    return a.Naam.CompareTo(b.Naam);
                });
                // The results reach the fields only at the end, together with the flag, so the
                // Heeft properties switch from profile-based to infill-based answers at the same
                // moment.
                mVullingVleugelDeur = vullingenDeur;
                mVullingVleugelRaam = vullingenRaam;
                mVullingVleugelDraaiGemaakt = true;

                DhKozijnSessieFactory.Huidig().EindSerieInlezen();

                if (DhKozijnSessieFactory.Huidig().Trace)
                {
                    DhKozijnSessieFactory.Huidig().Errors.Trace(
                        string.Format("Vleugel vullingen (Deuren:{0}, Ramen{1}) gemaakt in {2} ms.",
                        mVullingVleugelDeur.Count, mVullingVleugelRaam.Count, (DateTime.Now - t).TotalMilliseconds.Afronden()));
                }
            }
        }

        /// <summary>
        /// Parametrises frame profiles to a width and height. With overig it does every frame
        /// profile; otherwise it does only the one equal in structure to the given profile. With
        /// kopie it works on a copy that is added to the frame list, leaves the original unchanged,
        /// and then clears the session cache. Profiles that are not frame profiles are left
        /// unchanged, though both events still fire.
        /// </summary>
        internal void Parametriseer(DhKozijnBasisObject profiel, double breedte, double hoogte, bool kopie, bool overig)
        {
            if (ProfielenParametriserenStarted != null)
            {
                ProfielenParametriserenStarted(this, new DhKozijnProfielenParametriserenEventArgs(profiel, kopie, overig));
            }

            DhKozijnBasisObject bbo = null;

            if (profiel is DhKozijnProfielKader)
            {
                if (overig) // Parametriseer alle kozijnstijlprofielen.
                {
                    // Loops over a snapshot because with kopie the loop adds copies to
                    // mKozijnProfielen, and changing a List while a foreach runs over it throws.
                    List<DhKozijnProfielKader> profielen = new List<DhKozijnProfielKader>();
                    profielen.AddRange(Kozijnprofielen);
                    foreach (DhKozijnProfielKader pkader in profielen)
                    {
                        bbo = pkader;
                        if (kopie)
                        {
                            bbo = pkader.Copy() as DhKozijnProfielKader;
                            mKozijnProfielen.Add(bbo as DhKozijnProfielKader);
                        }
                        bbo.Parametriseer(breedte, hoogte);
                    }
                }
                else
                {
                    // With kopie, the found profile is replaced by a copy of the passed profile
                    // itself, so the Find result is used only when kopie is false.
                    bbo = Kozijnprofielen.Find(delegate(DhKozijnProfielKader c) { return c.EqualsStructuur(profiel); });
                    if (kopie)
                    {
                        bbo = profiel.Copy() as DhKozijnProfielKader;
                        mKozijnProfielen.Add(bbo as DhKozijnProfielKader);
                    }
                    bbo.Parametriseer(breedte, hoogte);
                }
            }
            if (kopie)
            {
                // The session cache is cleared only when a copy was added.
                DhKozijnSessieFactory.Huidig().Cache.Clear();
            }

            if (ProfielenParametriserenCompleted != null)
            {
                ProfielenParametriserenCompleted(this, new DhKozijnProfielenParametriserenEventArgs(profiel, kopie, overig));
            }
        }


        public override string ToString()
        {
            return (Naam);
        }
        /// <summary>
        /// Checks whether the series can build a template. It first runs Lees and returns false if
        /// that fails. For each kind of part the template asks for, at least one infill with the
        /// right inside or outside sponning must exist; stretching rectangles may also satisfy the
        /// door checks. Last, when the template needs both inside and outside parts, at least one
        /// wissel or frame profile must change from one side to the other.
        /// </summary>
        public bool ValideerSjabloon(DhKozijnSjabloon sjabloon)
        {
            if (sjabloon == null) return false;

            // After the first successful load Lees returns at once, so later checks are cheap; the
            // first check pays for the full load.
            if (!Lees()) return false;
            // Only presence is checked, not the count. Example: a template with two inside glass
            // fields needs just one fixed infill whose SponningType is Binnen.
            if (sjabloon.aantalBinnenBeglaasdeGlasvlakken > 0)
            {
                if (this.VullingVast.Find(delegate(DhKozijnVullingVast c) { return c.SponningType == DhKozijnVullingSponningTypeEnum.Binnen; }) == null) return false;
            }
            if (sjabloon.aantalBuitenBeglaasdeGlasvlakken > 0)
            {
                if (this.VullingVast.Find(delegate(DhKozijnVullingVast c) { return c.SponningType == DhKozijnVullingSponningTypeEnum.Buiten; }) == null) return false;
            }
            if (sjabloon.aantalBinnenDraaiendeDeuren > 0)
            {
                // A door needs either a turning door infill or a stretching rectangle with the
                // matching sponning. Reading these properties builds their infills if that has not
                // happened yet.
                if (this.VullingVleugelDeur.Find(delegate(DhKozijnVullingDraai c) { return c.SponningType == DhKozijnVullingSponningTypeEnum.Binnen; }) == null &&
                    this.VullingRekkendeRechthoeken.Find(delegate (DhKozijnVullingRekkendeRechthoek c) { return c.SponningType == DhKozijnVullingSponningTypeEnum.Binnen; }) == null)
                {
                    return false;
                }

            }
            if (sjabloon.aantalBuitenDraaiendeDeuren > 0)
            {
                if (this.VullingVleugelDeur.Find(delegate(DhKozijnVullingDraai c) { return c.SponningType == DhKozijnVullingSponningTypeEnum.Buiten; }) == null &&
                    this.VullingRekkendeRechthoeken.Find(delegate (DhKozijnVullingRekkendeRechthoek c) { return c.SponningType == DhKozijnVullingSponningTypeEnum.Buiten; }) == null)
                {
                    return false;
                }
            }
            if (sjabloon.aantalBinnenDraaiendeRamen > 0)
            {
                if (this.VullingVleugelRaam.Find(delegate(DhKozijnVullingDraai c) { return c.SponningType == DhKozijnVullingSponningTypeEnum.Binnen; }) == null) return false;
            }
            if (sjabloon.aantalBuitenDraaiendeRamen > 0)
            {
                if (this.VullingVleugelRaam.Find(delegate(DhKozijnVullingDraai c) { return c.SponningType == DhKozijnVullingSponningTypeEnum.Buiten; }) == null) return false;
            }

            // Panels count toward these totals, but no check above looks at them.
            int aantalBinnen = sjabloon.aantalBinnenBeglaasdeGlasvlakken +
                sjabloon.aantalBinnenDraaiendeDeuren +
                sjabloon.aantalBinnenDraaiendeRamen +
                sjabloon.aantalBinnenBeglaasdePanelen;
            int aantalBuiten = sjabloon.aantalBuitenBeglaasdeGlasvlakken +
                sjabloon.aantalBuitenDraaiendeDeuren +
                sjabloon.aantalBuitenDraaiendeRamen +
                sjabloon.aantalBuitenBeglaasdePanelen;
            int aantal = 0;
            // Counts wissel profiles whose sponning A and contra B differ in the third
            // comma-separated field of their lowercased text. Example: for texts such as
            // "x,y,binnen" and "x,y,buiten" one is counted; when both end in "binnen", none is.
            // Both strings need at least three fields.
            foreach (var p in this.Wisselprofielen)
            {
                if (p.HeeftPasvormSponningA && p.HeeftPasvormContraB)
                {
                    var sponning = p.PasvormSponningA.ToString().ToLower().Split(new char[] { ',' });
                    var contra = p.PasvormContraB.ToString().ToLower().Split(new char[] { ',' });
                    if (!sponning[2].Equals(contra[2])) aantal++;
                }
            }
            // A frame profile counts when neither pasvorm text contains '(' and one mentions
            // binnen while the other mentions buiten. This check is case-sensitive, and IndexOf >
            // 0 does not match a word at the very start of the text.
            foreach (var p in this.Kozijnprofielen)
            {
                if (p.HeeftPasvormSponningA && p.HeeftPasvormSponningB)
                {
                    var sponning = p.PasvormSponningA.ToString();
                    var contra = p.PasvormSponningB.ToString();
                    if (sponning.IndexOf('(') < 0 && contra.IndexOf('(') < 0)
                    {
                        if (sponning.IndexOf("binnen") > 0 && contra.IndexOf("buiten") > 0) aantal++;
                        if (sponning.IndexOf("buiten") > 0 && contra.IndexOf("binnen") > 0) aantal++;
                    }
                }
            }
            // Fails only when both sides are needed and no profile changes side; a template with
            // only inside or only outside parts passes whatever aantal is.
            if ((aantalBinnen > 0 && aantalBuiten > 0 && aantal == 0)) return false;
            return true;
        }
        #region Reset
        /// <summary>
        /// Empties the profile lists only; pasvorm, glazing and infill lists and all flags keep
        /// their values. LeesProfielen calls it on failure, before mSerieProfielenGelezen has been
        /// set.
        /// </summary>
        private void Reset()
        {
            //Glasprofielen opruimen
            mGlaslatten.Clear();
            mGlasroeden.Clear();
            mGlaszettingsprofielen.Clear();

            //Kozijnprofiel-velden opruimen
            mKozijnProfielen.Clear();

            //Sponningsprofiel-velden opruimen
            mStolpProfielen.Clear();
            mStolpVleugelProfielen.Clear();
            mTochtprofielen.Clear();

            //Wisselprofiel
            mWisselProfielen.Clear();

            //Vleugelprofiel
            mVleugelDraaiProfielen.Clear();
            mVleugelTaatsProfielen.Clear();
            mVleugelTuimelProfielen.Clear();
        }
        #endregion

        #endregion

        #region Privates


        /// <summary>
        /// Lijst van Guid objecten van alle bekende deelobjecten die in het project bestaan.
        /// Wordt gebruikt in LeesProfielen().
        /// </summary>
        internal static List<Guid> GeefDeelobjecten()
        {
            // Checks each fixed deelobject id for existence in the current project and returns
            // those found, in a fixed order. The list covers the soort ids plus the two opbouw
            // ids.
            List<Guid> doIds = new List<Guid>();
            if (DhDbAlgObject.Bestaat(new Guid("023b6310-f259-4935-b1bf-554c70f680d3"), Zoektocht.DBProjectID, 0))            //Glaslatten
            {
                doIds.Add(new Guid("023b6310-f259-4935-b1bf-554c70f680d3"));
            }
            if (DhDbAlgObject.Bestaat(new Guid("f1ca4b14-2b12-4a61-8339-44f2702b631e"), Zoektocht.DBProjectID, 0))            //Glasroeden
            {
                doIds.Add(new Guid("f1ca4b14-2b12-4a61-8339-44f2702b631e"));
            }
            if (DhDbAlgObject.Bestaat(new Guid("bbd14850-33db-4924-90ac-2d52baa54418"), Zoektocht.DBProjectID, 0))            //Glaszettingsprofiel
            {
                doIds.Add(new Guid("bbd14850-33db-4924-90ac-2d52baa54418"));
            }
            if (DhDbAlgObject.Bestaat(new Guid("893dc4ac-9ff2-4607-a0d4-d5c2b18895c9"), Zoektocht.DBProjectID, 0))            //Kozijnprofiel
            {
                doIds.Add(new Guid("893dc4ac-9ff2-4607-a0d4-d5c2b18895c9"));
            }
            if (DhDbAlgObject.Bestaat(new Guid("2dcb17f6-00e5-4412-9eb4-45a1c5d38d53"), Zoektocht.DBProjectID, 0))            // DeelObjectSoortTochtprofiel
            {
                doIds.Add(new Guid("2dcb17f6-00e5-4412-9eb4-45a1c5d38d53"));
            }
            if (DhDbAlgObject.Bestaat(new Guid("8d565b7e-9f46-4f1d-bf4c-04899b0a6d05"), Zoektocht.DBProjectID, 0))
            {
                doIds.Add(new Guid("8d565b7e-9f46-4f1d-bf4c-04899b0a6d05"));
            }
            if (DhDbAlgObject.Bestaat(new Guid("1177983f-9ded-4c0c-a9eb-90452aa23031"), Zoektocht.DBProjectID, 0))            // DeelObjectSoortDeurprofiel
            {
                doIds.Add(new Guid("1177983f-9ded-4c0c-a9eb-90452aa23031"));
            }
            if (DhDbAlgObject.Bestaat(new Guid("e69b85e5-af61-4f28-a54a-3ab9bcfa4eb6"), Zoektocht.DBProjectID, 0))            // DeelObjectSoortRaamprofiel
            {
                doIds.Add(new Guid("e69b85e5-af61-4f28-a54a-3ab9bcfa4eb6"));
            }
            if (DhDbAlgObject.Bestaat(new Guid("94331d3b-f1db-4643-a300-35c741734e28"), Zoektocht.DBProjectID, 0))            // DeelObjectSoortBinnenschuifdeur
            {
                doIds.Add(new Guid("94331d3b-f1db-4643-a300-35c741734e28"));
            }
            if (DhDbAlgObject.Bestaat(new Guid("8d565b7e-9f46-4f1d-bf4c-04899b0a6d05"), Zoektocht.DBProjectID, 0))            // DeelObjectSoortVleugelprofiel
            {
                doIds.Add(new Guid("8d565b7e-9f46-4f1d-bf4c-04899b0a6d05"));
            }
            if (DhDbAlgObject.Bestaat(new Guid("565e1816-89ed-4ce5-ab72-69d2c67f6bf8"), Zoektocht.DBProjectID, 0))            // DeelObjectSoortStolpprofiel
            {
                doIds.Add(new Guid("565e1816-89ed-4ce5-ab72-69d2c67f6bf8"));
            }
            if (DhDbAlgObject.Bestaat(new Guid("c745070b-ff94-4197-9860-cee0241b2cd9"), Zoektocht.DBProjectID, 0))            // DeelObjectSoortStolpenVleugelprofiel
            {
                doIds.Add(new Guid("c745070b-ff94-4197-9860-cee0241b2cd9"));
            }
            if (DhDbAlgObject.Bestaat(new Guid("5ac51bd0-0819-4791-a284-6f75f511c152"), Zoektocht.DBProjectID, 0))            // DeelObjectSoortWisselprofiel
            {
                doIds.Add(new Guid("5ac51bd0-0819-4791-a284-6f75f511c152"));
            }
            if (DhDbAlgObject.Bestaat(new Guid("1ebaa035-0b2f-452b-b84c-667919382eb4"), Zoektocht.DBProjectID, 0))            // DeelObjectSoortRekkendeRechthoek
            {
                doIds.Add(new Guid("1ebaa035-0b2f-452b-b84c-667919382eb4"));
            }
            if (DhDbAlgObject.Bestaat(new Guid("ec67e3ff-d609-42e6-bcea-9ccebe46ddc7"), Zoektocht.DBProjectID, 0))            // DeelObjectSoortPasvormAuxiliaire
            {
                doIds.Add(new Guid("ec67e3ff-d609-42e6-bcea-9ccebe46ddc7"));
            }
            if (DhDbAlgObject.Bestaat(new Guid("c0e93d6a-12a8-4827-9510-8320a92d0ef3"), Zoektocht.DBProjectID, 0))            // DeelObjectSoortAssemblage
            {
                doIds.Add(new Guid("c0e93d6a-12a8-4827-9510-8320a92d0ef3"));
            }
            return doIds;
        }

        /// <summary>
        /// The same existence check, limited to the soort ids. LeesProfielen passes the result as
        /// the ODSO criterion, and an id absent from the project is simply left out.
        /// </summary>
        internal static List<Guid> GeefSoortDeelobjecten()
        {

            List<Guid> doIds = new List<Guid>();
            if (DhDbAlgObject.Bestaat(new Guid("023b6310-f259-4935-b1bf-554c70f680d3"), Zoektocht.DBProjectID, 0))            //Glaslatten
            {
                doIds.Add(new Guid("023b6310-f259-4935-b1bf-554c70f680d3"));
            }
            if (DhDbAlgObject.Bestaat(new Guid("f1ca4b14-2b12-4a61-8339-44f2702b631e"), Zoektocht.DBProjectID, 0))            //Glasroeden
            {
                doIds.Add(new Guid("f1ca4b14-2b12-4a61-8339-44f2702b631e"));
            }
            if (DhDbAlgObject.Bestaat(new Guid("bbd14850-33db-4924-90ac-2d52baa54418"), Zoektocht.DBProjectID, 0))            //Glaszettingsprofiel
            {
                doIds.Add(new Guid("bbd14850-33db-4924-90ac-2d52baa54418"));
            }
            if (DhDbAlgObject.Bestaat(new Guid("893dc4ac-9ff2-4607-a0d4-d5c2b18895c9"), Zoektocht.DBProjectID, 0))            //Kozijnprofiel
            {
                doIds.Add(new Guid("893dc4ac-9ff2-4607-a0d4-d5c2b18895c9"));
            }
            if (DhDbAlgObject.Bestaat(new Guid("2dcb17f6-00e5-4412-9eb4-45a1c5d38d53"), Zoektocht.DBProjectID, 0))            // DeelObjectSoortTochtprofiel
            {
                doIds.Add(new Guid("2dcb17f6-00e5-4412-9eb4-45a1c5d38d53"));
            }
            if (DhDbAlgObject.Bestaat(new Guid("8d565b7e-9f46-4f1d-bf4c-04899b0a6d05"), Zoektocht.DBProjectID, 0))
            {
                doIds.Add(new Guid("8d565b7e-9f46-4f1d-bf4c-04899b0a6d05"));
            }
            if (DhDbAlgObject.Bestaat(new Guid("1177983f-9ded-4c0c-a9eb-90452aa23031"), Zoektocht.DBProjectID, 0))            // DeelObjectSoortDeurprofiel
            {
                doIds.Add(new Guid("1177983f-9ded-4c0c-a9eb-90452aa23031"));
            }
            if (DhDbAlgObject.Bestaat(new Guid("e69b85e5-af61-4f28-a54a-3ab9bcfa4eb6"), Zoektocht.DBProjectID, 0))            // DeelObjectSoortRaamprofiel
            {
                doIds.Add(new Guid("e69b85e5-af61-4f28-a54a-3ab9bcfa4eb6"));
            }
            if (DhDbAlgObject.Bestaat(new Guid("94331d3b-f1db-4643-a300-35c741734e28"), Zoektocht.DBProjectID, 0))            // DeelObjectSoortBinnenschuifdeur
            {
                doIds.Add(new Guid("94331d3b-f1db-4643-a300-35c741734e28"));
            }
            if (DhDbAlgObject.Bestaat(new Guid("8d565b7e-9f46-4f1d-bf4c-04899b0a6d05"), Zoektocht.DBProjectID, 0))            // DeelObjectSoortVleugelprofiel
            {
                doIds.Add(new Guid("8d565b7e-9f46-4f1d-bf4c-04899b0a6d05"));
            }
            if (DhDbAlgObject.Bestaat(new Guid("565e1816-89ed-4ce5-ab72-69d2c67f6bf8"), Zoektocht.DBProjectID, 0))            // DeelObjectSoortStolpprofiel
            {
                doIds.Add(new Guid("565e1816-89ed-4ce5-ab72-69d2c67f6bf8"));
            }
            if (DhDbAlgObject.Bestaat(new Guid("c745070b-ff94-4197-9860-cee0241b2cd9"), Zoektocht.DBProjectID, 0))            // DeelObjectSoortStolpenVleugelprofiel
            {
                doIds.Add(new Guid("c745070b-ff94-4197-9860-cee0241b2cd9"));
            }
            if (DhDbAlgObject.Bestaat(new Guid("5ac51bd0-0819-4791-a284-6f75f511c152"), Zoektocht.DBProjectID, 0))            // DeelObjectSoortWisselprofiel
            {
                doIds.Add(new Guid("5ac51bd0-0819-4791-a284-6f75f511c152"));
            }
            if (DhDbAlgObject.Bestaat(new Guid("1ebaa035-0b2f-452b-b84c-667919382eb4"), Zoektocht.DBProjectID, 0))            // DeelObjectSoortRekkendeRechthoek
            {
                doIds.Add(new Guid("1ebaa035-0b2f-452b-b84c-667919382eb4"));
            }
            return doIds;
        }

        /// <summary>
        /// Returns the two opbouw ids for the ODOPB criterion. Each Bestaat call queries the
        /// project again, so all three id lists are rebuilt on every LeesProfielen run.
        /// </summary>
        internal static List<Guid> GeefOpbouwDeelobjecten()
        {
            List<Guid> doIds = new List<Guid>();
            if (DhDbAlgObject.Bestaat(new Guid("ec67e3ff-d609-42e6-bcea-9ccebe46ddc7"), Zoektocht.DBProjectID, 0))            // DeelObjectSoortPasvormAuxiliaire
            {
                doIds.Add(new Guid("ec67e3ff-d609-42e6-bcea-9ccebe46ddc7"));
            }
            if (DhDbAlgObject.Bestaat(new Guid("c0e93d6a-12a8-4827-9510-8320a92d0ef3"), Zoektocht.DBProjectID, 0))            // DeelObjectSoortAssemblage
            {
                doIds.Add(new Guid("c0e93d6a-12a8-4827-9510-8320a92d0ef3"));
            }
            return doIds;
        }
        #endregion
        /// <summary>
        /// Lists the distinct KenmerkendeGrondstof values of all series in the current session,
        /// sorted with the default string comparer. A series made by the database-object
        /// constructor contributes an empty string.
        /// </summary>
        public static List<string> Materialen()
        {
            List<string> result = new List<string>();
            foreach (DhKozijnSerie serie in DhKozijnSessieFactory.Huidig().KozijnSeries)
            {
                if (!result.Contains(serie.KenmerkendeGrondstof))
                {
                    result.Add(serie.KenmerkendeGrondstof);
                }
            }
            result = result.OrderBy(x => x).ToList();
            return result;
        }
    }
    #endregion
}
