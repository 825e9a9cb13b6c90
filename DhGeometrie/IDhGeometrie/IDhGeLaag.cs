using DhGeometrie;
using System.Runtime.InteropServices;

namespace IDhGeometrie
{
  /// <summary>
  /// Interface voor eigenschappen van de laag.
  /// </summary>
  [Guid("B0D347EB-02D2-4E04-917D-668BF1E708D5")]
  public interface IDhGeLaag : IDhGeObject 
	{
		/// <summary>
    /// Naam van de laag
    /// </summary>
    string Naam { get; set;}
	}
}
