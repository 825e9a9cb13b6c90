using DhGeometrie;
using System.Runtime.InteropServices;

namespace IDhGeometrie
{
	/// <summary>
  /// Schaalbare definitie model
  /// </summary>
  [Guid("F0562B0C-E57F-43C7-9702-D930CA186CD5")]
  public interface IDhGe3DSchaalbareDefinitie : DhGeometrie.IDhGeModelDefinitie
	{
		/// <summary>
    /// Unieke code
    /// </summary>
		string Code {get;set;}
	}
}
