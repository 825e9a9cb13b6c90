/*
 * Returns the correction factor f_dayl for unused daylight per usage function. The result is 0.1,
 * 0.2 or 0.3. The thirteen accepted values are the same as in Tabel16_1, and any other value
 * throws RegelgevingArgumentException.
 */
using Regelgeving;

namespace Regelgeving.NEN7120
{
    /// <summary>
    /// Tabel 16.5. Correctiefactor niet gebruik daglichttoetreding f_dayl (-)
    /// </summary>
    public static class Tabel16_5
    {
        static Tabel16_5()
        {
        }

        /// <summary>
        /// Tabel 16.5: Correctiefactoren niet gebruik daglichttoetreding f_dayl (-).	
        /// </summary>
        /// <param name="usi">SBR Classificatie eenheden</param>
        /// <returns>f_dayl</returns>
        public static double f_dayl(GebruiksfunctieEnum usi)
        {
            // The result is a fixed constant per case group; no other input is involved.
            switch (usi)
            {
                case GebruiksfunctieEnum.Kantoor:
                case GebruiksfunctieEnum.winkelfunctie_met_supermarkt:
                case GebruiksfunctieEnum.bijeenkomst:
                case GebruiksfunctieEnum.industriefunctie_met_verkoopruimte:
                case GebruiksfunctieEnum.winkelfunctie_met_warenna_hal:
                case GebruiksfunctieEnum.dagverblijfsfunctie_omvormingsruimte_sportvoorziening:
                case GebruiksfunctieEnum.Onderwijsfunctie:
                case GebruiksfunctieEnum.Logiesfunctie:
                case GebruiksfunctieEnum.dagverblijfsfunctie_anders:
                    // Nine functions, Kantoor and Logiesfunctie among them, get 0.1.
                    return 0.1;
                case GebruiksfunctieEnum.winkelfunctie_met_bakkerij:
                case GebruiksfunctieEnum.Winkel:
                case GebruiksfunctieEnum.Sportfunctie:
                    // Bakery shops, plain shops and sport functions get 0.2.
                    return 0.2;
                case GebruiksfunctieEnum.Gezondheidszorgfunctie:
                    // Gezondheidszorgfunctie alone gets the highest factor, 0.3.
                    return 0.3;
                // Any usage function outside the thirteen listed throws.
                default:
                    throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
            }
        }
    }
}
