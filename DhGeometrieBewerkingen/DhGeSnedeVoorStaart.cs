/*
 * Builds section views for placements and decides, by depth, which parts of overlapping
 * projections stay visible. UniekeAanzichten folds the placements into (key, view) pairs and picks
 * a scale-set index for each. PaintersAlgorithm walks projection groups in order and compares each
 * projection with what earlier groups already produced. Depending on depth, it trims either the
 * new projection or the older ones through GeefVerschil. GeefVerschil changes the shared static
 * DhGePunt.PuntTolerantie while it works, retries with a doubled tolerance when it throws, and
 * sets the starting value back before it returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DhGeometrie;

namespace DhGeometrieBewerkingen
{
    ///<summary>
    /// Is een class die alles bevat wat te maken heeft met het berekenen van een snede.
    ///</summary>
    public partial class DhGeSnede
    {
        /// <summary>
        /// Aggregate threads one mutable list through every placement: each step appends to it and
        /// returns that same list, so the result keeps placement order.
        /// </summary>
        private static List<Tuple<UniekPlaatsingsKenmerk, SnedeAanzicht>> UniekeAanzichten(int schaalsetIndex, DhGeGeometrie parent, Guid defaultVlakstijl, List<PlaatsingsGegevens> plaatsingen, int snedeSchaal, string defaultCadCode)
        {
            return plaatsingen.Aggregate(new List<Tuple<UniekPlaatsingsKenmerk, SnedeAanzicht>>(), (acc, plaatsing) =>
            {
                // Placements that cut the section plane use snedeSchaal as their scale-set index,
                // and all others use schaalsetIndex; this index later selects entries in each
                // element's SchaalSet.
                var schaal = schaalsetIndex;
                if (plaatsing.SnijdtSnedeVlak)
                {
                    schaal = snedeSchaal;
                }
                // The key combines the code, the local view direction, the cut flag and the planar
                // placement; the placement is null when the `as` cast fails.
                var kenmerk = new UniekPlaatsingsKenmerk(plaatsing.Definitie.Code, plaatsing.LokaleKijkrichting, plaatsing.SnijdtSnedeVlak, plaatsing.Plaatsing as DhGe2DVlakvormigePlaatsing);
                // Only non-planar placements are deduplicated by key; every planar placement gets
                // its own view even when an equal key is already present.
                if (!(plaatsing.Plaatsing is DhGe2DVlakvormigePlaatsing) && acc.Any(a => a.Item1.Equals(kenmerk)))
                {
                    return acc;
                }

                // Planar placements whose code starts with "0" and ends in 1, 2, 4 or 5 skip
                // GeefSnedeElementen and get a single 2D element built from their surface; for
                // example "012" takes this path and "013" does not.
                if (plaatsing.Plaatsing is DhGe2DVlakvormigePlaatsing && plaatsing.Definitie.Code.StartsWith("0") && new[] { "1", "2", "4", "5" }.Any(eind => plaatsing.Definitie.Code.EndsWith(eind)))
                {
                    acc.Add(new Tuple<UniekPlaatsingsKenmerk, SnedeAanzicht>(kenmerk,
                        MaakSnedeAanzicht(kenmerk.Code, new List<Tuple<string, DhGeElement>>() { new Tuple<string, DhGeElement>(plaatsing.Definitie.Code, new DhGe2DElement((plaatsing.Plaatsing as DhGe2DVlakvormigePlaatsing).Oppervlak)) }
                            , plaatsing, schaal, defaultVlakstijl, defaultCadCode)));
                }
                else
                {
                    // A planar placement contributes itself as its only element; other placements
                    // contribute their definition's elements, except reference points and elements
                    // hidden at the chosen scale.
                    var elementen = new List<DhGeElement>();
                    if (plaatsing.Plaatsing is DhGe2DVlakvormigePlaatsing)
                    {
                        elementen = new List<DhGeElement>() { plaatsing.Plaatsing };
                    }
                    else
                    {
                        elementen = plaatsing.Definitie.Elementen.ToList().AsEnumerable().ToList().Where(elem =>
                                   (!(elem is DhGeReferentiePunt) && MoetGetoondWorden(elem, schaal))
                                  ).ToList();
                    }

                    // Each element expands into (code, element) tuples, and the generated elements
                    // are filtered again on their own SchaalSet at the same scale.
                    var v = elementen
                        .SelectMany(elem => GeefSnedeElementen(elem, plaatsing.Plaatsing.HoogteInfo, parent, schaal, defaultCadCode))
                        .ToList() //Noodzakelijk om tegelijk te evalueren
                        .Where(tuple => MoetGetoondWorden(tuple.Item2, schaal)).ToList();

                    acc.Add(new Tuple<UniekPlaatsingsKenmerk, SnedeAanzicht>(kenmerk,
                        MaakSnedeAanzicht(kenmerk.Code, v, plaatsing, schaal, defaultVlakstijl, defaultCadCode)));
                }
                return acc;
            });
        }

        /// <summary>
        /// Looks up the element's visibility flag at the given scale-set index.
        /// </summary>
        private static bool MoetGetoondWorden(DhGeElement element, int schaalsetIndex)
        {
            return element.SchaalSet[schaalsetIndex];
        }

        /// <summary>
        /// Projections in one group are compared only against result, which holds the output of
        /// earlier groups, because a group's pieces are added only after the whole group is done;
        /// members of one group therefore never trim each other.
        /// </summary>
        public static List<Projectie> PaintersAlgorithm(List<List<Projectie>> projectieGroepen)
        {
            var result = new List<Projectie>();

            foreach (var projectieGroep in projectieGroepen)
            {
                var groepResult = new List<Projectie>();

                foreach (var projectie in projectieGroep)
                {
                    // Candidates are the earlier projections whose x/y boxes overlap by more than
                    // the tolerance; 2D elements whose area is no larger than the tolerance are
                    // excluded.
                    var overlappend = result.Where(projectie2 => !ReferenceEquals(projectie, projectie2) && OverlaptKrap2D(projectie.BoundingBox, projectie2.BoundingBox)).ToList()
                        .Where(projectie2 => !(projectie2.Projectie2D is DhGe2DElement) || (projectie2.Projectie2D as DhGe2DElement).Oppervlak.Oppervlakte() > DhGePunt.PuntTolerantie).ToList();

                    var achteren = new List<Projectie>();
                    var overschilderd = new List<Projectie>();

                    foreach (var overlappende in overlappend)
                    {
                        // Every overlapping earlier projection takes over the layer of the current
                        // projection before depth is decided.
                        overlappende.Projectie2D.Laag = projectie.Projectie2D.Laag;
                        // When both boxes are flat in z, or either shape is a line, the smaller
                        // absolute ZMin counts as nearer and ties go to the earlier projection.
                        // For example, with current |ZMin| 5 and other 3, the other lands in
                        // achteren and later covers the current one.
                        if (((Math.Abs(projectie.BoundingBox.ZMax - projectie.BoundingBox.ZMin) < DhGePunt.PuntTolerantie)
                             && (Math.Abs(overlappende.BoundingBox.ZMax - overlappende.BoundingBox.ZMin) < DhGePunt.PuntTolerantie))
                            || projectie.Projectie2D is DhGe1DElement || overlappende.Projectie2D is DhGe1DElement)
                        {
                            // achteren collects earlier projections that stay in front and are cut
                            // out of the current one; overschilderd collects those that the
                            // current one paints over.
                            if (Math.Abs(projectie.BoundingBox.ZMin) >= Math.Abs(overlappende.BoundingBox.ZMin))
                            {
                                achteren.Add(overlappende);
                            }
                            else
                            {
                                overschilderd.Add(overlappende);
                            }
                            continue;
                        }

                        //Projecteer to vlak
                        DhGePolygoon buitenste = (overlappende.Projectie2D as DhGe2DElement).Oppervlak.BasisVlak.TransformeerNaarGlobaal((overlappende.Projectie2D as DhGe2DElement).Oppervlak.Buitenkant);
                        // Both outlines are taken to global coordinates and intersected; if they
                        // have no common area, the pair is not placed in either list.
                        DhGePolygoon binnenste = (projectie.Projectie2D as DhGe2DElement).Oppervlak.BasisVlak.TransformeerNaarGlobaal((projectie.Projectie2D as DhGe2DElement).Oppervlak.Buitenkant);
                        var doorsnede = DhGeOppervlak.BepaalDoorsnede(new DhGeOppervlakken() { new DhGeOppervlak(buitenste), new DhGeOppervlak(binnenste) }).FirstOrDefault();
                        if (doorsnede==null)
                        {
                            continue;
                        }
                        //Neem een willekeurig punt van het kleinste vlak.
                        bool found = false;
                        int iterator = 0;
                        // Vertices of the intersection are tried in turn until one gives two
                        // distinct hits. At each vertex, a line along the current projection
                        // plane's local z is intersected with both 3D planes.
                        while (!found)
                        {
                            DhGePunt begin = doorsnede.Buitenkant.PolylijnPunten[iterator];
                            begin = doorsnede.BasisVlak.TransformeerNaarGlobaal(begin);
                            // The vertex is expressed in the current projection's plane so that z
                            // + 1 points along that plane's viewing depth.
                            begin = projectie.ProjectieVlak.TransformeerNaarLokaal(begin);
                            DhGeLijnSegment test = new DhGeLijnSegment(begin, new DhGePunt(begin.x, begin.y, begin.z + 1));
                            var snijpuntOverlap = (test.SnijOneindig((overlappende.Projectie3D as DhGe2DElement).Oppervlak.BasisVlak)).FirstOrDefault();
                            var snijpuntProjectie = (test.SnijOneindig((projectie.Projectie3D as DhGe2DElement).Oppervlak.BasisVlak)).FirstOrDefault();
                            if (snijpuntOverlap != null && snijpuntProjectie != null && !snijpuntOverlap.Equals(snijpuntProjectie))
                            {
                                var lijnOverlap = new DhGeLijnSegment(begin, snijpuntOverlap);
                                var lijnProjectie = new DhGeLijnSegment(begin, snijpuntProjectie);
                                // The plane hit closer to the vertex is in front; for example,
                                // distances 2 to the other plane and 4 to the current one put the
                                // other projection in achteren.
                                if (lijnOverlap.Lengte() < lijnProjectie.Lengte())
                                {
                                    achteren.Add(overlappende);
                                }
                                else
                                {
                                    overschilderd.Add(overlappende);
                                }
                                found = true;
                                continue;
                            }
                            iterator++;
                            // If every vertex gives a missing or equal hit, the planes are treated
                            // as equal in height and the earlier projection wins.
                            if (iterator >= doorsnede.Buitenkant.PolylijnPunten.Count)
                            {
                                //er is geen verschil in de hoogte
                                achteren.Add(overlappende);
                                found = true;
                                continue;
                            }
                        }
                    }

                    //projetie 2d is een 1-d
                    if (projectie.Projectie2D is DhGe1DElement)
                    {
                        //Stap 1 comprimeer de element zelf tot een model met de omringende modellen.
                        var modelVanProjectiejes1D = new DhGe2DModel();
                        // The model starts with the whole line, and its pieces are progressively
                        // replaced by what lies outside each covering projection.
                        modelVanProjectiejes1D.Add(projectie.Projectie2D);
                        foreach (var achterliggend in achteren)
                        {
                            // The snapshot via ToList is needed because the model is changed while
                            // its pieces are iterated.
                            foreach (var element in modelVanProjectiejes1D.AsEnumerable().ToList())
                            {
                                modelVanProjectiejes1D.Remove(element.ObjectId);
                                // SnijEnSplits gets a Copy() of the covering shape rather than the
                                // instance that result still holds.
                                DhGeElement kopieAchterliggend = achterliggend.Projectie2D.Copy() as DhGeElement;
                                element.SnijEnSplits(kopieAchterliggend);
                                foreach (var splitelem in (element.GeefVerschil(kopieAchterliggend)).AsEnumerable().ToList())
                                {
                                    modelVanProjectiejes1D.Add(splitelem);
                                }
                            }
                        }


                        //stap2 overschilderde elementen toeveoegen zonder wat in de overschilderde elementen zit
                        foreach (var elem in overschilderd)
                        {
                            // A painted-over projection is replaced in result by its pieces
                            // outside the current shape; each piece keeps the original's metadata
                            // and its old bounding box.
                            result.Remove(elem);
                            var overschilderdeRest = GeefVerschil(elem.Projectie2D, new List<DhGeElement>() { projectie.Projectie2D }).Select(rem =>
                                new Projectie(elem.CadCode, elem.Projectie3D, rem, elem.Segment, elem.PlaatsingsGegevens, elem.BoundingBox, elem.ProjectieVlak)).ToList();
                            result.AddRange(overschilderdeRest);
                        }
                        foreach (var pl in modelVanProjectiejes1D.AsEnumerable().ToList())
                        {
                            // Each surviving line piece becomes its own projection with the
                            // source's metadata.
                            groepResult.Add(new Projectie(projectie.CadCode, projectie.Projectie3D, pl, projectie.Segment, projectie.PlaatsingsGegevens, projectie.BoundingBox, projectie.ProjectieVlak));
                        }
                    }
                    else
                    {
                        foreach (var elem in overschilderd)
                        {
                            result.Remove(elem);
                            var overschilderdeRest = GeefVerschil(elem.Projectie2D, new List<DhGeElement>() { projectie.Projectie2D }).Select(rem =>
                                new Projectie(elem.CadCode, elem.Projectie3D, rem, elem.Segment, elem.PlaatsingsGegevens, elem.BoundingBox, elem.ProjectieVlak)).ToList();
                            result.AddRange(overschilderdeRest);
                        }
                        // Only the part of the current shape outside every projection in front of
                        // it is kept.
                        var zichtbareRest = GeefVerschil(projectie.Projectie2D, achteren.Select(t => t.Projectie2D).ToList()).Select(elem =>
                            new Projectie(projectie.CadCode, projectie.Projectie3D, elem, projectie.Segment, projectie.PlaatsingsGegevens, projectie.BoundingBox, projectie.ProjectieVlak)).ToList();
                        groepResult.AddRange(zichtbareRest);
                    }
                }

                // The group's output is added only now, so later groups are compared against it.
                result.AddRange(groepResult);
            }

            return result;
        }


        /// <summary>
        /// Subtracts the negatives from positief. Lines are delegated to DhGe1DElement.GeefVerschil
        /// with the negatives wrapped in a 3D model. A surface is first cut along every line among
        /// the negatives, and the surfaces among the negatives are then removed from each piece.
        /// </summary>
        private static List<DhGeElement> GeefVerschil(DhGeElement positief, List<DhGeElement> negatief, double tolerantieOverride = 0, double orgTolerantieOverride = 0)
        {
            if (positief is DhGe1DElement)
            {
                var wrapper = new DhGe3DModel().FromList(negatief);
                return (positief as DhGe1DElement).GeefVerschil(wrapper).AsEnumerable().ToList();
            }

            // This cutting step runs before the try block, so exceptions thrown here are not
            // retried.
            var vlakken = negatief
                .OfType<DhGe1DElement>()
                .Aggregate(new List<DhGeOppervlak> { (positief as DhGe2DElement).Oppervlak.Copy() as DhGeOppervlak }.ToList(), (vs, lijn) =>
                vs.SelectMany(v =>
                {
                    v.SnijEnSplits(lijn.Polylijn);
                    // The cutting line's segments are split into runs, and a new run starts at
                    // each segment whose two endpoints lie on one outline edge. For example,
                    // segments inside, on the edge and inside give [[A],[],[C]]; after empty runs
                    // are dropped, A and C each saw every piece.
                    return lijn
                        .Polylijn
                        .Segmenten
                        .Aggregate(new List<DhGePolylijn>() { new DhGePolylijn() }.ToList(), (lijnen, segment) =>
                        {
                            if (((DhGePolylijn)v.BasisVlak.TransformeerNaarGlobaal(v.Buitenkant)).Segmenten.Any(vSeg => vSeg.PuntOp(segment.BeginPunt) && vSeg.PuntOp(segment.EindPunt)))
                            {
                                lijnen.Add(new DhGePolylijn());
                            }
                            else
                            {
                                lijnen.Last().Add(segment);
                            }
                            return lijnen;
                        })
                        .Where(zaaglijn => zaaglijn.Count > 0)
                        .Aggregate(new[] { v }, (a, zaaglijn) => a.SelectMany(vlak => vlak.Verzaag(zaaglijn)).ToArray());
                }
                ).ToList());
            var surfs = new DhGeOppervlakken();
            foreach (var surface in negatief.OfType<DhGe2DElement>())
            {
                // Negative surfaces count only when the area of their outline is above 300;
                // smaller ones are not subtracted.
                if (surface.Oppervlak.Buitenkant.Oppervlakte() > 300)
                {
                    surfs.Add(surface.Oppervlak);
                }
            }
            // On recursive calls orgTolerantie is passed along, so each exit restores the
            // tolerance from before the first call.
            var orgTolerantie = orgTolerantieOverride > 0 ? orgTolerantieOverride : DhGePunt.PuntTolerantie;
            if (tolerantieOverride > 0)
            {
                // Starting from a tolerance of 0.001, the doubling reaches 1.024 on the tenth
                // retry, and positief is then returned whole without subtraction.
                if (tolerantieOverride > 1)
                {
                    DhGePunt.PuntTolerantie = orgTolerantie;
                    return new[] { positief }.ToList();
                }
                DhGePunt.PuntTolerantie = tolerantieOverride;
            }
            try
            {
                var vlakkenList = vlakken
                            .SelectMany(v => DhGeOppervlak.BepaalVerschil(v, surfs))
                            .Select(opp =>
                            {
                                // Each result piece is a new 2D element that copies its display,
                                // style, material, scale-set and layer fields from positief.
                                var vlak = new DhGe2DElement(new DhGeOppervlak(opp))
                                {
                                    AfbeeldInfo = positief.AfbeeldInfo,
                                    StijlObjectId = positief.StijlObjectId,
                                    StijlDefObjectId = positief.StijlDefObjectId,
                                    AfbeeldenIn2D = true,
                                    MateriaalId = positief.MateriaalId,
                                    SchaalSet = positief.SchaalSet,
                                    Laag = positief.Laag
                                };
                                return vlak;
                            }
                            ).ToList();
                DhGePunt.PuntTolerantie = orgTolerantie;
                return vlakkenList.Cast<DhGeElement>().ToList();
            }
            catch
            {
                // The doubled value is taken from the tolerance in use before it is reset, so each
                // failed attempt doubles the previous one.
                var volgendeTolerantie = DhGePunt.PuntTolerantie * 2;
                DhGePunt.PuntTolerantie = orgTolerantie;
                return GeefVerschil(positief, negatief, volgendeTolerantie, orgTolerantie);
            }
        }

        ///<summary>
        ///Doet een axis aligned bounding box test in 2D.
        ///</summary>
        private static bool OverlaptKrap2D(DhGeBoundingBox bound1, DhGeBoundingBox bound2)
        {
            // A box without a lower corner never overlaps.
            if (bound1.LinksOnderVoor == null || bound2.LinksOnderVoor == null)
            {
                return false;
            }
            // Only indices 0 and 1 (x and y) are compared, so depth is ignored. An overlap smaller
            // than the tolerance counts as apart; for example, x ranges 0..10 and 9.9995..20 with
            // tolerance 0.001 give false.
            for (var i = 0; i < 2; i++)
            {
                if ((bound1.LinksOnderVoor[i] > (bound2.RechtsBovenAchter[i] - DhGePunt.PuntTolerantie)))
                {
                    return false;
                }
                if ((bound2.LinksOnderVoor[i] > (bound1.RechtsBovenAchter[i] - DhGePunt.PuntTolerantie)))
                {
                    return false;
                }
            }
            return true;
        }

        ///<summary>
        /// Maakt een verstek van een snedeaanzicht. 
        ///</summary>
        private static void MaakVerstek(Aanzicht aanzicht, DhGeBasisVlakPlat verstekVlak, bool lijnZichtbaar)
        {
            // Without a mitre plane the view is left unchanged.
            if (verstekVlak == null)
            {
                return;
            }
            var verstekVlak2 = verstekVlak;
            // When the view's bounding-box centre is reported on the normal side, a plane with the
            // negated normal and the same origin is used, so ZaagVerstek gets the plane in one
            // orientation relative to the view.
            if (verstekVlak.PuntInNormaalRichting(aanzicht.BoundingBox.Midden) > 0)
            {
                verstekVlak2 = new DhGeBasisVlakPlat(-verstekVlak.Normaal, verstekVlak.Oorsprong);
            }

            var nieuweProjecties = ZaagVerstek(verstekVlak2, aanzicht.Projecties, lijnZichtbaar);
            // Clear plus AddRange keeps the same list instance, so holders of aanzicht.Projecties
            // see the mitred projections.
            aanzicht.Projecties.Clear();
            aanzicht.Projecties.AddRange(nieuweProjecties);
        }
    }
}
