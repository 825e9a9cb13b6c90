/*
 * Reads one heating generator's properties out of the building model into flat fields that the
 * optimisation can use as option values. The constructor sets every field to a neutral start:
 * zeros, false, enums cast from -1, the electric flag true and the energy fraction 1. Initialiseer
 * then overwrites them in one pass. It first classifies the system (collective, system kind,
 * buffer tank, hybrid), then reads the preferred generator's type, temperature level, fraction,
 * efficiency and factors. Only when a second generator id is passed does it fill the Additioneel
 * fields. The private helpers read the model through the GebouwModel property, so they depend on
 * Initialiseer storing the model before it calls them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DhGebouwModel;
using DhGebouwModel.Basis_Instanties;
using Regelgeving.NEN7120;
using Regelgeving.NEN7120Data;
using Regelgeving.NEN8088;

namespace Regelgeving.EPGOptimalisatie
{
    /// <summary>
    /// Heating generator option for the optimisation, filled from the building model by
    /// Initialiseer; a second appliance is only read when a non-preferred generator id is passed.
    /// </summary>
    public class DhVerwarmingOpwekkerOptie : SelvaToOptie
    {
        // Aanvullende relaties preferente opwekker
        private const String cRelatieOpslagvat = "opslagvat";

        // Aanvullend relaties risicogroepdeel (een hybride systeem met een gedeelde risicogroep)
        private const String cRelatieHybrideOpwekkerPreferent = "opwekkingstoestel preferent, verwarmen";
        /// <summary>
        /// These three relation names together mark a hybrid system; IsSysteemHybride requires all
        /// of them to be present on the system.
        /// </summary>
        private const String cRelatieHybrideOpwekkerNietPreferent = "additioneel toestel, verwarmen";
        private const String cRelatieHybrideOpwekkerTapwater = "opwekkingstoestel preferent, tapwater";

        /// <summary>
        /// A, B and C factors and nominal power of the preferred generator, copied from the
        /// "A-factor", "B-factor", "C-factor" and "nominaal vermogen" properties. They have public
        /// setters, so they can differ from the model after Initialiseer.
        /// </summary>
        private double mAFactor;
        private double mBFactor;
        private double mCFactor;
        private double mNominaalVermogen;

        /// <summary>
        /// Describes the system, not the generator: it comes from the "opslagvat" relation on
        /// SysteemId.
        /// </summary>
        private Boolean mHeeftBufferVat;

        private OntwerpaanvoertemperatuurEnum mAanvoerTemperatuur;
        /// <summary>
        /// Ends up true unless the generator is not a heat pump and its temperature level reads
        /// "ht" in any letter case.
        /// </summary>
        private Boolean mIsLageTemperatuur;

        private WarmtepompTypeEnum mWarmteBron;
        private EnergiedragerEnum mEnergieDrager;
        /// <summary>
        /// Set by BepaalSysteemVerwarming to one of four values: Collectief, ExterneWarmteLevering,
        /// Luchtverwarming or Waterverwarming.
        /// </summary>
        private VerwarmingssysteemEnum mVerwarmingsSysteem;
        private VerwarmingstoestelEnum mVerwarmingsToestel;

        /// <summary>
        /// mIsCollectief and the Collectief system kind both come from "individueel systeem", but
        /// each is read separately with its own starting local.
        /// </summary>
        private Boolean mIsCollectief;
        private Boolean mIsHybrideSysteem;

        /// <summary>
        /// Set to true when the "binnen epc begrenzing" lookup reports failure.
        /// </summary>
        private Boolean mBinnenEPCBegrenzing;
        private Boolean mIsExterneWarmtelevering;
        private Boolean mIsHRElektraKetel;

        /// <summary>
        /// mIsSorptieWarmtePomp, mHeeftWarmtePompKeurCertificaat and the drive test are only
        /// evaluated when mIsWarmtePomp is true. For other generators they keep their constructor
        /// values.
        /// </summary>
        private Boolean mIsWarmtePomp;
        private Boolean mIsSorptieWarmtePomp;
        private Boolean mIsWarmtePompElektrisch;
        private Boolean mHeeftWarmtePompKeurCertificaat;
        private Boolean mHeeftWaakVlam;
        /// <summary>
        /// Only positive or found values overwrite this. The hybrid fallback in Initialiseer can
        /// replace it a second time.
        /// </summary>
        private double mEnergieFractie;

        /// <summary>
        /// Only replaced by a positive efficiency, so it stays 0 when neither efficiency property
        /// yields one.
        /// </summary>
        private double mOpwekkingsRendement;
        private double mOndergrensModulatie;

        private Boolean mHulpEnergieInRendement;
        private double mEigenHulpEnergie;

        /// <summary>
        /// Filled only for a preferred HR-elektraketel through BepaalOmzettingsgetallen; otherwise
        /// both stay 0.
        /// </summary>
        private double mElektrischOmzettingsGetal;
        private double mThermischOmzettingsGetal;

        private Boolean mAfvoerVerbrandingsGassen;

        /// <summary>
        /// True exactly when Initialiseer receives a non-empty NietPreferenteOpwekkerId.
        /// </summary>
        private Boolean mHeeftAdditioneelToestel;

        /// <summary>
        /// These mirror the preferred generator's fields but are read from the non-preferred
        /// generator. No pilot flame, drive, certificate or heat source is read for it.
        /// </summary>
        private Boolean mAdditioneelBinnenEPCBegrenzing;
        private Boolean mAdditioneelAfvoerVerbrandingsGassen;
        private double mAdditioneelOpwekkingsRendement;
        private Boolean mAdditioneelIsLageTemperatuur;
        private Boolean mAdditioneelIsHRElektraKetel;
        private VerwarmingstoestelEnum mAdditioneelToestelType;
        private EnergiedragerEnum mAdditioneelEnergieDrager;
        private Boolean mAdditioneelHulpEnergieInRendement;
        private double mAdditioneelEigenHulpEnergie;

        private double mAdditioneelAFactor;
        private double mAdditioneelBFactor;
        private double mAdditioneelCFactor;
        private double mAdditioneelNominaalVermogen;
        private double mAdditioneelOndergrensModulatie;

        private Boolean mAdditioneelIsWarmtePomp;
        private Boolean mAdditioneelIsSorptieWarmtePomp;
        private Boolean mAdditioneelIsExterneWarmtelevering;

        /// <summary>
        /// Holds only the preferred generator's id. The non-preferred id is used during
        /// Initialiseer but not stored.
        /// </summary>
        private Guid mOpwekkerId;
        private DhGebouwModel.DhGebouwModel mGebouwModel;

        /// <summary>
        /// Most assignments repeat the C# default field values. The ones that really change the
        /// start state are the enums cast from -1, mIsWarmtePompElektrisch true and mEnergieFractie
        /// 1.
        /// </summary>
        public DhVerwarmingOpwekkerOptie()
        {
            mAFactor = 0;
            mBFactor = 0;
            mCFactor = 0;
            mNominaalVermogen = 0;

            mHeeftBufferVat = false;

            // Casting -1 marks the enum as not yet determined; it stays so for AanvoerTemperatuur
            // and WarmteBron unless the generator is a heat pump.
            mAanvoerTemperatuur = (OntwerpaanvoertemperatuurEnum)(-1);
            mIsLageTemperatuur = false;

            mWarmteBron = (WarmtepompTypeEnum)(-1);
            mEnergieDrager = (EnergiedragerEnum)(-1);
            mVerwarmingsSysteem = (VerwarmingssysteemEnum)(-1);
            mVerwarmingsToestel = (VerwarmingstoestelEnum)(-1);

            mIsCollectief = false;
            mIsHybrideSysteem = false;

            mBinnenEPCBegrenzing = false;
            mIsExterneWarmtelevering = false;
            mIsHRElektraKetel = false;

            mIsWarmtePomp = false;
            mIsSorptieWarmtePomp = false;
            // Defaults to electric; only overwritten for heat pumps, where the "aandrijving"
            // property is read.
            mIsWarmtePompElektrisch = true;
            mHeeftWarmtePompKeurCertificaat = false;
            mHeeftWaakVlam = false;
            // A fraction of 1 means the preferred generator covers all heating until the model
            // supplies another value.
            mEnergieFractie = 1;

            mOpwekkingsRendement = 0;
            mOndergrensModulatie = 0;

            mEigenHulpEnergie = 0;
            mHulpEnergieInRendement = false;

            mElektrischOmzettingsGetal = 0;
            mThermischOmzettingsGetal = 0;

            mAfvoerVerbrandingsGassen = false;

            mHeeftAdditioneelToestel = false;

            mAdditioneelBinnenEPCBegrenzing = false;
            mAdditioneelAfvoerVerbrandingsGassen = false;

            mAdditioneelOpwekkingsRendement = 0;
            mAdditioneelIsLageTemperatuur = false;
            mAdditioneelIsHRElektraKetel = false;
            // Like the preferred enums, these keep the -1 marker until a second generator is
            // processed.
            mAdditioneelToestelType = (VerwarmingstoestelEnum)(-1);
            mAdditioneelEnergieDrager = (EnergiedragerEnum)(-1);
            mAdditioneelHulpEnergieInRendement = false;
            mAdditioneelEigenHulpEnergie = 0;

            mAdditioneelAFactor = 0;
            mAdditioneelBFactor = 0;
            mAdditioneelCFactor = 0;
            mAdditioneelNominaalVermogen = 0;
            mAdditioneelOndergrensModulatie = 0;

            mAdditioneelIsWarmtePomp = false;
            mAdditioneelIsSorptieWarmtePomp = false;
            mAdditioneelIsExterneWarmtelevering = false;

            // Guid.Empty and a null model remain until Initialiseer runs. The helper methods then
            // cannot reach a model.
            mOpwekkerId = Guid.Empty;
            mGebouwModel = null;
        }

        /// <summary>
        /// This property and BFactor, CFactor, NominaalVermogen and OndergrensModulatie have
        /// setters. All other properties are read-only and change only through Initialiseer.
        /// </summary>
        public double AFactor
        {
            get { return mAFactor; }
            set { mAFactor = value; }
        }
        public double BFactor
        {
            get { return mBFactor; }
            set { mBFactor = value; }
        }
        public double CFactor
        {
            get { return mCFactor; }
            set { mCFactor = value; }
        }
        public double NominaalVermogen
        {
            get { return mNominaalVermogen; }
            set { mNominaalVermogen = value; }
        }
        public Boolean HeeftBufferVat
        {
            get { return mHeeftBufferVat; }
        }
        public OntwerpaanvoertemperatuurEnum AanvoerTemperatuur
        {
            get { return mAanvoerTemperatuur; }
        }
        public Boolean IsLageTemperatuur
        {
            get { return mIsLageTemperatuur; }
        }
        public WarmtepompTypeEnum WarmteBron
        {
            get { return mWarmteBron; }
        }
        public EnergiedragerEnum EnergieDrager
        {
            get { return mEnergieDrager; }
        }
        public VerwarmingssysteemEnum VerwarmingsSysteem
        {
            get { return mVerwarmingsSysteem; }
        }
        public VerwarmingstoestelEnum VerwarmingsToestel
        {
            get { return mVerwarmingsToestel; }
        }
        public double OndergrensModulatie
        {
            get { return mOndergrensModulatie; }
            set { mOndergrensModulatie = value; }
        }
        public Boolean IsCollectief
        {
            get { return mIsCollectief; }
        }
        public Boolean IsHybrideSysteem
        {
            get { return mIsHybrideSysteem; }
        }
        public Boolean BinnenEPCBegrenzing
        {
            get { return mBinnenEPCBegrenzing; }
        }
        public Boolean IsExterneWarmtelevering
        {
            get { return mIsExterneWarmtelevering; }
        }
        public Boolean IsHRElektraKetel
        {
            get { return mIsHRElektraKetel; }
        }
        public Boolean IsWarmtePomp
        {
            get { return mIsWarmtePomp; }
        }
        public Boolean IsSorptieWarmtePomp
        {
            get { return mIsSorptieWarmtePomp; }
        }
        public Boolean IsWarmtePompElektrisch
        {
            get { return mIsWarmtePompElektrisch; }
        }
        public Boolean HeeftWarmtePompKeurCertificaat
        {
            get { return mHeeftWarmtePompKeurCertificaat; }
        }
        public Boolean HeeftWaakVlam
        {
            get { return mHeeftWaakVlam; }
        }
        public double EnergieFractie
        {
            get { return mEnergieFractie; }
        }
        public double OpwekkingsRendement
        {
            get { return mOpwekkingsRendement; }
        }
        public double EigenHulpEnergie
        {
            get { return mEigenHulpEnergie; }
        }
        public Boolean HulpEnergieInRendement
        {
            get { return mHulpEnergieInRendement; }
        }
        public double ElektrischOmzettingsGetal
        {
            get { return mElektrischOmzettingsGetal; }
        }
        public double ThermischOmzettingsGetal
        {
            get { return mThermischOmzettingsGetal; }
        }
        public Boolean AfvoerVerbrandingsGassen
        {
            get { return mAfvoerVerbrandingsGassen; }
        }
        public Boolean HeeftAdditioneelToestel
        {
            get { return mHeeftAdditioneelToestel; }
        }
        public Boolean AdditioneelBinnenEPCBegrenzing
        {
            get { return mAdditioneelBinnenEPCBegrenzing; }
        }
        public Boolean AdditioneelAfvoerVerbrandingsGassen
        {
            get { return mAdditioneelAfvoerVerbrandingsGassen; }
        }
        public double AdditioneelOpwekkingsRendement
        {
            get { return mAdditioneelOpwekkingsRendement; }
        }
        public Boolean AdditioneelIsLageTemperatuur
        {
            get { return mAdditioneelIsLageTemperatuur; }
        }
        public Boolean AdditioneelIsHRElektraKetel
        {
            get { return mAdditioneelIsHRElektraKetel; }
        }
        public VerwarmingstoestelEnum AdditioneelToestelType
        {
            get { return mAdditioneelToestelType; }
        }
        public EnergiedragerEnum AdditioneelEnergieDrager
        {
            get { return mAdditioneelEnergieDrager; }
        }
        public Boolean AdditioneelHulpEnergieInRendement
        {
            get { return mAdditioneelHulpEnergieInRendement; }
        }
        public double AdditioneelEigenHulpEnergie
        {
            get { return mAdditioneelEigenHulpEnergie; }
        }
        public double AdditioneelAFactor
        {
            get { return mAdditioneelAFactor; }
        }
        public double AdditioneelBFactor
        {
            get { return mAdditioneelBFactor; }
        }
        public double AdditioneelCFactor
        {
            get { return mAdditioneelCFactor; }
        }
        public double AdditioneelNominaalVermogen
        {
            get { return mAdditioneelNominaalVermogen; }
        }
        public double AdditioneelOndergrensModulatie
        {
            get { return mAdditioneelOndergrensModulatie; }
        }
        public Boolean AdditioneelIsWarmtePomp
        {
            get { return mAdditioneelIsWarmtePomp; }
        }
        public Boolean AdditioneelIsSorptieWarmtePomp
        {
            get { return mAdditioneelIsSorptieWarmtePomp; }
        }
        public Boolean AdditioneelIsExterneWarmtelevering
        {
            get { return mAdditioneelIsExterneWarmtelevering; }
        }
        /// <summary>
        /// The id passed as PreferenteOpwekkerId; its instance name also became Naam.
        /// </summary>
        public Guid OpwekkerId
        {
            get { return mOpwekkerId; }
        }
        public DhGebouwModel.DhGebouwModel GebouwModel
        {
            get
            {
                return mGebouwModel;
            }
        }
        /// <summary>
        /// Order matters: mGebouwModel must be set first, because BepaalOmzettingsgetallen and
        /// HeeftWaakvlam read GebouwModel through the property.
        /// </summary>
        public void Initialiseer(DhGebouwModel.DhGebouwModel GebouwModel, Guid SysteemId, Guid PreferenteOpwekkerId, Guid NietPreferenteOpwekkerId)
        {
            mGebouwModel = GebouwModel;
            mOpwekkerId = PreferenteOpwekkerId;
            // The option's Naam is the model's instance name of the preferred generator.
            Naam = GebouwModel.GeefInstantieNaam(mOpwekkerId);

            Boolean lIsIndividueel = true;
            // The local starts as true, so a system without this property is treated as individual
            // and not collective.
            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, SysteemId, "individueel systeem", out lIsIndividueel);
            // Collective is the inverse of the individual flag. A system read as individual gives
            // mIsCollectief false.
            mIsCollectief = !lIsIndividueel;

            // The energy carrier must be known before BepaalToestelVerwarming below, which
            // receives it through the EnergieDrager property.
            mEnergieDrager = SelvaToAlgemeen.BepaalEnergiedragerOpwekker(GebouwModel, PreferenteOpwekkerId);
            // System classification reads the model again with its own default instead of reusing
            // lIsIndividueel.
            BepaalSysteemVerwarming(GebouwModel, SysteemId, out mVerwarmingsSysteem);

            // Stays empty if the property is absent, which then counts as low temperature; ToLower
            // below requires the value to be non-null.
            String lTemperatuurniveau = ""; // Verplicht eigenschap bouwdeel deel
            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, PreferenteOpwekkerId, "temperatuurniveau", out lTemperatuurniveau);

            // One ModelOpbouw instance answers the type questions for both the preferred and the
            // additional generator.
            ModelOpbouw lOpbouw = new ModelOpbouw(GebouwModel);
            mIsHRElektraKetel = lOpbouw.IsHRElektraKetel(PreferenteOpwekkerId);
            // This flag chooses the temperature branch below and later gates the certificate,
            // drive and sorption reads.
            mIsWarmtePomp = lOpbouw.IsWarmtepomp(PreferenteOpwekkerId);
            if (mIsWarmtePomp)
            {
                // Warmtepomp hoog temperatuurniveau bestaat niet
                String lWarmteBron;
                // The heat source is only read for heat pumps and is converted from text by
                // Enumeratie.
                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, PreferenteOpwekkerId, "warmtebron", out lWarmteBron);
                mWarmteBron = Enumeratie.VanStringNaarWarmtepomptype(lWarmteBron);

                // The supply temperature is only parsed for heat pumps, which are always marked
                // low temperature.
                mAanvoerTemperatuur = Enumeratie.VanStringNaarOntwerpaanvoertemperatuur(lTemperatuurniveau);
                mIsLageTemperatuur = true;
            }
            else if (lTemperatuurniveau.ToLower() == "ht")
            {
                // The text is lower-cased first, so "HT", "Ht" and "ht" all give high temperature.
                mIsLageTemperatuur = false;
            }
            else
            {
                // Any other text, such as "LT" or "MT", gives low temperature.
                mIsLageTemperatuur = true;
            }
            // Both checks use SysteemId, so they describe the whole system the generator belongs
            // to.
            mHeeftBufferVat = HeeftBuffervat(GebouwModel, SysteemId);
            // The hybrid flag must be set here because the energy fraction fallback just below
            // depends on it.
            mIsHybrideSysteem = IsSysteemHybride(GebouwModel, SysteemId);

            double lEnergieFractie = 0;
            // The lookup's return value is kept so the fallback can tell a missing calculated
            // fraction from a found one.
            Boolean lHeeftEnergieFractieReken = RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, PreferenteOpwekkerId, "energiefractie verwarming reken", out lEnergieFractie);
            if (lHeeftEnergieFractieReken)
            {
                mEnergieFractie = lEnergieFractie;
            }
            // Falls back to the non-calculated fraction only for hybrid systems whose calculated
            // fraction is missing or not positive.
            if (mIsHybrideSysteem && (!lHeeftEnergieFractieReken || mEnergieFractie <= 0) && RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, PreferenteOpwekkerId, "energiefractie verwarming", out lEnergieFractie))
            {
                // Example: a hybrid system reports a calculated fraction of 0 and an entered
                // fraction of 0.6. The first read sets 0, the condition sees 0 <= 0, and 0.6 is
                // stored. A non-hybrid system in the same case keeps 0.
                mEnergieFractie = lEnergieFractie;
            }

            // The nominal power is only taken over when the lookup succeeds.
            double lNominaalVermogen = 0;
            if (RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, PreferenteOpwekkerId, "nominaal vermogen", out lNominaalVermogen))
            {
                mNominaalVermogen = lNominaalVermogen;
            }

            // This uses the carrier determined above, so the two calls must keep this order.
            SelvaToAlgemeen.BepaalToestelVerwarming(GebouwModel, PreferenteOpwekkerId, EnergieDrager, out mVerwarmingsToestel);

            double lRendement = 0;
            // The calculated efficiency takes precedence; the entered efficiency is only read when
            // the calculated one is absent.
            if (!RegelgevingDataExtractor.GeefRendement(GebouwModel, PreferenteOpwekkerId, "opwekkingsrendement verwarming reken", out lRendement))
            {
                RegelgevingDataExtractor.GeefRendement(GebouwModel, PreferenteOpwekkerId, "opwekkingsrendement verwarming", out lRendement);
            }
            // A zero or negative result keeps the previous efficiency, so an absent value never
            // overwrites it with 0.
            if (lRendement > 0)
            {
                mOpwekkingsRendement = lRendement;
            }

            // The auxiliary energy flag and value are written straight into the fields without a
            // found check.
            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, PreferenteOpwekkerId, "rendement incl. hulpenergie", out mHulpEnergieInRendement);
            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, PreferenteOpwekkerId, "hulpenergie reken", out mEigenHulpEnergie);

            // The factors are read straight into the fields, so whatever the lookup leaves in its
            // out parameter is kept.
            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, PreferenteOpwekkerId, "A-factor", out mAFactor);
            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, PreferenteOpwekkerId, "B-factor", out mBFactor);
            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, PreferenteOpwekkerId, "C-factor", out mCFactor);
            // Reads the nominal power a second time, directly into the field, overwriting the
            // value set a few lines above.
            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, PreferenteOpwekkerId, "nominaal vermogen", out mNominaalVermogen);
            // The modulation lower bound is read directly; it has a public setter for later
            // changes.
            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, PreferenteOpwekkerId, "ondergrens van de modulatie", out mOndergrensModulatie);

            // A generator without this property counts as within the EPC boundary.
            if (!RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, PreferenteOpwekkerId, "binnen epc begrenzing", out mBinnenEPCBegrenzing))
            {
                mBinnenEPCBegrenzing = true;
            }
            // Flue gas discharge is read without a fallback, unlike the EPC boundary just above.
            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, PreferenteOpwekkerId, "met afvoerverbrandingsgassen", out mAfvoerVerbrandingsGassen);
            // HeeftWaakvlam reads the model through the GebouwModel property, which works because
            // mGebouwModel was set at the start.
            mHeeftWaakVlam = HeeftWaakvlam(PreferenteOpwekkerId);

            // This is a test on the generator itself. The ExterneWarmteLevering system kind comes
            // from the component name of the system.
            mIsExterneWarmtelevering = SelvaToAlgemeen.IsExterneWarmtelevering(GebouwModel, PreferenteOpwekkerId);

            if (mIsWarmtePomp)
            {
                // The certificate is only read for heat pumps; other generators keep false.
                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, PreferenteOpwekkerId, "warmtepompkeur certificaat", out mHeeftWarmtePompKeurCertificaat);

                String lAandrijving;
                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, PreferenteOpwekkerId, "aandrijving", out lAandrijving);
                // Only the exact text "elektrisch", in any case, marks the heat pump as electric;
                // every other drive is non-electric.
                mIsWarmtePompElektrisch = (lAandrijving.ToLower() == "elektrisch");

                // For the preferred generator sorption is only tested inside the heat pump branch.
                // The additional generator is tested unconditionally further down.
                mIsSorptieWarmtePomp = lOpbouw.IsSorptieWarmtepomp(PreferenteOpwekkerId);
            }

            // Warmtekrachtkoppeling
            if (mIsHRElektraKetel == true)
            {
                // The conversion factors go straight into the fields; for any other generator type
                // both remain 0.
                BepaalOmzettingsgetallen(PreferenteOpwekkerId, out mElektrischOmzettingsGetal, out mThermischOmzettingsGetal);
            }

            // Guid.Empty means there is no second generator, and every Additioneel field then
            // keeps its constructor value.
            if (NietPreferenteOpwekkerId != Guid.Empty)
            {
                mHeeftAdditioneelToestel = true;

                // Reuses the local temperature level, so the preferred generator's value is
                // overwritten here.
                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, NietPreferenteOpwekkerId, "temperatuurniveau", out lTemperatuurniveau);
                // The same lower-cased "ht" rule applies, but without the heat pump branch. An
                // additional heat pump with level "ht" therefore gets false.
                if (lTemperatuurniveau.ToLower() == "ht")
                {
                    mAdditioneelIsLageTemperatuur = false;
                }
                else
                {
                    mAdditioneelIsLageTemperatuur = true;
                }

                // The energy carrier is determined before the appliance type, in the same order as
                // for the preferred generator.
                mAdditioneelEnergieDrager = SelvaToAlgemeen.BepaalEnergiedragerOpwekker(GebouwModel, NietPreferenteOpwekkerId);
                SelvaToAlgemeen.BepaalToestelVerwarming(GebouwModel, NietPreferenteOpwekkerId, mAdditioneelEnergieDrager, out mAdditioneelToestelType);

                if (!RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, NietPreferenteOpwekkerId, "binnen epc begrenzing", out mAdditioneelBinnenEPCBegrenzing))
                {
                    mAdditioneelBinnenEPCBegrenzing = true;
                }
                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, NietPreferenteOpwekkerId, "met afvoerverbrandingsgassen", out mAdditioneelAfvoerVerbrandingsGassen);

                // The HR-elektraketel test decides how the additional efficiency is obtained
                // below.
                mAdditioneelIsHRElektraKetel = lOpbouw.IsHRElektraKetel(NietPreferenteOpwekkerId);
                // For an additional combined heat and power unit the thermal conversion factor
                // serves as its generation efficiency, but only when positive.
                if (mAdditioneelIsHRElektraKetel == true)
                {
                    double lAdditioneelElektrischOmzettingsGetal = 0;
                    double lAdditioneelThermischOmzettingsGetal = 0;
                    // The electrical factor is computed but not stored; only the thermal one is
                    // used.
                    BepaalOmzettingsgetallen(NietPreferenteOpwekkerId, out lAdditioneelElektrischOmzettingsGetal, out lAdditioneelThermischOmzettingsGetal);
                    if (lAdditioneelThermischOmzettingsGetal > 0)
                    {
                        // Example: a thermal factor of 0.45 becomes the efficiency 0.45. A factor
                        // of 0, as for a small unit built before 2006, leaves the efficiency at 0.
                        mAdditioneelOpwekkingsRendement = lAdditioneelThermischOmzettingsGetal;
                    }
                }
                else
                {
                    // Same order as for the preferred generator: the calculated efficiency first,
                    // then the entered one, and only a positive result is stored.
                    double lAdditioneelRendement = 0;
                    if (!RegelgevingDataExtractor.GeefRendement(GebouwModel, NietPreferenteOpwekkerId, "opwekkingsrendement verwarming reken", out lAdditioneelRendement))
                    {
                        RegelgevingDataExtractor.GeefRendement(GebouwModel, NietPreferenteOpwekkerId, "opwekkingsrendement verwarming", out lAdditioneelRendement);
                    }
                    if (lAdditioneelRendement > 0)
                    {
                        mAdditioneelOpwekkingsRendement = lAdditioneelRendement;
                    }
                }

                // The heat pump and sorption flags for the additional generator are both read
                // without depending on each other.
                mAdditioneelIsWarmtePomp = lOpbouw.IsWarmtepomp(NietPreferenteOpwekkerId);
                mAdditioneelIsSorptieWarmtePomp = lOpbouw.IsSorptieWarmtepomp(NietPreferenteOpwekkerId);

                // External heat delivery is tested per generator, so the additional one can differ
                // from the preferred one.
                mAdditioneelIsExterneWarmtelevering = SelvaToAlgemeen.IsExterneWarmtelevering(GebouwModel, NietPreferenteOpwekkerId);

                // The auxiliary energy and the factors below are read directly into the
                // Additioneel fields, as for the preferred generator.
                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, NietPreferenteOpwekkerId, "rendement incl. hulpenergie", out mAdditioneelHulpEnergieInRendement);
                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, NietPreferenteOpwekkerId, "hulpenergie reken", out mAdditioneelEigenHulpEnergie);

                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, NietPreferenteOpwekkerId, "A-factor", out mAdditioneelAFactor);
                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, NietPreferenteOpwekkerId, "B-factor", out mAdditioneelBFactor);
                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, NietPreferenteOpwekkerId, "C-factor", out mAdditioneelCFactor);
                // Unlike the preferred generator, the additional nominal power is read only once.
                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, NietPreferenteOpwekkerId, "nominaal vermogen", out mAdditioneelNominaalVermogen);
                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, NietPreferenteOpwekkerId, "ondergrens van de modulatie", out mAdditioneelOndergrensModulatie);
            }
        }

        /// <summary>
        /// The checks run in priority order: collective first, then external heat delivery, then
        /// air heating; anything else is water heating.
        /// </summary>
        private void BepaalSysteemVerwarming(DhGebouwModel.DhGebouwModel GebouwModel, Guid SysteemId, out VerwarmingssysteemEnum Systeem)
        {
            // Every path below assigns one of four values, so the -1 start value is never what
            // callers get back.
            Systeem = (VerwarmingssysteemEnum)(-1);

            // Unlike Initialiseer, the local starts as false here, so a system without the
            // property is classified as collective.
            Boolean lIsIndividueel = false;
            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, SysteemId, "individueel systeem", out lIsIndividueel);
            if (!lIsIndividueel)
            {
                Systeem = VerwarmingssysteemEnum.Collectief;
                return;
            }

            String lInstantieType;
            String lBouwdeel;
            String lCategorieof;
            String lCategorieen;
            String lBuurt;

            // Of the five outputs only lBouwdeel and lBuurt are used for the classification.
            GebouwModel.GeefBouwdeelDeelObjecten(SysteemId, out lInstantieType, out lBouwdeel, out lCategorieof, out lCategorieen, out lBuurt);
            // Matches on the component name, case-insensitively, while the air heating check below
            // is case-sensitive.
            if (lBouwdeel.ToLower().Contains("externe warmtelevering"))
            {
                Systeem = VerwarmingssysteemEnum.ExterneWarmteLevering;
                return;
            }

            // Example: a text containing "Luchtverwarming" with a capital L does not match here
            // and ends as Waterverwarming.
            if (lBuurt.Contains("luchtverwarming"))
            {
                Systeem = VerwarmingssysteemEnum.Luchtverwarming;
                return;
            }

            // This is the fallback for individual systems that match neither external heat
            // delivery nor air heating.
            Systeem = VerwarmingssysteemEnum.Waterverwarming;
        }
        /// <summary>
        /// Answers whether the system has a buffer tank attached through the "opslagvat" relation.
        /// </summary>
        private Boolean HeeftBuffervat(DhGebouwModel.DhGebouwModel GebouwModel, Guid SysteemId)
        {
            Boolean lHeeftBufferVat = false;

            // The relation must exist and also hold at least one component before a buffer tank
            // counts as present.
            if (RegelgevingDataExtractor.HeeftRelatie(GebouwModel, SysteemId, cRelatieOpslagvat)==true)
            {
                // GeefBouwdeelOnderdelen is only called after HeeftRelatie confirms the relation,
                // so an absent relation never reaches it.
                lHeeftBufferVat = GebouwModel.GeefBouwdeelOnderdelen(SysteemId, cRelatieOpslagvat).Count > 0;
            }
            return lHeeftBufferVat;
        }
        /// <summary>
        /// Decides hybrid status from the system's type and its generator relations.
        /// </summary>
        private Boolean IsSysteemHybride(DhGebouwModel.DhGebouwModel GebouwModel, Guid SysteemId)
        {
            // Both the class type and the instance type name must say climate system before the
            // hybrid relations are checked.
            if (GebouwModel.GeefInstantieType(SysteemId) == DorviNo.DhDbKlasseEnum.Klimaatsysteem)
            {
                String lInstantieType;
                String lBouwdeel;
                String lCategorieof;
                String lCategorieen;
                String lBuurt;

                // Only lInstantieType from these outputs is used; it is lower-cased before
                // comparing.
                GebouwModel.GeefBouwdeelDeelObjecten(SysteemId, out lInstantieType, out lBouwdeel, out lCategorieof, out lCategorieen, out lBuurt);
                if (lInstantieType.ToLower() == "klimaatsysteem")
                {
                    // The three relation names are passed together in one call to HeeftRelaties.
                    List<String> lRelaties = new List<String>();
                    lRelaties.Add(cRelatieHybrideOpwekkerPreferent);
                    lRelaties.Add(cRelatieHybrideOpwekkerNietPreferent);
                    lRelaties.Add(cRelatieHybrideOpwekkerTapwater);
                    return RegelgevingDataExtractor.HeeftRelaties(GebouwModel, SysteemId, lRelaties);
                }
            }

            // Any system not identified as a climate system is never treated as hybrid.
            return false;
        }

        /// <summary>
        /// Outputs the electrical and thermal conversion factors for a combined heat and power
        /// unit; both stay 0 when not found.
        /// </summary>
        private void BepaalOmzettingsgetallen(Guid OpwekkerId, out double e_chp_el, out double e_chp_th)
        {
            e_chp_el = 0;
            e_chp_th = 0;

            String lBouwjaarWKK = string.Empty;
            String lTemperatuurniveau = string.Empty;
            String lHRLabel = string.Empty;

            // The properties are read for whichever id is passed, so this serves both the
            // preferred and the additional generator.
            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, OpwekkerId, "bouwjaar WKK", out lBouwjaarWKK);
            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, OpwekkerId, "temperatuurniveau", out lTemperatuurniveau);
            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, OpwekkerId, "HR-label", out lHRLabel);

            // Both label and level are compared case-sensitively, unlike the "ht" checks
            // elsewhere.
            Boolean lHRe = (lHRLabel == "HRe");
            Boolean lLt = (lTemperatuurniveau == "LT");
            // Example: "<= 2 kW" gives 1.9. Built before 2006, that fails the > 2 test and both
            // factors stay 0. Marked "na 2006", it is still looked up in the table.
            double lPe_chp = BepaalElektrischVermogenWKK(OpwekkerId);
            // Any value other than exactly "na 2006", including an absent one, is treated as built
            // before 2006.
            if (lBouwjaarWKK == "na 2006")
            {
                // Bouwjaar na 2006
                e_chp_el = Tabel14_17.e_chp_el_na2006(lPe_chp, lHRe);
                // After 2006 the temperature level only affects the thermal factor. The HR-label
                // affects both.
                e_chp_th = Tabel14_17.e_chp_th_na2006(lPe_chp, lHRe, lLt);
            }
            else
            {
                // Bouwjaar voor 2006
                if (lPe_chp > 2)
                {
                    // Verwaarloosbaar vermogen verwaarlozen in EPG
                    e_chp_el = Tabel14_17.e_chp_el_tot2006(lPe_chp);
                    // Before 2006 neither the HR-label nor the temperature level is used; only the
                    // power band matters.
                    e_chp_th = Tabel14_17.e_chp_th_tot2006(lPe_chp);
                }
            }

        }
        /// <summary>
        /// Maps the model's power band text to a value just under its upper bound, e.g. "&lt;= 200
        /// kW" gives 199, so table lookups fall inside the band.
        /// </summary>
        private double BepaalElektrischVermogenWKK(Guid PreferentId)
        {
            // Example: "<= 500 kW" gives 499 and "<= 1000 kW" gives 999. The "<= 2 kW" and "<= 200
            // kW" tests come first, so those bands are settled before the larger ones are checked.
            double lElektrischVermogenWKK = 0;

            String lUitvoering = string.Empty;
            // Despite the parameter name, this also receives the non-preferred id when called for
            // an additional unit.
            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, PreferentId, "uitvoering", out lUitvoering);
            // The order of checks matters: the "<= 2 kW" text is tested first so that it is never
            // read as a larger band.
            if (lUitvoering.Contains("<= 2 kW"))
            {
                lElektrischVermogenWKK = 1.9;
            }
            else if (lUitvoering.Contains("<= 200 kW"))
            {
                lElektrischVermogenWKK = 199.0;
            }
            else if (lUitvoering.Contains("<= 500 kW"))
            {
                lElektrischVermogenWKK = 499.0;
            }
            else if (lUitvoering.Contains("<= 1000 kW"))
            {
                lElektrischVermogenWKK = 999.0;
            }
            else
            {
                // Any unmatched text, including empty, is taken as above 1000 kW.
                lElektrischVermogenWKK = 1001;
            }

            // The result is always one of five fixed values: 1.9, 199, 499, 999 or 1001.
            return lElektrischVermogenWKK;
        }
        /// <summary>
        /// Only called for the preferred generator; no pilot flame is read for the additional one.
        /// </summary>
        private Boolean HeeftWaakvlam(Guid OpwekkerId)
        {
            // Defaults to true, so a generator without this property is counted as having a pilot
            // flame.
            Boolean lWaakvlam = true;
            // The property is read through the GebouwModel property, so mGebouwModel must already
            // be set.
            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, OpwekkerId, "waakvlam", out lWaakvlam);
            return lWaakvlam;
        }
    }
}
