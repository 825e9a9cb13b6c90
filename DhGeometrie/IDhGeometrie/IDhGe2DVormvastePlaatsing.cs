using DhGeometrie;
using System.Runtime.InteropServices;

namespace IDhGeometrie
{
	/// <summary>
  /// Interface voor een vormvaste parametrische plaatsing
  /// </summary>
  [Guid("2030C867-8A5A-4878-8B08-F6CD8C89474B")]
  public interface IDhGe2DVormvastePlaatsing : IDhGeModelPlaatsing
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
    /// De transformatie van lokale naar globale representatie
    /// </summary>
    DhGeTransformatie GlobaleTransformatie { get; set;}

		/// <summary>
    /// Klapstatus.
    /// </summary>
		DhGeObleroKlapStatus KlapStatus {get;set;}

		/// <summary>
    /// Plaats de lokale Transformatie naar globaal
    /// </summary>
    DhGeTransformatie GeefLokatieTransformatie();

    /// <summary>
    /// Transformeer de modelplaatsing, maar niet de inhoud
    /// </summary>
    void Transformeer(DhGeTransformatie Trans);
	}
}
