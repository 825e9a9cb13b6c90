using System;
using System.Drawing;
using C1.C1Preview;

namespace AlbeNia
{
    /// <summary>
    /// Het paragraaf element.
    /// </summary>
    [System.Runtime.Serialization.DataContract]
    public class ParagraafElement : DocumentElement
    {
        #region Constructors
        /// <summary>
        /// Uses the default font and left alignment.
        /// </summary>
        public ParagraafElement(string nummer, string naam) : this(nummer, naam, Instellingen.Lettertype.Standaard) { }
        public ParagraafElement(string nummer, string naam, Font lettertype) : this(nummer, naam, lettertype, HorizontaleUitlijningEnum.Links) { }

        /// <summary>
        /// Maakt de basis van dit element aan.
        /// </summary>
        /// <param name="nummer"></param>
        /// <param name="naam"></param>
        /// <param name="lettertype"></param>
        /// <param name="uitlijning"></param>
        public ParagraafElement(string nummer, string naam, Font lettertype, HorizontaleUitlijningEnum uitlijning)
        {
            this.mNummer = nummer;
            this.mNaam = naam;
            this.mLettertype = lettertype;
            this.mUitlijning = uitlijning;
        }

        private ParagraafElement(ParagraafElement bron) : base(bron)
        {
            // Width and indent are copied with Copy, so changing the clone does not affect the
            // source units; a null indent stays null.
            this.mBreedte = bron.mBreedte.Copy();
            this.mInspringing = bron.mInspringing != null ? bron.mInspringing.Copy() : null;
            this.mLettertype = bron.mLettertype;
            this.mNaam = bron.mNaam;
            this.mNummer = bron.mNummer;
            this.mUitlijning = bron.mUitlijning;
        }
        #endregion

        #region Private member
        /// <summary>
        /// Het nummer van de paragraaf
        /// </summary>
        private string mNummer = string.Empty;

        /// <summary>
        /// de naam van de paragraaf
        /// </summary>
        private string mNaam = string.Empty;

        /// <summary>
        /// Het gewenste lettertype
        /// </summary>
        private Font mLettertype = Instellingen.Lettertype.Standaard;

        /// <summary>
        /// De gewenste uitlijning van de tekst, midden of links.
        /// </summary>
        private HorizontaleUitlijningEnum mUitlijning;

        /// <summary>
        /// De inspringing
        /// </summary>
        private Eenheid mInspringing = Instellingen.Eenheden.Inspringing.Paragraaf;
        #endregion

        #region Public & lokale members
        /// <summary>
        /// Geef de tekst weer voor de debuggers.
        /// </summary>
        internal override string DebuggerDisplay
        {
            get { return string.Format("{0}",this.Verwijzing); }
        }


        /// <summary>
        /// Het nummer van de paragraaf
        /// </summary>
        public string Nummer
        {
            get { return this.mNummer; }
            set { this.mNummer = value; }
        }

        /// <summary>
        /// De naam van de paragraaf
        /// </summary>
        public string Naam
        {
            get { return this.mNaam; }
            set { this.mNaam = value; }
        }

        /// <summary>
        /// De gewenste breedte van de tekst.
        /// </summary>
        private Eenheid mBreedte = new Eenheid();

        /// <summary>
        /// Geef de breedte aan
        /// </summary>
        public Eenheid Breedte
        {
            get { return this.mBreedte; }
            set { this.mBreedte = value; }
        }

        /// <summary>
        /// De volledige verwijzing naar deze paragraaf. nummer en naam samen.
        /// </summary>
        public string Verwijzing
        {
            get
            {
                string o = Naam;
                if ( !string.IsNullOrEmpty(Nummer) ) 
                {
                    o = Nummer + " " + Naam;
                }
                return o;
            }
        }

        /// <summary>
        /// Het gewenste lettertype
        /// </summary>
        public Font Lettertype
        {
            get { return this.mLettertype; }
            set { this.mLettertype = value; }
        }

        /// <summary>
        /// De gewenste horizontale uitlijning van de tekst, midden of links.
        /// </summary>
        public HorizontaleUitlijningEnum Uitlijning
        {
            get { return this.mUitlijning; }
            set { this.mUitlijning = value; }
        }

        /// <summary>
        /// De inspringing
        /// </summary>
        public Eenheid Inspringing
        {
            get { return this.mInspringing; }
            set { this.mInspringing = value; }
        }
        #endregion Public & private members

        #region Pulieke overides

        /// <summary>
        /// Maak een kopie van dit element aan
        /// </summary>
        /// <returns></returns>
        public override DocumentElement Copy()
        {
            return new ParagraafElement(this);
        }
        #endregion Publiek overrides

        #region Interne methodes
        /// <summary>
        /// Vult het Table of Contents element met sectie gegevens.
        /// </summary>
        /// <param name="inhoudsopgave"></param>
        /// <param name="toc"></param>
        internal void MaakTOC(InhoudsopgaveElement inhoudsopgave, RenderToc toc, int level, int maxLevel)
        {
            // Doorloop de elementen op dit niveau
            foreach (DocumentElement item in this.Elementen)
            {
                // Indien dit een paragraaf element is dan...
                if (item is ParagraafElement)
                {
                    // Pas het type aan
                    ParagraafElement paragraaf = item as ParagraafElement;

                    // Paragrafen zonder naam nemen we niet op.
                    if (!string.IsNullOrEmpty(paragraaf.Naam))
                    {
                        // Voeg toe aan toc op dit niveau
                        RenderTocItem ti = toc.AddItem(paragraaf.Verwijzing, paragraaf.C1RenderObject, level);

                        // Pas lettertype aan event. styles, met eigenschappen uit InhoudsopgaveElement toc.
                        ti.Style.Font = inhoudsopgave.Lettertypen.GeefLevel(level);
                        ti.Style.Padding.Top = inhoudsopgave.NiveauHoogten.GeefLevel(level).Unit;
                    }

                    // Als het nog moet door kan woeden dan wordt de volgende paragraphs toegevoegd...
                    if (level < maxLevel)
                    {
                        // ga rustig door met deze paragraph recursief anders.
                        paragraaf.MaakTOC(inhoudsopgave, toc, level + 1, maxLevel);
                    }
                }
            }
        }

        /// <summary>
        /// Renderd de paragraaf als input voor het document.
        /// </summary>
        /// <param name="maxWidth">De maximale breedte die het element kan hebben.</param>
        /// <returns></returns>
        internal override RenderObject RenderElement(Unit maxWidth)
        {
            try
            {
                // Makka tabel aan
                RenderTable mTabel = new RenderTable();
                // The paragraph takes the full available width; nesting is done with an indent
                // column, not with a smaller table.
                mTabel.Width = maxWidth;

                // Telling van de rij
                int r = 0;

                // Telling van de kolom. Indien we een inspringing hebben dan is de tekstkolom een extra kolom.
                int c = 0;

                // Indien inspringing van deze paragraaf is opgegeven dan weergeven we het onder apart.
                if (Inspringing != null)
                {
                    // Zet het nummer in de eerste kolom
                    mTabel.Cells[r, 0].RenderObject = new RenderText(Nummer, Lettertype, (AlignHorzEnum)Uitlijning);

                    // Zet de  naam erbij in de tweede kolom.
                    mTabel.Cells[r, 1].RenderObject = new RenderText(Naam, Lettertype, (AlignHorzEnum)Uitlijning);

                    // Geef aan dat we nu in de tweede kolom zitten
                    c = 1;
                }
                // Anders gewoonlijk weergeven
                else
                {
                    // Geef het normaal weer
                    mTabel.Cells[r, 0].RenderObject = new RenderText(Verwijzing, Lettertype, (AlignHorzEnum)Uitlijning);
                }

                // Volgende rij
                r++;

                // Standaard breedte als deze niet opgegeven is.
                Unit maxWidthNieuw = maxWidth;

                // Verdeel maximale breedte als we inspringing hebben opgegeven.
                if (Inspringing != null)
                {
                    // Children get the available width minus the indent in the units of maxWidth.
                    maxWidthNieuw = new Unit(maxWidthNieuw.Value - Inspringing.Unit.ConvertUnit(maxWidthNieuw.Units).Value, maxWidthNieuw.Units);
                }

                // Voeg subelementen toe aan het resultaat
                foreach (DocumentElement item in this.Elementen)
                {
                    // Indien inspringing is opgegeven dan geven we het lege veld apart weer.
                    if (Inspringing != null)
                    {
                        // Column 0 stays empty under the number, so the children line up under the
                        // name.
                        mTabel.Cells[r, 0].RenderObject = new RenderEmpty();
                    }

                    // Voeg subitem toe
                    mTabel.Cells[r, c].RenderObject = item.RenderElement(maxWidthNieuw);

                    // De volgende rij
                    r++;
                }

                // Pas extra instellingen aan voor de tabel.
                if (Inspringing != null)
                {
                    // The first column is exactly as wide as the indent; the text column then uses
                    // the default unit size.
                    mTabel.Cols[0].Size = Inspringing.Unit;
                }
                mTabel.Cols[c].Size = new Eenheid().Unit;
                // Kept as the target for a table of contents link to this paragraph.
                mRenderElement = mTabel;

                // Geef het resultaat terug.
                return mTabel;
            }
            catch (Exception ex)
            {
                // The element is replaced by an error text; mRenderElement then stays empty, so
                // IsGerenderd is false.
                return new RenderText(string.Format("<< FOUT : Kan {0} niet renderen : {1} >>", this.GetType().ToString(), ex.Message));
            }
        }
        #endregion
}
}
