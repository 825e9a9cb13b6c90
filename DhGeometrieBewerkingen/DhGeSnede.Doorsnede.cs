/*
 * Builds a cross-section of a 3D model at a point and viewing direction. Doorsnede copies the
 * definitions, gets a flattened or copied model, turns the scale-level string into a scale set and
 * builds large box solids around the section plane. SorteerMassieveElementen splits the solid
 * elements visible on the chosen levels into two lists by bounding-box tests. Maak2DSnede turns
 * those lists into a 2D section model by extracting faces with GeefPolygonenInVlak, ordering them
 * and grouping them per scale set. Doorsnede also returns a 3D model in which the cut elements are
 * hollowed by boolean differences, and Projectie carries one extracted face through these steps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DhGeometrie;

namespace DhGeometrieBewerkingen
{
    public partial class DhGeSnede
    {
        public static DhGeGeometrie Doorsnede(DhGeGeometrie geometrie, DhGePunt oorsprong, DhGeRichting kijkrichting, bool metAanzicht, string schaalniveaus)
        {
		// AddRange adds the same definition objects, so the result shares its display and model
		// definitions with the input geometry.
		var Doorsnede = new DhGeGeometrie();
		Doorsnede.AfbeeldDefinities.AddRange(geometrie.AfbeeldDefinities);
		Doorsnede.ModelDefinities.AddRange(geometrie.ModelDefinities);

		DhGe3DModel Model;
		// When the model holds model placements, GeefAfbeeldModel supplies the model to work on;
		// otherwise the model is copied. Either result is cast with as, which yields null if it is
		// not a DhGe3DModel.
		if (geometrie.Model3D.AsEnumerable().OfType<DhGeModelPlaatsing>().Any())
			Model = geometrie.Model3D.GeefAfbeeldModel() as DhGe3DModel;
		else
			Model = geometrie.Model3D.Copy() as DhGe3DModel;

		// Level x is switched on when character x of schaalniveaus is '1' and off for any other
		// character; for a three-level set, "101" enables levels 0 and 2. The string needs at
		// least schaalset.Count characters or the indexer throws IndexOutOfRangeException.
		var schaalset = new DhGeSchaalSet();
		for (int x = 0; x < schaalset.Count; x++)
		    schaalset[x] = schaalniveaus[x] == '1';

		// Doorsnede globaal gerichte, doorzichtige kubus met zijden lenk doorsnedegrootte + -dikte + aanzichtdikte
		var BoundingBox = Model.BoundingBox;
		// cubeLength is the largest per-axis sum of absolute minimum and maximum: for X -2..5, Y
		// 0..3 and Z -1..1 the sums are 7, 3 and 2, giving 7. The distance from oorsprong to the
		// box centre is then added, which grows the blocks when the section point lies away from
		// the model.
		var cubeLength = (new double[] { Math.Abs(BoundingBox.XMin) + Math.Abs(BoundingBox.XMax), Math.Abs(BoundingBox.YMin) + Math.Abs(BoundingBox.YMax), Math.Abs(BoundingBox.ZMin) + Math.Abs(BoundingBox.ZMax) }).Max();
		cubeLength += oorsprong.Afstand(BoundingBox.Midden);
		// zDir points against the viewing direction, so oorsprong - zDir is oorsprong moved along
		// kijkrichting.
		var zDir = -kijkrichting;
		var cubePolygoon = new DhGePolygoon(new[] {
		    new DhGePunt(-cubeLength, -cubeLength, 0),
		    new DhGePunt(cubeLength, -cubeLength, 0),
		    new DhGePunt(cubeLength, cubeLength, 0),
		    new DhGePunt(-cubeLength, cubeLength, 0)});
		// All three blocks extrude the same square of half-width cubeLength by cubeLength and
		// differ only in their start plane: blokSnedeAan and blokAanzicht share the plane through
		// oorsprong - zDir with opposite normals, while blokSnedeVoor has normal zDir through
		// oorsprong itself.
		var blokSnedeAan = new DhGeExtrudedPolygon(cubePolygoon, cubeLength, new DhGeBasisVlakPlat(zDir, oorsprong - zDir).NaarGlobaal);
		var blokSnedeVoor = new DhGeExtrudedPolygon(cubePolygoon, cubeLength, new DhGeBasisVlakPlat(zDir, oorsprong).NaarGlobaal);
		var blokAanzicht = new DhGeExtrudedPolygon(cubePolygoon, cubeLength, new DhGeBasisVlakPlat(-zDir, oorsprong - zDir).NaarGlobaal);

		// Holding blokAanzicht and blokSnedeVoor together lets one difference against this
		// collection remove the material of both blocks from an element.
		var BoundingBoxConcept = new DhGePrimitivesCollection();
		BoundingBoxConcept.Add(blokAanzicht, true);
		BoundingBoxConcept.Add(blokSnedeVoor, true);

		List<DhGeMassiefElement> mogelijkZichtbareElementen;
		List<DhGeMassiefElement> doorsnedeElementen;
		List<DhGeMassiefElement> aanzichtElementen;
		// The out arguments are passed in a different order from the parameter names: the local
		// aanzichtElementen receives the sorter's doorsnedeElementen (boxes overlapping the thin
		// slab) and the local doorsnedeElementen receives the sorter's aanzichtElementen (boxes
		// inside its front block).
		SorteerMassieveElementen(Model, schaalset, oorsprong, kijkrichting, metAanzicht, out mogelijkZichtbareElementen, out aanzichtElementen,
		    out doorsnedeElementen);

		// Snedes
		Doorsnede.Snedes.Add(Maak2DSnede(aanzichtElementen, doorsnedeElementen, blokSnedeVoor, DoorsnedeOpties.SnedeEnAanzicht));

		// 3D-model met doorsneden
		var Model3DDoorsnedeEnAanzicht = new DhGe3DModel(DhGe3DModelType.ModelType3D);
		// Each element of the slab-overlap list goes into the 3D model once as a copy hollowed by
		// both blocks, and when metAanzicht is set a second time cut only by blokSnedeAan and
		// keeping its original display info.
		foreach (var element in aanzichtElementen)
		{
		    // The new display info carries only the build status, the Snede view mode and the
		    // parent; other display settings of the element are not taken over.
		    DhGeAfbeeldInfo afbeeldInfo = new DhGeAfbeeldInfo() { BouwStatus = element.AfbeeldInfo.BouwStatus, Kijkwijze = KijkwijzeType.Snede };
		    afbeeldInfo.Parent = element.AfbeeldInfo.Parent;
		    DhGeMassiefElement subtractElement = new DhGeMassiefElement(element, afbeeldInfo)
		    {
		        Vorm = new DhGeBooleanOperation(element.Vorm, BoundingBoxConcept, DhGeBooleanOperationType.difference)
		    };
		    Model3DDoorsnedeEnAanzicht.Add(subtractElement);
		    if (metAanzicht)
		    {
		        DhGeMassiefElement intersectElement = new DhGeMassiefElement(element, element.AfbeeldInfo)
		        {
		            Vorm = new DhGeBooleanOperation(element.Vorm, blokSnedeAan, DhGeBooleanOperationType.difference)
		        };
		        Model3DDoorsnedeEnAanzicht.Add(intersectElement);
		    }
		}
		// Elements of the other list are added unchanged, without any boolean operation.
		foreach (var element in doorsnedeElementen)
		    Model3DDoorsnedeEnAanzicht.Add(element);

		Doorsnede.Model3D = Model3DDoorsnedeEnAanzicht;

		return Doorsnede;
        }

        /// <summary>
        /// Both out lists are subsets of mogelijkZichtbareElementen and no element lands in both.
        /// With metAanzicht an element whose bounding box lies in blokSnedeVoor's box goes to
        /// aanzichtElementen; otherwise one whose box overlaps the slab blokSnedeAan goes to
        /// doorsnedeElementen; any other element is dropped. Without metAanzicht, aanzichtElementen
        /// stays empty.
        /// </summary>
        private static void SorteerMassieveElementen(
            DhGe3DModel model, DhGeSchaalSet schaalset, DhGePunt oorsprong, DhGeRichting kijkrichting, bool metAanzicht,
            out List<DhGeMassiefElement> mogelijkZichtbareElementen, out List<DhGeMassiefElement> doorsnedeElementen, out List<DhGeMassiefElement> aanzichtElementen)
        {
            DhGeBoundingBox BoundingBox = model.BoundingBox;
            var cubeLength =
                (new double[] { Math.Abs(BoundingBox.XMin) + Math.Abs(BoundingBox.XMax), Math.Abs(BoundingBox.YMin) + Math.Abs(BoundingBox.YMax), Math.Abs(BoundingBox.ZMin) + Math.Abs(BoundingBox.ZMax) })
                    .Max();
            // For an empty box the distance term is skipped and cubeLength comes only from the box
            // extremes.
            if (!BoundingBox.Empty)
                cubeLength += oorsprong.Afstand(BoundingBox.Midden);
            var zDir = -kijkrichting;
            var cubePolygoon = new DhGePolygoon(new[]
            {
                new DhGePunt(-cubeLength, -cubeLength, 0),
                new DhGePunt(cubeLength, -cubeLength, 0),
                new DhGePunt(cubeLength, cubeLength, 0),
                new DhGePunt(-cubeLength, cubeLength, 0)
            });
            // These blocks are built here from the model and are separate from those in Doorsnede;
            // this blokSnedeVoor has normal kijkrichting and starts one step along it from
            // oorsprong.
            var blokSnedeVoor = new DhGeExtrudedPolygon(cubePolygoon, cubeLength, new DhGeBasisVlakPlat(-zDir, oorsprong - zDir).NaarGlobaal);
            // The slab is only 1 thick and only its bounding box is used, in the overlap test
            // below.
            var blokSnedeAan = new DhGeExtrudedPolygon(cubePolygoon, 1, new DhGeBasisVlakPlat(zDir, oorsprong - zDir).NaarGlobaal);
            
            // Filter elementen die aanwezig zijn op minimaal 1 schaalniveau
            // Converteer naar massief element, want als model uit massieve elementen bestaat, en maketekening meerdere keren is doorlopen,
            // kan Model al doorsnedes bevatten.
            mogelijkZichtbareElementen = (from elem in model.OfType<DhGeMassiefElement>()
                            where !schaalset.And(elem.SchaalSet).AllFalse
                            select elem).Concat(
                            from elem in model.OfType<DhGe3DExtrusie>()
                            where !schaalset.And(elem.SchaalSet).AllFalse
                            select new DhGeMassiefElement(elem, elem.AfbeeldInfo){HoogteInfo = null, Vorm = DhGe3DModelBewerkingen.CreateConcept(elem, false)}).ToList();

            // The lists are filled in the order of the query above: first the solids, then the
            // extrusions converted to solids with a concept shape and no HoogteInfo, each kept
            // only if its scale set shares a level with schaalset.
            doorsnedeElementen = new List<DhGeMassiefElement>();
            aanzichtElementen = new List<DhGeMassiefElement>();
            // Scheiding doorsnedeelementen
            foreach (var massiefElement in mogelijkZichtbareElementen)
            {
                // Only bounding boxes are compared, not shapes; because the front-block test comes
                // first, an element inside that block is never tested against the slab.
                if(metAanzicht && blokSnedeVoor.BoundingBox.BoxIn(massiefElement.BoundingBox))
                {
                    aanzichtElementen.Add(massiefElement);
                }
                else if (massiefElement.BoundingBox.Overlapt(blokSnedeAan.BoundingBox))
                {
                    doorsnedeElementen.Add(massiefElement);
                }
            }
        }

        /// <summary>
        /// The first list is clipped by blokSnedeVoor before its faces are taken, the second is
        /// projected unclipped. isSnede, true when the first list has elements, picks between a
        /// section and a view model type and flips the drawing order in the sort. Doorsnede passes
        /// the slab-overlap set first and leaves the layer flag false.
        /// </summary>
        private static DhGe2DModel Maak2DSnede(List<DhGeMassiefElement> doorsnedeElementen, List<DhGeMassiefElement> aanzichtElementen, DhGeExtrudedPolygon blokSnedeVoor, DoorsnedeOpties doorsnedeopties, bool gebruikLagenUitMassieveElementen = false)
        {
            bool isSnede = doorsnedeElementen.Count > 0;

            // The block's transformation supplies the plane: column 3, the translation, is the
            // section origin and column 2 is the plane normal, named YAs.
            DhGePunten TransKolomen = blokSnedeVoor.Transformatie.GeefKolommen();
            var SnedeOorsprong = TransKolomen[3];
            var YAs = new DhGeRichting(TransKolomen[2]);
            var Snedevlak = new DhGeBasisVlakPlat(YAs, SnedeOorsprong);

            // The model type depends only on the normal, since this plane is built through a
            // default point.
            var SnedeType = DhGe2DModel.BasisVlakNaarSnede(new DhGeBasisVlakPlat(YAs, new DhGePunt()));
            if (!isSnede)
                SnedeType = DhGe2DModel.SnedeNaarAanzicht(SnedeType);

            // Snede maken door super de polyvlakken buitenom
            var Snede2D = new DhGe2DModel(SnedeType);

            // View faces are gathered first and clipped section faces after, into one list that
            // the sort treats as a whole.
            var projecties = new List<Projectie>();
            foreach (var mE in aanzichtElementen)
            {
                projecties.AddRange(GeefPolygonenInVlak(mE, Snedevlak, doorsnedeopties));
            }
            foreach (var mE in doorsnedeElementen)
            {
                var massiefElement = new DhGeMassiefElement(mE, mE.AfbeeldInfo)
                {
                    Vorm = new DhGeBooleanOperation(mE.Vorm, blokSnedeVoor, DhGeBooleanOperationType.difference)
                };
                projecties.AddRange(GeefPolygonenInVlak(massiefElement, Snedevlak, doorsnedeopties));
            }

            // With isSnede a larger ZMin sorts later, without it earlier. The order flips when one
            // projection's ZMin lies inside the other's non-flat Z span and its X edge lies inside
            // the other's X range on the side the other's segment points to: P1 ZMin 2, P2 Z 1..3,
            // P1 XMax 4 inside P2's X 0..5 with P2 pointing to +x gives -1 under isSnede, putting
            // P1 first.
            projecties.Sort((P1, P2) =>
            {
                // Equal ZMin counts as equal whatever the other bounds, and List.Sort is not
                // stable, so such projections may end up in any order.
                if (P1.BoundingBox.ZMin == P2.BoundingBox.ZMin)
                    return 0;
                else if (P1.BoundingBox.ZMin > P2.BoundingBox.ZMin)
                {
                    // A flat P2 (ZMax equal to ZMin) never triggers the overlap exception.
                    if (P2.BoundingBox.ZMax != P2.BoundingBox.ZMin && P1.BoundingBox.ZMin < P2.BoundingBox.ZMax)
                    {
                        // The x sign of P2's segment end, built from the face direction r1,
                        // decides whether P1's right edge XMax or left edge XMin is tested against
                        // P2's X range.
                        if (P1.BoundingBox.XMax > P2.BoundingBox.XMin && P1.BoundingBox.XMax < P2.BoundingBox.XMax && ((DhGePunt)P2.Segment.GeefEindRichting()).x > 0)
                            return isSnede ? -1 : 1;
                        else if (P1.BoundingBox.XMin > P2.BoundingBox.XMin && P1.BoundingBox.XMin < P2.BoundingBox.XMax && ((DhGePunt)P2.Segment.GeefEindRichting()).x < 0)
                            return isSnede ? -1 : 1;
                    }
                    // Without overlap the plain ZMin order applies.
                    return isSnede ? 1 : -1;
                }
                else
                {
                    // Mirrors the branch above with P1 and P2 swapped and the results negated.
                    if (P1.BoundingBox.ZMax != P1.BoundingBox.ZMin && P2.BoundingBox.ZMin < P1.BoundingBox.ZMax)
                    {
                        if (P2.BoundingBox.XMax > P1.BoundingBox.XMin && P2.BoundingBox.XMax < P1.BoundingBox.XMax && ((DhGePunt)P1.Segment.GeefEindRichting()).x > 0)
                            return isSnede ? 1 : -1;
                        else if (P2.BoundingBox.XMin > P1.BoundingBox.XMin && P2.BoundingBox.XMin < P1.BoundingBox.XMax && ((DhGePunt)P1.Segment.GeefEindRichting()).x < 0)
                            return isSnede ? 1 : -1;
                    }
                    return isSnede ? -1 : 1;
                }
            });

            //Sorteer per schaalniveau
            var schaalsets = new List<DhGeSchaalSet>();
            // Scale sets are collected in the sorted order of the projections.
            for (int i = 0; i < projecties.Count; i++)
            {
                schaalsets.Add(projecties[i].Projectie2D.SchaalSet);
            }
            // VerdeelInSchaalSets splits the collected sets into groups, and each group gets its
            // own list of projections.
            var filteredSchaalSets = DhGeSchaalSet.VerdeelInSchaalSets(schaalsets);
            var projectiesPerSchaalset = new List<List<List<Projectie>>>();
            for (int i = 0; i < filteredSchaalSets.Count; i++)
                projectiesPerSchaalset.Add(new List<List<Projectie>>());
            // A projection is copied once into every group it shares a level with, so a face
            // visible on levels of two groups appears twice; each copy's scale set is replaced by
            // its group's set.
            foreach (var projectie in projecties)
            {
                for (int i = 0; i < filteredSchaalSets.Count; i++)
                {
                    if (!projectie.Projectie2D.SchaalSet.And(filteredSchaalSets[i]).AllFalse)
                    {
                        // Working on copies leaves the original projections untouched when the
                        // copies are transformed later; placement data is passed as null.
                        var projectieCopy = new Projectie(projectie.CadCode,
                            projectie.Projectie3D.Copy() as DhGe2DElement,
                            projectie.Projectie2D.Copy() as DhGe2DElement,
                            projectie.Segment.Copy() as DhGeSegment,
                            null,
                            projectie.BoundingBox.Copy() as DhGeBoundingBox,
                            projectie.ProjectieVlak.Copy() as DhGeBasisVlakPlat);
                        projectieCopy.Projectie2D.SchaalSet = filteredSchaalSets[i];
                        // Each copy is wrapped in a one-element list, the unit PaintersAlgorithm
                        // receives per group.
                        var aanzicht = new List<Projectie>();
                        aanzicht.Add(projectieCopy);
                        projectiesPerSchaalset[i].Add(aanzicht);
                    }
                }               
            }
            // PaintersAlgorithm yields one flat list per group, and the groups keep the order of
            // filteredSchaalSets.
            List<List<Projectie>> projectieIndicesPerSchaalset = new List<List<Projectie>>();
            foreach (var item in projectiesPerSchaalset)
            {
                projectieIndicesPerSchaalset.Add(PaintersAlgorithm(item));
            }

            // Maak snede op basis van Painters Algorithm
            var lokaal = Snede2D.SnedeVlak.NaarLokaal;
            // Elements are added group by group in the order PaintersAlgorithm returned, and that
            // is their order in Snede2D.
            foreach (var lijst in projectieIndicesPerSchaalset)
            {
                foreach (var projectie2d in lijst)
                {
                    // Every Projectie2D built in this file is a DhGe2DElement; any other type
                    // would give null here.
                    var projectie = projectie2d.Projectie2D as DhGe2DElement;

                    // Bij aanzichten wordt de laag van het massieve element gebruikt. Beter voor definitie op aanzicht
                    if (!gebruikLagenUitMassieveElementen)
                        projectie.Laag.Naam = "0.1";

                    // Transformeer changes the copy itself; after it moves into the section
                    // plane's local frame, the base plane origin's z is forced to 0 so each
                    // surface lies in z = 0.
                    projectie.Transformeer(lokaal);
                    (projectie.Oppervlak.BasisVlak as DhGeBasisVlakPlat).Oorsprong.z = 0;
                    Snede2D.Add(projectie);
                }
            }

            return Snede2D;
        }
        
        /// <summary>
        /// Reads the element's faces and sorts them by direction r1: a face parallel or opposite to
        /// the plane normal with its first point on the plane becomes a section projection, one
        /// facing the normal's side beyond HoekTolerantie becomes a view projection projected onto
        /// the plane, and any other face is dropped. DoorsnedeOpties filters which kinds are
        /// produced, and results come in face order.
        /// </summary>
        public static List<Projectie> GeefPolygonenInVlak(DhGeMassiefElement Element, DhGeBasisVlakPlat vlak, DoorsnedeOpties doorsnedeopties)
        {
            var Uitkomst = new List<Projectie>();

            int[] polygonIndices;
            double[] coordinaten;
            long[] startIndexes;
            long[] aantalIndexes;
            // coordinaten holds six doubles per vertex, the position x, y, z and then three values
            // read as direction r1, so vertex 3 has its position at [18..20] and its direction at
            // [21..23]. In polygonIndices -1 ends a face and -2 ends a hole; startIndexes and
            // aantalIndexes give each range's start and length.
            Element.GeefPolygonen(out coordinaten, out polygonIndices, out startIndexes, out aantalIndexes, true);
            // polygoon is cleared only after a marker, not between ranges, so points left at the
            // end of one range carry into the next.
            var polygoon = new List<DhGePunt>();
            for (int i = 0; i < startIndexes.Length; ++i)
            {
                // indexes holds range i: start 10 and length 5 copy polygonIndices[10..14].
                var indexes = new int[aantalIndexes[i]];
                Array.Copy(polygonIndices, startIndexes[i], indexes, 0, aantalIndexes[i]);
                for (int j = 0; j < indexes.Length; ++j)
                {
                    if (indexes[j] == -1) // Polygoon eindigt
                    {
                        if (polygoon.Count > 0)
                        {
                            var polyGoon = new DhGePolygoon(polygoon);
                            // A face is used only if Opschonen succeeds and it keeps at least
                            // three points and an area above PuntTolerantie, which drops
                            // degenerate faces.
                            if (polyGoon.Opschonen() && polyGoon.Count > 2 && polyGoon.Oppervlakte() > DhGePunt.PuntTolerantie)
                            {
                                // r1 is read from the vertex just before the -1 marker, the face's
                                // last point.
                                var r1 = new DhGeRichting(coordinaten[indexes[j - 1] * 6 + 3], coordinaten[indexes[j - 1] * 6 + 4], coordinaten[indexes[j - 1] * 6 + 5]);
                                var snedeToegevoegd = false;

                                // Equals decides parallel or opposite; a face counts as a section
                                // face only if its first point also lies on the plane.
                                if (r1.Equals(vlak.Normaal) || (-r1).Equals(vlak.Normaal))
                                {
                                    if (vlak.PuntOp(polyGoon.PolylijnPunten[0]))
                                    {
                                        // With DoorsnedeOpties.Aanzicht no section is added,
                                        // snedeToegevoegd stays false and the face may still
                                        // become a view face below.
                                        if (doorsnedeopties == DoorsnedeOpties.SnedeEnAanzicht || doorsnedeopties == DoorsnedeOpties.Snede)
                                        {
                                            // Projectie2D keeps the polygon in world coordinates
                                            // with Kijkwijze Snede and a new scale set built from
                                            // the element's, while Projectie3D is a separate copy
                                            // moved into the plane's local frame whose bounding
                                            // box drives the sort.
                                            var oppervlak = new DhGeOppervlak(polyGoon);
                                            var lokaalSnedeOppervlak = new DhGe2DElement(oppervlak);
                                            lokaalSnedeOppervlak.Laag = Element.Laag;
                                            lokaalSnedeOppervlak.SchaalSet = new DhGeSchaalSet(Element.SchaalSet);
                                            lokaalSnedeOppervlak.StijlObjectId = Element.StijlObjectId;
                                            lokaalSnedeOppervlak.StijlDefObjectId = Element.StijlDefObjectId;
                                            lokaalSnedeOppervlak.AfbeeldInfo = new DhGeAfbeeldInfo(Element.AfbeeldInfo);
                                            lokaalSnedeOppervlak.AfbeeldInfo.Kijkwijze = KijkwijzeType.Snede;
                                            lokaalSnedeOppervlak.MateriaalId = Element.MateriaalId;

                                            var oppervlakInVlak = new DhGe2DElement(oppervlak.Copy() as DhGeOppervlak);
                                            oppervlakInVlak.Transformeer(vlak.NaarLokaal);
                                            oppervlakInVlak.Laag = Element.Laag;
                                            oppervlakInVlak.SchaalSet = Element.SchaalSet;
                                            Uitkomst.Add(new Projectie(Element.GeefInfo("CadCode"), oppervlakInVlak, lokaalSnedeOppervlak, new DhGeLijnSegment(new DhGePunt(), r1),  null, oppervlakInVlak.BoundingBox, vlak));
                                            snedeToegevoegd = true;
                                        }
                                    }
                                }
                                
                                // The dot product must exceed HoekTolerantie, so faces facing away
                                // from the normal or standing edge-on are skipped, and a face
                                // already added as a section is not added again as a view.
                                if (!snedeToegevoegd && r1.InProduct(vlak.Normaal) > DhGeRichting.HoekTolerantie) // Aanzicht mag afwijken van 0° met vlak, want vormafwijkingen in gaten/delen
                                {
                                    if (doorsnedeopties == DoorsnedeOpties.SnedeEnAanzicht || doorsnedeopties == DoorsnedeOpties.Aanzicht)
                                    {
                                        var g2d = new DhGe2DElement(new DhGeOppervlak(polyGoon));
                                        g2d.Laag = Element.Laag;
                                        g2d.Transformeer(vlak.NaarLokaal);
                                        // Projecting onto the plane can shrink a steep face to
                                        // near-zero area, so the same checks run again; g2d, moved
                                        // to local coordinates without projection, serves as
                                        // Projectie3D and supplies the bounding box.
                                        var projectieOpVlak = new DhGePolygoon(vlak.Projecteer(polyGoon.PolylijnPunten));
                                        if (projectieOpVlak.Opschonen() && projectieOpVlak.Count > 2 && projectieOpVlak.Oppervlakte() > DhGePunt.PuntTolerantie)
                                        {
                                            var aanzichtOppervlak = new DhGe2DElement(new DhGeOppervlak(projectieOpVlak));

                                            aanzichtOppervlak.StijlObjectId = Element.StijlObjectId;
                                            aanzichtOppervlak.StijlDefObjectId = Element.StijlDefObjectId;
                                            aanzichtOppervlak.AfbeeldInfo = new DhGeAfbeeldInfo(Element.AfbeeldInfo);
                                            aanzichtOppervlak.AfbeeldInfo.Kijkwijze = KijkwijzeType.Aanzicht;
                                            aanzichtOppervlak.SchaalSet = new DhGeSchaalSet(Element.SchaalSet);
                                            aanzichtOppervlak.Laag = Element.Laag;
                                            aanzichtOppervlak.MateriaalId = Element.MateriaalId;
                                            var projectie = new Projectie(Element.GeefInfo("CadCode"), g2d, aanzichtOppervlak, new DhGeLijnSegment(new DhGePunt(), r1), null, g2d.BoundingBox, vlak);
                                            Uitkomst.Add(projectie);
                                        }
                                    }
                                }
                            }

                            // Whatever the checks decided, the gathered points are discarded and
                            // the next face starts empty.
                            polygoon = new List<DhGePunt>();
                        }
                    }
                    else if (indexes[j] == -2) // Gat
                    {
                        // Gaten staan in hetzelfde vlak en hoeven dus niet in het vlak gezet te worden
                        if (polygoon.Count > 0)
                        {
                            // A hole passes the same cleanup and minimum-area checks as a face.
                            var holePolygoon = new DhGePolygoon(polygoon);
                            if (holePolygoon.Opschonen() && holePolygoon.Count > 2 &&
                                holePolygoon.Oppervlakte() > DhGePunt.PuntTolerantie)
                            {
                                var r1 = new DhGeRichting(coordinaten[indexes[j - 1] * 6 + 3],
                                    coordinaten[indexes[j - 1] * 6 + 4],
                                    coordinaten[indexes[j - 1] * 6 + 5]);

                               // A hole is attached only to the most recently added projection,
                               // and only when at least one projection exists. Holes met before
                               // then are discarded.
                               if (r1.InProduct(vlak.Normaal) > DhGeRichting.HoekTolerantie && Uitkomst.Count > 0) // Bij snede en doorsnede in hetzelfde vlak steek de doorsnede uit bij aanzichten met verschillende kleuren
                                {
                                    // The hole is moved into the local frame of the base plane of
                                    // the last projection's 2D surface before being added to its
                                    // holes.
                                    var lokaleBasis = (Uitkomst[Uitkomst.Count - 1].Projectie2D as DhGe2DElement).Oppervlak.BasisVlak as DhGeBasisVlakPlat;
                                    holePolygoon.Transformeer(lokaleBasis.NaarLokaal);
                                    (Uitkomst[Uitkomst.Count - 1].Projectie2D as DhGe2DElement).Oppervlak.Gaten.Add(
                                        holePolygoon);
                                }
                            }
                            // The hole's points are discarded whether or not it was attached.
                            polygoon = new List<DhGePunt>();
                        }
                    }
                    else
                    {
                        polygoon.Add(new DhGePunt(coordinaten[indexes[j] * 6], coordinaten[indexes[j] * 6 + 1],
                            coordinaten[indexes[j] * 6 + 2]));
                    }
                }
            }
            return Uitkomst;
        }

        /// <summary>
        /// Groups a placement, its 2D definition, the local viewing direction and whether it cuts
        /// the section plane; values are set only in the constructor. In this file it only appears
        /// as null in Projectie.
        /// </summary>
        public class PlaatsingsGegevens
        {
            public DhGeModelPlaatsing Plaatsing
            {
                get;
                private set;
            }
            public DhGe2DModelDefinitie Definitie
            {
                get;
                private set;
            }
            public DhGeRichting LokaleKijkrichting
            {
                get;
                private set;
            }
            public bool SnijdtSnedeVlak
            {
                get;
                private set;
            }
            public PlaatsingsGegevens(DhGeModelPlaatsing plaatsing, DhGe2DModelDefinitie definitie, DhGeRichting lokaleKijkrichting, bool snijdtSnedeVlak)
            {
                Plaatsing = plaatsing;
                Definitie = definitie;
                LokaleKijkrichting = lokaleKijkrichting;
                SnijdtSnedeVlak = snijdtSnedeVlak;
            }
            public override string ToString()
            {
                // Prints the placement code, the direction components in fixed-point format and
                // the flag; a null Plaatsing or LokaleKijkrichting throws NullReferenceException.
                return string.Format("{0}, ({1:F} {2:F} {3:F}), {4}", Plaatsing.Code, LokaleKijkrichting.x
                    , LokaleKijkrichting.y, LokaleKijkrichting.z, SnijdtSnedeVlak);
            }
        }
        /// <summary>
        /// One extracted face: Projectie2D is what ends up in the 2D model, Projectie3D the face in
        /// the plane's local frame, Segment a line from the origin to the face direction read by
        /// the sort, and BoundingBox the bounds the sort compares. All values are set once in the
        /// constructor.
        /// </summary>
        public class Projectie
        {
            public string CadCode
            {
                get;
                private set;
            }
            public DhGeElement Projectie3D
            {
                get;
                private set;
            }
            public DhGeElement Projectie2D
            {
                get;
                private set;
            }
            public DhGeSegment Segment
            {
                get;
                private set;
            }
            public PlaatsingsGegevens PlaatsingsGegevens
            {
                get;
                private set;
            }
            public DhGeBoundingBox BoundingBox
            {
                get;
                private set;
            }
            public DhGeBasisVlakPlat ProjectieVlak
            {
                get;
                private set;
            }
            /// <summary>
            /// The parameter snedeVlak is stored as ProjectieVlak.
            /// </summary>
            public Projectie(string cadCode, DhGeElement projectie3D, DhGeElement projectie2D, DhGeSegment segment, PlaatsingsGegevens plaatsingsGegevens, DhGeBoundingBox boundingBox, DhGeBasisVlakPlat snedeVlak)
            {
                this.CadCode = cadCode;
                this.Projectie3D = projectie3D;
                this.Projectie2D = projectie2D;
                this.Segment = segment;
                this.PlaatsingsGegevens = plaatsingsGegevens;
                this.BoundingBox = boundingBox;
                this.ProjectieVlak = snedeVlak;
            }
        }
        
        /// <summary>
        /// Bundles projections under a code. BoundingBox is combined from their boxes once in the
        /// constructor, so projections later added to the stored list are not reflected in it.
        /// </summary>
        class Aanzicht
        {
            public string Code { get; private set; }
            public List<Projectie> Projecties { get; private set; }
            public DhGeBoundingBox BoundingBox { get; private set; }
            public Aanzicht(string code, List<Projectie> projecties)
            {
                Code = code;
                Projecties = projecties;
                BoundingBox = CombineBounds(from vlak in projecties select vlak.BoundingBox);
            }

            public override string ToString()
            {
                // Shows the code and the number of projections.
                return string.Format("{0} {1}", Code, Projecties.Count);
            }
        }

        partial class UniekPlaatsingsKenmerk
        {
            /// <summary>
            /// Each property has a private setter, so only code within this class can assign it.
            /// </summary>
            public string Code { get; private set; }
            public DhGeRichting LokaleKijkrichting { get; private set; }
            public bool SnijdtSnedeVlak { get; private set; }
            public DhGe2DVlakvormigePlaatsing VlakPlaatsing { get; private set; }
        }
    }
}
