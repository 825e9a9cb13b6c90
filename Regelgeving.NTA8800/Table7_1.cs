/*
 * Maps a ConduitType to H_HC_p_spec: 1.8 for Sanitary, 0.5 for HeatingWarmWater and 0 for
 * Ventilation, and any other conduit type also gets 0 instead of an exception.
 */
using Regelgeving.NTA8800Data;

namespace Regelgeving.NTA8800
{
    /// <summary>
    /// 7.5 
    /// </summary>
    internal static class Table7_1
    {
        /// <summary>
        /// emitter type :  H_HC_p_spec
        /// </summary>
        internal static double H_HC_p_spec(ConduitType Conduit)
        {
            switch (Conduit)
            {
                case ConduitType.Sanitary:
                    return 1.8;

                case ConduitType.HeatingWarmWater:
                    return 0.5;

                case ConduitType.Ventilation:
                    return 0;

                default :
                    return 0;

            }
        }
    }
}
