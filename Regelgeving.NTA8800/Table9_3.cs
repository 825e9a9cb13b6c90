/*
 * Fixed offsets for radiator-type emission: a temperature offset averaged from a system-type part
 * and a radiator-position part, a certificate-dependent offset, two intermittent-operation offsets
 * and a room-control offset. The methods share no state and need no call order.
 */
using Regelgeving.NTA8800Data;

namespace Regelgeving.NTA8800
{
    internal static class Table9_3
    {
        internal static double Delta_Theta_str(bool FanDriven, bool CombinedWithMechanicalVentilation, bool OnePipeSystem, double OverTemperature, RadiatorPositionEnum PositionRadiator)
        {
            double Delta_Theta_str1 = 1.6;
            double Delta_Theta_str2 = 1.7;

            // The branches run in order, so FanDriven wins over mechanical ventilation, which wins
            // over a one-pipe system, and every path assigns Delta_Theta_str1. The final else
            // takes the whole following if-chain: the two-pipe case picks 0.4, 0.5, 0.7 or 1.2 at
            // inclusive OverTemperature bounds 20, 30 and 42.5.
            if (FanDriven)
            {
                Delta_Theta_str1 = 0;
            }
            else if (CombinedWithMechanicalVentilation)
            {
                Delta_Theta_str1 = 0.2;
            }
            else if (OnePipeSystem)
            {
                if (OverTemperature <= 42.5) Delta_Theta_str1 = 1.2;
                else Delta_Theta_str1 = 1.6;
            }
            else // twee buizen systeem
                if (OverTemperature <= 20) Delta_Theta_str1 = 0.4;
            else if (OverTemperature <= 30) Delta_Theta_str1 = 0.5;
            else if (OverTemperature <= 42.5) Delta_Theta_str1 = 0.7;
            else Delta_Theta_str1 = 1.2;

            // A position not listed keeps the starting value 1.7 for Delta_Theta_str2.
            switch (PositionRadiator)
            {
                case RadiatorPositionEnum.Binnenwand:
                    Delta_Theta_str2 = Delta_Theta_str1;
                    break;
                case RadiatorPositionEnum.BuitenwandInNis:
                    Delta_Theta_str2 = 1.3;
                    break;
                case RadiatorPositionEnum.BuitenwandZonderNis:
                    Delta_Theta_str2 = 1.7;
                    break;
                case RadiatorPositionEnum.RadiatorOpBeganevlloer:
                    Delta_Theta_str2 = 1.2;
                    break;
                case RadiatorPositionEnum.RadiatorInVloer:
                    Delta_Theta_str2 = 0.3;
                    break;
            }

            // Example: two-pipe with OverTemperature 35 and BuitenwandInNis gives (0.7 + 1.3) / 2
            // = 1.0. Binnenwand makes both parts equal, so the result is just Delta_Theta_str1.
            return (Delta_Theta_str1 + Delta_Theta_str2) / 2;
        }

        internal static double Delta_Theta_ctr(bool ValidCertificate)
        {
            if (ValidCertificate)
                return 1.5;
            else
                return 2.5;
        }

        internal static double Delta_Theta_im_ctr()
        {
            return 0;
        }

        internal static double Delta_Theta_im_emt(bool IntermittentOperation)
        {
            if (IntermittentOperation)
                return -0.3;
            else
                return 0;
        }

        internal static double Delta_Theta_roomaut(TemperatureControlHeatingEnum TemperatureControl, bool ValidCertificate)
        {
            // The certificate check comes before the switch, so with a valid certificate even an
            // unlisted control type returns 0 instead of throwing.
            if (ValidCertificate)
                return 0;

            switch (TemperatureControl)
            {
                case TemperatureControlHeatingEnum.aan_uit:
                    return 0;
                case TemperatureControlHeatingEnum.p_regeling:
                    return -0.5;
                case TemperatureControlHeatingEnum.pi_regeling:
                    return -1.0;
                case TemperatureControlHeatingEnum.pid_regeling:
                    return -1.2;
                default:
                    throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
            }
        }
    }
}
