using System;
using System.Collections.Generic;
using System.Linq;

using LorsaLin;

using DhGebouwModel;

using DhObject;
using DorviNo;


using DhGeometrie;

using DhBerichtenService;

#region ISSO toevoegen
using Common.Logging;
#endregion

using CYMELIA.Diversen;
using CYMELIA.RegelgevingDienst;

namespace CYMELIA.Gebouw
{
    /// <summary>
    /// De CYMELIA controller voegt functionaliteit toe aan het DhGebouwModel. 
    /// </summary>
    /// <remarks>
    /// Het houdt onder andere het 3D gebouwmodel up-to-date.
    /// <br/>
    /// Tevens verwerkt het metingen en plaatst de 
    /// meetgegevens in de juiste instantie van het DhGebouwModel. 
    /// </remarks>
    public partial class DhGebouwController
    {
        #region Geometrie verwerking
        /// <summary>
        /// Neemt een aantal metingen en bouwt met deze metingen een 3D element op.
        /// Binnen dit 3D element wordt het overstek onderscheiden
        /// </summary>
        /// <param name="gemetenInstantie">de instantie waarvan de metingen zijn</param>
        /// <param name="gemetenWaarden">Een lijst met de te verwerken metingen</param>
        /// <param name="element3D">Een 3Delement</param>
        /// <returns>Een boolean die aangeeft of er een extrusie is toegevoegd of niet</returns>
        public bool VerwerkGemetenGeometrie(DhInstantie gemetenInstantie, List<OptelItem> gemetenWaarden, out DhGeometrie.DhGe3DElement element3D)
        {
            #region Toevoegen oppervlakte en voldoen-meting schets (optelitem)

            bool geefVulling = false;

            // A new element with a scale set is always returned through the out argument, even
            // when no measurement adds anything.
            element3D = new DhGe3DElement();
            element3D.SchaalSet = new DhGeSchaalSet(true);
            foreach (OptelItem optelItem in gemetenWaarden)
            {
                // A flat rectangle is built here: X comes from the first item's line length and Y
                // from the second item. For example, start (1,2,0), X 4 and Y 3 give (1,2,0),
                // (5,2,0), (5,5,0) and (1,5,0).
                if ((optelItem.Items.Count == 2 && optelItem.TeMetenWaarde == DhBerichtMeetVerzoekNaarApplicatie.eTeMetenWaarde.Gebied_X_Y) ||
                    (optelItem.Items.Count == 3 && optelItem.TeMetenWaarde == DhBerichtMeetVerzoekNaarApplicatie.eTeMetenWaarde.Hellend_dakvlak_hoeken))
                {
                    //'1-streng' en 'gemeten-matig' waarde heeft een meetwaarde met item type Oppervlak en een meetwaarde met item type Hoek over X-as
                    //'gemeten-ruim' waarde heeft een meetwaarde met item type Oppervlak, een meetwaarde met item type Hoek over X-as en een meetwaarde met item type Hoek over Y-as
                    // (X verwijst naar eerste item van listitem, Y naar tweede item uit de lijst)

                    DhGe1DElement element1D = optelItem.Items[0].Inhoud.Container.Model2D5[0] as DhGe1DElement;
                    // The first item must hold a 1D line. Otherwise this measurement adds nothing.
                    if (element1D != null)
                    {
                        DhGePunt hoeken1 = element1D.Polylijn.PolylijnPunten[0];

                        double lengteElement2 = element1D.Polylijn.Lengte();
                        // The typed value of the second item is used, unless that item has its own
                        // drawn line, in which case the line's length wins.
                        double andereLengteElement = optelItem.Items[1].GemetenWaardeAlsDouble;
                        if (optelItem.Items[1].Inhoud != null && optelItem.Items[1].Inhoud.Container.Model2D5.Count > 0)
                        {
                            DhGe1DElement element12 = optelItem.Items[1].Inhoud.Container.Model2D5[0] as DhGe1DElement;
                            if (element12 != null)
                                andereLengteElement = element12.Polylijn.Lengte();
                        }

                        DhGeOppervlak patchAfgeleid = new DhGeOppervlak(new DhGePolygoon(new DhGePunt[] { 
                        hoeken1,
                        hoeken1 + new DhGePunt(lengteElement2, 0, 0),
                        hoeken1 + new DhGePunt(lengteElement2, andereLengteElement,0),
                        hoeken1 + new DhGePunt(0, andereLengteElement,0) 
                        }));

                        element3D.Buitenkant.Oppervlakken.Add(patchAfgeleid);
                    }
                }
                else if (optelItem.Items.Count == 2 && optelItem.TeMetenWaarde == DhBerichtMeetVerzoekNaarApplicatie.eTeMetenWaarde.Hellend_dakvlak_hoeken)
                {
                    // An overhang only copies its surface and lifts it by the measured value. For
                    // example, a value of 3.2 moves it to z + 3.2.
                    if (GebouwModelDataExtractor.IsOverstek(GebouwModel, gemetenInstantie.ObjectId))
                    {
                        DhGeOppervlak nieuwOppervlak = (optelItem.Items[0].Inhoud.Container.Model2D5[0] as DhGe2DElement).Oppervlak.Copy() as DhGeOppervlak;
                        DhGeTransformatie transformatie = new DhGeTransformatie();
                        transformatie.Verplaats(new DhGePunt(0, 0, optelItem.Items[1].GemetenWaardeAlsDouble));
                        nieuwOppervlak.Transformeer(transformatie);

                        element3D.Buitenkant.Oppervlakken.Add(nieuwOppervlak);
                    }
                    else
                    {
                        DhGe2DElement element = optelItem.Items.First().Inhoud.Container.Model2D5[0] as DhGe2DElement;
                        DhGePunt schuinePnt = ((DhGePolylijn)element.Oppervlak.Buitenkant).GeefStartPunt();
                        // The extrusion height is the larger of the element height and the
                        // measured value. For example, 2.6 and 2.4 give 2.6.
                        double extrusieDikte = element.HoogteInfo != null ?
                            Math.Max(element.HoogteInfo.ElementHoogte, optelItem.Items.Last().GemetenWaardeAlsDouble) :
                            optelItem.Items.Last().GemetenWaardeAlsDouble;

                        DhGe3DExtrusie extrusie = new DhGe3DExtrusie(
                            element.Oppervlak, schuinePnt, new DhGeLijnSegment(schuinePnt, schuinePnt + (DhGePunt)new DhGeRichting(0, 0, extrusieDikte)), new DhGeRichting(1, 0, 0))
                        {
                            HoogteInfo = new DhGeHoogteInfo(0, extrusieDikte),
                        };

                        DhGeTransformatie dakTransformatie = new DhGeTransformatie();

                        // The extrusion is built from z 0 and only then moved up to the reference
                        // height.
                        if (element.HoogteInfo != null)
                            dakTransformatie.Verplaats(new DhGePunt(0d, 0d, element.HoogteInfo.ReferentieHoogte));

                        extrusie.Transformeer(dakTransformatie);

                        //Check voor huidige modellen vanwege begrenzing plat dak met overstekken in ruimte-objecten
                        if (GebouwModelDataExtractor.IsRuimte(GebouwModel, gemetenInstantie.ObjectId))
                        {
                            element3D = extrusie;
                        }
                        else
                        {
                            for (int j = 0; j < extrusie.Buitenkant.Oppervlakken.Count; j++)
                            {
                                DhGeOppervlak vlak = extrusie.Buitenkant.Oppervlakken[j];
                                element3D.Buitenkant.Oppervlakken.Add(vlak);
                            }
                        }
                    }
                }
                else
                {
                    DhMeetwaarde meetWaarde = optelItem.Items.First();

                    if (meetWaarde != null && meetWaarde.Inhoud != null && meetWaarde.Inhoud.Container != null)
                    {
                        DhGeGeometrie container = meetWaarde.Inhoud.Container;

                        if (container.Model2D5.Count > 0)
                        {
                            DhGeElementen elementen = container.Model2D5;
                            for (int j = 0; j < elementen.Count; j++)
                            {
                                // A 1D height measurement gives a rectangle of length times
                                // height, laid in the XY plane at the line's first point.
                                if (elementen[j] is DhGe1DElement && meetWaarde.TeMetenWaarde == DhBerichtMeetVerzoekNaarApplicatie.eTeMetenWaarde.hoogte_1D)
                                {
                                    DhGe1DElement ruimtePerimeter = elementen[j] as DhGe1DElement;

                                    DhGePunt hoeken120 = ruimtePerimeter.Polylijn.PolylijnPunten[0];

                                    double lengteElement = ruimtePerimeter.Polylijn.Lengte();
                                    // HoogteInfo must be set on this line, because there is no
                                    // check for null here.
                                    double hoogte = ruimtePerimeter.HoogteInfo.ElementHoogte;

                                    DhGeOppervlak patchAfgeleid = new DhGeOppervlak(new DhGePolygoon(new DhGePunt[] { 
                                    hoeken120,
                                    hoeken120 + new DhGePunt(lengteElement, 0, 0),
                                    hoeken120 + new DhGePunt(lengteElement, hoogte,0),
                                    hoeken120 + new DhGePunt(0, hoogte,0) 
                                }));

                                    element3D.Buitenkant.Oppervlakken.Add(patchAfgeleid);
                                }
                                if (elementen[j] is DhGe2DElement)
                                {
                                    DhGe2DElement element = elementen[j] as DhGe2DElement;
                                    element3D.Buitenkant.Add(element.Oppervlak);
                                }
                                else if (elementen[j] is DhGe3DElement)
                                {
                                    DhGe3DElement element = elementen[j] as DhGe3DElement;
                                    // Only the last 3D element decides the return value. A later
                                    // non-extrusion sets it back to false.
                                    geefVulling = element is DhGe3DExtrusie;

                                    if (GebouwModelDataExtractor.IsRuimte(GebouwModel, gemetenInstantie.ObjectId))
                                    {
                                        element3D = element;
                                    }
                                    else
                                    {
                                        for (int j2 = 0; j2 < element.Buitenkant.Oppervlakken.Count; j2++)
                                        {
                                            DhGeOppervlak vlak = element.Buitenkant.Oppervlakken[j2];
                                            element3D.Buitenkant.Oppervlakken.Add(vlak);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            #endregion

            return geefVulling;
        }

        /// <summary>
        /// Neemt een aantal metingen en bouwt met deze metingen een 3D element op.
        /// </summary>
        /// <param name="gemetenWaarden">Een lijst met de te verwerken metingen</param>
        /// <param name="element3D">Een 3Delement</param>
        /// <returns>Een boolean die aangeeft of er een extrusie is toegevoegd of niet</returns>
        public bool VerwerkGemetenGeometrie(List<OptelItem> gemetenWaarden, out DhGeometrie.DhGe3DElement element3D)
        {
            #region Toevoegen oppervlakte en voldoen-meting schets (optelitem)

            bool geefVulling = false;

            // Unlike the overload above, this one sets no scale set and never replaces the whole
            // result.
            element3D = new DhGe3DElement();
            foreach (OptelItem optelItem in gemetenWaarden)
            {
                DhMeetwaarde meetWaarde = optelItem.Items.First();

                if (meetWaarde != null && meetWaarde.Inhoud != null && meetWaarde.Inhoud.Container != null)
                {
                    DhGeGeometrie container = meetWaarde.Inhoud.Container;

                    if (container.Model2D5.Count > 0)
                    {
                        DhGeElementen elementen = container.Model2D5;
                        for (int j = 0; j < elementen.Count; j++)
                        {
                            if (elementen[j] is DhGe2DElement)
                            {
                                DhGe2DElement element = elementen[j] as DhGe2DElement;
                                element3D.Buitenkant.Add(element.Oppervlak);
                            }
                            else if (elementen[j] is DhGe3DExtrusie)
                            {
                                DhGe3DExtrusie el = elementen[j] as DhGe3DExtrusie;
                                // Once any extrusion has been seen, the result stays true.
                                geefVulling = true; // Element is altijd Extrusie.
                                for (int j2 = 0; j2 < el.Buitenkant.Oppervlakken.Count; j2++)
                                {
                                    DhGeOppervlak vlak = el.Buitenkant.Oppervlakken[j2];
                                    element3D.Buitenkant.Oppervlakken.Add(vlak);
                                }
                            }
                        }
                    }
                }
            }
            #endregion

            return geefVulling;
        }
        #endregion

        #region Positie verwerking
        /// <summary>
        /// Bepaalt de koppelingen met/tussen de te meten instantie, ruimtes en rekenconstructies op basis van de geometrie opgeslagen bij de te meten instantie, een lijst van gemeten waarden geometrie en de hoogte metingen
        /// De 3D-hoek van de te meten instantie wordt berekent op basis van een lijst van gemeten waarden waarin de referentierichting puntenlijst zit verwerkt
        /// </summary>
        /// <param name="teMetenInstantieId"></param>
        /// <param name="geometrieOptelItems"></param>
        /// <param name="positieOptelItems"></param>
        /// <returns></returns>
        public bool VerwerkPositieMeting(Guid teMetenInstantieId, IEnumerable<OptelItem> geometrieOptelItems, IEnumerable<OptelItem> positieOptelItems)
        {
            bool result = false;

            double hoekLokaal = 0;

            // No position items means the angle stays 0. That 0 is still written below, so an
            // existing angle is overwritten.
            if (positieOptelItems != null && positieOptelItems.Count() > 0)
            {
                // De te meten instantie 
                if (RegelgevingDienst.IsGebouw(GebouwModel, teMetenInstantieId) || RegelgevingDienst.IsRekenconstructie(GebouwModel, teMetenInstantieId))
                {
                    // The angle is rounded to 2 decimals before storing. For example, 37.4567
                    // becomes 37.46.
                    hoekLokaal = GeefAfgerondeWaarde(BepaalHoek(positieOptelItems.ToList()), 2);
                }
            }

            if (RegelgevingDienst.IsGebouw(GebouwModel, teMetenInstantieId) || RegelgevingDienst.IsRekenconstructie(GebouwModel, teMetenInstantieId))
            {
                result = GebouwModel.WijzigInstantieEigenschapWaarde(teMetenInstantieId, "hoek lokaal", hoekLokaal);

                // If the "hoek lokaal" property does not exist on the instance, the same value is
                // written to "noordrichting" instead.
                if (!result) //Backwards compatibility
                {
                    result = GebouwModel.WijzigInstantieEigenschapWaarde(teMetenInstantieId, "noordrichting", hoekLokaal);
                }
            }

            if (GebouwModelDataExtractor.IsKozijn(GebouwModel, teMetenInstantieId) || GebouwModelDataExtractor.IsBinnendeurKozijn(GebouwModel, teMetenInstantieId))
            {
                DhGePolylijn kozijnPositie = GeefPositieInstantie(teMetenInstantieId);

                Guid ruimteOnderdeelVanKozijnIngemetenGebouwId = Guid.Empty;
                List<Guid> buitenRuimtes = new List<Guid>();
                Guid rekenconstructieOBVan2OfMeerRuimtesMetGat = Guid.Empty;
                // Alle ruimtes in het gebouw
                DhBasisGuidLijst ruimteIds = GebouwModel.GeefAlleRuimtes();
                List<Guid> ruimtesMetGatGevonden = new List<Guid>();

                for (int i = 0; i < ruimteIds.Count; i++)
                {
                    Guid ruimteId = ruimteIds[i];

                    // Every outside space is collected so the sweep below can treat it
                    // differently. If several outside spaces are outside-air noise spaces, the
                    // last one found wins.
                    if (GebouwModelDataExtractor.IsBuiten(GebouwModel, ruimteId))
                    {
                        buitenRuimtes.Add(ruimteId);
                        if (RegelgevingDienst.IsLuchtBuitenBuitengeluid(GebouwModel, ruimteId))
                        {
                            ruimteOnderdeelVanKozijnIngemetenGebouwId = ruimteId;
                        }
                    }

                    DhGeometrie.DhGeElement ruimteGeometrie = GebouwModel.GeefInstantieLokatie(ruimteId);
                    // Only spaces with 3D geometry can hold a hole. Spaces with other geometry are
                    // skipped, but they are still collected as outside spaces above.
                    if (kozijnPositie != null && ruimteGeometrie != null && ruimteGeometrie is DhGe3DElement)
                    {
                        List<DhGe3DExtrusie> ruimteExtrusies = GeefExtrusiesRuimte(ruimteGeometrie);

                        if (ruimteExtrusies.Count > 0)
                        {
                            bool gatGevonden = false;
                            int ruimteExtusieIndex = 0;
                            DhGeGeometrie ruimteGeometrieNaarContainer = ruimteGeometrie.NaarContainer();
                            if (ruimteGeometrieNaarContainer == null)
                                ruimteGeometrieNaarContainer = new DhGeometrie.DhGeGeometrie() { };

                            // This do-while loop runs at least once, which is safe because the
                            // list was checked to be non-empty. It stops at the first extrusion
                            // that holds the frame's hole, so each space is linked at most once
                            // for each measurement.
                            do // Alle extrusies in de ruimte langsgaan
                            {
                                #region Controles en toewijzingen
                                var ruimteExtrusieItem = ruimteExtrusies[ruimteExtusieIndex];
                                // The extrusion is added to the space's container before the range
                                // check. That check builds its model on extrusie.NaarContainer().
                                ruimteGeometrieNaarContainer.Model2D5.Add(ruimteExtrusieItem);
                                // gatGevonden only changes when the frame lies within the
                                // extrusion's height range. Otherwise it stays false and the next
                                // extrusion is tried.
                                if (LigtKozijnInVerticaalBereik(teMetenInstantieId, kozijnPositie, ruimteExtrusieItem))
                                {
                                    // Bevat de ruimte het gat van het gekozen kozijn
                                    gatGevonden = GebouwModel.HoortGatBijRuimte(ruimteExtrusieItem, kozijnPositie);
                                }
                                #endregion

                                if (gatGevonden)
                                {
                                    ruimtesMetGatGevonden.Add(ruimteId);
                                    // Hef de relatie op tussen het (misschien) vorige gat en dit (het nieuwe) gat
                                    // En koppel het kozijn aan de juist ruimte
                                    try
                                    {
                                        // These three relations are read before
                                        // MaakEenNieuweRelatieAan, because that call can remove
                                        // all of the frame's relations. They are restored right
                                        // after it, so an escape door keeps its links when it is
                                        // moved to another space.
                                        bool hebbenInstantiesVluchtdeurSubBCRelatieVoorSwitch = HebbenInstantiesVluchtdeurSubBCRelatie(ruimteId, teMetenInstantieId);
                                        bool hebbenInstantiesVluchtdeurBeschermdSubBCRelatieVoorSwitch = HebbenInstantiesVluchtdeurBeschermdSubBCRelatie(ruimteId, teMetenInstantieId);
                                        bool hebbenInstantiesVluchtdeurRuimteRelatieVoorSwitch = HebbenInstantiesVluchtdeurRuimteRelatie(ruimteId, teMetenInstantieId);

                                        // The ref argument is filled with the shared calculation
                                        // construction. From here on, it decides which spaces are
                                        // unlinked below and whether the construction receives the
                                        // frame data.
                                        result = MaakEenNieuweRelatieAan(teMetenInstantieId, ruimteId, ref rekenconstructieOBVan2OfMeerRuimtesMetGat);

                                        if (hebbenInstantiesVluchtdeurSubBCRelatieVoorSwitch)
                                            KoppelVluchtdeurAanSubBC(GebouwModel, ruimteId, teMetenInstantieId);
                                        if (hebbenInstantiesVluchtdeurBeschermdSubBCRelatieVoorSwitch)
                                            KoppelVluchtdeurAanBeschermdSubBC(GebouwModel, ruimteId, teMetenInstantieId);
                                        if (hebbenInstantiesVluchtdeurRuimteRelatieVoorSwitch)
                                            KoppelVluchtdeurAanRuimte(GebouwModel, ruimteId, teMetenInstantieId);
                                    }
                                    catch
                                    {
                                    }
                                }
                                else
                                {
                                    // Spaces without the hole are unlinked only once a shared
                                    // construction is known. Spaces visited before that point are
                                    // handled by the sweep after the loop.
                                    if (rekenconstructieOBVan2OfMeerRuimtesMetGat != Guid.Empty)
                                    {
                                        // Ontkoppel instanties die al gekoppeld waren terwijl ze dat niet meer mogen zijn
                                        OntkoppelInstanties(GebouwModel, ruimteId, rekenconstructieOBVan2OfMeerRuimtesMetGat);
                                    }
                                }
                                ruimteExtusieIndex++;
                            }
                            while (!gatGevonden && ruimteExtusieIndex < ruimteExtrusies.Count);

                        }
                    }
                }

                // This sweep runs only when at least one space holds the hole and a shared
                // construction exists. It removes construction links from spaces that no longer
                // hold the hole.
                if (ruimtesMetGatGevonden.Count > 0 && rekenconstructieOBVan2OfMeerRuimtesMetGat != Guid.Empty)
                {
                    // Verwijder alle relaties behalve de nieuwe als alle ruimtes het gat van de te meten instantie in de geometrie bevatten
                    for (int i = 0; i < ruimteIds.Count; i++)
                    {
                        if (!ruimtesMetGatGevonden.Contains(ruimteIds[i]))
                        {
                            if (HebbenInstantiesRelatie(ruimteIds[i], rekenconstructieOBVan2OfMeerRuimtesMetGat))
                            {
                                // An inside space that is still linked but does not hold the hole
                                // is always unlinked.
                                if (!buitenRuimtes.Contains(ruimteIds[i]))
                                {
                                    // Er is blijkbaar nog een relatie aanwezig van een ruimte die eerder werd gekoppeld maar nu niet meer
                                    OntkoppelInstanties(GebouwModel, ruimteIds[i], rekenconstructieOBVan2OfMeerRuimtesMetGat);
                                }
                                else if (ruimtesMetGatGevonden.Count >= 2)
                                {
                                    // With two or more spaces holding the hole, a linked outside
                                    // space is extra and is unlinked.
                                    OntkoppelInstanties(GebouwModel, ruimteIds[i], rekenconstructieOBVan2OfMeerRuimtesMetGat);
                                }
                                else // Er is 1 ruimte dat het gat bevat en dat is een buitenruimte, de 2e moet hieraan worden toegevoegd als die terwijl geen relatie had, hier de 1e relatie aangezien er nog geen relatie aanwezig is...
                                {
                                    // When only one space holds the hole, the linked outside space
                                    // counts as its second side and is kept.
                                    // ruimteOnderdeelVanKozijnIngemetenGebouwId is cleared so the
                                    // block below does not link it again. Adding to
                                    // ruimtesMetGatGevonden here is safe because the loop runs
                                    // over ruimteIds, not over this list.
                                    ruimtesMetGatGevonden.Add(ruimteIds[i]);
                                    // De res-construcnr moet weer los...
                                    ruimteOnderdeelVanKozijnIngemetenGebouwId = Guid.Empty;
                                }
                            }
                        }
                    }
                }

                // Hef de koppeling naar de eerste 'buitenruimte' op als deze per ongeluk als eerste is gevonden omdat de rekenconstructie al aanwezig was
                // Deze buitenruimte moet dus als laatst worden gekoppeld, we doen het eerst verbreken
                if (ruimtesMetGatGevonden.Count == 1 && ruimteOnderdeelVanKozijnIngemetenGebouwId != Guid.Empty && !HebbenInstantiesRelatie(ruimteOnderdeelVanKozijnIngemetenGebouwId, rekenconstructieOBVan2OfMeerRuimtesMetGat))
                {
                    // Alle relaties zijn  verbroken om mogelijke fouten te verhelpen zal hier als laatst de correcte relatie worden aangemaakt als deze de eerste was, het gat zit in de ruimte maar niet in de construcnr
                    if (KoppelInstanties(GebouwModel, ruimteOnderdeelVanKozijnIngemetenGebouwId, rekenconstructieOBVan2OfMeerRuimtesMetGat))
                    {
                        result = true;
                    }
                }

                // Borstweringshoogte bepalen
                UpdateBorstweringshoogte(teMetenInstantieId, MeetUtils.KozijnGat(geometrieOptelItems));

                if (GebouwModelDataExtractor.IsKozijn(GebouwModel, teMetenInstantieId) || RegelgevingDienst.IsBinnendeurKozijn(GebouwModel, teMetenInstantieId))
                {
                    // The frame's location and measuring data are copied onto the shared
                    // construction, with the construction id as reference. The measurement is
                    // first deserialized and then serialized again for that reason.
                    if (rekenconstructieOBVan2OfMeerRuimtesMetGat != Guid.Empty)
                    {
                        // Converteren naar XML en invullen in de rekenconstruct
                        string meetData = GebouwModel.GeefInstantieLokatieMeetData(teMetenInstantieId);
                        DhGeometrie.DhGeElement geomKozijn = GebouwModel.GeefInstantieLokatie(teMetenInstantieId);

                        var deserialized = OptelItemSerializer.DeserializeGeometrieEnPositieVanXML(meetData);
                        var geometrieOptelItems2 = deserialized.Item1.ToList();
                        var positieOptelItems2 = deserialized.Item2.ToList();

                        meetData = OptelItemSerializer.SerializeNaarXML(
                            geometrieOptelItems2,
                            positieOptelItems2,
                            rekenconstructieOBVan2OfMeerRuimtesMetGat.ToString(),
                            1000000,
                            DhBerichtMeetVerzoekNaarApplicatie.eTeMetenWaarde.Gebied_X_Y,
                            DhBerichtMeetVerzoekNaarApplicatie.eTeMetenWaardeType.terugkoppeling);

                        GebouwModel.WijzigInstantieLokatie(rekenconstructieOBVan2OfMeerRuimtesMetGat, geomKozijn);
                        GebouwModel.WijzigInstantieLokatieMeetData(rekenconstructieOBVan2OfMeerRuimtesMetGat, meetData);

                        DhItem eigenschapRC = GebouwModel.GeefInstantieEigenschap(teMetenInstantieId, "oppervlakte");

                        bool wijziging = false;

                        #region Bij wijziging van de instantie deze veranderingen ook toepassen.
                        if (eigenschapRC != null)
                        {
                            //De oppervlakte van het kozijn wordt in de rekenconstructie geschreven. Dit is logisch maar er zijn op deze manier twee velden met dezelfde eigenschap op dezelfde ruimte (en in de semantiek is er alleen nog 1 bouwbesluit oppervlakte waar wel twee bouwbesluit costructies inkunnen zitten die dezelfde constructeigenschappen kunnen hebben)
                            wijziging = GebouwModel.WijzigInstantieEigenschapWaarde(rekenconstructieOBVan2OfMeerRuimtesMetGat, "bouwbesluit oppervlakte", eigenschapRC.Waarde);
                        }
                        // This recursive call runs with the construction's id. It writes the
                        // construction's angle from the frame's stored position items, but uses
                        // the geometry items of this call. It goes deeper only while the target
                        // passes the frame check.
                        if (VerwerkPositieMeting(rekenconstructieOBVan2OfMeerRuimtesMetGat, geometrieOptelItems, positieOptelItems2))
                        {
                            wijziging = true;
                        }
                        if (wijziging)
                        {
                            // The change event fires once, when either the area or the position of
                            // the construction has changed.
                            OnInstantieVeranderd(GebouwModel.GeefInstantie(rekenconstructieOBVan2OfMeerRuimtesMetGat));
                        }
                        #endregion

                        // This runs even when nothing changed, so the construction's properties
                        // always follow the frame.
                        UpdateEigenschappenConstructie(rekenconstructieOBVan2OfMeerRuimtesMetGat);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Bepaalt de horizontale en verticale hoek aan de hand van de meetpositie lijst in de meetdata passend bij de instantie en verwerkt deze in het gebouwmodel
        /// metingen op basis van oorspronkelijke en nadere meting indien van toepassing
        /// <param name="instantieId">Ident van de instantie </param>
        ///</summary>
        public bool VerwerkPositieMeting(Guid instantieId)
        {
            // The stored measuring data of the instance provides both the geometry items and the
            // position items.
            var deserialized = OptelItemSerializer.DeserializeGeometrieEnPositieVanXML(GebouwModel.GeefInstantieLokatieMeetData(instantieId));
            var geometrieOptelItems2 = deserialized.Item1.ToList();
            var positieOptelItems = deserialized.Item2.ToList();

            return VerwerkPositieMeting(instantieId, geometrieOptelItems2, positieOptelItems);
        }

        /// <summary>
        /// This returns true only when a new link was made. When the space already has a
        /// construction linked to the frame, nothing is relinked and the result is false. That
        /// construction is still returned through the ref argument.
        /// </summary>
        private bool MaakEenNieuweRelatieAan(Guid teMetenInstantieId, Guid ruimteId, ref Guid gemeenschappelijkeRekenconstructieId)
        {
            bool result = false;

            #region Eerst en vooral alle oude relaties opheffen

            bool heftAlleRelatieOp = false;

            if (HebbenInstantiesRelatie(ruimteId, teMetenInstantieId))
            {
                // The direct link between the space and the instance is removed first. For a
                // frame, the link always runs through a calculation construction.
                heftAlleRelatieOp = OntkoppelInstanties(GebouwModel, ruimteId, teMetenInstantieId, true);
            }
            if (GebouwModelDataExtractor.IsKozijn(GebouwModel, teMetenInstantieId) || RegelgevingDienst.IsBinnendeurKozijn(GebouwModel, teMetenInstantieId))
            {
                // Controleer of ruimte gat bevat waarbij de constructie zit...
                DhBasisGuidLijst ruimteConstructies = GebouwModel.GeefRuimteConstructies(ruimteId);
                int i = 0;
                bool overeenkomstigGat = false;
                // The first construction of the space that is already linked to the frame is taken
                // as the shared one.
                while (!overeenkomstigGat && i < ruimteConstructies.Count)
                {
                    overeenkomstigGat = HebbenInstantiesRelatie(ruimteConstructies[i], teMetenInstantieId);
                    if (overeenkomstigGat)
                    {
                        gemeenschappelijkeRekenconstructieId = ruimteConstructies[i];
                    }
                    i++;
                }

                heftAlleRelatieOp = !overeenkomstigGat;
            }
            else
            {
                // Geen kozijn dus moeten sowieso alle instanties worden ontkoppeld
                heftAlleRelatieOp = true;
            }
            #endregion

            if (heftAlleRelatieOp)
            {
                #region Bepaal alleenstaande rekenconstructie en verwijder oude binnendeurkoppelingen, vind nieuwe constructie aan de hand van kozijn positie

                if (GebouwModelDataExtractor.IsKozijn(GebouwModel, teMetenInstantieId) || RegelgevingDienst.IsBinnendeurKozijn(GebouwModel, teMetenInstantieId))
                {
                    // Verwijder alle overige relaties
                    string kozijnNaam = string.Empty;
                    DhBasisGuidLijst subInstantie;
                    subInstantie = GebouwModel.GeefSubInstantieInstanties(teMetenInstantieId, DhDbKlasseEnum.Rekenconstructie);
                    for (int i = 0; i < subInstantie.Count; i++)
                    {
                        // Controleren of de te ontkoppelen rekenconstructie niet gelijk is aan de straks te koppelen. 
                        // Indien wel de relatie niet ontkoppelen. 
                        if (gemeenschappelijkeRekenconstructieId != subInstantie[i])
                        {
                            // The name is taken from the first construction that is unlinked. It
                            // is given to a newly created construction, so the frame keeps its
                            // name.
                            if (string.IsNullOrEmpty(kozijnNaam))
                            {
                                kozijnNaam = GeefInstantieNaam(subInstantie[i]);
                            }
                            OntkoppelInstanties(GebouwModel, subInstantie[i], teMetenInstantieId);
                            // Every construction unlinked here is announced as removed to the
                            // InstantieVerwijderen subscribers.
                            OnInstantieVerwijderen(subInstantie[i]);
                        }
                    }
                    DhBasisGuidLijst vluchtdeurSubBCs;
                    vluchtdeurSubBCs = GebouwModel.GeefSubInstantieInstanties(teMetenInstantieId, DhDbKlasseEnum.VluchtdeurSubBC);
                    for (int i = 0; i < vluchtdeurSubBCs.Count; i++)
                    {
                        // Escape door sub-compartment links are removed as well. The caller
                        // restores them from its values read earlier.
                        OntkoppelInstanties(GebouwModel, vluchtdeurSubBCs[i], teMetenInstantieId, true);
                    }

                    // Als geen gemeenschappelijke rekenconstructie is gevonden moet die worden aangemaakt
                    if (gemeenschappelijkeRekenconstructieId == Guid.Empty)
                    {
                        DhObject.DhInstantie newRekenConstructie = DhGebouwModelFactory.MaakInstantie("Rekenconstructie", GebouwModel);

                        if (!string.IsNullOrEmpty(kozijnNaam))
                        {
                            result = WijzigInstantieEigenschapNaamWaarde(newRekenConstructie.ObjectId, kozijnNaam);
                        }
                        gemeenschappelijkeRekenconstructieId = newRekenConstructie.ObjectId;

                        if (KoppelInstanties(GebouwModel, gemeenschappelijkeRekenconstructieId, teMetenInstantieId))
                        {
                            result = true;
                        }
                    }
                    // Ruimte koppelen
                    if (KoppelInstanties(GebouwModel, ruimteId, gemeenschappelijkeRekenconstructieId))
                    {
                        result = true;
                    }
                }
               
                else
                {
                    if (KoppelInstanties(GebouwModel, ruimteId, teMetenInstantieId))
                    {
                        result = true;
                    }
                }
                #endregion
            }
            return result;
        }

        /// <summary>
        /// Controleert op basis van de epuntordinaten en bounding box van de extrusie en een instantie of
        /// een zichtbaar punt van de instantie in het verticale bereik ligt van de extrusie. 
        /// </summary>
        /// <param name="teMetenInstantieId"></param>
        /// <param name="positie"></param>
        /// <param name="extrusie"></param>
        /// <returns></returns>
        private bool LigtKozijnInVerticaalBereik(Guid teMetenInstantieId, DhGePolylijn positie, DhGe3DExtrusie extrusie)
        {
            #region Opschonen validatie vloer en bovenkant raam die soms licht afwijken van elkaar
            ((DhGePolylijn)extrusie.Basis.Buitenkant).Opschonen();
            #endregion

            #region Bounding box ophalen v.h. vlies

            // Adding the extrusion to the temporary model changes its parent. The parent is saved
            // here and put back after the image model is built.
            DhGeObject ruimteParentHolder = extrusie.Parent;
            DhGe3DModel en = new DhGe3DModel() { Parent = extrusie.NaarContainer() };

            en.Add(extrusie);
            DhGe3DModel afbeelModel = null;

            // If the image model cannot be built, the exception is ignored. The range then falls
            // back to the base point's z for both ends, which gives a range of zero height.
            try
            {
                afbeelModel = en.GeefAfbeeldModel() as DhGe3DModel;
                ((DhGeObject)afbeelModel).Parent = ((DhGeObject)en).Parent;
            }
            catch (Exception)
            {

            }

            ((DhGeObject)extrusie).Parent = ruimteParentHolder;
            #endregion

            #region Bereik controle en bool teruggeven wanneer element niet in het bereik ligt
            double zaxisStart = 0;
            double zaxisEinde = 0;

            if (afbeelModel != null && !double.IsNaN(afbeelModel.BoundingBox.ZMin))
            {
                zaxisStart = afbeelModel.BoundingBox.ZMin;
            }
            else
            {
                zaxisStart = extrusie.BasisPunt.z;
            }
            if (afbeelModel != null && !double.IsNaN(afbeelModel.BoundingBox.ZMax))
            {
                zaxisEinde = afbeelModel.BoundingBox.ZMax;
            }
            else
            {
                zaxisEinde = extrusie.BasisPunt.z;
            }

            // Hoogte van het kozijn optellen bij de positie
            DhGeElement geOmgeving = GebouwModel.GeefInstantieLokatie(teMetenInstantieId);
            double kozijnHoogte = 0;
            if (geOmgeving is DhGe3DElement)
            {
                // The depth of the frame's 3D bounding box is used as its height and is added to
                // the top of the position.
                kozijnHoogte = ((DhGeElement)(geOmgeving as DhGe3DElement)).BoundingBox.Diepte;
            }

            // Check raamvulling is binnen bouwlaagmarge 3D
            double positieraamKozijnPuntZMin = 0;
            double positieraamKozijnPuntZMax = 0;
            bool welkePositie = true;
            // A NaN bound is treated as 0.
            if (!double.IsNaN(positie.BoundingBox.ZMin))
            {
                positieraamKozijnPuntZMin = positie.BoundingBox.ZMin;
            }
            if (!double.IsNaN(positie.BoundingBox.ZMax))
            {
                positieraamKozijnPuntZMax = positie.BoundingBox.ZMax + kozijnHoogte;
            }

            // The frame counts as out of range only when both its bottom and its raised top lie
            // outside the extrusion. For example, with an extrusion from 0 to 2.6, a frame with
            // bottom 2.8 and top 3.0 + 1.2 = 4.2 is out of range. A frame with bottom 2.4 is in
            // range.
            if ((positieraamKozijnPuntZMin < zaxisStart) || (positieraamKozijnPuntZMin > zaxisEinde))
            {
                if ((positieraamKozijnPuntZMax < zaxisStart) || (positieraamKozijnPuntZMax > zaxisEinde))
                {
                    welkePositie = false;
                }
            }
            #endregion

            return welkePositie;
        }

        /// <summary>
        /// The geometry must be a DhGe3DElement or a DhGe3DExtrusie. The caller checks this, and
        /// the cast below relies on it.
        /// </summary>
        private static List<DhGe3DExtrusie> GeefExtrusiesRuimte(DhGeElement geometrie)
        {
            List<DhGe3DExtrusie> extrusies = new List<DhGe3DExtrusie>();
            DhGe3DExtrusie teFillenExtrusie = geometrie as DhGe3DExtrusie;
            if (teFillenExtrusie == null)
            {
                // Een extrusie kan ofwel uit een ge3delement komen, waaruit oppervlakken/ge2delement kunnen worden geproduceerd, of uit een ge2dfillingsextrusie
                // Indien het geen gefillde extrusie is kunnen de processen een soort 'onjuiste extrusie' teruggegeven waardoor de ruimtebegrenzing eveneens te laag wordt berekend
                // Hier maken we daarom een extrusie aan met de 'max/default' hoogte ipv de hoogte van de geometrie bij de ruimte-instantie waardoor alle ruimtes correct zullen worden opgepakt
                for (int i = 0; i < (geometrie as DhGe3DElement).Buitenkant.Oppervlakken.Count; i++)
                {
                    var oppervlak = (geometrie as DhGe3DElement).Buitenkant.Oppervlakken[i];
                    var schuinePnt = ((DhGePolylijn)oppervlak.Buitenkant).GeefStartPunt();
                    // Each outer face becomes its own extrusion of height 1, starting at the
                    // face's start point. This gives one list entry per face.
                    double extrusieDikte = 1;

                    // Punt van de extrusie is het enige ononderbouwde punt...dus hier het startpunt van de ander onderdeel van de ruimtebegrenzing genomen...
                    teFillenExtrusie = new DhGe3DExtrusie(
                        oppervlak,
                        schuinePnt,
                        new DhGeLijnSegment(schuinePnt, schuinePnt + (DhGePunt)new DhGeRichting(0, 0, extrusieDikte)),
                        new DhGeRichting(1, 0, 0)
                        )
                        {
                            HoogteInfo = new DhGeHoogteInfo(0, extrusieDikte),
                            SchaalSet = new DhGeSchaalSet(true)
                        };
                    extrusies.Add(teFillenExtrusie);
                }
            }
            else
            {
                // The given extrusion itself gets a new scale set. It is not copied.
                teFillenExtrusie.SchaalSet = new DhGeSchaalSet(true);
                extrusies.Add(teFillenExtrusie);
            }

            return extrusies;
        }

        #endregion

        #region Helpers

        private void OnInstantieVerwijderen(Guid instantieId)
        {
            if (this.InstantieVerwijderen != null)
            {
                this.InstantieVerwijderen(instantieId);
            }
        }
        #endregion

        /// <summary>
        /// Geeft aan of het plaatsing pakket meten in staat kan.
        /// </summary>
        /// <returns></returns>
        public bool KanPlaatsingsPakketMeten()
        {
            // Only these four placement packages can measure.
            return (PlaatsingPakket == ePostAdres.PakketMet3delenV2 ||
                PlaatsingPakket == ePostAdres.PakketMet3delenV3 ||
                PlaatsingPakket == ePostAdres.PakketMet20delen ||
                PlaatsingPakket == ePostAdres.PakketMet40delen);
        }

        /// <summary>
        /// Afronden aan de hand van aantal decimalen
        /// </summary>
        /// <param name="waarde"></param>
        /// <param name="aantalDecimalen"></param>
        /// <returns></returns>
        public static double GeefAfgerondeWaarde(double waarde, int aantalDecimalen)
        {
            return Afronden(waarde, aantalDecimalen);
        }

        /// <summary>
        /// Geeft aan of een instantie bepalend is op een bepaald gebied
        /// </summary>
        /// <returns></returns>
        public bool IsInstantieBepalend(Guid instantieId, BouwbesluitTypeEnum toets)
        {
            // Check types not listed here are never decisive.
            bool isBepalend = false;
            switch (toets)
            {
                case BouwbesluitTypeEnum.Gebouw:
                case BouwbesluitTypeEnum.ISSO51:
                    isBepalend = RegelgevingDienst.IsBepalend(GebouwModel, instantieId);
                    break;
                case BouwbesluitTypeEnum.Gebieden:
                    isBepalend = RegelgevingDienst.IsBepalendGebieden(GebouwModel, instantieId);
                    break;
                case BouwbesluitTypeEnum.EPG:
                case BouwbesluitTypeEnum.EPGBestaand:
                case BouwbesluitTypeEnum.NTA8800:
                    isBepalend = RegelgevingDienst.IsBepalendEPG(GebouwModel, instantieId);
                    break;
                case BouwbesluitTypeEnum.Brand:
                    isBepalend = RegelgevingDienst.IsBepalendBrand(GebouwModel, instantieId);
                    break;
                case BouwbesluitTypeEnum.Daglicht:
                    isBepalend = RegelgevingDienst.IsBepalendDaglicht(GebouwModel, instantieId);
                    break;
                case BouwbesluitTypeEnum.Geluid:
                    isBepalend = RegelgevingDienst.IsBepalendGeluid(GebouwModel, instantieId);
                    break;
                case BouwbesluitTypeEnum.Spui:
                    isBepalend = RegelgevingDienst.IsBepalendSpui(GebouwModel, instantieId);
                    break;
                case BouwbesluitTypeEnum.Ventilatie:
                    isBepalend = RegelgevingDienst.IsBepalendVentilatie(GebouwModel, instantieId);
                    break;
                case BouwbesluitTypeEnum.EPA:
                    isBepalend = RegelgevingDienst.IsBepalendEPA(GebouwModel, instantieId);
                    break;
                case BouwbesluitTypeEnum.Circulariteit:
                case BouwbesluitTypeEnum.EBuddy:
                    // For these check types, every instance is decisive.
                    isBepalend = true;
                    break;
            }

            return isBepalend;
        }
    }
}
