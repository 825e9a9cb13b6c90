/*
 * Carries the ventilation input for one system as a plain property bag: each property reads and
 * writes its own backing field, with no validation and no effect on the others. Not all defaults
 * are zero: the installation year starts at 1970 and the supply temperatures at 18.0 for winter
 * and 20.0 for summer. The variant starts at A1, airtightness at Onbekend, the fan type at
 * Wisselstroom and the WTW system at Geen. Any range check or calculation on these values happens
 * outside this class.
 */
namespace Regelgeving.EzieData
{
    public class EzieInvoerVentilatie
    {
        /// <summary>
        /// Starts as an empty string, but the setter accepts null, so readers cannot rely on a
        /// non-null value.
        /// </summary>
        private string mOmschrijving = string.Empty;
        private int mInstallatiejaar = 1970;
        /// <summary>
        /// The two supply temperatures below are stored even while this flag is false; this class
        /// never consults it.
        /// </summary>
        private bool mVoorbehandeldeLucht = false;
        private double mInblaastemperatuurWinter = 18.0;
        private double mInblaastemperatuurZomer = 20.0;
        private EzieVentilatieSysteem mSysteemvariant = EzieVentilatieSysteem.A1;
        private EzieLuchtdichtheidsklasse mLuchtdichtheidsklasse = EzieLuchtdichtheidsklasse.Onbekend;
        private double mTerugregeling = 0.0;
        private EzieVentilatortype mVentilatortype = EzieVentilatortype.Wisselstroom;
        private EzieWTWSysteem mWTWSysteem = EzieWTWSysteem.Geen;
        /// <summary>
        /// Starts at 0.0 alongside WTWSysteem Geen, but setting one does not change the other.
        /// </summary>
        private double mWTWRendement = 0.0;
        private bool mDissipatieInbegrepen = false;
        private double mBypassaandeel = 0.0;
        private double mqv10Spec = 0.0;
        private double mfreg = 0.0;
        /// <summary>
        /// The hours for the high and middle settings and for open windows are independent values
        /// starting at 0.0. Nothing here checks their sum or sign, nor the range of the open-window
        /// percentage.
        /// </summary>
        private double mUrenMVHoog = 0.0;
        private double mUrenMVMidden = 0.0;
        private double mPercentageRamenOpen = 0.0;
        private double mUrenRamenOpen = 0.0;
        /// <summary>
        /// Stays 0.0 until set; no minimum is enforced.
        /// </summary>
        private double mMaxVentCapaciteit = 0.0;

        public string Omschrijving
        {
            get { return mOmschrijving; }
            set { mOmschrijving = value; }
        }

        public int Installatiejaar
        {
            get { return mInstallatiejaar; }
            set { mInstallatiejaar = value; }
        }

        public bool VoorbehandeldeLucht
        {
            get { return mVoorbehandeldeLucht; }
            set { mVoorbehandeldeLucht = value; }
        }

        public double InblaastemperatuurWinter
        {
            get { return mInblaastemperatuurWinter; }
            set { mInblaastemperatuurWinter = value; }
        }

        public double InblaastemperatuurZomer
        {
            get { return mInblaastemperatuurZomer; }
            set { mInblaastemperatuurZomer = value; }
        }

        public EzieVentilatieSysteem Systeemvariant
        {
            get { return mSysteemvariant; }
            set { mSysteemvariant = value; }
        }

        public EzieLuchtdichtheidsklasse Luchtdichtheidsklasse
        {
            get { return mLuchtdichtheidsklasse; }
            set { mLuchtdichtheidsklasse = value; }
        }

        public double Terugregeling
        {
            get { return mTerugregeling; }
            set { mTerugregeling = value; }
        }

        public EzieVentilatortype Ventilatortype
        {
            get { return mVentilatortype; }
            set { mVentilatortype = value; }
        }

        public EzieWTWSysteem WTWSysteem
        {
            get { return mWTWSysteem; }
            set { mWTWSysteem = value; }
        }

        public double WTWRendement
        {
            get { return mWTWRendement; }
            set { mWTWRendement = value; }
        }

        public bool DissipatieInbegrepen
        {
            get { return mDissipatieInbegrepen; }
            set { mDissipatieInbegrepen = value; }
        }

        public double Bypassaandeel
        {
            get { return mBypassaandeel; }
            set { mBypassaandeel = value; }
        }

        public double qv10Spec
        {
            get { return mqv10Spec; }
            set { mqv10Spec = value; }
        }

        public double freg
        {
            get { return mfreg; }
            set { mfreg = value; }
        }

        public double UrenMVHoog
        {
            get { return mUrenMVHoog; }
            set { mUrenMVHoog = value; }
        }

        public double UrenMVMidden
        {
            get { return mUrenMVMidden; }
            set { mUrenMVMidden = value; }
        }

        public double PercentageRamenOpen
        {
            get { return mPercentageRamenOpen; }
            set { mPercentageRamenOpen = value; }
        }

        public double UrenRamenOpen
        {
            get { return mUrenRamenOpen; }
            set { mUrenRamenOpen = value; }
        }

        public double MaxVentCapaciteit
        {
            get { return mMaxVentCapaciteit; }
            set { mMaxVentCapaciteit = value; }
        }
    }
}
