using System;

namespace Regelgeving.NEN7120Data
{
    /// <summary>
    /// Built-up of a construction (wall, roof, floor, ...) used in an (EP G) energy performance calculation.
    /// </summary>
    public class EPGConstructie
    {
        #region Member variables

        private string mNaam;
        private string mConstructieType;
        private double mA;
        private double mU;
        private double mRc;
        private double mRsi;
        private double mRse;
        private double mHelling; 
        private OrientatieEnum mOrientatie;
        private BeschaduwingSituatieEnum mSituatieBeschaduwing;
        private double mRelatieveWaardeBeschaduwing; 
        private double mBeschaduwingsfactorWarmte;
        private double mBeschaduwingsfactorKoude; 
        private bool mBeschaduwingVoorKoeling;
        private BegrenzingTypeEnum mBegrenzing;
        private double mFractieTransparant;
        private bool mIsDak;
        private bool mIsRietenDak;
        private IsolatieAanwezigEnum mIsolatieAanwezig;
        private double mIsolatieDikte;
        private bool mLuchtspouw;
        private string mKenmerk;
        private Guid mRuimteId;

        #endregion Member variables

        #region Constructor

        /// <summary>
        /// Defaults describe a vertical construction (90°) with unknown orientation, boundary and
        /// shading. Both shading factors start at 1.0. Area, U, Rc, Rsi and Rse start at 0, so a
        /// calculation using the defaults gets no heat loss until they are set.
        /// </summary>
        public EPGConstructie()
        {
            mNaam = string.Empty;
            mConstructieType = string.Empty;
            mA = 0.0;
            mU = 0.0;
            mRc = 0.0;
            mRsi = 0.0;
            mRse = 0.0;
            // 90° is the default slope, i.e. a vertical wall. Roofs and floors need Helling set
            // explicitly.
            mHelling = 90.0;
            mOrientatie= OrientatieEnum.Onbekend;
            mSituatieBeschaduwing = BeschaduwingSituatieEnum.Onbekend;
            mRelatieveWaardeBeschaduwing = 0.0;
            // Shading factors start at 1.0 rather than 0. Code that uses these factors will see
            // 1.0 unless they are overwritten.
            mBeschaduwingsfactorWarmte = 1.0;
            mBeschaduwingsfactorKoude = 1.0;
            mBeschaduwingVoorKoeling = true;
            mBegrenzing = BegrenzingTypeEnum.Onbekend;
            mFractieTransparant = 0.0;
            mIsDak = false;
            mIsRietenDak = false;
            mIsolatieAanwezig = IsolatieAanwezigEnum.Onbekend;
            mIsolatieDikte = 0.0;
            mLuchtspouw = false;
            mKenmerk = String.Empty;
            // Guid.Empty means no second space is linked.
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
        /// NEN-constructietype
        /// </summary>
        public string ConstructieType
        {
            get { return mConstructieType; }
            set { mConstructieType = value; }
        }

        /// <summary>
        /// The area of the construction, in m2. 
        /// </summary>
        public double A
        {
            get { return mA; }
            set { mA = value; }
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
        /// The equivalent thermal resistance (in m2K/W) of the construction, including Rsi and Rse.
        /// </summary>
        public double Rc        
        {
            get { return mRc; }
            set { mRc = value; }
        }

        /// <summary>
        /// The (surface) heat transfer resistance value used for the calculation of the Rc.
        /// Rse and Rsi default value are used if their values are not known.
        /// </summary>
        public double Rsi
        {
            get { return mRsi; }
            set { mRsi = value; }
        }

        /// <summary>
        /// The (surface) heat transfer resistance value used for the calculation of the Rc.
        /// Rse and Rsi default value are used if their values are not known.
        /// </summary>
        public double Rse
        {
            get { return mRse; }
            set { mRse = value; }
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
        /// Indicates if this construction is a roof.
        /// </summary>
        public bool IsDak
        {
            get { return mIsDak; }
            set { mIsDak = value; }
        }

        /// <summary>
        /// Indicates if this construction is a thatched roof (riet in Dutch).
        /// </summary>
        public bool IsRietenDak
        {
            get { return mIsRietenDak; }
            set { mIsRietenDak = value; }
        }

        /// <summary>
        /// Iindicates whether there is insulation in the construction.
        /// </summary>
        public IsolatieAanwezigEnum IsolatieAanwezig
        {
            get { return mIsolatieAanwezig; }
            set { mIsolatieAanwezig = value; }
        }

        /// <summary>
        /// The thickness of the insulation layer, in m.
        /// </summary>
        public double IsolatieDikte
        {
            // Expressed in metres, not millimetres: 100 mm insulation is 0.1.
            get { return mIsolatieDikte; }
            set { mIsolatieDikte = value; }
        }

        /// <summary>
        /// Indicates whether there is an air cavity in the construction.
        /// </summary>
        public bool Luchtspouw
        {
            get { return mLuchtspouw; }
            set { mLuchtspouw = value; }
        }

        /// <summary>
        /// Extra text (like empty or na) provided by the generating application that may provide additional input to the execution of the template.
        /// </summary>
        public string Kenmerk
        {
            get { return mKenmerk; }
            set { mKenmerk = value; }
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
