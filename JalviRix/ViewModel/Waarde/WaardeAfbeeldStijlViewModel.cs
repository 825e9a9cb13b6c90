/*
 * Value view model for an afbeeldstijl value that shows only the file name of the referenced
 * document. UpdateUI reloads that name from the provider and notifies bindings, and DubbelKlik
 * returns false.
 */
using JalviRix.ObjectenLaag;
using JalviRix.ViewModel.Gedeeld;
using DhDocument;
using DhObject;
using GalaSoft.MvvmLight.Command;
using System.Windows;
using GalaSoft.MvvmLight.Messaging;
using JalviRix.ViewModel.Events;
using Xaml = System.Windows.Markup.XamlWriter;

namespace JalviRix.ViewModel.Waarde
{
  internal class WaardeAfbeeldStijlViewModel : WaardeViewModel
  {
    public static WaardeAfbeeldStijlViewModel Maak()
    {
      return new WaardeAfbeeldStijlViewModel();
    }


    public override string ToString()
    {
      return "<<AfbeeldStijl>>";
    }

    /// <summary>
    /// Starts from an empty string, so without a provider, or with a value that is not a
    /// DhExterneReferentie, the location shows empty.
    /// </summary>
    private void ZetBestandsNaam()
    {

      AfbeeldstijlLokatie = "";
      if (Provider != null)
      {
        DhExterneReferentie extref = Provider.GeefWaarde() as DhExterneReferentie;
        if (extref != null)
        {
          AfbeeldstijlLokatie = extref.Document.BestandsNaam;
        }
      }
      this.RaisePropertyChanged("AfbeeldstijlLokatie");
    }

    public string AfbeeldstijlLokatie
    {
      get;
      private set;
    }

    public override void UpdateUI()
    {
      ZetBestandsNaam();
      this.RaisePropertyChanged("AfbeeldstijlLokatie");
    }

    public override bool DubbelKlik(bool voorBereik)
    {
      return false;
    }

  }
}
