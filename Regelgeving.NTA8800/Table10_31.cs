/*
 * Maps a condenser type and whether a silencer is present to a constant. The three gas or motor
 * types give a higher value with a silencer, e.g. GasEngine 0.04 against 0.033. Zon and Bodem give
 * 0 either way, and any other enum value throws RegelgevingArgumentException.
 */
using Regelgeving.NTA8800Data;
namespace Regelgeving.NTA8800
{
    internal static class Table10_31
    {
        internal static double p_hr_el_si(CondensorSystemType CondensorType, bool SilencerPresent)
        {
            switch (CondensorType)
            {
                // FT1032
                case CondensorSystemType.GasAbsorptie:
                    return SilencerPresent ? 0.021 : 0.018;
                case CondensorSystemType.GasEngine:
                    return SilencerPresent ? 0.04 : 0.033;
                case CondensorSystemType.MotorCompresie:
                    return SilencerPresent ? 0.054 : 0.045;
                case CondensorSystemType.Zon:
                    return 0;
                case CondensorSystemType.Bodem:
                    return 0;
                default:
                    throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
            }
        }

    }
}
