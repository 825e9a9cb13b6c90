/*
 * Returns a constant per condenser type with no other input: 0.033, 0.018 or 0.045. Any unlisted
 * enum value returns 0 rather than throwing, unlike the silencer lookup in Table10_31, so callers
 * get a zero contribution instead of an exception.
 */
using Regelgeving.NTA8800Data;
namespace Regelgeving.NTA8800
{
    internal static class Table10_33
    {
        internal static double p_dis_el_si(CondensorSystemType CondensorType)
        {
            switch (CondensorType)
            {
                case CondensorSystemType.GasAbsorptie:
                    return 0.033; //parameter FT1033
                case CondensorSystemType.GasEngine:
                    return 0.018; //parameter FT1033
                case CondensorSystemType.MotorCompresie:
                    return 0.045; //parameter FT1033
                case CondensorSystemType.Zon:
                    return 0.045;
                case CondensorSystemType.Bodem:
                    return 0.018;
                default:
                    return 0;
            }
        }

    }
}
