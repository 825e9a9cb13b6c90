using DhGeometrie;
using System;
using System.Runtime.InteropServices;

namespace IDhGeometrie
{
  /// <summary>
  /// Een verzameling van geometrische modellen.
  /// </summary>
  [Guid("847B53C2-886F-4547-B6A9-CDFC86E2314A")]
  public interface IDhGe2DModellen : IDhGeObjecten
	{
		/// <summary>
    /// Aantal modellen.
    /// </summary>
		int Count {get;}

		/// <summary>
    /// Geef/zet een model op plaats (index)
    /// </summary>
    DhGe2DModel this[int Index] {get;set;}

		/// <summary>
    /// Voeg een nieuw model toe aan de verzamelingg
    /// </summary>
    void Add(DhGe2DModel Snede);
	}
}
