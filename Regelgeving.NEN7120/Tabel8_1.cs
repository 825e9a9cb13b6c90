/*
 * Maps Uwaarde onto one of three steps through two methods, DU_for and psi_g_x_lg, which test the
 * same conditions and return the same values.
 */
using Regelgeving;

namespace Regelgeving.NEN7120
{
    public static class Tabel8_1
    {
        static Tabel8_1()
        {
        }

        /// <summary>
        /// Matching uses exact double equality, so 0.8 and 0.6 hit their branches only when they
        /// equal those literals. Values such as 0.7 or 0.5 reach the throw, as does NaN. Anything
        /// at or below 0.4, negatives included, gives 0.1.
        /// </summary>
        public static double DU_for(double Uwaarde)
        {
            if (Uwaarde == 0.8)
            {
                return 0.0;
            }
            if (Uwaarde == 0.6)
            {
                return 0.05;
            }
            if (Uwaarde <= 0.4)
            {
                return 0.1;
            }
            throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
        }

        /// <summary>
        /// Same rules and results as DU_for: 0.8 gives 0.0, 0.6 gives 0.05, at most 0.4 gives 0.1,
        /// and any other value throws RegelgevingArgumentException.
        /// </summary>
        public static double psi_g_x_lg(double Uwaarde)
        {
            if (Uwaarde == 0.8)
            {
                return 0.0;
            }
            if (Uwaarde == 0.6)
            {
                return 0.05;
            }
            if (Uwaarde <= 0.4)
            {
                return 0.1;
            }
            throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
        }
    }
}
