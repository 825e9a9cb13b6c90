/*
 * Collects a cooling generator's properties from the building model: presence, name, a
 * compressor-machine type code from 0 to 5, a low-temperature flag, use temperature and daily use.
 * It also records whether auxiliary energy is included in the efficiency, the dry-cooler and
 * closed-circuit flags, and whether the same machine also heats. Only the preferred generator id
 * drives Initialiseer. The type code comes from the "type" text, combined with the
 * "temperatuurniveau" text when that property can be read. Efficiency, nominal power and presence
 * can also be set from outside through setters. DhKoelingOpwekkerOptieType registers the group as
 * KoelingOpwekker.
 */
using DhGebouwModel;
using Regelgeving.NEN7120;
using Regelgeving.NEN7120Data;
using RegelgevingData;
using System;
using System.Linq;

namespace Regelgeving.EPGOptimalisatie
{
    /// <summary>
    /// 
    /// Optie Koelingopwekker
    /// </summary>
    public class DhKoelingOpwekkerOptie : SelvaToOptie
    {
        #region Privélden

        /// <summary>
        /// Derived in Initialiseer from the "temperatuurniveau" text or, when that property is
        /// absent, from the "type" text.
        /// </summary>
        bool mIsLageTemperatuur;
        /// <summary>
        /// Efficiency and power start at zero and are not read by Initialiseer; only their setters
        /// change them.
        /// </summary>
        double mOpwekkingsRendement;
        double mNominaalVermogen;
        KoelsysteemEnum mTypeToestel;
        EnergiedragerEnum mEnergieDrager;
        double mGebruiksTemperatuur;
        double mDagelijksGebruik;
        /// <summary>
        /// Stays -1 when no preferred generator is given; otherwise Initialiseer sets a value from
        /// 0 to 5.
        /// </summary>
        int mTypeCompressieKoelMachine;
        bool mHulpEnergieInRendement;
        bool mIsDrogeKoeler;
        bool mHeeftGeslotenCircuit;
        bool mIsOpwekkerVerwarming;
        bool mIsAanwezig;

        #endregion Privélden            

        #region Constructoren

        /// <summary>
        /// Public constructor
        /// </summary>
        public DhKoelingOpwekkerOptie()
            : base()
        {
            this.mIsLageTemperatuur = false;                      
            this.mOpwekkingsRendement = 0;
            this.mNominaalVermogen = 0;
            this.mTypeToestel = KoelsysteemEnum.GeenOpgegeven;
            this.mEnergieDrager = EnergiedragerEnum.GeenOpgegeven;
            this.mGebruiksTemperatuur = 0;
            this.mDagelijksGebruik = 0;
            this.mTypeCompressieKoelMachine = -1; // Bebruikt voor afkoelvermogen berekening : tabel9.1
            this.mHulpEnergieInRendement = false; // Bepaald de vraag naa hulpenergie
            this.mIsDrogeKoeler = false; // droge koeler Tabel 14k
            this.mHeeftGeslotenCircuit= false; //Tabel 14k

            this.mIsOpwekkerVerwarming = false; // Is de opwekker voor ook de verwarming
            this.mIsAanwezig = false;
        }

        #endregion Constructoren

        #region Properties

        /// <summary>
        /// 
        /// Indicatie van het temperatuurniveau
        /// </summary>
        public bool IsLageTemperatuur { get { return this.mIsLageTemperatuur; } }

        /// <summary>
        /// 
        /// Opwekkingsrendement 
        /// </summary>
        public double OpwekkingsRendement { 
            get { return this.mOpwekkingsRendement; }
            set { this.mOpwekkingsRendement = value; }
        }

        /// <summary>
        /// 
        /// Nominaal vermogen van de opwekker
        /// </summary>
        public double NominaalVermogen { 
            get { return this.mNominaalVermogen; } 
            set { this.mNominaalVermogen = value; }
        }

        /// <summary>
        /// 
        /// Type toestel
        /// </summary>
        public KoelsysteemEnum TypeToestel { get { return this.mTypeToestel; } }

        /// <summary>
        /// 
        /// Energiedrager van de opwekker
        /// </summary>
        public EnergiedragerEnum EnergieDrager { get { return this.mEnergieDrager; } }

        /// <summary>
        /// 
        /// Gebruikstemperatuur in graden Celsius
        /// </summary>
        public double GebruiksTemperatuur { get { return this.mGebruiksTemperatuur; } }

        /// <summary>
        /// 
        /// Dagelijks gebruik ? in uren
        /// </summary>
        public double DagelijksGebruik { get { return this.mDagelijksGebruik; } }

        /// <summary>
        /// 
        /// Type toestel
        /// </summary>
        public int TypeCompressieKoelMachine { get { return this.mTypeCompressieKoelMachine; } }

        /// <summary>
        /// 
        /// Indicator of het rendement ook de hulpenergie bevat
        /// </summary>
        public bool HulpEnergieInRendement { get { return this.mHulpEnergieInRendement; } }

        /// <summary>
        /// 
        /// Indicator of het toestel een droge koeler is
        /// </summary>
        public bool IsDrogeKoeler { get { return this.mIsDrogeKoeler; } }

        /// <summary>
        /// 
        /// Indicator of het toestel een gesloten koelcircuit heeft
        /// </summary>
        public bool HeeftGeslotenCircuit { get { return this.mHeeftGeslotenCircuit; } }
        
        /// <summary>
        /// 
        /// Indicator of de koelmachine ook de opwekker voor verwarming is
        /// </summary>
        public bool IsOpwekkerVerwarming { get { return this.mIsOpwekkerVerwarming; } }
        /// <summary>
        /// 
        /// Indicator of de opwekker aanwezig is
        /// </summary>
        public bool IsAanwezig
        {
            get { return this.mIsAanwezig; }
            set { this.mIsAanwezig = value; }
        }

        #endregion Properties

        #region Methodes

        #region Initialisatie

        /// <summary>
        /// 
        /// Bepaal de initiele staat van het object
        /// </summary>
        /// <param name="GebouwModel"></param>
        /// <param name="PreferenteOpwekkerId"></param>
        public void Initialiseer(DhGebouwModel.DhGebouwModel GebouwModel, Guid SysteemId, Guid PreferenteOpwekkerId, Guid NietPreferenteOpwekkerId)
        {
            // An empty preferred id leaves every field at its constructor value, including type
            // code -1 and IsAanwezig false.
            if (PreferenteOpwekkerId != Guid.Empty)
            {
                this.mIsAanwezig = true;
                this.Naam = GebouwModel.GeefInstantieNaam(PreferenteOpwekkerId);
                // Code 0 is the default and is kept whenever neither text matches a known phrase.
                this.mTypeCompressieKoelMachine = 0; // Lucht-water compressieketel machine
                string TemperatuurNiveauString = string.Empty;
                string UitvoeringString = string.Empty;
                // The "type" text is read first because both branches below need it. Whether the
                // "temperatuurniveau" read succeeds decides which branch runs.
                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, PreferenteOpwekkerId, "type", out UitvoeringString, null);
                if (RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, PreferenteOpwekkerId, "temperatuurniveau", out TemperatuurNiveauString, null))
                {
                    // Any level text containing "lt", in any case, marks low temperature.
                    this.mIsLageTemperatuur = TemperatuurNiveauString.ToLower().Contains("lt");

                    // Codes come in pairs: the type text picks the base code 0, 2 or 4, and an
                    // exact level text of "ht" adds one. For example, "Verdampingscondensor of
                    // natte koeltoren" with level "HT" gives 3, and with level "LT" gives 2.
                    if (UitvoeringString.ToLower() == "geen verdere specificaties")
                    {
                        this.mTypeCompressieKoelMachine = 0;
                        if (TemperatuurNiveauString.ToLower() == "ht")
                        {
                            this.mTypeCompressieKoelMachine = 1;
                        }                        
                    }
                    else if (UitvoeringString.ToLower() == "verdampingscondensor of natte koeltoren")
                    {
                        this.mTypeCompressieKoelMachine = 2;
                        if (TemperatuurNiveauString.ToLower() == "ht")
                        {
                            this.mTypeCompressieKoelMachine = 3;
                        }
                    }
                    else if (UitvoeringString.ToLower() == "lage temperatuur koudebron")
                    {
                        this.mTypeCompressieKoelMachine = 4;
                        if (TemperatuurNiveauString.ToLower() == "ht")
                        {
                            this.mTypeCompressieKoelMachine = 5;
                        }
                    }                    
                }
                else
                {
                    // Without a level property, the HT information is carried in the type text
                    // itself. The generator counts as low temperature unless the text contains
                    // "ht-afgifte", and the codes follow the same 0 to 5 scheme; for example,
                    // "ht-afgiftesysteem en lage temperatuur koudebron" gives 5.
                    this.mIsLageTemperatuur = !UitvoeringString.ToLower().Contains("ht-afgifte");
                    if(UitvoeringString.ToLower() == "geen verdere specificaties")
                    {
                        this.mTypeCompressieKoelMachine = 0; 
                    }                    
                    else if(UitvoeringString.ToLower() == "ht-afgiftesysteem")
                    {
                        this.mTypeCompressieKoelMachine = 1;
                    }
                    else if(UitvoeringString.ToLower() == "verdampingscondensor of natte koeltoren")
                    {
                        this.mTypeCompressieKoelMachine = 2;
                    }
                    else if (UitvoeringString.ToLower() == "ht-afgiftesysteem en verdampingscondensor of natte koeltoren")
                    {
                        this.mTypeCompressieKoelMachine = 3;
                    }
                    else if (UitvoeringString.ToLower() == "lage temperatuur koudebron")
                    {
                        this.mTypeCompressieKoelMachine = 4;
                    }
                    else if (UitvoeringString.ToLower() == "ht-afgiftesysteem en lage temperatuur koudebron")
                    {
                        this.mTypeCompressieKoelMachine = 5;
                    }
                }
                // Falls back to 24 when the use temperature cannot be read.
                if(!RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, PreferenteOpwekkerId, "gebruikstemperatuur", out this.mGebruiksTemperatuur, null))
                {
                    this.mGebruiksTemperatuur = 24;
                }                 
                // Unlike the use temperature, daily use gets no fallback here.
                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, PreferenteOpwekkerId, "dagelijks gebruik", out this.mDagelijksGebruik, null);
                // This flag decides whether the two reads just below run, so it must be read
                // before them.
                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, PreferenteOpwekkerId, "rendement incl. hulpenergie", out this.mHulpEnergieInRendement, null);
                // These two texts are read only when auxiliary energy is not included in the
                // efficiency. The values read set the dry cooler and closed circuit indicators.
                if(!this.mHulpEnergieInRendement)
                {
                    string KoelerUitvoeringString = string.Empty;
                    string CircuitString = string.Empty;
                    RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, PreferenteOpwekkerId, "uitvoering", out KoelerUitvoeringString, null);
                    RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, PreferenteOpwekkerId, "koelcircuit", out CircuitString, null);
                    this.mIsDrogeKoeler = KoelerUitvoeringString.ToLower().Contains("droge koeler");
                    this.mHeeftGeslotenCircuit = CircuitString.ToLower().Contains("gesloten");
                }
                            
                // Heating use is checked through ModelOpbouw for the preferred generator only.
                ModelOpbouw GebouwInfo = new ModelOpbouw(GebouwModel);
                // Bepaal of de koelmachine ook wordt gebruikt om te verwarmen
                this.mIsOpwekkerVerwarming = GebouwInfo.IsOpwekkerVerwarming(PreferenteOpwekkerId);
            }
        }
               

        #endregion Initialisatie

        #endregion Methodes
    }

    /// <summary>
    /// 
    /// Optiegroep voor koelopwekkers
    /// 
    /// </summary>
    public class DhKoelingOpwekkerOptieType : SelvaToOptieType
    {
        /// <summary>
        /// Registers the cooling generator option group under
        /// EPGOptimalisatieOptieType.KoelingOpwekker.
        /// </summary>
        public DhKoelingOpwekkerOptieType()
            : base(EPGOptimalisatieOptieType.KoelingOpwekker)
        {
            this.Naam = "Koeling opwekker";
        }
    }
}
