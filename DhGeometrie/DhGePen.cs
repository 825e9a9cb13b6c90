using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using LorsaLin;

namespace DhGeometrie
{
  /// <summary>
  /// Pen uit oudere afbeelddefinities: per schaalbereik een penstift met dikte en grijswaarde.
  /// Lijnstijlen die naar een pen verwijzen worden met DhGeGeometrie.LosPennenOp omgezet.
  /// </summary>
  [System.Runtime.InteropServices.ComVisible(false)]
  public class DhGePen : DhGeDefinitie
  {
    public DhGePen() { PenStiften = new List<DhGePenStift>(); }
    public DhGePen(DhGePen Object) : base(Object)
    {
      PenStiften = Object.PenStiften.ConvertAll(s => new DhGePenStift(s));
    }

    public List<DhGePenStift> PenStiften { get; private set; }

    public override IDhBasisObject Copy() { return new DhGePen(this); }

    public override void Write(BinaryWriter Bestand)
    {
      Bestand.Write(1);
      Bestand.Write(PenStiften.Count);
      foreach (DhGePenStift Stift in PenStiften) Stift.Write(Bestand);
      base.Write(Bestand);
    }
    public override void Read(BinaryReader Bestand)
    {
      if (Bestand.ReadInt32() != 1) throw new DhException("Versienummer bij lezen van DhGePen onjuist");
      PenStiften.Clear();
      int n = Bestand.ReadInt32();
      for (int i = 0; i < n; i++)
      {
        DhGePenStift Stift = new DhGePenStift();
        Stift.Read(Bestand);
        PenStiften.Add(Stift);
      }
      base.Read(Bestand);
    }
  }

  /// <summary>Penstift: dikte en grijswaarde (0-100 %, negatief: eigen kleur) voor de schalen in SchaalSet.</summary>
  [System.Runtime.InteropServices.ComVisible(false)]
  public class DhGePenStift
  {
    public DhGePenStift() { SchaalSet = new DhGeSchaalSet(true); Grijs = -1; }
    public DhGePenStift(DhGePenStift Object)
    {
      SchaalSet = new DhGeSchaalSet(Object.SchaalSet);
      Dikte = Object.Dikte;
      Grijs = Object.Grijs;
    }
    public DhGeSchaalSet SchaalSet { get; set; }
    public double Dikte { get; set; }
    public int Grijs { get; set; }

    /// <summary>De kleur zelf, of het grijs van de stift met de alfa van de kleur.</summary>
    public Color GeefGrijsKleur(Color Kleur)
    {
      if (Grijs < 0) return Kleur;
      int Waarde = 255 * (100 - Math.Min(Grijs, 100)) / 100;
      return Color.FromArgb(Kleur.A, Waarde, Waarde, Waarde);
    }

    public void Write(BinaryWriter Bestand)
    {
      SchaalSet.Write(Bestand);
      Bestand.Write(Dikte);
      Bestand.Write(Grijs);
    }
    public void Read(BinaryReader Bestand)
    {
      SchaalSet.Read(Bestand);
      Dikte = Bestand.ReadDouble();
      Grijs = Bestand.ReadInt32();
    }
  }
}
