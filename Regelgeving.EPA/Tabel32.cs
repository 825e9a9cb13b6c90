/*
 * Looks up two values for a solar boiler from its collector type and area Aze: GeefQze_tap_DST
 * returns a whole number and GeefNze_tap_DST a fraction. Both methods use the same area bands with
 * inclusive upper bounds, so for one collector and Aze they pick matching rows. An Aze above the
 * last band, or a collector type other than the two handled, throws DhException.
 */
using LorsaLin;
using Regelgeving.EPA;

namespace Regelgeving.EPA {
    /// <summary>
    /// No lower bound is checked, so an Aze of 0 or below falls in the first band. A NaN Aze fails
    /// every comparison and throws.
    /// </summary>
    public static class Tabel32 {
        /// <summary>
        /// Bepaling van Qze_tap_DST van de zonneboiler
        /// </summary>
        /// <param name="Zonnecollector">ZonnecollectorTypeEnum voor de collector</param>
        /// <param name="Aze">Netto apertuuroppervlakte van de collector</param>
        /// <returns>Qze_tap_DST</returns>
        public static int GeefQze_tap_DST(
            ZonnecollectorTypeEnum Zonnecollector,
            double Aze) {
            switch (Zonnecollector) {
                case ZonnecollectorTypeEnum.ZonneboilerTapwater:
                    // ZonneboilerTapwater bands: Aze 1.8 gives 3100, 1.81 gives 4000, 4.0 gives
                    // 4600 and 4.01 throws.
                    if (Aze <= 1.8) {
                        return 3100;
                    } else if (Aze <= 2.2) {
                        return 4000;
                    } else if (Aze <= 2.7) {
                        return 4200;
                    } else if (Aze <= 4.0) {
                        return 4600;
                    } else {
                        throw new DhException("Opgegeven Aze is nog niet geimplementeerd voor tabel 32.");
                    }
                case ZonnecollectorTypeEnum.ZonneboilerCombi:
                    // ZonneboilerCombi has three bands: 2.7 gives 4400, 4.0 gives 5200, 5.5 gives
                    // 6600 and 5.51 throws.
                    if (Aze <= 2.7) {
                        return 4400;
                    } else if (Aze <= 4.0) {
                        return 5200;
                    } else if (Aze <= 5.5) {
                        return 6600;
                    } else {
                        throw new DhException("Opgegeven Aze is nog niet geimplementeerd voor tabel 32.");
                    }
                default:
                    throw new DhException("Zonnecollector is niet geimplementeerd voor bepaling van Qze_tap_DST uit tabel 32.");
            }
        }

        /// <summary>
        /// Bepaling van het netto-rendement van de zonneboiler bij
        /// doucheverzorging
        /// </summary>
        /// <param name="Zonnecollector">ZonnecollectorTypeEnum voor de collector</param>
        /// <param name="Aze">Netto apertuuroppervlakte van de collector</param>
        /// <returns>Netto-rendement van de zonneboiler bij doucheverzorging</returns>
        public static double GeefNze_tap_DST(
            ZonnecollectorTypeEnum Zonnecollector,
            double Aze) {
            // Uses the same bands as GeefQze_tap_DST; for example, ZonneboilerTapwater with Aze
            // 2.0 gives 0.42 here and 4000 there.
            switch (Zonnecollector) {
                case ZonnecollectorTypeEnum.ZonneboilerTapwater:
                    if (Aze <= 1.8) {
                        return 0.32;
                    } else if (Aze <= 2.2) {
                        return 0.42;
                    } else if (Aze <= 2.7) {
                        return 0.43;
                    } else if (Aze <= 4.0) {
                        return 0.48;
                    } else {
                        throw new DhException("Opgegeven Aze is nog niet geimplementeerd voor tabel 32.");
                    }
                case ZonnecollectorTypeEnum.ZonneboilerCombi:
                    // The Combi bands run 0.44, 0.53 and 0.67, so the largest band returns the
                    // highest fraction.
                    if (Aze <= 2.7) {
                        return 0.44;
                    } else if (Aze <= 4.0) {
                        return 0.53;
                    } else if (Aze <= 5.5) {
                        return 0.67;
                    } else {
                        throw new DhException("Opgegeven Aze is nog niet geimplementeerd voor tabel 32.");
                    }
                default:
                    throw new DhException("Zonnecollector is niet geimplementeerd voor bepaling van Qze_tap_DST uit tabel 32.");
            }
        }
    }
}
