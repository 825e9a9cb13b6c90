/*
 * Pairs a DhDbItemRec with the EigenschapWaardenPuur flag, both set in the constructor; afterwards
 * WijzigItemRec replaces only the item record and leaves the flag as it was.
 */
using ValleZa;
using DorviNo;
using DhDbData.Info;
using DhDbData.Opdrachten;
using DhDbData.MemoryDb;

namespace DhDbData.MemoryDb
{
  internal class DhDbEigenschapBasisInfo
  {
    internal DhDbItemRec ItemRec;
    internal bool EigenschapWaardenPuur;

    internal DhDbEigenschapBasisInfo(DhDbItemRec ItemRec, bool EigenschapWaardenPuur)
    {
      this.ItemRec = ItemRec;
      this.EigenschapWaardenPuur = EigenschapWaardenPuur;
    } // internal DhDbEigenschapBasisInfo

    internal void WijzigItemRec (DhDbItemRec ItemRec)
    {
      this.ItemRec = ItemRec;
    } // internal void WijzigItemRec
  } // internal class DhDbEigenschapBasisInfo
} // namespace DhDbData.MemoryDb
