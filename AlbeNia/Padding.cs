namespace AlbeNia
{
    /// <summary>
    /// Bepaalt de interne padding van een TabelCelStijl.
    /// </summary>
    public class Padding
    {
        /// <summary>
        /// Each side starts with the table cell padding from Instellingen.
        /// </summary>
        private Eenheid mLinks = AlbeNia.Instellingen.Eenheden.Padding.Tabelcel;
        private Eenheid mRechts = AlbeNia.Instellingen.Eenheden.Padding.Tabelcel;
        private Eenheid mBoven = AlbeNia.Instellingen.Eenheden.Padding.Tabelcel;
        private Eenheid mOnder = AlbeNia.Instellingen.Eenheden.Padding.Tabelcel;

        /// <summary>
        /// Creeert een nieuwe padding instance met standaardeenheden
        /// </summary>
        public Padding()
        {
        }

        /// <summary>
        /// Creeert een nieuwe padding instance met de opgegeven eenheid voor alle kanten
        /// </summary>
        public Padding(Eenheid eenheid)
        {
            this.Alle = eenheid;
        }


        /// <summary>
        /// Each side is copied, so the copy does not share Eenheid instances with the source.
        /// </summary>
        private Padding(Padding bron)
        {
            this.mBoven = bron.mBoven.Copy();
            this.mLinks = bron.mLinks.Copy();
            this.mOnder = bron.mOnder.Copy();
            this.mRechts = bron.mRechts.Copy();
        }

        /// <summary>
        /// Supports only setting all lines to the same value.
        /// </summary>
        public Eenheid Alle
        {
            // All four sides get the same instance, so changing one afterwards, e.g. Links.Waarde,
            // changes all of them until a side is replaced.
            set
            {
                mLinks = value;
                mRechts = value;
                mBoven = value;
                mOnder = value;
            }
        }
        /// <summary>
        /// De dikte van de linkerrand in de tabelcelstijl.
        /// </summary>
        public Eenheid Links
        {
            get
            {
                return mLinks;
            }
            set
            {
                mLinks = value;
            }
        }
        /// <summary>
        /// De dikte van de rechterrand in de tabelcelstijl.
        /// </summary>
        public Eenheid Rechts
        {
            get
            {
                return mRechts;
            }
            set
            {
                mRechts = value;
            }
        }
        /// <summary>
        /// De dikte van de bovenrand in de tabelcelstijl.
        /// </summary>
        public Eenheid Boven
        {
            get
            {
                return mBoven;
            }
            set
            {
                mBoven = value;
            }
        }
        /// <summary>
        /// De dikte van de onderrand in de tabelcelstijl.
        /// </summary>
        public Eenheid Onder
        {
            get
            {
                return mOnder;
            }
            set
            {
                mOnder = value;
            }
        }

        /// <summary>
        /// Returns only the left padding; the other sides are not included.
        /// </summary>
        internal C1.C1Preview.Unit Unit
        {
            get
            {
                return mLinks.Unit;
            }
        }

        /// <summary>
        /// Maakt een kopie van de instantie
        /// </summary>
        /// <returns>Geeft een nieuwe kopie van de instantie terug</returns>
        public Padding Copy()
        {
            return new Padding(this);
        }
    }
}
