/*
 * Design supply temperature bands split at 35 and 55 degrees, with -1 for unknown.
 */
namespace Regelgeving.EPA
{
    public enum OntwerpaanvoertempEnum
    {
        Onbekend = -1,
        KleinerGelijk35 = 0,
        KleinerGelijk55 = 1,
        Groter55 = 2,
    }
}
