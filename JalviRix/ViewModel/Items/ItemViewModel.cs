using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Input;
using LorsaLin;
using DhBasisUI;
using JalviRix.BouwModel;
using JalviRix.ObjectenLaag;
using JalviRix.ViewModel.Bereik;
using JalviRix.ViewModel.Events;
using JalviRix.ViewModel.Gedeeld;
using JalviRix.ViewModel.Items.WaardeProvider;
using JalviRix.ViewModel.Methode;
using JalviRix.ViewModel.Waarde;
using DhObject;
using GalaSoft.MvvmLight.Command;
using MenuItem = JalviRix.ViewModel.Gedeeld.MenuItem;
using MouseEventArgs = System.Windows.Input.MouseEventArgs;

namespace JalviRix.ViewModel.Items
{
  /// <summary>
  /// Abstract base for the view model of one item value. Subclasses assign ObjectContext,
  /// DeelObject, WaardeProvider and WaardeViewModel, and implement BepaalItem. They can also
  /// override DubbelKlik, EigenschapGewijzigd, GeefBereikItem and the wijzigbaar flags. This class
  /// builds the part-value menu, the range and method dialogs, the clipboard commands, and the
  /// diagnostic texts on top of those members.
  /// </summary>
  public abstract class ItemViewModel : VullenViewModelBase
  {
    /// <summary>
    /// Passed as the wpfWindow flag when WijzigBereik opens its dialog; it stays false unless a
    /// subclass sets it.
    /// </summary>
    protected bool m_GebruikWpfWindowVoorDialoog;

    #region Constructors and Destructors

    protected ItemViewModel()
    {
    }

    #endregion

    #region Public Properties

    public AlgemeenObject ObjectContext { get; protected set; }

    public DeelObject DeelObject { get; protected set; }

    /// <summary>
    /// Almost every member reads this provider, so a subclass must assign it before menus,
    /// tooltips, commands or range updates are used.
    /// </summary>
    public JalviRix.ViewModel.Items.WaardeProvider.WaardeProvider WaardeProvider { get; protected set; }

    public WaardeViewModel WaardeViewModel { get; protected set; }

    protected DeelObjectType DeelObjectType { get; private set; }

    /// <summary>
    /// Starts at ItemWaarde, so the menu tag and BepaalDeelWaardeItem assume the plain value until
    /// a subclass or the menu changes it.
    /// </summary>
    private JalviRix.BouwModel.Item.DeelWaarde _HuidigeDeelWaarde = JalviRix.BouwModel.Item.DeelWaarde.ItemWaarde;
    public JalviRix.BouwModel.Item.DeelWaarde HuidigeDeelWaarde
    {
      get { return _HuidigeDeelWaarde; }
      protected set
      {
        // The notification fires only on a real change, so assigning the same part again causes no
        // UI refresh.
        if (_HuidigeDeelWaarde != value)
        {
          _HuidigeDeelWaarde = value;
          RaisePropertyChanged("HuidigeDeelWaarde");
        }
      }
    }

    /// <summary>
    /// Picks the part (value, forfait or default) that should be active, checked in priority order.
    /// An own method or value wins first, then a forfait value, then a default value, then the
    /// presence of a range; otherwise the plain value.
    /// </summary>
    [SuppressMessage("ReSharper", "ReturnValueOfPureMethodIsNotUsed")]
    protected JalviRix.BouwModel.Item.DeelWaarde BepaalDeelWaarde()
    {
      Item item = BepaalItem(i => i.DeelFilter(JalviRix.BouwModel.Item.DeelWaarde.ItemWaarde));
      ItemVerzameling verzameling = item as ItemVerzameling;
      // For a collection, a single member with its own method or a plain value is enough to choose
      // ItemWaarde.
      if (verzameling != null)
      {
        if (verzameling.ItemVerzamelingItems.Any(i => (i.HeeftEigenMethode && i.DhItem.Methode != null) ||
                                                      i.GeefDeelWaarde(JalviRix.BouwModel.Item.DeelWaarde.ItemWaarde) != null))
          return JalviRix.BouwModel.Item.DeelWaarde.ItemWaarde;
      }

      if ((item.HeeftEigenMethode && item.DhItem.Methode != null) ||
           item.GeefDeelWaarde(JalviRix.BouwModel.Item.DeelWaarde.ItemWaarde) != null)
        return JalviRix.BouwModel.Item.DeelWaarde.ItemWaarde;

      // One search accepts both forfait and default holders, and forfait is tested first. An item
      // holding both values therefore yields ItemForfaitaire.
      Item forfaitItem = BepaalItem(i => i.DeelFilter(JalviRix.BouwModel.Item.DeelWaarde.ItemForfaitaire) ||
                                        i.DeelFilter(JalviRix.BouwModel.Item.DeelWaarde.ItemDefault));

      if (forfaitItem != null)
      {
        if (forfaitItem.DeelFilter(JalviRix.BouwModel.Item.DeelWaarde.ItemForfaitaire) &&
             forfaitItem.GeefDeelWaarde(JalviRix.BouwModel.Item.DeelWaarde.ItemForfaitaire) != null)
          return JalviRix.BouwModel.Item.DeelWaarde.ItemForfaitaire;
        else if (forfaitItem.DeelFilter(JalviRix.BouwModel.Item.DeelWaarde.ItemDefault) &&
                 forfaitItem.GeefDeelWaarde(JalviRix.BouwModel.Item.DeelWaarde.ItemDefault) != null)
          return JalviRix.BouwModel.Item.DeelWaarde.ItemDefault;
      }

      // When no forfait or default value exists, an item with a structural or current range still
      // selects ItemDefault, so the user lands on the part a range applies to.
      Item bereikItem = BepaalItem(i => i.DhItem != null && (i.DhItem.BouwkundigBereik != null || i.DhItem.CourantBereik != null));

      if (bereikItem != null && bereikItem.DhItem != null)
      {
        if (bereikItem.DhItem.BouwkundigBereik != null || bereikItem.DhItem.CourantBereik != null)
          return JalviRix.BouwModel.Item.DeelWaarde.ItemDefault;
      }

      // Fallback when nothing else matched, including when no forfait or range item is found.
      return JalviRix.BouwModel.Item.DeelWaarde.ItemWaarde;
    }

    /// <summary>
    /// Reads HuidigeDeelWaarde, so it must run after that property is updated, as
    /// DeelWaarde_SelectieGewijzigd does.
    /// </summary>
    protected Item BepaalDeelWaardeItem()
    {
      return BepaalItem(i => i.DeelFilter(HuidigeDeelWaarde));
    }

    protected Item BepaalBereikItem()
    {
      return BepaalItem(i => i.HeeftEigenBereik);
    }

    protected Item BepaalEigenItem()
    {
      // Item containers are accepted as well, so a container is returned when no item holds its
      // own value for the current part.
      Item bepaaldItem = BepaalItem(i => i.HeeftEigenDeelWaarde(HuidigeDeelWaarde) || i.IsItemContainer);

      if (bepaaldItem == null)
      {
        Console.WriteLine("hit");
      }

      return bepaaldItem;
    }

    // probeer een item te geven dat eigen is dan wel een minimale duidelijkheid biedt voor het document
    public abstract Item BepaalItem(Func<Item, bool> Filter);

    #endregion

    #region Event & Command processing

    /// <summary>
    /// Used only when the mouse event is not a MouseButtonEventArgs and so carries no ClickCount.
    /// The value and range commands keep separate timestamps, so clicks on one never pair with
    /// clicks on the other.
    /// </summary>
    private int m_PreviousClickTimeStamp = int.MinValue;
    private int m_PreviousClickTimeStampBereik = int.MinValue;
    /// <summary>
    /// Kept as a field so the selection handler can reset the menu tag when storing the value in
    /// the new part fails.
    /// </summary>
    protected MenuGroep m_DeelWaardeMenuGroep;
    /// <summary>
    /// Built lazily on the first MijnMenuOpties call and then reused.
    /// </summary>
    private List<MenuItem> m_Menu;

    /// <summary>
    /// The conditions are evaluated only on the first call, because m_Menu is non-null afterwards.
    /// Only editable relation-type values get the three part options; every other case keeps an
    /// empty list.
    /// </summary>
    private void MaakMenu()
    {
      if (m_Menu == null)
      {
        m_Menu = new List<MenuItem>();

        if (WaardeProvider.IsWijzigbaarVanuitModel() && IsWijzigbaarVoorGrid)
        {
          switch (WaardeProvider.GeefWaardeType())
          {
            case LorsaLin.eItemWaardeType.DhRelatie:
              {

                m_DeelWaardeMenuGroep = new MenuGroep("Waarde");
                m_DeelWaardeMenuGroep.VoegOptieToe("Waarde invoeren", JalviRix.BouwModel.Item.DeelWaarde.ItemWaarde);
                m_DeelWaardeMenuGroep.VoegOptieToe("Forfaitaire invoeren", JalviRix.BouwModel.Item.DeelWaarde.ItemForfaitaire);
                m_DeelWaardeMenuGroep.VoegOptieToe("Default invoeren", JalviRix.BouwModel.Item.DeelWaarde.ItemDefault);
                // Marks the currently active part as the selected option.
                m_DeelWaardeMenuGroep.ZetTag(HuidigeDeelWaarde);
                m_DeelWaardeMenuGroep.SelectieGewijzigd += DeelWaarde_SelectieGewijzigd;

                m_Menu = m_DeelWaardeMenuGroep.GeefMenuItems();
                break;
              }
          }
        }
      }
    }

    /// <summary>
    /// Switches the active part when a menu option is chosen. The current value is carried over
    /// into the new part. If the provider refuses it, the provider, the property and the menu tag
    /// all return to the old part. Then the provider is rebound to the matching item, and the UI is
    /// refreshed through the UI context.
    /// </summary>
    private void DeelWaarde_SelectieGewijzigd(object tag)
    {
      WaardeItemProvider provider = WaardeProvider as JalviRix.ViewModel.Items.WaardeProvider.WaardeItemProvider;

      JalviRix.BouwModel.Item.DeelWaarde oudeDeelWaarde = HuidigeDeelWaarde;

      // Set before the submitted action runs, so BepaalDeelWaardeItem inside it sees the new part.
      HuidigeDeelWaarde = (JalviRix.BouwModel.Item.DeelWaarde)tag;

      Context.SubmitObjectDocumentOrNow(() =>
      {
        // Read before ZetDeelWaarde, so this is still the value of the old part that is copied
        // into the new one.
        object waarde = provider.GeefWaarde();
        provider.ZetDeelWaarde(HuidigeDeelWaarde);
        if (waarde != null)
        {
          if (!provider.ZetWaarde(waarde))
          {
            provider.ZetDeelWaarde(oudeDeelWaarde);
            HuidigeDeelWaarde = oudeDeelWaarde;
            m_DeelWaardeMenuGroep.ZetTag(HuidigeDeelWaarde);
          }
        }

        // After a rollback HuidigeDeelWaarde is the old part again, so the provider is rebound to
        // the old item.
        var item = BepaalDeelWaardeItem();
        provider.ZetNieuwItem(item, false);

        // Property notifications and the UI update are handed to the UI context instead of running
        // in the document context.
        Context.SubmitUI(() =>
        {
          WaardeAangepast();
          WaardeViewModel.UpdateUI();
          RaisePropertyChanged("AttributenString");
          RaisePropertyChanged("WaardeString");
        });
      });
    }

    /// <summary>
    /// Returns the same list instance on every call once it is built.
    /// </summary>
    public override List<MenuItem> MijnMenuOpties()
    {
      MaakMenu();
      return m_Menu;
    }

    #endregion

    #region Waarde

    public LorsaLin.eItemWaardeStatus WaardeStatus
    {
      get
      {
        return WaardeProvider.GeefWaardeStatus();
      }
    }

    /// <summary>
    /// Diagnostic summary of the item's flags. A collection shows only "Samengesteld" plus the
    /// value type. Every entry ends with ", ", so an item with method M and an own value gives
    /// "Methode (M), EigenWaarde, WijzigStatus=…, WaardeStatus=…, WaardeType=…, ".
    /// </summary>
    public string AttributenString
    {
      get
      {
        StringBuilder sb = new StringBuilder();
        Item item = WaardeProvider.GeefItem();
        if (item is ItemVerzameling)
        {
          sb.Append("Samengesteld");
        }
        else
        {
          // In this branch the item is not a collection, and DhItem is dereferenced directly.
          if (item.DhItem.Methode != null)
          {
            sb.Append("Methode (" + item.DhItem.Methode.ToString() + "), ");
          }

          if (item.DhItem.HeeftBouwkundigBereik)
          {
            sb.Append("Bouwkundig bereik, ");
          }

          if (item.DhItem.HeeftEigenBereik)
          {
            sb.Append("Eigen bereik, ");
          }

          if (item.DhItem.HeeftEigenForfaitaireWaarde)
          {
            sb.Append("EigenForfaitaireWaarde, ");
          }

          if (item.DhItem.HeeftEigenDefaultWaarde)
          {
            sb.Append("EigenDefaultWaarde, ");
          }

          if (item.DhItem.HeeftEigenMethode)
          {
            sb.Append("EigenMethode, ");
          }

          if (item.DhItem.HeeftEigenWaarde)
          {
            sb.Append("EigenWaarde, ");
          }

          if (item.DhItem.IsZelfstandig)
          {
            sb.Append("ZELFSTANDIG, ");
          }

          sb.Append("WijzigStatus=" + item.DhItem.WijzigStatus.ToString() + ", ");
          sb.Append("WaardeStatus=" + item.DhItem.WaardeStatus.ToString() + ", ");
        }

        sb.Append("WaardeType=" + item.GeefWaardeType().ToString() + ", ");

        return sb.ToString();
      }
    }

    /// <summary>
    /// Tells where a value comes from. A collection merges its members' origins recursively. For
    /// example, members from a part object and a characteristic give isDeel and isKenm, hence
    /// WaardeDeelObjectenEnKenmerken. A group characteristic plus a characteristic give
    /// WaardeKenmerkEnGroepsKenmerk.
    /// </summary>
    protected ItemOorsprong GeefWaardeOorsprong(Item item)
    {
      ItemVerzameling ivz = item as ItemVerzameling;
      if (ivz != null)
      {
        List<ItemOorsprong> oorspr = ivz.ItemVerzamelingItems.Select(i => GeefWaardeOorsprong(i)).Distinct().ToList();

        // When all members share one origin, Distinct leaves a single entry, and that origin is
        // returned unchanged.
        if (oorspr.Count == 1)
        {
          return oorspr[0];
        }
        else
        {
          bool isDeel = oorspr.Contains(ItemOorsprong.WaardeDeelObject);
          bool isGrp = oorspr.Contains(ItemOorsprong.WaardeGroepsKenmerk);
          bool isKenm = oorspr.Contains(ItemOorsprong.WaardeKenmerk);
          if (isDeel && !isGrp && !isKenm)
          {
            return ItemOorsprong.WaardeDeelObject;
          }
          else if (isDeel)
          {
            return ItemOorsprong.WaardeDeelObjectenEnKenmerken;
          }
          else if (isGrp && !isKenm)
          {
            return ItemOorsprong.WaardeGroepsKenmerk;
          }
          else if (isGrp)
          {
            return ItemOorsprong.WaardeKenmerkEnGroepsKenmerk;
          }
          else
          {
            return ItemOorsprong.WaardeKenmerk;
          }
        }
      }

      // GroepsKenmerk is tested before Kenmerk, so an owner that matches both types counts as a
      // group characteristic.
      if (item.Eigenaar is GroepsKenmerk)
      {
        return ItemOorsprong.WaardeGroepsKenmerk;
      }
      if (item.Eigenaar is Kenmerk)
      {
        return ItemOorsprong.WaardeKenmerk;
      }
      if (item.Eigenaar is DeelObject)
      {
        // An item that is its owner's own property is the container itself, not a value inside it.
        if (item.Eigenschap == item)
        {
          return ItemOorsprong.WaardeContainer;
        }
        return ItemOorsprong.WaardeDeelObject;
      }
      // Any other owner, including none, is reported as coming from the building object.
      return ItemOorsprong.WaardeBouwObject;
    }

    #endregion

    #region Methode

    /// <summary>
    /// Looks only at the provider's current item, not at inherited or container items.
    /// </summary>
    public bool HeeftMethode
    {
      get
      {
        Item item = WaardeProvider.GeefItem();
        return item.DhItem != null && item.DhItem.Methode != null;
      }
    }

    /// <summary>
    /// Searches for the nearest item that has its own method, or else a container, and reports
    /// where that item comes from.
    /// </summary>
    public ItemOorsprong MethodeOorsprong
    {
      get
      {
        Item item = BepaalItem(i => (i.HeeftEigenMethode && i.HeeftMethode) || i.IsItemContainer);

        return GeefWaardeOorsprong(item);
      }
    }

    #endregion

    #region Bereik

    /// <summary>
    /// These three flags are all false until the range view model has been created.
    /// </summary>
    public bool HeeftEigenBereik
    {
      get
      {
        return m_Bereiken != null && m_Bereiken.HeeftEigenBereik;
      }
    }
    public bool HeeftBereik
    {
      get
      {
        return m_Bereiken != null && m_Bereiken.HeeftBereik;
      }
    }

    public bool HeeftWijzigbaarBereik
    {
      get
      {
        return m_Bereiken != null && m_Bereiken.HeeftWijzigbaarBereik;
      }
    }

    /// <summary>
    /// Created lazily by MaakBereik, from BepaalBereik or UpdateBereik.
    /// </summary>
    private ItemBereikenViewModel m_Bereiken;

    public ItemBereikenViewModel Bereiken
    {
      get { return m_Bereiken; }
    }

    /// <summary>
    /// The default ignores the category and always returns the provider's item. It is passed as a
    /// delegate to the range view models.
    /// </summary>
    public virtual Item GeefBereikItem(LorsaLin.eBereikKategorie categorie)
    {
      return WaardeProvider.GeefItem();
    }

    protected void MaakBereik()
    {
      // The range view model's callback opens the range dialog in edit mode.
      m_Bereiken = ItemBereikenViewModel.Maak(() => WijzigBereik(false));
    }

    /// <summary>
    /// Hiding only sets the flag. Showing also recomputes the value with bepaalbronnen set and
    /// trace off, and then rebuilds the range.
    /// </summary>
    public void ZetZichtbaar(bool b)
    {
      WaardeProvider.IsZichtbaar = b;
      if (b)
      {
        EigenschapGewijzigd(JalviRix.BouwModel.Item.DeelWaarde.ItemOngeldig, true, false);
        BepaalBereik();
      }
    }

    /// <summary>
    /// Does nothing for an invisible provider. UpdateBereik, by contrast, always runs.
    /// </summary>
    protected void BepaalBereik()
    {
      if (WaardeProvider.IsZichtbaar)
      {
        if (m_Bereiken == null)
        {
          MaakBereik();
        }

        UpdateBereik();
      }
    }

    protected void UpdateBereik()
    {
      if  (m_Bereiken == null)
      {
        MaakBereik();
      }

      // Method groups are passed, so the range view model asks for items per category and computes
      // origins itself.
      m_Bereiken.UpdateBereik(GeefBereikItem, WaardeProvider.GeefSchaduwItem(), GeefWaardeOorsprong);
    }

    /// <summary>
    /// Only relation and double values can have a range.
    /// </summary>
    public bool KanBereikHebben
    {
      get
      {
        switch (WaardeProvider.GeefWaardeType())
        {
          case LorsaLin.eItemWaardeType.DhRelatie:
          case LorsaLin.eItemWaardeType.DhDouble:
            return true;
        }
        return false;
      }
    }

    /// <summary>
    /// Everything that can have a range can have a method, and so can point, geometry and
    /// alfa-geometry values.
    /// </summary>
    public bool KanMethodeHebben
    {
      get {
        
        if (KanBereikHebben)
        {
          return true;
        }

        var wt = WaardeProvider.GeefWaardeType();
        return (wt == LorsaLin.eItemWaardeType.DhPunt ||
              wt == LorsaLin.eItemWaardeType.DhGeometrie ||
              wt == LorsaLin.eItemWaardeType.DhAlfaGeometrie);
      }
    }

    /// <summary>
    /// Also called from the part-selection handler after a part switch, on the UI context.
    /// </summary>
    public virtual void WaardeAangepast()
    {
      RaisePropertyChanged("AttributenString");
      RaisePropertyChanged("WaardeString");
    }

    #endregion

    #region Commands

    #region Methode

    /// <summary>
    /// Each read creates a new command without a CanExecute check, so the command is always
    /// enabled.
    /// </summary>
    public RelayCommand BekijkBereikCommand
    {
      get { return new RelayCommand(() => WijzigBereik(true)); }
    }

    public RelayCommand WijzigBereikCommand
    {
      get { return new RelayCommand(() => WijzigBereik(false)); }
    }

    /// <summary>
    /// Same as WijzigMethodeCommand, but with eersteKenmerk set to true.
    /// </summary>
    public RelayCommand WijzigMethodeCommandViaKenmerk
    {
      get { return new RelayCommand(() => WijzigMethode(false, true)); }
    }

    public RelayCommand WijzigMethodeCommand
    {
      get { return new RelayCommand(() => WijzigMethode(false, false)); }
    }

    /// <summary>
    /// Opens the method dialog for the dynamic range, which also changes the clipboard source and
    /// the part passed to the save loop.
    /// </summary>
    public RelayCommand WijzigDynamischBereikCommand
    {
      get { return new RelayCommand(() => WijzigMethode(false, false, false, true)); }
    }

    public RelayCommand WijzigMethodeWPFCommand
    {
      get { return new RelayCommand(() => WijzigMethode(false, false, true)); }
    }

    /// <summary>
    /// Copies the method of the shadow item, not that of the item returned by GeefItem.
    /// </summary>
    public RelayCommand KopieerMethodeNaarKlembord
    {
      get
      {
        return new RelayCommand(() =>
                                {
                                  DhBasisKlembord.ClipboardWrite(WaardeProvider.GeefSchaduwItem().DhItem.Methode, eClipboardAktie.DhKopieren);
                                });
      }
    }

    /// <summary>
    /// Pastes a clipboard method into every item of the provider. Each item gets its own Copy, so
    /// the items never share one method object. Each item is marked changed and its value status is
    /// recomputed.
    /// </summary>
    public RelayCommand PlakMethodeVanafKlembord
    {
      get
      {
        return new RelayCommand(() =>
                                {
                                  bool succes = false;
                                  if (DhBasisKlembord.ClipboardCheck())
                                  {
                                    IDhBasisObject iOls = DhBasisKlembord.ClipboardRead();
                                    DhMethode KlembordMethode = iOls as DhMethode;
                                    if (KlembordMethode != null)
                                    {
                                      WaardeProvider.VoorIederItem(null, null,
                                        i =>
                                        {
                                          i.DhItem.Methode = KlembordMethode.Copy() as DhMethode;
                                          i.DhItem.WijzigStatus = eWijzigStatus.DhGewijzigd;
                                          i.DhItem.BepaalWaardeStatus();
                                        }, null, JalviRix.BouwModel.Item.DeelWaarde.ItemWaarde);
                                      succes = true;
                                    }
                                  }
                                  // Reached when the clipboard is empty or holds something other
                                  // than a method.
                                  if (!succes)
                                  {
                                    GebruikerBerichtEvent.Stuur("Geen methode gevonden om te plakken");
                                  }
                                });
      }
    }

    public RelayCommand BekijkMethodeCommand
    {
      get { return new RelayCommand(() => WijzigMethode(true, false)); }
    }

    /// <summary>
    /// Forces the value to be recomputed with tracing on, in the document context.
    /// </summary>
    public RelayCommand HerberekenenCommand
    {
      get
      {
        return new RelayCommand(() =>
                                {
                                  Context.SubmitObjectDocument(() =>
                                  {
                                    EigenschapGewijzigd(JalviRix.BouwModel.Item.DeelWaarde.ItemOngeldig, true, true);
                                  });
                                });
      }
    }

    /// <summary>
    /// Only items that own a method lose it. Items that inherit one are left unchanged.
    /// </summary>
    public RelayCommand OntkoppelMethodeCommand
    {
      get
      {
        return new RelayCommand(() =>
                                {
                                  Context.SubmitObjectDocument(() =>
                                  {
                                    WaardeProvider.VoorIederItem(null, null,
                                      i =>
                                      {
                                        if (i.HeeftEigenMethode)
                                        {
                                          i.DhItem.Methode = null;
                                          i.DhItem.BepaalWaardeStatus();
                                        }
                                      }, null, JalviRix.BouwModel.Item.DeelWaarde.ItemOngeldig);
                                  });
                                });
      }
    }

    /// <summary>
    /// Opens the method dialog; it returns silently when the value type cannot have a method. In
    /// read-only mode the callback stays null, so closing the dialog saves nothing.
    /// </summary>
    public void WijzigMethode(bool readOnly, bool eersteKenmerk, bool wpfWindow = false, bool dynamischBereik = false)
    {
      if (!KanMethodeHebben)
      {
        return;
      }

      // Maak viewmodel voor de dialoog
      MethodeViewModel methodeViewModel = MethodeViewModel.Maak(WaardeProvider, readOnly, eersteKenmerk, dynamischBereik);

      // Verzend de methodewijzigingen
      Action<bool> afhandeling = null;
      if (!readOnly)
      {
        // The callback's argument is ignored; only the dialog's DialogOk decides whether anything
        // is saved.
        afhandeling = var =>
                      {
                        if (methodeViewModel.DialogOk)
                        {
                          Context.SubmitObjectDocument(() =>
                          {
                            // The method is written to file once, before the per-item loop stores
                            // it in the object model.
                            methodeViewModel.OpslaanInBestand();

                            // Makes sure the clipboard is written only once, from the first item
                            // visited.
                            bool eerste = true;
                            // Only items the dialog reports as changed are saved. The part passed
                            // is ItemOngeldig for a dynamic range and ItemWaarde otherwise.
                            WaardeProvider.VoorIederItem(null, null,
                                                         i =>
                                                         {
                                                           if (methodeViewModel.IsGewijzigd(i))
                                                           {
                                                             methodeViewModel.OpslaanInObjectModel(i);
                                                           }

                                                           if (eerste && methodeViewModel.KopieerNaarKlembord)
                                                           {
                                                             // Clipboard writes run synchronously on the UI
                                                             // context. The dynamic-range branch copies
                                                             // DynamischBereikMethode instead of Methode.
                                                             Context.InvokeSyncUI(() =>
                                                             {
                                                               if (dynamischBereik)
                                                               {
                                                                 DhBasisKlembord.ClipboardWrite(i.DhItem.DynamischBereikMethode, eClipboardAktie.DhKopieren);
                                                                 return;
                                                               }
                                                               DhBasisKlembord.ClipboardWrite(i.DhItem.Methode, eClipboardAktie.DhKopieren);
                                                             });
                                                             eerste = false;
                                                           }

                                                         }, null, dynamischBereik ? JalviRix.BouwModel.Item.DeelWaarde.ItemOngeldig : JalviRix.BouwModel.Item.DeelWaarde.ItemWaarde);

                            // Sent once after every item has been stored.
                            VullenEvent.UIMessenger.Send(new ControleerKnijpfilterEvent());
                          });
                        }
                      };
      }

      ToonDialoogEvent.Stuur("MethodeView", "Wijzig methode", methodeViewModel, wpfWindow, afhandeling);
    }

    #region Mouse

    /// <summary>
    /// A middle-button press counts as a double click at once, and other non-left presses are
    /// ignored. When the event has a ClickCount, that is used. Otherwise timestamps are compared: a
    /// previous click at 10000, a new one at 10300 and a DoubleClickTime of 500 give a delta of
    /// 300, which is a double click.
    /// </summary>
    public RelayCommand<MouseEventArgs> DoubleClickCommand
    {
      get
      {
        return new RelayCommand<MouseEventArgs>(e =>
                                                {
                                                  MouseButtonEventArgs button = e as MouseButtonEventArgs;

                                                  if (e.MiddleButton == MouseButtonState.Pressed)
                                                  {
                                                    DubbelKlik(false);
                                                    return;
                                                  }

                                                  if (e.LeftButton != MouseButtonState.Pressed)
                                                  {
                                                    return;
                                                  }

                                                  if (button == null)
                                                  {
                                                    // On the first click, subtracting int.MinValue wraps
                                                    // around in an unchecked context and gives a
                                                    // negative delta. A negative or zero delta never
                                                    // counts as a double click.
                                                    int delta = e.Timestamp - m_PreviousClickTimeStamp;
                                                    int doubleClick = SystemInformation.DoubleClickTime;
                                                    if ((delta > 0) && (delta < doubleClick))
                                                    {
                                                      DubbelKlik(false);
                                                    }
                                                    // Stored even after a double click is detected, so a
                                                    // quick third click also counts as a double click.
                                                    m_PreviousClickTimeStamp = e.Timestamp;
                                                  }
                                                  else if (button.ClickCount == 2)
                                                  {
                                                    DubbelKlik(false);
                                                  }
                                                });
      }
    }

    public RelayCommand<MouseEventArgs> DoubleClickBereikCommand
    {
      get
      {
        return new RelayCommand<MouseEventArgs>(e =>
                                                {
                                                  MouseButtonEventArgs button = e as MouseButtonEventArgs;

                                                  // Marks the routed event handled, so parent
                                                  // elements' handlers do not react to the same click.
                                                  e.Handled = true;

                                                  if (e.MiddleButton == MouseButtonState.Pressed)
                                                  {
                                                    DubbelKlik(true);
                                                    return;
                                                  }

                                                  if (e.LeftButton != MouseButtonState.Pressed)
                                                  {
                                                    return;
                                                  }

                                                  if (button == null)
                                                  {
                                                    int delta = e.Timestamp - m_PreviousClickTimeStampBereik;
                                                    int doubleClick = SystemInformation.DoubleClickTime;
                                                    if ((delta > 0) && (delta < doubleClick))
                                                    {
                                                      DubbelKlik(true);
                                                    }
                                                    m_PreviousClickTimeStampBereik = e.Timestamp;
                                                  }
                                                  else if (button.ClickCount == 2)
                                                  {
                                                    DubbelKlik(true);
                                                  }
                                                });
      }
    }

    #endregion

    /// <summary>
    /// Hook for subclasses; isBereik tells whether the click came from the range or from the value.
    /// The default does nothing.
    /// </summary>
    protected virtual void DubbelKlik(bool isBereik)
    {
    }

    /// <summary>
    /// Builds the range dialog from the provider's current value and type. In edit mode it saves
    /// only when the user confirms and something actually changed. MagBereik checks each item
    /// first, and SlaBereikenOp stores the result for the ItemBereik part.
    /// </summary>
    public virtual void WijzigBereik(bool readOnly)
    {
      // Maak viewmodel voor de dialoog
      BereikViewModel bereikViewModel = BereikViewModel.Maak(GeefBereikItem, WaardeProvider.GeefWaardeType(), readOnly, true, false, WaardeProvider.GeefWaarde());

      Action<bool> afhandeling = null;
      if (!readOnly)
      {
        afhandeling = var =>
                      {
                        if (bereikViewModel.DialogOk && bereikViewModel.IsGewijzigd())
                        {
                          Context.SubmitObjectDocument(() =>
                          {
                            WaardeProvider.VoorIederItem(null, i => MagBereik(bereikViewModel, i),
                                                          i => bereikViewModel.SlaBereikenOp(i), null, JalviRix.BouwModel.Item.DeelWaarde.ItemBereik);
                          });
                        }
                      };
      }

      ToonDialoogEvent.Stuur("WijzigBereikView", "Wijzig bereiken", bereikViewModel, m_GebruikWpfWindowVoorDialoog, afhandeling);
    }

    /// <summary>
    /// Returns null when the range is acceptable. The value tried is the actual value, then the
    /// default value, then the forfait value. With none of these there is nothing to test, so null
    /// is returned. A value outside the range gives a warning naming the item's owner.
    /// </summary>
    protected JalviRix.ViewModel.Items.WaardeProvider.WaardeProvider.Feedback MagBereik(BereikViewModel bereikViewModel, Item onderliggendItem)
    {
      // bepaal de waarde bij deze attribuutwaarde
      object waarde = ItemDiensten.GeefDhItemWaarde(onderliggendItem.DhItem, "Opvragen voor bereik-conditie");
      if (waarde == null)
      {
        waarde = onderliggendItem.DhItem.DefaultWaarde;
        if (waarde == null)
        {
          waarde = onderliggendItem.DhItem.ForfaitaireWaarde;
          if (waarde == null)
          {
            return null;
          }
        }
      }

      if (!bereikViewModel.PastInBereik(waarde, onderliggendItem.DhItem.WaardeType))
      {
        return JalviRix.ViewModel.Items.WaardeProvider.WaardeProvider.Feedback.MaakWaarschuwing("Bereik ongeschikt voor " + onderliggendItem.Eigenaar);
      }

      return null;
    }

    #endregion

    #region Beeldtekst en blokregels

    /// <summary>
    /// Shows the provider's item, and also the shadow item when the two differ, writing "(null)"
    /// when the shadow item is missing.
    /// </summary>
    public string WaardeString
    {
      get
      {
        Item item = WaardeProvider.GeefItem();
        Item originalItem = WaardeProvider.GeefSchaduwItem();
        string msg = "Item=" + ItemString(item);
        if (item != originalItem)
        {
          msg += ", Instantie=";
          if (originalItem == null)
          {
            msg += "(null)";
          }
          else
          {
            msg += ItemString(originalItem);
          }
        }
        return msg;
      }
    }

    /// <summary>
    /// Describes an item as a collection, as having no DhItem, or as having an empty value. Any
    /// item that does have a value gets a fixed marker text instead of the value itself.
    /// </summary>
    private static string ItemString(Item item)
    {
      string tmpStr;
      if (item is ItemVerzameling)
      {
        tmpStr = "(samengesteld)";
      }
      else
        if (item.DhItem == null)
        {
          tmpStr = "(dhitem is leeg)";
        }
        else
          if (!ItemDiensten.GeefDhItemHeeftWaarde(item.DhItem))
          {
            tmpStr = "(waarde is leeg)";
          }
          else
          {
            tmpStr = "**GEEFDHITEMWAARDE UITGEZET**";
          }
      return tmpStr;
    }

    public string ToolTipMessage
    {
      get
      {
        return GeefToolTipMessage();
      }
    }

    /// <summary>
    /// Status and message are always shown, plus at most one extra line. Later checks overwrite
    /// s_3, so an invisible, non-current provider shows only "niet zichtbaar".
    /// </summary>
    public virtual string GeefToolTipMessage()
    {
      string s_1 = "Status: " + WaardeProvider.GeefWaardeStatus().ToString();
      string s_2 = "Melding: " + WaardeProvider.GeefMelding();
      string s_3 = "";
      if (!WaardeProvider.IsWijzigbaarVanuitModel())
      {
        s_3 = "\nniet wijzigbaar vanuit het model";
      }
      if (!WaardeProvider.IsActueel)
      {
        s_3 = "\nniet actueel";
      }
      if (!WaardeProvider.IsZichtbaar)
      {
        s_3 = "\nniet zichtbaar";
      }

      return s_1 + "\n" + s_2 + s_3;
    }

    /// <summary>
    /// Uses the runtime type, so it shows the concrete subclass name.
    /// </summary>
    public string BeeldTekst
    {
      get
      {
        return GetType().Name.ToString();
      }
    }

    #endregion

    #region virtual stuff

    /// <summary>
    /// Defaults to false; subclasses override it to allow editing.
    /// </summary>
    public virtual bool IsWijzigbaarVanuitModel
    {
      get { return false; }
    }

    /// <summary>
    /// Together with the provider's own check, this gates the part menu built in MaakMenu.
    /// </summary>
    public virtual bool IsWijzigbaarVoorGrid
    {
      get { return false; }
    }

    /// <summary>
    /// Hook for recomputing after a change. It is called from ZetZichtbaar and HerberekenenCommand,
    /// and the default does nothing.
    /// </summary>
    internal virtual void EigenschapGewijzigd(JalviRix.BouwModel.Item.DeelWaarde deelwaarde, bool bepaalbronnen, bool trace)
    {
    }
    #endregion

    #endregion
  }
}
