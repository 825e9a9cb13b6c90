/*
 * Declares COM-visible contracts with fixed GUIDs for the geometry model. The first is a
 * tree-viewer shape: a name, an info text and child nodes. A model definition extends it with a
 * code, a parent, placement, comparison, copying, binary persistence, shape editing and key-value
 * info. A separate namespace holds point and polyline element contracts. Only signatures appear
 * here, so each implementer decides the behaviour, including how Write and Read pair up.
 */
using System;
using System.Collections.Generic;
using LorsaLin;
using DhGeometrie;
using System.Drawing;

namespace DhGeometrie
{
  [System.Runtime.InteropServices.Guid("EE96A67D-3C26-4692-9806-831208CC518A")]
  public interface IDhGeBoomViewer
  {
    string BoomViewerNaam { get; }
    string BoomViewerInfo { get; }

    /// <summary>
    /// Generic List types cannot be exposed through COM, so this one member is hidden from COM
    /// while the rest of the interface stays visible.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    List<IDhGeBoomViewer> BoomViewerTakken { get; }
  }
  /// <summary>
  /// Interface die eisen stelt aan de modeldefinities in het 3D model.
  /// </summary>
  [System.Runtime.InteropServices.Guid("DD8CCD83-4F36-416F-A617-87D720077FE8")]
  public
  interface IDhGeModelDefinitie : IDhGeBoomViewer
  {
    string
      Code { get; set; }

    DhGeObject Parent { get; set; }
    DhGeLaag PlaatsLaag { get; set; }
    DhGeAfbeeldInfo PlaatsAfbeeldInfo { get; set; }
    DhGeElementen Elementen { get; }

    bool
      Equals(object L);

    bool
      GeometrieEquals(IDhGeModelDefinitie GeometrieObject, DhResultaten Verschillen);

    object
      Copy();

    void
    Write(System.IO.BinaryWriter Bestand);

    void Read(System.IO.BinaryReader Bestand);

    void
    Dump();

    void PlaatsAfhankelijkeElementen(DhGeModelPlaatsing Plaatsing, DhGeElementen Model,
      DhGeObjectId DefObjectId, bool Eenmalig, DhGeModelPlaatsing LaatsteNietSymboolPlaatsing);
    DhGeModelPlaatsing MaakPlaatsing(double XRekking, double YRekking, double ZRekking);
    DhGeElementen
    BewerkVorm(DhGeModelPlaatsing Plaatsing, DhGeElement
      Element, bool Voor2D);

    string GeefInfo(string Key);
    void ZetInfo(string Key, string Info);
  }
}
namespace IDhGeometrie
{
  [System.Runtime.InteropServices.Guid("63275604-337F-4D8C-A30C-BE99FC9DAB4D")]
  public
  interface IDhGe1DElement : IDhGeElement, IDhGeObject
  {
    DhGePolylijn Polylijn { get; set; }

    void Transformeer(DhGeTransformatie Trans);
    DhGeElementen MaakExtrusie(double RefHoogte, double Hoogte);
  }
  // Punt
  [System.Runtime.InteropServices.Guid("5AA3BED1-8BE8-4678-A0EB-CB1DA21300C6")]
  public
    interface IDhGe0DElement : IDhGeElement, IDhGeObject
  {
    DhGePunt Punt { get; set; }
    System.Drawing.Color Kleur { get; set; }
  }
}
