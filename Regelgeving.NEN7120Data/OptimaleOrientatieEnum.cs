/*
 * Onbekend is 8 here, not -1 as in the other enums, so a default-initialised value is Z.
 */
namespace Regelgeving.NEN7120Data
{
    public enum OptimaleOrientatieEnum
    {
        Z = 0,
        ZW = 1,
        ZO = 2,
        W = 3,
        O = 4,
        NW = 5,
        NO = 6,
        N = 7,
        Onbekend = 8
    }
}
