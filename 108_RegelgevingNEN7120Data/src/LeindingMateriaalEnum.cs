namespace Regelgeving.NEN7120Data
{
    /// <summary>
    /// Onbekend is -1; the materials are 0 to 6.
    /// </summary>
    public enum LeindingMateriaalEnum
    {
        Onbekend = -1,
        Koper = 0,
        PE = 1,
        PEX = 2,
        PEX_AL = 3,
        PVC_C = 4,
        PPR = 5,
        PB = 6
    }
}
