/*
 * Returns F_c for the two SunBlindsF_wind blinds types by orientation, and SunBlindsF_wind_0 gives
 * the larger value in each direction; for example, E gives 0.65 against 0.35. Any other blinds
 * type, or an orientation without a case, reaches the exception. The two types handled here have
 * no case in Table7_5.F_c, which throws for them.
 */
using Regelgeving.NTA8800Data;

namespace Regelgeving.NTA8800
{
    internal static class Table7_6
    {
        /// <summary>
        /// p.213
        /// </summary>
        internal static double F_c(SunBlindsType BlindsType, OrientatieEnum Orientation)
        {
            if (BlindsType == SunBlindsType.SunBlindsF_wind_1 || BlindsType == SunBlindsType.SunBlindsF_wind_0)
            {
                switch (Orientation)
                {
                    case OrientatieEnum.N:
                        if (BlindsType == SunBlindsType.SunBlindsF_wind_0)
                        { return 0.9; }
                        return 0.5;
                    case OrientatieEnum.NE:
                    case OrientatieEnum.NW:
                        if (BlindsType == SunBlindsType.SunBlindsF_wind_0)
                        { return 0.8; }
                        return 0.45;
                    case OrientatieEnum.E:
                    case OrientatieEnum.W:
                        if (BlindsType == SunBlindsType.SunBlindsF_wind_0)
                        { return 0.65; }
                        return 0.35;

                    case OrientatieEnum.SE:
                    case OrientatieEnum.SW:
                        if (BlindsType == SunBlindsType.SunBlindsF_wind_0)
                        { return 0.55; }
                        return 0.35;
                    case OrientatieEnum.S:
                        if (BlindsType == SunBlindsType.SunBlindsF_wind_0)
                        { return 0.5; }
                        return 0.35;
                }
            }

            // Reached both when BlindsType fails the check above and when Orientation matches no
            // case inside it.
            throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);

        }
    }
}
