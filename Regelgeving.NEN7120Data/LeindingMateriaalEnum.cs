/*
 * Pipe materials with fixed ints from -1 to 11; NietVanToepassing (7) sits between PB and PVC in
 * the numbering.
 */
namespace Regelgeving.NEN7120Data
{
    public enum LeindingMateriaalEnum
    {
        Onbekend = -1,
        Koper = 0,
        PE = 1,
        PEX = 2,
        PEX_AL = 3,
        PVC_C = 4,
        PPR = 5,
        PB = 6,
        NietVanToepassing = 7,
        PVC = 8,
        PP = 9,
        HDPE = 10,
        LDPE = 11
    }
}
