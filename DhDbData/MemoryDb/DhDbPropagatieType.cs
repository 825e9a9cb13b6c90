/*
 * Virgin or non-virgin crossed with down or up, giving values 0 to 3.
 */
namespace DhDbData.MemoryDb
{
    internal enum DhDbPropagatieType
        {
            VirginDown,
            VirginUp,
            NonVirginDown,
            NonVirginUp
    } // enum DhDbPropagatieType
}
