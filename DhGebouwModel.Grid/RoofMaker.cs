/*
 * Reshapes storey floor outlines to fit under a building's roofs, then reworks the joints between
 * roofs and facade or common walls. It also creates roof edge joints from labelled edge lines,
 * fills roofs with solar panel positions, and adds lean-to roofs from polyline input.
 * PostProcesRoofs runs the shape step under a tightened global point tolerance and only then the
 * joint passes. Each joint pass reads the roofs' joints again, so later passes see the joints
 * earlier ones deleted or created. Three static offset fields persist between calls until
 * ResetOffsetOverrides and feed the edge joint overhangs.
 */
using LorsaLin;
using DhDaken;
using DhGeometrie;
using DhInvoegen;
using TelroRix;
using DhObject;
using DhStramien;
using GalreLin;
using System;
using System.Collections.Generic;
using System.Linq;
using Stramien.Geometrie;
using static LorsaLin.DhLogger;

namespace DhGebouwModel.Grid
{
    /// <summary>
    /// All members are static, so the three offset override fields below are shared by every caller
    /// and every building processed in the same process.
    /// </summary>
    public class RoofMaker
    {
        /// <summary>
        /// The layout shape step runs under a point tolerance of 0.000005, and the original value
        /// is restored in the finally block even if that step throws. The joint passes run
        /// afterwards under the restored tolerance.
        /// </summary>
        public static void PostProcesRoofs(DhInstantie building, DhInstantiesModel buildingModel, DhModel searchModel)
        {
            // DhGePunt.PuntTolerantie is global static state read by all geometry code, so it is
            // saved here and must be put back. Otherwise every later comparison in the process
            // would use the tightened value.
            double tempTolerance = DhGePunt.PuntTolerantie;
            DhGePunt.PuntTolerantie = 0.000005;
            try
            {
                AdjustLayoutShapeToRoofs(building);
            }
            finally
            {
                DhGePunt.PuntTolerantie = tempTolerance;
            }
            // This call comes after the finally block on purpose: segment matching in the joint
            // passes then uses the normal tolerance, not the tightened one.
            ConnectWallRoofJointsToWalls(building, buildingModel, searchModel);
        }

        public static DhGePunt StramienPunt2DhGePunt(DhStramienPunt input)
        {
            // Copies the three coordinates one to one; the inverse conversion below does the same
            // in the other direction.
            return new DhGePunt(input.x, input.y, input.z);
        }

        public static DhStramienPunt DhGePunt2StramienPunt(DhGePunt input)
        {
            return new DhStramienPunt(input.x, input.y, input.z);
        }

        public static DhGePolygoon StramienPolygoon2DhGePolygoon(DhStramienPolygoon input)
        {
            // Each grid segment becomes a line segment from its begin point to its end point,
            // using the stored Punt coordinates as they are, without evaluating them through a
            // grid.
            DhGePolygoon result = new DhGePolygoon();
            foreach (DhStramienSegment segment in input.Segmenten)
            {
                result.Add(new DhGeLijnSegment(StramienPunt2DhGePunt(segment.BeginPunt.Punt),
                    StramienPunt2DhGePunt(segment.EindPunt.Punt)));
            }

            // Sluit closes the polygon, so the result is closed even when the input's last end
            // point did not meet its first begin point.
            result.Sluit();
            return result;
        }

        /// <summary>
        /// Only each segment's begin point becomes a location; end points are not copied. A closed
        /// input with n segments gives n locations, and the stramien polygon rebuilds the edges
        /// from them.
        /// </summary>
        private static DhStramienPolygoon DhGePolygoon2StramienPolygoon(DhGePolygoon input)
        {
            List<DhStramienLokatie> segmentPoints = new List<DhStramienLokatie>();
            foreach (DhGeSegment segment in input.Segmenten)
            {
                DhStramienLokatie point = new DhStramienLokatie(DhGePunt2StramienPunt(segment.BeginPunt));
                segmentPoints.Add(point);
            }

            return new DhStramienPolygoon(segmentPoints);
        }

        /// <summary>
        /// Returns the first segment of poly2 whose begin and end points both lie on poly1, or null
        /// if there is none. Because only the two endpoints are tested, a segment whose ends touch
        /// poly1 on two different edges also counts.
        /// </summary>
        private static DhStramienSegment CheckForCommonSegment(DhStramienPolygoon poly1, DhStramienPolygoon poly2)
        {
            DhStramienSegment result = null;
            DhGePolygoon globalPoly1 = StramienPolygoon2DhGePolygoon(poly1);

            foreach (DhStramienSegment segment in poly2.Segmenten)
            {
                // PuntOp yields -1 when the point is not on the polygon, so both checks must be
                // greater than -1. The result is poly2's own segment, which in the callers is the
                // floor's segment.
                if (globalPoly1.PuntOp(StramienPunt2DhGePunt(segment.BeginPunt.Punt)) > -1 && globalPoly1.PuntOp(StramienPunt2DhGePunt(segment.EindPunt.Punt)) > -1)
                {
                    result = segment;
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Links a storey floor to each ground-level facade or common wall that shares an edge with
        /// it. One joint is created per matching wall, and its grid line is the floor's segment
        /// that lies on the wall outline.
        /// </summary>
        public static void AddLayoutWallJointsToStorey(DhInstantiesModel buildingModel, DhModel searchModel,
            DhInstantie building, DhInstantie floor)
        {
            // A wall qualifies when any of its grid surface segments begins at a z within the
            // point tolerance of zero. For example, a segment starting at z 0.0000001 passes,
            // while a wall whose lowest segment starts at z 3000 is left out.
            List<DhInstantie> allWalls = new[] { StructureItem.BuildingFacades, StructureItem.BuildingCommonWalls }
                                   .SelectMany(structureItem => InstanceTree.GetSubInstances(building, structureItem))
                                   .Where(wall => ConstructionGeometry.GetGridSurface(wall)
                                                      .Segmenten.Any(segment => Math.Abs(segment.BeginPunt.Punt.z) <
                                                                                DhGePunt.PuntTolerantie))
                                   .ToList();
            DhStramienPolygoon globalFloorPoly = ConstructionGeometry.GetGridSurface(floor);
            foreach (DhInstantie wall in allWalls)
            {
                DhStramienPolygoon globalWallPoly = ConstructionGeometry.GetGridSurface(wall);
                // The floor polygon is the second argument, so the segment returned, and later
                // written as the joint's grid line, comes from the floor outline.
                DhStramienSegment commonSegment = CheckForCommonSegment(globalWallPoly, globalFloorPoly);
                if (commonSegment != null)
                {
                    DhInstantie jointInstance = null;
                    // A wall carrying CONST.Woningscheider among its sub-object ids gets the
                    // common wall joint variant. All other walls get the facade variant.
                    if (wall.GeefDeelObjectIds().Contains(CONST.Woningscheider))
                    {
                        jointInstance = GalreLin.DhInstanceCreator.InstantiateStoreyFloorCommonWallJoint(buildingModel,
                            searchModel, null);
                    }
                    else
                    {
                        jointInstance =
                            GalreLin.DhInstanceCreator.InstantiateStoreyFloorFacadeJoint(buildingModel, searchModel, null);
                    }

                    // The same joint instance is added under both the floor and the wall, so each
                    // of them lists it among its construction joints.
                    InstanceTree.AddStructureItem(floor, StructureItem.ConstructionJoints, jointInstance);
                    InstanceTree.AddStructureItem(wall, StructureItem.ConstructionJoints, jointInstance);
                    ConstructionGeometry.SetGridLine(jointInstance, commonSegment);
                }
            }
        }

        /// <summary>
        /// Creates one layout-roof joint for every storey and roof pair that share an edge, using
        /// the same edge test and double linking as AddLayoutWallJointsToStorey.
        /// </summary>
        private static void ConnectLayoutRoofJoints(DhInstantie building, DhInstantiesModel buildingModel,
            DhModel searchModel)
        {
            // These SelectMany queries are deferred, so the roofs sequence calls GetSubInstances
            // again on every pass of the storey loop.
            IEnumerable<DhInstantie> storeys = new[] { StructureItem.BuildingLayouts }.SelectMany(structureItem =>
                InstanceTree.GetSubInstances(building, structureItem).ToList());
            IEnumerable<DhInstantie> roofs = new[] { StructureItem.BuildingRoofs }.SelectMany(structureItem =>
                InstanceTree.GetSubInstances(building, structureItem).ToList());
            foreach (DhInstantie floor in storeys)
            {
                DhStramienPolygoon globalFloorPoly = ConstructionGeometry.GetGridSurface(floor);
                foreach (DhInstantie roof in roofs)
                {
                    DhStramienPolygoon globalRoofPoly = ConstructionGeometry.GetGridSurface(roof);
                    DhStramienSegment commonSegment = CheckForCommonSegment(globalRoofPoly, globalFloorPoly);
                    if (commonSegment != null)
                    {
                        DhInstantie jointInstance =
                            GalreLin.DhInstanceCreator.InstantiateLayoutRoofJoint(buildingModel, searchModel, null);
                        InstanceTree.AddStructureItem(floor, StructureItem.ConstructionJoints, jointInstance);
                        InstanceTree.AddStructureItem(roof, StructureItem.ConstructionJoints, jointInstance);
                        ConstructionGeometry.SetGridLine(jointInstance, commonSegment);
                    }
                }
            }
        }

        /// <summary>
        /// Gathers the building's roofs and its facade and common walls, then runs four joint
        /// passes in a fixed order. Each pass reads the roofs' joints fresh, so it sees what the
        /// previous pass deleted or created.
        /// </summary>
        public static void ConnectWallRoofJointsToWalls(DhInstantie building, DhInstantiesModel buildingModel,
            DhModel searchModel)
        {
            // A missing roof item, or a value that is not a DhRelatie, ends the method with no
            // changes.
            DhRelatie projectWallRelatie = building.Items[StructureItem.BuildingRoofs]?.Waarde as DhRelatie;
            if (projectWallRelatie == null)
            {
                return;
            }

            // Each wall is paired with the structure item it was found under. The roof edge pass
            // relies on this tag to tell facades from common walls.
            List<Tuple<DhInstantie, Guid>> WallList = new List<Tuple<DhInstantie, Guid>>();
            List<Guid> wallPropGUIDs = new List<Guid>();
            wallPropGUIDs.Add(StructureItem.BuildingFacades);
            wallPropGUIDs.Add(StructureItem.BuildingCommonWalls);
            foreach (Guid item in wallPropGUIDs)
            {
                DhRelatie itemRelatie = building.Items[item]?.Waarde as DhRelatie;
                if (itemRelatie != null)
                {
                    for (int i = 0; i < itemRelatie.Count; i++)
                    {
                        // Relation ids that do not resolve to a DhInstantie in the building's
                        // model are skipped silently.
                        if (building.Model[itemRelatie[i]] is DhInstantie wallInstance)
                        {
                            WallList.Add(Tuple.Create(wallInstance, item));
                        }
                    }
                }
            }

            List<DhInstantie> RoofList = new List<DhInstantie>();
            for (int j = 0; j < projectWallRelatie.Count; j++)
            {
                if (building.Model[projectWallRelatie[j]] is DhInstantie wallInstance)
                {
                    RoofList.Add(wallInstance);
                }
            }

            // The order matters. Edge joints are linked or replaced first, then lean-to ridges
            // that lie on no wall become plain ridges, then ridge joints at wall tops are
            // replaced, and finally flat roof edges are corrected. Each step only finds joints in
            // the state the earlier steps left.
            ReplaceFacadeCommonWallRoofedgeJoints(building, buildingModel, searchModel, WallList, RoofList);
            VervangGecombineerdeLessenaarsVoorNormaleNok(building, buildingModel, searchModel, WallList, RoofList);
            ReplacePitchedRoofRidgeWallJoints(building, buildingModel, searchModel, WallList, RoofList);
            CorrectFlatRoofJointWithWalls(building, buildingModel, searchModel, WallList, RoofList);
        }

        /// <summary>
        /// Replaces flat roof edge joints that carry both the KNST.DakrandPlatDak and
        /// KNKM.OnderleggerBoeibord_overstek ids when they lie on a wall that rises above the roof.
        /// The new joint is created from the FlatroofEdgeAgainstFacade credentials and linked to
        /// both roof and wall.
        /// </summary>
        private static void CorrectFlatRoofJointWithWalls(DhInstantie building, DhInstantiesModel buildingModel,
            DhModel searchModel, List<Tuple<DhInstantie, Guid>> WallList, List<DhInstantie> RoofList)
        {
            foreach (var roof in RoofList)
            {
                // The joint list is a snapshot taken once per roof. Deleting a joint from the
                // model does not shrink it, so the loop index stays valid.
                List<DhInstantie> roofJoints = roof.Construction().Joints().Instances();
                for (int i = 0; i < roofJoints.Count; i++)
                {
                    DhInstantie joint = roofJoints[i];
                    if (joint.GeefDeelObjectIds().Contains(KNST.DakrandPlatDak) &&
                        joint.GeefDeelObjectIds().Contains(KNKM.OnderleggerBoeibord_overstek))
                    {
                        var roofWorldPolyOld = ConstructionGeometry.GetWorldSurface(roof);
                        DhGeBoundingBox bBRoofOld = roofWorldPolyOld.BoundingBox;

                        foreach (var wallItem in WallList)
                        {
                            var wall = wallItem.Item1;
                            // After a replacement the local joint is null, and HasWallThisSegment
                            // returns false for a null joint. As a result, the remaining walls
                            // cannot replace the same joint a second time.
                            if (HasWallThisSegment(wall, joint))
                            {
                                var wallWorldPoly = ConstructionGeometry.GetWorldSurface(wall);
                                DhGeBoundingBox bbWallOld = wallWorldPoly.BoundingBox;
                                // The wall's world bounding box top is compared with the roof's.
                                // For example, with a roof top of 3000, a wall reaching 6000 leads
                                // to a replacement, while a wall reaching exactly 3000 is skipped.
                                if (bbWallOld.ZMax <= bBRoofOld.ZMax)
                                {
                                    continue;
                                }

                                {
                                    // The grid line is read before the joint is deleted, because
                                    // the new joint is placed on that same segment.
                                    DhStramienSegment jointSeg = ConstructionGeometry.GetGridLine(joint);
                                    buildingModel.VerwijderInstantieBoom(joint.ObjectId, true);
                                    joint = null;
                                    DhInstantie newJoint = ConstructionGeometry.GetJointInstanceWithTheseCredentials(
                                        JointCredentials.FlatroofEdgeAgainstFacade, jointSeg, building, buildingModel,
                                        searchModel);
                                    if (newJoint != null)
                                    {
                                        InstanceTree.AddStructureItem(roof, StructureItem.ConstructionJoints, newJoint);
                                        InstanceTree.AddStructureItem(wall, StructureItem.ConstructionJoints, newJoint);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Handles every roof joint that lies on a wall edge. A facade simply gets the existing
        /// joint linked as well. A joint with the KNST.SchuinDakWoningscheidendeWand id on a common
        /// wall gets its overhang set to 0. Any other joint on a common wall is deleted and
        /// replaced by a common wall edge joint.
        /// </summary>
        private static void ReplaceFacadeCommonWallRoofedgeJoints(DhInstantie building, DhInstantiesModel buildingModel,
            DhModel searchModel, List<Tuple<DhInstantie, Guid>> WallList, List<DhInstantie> RoofList)
        {
            foreach (var roof in RoofList)
            {
                List<DhInstantie> roofJoints = roof.Construction().Joints().Instances();
                for (int i = 0; i < roofJoints.Count; i++)
                {
                    DhInstantie joint = roofJoints[i];
                    foreach (var wallItem in WallList)
                    {
                        var wall = wallItem.Item1;
                        if (HasWallThisSegment(wall, joint))
                        {
                            // The structure item stored with the wall decides the branch. Facades
                            // keep the roof's joint unchanged and merely share it.
                            if (wallItem.Item2 == StructureItem.BuildingFacades)
                            {
                                InstanceTree.AddStructureItem(wall, StructureItem.ConstructionJoints, joint);
                            }
                            else if (joint.GeefDeelObjectIds().Contains(KNST.SchuinDakWoningscheidendeWand))
                            {
                                // Zero is passed through CorrectValue, so the joint's overhang
                                // range can adjust it before it is written to the model.
                                object correctedValue =
                                    CorrectValue(0.0, joint.Items[Property.JointOverhang]);
                                buildingModel.WijzigInstantieEigenschapWaarde(joint.ObjectId, Property.JointOverhang,
                                    correctedValue);
                            }
                            else
                            {
                                DhStramienSegment jointSeg = ConstructionGeometry.GetGridLine(joint);
                                buildingModel.VerwijderInstantieBoom(joint.ObjectId, true);
                                // Clearing the local variable makes HasWallThisSegment fail for
                                // every remaining wall, so a replaced joint is handled only once.
                                joint = null;
                                DhInstantie newJoint = null;
                                // An exact comparison with 0.0 is used, and a missing inclination
                                // defaults to 0.0. A roof without the property is therefore
                                // treated as flat and gets the FlatRoofCommonWallEdge credentials.
                                if (buildingModel.GeefInstantieEigenschapWaarde<double>(roof.ObjectId,
                                    Property.ConstructionInclination, 0.0) != 0.0)
                                {
                                    newJoint = ConstructionGeometry.GetJointInstanceWithTheseCredentials(
                                        JointCredentials.RoofCommonWallRoofEdge, jointSeg, building, buildingModel,
                                        searchModel);
                                }
                                else
                                {
                                    newJoint = ConstructionGeometry.GetJointInstanceWithTheseCredentials(
                                        JointCredentials.FlatRoofCommonWallEdge, jointSeg, building, buildingModel,
                                        searchModel);
                                }

                                if (newJoint != null)
                                {
                                    // The replacement joint also gets a corrected zero overhang
                                    // before it is linked to both the roof and the wall.
                                    object correctedValue = CorrectValue(0.0, newJoint.Items[Property.JointOverhang]);
                                    buildingModel.WijzigInstantieEigenschapWaarde(newJoint.ObjectId,
                                        Property.JointOverhang, correctedValue);
                                    InstanceTree.AddStructureItem(roof, StructureItem.ConstructionJoints, newJoint);
                                    InstanceTree.AddStructureItem(wall, StructureItem.ConstructionJoints, newJoint);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Finds joints carrying the KNST.NokLessenaarsDak id that lie on no wall edge and swaps
        /// each one for a RidgeJoint on the same grid line. The old joint is deleted only when the
        /// new one was created.
        /// </summary>
        private static void VervangGecombineerdeLessenaarsVoorNormaleNok(DhInstantie building,
            DhInstantiesModel buildingModel, DhModel searchModel, List<Tuple<DhInstantie, Guid>> WallList,
            List<DhInstantie> RoofList)
        {
            foreach (var roof in RoofList)
            {
                List<DhInstantie> joints = roof.Construction().Joints().Instances();
                foreach (var joint in joints)
                {
                    if (joint.GeefDeelObjectIds().Contains(KNST.NokLessenaarsDak))
                    {
                        bool test = false;
                        // The search stops at the first wall whose grid surface contains the
                        // joint's segment in either direction. Finding such a wall leaves the
                        // joint as it is.
                        foreach (var wallItem in WallList)
                        {
                            if (joint.Model != null && HasWallThisSegment(wallItem.Item1, joint))
                            {
                                test = true;
                                break;
                            }
                        }

                        if (!test)
                        {
                            DhStramienSegment nokSeg = ConstructionGeometry.GetGridLine(joint);
                            DhInstantie newNok = ConstructionGeometry.GetJointInstanceWithTheseCredentials(
                                JointCredentials.RidgeJoint, nokSeg, building, buildingModel, searchModel);
                            if (newNok != null)
                            {
                                // Parents are read before the deletion, because the deletion
                                // removes the old joint's links. The new ridge is then attached to
                                // every former parent, which covers a joint shared by two roofs.
                                var parents = InstanceTree.GetParents(joint);
                                buildingModel.VerwijderInstantieBoom(joint.ObjectId, true);
                                foreach (var item in parents)
                                {
                                    InstanceTree.AddStructureItem(item, StructureItem.ConstructionJoints, newNok);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handles joints carrying both the KNST.NokLessenaarsDak and
        /// KNKM.OnderleggerNokMetOverstek ids. Walls are matched by height alone, not by whether
        /// the joint lies on the wall outline. A matched joint is replaced with a
        /// PitchedroofRidgeWallJoint linked to the roof and that wall.
        /// </summary>
        private static void ReplacePitchedRoofRidgeWallJoints(DhInstantie building, DhInstantiesModel buildingModel,
            DhModel searchModel, List<Tuple<DhInstantie, Guid>> WallList, List<DhInstantie> RoofList)
        {
            foreach (var roof in RoofList)
            {
                var joints = roof.Construction().Joints().Instances();
                foreach (var joint in joints)
                {
                    foreach (var wallItem in WallList)
                    {
                        if (joint.Model != null)
                        {
                            DhInstantie wall = wallItem.Item1;
                            if (joint != null && joint.GeefDeelObjectIds().Contains(KNST.NokLessenaarsDak) &&
                                joint.GeefDeelObjectIds()
                                    .Contains(KNKM.OnderleggerNokMetOverstek))
                            {
                                // Worked example: for wall segments whose top heights are 2500,
                                // 2500, 2900 and 2900, the value computed below is 2900. A ridge
                                // joint starting at z 2900 then matches, while one starting at z
                                // 2899.9999 does not.
                                DhStramienSegment jointSeg = ConstructionGeometry.GetGridLine(joint);
                                DhStramienPolygoon wallPoly = ConstructionGeometry.GetGridSurface(wall);
                                if (wallPoly != null)
                                {
                                    // This takes the highest of the per-segment top heights of the
                                    // wall. The roof ridge joint is replaced only when its start
                                    // point z is exactly equal to that value, with no tolerance.
                                    double maxLineZ = wallPoly.Segmenten.Select(d => Math.Max(d.BeginPunt.Punt.z, d.EindPunt.Punt.z))
                                        .Distinct().OrderBy(x => x).ToList().Max();
                                    if (maxLineZ == jointSeg.BeginPunt.Punt.z)
                                    {
                                        buildingModel.VerwijderInstantieBoom(joint.ObjectId, true);
                                        DhInstantie newJoint =
                                            ConstructionGeometry.GetJointInstanceWithTheseCredentials(
                                                JointCredentials.PitchedroofRidgeWallJoint, jointSeg, building,
                                                buildingModel, searchModel);
                                        if (newJoint != null)
                                        {
                                            InstanceTree.AddStructureItem(roof, StructureItem.ConstructionJoints,
                                                newJoint);
                                            InstanceTree.AddStructureItem(wall, StructureItem.ConstructionJoints,
                                                newJoint);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// True only when some segment of the wall's grid surface equals the joint's grid line, in
        /// either direction. A joint covering only part of a wall edge does not match. A null wall
        /// or joint, or a missing line or surface, gives false.
        /// </summary>
        private static bool HasWallThisSegment(DhInstantie wall, DhInstantie joint)
        {
            if (wall == null || joint == null)
            {
                return false;
            }

            DhStramienSegment jointSeg = ConstructionGeometry.GetGridLine(joint);
            DhStramienPolygoon wallPoly = ConstructionGeometry.GetGridSurface(wall);
            if (jointSeg == null || wallPoly == null)
            {
                return false;
            }

            foreach (DhStramienSegment seg in wallPoly.Segmenten)
            {
                if (seg.IsGelijkOfOmgedraaid(jointSeg))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// For each storey, the world floor outline is cut by every roof plane, and points lying
        /// above all roofs that cover them in plan are removed. The result is closed, cleaned and
        /// written back as a grid surface. Points lying on sloped roof outlines get snap methods
        /// tied to that roof's id. This step runs under the 0.000005 tolerance set by
        /// PostProcesRoofs.
        /// </summary>
        private static void AdjustLayoutShapeToRoofs(DhInstantie building)
        {
            IEnumerable<DhInstantie> storeys = new[] { StructureItem.BuildingLayouts }.SelectMany(structureItem =>
                InstanceTree.GetSubInstances(building, structureItem).ToList());
            IEnumerable<DhInstantie> roofs = new[] { StructureItem.BuildingRoofs }.SelectMany(structureItem =>
                InstanceTree.GetSubInstances(building, structureItem).ToList());
            foreach (DhInstantie floor in storeys)
            {
                // Each entry holds a roof's world outline, the flat base plane of that outline,
                // and the roof's ObjectId. The ObjectId is later used as the snap target.
                List<(DhGePolygoon, DhGeBasisVlakPlat, Guid)> clippingPolies =
                    new List<(DhGePolygoon, DhGeBasisVlakPlat, Guid)>();
                var wFloor = ConstructionGeometry.GetWorldSurface(floor);
                var worldFloorPolygon = wFloor.BasisVlak.TransformeerNaarGlobaal(wFloor.Buitenkant);
                if (worldFloorPolygon != null)
                {
                    foreach (DhInstantie roof in roofs)
                    {
                        var wRoof = ConstructionGeometry.GetWorldSurface(roof);
                        DhGePolygoon worldRoofPolygon = wRoof.BasisVlak.TransformeerNaarGlobaal(wRoof.Buitenkant);
                        if (worldRoofPolygon != null)
                        {
                            DhGeBasisVlakPlat roofWorldBasis = worldRoofPolygon.GeefBasisVlak();
                            if (roofWorldBasis != null)
                            {
                                clippingPolies.Add((worldRoofPolygon, roofWorldBasis, roof.ObjectId));
                                // SnijEnSplits inserts points where the roof plane crosses the
                                // floor outline. This lets the point loop below remove just the
                                // part above the roof instead of a whole edge.
                                worldFloorPolygon.SnijEnSplits(roofWorldBasis);
                            }
                        }
                    }

                    // The index advances only when nothing is removed, so after a Remove or
                    // Vervang the same index is checked again against the shortened polygon. The
                    // point at pointIndex + 1 is read as the end of segment pointIndex.
                    for (int pointIndex = 0; pointIndex < worldFloorPolygon.Count;)
                    {
                        DhGePunt startPoint = worldFloorPolygon.PolylijnPunten[pointIndex];
                        DhGePunt projectedStartPoint = new DhGePunt(startPoint.x, startPoint.y, 0);
                        DhGePunt endPoint = worldFloorPolygon.PolylijnPunten[pointIndex + 1];
                        // Membership is tested in plan: the start point is flattened to z 0 and
                        // tested against each roof outline projected onto a default flat base
                        // plane.
                        var projectedRoofPointIsInside = clippingPolies.Where(roof =>
                            roof.Item1.Projecteer(new DhGeBasisVlakPlat())
                                .PuntOp(projectedStartPoint) >
                            -1).ToList(); //projected, because there is no basisvlak in DhGePunt

                        // All returns true on an empty list. A point that lies under no roof
                        // footprint is therefore removed too, as is a point lying strictly on the
                        // positive normal side of every roof that covers it.
                        if (projectedRoofPointIsInside
                            .All(roof => roof.Item2.PuntInNormaalRichting(startPoint) > 0))
                        {
                            worldFloorPolygon.Remove(pointIndex);
                        }
                        else if (projectedRoofPointIsInside
                                 .All(roof => roof.Item2.PuntInNormaalRichting(endPoint) > 0))
                        {
                            // On the last segment there is no following segment to merge with, so
                            // that segment is removed instead.
                            if (pointIndex + 1 < worldFloorPolygon.Count)
                            {
                                worldFloorPolygon.Vervang(pointIndex, pointIndex + 1,
                                    new DhGeLijnSegment(worldFloorPolygon[pointIndex].BeginPunt,
                                        worldFloorPolygon[pointIndex + 1].EindPunt));
                            }
                            else
                            {
                                worldFloorPolygon.Remove(pointIndex);
                            }
                        }
                        else
                        {
                            pointIndex++;
                        }
                    }

                    if (!worldFloorPolygon.IsGesloten())
                    {
                        worldFloorPolygon.Sluit();
                    }

                    worldFloorPolygon.Opschonen();

                    // The cleaned world polygon is converted into the building grid. The snap loop
                    // below indexes both polygons with the same i, so it relies on this conversion
                    // keeping the point order and count.
                    DhStramienPolygoon newGridFloorPolygon =
                        ConstructionGeometry.WorldPolygoonToGrid(worldFloorPolygon,
                            ConstructionGeometry.GetGrid(building));
                    if (newGridFloorPolygon != null && newGridFloorPolygon.Segmenten.Count != 0)
                    {
                        // One or two segments cannot enclose a floor, so the method throws instead
                        // of storing the result. An empty conversion result is skipped by the
                        // enclosing check and leaves the floor unchanged.
                        if (newGridFloorPolygon == null || newGridFloorPolygon.Segmenten.Count < 3)
                        {
                            throw new DhException("Fout bij snijden vloer met daken");
                        }

                        foreach ((DhGePolygoon, DhGeBasisVlakPlat, Guid) clipPoly in clippingPolies)
                        {
                            // Only roof outlines spanning at least two whole z units get snap
                            // methods. A horizontal roof at a single height therefore gets none.
                            if (PolygonSkipsGridLineInZ(clipPoly.Item1))
                            {
                                for (var i = 0; i < worldFloorPolygon.PolylijnPunten.Count - 1; i++)
                                {
                                    var pt = worldFloorPolygon.PolylijnPunten[i];
                                    // A floor point is snapped to the roof when it lies on that
                                    // roof's outline. PuntOp returns -1 for points off the
                                    // outline.
                                    if (clipPoly.Item1.PuntOp(pt) >= 0)
                                    {
                                        var normalVector = clipPoly.Item2.Normaal;
                                        normalVector.Normaliseer();
                                        // If the roof normal has no x component, only coordinate
                                        // slot 1 of point i snaps to the roof. With no y
                                        // component, only slot 0 snaps. A normal that is skewed in
                                        // plan makes both slots snap.
                                        if (Math.Abs(normalVector.x) < DhGeRichting.HoekTolerantie)
                                        {
                                            newGridFloorPolygon.ZetMethode(i, 1,
                                                new DhStramienMethodeSnap(clipPoly.Item3));
                                        }
                                        else if (Math.Abs(normalVector.y) < DhGeRichting.HoekTolerantie)
                                        {
                                            newGridFloorPolygon.ZetMethode(i, 0,
                                                new DhStramienMethodeSnap(clipPoly.Item3));
                                        }
                                        else
                                        {
                                            newGridFloorPolygon.ZetMethode(i, 0,
                                                new DhStramienMethodeSnap(clipPoly.Item3));
                                            newGridFloorPolygon.ZetMethode(i, 1,
                                                new DhStramienMethodeSnap(clipPoly.Item3));
                                        }
                                    }
                                }
                            }
                        }

                        ConstructionGeometry.SetGridSurface(floor, newGridFloorPolygon);
                    }
                }
            }
        }

        /// <summary>
        /// NaN means no override. Each setter stores its value until ResetOffsetOverrides runs.
        /// Passing NaN to a setter clears just that one override.
        /// </summary>
        private static double mGutterOffsetOverride = double.NaN;

        public static void SetGutterOffsetOverride(double val)
        {
            mGutterOffsetOverride = val;
        }

        private static double mFlatroofOffsetOverride = double.NaN;

        public static void SetFlatroofOffsetOverride(double val)
        {
            mFlatroofOffsetOverride = val;
        }

        private static double mFacadeOffsetOverride = double.NaN;

        public static void SetFacadeOffsetOverride(double val)
        {
            mFacadeOffsetOverride = val;
        }

        public static void ResetOffsetOverrides()
        {
            mGutterOffsetOverride = double.NaN;
            mFacadeOffsetOverride = double.NaN;
            mFlatroofOffsetOverride = double.NaN;
        }

        //Im aware that I could have done it with data from the gebouwmodel, but it would require alot more processing
        //and also this is fast, and it wont break when there are 2 different roofstructures within the building, as could happen with the gebouwmodel
        private static DhDakZijdeSegment ZoekInfoBijSegement(List<DhDakZijdeSegment> Knooplijnen,
            DhGeSegment seg)
        {
            // First pass: an exact match in either direction, or a search segment lying wholly on
            // an entry. For example, an entry from x 0 to 10000 matches a search segment from 2000
            // to 5000 on the same line.
            foreach (var item in Knooplijnen)
            {
                if (item.Segment.IsGelijkOfOmgedraaid(seg))
                {
                    return item;
                }

                if (item.Segment.PuntOp(seg.BeginPunt) && item.Segment.PuntOp(seg.EindPunt))
                {
                    return item;
                }
            }

            // Fallback pass: takes the first entry that is parallel to the search segment and has
            // an endpoint on it. Under the caller's tolerance override of 300, the endpoint test
            // is loose.
            foreach (var item in Knooplijnen)
            {
                if (seg.PuntOp(item.Segment.BeginPunt) || seg.PuntOp(item.Segment.EindPunt))
                {
                    if (seg.IsParallel(item.Segment))
                    {
                        return item;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Walks the roof's grid polygon edges and looks up each edge's label. It creates the joint
        /// that the label selects, lets user input replace the joint or set its offset, and then
        /// places the joint on the edge and links it to the roof. Edges with no label info, or with
        /// a label that selects nothing, get no joint. Only the joints created are returned.
        /// </summary>
        public static List<DhInstantie> CreateRoofJointsAlongEdges(DhInstantiesModel buildingModel,
            DhModel searchModel, DhInstantie buildingInstance, DhInstantie roofPlane, DhStramienPolygoon globalPolygon,
            List<DhDakZijdeSegment> Knooplijnen, List<DhRoofSegmentInputData> RoofPlaneUserInputData,
            bool FlatRoof = false)
        {
            List<DhInstantie> newJoints = new List<DhInstantie>();
            DhStramienObject buildingGrid = ConstructionGeometry.GetGrid(buildingInstance);
            for (int edgeInternalIndex = 0; edgeInternalIndex < globalPolygon.Segmenten.Count; edgeInternalIndex++)
            {
                DhStramienSegment edgeSeg = globalPolygon.Segmenten[edgeInternalIndex];
                // The world segment is needed for the geometric label search and for matching user
                // input on "Dakrand plat" edges.
                DhGeSegment wSeg =
                    edgeSeg.BerekenSegment(buildingGrid, new DhStramienParameters());
                DhDakZijdeSegment Knooplijn = null;
                // With equal counts, edge i is paired with label i by position, with no geometric
                // check. A different count falls back to the search by geometry.
                if (globalPolygon.Segmenten.Count == Knooplijnen.Count)
                {
                    Knooplijn = Knooplijnen[edgeInternalIndex];
                }
                else
                {
                    // The looser point tolerance applies only inside this using block, during the
                    // label search.
                    using (new DhGePuntTolerantieOverride(300))
                    {
                        Knooplijn = ZoekInfoBijSegement(Knooplijnen, wSeg);
                    }
                }

                if (Knooplijn != null)
                {
                    DhInstantie jointInstance = null;
                    // The "Dakrand plat nok", "Dakrand plat voet" and empty-string cases, as well
                    // as any label not listed here, leave jointInstance null.
                    switch (Knooplijn.Knooplijn)
                    {
                        case "Nok":
                            jointInstance = ConstructionGeometry.GetJointInstanceWithTheseCredentials(
                                JointCredentials.RidgeJoint, edgeSeg, buildingInstance, buildingModel, searchModel);
                            break;
                        // For "Gootlijn", a flat roof gets FlatroofOffsetSideJoint with the flat
                        // roof override, while a pitched roof gets GutterJoint with the gutter
                        // override.
                        case "Gootlijn":
                        {
                            if (FlatRoof)
                            {
                                jointInstance = ConstructionGeometry.GetJointInstanceWithTheseCredentials(
                                    JointCredentials.FlatroofOffsetSideJoint, edgeSeg, buildingInstance, buildingModel,
                                    searchModel);
                                if (jointInstance != null && !double.IsNaN(mFlatroofOffsetOverride))
                                {
                                    object correctedValue = CorrectValue(mFlatroofOffsetOverride,
                                        jointInstance.Items[Property.JointOverhang]);
                                    buildingModel.WijzigInstantieEigenschapWaarde(jointInstance.ObjectId,
                                        Property.JointOverhang,
                                        correctedValue);
                                }
                            }
                            else
                            {
                                jointInstance = ConstructionGeometry.GetJointInstanceWithTheseCredentials(
                                    JointCredentials.GutterJoint, edgeSeg, buildingInstance, buildingModel,
                                    searchModel);
                                if (jointInstance != null && !double.IsNaN(mGutterOffsetOverride))
                                {
                                    object correctedValue = CorrectValue(mGutterOffsetOverride,
                                        jointInstance.Items[Property.JointOverhang]);
                                    buildingModel.WijzigInstantieEigenschapWaarde(jointInstance.ObjectId,
                                        Property.JointOverhang,
                                        correctedValue);
                                }
                            }
                        }
                            break;
                        case "Goot inwendig":
                            jointInstance = ConstructionGeometry.GetJointInstanceWithTheseCredentials(
                                JointCredentials.ZakgootRoofRoofJoint, edgeSeg, buildingInstance, buildingModel,
                                searchModel);
                            break;
                        case "Mansarde":
                            jointInstance = ConstructionGeometry.GetJointInstanceWithTheseCredentials(
                                JointCredentials.MansardKnik, edgeSeg, buildingInstance, buildingModel, searchModel);
                            break;
                        case "Hoek keper":
                            jointInstance = ConstructionGeometry.GetJointInstanceWithTheseCredentials(
                                JointCredentials.RoofCornerRafter, edgeSeg, buildingInstance, buildingModel,
                                searchModel);
                            break;
                        case "Kil Keper":
                            jointInstance = ConstructionGeometry.GetJointInstanceWithTheseCredentials(
                                JointCredentials.ValleyGutter, edgeSeg, buildingInstance, buildingModel, searchModel);
                            break;
                        case "Dakrand plat":
                        {
                            jointInstance = ConstructionGeometry.GetJointInstanceWithTheseCredentials(
                                JointCredentials.FlatroofOffsetSideJoint, edgeSeg, buildingInstance, buildingModel,
                                searchModel);
                            if (jointInstance != null && !double.IsNaN(mFlatroofOffsetOverride))
                            {
                                object correctedValue = CorrectValue(mFlatroofOffsetOverride,
                                    jointInstance.Items[Property.JointOverhang]);
                                buildingModel.WijzigInstantieEigenschapWaarde(jointInstance.ObjectId,
                                    Property.JointOverhang,
                                    correctedValue);
                            }
                        }
                            break;
                        case "Dakrand":
                        {
                            jointInstance = ConstructionGeometry.GetJointInstanceWithTheseCredentials(
                                JointCredentials.RoofFacadeWallRoofEdge, edgeSeg, buildingInstance, buildingModel,
                                searchModel);
                            if (jointInstance != null && !double.IsNaN(mFacadeOffsetOverride))
                            {
                                object correctedValue = CorrectValue(mFacadeOffsetOverride,
                                    jointInstance.Items[Property.JointOverhang]);
                                buildingModel.WijzigInstantieEigenschapWaarde(jointInstance.ObjectId,
                                    Property.JointOverhang,
                                    correctedValue);
                            }
                        }
                            break;
                        // For "Dakrand lessenaar", both branches apply mFlatroofOffsetOverride,
                        // whichever credentials were used to create the joint.
                        case "Dakrand lessenaar":
                        {
                            if (FlatRoof)
                            {
                                jointInstance = ConstructionGeometry.GetJointInstanceWithTheseCredentials(
                                    JointCredentials.FlatroofOffsetSideJoint, edgeSeg, buildingInstance, buildingModel,
                                    searchModel);
                                if (jointInstance != null && !double.IsNaN(mFlatroofOffsetOverride))
                                {
                                    object correctedValue = CorrectValue(mFlatroofOffsetOverride,
                                        jointInstance.Items[Property.JointOverhang]);
                                    buildingModel.WijzigInstantieEigenschapWaarde(jointInstance.ObjectId,
                                        Property.JointOverhang,
                                        correctedValue);
                                }
                            }
                            else
                            {
                                jointInstance = ConstructionGeometry.GetJointInstanceWithTheseCredentials(
                                    JointCredentials.PitchedroofRidgeJointOffset, edgeSeg, buildingInstance,
                                    buildingModel, searchModel);
                                if (jointInstance != null && !double.IsNaN(mFlatroofOffsetOverride))
                                {
                                    object correctedValue = CorrectValue(mFlatroofOffsetOverride,
                                        jointInstance.Items[Property.JointOverhang]);
                                    buildingModel.WijzigInstantieEigenschapWaarde(jointInstance.ObjectId,
                                        Property.JointOverhang,
                                        correctedValue);
                                }
                            }
                        }
                            break;
                        case "Dakrand plat nok":
                            break;
                        case "Dakrand plat voet":
                            break;
                        case "":
                            break;
                    }

                    // "Gootlijn" takes the first input flagged goot, while "Nok" and "Dakrand
                    // lessenaar" take the first input flagged nok, without checking geometry.
                    // Every such edge of the roof therefore gets the same entry. "Dakrand plat"
                    // matches the input whose segment equals this edge. A null input list gives
                    // null.
                    DhRoofSegmentInputData lineResult = null;
                    if (Knooplijn.Knooplijn == "Gootlijn")
                    {
                        lineResult = RoofPlaneUserInputData?.Where(x =>
                            x.WasUserInput == DhRoofSegmentInputData.LijnData.goot).FirstOrDefault();
                    }
                    else if (Knooplijn.Knooplijn == "Dakrand lessenaar" || Knooplijn.Knooplijn == "Nok")
                    {
                        lineResult = RoofPlaneUserInputData?.Where(x =>
                            x.WasUserInput == DhRoofSegmentInputData.LijnData.nok).FirstOrDefault();
                    }
                    else if (Knooplijn.Knooplijn == "Dakrand plat")
                    {
                        lineResult = RoofPlaneUserInputData?.Where(x => x.Segment.IsGelijkOfOmgedraaid(wSeg))
                            .FirstOrDefault();
                    }

                    if (lineResult != null)
                    {
                        // A joint parsed from user input takes the place of the credentials-based
                        // joint, but only when parsing produces an instance.
                        DhInstantie jointInstance2 = ParseUserInputData(lineResult, buildingModel, searchModel);
                        if (jointInstance2 != null)
                        {
                            jointInstance = jointInstance2;
                        }

                        // A non-zero user offset is written after the override fields were
                        // applied, so it wins over them. An offset of 0 leaves the earlier
                        // overhang in place.
                        if (jointInstance != null && lineResult.Offset != 0)
                        {
                            object correctedValue =
                                CorrectValue(lineResult.Offset, jointInstance.Items[Property.JointOverhang]);
                            buildingModel.WijzigInstantieEigenschapWaarde(jointInstance.ObjectId,
                                Property.JointOverhang, correctedValue);
                        }
                    }

                    if (jointInstance != null)
                    {
                        // The grid line is set here, after any replacement, so the joint that is
                        // finally used sits on this edge.
                        ConstructionGeometry.SetGridLine(jointInstance, edgeSeg);
                        InstanceTree.AddStructureItem(roofPlane, StructureItem.ConstructionJoints, jointInstance);
                        newJoints.Add(jointInstance);
                    }
                }
            }

            return newJoints;
        }

        private static object CorrectValue(object value, DhItem item)
        {
            // With no strictest range on the item, the value is returned unchanged. Otherwise the
            // range corrects it for the item's value type.
            DhBereik bereik = item.StrengsteBereik;
            if (bereik == null)
            {
                return value;
            }

            return bereik.CorrigeerWaarde(value, item.WaardeType);
        }

        /// <summary>
        /// Builds a joint from a user input entry. A null entry, or one whose identifier does not
        /// parse, gives null. Non-empty object ids create an instance from BOTid and DOIds, and
        /// otherwise a non-empty Wuid instantiates by Wuid.
        /// </summary>
        private static DhInstantie ParseUserInputData(DhRoofSegmentInputData RoofPlaneUserInputDataEntry,
            DhInstantiesModel buildingModel, DhModel searchModel)
        {
            DhInstantie jointInstance = null;
            if (RoofPlaneUserInputDataEntry == null)
            {
                return jointInstance;
            }

            if (!RoofPlaneUserInputDataEntry.ParseIdentifier())
            {
                return jointInstance;
            }

            if (RoofPlaneUserInputDataEntry.DO_ObjectIds.Count != 0)
            {
                DhBasisGuidLijst DOidLijst = RoofPlaneUserInputDataEntry.DOIds;
                try
                {
                    DhInstantie newInstance = buildingModel.MaakInstantie(searchModel,
                        RoofPlaneUserInputDataEntry.BOTid, DOidLijst);

                    if (newInstance != null)
                    {
                        jointInstance = newInstance;
                    }
                }
                catch (DhException)
                {
                }
            }
            else if (!string.IsNullOrEmpty((string)RoofPlaneUserInputDataEntry.Wuid))
            {
                try
                {
                    DhInstantie newInstance =
                        GridConstructionCreator.InstantiateWuid(RoofPlaneUserInputDataEntry.Wuid,
                            buildingModel);

                    if (newInstance != null)
                    {
                        jointInstance = newInstance;
                    }
                }
                catch (DhException)
                {
                }
            }

            return jointInstance;
        }

        /// <summary>
        /// Creates a panel from the defaults and a new panel layout part. The layout is placed
        /// under the roof's first construction filling, replacing an existing one, and the panel
        /// goes inside the layout, replacing any panel there. A roof without fillings gets nothing
        /// linked.
        /// </summary>
        public static void AddSolarPanelsToRoof(InstanceDefaults defaults, DhInstantie roofPlane,
            DhInstantiesModel buildingModel, DhModel searchModel)
        {
            DhInstantie solarPanel = defaults.SolarPanel.CreateInstance(buildingModel, searchModel);
            if (solarPanel != null)
            {
                DhInstantie solarPanelLayout =
                    GalreLin.DhInstanceCreator.InstantiatePVSystemPanelLayoutPart(buildingModel, searchModel);
                DhInstantie roofConstruction =
                    InstanceTree.GetSubInstances(roofPlane, StructureItem.ConstructionFillings).FirstOrDefault();
                if (roofConstruction != null)
                {
                    DhInstantie panelLayout =
                        InstanceTree.GetSubInstances(roofConstruction, StructureItem.SolarPanels).FirstOrDefault();
                    if (panelLayout != null)
                    {
                        // Only the first existing layout is detached before the new layout is
                        // attached under SolarPanels.
                        buildingModel.OntkoppelInstantie(panelLayout.ObjectId, StructureItem.SolarPanels,
                            roofConstruction.ObjectId);
                    }

                    buildingModel.KoppelInstantie(solarPanelLayout.ObjectId, StructureItem.SolarPanels,
                        roofConstruction.ObjectId);
                    DhInstantie panel = InstanceTree
                                            .GetSubInstances(solarPanelLayout, StructureItem.PartPanel)
                                            .FirstOrDefault() ??
                                        default;
                    if (panel != null)
                    {
                        buildingModel.OntkoppelInstantie(panel.ObjectId, StructureItem.PartPanel,
                            solarPanelLayout.ObjectId);
                    }

                    buildingModel.KoppelInstantie(solarPanel.ObjectId, StructureItem.PartPanel,
                        solarPanelLayout.ObjectId);
                    // Fillings carrying the BDGKM.PlatMetPanelen id get the standard flat roof
                    // panel pitch and a frame under the panel.
                    if (roofConstruction.GeefDeelObjectIds().Contains(BDGKM.PlatMetPanelen))
                    {
                        buildingModel.WijzigInstantieEigenschapWaarde(solarPanel.ObjectId, Property.PartPitch,
                            DhZonnePanelen.StandaardHoekPaneelOpPlatDak);
                        DhZonnePanelen.PlaatsFrameOnderPaneelVoorPlatDak(solarPanelLayout, buildingModel, searchModel);
                    }

                    buildingModel.WijzigInstantieEigenschapWaarde(solarPanel.ObjectId, Property.PartLocalAngle, 0.0);
                    // The panel locations are written for a fixed rectangle from 0,0 to 4000,2000
                    // with z 0. It is closed by repeating the first point and is not derived from
                    // the roof's shape.
                    DhGePunten roofPoints = new DhGePunten();
                    roofPoints.Add(new DhGePunt(0, 0, 0));
                    roofPoints.Add(new DhGePunt(4000, 0, 0));
                    roofPoints.Add(new DhGePunt(4000, 2000, 0));
                    roofPoints.Add(new DhGePunt(0, 2000, 0));
                    roofPoints.Add(new DhGePunt(0, 0, 0));
                    DhZonnePanelen.SchrijfPanelenLocatie(new DhGeOppervlak(new DhGePolygoon(roofPoints)),
                        solarPanelLayout);
                }
            }
        }

        /// <summary>
        /// Computes panel positions and a single panel angle on the roof's world surface, with
        /// openings and roof objects cut out. The positions are then projected onto the roof's
        /// grid, while the angle is returned unchanged.
        /// </summary>
        public static Tuple<DhGePunten, double> FillRoofWithSolarpanelsOptimized(DhInstantie roof,
            DhInstantie solarPanel, bool allowRotatedPanels = false)
        {
            DhStramienObject buildingGrid = ConstructionGeometry.GetGrid(roof);
            var tuple =
                DhZonnePanelen.OptimalePositiesVoorZonnepanelen(GetRoofWorldSurface(roof), solarPanel,
                    allowRotatedPanels);
            DhGePunten worldPoints = tuple.Item1;
            double panelAngle = tuple.Item2;

            var transformedToGrid = TransformToGridCoordinates(worldPoints, buildingGrid);
            return Tuple.Create(transformedToGrid, panelAngle);
        }

        /// <summary>
        /// Same as the optimized variant, but the positions follow the given panel distribution and
        /// no angle is returned.
        /// </summary>
        public static DhGePunten FillRoofWithSolarpanelsAligned(DhInstantie roof, DhInstantie solarPanel,
            DhZonnepaneelVlakVerdeling paneelVerdeling)
        {
            DhStramienObject buildingGrid = ConstructionGeometry.GetGrid(roof);
            DhGeOppervlak worldArea = GetRoofWorldSurface(roof);
            DhGePunten worldPoints = DhZonnePanelen.GeefPositiesVoorZonnepanelen(
                new DhZonnepaneelData(solarPanel), paneelVerdeling, worldArea);
            return TransformToGridCoordinates(worldPoints, buildingGrid);
        }

        /// <summary>
        /// Builds the roof's world outline with holes. Each opening outline becomes a hole. Each
        /// physical object adds a rectangle of ±50 around its origin, or its model's XY bounding
        /// box when it has a 2D geometry. The rectangle is rotated and moved to the object's world
        /// placement.
        /// </summary>
        private static DhGeOppervlak GetRoofWorldSurface(DhInstantie construction)
        {
            DhGeOppervlak roofArea =
                new DhGeOppervlak(ConstructionGeometry.GetWorldSurface(construction).GlobaleBuitenkant);
            foreach (DhInstantie openingConstruction in construction.Construction().Openings().Instances())
            {
                roofArea.Gaten.Add(
                    new DhGePolygoon(ConstructionGeometry.GetWorldSurface(openingConstruction).GlobaleBuitenkant));
            }

            double hellingswinkel;
            // The roof inclination defaults to 0 when absent. With 0, the rotation applied below
            // to flue and vent elements has no effect.
            hellingswinkel =
                construction.GeefEigenschapWaarde<double>(Property.ConstructionInclination, 0);

            foreach (DhInstantie physObject in construction.Construction().PhysicalObjects().Instances())
            {
                DhGeTransformatie locationMatrix = ConstructionGeometry.GetWorldPlacement(physObject);
                // Multiplying the origin by the placement gives the object's world position.
                DhGePunt location = new DhGePunt() * locationMatrix;
                DhGeTransformatie rotationLocationMat = new DhGeTransformatie(locationMatrix);
                // Moving the copy back by its fourth column removes the placement's translation,
                // leaving only its rotation. The position is applied separately with z set to 0.
                rotationLocationMat.Verplaats(-rotationLocationMat.GeefKolommen()[3]);
                
                DhGePunten roofPoints = new DhGePunten();
                roofPoints.Add(new DhGePunt(-50, -50, 0));
                roofPoints.Add(new DhGePunt(-50, 50, 0));
                roofPoints.Add(new DhGePunt(50, 50, 0));
                roofPoints.Add(new DhGePunt(50, -50, 0));
                DhGePunten modelPoints = roofPoints;
                DhGeGeometrie physObjectModel2d =
                    physObject.GeefEigenschapWaarde<DhGeGeometrie>(Property.PartGeometry, null);
                if (physObjectModel2d != null)
                {
                    DhGe3DModel model =
                        new DhGe3DModel {Parent = physObjectModel2d};
                    physObjectModel2d.Model3D.PlaatsAfhankelijkeElementen(model);
                    DhGeBoundingBox sizeBox = model.BoundingBox;
                    if (sizeBox != null)
                    {
                        modelPoints =
                            new DhGePunten(new[]
                            {
                                new DhGePunt(sizeBox.XMin, sizeBox.YMin, 0),
                                new DhGePunt(sizeBox.XMin, sizeBox.YMax, 0),
                                new DhGePunt(sizeBox.XMax, sizeBox.YMax, 0),
                                new DhGePunt(sizeBox.XMax, sizeBox.YMin, 0)
                            });
                    }
                }

                DhGePolygoon roofPolygon = new DhGePolygoon(modelPoints);
                location = new DhGePunt(location.x, location.y, 0);
                DhBasisGuidLijst objectTypeIds = physObject.GeefDeelObjectIds();
                // Only objects with the ODSO.RookgasDoorvoerElement or ODSO.RioolontluchtingDak
                // ids are tilted about the x axis by the negative inclination before being placed.
                if (objectTypeIds.Contains(ODSO.RookgasDoorvoerElement) ||
                    objectTypeIds.Contains(ODSO.RioolontluchtingDak))
                {
                    //this component should lie flat on the roof surface.
                    DhGeTransformatie rotThing = new DhGeTransformatie();
                    rotThing.RoteerX(-hellingswinkel);
                    roofPolygon.Transformeer(rotThing);
                }

                roofPolygon.Transformeer(rotationLocationMat * new DhGeTransformatie(location));
                roofArea.Gaten.Add(roofPolygon);
            }

            return roofArea;
        }

        /// <summary>
        /// Projects each world point onto the grid, keeping the input order and count.
        /// </summary>
        private static DhGePunten TransformToGridCoordinates(DhGePunten input, DhStramienObject grid)
        {
            DhGePunten output = new DhGePunten();
            foreach (DhGePunt p in input)
            {
                DhGePunt snappedToPlane = ConstructionGeometry.CalculateProjectedPointOnGrid(p, grid);
                output.Add(snappedToPlane);
            }

            return output;
        }

        private static DhStramienPolygoon FromGridToGrid(DhStramienPolygoon poly,
            DhStramienObject fromGrid,
            DhStramienObject toGrid)
        {
            // The polygon is evaluated in fromGrid with default parameters to get world
            // coordinates, then re-expressed in toGrid.
            return ConstructionGeometry.WorldPolygoonToGrid(
                poly.BerekenPolygoon(fromGrid, new DhStramienParameters()), toGrid);
        }

        /// <summary>
        /// True when the difference is at most fuzz. For example, 0.0000005 against 0 is equal,
        /// while 0.000002 against 0 is not.
        /// </summary>
        private static bool Fequal(double i, double j, double fuzz = 0.000001)
        {
            if (fuzz >= Math.Abs(i - j))
                return true;
            return false;
        }

        /// <summary>
        /// Uses each segment's begin point. For every coordinate below zero by more than 0.000001,
        /// that axis's expression becomes the grid's total size on that axis times the coordinate.
        /// Only y also has its point value reset to 0. For example, a total Y of 5000 and a y of
        /// -0.17 give an expression of -850.
        /// </summary>
        public static DhStramienPolygoon CorrigeerPolygoonVoorNegatieveCoordindaten(DhStramienPolygoon polygoon,
            DhStramienObject Grid)
        {
            List<DhStramienLokatie> newSegmenten = new List<DhStramienLokatie>();

            DhStramienParameters z = new DhStramienParameters();
            var totalX = Grid.GeefTotaalMaatX(z);
            var totalY = Grid.GeefTotaalMaatY(z);
            var totalZ = Grid.GeefTotaalMaatZ(z);
            foreach (var segment in polygoon.Segmenten)
            {
                DhStramienPunt newPoint;
                var point = segment.BeginPunt.Punt;
                string expressieX = segment.BeginPunt.ExpressieX;
                string expressieY = segment.BeginPunt.ExpressieY;
                string expressieZ = segment.BeginPunt.ExpressieZ;

                if (!Fequal(point.x, 0.0) && point.x < 0.0)
                {
                    // Interpolation formats the double with the current culture, so the decimal
                    // separator in the expression string depends on the culture settings.
                    expressieX = $"{totalX * point.x}";
                }

                if (!Fequal(point.y, 0.0) && point.y < 0.0)
                {
                    expressieY = $"{totalY * point.y}";
                    newPoint = new DhStramienPunt(point.x, 0.0, point.z);
                }
                else
                {
                    newPoint = new DhStramienPunt(point.x, point.y, point.z);
                }

                if (!Fequal(point.z, 0.0) && point.z < 0.0)
                {
                    expressieZ = $"{totalZ * point.z}";
                }

                DhStramienLokatie lokatie =
                    new DhStramienLokatie(newPoint) {ExpressieX = expressieX, ExpressieY = expressieY, ExpressieZ = expressieZ};
                newSegmenten.Add(lokatie);
            }

            return new DhStramienPolygoon(newSegmenten);
        }

        //------test area

        public static void TestAfdak(InstanceDefaults defaults, DhInstantie building,
            DhInstantiesModel buildingModel, DhModel searchModel, DhStramienObject buildingGrid)
        {
            // A single roof is built from two polylines: a "nok" line at y 0 and z 2900, and a
            // "goot" line at y -850 and z 2500. Both run from x 1000 to x 3000.
            double length = 2000;
            double gootOffset = -850;
            double hoogteGoot = 2500;
            double hoogteNok = 2900;
            double offsetAfdak = 1000;
            DhRoofPolylineInputData[][] roofLines =
            {
                new DhRoofPolylineInputData[]
                {
                    new DhRoofPolylineInputData("nok",
                        new DhGePolylijn(new DhGePunten {
                            new DhGePunt(offsetAfdak, 0, hoogteNok),
                            new DhGePunt(offsetAfdak + length, 0, hoogteNok)
                        }),
                        0, "" ),
                    new DhRoofPolylineInputData("goot",
                        new DhGePolylijn(new DhGePunten {
                            new DhGePunt(offsetAfdak, gootOffset, hoogteGoot),
                            new DhGePunt(offsetAfdak + length, gootOffset, hoogteGoot)
                        }),
                        0, "")
                }
            };

            AddAfdak(defaults, roofLines, building, buildingModel, searchModel, buildingGrid);
        }

        /// <summary>
        /// Computes roofs from polylines and moves each roof polygon into the building grid. The
        /// roofs are then added, and each new roof is named "afdak". Any new roof edge lying
        /// parallel to a facade and within 300 of its plane has its joint replaced by a wall joint
        /// linked to both the roof and the facade.
        /// </summary>
        public static void AddAfdak(InstanceDefaults defaults, IEnumerable<IEnumerable<DhRoofPolylineInputData>> roofLines,
            DhInstantie building, DhInstantiesModel buildingModel, DhModel searchModel,
            DhStramienObject buildingGrid)
        {
            // A null result ends the method before any roof is added.
            GridConstructionCreator.GridConstructions res = GridConstructionCreator.CalculateRoof(roofLines);
            if (res == null)
            {
                return;
            }

            for (int j = 0; j < res.Roofs.Count; j++)
            {
                Tuple<DhStramienPolygoon, List<DhRoofSegmentInputData>, List<DhDakZijdeSegment>> roofTuple =
                    res.Roofs[j];

                // Stap 1: maak de stramienlijnen valide.
                DhStramienPolygoon globalPoly = FromGridToGrid(
                    CorrigeerPolygoonVoorNegatieveCoordindaten(roofTuple.Item1,
                        res.Grid),
                    res.Grid, buildingGrid);

                // The corrected polygon replaces the entry in place, so AddRoofs receives polygons
                // already expressed in the building grid.
                res.Roofs[j] = Tuple.Create(globalPoly, roofTuple.Item2, roofTuple.Item3);
            }

            List<DhInstantie> oldRoofs = building.Building().Roofs().Instances();
            GridConstructionCreator.AddRoofs(defaults, buildingModel, searchModel, res, building);

            List<DhInstantie> roofAfter = building.Building().Roofs().Instances();
            // Removing the roofs that existed before leaves only the roofs AddRoofs just created.
            // Pre-existing roofs are never touched.
            oldRoofs.ForEach(x => roofAfter.Remove(x));
            List<DhInstantie> facades = building.Building().Facades().Instances();
            foreach (var afdak in roofAfter)
            {
                DhGeOppervlak afdakworldPolygon = ConstructionGeometry.GetWorldSurface(afdak);
                DhStramienPolygoon afdakgridPolygon = ConstructionGeometry.GetGridSurface(afdak);
                if (afdakworldPolygon != null)
                {
                    afdak.ZetEigenschap(Property.ConstructionName, "afdak");
                    DhGePolygoon afdakOutline = afdakworldPolygon.GlobaleBuitenkant;
                    List<DhInstantie> joints = afdak.Construction().Joints().Instances();
                    foreach (DhInstantie gevel in facades)
                    {
                        DhGeOppervlak gevelworldPolygon = ConstructionGeometry.GetWorldSurface(gevel);
                        if (gevelworldPolygon != null)
                        {
                            // The direct cast throws an InvalidCastException if a facade's base
                            // plane is not a DhGeBasisVlakPlat.
                            DhGeBasisVlakPlat roofWorldBasis = (DhGeBasisVlakPlat)gevelworldPolygon.BasisVlak;
                            DhGeRichting normaalVec = roofWorldBasis.Normaal.Genormaliseerd();
                            for (int edgeid = 0; edgeid < afdakOutline.Segmenten.Count; edgeid++)
                            {
                                DhGeSegment edge = afdakOutline.Segmenten[edgeid];
                                DhGeRichting edgeDir = edge.GeefStartRichting().Genormaliseerd();
                                // A dot product of zero between the unit edge direction and the
                                // facade normal means the edge runs parallel to the facade plane.
                                if (Fequal(edgeDir.InProduct(normaalVec), 0.0))
                                {
                                    var projectedStart =
                                        roofWorldBasis.Projecteer(edge.BeginPunt, normaalVec);
                                    // The distance is measured from the edge's start point only,
                                    // so an edge qualifies when that start point lies within 300
                                    // of the facade plane.
                                    var dist = projectedStart.Afstand(edge.BeginPunt);
                                    if (dist <= 300)
                                    {
                                        // The world outline's edge index is used on the grid
                                        // surface's segments, so both must list their edges in the
                                        // same order.
                                        DhStramienSegment jointSegment = afdakgridPolygon.Segmenten[edgeid];
                                        DhInstantie joint = joints.Where(x => ConstructionGeometry.GetGridLine(x)
                                            .IsGelijkOfOmgedraaid(jointSegment)).FirstOrDefault();
                                        if (joint != null)
                                        {
                                            // Removing the joint from the local list stops a later
                                            // facade from matching it after it has been deleted.
                                            joints.Remove(joint);
                                            buildingModel.VerwijderInstantieBoom(joint.ObjectId, true);
                                            DhInstantie newJoint =  null;
                                            // Exact comparison again: a roof with a missing or
                                            // zero inclination gets the flat roof joint.
                                            if (buildingModel.GeefInstantieEigenschapWaarde<double>(afdak.ObjectId,
                                                Property.ConstructionInclination, 0.0) != 0.0)
                                            {
                                                newJoint =
                                                    ConstructionGeometry.GetJointInstanceWithTheseCredentials(
                                                        JointCredentials.PitchedroofRidgeWallJoint, jointSegment, building,
                                                        buildingModel, searchModel);
                                            }
                                            else
                                            {
                                                newJoint = ConstructionGeometry.GetJointInstanceWithTheseCredentials(
                                                    JointCredentials.FlatroofEdgeAgainstFacade, jointSegment, building,
                                                    buildingModel, searchModel);
                                            }

                                            if (newJoint != null)
                                            {
                                                object correctedValue = CorrectValue(0.0, newJoint.Items[Property.JointOverhang]);
                                                buildingModel.WijzigInstantieEigenschapWaarde(newJoint.ObjectId, Property.JointOverhang, correctedValue);
                                                InstanceTree.AddStructureItem(afdak, StructureItem.ConstructionJoints, newJoint);
                                                InstanceTree.AddStructureItem(gevel, StructureItem.ConstructionJoints, newJoint);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rounds the outline's lowest z down and its highest z up to whole numbers. Values within
        /// the point tolerance of the next whole number are pulled back in. Because the difference
        /// is then a whole number, the test at 1.5 means a span of at least 2.
        /// </summary>
        private static bool PolygonSkipsGridLineInZ(DhGePolygoon RoofPolygon)
        {
            DhGeBoundingBox worldBB = RoofPolygon.BoundingBox;
            double min = Math.Floor(worldBB.ZMin);
            // For example, with the 0.000005 tolerance, a ZMin of 9.999999 floors to 9. Its
            // remainder 0.999999 exceeds 0.999995, so min becomes 10.
            if (worldBB.ZMin - min > 1 - DhGePunt.PuntTolerantie)
            {
                min++;
            }

            double max = Math.Ceiling(worldBB.ZMax);
            if (max - worldBB.ZMax > 1 - DhGePunt.PuntTolerantie)
            {
                max--;
            }

            // Example: ZMin 2500 and ZMax 2900 give 400, which is true. ZMin 10.2 and ZMax 10.8
            // give 11 - 10 = 1, which is false. A flat roof at 3000 gives 0.
            return max - min >= 1.5;
        }
    }
}
