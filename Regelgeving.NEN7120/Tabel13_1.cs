/*
 * Returns the set internal temperature per usage function: 13 for N, 22 for F, and 20 for the
 * other listed functions.
 */
using Regelgeving.NEN7120Data;

namespace Regelgeving.NEN7120
{
    /// <summary>
    /// Tabel 13.1.
    /// </summary>
    public static class Tabel13_1
    {
        static Tabel13_1()
        {
        }

        /// <summary>
        /// Geeft de gewenste interne temperatuur conform tabel 13.1.
        /// </summary>
        /// <param name="usi">Gebruiksfunctie.</param>
        public static double T_int_set(GebruiksfunctieEnum usi)
        {
            // Unlike the tables for 10.1 and 10.2, A and B are covered here and get 20.
            switch (usi)
            {
                case GebruiksfunctieEnum.N:
                return 13;

                case GebruiksfunctieEnum.A:
                case GebruiksfunctieEnum.B:
                case GebruiksfunctieEnum.C:
                case GebruiksfunctieEnum.D:
                case GebruiksfunctieEnum.E:
                case GebruiksfunctieEnum.G:
                case GebruiksfunctieEnum.I:
                case GebruiksfunctieEnum.J:
                case GebruiksfunctieEnum.K:
                case GebruiksfunctieEnum.L:
                case GebruiksfunctieEnum.O:
                case GebruiksfunctieEnum.P:
                case GebruiksfunctieEnum.R:
                    return 20;

                case GebruiksfunctieEnum.F:
                    return 22;
            }

            // Any value not named in the switch throws instead of falling back to 20.
            throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
        }
    }
}
