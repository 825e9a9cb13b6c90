/*
 * Computes Dutch energy performance figures for a building model: an energy index (EI) for
 * existing dwellings, an EP value, and the number of PV panels needed to reach a target EPC for
 * new dwellings. Callers set the model, climate file, station and version flags through
 * properties, then call BerekenEnergieIndex or BepaalAantalPVPanelen. Each of those resets the
 * shared remarks, result and certificate list, loads climate data, collects zone data and sums
 * usable and loss area over residential use functions. It then compares total energy use with an
 * allowance derived from those areas. Remarks are copied to the caller's out parameter, and a
 * report is filled only when one is passed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LorsaLin;
using DhGebouwModel;
using DhObject;
using CYMELIA.RegelgevingDienst;
using Regelgeving.CommonData;
using Regelgeving.EzieData;
using Regelgeving.ISSO51;
using Regelgeving.NEN1068;
using Regelgeving.NEN7120Data;
using Regelgeving.NEN8088;
using Regelgeving.Rapportage;
using Regelgeving.Ventilatie;

namespace Regelgeving.NEN7120
{
    /// <summary>
    /// Bepalingsmethode 7120
    /// 
    /// In dit artikel worden de rekenmethodes vastgelegd om het gebouw gebonden energiegebruik te kunnen
    /// vergelijken met het toelaatbare energiegebruik. De vergelijking van het gebouw gebonden energiegebruik is inclusief de
    /// eisen die in hoofdstuk 5 van het Bouwbesluit aan de gebouwschil worden gesteld. Bij eisen aan de gebouwschil van
    /// hoofdstuk 5 gaat het om eisen met betrekking tot de thermische weerstand van delen van de gebouwschil
    /// (doorgangseisen) of het Ag/Ae van woonfuncties..
    /// De bepalingsmethode 7120 berekent de prestatie-indicator EP aan de hand van de in 5.3.2 van de NEN 7120
    /// genoemde parameters. Voor nader rekenvoorschrift woningbouw bestaande bouw geldt: Een gerenoveerd
    /// functiegebied wordt op het moment van de aanvraag voor een omgevingsvergunning voor: 
    /// - de bouw van een bouwwerk dat naast die renovatie geheel nieuw wordt gerealiseerd of
    /// - een in betekenende mate wijzigen van een bouwwerk dat naast die renovatie wordt gewijzigd. 
    /// geacht een compleet nieuw woongebouw te zijn met gebruiksfunctie ‘woonfunctie’. Voor gerenoveerde
    /// woonfuncties wordt hiervoor de koppeleis bepaald aan de hand van grondslag NEN1068 met behulp van
    /// de in 5.4.2 van de NEN 7120C5 door het BEVI vastgestelde parameters.
    /// </summary>
    /// <remarks>In div, NEN7120_5_7</remarks>
    public partial class Berekening 
    {
        #region private
        /// <summary>
        /// Building model that every query reads; assigning it through Gebouwmodel also clears the
        /// cached building id.
        /// </summary>
        private DhGebouwModel.DhGebouwModel mGebouwmodel;
        /// <summary>
        /// Cached id of the single building instance in the model. Guid.Empty means it is not found
        /// yet or not unique, which makes GebouwId search again.
        /// </summary>
        private Guid mGebouwId;
        /// <summary>
        /// Remarks gathered during one calculation. Each public calculation replaces it with a
        /// fresh object and copies its items into the caller's out parameter near the end.
        /// </summary>
        private RegelgevingValidatie mOpmerkingen;
        /// <summary>
        /// Result of the latest calculation. It is replaced at the start of each public
        /// calculation, and again in the PV method before the rerun with the found panel count.
        /// </summary>
        private EPGResultaat mResultaat;
        /// <summary>
        /// Stays null unless a report is requested; at the end of a calculation it is handed to the
        /// report.
        /// </summary>
        private List<string> mCertificaten;
        private Dictionary<Guid, EPGRekenzone> mRekenzones;            // Alle rekenzones van het hele gebouw
        private Dictionary<Guid, EBuddyRekenzone> mEBuddyRekenzones;   // E-Buddy rekenzones
        private ISSO51Building mISSO51GebouwHoog;
        private ISSO51Building mISSO51GebouwLaag;
        private DhBasisGuidLijst mSystemen;
        /// <summary>
        /// True for the existing-building energy index and false for the PV panel count; each of
        /// those methods sets it first.
        /// </summary>
        private bool mBestaandeBouw;
        private int mVersie7120;
        private int mVersie8088;
        private bool mNEN1068_2012;
        /// <summary>
        /// Only BerekenEnergieIndex assigns this, so the PV method runs with whatever value the
        /// constructor or an earlier index calculation left.
        /// </summary>
        private bool mOppervlakteOmrekenen;
        private bool mUitgebreid;
        private bool mHeeftGemeenschappelijk;
        /// <summary>
        /// Total usable area of the residential use functions in the latest calculation, stored
        /// before the zones are calculated.
        /// </summary>
        private double mAgWoon;
        private double mAgUtiliteit;
        private bool mIsWoongebouw;
        private bool mEzie;
        private bool mEzieMix;
        private bool mEpgMix;
        private string mKlimaatBestand;
        private int mKlimaatStation;
        private EPGKlimaatgegevens mKlimaatData;
        private EzieInvoer mEzieInput;
        /// <summary>
        /// Replaced by an empty dictionary at the start of each public calculation, so no roof
        /// usage carries over between runs.
        /// </summary>
        private Dictionary<Guid, double> mGebruikteDakvlakken;
        /// <summary>
        /// Tolerance passed along every time the EI or EPC is rounded for a remark or for the
        /// stored result.
        /// </summary>
        private const double cTolerantie = 1e-7;
        private const string EPGNAAM = "NEN 7120:2011/C2:2012";
        private const string NEN7120C5NAAM = "NEN 7120:2011/C5:2014";
        private const string NEN8088C3NAAM = "NEN 8088-1:2011/C3:2014";
        private const string NEN1068NAAM = "NEN 1068:2001/A4:2005";
        private const string NEN1068C1NAAM = "NEN 1068:2012/C1:2014";
        private const string NADERVOORSCHRIFTNAAM = "Nader Voorschrift 2014-11";
        private const string BESTAANDEBOUWNAAM = "\nNader Voorschrift EP woningbouw bestaande bouw";
        private const string EPSCHILNAAM = "Gebouwschilindicator";
        private const string EPNAAM = "EP";
        private const string EPCNAAM = "EPC";
        private const string BBNAAM = "Bouwbesluit 2012";
        private const string TOTAALNAAM = "Totaal";
        private const string BENGNAAM = "BENG";

        private const string BENG1NAAM = "Indicator 1";
        private const string BENG2NAAM = "Indicator 2";
        private const string BENG3NAAM = "Indicator 3";
        /// <summary>
        /// Article number attached to every EI and EPC remark.
        /// </summary>
        private const string cArtikelNr = "5.2";
        private Guid cDOIdLBKVerwarming = new Guid("838187e7-9269-45ca-935d-bb3dd52dfd12");
        private Guid cDOIdLBKVerwarmingEnKoeling = new Guid("63d5bdf7-cdfd-4ee0-ad63-89db2446bfa8");
        private Guid cDOIdLBKKoeling = new Guid("c1eea23d-79b4-420e-8d69-3c2b6116bde0");
        /// <summary>
        /// Twelve Dutch month names, with January at index 0.
        /// </summary>
        private string[] cEPGMaand = { "januari", "februari", "maart", "april", "mei", "juni", "juli", "augustus", "september", "oktober", "november", "december" };

        #region relaties
        private const int cInstallatieJaar = 2012;
        private const string cRelatieOpwekkerPreferent = "opwekkingstoestel, preferent";
        private const string cRelatieOpwekkerNietPreferent = "additioneel toestel";
        private const string cRelatiePreferenteOpwekkerVerwarmen = "opwekkingstoestel preferent, verwarmen";
        private const string cRelatieNietPreferenteOpwekkerVerwarmen = "additioneel toestel, verwarmen";
        private const string cRelatiePreferenteOpwekkerTapwater = "opwekkingstoestel preferent, tapwater";
        private const string cRelatieNietPreferenteOpwekkerTapwater = "additioneel toestel, warmtapwater";
        private const string cRelatiePreferenteOpwekkerKoeling = "opwekkingstoestel preferent, koelen";
        private const string cRelatieAfgifte = "afgiftesysteem";
        private const string cRelatieAfgifteVerwarming = "afgiftesysteem verwarming";
        private const string cRelatieAfgifteTapwater = "afgiftesysteem warmtapwater";
        private const string cRelatieAfgifteKoeling = "afgiftesysteem koeling";
        private const string cRelatieDistributie = "distributiesysteem";
        private const string cRelatieDistributieVerwarming = "distributiesysteem verwarming";
        private const string cRelatieDistributieTapwater = "distributiesysteem warmtapwater";
        private const string cRelatieDistributieKoeling = "distributiesysteem koeling";
        private const string cRelatieDistributieVentilatie = "distributiesysteem ventilatie";
        private const string cRelatieDoucheWTW = "douche WTW";
        private const string cRelatieZonneEnergieSysteem = "zonne-energiesysteem";
        private const string cRelatieZonnecollector = "zonnecollector";
        private const string cRelatieCollectorCircuit = "collectorcircuit";
        private const string cRelatieOpslagvat = "opslagvat";
        private const string cRelatieToebehoren = "toebehoren";
        private const string cRelatieCirculatiepomp = "circulatiepomp";
        private const string cRelatieVentilatieNatToe = "natuurlijke luchttoevoer";
        private const string cRelatieVentilatieNatAf = "natuurlijke luchtafvoer";
        private const string cRelatieVentilatieMechToeCent = "mechanische luchttoevoer";
        private const string cRelatieVentilatieMechAfCent = "mechanische luchtafvoer";
        private const string cRelatieVentilatieMechToeDec = "decentrale mechanische luchttoevoer";
        private const string cRelatieVentilatieMechAfDec = "decentrale mechanische luchtafvoer";
        private const string cRelatieWTWDecentraal = "WTW decentraal";
        private const string cRelatieWTWCentraal = "WTW centraal";
        private const string cRelatieWTW = "WTW";
        private const string cRelatieVentilatoren = "ventilatoren";
        private const string cRelatieLeiding = "leiding";
        private const string cRelatieIsolatie = "isolatie";
        private const string cRelatieBuis = "buis";
        private const string cRelatieNaverwarmer = "naverwarmer";
        private const string cRelatiePanelen = "panelen";
        private const string cRelatiePaneel = "paneel";
        private const string cRelatieLuchtbevochtiging = "luchtbevochtiging";
        #endregion

        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        public Berekening()
        {
            // Only the remarks, result, zone dictionary, system list, climate data holder and
            // used-roof dictionary get objects here. Certificates, E-Buddy zones, both ISSO51
            // buildings and the Ezie input start as null.
            mGebouwmodel = null;
            mGebouwId = Guid.Empty;
            mUitgebreid = false;
            mOpmerkingen = new RegelgevingValidatie();
            mResultaat = new EPGResultaat();
            mCertificaten = null;
            mRekenzones = new Dictionary<Guid, EPGRekenzone>();
            mEBuddyRekenzones = null;
            mISSO51GebouwHoog = null;
            mISSO51GebouwLaag = null;
            mSystemen = new DhBasisGuidLijst();
            mAgWoon = 0;
            mAgUtiliteit = 0;
            mIsWoongebouw = false;
            mEzie = false;
            mEzieMix = false;
            mEpgMix = false;
            mEzieInput = null;
            mKlimaatBestand = string.Empty;
            mKlimaatStation = 0;
            mKlimaatData = new EPGKlimaatgegevens();
            mGebruikteDakvlakken = new Dictionary<Guid, double>();
            mNEN1068_2012 = false;
            mVersie8088 = 0;
            mVersie7120 = 0;
            mBestaandeBouw = false;
            mOppervlakteOmrekenen = false;
        }

        /// <summary>
        /// De berekeningsvoorwaarden worden met deze functie aan de berekeningsmodule meegegeven.
        /// </summary>
        public DhGebouwModel.DhGebouwModel Gebouwmodel
        {
            get { return mGebouwmodel; }
            set
            {
                // Clearing the cached id makes the next GebouwId read look up the building in the
                // newly assigned model.
                mGebouwmodel = value;
                mGebouwId = Guid.Empty;
            }
        }

        /// <summary>
        /// Het Id van het gebouwmodel kan met deze property worden ingesteld.
        /// </summary>
        public Guid GebouwId
        {
            get
            {
                // The lookup runs lazily, only while no id is cached and a model is set. An id
                // assigned through the setter is returned unchanged.
                if (mGebouwId == Guid.Empty && mGebouwmodel != null)
                {
                    DhBasisGuidLijst toezoeken = new DhBasisGuidLijst();
                    toezoeken.Add(DeelObjectIds.GebouwType);
                    DhBasisGuidLijst lijst = Gebouwmodel.GeefAlleInstanties(toezoeken);
                    // Only a unique building instance is cached. With zero or several matches the
                    // id stays Guid.Empty, and the search repeats on every read.
                    if (lijst.Count == 1)
                    {
                        mGebouwId = lijst[0];
                    }
                }
                return mGebouwId;
            }
            set { mGebouwId = value; }
        }

        /// <summary>
        /// Deze property moet worden gebruikt om ezie-berekeningen te kunnen uitvoeren
        /// </summary>
        public EzieInvoer EzieInput
        {
            get { return mEzieInput; }
            set { mEzieInput = value; }
        }

        /// <summary>
        /// de property KlimaatBestand bevat de naam van het meteorologische bestand
        /// NEN5060ref2008.met
        /// NEN5060_Z2.met
        /// </summary>
        /// <remarks>In div, Viewer</remarks>
        public string KlimaatBestand
        {
            // Read only when a calculation starts, where it is copied into the climate data holder
            // just before loading; a change made afterwards takes effect on the next call.
            get { return mKlimaatBestand; }
            set { mKlimaatBestand = value; }
        }

        /// <summary>
        /// De property KlimaatStation geeft het nummer van het meteorologische station aan.
        /// </summary>
        /// <remarks>In div, Viewer</remarks>
        public int KlimaatStation
        {
            get { return mKlimaatStation; }
            set { mKlimaatStation = value; }
        }

        /// <summary>
        /// Geeft aan dat bepaling 7120 volgens 1068:2012 moet worden uitgevoerd.
        /// </summary>
        public bool NEN1068_2012
        {
            // When false, every calculation adds a warning that NEN1068:2001 is used.
            get { return mNEN1068_2012; }
            set { mNEN1068_2012 = value; }
        }

        /// <summary>
        /// De property Versie7120 geeft aan welke versie van de 7120 wordt toegepast.
        /// 2014 C5
        /// 2015
        /// </summary>
        public int Versie7120
        {
            // In the PV method a value above zero adds the 2015 warning, and the value is passed
            // to BepaalCEpc and BepaalEpcEis. In the index method, zero or less together with
            // NEN1068_2012 adds the 1 April 2014 warning.
            get { return mVersie7120; }
            set { mVersie7120 = value; }
        }

        /// <summary>
        /// De property Versie8088 geeft aan welke versie van de 8088 wordt toegepast.
        /// 2014 C3
        /// 2015
        /// </summary>
        public int Versie8088
        {
            get { return mVersie8088; }
            set { mVersie8088 = value; }
        }

        /// <summary>
        /// Deze property stelt je in staat om toegang te krijgen tot de berekeningsresultaten.
        /// </summary>
        public EPGResultaat Resultaten
        {
            // Returns the current result object. Since each calculation assigns a new one, a
            // reference kept from an earlier call still shows the old values.
            get { return mResultaat; }
        }

        /// <summary>
        /// Deze functie geeft alle rekenzones terug
        /// </summary>
        public Dictionary<Guid, EPGRekenzone> Rekenzones
        {
            // Returns the live dictionary created in the constructor, not a copy, so callers see
            // later changes to it.
            get { return mRekenzones; }
        }
        #region BerekenEP
        /// <summary>
        /// Deze methode geeft de energieprestatie terug EP
        /// </summary>
        /// <param name="Rapport">Verwijst naar het RegelgevingsRapport-object.
        ///                         Hier wordt informatie in weggeschreven. 
        ///                         Indien deze parameter een lege waarde bevat wordt geen rekenverslag opgebouwd.</param>
        /// <param name="Opmerkingen">Het RegelgevingValidatie-object.
        ///                         Hier kunnen eventuele opmerkingen worden meegegeven wanneer het rekenen mogelijk is.</param>
        /// <returns>De energieprestatie EP.</returns>
        private double BerekenEP(RegelgevingRapport Rapport, out RegelgevingValidatie Opmerkingen)
        {
            // Unlike the public methods, this one records formula steps in a new trace, which
            // stays local to the method.
            Opmerkingen = new RegelgevingValidatie();
            RegelgevingTrace trace = new RegelgevingTrace();

            double EP = 0;
            // Uses the same arguments as the energy index: first flag true and panel count
            // argument 1.
            double E_P_del = BepaalTotaalEnergiegebruik(true, trace, 1);
            double totaalAg = Bereken_Ag_tot();
            // EP relates the total primary energy use to the total usable area from
            // Bereken_Ag_tot.
            EP = Formules.EP(E_P_del, totaalAg, trace);

            // Remarks already in mOpmerkingen are copied first, so the EP line, rounded up to a
            // whole number, comes after them.
            Opmerkingen.Items.AddRange(mOpmerkingen.Items);
            Opmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Informatie, "EP = " + EP.AfrondenNaarBoven(0), GeefEpgNaam(true), EPNAAM, null));
            return EP;
        }


        #endregion

        #region BerekenEnergieIndex

        /// <summary>
        /// Deze methode geeft de energieindex terug E-index
        /// </summary>
        /// <param name="Uitgebreid">De parameter geeft aan of er  berekend moet worden volgens het
        ///                         vereenvoudiging particuliere woningbouw document.</param>
        /// <param name="OppervlaktesOmrekenen">De parameter geeft aan of de oppervlakten moeten worden omgerekend naar denormaliseerde oppervlaktes.</param>
        /// <param name="InclusiefLabel">De parameter geeft aan of het energielabel moet worden bepaald.</param>
        /// <param name="Rapport">Verwijst naar het RegelgevingsRapport-object.
        ///                         Hier wordt informatie in weggeschreven. 
        ///                         Indien deze parameter een lege waarde bevat wordt geen rekenverslag opgebouwd.</param>
        /// <param name="Opmerkingen">Het RegelgevingValidatie-object.
        ///                         Hier kunnen eventuele opmerkingen worden meegegeven wanneer het rekenen mogelijk is.</param>
        /// <returns>indien de berekening niet lukt, wordt er 99 terug gegeven als uitkomst.</returns>
        public double BerekenEnergieIndex(bool Uitgebreid, bool OppervlaktesOmrekenen, bool InclusiefLabel, RegelgevingRapport Rapport, out RegelgevingValidatie Opmerkingen)
        {
            // Order matters here: state is reset and climate data loaded before zones are
            // collected, zones are collected before areas are summed, and the zones are calculated
            // before the energy use and allowance are determined.
            Opmerkingen = new RegelgevingValidatie();
            // With the trace left null, no formula steps are recorded in this method, and the
            // step-by-step report section at the end does not run.
            RegelgevingTrace trace = null;

            double E_I_us = 0;
            // Marks this run as the existing-building variant; the PV method sets it back to
            // false.
            mBestaandeBouw = true;
            mUitgebreid = Uitgebreid;
            mOppervlakteOmrekenen = OppervlaktesOmrekenen;

            #region Zet de interne lijst met opmerkingen schoon zodat er geen rommel achter blijft.
            // Fresh remarks, result and certificate list, so nothing from a previous calculation
            // on this object shows up in this one.
            mOpmerkingen = new RegelgevingValidatie();
            mResultaat = new EPGResultaat();
            mCertificaten = null;
            if (Rapport != null)
                mCertificaten = new List<string>();
            #endregion

            // Determined again for each run because the building model may have changed; the
            // used-roof dictionary also starts empty.
            mHeeftGemeenschappelijk = HeeftGemeenschappelijkeFunctie();
            mGebruikteDakvlakken = new Dictionary<Guid, double>();


            #region Klimaatgegevens inlezen

            // File name and station are copied in just before loading, so the property values at
            // call time are the ones used.
            mKlimaatData.Bestandsnaam = mKlimaatBestand;
            mKlimaatData.Stationnummer = mKlimaatStation;
            mKlimaatData.Inlezen();

            #endregion

            #region Validatie toevoegingen

            // At most one warning is added: the NEN1068:2001 warning takes precedence over the 1
            // April 2014 warning.
            if (!mNEN1068_2012)
            {
                mOpmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Waarschuwing,
                                                                     "LET OP: Er wordt gerekend volgens NEN1068:2001!", GeefEpgNaam(true),EPCNAAM, null, " ", " "));
            }
            else if (mVersie7120 <= 0)
            {
                mOpmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Waarschuwing,
                                                                     "Er wordt gerekend volgens de eisen van 1 april 2014", GeefEpgNaam(true),EPCNAAM, null, " ", " "));
            }

            #endregion

            // If zone data cannot be collected, the calculation stops. The remarks gathered so far
            // are returned together with the value 99.
            if (!VerzamelGegevensRekenzones(trace))
            {
                Opmerkingen.Items.AddRange(mOpmerkingen.Items);
                return 99;
            }

            #region Verzamel de relevante gegevens uit het XML bestand
            // Starting points are collected only when a report is wanted. The out value is
            // discarded, and the count argument 1 matches the one used for the energy total below.
            if (Rapport != null)
            {
                RegelgevingEpgUitgangspunten Uitgangspunten;
                VerzamelUitgangspunten(out Uitgangspunten, 1);
            }
            #endregion

            #region Bereken de berekeningsparameters Ag en Als

            // Parallel lists holding one usable area and one weight per residential use function,
            // in the same order, both fed to Formules.C_EI.
            List<double> gatewaardes = new List<double>();
            List<double> gewichten = new List<double>();

            double totaleAgWaarde = 0;
            double totaleAlsWaarde = 0;

            List<GebruiksfunctieEnum> _gebruikteFuncties = GeefGebruikteFuncties();

            if (_gebruikteFuncties.Count > 0)
            {
                #region Bepaal de totale Ag en Als waarde

                // Overig and Onbekend are skipped. Of the rest, only residential functions count,
                // and only for those are the areas determined.
                foreach (GebruiksfunctieEnum functie in _gebruikteFuncties)
                {
                    if (functie != GebruiksfunctieEnum.Overig && functie != GebruiksfunctieEnum.Onbekend)
                    {
                        if (HoortBijWoningbouw(functie))
                        {
                            double _Ag = 0;
                            double _Als = 0;
                            BepaalOppervlaktes(functie, out _Ag, out _Als);

                            totaleAgWaarde += _Ag;
                            gatewaardes.Add(_Ag);
                            // Every residential function gets the same weight of 0.84.
                            gewichten.Add(0.84);

                            totaleAlsWaarde += _Als;
                        }
                    }
                }
                // The summed areas are stored before any allowance is computed, so they remain in
                // the result even when the allowance branch later fails.
                mResultaat.Gebruiksoppervlakte = totaleAgWaarde;
                mResultaat.Verliesoppervlakte = totaleAlsWaarde;
                #endregion

                double C_EI_use = Formules.C_EI(gatewaardes, gewichten, trace);

                #region Bereken Ag en Als waarden per functie

                // Stored before the zones are calculated, so later steps in this run see this
                // run's residential area.
                mAgWoon = totaleAgWaarde;

                BerekenRekenzones(trace);

                #endregion

                // Bereken het EI (Energie index)

                int _woonEenheden = BepaalAantalWoningbouwEenheden();
                // Default allowance values are 248 and 5844. Dwellings averaging under 74 m² use
                // 185 and 10501 instead. Example: 140 m² over 2 units averages 70 m², below 74, so
                // 185 and 10501 apply. With 0 units the check is skipped, which avoids dividing by
                // zero, and the defaults stay.
                double _E_P_adm_bb_a = 248;
                double _fb = 5844;
                if (_woonEenheden > 0)
                {
                    if (totaleAgWaarde / _woonEenheden < 74) // Nader rekenvoorschrift EP woningbouw bestaande bouw Onder de 74 m²
                    {
                        _E_P_adm_bb_a = 185;
                        _fb = 10501;
                    }
                }

                // The allowance combines the chosen pair with the total usable area, the constant
                // 87, the total loss area and the number of dwelling units.
                double E_P_adm_tot_bb = Formules.E_P_adm_tot_bb(_E_P_adm_bb_a, totaleAgWaarde, 87, totaleAlsWaarde, _fb, _woonEenheden, trace);
                double E_P_del = BepaalTotaalEnergiegebruik(true, trace, 1);
                // The CO₂ total is only reported below, in the branch with a positive allowance.
                double totaleCO2 = BepaalTotaleCO2emissie();
                mResultaat.Toelaatbar = E_P_adm_tot_bb;
                mResultaat.Totaal = E_P_del;

                if (E_P_adm_tot_bb > 0) // Er wordt extra zeker van gestaan dat een deling door 0 niet kan plaats vinden.
                {
                    // Remarks are added in the order the caller receives them: total use,
                    // allowance, the EI lines, the optional label, CO₂, usable area and loss area.
                    mOpmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Informatie,
                                                                        "Karakteristiek energiegebruik, E;P;tot",
                                                                         GeefEpgNaam(true), EPNAAM, null, " ", 
                                                                        E_P_del.ToString(0), TOTAALNAAM));

                    mOpmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Informatie,
                                                                        "Toelaatbaar energiegebruik, E;P;adm;tot;bb", 
                                                                        GeefEpgNaam(true),EPNAAM, null, " ", 
                                                                        E_P_adm_tot_bb.ToString(0), TOTAALNAAM));

                    // EI relates the total use to the allowance, corrected by the weighted factor
                    // C_EI_use computed from the area split.
                    E_I_us = Formules.EI_usi(E_P_del, E_P_adm_tot_bb, C_EI_use, trace);

                    // The function label comes from the first entry of the used-function list,
                    // even when several functions contribute to the areas.
                    string EPCfunctie = _gebruikteFuncties[0].ToStringNL();
                    // EI is reported twice, rounded with the tolerance to three decimals and to
                    // two decimals. The stored EPC and the return value both use the two-decimal
                    // value.
                    mOpmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Informatie,
                                                                        "EI", GeefEpgNaam(true), EPCNAAM, null, " ",
                                                                        E_I_us.AfrondenNaarBovenMetTolerantie(3, cTolerantie).ToString(3), EPCfunctie, cArtikelNr));
                    
                    mOpmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Informatie,
                                                                        "EI", GeefEpgNaam(true), EPCNAAM, null, " ",
                                                                        E_I_us.AfrondenNaarBovenMetTolerantie(2, cTolerantie).ToString(2), EPCfunctie, cArtikelNr));

                    mResultaat.EPC = E_I_us.AfrondenNaarBovenMetTolerantie(2, cTolerantie);
                    mResultaat.EPCfunctie = EPCfunctie;

                    #region Definitief Energielabel
                    // The label is only determined when requested and when the Energielabel folder
                    // under the data path exists. Otherwise no label remark is added and the
                    // result gets no label.
                    if (InclusiefLabel)
                    {
                        string igLabelPad = Path.Combine(DhConfiguratie.GeefDataPad(DhConfiguratie.NivoType.BD_DATA), "Energielabel");
                        if (Directory.Exists(igLabelPad))
                        {
                            // A static switch is set before the label object is created, so the
                            // setting also holds for later uses of DefinitiefEnergielabel in the
                            // same process.
                            DefinitiefEnergielabel.ReadOnlyGebouwmodellen = false;
                            DefinitiefEnergielabel deLabel = new DefinitiefEnergielabel();
                            // The label is determined from the whole model, with Guid.Empty as the
                            // second argument. The label text and its CSJ code are both copied
                            // into the result.
                            string designlabel = deLabel.BepaalDefinitiefEnergieLabel(mGebouwmodel, Guid.Empty, igLabelPad);
                            mResultaat.DefinitiefEnergielabel = designlabel;
                            mResultaat.CSJ_Codering = deLabel.CSJ_Codering;
                            mOpmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Informatie,
                                                                                "Definitief Energielabel", GeefEpgNaam(true), EPCNAAM, null, " ", designlabel, EPCfunctie));
                        }
                    }
                    #endregion

                    mOpmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Informatie,
                                                                        "CO₂-emissie, m;CO2",
                                                                        GeefEpgNaam(true),EPNAAM, null, " ",
                                                                        totaleCO2.ToString(0), TOTAALNAAM));

                    mOpmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Informatie,
                                                                        "Gebruiksoppervlakte, Ag",
                                                                        GeefEpgNaam(true),EPNAAM, null, " ", 
                                                                        totaleAgWaarde.ToStringOpp(), TOTAALNAAM));

                    mOpmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Informatie,
                                                                        "Verliesoppervlakte, Als",
                                                                         GeefEpgNaam(true),EPNAAM, null, " ", 
                                                                         totaleAlsWaarde.ToStringOpp(), TOTAALNAAM));
                }
                else
                {
                    // A zero or negative allowance leaves EI unassigned in this run and only
                    // reports an error.
                    mOpmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Fout,
                                                                        "Het toelaatbare karakteristieke energiegebruik kan niet bepaald worden",
                                                                         GeefEpgNaam(true),EPNAAM, null, " ", " ", TOTAALNAAM));
                }
            }
            else
            {
                mOpmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Fout,
                                                                    "Er zijn geen gebruiksfuncties aangegeven",
                                                                    GeefEpgNaam(true),EPNAAM, null, " ", " "));
            }


            #endregion

            // Remarks are copied to the caller before the report is built, so anything the report
            // step adds to mOpmerkingen does not reach the out parameter.
            Opmerkingen.Items.AddRange(mOpmerkingen.Items);
            if (Rapport != null)
            {
                MaakRapportEPG(Rapport);
                Rapport.VoegCertificatenToe(mCertificaten);
            }

            #region Stap voor stap berekening?
            // When a trace and a report are both present, each recorded formula step becomes one
            // table row with description, input and result, followed by an end marker.
            if (trace != null)
            {
                if (Rapport != null)
                {
                    Rapport.NieuwHoofdstuk("EPG berekening stap voor stap");
                    Rapport.LegeRegel();
                    List<string> tabelKoppen = new List<string>();
                    tabelKoppen.Add("Omschrijving");
                    tabelKoppen.Add("Formule");
                    tabelKoppen.Add("Uitkomst");
                    Rapport.NieuweTabel("EPG formuleresultaten", tabelKoppen);
                    for (int index = 0; index < trace.Items.Count; index++)
                    {
                        List<string> tabelRij = new List<string>();
                        tabelRij.Add(trace.Items[index].Omschrijving);
                        tabelRij.Add(trace.Items[index].Invoer);
                        tabelRij.Add(trace.Items[index].Uitvoer);
                        Rapport.NieuweTabelRij(tabelRij);
                    }
                    Rapport.SluitTabel();
                    Rapport.LegeRegel();
                    Rapport.TekstRegel("== einde ==");
                }
            }
            #endregion
            // Returns the stored two-decimal EI. On the error branches above, this value was not
            // assigned in this run.
            return mResultaat.EPC;
        }
        
        #endregion

        #region BepaalAantalPVPanelen

        /// <summary>
        /// Deze methode geeft het aantal PV-panelen om aan een bepaalde EPC te komen
        /// </summary>
        /// <param name="Uitgebreid">De parameter geeft aan of er  berekend moet worden volgens het
        ///                         vereenvoudiging particuliere woningbouw document.</param>
        /// <param name="EPCEis">De gewenste EPC.</param>
        /// <param name="Rapport">Verwijst naar het RegelgevingsRapport-object.
        ///                         Hier wordt informatie in weggeschreven. 
        ///                         Indien deze parameter een lege waarde bevat wordt geen rekenverslag opgebouwd.</param>
        /// <param name="Opmerkingen">Het RegelgevingValidatie-object.
        ///                         Hier kunnen eventuele opmerkingen worden meegegeven wanneer het rekenen mogelijk is.</param>
        /// <returns>indien de berekening niet lukt, wordt er 0 terug gegeven als uitkomst.</returns>
        public int BepaalAantalPVPanelen(bool Uitgebreid, double EPCEis, RegelgevingRapport Rapport, out RegelgevingValidatie Opmerkingen)
        {
            // The count stays 0 when zone collection fails, when no panels are needed and when
            // per-panel production is not positive.
            int aantalPanelen = 0;
            // Marks this run as the new-building variant. Unlike the index method,
            // mOppervlakteOmrekenen is not assigned, so it keeps its earlier value.
            mBestaandeBouw = false;
            mUitgebreid = Uitgebreid;

            Opmerkingen = new RegelgevingValidatie();

            #region Zet de interne lijst met opmerkingen schoon zodat er geen rommel achter blijft.
            mOpmerkingen = new RegelgevingValidatie();
            mResultaat = new EPGResultaat();
            mCertificaten = null;
            if (Rapport != null)
                mCertificaten = new List<string>();
            #endregion

            RegelgevingTrace trace = null;

            mHeeftGemeenschappelijk = HeeftGemeenschappelijkeFunctie();
            mGebruikteDakvlakken = new Dictionary<Guid, double>();

            #region Klimaatgegevens inlezen

            mKlimaatData.Bestandsnaam = mKlimaatBestand;
            mKlimaatData.Stationnummer = mKlimaatStation;
            mKlimaatData.Inlezen();

            // The two warnings are independent here, so both can appear in one run.
            if (!mNEN1068_2012)
            {
                mOpmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Waarschuwing,
                                                                    "LET OP: Er wordt gerekend volgens NEN1068:2001!", GeefEpgNaam(true), EPCNAAM, null, " ", " "));
            }
            if (mVersie7120 > 0)
            {
                mOpmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Waarschuwing,
                                                                    "Er wordt gerekend volgens de eisen vanaf 1 januari 2015", GeefEpgNaam(true), EPCNAAM, null, " ", " "));
            }
            #endregion

            // On failure, the remarks so far are returned with zero panels.
            if (!VerzamelGegevensRekenzones(trace))
            {
                Opmerkingen.Items.AddRange(mOpmerkingen.Items);
                return 0;
            }

            #region Verzamel de relevante gegevens uit het XML bestand
            if (Rapport != null)
            {
                RegelgevingEpgUitgangspunten Uitgangspunten;
                VerzamelUitgangspunten(out Uitgangspunten, 1);
            }
            #endregion

            #region Bereken de berekeningsparameters Ag, Als
            // Parallel lists, one entry per residential function: usable area, correction factor,
            // the regulation's required EPC, and the requested EPC target repeated for each
            // function.
            List<double> gatewaardes = new List<double>();
            List<double> C = new List<double>();
            List<double> c_epc_req = new List<double>();
            List<double> c_g_epc_req = new List<double>();

            double totaleAgWaarde = 0;
            double totaleAlsWaarde = 0;
            double c_g_epc = 0;

            List<GebruiksfunctieEnum> _gebruikteFuncties = GeefGebruikteFuncties();

            if (_gebruikteFuncties.Count > 0)
            {
                #region Bepaal de totale Ag en Als waarde

                foreach (GebruiksfunctieEnum functie in _gebruikteFuncties)
                {
                    // Functions are compared by name. Areas are determined for every remaining
                    // function, but only residential ones are summed and added to the lists.
                    if (functie.ToString() != GebruiksfunctieEnum.Overig.ToString() && functie.ToString() != GebruiksfunctieEnum.Onbekend.ToString())
                    {
                        double _Ag = 0;
                        double _Als = 0;
                        BepaalOppervlaktes(functie, out _Ag, out _Als);
                        if (HoortBijWoningbouw(functie))
                        {
                            totaleAgWaarde += _Ag;
                            gatewaardes.Add(_Ag);
                            C.Add(BepaalCEpc(functie, mVersie7120));
                            c_epc_req.Add(BepaalEpcEis(functie, mVersie7120));
                            c_g_epc_req.Add(EPCEis);
                            totaleAlsWaarde += _Als;
                        }
                    }
                }
                mAgWoon = totaleAgWaarde;

                BerekenRekenzones(trace);

                #endregion

                // These allowance values differ from the existing-building ones: 310 and 9000 by
                // default, 160 and 19500 when dwellings average under 70 m². Example: 180 m² over
                // 3 units averages 60 m², so the lower pair applies.
                double _E_P_adm_bb_a = 310;

                // The same weighted combination is computed twice: once with the regulation's EPC
                // per function and once with the requested EPCEis. The two allowances below differ
                // only in this factor.
                c_g_epc = Formules.CEPC_EPCreq(gatewaardes, C, c_epc_req, trace);
                double c_g_epc_eis = Formules.CEPC_EPCreq(gatewaardes, C, c_g_epc_req, trace);

                int _woonEenheden = BepaalAantalWoningbouwEenheden();
                double _fb = 9000;
                // With zero units the average check is skipped, so the defaults stay and no
                // division by zero occurs.
                if (_woonEenheden > 0 && totaleAgWaarde / _woonEenheden < 70) // Onder de 70 m²
                {
                    _E_P_adm_bb_a = 160;
                    _fb = 19500;
                }
                // E_P_adm_tot_nb is the regulatory allowance that is reported and stored. The _eis
                // variant only serves to find the shortfall against the target.
                double E_P_adm_tot_nb = Formules.E_P_adm_tot_nb(_E_P_adm_bb_a, totaleAgWaarde, 85, totaleAlsWaarde, _fb, _woonEenheden, c_g_epc, trace);
                double E_P_adm_tot_nb_eis = Formules.E_P_adm_tot_nb(_E_P_adm_bb_a, totaleAgWaarde, 85, totaleAlsWaarde, _fb, _woonEenheden, c_g_epc_eis, trace);

                RegelgevingValidatie tempOpmerkingen = new RegelgevingValidatie();
                // Energy use of the current systems with count argument 1, before any panels are
                // added.
                double E_P_del = BepaalTotaalEnergiegebruik(false, trace, 1);

                // Controleer of EPC eis gehaald wordt. Verhoog eventueel het aantal PV panelen.
                double verhogen = E_P_del - E_P_adm_tot_nb_eis;

                // A positive shortfall means the target is not met. For example, a use of 5000
                // against a target allowance of 4200 leaves 800 to cover with panels.
                if (verhogen > 0)
                {
                    List<double> E_EPus_tl = new List<double>();
                    List<double> better = new List<double>();
                    // Primary energy factor for delivered electricity, applied to production that
                    // offsets the building's own use.
                    double f_P_tot_Proces = Tabel5_4.f_P_del(EnergiedragerEnum.Elektriciteit);

                    List<double> E_nEPus_pl = new List<double>();
                    List<double> znur = new List<double>();
                    BepaalSpecifiekElektriciteitsgebruik(out E_nEPus_pl, out znur);
                    // Production is determined with count argument 1, so the summed E_EPus_tl
                    // serves as the yield of one panel. The EP use figure is read back from the
                    // result right after.
                    BepaalProductieElektriciteit(mSystemen, E_EPus_tl, better, trace, 1);

                    double E_nEPus_el = Formules.E_nEPus_el(znur, E_nEPus_pl, trace);
                    double E_EPus_el_eis = mResultaat.Productie.E_EPus_el;

                    // The cap is the building's own electricity use, non-EP plus EP use, valued at
                    // the delivered factor. Production up to the cap counts at that factor.
                    double maxProductie = (E_nEPus_el + E_EPus_el_eis) * f_P_tot_Proces;
                    // Primary-energy value of one panel's production at the delivered factor.
                    double aantalProductie = E_EPus_tl.Sum() * f_P_tot_Proces;

                    if (aantalProductie > 0)
                    {
                        // Within the cap, the count is the shortfall divided by one panel's value,
                        // rounded up. Example: 800 / 300 = 2.67 gives 3 panels.
                        if (verhogen <= maxProductie)
                        {
                            aantalPanelen = Convert.ToInt32(Math.Ceiling(verhogen / aantalProductie));
                        }
                        else
                        {
                            // Above the cap, panels that fill the cap are counted first, and the
                            // rest of the shortfall is covered at the export factor. Example:
                            // shortfall 5000, cap 3000 and 300 per panel give 10 panels. If one
                            // panel exports 200, the remaining 2000 needs 10 more, 20 in total.
                            double aantalPanelenWelNodig = Convert.ToInt32(Math.Ceiling(maxProductie / aantalProductie)); // dit is het maximaal degene die toegevoed kunnen worden
                            double f_P_exp = Tabel5_4.f_P_exp(EnergiedragerEnum.Elektriciteit);
                            double aantalProductieReststroom = E_EPus_tl.Sum() * f_P_exp;
                            double aantalPanelenReststroom = Convert.ToInt32(Math.Ceiling((verhogen - maxProductie) / aantalProductieReststroom));
                            aantalPanelen = Convert.ToInt32(Math.Ceiling(aantalPanelenWelNodig + aantalPanelenReststroom));
                        }
                        tempOpmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Waarschuwing,
                            string.Format("Er zijn {0} PV-panelen nodig om een epc van {1} te halen", aantalPanelen, EPCEis), GeefEpgNaam(true),EPNAAM, null, " ", " ", TOTAALNAAM));
                    }
                    else
                    {
                        // Without positive per-panel production no count can be derived, so it
                        // stays 0 and an error is reported.
                        tempOpmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Fout,
                            "Onvoldoende gegevens bekend om aantal PV-panelen uit te rekenen", GeefEpgNaam(true),EPNAAM, null, " ", " ", TOTAALNAAM));
                    }

                    // The run is redone with the found count. Result and remarks are replaced, so
                    // earlier remarks such as the NEN1068 and 2015 warnings are dropped and only
                    // the panel remark is kept. Zones, starting points and energy use are then
                    // recalculated.
                    mResultaat = new EPGResultaat();
                    mOpmerkingen = new RegelgevingValidatie();
                    mOpmerkingen.Items.AddRange(tempOpmerkingen.Items);
                    VerzamelGegevensRekenzones(trace);
                    BerekenRekenzones(trace);
                    if (Rapport != null)
                    {
                        RegelgevingEpgUitgangspunten Uitgangspunten;
                        VerzamelUitgangspunten(out Uitgangspunten, aantalPanelen);
                    }
                    // Energy use is recalculated with the panel count, so the reported total
                    // includes the added panels. After the error branch the count passed is 0.
                    E_P_del = BepaalTotaalEnergiegebruik(true, trace, aantalPanelen);
                }
                else
                {
                    // No shortfall means the current systems already meet the target; the count
                    // stays 0 and no rerun happens.
                    mOpmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Waarschuwing,
                           "Geen PV-panelen nodig", GeefEpgNaam(true),EPNAAM, null, " ", " ", TOTAALNAAM));
                }

                // The stored allowance is the regulatory one, not the target-based one used to
                // size the panels.
                mResultaat.Toelaatbar = E_P_adm_tot_nb;
                mResultaat.Totaal = E_P_del;
                
                // Zero is accepted here, unlike in the index method. The branches below then
                // report a difference instead of a ratio, so no division by zero occurs.
                if (E_P_adm_tot_nb >= 0)
                {
                    mOpmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Informatie,
                                                                        "Karakteristiek energiegebruik, E;P;tot", GeefEpgNaam(true),EPNAAM, null, " ", 
                                                                        E_P_del.ToString(0), TOTAALNAAM));

                    mOpmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Informatie,
                                                                        "Toelaatbaar energiegebruik, E;P;adm;tot;nb", GeefEpgNaam(true), EPNAAM, null, " ", 
                                                                        E_P_adm_tot_nb.ToString(0), TOTAALNAAM));

                    mOpmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Informatie,
                                                                        "Gebruiksoppervlakte, Ag", GeefEpgNaam(true), EPNAAM, null, " ", 
                                                                        totaleAgWaarde.ToStringOpp(), TOTAALNAAM));

                    mOpmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Informatie,
                                                                        "Verliesoppervlakte, Als", GeefEpgNaam(true),EPNAAM, null, " ", 
                                                                        totaleAlsWaarde.ToStringOpp(), TOTAALNAAM));
                    // An EPC per function is only reported when there is exactly one use function
                    // and a positive allowance; otherwise only the overall ratio or difference is shown.
                    if (_gebruikteFuncties.Count == 1 && E_P_adm_tot_nb > 0)
                    {
                        // With a single function, the EPC is derived from the total use, the
                        // allowance and that function's required EPC. The required value is also
                        // shown as the reference in the remarks.
                        double EPCReq = BepaalEpcEis(_gebruikteFuncties[0], mVersie7120);
                        double EPCuSI = Formules.EPC_usi(E_P_del, E_P_adm_tot_nb, EPCReq, trace);
                        string EPCfunctie = _gebruikteFuncties[0].ToStringNL();

                        mOpmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Informatie,
                                                                            EPCNAAM, GeefEpgNaam(true),EPCNAAM, null, EPCReq.ToString(2), 
                                                                            EPCuSI.AfrondenNaarBovenMetTolerantie(3, cTolerantie).ToString(3), EPCfunctie, cArtikelNr));

                        mOpmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Informatie,
                                                                            EPCNAAM, GeefEpgNaam(true),EPCNAAM, null,
                                                                            EPCReq.ToString(2), 
                                                                            EPCuSI.AfrondenNaarBovenMetTolerantie(2, cTolerantie).ToString(2), EPCfunctie, cArtikelNr));
                        // Compliance is judged on the unrounded ratio of use to allowance. For
                        // example, 4300 / 4200 = 1.024 exceeds 1 and adds the error.
                        if (E_P_del / E_P_adm_tot_nb > 1)
                        {
                            mOpmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Fout,
                                                                                "De EPC voldoet niet aan de eis uit het Bouwbesluit", GeefEpgNaam(true),EPCNAAM, null, EPCReq.ToString(2), 
                                                                                EPCuSI.AfrondenNaarBovenMetTolerantie(2, cTolerantie).ToString(2), EPCfunctie, cArtikelNr));
                        }

                        mResultaat.EPC = EPCuSI.AfrondenNaarBovenMetTolerantie(2, cTolerantie);
                        mResultaat.EPCeis = EPCReq;
                        mResultaat.EPCfunctie = EPCfunctie;
                    }
                    else if (E_P_adm_tot_nb > 0)
                    {
                        // With several functions no single EPC applies, so the ratio of use to
                        // allowance is reported against a reference of 1, rounded to two decimals.
                        mOpmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Informatie,
                                                                            "E;P;tot / E;P;adm;tot;nb", GeefEpgNaam(true), EPNAAM, null, 1d, 
                                                                            (E_P_del / E_P_adm_tot_nb).AfrondenNaarBovenMetTolerantie(2, cTolerantie), TOTAALNAAM, cArtikelNr));
                    }
                    else
                    {
                        // With a zero allowance, the difference between use and allowance is
                        // reported against a reference of 0.
                        mOpmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Informatie,
                                                                            "E;P;tot - E;P;adm;tot;nb", GeefEpgNaam(true), EPNAAM, null, 0d, 
                                                                            (E_P_del - E_P_adm_tot_nb).AfrondenNaarBovenMetTolerantie(2, cTolerantie), TOTAALNAAM, cArtikelNr));
                    }
                }
                else
                {
                    // A negative allowance only produces an error; no EPC is stored.
                    mOpmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Fout,
                                                                        "Het toelaatbare karakteristieke energiegebruik kan niet bepaald worden",
                                                                         GeefEpgNaam(true),EPNAAM, null, " ", " ", TOTAALNAAM));
                }
            }
            else
            {
                mOpmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Fout,
                                                                    "Er zijn geen gebruiksfuncties aangegeven",
                                                                    GeefEpgNaam(true),EPNAAM, null, " ", " "));
            }

            #endregion

            // The certificate list handed to the report is the one created at the start of this
            // run.
            Opmerkingen.Items.AddRange(mOpmerkingen.Items);
            if (Rapport != null)
            {
                MaakRapportEPG(Rapport);
                Rapport.VoegCertificatenToe(mCertificaten);
            }

            #region Stap voor stap berekening?
            if (trace != null)
            {
                if (Rapport != null)
                {
                    Rapport.NieuwHoofdstuk("EPG berekening stap voor stap");
                    Rapport.LegeRegel();
                    List<string> tabelKoppen = new List<string>();
                    tabelKoppen.Add("Omschrijving");
                    tabelKoppen.Add("Formule");
                    tabelKoppen.Add("Uitkomst");
                    Rapport.NieuweTabel("EPG formuleresultaten", tabelKoppen);
                    for (int index = 0; index < trace.Items.Count; index++)
                    {
                        List<string> tabelRij = new List<string>();
                        tabelRij.Add(trace.Items[index].Omschrijving);
                        tabelRij.Add(trace.Items[index].Invoer);
                        tabelRij.Add(trace.Items[index].Uitvoer);
                        Rapport.NieuweTabelRij(tabelRij);
                    }
                    Rapport.SluitTabel();
                    Rapport.LegeRegel();
                    Rapport.TekstRegel("== einde ==");
                }
            }
            #endregion
            // Returns the count that was used in the rerun above, or 0 on every path that did not
            // derive a count.
            return aantalPanelen;
        }
        #endregion

    }
}
