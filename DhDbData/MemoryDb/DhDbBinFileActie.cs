/*
 * Five actions with values 0 to 4; Onbepaald is the default zero.
 */
namespace DhDbData.MemoryDb
{
    internal enum DhDbBinFileActie
    {
        Onbepaald,
        Opsomming,
        VoegToe,
        Verwijder,
        Wijzig,
    }
}
