/*
 * Turns the elements of a 3D model into solid-geometry concepts and simplifies outlines.
 * GenereerAbstracter3DModel splits shape-keeping placements into their parts. It also appends
 * copies of flat-area placements whose outer boundary has been passed through VersimpelPolygoon,
 * which replaces runs of small-radius arcs with straight lines. GeefAfbeeldModel takes the model's
 * display model and, when solid geometry is requested, hands it to MaakNieuweGeometrie. That
 * method calls CreateConcept for each element, removes every element that yields a concept, and
 * wraps the concepts in DhGeMassiefElement objects, optionally merged per material and scale-set
 * pair. CreateConcept folds mirrored placement transforms into unmirrored ones, and the two
 * removal methods drop hole-definition content matched by code.
 */
using LorsaLin;
using DhGeometrie;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DhGeometrieBewerkingen
{
    public class DhGe3DModelBewerkingen
    {
        #region Constante waarden
        /// <summary>
        /// Arcs with a radius below this are replaced by VersimpelPolygoon; for example, a run
        /// containing an arc of radius 2.5 is removed, while a run whose arcs all have radius 3.0
        /// or more is kept.
        /// </summary>
        private const double minRadius = 3.0;

        /// <summary>
        /// When the straight segments around a removed arc run do not intersect, the bridging line
        /// between them must be at least 1.2 long; otherwise VersimpelPolygoon throws a
        /// DhException.
        /// </summary>
        private const double minRevitSegmentLengte = 1.2;
        #endregion

        #region Methoden
        /// <summary>
        /// Vervangt alle complexe plaatsingen en extrusies door éénvoudige (veel sneller te verwerken), 
        /// plat geplaatste extrusies.
        /// </summary>
        /// <param name="Model3D"></param>
        public static void GenereerAbstracter3DModel(DhGe3DModel Model3D)
        {
            // Ids are collected and removed only after the loop, so removals cannot shift the
            // indexes being walked. Because Count is read on every pass, the parts appended by
            // Splits are visited too, and any part that is itself a shape-keeping placement is
            // split in turn.
            List<DhGeObjectId> plaaksels = new List<DhGeObjectId>();

            for (int i = 0; i < Model3D.Count; i++)
            {
                DhGe2DVormvastePlaatsing per = Model3D[i] as DhGe2DVormvastePlaatsing;

                if (per != null)
                {
                    Model3D.AddRange(per.Splits());
                    plaaksels.Add(per.ObjectId);
                }
            }

            foreach (DhGeObjectId id in plaaksels)
            {
                Model3D.Remove(id);
            }

            // The simplified copies go into a separate model and are appended only after the loop,
            // so the loop never visits its own copies; the original placements stay in Model3D
            // beside them.
            DhGe3DModel nieuwModel = new DhGe3DModel();
            for (int i = 0; i < Model3D.Count; i++)
            {
                DhGe2DVlakvormigePlaatsing per2Dvlak = Model3D[i] as DhGe2DVlakvormigePlaatsing;
                if (per2Dvlak != null)
                {
                    // Placements with an empty outer boundary get no copy, since VersimpelPolygoon
                    // starts by reading the first segment.
                    if (per2Dvlak.Oppervlak.Buitenkant.Count > 0)
                    {
                        DhGe2DVlakvormigePlaatsing copyPer2Dvlak = per2Dvlak.Copy() as DhGe2DVlakvormigePlaatsing;
                        // Only the copy's outer boundary is simplified and its holes are left
                        // unchanged; a DhException from VersimpelPolygoon propagates out of this
                        // method and ends the pass part-way.
                        copyPer2Dvlak.Oppervlak.Buitenkant = VersimpelPolygoon(copyPer2Dvlak.Oppervlak.Buitenkant);
                        // Flags 0 to 4 are cleared on the original placement and flags 5 to 14 on
                        // the copy.
                        per2Dvlak.SchaalSet[0] = false;
                        per2Dvlak.SchaalSet[1] = false;
                        per2Dvlak.SchaalSet[2] = false;
                        per2Dvlak.SchaalSet[3] = false;
                        per2Dvlak.SchaalSet[4] = false;
                        copyPer2Dvlak.SchaalSet[5] = false;
                        copyPer2Dvlak.SchaalSet[6] = false;
                        copyPer2Dvlak.SchaalSet[7] = false;
                        copyPer2Dvlak.SchaalSet[8] = false;
                        copyPer2Dvlak.SchaalSet[9] = false;
                        copyPer2Dvlak.SchaalSet[10] = false;
                        copyPer2Dvlak.SchaalSet[11] = false;
                        copyPer2Dvlak.SchaalSet[12] = false;
                        copyPer2Dvlak.SchaalSet[13] = false;
                        copyPer2Dvlak.SchaalSet[14] = false;
                        nieuwModel.Add(copyPer2Dvlak);
                    }
                }
            }
            Model3D.AddRange(nieuwModel);
        }

        /// <summary>
        /// When SolidGeometrieIn2D5 is false, the display model is returned as produced. Otherwise,
        /// every element CreateConcept can convert is removed from it and the new solid elements
        /// are appended; elements that yield no concept stay in place.
        /// </summary>
        public static DhGeElementen GeefAfbeeldModel(DhGe3DModel Model3D, bool SolidGeometrieIn2D5, bool ElementenGroeperen, bool Behoud2DElementen)
        {
            DhGe3DModel model = Model3D.GeefAfbeeldModel() as DhGe3DModel;
            if (SolidGeometrieIn2D5)
            {
                IEnumerable<DhGeMassiefElement> geo = null;
                // An empty model skips generation, so geo stays null and nothing is added.
                if (model.Count > 0)
                {
                    geo = MaakNieuweGeometrie(model, ElementenGroeperen, Behoud2DElementen);
                }
                if (geo != null)
                {
                    foreach (DhGeMassiefElement nieuwElement in geo)
                    {
                        model.Add(nieuwElement);
                    }
                }
                model.ClearCurrency();
            }
            return model;
        }

        /// <summary>
        /// Returns null for unhandled element types, for extrusions whose path does not have
        /// exactly two points, and for several degenerate shapes; MaakNieuweGeometrie treats null
        /// as "leave the element in the model". On a mirrored placement, the extrusion branch flips
        /// the element's own outline and holes in place.
        /// </summary>
        public static DhGeRDFEngineConcept CreateConcept(DhGeElement element, bool Behoud2DElementen)
        {
            DhGeRDFEngineConcept concept = null;
            if (element is DhGe3DExtrusie)
            {
                DhGe3DExtrusie e3d = element as DhGe3DExtrusie;
                // Only straight two-point paths are converted, and the depth is the distance
                // between the two points: a path from (0,0,0) to (0,0,2.5) gives depth 2.5.
                if (e3d.Pad.PolylijnPunten.Count == 2)
                {
                    DhGeRichting extrusionDirection = new DhGeRichting(e3d.Pad.PolylijnPunten[0], e3d.Pad.PolylijnPunten[1]);
                    double extrDep = extrusionDirection.Lengte();
                    // Only the first surface of the outer shell is used, and its placement comes
                    // from the transform of its flat base plane.
                    DhGeTransformatie transf = (e3d.Buitenkant.Oppervlakken[0].BasisVlak as DhGeBasisVlakPlat).NaarGlobaal;
                    // This matrix negates x and leaves y, z and the origin as they are.
                    DhGeTransformatie mirrorTransf = new DhGeTransformatie(new DhGePunt(-1, 0, 0), new DhGePunt(0, 1, 0), new DhGePunt(0, 0, 1), new DhGePunt(0, 0, 0));

                    // For a mirrored placement, the profile is flipped in x and the transform is
                    // rebuilt from its axis columns with the x flip folded in. The origin (fourth
                    // column) is then re-applied as a translation, so the flip on the profile is
                    // compensated in the concept's transform.
                    if (transf.IsSpiegeling())
                    {
                        DhGePunten assen = transf.GeefKolommen();
                        DhGeTransformatie AssenTransf = new DhGeTransformatie(assen[0], assen[1], assen[2], new DhGePunt(0, 0, 0));

                        e3d.Buitenkant.Oppervlakken[0].Buitenkant.Transformeer(mirrorTransf);
                        e3d.Buitenkant.Oppervlakken[0].Gaten.Transformeer(mirrorTransf);
                        transf = mirrorTransf.Inverteer() * AssenTransf;
                        transf.Verplaats(assen[3]);
                    }

                    // The outline is copied, so the concept does not share the element's polygon
                    // object.
                    DhGeExtrudedPolygon extrudedPolygon = new DhGeExtrudedPolygon(e3d.Buitenkant.Oppervlakken[0].Buitenkant.Copy() as DhGePolygoon, extrDep);

                    if (e3d.Buitenkant.Oppervlakken[0].Gaten.Count > 0)
                    {
                        DhGePrimitivesCollection geometry = new DhGePrimitivesCollection();

                        for (int j = 0; j < e3d.Buitenkant.Oppervlakken[0].Gaten.Count; j++)
                        {
                            DhGePolygoon polygoon = e3d.Buitenkant.Oppervlakken[0].Gaten[j];

                            // Holes with at most three polyline points are skipped; if every hole
                            // is skipped, the plain extrusion is used instead of a boolean
                            // operation.
                            if (polygoon.PolylijnPunten.Count > 3)
                            {
                                DhGeExtrudedPolygon extrudedPolygoon = new DhGeExtrudedPolygon(polygoon.Copy() as DhGePolygoon, extrusionDirection.Lengte());
                                geometry.Add(extrudedPolygoon, true);
                            }
                        }
                        if (geometry.Count > 0)
                        {
                            // The result is the outer extrusion minus the collection of hole
                            // extrusions, all extruded to the same depth.
                            concept = new DhGeBooleanOperation(extrudedPolygon, geometry, DhGeBooleanOperationType.difference);
                        }
                        else
                        {
                            concept = extrudedPolygon;
                        }
                    }
                    else
                    {
                        concept = extrudedPolygon;
                    }

                    // Only a plain extruded polygon also receives the transform as its sketch
                    // plane; a boolean operation gets only Transformatie.
                    concept.Transformatie = transf;
                    if (concept is DhGeExtrudedPolygon){
                        (concept as DhGeExtrudedPolygon).SketchPlane = transf;
                    }
                }
            }
            else if (element is DhGe3DPiramide)
            {
                DhGe3DPiramide piramide = element as DhGe3DPiramide;
                // A and B are the bottom corners at the reference height; C and D are the top
                // corners at reference height plus element height.
                DhGePunt A = new DhGePunt(piramide.Punt1Onder.x, piramide.Punt1Onder.y, piramide.HoogteInfo.ReferentieHoogte);
                DhGePunt B = new DhGePunt(piramide.Punt2Onder.x, piramide.Punt2Onder.y, piramide.HoogteInfo.ReferentieHoogte);
                DhGePunt C = new DhGePunt(piramide.Punt1Boven.x, piramide.Punt1Boven.y, piramide.HoogteInfo.ReferentieHoogte + piramide.HoogteInfo.ElementHoogte);
                DhGePunt D = new DhGePunt(piramide.Punt2Boven.x, piramide.Punt2Boven.y, piramide.HoogteInfo.ReferentieHoogte + piramide.HoogteInfo.ElementHoogte);
                DhGeTransformatie transf = piramide.LokaalStelsel.NaarGlobaal;

                DhGeTransformatie mirrorTransf = new DhGeTransformatie(new DhGePunt(-1, 0, 0), new DhGePunt(0, 1, 0), new DhGePunt(0, 0, 1), new DhGePunt(0, 0, 0));
                if (transf.IsSpiegeling())
                {
                    DhGePunten assen = transf.GeefKolommen();
                    DhGeTransformatie AssenTransf = new DhGeTransformatie(assen[0], assen[1], assen[2], new DhGePunt(0, 0, 0));

                    // For a mirrored placement, the four corners are flipped in x and the
                    // transform is rebuilt in the same way as in the extrusion branch.
                    mirrorTransf.Transformeer(A);
                    mirrorTransf.Transformeer(B);
                    mirrorTransf.Transformeer(C);
                    mirrorTransf.Transformeer(D);
                    transf = mirrorTransf.Inverteer() * AssenTransf;
                    transf.Verplaats(assen[3]);
                }

                // When the top corners equal the bottom corners, the shape is a straight box: the
                // axis-aligned rectangle spanned by A and B is extruded by ElementHoogte. For
                // example, A=(0,0) and B=(2,3) give (0,0),(2,0),(2,3),(0,3).
                if (piramide.Punt1Onder.Equals(piramide.Punt1Boven) && piramide.Punt2Onder.Equals(piramide.Punt2Boven))
                {
                    DhGePunten punten = new DhGePunten();
                    punten.Add(new DhGePunt(A.x, A.y, piramide.HoogteInfo.ReferentieHoogte));
                    punten.Add(new DhGePunt(B.x, A.y, piramide.HoogteInfo.ReferentieHoogte));
                    punten.Add(new DhGePunt(B.x, B.y, piramide.HoogteInfo.ReferentieHoogte));
                    punten.Add(new DhGePunt(A.x, B.y, piramide.HoogteInfo.ReferentieHoogte));
                    concept = new DhGeExtrudedPolygon(punten, piramide.HoogteInfo.ElementHoogte, transf);
                }
                else
                {
                    // Otherwise, a clipped pyramid is built from the four corners.
                    concept = new DhGeClippedPyramid(A, B, C, D);
                }
                concept.Transformatie = transf;
            }
            else if (element.GetType() == typeof(DhGe3DElement))
            {
                // The exact type test means only plain DhGe3DElement instances reach this branch;
                // subclasses not matched above get a null concept.
                DhGe3DElement elem = element as DhGe3DElement;
                DhGePrimitivesCollection geometry = new DhGePrimitivesCollection();

                for (int j = 0; j < elem.Buitenkant.Oppervlakken.Count; j++)
                {
                    // Each surface outline is split into straight-line points and the last point
                    // is dropped. A surface with three or fewer points makes the whole element
                    // return null, discarding surfaces already built.
                    DhGePunten punten = elem.Buitenkant.Oppervlakken[j].Buitenkant.SplitsInLijnen(36, DhGePunt.PuntTolerantie);

                    if (punten.Count > 3)
                    {
                        punten.RemoveLast();
                    }
                    else
                    {
                        return null;
                    }
                    // Depth 0 gives a flat face, placed by its own base plane.
                    DhGeExtrudedPolygon extrudedPolygoon = new DhGeExtrudedPolygon(punten, 0, (elem.Buitenkant.Oppervlakken[j].BasisVlak as DhGeBasisVlakPlat).NaarGlobaal);
                    geometry.Add(extrudedPolygoon, true);
                }

                // A single face is returned on its own rather than wrapped, and the collection is
                // cleared after its only item is taken.
                if (geometry.Count == 1)
                {
                    concept = geometry[0];
                    geometry.Clear();
                }
                else
                {
                    concept = geometry;
                }
            }
            else if (element is DhGe2DElement)
            {
                // With Behoud2DElementen set, 2D elements are never converted and stay in the
                // model.
                if (Behoud2DElementen)
                {
                    return null;
                }

                DhGe2DElement plaatsing = element as DhGe2DElement;
                double ext = 0;
                // Without HoogteInfo, the extrusion depth is 0 and there is no vertical offset;
                // with it, the depth is ElementHoogte and the faces are lifted to
                // ReferentieHoogte.
                DhGeTransformatie assenkruisTransf = new DhGeTransformatie();
                if (element.HoogteInfo != null)
                {
                    ext = element.HoogteInfo.ElementHoogte;
                    assenkruisTransf.Verplaats(new DhGePunt(0, 0, element.HoogteInfo.ReferentieHoogte));
                }
                DhGeTekenStijl stijl = null;

                // If the grandparent is a DhGeGeometrie and the element's style is found with no
                // area-style entries, null is returned, so an element without fill becomes no
                // solid. If no style is found, conversion goes on.
                if (element.Parent != null && element.Parent.Parent != null)
                {
                    if (element.Parent.Parent is DhGeGeometrie)
                    {
                        (element.Parent.Parent as DhGeGeometrie).AfbeeldDefinities.ZoekStijl(plaatsing.StijlObjectId, out stijl);
                        if (stijl != null)
                        {
                            if (stijl.VlakStijl == null || stijl.VlakStijl.Count == 0)
                            {
                                return null;
                            }
                        }
                    }
                }

                DhGePrimitivesCollection geometry = new DhGePrimitivesCollection();
                DhGeOppervlakken oppervlakken = plaatsing.Oppervlak.SplitsInVlakken(64, 0.05d);
                for (int i = 0; i < oppervlakken.Count; i++)
                {
                    DhGeOppervlak oppervlak = oppervlakken[i];

                    // The outline is brought into the face's local coordinates, so it can be
                    // extruded along local z and then placed by transf.
                    DhGePolygoon polygoon = oppervlak.BasisVlak.TransformeerNaarLokaal(oppervlak.Buitenkant);

                    DhGeTransformatie transf = assenkruisTransf * (oppervlak.BasisVlak as DhGeBasisVlakPlat).NaarGlobaal;
                    DhGeTransformatie mirrorTransf = new DhGeTransformatie(new DhGePunt(-1, 0, 0), new DhGePunt(0, 1, 0), new DhGePunt(0, 0, 1), new DhGePunt(0, 0, 0));

                    bool mirrored = false;
                    // De polylijn moet "omgekeerd" zijn, dus met de wijzers van de klok mee te tekenen.
                    if (transf.IsSpiegeling())
                    {
                        mirrored = true;
                        DhGePunten assen = transf.GeefKolommen();
                        DhGeTransformatie AssenTransf = new DhGeTransformatie(assen[0], assen[1], assen[2], new DhGePunt(0, 0, 0));

                        polygoon.Transformeer(mirrorTransf);
                        transf = mirrorTransf.Inverteer() * AssenTransf;
                        transf.Verplaats(assen[3]);
                    }

                    DhGePunten punten = polygoon.PolylijnPunten;

                    // A face whose local outline has fewer than four points makes the whole
                    // element return null, even if earlier faces were built.
                    if (punten.Count < 4)
                    {
                        return null;
                    }

                    // A self-intersecting outline is split into separate polygons; each is
                    // extruded on its own and has the same holes subtracted.
                    DhGePolygonen surfaces = new DhGePolygoon(punten).SplitsZelfSnijdend();
                    for (int j = 0; j < surfaces.Count; j++)
                    {
                        DhGeExtrudedPolygon extrudedPolygoon = new DhGeExtrudedPolygon(surfaces[j].PolylijnPunten, ext);
                        DhGeRDFEngineConcept polygoon2Concept = extrudedPolygoon;
                        if (oppervlak.Gaten.Count > 0)
                        {
                            // Each hole is flipped like the outline when mirrored, so both stay
                            // aligned. Holes with at least four points have their pieces unioned
                            // and subtracted, so with two holes the result is (outline − hole1) −
                            // hole2.
                            for (int ValueCount = 0; ValueCount < oppervlak.Gaten.Count; ValueCount++)
                            {
                                DhGePolygoon polygoon2 = oppervlak.BasisVlak.TransformeerNaarLokaal(oppervlak.Gaten[ValueCount]);
                                if (mirrored)
                                {
                                    polygoon2.Transformeer(mirrorTransf);
                                }

                                DhGePunten punten2 = polygoon2.SplitsInLijnen(36, DhGePunt.PuntTolerantie);

                                if (punten2.Count >= 4)
                                {
                                    DhGePolygonen subsurfaces = new DhGePolygoon(punten2).SplitsZelfSnijdend();
                                    DhGeRDFEngineConcept polygoonConcept = new DhGeExtrudedPolygon(subsurfaces[0].PolylijnPunten, ext);
                                    for (int j2 = 1; j2 < subsurfaces.Count; j2++)
                                    {
                                        DhGeExtrudedPolygon extrudedPolygoon2 = new DhGeExtrudedPolygon(subsurfaces[j2].PolylijnPunten, ext);
                                        polygoonConcept = new DhGeBooleanOperation(polygoonConcept, extrudedPolygoon2, DhGeBooleanOperationType.union);
                                    }
                                    polygoon2Concept = new DhGeBooleanOperation(polygoon2Concept, polygoonConcept, DhGeBooleanOperationType.difference);
                                }
                            }
                        }

                        polygoon2Concept.Transformatie = transf;
                        if (polygoon2Concept is DhGeExtrudedPolygon)
                        {
                            (polygoon2Concept as DhGeExtrudedPolygon).SketchPlane = transf;
                        }
                        geometry.Add(polygoon2Concept, true);
                    }
                }

                // If no face produced a concept, the result stays null and the element is kept.
                if (geometry.Count == 1)
                {
                    concept = geometry[0];
                    geometry.Clear();
                }
                else if (geometry.Count > 1)
                {
                    concept = geometry;
                }
            }
            return concept;
        }

        /// <summary>
        /// Removes every model placement whose Code equals GatDefinitieCode, ignoring case. Model3D
        /// itself is modified and returned, and ids are removed after the scan so indexes do not
        /// shift while reading.
        /// </summary>
        public static DhGeElementen VerwijderDhGatDefinities(DhGe3DModel Model3D)
        {
            DhGe3DModel model = Model3D as DhGe3DModel;

            List<DhGeObjectId> removeIds = new List<DhGeObjectId>();
            for (int i = 0; i < model.Count; i++)
            {
                DhGeModelPlaatsing geo = Model3D[i] as DhGeModelPlaatsing;

                if (geo != null && string.Compare(geo.Code, DhGeCadCode.GatDefinitieCode, true) == 0)
                {
                    removeIds.Add(geo.ObjectId);
                }
            }

            foreach (DhGeObjectId id in removeIds)
            {
                model.Remove(id);
            }

            return model;
        }

        /// <summary>
        /// For each model definition with the hole-definition code, all of its elements are
        /// removed, but the definition itself stays. Ids are gathered first so the element
        /// collection is not changed while it is enumerated, and the same geom instance is
        /// returned.
        /// </summary>
        public static DhGeGeometrie VerwijderDhGatDefinitie(DhGeGeometrie geom)
        {
            foreach(IDhGeModelDefinitie mdef in geom.ModelDefinities)
            {
                if (string.Compare(mdef.Code, DhGeCadCode.GatDefinitieCode, true) == 0)
                {
                    List<DhGeObjectId> removeIds = new List<DhGeObjectId>();
                    foreach (DhGeElement elem in mdef.Elementen)
                    {
                        removeIds.Add(elem.ObjectId);
                    }
                    foreach (DhGeObjectId id in removeIds)
                    {
                        mdef.Elementen.Remove(id);
                    }
                }
            }
            return geom;
        }
        #endregion

        #region Private Methoden
        /// <summary>
        /// Works on a copy and builds a new polyline. A run of consecutive arcs containing any arc
        /// with radius below 3.0 is replaced by extending the straight segments on both sides to
        /// their intersection; if those segments do not intersect, a bridging line is used instead.
        /// Runs whose arcs all have large enough radii are kept unchanged.
        /// </summary>
        private static DhGePolygoon VersimpelPolygoon(DhGePolygoon polygoon)
        {
            DhGePolygoon poly = polygoon.Copy() as DhGePolygoon;
            DhGePolylijn nieuwePolylijn = new DhGePolylijn();

            int i = 0;
            int j = poly.Count - 1;
            bool vervangBegin = false;
            bool vervangEind = false;

            // For an outline that starts with an arc, i moves past the leading arcs and j back
            // over the trailing arcs, so the arcs before i and after j form one run that wraps
            // around the start.
            if (poly[i] is DhGeBoogSegment)
            {
                while (i < poly.Count && poly[i] is DhGeBoogSegment)
                {
                    if ((poly[i] as DhGeBoogSegment).Radius < minRadius)
                    {
                        vervangBegin = true;
                    }
                    i++;
                }

                while (j >= i && poly[j] is DhGeBoogSegment)
                {
                    if ((poly[j] as DhGeBoogSegment).Radius < minRadius)
                    {
                        vervangBegin = true;
                    }
                    j--;
                }

                if (vervangBegin && i < poly.Count)
                {
                    // poly[j] is the straight segment before the wrapped run and poly[i] the one
                    // after it. For example, with arc,line,line,line,arc, i=1 and j=3; this emits
                    // poly[3] shortened to the intersection and poly[1] starting from it, and the
                    // main loop then adds only poly[2].
                    DhGePunten intSec = poly[i].SnijOneindig(poly[j]);

                    if (intSec.Count > 0)
                    {
                        nieuwePolylijn.Add(new DhGeLijnSegment(poly[j].BeginPunt, intSec[0]));
                        nieuwePolylijn.Add(new DhGeLijnSegment(intSec[0], poly[i].EindPunt));
                        i++;
                        // When j is still the last index, the last segment has already been
                        // emitted here, so the main loop is told to skip it.
                        if (j == poly.Count - 1)
                        {
                            vervangEind = true;
                        }
                    }
                    else
                    {
                        // Parallel neighbours get no intersection, so both are kept and joined by
                        // a straight line from the end of poly[j] to the start of poly[i].
                        nieuwePolylijn.Add(poly[j]);
                        DhGeLijnSegment li = new DhGeLijnSegment(poly[j].EindPunt, poly[i].BeginPunt);
                        if (li.Lengte() < minRevitSegmentLengte)
                        {
                            throw new DhException("Kan polygoon niet versimpelen.");
                        }
                        nieuwePolylijn.Add(li);
                        nieuwePolylijn.Add(poly[i]);
                        i++;
                    }
                }
                else
                {
                    // No small arc was found at the wrap, or the outline has no straight segment,
                    // so the whole polygon is processed by the main loop from the start.
                    vervangBegin = false;
                    i = 0;
                    j = poly.Count - 1;
                }
            }

            // n counts the arcs in the current run and m holds the index of its first arc; k
            // becomes the index of its last arc once a straight segment ends the run.
            bool reset = false;
            int n = 0;
            int m = 0;
            int k = 0;
            // When the wrap was replaced, poly[j] was already emitted, so the loop stops before j;
            // otherwise it runs through j. An arc run still open when the loop ends is kept as is,
            // since no straight segment follows to trigger the check.
            for (int o = i; o < j || (!vervangBegin && o == j); o++)
            {
                DhGeSegment seg = poly[o];
                if (seg is DhGeBoogSegment)
                {
                    if (n == 0)
                    {
                        m = o;
                    }
                    n++;
                    nieuwePolylijn.Add(seg);
                }
                else
                {
                    // A straight segment closes the current arc run, which is then checked for any
                    // arc below the minimum radius.
                    if (n != 0)
                    {
                        k = o - 1;
                        //iteratie tussenboog
                        reset = false;
                        for (int l = m; l <= k; l++)
                        {
                            if ((poly[l] as DhGeBoogSegment).Radius < minRadius)
                            {
                                reset = true;
                            }
                        }

                        if (reset)
                        {
                            // The run's arcs already appended are removed again. The straight
                            // segment before the run is then intersected with the current one: the
                            // last emitted line is cut at the intersection and the current line
                            // restarts there.
                            for (int r = 0; r < n; r++)
                            {
                                nieuwePolylijn.Remove(nieuwePolylijn.Count - 1);
                            }
                            DhGePunten intSec = new DhGePunten();
                            intSec = poly[m - 1].SnijOneindig(poly[o]);
                            if (intSec.Count > 0)
                            {
                                DhGeLijnSegment lijn = nieuwePolylijn[nieuwePolylijn.Count - 1].Copy() as DhGeLijnSegment;
                                nieuwePolylijn[nieuwePolylijn.Count - 1] = new DhGeLijnSegment(lijn.BeginPunt, intSec[0]);
                                lijn = poly[o] as DhGeLijnSegment;
                                nieuwePolylijn.Add(new DhGeLijnSegment(intSec[0], lijn.EindPunt));
                            }
                            else
                            {
                                // Without an intersection, a bridging line joins the two straight
                                // segments and the current segment is kept; a bridge shorter than
                                // 1.2 throws.
                                DhGeLijnSegment lijn = new DhGeLijnSegment(poly[m - 1].EindPunt, poly[o].BeginPunt);
                                if (lijn.Lengte() >= minRevitSegmentLengte)
                                {
                                    nieuwePolylijn.Add(new DhGeLijnSegment(poly[m - 1].EindPunt, poly[o].BeginPunt));
                                    nieuwePolylijn.Add(seg);
                                }
                                else
                                {
                                    throw new DhException("Kan polygoon niet versimpelen.");
                                }
                            }
                        }
                        else
                        {
                            nieuwePolylijn.Add(seg);
                        }
                        n = 0;
                    }
                    else if (!vervangEind || o != poly.Count - 1)
                    {
                        // vervangEind skips the last segment only when the wrap handling already
                        // emitted it.
                        nieuwePolylijn.Add(seg);
                    }
                }
            }

            return new DhGePolygoon(nieuwePolylijn);
        }

        /// <summary>
        /// Elements that yield a concept are removed from the model, and i is decremented after
        /// RemoveAt so the element that slides into that index is not skipped. Any exception is
        /// rethrown as a new Exception carrying only the original message.
        /// </summary>
        private static IEnumerable<DhGeMassiefElement> MaakNieuweGeometrie(DhGe3DModel model, bool ElementenGroeperen, bool Behoud2DElementen)
        {
            if (ElementenGroeperen)
            {
                // Elements with equal material id and scale set share one solid. The first element
                // of a group supplies its data; the second turns the solid's shape into a
                // collection holding both concepts, and later ones are added to that collection.
                Dictionary<KeyValuePair<DhGeObjectId, DhGeSchaalSet>, DhGeMassiefElement> materiaalGroepen = new Dictionary<KeyValuePair<DhGeObjectId, DhGeSchaalSet>, DhGeMassiefElement>();

                for (int i = 0; i < model.Count; i++)
                {
                    try
                    {
                        DhGeElement element = model[i];

                        DhGeRDFEngineConcept concept = CreateConcept(element, Behoud2DElementen);

                        if (concept == null)
                        {
                            continue;
                        }

                        model.RemoveAt(i);
                        i--;

                        KeyValuePair<DhGeObjectId, DhGeSchaalSet> materiaalGroepEigenschap = new KeyValuePair<DhGeObjectId, DhGeSchaalSet>(element.MateriaalId, element.SchaalSet);

                        if (materiaalGroepen.ContainsKey(materiaalGroepEigenschap))
                        {
                            DhGeMassiefElement groep = materiaalGroepen[materiaalGroepEigenschap];
                            DhGePrimitivesCollection vorm = groep.Vorm as DhGePrimitivesCollection;
                            if (vorm == null)
                            {
                                vorm = new DhGePrimitivesCollection();
                                vorm.Add(groep.Vorm, true);
                                groep.Vorm = vorm;
                            }
                            vorm.Add(concept, true);
                        }
                        else
                        {
                            materiaalGroepen[materiaalGroepEigenschap] = new DhGeMassiefElement(element, element.AfbeeldInfo);
                            materiaalGroepen[materiaalGroepEigenschap].Vorm = concept;
                            materiaalGroepen[materiaalGroepEigenschap].HoogteInfo = null;
                        }

                    }
                    catch (Exception ex)
                    {
                        throw new Exception("Fout bij verwerken van 3d geometrie: " + ex.Message);
                    }

                }

                return materiaalGroepen.Values;

            }
            else
            {
                // Without grouping, each converted element gets its own solid, created in model
                // order.
                List<DhGeMassiefElement> model3D = new List<DhGeMassiefElement>();
                for (int i = 0; i < model.Count; i++)
                {
                    try
                    {
                        DhGeElement element = model[i];

                        DhGeRDFEngineConcept concept = CreateConcept(element, Behoud2DElementen);

                        if (concept == null)
                        {
                            continue;
                        }

                        model.RemoveAt(i);
                        i--;

                        DhGeMassiefElement afbeeldElement = new DhGeMassiefElement(element, element.AfbeeldInfo);
                        afbeeldElement.Vorm = concept;
                        afbeeldElement.HoogteInfo = null;
                        model3D.Add(afbeeldElement);
                    }
                    catch (Exception ex)
                    {
                        throw new Exception("Fout bij verwerken van 3d geometrie: " + ex.Message);
                    }
                }
                return model3D;
            }
        }
        #endregion
    }
}
