using LorsaLin;
using DorviNo;
using IDhGeometrie;
using DhGeometrie;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using DhObject;
namespace DhGebouwModel
{
	///<summary>
	/// DhInstantiesModel
	///</summary>
	///<remarks>
	/// Deze module voorziet in de methoden om het resultaat te leaveren
	/// voor het DhOpdracht.mthDhInstanties object
	///</remarks>
	public partial class DhInstantiesModel
	{
		#region GeefBouwdeelConstructies
		//<summary>
		// GeefBouwdeelConstructies()
		//</summary>
		//<remarks>
		// Deze methode geeft de constructies terug die aan het bouwdeel gekoppeld zijn.
		// De BouwdeelId bepaalt met welk bouwdeel dit gebeurt.
		// De gemaakte relatie wordt gelezen en de constructies worden hieraan gekoppeld.
		// De gevonden constructies worden in een dynamisch array gezet, dat kan gebruikt
		// worden als resultaat object.
		//</remarks>
		#region Convention
		//<param name="BouwdeelId">De BouwdeelId bepaalt met welk bouwdeel dit gebeurt</param>
		//<returns>
		// Het aantal objecten in de lijst.
		// Als dit 0 is zijn er geen constructies gevonden.
		// De gevonden constructies worden in een DhLijst gezet, dat kan gebruikt worden als resultaat object.
		// <br />
		// Overige status codes en uitsluitsels door DhException
		//</returns>
		#endregion
		public DhBasisGuidLijst GeefBouwdeelConstructies(Guid BouwdeelId)
		{
			// Every public method starts with this check, because all lookups go through
			// mGebouwModel.
			if (mGebouwModel == null)
				throw new DhException("Er is nog geen gebouwmodel geopend");
			// An id that is unknown, or that belongs to a non-instance object such as a catalogue
			// entry, gives null here and is reported as not found.
			DhInstantie vInstantie = mGebouwModel[BouwdeelId] as DhInstantie;
			if (vInstantie == null)
				throw new DhException("Object " + BouwdeelId.ToString() + " niet gevonden");
			if (vInstantie.Klasse != DhDbKlasseEnum.BD)
				throw new DhException(BouwdeelId.ToString() + " is geen bouwdeel");
			List<DhDbKlasseEnum> vObjectTypesLijst = new List<DhDbKlasseEnum>();
			vObjectTypesLijst.Add(DhDbKlasseEnum.CON);
			// The boolean flags are passed as true and true, the same as in the other Bouwdeel and
			// Onderdeel lookups. Only relations that lead to ConstructieObject instances are
			// returned.
			return GeefRelatiesTerug(vInstantie, vObjectTypesLijst, mStandaardRelatie, true, true);
		}


		//<summary>
		// GeefBouwdeelConstructies()
		//</summary>
		//<remarks>
		// Deze methode geeft de constructies terug die aan het bouwdeel gekoppeld zijn.
		// De BouwdeelId en de RelatieId worden gebruikt om de juiste data te vinden.
		// De aangeleverde relatie wordt gelezen en de constructies worden hieraan gekoppeld.
		// De gevonden constructies worden in een dynamisch array gezet, dat kan gebruikt
		// worden als resultaat object.
		//</remarks>
		#region Convention
		//<param name="BouwdeelId">De BouwdeelId bepaalt met welk bouwdeel dit gebeurt</param>
		//<returns>
		// Het aantal objecten in de lijst.
		// Als dit 0 is zijn er geen constructies gevonden.
		// De gevonden constructies worden in een DhLijst gezet, dat kan gebruikt worden als resultaat object.
		// <br />
		// Overige status codes en uitsluitsels door DhException
		//</returns>
		#endregion
		public DhBasisGuidLijst GeefBouwdeelConstructies(Guid BouwdeelId, Guid RelatieId)
		{
			if (mGebouwModel == null)
				throw new DhException("Er is nog geen gebouwmodel geopend");
			DhInstantie vInstantie = mGebouwModel[BouwdeelId] as DhInstantie;
			if (vInstantie == null)
				throw new DhException("Object " + BouwdeelId.ToString() + " niet gevonden");
			if (vInstantie.Klasse != DhDbKlasseEnum.BD)
				throw new DhException(BouwdeelId.ToString() + " is geen bouwdeel");
			List<DhDbKlasseEnum> vObjectTypesLijst = new List<DhDbKlasseEnum>();
			vObjectTypesLijst.Add(DhDbKlasseEnum.CON);
			// The same as the overload above, but this one uses the supplied relation id instead
			// of mStandaardRelatie. The relation id is passed on without being checked against the
			// bouwdeel.
			return GeefRelatiesTerug(vInstantie, vObjectTypesLijst, RelatieId, true, true);
		}

		#region Convention
		//<param name="BouwdeelId">De BouwdeelId bepaalt met welk bouwdeel dit gebeurt</param>
		//<returns>
		// Het aantal objecten in de lijst.
		// Als dit 0 is zijn er geen constructies gevonden.
		// De gevonden constructies worden in een DhLijst gezet, dat kan gebruikt worden als resultaat object.
		// <br />
		// Overige status codes en uitsluitsels door DhException
		//</returns>
		#endregion
		//----------------------------------------------------------------------------
		// GeefBouwdeelConstructies()
		//----------------------------------------------------------------------------
		// Deze methode geeft de constructies terug die aan het bouwdeel gekoppeld zijn.
		// De BouwdeelId en de RelatieNaam worden gebruikt om de juiste data te vinden.
		// De aangeleverde relatie wordt gelezen en de constructies worden hieraan gekoppeld.
		// De gevonden constructies worden in een dynamisch array gezet, dat kan gebruikt
		// worden als resultaat object.
		public DhBasisGuidLijst GeefBouwdeelConstructies(Guid BouwdeelId, string RelatieNaam)
		{
			if (mGebouwModel == null)
				throw new DhException("Er is nog geen gebouwmodel geopend");
			DhInstantie vInstantie = mGebouwModel[BouwdeelId] as DhInstantie;
			if (vInstantie == null)
				throw new DhException("Object " + BouwdeelId.ToString() + " niet gevonden");
			if (vInstantie.Klasse != DhDbKlasseEnum.BD)
				throw new DhException(BouwdeelId.ToString() + " is geen bouwdeel");
			// The name-based overload passes one class and the relation name to a different
			// GeefRelatiesTerug overload, and it has no type list.
			return GeefRelatiesTerug(vInstantie, DhDbKlasseEnum.CON, RelatieNaam);
		}
		#endregion

		#region VoegKnooplijnToe
		//<summary>
		// VoegKnooplijnToe()
		//</summary>
		//<remarks>
		// Deze methode maakt een knooplijninstantie aan in het gebouwmodel.
		// De naam wordt samengesteld uit de aangeleverde Soort, SoortType, Opbouw en Kenmerk, maar alleen
		// als deze in de catalogus zijn gedefinieerd.
		// De instantie van de knooplijn wordt in het gebouwmodel geplaatst, maar is nog niet
		// gekoppeld aan de constructies.
		// Dit gebeurt met de methode KoppelKnooplijn.
		//</remarks>
		#region Convention
		//<param name="Soort">De naamregel soort onderdeel van de naam van de knooplijninstantie</param>
		//<param name="SoortType">De naamregel soort type onderdeel van de naam van de knooplijninstantie</param>
		//<param name="Opbouw">De naamregel opbouw type onderdeel van de naam van de knooplijninstantie</param>
		//<param name="Kenmerk">De naam kenmerk onderdeel van de naam van de knooplijninstantie</param>
		//<param name="Lijn">De geometrie van de knooplijn, mag leeg zijn</param>
		//<returns>
		// De zojuist gemaakte Knooplijninstantie.
		// <br />
		// Overige status codes en uitsluitsels door DhException
		//</returns>
		#endregion
		public Guid VoegKnooplijnToe(string Soort, string SoortType, string Opbouw, string Kenmerk,
			IDhGeElement Lijn)
		{
			if (mGebouwModel == null)
				throw new DhException("Er is nog geen gebouwmodel geopend");

			// Kijk of de knooplijn bestaat, als zo niet gooi een exceptie
			DhBasisGuidLijst vGuidLijst = new DhBasisGuidLijst();
			// A name that is not in the catalogue for this part class returns Guid.Empty, which is
			// treated as not found.
			Guid vDeelObjectId = ZoekDeelObject(DhDbKlasseEnum.KLSO, Soort);
			if (vDeelObjectId == Guid.Empty)
				throw new DhException("Knooplijn Soort " + Soort + " niet gevonden");
			vGuidLijst.Add(vDeelObjectId);

			vDeelObjectId = ZoekDeelObject(DhDbKlasseEnum.KLST, SoortType);
			if (vDeelObjectId == Guid.Empty)
				throw new DhException("Knooplijn Soort type " + SoortType + " niet gevonden");
			vGuidLijst.Add(vDeelObjectId);

			vDeelObjectId = ZoekDeelObject(DhDbKlasseEnum.KLOPB, Opbouw);
			if (vDeelObjectId == Guid.Empty)
				throw new DhException("Knooplijn Opbouw " + Opbouw + " niet gevonden");
			vGuidLijst.Add(vDeelObjectId);

			vDeelObjectId = ZoekDeelObject(DhDbKlasseEnum.KLKM, Kenmerk);
			if (vDeelObjectId == Guid.Empty)
				throw new DhException("Knooplijn Kenmerk " + Kenmerk + " niet gevonden");
			vGuidLijst.Add(vDeelObjectId);
			// The four part ids are added in a fixed order: soort, soort type, opbouw, kenmerk.
			// ZoekBouwObject receives this list to find the catalogue knooplijn that has exactly
			// these parts, and the same list is passed on to the new instance.
			Guid vInstantieId = ZoekBouwObject(DhDbKlasseEnum.KL, vGuidLijst);
			if (vInstantieId == Guid.Empty)
				throw new DhException("Knooplijn met Soort " + Soort + " Soort type " + SoortType +
					" Opbouw " + Opbouw + " Kenmerk " + Kenmerk + " niet gevonden");

			// The instance is built from the catalogue knooplijn found by its four parts, so
			// ZoekBouwObject must succeed before this point; on any failure above nothing has been
			// added to the model.
			DhInstantie vInstantie = new DhInstantieDefinitie(mGebouwModel, vInstantieId, vGuidLijst);
			// The new instance is marked as changed so that it is picked up as new data when the
			// model is next written.
			vInstantie.WijzigStatus = eWijzigStatus.DhGewijzigd;
			// The geometry is optional. Without it the instance has no location property until
			// WijzigKnooplijnLokatie is called.
			if (Lijn != null)
			{
				// An IDhGeElement that is not a DhGeElement becomes null here and is passed to
				// MaakLokatieEigenschap as null.
				var vLijn = Lijn as DhGeElement;
				MaakLokatieEigenschap(vInstantie, vLijn);
			}
			return vInstantie.ObjectId;
		}
		//<summary>
		// VoegKnooplijnToe()
		//</summary>
		//<remarks>
		// Deze methode maakt een knooplijninstantie aan in het gebouwmodel.
		// De code wordt samengesteld uit de aangeleverde Soort, SoortType, Opbouw en Kenmerk.
		// De instantie van de knooplijn wordt in het gebouwmodel geplaatst, maar is nog niet
		// gekoppeld aan de constructies.
		// Dit gebeurt met de methode KoppelKnooplijn.
		//</remarks>
		#region Convention
		//<param name="BouwObjectId">De guid van het BouwObjectKnooplijn</param>
		//<param name="SoortId">De id van ObjectSoort onderdeel van de naam van de knooplijninstantie</param>
		//<param name="SoortTypeId">De id van ObjectSoortType onderdeel van de naam van de knooplijninstantie</param>
		//<param name="OpbouwId">De id opbouw type onderdeel van de naam van de knooplijninstantie</param>
		//<param name="KenmerkId">De id kenmerk onderdeel van de naam van de knooplijninstantie</param>
		//<returns>
		// De zojuist gemaakte Knooplijninstantie.
		// <br />
		// Overige status codes en uitsluitsels door DhException
		//</returns>
		#endregion
		public Guid VoegKnooplijnToe(Guid BouwObjectId, Guid SoortId, Guid SoortTypeId, Guid OpbouwId, Guid KenmerkId)
		{
			if (mGebouwModel == null)
				throw new DhException("Er is nog geen gebouwmodel geopend");

			// Kijk of de knooplijn kloppen
			DhDbObject vDbObject = mGebouwModel[BouwObjectId];
			// The bouwobject must be a catalogue knooplijn. Its id, not a found one, becomes the
			// definition of the new instance.
			if (vDbObject == null)
				throw new DhException("Object " + BouwObjectId.ToString() + " niet gevonden");
			if (vDbObject.Klasse != DhDbKlasseEnum.KL)
				throw new DhException("Object " + BouwObjectId.ToString() + " is geen knooplijn");

			DhBasisGuidLijst vGuidLijst = new DhBasisGuidLijst();
			// Each id is checked for both existence and class before it is added, so the list
			// always holds soort, soort type, opbouw and kenmerk in that order.
			vDbObject = mGebouwModel[SoortId];
			if (vDbObject == null)
				throw new DhException("Object " + SoortId.ToString() + " niet gevonden");
			if (vDbObject.Klasse != DhDbKlasseEnum.KLSO)
				throw new DhException("Object " + SoortId.ToString() + " is geen knooplijn soort");
			else
				vGuidLijst.Add(SoortId);

			vDbObject = mGebouwModel[SoortTypeId];
			if (vDbObject == null)
				throw new DhException("Object " + SoortTypeId.ToString() + " niet gevonden");
			if (vDbObject.Klasse != DhDbKlasseEnum.KLST)
				throw new DhException("Object " + SoortTypeId.ToString() + " is geen knooplijn soort type");
			else
				vGuidLijst.Add(SoortTypeId);

			vDbObject = mGebouwModel[OpbouwId];
			if (vDbObject == null)
				throw new DhException("Object " + OpbouwId.ToString() + " niet gevonden");
			if (vDbObject.Klasse != DhDbKlasseEnum.KLOPB)
				throw new DhException("Object " + OpbouwId.ToString() + " is geen opbouw");
			else
				vGuidLijst.Add(OpbouwId);

			vDbObject = mGebouwModel[KenmerkId];
			if (vDbObject == null)
				throw new DhException("Object " + KenmerkId.ToString() + " niet gevonden");
			if (vDbObject.Klasse != DhDbKlasseEnum.KLKM)
				throw new DhException("Object " + KenmerkId.ToString() + " is geen knooplijn kenmerk");
			else
				vGuidLijst.Add(KenmerkId);

			// Unlike the name-based overload, this one does not check that the four parts belong
			// to the given knooplijn in the catalogue. It only checks the class of each id, so any
			// combination of parts of the right classes is accepted.
			DhInstantie vInstantie = new DhInstantieDefinitie(mGebouwModel, BouwObjectId, vGuidLijst);
			// The new instance is marked as changed, just as in the name-based overload. No
			// geometry is set here.
			vInstantie.WijzigStatus = eWijzigStatus.DhGewijzigd;
			return vInstantie.ObjectId;
		}
		#endregion

		#region KoppelKnooplijn
		//<summary>
		// KoppelKnooplijn()
		//</summary>
		//<remarks>
		// Deze methode koppelt een knooplijn aan een constructie of Gat.
		// In de catalogus wordt gekeken naar de standaardrelatie van de constructie of gat
		// naar de knooplijn.
		//</remarks>
		#region Convention
		//<param name="KnooplijnId">De Id van de knooplijn instantie waarnaar gezocht wordt</param>
		//<param name="ConstructieOfGatId">
		//De Id van de constructie instantie waarvan gezocht wordt welke knooplijnen er bij
		// behoren.
		//</param>
		//<returns>
		// Overige status codes en uitsluitsels door DhException
		//</returns>
		#endregion
		public void KoppelKnooplijn(Guid KnooplijnId, Guid ConstructieOfGatId)
		{
			if (mGebouwModel == null)
				throw new DhException("Er is nog geen gebouwmodel geopend");
			// The as DhDbObject cast changes nothing. The is check that follows rejects both an
			// unknown id and an object that is not an instance, with the same message.
			DhDbObject vObject = mGebouwModel[KnooplijnId] as DhDbObject;
			if (!(vObject is DhInstantie))
				throw new DhException("Object is geen instantie in het gebouwmodel");
			DhInstantie vKnooplijn = vObject as DhInstantie;
			if (vKnooplijn.Klasse != DhDbKlasseEnum.KL)
				throw new DhException(KnooplijnId.ToString() + " is geen knooplijn");
			DhInstantie vConstructieGat = mGebouwModel[ConstructieOfGatId] as DhInstantie;
			if (vConstructieGat == null)
				throw new DhException("Object " + ConstructieOfGatId.ToString() + " niet gevonden");
			if (vConstructieGat.Klasse != DhDbKlasseEnum.CON
				&& vConstructieGat.Klasse != DhDbKlasseEnum.GAT)
				throw new DhException(ConstructieOfGatId.ToString() + " is geen constructie of gat");
			// Zoek de standaard relatie op
			Guid vStandaardRelatie = GeefObjectTypeRelatieId(vConstructieGat.Klasse,
				DhDbKlasseEnum.KL);
			// Guid.Empty means the catalogue defines no relation for this pair. The link is
			// refused instead of being made without a relation.
			if (vStandaardRelatie == Guid.Empty)
				throw new DhException("Relatie tussen constructie of knooplijn en gat ontbreekt");
			// Maak de relatie tussen de knooplijn en constructie of gat
			VoegRelatieToe(vConstructieGat, vStandaardRelatie, vKnooplijn);
		}


		//<summary>
		// KoppelKnooplijn()
		//</summary>
		//<remarks>
		// Deze methode koppelt een knooplijn aan een constructie of Gat.
		// Hiervoor wordt de aangeleverde relatie van de constructie of gat gebruikt.
		//</remarks>
		#region Convention
		//<param name="KnooplijnId">De Id van de knooplijn instantie waarnaar gezocht wordt</param>
		//<param name="RelatieId">De Id van de relatie van de constructie of gat naar de knooplijn</param>
		//<param name="ConstructieOfGatId">
		//De Id van de constructie instantie waarvan gezocht wordt welke knooplijnen er bij
		// behoren.
		//</param>
		//<returns>
		// Overige status codes en uitsluitsels door DhException
		//</returns>
		#endregion
		public void KoppelKnooplijn(Guid KnooplijnId, Guid RelatieId, Guid ConstructieOfGatId)
		{
			if (mGebouwModel == null)
				throw new DhException("Er is nog geen gebouwmodel geopend");
			DhDbObject vObject = mGebouwModel[KnooplijnId] as DhDbObject;
			if (!(vObject is DhInstantie))
				throw new DhException("Object is geen instantie in het gebouwmodel");
			DhInstantie vKnooplijn = vObject as DhInstantie;
			if (vKnooplijn.Klasse != DhDbKlasseEnum.KL)
				throw new DhException(KnooplijnId.ToString() + " is geen knooplijn");
			DhInstantie vConstructieGat = mGebouwModel[ConstructieOfGatId] as DhInstantie;
			if (vConstructieGat == null)
				throw new DhException("Object " + ConstructieOfGatId.ToString() + " niet gevonden");
			if (vConstructieGat.Klasse != DhDbKlasseEnum.CON
				&& vConstructieGat.Klasse != DhDbKlasseEnum.GAT)
				throw new DhException(ConstructieOfGatId.ToString() + " is geen constructie of gat");
			// Kijk of de aangeleverde relatie bestaat bij de constructie of gat

			DhItemOpbouw vRelatie = vConstructieGat.Items[RelatieId] as DhItemOpbouw;
			if (vRelatie == null)
				throw new DhException("Object " + ConstructieOfGatId.ToString() + " kent geen relatie " +
					RelatieId.ToString());
			// Maak de relatie tussen de knooplijn en constructie of gat
			VoegRelatieToe(vConstructieGat, vRelatie.ObjectId, vKnooplijn);
		}

		//<summary>
		// KoppelKnooplijn()
		//</summary>
		//<remarks>
		// Deze methode koppelt een knooplijn aan een constructie of Gat.
		// In de catalogus wordt gekeken naar de relatie met de aangeleverde naam.
		// van de constructie of gat naar de knooplijn.
		//</remarks>
		#region Convention
		//<param name="KnooplijnId">De Id van de knooplijn instantie waarnaar gezocht wordt</param>
		//<param name="RelatieNaam">De naam van de relatie van de constructie of gat naar de knooplijn</param>
		//<param name="ConstructieOfGatId">
		//De Id van de constructie instantie waarvan gezocht wordt welke knooplijnen er bij
		// behoren.
		//</param>
		//<returns>
		// Overige status codes en uitsluitsels door DhException
		//</returns>
		#endregion
		public void KoppelKnooplijn(Guid KnooplijnId, string RelatieNaam, Guid ConstructieOfGatId)
		{
			if (mGebouwModel == null)
				throw new DhException("Er is nog geen gebouwmodel geopend");
			// This overload looks up the constructie or gat first and the knooplijn second. The
			// other KoppelKnooplijn overloads do it the other way round, which only changes which
			// error is reported when both ids are wrong.
			DhDbObject vObject = mGebouwModel[ConstructieOfGatId] as DhDbObject;
			if (!(vObject is DhInstantie))
				throw new DhException("Object is geen instantie in het gebouwmodel");
			DhInstantie vConstructieGat = vObject as DhInstantie;
			if (vConstructieGat.Klasse != DhDbKlasseEnum.CON
				&& vConstructieGat.Klasse != DhDbKlasseEnum.GAT)
				throw new DhException(ConstructieOfGatId.ToString() + " is geen constructie of gat");
			DhInstantie vKnooplijn = mGebouwModel[KnooplijnId] as DhInstantie;
			if (vKnooplijn == null)
				throw new DhException("Object " + KnooplijnId.ToString() + " niet gevonden");
			if (vKnooplijn.Klasse != DhDbKlasseEnum.KL)
				throw new DhException(KnooplijnId.ToString() + " is geen knooplijn");
			// Kijk of de relatie bestaat
			DhItemOpbouw vRelatie = vConstructieGat.Items[RelatieNaam] as DhItemOpbouw;
			if (vRelatie == null)
				throw new DhException("Object " + ConstructieOfGatId.ToString() + " kent geen relatie " +
					RelatieNaam);
			// Maak de relatie tussen de knooplijn en constructie of gat
			VoegRelatieToe(vConstructieGat, vRelatie.ObjectId, vKnooplijn);
		}
		#endregion

		#region OntkoppelKnooplijn
		//<summary>
		// OntkoppelKnooplijn()
		//</summary>
		//<remarks>
		// Deze methode ontkoppelt een knooplijn van een constructie of Gat.
		// In de catalogus wordt gekeken naar de standaardrelatie van de constructie of gat
		// naar de knooplijn.
		//</remarks>
		#region Convention
		//<param name="KnooplijnId">De Id van de knooplijn instantie waarnaar gezocht wordt</param>
		//<param name="ConstructieOfGatId">
		//De Id van de constructie instantie waarvan gezocht wordt welke knooplijnen er bij
		// behoren.
		//</param>
		//<returns>
		// Overige status codes en uitsluitsels door DhException
		//</returns>
		#endregion
		public void OntkoppelKnooplijn(Guid KnooplijnId, Guid ConstructieOfGatId)
		{
			if (mGebouwModel == null)
				throw new DhException("Er is nog geen gebouwmodel geopend");
			DhDbObject vObject = mGebouwModel[KnooplijnId] as DhDbObject;
			if (!(vObject is DhInstantie))
				throw new DhException("Object is geen instantie in het gebouwmodel");
			DhInstantie vKnooplijn = vObject as DhInstantie;
			if (vKnooplijn.Klasse != DhDbKlasseEnum.KL)
				throw new DhException(KnooplijnId.ToString() + " is geen knooplijn");
			DhInstantie vConstructieGat = mGebouwModel[ConstructieOfGatId] as DhInstantie;
			if (vConstructieGat == null)
				throw new DhException("Object " + ConstructieOfGatId.ToString() + " niet gevonden");
			if (vConstructieGat.Klasse != DhDbKlasseEnum.CON
				&& vConstructieGat.Klasse != DhDbKlasseEnum.GAT)
				throw new DhException(ConstructieOfGatId.ToString() + " is geen constructie of gat");
			// Zoek de standaard relatie op
			Guid vStandaardRelatie = GeefObjectTypeRelatieId(vConstructieGat.Klasse,
				DhDbKlasseEnum.KL);
			if (vStandaardRelatie == Guid.Empty)
				throw new DhException("Relatie tussen constructie of gat en knooplijn ontbreekt");
			// Verwijder de relatie tussen de knooplijn en constructie of gat
			VerwijderRelatie(vConstructieGat, vStandaardRelatie, vKnooplijn);
		}


		//<summary>
		// OntkoppelKnooplijn()
		//</summary>
		//<remarks>
		// Deze methode ontkoppelt een knooplijn van een constructie of Gat.
		// Hiervoor wordt de aangeleverde relatie van de constructie of gat gebruikt.
		//</remarks>
		#region Convention
		//<param name="KnooplijnId">De Id van de knooplijn instantie waarnaar gezocht wordt</param>
		//<param name="RelatieId">De Id van de relatie van de constructie of gat naar de knooplijn</param>
		//<param name="ConstructieOfGatId">
		//De Id van de constructie instantie waarvan gezocht wordt welke knooplijnen er bij
		// behoren.
		//</param>
		//<returns>
		// Overige status codes en uitsluitsels door DhException
		//</returns>
		#endregion
		public void OntkoppelKnooplijn(Guid KnooplijnId, Guid RelatieId, Guid ConstructieOfGatId)
		{
			if (mGebouwModel == null)
				throw new DhException("Er is nog geen gebouwmodel geopend");
			DhDbObject vObject = mGebouwModel[ConstructieOfGatId] as DhDbObject;
			if (!(vObject is DhInstantie))
				throw new DhException("Object is geen instantie in het gebouwmodel");
			DhInstantie vConstructieGat = vObject as DhInstantie;
			if (vConstructieGat.Klasse != DhDbKlasseEnum.CON
				&& vConstructieGat.Klasse != DhDbKlasseEnum.GAT)
				throw new DhException(ConstructieOfGatId.ToString() + " is geen constructie of gat");
			DhInstantie vKnooplijn = mGebouwModel[KnooplijnId] as DhInstantie;
			if (vKnooplijn == null)
				throw new DhException("Object " + KnooplijnId.ToString() + " niet gevonden");
			if (vKnooplijn.Klasse != DhDbKlasseEnum.KL)
				throw new DhException(KnooplijnId.ToString() + " is geen knooplijn");
			// Verwijder de relatie tussen de knooplijn en constructie of gat
			VerwijderRelatie(vConstructieGat, RelatieId, vKnooplijn);
		}

		//<summary>
		// OntkoppelKnooplijn()
		//</summary>
		//<remarks>
		// Deze methode ontkoppelt een knooplijn van een constructie of Gat.
		// In de catalogus wordt gekeken naar de relatie met de aangeleverde naam.
		// van de constructie of gat naar de knooplijn.
		//</remarks>
		#region Convention
		//<param name="KnooplijnId">De Id van de knooplijn instantie waarnaar gezocht wordt</param>
		//<param name="RelatieNaam">De naam van de relatie van de constructie of gat naar de knooplijn</param>
		//<param name="ConstructieOfGatId">
		//De Id van de constructie instantie waarvan gezocht wordt welke knooplijnen er bij
		// behoren.
		//</param>
		//<returns>
		// Overige status codes en uitsluitsels door DhException
		//</returns>
		#endregion
		public void OntkoppelKnooplijn(Guid KnooplijnId, string RelatieNaam, Guid ConstructieOfGatId)
		{
			if (mGebouwModel == null)
				throw new DhException("Er is nog geen gebouwmodel geopend");
			DhDbObject vObject = mGebouwModel[ConstructieOfGatId] as DhDbObject;
			if (!(vObject is DhInstantie))
				throw new DhException("Object is geen instantie in het gebouwmodel");
			DhInstantie vConstructieGat = vObject as DhInstantie;
			if (vConstructieGat.Klasse != DhDbKlasseEnum.CON
				&& vConstructieGat.Klasse != DhDbKlasseEnum.GAT)
				throw new DhException(ConstructieOfGatId.ToString() + " is geen constructie of gat");
			DhInstantie vKnooplijn = mGebouwModel[KnooplijnId] as DhInstantie;
			if (vKnooplijn == null)
				throw new DhException("Object " + KnooplijnId.ToString() + " niet gevonden");
			if (vKnooplijn.Klasse != DhDbKlasseEnum.KL)
				throw new DhException(KnooplijnId.ToString() + " is geen Knooplijn");
			// Kijk of de relatie bestaat
			DhItemOpbouw vRelatie = vConstructieGat.Items[RelatieNaam] as DhItemOpbouw;
			if (vRelatie == null)
				throw new DhException("Object " + ConstructieOfGatId.ToString() + " kent geen relatie " +
					RelatieNaam);
			// Verwijder de relatie tussen de knooplijn en constructie of gat
			VerwijderRelatie(vConstructieGat, vRelatie.ObjectId, vKnooplijn);
		}
		#endregion

		#region WijzigKnooplijnLokatie
		//<summary>
		// WijzigKnooplijnLokatie()
		//</summary>
		//<remarks>
		// Deze methode vervangt de eigenschap die geometrie bevat met de aangeleverde geometrie
		// Als de eigenschap "lokatie" nog niet bestaat wordt deze aangemaakt
		//</remarks>
		#region Convention
		//<param name="KnooplijnId">De Id van de knooplijn waarvan de lokatie gewijzigd moet worden</param>
		//<param name="Element">De geometrie van de knooplijn</param>
		//<returns>
		// Overige status codes en uitsluitsels door DhException
		//</returns>
		#endregion
		public void WijzigKnooplijnLokatie(Guid KnooplijnId, DhGeElement Element)
		{
			if (mGebouwModel == null)
				throw new DhException("Er is nog geen gebouwmodel geopend");
			DhDbObject vObject = mGebouwModel[KnooplijnId] as DhDbObject;
			if (!(vObject is DhInstantie))
				throw new DhException("Object is geen instantie in het gebouwmodel");
			DhInstantie vKnooplijn = vObject as DhInstantie;
			if (vKnooplijn.Klasse != DhDbKlasseEnum.KL)
				throw new DhException(KnooplijnId.ToString() + " is geen knooplijn");
			// The location property is replaced, or created if it does not exist yet. Element is
			// passed on unchecked, so a null value goes to MaakLokatieEigenschap as it is.
			MaakLokatieEigenschap(vKnooplijn, Element);
		}
		#endregion

		#region GeefKnooplijnLokatie
		//<summary>
		// GeefKnooplijnLokatie()
		//</summary>
		//<remarks>
		// Deze methode zoekt naar de eigenschap "lokatie" van de knooplijn.
		// Vervolgens wordt de geometrie in de eigenschap terug gegeven.
		//</remarks>
		#region Convention
		//<param name="KnooplijnId">De Id van de knooplijn waarvan de lokatie opgezocht moet worden</param>
		//<returns>
		// De geometrie van de knooplijn
		// Overige status codes en uitsluitsels door DhException
		//</returns>
		#endregion
		public DhGeElement GeefKnooplijnLokatie(Guid KnooplijnId)
		{
			if (mGebouwModel == null)
				throw new DhException("Er is nog geen gebouwmodel geopend");
			DhDbObject vObject = mGebouwModel[KnooplijnId] as DhDbObject;
			if (!(vObject is DhInstantie))
				throw new DhException("Object is geen instantie in het gebouwmodel");
			DhInstantie vKnooplijn = vObject as DhInstantie;
			if (vKnooplijn.Klasse != DhDbKlasseEnum.KL)
				throw new DhException(KnooplijnId.ToString() + " is geen Knooplijn");
			DhItemEigenschap vEigenschap = GeefLokatieEigenschap(vKnooplijn);
			// A knooplijn without a location property gives null instead of an error, for example
			// one created without geometry.
			if (vEigenschap == null)
				return null;
			// A property value that is not a DhGeElement also gives null.
			return vEigenschap.Waarde as DhGeElement;
		}
		#endregion

		#region Knooplijn
		//<summary>
		// GeefKnooplijnDeelObjecten()
		//</summary>
		//<remarks>
		// Deze methode zoekt de deelobjecten van de knooplijn
		//</remarks>
		#region Convention
		//<param name="KnooplijnId">De Id van de knooplijn instantie waarvan de deelobjecten gezocht worden</param>
		//<param name="Soort">De overgebleven soortnaam van de knooplijn</param>
		//<param name="SoortType">De overgebleven soort type naam van de knooplijn</param>
		//<param name="Opbouw">De overgebleven opbouwnaam van de knooplijn</param>
		//<param name="Kenmerk">De overgebleven kenmerknaam van de knooplijn</param>
		//<returns>
		// Overige status codes en uitsluitsels door DhException
		//</returns>
		#endregion
		public void GeefKnooplijnDeelObjecten(Guid KnooplijnId,
			out string Soort, out string SoortType, out string Opbouw, out string Kenmerk)
		{
			if (mGebouwModel == null)
				throw new DhException("Er is nog geen gebouwmodel geopend");
			DhDbObject vObject = mGebouwModel[KnooplijnId] as DhDbObject;
			if (!(vObject is DhInstantie))
				throw new DhException("Object is geen instantie in het gebouwmodel");
			DhInstantie vKnooplijn = vObject as DhInstantie;
			if (vKnooplijn.Klasse != DhDbKlasseEnum.KL)
				throw new DhException(KnooplijnId.ToString() + " is geen knooplijn");
			// Every part class must occur exactly once. Both zero and more than one throw, even
			// though the message only mentions that the part is missing.
			DhDbObjectenLijst vDeelObjecten = vKnooplijn.GeefDeelObjecten(DhDbKlasseEnum.KLSO);
			if (vDeelObjecten.Count != 1)
				throw new DhException("Knooplijn instantie heeft geen soort");
			// The out parameters are set one by one. When an exception is thrown partway, the
			// caller gets no values.
			Soort = vDeelObjecten[0].Naam;
			vDeelObjecten = vKnooplijn.GeefDeelObjecten(DhDbKlasseEnum.KLST);
			if (vDeelObjecten.Count != 1)
				throw new DhException("Knooplijn instantie heeft geen soort type");
			SoortType = vDeelObjecten[0].Naam;
			vDeelObjecten = vKnooplijn.GeefDeelObjecten(DhDbKlasseEnum.KLOPB);
			if (vDeelObjecten.Count != 1)
				throw new DhException("Knooplijn instantie heeft geen opbouw");
			Opbouw = vDeelObjecten[0].Naam;
			vDeelObjecten = vKnooplijn.GeefDeelObjecten(DhDbKlasseEnum.KLKM);
			if (vDeelObjecten.Count != 1)
				throw new DhException("Knooplijn instantie heeft geen kenmerk");
			Kenmerk = vDeelObjecten[0].Naam;
		}
		#endregion

		#region GeefConstructieGatKnooplijnen()
		//<summary>
		// GeefConstructieGatKnooplijnen()
		//</summary>
		//<remarks>
		// Deze methode zoekt naar de knooplijninstanties die gekoppeld zijn aan de constructie of het
		// gat.
		// Dit gebeurt aan de hand van de standaardrelatie naar knooplijn.
		// De knooplijnen worden in een guidlist gezet.
		//</remarks>
		#region Convention
		//<param name="ConstructieOfGatId">
		// De Id van de constructie of gat waarvan gezocht wordt welke knooplijnen er bij
		// behoren.
		//</param>
		//<returns>
		// De gevonden knooplijnen worden in een DhLijst gezet, dat kan gebruikt worden als
		// resultaat object.
		// <br />
		// Overige status codes en uitsluitsels door DhException
		//</returns>
		#endregion
		public DhBasisGuidLijst GeefConstructieGatKnooplijnen(Guid ConstructieOfGatId)
		{
			if (mGebouwModel == null)
				throw new DhException("Er is nog geen gebouwmodel geopend");
			DhInstantie vConstructieGat = mGebouwModel[ConstructieOfGatId] as DhInstantie;
			if (vConstructieGat == null)
				throw new DhException("Object " + ConstructieOfGatId.ToString() + " niet gevonden");
			if (vConstructieGat.Klasse != DhDbKlasseEnum.CON
				&& vConstructieGat.Klasse != DhDbKlasseEnum.GAT)
				throw new DhException(ConstructieOfGatId.ToString() + " is geen constructie of gat");
			// The lookup uses mStandaardRelatie, not the catalogue relation that
			// GeefObjectTypeRelatieId gives in KoppelKnooplijn. The two only match if
			// mStandaardRelatie is that relation.
			return GeefRelaties(vConstructieGat, DhDbKlasseEnum.KL, mStandaardRelatie);
		}


		//<summary>
		// GeefConstructieGatKnooplijnen()
		//</summary>
		//<remarks>
		// Deze methode zoekt naar de knooplijninstanties die gekoppeld zijn aan de constructie of het
		// gat.
		// Dit gebeurt aan de hand van de aangeleverde relatieId.
		// De knooplijnen worden in een guidlist gezet.
		//</remarks>
		#region Convention
		//<param name="ConstructieOfGatId">
		// De Id van de constructie of gat waarvan gezocht wordt welke knooplijnen er bij
		// behoren.
		//</param>
		//<returns>
		// De gevonden knooplijnen worden in een DhLijst gezet, dat kan gebruikt worden als
		// resultaat object.
		// <br />
		// Overige status codes en uitsluitsels door DhException
		//</returns>
		#endregion
		public DhBasisGuidLijst GeefConstructieGatKnooplijnen(Guid ConstructieOfGatId, Guid RelatieId)
		{
			if (mGebouwModel == null)
				throw new DhException("Er is nog geen gebouwmodel geopend");
			DhInstantie vConstructieGat = mGebouwModel[ConstructieOfGatId] as DhInstantie;
			if (vConstructieGat == null)
				throw new DhException("Object " + ConstructieOfGatId.ToString() + " niet gevonden");
			if (vConstructieGat.Klasse != DhDbKlasseEnum.CON
				&& vConstructieGat.Klasse != DhDbKlasseEnum.GAT)
				throw new DhException(ConstructieOfGatId.ToString() + " is geen constructie of gat");
			// RelatieId is passed on without being checked against the items of the constructie or
			// gat.
			return GeefRelaties(vConstructieGat, DhDbKlasseEnum.KL, RelatieId);
		}

		//<summary>
		// GeefConstructieGatKnooplijnen()
		//</summary>
		//<remarks>
		// Deze methode zoekt naar de knooplijninstanties die gekoppeld zijn aan de constructie of het
		// gat.
		// Dit gebeurt aan de hand van de aangeleverde relatienaam
		// De knooplijnen worden in een guidlist gezet.
		//</remarks>
		#region Convention
		//<param name="ConstructieOfGatId">
		// De Id van de constructie of gat waarvan gezocht wordt welke knooplijnen er bij
		// behoren.
		//</param>
		//<returns>
		// De gevonden knooplijnen worden in een DhLijst gezet, dat kan gebruikt worden als
		// resultaat object.
		// <br />
		// Overige status codes en uitsluitsels door DhException
		//</returns>
		#endregion
		public DhBasisGuidLijst GeefConstructieGatKnooplijnen(Guid ConstructieOfGatId, string RelatieNaam)
		{
			if (mGebouwModel == null)
				throw new DhException("Er is nog geen gebouwmodel geopend");
			DhInstantie vConstructieGat = mGebouwModel[ConstructieOfGatId] as DhInstantie;
			if (vConstructieGat == null)
				throw new DhException("Object " + ConstructieOfGatId.ToString() + " niet gevonden");
			if (vConstructieGat.Klasse != DhDbKlasseEnum.CON
				&& vConstructieGat.Klasse != DhDbKlasseEnum.GAT)
				throw new DhException(ConstructieOfGatId.ToString() + " is geen constructie of gat");
			// Kijk of de relatie bestaat
			DhItemOpbouw vRelatie = vConstructieGat.Items[RelatieNaam] as DhItemOpbouw;
			if (vRelatie == null)
				throw new DhException("Object " + ConstructieOfGatId.ToString() + " kent geen relatie " +
					RelatieNaam);
			// The ObjectId of the named item is used, just as in the name-based KoppelKnooplijn,
			// so the two agree.
			return GeefRelaties(vConstructieGat, DhDbKlasseEnum.KL, vRelatie.ObjectId);
		}
		#endregion

		#region Bouwdeel/Onderdeel/Materiaal
		#region GeefBouwdeelOnderdeelMateriaalKnooplijnen()
		//<summary>
		// GeefBouwdeelOnderdeelMateriaalKnooplijnen()
		//</summary>
		//<remarks>
		// Deze methode zoekt naar de knooplijninstanties die gekoppeld zijn aan de bouwdeel, onderdeel
		// of materiaal
		// Dit gebeurt aan de hand van de standaardrelatie naar knooplijn.
		// De knooplijnen worden in een guidlist gezet.
		//</remarks>
		#region Convention
		//<param name="BouwdeelOnderdeelMateriaalId">De Id van het bouwdeel, onderdeel of materiaal</param>
		//<returns>
		// De gevonden knooplijnen worden in een guidlist gezet.
		// <br />
		// Overige status codes en uitsluitsels door DhException
		//</returns>
		#endregion
		public DhBasisGuidLijst GeefBouwdeelOnderdeelMateriaalKnooplijnen(Guid BouwdeelOnderdeelMateriaalId)
		{
			if (mGebouwModel == null)
				throw new DhException("Er is nog geen gebouwmodel geopend");
			DhInstantie vBouwdeelOnderdeelMateriaal = mGebouwModel[BouwdeelOnderdeelMateriaalId] as DhInstantie;
			if (vBouwdeelOnderdeelMateriaal == null)
				throw new DhException("Object " + BouwdeelOnderdeelMateriaalId.ToString() + " niet gevonden");
			// Bouwdeel, Onderdeel and Materiaal are the only accepted classes. Any other instance
			// class is refused before the relations are read.
			if (vBouwdeelOnderdeelMateriaal.Klasse != DhDbKlasseEnum.BD
				&& vBouwdeelOnderdeelMateriaal.Klasse != DhDbKlasseEnum.OD
				&& vBouwdeelOnderdeelMateriaal.Klasse != DhDbKlasseEnum.MAT)
				throw new DhException(BouwdeelOnderdeelMateriaalId.ToString()
						+ " is geen bouwdeel, onderdeel of materiaal");
			List<DhDbKlasseEnum> vObjectTypesLijst = new List<DhDbKlasseEnum>();
			vObjectTypesLijst.Add(DhDbKlasseEnum.KL);
			// The list holds only Knooplijn, so relations that lead to other classes are left out
			// of the result.
			return GeefRelatiesTerug(vBouwdeelOnderdeelMateriaal, vObjectTypesLijst, mStandaardRelatie,
				true, true);
		}


		//<summary>
		// GeefBouwdeelOnderdeelMateriaalKnooplijnen()
		//</summary>
		//<remarks>
		// Deze methode zoekt naar de knooplijninstanties die gekoppeld zijn aan de bouwdeel, onderdeel
		// of materiaal.
		// Dit gebeurt aan de hand van de aangeleverde relatieId.
		// De knooplijnen worden in een guidlist gezet.
		//</remarks>
		#region Convention
		//<param name="BouwdeelOnderdeelMateriaalId">De Id van het bouwdeel, onderdeel of materiaal</param>
		//<returns>
		// De gevonden knooplijnen worden in een DhLijst gezet, dat kan gebruikt worden als
		// resultaat object.
		// <br />
		// Overige status codes en uitsluitsels door DhException
		//</returns>
		#endregion
		public DhBasisGuidLijst GeefBouwdeelOnderdeelMateriaalKnooplijnen(Guid BouwdeelOnderdeelMateriaalId,
			Guid RelatieId)
		{
			if (mGebouwModel == null)
				throw new DhException("Er is nog geen gebouwmodel geopend");
			DhInstantie vBouwdeelOnderdeelMateriaal = mGebouwModel[BouwdeelOnderdeelMateriaalId] as DhInstantie;
			if (vBouwdeelOnderdeelMateriaal == null)
				throw new DhException("Object " + BouwdeelOnderdeelMateriaalId.ToString() + " niet gevonden");
			if (vBouwdeelOnderdeelMateriaal.Klasse != DhDbKlasseEnum.BD
				&& vBouwdeelOnderdeelMateriaal.Klasse != DhDbKlasseEnum.OD
				&& vBouwdeelOnderdeelMateriaal.Klasse != DhDbKlasseEnum.MAT)
				throw new DhException(BouwdeelOnderdeelMateriaalId.ToString()
						+ " is geen bouwdeel, onderdeel of materiaal");
			List<DhDbKlasseEnum> vObjectTypesLijst = new List<DhDbKlasseEnum>();
			vObjectTypesLijst.Add(DhDbKlasseEnum.KL);
			return GeefRelatiesTerug(vBouwdeelOnderdeelMateriaal, vObjectTypesLijst, RelatieId,
				true, true);
		}

		//<summary>
		// GeefBouwdeelOnderdeelMateriaalKnooplijnen()
		//</summary>
		//<remarks>
		// Deze methode zoekt naar de knooplijninstanties die gekoppeld zijn aan de bouwdeel, onderdeel
		// of materiaal.
		// Dit gebeurt aan de hand van aangeleverde relatienaam.
		// De knooplijnen worden in een guidlist gezet.
		//</remarks>
		#region Convention
		//<param name="BouwdeelOnderdeelMateriaalId">De Id van het bouwdeel, onderdeel of materiaal</param>
		//<returns>
		// De gevonden knooplijnen worden in een DhLijst gezet, dat kan gebruikt worden als
		// resultaat object.
		// <br />
		// Overige status codes en uitsluitsels door DhException
		//</returns>
		#endregion
		public DhBasisGuidLijst GeefBouwdeelOnderdeelMateriaalKnooplijnen(Guid BouwdeelOnderdeelMateriaalId,
			string RelatieNaam)
		{
			if (mGebouwModel == null)
				throw new DhException("Er is nog geen gebouwmodel geopend");
			DhInstantie vBouwdeelOnderdeelMateriaal = mGebouwModel[BouwdeelOnderdeelMateriaalId] as DhInstantie;
			if (vBouwdeelOnderdeelMateriaal == null)
				throw new DhException("Object " + BouwdeelOnderdeelMateriaalId.ToString() + " niet gevonden");
			if (vBouwdeelOnderdeelMateriaal.Klasse != DhDbKlasseEnum.BD
				&& vBouwdeelOnderdeelMateriaal.Klasse != DhDbKlasseEnum.OD
				&& vBouwdeelOnderdeelMateriaal.Klasse != DhDbKlasseEnum.MAT)
				throw new DhException(BouwdeelOnderdeelMateriaalId.ToString()
						+ " is geen bouwdeel, onderdeel of materiaal");
			// The name-based overload uses the GeefRelatiesTerug overload that takes one class and
			// a relation name, just as GeefBouwdeelConstructies does with a name.
			return GeefRelatiesTerug(vBouwdeelOnderdeelMateriaal, DhDbKlasseEnum.KL, RelatieNaam);
		}
		#endregion
		#endregion
	}
}
