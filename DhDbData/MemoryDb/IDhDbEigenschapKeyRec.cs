/*
 * Both members already exist on object, so every class meets them.
 */
using System;

namespace DhDbData.MemoryDb
{
    internal interface iDhDbEigenschapKeyRec
    {
        int GetHashCode();

        bool Equals(Object obj);
    } // interface iDhDbEigenschapKeyRec
}
