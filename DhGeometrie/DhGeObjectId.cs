using System;
using System.IO;
using System.Runtime.InteropServices;
using DhDocument;
using System.Diagnostics;
using LorsaLin;
using IDhGeometrie;

namespace DhGeometrie
{
  /// <summary>
  /// Convert geometrie
  /// </summary>
  [ClassInterface(ClassInterfaceType.None)]
  [DebuggerDisplay("{Id}")]
  [Guid("088117F6-A931-4E10-875D-B543D9EFF3AF")]
  public class DhGeObjectId : IDhGeObjectId
  {
    /*****************************************************************
      * eigenschappen      
      *                                                                */
    private Guid mObjectId;
    /**      * einde eigenschappen                                       **/

    /*****************************************************************
      * constructoren  
      *                  
      *---------------------------------------------------------------*/
    
    /// <summary>Constructor</summary>
    public DhGeObjectId() 
    {
      // A new id is always a fresh random Guid, never Guid.Empty.
      mObjectId = Guid.NewGuid();
    }

    /// <summary>Constructor</summary>
    public DhGeObjectId(DhGeObjectId Object)
    {
      mObjectId = Object.mObjectId;
    }

    /// <summary>Creation</summary>
    /// <param name="Id">Unique id</param>
    public DhGeObjectId(Guid Id)
    {
      mObjectId = Id;
    }

    /// <summary>Aangeven of de id leeg is</summary>
    public bool Empty
    {
      get { return mObjectId == Guid.Empty; }
    }

    /// <summary>De unieke id van dit object</summary>
    public Guid Id
    {
      get { return mObjectId; }
      set { mObjectId = value; }
    }

    /// <summary>
    /// Equals
    /// <br/>
    /// vergelijkt een ander object met dit object
    /// </summary>
    /// <param name="ObjectId">Ander object</param>
    /// <returns>Of objecten gelijk zijn</returns>
    public override bool Equals(object ObjectId)
    {
      // A null argument or one of another type is not equal to this object.
      DhGeObjectId Id = ObjectId as DhGeObjectId;
      return Id != null && mObjectId.CompareTo(Id.mObjectId) == 0;
    }

    /// <summary>
    /// Voor het geval Equals gebruikt wordt, dan moet deze ook gebruikt worden
    /// </summary>
    /// <returns></returns>
    public override int GetHashCode()
    {
      return mObjectId.GetHashCode();
    }

    /// <summary>
    /// Kopieert het object
    /// <br/>
    /// Deze procedure moet, eventueel door middel van override, over ruled
    /// worden door de objecten
    /// </summary>
    /// <returns></returns>
    public virtual DhGeObjectId Copy()
    {
      return new DhGeObjectId(this);
    }
    
    /// <summary>Schrijf de object titel naar een geopend binair bestand</summary>
    /// <param name="Bestand">Object van het geopend bestand</param>
    public virtual void Write(BinaryWriter Bestand)
    {
      // verander Versie bij het opslaan van nieuwe resultaten
      Int32 Versie = 1;

      Bestand.Write(Versie);
      // ToByteArray writes 16 bytes with no length prefix, so Read must take exactly 16 bytes.
      Bestand.Write(mObjectId.ToByteArray());
    }
    
    /// <summary>Lees de object titel van een geopend binair bestand</summary>
    /// <param name="Bestand">Object van het geopend bestand</param>
    public virtual void Read(BinaryReader Bestand)
    {
      // verander MinVersie bij het verbreken van de legacy
      Int32 MinVersie, MaxVersie, LeesVersie;
      MinVersie = 1;
      MaxVersie = 1;

      LeesVersie = Bestand.ReadInt32();
      if (LeesVersie < MinVersie || LeesVersie > MaxVersie)
        throw new DhException("Versienummer bij lezen van DhGeObjectId onjuist");
      if (LeesVersie == 1)
      {
        mObjectId = new Guid(Bestand.ReadBytes(16));
      }
    }

    /// <summary>
    /// Geeft de inhoud van het object naar 'Console'
    /// <br/>
    /// Divirsie pas deze code voor tijdelijk debuggen soms aan
    /// </summary>
    public virtual void Dump()
    {
      Console.Write("Object: ");
      Console.WriteLine("DhGeObjectId");
      Console.Write("Guid: ");
      Console.WriteLine(mObjectId.ToString());
    }
  }
}
