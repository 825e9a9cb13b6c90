/*
 * A typed list of polylines with in-place operations: transforming, splitting against other lines
 * and joining lines that meet at their end points. GeefVerschil removes the parts inside polygons
 * one polygon at a time, feeding each pass's leftovers into the next.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using LorsaLin;

namespace DhGeometrie
{
  /// <summary>Array van polylijnen</summary>
  [ClassInterface(ClassInterfaceType.None)]
  [Guid("4F0E7A52-2B9D-4E8C-8A61-7C3D2B1E9F40")]
  public class DhGePolylijnen : DhGeObjecten<DhGePolylijn>, IDhGeometrie.IDhGePolylijnen
  {
    public DhGePolylijnen() : base() { }
    public DhGePolylijnen(DhGePolylijnen Objecten) : base(Objecten) { }
    public DhGePolylijnen(int Aantal) : base(Aantal) { }

    public override string TypeNaam { get { return "Polylijnen"; } }
    public override object Copy() { return new DhGePolylijnen(this); }

    public new DhGePolylijn this[int Index]
    {
      get { return (DhGePolylijn)base[Index]; }
      set { base[Index] = value; }
    }
    public new DhGePolylijn Last
    {
      get { return base.Last; }
      set { base.Last = value; }
    }

    /// <summary>Voegt een polylijn met rechte lijnen door de punten toe.</summary>
    public void Add(DhGePunten Punten)
    {
      // Wraps the points in a new polyline and adds it.
      Add(new DhGePolylijn(Punten));
    }

    public void Transformeer(DhGeTransformatie Trans)
    {
      // Each polyline is transformed in place.
      foreach (DhGePolylijn Polylijn in this) Polylijn.Transformeer(Trans);
    }

    public void SnijEnSplits(DhGePolylijn Ander)
    {
      foreach (DhGePolylijn Polylijn in this) Polylijn.SnijEnSplits(Ander);
    }
    /// <summary>De delen van de lijnen buiten alle polygonen.</summary>
    public DhGePolylijnen GeefVerschil(DhGePolygonen Polygonen)
    {
      // Res starts as a copy of this list and, after each polygon, is replaced by the leftovers. A
      // piece inside any polygon is therefore gone by the end. With no polygons, the copy is
      // returned unchanged.
      DhGePolylijnen Res = new DhGePolylijnen(this);
      foreach (DhGePolygoon Polygoon in Polygonen)
      {
        DhGePolylijnen Rest = new DhGePolylijnen();
        foreach (DhGePolylijn Polylijn in Res) Rest.AddRange(Polylijn.GeefVerschil(Polygoon).ToList());
        Res = Rest;
      }
      return Res;
    }
    /// <summary>Snijdt elke lijn met de andere lijnen en splitst ze in de snijpunten.</summary>
    public void SnijEnSplits<T>(IEnumerable<T> Anderen) where T : DhGePolylijn
    {
      foreach (DhGePolylijn Polylijn in this)
        foreach (T Ander in Anderen)
          if (!ReferenceEquals(Polylijn, Ander)) Polylijn.SnijEnSplits(Ander);
    }

    /// <summary>
    /// Plakt lijnen die in een eindpunt op elkaar aansluiten tot één lijn; een lijn wordt zo nodig
    /// omgedraaid.
    /// </summary>
    public void PlakAanElkaar()
    {
      bool Geplakt = true;
      // The whole scan restarts after every join, because removing B shifts the indices. The
      // method ends when a full pass finds nothing to join.
      while (Geplakt)
      {
        Geplakt = false;
        for (int i = 0; i < Count && !Geplakt; i++)
        {
          DhGePolylijn A = this[i];
          // Empty and closed lines are never joined.
          if (A.Count == 0 || A.IsGesloten()) continue;
          for (int j = 0; j < Count && !Geplakt; j++)
          {
            DhGePolylijn B = this[j];
            if (i == j || B.Count == 0 || B.IsGesloten()) continue;
            // The four cases turn A and B so that A's end meets B's start. For example, with A
            // from P to Q and B from R to Q, B is reversed to run from Q to R, and A becomes
            // P–Q–R.
            if (B.GeefStartPunt().Equals(A.GeefEindPunt())) { }
            else if (B.GeefEindPunt().Equals(A.GeefEindPunt())) B.DraaiOm();
            else if (B.GeefEindPunt().Equals(A.GeefStartPunt())) { A.DraaiOm(); B.DraaiOm(); }
            else if (B.GeefStartPunt().Equals(A.GeefStartPunt())) A.DraaiOm();
            else continue;
            A.Add(B);
            // B is removed after its points are added to A, so the list shrinks by one per join.
            RemoveAt(j);
            Geplakt = true;
          }
        }
      }
    }
  }
}
