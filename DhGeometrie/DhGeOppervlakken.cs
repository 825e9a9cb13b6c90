/*
 * Holds a typed list of surfaces and runs operations over every member: it transforms each surface
 * in place, cuts each one against a flat plane and gathers all the pieces into a new list, and
 * builds one enclosing box over the whole list. The indexer and Add only narrow the base list's
 * types.
 */
using System;
using System.Runtime.InteropServices;
using LorsaLin;

namespace DhGeometrie
{
  /// <summary>Array van oppervlakken</summary>
  [ClassInterface(ClassInterfaceType.None)]
  [Guid("2C8E5F73-1D4A-4B9E-8F26-5A7C3E1B9D84")]
  public class DhGeOppervlakken : DhGeObjecten<DhGeOppervlak>, IDhGeometrie.IDhGeOppervlakken
  {
    public DhGeOppervlakken() : base() { }
    public DhGeOppervlakken(DhGeOppervlakken Objecten) : base(Objecten) { }
    public DhGeOppervlakken(int Aantal) : base(Aantal) { }

    public override string TypeNaam { get { return "Oppervlakken"; } }
    public override object Copy() { return new DhGeOppervlakken(this); }

    public new DhGeOppervlak this[int Index]
    {
      get { return (DhGeOppervlak)base[Index]; }
      set { base[Index] = value; }
    }

    public void Add(DhGeOppervlak Oppervlak) { base.Add(Oppervlak); }

    public void Transformeer(DhGeTransformatie Trans)
    {
      // Each surface is changed in place, so any other holder of the same surface object sees the
      // change too.
      foreach (DhGeOppervlak Oppervlak in this) Oppervlak.Transformeer(Trans);
    }

    /// <summary>De delen van alle oppervlakken aan de negatieve kant van het vlak.</summary>
    public DhGeOppervlakken KapAf(DhGeBasisVlakPlat Vlak)
    {
      DhGeOppervlakken Res = new DhGeOppervlakken();
      // Res is a new list, so this list's membership is unchanged. A surface may give zero, one or
      // several pieces, and AddRange keeps all of them in order. An empty list gives an empty
      // result.
      foreach (DhGeOppervlak Oppervlak in this) Res.AddRange(Oppervlak.KapAf(Vlak));
      return Res;
    }

    /// <summary>Globale omhullende box van alle oppervlakken.</summary>
    public DhGeBoundingBox BoundingBox
    {
      get
      {
        // Only each outer boundary counts. It is split into line pieces, with 10 and the point
        // tolerance passed to SplitsInLijnen, then moved from local to global coordinates before
        // merging. Holes therefore never widen the box, and on an empty list the box stays as
        // newly constructed.
        DhGeBoundingBox Box = new DhGeBoundingBox();
        foreach (DhGeOppervlak Oppervlak in this)
          Box.Verenig(Oppervlak.BasisVlak.TransformeerNaarGlobaal(Oppervlak.Buitenkant.SplitsInLijnen(10, DhGePunt.PuntTolerantie)));
        return Box;
      }
    }
  }
}
