using DhGeometrie;
using System.Runtime.InteropServices;

namespace IDhGeometrie
{
	/// <summary>
  /// Schaalbare definitie model
  /// </summary>
  [Guid("B8BA6D09-0828-4027-9FAC-D82C40A58353")]
  public interface IDhGe2DSchaalbareDefinitie : IDhGe2DModelDefinitie 
	{
		/// <summary>
    /// Unieke code
    /// </summary>
		string Code {get;set;}

		/// <summary>
    /// Controlepunt, geeft aan hoe het model geschaald moet worden
    /// </summary>
		DhGePunt ControlePunt {get;set;}  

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
