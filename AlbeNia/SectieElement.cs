using System;
using System.Runtime.Serialization;
using C1.C1Preview;
using C1;

namespace AlbeNia
{
    /// <summary>
    /// Dit element geeft aan dat er een sectie start in het document.
    /// </summary>
    [DataContract]
    public abstract class SectieElement : DocumentElement
    {
        #region Protected members
        /// <summary>
        /// Het hoofstukinstellingsblok
        /// </summary>
        private PaginaInstellingen mPagSettings = PaginaInstellingen.Default;

        /// <summary>
        /// De voettekst.
        /// </summary>
        private KopVoetTekstElement mVoettekst = null;

        /// <summary>
        /// De koptekst.
        /// </summary>
        private KopVoetTekstElement mKoptekst = null;
        #endregion

        #region Constructors
        /// <summary>
        /// Constructor van de Sectie.
        /// </summary>
        public SectieElement()
        {
        }

        /// <summary>
        /// Constructor van de Sectie.
        /// </summary>
        /// <param name="koptekst">De koptekst van dit hoofdstuk.</param>
        /// <param name="voettekst">De voettekst van dit hoofdstuk.</param>
        public SectieElement(KopVoetTekstElement koptekst, KopVoetTekstElement voettekst)
        {
            // Either text may be null; rendering then uses an empty header or footer.
            this.mKoptekst = koptekst;
            this.mVoettekst = voettekst;
        }

        /// <summary>
        /// Constructor van de Sectie.
        /// </summary>
        protected SectieElement(SectieElement bron) : base(bron)
        {
            this.mPagSettings = bron.mPagSettings == null ? null : bron.mPagSettings.Copy();
            // Header and footer are deep-copied only when present, so a copy never shares them
            // with the source.
            if (bron.HeeftKoptekst)
            {
                this.mKoptekst = bron.mKoptekst.Copy() as KopVoetTekstElement;
            }
            if (bron.HeeftVoettekst)
            {
                this.mVoettekst = bron.mVoettekst.Copy() as KopVoetTekstElement;
            }
        }
        #endregion

        #region Public functions and procedures
        /// <summary>
        /// Controleert of dit hoofdstuk een koptekst heeft.
        /// </summary>
        public bool HeeftKoptekst
        {
            // Check mKoptekst op nothing
            get { return ( !(this.mKoptekst == null) ); }
        }

        /// <summary>
        /// Geeft de kopteskt van deze sectie aan.
        /// </summary>
        public KopVoetTekstElement Koptekst
        {
            get
            {
                return this.mKoptekst;
            }
            set
            {
                this.mKoptekst = value;
            }
        }

        /// <summary>
        /// Controleert of dit hoofdstuk een voettekst heeft.
        /// </summary>
        public bool HeeftVoettekst
        {
            // Check mVoettekst op nothing
            get { return ( !(this.mVoettekst == null) ); }
        }

        /// <summary>
        /// Geeft de voettekst van deze sectie aan.
        /// </summary>
        public KopVoetTekstElement Voettekst
        {
            get
            {
                return this.mVoettekst;
            }
            set
            {
                this.mVoettekst = value;
            }
        }

        /// <summary>
        /// Pagina instellingen voor dit hoofdstuk/sectie.
        /// </summary>
        public PaginaInstellingen PaginaInstelling
        {
            get
            {
                return this.mPagSettings;
            }
            set
            {
                this.mPagSettings = value;
            }
        }
        #endregion

        #region Interne methodes
        /// <summary>
        /// Maakt een hoofdstuk aan.
        /// </summary>
        internal override RenderObject RenderElement(Unit maxWidth)
        {
            RenderArea area = new RenderArea();

            try
            {
                // De LayOutChanger geeft een andere opmaak weer voor een gerenderd element in het document.
                LayoutChangeNewPage nlp = new LayoutChangeNewPage();

                // Maak een nieuwe paginaopmaak aan met de pagina instellingen van deze sectie.
                nlp.PageLayout = new PageLayout();
                // Every section starts on a new page with its own page settings, header and
                // footer.
                nlp.PageLayout.PageSettings = this.PaginaInstelling.ConvertToPageSettings();

                // Begin met het aanpassen van de opmaak.
                if (this.HeeftKoptekst)
                {
                    nlp.PageLayout.PageHeader = this.Koptekst.RenderElement(maxWidth);
                }
                else
                {
                    // An explicit empty header stops the previous section's header from continuing
                    // into this section.
                    nlp.PageLayout.PageHeader = new RenderEmpty();
                }

                // Begin met het aanpassen van de opmaak.
                if (this.HeeftVoettekst)
                {
                    nlp.PageLayout.PageFooter = this.Voettekst.RenderElement(maxWidth);
                }
                else
                {
                    nlp.PageLayout.PageFooter = new RenderEmpty();
                }

                // The layout change applies before the area, so the section's content starts on
                // the new page.
                area.LayoutChangeBefore = nlp;
            }
            catch (Exception ex)
            {
                // The error text is added to the area, and the area is still returned, without its
                // layout change.
                area.Children.Add(new RenderText(string.Format("<< FOUT : Kan {0} niet renderen : {1} >>", this.GetType().ToString(), ex.Message)));
            }

            // Geef resultaat terug.
            return area;
        }
        #endregion
    }
}
