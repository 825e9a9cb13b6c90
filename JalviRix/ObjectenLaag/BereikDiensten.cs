/*
 * Gets one of four range values from an item's property object, and can optionally return it only
 * when the property defines its own range for that category.
 */
namespace JalviRix.ObjectenLaag
{
  using JalviRix.BouwModel;
  using DhObject;

  internal class BereikDiensten : DienstenBasis
  {

    /// <summary>
    /// Returns null in four cases: the item is null, its DhItem is not a DhItemEigenschap, the
    /// category is not one of the four handled, or alleenEigenBereik is true and the property has
    /// no own range of that category. Otherwise it returns the property's range for that category.
    /// </summary>
    public static LorsaLin.DhBereik GeefBereik(Item item, LorsaLin.eBereikKategorie categorie, bool alleenEigenBereik)
    {
      DhItemEigenschap eigenschap = null;
      if (item != null)
        eigenschap = item.DhItem as DhItemEigenschap;
      if (eigenschap == null)
        return null;

      switch (categorie)
      {
        case LorsaLin.eBereikKategorie.DhAbsoluut:
          {
            if (alleenEigenBereik == true && eigenschap.HeeftEigenAbsoluutBereik == false)
              return null;
            else
              return eigenschap.AbsoluutBereik;
          }
        case LorsaLin.eBereikKategorie.DhBouwkundig:
          {
            if (alleenEigenBereik == true && eigenschap.HeeftEigenBouwkundigBereik == false)
              return null;
            else
              return eigenschap.BouwkundigBereik;
          }
        case LorsaLin.eBereikKategorie.DhCourant:
          {
            if (alleenEigenBereik == true && eigenschap.HeeftEigenCourantBereik == false)
              return null;
            else
              return eigenschap.CourantBereik;
          }
        case LorsaLin.eBereikKategorie.DhDynamisch:
          {
            if (alleenEigenBereik == true && eigenschap.HeeftEigenDynamischBereik == false)
              return null;
            else
              return eigenschap.DynamischBereik;
          }
      }
      return null;
    }
    
  }
}
