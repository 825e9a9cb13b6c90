/*
 * Two parallel switches give, per usage function, the specific hot-tap-water capacity Q_nd_spec in
 * W/m2 and the daily volume V_nd_spec_day in l/m2. Both accept the same thirteen functions as
 * Tabel16_1 and throw for any other. Each volume is about 0.013 times the matching capacity, so
 * the lists stay in that ratio only if both are edited together.
 */
using Regelgeving;

namespace Regelgeving.NEN7120
{
    /// <summary>
    /// Tabel 19.1 Specifieke capaciteit warmtapwaterinstallatie
    /// </summary>
    public static class Tabel19_1
    {
        static Tabel19_1()
        {
        }

        /// <summary>
        /// Tabel 19.1 Specifieke capaciteit warmtapwaterinstallatie (Watt/m2)
        /// </summary>
        public static double Q_nd_spec(GebruiksfunctieEnum usi)
        {
            // The capacity is one of 5, 10, 15, 45 or 55 W/m2, and the highest is for
            // winkelfunctie_met_bakkerij.
            switch (usi)
            {
                case GebruiksfunctieEnum.Kantoor:
                case GebruiksfunctieEnum.winkelfunctie_met_supermarkt:
                    return 10.0;
                case GebruiksfunctieEnum.bijeenkomst:
                    return 15.0;
                case GebruiksfunctieEnum.winkelfunctie_met_bakkerij:
                    return 55.0;
                case GebruiksfunctieEnum.Winkel:
                    return 10.0;
                case GebruiksfunctieEnum.Sportfunctie:
                    // The literal 5 is an int and is converted to 5.0 by the double return type.
                    return 5;
                case GebruiksfunctieEnum.industriefunctie_met_verkoopruimte:
                case GebruiksfunctieEnum.winkelfunctie_met_warenna_hal:
                    return 45.0;
                case GebruiksfunctieEnum.Gezondheidszorgfunctie:
                    return 5.0;
                case GebruiksfunctieEnum.dagverblijfsfunctie_omvormingsruimte_sportvoorziening:
                case GebruiksfunctieEnum.Onderwijsfunctie:
                case GebruiksfunctieEnum.dagverblijfsfunctie_anders:
                    // The two dagverblijfsfunctie values and Onderwijsfunctie share 45 W/m2 with
                    // the industry and market-hall group.
                    return 45.0;
                case GebruiksfunctieEnum.Logiesfunctie:
                    return 5.0;
                default:
                    throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
            }
        }

        /// <summary>
        /// Tabel 19.1 Specifieke capaciteit warmtapwaterinstallatie (l/m2)
        /// </summary>
        public static double V_nd_spec_day(GebruiksfunctieEnum usi)
        {
            // The cases and groups are the same as in Q_nd_spec. Example: Onderwijsfunctie gives
            // 45 W/m2 there and 0.588 l/m2 here.
            switch (usi)
            {
                case GebruiksfunctieEnum.Kantoor:
                case GebruiksfunctieEnum.winkelfunctie_met_supermarkt:
                    return 0.131;
                case GebruiksfunctieEnum.bijeenkomst:
                    return 0.196;
                case GebruiksfunctieEnum.winkelfunctie_met_bakkerij:
                    // Bakery shops again have the largest value, 0.719 l/m2, matching their 55
                    // W/m2 capacity.
                    return 0.719;
                case GebruiksfunctieEnum.Winkel:
                    return 0.131;
                case GebruiksfunctieEnum.Sportfunctie:
                    return 0.065;
                case GebruiksfunctieEnum.industriefunctie_met_verkoopruimte:
                case GebruiksfunctieEnum.winkelfunctie_met_warenna_hal:
                    return 0.588;
                case GebruiksfunctieEnum.Gezondheidszorgfunctie:
                    return 0.065;
                case GebruiksfunctieEnum.dagverblijfsfunctie_omvormingsruimte_sportvoorziening:
                case GebruiksfunctieEnum.Onderwijsfunctie:
                case GebruiksfunctieEnum.dagverblijfsfunctie_anders:
                    return 0.588;
                case GebruiksfunctieEnum.Logiesfunctie:
                    return 0.065;
                default:
                    // Any usage function outside the thirteen listed throws.
                    throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
            }
        }
    }
}
