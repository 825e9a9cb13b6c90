/*
 * Builds a table of contents for the document as a C1 RenderToc, listing chapters first and then
 * appendices. RenderTOC adds each chapter at level 1 and lets the chapter add its own sub-chapters
 * down to MaxLevel. Each entry gets a font per level from Lettertypen and a top padding per level
 * from NiveauHoogten. RenderElement renders the section through its base class at full page width,
 * appends the table of contents to that area and keeps the result in mRenderElement. Failures come
 * back as a text object instead of an exception.
 */
using System;
using System.Collections.Generic;
using C1.C1Preview;

namespace AlbeNia
{
    public class InhoudsopgaveElement : SectieElement
    {
        /// <summary>
        /// Deepest level passed on to chapters. The default sets no practical limit on depth, and
        /// zero or less keeps only the top-level chapter entries.
        /// </summary>
        private Int32 mMaxLevel = Int32.MaxValue;
        /// <summary>
        /// Only the first character is used as the fill character of the entries; an empty value
        /// means spaces.
        /// </summary>
        private String mUitvulKarakter = System.String.Empty;
        private List<HoofdstukElement> mHoofdstukken = new List<HoofdstukElement>();
        private List<Bijlage> mBijlagen = new List<Bijlage>();
        /// <summary>
        /// Indent step per level in the table, 0 mm by default.
        /// </summary>
        private Eenheid mInspinging = new Eenheid(0, EenheidTypeEnum.Mm);
        private TOCFonts mLevelFonts = new TOCFonts();
        private TOCSpacing mLevelSpacing = new TOCSpacing();

        public InhoudsopgaveElement()
        {
        }

        public InhoudsopgaveElement(Int32 maxLevel, String uitvulKarakter)
        {
            this.mMaxLevel = maxLevel;
            this.mUitvulKarakter = uitvulKarakter;
        }

        private InhoudsopgaveElement(InhoudsopgaveElement bron)
        {
            this.mBijlagen = bron.mBijlagen;
            this.mHoofdstukken = bron.mHoofdstukken;
            this.mInspinging = bron.mInspinging;
            this.mMaxLevel = bron.mMaxLevel;
            this.mUitvulKarakter = bron.mUitvulKarakter;
        }

        public Int32 MaxLevel
        {
            get
            {
                return this.mMaxLevel;
            }
            set
            {
                this.mMaxLevel = value;
            }
        }
        public String UitvulKarakter
        {
            get
            {
                return this.mUitvulKarakter;
            }
            set
            {
                this.mUitvulKarakter = value;
            }
        }
        public Eenheid Inspringing
        {
            get
            {
                return this.mInspinging;
            }
            set
            {
                this.mInspinging = value;
                // A null value is replaced by 0 mm, so RenderTOC can read Inspringing.Unit without
                // a null check.
                if (this.mInspinging == null)
                {
                    this.mInspinging = new Eenheid(0, EenheidTypeEnum.Mm);
                }
            }
        }
        public TOCSpacing NiveauHoogten
        {
            get
            {
                return this.mLevelSpacing;
            }
            set
            {
                this.mLevelSpacing = value;
            }
        }
        public List<HoofdstukElement> Hoofdstukken
        {
            get
            {
                return this.mHoofdstukken;
            }
            set
            {
                this.mHoofdstukken = value;
                // Null becomes an empty list, so the chapter loop in RenderTOC never meets a null
                // collection.
                if (this.mHoofdstukken == null)
                {
                    this.mHoofdstukken = new List<HoofdstukElement>();
                }
            }
        }
        public List<Bijlage> Bijlagen
        {
            get
            {
                return this.mBijlagen;
            }
            set
            {
                this.mBijlagen = value;
                // As with Hoofdstukken, null becomes an empty list, so the appendix loop then runs
                // zero times.
                if (this.mBijlagen == null)
                {
                    this.mBijlagen = new List<Bijlage>();
                }
            }
        }

        public TOCFonts Lettertypen
        {
            get
            {
                return this.mLevelFonts;
            }
            set
            {
                this.mLevelFonts = value;
            }
        }

        public override DocumentElement Copy()
        {
            return new InhoudsopgaveElement(this);
        }

        public RenderObject RenderTOC()
        {
            try
            {
                RenderToc rootTOC = new RenderToc();
                // LevelSpacing takes the indent step between levels from Inspringing.
                rootTOC.LevelSpacing = this.Inspringing.Unit;
                if (String.IsNullOrEmpty(this.UitvulKarakter))
                {
                    rootTOC.FillChar = ' ';
                }
                else
                {
                    // For example, an UitvulKarakter of "._" gives '.' as the fill character.
                    rootTOC.FillChar = this.UitvulKarakter.ToCharArray()[0];
                }

                // Top-level entries always stay at level 1; deeper levels come only from MaakTOC,
                // which receives level + 1.
                Int32 level = 1;

                foreach (HoofdstukElement elem in this.Hoofdstukken)
                {

                    // Each entry links the chapter's Verwijzing text to the chapter's render
                    // object as its target.
                    RenderTocItem tocItem = rootTOC.AddItem(elem.Verwijzing, elem.C1RenderObject, level);
                    tocItem.Style.Font = this.Lettertypen.GeefLevel(level);
                    tocItem.Style.Padding.Top = this.NiveauHoogten.GeefLevel(level).Unit;

                    //Enkel subhoofdstukken toevoegen als MaxLevel > 0
                    if (this.MaxLevel > 0)
                    {
                        // The chapter receives this element, the same RenderToc and the limit, and
                        // adds its own sub-entries from level 2 on.
                        elem.MaakTOC(this, rootTOC, level+1, this.MaxLevel);
                    }
                }

                // Appendices follow all chapters, each at level 1 with the level-1 font, and get
                // no sub-entries.
                foreach (Bijlage bijlage in this.Bijlagen)
                {
                    RenderTocItem tocItem = rootTOC.AddItem(bijlage.Naam, bijlage.C1RenderObject, 1);
                    tocItem.Style.Font = this.Lettertypen.GeefLevel(1);
                    tocItem.Style.Padding.Top = this.NiveauHoogten.GeefLevel(level).Unit;
                }
                

                return rootTOC;
            }
            catch (Exception ex)
            {
                // Any failure while building the table is rendered as text naming the element type
                // and the exception message.
                return new RenderText(String.Format("<< FOUT : Kan {1} niet renderen : {2} >>", "Inhoudsopgave", GetType().ToString(), ex.Message));
            }
        }

        internal override RenderObject RenderElement(Unit maxWidth)
        {
            try
            {
                // The base section is rendered at the full page width from PaginaInstelling, not
                // at maxWidth. If the base does not return a RenderArea, the cast gives null, the
                // next line throws, and the catch turns that into error text.
                RenderArea renderInhoudToc = (base.RenderElement(PaginaInstelling.Breedte) as RenderArea);

                renderInhoudToc.Children.Add(this.RenderTOC());

                // Keeps the rendered area in the inherited mRenderElement field as well as
                // returning it.
                mRenderElement = renderInhoudToc;

                return renderInhoudToc;
            }
            catch (Exception ex)
            {
                return new RenderText(String.Format("<< FOUT : Kan {1} niet renderen : {2} >>", "Inhoudsopgave", GetType().ToString(), ex.Message));
            }
        }

    }

}
