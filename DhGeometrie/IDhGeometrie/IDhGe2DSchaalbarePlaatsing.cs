using DhGeometrie;
using System.Runtime.InteropServices;

namespace IDhGeometrie
{
	/// <summary>
  /// Interface voor een schaalbare parametrische plaatsing
  /// </summary>
  [Guid("16CC1AA3-EE95-4B68-B5DE-A4BC9CFC1EE6")]
	public interface IDhGe2DSchaalbarePlaatsing : IDhGeModelPlaatsing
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
    /// Het controlepunt voor de transformatie
    /// </summary>
    DhGePunt ControlePunt { get; set;}

    /// <summary>
    ///  Globale transformatie (gebruikt tijdens moduleren)
    /// </summary>
    DhGeTransformatie GlobaleTransformatie { get; set;}

		
		/// <summary>
    /// Globaal Controlepunt voor de transformatie
    /// </summary>
    DhGePunt GlobaalControlePunt {get;set;}


    /// <summary>
    /// Schalen in y-richting (i.g.v. kijkwijze aanzicht en doorsnede dan wel of niet schalen
    /// </summary>
    double YSchaal { get; set;}

    /// <summary>
    /// Klapstatus.
    /// </summary>
		DhGeObleroKlapStatus KlapStatus {get;set;}

    /// <summary>
    /// Geef globale schaaltransformatie
    /// </summary>
    DhGeTransformatie GeefGlobaleSchaalTransformatie(double ControleAfstand);

    /// <summary>
    /// Transformeer de modelplaatsing, maar niet de inhoud
    /// </summary>
    void Transformeer(DhGeTransformatie Trans);
	}
}
