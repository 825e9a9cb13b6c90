using System;
using System.Runtime.InteropServices;
using System.IO;

using LorsaLin;
using IDhGeometrie;

namespace DhGeometrie
{
  /// <summary>
  /// Samenvatting van DhGeRichtingen.
  /// </summary>
  [ClassInterface(ClassInterfaceType.None)]
  [Guid("49d5b014-96b6-41d7-a92a-99926ec33e90")]
  public class
  DhGeRichtingen : DhGeObjecten<DhGeRichting>, IDhGeRichtingen
  {

    /// <summary>
    /// Constructor
    /// waarde in de containerklasse
    /// </summary>
    public DhGeRichtingen()
    {
    }

    #region Copy contructor

    /// <summary>
    /// Copy constructor
    /// </summary>
    /// <param name="Objecten">
    /// objecten waaruit wordt gekopieerd
    /// </param>
    public DhGeRichtingen( DhGeRichtingen Objecten ) :
      base(Objecten)
    {
    }

    #endregion

    #region DhGeRichtingen Constructors

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="Aantal">
    /// het aantal elementen die tijdens initialisatie moeten worden
    /// gereserveerd
    /// </param>
    public DhGeRichtingen( int Aantal ) :
      base(Aantal)
    {
    } //DhGeRichtingen

    #endregion

    #region DhGeObject redefinitions

         /// <summary>
    /// Het type van het object als omschrijvende string
    /// </summary>
    public override string TypeNaam
    {
      get
      {
        return("Richtingen");
      }
    }

    /// <summary> 
    /// Maak een kopie van dit object
    /// </summary>
    /// <returns>
    /// Kopie van dit object
    /// </returns>
    public override object Copy()
    {
      return(new DhGeRichtingen(this));
    } // Copy

    /// <summary>
    /// Schrijf dit object naar een binaire file
    /// </summary>
    /// <param name="Bestand">Geopende schrijf file</param>
    public override void Write( BinaryWriter Bestand )
    {
      // Version 1 is the only layout Read accepts; changing this number requires a matching change
      // in Read.
      int version = 1;

      // Eigen versie-nummer
      Bestand.Write(version);

      // Aantal objecten
      Bestand.Write(Count);
      // Elements are written in index order right after the count, so Read rebuilds the list in
      // the same order.
      for (int i=0; i < Count; i++)
        this[i].Write( Bestand );
    } // Write

    /// <summary>
    /// Lees dit object uit een geopende binaire file
    /// </summary>
    /// <param name="Bestand">Geopende lees file</param>
    public override void Read( BinaryReader Bestand )
    {
      int version, i, count;
      DhGeRichting obj;

      // Eigen versie-nummer
      version = Bestand.ReadInt32();
      // Any version other than 1 is rejected before anything is read, so the list is left
      // untouched on a bad file.
      if (version < 1 || version > 1 )
        throw new DhException("Versienummer bij lezen van DhGeRichtingen onjuist");

      if ( version >= 1 )
      {
        // Existing elements are discarded so that reading replaces the contents rather than
        // appending to them.
        Clear();
        count = Bestand.ReadInt32();
        for (i=0; i < count; i++)
        { obj = new DhGeRichting();
          obj.Read( Bestand );
          Add(obj);
        }
      }
    } // Read

    /// <summary>
    /// Dump dit object naar stdout; alleen debug-versie
    /// </summary>
    public override void Dump()
    {
      Console.Write("Object: ");
      Console.WriteLine("DhGeRichtingen");
      
      base.Dump();
    } // Dump

    /// <summary>
    /// Indexer returns an element of DhGeRichtingen element with
    /// the specified index.
    /// </summary>
    /// <param name="Index">
    /// the index of the element that must be returned
    /// </param>
    /// <returns>
    /// element with the specified index that must be returned
    /// </returns>
    new public DhGeRichting this[int Index]
    {
      get
      {
        return ((DhGeRichting)base[Index]);
      }
      set
      {
        base[Index] = value;
      }
    }

    /// <summary>
    /// Applies the transformation to each direction in place; an empty list is left unchanged.
    /// </summary>
    public virtual void Transformeer(DhGeTransformatie Trans)
    {
      for (int i = 0; i < Count; i++)
        Trans.Transformeer(this[i]);
    }

    #endregion

  } // class DhGeRichtingen
} // DhGeometrie
