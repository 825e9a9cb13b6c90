using DhGeometrie;
using System.Runtime.InteropServices;

namespace IDhGeometrie
{
	/// <summary>
  /// plaatsing van een lijnvormig model
  /// </summary>
  [Guid("BB28025A-0209-4827-9C5D-5ED1C031275D")]
  public interface IDhGe2DLijnvormigePlaatsing : IDhGeModelPlaatsing
	{
		/// <summary>
    /// Polylijn
    /// </summary>
		DhGePolylijn Polylijn {get;set;}

    /// <summary>
    /// Globale polylijn
    /// </summary>
		DhGePolylijn GlobalePolylijn {get;set;}

		/// <summary>
    /// Unieke code
    /// </summary>
		string Code {get;set;}

		/// <summary>
    /// Transformeer de plaatsing en de Globale polylijn
    /// </summary>
    void Transformeer(DhGeTransformatie Trans);

		/// <summary>
    /// Gespiegeld
    /// </summary>
		bool Gespiegeld {get;set;}

    /// <summary>
    /// eerste punt voor aanklikken van het object
    /// </summary>
    DhGePunt Punt { get;}


  }
}
