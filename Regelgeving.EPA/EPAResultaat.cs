using System;
using System.Collections.Generic;

namespace Regelgeving.EPA
{
    /// <summary>
    /// De klasse EPAResultaat is een combinatie van gegevens uit het rekenmodel en de (tussen)resultaten van de EPA-berekening.
    /// Daarnaast bevat deze klasse een aantal specifieke gegevens voor het EPA. Bij het bepalen van de EPA-opbouw worden alle constructies, kozijnen en onderdelen
    /// van het rekenmodel langsgelopen om de waarde voor EPA (warmteverliesoppervlakte, etc...) te bepalen.
    /// </summary>
    
    public class EPAResultaat
    {
        #region Constructor
        /// <summary>
        /// Constructor. Constructies en kozijnen instantiëren en defaults.
        /// </summary>
        public EPAResultaat()
        {
            // The lists start empty rather than null, so callers can add constructions, frames and
            // sunrooms straight away without null checks, and an empty list means none were found.
            Constructies = new List<EPAResultaatConstructie>();
            Kozijnen     = new List<EPAResultaatKozijn>();

            // Text fields start as empty strings, not null. Report code can then concatenate or
            // compare them without a null check, and an unset building type or label shows as
            // blank.
            Gebouwtype   = String.Empty;
            // Dwelling type and roof type start at their "unknown" and "none" values. Code that
            // reads them before the assessment fills them in sees an explicit default rather than
            // whatever the first enum member happens to be.
            WoningType   = WoningTypeEnum.Onbekend;
            DakType      = DakTypeEnum.Geen;
            // The energy label stays empty until it is derived from the energy index. An empty
            // label therefore means that derivation has not run.
            EnergieLabel = String.Empty;

            // Each per-installation result object is created here, so the overall result always
            // holds a non-null object for heating, hot water, ventilation, auxiliary energy,
            // lighting, solar panels and combined heat and power. Their numeric totals start at
            // zero, so an installation that is never assessed adds nothing to the sums.
            Verwarming   = new EPAResultaatVerwarming();
            Tapwater     = new EPAResultaatTapwater();
            Ventilatie   = new EPAResultaatVentilatie();
            Hulpenergie  = new EPAResultaatHulpenergie();
            Verlichting  = new EPAResultaatVerlichting();
            // The solar panel and combined heat and power parts are created like the others, even
            // though they hold contributions rather than consumption.
            Fotovoltaisch = new EPAResultaatFotovoltaisch();
            Wkk           = new EPAResultaatWkk();

            // Sunrooms and balcony enclosures start as an empty list. A dwelling without them is
            // represented by an empty list, never by null.
            Serres        = new List<EPAResultaatSerre>();
        }
        #endregion
        
        #region Property's
        /// <summary>
        /// Property die een lijst met constructies bevat die in het EPA-rapport worden gebruikt.
        /// </summary>
        public List<EPAResultaatConstructie> Constructies { get; set; }
        /// <summary>
        /// Property die een lijst met kozijnen bevat die in het EPA-rapport worden gebruikt.
        /// </summary>
        public List<EPAResultaatKozijn> Kozijnen { get; set; }
        /// <summary>
        /// Property die een lijst met serres bevat
        /// </summary>
        public List<EPAResultaatSerre> Serres { get; set; }


        /// <summary>
        /// Property die de totale gebruiksoppervlakte van het gebouw bevat.
        /// </summary>
        public double Gebruiksoppervlakte { get; set; }
        /// <summary>
        /// Property die het totale warmteverliesoppervlakte van het gebouw bevat.
        /// </summary>
        public double Verliesoppervlakte { get; set; }
        /// <summary>
        /// Property die het totale vloeroppervlakte waar je kunt lopen van het gebouw bevat.
        /// </summary>
        public double Vloeroppervlakte { get; set; }
        /// <summary>
        /// Property die de totale gebruiksoppervlakte van het gebouw bevat die ligt op het 0-niveau.
        /// </summary>
        public double OppervlakteBeganeGrond { get; set; }
        /// <summary>
        /// Property die een van de gebouwtypes uit de tabel 20 (Bouwbesluit 2003) uit PP204 6.11 bevat.
        /// </summary>
        public string Gebouwtype { get; set; }
        /// <summary>
        /// Property die het woningtype van de woning bevat. Deze wordt gegenereerd vanuit het EPA-programma en niet in het rekenmodel gespecificeerd.
        /// </summary>
        public WoningTypeEnum WoningType { get; set; }
        /// <summary>
        /// Property die het daktype van de woning bevat. Deze wordt gegenereerd vanuit het EPA-programma en niet in het rekenmodel gespecificeerd.
        /// </summary>
        public DakTypeEnum DakType { get; set; }
        /// <summary>
        /// Property die m.b.v. een boolean weergeeft of er sprake is van kierdichting.
        /// </summary>
        public bool Kierdichting { get; set; }
        /// <summary>
        /// Property die het aantal wooneenheden bevat.
        /// </summary>
        public int AantalWooneenheden { get; set; }
        /// <summary>
        /// Property die het aantal personen bevat.
        /// </summary>
        public double AantalBewoners { get; set; }
        /// <summary>
        /// Property die de gezinsfactor van de woning bevat. Deze wordt gegenereerd vanuit het EPA-programma en niet in het rekenmodel gespecificeerd.
        /// </summary>
        public double Gezinsfactor { get; set; }
        /// <summary>
        /// Property die het bouwjaar van het gebouw bevat.
        /// </summary>
        public int Bouwjaar { get; set; }

        #region Ag
        /// <summary>
        /// Property die de grootte van het gebouw in comprensa-m^3^ bevat.
        /// De waarde wordt gegenereerd in het EPA-programma: Ag = Gebruiksoppervlakte * 2.7
        /// </summary>
        public double Ag { get; set; }
        #endregion

        #region VerbruikGas
        /// <summary>
        /// Tapwater + Verwarming in m^3^/jaar
        /// </summary>
        public double VerbruikGas { get; set; }
        #endregion

        #region VerbruikElektra
        /// <summary>
        /// Tapwater + Verwarming + Hulpenergie + Fotovoltaisch - Wkk + Verlichting in kWh/jaar
        /// </summary>
        public double VerbruikElektra { get; set; }
        #endregion

        #region VerbruikWarmte
        /// <summary>
        /// Tapwater + Verwarming in Mj/jaar
        /// </summary>
        public double VerbruikWarmte { get; set; }
        #endregion

        #region VerbruikTotaal
        /// <summary>
        /// Totaal energieverbruik, gas + elektra in Mj/jaar
        /// </summary>
        public double VerbruikTotaal { get; set; }
        #endregion

        #region QprimToelaatbaar
        /// <summary>
        /// Waarde wordt bepaald door oppervlakte tegen de begrenzende oppervlakte, Ag, af te zetten in de tabel van PP204.11.1.
        /// </summary>
        public double QprimToelaatbaar { get; set; }
        #endregion

        #region EnergieIndex
        /// <summary>
        /// Waarde wordt bepaald door gasverbruik*35,17+elektraverbruik*9,64 om te rekenen naar MJ/jaar en dit verbuik te delen door Ag.
        /// </summary>
        public double EnergieIndex { get; set; }
        #endregion

        #region EnergieLabel
        /// <summary>
        /// EnergieLabel wordt bepaald aan de hand van de berekenen EnergieIndex en de klassengrenzen uit PP204 11.3.1 tabel 23.
        /// </summary>
        public string EnergieLabel { get; set; }
        #endregion

        #region CO2
        /// <summary>
        /// CO2 gas in kg per jaar
        /// </summary>
        public double CO2Gas { get; set; }
        /// <summary>
        /// CO2 elektra in kg per jaar
        /// </summary>
        public double CO2Elektra { get; set; }
        /// <summary>
        /// CO2 warmte in kg per jaar
        /// </summary>
        public double CO2Warmte { get; set; }
        /// <summary>
        /// CO2 Totaal in kg per jaar
        /// </summary>
        public double CO2Totaal { get; set; }
        #endregion

        #region Resultaten per techniek
        /// <summary>
        /// Binnen EPAResultaat kan uit <see cref="EPAResultaatVerwarming"/> de informatie van verwarming in het EPA-rapport gehaald worden.
        /// </summary>
        public EPAResultaatVerwarming Verwarming { get; set; }

        /// <summary>
        /// Binnen EPAResultaat kan uit <see cref="EPAResultaatTapwater"/> de informatie van warm tapwater in het EPA-rapport gehaald worden.
        /// </summary>
        public EPAResultaatTapwater Tapwater { get; set; }

        /// <summary>
        /// Binnen EPAResultaat kan uit <see cref="EPAResultaatVentilatie"/> de informatie van ventilatie in het EPA-rapport gehaald worden.
        /// </summary>
        public EPAResultaatVentilatie Ventilatie { get; set; }

        /// <summary>
        /// Binnen EPAResultaat kan uit <see cref="EPAResultaatHulpenergie"/> de informatie van hulpenergie in het EPA-rapport gehaald worden.
        /// </summary>
        public EPAResultaatHulpenergie Hulpenergie { get; set; }

        /// <summary>
        /// Binnen EPAResultaat kan uit <see cref="EPAResultaatVerlichting"/> de gegevens van verlichting in het EPA-rapport gehaald worden.
        /// </summary>
        public EPAResultaatVerlichting Verlichting { get; set; }
        /// <summary>
        /// Binnen EPAResultaat kan uit <see cref="EPAResultaatFotovoltaisch"/> de informatie van fotovoltaïsche panelen in het EPA-rapport gehaald worden.
        /// </summary>
        public EPAResultaatFotovoltaisch Fotovoltaisch { get; set; }

        /// <summary>
        /// Binnen EPAResultaat kan uit <see cref="EPAResultaatWkk"/> de informatie van WKK in het EPA-rapport gehaald worden.
        /// </summary>
        public EPAResultaatWkk Wkk { get; set; }
        #endregion

        #endregion
    }
    /// <summary>
    /// De klasse EPAResultaatConstructie bevat de naam, opervlakte, U- en/of RC-waard van een constructie. 
    /// </summary>
    public class EPAResultaatConstructie
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public EPAResultaatConstructie()
        {
            // Name and boundary text start empty so the report can print a construction before
            // those fields are filled. Orientation starts as unknown until the construction is
            // placed. Area, U-value, Rc-value and ZTA-value stay zero until assigned.
            Naam = String.Empty;
            Begrenzing = String.Empty;
            Orientatie = OrientatieEnum.Onbekend;
        }

        /// <summary>
        /// Property die de naam van de constructie bevat.
        /// </summary>
        public string Naam { get; set; }
        /// <summary>
        /// Property die de oppervlakte van de constructie bevat.
        /// </summary>
        public double Oppervlakte { get; set; }

        #region U-waarde
        /// <summary>
        /// Property die de U-waarde in W/m^2^K van de constructie bevat.
        /// </summary>
        public double Uwaarde { get; set; }
        #endregion

        #region ZTA-waarde
        /// <summary>
        /// Property die de ZTA-waarde van de constructie bevat.
        /// </summary>
        public double ZTAwaarde { get; set; }
        #endregion

        /// <summary>
        /// Property die de RC-waarde in (m^2^K)/W van de constructie bevat.
        /// </summary>
        public double RCwaarde { get; set; }

        #region Begrenzing
        /// <summary>
        /// Property die de begrenzing van de constructie in het EPA-rapport bekendmaakt.
        /// </summary>
        public string Begrenzing { get; set; }
        #endregion

        /// <summary>
        /// Property die de begrenzing van de constructie in het EPA-rapport bekendmaakt door het specfieke type van begrenzing te gebruiken.
        /// </summary>
        public BegrenzingTypeEnum BegrenzingType { get; set; }

        #region Orientatie
        /// <summary>
        /// Property die de oriëntatie van de constructie bekendmaakt.
        /// </summary>
        public OrientatieEnum Orientatie { get; set; }
        #endregion
    }

    /// <summary>
    /// De klasse EPAResultaatSerre bevat informatie over een serre of balkonafdichting.
    /// </summary>
    public class EPAResultaatSerre
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public EPAResultaatSerre()
        {
            // A new sunroom starts as: orientation unknown, no air preheating, zero storeys, no
            // double glazing, and not a balcony enclosure.
            Orientatie            = OrientatieEnum.Onbekend;
            Luchtvoorverwarming   = false;
            AantalBouwlagen       = 0;
            DubbelGlas            = false;
            // The full-width flag is the only one that starts true. A caller that never sets it
            // gets a sunroom running along the whole façade width, which may change the saving
            // computed for it.
            HeleBreedte           = true;
            // A new entry counts as a sunroom, not a balcony enclosure, until this flag is set.
            IsBalkonafdichting    = false;
        }


        /// <summary>
        /// Property die de oriëntatie van de serre bevat
        /// </summary>
        public OrientatieEnum       Orientatie { get; set; }
        /// <summary>
        /// Property die weergeeft of er sprake is van luchtvoorverwarming via de serre
        /// </summary>
        public bool                 Luchtvoorverwarming { get; set; }
        /// <summary>
        /// Property die het aantal bouwlagen van de serre bevat
        /// </summary>
        public int                  AantalBouwlagen { get; set; }
        /// <summary>
        /// Property die weergeeft of er sprake is van dubbelglas
        /// </summary>
        public bool                 DubbelGlas { get; set; }
        /// <summary>
        /// Property die weergeeft dat de serre over de hele breedte van de gevel loopt
        /// </summary>
        public bool                 HeleBreedte { get; set; }
        /// <summary>
        /// Property die weergeeft of het een serre of balkonafdichting was
        /// </summary>
        public bool                 IsBalkonafdichting { get; set; }
    }
    /// <summary>
    /// De klasse EPAResultaatKozijn bevat informatie over het type kozijn, naampos, nummer, oppervlakte, oriëntatie en zijn constructies.
    /// </summary>
    public class EPAResultaatKozijn
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public EPAResultaatKozijn()
        {
            // The frame starts with an empty name and an empty construction list, so constructions
            // in or on the frame can be added directly. Number, area and orientation keep their
            // type defaults: zero, and the first orientation value.
            Naam          = String.Empty;
            Constructies  = new List<EPAResultaatConstructie>();
        }

        #region Nummer
        /// <summary>
        /// Property die het nummer van het kozijn bevat.
        /// </summary>
        public int Nummer { get; set; }
        #endregion

        /// <summary>
        /// Property die het type kozijn (bijvoorbeeld "kozijn draaien") bevat.
        /// </summary>
        public string Naam { get; set; }
        /// <summary>
        /// Property die de oppervlakte van het kozijn bevat.
        /// </summary>
        public double Oppervlakte { get; set; }
        /// <summary>
        /// Property die de oriëntatie van het kozijn bevat.
        /// </summary>
        public OrientatieEnum Orientatie { get; set; }
        /// <summary>
        /// Property die de constructies op of binnen het kozijn bevat.
        /// </summary>
        public List<EPAResultaatConstructie> Constructies { get; set; }
    }

    /// <summary>
    /// De klasse EPAResultaatVerwarming bevat informatie over de energievoorzieningssytemen en opwekkers waarvan de energielasten in het EPA-rapport getoond worden.
    /// </summary>
    public class EPAResultaatVerwarming
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public EPAResultaatVerwarming()
        {
            // All descriptive texts for the preferred and non-preferred generator start empty. A
            // report that shows one generator therefore prints blanks for the other instead of
            // failing on null.
            Systeem                   = String.Empty;
            PreferenteOpwekker        = String.Empty;
            PreferentType             = String.Empty;
            PreferentRekenType        = String.Empty;
            PreferentTemperatuur      = String.Empty;
            NietPreferenteOpwekker    = String.Empty;
            NietPreferentType         = String.Empty;
            NietPreferentRekenType    = String.Empty;
            // The preferred appliance and heating type start as unknown. The non-preferred
            // appliance and the supply temperature are not set here, so they keep the first value
            // of their enums. PreferentBinnen is also not set here and stays null until assigned.
            PreferentToestel          = VerwarmingToestelEnum.Onbekend;
            PreferentTypeVerwarming   = VerwarmingTypeEnum.Onbekend;
        }

        #region VerbruikGas
        /// <summary>
        /// Property die bij resultaat EPAResultaat de inhoud van VerbruikGas bevat.
        /// Het gasverbruik van de verwarming in m^3^ per jaar. 
        /// Het betreft het verbruik bij alle opwekkers. 
        /// De waarde wordt berekend in het EPA-programma.
        /// </summary>
        public double VerbruikGas { get; set; }
        #endregion

        #region VerbruikElektra
        /// <summary>
        /// Property die bij resultaat EPAResultaat de inhoud van VerbruikElektra bevat.
        /// Het verbruik van elektra bij verwarming in kWh per jaar. 
        /// Het betreft het verbruik bij alle opwekkers. 
        /// De waarde wordt berekend in het EPA-programma.
        /// </summary>
        public double VerbruikElektra { get; set; }
        #endregion

        #region VerbruikWarmte
        /// <summary>
        /// Property die bij resultaat EPAResultaat de inhoud van VerbruikWarmte bevat.
        /// Het warmteverbruik bij verwarming in MJ per jaar. 
        /// Het betreft het verbruik bij alle opwekkers. 
        /// De waarde wordt berekend in het EPA-programma.
        /// </summary>
        public double VerbruikWarmte { get; set; }
        #endregion

        #region VerbruikTotaal
        /// <summary>
        /// Property die bij resultaat EPAResultaat de inhoud van VerbruikTotaal bevat.
        /// Het totaal energieverbruik, uitgedrukt in MJ per jaar. 
        /// Het betreft alleen verwarming bij alle opwekkers. 
        /// De waarde wordt berekend in het EPA-programma.
        /// </summary>
        public double VerbruikTotaal { get; set; }
        #endregion

        #region BesparingSerre
        /// <summary>
        /// Property die bij resultaat EPAResultaat de inhoud van BesparingSerre bevat.
        /// Het energieverbruik dat in minder verbruikt wordt doordat er sprake is van een serre.
        /// De waarde wordt berekend in het EPA-programma.
        /// </summary>
        public double BesparingSerre { get; set; }
        #endregion

        #region Systeem
        /// <summary>
        /// Property die bij resultaat EPAResultaat de inhoud van Systeem bevat.
        /// Dit veld wordt gebruikt voor het in aanmerking nemen van opslagverliezen bij de opwekkingsgraad.
        /// </summary>
        public string Systeem { get; set; }
        #endregion

        #region IndividueelSysteem
        /// <summary>
        /// Property die bij resultaat EPAResultaat de inhoud van IndividueelSysteem bevat.
        /// Hierin wordt aangegeven of sprake is van een individueel systeem ja of nee. 
        /// De waarde wordt berekend in het EPA-programma door te kijken naar het aantal ZorgplichtgebouwInstallatie. 
        /// Staat dit gelijk aan 1 dan is sprake van een individueel systeem, anders een collectief systeem.
        /// </summary>
        public bool IndividueelSysteem { get; set; }
        #endregion

        #region IndividueelBemeterd
        /// <summary>
        /// Property die bij resultaat EPAResultaat de inhoud van IndividueelBemeterd bevat.
        /// Hierin wordt aangegeven of sprake is van een individueel bemeterd systeem ja of nee. 
        /// De waarde wordt berekend in het EPA-programma door te kijken naar het aantal ZorgplichtgebouwInstallatie en het Aantalwaterwonen of het aantal ruimteverwarmende toestellen in EPAZorgplichtGebouwInstallatie. 
        /// Staat dit gelijk aan 1 dan is sprake van een individueel systeem en staat aantalwaterwonen of aantal ruimteverwarmende toestellen gelijk aan het aantal ZorgplichtZelfstandigeWooneenheden dan is sprake van een individuele meter.
        /// </summary>
        public bool IndividueelBemeterd { get; set; }
        #endregion

        #region OptimaleRegeling"
        /// <summary>
        /// Property die bij resultaat EPAResultaat de inhoud van OptimaleRegeling bevat.
        /// Hierin wordt aangegeven of sprake is van de optimale regeling op opgewekte verwarming (centrale regeling) ja of nee.
        /// </summary>
        public bool OptimaleRegeling { get; set; }
        #endregion

        #region LeidingenOR
        /// <summary>
        /// Property die bij resultaat EPAResultaat de inhoud van LeidingenOR bevat.
        /// Hierin wordt aangegeven of de optimale regeling is aangebracht met somtemperatuurregeling ja of nee.
        /// </summary>
        public bool LeidingenOR { get; set; }
        #endregion

        #region LeidingIsolatie
        /// <summary>
        /// Property die bij resultaat EPAResultaat de inhoud van LeidingIsolatie bevat.
        /// Hierin wordt aangegeven of de deelleidingen in het R-100 deel minstens zijn geisoleerd conform RVO ja of nee.
        /// </summary>
        public bool LeidingIsolatie { get; set; }
        #endregion

        #region Opwekkingsrendement
        /// <summary>
        /// Property die bij resultaat EPAResultaat de inhoud van Opwekkingsrendement bevat.
        /// Het jaargemiddelde rendement voor alle opwekkers.
        /// </summary>
        public double Opwekkingsrendement { get; set; }
        #endregion

        #region Systeemrendement
        /// <summary>
        /// Property die bij resultaat EPAResultaat de inhoud van Systeemrendement bevat.
        /// Het systeemrendement
        /// </summary>
        public double Systeemrendement { get; set; }
        #endregion

        #region Preferent
        /// <summary>
        /// Property die bij resultaat EPAResultaat de inhoud van PreferenteOpwekker bevat geeft aan
        /// welke opwekker preferent is voor het delen in het verbruik.
        /// </summary>
        public string PreferenteOpwekker{ get; set; }

        /// <summary>
        /// Property die bij resultaat EPAResultaat de inhoud van PreferentType bevat geeft het type
        /// van de preferente opwekker.
        /// </summary>
        public string PreferentType { get; set; }

        /// <summary>
        /// Property die bij resultaat EPAResultaat de inhoud van PreferentRekenType bevat geeft het
        /// rekentype van de preferente opwekker.
        /// </summary>
        public string PreferentRekenType { get; set; }

        /// <summary>
        /// Property die bij resultaat EPAResultaat de inhoud van PreferentTemperatuur bevat geeft
        /// de temperatuur van de preferente opwekker.
        /// </summary>
        public string PreferentTemperatuur { get; set; }

        /// <summary>
        /// ontwerptemperatuur
        /// </summary>
        public OntwerpaanvoertempEnum AanvoerTemp { get; set; }

        /// <summary>
        /// Property die bij resultaat EPAResultaat de inhoud van Binnen bevat geeft informatie over of
        /// de opwekker binnen of buiten de EPA-schil staat.
        /// </summary>
        public string PreferentBinnen { get; set; }

        /// <summary>
        /// Property die bij resultaat EPAResultaat de inhoud van Rendement bevat geeft het rendement
        /// van de preferente opwekker.
        /// </summary>
        public double PreferentRendement { get; set; }

        /// <summary>
        /// Property die bij resultaat EPAResultaat de inhoud van RendementForfaitair bevat geeft aan
        /// of het rendement van de preferente opwekker forfaitair is bepaald.
        /// </summary>
        public bool PreferentRendementForfaitair { get; set; }

        /// <summary>
        /// Property die bij resultaat EPAResultaat de inhoud van Vermogen bevat het vermogen van de
        /// preferente opwekker.
        /// </summary>
        public double PreferentVermogen { get; set; }

        /// <summary>
        /// Property die bij resultaat EPAResultaat de inhoud van Dekkingsgraad bevat geeft voor wat
        /// betreft de dekkingsgraad van de toegepaste warmteopwekker(s) de preferente opwekker.
        /// </summary>
        public double PreferentDekkingsgraad { get; set; }
        
        /// <summary>
        /// Property die bij resultaat EPAResultaat de inhoud van PreferentToestel bevat geeft informatie over
        /// de preferente opwekker als enum.
        /// </summary>
        public VerwarmingToestelEnum PreferentToestel { get; set; }

        /// <summary>
        /// Property die bij resultaat EPAResultaat de inhoud van PreferentType bevat geeft informatie over
        /// de preferente opwekker als enum.
        /// </summary>
        public VerwarmingTypeEnum PreferentTypeVerwarming { get; set; }


        /// <summary>
        /// Property die bij resultaat EPAResultaat de inhoud van NietPreferenteOpwekker bevat geeft aan
        /// welke opwekker niet preferent is.
        /// </summary>
        public string NietPreferenteOpwekker { get; set; }

        /// <summary>
        /// Property die bij resultaat EPAResultaat de inhoud van NietPreferentType bevat geeft het type
        /// van de niet preferente opwekker.
        /// </summary>
        public string NietPreferentType { get; set; }

        /// <summary>
        /// Property die bij resultaat EPAResultaat de inhoud van NietPreferentRekenType bevat geeft het
        /// rekentype van de niet preferente opwekker.
        /// </summary>
        public string NietPreferentRekenType { get; set; }

        /// <summary>
        /// Property die bij resultaat EPAResultaat de inhoud van NietPreferentRendement bevat geeft het rendement
        /// van de niet preferente opwekker.
        /// </summary>
        public double NietPreferentRendement { get; set; }

        /// <summary>
        /// Property die bij resultaat EPAResultaat de inhoud van NietPreferentRendementForfaitair bevat geeft aan
        /// of het rendement van de niet preferente opwekker forfaitair is bepaald.
        /// </summary>
        public bool NietPreferentRendementForfaitair { get; set; }

        /// <summary>
        /// Property die bij resultaat EPAResultaat de inhoud van NietPreferentVermogen bevat het vermogen van de
        /// niet preferente opwekker.
        /// </summary>
        public double NietPreferentVermogen { get; set; }

        /// <summary>
        /// Property die bij resultaat EPAResultaat de inhoud van NietPreferentToestel bevat geeft informatie over
        /// de niet preferente opwekker als enum.
        /// </summary>
        public VerwarmingToestelEnum NietPreferentToestel { get; set; }
        #endregion
    }

    /// <summary>
    /// De klasse EPAResultaatTapwater bevat informatie over de energievoorzieningssytemen en opwekkers waarvan de energielasten in het EPA-rapport getoond worden.
    /// </summary>
    public class EPAResultaatTapwater
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public EPAResultaatTapwater()
        {
            // The hot-water texts and the solar boiler fields start empty or unknown, so a
            // dwelling without a solar boiler still has readable fields.
            Systeem                   = String.Empty;
            Opwekker                  = String.Empty;
            Type                      = String.Empty;
            Toestel                   = WarmtapwaterToestelEnum.Onbekend;
            // Comfort class starts at 1. In Tabel25_2011.GeefCorrectiefactor, class 1 gives a
            // factor of exactly 1 in every band, so an unset class leaves the hot-water demand
            // uncorrected. A class outside 1 to 4 would instead give a factor of 0 below 14000
            // litres.
            CWKlasse                  = 1;
            // Gross demand starts at 0 litres per year. That falls in the lowest band of the
            // correction table, where the factor is constant per class.
            BrutoBehoefte             = 0;
            RekenType                 = String.Empty;
            Circulatieleiding         = String.Empty;
            // No soaking tub by default, so the normal hot-water consumption applies unless a tub
            // is reported.
            HeeftBad                  = false;
            ZonneboilerNaam           = String.Empty;
            ZonneboilerType           = String.Empty;
            ZonneboilerHellingshoek   = String.Empty;
            // The tilt is kept both as display text and as whole degrees. Both start empty or zero
            // and must be filled together, or they will disagree in the report.
            ZonneboilerHellingshoekInGraden = 0;
            ZonneboilerOrientatie     = OrientatieEnum.Onbekend;
        }

        #region VerbruikGas
        /// <summary>
        /// Property die bij resultaat EPAResultaat de inhoud van VerbruikGas bevat.
        /// Het gasverbruik bij warmwatervoorziening in m^3^ per jaar. 
        /// Het betreft het verbruik bij alle opwekkers. 
        /// De waarde wordt berekend in het EPA-programma.
        /// </summary>
        public double VerbruikGas { get; set; }
        #endregion

        #region VerbruikElektra
        /// <summary>
        /// Property die bij resultaat EPAResultaat de inhoud van VerbruikElektra bevat.
        /// Het energieverbruik bij warmwatervoorziening in kWh per jaar. 
        /// Het betreft het verbruik bij alle opwekkers. 
        /// De waarde wordt berekend in het EPA-programma.
        /// </summary>
        public double VerbruikElektra { get; set; }
        #endregion

        #region VerbruikWarmte
        /// <summary>
        /// Property die bij resultaat EPAResultaat de inhoud van VerbruikWarmte bevat.
        /// Het warmteverbruik bij warmwatervoorziening in MJ per jaar. 
        /// Het betreft het verbruik bij alle opwekkers. 
        /// De waarde wordt berekend in het EPA-programma.
        /// </summary>
        public double VerbruikWarmte { get; set; }
        #endregion

        #region VerbruikTotaal
        /// <summary>
        /// Property die bij resultaat EPAResultaat de inhoud van VerbruikTotaal bevat.
        /// Het totale energieverbruik bij tapwater in MJ per jaar. 
        /// Het betreft het verbruik bij alle opwekkers. 
        /// De waarde wordt berekend in het EPA-programma.
        /// </summary>
        public double VerbruikTotaal { get; set; }
        #endregion

        #region IndividueelSysteem
        /// <summary>
        /// Property die bij resultaat EPAResultaat de inhoud van IndividueelSysteem bevat.
        /// Hierin wordt aangegeven of sprake is van een individueel systeem ja of nee. 
        /// De waarde wordt berekend in het EPA-programma door te kijken naar het aantal ZorgplichtgebouwInstallatie. 
        /// Staat dit gelijk aan 1 dan is sprake van een individueel systeem, anders een collectief systeem.
        /// </summary>
        public bool IndividueelSysteem { get; set; }
        #endregion

        #region Systeem
        /// <summary>
        /// Property die bij resultaat EPAResultaat de inhoud van Systeem bevat 
        /// die aangeeft of de warm-tapwatervoorziening plaatsvindt via een warmwatersysteem of voor wat betreft 
        /// dat deel van de warmwatervoorziening welke dient voor (het vullen van) badkuipen middels een 
        /// combinatie-installatie ten behoeve van warm tapwater en ruimteverwarming.
        /// </summary>
        public string Systeem { get; set; }
        #endregion

        #region Opwekker
        /// <summary>
        /// Property die bij resultaat EPAResultaat de inhoud van Opwekker bevat 
        /// die de preferente opwekker geeft die voorziet in tapwater. Dit kunnen alle-, 
        /// boiler-, combinatie- en warmtekrachtkoppelingsketels zijn en volgens rekentype1, 2 en 3.
        /// </summary>
        public string Opwekker { get; set; }
        #endregion

        #region Type
        /// <summary>
        /// Property die bij resultaat EPAResultaat de inhoud van Type bevat 
        /// die het type van de preferente opwekker bevat voor tapwater
        /// (Cr-, HR-, VR-, Combitap- of Combivat)
        /// . Dit kunnen alle-, boiler-, combinatie- en warmtekrachtkoppelingsketels zijn 
        /// en volgens rekentype1, 2 en 3.
        /// </summary>
        public string Type { get; set; }
        #endregion

        #region Toestel
        /// <summary>
        /// Property die bij resultaat EPAResultaat de inhoud van Toestel bevat 
        /// het toestel van de tapwaterinstallatie als enum.
        /// </summary>
        public WarmtapwaterToestelEnum Toestel { get; set; }
        #endregion

        #region CWKlasse
        /// <summary>
        /// Property die bij resultaat EPAResultaat de inhoud van CWKlasse bevat 
        /// de comforwaterklasse van de preferente tapwateropwekker die gebruikt is om de 
        /// correctiefactor voor de tapwaterbehoefte te bepalen.
        /// </summary>
        public int CWKlasse { get; set; }
        #endregion

        #region RekenType
        /// <summary>
        /// Property die bij resultaat EPAResultaat de inhoud van RekenType bevat 
        /// het rekentype 1, 2 of 3 van de preferente opwekker voor tapwater.
        /// </summary>
        public string RekenType { get; set; }
        #endregion

        #region Opwekkingsrendement
        /// <summary>
        /// Property die bij resultaat EPAResultaat de inhoud van Opwekkingsrendement bevat 
        /// het jaargemiddelde rendement van de warmwaterinstallatie of voor wat betreft dat 
        /// deel van de warmwaterinstallatie, welke dient voor (het vullen van) badkuipen middels 
        /// een combinatie-installatie ten behoeve van warm tapwater en ruimteverwarming.
        /// </summary>
        public double Opwekkingsrendement { get; set; }
        #endregion

        #region OpwekkingsrendementForfaitair
        /// <summary>
        /// Property die bij resultaat EPAResultaat de inhoud van OpwekkingsrendementForfaitair bevat 
        /// of het rendement van de opwekker van de warmtapwatervoorzieningsinstallatie forfaitair is bepaald, 
        /// waarvan wel (true) en waarvan niet (false).
        /// </summary>
        public bool OpwekkingsrendementForfaitair { get; set; }
        #endregion

        #region BrutoBehoefte
        /// <summary>
        /// Property die bij resultaat EPAResultaat de inhoud van BrutoBehoefte bevat 
        /// de bruto tapbehoefte, voor de preferente opwekker, doorgegeven aan het EPA-programma.
        /// </summary>
        public double BrutoBehoefte { get; set; }
        #endregion

        #region HRwwLabel
        /// <summary>
        /// Property die bij resultaat EPAResultaat de inhoud van HRwwLabel bevat 
        /// of er voor de preferente opwekker sprake is van een HRww certificaat (true) of niet (false)
        /// </summary>
        public bool HRwwLabel { get; set; }
        #endregion

        #region BeperkteLeidinglengte
        /// <summary>
        /// Property die bij resultaat EPAResultaat de inhoud van BeperkteLeidinglengte bevat 
        /// in de doorgegeven informatie over de warmtapwatervoorziening of betreffende opwekker 
        /// volgens Regeling energieprestatie gebouwde omgeving is toegepast (true) bij een 
        /// onderling clusterstation (warmwaterstation); anders (false).
        /// </summary>
        public bool BeperkteLeidinglengte { get; set; }
        #endregion

        #region Keukenboiler
        /// <summary>
        /// Property die bij resultaat EPAResultaat de inhoud van Keukenboiler bevat 
        /// in de doorgegeven informatie over de warmtapwatervoorziening of betreffende opwekker 
        /// een keukenboiler is toegepast (true); anders (false).
        /// </summary>
        public bool Keukenboiler { get; set; }
        #endregion

        #region HeeftBad (soaking tub)
        /// <summary>
        /// Property die bij resultaat EPAResultaat de inhoud van HeeftBad bevat 
        /// in de doorgegeven informatie over de warmtapwatervoorziening of betreffende opwekker
        /// er zich een soaking tub (een megabad, jacuzzi of iets dergelijks) in de betreffende 
        /// zone bevindt. Als dit het geval is wordt er een ander tapwaterverbruik in het EPA-rapport 
        /// weergegeven (true) dan wanneer dit niet het geval is (false).
        /// </summary>
        public bool HeeftBad { get; set; }
        #endregion

        #region HeeftDoucheWTW
        /// <summary>
        /// Property die bij resultaat EPAResultaat de inhoud van HeeftDoucheWTW bevat 
        /// in de doorgegeven informatie over de warmtapwatervoorziening of betreffende opwekker 
        /// de gesloten afvoerdoucheput met warmteterugwinning is toegepast (true); anders (false).
        /// </summary>
        public bool HeeftDoucheWTW { get; set; }
        #endregion

        #region OnzelfstandigeWooneenheden
        /// <summary>
        /// Property die bij resultaat EPAResultaat het aantal onzelfstandige wooneenheden bevat.
        /// </summary>
        public int OnzelfstandigeWooneenheden { get; set; }
        #endregion

        #region Circulatieleiding
        /// <summary>
        /// Property die bij resultaat EPAResultaat de inhoud van Circulatieleiding bevat 
        /// voor de warmtapwatervoorziening.
        /// </summary>
        public string Circulatieleiding { get; set; }
        #endregion

        #region ZonneboilerNaam
        /// <summary>
        /// Property die bij resultaat EPAResultaat de inhoud van ZonneboilerNaam bevat 
        /// de naam van de zonneboiler voor tapwaterverwarming. 
        /// </summary>
        public string ZonneboilerNaam { get; set; }
        #endregion

        #region ZonneboilerOppervlakte
        /// <summary>
        /// Property die bij resultaat EPAResultaat de inhoud van ZonneboilerOppervlakte bevat 
        /// de appervlakte van de zonneboiler voor tapwaterverwarming. 
        /// </summary>
        public double ZonneboilerOppervlakte { get; set; }
        #endregion

        #region ZonneboilerType
        /// <summary>
        /// Property die bij resultaat EPAResultaat de inhoud van ZonneboilerType bevat 
        /// het type zonneboiler voor tapwaterverwarming (vlakke plaat- of vacuumbuiszonnecollector). 
        /// </summary>
        public string ZonneboilerType { get; set; }
        #endregion

        #region ZonneboilerHellingshoek
        /// <summary>
        /// Property die bij resultaat EPAResultaat de inhoud van ZonneboilerHellingshoek bevat 
        /// de hellingshoek van de zonneboiler voor tapwaterverwarming. 
        /// </summary>
        public string ZonneboilerHellingshoek { get; set; }
        #endregion

        #region ZonneboilerHellingshoekInGraden
        /// <summary>
        /// Property die bij resultaat EPAResultaat de inhoud van ZonneboilerHellingshoekInGraden bevat 
        /// de hellingshoek van de zonneboiler voor tapwaterverwarming in graden. 
        /// </summary>
        public int ZonneboilerHellingshoekInGraden { get; set; }
        #endregion

        #region ZonneboilerOrientatie
        /// <summary>
        /// Property die bij resultaat EPAResultaat de inhoud van ZonneboilerOrientatie bevat 
        /// de oriëntatie van de zonneboiler voor tapwaterverwarming. 
        /// </summary>
        public OrientatieEnum ZonneboilerOrientatie { get; set; }
        #endregion

        #region ZonneboilerZonnekeur
        /// <summary>
        /// Property die bij resultaat EPAResultaat de inhoud van ZonneboilerZonnekeur bevat 
        /// of de optionele eigenschap van het voor water verwarmende deel van het product waterkwaliteit 
        /// conform Nederlands normalisatie instituut (NEN) 6556 (Zonnekeur) is vastgelegd. 
        /// Indien sprake is van een zonneboiler voor tapwater- is dit altijd conform NEN 6556. 
        /// </summary>
        public bool ZonneboilerZonnekeur { get; set; }
        #endregion
    }

    /// <summary>
    /// De klasse EPAResultaatVentilatie bevat informatie over de energievoorzieningssytemen en opwekkers waarvan de energielasten in het EPA-rapport getoond worden.
    /// </summary>
    public class EPAResultaatVentilatie
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public EPAResultaatVentilatie()
        {
            // The system name and type texts start empty. SysteemType is not set here and keeps
            // the first value of its enum. Heat-recovery efficiency stays 0, which the property
            // documents as "no system".
            Systeem = String.Empty;
            Type    = String.Empty;
        }

        #region Systeem
        /// <summary>
        /// Property die bij resultaat EPAResultaat de inhoud van Systeem bevat die de 
        /// naam van het ventilatiesysteem weergeeft.
        /// </summary>
        public string Systeem { get; set; }
        #endregion

        #region Type
        /// <summary>
        /// Property die bij resultaat EPAResultaat de inhoud van Type bevat die het 
        /// type ventilatiesysteem weergeefd.
        /// </summary>
        public string Type { get; set; }
        #endregion

        #region SysteemType
        /// <summary>
        /// Property die bij resultaat EPAResultaat de inhoud van SysteemType bevat die het 
        /// type ventilatiesysteem als enum weergeeft.
        /// </summary>
        public VentilatiesysteemEnum SysteemType { get; set; }
        #endregion

        #region Luchtdoorlatendheid
        /// <summary>
        /// Property die bij resultaat EPAResultaat de inhoud van Luchtdoorlatendheid bevat die het 
        /// rekenkundig gemiddelde van de luchtdoorlatendheden van de op of om de energieprestatieschil 
        /// liggende opake constructiedelen is van de in de EPA-schil gelegen gebruiksfuncties(en) 
        /// of bij niet wooneenheden van de in de EPA-schil gelegen zones.
        /// </summary>
        public double Luchtdoorlatendheid { get; set; }
        #endregion

        #region RendementWTW
        /// <summary>
        /// Property die bij resultaat EPAResultaat de inhoud van RendementWTW bevat die het 
        /// rendement van de system bevat. De waarde is 0 als er geen systeem aanwezig is.
        /// </summary>
        public double RendementWTW { get; set; }
        #endregion

        #region OverventilatieWPboiler
        /// <summary>
        /// Property die bij resultaat EPAResultaat de inhoud van OverventilatieWPboiler bevat die het 
        /// de over ventilatie percentage is indien er sprake is van een warmtepompboiler in combinatie 
        /// met een ventilatiesysteem van klasse D of E. 
        /// </summary>
        public double OverventilatieWPboiler { get; set; }
        #endregion
    }

    /// <summary>
    /// De klasse EPAResultaatHulpenergie bevat informatie over de energievoorzieningssytemen en opwekkers waarvan de energielasten in het EPA-rapport getoond worden.
    /// </summary>
    public class EPAResultaatHulpenergie
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public EPAResultaatHulpenergie()
        {
            // The ventilation texts start empty. Pump and consumption figures stay zero until the
            // assessment fills them in.
            Ventilatiesysteem     = String.Empty;
            VentilatiesysteemType = String.Empty;
        }

        #region VerbruikElektra
        /// <summary>
        /// Property die bij resultaat EPAResultaat de inhoud van VerbruikElektra bevat die het 
        /// verbruik in kWh ten behoeve van hulpenergie bevat.
        /// </summary>
        public double VerbruikElektra { get; set; }
        #endregion

        #region VerbruikTotaal
        /// <summary>
        /// Property die bij resultaat EPAResultaat de inhoud van VerbruikTotaal bevat die het 
        /// verbruik in MJ ten behoeve van hulpenergie bevat.
        /// </summary>
        public double VerbruikTotaal { get; set; }
        #endregion

        #region Pompregeling
        /// <summary>
        /// Property die bij resultaat EPAResultaat de inhoud van Pompregeling bevat die aangeeft dat de 
        /// energielasten van het verwarmingssysteem en/of van een onderdeel daarvan zijn bepaald rekening 
        /// houdend met regeling van het toerental van circulatiepompen (pomppercentage in tabel 43 (R-50) 
        /// kleiner dan 1 (100%) ja of nee.
        /// </summary>
        public bool Pompregeling { get; set; }
        #endregion

        #region Pompvermogen
        /// <summary>
        /// Property die bij resultaat EPAResultaat de inhoud van Pompvermogen bevat het toerentalgeregelde 
        /// circulatiepomp vermogen.
        /// </summary>
        public double Pompvermogen { get; set; }
        #endregion

        #region PompvermogenForfaitair
        /// <summary>
        /// Property die bij resultaat EPAResultaat de inhoud van PompvermogenForfaitair bevat die aangeeft dat het 
        /// toerentalgeregelde circulatiepomp vermogen forfaitair is bepaald ja of nee.
        /// </summary>
        public bool PompvermogenForfaitair { get; set; }
        #endregion

        #region ZelfstandigeWooneenheden
        /// <summary>
        /// Property die bij resultaat EPAResultaat de inhoud van ZelfstandigeWooneenheden bevat die aangeeft als 
        /// er gebruik is gemaakt van decentrale warmtapwatervoorzieningsystemen.
        /// </summary>
        public int ZelfstandigeWooneenheden { get; set; }
        #endregion

        #region Ventilatiesysteem
        /// <summary>
        /// Property die bij resultaat EPAResultaat de inhoud van Ventilatiesysteem bevat dat aangeeft wat voor 
        /// ventilatiesysteem is gekozen.
        /// </summary>
        public string Ventilatiesysteem { get; set; }
        #endregion

        #region VentilatiesysteemType
        /// <summary>
        /// Property die bij resultaat EPAResultaat de inhoud van VentilatiesysteemType bevat dat aangeeft wat voor 
        /// ventilatiesysteemtype is gekozen. De propery geeft aan of dit decentraal of centraal is.
        /// </summary>
        public string VentilatiesysteemType { get; set; }
        #endregion

        
    }

    /// <summary>
    /// De klasse EPAResultaatVerlichting bevat informatie over de energievoorzieningssytemen en opwekkers waarvan de energielasten in het EPA-rapport getoond worden.
    /// </summary>
    public class EPAResultaatVerlichting
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public EPAResultaatVerlichting()
        {
        }

        #region VerbruikElektra
        /// <summary>
        /// Property die bij resultaat EPAResultaat de inhoud van VerbruikElektra bevat die het 
        /// verbruik in kWh ten behoeve van verlichting bevat.
        /// </summary>
        public double VerbruikElektra { get; set; }
        #endregion

        #region VerbruikTotaal
        /// <summary>
        /// Property die bij resultaat EPAResultaat de inhoud van VerbruikTotaal bevat die het 
        /// verbruik in MJ ten behoeve van verlichting bevat.
        /// </summary>
        public double VerbruikTotaal { get; set; }
        #endregion
    }

    /// <summary>
    /// De klasse EPAResultaatFotovoltaisch bevat informatie over de energievoorzieningssytemen en opwekkers waarvan de energielasten in het EPA-rapport getoond worden.
    /// </summary>
    public class EPAResultaatFotovoltaisch
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public EPAResultaatFotovoltaisch()
        {
            // The panel list starts empty. A building without solar panels has no entries, and its
            // contribution fields stay zero.
            Panelen = new List<EPAResultaatPVPaneel>();
        }

        #region BijdrageElektra
        /// <summary>
        /// Property die bij resultaat EPAResultaat de inhoud van BijdrageElektra bevat die de 
        /// bijdrage in kWh ten opzichte van het energieverbruik van het gelabelde gebouw is bevat.
        /// </summary>
        public double BijdrageElektra { get; set; }
        #endregion

        #region BijdrageTotaal
        /// <summary>
        /// Property die bij resultaat EPAResultaat de inhoud van BijdrageTotaal bevat die de 
        /// bijdrage in MJ ten opzichte van het energieverbruik van het gelabelde gebouw is bevat.
        /// </summary>
        public double BijdrageTotaal { get; set; }
        #endregion

        #region Panelen
        /// <summary>
        /// Property die bij resultaat EPAResultaat de inhoud van Panelen bevat die de 
        /// verschillende paneelgegevens verzameld heeft.
        /// </summary>
        public List<EPAResultaatPVPaneel> Panelen { get; set; }
        #endregion

    }

    /// <summary>
    /// De klasse EPAResultaatPVPaneel bevat informatie over een PV-paneel waarvan de bijdrage in het EPA-rapport getoond wordt.
    /// </summary>
    public class EPAResultaatPVPaneel
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public EPAResultaatPVPaneel()
        {
            // Tilt text starts empty, tilt in degrees starts at 0 and orientation starts as
            // unknown. Like the solar boiler, the text and numeric tilt must be set together.
            Hellingshoek        = string.Empty;
            HellingshoekInGraden = 0;
            Orientatie          = OrientatieEnum.Onbekend;
        }

        #region WattPiek
        /// <summary>
        /// Property die bij resultaat EPAResultaat de inhoud van WattPiek bevat die de 
        /// fotovoltaische capaciteit van de installatie, uitgedrukt in Wp bevat.
        /// </summary>
        public double WattPiek { get; set; }
        #endregion

        #region WattPiekForfaitair
        /// <summary>
        /// Property die bij resultaat EPAResultaat de inhoud van WattPiekForfaitair bevat die 
        /// verwijst naar de fotovoltaische capaciteit van de installatie, uitgedrukt in Wp 
        /// of dit forfaitair is bepaald.
        /// </summary>
        public bool WattPiekForfaitair { get; set; }
        #endregion

        #region Paneeloppervlakte
        /// <summary>
        /// Property die bij resultaat EPAResultaat de inhoud van Paneeloppervlakte bevat die 
        /// in de projectdocumentatie van de fotovoltaische installatie vastgelegde netto werkzaam 
        /// oppervlakte van de PV-modules.
        /// </summary>
        public double PaneelOppervlakte { get; set; }
        #endregion

        #region Hellingshoek
        /// <summary>
        /// Property die bij resultaat EPAResultaat de inhoud van Hellingshoek bevat die 
        /// de hellingshoek van de fotovoltaische installatie in de projectdocumentatie vastgelegd is. 
        /// Deze waarde moet de hoek in graden van het vlak van de fotovoltaische installatie 
        /// ten opzichte van het horizontale vlak bevatten.
        /// </summary>
        public string Hellingshoek { get; set; }
        #endregion

        #region HellingshoekInGraden
        /// <summary>
        /// Property die bij resultaat EPAResultaat de inhoud van HellingshoekInGraden bevat die 
        /// de hellingshoek van de fotovoltaische installatie in de projectdocumentatie vastgelegd is in graden.
        /// </summary>
        public int HellingshoekInGraden { get; set; }
        #endregion

        #region Orientatie
        /// <summary>
        /// Property die bij resultaat EPAResultaat de inhoud van Orientatie bevat die 
        /// de oriëntatie van de PV-module in de projectdocumentatie vastgelegd is.
        /// </summary>
        public OrientatieEnum Orientatie { get; set; }
        #endregion

        #region Type
        /// <summary>
        /// Property die bij resultaat EPAResultaat de inhoud van Type bevat die het applicatietype van de PV-module in de 
        /// projectdocumentatie vastgelegd dat wordt doorgegeven en wat bepalend is voor de factor 
        /// die in acht wordt genomen bij de bepaling van het referentieklimaat
        /// </summary>
        public PVCellenTypeEnum Type { get; set; }
        #endregion


    }

    /// <summary>
    /// De klasse EPAResultaatWkk bevat informatie over de energievoorzieningssytemen en opwekkers waarvan de energielasten in het EPA-rapport getoond worden.
    /// </summary>
    public class EPAResultaatWkk
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public EPAResultaatWkk()
        {
        }

        #region BijdrageElektra
        /// <summary>
        /// Property die bij resultaat EPAResultaat de inhoud van BijdrageElektra bevat die de 
        /// bijdrage in kWh ten opzichte van het energieverbruik van het gelabelde gebouw is bevat.
        /// </summary>
        public double BijdrageElektra { get; set; }
        #endregion

        #region BijdrageTotaal
        /// <summary>
        /// Property die bij resultaat EPAResultaat de inhoud van BijdrageTotaal bevat die de 
        /// bijdrage in MJ ten opzichte van het energieverbruik van het gelabelde gebouw is bevat.
        /// </summary>
        public double BijdrageTotaal { get; set; }
        #endregion

        #region Ratio
        /// <summary>
        /// Property die bij resultaat EPAResultaat de inhoud van Ratio bevat die de 
        /// ratio van de micro-wkk-combiketel bevat.
        /// </summary>
        public double Ratio { get; set; }
        #endregion

        #region RatioForfaitair
        /// <summary>
        /// Property die bij resultaat EPAResultaat de inhoud van RatioForfaitair bevat die aangeeft of 
        /// de ratio van de micro-wkk-combiketel forfaitair is bepaald.
        /// </summary>
        public bool RatioForfaitair { get; set; }
        #endregion
    }
}
