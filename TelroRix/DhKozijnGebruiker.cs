using DhDbData;

namespace TelroRix
{
    /// <summary>
    /// De interface voor het zetten van instellingen voor het kozijnmodel.
    /// </summary>
    /// <remarks>Default in deze klasse staan als 'voorlopig default waardes' omdat nog niet alles instelbaar is.</remarks>
    internal class DhKozijnGebruiker : IDhKozijnUser
    {
        /// <summary>
        /// None of the setters check their values. Zero, negative, empty or null values are stored
        /// exactly as given, and callers must keep them in range themselves.
        /// </summary>
        private double? mProfielBreedte;
        private double mProfielBreedteTolerantie;
        private string mActieveSerie;
        private double mBreedteSegment;
        private double mHoogteSegment;
        private int mGlasdikte;
        private int mKolommen;
        private int mRijen;
        private int mSplitterAfstand;
        private bool mSerieAutoLaden;
        private bool mUndoRedoAan;
        private bool mMultiThreads;
        private bool mLockRaam;
        private bool mLockDeur;
        private bool mAutoMergeGridVlakken;
        private bool mProfielSamensmelten3D;
        /// <summary>
        /// Grid cell sizes are decimal while segment sizes are double, so combining them requires
        /// an explicit conversion.
        /// </summary>
        private decimal mGridCelBreedte;
        private decimal mGridCelHoogte;
        private string mMerkVoorvoegsel;
        private decimal mAfstandDoorsnede;
        private decimal mAfstandPlattegrond;
        private bool mMaakOntwerpKozijn;
        private bool mOntwerpkozijnMetRekpunten;
        private bool mMaakProfielGaten;

        /// <summary>
        /// Nieuwe instantie
        /// </summary>
        internal DhKozijnGebruiker()
        {
            // Defaults are set through the properties, so every field starts from a known value
            // except MerkVoorvoegsel. That one is never set here and stays null until assigned.
            ActieveSerie = null;
            // Undo/redo and multithreading start switched off, while window and door faces start
            // locked.
            UndoRedoAan = false;
            MultiThreads = false;
            LockRaam = true;
            LockDeur = true;
            AutoMergeGridVlakken = true;
            BreedteSegment = 2000;
            Glasdikte = 21;
            GridCelBreedte = 1000;
            GridCelHoogte = 1000;
            HoogteSegment = 3000;
            Kolommen = 2;
            // ProfielBreedte is nullable so that an unset width can be expressed, but the
            // constructor always gives it a value.
            ProfielBreedte = 70;
            ProfielBreedteTolerantie = 15;
            ProfielSamensmelten3D = true;
            Rijen = 3;
            SerieAutoLaden = true;
            SplitterAfstand = 740;
            MaakOntwerpKozijn = false;
            OntwerpkozijnMetRekpunten = false;
            MaakProfielGaten = true;
            AfstandPlattegrond = 1100;
            AfstandDoorsnede = 500;
        }

        /// <summary>
        /// De gebruiker geeft zelf een profielbreedte op.
        /// </summary>
        public double? ProfielBreedte
        {
            get
            {
                return mProfielBreedte;
            }
            set
            {
                mProfielBreedte = value;
            }
        }

        /// <summary>
        /// De tolerantie van de profielbreedte.
        /// </summary>
        public double ProfielBreedteTolerantie
        {
            get
            {
                return mProfielBreedteTolerantie;
            }
            set
            {
                mProfielBreedteTolerantie = value;
            }
        }

        /// <summary>
        /// Huidig bewerkte serie met profielen.
        /// </summary>
        public string ActieveSerie
        {
            get
            {
                return mActieveSerie;
            }
            set
            {
                mActieveSerie = value;
            }
        }

        /// <summary>
        /// Breedte voor de opbouw op het hele segment.
        /// </summary>
        public double BreedteSegment { 
            get
            {
                return mBreedteSegment;
            }
            set
            {
                mBreedteSegment = value;
            }
        }

        /// <summary>
        /// Hoogte voor de opbouw op het hele segment.
        /// </summary>
        public double HoogteSegment { 
            get
            {
                return mHoogteSegment;
            }
            set
            {
                mHoogteSegment = value;
            }
        }

        /// <summary>
        /// Glasdikte, standaard 21mm.
        /// </summary>
        public int Glasdikte { 
            get
            {
                return mGlasdikte;
            }
            set
            {
                mGlasdikte = value;
            }
        }

        /// <summary>
        /// Aantal kolommen voor de standaard indeling.
        /// </summary>
        public int Kolommen { 
            get
            {
                return mKolommen;
            }
            set
            {
                mKolommen = value;
            }
        }

        /// <summary>
        /// Aantal rijen voor de standaard indeling.
        /// </summary>
        public int Rijen { 
            get
            {
                return mRijen;
            }
            set
            {
                mRijen = value;
            }
        }

        /// <summary>
        /// Afstand van de splitter.
        /// </summary>
        public int SplitterAfstand { 
            get
            {
                return mSplitterAfstand;
            }
            set
            {
                mSplitterAfstand = value;
            }
        }

        // Auto laden van de serieinstellingen.
        public bool SerieAutoLaden
        {
            get
            {
                return mSerieAutoLaden;
            }
            set
            {
                mSerieAutoLaden = value;
            }
        }

        /// <summary>
        /// Undo/redo aan zetten.
        /// </summary>
        public bool UndoRedoAan
        {
            get
            {
                return mUndoRedoAan;
            }
            set
            {
                mUndoRedoAan = value;
            }
        }

        /// <summary>
        /// Multithreads aan zetten.
        /// </summary>
        public bool MultiThreads
        {
            get
            {
                return mMultiThreads;
            }
            set
            {
                mMultiThreads = value;
            }
        }

        /// <summary>
        /// Raamvlakken lockt toevoegen.
        /// </summary>
        public bool LockRaam
        {
            get
            {
                return mLockRaam;
            }
            set
            {
                mLockRaam = value;
            }
        }

        /// <summary>
        /// Deurvlakken lockt toevoegen.
        /// </summary>
        public bool LockDeur
        {
            get
            {
                return mLockDeur;
            }
            set
            {
                mLockDeur = value;
            }
        }

        /// <summary>
        /// Ontwerpkozijn met rekpunten.
        /// </summary>
        public bool OntwerpkozijnMetRekpunten
        {
            get
            {
                return mOntwerpkozijnMetRekpunten;
            }
            set
            {
                mOntwerpkozijnMetRekpunten = value;
            }
        }

        /// <summary>
        /// Kozijn standaard als ontwerpkozijn laten inlezen.
        /// </summary>
        public bool MaakOntwerpKozijn
        {
            get
            {
                return mMaakOntwerpKozijn;
            }
            set
            {
                mMaakOntwerpKozijn = value;
            }
        }

        /// <summary>
        /// Maak profielgaten.
        /// </summary>
        public bool MaakProfielGaten
        {
            get
            {
                return mMaakProfielGaten;
            }
            set
            {
                mMaakProfielGaten = value;
            }
        }

        /// <summary>
        /// Voor mergen van vlakken in de gridverdelingen.
        /// </summary>
        public bool AutoMergeGridVlakken {
            get
            {
                return mAutoMergeGridVlakken;
            }
            set
            {
                mAutoMergeGridVlakken = value;
            }
        }

        /// <summary>
        /// Voor het samensmelten van de 3D profielen.
        /// </summary>
        public bool ProfielSamensmelten3D
        {
            get
            {
                return mProfielSamensmelten3D;
            }
            set
            {
                mProfielSamensmelten3D = value;
            }
        }

        /// <summary>
        /// Default breedte.
        /// </summary>
        public decimal GridCelBreedte
        {
            get
            {
                return mGridCelBreedte;
            }
            set
            {
                mGridCelBreedte = value;
            }
        }

        /// <summary>
        /// Default hoogte.
        /// </summary>
        public decimal GridCelHoogte
        {
            get
            {
                return mGridCelHoogte;
            }
            set
            {
                mGridCelHoogte = value;
            }
        }
        /// <summary>
        /// Voorvoegsel voor de ouder van de merk; Voorvoegsel in plaats van Prefix omdat daarbinnen een vaste functie zit.
        /// </summary>
        public string MerkVoorvoegsel
        {
            get
            {
                return mMerkVoorvoegsel;
            }
            set
            {
                mMerkVoorvoegsel = value;
            }
        }

        /// <summary>
        /// Inlezen van de instellingen wordt niet ondersteund.
        /// </summary>
        void IDhKozijnUser.LeesInstellingen()
        {
            // Only reachable through IDhKozijnUser, so callers of that interface must not ask this
            // class to load settings. Values come only from the constructor and later property
            // assignments.
            throw new DhKozijnException("Deze gebruikersinstellingen kunnen niet ingelezen worden. Default gegevens worden vanuit static constructor ingevuld.");
        }

        /// <summary>
        /// Opslaan van de instellingen wordt niet ondersteund.
        /// </summary>
        void IDhKozijnUser.SchrijfInstellingen()
        {
            // Saving is not supported either, so changes live only in this instance and are lost
            // with it.
            throw new DhKozijnException("Deze gebruikersinstellingen kunnen niet opgeslagen worden.");
        }

        /// <summary>
        /// Levert de default instellingen.
        /// </summary>
        public static DhKozijnGebruiker Default
        {
            get
            {
                // Returns a new instance on every call, so changing one set of defaults never
                // affects another caller's set.
                return new DhKozijnGebruiker();
            }
        }

        /// <summary>
        /// Levert de instellingen voor de validaties.
        /// </summary>
        public static DhKozijnGebruiker Validatie
        {
            get
            {
                // Validations get the same fresh defaults as Default, never settings that were
                // changed on another instance.
                return Default;
            }
        }
        /// <summary>
        /// Voor plattegrond.
        /// </summary>
        public decimal AfstandPlattegrond
        {
            get
            {
                return mAfstandPlattegrond;
            }
            set
            {
                mAfstandPlattegrond = value;
            }
        }

        /// <summary>
        /// Voor doorsnede.
        /// </summary>
        public decimal AfstandDoorsnede
        {
            get
            {
                return mAfstandDoorsnede;
            }
            set
            {
                mAfstandDoorsnede = value;
            }
        }
    }
}
