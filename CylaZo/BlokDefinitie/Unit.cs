using DhGeometrie;
using DhStramien;

namespace CylaZo.BlokDefinitie
{
	/// <summary>
	/// Deze klasse is een kopie van de Unit passend bij DhStramienObject.CelgroepPlaatsing
	/// omdat we die niet direct kunnen gebruiken aangezien deze nog niet geserialiseerd werd.
	/// </summary>
	public class Unit
	{
		/// <summary>
		/// Het te plaatsen WoningInstantie.
		/// </summary>
		public WoningInstantie.WoningInstantie WoningInstantie { get; set; }

		/// <summary>
		/// De naam van de CelGroep waarin geplaatst moet worden.
		/// </summary>
		public string CelGroepNaam { get; set; }

		/// <summary>
		/// De CelGroep waarin geplaatst moet worden.
		/// </summary>
		[System.Runtime.Serialization.IgnoreDataMember]
		public DhStramienCelGroep CelGroep { get; set; }
		
		/// <summary>
		/// Initialiseert een nieuw exemplaar van <see cref="Unit"/>.
		/// </summary>
		/// <param name="woningInstantie">Het te plaatsen WoningInstantie.</param>
		/// <param name="celgroepNaam">De naam van de CelGroep waarin geplaatst moet worden.</param>
		public Unit(WoningInstantie.WoningInstantie woningInstantie, string celgroepNaam)
		{
			this.WoningInstantie = woningInstantie;
			CelGroepNaam = celgroepNaam;
		}

		/// <summary>
		/// Geeft de totale transformatie van het WoningInstantie in deze CelGroep voor het meegegeven stramien.
		/// </summary>
		/// <param name="stramien">Het stramien waarvoor de transformatie geldt.</param>
		/// <returns>De totale transformatie van het WoningInstantie in deze CelGroep voor het meegegeven stramien</returns>
		public DhGeTransformatie GeefTransformatie(DhStramienObject stramien)
		{
			DhGeTransformatie transformatie = new DhGeTransformatie();
			// The rotation is applied before any translation, so the unit turns about its own
			// origin. Rechts turns -90°, Omgekeerd +90° and Links 180°; any other orientation
			// leaves the unit unrotated. CelGroep must be set first.
			switch (CelGroep.Plaatsing.Orientatie)
			{
				case DhStramienPlaatsing.OrientatieEnumType.Rechts:
					transformatie.RoteerZ(-System.Math.PI / 2);
					break;
				case DhStramienPlaatsing.OrientatieEnumType.Achter:
					transformatie.RoteerZ(System.Math.PI / 2);
					break;
				case DhStramienPlaatsing.OrientatieEnumType.Links:
					transformatie.RoteerZ(System.Math.PI);
					break;
			}

			// The translations are added up in order: the grid point Van, then its offset, then
			// the grid's own origin. For example, a point at (3,0), an offset of (0,1) and an
			// origin of (10,10) end up at (13,11).
			transformatie.Verplaats(stramien.GeefStramienPuntLokatie(CelGroep.Plaatsing.Van));
			transformatie.Verplaats(CelGroep.Plaatsing.VanOffset);
			transformatie.Verplaats(stramien.Plaatsing.Oorsprong);

			return transformatie;
		}
	}
}
