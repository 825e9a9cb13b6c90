/*
 * Turns the external-reference list into a picture list: its overrides supply the item name, the
 * path type and the item factory, so each reference becomes an AfbeeldingViewModel that can show
 * its image.
 */
using DhObject;
using JalviRix.ViewModel.Gedeeld;
using JalviRix.Support;
using GalaSoft.MvvmLight.Messaging;
using JalviRix.ViewModel.Events;
using JalviRix.ViewModel.Items.WaardeProvider;
using System.Windows.Threading;
using JalviRix.ObjectenLaag;
using JalviRix.Properties;
using DhBasisUI;
using LorsaLin;
using JalviRix.BouwModel;
using Xaml = System.Windows.Markup.XamlWriter;

namespace JalviRix.ViewModel.Waarde
{
  /// <summary>
  /// Picture list: each reference gets an AfbeeldingViewModel so it can show its image.
  /// </summary>
  public class WaardeAfbeeldingenViewModel : WaardeExterneReferentiesViewModel
  {
    public static WaardeAfbeeldingenViewModel Maak()
    {
      return new WaardeAfbeeldingenViewModel();
    }

    protected override string GeefItemNaam()
    {
      return "afbeelding";
    }

    protected override ExterneReferentieViewModel MaakItem(DhExterneReferentie externPad)
    {
      // This list is passed in as the parent, and the item resolves the referenced file's path
      // when it is built.
      return new AfbeeldingViewModel(this, externPad);
    }

    protected override VullenConfiguratie.PadTypen GeefPadType()
    {
      // Picture lists use the picture path type rather than a general one.
      return VullenConfiguratie.PadTypen.PadAfbeeldingen;
    }
  }
}
