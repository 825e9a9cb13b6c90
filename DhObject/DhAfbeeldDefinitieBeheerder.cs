/*
 * Resolves display-style definitions for geometry elements from their materials and caches each
 * resolved definition per material id in one static table shared by all callers and threads.
 * BepaalAfbeeldDefinities walks the elements and asks GeefAfbeeldstijlDefinitie for a material's
 * definition, falling back to the element's own definition when none applies.
 * GeefAfbeeldstijlDefinitie fills a new definition's parameters from the material object's items
 * through VulEigenschappenIn before storing it.
 */
using LorsaLin;
using DhGeometrie;
using TorleVel;
using System;

namespace DhObject
{
	public class DhAfbeeldDefinitieBeheerder
	{
		/// <summary>
		/// Maps a material Guid to either a definition or a DhResultaat placeholder that means "no
		/// definition". Entries are never removed here, and the key ignores the model, so the first
		/// model that resolves an id fixes the answer for later calls.
		/// </summary>
		private static System.Collections.Hashtable mAfbeeldstijlTabel;

		static DhAfbeeldDefinitieBeheerder()
		{
			mAfbeeldstijlTabel = new System.Collections.Hashtable();
		}

		public static void ZetMateriaal(DhGeElementen GeoModel, Guid GeoMatId)
		{
			// An empty id leaves the model's material untouched.
			if (GeoMatId == Guid.Empty) return;
			DhGeObjectId MatId = new DhGeObjectId(GeoMatId);
			GeoModel.ZetNietLeegMateriaal(MatId);
		}

		public static void BepaalAfbeeldDefinities(DhGeElementen GeoModel, DhGeGeometrie Container, DhGeometrie.DhGeInvalshoek Invalshoek, DhModel ObjectModel)
		{
			for (int i = 0; i < GeoModel.Count; i++)
			{
				DhGeElement Element = GeoModel[i];
				bool AfbeeldingVastgesteld = false;
				// The material path is taken only when the element has a real material id that is
				// not the without-material marker and is set to override. Otherwise, or when no
				// definition is found, the element's own definition is used.
				if (Element.MateriaalId.Id != Guid.Empty &&
					Element.MateriaalId != DhGeometrie.DhGeElement.ZonderMateriaalId &&
					Element.MateriaalOverschrijven)
				{
					DhGeAfbeeldstijlDefinitie AfbeeldDefinitie = GeefAfbeeldstijlDefinitie(Element.MateriaalId.Id, ObjectModel);
					if (AfbeeldDefinitie != null)
					{
						Element.ZetStijlObjectIds(AfbeeldDefinitie, Invalshoek, Container);
						AfbeeldingVastgesteld = true;
					}
				}
				if (!AfbeeldingVastgesteld)
					Element.ZetStijlObjectIdsUitDef(Container, Invalshoek);
			}
		}

		public static DhGeAfbeeldstijlDefinitie BepaalAfbeeldDefinitie(Guid MateriaalId, DhModel ObjectModel)
		{
			return GeefAfbeeldstijlDefinitie(MateriaalId, ObjectModel);
		}

		private static DhGeAfbeeldstijlDefinitie GeefAfbeeldstijlDefinitie(Guid MateriaalId, DhModel ObjectModel)
		{
			// A placeholder entry is non-null but not a definition, so the `as` yields null and
			// the lookup returns null without asking the model again.
			object obj = mAfbeeldstijlTabel[MateriaalId];
			DhGeAfbeeldstijlDefinitie AfbeeldDefinitie = obj as DhGeAfbeeldstijlDefinitie;
			if (obj == null)
			{
				DhDbObject MateriaalObject = ObjectModel[MateriaalId];
				if (MateriaalObject != null)
				{
					AfbeeldDefinitie = MateriaalObject.GeefAfbeeldstijl();
					if (AfbeeldDefinitie != null)
					{
						VulEigenschappenIn(AfbeeldDefinitie.Parameters, MateriaalObject);
						AfbeeldDefinitie.Parametriseer(false);
					}
				}
				// The definition is built outside the lock. Inside it, an entry added meanwhile by
				// another caller wins and the freshly built one is dropped, so all callers get the
				// same object and Add never meets a duplicate key.
				lock (mAfbeeldstijlTabel)
				{
					object oldObj = mAfbeeldstijlTabel[MateriaalId];
					DhGeAfbeeldstijlDefinitie oldDef = oldObj as DhGeAfbeeldstijlDefinitie;
					if (oldObj != null)
						AfbeeldDefinitie = oldDef;
					else if (AfbeeldDefinitie == null)
						mAfbeeldstijlTabel.Add(MateriaalId, new DhResultaat());
					else
						mAfbeeldstijlTabel.Add(MateriaalId, AfbeeldDefinitie);
				}
			}
			return AfbeeldDefinitie;
		}

		internal static void VulEigenschappenIn(DhGeParameters Parameters, DhDbObject MateriaalObject)
		{
			for (int i = 0; i < Parameters.Count; i++)
			{
				string param = Parameters[i].Naam;
				// A parameter with an empty name, or with no matching item, keeps its current type
				// and value.
				if (param != "")
				{
					DhItem Item = MateriaalObject.Items[param];
					if (Item != null)
					{
						// The colour comes from the first of Waarde, DefaultWaarde and
						// ForfaitaireWaarde that is set, connected and has RGBA, and is passed on
						// as a string. If none qualifies, the type still becomes string but the
						// old value stays.
						if (Item.WaardeType == LorsaLin.eItemWaardeType.DhKleur)
						{
							Parameters[i].WaardeType = LorsaLin.eItemWaardeType.DhString;
							string Waarde = "";
							bool OK = false;
							DhKleurverwijzing KleurWaarde = Item.Waarde as DhKleurverwijzing;
							if (KleurWaarde != null && !KleurWaarde.IsEmptyOrDisconnected())
							{
								if (KleurWaarde.Kleur.RGBA != null)
									OK = true;
							}
							if (!OK)
							{
								KleurWaarde = Item.DefaultWaarde as DhKleurverwijzing;
								if (KleurWaarde != null && !KleurWaarde.IsEmptyOrDisconnected())
								{
									if (KleurWaarde.Kleur.RGBA != null)
										OK = true;
								}
							}
							if (!OK)
							{
								KleurWaarde = Item.ForfaitaireWaarde as DhKleurverwijzing;
								if (KleurWaarde != null && !KleurWaarde.IsEmptyOrDisconnected())
								{
									if (KleurWaarde.Kleur.RGBA != null)
										OK = true;
								}
							}
							if (OK)
								Waarde = LorsaLin.DhWaarde.ColorToString(KleurWaarde.Kleur.RGBA);
							if (Waarde != "")
								Parameters[i].Waarde = Waarde;
						}
						else if (LorsaLin.DhWaarde.IsBestandenLijst(Item.WaardeType))
						{
							// For a file list only the first entry's file name is passed on; an
							// empty list leaves the value as it was.
							Parameters[i].WaardeType = LorsaLin.eItemWaardeType.DhString;
							DhExterneReferentieLijst Plaatjesref = Item.Waarde as DhExterneReferentieLijst;
							if (Plaatjesref != null && Plaatjesref.Count > 0)
								Parameters[i].Waarde = Plaatjesref[0].Document.BestandsNaam;
						}
						else
						{
							Parameters[i].WaardeType = Item.WaardeType;
							Parameters[i].Waarde = Item.Waarde;
						}
					}
				}
			}
		}
	}
}
