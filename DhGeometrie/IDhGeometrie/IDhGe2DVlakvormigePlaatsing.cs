using DhGeometrie;
using System.Runtime.InteropServices;

namespace IDhGeometrie
{
	/// <summary>
  /// plaatsing van een Vlakvormig model
  /// </summary>
  [Guid("139FABF8-E0BF-41CE-8B1C-ECBD78F6B8DE")]
  public interface IDhGe2DVlakvormigePlaatsing : IDhGeModelPlaatsing
	{
		/// <summary>
    /// Oppervlak
    /// </summary>
		DhGeOppervlak Oppervlak {get;set;}

    /// <summary>
    ///  Globaal oppervlak
    /// </summary>
    DhGeOppervlak GlobaalOppervlak {get;set;}

		/// <summary>
    /// Unieke code
    /// </summary>
		string Code {get;set;}

		/// <summary>
    /// Transformeer de plaatsing en de Globale Vlakvormig
    /// </summary>
    void Transformeer(DhGeTransformatie Trans);

/// <summary>
    /// Assenstelsel absoluut
    /// </summary>
        bool AssenstelselAbsoluut { get; set;}

		/// <summary>
    /// Gegeven annotatiepunt
    /// </summary>
    DhGePunt AnnotatiePunt {get;set;}


  }
}
