using System;

namespace Regelgeving.NEN7120Data
{
    /// <summary>
    /// A window/door that is used to determine energy use.
    /// </summary>
    public class EPGDaglichtopening
    {
        #region Member variables

        private string mNaam;
        private string mRuimtenaam;
        private string mOpeningType;
        private string mKozijnType;
        private double mA_w;
        private double mA_gl;
        private double mU;
        private double mU_gl;
        private double mU_fr;
        private double mHelling;
        private OrientatieEnum mOrientatie;
        private double mg_gl;
        private bool mZonwering;
        private bool mZonweringAutomatisch;
        BeschaduwingSituatieEnum mSituatieBeschaduwing;
        private double mRelatieveWaardeBeschaduwing;
        private double mBeschaduwingsfactorWarmte;
        private double mBeschaduwingsfactorKoude;
        private bool mBeschaduwingVoorKoeling;
        private BegrenzingTypeEnum mBegrenzing;
        private double mFractieTransparant;
        private Guid mRuimteId;

        #endregion Member variables

        #region Constructor

        /// <summary>
        /// Defaults describe a vertical opening with unknown orientation and shading, no sun
        /// shading and a glass g-value of 0.6. All areas and U-values start at 0.
        /// </summary>
        public EPGDaglichtopening()
        {
            mNaam = string.Empty;
            mRuimtenaam = string.Empty;
            mOpeningType = string.Empty;
            mKozijnType = string.Empty;
            mA_w = 0.0;
            mA_gl = 0.0;
            mU = 0.0;
            mU_gl = 0.0;
            mU_fr = 0.0;
            mHelling = 90.0;         // Generic option: 90 degrees
            mOrientatie = OrientatieEnum.Onbekend;          
            // 0.6 is used for g_gl until a measured value is set.
            mg_gl = 0.6;
            mZonwering = false;
            mZonweringAutomatisch = false;
            mSituatieBeschaduwing = BeschaduwingSituatieEnum.Onbekend;
            mRelatieveWaardeBeschaduwing = 0.0;
            // Starts at 1.0, like the construction class.
            mBeschaduwingsfactorWarmte = 1.0;
            mBeschaduwingsfactorKoude = 1.0;
            mBeschaduwingVoorKoeling = true;
            mBegrenzing = BegrenzingTypeEnum.Onbekend;
            mFractieTransparant = 0.0;
            // Guid.Empty means no linked space. Ruimtenaam stays empty unless it is set
            // separately.
            mRuimteId = Guid.Empty;
        }

        #endregion Constructor

        #region Properties

        /// <summary>
        /// Name of the construction.
        /// </summary>
        public string Naam
        {
            get { return mNaam; }
            set { mNaam = value; }
        }

        /// <summary>
        /// Name of the space this construction is a boundary of
        /// </summary>
        public string Ruimtenaam
        {
            get { return mRuimtenaam; }
            set { mRuimtenaam = value; }
        }

        /// <summary>
        /// NEN-opening type
        /// </summary>
        public string OpeningType
        {
            get { return mOpeningType; }
            set { mOpeningType = value; }
        }


        /// <summary>
        /// Kozijn type
        /// </summary>
        public string KozijnType
        {
            get { return mKozijnType; }
            set { mKozijnType = value; }
        }

        /// <summary>
        /// The area of the wall part, in m2. 
        /// </summary>
        public double A_w
        {
            get { return mA_w; }
            set { mA_w = value; }
        }
        /// <summary>
        /// The area of the glass part, in m2. 
        /// </summary>
        public double A_gl
        {
            get { return mA_gl; }
            set { mA_gl = value; }
        }

        /// <summary>
        /// The (energy performance) U-value of the construction. If the construction consists of an insulation layer and more than one other layer,
        /// its value is typically the same as the value calculated with the other layers and the implicit value of the insulation layer (ERM).
        /// The implicit value of a layer is the R-value minus the Rsi and Rse.
        /// </summary>
        public double U
        {
            get { return mU; }
            set { mU = value; }
        }

        /// <summary>
        /// The (thermal resistance) value of the glass.
        /// </summary>
        public double U_gl
        {
            get { return mU_gl; }
            set { mU_gl = value; }
        }

        /// <summary>
        /// U-value of the frame construction, in W/m2K.
        /// </summary>
        public double U_fr
        {
            get { return mU_fr; }
            set { mU_fr = value; }
        }

        /// <summary>
        /// The (orientation) angle of the construction, in º.
        /// </summary>
        public double Helling
        {
            get { return mHelling; }
            set { mHelling = value; }
        }

        /// <summary>
        /// The orientation (N, NO, O, ZO, Z, ZW, W, NW, hor., n.v.t, n.b.) of the construction.
        /// </summary>
        public OrientatieEnum Orientatie
        {
            get { return mOrientatie; }
            set { mOrientatie = value; }
        }

        /// <summary>
        /// The specific heat transfer coëfficiënt (g-value) of the glass, without external or integrated shading systeems. 
        /// The g-value is defined in NEN EN 410
        /// </summary>
        public double g_gl
        {
            get { return mg_gl; }
            set { mg_gl = value; }
        }

        /// <summary>
        /// Indicatesif shading is (also) provided via a shading system (consisting of e.g. a roller shutter). 
        /// A user of this infomation may choose to ignore input on roller shutters if needed. 
        /// </summary>
        public bool Zonwering
        {
            get { return mZonwering; }
            set { mZonwering = value; }
        }

        /// <summary>
        /// Indicates whether a shading system (if any) operates automatically.
        /// A user of this infomation may choose to ignore input on roller shutters if needed. 
        /// </summary>
        public bool ZonweringAutomatisch
        {
            get { return mZonweringAutomatisch; }
            set { mZonweringAutomatisch = value; }
        }

        /// <summary>
        /// The level of shading for the construction. A (large) overhang or (long) sidewall are examples of aspects that may play a role here.
        /// </summary>
        public BeschaduwingSituatieEnum SituatieBeschaduwing
        {
            get { return mSituatieBeschaduwing; }
            set { mSituatieBeschaduwing = value; }
        }

        /// <summary>
        /// The ratio of the width or height of the object, casting the shadow (typicalle an overhang or sidewall), and the width of height of the construction? Example: 1.0 m / 0.4 m = 2.5.
        /// </summary>
        public double RelatieveWaardeBeschaduwing
        {
            get { return mRelatieveWaardeBeschaduwing; }
            set { mRelatieveWaardeBeschaduwing = value; }
        }

        /// <summary>
        /// The shading factor for this construction for the winter months. A value of 0 indicates no shading, a value of 1 indicates shading for the construction's entire surface.
        /// </summary>
        public double BeschaduwingsfactorWarmte
        {
            get { return mBeschaduwingsfactorWarmte; }
            set { mBeschaduwingsfactorWarmte = value; }
        }

        /// <summary>
        /// The shading factor for this construction for the summer months. A value of 0 indicates no shading, a value of 1 indicates shading for the construction's entire surface.
        /// </summary>
        public double BeschaduwingsfactorKoude
        {
            get { return mBeschaduwingsfactorKoude; }
            set { mBeschaduwingsfactorKoude = value; }
        }

        /// <summary>
        /// Indicates if there is shading for this window in the summer months.
        /// </summary>
        public bool BeschaduwingVoorKoeling
        {
            get { return mBeschaduwingVoorKoeling; }
            set { mBeschaduwingVoorKoeling = value; }
        }

        /// <summary>
        /// Indicated whether the construction is an exterior or partition construction.
        /// </summary>
        public BegrenzingTypeEnum Begrenzing
        {
            get { return mBegrenzing; }
            set { mBegrenzing = value; }
        }

        /// <summary>
        /// The fraction that is transparent.
        /// </summary>
        public double FractieTransparant
        {
            get { return mFractieTransparant; }
            set { mFractieTransparant = value; }
        }

        /// <summary>
        /// Identifier of the space this construction is ->also<- a boundary of
        /// </summary>
        public Guid RuimteId
        {
            get { return mRuimteId; }
            set { mRuimteId = value; }
        }
        #endregion Properties
    }
}
