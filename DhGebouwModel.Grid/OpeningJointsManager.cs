/*
 * For each opening of a construction, creates or reuses the joints along the opening's edges and
 * the frame connections hung from those joints. When the opening's filling has a window, a
 * DhInvoeging is loaded with the window and the construction's shell, and a frame is either
 * created from defaults or has its stored settings read back. The frame's hole polygon is then
 * mapped into grid coordinates. Existing joints are kept and moved onto that polygon when they
 * match its sides by kind; otherwise they are deleted and rebuilt. Existing connections are then
 * relinked by their location property or deleted and regenerated. Openings that end up with no
 * joints get plain side joints on every edge, and newly created joints are attached under both the
 * construction and the opening.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using LorsaLin;
using DhGeometrie;
using DhInvoegen;
using DhObject;
using DhStramien;
using GalreLin;
using DhGebouwModel;
using DhGebouwModel.Grid;
using static System.ValueTuple;

namespace DhGebouwModel.Grid
{
    public static class OpeningJointsManager
    {

        /// <summary>
        /// Negge only takes effect when a frame is newly created and MiddenKozijnOpMiddenSchil is
        /// false; otherwise NeggeMaat is 0. An existing frame ignores both arguments and keeps
        /// whatever LeesInvoegFrame reads from it.
        /// </summary>
        public static void GenerateOpeningJoints(
            InstanceDefaults defaults, 
            DhInstantie Construction,
            DhInstantiesModel buildingModel, 
            DhModel searchModel,
            double? Negge = null,
            bool MiddenKozijnOpMiddenSchil = false)
        {
            var construction = Construction.Typed<IConstruction>();
            var stramien = Construction.GetGrid();

            // The construction polygon spans the whole grid, e.g. a grid with NX=4, NY=3, NZ=1
            // runs from (0,0,0) to (3,2,0); it is used later to pick which joints get the
            // construction as their complicating node.
            DhStramienLokatie constructionStartPos = new DhStramienLokatie(new DhStramienPunt(0, 0, 0));
            DhStramienLokatie constructionEndPos = new DhStramienLokatie(new DhStramienPunt(stramien.NX - 1, stramien.NY - 1, stramien.NZ - 1));
            DhStramienPolygoon constructionPolygon = new DhStramienPolygoon(constructionStartPos, constructionEndPos);


            var openingLines = construction.Openings();
            // This first filling, the construction's own building part, is the shell that ZetSchil
            // gets for every opening; without a filling ZetSchil reports that no shell was chosen.
            var filling = construction.Fillings().FirstOrDefault();
            foreach (var opening in openingLines)
            {
                // The opening's grid surface serves twice: its bounding box places the frame hole,
                // and its segments carry the fallback side joints.
                var openingPolygon = opening.Instance.GetGridSurface();
                // Only joints created in this pass end up here, and only these get attached to the
                // construction and opening at the end; reused joints are already attached.
                List<ITypedInstance<IJoint>> newJoints = new List<ITypedInstance<IJoint>>();
                var existingJoints = opening.Joints();

                // Without a filling of its own the opening skips all frame handling and falls
                // through to the fallback side joints.
                var filling2 = opening.Filling();
                if (filling2 != null)
                {
                    //Skip any roofs that were interpreted as wall openings
                    var structureItems = filling2.Instance.GeefDeelObjectIds();
                    // The continue skips the whole opening, so these fillings also get no fallback
                    // joints.
                    if (structureItems.Contains(BDSO.DakdoorvoerCompleet)
                        || structureItems.Contains(ODSO.RookgasDoorvoerElement)
                        || structureItems.Contains(ODSO.RioolontluchtingDak))
                    { continue; }

                    var window = filling2.Window();
                    var existingFrame = filling2.Frame();
                    // With no frame there are no connections, and the empty list makes the later
                    // count check create fresh ones.
                    List<ITypedInstance<IConnectionPart>> existingConnections = existingFrame?.Connections() ?? new List<ITypedInstance<IConnectionPart>>();

                    if (window != null)
                    { 
                        var kozijnVak = new DhInvoeging();
                        // ZetSchil only runs if ZetKozijn succeeded, and resultaat is overwritten
                        // with its outcome, so both must succeed before any joint work at the
                        // second resultaat check.
                        var resultaat = kozijnVak.ZetKozijn((DhInstantie)window.Instance);
                        if (resultaat.Resultaat)
                        {
                            resultaat = kozijnVak.ZetSchil((DhInstantie)filling?.Instance);
                        }
                        if (existingFrame == null)
                        {
                            // A new frame is created from the defaults, registered under the
                            // filling as its opening frame, and given the settings below.
                            existingFrame = new TypedInstance<IFrameBuildingPart>(defaults.WindowFrame.CreateInstance(buildingModel, searchModel));
                            InstanceTree.AddStructureItem((DhInstantie)filling2.Instance, StructureItem.OpeningFrame, existingFrame.Instance);
                            // NeggeMaat starts at 0 so that centering the frame on the shell, or
                            // passing no Negge, leaves no reveal.
                            kozijnVak.NeggeMaat = 0;
                            kozijnVak.MiddenKozijnOpMiddenSchil = MiddenKozijnOpMiddenSchil;
                            if (!MiddenKozijnOpMiddenSchil)
                            {
                                if (Negge != null)
                                {
                                    kozijnVak.NeggeMaat = (double)Negge;
                                }
                            }
                            // Writing the settings onto the new frame is what lets a later run
                            // restore them through LeesInvoegFrame.
                            DhInvoegMagazijn.SchrijfInvoegFrame(kozijnVak, existingFrame.Instance);
                        }
                        else
                        {
                            DhInvoegMagazijn.LeesInvoegFrame(kozijnVak, existingFrame.Instance);
                        }

                        if (resultaat.Resultaat)
                        {
                            // The hole polygon's segments line up with Invoeging.Kanten by index,
                            // which is what both the reuse and creation branches rely on.
                            DhStramienPolygoon kozijnGatPolygoon = CalculateWindowGridPolygon(stramien, openingPolygon, kozijnVak);
                            List<ITypedInstance<IJoint>> newJoints2;
                            if (existingJoints.Count > 0)
                            {
                                // ValidateJointsAndKanten may reorder existingJoints, so index i
                                // here follows the kant order it established.
                                if (ValidateJointsAndKanten(kozijnVak, existingJoints))
                                {
                                    int i = 0;
                                    foreach (var joint in existingJoints)
                                    {
                                        var segment = kozijnGatPolygoon[i];
                                        joint.Instance.SetGridLine(segment);

                                        i++;
                                    }
                                }
                                else
                                {
                                    // Mismatched joints are deleted from the model and the list is
                                    // emptied, which sends control into CreateNewJoints below.
                                    RemoveJoints(buildingModel, existingJoints);
                                    existingJoints.Clear();
                                }
                            }

                            newJoints2 = existingJoints;
                            if (existingJoints.Count == 0)
                            {
                                // CreateNewJoints fills and returns newJoints itself, so
                                // newJoints2 and newJoints are then the same list.
                                newJoints2 = CreateNewJoints(buildingModel, searchModel, kozijnGatPolygoon, newJoints, kozijnVak);
                            }

                            foreach (var newJ in newJoints2)
                            {
                                DhStramienSegment segment2 = newJ.Instance.GetGridLine();
                                // Joints whose segment does not lie on the construction's grid
                                // polygon keep their kant's complicating node unchanged.
                                bool flag = constructionPolygon.SegmentOp(segment2);
                                if (!flag)
                                {
                                    continue;
                                }

                                DhInvoegKant theKant = kozijnVak.ZoekKantMetInstantie(newJ.Instance);
                                if (theKant != null)
                                {
                                    theKant.ComplicerendeKnoop = Construction;
                                }
                            }

                            if (existingConnections.Count > 0)
                            {
                                // On success each kant has read its settings from its connection,
                                // and MaakAangepasteOplossing builds the solution from those
                                // settings rather than the standard one.
                                if (LinkJointsWithConnections(kozijnVak, newJoints2, existingConnections))
                                {
                                    kozijnVak.MaakAangepasteOplossing();
                                }
                                else
                                {
                                    // Connections whose location matches no kant cause all
                                    // existing connections to be deleted; clearing the list routes
                                    // to CreateNewConnections.
                                    RemoveConnections(buildingModel, existingConnections);
                                    existingConnections.Clear();
                                }
                            }
                            if (existingConnections.Count == 0)
                            {
                                CreateNewConnections(defaults, buildingModel, searchModel, existingFrame, kozijnVak, newJoints2);
                            }
                        }
                    }
                }


                // Reached when there was no window, the frame steps failed, or no joints were
                // produced; each opening edge then gets a side joint.
                if (newJoints.Count == 0 && existingJoints.Count == 0)
                {
                    foreach (var item in openingPolygon.Segmenten)
                    {
                        DhObject.DhInstantie sideJoint = DhInstanceCreator.InstantiateWindowSideJoint(buildingModel, searchModel);
                        sideJoint.SetGridLine(item);
                        newJoints.Add(new TypedInstance<IJoint>(sideJoint));

                        // Dormer openings get a second, dormer side joint on the same segment, so
                        // a four-edge dormer ends up with eight joints.
                        if (opening.Instance.GeefDeelObjectIds().Contains(CONST.Dakkapel))
                        {
                            DhObject.DhInstantie sideJoint2 = DhInstanceCreator.InstantiateDormerSideJoint(buildingModel, searchModel);
                            sideJoint2.SetGridLine(item);
                            newJoints.Add(new TypedInstance<IJoint>(sideJoint2));
                        }
                    }
                }

                foreach (var joint in newJoints)
                {
                    InstanceTree.AddStructureItem(Construction, StructureItem.ConstructionJoints, joint.Instance);
                    InstanceTree.AddStructureItem(opening.Instance, StructureItem.ConstructionJoints, joint.Instance);
                }
            }
        }



        /// <summary>
        /// Works on a copy of the frame's hole polygon so the frame keeps its own geometry. The
        /// copy is rotated a quarter turn about X, moved to the world location of the opening's
        /// lowest grid corner, and then converted back to grid coordinates.
        /// </summary>
        private static DhStramienPolygoon CalculateWindowGridPolygon(DhStramienObject StramienObject, DhStramienPolygoon OpeningPolygoon, DhInvoeging Invoeging)
        {
            var kozijnGatPolygoon = Invoeging.Kozijn.GatPolygoon.Copy() as DhGePolygoon;
            DhGeTransformatie transGeenWindow = new DhGeTransformatie();
            transGeenWindow.RoteerX(-Math.PI / 2);

            var bb = OpeningPolygoon.BerekenBoundingBox();
            DhStramienPunt punt = new DhStramienPunt(bb.XMin, bb.YMin, bb.ZMin);
            DhGePunt verplaatsing = StramienObject.GeefStramienPuntLokatie(punt);
            transGeenWindow.Verplaats(verplaatsing);
            kozijnGatPolygoon.Transformeer(transGeenWindow);

            return ConstructionGeometry.WorldPolygoonToGrid(kozijnGatPolygoon, StramienObject);
        }

        static List<ITypedInstance<IJoint>> CreateNewJoints(DhInstantiesModel buildingModel, DhModel searchModel, DhStramienPolygoon KozijnGatPolygoon, List<ITypedInstance<IJoint>> NewJoints, DhInvoeging Invoeging)
        {
            // puntLijst pairs each kant with the hole-polygon segment at the same index, so the
            // polygon needs at least as many segments as there are kanten.
            int puntLijst = 0;
            foreach (DhInvoegKant theKant in Invoeging.Kanten)
            {
                DhInstantie newJoint = null;
                DhStramienSegment segment = KozijnGatPolygoon[puntLijst];
                // Bottom and top kanten get their own joint kinds; every other kant counts as a
                // side.
                if (theKant is DhInvoegOnder)
                {
                    newJoint = DhInstanceCreator.InstantiateWindowBottomJoint(buildingModel, searchModel);
                }
                else if (theKant is DhInvoegBoven)
                {
                    newJoint = DhInstanceCreator.InstantiateWindowTopJoint(buildingModel, searchModel);
                }
                else
                {
                    newJoint = DhInstanceCreator.InstantiateWindowSideJoint(buildingModel, searchModel);
                }
                newJoint.SetGridLine(segment);
                // Setting KnoopLijn ties the kant to its joint, which ZoekKantMetInstantie uses
                // later to find the kant again.
                theKant.KnoopLijn = newJoint;
                NewJoints.Add(new TypedInstance<IJoint>(newJoint));

                puntLijst++;
            }

            // The caller's list is both filled and returned, in kant order.
            return NewJoints;

        }

        static void CreateNewConnections(InstanceDefaults defaults,
            DhInstantiesModel buildingModel, DhModel searchModel,
            ITypedInstance<IFrameBuildingPart> FrameBuildingPart, DhInvoeging Invoeging,
            List<ITypedInstance<IJoint>> TheJoints)
        {
            // The standard solution is built and stored on the frame first, so each kant's
            // Oplossing below reflects it.
            Invoeging.MaakStandaardOplossing();
            DhInvoegMagazijn.SchrijfInvoegFrame(Invoeging, FrameBuildingPart.Instance);

            List<DhInstantie> newConnections = new List<DhInstantie>();

            foreach (DhInvoegKant theKant in Invoeging.Kanten)
            {
                if (theKant is DhInvoegOnder)
                {
                    // A kant whose solution is hole-only gets the empty opening joint default,
                    // whatever its position.
                    DhInstantie newConnection = theKant.Oplossing == DhInvoegKant.OplossingsType.AlleenGat
                        ? defaults.OpeningJointEmpty.CreateInstance(buildingModel, searchModel)
                        : defaults.OpeningJointWindowBottom.CreateInstance(buildingModel, searchModel);
                    DhInvoegMagazijn.SchrijfInvoegOnder(theKant as DhInvoegOnder, newConnection);
                    InstanceTree.AddStructureItem(FrameBuildingPart.Instance, StructureItem.BuildingPartConnectionBottom, newConnection);
                    newConnections.Add(newConnection);
                }
                else if (theKant is DhInvoegBoven)
                {
                    DhInstantie newConnection = theKant.Oplossing == DhInvoegKant.OplossingsType.AlleenGat
                        ? defaults.OpeningJointEmpty.CreateInstance(buildingModel, searchModel)
                        : defaults.OpeningJointWindowTop.CreateInstance(buildingModel, searchModel);
                    DhInvoegMagazijn.SchrijfInvoegBoven(theKant as DhInvoegBoven, newConnection);
                    InstanceTree.AddStructureItem(FrameBuildingPart.Instance, StructureItem.BuildingPartConnectionTop, newConnection);
                    newConnections.Add(newConnection);
                }
                else
                {
                    DhInstantie newConnection = theKant.Oplossing == DhInvoegKant.OplossingsType.AlleenGat
                        ? defaults.OpeningJointEmpty.CreateInstance(buildingModel, searchModel)
                        : defaults.OpeningJointWindowSide.CreateInstance(buildingModel, searchModel);
                    // Side kanten are filed under the frame as left or right according to IsLinks.
                    if (theKant.IsLinks)
                    {
                        InstanceTree.AddStructureItem(FrameBuildingPart.Instance, StructureItem.BuildingPartConnectionLeft, newConnection);
                    }
                    else
                    {
                        InstanceTree.AddStructureItem(FrameBuildingPart.Instance, StructureItem.BuildingPartConnectionRight, newConnection);
                    }
                    DhInvoegMagazijn.SchrijfInvoegZijkant(theKant as DhInvoegZijkant, newConnection);
                    newConnections.Add(newConnection);
                }
            }

            // Connection i is linked to joint i, which depends on TheJoints being in the same kant
            // order as the connections were built; TheJoints needs at least as many entries as
            // there are kanten.
            for (int i = 0; i < newConnections.Count; i++)
            {
                InstanceTree.AddStructureItem(TheJoints[i].Instance, StructureItem.JointConnection, newConnections[i]);
            }
        }

        /// <summary>
        /// Loads each kant of the DhInvoeging from the frame connection whose PartJointLocation
        /// matches that kant. A missing property reads as an empty string, and a location that
        /// matches no kant is ignored.
        /// </summary>
        public static void FrameConnectionsToKant(DhInvoeging Invoeging, DhInstantie FrameInstantie)
        {
            var Connections = FrameInstantie.Typed<IFrameBuildingPart>().Connections();
            foreach (var theConnection in Connections)
            {
                var konLoc = theConnection.Instance.GeefEigenschapWaarde<string>(Property.PartJointLocation, "", defaultMag: true, forfaitairMag: true);
                int kantNr = Invoeging.ZoekKantIndexMetKnoopLokatie(konLoc);
                if (kantNr >= 0)
                {
                    Invoeging.Kanten[kantNr].LeesKant(theConnection.Instance);
                }
            }

        }


        /// <summary>
        /// Walks the kanten in order and, for each one, searches from the current position onward
        /// for a joint of the matching kind, swaps it into place and records it as the kant's
        /// KnoopLijn. Example: with kanten [Onder, Zijkant, Boven, Zijkant] and joints [Boven,
        /// Onder, Zijkant, Zijkant], position 0 swaps in Onder, giving [Onder, Boven, Zijkant,
        /// Zijkant], and position 1 swaps in the first Zijkant, giving [Onder, Zijkant, Boven,
        /// Zijkant]. The method returns false at the first kant with no match, leaving the list
        /// partly reordered.
        /// </summary>
        static bool ValidateJointsAndKanten(DhInvoeging Invoeging, List<ITypedInstance<IJoint>> ExistingJoints)
        {
            int puntLijst = 0;
            foreach (DhInvoegKant theKant in Invoeging.Kanten)
            {
                int jointNr;
                if (theKant is DhInvoegOnder)
                {
                    jointNr = FindJoint(puntLijst, ExistingJoints, KNOPB.KozijnAansluitingOnder);
                }
                else if (theKant is DhInvoegBoven)
                {
                    jointNr = FindJoint(puntLijst, ExistingJoints, KNOPB.KozijnAansluitingBoven);
                }
                else
                {
                    jointNr = FindJoint(puntLijst, ExistingJoints, KNOPB.KozijnAansluitingZijkant);
                }

                if (jointNr < 0)
                {
                    return false;
                }

                // A swap only exchanges two entries, so joints already placed at earlier positions
                // stay where they are.
                if (jointNr != puntLijst)
                {
                    //switch
                    var temp = ExistingJoints[puntLijst];
                    ExistingJoints[puntLijst] = ExistingJoints[jointNr];
                    ExistingJoints[jointNr] = temp;
                }
                theKant.KnoopLijn = ExistingJoints[puntLijst].Instance;
                puntLijst++;
            }

            return true;
        }

        /// <summary>
        /// Searches linearly from FromIndex, so earlier positions that are already settled are
        /// never picked again. It returns the first joint whose part object ids contain the given
        /// id, or -1.
        /// </summary>
        static int FindJoint(int FromIndex, List<ITypedInstance<IJoint>> Joints, Guid DeelObjectId)
        {
            for (int jointNr = FromIndex; jointNr < Joints.Count; jointNr++)
            {
                if (Joints[jointNr].Instance.GeefDeelObjectIds().Contains(DeelObjectId))
                {
                    return jointNr;
                }
            }

            return -1;
        }

        /// <summary>
        /// Deletes each joint instance from the building model by ObjectId; the caller empties the
        /// list afterwards.
        /// </summary>
        static void RemoveJoints(DhInstantiesModel building, List<ITypedInstance<IJoint>> ExistingJoints)
        {
            foreach (var joint in ExistingJoints)
            {
                building.VerwijderInstantie(joint.Instance.ObjectId);
            }
        }

        /// <summary>
        /// Connections are removed through VerwijderInstantieBoom, unlike joints, which use
        /// VerwijderInstantie.
        /// </summary>
        static void RemoveConnections(DhInstantiesModel building, List<ITypedInstance<IConnectionPart>> ExistingConnections)
        {
            foreach (var connection in ExistingConnections)
            {
                building.VerwijderInstantieBoom(connection.Instance.ObjectId, true);
            }
        }

        /// <summary>
        /// Used to check orientation of joints against frame parts
        /// </summary>
        static DhStramienSegment WindowSegmentToJointSegment(DhStramienPolygoon ConstructionPolygon, DhStramienPolygoon OpeningPolygon, DhInvoeging Invoeging, int KantIndex)
        {
            // Rescales the kant's hole segment into the opening's bounding box: x' = XMin +
            // x·(XMax−XMin)/Lengte and y' = YMin + z·(YMax−YMin)/Diepte. For example, a box with X
            // from 2 to 5 and Lengte 1.5 gives a scale of 2, so x = 0.75 becomes 3.5.
            var kade = Invoeging.Kozijn.GatPolygoon.BoundingBox;

            var bb = OpeningPolygon.BerekenBoundingBox();
            double Xmin = bb.XMin;
            double Xschaal = (bb.XMax - bb.XMin) / kade.Lengte;
            double Ymin = bb.YMin;
            double Yschaal = (bb.YMax - bb.YMin) / kade.Diepte;
            var segment = DhStramienSegment.UitGeometrischSegment(Invoeging.Kozijn.GatPolygoon[KantIndex]);
            foreach (var loc in segment.GeefBepalendePunten())
            {
                double tempX = loc.Punt.x;
                double tempZ = loc.Punt.z;

                loc.Punt.x = Xmin + tempX * Xschaal;
                // The frame's z axis becomes grid y and the result is flattened to z = 0.
                loc.Punt.y = Ymin + tempZ * Yschaal;
                loc.Punt.z = 0;
            }
            return segment;
        }

        /// <summary>
        /// The first pass maps every connection to a kant index through its location property; if
        /// any fails, all joint–connection links are stripped and false is returned. Only when
        /// every connection is placed does the second pass run, using the kant index directly as a
        /// joint index, which relies on Joints being in kant order.
        /// </summary>
        static bool LinkJointsWithConnections(DhInvoeging Invoeging, List<ITypedInstance<IJoint>> Joints, List<ITypedInstance<IConnectionPart>> Connections)
        {
            List<int> kantNummerList = new List<int>(Connections.Count);
            foreach (var connection in Connections)
            {
                var connectionLocation = connection.Instance.GeefEigenschapWaarde<string>(Property.PartJointLocation, "", defaultMag: true, forfaitairMag: true);
                int kantNr = Invoeging.ZoekKantIndexMetKnoopLokatie(connectionLocation);
                if (kantNr < 0)
                {
                    RemoveJointsConnections(Joints);
                    return false;
                }
                kantNummerList.Add(kantNr);
            }
            int counter = 0;
            foreach (var connection in Connections)
            {
                var joint = Joints[kantNummerList[counter]];
                var existingConnection = joint.Connection();

                // A joint with no connection receives this one, and a joint already holding this
                // same connection has the link removed and re-added. A joint holding a different
                // connection keeps it.
                if (existingConnection == null)
                {
                    InstanceTree.AddStructureItem(joint.Instance, StructureItem.JointConnection, connection.Instance);
                }
                else if (existingConnection.Instance.ObjectId == connection.Instance.ObjectId)
                {
                    InstanceTree.RemoveStructureItem(joint.Instance, StructureItem.JointConnection, existingConnection.Instance);
                    InstanceTree.AddStructureItem(joint.Instance, StructureItem.JointConnection, connection.Instance);

                }
                Invoeging.Kanten[kantNummerList[counter]].LeesKant(connection.Instance);
                counter++;
            }

            return true;
        }

        /// <summary>
        /// Only detaches each joint's current JointConnection link; the joints and connections
        /// themselves stay in the model.
        /// </summary>
        static void RemoveJointsConnections(List<ITypedInstance<IJoint>> Joints)
        {
            foreach (var joint in Joints)
            {
                var connection = joint.Connection();
                if (connection != null)
                {
                    InstanceTree.RemoveStructureItem(joint.Instance, StructureItem.JointConnection, connection.Instance);
                }
            }
        }
    }
}
