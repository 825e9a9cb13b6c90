/*
 * A named chapter of cost rules that totals them and forwards change notifications. Each rule in
 * its collection gets its PropertyChanged hooked so that any edit to a rule is raised as a change
 * of KostenRegels on the chapter, and rules added later are hooked through CollectionChanged. The
 * collection setter, the default constructor and Copy each repeat that wiring for the collection
 * they install.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Xml.Serialization;

namespace CylaZo.BlokDefinitie
{
  public class KostenRegelHoofdstuk : INotifyPropertyChanged
  {
    private string mNaam;
    public string Naam
    {
      get { return mNaam; }
      set
      {
        var oldValue = Naam;
        mNaam = value;
        if(oldValue != Naam)
          OnPropertyChanged(nameof(Naam));
      }
    }

    private ObservableCollection<KostenRegel> mKostenRegels = new ObservableCollection<KostenRegel>();
    public ObservableCollection<KostenRegel> KostenRegels
    {
      get { return mKostenRegels; }
      // Only a different collection is wired: its existing rules get notifiers, and later
      // additions are caught by the CollectionChanged subscription.
      set
      {
        var oldValue = KostenRegels;
        mKostenRegels = value;
        if(oldValue != KostenRegels)
        {
          AttachRegelNotifiers(KostenRegels);
          KostenRegels.CollectionChanged += KostenRegels_CollectionChanged;
          OnPropertyChanged(nameof(KostenRegels));
        }
      }
    }

    public event PropertyChangedEventHandler PropertyChanged;
    protected virtual void OnPropertyChanged(string propertyName)
    {
      if(PropertyChanged != null)
        PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
    }

    public KostenRegelHoofdstuk()
    {
      // The default collection is subscribed here because the field initializer cannot do it.
      mKostenRegels.CollectionChanged += KostenRegels_CollectionChanged;
    }

    public KostenRegelHoofdstuk(string naam, IEnumerable<KostenRegel> kostenRegels)
    {
      Naam = naam;
      KostenRegels = new ObservableCollection<KostenRegel>(kostenRegels);
    }

    public double BerekenTotaleKosten(WoningInstantie.WoningInstantie woning, bool metBtw, IEnumerable<KostenRegelHoofdstuk> overrideHoofdstukken = null)
    {
      // Only rules that pass IsToegestaan are summed; an empty chapter totals 0.
      return KostenRegels.Where(regel => regel.IsToegestaan(woning)).Select(regel => regel.BerekenKosten(woning, metBtw, overrideHoofdstukken)).Sum();
    }

    public KostenRegelHoofdstuk Copy(bool nieuweIds)
    {
      var hoofdstuk = new KostenRegelHoofdstuk();
      hoofdstuk.mNaam = Naam;
      hoofdstuk.mKostenRegels = new ObservableCollection<KostenRegel>(mKostenRegels.Select(kostenRegel => kostenRegel.Copy(nieuweIds)));
      // Wired by hand because the copy bypasses the KostenRegels setter.
      hoofdstuk.mKostenRegels.CollectionChanged += hoofdstuk.KostenRegels_CollectionChanged;
      hoofdstuk.AttachRegelNotifiers(hoofdstuk.mKostenRegels);
      return hoofdstuk;
    }

    internal void AttachRegelNotifiers(IEnumerable<KostenRegel> regels)
    {
      foreach(KostenRegel regel in regels)
      {
        regel.PropertyChanged += regel_PropertyChanged;
      }
    }

    private void regel_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      // Any change inside a rule is reported as a change of the whole KostenRegels property.
      OnPropertyChanged(nameof(KostenRegels));
    }

    private void KostenRegels_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
      // Remove and Reset carry no new items; a Move re-reports items that are already hooked, so
      // it is skipped to avoid a second subscription.
      if(e.NewItems == null)
        return;

      if(e.Action != NotifyCollectionChangedAction.Move)
        AttachRegelNotifiers(e.NewItems.OfType<KostenRegel>());
    }
  }
}
