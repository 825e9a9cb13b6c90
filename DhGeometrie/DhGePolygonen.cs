/*
 * A typed list of polygons with transforming, cutting, projecting and set operations.
 * Intersection, difference and cutting copy each polygon before calling its own operation, so this
 * list's polygons keep their shape. Transformeer and SnijEnSplits, by contrast, change them in
 * place. Union merges the other polygons into a growing result, and OntleedGaten folds holes that
 * touch a boundary into the polygons. The compact binary form is a count followed by each polygon.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using LorsaLin;

namespace DhGeometrie
{
  /// <summary>Array van polygonen</summary>
  [ClassInterface(ClassInterfaceType.None)]
  [Guid("9B3D6C11-7A2E-4F5D-B0C8-1E6F3A9D2C57")]
  public class DhGePolygonen : DhGeObjecten<DhGePolygoon>, IDhGeometrie.IDhGePolygonen
  {
    public DhGePolygonen() : base() { }
    public DhGePolygonen(DhGePolygonen Objecten) : base(Objecten) { }
    public DhGePolygonen(int Aantal) : base(Aantal) { }

    public override string TypeNaam { get { return "Polygonen"; } }
    public override object Copy() { return new DhGePolygonen(this); }

    public new DhGePolygoon this[int Index]
    {
      get { return (DhGePolygoon)base[Index]; }
      set { base[Index] = value; }
    }

    public void Transformeer(DhGeTransformatie Trans)
    {
      // Each polygon is transformed in place.
      foreach (DhGePolygoon Polygoon in this) Polygoon.Transformeer(Trans);
    }

    public DhGePolygonen KapAf(DhGeBasisVlakPlat Vlak)
    {
      DhGePolygonen Res = new DhGePolygonen();
      // Each polygon is copied before cutting, unlike the surface list, which cuts its members
      // directly. Every piece of every polygon ends up in the new list.
      foreach (DhGePolygoon Polygoon in this) Res.AddRange(new DhGePolygoon(Polygoon).KapAf(Vlak));
      return Res;
    }

    public DhGePolygonen Parametriseer(DhGeParameterMotor Motor)
    {
      // Each polygon is mapped to its parametrised result, in the same order.
      return new DhGePolygonen(this.Select(p => p.Parametriseer(Motor)));
    }
    public DhGePolygonen Parametriseer(DhGeObleroParameterMotor Motor)
    {
      return new DhGePolygonen(this.Select(p => p.Parametriseer(Motor)));
    }
    /// <summary>
    /// Used by the LINQ-based methods to wrap a sequence in a new list.
    /// </summary>
    public DhGePolygonen(IEnumerable<DhGePolygoon> Polygonen) : this() { AddRange(Polygonen); }

    public DhGePolygonen Projecteer(DhGeBasisVlakPlat Vlak)
    {
      // Polygons whose projection has no points are dropped from the result.
      return new DhGePolygonen(this.Select(p => p.Projecteer(Vlak)).Where(p => p.Count > 0));
    }
    public DhGePolygonen Projecteer(DhGeBasisVlakPlat Vlak, DhGeRichting Richting)
    {
      return new DhGePolygonen(this.Select(p => p.Projecteer(Vlak, Richting)).Where(p => p.Count > 0));
    }

    public DhGePunten Snij(DhGePolylijn Polylijn)
    {
      DhGePunten Res = new DhGePunten();
      // The intersection points of all polygons are collected in order; duplicates are not
      // removed.
      foreach (DhGePolygoon Polygoon in this) Res.AddRange(Polygoon.Snij(Polylijn));
      return Res;
    }

    public void SnijEnSplits(DhGePolylijn Ander)
    {
      // Each polygon is split in place at its crossings with the given line.
      foreach (DhGePolygoon Polygoon in this) Polygoon.SnijEnSplits(Ander);
    }
    /// <summary>Snijdt elke polygoon met de andere lijnen en splitst ze in de snijpunten.</summary>
    public void SnijEnSplits<T>(IEnumerable<T> Anderen) where T : DhGePolylijn
    {
      foreach (DhGePolygoon Polygoon in this)
        foreach (T Ander in Anderen)
          if (!ReferenceEquals(Polygoon, Ander)) Polygoon.SnijEnSplits(Ander);
    }

    /// <summary>Alle doorsneden van deze polygonen met de andere.</summary>
    public DhGePolygonen GeefDoorsnede(DhGePolygoon Ander)
    {
      DhGePolygonen Res = new DhGePolygonen();
      // Ander is copied freshly for each polygon, so every call starts from the unchanged shape.
      foreach (DhGePolygoon Polygoon in this) Res.AddRange(new DhGePolygoon(Polygoon).GeefDoorsnede(new DhGePolygoon(Ander)));
      return Res;
    }

    /// <summary>Deze polygonen min de andere; ontstane gaten komen in Gaten.</summary>
    public DhGePolygonen GeefVerschil(DhGePolygoon Ander, DhGePolygonen Gaten)
    {
      DhGePolygonen Res = new DhGePolygonen();
      // Ander is copied per polygon, while Gaten collects the holes from all polygons together.
      foreach (DhGePolygoon Polygoon in this) Res.AddRange(new DhGePolygoon(Polygoon).GeefVerschil(new DhGePolygoon(Ander), Gaten));
      return Res;
    }

    /// <summary>
    /// Vereniging van deze en de andere polygonen: elkaar overlappende of rakende polygonen worden
    /// samengevoegd, ontstane gaten komen in Gaten.
    /// </summary>
    public DhGePolygonen GeefVereniging(DhGePolygonen Anderen, DhGePolygonen Gaten)
    {
      // Works on a copy of this list, and polygons already in this list are never merged with each
      // other.
      DhGePolygonen Res = new DhGePolygonen(this);
      foreach (DhGePolygoon Ander in Anderen)
      {
        DhGePolygoon Huidig = new DhGePolygoon(Ander);
        // The index runs backwards so that RemoveAt doesn't shift entries still to be visited. For
        // example, with A and B in the result and C overlapping both, C first absorbs B at the
        // higher index, then A, and only A∪B∪C is left.
        for (int i = Res.Count - 1; i >= 0; i--)
        {
          if (!Huidig.OverlaptMet(Res[i]) && !Huidig.DeeltOmtrekMet(Res[i])) continue;
          DhGePolygonen Samen = Huidig.GeefVereniging(new DhGePolygoon(Res[i]), Gaten);
          // The merge is taken only when the union gives exactly one polygon. Otherwise both
          // polygons stay separate.
          if (Samen.Count != 1) continue;
          Huidig = Samen[0];
          Res.RemoveAt(i);
        }
        // Each other polygon is appended once, whether merged or not.
        Res.Add(Huidig);
      }
      return Res;
    }

    /// <summary>
    /// Gaten die een rand van een van deze polygonen raken of snijden worden van die polygoon
    /// afgetrokken en uit Gaten gehaald; gaten die geheel binnen een polygoon liggen blijven staan.
    /// </summary>
    public void OntleedGaten(DhGePolygonen Gaten)
    {
      // The holes are walked backwards so that RemoveAt(g) is safe.
      for (int g = Gaten.Count - 1; g >= 0; g--)
      {
        DhGePolygoon Gat = Gaten[g];
        bool Verwerkt = false;
        for (int i = Count - 1; i >= 0; i--)
        {
          DhGePolygoon Polygoon = this[i];
          // A hole that neither overlaps nor shares an outline with the polygon is left alone, and
          // so is a hole enclosed by the polygon.
          if (!Gat.OverlaptMet(Polygoon) && !Gat.DeeltOmtrekMet(Polygoon)) continue;
          if (Gat.IsIngeslotenDoor(Polygoon, false)) continue;
          DhGePolygonen NieuweGaten = new DhGePolygonen();
          // The polygon is replaced in place by what is left after subtracting the hole. Because
          // the scan runs backwards, the pieces inserted at i are not visited again for this hole.
          DhGePolygonen Rest = new DhGePolygoon(Polygoon).GeefVerschil(new DhGePolygoon(Gat), NieuweGaten);
          RemoveAt(i);
          InsertRange(i, Rest);
          Verwerkt = true;
        }
        // A hole leaves the list only when at least one polygon took it.
        if (Verwerkt) Gaten.RemoveAt(g);
      }
    }

    /// <summary>Van elke polygoon een oppervlak in het xy-vlak.</summary>
    public DhGeOppervlakken MaakGaten()
    {
      DhGeOppervlakken Res = new DhGeOppervlakken();
      // Each polygon is copied into a new surface, so the surfaces don't share polygons with this
      // list.
      foreach (DhGePolygoon Polygoon in this) Res.Add(new DhGeOppervlak(new DhGePolygoon(Polygoon)));
      return Res;
    }

    public void WriteCompact(BinaryWriter Bestand)
    {
      // The count comes first so that ReadCompact knows how many polygons follow.
      Bestand.Write(Count);
      foreach (DhGePolygoon Polygoon in this) Polygoon.WriteCompact(Bestand);
    }
    public void ReadCompact(BinaryReader Bestand)
    {
      // Existing polygons are cleared, so reading replaces the list rather than appending to it.
      Clear();
      int n = Bestand.ReadInt32();
      for (int i = 0; i < n; i++)
      {
        DhGePolygoon Polygoon = new DhGePolygoon();
        Polygoon.ReadCompact(Bestand);
        Add(Polygoon);
      }
    }
  }
}
