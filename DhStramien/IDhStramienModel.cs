/*
 * Contract for the store holding grids and buildings: opening and saving the repository file,
 * tracking its change status, and listing, adding, checking removal of and removing either kind.
 */
using System.Collections.Generic;
using LorsaLin;
namespace DhStramien
{
	public interface IDhStramienModel
	{
		eWijzigStatus WijzigStatus { get; set; }
		string BestandsNaam { get; set; }

		DhResultaat OpenMagazijn();
		void OpslaanMagazijn();
		List<DhStramienObject> GeefAlleStramienen();
		void VoegStramienToe(DhStramienObject Stramien);
		bool MagStramienVerwijderdWorden(DhStramienObject Stramien);
		void VerwijderStramien(DhStramienObject Stramien);
		List<DhGebouw> GeefAlleGebouwen();
		void VoegGebouwToe(DhGebouw Gebouw);
		bool MagGebouwVerwijderdWorden(DhGebouw Gebouw);
		void VerwijderGebouw(DhGebouw Gebouw);
	}
}
