/*
 * Groups child elements into one block that SectieElement renders as the page header or footer.
 * Copying clones each child through its own Copy, and rendering stacks every child's RenderObject
 * in one RenderArea at the same maximum width.
 */
using System;
using System.Linq;
using C1.C1Preview;

namespace AlbeNia
{
    public class KopVoetTekstElement : DocumentElement
    {
        public KopVoetTekstElement()
        {
        }

        private KopVoetTekstElement(KopVoetTekstElement bron)
        {
            // Each child is cloned through its own Copy, so a child type that does not override
            // Copy makes this constructor throw.
            foreach (DocumentElement item in bron.Elementen)
            {
                this.Elementen.Add(item.Copy());
            }
        }

        /// <summary>
        /// Geef de tekst weer voor de debuggers.
        /// </summary>
        internal override string DebuggerDisplay
        {
            get { return string.Format("KopVoetTekst, Count:{0}", this.Elementen.Count); }
        }


        public override DocumentElement Copy()
        {
            return new KopVoetTekstElement(this);
        }

        /// <summary>
        /// Renderd het element tot een RenderObject
        /// </summary>
        internal override RenderObject RenderElement(Unit maxWidth)
        {
            RenderArea area = new RenderArea();

            try
            {
                // If a child throws, children rendered before it stay in the area and the error
                // text is added after them.
                foreach (DocumentElement item in this.Elementen)
                {
                    area.Children.Add(item.RenderElement(maxWidth));
                }
            }
            catch (Exception ex)
            {
                // Geeft de standaard tekst weer...
                area.Children.Add(new RenderText(string.Format("<< FOUT : Kan {0} niet renderen : {1} >>", this.GetType().ToString(), ex.Message)));
            }

            return area;
        }
    }
}
