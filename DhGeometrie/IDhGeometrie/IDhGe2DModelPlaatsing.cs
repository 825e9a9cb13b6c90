using DhGeometrie;
using System.Runtime.InteropServices;

namespace IDhGeometrie
{
  /// <summary>
  /// Interface voor plaatsing van een Geometrie.2D model
  /// </summary>
  [Guid("EAD2E381-BE4E-428B-9FA7-46F5866FF3AA")]
  public interface IDhGe2DModelPlaatsing : IDhGe0DElement
  {
    /// <summary>
    /// De code waarop de plaatsing kan worden gelinked met definities
    /// </summary>
    string Code { get; set;}
  }
}
