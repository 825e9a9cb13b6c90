/*
 * Maps the DWTW connection type to a factor of 1.0, 0.85 or 0.75 and throws for any other value.
 * The two parameterless methods return 0.75 and 0.85, equal to the collectief and gecentraliseerd
 * cases but written as separate literals, so changing one does not change the other.
 */
using Regelgeving.NEN7120Data;

namespace Regelgeving.NEN7120
{
    public static class Tabel19_9
    {
        static Tabel19_9()
        {
        }

        public static double C_sh_rcd_conf(DWTWAansluitEnum aansluiting)
        {
            switch (aansluiting)
            {
                case DWTWAansluitEnum.individueel:
                    return 1.0;
                case DWTWAansluitEnum.gecentraliseerd:
                    return 0.85;
                case DWTWAansluitEnum.collectief:
                    return 0.75;
                default:
                    throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
            }
        }

        public static double C_sh_rcd_conf_collectieveopstelling()
        {
            return 0.75;
        }

        public static double C_sh_rcd_conf_nv()
        {
            return 0.85;
        }
    }
}
