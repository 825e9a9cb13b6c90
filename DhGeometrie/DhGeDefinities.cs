/*
 * Holds a list of image definitions on top of DhBasisObjecten, addressed by Guid, with comparison,
 * copying, versioned binary storage and a tree-viewer view sorted by ObjectId. Lookup methods walk
 * the list in order and return the first DhGeTekenStijl or DhGeTekenStijlDefinitie that matches a
 * line style, area style, name or image info. The ZoekStijl overloads taking a Guid first resolve
 * the drawing style and then delegate to the overload taking the line or area style itself, which
 * picks the elements valid at one scale index. GeefParameters merges the parameters of the
 * definitions, keeping the first one per name.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Linq;
using LorsaLin;
using IDhGeometrie;

namespace DhGeometrie
{
  // =============================================================================
  [ClassInterface(ClassInterfaceType.None)]
  [Guid("E8F2ECF6-D6A1-47A4-8774-EECEC162EEC7")]
  // =============================================================================
  public class DhGeDefinities : DhBasisObjecten, IDhGeDefinities, IDhGeBoomViewer
  // =============================================================================
  // Lijst met afbeelddefinities
  // =============================================================================
  {
    public DhGeDefinities() { }

    /// <summary>
    /// Fills the new list by calling Add with each element of Object; this constructor itself calls
    /// no Copy on the elements.
    /// </summary>
    public DhGeDefinities(DhGeDefinities Object)
    {
      new DhGeDefinities();
      foreach (DhBasisObject BO in Object)
        Add(BO);
    }

    /// <summary>
    /// Two definition lists are equal when their counts match and EqualGuids holds for the other
    /// list; definition contents are not compared here. Any other type goes to the base comparison.
    /// </summary>
    public override bool Equals(IDhBasisObject PA)    // overschrijft DhBasisObjecten.Equals
    {
      if (PA is DhGeDefinities) {
        DhGeDefinities Ref = (DhGeDefinities)PA;
        if (Count != Ref.Count) return false;
        if (!EqualGuids(Ref))   return false;
        return true;
      }
      return base.Equals(PA);
    }

    /// <summary>
    /// Compares geometry without regard to order: each definition here must have some definition in
    /// GeometrieObject for which GeometrieEquals holds. Only the first missing definition is
    /// reported, and the method stops there.
    /// </summary>
    public virtual bool GeometrieEquals(IDhBasisObject GeometrieObject, DhResultaten Verschillen)
    {
      if (!(GeometrieObject is DhGeDefinities)) {
        Verschillen.Add(new DhResultaat("Lijsttype", this));
        return false;
      }

      DhGeDefinities GD2 = (DhGeDefinities)GeometrieObject;
      if (GD2.Count != Count) {
        Verschillen.Add(new DhResultaat("Aantal", this));
        return false;
      }

      foreach (DhGeDefinitie D1 in this) {
        bool gevonden = false;
        foreach (DhGeDefinitie D2 in GD2) {
          // A fresh list for each candidate keeps the differences from failed inner comparisons
          // out of the caller's Verschillen.
          DhResultaten verschillen = new DhResultaten();
          if (D1.GeometrieEquals(D2, verschillen)) {
            gevonden = true;
            break;
          }
        }
        if (!gevonden) {
          Verschillen.Add(new DhResultaat("Definitie " + D1.ObjectId.ToString() + " ontbreekt", D1));
          return false;
        }
      }
      return true;
    }

    public override IDhBasisObject Copy()
    {
      return new DhGeDefinities(this);
    }

    /// <summary>
    /// A definitions list carries no context data, so any other DhGeDefinities counts as equal and
    /// any other type throws. ContextCopy returns an empty list, and ContextReplace only checks the
    /// type.
    /// </summary>
    public override bool ContextEquals(IDhBasisObject Obj)
    {
      if (Obj is DhGeDefinities)
        return true;
      throw new DhException("Illegale aanroep van DhGeDefinities.ContextEquals");
    }

    public override IDhBasisObject ContextCopy()
    {
      return new DhGeDefinities();
    }

    public override void ContextReplace(IDhBasisObject Obj)
    {
      if (!(Obj is DhGeDefinities))
        throw new DhException("Illegale aanroep van DhGeDefinities.ContextReplace");
    }

    /// <summary>
    /// Binary layout is an int32 version (1) followed by the base list data; Read expects the same
    /// order.
    /// </summary>
    public override void Write(BinaryWriter Bestand)
    {
      int versie = 1;
      Bestand.Write((int)versie);
      base.Write(Bestand);
    }

    public override void Read(BinaryReader Bestand)
    {
      int versie = Bestand.ReadInt32();
      // Only version 1 is accepted; any other value throws before the base data is read, leaving
      // the stream just past the version int.
      if ((versie < 1) || (versie > 1))
        throw new DhException("Versienummer bij lezen van DhGeDefinities onjuist");
      if (versie >= 1)
        base.Read(Bestand);
    }

    public override void Dump()
    {
      base.Dump();
    }

    /// <summary>
    /// Typed view of the base Guid indexer; the as-cast yields null when the stored object is not a
    /// DhGeDefinitie.
    /// </summary>
    public DhGeDefinitie this[Guid objid]
    {
      get
      {
        return base[objid] as DhGeDefinitie;
      }
      set
      {
        base[objid] = value;
      }
    }

    public void Add(DhGeDefinitie Definitie)
    {
      base.Add(Definitie as DhBasisObject);
    }

    public void AddRange(DhGeDefinities Definities)
    {
      base.AddRange(Definities as DhBasisObjecten);
    }

    public string BoomViewerNaam
    {
      get
      {
        return "Afbeelddefinities";
      }
    }

    public string BoomViewerInfo
    {
      get
      {
        return Count.ToString() + " definities";
      }
    }

    /// <summary>
    /// Returns a new list each call, sorted by ObjectId, so the tree order does not depend on
    /// insertion order. Cast throws if the list holds an element that is not a DhGeDefinitie.
    /// </summary>
    public List<IDhGeBoomViewer> BoomViewerTakken
    {
      get
      {
        List<IDhGeBoomViewer> returnlist = new List<IDhGeBoomViewer>();
        foreach (DhGeDefinitie listitem in this.Cast<DhGeDefinitie>().OrderBy<DhGeDefinitie, Guid>((DhGeDefinitie def) => { return def.ObjectId; }))
        {
          returnlist.Add(listitem);
        }
        return returnlist;
      }
    }

    /// <summary>
    /// Linear scan over DhGeTekenStijl entries that returns the first whose LijnStijl equals the
    /// argument, or null; other definition kinds are skipped.
    /// </summary>
    public DhGeTekenStijl ZoekLijnStijl(DhGeLijnStijl LijnStijl)
    {
      foreach (DhGeDefinitie D in this)
        if (D is DhGeTekenStijl) {
          DhGeTekenStijl TDef = (DhGeTekenStijl)D;
          if (TDef.LijnStijl.Equals(LijnStijl))
            return TDef;
        }
      return null;
    }

    public DhGeTekenStijl ZoekVlakStijlen(DhGeVlakStijl VlakStijl)
    {
      foreach (DhGeDefinitie D in this)
        if (D is DhGeTekenStijl) {
          DhGeTekenStijl TDef = (DhGeTekenStijl)D;
          if (TDef.VlakStijl.Equals(VlakStijl))
            return TDef;
        }
      return null;
    }

    /// <summary>
    /// Both the line style and the area style must match the same entry.
    /// </summary>
    public DhGeTekenStijl ZoekTekenStijl(DhGeLijnStijl LijnStijl, DhGeVlakStijl VlakStijl)
    {
      foreach (DhGeDefinitie D in this)
        if (D is DhGeTekenStijl) {
          DhGeTekenStijl TDef = (DhGeTekenStijl)D;
          if (TDef.LijnStijl.Equals(LijnStijl))
            if (TDef.VlakStijl.Equals(VlakStijl))
              return TDef;
        }
      return null;
    }

    public DhGeTekenStijl ZoekTekenStijl(string Naam)
    {
      foreach (DhGeDefinitie D in this)
        if (D is DhGeTekenStijl) {
          DhGeTekenStijl TDef = (DhGeTekenStijl)D;
          if (TDef.Naam == Naam)
            return TDef;
        }
      return null;
    }

    /// <summary>
    /// Returns the first DhGeTekenStijlDefinitie whose AfbeeldInfoSet contains the image info at
    /// the given angle of incidence, or null.
    /// </summary>
    public DhGeTekenStijlDefinitie ZoekTekenStijlDefinitie(DhGeAfbeeldInfo AfbeeldInfo, DhGeInvalshoek Invalshoek)
    {
      foreach (DhGeDefinitie D in this)
        if (D is DhGeTekenStijlDefinitie) {
          DhGeTekenStijlDefinitie TDef = (DhGeTekenStijlDefinitie)D;
          if (TDef.AfbeeldInfoSet.Bevat(AfbeeldInfo, Invalshoek))
            return TDef;
        }
      return null;
    }

    public void ZoekStijl(Guid StijlObjectId, out DhGeTekenStijl TekenStijl)
    {
      TekenStijl = this[StijlObjectId] as DhGeTekenStijl;
    }

    /// <summary>
    /// Schaal is an index into the scale set, valid from 0 to DhGeSchaalSet.MaxAantal - 1. It is
    /// checked before the lookup, so a bad scale throws even for an unknown Guid. The out value
    /// stays null when the Guid does not resolve to a DhGeTekenStijl.
    /// </summary>
    public void ZoekStijl(Guid StijlObjectId, int Schaal, out DhGeSchaalLijnStijl SchaalLijnStijl)
    {
      if ((Schaal < 0) || (Schaal >= DhGeSchaalSet.MaxAantal))
        throw new DhException("Schaal buiten bereik");
      SchaalLijnStijl = null;
      DhGeTekenStijl TekenStijl = this[StijlObjectId] as DhGeTekenStijl;
      if (TekenStijl == null)
        // PROGFOUT
        return;
      ZoekStijl(TekenStijl.LijnStijl, Schaal, out SchaalLijnStijl);
    }

    /// <summary>
    /// Picks the first entry whose SchaalSet is set at Schaal. For example, with entries valid at
    /// scales {0,1} and {1,2}, Schaal 1 gives the first entry and Schaal 2 the second; null if none
    /// applies.
    /// </summary>
    public void ZoekStijl(DhGeLijnStijl LijnStijl, int Schaal, out DhGeSchaalLijnStijl SchaalLijnStijl)
    {
      if (LijnStijl == null)
        throw new DhException("Geen lijnstijl aangeleverd");
      if ((Schaal < 0) || (Schaal >= DhGeSchaalSet.MaxAantal))
        throw new DhException("Schaal buiten bereik");
      SchaalLijnStijl = null;
      for (int i = 0; i < LijnStijl.Count; ++i)
        if (LijnStijl[i].SchaalSet[Schaal]) {
          SchaalLijnStijl = LijnStijl[i];
          break;
        }
    }

    public void ZoekStijl(Guid StijlObjectId, int Schaal, out DhGeVlakMassief VlakMassief)
    {
      if ((Schaal < 0) || (Schaal >= DhGeSchaalSet.MaxAantal))
        throw new DhException("Schaal buiten bereik");
      VlakMassief = null;
      DhGeTekenStijl TekenStijl = this[StijlObjectId] as DhGeTekenStijl;
      if (TekenStijl == null)
        // PROGFOUT
        return;
      ZoekStijl(TekenStijl.VlakStijl, Schaal, out VlakMassief);
    }

    /// <summary>
    /// Like the line version, but only DhGeVlakMassief entries count, so a texture or hatching
    /// entry valid at that scale is passed over.
    /// </summary>
    public void ZoekStijl(DhGeVlakStijl VlakStijl, int Schaal, out DhGeVlakMassief VlakMassief)
    {
      if (VlakStijl == null)
        throw new DhException("Geen vlakstijl aangeleverd");
      if ((Schaal < 0) || (Schaal >= DhGeSchaalSet.MaxAantal))
        throw new DhException("Schaal buiten bereik");
      VlakMassief = null;
      for (int i = 0; i < VlakStijl.Count; ++i)
        if (VlakStijl[i] is DhGeVlakMassief && VlakStijl[i].SchaalSet[Schaal]) {
          VlakMassief = VlakStijl[i] as DhGeVlakMassief;
          break;
        }
    }

    public void ZoekStijl(Guid StijlObjectId, int Schaal, out DhGeVlakTexture VlakTexture)
    {
      if ((Schaal < 0) || (Schaal >= DhGeSchaalSet.MaxAantal))
        throw new DhException("Schaal buiten bereik");
      VlakTexture = null;
      DhGeTekenStijl TekenStijl = this[StijlObjectId] as DhGeTekenStijl;
      if (TekenStijl == null)
        // PROGFOUT
        return;
      ZoekStijl(TekenStijl.VlakStijl, Schaal, out VlakTexture);
    }

    /// <summary>
    /// Same selection as the solid variant, restricted to DhGeVlakTexture entries.
    /// </summary>
    public void ZoekStijl(DhGeVlakStijl VlakStijl, int Schaal, out DhGeVlakTexture VlakTexture)
    {
      if (VlakStijl == null)
        throw new DhException("Geen vlakstijl aangeleverd");
      if ((Schaal < 0) || (Schaal >= DhGeSchaalSet.MaxAantal))
        throw new DhException("Schaal buiten bereik");
      VlakTexture = null;
      for (int i = 0; i < VlakStijl.Count; ++i)
        if (VlakStijl[i] is DhGeVlakTexture && VlakStijl[i].SchaalSet[Schaal]) {
          VlakTexture = VlakStijl[i] as DhGeVlakTexture;
          break;
        }
    }

    /// <summary>
    /// Yields null when the Guid does not resolve, whereas the overload taking a VlakStijl always
    /// yields a list.
    /// </summary>
    public void ZoekStijl(Guid StijlObjectId, int Schaal, out List<DhGeVlakArcering> VlakArceringen)
    {
      if ((Schaal < 0) || (Schaal >= DhGeSchaalSet.MaxAantal))
        throw new DhException("Schaal buiten bereik");
      VlakArceringen = null;
      DhGeTekenStijl TekenStijl = this[StijlObjectId] as DhGeTekenStijl;
      if (TekenStijl == null)
        // PROGFOUT
        return;
      ZoekStijl(TekenStijl.VlakStijl, Schaal, out VlakArceringen);
    }

    /// <summary>
    /// Collects every hatching entry valid at Schaal, in style order, because several can apply at
    /// once; the list is empty when none does.
    /// </summary>
    public void ZoekStijl(DhGeVlakStijl VlakStijl, int Schaal, out List<DhGeVlakArcering> VlakArceringen)
    {
      if (VlakStijl == null)
        throw new DhException("Geen vlakstijl aangeleverd");
      if ((Schaal < 0) || (Schaal >= DhGeSchaalSet.MaxAantal))
        throw new DhException("Schaal buiten bereik");
      VlakArceringen = new List<DhGeVlakArcering>();
      for (int i = 0; i < VlakStijl.Count; ++i)
        if (VlakStijl[i] is DhGeVlakArcering && VlakStijl[i].SchaalSet[Schaal])
          VlakArceringen.Add(VlakStijl[i] as DhGeVlakArcering);
    }

    /// <summary>
    /// Looks up the stored definition under the argument's ObjectId, so the result can be a
    /// different instance than SOLRADEX. It is null when the stored object is not a
    /// DhGeAfbeeldstijlDefinitie.
    /// </summary>
    public DhGeAfbeeldstijlDefinitie ZoekAfbeeldstijlDefinitie(DhGeAfbeeldstijlDefinitie SOLRADEX)
    {
      return this[SOLRADEX.ObjectId] as DhGeAfbeeldstijlDefinitie;
    }

    /// <summary>
    /// Only drawing-style and image-style definitions contribute. A parameter is added only when
    /// ParamList has nothing under its name, so the first occurrence in list order wins. For
    /// example, if two definitions both supply "X", the earlier one is kept.
    /// </summary>
    public DhGeParameters GeefParameters()
    {
      DhGeParameters ParamList = new DhGeParameters();
      foreach (DhGeDefinitie Def in this) {
        DhGeParameters Lijst = null;
        if (Def is DhGeTekenStijlDefinitie)
          Lijst = ((DhGeTekenStijlDefinitie)Def).TekenStijl.GeefParameters();
        else if (Def is DhGeAfbeeldstijlDefinitie)
          Lijst = ((DhGeAfbeeldstijlDefinitie)Def).Parameters;
        if (Lijst != null)
          for (int i = 0; i < Lijst.Count; ++i)
            if (ParamList[Lijst[i].Naam] == null)
              ParamList.Add(Lijst[i]);
      }
      return ParamList;
    }

    /// <summary>
    /// Explicit interface member that forwards to the base Count.
    /// </summary>
    int IDhGeDefinities.Count { get { return Count; } }
  }
}
