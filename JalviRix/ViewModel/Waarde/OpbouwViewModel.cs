/*
 * Represents one BouwObject linked in an opbouw value, as an entry in the list held by its
 * WaardeOpbouwViewModel owner. It builds a context menu whose options depend on the read-only
 * state, the filter kind and the default state. Its commands either delegate to the owner
 * (defaults and filter dialogs), rebuild the owner's full link list and apply it to the provider's
 * items (removal, choosing a default), or open the object through VulMediator.
 */
using System;
using System.Collections.Generic;
using LorsaLin;
using GalaSoft.MvvmLight.Command;
using JalviRix.ObjectenLaag;
using JalviRix.BouwModel;
using DhObject;
using System.Linq;
using JalviRix.ViewModel.Gedeeld;
using JalviRix.ViewModel.Events;
using JalviRix.ViewModel.Dialogen;

namespace JalviRix.ViewModel.Waarde
{
  public class OpbouwViewModel : VullenViewModelBase
  {
    private WaardeOpbouwViewModel m_WaardeOpbouwViewModel;
    private bool m_IsDefault;
    /// <summary>
    /// When set, MijnMenuOpties offers no menu at all.
    /// </summary>
    private bool m_IsReadOnly;

    public BouwObject BouwObject
    {
      get;
      private set;
    }



    public OpbouwViewModel(WaardeOpbouwViewModel waardeOpbouwViewModel, BouwObject bouwobject, bool isDefault, bool readOnly)
    {
      this.OuderMenu = waardeOpbouwViewModel;
      this.BouwObject = bouwobject;
      m_WaardeOpbouwViewModel = waardeOpbouwViewModel;
      m_IsDefault = isDefault;
      m_IsReadOnly = readOnly;
    }

    /// <summary>
    /// Returns null when read-only or when IsWijzigbaarVanuitModel on the provider is false.
    /// Otherwise open and remove are always offered, and filter editing is added per filter kind.
    /// At most one default option follows: a default entry can drop its default; a non-default
    /// non-filter gets "Zet als default" when IsEbo holds and "Kies een default" otherwise; a
    /// non-default filter gets neither.
    /// </summary>
    public override List<MenuItem> MijnMenuOpties()
    {
      if (!m_IsReadOnly && m_WaardeOpbouwViewModel.Provider.IsWijzigbaarVanuitModel())
      {
        List<MenuItem> menu = new List<MenuItem>();
        menu.Add(new MenuItem("Open opbouw in hoofdvenster") { Command = OpenCommand });
        menu.Add(new MenuItem("Verwijder opbouw") { Command = VerwijderCommand });
        if (this.BouwObject.DhBouwObject.IsFilter)
        {
          menu.Add(new MenuItem("Wijzig opbouwfilter") { Command = WijzigFilterCommand });
        }
        if (BouwObject.DhBouwObject is DhKnijpFilter)
        {
          menu.Add(new MenuItem("Wijzig knijpfilter") { Command = WijzigKnijpFilterCommand });
        }
        if (m_IsDefault)
        {
          menu.Add(new MenuItem("Verwijder als default") { Command = VerwijderAlsDefaultCommand });
        }
        else if (!BouwObject.DhBouwObject.IsFilter)
        {
          // alleen indien nog niet default, er niet van type is en geen filter is
          if (IsEbo(BouwObject))
          {
            menu.Add(new MenuItem("Zet als default") { Command = ZetAlsDefaultCommand });
          }
          else
          {
            menu.Add(new MenuItem("Kies een default") { Command = KiesDefaultCommand });
          }
        }
        return menu;
      }
      return null;
    }

    /// <summary>
    /// True only for a non-filter whose evaluated sub-objects all have distinct KlasseId values.
    /// For classes A, B, A the third one is already in the list, so the result is false; no
    /// sub-objects at all gives true.
    /// </summary>
    private bool IsEbo(BouwObject bouwObject)
    {
      if (bouwObject.DhBouwObject.IsFilter)
      {
        return false;
      }

      List<Guid> gevondenKlassen = new List<Guid>();
      foreach (DhDbObject obj in bouwObject.DhBouwObject.GeefGeevalueerdeDeelObjecten())
      {
        if (gevondenKlassen.Contains(obj.KlasseId))
          return false;
        gevondenKlassen.Add(obj.KlasseId);
      }
      return true;
    }

    /// <summary>
    /// Each read returns a new command. Removal works by relinking: the list built below holds
    /// every entry except this one and is applied to each provider item through
    /// OpbouwKoppelenLijst.
    /// </summary>
    public RelayCommand VerwijderCommand
    {

      get
      {
        return new RelayCommand(
          () =>
          {
            Context.SubmitObjectDocument(() =>
            {
              DhItemOpbouw opbouwItem = m_WaardeOpbouwViewModel.Provider.GeefItem().DhItem as DhItemOpbouw;
              // WasDefault records each remaining entry's default state as it stands before the
              // list is applied.
              List<OpbouwDiensten.OpbouwKoppeling> bouwobjecten = m_WaardeOpbouwViewModel.OpbouwItems.Where(obvm => obvm != this).Select(
                obvm => new OpbouwDiensten.OpbouwKoppeling()
                {
                  BouwObject = obvm.BouwObject,
                  WasDefault = (opbouwItem != null) && opbouwItem.IsDefault(obvm.BouwObject.ObjectId)
                }).ToList();

              m_WaardeOpbouwViewModel.Provider.VoorIederItem(null, null, (item) =>
                {
                  OpbouwDiensten.OpbouwKoppelenLijst(item, bouwobjecten);
                });

              // reresh UI
              m_WaardeOpbouwViewModel.UpdateUI();
            });
          }
        );
      }
    }

    public RelayCommand VerwijderAlsDefaultCommand
    {
      get
      {
        return new RelayCommand(
          () =>
          {
            // The owner changes the default state; IsDefault is then raised here for this entry's
            // bindings.
            m_WaardeOpbouwViewModel.VerwijderAlsDefault(this);
            this.RaisePropertyChanged("IsDefault");
          }
        );
      }
    }

    public RelayCommand ZetAlsDefaultCommand
    {
      get
      {
        return new RelayCommand(
          () =>
          {
            m_WaardeOpbouwViewModel.ZetAlsDefault(this);
          }
        );
      }
    }

    public RelayCommand KiesDefaultCommand
    {
      get
      {
        return new RelayCommand(
          () =>
          {
            // Opens the choice dialog; only a confirmed dialog with a non-null GekozenEBO changes
            // anything.
            KiesDefaultOpbouwEboViewModel viewModel = KiesDefaultOpbouwEboViewModel.Maak(BouwObject);
            Events.ToonDialoogEvent.Stuur("KiesDefaultOpbouwEbo", "Kies default EBO", viewModel, false, (b) =>
            {
              if (b && viewModel.GekozenEBO != null)
              {
                DhItemOpbouw opbouwItem = m_WaardeOpbouwViewModel.Provider.GeefItem().DhItem as DhItemOpbouw;
                // Unlike removal, this list keeps every current entry, including this one, and one
                // new entry is appended below.
                List<OpbouwDiensten.OpbouwKoppeling> bouwobjecten = m_WaardeOpbouwViewModel.OpbouwItems.Select(
                obvm => new OpbouwDiensten.OpbouwKoppeling()
                {
                  BouwObject = obvm.BouwObject,
                  WasDefault = (opbouwItem != null) && opbouwItem.IsDefault(obvm.BouwObject.ObjectId)
                }).ToList();

                BouwObject teKnijpen = BouwObject;
                // For a knijpfilter the new entry targets the object it wraps, not the filter
                // itself.
                if (teKnijpen.IsKnijpFilter)
                {
                  teKnijpen = teKnijpen.KnijpfilterObject;
                }
                // The appended entry carries the sub-objects chosen in the dialog and is flagged
                // as the new knijpfilter default.
                bouwobjecten.Add(new OpbouwDiensten.OpbouwKoppeling()
                  {
                    DeelObjecten = viewModel.GeefGekozenDeelObjecten(),
                    IsNieuweKnijpfilterDefault = true,
                    TeKnijpen = teKnijpen
                  });

                m_WaardeOpbouwViewModel.Provider.VoorIederItem(null, null, (item) =>
                {
                  OpbouwDiensten.OpbouwKoppelenLijst(item, bouwobjecten);
                }
                  );
              }
            });
          }
        );
      }
    }

    /// <summary>
    /// Both filter commands open the owner's opbouw dialog for this entry and differ only in the
    /// Modus passed.
    /// </summary>
    public RelayCommand WijzigFilterCommand
    {
      get
      {
        return new RelayCommand(
          () =>
          {
            m_WaardeOpbouwViewModel.WijzigOpbouwDialoog(OpbouwDialoogViewModel.Modus.Filter, this);
          }
        );
      }
    }
    

    public RelayCommand WijzigKnijpFilterCommand
    {
      get
      {
        return new RelayCommand(
          () =>
          {
            m_WaardeOpbouwViewModel.WijzigOpbouwDialoog(OpbouwDialoogViewModel.Modus.KnijpFilter, this);
          }
        );
      }
    }

    public string Naam
    {
      get
      {
        return BouwObject.Naam;
      }
    }

    public bool IsDefault
    {
      get { return m_IsDefault; }
    }

    /// <summary>
    /// Apart from the constructor, this is the only place the flag changes.
    /// </summary>
    public void ZetAlsDefault(bool isDefault)
    {
      m_IsDefault = isDefault;
      this.RaisePropertyChanged("IsDefault");
    }

    public override void Cleanup()
    {
      base.Cleanup();
    }

    public RelayCommand OpenCommand
    {
      get
      {
        return new RelayCommand(
          () =>
          {
            // A knijpfilter is opened as the object it wraps, searching by that object's
            // BouwObjectType; other entries search by their own type.
            if (this.BouwObject.IsKnijpFilter)
            {
              VulMediator.Instantie.ZoekBouwObjecten(this.BouwObject.KnijpfilterObject.BouwObjectType, this.BouwObject.KnijpfilterObject);
            }
            else
            {
              VulMediator.Instantie.ZoekBouwObjecten(BouwObject.BouwObjectType, this.BouwObject);
            }
          }
        );
      }
    }
  }
}
