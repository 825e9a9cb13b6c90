/*
 * Gives the default X_hum value for ventilation grilles and windows per usage function: either 2.0
 * or 5.0. Besides the thirteen functions of Tabel16_1, it also accepts vergaderfunctie and
 * Industriefunctie_overig, both at 2.0. Any other value throws RegelgevingArgumentException.
 */
using Regelgeving;

namespace Regelgeving.NEN7120
{
    /// <summary>
    /// Tabel 18.1 Standaard waarden voor ventilatieroosters en ramen (luchtinlaat) X_hum
    /// </summary>
    public static class Tabel18_1
    {
		static Tabel18_1()
        {
        }

        /// <summary>
        /// Tabel 18.1 Standaard waarden voor ventilatieroosters en ramen (luchtinlaat) X_hum
        /// </summary>
        public static double X_hum(GebruiksfunctieEnum usi)
        {
            switch (usi)
            {
                // vergaderfunctie and Industriefunctie_overig appear only in this table.
                // Tabel16_1, Tabel16_2, Tabel16_5 and Tabel19_1 throw for them.
                case GebruiksfunctieEnum.vergaderfunctie:
                case GebruiksfunctieEnum.Industriefunctie_overig:
                case GebruiksfunctieEnum.Kantoor:
                case GebruiksfunctieEnum.winkelfunctie_met_supermarkt:
                case GebruiksfunctieEnum.bijeenkomst:
                case GebruiksfunctieEnum.industriefunctie_met_verkoopruimte:
                case GebruiksfunctieEnum.winkelfunctie_met_warenna_hal:
                case GebruiksfunctieEnum.dagverblijfsfunctie_omvormingsruimte_sportvoorziening:
                case GebruiksfunctieEnum.Onderwijsfunctie:
                case GebruiksfunctieEnum.Logiesfunctie:
                case GebruiksfunctieEnum.dagverblijfsfunctie_anders:
                    return 2.0;
                // The 5.0 group consists of bakery shops, plain shops, sport functions and
                // Gezondheidszorgfunctie.
                case GebruiksfunctieEnum.winkelfunctie_met_bakkerij:
                case GebruiksfunctieEnum.Winkel:
                case GebruiksfunctieEnum.Sportfunctie:
                case GebruiksfunctieEnum.Gezondheidszorgfunctie:
                    return 5.0;
                // Any usage function not listed throws.
                default:
                    throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
            }
        }
    }
}
