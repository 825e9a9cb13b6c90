using DhGeometrie;
using System.Runtime.InteropServices;

namespace IDhGeometrie
{
	/// <summary>
  /// Basisvlak interface
  /// </summary>
  [Guid("0109656E-24EC-4209-8445-81A4ACE8E283")]
  public interface IDhGeBasisVlakPlat : IDhGeBasisVlak
	{
		/// <summary>
    /// Normaal op vlak
    /// </summary>
		DhGeRichting Normaal { get;set;}

		/// <summary>
    /// Basispunt (middelpunt)
    /// </summary>
		DhGePunt Oorsprong { get;set;}
		
		/// <summary>
    /// Transformatie van basisvlak naar aardgebonden coordinatenstelsel
    /// </summary>
		DhGeTransformatie NaarGlobaal {get;}

		/// <summary>
    /// Transformatie van aardgebonden coordinatenstelsel naar basisvlak
    /// </summary>
		DhGeTransformatie NaarLokaal {get;}

		/// <summary>
    /// XAs vector op Normaal loodrecht naar de verticale lijn door het globale middelpunt.
    /// </summary>
		DhGeRichting XAs {get;}

		/// <summary>
    /// YAs vector van het plat.
    /// </summary>
		DhGeRichting YAs {get;}

		/// <summary>
    /// Als basisstelsel bij transformaties wordt gebruikt, zullen deze transformaties worden opgeschaald.
    /// </summary>
		void Transformeer(DhGeTransformatie Trans, ref double XSchaal, ref double YSchaal);
	}
}
