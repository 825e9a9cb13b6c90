/*
 * Holds one double per entry of Enumeratie.Energiedragers(), sized at construction, plus a single
 * scalar starting at zero.
 */
namespace Regelgeving.NEN7120Data
{
    public class EPGResultaatOntvochtiging
    {
        public double[] E_dhum;
        public double E_P_dhum;

        public EPGResultaatOntvochtiging()
        {
            E_dhum = new double[Enumeratie.Energiedragers().Count];
            E_P_dhum = 0.0;
        }
    }
}
