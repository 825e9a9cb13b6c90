using DhGeometrie;
using System.Runtime.InteropServices;

namespace IDhGeometrie
{
  /// <summary>
  /// Interface voor een node met children
  /// </summary>
  [Guid("197F934E-6F25-4920-95BF-F5E8A40916CB")]
  public interface IDhGeInhoud 
	{
		/// <summary>
    /// Container
    /// </summary>
    DhGeGeometrie Container { get; set;}
	}
}
