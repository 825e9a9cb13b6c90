/*
 * Answers relation questions between instances in the open building model, walks those relations
 * up and down, and creates new instances for a building and its grid or for a room group. Most
 * methods first require an open model (mGebouwModel) and resolve each Guid to a DhInstantie,
 * throwing DhException when it is missing or not an instance. They then hand the work to
 * GeefRelaties (downward) or GeefRelatiesTerug (reverse), passing either the standard relation
 * mStandaardRelatie, an explicit relation id, or a relation found by name in an instance's Items.
 * The recursive list and dictionary builders gather a whole subtree into a collection the caller
 * owns, while the parameterless dictionary overload indexes every instance by its lowercased
 * "naam" property.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using IDhBasis;
using IDhGeometrie;
using LorsaLin;
using Common.Logging;
using DhObject;
using DhDbData;
using DorviNo;
using DhStramien;
using DhGeometrie;
using DhAfbeeldstijl;
namespace DhGebouwModel
{
	public partial class DhInstantiesModel
	{
		/// <summary>
		/// Returns the ids of instances that have at least one of DeelObjectIds among their own
		/// part objects. If DeelObjectIds is empty, the inner loop never runs, found stays false
		/// and the result is empty. The model's objects are first gathered into a plain list, and
		/// only DhInstantie entries are examined.
		/// </summary>
		public DhBasisGuidLijst GeefAlleInstanties(DhBasisGuidLijst DeelObjectIds)
		{
			if (mGebouwModel == null)
			{
				throw new DhException("Er is nog geen gebouwmodel geopend");
			}
			List<DhDbObject> objectLijst = new List<DhDbObject>();
			foreach (DhDbObject dhDbObject in mGebouwModel.Objecten)
			{
				objectLijst.Add(dhDbObject);
			}
			DhBasisGuidLijst instances = new DhBasisGuidLijst();
			foreach (var dhDbObject2 in objectLijst)
			{
				if (dhDbObject2 is DhInstantie)
				{
					DhInstantie instance = (DhInstantie)dhDbObject2;
					DhDbObjectenLijst bouwObjectLijst = instance.GeefDeelObjecten();
					DhBasisGuidLijst bouwObjectIds = new DhBasisGuidLijst();
					foreach (DhDbObject dhDbObject3 in bouwObjectLijst)
					{
						bouwObjectIds.Add(dhDbObject3.ObjectId);
					}
					bool found = false;
					// Stops at the first match. Example: DeelObjectIds [A, B] and instance parts
					// [B, C] give false at i=0 and true at i=1, so the instance is included.
					for (int i = 0; i < DeelObjectIds.Count; i++)
					{
						found = bouwObjectIds.Contains(DeelObjectIds[i]);
						if (found)
						{
							break;
						}
					}
					if (found)
					{
						instances.Add(dhDbObject2.ObjectId);
					}
				}
			}
			return instances;
		}

		/// <summary>
		/// Unlike the other members, this one returns 0 instead of throwing when there is no
		/// building model. The count covers all objects in the model, not only instances.
		/// </summary>
		public int GeefAantalObjecten()
		{
			if (!this.BestaatGebouwmodel())
			{
				return 0;
			}
			return mGebouwModel.Objecten.Count;
		}

		public bool HebbenInstantiesRelatie(Guid InstantieId1, Guid InstantieId2)
		{
			if (mGebouwModel == null)
			{
				throw new DhException("Er is nog geen gebouwmodel geopend");
			}
			DhInstantie Instantie1 = mGebouwModel[InstantieId1] as DhInstantie;
			if (Instantie1 == null)
			{
				throw new DhException("Object is geen instantie in het gebouwmodel");
			}
			DhInstantie Instantie2 = mGebouwModel[InstantieId2] as DhInstantie;
			if (Instantie2 == null)
			{
				throw new DhException("Object is geen instantie in het gebouwmodel");
			}
			// The class pair decides the direction. 0 means the classes cannot be related, so the
			// answer is false without looking at any links. 1 makes Instantie1 the base side, and
			// any other value swaps the roles.
			int type = GeefObjectTypeRelatie(Instantie1.Klasse, Instantie2.Klasse);
			if (type == 0)
			{
				return false;
			}
			Guid RelatieId = Guid.Empty;
			DhInstantie basisInstantie = null;
			Guid subInstantieId = Guid.Empty;
			if (type == 1)
			{
				// The relation id comes from the class pair in base-then-sub order, so the else
				// branch passes the classes in reversed order.
				RelatieId = GeefObjectTypeRelatieId(Instantie1.Klasse, Instantie2.Klasse);
				basisInstantie = Instantie1;
				subInstantieId = InstantieId2;
			}
			else
			{
				RelatieId = GeefObjectTypeRelatieId(Instantie2.Klasse, Instantie1.Klasse);
				basisInstantie = Instantie2;
				subInstantieId = InstantieId1;
			}
			DhBasisGuidLijst relaties = GeefRelaties(basisInstantie, RelatieId);
			// True only when the sub instance appears in the base instance's relation list for
			// that class-pair relation.
			return relaties.IndexOf(subInstantieId) >= 0;
		}

		/// <summary>
		/// Uses the given relation id as is. It checks Instantie1's list for Instantie2 first, then
		/// the reverse, so a link stored in either direction counts.
		/// </summary>
		public bool HebbenInstantiesRelatie(Guid InstantieId1, Guid RelatieId, Guid InstantieId2)
		{
			if (mGebouwModel == null)
			{
				throw new DhException("Er is nog geen gebouwmodel geopend");
			}
			DhInstantie Instantie1 = mGebouwModel[InstantieId1] as DhInstantie;
			if (Instantie1 == null)
			{
				throw new DhException("Object is geen instantie in het gebouwmodel");
			}
			DhInstantie Instantie2 = mGebouwModel[InstantieId2] as DhInstantie;
			if (Instantie2 == null)
			{
				throw new DhException("Object is geen instantie in het gebouwmodel");
			}
			DhBasisGuidLijst relaties = GeefRelaties(Instantie1, RelatieId);
			if (relaties.Contains(InstantieId2))
			{
				return true;
			}
			relaties = GeefRelaties(Instantie2, RelatieId);
			if (relaties.Contains(InstantieId1))
			{
				return true;
			}
			return false;
		}

		public bool HebbenInstantiesRelatie(Guid InstantieId1, string RelatieNaam, Guid InstantieId2)
		{
			if (mGebouwModel == null)
			{
				throw new DhException("Er is nog geen gebouwmodel geopend");
			}
			DhInstantie Instantie1 = mGebouwModel[InstantieId1] as DhInstantie;
			if (Instantie1 == null)
			{
				throw new DhException("Object is geen instantie in het gebouwmodel");
			}
			DhInstantie Instantie2 = mGebouwModel[InstantieId2] as DhInstantie;
			if (Instantie2 == null)
			{
				throw new DhException("Object is geen instantie in het gebouwmodel");
			}
			// The relation name is resolved separately in each instance's own Items, so the two
			// sides can map the same name to different relation ids. An instance without that item
			// skips its side. If neither side has it, the result is false.
			DhItemOpbouw relatieOpbouw = Instantie1.Items[RelatieNaam] as DhItemOpbouw;
			if (relatieOpbouw != null)
			{
				DhBasisGuidLijst relaties = GeefRelaties(Instantie1, relatieOpbouw.ObjectId);
				if (relaties.Contains(InstantieId2))
				{
					return true;
				}
			}
			relatieOpbouw = Instantie2.Items[RelatieNaam] as DhItemOpbouw;
			if (relatieOpbouw != null)
			{
				DhBasisGuidLijst relaties = GeefRelaties(Instantie2, relatieOpbouw.ObjectId);
				if (relaties.Contains(InstantieId1))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Ignores classes and relation ids. It asks HeeftInstantieRelatie in both directions and
		/// stops after the first one that succeeds.
		/// </summary>
		public bool HebbenInstantiesErgensRelatie(Guid InstantieId1, Guid InstantieId2)
		{
			if (mGebouwModel == null)
			{
				throw new DhException("Er is nog geen gebouwmodel geopend");
			}
			DhInstantie Instantie1 = mGebouwModel[InstantieId1] as DhInstantie;
			if (Instantie1 == null)
			{
				throw new DhException("Object is geen instantie in het gebouwmodel");
			}
			DhInstantie Instantie2 = mGebouwModel[InstantieId2] as DhInstantie;
			if (Instantie2 == null)
			{
				throw new DhException("Object is geen instantie in het gebouwmodel");
			}
			bool realatieBestaat = HeeftInstantieRelatie(Instantie1, Instantie2);
			if (!realatieBestaat)
			{
				realatieBestaat = HeeftInstantieRelatie(Instantie2, Instantie1);
			}
			return realatieBestaat;
		}

		/// <summary>
		/// Uses the same class-pair resolution as HebbenInstantiesRelatie(id1, id2) but inverts the
		/// last test. The result is true only when the classes allow a relation (type not 0) and
		/// the sub instance is not yet linked to the base instance.
		/// </summary>
		public bool MagInstantieRelatie(Guid InstantieId1, Guid InstantieId2)
		{
			if (mGebouwModel == null)
			{
				throw new DhException("Er is nog geen gebouwmodel geopend");
			}
			DhInstantie Instantie1 = mGebouwModel[InstantieId1] as DhInstantie;
			if (Instantie1 == null)
			{
				throw new DhException("Object is geen instantie in het gebouwmodel");
			}
			DhInstantie Instantie2 = mGebouwModel[InstantieId2] as DhInstantie;
			if (Instantie2 == null)
			{
				throw new DhException("Object is geen instantie in het gebouwmodel");
			}
			int type = GeefObjectTypeRelatie(Instantie1.Klasse, Instantie2.Klasse);
			if (type == 0)
			{
				return false;
			}
			Guid RelatieId = Guid.Empty;
			DhInstantie basisInstantie = null;
			Guid subInstantieId = Guid.Empty;
			if (type == 1)
			{
				RelatieId = GeefObjectTypeRelatieId(Instantie1.Klasse, Instantie2.Klasse);
				basisInstantie = Instantie1;
				subInstantieId = InstantieId2;
			}
			else
			{
				RelatieId = GeefObjectTypeRelatieId(Instantie2.Klasse, Instantie1.Klasse);
				basisInstantie = Instantie2;
				subInstantieId = InstantieId1;
			}
			DhBasisGuidLijst relaties = GeefRelaties(basisInstantie, RelatieId);
			return relaties.IndexOf(subInstantieId) < 0;
		}

		/// <summary>
		/// Returns the downward relations of the instance under the standard relation, filtered on
		/// Klasse.
		/// </summary>
		public DhBasisGuidLijst GeefInstantieSubInstanties(Guid InstantieId, DhDbKlasseEnum Klasse)
		{
			if (mGebouwModel == null)
			{
				throw new DhException("Er is nog geen gebouwmodel geopend");
			}
			DhInstantie Instantie = mGebouwModel[InstantieId] as DhInstantie;
			if (Instantie == null)
			{
				throw new DhException("Object " + InstantieId.ToString() + " niet gevonden");
			}
			return GeefRelaties(Instantie, Klasse, mStandaardRelatie);
		}

		/// <summary>
		/// Reverse lookup under the standard relation, with both boolean flags passed as true to
		/// GeefRelatiesTerug.
		/// </summary>
		public DhBasisGuidLijst GeefSubInstantieInstanties(Guid SubInstantieId, DhDbKlasseEnum Klasse)
		{
			if (mGebouwModel == null)
			{
				throw new DhException("Er is nog geen gebouwmodel geopend");
			}
			DhInstantie SubInstantie = mGebouwModel[SubInstantieId] as DhInstantie;
			if (SubInstantie == null)
			{
				throw new DhException("Object " + SubInstantieId.ToString() + " niet gevonden");
			}
			List<DhDbKlasseEnum> klassen = new List<DhDbKlasseEnum>();
			// DhDbKlasseEnum.Onbepaald leaves the class list empty, so the lookup below is not limited
			// by class.
			if (Klasse != DhDbKlasseEnum.Onbepaald)
			{
				klassen.Add(Klasse);
			}
			return GeefRelatiesTerug(SubInstantie, klassen, mStandaardRelatie, true, true);
		}

		/// <summary>
		/// Same as the standard-relation overload, but the caller chooses the relation id.
		/// </summary>
		public DhBasisGuidLijst GeefInstantieSubInstanties(Guid InstantieId, DhDbKlasseEnum Klasse, Guid RelatieId)
		{
			if (mGebouwModel == null)
			{
				throw new DhException("Er is nog geen gebouwmodel geopend");
			}
			DhInstantie Instantie = mGebouwModel[InstantieId] as DhInstantie;
			if (Instantie == null)
			{
				throw new DhException("Object " + InstantieId.ToString() + " niet gevonden");
			}
			return GeefRelaties(Instantie, Klasse, RelatieId);
		}

		public DhBasisGuidLijst GeefInstantieSubInstanties(Guid InstantieId, DhDbKlasseEnum Klasse, string RelatieNaam)
		{
			if (mGebouwModel == null)
			{
				throw new DhException("Er is nog geen gebouwmodel geopend");
			}
			DhInstantie Instantie = mGebouwModel[InstantieId] as DhInstantie;
			if (Instantie == null)
			{
				throw new DhException("Object " + InstantieId.ToString() + " niet gevonden");
			}
			// The name must exist as a DhItemOpbouw in this instance's Items. Otherwise a
			// DhException naming the missing relation is thrown, where the two-instance check
			// above would simply return false.
			DhItemOpbouw relatieOpbouw = Instantie.Items[RelatieNaam] as DhItemOpbouw;
			if (relatieOpbouw == null)
			{
				throw new DhException("Object " + InstantieId.ToString() + " kent geen relatie " + RelatieNaam);
			}
			return GeefRelaties(Instantie, Klasse, relatieOpbouw.ObjectId);
		}


		/// <summary>
		/// Reverse lookup with an explicit relation id. GeefOuders and VervangInstantie call this
		/// with Klasse Onbepaald and Guid.Empty.
		/// </summary>
		public DhBasisGuidLijst GeefSubInstantieInstanties(Guid SubInstantieId, DhDbKlasseEnum Klasse, Guid RelatieId)
		{
			if (mGebouwModel == null)
			{
				throw new DhException("Er is nog geen gebouwmodel geopend");
			}
			DhInstantie SubInstantie = mGebouwModel[SubInstantieId] as DhInstantie;
			if (SubInstantie == null)
			{
				throw new DhException("Object " + SubInstantieId.ToString() + " niet gevonden");
			}
			List<DhDbKlasseEnum> klassen = new List<DhDbKlasseEnum>();
			if (Klasse != DhDbKlasseEnum.Onbepaald)
			{
				klassen.Add(Klasse);
			}
			return GeefRelatiesTerug(SubInstantie, klassen, RelatieId, true, true);
		}

		public DhBasisGuidLijst GeefSubInstantieInstanties(Guid SubInstantieId, DhDbKlasseEnum Klasse, string RelatieNaam)
		{
			if (mGebouwModel == null)
			{
				throw new DhException("Er is nog geen gebouwmodel geopend");
			}
			DhInstantie SubInstantie = mGebouwModel[SubInstantieId] as DhInstantie;
			if (SubInstantie == null)
			{
				throw new DhException("Object " + SubInstantieId.ToString() + " niet gevonden");
			}
			// Passes the class and relation name straight on to the GeefRelatiesTerug overload
			// that takes a name, without building a class list.
			return GeefRelatiesTerug(SubInstantie, Klasse, RelatieNaam);
		}

		/// <summary>
		/// Lets the caller filter on several classes and choose whether building-model and
		/// warehouse relations take part. The relation id is always Guid.Empty here.
		/// </summary>
		public DhBasisGuidLijst GeefSubInstantieInstanties(Guid SubInstantieId, List<DhDbKlasseEnum> Klassen, bool GebouwModelRelaties, bool MagazijnRelaties)
		{
			if (mGebouwModel == null)
			{
				throw new DhException("Er is nog geen gebouwmodel geopend");
			}
			DhInstantie SubInstantie = mGebouwModel[SubInstantieId] as DhInstantie;
			if (SubInstantie == null)
			{
				throw new DhException("Object " + SubInstantieId.ToString() + " niet gevonden");
			}
			return GeefRelatiesTerug(SubInstantie, Klassen, Guid.Empty, GebouwModelRelaties, MagazijnRelaties);
		}

		/// <summary>
		/// Turns the ids from the reverse lookup (no class filter, Guid.Empty relation) into
		/// instances through GeefInstantie, keeping their order.
		/// </summary>
		public List<DhInstantie> GeefOuders(DhInstantie instance)
		{
			if (mGebouwModel == null)
			{
				throw new DhException("Er is nog geen gebouwmodel geopend");
			}
			List<DhInstantie> parents = new List<DhInstantie>();
			DhBasisGuidLijst parentIds = this.GeefSubInstantieInstanties(instance.ObjectId, DhDbKlasseEnum.Onbepaald, Guid.Empty);
			for (int i = 0; i < parentIds.Count; i++)
			{
				parents.Add(this.GeefInstantie(parentIds[i]));
			}
			return parents;
		}

		public DhInstantie GeefVoorouder(DhInstantie instance, DhDbKlasseEnum type)
		{
			if (mGebouwModel == null)
			{
				throw new DhException("Er is nog geen gebouwmodel geopend");
			}
			List<DhInstantie> parents = this.GeefOuders(instance);
			// A parent counts at this level only if it has the requested class and
			// RekenConstructie is not among its part object ids.
			var currentLevel = parents.Where(parent => parent.Klasse == type && !parent.GeefDeelObjectIds().Contains(RekenConstructie));

			if (currentLevel.Any())
			{
				return currentLevel.First();
			}
			else
			{
				// Otherwise searches depth-first through the parents in order. OfType drops null
				// results, so the first parent branch that finds a match wins. An instance without
				// parents gives an empty sequence and null.
				return parents.Select(parent => this.GeefVoorouder(parent, type)).OfType<DhInstantie>().FirstOrDefault();
			}
		}

		public bool HeeftSubInstantieInstanties(Guid SubInstantieId)
		{
			if (mGebouwModel == null)
			{
				throw new DhException("Er is nog geen gebouwmodel geopend");
			}
			DhInstantie SubInstantie = mGebouwModel[SubInstantieId] as DhInstantie;
			if (SubInstantie == null)
			{
				throw new DhException("Object " + SubInstantieId.ToString() + " niet gevonden");
			}
			// Answers from the model's back-reference check directly, not from GeefRelatiesTerug.
			return mGebouwModel.HeeftTerugVerwijzingen(SubInstantie);
		}

		public void VervangInstantie(Guid OudeInstantieId, Guid NieuweInstantieId)
		{
			if (mGebouwModel == null)
			{
				throw new DhException("Er is nog geen gebouwmodel geopend");
			}
			DhInstantie OudeInstantie = mGebouwModel[OudeInstantieId] as DhInstantie;
			if (OudeInstantie == null)
			{
				throw new DhException("Object " + OudeInstantieId.ToString() + " niet gevonden");
			}
			DhInstantie NieuweInstantie = mGebouwModel[NieuweInstantieId] as DhInstantie;
			if (NieuweInstantie == null)
			{
				throw new DhException("Object " + NieuweInstantieId.ToString() + " niet gevonden");
			}
			// Takes the ids that the reverse lookup returns for the old instance. For each one it
			// unlinks the old instance and then links the new instance, in that order.
			DhBasisGuidLijst subIds = this.GeefSubInstantieInstanties(OudeInstantieId, DhDbKlasseEnum.Onbepaald, Guid.Empty);
			for (int i = 0; i < subIds.Count; i++)
			{
				this.OntkoppelInstantie(OudeInstantieId, subIds[i]);
				this.KoppelInstantie(NieuweInstantieId, subIds[i]);
			}
		}

		/// <summary>
		/// Builds a depth-first, pre-order list: the instance itself comes before its subtree.
		/// InstantieLijst must be non-null and is extended in place.
		/// </summary>
		public void MaakInstantieLijst(Guid InstantieId, ref List<DhInstantie> InstantieLijst, bool AlleenStandaardRelaties = true, bool AlleenMetNaam = true)
		{
			if (InstantieLijst == null)
			{
				throw new DhException("Geen geldige lijst");
			}
			if (mGebouwModel == null)
			{
				throw new DhException("Er is nog geen gebouwmodel geopend");
			}
			DhInstantie Instantie = mGebouwModel[InstantieId] as DhInstantie;
			if (Instantie == null)
			{
				throw new DhException("Object " + InstantieId.ToString() + " niet gevonden");
			}
			string instanceNaam = "";

			// A "naam" property value is lowercased. The fallback from GeefInstantieNaam is used
			// as is.
			var info = this.GeefInstantieEigenschapWaarde<string>(InstantieId, "naam", null, false, false);
			if(info != null)
			{
				instanceNaam = info.ToString().ToLower();
			} else
			{
				instanceNaam = GeefInstantieNaam(InstantieId);
			}
			// With AlleenMetNaam true, instances whose name is empty or whitespace are left out of
			// the list. Their sub instances are still visited below.
			if ((!AlleenMetNaam) || (!string.IsNullOrWhiteSpace(instanceNaam)))
			{
				InstantieLijst.Add(Instantie);
			}
			DhBasisGuidLijst subIds = new DhBasisGuidLijst();
			// True follows only the standard relation. False uses the overload with Guid.Empty as
			// the relation id.
			if (AlleenStandaardRelaties)
			{
				subIds.AddRange(this.GeefInstantieSubInstanties(InstantieId, DhDbKlasseEnum.Onbepaald));
			}
			else
			{
				subIds.AddRange(this.GeefInstantieSubInstanties(InstantieId, DhDbKlasseEnum.Onbepaald, Guid.Empty));
			}
			for (int i = 0; i < subIds.Count; i++)
			{
				this.MaakInstantieLijst(subIds[i], ref InstantieLijst, AlleenStandaardRelaties, AlleenMetNaam);
			}
		}

		/// <summary>
		/// Fills a caller-owned name-to-id map over the same depth-first walk as
		/// MaakInstantieLijst. The fallback name from GeefInstantieNaam is used only when
		/// AlleenEigenschapNaam is false and is not lowercased, so its key can differ in case from
		/// a "naam"-based key.
		/// </summary>
		public void MaakInstantieDictionary(Guid InstantieId, ref Dictionary<string, Guid> InstantieDictionary, bool NegeerDubbele, bool AlleenStandaardRelaties = true, bool AlleenEigenschapNaam = true)
		{
			if (InstantieDictionary == null)
			{
				throw new DhException("Geen geldige dictionary");
			}
			if (mGebouwModel == null)
			{
				throw new DhException("Er is nog geen gebouwmodel geopend");
			}
			DhInstantie Instantie = mGebouwModel[InstantieId] as DhInstantie;
			if (Instantie == null)
			{
				throw new DhException("Object " + InstantieId.ToString() + " niet gevonden");
			}
			string instanceNaam = "";

			var info = this.GeefInstantieEigenschapWaarde<string>(InstantieId, "naam", null, false, false);
			if (info != null)
			{
				instanceNaam = info.ToString().ToLower();
			}
			else if (!AlleenEigenschapNaam)
			{
				instanceNaam = GeefInstantieNaam(InstantieId);
			}
			if (!string.IsNullOrWhiteSpace(instanceNaam))
			{
				// alleen indien naam is gezet
				if (InstantieDictionary.ContainsKey(instanceNaam))
				{
					// naam instantie komt al voor
					if (!NegeerDubbele)
					{
						// With NegeerDubbele false, the second instance that has an already used
						// name aborts the walk. Entries added before that point stay in the
						// dictionary.
						throw new DhException("Er is al een object met naam " + instanceNaam + " aanwezig in het model");
					}
				}
				else
				{
					// alleen toevoegen aan dictionary indien instantie naam nog niet voorkomt;
					// van een instantie met dezelfde naam wordt de eerste waarde toegewezen
					InstantieDictionary.Add(instanceNaam, InstantieId);
				}
			}
			DhBasisGuidLijst subIds = new DhBasisGuidLijst();
			// The choice of relation mirrors MaakInstantieList: the standard relation, or
			// Guid.Empty when AlleenStandaardRelaties is false.
			if (AlleenStandaardRelaties)
			{
				subIds.AddRange(this.GeefInstantieSubInstanties(InstantieId, DhDbKlasseEnum.Onbepaald));
			}
			else
			{
				subIds.AddRange(this.GeefInstantieSubInstanties(InstantieId, DhDbKlasseEnum.Onbepaald, Guid.Empty));
			}
			for (int i = 0; i < subIds.Count; i++)
			{
				this.MaakInstantieDictionary(subIds[i], ref InstantieDictionary, NegeerDubbele, AlleenStandaardRelaties, AlleenEigenschapNaam);
			}
		}

		/// <summary>
		/// maak een dictionary indexed op "naam" van alle instanties in het gebouwmodel
		/// </summary>
		public Dictionary<string, List<Guid>> MaakInstantieDictionary()
		{
			if (mGebouwModel == null)
			{
				throw new DhException("Er is nog geen gebouwmodel geopend");
			}
			// Unlike the recursive overload, this one covers all instances and keeps every id for
			// a name in a list, in the order GeefAlleInstanties returns them. Example: two
			// instances named "Wand" and "wand" both end up under the key "wand".
			Dictionary<string, List<Guid>> InstantieDictionary = new Dictionary<string, List<Guid>>();
			DhBasisGuidLijst ids = GeefAlleInstanties();
			for (int i = 0; i < ids.Count; i++)
			{
				DhInstantie Instantie = mGebouwModel[ids[i]] as DhInstantie;
				if (Instantie == null)
				{
					throw new DhException("Object " + ids[i].ToString() + " niet gevonden");
				}
				// Only the "naam" property is used, with no fallback name. Instances without it
				// are skipped.
				var info = this.GeefInstantieEigenschapWaarde<string>(ids[i], "naam", null, false, false);
				if (info != null)
				{
					var instanceNaam = info.ToString().ToLower();
					// Only the exact empty string is skipped, so a name made of spaces still
					// becomes a key.
					if (instanceNaam != "")
					{
						// alleen indien naam is gezet
						if (InstantieDictionary.ContainsKey(instanceNaam))
						{
							// er mogen meerdere instanties voorkomen met dezelfde naam
							InstantieDictionary[instanceNaam].Add(ids[i]);
						}
						else
						{
							InstantieDictionary.Add(instanceNaam, new List<Guid> { ids[i] });
						}
					}
				}
			}
			return InstantieDictionary;
		}

		/// <summary>
		/// Static helper. Returns null when the instance has no model, or when the model's
		/// InstantiesModel is not a DhInstantiesModel.
		/// </summary>
		static public DhInstantiesModel GeefInstantiesModel(DhInstantie Instantie)
		{
			DhModel model = Instantie.Model;
			if (model == null)
			{
				return null;
			}
			return model.InstantiesModel as DhInstantiesModel;
		}

		/// <summary>
		/// Creates a building instance from a warehouse building object and then one instance per
		/// grid construction and per grid node line. Returns null when the building object is not a
		/// DhBouwObject in the warehouse, or when no grid can be formed.
		/// </summary>
		public DhStramienObject InstantieerGebouw(DhModel Magazijn, Guid GebouwBouwObjectId, DhBasisGuidLijst _DeelObjectIds, DhStramienObject _GebouwStramien)
		{
			// The caller's list is wrapped in a new DhBasisGuidLijst, and the grid's part object
			// id is added to this one.
			DhBasisGuidLijst DeelObjectIds = new DhBasisGuidLijst(_DeelObjectIds);
			DhBouwObject GebouwBouwObject1 = Magazijn[GebouwBouwObjectId] as DhBouwObject;
			if (GebouwBouwObject1 == null)
			{
				return null;
			}
			DhStramienObject GebouwStramien = _GebouwStramien;
			if (GebouwStramien == null)
			{
				DhDeelObject GebouwObject1 = null;
				// Stops at the first GEB-class part object. A missing warehouse object before that
				// point returns null at once, and so does a list without any GEB object.
				for (int i = 0; (i < DeelObjectIds.Count) && (GebouwObject1 == null); i++)
				{
					DhDbObject dbObject = Magazijn[DeelObjectIds[i]];
					if (dbObject == null)
					{
						return null;
					}
					if (dbObject.Klasse == DhDbKlasseEnum.GEB)
					{
						GebouwObject1 = dbObject as DhDeelObject;
					}
				}
				if (GebouwObject1 == null)
				{
					return null;
				}
				GebouwStramien = new DhStramienObject(GebouwObject1);
			}
			else
			{
				// A supplied grid that has no part object yet is written to the warehouse first,
				// so that its DeelObject id exists. That id is then added to the building's part
				// objects. An existing id is added only when it is absent, which avoids a
				// duplicate.
				if (GebouwStramien.DeelObject == null)
				{
					GebouwStramien.SchrijfNaarModel(Magazijn);
					DeelObjectIds.Add(GebouwStramien.DeelObject.ObjectId);
				}
				else
				{
					if (!DeelObjectIds.Contains(GebouwStramien.DeelObject.ObjectId))
					{
						DeelObjectIds.Add(GebouwStramien.DeelObject.ObjectId);
					}
				}
			}

			Guid InstantieId = this.VoegInstantieToe(GebouwBouwObjectId, DeelObjectIds, null);
			DhInstantie GebouwInstantie = this.GeefInstantie(InstantieId);

			// Maps each construction's building object id to its new instance id. Constructions
			// are processed before node lines because the node-line loop looks them up here. A
			// construction missing from this map would throw KeyNotFoundException, and two
			// constructions with the same building object id would make Add throw.
			Dictionary<Guid, Guid> constructieIds = new Dictionary<Guid, Guid>();
			foreach (DhStramienConstructie constructie in GebouwStramien.AlleConstructies)
			{
				DhBasisGuidLijst bouwObjectIds = constructie.BouwObject.GeefDeelObjectIds();
				Guid subInstantieId = this.VoegInstantieToe(constructie.BouwObject.ObjectId, bouwObjectIds, null);
				constructieIds.Add(constructie.BouwObject.ObjectId, subInstantieId);
				// Each construction instance is linked to the building instance through the
				// "stramien constructies" relation.
				this.KoppelInstantie(subInstantieId, "stramien constructies", InstantieId);
			}
			foreach (DhStramienKnooplijn knooplijn in GebouwStramien.AlleKnooplijnen)
			{
				DhBasisGuidLijst bouwObjectIds = knooplijn.BouwObject.GeefDeelObjectIds();
				Guid subInstantieId = this.VoegInstantieToe(knooplijn.BouwObject.ObjectId, bouwObjectIds, null);
				//doorloop alle constructies die gekoppeld zijn aan deze knooplijn
				var _knooplijnen = new List<DhStramienKnooplijn>();
				_knooplijnen.Add(knooplijn);
				// Asks the grid which constructions this single node line spans. The node-line
				// instance is then linked to each construction's instance through "stramien
				// knooplijnen", not to the building instance.
				List<DhStramienConstructie> bestrijkendeKonstrukties = GebouwStramien.GeefKnooplijnenConstructies(_knooplijnen);
				foreach (var knstr in bestrijkendeKonstrukties)
				{
					var KnstrInst = constructieIds[knstr.BouwObject.ObjectId];
					this.KoppelInstantie(subInstantieId, "stramien knooplijnen", KnstrInst);
				}
			}
			// Returns a grid built from the new building instance, not the grid that was passed
			// in.
			return new DhStramienObject(GebouwInstantie);
		}

		/// <summary>
		/// Resolves four part objects by name (Soort, SoortType, Kenmerk, Opbouw, in that order)
		/// and throws on the first one not found. It then looks for a RUG building object made of
		/// exactly that set. The new instance is marked DhNieuw.
		/// </summary>
		public Guid VoegRuimtegroepToe(string Soort, string SoortType, string Opbouw, string Kenmerk, IDhGeElement Volume)
		{
			if (mGebouwModel == null)
			{
				throw new DhException("Er is nog geen gebouwmodel geopend");
			}
			DhBasisGuidLijst deelObjectIds = new DhBasisGuidLijst();
			Guid deelObjectId = ZoekDeelObject(DhDbKlasseEnum.RUGSO, Soort);
			if (deelObjectId == Guid.Empty)
			{
				throw new DhException("Ruimtegroep Soort " + Soort + " niet gevonden");
			}
			deelObjectIds.Add(deelObjectId);
			deelObjectId = ZoekDeelObject(DhDbKlasseEnum.RUGST, SoortType);
			if (deelObjectId == Guid.Empty)
			{
				throw new DhException("Ruimtegroep Soort type " + SoortType + " niet gevonden");
			}
			deelObjectIds.Add(deelObjectId);
			deelObjectId = ZoekDeelObject(DhDbKlasseEnum.RUGKM, Kenmerk);
			if (deelObjectId == Guid.Empty)
			{
				throw new DhException("Ruimtegroep Kenmerk " + Kenmerk + " niet gevonden");
			}
			deelObjectIds.Add(deelObjectId);
			deelObjectId = ZoekDeelObject(DhDbKlasseEnum.RUGOPB, Opbouw);
			if (deelObjectId == Guid.Empty)
			{
				throw new DhException("Ruimtegroep Opbouw niet gevonden");
			}
			deelObjectIds.Add(deelObjectId);
			Guid bouwObjectId = ZoekBouwObject(DhDbKlasseEnum.RUG, deelObjectIds);
			if (bouwObjectId == Guid.Empty)
			{
				throw new DhException("Ruimtegroep met Soort " + Soort + " Soort type " + SoortType + " Opbouw " + Opbouw + " Kenmerk " + Kenmerk + " niet gevonden");
			}
			// The part object ids are stored in lookup order, which is not the parameter order:
			// Kenmerk comes before Opbouw.
			DhInstantie instance = new DhInstantieDefinitie(mGebouwModel, bouwObjectId, deelObjectIds); ;
			instance.WijzigStatus = eWijzigStatus.DhNieuw;
			// The location property is set only when a volume is given. The volume is cast with
			// as, so a non-DhGeElement volume reaches MaakLokatieEigenschap as null.
			if (Volume != null)
			{
				DhGeElement element = Volume as DhGeElement;
				MaakLokatieEigenschap(instance, element);
			}
			return instance.ObjectId;
		}
	}
}
