/*
 * Holds a fixed set of wall-connection values for a frame and exposes each through a read-only
 * property. The values come only from the field initializers, because neither constructor nor
 * parse assigns any field. A new instance therefore reports IsValid as false, the numeric defaults
 * below, zero for the other numbers, and null or empty strings as set per field.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using RevitClasses;
using TelroRix;

namespace LanlaVo.Kozijnen
{
    class KozijnWandaansluitingInfo
    {
        private bool mIsValid;
        /// <summary>
        /// mSerie, like mSpouwlat, has no initializer and stays null, whereas mLatei, mRaamdorpel
        /// and mVensterbank start empty, so a check on the string properties must allow for both.
        /// </summary>
        private string mSerie;
        /// <summary>
        /// These defaults are what every instance reports for Beglazing, Negge, Buitenblad,
        /// Spouwdikte and Binnenblad, since no setter or method changes them.
        /// </summary>
        private string mBeglazing = "Bi";
        private double mNegge = 70;
        private double mBuitenblad = 100;
        private double mSpouwdikte = 140;
        private double mBinnenblad = 100;
        private double mOmzetting;
        private int mSettings;
        private string mSpouwlat;
        private double mHStelruimteBi;
        private double mBStelruimteBi;
        private double mOStelruimteBi;
        private double mHStelruimteBu;
        private double mBStelruimteBu;
        private double mOStelruimteBu;
        private string mLatei = string.Empty;
        private double mLateiHoogteBi;
        private double mLateiHoogteMid;
        /// <summary>
        /// mLateiHoogteBu is the only latei height with a non-zero default; the Bi and Mid heights
        /// stay zero.
        /// </summary>
        private double mLateiHoogteBu = 100;
        private double mStelruimte;
        private double mLateiInsteekBuiten;
        private double mLateiInsteekBinnen;
        private string mRaamdorpel = string.Empty;
        private double mRaamdorpelInsteek;
        private string mVensterbank = string.Empty;
        private double mVensterbankInsteek;

        public KozijnWandaansluitingInfo()
        {
            mIsValid = false;
        }

        /// <summary>
        /// The blocknaam argument is not used and no field is assigned, so this instance matches
        /// one from the parameterless constructor.
        /// </summary>
        public KozijnWandaansluitingInfo(string blocknaam)
        {
        }

        public void parse(string gegevens)
        {
        }

        public bool IsValid { get { return mIsValid; } }
        public string Serie { get { return mSerie; } }
        public string Beglazing { get { return mBeglazing; } }
        public double Negge { get { return mNegge; } }
        public double Buitenblad { get { return mBuitenblad; } }
        public double Spouwdikte { get { return mSpouwdikte; } }
        public double Binnenblad { get { return mBinnenblad; } }
        public double Omzetting { get { return mOmzetting; } }
        /// <summary>
        /// OmzSettings returns mSettings, which stays zero.
        /// </summary>
        public int OmzSettings { get { return mSettings; } }
        public string Spouwlat { get { return mSpouwlat; } }
        public double HStelruimteBi { get { return mHStelruimteBi; } }
        public double BStelruimteBi { get { return mBStelruimteBi; } }
        public double OStelruimteBi { get { return mOStelruimteBi; } }
        public double HStelruimteBu { get { return mHStelruimteBu; } }
        public double BStelruimteBu { get { return mBStelruimteBu; } }
        public double OStelruimteBu { get { return mOStelruimteBu; } }
        public string Latei { get { return mLatei; } }
        public double LateiHoogteBi { get { return mLateiHoogteBi; } }
        public double LateiHoogteMid { get { return mLateiHoogteMid; } }
        public double LateiHoogteBu { get { return mLateiHoogteBu; } }
        public double Stelruimte { get { return mStelruimte; } }
        public double LateiInsteekBuiten { get { return mLateiInsteekBuiten; } }
        public double LateiInsteekBinnen { get { return mLateiInsteekBinnen; } }
        public string Raamdorpel { get { return mRaamdorpel; } }
        public double RaamdorpelInsteek { get { return mRaamdorpelInsteek; } }
        public string Vensterbank { get { return mVensterbank; } }
        public double VensterbankInsteek { get { return mVensterbankInsteek; } }
    }
}
