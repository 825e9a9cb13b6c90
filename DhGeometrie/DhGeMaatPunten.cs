using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using IDhGeometrie;

namespace DhGeometrie
{
  /// <summary>Array van maatpunten</summary>
  [ClassInterface(ClassInterfaceType.None)]
  [Guid("5805A1AA-5FD2-44E2-9756-A35BB5B63240")]
  public class DhGeMaatPunten : DhGeObjecten<DhGeMaatPunt>,
                                       IDhGeMaatPunten
  {
    /// <summary>Constructor</summary>
    public DhGeMaatPunten() 
      : base()
    {
    }

    /// <summary>Constructor</summary>
    public DhGeMaatPunten(DhGeMaatPunten Objecten)
      : base(Objecten)
    {
    }
    
    /// <summary>Constructor</summary>
    public DhGeMaatPunten(int Aantal)
      : base(Aantal)
    {
    }

    /// <summary>Naam object</summary>
    public override string TypeNaam
    {
      get { return "Maatpunten"; }
    }

    /// <summary>Kopieeert het object</summary>
    public override object Copy()
    {
      return new DhGeMaatPunten(this);
    }
    
    /// <summary>Schrijft de object naar een geopend binair bestand
    /// en maakt het Stream object leeg</summary>
    /// <param name="Bestand">Stream object van het geopend bestand</param>
    public override void Write(BinaryWriter Bestand)
    {
      // verander versienummer bij het opslaan van nieuwe resultaten
      int Versie = 1;

      // The collection's own version comes first, followed by the base list's version and items;
      // Read must consume them in the same order.
      Bestand.Write(Versie);

      base.Write(Bestand);
    }
    
    /// <summary>Leest het object in van een geopend binair bestand</summary>
    /// <param name="Bestand">Stream object vam het geopend bestand</param>
    public override void Read(BinaryReader Bestand)
    {
      // verander KMinVersie bij het verbreken van de legacy
      int KMinVersie, KMaxVersie, LeesVersie;

      KMinVersie = 1;
      KMaxVersie = 1;

      LeesVersie = Bestand.ReadInt32();

      // Only version 1 is accepted; any other number throws before the base list is read.
      if (LeesVersie < KMinVersie || LeesVersie > KMaxVersie)
      {
        throw new LorsaLin.DhException(
            "Versienummer bij lezen van DhGeMaatPunten onjuist");
      }

      if (LeesVersie >= 1)
      {
        base.Read(Bestand);
      }
    }

    /// <summary>
    /// Geeft de inhoud van het object naar 'Console'
    /// <br/>
    /// Herschrijf deze-procedure om de inhoud van het object naar Console te 
    /// schrijven
    /// </summary>
    public override void Dump()
    {
      Console.Write("Object: ");
      Console.WriteLine("DhGeMaatPunten");

      base.Dump();
    }
    
    /// <summary>Geeft bij een index het maatpunt terug</summary>
    /// <param name="Index">Positie index</param>
    public new DhGeMaatPunt this[Int32 Index]
    {
      // This cast throws if a different DhGeObject type has been stored at this index through the
      // base indexer.
      get { return (DhGeMaatPunt)base[Index]; }
      set { base[Index] = value; }
    }
    
    /// <summary>
    /// Geeft informatie terug over de inhoud
    /// </summary>
    public override string BoomViewerInfo
    {
      get
      {
        StringBuilder Info = new StringBuilder();
        Info.Append("Aantal: ");
        Info.Append(Count);
        for (int i = 0; i < Count; i++)
        {
          Info.AppendLine();
          Info.Append(this[i].Punt.BoomViewerInfo);
          if (this[i].AanhaalLijn)
            Info.Append(" met aanhaallijn ");
          else
            Info.Append(" zonder aanhaallijn ");
          // The override text is appended only when it is not empty, so a point without one shows
          // only its point and leader information.
          if (this[i].Tekst != "")
            Info.Append(this[i].Tekst);
        }
        return Info.ToString();
      }
    }

    /// <summary>Transformeert een geometrisch maatpuntenobject</summary>
    /// <param name="Trans">Transformatie</param>
    public void Transformeer(DhGeTransformatie Trans)
    {
      for (int i = 0; i < Count; i++)
      {
        // Each point is transformed in place, so every reference to these points also sees the
        // change.
        Trans.Transformeer(this[i].Punt);
      }
    }
  };
}
