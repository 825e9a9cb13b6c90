/*
 * Models a closed solid as a shell of surfaces, with containment tests, cutting by a plane and
 * parametrisation. The solid owns its surface list: each constructor and the setter set the list's
 * Parent to this solid, and the copy constructor copies the list. Cutting goes through the surface
 * list, finds the edges that lie in the cutting plane, joins them into closed loops and caps the
 * cut with new surfaces. The result is then split into separate solids by shared corner points. A
 * list type for solids applies transforming and parametrisation to each member.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml;
using LorsaLin;

namespace DhGeometrie
{
  /// <summary>Veelvlak: een schil van oppervlakken die samen een volume begrenzen</summary>
  [ClassInterface(ClassInterfaceType.None)]
  [Guid("6E1A9C48-3F7B-4D2A-9C15-8B4E2D7A1F63")]
  public class DhGePolyvlak : DhGeObject, IDhGeometrie.IDhGePolyvlak
  {
    private const string mKlasseNaam = "DhGeometrie.DhGePolyvlak";
    private DhGeOppervlakken mOppervlakken;

    public DhGePolyvlak()
    {
      mOppervlakken = new DhGeOppervlakken();
      mOppervlakken.Parent = this;
    }
    public DhGePolyvlak(DhGePolyvlak Object) : base(Object)
    {
      // The copy gets its own surface list, and that list's Parent is set to the copy.
      mOppervlakken = (DhGeOppervlakken)Object.mOppervlakken.Copy();
      mOppervlakken.Parent = this;
    }
    /// <summary>Neemt de oppervlakken over (niet gekopieerd).</summary>
    public DhGePolyvlak(DhGeOppervlakken Oppervlakken)
    {
      // The same list object is kept, so later changes to it through other references show up
      // here. Its Parent is reassigned to this solid.
      mOppervlakken = Oppervlakken;
      mOppervlakken.Parent = this;
    }

    public override string TypeNaam { get { return "Polyvlak"; } }

    public DhGeOppervlakken Oppervlakken
    {
      get { return mOppervlakken; }
      set
      {
        mOppervlakken = value;
        mOppervlakken.Parent = this;
        ClearCurrency();
      }
    }

    /// <summary>
    /// Recomputed on each call from the outer boundaries of the surfaces.
    /// </summary>
    public DhGeBoundingBox BoundingBox { get { return mOppervlakken.BoundingBox; } }

    public void Add(DhGeOppervlak Oppervlak) { mOppervlakken.Add(Oppervlak); }

    public override object Copy() { return new DhGePolyvlak(this); }

    public void Transformeer(DhGeTransformatie Trans) { mOppervlakken.Transformeer(Trans); }

    /// <summary>Verwijdert lege oppervlakken; false als er geen gesloten schil van minstens vier vlakken overblijft.</summary>
    public bool Opschonen()
    {
      // Runs backwards so that RemoveAt is safe. Surfaces whose own Opschonen returns false are
      // removed.
      for (int i = mOppervlakken.Count - 1; i >= 0; i--)
        if (!mOppervlakken[i].Opschonen()) mOppervlakken.RemoveAt(i);
      // Four is the fewest faces a closed shell of flat faces can have, as in a tetrahedron. Three
      // surfaces left give false, and the removals stay in effect either way.
      return mOppervlakken.Count >= 4;
    }

    public bool OverlaptBox(DhGeBoundingBox Box)
    {
      // A surface touching the box settles the test right away.
      foreach (DhGeOppervlak Oppervlak in mOppervlakken)
        if (Oppervlak.OverlaptBox(Box)) return true;
      DhGeBoundingBox Eigen = BoundingBox;
      // Without touching faces, one shape may still lie inside the other. The midpoint tests catch
      // this: the box centre inside the solid, or the solid's box centre inside the box. An empty
      // solid gives false.
      return !Eigen.Empty && (PuntIn(Box.Midden) || Box.PuntIn(Eigen.Midden));
    }

    /// <summary>
    /// Of het punt binnen of op de schil ligt: een straal vanuit het punt moet de schil een
    /// oneven aantal keren snijden.
    /// </summary>
    public bool PuntIn(DhGePunt Punt)
    {
      // A point on any surface counts as inside before any ray is cast.
      if (mOppervlakken.Any(o => o.PuntOp(Punt))) return true;
      DhGeBoundingBox Box = BoundingBox;
      // A point outside the solid's box is outside the solid.
      if (Box.Empty || !Box.PuntIn(Punt)) return false;
      // L is longer than the box diagonal. For example, a 1×1×1 box gives L = 7 against a diagonal
      // of about 1.73, so the ray's far end always lies outside the box.
      double L = 2 * (Box.Lengte + Box.Hoogte + Box.Diepte) + 1;
      // A fixed direction with three slightly different components, so the ray runs along no axis.
      DhGeRichting Richting = new DhGeRichting(0.5773, 0.5774, 0.5775);
      DhGePolylijn Straal = new DhGePolylijn(Punt, Punt + (DhGePunt)(L * Richting));
      DhGePunten Snijpunten = new DhGePunten();
      foreach (DhGeOppervlak Oppervlak in mOppervlakken)
        foreach (DhGePunt P in Oppervlak.Snij(Straal))
          if (Snijpunten.IndexOf(P) < 0) Snijpunten.Add(P);
      // An odd number of crossings means the point is inside.
      return Snijpunten.Count % 2 == 1;
    }

    /// <summary>
    /// Kapt het veelvlak af met het vlak: het deel aan de negatieve kant van de normaal blijft over,
    /// de snede wordt gedicht met vlakken in het kapvlak. Elk los stuk wordt een eigen veelvlak.
    /// </summary>
    public DhGePolyvlakken KapAf(DhGeBasisVlakPlat Vlak)
    {
      // These are the pieces on the negative side. Caps for the cut are added to this list below.
      DhGeOppervlakken Delen = mOppervlakken.KapAf(Vlak);
      DhGePolylijnen Randen = new DhGePolylijnen();
      foreach (DhGeOppervlak Deel in Delen)
      {
        // A flat piece whose normal is parallel to the cutting plane and whose start point lies on
        // that plane is taken to lie in the plane. Its edges are not counted as cut edges.
        if (Deel.BasisVlak is DhGeBasisVlakPlat && ((DhGeBasisVlakPlat)Deel.BasisVlak).Normaal.IsParallel(Vlak.Normaal)
            && Vlak.PuntInNormaalRichting(Deel.BasisVlak.TransformeerNaarGlobaal(Deel.Buitenkant.GeefStartPunt())) == 0)
          continue;
        // The outer boundary and the holes are moved to global coordinates so they can be tested
        // against the cutting plane.
        DhGePolygonen Grenzen = new DhGePolygonen { Deel.BasisVlak.TransformeerNaarGlobaal(Deel.Buitenkant) };
        Grenzen.AddRange(Deel.BasisVlak.TransformeerNaarGlobaal(Deel.Gaten));
        foreach (DhGePolygoon Grens in Grenzen)
          foreach (DhGeSegment Segment in Grens)
            if (Vlak.PuntInNormaalRichting(Segment.BeginPunt) == 0 && Vlak.PuntInNormaalRichting(Segment.EindPunt) == 0
                && Vlak.PuntInNormaalRichting(Segment.GeefTussenPunt()) == 0)
              Randen.Add(new DhGePolylijn(Segment));
      }
      // The collected cut edges are joined into as few lines as possible.
      Randen.PlakAanElkaar();
      DhGePolygonen Lussen = new DhGePolygonen();
      foreach (DhGePolylijn Rand in Randen)
        if (Rand.IsGesloten() && Rand.Count > 2) Lussen.Add(new DhGePolygoon(Rand));
      foreach (DhGePolygoon Lus in Lussen)
      {
        // A loop that lies inside another loop gets no cap of its own. For example, with loops A ⊃
        // B ⊃ C, only A is capped, and both B and C become its holes.
        if (Lussen.Any(l => l != Lus && Lus.LigtBinnen(l))) continue;
        // The cap lies in the cutting plane and uses its normal.
        DhGeOppervlak Dek = new DhGeOppervlak(Lus, Vlak.Normaal);
        // The holes are moved into the cap's local coordinates before they are placed.
        Dek.PlaatsGaten(new DhGePolygonen(Lussen.Where(l => l != Lus && l.LigtBinnen(Lus)).Select(l => Dek.BasisVlak.TransformeerNaarLokaal(l))));
        Delen.Add(Dek);
      }
      // The pieces and the caps together are split into separate solids.
      return VerdeelInStukken(Delen);
    }

    /// <summary>Groepeert oppervlakken die een hoekpunt delen tot aparte veelvlakken.</summary>
    private static DhGePolyvlakken VerdeelInStukken(DhGeOppervlakken Vlakken)
    {
      // The corner points of each outer boundary, in global coordinates, are the only points
      // compared; hole points are not.
      List<DhGePunten> Punten = Vlakken.Select(o => o.BasisVlak.TransformeerNaarGlobaal(o.Buitenkant.PolylijnPunten)).ToList();
      int[] Groep = Enumerable.Range(0, Vlakken.Count).ToArray();
      Func<int, int> Wortel = null;
      // Finds the root of a group and shortens the path on the way (union–find).
      Wortel = i => Groep[i] == i ? i : (Groep[i] = Wortel(Groep[i]));
      for (int i = 0; i < Vlakken.Count; i++)
        for (int j = i + 1; j < Vlakken.Count; j++)
          if (Punten[i].Any(p => Punten[j].IndexOf(p) >= 0)) Groep[Wortel(i)] = Wortel(j);
      DhGePolyvlakken Res = new DhGePolyvlakken();
      // Each group becomes one solid, with its surfaces copied.
      foreach (var Stuk in Enumerable.Range(0, Vlakken.Count).GroupBy(Wortel))
      {
        DhGePolyvlak Polyvlak = new DhGePolyvlak();
        foreach (int i in Stuk) Polyvlak.Add(new DhGeOppervlak(Vlakken[i]));
        Res.Add(Polyvlak);
      }
      return Res;
    }

    /// <summary>Zet elk oppervlak om in (platte) vlakken.</summary>
    public DhGeOppervlakken SplitsInVlakken(int Max, double Precisie)
    {
      DhGeOppervlakken Res = new DhGeOppervlakken();
      // The result is a plain surface list, not placed in any solid.
      foreach (DhGeOppervlak Oppervlak in mOppervlakken) Res.AddRange(Oppervlak.SplitsInVlakken(Max, Precisie));
      return Res;
    }

    public DhGePolyvlak Parametriseer(DhGeParameterMotor Motor)
    {
      DhGePolyvlak Res = new DhGePolyvlak();
      // The results are collected in a new solid in the same surface order.
      foreach (DhGeOppervlak Oppervlak in mOppervlakken) Res.Add(Oppervlak.Parametriseer(Motor));
      return Res;
    }
    public DhGePolyvlak Parametriseer(DhGeObleroParameterMotor Motor)
    {
      DhGePolyvlak Res = new DhGePolyvlak();
      foreach (DhGeOppervlak Oppervlak in mOppervlakken) Res.Add(Oppervlak.Parametriseer(Motor));
      return Res;
    }
    public void VerwerkAfrondingen(DhGeParameterMotor Motor)
    {
      // Each surface is processed in place with the engine.
      foreach (DhGeOppervlak Oppervlak in mOppervlakken) Oppervlak.VerwerkAfrondingen(Motor);
    }

    public override bool GeometrieEquals(DhGeObject GeometrieObject, DhResultaten Verschillen)
    {
      DhGePolyvlak Ander = GeometrieObject as DhGePolyvlak;
      // An object of another type is reported as a difference.
      if (Ander == null)
        return DoVerschilGevondenFunctie(new DhResultaat("Objecttype", this), Verschillen);
      // A surface difference returns false only when DoVerschilGevondenFunctie returns false.
      // Otherwise the base comparison still runs.
      if (!mOppervlakken.GeometrieEquals(Ander.mOppervlakken, Verschillen)
          && !DoVerschilGevondenFunctie(new DhResultaat("Oppervlakken", this), Verschillen))
        return false;
      return base.GeometrieEquals(GeometrieObject, Verschillen);
    }

    public override void Write(BinaryWriter Bestand)
    {
      // Version 1, followed only by the surface list; Read expects exactly this.
      Bestand.Write(1);
      mOppervlakken.Write(Bestand);
    }
    public override void Read(BinaryReader Bestand)
    {
      if (Bestand.ReadInt32() != 1) throw new DhException("Versienummer bij lezen van DhGePolyvlak onjuist");
      mOppervlakken.Read(Bestand);
    }
    public override void XmlWrite(XmlNode ParentNode)
    {
      XmlElement Element = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
      DhXml.XmlWriteVersion(Element, 1);
      mOppervlakken.XmlWrite(Element);
    }
    public override void XmlRead(XmlNode Node)
    {
      XmlElement Element = DhXml.XmlGetElement(Node);
      // An element below version 1 leaves the surfaces unchanged. The surface list is read from
      // the first child.
      if (DhXml.XmlReadVersion(Element, 1, mKlasseNaam) >= 1) mOppervlakken.XmlRead(Element.FirstChild);
    }
    public override void Dump()
    {
      Console.WriteLine("Object: DhGePolyvlak");
      mOppervlakken.Dump();
      base.Dump();
    }
    public override string BoomViewerInfo { get { return mOppervlakken.Count + " oppervlakken"; } }
  }

  /// <summary>Array van veelvlakken</summary>
  [ClassInterface(ClassInterfaceType.None)]
  [Guid("B7D42E19-5C8A-4E3F-A216-9F3C1D5E7B82")]
  public class DhGePolyvlakken : DhGeObjecten<DhGePolyvlak>
  {
    public DhGePolyvlakken() : base() { }
    public DhGePolyvlakken(DhGePolyvlakken Objecten) : base(Objecten) { }
    public DhGePolyvlakken(int Aantal) : base(Aantal) { }
    public override string TypeNaam { get { return "Polyvlakken"; } }
    public override object Copy() { return new DhGePolyvlakken(this); }
    public new DhGePolyvlak this[int Index]
    {
      get { return (DhGePolyvlak)base[Index]; }
      set { base[Index] = value; }
    }
    public void Transformeer(DhGeTransformatie Trans)
    {
      // Each solid is transformed in place.
      foreach (DhGePolyvlak Polyvlak in this) Polyvlak.Transformeer(Trans);
    }
    public DhGePolyvlakken Parametriseer(DhGeParameterMotor Motor)
    {
      DhGePolyvlakken Res = new DhGePolyvlakken();
      // The parametrised solids go into a new list, in the same order.
      foreach (DhGePolyvlak Polyvlak in this) Res.Add(Polyvlak.Parametriseer(Motor));
      return Res;
    }
    public DhGePolyvlakken Parametriseer(DhGeObleroParameterMotor Motor)
    {
      DhGePolyvlakken Res = new DhGePolyvlakken();
      foreach (DhGePolyvlak Polyvlak in this) Res.Add(Polyvlak.Parametriseer(Motor));
      return Res;
    }
    public void VerwerkAfrondingen(DhGeParameterMotor Motor)
    {
      // Each solid is processed in place with the engine.
      foreach (DhGePolyvlak Polyvlak in this) Polyvlak.VerwerkAfrondingen(Motor);
    }
  }
}
