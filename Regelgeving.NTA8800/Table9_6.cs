/*
 * Provides this table's heating temperature corrections as six stateless methods. Four return
 * constants whatever their arguments, and Delta_Theta_im_emt depends only on intermittent
 * operation. Delta_Theta_ctr is the only one that combines control type, wall position and
 * certificate.
 */
using Regelgeving.NTA8800Data;

namespace Regelgeving.NTA8800
{
    internal static class Table9_6
    {
        internal static double Delta_Theta_str()
        {
            return 0;
        }

        /// <summary>
        /// An unlisted control type falls to the default, which gives 1.2 on an outside wall and
        /// 1.6 otherwise.
        /// </summary>
        internal static double Delta_Theta_ctr(TemperatureControlHeatingEnum temperatureControl, bool outsideWall, bool validCertificate)
        {
            switch (temperatureControl)
            {
                // On an inside wall this type gives 1.5 whatever the certificate; on an outside
                // wall the certificate lowers it from 1.2 to 1.1.
                case TemperatureControlHeatingEnum.p_regeling_elektronisch:
                    if (!outsideWall) return 1.5;
                    else return validCertificate ? 1.1 : 1.2;
                case TemperatureControlHeatingEnum.pc_regeling:
                    if (!outsideWall) return 1.5;
                    else return 1.1;
                case TemperatureControlHeatingEnum.pi_regeling_elektronisch:
                    // This is the only case where the certificate matters on both wall positions,
                    // and an outside wall with a certificate gives the table's lowest value, 0.7.
                    if (outsideWall)
                        return validCertificate ? 0.7 : 1.1;
                    else
                        return validCertificate ? 1.1 : 1.3;
                default:
                    return outsideWall ? 1.2 : 1.6;
            }
        }

        internal static double Delta_Theta_emb()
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

        internal static double Delta_Theta_im_ctr()
        {
            return 0;
        }

        /// <summary>
        /// Always returns 0, whatever the control type or certificate.
        /// </summary>
        internal static double Delta_Theta_roomaut(TemperatureControlHeatingEnum temperatureControl, bool validCertificate)
        {
            return 0;
        }
    }
}
