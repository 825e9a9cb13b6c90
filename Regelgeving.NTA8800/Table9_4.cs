/*
 * Fixed offsets for surface heating: a system-type offset, a certificate offset, an embedding
 * offset averaged from two parts, intermittent-operation offsets and a room-control offset.
 * MechVent overrides the type lookup in both Delta_Theta_str and Delta_Theta_emb, in different
 * ways.
 */
using Regelgeving.NTA8800Data;

namespace Regelgeving.NTA8800
{
    internal static class Table9_4
    {
        internal static double Delta_Theta_str(SurfaceHeatingSystemEnum SurfaceHeatingType, bool MechVent)
        {
            // Returns before the switch, so with MechVent even an unlisted type gives 0 rather
            // than an exception.
            if (MechVent)
                return 0;

            switch (SurfaceHeatingType)
            {
                case SurfaceHeatingSystemEnum.PVA_vloer:
                case SurfaceHeatingSystemEnum.PVA_wand:
                case SurfaceHeatingSystemEnum.PVA_plafond:
                    return 0;
                case SurfaceHeatingSystemEnum.Convector:
                    return 0.4;
                case SurfaceHeatingSystemEnum.Plafondverwarming:
                    return 0.7;
                default:
                    // Without MechVent, any type other than the five listed throws.
                    throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
            }
        }

        internal static double Delta_Theta_ctr(bool ValidCertificate)
        {
            if (ValidCertificate)
                return 1.5;
            else
                return 2.5;
        }

        internal static double Delta_Theta_emb(SurfaceHeatingSystemEnum SurfaceHeatingType, SurfaceHeatingInsulationEnum InsulationType, bool MechVent, bool Horizontal)
        {
            double Delta_Theta_emb1, Delta_Theta_emb2;

            // MechVent fixes the first part at 0.7 whatever the type is.
            if (MechVent)
                Delta_Theta_emb1 = 0.7;
            else
            {
                switch (SurfaceHeatingType)
                {
                    case SurfaceHeatingSystemEnum.PVA_vloer:
                    case SurfaceHeatingSystemEnum.PVA_wand:
                    case SurfaceHeatingSystemEnum.Plafondverwarming:
                        Delta_Theta_emb1 = 0.7;
                        break;
                    case SurfaceHeatingSystemEnum.PVA_plafond:
                        Delta_Theta_emb1 = 0.4;
                        break;
                    case SurfaceHeatingSystemEnum.Convector:
                        Delta_Theta_emb1 = 0.2;
                        break;
                    default:
                        // Unlike Delta_Theta_str, an unlisted type falls back to 0.7 here instead
                        // of throwing.
                        Delta_Theta_emb1 = 0.7;
                        break;
                }
            }

            // The second part differs from the first only for horizontal surfaces with one of the
            // three listed insulation cases. Otherwise both parts match and the method returns
            // Delta_Theta_emb1 unchanged.
            if (Horizontal)
            {
                switch (InsulationType)
                {
                    case SurfaceHeatingInsulationEnum.HoekVergroting:
                        Delta_Theta_emb2 = 1.4;
                        break;
                    case SurfaceHeatingInsulationEnum.GeenIsolatieOnderZijde:
                        Delta_Theta_emb2 = 0.5;
                        break;
                    case SurfaceHeatingInsulationEnum.WeinigIsolatieOnderZijde:
                        Delta_Theta_emb2 = 0.1;
                        break;
                    default:
                        Delta_Theta_emb2 = Delta_Theta_emb1;
                        break;
                }
            }
            else
                Delta_Theta_emb2 = Delta_Theta_emb1;

            // Example: no MechVent, Convector, Horizontal and GeenIsolatieOnderZijde give (0.2 +
            // 0.5) / 2 = 0.35.
            return (Delta_Theta_emb1 + Delta_Theta_emb2) / 2;
        }

        internal static double Delta_Theta_im_ctr()
        {
            return 0;
        }

        internal static double Delta_Theta_im_emt(bool IntermittentOperation)
        {
            // Intermittent operation lowers the value by 0.2; the radiator version in Table9_3
            // uses 0.3.
            if (IntermittentOperation)
                return -0.2;
            else
                return 0;
        }

        internal static double Delta_Theta_roomaut(TemperatureControlHeatingEnum TemperatureControl, bool ValidCertificate)
        {
            // A valid certificate returns 0 before the switch, so the control type is then not
            // checked.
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
