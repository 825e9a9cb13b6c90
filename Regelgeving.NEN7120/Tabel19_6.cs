/*
 * Looks up a constant per pipe diameter for ten diameters, d20 to d125, where the insulation
 * thickness only chooses between two figures: one when it is Onbekend and another for every other
 * insulation value. Unlike Tabel19_4, which indexes a grid, the values sit directly in a switch. A
 * diameter without a case throws RegelgevingArgumentException with ONGELDIGE_TABEL_INDEX.
 */
using Regelgeving.NEN7120Data;

namespace Regelgeving.NEN7120
{
    public static class Tabel19_6
    {
        static Tabel19_6()
        {
        }

        /// <summary>
        /// Both figures rise with diameter, and the Onbekend figure is roughly 2.4 to 2.8 times the
        /// other; d20 gives 770 against 312, and d125 gives 3818 against 1395.
        /// </summary>
        public static double Q_dis_ls_spec(NEN7120Data.LeidingDikteEnum leidingdikte, NEN7120Data.LeidingIsolatieDikteEnum isolatiedikte)
        {
            switch (leidingdikte)
            {
                case NEN7120Data.LeidingDikteEnum.d20:
                    // Only the exact Onbekend value takes the higher figure. Every known
                    // thickness, whatever its size, falls to the else branch and gets the same
                    // lower figure.
                    if (isolatiedikte == NEN7120Data.LeidingIsolatieDikteEnum.Onbekend)
                    {
                        return 770.0;
                    }
                    else
                    {
                        return 312.0;
                    }

                case NEN7120Data.LeidingDikteEnum.d25:
                    if (isolatiedikte == NEN7120Data.LeidingIsolatieDikteEnum.Onbekend)
                    {
                        return 857.0;
                    }
                    else
                    {
                        return 348.0;
                    }

                // For example, d32 returns 1020.0 with Onbekend and 399.0 with any known
                // thickness.
                case NEN7120Data.LeidingDikteEnum.d32:
                    if (isolatiedikte == NEN7120Data.LeidingIsolatieDikteEnum.Onbekend)
                    {
                        return 1020.0;
                    }
                    else
                    {
                        return 399.0;
                    }

                case NEN7120Data.LeidingDikteEnum.d40:
                    if (isolatiedikte == NEN7120Data.LeidingIsolatieDikteEnum.Onbekend)
                    {
                        return 1377.0;
                    }
                    else
                    {
                        return 513.0;
                    }

                case NEN7120Data.LeidingDikteEnum.d50:
                    if (isolatiedikte == NEN7120Data.LeidingIsolatieDikteEnum.Onbekend)
                    {
                        return 1665.0;
                    }
                    else
                    {
                        return 607.0;
                    }

                case NEN7120Data.LeidingDikteEnum.d63:
                    if (isolatiedikte == NEN7120Data.LeidingIsolatieDikteEnum.Onbekend)
                    {
                        return 1985.0;
                    }
                    else
                    {
                        return 715.0;
                    }

                case NEN7120Data.LeidingDikteEnum.d75:
                    if (isolatiedikte == NEN7120Data.LeidingIsolatieDikteEnum.Onbekend)
                    {
                        return 2291.0;
                    }
                    else
                    {
                        return 823.0;
                    }

                case NEN7120Data.LeidingDikteEnum.d90:
                    if (isolatiedikte == NEN7120Data.LeidingIsolatieDikteEnum.Onbekend)
                    {
                        return 2795.0;
                    }
                    else
                    {
                        return 1005.0;
                    }

                case NEN7120Data.LeidingDikteEnum.d110:
                    if (isolatiedikte == NEN7120Data.LeidingIsolatieDikteEnum.Onbekend)
                    {
                        return 3317.0;
                    }
                    else
                    {
                        return 1202.0;
                    }

                case NEN7120Data.LeidingDikteEnum.d125:
                    if (isolatiedikte == NEN7120Data.LeidingIsolatieDikteEnum.Onbekend)
                    {
                        return 3818.0;
                    }
                    else
                    {
                        return 1395.0;
                    }

                // Reached for any LeidingDikteEnum value not listed above, such as an arbitrary
                // int cast to the enum.
                default:
                    throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
            }
        }
    }
}
