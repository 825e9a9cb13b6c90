using DhGeometrie;
using System.Runtime.InteropServices;

namespace IDhGeometrie
{
	/// <summary>
  /// Interface voor een symbool plaatsing
  /// </summary>
  [Guid("16AFACFF-F376-421B-A046-9B3F5AFAAECB")]
  public interface IDhGe2DSymboolPlaatsing : IDhGeModelPlaatsing
	{
		/// <summary>
    /// Unieke code
    /// </summary>
		string Code {get;set;}

		/// <summary>
    /// Transformatie tov plaatsvlak (het kopiegat is altijd het vlak in globale model plaatsingen)
    /// </summary>
		DhGeTransformatie Transformatie {get;set;}

    /// <summary>
    ///  Globale transformatie (gebruikt tijdens moduleren)
    /// </summary>
    DhGeTransformatie GlobaleTransformatie { get; set;}

    /// <summary>
    /// Transformeer de modelplaatsing, maar niet de inhoud
    /// </summary>
    void Transformeer(DhGeTransformatie Trans);
	}
}
