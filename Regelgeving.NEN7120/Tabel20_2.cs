/*
 * Provides three stateless lookups, n_cel, minimale_pakkingsdichtheid and S, each a switch over
 * the same six ZonnestroompaneelCelTypeEnum values that returns a constant double. The methods
 * share nothing, so they can be called in any order, and the static constructor initializes
 * nothing. They accept the same six values and reject any other with the same exception, so a type
 * valid for one is valid for all.
 */
using Regelgeving.NEN7120Data;

namespace Regelgeving.NEN7120
{
    public static class Tabel20_2
    {
        static Tabel20_2()
        {
        }

        /// <summary>
        /// Returned as whole numbers, for example 16 for c_Si, not as fractions.
        /// </summary>
        public static double n_cel(ZonnestroompaneelCelTypeEnum celtype)
        {
            // Monokristallijn gives the largest value, 16, and Amorf the smallest, 6; the ranking
            // of types here is the same as in S.
            switch (celtype)
            {
                case NEN7120Data.ZonnestroompaneelCelTypeEnum.Monokristallijn:
                    return 16;

                case NEN7120Data.ZonnestroompaneelCelTypeEnum.Multikristallijn:
                    return 15;

                case NEN7120Data.ZonnestroompaneelCelTypeEnum.Amorf:
                    return 6;

                case NEN7120Data.ZonnestroompaneelCelTypeEnum.Cadmiumtelluride:
                    return 7;

                case NEN7120Data.ZonnestroompaneelCelTypeEnum.GaAs:
                    return 11;

                case NEN7120Data.ZonnestroompaneelCelTypeEnum.KoperIndium:
                    return 10;

                default:
                    // An undefined value, such as an integer cast to the enum, ends here rather
                    // than yielding zero.
                    throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
            }
        }

        /// <summary>
        /// Crystalline and polycrystalline cells give 0.85; every other listed type gives 0.9.
        /// </summary>
        public static double minimale_pakkingsdichtheid(ZonnestroompaneelCelTypeEnum celtype)
        {
            // Unlike n_cel and S, these results are fractions below 1; for example, GaAs gives 0.9
            // here but 11 from n_cel, so the results must not be mixed in scale.
            switch (celtype)
            {
                case NEN7120Data.ZonnestroompaneelCelTypeEnum.Monokristallijn:
                    return 0.85;

                case NEN7120Data.ZonnestroompaneelCelTypeEnum.Multikristallijn:
                    return 0.85;

                case NEN7120Data.ZonnestroompaneelCelTypeEnum.Amorf:
                    return 0.9;

                case NEN7120Data.ZonnestroompaneelCelTypeEnum.Cadmiumtelluride:
                    return 0.9;

                case NEN7120Data.ZonnestroompaneelCelTypeEnum.GaAs:
                    return 0.9;

                case NEN7120Data.ZonnestroompaneelCelTypeEnum.KoperIndium:
                    return 0.9;

                // Each of the three lookups throws for a cell type without a case, so a new type
                // needs all three.
                default:
                    throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
            }
        }

        /// <summary>
        /// Value per cell type, from 55 for a_Si up to 135 for c_Si.
        /// </summary>
        public static double S(ZonnestroompaneelCelTypeEnum celtype)
        {
            // A higher n_cel always comes with a higher S: Multikristallijn gives 15 and 125,
            // KoperIndium 10 and 90, Cadmiumtelluride 7 and 65.
            switch (celtype)
            {
                case NEN7120Data.ZonnestroompaneelCelTypeEnum.Monokristallijn:
                    return 135;

                case NEN7120Data.ZonnestroompaneelCelTypeEnum.Multikristallijn:
                    return 125;

                case NEN7120Data.ZonnestroompaneelCelTypeEnum.Amorf:
                    return 55;

                case NEN7120Data.ZonnestroompaneelCelTypeEnum.Cadmiumtelluride:
                    return 65;

                case NEN7120Data.ZonnestroompaneelCelTypeEnum.GaAs:
                    return 100;

                case NEN7120Data.ZonnestroompaneelCelTypeEnum.KoperIndium:
                    return 90;

                default:
                    // As in the other two lookups, an unlisted type throws here instead of
                    // returning a value.
                    throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
            }
        }
    }
}
