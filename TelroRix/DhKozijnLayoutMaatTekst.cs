/*
 * Holds a list of location displays for dimension text and supplies the default fonts, Arial 100
 * for dimensions and Arial 120 for text. The protected copy constructor copies each location
 * through its own Copy, so the copy's list holds separate objects; DhKozijnLayoutTekst builds on
 * that constructor.
 */
using System.Drawing;

namespace TelroRix
{
    public class DhKozijnLayoutMaatTekst
    {
        private DhKozijnLayoutLocatieWeergaven mLocatieWeergaven = new DhKozijnLayoutLocatieWeergaven();

        public DhKozijnLayoutMaatTekst()
        {
        }

        protected DhKozijnLayoutMaatTekst(DhKozijnLayoutMaatTekst bron)
        {
            foreach (DhKozijnLayoutLocatieWeergave weergave in bron.mLocatieWeergaven)
                mLocatieWeergaven.Add(weergave.Copy());
        }

        public DhKozijnLayoutLocatieWeergaven LocatieWeergaven
        {
            get { return mLocatieWeergaven; }
            set { mLocatieWeergaven = value; }
        }
        
        public static Font DefaultFontMaat
        {
            // Each read creates a new Font object.
            get { return new Font("Arial", 100); }
        }
        public static Font DefaultFontTekst
        {
            get { return new System.Drawing.Font("Arial", 120); }
        }
        public DhKozijnLayoutMaatTekst Copy()
        {
            return new DhKozijnLayoutMaatTekst(this);
        }
    }
}
