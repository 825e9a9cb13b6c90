using DhGeometrie;
using System.Runtime.InteropServices;

namespace IDhGeometrie
{
  /// <summary>
  /// Geeft info ivm 3D objecten
  /// </summary>
  [Guid("68FD9504-42E8-4D82-B946-491B3E02D8AA")]
  public interface IDhGeBoundingBox : IDhGeObject
  {
    /// <summary>
    /// X Min Coordinaat in millimeters
    /// </summary>
    double XMin {get;}

    /// <summary>
    /// X Max Coordinaat in millimeters
    /// </summary>
    double XMax {get;}

    /// <summary>
    /// Lengte in millimeters
    /// </summary>
    double Lengte {get;set;}

    /// <summary>
    /// Y Min Coordinaat in millimeters
    /// </summary>
    double YMin {get;}

    /// <summary>
    /// Y Max Coordinaat in millimeters
    /// </summary>
    double YMax {get;}

    /// <summary>
    /// Hoogte in millimeters
    /// </summary>
    double Hoogte {get;set;}

    /// <summary>
    /// Z Min Coordinaat in millimeters
    /// </summary>
    double ZMin {get;}

    /// <summary>
    /// Z Max Coordinaat in millimeters
    /// </summary>
    double ZMax {get;}

    /// <summary>
    /// Diepte in millimeters
    /// </summary>
    double Diepte {get;set;}

    /// <summary>
    /// Is de boundingbox leeg ?
    /// </summary>
    bool Empty {get;}

    /// <summary>
    /// Geef een getransformeerde bounding box
    /// </summary>
    DhGeBoundingBox Transformeer(DhGeTransformatie Trans);
  }
}
