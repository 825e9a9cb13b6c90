using System;
using System.Collections.Generic;
using LorsaLin;
using DhObject;
using DorviNo;

namespace DhGebouwModel
{
	public partial class DhInstantiesModel
	{
		/// <summary>
		/// Geeft de bouwdelen van een constructie terug
		/// </summary>
		/// <param name="ConstructieId">De Object id van de constructie</param>
		/// <returns>De basislijst van de Object IDs van zijn bouwdelen</returns>
		public DhBasisGuidLijst GeefConstructieBouwdelen(Guid ConstructieId)
		{
			if (mGebouwModel == null)
			{
				throw new DhException("Er is nog geen gebouwmodel geopend");
			}

			DhInstantie Constructie = mGebouwModel[ConstructieId] as DhInstantie;
			if (Constructie == null)
			{
				throw new DhException("Object " + ConstructieId.ToString() + " niet gevonden");
			}

			if (Constructie.Klasse != DhDbKlasseEnum.CON)
			{
				throw new DhException(ConstructieId.ToString() + " is geen constructie");
			}

			List<DhDbKlasseEnum> ToeTeLaten = new List<DhDbKlasseEnum>();
			ToeTeLaten.Add(DhDbKlasseEnum.BD);
			return GeefRelatiesTerug(Constructie, ToeTeLaten, mStandaardRelatie, true, true);
		}

		/// <summary>
		/// De naam die het project aan een instantie gaf (zijn item "naam"), of leeg als die er niet is.
		/// </summary>
		public string GeefProjectAanduidingObjectNaamOfLeeg(Guid InstantieId)
		{
			DhInstantie instantie = mGebouwModel?[InstantieId] as DhInstantie;
			return instantie?.Items["naam"]?.Waarde as string ?? "";
		}
	}
}
