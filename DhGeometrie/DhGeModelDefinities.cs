/*
 * Holds model definitions in a hashtable keyed by their code and makes itself the Parent of each
 * definition it stores. Definitions enter through Add, the indexer, AddRange or Merge, which
 * differ in whether a duplicate code throws, replaces or is skipped, and in whether instances or
 * copies are stored. Write puts each definition's type name before its data so Read can recreate
 * it through DhGeObject.CreateInstance. GetFirst and GetNext share one cursor over the hashtable,
 * while the IEnumerable implementations give independent walks.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections;                                    // Vanwege IDictionaryEnumerator
using System.Linq;
using System.Collections.Generic;

using LorsaLin;

namespace DhGeometrie
{
  /*------------------------------------------------------------------------
  | Public class    : DhGeModelDefinities
  --------------------------------------------------------------------------
  | Beschrijving    : Verzameling van 2D/3D/2.5D model definities. 
  -------------------------------------------------------------------------*/
  [ClassInterface(ClassInterfaceType.None)]
  [Guid("B75205F1-EC91-4381-902E-DE8D7A9FE677")]
  public class DhGeModelDefinities : DhGeObject, IDhGeometrie.IDhGeModelDefinities, IEnumerable, IEnumerable<IDhGeModelDefinitie>
  {
    private Hashtable mHashtable;
    /// <summary>
    /// Cursor shared by GetFirst and GetNext; null before GetFirst and after the end has been
    /// reached.
    /// </summary>
    private IDictionaryEnumerator mEnumerator;

    public DhGeModelDefinities()
    {
      mHashtable = new Hashtable();
      mEnumerator = null;
    }

    public DhGeModelDefinities(DhGeModelDefinities Object) : base(Object)
    {
      mHashtable = new Hashtable();
      foreach( DictionaryEntry mHashtableNode in Object.mHashtable)
      {
        // Each definition is deep-copied and added, so the copies get the new collection as
        // Parent.
        IDhGeModelDefinitie Def = (mHashtableNode.Value as IDhGeModelDefinitie).Copy() as IDhGeModelDefinitie;
        Add( Def );
      }
      mEnumerator = null;
    }

    public override string TypeNaam 
    {
      get { return "Modeldefinities"; }
    }

    public int Count 
    {
      get { return mHashtable.Count; }
    }

    public override Object Copy()
    {
      return new DhGeModelDefinities( this );
    }

    public override bool GeometrieEquals( DhGeObject GeometrieObject, DhResultaten Verschillen)
    {
      if( !(GeometrieObject is DhGeModelDefinities))
      {
        Verschillen.Add( new DhResultaat("Lijsttype", this) );
        return false;
      }
      DhGeModelDefinities DefObject = GeometrieObject as DhGeModelDefinities;
      // Equal counts plus finding every code of this collection in the other one mean both hold
      // the same set of codes.
      if( DefObject.Count != this.Count )
      {
        Verschillen.Add( new DhResultaat("Aantal", this ) );
        return false;
      }
      // Stops at the first missing or differing definition, adding one result for it after any the
      // definition itself reported.
      foreach( IDhGeModelDefinitie Def in this)
      {
        IDhGeModelDefinitie DefVergelijk = DefObject[Def.Code];
        if( DefVergelijk == null )
        {
          Verschillen.Add( new DhResultaat("Definitie " + Def.Code + " ontbreekt", Def ) );
          return false;
        }
        if( !Def.GeometrieEquals( DefVergelijk, Verschillen ))
        {
          Verschillen.Add( new DhResultaat("Definitie " + Def.Code, Def ) );
          return false;
        }
      }
      return true;
    }

    public override void Write( System.IO.BinaryWriter Bestand )
    {
      int VersieNr = 1;
      Bestand.Write( VersieNr );
      // Layout: version 1, count, then for each definition its full type name followed by its own
      // data, in hashtable order.
      Bestand.Write( mHashtable.Count );
      foreach( DictionaryEntry Node in mHashtable )
      {
        IDhGeModelDefinitie Def = Node.Value as IDhGeModelDefinitie;
        string ObjectClassNaam = Def.GetType().FullName;
        Bestand.Write( ObjectClassNaam );
        Def.Write( Bestand );
      }
    }

    public override void Read( System.IO.BinaryReader Bestand )
    {
      int VersieNr = Bestand.ReadInt32();
      if (VersieNr < 1 || VersieNr > 1)
      {
        throw new DhException("Versienummer bij lezen van DhGeModelDefinities onjuist");     
      }

      mHashtable.Clear();
      int n = Bestand.ReadInt32();
      for( int i = 0; i < n ; i++ )
      {
        // The type name must be creatable by CreateInstance; the definition is keyed by the code
        // it has just read.
        IDhGeModelDefinitie Definitie = DhGeObject.CreateInstance( Bestand.ReadString()) as IDhGeModelDefinitie;
        Definitie.Read( Bestand );
        Add( Definitie );
      }
    }

    public override void Dump()
    {
      Console.Write( "Object: ");
      Console.WriteLine( "DhGeModelDefinities");

      Console.Write( "Aantal: ");
      Console.WriteLine( mHashtable.Count );
      int Teller = 0;
      foreach( DictionaryEntry Node in mHashtable )
      {
        Console.Write( Teller );
        Teller += 1;
        Console.Write( " :");
        (Node.Value as IDhGeModelDefinitie).Dump();
      }
      base.Dump();
    }

    public void Clear()
    {
      mHashtable.Clear();
    }

    public IDhGeModelDefinitie this[ string Code ]
    {
      get
      {
        // An unknown code gives null rather than an exception.
        return mHashtable[ Code ] as IDhGeModelDefinitie;
      }
      set
      {
        // Stores under the given key, silently replacing any definition already there; the key is
        // not checked against the value's Code.
        value.Parent = this;
        mHashtable[ Code ] = value;
      }
    }
    
    public void Add( IDhGeModelDefinitie Definitie )
    {
      // Hashtable.Add throws on a duplicate or null code, before Parent is set.
      mHashtable.Add(Definitie.Code, Definitie);
      Definitie.Parent = this;
    }

    public void AddRange( DhGeModelDefinities Definities )
    {
      // Adds the same instances, not copies, and reparents them to this collection; a duplicate
      // code throws midway, leaving the earlier ones added.
      foreach( DictionaryEntry Node in Definities.mHashtable )
      {
        IDhGeModelDefinitie Definitie = Node.Value as IDhGeModelDefinitie;
        this.Add( Definitie );
      }
    }

    public void Remove( string Code )
    {
      // An unknown code is ignored; the removed definition's Parent is not changed.
      mHashtable.Remove( Code );
    }

    public void Remove( IDhGeModelDefinitie Definitie )
    {
      mHashtable.Remove( Definitie.Code );
    }

    public IDhGeModelDefinitie GetFirst()
    {
      // Restarts the shared cursor; an empty collection returns null and leaves no cursor.
      mEnumerator = mHashtable.GetEnumerator();
      IDhGeModelDefinitie Definitie = null;
      if( mEnumerator.MoveNext() )
      {
        Definitie = mEnumerator.Value as IDhGeModelDefinitie;
      }
      else
      {
        mEnumerator = null;
      }

      return Definitie;
    }

    public IDhGeModelDefinitie GetNext()
    {
      // GetNext needs a live cursor from GetFirst, and throws after the end has returned null.
      if( mEnumerator == null )
      {
        throw new DhException("MoveNext zonder MoveFirst in DhGeModelDefinities");
      }
      IDhGeModelDefinitie Definitie = null;
      if( mEnumerator.MoveNext() )
      {
        Definitie = mEnumerator.Value as IDhGeModelDefinitie;
      }
      else
      {
        mEnumerator = null;
      }

      return Definitie;
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
      // Values come in hashtable order, which does not follow the codes.
      return mHashtable.Values.GetEnumerator();
    }

    IEnumerator<IDhGeModelDefinitie> IEnumerable<IDhGeModelDefinitie>.GetEnumerator()
    {
      return mHashtable.Values.Cast<IDhGeModelDefinitie>().GetEnumerator();
    }

    #region DhGeBoomViewer
    public override string BoomViewerInfo
    {
      get { return Count.ToString( ) + " modeldefinities"; }
    }
    public override List<IDhGeBoomViewer> BoomViewerTakken
    {
      get
      {
        List<IDhGeBoomViewer> Takken = new List<IDhGeBoomViewer>();
        // The tree view lists definitions sorted by code.
        foreach( IDhGeModelDefinitie Def in this.OrderBy( def => def.Code )) 
        {
          Takken.Add( Def as IDhGeBoomViewer );
        }
     
        return Takken;
      }
    }
    #endregion
    
    // Adds copies of all elements of the specified collection whose code does not exist in 'this' instance.
    public void Merge( DhGeModelDefinities Objecten)
    {
      foreach( DictionaryEntry Node in Objecten.mHashtable)
      {
        IDhGeModelDefinitie Definitie = Node.Value as IDhGeModelDefinitie;
        // Only codes not yet present are added, and as copies, so existing definitions are never
        // replaced.
        if( this[ Definitie.Code ] == null )
        {
          Add( Definitie.Copy() as IDhGeModelDefinitie );
        }
      }
    }

    public List<string> VoldoetAanWildcard( string WildcardCode )
    {
      List<string> Codes = new List<string>();
      foreach( DictionaryEntry Entry in mHashtable)
      {
        IDhGeModelDefinitie Definitie = Entry.Value as IDhGeModelDefinitie;
        // Returns the codes that match the pattern according to DhWaarde.VoldoetAanWildcard, in
        // hashtable order.
        if( DhWaarde.VoldoetAanWildcard( WildcardCode, Definitie.Code ))
        {
          Codes.Add( Definitie.Code);
        }
      }
      return Codes;
    }
  }
}
