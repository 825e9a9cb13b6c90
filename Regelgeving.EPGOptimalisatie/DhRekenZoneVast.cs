/*
 * Builds a fixed snapshot of one calculation zone from the building model, for use in
 * energy-performance calculations. Initialiseer is the only entry point. It first gathers the
 * zone's use functions and their areas into three parallel lists, and the later steps read those
 * lists: the main function, the residential check, the ventilation estimate, lighting and the
 * heating setpoint. It then walks the zone's rooms to collect hot-water pipe lengths, lamps and
 * boundary constructions, which it splits into roof, facade, glass, panel, door and floor
 * surfaces. It also collects linear thermal bridges as paired length and psi lists. For
 * residential zones it derives internal heat gains and hot-water use from persons, sanitary
 * fittings, appliances and lamps; the getters then only return the stored results.
 */
using CYMELIA;
using DBBCommon.Constructies;
using LorsaLin;
using DorviNo;
using DhGebouwModel;
using Regelgeving.NEN8088;
using Regelgeving.NEN7120;
using Regelgeving.EzieData;
using Regelgeving.NEN7120Data;
using System;
using System.Collections.Generic;
using Regelgeving.NEN1068;

namespace Regelgeving.EPGOptimalisatie
{
    /// <summary>
    /// Every result is a field filled by Initialiseer, and the properties only return it. A new
    /// instance holds zeros and empty lists. A second Initialiseer on the same instance appends to
    /// the lists and adds to the lighting total, so each zone needs its own instance.
    /// </summary>
    public class DhRekenZoneVast
    {
        /// <summary>
        /// Tolerance for rounding the glass ZTA down to a multiple of 0.05. It is added to the
        /// value first and also passed to the rounding call, so a value a hair below a multiple,
        /// such as 0.5999999, is lifted to 0.6 before it is rounded down.
        /// </summary>
        private const double cTolerantie = 0.0000001;

        /// <summary>
        /// Zone usage area, rounded with AfrondenOpp. Every area-weighted step divides by it. A
        /// value of zero or less makes lighting, the ventilation estimate and the non-Ezie setpoint
        /// come out as 0.
        /// </summary>
        private double mGebruiksOppervlakte;
        private List<DhDakVlakVast> mDakVlakken;
        private List<DhGevelVlakVast> mGevelVlakken;
        /// <summary>
        /// Frame surfaces with glass. VerzamelKozijnGegevens adds at most one glass, one panel and
        /// one door entry per frame, each sized to its share of the construction area.
        /// </summary>
        private List<DhKozijnGlasVlakVast> mKozijnVlakken;
        private List<DhKozijnPaneelVlakVast> mPaneelVlakken;
        private List<DhKozijnDeurVlakVast> mDeurVlakken;
        private List<DhVloerVlakVast> mVloerVlakken;
        /// <summary>
        /// Distinct use functions of the zone. mGebruiksFunctieOppervlaktes and
        /// mGebruiksFunctieVerliesOppervlaktes always grow together with this list, so one index
        /// addresses the same function in all three.
        /// </summary>
        private List<GebruiksfunctieEnum> mGebruiksFuncties;
        private List<double> mGebruiksFunctieOppervlaktes;
        /// <summary>
        /// Per function, the boundary area weighted per boundary type by Bereken_Als_usi.
        /// </summary>
        private List<double> mGebruiksFunctieVerliesOppervlaktes;
        /// <summary>
        /// Function with the largest area. It keeps the cast value -1 when no function has an area
        /// above zero.
        /// </summary>
        private GebruiksfunctieEnum mHoofdGebruiksFunctie;
        /// <summary>
        /// Set by IsWoonfunctie. It selects the lighting formula, decides whether internal heat and
        /// hot water are computed, and picks the bouwtype key.
        /// </summary>
        private bool mIsWoningbouw;
        /// <summary>
        /// In the Ezie path this is a sum over the lamps in rooms that are not outdoor rooms.
        /// Otherwise BepaalEnergiegebruikVerlichting replaces it.
        /// </summary>
        private double mEnergieVerbruikVerlichting;
        private double mRuimteHoogte;
        private double mGemiddeldeLeidinglengteKeuken;
        private double mGemiddeldeLeidinglengteBadkamer;
        private double m_q_g_spec;
        private double mSpecifiekeLuchtdoorlatendheid;
        private double m_f_T;
        /// <summary>
        /// Stays 0 for non-residential zones. A residential zone gets 1 outside a residential
        /// building, else the count of residential functions.
        /// </summary>
        private int mAantalWoonEenheden;
        /// <summary>
        /// Percentage property divided by 100, taken from the last residential function read.
        /// </summary>
        private double mCorrectieFactorZonwering;
        private double mInterneWarmteWoning;
        private double mGebruikWarmWater;
        private double mInterneWarmteWoningWinter;
        private double mSetPointTemperatuurVerwarming;
        private double mPercentageOpenRamen;
        private double mDagelijkseSpuiVentilatie;
        /// <summary>
        /// Kept as the raw percentage, unlike the two sibling factors, which are divided by 100.
        /// </summary>
        private double mPercentageGordijnenOpen;
        private double mNachtVerlagingThermostaat;
        /// <summary>
        /// Stored after division by 52.
        /// </summary>
        private double mThermostaatVerlaging;
        /// <summary>
        /// Stored as a fraction: the percentage property divided by 100.
        /// </summary>
        private double mFractieMatigVerwarmd;
        private double mCorrectieFactorBinnendeurenOpen;
        /// <summary>
        /// Read from the bouwtype W or U key, with the plain bouwtype key as fallback for
        /// residential zones. It stays empty when no key is found.
        /// </summary>
        private string mBouwType;
        /// <summary>
        /// Thermal bridge lengths. The same index in mKoudeBrugPsiWaardes holds the matching psi
        /// value, because both lists are always appended together.
        /// </summary>
        private List<double> mKoudeBrugLengtes;
        private List<double> mKoudeBrugPsiWaardes;

        /// <summary>
        /// Default constructor
        /// </summary>
        public DhRekenZoneVast()
        {
            // Each numeric result starts at zero and each list empty, so getters read before
            // Initialiseer return these values.
            mGebruiksOppervlakte = 0.0;
            mEnergieVerbruikVerlichting = 0.0;
            mRuimteHoogte = 0;
            mGemiddeldeLeidinglengteKeuken = 0;
            mGemiddeldeLeidinglengteBadkamer = 0;
            m_q_g_spec = 0;
            m_f_T = 0;
            mDakVlakken = new List<DhDakVlakVast>();
            mGevelVlakken = new List<DhGevelVlakVast>();
            mKozijnVlakken = new List<DhKozijnGlasVlakVast>();
            mPaneelVlakken = new List<DhKozijnPaneelVlakVast>();
            mDeurVlakken = new List<DhKozijnDeurVlakVast>();
            mVloerVlakken = new List<DhVloerVlakVast>();
            mGebruiksFuncties = new List<GebruiksfunctieEnum>();
            mGebruiksFunctieOppervlaktes = new List<double>();
            mGebruiksFunctieVerliesOppervlaktes = new List<double>();
            // The cast -1 marks that no main use function is known yet.
            mHoofdGebruiksFunctie = (GebruiksfunctieEnum)(-1);
            mSpecifiekeLuchtdoorlatendheid = 0.0;
            mAantalWoonEenheden = 0;
            mCorrectieFactorZonwering = 0.0;
            mInterneWarmteWoning = 0.0;
            mGebruikWarmWater = 0.0;
            mInterneWarmteWoningWinter = 0.0;
            mSetPointTemperatuurVerwarming = 0.0;
            mPercentageOpenRamen = 0.0;
            mDagelijkseSpuiVentilatie = 0.0;
            mPercentageGordijnenOpen = 0.0;
            mNachtVerlagingThermostaat = 0.0;
            mThermostaatVerlaging = 0.0;
            mFractieMatigVerwarmd = 0.0;
            mCorrectieFactorBinnendeurenOpen = 0.0;
            // Empty until a bouwtype key is found during Initialiseer.
            mBouwType = string.Empty;
            mKoudeBrugLengtes = new List<double>();
            mKoudeBrugPsiWaardes = new List<double>();
        }

        #region properties

        /// <summary>
        /// Geef de gebruiksoppervlakte.
        /// </summary>
        public double GebruiksOppervlakte
        {
            get
            {
                return mGebruiksOppervlakte;
            }
        }

        /// <summary>
        /// Geef de ruimte hoogte.
        /// </summary>
        public double RuimteHoogte
        {
            get
            {
                // Tallest room height found among the zone's rooms. It is 0 when no room reports a
                // height.
                return mRuimteHoogte;
            }
        }

        /// <summary>
        /// Geef de berekende leidinglengte tot de keuken.
        /// </summary>
        public double GemiddeldeLeidinglengteKeuken
        {
            get
            {
                // Average of the tap-point lengths in verblijfsruimtes that are not bathrooms. It
                // is 0 when no such tap point with a positive length exists.
                return mGemiddeldeLeidinglengteKeuken;
            }
        }

        /// <summary>
        /// Geef de berekende leidinglengte tot de badkamer.
        /// </summary>
        public double GemiddeldeLeidinglengteBadkamer
        {
            get
            {
                // Average of the tap-point lengths in bathrooms. It is 0 when none was found.
                return mGemiddeldeLeidinglengteBadkamer;
            }
        }

        /// <summary>
        /// Geef het totale verbruik van de verlichting in de rekenzone.
        /// </summary>
        public double EnergieVerbruikVerlichting
        {
            get
            {
                // The unit depends on the path: a lamp sum in the Ezie path, otherwise the E_L
                // result of NEN 7120.
                return mEnergieVerbruikVerlichting;
            }
        }

        /// <summary>
        /// Geef de geschatte specifieke luchtvolumestroom (q_g_spec) voor de rekenzone.
        /// </summary>
        public double q_g_spec
        {
            // Result of the NEN 8088 zone formula. It is 0 when the usage area is zero or less.
            get { return m_q_g_spec; }
        }

        /// <summary>
        /// Geef de naar oppervlakte gewogen factor f_T van de rekenzone.
        /// </summary>
        public double f_T
        {
            // Area-weighted sum. Functions ignored by Berekening add nothing but still count in
            // the divisor.
            get { return m_f_T; }
        }

        /// <summary>
        /// Geef of de zone (als zowel Woon- als andere functies) primair een woongebied is.
        /// </summary>
        public bool IsWoningbouw
        {
            // Set by IsWoonfunctie. A mixed zone can still be residential when its non-residential
            // part is small.
            get { return mIsWoningbouw; }
        }

        /// <summary>
        /// Geef de gebruiksfuncties.
        /// </summary>
        public List<GebruiksfunctieEnum> GebruiksFuncties
        {
            // Returns the internal list itself, so a caller's changes alter this zone's data and
            // can break the index pairing with the two area lists.
            get { return mGebruiksFuncties; }
        }

        /// <summary>
        /// Geef lijst met oppervlakte behorende bij de gebruiksfunctie.
        /// </summary>
        public List<double> GebruiksFunctieOppervlaktes
        {
            // Same indexes as GebruiksFuncties. Each entry is the rounded sum of all groups with
            // that function.
            get { return mGebruiksFunctieOppervlaktes; }
        }

        /// <summary>
        /// Geef lijst met verliesoppervlakte per gebruiksfunctie
        /// </summary>
        public List<double> GebruiksFunctieVerliesOppervlaktes
        {
            get { return mGebruiksFunctieVerliesOppervlaktes; }
        }

        /// <summary>
        /// Geef de gebruiksfunctie met het grootste oppervlak.
        /// </summary>
        public GebruiksfunctieEnum HoofdGebruiksFunctie
        {
            // Still the cast -1 when no function has a positive area.
            get { return mHoofdGebruiksFunctie; }
        }

        /// <summary>
        /// Geef de specifieke luchtdoorlaatbaarheid van de rekenzone.
        /// </summary>
        public double SpecifiekeLuchtdoorlatendheid
        {
            get
            {
                return mSpecifiekeLuchtdoorlatendheid;
            }
        }

        /// <summary>
        /// Geef het aantal woonfuncties.
        /// </summary>
        public int AantalWoonEenheden
        {
            // 0 for non-residential zones.
            get { return mAantalWoonEenheden; }
        }

        /// <summary>
        /// Geef de correctiefactor voor zonwering.
        /// </summary>
        public double CorrectieFactorZonwering
        {
            get
            {
                // Fraction from the last residential function read. It is 0 when the zone has
                // none.
                return mCorrectieFactorZonwering;
            }
        }

        /// <summary>
        /// Geef de interne warmtewaar die wordt veroorzaakt door gebruik.
        /// </summary>
        public double InterneWarmteWoning
        {
            get
            {
                // Only set for residential zones. In the Ezie path it is built from persons,
                // appliances and lamps; otherwise it comes from NEN 7120 F_int using the dwelling
                // count and area.
                return mInterneWarmteWoning;
            }
        }

        /// <summary>
        /// Geef de interne warmtewaar die wordt veroorzaakt door gebruik in de winter.
        /// </summary>
        public double InterneWarmteWoningWinter
        {
            get
            {
                // Only filled in the Ezie path, and only by yearly-used electric radiators.
                return mInterneWarmteWoningWinter;
            }
        }

        /// <summary>
        /// Geef het gebruik van warm water.
        /// </summary>
        public double GebruikWarmWater
        {
            // Only set in the Ezie residential path, by Bepaal_D_ww_an.
            get { return mGebruikWarmWater; }
        }

        /// <summary>
        /// Geef de temperatuur van de verwarming.
        /// </summary>
        public double SetPointTemperatuurVerwarming
        {
            // Either the zone's thermostat property (Ezie) or an area-weighted table value.
            get { return mSetPointTemperatuurVerwarming; }
        }

        #endregion properties

        /// <summary>
        /// Geef de lijst met dakvlakken.
        /// </summary>
        public List<DhDakVlakVast> DakVlakken
        {
            get
            {
                // Filled by VerzamelGegevensConstructie for roof bouwdelen of collected
                // constructions.
                return mDakVlakken;
            }
        }

        /// <summary>
        /// Geef de lijst met gevelvlakken.
        /// </summary>
        public List<DhGevelVlakVast> GevelVlakken
        {
            get
            {
                // Filled for outer walls, walls and basement walls of collected constructions.
                return mGevelVlakken;
            }
        }

        /// <summary>
        /// Geef de lijst met begrenzingen die een kozijn met glasvlakken bevat.
        /// </summary>
        public List<DhKozijnGlasVlakVast> KozijnVlakken
        {
            get
            {
                // At most one entry per frame. The area includes the frame's share of any gap
                // between the construction area and the summed part areas.
                return mKozijnVlakken;
            }
        }

        /// <summary>
        /// Geef de lijst met begrenzingen die een kozijn met paneelvlakken bevat.
        /// </summary>
        public List<DhKozijnPaneelVlakVast> PaneelVlakken
        {
            get
            {
                return mPaneelVlakken;
            }
        }

        /// <summary>
        /// Geef de lijst met begrenzingen die een kozijn met deurvlakken bevat.
        /// </summary>
        public List<DhKozijnDeurVlakVast> DeurVlakken
        {
            get
            {
                return mDeurVlakken;
            }
        }

        /// <summary>
        /// Geef alle begrenzingen die een Vloer, VerdiepingsVloer, Keldervloer of BeganeGrondVloer bevatten.
        /// </summary>
        public List<DhVloerVlakVast> VloerVlakken
        {
            get
            {
                // Each floor entry gets the full construction area it belongs to.
                return mVloerVlakken;
            }
        }

        /// <summary>
        /// Geef alle koudebrug lengtes
        /// </summary>
        public List<double> KoudeBrugLengtes
        {
            // Same length as KoudeBrugPsiWaardes; entries pair by index.
            get { return mKoudeBrugLengtes; }
        }

        /// <summary>
        /// Geef de lijst met psi-waarden behorende bij de lijst van lengtes.
        /// </summary>
        public List<double> KoudeBrugPsiWaardes
        {
            get
            {
                // Filled by VerzamelGegevensKoudebruggen. The first psi property found on each
                // bridge is used.
                return mKoudeBrugPsiWaardes;
            }
        }

        /// <summary>
        /// Geef het percentage open ramen.
        /// </summary>
        public double PercentageOpenRamen
        {
            get { return mPercentageOpenRamen; }
        }

        /// <summary>
        /// Geef het percentage dagelijkse spuiventilatie.
        /// </summary>
        public double DagelijkseSpuiVentilatie
        {
            get { return mDagelijkseSpuiVentilatie; }
        }

        /// <summary>
        /// Geef het percentage open gordijnen.
        /// </summary>
        public double PercentageGordijnenOpen
        {
            get
            {
                // Raw percentage, not divided by 100.
                return mPercentageGordijnenOpen;
            }
        }

        /// <summary>
        /// Geef de nachtverlaging vanwege de thermostaat.
        /// </summary>
        public double NachtVerlagingThermostaat
        {
            get
            {
                return mNachtVerlagingThermostaat;
            }
        }

        /// <summary>
        /// Geef de verlaging van de thermostaat instelling.
        /// </summary>
        public double ThermostaatVerlaging
        {
            get
            {
                // The zone property after division by 52.
                return mThermostaatVerlaging;
            }
        }

        /// <summary>
        /// Geef de fractie matig verwarmd.
        /// </summary>
        public double FractieMatigVerwarmd
        {
            get
            {
                // A fraction: the percentage property divided by 100.
                return mFractieMatigVerwarmd;
            }
        }

        /// <summary>
        /// Geef de correctiefactor voor binnendeuren.
        /// </summary>
        public double CorrectieFactorBinnendeurenOpen
        {
            get
            {
                // Fraction from the last residential function read.
                return mCorrectieFactorBinnendeurenOpen;
            }
        }

        /// <summary>
        /// Geef bouwtype van de rekenzone.
        /// </summary>
        public string BouwType
        {
            // Empty when neither the W/U key nor the residential fallback key exists.
            get { return mBouwType; }
        }

        /// <summary>
        /// Laad het rekenzone model in op basis van het gebouwmodel.
        /// </summary>
        /// <param name="GebouwModel">Het gebouwmodel.</param>
        /// <param name="RekenZoneId">Het id van de rekenzone.</param>
        /// <param name="UitgebreidRekenen">Geeft aan of afkoelruimtes bij de constructie moeten worden meegenomen.</param>
        public void Initialiseer(DhGebouwModel.DhGebouwModel GebouwModel, Guid RekenZoneId, Boolean IsEzie, Boolean UitgebreidRekenen, bool IsWoongebouw, bool HeeftGemeenschappelijkeFunctie, Boolean MeerLaags, int Normversie)
        {
            double GebruiksOppervlakte = 0;

            // The area is read and rounded first, because every later weighting step divides by
            // it.
            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, RekenZoneId, "gebruiksoppervlakte", out GebruiksOppervlakte, null);
            mGebruiksOppervlakte = GebruiksOppervlakte.AfrondenOpp();
            // Must run before any step that reads the function lists. It also fills the three
            // residential factors from the function properties.
            ZetGebruikteFuncties(GebouwModel, RekenZoneId, HeeftGemeenschappelijkeFunctie, out mCorrectieFactorZonwering, out mPercentageGordijnenOpen, out mCorrectieFactorBinnendeurenOpen);

            // Geef de hoofdgebruiksfunctie
            mHoofdGebruiksFunctie = (GebruiksfunctieEnum)(-1);
            double MaxOppervlakGebruiksfunctie = 0;
            // Strict greater-than keeps the first function on a tie. For example, areas 80 and 80
            // give the first function, and all-zero areas leave the -1 marker.
            for (int TmpIndex = 0; TmpIndex < mGebruiksFuncties.Count; TmpIndex++)
            {
                if (mGebruiksFunctieOppervlaktes[TmpIndex] > MaxOppervlakGebruiksfunctie)
                {
                    MaxOppervlakGebruiksfunctie = mGebruiksFunctieOppervlaktes[TmpIndex];
                    mHoofdGebruiksFunctie = mGebruiksFuncties[TmpIndex];
                }
            }

            // This 1 is overwritten by the out parameter of IsWoonfunctie.
            int AantalWoonfuncties = 1;
            // Must run after ZetGebruikteFuncties, since it counts the function lists.
            mIsWoningbouw = IsWoonfunctie(GebouwModel, RekenZoneId, HeeftGemeenschappelijkeFunctie, out AantalWoonfuncties);
            // The dwelling count stays 0 for non-residential zones.
            if (mIsWoningbouw)
            {
                if (IsWoongebouw)
                {
                    mAantalWoonEenheden = AantalWoonfuncties;
                }
                else
                {
                    mAantalWoonEenheden = 1;
                }
            }

            double TmpRuimteHoogte = 0;
            double LengteTotKeuken = 0;
            double LengteTotBadkamer = 0;
            int AantalKeukens = 0;
            int AantalBadkamers = 0;
            // A single pass over the zone's rooms collects the maximum height, hot-water pipe
            // lengths, Ezie lighting and the boundary constructions.
            foreach (Guid RuimteId in RegelgevingDataExtractor.GeefRekenzoneRuimtes(GebouwModel, RekenZoneId))
            {
                double TmpValue = 0;
                RegelgevingDataExtractor.GeefAfstandInMeter(GebouwModel, RuimteId, "hoogte", out TmpValue, null);
                // Keeps the tallest room, so rooms without a height cannot lower the result.
                if (TmpValue > TmpRuimteHoogte)
                {
                    TmpRuimteHoogte = TmpValue;
                }

                Boolean IsAlsVerblijfsruimte = false;
                // Lamps add to the lighting total only in the Ezie path, and only in rooms that
                // are not outdoor rooms.
                if ((IsEzie) && RegelgevingDataExtractor.IsBuitenruimte(GebouwModel, RuimteId) == false)
                {
                    IsAlsVerblijfsruimte = true;
                }

                foreach (Guid OnderdeelId in GebouwModel.GeefRuimteOnderdelen(RuimteId))
                {
                    // Each tap point with a positive length counts once. Bathrooms feed the
                    // bathroom average and other verblijfsruimtes the kitchen average; tap points
                    // in any other room are skipped.
                    if (GebouwModelDataExtractor.IsTappunt(GebouwModel, OnderdeelId))
                    {
                        double OnderdeelLengte = 0.0;
                        RegelgevingDataExtractor.GeefAfstandInMeter((DhInstantiesModel)GebouwModel, OnderdeelId, "lengte tot opwekking", out OnderdeelLengte);
                        if (OnderdeelLengte > 0.0)
                        {
                            if (GebouwModelDataExtractor.IsBadruimte(GebouwModel, RuimteId))
                            {
                                LengteTotBadkamer += OnderdeelLengte;
                                AantalBadkamers++;
                            }
                            else if (GebouwModelDataExtractor.IsVerblijfsruimte(GebouwModel, RuimteId))
                            {
                                LengteTotKeuken += OnderdeelLengte;
                                AantalKeukens++;
                            }
                        }
                    }

                    if(IsAlsVerblijfsruimte &&  RegelgevingDataExtractor.IsVerlichting(GebouwModel, OnderdeelId))
                    {
                        double DagelijksGebruik = 0;
                        double Vermogen = 0;
                        RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde((DhInstantiesModel)GebouwModel, OnderdeelId, "dagelijks gebruik", out DagelijksGebruik);
                        RegelgevingDataExtractor.GeefVermogenInWatt(GebouwModel, OnderdeelId, "vermogen", out Vermogen);

                        // Watts times daily hours over 1000, times 365 and 3.6. For example, 60 W
                        // for 3 hours gives 0.18 * 365 * 3.6 = 236.52.
                        mEnergieVerbruikVerlichting += ((DagelijksGebruik * Vermogen) / 1000) * 365 * 3.6;
                    }

                }
                foreach (Guid ConstructieId in GebouwModel.GeefRuimteConstructies(RuimteId))
                {
                    // Only calculation constructions are considered. The boundary type then
                    // decides whether the surfaces are collected.
                    if (RegelgevingDataExtractor.IsRekenconstructie(GebouwModel, ConstructieId))
                    {
                        // Bepaal de begrenzing
                        BegrenzingTypeEnum Begrenzing = RegelgevingDataExtractor.BepaalBegrenzing(GebouwModel, RuimteId, ConstructieId);

                        // Afkoelruimte boundaries are collected only with UitgebreidRekenen.
                        // Onbekend and GeenBegrenzing are never collected, and any other boundary
                        // type always is.
                        if ((UitgebreidRekenen && Begrenzing == BegrenzingTypeEnum.Afkoelruimte) || (Begrenzing != BegrenzingTypeEnum.Onbekend && Begrenzing != BegrenzingTypeEnum.GeenBegrenzing && Begrenzing != BegrenzingTypeEnum.Afkoelruimte))
                        {
                            VerzamelGegevensConstructie(GebouwModel, RuimteId, ConstructieId, Begrenzing, Normversie);
                        }
                    }
                }
            }
            mRuimteHoogte = TmpRuimteHoogte;
            // Called with ScheidingSerre false, so thermal bridges on Afkoelruimte boundaries are
            // left out here even with UitgebreidRekenen.
            VerzamelGegevensKoudebruggen(GebouwModel, RekenZoneId, false, out mKoudeBrugLengtes, out mKoudeBrugPsiWaardes);
            // Average per tap point: kitchen taps at 6 m and 10 m give 8. A zero count leaves the
            // average at 0 and avoids dividing by zero.
            if (AantalKeukens > 0)
            {
                mGemiddeldeLeidinglengteKeuken = LengteTotKeuken / AantalKeukens;
            }
            if (AantalBadkamers > 0)
            {
                mGemiddeldeLeidinglengteBadkamer = LengteTotBadkamer / AantalBadkamers;
            }
            // Outside Ezie the lamp sum from the room loop is discarded and replaced by the NEN
            // 7120 method. Its two out flags are not kept.
            if (!IsEzie)
            {
                Boolean Forfaitair = true;
                Boolean Afzuiging = false;

                mEnergieVerbruikVerlichting = BepaalEnergiegebruikVerlichting(GebouwModel, RekenZoneId, out Forfaitair, out Afzuiging);
            }
            // Needs the function lists and the area set above.
            Bepaal_q_g_spec_zone(RekenZoneId, MeerLaags);

            mSpecifiekeLuchtdoorlatendheid = 0.0;
            // Reset to 0 first; the value is then taken from the zone property.
            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, RekenZoneId, "specifieke luchtdoorlatendheid", out mSpecifiekeLuchtdoorlatendheid);
            // Internal heat and hot water are computed only for residential zones. The Ezie path
            // builds them from the model contents; the other path uses F_int with the dwelling
            // count, so mAantalWoonEenheden must already be set here.
            if (mIsWoningbouw)
            {
                if (IsEzie)
                {
                    double tmpInterneWarmteWoningWinter = 0;
                    mInterneWarmteWoning = BepaalInterneWarmte(GebouwModel, RekenZoneId, out tmpInterneWarmteWoningWinter);
                    mGebruikWarmWater = Bepaal_D_ww_an(GebouwModel, RekenZoneId);
                    mInterneWarmteWoningWinter = tmpInterneWarmteWoningWinter;
                }
                else
                {
                    mInterneWarmteWoning = NEN7120.Formules.F_int(mAantalWoonEenheden, mGebruiksOppervlakte, null);
                }
            }
            // Needs the function lists and the area when not in the Ezie path.
            BepaalSetpointTemperatuurVerwarming(GebouwModel, RekenZoneId, IsEzie);

            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde((DhInstantiesModel)GebouwModel, RekenZoneId, "percentage open ramen", out mPercentageOpenRamen);
            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde((DhInstantiesModel)GebouwModel, RekenZoneId, "dagelijkse spuiventilatie", out mDagelijkseSpuiVentilatie);
            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde((DhInstantiesModel)GebouwModel, RekenZoneId, "nachtverlaging thermostaat", out mNachtVerlagingThermostaat);
            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde((DhInstantiesModel)GebouwModel, RekenZoneId, "thermostaatverlaging", out mThermostaatVerlaging);
            // The stored value is the property divided by 52.
            mThermostaatVerlaging = mThermostaatVerlaging / 52;
            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde((DhInstantiesModel)GebouwModel, RekenZoneId, "percentage onverwarmd vloeroppervlakte", out mFractieMatigVerwarmd);
            // Percentage to fraction: 25 becomes 0.25.
            mFractieMatigVerwarmd = mFractieMatigVerwarmd / 100;

            // Residential zones read bouwtype W and others bouwtype U. Only residential zones fall
            // back to the plain bouwtype key when the W key is missing.
            string Key = "bouwtype W";
            if (!mIsWoningbouw)
            {
                Key = "bouwtype U";
            }
            if (!RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, RekenZoneId, Key, out mBouwType))
            {
                if (mIsWoningbouw)
                {
                    // backwards compatible bouwtype
                    Key = "bouwtype";
                    RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, RekenZoneId, Key, out mBouwType);
                }
            }
        }

        /// <summary>
        /// Yearly lighting energy following NEN 7120. Residential zones use the area formula W_L
        /// plus W_P. Other zones sum one W_L term per use function, using table or installed power
        /// with control and daylight factors. E_L combines the lighting part with the W_P part.
        /// Forfaitair turns false once installed power is used.
        /// </summary>
        private double BepaalEnergiegebruikVerlichting(DhGebouwModel.DhGebouwModel GebouwModel, System.Guid RekenzoneId, out bool Forfaitair, out bool Afzuiging, RegelgevingTrace Trace = null)
        {
            Forfaitair = true;
            Afzuiging = false;

            double TmpW_L = 0;

            double TmpW_n_fys = 0;
            double TmpP_lt_sys = 0;
            double TmpW_LA = 0;
            double TmpRekenOppervlakte = mGebruiksOppervlakte;
            // No area means no lighting. The method returns 0 here, before any division by the
            // area.
            if (TmpRekenOppervlakte <= 0)
            {
                return 0;
            }

            if (mIsWoningbouw)
            {
                // Woonlaag uses the factor 2.5 in W_L; other residential functions use 5.0.
                if (mGebruiksFuncties.Contains(GebruiksfunctieEnum.Woonlaag))
                {
                    TmpW_L = NEN7120.Formules.W_L(TmpRekenOppervlakte, 2.5, Trace);
                }
                else
                {
                    TmpW_L = NEN7120.Formules.W_L(TmpRekenOppervlakte, 5.0, Trace);
                }
                TmpW_LA = NEN7120.Formules.W_P(Trace);
            }
            else
            {
                RegelsysteemVerlichtingEnum TmpRegelsysteem = (RegelsysteemVerlichtingEnum)(-1);
                double TmpVermogen = 0;
                Boolean TmpDetectie = false;

                // Without a recognised control system the per-function sum is skipped, so W_L
                // stays 0 and only the W_P part is counted.
                if (BepaalSysteemVerlichting(GebouwModel, RekenzoneId, out TmpRegelsysteem, out TmpVermogen, out TmpDetectie, out Afzuiging))
                {
                    double TmpAandeelDaglutgebruiksGebruiksoppervlakte = 0;
                    // Adds up the area of Winkel, Kantoor and Onderwijs, the only functions that
                    // can get the raised night control factor below.
                    for (int TmpIndex = 0; TmpIndex < mGebruiksFuncties.Count; TmpIndex++)
                    {
                        GebruiksfunctieEnum TmpGebruiksFunctie = mGebruiksFuncties[TmpIndex];
                        if (TmpGebruiksFunctie == GebruiksfunctieEnum.Winkel || TmpGebruiksFunctie == GebruiksfunctieEnum.Kantoor || TmpGebruiksFunctie == GebruiksfunctieEnum.Onderwijs)
                        {
                            TmpAandeelDaglutgebruiksGebruiksoppervlakte += mGebruiksFunctieOppervlaktes[TmpIndex];
                        }
                    }
                    Boolean TmpThereIsDaglichtgebruikOppervlakte = false;
                    if (TmpRekenOppervlakte > 0)
                    {
                        // More than 80 % of the area must be such functions. For example, 900 m2
                        // Kantoor in a 1000 m2 zone gives 0.9, so the flag is set.
                        TmpThereIsDaglichtgebruikOppervlakte = ((TmpAandeelDaglutgebruiksGebruiksoppervlakte / TmpRekenOppervlakte) > 0.8);
                    }

                    for (int TmpIndex = 0; TmpIndex < mGebruiksFuncties.Count; TmpIndex++)
                    {
                        GebruiksfunctieEnum TmpGebruiksFunctie = mGebruiksFuncties[TmpIndex];
                        // Onbekend, Gemeenschappelijk and the functions listed by
                        // TeNegerenGebruiksfuncties add no lighting term.
                        if (TmpGebruiksFunctie != GebruiksfunctieEnum.Onbekend && TmpGebruiksFunctie != GebruiksfunctieEnum.Gemeenschappelijk && Berekening.TeNegerenGebruiksfuncties().Contains(TmpGebruiksFunctie) == false)
                        {
                            double TmpN = 0;
                            double n_spec = 0;

                            double TmpOppervlakte = mGebruiksFunctieOppervlaktes[TmpIndex];
                            double f_type_pd_type_fr = 1;

                            // Function share of the zone area, capped at 1. For example, 300 m2 of
                            // 1200 m2 gives 0.25, which scales the hours t_D and t_N below.
                            if (TmpRekenOppervlakte > 0)
                            {
                                if (TmpOppervlakte < TmpRekenOppervlakte)
                                {
                                    f_type_pd_type_fr = TmpOppervlakte / TmpRekenOppervlakte;
                                }
                            }
                            // Without installed power, the specific power comes from Tabel16_2 and
                            // is passed with the zone area to P_n. With installed power, the
                            // specific value is the power divided by the area, and the method is
                            // no longer forfaitair. Either way the power is rounded up by
                            // AfrondenVolgensBijlageJNaarBoven.
                            if (TmpVermogen <= 0)
                            {
                                n_spec = Tabel16_2.P_n_spec(TmpGebruiksFunctie);
                                TmpN = NEN7120.Extensions.AfrondenVolgensBijlageJNaarBoven(NEN7120.Formules.P_n(n_spec, TmpRekenOppervlakte, Trace));
                            }
                            else
                            {
                                n_spec = TmpVermogen / TmpRekenOppervlakte;
                                TmpN = NEN7120.Extensions.AfrondenVolgensBijlageJNaarBoven(TmpVermogen);
                                Forfaitair = false;
                            }

                            double f_clean_type = 1;
                            double t_D = Tabel16_1.t_D(TmpGebruiksFunctie) * f_type_pd_type_fr;
                            double f_ctrl_ltg_sys_D = 1;
                            // Presence detection lowers the daytime control factor from 1 to 0.8.
                            if (TmpDetectie)
                            {
                                f_ctrl_ltg_sys_D = 0.8;
                            }
                            // Default daylight factor from Tabel16_3. It is replaced below when
                            // installed power is known.
                            double F_D = Tabel16_3.F_D_art_0(TmpRegelsysteem);
                            if (Forfaitair == false)
                            {
                                double f_dayl = 0;
                                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, RekenzoneId, "verhouding daglichtsector-gebruiksoppervlak", out f_dayl);
                                // A ratio outside (0, 1] counts as missing and is taken from
                                // Tabel16_5 for the function.
                                if (f_dayl <= 0 || f_dayl > 1)
                                {
                                    f_dayl = Tabel16_5.f_dayl(TmpGebruiksFunctie);
                                }

                                double F_D_art_1 = Tabel16_4.F_D_dayl(TmpRegelsysteem);
                                double F_D_art_2 = Tabel16_4.F_D_art(TmpRegelsysteem);
                                F_D = NEN7120.Formules.F_D(F_D_art_1, f_dayl, F_D_art_2, Trace);
                            }

                            double t_N = Tabel16_1.t_N(TmpGebruiksFunctie) * f_type_pd_type_fr;
                            // The night control factor is 0.5, raised to 0.8 for Winkel, Kantoor
                            // and Onderwijs when the zone passed the 80 % test.
                            double f_ctrl_spl_N = 0.5;
                            if ((TmpGebruiksFunctie == GebruiksfunctieEnum.Winkel || TmpGebruiksFunctie == GebruiksfunctieEnum.Kantoor || TmpGebruiksFunctie == GebruiksfunctieEnum.Onderwijs) && TmpThereIsDaglichtgebruikOppervlakte)
                            {
                                f_ctrl_spl_N = 0.8;
                            }
                            TmpW_n_fys += f_type_pd_type_fr * TmpN;
                            TmpP_lt_sys += f_type_pd_type_fr * n_spec;

                            // Each function adds its own W_L term, so a zone with two functions
                            // sums two terms, each with share-scaled hours.
                            TmpW_L = TmpW_L + (NEN7120.Formules.W_L(TmpN, f_clean_type, t_D, f_ctrl_ltg_sys_D, F_D, t_N, f_ctrl_spl_N, Trace));
                        }
                    }
                }
                // Non-residential W_P uses 3 and the zone area, whether or not a control system
                // was found.
                TmpW_LA = NEN7120.Formules.W_P(3, TmpRekenOppervlakte, Trace);
            }
            return NEN7120.Formules.E_L(TmpW_L, TmpW_LA, Trace);
        }

        /// <summary>
        /// Bepaal het Regelsysteem en vermogen
        /// </summary>
        private bool BepaalSysteemVerlichting(DhGebouwModel.DhGebouwModel GebouwModel, System.Guid RekenzoneId, out Regelgeving.NEN7120Data.RegelsysteemVerlichtingEnum Regelsysteem, out double Vermogen, out Boolean Detectie, out Boolean Afzuiging)
        {
            Regelsysteem = (Regelgeving.NEN7120Data.RegelsysteemVerlichtingEnum)(-1);
            Detectie = false;
            string TmpString = string.Empty;

            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, RekenzoneId, "aan-/afwezigheidsdetectie", out Detectie);
            // The control system is set only when the property is present. Text not recognised by
            // VanStringNaarRegelsysteem still leaves -1.
            if (RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde((DhInstantiesModel)GebouwModel, RekenzoneId, "regeling verlichting", out TmpString))
            {
                Regelsysteem = VanStringNaarRegelsysteem(TmpString);
            }

            // Installed power and armature extraction are read whether or not a control system was
            // found.
            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, RekenzoneId, "geïnstalleerd vermogen", out Vermogen);
            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, RekenzoneId, "afzuiging armatuur", out Afzuiging);

            // True only when the control text matched one of the names in
            // VanStringNaarRegelsysteem.
            return (Regelsysteem != (RegelsysteemVerlichtingEnum)(-1));
        }

        /// <summary>
        /// Bepaal of er gebruiksfuncties behoren bij woningbouw.
        /// </summary>
        /// <returns>True, als de rekenzone als woningbouw wordt beschouwd.</returns>
        private Boolean IsWoonfunctie(DhGebouwModel.DhGebouwModel GebouwModel, System.Guid RekenzoneId, bool HeeftGemeenschappelijkeFunctie, out int AantalWoonfuncties)
        {
            int AantalRekenzoneGebruiksFuncties = mGebruiksFuncties.Count;
            int aantalverblijfsfuncties = 0;
            AantalWoonfuncties = 0;
            double tmpTotaalWoonGebruiksOppervlakte = 0;
            double tmpTotaalNietWoonGebruiksOppervlakte = 0;
            // Residential functions add to the dwelling count and the residential area. Other
            // functions, except Technische_ruimte, add to the non-residential area. A
            // Technische_ruimte that HoortBijWoningbouw does not accept is counted in neither
            // group.
            for (int index = 0; index < mGebruiksFuncties.Count; index++)
            {
                if (Berekening.HoortBijWoningbouw(mGebruiksFuncties[index]))
                {
                    AantalWoonfuncties++;
                    tmpTotaalWoonGebruiksOppervlakte += mGebruiksFunctieOppervlaktes[index];
                }
                else
                {
                    if (mGebruiksFuncties[index] != GebruiksfunctieEnum.Technische_ruimte)
                    {
                        aantalverblijfsfuncties++;
                        tmpTotaalNietWoonGebruiksOppervlakte += mGebruiksFunctieOppervlaktes[index];
                    }
                }
            }

            // Residential outright when there is at least one function and every function is
            // residential.
            Boolean tmpIsWoningbouw = ((AantalRekenzoneGebruiksFuncties > 0) && (AantalRekenzoneGebruiksFuncties == AantalWoonfuncties));
            if (tmpIsWoningbouw == false)
            {
                // Een beperkt niet-woongedeelte (kleiner dan 50 m2 of kleiner dan de helft van het woongedeelte)
                // wordt tot de woonfunctie gerekend.

                if (AantalWoonfuncties > 0 && ((tmpTotaalNietWoonGebruiksOppervlakte < 50) || (tmpTotaalNietWoonGebruiksOppervlakte < 0.5 * tmpTotaalWoonGebruiksOppervlakte)) && AantalRekenzoneGebruiksFuncties == (AantalWoonfuncties + aantalverblijfsfuncties))
                {
                    // For example, 120 m2 residential with 40 m2 Kantoor qualifies (40 < 50), and
                    // 200 m2 residential with 80 m2 Winkel also qualifies (80 < 100). A
                    // Technische_ruimte counted in neither group breaks the count equality and
                    // blocks this rule.
                    tmpIsWoningbouw = true;
                }
            }

            return tmpIsWoningbouw;
        }


        /// <summary>
        /// Bepaal op basis van de codes van de ruimtegroep de Gebruiksfunctie.
        /// </summary>
        /// <param name="GebouwModel">Het gebouwmodel</param>
        /// <param name="FunctieId">Het id van de gebruiksfunctie.</param>
        /// <returns>Een Gebruiksfunctie</returns>
        private GebruiksfunctieEnum BepaalGebruiksfunctie(DhGebouwModel.DhGebouwModel GebouwModel, Guid FunctieId)
        {
            // Reads the four codes of the function group and maps the aspect and function codes to
            // an enum with Enumeratie.
            string TmpGebouwAspecteCode = string.Empty;
            string TmpGebouwInvoerFunctieCode = string.Empty;
            string TmpGebouwInvoerTypeCode = string.Empty;
            string TmpGebouwInvoerGebruikCode = string.Empty;
            GebouwModel.GeefRuimtegroepDeelObjecten(FunctieId, out TmpGebouwAspecteCode, out TmpGebouwInvoerFunctieCode, out TmpGebouwInvoerTypeCode, out TmpGebouwInvoerGebruikCode);

            return Enumeratie.VanSolsaRenNaarGebruiksfunctie(TmpGebouwAspecteCode, TmpGebouwInvoerFunctieCode);
        }

        /// <summary>
        /// Geef de gebruiksoppervlakte terug van de eigenschap van de relatie onder de Gebruiksfunctie.
        /// </summary>
        /// <param name="GebouwModel">Het gegevensmodel.</param>
        /// <param name="GebruiksfunctieId">Het id van de Gebruiksfunctie</param>
        /// <param name="HeeftGemeenschappelijkeFunctie">Of het gebouw een gemeenschappelijke functie heeft.</param>
        /// <returns>Gebruiksfunctie oppervlakte.</returns>
        private double BepaalGebruiksfunctieOppervlakte(DhGebouwModel.DhGebouwModel GebouwModel, Guid GebruiksfunctieId, bool HeeftGemeenschappelijkeFunctie)
        {
            double GebruiksopOpp = 0.0;
            string relatieNaam = "gebruiksopp. incl. gemeenschappelijk";

            GebruiksfunctieEnum TmpGebruiksFunctie = this.BepaalGebruiksfunctie(GebouwModel, GebruiksfunctieId);
            // The area including shared parts is used only when the building has a common function
            // and this function is neither Onbekend nor Gemeenschappelijk. Otherwise the plain
            // gebruiksoppervlakte is read.
            if (!HeeftGemeenschappelijkeFunctie || TmpGebruiksFunctie == GebruiksfunctieEnum.Onbekend || TmpGebruiksFunctie == GebruiksfunctieEnum.Gemeenschappelijk)
            {
                relatieNaam = "gebruiksoppervlakte";
            }
            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, GebruiksfunctieId, relatieNaam, out GebruiksopOpp);
            // Rounded per function, so the summed function areas can differ slightly from the
            // rounded zone area.
            return GebruiksopOpp.AfrondenOpp();
        }

        /// <summary>
        /// Stel de soorten gebruiksfuncties voor deze zone vast
        /// </summary>
        /// <param name="RekenzoneId">De RekenZoneId</param>
        /// <param name="HeeftGemeenschappelijkeFunctie">Het gebouw heeft een gemeenschappelijke functie</param>
        private void ZetGebruikteFuncties(DhGebouwModel.DhGebouwModel GebouwModel, System.Guid RekenzoneId, bool HeeftGemeenschappelijkeFunctie, out double CorrectieFactorZonwering, out double PercentageGordijnenOpen, out double CorrectieFactorBinnendeurenOpen)
        {
            // Starts at zero, so a zone without residential functions reports zero for all three
            // factors.
            CorrectieFactorZonwering = 0;
            PercentageGordijnenOpen = 0;
            CorrectieFactorBinnendeurenOpen = 0;

            // Stel de soorten gebruiksfuncties voor deze zone vast
            DhBasisGuidLijst GebruiksFunctieIdLijst = GebouwModel.GeefRuimtegroepSubRuimtegroepen(RekenzoneId);
            // Each sub-group that is a use function is mapped to an enum. Groups with the same
            // enum merge into one index and their areas are added.
            for (int TmpIndex = 0; TmpIndex < GebruiksFunctieIdLijst.Count; TmpIndex++)
            {
                if (RegelgevingDataExtractor.IsGebruiksfunctie(GebouwModel, GebruiksFunctieIdLijst[TmpIndex]))
                {
                    GebruiksfunctieEnum TmpGebruiksFunctie = BepaalGebruiksfunctie(GebouwModel, GebruiksFunctieIdLijst[TmpIndex]);

                    int TmpGebruiksFunctieIndex = mGebruiksFuncties.IndexOf(TmpGebruiksFunctie);
                    // A new function is appended to all three lists at once, so the indexes stay
                    // aligned.
                    if (TmpGebruiksFunctieIndex < 0)
                    {
                        TmpGebruiksFunctieIndex = mGebruiksFuncties.Count;

                        mGebruiksFuncties.Add(TmpGebruiksFunctie);
                        mGebruiksFunctieOppervlaktes.Add(0.0);
                        mGebruiksFunctieVerliesOppervlaktes.Add(0);
                    }

                    mGebruiksFunctieOppervlaktes[TmpGebruiksFunctieIndex] += BepaalGebruiksfunctieOppervlakte(GebouwModel, GebruiksFunctieIdLijst[TmpIndex], HeeftGemeenschappelijkeFunctie);
                    // Boundary area for this function, computed with VoorSerre false so that
                    // neighbouring spaces also count.
                    mGebruiksFunctieVerliesOppervlaktes[TmpGebruiksFunctieIndex] += Bereken_Als_usi(GebouwModel, GebruiksFunctieIdLijst[TmpIndex], false);

                    // The factors are assigned, not added: when several residential functions
                    // exist, the last one read sets all three.
                    if (Berekening.HoortBijWoningbouw(TmpGebruiksFunctie))
                    {
                        double tmpCorrectieFactorZonwering = 0;
                        double tmpPercentageGordijnenOpen = 0;
                        double tmpCorrectieFactorBinnendeurenOpen = 0;

                        RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, GebruiksFunctieIdLijst[TmpIndex], "percentage zonwering open", out tmpCorrectieFactorZonwering);
                        // Zonwering and binnendeuren become fractions; gordijnen stays a
                        // percentage.
                        CorrectieFactorZonwering = tmpCorrectieFactorZonwering / 100;

                        RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, GebruiksFunctieIdLijst[TmpIndex], "percentage gordijnen/luiken open", out tmpPercentageGordijnenOpen);
                        PercentageGordijnenOpen = tmpPercentageGordijnenOpen;

                        RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, GebruiksFunctieIdLijst[TmpIndex], "percentage binnendeuren open", out tmpCorrectieFactorBinnendeurenOpen);
                        CorrectieFactorBinnendeurenOpen = tmpCorrectieFactorBinnendeurenOpen / 100;
                    }
                }
            }
        }

        /// <summary>
        /// Exact, case-sensitive comparison of the lighting control property. Any other text yields
        /// -1, which makes BepaalSysteemVerlichting return false. Both spellings of the
        /// vertrekschakeling text map to the same value.
        /// </summary>
        private RegelsysteemVerlichtingEnum VanStringNaarRegelsysteem(string RegelStr)
        {
            RegelsysteemVerlichtingEnum TmpRegelsysteem = (RegelsysteemVerlichtingEnum)(-1);

            if (RegelStr == "veegvulsschakeling")
            {
                TmpRegelsysteem = RegelsysteemVerlichtingEnum.VeegVulSchakeling;
            }
            else if (RegelStr == "veegpulsschakeling met daglichtregeling")
            {
                TmpRegelsysteem = RegelsysteemVerlichtingEnum.VeegPulsschakelingmetDaglichtRegeling;
            }
            else if (RegelStr == "daglichtschakeling")
            {
                TmpRegelsysteem = RegelsysteemVerlichtingEnum.DaglichtSchakeling;
            }
            else if (RegelStr == "vertrekschakeling")
            {
                TmpRegelsysteem = RegelsysteemVerlichtingEnum.VertrekSchakeling;
            }
            else if (RegelStr == "vertrekschakeling met aparte gevelzone schakeling" || RegelStr == "vetrekschakeling met aparte gevelzone schakeling")
            {
                TmpRegelsysteem = RegelsysteemVerlichtingEnum.VertrekschakelingMetAparteZoneschakeling;
            }
            else if (RegelStr == "centraal aan/uit")
            {
                TmpRegelsysteem = RegelsysteemVerlichtingEnum.Centraalaan_Uit;
            }
            return TmpRegelsysteem;
        }

        /// <summary>
        /// Builds parallel area and estimate lists for the functions not ignored by Berekening and
        /// passes them to the NEN 8088 zone formula. f_T is accumulated as an area-weighted sum: 60
        /// m2 with f_T 1.0 and 40 m2 with 0.5 in a 100 m2 zone give 0.6 + 0.2 = 0.8.
        /// </summary>
        private void Bepaal_q_g_spec_zone(Guid RekenzoneId, bool Meerlaags, RegelgevingTrace Trace = null)
        {
            // Reset first, so a zone without area reports 0 for both values.
            m_q_g_spec = 0.0;
            m_f_T = 0;

            double AfgerondRekenOppervlakte = mGebruiksOppervlakte;
            if (AfgerondRekenOppervlakte > 0)
            {
                List<double> Oppervlakten = new List<double>();
                List<double> Schattingen = new List<double>();

                for (int TmpIndex = 0; TmpIndex < mGebruiksFuncties.Count; TmpIndex++)
                {
                    GebruiksfunctieEnum TmpGebruiksFunctie = mGebruiksFuncties[TmpIndex];

                    if (Berekening.TeNegerenGebruiksfuncties().Contains(TmpGebruiksFunctie) == false)
                    {
                        // Area and estimate are added at the same position, keeping the two lists
                        // paired for the formula.
                        Oppervlakten.Add(mGebruiksFunctieOppervlaktes[TmpIndex]);

                        // The estimate depends on whether the building has more than one layer
                        // (Meerlaags).
                        double TmpSchatting = NEN8088.Tabel1.q_g_spec(TmpGebruiksFunctie, Meerlaags);
                        Schattingen.Add(TmpSchatting);

                        double TmpValue = NEN8088.Tabel1.f_T(TmpGebruiksFunctie);
                        m_f_T += TmpValue * (mGebruiksFunctieOppervlaktes[TmpIndex] / AfgerondRekenOppervlakte);

                    }
                }

                m_q_g_spec = NEN8088.Formules.q_vg_spec_zone(Oppervlakten, Schattingen, AfgerondRekenOppervlakte, Trace);
            }
        }

        /// <summary>
        /// Sums the boundary areas of the function's rooms, each weighted by boundary type. Outside
        /// air, an open shaft and Afkoelruimte weigh 1.0; another independent space or an adjacent
        /// plot weighs 1.0; another inside space or an unheated space weighs 0.7; anything else
        /// weighs 0. VoorSerre true drops the last two groups. For example, 20 m2 to outside plus
        /// 10 m2 to an unheated space gives 27.
        /// </summary>
        private double Bereken_Als_usi(DhGebouwModel.DhGebouwModel GebouwModel, Guid FunctieId, Boolean VoorSerre)
        {
            double TotaleAanhangendeOppervlakte = 0;

            foreach (Guid RekenZoneId in GebouwModel.GeefRuimtegroepSubRuimtegroepen(FunctieId))
            {
                foreach (var RuimteId in GebouwModel.GeefRuimtegroepRuimtes(RekenZoneId))
                {
                    Boolean BinnenRuimte = true;
                    Boolean Verwarmd = true;

                    RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, RuimteId, "binnen", out BinnenRuimte);
                    RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, RuimteId, "verwarmd", out Verwarmd);

                    // Only rooms that are inside or heated add area.
                    if(BinnenRuimte || Verwarmd)
                    {

                        foreach (var ConstructieId in GebouwModel.GeefRuimteConstructies(RuimteId))
                        {
                            if (RegelgevingDataExtractor.IsRekenconstructie(GebouwModel, ConstructieId))
                            {
                                double ConstructieOppervlakte = 0;
                                RegelgevingDataExtractor.GeefBouwbesluitOppervlakte(GebouwModel, ConstructieId, out ConstructieOppervlakte);

                                var BouwdeelIdLijst = GebouwModel.GeefRuimteConstructieGatKnooplijnBouwdelen(ConstructieId);

                                // Only constructions with exactly one bouwdeel count; those with
                                // none or several add nothing.
                                if(BouwdeelIdLijst.Count == 1)
                                {
                                    BegrenzingTypeEnum Begrenzing = RegelgevingDataExtractor.BepaalBegrenzing(GebouwModel, RuimteId, ConstructieId);

                                    double fsh = 0.0;
                                    if (Begrenzing == Bouwbesluit.BegrenzingTypeEnum.Buitenlucht
                                       || Begrenzing == Bouwbesluit.BegrenzingTypeEnum.BuitenluchtGrenzendAanOpenSchacht
                                       || Begrenzing == Bouwbesluit.BegrenzingTypeEnum.Afkoelruimte)
                                    {
                                        fsh = 1.0;
                                    }
                                    else if (VoorSerre == false && (Begrenzing == Bouwbesluit.BegrenzingTypeEnum.RuimteVanEenAndereZelfstandigeRuimte || Begrenzing == Bouwbesluit.BegrenzingTypeEnum.AangrenzendPerceel))
                                    {
                                        fsh = 1.0;
                                    }
                                    else if (VoorSerre == false && (Begrenzing == Bouwbesluit.BegrenzingTypeEnum.KomtGrenstAanAndereBinnenruimte || Begrenzing == Bouwbesluit.BegrenzingTypeEnum.AangrenzendeOnverwarmdeRuimte))
                                    {
                                        fsh = 0.7;
                                    }
                                    TotaleAanhangendeOppervlakte += fsh * ConstructieOppervlakte;
                                }
                            }
                        }
                    }
                }
            }

            return TotaleAanhangendeOppervlakte;
        }

        /// <summary>
        /// Bereken de interne temperatuur winst (warmte toevoer door gebruik).
        /// </summary>
        /// <param name="GebouwModel">Het gebouw waarin de rekenzone zich bevindt.</param>
        /// <param name="RekenzoneId">Het id van de rekenzone.</param>
        /// <param name="InterneWarmteWinter">De interne warmte toevoer in de winter periode.</param>
        /// <returns>De interne warmte toevoer.</returns>
        private double BepaalInterneWarmte(DhGebouwModel.DhGebouwModel GebouwModel, Guid RekenzoneId, out double InterneWarmteWinter)
        {
            double InterneWarmteWoning = 0;
            InterneWarmteWinter = 0;

            double TmpAantalPersonen = 0;

            // Each person entry adds heat by age group: 70 for seniors and adults, 60 for young
            // people and 40 for children, times the count and hours at home, divided by 24. For
            // example, 2 adults at home 14 hours give 2 * 14 * 70 / 24 = 81.67. An entry matching
            // none of the four groups still counts in TmpAantalPersonen.
            foreach (System.Guid PersoonId in GeefAllePersonen(GebouwModel, RekenzoneId))
            {
                double AantalUrenThuis = 0.0;
                double AantalMensen = 0.0;

                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, PersoonId, "gemiddeld aantal uren thuis per dag", out AantalUrenThuis);
                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, PersoonId, "aantal", out AantalMensen);
                // A missing or non-positive count is taken as one person.
                if (AantalMensen <= 0)
                {
                    AantalMensen = 1;
                }

                TmpAantalPersonen += AantalMensen;

                if (RegelgevingDataExtractor.IsSenior(GebouwModel, PersoonId))
                {
                    InterneWarmteWoning += AantalMensen * AantalUrenThuis * 70 / 24;
                }
                else if (RegelgevingDataExtractor.IsVolwassene(GebouwModel, PersoonId))
                {
                    InterneWarmteWoning += AantalMensen * AantalUrenThuis * 70 / 24;
                }
                else if (RegelgevingDataExtractor.IsJongere(GebouwModel, PersoonId))
                {
                    InterneWarmteWoning += AantalMensen * AantalUrenThuis * 60 / 24;
                }
                else if (RegelgevingDataExtractor.IsKind(GebouwModel, PersoonId))
                {
                    InterneWarmteWoning += AantalMensen * AantalUrenThuis * 40 / 24;
                }
            }
            // Used for bath, shower and wet cleaning below, then overwritten with 84000 for hand
            // dish washing. The reassignment must stay after those other uses.
            double DwPerPersoonPerDagBadDouche = 63000;

            # region Door het bad en de douche

            // douchen en baden
            double GebruikBad;
            double GebruikDouche;
            double watergebruikbad;
            double watergebruikdouche;
            if (BepaalGebruikBadEnDouche(GebouwModel, RekenzoneId, out GebruikBad, out GebruikDouche, out watergebruikbad, out watergebruikdouche))
            {
                // Shower: use count times duration, divided by 7, times flow gives a daily amount.
                // For example, 7 uses of duration 8 at flow 8 give 64; then 63000 * 64 / 1e6 / 3.6
                // = 1.12, and 1.12 / 24 * 1000 * 0.1 = 4.67. Baths follow the same chain with
                // factor 0.2.
                if (GebruikDouche > 0)
                {
                    double GebruikSchemaAantalLozingenBadkamer_per_Dag = (watergebruikdouche * (GebruikDouche / 7));
                    double Iprod = DwPerPersoonPerDagBadDouche * (GebruikSchemaAantalLozingenBadkamer_per_Dag / 1000000) / 3.6;
                    InterneWarmteWoning += (Iprod / 24) * (1000) * 0.1;
                }
                if (GebruikBad > 0)
                {
                    double GebruikSchemaAantalLozingenBadkuip_per_Dag = (watergebruikbad * (GebruikBad / 7));
                    double Iprod = DwPerPersoonPerDagBadDouche * (GebruikSchemaAantalLozingenBadkuip_per_Dag / 1000000) / 3.6;
                    InterneWarmteWoning += (Iprod / 24) * (1000) * 0.2;
                }
            }

            #endregion

            #region Afwassen en reinigen

            double GebruikSchemaHandmatigAfwassen_per_Week = 0;
            double GebruikSchemaAantalKeerWekelijksNatReinigen = 0;

            DhBasisGuidLijst GebruiksfunctieIds = GeefRekenzoneGebruiksfuncties(GebouwModel, RekenzoneId);
            // Only residential functions are read, and a later function overwrites the values of
            // an earlier one.
            for (int index = 0; index < GebruiksfunctieIds.Count; index++)
            {
                if (RegelgevingDataExtractor.IsWoonfunctie(GebouwModel, GebruiksfunctieIds[index]))
                {
                    RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, GebruiksfunctieIds[index], "handafwas", out GebruikSchemaHandmatigAfwassen_per_Week);
                    RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, GebruiksfunctieIds[index], "wekelijks nat reinigen", out GebruikSchemaAantalKeerWekelijksNatReinigen);
                }
            }

            // Nat reinigen.
            if (GebruikSchemaAantalKeerWekelijksNatReinigen > 0)
            {
                // For example, 2 cleanings a week for 3 persons give 2 * 3 * 5.3 = 31.8, and then
                // 31.8 * 63000 / 1e6 / 3.6 * 1000 / 24 * 0.5 = 11.59.
                double nat_reinigen_m3PerJaar = GebruikSchemaAantalKeerWekelijksNatReinigen * TmpAantalPersonen * 5.3;

                InterneWarmteWoning += ((nat_reinigen_m3PerJaar * DwPerPersoonPerDagBadDouche / 1000000) / 3.6 * 1000 / 24) * 0.5;
            }

            // Handmatig afwassen.
            if (GebruikSchemaHandmatigAfwassen_per_Week > 0)
            {
                // The person count cancels in the formula, leaving count * 3.8 / 2.73, but the
                // guard keeps the division away from zero. For example, 5 gives 6.96, and with
                // 84000 and factor 0.1 about 0.68 is added.
                if (TmpAantalPersonen > 0)
                {
                    DwPerPersoonPerDagBadDouche = 84000;
                    double afwassen_m3PerJaar = ((GebruikSchemaHandmatigAfwassen_per_Week / (2.730 * TmpAantalPersonen * 3.1 / 3.8)) * 3.1 * TmpAantalPersonen);

                    InterneWarmteWoning += ((afwassen_m3PerJaar * DwPerPersoonPerDagBadDouche / 1000000) / 3.6 * 1000 / 24) * 0.1;
                }
            }
            #endregion

            #region Verlichting
            #region verlichting - verblijfsruimte
            // Lamps in verblijfsruimtes add their full daily energy spread over 24 hours; 60 W
            // used 4 hours adds 10.
            DhBasisGuidLijst LampenVerblijfsruimtes = GeefLampenVerblijfsruimtes(GebouwModel, RekenzoneId);
            for (int i = 0; i < LampenVerblijfsruimtes.Count; i++)
            {
                double DagelijkseVerlichting = 0;
                double Vermogen = 0;
                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, LampenVerblijfsruimtes[i], "dagelijks gebruik", out DagelijkseVerlichting);
                RegelgevingDataExtractor.GeefVermogenInWatt(GebouwModel, LampenVerblijfsruimtes[i], "vermogen", out Vermogen);
                InterneWarmteWoning += (DagelijkseVerlichting * Vermogen) / 24;
            }
            #endregion verlichting - verblijfsruimte

            #region verlichting - overigeruimte
            // Other rooms exclude outdoor rooms and verblijfsruimtes, so no lamp is counted in
            // both loops.
            DhBasisGuidLijst LampenOverigeRuimtes = GeefLampenOverigeRuimtes(GebouwModel, RekenzoneId);
            for (int i = 0; i < LampenOverigeRuimtes.Count; i++)
            {
                double DagelijkseVerlichting = 0;
                double Vermogen = 0;
                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, LampenOverigeRuimtes[i], "dagelijks gebruik", out DagelijkseVerlichting);
                RegelgevingDataExtractor.GeefVermogenInWatt(GebouwModel, LampenOverigeRuimtes[i], "vermogen", out Vermogen);
                InterneWarmteWoning += ((DagelijkseVerlichting * Vermogen) * 0.5) / 24; // voor de overige ruimtes beschouwen we 50% van de verlichting.
            }
            #endregion verlichting - overigeruimte
            #endregion

            #region apparaten

            DhBasisGuidLijst Apparaten = GeefAlleApparaten(GebouwModel, RekenzoneId);
            for (int t = 0; t < Apparaten.Count; t++)
            {
                // Cooking appliances take this branch. Their wattage depends on the hob or oven
                // type and defaults to 1800.
                if (RegelgevingDataExtractor.IsKookApparaat(GebouwModel, Apparaten[t]))
                {
                    double DagelijksGebruik = 0;
                    double WekelijksGebruik = 0;
                    double KookLampje = 1800;
                    double AfgestaanWarmte = 0;
                    if (RegelgevingDataExtractor.IsElektrischeKookplaat(GebouwModel, Apparaten[t])) { KookLampje = 1500; }
                    else if (RegelgevingDataExtractor.IsInductieKookplaat(GebouwModel, Apparaten[t])) { KookLampje = 1200; }
                    else if (RegelgevingDataExtractor.IsGasoven(GebouwModel, Apparaten[t])) { KookLampje = 2000; AfgestaanWarmte = 0; }
                    else if (RegelgevingDataExtractor.IsElektrischeOven(GebouwModel, Apparaten[t])) { KookLampje = 1800; AfgestaanWarmte = 0; }

                    RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, Apparaten[t], "dagelijks gebruik", out DagelijksGebruik);
                    RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, Apparaten[t], "wekelijks gebruik", out WekelijksGebruik);
                    InterneWarmteWoning += ((WekelijksGebruik * DagelijksGebruik * KookLampje) * AfgestaanWarmte / 100) / 7 / 24;
                }
                else
                {
                    // bepaal het apparaattype en het verbruik van het apparaat
                    double DagelijksGebruik = 0;
                    double Vermogen = 0;
                    double Vullingsgraad = 100;

                    // Other appliances get their power from TabelVerbruik by type and consumption
                    // class. When the class is Onbekend, the uitvoering text is used instead;
                    // without that text the power stays 0.
                    EzieApparaatType DitApparaatType = BepaalApparaatType(GebouwModel, Apparaten[t]);
                    EzieApparaatVerbruikType TmpVerbruikType = BepaalVerbruikType(GebouwModel, Apparaten[t]);
                    if (TmpVerbruikType != EzieApparaatVerbruikType.Onbekend)
                    {
                        Vermogen = TabelVerbruik.ApparaatVerbruik(DitApparaatType, TmpVerbruikType);
                    }
                    else
                    {
                        string tmpUitvoering = string.Empty;
                        if (RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, Apparaten[t], "uitvoering", out tmpUitvoering))
                        {
                            Vermogen = TabelVerbruik.ApparaatVerbruik(DitApparaatType, tmpUitvoering);
                        }
                    }

                    // The fill percentage from the table applies to every path below.
                    Vullingsgraad = TabelVerbruik.ApparaatPercentage(DitApparaatType);
                    switch (DitApparaatType)
                    {
                        // These five types count as variable use and are averaged over the 8760
                        // hours of a year; power 300 at 100 % gives 300 * 1000 / 8760 = 34.25.
                        case EzieApparaatType.Aquarium:
                        case EzieApparaatType.Zwembad:
                        case EzieApparaatType.Waterbed:
                        case EzieApparaatType.Sauna:
                        case EzieApparaatType.Zonnebank:
                            // variabel gebruik
                            InterneWarmteWoning += ((Vermogen * 1000) * (Vullingsgraad / 100)) / 8760;
                            break;
                        default:
                            // continu gebruik
                            if (RegelgevingDataExtractor.IsContinuApparaat(GebouwModel, Apparaten[t]))
                            {
                                InterneWarmteWoning += ((Vermogen * 1000) * (Vullingsgraad / 100)) / 8760;
                            }
                            else if (RegelgevingDataExtractor.IsDagelijksApparaat(GebouwModel, Apparaten[t]))
                            {
                                // dagelijks vermogen
                                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, Apparaten[t], "dagelijks gebruik", out DagelijksGebruik);
                                InterneWarmteWoning += (DagelijksGebruik * Vermogen * (Vullingsgraad / 100)) / 24;
                            }
                            else if (RegelgevingDataExtractor.IsWekelijksApparaat(GebouwModel, Apparaten[t]))
                            {
                                double WekelijksGebruik = 1;
                                // Energy-aware washing appliances scale weekly use by 0.75, and
                                // energy-aware tumble dryers by 0.65. All others keep 1.
                                if (RegelgevingDataExtractor.IsWasApparaat(GebouwModel, Apparaten[t]))
                                {
                                    // wasapparaten
                                    bool IsEnergieBewust = false;
                                    RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, Apparaten[t], "energiebewust", out IsEnergieBewust);
                                    if (IsEnergieBewust)
                                    {
                                        WekelijksGebruik = 0.75;
                                        if (RegelgevingDataExtractor.IsWasdroger(GebouwModel, Apparaten[t]))
                                        {
                                            WekelijksGebruik = 0.65;
                                        }
                                    }
                                }
                                // The weekly use is read into DagelijksGebruik and divided by the
                                // 168 hours of a week.
                                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, Apparaten[t], "wekelijks gebruik", out DagelijksGebruik);
                                InterneWarmteWoning += (DagelijksGebruik * Vermogen * WekelijksGebruik * (Vullingsgraad / 100)) / 168;
                            }
                            else if (RegelgevingDataExtractor.IsJaarlijksApparaat(GebouwModel, Apparaten[t]))
                            {
                                // zelden gebruikte apparaten
                                RegelgevingDataExtractor.GeefVermogenInWatt(GebouwModel, Apparaten[t], "vermogen", out Vermogen);

                                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, Apparaten[t], "jaarlijks gebruik", out DagelijksGebruik);

                                // Electric radiators feed only the winter gain, divided by 2160.
                                // Every other yearly appliance goes to the year-round gain over
                                // 8760.
                                if (DitApparaatType == EzieApparaatType.ElektrischeRadiator)
                                {
                                    InterneWarmteWinter += (DagelijksGebruik * Vermogen * (Vullingsgraad / 100)) / 2160;
                                }
                                else
                                {
                                    InterneWarmteWoning += (DagelijksGebruik * Vermogen * (Vullingsgraad / 100)) / 8760;
                                }
                            }
                            break;
                    }
                }
            }
            #endregion

            #region overig gebruik
            double OverigGebruikKeuken = 0;
            double OverigGebruik = 0;
            // Defaults are 250 and 100 unless a room states a higher level.
            BepaalOverigGebruik(GebouwModel, RekenzoneId, out OverigGebruikKeuken, out OverigGebruik);

            // Each yearly figure is spread per day, taken at 0.8 and scaled by 1000 over 24. For
            // example, 250 gives 250 / 365 * 0.8 * 1000 / 24 = 22.83, and 100 gives 9.13.
            InterneWarmteWoning += ((OverigGebruikKeuken / 365.0) * 0.8 * 1000) / 24;
            InterneWarmteWoning += ((OverigGebruik / 365.0) * 0.8 * 1000) / 24;
            #endregion

            return InterneWarmteWoning;
        }

        /// <summary>
        /// Collects persons from every activity of every use function in the zone.
        /// BepaalInterneWarmte and BepaalAantalPersonen both count from this list.
        /// </summary>
        private DhBasisGuidLijst GeefAllePersonen(DhGebouwModel.DhGebouwModel GebouwModel, System.Guid RekenzoneId)
        {
            DhBasisGuidLijst Idlijst = new DhBasisGuidLijst();
            DhBasisGuidLijst GebruiksfunctieIdLijst = GebouwModel.GeefRuimtegroepSubRuimtegroepen(RekenzoneId);
            for (int TmpIndex = 0; TmpIndex < GebruiksfunctieIdLijst.Count; TmpIndex++)
            {
                if (RegelgevingDataExtractor.IsGebruiksfunctie(GebouwModel, GebruiksfunctieIdLijst[TmpIndex]))
                {
                    DhBasisGuidLijst TmpAktiviteiten = GebouwModel.GeefRuimtegroepAktiviteiten(GebruiksfunctieIdLijst[TmpIndex]);
                    for (int TmpIndex2 = 0; TmpIndex2 < TmpAktiviteiten.Count; TmpIndex2++)
                    {
                        Idlijst.AddRange(GebouwModel.GeefAktiviteitPersonen(TmpAktiviteiten[TmpIndex2]));
                    }
                }
            }

            return Idlijst;
        }

        /// <summary>
        /// Scans the fittings in rooms that are inside or heated and not a crawl space. Returns
        /// true when at least one bath with a kuip material or shower with a douchekop exists.
        /// Values are assigned per item, so with several baths or shower heads the last one read is
        /// used.
        /// </summary>
        private bool BepaalGebruikBadEnDouche(DhGebouwModel.DhGebouwModel GebouwModel, System.Guid RekenzoneId, out double GebruikBad, out double GebruikDouche, out double WatergebruikBad, out double WatergebruikDouche)
        {
            GebruikBad = 0;
            GebruikDouche = 0;
            WatergebruikBad = 0;
            WatergebruikDouche = 0;
            Boolean TmpResult = false;

            DhBasisGuidLijst RuimteIdLijst = GeefRekenzoneRuimtes(GebouwModel, RekenzoneId, true);
            for (int TmpIndex = 0; TmpIndex < RuimteIdLijst.Count; TmpIndex++)
            {
                DhBasisGuidLijst OnderdeelIdLijst = GebouwModel.GeefRuimteOnderdelen(RuimteIdLijst[TmpIndex]);
                for (int TmpIndex2 = 0; TmpIndex2 < OnderdeelIdLijst.Count; TmpIndex2++)
                {
                    if (RegelgevingDataExtractor.IsBad(GebouwModel, OnderdeelIdLijst[TmpIndex2]))
                    {
                        DhBasisGuidLijst MateriaalIdLijst = GebouwModel.GeefOnderdeelMaterialen(OnderdeelIdLijst[TmpIndex2], "kuip");
                        for (int TmpIndex3 = 0; TmpIndex3 < MateriaalIdLijst.Count; TmpIndex3++)
                        {
                            TmpResult = true;
                            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, MateriaalIdLijst[TmpIndex3], "wekelijks gebruik", out GebruikBad);
                            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, MateriaalIdLijst[TmpIndex3], "vloeistof inhoud", out WatergebruikBad);
                            // A bath volume of zero or less defaults to 120.
                            if (WatergebruikBad <= 0)
                            {
                                WatergebruikBad = 120;
                            }
                        }
                    }
                    else if (RegelgevingDataExtractor.IsDouche(GebouwModel, OnderdeelIdLijst[TmpIndex2]))
                    {
                        DhBasisGuidLijst MateriaalIdLijst = GebouwModel.GeefOnderdeelSubOnderdelen(OnderdeelIdLijst[TmpIndex2], "douchekop");
                        for (int TmpIndex3 = 0; TmpIndex3 < MateriaalIdLijst.Count; TmpIndex3++)
                        {
                            TmpResult = true;
                            double TmpValue1 = 0;
                            double TmpValue2 = 0;
                            string TmpUitvoeringType = string.Empty;

                            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, MateriaalIdLijst[TmpIndex3], "wekelijks gebruik", out TmpValue1);
                            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, MateriaalIdLijst[TmpIndex3], "gemiddelde gebruiksduur", out TmpValue2);
                            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, MateriaalIdLijst[TmpIndex3], "uitvoering", out TmpUitvoeringType);
                            // Weekly use times average duration. The flow is 8 by default, 7.4 for
                            // waterbesparend and 14.4 for luxe, compared case-insensitively.
                            GebruikDouche = TmpValue1 * TmpValue2;
                            WatergebruikDouche = 8;
                            if (TmpUitvoeringType.ToLower() == "waterbesparend")
                            {
                                WatergebruikDouche = 7.4;
                            }
                            else if (TmpUitvoeringType.ToLower() == "luxe")
                            {
                                WatergebruikDouche = 14.4;
                            }
                        }
                    }
                }
            }

            return TmpResult;
        }

        /// <summary>
        /// Walks from the zone to its sub-groups, their sub-groups, and then the rooms. With
        /// AlleenBinnenOfVerwarmd a room is kept when it is inside or heated and not a crawl space;
        /// without it every room is kept.
        /// </summary>
        private DhBasisGuidLijst GeefRekenzoneRuimtes(DhGebouwModel.DhGebouwModel GebouwModel, System.Guid RekenzoneId, Boolean AlleenBinnenOfVerwarmd = true)
        {
            DhBasisGuidLijst Idlijst = new DhBasisGuidLijst();
            // neem alle ruimtes binnen deze rekenzone.
            DhBasisGuidLijst LLIdLijst = GebouwModel.GeefRuimtegroepSubRuimtegroepen(RekenzoneId);
            for (int TmpIndexLL = 0; TmpIndexLL < LLIdLijst.Count; TmpIndexLL++)
            {
                DhBasisGuidLijst RuimteIdLijst = GebouwModel.GeefRuimtegroepSubRuimtegroepen(LLIdLijst[TmpIndexLL]);
                for (int TmpIndexRuimte = 0; TmpIndexRuimte < RuimteIdLijst.Count; TmpIndexRuimte++)
                {
                    DhBasisGuidLijst RekenIdLijst = GebouwModel.GeefRuimtegroepRuimtes(RuimteIdLijst[TmpIndexRuimte]);
                    for (int TmpIndex = 0; TmpIndex < RekenIdLijst.Count; TmpIndex++)
                    {
                        Boolean TmpOk = true;
                        if (AlleenBinnenOfVerwarmd)
                        {
                            TmpOk = false;

                            Boolean tmpBinnen = true;
                            Boolean tmpVerwarmd = true;
                            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, RekenIdLijst[TmpIndex], "binnen", out tmpBinnen);
                            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, RekenIdLijst[TmpIndex], "verwarmd", out tmpVerwarmd);

                            if ((tmpBinnen || tmpVerwarmd) && RegelgevingDataExtractor.IsKruipruimte(GebouwModel, RekenIdLijst[TmpIndex]) == false)
                            {
                                TmpOk = true;
                            }

                        }
                        if (TmpOk)
                        {
                            Idlijst.Add(RekenIdLijst[TmpIndex]);
                        }
                    }
                }
            }

            return Idlijst;
        }

        /// <summary>
        /// Direct sub-groups of the zone that are use functions, in model order.
        /// </summary>
        private DhBasisGuidLijst GeefRekenzoneGebruiksfuncties(DhGebouwModel.DhGebouwModel GebouwModel, Guid RekenzoneId)
        {
            DhBasisGuidLijst Idlijst = new DhBasisGuidLijst();
            DhBasisGuidLijst GebruiksfunctieIdLijst = GebouwModel.GeefRuimtegroepSubRuimtegroepen(RekenzoneId);
            for (int TmpIndex = 0; TmpIndex < GebruiksfunctieIdLijst.Count; TmpIndex++)
            {
                if (RegelgevingDataExtractor.IsGebruiksfunctie(GebouwModel, GebruiksfunctieIdLijst[TmpIndex]))
                {
                    Idlijst.Add(GebruiksfunctieIdLijst[TmpIndex]);
                }
            }

            return Idlijst;
        }

        /// <summary>
        /// Lighting items in the filtered rooms that are verblijfsruimtes.
        /// </summary>
        private DhBasisGuidLijst GeefLampenVerblijfsruimtes(DhGebouwModel.DhGebouwModel GebouwModel, Guid RekenzoneId)
        {
            DhBasisGuidLijst Idlijst = new DhBasisGuidLijst();
            DhBasisGuidLijst RuimteIdLijst = GeefRekenzoneRuimtes(GebouwModel, RekenzoneId, true);
            for (int TmpIndex = 0; TmpIndex < RuimteIdLijst.Count; TmpIndex++)
            {
                if (RegelgevingDataExtractor.IsVerblijfsruimte(GebouwModel, RuimteIdLijst[TmpIndex]))
                {
                    DhBasisGuidLijst OnderdeelIdLijst = GebouwModel.GeefRuimteOnderdelen(RuimteIdLijst[TmpIndex]);
                    for (int TmpIndex2 = 0; TmpIndex2 < OnderdeelIdLijst.Count; TmpIndex2++)
                    {
                        if (RegelgevingDataExtractor.IsVerlichting(GebouwModel, OnderdeelIdLijst[TmpIndex2]))
                        {
                            Idlijst.Add(OnderdeelIdLijst[TmpIndex2]);
                        }
                    }
                }
            }

            return Idlijst;
        }

        /// <summary>
        /// Lighting items in the filtered rooms that are neither outdoor rooms nor
        /// verblijfsruimtes.
        /// </summary>
        private DhBasisGuidLijst GeefLampenOverigeRuimtes(DhGebouwModel.DhGebouwModel GebouwModel, Guid RekenzoneId)
        {
            DhBasisGuidLijst Idlijst = new DhBasisGuidLijst();
            DhBasisGuidLijst RuimteIdLijst = GeefRekenzoneRuimtes(GebouwModel, RekenzoneId, true);
            for (int TmpIndex = 0; TmpIndex < RuimteIdLijst.Count; TmpIndex++)
            {
                if (RegelgevingDataExtractor.IsBuitenruimte(GebouwModel, RuimteIdLijst[TmpIndex]) == false && RegelgevingDataExtractor.IsVerblijfsruimte(GebouwModel, RuimteIdLijst[TmpIndex]) == false)
                {
                    DhBasisGuidLijst OnderdeelIdLijst = GebouwModel.GeefRuimteOnderdelen(RuimteIdLijst[TmpIndex]);
                    for (int TmpIndex2 = 0; TmpIndex2 < OnderdeelIdLijst.Count; TmpIndex2++)
                    {
                        if (RegelgevingDataExtractor.IsVerlichting(GebouwModel, OnderdeelIdLijst[TmpIndex2]))
                        {
                            Idlijst.Add(OnderdeelIdLijst[TmpIndex2]);
                        }
                    }
                }
            }

            return Idlijst;
        }

        /// <summary>
        /// Uses the default filter, so appliances in crawl spaces or in rooms that are neither
        /// inside nor heated are skipped.
        /// </summary>
        private DhBasisGuidLijst GeefAlleApparaten(DhGebouwModel.DhGebouwModel GebouwModel, Guid RekenzoneId)
        {
            DhBasisGuidLijst Idlijst = new DhBasisGuidLijst();
            DhBasisGuidLijst RuimteIdLijst = GeefRekenzoneRuimtes(GebouwModel, RekenzoneId);
            for (int TmpIndex = 0; TmpIndex < RuimteIdLijst.Count; TmpIndex++)
            {
                DhBasisGuidLijst OnderdeelIdLijst = GebouwModel.GeefRuimteOnderdelen(RuimteIdLijst[TmpIndex]);
                for (int TmpIndex2 = 0; TmpIndex2 < OnderdeelIdLijst.Count; TmpIndex2++)
                {
                    if (RegelgevingDataExtractor.IsApparaat(GebouwModel, OnderdeelIdLijst[TmpIndex2]))
                    {
                        Idlijst.Add(OnderdeelIdLijst[TmpIndex2]);
                    }
                }
            }

            return Idlijst;
        }

        /// <summary>
        /// Matches substrings of the lower-cased aspect code. The checks are independent, so when a
        /// code holds two keywords the later check wins: text with both compressiekoelmachine and
        /// koelkast gives Koelkast. A compressiekoelmachine alone maps to Vriezer, and no match
        /// gives Onbekend.
        /// </summary>
        private EzieApparaatType BepaalApparaatType(DhGebouwModel.DhGebouwModel GebouwModel, Guid ApparaatId)
        {
            EzieApparaatType TmpResult = EzieApparaatType.Onbekend;
            string tmpObjectAspectCodeInvloedObject = string.Empty;
            string tmpObjectFunctieCodeInvloedObject = string.Empty;
            string tmpObjectGebruikEnergieCodeInvloedObject = string.Empty;
            string tmpObjectEnergieGebruikTypeCodeInvloedObject = string.Empty;
            string tmpObjectFunctieKoppelenClassificatieObject = string.Empty;
            GebouwModel.GeefOnderdeelDeelObjecten(ApparaatId, out tmpObjectAspectCodeInvloedObject, out tmpObjectFunctieCodeInvloedObject, out tmpObjectGebruikEnergieCodeInvloedObject, out tmpObjectEnergieGebruikTypeCodeInvloedObject, out tmpObjectFunctieKoppelenClassificatieObject);

            if (tmpObjectAspectCodeInvloedObject.ToLower().Contains("compressiekoelmachine"))
            {
                TmpResult = EzieApparaatType.Vriezer;
            }
            if (tmpObjectAspectCodeInvloedObject.ToLower().Contains("aquarium"))
            {
                TmpResult = EzieApparaatType.Aquarium;
            }
            if (tmpObjectAspectCodeInvloedObject.ToLower().Contains("computer"))
            {
                TmpResult = EzieApparaatType.Computer;
            }
            if (tmpObjectAspectCodeInvloedObject.ToLower().Contains("elektrische radiator"))
            {
                TmpResult = EzieApparaatType.ElektrischeRadiator;
            }
            if (tmpObjectAspectCodeInvloedObject.ToLower().Contains("koelkast"))
            {
                TmpResult = EzieApparaatType.Koelkast;
            }
            if (tmpObjectAspectCodeInvloedObject.ToLower().Contains("sauna"))
            {
                TmpResult = EzieApparaatType.Sauna;
            }
            if (tmpObjectAspectCodeInvloedObject.ToLower().Contains("televisie"))
            {
                TmpResult = EzieApparaatType.Televisie;
            }
            if (tmpObjectAspectCodeInvloedObject.ToLower().Contains("vaatwasser"))
            {
                TmpResult = EzieApparaatType.Vaatwasser;
            }
            if (tmpObjectAspectCodeInvloedObject.ToLower().Contains("wasdroger"))
            {
                TmpResult = EzieApparaatType.Wasdroger;
            }
            if (tmpObjectAspectCodeInvloedObject.ToLower().Contains("wasmachine"))
            {
                TmpResult = EzieApparaatType.Wasmachine;
            }
            if (tmpObjectAspectCodeInvloedObject.ToLower().Contains("waterbed"))
            {
                TmpResult = EzieApparaatType.Waterbed;
            }
            if (tmpObjectAspectCodeInvloedObject.ToLower().Contains("zonnebank"))
            {
                TmpResult = EzieApparaatType.Zonnebank;
            }
            if (tmpObjectAspectCodeInvloedObject.ToLower().Contains("zwembad"))
            {
                TmpResult = EzieApparaatType.Zwembad;
            }

            return TmpResult;
        }

        /// <summary>
        /// Laptop and desktop checks come first; otherwise the uitvoering text decides. extra
        /// zuinig is tested before zuinig because the second is a substring of the first. Plasma,
        /// onbekend and unmatched text give Onbekend, which makes the caller look up power by
        /// uitvoering text.
        /// </summary>
        private EzieApparaatVerbruikType BepaalVerbruikType(DhGebouwModel.DhGebouwModel GebouwModel, Guid ApparaatId)
        {
            EzieApparaatVerbruikType TmpResult = EzieApparaatVerbruikType.Onbekend;
            if (RegelgevingDataExtractor.IsLaptop(GebouwModel, ApparaatId))
            {
                TmpResult = EzieApparaatVerbruikType.ExtraZuinig;
            }
            else if (RegelgevingDataExtractor.IsDesktopModern(GebouwModel, ApparaatId))
            {
                TmpResult = EzieApparaatVerbruikType.Zuinig;
            }
            else if (RegelgevingDataExtractor.IsDesktopOud(GebouwModel, ApparaatId))
            {
                TmpResult = EzieApparaatVerbruikType.Traditioneel;
            }
            else
            {
                string tmpUitvoering = string.Empty;
                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, ApparaatId, "uitvoering", out tmpUitvoering);

                if (tmpUitvoering.ToLower().Contains("extra zuinig"))
                {
                    TmpResult = EzieApparaatVerbruikType.ExtraZuinig;
                }
                else if (tmpUitvoering.ToLower().Contains("zuinig"))
                {
                    TmpResult = EzieApparaatVerbruikType.Zuinig;
                }
                else if (tmpUitvoering.ToLower().Contains("traditioneel"))
                {
                    TmpResult = EzieApparaatVerbruikType.Traditioneel;
                }
                else if (tmpUitvoering.ToLower().Contains("led"))
                {
                    TmpResult = EzieApparaatVerbruikType.ExtraZuinig;
                }
                else if (tmpUitvoering.ToLower().Contains("lcd"))
                {
                    TmpResult = EzieApparaatVerbruikType.Zuinig;
                }
                else if (tmpUitvoering.ToLower().Contains("plasma"))
                {
                    TmpResult = EzieApparaatVerbruikType.Onbekend;
                }
                else if (tmpUitvoering.ToLower().Contains("hardside"))
                {
                    TmpResult = EzieApparaatVerbruikType.Traditioneel;
                }
                else if (tmpUitvoering.ToLower().Contains("softside"))
                {
                    TmpResult = EzieApparaatVerbruikType.Zuinig;
                }
                else if (tmpUitvoering.ToLower().Contains("lichtgewicht"))
                {
                    TmpResult = EzieApparaatVerbruikType.ExtraZuinig;
                }
                else if (tmpUitvoering.ToLower().Contains("onbekend"))
                {
                    TmpResult = EzieApparaatVerbruikType.Onbekend;
                }
            }
            return TmpResult;
        }

        /// <summary>
        /// Takes the highest level over the rooms. intensief always sets the top value and
        /// gemiddeld only raises a lower one, so one intensief kitchen room gives 750 in any order.
        /// Rooms with cooking feed the kitchen value; other verblijfsruimtes feed the general one.
        /// </summary>
        private void BepaalOverigGebruik(DhGebouwModel.DhGebouwModel GebouwModel, Guid RekenzoneId, out double OverigGebruikKeuken, out double OverigGebruik)
        {
            OverigGebruikKeuken = 250;
            OverigGebruik = 100;

            foreach (Guid RuimteId in GeefRekenzoneRuimtes(GebouwModel, RekenzoneId, true))
            {
                if (RegelgevingDataExtractor.IsVerblijfsruimteMetKook(GebouwModel, RuimteId))
                {
                    string TmpGebruik = string.Empty;
                    RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, RuimteId, "gebruik elektrische apparaten", out TmpGebruik);
                    if (TmpGebruik.ToLower() == "intensief")
                    {
                        OverigGebruikKeuken = 750;
                    }
                    else if (TmpGebruik.ToLower() == "gemiddeld" && OverigGebruikKeuken < 500)
                    {
                        OverigGebruikKeuken = 500;
                    }
                }
                else if (RegelgevingDataExtractor.IsVerblijfsruimte(GebouwModel, RuimteId))
                {
                    string TmpGebruik = string.Empty;
                    RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, RuimteId, "gebruik elektrische apparaten", out TmpGebruik);
                    if (TmpGebruik.ToLower() == "intensief")
                    {
                        OverigGebruik = 500;
                    }
                    else if (TmpGebruik.ToLower() == "gemiddeld" && OverigGebruik < 250)
                    {
                        OverigGebruik = 250;
                    }
                }
            }
        }

        /// <summary>
        /// Adds daily amounts. Three fixed terms give 3.1 per person. Shower and bath are taken at
        /// fraction 0.6, and wet cleaning adds 5.3 * 0.6 * 0.5 = 1.59 per person. Hand dish washing
        /// and hand washing follow. The sum is multiplied by t_an from Tabel21_1 and 1000, then
        /// divided by the 86400 seconds of a day.
        /// </summary>
        private double Bepaal_D_ww_an(DhGebouwModel.DhGebouwModel GebouwModel, Guid RekenzoneId)
        {
            double TmpWarmWater = 0;
            double TmpAantalPersonen = BepaalAantalPersonen(GebouwModel, RekenzoneId);
            TmpWarmWater += TmpAantalPersonen * 1.5;
            TmpWarmWater += TmpAantalPersonen * 0.7;
            TmpWarmWater += TmpAantalPersonen * 0.9;

            double FractieWarmWater = 0.6;
            double GebruikDouche = 0;
            double GebruikBad = 0;
            double WatergebruikDouche = 0;
            double WatergebruikBad = 0;
            if (BepaalGebruikBadEnDouche(GebouwModel, RekenzoneId, out GebruikBad, out GebruikDouche, out WatergebruikBad, out WatergebruikDouche))
            {
                // For example, shower use 56 at flow 8 gives 56 * 8 / 7 * 0.6 = 38.4.
                TmpWarmWater += GebruikDouche * WatergebruikDouche / 7 * FractieWarmWater;
                TmpWarmWater += GebruikBad * WatergebruikBad / 7 * FractieWarmWater;
            }

            double GebruikSchemaHandmatigAfwassen_per_Week = 0;
            double GebruikSchemaHandmatigWas_per_Week = 0;
            DhBasisGuidLijst GebruiksfunctieIds = GeefRekenzoneGebruiksfuncties(GebouwModel, RekenzoneId);
            // The last residential function read sets both schedules.
            for (int index = 0; index < GebruiksfunctieIds.Count; index++)
            {
                if (RegelgevingDataExtractor.IsWoonfunctie(GebouwModel, GebruiksfunctieIds[index]))
                {
                    RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, GebruiksfunctieIds[index], "handafwas", out GebruikSchemaHandmatigAfwassen_per_Week);
                    RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, GebruiksfunctieIds[index], "handwas", out GebruikSchemaHandmatigWas_per_Week);
                }
            }

            TmpWarmWater += TmpAantalPersonen * 5.3 * FractieWarmWater * 0.5;
            // Both terms reduce to the weekly count times a constant: 3.8 / 2.73 and 1.7 / 0.28,
            // each times 0.6. The person check guards the division.
            if (TmpAantalPersonen > 0)
            {
                TmpWarmWater += GebruikSchemaHandmatigAfwassen_per_Week / (2.73 * TmpAantalPersonen * 3.1 / 3.8) * 3.1 * TmpAantalPersonen * FractieWarmWater;
                TmpWarmWater += GebruikSchemaHandmatigWas_per_Week / (0.04 * TmpAantalPersonen * 7.0 * 1.1 / 1.7) * 1.1 * TmpAantalPersonen * FractieWarmWater;
            }

            return TmpWarmWater * NEN7120.Tabel21_1.t_an() * 1000 / 86400;
        }

        /// <summary>
        /// Sums the aantal property. A person without the property counts as one, while an explicit
        /// 0 adds nothing; BepaalInterneWarmte instead raises such a count to 1.
        /// </summary>
        private double BepaalAantalPersonen(DhGebouwModel.DhGebouwModel GebouwModel, Guid RekenzoneId)
        {
            double TmpAantalPersonen = 0;
            foreach (Guid PersoonId in GeefAllePersonen(GebouwModel, RekenzoneId))
            {
                double TmpAantal;
                if (RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, PersoonId, "aantal", out TmpAantal))
                {
                    TmpAantalPersonen += TmpAantal;
                }
                else
                {
                    TmpAantalPersonen++;
                }
            }

            return TmpAantalPersonen;
        }


        /// <summary>
        /// Reads the construction's area, orientation and transparent fraction once, then creates a
        /// surface per bouwdeel. Frames that are not BCB frames go to VerzamelKozijnGegevens, floor
        /// types to floors, roofs to roofs and wall types to facades. The checks run in that order
        /// and the first match decides; bouwdelen of any other kind add nothing.
        /// </summary>
        private void VerzamelGegevensConstructie(DhGebouwModel.DhGebouwModel GebouwModel, Guid RuimteId, Guid ConstructieId, BegrenzingTypeEnum Begrenzing, int Normversie)
        {
            double TmpOppervlakte = 0;

            string ConstructieNaam = RegelgevingDataExtractor.GeefInstantieNaam(GebouwModel, ConstructieId);
            RegelgevingDataExtractor.GeefBouwbesluitOppervlakte(GebouwModel, ConstructieId, out TmpOppervlakte);
            OrientatieEnum TmpOrientatie = GeefOrientatie(GebouwModel, ConstructieId);


            double FractieTransparant = 0;
            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, ConstructieId, "fractie transparant oppervlak", out FractieTransparant);

            DhBasisGuidLijst BouwdeelIdLijst = GebouwModel.GeefRuimteConstructieGatKnooplijnBouwdelen(ConstructieId);
            for (int TmpIndex2 = 0; TmpIndex2 < BouwdeelIdLijst.Count; TmpIndex2++)
            {
                Guid TmpBouwdeelId = BouwdeelIdLijst[TmpIndex2];
                if (GebouwModelDataExtractor.IsKozijn(GebouwModel, TmpBouwdeelId))
                {
                    if (GebouwModelDataExtractor.IsBCBKozijn(GebouwModel, TmpBouwdeelId) == false)
                    {
                        VerzamelKozijnGegevens(GebouwModel, RuimteId, TmpBouwdeelId, TmpOppervlakte, Begrenzing, TmpOrientatie, FractieTransparant, Normversie);
                    }
                }
                else if (RegelgevingDataExtractor.IsBeganeGrondvloer(GebouwModel, TmpBouwdeelId) ||
                    RegelgevingDataExtractor.IsVloer(GebouwModel, TmpBouwdeelId) ||
                    RegelgevingDataExtractor.IsVerdiepingsvloer(GebouwModel, TmpBouwdeelId) ||
                    RegelgevingDataExtractor.IsKeldervloer(GebouwModel, TmpBouwdeelId))
                {
                    DhVloerVlakVast TmpVloerVlak = new DhVloerVlakVast();
                    Guid TmpAangrenzendRuimteId = Guid.Empty;

                    // Only floors bordering an unheated space get the adjacent room; others pass
                    // Guid.Empty.
                    if (Begrenzing == BegrenzingTypeEnum.AangrenzendeOnverwarmdeRuimte)
                    {
                        TmpAangrenzendRuimteId = RegelgevingDataExtractor.GeefAangrenzendeRuimte(GebouwModel, RuimteId, ConstructieId);
                    }

                    // Each surface of this construction receives the whole construction area, not
                    // a share of it.
                    TmpVloerVlak.Initialiseer(GebouwModel, RuimteId, TmpBouwdeelId, Begrenzing, TmpOppervlakte, TmpAangrenzendRuimteId, Normversie);
                    mVloerVlakken.Add(TmpVloerVlak);
                }
                else if (RegelgevingDataExtractor.IsDak(GebouwModel, TmpBouwdeelId))
                {
                    DhDakVlakVast TmpDakVlak = new DhDakVlakVast();
                    TmpDakVlak.Initialiseer(GebouwModel, RuimteId, TmpBouwdeelId, Begrenzing, TmpOppervlakte, TmpOrientatie, FractieTransparant, ConstructieNaam, Normversie);
                    mDakVlakken.Add(TmpDakVlak);
                }
                else if (RegelgevingDataExtractor.IsBuitenwand(GebouwModel, TmpBouwdeelId) ||
                    RegelgevingDataExtractor.IsWand(GebouwModel, TmpBouwdeelId) ||
                    RegelgevingDataExtractor.IsKelderwand(GebouwModel, TmpBouwdeelId))
                {
                    DhGevelVlakVast TmpGevelVlak = new DhGevelVlakVast();
                    TmpGevelVlak.Initialiseer(GebouwModel, RuimteId, TmpBouwdeelId, Begrenzing, TmpOppervlakte, TmpOrientatie, FractieTransparant, ConstructieNaam, Normversie);
                    mGevelVlakken.Add(TmpGevelVlak);
                }

            }
        }

        /// <summary>
        /// Text of the oriëntatie property, converted to an enum by Enumeratie.
        /// </summary>
        private OrientatieEnum GeefOrientatie(DhGebouwModel.DhGebouwModel GebouwModel, Guid InstantieId)
        {
            string Oriëntatie = string.Empty;
            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, InstantieId, "oriëntatie", out Oriëntatie);
            return Enumeratie.VanStringNaarOrientatie(Oriëntatie);
        }

        /// <summary>
        /// In the Ezie path the thermostat setting is read directly. Otherwise it is an
        /// area-weighted table value: 70 m2 at 20 and 30 m2 at 18 in a 100 m2 zone give 14 + 5.4 =
        /// 19.4. Ignored functions add nothing but stay in the divisor, and an area of zero or less
        /// gives 0.
        /// </summary>
        private void BepaalSetpointTemperatuurVerwarming(DhGebouwModel.DhGebouwModel GebouwModel, Guid RekenzoneId, Boolean IsEzie)
        {
            mSetPointTemperatuurVerwarming = 0;
            if (IsEzie)
            {
                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, RekenzoneId, "thermostaat instelling", out mSetPointTemperatuurVerwarming);
            }
            else
            {
                double TmpRekenOppervlakte = mGebruiksOppervlakte;
                if (TmpRekenOppervlakte > 0)
                {
                    for (int TmpIndex = 0; TmpIndex < mGebruiksFuncties.Count; TmpIndex++)
                    {
                        if (Berekening.TeNegerenGebruiksfuncties().Contains(mGebruiksFuncties[TmpIndex]) == false)
                        {
                            double TmpOppervlakte = mGebruiksFunctieOppervlaktes[TmpIndex];
                            double TmpValue = NEN7120.Tabel13_1.T_int_set(mGebruiksFuncties[TmpIndex]);

                            mSetPointTemperatuurVerwarming += (TmpValue * (TmpOppervlakte / TmpRekenOppervlakte));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds paired length and psi lists for the linear thermal bridges on bouwdelen of
        /// calculation constructions. The id may be a zone, in which case all its rooms are used,
        /// or a room or an unheated conservatory, in which case only that space is used. Any other
        /// id gives empty lists.
        /// </summary>
        private void VerzamelGegevensKoudebruggen(DhGebouwModel.DhGebouwModel GebouwModel, Guid RekenzoneOfRuimteId, bool ScheidingSerre, out List<double> l, out List<double> psi)
        {
            l = new List<double>();
            psi = new List<double>();

            // Haal alle onderdelen op waarvoor psi waardes gelden (lineaire koudebruggen).

            DhBasisGuidLijst TmpRuimteIdLijst = new DhBasisGuidLijst();

            Boolean IsOnverwarmdeSerre_ = RegelgevingDataExtractor.IsOnverwarmdeSerre(GebouwModel, RekenzoneOfRuimteId);
            if (RegelgevingDataExtractor.IsRekenzone(GebouwModel, RekenzoneOfRuimteId))
            {
                TmpRuimteIdLijst = RegelgevingDataExtractor.GeefRekenzoneRuimtes(GebouwModel, RekenzoneOfRuimteId);
            }
            else if (RegelgevingDataExtractor.IsRuimte(GebouwModel, RekenzoneOfRuimteId) || IsOnverwarmdeSerre_)
            {
                TmpRuimteIdLijst.Add(RekenzoneOfRuimteId);
            }

            for (int TmpRuimteIndex = 0; TmpRuimteIndex < TmpRuimteIdLijst.Count; TmpRuimteIndex++)
            {
                DhBasisGuidLijst TmpConstructieIdLijst = new DhBasisGuidLijst();
                TmpConstructieIdLijst = GebouwModel.GeefRuimteConstructies(TmpRuimteIdLijst[TmpRuimteIndex]);

                for (int TmpConstructieIndex = 0; TmpConstructieIndex < TmpConstructieIdLijst.Count; TmpConstructieIndex++)
                {
                    Guid TmpConstructieId = TmpConstructieIdLijst[TmpConstructieIndex];
                    if (RegelgevingDataExtractor.IsRekenconstructie(GebouwModel, TmpConstructieId))
                    {

                        DhBasisGuidLijst TmpBouwdeelIdLijst = new DhBasisGuidLijst();
                        // Neem alle bouwdelen over van deze constructie.
                        TmpBouwdeelIdLijst = GebouwModel.GeefRuimteConstructieGatKnooplijnBouwdelen(TmpConstructieId);

                        for (int TmpBouwdeelIndex = 0; TmpBouwdeelIndex < TmpBouwdeelIdLijst.Count; TmpBouwdeelIndex++)
                        {
                            Guid TmpBouwdeelId = TmpBouwdeelIdLijst[TmpBouwdeelIndex];
                            DhBasisGuidLijst TmpOnderdeelIdLijst = new DhBasisGuidLijst();
                            TmpOnderdeelIdLijst = GebouwModel.GeefBouwdeelOnderdelen(TmpBouwdeelId);

                            for (int TmpOnderdeelIndex = 0; TmpOnderdeelIndex < TmpOnderdeelIdLijst.Count; TmpOnderdeelIndex++)
                            {
                                ModelOpbouw TmpModelOpbouw = new ModelOpbouw(GebouwModel);
                                Guid TmpOnderdeelId = TmpOnderdeelIdLijst[TmpOnderdeelIndex];

                                BegrenzingTypeEnum TmpBegrenzing = RegelgevingDataExtractor.BepaalBegrenzing(GebouwModel, TmpRuimteIdLijst[TmpRuimteIndex], TmpConstructieId);
                                // A bridge counts when ScheidingSerre is set and the boundary is
                                // Afkoelruimte. It also counts for a space that is not an unheated
                                // conservatory, without ScheidingSerre, on any boundary except
                                // Afkoelruimte. For an unheated conservatory it counts on any
                                // boundary except Onbekend.
                                if ((ScheidingSerre && TmpBegrenzing == BegrenzingTypeEnum.Afkoelruimte) ||
                                    ((!IsOnverwarmdeSerre_ && !ScheidingSerre && TmpBegrenzing != BegrenzingTypeEnum.Afkoelruimte)
                                    || (IsOnverwarmdeSerre_ && TmpBegrenzing != BegrenzingTypeEnum.Onbekend)))
                                {
                                    if (TmpModelOpbouw.IsLineaireKoudebrug(TmpOnderdeelId))
                                    {
                                        double TmpLengte = 0.0;
                                        double TmpPsi = 0.0;
                                        double TmpPsiGrond = 0.0;

                                        // IsVloer is false, so the ground psi is not read and
                                        // stays 0. Both lists get one entry per bridge, which
                                        // keeps their indexes paired.
                                        VerzamelGegevensKoudebrug(GebouwModel, TmpOnderdeelId, false, out TmpLengte, out TmpPsi, out TmpPsiGrond);
                                        l.Add(TmpLengte);
                                        psi.Add(TmpPsi);
                                    }

                                }

                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The length comes from the model. Psi is the first property present among psi-waarde
        /// reken, psi-waarde and lineaire warmtedoorgangscoëfficiënt. For floors, the ground psi
        /// uses the same fallback with the grond names.
        /// </summary>
        private void VerzamelGegevensKoudebrug(DhGebouwModel.DhGebouwModel GebouwModel, Guid OnderdeelId, bool IsVloer, out double Lengte, out double PsiWaarde, out double PsiWaardeGrond)
        {
            Lengte = 0;
            PsiWaarde = 0;
            PsiWaardeGrond = 0;

            RegelgevingDataExtractor.GeefLengteInMeter(GebouwModel, OnderdeelId, out Lengte);
            if (RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, OnderdeelId, "psi-waarde reken", out PsiWaarde) == false)
            {
                if (RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, OnderdeelId, "psi-waarde", out PsiWaarde) == false)
                {
                    RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, OnderdeelId, "lineaire warmtedoorgangscoëfficiënt", out PsiWaarde);
                }
            }

            if (IsVloer)
            {
                if (RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, OnderdeelId, "psi-waarde grond reken", out PsiWaardeGrond) == false)
                {
                    if (RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, OnderdeelId, "psi-waarde grond", out PsiWaardeGrond) == false)
                    {
                        RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, OnderdeelId, "lineaire warmtedoorgangscoëfficiënt 2", out PsiWaardeGrond);
                    }
                }
            }
        }

        /// <summary>
        /// Reads frame-level values, then sums the areas of the ventilation, glass, panel, door and
        /// profile parts. It creates at most one glass, one panel and one door surface, each sized
        /// to its share of the construction area.
        /// </summary>
        private void VerzamelKozijnGegevens(DhGebouwModel.DhGebouwModel GebouwModel, Guid RuimteId, Guid BouwdeelId, double Oppervlakte, BegrenzingTypeEnum Begrenzing, OrientatieEnum Orientatie, double FractieTransparant, int Normversie)
        {
            string BeweegbareZon = string.Empty;
            Boolean SpManueel = false;
            Boolean SpAutomatisch = false;
            double Helling = 90;
            double TmpOppervlakte = Oppervlakte;

            double GlasOpp = 0, GlasU = 0, GlasZTA = 0, GlasPsiGlas = 0, GlasUkozijn = 0;
            double PaneelOpp = 0, PaneelU = 0, PaneelRc = 0;
            double DeurOpp = 0, DeurU = 0, DeurRc = 0;
            double FrameU = 0;
            double Ventilatievoorziening = 0;

            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, BouwdeelId, "hellingshoek", out Helling);
            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, BouwdeelId, "U-waarde", out GlasUkozijn);
            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, BouwdeelId, "Psi-waarde glas", out GlasPsiGlas);
            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, BouwdeelId, "beweegbare zonwering", out BeweegbareZon);
            // Manual shading is true for both handmatig and automatisch; automatic shading only
            // for automatisch.
            SpManueel = (BeweegbareZon.ToLower().Contains("automatisch") || BeweegbareZon.ToLower().Contains("handmatig"));
            SpAutomatisch = (BeweegbareZon.ToLower().Contains("automatisch"));

            // beschaduwing
            double RelatieveWaarde1 = 0;
            double RelatieveWaarde2 = 0;
            double RelatieveWaarde3 = 0;
            bool TmpBeschaduwingOk = true;
            BeschaduwingSituatieEnum BeschaduwingSituatie = SelvaToAlgemeen.GeefBeschaduwingSituatie(GebouwModel, BouwdeelId);
            SelvaToAlgemeen.BepaalRelatieveWaardesBeschaduwing(GebouwModel, RuimteId, BouwdeelId, out RelatieveWaarde1, out RelatieveWaarde2, out RelatieveWaarde3, out TmpBeschaduwingOk);
            double RelatieveWaarde = SelvaToAlgemeen.BepaalRelatieveWaardeBeschaduwing(BeschaduwingSituatie, RelatieveWaarde1, RelatieveWaarde2, RelatieveWaarde3);
            SelvaToAlgemeen.Bepaal_F_sh_ob(BeschaduwingSituatie, Helling, Orientatie, RelatieveWaarde, false);
            SelvaToAlgemeen.Bepaal_F_sh_ob(BeschaduwingSituatie, Helling, Orientatie, RelatieveWaarde, true);

            // controleer alle onderdelen
            DhBasisGuidLijst KozijnOnderdeelIdLijst = new DhBasisGuidLijst();
            // Parts come from the bouwdeel itself and from the sub-instances of each of its named
            // relations.
            KozijnOnderdeelIdLijst = GebouwModel.GeefBouwdeelOnderdelen(BouwdeelId);
            foreach (string rel in GebouwModel.GeefInstantieRelatieNamen(BouwdeelId))
            {
                KozijnOnderdeelIdLijst.AddRange(GebouwModel.GeefInstantieSubInstanties(BouwdeelId, DhDbKlasseEnum.Constructie, rel));
            }

            for (int TmpIndex = 0; TmpIndex < KozijnOnderdeelIdLijst.Count; TmpIndex++)
            {
                if (RegelgevingDataExtractor.IsVoorzieningLuchtverversing(GebouwModel, KozijnOnderdeelIdLijst[TmpIndex]))
                {
                    double c = 0;
                    RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, KozijnOnderdeelIdLijst[TmpIndex], "ventilatiecapaciteit", out c);
                    Ventilatievoorziening += c;
                }
                else if (RegelgevingDataExtractor.IsGlasvlak(GebouwModel, KozijnOnderdeelIdLijst[TmpIndex]) && RegelgevingDataExtractor.IsDeur(GebouwModel, KozijnOnderdeelIdLijst[TmpIndex]) == false)
                {
                    double Oppervlak = 0;
                    RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, KozijnOnderdeelIdLijst[TmpIndex], "daglichtoppervlakte", out Oppervlak);
                    if (Oppervlak > 0)
                    {
                        double GlasVlakZTA = 0;
                        double GlasVlakU = 0;
                        RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, KozijnOnderdeelIdLijst[TmpIndex], "ZTA waarde", out GlasVlakZTA);
                        RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, KozijnOnderdeelIdLijst[TmpIndex], "U-waarde", out GlasVlakU);
                        // The glass with the highest U also supplies the ZTA, rounded down to a
                        // multiple of 0.05, so 0.63 becomes 0.6. Glass without a positive daylight
                        // area is ignored entirely.
                        if (GlasVlakU > GlasU)
                        {
                            GlasU = GlasVlakU;
                            GlasZTA = (GlasVlakZTA + cTolerantie).AfrondenOpVeelVoudNaarOnder(0.05, cTolerantie);
                        }
                        GlasOpp += Oppervlak;
                    }
                }
                else if (RegelgevingDataExtractor.IsPaneel(GebouwModel, KozijnOnderdeelIdLijst[TmpIndex]))
                {
                    double Oppervlak = 0;
                    RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, KozijnOnderdeelIdLijst[TmpIndex], "oppervlakte", out Oppervlak);
                    if (Oppervlak > 0)
                    {
                        // Rc is assigned per panel, so the last panel's Rc is stored. U is read
                        // only when that Rc is zero or less, and the highest such U is kept.
                        RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, KozijnOnderdeelIdLijst[TmpIndex], "Rc-waarde", out PaneelRc);
                        double PaneelVlakU = 0;
                        if (PaneelRc <= 0)
                        {
                            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, KozijnOnderdeelIdLijst[TmpIndex], "U-waarde", out PaneelVlakU);
                        }
                        if (PaneelVlakU > PaneelU)
                        {
                            PaneelU = PaneelVlakU;
                        }
                        PaneelOpp += Oppervlak;
                    }
                }
                else if (RegelgevingDataExtractor.IsDeur(GebouwModel, KozijnOnderdeelIdLijst[TmpIndex]))
                {
                    double Oppervlak = 0;
                    RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, KozijnOnderdeelIdLijst[TmpIndex], "oppervlakte", out Oppervlak);
                    if (Oppervlak > 0)
                    {
                        // Same rule as for panels: the last Rc read is stored, and U is read only
                        // when Rc is zero or less.
                        RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, KozijnOnderdeelIdLijst[TmpIndex], "Rc-waarde", out DeurRc);
                        double DeurVlakU = 0;
                        if (DeurRc <= 0)
                        {
                            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, KozijnOnderdeelIdLijst[TmpIndex], "U-waarde", out DeurVlakU);
                        }
                        if (DeurVlakU > DeurU)
                        {
                            DeurU = DeurVlakU;
                        }
                        DeurOpp += Oppervlak;
                    }
                }
                else if (RegelgevingDataExtractor.IsKozijnprofiel(GebouwModel, KozijnOnderdeelIdLijst[TmpIndex]))
                {
                    // The last profile read sets the frame U.
                    RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, KozijnOnderdeelIdLijst[TmpIndex], "U-waarde", out FrameU);
                }
            }

            // Without a frame-level U, the window U is computed from the highest glass U and the
            // frame U.
            if (GlasUkozijn <= 0)
            {
                GlasUkozijn = Bereken_Ukozijn(GebouwModel, BouwdeelId, GlasU, FrameU);
            }

            // In each branch below this sum is positive, because that branch's own area is
            // positive.
            double TmpWindowPaneelDeurOppervlakte = DeurOpp + PaneelOpp + GlasOpp;
            if (GlasOpp > 0)
            {
                // Correctie voor oppervlak als de opgave van het glasvlak en paneelvlak niet 100% klopt.
                double GlazingPaneelDeurDeficit = (TmpOppervlakte - TmpWindowPaneelDeurOppervlakte) * (GlasOpp / TmpWindowPaneelDeurOppervlakte);
                // For example, a 10 m2 construction with 6 m2 glass and 2 m2 panel leaves a
                // deficit of 2, split 6/8 and 2/8. Glass becomes 7.5 and panel 2.5, which add up
                // to 10 again; an excess shrinks the parts the same way.
                double Oppervlak = GlasOpp + GlazingPaneelDeurDeficit;

                DhKozijnGlasVlakVast TmpVlak = new DhKozijnGlasVlakVast();
                TmpVlak.Initialiseer(GebouwModel, RuimteId, BouwdeelId, Begrenzing, Oppervlak, Orientatie, FractieTransparant, GlasUkozijn, Normversie);
                // The measured glass area and the glass values are added separately from the
                // corrected surface area.
                TmpVlak.VoegToe(GlasOpp, GlasU, FrameU, GlasZTA, GlasPsiGlas, SpManueel, SpAutomatisch);
                mKozijnVlakken.Add(TmpVlak);
            }
            if (PaneelOpp > 0)
            {
                DhKozijnPaneelVlakVast TmpVlak = new DhKozijnPaneelVlakVast();
                double PaneelDeficit = (TmpOppervlakte - TmpWindowPaneelDeurOppervlakte) * (PaneelOpp / TmpWindowPaneelDeurOppervlakte);
                double Oppervlak = PaneelOpp + PaneelDeficit;
                TmpVlak.Initialiseer(GebouwModel, RuimteId, BouwdeelId, Begrenzing, Oppervlak, Orientatie, FractieTransparant, PaneelU, Normversie);
                // The panel Rc is stored next to the U value.
                TmpVlak.ZetRCWaarde(PaneelRc);

                mPaneelVlakken.Add(TmpVlak);
            }
            if (DeurOpp > 0)
            {
                DhKozijnDeurVlakVast TmpVlak = new DhKozijnDeurVlakVast();
                double DeurDeficit = (TmpOppervlakte - TmpWindowPaneelDeurOppervlakte) * (DeurOpp / TmpWindowPaneelDeurOppervlakte);
                double TmpDeurOppervlakte = DeurOpp + DeurDeficit;
                TmpVlak.Initialiseer(GebouwModel, RuimteId, BouwdeelId, Begrenzing, TmpDeurOppervlakte, Orientatie, FractieTransparant, DeurU, Normversie);

                mDeurVlakken.Add(TmpVlak);
            }
        }

        /// <summary>
        /// Uses the frame's own glass psi when it is positive; otherwise psi is picked from frame
        /// and glass U ranges. Returns the larger of two weighted mixes, 0.7/0.3 and 0.8/0.2, each
        /// plus 2.5 times psi, rounded to 2 decimals.
        /// </summary>
        private double Bereken_Ukozijn(DhGebouwModel.DhGebouwModel GebouwModel, Guid KozijnId, double UGlas, double UFrame)
        {
            Boolean psi = false;
            double Psi = 0;
            if (RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, KozijnId, "Psi-waarde glas", out Psi) && Psi > 0)
            {
                psi = true;
            }

            if (psi == false)
            {
                Psi = 0;
                // Psi by range: for frame U ≤ 2.4 it is 0.06 when glass U ≤ 2.7, else 0.04. For
                // frame U ≤ 3.8 it is 0.08 or 0.06. For a higher frame U it is 0.02 when glass U ≤
                // 2.7, else 0.
                if (UFrame <= 2.4)
                {
                    if (UGlas <= 2.7)
                    {
                        Psi = 0.06;
                    }
                    else
                    {
                        Psi = 0.04;
                    }
                }
                else if (UFrame > 2.4 && UFrame <= 3.8)
                {
                    if (UGlas <= 2.7)
                    {
                        Psi = 0.08;
                    }
                    else
                    {
                        Psi = 0.06;
                    }
                }
                else if (UGlas <= 2.7)
                {
                    Psi = 0.02;
                }
            }

            double tmpU1 = 0.7 * UGlas + 0.3 * UFrame + 2.5 * Psi;
            double tmpU2 = 0.8 * UGlas + 0.2 * UFrame + 2.5 * Psi;

            // The 0.7 mix wins when frame U exceeds glass U. For glass 1.1, frame 2.0 and psi
            // 0.06: 0.77 + 0.6 + 0.15 = 1.52 against 0.88 + 0.4 + 0.15 = 1.43, so the result is
            // 1.52.
            return System.Math.Max(tmpU1, tmpU2).Afronden(2);
        }

    }
}
