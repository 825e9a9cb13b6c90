/*
 * Pairs a parameter name with a gebouwdeel name for data binding. Only Gebouwdeel notifies
 * listeners, and only when its value actually changes.
 */
using System.ComponentModel;
using System.Diagnostics;

namespace CylaZo.BlokDefinitie
{
  [DebuggerDisplay( "{Parameter} => {Gebouwdeel}" )]
  public class ParameterMapping : INotifyPropertyChanged
  {
    public ParameterMapping()
    {
    }

    public ParameterMapping( string parameter, string gebouwdeel )
    {
      Parameter = parameter;
      Gebouwdeel = gebouwdeel;
    }

    public string Parameter { get; set; }

    private string mGebouwdeel;
    public string Gebouwdeel
    {
      get { return mGebouwdeel; }
      set
      {
        var oldValue = Gebouwdeel;
        mGebouwdeel = value;
        // String != compares contents, so assigning an equal string raises no PropertyChanged.
        // Parameter is an auto-property and never raises it.
        if ( oldValue != Gebouwdeel )
          OnPropertyChanged( "Gebouwdeel" );
      }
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
