/*
 * Holds a polyline along which dimensioning is placed, together with the side the dimension line
 * goes to (Bestemming) and its kind (Soort). IsValide checks that the line has real length and
 * that both enums are set. The static helpers turn a side into two unit axes: one perpendicular to
 * the carrier and one along the dimension line. Binary and XML storage write a version, then the
 * two enums as integers, then the base element, and read them back in the same order.
 */
using System;
using System.IO;
using System.Xml;
using LorsaLin;

namespace DhGeometrie
{
  /// <summary>
  /// Lijnvormige drager waarlangs maatvoering wordt gezet: een polylijn met de plaats (bestemming)
  /// en de soort van de maatlijn.
  /// </summary>
  [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
  [System.Runtime.InteropServices.Guid("2B9E5C71-8D3A-4F6E-B1C4-7A3D9E5B2C86")]
  public class DhGeMaatDrager : DhGe1DElement
  {
    private const string mKlasseNaam = "DhGeometrie.DhGeMaatDrager";

    public DhGeMaatDrager() : base() { }
    public DhGeMaatDrager(DhGeMaatDrager Object) : base(Object)
    {
      Bestemming = Object.Bestemming;
      Soort = Object.Soort;
    }
    public DhGeMaatDrager(DhGePolylijn Polylijn, DhGeMaatDragerBestemming Bestemming, DhGeMaatDragerSoort Soort, DhGeSchaalSet SchaalSet)
      : base(Polylijn, SchaalSet)
    {
      this.Bestemming = Bestemming;
      this.Soort = Soort;
    }

    public override string TypeNaam { get { return "Maatdrager"; } }
    public DhGeMaatDragerBestemming Bestemming { get; set; }
    public DhGeMaatDragerSoort Soort { get; set; }
    /// <summary>Een maatdrager is bruikbaar met een lijn van minstens één segment en een bekende soort en bestemming.</summary>
    public bool IsValide
    {
      get
      {
        // A polyline whose points all coincide has a length within PuntTolerantie and fails, even
        // when Count > 0. Either enum left at Onbepaald also fails.
        return Polylijn != null && Polylijn.Count > 0 && Polylijn.Lengte() > DhGePunt.PuntTolerantie
               && Soort != DhGeMaatDragerSoort.Onbepaald && Bestemming != DhGeMaatDragerBestemming.Onbepaald;
      }
    }
    /// <summary>Projecteert de drager loodrecht op het xy-vlak.</summary>
    public void VerplaatsNaarXYVlak()
    {
      Polylijn = Polylijn.Projecteer(new DhGeBasisVlakPlat());
    }

    /// <summary>Richting vanaf de drager naar de maatlijn (in het xy-vlak), null zonder zijde.</summary>
    public static DhGeRichting BestemmingNaarLoodrecht(DhGeMaatDragerBestemming Bestemming)
    {
      switch (Bestemming)
      {
        case DhGeMaatDragerBestemming.Boven: return DhGeRichting.YAs();
        case DhGeMaatDragerBestemming.Onder: return -DhGeRichting.YAs();
        case DhGeMaatDragerBestemming.Rechts: return DhGeRichting.XAs();
        case DhGeMaatDragerBestemming.Links: return -DhGeRichting.XAs();
        // Onbepaald and any value not listed give null, so BestemmingNaarRichting and its callers
        // must handle a missing direction.
        default: return null;
      }
    }
    /// <summary>Richting langs de maatlijn: x voor boven en onder, y voor links en rechts.</summary>
    public static DhGeRichting BestemmingNaarRichting(DhGeMaatDragerBestemming Bestemming)
    {
      DhGeRichting Loodrecht = BestemmingNaarLoodrecht(Bestemming);
      // Boven gives the y axis, whose y component is nonzero, so the result is the x axis. Links
      // gives the negative x axis, whose y is 0, so the result is the y axis.
      return Loodrecht == null ? null : Math.Abs(Loodrecht.y) > 0 ? DhGeRichting.XAs() : DhGeRichting.YAs();
    }

    public override object Copy() { return new DhGeMaatDrager(this); }

    public override void Write(BinaryWriter Bestand)
    {
      // Read rejects any other version number. The order here must stay identical to the order in
      // Read.
      Bestand.Write(1);
      Bestand.Write((int)Bestemming);
      Bestand.Write((int)Soort);
      base.Write(Bestand);
    }
    public override void Read(BinaryReader Bestand)
    {
      if (Bestand.ReadInt32() != 1) throw new DhException("Versienummer bij lezen van DhGeMaatDrager onjuist");
      // The cast does not check the range, so an unknown stored integer becomes an unnamed enum
      // value.
      Bestemming = (DhGeMaatDragerBestemming)Bestand.ReadInt32();
      Soort = (DhGeMaatDragerSoort)Bestand.ReadInt32();
      base.Read(Bestand);
    }
    public override void XmlWrite(XmlNode ParentNode)
    {
      XmlElement Element = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
      DhXml.XmlWriteVersion(Element, 1);
      DhXml.XmlWriteAttribute(Element, "Bestemming", (int)Bestemming);
      DhXml.XmlWriteAttribute(Element, "Soort", (int)Soort);
      base.XmlWrite(Element);
    }
    public override void XmlRead(XmlNode Node)
    {
      XmlElement Element = DhXml.XmlGetElement(Node);
      if (DhXml.XmlReadVersion(Element, 1, mKlasseNaam) >= 1)
      {
        Bestemming = (DhGeMaatDragerBestemming)DhXml.XmlReadInt(Element, "Bestemming", mKlasseNaam);
        Soort = (DhGeMaatDragerSoort)DhXml.XmlReadInt(Element, "Soort", mKlasseNaam);
        // base.XmlWrite was given this element as its parent, so the base content sits in the
        // first child node, not in this element.
        base.XmlRead(Element.FirstChild);
      }
    }
  }
}
