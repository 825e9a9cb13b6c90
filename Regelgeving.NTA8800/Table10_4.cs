/*
 * Maps the hydraulic tuning of a cooling system to a fixed temperature correction from -0.6 to
 * 0.0. It holds no state, and unlike the emission-type lookups in Table10_2, it has no exception
 * path, so every input yields a number.
 */
using Regelgeving.NTA8800Data;

namespace Regelgeving.NTA8800
{
    internal static class Table10_4
    {
        internal static double Delta_Theta_hydr(HydraulicTuningCoolingEnum HydraulicTuning)
        //conform excel NTA8800:2014(v16.0):Tabel10_4_Hydraulischeinregeling.csv
        {
            // Unlisted tuning falls back to -0.6, the same as a system that is not tuned.
            switch (HydraulicTuning)
            {
                // The values rise in case order, from -0.6 for NietIngeregeld to 0.0 for
                // DrukverschillenTweejaarlijks.
                case HydraulicTuningCoolingEnum.NietIngeregeld:
                    return -0.6;
                case HydraulicTuningCoolingEnum.OnderdelenIngeregeld:
                    return -0.4;
                case HydraulicTuningCoolingEnum.PomphoogteOpElkDebiet:
                    return -0.3;
                case HydraulicTuningCoolingEnum.PomptoerenalMogelijk:
                    return -0.2;
                case HydraulicTuningCoolingEnum.DrukverschillenTweejaarlijks:
                    return 0.0;
                default:
                    return -0.6;
            }
        }
    }
}
