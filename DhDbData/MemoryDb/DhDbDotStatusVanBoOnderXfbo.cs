/*
 * Byte status codes with explicit values 0 to 5, so reordering members keeps the numbers fixed;
 * NietGefilterd is the default.
 */
namespace DhDbData.MemoryDb
{
    internal enum DhDbDotStatusVanBoOnderXfbo : byte
    {
        NietGefilterd       = 0,
        Gefilterd           = 1,
        GefilterdMaxSingleDo= 2,
        LeegGefilterd       = 3,
        GefilterdMultiDo    = 4,
        GefilterdSingleDo   = 5
    } // internal enum DhDbDotStatusVanBoOnderXfbo : byte

} // namespace DhDbData.MemoryDb
