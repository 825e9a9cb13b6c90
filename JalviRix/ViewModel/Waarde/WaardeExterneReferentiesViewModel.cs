/*
 * Base for values that hold a list of external references. It keeps an observable collection of
 * ExterneReferentieViewModel items in step with the DhExterneReferentieLijst from the Provider.
 * The collection is created and filled on the first read of Referenties, and UpdateUI refreshes it
 * the same way. Adding or removing an item writes the whole reference list to every Provider item
 * through ExterneReferentieDiensten.ReferentieKoppelLijst; removing the last item deletes the
 * value instead. Subclasses supply the path type and may override MaakItem to create their own
 * item view models.
 */
using System;
using DhObject;
using System.Collections.Generic;
using JalviRix.ViewModel.Gedeeld;
using System.Linq;
using JalviRix.ObjectenLaag;
using GalaSoft.MvvmLight.Command;
using JalviRix.BouwModel;
using JalviRix.Support;
using JalviRix.ViewModel.Dialogen;

namespace JalviRix.ViewModel.Waarde
{
  public abstract class WaardeExterneReferentiesViewModel : WaardeViewModel
  {
    protected string m_Extensie = "";
    protected string m_Directory = "";
    ObservableCollectionEx<ExterneReferentieViewModel> m_Referenties;

    protected abstract VullenConfiguratie.PadTypen GeefPadType();

    protected virtual string GeefItemNaam()
    {
      return "item";
    }

    public ObservableCollectionEx<ExterneReferentieViewModel> Referenties
    {
      get
      {
        // WaardeOpgevraagd is called on every read.
        WaardeOpgevraagd();
        if (m_Referenties == null)
        {
          // The field is assigned before OnRefresh runs, because OnRefresh reads Referenties again
          // and would otherwise re-enter this branch.
          m_Referenties = new ObservableCollectionEx<ExterneReferentieViewModel>();
          OnRefresh();
        }
        return m_Referenties;
      }
    }

    protected virtual ExterneReferentieViewModel MaakItem(DhExterneReferentie externPad)
    {
      return new ExterneReferentieViewModel(this, externPad);
    }

    public override List<MenuItem> MijnMenuOpties()
    {
      // Returns null, not an empty list, when the Provider cannot be changed from the model.
      if (Provider.IsWijzigbaarVanuitModel())
      {
        return new List<MenuItem> { new MenuItem("Overzicht gekoppelde bestanden en omschrijvingen") { Command = BestandenDialoog } };
      }
      return null;
    }

    private void ToonBestandenDialoog()
    {
      Events.ToonBestandenDialoogEvent mEvent = new Events.ToonBestandenDialoogEvent();

      ToonBestandenDialoogViewModel resultVm = ToonBestandenDialoogViewModel.Maak(Provider);
      mEvent.ViewModel = resultVm;

      Context.Messenger.Send(mEvent);
    }

    public RelayCommand BestandenDialoog
    {
      get { return new RelayCommand(() => ToonBestandenDialoog()); }
    }

    /// <summary>
    /// The new view model is added first so that the list passed on already contains it. The Select
    /// is evaluated lazily, only when ReferentieKoppelLijst reads it, and then reflects the
    /// collection at that moment. Afterwards DirtyEvent is sent.
    /// </summary>
    protected void VoegReferentieToeIntern(DhExterneReferentie nieuweReferentie)
    {
      // fill new view model and add to collection
      Referenties.Add(MaakItem(nieuweReferentie));

      // setup list
      IEnumerable<DhExterneReferentie> referenties = Referenties.Select(vm => vm.ExterneReferentie);

      // givevalue to items AND submit
      Provider.VoorIederItem(null, null, (item) =>
        {
          ExterneReferentieDiensten.ReferentieKoppelLijst(item, referenties);
        }
        ,
            null
          );



      Events.DirtyEvent.Stuur();
    }


    public override void UpdateUI()
    {
      OnRefresh();
    }

    public void OnRefresh()
    {
      // Does nothing unless the Provider is actueel; a value that is not a
      // DhExterneReferentieLijst becomes null through as and empties the collection.
      if (Provider.IsActueel)
      {
        DhExterneReferentieLijst lijst = Provider.GeefWaarde() as DhExterneReferentieLijst;
        SynchronizeerCollectie(lijst);
      }
    }

    /// <summary>
    /// Items already shown are kept, new ones are appended in database order and vanished ones are
    /// removed, matched with Contains. The removals are worked out before anything is added.
    /// Example: shown [A, B] and database [B, C] append C and remove A, giving [B, C].
    /// </summary>
    private void SynchronizeerCollectie(DhExterneReferentieLijst lijst)
    {
      // extract database list
      IEnumerable<DhExterneReferentie> databaseLijst;
      if (lijst == null)
        databaseLijst = new List<DhExterneReferentie>();
      else
        databaseLijst = lijst.OfType<DhExterneReferentie>();

      // store list before change
      List<DhExterneReferentie> oudeLijst = Referenties.Select(vm => vm.ExterneReferentie).ToList();
      List<ExterneReferentieViewModel> teVerwijderen = Referenties.Where(vm => !databaseLijst.Contains(vm.ExterneReferentie)).ToList();
      // make and add, except for existing items
      foreach (DhExterneReferentie ref1 in databaseLijst)
      {
        if (!oudeLijst.Contains(ref1))
        {
          Referenties.Add(MaakItem(ref1));
        }
      }
      // remove all removed items
      foreach (ExterneReferentieViewModel item in teVerwijderen)
      {
        Referenties.Remove(item);
      }
    }

    internal void Verwijder(ExterneReferentieViewModel externeReferentieViewModel)
    {
      // With no items left, the value is removed from the Provider instead of writing an empty
      // list.
      Referenties.Remove(externeReferentieViewModel);

      // setup list
      if (Referenties.Count == 0)
      {
        Provider.VerwijderWaarde();
      }
      else
      {
        IEnumerable<DhExterneReferentie> referenties = Referenties.Select(vm => vm.ExterneReferentie);

        // givevalue to items AND submit
        Provider.VoorIederItem(null, null, (item) =>
          {
            ExterneReferentieDiensten.ReferentieKoppelLijst(item, referenties);
          }
        ,
            null
          );
      }
    }

    public override bool DubbelKlik(bool voorBereik)
    {
      // Always opens the files dialog and reports the double-click as handled.
      ToonBestandenDialoog();
      return true;
    }
  }
}
