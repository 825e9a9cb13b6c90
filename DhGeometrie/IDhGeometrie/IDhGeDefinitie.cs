using DhGeometrie;
using System;
using System.Runtime.InteropServices;

namespace IDhGeometrie
{
	/// <summary>
  /// Interface voor definitie
  /// </summary>
  [Guid("6D6EF345-630A-499B-A8B9-6A82C04FF099")]
  public interface IDhGeDefinitie 
	{
		/// <summary>
    /// Geef het object id van het object waar de definitie bij hoort
    /// </summary>
    Guid ObjectId {get;set;}
	}
}
