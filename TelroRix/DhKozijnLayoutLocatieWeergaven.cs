/*
 * A typed DhKozijnList of location displays, used as the location list of DhKozijnLayoutMaatTekst.
 */
namespace TelroRix
{
    public class DhKozijnLayoutLocatieWeergaven : DhKozijnList<DhKozijnLayoutLocatieWeergave>
    {
        public DhKozijnLayoutLocatieWeergaven()
        {
        }

        private DhKozijnLayoutLocatieWeergaven(DhKozijnLayoutLocatieWeergaven bron)
        {
        }
    }
}
