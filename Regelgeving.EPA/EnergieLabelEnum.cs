/*
 * Energy label codes ordered from A++ at 0 to G at 8, with no unknown value.
 */
namespace Regelgeving.EPA
{
    public enum EnergieLabelEnum
    {
        Aplusplus = 0,
        Aplus = 1,
        A = 2,
        B = 3,
        C = 4,
        D = 5,
        E = 6,
        F = 7,
        G = 8,
    }
}
