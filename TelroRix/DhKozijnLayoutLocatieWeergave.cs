/*
 * Describes one place where text or a dimension line is drawn: the layer, the scale set, the font
 * and two offsets. Copy builds a new instance through the private constructor, which copies the
 * layer and the scale set through their own Copy while the font object is shared.
 */
using System.Drawing;

using DhGeometrie;

namespace TelroRix
{
    public class DhKozijnLayoutLocatieWeergave
    {
        /// <summary>
        /// mOffsetX and mOffsetY each back two properties: OffsetX and OffsetEerste read and write
        /// the same value, as do OffsetY and OffsetVolgende, so setting one pair overwrites the
        /// other.
        /// </summary>
        private double mOffsetX = 250;
        private double mOffsetY = 250;
        private System.Drawing.Font mLettertype = new System.Drawing.Font(System.Drawing.FontFamily.GenericSerif, 12);
        private DhGeometrie.DhGeSchaalSet mSchaalSet = new DhGeometrie.DhGeSchaalSet(true);
        private DhGeometrie.DhGeLaag mLaag = new DhGeometrie.DhGeLaag("1");
        
        public DhKozijnLayoutLocatieWeergave()
        {
        }

        private DhKozijnLayoutLocatieWeergave(DhKozijnLayoutLocatieWeergave bron)
        {
            // A null layer or scale set in the source leaves the copy with its own initial value,
            // layer "1" or a new scale set.
            if (bron.mLaag != null)
                this.mLaag = bron.mLaag.Copy() as DhGeometrie.DhGeLaag;
            // Source and copy use the same Font object.
            this.mLettertype = bron.mLettertype;
            this.mOffsetX = bron.mOffsetX;
            this.mOffsetY = bron.mOffsetY;
            if (bron.mSchaalSet != null)
                this.mSchaalSet = bron.mSchaalSet.Copy() as DhGeometrie.DhGeSchaalSet;
        }

        public DhGeometrie.DhGeLaag Laag
        {
            get { return mLaag; }
            set { mLaag = value; }
        }
        public System.Drawing.Font Lettertype
        {
            get { return mLettertype; }
            set { mLettertype = value; }
        }
        public double OffsetEerste
        {
            get { return mOffsetX; }
            set { mOffsetX = value; }
        }
        public double OffsetVolgende
        {
            get { return mOffsetY; }
            set { mOffsetY = value; }
        }
        public double OffsetX
        {
            get { return mOffsetX; }
            set { mOffsetX = value; }
        }
        public double OffsetY
        {
            get { return mOffsetY; }
            set { mOffsetY = value; }
        }
        public DhGeometrie.DhGeSchaalSet SchaalSet
        {
            get { return mSchaalSet; }
            set { mSchaalSet = value; }
        }

        public DhKozijnLayoutLocatieWeergave Copy()
        {
            return new DhKozijnLayoutLocatieWeergave(this);
        }
    }
}
