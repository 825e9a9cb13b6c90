/*
 * Minimal value view model for the DhBestek type: UpdateUI does nothing, and DubbelKlik returns
 * false for every call.
 */
using DhObject;
using JalviRix.ViewModel.Gedeeld;
using JalviRix.Support;
using System.Windows.Threading;
using JalviRix.ObjectenLaag;
using JalviRix.Properties;
using DhBasisUI;
using LorsaLin;
using JalviRix.BouwModel;
using Xaml = System.Windows.Markup.XamlWriter;

namespace JalviRix.ViewModel.Waarde
{
  class WaardeBestekViewModel : WaardeViewModel
  {

    public static WaardeBestekViewModel Maak()
    {
      return new WaardeBestekViewModel();
    }

    public override void UpdateUI()
    {
    }

    public override bool DubbelKlik(bool voorBereik)
    {
      return false;
    }
  }
}
