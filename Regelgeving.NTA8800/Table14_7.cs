using Regelgeving.NTA8800Data;

namespace Regelgeving.NTA8800
{
    /// <summary>
    /// Tabel 14.7
    /// NTA 8800:2024, tabel 14.7
    /// </summary>
    internal class Table14_7
    {
        /// <summary>
        /// formule 14.26
        /// NTA 8800:2024, formule 14.26
        /// </summary>
        internal static double F_D_C(DaylightControl daylightControl)
        {
            // Maps each daylight or motion option to a daylight-control factor. Here 0 means no
            // control, unlike the occupancy factor, where no control is 1.0.
            switch (daylightControl)
            {
                case DaylightControl.None: return 0; //Geen daglichtsturing
                case DaylightControl.DaylightMovementDetection: return 0.63; //Daglichtsturing of bewegingsdetectie indien aangesloten op inbraakalarm
                case DaylightControl.DaylightAndMovementDetection: return 0.73; //Daglichtsturing en bewegingsdetectie of inbraakalarm
                // Unlisted options fall back to 0, the same value as None.
                default: return 0.0;
            }
        }
    }
}
