using DhGeometrie;
using System.Runtime.InteropServices;

namespace IDhGeometrie
{
	/// <summary>
  /// Symbool definitie
  /// </summary>
  [Guid("BAA09F1F-B3A3-411E-9E97-D38617E831F1")]
  public interface IDhGe2DSymboolDefinitie : IDhGe2DModelDefinitie 
	{
		/// <summary>
    /// Unieke code
    /// </summary>
		string Code {get;set;}

    /// <summary>
    /// Revisie. Extra punt als referentie die niet schaalt
    /// </summary>
    DhGePunten ReferentiePunten { get; }

        /// <summary>
        /// Voeg een referentiepunt toe
        /// </summary>
        void VoegReferentiePuntToe(DhGePunt Punt);

    /// <summary>
    /// Aanklikbare punten in definitie
    /// </summary>
    DhGePunten AanklikPunten { get; }

        /// <summary>
        /// aanklikbaar punt in definitie geplaatst
        /// </summary>
        void VoegAanklikPuntToe(DhGePunt Punt);
	}
}
