using DhGeometrie;
using System.Runtime.InteropServices;

namespace IDhGeometrie
{
	/// <summary>
  /// Lijnstijl interface
  /// </summary>
  [Guid("EC45F946-01C0-4B35-A198-4BB1BC045447")]
  public interface IDhGeLijnStijl : IDhGeObjecten 
	{
		/// <summary>
    /// Voeg een schaal-lijnstijl toe
    /// </summary>
    void Add(DhGeSchaalLijnStijl SLS);

    /// <summary>
    /// Geef een schaal-lijnstijl op plaats
    /// </summary>
    DhGeSchaalLijnStijl this[int Index] { set; get; }

    /// <summary>
    /// Geef index van de schaal-lijnstijl met de meegegeven schaal
    /// </summary>
    int IndexOf(int Schaal);
	}
}
