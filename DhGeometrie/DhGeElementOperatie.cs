using System;
using System.Collections.Generic;
using System.Linq;
using LorsaLin;

namespace DhGeometrie
{
  /// <summary>
  /// Bewerking die bij het plaatsen op de vormelementen van een lijnvormige plaatsing wordt
  /// toegepast (onderbreken, afschuinen).
  /// </summary>
  [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
  [System.Runtime.InteropServices.Guid("A1E6C3F8-4B2D-4A9E-8F71-3C5D9B2E6A14")]
  public class DhGeElementOperatie
  {
    public DhGeElementOperatie() { }
    public DhGeElementOperatie(DhGeElementOperatie Operatie) { }

    /// <summary>Past de operatie toe op de vormelementen (in de ruimte van de plaatsing).</summary>
    public virtual void BewerkLijnvormig(DhGe2DLijnvormigePlaatsing OorspronkelijkePlaatsing, DhGeElementen VormElementen, double Van, double Tot, bool Voor2D)
    {
      throw new DhException("Override van DhGeElementOperatie.BewerkLijnvormig vergeten");
    }
  }

  /// <summary>Lijst van element-operaties, toegepast in volgorde.</summary>
  [System.Runtime.InteropServices.ComVisible(false)]
  public class DhGeElementOperaties : List<DhGeElementOperatie>
  {
    public DhGeElementOperaties() { }
    public DhGeElementOperaties(DhGeElementOperaties Operaties) : base(Operaties) { }

    /// <summary>Past alle operaties na elkaar toe op het element; het resultaat kan meer (of geen) elementen bevatten.</summary>
    public DhGeElementen BewerkLijnvormig(DhGe2DLijnvormigePlaatsing Plaatsing, DhGeElement Element, double Van, double Tot, bool Voor2D)
    {
      DhGeElementen Elementen = new DhGeElementen(Element);
      foreach (DhGeElementOperatie Operatie in this) Operatie.BewerkLijnvormig(Plaatsing, Elementen, Van, Tot, Voor2D);
      return Elementen;
    }
  }

  /// <summary>
  /// Schuint het begin of het eind van de lijnvormige plaatsing af: de vormelementen worden
  /// ingekort of verlengd tot de lijn door het (met Offset verschoven) eindpunt in de
  /// afschuinrichting.
  /// </summary>
  [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
  [System.Runtime.InteropServices.Guid("E7B2D94A-6C1F-4E3B-A8D5-9F2C4B7E1A63")]
  public class DhGeElementOperatieLijnAfschuinen : DhGeElementOperatie
  {
    public DhGeElementOperatieLijnAfschuinen()
    {
      AfschuinRichting = new DhGeRichting();
      SluitLijn = true;
    }
    public DhGeElementOperatieLijnAfschuinen(DhGeElementOperatieLijnAfschuinen Operatie) : base(Operatie)
    {
      AfschuinRichting = (DhGeRichting)Operatie.AfschuinRichting.Copy();
      IsBegin = Operatie.IsBegin;
      SluitLijn = Operatie.SluitLijn;
      Offset = Operatie.Offset;
    }

    /// <summary>Richting van de afschuinlijn (lokaal in de plaatsing).</summary>
    public DhGeRichting AfschuinRichting { get; set; }
    /// <summary>Afschuinen aan het begin (anders het eind) van de lijn.</summary>
    public bool IsBegin { get; set; }
    /// <summary>Of de nieuwe rand van een vlak zichtbaar is.</summary>
    public bool SluitLijn { get; set; }
    /// <summary>Verschuiving van de afschuinlijn langs de lijn, van het eindpunt de lijn in.</summary>
    public double Offset { get; set; }

    /// <summary>
    /// Schuift de hoekpunten op de dwarslijn door het eindpunt naar buiten, zodat het afkappen ook
    /// een verlenging tot de afschuinlijn geeft.
    /// </summary>
    private static DhGeOppervlak Verleng(DhGeOppervlak Oppervlak, DhGePunt Eind, DhGeRichting Buiten)
    {
      DhGePolygoon Rand = Oppervlak.BasisVlak.TransformeerNaarGlobaal(Oppervlak.Buitenkant);
      DhGeBoundingBox Box = Rand.BoundingBox;
      double Afstand = 2 * (Box.Lengte + Box.Hoogte + Box.Diepte);
      double EindMaat = Buiten.InProduct(Eind);
      for (int i = 0; i < Rand.PolylijnPunten.Count; i++)
        if (Math.Abs(Buiten.InProduct(Rand.PolylijnPunten[i]) - EindMaat) < DhGePunt.PuntTolerantie)
          Rand.PolylijnPunten[i] = Rand.PolylijnPunten[i] + (DhGePunt)(Afstand * Buiten);
      DhGeOppervlak Res = new DhGeOppervlak(Rand, ((DhGeBasisVlakPlat)Oppervlak.BasisVlak).Normaal);
      Res.PlaatsGaten(Res.BasisVlak.TransformeerNaarLokaal(Oppervlak.BasisVlak.TransformeerNaarGlobaal(Oppervlak.Gaten)));
      return Res;
    }

    public override void BewerkLijnvormig(DhGe2DLijnvormigePlaatsing OorspronkelijkePlaatsing, DhGeElementen VormElementen, double Van, double Tot, bool Voor2D)
    {
      DhGePolylijn As = OorspronkelijkePlaatsing.Polylijn;
      if (As == null || As.Count == 0 || AfschuinRichting.Lengte2() < DhGeRichting.HoekTolerantie2) return;
      DhGeRichting Inwaarts = IsBegin ? As.GeefStartRichting() : -As.GeefEindRichting();
      Inwaarts.Normaliseer();
      DhGePunt Punt = (IsBegin ? As.GeefStartPunt() : As.GeefEindPunt()) + (DhGePunt)(Offset * Inwaarts);
      DhGeLijnSegment Snijlijn = new DhGeLijnSegment(Punt, AfschuinRichting);
      DhGeRichting Normaal = AfschuinRichting.UitProduct(DhGeRichting.ZAs());
      if (Normaal.InProduct(Inwaarts) > 0) Normaal = -Normaal;
      DhGeBasisVlakPlat Kapvlak = new DhGeBasisVlakPlat(Normaal, Punt);
      for (int i = VormElementen.Count - 1; i >= 0; i--)
      {
        DhGeElement Element = VormElementen[i];
        if (Element is DhGe1DElement)
        {
          DhGePolylijn Lijn = ((DhGe1DElement)Element).Polylijn;
          DhGeSegment Segment = IsBegin ? Lijn[0] : Lijn[Lijn.Count - 1];
          DhGePunten Snij = Snijlijn.SnijOneindig(Segment);
          if (Snij.Count > 0)
            Lijn.VerlegPunt(IsBegin ? 0 : Lijn.Count - 1, IsBegin ? 0 : Segment.GeefBepalendePunten().Count - 1, Snij[0]);
        }
        else if (Element is DhGe2DElement)
        {
          DhGe2DElement Vlak = (DhGe2DElement)Element;
          DhGeOppervlakken Delen = Verleng(Vlak.Oppervlak, Punt, -Inwaarts).KapAf(Kapvlak);
          VormElementen.RemoveAt(i);
          foreach (DhGeOppervlak Deel in Delen)
          {
            DhGe2DElement Nieuw = (DhGe2DElement)Vlak.Copy();
            for (int s = 0; s < Deel.Buitenkant.Count; s++)
              if (Kapvlak.PuntInNormaalRichting(Deel.BasisVlak.TransformeerNaarGlobaal(Deel.Buitenkant[s].GeefTussenPunt())) == 0)
                Deel.Buitenkant.ZetZichtbaarheid(s, SluitLijn);
            Nieuw.Oppervlak = Deel;
            VormElementen.Insert(i, Nieuw);
          }
        }
        else if (Element is DhGe2DLijnvormigePlaatsing)
          Element.VoegOperatieToe(new DhGeElementOperatieLijnAfschuinen(this));
      }
    }
  }
}
