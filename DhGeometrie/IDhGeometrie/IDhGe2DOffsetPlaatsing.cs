using DhGeometrie;
using System;
using System.Runtime.InteropServices;

namespace IDhGeometrie
{
  /// <summary>
  /// plaatsing van offset van een polylijn
  /// </summary>
  [Guid("EFF8663B-72CB-4259-BF28-AEF64F8B8C5F")]
  public interface IDhGe2DOffsetPlaatsing : IDhGeModelPlaatsing
  {
    /// <summary>
    /// Unieke code
    /// </summary>
    string Code { get; set;}

    /// <summary>
    /// Offset afstand van het eerste punt van de polylijn
    /// </summary>
    double VanOffset { get; set;}

    /// <summary>
    /// Offset afstand van het laatste punt van de polylijn
    /// </summary>
    double TotOffset { get; set;}

    /// <summary>
    /// ObjectId van het object wat de stijl definieert
    /// </summary>
    Guid StijlObjectId { get; set;}

    /// <summary>
    /// Buitenste rand (segment A) wel of niet afbeelden
    /// </summary>
    bool OnderdrukRand { get; set;}
  }
}
