/*
 * Slope codes in 15-degree steps from 0 to 90, with -1 for unknown.
 */
namespace Regelgeving.EPA
{
    public enum HellingEnum
    {
        Onbekend = -1,
        Graden_0 = 0,
        Graden_15 = 1,
        Graden_30 = 2,
        Graden_45 = 3,
        Graden_60 = 4,
        Graden_75 = 5,
        Graden_90 = 6,
    }
}
