/*
 * Returns the seasonal efficiency factor n_gen for a cooling technique. Some techniques return a
 * fixed value. Others choose a value by optie from 0 to 5, or multiply by rendement, and
 * DampcompressorSeparaat depends on woning. Each parameter is read only in the branches that use
 * it, so for the other branches its value has no effect.
 */
using Regelgeving.NEN7120Data;

namespace Regelgeving.NEN7120
{
    /// <summary>
    /// Tabel 17.6. Seizoensefficiëntiefactor n_gen per techniek (-)
    /// </summary>
    public static class Tabel17_6
    {
        static Tabel17_6()
        {
        }

        /// <summary>
        /// Tabel 17.6. Seizoensefficiëntiefactor n_gen per techniek (-)
        /// </summary>
        public static double n_gen(KoelsysteemEnum systeem, double rendement, int optie, bool woning)
        {
            switch (systeem)
            {
                case KoelsysteemEnum.Veren:
                    return 3.0;
                case KoelsysteemEnum.Compressor:
                    // optie 1 and 2 both give 4.0. Any optie outside 0 to 5 leaves the inner
                    // switch and throws after it.
                    switch (optie)
                    {
                        case 0:
                            return 3.0;
                        case 1:
                        case 2:
                            return 4.0;
                        case 3:
                            return 5.0;
                        case 4:
                            return 6.0;
                        case 5:
                            return 8.0;
                    }
                    throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
                case KoelsysteemEnum.Absorptie:
                    // Absorptie uses the same optie values as Compressor, multiplied by rendement.
                    // Example: optie 3 with rendement 0.5 gives 5.0 × 0.5 = 2.5.
                    switch (optie)
                    {
                        case 0:
                            return 3.0 * rendement;
                        case 1:
                        case 2:
                            return 4.0 * rendement;
                        case 3:
                            return 5.0 * rendement;
                        case 4:
                            return 6.0 * rendement;
                        case 5:
                            return 8.0 * rendement;
                    }
                    throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
                // Freecoolingcompressor is fixed at 0.8, while the two absorption variants below
                // scale rendement by 0.70 and 1.00.
                case KoelsysteemEnum.Freecoolingcompressor:
                    return 0.8;
                case KoelsysteemEnum.Freecoolingabsorptie:
                    return 0.70 * rendement;
                case KoelsysteemEnum.HybrideAbsorptie:
                    return 1.00 * rendement;
                case KoelsysteemEnum.DampcompressorSeparaat:
                    // Separate vapour-compression cooling gives 10 for a dwelling and 12
                    // otherwise.
                    if (woning)
                        return 10;
                    else
                        return 12;
                case KoelsysteemEnum.DampcompressorGecombineerd:
                    return 11;
                // Any cooling system not listed throws.
                default:
                    throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
            }
        }
    }
}
