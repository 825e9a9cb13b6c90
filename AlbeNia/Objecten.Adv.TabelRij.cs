/*
 * Represents one table row as a list of cells, together with the row's page-break behaviour, an
 * optional fill-cell index and a height, and can produce a copy that has its own duplicated cells.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using C1.C1Preview;

namespace AlbeNia
{
    public class TabelRij
    {
        List<TabelCel> mCellen = new List<TabelCel>();
        /// <summary>
        /// New rows default to KeepWithNext page-break behaviour.
        /// </summary>
        PageBreakBehaviorEnum mPaginaEindeGedrag = PageBreakBehaviorEnum.KeepWithNext;
        int mUitvulCel = -1;
        Eenheid mHoogte = new Eenheid();

        public TabelRij() { }

        /// <summary>
        /// Each cell is duplicated through its own Copy, so editing the copy's cells does not touch
        /// the source row. The height is assigned directly.
        /// </summary>
        private TabelRij(TabelRij bron)
        {
            foreach (TabelCel c in bron.mCellen)
            {
                this.mCellen.Add(c.Copy());
            }
            this.mPaginaEindeGedrag = bron.mPaginaEindeGedrag;
            this.mUitvulCel = bron.mUitvulCel;
            this.mHoogte = bron.mHoogte;
        }


        public List<TabelCel> Cellen
        {
            get { return mCellen; }
            set { mCellen = value; }
        }

        public PaginaEindeGedragEnum PaginaEindeGedrag
        {
            // Converts between the public enum and the preview library's enum by numeric value, so
            // both enums must keep matching values.
            get { return (PaginaEindeGedragEnum)mPaginaEindeGedrag; }
            set { mPaginaEindeGedrag = (PageBreakBehaviorEnum)value; }
        }
        public int UitvulCel
        {
            get { return mUitvulCel; }
            // Only values from 1 up to the current cell count are stored, and anything else is
            // silently ignored, so cells must be added first. With three cells, 3 is stored, while
            // 0 or 4 keeps the old value.
            set { if (value > 0 && value <= mCellen.Count) { mUitvulCel = value; } }  // Een negatieve waarde betekent dat de uitvul cel niet wordt gebruikt
        }

        internal PageBreakBehaviorEnum PageBreakBehavior
        {
            get { return mPaginaEindeGedrag; }
        }

        public Eenheid Hoogte
        {
            get { return mHoogte; }
            set { mHoogte = value; }
        }

        public TabelRij Copy()
        {
            return new TabelRij(this);
        }
    }
}
