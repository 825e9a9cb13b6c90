/*
 * Builds the combined 3D and section geometry of all solar panels on the area to fill, and finds
 * panel positions and the best start alignment for an area. Geometrie reads the layout settings
 * and gets positions through GeefPositiesVoorZonnepanelen. It then tilts and turns one panel model
 * by pitch, north sector and rotation, optionally adds a placed copy of the flat-roof
 * substructure, and copies both to every position; it also copies the matching section drawings.
 * GeefOptimaleVerdelingVoorZonnepanelen tries nine horizontal and vertical start combinations,
 * each optionally with a quarter turn, and keeps the one giving the most positions.
 * OptimalePositiesVoorZonnepanelen and OptimaleVerdelingVoorZonnepanelen repackage its result.
 */
using DhGeometrie;
using DhObject;
using GalreLin;
using System;
using System.Collections.Generic;
using System.Linq;
using LorsaLin;
using DorviNo;
using DhGebouwModel;

namespace DhDaken
{
    /// <summary>
    /// Het ZonnePanelen object is verantwoordelijk voor de plaatsing van zonnepanelen in een vlak.
    /// Dit object moet worden gebruikt als datafacade voor vernieuwingen in het bestaande model
    /// Het ZonnePanelen object kijkt naar de geselecteerde instantie en bepvPaalt het start(DhInstantie).
    /// BepvPaal de destinatie of destinaties
    /// bepvPaal de noord richting en bepvPaal de vlakvullers afhankelijk van de noord richting.
    /// Plaatse en roteer de panelen volgens de afgesproken layout
    /// BepvPaal de onderconstructies en onderdelen
    /// Update de instanties zodat ze nieuwe eigenschappen hebben.
    /// </summary>
    public partial class DhZonnePanelen
    {
        /// <summary>
        /// Ophalen Geometry Instance van de panelen binnen de opgegeven locatie
        /// </summary>
        public DhGeGeometrie Geometrie
        {
            // deze geometry generatie moet worden verwerkt in de kaizenLayout van de 3D panel conversie 
            get
            {
                // The panel data and layout are rebuilt on every access. Their values come from
                // the current Paneel, Instantie and OnderConstructie.
                var paneelData = new DhZonnepaneelData(Paneel);
                var voorgaandePaneelVerdeling = new DhZonnepaneelVlakVerdeling
                {
                    AfstandTotRand = 0, // so the panels will start outside the boundary
                    VerdelingHorizontaal = DhZonnepaneelVlakVerdeling.VerdelingHorizontaalStart.VanuitLinks,
                    VerdelingVerticaal = DhZonnepaneelVlakVerdeling.VerdelingVerticaalStart.VanafOnder,
                };
                // The defaults set above (zero edge distance, start from left and from bottom) are
                // in place before LeesEigenschappen reads the layout from the source instance and
                // the substructure.
                voorgaandePaneelVerdeling.LeesEigenschappen(Instantie, OnderConstructie);
                // The layout's rotation is copied onto the panel data, so position calculation and
                // the transformation below use the same rotation.
                paneelData.Rotatie = voorgaandePaneelVerdeling.PaneelRotatie;
                var posities = GeefPositiesVoorZonnepanelen(paneelData, voorgaandePaneelVerdeling, TeVerdelenVlak);
                // The getter updates AantalPanelen before the null checks, so the count is set
                // even when an empty geometry is returned.
                AantalPanelen = posities.Count;

                DhGeGeometrie dhGeometry = new DhGeGeometrie();

                if (Paneel == null)
                    return dhGeometry;
                // The panel pitch is stored in degrees and converted to radians for the rotations
                // below.
                var hoek = DhGeRichting.GradNaarRad(Paneel.GeefEigenschapWaarde(Property.PartPitch, 0.0));
                DhGeGeometrie hoofdPaneelElementen = Paneel.GeefEigenschapWaarde(Property.PartGeometry, (DhGeGeometrie)null);
                if (hoofdPaneelElementen == null)
                    return dhGeometry;

                //centralizeer de hoofdPaneel
                var hoofdpaneelTransformatie = new DhGeTransformatie();

                // Any nonzero layout rotation becomes a quarter turn about Z, and isRotated
                // selects the rotated column in the sector tables.
                double rotOffset = paneelData.Rotatie;
                bool isRotated = false;
                if (rotOffset != 0.0)
                {
                    rotOffset = Math.PI / 2;
                    isRotated = true;
                }
                // Noord is used as stored; GeefNoordRichting has already raised negative values by
                // 360.
                var noordRotatie = Noord;

                // The sector picks the tilt axis and sign. Below 45 and from 315 on behave the
                // same. Some rotations pivot about a point at the panel length on y or at the
                // panel width on x. Example: Noord 100, not rotated, falls in the second sector
                // and tilts about X by +hoek.
                if (noordRotatie < 45)
                {
                    // rotatie normaal
                    if (isRotated)
                    {
                        hoofdpaneelTransformatie.RoteerX(-hoek, new DhGePunt(0, paneelData.Lengte, 0));
                    }
                    else
                    {
                        hoofdpaneelTransformatie.RoteerY(-hoek);
                    }
                }
                else if (noordRotatie < 135)
                {
                    if (isRotated)
                    {
                        hoofdpaneelTransformatie.RoteerY(-hoek);
                    }
                    else
                    {
                        hoofdpaneelTransformatie.RoteerX(hoek);
                    }
                }
                else if (noordRotatie < 225)
                {
                    if (isRotated)
                    {
                        hoofdpaneelTransformatie.RoteerX(hoek);
                    }
                    else
                    {
                        hoofdpaneelTransformatie.RoteerY(hoek, new DhGePunt(paneelData.Breedte, 0, 0));
                    }
                }
                else if (noordRotatie < 315)
                {
                    if (isRotated)
                    {
                        hoofdpaneelTransformatie.RoteerY(hoek, new DhGePunt(paneelData.Breedte, 0, 0));
                    }
                    else
                    {
                        hoofdpaneelTransformatie.RoteerX(-hoek, new DhGePunt(0, paneelData.Lengte, 0));
                    }
                }
                else
                {
                    if (isRotated)
                    {
                        hoofdpaneelTransformatie.RoteerX(-hoek, new DhGePunt(0, paneelData.Lengte, 0));
                    }
                    else
                    {
                        hoofdpaneelTransformatie.RoteerY(-hoek);
                    }
                }

                DhGeTransformatie paneelTransformatie = new DhGeTransformatie();
                // This turn is applied after the tilt, because the panel model is transformed in
                // that order below.
                paneelTransformatie.RoteerZ(rotOffset);
                
                // The panel's definitions are merged into the result so that the copied elements
                // resolve there.
                dhGeometry.MergeDefinities(hoofdPaneelElementen);
                // The 3D model is copied, so transforming it leaves the panel's own geometry
                // unchanged.
                DhGe3DModel transformedPaneel = hoofdPaneelElementen.Model3D.Copy() as DhGe3DModel;
                DhGe3DModel transformedSubstructure = null;
                DhGe3DModel cluster3DPaneel = new DhGe3DModel();
                DhGePunt position = new DhGePunt();

                // A substructure is added only for a PlatdakMontage substructure; the comparison
                // with true also covers a null OnderConstructie.
                if (OnderConstructie?.GeefDeelObjectIds().Contains(ODPAT.PlatdakMontage) == true)
                {
                    // altijd subconstructie metric daar schrijfslag naar db
                    DhGeGeometrie substructureGeometrie = OnderConstructie.GeefEigenschapWaarde(Property.PartGeometry, (DhGeGeometrie)null);
                    if (substructureGeometrie != null)
                    {
                        dhGeometry.MergeDefinities(substructureGeometrie);
                        transformedSubstructure = substructureGeometrie.Model3D.Copy() as DhGe3DModel;
                        // The position is taken from the substructure geometry. Its y shifts the
                        // frame within each sector, and its z later lifts every panel copy.
                        position = GeefPositieUitOnderconstructieGeom(substructureGeometrie);
                        DhGeTransformatie subStructTransformation = new DhGeTransformatie();
                        // Length and width come from the substructure's own properties, which
                        // SynchronizePanelAndSupportStructures writes.
                        var length = OnderConstructie.GeefEigenschapWaarde(Property.PartLength, 0.0);
                        var breedteP = OnderConstructie.GeefEigenschapWaarde(Property.PartWidth, 0.0);
                        // afhankelijk van de rotatie onderconstructie frame plaatsen op goede plek 
                        // we kijken al zuidwaards als standaard - de meeste gevallen is deze in het voordeel
                        if (Noord < 45)
                        {
                            if (isRotated)
                            {
                                subStructTransformation.RoteerZ(-Math.PI / 2);
                                var adjustedPosition = paneelData.Lengte + position.y;
                                subStructTransformation.Verplaats(new DhGePunt(-adjustedPosition, breedteP, 0));
                            }
                            else
                            {
                                subStructTransformation.RoteerZ(-Math.PI / 2);
                                subStructTransformation.Verplaats(new DhGePunt(-position.y, breedteP, 0));
                            }
                        }
                        else if (Noord < 135)
                        {
                            if (isRotated)
                            {
                                subStructTransformation.Verplaats(new DhGePunt(-breedteP, length, 0));
                            }
                            else
                            {
                                subStructTransformation.Verplaats(new DhGePunt(0, -position.y, 0));
                            }
                        }
                        else if (Noord < 225)
                        {
                            if (isRotated)
                            {
                                subStructTransformation.RoteerZ(Math.PI / 2);
                                subStructTransformation.Verplaats(new DhGePunt(position.y, 0, 0));
                            }
                            else
                            {
                                subStructTransformation.RoteerZ(Math.PI / 2);
                                var adjustedPosition = paneelData.Breedte + position.y;
                                subStructTransformation.Verplaats(new DhGePunt(adjustedPosition, 0, 0));
                            }
                        }
                        else if (Noord < 315)
                        {
                            if (isRotated)
                            {
                                subStructTransformation.RoteerZ(Math.PI);
                                var adjustedPosition = paneelData.Breedte + position.y;
                                subStructTransformation.Verplaats(new DhGePunt(0, adjustedPosition, 0));
                            }
                            else
                            {
                                subStructTransformation.RoteerZ(Math.PI);
                                var adjustedPosition = paneelData.Lengte + position.y;
                                subStructTransformation.Verplaats(new DhGePunt(breedteP, adjustedPosition, 0));
                            }
                        }
                        else
                        {
                            if (isRotated)
                            {
                                subStructTransformation.RoteerZ(-Math.PI / 2);
                                var adjustedPosition = paneelData.Lengte + position.y;
                                subStructTransformation.Verplaats(new DhGePunt(-adjustedPosition, breedteP, 0));
                            }
                            else
                            {
                                subStructTransformation.RoteerZ(-Math.PI / 2);
                                subStructTransformation.Verplaats(new DhGePunt(-position.y, breedteP, 0));
                            }
                        }
                        // The frame is transformed once here; every position below receives a copy
                        // of this placed frame.
                        transformedSubstructure.Transformeer(subStructTransformation);
                    }
                }

                // Tilt first, then the quarter turn, matching the order used for the section
                // elements.
                transformedPaneel.Transformeer(hoofdpaneelTransformatie);
                transformedPaneel.Transformeer(paneelTransformatie);

                // Each position yields one panel copy and, when present, one substructure copy,
                // both added to a shared cluster.
                foreach (var node in posities)
                {
                    var paneelcopy = transformedPaneel.Copy() as DhGeElementen;
                    // Positions are relative to the origin of the area's flat base plane, so that
                    // origin is added to place copies in model space.
                    var adjustedNode = node + ((TeVerdelenVlak.BasisVlak as DhGeBasisVlakPlat).Oorsprong);
                    // Only the panel copy is raised by the substructure's z; the substructure copy
                    // below is placed without this lift.
                    adjustedNode.z += position.z;
                    paneelcopy.Transformeer(new DhGeTransformatie(adjustedNode));
                    cluster3DPaneel.AddRange(paneelcopy);

                    if (transformedSubstructure != null)
                    {
                        var substructure = transformedSubstructure.Copy() as DhGe3DModel;
                        substructure.Transformeer(new DhGeTransformatie(node + ((TeVerdelenVlak.BasisVlak as DhGeBasisVlakPlat).Oorsprong)));
                        cluster3DPaneel.AddRange(substructure);
                    }
                }

                // All placed copies are added to the result's 3D model in one step, after the
                // loop.
                dhGeometry.Model3D.AddRange(cluster3DPaneel);

                // Voeg de snedes elementen als eindverbruiker toe...
                var allowedSnedes = new List<SnedeType> { SnedeType.SnedeNaarOnder };
                foreach (var currentSnede in hoofdPaneelElementen.Snedes)
                {
                    var snedeType = DhGe2DModel.BasisVlakNaarSnede(currentSnede.SnedeVlak);
                    if (allowedSnedes.Contains(snedeType))
                    {
                        // Cuts whose name contains "schuin" in any letter case are skipped.
                        if (!currentSnede.SnedeNaam.ToLower().Contains("schuin"))
                        {
                            // One target cut per type is reused, so several source cuts of the
                            // same type end up merged in it.
                            var mySnede = dhGeometry.Snedes[snedeType];
                            if (mySnede == null)
                            {
                                // snede nog niet geregistreerd.
                                if (currentSnede is IDhGeModelDefinitie modelDefinitie)
                                    mySnede = new DhGe2DVormvasteDefinitie(currentSnede.Info, currentSnede.SnedeVlak, modelDefinitie.Code, modelDefinitie.PlaatsLaag, modelDefinitie.PlaatsAfbeeldInfo);
                                else
                                {
                                    mySnede = new DhGe2DModel(currentSnede.Info, currentSnede.SnedeVlak);
                                    mySnede.ZetInfo("CadCode", "");
                                }
                                dhGeometry.Snedes.Add(mySnede);
                            }

                            // Element copies are collected once per source cut, then copied again
                            // for each position.
                            var dstModel = new DhGe2DModel();
                            foreach (var element in currentSnede)
                            {
                                dstModel.Add(element.Copy() as DhGeElement);
                            }

                            // Each section copy gets the same tilt, turn, origin offset and z lift
                            // as the matching 3D panel copy.
                            foreach (var node in posities)
                            {
                                var v = (dstModel.Copy() as DhGeElementen);
                                v.Transformeer(hoofdpaneelTransformatie);
                                v.Transformeer(paneelTransformatie);
                                var snedeNode = node + ((TeVerdelenVlak.BasisVlak as DhGeBasisVlakPlat).Oorsprong);
                                snedeNode.z += position.z;
                                v.Transformeer(new DhGeTransformatie(snedeNode));
                                mySnede.AddRange(v);
                            }
                        }
                    }
                }

                return dhGeometry;
            }
        }

        /// <summary>
        /// Maakt de positions voor de panelen aan op basis van de gegeven vlak met gaten
        /// </summary>
        /// <param name="vlakVoorZonnepaneel"></param>
        /// <returns></returns>
        public static Tuple<DhGePunten, double> OptimalePositiesVoorZonnepanelen(DhGeOppervlak vlakVoorZonnepaneel, DhInstantie solarPanel, bool roterenMag = false)
        {
            // neem de opties uit de verdeling om te roteren en te kijken welk beter past
            var uitkomstVerdeling = GeefOptimaleVerdelingVoorZonnepanelen(vlakVoorZonnepaneel, solarPanel, roterenMag);
            // Returns the winning positions together with the winning rotation, which is 0 or π/2.
            return new Tuple<DhGePunten, double>(uitkomstVerdeling.Punten, uitkomstVerdeling.Hoek);
        }

        /// <summary>
        /// Maakt de positions voor de panelen aan op basis van de gegeven vlak met gaten
        /// </summary>
        /// <param name="vlakVoorZonnepaneel"></param>
        /// <returns></returns>
        public static DhZonnepaneelVlakVerdelingResultaat OptimaleVerdelingVoorZonnepanelen(DhGeOppervlak vlakVoorZonnepaneel, DhInstantie solarPanel, bool roterenMag = false)
        {
            var uitkomstVerdeling = GeefOptimaleVerdelingVoorZonnepanelen(vlakVoorZonnepaneel, solarPanel, roterenMag);
            // The panel count is the number of winning positions, and the rotation is the winning
            // angle in radians.
            return new DhZonnepaneelVlakVerdelingResultaat
            {
                VerdelingHorizontaal = uitkomstVerdeling.VerdelingHorizontaalStart,
                VerdelingVerticaal = uitkomstVerdeling.VerdelingVerticaalStart,
                AantalPanelen = uitkomstVerdeling.Punten.Count,
                PaneelRotatie = uitkomstVerdeling.Hoek
            };
        }

        /// <summary>
        /// Holds one start combination of the search, with the positions it produced and the
        /// rotation that produced them.
        /// </summary>
        internal class PanelAlignmentOptions
        {
            internal DhZonnepaneelVlakVerdeling.VerdelingHorizontaalStart VerdelingHorizontaalStart;
            internal DhZonnepaneelVlakVerdeling.VerdelingVerticaalStart VerdelingVerticaalStart;
            internal DhGePunten Punten;
            internal double Hoek;

            internal PanelAlignmentOptions(DhZonnepaneelVlakVerdeling.VerdelingHorizontaalStart v1, DhZonnepaneelVlakVerdeling.VerdelingVerticaalStart v2, DhGePunten p, double h)
            {
                VerdelingHorizontaalStart = v1;
                VerdelingVerticaalStart = v2;
                Punten = p;
                Hoek = h;
            }
        }


        private static DhZonnePanelen.PanelAlignmentOptions GeefOptimaleVerdelingVoorZonnepanelen(DhGeOppervlak vlakVoorZonnepaneel, DhInstantie solarPanel, bool roterenMag = false)
        {
            // Nine candidates: the horizontal starts left, middle and right, each combined with
            // the vertical starts top, middle and bottom. Each begins with no positions and
            // rotation 0.
            List<PanelAlignmentOptions> invoer = new List<PanelAlignmentOptions>();
            invoer.Add(new PanelAlignmentOptions(DhZonnepaneelVlakVerdeling.VerdelingHorizontaalStart.VanuitLinks, DhZonnepaneelVlakVerdeling.VerdelingVerticaalStart.VanafBoven, new DhGePunten(), 0));
            invoer.Add(new PanelAlignmentOptions(DhZonnepaneelVlakVerdeling.VerdelingHorizontaalStart.VanuitLinks, DhZonnepaneelVlakVerdeling.VerdelingVerticaalStart.VanuitMidden, new DhGePunten(), 0));
            invoer.Add(new PanelAlignmentOptions(DhZonnepaneelVlakVerdeling.VerdelingHorizontaalStart.VanuitLinks, DhZonnepaneelVlakVerdeling.VerdelingVerticaalStart.VanafOnder, new DhGePunten(), 0));
            invoer.Add(new PanelAlignmentOptions(DhZonnepaneelVlakVerdeling.VerdelingHorizontaalStart.VanuitMidden, DhZonnepaneelVlakVerdeling.VerdelingVerticaalStart.VanafBoven, new DhGePunten(), 0));
            invoer.Add(new PanelAlignmentOptions(DhZonnepaneelVlakVerdeling.VerdelingHorizontaalStart.VanuitMidden, DhZonnepaneelVlakVerdeling.VerdelingVerticaalStart.VanuitMidden, new DhGePunten(), 0));
            invoer.Add(new PanelAlignmentOptions(DhZonnepaneelVlakVerdeling.VerdelingHorizontaalStart.VanuitMidden, DhZonnepaneelVlakVerdeling.VerdelingVerticaalStart.VanafOnder, new DhGePunten(), 0));
            invoer.Add(new PanelAlignmentOptions(DhZonnepaneelVlakVerdeling.VerdelingHorizontaalStart.VanuitRechts, DhZonnepaneelVlakVerdeling.VerdelingVerticaalStart.VanafBoven, new DhGePunten(), 0));
            invoer.Add(new PanelAlignmentOptions(DhZonnepaneelVlakVerdeling.VerdelingHorizontaalStart.VanuitRechts, DhZonnepaneelVlakVerdeling.VerdelingVerticaalStart.VanuitMidden, new DhGePunten(), 0));
            invoer.Add(new PanelAlignmentOptions(DhZonnepaneelVlakVerdeling.VerdelingHorizontaalStart.VanuitRechts, DhZonnepaneelVlakVerdeling.VerdelingVerticaalStart.VanafOnder, new DhGePunten(), 0));

            var paneelData = new DhZonnepaneelData(solarPanel);
            // One panel data object and one layout object are reused for every candidate; only
            // their start fields and rotation change per pass.
            var berekendeVlakVerdeling = new DhZonnepaneelVlakVerdeling { VerdelingHorizontaal = DhZonnepaneelVlakVerdeling.VerdelingHorizontaalStart.VanuitRechts, VerdelingVerticaal = DhZonnepaneelVlakVerdeling.VerdelingVerticaalStart.VanafBoven };

            for (int i = 0; i < invoer.Count; i++)
            {
                var al = invoer[i];

                berekendeVlakVerdeling.VerdelingHorizontaal = al.VerdelingHorizontaalStart;
                berekendeVlakVerdeling.VerdelingVerticaal = al.VerdelingVerticaalStart;
                // Rotation is reset each pass, because the rotated attempt of the previous
                // candidate leaves π/2 on the shared objects.
                paneelData.Rotatie = berekendeVlakVerdeling.PaneelRotatie = 0; // foute aanname
                DhGePunten paneelPosities = GeefPositiesVoorZonnepanelen(paneelData, berekendeVlakVerdeling, vlakVoorZonnepaneel);
                // als het is toegestaan de panelen te roteren bereken ook de mogelijkheden voor deze rotatie
                // de beste sluit het af.
                if (roterenMag)
                {
                    paneelData.Rotatie = berekendeVlakVerdeling.PaneelRotatie = Math.PI / 2; // normale aanname, kan geproject worden naar een 90 graden rotatie.
                    DhGePunten paneelPositesHoek = GeefPositiesVoorZonnepanelen(paneelData, berekendeVlakVerdeling, vlakVoorZonnepaneel);
                    // The rotated result wins only when it has strictly more positions. Example:
                    // 12 unrotated and 14 rotated keeps the 14 positions with angle π/2, while 12
                    // against 12 keeps the unrotated positions and angle 0.
                    if (paneelPositesHoek.Count != 0 && paneelPositesHoek.Count > paneelPosities.Count)
                    {
                        invoer[i].Punten.AddRange(paneelPositesHoek);
                        invoer[i].Hoek = paneelData.Rotatie;
                    }
                    else
                    {
                        // A candidate whose chosen result is empty keeps its empty point list and
                        // angle 0.
                        if (paneelPosities.Count != 0)
                            invoer[i].Punten.AddRange(paneelPosities);
                    }
                }
                else
                {
                    if (paneelPosities.Count != 0)
                        invoer[i].Punten.AddRange(paneelPosities);
                }
            }

            // Returns the first candidate in list order with the highest count, so ties favour
            // left before middle before right and top before middle before bottom. The list always
            // has nine entries, so a candidate is returned even when every count is zero.
            return invoer.Where(x => x.Punten.Count == invoer.Max(d => d.Punten.Count)).ToList().FirstOrDefault();
        }

        /// <summary>
        /// Berekent de posities van de paneel data binnen het gegeven oppervlak..
        /// Wordt gebruikt om een invoer pvoor te verkennen.
        /// </summary>
        /// <param name="vlakVoorZonnepaneel">Het te verdelen vlak</param>
        /// <returns>De maximale posities.</returns>
        public static DhGePunten GeefPositiesVoorZonnepanelen(DhZonnepaneelData paneelData, DhZonnepaneelVlakVerdeling paneelVerdeling, DhGeOppervlak vlakVoorZonnepaneel)
        {
            // Returns one point per position produced by VerdeelPaneel, or an empty list when it
            // produces none.
            DhGePunten returnValue = new DhGePunten();

            var translation = new DhGeTransformatie();
            // VerdeelPaneel distributes the panel over the outline minus the holes, returns the
            // positions, sets the base point and fills the passed translation.
            var diference = paneelVerdeling.VerdeelPaneel(vlakVoorZonnepaneel.Buitenkant, vlakVoorZonnepaneel.Gaten, paneelData, out DhGePunt translationBasisPoint, translation);

            // Transformatie voor het juist plaatsen en verdraaien van het paneel
            var transformationPanel = new DhGeTransformatie();
            var hoek = paneelData.Rotatie;
            // Any nonzero rotation is treated as a quarter turn, consistent with the Geometrie
            // getter.
            if (hoek != 0)
                hoek = Math.PI / 2;
            transformationPanel.RoteerZ(hoek);

            // verplaats alle instanties in het onderliggende model omhoog indien deze afwijking hebben
            DhGeTransformatie offSet = new DhGeTransformatie(new DhGePunt(0, 0, paneelVerdeling.OffsetPaneelOmhoog));

            // Plaats de paneelen in de vlakken
            foreach (var position in diference)
            {
                // The lift, the turn, a move to the position plus the base point, and the fill
                // translation are combined into one transformation per position.
                DhGeTransformatie t = offSet * transformationPanel * new DhGeTransformatie(position + translationBasisPoint) * translation;
                DhGePunt newPosition = new DhGePunt();
                // The combined transformation is applied to the origin point, so the result is
                // where that chain carries (0,0,0).
                t.Transformeer(newPosition);
                returnValue.Add(newPosition);
            }
            return returnValue;
        }
    }
}
