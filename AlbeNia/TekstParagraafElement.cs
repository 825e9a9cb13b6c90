using System;
using C1.C1Preview;
using System.Drawing;

namespace AlbeNia
{
    /// <summary>
    /// Tekstelement dat zijn eigen alinea genereert vanuit het opgegeven niveau en automatisch een returnslag toevoegt aan het hierop volgende element
    /// </summary>
    public class TekstParagraafElement : TekstElement
    {
        /// <summary>
        /// Taken over by the copy constructor.
        /// </summary>
        private TekstPositieEnum mPositie = default(TekstPositieEnum);
        /// <summary>
        /// Creeert een nieuwe instantie van DocumentTekst met standaardinstellingen (lettertype, kleur, uitlijning links)
        /// </summary>
        /// <param name="tekst">De inhoud van de parameter.DocumentTekst. De tekst kan opmaakcodes bevatten zoals C1 'ReportText'</param>
        public TekstParagraafElement(string tekst)
            : this(tekst, Instellingen.Lettertype.Standaard, HorizontaleUitlijningEnum.Links)
        {
        }

        /// <summary>
        /// Creeert een nieuwe instantie van DocumentTekst met standaardinstellingen uitlijning links
        /// </summary>
        /// <param name="tekst">De inhoud van de parameter.DocumentTekst. De tekst kan opmaakcodes bevatten zoals C1 'ReportText'</param>
        public TekstParagraafElement(string tekst, float regelafstand)
            : this(tekst, Instellingen.Lettertype.Standaard, HorizontaleUitlijningEnum.Links, regelafstand)
        {
        }

        /// <summary>
        /// Creeert een nieuwe instantie van DocumentTekst met standaardinstellingen (lettertype, kleur, uitlijning links)
        /// </summary>
        /// <param name="tekst">De inhoud van de parameter.DocumentTekst. De tekst kan opmaakcodes bevatten zoals C1 'ReportText'</param>
        public TekstParagraafElement(string tekst, Font lettertype)
            : this(tekst, lettertype, HorizontaleUitlijningEnum.Links)
        {
        }

        /// <summary>
        /// Creeert een nieuwe instantie van DocumentTekst met standaard lettertypen en kleuren
        /// </summary>
        /// <param name="tekst">De inhoud van de parameter.DocumentTekst. De tekst kan opmaakcodes bevatten zoals C1 'ReportText'</param>
        /// <param name="uitlijning">De uitlijning van de tekst</param>
        public TekstParagraafElement(string tekst, HorizontaleUitlijningEnum uitlijning)
            : this(tekst, Instellingen.Lettertype.Standaard, uitlijning)
        {
        }

        /// <summary>
        /// Creeert een nieuwe instantie van DocumentTekst.
        /// </summary>
        /// <param name="tekst">De inhoud van de parameter.DocumentTekst. De tekst kan opmaakcodes bevatten zoals C1 'ReportText'</param>
        /// <param name="lettertype">Het lettertype voor deze tekst</param>
        /// <param name="uitlijning">De uitlijning van de tekst</param>
        public TekstParagraafElement(string tekst, Font lettertype, HorizontaleUitlijningEnum uitlijning)
            : this(tekst, lettertype, uitlijning, 100)
        {
        }

        /// <summary>
        /// Creeert een nieuwe instantie van DocumentTekst.
        /// </summary>
        /// <param name="tekst">De inhoud van de parameter.DocumentTekst. De tekst kan opmaakcodes bevatten zoals C1 'ReportText'</param>
        /// <param name="lettertype">Het lettertype voor deze tekst</param>
        public TekstParagraafElement(string tekst, Font lettertype, HorizontaleUitlijningEnum uitlijning, float regelafstand)
            : base(tekst, lettertype, uitlijning, regelafstand)
        {
        }

        /// <summary>
        /// Copy constructor; the base copies the text settings and this class adds Positie.
        /// </summary>
        private TekstParagraafElement(TekstParagraafElement bron) : base(bron)
        {
            this.mPositie = bron.mPositie;
        }

        /// <summary>
        /// Copieerd dit element.
        /// </summary>
        public override DocumentElement Copy()
        {
            return new TekstParagraafElement(this);
        }

        /// <summary>
        /// De positie van het element ten opzichte van eventuele achtergronden (images)
        /// </summary>
        public TekstPositieEnum Positie
        {
            get
            {
                return mPositie;
            }
            set
            {
                mPositie = value;
            }
        }

        /// <summary>
        /// Hides the base method with new, so this version only runs when the caller's static type
        /// is TekstParagraafElement.
        /// </summary>
        internal new C1.C1Preview.ParagraphText RenderElement(C1.C1Preview.Unit maxWidth)
        {
            try
            {
                ParagraphText result = new ParagraphText(Tekst, Lettertype, Kleur, (TextPositionEnum)this.Positie);
                return result;
            }
            catch (Exception ex)
            {
                ParagraphText result = new ParagraphText(string.Format("<< FOUT : Kan {0} niet renderen : {1} >>", GetType().ToString(), ex.Message));
                return result;
            }
        }
    }
}
