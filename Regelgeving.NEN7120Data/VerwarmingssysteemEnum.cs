/*
 * Lists the kinds of heating system as one plain enum, so a value names exactly one member and
 * Onbekend (-1) marks a value that was not set.
 */
namespace Regelgeving.NEN7120Data
{
    /// <summary>
    /// Onbekend is -1; the system types are 0 to 6.
    /// </summary>
    public enum VerwarmingssysteemEnum
    {
        Onbekend = -1,
        Lokaal = 0,
        ElektrischeStraling = 1,
        IndividueelWater = 2,
        IndividueelLucht = 3,
        Collectief = 4,
        WarmteleveringOpAfstand = 5,
        Overig = 6,
        /// <summary>
        /// GeenVerwarmingssysteem here and GEEN at 14 are separate members, so a check for "no
        /// heating system" has to test both of them.
        /// </summary>
        GeenVerwarmingssysteem = 7,
        Elektrisch = 8,
        CVketel_LT = 9,
        CVketel_MT = 10,
        CVketel_HR = 11,
        HRketel = 12,
        CAZ = 13,
        GEEN = 14,
        HT = 15,
        LT_GAS = 16,
        LT_WP = 17,
        BOILER_ALLEEN = 18
    }
}
