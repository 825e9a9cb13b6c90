using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;

using LorsaLin;
using DhGeometrie;
using DhAfbeeldstijl;
using DorviNo;
using DhObject;


namespace DhGebouwModel {

	/// <summary>
	/// Gebouwinstantie is een instantie van een bouwobject
	/// </summary>
    public partial class DhInstantiesModel {


		//--------------------------------------------------------------------
		//_ Methodes gebouwinstantie (bouwinstantie)

		/// <summary>
		/// verwijder een instantie uit de relatie bij de instantie (moet dus gebouwinstantie zijn)
		/// </summary>
		public void OntkoppelInstantie(Guid InstantieOnderId, Guid RelatieId, Guid InstantieBovenId) {
			if (mGebouwModel == null) { throw new DhException("Er is nog geen gebouwmodel geopend"); }
			DhInstantie instantie1 = mGebouwModel[InstantieOnderId] as DhInstantie;
			if (instantie1 == null) { throw new DhException("Object " + InstantieOnderId.ToString() + " niet gevonden"); }
			DhInstantie instantie2 = mGebouwModel[InstantieBovenId] as DhInstantie;
			if (instantie2 == null) { throw new DhException("Object " + InstantieBovenId.ToString() + " niet gevonden"); }

			// The upper instance owns the relation, so it goes first and the lower instance is the
			// one removed from it. Swapping the two arguments would look for the relation on the
			// wrong object.
			VerwijderRelatie(instantie2, RelatieId, instantie1);
		}// OntkoppelInstantie
		public void OntkoppelInstantie(Guid InstantieOnderId, string RelatieNaam, Guid InstantieBovenId) {
			if (mGebouwModel == null) { throw new DhException("Er is nog geen gebouwmodel geopend"); }
			DhInstantie instantie1 = mGebouwModel[InstantieOnderId] as DhInstantie;
			if (instantie1 == null) { throw new DhException("Object " + InstantieOnderId.ToString() + " niet gevonden"); }
			DhInstantie instantie2 = mGebouwModel[InstantieBovenId] as DhInstantie;
			if (instantie2 == null) { throw new DhException("Object " + InstantieBovenId.ToString() + " niet gevonden"); }

			// The relation is looked up by name among the upper instance's items. Only a
			// DhItemOpbouw counts as a relation, so a property with the same name does not match.
			DhItemOpbouw relatie = instantie2.Items[RelatieNaam] as DhItemOpbouw;
			// An unknown name, or a name that belongs to a non-relation item, ends the call
			// quietly without an error. The lookups for both instances above still throw when an
			// ID is not found.
			if (relatie == null) { return; }

			VerwijderRelatie(instantie2, relatie.ObjectId, instantie1);
		}// OntkoppelInstantie

		public void OntkoppelInstantieVrij(Guid InstantieOnderId, string RelatieNaam, Guid InstantieBovenId) {
			if (mGebouwModel == null) { throw new DhException("Er is nog geen gebouwmodel geopend"); }
			DhInstantie instantie1 = mGebouwModel[InstantieOnderId] as DhInstantie;
			if (instantie1 == null) { throw new DhException("Object " + InstantieOnderId.ToString() + " niet gevonden"); }
			DhInstantie instantie2 = mGebouwModel[InstantieBovenId] as DhInstantie;
			if (instantie2 == null) { throw new DhException("Object " + InstantieBovenId.ToString() + " niet gevonden"); }

			// This takes the same route as the name-based OntkoppelInstantie above: a name lookup
			// on the upper instance, and a quiet return when no relation matches.
			DhItemOpbouw relatie = instantie2.Items[RelatieNaam] as DhItemOpbouw;
			if (relatie == null) { return; }

			VerwijderRelatie(instantie2, relatie.ObjectId, instantie1);
		}// OntkoppelInstantieVrij

		/// <summary>
		/// Wijzig naam van bouwinstantie in het gebouwmodel
		/// </summary>
		public void WijzigInstantieNaam(Guid InstantieId, string Naam) {
			// When no model is open, the Wijzig methods return quietly (void, or false), while the
			// Geef methods in this class throw instead.
			if (!BestaatGebouwmodel())
				return;
			DhDbObject obj = mGebouwModel[InstantieId];
			// A missing ID fails here too, because "is" is false for null, so an unknown ID throws
			// rather than returning.
			if (!(obj is DhInstantie)) { throw new DhException("Object is geen instantie in het gebouwmodel"); }
			// alleen doen als Naam <> eigen naam
			if (obj.Naam != Naam) {
				// The language rule is cleared only when the name really changes, so that the
				// explicit name set on the next line stands on its own. An unchanged name leaves
				// the status alone and does not mark the object as changed.
				obj.NaamTaalRegel = "";
				obj.Naam = Naam;
				obj.WijzigStatus = eWijzigStatus.DhGewijzigd;
			}
		}// WijzigInstantieNaam

		/// <summary>
		/// aanpassen van de wijzigstatus
		/// </summary>
		public void WijzigInstantieWijzigStatus(Guid InstantieId, eWijzigStatus WijzigStatus) {
			if (!BestaatGebouwmodel())
				return;
			DhDbObject obj = mGebouwModel[InstantieId];
			// Null and non-instance objects both throw here.
			if (!(obj is DhInstantie)) { throw new DhException("Object is geen instantie in het gebouwmodel"); }
			// wijzigstatus bijwerken
			obj.WijzigStatus = WijzigStatus;
		}// WijzigInstantieWijzigStatus

		/// <summary>
		/// Wijzig een eigenschap waarde van bouwinstantie in het gebouwmodel
		/// </summary>
		public bool WijzigInstantieEigenschapWaarde(Guid InstantieId, string Eigenschap, object Waarde) {
			if (!BestaatGebouwmodel())
				return false;
			DhDbObject obj = mGebouwModel[InstantieId];
			if (!(obj is DhInstantie)) { throw new DhException("Object is geen instantie in het gebouwmodel"); }
			// Returns false when the property does not exist, but throws when it exists and the
			// value does not fit its type. Callers must handle both outcomes.
			DhItem prp = obj.Items[Eigenschap];
			if (prp == null)
				return false;
			// The type check runs before assignment, so a rejected value leaves the old value and
			// the old status in place.
			if (!DhWaarde.CheckType(prp.WaardeType, Waarde)) {
				throw new DhException("Waarde is niet compatibel met waardetype bij DhInstantiesModel.WijzigInstantieEigenschapWaarde");
			}
			// waarde toekennen
			prp.Waarde = Waarde;
			// wijzigstatus bijwerken
			prp.WijzigStatus = eWijzigStatus.DhGewijzigd;
			return true;
		}// WijzigInstantieEigenschapWaarde

		/// <summary>
		/// Wijzig de waarde van een eigenschap van een instantie
		/// </summary>
		public bool WijzigInstantieEigenschapWaarde(Guid InstantieId, Guid EigenschapId, object Waarde) {
			if (!BestaatGebouwmodel())
				return false;
			DhDbObject obj = mGebouwModel[InstantieId];
			if (!(obj is DhInstantie)) { throw new DhException("Object is geen instantie in het gebouwmodel"); }
			// This is the same contract as the name-based overload, except the property is looked
			// up by its ID.
			DhItem prp = obj.Items[EigenschapId];
			if (prp == null)
				return false;
			if (!DhWaarde.CheckType(prp.WaardeType, Waarde)) {
				throw new DhException("Waarde is niet compatibel met waardetype bij DhInstantiesModel.WijzigInstantieEigenschapWaarde");
			}
			// waarde toekennen
			prp.Waarde = Waarde;
			// wijzigstatus bijwerken
			prp.WijzigStatus = eWijzigStatus.DhGewijzigd;
			return true;
		}// WijzigInstantieEigenschapWaarde

		public void WijzigInstantieLokatie(Guid ObjectId, DhGeElement Element) {
			// A missing instance throws, and the location property is then built from Element,
			// whether or not one exists yet.
			DhInstantie instantie = mGebouwModel[ObjectId] as DhInstantie;
			if (instantie == null) {
				throw new DhException("Instantie " + ObjectId.ToString() + " niet gevonden");
			}
			MaakLokatieEigenschap(instantie, Element);
		}// WijzigInstantieLokatie

		public void WijzigInstantieRelatieveLokatie(Guid ObjectId, DhGeElement Element) {
			DhInstantie instantie = mGebouwModel[ObjectId] as DhInstantie;
			if (instantie == null) {
				throw new DhException("Instantie " + ObjectId.ToString() + " niet gevonden");
			}
			// This is the relative counterpart of WijzigInstantieLokatie. The element is stored
			// through MaakRelatieveLokatieEigenschap.
			MaakRelatieveLokatieEigenschap(instantie, Element);
		}// WijzigInstantieRelatieveLokatie

		public bool WijzigInstantieEigenschapMeetData(Guid InstantieId, Guid EigenschapId, string MeetData) {
			if (!BestaatGebouwmodel())
				return false;
			DhDbObject obj = mGebouwModel[InstantieId];
			if (!(obj is DhInstantie)) { throw new DhException("Object is geen instantie in het gebouwmodel"); }
			// Only a DhItemEigenschap carries measurement data. Any other item kind with this ID
			// gives false, just like a missing one.
			DhItemEigenschap prp = obj.Items[EigenschapId] as DhItemEigenschap;
			if (prp == null)
				return false;

			// The measurement data is stored as given, even when null or empty, and the value of
			// the property is left as it was.
			prp.MeetFlexData = MeetData;
			// wijzigstatus bijwerken
			prp.WijzigStatus = eWijzigStatus.DhGewijzigd;
			return true;
		}// WijzigInstantieEigenschapMeetData

		public bool WijzigInstantieLokatieMeetData(Guid ObjectId, string MeetData) {
			DhInstantie instantie = mGebouwModel[ObjectId] as DhInstantie;
			if (instantie == null) {
				throw new DhException("Instantie " + ObjectId.ToString() + " niet gevonden");
			}
			// Unlike WijzigInstantieLokatie, this does not create a location property. Without
			// one, nothing changes and the result is false.
			DhItemEigenschap prp = GeefLokatieEigenschap(instantie);
			if (prp != null) {
				prp.MeetFlexData = MeetData;
				// wijzigstatus bijwerken
				prp.WijzigStatus = eWijzigStatus.DhGewijzigd;
			}
			return prp != null;
		}// WijzigInstantieLokatieMeetData

		public void WijzigInstantieConfigureerLokatie(Guid ObjectId, DhGeGeometrie Container) {
			DhInstantie instantie = mGebouwModel[ObjectId] as DhInstantie;
			if (instantie == null) {
				throw new DhException("Instantie " + ObjectId.ToString() + " niet gevonden");
			}
			// The placement container is stored as a property through
			// MaakConfigureerLokatieEigenschap.
			MaakConfigureerLokatieEigenschap(instantie, Container);
		}// WijzigInstantieConfigureerLokatie

		public void WijzigInstantieConfigureerAanwezig(Guid ObjectId, string Voorwaarde) {
			DhInstantie instantie = mGebouwModel[ObjectId] as DhInstantie;
			if (instantie == null) {
				throw new DhException("Instantie " + ObjectId.ToString() + " niet gevonden");
			}
			// The condition text is stored through MaakConfigureerAanwezigEigenschap.
			// GeefInstantieConfigureerAanwezig reads it back as a string.
			MaakConfigureerAanwezigEigenschap(instantie, Voorwaarde);
		}// WijzigInstantieConfigureerAanwezig



		/// <summary>
		/// Test of het object in het gebouwmodel bestaat
		/// </summary>
		/// <param name="InstantieId">het gezochte object</param>
		public bool BestaatInstantie(Guid InstantieId) {
			if (mGebouwModel == null) { throw new DhException("Er is nog geen gebouwmodel geopend"); }
			DhDbObject obj = mGebouwModel[InstantieId];
			// True for any object with this ID, not only instances, so a true result does not mean
			// GeefInstantie will return non-null.
			return obj != null;
		}// BestaatInstantie

		/// <summary>
		/// geef een instantie object
		/// </summary>
		public DhInstantie GeefInstantie(Guid InstantieId) {
			if (mGebouwModel == null) { throw new DhException("Er is nog geen gebouwmodel geopend"); }
			DhDbObject obj = mGebouwModel[InstantieId];
			// Gives null both for an unknown ID and for an object that is not an instance. This
			// method does not throw in either case.
			return obj as DhInstantie;
		}// GeefInstantie

		/// <summary>
		/// haal naam van bouwinstantie uit het gebouwmodel
		/// </summary>
		public string GeefInstantieNaam(Guid InstantieId) {
			if (mGebouwModel == null) { throw new DhException("Er is nog geen gebouwmodel geopend"); }
			DhDbObject obj = mGebouwModel[InstantieId];
			// Unlike the other Geef methods, this also accepts a DhBouwObject. An unknown ID fails
			// both tests and throws.
			if (!(obj is DhInstantie) && !(obj is DhBouwObject)) { throw new DhException("Object is geen instantie in het gebouwmodel"); }
			return obj.Naam;
		}// GeefInstantieNaam

		/// <summary>
		/// haal id van de bron van  van bouwinstantie uit het gebouwmodel
		/// </summary>
		public Guid GeefInstantieBronId(Guid InstantieId) {
			if (mGebouwModel == null) { throw new DhException("Er is nog geen gebouwmodel geopend"); }
			DhDbObject obj = mGebouwModel[InstantieId];
			if (!(obj is DhInstantie)) { throw new DhException("Object is geen instantie in het gebouwmodel"); }
			DhInstantie instantie = obj as DhInstantie;
			// Returns the instance's BronVerwijzing as a Guid.
			return instantie.BronVerwijzing;
		}// GeefInstantieBronId

		/// <summary>
		/// haal klasse van bouwinstantie uit het gebouwmodel
		/// </summary>
		public DhDbKlasseEnum GeefInstantieType(Guid InstantieId) {
			if (mGebouwModel == null) { throw new DhException("Er is nog geen gebouwmodel geopend"); }
			DhDbObject obj = mGebouwModel[InstantieId];
			if (!(obj is DhInstantie)) { throw new DhException("Object is geen instantie in het gebouwmodel"); }
			return obj.Klasse;
		}// GeefInstantieType

		/// <summary>
		/// haal popularieit van bouwinstantie uit het gebouwmodel
		/// </summary>
		public int GeefInstantiePopulariteit(Guid InstantieId) {
			if (mGebouwModel == null) { throw new DhException("Er is nog geen gebouwmodel geopend"); }
			DhDbObject obj = mGebouwModel[InstantieId];
			if (!(obj is DhInstantie)) { throw new DhException("Object is geen instantie in het gebouwmodel"); }
			return obj.Populariteit;
		}// GeefInstantiePopulariteit

		/// <summary>
		/// Haal waarde van eigenschap op of geef terugvalwaarde, van bouwinstantie uit het gebouwmodel
		/// </summary>
		/// <typeparam name="T">string, object, of type complient met type eigenschap</typeparam>
		public T GeefInstantieEigenschapWaarde<T>(Guid InstantieId, string Eigenschap, T TerugvalWaarde=default(T), bool DefaultMag=true, bool ForfaitairMag=true) {
			if (mGebouwModel == null) { throw new DhException("Er is nog geen gebouwmodel geopend"); }
			DhDbObject obj = mGebouwModel[InstantieId];
			if (!(obj is DhInstantie)) { throw new DhException("Object is geen instantie in het gebouwmodel"); }
			// The fallback value and the two flags go straight through to the instance. Which
			// values count as default or flat-rate is decided there.
			return (obj as DhInstantie).GeefEigenschapWaarde<T>(Eigenschap, TerugvalWaarde, DefaultMag, ForfaitairMag);
		}// GeefInstantieEigenschapWaarde

		/// <summary>
		/// Haal waarde van eigenschap op of geef terugvalwaarde, van bouwinstantie uit het gebouwmodel
		/// </summary>
		/// <typeparam name="T">string, object, of type complient met type eigenschap</typeparam>
		public T GeefInstantieEigenschapWaarde<T>(Guid InstantieId, Guid EigenschapId, T TerugvalWaarde=default(T), bool DefaultMag=true, bool ForfaitairMag=true) {
			if (mGebouwModel == null) { throw new DhException("Er is nog geen gebouwmodel geopend"); }
			DhDbObject obj = mGebouwModel[InstantieId];
			if (!(obj is DhInstantie)) { throw new DhException("Object is geen instantie in het gebouwmodel"); }
			// Same as the name-based overload, with the property looked up by ID.
			return (obj as DhInstantie).GeefEigenschapWaarde<T>(EigenschapId, TerugvalWaarde, DefaultMag, ForfaitairMag);
		}// GeefInstantieEigenschapWaarde

		/// <summary>
		/// Haal meetdata von eigenschap van bouwinstantie uit het gebouwmodel
		/// </summary>
		public string GeefInstantieEigenschapMeetData(Guid InstantieId, string Eigenschap) {
			if (mGebouwModel == null) { throw new DhException("Er is nog geen gebouwmodel geopend"); }
			DhDbObject obj = mGebouwModel[InstantieId];
			if (!(obj is DhInstantie)) { throw new DhException("Object is geen instantie in het gebouwmodel"); }
			DhItemEigenschap prp = obj.Items[Eigenschap] as DhItemEigenschap;
			// Null means there is no such property, or the item is not a DhItemEigenschap. It can
			// also be the stored measurement data itself, so null alone does not tell the cases
			// apart.
			if (prp == null)
				return null;
			// meetdata ophalen
			return prp.MeetFlexData;
		}// GeefInstantieEigenschapMeetData

		/// <summary>
		/// Haal meetdata von eigenschap van bouwinstantie uit het gebouwmodel
		/// </summary>
		public string GeefInstantieEigenschapMeetData(Guid InstantieId, Guid EigenschapId) {
			if (mGebouwModel == null) { throw new DhException("Er is nog geen gebouwmodel geopend"); }
			DhDbObject obj = mGebouwModel[InstantieId];
			if (!(obj is DhInstantie)) { throw new DhException("Object is geen instantie in het gebouwmodel"); }
			DhItemEigenschap prp = obj.Items[EigenschapId] as DhItemEigenschap;
			if (prp == null)
				return null;
			// meetdata ophalen
			return prp.MeetFlexData;
		}// GeefInstantieEigenschapMeetData

		/// <summary>
		/// haal eigenschap van bouwinstantie uit het gebouwmodel
		/// </summary>
		public DhItem GeefInstantieEigenschap(Guid InstantieId, string Eigenschap) {
			if (mGebouwModel == null) { throw new DhException("Er is nog geen gebouwmodel geopend"); }
			DhDbObject obj = mGebouwModel[InstantieId];
			if (!(obj is DhInstantie)) { throw new DhException("Object is geen instantie in het gebouwmodel"); }
			// May return any item kind, relations included, or null when the name is unknown. No
			// type check is done on the result.
			return obj.Items[Eigenschap];
		}// GeefInstantieEigenschap

		/// <summary>
		/// haal eigenschap van bouwinstantie uit het gebouwmodel
		/// </summary>
		public DhItem GeefInstantieEigenschap(Guid InstantieId, Guid EigenschapId) {
			if (mGebouwModel == null) { throw new DhException("Er is nog geen gebouwmodel geopend"); }
			DhDbObject obj = mGebouwModel[InstantieId];
			if (!(obj is DhInstantie)) { throw new DhException("Object is geen instantie in het gebouwmodel"); }
			return obj.Items[EigenschapId];
		}// GeefInstantieEigenschap

		/// <summary>
		/// haal naam eigenschappen van bouwinstantie uit het gebouwmodel
		/// </summary>
		public List<string> GeefInstantieEigenschappen(Guid InstantieId) {
			List<string> lijst = new List<string>();
			if (mGebouwModel == null) { throw new DhException("Er is nog geen gebouwmodel geopend"); }
			DhDbObject obj = mGebouwModel[InstantieId];
			if (!(obj is DhInstantie)) { throw new DhException("Object is geen instantie in het gebouwmodel"); }
			// Only property items are listed, in the order of Items; relations and other items are
			// skipped. An instance without properties gives an empty list.
			foreach (DhItem prp in obj.Items) {
				if (prp is DhItemEigenschap)
					lijst.Add(prp.Naam);
			}
			return lijst;
		}// GeefInstantieEigenschappen

		/// <summary>
		/// haal dhitems eigenschappen van bouwinstantie uit het gebouwmodel
		/// </summary>
		public List<DhItemEigenschap> GeefInstantieEigenschappenDhItems(Guid InstantieId) {
			List<DhItemEigenschap> lijst = new List<DhItemEigenschap>();
			if (mGebouwModel == null) { throw new DhException("Er is nog geen gebouwmodel geopend"); }
			DhDbObject obj = mGebouwModel[InstantieId];
			if (!(obj is DhInstantie)) { throw new DhException("Object is geen instantie in het gebouwmodel"); }
			foreach (DhItem prp in obj.Items) {
				if (prp is DhItemEigenschap)
					lijst.Add(prp as DhItemEigenschap);
			}
			return lijst;
		}// GeefInstantieEigenschappenDhItems

		/// <summary>
		/// haal naam relaties van bouwinstantie uit het gebouwmodel
		/// </summary>
		public List<string> GeefInstantieRelatieNamen(Guid InstantieId) {
			List<string> lijst = new List<string>();
			if (mGebouwModel == null) { throw new DhException("Er is nog geen gebouwmodel geopend"); }
			DhDbObject obj = mGebouwModel[InstantieId];
			if (!(obj is DhInstantie)) { throw new DhException("Object is geen instantie in het gebouwmodel"); }
			// Relations are the DhItemOpbouw items; their names are listed in Items order.
			foreach (DhItem prp in obj.Items) {
				if (prp is DhItemOpbouw)
					lijst.Add(prp.Naam);
			}
			return lijst;
		}// GeefInstantieRelatieNamen

		/// <summary>
		/// haal id's van de relaties van bouwinstantie uit het gebouwmodel
		/// </summary>
		public DhBasisGuidLijst GeefInstantieRelatieIds(Guid InstantieId) {
			DhBasisGuidLijst lijst = new DhBasisGuidLijst();
			if (mGebouwModel == null) { throw new DhException("Er is nog geen gebouwmodel geopend"); }
			DhDbObject obj = mGebouwModel[InstantieId];
			if (!(obj is DhInstantie)) { throw new DhException("Object is geen instantie in het gebouwmodel"); }
			foreach (DhItem prp in obj.Items) {
				if (prp is DhItemOpbouw)
					lijst.Add(prp.ObjectId);
			}
			return lijst;
		}// GeefInstantieRelatieIds

		/// <summary>
		/// haal instantieboom op van bouwinstantie uit het gebouwmodel
		/// </summary>
		public DhBasisGuidLijst GeefInstantieBoom(Guid InstantieId) {
			if (mGebouwModel == null) { throw new DhException("Er is nog geen gebouwmodel geopend"); }
			DhDbObject obj = mGebouwModel[InstantieId];
			if (!(obj is DhInstantie)) { throw new DhException("Object is geen instantie in het gebouwmodel"); }
			DhInstantie instantie = obj as DhInstantie;
			DhBasisGuidLijst lijst = new DhBasisGuidLijst();
			// The ordered list overload of VerzamelInstantieIDs is used, with null as the last
			// argument.
			instantie.VerzamelInstantieIDs(lijst, mGebouwModel, null);
			return lijst;
		}// GeefInstantieBoom

		/// <summary>
		/// haal instantieboom op van bouwinstantie uit het gebouwmodel
		/// </summary>
		/// in de geretourneerde Hashset zit geen structuur,
		/// het aanroepend proces moet bij het weergeven zelf orde aanbrengen in de instantieboom.
		public HashSet<Guid> GeefInstantieBoomOngesorteerd(Guid InstantieId) {
			DhBasisGuidLijst lijst = new DhBasisGuidLijst();
			if (mGebouwModel == null) { throw new DhException("Er is nog geen gebouwmodel geopend"); }
			DhDbObject obj = mGebouwModel[InstantieId];
			if (!(obj is DhInstantie)) { throw new DhException("Object is geen instantie in het gebouwmodel"); }
			DhInstantie instantie = obj as DhInstantie;
			// The HashSet drops duplicate IDs and keeps no order, so a tree where an instance is
			// reached twice yields that ID once.
			HashSet<Guid> hashSetResultaatSet = new HashSet<Guid>();
			instantie.VerzamelInstantieIDs(hashSetResultaatSet, mGebouwModel, null);
			return hashSetResultaatSet;
		}// GeefInstantieBoomOngesorteerd

		/// <summary>
		/// haal deelobject ids van bouwinstantie uit het gebouwmodel
		/// </summary>
		public DhBasisGuidLijst GeefInstantieDeelObjectIds(Guid InstantieId) {
			if (mGebouwModel == null) { throw new DhException("Er is nog geen gebouwmodel geopend"); }
			DhInstantie instantie = mGebouwModel[InstantieId] as DhInstantie;
			if (instantie == null) { throw new DhException("Object is geen instantie in het gebouwmodel"); }
			// The sub-objects are wrapped by ID into a new list, so changing the returned list
			// does not touch the instance.
			DhDbObjectenLijst objecten = instantie.GeefDeelObjecten();
			return new DhBasisGuidLijst(objecten);
		}// GeefInstantieDeelObjectIds

		/// <summary>
		/// haal deelobject namen van bouwinstantie uit het gebouwmodel
		/// </summary>
		public string[] GeefInstantieDeelObjectNamen(Guid InstantieId) {
			if (mGebouwModel == null) { throw new DhException("Er is nog geen gebouwmodel geopend"); }
			DhInstantie instantie = mGebouwModel[InstantieId] as DhInstantie;
			if (instantie == null) { throw new DhException("Object is geen instantie in het gebouwmodel"); }
			DhDbObjectenLijst objecten = instantie.GeefDeelObjecten();
			// The array has one slot per sub-object, in the same order as
			// GeefInstantieDeelObjectIds, so names and IDs line up by position.
			string[] namen = new string[objecten.Count];
			for (int i = 0; i < objecten.Count; i++) {
				namen[i] = objecten[i].Naam;
			}
			return namen;
		}// GeefInstantieDeelObjectNamen

		/// <summary>
		/// haal deelobjecten van bouwinstantie uit het gebouwmodel
		/// </summary>
		public DhDbObjectenLijst GeefInstantieDeelObjecten(Guid InstantieId) {
			if (mGebouwModel == null) { throw new DhException("Er is nog geen gebouwmodel geopend"); }
			DhInstantie instantie = mGebouwModel[InstantieId] as DhInstantie;
			if (instantie == null) { throw new DhException("Object is geen instantie in het gebouwmodel"); }
			DhDbObjectenLijst objecten = instantie.GeefDeelObjecten();
			return objecten;
		}// GeefInstantieDeelObjecten

		/// <summary>
		/// haal deelobject id's van bouwinstantie uit het gebouwmodel op
		/// </summary>
		public Guid  GeefInstantieDeelObjectId(Guid InstantieId, DhDbKlasseEnum Klasse) {
			if (mGebouwModel == null) { throw new DhException("Er is nog geen gebouwmodel geopend"); }
			DhInstantie instantie = mGebouwModel[InstantieId] as DhInstantie;
			if (instantie == null) { throw new DhException("Object is geen instantie in het gebouwmodel"); }
			DhDbObjectenLijst deelobjecten = instantie.GeefDeelObjecten(Klasse);
			// Exactly one sub-object of this class is required. Zero and two or more both throw
			// with the same message, so ambiguity is never resolved by picking the first.
			if (deelobjecten.Count != 1) { throw new DhException("Instantie heeft het gewenste deelobjecttype niet"); }
			return deelobjecten[0].ObjectId;
		}// GeefInstantieDeelObjectId

		/// <summary>
		/// haal deelobject van bouwinstantie uit het gebouwmodel
		/// </summary>
		public DhDeelObject GeefInstantieDeelObject(Guid InstantieId, DhDbKlasseEnum Klasse) {
			if (mGebouwModel == null) { throw new DhException("Er is nog geen gebouwmodel geopend"); }
			DhInstantie instantie = mGebouwModel[InstantieId] as DhInstantie;
			if (instantie == null) { throw new DhException("Object is geen instantie in het gebouwmodel"); }
			DhDbObjectenLijst deelobjecten = instantie.GeefDeelObjecten(Klasse);
			if (deelobjecten.Count != 1) { throw new DhException("Instantie heeft het gewenste deelobjecttype niet"); }
			// The "as" cast can still yield null when the single match is not a DhDeelObject.
			return deelobjecten[0] as DhDeelObject;
		}// GeefInstantieDeelObject

		/// <summary>
		/// haal deelobject naam van bouwinstantie uit het gebouwmodel
		/// </summary>
		public string GeefInstantieDeelObjectNaam(Guid InstantieId, DhDbKlasseEnum Klasse) {
			if (mGebouwModel == null) { throw new DhException("Er is nog geen gebouwmodel geopend"); }
			DhInstantie instantie = mGebouwModel[InstantieId] as DhInstantie;
			if (instantie == null) { throw new DhException("Object is geen instantie in het gebouwmodel"); }
			DhDbObjectenLijst deelobjecten = instantie.GeefDeelObjecten(Klasse);
			// Same single-match rule as GeefInstantieDeelObjectId.
			if (deelobjecten.Count != 1) { throw new DhException("Instantie heeft het gewenste deelobjecttype niet"); }
			return deelobjecten[0].Naam;
		}// GeefInstantieDeelObjectNaam



		/// <summary>
		/// haal deelobject id's van een willekeurige instantie
		/// </summary>
		public DhBasisGuidLijst LeesWuidStringDeelObjecten(string Wuid) {
			if (mGebouwModel == null) { throw new DhException("Er is nog geen gebouwmodel geopend"); }
			// Parsing the wuid string is left to DhInstantie, against the open model.
			return DhInstantie.ReadWuidStringDeelObjecten(Wuid, mGebouwModel);
		}// LeesWuidStringDeelObjecten

		/// <summary>
		/// haal hoofdobject van een willekeurige instantie op
		/// </summary>
		public Guid LeesWuidStringHoofdObjecten(string wuid, DhBasisGuidLijst deelobjecten) {
			if (mGebouwModel == null) { throw new DhException("Er is nog geen gebouwmodel geopend"); }
			// The deelobjecten list is passed through to ReadWuidHoofdObjecten together with the
			// model.
			return DhInstantie.ReadWuidHoofdObjecten(wuid, mGebouwModel, deelobjecten);
		}// LeesWuidStringHoofdObjecten

		/// <summary>
		/// haal lokatie op van bouwinstantie uit het gebouwmodel
		/// </summary>
		public DhGeElement GeefInstantieLokatie(Guid ObjectId) {
			if (mGebouwModel == null) { throw new DhException("Er is nog geen gebouwmodel geopend"); }
			DhInstantie instantie = mGebouwModel[ObjectId] as DhInstantie;
			if (instantie == null) { throw new DhException("Object is geen instantie in het gebouwmodel"); }
			DhItemEigenschap item = GeefLokatieEigenschap(instantie);
			// Null means there is no location property. The "as" below also gives null when the
			// stored value is not a DhGeElement.
			if (item == null)
				return null;
			else
				return item.Waarde as DhGeElement;
		}// GeefInstantieLokatie

		/// <summary>
		/// geef het meet-data van de lokatie-eigenschap
		/// </summary>
		public string GeefInstantieLokatieMeetData(Guid ObjectId) {
			if (mGebouwModel == null) { throw new DhException("Er is nog geen gebouwmodel geopend"); }
			DhInstantie instantie = mGebouwModel[ObjectId] as DhInstantie;
			if (instantie == null) { throw new DhException("Object is geen instantie in het gebouwmodel"); }
			// Null means there is no location property; the property may also hold null
			// measurement data itself.
			DhItemEigenschap item = GeefLokatieEigenschap(instantie);
			if (item == null)
				return null;
			else
				return item.MeetFlexData;
		}// GeefInstantieLokatieMeetData

		/// <summary>
		/// haal relatieve lokatie op van bouwinstantie uit het gebouwmodel
		/// </summary>
		public DhGeElement GeefInstantieRelatieveLokatie(Guid ObjectId) {
			if (mGebouwModel == null) { throw new DhException("Er is nog geen gebouwmodel geopend"); }
			DhInstantie instantie = mGebouwModel[ObjectId] as DhInstantie;
			if (instantie == null) { throw new DhException("Object is geen instantie in het gebouwmodel"); }
			// Reads what WijzigInstantieRelatieveLokatie stores. The "as" gives null when the
			// stored value has another type.
			DhItemEigenschap item = GeefRelatieveLokatieEigenschap(instantie);
			if (item == null)
				return null;
			else
				return item.Waarde as DhGeElement;
		}// GeefInstantieRelatieveLokatie

		/// <summary>
		/// haal configureer lokatie op van bouwinstantie uit het gebouwmodel
		/// </summary>
		public DhGeGeometrie GeefInstantieConfigureerLokatie(Guid ObjectId) {
			if (mGebouwModel == null) { throw new DhException("Er is nog geen gebouwmodel geopend"); }
			DhInstantie instantie = mGebouwModel[ObjectId] as DhInstantie;
			if (instantie == null) { throw new DhException("Object is geen instantie in het gebouwmodel"); }
			// Null when no property exists or when its value is not a DhGeGeometrie.
			DhItemEigenschap item = GeefConfigureerLokatieEigenschap(instantie);
			if (item == null)
				return null;
			else
				return item.Waarde as DhGeGeometrie;
		}// GeefInstantieConfigureerLokatie

		/// <summary>
		/// haal configureeraanwezig op van bouwinstantie uit het gebouwmodel
		/// </summary>
		public string GeefInstantieConfigureerAanwezig(Guid ObjectId) {
			if (mGebouwModel == null) { throw new DhException("Er is nog geen gebouwmodel geopend"); }
			DhInstantie instantie = mGebouwModel[ObjectId] as DhInstantie;
			if (instantie == null) { throw new DhException("Object is geen instantie in het gebouwmodel"); }
			// Null when there is no condition property or when its value is not a string.
			DhItemEigenschap item = GeefConfigureerAanwezigEigenschap(instantie);
			if (item == null)
				return null;
			else
				return item.Waarde as string;
		}// GeefInstantieConfigureerAanwezig

		/// <summary>
		/// bepaal het wuid van een instantie
		/// </summary>
		public byte[] BepaalInstantieWuid(Guid InstantieId) {
			if (mGebouwModel == null) { throw new DhException("Er is nog geen gebouwmodel geopend"); }
			DhInstantie instantie = mGebouwModel[InstantieId] as DhInstantie;
			// A missing or non-instance ID gives an empty array instead of throwing, so callers
			// must test for length 0.
			if (instantie == null)
				return new byte[0];
			else
				return instantie.WriteWuid();
		}// BepaalInstantieWuid

		/// <summary>
		/// geef de id's van alle instanties in het gebouwmodel
		/// </summary>
		public DhBasisGuidLijst GeefAlleInstanties() {
			if (mGebouwModel == null) { throw new DhException("Er is nog geen gebouwmodel geopend"); }
			DhBasisGuidLijst lijst = new DhBasisGuidLijst();
			// Only instances are collected, in the model's object order. Bouwobjecten and other
			// objects in the model are left out, and an empty model gives an empty list.
			foreach (DhDbObject obj in mGebouwModel.Objecten) {
				if (obj is DhInstantie)
					lijst.Add(obj.ObjectId);
			}
			return lijst;
		}// GeefAlleInstanties

	}// DhInstantiesModel

}// DhGebouwModel
