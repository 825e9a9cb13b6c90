/*
 * Three values from 0 to 2, with Onbepaald as the default zero.
 */
namespace DhDbData.MemoryDb
{
    /*NON-PART FIELD*/
    internal enum DhDbGlobalVelden
    {
        Onbepaald,
        ItemVolgNrHighWaterMark,
        AlgObjectVolgNrHighWaterMark,
    }
}
