/*
 * Abstract base for one view's layout. It holds the text and dimension-text settings, a distance
 * and three show flags. The plan and section layouts fill these in their Default properties and
 * duplicate them through the protected copy constructor, which their Copy methods call.
 */
namespace TelroRix
{
    /// <summary>
    /// Shared settings for one drawing view: texts, dimensions, distance and which of them to show.
    /// Texts and both dimension kinds are shown by default.
    /// </summary>
    public abstract class DhKozijnLayoutSnede
    {
        private DhKozijnLayoutTekst mTekst;
        private DhKozijnLayoutMaatTekst mMaten;
        /// <summary>
        /// The subclass Default properties set this from the session's user settings; the setter
        /// accepts any value.
        /// </summary>
        private double mAfstand;
        private bool mToonTeksten = true;
        private bool mToonMaatlijnenDetail = true;
        private bool mToonMaatlijnenTotaal = true;

        public DhKozijnLayoutSnede()
        {
        }

        /// <summary>
        /// Copies all settings of the source, including Afstand.
        /// </summary>
        protected DhKozijnLayoutSnede(DhKozijnLayoutSnede bron)
        {
            // Text and dimension settings are each taken from their own Copy method, and a null in
            // the source leaves the field null.
            if (bron.mMaten != null)
                this.mMaten = bron.mMaten.Copy();
            if (bron.mTekst != null)
                this.mTekst = bron.mTekst.Copy();
            this.mToonMaatlijnenDetail = bron.mToonMaatlijnenDetail;
            this.mToonMaatlijnenTotaal = bron.mToonMaatlijnenTotaal;
            this.mToonTeksten = bron.mToonTeksten;
            this.mAfstand = bron.mAfstand;
        }

        public double Afstand
        {
            get { return mAfstand; }
            set { mAfstand = value; }
        }
        /// <summary>
        /// These setters store the given object itself, so later changes made through another
        /// reference show here too.
        /// </summary>
        public DhKozijnLayoutMaatTekst Maatvoering
        {
            get { return mMaten; }
            set { mMaten = value; }
        }
        public DhKozijnLayoutTekst Tekst
        {
            get { return mTekst; }
            set { mTekst = value; }
        }
        public bool ToonDetailMaatvoering
        {
            get { return mToonMaatlijnenDetail; }
            set { mToonMaatlijnenDetail = value; }
        }
        public bool ToonTeksten
        {
            get { return mToonTeksten; }
            set { mToonTeksten = value; }
        }
        public bool ToonTotaalMaatvoering
        {
            get { return mToonMaatlijnenTotaal; }
            set { mToonMaatlijnenTotaal = value; }
        }
    }
}
