/*
 * Byte-backed values 0 to 2; Geen is the default zero.
 */
namespace DhDbData.MemoryDb
{
    internal enum DhDbNlsfbCodeOorsprong : byte
    {
        Geen,
        VanEigenschapBereik,
        VanEigenschapWaarde
    }
}
