using System;
using System.Linq;
using System.Collections.Generic;
using LorsaLin;
using DorviNo;
using DhGebouwModel;
using Regelgeving.Rapportage;

namespace Regelgeving.Spui
{
    /// <summary>
    /// Bevat de BK routine voor Spuiberekening voor ventilatie
    /// </summary>
    public class Berekening
    {
        #region private data

        /// <summary>
        /// Guid van het gebouw waarop de controle wordt uitgevoerd
        /// Als dit niet opgegeven is wordt het gebouw bepaald als dit gebouw
        /// het enige gebouw is in het gebouwmodel. Komen er meerdere gebouwen voor
        /// dan wordt de controle afgebroken.
        /// </summary>
        private Guid mGebouwId;

        /// <summary>
        /// We bewaren opmerkingen met betrekking tot aangetroffen problemen.
        /// </summary>
        private RegelgevingValidatie mOpmerkingen;

        /// <summary>
        /// Tijdelijke opslag voor de resultaten van de doorspuibaarheidsberekening
        /// </summary>
        private Resultaat mResultaat;

        /// <summary>
        /// Bij elk verblijfsgebied wordt wordt bijgehouden of het voldoet
        /// </summary>
        private Dictionary<Guid, bool> mGebiedVoldoet;

        /// <summary>
        /// Bij elke verblijfsruimte wordt de luchtsnelheid bijgehouden
        /// </summary>
        private Dictionary<Guid, double> mRuimteLuchtsnelheid;

        /// <summary>
        /// Artikel uit het Bouwbesluit waaraan de doorspuibaarheid is gerelateerd.
        /// </summary>
        private const string cArtikelNr = "3.41";

        /// <summary>
        /// Naam van deze berekening
        /// </summary>
        private const string cBerekeningNaam = "Doorspuibaarheid";

        /// <summary>
        /// Onderdeel van deze berekening
        /// </summary>
        private const string cOnderdeelAlgemeen = "Algemeen";

        /// <summary>
        /// Onderdeel van deze berekening
        /// </summary>
        private const string cOnderdeelGebied = "Verblijfsgebied";

        /// <summary>
        /// Onderdeel van deze berekening
        /// </summary>
        private const string cOnderdeelRuimte = "Verblijfsruimte";

        /// <summary>
        /// Onderdeel van deze berekening
        /// </summary>
        private const string cOnderdeelRuimteMetKook = "Verblijfsruimte met opstelplaats voor kooktoestel";

        /// <summary>
        /// Onderdeel van deze berekening
        /// </summary>
        private const string cOnderdeelBadruimte = "Badruimte";

        /// <summary>
        /// Onderdeel van deze berekening
        /// </summary>
        private const string cOnderdeelToiletruimte = "Toiletruimte";
        #endregion

        #region constructor / destructor
        /// <summary>
        /// Constructor
        /// </summary>
        public Berekening()
        {
            Gebouwmodel = null;
            mGebouwId = Guid.Empty;
            mOpmerkingen = new RegelgevingValidatie();
            mGebiedVoldoet = new Dictionary<Guid, bool>();
            mRuimteLuchtsnelheid = new Dictionary<Guid, double>();
        }
        #endregion

        #region public methods
        /// <summary>
        /// Het te controleren gebouwmodel
        /// </summary>
        public DhGebouwModel.DhGebouwModel Gebouwmodel { get; set; }

        /// <summary>
        /// Guid van het gebouw waarop de berekening wordt uitgevoerd.
        /// Als dit niet opgegeven is wordt het gebouw bepaald als dit gebouw
        /// het enige gebouw is in het gebouwmodel. Komen er meerdere gebouwen voor
        /// dan wordt de controle afgebroken.
        /// </summary>
        public Guid GebouwId
        {
            get
            {
                // The building is looked up only while no id is set and a model is present. A
                // single building found in the model is cached in mGebouwId. With zero or several
                // buildings the id stays Guid.Empty, and the lookup is repeated on the next get.
                if ((mGebouwId == Guid.Empty)
                    && (Gebouwmodel != null))
                {
                    DhBasisGuidLijst gebouwen = new DhBasisGuidLijst();
                    gebouwen.Add(DeelObjectIds.GebouwType);
                    DhBasisGuidLijst lijstGebouwen = Gebouwmodel.GeefAlleInstanties(gebouwen);
                    if (lijstGebouwen.Count == 1)
                    {
                        mGebouwId = lijstGebouwen[0];
                    }
                }
                return mGebouwId;
            }
            set
            {
                mGebouwId = value;
            }
        }


        /// <summary>
        /// Elk verblijfsgebied waarbinnen berekeningen zijn uitgevoerd houdt het resultaat
        /// van de controle vast: voldoet of voldoet niet
        /// </summary>
        public Dictionary<Guid, bool> GebiedVoldoet
        {
            get
            {
                return mGebiedVoldoet;
            }
            set
            {
                mGebiedVoldoet = value;
            }
        }


        /// <summary>
        /// Voor iedere verblijfsruimte met spuivoorzieningen wordt bijgehouden wat in dit gebouw
        /// de luchtsnelheid is 
        /// </summary>
        public Dictionary<Guid, double> RuimteLuchtsnelheid
        {
            get
            {
                return mRuimteLuchtsnelheid;
            }
            set
            {
                mRuimteLuchtsnelheid = value;
            }
        }

        /// <summary>
        /// Op basis van informatie uit het gebouwmodel wordt de doorspuibaarheid bepaald
        /// </summary>
        /// <param name="Rapport">Met de juiste koppelingen gevuld rapport-object. Wordt het op null gesteld dan blijft rapportage in deze berekening ongemoeid</param>
        /// <param name="Opmerkingen">Validatieobject met opmerkingen gedurende de validatie</param>
        /// <returns>true-> voldoet, false-> voldoet niet</returns>
        public bool VoldoetDoorspuibaarheid(RegelgevingRapport Rapport, out RegelgevingValidatie Opmerkingen)
        {
            // A model is required. The method throws before any result or finding is created.
            bool resultaat = true;
            if (Gebouwmodel == null) { throw new DhException("Er is nog geen gebouwmodel geopend"); }

            // initialiseer het resultaat
            mResultaat = new Resultaat();
            Opmerkingen = new RegelgevingValidatie();

            // doorspuibaarheidsberekening
            BerekenDoorspuibaarheid(Opmerkingen);

            // analyse: bepaal of er geheel wordt voldaan
            if (Opmerkingen.Fouten.Count > 0)
            {
                string bericht = "Het gebouw voldoet niet aan de Bouwbesluiteisen voor doorspuibaarheid";
                RegelgevingValidatieItem item = new RegelgevingValidatieItem(ValidatieResultaatEnum.HeeftFouten, bericht,
                    cBerekeningNaam, cOnderdeelAlgemeen, null);
                Opmerkingen.Items.Add(item);
                resultaat = false;
            }
            else
            {
                string bericht = "Het gebouw voldoet aan de Bouwbesluiteisen voor doorspuibaarheid";
                RegelgevingValidatieItem item = new RegelgevingValidatieItem(ValidatieResultaatEnum.VoldoetAanEisen, bericht,
                    cBerekeningNaam, cOnderdeelAlgemeen, null);
                Opmerkingen.Items.Add(item);
                resultaat = true;
            }


            // rapport
            if (Rapport != null)
            {
                MaakRapportDoorspuibaarheid(Rapport);
            }

            return resultaat;
        }
        #endregion

        #region private methods

        /// <summary>
        /// Van alle verblijfsruimten en verblijfsgebieden wordt bepaald of het doorspuibaarheidsvereiste wordt gehaald.
        /// </summary>
        /// <param name="Opmerkingen"></param>
        private void BerekenDoorspuibaarheid(RegelgevingValidatie Opmerkingen)
        {
            // haal alle gebruiksfuncties op
            DhBasisGuidLijst gebruiksfuncties = RegelgevingDataExtractor.GeefGebruiksfuncties(Gebouwmodel, GebouwId);
            foreach (Guid gebruiksfunctie in gebruiksfuncties)
            {
                GebruiksfunctieEnum functieEnum = RegelgevingDataExtractor.BepaalGebruiksfunctie(Gebouwmodel, gebruiksfunctie);
                if (IsSpuiFunctie(gebruiksfunctie))
                {
                    // Van elke gebruiksfunctie de bijbehorende luchtsnelheden bepalen
                    double luchtsnelheid = BepaalLuchtsnelheid(gebruiksfunctie, Opmerkingen);

                    // haal alle verblijfsgebieden op dit niveau binnen de desbetreffende gebruiksfunctie
                    DhBasisGuidLijst verblijfsgebieden = RegelgevingDataExtractor.GeefVerblijfsgebieden(Gebouwmodel, gebruiksfunctie);

                    // itereer per verblijfsgebied
                    foreach (Guid gebied in verblijfsgebieden)
                    {
                        // bepaal de eis per verblijfsgebied
                        double eis = BepaalVereisteCapaciteit(gebied, gebruiksfunctie, Opmerkingen);
                        // An area's capacity is the sum of the capacities of its rooms. The area
                        // is then tested against its own requirement of 6 x floor area,
                        // independently of the room results.
                        double verblijfsgebiedCapaciteit = 0.0;

                        // de verblijfsruimten van het verblijfsgebied
                        foreach (Guid ruimte in RegelgevingDataExtractor.GeefVerblijfsruimtes(Gebouwmodel, gebied))
                        {
                            // op de ruimte ligt de eis met betrekking tot de spuicapaciteit
                            double eisRuimte = BepaalVereisteCapaciteit(ruimte, gebruiksfunctie, Opmerkingen);

                            // bepaal de spuicapaciteit van deze ruimte
                            bool erIsEenRaam = false;
                            double capaciteit = BepaalSpuicapaciteit(ruimte, luchtsnelheid, out erIsEenRaam, Opmerkingen);
                            // The room's capacity is added to the area total before the room is
                            // judged, so a room that fails itself still counts towards its area.
                            verblijfsgebiedCapaciteit += capaciteit;

                            // bepaal omschrijving tbv meldingen
                            string naamRuimte = "";
                            double vloeroppervlakte = 0;
                            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, ruimte, "naam", out naamRuimte, null);
                            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, ruimte, "vloeroppervlakte", out vloeroppervlakte, null);

                            // registreer het resultaat
                            if (Opmerkingen != null)
                            {
                                string melding = "Minimaal vereiste spuicapaciteit van een verblijfsruimte";
                                RegelgevingValidatieItem item = new RegelgevingValidatieItem(ValidatieResultaatEnum.GeefInformatie, melding,
                                    cBerekeningNaam, naamRuimte, ruimte, eisRuimte.ToString(1), capaciteit.ToString(1),
                                    functieEnum.ToStringNL(), cArtikelNr);
                                Opmerkingen.Items.Add(item);
                                // Failure is strictly less than: a capacity equal to the
                                // requirement passes. The message gives the shortfall, for example
                                // a requirement of 36.0 with a capacity of 30.0 reports 6.0 dm3/s.
                                if (capaciteit < eisRuimte)
                                {
                                    melding = naamRuimte + " voldoet niet; er is nog minimaal " + (eisRuimte - capaciteit).ToString(1) + "dm3/s extra spuicapaciteit nodig";
                                    item = new RegelgevingValidatieItem(ValidatieResultaatEnum.HeeftFouten, melding,
                                        cBerekeningNaam, cOnderdeelRuimte, ruimte, eisRuimte.ToString(1), capaciteit.ToString(1),
                                        functieEnum.ToStringNL(), cArtikelNr);
                                    Opmerkingen.Items.Add(item);
                                }
                                // melden dat er geen raam aanwezig is
                                if (!erIsEenRaam)
                                {
                                    melding = "Er is geen raam aanwezig in " + naamRuimte;
                                    item = new RegelgevingValidatieItem(ValidatieResultaatEnum.HeeftFouten, melding,
                                        cBerekeningNaam, cOnderdeelRuimte, ruimte, "1", "0",
                                        functieEnum.ToStringNL(), cArtikelNr);
                                    Opmerkingen.Items.Add(item);
                                }
                            }

                            // bewaar informatie t.b.v. rapportage
                            RuimteInfo ruimteInfo = new RuimteInfo();
                            ruimteInfo.Functie = RegelgevingDataExtractor.GeefInstantieNaam(Gebouwmodel, gebruiksfunctie);
                            ruimteInfo.RuimteId = ruimte;
                            ruimteInfo.Naam = naamRuimte;
                            ruimteInfo.Oppervlakte = vloeroppervlakte;
                            ruimteInfo.Eis = eisRuimte;
                            ruimteInfo.Spuicapaciteit = capaciteit;
                            ruimteInfo.Luchtsnelheid = luchtsnelheid;
                            mResultaat.Ruimtes.Add(ruimteInfo);
                        }

                        // bepaal omschrijving tbv meldingen
                        string naamGebied = "";
                        double oppervlakte = 0;
                        RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, gebied, "naam", out naamGebied, null);
                        RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, gebied, "vloeroppervlakte", out oppervlakte, null);

                        // registreer het resultaat
                        if (Opmerkingen != null)
                        {
                            string melding = "Minimaal vereiste spuicapaciteit van een verblijfsgebied";
                            RegelgevingValidatieItem item = new RegelgevingValidatieItem(ValidatieResultaatEnum.GeefInformatie, melding,
                                cBerekeningNaam, naamGebied, gebied, eis.ToString(1), verblijfsgebiedCapaciteit.ToString(1),
                                functieEnum.ToStringNL(), cArtikelNr);
                            Opmerkingen.Items.Add(item);
                            if (verblijfsgebiedCapaciteit < eis)
                            {
                                melding = naamGebied + " voldoet niet; er is nog minimaal " + (eis - verblijfsgebiedCapaciteit).ToString(1) + "dm3/s extra spuicapaciteit nodig";
                                item = new RegelgevingValidatieItem(ValidatieResultaatEnum.HeeftFouten, melding,
                                    cBerekeningNaam, cOnderdeelGebied, gebied, eis.ToString(1), verblijfsgebiedCapaciteit.ToString(1),
                                    functieEnum.ToStringNL(), cArtikelNr);
                                Opmerkingen.Items.Add(item);
                            }
                        }

                        // bewaar informatie t.b.v. rapportage
                        GebiedInfo gebiedInfo = new GebiedInfo();
                        gebiedInfo.Functie = RegelgevingDataExtractor.GeefInstantieNaam(Gebouwmodel, gebruiksfunctie);
                        gebiedInfo.GebiedId = gebied;
                        gebiedInfo.Naam = naamGebied;
                        gebiedInfo.Oppervlakte = oppervlakte;
                        gebiedInfo.Eis = eis;
                        gebiedInfo.Spuicapaciteit = verblijfsgebiedCapaciteit;
                        gebiedInfo.Luchtsnelheid = luchtsnelheid;
                        mResultaat.Gebieden.Add(gebiedInfo);

                        // Stored by area id and overwritten on a repeat. The dictionary is not
                        // cleared between calls, so areas from earlier runs keep their last
                        // result.
                        BewaarGebiedResultaat(gebied, verblijfsgebiedCapaciteit >= eis);
                    }
                }
                else
                {
                    // Use functions outside IsSpuiFunctie only produce an information item. They
                    // never cause errors, so they cannot make the building fail.
                    string melding = "Er zijn geen bouwbesluiteisen voor doorspuibaarheid voor " + functieEnum.ToStringNL();
                    RegelgevingValidatieItem item = new RegelgevingValidatieItem(ValidatieResultaatEnum.GeefInformatie, melding,
                        cBerekeningNaam, functieEnum.ToStringNL(), gebruiksfunctie, "", "", functieEnum.ToStringNL(), cArtikelNr);
                    Opmerkingen.Items.Add(item);
                }
            }
        }

        /// <summary>
        /// Bepaal de luchtsnelheid binnen de opgegeven gebruiksfunctie
        /// </summary>
        /// <param name="FunctieId">De te onderzoeken gebruiksfunctie</param>
        /// <param name="Opmerkingen"></param>
        /// <returns></returns>
        private double BepaalLuchtsnelheid(Guid FunctieId, RegelgevingValidatie Opmerkingen)
        {
            double luchtsnelheid = 0.0;
            // The orientation reference is created once per use function and shared by all its
            // rooms through BepaalLuchtsnelheidRuimte.
            OrientatieEnum eersteOpening = (OrientatieEnum)(-1);
            // haal alle verblijfsgebieden behorende bij deze gebruiksfunctie op
            DhBasisGuidLijst gebieden = RegelgevingDataExtractor.GeefVerblijfsgebieden(Gebouwmodel, FunctieId);
            // The speed for a use function is the highest speed of any of its rooms, capped in
            // practice at 0.4 because the loops stop there. Rooms after the point where 0.4 is
            // reached are not visited, so no speed is stored for them in RuimteLuchtsnelheid. If
            // the function has no rooms or no openings, the result is 0.
            for (int iGebieden = 0; (luchtsnelheid < Constanten.Luchtsnelheid) && (iGebieden < gebieden.Count); iGebieden++)
            {
                // haal de verblijfsruimten binnen het verblijfsgebied op
                DhBasisGuidLijst ruimten = RegelgevingDataExtractor.GeefVerblijfsruimtes(Gebouwmodel, gebieden[iGebieden]);
                for (int iRuimten = 0; (luchtsnelheid < Constanten.Luchtsnelheid) && (iRuimten < ruimten.Count); iRuimten++)
                {
                    // bepaal de luchtsnelheid per ruimte
                    double ruimteLuchtsnelheid = BepaalLuchtsnelheidRuimte(ruimten[iRuimten],
                                                                           ref eersteOpening,
                                                                           Opmerkingen);
                    // De luchtsnelheid mag in het gehele gebouw niet boven 0,4 m/s uitkomen.
                    if (ruimteLuchtsnelheid > luchtsnelheid)
                    {
                        luchtsnelheid = ruimteLuchtsnelheid;
                    }
                }
            }
            return luchtsnelheid;
        }

        /// <summary>
        /// Bepaal de toegestane luchtsnelheid in de opgegeven verblijfsruimte
        /// </summary>
        /// <param name="RuimteId">De te onderzoeken verblijfsruimte</param>
        /// <param name="EersteOrientatie">Voor de hele gebruiksfunctie geldt dat de spuiopeningen aan de voorgevel
        /// of aan de achtergevel moeten liggen. Op de eerste oriëntatie die hier wordt aangemerkt wordt gecontroleerd
        /// </param>
        /// <param name="Opmerkingen"></param>
        /// <returns></returns>
        private double BepaalLuchtsnelheidRuimte(Guid RuimteId, ref OrientatieEnum EersteOrientatie, RegelgevingValidatie Opmerkingen)
        {
            double luchtsnelheid = 0.0;

            // controleer alle kierconstructies in deze ruimte die tevens spui voorzieningen bevatten
            DhBasisGuidLijst spuivoorzieningen = GeefSpuivoorzieningen(RuimteId, Opmerkingen);
            // The loop stops as soon as 0.4 m/s is reached, because no higher value is ever
            // assigned. The remaining openings in the room are then not examined for orientation.
            for (int iSpui = 0; (luchtsnelheid < Constanten.Luchtsnelheid) && (iSpui < spuivoorzieningen.Count); iSpui++)
            {
                // de minimale luchtsnelheid die opgaat hiervoor is 0,1 m/s
                if (luchtsnelheid < Constanten.LuchtsnelheidBeperkt)
                {
                    luchtsnelheid = Constanten.LuchtsnelheidBeperkt;
                }

                // controleer of de snelheid moet worden opgeschroefd naar 0,4 door bepaalde afwijkende oriëntaties
                OrientatieEnum spuiopeningOrientatie = BepaalOrientatieOpening(spuivoorzieningen[iSpui], Opmerkingen);
                // (OrientatieEnum)(-1) is used as "no orientation known yet". The first opening
                // with a known orientation fixes the reference. Because the value is passed by ref
                // from BepaalLuchtsnelheid, that reference holds for all rooms of the whole use
                // function, not per room. An opening with an unknown orientation leaves the
                // reference unset, so the next opening gets to fix it.
                if (EersteOrientatie == ((OrientatieEnum)(-1)))
                {
                    EersteOrientatie = spuiopeningOrientatie;
                }
                else
                {
                    // A differing orientation only matters when it is known. The eight cases below
                    // allow the same orientation or one of its two neighbours in the order N, NOO,
                    // O, ZOZ, Z, ZW, WNW, NW, wrapping from NW back to N. Any other combination
                    // sets the speed to 0.4. For example, reference N with an opening at NW stays
                    // at 0.1, while reference N with an opening at Z becomes 0.4.
                    if ((spuiopeningOrientatie != EersteOrientatie)
                        && (spuiopeningOrientatie != ((OrientatieEnum)(-1))))
                    {
                        // A reference orientation that matches none of the cases falls through
                        // without change, so the speed stays at the value it already had.
                        switch (EersteOrientatie)
                        {
                            case OrientatieEnum.N:
                                {
                                    switch (spuiopeningOrientatie)
                                    {
                                        case OrientatieEnum.NOO:
                                            break;
                                        case OrientatieEnum.NW:
                                            break;
                                        default:
                                            luchtsnelheid = Constanten.Luchtsnelheid;
                                            break;
                                    }
                                }
                                break;
                            case OrientatieEnum.NOO:
                                {
                                    switch (spuiopeningOrientatie)
                                    {
                                        case OrientatieEnum.N:
                                            break;
                                        case OrientatieEnum.O:
                                            break;
                                        default:
                                            luchtsnelheid = Constanten.Luchtsnelheid;
                                            break;
                                    }
                                }
                                break;
                            case OrientatieEnum.O:
                                {
                                    switch (spuiopeningOrientatie)
                                    {
                                        case OrientatieEnum.NOO:
                                            break;
                                        case OrientatieEnum.ZOZ:
                                            break;
                                        default:
                                            luchtsnelheid = Constanten.Luchtsnelheid;
                                            break;
                                    }
                                }
                                break;
                            case OrientatieEnum.ZOZ:
                                {
                                    switch (spuiopeningOrientatie)
                                    {
                                        case OrientatieEnum.O:
                                            break;
                                        case OrientatieEnum.Z:
                                            break;
                                        default:
                                            luchtsnelheid = Constanten.Luchtsnelheid;
                                            break;
                                    }
                                }
                                break;
                            case OrientatieEnum.Z:
                                {
                                    switch (spuiopeningOrientatie)
                                    {
                                        case OrientatieEnum.ZOZ:
                                            break;
                                        case OrientatieEnum.ZW:
                                            break;
                                        default:
                                            luchtsnelheid = Constanten.Luchtsnelheid;
                                            break;
                                    }
                                }
                                break;
                            case OrientatieEnum.ZW:
                                {
                                    switch (spuiopeningOrientatie)
                                    {
                                        case OrientatieEnum.Z:
                                            break;
                                        case OrientatieEnum.WNW:
                                            break;
                                        default:
                                            luchtsnelheid = Constanten.Luchtsnelheid;
                                            break;
                                    }
                                }
                                break;
                            case OrientatieEnum.WNW:
                                {
                                    switch (spuiopeningOrientatie)
                                    {
                                        case OrientatieEnum.ZW:
                                            break;
                                        case OrientatieEnum.NW:
                                            break;
                                        default:
                                            luchtsnelheid = Constanten.Luchtsnelheid;
                                            break;
                                    }
                                }
                                break;
                            case OrientatieEnum.NW:
                                {
                                    switch (spuiopeningOrientatie)
                                    {
                                        case OrientatieEnum.WNW:
                                            break;
                                        case OrientatieEnum.N:
                                            break;
                                        default:
                                            luchtsnelheid = Constanten.Luchtsnelheid;
                                            break;
                                    }
                                }
                                break;
                        }
                    }
                }
            }
            // The speed is stored per room on every call, overwriting any earlier value for the
            // same room in RuimteLuchtsnelheid.
            BewaarRuimteLuchtsnelheid(RuimteId, luchtsnelheid);
            return luchtsnelheid;
        }

        /// <summary>
        /// Haal van de opgegeven spuivoorziening de bijbehorende kozijn op.
        /// Tevens wordt gecontroleerd of er slechts 1 kozijn aan deze spuivoorziening
        /// hangt. Hangt er meer dan 1 kozijn aan dan wordt Guid.Empty geretourneerd
        /// </summary>
        /// <param name="SpuiId">Guid van de spuivoorziening</param>
        /// <returns>Guid van het kozijn waarin de spuivoorziening ligt, als niet uniek (dus 0, of 2 en meer) dan Guid.Empty</returns>
        private Guid GeefKozijnBijSpuivoorziening(Guid SpuiId)
        {
            // haal van de opening het kozijn op
            DhBasisGuidLijst kozijnen = Gebouwmodel.GeefOnderdeelBouwdelen(SpuiId);
            // The parent frame is searched via the default relation first, then via "raam", "deur"
            // and "vullingen", stopping at the first lookup that returns anything. The result
            // counts as a frame only if exactly one is found; zero or two or more give Guid.Empty.
            if (kozijnen.Count <= 0)
            {
                // controleer of dit een raam betreft
                kozijnen = Gebouwmodel.GeefOnderdeelBouwdelen(SpuiId, "raam");
            }
            if (kozijnen.Count <= 0)
            {
                 // controleer of dit een deur betreft
                kozijnen = Gebouwmodel.GeefOnderdeelBouwdelen(SpuiId, "deur");
            }
            if (kozijnen.Count <= 0)
            {
                // controleer of dit een vulling betreft
                kozijnen = Gebouwmodel.GeefOnderdeelBouwdelen(SpuiId, "vullingen");
            }
            if (kozijnen.Count == 1)
            {
                // Yes! We hebben een uniek kozijn gevonden bij deze spuiopening...
                return kozijnen[0];
            }
            else
            {
                // Of geen of meer dan 1 kozijnen gekoppeld aan deze spuiopening
                return Guid.Empty;
            }
        }

        /// <summary>
        /// Bepaal de oriëntatie van een spuiopening (welk kozijn?)
        /// </summary>
        /// <param name="OpeningId">Guid van de te controleren spuivoorziening</param>
        /// <param name="Opmerkingen"></param>
        /// <returns></returns>
        private OrientatieEnum BepaalOrientatieOpening(Guid OpeningId, RegelgevingValidatie Opmerkingen)
        {
            OrientatieEnum orientatie = (OrientatieEnum)(-1);
            Guid kozijnId = GeefKozijnBijSpuivoorziening(OpeningId);
            // Without a unique frame the orientation stays -1. To BepaalLuchtsnelheidRuimte that
            // means "unknown", and it neither sets nor breaks the reference.
            if (kozijnId != Guid.Empty)
            {
                orientatie = BepaalOrientatieKozijn(kozijnId, Opmerkingen);
            }
            return orientatie;
        }

        /// <summary>
        /// Bepaal de oriëntatie van het kozijn
        /// </summary>
        /// <param name="KozijnId">Guid van te controleren kozijn</param>
        /// <param name="Opmerkingen"></param>
        /// <returns></returns>
        private OrientatieEnum BepaalOrientatieKozijn(Guid KozijnId, RegelgevingValidatie Opmerkingen)
        {
            OrientatieEnum orientatie = (OrientatieEnum)(-1);
            DhBasisGuidLijst constructies = Gebouwmodel.GeefBouwdeelConstructies(KozijnId);
            // The orientation is read only when the frame belongs to exactly one construction.
            // Otherwise it stays -1.
            if (constructies.Count == 1)
            {
                // lees de oriëntatie uit het model uit
                string orientatieNL = "";
                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, constructies[0], "oriëntatie", out orientatieNL, Opmerkingen);
                orientatie = Enumeratie.VanStringNaarOrientatie(orientatieNL);
            }
            return orientatie;
        }

        /// <summary>
        /// bepaal de spuicapaciteit van de te onderzoeken verblijfsruimte
        /// </summary>
        /// <param name="RuimteId"></param>
        /// <param name="Luchtsnelheid"></param>
        /// <param name="ErIsEenRaam"></param>
        /// <param name="Opmerkingen"></param>
        /// <returns></returns>
        private double BepaalSpuicapaciteit(Guid RuimteId, double Luchtsnelheid, out bool ErIsEenRaam, RegelgevingValidatie Opmerkingen)
        {
            double spuicapaciteit = 0.0;
            ErIsEenRaam = false;
            // controleer alle spuivoorzieningen in deze ruimte
            foreach (Guid spui in GeefSpuivoorzieningen(RuimteId, Opmerkingen))
            {
                // haal de oppervlakte van de spuivoorziening op
                double spuioppervlakte = 0.0;
                double openingshoek = 0.0;
                double effectieveOppervlakte = 0.0;
                double factorJ = 0.0;
                if (RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, spui, "oppervlakte", out spuioppervlakte))
                {
                    // The angle is read from "hoek" first, and from "openingshoek" only when
                    // "hoek" cannot be read. When both are present, "hoek" wins. If neither can be
                    // read, the angle stays 0, so J is 0.
                    if (!RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, spui, "hoek", out openingshoek))
                    {
                        // vang eventueel per ongeluk gebruikte Nederlandstalige term op
                        RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, spui, "openingshoek", out openingshoek);
                    }
                }
                // Openings without a readable positive area are skipped. They add no capacity and
                // no report row, and they cannot mark the room as having a window.
                if (spuioppervlakte > 0)
                {
                    // zorg voor onder- en bovengrens
                    if (openingshoek < 0)
                    {
                        openingshoek = 0;
                    }
                    if (openingshoek > 90)
                    {
                        openingshoek = 90;
                    }

                    // de effectieve oppervlakte wordt bepaald door de factorJ
                    factorJ = BepaalFactorJ(openingshoek);
                    // effectieveOppervlakte is declared inside the loop, so it always starts at 0
                    // here. It holds only this opening's Aeff, which is also what is stored for
                    // the report.
                    effectieveOppervlakte += spuioppervlakte * factorJ;

                    // het resultaat
                    spuicapaciteit += effectieveOppervlakte * Luchtsnelheid * 1000;

                    // controleer of de spuivoorziening in een raam zit
                    if (RegelgevingDataExtractor.IsRaam(Gebouwmodel, spui))
                    {
                        ErIsEenRaam = true;
                    }

                    // sla het resultaat op
                    string naam = RegelgevingDataExtractor.GeefInstantieNaam(Gebouwmodel, spui);
                    OrientatieEnum orientatie = BepaalOrientatieOpening(spui, Opmerkingen);
                    SpuiopeningInfo spuiInfo = new SpuiopeningInfo();
                    spuiInfo.KozijnId = GeefKozijnBijSpuivoorziening(spui);
                    if (spuiInfo.KozijnId != Guid.Empty)
                    {
                        spuiInfo.Kozijnnaam = RegelgevingDataExtractor.GeefInstantieNaam(Gebouwmodel, spuiInfo.KozijnId);
                    }
                    spuiInfo.Naam = naam;
                    spuiInfo.Oppervlakte = spuioppervlakte;
                    spuiInfo.Orientatie = orientatie;
                    spuiInfo.Openingshoek = openingshoek;
                    spuiInfo.Aeff = effectieveOppervlakte;
                    spuiInfo.FactorJ = factorJ;
                    mResultaat.Spuiopeningen.Add(spuiInfo);
                }
            }

            return spuicapaciteit;
        }

        /// <summary>
        /// De factor J uit de NEN 1087 wordt meegenomen bij berekening van de doorspuibaarheid
        /// </summary>
        /// <param name="Hoek">Opening van de draai van een gedeelte van de spuivoorziening</param>
        /// <returns>FactorJ</returns>
        private double BepaalFactorJ(Double Hoek)
        {
            // Factor J per step of 5 degrees of opening angle. Entry 0 is 0 degrees (no opening)
            // and entry 18 is 90 degrees (J = 1). The index arithmetic below depends on this exact
            // length and step.
            double[] factorJ = new double[] { 0, 0.17, 0.29, 0.39, 0.48, 0.55, 0.61, 0.67, 0.71, 0.76,
                                              0.79, 0.84, 0.86, 0.90, 0.92, 0.94, 0.96, 0.98, 1};
            // The angle is rounded to the nearest 5 degrees, with halves going up, and used as the
            // index into the table. For example, 42 degrees gives 8.4, which rounds to 8, so J is
            // 0.71. 47.5 degrees gives 9.5, which rounds to 10, so J is 0.79. The table has 19
            // entries, covering indices 0 to 18, so only angles from 0 up to 92.5 are in range.
            // BepaalSpuicapaciteit clamps to 0..90 before calling this.
            int index = (int)(Math.Round(Hoek / 5, 0, MidpointRounding.AwayFromZero));
            return factorJ[index];
        }

        /// <summary>
        /// Haal alle spuivoorzieningen bij de te berekenen ruimte op
        /// </summary>
        /// <param name="RuimteId"></param>
        /// <param name="Opmerkingen"></param>
        /// <returns></returns>
        public DhBasisGuidLijst GeefSpuivoorzieningen(Guid RuimteId, RegelgevingValidatie Opmerkingen = null)
        {
            DhBasisGuidLijst spui = new DhBasisGuidLijst();
            // begrenzende constructies van de te controleren ruimte...
            DhBasisGuidLijst constructies = Gebouwmodel.GeefRuimteConstructies(RuimteId);
            for (int i = 0; i < constructies.Count; i++)
            {
                // alleen de constructies die van buiten af voldoende lucht kunnen aanvoeren zijn interessant
                if (RegelgevingDataExtractor.BepaalBegrenzing(Gebouwmodel, RuimteId,
                                                              constructies[i]) == BegrenzingTypeEnum.NaarBuiten)
                {
                    // alle kierconstructies ophalen ...
                    DhBasisGuidLijst kozijnlocaties = Gebouwmodel.GeefRuimteConstructieGatKnooplijnBouwdelen(constructies[i]);
                    for (int iLoc = 0; iLoc < kozijnlocaties.Count; iLoc++)
                    {
                        // de kozijnen zelf
                        DhBasisGuidLijst onderdelen = Gebouwmodel.GeefBouwdeelOnderdelen(kozijnlocaties[iLoc]);
                        for (int iKozijn = 0; iKozijn < onderdelen.Count; iKozijn++)
                        {
                            if (IsSpuivoorziening(onderdelen[iKozijn], Opmerkingen))
                            {
                                spui.Add(onderdelen[iKozijn]);
                            }
                        }

                        // de deuren en vullingen erin kunnen ook openslaan...
                        List<string> namen = Gebouwmodel.GeefInstantieRelatieNamen(kozijnlocaties[iLoc]);
                        foreach (string naam in namen)
                        {
                            // The relation names are matched with Contains, so any name holding
                            // "raam", "deur" or "vullingen" qualifies. Matching is case-sensitive,
                            // per string.Contains. The same element reached both directly and
                            // through a relation is added twice, and would then count twice
                            // towards capacity.
                            if (naam.Contains("raam") || naam.Contains("deur") || naam.Contains("vullingen"))
                            {
                                onderdelen = Gebouwmodel.GeefInstantieSubInstanties(kozijnlocaties[iLoc],
                                                                                            DhDbKlasseEnum.BD, naam);
                                for (int iKozijn = 0; iKozijn < onderdelen.Count; iKozijn++)
                                {
                                    if (IsSpuivoorziening(onderdelen[iKozijn], Opmerkingen))
                                    {
                                        spui.Add(onderdelen[iKozijn]);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return spui;
        }

        /// <summary>
        /// Bepaal de eis met betrekking tot de spuicapaciteit voor het opgegeven
        /// spuiobject op basis van de informatie in het gebouwmodel.
        /// </summary>
        /// <remarks>Voor een verblijfsruimte wordt de factor 3 gebruikt, voor een verblijfsgebied de factor 6.
        /// </remarks>
        /// <param name="ObjectId">Guid van de te controleren ruimte</param>
        /// <param name="FunctieId">Guid van de gebruiksfunctie waartoe het te controleren object behoort</param>
        /// <param name="Opmerkingen">object voor opmerkingen/melder tijdens validatie</param>
        /// <returns></returns>
        private double BepaalVereisteCapaciteit(Guid ObjectId, Guid FunctieId, RegelgevingValidatie Opmerkingen)
        {
            double eisdm3s = 0.0;

            // haal eerst de naam van de ruimte op. De berichten zijn leesbaarder dan met GUID.
            string naam = "";
            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, ObjectId, "naam", out naam, Opmerkingen);

            // Indien de ruimte is gekoppeld aan een gebruiksfunctie die hier van toepassing is.
            if (IsSpuiFunctie(FunctieId))
            {
                double vloeroppervlakte = 0.0;
                // haal de vloeroppervlakte op
                if (RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, ObjectId, "vloeroppervlakte", out vloeroppervlakte, Opmerkingen))
                {
                    // Controleer of het gaat om een ruimte of om een gebied
                    double factor = 0.0;
                    // The room check comes before the area check. An object that is neither gets
                    // factor 0 and so a requirement of 0. Example: a 12 m2 room needs 36 dm3/s,
                    // and a 40 m2 area needs 240 dm3/s.
                    if (RegelgevingDataExtractor.IsVerblijfsruimte(Gebouwmodel, ObjectId))
                    {
                        factor = Constanten.MinSpuiOppVR;
                    }
                    else if (RegelgevingDataExtractor.IsVerblijfsgebied(Gebouwmodel, ObjectId))
                    {
                        factor = Constanten.MinSpuiOppVG;
                    }
                    eisdm3s = factor * vloeroppervlakte;
                }
            }
            return eisdm3s;
        }

        /// <summary>
        /// Controleert of het opgegeven gebruiksfunctie van toepassing is op deze controle
        /// </summary>
        /// <param name="FunctieId">Guid van de te controleren gebruiksfunctie</param>
        /// <returns>true->gebruiksfunctie is van toepassing, false-> anders</returns>
        private bool IsSpuiFunctie(Guid FunctieId)
        {
            bool resultaat = false;
            GebruiksfunctieEnum functieEnum = RegelgevingDataExtractor.BepaalGebruiksfunctie(Gebouwmodel, FunctieId);

            // Alle bijeenkomstfuncties, gezondheidszorgfuncties en woonfuncties
            if ((functieEnum == GebruiksfunctieEnum.BijeenkomstVoorKinderopvang) || (functieEnum == GebruiksfunctieEnum.BijeenkomstOverig) ||
                (functieEnum == GebruiksfunctieEnum.GezondheidszorgMetBedgebied) || (functieEnum == GebruiksfunctieEnum.GezondheidszorgAndersDanMetBedgebied) ||
                (functieEnum == GebruiksfunctieEnum.Woonfunctie) || (functieEnum == GebruiksfunctieEnum.WoonfunctieWoonwagen))
            {
                resultaat = true;
            }
            else if (functieEnum == GebruiksfunctieEnum.Onderwijsfunctie)
            {
                // de enkele ruimte wordt getest of deze wordt gebruikt voor het basisonderwijs
                string ruimtegroep = "";
                string ruimtegroepDeelObject = "";
                string waarde = "";
                string eenheid = "";
                // For a single room the function only applies when the room-group subobject equals
                // this text exactly. Any other value, including an empty one, means the check does
                // not apply.
                Gebouwmodel.GeefRuimtegroepDeelObjecten(FunctieId, out ruimtegroep, 
                                                        out ruimtegroepDeelObject, out waarde, out eenheid);
                resultaat = ruimtegroepDeelObject == "voor het basisonderwijs";
            }
            return resultaat;
        }

        /// <summary>
        /// Controleer of het bouwdeel een spuivoorziening is
        /// </summary>
        /// <remarks>
        /// Een onderdeel is een spuivoorziening als zowel de oppervlakte als de openingshoek groter dan 0 zijn.
        /// </remarks>
        /// <param name="OnderdeelId">Guid van het spuiobject</param>
        /// <param name="Opmerkingen">object voor opmerkingen/melder tijdens validatie</param>
        /// <returns></returns>
        private bool IsSpuivoorziening(Guid OnderdeelId, RegelgevingValidatie Opmerkingen)
        {
            double openinghoek = 0.0;
            double spuioppervlakte = 0.0;
            if (RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, OnderdeelId, "oppervlakte", out spuioppervlakte))
            {
                if (!RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, OnderdeelId, "hoek", out openinghoek))
                {
                    // vang eventueel per ongeluk gebruikte Nederlandstalige term op
                    RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, OnderdeelId, "openingshoek", out openinghoek);
                }
            }
            // Both area and angle must be above 0. A closed opening with angle 0 would give J 0
            // and is left out entirely.
            return ((spuioppervlakte > 0) && (openinghoek > 0));
        }

        /// <summary>
        /// Bewaar bij elk gebied het resultaat van de controle
        /// </summary>
        /// <param name="GebiedId">Guid van het te onderzoeken gebied</param>
        /// <param name="Resultaat">True->controle is geslaagd, False->controle is gefaald</param>
        private void BewaarGebiedResultaat(Guid GebiedId, bool Resultaat)
        {
            if (mGebiedVoldoet.ContainsKey(GebiedId))
            {
                mGebiedVoldoet[GebiedId] = Resultaat;
            }
            else
            {
                mGebiedVoldoet.Add(GebiedId, Resultaat);
            }
        }

        /// <summary>
        /// Bewaar de luchtsnelheid van deze ruimte
        /// </summary>
        /// <param name="RuimteId">Guid van de ruimte</param>
        /// <param name="Luchtsnelheid">Luchtsnelheid in m/s</param>
        private void BewaarRuimteLuchtsnelheid(Guid RuimteId, double Luchtsnelheid)
        {
            if (mRuimteLuchtsnelheid.ContainsKey(RuimteId))
            {
                mRuimteLuchtsnelheid[RuimteId] = Luchtsnelheid;
            }
            else
            {
                mRuimteLuchtsnelheid.Add(RuimteId, Luchtsnelheid);
            }
        }

        /// <summary>
        /// Rapportage met betrekking tot de doorspuibaarheidsberekeningsresultaten
        /// met behulp van het rapportageobject
        /// </summary>
        /// <param name="Rapport"></param>
        private void MaakRapportDoorspuibaarheid(RegelgevingRapport Rapport)
        {
            Rapport.NieuwHoofdstuk("Doorspuibaarheid volgens NEN 1087");
            Rapport.LegeRegel();

            if (mResultaat.Ruimtes.Count > 0)
            {
                List<string> l = new List<string>();
                l.Add("naam");
                l.Add("oppervlakte\nA [m2]");
                l.Add("vereiste spuicapaciteit\n3*A [dm3/s]");
                l.Add("kozijnmerk");
                l.Add("oriëntatie");
                l.Add("luchtsnelheid\nv [m/s]");
                l.Add("aanwezige spuicapaciteit\nAeff*v*1000 [dm3/s]");
                l.Add("conclusie");
                Rapport.NieuweTabel("Inventarisatie van de doorspuibaarheid van verblijfsruimten", l);
                string functie = string.Empty;
                DhBasisGuidLijst spuiopeningen;
                // Rows are sorted on the concatenation of function and name, so a header row is
                // written each time the function changes. Kozijnmerk and orientation are left
                // empty on the room row and filled on the frame rows below it.
                foreach (RuimteInfo ruimteInfo in mResultaat.Ruimtes.OrderBy(x => x.Functie + x.Naam))
                {
                    if ((functie == string.Empty) || (functie != ruimteInfo.Functie))
                    {
                        functie = ruimteInfo.Functie;
                        Rapport.NieuweTabelRij(functie);
                        Rapport.MaakCelBold(0);
                    }

                    List<string> r = new List<string>();
                    // de naam van de ruimte
                    r.Add("  " + ruimteInfo.Naam);
                    r.Add(ruimteInfo.Oppervlakte.ToString(2));
                    r.Add(ruimteInfo.Eis.ToString(2));
                    r.Add("");
                    r.Add("");
                    r.Add(ruimteInfo.Luchtsnelheid.ToString(1));
                    r.Add(ruimteInfo.Spuicapaciteit.ToString(2));
                    if (ruimteInfo.Spuicapaciteit >= ruimteInfo.Eis)
                    {
                        r.Add("voldoet");
                    }
                    else
                    {
                        r.Add("voldoet niet");
                    }
                    Rapport.NieuweTabelRij(r, 0);

                    // de kozijnen
                    spuiopeningen = RegelgevingDataExtractor.GeefKozijnen(Gebouwmodel, ruimteInfo.RuimteId);
                    for (int iVent = 0; iVent < spuiopeningen.Count; iVent++)
                    {
                        r = new List<string>();
                        r.Add("");
                        r.Add("");
                        r.Add("");
                        r.Add(RegelgevingDataExtractor.GeefInstantieNaam(Gebouwmodel, spuiopeningen[iVent]));
                        // The orientation is read directly from the frame here, and an unknown
                        // value is printed as the enum's text for -1.
                        r.Add(BepaalOrientatieKozijn(spuiopeningen[iVent], null).ToString());
                        r.Add("");
                        r.Add("");
                        r.Add("");
                        Rapport.NieuweTabelRij(r, 0);
                    }
                }
                Rapport.SluitTabel();
                Rapport.LegeRegel();
            }

            if (mResultaat.Gebieden.Count > 0)
            {
                List<string> m = new List<string>();
                m.Add("naam");
                m.Add("oppervlakte\nA [m2]");
                m.Add("vereiste spuicapaciteit\n6*A [dm3/s]");
                m.Add("kozijnmerk");
                m.Add("oriëntatie");
                m.Add("luchtsnelheid\nv [m/s]");
                m.Add("aanwezige spuicapaciteit\nAeff*v*1000 [dm3/s]");
                m.Add("conclusie");
                Rapport.NieuweTabel("Inventarisatie van de doorspuibaarheid van verblijfsgebieden", m);
                string functie = string.Empty;
                DhBasisGuidLijst spuiopeningen;
                // Same grouping as the room table. Below each area, its rooms and their frames are
                // listed again straight from the model, rather than from mResultaat.
                foreach (GebiedInfo gebiedInfo in mResultaat.Gebieden.OrderBy(x => x.Functie + x.Naam))
                {
                    if ((functie == string.Empty) || (functie != gebiedInfo.Functie))
                    {
                        functie = gebiedInfo.Functie;
                        Rapport.NieuweTabelRij(functie);
                        Rapport.MaakCelBold(0);
                    }

                    List<string> r = new List<string>();
                    // de naam van het gebied
                    r.Add("  " + gebiedInfo.Naam);
                    r.Add(gebiedInfo.Oppervlakte.ToString(2));
                    r.Add(gebiedInfo.Eis.ToString(2));
                    r.Add("");
                    r.Add("");
                    r.Add(gebiedInfo.Luchtsnelheid.ToString(1));
                    r.Add(gebiedInfo.Spuicapaciteit.ToString(2));
                    if (gebiedInfo.Spuicapaciteit >= gebiedInfo.Eis)
                    {
                        r.Add("voldoet");
                    }
                    else
                    {
                        r.Add("voldoet niet");
                    }
                    Rapport.NieuweTabelRij(r, 0);
                    DhBasisGuidLijst ruimten = RegelgevingDataExtractor.GeefVerblijfsruimtes(Gebouwmodel, gebiedInfo.GebiedId);
                    for (int iRuimte = 0; iRuimte < ruimten.Count; iRuimte++)
                    {
                        Rapport.NieuweTabelRij("    " + RegelgevingDataExtractor.GeefInstantieNaam(Gebouwmodel, ruimten[iRuimte]));

                        // de kozijnen
                        spuiopeningen = RegelgevingDataExtractor.GeefKozijnen(Gebouwmodel, ruimten[iRuimte]);
                        for (int iVent = 0; iVent < spuiopeningen.Count; iVent++)
                        {
                            r = new List<string>();
                            r.Add("");
                            r.Add("");
                            r.Add("");
                            r.Add(RegelgevingDataExtractor.GeefInstantieNaam(Gebouwmodel, spuiopeningen[iVent]));
                            r.Add(BepaalOrientatieKozijn(spuiopeningen[iVent], null).ToString());
                            r.Add("");
                            r.Add("");
                            r.Add("");
                            Rapport.NieuweTabelRij(r, 0);
                        }
                    }
                }
                Rapport.SluitTabel();
                Rapport.LegeRegel();
            }

            if (mResultaat.Spuiopeningen.Count > 0)
            {

                // Extra tabel ter inzage; wat is het spuioppervlak? wat is de openingshoek, welke factorJ wordt gebruikt? Hoeveel is de effectieve spuioppervlakte?
                List<string> p = new List<string>();
                p.Add("naam");
                p.Add("oriëntatie");
                p.Add("oppervlakte\nA [m2]");
                p.Add("max. openingshoek [gr]");
                p.Add("J");
                p.Add("Aeff\nA*J [m2]");
                Rapport.NieuweTabel("Inventarisatie van de spuiopeningen", p);
                Guid kozijnId = Guid.Empty;
                // Sorting is on frame name plus opening name, and a header is written whenever the
                // frame id changes. An opening without a unique frame has Guid.Empty, so it gets
                // its own header every time.
                foreach (SpuiopeningInfo spuiInfo in mResultaat.Spuiopeningen.OrderBy(x => x.Kozijnnaam + x.Naam))
                {
                    if ((kozijnId == Guid.Empty) || (kozijnId != spuiInfo.KozijnId))
                    {
                        List<string> s = new List<string>();
                        s.Add(RegelgevingDataExtractor.GeefInstantieNaam(Gebouwmodel, spuiInfo.KozijnId));
                        s.Add("");
                        s.Add("");
                        s.Add("");
                        s.Add("");
                        s.Add("");
                        Rapport.NieuweTabelRij(s, 0);
                        Rapport.MaakCelBold(0);
                        kozijnId = spuiInfo.KozijnId;
                    }

                    List<string> l = new List<string>();
                    l.Add(spuiInfo.Naam);
                    l.Add(spuiInfo.Orientatie.ToString());
                    l.Add(spuiInfo.Oppervlakte.ToString(2));
                    // The angle shown is after clamping to 0..90, so it is the angle actually used
                    // for J.
                    l.Add(spuiInfo.Openingshoek.ToString(0));
                    l.Add(spuiInfo.FactorJ.ToString(3));
                    l.Add(spuiInfo.Aeff.ToString(2));
                    Rapport.NieuweTabelRij(l, 0);
                }
                Rapport.SluitTabel();
                Rapport.LegeRegel();
            }
        }
        #endregion
    }
}
