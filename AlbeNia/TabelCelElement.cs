using System.Diagnostics;
using System.Drawing;

namespace AlbeNia
{
    /// <summary>
    /// Bepaalt een element in een tabel.
    /// </summary>
    [DebuggerDisplay("{DebuggerDisplay}")]
    public class TabelCelElement : DocumentElement
    {

        private int mRij;
        private int mKol;
        private DocumentElement mInhoud;
        private Eenheid mBreedte = new Eenheid();
        private Eenheid mHoogte = new Eenheid();
        /// <summary>
        /// Default style: table cell padding from Instellingen and empty borders on all sides.
        /// </summary>
        private TabelCelStijl mCelStijl = new TabelCelStijl() { Padding = new Padding(AlbeNia.Instellingen.Eenheden.Padding.Tabelcel), Randen = new Randen() { Alle = LijnDef.Empty } };
        /// <summary>
        /// Spans start at 1, meaning only this cell.
        /// </summary>
        private int mColSpan = 1;
        private int mRowSpan = 1;
        private AfbeeldingElement mAchtergrondPlaatje;

        /// <summary>
        /// Creeert een lege TabelCelElement
        /// </summary>
        public TabelCelElement()
        {
        }

        /// <summary>
        /// Creeert een TabelCelElement met een tekstelement
        /// </summary>
        /// <param name="tekst"></param>
        public TabelCelElement(TekstElement tekst)
        {
            mInhoud = tekst;
        }
        /// <summary>
        /// Creeert een TabelCelElement met een tekstelement
        /// </summary>
        /// <param name="tekst">De tekst voor het tekstelement</param>
        public TabelCelElement(string tekst)
        {
            TekstElement tekstElement = new TekstElement(tekst);
            mInhoud = tekstElement;
        }
        /// <summary>
        /// Creeert een TabelCelElement met een tekstelement
        /// </summary>
        /// <param name="tekst">De tekst voor het tekstelement</param>
        /// <param name="lettertype">Het lettertype van de tekst</param>
        public TabelCelElement(string tekst, Font lettertype)
        {
            TekstElement tekstElement = new TekstElement(tekst, lettertype);
            mInhoud = tekstElement;
        }
        /// <summary>
        /// Creeert een TabelCelElement met een afbeeldingelement
        /// </summary>
        /// <param name="afbeelding">De afbeelding voor het afbeeldingelement</param>
        public TabelCelElement(Bitmap afbeelding)
        {
            AfbeeldingElement afbeeldingElement = new AfbeeldingElement(afbeelding);
            mInhoud = afbeeldingElement;
        }
        /// <summary>
        /// Creeert een TabelCelElement.
        /// </summary>
        /// <param name="inhoud">De tekst of ander element dat in de cel getoond moet worden.</param>
        /// <param name="stijl">De celstijl van de cel nadat header heeft aangepast.</param>
        /// <param name="colSpan">Aantal kolommen dat de cel samenvoegt, gestart vanaf deze cel</param>
        /// <param name="rowSpan">Aantal rijen dat de cel samenvoegt, gestart vanaf deze cel.</param>
        public TabelCelElement(DocumentElement inhoud, TabelCelStijl stijl, int colSpan, int rowSpan)
        {
            this.mInhoud = inhoud;
            this.mCelStijl = stijl;
            this.mColSpan = colSpan;
            this.mRowSpan = rowSpan;
        }

        /// <summary>
        /// Deep copy of width, height, style and content; row and column are copied as numbers.
        /// </summary>
        private TabelCelElement(TabelCelElement bron)
        {
            this.mBreedte = bron.mBreedte.Copy();
            this.mCelStijl = bron.mCelStijl.Copy();
            this.mColSpan = bron.mColSpan;
            this.mHoogte = bron.mHoogte.Copy();
            this.mInhoud = bron.mInhoud == null ? null : bron.mInhoud.Copy();
            this.mAchtergrondPlaatje = bron.mAchtergrondPlaatje == null ? null : (AfbeeldingElement)bron.mAchtergrondPlaatje.Copy();
            this.mKol = bron.mKol;
            this.mRij = bron.mRij;
            this.mRowSpan = bron.mRowSpan;
        }

        /// <summary>
        /// De afbeelding die als achtergrond wordt geplaatst achter de cel. 
        /// Afmeting van dit plaatje wordt bepaald door de stijl van de cel.
        /// </summary>
        public AfbeeldingElement AchtergrondAfbeelding
        {
            get
            {
                return mAchtergrondPlaatje;
            }
            set
            {
                mAchtergrondPlaatje = value;
            }
        }

        internal override string DebuggerDisplay
        {
            get
            {
                // Uses the content's DebuggerDisplay, so Inhoud must be set.
                return string.Format("r{0}c{1}, inhoud={2}",Rij, Kolom, Inhoud.DebuggerDisplay);
            }
        }
        /// <summary>
        /// De kolom die deze cel display in het rooster
        /// </summary>
        internal int Kolom
        {
            set
            {
                mKol = value;
            }
            get
            {
                return mKol;
            }
        }
        /// <summary>
        /// De index waar deze cel in het rooster wordt geplaatst.
        /// </summary>
        internal int Rij
        {
            set
            {
                mRij = value;
            }
            get
            {
                return mRij;
            }
        }
        /// <summary>
        /// Text in de tabelcel weer te geven.
        /// </summary>
        public DocumentElement Inhoud
        {
            set
            {
                mInhoud = value;
            }
            get
            {
                return mInhoud;
            }
        }
        /// <summary>
        /// De stijl van de tabelcel.
        /// </summary>
        public TabelCelStijl Stijl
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
        /// Specificeert het aantal kolommen dat gemaskeerd wordt door de stijl en de header
        /// </summary>
        public int ColSpan
        {
            set
            {
                mColSpan = value;
            }
            get
            {
                return mColSpan;
            }
        }
        /// <summary>
        /// Specificeert het aantal rijen dat gemaskeerd wordt door de tekst en de stijl
        /// </summary>
        public int RowSpan
        {
            set
            {
                mRowSpan = value;
            }
            get
            {
                return mRowSpan;
            }
        }

        /// <summary>
        /// Creeert een nieuwe kopie van het element.
        /// </summary>
        /// <returns>Nieuwe kopie van het element</returns>
        public override DocumentElement Copy()
        {
            return new TabelCelElement(this);
        }
    }
}
