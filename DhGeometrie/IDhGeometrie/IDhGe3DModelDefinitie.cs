using DhGeometrie;
using System.Runtime.InteropServices;

namespace IDhGeometrie
{
  /// <summary>
  /// 3D Model definitie
  /// </summary>
  [Guid("7381D59B-A9AC-4EBC-832D-3EE09157DE1A")]
  public interface IDhGe3DModelDefinitie : IDhGe3DModel, IDhGeModelDefinitie
  {
    /// <summary>
    /// Unieke code
    /// </summary>
    string Code { get; set;}
    
    /// <summary>
    /// Definiet de laag voor plaatsingen.
    /// </summary>
    DhGeLaag PlaatsLaag { get; set;}

    /// <summary>
    /// Elementen verkregen na het tot bouwpeil afknippen van de 3D elementen
    /// </summary>
    DhGeElementen Elementen { get; }
  }
}
