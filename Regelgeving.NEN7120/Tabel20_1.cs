/*
 * Maps each BouwintegratieZonnestroompanelenEnum value to a fixed factor through one switch; the
 * empty static constructor sets up nothing, so RF_pv keeps no state and can be called at any time.
 */
using Regelgeving.NEN7120Data;

namespace Regelgeving.NEN7120
{
    public static class Tabel20_1
    {
        static Tabel20_1()
        {
        }

        /// <summary>
        /// Factor rises from 0.7 for Weinig through 0.75 to 0.8 for Hoog.
        /// </summary>
        public static double RF_pv(BouwintegratieZonnestroompanelenEnum integratie)
        {
            switch (integratie)
            {
                case BouwintegratieZonnestroompanelenEnum.NietGeventileerd:
                    return 0.7;

                case BouwintegratieZonnestroompanelenEnum.MatigGeventileerd:
                    return 0.75;

                case BouwintegratieZonnestroompanelenEnum.SterkGeventileerd:
                    return 0.8;

                default:
                    // Any value without a case, such as an integer cast to the enum, throws
                    // ONGELDIGE_TABEL_INDEX instead of falling back to a default factor.
                    throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
            }
        }
    }
}
