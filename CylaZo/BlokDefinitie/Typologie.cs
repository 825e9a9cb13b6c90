/*
 * Describes a named typology with mirroring and offset settings, each text property notifying only
 * when its value changes. Identity is a Guid created per instance: Equals and GetHashCode use only
 * ID, and Copy keeps it, so a copy equals its source. MoetGespiegeldWorden decides whether to
 * mirror by evaluating SpiegelVereiste against a dwelling.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;

namespace CylaZo.BlokDefinitie
{
  [DebuggerDisplay( "{Naam}" )]
  public class Typologie : INotifyPropertyChanged
  {
    private string mNaam;
    public string Naam
    {
      get { return mNaam; }
      set
      {
        var oldValue = Naam;
        mNaam = value;
        if ( oldValue != Naam )
          OnPropertyChanged( "Naam" );
      } 
    }

    private string mSpiegelFormule;
    public string SpiegelFormule
    {
      get { return mSpiegelFormule; }
      set
      {
        var oldValue = SpiegelFormule;
        mSpiegelFormule = value;
        if ( oldValue != SpiegelFormule )
          OnPropertyChanged( "SpiegelFormule" );
      }
    }

    private string mSpiegelVereiste;
    public string SpiegelVereiste
    {
      get { return mSpiegelVereiste; }
      set
      {
        var oldValue = SpiegelVereiste;
        mSpiegelVereiste = value;
        if ( oldValue != SpiegelVereiste )
          OnPropertyChanged( "SpiegelVereiste" );
      }
    }

    /// <summary>
    /// The offsets are stored as text, and nothing in this class reads or evaluates them.
    /// </summary>
    private string mOffsetX;
    public string OffsetX
    {
      get { return mOffsetX; }
      set
      {
        var oldValue = OffsetX;
        mOffsetX = value;
        if ( oldValue != OffsetX )
          OnPropertyChanged( "OffsetX" );
      }
    }

    private string mOffsetY;
    public string OffsetY
    {
      get { return mOffsetY; }
      set
      {
        var oldValue = OffsetY;
        mOffsetY = value;
        if ( oldValue != OffsetY )
          OnPropertyChanged( "OffsetY" );
      }
    }

    private string mOffsetZ;
    public string OffsetZ
    {
      get { return mOffsetZ; }
      set
      {
        var oldValue = OffsetZ;
        mOffsetZ = value;
        if ( oldValue != OffsetZ )
          OnPropertyChanged( "OffsetZ" );
      }
    }

    public Guid ID { get; set; }

    public Typologie()
    {
      ID = Guid.NewGuid();
    }

    public bool IsStandaard
    {
      // This is an exact, case-sensitive match, so "standaard" or " Standaard" does not count as
      // the default.
      get { return Naam == "Standaard"; }
    }

    public Typologie( string naam )
      : this()
    {
      Naam = naam;
    }

    public Typologie Copy()
    {
      // The constructor creates a fresh Guid, and the initializer then overwrites it with the
      // source ID. The other fields are set directly, so no events fire.
      return new Typologie( Naam )
      {
        mSpiegelVereiste = SpiegelVereiste,
        mSpiegelFormule = SpiegelFormule,
        mOffsetX = OffsetX,
        mOffsetY = OffsetY,
        mOffsetZ = OffsetZ,
        ID = ID
      };
    }

    public bool MoetGespiegeldWorden( WoningInstantie.WoningInstantie woning )
    {
      // Without a formula there is no mirroring, and a formula without a requirement always
      // mirrors. Otherwise a failed evaluation gives false, and a successful result is cast
      // straight to bool, so it must be one.
      if ( string.IsNullOrEmpty( SpiegelFormule ) )
        return false;
      if ( string.IsNullOrEmpty( SpiegelVereiste ) )
        return true;
      return woning.Eval( SpiegelVereiste, null, null, true ).Or( _ => false, val => (bool) val );
    }

    public override bool Equals( object obj )
    {
      return obj is Typologie && this.ID == ( obj as Typologie ).ID;
    }

    public bool EqualsByName( string Naam )
    {
      // Both names are trimmed and lower-cased invariantly, so " Hoek " matches "hoek". The stored
      // name must not be null, because Trim is called on it.
      return mNaam.Trim().ToLowerInvariant() == Naam.Trim().ToLowerInvariant();
    }

    public override int GetHashCode()
    {
      return this.ID.GetHashCode();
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
