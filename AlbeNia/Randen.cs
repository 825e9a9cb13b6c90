/*
 * Holds the four border lines of a table, row, column or cell, each starting as LijnDef.Empty. The
 * setters, Alle included, store the given LijnDef itself, while Copy builds a new Randen whose
 * sides are each copied through LijnDef.Copy.
 */
namespace AlbeNia
{
    /// <summary>
    /// De vier randen van een tabel, rij, kolom of cel. Zonder opgave zijn alle randen leeg.
    /// </summary>
    public class Randen
    {
        private LijnDef mLinks = LijnDef.Empty;
        private LijnDef mRechts = LijnDef.Empty;
        private LijnDef mBoven = LijnDef.Empty;
        private LijnDef mOnder = LijnDef.Empty;

        public Randen()
        {
        }

        private Randen(Randen bron)
        {
            // Copying each side separately keeps the copy's lines apart from the source's.
            this.mLinks = bron.mLinks.Copy();
            this.mRechts = bron.mRechts.Copy();
            this.mBoven = bron.mBoven.Copy();
            this.mOnder = bron.mOnder.Copy();
        }

        /// <summary>
        /// Zet alle randen op dezelfde lijn.
        /// </summary>
        public LijnDef Alle
        {
            // Alle has no getter. All four sides receive the same value, so read them through the
            // separate properties.
            set
            {
                mLinks = value;
                mRechts = value;
                mBoven = value;
                mOnder = value;
            }
        }

        public LijnDef Links
        {
            get { return mLinks; }
            set { mLinks = value; }
        }

        public LijnDef Rechts
        {
            get { return mRechts; }
            set { mRechts = value; }
        }

        public LijnDef Boven
        {
            get { return mBoven; }
            set { mBoven = value; }
        }

        public LijnDef Onder
        {
            get { return mOnder; }
            set { mOnder = value; }
        }

        public Randen Copy()
        {
            return new Randen(this);
        }
    }
}
