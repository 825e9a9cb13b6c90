/*
 * Holds a recipe's input rules: a list of variable names and an ordered list of rules, each with a
 * condition and one expression per variable. BepaalInvoerWaardes picks the first rule that applies
 * to a dwelling and building part, then evaluates that rule's expressions into a result per
 * variable. Change notification bubbles upward: a pair's change raises Waardes on its rule, and
 * any rule change or list change raises ReceptInvoerRegels on the owner. Both Copy methods write
 * backing fields directly, so they wire the same handlers by hand.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using CylaZo.WoningInstantie;
using System.Collections.Specialized;
using System.ComponentModel;

namespace CylaZo.BlokDefinitie
{
  public class ReceptInvoer : INotifyPropertyChanged
  {
    private ObservableCollection<string> mVariabelen;
    private ObservableCollection<ReceptInvoerRegel> mReceptInvoerRegels;

    public ReceptInvoer() : this( new string[ 0 ] )
    {
    }


    public ObservableCollection<string> Variabelen
    {
      get { return mVariabelen; }
      set
      {
        var oldValue = Variabelen;
        mVariabelen = value;
        // This is a reference comparison. Only assigning another collection instance prunes the
        // rules; adding or removing names in the current collection leaves rule keys untouched.
        // For example, going from names {A,B} to {A} removes key B from every rule.
        if ( oldValue != Variabelen )
        {
          //check invoerregels om variabelen die niet meer gebruikt worden te verwijderen
          foreach ( var regel in ReceptInvoerRegels )
          {
            // ToList takes a snapshot of the pairs, so RemoveKey can change the dictionary that is
            // being looped over.
            foreach ( var key in regel.Waardes.ToList() )
            {
              if ( !Variabelen.Contains( key.Key ) )
                regel.Waardes.RemoveKey( key.Key );
            }
          }
          OnPropertyChanged( "Variabelen" );
        }
      }
    }
    public ObservableCollection<ReceptInvoerRegel> ReceptInvoerRegels
    {
      get { return mReceptInvoerRegels; }
      set
      {
        var oldValue = ReceptInvoerRegels;
        mReceptInvoerRegels = value;
        if ( oldValue != ReceptInvoerRegels )
        {
          // This subscription makes adds, removes and moves in the list raise ReceptInvoerRegels.
          // Rules already in the new list are hooked by AttachInvoerRegelsNotifiers.
          ReceptInvoerRegels.CollectionChanged += ReceptInvoerRegels_CollectionChanged;
          AttachInvoerRegelsNotifiers( ReceptInvoerRegels );
          OnPropertyChanged( "ReceptInvoerRegels" );
        }
      }
    }

    public ReceptInvoer( IEnumerable<string> variabelen )
    {
      // The rules must exist before Variabelen is set, because the Variabelen setter loops over
      // ReceptInvoerRegels. The names are copied into a new collection.
      ReceptInvoerRegels = new ObservableCollection<ReceptInvoerRegel>();
      Variabelen = new ObservableCollection<string>( variabelen );
    }

    public Dictionary<string, object> BepaalInvoerWaardes( WoningInstantie.WoningInstantie woning,
                                                           Gebouwdeel gebouwdeel )
    {
      // With no rules the result is an empty dictionary, but with rules and no match it is null,
      // so callers can tell the two cases apart.
      if ( !ReceptInvoerRegels.Any() )
        return new Dictionary<string, object>();
      // Rules are tried in list order, and the first one wins if its Conditie is empty or
      // evaluates to bool true. The first lambda of Or turns a failed evaluation into false, and a
      // non-bool result also counts as false.
      var invoerRegel = ReceptInvoerRegels.FirstOrDefault( regel =>
                                                           string.IsNullOrEmpty( regel.Conditie ) ||
                                                           woning.Eval( regel.Conditie, gebouwdeel,
                                                                        woning.GeefActieveOptie( gebouwdeel ),
                                                                        true ).Or(
                                                                          _ => false,
                                                                          result => result is bool
                                                                                      ? (bool) result
                                                                                      : false ) );
      if ( invoerRegel == null )
        return null;
      // Each variable's expression is evaluated for the dwelling, the part and the part's active
      // option. A failed evaluation stores null under that key instead of dropping the key.
      var resultaat = invoerRegel.Waardes.ToDictionary( kv => kv.Key,
                                                        kv => woning.Eval( kv.Value, gebouwdeel,
                                                                           woning.GeefActieveOptie( gebouwdeel ) ).Or(
                                                                             _ => (object) null, x => x ) );
      //Juiste notatie regelen
      foreach ( var kv in resultaat.ToList() )
      {
        // String element codes are upper-cased invariantly, so "ab12" becomes "AB12"; values of
        // other types pass through unchanged. The ToList snapshot above lets the loop write to the
        // dictionary.
        if ( kv.Key == "OudeElementCode" || kv.Key == "NieuweElementCode" || kv.Key == "ElementCode" )
          resultaat[ kv.Key ] = kv.Value is string ? ( kv.Value as string ).ToUpperInvariant() : kv.Value;
      }
      return resultaat;
    }

    public ReceptInvoer Copy()
    {
      // The constructor wires an empty rule list, and then the initializer replaces the backing
      // field with deep copies of each rule, skipping the setter. That is why both handlers are
      // attached explicitly below.
      var result = new ReceptInvoer( Variabelen )
      {
        mReceptInvoerRegels =
          new ObservableCollection<ReceptInvoerRegel>( ReceptInvoerRegels.Select( regel => regel.Copy() ) )
      };
      result.AttachInvoerRegelsNotifiers( result.ReceptInvoerRegels );
      result.ReceptInvoerRegels.CollectionChanged += result.ReceptInvoerRegels_CollectionChanged;
      return result;
    }

    internal void AttachInvoerRegelsNotifiers( IEnumerable<ReceptInvoerRegel> invoerRegels )
    {
      foreach ( var invoerRegel in invoerRegels )
        invoerRegel.PropertyChanged += invoerRegel_PropertyChanged;
    }

    private void invoerRegel_PropertyChanged( object sender, PropertyChangedEventArgs e )
    {
      OnPropertyChanged( "ReceptInvoerRegels" );
    }

    private void ReceptInvoerRegels_CollectionChanged( object sender, NotifyCollectionChangedEventArgs e )
    {
      OnPropertyChanged( "ReceptInvoerRegels" );
      // Remove and Reset events carry no NewItems, so there is nothing new to hook.
      if ( e.NewItems == null )
        return;
      // A Move reports items that already have a handler, so attaching again would make each of
      // their changes raise the event twice.
      if ( e.Action != NotifyCollectionChangedAction.Move )//daar is definitie bekend, geen nodig handelen
        AttachInvoerRegelsNotifiers( e.NewItems.OfType<ReceptInvoerRegel>() );
    }

    public event PropertyChangedEventHandler PropertyChanged;
    protected virtual void OnPropertyChanged( string propertyName )
    {
      var handler = PropertyChanged;
      if ( handler != null )
        handler( this, new PropertyChangedEventArgs( propertyName ) );
    }
  }

  public class ReceptInvoerRegel : INotifyPropertyChanged
  {
    private string mConditie = "";
    private ObservableDictionary<string, string> mWaardes;

    public ReceptInvoerRegel() : this( new string[ 0 ] )
    {
    }


    public ReceptInvoerRegel( IEnumerable<string> variabelen )
    {
      // Each variable starts with an empty string value. Assigning through the setter hooks every
      // pair.
      Waardes = new ObservableDictionary<string, string>( variabelen.Select( variabele =>
                                                                             new ObservableKeyValuePair<string, string>(
                                                                               variabele, "" ) ) );
    }

    public ReceptInvoerRegel( string conditie, Dictionary<string, string> waardes )
    {
      Conditie = conditie;
      Waardes = new ObservableDictionary<string, string>(
        waardes.Select( kv => new ObservableKeyValuePair<string, string>( kv.Key, kv.Value ) ) );
    }


    public string Conditie
    {
      get { return mConditie; }
      set
      {
        var oldValue = Conditie;
        mConditie = value;
        if ( oldValue != Conditie )
          OnPropertyChanged( "Conditie" );
      }
    }

    public ObservableDictionary<string, string> Waardes
    {
      get { return mWaardes; }
      set
      {
        var oldValue = Waardes;
        mWaardes = value;
        if ( oldValue != Waardes )
        {
          // Hooking each pair makes any property change on it raise Waardes here, which the owning
          // ReceptInvoer then reports as ReceptInvoerRegels.
          AttachWaardesNotifiers( Waardes );
          OnPropertyChanged( "Waardes" );
        }
      }
    }

    public ReceptInvoerRegel Copy()
    {
      // Writing the fields directly means the copy raises no events while it is filled. Each pair
      // is copied individually and then hooked by hand, because the setter is skipped.
      var result = new ReceptInvoerRegel() { mConditie = Conditie };
      result.mWaardes = new ObservableDictionary<string, string>( Waardes.Select( waarde => waarde.Copy() ) );
      result.AttachWaardesNotifiers( result.Waardes );
      return result;
    }

    internal void AttachWaardesNotifiers( IEnumerable<ObservableKeyValuePair<string, string>> waardes )
    {
      foreach ( var waarde in waardes )
        waarde.PropertyChanged += waarde_PropertyChanged;
    }

    private void waarde_PropertyChanged( object sender, PropertyChangedEventArgs e )
    {
      OnPropertyChanged( "Waardes" );
    }

    public event PropertyChangedEventHandler PropertyChanged;
    protected virtual void OnPropertyChanged( string propertyName )
    {
      var handler = PropertyChanged;
      if ( handler != null )
        handler( this, new PropertyChangedEventArgs( propertyName ) );
    }
  }
}
