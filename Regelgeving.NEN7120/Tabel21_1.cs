/*
 * Holds per-month constants for months numbered 1 to 12. t and T_e_avg each switch on the month
 * and throw RegelgevingArgumentException for any other number, including 0 and 13. t_an adds up
 * the twelve t values, while t_sum returns a fixed literal that is not derived from them.
 */
namespace Regelgeving.NEN7120
{
    public static class Tabel21_1
    {
        static Tabel21_1()
        {
        }

        /// <summary>
        /// Months 1, 3, 5, 7, 8, 10 and 12 share 2.6784, months 4, 6, 9 and 11 share 2.592, and
        /// month 2 alone gets 2.4192.
        /// </summary>
        public static double t(int maand)
        {
            switch (maand)
            {
                case 1:
                    return 2.6784;

                case 2:
                    return 2.4192;

                case 3:
                    return 2.6784;

                case 4:
                    return 2.592;

                case 5:
                    return 2.6784;

                case 6:
                    return 2.592;

                case 7:
                    return 2.6784;

                case 8:
                    return 2.6784;

                case 9:
                    return 2.592;

                case 10:
                    return 2.6784;

                case 11:
                    return 2.592;

                case 12:
                    return 2.6784;

                default:
                    throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
            }
        }

        /// <summary>
        /// Values rise from 2.6 in month 1 to 17.4 in months 7 and 8, then fall to 4.0 in month 12.
        /// </summary>
        public static double T_e_avg(int maand)
        {
            switch (maand)
            {
                case 1:
                    //januari
                    return 2.6;

                case 2:
                    //februari
                    return 5.0;

                case 3:
                    //maart
                    return 6.8;

                case 4:
                    //april
                    return 9.3;

                case 5:
                    //mei
                    return 13.3;

                case 6:
                    //juni
                    return 16.0;

                case 7:
                    //juli
                    return 17.4;

                case 8:
                    //augustus
                    return 17.4;

                case 9:
                    //september
                    return 14.6;

                case 10:
                    //oktober
                    return 11.3;

                case 11:
                    //november
                    return 7.1;

                case 12:
                    //december
                    return 4.0;

                default:
                    throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
            }
        }

        /// <summary>
        /// Calls t for months 1 through 12 on every call, so the result is 7 x 2.6784 + 4 x 2.592 +
        /// 2.4192 = 31.536, give or take floating-point rounding.
        /// </summary>
        public static double t_an()
        {
            double r = 0.0;

            for (int i = 1; i <= 12; i++)
            {
                r = r + t(i);
            }
            return r;
        }

        public static double t_sum()
        {
            // This is a fixed literal, so changing the t values leaves it untouched.
            return 13.219;
        }
    }
}
