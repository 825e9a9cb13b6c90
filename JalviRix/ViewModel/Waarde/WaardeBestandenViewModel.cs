/*
 * Value view model for a list of external file references. It reuses the shared external-reference
 * list behaviour and supplies only the item name "bestand" and the PadBestand path type from
 * VullenConfiguratie.
 */
using DhObject;
using JalviRix.ViewModel.Gedeeld;
using JalviRix.Support;
using JalviRix.Properties;
using DhBasisUI;
using LorsaLin;
using JalviRix.ObjectenLaag;
using JalviRix.ViewModel.Events;
using JalviRix.BouwModel;
using Xaml = System.Windows.Markup.XamlWriter;

namespace JalviRix.ViewModel.Waarde
{
  class WaardeBestandenViewModel : WaardeExterneReferentiesViewModel
  {

    protected override string GeefItemNaam()
    {
      return "bestand";
    }

    public static WaardeBestandenViewModel Maak()
    {
      return new WaardeBestandenViewModel();
    }

    protected override VullenConfiguratie.PadTypen GeefPadType()
    {
      return VullenConfiguratie.PadTypen.PadBestand;
    }
  }


}
