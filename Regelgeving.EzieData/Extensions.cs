/*
 * Turns building-related enum values (construction type, fuel, hot-water comfort class, shower
 * heat-recovery type, appliance consumption class) into Dutch display labels, and a compass
 * orientation into a numeric angle. Each method is a self-contained switch with no shared state,
 * so they can be called in any order. Unmatched values fall back differently per method: the enum
 * member name, a fixed word, an empty string, or angle 0.
 */
namespace Regelgeving.EzieData
{
    public static class Extensions
    {
        /// <summary>
        /// Only three construction types get a longer Dutch phrase. Any other value falls back to
        /// its enum member name via ToString.
        /// </summary>
        public static string ToStringNL(this EzieBouwtype e)
        {
            switch (e)
            {
                case EzieBouwtype.Traditioneel:
                    return "traditioneel gemengd zwaar";

                case EzieBouwtype.Gemengd:
                    return "gemengd licht";

                case EzieBouwtype.Houtskeletbouw:
                    return "volledig houtskeletbouw";

                default:
                    return e.ToString();
            }
        }

        /// <summary>
        /// Each listed fuel maps to one short word; for example, Aardgas gives "gas" and
        /// ExterneWarmte gives "warmte". Unlisted values return the enum member name.
        /// </summary>
        public static string ToStringNL(this EzieBrandstof e)
        {
            switch (e)
            {
                case EzieBrandstof.Aardgas:
                    return "gas";

                case EzieBrandstof.Elektriciteit:
                    return "elektrisch";

                case EzieBrandstof.HoutBiomassa:
                    return "vaste brandstof";

                case EzieBrandstof.Stookolie:
                    return "olie";

                case EzieBrandstof.ExterneWarmte:
                    return "warmte";

                case EzieBrandstof.ExterneKoude:
                    return "koude";

                default:
                    return e.ToString();
            }
        }

        /// <summary>
        /// Returns degrees measured from south. Z is 0, and each 45° step goes through east (O =
        /// 90) to north (N = 180), then on through west (W = 270) to ZW = 315. The default also
        /// returns 0, so the result cannot tell an unlisted value apart from south.
        /// </summary>
        public static double ToHoekLokaal(this EzieOrientatie e)
        {
            switch (e)
            {
                case EzieOrientatie.N:
                    return 180;

                case EzieOrientatie.NO:
                    return 135;

                case EzieOrientatie.O:
                    return 90;

                case EzieOrientatie.ZO:
                    return 45;

                case EzieOrientatie.Z:
                    return 0;

                case EzieOrientatie.ZW:
                    return 315;

                case EzieOrientatie.W:
                    return 270;

                case EzieOrientatie.NW:
                    return 225;

                default:
                    return 0;
            }
        }

        /// <summary>
        /// CW classes return their own code, Aanrecht gets a descriptive label, and any other value
        /// reads "geen".
        /// </summary>
        public static string ToStringNL(this EzieTapwaterCWKlasse e)
        {
            switch (e)
            {
                case EzieTapwaterCWKlasse.Aanrecht:
                    return "(Aanrecht) geiser";

                case EzieTapwaterCWKlasse.CW1:
                    return "CW1";

                case EzieTapwaterCWKlasse.CW2:
                    return "CW2";

                case EzieTapwaterCWKlasse.CW3:
                    return "CW3";

                case EzieTapwaterCWKlasse.CW4:
                    return "CW4";

                default:
                    return "geen";
            }
        }

        /// <summary>
        /// Unlisted values give an empty string rather than the member name, unlike the other label
        /// methods.
        /// </summary>
        public static string ToStringNL(this EzieDoucheWTWType e)
        {
            switch (e)
            {
                case EzieDoucheWTWType.Inlaat:
                    return "inlaat toestel";

                case EzieDoucheWTWType.Koudepoort:
                    return "mengkraan";

                case EzieDoucheWTWType.KoudepoortEnInlaat:
                    return "combinatie";

                default:
                    return "";
            }

        }

        /// <summary>
        /// Labels add the energy label or age hint in parentheses. Other values fall back to the
        /// member name.
        /// </summary>
        public static string ToStringNL(this EzieApparaatVerbruikType e)
        {
            switch (e)
            {
                case EzieApparaatVerbruikType.ExtraZuinig:
                    return "extra zuinig (label A+++)";

                case EzieApparaatVerbruikType.Zuinig:
                    return "zuinig (label A)";

                case EzieApparaatVerbruikType.Traditioneel:
                    return "traditioneel (ouder dan 10 jaar)";

                default:
                    return e.ToString();
            }

        }
    }
}
