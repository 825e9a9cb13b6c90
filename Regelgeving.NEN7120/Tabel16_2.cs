/*
 * Maps a usage function to the specific lighting electricity use P_n_spec in W/m2. The result is
 * one of three values: 16, 17 or 30. The thirteen accepted enum values are the same as in
 * Tabel16_1, and any other value throws.
 */
using Regelgeving;

namespace Regelgeving.NEN7120
{
    /// <summary>
    /// Tabel 16.2. Specifiek elektriciteitsgebruik verlichting P_n_spec (Watt/m2)
    /// </summary>
    public static class Tabel16_2
    {
        static Tabel16_2()
        {
        }

        /// <summary>
        /// Tabel 16.2: Specifiek elektriciteitsgebruik verlichting P_n_spec (Watt/m2)
        /// </summary>
        /// <param name="usi">SBR Classificatie eenheden</param>
        /// <returns>P_n_spec</returns>
        public static double P_n_spec(GebruiksfunctieEnum usi)
        {
            // The value comes straight from the case groups; nothing is scaled or summed.
            switch (usi)
            {
                case GebruiksfunctieEnum.Kantoor:
                case GebruiksfunctieEnum.winkelfunctie_met_supermarkt:
                case GebruiksfunctieEnum.Winkel:
                case GebruiksfunctieEnum.Sportfunctie:
                case GebruiksfunctieEnum.Gezondheidszorgfunctie:
                case GebruiksfunctieEnum.dagverblijfsfunctie_omvormingsruimte_sportvoorziening:
                case GebruiksfunctieEnum.Onderwijsfunctie:
                case GebruiksfunctieEnum.dagverblijfsfunctie_anders:
                    // Eight functions share 16 W/m2.
                    return 16;
                case GebruiksfunctieEnum.bijeenkomst:
                case GebruiksfunctieEnum.winkelfunctie_met_bakkerij:
                case GebruiksfunctieEnum.industriefunctie_met_verkoopruimte:
                case GebruiksfunctieEnum.winkelfunctie_met_warenna_hal:
                    // The four functions at 17 W/m2 are the same four that get 4000 hours of t_D
                    // in Tabel16_1.
                    return 17;
                case GebruiksfunctieEnum.Logiesfunctie:
                    // Logiesfunctie alone gets 30 W/m2.
                    return 30;
                // Any other usage function throws.
                default:
                    throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
            }
        }
    }
}
