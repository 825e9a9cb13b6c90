using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using LorsaLin;
using IDhBasis;
using DorviNo;
using DhObject;
using IDhGeometrie;
using DhGeometrie;
using DhStramien;
using TorleVel;
using Common.Logging;

namespace DhGebouwModel
{
	public partial class DhInstantiesModel
	{
		// bundel methode van GeefRelaties van de instanties
		// RelatieId =
		//		Guid.Empty = alle relaties
		//		niet-empty = type relatie, standaard of instantie id
		// Klasse =
		//		DhDbklasseEnum.Leeg = alle bestaande instantie klassen
		//		niet-leeg = specifiek object
		private DhBasisGuidLijst GeefRelaties(DhInstantie Instantie, DhDbKlasseEnum Klasse, Guid RelatieId)
		{
			if (RelatieId == System.Guid.Empty)
			{
				return GeefAlleRelaties(Instantie, Klasse);
			}
			else if (Klasse == DhDbKlasseEnum.Onbepaald)
			{
				if (RelatieId == mStandaardRelatie)
				{
					// geef alle instantierelaties terug
					DhBasisGuidLijst _InstantieLijst = new DhBasisGuidLijst();
					foreach (DhDbKlasseEnum _Type in Enum.GetValues(typeof(DhDbKlasseEnum)))
					{
						if (_Type != DhDbKlasseEnum.Onbepaald)
						{
							Guid _InstantieRelatieId = GeefObjectTypeRelatieId(Instantie.Klasse, _Type);
							if (_InstantieRelatieId != System.Guid.Empty)
							{
								DhBasisGuidLijst _Lijst = GeefRelaties(Instantie, _InstantieRelatieId);
								_InstantieLijst.AddRange(_Lijst);
							}
						}
					}
					return _InstantieLijst;
				}
				else
				{
					return GeefRelaties(Instantie, RelatieId);
				}
			}
			else if (RelatieId == mStandaardRelatie)
			{
				// relaties tussen twee instanties
				Guid _InstantieRelatieId = GeefObjectTypeRelatieId(Instantie.Klasse, Klasse);
				if (_InstantieRelatieId == System.Guid.Empty)
				{
					throw new DhException("Relatie tussen instanties ontbreekt");
				}
				return GeefRelaties(Instantie, _InstantieRelatieId);
			}
			else
			{
				// relaties tussen instanties en door de gebruiker toevoegd
				DhBasisGuidLijst _Lijst = GeefRelaties(Instantie, RelatieId);
				for (int i = _Lijst.Count - 1; i >= 0; i--)
				{
					DhInstantie _Inst = mGebouwModel[_Lijst[i]] as DhInstantie;
					if ((_Inst != null) && (_Inst.Klasse != Klasse))
					{
						_Lijst.RemoveAt(i);
					}
				}
				return _Lijst;
			}
		}

		// bundele methode van GeefRelaties van de instanties
		// relatie tussen twee specifieke instanties
		private DhBasisGuidLijst GeefRelaties(DhInstantie Instantie, Guid RelatieId)
		{
			DhBasisGuidLijst _InstantieLijst = new DhBasisGuidLijst();

			DhItemOpbouw _Item = Instantie.Items[RelatieId] as DhItemOpbouw;
			if (_Item == null)
			{
				return _InstantieLijst;
			}
			if (_Item.Relatie == null)
			{
				return _InstantieLijst;
			}
			for (int i = 0; i < _Item.Relatie.Count; i++)
			{
				_InstantieLijst.Add(_Item.Relatie[i]);
			}
			return _InstantieLijst;
		}

		// bundele methode van GeefRelaties van de instanties
		// relaties tussen instanties en door de gebruiker toevoegd
		private DhBasisGuidLijst GeefAlleRelaties(DhInstantie Instantie, DhDbKlasseEnum KlasseEnum)
		{
			DhBasisGuidLijst _InstantieLijst = new DhBasisGuidLijst();

			foreach (DhItem _Item in Instantie.Items)
			{
				if (_Item is DhItemOpbouw)
				{
					DhItemOpbouw _Opbouw = _Item as DhItemOpbouw;
					if (_Opbouw.Relatie != null)
					{
						for (int i = 0; i < _Opbouw.Relatie.Count; i++)
						{
							bool _InFilter = true;
							if (KlasseEnum != DhDbKlasseEnum.Onbepaald)
							{
								DhDbObject _Object = mGebouwModel[_Opbouw.Relatie[i]];
								if (_Object == null)
								{
									_InFilter = false;
								}
								else if (_Object.Klasse != KlasseEnum)
								{
									_InFilter = false;
								}
							}
							if ((_InFilter == true) && !_InstantieLijst.Contains(_Opbouw.Relatie[i]))
							{
								_InstantieLijst.Add(_Opbouw.Relatie[i]);
							}
						}
					}
				}
			}
			return _InstantieLijst;
		}

		// is er tussen twee instanties een relatie
		private bool HeeftInstantieRelatie(DhInstantie Instantie1, DhInstantie Instantie2)
		{
			foreach (DhItem _Item in Instantie1.Items)
			{
				if (_Item is DhItemOpbouw)
				{
					DhItemOpbouw _Opbouw = _Item as DhItemOpbouw;
					if (_Opbouw.Relatie != null)
					{
						if (_Opbouw.Relatie.IndexOf(Instantie2.ObjectId) >= 0)
						{
							return true;
						}
					}
				}
			}
			return false;
		}

		// bundele methoden GeefRelatiesTerug van de instanties
		// is een generieke methode omdat in het window van het gebouwmodel een standaard relatietype wordt gebruikt
		// die bestaat niet in het model
		// RelatieId =
		//		Guid.Empty = alle relaties
		//		niet-empty = type relatie of instantie id
		//		OPM: standaardrelatie naast het id niet toegestaan
		// van alle opbouwitems met relaties
		// BouwmodelRelaties of magazijnRelaties?
		private DhBasisGuidLijst GeefRelatiesTerug(DhInstantie Instantie, List<DorviNo.DhDbKlasseEnum> Klassen, Guid RelatieId, bool GebouwModelRelaties = true, bool MagazijnRelaties = true)
		{
			DhBasisGuidLijst _TerugRelatieIdLijst = new DhBasisGuidLijst();
			// bepaal de relaties van de terugverwijzingen
			DhDbObjectTerugVerwijzingen _TerugVerwijzingen = mGebouwModel.GeefAlleTerugVerwijzingen(Instantie.ObjectId);
			if (_TerugVerwijzingen != null)
			{
				for (int _TerugIndex = 0; _TerugIndex < _TerugVerwijzingen.Count; _TerugIndex++)
				{
					DhTerugVerwijzingen _TerugVerwijzing = _TerugVerwijzingen[_TerugIndex];
					for (int _VerwijzerIndex = 0; _VerwijzerIndex < _TerugVerwijzing.Verwijzers.Count; _VerwijzerIndex++)
					{
						DhItemReferentie _ItemReferentie = _TerugVerwijzing.Verwijzers[_VerwijzerIndex] as DhItemReferentie;
						if (_ItemReferentie != null)
						{
							bool _InFilter = true;
							DhInstantie _TerugInstantie = null;
							// bepaal de filters op alle opbouwitemn met relaties
							if (RelatieId == System.Guid.Empty)
							{
								// de te evalueren instantie is de instantie en geen andere instantie. In dit geval geen probleem
							}
							else if (RelatieId == mStandaardRelatie)
							{
								// alleen relaties tussen instanties mogen gebruikt worden
								_TerugInstantie = mGebouwModel[_ItemReferentie.ObjectId] as DhInstantie;
								// geef de standaardrelatie id die tussen deze twee instanties mag bestaan
								Guid _InstantieStandaardRelatieId = (_TerugInstantie != null) ? GeefObjectTypeRelatieId(_TerugInstantie.Klasse, Instantie.Klasse) : System.Guid.Empty;
								if ((_TerugInstantie == null) || ((_InstantieStandaardRelatieId != System.Guid.Empty) && (_InstantieStandaardRelatieId != _ItemReferentie.ItemId)))
								{
									_InFilter = false;
								}
							}
							else if (_ItemReferentie.ItemId != RelatieId)
							{
								_InFilter = false;
							}
							if (Klassen.Count > 0)
							{
								if (_TerugInstantie == null)
								{
									_TerugInstantie = mGebouwModel[_ItemReferentie.ObjectId] as DhInstantie;
								}
								if ((_TerugInstantie != null) && (Klassen.Contains(_TerugInstantie.Klasse) == false))
								{
									_InFilter = false;
								}
							}
							// bundele functie waarbij of de gebouwmodel relaties of de magazijnrelaties bepaald word
							if ((GebouwModelRelaties == false) || (MagazijnRelaties == false))
							{
								DhItemOpbouw _Opbouw = mGebouwModel[_ItemReferentie] as DhItemOpbouw;
								DhDbObjectType _ObjectType = AldeRenDictionary.ObjectType(_Opbouw.DbObject.Klasse);
								// voorlopige oplossing: iets met speciale opbouw eigenschap van item oid
								//		Opbouw object materiaal drager, vermenigvuldigingspunten, schaalmarker
								if ((_Opbouw.IsSpecialeInstantieRelatie(_ObjectType) == true) && (GebouwModelRelaties == false))
								{
									_InFilter = false;
								}
								else if ((_Opbouw.IsSpecialeInstantieRelatie(_ObjectType) == false) && (MagazijnRelaties == false))
								{
									_InFilter = false;
								}
							}
							if (_InFilter == true)
							{
								_TerugRelatieIdLijst.Add(_ItemReferentie.ObjectId);
							}
						}
					}
				}
			}
			return _TerugRelatieIdLijst;
		}

		// bundele methode van GeefRelatiesTerug van de instanties
		// van alle Opbouwitems met relaties
		private DhBasisGuidLijst GeefRelatiesTerug(DhInstantie Instantie, DorviNo.DhDbKlasseEnum Klasse, string RelatieNaam)
		{
			DhBasisGuidLijst _TerugRelatieIdLijst = new DhBasisGuidLijst();
			// bepaal de relaties van de terugverwijzingen
			DhDbObjectTerugVerwijzingen _TerugVerwijzingen = mGebouwModel.GeefAlleTerugVerwijzingen(Instantie.ObjectId);
			if (_TerugVerwijzingen != null)
			{
				for (int _TerugIndex = 0; _TerugIndex < _TerugVerwijzingen.Count; _TerugIndex++)
				{
					DhTerugVerwijzingen _TerugVerwijzing = _TerugVerwijzingen[_TerugIndex];
					for (int _VerwijzerIndex = 0; _VerwijzerIndex < _TerugVerwijzing.Verwijzers.Count; _VerwijzerIndex++)
					{
						DhItemReferentie _ItemReferentie = _TerugVerwijzing.Verwijzers[_VerwijzerIndex] as DhItemReferentie;
						if (_ItemReferentie != null)
						{
							DhItemOpbouw _Opbouw = mGebouwModel[_ItemReferentie] as DhItemOpbouw;

							if (_Opbouw != null)
							{
								if (String.Compare(_Opbouw.Naam, RelatieNaam, true) == 0)
								{
									bool _InFilter = true;
									if (Klasse != DorviNo.DhDbKlasseEnum.Onbepaald)
									{
										DhInstantie _TerugInstantie = mGebouwModel[_ItemReferentie.ObjectId] as DhInstantie;
										if ((_TerugInstantie != null) && (_TerugInstantie.Klasse != Klasse))
										{
											_InFilter = false;
										}
									}
									if (_InFilter == true)
									{
										_TerugRelatieIdLijst.Add(_ItemReferentie.ObjectId);
									}
								}
							}
						}
					}
				}
			}
			return _TerugRelatieIdLijst;
		}

		private bool BestaatGebouwmodel()
		{
			if (HeeftModelGeopend == false)
			{
				throw new DhException("Er is nog geen gebouwmodel geopend");
			}
			return true;
		}


		public static event MaakInstantieCallback MaakInstantieEvent;
		public delegate DhInstantie MaakInstantieCallback(DhModel magazijnModel, Guid BOID, DhBasisGuidLijst DOIDs, DhInstantiesModel buildingModel);

		public DhInstantie MaakInstantie(DhModel magazijnModel, Guid BOID, DhBasisGuidLijst DOIDs)
		{
			DhInstantie _Instantie = null;
			if (MaakInstantieEvent != null)
			{
				_Instantie = MaakInstantieEvent(magazijnModel, BOID, DOIDs, this);
			}
			else
			{
				DhDbObject _DbObject = magazijnModel[BOID];
				Guid _ObjectId = VoegInstantieToe(_DbObject.ObjectId, DOIDs, null);
				return GeefInstantie(_ObjectId);
			}
			return _Instantie;
		}


		private static ILog mLogger = LogManager.GetLogger<DhInstantiesModel>();
	}
}
