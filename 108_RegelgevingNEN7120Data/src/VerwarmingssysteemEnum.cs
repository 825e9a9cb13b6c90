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
        Overig = 6
    }
}
