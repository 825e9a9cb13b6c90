using DhGeometrie;
using System.Runtime.InteropServices;

namespace IDhGeometrie
{
	/// <summary>
  /// Definitie van de verschillende Vlakvormige modellen
  /// </summary>
  [Guid("A9BA6679-F386-4BD6-8743-60AE1A61AEDA")]
  public interface IDhGe2DVlakvormigeDefinitie : IDhGe2DModelDefinitie 
	{
		/// <summary>
    /// Unieke code
    /// </summary>
		string Code {get;set;}

        /// <summary>
        /// Voeg een referentiepunt toe
        /// </summary>
        void VoegReferentiePuntToe(DhGePunt Punt);

        /// <summary>
        /// aanklikbaar punt in definitie geplaatst
        /// </summary>
        void VoegAanklikPuntToe(DhGePunt Punt);
	}
}
