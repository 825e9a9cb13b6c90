using DhGeometrie;
using System.Runtime.InteropServices;

namespace IDhGeometrie
{
  /// <summary>
  /// Basisvlak interface
  /// </summary>
  [Guid("42471689-B708-4903-A1F4-A3026E0F5757")]
  public interface IDhGeBasisVlak : IDhGeObject
  {
    /// <summary>
    /// Rechtsdraaiend op normaalas beschouwd
    /// </summary>
    bool IsRechtsDraaiend { get;set;}
  }
}
