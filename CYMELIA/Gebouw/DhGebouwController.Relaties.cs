using System;
using System.Collections.Generic;
using System.Windows.Forms;

using System.Linq;


using LorsaLin;
using DhObject;
using DhDbData;
using DhGebouwModel;
using DhGeometrie;
using DhGeometrieBewerkingen;
using DhBerichtenService;


using CYMELIA.Diversen;

using DorviNo;



namespace CYMELIA.Gebouw
{
	/// <summary>
	/// Heeft als taak van de DhGebouwModel het afschermen van de te tonen data als gevolg van toepassingkolomdossiers
	/// </summary>
	public partial class DhGebouwController
	{
		#region BouwbesluittoetsenHandlers
        public void HerstelAlleBouwbesluitToetsen()
        {
            // All inactive checks are moved back to the active list, and the inactive list is
            // emptied, so no check is ever in both lists. Calling this again adds nothing further.
            ActieveBouwbesluitToetsen.AddRange(NietActieveBouwbesluitToetsen);
            NietActieveBouwbesluitToetsen.Clear();

            // The model info list is rebuilt as strings from the active checks only when that list
            // exists. It is never created here.
            if (GebouwModelInfo.ActieveBouwbesluitToetsen != null)
            {
                GebouwModelInfo.ActieveBouwbesluitToetsen.Clear();
                foreach (BouwbesluitTypeEnum bouwbesluitType in ActieveBouwbesluitToetsen)
                    GebouwModelInfo.ActieveBouwbesluitToetsen.Add(bouwbesluitType.ToString());
            }

            // The current check is always reset to Gebouw, whatever was active before.
            GebouwModelInfo.HuidigeActieveBouwbesluitToets = BouwbesluitTypeEnum.Gebouw.ToString();
        }

		#endregion BouwbesluittoetsenHandlers


		#region ProjectEvents
		/// <summary>
		/// Sluit met door te geven kolommodel agv gevraagde project sluiten.
		/// </summary>
		public void OnSluitenProject()
		{
			if (SluitProject != null)
			{
                SluitProject(GebouwModelInfo);
			}
		}

		/// <summary>
		/// Toont met door te geven kolommodel agv gevraagde project tonen.
		/// </summary>
		public void OnToonProject()
		{
			if (ToonProject != null)
			{
                ToonProject(GebouwModelInfo);
			}
		}

		/// <summary>
		/// Geeft bij een project dat veranderd is de nieuwe model door.
		/// </summary>
		public void OnProjectVeranderd()
		{
			if (ProjectVeranderd != null)
			{
				ProjectVeranderd(GebouwModelInfo);
			}
		}

		/// <summary>
		/// Ververst in het controller de layout zodat alles regenerated wordt.
		/// </summary>
		public void Update()
		{
			if (Ververs != null)
			{
				Ververs();
			}
		}
		#endregion ProjectEvents

		#region Toon Eigenschappen
		/// <summary>
		/// Starts the toon eigenschappen verzoek.
		/// </summary>
		/// <param name="InstantieId">The instantie id.</param>
		public void StartToonEigenschappenVerzoek(Guid InstantieId)
		{
            //als InstantieId == Guid.Empty dan null je het geselecteerde object,
            //aangezien niets is geselecteerd dan stuur je null naar mainForm
            if (InstantieId == Guid.Empty)
            {
                if (ToonEigenschappenVerzoek != null)
                    ToonEigenschappenVerzoek(null);

                return;
            }

            if (SuspendSelection)
            {
                return;
            }

			if (ToonEigenschappenVerzoek != null)
			{
				DhInstantie instantie = GebouwModel.GeefInstantie(InstantieId);

				if (instantie != null)
				{
                    // Showing the properties must not count as a change to the model, so the
                    // change status is saved before the request and restored after it.
                    LorsaLin.eWijzigStatus wijzigStatusVooraf = GebouwModel.GeefModelWijzigStatus();
					ToonEigenschappenVerzoek(instantie);
					GebouwModel.ZetModelWijzigStatus(wijzigStatusVooraf);
				}
			}
		}
        #endregion Toon Eigenschappen

        #region Lees
        /// <summary>
        /// Kijkt uit het bouwbesluit of het een gebouw een elementtype heeft die verbonden wordt met het gebouw.cfg opgegegeven type
        /// Indien niet wordt gekeken in het Ontwerp model of het wel een omgeving anders is, raakt je niks kwijt maar kan wel
        /// van de fouten.
        /// </summary>
        /// <param name="instantieId">The instantie id.</param>
        /// <returns></returns>
        public bool IsRootElement(Guid instantieId)
        {
            // Unknown ids are not root elements. Of the allowed types, only an instance that the
            // regulation service sees as an environment or a building qualifies.
            if (!GebouwModel.BestaatInstantie(instantieId))
            {
                return false;
            }

            DhDbKlasseEnum instantieType = GebouwModelInfo.GebouwModel.GeefInstantieType(instantieId);
            if (instantieType == DhDbKlasseEnum.RuimteGroepObject ||
                instantieType == DhDbKlasseEnum.VoorzieningInstallatieObject ||
                instantieType == DhDbKlasseEnum.GebouwObject)
            {
                return (RegelgevingDienst.IsOmgeving(GebouwModel, instantieId) || RegelgevingDienst.IsGebouw(GebouwModel, instantieId));
            }
            return false;
        }

        /// <summary>
        /// Bepaald of een type instantie een rootelementinstantie is.
        /// </summary>
        /// <param name="KlasseEnum">The klasse enum.</param>
        /// <returns></returns>
        public bool IsRootElement(DhDbKlasseEnum KlasseEnum)
        {
            // This type-only check also accepts GebouwObject and RuimteGroepObject, but unlike the
            // id overload it does not accept VoorzieningInstallatieObject.
            if (KlasseEnum == DhDbKlasseEnum.RuimteGroepObject
                || KlasseEnum == DhDbKlasseEnum.GebouwObject)
                return true;

            return false;
        }

        /// <summary>
        /// Verplaatst een instantie boom.
        /// Wanneer de instantieboom a) nieuw in het gebouwmodel komt of b) er al in zit, dan wordt de (sub-) instantie gewist uit
        /// het model die wordt opgetild.
        /// Als kopie wordt eerst het bronmodel (aka het model waar de (sub) instantie in opzit) uitgelezen. Vervolgens 
        /// worden alle instanties die in de boom zitten van het nieuwe gebouwmodel opnieuw geinstantieerd omdat deze anders
        /// met dezelfde guid in het bronmodel en in het doelmodel zouden zitten 
        /// </summary>
        /// <param name="instantie">The instantie.</param>
        public DhInstantie VerplaatsInstantieBoomOfKopieerBinnenGebouwmodel(DhInstantie instantie)
        {

            if (instantie == null)
            {
                return null;
            }

            // When the tree is already in this model it is copied, so that the new instances get
            // their own guids. A tree from outside this model is moved instead.
            if (GebouwModel.BestaatInstantie(instantie.ObjectId))
            {
                //Kopieer
                mLaatstToegevoegdeInstantie = GebouwModel.KopieerInstantieBoom(instantie);
            }
            else
            {
                //Verplaats.
                Dictionary<Guid, Guid> opgehaaldeInstanties = new Dictionary<Guid, Guid>();
                // Each pair maps the guid of an instance in the fetched tree (Key) to the guid of
                // the new instance in this model (Value).
                DhInstantie verplaatstInstantie = GebouwModel.KopieerInstantieBoom(instantie, out opgehaaldeInstanties);

                // Controleer of wel alle instanties voldoen, anders zal de lokatie niet goed worden weergegeven.
                foreach (KeyValuePair<Guid, Guid> verplaatstInstantieId in opgehaaldeInstanties)
                {
                    // Every new instance without a location gets an empty 0D location, so that it
                    // can still be shown.
                    if (GebouwModelInfo.GebouwModel.GeefInstantieLokatie(verplaatstInstantieId.Value) == null)
                    {
                        GebouwModelInfo.GebouwModel.WijzigInstantieLokatie(verplaatstInstantieId.Value, new DhGe0DElement());
                    }

					// Zorg dat het element niet meer in het magazijn zit
					/* Tevens voor alle nieuw toegevoegd instanties de lokatie onderzoeken en indien
					 * ontbreekt een default toewijzen. Daarnaast alle huidige kopieinstantie ids
					 * die in het magazijn aanwezig zijn eruit wissen
					 */ 
					if (Zoektocht.ProjectMagazijn.BestaatInstantie(verplaatstInstantieId.Key))
					{
						// Once the tree has been moved, its source instances are removed from the
						// project warehouse, so that they are not in both places.
						InstantieManager.WisInstantie(verplaatstInstantieId.Key);
					}
                }
                mLaatstToegevoegdeInstantie = verplaatstInstantie;
            }

			// The model is marked as changed both after a copy and after a move.
			GebouwModelInfo.WijzigStatus = LorsaLin.eWijzigStatus.DhGewijzigd;
            return mLaatstToegevoegdeInstantie;
		}

		/// <summary>
		/// Geeft de laatst toegevoegde instantie terug.
		/// </summary>
		/// <returns></returns>
		public DhInstantie LaatstToegevoegdeInstantie()
		{
			return mLaatstToegevoegdeInstantie;
		}


		/// <summary>
		/// Geeft aan of de instantie relaties onderhoud of niet.
		/// </summary>
		/// <param name="InstantieId">The instantie id.</param>
		/// <returns></returns>
		public bool HeeftRelaties(Guid InstantieId)
		{

			return (GeefRelaties(InstantieId).Count > 0);
		}

        /// <summary>
        /// Geeft true indien de opgegeven instantie ouders heeft.
        /// </summary>
        /// <param name="instantieId">The instantie id.</param>
        /// <returns></returns>
        public bool HeeftOuders(Guid instantieId)
        {
            return (GeefGebouwModelOudersInstantie(instantieId).Count > 0);
        }

		/// <summary>
		/// Geeft aan of twee instanties een subrelatie hebben.
		/// </summary>
		/// <param name="parentId">The parent id.</param>
		/// <param name="childId">The child id.</param>
		/// <returns></returns>
		public bool HebbenInstantiesRelatie(Guid parentId, Guid childId)
		{
			// The empty guid on either side never counts as a relation, and the model is not
			// consulted.
			if (parentId == Guid.Empty || childId == Guid.Empty)
			{
				return false;
			}

			return GebouwModel.HebbenInstantiesErgensRelatie(parentId, childId);
		}

		/// <summary>
		/// Geeft aan of twee instanties een vluchtdeur ruimte instantie zijn.
		/// </summary>
		/// <param name="parentId">The parent id.</param>
		/// <param name="childId">The child id.</param>
		/// <returns></returns>
		public bool HebbenInstantiesVluchtdeurRuimteRelatie(Guid parentId, Guid childId)
		{
			if (parentId == Guid.Empty || childId == Guid.Empty)
			{
				return false;
			}

			return GebouwModel.HebbenInstantiesRelatie(parentId, cRelatieVluchtdeurRuimte, childId);
		}

        /// <summary>
        /// Geeft aan of twee instanties een vluchtdeur ruimte instantie zijn.
        /// </summary>
        /// <param name="parentId">The parent id.</param>
        /// <param name="childId">The child id.</param>
        /// <returns></returns>
        public bool HebbenInstantiesVluchtdeurSubBCRelatie(Guid parentId, Guid childId)
        {
            if (parentId == Guid.Empty || childId == Guid.Empty)
            {
                return false;
            }

            return GebouwModel.HebbenInstantiesRelatie(parentId, cRelatieVluchtdeurSubBC, childId);
        }

        /// <summary>
        /// Geeft aan of twee instanties een vluchtdeur ruimte instantie zijn.
        /// </summary>
        /// <param name="parentId">The parent id.</param>
        /// <param name="childId">The child id.</param>
        /// <returns></returns>
        public bool HebbenInstantiesVluchtdeurBeschermdSubBCRelatie(Guid parentId, Guid childId)
        {
            if (parentId == Guid.Empty || childId == Guid.Empty)
            {
                return false;
            }

            return GebouwModel.HebbenInstantiesRelatie(parentId, cRelatieVluchtdeurBeschermdSubBC, childId);
        }


        /// <summary>
        /// Deze method haal de in het gebouwmodel geselecteerde subinstantieinstanties op, die indien de eventuele
        /// die bij het bouwbesluit horen zijn opgenomen de eerste instantie is.
        /// </summary>
        /// <param name="childId">The child id.</param>
        /// <returns></returns>
        public DhBasisGuidLijst GeefSubInstantieInstanties(Guid childId)
        {
            DhBasisGuidLijst relaties = new DhBasisGuidLijst();

            // detecteer eerst subbouwdeel-, subrooster,- subruimte- en sub installatie instanties
            relaties = GebouwModel.GeefSubInstantieInstanties(childId, GebouwModelDataExtractor.GeefParentKlasseType(GebouwModel, childId));

            // The escape-door relations are added only for the fire check, and only for a
            // BouwDeelObject. For every other case the result holds the ordinary sub-instances
            // alone.
            if (BouwbesluitType == BouwbesluitTypeEnum.Brand &&
                GebouwModelInfo.GebouwModel.GeefInstantieType(childId) == DhDbKlasseEnum.BouwDeelObject)
            {
                DhBasisGuidLijst deurRelaties = GebouwModel.GeefSubInstantieInstanties(childId, GebouwModelDataExtractor.GeefParentKlasseType(GebouwModel, childId), cRelatieVluchtdeurRuimte);
                DhBasisGuidLijst deurSubBCRelaties = GebouwModel.GeefSubInstantieInstanties(childId, GebouwModelDataExtractor.GeefParentKlasseType(GebouwModel, childId), cRelatieVluchtdeurSubBC);
                DhBasisGuidLijst deurBeschermdSubBCRelaties = GebouwModel.GeefSubInstantieInstanties(childId, GebouwModelDataExtractor.GeefParentKlasseType(GebouwModel, childId), cRelatieVluchtdeurBeschermdSubBC);
                relaties.AddRange(deurRelaties);
                relaties.AddRange(deurSubBCRelaties);
                relaties.AddRange(deurBeschermdSubBCRelaties);
            }

            return relaties;
        }

        /// <summary>
        /// Geeft de relaties die onderhouden moeten worden in relatie tot een instantie in het gebouwmodel
        /// </summary>
        /// <param name="InstantieId">The instantie id.</param>
        /// <returns></returns>
        public DhBasisGuidLijst GeefRelaties(Guid InstantieId)
        {
            DhBasisGuidLijst relaties = new DhBasisGuidLijst();

            DhDbKlasseEnum instantieType = GebouwModel.GeefInstantieType(InstantieId);

            if (instantieType == DhDbKlasseEnum.GebouwObject)
            {
                relaties = GebouwModel.GeefGebouwRuimtegroepen(InstantieId);

                // The building items for common walls, facades, layouts and roofs are added only
                // in a design model.
                if (GebouwModel.ModelType == InstantiesModelType.Klassiek)
                {
                    DhInstantie instantie = GebouwModel.GeefInstantie(InstantieId);

                    VoegtoeInstantieVanItem(relaties, instantie, GalreLin.StructureItem.BuildingCommonWalls);
                    VoegtoeInstantieVanItem(relaties, instantie, GalreLin.StructureItem.BuildingFacades);
                    VoegtoeInstantieVanItem(relaties, instantie, GalreLin.StructureItem.BuildingLayouts);
                    VoegtoeInstantieVanItem(relaties, instantie, GalreLin.StructureItem.BuildingRoofs);
                }

                relaties.AddRange(GebouwModel.GeefGebouwConstructies(InstantieId, "stramien constructies"));
            }

            // This chain starts a new if, so it does not follow on from the GebouwObject branch
            // above. A GebouwObject never matches any type here, so its relations are kept.
            if (instantieType == DhDbKlasseEnum.BouwDeelGroepObject)
            {
                relaties = GebouwModel.GeefBouwdeelgroepSubBouwdeelgroepen(InstantieId, false);
                relaties.AddRange(GebouwModel.GeefBouwdeelgroepBouwdelen(InstantieId));
            }
            else if (instantieType == DhDbKlasseEnum.RuimteGroepObject)
            {
                relaties = GebouwModel.GeefRuimtegroepSubRuimtegroepen(InstantieId);
                DhBasisGuidLijst ruimtes = GebouwModel.GeefRuimtegroepRuimtes(InstantieId);
                relaties.AddRange(ruimtes);
                DhBasisGuidLijst aktiviteiten = GebouwModel.GeefRuimtegroepAktiviteiten(InstantieId);
                relaties.AddRange(aktiviteiten);
            }
            else if (instantieType == DhDbKlasseEnum.AktiviteitObject)
            {
                relaties = GebouwModel.GeefAktiviteitPersonen(InstantieId);
            }
            else if (instantieType == DhDbKlasseEnum.RuimteObject)
            {
                relaties = GebouwModelDataExtractor.GeefRuimteConstructieGatKnooplijnBouwdelen(GebouwModel, InstantieId, false);

                    DhBasisGuidLijst constructies = GebouwModel.GeefRuimteConstructies(InstantieId);
                    relaties.AddRange(constructies);
                    DhBasisGuidLijst ruimteonderdelen = GebouwModel.GeefRuimteOnderdelen(InstantieId);
                    relaties.AddRange(ruimteonderdelen);

                DhBasisGuidLijst subInstallaties = GebouwModel.GeefInstantieSubInstanties(InstantieId, DhDbKlasseEnum.VoorzieningInstallatieObject);
                relaties.AddRange(subInstallaties);

                DhBasisGuidLijst rasters = GebouwModel.GeefInstantieSubInstanties(InstantieId, DhDbKlasseEnum.RoosterObject);
                relaties.AddRange(rasters);
            }
            else if (instantieType == DhDbKlasseEnum.ConstructieObject)
            {
                // Gaps and knot lines are added after the initial list, which already holds the
                // knot lines, so knot line ids can appear twice. No duplicates are removed here or
                // in the ConstructieGatObject branch.
                relaties = GebouwModelInfo.GebouwModel.GeefConstructieGatKnooplijnen(InstantieId);
                DhBasisGuidLijst constructiegaten = GebouwModelInfo.GebouwModel.GeefConstructieGaten(InstantieId);
                relaties.AddRange(constructiegaten);
                DhBasisGuidLijst knooplijnen = GebouwModelInfo.GebouwModel.GeefConstructieGatKnooplijnen(InstantieId);
                relaties.AddRange(knooplijnen);
                DhBasisGuidLijst ruimtes = GebouwModelDataExtractor.GeefRuimteConstructieGatKnooplijnBouwdelen(GebouwModelInfo.GebouwModel, InstantieId, true);
                relaties.AddRange(ruimtes);
                DhBasisGuidLijst subInstallaties = GebouwModelInfo.GebouwModel.GeefInstantieSubInstanties(InstantieId, DhDbKlasseEnum.VoorzieningInstallatieObject);
                relaties.AddRange(subInstallaties);
                DhBasisGuidLijst vullingBgs = GebouwModelInfo.GebouwModel.GeefConstructieBouwdeelgroepen(InstantieId, "vulling", false);
                relaties.AddRange(vullingBgs);
            }
            else if (instantieType == DhDbKlasseEnum.ConstructieGatObject)
            {
                relaties = GebouwModelInfo.GebouwModel.GeefConstructieGatKnooplijnen(InstantieId);
                DhBasisGuidLijst knooplijnen = GebouwModelInfo.GebouwModel.GeefConstructieGatKnooplijnen(InstantieId);
                relaties.AddRange(knooplijnen);
            }
            else if (instantieType == DhDbKlasseEnum.BouwDeelObject)
            {
                relaties = GebouwModelInfo.GebouwModel.GeefBouwdeelOnderdelen(InstantieId);
            }
            else if (instantieType == DhDbKlasseEnum.KnooplijnObject)
            {
                relaties = GebouwModelInfo.GebouwModel.GeefKnooplijnOnderdelen(InstantieId);
            }
            else if (instantieType == DhDbKlasseEnum.OnderdeelObject)
            {
                relaties = GebouwModelInfo.GebouwModel.GeefOnderdeelMaterialen(InstantieId);
                DhBasisGuidLijst onderdelen = GebouwModelInfo.GebouwModel.GeefOnderdeelSubOnderdelen(InstantieId);
                relaties.AddRange(onderdelen);
            }

            // An unknown or unsupported type returns an empty list, so HeeftRelaties returns false
            // for it.
            return relaties;
        }

        private void VoegtoeInstantieVanItem(DhBasisGuidLijst lijst, DhInstantie inst, Guid itemid)
        {
            // A missing item, or one that is not a DhItemOpbouw, adds nothing to the list.
            DhItemOpbouw relaItem = inst.GeefItem(itemid) as DhItemOpbouw;

            if (relaItem != null && relaItem.Relatie != null)
            {
                for (int i = 0; i < relaItem.Relatie.Count; i++)
                    lijst.Add(relaItem.Relatie[i]);
            }
        }

        #endregion Lees

        /// <summary>
        /// Zet geometrie op een instantie die gegeven is. 
        /// </summary>
        /// <param name="instantie">The instantie.</param>
        /// <param name="geometrieString">The geometrie string.</param>
        public void ZetLokatieGeometrie(DhInstantie instantie, string geometrieString)
        {
            // No PAID and no file name, so the measurement carries neither.
            ZetLokatieGeometrie(instantie, geometrieString, string.Empty, string.Empty);
        }

        /// <summary>
        /// Zet lokatie geometrie.
        /// </summary>
        /// <param name="instantie">The instantie.</param>
        /// <param name="geometrieString">The geometrie string.</param>
        /// <param name="paid">The paid.</param>
        /// <param name="bestandsnaam">The bestandsnaam.</param>
        public void ZetLokatieGeometrie(DhInstantie instantie, string geometrieString, string paid, string bestandsnaam)
        {
            // The geometry string is turned into content for this instance. The rest of the method
            // relies on the result not being null, and only its Container is read.
            DhGeInhoud geometrie = MeetUtils.InstantieXmlNaarGeometrie(instantie, geometrieString);

            List<DhMeetwaarde> meetwaardes = new List<DhMeetwaarde>();
            DhMeetwaarde meetwaarde = new DhMeetwaarde();
            meetwaarde.Inhoud = geometrie;
            meetwaarde.GemetenWaardeAlsString = string.Empty;
            meetwaarde.GemetenWaardeAlsDouble = 0;
            // A PAID is attached only when one is given. The overload with two arguments always
            // passes an empty string, so it never attaches one.
            if (!string.IsNullOrEmpty(paid))
            {
                meetwaarde.VoegPAIDToe(paid);
            }

            double gemetenWaarde = 0;
            double Oppervlakte = 0;
            // The factor divides the raw measured value into the reported unit. It stays 1000000
            // for areas and becomes 1000000000 when an extrusion sets a volume, so an area of
            // 3,000,000 is reported as 3.
            int factor = 1000000;
            DhBerichtenService.DhBerichtMeetVerzoekNaarApplicatie.eTeMetenWaarde teMetenWaarde = DhBerichtenService.DhBerichtMeetVerzoekNaarApplicatie.eTeMetenWaarde.DhOppervlakte;
            meetwaardes.Add(meetwaarde);

            if (geometrie.Container != null)
            {
                DhGeGeometrie opMaat = new DhGeGeometrie();
                DhGe3DElement vertex = new DhGe3DElement();


                DhGeGeometrie container = geometrie.Container;

                // Each element of the displayed model overwrites Oppervlakte, factor and
                // teMetenWaarde. When there are several elements, the last area or extrusion
                // decides what is measured, and with what factor.
                if (container.Model2D5.Count > 0)
                {
                    DhGeElementen bestaandeMd = container.Model2D5.GeefAfbeeldModel();

                    for (int teller = 0; teller < bestaandeMd.Count; teller++)
                    {
                        if (bestaandeMd[teller] is DhGe1DElement)
                        {
                            DhGe1DElement viac = bestaandeMd[teller] as DhGe1DElement;
                            // The polyline must be closed before it can form a polygon whose area
                            // can be computed.
                            viac.Polylijn.Sluit();
                            DhGePolygoon polyg = new DhGePolygoon(viac.Polylijn);

                            // A closed polyline that encloses less than the point tolerance ends
                            // the method at once. Nothing is stored, not even elements that were
                            // already collected, so the instance keeps its previous location and
                            // measurement data.
                            if (polyg.Oppervlakte() < DhGePunt.PuntTolerantie)
                            {
                                return;
                            }

                            DhGeOppervlak opp = new DhGeOppervlak(polyg);
                            vertex.Buitenkant.Add(opp);
                        }

                        if (bestaandeMd[teller] is DhGe2DElement)
                        {
                            DhGe2DElement toVertex = bestaandeMd[teller] as DhGe2DElement;
                            vertex.Buitenkant.Add(toVertex.Oppervlak);
                            Oppervlakte = toVertex.Oppervlak.Oppervlakte();
                            factor = 1000000;
                            teMetenWaarde = DhBerichtenService.DhBerichtMeetVerzoekNaarApplicatie.eTeMetenWaarde.DhOppervlakte;
                        }
                        else if (bestaandeMd[teller] is DhGe3DExtrusie)
                        {
                            // Only the base area of an extrusion is measured; multiplying it by
                            // 1000 turns the area into a volume for a fixed height of 1000 units.
                            // For example, a base of 2,000,000 becomes 2,000,000,000, which the
                            // volume factor of 1000000000 below scales back to 2.
                            DhGe3DExtrusie uitvlak = bestaandeMd[teller] as DhGe3DExtrusie;
                            Oppervlakte = uitvlak.Basis.Oppervlakte();
                            Oppervlakte *= 1000;
                            // For a verblijfsruimte the whole extrusion takes the place of the
                            // collected vertex, and any faces gathered from earlier elements are
                            // dropped. For any other instance only the outer faces of the
                            // extrusion are added to the collected faces.
                            if (!this.IsVerblijfsruimte(instantie.ObjectId))
                            {
                                for (int o = 0; o < uitvlak.Buitenkant.Oppervlakken.Count; o++)
                                    vertex.Buitenkant.Oppervlakken.Add(uitvlak.Buitenkant.Oppervlakken[o]);
                            }
                            else
                            {
                                vertex = uitvlak;
                            }

                            factor = 1000000000;
                            teMetenWaarde = DhBerichtenService.DhBerichtMeetVerzoekNaarApplicatie.eTeMetenWaarde.DhInhoud;
                        }
                        else if (bestaandeMd[teller] is DhGeMassiefElement)
                        {
                            // Solid elements are passed through as they are, next to the single
                            // collected vertex, and nothing is measured from them.
                            opMaat.Model2D5.Add(bestaandeMd[teller]);
                        }
                    }

                    meetwaarde.TeMetenWaarde = teMetenWaarde;
                    // An empty vertex is left out, so a location is written only when at least one
                    // face or solid element was found.
                    if (vertex.Buitenkant.Oppervlakken.Count > 0)
                    {
                        opMaat.Model2D5.Add(vertex);
                    }
                }

                if (opMaat != null && opMaat.Model2D5.Count > 0)
                {
                    List<OptelItem> optelDatas = new List<OptelItem>();
                    List<OptelItem> uitslaanOptelDatas = null;

                    OptelItem item = new OptelItem(meetwaardes, gemetenWaarde, Oppervlakte,
                                                        bestandsnaam, instantie.ObjectId.ToString(),
                                                        factor, teMetenWaarde, DhBerichtenService.DhBerichtMeetVerzoekNaarApplicatie.eTeMetenWaardeType.BuitenBegrenzing);

                    optelDatas.Add(item);

                    // The total is computed from this single item and then written back into the
                    // item, so the serialized measurement data contains the final value.
                    gemetenWaarde = MeetUtils.TotaalWaarde(optelDatas, teMetenWaarde);
                    item.Waarde = gemetenWaarde;

                    string serialData = OptelItemSerializer.SerializeNaarXML(optelDatas, uitslaanOptelDatas, instantie.ObjectId.ToString(), factor, teMetenWaarde, DhBerichtenService.DhBerichtMeetVerzoekNaarApplicatie.eTeMetenWaardeType.BuitenBegrenzing);
                    // The measurement data is written before the location geometry itself, and
                    // both use the same instance id.
                    GebouwModel.WijzigInstantieLokatieMeetData(instantie.ObjectId, serialData);
                    
                    // Only the first element of the result is stored as the location. When solids
                    // came before the vertex, that first element is a solid and the vertex is not
                    // stored.
                    DhGeElement gat = opMaat.Model2D5[0];
                    GebouwModel.WijzigInstantieLokatie(instantie.ObjectId, gat);
                }
            }
        }

        private bool VervangOpbouwInstantie(OpbouwboomController.OpbouwTak opbouwTakProfielen, DhObject.DhInstantie opbouwWaarde, 
                                            DhObject.DhInstantie doelInstantie, ResultaatController resController)
        {
            // A default instance currently in the branch is removed from the defaults before it is
            // replaced.
            if (opbouwTakProfielen.Instantie != null)
            {
                if (InstantieManager.IsDefaultInstantie(opbouwTakProfielen.OpbouwItm, opbouwTakProfielen.Instantie))
                {
                    InstantieManager.VerwijderDefaultInstantie(opbouwTakProfielen.OpbouwItm, opbouwTakProfielen.Instantie);              
                }
            }

            ResetDefaultInstanties(opbouwWaarde, doelInstantie);
            // The instance that was replaced is wiped from its own instances model. This method
            // always returns true.
            DhObject.DhInstantie oudeInstantie = opbouwTakProfielen.ZetInstantie(opbouwWaarde, false, true);
            if (oudeInstantie != null)
            {
                InstantieManager.WisInstantie(oudeInstantie.ObjectId, DhGebouwModel.DhInstantiesModel.GeefInstantiesModel(oudeInstantie));
            }

            return true;
        }


        private bool VerwerkOpbouwVervangen(OpbouwboomController.OpbouwTak opbouwTak, DhObject.DhInstantie teMetenInstantie, 
                                            string grondstofDieIkZoek, DhObject.DhInstantie watZoekenWe = null)
        {
            bool ok = false;
            
            if (opbouwTak == null)
            {
                return ok;
            }
            
            List<DOSel> zoekInfo = new List<DOSel>();
            ResultaatController resController = new ResultaatController();
            resController.WisOudeProjectInstanties = true;
            ZoekController zoekCtrl = new ZoekController(opbouwTak.OpbouwDO.ID, opbouwTak.OpbouwItm.ObjectId, zoekInfo, false);

            List<Guid> activeBOTs = new List<Guid>();
            List<BOTInfo> bots = new List<BOTInfo>();
            
            // The standard search uses the full BOT tree, and the build-up search uses only the
            // BOTs of the active EBOs. Otherwise the list stays empty.
            if (zoekCtrl.IsStandaardZoekController)
            {
                bots = BOTInfo.BOTDOTDOBoom;
            }
            else if (zoekCtrl.IsOpbouwZoekController)
            {
                bots = zoekCtrl.GeefBOTsVanActieveEBOs();
            }
            activeBOTs = bots.ConvertAll((ConvBOT) => { return ConvBOT.ID; });
            
            List<EBOVerzInfo> actieveTaken = zoekCtrl.GeefActieveEBOs(activeBOTs);
            zoekCtrl.Sorteer(actieveTaken);
            
            foreach (EBOVerzInfo tak in actieveTaken)
            {
                foreach (EBOVerzInfo.EBOInfo ebo in tak.EBOs)
                {
                    // An explicit instance takes precedence, and it is matched on its source
                    // reference. The text search is used only when no instance is given.
                    if (watZoekenWe != null)
                    {
                        if (ebo.BOID == watZoekenWe.BronVerwijzing)
                        {
                            DhObject.DhInstantie nieuwgrondofInstantie = InstantieManager.MaakInstantie(Zoektocht.Model, ebo,
                                                            DhGebouwModel.DhInstantiesModel.GeefInstantiesModel(teMetenInstantie));

                            if (!VervangOpbouwInstantie(opbouwTak, nieuwgrondofInstantie, teMetenInstantie, resController))
                            {
                                continue;
                            }
                            
                            ok = true;
                            // The break leaves only the inner loop, so later tasks are still
                            // searched and can replace the branch again.
                            break;
                        }
                    }
                    else if (grondstofDieIkZoek != null)
                    {
                        // The EBO text is lowercased before the comparison, but the search term is
                        // not. An uppercase search term therefore never matches.
                        if (ebo.ToString().ToLower().Contains(grondstofDieIkZoek))
                        {
                            DhObject.DhInstantie watZoekenWeInstantie = InstantieManager.MaakInstantie(Zoektocht.Model, ebo,
                                                            DhGebouwModel.DhInstantiesModel.GeefInstantiesModel(teMetenInstantie));

                            if (VervangOpbouwInstantie(opbouwTak, watZoekenWeInstantie, teMetenInstantie, resController))
                            {
                                ok = true;
                                break;
                            }
                        }
                    }
                }
            }
            
            return ok;
        }
    }
}
