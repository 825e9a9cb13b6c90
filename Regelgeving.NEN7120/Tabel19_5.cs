/*
 * Returns fixed material constants. Two parameterless methods give the water values, and p_m and
 * c_m map each of seven pipe materials to a constant through a switch. Both switches list the same
 * seven materials, so any other enum value makes either method throw RegelgevingArgumentException
 * with ONGELDIGE_TABEL_INDEX.
 */
using Regelgeving.NEN7120Data;

namespace Regelgeving.NEN7120
{
    public static class Tabel19_5
    {
        static Tabel19_5()
        {
        }

        public static double p_m_water()
        {
            // The float literal is widened to double; 1000 and 4190 are whole numbers a float
            // stores exactly, so the returned value is unchanged.
            return 1000f;
        }

        public static double c_m_water()
        {
            return 4190f;
        }

        public static double p_m(NEN7120Data.LeindingMateriaalEnum mat)
        {
            switch (mat)
            {
                case LeindingMateriaalEnum.Koper:
                    return 8900.0;

                case LeindingMateriaalEnum.HDPE:
                    return 935.0;

                case LeindingMateriaalEnum.LDPE:
                    return 930.0;

                case LeindingMateriaalEnum.PVC:
                    return 1390.0;

                case LeindingMateriaalEnum.PEX:
                    return 1550.0;

                case LeindingMateriaalEnum.PB:
                    return 900.0;

                case LeindingMateriaalEnum.PP:
                    return 925.0;

                default:
                    throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
            }
        }

        /// <summary>
        /// A material added to the enum needs a case here and in p_m; without one it reaches the
        /// default and throws.
        /// </summary>
        public static double c_m(NEN7120Data.LeindingMateriaalEnum mat)
        {
            switch (mat)
            {
                case LeindingMateriaalEnum.Koper:
                    return 390.0;

                case LeindingMateriaalEnum.HDPE:
                    return 1470.0;

                case LeindingMateriaalEnum.LDPE:
                    return 2300.0;

                case LeindingMateriaalEnum.PVC:
                    return 1600.0;

                case LeindingMateriaalEnum.PEX:
                    return 1088.0;

                case LeindingMateriaalEnum.PB:
                    return 1730.0;

                case LeindingMateriaalEnum.PP:
                    return 1800.0;

                default:
                    throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
            }
        }
    }
}
