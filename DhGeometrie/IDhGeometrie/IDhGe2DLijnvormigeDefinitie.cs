using DhGeometrie;
using System.Runtime.InteropServices;

namespace IDhGeometrie
{
	/// <summary>
  /// Definitie van de verschillende lijnvormige modellen
  /// </summary>
  [Guid("8E0AA212-2424-43EE-ABDC-3D218041A762")]
  public interface IDhGe2DLijnvormigeDefinitie : IDhGe2DModelDefinitie , IDhGeModelDefinitie
	{
		/// <summary>
    /// Unieke code
    /// </summary>
		string Code {get;set;}

		/// <summary>
    /// Heeft hoekoplossingen
    /// </summary>
		bool HeeftHoekoplossingen {get;set;}

		/// <summary>
    /// Inkortbaar aan eind
    /// </summary>
		bool Inkortbaar {get;set;}

        /// <summary>
        /// Voeg een referentiepunt toe
        /// </summary>
        void VoegReferentiePuntToe(DhGePunt Punt);

    /// <summary>
    /// Maak een afbeeldmodel van de lijnvormige definitie
    /// </summary>
    DhGeElementen GeefAfbeeldModel();

        /// <summary>
        /// aanklikbaar punt in definitie geplaatst
        /// </summary>
        void VoegAanklikPuntToe(DhGePunt Punt);
	}
}
