/*
 * Swaps an exterior wall construction of a building between its facade and common-wall roles by
 * building a fresh construction of the other kind and moving the old one's relations onto it. Each
 * public method gives the new construction the old grid and a matching filling part, moves loggia
 * openings, switches the building's facade and common-wall lists, copies the grid surface, then
 * rewires joints and room links before renaming. UpdateJoints and UpdateRooms read relations that
 * still point at the old construction, so they must run while those links exist.
 */
using LorsaLin;
using DorviNo;
using DhGeometrie;
using DhObject;
using GalreLin;
using System;
using System.Linq;
using static DhGebouwModel.Grid.ConstructionGeometry;

namespace DhGebouwModel.Grid
{
    public class ExteriorWallReplacer
    {
        /// <summary>
        /// Returns the new common wall after the old facade has been taken out of the building's
        /// facade list and its joints and room links have been moved or replaced onto the new wall.
        /// </summary>
        public static TypedInstance<IConstruction> ReplaceFacadeWithCommonWall(
            ITypedInstance<IConstruction> oldConstruction,
            ITypedInstance<IBuilding> building,
            DhInstantiesModel buildingModel,
            DhModel searchModel)
        {
            // Only base construction instances can be replaced; any other class throws before
            // anything in the model is changed.
            if (oldConstruction.Instance.Klasse != DhDbKlasseEnum.Typeconstructie_Basis)
                throw new DhException("Te vervangen instantie is geen constructie");

            var newConstruction = DhInstanceCreator.InstantiateCommonWallConstruction(buildingModel, searchModel);
            // The new wall takes the old wall's grid, so the copied grid surface and the reused
            // joint grid lines match the position of the replaced wall.
            GridConstructionCreator.FillGridProperties(newConstruction, GetGrid(oldConstruction.Instance), null);
            InstanceTree.AddStructureItem(newConstruction, StructureItem.ConstructionFillings, DhInstanceCreator.InstantiateCommonWallBuildingPart(buildingModel, searchModel));

            // Openings are moved before the old wall is detached, while the old construction still
            // lists them.
            TransferOpenings(oldConstruction, newConstruction.Typed<IConstruction>(), buildingModel);

            // The wall is moved from the building's facade list to its common-wall list.
            InstanceTree.RemoveStructureItem(building.Instance, StructureItem.BuildingFacades, oldConstruction.Instance);
            InstanceTree.AddStructureItem(building.Instance, StructureItem.BuildingCommonWalls, newConstruction);
            SetGridSurface(newConstruction, GetGridSurface(oldConstruction.Instance));
            // Joints are rewired before rooms; both read relations of the old construction, which
            // stays linked to its joints and rooms until these calls unlink them.
            UpdateJoints(oldConstruction, newConstruction.Typed<IConstruction>(), building, buildingModel, searchModel);
            UpdateRooms(oldConstruction, newConstruction.Typed<IConstruction>(), building, buildingModel, searchModel);
            // The name comes from plain substring replacement, for example "Gevel 3" becomes "WSW
            // 3"; a name without "Gevel" is copied unchanged.
            newConstruction.Set(Property.ConstructionName, oldConstruction.Instance.Get<String>(Property.ConstructionName).Replace("Gevel", "WSW"));
            return newConstruction.Typed<IConstruction>();
        }

        /// <summary>
        /// Mirror of ReplaceFacadeWithCommonWall: creates a facade construction and facade filling,
        /// moves the wall from the common-wall list to the facade list and replaces "WSW" with
        /// "Gevel" in the name.
        /// </summary>
        public static TypedInstance<IConstruction> ReplaceCommonWallWithFacade(
            ITypedInstance<IConstruction> oldConstruction,
            ITypedInstance<IBuilding> building,
            DhInstantiesModel buildingModel,
            DhModel searchModel)
        {
            if (oldConstruction.Instance.Klasse != DhDbKlasseEnum.Typeconstructie_Basis)
                throw new DhException("Te vervangen instantie is geen constructie");

            var newConstruction = DhInstanceCreator.InstantiateFacadeConstruction(buildingModel, searchModel);
            GridConstructionCreator.FillGridProperties(newConstruction, GetGrid(oldConstruction.Instance), null);
            InstanceTree.AddStructureItem(newConstruction, StructureItem.ConstructionFillings, DhInstanceCreator.InstantiateFacadeBuildingPart(buildingModel, searchModel));

            TransferOpenings(oldConstruction, newConstruction.Typed<IConstruction>(), buildingModel);

            InstanceTree.RemoveStructureItem(building.Instance, StructureItem.BuildingCommonWalls, oldConstruction.Instance);
            InstanceTree.AddStructureItem(building.Instance, StructureItem.BuildingFacades, newConstruction);
            SetGridSurface(newConstruction, GetGridSurface(oldConstruction.Instance));
            UpdateJoints(oldConstruction, newConstruction.Typed<IConstruction>(), building, buildingModel, searchModel);
            UpdateRooms(oldConstruction, newConstruction.Typed<IConstruction>(), building, buildingModel, searchModel);
            newConstruction.Set(Property.ConstructionName, oldConstruction.Instance.Get<String>(Property.ConstructionName).Replace("WSW", "Gevel"));
            // Only this direction sets the construction alignment property; the common-wall
            // variant leaves it as the created instance has it.
            newConstruction.Set(Property.ConstructionAlignment, "buitenkant binnenblad");
            return newConstruction.Typed<IConstruction>();
        }

        /// <summary>
        /// Moves or replaces each joint of the old construction so the new construction connects to
        /// the same neighbouring instances. The joint kind decides the action: wall-wall joints are
        /// moved unchanged, wall-layout joints and four roof kinds are replaced by newly made
        /// joints that fit the new wall type, other roof joints are reattached, and any remaining
        /// kind is only detached from the old wall.
        /// </summary>
        private static void UpdateJoints(ITypedInstance<IConstruction> oldConstruction, ITypedInstance<IConstruction> newConstruction, ITypedInstance<IBuilding> building, DhInstantiesModel buildingModel, DhModel searchModel)
        {
            // de gridline van het horizontale grenspunt uitlezen
            var joints = oldConstruction.Joints().ToList();
            // The joints were copied to a list first because the loop removes them from the old
            // construction's joint relations while iterating.
            foreach (var joint in joints) 
            {
                var jointLine = joint.Instance.GetGridLine();
                // de instantie(s) ophalen die aan dit grenspunt hangt (behalve de oude gevel of woningscheidende wand)
                var otherInstanceWithThisJoint = joint.Instance.GetParents().Except(new[] { oldConstruction.Instance }).FirstOrDefault();
                if (otherInstanceWithThisJoint != null) 
                {
                    // Wall-wall joints are moved unchanged from the old to the new construction;
                    // the other instance keeps its link to the same joint.
                    if (joint.IsWallWallJoint())
                    {
                        // aan de nieuwe instantie moet dit grenspunt ook gekoppeld worden
                        InstanceTree.RemoveStructureItem(oldConstruction.Instance, StructureItem.ConstructionJoints, joint.Instance);
                        InstanceTree.AddStructureItem(newConstruction.Instance, StructureItem.ConstructionJoints, joint.Instance);
                    }
                    else if (joint.IsWallLayoutJoint())
                    {
                        // Verkeerd geplaatste gevelaansluitingen (in binnenblad ipv hele muur) leidde tot grenspunten met overlappende lijnlocaties.
                        // Daarom de eerdere gevelaansluiting weer uitkoppelen. Hij kan niet meer worden gebruikt omdat de wand is vervangen.
                        // De aansluiting is vervangen door de nieuw te "instantieren" gevelaansluiting.
                        InstanceTree.RemoveStructureItem(oldConstruction.Instance, StructureItem.ConstructionJoints, joint.Instance);
                        // The old layout joint is detached from the other instance too, so neither
                        // side keeps it.
                        InstanceTree.RemoveStructureItem(otherInstanceWithThisJoint, StructureItem.ConstructionJoints, joint.Instance);

                        DhInstantie gevelAansluiting;
                        // One of four joint types is created: facade or common wall, chosen by the
                        // new wall's kind, crossed with ground floor or storey floor, chosen by
                        // the old joint's ground-floor flag.
                        bool nieuweWandIsEenGevel = newConstruction.IsFacade();
                        bool isSiteLayoutJoint = joint.IsWallGroundFloorJoint();
                        if (nieuweWandIsEenGevel) 
                        {
                            if (isSiteLayoutJoint)
                                // aan de nieuwe instantie moet een nieuwe gevelaansluiting gekoppeld worden
                                gevelAansluiting = DhInstanceCreator.InstantiateGroundFloorFacadeJoint(buildingModel, searchModel);
                            else
                                // aan de nieuwe instantie moet een nieuwe gevelaansluiting gekoppeld worden
                                gevelAansluiting = DhInstanceCreator.InstantiateStoreyFloorFacadeJoint(buildingModel, searchModel);
                        }
                        else
                        {
                            if (isSiteLayoutJoint)
                                // aan de nieuwe instantie moet een nieuwe woningscheidende wand aansluiting gekoppeld worden
                                gevelAansluiting = DhInstanceCreator.InstantiateGroundFloorCommonWallJoint(buildingModel, searchModel);
                            else
                                // aan de nieuwe instantie moet een nieuwe woningscheidende wand aansluiting gekoppeld worden
                                gevelAansluiting = DhInstanceCreator.InstantiateStoreyFloorCommonWallJoint(buildingModel, searchModel);
                        }
                        // The new joint reuses the old joint's grid line, so it sits at the same
                        // position, and is then hung on both the other instance and the new wall.
                        gevelAansluiting.SetGridLine(jointLine);
                        InstanceTree.AddStructureItem(otherInstanceWithThisJoint, StructureItem.ConstructionJoints, gevelAansluiting);
                        InstanceTree.AddStructureItem(newConstruction.Instance, StructureItem.ConstructionJoints, gevelAansluiting);
                    }
                    else if (joint.IsWallRoofJoint()) 
                    {
                        // kijken wat voor aansluiting het is
                        InstanceTree.RemoveStructureItem(oldConstruction.Instance, StructureItem.ConstructionJoints, joint.Instance);

                        // First throws if the joint has no part object of the marking class; that
                        // part's object id tells which roof joint kind this is.
                        var partObject = ((DhBouwObject)joint.Instance).GeefDeelObjecten().Cast<DhDbObject>().First(p => p.Klasse == DorviNo.DhDbKlasseEnum.Deeldefinitie_Aanduiding);
                        var partObjectId = partObject.ObjectId;

                        // nieuwe aansluiting met dak instantieren en aan nieuwe instantie en het dak hangen
                        // vanwege kop platdakwand, maak een case voor platdak en voor schuindak
                        if (new[] {

                            KNST.SchuinDakBouwmuur,
                            KNST.SchuinDakWoningscheidendeWand,

                            KNST.PlatDakWoningscheidendeWand,
                            KNST.DakrandPlatDak,
                        }.Contains(partObjectId))

                        {
                            // For these four roof kinds the old joint is detached from the roof
                            // side as well and replaced on both sides by one matching the new wall
                            // type.
                            InstanceTree.RemoveStructureItem(otherInstanceWithThisJoint, StructureItem.ConstructionJoints, joint.Instance);
                            DhInstantie newRoofWallJoint;
                            if (new[] { KNST.SchuinDakBouwmuur, KNST.SchuinDakWoningscheidendeWand }.Contains(partObjectId))
                            {
                                // Sloped roof kinds get a roof edge joint for a facade or a common
                                // wall, and its grid line is set here.
                                newRoofWallJoint = newConstruction.IsFacade() ? GetJointInstanceWithTheseCredentials(JointCredentials.RoofFacadeWallRoofEdge, jointLine, building.Instance, buildingModel, searchModel) :
                                GetJointInstanceWithTheseCredentials(JointCredentials.RoofCommonWallRoofEdge, jointLine, building.Instance, buildingModel, searchModel);
                                newRoofWallJoint.SetGridLine(jointLine);
                            }
                            else
                            {
                                // Flat roof kinds get a flat roof joint for a facade or a common
                                // wall; no grid line is set on it here.
                                newRoofWallJoint = newConstruction.IsFacade() ? GetJointInstanceWithTheseCredentials(JointCredentials.FlatroofOffsetSideJoint, jointLine, building.Instance, buildingModel, searchModel) :
                                    GetJointInstanceWithTheseCredentials(JointCredentials.FlatRoofCommonWallEdge, jointLine, building.Instance, buildingModel, searchModel);
                            }
                            InstanceTree.AddStructureItem(otherInstanceWithThisJoint, StructureItem.ConstructionJoints, newRoofWallJoint);
                            InstanceTree.AddStructureItem(newConstruction.Instance, StructureItem.ConstructionJoints, newRoofWallJoint);
                        }
                        else // moet wel een correcte rel krijgen
                        {
                            // Other roof joints are not replaced: the same joint is hung on the
                            // new wall, and the roof instance keeps its existing link to it.
                            InstanceTree.AddStructureItem(newConstruction.Instance, StructureItem.ConstructionJoints, joint.Instance);
                        }
                    }
                    else
                    {
                        // het oude grenspunt loskoppelen van de oude instantie
                        InstanceTree.RemoveStructureItem(oldConstruction.Instance, StructureItem.ConstructionJoints, joint.Instance);
                    }
                }
            }
        }

        /// <summary>
        /// Moves room links from the old construction to the new one. If the old wall was linked to
        /// the interior room, the new wall is linked to the neighbour room on the side the wall
        /// faces. If it was linked to a neighbour room, the new wall is linked to the interior
        /// room. Any other room is relinked as it is.
        /// </summary>
        private static void UpdateRooms(ITypedInstance<IConstruction> oldConstruction, ITypedInstance<IConstruction> newConstruction, ITypedInstance<IBuilding> building, DhInstantiesModel buildingModel, DhModel searchModel)
        {
            // de ruimten gerelateerd aan de oude wand overnemen
            var allInstances = buildingModel.GeefAlleInstanties().Cast<Guid>().Select(buildingModel.GeefInstantie).ToList();
            // All instances are loaded once, and rooms and room groups are then told apart by
            // class.
            var allRoomInstances = allInstances.Where(instance => instance.Klasse == DhDbKlasseEnum.Instantie_Gezocht).ToList();
            var allRoomGroupInstances = allInstances.Where(instance => instance.Klasse == DhDbKlasseEnum.Instantie_Gezoekt).ToList();

            // First throws when the own-lot group, the neighbouring-lot group or the interior air
            // room is missing; the left and right neighbour rooms may be absent and are then
            // created on demand.
            var ownLotGroup = allRoomGroupInstances.First(roomGroup => roomGroup.GeefDeelObjectIds().Contains(RUGSO.OmgevingEigenPerceel));
            var neighbourGroup = allRoomGroupInstances.First(roomGroup => roomGroup.GeefDeelObjectIds().Contains(RUGSO.OmgevingBuitenPerceel));
            var interiorRoom = allRoomInstances.First(room => room.GeefDeelObjectIds().Contains(RUST.Lucht));
            var leftNeighbourRoom = allRoomInstances.FirstOrDefault(room => room.GeefDeelObjectIds().Contains(RUKM.BurenLinks));
            var rightNeighbourRoom = allRoomInstances.FirstOrDefault(room => room.GeefDeelObjectIds().Contains(RUKM.BurenRechts));
            // Neighbour rooms created inside this loop are not in the list, so they are never
            // visited as rooms themselves.
            foreach (var room in allRoomInstances)
            {
                //want alle kamer kleinobjecten zitten de hele tijd aangekoppeld aan de oude constructie
                if (buildingModel.HebbenInstantiesErgensRelatie(oldConstruction.Instance.ObjectId, room.ObjectId))
                {
                    //oude relatie loskoppelen en nieuwe leggen
                    buildingModel.OntkoppelInstantie(oldConstruction.Instance.ObjectId, room.ObjectId);
                    // wand buren case
                    if (room == interiorRoom)
                    {
                        // rotatie kijken van de wand
                        var dir = (GetWorldSurface(newConstruction.Instance).BasisVlak as DhGeBasisVlakPlat).Normaal;
                        // The normal of the flat base surface picks the side. With normal (-1, 0,
                        // 0), -1 is below -1 plus the angle tolerance, so the left neighbour is
                        // used; (1, 0, 0) gives the right one; a normal along y links no
                        // neighbour.
                        if (dir.x < -1 + DhGeRichting.HoekTolerantie)
                        {
                            // add or get left neighbour
                            if (leftNeighbourRoom == null)
                            {
                                // A newly created left neighbour is added to the neighbouring-lot
                                // group and kept in the variable, so later checks in this loop
                                // treat it as the left neighbour.
                                leftNeighbourRoom = DhInstanceCreator.InstantiateNeighborLeft(buildingModel, searchModel);
                                buildingModel.KoppelInstantie(leftNeighbourRoom.ObjectId, neighbourGroup.ObjectId);
                            }
                            buildingModel.KoppelInstantie(newConstruction.Instance.ObjectId, leftNeighbourRoom.ObjectId);
                        }
                        if (dir.x > 1 - DhGeRichting.HoekTolerantie)
                        {
                            // add or get right neighbour
                            if (rightNeighbourRoom == null)
                            {
                                rightNeighbourRoom = DhInstanceCreator.InstantiateNeighborRight(buildingModel, searchModel);
                                buildingModel.KoppelInstantie(rightNeighbourRoom.ObjectId, neighbourGroup.ObjectId);
                            }
                            buildingModel.KoppelInstantie(newConstruction.Instance.ObjectId, rightNeighbourRoom.ObjectId);
                        }
                    }
                    else if (room == leftNeighbourRoom || room == rightNeighbourRoom)
                    {
                        // The new wall takes the interior room in place of the neighbour room the
                        // old wall was linked to.
                        buildingModel.KoppelInstantie(newConstruction.Instance.ObjectId, interiorRoom.ObjectId);
                    }
                    else
                    {
                        buildingModel.KoppelInstantie(newConstruction.Instance.ObjectId, room.ObjectId);
                    }
                }
            }
        }

        /// <summary>
        /// Only openings whose name contains "loggia", in any letter case, are moved; all other
        /// openings stay on the old construction.
        /// </summary>
        private static void TransferOpenings(ITypedInstance<IConstruction> oldConstruction, ITypedInstance<IConstruction> newConstruction, DhInstantiesModel buildingModel)
        {
            var balconyOpenings = oldConstruction.Openings().Instances().Where(x => x.Naam.ToLower().Contains("loggia")).ToList();
            if (balconyOpenings != null)
            {
                foreach (var opening in balconyOpenings)
                {
                    InstanceTree.RemoveStructureItem(oldConstruction.Instance, StructureItem.ConstructionOpenings, opening);
                    InstanceTree.AddStructureItem(newConstruction.Instance, StructureItem.ConstructionOpenings, opening);
                }
            }
        }
    }
}
