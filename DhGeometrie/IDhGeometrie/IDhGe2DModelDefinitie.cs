using DhGeometrie;
using System.Runtime.InteropServices;

namespace IDhGeometrie
{
  /// <summary>
  /// 2D Model definitie
  /// </summary>
  [Guid("D4D1B8B1-3E38-49F2-9136-ACB9C914326B")]
  public interface IDhGe2DModelDefinitie : IDhGe2DModel, IDhGeModelDefinitie
  {
    /// <summary>
    /// Unieke code
    /// </summary>
    string Code { get; set;}

    /// <summary>
    /// Invoegpunten
    /// </summary>
    DhGePunten InvoegPunten { get; }

    /// <summary>
    /// Referentiepunten
    /// </summary>
    DhGePunten ReferentiePunten { get; }

    /// <summary>
    /// aanklikpunten
    /// </summary>
    DhGePunten AanklikPunten { get; }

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
