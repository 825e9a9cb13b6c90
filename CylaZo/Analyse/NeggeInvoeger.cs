/*
 * Adds negge areas to each room's RoomRentalPointsArea. For every room it finds the constructions
 * that have a kozijn bouwdeel and reduces each one to its lowest outer edge. It matches that edge
 * to a floor outline at about the same height, and if the edge lies against an outline segment,
 * MaakNegge builds a quadrilateral between the two. The new areas are extruded, written back as
 * geometry, and their summed area is added to the stored area property.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using DhObject;
using DhGeometrie;
using DhGebouwModel;
using System.Diagnostics.Contracts;
using DorviNo;
using GalreLin;

namespace CylaZo.Analyse
{
    public class NeggeInvoeger
    {
        #region Methoden

        public static void CreeerNegges(Dictionary<string, DhInstantie> ruimtes, DhGebouwModel.DhGebouwModel gebouwModel)
        {
            foreach (var ruimte in ruimtes.Values)
            {
                var kozijnConstructies = GeefKozijnConstructies(gebouwModel, ruimte);
                // Outlines for both area properties go into one list, and a kozijn segment is
                // matched against whichever outline comes first at its height.
                var grondvlakken = new[] { Property.RoomRentalPointsArea, Property.RoomBuildingRegulationArea }
                    .SelectMany(eigenschapId => AnalyseCommon.GeefMeetDataOppervlakken(gebouwModel, ruimte.ObjectId, eigenschapId)).ToList();

                var kozijnSegmenten = GeefKozijnSegmenten(kozijnConstructies.Select(constructie => gebouwModel.GeefInstantieLokatie(constructie.ObjectId) as DhGe3DElement).ToList());
                const int verticaleTolerantie = 100; // verticale tolerantie in mm.
                var toegevoegd = new DhGeOppervlakken();
                foreach (var kozijnSegment in kozijnSegmenten)
                {
                    // Only the first outline whose centre height is within the tolerance is used.
                    // For example, a segment centred at z 2990 matches an outline centred at 3050
                    // (difference 60) but not one at 3150 (difference 160).
                    var ruimteGrondvlak = grondvlakken.FirstOrDefault(grondvlak => Math.Abs(kozijnSegment.BerekenBoundingBox().Midden.z - grondvlak.BoundingBox.Midden.z) < verticaleTolerantie);
                    if (ruimteGrondvlak != null)
                    {
                        var ruimteOmtrek = ruimteGrondvlak.BasisVlak.TransformeerNaarGlobaal(ruimteGrondvlak.Buitenkant);
                        // Both ends of the kozijn segment are projected onto a horizontal plane
                        // through the outline's centre, so the frame's own height plays no part in
                        // the comparison with outline segments.
                        DhGeBasisVlak xyAsVlak = new DhGeBasisVlakPlat(DhGeRichting.ZAs(), ruimteOmtrek.BoundingBox.Midden);
                        var kozijnLijn = new DhGeLijnSegment(xyAsVlak.Projecteer(kozijnSegment.BeginPunt), xyAsVlak.Projecteer(kozijnSegment.EindPunt));
                        if (GeefBijbehorendSegment(kozijnLijn, ruimteOmtrek) != null)
                        {
                            var negged = MaakNegge(kozijnLijn, ruimteOmtrek);
                            var nieuwGrondvlak = new DhGeOppervlak(ruimteGrondvlak.BasisVlak, ruimteGrondvlak.BasisVlak.TransformeerNaarLokaal(negged));

                            // New areas are appended to the end of grondvlakken, so later segments
                            // reach them only when no earlier outline lies within the tolerance.
                            grondvlakken.Add(nieuwGrondvlak);
                            toegevoegd.Add(nieuwGrondvlak);
                        }
                    }
                }

                // Each added area is extruded upward from its own centre height by
                // MinimaleRuimteHoogteVoorHuurpunten.
                var extrusies = toegevoegd
                    .Select(grondvlak => new DhGe3DExtrusie(grondvlak, new DhGePunt(), new DhGeLijnSegment(new DhGePunt(0, 0, grondvlak.BoundingBox.Midden.z), new DhGePunt(0, 0, grondvlak.BoundingBox.Midden.z + AnalyseCommon.MinimaleRuimteHoogteVoorHuurpunten)), DhGeRichting.XAs()))
                    .ToList();

                AnalyseCommon.UpdateGeometrischeOppervlakte(gebouwModel, ruimte.ObjectId, Property.RoomRentalPointsArea, extrusies);

                // The property value is read after UpdateGeometrischeOppervlakte has run. The
                // summed added area goes through SchaalEnRondAf with factor 1000*1000 before it is
                // added to that value.
                double verticaalOppervlakRuimte = gebouwModel.GeefInstantieEigenschapWaarde<double>(ruimte.ObjectId, Property.RoomRentalPointsArea) 
                    + AnalyseCommon.SchaalEnRondAf(toegevoegd.Sum(grondvlak => grondvlak.Oppervlakte()), 1000 * 1000);

                gebouwModel.WijzigInstantieEigenschapWaarde(ruimte.ObjectId, Property.RoomRentalPointsArea, verticaalOppervlakRuimte);
            }
        }

        private static DhGeSegment GeefBijbehorendSegment(DhGeLijnSegment kozijnSegment, DhGePolygoon ruimte)
        {
            var segmentIndex = GeefBijbehorendSegmentIndex(kozijnSegment, ruimte);
            // Returns null when no outline segment belongs to the kozijn line, and CreeerNegges
            // uses that null as its match test.
            return segmentIndex != -1 ? ruimte[segmentIndex] : null;
        }

        private static int GeefBijbehorendSegmentIndex(DhGeLijnSegment kozijnSegment, DhGePolygoon ruimte)
        {
            return ruimte.Segmenten.FindIndex(ruimteSegment => AnalyseCommon.HoortKozijnSegmentBijRuimteSegment(kozijnSegment, ruimteSegment));
        }

        /// <summary>
        /// Starts from the copy returned by ruimte.Copy() and returns it unchanged when no outline
        /// segment matches. Both negge ends are projected onto the matching segment, sorted along
        /// it and projected back onto the negge line. An end that falls off the segment is replaced
        /// by the projection of that segment end. The segment is then split at both points, giving
        /// the quadrilateral first split point, negge start, negge end, second split point.
        /// </summary>
        public static DhGePolygoon MaakNegge(DhGeLijnSegment negge, DhGePolygoon ruimte)
        {
            var res = ruimte.Copy() as DhGePolygoon;
            int segIndex = GeefBijbehorendSegmentIndex(negge, res);
            if (segIndex == -1)
            {
                return res;
            }

            var punten = new DhGePunten
            {
                res[segIndex].Projecteer(negge.BeginPunt),
                res[segIndex].Projecteer(negge.EindPunt)
            };
            res[segIndex].SorteerPunten(punten);

            var sortedNegge = new DhGeLijnSegment(negge.Projecteer(punten[0]), negge.Projecteer(punten[1]));
            if (!res[segIndex].PuntOp(punten[0]))
            {
                sortedNegge.BeginPunt = sortedNegge.Projecteer(res[segIndex].BeginPunt);
            }
            if (!res[segIndex].PuntOp(punten[1]))
            {
                sortedNegge.EindPunt = sortedNegge.Projecteer(res[segIndex].EindPunt);
            }

            var foundSegment = res[segIndex];
            var firstSplit = foundSegment.Splits(punten[0]);

            // When splitting at the first point yields null, the whole segment becomes the
            // remainder and foundSegment becomes a zero-length segment at its start. That makes
            // the first polygon corner the segment's start point.
            if (firstSplit == null)
            {
                firstSplit = foundSegment;
                foundSegment = new DhGeLijnSegment(foundSegment.BeginPunt, foundSegment.BeginPunt);
            }

            var tempPunt = firstSplit.EindPunt;
            // The same fallback applies at the second point: a zero-length segment at the previous
            // end point makes that end the last polygon corner.
            firstSplit = firstSplit.Splits(punten[1]) ?? new DhGeLijnSegment(tempPunt, tempPunt);

            return new DhGePolygoon(new[] { foundSegment.EindPunt, sortedNegge.BeginPunt, sortedNegge.EindPunt, firstSplit.BeginPunt });
        }

        private static List<DhGeSegment> GeefKozijnSegmenten(List<DhGe3DElement> kozijnConstructieGeometrieen)
        {
            // Elements without outer surfaces are skipped. Only the first outer surface of each
            // element is used, and of that surface only the segment with the smallest ZMax.
            return kozijnConstructieGeometrieen.Where(elem => elem.Buitenkant.Oppervlakken.Any())
                .Select(elem => elem.Buitenkant.Oppervlakken.First().BasisVlak.TransformeerNaarGlobaal(elem.Buitenkant.Oppervlakken.First().Buitenkant).Segmenten.OrderBy(segment => segment.BerekenBoundingBox().ZMax).First()).ToList();
        }

        private static List<DhInstantie> GeefKozijnConstructies(DhGebouwModel.DhGebouwModel gebouwModel, DhInstantie ruimte)
        {
            // A construction counts when any of its Bouwdeel sub-instances passes IsKozijn.
            return gebouwModel.GeefRuimteConstructies(ruimte.ObjectId).Cast<Guid>()
                .Where(constructieId => gebouwModel.GeefInstantieSubInstanties(constructieId, DhDbKlasseEnum.Bouwdeel).Cast<Guid>()
                    .Any(bouwdeelId => CYMELIA.GebouwModelDataExtractor.IsKozijn(gebouwModel, bouwdeelId)))
                .Select(gebouwModel.GeefInstantie).ToList();
        }
        #endregion Methoden
    }
}
