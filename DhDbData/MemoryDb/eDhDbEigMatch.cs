/*
 * Explicit byte codes 0 to 3; the default zero is Onbekend.
 */
namespace DhDbData.MemoryDb
{
    internal enum eDhDbEigMatch : byte
    {
        Onbekend  = 0x00,
        Afwezig   = 0x01,
        Matcht    = 0x02,
        MatchtNiet= 0x03
    } // enum eDhDbEigMatch : byte
}
