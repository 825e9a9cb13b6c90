/*
 * Gives four per-usage-function values from table 13.2: the two minimum temperatures t_hr_low and
 * t_day_low, and the factors f_hr and f_day. All four switch on the same three groups
 * (C/D/G/I/L/N/O/R, E/F and J/K/P), so a function sits in the same group in every method. The
 * temperature methods also cover A and B. The two factors do not, and throw for them, as each
 * method does for any value it does not list.
 */
using Regelgeving.NEN7120Data;

namespace Regelgeving.NEN7120
{
    /// <summary>
    /// Tabel 13.2.
    /// </summary>
    public static class Tabel13_2
    {
        static Tabel13_2()
        {
        }

        /// <summary>
        /// Geeft de minimale temperatuur t_hr_low per gebruiksfunctie als het bouwwerk verwarmd wordt conform tabel 13.2.
        /// </summary>
        /// <param name="usi">Gebruiksfunctie.</param>
        public static double t_hr_low(GebruiksfunctieEnum usi)
        {
            switch (usi)
            {
                case GebruiksfunctieEnum.C:
                case GebruiksfunctieEnum.D:
                case GebruiksfunctieEnum.G:
                case GebruiksfunctieEnum.I:
                case GebruiksfunctieEnum.L:
                case GebruiksfunctieEnum.N:
                case GebruiksfunctieEnum.O:
                case GebruiksfunctieEnum.R:
                return 14;

                case GebruiksfunctieEnum.E:
                case GebruiksfunctieEnum.F:
                return 8;

                case GebruiksfunctieEnum.J:
                case GebruiksfunctieEnum.K:
                case GebruiksfunctieEnum.P:
               return 13;

                // A and B get a value here (10) but have none in f_hr or f_day, so a caller that
                // needs both for A or B gets an exception from the factor method.
                case GebruiksfunctieEnum.A:
                case GebruiksfunctieEnum.B:
               return 10;
            }

            // Any unlisted value is refused rather than given a default.
            throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
        }

        /// <summary>
        /// Geeft de minimale temperatuur t_day_low per gebruiksfunctie als het bouwwerk 
        /// tijdens de dag niet wordt verwarmd conform tabel 13.2.
        /// </summary>
        /// <param name="usi">Gebruiksfunctie.</param>
        public static double t_day_low(GebruiksfunctieEnum usi)
        {
            // Minimum temperature when the building is not heated by day, using the same groups as
            // t_hr_low.
            switch (usi)
            {
                case GebruiksfunctieEnum.C:
                case GebruiksfunctieEnum.D:
                case GebruiksfunctieEnum.G:
                case GebruiksfunctieEnum.I:
                case GebruiksfunctieEnum.L:
                case GebruiksfunctieEnum.N:
                case GebruiksfunctieEnum.O:
                case GebruiksfunctieEnum.R:
                return 2.0;

                // A and B share the 0 of E and F here, whereas in t_hr_low they have their own
                // value of 10.
                case GebruiksfunctieEnum.A:
                case GebruiksfunctieEnum.B:
                case GebruiksfunctieEnum.E:
                case GebruiksfunctieEnum.F:
                return 0;

                case GebruiksfunctieEnum.J:
                case GebruiksfunctieEnum.K:
                case GebruiksfunctieEnum.P:
                return 1.0;
            }

            throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
        }

        /// <summary>
        /// Geeft f_hr per gebruiksfunctie.
        /// </summary>
        /// <param name="usi">Gebruiksfunctie.</param>
        public static double f_hr(GebruiksfunctieEnum usi)
        {
            // Groups match t_hr_low, but A and B fall to the default branch.
            switch (usi)
            {
                case GebruiksfunctieEnum.C:
                case GebruiksfunctieEnum.D:
                case GebruiksfunctieEnum.G:
                case GebruiksfunctieEnum.I:
                case GebruiksfunctieEnum.L:
                case GebruiksfunctieEnum.N:
                case GebruiksfunctieEnum.O:
                case GebruiksfunctieEnum.R:
                return 0.30;

                case GebruiksfunctieEnum.E:
                case GebruiksfunctieEnum.F:
                return 0.67;

                case GebruiksfunctieEnum.J:
                case GebruiksfunctieEnum.K:
                case GebruiksfunctieEnum.P:
                return 0.40;

                // Reached for A, B and any other value not listed above.
                default:
                throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
            }
        }

        /// <summary>
        /// Geeft f_day per gebruiksfunctie.
        /// </summary>
        /// <param name="usi">Gebruiksfunctie.</param>
        public static double f_day(GebruiksfunctieEnum usi)
        {
            // For each group f_day is higher than f_hr: 0.71 against 0.30, 1.00 against 0.67, and
            // 0.86 against 0.40.
            switch (usi)
            {
                case GebruiksfunctieEnum.C:
                case GebruiksfunctieEnum.D:
                case GebruiksfunctieEnum.G:
                case GebruiksfunctieEnum.I:
                case GebruiksfunctieEnum.L:
                case GebruiksfunctieEnum.N:
                case GebruiksfunctieEnum.O:
                case GebruiksfunctieEnum.R:
                return 0.71;

                case GebruiksfunctieEnum.E:
                case GebruiksfunctieEnum.F:
                return 1.00;

                case GebruiksfunctieEnum.J:
                case GebruiksfunctieEnum.K:
                case GebruiksfunctieEnum.P:
                return 0.86;

                // Same rejection as in f_hr, including A and B.
                default:
                throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
            }
        }
    }
}
