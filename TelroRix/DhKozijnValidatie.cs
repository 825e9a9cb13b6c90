/*
 * Builds and exports test window frames for a frame series. DhKozijnSjabloonKeuze holds optional
 * template choices: sizes, row and column definitions, names and profile sets. Its series
 * constructor fills the profile sets from the series' fills and from the placements in the current
 * session's view. DhKozijnValidatieUitvoer keeps all of its state in static fields, so only one
 * run can be in progress at a time. Set Serie first. Then call MaakTestGeometrie(Vulling) and
 * SchrijfGeometrie. While MaakVarianten is on, keep calling MaakTestGeometrie() and
 * SchrijfGeometrie to export one file per variant of the outer vertical frame profile.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Windows.Forms;
using DhObject;
using GalreLin;
using DhGeometrieBewerkingen;
using LorsaLin;
using DhOplosser;
using DhGeometrie;

namespace TelroRix 
{
    /// <summary>
    /// Each choice is optional and has a matching Heeft flag. Reference choices count as unset
    /// while they are null, and the two sizes while their nullable field has no value.
    /// </summary>
    public class DhKozijnSjabloonKeuze
    {
        /// <summary>
        /// The Breedte getter reads .Value, so it throws InvalidOperationException while no width
        /// has been set. Check HeeftBreedte first; the same holds for mHoogte with Hoogte and
        /// HeeftHoogte.
        /// </summary>
        private double? mBreedte;
        /// <summary>
        /// Null means no row definitions. HeeftRijDefinities only tests for null, so an empty list
        /// still counts as present. The same holds for mKolomDefinities.
        /// </summary>
        private List<double> mRijDefinities;
        private double? mHoogte;
        private List<double> mKolomDefinities;
        private string mMerkCode;
        private string mMerkVoorvoegsel;
        private string mNaam;
        private DhKozijnProfielSetKader mProfielBinnen;
        private DhKozijnProfielSetKader mProfielBuiten;
        private DhKozijnProfielSetBeglazing mProfielVastBinnen;
        private DhKozijnProfielSetBeglazing mProfielVastBuiten;
        private DhKozijnProfielSetVleugel mProfielRaamBinnen;
        private DhKozijnProfielSetVleugel mProfielRaamBuiten;
        private DhKozijnProfielSetVleugel mProfielDeurBinnen;
        private DhKozijnProfielSetVleugel mProfielDeurBuiten;
        private DhKozijnInbouwElementPlaat mInbouwElementGlas;
        private DhKozijnInbouwElementPlaat mInbouwElementPaneel;
        private DhKozijnProfielSet mProfielTussenVerticaal;
        private DhKozijnProfielSet mProfielTussenHorizontaal;
        private DhKozijnProfielSetKader mProfielOnderDorpelBuiten;
        private DhKozijnProfielSetKader mProfielOnderDorpelBinnen;
        private DhKozijnProfielSetKader mProfielBovenDorpelBuiten;
        private DhKozijnProfielSetKader mProfielBovenDorpelBinnen;

        /// <summary>
        /// Starts as true, and the IsBuitenkozijn setter only assigns a non-null bool. In the shown
        /// code, HeeftIsBuitenkozijn is therefore always true.
        /// </summary>
        private bool? mIsBuitenkozijn = true;

        /// <summary>
        /// Leaves every choice unset except mIsBuitenkozijn, which keeps its initial true.
        /// </summary>
        public DhKozijnSjabloonKeuze()
        {
        }

        /// <summary>
        /// Fills profile choices from the given series and the current session. The constructor
        /// never assigns the fixed-glazing sets, the glass and panel elements, the sizes or the
        /// names, so those stay unset.
        /// </summary>
        public DhKozijnSjabloonKeuze(DhKozijnSerie huidigeSerie)
        {
            // The session is used only for the profile placements of its current view.
            DhKozijnSessie sessie = DhKozijnSessieFactory.Huidig();

            // Splits each fill list of the series by rebate side. Fills whose SponningType is
            // neither Binnen nor Buiten are ignored.
            List<DhKozijnVullingVast> lVullingsVastBinnen = huidigeSerie.VullingVast.Where(c => c.SponningType == DhKozijnVullingSponningTypeEnum.Binnen).ToList();
            List<DhKozijnVullingVast> lVullingsVastBuiten = huidigeSerie.VullingVast.Where(c => c.SponningType == DhKozijnVullingSponningTypeEnum.Buiten).ToList();

            List<DhKozijnVullingDraai> lVullingsRaamBinnen = huidigeSerie.VullingVleugelRaam.Where(c => c.SponningType == DhKozijnVullingSponningTypeEnum.Binnen).ToList();
            List<DhKozijnVullingDraai> lVullingsRaamBuiten = huidigeSerie.VullingVleugelRaam.Where(c => c.SponningType == DhKozijnVullingSponningTypeEnum.Buiten).ToList();

            List<DhKozijnVullingDraai> lVullingsDeurBinnen = huidigeSerie.VullingVleugelDeur.Where(c => c.SponningType == DhKozijnVullingSponningTypeEnum.Binnen).ToList();
            List<DhKozijnVullingDraai> lVullingsDeurBuiten = huidigeSerie.VullingVleugelDeur.Where(c => c.SponningType == DhKozijnVullingSponningTypeEnum.Buiten).ToList();

            // The tussen and sill choices below come from these placements in the view, not from
            // huidigeSerie.
            List<DhKozijnProfielPlaatsing> lProfielen = sessie.Aanzicht.AlleProfielen;

            // Both out variables are shared by every GeefDefaultProfielSet call below. They are
            // only read inside the branch where that call returned true, so a failed call never
            // leaks its values.
            DhKozijnProfielSet lDefaultProfielSet = null;
            List<DhKozijnProfielSet> lAlleProfielSets = null;

            // Only the first fill of each list is consulted. The && short-circuits, so First() is
            // never called on an empty list.
            if (lVullingsVastBinnen.Count > 0 && lVullingsVastBinnen.First().GeefDefaultProfielSet(out lDefaultProfielSet, out lAlleProfielSets))
            {
                // The as cast gives null when the default set is not a frame set, which leaves
                // HeeftProfielBinnen false.
                ProfielBinnen = lDefaultProfielSet as DhKozijnProfielSetKader;
            }

            if (lVullingsVastBuiten.Count > 0 && lVullingsVastBuiten.First().GeefDefaultProfielSet(out lDefaultProfielSet, out lAlleProfielSets))
            {
                ProfielBuiten = lDefaultProfielSet as DhKozijnProfielSetKader;
            }

            List<DhKozijnProfielPlaatsing> lTussenProfielen = lProfielen.Where(c => c.IsTussenPlaatsing == true).ToList();

            if (lTussenProfielen.Count > 0)
            {
                // Every tussen placement lands in exactly one of the two lists, because the
                // horizontal list takes all that fail the same IsVerticaal(true) test.
                List<DhKozijnProfielPlaatsing> lTussenPlaatsingenVerticaal = lTussenProfielen.Where(c => c.IsVerticaal(true)).ToList();
                List<DhKozijnProfielPlaatsing> lTussenPlaatsingenHorizontaal = lTussenProfielen.Where(c => !c.IsVerticaal(true)).ToList();

                if (lTussenPlaatsingenHorizontaal.Count > 0 && lTussenPlaatsingenHorizontaal.First().GeefDefaultProfielSet(out lDefaultProfielSet, out lAlleProfielSets))
                {
                    // The property is typed as the general DhKozijnProfielSet, but the cast keeps
                    // only frame sets. Any other default type stores null here, and the same holds
                    // for the vertical choice.
                    ProfielTussenHorizontaal = lDefaultProfielSet as DhKozijnProfielSetKader;
                }

                if (lTussenPlaatsingenVerticaal.Count > 0 && lTussenPlaatsingenVerticaal.First().GeefDefaultProfielSet(out lDefaultProfielSet, out lAlleProfielSets))
                {
                    ProfielTussenVerticaal = lDefaultProfielSet as DhKozijnProfielSetKader;
                }

            }

            if (lVullingsRaamBinnen.Count > 0 && lVullingsRaamBinnen.First().GeefDefaultProfielSet(out lDefaultProfielSet, out lAlleProfielSets))
            {
                ProfielRaamBinnen = lDefaultProfielSet as DhKozijnProfielSetVleugel;
            }

            if (lVullingsRaamBuiten.Count > 0 && lVullingsRaamBuiten.First().GeefDefaultProfielSet(out lDefaultProfielSet, out lAlleProfielSets))
            {
                ProfielRaamBuiten = lDefaultProfielSet as DhKozijnProfielSetVleugel;
            }

            // Sills are found by a case-insensitive substring test on the application description,
            // and inner or outer is decided by PasvormA.Type. Top sills get no side filter, so one
            // placement can feed both top choices.
            List<DhKozijnProfielPlaatsing> lOnderDorpelProfielBinnen = lProfielen.Where(c => c.ToepassingOmschrijving.ToLower().Contains("onderdorpel") && c.ProfielSet.PasvormA.Type == DhKozijnPasvormTypeEnum.Binnen).ToList();
            List<DhKozijnProfielPlaatsing> lOnderDorpelProfielBuiten = lProfielen.Where(c => c.ToepassingOmschrijving.ToLower().Contains("onderdorpel") && c.ProfielSet.PasvormA.Type == DhKozijnPasvormTypeEnum.Buiten).ToList();
            List<DhKozijnProfielPlaatsing> lBovenDorpelProfiel = lProfielen.Where(c => c.ToepassingOmschrijving.ToLower().Contains("bovendorpel")).ToList();

            if (lVullingsDeurBinnen.Count > 0 && lVullingsDeurBinnen.First().GeefDefaultProfielSet(out lDefaultProfielSet, out lAlleProfielSets))
            {
                ProfielDeurBinnen = lDefaultProfielSet as DhKozijnProfielSetVleugel;
                // The inner lower sill is only taken when the inner door fill yielded a default
                // set. The outer sill below follows the same rule with the outer door fill.
                if (lOnderDorpelProfielBinnen.Count > 0)
                {
                    ProfielOnderdorpelBinnen = lOnderDorpelProfielBinnen.First().ProfielSet as DhKozijnProfielSetKader;
                }
            }

            if (lBovenDorpelProfiel.Count > 0)
            {
                ProfielBovendorpelBinnen = lBovenDorpelProfiel.First().ProfielSet as DhKozijnProfielSetKader;
            }

            if (lVullingsDeurBuiten.Count > 0 && lVullingsDeurBuiten.First().GeefDefaultProfielSet(out lDefaultProfielSet, out lAlleProfielSets))
            {
                ProfielDeurBuiten = lDefaultProfielSet as DhKozijnProfielSetVleugel;

                if (lOnderDorpelProfielBuiten.Count > 0)
                {
                    ProfielOnderdorpelBuiten = lOnderDorpelProfielBuiten.First().ProfielSet as DhKozijnProfielSetKader;
                }
            }
            if (lBovenDorpelProfiel.Count > 0)
            {
                ProfielBovendorpelBuiten = lBovenDorpelProfiel.First().ProfielSet as DhKozijnProfielSetKader;
            }

        }

        /// <summary>
        /// Throws while mBreedte has no value; guard with HeeftBreedte.
        /// </summary>
        public double Breedte
        {
            get { return mBreedte.Value; }
            set { mBreedte = value; }
        }

        public List<double> RijDefinities
        {
            get { return mRijDefinities; }
            set { mRijDefinities = value; }
        }

        /// <summary>
        /// True for an empty list as well; only null counts as absent.
        /// </summary>
        public bool HeeftRijDefinities
        {
            get { return !(mRijDefinities == null); }
        }

       

        /// <summary>
        /// Throws while mHoogte has no value; guard with HeeftHoogte.
        /// </summary>
        public double Hoogte
        {
            get { return mHoogte.Value; }
            set { mHoogte = value; }
        }

       

        public List<double> KolomDefinities
        {
            get { return mKolomDefinities; }
            set { mKolomDefinities = value; }
        }

        public bool HeeftKolomDefinities
        {
            get { return !(mKolomDefinities == null); }
        }

        public bool HeeftBreedte
        {
            get { return mBreedte.HasValue; }
        }

        public bool HeeftHoogte
        {
            get { return mHoogte.HasValue; }
        }

        /// <summary>
        /// This flag and the profile and element flags below are plain null checks on their backing
        /// field.
        /// </summary>
        public bool HeeftInbouwElementGlas
        {
            get { return mInbouwElementGlas != null; }

        }

        public bool HeeftInbouwElementPaneel
        {
            get { return mInbouwElementPaneel != null; }
        }

        public bool HeeftIsBuitenkozijn
        {
            get { return mIsBuitenkozijn.HasValue; }
        }

        /// <summary>
        /// Uses IsNullOrEmpty, so an empty string counts as absent, just like null.
        /// HeeftMerkVoorvoegsel and HeeftNaam follow the same rule.
        /// </summary>
        public bool HeeftMerkCode
        {
            get { return !string.IsNullOrEmpty(mMerkCode); }
        }

        public bool HeeftMerkVoorvoegsel
        {
            get { return !string.IsNullOrEmpty(mMerkVoorvoegsel); }
        }

        public bool HeeftNaam
        {
            get { return !string.IsNullOrEmpty(mNaam); }
        }

        public bool HeeftProfielBinnen
        {
            get { return mProfielBinnen != null; }
        }

        public bool HeeftTussenProfielHorizontaal
        {
            get { return mProfielTussenHorizontaal != null; }
        }

        public bool HeeftTussenProfielVerticaal
        {
            get { return mProfielTussenVerticaal != null; }
        }

        /// <summary>
        /// Refers to the lower outer sill only. The top sills have their own HeeftDorpelBoven
        /// flags.
        /// </summary>
        public bool HeeftBuitenDorpel
        {
            get { return mProfielOnderDorpelBuiten != null; }
        }

        public bool HeeftBinnenDorpel
        {
            get { return mProfielOnderDorpelBinnen != null; }
        }

        public bool HeeftDorpelBovenBuiten
        {
            get { return mProfielBovenDorpelBuiten != null; }
        }

        public bool HeeftDorpelBovenBinnen
        {
            get { return mProfielBovenDorpelBinnen != null; }
        }


        public bool HeeftProfielBuiten
        {
            get { return mProfielBuiten != null; }
        }

        public bool HeeftProfielVastBinnen
        {
            get { return mProfielVastBinnen != null; }
        }

        public bool HeeftProfielVastBuiten
        {
            get { return mProfielVastBuiten != null; }
        }

        public bool HeeftProfielRaamBinnen
        {
            get { return mProfielRaamBinnen != null; }

        }

        public bool HeeftProfielRaamBuiten
        {
            get { return mProfielRaamBuiten != null; }
        }

        public bool HeeftProfielDeurBinnen
        {
            get { return mProfielDeurBinnen != null; }

        }

        public bool HeeftProfielDeurBuiten
        {
            get { return mProfielDeurBuiten != null; }
        }

        /// <summary>
        /// Reads .Value, which cannot throw in the shown code because the field never becomes null.
        /// </summary>
        public bool IsBuitenkozijn
        {
            get { return mIsBuitenkozijn.Value; }
            set { mIsBuitenkozijn = value; }
        }

        public string MerkCode
        {
            get { return mMerkCode; }
            set { mMerkCode = value; }
        }

        public string MerkVoorvoegsel
        {
            get { return mMerkVoorvoegsel; }
            set { mMerkVoorvoegsel = value; }
        }

        public string Naam
        {
            get { return mNaam; }
            set { mNaam = value; }
        }

        public DhKozijnProfielSetKader ProfielBinnen
        {
            get { return mProfielBinnen; }
            set { mProfielBinnen = value; }
        }

        public DhKozijnProfielSetKader ProfielBuiten
        {
            get { return mProfielBuiten; }
            set { mProfielBuiten = value; }
        }

        public DhKozijnProfielSetBeglazing ProfielVastBinnen
        {
            get { return mProfielVastBinnen; }
            set { mProfielVastBinnen = value; }
        }

        public DhKozijnProfielSetBeglazing ProfielVastBuiten
        {
            get { return mProfielVastBuiten; }
            set { mProfielVastBuiten = value; }
        }

        /// <summary>
        /// Unlike ProfielBinnen and ProfielBuiten, this property and ProfielTussenVerticaal accept
        /// any DhKozijnProfielSet.
        /// </summary>
        public DhKozijnProfielSet ProfielTussenHorizontaal
        {
            get { return mProfielTussenHorizontaal; }
            set { mProfielTussenHorizontaal = value; }
        }

        public DhKozijnProfielSet ProfielTussenVerticaal
        {
            get { return mProfielTussenVerticaal; }
            set { mProfielTussenVerticaal = value; }
        }

        public DhKozijnProfielSetKader ProfielOnderdorpelBuiten
        {
            get { return mProfielOnderDorpelBuiten; }
            set { mProfielOnderDorpelBuiten = value; }
        }

        public DhKozijnProfielSetKader ProfielBovendorpelBinnen
        {
            get { return mProfielBovenDorpelBinnen; }
            set { mProfielBovenDorpelBinnen = value; }
        }


        public DhKozijnProfielSetKader ProfielBovendorpelBuiten
        {
            get { return mProfielBovenDorpelBuiten; }
            set { mProfielBovenDorpelBuiten = value; }
        }

        public DhKozijnProfielSetKader ProfielOnderdorpelBinnen
        {
            get { return mProfielOnderDorpelBinnen; }
            set { mProfielOnderDorpelBinnen = value; }
        }

        public DhKozijnProfielSetVleugel ProfielRaamBinnen
        {
            get { return mProfielRaamBinnen; }
            set { mProfielRaamBinnen = value; }
        }

        public DhKozijnProfielSetVleugel ProfielRaamBuiten
        {
            get { return mProfielRaamBuiten; }
            set { mProfielRaamBuiten = value; }
        }

        public DhKozijnProfielSetVleugel ProfielDeurBinnen
        {
            get { return mProfielDeurBinnen; }
            set { mProfielDeurBinnen = value; }
        }

        public DhKozijnProfielSetVleugel ProfielDeurBuiten
        {
            get { return mProfielDeurBuiten; }
            set { mProfielDeurBuiten = value; }
        }

        public DhKozijnInbouwElementPlaat InbouwElementGlas
        {
            get { return mInbouwElementGlas; }
            set { mInbouwElementGlas = value; }
        }

        public DhKozijnInbouwElementPlaat InbouwElementPaneel
        {
            get { return mInbouwElementPaneel; }
            set { mInbouwElementPaneel = value; }
        }

    }

    /// <summary>
    /// All members share static state that stays in place between calls. Each public method also
    /// works on the session returned by DhKozijnSessieFactory.Huidig, so runs must not overlap.
    /// </summary>
    public static class DhKozijnValidatieUitvoer
    {
        /// <summary>
        /// Write-only through Serie. It must be set before MaakTestGeometrie(Vulling), because the
        /// export name is built from mSerie.Naam.
        /// </summary>
        private static DhKozijnSerie mSerie;
        private static DhKozijn mTestKozijn;
        private static string mExportNaam;
        /// <summary>
        /// The default export folder sits under the user's Personal folder.
        /// MaakTestGeometrie(Vulling) creates it when it is missing.
        /// </summary>
        private static string mExportPad = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Voorbeeldbedrijf","KozijnenTest");
        private static bool mMaakVarianten;
        private static bool mDoeAlles;
        private static DhKozijnVulling mVulling;
        /// <summary>
        /// Counts the variants still to be exported. MaakVariantTestGeometrie decrements it before
        /// indexing, so variants are handled from the last index down to 0.
        /// </summary>
        private static int mVariantenTeller = 0;
        /// <summary>
        /// Holds the list returned by GeefPlaatsing, which is the placement's own Varianten list,
        /// not a copy. Clear therefore empties that list in place.
        /// </summary>
        private static List<DhKozijnProfielSet> mVarianten;
       
        /// <summary>
        /// Only MaakVariantTestGeometrie changes this progress text; nothing else in this class
        /// resets it.
        /// </summary>
        private static string mMeldingTekst = "kozijn met default waarden";
        /// <summary>
        /// Set to false whenever new geometry is being built, and to true only after
        /// SchrijfGeometrie has written the file.
        /// </summary>
        private static bool mKozijnIsVerwerkt;

        /// <summary>
        /// Reset only at the start of MaakTestGeometrie(Vulling). After one variant fails to place,
        /// every later variant in the same run also skips MaakGeometrie.
        /// </summary>
        private static bool mFoutBijPlaatsVullingen;


        public static bool DoeAlles
        {
            get { return mDoeAlles; }
            set { mDoeAlles = value; }
        }

        public static string ExportNaam
        {
            get { return mExportNaam; }
        }

        public static string ExportPad
        {
            get { return mExportPad; }
            set { mExportPad = value; }
        }

        public static bool KozijnIsVerwerkt
        {
            get { return mKozijnIsVerwerkt; }
            set { mKozijnIsVerwerkt = value; }
        }

        public static bool MaakVarianten
        {
            get { return mMaakVarianten; }
            set { mMaakVarianten = value; }
        }

        public static bool FoutBijPlaatsVullingen
        {
            get { return mFoutBijPlaatsVullingen; }
        }

        public static DhKozijnSerie Serie
        {
            set { mSerie = value; }
        }

    

        public static DhKozijn TestKozijn
        {
            get { return mTestKozijn; }
        }

        public static string VoortgangTekst
        {
            get { return mMeldingTekst; }
        }

        /// <summary>
        /// Drops the series, the test frame and the fill, and empties the variant list. Serie must
        /// be set again before the next run.
        /// </summary>
        public static void Clear()
        {
            mSerie = null;
            mTestKozijn = null;
            mVulling = null;

            if (mVarianten != null)
            {
                mVarianten.Clear();
            }
        }
        /// <summary>
        /// Starts a run for one fill. It resets the session, builds a 1000 by 1000 frame with a
        /// single field and places the fill there with a sample frame profile. On success it
        /// records the variants and builds the geometry; writing the file is left to
        /// SchrijfGeometrie.
        /// </summary>
        public static void MaakTestGeometrie(DhKozijnVulling Vulling)
        {
            DhKozijnSessie sessie = DhKozijnSessieFactory.Huidig();
          
            mVulling = Vulling;
            mKozijnIsVerwerkt = false;
            mFoutBijPlaatsVullingen = false;

            // The session is reset before a new frame is assigned, so no placements from an
            // earlier run remain.
            sessie.Reset();

            if (!Directory.Exists(mExportPad))
            {
                Directory.CreateDirectory(mExportPad);
            }

            // Uses the same rules as GeefVullingSoort, so keep both in step. A fill of any other
            // type gives an empty kind, which yields a name such as "Serie__Naam.dhg".
            string lVullingSoort = string.Empty;

            if (Vulling is DhKozijnVullingVast)
            {
                lVullingSoort = "Vast";
            }
            else if (Vulling is DhKozijnVullingDraai)
            {
                lVullingSoort = (Vulling as DhKozijnVullingDraai).Soort.ToString();
            }
            else if (Vulling is DhKozijnVullingRekkendeRechthoek)
            {
                lVullingSoort = "RekkendeRechthoek";
            }
            // Example: series "S1" with a fixed fill named "A/B" gives CheckNaam("S1_Vast_A/B") =
            // "S1_Vast_A-B", then "S1_Vast_A-B.dhg".
            mExportNaam = CheckNaam(mSerie.Naam + "_" + lVullingSoort + "_" + Vulling.Naam) + ".dhg";

            string lPadEnNaam = Path.Combine(mExportPad, mExportNaam);

            // The old file is deleted up front, so a run that fails before SchrijfGeometrie leaves
            // no stale file under this name.
            if (File.Exists(lPadEnNaam))
            {
                File.Delete(lPadEnNaam);
            }

            try
            {
                sessie.Kozijn = new DhKozijn(0, null);

                DhKozijnSegment lSegment = SegmentEen();

                sessie.Kozijn.Segmenten.Add(lSegment);
                sessie.Kozijn.ActiefSegment.Serie = mSerie;

                // Asks for frame sets for the fill's pasvorm at π/2 and takes the first one. An
                // empty result makes First() throw, which the outer catch turns into a
                // DhKozijnException.
                DhKozijnProfielSetKader lVoorbeeldProfielSetKader = DhKozijnProfielSetKader.Maak(Vulling.GeefPasvorm(Math.PI / 2d), null, Math.PI / 2d, false).First();

                DhKozijnPlaatsRequests lRequests = new DhKozijnPlaatsRequests();

                // The grid of SegmentEen has one column and one row, so its first vlak is the
                // whole frame opening.
                lRequests.Add(new DhKozijnPlaatsRequest(new DhKozijnVullingKeuzeItem(Vulling, lVoorbeeldProfielSetKader), sessie.Kozijn.ActiefSegment.Grid.Vlakken.First()));
                // A placement failure is recorded in the session's Errors and in
                // FoutBijPlaatsVullingen instead of being thrown, so the caller must check that
                // flag.
                try
                {
                    sessie.Kozijn.ActiefSegment.Aanzicht.PlaatsVullingen(lRequests);
                }
                catch (Exception ex)
                {
                    mFoutBijPlaatsVullingen = true;
                    sessie.Errors.Add(new DhKozijnError(DhKozijnErrorEnum.Fout, "Uitvoer testkozijn", ex.Message));
                }

                if (!mFoutBijPlaatsVullingen)
                {
                    // Variants are taken only after a successful placement, because GeefPlaatsing
                    // reads the profile placements that PlaatsVullingen produced.
                    mVarianten = GeefPlaatsing();
                    mVariantenTeller = mVarianten.Count;
                    sessie.Kozijn.ActiefSegment.Aanzicht.MaakGeometrie();
                }
            }

            catch (Exception ex)
            {
                // Wraps every other failure. Only the message is kept, not the original exception.
                throw new DhKozijnException("Fout bij maken testkozijn :" + ex.Message);
            }
        }

        /// <summary>
        /// Does nothing unless MaakVarianten is on and variants remain, so a caller can call it in
        /// a loop. Example: with 3 variants, three calls export indices 2, 1 and 0.
        /// </summary>
        public static void MaakTestGeometrie()
        {
            if (mMaakVarianten && mVariantenTeller > 0)
            {
                mKozijnIsVerwerkt = false;
                MaakVariantTestGeometrie();
            }
        }

        /// <summary>
        /// Writes the complete geometry of the session's view to mExportPad plus mExportNaam. It
        /// must follow a MaakTestGeometrie call, which sets that name. A copy of the frame is kept
        /// in TestKozijn.
        /// </summary>
        public static void SchrijfGeometrie()
        {
            string lPadEnNaam = Path.Combine(mExportPad, mExportNaam);

            try
            {
                DhKozijnSessie sessie = DhKozijnSessieFactory.Huidig();
                sessie.Aanzicht.GeometrieCompleet.Write(lPadEnNaam);
                mTestKozijn = sessie.Kozijn.Copy() as DhKozijn;
                mKozijnIsVerwerkt = true;
            }

            catch (Exception ex)
            {
                throw new DhKozijnException("Fout bij opslaan kozijn :" + ex.Message);
            }
        }

        /// <summary>
        /// Walks the placements of the active segment in order and returns the Varianten of the
        /// first one that is vertical, not a tussen placement, and built on a frame profile. When
        /// none matches, it returns a new empty list, which leaves the variant count at 0.
        /// </summary>
        private static List<DhKozijnProfielSet> GeefPlaatsing()
        {
            List<DhKozijnProfielSet> TempPlaatsing = new List<DhKozijnProfielSet>();

            // The session is fetched again on each pass, and Count is read again on every
            // iteration.
            for (int i = 0; i < DhKozijnSessieFactory.Huidig().Kozijn.ActiefSegment.Aanzicht.Profielen.Count; i++)
            {
                DhKozijnProfielPlaatsing lProfielPlaatsing = DhKozijnSessieFactory.Huidig().Kozijn.ActiefSegment.Aanzicht.Profielen[i];

                if (lProfielPlaatsing.ProfielSet.BasisProfiel is DhKozijnProfielKader && lProfielPlaatsing.IsVerticaal(true) && !lProfielPlaatsing.IsTussenPlaatsing)
                {
                    // Returns the placement's own list, not a copy.
                    TempPlaatsing = lProfielPlaatsing.Varianten;
                    break;
                }
            }

            return TempPlaatsing;
        }

        /// <summary>
        /// Maps the stored fill to the kind used in export names: "Vast", the Soort of a turning
        /// fill, "RekkendeRechthoek", or an empty string.
        /// </summary>
        private static string GeefVullingSoort()
        {
            string lVullingSoort = string.Empty;

            if (mVulling is DhKozijnVullingVast)
            {
                lVullingSoort = "Vast";
            }
            else if (mVulling is DhKozijnVullingDraai)
            {
                lVullingSoort = (mVulling as DhKozijnVullingDraai).Soort.ToString();
            }
            else if (mVulling is DhKozijnVullingRekkendeRechthoek)
            {
                lVullingSoort = "RekkendeRechthoek";
            }
            return lVullingSoort;
        }

        /// <summary>
        /// Rebuilds the test frame for the next variant. It follows the same steps as
        /// MaakTestGeometrie(Vulling), but uses the variant as the profile set and writes to its
        /// own file name.
        /// </summary>
        private static void MaakVariantTestGeometrie()
        {
            DhKozijnSessieFactory.Huidig().Reset();

            // Example: with 4 variants and the counter at 4, the text becomes "kozijn variant 1
            // van 4". The counter then drops to 3, and index 3 is used.
            mMeldingTekst = "kozijn variant " + (mVarianten.Count - mVariantenTeller + 1).ToString() + " van " + mVarianten.Count.ToString();
            mVariantenTeller--;

            string lVullingSoort = GeefVullingSoort();
            // Appends the variant's name, so each variant is written to its own .dhg file.
            mExportNaam = CheckNaam(mSerie.Naam + "_" + lVullingSoort + "_" + mVulling.Naam + "_" + mVarianten[mVariantenTeller].Naam) + ".dhg";

            string lPadEnNaam = Path.Combine(mExportPad, mExportNaam);

            if (File.Exists(lPadEnNaam))
            {
                File.Delete(lPadEnNaam);
            }

            try
            {
                
                DhKozijnSessieFactory.Huidig().Kozijn = new DhKozijn(0, null);

                DhKozijnSegment lSegment = SegmentEen();

                DhKozijnSessieFactory.Huidig().Kozijn.Segmenten.Add(lSegment);
                DhKozijnSessieFactory.Huidig().Kozijn.ActiefSegment.Serie = mSerie;

                // The variant is used directly as the fill's profile set, instead of the sample
                // set that DhKozijnProfielSetKader.Maak provided in the first run.
                DhKozijnProfielSet ProfielSetKader = mVarianten[mVariantenTeller];

                DhKozijnPlaatsRequests lRequests = new DhKozijnPlaatsRequests();

                lRequests.Add(new DhKozijnPlaatsRequest(new DhKozijnVullingKeuzeItem(mVulling, ProfielSetKader), DhKozijnSessieFactory.Huidig().Kozijn.ActiefSegment.Grid.Vlakken[0]));
                try
                {
                    DhKozijnSessieFactory.Huidig().Kozijn.ActiefSegment.Aanzicht.PlaatsVullingen(lRequests);
                }
             
                catch (Exception ex)
                {
                    mFoutBijPlaatsVullingen = true;
                    DhKozijnSessieFactory.Huidig().Errors.Add(new DhKozijnError(DhKozijnErrorEnum.Fout, "Uitvoer testkozijn", ex.Message));
                }

                // Stays true after any earlier failure in the run, since this method never clears
                // the flag.
                if (!mFoutBijPlaatsVullingen)
                {
                    DhKozijnSessieFactory.Huidig().Kozijn.ActiefSegment.Aanzicht.MaakGeometrie();
                }

            }

            catch (Exception ex)
            {
                throw new DhKozijnException("Fout bij maken testkozijn :" + ex.Message);
            }
        }



        /// <summary>
        /// Replaces every '/', '+' and '|' with '-' and trims the outer whitespace. The Contains
        /// checks only guard the Replace calls, which give the same result on their own. Example: "
        /// A/B+C " becomes "A-B-C".
        /// </summary>
        private static string CheckNaam(string naam)
        {
            string lNaam = naam;
            if (lNaam.Contains("/"))
            {
                lNaam = lNaam.Replace("/", "-");
            }
            if (lNaam.Contains("+"))
            {
                lNaam = lNaam.Replace("+", "-");
            }
            if (lNaam.Contains("|"))
            {
                lNaam = lNaam.Replace("|", "-");
            }

            return lNaam.Trim();
        }


        /// <summary>
        /// Builds the segment that every test frame uses: 1000 by 1000, one column and one row,
        /// with both sizes fixed, after which the grid computes its sizes.
        /// </summary>
        private static DhKozijnSegment SegmentEen()
        {
            double lHoogte = 1000d;
            double lBreedte = 1000d;

            List<DhKozijnGridKolomRij> kolommen = new List<DhKozijnGridKolomRij>();
            List<DhKozijnGridKolomRij> rijen = new List<DhKozijnGridKolomRij>();

            // Both sizes are 1000, so the single column and the single row each span the whole
            // frame.
            kolommen.Add(new DhKozijnGridKolomRij(lHoogte));
            rijen.Add(new DhKozijnGridKolomRij(lBreedte));

            DhGePunten lPunten = new DhGePunten();
            DhGePolylijn lContour = new DhGePolygoon();

            lPunten.Add(new DhGePunt(0, 0, 0));
            lPunten.Add(new DhGePunt(0, lHoogte, 0));
            lPunten.Add(new DhGePunt(lBreedte, lHoogte, 0));
            lPunten.Add(new DhGePunt(lBreedte, 0, 0));
            lContour.Add(lPunten);
            lContour.Sluit();

            DhKozijnSegment lSegment = new DhKozijnSegment(1, 1);

            lSegment.Grid = DhKozijnGrid.Nieuw(kolommen, rijen);
            lSegment.Breedte = lBreedte;
            lSegment.Hoogte = lHoogte;
            lSegment.Grid.MaatBeperkingen.KozijnBreedte = lBreedte;
            lSegment.Grid.MaatBeperkingen.KozijnHoogte = lHoogte;
            // Both directions are marked as fixed, and the constraints get the same sizes as the
            // segment before BerekenMaten runs.
            lSegment.Grid.MaatInfo.MaatStatusBreedte = DhKozijnMaatstatusEnum.Vast;
            lSegment.Grid.MaatInfo.MaatStatusHoogte = DhKozijnMaatstatusEnum.Vast;

            bool lOplosbaarKolomRij;
            bool lOplosbaarRijOffset;
            // The two solvability flags are not inspected. The segment is returned whatever they
            // report.
            lSegment.Grid.MaatBeperkingen.BerekenMaten(out lOplosbaarKolomRij, out lOplosbaarRijOffset);

            return lSegment;
        }

       
    }
}
