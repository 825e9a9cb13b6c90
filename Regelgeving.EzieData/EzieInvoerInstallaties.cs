/*
 * Holds the installation input as plain mutable objects with no calculation logic.
 * EzieInvoerInstallaties groups one object each for Verwarming, Koeling, Tapwater and Ventilatie,
 * plus an optional PVsysteem. The Verwarming and Tapwater objects each own a list of generator
 * entries. Every property is a direct get/set over a private field, so no setter validates, clamps
 * or copies its value, and any reference-typed property can be set to null. Constructors supply
 * the defaults that a consumer reads for anything a caller leaves untouched. Lists are handed out
 * by reference, so adding to them through a getter changes the owning object.
 */
using System.Collections.Generic;


namespace Regelgeving.EzieData
{
    /// <summary>
    /// Root of the installation input. Verwarming, Koeling, Tapwater and Ventilatie exist from
    /// construction, so a consumer can read into them without a null check unless a caller has
    /// stored null through a setter.
    /// </summary>
    public class EzieInvoerInstallaties
    {
        private EzieInvoerVerwarmen mVerwarming;
        private EzieInvoerKoelen mKoeling;
        private EzieInvoerTapwater mTapwater;
        private EzieInvoerVentilatie mVentilatie;
        private EzieInvoerPVsysteem mPVsysteem;

        /// <summary>
        /// Builds a fresh sub-object for each of the four installation parts, each with its own
        /// constructor defaults. Two EzieInvoerInstallaties instances therefore never share a
        /// sub-object unless a caller assigns the same instance to both.
        /// </summary>
        public EzieInvoerInstallaties()
        {
            mVerwarming = new EzieInvoerVerwarmen();
            mKoeling = new EzieInvoerKoelen();
            mTapwater = new EzieInvoerTapwater();
            mVentilatie = new EzieInvoerVentilatie();
            // PVsysteem alone starts as null instead of a default object, so any code reading it
            // must check for null before use.
            mPVsysteem = null;
        }

        /// <summary>
        /// The sub-object setters store the given reference as is, with no copy. An object assigned
        /// here stays shared with whoever else holds it, and null is accepted.
        /// </summary>
        public EzieInvoerVerwarmen Verwarming
        {
            get { return mVerwarming; }
            set { mVerwarming = value; }
        }
        public EzieInvoerKoelen Koeling
        {
            get { return mKoeling; }
            set { mKoeling = value; }
        }
        public EzieInvoerTapwater Tapwater
        {
            get { return mTapwater; }
            set { mTapwater = value; }
        }
        public EzieInvoerVentilatie Ventilatie
        {
            get { return mVentilatie; }
            set { mVentilatie = value; }
        }

        /// <summary>
        /// Assigning null here returns the object to its constructed state for PVsysteem.
        /// </summary>
        public EzieInvoerPVsysteem PVsysteem
        {
            get { return mPVsysteem; }
            set { mPVsysteem = value; }
        }
    }

    /// <summary>
    /// Input for Verwarming: system flags, pipe and duct flags, the Opwekkers list of generator
    /// entries, numeric rendement, pump and thermostat values, and pump-control flags. Nothing in
    /// the class relates one value to another; each is stored exactly as given.
    /// </summary>
    public class EzieInvoerVerwarmen
    {
        private bool mIndividueelSysteem;
        private bool mRuimteLager8m;
        private bool mLTSysteem;
        private bool mIndividueleRegeling;
        private EzieTransportmiddel mWarmteTransport;

        /// <summary>
        /// These pipe, duct, buffer and external-loss flags are independent booleans, all false by
        /// default. Nothing here stops a caller from setting both a Geisoleerde and an
        /// Ongeisoleerde flag for the same location, so any exclusivity has to be kept by the code
        /// that fills or reads them.
        /// </summary>
        private bool mGeisoleerdeLeidingen;
        private bool mGeisoleerdeLeidingenKruipruimte;
        private bool mOngeisoleerdeLeidingenKruipruimte;
        private bool mGeisoleerdeLeidingenBinnenOnverwRuimte;
        private bool mOngeisoleerdeLeidingenBinnenOnverwRuimte;
        private bool mOngeisoleerdeVerdelerVerzamelaar;
        private bool mInblGevelGeisoleerdeKanalen;
        private bool mInblGevelOngeisoleerdeKanalen;
        private bool mBuffervatOnverwarmd;
        private bool mExterneDistributieverliezen;

        /// <summary>
        /// Owned list of generator entries. It starts empty rather than null, so iterating it right
        /// after construction yields zero entries.
        /// </summary>
        private List<EzieInvoerVerwarmingOpwekker> mOpwekkers;

        /// <summary>
        /// All ten numeric values start at 0 and are never range-checked. A consumer that divides
        /// by Distributierendement or Afgifterendement on an object that was never filled in would
        /// get infinity or NaN from double arithmetic, not an exception.
        /// </summary>
        private double mDistributierendement;
        private double mAfgifterendement;
        private double mVermogenHoofdpomp;
        private double mVermogenExtraPomp;
        private double mHulpenergieSorptieWarmtepomp;
        private double mThermostaatinstelling;
        private double mAantalUurThermostaatverlaging;
        private double mAantalDagenThermostaatverlaging;
        private double mPercentageOnverwarmd;
        private double mThermostaatinstellingBuren;

        private bool mKoelmiddel;
        private bool mAanvullendeCirculatiepomp;
        private bool mPompregelingHoofdpomp;
        private bool mPompregelingAanvullendePomp;

        /// <summary>
        /// IndividueelSysteem, RuimteLager8m and IndividueleRegeling start true, while LTSysteem
        /// starts false. Both pump-control flags start true, while Koelmiddel and
        /// AanvullendeCirculatiepomp start false.
        /// </summary>
        public EzieInvoerVerwarmen()
        {
            mIndividueelSysteem = true;
            mRuimteLager8m = true;
            mLTSysteem = false;
            mIndividueleRegeling = true;
            // The transport medium starts as EzieTransportmiddel.Water; this is the only
            // enum-typed field of the class.
            mWarmteTransport = EzieTransportmiddel.Water;
            mGeisoleerdeLeidingen = false;
            mGeisoleerdeLeidingenKruipruimte = false;
            mOngeisoleerdeLeidingenKruipruimte = false;
            mGeisoleerdeLeidingenBinnenOnverwRuimte = false;
            mOngeisoleerdeLeidingenBinnenOnverwRuimte = false;
            mOngeisoleerdeVerdelerVerzamelaar = false;
            mInblGevelGeisoleerdeKanalen = false;
            mInblGevelOngeisoleerdeKanalen = false;
            mBuffervatOnverwarmd = false;
            mExterneDistributieverliezen = false;

            mOpwekkers = new List<EzieInvoerVerwarmingOpwekker>();

            mDistributierendement = 0;
            mAfgifterendement = 0;
            mVermogenHoofdpomp = 0;
            mVermogenExtraPomp = 0;
            mHulpenergieSorptieWarmtepomp = 0;
            mThermostaatinstelling = 0;
            mAantalUurThermostaatverlaging = 0;
            mAantalDagenThermostaatverlaging = 0;
            mPercentageOnverwarmd = 0;
            mThermostaatinstellingBuren = 0;
            mKoelmiddel = false;
            mAanvullendeCirculatiepomp = false;
            // Pump control starts on for the extra pump even though AanvullendeCirculatiepomp
            // starts false. A caller that turns on AanvullendeCirculatiepomp therefore inherits
            // PompregelingAanvullendePomp = true unless it sets that flag as well.
            mPompregelingHoofdpomp = true;
            mPompregelingAanvullendePomp = true;
        }

        public bool IndividueelSysteem
        {
            get { return mIndividueelSysteem; }
            set { mIndividueelSysteem = value; }
        }

        public bool RuimteLager8m
        {
            get { return mRuimteLager8m; }
            set { mRuimteLager8m = value; }
        }

        public bool LTSysteem
        {
            get { return mLTSysteem; }
            set { mLTSysteem = value; }
        }

        public bool IndividueleRegeling
        {
            get { return mIndividueleRegeling; }
            set { mIndividueleRegeling = value; }
        }

        public EzieTransportmiddel WarmteTransport
        {
            get { return mWarmteTransport; }
            set { mWarmteTransport = value; }
        }

        public bool GeisoleerdeLeidingen
        {
            get { return mGeisoleerdeLeidingen; }
            set { mGeisoleerdeLeidingen = value; }
        }
        public bool GeisoleerdeLeidingenKruipruimte
        {
            get { return mGeisoleerdeLeidingenKruipruimte; }
            set { mGeisoleerdeLeidingenKruipruimte = value; }
        }
        public bool OngeisoleerdeLeidingenKruipruimte
        {
            get { return mOngeisoleerdeLeidingenKruipruimte; }
            set { mOngeisoleerdeLeidingenKruipruimte = value; }
        }
        public bool GeisoleerdeLeidingenBinnenOnverwRuimte
        {
            get { return mGeisoleerdeLeidingenBinnenOnverwRuimte; }
            set { mGeisoleerdeLeidingenBinnenOnverwRuimte = value; }
        }
        public bool OngeisoleerdeLeidingenBinnenOnverwRuimte
        {
            get { return mOngeisoleerdeLeidingenBinnenOnverwRuimte; }
            set { mOngeisoleerdeLeidingenBinnenOnverwRuimte = value; }
        }
        public bool OngeisoleerdeVerdelerVerzamelaar
        {
            get { return mOngeisoleerdeVerdelerVerzamelaar; }
            set { mOngeisoleerdeVerdelerVerzamelaar = value; }
        }
        public bool InblGevelGeisoleerdeKanalen
        {
            get { return mInblGevelGeisoleerdeKanalen; }
            set { mInblGevelGeisoleerdeKanalen = value; }
        }
        public bool InblGevelOngeisoleerdeKanalen
        {
            get { return mInblGevelOngeisoleerdeKanalen; }
            set { mInblGevelOngeisoleerdeKanalen = value; }
        }
        public bool BuffervatOnverwarmd
        {
            get { return mBuffervatOnverwarmd; }
            set { mBuffervatOnverwarmd = value; }
        }
        public bool ExterneDistibutieverliezen
        {
            get { return mExterneDistributieverliezen; }
            set { mExterneDistributieverliezen = value; }
        }

        /// <summary>
        /// The getter exposes the live list, so Opwekkers.Add on the returned value changes this
        /// object. The setter replaces the reference outright and accepts null, after which
        /// iterating Opwekkers throws a NullReferenceException.
        /// </summary>
        public List<EzieInvoerVerwarmingOpwekker> Opwekkers
        {
            get { return mOpwekkers; }
            set { mOpwekkers = value; }
        }

        public double Distributierendement
        {
            get { return mDistributierendement; }
            set { mDistributierendement = value; }
        }
        public double Afgifterendement
        {
            get { return mAfgifterendement; }
            set { mAfgifterendement = value; }
        }
        public double VermogenHoofdpomp
        {
            get { return mVermogenHoofdpomp; }
            set { mVermogenHoofdpomp = value; }
        }
        public double VermogenExtraPomp
        {
            get { return mVermogenExtraPomp; }
            set { mVermogenExtraPomp = value; }
        }
        public double HulpenergieSorptieWarmtepomp
        {
            get { return mHulpenergieSorptieWarmtepomp; }
            set { mHulpenergieSorptieWarmtepomp = value; }
        }
        public double Thermostaatinstelling
        {
            get { return mThermostaatinstelling; }
            set { mThermostaatinstelling = value; }
        }
        public double AantalUurThermostaatverlaging
        {
            get { return mAantalUurThermostaatverlaging; }
            set { mAantalUurThermostaatverlaging = value; }
        }
        public double AantalDagenThermostaatverlaging
        {
            get { return mAantalDagenThermostaatverlaging; }
            set { mAantalDagenThermostaatverlaging = value; }
        }
        public double PercentageOnverwarmd
        {
            get { return mPercentageOnverwarmd; }
            set { mPercentageOnverwarmd = value; }
        }
        public double ThermostaatinstellingBuren
        {
            get { return mThermostaatinstellingBuren; }
            set { mThermostaatinstellingBuren = value; }
        }
        public bool Koelmiddel
        {
            get { return mKoelmiddel; }
            set { mKoelmiddel = value; }
        }
        public bool AanvullendeCirculatiepomp
        {
            get { return mAanvullendeCirculatiepomp; }
            set { mAanvullendeCirculatiepomp = value; }
        }
        public bool PompregelingHoofdpomp
        {
            get { return mPompregelingHoofdpomp; }
            set { mPompregelingHoofdpomp = value; }
        }
        public bool PompregelingAanvullendePomp
        {
            get { return mPompregelingAanvullendePomp; }
            set { mPompregelingAanvullendePomp = value; }
        }
    }

    /// <summary>
    /// One entry of EzieInvoerVerwarmen.Opwekkers. A fresh entry is an IndividueelCVsysteem of
    /// subtype HR107 on Aardgas with BinnenThermischeSchil true, so an entry added without further
    /// setup reads as that device.
    /// </summary>
    public class EzieInvoerVerwarmingOpwekker
    {
        private string mOmschrijving;

        #region use for individual heating systems
        private double mOpwekkingsrendement;
        private double mElektrischOmzettingsgetal;
        #endregion

        // Thermisch Vermogen
        private double mNominaalVermogen;
        /// <summary>
        /// Nothing keeps MinimaalVermogen at or below NominaalVermogen; both start at 0 and are
        /// stored as given.
        /// </summary>
        private double mMinimaalVermogen;

        /// <summary>
        /// ToestelType and ToestelSubType are set independently. A caller that changes ToestelType
        /// must also set ToestelSubType, or the entry keeps the HR107 subtype whatever its type.
        /// </summary>
        private EzieVerwarmingToestelType mToestelType;
        private EzieVerwarmingToestelSubType mToestelSubType;
        private EzieBrandstof mBrandstof;
        /// <summary>
        /// BronWarmtepomp always holds an enum value, Quatano by default, whatever ToestelType is.
        /// Its value alone therefore does not show whether it was ever chosen for this entry.
        /// </summary>
        private EzieWarmtepompBron mBronWarmtepomp;
        /// <summary>
        /// Aanvoertemperatuur is not assigned in the constructor, so it starts at the C# default of
        /// 0.
        /// </summary>
        private double mAanvoertemperatuur;
        /// <summary>
        /// Nothing in these classes enforces that only one entry in a list is Preferent. Several
        /// entries or none may be true, and any choice among them is left to the code that reads
        /// the list.
        /// </summary>
        private bool mPreferent;
        private bool mBinnenThermischeSchil;
        /// <summary>
        /// Waakvlam is also left out of the constructor, so it starts false by the language default
        /// for bool.
        /// </summary>
        private bool mWaakvlam;
        private bool mVoldoetAanT1414;
        private double mThermischOmzettingsgetal;

        // Electrisch vermogen toestel
        private double mElektrischVermogenWKK;
        private bool mBouwjaarWKKna2006;
        private bool mWKKLT;

        /// <summary>
        /// Starts as an empty list and is handed out by reference. The class gives no meaning to
        /// the position of each value and does not check how many values there are.
        /// </summary>
        private List<double> mHulpenergie;
        private double mOndergrensModulatie;

        /// <summary>
        /// PAuxGene (10) and GemiddeldeModulatie (0.4) are the only numeric fields in this class
        /// that start non-zero. A generator entry that never sets them still carries these values
        /// to whatever reads it.
        /// </summary>
        private double mPAuxGene;
        private double mPAuxGenSpectot;
        private double mGemiddeldeModulatie;


        /// <summary>
        /// Omschrijving starts as an empty string rather than null, so string operations on a fresh
        /// entry do not throw. A caller can still store null through the setter.
        /// </summary>
        public EzieInvoerVerwarmingOpwekker()
        {
            mOmschrijving = string.Empty;

            mOpwekkingsrendement = 0;
            mElektrischOmzettingsgetal = 0;
            mNominaalVermogen = 0;
            mMinimaalVermogen = 0;
            mToestelType = EzieVerwarmingToestelType.IndividueelCVsysteem;
            mToestelSubType = EzieVerwarmingToestelSubType.HR107;
            mBrandstof = EzieBrandstof.Aardgas;
            mBronWarmtepomp = EzieWarmtepompBron.Quatano;
            mPreferent = false;
            mBinnenThermischeSchil = true;
            mVoldoetAanT1414 = false;
            mThermischOmzettingsgetal = 0;
            mElektrischVermogenWKK = 0;
            // Both WKK flags start true while ElektrischVermogenWKK starts at 0, so on a fresh
            // entry the flags being true does not mean a WKK value was entered.
            mBouwjaarWKKna2006 = true;
            mWKKLT = true;
            mHulpenergie = new List<double>();
            mOndergrensModulatie = 0;
            mPAuxGene = 10;
            mPAuxGenSpectot = 0;
            // OndergrensModulatie starts at 0 and GemiddeldeModulatie at 0.4. Neither setter
            // compares the two, so any ordering between them is up to the caller.
            mGemiddeldeModulatie = 0.4;
        }

        public string Omschrijving
        {
            get { return mOmschrijving; }
            set { mOmschrijving = value; }
        }

        public double Opwekkingsrendement
        {
            get { return mOpwekkingsrendement; }
            set { mOpwekkingsrendement = value; }
        }
        public double ElektrischOmzettingsgetal
        {
            get { return mElektrischOmzettingsgetal; }
            set { mElektrischOmzettingsgetal = value; }
        }
        public double NominaalVermogen
        {
            get { return mNominaalVermogen; }
            set { mNominaalVermogen = value; }
        }
        public double MinimaalVermogen
        {
            get { return mMinimaalVermogen; }
            set { mMinimaalVermogen = value; }
        }
        public EzieVerwarmingToestelType ToestelType
        {
            get { return mToestelType; }
            set { mToestelType = value; }
        }
        public EzieVerwarmingToestelSubType ToestelSubType
        {
            get { return mToestelSubType; }
            set { mToestelSubType = value; }
        }
        public EzieBrandstof Brandstof
        {
            get { return mBrandstof; }
            set { mBrandstof = value; }
        }
        public EzieWarmtepompBron BronWarmtepomp
        {
            get { return mBronWarmtepomp; }
            set { mBronWarmtepomp = value; }
        }
        public double Aanvoertemperatuur
        {
            get { return mAanvoertemperatuur; }
            set { mAanvoertemperatuur = value; }
        }
        public bool Preferent
        {
            get { return mPreferent; }
            set { mPreferent = value; }
        }
        public bool BinnenThermischeSchil
        {
            get { return mBinnenThermischeSchil; }
            set { mBinnenThermischeSchil = value; }
        }
        public bool Waakvlam
        {
            get { return mWaakvlam; }
            set { mWaakvlam = value; }
        }
        public bool VoldoetAanT1414
        {
            get { return mVoldoetAanT1414; }
            set { mVoldoetAanT1414 = value; }
        }
        public double ThermischOmzettingsgetal
        {
            get { return mThermischOmzettingsgetal; }
            set { mThermischOmzettingsgetal = value; }
        }
        public double ElektrischVermogenWKK
        {
            get { return mElektrischVermogenWKK; }
            set { mElektrischVermogenWKK = value; }
        }
        public bool BouwjaarWKKna2006
        {
            get { return mBouwjaarWKKna2006; }
            set { mBouwjaarWKKna2006 = value; }
        }
        public bool WKKLT
        {
            get { return mWKKLT; }
            set { mWKKLT = value; }
        }

        public List<double> Hulpenergie
        {
            get { return mHulpenergie; }
            set { mHulpenergie = value; }
        }
        public double OndergrensModulatie
        {
            get { return mOndergrensModulatie; }
            set { mOndergrensModulatie = value; }
        }
        public double PAuxGene
        {
            get { return mPAuxGene; }
            set { mPAuxGene = value; }
        }
        public double PAuxGenSpectot
        {
            get { return mPAuxGenSpectot; }
            set { mPAuxGenSpectot = value; }
        }
        public double GemiddeldeModulatie
        {
            get { return mGemiddeldeModulatie; }
            set { mGemiddeldeModulatie = value; }
        }
    }

    /// <summary>
    /// Input for Koeling. Unlike EzieInvoerVerwarmen, it holds one set of system values directly
    /// rather than a list of generator entries. It starts with SysteemType Geen.
    /// </summary>
    public class EzieInvoerKoelen
    {
        private EzieKoelSysteemType mSysteemType;
        private EzieKoelSysteemSubType mSysteemSubType;
        private EzieBrandstof mBrandstof;
        private double mOpwekkingsrendement;
        private double mDistributierendement;
        private double mAfgifterendement;
        private double mNominaalVermogen;
        private double mThermostaatinstelling;
        private double mAantalUurInGebruik;
        private double mPercentageOngekoeld;
        /// <summary>
        /// AantalAircos is the only integer field in the class. The related GemiddeldVermogenAircos
        /// and GebruikAircos are doubles, and all three start at 0 with no check that they agree
        /// with each other.
        /// </summary>
        private int mAantalAircos;
        private double mGemiddeldVermogenAircos;
        private double mGebruikAircos;
        private double mThermostaatinstellingBuren;
        private bool mKoelmiddel;

        /// <summary>
        /// The three PAuxGen values start at 0 and are stored as given. No relation between them is
        /// checked here.
        /// </summary>
        private double mPAuxGenE;
        private double mPAuxGenSpec;
        private double mPAuxGenSource;

        private bool mOokVerwarmen;
        private bool mOpwekkingsrendementInclStandby;
        private bool mOpwekkingsrendementInclVentilator;
        private bool mGeslotenCircuit;
        private bool mToerenregelingOpwekker;
        private bool mToerenregelingCirculatie;

        /// <summary>
        /// Brandstof defaults to Elektriciteit here, whereas both generator classes in this file
        /// default to Aardgas. OokVerwarmen starts false, while the five flags after it all start
        /// true.
        /// </summary>
        public EzieInvoerKoelen()
        {
            // SysteemType Geen paired with SysteemSubType ZonderVerdereSpecificaties is the
            // starting state. The two are set separately and nothing keeps them consistent when
            // one changes.
            mSysteemType = EzieKoelSysteemType.Geen;
            mSysteemSubType = EzieKoelSysteemSubType.ZonderVerdereSpecificaties;
            mBrandstof = EzieBrandstof.Elektriciteit;
            mOpwekkingsrendement = 0;
            mDistributierendement = 0;
            mAfgifterendement = 0;
            mNominaalVermogen = 0;
            mThermostaatinstelling = 0;
            mAantalUurInGebruik = 0;
            mPercentageOngekoeld = 0;
            mAantalAircos = 0;
            mGemiddeldVermogenAircos = 0;
            mGebruikAircos = 0;
            mThermostaatinstellingBuren = 0;
            mKoelmiddel = false;

            mPAuxGenE = 0;
            mPAuxGenSpec = 0;
            mPAuxGenSource = 0;

            mOokVerwarmen = false;
            mOpwekkingsrendementInclStandby = true;
            mOpwekkingsrendementInclVentilator = true;
            mGeslotenCircuit = true;
            mToerenregelingOpwekker = true;
            mToerenregelingCirculatie = true;
        }

        public EzieKoelSysteemType SysteemType
        {
            get { return mSysteemType; }
            set { mSysteemType = value; }
        }

        public EzieKoelSysteemSubType SysteemSubType
        {
            get { return mSysteemSubType; }
            set { mSysteemSubType = value; }
        }

        public EzieBrandstof Brandstof
        {
            get { return mBrandstof; }
            set { mBrandstof = value; }
        }

        public double Opwekkingsrendement
        {
            get { return mOpwekkingsrendement; }
            set { mOpwekkingsrendement = value; }
        }

        public double Distributierendement
        {
            get { return mDistributierendement; }
            set { mDistributierendement = value; }
        }

        public double Afgifterendement
        {
            get { return mAfgifterendement; }
            set { mAfgifterendement = value; }
        }

        public double NominaalVermogen
        {
            get { return mNominaalVermogen; }
            set { mNominaalVermogen = value; }
        }

        public double Thermostaatinstelling
        {
            get { return mThermostaatinstelling; }
            set { mThermostaatinstelling = value; }
        }

        public double AantalUurInGebruik
        {
            get { return mAantalUurInGebruik; }
            set { mAantalUurInGebruik = value; }
        }

        public double PercentageOngekoeld
        {
            get { return mPercentageOngekoeld; }
            set { mPercentageOngekoeld = value; }
        }

        public int AantalAircos
        {
            get { return mAantalAircos; }
            set { mAantalAircos = value; }
        }

        public double GemiddeldVermogenAircos
        {
            get { return mGemiddeldVermogenAircos; }
            set { mGemiddeldVermogenAircos = value; }
        }

        public double GebruikAircos
        {
            get { return mGebruikAircos; }
            set { mGebruikAircos = value; }
        }

        public double ThermostaatinstellingBuren
        {
            get { return mThermostaatinstellingBuren; }
            set { mThermostaatinstellingBuren = value; }
        }

        public bool Koelmiddel
        {
            get { return mKoelmiddel; }
            set { mKoelmiddel = value; }
        }

        public double PAuxGenE
        {
            get { return mPAuxGenE; }
            set { mPAuxGenE = value; }
        }

        public double PAuxGenSpec
        {
            get { return mPAuxGenSpec; }
            set { mPAuxGenSpec = value; }
        }

        public double PAuxGenSource
        {
            get { return mPAuxGenSource; }
            set { mPAuxGenSource = value; }
        }

        public bool OokVerwarmen
        {
            get { return mOokVerwarmen; }
            set { mOokVerwarmen = value; }
        }

        public bool OpwekkingsrendementInclStandby
        {
            get { return mOpwekkingsrendementInclStandby; }
            set { mOpwekkingsrendementInclStandby = value; }
        }
        public bool OpwekkingsrendementInclVentilator
        {
            get { return mOpwekkingsrendementInclVentilator; }
            set { mOpwekkingsrendementInclVentilator = value; }
        }
        public bool GeslotenCircuit
        {
            get { return mGeslotenCircuit; }
            set { mGeslotenCircuit = value; }
        }
        public bool ToerenregelingOpwekker
        {
            get { return mToerenregelingOpwekker; }
            set { mToerenregelingOpwekker = value; }
        }
        public bool ToerenregelingCirculatie
        {
            get { return mToerenregelingCirculatie; }
            set { mToerenregelingCirculatie = value; }
        }
    }

    /// <summary>
    /// Input for Tapwater: an owned list of generator entries, pipe lengths, diameter and
    /// insulation, rendement values, the DWTW values, an optional Zonnecollector, a set of flags,
    /// and the values FOn, L1, L2, R1 and R2.
    /// </summary>
    public class EzieInvoerTapwater
    {
        private List<EzieInvoerTapwaterOpwekker> mOpwekkers;
        private double mIsolatiedikteLeidingen;
        private double mDistributierendement;
        private double mLeidinglengteKeuken;
        private double mLeidingdiameterKeuken;
        private double mLeidinglengteBad;
        private double mAfgifterendementKeuken;
        private double mAfgifterendementBad;
        private double mVermogenCirculatiepomp;
        private double mRendementDWTW;
        private EzieDoucheWTWType mTypeDWTW;

        private EzieInvoerZonnecollector mZonnecollector;

        private bool mCollectief;
        private bool mDirect;
        private bool mAfleverset;
        private bool mVerliezenForfaitair;
        private double mInternPlusExternDistributierendement;

        /// <summary>
        /// These five values start at 0 and are stored as given. No relation among them, or with
        /// the pipe values above, is checked in this class.
        /// </summary>
        private double mFOn;
        private double mL1;
        private double mL2;
        private double mR1;
        private double mR2;

        private double mHulpenergieVerwarmingslint;

        public EzieInvoerTapwater()
        {
            mOpwekkers = new List<EzieInvoerTapwaterOpwekker>();
            mIsolatiedikteLeidingen = 0;
            mDistributierendement = 0;
            // Together with InternPlusExternDistributierendement, these three pipe values are the
            // only non-zero numeric defaults in the class. A consumer reads 9.0, 11 and 7 whenever
            // a caller supplies no pipe data of its own.
            mLeidinglengteKeuken = 9.0;
            mLeidingdiameterKeuken = 11;
            mLeidinglengteBad = 7;
            mAfgifterendementKeuken = 0;
            mAfgifterendementBad = 0;
            mVermogenCirculatiepomp = 0;
            mRendementDWTW = 0;
            mTypeDWTW = EzieDoucheWTWType.Inlaat;

            // Zonnecollector starts null, and assigning an object through the setter is the only
            // way to give one. Readers must check for null before use.
            mZonnecollector = null;

            mCollectief = false;
            mDirect = false;
            mAfleverset = false;
            // VerliezenForfaitair starts true and InternPlusExternDistributierendement starts at
            // 1, while Distributierendement starts at 0. The class stores the rendement values
            // side by side and does not derive one from another.
            mVerliezenForfaitair = true;
            mInternPlusExternDistributierendement = 1;

            mFOn = 0;
            mL1 = 0;
            mL2 = 0;
            mR1 = 0;
            mR2 = 0;

            mHulpenergieVerwarmingslint = 0;
            mOpwekkers = new List<EzieInvoerTapwaterOpwekker>();
        }

        /// <summary>
        /// Same by-reference behaviour as EzieInvoerVerwarmen.Opwekkers. The getter exposes the
        /// owned list, and the setter can replace it with another list or with null.
        /// </summary>
        public List<EzieInvoerTapwaterOpwekker> Opwekkers
        {
            get { return mOpwekkers; }
            set { mOpwekkers = value; }
        }

        public double IsolatiedikteLeidingen
        {
            get { return mIsolatiedikteLeidingen; }
            set { mIsolatiedikteLeidingen = value; }
        }
        public double Distributierendement
        {
            get { return mDistributierendement; }
            set { mDistributierendement = value; }
        }
        public double LeidinglengteKeuken
        {
            get { return mLeidinglengteKeuken; }
            set { mLeidinglengteKeuken = value; }
        }
        public double LeidingdiameterKeuken
        {
            get { return mLeidingdiameterKeuken; }
            set { mLeidingdiameterKeuken = value; }
        }
        public double LeidinglengteBad
        {
            get { return mLeidinglengteBad; }
            set { mLeidinglengteBad = value; }
        }
        public double AfgifterendementKeuken
        {
            get { return mAfgifterendementKeuken; }
            set { mAfgifterendementKeuken = value; }
        }
        public double AfgifterendementBad
        {
            get { return mAfgifterendementBad; }
            set { mAfgifterendementBad = value; }
        }
        public double VermogenCirculatiepomp
        {
            get { return mVermogenCirculatiepomp; }
            set { mVermogenCirculatiepomp = value; }
        }
        public double RendementDWTW
        {
            get { return mRendementDWTW; }
            set { mRendementDWTW = value; }
        }
        public EzieDoucheWTWType TypeDWTW
        {
            get { return mTypeDWTW; }
            set { mTypeDWTW = value; }
        }

        /// <summary>
        /// Assigning null here restores the constructed state without a Zonnecollector; the setter
        /// does not copy an assigned object.
        /// </summary>
        public EzieInvoerZonnecollector Zonnecollector
        {
            get { return mZonnecollector; }
            set { mZonnecollector = value; }
        }

        public bool Collectief
        {
            get { return mCollectief; }
            set { mCollectief = value; }
        }
        public bool Direct
        {
            get { return mDirect; }
            set { mDirect = value; }
        }
        public bool Afleverset
        {
            get { return mAfleverset; }
            set { mAfleverset = value; }
        }
        public bool VerliezenForfaitair
        {
            get { return mVerliezenForfaitair; }
            set { mVerliezenForfaitair = value; }
        }
        public double InternPlusExternDistributierendement
        {
            get { return mInternPlusExternDistributierendement; }
            set { mInternPlusExternDistributierendement = value; }
        }
        public double FOn
        {
            get { return mFOn; }
            set { mFOn = value; }
        }
        public double L1
        {
            get { return mL1; }
            set { mL1 = value; }
        }
        public double L2
        {
            get { return mL2; }
            set { mL2 = value; }
        }
        public double R1
        {
            get { return mR1; }
            set { mR1 = value; }
        }
        public double R2
        {
            get { return mR2; }
            set { mR2 = value; }
        }
        public double HulpenergieVerwarmingslint
        {
            get { return mHulpenergieVerwarmingslint; }
            set { mHulpenergieVerwarmingslint = value; }
        }
    }

    /// <summary>
    /// One entry of EzieInvoerTapwater.Opwekkers. A fresh entry is a CombiCW system on Aardgas with
    /// CWKlasse Aanrecht, Binnen true and Preferent false, and all three numeric values start at 0.
    /// </summary>
    public class EzieInvoerTapwaterOpwekker
    {
        private string mOmschrijving;
        private EzieTapwaterSysteemType mSysteemType;
        private EzieBrandstof mBrandstof;
        /// <summary>
        /// CWKlasse always holds a value, Aanrecht by default, whatever SysteemType is set to. A
        /// caller changing SysteemType must set CWKlasse itself if the default does not fit.
        /// </summary>
        private EzieTapwaterCWKlasse mCWKlasse;
        private double mOpwekkingsrendement;
        private double mElektrischOmzettingsgetal;
        private double mThermischOmzettingsgetal;

        private bool mBinnen;
        private bool mPreferent;

        /// <summary>
        /// Omschrijving starts as an empty string rather than null, matching the heating generator
        /// entry, so string operations on a fresh entry do not throw.
        /// </summary>
        public EzieInvoerTapwaterOpwekker()
        {
            mOmschrijving = string.Empty;
            mSysteemType = EzieTapwaterSysteemType.CombiCW;
            mBrandstof = EzieBrandstof.Aardgas;
            mCWKlasse = EzieTapwaterCWKlasse.Aanrecht;
            mOpwekkingsrendement = 0;
            mElektrischOmzettingsgetal = 0;
            mThermischOmzettingsgetal = 0;
            mBinnen = true;
            mPreferent = false;
        }

        public string Omschrijving
        {
            get { return mOmschrijving; }
            set { mOmschrijving = value; }
        }
        public EzieTapwaterSysteemType SysteemType
        {
            get { return mSysteemType; }
            set { mSysteemType = value; }
        }
        public EzieBrandstof Brandstof
        {
            get { return mBrandstof; }
            set { mBrandstof = value; }
        }
        public EzieTapwaterCWKlasse CWKlasse
        {
            get { return mCWKlasse; }
            set { mCWKlasse = value; }
        }
        public double Opwekkingsrendement
        {
            get { return mOpwekkingsrendement; }
            set { mOpwekkingsrendement = value; }
        }
        public double ElektrischOmzettingsgetal
        {
            get { return mElektrischOmzettingsgetal; }
            set { mElektrischOmzettingsgetal = value; }
        }
        public double ThermischOmzettingsgetal
        {
            get { return mThermischOmzettingsgetal; }
            set { mThermischOmzettingsgetal = value; }
        }
        public bool Binnen
        {
            get { return mBinnen; }
            set { mBinnen = value; }
        }
        public bool Preferent
        {
            get { return mPreferent; }
            set { mPreferent = value; }
        }
    }

    /// <summary>
    /// Describes one item by use per week, hours per use, four consumption values and
    /// PercentageInterneWarmte. It starts with an empty Omschrijving and all numbers at 0. No class
    /// in this file holds an instance or a list of it, so whoever creates one keeps it separately
    /// from EzieInvoerInstallaties.
    /// </summary>
    public class EzieInvoerKookApparaat
    {
        private string mOmschrijving;
        private double mGebruikKeerPerWeek;
        private double mGebruikUurPerKeer;
        private double mVerbruikAardgas;
        private double mVerbruikElektriciteit;
        private double mVerbruikKoudWater;
        private double mVerbruikWarmWater;
        /// <summary>
        /// No range is checked on PercentageInterneWarmte or on the consumption values. Negative or
        /// very large numbers are stored exactly as given.
        /// </summary>
        private double mPercentageInterneWarmte;

        public EzieInvoerKookApparaat()
        {
            mOmschrijving = string.Empty;
            mGebruikKeerPerWeek = 0;
            mGebruikUurPerKeer = 0;
            mVerbruikAardgas = 0;
            mVerbruikElektriciteit = 0;
            mVerbruikKoudWater = 0;
            mVerbruikWarmWater = 0;
            mPercentageInterneWarmte = 0;
        }

        public string Omschrijving
        {
            get { return mOmschrijving; }
            set { mOmschrijving = value; }
        }

        public double GebruikKeerPerWeek
        {
            get { return mGebruikKeerPerWeek; }
            set { mGebruikKeerPerWeek = value; }
        }
        public double GebruikUurPerKeer
        {
            get { return mGebruikUurPerKeer; }
            set { mGebruikUurPerKeer = value; }
        }
        public double VerbruikAardgas
        {
            get { return mVerbruikAardgas; }
            set { mVerbruikAardgas = value; }
        }
        public double VerbruikElektriciteit
        {
            get { return mVerbruikElektriciteit; }
            set { mVerbruikElektriciteit = value; }
        }
        public double VerbruikKoudWater
        {
            get { return mVerbruikKoudWater; }
            set { mVerbruikKoudWater = value; }
        }
        public double VerbruikWarmWater
        {
            get { return mVerbruikWarmWater; }
            set { mVerbruikWarmWater = value; }
        }
        public double PercentageInterneWarmte
        {
            get { return mPercentageInterneWarmte; }
            set { mPercentageInterneWarmte = value; }
        }
    }
}
