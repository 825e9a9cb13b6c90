using System.Collections.Generic;

namespace AlbeNia
{
    /// <summary>
    /// Een uitgebreider model van Grid met een header en meerdere rijen als twee gedefinieerde onderdelen. Rijen kunnen meerkoloms zijn.
    /// </summary>
    public class Tabel
    {
        /// <summary>
        /// A null title makes ToonTitel return false.
        /// </summary>
        private TabelTitel mTabelTitel;
        private bool mTabelKanSplitsen;
        private bool mRandenTitel;
        private bool mGridHorz;
        private bool mGridVert;
        private List<TabelHeader> mTabelHeaders = new List<TabelHeader>();
        private List<TabelRij> mTabelRijen = new List<TabelRij>();
        private bool mTitelWeergeven = true;
        private bool mRandenTabel = true;
        /// <summary>
        /// Default spacings: 3 mm around the title, 0.5 mm vertical and 1 mm horizontal in the
        /// table.
        /// </summary>
        private Eenheid mSpacingVertTitel = new Eenheid(3, EenheidTypeEnum.Mm);
        private Eenheid mSpacingVertTabel = new Eenheid(0.5, EenheidTypeEnum.Mm);
        private Eenheid mSpacingHorz = new Eenheid(1, EenheidTypeEnum.Mm);

        /// <summary>
        /// Een nieuwe tabel met standaardinstellingen
        /// </summary>
        public Tabel()
        {

        }

        /// <summary>
        /// Deep copy: spacings, headers, rows and title are copied, so changes to the copy do not
        /// reach the source.
        /// </summary>
        private Tabel(Tabel bron)
        {
            mGridHorz = bron.mGridHorz;
            mGridVert = bron.mGridVert;
            mRandenTabel = bron.mRandenTabel;
            mRandenTitel = bron.mRandenTitel;
            mSpacingHorz = bron.mSpacingHorz.Copy();
            mSpacingVertTabel = bron.mSpacingVertTabel.Copy();
            mSpacingVertTitel = bron.mSpacingVertTitel.Copy();
            foreach (TabelHeader th in bron.mTabelHeaders)
            {
                mTabelHeaders.Add(th.Copy());
            }
            mTabelKanSplitsen = bron.mTabelKanSplitsen;
            foreach (TabelRij tr in bron.mTabelRijen)
            {
                mTabelRijen.Add(tr.Copy());
            }
            mTabelTitel = bron.mTabelTitel == null ? null : bron.mTabelTitel.Copy();
            mTitelWeergeven = bron.mTitelWeergeven;
            mToonHeaders = bron.mToonHeaders;
        }

        /// <summary>
        /// Het Titelgedeelte van de tabel. Alleen zichtbaar als het titeltype is ingesteld op aanwezig en de instance gevuld.
        /// </summary>
        public TabelTitel Titel
        {
            get { return mTabelTitel; }
            set { mTabelTitel = value; }
        }

        /// <summary>
        /// De kolomkopjes in de tabel.
        /// </summary>
        public List<TabelHeader> Headers
        {
            get { return mTabelHeaders; }
            set { mTabelHeaders = value; }
        }

        /// <summary>
        /// De rijen  met een of meerdere kolommen in de tabel.
        /// </summary>
        public List<TabelRij> Rijen
        {
            get { return mTabelRijen; }
            set { mTabelRijen = value; }
        }

        /// <summary>
        /// Kan de tabel uit meerdere pagina's bestaan.
        /// </summary>
        public bool TabelKanSplitsen
        {
            get
            {
                return mTabelKanSplitsen;
            }
            set
            {
                mTabelKanSplitsen = value;
            }
        }

        /// <summary>
        /// Geeft aan of de titel van de tabel moet worden weergegeven. 
        /// Eigenschap kan ook worden gebruikt om de randen van de cel waarin de tabel ook wordt weergegeven te verwijderen.
        /// </summary>
        public bool ToonTitel
        {
            get
            {
                // Without a title this is always false, whatever value was set.
                if (this.Titel == null)
                {
                    return false;
                }
                return mTitelWeergeven;
            }
            set
            {
                mTitelWeergeven = value;
            }
        }

        /// <summary>
        /// Geeft aan of de randen van de titel zichtbaar zijn.
        /// </summary>
        public bool RandenTitel
        {
            get
            {
                return mRandenTitel;
            }
            set
            {
                mRandenTitel = value;
            }
        }

        /// <summary>
        /// Geeft aan of de randen van de tabel zichtbaar zijn.
        /// </summary>
        public bool RandenTabel
        {
            get
            {
                return mRandenTabel;
            }
            set
            {
                mRandenTabel = value;
            }
        }

        /// <summary>
        /// Geeft aan of de grid horizontaal zichtbaar is.
        /// </summary>
        public bool GridHorizontaal
        {
            get
            {
                return mGridHorz;
            }
            set
            {
                mGridHorz = value;
            }
        }
        /// <summary>
        /// Bepaalt of de grid verticaal zichtbaar is. Eigenschap kan worden gebruikt om de randen tussen de cellen in de tabel te verbergen.
        /// </summary>
        public bool GridVerticaal
        {
            get
            {
                return mGridVert;
            }
            set
            {
                mGridVert = value;
            }
        }
        /// <summary>
        /// Verticale spacing bij de titel van de tabel.
        /// </summary>
        public Eenheid SpacingVertTitel
        {
            get
            {
                return mSpacingVertTitel;
            }
            set
            {
                mSpacingVertTitel = value;
            }
        }

        /// <summary>
        /// Verticale spacing bij de tabel.
        /// </summary>
        public Eenheid SpacingVertTabel
        {
            get
            {
                return mSpacingVertTabel;
            }
            set
            {
                mSpacingVertTabel = value;
            }
        }

        /// <summary>
        /// De horizontale spacing in de tabel.
        /// </summary>
        public Eenheid SpacingHorz
        {
            get
            {
                return mSpacingHorz;
            }
            set
            {
                mSpacingHorz = value;
            }
        }

        /// <summary>
        /// Headers are shown by default.
        /// </summary>
        private bool mToonHeaders=true;

        /// <summary>
        /// Geef aan of de headers wel of niet worden weergegeven
        /// </summary>
        public bool ToonHeaders
        {
            get
            {
                return mToonHeaders;
            }
            set
            {
                mToonHeaders = value;
            }
        }

        /// <summary>
        /// Creeit een volledig kopie van de tabel
        /// </summary>
        /// <returns>Geeft een nieuwe kopie van de huidige tabel terug</returns>
        public Tabel Copy()
        {
            return new Tabel(this);
        }
    }

    /// <summary>
    /// One table cell with either text or an image, plus the font, style, alignment and spans to
    /// use.
    /// </summary>
    public class TabelCel
    {
        System.Drawing.Bitmap mAfbeelding;
        string mTekst = string.Empty;
        System.Drawing.Font mFont = AlbeNia.Opmaak.FontTabelLijstItemStandaard;
        TabelCelStijl mCelStijl = Opmaak.CelStijlLijstSubItemTekst;
        AfbeeldingUitlijning mAfbeeldingUitlijning = AfbeeldingUitlijning.LinksBoven;
        /// <summary>
        /// Spans start at 1, meaning the cell covers only itself.
        /// </summary>
        int mColSpan = 1;
        int mRowSpan = 1;
        /// <summary>
        /// Nieuwe cel met de opgegeven tekst
        /// </summary>
        /// <param name="Tekst">Te tonen tekst</param>
        public TabelCel(string Tekst)
        {
            this.mTekst = Tekst;
        }
        /// <summary>
        /// Nieuwe cel met de opgegeven tekst
        /// </summary>
        /// <param name="Tekst">Te tonen tekst</param>
        /// <param name="Lettertype">Lettertype</param>
        public TabelCel(string Tekst, System.Drawing.Font Lettertype)
        {
            this.mTekst = Tekst;
            this.mFont = Lettertype;
        }
        /// <summary>
        /// Nieuwe cel met de opgegeven tekst
        /// </summary>
        /// <param name="Tekst">Te tonen tekst</param>
        /// <param name="CelStijl">Celstijl</param>
        public TabelCel(string Tekst, TabelCelStijl CelStijl)
        {
            this.mTekst = Tekst;
            this.mCelStijl = CelStijl;
        }
        /// <summary>
        /// Nieuwe cel met de opgegeven tekst
        /// </summary>
        /// <param name="Tekst">Te tonen tekst</param>
        /// <param name="Lettertype">Lettertype</param>
        /// <param name="CelStijl">Celstijl</param>
        public TabelCel(string Tekst, System.Drawing.Font Lettertype, TabelCelStijl CelStijl)
        {
            this.mTekst = Tekst;
            this.mFont = Lettertype;
            this.mCelStijl = CelStijl;
        }
        /// <summary>
        /// Nieuwe cel met de opgegeven afbeelding
        /// </summary>
        /// <param name="Image">Afbeelding</param>
        public TabelCel(System.Drawing.Bitmap Image)
        {
            this.mAfbeelding = Image;
        }

        /// <summary>
        /// Creeit een kopie van de gegeven instantie
        /// </summary>
        /// <param name="bron">Bron voor de kopie</param>
        protected TabelCel(TabelCel bron)
        {
            mAfbeelding = bron.mAfbeelding;
            mAfbeeldingUitlijning = bron.mAfbeeldingUitlijning.Copy();
            mCelStijl = bron.mCelStijl.Copy();
            mFont = bron.mFont;
            mColSpan = bron.mColSpan;
            mRowSpan = bron.mRowSpan;
            mTekst = bron.mTekst;
        }

        /// <summary>
        /// Geeft een lege instance terug
        /// </summary>
        public static TabelCel Empty
        {
            // Returns a new empty cell on every call.
            get
            {
                return new TabelCel("");
            }
        }
        /// <summary>
        /// De tekst die getoond wordt in de tabelcel.
        /// </summary>
        public string Tekst
        {
            set
            {
                mTekst = value;
            }
            get
            {
                return mTekst;
            }
        }
        /// <summary>
        /// Het lettertype dat wordt gebruikt voor de tabelcel.
        /// </summary>
        public System.Drawing.Font Lettertype
        {
            set
            {
                mFont = value;
            }
            get
            {
                return mFont;
            }
        }
        /// <summary>
        /// De stijl van de TabelCel
        /// </summary>
        public TabelCelStijl CelStijl
        {
            set
            {
                mCelStijl = value;
            }
            get
            {
                return mCelStijl;
            }
        }
        /// <summary>
        /// De afbeelding die wordt getoont in de tabelcel.
        /// </summary>        
        public System.Drawing.Bitmap Afbeelding
        {
            set
            {
                mAfbeelding = value;
            }
            get
            {
                return mAfbeelding;
            }
        }

        public AfbeeldingUitlijning AfbeeldingUitlijning
        {
            get
            {
                return mAfbeeldingUitlijning;
            }
            set
            {
                mAfbeeldingUitlijning = value;
            }
        }

        /// <summary>
        /// Het aantal kolommen dat deze tabelcel overlapt (masker over 'n oudere kolom)
        /// </summary>
        public int KolomSpan
        {
            get
            {
                return mColSpan;
            }
            set
            {
                mColSpan = value;
            }
        }

        /// <summary>
        /// Het aantal rijen dat deze cel overlapt. (Masker over de onderliggende rij)
        /// </summary>
        public int RijSpan
        {
            get
            {
                return mRowSpan;
            }
            set
            {
                mRowSpan = value;
            }
        }

        /// <summary>
        /// Maakt een kopie van de instantie
        /// </summary>
        /// <returns>Geeft een nieuwe kopie van de instantie terug</returns>
        public TabelCel Copy()
        {
            return new TabelCel(this);
        }
    }

    /// <summary>
    /// Column header cell. Constructors that take no font or style use the header defaults from
    /// Opmaak.
    /// </summary>
    public class TabelHeader : TabelCel
    {
        /// <summary>
        /// Auto means no fixed column width.
        /// </summary>
        private C1.C1Preview.Unit mBreedte = new C1.C1Preview.Unit(C1.C1Preview.LengthBase.Auto);
        /// <summary>
        /// Nieuwe cel met de opgegeven tekst
        /// </summary>
        /// <param name="Tekst">Te tonen tekst</param>
        public TabelHeader(string Tekst) : base(Tekst) 
        {
            this.CelStijl = Opmaak.CelStijlLijstHeader;
            this.Lettertype = Opmaak.FontTabelLijstHeader;
        }
        /// <summary>
        /// Nieuwe cel met de opgegeven tekst
        /// </summary>
        /// <param name="Tekst">Te tonen tekst</param>
        /// <param name="Lettertype">Lettertype</param>
        public TabelHeader(string Tekst, System.Drawing.Font Lettertype) : base(Tekst, Lettertype) 
        {
            this.CelStijl = Opmaak.CelStijlLijstHeader;
        }
        /// <summary>
        /// Nieuwe cel met de opgegeven tekst
        /// </summary>
        /// <param name="Tekst">Te tonen tekst</param>
        /// <param name="CelStijl">Celstijl</param>
        public TabelHeader(string Tekst, TabelCelStijl CelStijl) : base(Tekst, CelStijl) 
        {
            this.Lettertype = Opmaak.FontTabelLijstHeader;
        }
        /// <summary>
        /// Nieuwe cel met de opgegeven tekst
        /// </summary>
        /// <param name="Tekst">Te tonen tekst</param>
        /// <param name="Lettertype">Lettertype</param>
        /// <param name="CelStijl">Celstijl</param>
        public TabelHeader(string Tekst, System.Drawing.Font Lettertype, TabelCelStijl CelStijl) : base(Tekst, Lettertype, CelStijl) { }
        /// <summary>
        /// Nieuwe cel met de opgegeven tekst
        /// </summary>
        /// <param name="Tekst">Te tonen tekst</param>
        /// <param name="Breedte">De breedte van de kolom</param>
        public TabelHeader(string Tekst, Eenheid Breedte) : base(Tekst) 
        {
            // Only the Unit is kept, not the Eenheid instance.
            this.mBreedte = Breedte.Unit;
            this.Lettertype = Opmaak.FontTabelLijstHeader;
            this.CelStijl = Opmaak.CelStijlLijstHeader;
        }
        /// <summary>
        /// Nieuwe cel met de opgegeven tekst
        /// </summary>
        /// <param name="Tekst">Te tonen tekst</param>
        /// <param name="Lettertype">Lettertype</param>
        /// <param name="Breedte">De breedte van de kolom</param>
        public TabelHeader(string Tekst, System.Drawing.Font Lettertype,Eenheid Breedte) : base(Tekst, Lettertype) 
        {
            this.mBreedte = Breedte.Unit;
            this.CelStijl=Opmaak.CelStijlLijstHeader;
        }
        /// <summary>
        /// Nieuwe cel met de opgegeven tekst
        /// </summary>
        /// <param name="Tekst">Te tonen tekst</param>
        /// <param name="Lettertype">Lettertype</param>
        /// <param name="CelStijl">Celstijl</param>
        /// <param name="Breedte">De breedte van de kolom</param>
        public TabelHeader(string Tekst, System.Drawing.Font Lettertype, TabelCelStijl CelStijl, Eenheid Breedte) : base(Tekst, Lettertype, CelStijl) 
        {
            this.mBreedte = Breedte.Unit;
        }
        /// <summary>
        /// Nieuwe cel met de opgegeven tekst
        /// </summary>
        /// <param name="Tekst">Te tonen tekst</param>
        /// <param name="CelStijl">Celstijl</param>
        /// <param name="Breedte">De breedte van de kolom</param>
        public TabelHeader(string Tekst, TabelCelStijl CelStijl, Eenheid Breedte) : base(Tekst, CelStijl) 
        {
            this.mBreedte = Breedte.Unit;
        }

        private TabelHeader(TabelHeader bron) : base(bron)
        {
            this.mBreedte = new C1.C1Preview.Unit(bron.mBreedte.Value, bron.mBreedte.Units);
        }

        /// <summary>
        /// De instelling van de breedte van deze kolom
        /// </summary>
        public Eenheid Breedte
        {
            // An Auto width is returned as null; otherwise a new Eenheid is returned, so changing
            // it does not change the header.
            get
            {
                if (this.mBreedte == C1.C1Preview.LengthBase.Auto)
                {
                    return null;
                }
                else
                {
                    return new Eenheid(this.mBreedte.Value, (EenheidTypeEnum)this.mBreedte.Units);
                }
            }
            set
            {
                // Setting null makes the width Auto again.
                if (value != null)
                {
                    this.mBreedte = value.Unit;
                }
                else
                {
                    this.mBreedte = C1.C1Preview.LengthBase.Auto;
                }
            }
        }

        internal C1.C1Preview.Unit BreedteUnit
        {
            get
            {
                return mBreedte;
            }
        }

        /// <summary>
        /// Maakt een kopie van de instantie
        /// </summary>
        /// <returns>Geeft een nieuwe kopie van de instantie terug</returns>
        public new TabelHeader Copy()
        {
            return new TabelHeader(this);
        }
    }
}
