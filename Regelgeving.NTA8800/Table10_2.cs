/*
 * Looks up fixed cooling temperature corrections. Two methods switch on the emission type and one
 * switches on the certificate and control type. The methods share no state and do not call each
 * other, so they can be called in any order. Each returns a literal from its branch, and the two
 * emission-type switches list the same six cases.
 */
using Regelgeving.NTA8800Data;

namespace Regelgeving.NTA8800
{
    internal static class Table10_2
    {
        /// <summary>
        /// Cooling corrections are zero or negative. An unlisted emission type throws.
        /// </summary>
        internal static double Delta_Theta_str(CoolingEmissionTypeEnum EmissionType)
        {
            // Both verlagen cases give 0.0 here, and fancoil, actief and vlak all share -0.4, so
            // only convectorenKast reaches -0.7.
            switch (EmissionType)
            {
                case CoolingEmissionTypeEnum.convectorenKast:
                    return -0.7;
                case CoolingEmissionTypeEnum.fancoil:
                    return -0.4;
                case CoolingEmissionTypeEnum.verlagenAanUit:
                    return 0.0;
                case CoolingEmissionTypeEnum.verlagenP:
                    return 0.0;
                case CoolingEmissionTypeEnum.actief:
                    return -0.4;
                case CoolingEmissionTypeEnum.vlak:
                    return -0.4;
                default:
                    throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
            }
        }

        /// <summary>
        /// The smaller correction needs both a valid certificate and a control type other than
        /// on/off.
        /// </summary>
        internal static double Delta_Theta_ctr(bool ValidCertificate, TemperatureControlCoolingEnum TemperatureControl)
        {
            // Missing either condition costs a full degree; for example, a valid certificate with
            // aan_uit control still gives -2.5.
            if (ValidCertificate && TemperatureControl != TemperatureControlCoolingEnum.aan_uit)
                return -1.5;
            else
                return -2.5;
        }

        /// <summary>
        /// Unlisted emission types throw, so this switch must match Delta_Theta_str's cases.
        /// </summary>
        internal static double Delta_Theta_emb(CoolingEmissionTypeEnum EmissionType)
        {
            switch (EmissionType)
            {
                // Only convectorenKast and verlagenP keep the same value as in Delta_Theta_str;
                // fancoil, for example, is -0.4 there and -0.7 here.
                case CoolingEmissionTypeEnum.convectorenKast:
                    return -0.7;
                case CoolingEmissionTypeEnum.fancoil:
                    return -0.7;
                case CoolingEmissionTypeEnum.verlagenAanUit:
                    return -0.2;
                case CoolingEmissionTypeEnum.verlagenP:
                    return 0.0;
                case CoolingEmissionTypeEnum.actief:
                    return 0.0;
                case CoolingEmissionTypeEnum.vlak:
                    return 0.0;
                default:
                    throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
            }
        }
    }
}
