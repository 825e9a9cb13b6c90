/*
 * Adds a prefix, a suffix and a horizontal alignment to the location list of
 * DhKozijnLayoutMaatTekst. Its copy constructor lets the base copy the location list and then
 * copies these three values.
 */
using DhGeometrie;
namespace TelroRix
{
    public class DhKozijnLayoutTekst : DhKozijnLayoutMaatTekst
    {
        /// <summary>
        /// Holds the enum's default value until it is set.
        /// </summary>
        private DhGeHorizontaleUitlijning mUitlijnig;
        private string mVoorvoegsel = string.Empty;
        private string mAchtervoegsel = string.Empty;

        public DhKozijnLayoutTekst()
        {
        }
        private DhKozijnLayoutTekst(DhKozijnLayoutTekst bron)
            : base(bron)
        {
            this.mAchtervoegsel = bron.mAchtervoegsel;
            this.mUitlijnig = bron.mUitlijnig;
            this.mVoorvoegsel = bron.mVoorvoegsel;
        }

        public string Achtervoegsel
        {
            get { return mAchtervoegsel; }
            set { mAchtervoegsel = value; }
        }

        public DhGeHorizontaleUitlijning Uitlijning
        {
            get { return mUitlijnig; }
            set { mUitlijnig = value; }
        }
        public string Voorvoegsel
        {
            get { return mVoorvoegsel; }
            set { mVoorvoegsel = value; }
        }

        /// <summary>
        /// Copy hides the base method rather than overriding it, so calling Copy through a
        /// DhKozijnLayoutMaatTekst reference returns a plain DhKozijnLayoutMaatTekst without
        /// prefix, suffix or alignment.
        /// </summary>
        public DhKozijnLayoutTekst Copy()
        {
            return new DhKozijnLayoutTekst(this);
        }
    }
}
