/*
 * Maps a cooling temperature-control type to a fixed value that rises from 0 for aan_uit through
 * 0.5 and 1 to 1.2 for pid_regeling. Any other enum value throws RegelgevingArgumentException. The
 * heating versions in Table9_3 and Table9_4 use the same magnitudes with a negative sign.
 */
using Regelgeving.NTA8800Data;

namespace Regelgeving.NTA8800
{
    internal static class Table10_5
    {
        internal static double Delta_Theta_roomaut(TemperatureControlCoolingEnum ControlType)
        {
            switch (ControlType)
            {
                case TemperatureControlCoolingEnum.aan_uit:
                    return 0;
                case TemperatureControlCoolingEnum.p_regeling:
                    return 0.5;
                case TemperatureControlCoolingEnum.pi_regeling:
                    return 1;
                case TemperatureControlCoolingEnum.pid_regeling:
                    return 1.2;
                default:
                    throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
            }
        }
    }
}
