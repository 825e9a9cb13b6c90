/*
 * Describes a subsidy with five text fields, each raising PropertyChanged only when its text
 * changes. BerekenHoeveelheid evaluates the quantity text against a dwelling to produce a number.
 * Copy duplicates the fields without raising any events.
 */
using System.ComponentModel;

namespace CylaZo.BlokDefinitie
{
  public class Subsidie : INotifyPropertyChanged
  {
    private string mSubsidieRegeling;
    public string SubsidieRegeling
    {
      get { return mSubsidieRegeling; }
      set
      {
        var oldValue = SubsidieRegeling;
        mSubsidieRegeling = value;
        if ( oldValue != SubsidieRegeling )
          OnPropertyChanged( "SubsidieRegeling" );
      }
    }

    private string mSubsidieMaatregel;
    public string SubsidieMaatregel
    {
      get { return mSubsidieMaatregel; }
      set
      {
        var oldValue = SubsidieMaatregel;
        mSubsidieMaatregel = value;
        if ( oldValue != SubsidieMaatregel )
          OnPropertyChanged( "SubsidieMaatregel" );
      }
    }

    private string mSubsidieHoeveelheid;
    public string SubsidieHoeveelheid
    {
      get { return mSubsidieHoeveelheid; }
      set
      {
        var oldValue = SubsidieHoeveelheid;
        mSubsidieHoeveelheid = value;
        if ( oldValue != SubsidieHoeveelheid )
          OnPropertyChanged( "SubsidieHoeveelheid" );
      }
    }

    private string mVerstrekker;
    public string Verstrekker
    {
      get { return mVerstrekker; }
      set
      {
        var oldValue = Verstrekker;
        mVerstrekker = value;
        if ( oldValue != Verstrekker )
          OnPropertyChanged( "Verstrekker" );
      }
    }

    private string mDoelgroep;
    public string Doelgroep
    {
      get { return mDoelgroep; }
      set
      {
        var oldValue = Doelgroep;
        mDoelgroep = value;
        if ( oldValue != Doelgroep )
          OnPropertyChanged( "Doelgroep" );
      }
    }

    public double BerekenHoeveelheid( WoningInstantie.WoningInstantie woningInstantie )
    {
      // The quantity is evaluated with no building part and no option. A failed evaluation gives 0
      // and a double is returned as is. An int is widened, so 3 becomes 3.0. Any other type, such
      // as the string "3", gives 0.
      return woningInstantie.Eval( SubsidieHoeveelheid, null, null ).Or( _ => (double) 0, d => d is double
                                                                                                  ? (double) d
                                                                                                  : d is int
                                                                                                      ? (int) d
                                                                                                      : (double) 0 );
    }

    public Subsidie Copy()
    {
      // Setting the backing fields bypasses the setters, so the new instance raises no
      // PropertyChanged while it is being filled.
      return new Subsidie()
      {
        mSubsidieRegeling = SubsidieRegeling,
        mSubsidieMaatregel = SubsidieMaatregel,
        mSubsidieHoeveelheid = SubsidieHoeveelheid,
        mVerstrekker = Verstrekker,
        mDoelgroep = Doelgroep
      };
    }

    #region INotifyPropertyChanged Members

    public event PropertyChangedEventHandler PropertyChanged;
    /// <summary>
    /// When called without a name, this raises the event with a null property name, which WPF
    /// binding reads as all properties having changed.
    /// </summary>
    protected virtual void OnPropertyChanged( string propertyName = null )
    {
      if ( PropertyChanged != null )
        PropertyChanged( this, new PropertyChangedEventArgs( propertyName ) );
    }

    #endregion
  }
}
