/*
 * Values 0 to 4; Alles is 0 and the default, and Onbepaald is last.
 */
namespace DhDbData.Opdrachten.AlgObject
{
    internal enum DhDbWijzigModusAlgObject
    {
        Alles,
        Boomouder,
        Definitie,
        KnijpObject,
        Onbepaald
    }
}
