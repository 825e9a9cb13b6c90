/*
 * The int value is a position, not the number in the name: mm0 is 0 but mm10 is 1.
 */
namespace Regelgeving.NEN7120Data
{
    public enum LeidingIsolatieDikteEnum
    {
        Onbekend = -1,
        mm0 = 0,
        mm10 = 1,
        mm15 = 2,
        mm20 = 3,
        mm25 = 4
    }
}
