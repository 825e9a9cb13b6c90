using DorviNo;

namespace DhDbData.MemoryDb
{
  /// <summary>
  /// Computed lazily: the pivot items are looked up on first request and then cached.
  /// </summary>
  internal class DhDbItemContainerEigEvalInfo
  { // Evaluatie-info van de ItemContainer-eigenschap van een item; de pivot-deelobjectitems worden pas bij eerste vraag bepaald.
    private bool mPivotDoItemsGezocht;
    private DhDbItemRec mPivotBasisDoItem;
    private DhDbItemRec mPivotKDoItem;
    private DhDbItemRec mPivotGDoItem;
    private DhDbItemRec mHoortBijItem;
    private DhDbEigenschapEvalInfo mIcEigEvalInfo;

    internal DhDbItemContainerEigEvalInfo(DhDbItemRec HoortBijItem)
    {
      mHoortBijItem = HoortBijItem;
      DhDbLog.LogAssert(mHoortBijItem.ItemContainerEigenschap != null, "MDBICEIGEVINF_CTR_NOICEIG");
      mIcEigEvalInfo = new DhDbEigenschapEvalInfo(mHoortBijItem.ItemContainerEigenschap, false);
    } // internal DhDbItemContainerEigEvalInfo

    internal DhDbBereik GeefBereik()
    {
      return mIcEigEvalInfo.GeefBereik(false);
    } // internal DhDbBereik GeefBereik

    internal bool HeeftMethode()
    {
      return mIcEigEvalInfo.HeeftMethode();
    } // internal bool HeeftMethode

    internal DhDbEigenschapEvalInfo IcEigenschapEvalInfo
    {
      get
      {
        return mIcEigEvalInfo;
      } // get
    } // internal DhDbEigenschapEvalInfo IcEigenschapEvalInfo

    internal DhDbItemRec GeefPivotBasisDoItem()
    {
      if (!mPivotDoItemsGezocht)
      { // Nog niet bepaald.
        ZetPivotDoItems();
      } // if
      return mPivotBasisDoItem;
    } // internal DhDbItemRec GeefPivotBasisDoItem

    internal DhDbItemRec GeefPivotKDoItem()
    {
      if (!mPivotDoItemsGezocht)
      { // Nog niet bepaald.
        ZetPivotDoItems();
      } // if
      return mPivotKDoItem;
    } // internal DhDbItemRec GeefPivotKDoItem

    /// <summary>
    /// With MitsOngelijkAanBasisDot, null is returned when the group item equals the basis item, so
    /// callers don't handle it twice.
    /// </summary>
    internal DhDbItemRec GeefPivotGDoItem(bool MitsOngelijkAanBasisDot)
    {
      if (!mPivotDoItemsGezocht)
      { // Nog niet bepaald.
        ZetPivotDoItems();
      } // if
      if (MitsOngelijkAanBasisDot && mPivotGDoItem == mPivotBasisDoItem)
      { // Zelfde als basis-deelobjectitem, dan niet teruggeven.
        return null;
      } // if
      return mPivotGDoItem;
    } // internal DhDbItemRec GeefPivotGDoItem

    private void ZetPivotDoItems()
    {
      DhDbLog.LogAssert(mHoortBijItem != null, "MDBICEIGEVINF_ZTPIVDOBT_NOIT");
      DhDbLog.LogAssert(mHoortBijItem.ItemContainerEigenschap != null, "MDBICEIGEVINF_ZTPIVDOBT_NOICEIG");

      DhDbKlasseRec KlasseRec = ((DhDbAlgObjectRec)mHoortBijItem.ItemContainerEigenschap.QHoortBijAlgObject.QHead.Data).GeefKlasseRec();
      // Items of a bouwobject type have no pivot items, so all three stay null; that null is a
      // real result and is not looked up again.
      if (mHoortBijItem.IsEenBotItem)
      { // Item hoort bij een bouwobjecttype, dan geen pivot-deelobjectitems.
        DhDbLog.LogAssert(KlasseRec.KlasseBasisRec.KlasseType == DhDbKlasseType.Bouwobject, "MDBICEIGEVINF_ZTPIVDOBT_ICTPERR1");
        mPivotBasisDoItem = null;
        mPivotKDoItem = null;
        mPivotGDoItem = null;
      } // if
      else
      { // Item hoort bij een deelobjecttype.
        DhDbLog.LogAssert(KlasseRec.KlasseBasisRec.KlasseType == DhDbKlasseType.Deelobject, "MDBICEIGEVINF_ZTPIVDOBT_ICTPERR2");
        // A Kenmerk-type deelobject is not allowed here. The pivots are the class's own deelobject
        // item plus the kenmerk and groepskenmerk items of its bouwobject class.
        DhDbLog.LogAssert(KlasseRec.KlasseBasisRec.DeelobjectType != DhDbDeelobjectType.Kenmerk, "MDBICEIGEVINF_ZTPIVDOBT_DOTISKDOT");
        mPivotBasisDoItem = KlasseRec.DeelobjectItem;
        DhDbKlasseRec BouwobjectKlasseRec = KlasseRec.BouwobjectKlasse;
        mPivotKDoItem = BouwobjectKlasseRec.GeefKenmerkItem();
        mPivotGDoItem = BouwobjectKlasseRec.GeefGroepsKenmerkItem();
      } // else
      mPivotDoItemsGezocht = true;
    } // private void ZetPivotDoItems
  } // internal class DhDbItemContainerEigEvalInfo
} // namespace DhDbData.MemoryDb
