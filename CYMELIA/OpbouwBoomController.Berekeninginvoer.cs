using System.Collections.Generic;
using DhObject;

namespace CYMELIA
{
  public partial class OpbouwboomController
  {
    /// <summary>
    /// The items of the instance that the calculation of IE reads as input.
    /// </summary>
    private List<DhItem> BepaalBerekeninginvoerItems(DhItemEigenschap IE)
    {
      var InvoerItems = new List<DhItem>();
      if (IE.Methode == null)
      {
        return InvoerItems;
      }
      var Inst = mOpbouwboom.Instantie;
      foreach (DhReferentie Ref in IE.Methode.GeefInvoerReferenties())
      {
        DhItem Item = Ref.GeefItem(Inst.Model, Inst);
        if (Item != null && !InvoerItems.Contains(Item))
        {
          InvoerItems.Add(Item);
        }
      }
      return InvoerItems;
    }
  }
}
