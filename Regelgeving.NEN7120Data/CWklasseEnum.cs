/*
 * Holds two series in one numbering, CW1 to CW6 plus Geen (0 to 7) and the A_plus members (8 to
 * 14), with Onbekend at -1; default(CWklasseEnum) is CW1.
 */
namespace Regelgeving.NEN7120Data
{
    public enum CWklasseEnum
    {
        Onbekend = -1,
        CW1 = 0,
        CW1plus = 1,
        CW2 = 2,
        CW3 = 3,
        CW4 = 4,
        CW5 = 5,
        CW6 = 6,
        Geen = 7,
        A_plus = 8,
        A_plusplus = 9,
        A_plusplusplus = 10,
        A_plusplusplusplus = 11,
        A_plusplusplusplusplus = 12,
        A_plusplusplusplusplusplus = 13,
        A_plusplusplusplusplusplusplus = 14
    }
}
