using DhGeometrie;
using System.Runtime.InteropServices;

namespace IDhGeometrie
{
	/// <summary>
  /// 3D extrusie interface
  /// </summary> 
  [Guid("FEC3D925-0792-48E4-8FD3-B2474C048C0B")]
	public interface IDhGe3DExtrusie : IDhGe3DElement
	{
		/// <summary>
    /// Basis van element
    /// </summary>
    DhGeOppervlak Basis {get;}

		/// <summary>
    /// Pad waarlangs het basis-element 'glijdt'
    /// </summary>
		DhGePolylijn Pad {get;}

    /// <summary>
    /// Basispunt op pad
    /// </summary>
    DhGePunt BasisPunt { get;}

    /// <summary>
    /// XAs van basis op basispunt op pad
    /// </summary>
    DhGeRichting XAs { get;}
	}
}
