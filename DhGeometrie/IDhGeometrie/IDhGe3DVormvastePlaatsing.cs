using DhGeometrie;
using System.Runtime.InteropServices;

namespace IDhGeometrie
{
	/// <summary>
  /// Interface voor een vormvaste parametrische plaatsing
  /// </summary>
  [Guid("8F96ADF6-4C68-4917-9886-A0A151F17B02")]
  public interface IDhGe3DVormvastePlaatsing : IDhGeModelPlaatsing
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
    /// Plaats de lokale Transformatie naar globaal
    /// </summary>
    DhGeTransformatie GeefLokatieTransformatie();

    /// <summary>
    /// Transformeer de modelplaatsing, maar niet de inhoud
    /// </summary>
    void Transformeer(DhGeTransformatie Trans);
	}
}
