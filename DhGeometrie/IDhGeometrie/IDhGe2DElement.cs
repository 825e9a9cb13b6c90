using DhGeometrie;
using System.Runtime.InteropServices;

namespace IDhGeometrie
{
  /// <summary>
  /// 2D element interface
  /// </summary>
  [Guid("07DB3778-596A-4184-B21D-2613C7BD66DB")]
	public interface IDhGe2DElement : IDhGeElement
  {
    /// <summary>
    /// Oppervlak van element
    /// </summary>
		DhGeOppervlak Oppervlak {get;set;}

    /// <summary>
    /// BoundingBox van elementen.
    /// </summary>
    new DhGeBoundingBox BoundingBox { get; }
    
    /// <summary>
    /// Transformeer het element met de meegegeven transformatie
    /// </summary>
    void Transformeer(DhGeTransformatie Trans);

    /// <summary>
    ///  Extruderen naar 3D met een bovenkant gegeven door RefHoogte en Hoogte
    /// </summary>
    DhGeElementen MaakExtrusie(double RefHoogte, double Hoogte);
  }
}
