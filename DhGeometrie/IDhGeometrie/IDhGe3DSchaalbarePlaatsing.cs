using DhGeometrie;
using System.Runtime.InteropServices;

namespace IDhGeometrie
{
	/// <summary>
  /// Interface voor een schaalbare parametrische plaatsing
  /// </summary>
  [Guid("303B81F6-C9D3-4EDF-81E6-711A5C98B1A5")]
	public interface IDhGe3DSchaalbarePlaatsing : IDhGeModelPlaatsing
	{
		/// <summary>
    /// Unieke code
    /// </summary>
		string Code {get;set;}

		/// <summary>
    /// Transformatie tov plaatsvlak (het kopiegat is altijd het vlak in globale model plaatsingen)
    /// </summary>
		DhGeTransformatie Transformatie {get;set;}

	}
}
