/*
 * Maps a heater type to a fixed value. LTketel and HRBketel give 0.80 inside the thermal shell and
 * 0.75 outside, and HRAketel gives 0.725. konventioneel and any other value give 0.60 without
 * throwing.
 */
using Regelgeving.NTA8800Data;

namespace Regelgeving.NTA8800
{
    internal static class Table9_30
    {
        internal static double eta_H_gen(HeaterTypeEnum HeaterType, bool InsideThermalShell)
        {
            switch (HeaterType)
            {
                case HeaterTypeEnum.LTketel:
                case HeaterTypeEnum.HRBketel:
                    if (InsideThermalShell)
                        return 0.80;
                    else
                        return 0.75;
                case HeaterTypeEnum.HRAketel:
                    return 0.725;
                case HeaterTypeEnum.konventioneel:
                default:
                    return 0.60;
            }
        }
    }
}
