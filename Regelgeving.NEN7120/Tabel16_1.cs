/*
 * Gives default annual lighting hours per usage function, t_D and t_N, as two parallel switches
 * over GebruiksfunctieEnum. Both switches accept the same thirteen enum values. Any other value,
 * such as vergaderfunctie, throws RegelgevingArgumentException.
 */
using Regelgeving;

namespace Regelgeving.NEN7120
{
    /// <summary>
    /// Tabel 16.1. Gebruikstijd verlichting
    /// </summary>
    public static class Tabel16_1
    {
        static Tabel16_1()
        {
        }

        /// <summary>
        /// Tabel 16.1: Standaard-waarden t_D (uren/jaar) voor utiliteitsbouw.
        /// </summary>
        /// <param name="usi">SBR Classificatie eenheden</param>
        /// <returns>aantal uren per jaar</returns>
        public static double t_D(GebruiksfunctieEnum usi)
        {
            // t_D is one of 1600, 2200, 2700 or 4000 hours. Example: Onderwijsfunctie gives 2200.
            switch (usi)
            {
                case GebruiksfunctieEnum.Kantoor:
                case GebruiksfunctieEnum.winkelfunctie_met_supermarkt:
                    return 2200;
                // bijeenkomst, winkelfunctie_met_bakkerij, industriefunctie_met_verkoopruimte and
                // winkelfunctie_met_warenna_hal form the 4000-hour group in t_D.
                case GebruiksfunctieEnum.bijeenkomst:
                    return 4000;
                case GebruiksfunctieEnum.Winkel:
                    return 2200;
                case GebruiksfunctieEnum.winkelfunctie_met_bakkerij:
                    return 4000;
                case GebruiksfunctieEnum.Sportfunctie:
                    return 2200;
                case GebruiksfunctieEnum.industriefunctie_met_verkoopruimte:
                case GebruiksfunctieEnum.winkelfunctie_met_warenna_hal:
                    return 4000;
                // Gezondheidszorgfunctie is the only function with 1600 hours in t_D, yet it
                // shares 300 with the larger group in t_N.
                case GebruiksfunctieEnum.Gezondheidszorgfunctie:
                    return 1600;
                case GebruiksfunctieEnum.dagverblijfsfunctie_omvormingsruimte_sportvoorziening:
                case GebruiksfunctieEnum.Onderwijsfunctie:
                case GebruiksfunctieEnum.dagverblijfsfunctie_anders:
                    return 2200;
                // Logiesfunctie is the only function with 2700 hours in t_D.
                case GebruiksfunctieEnum.Logiesfunctie:
                    return 2700;
                // Any usage function outside the thirteen listed throws rather than getting a
                // default number of hours.
                default:
                    throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
            }
        }

        /// <summary>
        /// Tabel 16.1: Standaard-waarden t_N (uren/jaar) voor utiliteitsbouw.
        /// </summary>
        /// <param name="usi">SBR Classificatie eenheden</param>
        /// <returns>aantal uren per jaar</returns>
        public static double t_N(GebruiksfunctieEnum usi)
        {
            // t_N follows t_D's grouping. Functions with 4000 hours in t_D get 1000 here, those
            // with 2200 or 1600 get 300, and Logiesfunctie gets 200. The two switches must be kept
            // in the same case set.
            switch (usi)
            {
                case GebruiksfunctieEnum.Kantoor:
                case GebruiksfunctieEnum.winkelfunctie_met_supermarkt:
                    return 300;
                case GebruiksfunctieEnum.bijeenkomst:
                    return 1000;
                case GebruiksfunctieEnum.Winkel:
                    return 300;
                case GebruiksfunctieEnum.winkelfunctie_met_bakkerij:
                    return 1000;
                case GebruiksfunctieEnum.Sportfunctie:
                    return 300;
                case GebruiksfunctieEnum.industriefunctie_met_verkoopruimte:
                case GebruiksfunctieEnum.winkelfunctie_met_warenna_hal:
                    return 1000;
                case GebruiksfunctieEnum.Gezondheidszorgfunctie:
                    return 300;
                case GebruiksfunctieEnum.dagverblijfsfunctie_omvormingsruimte_sportvoorziening:
                case GebruiksfunctieEnum.Onderwijsfunctie:
                case GebruiksfunctieEnum.dagverblijfsfunctie_anders:
                    return 300;
                case GebruiksfunctieEnum.Logiesfunctie:
                    // 200 hours for Logiesfunctie is the lowest t_N value, although that function
                    // has the second-highest t_D.
                    return 200;
                // Any other value throws, as in t_D.
                default:
                    throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
            }
        }
    }
}
