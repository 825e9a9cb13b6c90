/*
 * Reads the provider's value on each UpdateUI and shows the file name of the document it
 * references through CadLokatie, raising a change notification so bindings refresh. The menu is an
 * empty list when the model allows editing and null otherwise, and double click reports that it
 * did nothing.
 */
using JalviRix.ObjectenLaag;
using JalviRix.ViewModel.Gedeeld;
using DhDocument;
using System.Collections.Generic;
using DhObject;
using GalaSoft.MvvmLight.Command;
using Xaml = System.Windows.Markup.XamlWriter;

namespace JalviRix.ViewModel.Waarde
{
  /// <summary>
  /// Shows the file name of a linked CAD geometry. When editable the menu is an empty list rather
  /// than null.
  /// </summary>
  class WaardeGeometrieViewModel : WaardeViewModel
  {
    public static WaardeGeometrieViewModel Maak()
    {
      return new WaardeGeometrieViewModel();
    }

    public override void ZetProvider(Items.WaardeProvider.WaardeProvider provider)
    {
      base.ZetProvider(provider);

    }


    public override List<MenuItem> MijnMenuOpties()
    {
      if (Provider.IsWijzigbaarVanuitModel())
      {
      return new List<MenuItem> ();
      }
      return null;
    }

    private void ZetBestandsNaam()
    {

      // Reset first, so a missing provider or a value that is not an external reference shows
      // empty text instead of the previous file name.
      CadLokatie = "";
      if (Provider != null)
      {
        DhExterneReferentie extref = Provider.GeefWaarde() as DhExterneReferentie;
        if (extref != null)
        {
          CadLokatie = extref.Document.BestandsNaam;
        }
      }
      this.RaisePropertyChanged("CadLokatie");
    }

    public string CadLokatie
    {
      get;
      private set;
    }

    public override void UpdateUI()
    {
      ZetBestandsNaam();
      this.RaisePropertyChanged("CadLokatie");
    }

    public override bool DubbelKlik(bool voorBereik)
    {
      return false;
    }
  }
}
