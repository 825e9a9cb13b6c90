/*
 * Holds an observable list of key entries and raises Sleutels whenever any entry reports a
 * property change. Entries added to the list later get the same handler. Copy deep-copies each
 * entry and wires the handlers itself, because it writes the field directly.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.ComponentModel;
using System.Collections.Specialized;

namespace CylaZo.BlokDefinitie
{
  public class Verdeelsleutel : INotifyPropertyChanged
  {
    private ObservableCollection<VerdeelsleutelEntry> mSleutels = new ObservableCollection<VerdeelsleutelEntry>();
    public ObservableCollection<VerdeelsleutelEntry> Sleutels
    {
      get { return mSleutels; }
      set
      {
        var oldValue = Sleutels;
        mSleutels = value; 
        // This is a reference comparison, so reassigning the same collection subscribes nothing a
        // second time.
        if(oldValue != Sleutels)
        {
          Sleutels.CollectionChanged += Sleutels_CollectionChanged;
          AttachSleutelNotifiers( Sleutels );
          OnPropertyChanged( "Sleutels" );
        }
      }
    }

    public Verdeelsleutel Copy()
    {
      var result = new Verdeelsleutel();
      result.mSleutels = new ObservableCollection<VerdeelsleutelEntry>( Sleutels.Select( sleutel => sleutel.Copy() ) );
      result.mSleutels.CollectionChanged += result.Sleutels_CollectionChanged;
      result.AttachSleutelNotifiers( result.mSleutels );
      return result;
    }

    private void Sleutels_CollectionChanged( object sender, NotifyCollectionChangedEventArgs e )
    {
      // Only entries that arrive get a handler. Unlike ReceptInvoer, a change to the list itself
      // raises no Sleutels event.
      if ( e.NewItems == null )
        return;
      // Moved entries already carry the handler, so they are skipped to avoid duplicate
      // notifications.
      if ( e.Action != NotifyCollectionChangedAction.Move )//daar is definitie bekend, geen nodig handelen
        AttachSleutelNotifiers( e.NewItems.OfType<VerdeelsleutelEntry>() );
    }

    internal void AttachSleutelNotifiers( IEnumerable<VerdeelsleutelEntry> sleutels )
    {
      foreach ( var sleutel in sleutels )
        sleutel.PropertyChanged += sleutel_PropertyChanged;
    }

    private void sleutel_PropertyChanged( object sender, PropertyChangedEventArgs e )
    {
      // A change to any single entry is reported as a change of the whole Sleutels property.
      OnPropertyChanged( "Sleutels" );
    }

    #region INotifyPropertyChanged Members

    public event PropertyChangedEventHandler PropertyChanged;
    protected virtual void OnPropertyChanged( string propertyName )
    {
      var handler = PropertyChanged;
      if ( handler != null )
        handler( this, new PropertyChangedEventArgs( propertyName ) );
    }
    #endregion
  }
}
