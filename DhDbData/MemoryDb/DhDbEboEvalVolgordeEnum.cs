namespace DhDbData.MemoryDb
{
    /// <summary>
    /// Declared order gives Bo 0 through Quatano 5, and Quatano is the last member.
    /// </summary>
    internal enum DhDbEboEvalVolgordeEnum
    {
        Bo,
        Kdo,
        Gdo,
        Bdo,
        Ic,
        Quatano
    } // enum DhDbEboEvalVolgordeEnum
}
