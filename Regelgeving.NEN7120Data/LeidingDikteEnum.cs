/*
 * Two size series share one numbering, mm10 to mm80 (0 to 9) and d20 to d125 (10 to 19); the
 * number in each name is not its int value.
 */
namespace Regelgeving.NEN7120Data
{
    public enum LeidingDikteEnum
    {
        Onbekend = -1,
        mm10 = 0,
        mm12 = 1,
        mm15 = 2,
        mm22 = 3,
        mm28 = 4,
        mm35 = 5,
        mm42 = 6,
        mm54 = 7,
        mm67 = 8,
        mm80 = 9,
        d20 = 10,
        d25 = 11,
        d32 = 12,
        d40 = 13,
        d50 = 14,
        d63 = 15,
        d75 = 16,
        d90 = 17,
        d110 = 18,
        d125 = 19
    }
}
