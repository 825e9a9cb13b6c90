using System;
using System.Drawing;
using C1;
using C1.C1Preview;
using System.Runtime.Serialization;

namespace AlbeNia
{
    /// <summary>
    /// Een hoofdstuk element waarin subelementen opgenomen moeten worden.
    /// </summary>
    [DataContract]
    public class HoofdstukElement : SectieElement
    {
        #region Private members
        /// <summary>
        /// Het nummer van het Hoofdstuk.
        /// </summary>
        private string mNummer = "";

        /// <summary>
        /// De Titel van het Hoofdstuk.
        /// </summary>
        private string mTitel = string.Empty;

        /// <summary>
        /// De linker marge.
        /// </summary>
        private Eenheid mMargeLinks;

        /// <summary>
        /// De rechter marge.
        /// </summary>
        private Eenheid mMargeRechts;
        #endregion

        #region Constructors
        /// <summary>
        /// Constructor van het hoofstukelement.
        /// </summary>
        public HoofdstukElement()
        {
        }


        /// <summary>
        /// Constructor van het hoofstukelement.
        /// </summary>
        /// <param name="nummer">Het nummer waarmee dit hoofdstuk benaderd kan worden. Bijvoorbeeld 1.1</param>
        /// <param name="titel">De titel van dit hoofdstuk</param>
        public HoofdstukElement(string nummer, string titel)
        {
            // The number may be empty; Verwijzing then shows only the title.
            this.mNummer = nummer;
            this.mTitel = titel;
        }

        /// <summary>
        /// Maakt een kloon van dit DocumentElement.
        /// </summary>
        /// <param name="bron"></param>
        private HoofdstukElement(HoofdstukElement bron) : base(bron)
        {
            // The margins are deep-copied as well; they may be null.
            this.mNummer = bron.mNummer;
            this.mTitel = bron.mTitel;
            this.mMargeLinks = bron.mMargeLinks == null ? null : bron.mMargeLinks.Copy();
            this.mMargeRechts = bron.mMargeRechts == null ? null : bron.mMargeRechts.Copy();
        }
        #endregion

        #region Publieke properties
        /// <summary>
        /// Geef de tekst weer voor de debuggers.
        /// </summary>
        internal override string DebuggerDisplay
        {
            get { return string.Format("{0}",this.Verwijzing); }
        }

        /// <summary>
        /// Geeft het nummer van het hoofdstuk weer.
        /// </summary>
        public string Nummer
        {
            get { return mNummer; }
            set { mNummer = value; }
        }

        /// <summary>
        /// Geeft de titel van het hoofdstuk weer.
        /// </summary>
        public string Titel 
        {
            get { return mTitel; }
            set { mTitel = value; }
        }

        /// <summary>
        /// Geeft de verwijzing naar dit hoofdstuk weer in de vorm van [Nummer] [Titel]
        /// </summary>
        public string Verwijzing
        {
            get 
            {
                string o = Titel;
                if ( !string.IsNullOrEmpty(Nummer) ) 
                {
                    // With number "1.1" and title "Inleiding" this gives "1.1 Inleiding".
                    o = Nummer + " " + Titel;
                }
                return o; 
            }
        }
        
        /// <summary>
        /// Geef de linker marge van het hoofdstuk aan.
        /// </summary>
        public Eenheid MargeLinks
        {
            get { return this.mMargeLinks; }
            set { this.mMargeLinks = value; }
        }

        /// <summary>
        /// Geef de rechter marge van het hoofdstuk aan.
        /// </summary>
        public Eenheid MargeRechts
        {
            get { return this.mMargeRechts; }
            set { this.mMargeRechts = value; }
        }
        #endregion

        #region Publieke methodes
        /// <summary>
        /// Returns a deep copy that includes the child elements and the header and footer.
        /// </summary>
        public override DocumentElement Copy()
        {
            return new HoofdstukElement(this);
        }

        /// <summary>
        /// Maak een Lege pagina aan.
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public static HoofdstukElement LegeBladzijde(string info)
        {
            // A blank page gets default page settings, replacing any section settings.
            HoofdstukElement rv = new HoofdstukElement();

            // Gebruik de standaard paginainstellingen.
            rv.PaginaInstelling = PaginaInstellingen.Default;
            
            // Indien geen informatie bericht is opgegeven. Dan toch ruimte leeg maken.
            if (String.IsNullOrEmpty(info))
            {
                // De paginahoogte
                Unit units = rv.PaginaInstelling.Hoogte;
                
                // Het lege element.
                LeegElement le = new LeegElement(new Eenheid(units.Value, (EenheidTypeEnum)rv.PaginaInstelling.Hoogte.Units));


                // Voeg deze toe.
                rv.Elementen.Add(le);
            }
            // Indien een informatie bericht is opgegeven.
            else
            {
                // Maak tabel aan
                TabelElement t = new TabelElement();

                // Maak tabel onzichtbaar
                t.Randen.Alle = LijnDef.Empty;

                // Geef informatie weer in tabel
                t.Cellen[0, 0].Inhoud = new TekstElement(info, HorizontaleUitlijningEnum.Midden);

                // Voeg element toe aan het item.
                rv.Elementen.Add(t);
            }

            // Geef de waarde terug
            return rv;
        }
        #endregion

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
                        // The top padding per level sets the spacing between table of contents
                        // entries of that level.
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
        /// Maakt een hoofdstuk aan.
        /// </summary>
        internal override RenderObject RenderElement(Unit maxWidth)
        {
            try
            {
                // Beschikbare breedte en linker marge.
                double width = PaginaInstelling.Breedte.Value;
                // Stays 0 when no left margin is given or it fails to convert, so children then
                // start at the page edge.
                double marge = 0;

                // Indien de linker marge is opgegeven
                if (mMargeLinks != null)
                {
                    try
                    {
                        // Converteer naar de eenheid van de paginabreedte
                        Unit uLinks = this.mMargeLinks.Unit;
                        // Both margins are converted to the page-width unit so they can be
                        // subtracted from the width value directly.
                        Unit uLinks2 = uLinks.ConvertUnit(PaginaInstelling.Breedte.Units);

                        // Pas de size aan en daarmee ook de plaats.
                        width -= uLinks2.Value;
                        // The left margin moves the children right as well as making them
                        // narrower; the right margin only makes them narrower.
                        marge = uLinks2.Value;
                    }
                    catch (Exception ex)
                    {
                        // The error text is inserted at the front of the child list and remains
                        // there, so every later render adds another one.
                        this.Elementen.Insert(0, new TekstElement(string.Format("<< FOUT : Kan linker marge niet verwerken : {0} >>", ex.Message)));
                    }
                }

                // Indien de rechter marge is opgegeven
                if (mMargeRechts != null)
                {
                    try
                    {
                        // Converteer naar de eenheid van de paginabreedte
                        Unit uRechts = this.mMargeRechts.Unit;
                        Unit uRechts2 = uRechts.ConvertUnit(PaginaInstelling.Breedte.Units);

                        // Pas de size aan.
                        width -= uRechts2.Value;
                    }
                    catch (Exception ex)
                    {
                        this.Elementen.Insert(0, new TekstElement(string.Format("<< FOUT : Kan rechter marge niet verwerken : {0} >>", ex.Message)));
                    }
                }

                // Maak area aan
                RenderArea area = base.RenderElement(PaginaInstelling.Breedte) as RenderArea;

                // Gebruik deze maximale breedte...
                Unit breedte = new Unit(width, PaginaInstelling.Breedte.Units);

                // Voeg subelementen toe aan het resultaat
                for (int t = 0; t < this.Elementen.Count; t++)
                {
                    // Haal element opbij de teller.
                    DocumentElement item = this.Elementen[t];

                    // Render het element
                    RenderObject toegevoegd = item.RenderElement(breedte);

                    // Een zwevend element krijgt geen plaats in de gewone volgorde.
                    if (!item.IsFloating)
                    {
                        // Zorg voor het aanpassen van de X-as.
                        toegevoegd.X = new Unit(marge, PaginaInstelling.Breedte.Units);

                        // Plaats onder het vorige element
                        if (t > 0)
                        {
                            // Each non-floating child after the first is placed directly below its
                            // predecessor; "prev" means the previous child in the area, which may
                            // be a floating one.
                            toegevoegd.Y = "prev.Bottom";
                        }
                    }

                    // Voeg het renderde element toe aan het resultaat renderobject.
                    area.Children.Add(toegevoegd);
                }
                // Storing the area gives the chapter a render target for the table of contents.
                this.mRenderElement = area;

                // Retourneer het resultaat
                return area;
            }
            catch (Exception ex)
            {
                return new RenderText(string.Format("<< FOUT : Kan {0} niet renderen : {1} >>", this.GetType().ToString(), ex.Message));
            }
        }
        #endregion interne methodes
    }
}
