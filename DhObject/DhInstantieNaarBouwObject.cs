/*
 * Converts a tree of instances into new building objects in a target model. Converteer collects
 * instance ids from the tree root, filtered by class, and creates one building object per instance
 * with ConverteerInstantie. Only then does it fill relations with VulRelatiesIn, because a
 * relation may point to an instance converted later in the list. New objects accumulate in
 * NieuweBouwObjecten across calls, and DoelModel must be set before converting.
 */
using LorsaLin;
using DorviNo;
using System.Collections.Generic;

namespace DhObject
{
	public class DhInstantieNaarBouwObject
	{
		/// <summary>
		/// Model that receives the new building objects and characteristic objects; it is used
		/// without a null check during conversion.
		/// </summary>
		private DhModel mDoelModel;
		private DhResultaten mResultaten;
		private DhDbObjectenLijst mNieuweBouwObjecten;
		/// <summary>
		/// Handed on to the id collection as it is, including null.
		/// </summary>
		private List<DhDbKlasseEnum> mKlasseFilter;

		public DhInstantieNaarBouwObject()
		{
			mDoelModel = null;
			mKlasseFilter = null;
			mResultaten = null;
			mNieuweBouwObjecten = null;
		}

		public DhInstantieNaarBouwObject(DhModel _DoelModel)
		{
			mDoelModel = _DoelModel;
			mKlasseFilter = null;
			mResultaten = null;
		}

		public DhInstantieNaarBouwObject(DhModel _DoelModel, List<DhDbKlasseEnum> _KlasseFilter)
		{
			mDoelModel = _DoelModel;
			mKlasseFilter = _KlasseFilter;
			mResultaten = null;
		}

		public DhModel DoelModel
		{
			get { return mDoelModel; }
			set { mDoelModel = value; }
		}

		public List<DhDbKlasseEnum> KlasseFilter
		{
			get { return mKlasseFilter; }
			set { mKlasseFilter = value; }
		}

		public DhResultaten Resultaten
		{
			get { return mResultaten; }
		}

		public DhDbObjectenLijst NieuweBouwObjecten
		{
			get { return mNieuweBouwObjecten; }
		}

		public void Converteer(DhInstantie InstantieBoomStam)
		{
			// The list is created once and kept, so repeated calls append to the same list.
			if (mNieuweBouwObjecten == null)
				mNieuweBouwObjecten = new DhDbObjectenLijst();
			// Bepaal instantie deelobjecten
			DhBasisGuidLijst InstantieLijst = new DhBasisGuidLijst();
			InstantieBoomStam.VerzamelInstantieIDs(InstantieLijst, InstantieBoomStam.Model, mKlasseFilter);
			// Every collected id is added first with a null value, so VulRelatiesIn can use
			// ContainsKey to tell an instance converted in this run from one outside it. Ids must
			// be distinct, because Add throws on a duplicate.
			Dictionary<System.Guid, DhBouwObject> BouwObjectenLijst = new Dictionary<System.Guid, DhBouwObject>(InstantieLijst.Count);
			for (int j = 0; j < InstantieLijst.Count; j++)
				BouwObjectenLijst.Add(InstantieLijst[j], null);
			// Converteer uitgansobjecten naar bouwobject
			for (int j = 0; j < InstantieLijst.Count; j++)
			{
				DhInstantie Instantie = InstantieBoomStam.Model[InstantieLijst[j]] as DhInstantie;
				DhBouwObject BouwObject = ConverteerInstantie(Instantie);
				BouwObjectenLijst[Instantie.ObjectId] = BouwObject;
				NieuweBouwObjecten.Add(BouwObject);
			}
			// Converteer relaties tussen uitgansobjecten en bouwobject
			for (int j = 0; j < InstantieLijst.Count; j++)
			{
				DhInstantie Instantie = InstantieBoomStam.Model[InstantieLijst[j]] as DhInstantie;
				VulRelatiesIn(Instantie, BouwObjectenLijst);
			}
		}

		//.....................................
		// Private

		private DhBouwObject ConverteerInstantie(DhInstantie Instantie)
		{
			// The new object takes the instance's class and name rule, is added to the target
			// model and is marked new.
			DhBouwObject NieuwBouwObject = DhModel.MaakObject(Instantie.Klasse) as DhBouwObject;
			NieuwBouwObject.ObjectType = DhDbData.DhDbAlgObjectType.Bouwobject;
			NieuwBouwObject.Populariteit = 96;
			NieuwBouwObject.NaamTaalRegel = Instantie.NaamTaalRegel;
			mDoelModel.Objecten.Add(NieuwBouwObject);
			NieuwBouwObject.WijzigStatus = eWijzigStatus.DhNieuw;
			// Uitgansobjecten worden ongewijzigd toegevoegd, i.e. zowel oud als nieuw object verwijst nog naar eenzelfde deelobject.
			// Als vervolgens een deelobject kopie wordt gemaakt en wordt gemodificeerd, dan is ook het oude object gewijzigd.
			foreach (DhDeelObject Deel in Instantie.GeefDeelObjecten())
			{
				NieuwBouwObject.VoegDeelObjectToe(Deel, false);
			}
			DhItemLijst AfwijkendeItems = Instantie.GeefAfwijkendeEigenschappen();
			// Only an instance with deviating properties gets its own characteristic object.
			// Otherwise the new object keeps sharing the instance's characteristic part objects.
			if (AfwijkendeItems.Count > 0)
			{
				// Kopieer eerst alle parameters die niet parameters zijn en niet in lege Kenmerkdeelobject zitten
				// Vervang vervolgens alle paramters door kopieen waaraan nog de juiste afhankelijkheden worden toegekend
				DhKenmerk NieuwKenmerk;
				DhDbObjectenLijst InstantieKenmerken = Instantie.GeefDeelObjecten(Instantie.KenmerkRelatie);
				if (InstantieKenmerken.Count == 0)
				{
					NieuwKenmerk = new DhKenmerk();
					mDoelModel.Objecten.Add(NieuwKenmerk);
					NieuwKenmerk.WijzigStatus = eWijzigStatus.DhNieuw;
				}
				else
				{
					// The first characteristic is copied together with the deviating items and
					// linked back to its source through BronVerwijzing. The shared original, added
					// in the loop above, is then removed from the new object so only the copy
					// remains.
					NieuwKenmerk = (InstantieKenmerken[0] as DhOpbouwObject).KopieerInclusiefKnijpfilters(AfwijkendeItems, mDoelModel) as DhKenmerk;
					NieuwKenmerk.BronVerwijzing = InstantieKenmerken[0].ObjectId;
					NieuwBouwObject.VerwijderDeelObject(InstantieKenmerken[0] as DhDeelObject);
				}
				NieuwBouwObject.VoegDeelObjectToe(NieuwKenmerk, false);
				foreach (DhItem Item in AfwijkendeItems)
				{
					DhItem OorspItem = mDoelModel.GeefItemContainer(Item).Items[Item.ObjectId];
					// Each deviating item becomes a dependent of the matching item in the target
					// model. Property items carry a copied value, build-up items start with an
					// empty relation that VulRelatiesIn fills later, and an existing item with the
					// same id is replaced.
					DhItem IAItem = Item.MaakAfhankelijkItem(OorspItem);
					if (Item is DhItemEigenschap)
					{
						IAItem.Waarde = DhWaarde.Copy(Item.WaardeType, Item.Waarde);
					}
					else if (Item is DhItemOpbouw)
					{
						IAItem.Waarde = new DhRelatie();
					}
					if (NieuwKenmerk.Items[Item.ObjectId] == null)
						NieuwKenmerk.VoegItemToe(IAItem);
					else
					{
						NieuwKenmerk.VerwijderItem(NieuwKenmerk.Items[Item.ObjectId]);
						NieuwKenmerk.VoegItemToe(IAItem);
					}
				}

			}
			return NieuwBouwObject;
		}

		private void VulRelatiesIn(DhInstantie Instantie, Dictionary<System.Guid, DhBouwObject> BouwObjecten)
		{
			DhBouwObject NieuwBouwObject = BouwObjecten[Instantie.ObjectId];
			// Conversion skips instances without a new object, new objects without any
			// characteristic, items without a relation and items missing from the characteristic.
			if (NieuwBouwObject == null) return;
			// Vul relaties in bij kenmerken
			DhDbObjectenLijst Kenmerken = NieuwBouwObject.GeefDeelObjecten(NieuwBouwObject.KenmerkRelatie);
			if (Kenmerken.Count == 0) return;
			DhDbObject NieuwKenmerk = Kenmerken[0];
			foreach (DhItemOpbouw Item in Instantie.GeefOpbouwItems())
			{
				DhRelatie Rel = Item.Relatie;
				if (Rel == null) continue;
				DhItemOpbouw NieuwItem = NieuwKenmerk.Items[Item.ObjectId] as DhItemOpbouw;
				if (NieuwItem == null) continue;
				for (int i = 0; i < Rel.Count; i++)
				{
					// Eerst als bouwobject
					if (BouwObjecten.ContainsKey(Rel[i]))
					{
						DhBouwObject RelatieNieuwBouwObject = BouwObjecten[Rel[i]];
						NieuwItem.Relatie.Add(RelatieNieuwBouwObject.ObjectId);
						NieuwItem.VoegDefaultToe(RelatieNieuwBouwObject.ObjectId);
					}
					// vervolgens als instantie
					else
					{
						DhInstantie RelatieInstantie = Instantie.Model[Rel[i]] as DhInstantie;
						if (RelatieInstantie != null && RelatieInstantie.BronVerwijzing != System.Guid.Empty)
							NieuwItem.Relatie.Add(RelatieInstantie.BronVerwijzing);
					}
				}
			}
		}
	}
}
