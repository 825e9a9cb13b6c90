/*
 * Links rooms, doors and window frames in a building model and writes the derived values back as
 * instance properties. Room area properties grow by the summed area of the parts passed in. Doors
 * are tested against a room's floor faces or placements by position and height. For a frame, the
 * touching rooms are found from the room links' flat placements, with a polygon-union fallback
 * when nothing matches directly. The frame then gets its parapet height, its name suffix, its
 * measurement data and links to those rooms, plus a link to outside air when fewer than two rooms
 * touch it.
 */
using CYMELIA;
using FenteNia;
using DhGeometrie;
using DhGeometrieBewerkingen;
using DhObject;
using DhBerichtenService;
using LorsaLin;
using DorviNo;
using DhGebouwModel;
using DhStramien;
using DhDocument;
using GalreLin;
using ElriTra;
using Regelgeving.Labels;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CylaZo.Analyse
{
    public partial class Snuffelaar
    {
        /// <summary>
        /// Matches a lower-cased prefix of the "naam" item, so case does not matter. A null item
        /// value, a non-string value or a null name gives false.
        /// </summary>
        private static bool IsVerhuurbareRuimte(DhInstantie ruimte)
        {
            var naam = ruimte.Items["naam"]?.Waarde as string;
            return naam?.ToLowerInvariant().StartsWith("verhuurba") ?? false;
        }
        /// <summary>
        /// The new totals are added onto the values already stored, so calling this twice for the
        /// same parts counts them twice. Floor area counts every part. Rental-points and BPT area
        /// count only parts at or above their own minimum height, so a tall part counts in all
        /// three totals.
        /// </summary>
        private void UpdateOppervlaktes(DhGebouwModel.DhGebouwModel gebouwModel, DhObject.DhInstantie ruimte, List<RuimteOfRuimteGroepDeel> delen)
        {
            var bestaandeOppervlakte = gebouwModel.GeefInstantieEigenschapWaarde<double>(ruimte.ObjectId, GalreLin.Property.RoomFloorArea);
            var bestaandeHuurpuntenOppervlakte = gebouwModel.GeefInstantieEigenschapWaarde<double>(ruimte.ObjectId, GalreLin.Property.RoomRentalPointsArea);
            var bestaandeBPTOppervlakte = gebouwModel.GeefInstantieEigenschapWaarde<double>(ruimte.ObjectId, GalreLin.Property.RoomBuildingRegulationArea);
            var oppervlakte = bestaandeOppervlakte + GeefTotaleOppervlakte(delen);
            var huurpuntenOppervlakte = bestaandeHuurpuntenOppervlakte + GeefTotaleOppervlakte(delen, minimaleHoogte: AnalyseCommon.MinimaleRuimteHoogteVoorHuurpunten);
            var bptOppervlakte = bestaandeBPTOppervlakte + GeefTotaleOppervlakte(delen, minimaleHoogte: AnalyseCommon.MinimaleRuimteHoogteVoorBPT);
            WijzigInstantieEigenschapWaarde(gebouwModel, ruimte.ObjectId, GalreLin.Property.RoomFloorArea, oppervlakte);
            WijzigInstantieEigenschapWaarde(gebouwModel, ruimte.ObjectId, GalreLin.Property.RoomRentalPointsArea, huurpuntenOppervlakte);
            WijzigInstantieEigenschapWaarde(gebouwModel, ruimte.ObjectId, GalreLin.Property.RoomBuildingRegulationArea, bptOppervlakte);

            // The geometric areas use height bands instead of the cumulative filters above.
            // Because the bounds are strict and inclusive in turn, each part goes into at most one
            // of the three properties.
            UpdateGeometrischeOppervlakte(gebouwModel, ruimte.ObjectId, GalreLin.Property.RoomFloorArea, delen.Where(deel => deel.ElementHoogte < AnalyseCommon.MinimaleRuimteHoogteVoorHuurpunten));
            UpdateGeometrischeOppervlakte(gebouwModel, ruimte.ObjectId, GalreLin.Property.RoomRentalPointsArea, delen.Where(deel => deel.ElementHoogte >= AnalyseCommon.MinimaleRuimteHoogteVoorHuurpunten && deel.ElementHoogte < AnalyseCommon.MinimaleRuimteHoogteVoorBPT));
            UpdateGeometrischeOppervlakte(gebouwModel, ruimte.ObjectId, GalreLin.Property.RoomBuildingRegulationArea, delen.Where(deel => deel.ElementHoogte >= AnalyseCommon.MinimaleRuimteHoogteVoorBPT));
        }
        private void UpdateGeometrischeOppervlakte(DhInstantiesModel gebouwModel, Guid ruimteId, Guid eigenschapId, IEnumerable<RuimteOfRuimteGroepDeel> delen)
        {
            AnalyseCommon.UpdateGeometrischeOppervlakte(gebouwModel, ruimteId, eigenschapId, delen.Select(deel => deel.Extrusie));
        }
        /// <summary>
        /// A null minimaleHoogte counts every part. For example, parts 1500 and 2500 high with
        /// minimaleHoogte 2000 sum only the second part's area. The sum is then scaled and rounded
        /// with the factor 1000000.
        /// </summary>
        private double GeefTotaleOppervlakte(List<RuimteOfRuimteGroepDeel> delen, int? minimaleHoogte = null)
        {
            return AnalyseCommon.SchaalEnRondAf(delen
                .Where(deel => !minimaleHoogte.HasValue || deel.ElementHoogte >= minimaleHoogte.Value)
                .Select(deel => deel.Oppervlakte)
                .Sum(), 1000000);
        }
        /// <summary>
        /// A door point belongs to the room when its z lies within 100 of the room's bounding-box
        /// bottom. It must also lie on one of the floor faces, or within 100 of an outline segment
        /// whose projection of the point falls on that segment.
        /// </summary>
        private bool HoortDeurBijRuimte(DhGePunt punt, DhGe3DElement ruimte)
        {
            var grondvlakken = Regelgeving.Labels.AnalyseCommon.GeefGrondvlakken(ruimte);
            var tolerantie = 100;
            var hoortDeurBijRuimte = false;

            // The checks run with the point tolerance temporarily set to 1. The result is captured
            // by assigning it inside the lambda and is returned afterwards.
            DhGeometrieBewerking.MetAangepastePuntTolerantie(1, () =>
            {
                return hoortDeurBijRuimte = Math.Abs(punt.z - ruimte.BoundingBox.ZMin) < tolerantie &&
                    grondvlakken.Any(grondvlak => grondvlak.PuntOp(punt) ||
                        ((DhGePolylijn)grondvlak.BasisVlak.TransformeerNaarGlobaal(grondvlak.Buitenkant)).Segmenten.Any(segment =>
                            segment.PuntOp(segment.Projecteer(punt)) && segment.BepaalAfstand(punt) <= tolerantie));
            });

            return hoortDeurBijRuimte;
        }

        /// <summary>
        /// A null instance gives false. Otherwise the instance counts as an inner door when any
        /// sub-object is of class Deurkozijn and has exactly one of the three names; the comparison
        /// is case-sensitive.
        /// </summary>
        private static bool IsBinnenDeur(DhObject.DhInstantie instantie)
        {
            if (instantie is null) { return false; }

            return instantie.GeefDeelObjecten().Cast<DhDbObject>().ToList().Any(deelObject =>
                deelObject.Klasse == DorviNo.DhDbKlasseEnum.Deurkozijn
                && (deelObject.Naam == "binnendeurkozijn inmetsel met deur"
                    || deelObject.Naam == "binnendeurkozijn montage met deur"
                    || deelObject.Naam == "schuifpui"));
        }

        /// <summary>
        /// Considers only links of type "Ruimte" and skips rentable rooms. It returns the first
        /// room in list order with a flat placement whose height range contains koppelingZ and
        /// whose global surface contains the point projected onto it, or null when there is none.
        /// </summary>
        private static Koppeling KoppelAanBijbehorendeRuimte(double koppelingZ, DhGePunt plaatsingsPunt, List<Koppeling> functiekoppelingen)
        {
            return functiekoppelingen
                .Where(koppel => koppel.Type == "Ruimte")
                .ToList()
                .Where(ruimte =>
                {
                    if (IsVerhuurbareRuimte(ruimte.Instantie))
                    {
                        return false;
                    }

                    foreach (DhGe2DVlakvormigePlaatsing plaatsing in ruimte.Plaatsingen.OfType<DhGe2DVlakvormigePlaatsing>())
                    {
                        // Despite its name, this is the placement's bottom z: the point's z plus
                        // the reference height, with 0 when HoogteInfo is missing. For example, z
                        // 0, reference 300 and height 2600 accept koppelingZ from 290 to 2900,
                        // because of the slack of 10 below.
                        var boundingBox = plaatsing.Punt.z + (plaatsing.HoogteInfo?.ReferentieHoogte ?? 0);
                        var hoogteMax = boundingBox + (plaatsing.HoogteInfo?.ElementHoogte ?? 0);
                        if (koppelingZ >= boundingBox - 10 && koppelingZ <= hoogteMax)
                        {
                            // The surface is copied so that transforming it to global coordinates
                            // leaves the placement's own surface unchanged.
                            var oppervlak = plaatsing.Oppervlak.Copy() as DhGeOppervlak;
                            oppervlak.Transformeer(plaatsing.NaarGlobaal);
                            var projectiePunt = oppervlak.BasisVlak.Projecteer(plaatsingsPunt);

                            if (oppervlak.PuntOp(projectiePunt))
                            {
                                return true;
                            }
                        }
                    }
                    return false;
                })
                .ToList()
                .FirstOrDefault();
        }

        /// <summary>
        /// Keeps the stored geometry entries and replaces the positions with one entry holding a
        /// copy of the frame segment as a polyline, then serializes and stores the result. The
        /// measured-value kind comes from the first stored entry, or is InitieelObject when there
        /// are no entries or the first one is null.
        /// </summary>
        private void WijzigKozijnLokatieMeetdata(DhGebouwModel.DhGebouwModel gebouwModel, DhInstantie kozijn, DhGeSegment kozijnSegment)
        {
            var meetData = gebouwModel.GeefInstantieLokatieMeetData(kozijn.ObjectId);
            var metingen = OptelItemSerializer.DeserializeGeometrieEnPositieVanXML(meetData);
            var eenGeometrie = new DhGeGeometrie();
            eenGeometrie.Model2D5.Add(new DhGe1DElement(new DhGePolylijn(kozijnSegment.Copy() as DhGeSegment)));
            var nieuweGeometrieTeMeten = metingen.Item1.ToList();
            var nieuwePosities = new List<DhMeetwaarde>()
            {
                new DhMeetwaarde
                {
                    Inhoud = new DhGeInhoud
                    {
                        Container = eenGeometrie
                    }
                }
            }.ToList();
            var nieuwePositieTeMeten = new List<OptelItem>()
            {
                new OptelItem(nieuwePosities, 0, 0, "", "", 0, DhBerichtMeetVerzoekNaarApplicatie.eTeMetenWaarde.GeometrieEnPositie, DhBerichtMeetVerzoekNaarApplicatie.eTeMetenWaardeType.Ieder)
            }.ToList();
            var teMetenWaarde = !metingen.Item1.Any() || metingen.Item1.First() == null ? DhBerichtMeetVerzoekNaarApplicatie.eTeMetenWaarde.InitieelObject : metingen.Item1.First().TeMetenWaarde;

            var nieuweMeetData = OptelItemSerializer.SerializeNaarXML(nieuweGeometrieTeMeten, nieuwePositieTeMeten, "", 0, teMetenWaarde, DhBerichtMeetVerzoekNaarApplicatie.eTeMetenWaardeType.Ieder);
            WijzigInstantieLokatieMeetData(gebouwModel, kozijn.ObjectId, nieuweMeetData);
        }

        /// <summary>
        /// The angle is measured counterclockwise from the negative Y axis. A vertical face uses
        /// its normal. A sloped face uses its steepest edge, pointed downward and flattened onto
        /// the XY plane.
        /// </summary>
        private void StelHoekLokaalIn(DhGebouwModel.DhGebouwModel gebouwModel, VlakMetDikte vlakMetDikte, DhObject.DhInstantie constructie)
        {
            var normaal = ((DhGePolylijn)vlakMetDikte.Vlak).PolylijnPunten.BerekenNormaal().Genormaliseerd();
            var hoek = 0.0;

            // Verticale aansluiting gebruikt hoek met XY-vlak.
            if (Math.Abs(normaal.z) < DhGePunt.PuntTolerantie)
            {
                hoek = HoekCCW(-DhGeRichting.YAs(), normaal);
            }
            // Hellende aansluiting gebruikt hoek met snijlijn tussen hellend aansluiting en gevelconstructie.
            else
            {
                // Sorting by z difference and taking the last element picks the steepest segment.
                // Flipping an upward direction makes the angle independent of the direction in
                // which the edge is drawn.
                var onderK = ((DhGePolylijn)vlakMetDikte.Vlak).Segmenten.OrderBy(segment => Math.Abs(segment.EindPunt.z - segment.BeginPunt.z)).Last().GeefStartRichting().Genormaliseerd();
                if (onderK.z > 0)
                {
                    onderK *= -1;
                }

                hoek = HoekCCW(-DhGeRichting.YAs(), new DhGeRichting(onderK.x, onderK.y, 0));
            }

            // A horizontal face has a normal z close to ±1 and gets no angle. For all other faces
            // the angle is stored, rounded to one decimal.
            if (Math.Abs(normaal.z) < 1 - DhGePunt.PuntTolerantie)
            {
                WijzigInstantieEigenschapWaarde(gebouwModel, constructie.ObjectId, GalreLin.Property.ConstructionLocalAngle, Math.Round(hoek, 1));
            }
        }

        /// <summary>
        /// The parapet height is written again for each room, so the value of the last room in the
        /// list is what remains. The name suffix is added only once and uses the first room's
        /// height. For example, frame bottom 900 and room bottom 0 give 900 and the name "X-900".
        /// </summary>
        private void KoppelKozijnConstructieAanAangrenzendeRuimtes(DhGebouwModel.DhGebouwModel gebouwModel, List<Ruimte> aangrenzendeRuimtes, double kozijnOnder, DhInstantie kozijn, DhInstantie constructie, DhInstantie buitenlucht)
        {
            var eersteRuimte = true;
            foreach (var ruimte in aangrenzendeRuimtes)
            {
                var muurhoogte = Math.Round(kozijnOnder - ruimte.Onder);
                WijzigInstantieEigenschapWaarde(gebouwModel, kozijn.ObjectId, GalreLin.Property.BuildingPartParapetHeight, muurhoogte);

                if (eersteRuimte)
                {
                    var gebouwdeelNaam = gebouwModel.GeefInstantieEigenschapWaarde<string>(kozijn.ObjectId, GalreLin.Property.BuildingPartName);
                    WijzigInstantieEigenschapWaarde(gebouwModel, kozijn.ObjectId, GalreLin.Property.BuildingPartName, $"{gebouwdeelNaam}-{muurhoogte}");
                    eersteRuimte = false;
                }

                KoppelInstantie(gebouwModel, constructie.ObjectId, ruimte.Instantie.ObjectId);
            }

            // Zero rooms or one room means one side of the construction borders outside air, so it
            // is also linked to buitenlucht.
            if (aangrenzendeRuimtes.Count < 2)
            {
                KoppelInstantie(gebouwModel, constructie.ObjectId, buitenlucht.ObjectId);
            }
        }
        /// <summary>
        /// Every room link must have an entry in ruimtes under the key of its name, " in " and its
        /// building part name. Each flat placement becomes one Ruimte with a global, cleaned
        /// polygon and a vertical range.
        /// </summary>
        private List<Ruimte> BepaalAangrenzendeRuimtes(List<Koppeling> functiekoppelingen, Dictionary<string, DhObject.DhInstantie> ruimtes, double kozijnOnder, double kozijnBoven, DhGePolygoon kozijnPoly, DhGeSegment kozijnSegment)
        {
            var ruimteEnPlaatsingenMetPolygoon = functiekoppelingen
                .Where(k => k.Type == "Ruimte")
                .SelectMany(k => k.Plaatsingen.Cast<DhGe2DVlakvormigePlaatsing>().Select(p =>
                {
                    var basisPolygoon = SchoonPolyOp(p.Oppervlak.BasisVlak.TransformeerNaarGlobaal(p.Oppervlak.Buitenkant));
                    basisPolygoon.Transformeer(p.NaarGlobaal);
                    // The bottom is the lowest z of the global polygon plus the reference height.
                    // The top is that bottom plus the element height.
                    var boundingBoxZMin = basisPolygoon.BoundingBox.ZMin + p.HoogteInfo.ReferentieHoogte;
                    return new Ruimte(ruimtes[k.Naam + " in " + k.Gebouwdeel.Naam], basisPolygoon, boundingBoxZMin, boundingBoxZMin + p.HoogteInfo.ElementHoogte);
                }))
                .ToList();

            // Ruimtes mogen maar op 1 manier op het kozijn koppelen, per gebouwdeel. Faallogica vereist die uniekheid.
            // Proeflading kan 2 ruimtes met dezelfde naam (en polygonen) in 1 gebouwdeel bevatten.
            // In dit stuk van de code kunnen we ruimtes met dezelfde naam en polygoon dan ook proberen te unionen.
            // Doel is om 1 ruimteontmoeting per kozijn te registreren.
            // 1 kozijn kan gebruikt worden voor meerdere ruimten met dezelfde naam (per gebouwdeel) in 1 woning.
            var aangrenzendeRuimtes = ruimteEnPlaatsingenMetPolygoon
                .Where(ruimte => HoortRuimteBijKozijn(ruimte, kozijnOnder, kozijnBoven, kozijnPoly, kozijnSegment))
                .GroupBy(ruimte => ruimte.Instantie)
                .Select(groep => groep.First())
                .ToList();

            // Stel dat we geen ruimtes vinden op basis van de originele regels. Dan kijken we of dit kan komen doordat
            // we twee ruimtetypen met zelfde naam hebben (per gebouwdeel). We nemen dan de union van de originele polygonen.
            if (!aangrenzendeRuimtes.Any())
            {
                // Only groups of the same instance and bottom with at least two placements are
                // merged. Each polygon from the union becomes a Ruimte with the group's bottom and
                // its highest top, and is tested again; when none match, the list is empty.
                return ruimteEnPlaatsingenMetPolygoon
                    .GroupBy(ruimte => Tuple.Create(ruimte.Instantie, ruimte.Onder)) // Unike ruimtes hebben een unieke instantie en Z-Min (eind punt v raai), dit voorkomt problemen met hellingen.
                    .Where(group => group.Skip(1).Any()) // Update alleen ruimtegroepen met meerdere delen.
                    .SelectMany(group =>
                    {
                        var delen = VerenigPolygonen(group.Select(ruimte => ruimte.Polygoon));
                        return delen.Select(polygoon => new Ruimte(group.First().Instantie, polygoon, group.First().Onder, group.Max(ruimte => ruimte.Boven)));
                    })
                    .Where(ruimte => HoortRuimteBijKozijn(ruimte, kozijnOnder, kozijnBoven, kozijnPoly, kozijnSegment))
                    .ToList();
            }

            return aangrenzendeRuimtes;
        }

        /// <summary>
        /// Each polygon is wrapped in a surface on a flat base plane before the union. Only the
        /// outer boundary of each resulting surface is kept, so holes are dropped.
        /// </summary>
        private List<DhGePolygoon> VerenigPolygonen(IEnumerable<DhGePolygoon> polygonen)
        {
            var oppervlakken = new DhGeOppervlakken();
            oppervlakken.AddRange(polygonen.Select(polygoon => new DhGeOppervlak(new DhGeBasisVlakPlat(), polygoon)));

            return DhGeOppervlak.BepaalVereniging(oppervlakken)
                .Select(oppervlak => SchoonPolyOp(oppervlak.BasisVlak.TransformeerNaarGlobaal(oppervlak.Buitenkant)))
                .ToList();
        }
        /// <summary>
        /// The outside match needs a frame of zero height at the room's bottom whose bounding-box
        /// centre lies inside the room polygon. The inside match needs the room box, raised to the
        /// room top, to contain the frame box, with both segment end points inside the polygon.
        /// </summary>
        private bool HoortRuimteBijKozijn(Ruimte ruimte, double kozijnOnder, double kozijnBoven, DhGePolygoon kozijnPoly, DhGeSegment kozijnSegment)
        {
            var poly3D = ruimte.Polygoon;
            var raamBPTOutsideMatch = Math.Abs(kozijnOnder - kozijnBoven) < DhGePunt.PuntTolerantie && Math.Abs(kozijnOnder - ruimte.Onder) < DhGePunt.PuntTolerantie && poly3D.PuntIn(kozijnPoly.BoundingBox.Midden, false);
            var raamBPTInsideMatch = new DhGeBoundingBox(poly3D.BoundingBox.LinksOnderAchter, new DhGePunt(poly3D.BoundingBox.RechtsBovenVoor.x, poly3D.BoundingBox.RechtsBovenVoor.y, ruimte.Boven)).BoxIn(kozijnPoly.BoundingBox) && PuntInPolygoon(kozijnSegment.BeginPunt, poly3D) && PuntInPolygoon(kozijnSegment.EindPunt, poly3D);

            if (raamBPTOutsideMatch || raamBPTInsideMatch)
            {
                return true;
            }

            // Otherwise the vertical ranges must overlap strictly; for example, a room from 0 to
            // 2600 and a frame from 900 to 2100 overlap. In addition, one room edge must match the
            // frame segment.
            if (ruimte.Onder < kozijnBoven && ruimte.Boven > kozijnOnder && poly3D.Segmenten.Any(seg => AnalyseCommon.HoortKozijnSegmentBijRuimteSegment(kozijnSegment, seg)))
            {
                return true;
            }

            return false;
        }
    }
}
