/*
 * Fills IFC common property sets for building elements and resolves wall junctions on one building
 * storey. VulCommonPropertySet chooses a Pset_*Common set from the IFC class name and the prefix
 * of the NL-SfB layer code. LosKnopenOp gathers qualifying line-shaped wall placements and
 * openings, asks DhGeKnoopOplosser for the junctions between them, and drops the nodes absorbed by
 * the equal second-order resolution. It then has LosResterendeAansluitingenOp trim, extend or join
 * the remaining shells before the segments are decoupled. NodeIndex text values on placements tie
 * each placement to a position in the shared node list, so they are adjusted whenever nodes are
 * removed.
 */
using Common.Logging;
using DhBerichtenService;
using DhGeometrie;
using DhGeometrieBewerkingen;
using PelveNor;
using DhObject;
using GalreLin;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CylaZo.Analyse
{
    public partial class IFC
    {
        /// <summary>
        /// Writes one common property set, chosen by ifcClass (compared case-insensitively) and for
        /// some classes by the prefix of nlsfbLaag. Classes not matched below get no set. Both
        /// strings are dereferenced, so neither may be null. Example: an IfcWall on layer "21.1"
        /// with no "dragend" item gets IsExternal true and LoadBearing false.
        /// </summary>
        private static void VulCommonPropertySet(DhIfcDocument ifcDocument, long elementId, DhInstantie instantie, string nlsfbLaag, string ifcClass)
        {
            // The first matching class wins. The "28" layer test at the end is only reached for
            // classes not listed before it.
            if (ifcClass.Equals("IfcWall", StringComparison.InvariantCultureIgnoreCase) || ifcClass.Equals("IfcWallStandardCase", StringComparison.InvariantCultureIgnoreCase))
            {
                List<DhIfcProperty> properties = new List<DhIfcProperty>()
                {
                    new DhIfcProperty("IsExternal", nlsfbLaag.StartsWith("21"))
                };
                // The null-conditional sends a null instantie to the else branch, so LoadBearing
                // then comes from the layer. If the "dragend" item exists but its Waarde is null,
                // neither branch adds LoadBearing and the set holds only IsExternal. The value is
                // cast to bool, so it must be boolean.
                if (instantie?.Items["dragend"] != null)
                {
                    if(instantie.Items["dragend"].Waarde != null)
                   properties.Add(new DhIfcProperty("LoadBearing", (bool)instantie.Items["dragend"].Waarde));
                }
                else
                {
                    // Without an explicit "dragend" item, a wall counts as load-bearing only on
                    // layers starting with "28".
                    properties.Add(new DhIfcProperty("LoadBearing", nlsfbLaag.StartsWith("28")));
                }

                // Only walls need a list, because LoadBearing is optional there. Below, doors and
                // windows are external unless their layer starts with "32", roofs are marked
                // external, and stairs and railings internal.
                ifcDocument.ZetProperties(elementId, "Pset_WallCommon",
                    properties);
            }

            else if (ifcClass.Equals("IfcDoor", StringComparison.InvariantCultureIgnoreCase) || ifcClass.Equals("IfcWindow", StringComparison.InvariantCultureIgnoreCase))
                ifcDocument.ZetProperties(elementId, ifcClass.Equals("IfcDoor", StringComparison.InvariantCultureIgnoreCase) ? "Pset_DoorCommon" : "Pset_WindowCommon",
                    new[] { new DhIfcProperty("IsExternal", !nlsfbLaag.StartsWith("32")) });

            else if (ifcClass.Equals("IfcRoof", StringComparison.InvariantCultureIgnoreCase))
                ifcDocument.ZetProperties(elementId, "Pset_RoofCommon",
                    new[] { new DhIfcProperty("IsExternal", true) });

            else if (ifcClass.Equals("IfcStair", StringComparison.InvariantCultureIgnoreCase))
                ifcDocument.ZetProperties(elementId, "Pset_StairCommon",
                    new[] { new DhIfcProperty("IsExternal", false) });

            else if (ifcClass.Equals("IfcSlab", StringComparison.InvariantCultureIgnoreCase))
                ifcDocument.ZetProperties(elementId, "Pset_SlabCommon",
                    new[] {
                    new DhIfcProperty("IsExternal", nlsfbLaag.StartsWith("13")),
                    new DhIfcProperty("LoadBearing", nlsfbLaag.StartsWith("13") || nlsfbLaag.StartsWith("23")) });

            
            else if (ifcClass.Equals("IfcRailing", StringComparison.InvariantCultureIgnoreCase))
                ifcDocument.ZetProperties(elementId, "Pset_RailingCommon",
                    new[] { new DhIfcProperty("IsExternal", false) });

            else if (nlsfbLaag.StartsWith("28"))
            {
                // The empty name marks that none of column, beam or member matched; in that case
                // no set is written.
                var propertySetNaam = "";
                if (ifcClass.Equals("IfcColumn", StringComparison.InvariantCultureIgnoreCase))
                    propertySetNaam = "Pset_ColumnCommon";
                else if (ifcClass.Equals("IfcBeam", StringComparison.InvariantCultureIgnoreCase))
                    propertySetNaam = "Pset_BeamCommon";
                else if (ifcClass.Equals("IfcMember", StringComparison.InvariantCultureIgnoreCase))
                    propertySetNaam = "Pset_MemberCommon";

                // Columns, beams and members on "28" layers get fixed values: internal and
                // load-bearing.
                if (propertySetNaam != "")
                    ifcDocument.ZetProperties(elementId, propertySetNaam,
                        new[] {
                        new DhIfcProperty("IsExternal", false),
                        new DhIfcProperty("LoadBearing", true) });
            }
        }

        /// <summary>
        /// Works on the storey's node list in place. Nodes whose shells are merged away are
        /// removed, and surviving wall nodes are replaced by copies, one per resulting placement,
        /// appended at the end. gatenGeom returns the openings, and muurPlaatsingen the wall
        /// placements with Index equal to their list position.
        /// </summary>
        private void LosKnopenOp(List<BIMNode> nodesOpBouwlaag, out DhGeGeometrie gatenGeom, out List<DhGeKnoopOplosser.ElementMetIndex> muurPlaatsingen)
        {
            // knoopGeom holds only the walls to be resolved. Merging the storey's definitions lets
            // the placements added to it resolve their definition codes.
            var knoopGeom = new DhGeGeometrie();
            knoopGeom.AfbeeldDefinities.Merge(WoningGeometrie.AfbeeldDefinities);
            knoopGeom.ModelDefinities.Merge(WoningGeometrie.ModelDefinities);

            // Openings go into a separate geometry with the same definitions and are handed back
            // to the caller.
            gatenGeom = new DhGeGeometrie();
            gatenGeom.AfbeeldDefinities.Merge(WoningGeometrie.AfbeeldDefinities);
            gatenGeom.ModelDefinities.Merge(WoningGeometrie.ModelDefinities);
            foreach (var node in nodesOpBouwlaag)
            {
                // A node without a model placement yields null here and matches neither branch.
                var plaatsing = node["Plaatsing"] as DhGeModelPlaatsing;
                if (plaatsing is DhGe2DLijnvormigePlaatsing)
                {
                    // A line placement whose code does not resolve to a line definition is logged
                    // and skipped.
                    if (!(WoningGeometrie.ModelDefinities[plaatsing.Code] is DhGe2DLijnvormigeDefinitie lijnDef))
                    {
                        m_Logger.Error("Modeldefinitie kwijt van plaatsing " + plaatsing.Code);
                        continue;
                    }
                    // Only shells less than 100 deep in their global bounding box, with corner
                    // solutions, shortenable and with height info take part in junction solving;
                    // all other walls are left as they are.
                    if ((plaatsing as DhGe2DLijnvormigePlaatsing).GlobalePolylijn.BoundingBox.Diepte < 100 && lijnDef.HeeftHoekoplossingen && lijnDef.Inkortbaar && plaatsing.HoogteInfo != null)                    {
                        knoopGeom.Model3D.Add(plaatsing);
                        // NodeIndex stores the node's position so the placement can be mapped back
                        // after its geometry is rewritten. IndexOf returns the first match, so a
                        // node listed twice gets its first position.
                        plaatsing.ZetTekstWaarde("NodeIndex", nodesOpBouwlaag.IndexOf(node).ToString());
                    }
                }
                else if (DhGeKnoopOplosser.IsGat(plaatsing))
                {
                    gatenGeom.Model3D.Add(plaatsing);
                }
            }

            // Each Index is the element's position in knoopGeom.Model3D; the lookup by element.Key
            // below relies on that.
            muurPlaatsingen = knoopGeom.Model3D.Select((elem, index) => new DhGeKnoopOplosser.ElementMetIndex(elem, index)).ToList();

            List<DhGeKnoopOplosser.Ontmoeting> ontmoetingen = DhGeKnoopOplosser.SchilOntmoetingen(muurPlaatsingen);

            // The keys of the returned dictionary are positions in knoopGeom.Model3D; the node of
            // each key is removed below.
            Dictionary<int, int> nieuweId = DhGeKnoopOplosser.LosGelijkwaardigeOrde2AansluitingenOp(muurPlaatsingen, ontmoetingen);
            // Iterating a copy allows removal from the original list. Eind2 meetings of a shell
            // with itself are dropped before the remaining junctions are resolved.
            foreach (var ont in ontmoetingen.ToList())
            {
                if (ont.Type == DhGeKnoopOplosser.OntmoetingType.Eind2 && ont.Schil1.Index == ont.Schil2.Index)
                    ontmoetingen.Remove(ont);
            }
            foreach (var element in nieuweId)
            {
                // Nodes are matched by reference to the placement at the key's position.
                var knoopNode = nodesOpBouwlaag.FirstOrDefault(node => node["Plaatsing"] == knoopGeom.Model3D[element.Key]);
                if (knoopNode != null)
                {
                    // index1 comes from the current list, which already lacks nodes removed in
                    // earlier iterations, so the tags stay consistent across several removals.
                    int index1 = nodesOpBouwlaag.IndexOf(knoopNode);
                    nodesOpBouwlaag.Remove(knoopNode);
                    // Removing a node shifts every later node down one place, so each NodeIndex
                    // tag above the removed position is decremented to keep pointing at the same
                    // node. Example: removing position 3 turns tag "5" into "4" and leaves tags 0
                    // to 3 unchanged.
                    foreach (var plaatsing in muurPlaatsingen)
                    {
                        var nodeIndex = plaatsing.Element.As<DhGeModelPlaatsing>()?.GeefTekstWaarde("NodeIndex");
                        if (nodeIndex != null)
                        {
                            int index2 = int.Parse(nodeIndex);
                            if (index1 < index2)
                                plaatsing.Element.As<DhGeModelPlaatsing>().ZetTekstWaarde("NodeIndex",
                                    (index2 - 1).ToString());
                        }
                    }
                }
            }
            // Snapshot of the list whose positions the tags now match.
            // LosResterendeAansluitingenOp removes more nodes from nodesOpBouwlaag, but the lookup
            // below must still use these positions.
            var nodesVoorAansluitingen = nodesOpBouwlaag.ToList();
            // Runs after the self-meetings are dropped and the tags are adjusted, and before
            // OntkoppelSegmenten; it edits the shells' polylines, the meeting list and the node
            // list.
            LosResterendeAansluitingenOp(nodesOpBouwlaag, ontmoetingen, WoningGeometrie);
            OntkoppelSegmenten(muurPlaatsingen, WoningGeometrie);


            // Indexes are renumbered 0 to Count-1 so they match positions in the list as it stands
            // after the previous calls.
            for (int i = 0; i < muurPlaatsingen.Count; i++)
            {
                muurPlaatsingen[i] = new DhGeKnoopOplosser.ElementMetIndex(muurPlaatsingen[i].Element, i);
            }

            // For each tagged placement, takes the node at the tagged position in the snapshot and
            // keeps it only if it is still in nodesOpBouwlaag, so nodes merged away are skipped.
            // It then makes a copy of that node for the placement.
            var plaatsingenOpgepast = muurPlaatsingen.Select(plaatsing => new {plaatsing, nodeIndex = plaatsing.Element.As<DhGeModelPlaatsing>().GeefTekstWaarde("NodeIndex")}).Where(a => a.nodeIndex != null).Select(a => new { a, index = int.Parse(a.nodeIndex) }).Select(a => new { a, node = nodesVoorAansluitingen[a.index] }).Where(a => nodesOpBouwlaag.Contains(a.node)).Select(a => new { oorspronkelijkeNode = a.node, nieuweNode = a.node.MaakKopieVoorPlaatsing(a.a.a.plaatsing.Element.As<DhGeModelPlaatsing>()) }).ToList();
            // Several placements can map to one node, so each original is removed once, via
            // Distinct.
            foreach (var node in plaatsingenOpgepast.Select(nieuweNode => nieuweNode.oorspronkelijkeNode).Distinct())
            {
                nodesOpBouwlaag.Remove(node);
            }

            // The copies are appended, so the node order differs from the input.
            nodesOpBouwlaag.AddRange(plaatsingenOpgepast.Select(nieuweNode => nieuweNode.nieuweNode));
        }

        /// <summary>
        /// Handles each junction that is either a T with a solution or an end junction without one.
        /// It moves shell endpoints along the shells' own start direction by the cross-section
        /// extent of the first shell, or joins the second shell's polyline onto the first. Meetings
        /// are handled in list order, and later entries are rewired when a shell is merged.
        /// </summary>
        public static void LosResterendeAansluitingenOp(List<BIMNode> nodesOpBouwlaag, List<DhGeKnoopOplosser.Ontmoeting> ontmoetingen, DhGeGeometrie woningGeometrie)
        {
            for (int i = 0; i < ontmoetingen.Count; i++)
            {
                var ontmoeting = ontmoetingen[i];
                // schil1 and schil2 are working roles that can differ from the meeting's Schil1
                // and Schil2, as the swap below shows.
                var schil1 = ontmoeting.Schil1.Element as DhGe2DLijnvormigePlaatsing;
                var schil2 = ontmoeting.Schil2.Element as DhGe2DLijnvormigePlaatsing;

                if (ontmoeting.Type == DhGeKnoopOplosser.OntmoetingType.Eind)
                {
                    // For end junctions, the roles are swapped when the first shell's start or end
                    // lies on the second. schil2 is then the shell whose end lies on the other
                    // one. The meeting flags keep their original meaning.
                    if (ontmoeting.Begin1op2 || ontmoeting.Eind1op2)
                    {
                        schil1 = ontmoeting.Schil2.Element as DhGe2DLijnvormigePlaatsing;
                        schil2 = ontmoeting.Schil1.Element as DhGe2DLijnvormigePlaatsing;
                    }
                }

                if ((ontmoeting.Type == DhGeKnoopOplosser.OntmoetingType.T && ontmoeting.Oplossing != DhGeKnoopOplosser.Oplossing.Geen) || (ontmoeting.Type == DhGeKnoopOplosser.OntmoetingType.Eind && ontmoeting.Oplossing == DhGeKnoopOplosser.Oplossing.Geen))
                {
                    // The cross-section width is measured from the offset placements of schil1's
                    // definition alone.
                    var offsetPlaatsingen = (woningGeometrie.ModelDefinities[schil1.Code] as DhGe2DLijnvormigeDefinitie).Elementen.OfType<DhGe2DOffsetPlaatsing>();

                    // A temporary geometry holds copies of those offsets in a definition named
                    // "TIJDELYK", so measuring does not touch woningGeometrie's definitions.
                    DhGeGeometrie tijdelijkeGeom = new DhGeGeometrie();
                    tijdelijkeGeom.AfbeeldDefinities.Merge(woningGeometrie.AfbeeldDefinities);
                    tijdelijkeGeom.ModelDefinities.Merge(woningGeometrie.ModelDefinities);


                    var juisteDefinitie = new DhGe2DLijnvormigeDefinitie("TIJDELYK") { Parent = tijdelijkeGeom.ModelDefinities };

                    foreach (var offsetPlaatsing in offsetPlaatsingen)
                    {
                        juisteDefinitie.Add(offsetPlaatsing.Copy() as DhGeElement);
                    }

                    tijdelijkeGeom.ModelDefinities.Add(juisteDefinitie);

                    var model = new DhGe2DModel() { Parent = tijdelijkeGeom.Snedes };

                    // The definition is placed along a straight line of length 1000 on the X axis
                    // from the origin, with scale set true. This puts the reference line at Y = 0,
                    // so the display model's bounding box gives the extent to either side in Y.
                    model.Add(new DhGe2DLijnvormigePlaatsing("TIJDELYK", new DhGePolylijn(new[] { new DhGePunt(), new DhGePunt(1000, 0, 0) })) { SchaalSet = new DhGeSchaalSet(true) });
                    DhGeElementen elem = model.GeefAfbeeldModel();
                    
                    // minY and maxY are those perpendicular extents; a section running from -50 to
                    // 100 around its reference line gives -50 and 100.
                    double minY = elem.BoundingBox.YMin;
                    double maxY = elem.BoundingBox.YMax;

                    // index1 is schil2's segment at the junction: the segment holding one of
                    // schil1's endpoints, 0 if schil2's start lies on schil1, or schil2's last
                    // segment if its end does. The > -1 tests treat -1 from PuntOp as "not on the
                    // polyline", and Max keeps the highest candidate.
                    var index1 = new[]
                    {
                        schil2.GlobalePolylijn.PuntOp(schil1.GlobalePolylijn.GeefStartPunt()),
                        schil2.GlobalePolylijn.PuntOp(schil1.GlobalePolylijn.GeefEindPunt()),
                        schil1.GlobalePolylijn.PuntOp(schil2.GlobalePolylijn.GeefStartPunt()) > -1 ? 0 : -1,
                        schil1.GlobalePolylijn.PuntOp(schil2.GlobalePolylijn.GeefEindPunt()) > -1
                            ? schil2.Polylijn.Segmenten.Count - 1
                            : -1
                    }.Max();
                    // Same lookup with the roles reversed, giving schil1's segment at the
                    // junction.
                    int index2 = new[]
                    {
                        schil1.GlobalePolylijn.PuntOp(schil2.GlobalePolylijn.GeefStartPunt()),
                        schil1.GlobalePolylijn.PuntOp(schil2.GlobalePolylijn.GeefEindPunt()),
                        schil2.GlobalePolylijn.PuntOp(schil1.GlobalePolylijn.GeefStartPunt()) > -1 ? 0 : -1,
                        schil2.GlobalePolylijn.PuntOp(schil1.GlobalePolylijn.GeefEindPunt()) > -1
                            ? schil1.Polylijn.Segmenten.Count - 1
                            : -1
                    }.Max();

                    double juisteHoek;

                    // If either shell has no segment at the junction, the lines do not connect, so
                    // a warning is logged and the meeting is left unchanged.
                    if (index1 > -1 && index2 > -1)
                    {
                        // The angle is taken between the global start directions of the two
                        // junction segments.
                        juisteHoek = AnalyseCommon.HoekCCW(schil1.GlobalePolylijn[index2].GeefStartRichting(), schil2.GlobalePolylijn[index1].GeefStartRichting());
                    }
                    else
                    {
                        m_Logger.Warn("Lijnen sluiten niet aan. Vermoedelijk is hier een +-aansluiting ontstaan. Eigenlijk moet dit netter opgelost worden.");
                        continue;
                    }

                    // The sine is split into its positive and negative parts, so one of each pair
                    // is nonzero unless the sine is zero. The begin factors follow schil1's
                    // orientation and move schil2's points; the eind factors follow schil2's and
                    // move schil1's. Example: at 90 degrees with neither shell mirrored, begin1 is
                    // 1, begin2 0, eind1 -1 and eind2 0.
                    double begin1positief, begin2positief, eind1positief, eind2positief;
                    // Orientation flips when exactly one of the mirror flag and the transform
                    // mirrors; the positive and negative parts then trade places.
                    if (schil1.Gespiegeld == schil1.NaarGlobaal.IsSpiegeling())
                    {
                        begin1positief = Math.Max(0, Math.Sin(juisteHoek));
                        begin2positief = Math.Min(0, Math.Sin(juisteHoek));
                    }
                    else
                    { 
                        begin1positief = Math.Min(0, Math.Sin(juisteHoek));
                        begin2positief = Math.Max(0, Math.Sin(juisteHoek));
                    }

                    if (schil2.Gespiegeld == schil2.NaarGlobaal.IsSpiegeling())
                    {
                        eind1positief = -Math.Max(0, Math.Sin(juisteHoek));
                        eind2positief = -Math.Min(0, Math.Sin(juisteHoek));
                    }
                    else
                    {
                        eind1positief = -Math.Min(0, Math.Sin(juisteHoek));
                        eind2positief = -Math.Max(0, Math.Sin(juisteHoek));
                    }

                    // Shifts are applied to local polyline points along each shell's normalised
                    // local start direction.
                    var schil1B = schil1.Polylijn.GeefStartRichting().Genormaliseerd();
                    var schil2B = schil2.Polylijn.GeefStartRichting().Genormaliseerd();
                    if (ontmoeting.Type == DhGeKnoopOplosser.OntmoetingType.T)
                    {
                        // Each endpoint flagged as lying on the other shell is moved. Only one
                        // factor in each sum is nonzero, so either minY or maxY sets the distance.
                        // Example: with eind1 -1 and eind2 0, schil1's start moves by -maxY along
                        // schil1B.
                        if (ontmoeting.Oplossing != DhGeKnoopOplosser.Oplossing.Geen || new[] { schil1.Laag.Naam, schil2.Laag.Naam }.All(laag => laag.StartsWith(@"NLSfb 21") || laag.StartsWith(@"NLSfb 22")|| laag.StartsWith(@"NLSfb 28") || laag.StartsWith(@"NLSfb 42")))
                        {
                            if (ontmoeting.Begin1op2)
                            {
                                schil1.Polylijn.PolylijnPunten[0] +=
                                    eind2positief * minY * schil1B +
                                    eind1positief * maxY * schil1B;
                            }

                            if (ontmoeting.Begin2op1)
                            {
                                schil2.Polylijn.PolylijnPunten[0] +=
                                    begin2positief * minY * schil2B +
                                    begin1positief * maxY * schil2B;
                            }

                            // At ends, minY and maxY trade places compared with the start case.
                            if (ontmoeting.Eind1op2)
                            {
                                schil1.Polylijn.PolylijnPunten[schil1.Polylijn.PolylijnPunten.Count - 1] +=
                                    eind2positief * maxY * schil1B +
                                    eind1positief * minY * schil1B;
                            }

                            if (ontmoeting.Eind2op1)
                            {
                                schil2.Polylijn.PolylijnPunten[schil2.Polylijn.PolylijnPunten.Count - 1] +=
                                    begin2positief * maxY * schil2B +
                                    begin1positief * minY * schil2B;
                            }
                        }

                        else
                        {
                            // The join adds schil2's polyline, expressed in schil1's local frame,
                            // to the front or back of schil1. sluitenAfgewezen records that schil2
                            // was reversed, so later meetings that refer to it get their begin and
                            // end flags flipped.
                            bool sluitenAfgewezen = false;
                            // A shell meeting itself start-to-end is closed rather than joined.
                            if (ontmoeting.Schil1 == ontmoeting.Schil2 && (ontmoeting.Begin1op2 && ontmoeting.Eind2op1 || ontmoeting.Begin2op1 && ontmoeting.Eind1op2))
                            {
                                schil1.Polylijn.Sluit();
                            }
                            else if (ontmoeting.Begin1op2 && ontmoeting.Begin2op1)
                            {
                                // A start-to-start join needs equal global start points. Otherwise
                                // the meeting is retyped as an end junction, and continue moves on
                                // without revisiting it in this loop.
                                if (!schil2.GlobalePolylijn.GeefStartPunt().Equals(schil1.GlobalePolylijn.GeefStartPunt()))
                                {
                                    ontmoeting.Type = DhGeKnoopOplosser.OntmoetingType.Eind;
                                    continue;
                                }

                                // schil2 is reversed in place before it is copied, so the copy can
                                // run up to schil1's start.
                                schil2.Polylijn.DraaiOm();
                                var draaiingsPolylijn = schil2.Polylijn.Copy() as DhGePolylijn;
                                // The copy is brought from schil2's local frame into schil1's by
                                // combining schil2's to-global and schil1's to-local transforms.
                                draaiingsPolylijn.Transformeer(schil2.NaarGlobaal * schil1.NaarLokaal);
                                sluitenAfgewezen = true;
                                schil1.Polylijn.Insert(0, draaiingsPolylijn);
                            }
                            else if (ontmoeting.Begin1op2 && ontmoeting.Eind2op1)
                            {
                                // Here schil2 already ends at schil1's start, so it is copied
                                // without reversal and prepended.
                                if (!schil2.GlobalePolylijn.GeefEindPunt().Equals(schil1.GlobalePolylijn.GeefStartPunt()))
                                {
                                    ontmoeting.Type = DhGeKnoopOplosser.OntmoetingType.Eind;
                                    continue;
                                }

                                var draaiingsPolylijn = schil2.Polylijn.Copy() as DhGePolylijn;
                                draaiingsPolylijn.Transformeer(schil2.NaarGlobaal * schil1.NaarLokaal);
                                schil1.Polylijn.Insert(0, draaiingsPolylijn);
                            }
                            else if (ontmoeting.Eind1op2 && ontmoeting.Begin2op1)
                            {
                                // Here schil2 starts at schil1's end, so it is copied as is and
                                // appended.
                                if (!schil2.GlobalePolylijn.GeefStartPunt().Equals(schil1.GlobalePolylijn.GeefEindPunt()))
                                {
                                    ontmoeting.Type = DhGeKnoopOplosser.OntmoetingType.Eind;
                                    continue;
                                }

                                var draaiingsPolylijn = schil2.Polylijn.Copy() as DhGePolylijn;
                                draaiingsPolylijn.Transformeer(schil2.NaarGlobaal * schil1.NaarLokaal);
                                schil1.Polylijn.Add(draaiingsPolylijn);
                            }
                            else
                            {
                                // The remaining case is end-to-end, so schil2 is reversed and
                                // appended.
                                if (!schil2.GlobalePolylijn.GeefEindPunt().Equals(schil1.GlobalePolylijn.GeefEindPunt()))
                                {
                                    ontmoeting.Type = DhGeKnoopOplosser.OntmoetingType.Eind;
                                    continue;
                                }

                                schil2.Polylijn.DraaiOm();
                                var draaiingsPolylijn = schil2.Polylijn.Copy() as DhGePolylijn;
                                draaiingsPolylijn.Transformeer(schil2.NaarGlobaal * schil1.NaarLokaal);
                                sluitenAfgewezen = true;
                                schil1.Polylijn.Add(draaiingsPolylijn);
                            }

                            // The joined shell keeps whichever KoppelId has the lower Id.
                            schil1.KoppelId = new[] { schil1.KoppelId, schil2.KoppelId }.OrderBy(x => x.Id).First();
                            // Later meetings that referred to schil2 are redirected to schil1.
                            // Because of the else-if, at most one side of each meeting is
                            // redirected.
                            for (var j = i + 1; j < ontmoetingen.Count; j++)
                            {
                                var ontmoeting2 = ontmoetingen[j];
                                if (ontmoeting2.Schil1 == ontmoeting.Schil2)
                                {
                                    ontmoeting2.Schil1 = ontmoeting.Schil1;
                                    if (sluitenAfgewezen)
                                    {
                                        ontmoeting2.Begin1op2 = !ontmoeting2.Begin1op2;
                                        ontmoeting2.Eind1op2 = !ontmoeting2.Eind1op2;
                                    }
                                }
                                else if (ontmoeting2.Schil2 == ontmoeting.Schil2)
                                {
                                    ontmoeting2.Schil2 = ontmoeting.Schil1;
                                    if (sluitenAfgewezen)
                                    {
                                        ontmoeting2.Begin2op1 = !ontmoeting2.Begin2op1;
                                        ontmoeting2.Eind2op1 = !ontmoeting2.Eind2op1;
                                    }
                                }
                            }

                            // schil2's node is removed because its geometry now lives in schil1; a
                            // self-join keeps its node.
                            var deleteNode = nodesOpBouwlaag.FirstOrDefault(node => node["Plaatsing"] as DhGe2DLijnvormigePlaatsing == schil2);
                            if (deleteNode != null && schil2 != schil1)
                            {
                                nodesOpBouwlaag.Remove(deleteNode);
                            }

                            // The handled meeting is removed and i is decremented, so the meeting
                            // that moves into position i is not skipped.
                            ontmoetingen.RemoveAt(i);
                            i--;
                        }
                    }
                    else if (ontmoeting.Type == DhGeKnoopOplosser.OntmoetingType.Eind)
                    {
                        // For an end junction, only schil2, the shell whose end touches the other,
                        // is moved. Example: at 90 degrees with schil1 not mirrored, begin1 is 1
                        // and begin2 0. A start on the other shell then moves by maxY (say 100)
                        // along schil2B, and an end moves by minY (say -50).
                        if (ontmoeting.Begin1op2 || ontmoeting.Begin2op1)
                        {
                            schil2.Polylijn.PolylijnPunten[0] +=
                                begin2positief * minY * schil2B +
                                begin1positief * maxY * schil2B;
                        }

                        if (ontmoeting.Eind1op2 || ontmoeting.Eind2op1)
                        {
                            schil2.Polylijn.PolylijnPunten[schil2.Polylijn.PolylijnPunten.Count - 1] +=
                                begin2positief * maxY * schil2B +
                                begin1positief * minY * schil2B;
                        }
                    }
                }
            }
        }
    }
}
