/*
 * Holds one message raised in the application: a severity Status, the part (Onderdeel) and text
 * (Omschrijving), plus an optional function name, object class and tag. All values are fixed at
 * construction except Nummer and Functie. Nummer is a position that DhKozijnErrors assigns and
 * later rewrites. Only the constructor that takes an object class marks the entry as debug
 * information, which the collection uses to hide it. Icon and the two static GeefIcoon methods map
 * Status to a resource bitmap, falling back to Critical for any status other than Fout, Melding
 * and Waarschuwing.
 */
using System;
using System.Drawing;
using TelroRix.Properties;

namespace TelroRix
{
    /// <summary>
    /// Informatie element over een in de Telrorix applicatie opgetreden fout.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("{DebugInfo}")]
    public class DhKozijnError
    {
        /// <summary>
        /// Severity. It drives the icon choice here and, in DhKozijnErrors, the logging level,
        /// LastError tracking and the overall Status result.
        /// </summary>
        private DhKozijnErrorEnum mStatus;
        private string mOnderdeel = string.Empty;
        private string mOmschrijving = string.Empty;
        /// <summary>
        /// True only when the entry is built with the objectclass constructor. DhKozijnErrors then
        /// keeps such an entry out of its event and LastError, and also out of Aantal and Status
        /// unless debug display is on.
        /// </summary>
        private bool mDebugInfo;
        private string mFunctie = string.Empty;
        private string mObject = string.Empty;
        private object mTag;
        /// <summary>
        /// No constructor sets this. DhKozijnErrors.Add sets it to the 1-based position, and the
        /// collection's renumbering methods overwrite it.
        /// </summary>
        private int mNummer;

        #region Constructoren

        /// <summary>
        /// Constructor voor Kozijnen Foutmelding. Object niet gemarkeerd
        /// als debug informatie.
        /// </summary>
        public DhKozijnError(DhKozijnErrorEnum status, string onderdeel, string omschrijving)
        {
            mStatus = status;
            mOnderdeel = onderdeel;
            mOmschrijving = omschrijving;
            mDebugInfo = false;
        }

        /// <summary>
        /// Constructor voor Kozijnen Foutmelding. Object niet gemarkeerd
        /// als debug informatie.
        /// </summary>
        public DhKozijnError(DhKozijnErrorEnum status, string onderdeel, string omschrijving, object tag)
        {
            // A string literal passed as the fourth argument binds to the functie overload below,
            // not to this one, because string is the more specific match. To set the tag with a
            // string value, pass it typed as object.
            mStatus = status;
            mOnderdeel = onderdeel;
            mOmschrijving = omschrijving;
            mDebugInfo = false;
            mTag = tag;
        }
        /// <summary>
        /// Constructor voor Kozijnen Foutmelding. Object niet gemarkeerd
        /// als debug informatie.
        /// </summary>
        public DhKozijnError(DhKozijnErrorEnum status, string onderdeel, string omschrijving, string functie)
        {
            mStatus = status;
            mOnderdeel = onderdeel;
            mOmschrijving = omschrijving;
            mDebugInfo = false;
            mFunctie = functie;
        }
        /// <summary>
        /// Constructor voor Kozijnen Foutmelding. Object gemarkeerd
        /// als debug informatie.
        /// </summary>
        public DhKozijnError(DhKozijnErrorEnum status, string onderdeel, string omschrijving, string functie, string objectclass, object tag = null)
        {
            mStatus = status;
            mOnderdeel = onderdeel;
            mOmschrijving = omschrijving;
            // Only this constructor marks the entry as debug information. IsDebug is therefore
            // true for every entry built with an object class, even when tag keeps its null
            // default.
            mDebugInfo = true;
            mFunctie = functie;
            mObject = objectclass;
            mTag = tag;
        }
        #endregion

        #region Eigenschappen
        /// <summary>
        /// The DebuggerDisplay attribute shows this value. For example, a Fout entry with text "x"
        /// displays as "Fout | x".
        /// </summary>
        private string DebugInfo
        {
            get { return String.Format("{0} | {1}", Status.ToString(), Omschrijving); }
        }
        public Bitmap Icon
        {
            get {
                // Critical is the fallback for any status value not matched below.
                Bitmap bmp = Properties.Resources.Critical;
                switch (mStatus)
                {
                    case DhKozijnErrorEnum.Fout :
                        bmp = Properties.Resources.Fout;
                        break;
                    case DhKozijnErrorEnum.Melding:
                        bmp = Properties.Resources.Informatie;
                        break;
                    case DhKozijnErrorEnum.Waarschuwing :
                        bmp = Properties.Resources.Waarschuwing;
                        break;
                }
                // Magenta pixels become transparent in the returned bitmap, so a resource image
                // can use magenta as its background key.
                bmp.MakeTransparent(Color.Magenta);
                return bmp;
            }
        }
        public bool IsDebug
        {
            get { return mDebugInfo; }
        }
        public string Functie
        {
            get { return mFunctie; }
            set { mFunctie = value; }
        }
        public int Nummer
        {
            get { return mNummer; }
            set { mNummer = value; }
        }
        public string Object
        {
            get { return mObject; }
        }
        public string Omschrijving
        {
            get { return mOmschrijving; }
        }
        public string Onderdeel
        {
            get { return mOnderdeel; }
        }
        public DhKozijnErrorEnum Status
        {
            get { return mStatus; }
        }
        public object Tag
        {
            get { return mTag; }
        }

        #endregion

        public static Bitmap GeefIcoon(DhKozijnErrorEnum status)
        {
            // Uses the same mapping as Icon, but without the magenta transparency step.
            Bitmap bmp = Properties.Resources.Critical;
                switch (status)
                {
                    case DhKozijnErrorEnum.Fout :
                        bmp = Properties.Resources.Fout;
                        break;
                    case DhKozijnErrorEnum.Melding:
                        bmp = Properties.Resources.Informatie;
                        break;
                    case DhKozijnErrorEnum.Waarschuwing :
                        bmp = Properties.Resources.Waarschuwing;
                        break;
                }
            return bmp;
        }

        public static Bitmap GeefIcoon32(DhKozijnErrorEnum status)
        {
            Bitmap bmp = Properties.Resources.Critical;
            switch (status)
            {
                case DhKozijnErrorEnum.Fout:
                    // The 32-pixel resources are converted with ToBitmap. An unmatched status
                    // still falls back to the same Critical resource that GeefIcoon uses.
                    bmp = Properties.Resources.error32.ToBitmap();
                    break;
                case DhKozijnErrorEnum.Melding:
                    bmp = Properties.Resources.info32.ToBitmap();
                    break;
                case DhKozijnErrorEnum.Waarschuwing:
                    bmp = Properties.Resources.warning32.ToBitmap();
                    break;
            }
            bmp.MakeTransparent(Color.Magenta);
            return bmp;
        }
    }
}
