/*
 * Builds the energy-calculation instance tree for a building: a house room group, usage area,
 * energy building, climate and calculation zones, a residential function with its areas,
 * installation systems taken from the defaults, and the surrounding environments. Each instance
 * comes from a factory call and is attached to its parent with KoppelInstantie, so a parent is
 * always created before its children are linked to it. Building dimensions come from
 * semicolon-separated measurement strings, and floor area is summed from the building's layouts.
 * Facades and roofs are linked to outside air, and common walls to a left or right neighbor
 * depending on the direction their surface faces. If the building has layouts, the lowest one is
 * linked to the soil and gets a perimeter. The file also holds small immutable layout and roof
 * data types, and a recursive helper that marks an instance and every instance it relates to as
 * instantiated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DhGebouwModel;
using DhObject;
using GalreLin;
using LorsaLin;
using DhGeometrie;
using DhGeometrieBewerkingen;
using DhStramien;
using DhDaken;
using TelroRix;
using Common.Logging;
using PolygonElement = DhStramien.DhStramienPolygoon;

namespace DhGebouwModel.Grid
{
    public partial class GridConstructionCreator
    {
        static ILog m_Logger = LogManager.GetLogger<GridConstructionCreator>();

        /// <summary>
        /// Immutable point with integer coordinates; ToString renders it as "(x, y)".
        /// </summary>
        private class Point2D
        {
            public int X { get; }
            public int Y { get; }

            public Point2D(int x, int y)
            {
                X = x;
                Y = y;
            }

            public override string ToString()
            {
                return $"({X}, {Y})";
            }
        }

        /// <summary>
        /// Wall segment between two integer points, carrying the doors placed in it. The
        /// constructor copies the door sequence with ToList, so later changes to the passed
        /// sequence do not reach Doors, and a null sequence makes ToList throw
        /// ArgumentNullException.
        /// </summary>
        private class LayoutWall
        {
            public Point2D Start { get; }
            public Point2D End { get; }
            public List<LayoutDoor> Doors { get; }

            public LayoutWall(Point2D start, Point2D end, IEnumerable<LayoutDoor> doors)
            {
                Start = start;
                End = end;
                Doors = doors.ToList();
            }

            public override string ToString()
            {
                return $"{Start} - {End}, {Doors.Count} doors";
            }
        }

        /// <summary>
        /// Door given by an anchor point and an alignment value; both are fixed at construction.
        /// </summary>
        private class LayoutDoor
        {
            public Point2D Anchor { get; }
            public LayoutDoorAlignment Alignment { get; }

            public LayoutDoor(Point2D anchor,
                              LayoutDoorAlignment alignment)
            {
                Anchor = anchor;
                Alignment = alignment;
            }

            public override string ToString()
            {
                return $"{Anchor}, {Alignment}";
            }
        }

        /// <summary>
        /// Groups a grid with its roof, wall and layout polygons. Each roof tuple pairs a roof
        /// polygon with its roof input data and its roof-side segments. Overrides is the only
        /// settable property and is not set by the constructor, so it stays null until assigned.
        /// </summary>
        public class GridConstructions
        {
            public DhStramienObject Grid { get; }
            public List<Tuple<PolygonElement, List<DhRoofSegmentInputData>, List<DhDakZijdeSegment>>> Roofs { get; }
            public List<PolygonElement> Walls { get; }
            public List<PolygonElement> Layouts { get; }
            public IEnumerable<DwellingConstructionRoofOverride> Overrides { get; set; }

            public GridConstructions(DhStramienObject grid,
                                     List<Tuple<PolygonElement, List<DhRoofSegmentInputData>, List<DhDakZijdeSegment>>> roofs,
                                     List<PolygonElement> walls,
                                     List<PolygonElement> layouts)
            {
                Grid = grid;
                Roofs = roofs;
                Walls = walls;
                Layouts = layouts;
            }
        }

        /// <summary>
        /// Holds roof plane surfaces, each paired with an integer array, together with a list of
        /// facade surfaces.
        /// </summary>
        private class CombinedRoofData
        {
            public List<(DhGeOppervlak, int[])> RoofPlanes { get; }
            public List<DhGeOppervlak> Facades { get; }

            public CombinedRoofData(List<(DhGeOppervlak, int[])> roofPlanes, List<DhGeOppervlak> facades)
            {
                RoofPlanes = roofPlanes;
                Facades = facades;
            }
        }

        /// <summary>
        /// Precondition: the building must have X, Y and Z measurement properties whose values are
        /// strings of integers separated by ';'. A value that is not a string becomes null through
        /// the as-cast and fails on Split, and an empty or non-numeric entry makes int.Parse throw
        /// FormatException. The defaults must provide both a heating-and-water system and a
        /// ventilation system.
        /// </summary>
        public static void AddEnergyRoomGroups(InstanceDefaults defaults,
                                               DhInstantie building,
                                               DhInstantiesModel buildingModel,
                                               DhModel searchModel)
        {
            #region Implementation

            //
            // Create building storeys
            //
            DhInstantie houseRoomGroup = DhInstanceCreator.InstantiateHouseRoomGroup(buildingModel, searchModel);
            // The storey count is the number of layouts. BuildingNumberOfFloors below is taken
            // from the Z measurements instead, so the two counts can differ.
            houseRoomGroup.Set(Property.RoomGroupStoreys, building.Typed<IBuilding>().Layouts().Count());
            buildingModel.KoppelInstantie(houseRoomGroup.ObjectId, building.ObjectId);

            // Example: "3000;4500" parses to [3000, 4500]. A trailing ';' yields an empty entry,
            // and int.Parse throws on it.
            List<int> xMeasurements = (building.Items[Property.MeasurementsX(building)].Waarde as string)
                .Split(';').Select(int.Parse).ToList();
            List<int> yMeasurements = (building.Items[Property.MeasurementsY(building)].Waarde as string)
                .Split(';').Select(int.Parse).ToList();
            List<int> zMeasurements = (building.Items[Property.MeasurementsZ(building)].Waarde as string)
                .Split(';').Select(int.Parse).ToList();

            // Width, length and height are the sums of the X, Y and Z lists, and the floor count
            // is the number of Z entries. For example, Z = "2600;2800" gives a height of 5400 and
            // 2 floors.
            SetSaveProperty(houseRoomGroup, Property.BuildingWidth, xMeasurements.Sum());
            SetSaveProperty(houseRoomGroup, Property.BuildingLength, yMeasurements.Sum());
            SetSaveProperty(houseRoomGroup, Property.BuildingHeight, zMeasurements.Sum());
            SetSaveProperty(houseRoomGroup, Property.BuildingNumberOfFloors, zMeasurements.Count);

            buildingModel.KoppelInstantie(houseRoomGroup.ObjectId, building.ObjectId);

            //
            // Add usage area
            //
            DhInstantie usageArea = DhInstanceCreator.InstantiateUsageArea(buildingModel, searchModel);
            // The usage area gets an empty point location; the residential function and the
            // residential and misc areas below are given one in the same way.
            buildingModel.WijzigInstantieLokatie(usageArea.ObjectId, new DhGe0DElement());
            buildingModel.KoppelInstantie(usageArea.ObjectId, houseRoomGroup.ObjectId);

            //
            // Add energy building
            //
            DhInstantie energyBuilding = DhInstanceCreator.InstantiateEnergyBuilding(buildingModel, searchModel);
            buildingModel.KoppelInstantie(energyBuilding.ObjectId, usageArea.ObjectId);

            //
            // Add unheated zone
            //
            DhInstantie unheatedZone = DhInstanceCreator.InstantiateUnheatedZone(buildingModel, searchModel);
            buildingModel.KoppelInstantie(unheatedZone.ObjectId, usageArea.ObjectId);

            //
            // Add climate zone
            //
            DhInstantie climateZone = DhInstanceCreator.InstantiateClimateZone(buildingModel, searchModel);
            buildingModel.KoppelInstantie(climateZone.ObjectId, energyBuilding.ObjectId);

            // Sums each layout's floor area, divides by 1,000,000 and rounds to two decimals. For
            // example, 85,432,100 becomes 85.43. With no layouts the sum, and so the area, is 0.
            double floorArea = Math.Round(InstanceTree.GetSubInstances(building,
                                                                       StructureItem.BuildingLayouts)
                                                      .Select(layout => layout.GetFloorArea())
                                                      .Sum() / 1000d / 1000d, 2);

            //
            // Add calculation zone
            //
            DhInstantie calculationZone = DhInstanceCreator.InstantiateCalculationZone(buildingModel, searchModel);
            // The calculation zone receives the same storey count and floor area as the house,
            // with one unit and one vertical duct (passed as a double).
            calculationZone.Set(Property.RoomGroupStoreys, building.Typed<IBuilding>().Layouts().Count());
            buildingModel.WijzigInstantieEigenschapWaarde(calculationZone.ObjectId, Property.RoomGroupUsageArea,
                                                          floorArea);
            buildingModel.WijzigInstantieEigenschapWaarde(calculationZone.ObjectId, Property.RoomGroupNumberOfUnits, 1);
            buildingModel.WijzigInstantieEigenschapWaarde(calculationZone.ObjectId,
                                                          Property.RoomGroupNumberOfVerticalDucts,
                                                          1D);
            buildingModel.KoppelInstantie(calculationZone.ObjectId, climateZone.ObjectId);

            //
            // Add residential function
            //
            DhInstantie residentialFunction = DhInstanceCreator.InstantiateResidentialFunction(buildingModel,
                                                                                               searchModel);
            // The residential function is linked to two parents, the calculation zone and the
            // usage area, and carries the same floor area.
            buildingModel.WijzigInstantieLokatie(residentialFunction.ObjectId, new DhGe0DElement());
            buildingModel.WijzigInstantieEigenschapWaarde(residentialFunction.ObjectId, Property.RoomGroupUsageArea,
                                                          floorArea);
            buildingModel.KoppelInstantie(residentialFunction.ObjectId, calculationZone.ObjectId);
            buildingModel.KoppelInstantie(residentialFunction.ObjectId, usageArea.ObjectId);

            //
            // Add residential area
            //
            DhInstantie residentialArea = DhInstanceCreator.InstantiateResidentialArea(buildingModel, searchModel);
            buildingModel.WijzigInstantieLokatie(residentialArea.ObjectId, new DhGe0DElement());
            buildingModel.KoppelInstantie(residentialArea.ObjectId, residentialFunction.ObjectId);

            //
            // Add misc area
            //
            DhInstantie miscArea = DhInstanceCreator.InstantiateMiscArea(buildingModel, searchModel);
            buildingModel.WijzigInstantieLokatie(miscArea.ObjectId, new DhGe0DElement());
            buildingModel.KoppelInstantie(miscArea.ObjectId, residentialFunction.ObjectId);

            //
            // Add installations
            //
            DhInstantie installationRoom = DhInstanceCreator.InstantiateInstallationRoom(buildingModel, searchModel);
            // The installation room sits under the climate zone and the EPG installation
            // construction under it; both system instances from the defaults are then attached to
            // that construction.
            buildingModel.KoppelInstantie(installationRoom.ObjectId, climateZone.ObjectId);

            DhInstantie epgInstallationConstruction =
                DhInstanceCreator.InstantiateEPGInstallationConstruction(buildingModel, searchModel);
            buildingModel.KoppelInstantie(epgInstallationConstruction.ObjectId, installationRoom.ObjectId);

            DhInstantie heatingWaterSystemInstance =
                defaults.HeatingAndWaterSystem.CreateInstance(buildingModel, searchModel);
            buildingModel.KoppelInstantie(heatingWaterSystemInstance.ObjectId, epgInstallationConstruction.ObjectId);

            DhInstantie ventilationSystemInstance = defaults.VentilationSystem.CreateInstance(buildingModel,
                                                                                              searchModel);
            buildingModel.KoppelInstantie(ventilationSystemInstance.ObjectId, epgInstallationConstruction.ObjectId);

            //
            // Add environments
            //
            DhInstantie environmentOwnPlot = DhInstanceCreator.InstantiateEnvironmentOwnPlot(buildingModel,
                                                                                             searchModel);
            // Neither environment is linked to a parent here. The outside plot only receives the
            // neighbors created below.
            DhInstantie environmentOutsidePlot = DhInstanceCreator.InstantiateEnvironmentOutsidePlot(buildingModel,
                                                                                                     searchModel);

            DhInstantie outsideAir = DhInstanceCreator.InstantiateOutsideAir(buildingModel, searchModel);
            buildingModel.KoppelInstantie(outsideAir.ObjectId, environmentOwnPlot.ObjectId);

            DhInstantie outsideSoil = DhInstanceCreator.InstantiateOutsideSoil(buildingModel, searchModel);
            buildingModel.KoppelInstantie(outsideSoil.ObjectId, environmentOwnPlot.ObjectId);

            // Every facade and roof sub-instance of the building is attached to the outside air.
            foreach (DhInstantie outsideConstruction in new[] { StructureItem.BuildingFacades, StructureItem.BuildingRoofs }
                         .SelectMany(structureItem => building.GetSubInstances(structureItem)).ToList())
            {
                buildingModel.KoppelInstantie(outsideConstruction.ObjectId, outsideAir.ObjectId);
            }

            // Each neighbor is created lazily, on the first common wall that faces its side, so
            // there is at most one left and one right neighbor, and none when no wall faces that
            // way.
            DhInstantie leftNeighbor = null;
            DhInstantie rightNeighbor = null;

            foreach (DhInstantie commonWall in building.GetSubInstances(StructureItem.BuildingCommonWalls))
            {
                // The as-cast expects a flat base plane; any other base surface gives null, and
                // reading Normaal then throws.
                DhGePunt commonWallNormal =
                    (DhGePunt)((ConstructionGeometry.GetWorldSurface(commonWall).BasisVlak as DhGeBasisVlakPlat).Normaal);

                // A normal within the angle tolerance of x = -1 goes to the left neighbor, and one
                // near x = +1 goes to the right. For example, (-1, 0, 0) links left. Walls facing
                // any other way, such as along y, are linked to no neighbor.
                if (commonWallNormal.x < -1.0 + DhGeRichting.HoekTolerantie)
                {
                    if (leftNeighbor == null)
                    {
                        leftNeighbor = DhInstanceCreator.InstantiateNeighborLeft(buildingModel, searchModel);
                        buildingModel.KoppelInstantie(leftNeighbor.ObjectId, environmentOutsidePlot.ObjectId);
                    }

                    buildingModel.KoppelInstantie(commonWall.ObjectId, leftNeighbor.ObjectId);
                }
                else if (commonWallNormal.x > 1.0 - DhGeRichting.HoekTolerantie)
                {
                    if (rightNeighbor == null)
                    {
                        rightNeighbor = DhInstanceCreator.InstantiateNeighborRight(buildingModel, searchModel);
                        buildingModel.KoppelInstantie(rightNeighbor.ObjectId, environmentOutsidePlot.ObjectId);
                    }

                    buildingModel.KoppelInstantie(commonWall.ObjectId, rightNeighbor.ObjectId);
                }
            }

            // Without layouts, neither the soil link nor the perimeter is created.
            List<ITypedInstance<ILayoutConstruction>> layouts = building.Typed<IBuilding>().Layouts();

            if (layouts.Any())
            {
                // The lowest layout is the one with the smallest level. OrderBy is stable, so
                // among equal levels the first in the list wins.
                ITypedInstance<ILayoutConstruction> lowestLayout = layouts.OrderBy(layout => layout.Instance.GetLevel())
                                                                          .First();
                buildingModel.KoppelInstantie(lowestLayout.Instance.ObjectId, outsideSoil.ObjectId);

                // The perimeter is linked to the first filling of the lowest layout; First throws
                // if that layout has no fillings.
                DhInstantie perimeter = DhInstanceCreator.InstantiatePerimeter(buildingModel, searchModel);
                buildingModel.KoppelInstantie(
                    perimeter.ObjectId,
                    lowestLayout.Fillings().First().Instance.ObjectId);
            }

            #endregion
        }

        /// <summary>
        /// Sets the instance's status to instantiated, then follows the relation ids of each of its
        /// build-up items. Each id is looked up in that item's model, and the method recurses into
        /// every related object that is itself an instance.
        /// </summary>
        static private void MaakInstantieGeinstantieerd(DhInstantie instantie)
        {
            #region Implementation

            instantie.WijzigStatus = eWijzigStatus.DhGeinstantieerd;

            foreach (DhItemOpbouw opbouwItem in instantie.GeefOpbouwItems())
            {
                // Build-up items without a relation list have nothing to follow.
                if (opbouwItem.Relatie == null)
                    continue;

                for (int i = 0; i < opbouwItem.Relatie.Count; i++)
                {
                    Guid id = opbouwItem.Relatie[i];
                    DhDbObject obj = opbouwItem.Model[id];

                    // Related objects that are not instances are skipped and left unchanged.
                    if (obj is DhInstantie instantie2)
                        MaakInstantieGeinstantieerd(instantie2);
                }
            }

            #endregion
        }
    }
}
