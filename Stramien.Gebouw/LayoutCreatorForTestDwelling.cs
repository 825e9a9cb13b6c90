/*
 * Builds test layouts for a building, one per storey of its construction grid, and derives rooms
 * from them. AddLayouts reads the grid's total width and depth and its storey heights, then gets
 * one configuration per storey from GetLayoutConfiguration. Each configuration comes from
 * FillLayoutGridAndWalls as an ASCII plan with column and row measurements, expected rooms and
 * keyed placements. AddLayouts turns each configuration into a layout instance with stairs,
 * sanitary parts, cabinet walls and openings, then either swaps it for an existing layout or
 * attaches it, and returns the total of expected rooms. RemoveLayouts deletes layouts, and
 * GenereerRuimteUitConstructies, UpdateDwelling and RoomGeometry derive rooms, areas and display
 * geometry from the resulting constructions.
 */
namespace Stramien.Gebouw
{
    using LorsaLin;
    using DhGebouwModel;
    using DhGebouwModel.Grid;
    using DhGeometrie;
    using DhObject;
    using DhStramien;
    using GalreLin;
    using Stramien.Geometrie;
    using Stramien.Indeling.NEN2580;
    using Stramien.Ruimte;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Has only static methods and nested types and keeps no state between calls, so every method
    /// works purely on the instances and models passed in.
    /// </summary>
    public class LayoutCreatorForTestDwelling
    {
        /// <summary>
        /// Deletes every BuildingLayouts sub-instance of building together with its instance tree.
        /// AddLayouts does not clear old layouts itself; it only replaces an existing layout whose
        /// top height equals a storey's base height, so call this first when a fresh set is needed.
        /// </summary>
        public static void RemoveLayouts(DhInstantie building, DhInstantiesModel BuildingModel)
        {

            // ToList takes a snapshot before any deletion, so removing instances from
            // BuildingModel does not change the sequence this loop walks.
            foreach (var instance in global::DhGebouwModel.Grid.InstanceTree.GetSubInstances(building, StructureItem.BuildingLayouts).ToList())
            {
                 BuildingModel.VerwijderInstantieBoom(instance.ObjectId);
            }

        }

        /// <summary>
        /// Creates one layout per z entry of the building's construction grid and returns the sum
        /// of ExpectedRooms counts over all storeys. For example, GroundFloor on a three-storey
        /// grid returns 4 + 1 + 1 = 6. ConfigurationType defaults to OneRoom.
        /// </summary>
        public static int AddLayouts(global::DhGebouwModel.Grid.InstanceDefaults defaults, DhInstantie building, DhInstantiesModel BuildingModel, DhModel MagazijnModel, LayoutConfiguratieDwellingEnum ConfigurationType = LayoutConfiguratieDwellingEnum.OneRoom)
        {
            int expectedNumberOfRooms = 0;
            // Total X and Y of the grid become Width and Depth for the configurations, so each
            // configuration's measurements are sized to the building footprint.
            var constructionGrid = global::DhGebouwModel.Grid.ConstructionGeometry.GetGrid(building);

            double totalWidth = constructionGrid.GeefTotaalMaatX(null);
            double totalDepth = constructionGrid.GeefTotaalMaatY(null);
            constructionGrid.GeefTotaalMaatZ(null);

            // storeyHeights holds each storey's own height, and buildingHeights holds the running
            // base level of each storey. MatenZ values 2600, 2800 and 2400 give storeyHeights
            // [2600, 2800, 2400] and buildingHeights [0, 2600, 5400]; the final total of 7800 is
            // not stored.
            double currentHeight = 0;
            List<double> buildingHeights = new List<double>();
            List<double> storeyHeights = new List<double>();

            for (int sh = 0; sh < constructionGrid.MatenZ.Count; sh++)
            {
                storeyHeights.Add(constructionGrid.MatenZ[sh].Waarde);
                buildingHeights.Add(currentHeight);
                currentHeight += constructionGrid.MatenZ[sh].Waarde;
            }
            // The list has one entry per storey in storey order, so configurations[i] and
            // buildingHeights[i] describe the same storey.
            var configurations = GetLayoutConfiguration(totalWidth, totalDepth, storeyHeights, ConfigurationType);

            for (int i = 0; i < buildingHeights.Count; i++)
            {
                // The first argument is true only for the bottom storey. The base height is passed
                // through the parameterless double.ToString, which formats using the current
                // culture.
                var layout = global::DhGebouwModel.Grid.GridConstructionCreator.CreateAsciiLayout(i == 0,
                    defaults, configurations[i].AsciiLayout, configurations[i].xMeasurements, configurations[i].yMeasurements, configurations[i].zMeasurements, buildingHeights[i].ToString(), BuildingModel, MagazijnModel, false);
                // Only the bottom storey gets a perimeter instance. It is linked to the instance
                // of the new layout's first filling, and First throws if the layout has no
                // fillings.
                if (i == 0)
                {

                    var perimeter = DhInstanceCreator.InstantiatePerimeter(BuildingModel, MagazijnModel);
                    BuildingModel.KoppelInstantie(perimeter.ObjectId, layout.Typed<IConstruction>().Fillings().First().Instance.ObjectId);
                }
                //If the layout should replace a layout from below
                var subInstance = InstanceTree.GetSubInstances(building, StructureItem.BuildingLayouts).ToList();
                // Any existing layout whose top column z equals this storey's base height is a
                // candidate for replacement; if several match, the last one in tree order wins.
                // The test is exact double equality. The new layout is attached only further down,
                // so this search does not see it through the calls shown here.
                DhInstantie prevLayout = null;
                foreach (var layoutInstance in subInstance)
                {
                    var layoutTopHeight = ConstructionGeometry.GetTopLevelConstructionTransformation(layoutInstance, false).GeefKolommen().Last().z;
                    if (buildingHeights[i] == layoutTopHeight)
                    {
                        prevLayout = layoutInstance;
                    }
                }
                // Keys are matched by the substring "stair" or by exactly "toilet" or "bad"; any
                // other key is skipped. Because LossePlaatsingen is a Dictionary, a storey carries
                // at most one placement per key.
                foreach (var placementLocation in configurations[i].LossePlaatsingen)
                {
                    if (placementLocation.Key.Contains("stair"))
                    {

                        DhInstantie stair = null;
                        // GroundFloorWithReneStair stores its stair under "stair" followed by this
                        // enum value's text, so only that key reaches the closed-stair creator. A
                        // plain "stair" key falls through to the generic stair part below.
                        if (placementLocation.Key.Contains(BD.DichteTrapMetOnderkwartLinksDraaiend.ToString()))
                        {

                            stair = DhInstanceCreator.InstantiateStairsClosedLowerQuarterTurningLeft(BuildingModel, MagazijnModel);
                        }
                        else
                        {
                            // The generic stair is sized through properties: 900 upper and lower
                            // length, 2350 installation length, 900 width, and a height equal to
                            // the storey's only z measurement, which is the storey height. The
                            // 2350 equals the fixed 1500 + 850 columns that the stair layouts
                            // subtract from Width.
                            stair = DhInstanceCreator.InstantiateStairsBuildingPart(BuildingModel, MagazijnModel);
                            stair.ZetEigenschap(Property.StairLengthUpper, 900.0);
                            stair.ZetEigenschap(Property.StairLengthLower, 900.0);
                            stair.ZetEigenschap(Property.BuildingPartInstallationLength, 2350.0);
                            stair.ZetEigenschap(Property.BuildingPartHeight, configurations[i].zMeasurements[0]);
                            stair.ZetEigenschap(Property.BuildingPartInstallationWidth, 900.0);
                        }
                        // Both branches assign stair, so this check only skips the placement when
                        // a creator returns null.
                        if (stair is object)
                        {

                            ConstructionGeometry.SetGridPlacement(stair, placementLocation.Value);
                            (layout).AddStructureItem(StructureItem.ConstructionPhysicalObjects, stair);
                        }
                    }
                    else if (placementLocation.Key == "toilet")
                    {
                        // Toilet and shower follow the same pattern as the stairs: create the part
                        // in both models, place it at the configured grid point, and add it as a
                        // physical object of this storey's layout.
                        var toilet = DhInstanceCreator.InstantiateClosetCombinationPart(BuildingModel, MagazijnModel);
                        ConstructionGeometry.SetGridPlacement(toilet, placementLocation.Value);
                        layout.AddStructureItem(StructureItem.ConstructionPhysicalObjects, toilet);
                    }
                    else if (placementLocation.Key == "bad")
                    {
                        var shower = DhInstanceCreator.InstantiateShowerMixingFaucetThermoregulatorWallBasedGarnischPart(BuildingModel, MagazijnModel);
                        ConstructionGeometry.SetGridPlacement(shower, placementLocation.Value);
                        layout.AddStructureItem(StructureItem.ConstructionPhysicalObjects, shower);
                    }
                }

                foreach (var placementSegment in configurations[i].LosseSegmentPlaatsingen)
                {
                    // Segments under "builtincabinet" are of two kinds: zero-length ones, whose
                    // begin equals their end, only mark points, and the rest become interior
                    // walls. Markers are collected in a first pass so every wall is checked
                    // against all of them, whatever their order in the list.
                    if (placementSegment.Key == "builtincabinet")
                    {
                        List<DhStramienSegment> listOfWalls = new List<DhStramienSegment>();
                        foreach (var segment in placementSegment.Value)
                        {
                            if (segment.BeginPunt.Equals(segment.EindPunt))
                            {
                                listOfWalls.Add(segment);
                            }
                        }

                        foreach (var segment in placementSegment.Value)
                        {
                            if (!segment.BeginPunt.Equals(segment.EindPunt))
                            {
                                // Each wall gets its own local grid of 2 by 2 by 1. For every
                                // marker that PuntOp reports on the segment, the cell polygon from
                                // (0,0,0) to (1,1,0) is added, so a wall without markers gets an
                                // empty collection. In the SecondFloorWithBuiltInCloset data,
                                // marker (0.35, 0.2) shares y 0.2 with the front wall from x 0.3
                                // to 0.9, while the side walls run along x 0.3 and x 0.9.
                                var grid = new DhStramienObject() { NX = 2, NY = 2, NZ = 1 };
                                var polygonCollection = new List<DhStramienPolygoon>();
                                foreach (var wall in listOfWalls)
                                {
                                    if (segment.PuntOp(wall.BeginPunt))
                                    {

                                        polygonCollection.Add(new DhStramienPolygoon(GridConstructionCreator.SimpleGridLocation(0, 0, 0), GridConstructionCreator.SimpleGridLocation(1, 1, 0)));
                                    }
                                }
                                var s = segment;



                                // The wall surface runs from the segment's begin x,y at level 0 to
                                // its end x,y at level 1 on the layout grid. For example, the left
                                // wall from (0.3, 0) to (0.3, 0.2) gets the surface (0.3, 0, 0) to
                                // (0.3, 0.2, 1).
                                var p = new DhStramienPolygoon(GridConstructionCreator.SimpleGridLocation(s.BeginPunt.Punt.x, s.BeginPunt.Punt.y, 0), GridConstructionCreator.SimpleGridLocation(s.EindPunt.Punt.x, s.EindPunt.Punt.y, 1));

                                // The wall type comes from defaults.InteriorWall. The wall
                                // receives its surface before it is added under
                                // LayoutConstructions of this storey's layout.
                                var instance = GridConstructionCreator.CreateInteriorWall(defaults, grid, defaults.InteriorWall.CreateInstance(BuildingModel, MagazijnModel), polygonCollection, BuildingModel, MagazijnModel);
                                ConstructionGeometry.SetGridSurface(instance, p);

                                InstanceTree.AddStructureItem(layout, StructureItem.LayoutConstructions, instance);
                            }
                        }

                    }
                }



                // Only the "trapgat" key is handled, and other opening keys are skipped. Unlike
                // the point placements, an opening is positioned by a grid surface polygon and is
                // stored under ConstructionOpenings.
                foreach (var placementOpening in configurations[i].OpeningPlaatsingen)
                {
                    if (placementOpening.Key == "trapgat")
                    {
                        var opening = DhInstanceCreator.InstantiateTrapGatConstruction(BuildingModel, MagazijnModel, "trapgat");
                        ConstructionGeometry.SetGridSurface(opening, placementOpening.Value);
                        layout.AddStructureItem(StructureItem.ConstructionOpenings, opening);
                    }
                }
                // When a matching layout was found, ReplaceConstruction puts the new layout in its
                // place under building; otherwise the new layout is appended as another
                // BuildingLayouts item.
                if (prevLayout is object)
                {
                    global::DhGebouwModel.Grid.InstanceTree.ReplaceConstruction(prevLayout.ObjectId, layout, building, BuildingModel);
                }
                else
                {

                    InstanceTree.AddStructureItem(building, StructureItem.BuildingLayouts, layout);
                }
                // The layout's grid surface covers cells (0,0) to (1,1) at level i, so the storey
                // index selects the z level of the construction grid. This is set after the layout
                // is attached.
                ConstructionGeometry.SetGridSurface(layout, new DhStramienPolygoon(GridConstructionCreator.SimpleGridLocation(0, 0, i), GridConstructionCreator.SimpleGridLocation(1, 1, i)));

                // Only the count of ExpectedRooms is used here; the DhRuimte objects themselves
                // are never added to a model.
                expectedNumberOfRooms += configurations[i].ExpectedRooms.Count;
            }

            return expectedNumberOfRooms;
        }

        /// <summary>
        /// Holds the description of one storey. xMeasurements and yMeasurements are the grid column
        /// and row sizes used with AsciiLayout, and zMeasurements holds the single storey height.
        /// In every configuration built here, the x entries add up to Width and the y entries add
        /// up to Depth.
        /// </summary>
        public class Asciilayoutgridandwalls
        {
            public double[] xMeasurements;
            public double[] yMeasurements;
            public double[] zMeasurements;
            public string AsciiLayout;

            /// <summary>
            /// AddLayouts reads only the count of this list. The RuimteType values document which
            /// kinds of room each storey should yield.
            /// </summary>
            public List<DhRuimte> ExpectedRooms = new List<DhRuimte>();
            /// <summary>
            /// AddLayouts acts on keys containing "stair", and on the exact keys "toilet" and
            /// "bad"; each value is the grid point and orientation of one part.
            /// </summary>
            public Dictionary<string, DhStramien0DPlaatsing> LossePlaatsingen = new Dictionary<string, DhStramien0DPlaatsing>();
            /// <summary>
            /// AddLayouts acts only on the key "trapgat", whose polygon becomes the surface of a
            /// stair opening.
            /// </summary>
            public Dictionary<string, DhStramienPolygoon> OpeningPlaatsingen = new Dictionary<string, DhStramienPolygoon>();
            /// <summary>
            /// Under "builtincabinet", zero-length segments mark points and the other segments
            /// become interior walls, as AddLayouts handles them.
            /// </summary>
            public Dictionary<string, List<DhStramienSegment>> LosseSegmentPlaatsingen = new Dictionary<string, List<DhStramienSegment>>();
            public List<DhRuimteConstructie> SnapToList = new List<DhRuimteConstructie>();

            public Dictionary<DhStramienLokatie, string> Facilities = new Dictionary<DhStramienLokatie, string>();
            public Asciilayoutgridandwalls()
            {
            }
        }

        /// <summary>
        /// Whole-dwelling choice that GetLayoutConfiguration turns into a per-storey
        /// LayoutConfiguratieEnum based on the storey index.
        /// </summary>
        public enum LayoutConfiguratieDwellingEnum
        {
            OneRoom,
            FrontBackRoom,
            LeftRightRoom,
            GroundFloor,
            GroundFloorWithStair,
            Attic,
            Realistic,
            BuiltInCabinet,
        }

        /// <summary>
        /// Single-storey plan kinds built by FillLayoutGridAndWalls. Realistic has no case there.
        /// </summary>
        public enum LayoutConfiguratieEnum
        {
            OneRoom,
            FrontBackRoom,
            LeftRightRoom,
            FourRooms,
            Attic,
            Realistic,
            GroundFloorWithStair,
            GroundFloorWithReneStair,
            SecondFloorWithBuiltInCloset,
        }

        /// <summary>
        /// For each value of LayoutConfiguratieDwellingEnum, the result has exactly one entry per
        /// StoreyHeights element, in the same order. A cast value outside the enum hits no case and
        /// returns an empty list, and AddLayouts then fails when it indexes configurations[0] on a
        /// grid that has storeys.
        /// </summary>
        public static List<Asciilayoutgridandwalls> GetLayoutConfiguration(double Width, double Depth, List<double> StoreyHeights, LayoutConfiguratieDwellingEnum ConfigurationType)
        {

            List<Asciilayoutgridandwalls> resultConfiguration = new List<Asciilayoutgridandwalls>();
            switch (ConfigurationType)
            {
                case LayoutConfiguratieDwellingEnum.OneRoom:
                    for (int i = 0; i < StoreyHeights.Count; i++)
                    {
                        var layout = FillLayoutGridAndWalls(LayoutConfiguratieEnum.OneRoom, Width, Depth, StoreyHeights[i]);
                        resultConfiguration.Add(layout);
                    }
                    break;
                case LayoutConfiguratieDwellingEnum.FrontBackRoom:
                    for (int i = 0; i < StoreyHeights.Count; i++)
                    {
                        var layout = FillLayoutGridAndWalls(LayoutConfiguratieEnum.FrontBackRoom, Width, Depth, StoreyHeights[i]);
                        resultConfiguration.Add(layout);
                    }
                    break;
                case LayoutConfiguratieDwellingEnum.LeftRightRoom:
                    for (int i = 0; i < StoreyHeights.Count; i++)
                    {
                        var layout = FillLayoutGridAndWalls(LayoutConfiguratieEnum.LeftRightRoom, Width, Depth, StoreyHeights[i]);
                        resultConfiguration.Add(layout);
                    }
                    break;
                // The bottom storey gets the four-room plan and every higher storey gets one room.
                case LayoutConfiguratieDwellingEnum.GroundFloor:
                    for (int i = 0; i < StoreyHeights.Count; i++)
                    {
                        var height = StoreyHeights[i];
                        if (i == 0)
                        {
                            var layout = FillLayoutGridAndWalls(LayoutConfiguratieEnum.FourRooms, Width, Depth, StoreyHeights[i]);
                            resultConfiguration.Add(layout);
                        }
                        else
                        {
                            var layout = FillLayoutGridAndWalls(LayoutConfiguratieEnum.OneRoom, Width, Depth, StoreyHeights[i]);
                            resultConfiguration.Add(layout);
                        }
                    }
                    break;
                // The bottom storey uses GroundFloorWithReneStair, whose stair key carries the
                // enum text, so AddLayouts creates the closed stair; higher storeys get one room.
                case LayoutConfiguratieDwellingEnum.GroundFloorWithStair:
                    for (int i = 0; i < StoreyHeights.Count; i++)
                    {
                        var height = StoreyHeights[i];
                        if (i == 0)
                        {
                            var layout = FillLayoutGridAndWalls(LayoutConfiguratieEnum.GroundFloorWithReneStair, Width, Depth, StoreyHeights[i]);
                            resultConfiguration.Add(layout);
                        }
                        else
                        {
                            var layout = FillLayoutGridAndWalls(LayoutConfiguratieEnum.OneRoom, Width, Depth, StoreyHeights[i]);
                            resultConfiguration.Add(layout);
                        }
                    }
                    break;
                // Storeys 0 and 1 get one room and every storey from index 2 up gets the Attic
                // plan, so a grid with one or two storeys has no attic.
                case LayoutConfiguratieDwellingEnum.Attic:
                    for (int i = 0; i < StoreyHeights.Count; i++)
                    {
                        var height = StoreyHeights[i];
                        if (i < 2)
                        {
                            var layout = FillLayoutGridAndWalls(LayoutConfiguratieEnum.OneRoom, Width, Depth, StoreyHeights[i]);
                            resultConfiguration.Add(layout);
                        }
                        else
                        {
                            var layout = FillLayoutGridAndWalls(LayoutConfiguratieEnum.Attic, Width, Depth, StoreyHeights[i]);
                            resultConfiguration.Add(layout);
                        }
                    }
                    break;
                case LayoutConfiguratieDwellingEnum.Realistic:
                    {
                        Asciilayoutgridandwalls ascii1 = new Asciilayoutgridandwalls();
                        ascii1.AsciiLayout = "+-----------+\n" +
                          "|...........|\n" +
                          "|........+--+\n" +
                          "|........|..|\n" +
                          "|.....+<-+<-+\n" +
                          "|.....|.....|\n" +
                          "|.....|.....|\n" +
                          "|.....|.....|\n" +
                          "|.....|.....|\n" +
                          "|.....|..+--+\n" +
                          "|.....|..|..|\n" +
                          "|.....|..v..|\n" +
                          "+-----+--+--+\n";
                        ascii1.xMeasurements = new double[] { Width - 2350, 1500, 850 };
                        ascii1.yMeasurements = new double[] { 2000, 3800, 1000, Depth - 6800 };
                        Asciilayoutgridandwalls ascii2 = new Asciilayoutgridandwalls();
                        ascii2.AsciiLayout = "+------+------+\n"+
                                            "|......|......|\n"+
                                            "|......|......|\n" +
                            "|......|......|\n" +
                            "|---+->+<-----+\n" +
                            "|...|........  \n" +
                            "|...v........  \n" +
                            "|---+----+..+  \n" +
                            "|........|..|  \n" +
                            "|........v..|  \n" +
                            "|........+..+-+\n" +
                            "|........|....|\n" +
                            "|........+<---+\n" +
                            "|........|....|\n" +
                            "+--------+----+\n";
                        ascii2.xMeasurements = new double[] {
                        Math.Abs(Width * 3 / 10),
                        Math.Abs(Width * 2 / 10),
                        Math.Abs(Width * 1 / 10),
                        Math.Abs(Width * 2 / 10),
                        Width -  Math.Abs(Width * 8 / 10)
                        };
                        ascii2.yMeasurements = new double[] { 
                        Math.Abs(Depth * 2 / 10),
                        Math.Abs(Depth * 1 / 10),
                        Math.Abs(Depth * 2 / 10),
                        Math.Abs(Depth * 1 / 10), 
                        Depth - Math.Abs(Depth * 6 / 10) };

                        // By storey index: 0 gets GroundFloorWithReneStair, 1 gets FourRooms plus
                        // a bath placement, 2 gets Attic, and any higher storey gets OneRoom.
                        for (int i = 0; i < StoreyHeights.Count; i++)
                        {
                            var height = StoreyHeights[i];
                            if (i == 0)
                            {
                                var layout = FillLayoutGridAndWalls(LayoutConfiguratieEnum.GroundFloorWithReneStair, Width, Depth, StoreyHeights[i]);
                                resultConfiguration.Add(layout);
                            }
                            else if (i == 1)
                            {
                                Asciilayoutgridandwalls layout = FillLayoutGridAndWalls(LayoutConfiguratieEnum.FourRooms, Width, Depth, StoreyHeights[i]);
                                resultConfiguration.Add(layout);

                                // The bath is added after the layout is already in the list. The
                                // list holds the same object, so AddLayouts still sees the
                                // placement. FourRooms sets no "bad" key, so this Dictionary.Add
                                // finds no duplicate.
                                DhStramien0DPlaatsing firstfloorBath = new DhStramien0DPlaatsing(new DhStramienLokatie(GridConstructionCreator.SimpleGridLocation(2, 0.5, 0.9)), eReferentiePunt.RechtsBovenMidden, Math.PI / 2);
                                layout.LossePlaatsingen.Add("bad", firstfloorBath);

                                List<DhStramienPolygoon> cabWalls = new List<DhStramienPolygoon>();
                            }
                            else if (i == 2)
                            {
                                var layout = FillLayoutGridAndWalls(LayoutConfiguratieEnum.Attic, Width, Depth, StoreyHeights[i]);
                                resultConfiguration.Add(layout);
                            }
                            else
                            {
                                var layout = FillLayoutGridAndWalls(LayoutConfiguratieEnum.OneRoom, Width, Depth, StoreyHeights[i]);
                                resultConfiguration.Add(layout);
                            }
                        }
                    }
                    break;
                // By storey index: 0 gets GroundFloorWithStair, whose plain "stair" key gives the
                // generic stair part, 1 gets the built-in closet plan, 2 gets Attic, and higher
                // storeys get OneRoom.
                case LayoutConfiguratieDwellingEnum.BuiltInCabinet:
                    for (int i = 0; i < StoreyHeights.Count; i++)
                    {
                        var height = StoreyHeights[i];
                        if (i == 0)
                        {
                            var layout = FillLayoutGridAndWalls(LayoutConfiguratieEnum.GroundFloorWithStair, Width, Depth, StoreyHeights[i]);
                            resultConfiguration.Add(layout);
                        }
                        else if (i == 1)
                        {
                            var layout = FillLayoutGridAndWalls(LayoutConfiguratieEnum.SecondFloorWithBuiltInCloset, Width, Depth, StoreyHeights[i]);
                            resultConfiguration.Add(layout);
                        }
                        else if (i == 2)
                        {
                            var layout = FillLayoutGridAndWalls(LayoutConfiguratieEnum.Attic, Width, Depth, StoreyHeights[i]);
                            resultConfiguration.Add(layout);
                        }
                        else
                        {
                            var layout = FillLayoutGridAndWalls(LayoutConfiguratieEnum.OneRoom, Width, Depth, StoreyHeights[i]);
                            resultConfiguration.Add(layout);
                        }
                    }
                    break;
            }
            return resultConfiguration;
        }

        /// <summary>
        /// Appends rooms regenerated from the dwelling's constructions to newRooms, then runs
        /// DwellingSanitizer.UpdateDwelling. newRooms is not cleared first. The null geometry
        /// argument means a room failure is drawn into a newly created geometry and shown through
        /// Toon.
        /// </summary>
        public static void UpdateDwelling(DhInstantie Dwelling, DhInstantiesModel BuildingModel, DhModel MagazijnModel, List<DhRuimte> newRooms)
        {
            List<DhRuimteConstructie> constructions = new List<DhRuimteConstructie>();
            List<DhRuimteConstructie> ruimteConstructions = new List<DhRuimteConstructie>();

            GenereerRuimteUitConstructies(Dwelling, BuildingModel, MagazijnModel, ruimteConstructions, newRooms, null);

            DwellingSanitizer.UpdateDwelling(Dwelling, BuildingModel, MagazijnModel,null);

        }

        /// <summary>
        /// Mutates DisplayGeom and returns that same object. It merges Geom2D's model and display
        /// definitions, appends each 2D section to the plan view of the same name (created if
        /// absent), adds the room geometry that DhRuimteManager builds for newRooms, and finally
        /// lets DhGebouw.Create2DAndAnnotation add 2D content and annotations for those rooms.
        /// </summary>
        public static DhGeGeometrie RoomGeometry(DhInstantie Dwelling, DhGeGeometrie DisplayGeom, DhGeGeometrie Geom2D, List<DhRuimte> newRooms)
        {
            var allPlanViewLevels = ConstructionGeometry.GetAllPlanviewLevels(Dwelling);
            DhRuimteManager instance = new DhRuimteManager(Dwelling);
            DisplayGeom.ModelDefinities.Merge(Geom2D.ModelDefinities);
            DisplayGeom.AfbeeldDefinities.Merge(Geom2D.AfbeeldDefinities);
            foreach (DhGe2DModel element in Geom2D.Snedes)
            {
                global::DhGebouwModel.Grid.GridConstructionCreator.FindOrCreatePlanView(DisplayGeom, element.SnedeNaam).AddRange(element);
            }

            DhGeGeometrie dhGeGeometrie = instance.RoomGeometry(newRooms);
            DisplayGeom.ModelDefinities.Merge(dhGeGeometrie.ModelDefinities);
            DisplayGeom.AfbeeldDefinities.Merge(dhGeGeometrie.AfbeeldDefinities);
            DisplayGeom.Model3D.AddRange(dhGeGeometrie.Model3D);

            DhGebouw.Create2DAndAnnotation(Dwelling, DisplayGeom, newRooms);
            return DisplayGeom;
        }




        /// <summary>
        /// Runs the room manager over the dwelling and appends its room list to newRooms. An
        /// exception of any type from UpdateRooms is caught without rethrowing: the partial
        /// constructions and faces are drawn, and the list is cleared. Area calculation then runs
        /// with Update set to true, and any exception from it is also caught and ignored.
        /// </summary>
        public static void GenereerRuimteUitConstructies(DhInstantie dwelling, DhInstantiesModel BuildingModel, DhModel MagazijnModel, List<DhRuimteConstructie> ruimteConstructions, List<DhRuimte> newRooms, DhGeGeometrie Geom)
        {
            var ruimteGenerator = new DhRuimteManager();

            try
            {

                ruimteGenerator.UpdateRooms(dwelling, BuildingModel, MagazijnModel, null);
            }
            catch (Exception ex)
            {
                // With no Geom passed in, a new geometry receives both constructions and faces
                // (Optioneel) and is shown through Toon. With a caller's Geom, only the faces are
                // added as Informatief with the Lusten flag set. Assigning the new geometry to
                // Geom only changes the local parameter.
                if (Geom is null)
                {
                    Geom = new DhGeGeometrie();
                    DhGeSchaalSet set = new DhGeSchaalSet();
                    DhRuimteGeometrie.RuimteConstructiesZichtbaarMakenInGeo(Geom, ruimteGenerator.RuimteConstructions, set);
                    DhGeSchaalSet set2 = new DhGeSchaalSet();
                    DhRuimteGeometrie.RuimteVlakkenZichtbaarMakenInGeo(Geom, ruimteGenerator.RuimteVlakkenLijst, WeergaveStatusType.Optioneel, set2);
                    Geom.Toon("geometrie");
                }
                else
                {
                    DhGeSchaalSet set2 = new DhGeSchaalSet();
                    set2[EGebied.Lusten] = true;
                    DhRuimteGeometrie.RuimteVlakkenZichtbaarMakenInGeo(Geom, ruimteGenerator.RuimteVlakkenLijst, WeergaveStatusType.Informatief, set2);
                }
                
                // Because of this clear, a failed UpdateRooms adds no rooms to newRooms below.
                ruimteGenerator.RuimteLijst.Clear();
            }
         

            newRooms.AddRange(ruimteGenerator.RuimteLijst);

            try
            {
                // This step runs even after a failed UpdateRooms. It uses the manager's
                // RuimteMagazijn and its RuimteLijst rather than the list that was copied into
                // newRooms.
                DhOppervlakNEN2580 dhOppervlakNEN = new DhOppervlakNEN2580(ruimteGenerator.RuimteMagazijn);
                dhOppervlakNEN.BerekenOppervlakken(dwelling, BuildingModel, MagazijnModel, Update: true, ruimteGenerator.RuimteMagazijn.RuimteLijst, ruimteGenerator.RuimteVlakkenLijst);
            }
            catch
            {
                
            }
        }

        /// <summary>
        /// Builds the configuration for one storey. Each case sets an ASCII plan, measurements that
        /// fill Width and Depth, the given height as the only z value, and ExpectedRooms;
        /// GroundFloorWithStair, GroundFloorWithReneStair and SecondFloorWithBuiltInCloset also add
        /// placements. Realistic hits no case and gets null AsciiLayout and measurement arrays and
        /// no rooms.
        /// </summary>
        public static Asciilayoutgridandwalls FillLayoutGridAndWalls(LayoutConfiguratieEnum layoutConfiguratie, double Width, double Depth, double Heigth)
        {
            Asciilayoutgridandwalls result = new Asciilayoutgridandwalls();
            switch (layoutConfiguratie)
            {
                case LayoutConfiguratieEnum.OneRoom:
                    {
                        result.AsciiLayout = "+-----+\n" +
                            "|.....|\n" +
                            "|.....|\n" +
                            "|.....|\n" +
                            "+-----+\n";
                        result.xMeasurements = new double[] { Width };
                        result.yMeasurements = new double[] { Depth };
                        result.zMeasurements = new double[] { Heigth };
                        DhRuimte room = new DhRuimte();
                        result.ExpectedRooms.Add(room);
                    }
                    break;
                case LayoutConfiguratieEnum.FrontBackRoom:
                    {
                        result.AsciiLayout = "+-----+\n" +
                            "|.....|\n" +
                            "+-----+\n" +
                            "|.....|\n" +
                            "+-----+\n";
                        result.xMeasurements = new double[] { Width };
                        // Splits the depth into bands of two thirds and one third: Depth 9000
                        // gives [6000, 3000]. Dividing before multiplying can make the two differ
                        // from an exact split in the last bits of a double.
                        result.yMeasurements = new double[] { Depth / 3 * 2, Depth / 3 };
                        result.zMeasurements = new double[] { Heigth };
                        DhRuimte frontRoom = new DhRuimte();
                        result.ExpectedRooms.Add(frontRoom);
                        DhRuimte backRoom = new DhRuimte();
                        result.ExpectedRooms.Add(backRoom);
                    }
                    break;
                case LayoutConfiguratieEnum.LeftRightRoom:
                    {
                        result.AsciiLayout = "+---+-+\n" +
                            "|...|.|\n" +
                            "|...|.|\n" +
                            "|...|.|\n" +
                            "+---+-+\n";
                        // The same split across the width: Width 6000 gives [4000, 2000].
                        result.xMeasurements = new double[] { Width / 3 * 2, Width / 3 };
                        result.yMeasurements = new double[] { Depth };
                        result.zMeasurements = new double[] { Heigth };
                        DhRuimte leftRoom = new DhRuimte();
                        result.ExpectedRooms.Add(leftRoom);
                        DhRuimte rightRoom = new DhRuimte();
                        result.ExpectedRooms.Add(rightRoom);
                    }
                    break;
                case LayoutConfiguratieEnum.FourRooms:
                    {
                        result.AsciiLayout = "+-----+-----+\n" +
                            "|.....|.....|\n" +
                            "|.....|.....|\n" +
                            "|.....+-----+\n" +
                            "|.....|.....|\n" +
                            "|.....|.....|\n" +
                            "|.....|.....|\n" +
                            "|.....|..+--+\n" +
                            "|.....|..|..|\n" +
                            "+-----+--+--+\n";
                        // The first entry of each array is the remainder after the other parts, so
                        // the three always add back to the total. Width 6000 gives [3000, 1200,
                        // 1800], and Depth 10000 gives [2000, 5000, 3000].
                        result.xMeasurements = new double[] { Width - Width / 10 * 5, Width / 10 * 2, Width / 10 * 3 };
                        result.yMeasurements = new double[] { Depth / 10 * 2, Depth - Depth / 10 * 5, Depth / 10 * 3 };
                        result.zMeasurements = new double[] { Heigth };
                        DhRuimte room1 = new DhRuimte();
                        // Four rooms are expected: one Verblijf, one Verkeer and two Geen.
                        // AddLayouts uses only the count of 4.
                        room1.RuimteType = DhRuimteMagazijn.RuimteType.Verblijf;
                        result.ExpectedRooms.Add(room1);
                        DhRuimte room2 = new DhRuimte();
                        room2.RuimteType = DhRuimteMagazijn.RuimteType.Verkeer;
                        result.ExpectedRooms.Add(room2);
                        DhRuimte room3 = new DhRuimte();
                        room3.RuimteType = DhRuimteMagazijn.RuimteType.Geen;
                        result.ExpectedRooms.Add(room3);
                        DhRuimte room4 = new DhRuimte();
                        room4.RuimteType = DhRuimteMagazijn.RuimteType.Geen;
                        result.ExpectedRooms.Add(room4);
                    }
                    break;
                case LayoutConfiguratieEnum.Attic:
                    {
                        result.AsciiLayout = "+-----+\n" +
                            "|.....|\n" +
                            "+-----+\n" +
                            "|.....|\n" +
                            "+-----+\n";
                        result.xMeasurements = new double[] { Width };
                        // Same plan and measurements as FrontBackRoom, but the two expected rooms
                        // are typed Geen and Verkeer.
                        result.yMeasurements = new double[] { Depth / 3 * 2, Depth / 3 };
                        result.zMeasurements = new double[] { Heigth };
                        DhRuimte room1 = new DhRuimte();
                        room1.RuimteType = DhRuimteMagazijn.RuimteType.Geen;
                        result.ExpectedRooms.Add(room1);
                        DhRuimte room2 = new DhRuimte();
                        room2.RuimteType = DhRuimteMagazijn.RuimteType.Verkeer;
                        result.ExpectedRooms.Add(room2);
                    }
                    break;
                case LayoutConfiguratieEnum.GroundFloorWithStair:
                    {
                        result.AsciiLayout = "+-----------+\n" +
                            "|...........|\n" +
                            "|........+--+\n" +
                            "|........|..|\n" +
                            "|.....+<-+<-+\n" +
                            "|.....|.....|\n" +
                            "|.....|.....|\n" +
                            "|.....|.....|\n" +
                            "|.....|.....|\n" +
                            "|.....|..+--+\n" +
                            "|.....|..|..|\n" +
                            "|.....|..v..|\n" +
                            "+-----+--+--+\n";
                        // Fixed columns of 1500 and 850 and fixed rows of 2000, 3800 and 1000,
                        // with the remainders taking the rest. Width 6000 and Depth 9000 give x
                        // [3650, 1500, 850] and y [2000, 3800, 1000, 2200]. A Width below 2350 or
                        // a Depth below 6800 makes the remainder entry negative.
                        result.xMeasurements = new double[] { Width - 2350, 1500, 850 };
                        result.yMeasurements = new double[] { 2000, 3800, 1000, Depth - 6800 };
                        result.zMeasurements = new double[] { Heigth };
                        DhRuimte room1 = new DhRuimte();
                        room1.RuimteType = DhRuimteMagazijn.RuimteType.Verblijf;
                        result.ExpectedRooms.Add(room1);
                        DhRuimte room2 = new DhRuimte();
                        room2.RuimteType = DhRuimteMagazijn.RuimteType.Verkeer;
                        result.ExpectedRooms.Add(room2);
                        DhRuimte room3 = new DhRuimte();
                        room3.RuimteType = DhRuimteMagazijn.RuimteType.Verkeer;
                        result.ExpectedRooms.Add(room3);
                        DhRuimte room4 = new DhRuimte();
                        room4.RuimteType = DhRuimteMagazijn.RuimteType.Geen;
                        result.ExpectedRooms.Add(room4);
                        // Both parts use reference point RechtsBovenMidden and rotation 0. The
                        // plain "stair" key sends AddLayouts to the generic stair part with its
                        // 900 and 2350 sizes.
                        DhStramien0DPlaatsing stairPlacement = new DhStramien0DPlaatsing(new DhStramienLokatie(GridConstructionCreator.SimpleGridLocation(1.75, 1.2, 0)), eReferentiePunt.RechtsBovenMidden, 0);
                        result.LossePlaatsingen.Add("stair", stairPlacement);
                        DhStramien0DPlaatsing toiletPlacement = new DhStramien0DPlaatsing(new DhStramienLokatie(GridConstructionCreator.SimpleGridLocation(2.5, 0.9, 0.2)), eReferentiePunt.RechtsBovenMidden, 0);
                        result.LossePlaatsingen.Add("toilet", toiletPlacement);
                    }
                    break;
                // Identical to GroundFloorWithStair in plan, measurements, rooms and toilet. Only
                // the stair key differs: it carries the enum text, which makes AddLayouts use the
                // closed-stair creator.
                case LayoutConfiguratieEnum.GroundFloorWithReneStair:
                    {
                        result.AsciiLayout = "+-----------+\n" +
                            "|...........|\n" +
                            "|........+--+\n" +
                            "|........|..|\n" +
                            "|.....+<-+<-+\n" +
                            "|.....|.....|\n" +
                            "|.....|.....|\n" +
                            "|.....|.....|\n" +
                            "|.....|.....|\n" +
                            "|.....|..+--+\n" +
                            "|.....|..|..|\n" +
                            "|.....|..v..|\n" +
                            "+-----+--+--+\n";
                        result.xMeasurements = new double[] { Width - 2350, 1500, 850 };
                        result.yMeasurements = new double[] { 2000, 3800, 1000, Depth - 6800 };
                        result.zMeasurements = new double[] { Heigth };
                        DhRuimte room1 = new DhRuimte();
                        room1.RuimteType = DhRuimteMagazijn.RuimteType.Verblijf;
                        result.ExpectedRooms.Add(room1);
                        DhRuimte room2 = new DhRuimte();
                        room2.RuimteType = DhRuimteMagazijn.RuimteType.Verkeer;
                        result.ExpectedRooms.Add(room2);
                        DhRuimte room3 = new DhRuimte();
                        room3.RuimteType = DhRuimteMagazijn.RuimteType.Verkeer;
                        result.ExpectedRooms.Add(room3);
                        DhRuimte room4 = new DhRuimte();
                        room4.RuimteType = DhRuimteMagazijn.RuimteType.Geen;
                        result.ExpectedRooms.Add(room4);
                        DhStramien0DPlaatsing stairPlacement = new DhStramien0DPlaatsing(new DhStramienLokatie(GridConstructionCreator.SimpleGridLocation(1.75, 1.2, 0)), eReferentiePunt.RechtsBovenMidden, 0);
                        result.LossePlaatsingen.Add("stair" + BD.DichteTrapMetOnderkwartLinksDraaiend.ToString(), stairPlacement);
                        DhStramien0DPlaatsing toiletPlacement = new DhStramien0DPlaatsing(new DhStramienLokatie(GridConstructionCreator.SimpleGridLocation(2.5, 0.9, 0.2)), eReferentiePunt.RechtsBovenMidden, 0);
                        result.LossePlaatsingen.Add("toilet", toiletPlacement);
                    }
                    break;
                case LayoutConfiguratieEnum.SecondFloorWithBuiltInCloset:
                    {
                        result.AsciiLayout = "+------+------+\n" +
                            "|......|......|\n" +
                            "|......|......|\n" +
                            "|......|......|\n" +
                            "|---+->+<-----+\n" +
                            "|...|........  \n" +
                            "|...v........  \n" +
                            "|---+----+..+  \n" +
                            "|........|..|  \n" +
                            "|........v..|  \n" +
                            "|........+..+-+\n" +
                            "|........|....|\n" +
                            "|........+<---+\n" +
                            "|........|....|\n" +
                            "+--------+----+\n";
                        // Width 8000 gives [2400, 1600, 800, 1600, 1600], and Depth 10000 gives
                        // [2000, 1000, 2000, 1000, 4000]. The last entry is the remainder after
                        // eight tenths of the width and six tenths of the depth.
                        result.xMeasurements = new double[] {
                        Math.Abs(Width * 3 / 10),
                        Math.Abs(Width * 2 / 10),
                        Math.Abs(Width * 1 / 10),
                        Math.Abs(Width * 2 / 10),
                        Width - Math.Abs(Width * 8 / 10)
                        };
                        result.yMeasurements = new double[] {
                        Math.Abs(Depth * 2 / 10),
                        Math.Abs(Depth * 1 / 10),
                        Math.Abs(Depth * 2 / 10),
                        Math.Abs(Depth * 1 / 10),
                        Depth - Math.Abs(Depth * 6 / 10) };
                        result.zMeasurements = new double[] { Heigth };
                        // The bath is rotated by Math.PI / 2, while the ground-floor placements
                        // use 0. The "bad" key makes AddLayouts create the shower part.
                        DhStramien0DPlaatsing bathPlacement = new DhStramien0DPlaatsing(new DhStramienLokatie(GridConstructionCreator.SimpleGridLocation(2, 0.5, 0.9)), eReferentiePunt.RechtsBovenMidden, Math.PI / 2);
                        result.LossePlaatsingen.Add("bad", bathPlacement);
                        // cabinetSegments is stored under "builtincabinet", so AddLayouts
                        // builds the cabinet walls for this storey.
                        List<DhStramienSegment> cabinetSegments = new List<DhStramienSegment>();
                        // cornerPoint begins and ends at the same location, so AddLayouts treats
                        // it as a marker and not as a wall. leftWall, frontWall and rightWall each
                        // become an interior wall.
                        DhStramienLijnSegment cornerPoint = new DhStramienLijnSegment(new DhStramienLokatie(GridConstructionCreator.SimpleGridLocation(0.35, 0.2, 0)), new DhStramienLokatie(GridConstructionCreator.SimpleGridLocation(0.35, 0.2, 0)));
                        cabinetSegments.Add(cornerPoint);
                        DhStramienLijnSegment leftWall = new DhStramienLijnSegment(new DhStramienLokatie(GridConstructionCreator.SimpleGridLocation(0.3, 0, 0)), new DhStramienLokatie(GridConstructionCreator.SimpleGridLocation(0.3, 0.2, 0)));
                        cabinetSegments.Add(leftWall);
                        DhStramienLijnSegment frontWall = new DhStramienLijnSegment(new DhStramienLokatie(GridConstructionCreator.SimpleGridLocation(0.3, 0.2, 0)), new DhStramienLokatie(GridConstructionCreator.SimpleGridLocation(0.9, 0.2, 0)));
                        cabinetSegments.Add(frontWall);
                        DhStramienLijnSegment rightWall = new DhStramienLijnSegment(new DhStramienLokatie(GridConstructionCreator.SimpleGridLocation(0.9, 0, 0)), new DhStramienLokatie(GridConstructionCreator.SimpleGridLocation(0.9, 0.2, 0)));
                        cabinetSegments.Add(rightWall);
                        result.LosseSegmentPlaatsingen.Add("builtincabinet", cabinetSegments);
                        // Four rooms are expected, typed as on the stair ground floors: one
                        // Verblijf, two Verkeer and one Geen.
                        DhRuimte room1 = new DhRuimte();
                        room1.RuimteType = DhRuimteMagazijn.RuimteType.Verblijf;
                        result.ExpectedRooms.Add(room1);
                        DhRuimte room2 = new DhRuimte();
                        room2.RuimteType = DhRuimteMagazijn.RuimteType.Verkeer;
                        result.ExpectedRooms.Add(room2);
                        DhRuimte room3 = new DhRuimte();
                        room3.RuimteType = DhRuimteMagazijn.RuimteType.Verkeer;
                        result.ExpectedRooms.Add(room3);
                        DhRuimte room4 = new DhRuimte();
                        room4.RuimteType = DhRuimteMagazijn.RuimteType.Geen;
                        result.ExpectedRooms.Add(room4);
                    }
                    break;
            }
            return result;
        }
    }
}
