using System;
using System.Collections.Generic;
using C1.C1Preview;
using System.Drawing;

namespace AlbeNia
{
    /// <summary>
    /// Geeft een tekst weer op het rapport.
    /// </summary>
    public class TekstElement : DocumentElement
    {
        #region Constructors
        /// <summary>
        /// Maakt een standaard tekst van dit element.
        /// </summary>
        /// <param name="tekst">De weer te geven tekst.</param>
        public TekstElement(string tekst) : this(tekst, Instellingen.Lettertype.Standaard, HorizontaleUitlijningEnum.Links) { }

        /// <summary>
        /// Maakt een standaard tekst van dit element met een aangepaste regelafstand.
        /// </summary>
        /// <param name="tekst">De weer te geven tekst.</param>
        /// <param name="regelafstand">De regelafstand in procenten.</param>
        public TekstElement(string tekst, float regelafstand) : this(tekst, Instellingen.Lettertype.Standaard, HorizontaleUitlijningEnum.Links, regelafstand) { }

        /// <summary>
        /// Maakt de basis van dit element aan.
        /// </summary>
        /// <param name="tekst">De weer te geven tekst.</param>
        /// <param name="lettertype">Het te gebruiken lettertype.</param>
        public TekstElement(string tekst, Font lettertype) : this(tekst, lettertype, HorizontaleUitlijningEnum.Links) { }

        /// <summary>
        /// Maakt de basis van dit element aan.
        /// </summary>
        /// <param name="tekst">De weer te geven tekst</param>
        /// <param name="uitlijning">De horizontale uitlijning van de tekst.</param>
        public TekstElement(string tekst, HorizontaleUitlijningEnum uitlijning) : this(tekst, Instellingen.Lettertype.Standaard, uitlijning) { }

        /// <summary>
        /// Maakt de basis van dit element aan.
        /// </summary>
        /// <param name="tekst">De weer te geven tekst.</param>
        /// <param name="lettertype">Het te gebruiken lettertype.</param>
        /// <param name="regelafstand">De regelafstand in procenten.</param>
        public TekstElement(string tekst, Font lettertype, float regelafstand) : this(tekst, lettertype, HorizontaleUitlijningEnum.Links, regelafstand) { }

        /// <summary>
        /// Maakt de basis van dit element aan.
        /// </summary>
        /// <param name="tekst">De weer te geven tekst</param>
        /// <param name="lettertype">Het te gebruiken lettertype.</param>
        /// <param name="uitlijning">De horizontale uitlijning van de tekst.</param>
        public TekstElement(string tekst, Font lettertype, HorizontaleUitlijningEnum uitlijning) : this(tekst, lettertype, uitlijning, 100) { }

        /// <summary>
        /// Maakt de basis van dit element aan.
        /// </summary>
        /// <param name="tekst">De weer te geven tekst</param>
        /// <param name="lettertype">Het te gebruiken lettertype.</param>
        /// <param name="uitlijning">De horizontale uitlijning van de tekst.</param>
        /// <param name="regelafstand">De regelafstand in procenten.</param>
        public TekstElement(string tekst, Font lettertype, HorizontaleUitlijningEnum uitlijning, float regelafstand)
        {
            // The text may be empty or null; RenderElement then builds a paragraph from Paragrafen
            // instead of a text block.
            mTekst = tekst;
            mLettertype = lettertype;
            mHorAlign = uitlijning;
            mRegelAfstand = regelafstand;
        }

        /// <summary>
        /// Het private copy constructor.
        /// </summary>
        protected TekstElement(TekstElement bron) : base()
        {
            // Alignment, font, text, line spacing, colour and paragraph parts are copied;
            // children fall back to their defaults in the copy.
            this.mHorAlign = bron.mHorAlign;
            this.mLettertype = bron.mLettertype;
            this.mTekst = bron.mTekst;
            this.mRegelAfstand = bron.mRegelAfstand;
            this.mKleur = bron.mKleur;
            this.mDelen = bron.mDelen == null ? null : new List<TekstParagraafElement>(bron.mDelen);
        }
        #endregion Constructors

        #region Private members
        /// <summary>
        /// De weer te geven tekst
        /// </summary>
        private string mTekst = string.Empty;

        /// <summary>
        /// Het te gebruiken lettertype.
        /// </summary>
        private Font mLettertype = Instellingen.Lettertype.Standaard;

        /// <summary>
        /// De horizontale positie van de tesk
        /// </summary>
        private HorizontaleUitlijningEnum mHorAlign;

        /// <summary>
        /// De regelafstand in procenten.
        /// </summary>
        private float mRegelAfstand = 100;

        /// <summary>
        /// De kleur van de tekst.
        /// </summary>
        private Color mKleur = Color.Black;

        /// <summary>
        /// De delen van een tekstblok
        /// </summary>
        private List<TekstParagraafElement> mDelen = new List<TekstParagraafElement>();
        #endregion Private members

        #region Internals en Publics
        /// <summary>
        /// Geef de tekst weer voor de debuggers.
        /// </summary>
        internal override string DebuggerDisplay
        {
            // Reads Lettertype, so a null font makes the debugger display throw.
            get { return string.Format("Tekst, '{0}' {1}pt, {2}", Lettertype.Name, Lettertype.SizeInPoints, mHorAlign); }
        }

        /// <summary>
        /// Geeft de weer te geven tekst aan.
        /// 
        /// Je kunt hier ook gebruik maken van reserve woorden : 
        /// bijvoorbeeld : [RecordCount]
        /// Dan krijg je het aantal records te zien dat geprint is.
        /// </summary>
        public string Tekst
        {
            get { return this.mTekst; }
            set { this.mTekst = value; }
        }

        /// <summary>
        /// Geeft het te gebruiken lettertype aan.
        /// </summary>
        public Font Lettertype
        {
            get { return this.mLettertype; }
            set { this.mLettertype = value; }
        }

        /// <summary>
        /// Geeft de horizontale uitlijning aan.
        /// </summary>
        public HorizontaleUitlijningEnum HorizontaleUitlijning
        {
            get { return this.mHorAlign; }
            set { this.mHorAlign = value; }
        }

        /// <summary>
        /// Geef de regelafstand in procenten aan.
        /// </summary>
        public float RegelAfstand
        {
            get { return this.mRegelAfstand; }
            set { this.mRegelAfstand = value; }
        }

        /// <summary>
        /// Geeft de kleur van de tekst aan.
        /// </summary>
        public Color Kleur
        {
            get { return this.mKleur; }
            set { this.mKleur = value; }
        }

        /// <summary>
        /// De delen van een tekstblok
        /// </summary>
        public List<TekstParagraafElement> Paragrafen
        {
            get { return this.mDelen; }
            set { this.mDelen = value; }
        }
        #endregion Internals en Publics

        #region Publiczieke methodes
        /// <summary>
        /// Copieerd dit element.
        /// </summary>
        public override DocumentElement Copy()
        {
            return new TekstElement(this);
        }
        #endregion

        #region Interne methodes
        /// <summary>
        /// Renderd de tekst ter weergave op het rapport.
        /// </summary>
        internal override RenderObject RenderElement(Unit maxWidth)
        {
            try
            {
                if (!string.IsNullOrEmpty(Tekst))
                {
                    // Maak de tekst aan
                    RenderText text = new RenderText(this.Tekst, Lettertype, Kleur, (AlignHorzEnum)this.HorizontaleUitlijning);
                    // LineSpacing is a percentage, so 100 is normal spacing.
                    text.Style.LineSpacing = this.RegelAfstand;

                    // Als we meer dan normale regelafstand hebben...
                    if (RegelAfstand > 100)
                    {
                        // Pas de regelafstand ook bij de ruimte boven en beneden de tekst aan...
                        float v = this.RegelAfstand / 100f;
                        // Extra bottom padding grows with the line spacing, based on the list font
                        // size rather than this element's font; at 150 percent and 10 pt that
                        // gives 10 * 1.5 - 10 = 5.
                        double d = Instellingen.Lettertype.Opsomming.SizeInPoints * v - Instellingen.Lettertype.Opsomming.SizeInPoints;
                        // The point difference is applied as pixels without conversion.
                        text.Style.Padding.Bottom = new Unit(d, UnitTypeEnum.Pixel);
                    }

                    return text;
                }
                // Als we geen tekst hebben, dan geen lege tekst maken. Want daarvoor heb je een LeegElement
                else
                {
                    // Maak de paragraaf aan
                    RenderParagraph paragraaf = new RenderParagraph(this.Lettertype, Kleur, (AlignHorzEnum)this.HorizontaleUitlijning);
                    paragraaf.Style.LineSpacing = this.RegelAfstand;
                    paragraaf.Style.Font = this.Lettertype;

                    // Voeg tekst toe aan de paragraaf.
                    foreach (TekstParagraafElement item in Paragrafen)
                    {
                        // Each part must render to a ParagraphObject, otherwise the cast throws
                        // and the catch below replaces the whole element with an error text.
                        paragraaf.Content.Add((ParagraphObject)item.RenderElement(maxWidth));
                    }
                    return paragraaf;
                }
            }
            catch (Exception ex)
            {
                // A render error shows as visible text in the document instead of stopping the
                // whole report.
                return new RenderText(string.Format("<< FOUT : Kan {0} niet renderen : {1} >>", this.GetType().ToString(), ex.Message));
            }
        }
        #endregion Interne methodes

        #region Statische methodes
        /// <summary>
        /// Plaats een paginanummer op het rapport.
        /// </summary>
        public static TekstElement PaginaNummer(string prefix = "Pagina", string postfix = "", string tussenvoegsel = " ")
        {
            // [PageNo] is left as a tag to be filled in with the page number at render time.
            string tekst = "[PageNo]";
            if (!string.IsNullOrEmpty(prefix))
            {
                // The separator goes only between non-empty parts; with the defaults the result is
                // "Pagina [PageNo]".
                tekst = prefix + tussenvoegsel + tekst;
            }
            if (!string.IsNullOrEmpty(postfix))
            {
                tekst = tekst + tussenvoegsel + postfix;
            }
            TekstElement pagecount = new TekstElement(tekst);
            return pagecount;
        }
        #endregion
    }
}
