using System.Drawing;
using C1.C1Preview;

namespace AlbeNia
{
    /// <summary>
    /// Standaard lettertypen en opmaak
    /// </summary>
    public static class Opmaak
    {
        #region Lettertypen
        /// <summary>
        /// Kop 1 lettertype
        /// </summary>
        static Font mFontKop1 = new Font("Arial", 14F, FontStyle.Regular);

        /// <summary>
        /// Kop 2 lettertype
        /// </summary>
        static Font mFontKop2 = new Font("Arial", 12f, FontStyle.Italic);

        /// <summary>
        /// Kop 3 lettertype
        /// </summary>
        static Font mFontKop3 = new Font("Arial", 10F, FontStyle.Bold);

        /// <summary>
        /// Standaard lettertype
        /// </summary>
        static Font mFontStandaard = new Font("Arial", 10F, FontStyle.Regular);

        /// <summary>
        /// TabelLijst header lettertype
        /// </summary>
        static Font mTabelLijstHeader = new Font("Arial", 8F, FontStyle.Bold);

        /// <summary>
        /// TabelLijst item kop lettertype
        /// </summary>
        static Font mTabelLijstItemKop = new Font("Arial", 8F, FontStyle.Bold);
        
        /// <summary>
        /// TabelLijst item standaard lettertype
        /// </summary>
        static Font mTabelLijstItemStandaard = new Font("Arial", 8F, FontStyle.Regular);

        /// <summary>
        /// KopVoetTekst kop 1 lettertype
        /// </summary>
        static Font mFontKopVoetTekstKop1 = new Font("Arial", 12F, FontStyle.Bold);

        /// <summary>
        /// KopVoetTekst kop 2 lettertype
        /// </summary>
        static Font mFontKopVoetTekstKop2 = new Font("Arial", 12F, FontStyle.Regular);

        /// <summary>
        /// KopVoetTekst standaard lettertype
        /// </summary>
        static Font mFontKopVoetTekstStandaard = new Font("Arial", 10F, FontStyle.Regular);

        /// <summary>
        /// Geeft het standaard niveau 1 lettertype aan.
        /// </summary>
        public static Font FontKop1
        { 
            // These fonts are shared static instances; every caller gets the same object, so
            // changing it affects all users.
            get { return mFontKop1; }
        }

        /// <summary>
        /// Geeft het standaard niveau 2 lettertype aan.
        /// </summary>
        public static Font FontKop2
        {
            get { return mFontKop2; }
        }

        /// <summary>
        /// Geeft het standaard niveau 3 lettertype aan.
        /// </summary>
        public static Font FontKop3 
        {
            get { return mFontKop3; }
        }

        /// <summary>
        /// Geeft het standaard lettertype.
        /// </summary>
        public static Font FontStandaard
        {
            get { return mFontStandaard; }
        }

        /// <summary>
        /// Geeft het fontDefTabelLijst lettertype aan.
        /// </summary>
        public static Font FontTabelLijstHeader
        {
            get { return mTabelLijstHeader; }
        }

        /// <summary>
        /// Geeft het fontDefTabelLijst lettertype aan.
        /// </summary>
        public static Font FontTabelLijstItemKop
        {
            get { return mTabelLijstItemKop; }
        }

        /// <summary>
        /// Geeft het fontDefTabelLijst lettertype aan.
        /// </summary>
        public static Font FontTabelLijstItemStandaard
        {
            get { return mTabelLijstItemStandaard; }
        }

        /// <summary>
        /// Geeft het fontKopVoettekst kop 1 lettertype aan.
        /// </summary>
        public static Font FontKopVoetTekstKop1
        {
            get
            {
                // Only the header and footer fonts have setters, so they can be replaced
                // document-wide at run time.
                return mFontKopVoetTekstKop1;
            }
            set
            {
                // A null value is accepted here, unlike the line-thickness setters.
                mFontKopVoetTekstKop1 = value;
            }
        }

        /// <summary>
        /// Geeft het fontKopVoettekst kop 2 lettertype aan.
        /// </summary>
        public static Font FontKopVoetTekstKop2
        {
            get
            {
                return mFontKopVoetTekstKop2;
            }
            set
            {
                mFontKopVoetTekstKop2 = value;
            }
        }

        /// <summary>
        /// Geeft het fontKopVoettekst standaard lettertype aan.
        /// </summary>
        public static Font FontKopVoetTekstStandaard
        {
            get
            {
                return mFontKopVoetTekstStandaard;
            }
            set
            {
                mFontKopVoetTekstStandaard = value;
            }
        }
        #endregion

        #region TabelLijst stijlen
        /// <summary>
        /// Standaard CelStijl header
        /// </summary>
        static TabelCelStijl mCelStijlLijstHeader = new TabelCelStijl(CelStijlUitlijningHorizontaalEnum.Midden);

        /// <summary>
        /// Standaard CelStijl item Kop Niveau 1
        /// </summary>
        static TabelCelStijl mCelStijlLijstItemKop1 = new TabelCelStijl();

        /// <summary>
        /// Standaard CelStijl item Kop Niveau 2
        /// </summary>
        static TabelCelStijl mCelStijlLijstItemKop2 = new TabelCelStijl(new Eenheid(6, EenheidTypeEnum.Mm));

        /// <summary>
        /// Standaard CelStijl item Kop Niveau 3
        /// </summary>
        static TabelCelStijl mCelStijlLijstItemKop3 = new TabelCelStijl(new Eenheid(12, EenheidTypeEnum.Mm));

        /// <summary>
        /// Standaard CelStijl item Standaard
        /// </summary>
        static TabelCelStijl mCelStijlLijstItemStandaard = new TabelCelStijl(CelStijlUitlijningHorizontaalEnum.Rechts);

        /// <summary>
        /// Standaard CelStijl subitem Tekst
        /// </summary>
        static TabelCelStijl mCelStijlLijstSubItemTekst  = new TabelCelStijl(CelStijlUitlijningHorizontaalEnum.Midden);

        /// <summary>
        /// Standaard CelStijl subitem Getal
        /// </summary>
        static TabelCelStijl mCelStijlLijstSubItemGetal = new TabelCelStijl(CelStijlUitlijningHorizontaalEnum.Rechts, new Eenheid(5, EenheidTypeEnum.Mm));

        /// <summary>
        /// Geef de stijl eigenschappen van de Tabel.Lijst Header weer.
        /// </summary>
        public static TabelCelStijl CelStijlLijstHeader
        {
            // The cell styles are shared static objects, so changes through these getters apply to
            // every table list.
            get { return mCelStijlLijstHeader; }
        }

        /// <summary>
        /// Geef de stijl eigenschappen van de Tabel.Lijst item kop niveau 1 weer.
        /// </summary>
        public static TabelCelStijl CelStijlLijstItemKop1
        {
            get { return mCelStijlLijstItemKop1; }
        }

        /// <summary>
        /// Geef de stijl eigenschappen van de Tabel.Lijst item kop niveau 2 weer.
        /// </summary>
        public static TabelCelStijl CelStijlLijstItemKop2
        {
            // Level 2 and 3 headings indent 6 and 12 mm, which builds the visual nesting of the
            // list levels.
            get { return mCelStijlLijstItemKop2; }
        }

        /// <summary>
        /// Geef de stijl eigenschappen van de Tabel.Lijst item kop niveau 3 weer.
        /// </summary>
        public static TabelCelStijl CelStijlLijstItemKop3
        {
            get { return mCelStijlLijstItemKop3; }
        }

        /// <summary>
        /// Geef de stijl eigenschappen van de Tabel.Lijst item Standaard weer.
        /// </summary>
        public static TabelCelStijl CelStijlLijstItemStandaard
        {
            get { return mCelStijlLijstItemStandaard; }
        }

        /// <summary>
        /// Geef de stijl eigenschappen van de Tabel.Lijst subItem tekst weer.
        /// </summary>
        public static TabelCelStijl CelStijlLijstSubItemTekst
        {
            get { return mCelStijlLijstSubItemTekst; }
        }

        /// <summary>
        /// Geef de stijl eigenschappen van de Tabel.Lijst subItem getal weer.
        /// </summary>
        public static TabelCelStijl CelStijlLijstSubItemGetal 
        {
            // Numbers are right-aligned with a 5 mm setting so that columns of figures line up.
            get { return mCelStijlLijstSubItemGetal; }
        }
        #endregion

        #region Tabel opmaak
        /// <summary>
        /// De rand lijndikte van de tabellen
        /// </summary>
        static Eenheid mTabellenRandLijnDikte = new Eenheid(1D, EenheidTypeEnum.Point);

        /// <summary>
        /// De lijndikte van het tabellen grid
        /// </summary>
        static Eenheid mTabellenGridLijnDikte = new Eenheid(0.5D, EenheidTypeEnum.Point);

        /// <summary>
        /// De rand kleur van de tabellen
        /// </summary>
        static Color mTabellenRandKleur = Color.Black;

        /// <summary>
        /// De grid kleur van de tabellen
        /// </summary>
        static Color mTabellenGridKleur = Color.Black;

        /// <summary>
        /// Geef de dikte van de tabel rand weer.
        /// </summary>
        public static Eenheid TabellenRandLijnDikte 
        {
            get {return mTabellenRandLijnDikte; }
            set
            {
                // A null value is ignored and the previous thickness stays, so the getter never
                // returns null.
                if (value != null)
                {
                    mTabellenRandLijnDikte = value;
                }
            }
        }

        /// <summary>
        /// Geef de dikte van de tabel grid lijnen weer.
        /// </summary>
        public static Eenheid TabellenGridLijnDikte 
        {
            get { return mTabellenGridLijnDikte; }
            set
            {
                // A null value is ignored here for the same reason, so the grid thickness is
                // always set.
                if (value != null)
                {
                    mTabellenGridLijnDikte = value;
                }
            }
        }

        /// <summary>
        /// Geef de kleur van de tabel lijnen weer.
        /// </summary>
        public static Color TabellenRandKleur
        {
            get { return mTabellenRandKleur; }
            set { mTabellenRandKleur = value; }
        }

        /// <summary>
        /// Geef de kleur van de tabel gridlijnen weer.
        /// </summary>
        public static Color TabellenGridKleur
        {
            get { return mTabellenGridKleur; }
            set { mTabellenGridKleur = value; }
        }
        #endregion

        #region Opsommingen
        /// <summary>
        /// De standaard inspringing voor opsommingen.
        /// </summary>
        static Eenheid mInspringingOpsomming = new Eenheid(4, EenheidTypeEnum.Mm);

        /// <summary>
        /// Geef de standaard inspringing van opsommingen weer.
        /// </summary>
        public static Eenheid InspringingOpsomming
        {
            get { return mInspringingOpsomming; }
            // Unlike the line thicknesses, null is accepted here and will reach any code that
            // reads the indent.
            set { mInspringingOpsomming = value; }
        }
        #endregion
    }
}
