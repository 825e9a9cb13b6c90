using ObjectDataLaag;
using BesteksTypes;
using DhObject;
using BouwDataLaag;
using JalviRix.ViewModel.Gedeeld;
using JalviRix.Support;
using System.Windows.Threading;
using DhStreams;
using JalviRix.ObjectenLaag;
using JalviRix.Properties;
using DhBasisUI;
using DhAfbeeldStijl;
using LorsaLin;
using JalviRix.BouwModel;
using JalviRix.ObjectenLaag.Extensions;
using DhDocument.Extensions;
using Xaml = System.Windows.Markup.XamlWriter;

namespace JalviRix.ViewModel.Waarde
{
  /// <summary>
  /// Bestek value with no UI state to refresh and no double-click action.
  /// </summary>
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
