/*
 * A single bullet-list item: a document element whose content is usually one TekstElement in the
 * list font, with its own line spacing.
 */
using System;

namespace AlbeNia
{
    public class OpsommingItem : DocumentElement
    {
        /// <summary>
        /// Line spacing is 100 by default; the constructor with regelAfstand sets it on both the
        /// item and its text element.
        /// </summary>
        private Single mRegelAfstand = 100;
        public OpsommingItem()
        {
        }

        public OpsommingItem(String tekst)
        {
            TekstElement tkElem = new TekstElement(tekst, Instellingen.Lettertype.Opsomming);
            this.Elementen.Add(tkElem);
        }

        public OpsommingItem(String tekst, Single regelAfstand)
        {
            TekstElement tkElem = new TekstElement(tekst, Instellingen.Lettertype.Opsomming);
            tkElem.RegelAfstand = regelAfstand;
            // Later changes to RegelAfstand do not reach the TekstElement added here, which keeps
            // the value it gets now.
            this.mRegelAfstand = regelAfstand;
            this.Elementen.Add(tkElem);
        }

        private OpsommingItem(OpsommingItem bron)
            : base(bron)
        {
            this.mRegelAfstand = bron.mRegelAfstand;
        }

        internal override String DebuggerDisplay
        {
            get
            {
                if (this.Elementen.Count > 0)
                {
                    // Shows the first child element's debug text, or "Leeg" for an item with no
                    // elements.
                    return this.Elementen[0].DebuggerDisplay;
                }
                else
                {
                    return "Leeg";
                }
            }
        }
        public Single RegelAfstand
        {
            get
            {
                return this.mRegelAfstand;
            }
            set
            {
                this.mRegelAfstand = value;
            }
        }

        public override DocumentElement Copy()
        {
            return new OpsommingItem(this);
        }

    }
}
