/*
 * Builds sample dwellings by handing groups of labelled roof polylines to
 * GridConstructionCreator.CreateDwellingFromRooflines. Each result is wrapped in
 * DwellingWithExpectedDimensions with the width, depth and height to expect. Every public method
 * takes the same four arguments and passes the building model and search model on to each creator
 * call. Roof groups are arrays of DhRoofPolylineInputData labelled "goot" or "nok", with x across
 * the width, y along the depth and z as height, in millimetres. Some samples also pass
 * DwellingConstructionRoofOverride arrays, add an interior wall and door, place parts on facades,
 * or swap in ASCII-drawn layouts and facades.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LorsaLin;
using DhDaken;
using DhGebouwModel;
using DhGeometrie;
using DhObject;
using DhStramien;
using GalreLin;

namespace DhGebouwModel.Grid
{
    /// <summary>
    /// The class has only static methods and no fields. Nothing carries over between samples except
    /// what the caller's building model and search model hold, so the samples can be called in any
    /// order.
    /// </summary>
    public class TestDwellings
    {
        //--------------------
        // Type testwoningen
        //--------------------

        /// <summary>
        /// Testwoning met een binnenwand met binnendeur
        /// </summary>
        public static DwellingWithExpectedDimensions Test01_InteriorDoors(
                InstanceDefaults defaults,
                GridConstructionCreator gridConstructionCreator,
                DhInstantiesModel buildingModel,
                DhModel searchModel)
        {
            // All lengths and heights in this file are in millimetres. The 5700 by 10000 footprint
            // and the 6000/9500 heights recur in most terraced samples below.
            double width = 5700.0;
            // Every y in the roof input lies between 0 and this depth, and depth / 2 = 5000 is the
            // y of the ridge line. The front gutter sits at y = 0 and the rear gutter at y =
            // 10000.
            double depth = 10000.0;
            // Both gutter lines use this z. With the ridge at 9500, each slope rises 9500 - 6000 =
            // 3500 over a run of 5000 in y.
            double midHeight = 6000.0;
            // This value is the z of the ridge line and also the expected height passed to
            // DwellingWithExpectedDimensions, so changing it moves both together.
            double peakHeight = 9500.00;
            // A single group with gutter, ridge, gutter gives a symmetric gable roof: both gutters
            // at 6000, the ridge at 9500 halfway, y = 5000.
            var rooflineWallTopSegments = new DhRoofPolylineInputData[][]
            {
                new DhRoofPolylineInputData[] // 1. Voorgevel (positieve Y)
                {
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(0, 0, midHeight), new DhGePunt(width, 0, midHeight) })),
                    new DhRoofPolylineInputData("nok", new DhGePolylijn(new[] { new DhGePunt(0, depth / 2, peakHeight), new DhGePunt(width, depth / 2, peakHeight) })),
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(0, depth, midHeight), new DhGePunt(width, depth, midHeight) }))
                },
            };

            // The expected size passed here is what the test compares against: width 5700, depth
            // 10000, and the ridge height 9500 as overall height.
            var dwelling = new DwellingWithExpectedDimensions(gridConstructionCreator.CreateDwellingFromRooflines(defaults, buildingModel, searchModel, rooflineWallTopSegments), width, depth, peakHeight);

            // The first layout of the generated building gets the grid. Which layout comes first
            // depends on the order Layouts() returns.
            var layout = TypedInstanceExtensions.Layouts(dwelling.Instance.Typed<IBuilding>()).First();
            // The column widths 1500 + 2700 + 1500 add up to the 5700 width and the rows 4000 +
            // 6000 to the 10000 depth, so the grid covers the footprint exactly.
            var grid01 = GridConstructionCreator.Grid(new double[] { 1500, 2700, 1500 }, new double[] { 4000, 6000 }, new double[] { 3000 });
            // grid01 is written onto the layout instance. The interior wall gets its own grid02
            // below, so the wall carries a second set of grid indices that is separate from the
            // layout's.
            GridConstructionCreator.FillGridProperties(layout.Instance, grid01);

            // Inpandige binnenmuur
            var interiorWallConstruction = DhInstanceCreator.InstantiateInteriorWallConstruction(buildingModel, searchModel, null);
            // The name set here is the wall's display name. It has no part in the geometry.
            interiorWallConstruction.ZetEigenschap(GalreLin.Property.Name(interiorWallConstruction), "Binnenwand");
            // The columns 300 + 1000 + (5700 - 1300) add up to the 5700 width. The third column is
            // derived from width so the sum stays right if width changes. The rows 2300 + 700 put
            // a grid line at y = 2300. The empty third array gives this grid no height divisions.
            var grid02 = GridConstructionCreator.Grid(new double[] { 300, 1000, width - 1300 }, new double[] { 2300, 700 }, new double[] { });
            // On this wall the grid lines fall at x = 0, 300, 1300 and 5700 and at y = 0, 2300 and
            // 3000. Its two row values add up to 3000, the same as the single height division of
            // grid01.
            GridConstructionCreator.FillGridProperties(interiorWallConstruction, grid02);

            // The wall's filling part is created on its own here. It is attached to the wall as
            // ConstructionFillings only further down. Every Instantiate call in this method passes
            // null as its third argument.
            var interiorWallBuildingPart = DhInstanceCreator.InstantiateInteriorWallBuildingPart(buildingModel, searchModel, null);

            // This construction acts as the opening in the wall. It takes the door group as its
            // filling, is hung under the wall's ConstructionOpenings, and gets its grid surface
            // before either link is made.
            var windowConstruction = DhInstanceCreator.InstantiateWindowConstruction(buildingModel, searchModel, null);
            // The corner points are grid indices, not millimetres. The empty DhGePunt values leave
            // the world position to be derived from the grid.
            var surface = new DhStramienPolygoon(new List<DhStramienLokatie>
            {
                new DhStramienLokatie(new DhStramienPunt(1, 0, 0), new DhGePunt()),
                new DhStramienLokatie(new DhStramienPunt(2, 0, 0), new DhGePunt()),
                new DhStramienLokatie(new DhStramienPunt(2, 1, 0), new DhGePunt()),
                new DhStramienLokatie(new DhStramienPunt(1, 1, 0), new DhGePunt())
            });
            // The opening surface spans grid columns 1 to 2 and rows 0 to 1. On the interior-wall
            // grid that is the 1000 mm column starting at x = 300.
            ConstructionGeometry.SetGridSurface(windowConstruction, surface);

            // The door group is the container. The two parts created next become its
            // OpeningFilling and OpeningFrame.
            var doorOpeningAreaBuildingPart = DhInstanceCreator.InstantiateOpeningWithDoorBuildingPartGroup(buildingModel, searchModel, null);
            // This is the door leaf. It is attached to the group under
            // StructureItem.OpeningFilling.
            var doorFillingBuildingPart = DhInstanceCreator.InstantiateInteriorDoorBuildingPart(buildingModel, searchModel, null);
            // This is the door frame. It is attached to the group under
            // StructureItem.OpeningFrame.
            var doorFrameBuildingPart = DhInstanceCreator.InstantiateFrameBuildingPart(buildingModel, searchModel, null);

            // The door group must hold both its filling and its frame before it is hung in the
            // opening, so the whole door goes in as one unit.
            InstanceTree.AddStructureItem(doorOpeningAreaBuildingPart, StructureItem.OpeningFilling, doorFillingBuildingPart);
            // Filling and frame go to the same doorOpeningAreaBuildingPart under two different
            // structure items, so the group holds one of each.
            InstanceTree.AddStructureItem(doorOpeningAreaBuildingPart, StructureItem.OpeningFrame, doorFrameBuildingPart);

            // The order of the nesting matters: layout holds wall, wall holds opening, opening
            // holds door group, door group holds filling and frame.
            InstanceTree.AddStructureItem(windowConstruction, StructureItem.ConstructionFillings, doorOpeningAreaBuildingPart);

            // The opening goes under ConstructionOpenings of the wall. The next line adds the
            // wall's material part under ConstructionFillings, so the wall ends up with one item
            // in each list.
            InstanceTree.AddStructureItem(interiorWallConstruction, StructureItem.ConstructionOpenings, windowConstruction);
            // ConstructionFillings is the same structure item the opening used for its door group,
            // but here it hangs under the wall rather than the opening.
            InstanceTree.AddStructureItem(interiorWallConstruction, StructureItem.ConstructionFillings, interiorWallBuildingPart);

            // The wall becomes part of the layout only here. Until this call it is a free instance
            // in the building model.
            InstanceTree.AddStructureItem(layout.Instance, StructureItem.LayoutConstructions, interiorWallConstruction);

            // The wall runs along grid line y index 1 from column line 0 to 3, the full width, and
            // between height indices 0 and 1.
            var wallSurface = new DhStramienPolygoon(new List<DhStramienLokatie>
            {
                new DhStramienLokatie(new DhStramienPunt(0, 1, 0), new DhGePunt()),
                new DhStramienLokatie(new DhStramienPunt(3, 1, 0), new DhGePunt()),
                new DhStramienLokatie(new DhStramienPunt(3, 1, 1), new DhGePunt()),
                new DhStramienLokatie(new DhStramienPunt(0, 1, 1), new DhGePunt())
            });
            // The wall surface is set after the wall is attached to the layout. Both steps act on
            // the same instance, so their order does not change the wall's contents.
            ConstructionGeometry.SetGridSurface(interiorWallConstruction, wallSurface);

            // The expected width, depth and height were fixed when the dwelling was wrapped. The
            // wall, opening and door added afterwards do not change them.
            return dwelling;
        }

        /// <summary>
        /// Two groups build this sample. The first is a main gable over x 3000 to 9500 and y 0 to
        /// 8000, with its front gutter at about 5515.7, its rear gutter at about 5480.0 and its
        /// ridge at about 8324.5 on y = 4000. The second is a lower roof over x 0 to 3000, falling
        /// from about 3197.5 at y = 4500 to about 2864.0 at y = 10500. Every gutter passes a third
        /// argument, 300 on the main roof and 100 on the lower one. The ridge leaves it out.
        /// </summary>
        public static DwellingWithExpectedDimensions Test02_Humperdinckstraat2(InstanceDefaults defaults, GridConstructionCreator gridConstructionCreator, DhInstantiesModel buildingModel, DhModel searchModel)
        {
            // This is the overhang applied to both main gutters. The veranda gutters use 100
            // instead.
            double GootUitstek001 = 300;

            // The coordinates below are kept unrounded to the digit, such as 3000.0000000596 and
            // 2.98e-08, so the tool is tested with near-equal but not identical values. Rounding
            // them would change what is being tested.
            var dwellingWithDimensions = new DwellingWithExpectedDimensions(
                gridConstructionCreator.CreateDwellingFromRooflines(
                    defaults,
                    buildingModel,
                    searchModel,
                    new DhRoofPolylineInputData[][]
                    {
                        new DhRoofPolylineInputData[] // goot-nok-goot voorgevel en achtergevel
                        {
                            new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] {
                                new DhGePunt(3000.0000000596, 2.98023223876953E-08, 5515.71469079881),
                                new DhGePunt(9500.0000000596, 0, 5515.71469079881) }), GootUitstek001),
                            new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] {
                                new DhGePunt(3000.0000000596, 8000.00000002984, 5480.00049591064),
                                new DhGePunt(9500, 8000.00000004470, 5480.00049591064) }), GootUitstek001),
                            new DhRoofPolylineInputData("nok", new DhGePolylijn(new[] {
                                new DhGePunt(3000.0000000596, 4000.00000002980, 8324.47443510357),
                                new DhGePunt(9500.0000000596, 4000, 8324.47443510357) }))
                        },
                        new DhRoofPolylineInputData[] // goot-goot veranda
                        {
                            new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] {
                                new DhGePunt(5.96046447753906E-08, 4499.99999998510, 3197.49927520752),
                                new DhGePunt(3000.00000011921, 4500.00000002980, 3197.49927520752) }), 100),
                            new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] {
                                new DhGePunt(0, 10499.99999998510, 2864.00076548258),
                                new DhGePunt(3000.0000000596, 10500.00000002980, 2864.00076548258) }), 100)
                        }
                    }),
                width: 9500,
                depth: 10500,
                height: 8325
            );

            // Nothing else is added to the building, so the returned dwelling is exactly what
            // CreateDwellingFromRooflines produced for these two groups.
            return dwellingWithDimensions;
        }

        /// <summary>
        /// The main gable is 4500 wide. The rear extension is 2000 wide (x 2500 to 4500) and runs
        /// from y = 8000 to 12500.
        /// </summary>
        public static DwellingWithExpectedDimensions Test03_Stellenboschstraat105(InstanceDefaults defaults, GridConstructionCreator gridConstructionCreator, DhInstantiesModel buildingModel, DhModel searchModel)
        {
            // The main gable's gutters both sit at 5450, and its ridge sits at 7800 on y = 4000, a
            // rise of 2350 over 4000. Here the rear gutter is listed before the ridge. The
            // extension group has two gutters at 3000 and no ridge. Its front gutter lies on y =
            // 8000, the same line as the main rear gutter. The expected width 4500, depth 12500
            // and height 7800 equal the largest x, the largest y and the ridge z of the input.
            var dwellingWithDimensions = new DwellingWithExpectedDimensions(
                gridConstructionCreator.CreateDwellingFromRooflines(
                    defaults,
                    buildingModel,
                    searchModel,
                    new DhRoofPolylineInputData[][]
                    {
                        new DhRoofPolylineInputData[] // 1. Voorgevel (positieve Y)
                        {
                            new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(0, 0, 5450), new DhGePunt(4500, 0, 5450) })),
                            new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(0, 8000, 5450), new DhGePunt(4500, 8000, 5450) })),
                            new DhRoofPolylineInputData("nok", new DhGePolylijn(new[] { new DhGePunt(0, 4000, 7800), new DhGePunt(4500, 4000, 7800) }))
                        },
                        new DhRoofPolylineInputData[] // 2. Uitbouw achtergevel
                        {
                            new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(2500, 8000, 3000), new DhGePunt(4500, 8000, 3000) })),
                            new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(2500, 12500, 3000), new DhGePunt(4500, 12500, 3000) }))
                        }
                    }),
                width: 4500,
                depth: 12500,
                height: 7800
            );

            // The building is returned as generated, with no grids, layouts or facade parts added.
            return dwellingWithDimensions;
        }

        /// <summary>
        /// Builds the same single-group gable roof as Test01_InteriorDoors. It then hangs three
        /// obstruction parts on two facades, placing each by a grid point rather than by
        /// millimetres.
        /// </summary>
        public static DwellingWithExpectedDimensions Test04_Obstructions(
                InstanceDefaults defaults,
                GridConstructionCreator gridConstructionCreator,
                DhInstantiesModel buildingModel,
                DhModel searchModel)
        {
            double width = 5700.0;
            double depth = 10000.0;
            // Gutter z 6000 and ridge z 9500 give a rise of 3500 over half the depth, 10000 / 2 =
            // 5000.
            double midHeight = 6000.0;
            double peakHeight = 9500.00;
            // This has the same gable roof as Test01_InteriorDoors. Only the objects placed on the
            // facades differ.
            var rooflineWallTopSegments = new DhRoofPolylineInputData[][]
            {
                new DhRoofPolylineInputData[] // 1. Voorgevel (positieve Y)
                {
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(0, 0, midHeight), new DhGePunt(width, 0, midHeight) })),
                    new DhRoofPolylineInputData("nok", new DhGePolylijn(new[] { new DhGePunt(0, depth / 2, peakHeight), new DhGePunt(width, depth / 2, peakHeight) })),
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(0, depth, midHeight), new DhGePunt(width, depth, midHeight) }))
                },
            };

            // The expected height passed is the ridge height 9500. The pergola and piers added
            // after this call are not counted in the expected sizes.
            var dwelling = new DwellingWithExpectedDimensions(gridConstructionCreator.CreateDwellingFromRooflines(defaults, buildingModel, searchModel, rooflineWallTopSegments), width, depth, peakHeight);
            // The typed building view is taken once and reused for both facade lookups.
            var buildingDwelling = dwelling.Instance.Typed<IBuilding>();

            // The first and last facade are taken in the order Facades() returns. Reordering that
            // list moves the objects to other facades.
            var firstFacade = buildingDwelling.Facades().First();
            // Facades() is called twice. If it returns one facade, First and Last are the same
            // facade and all three parts end up on it. Both calls throw InvalidOperationException
            // when the sequence is empty.
            var lastFacade = buildingDwelling.Facades().Last();

            // Each of the three parts is created on its own. It joins a facade only through the
            // AddStructureItem calls that follow.
            var pergolaBuildingPart = DhInstanceCreator.InstantiatePergolaBuildingPart(buildingModel, searchModel, null);
            // This part goes to the first facade, on its own.
            var piersWithBeamBuildingPart = DhInstanceCreator.InstantiatePiersWithBeamBuildingPart(buildingModel, searchModel, null);
            // This part goes to the last facade, together with the pergola.
            var brickPierBuildingPart = DhInstanceCreator.InstantiateBrickPierPart(buildingModel, searchModel, null);

            // Obstructions go under ConstructionPhysicalObjects of a facade, not into a layout.
            // The pergola and the brick pier share the last facade.
            InstanceTree.AddStructureItem(firstFacade.Instance, StructureItem.ConstructionPhysicalObjects, piersWithBeamBuildingPart);
            // The pergola and the brick pier go under the same ConstructionPhysicalObjects item of
            // lastFacade, each through its own call.
            InstanceTree.AddStructureItem(lastFacade.Instance, StructureItem.ConstructionPhysicalObjects, pergolaBuildingPart);
            // The brick pier is the second part under lastFacade.
            InstanceTree.AddStructureItem(lastFacade.Instance, StructureItem.ConstructionPhysicalObjects, brickPierBuildingPart);

            // The placement is a 0-D position in grid coordinates. 0.5 lies halfway between grid
            // lines 0 and 1, referenced at the object's bottom-left corner, with rotation 0.
            ConstructionGeometry.SetGridPlacement(piersWithBeamBuildingPart, new DhStramien0DPlaatsing(
                new DhStramienLokatie(new DhStramienPunt(0.5, 0, 0)),
                eReferentiePunt.LinksOnderVoor,
                0));
            // At 1.0 the pergola starts exactly on a grid line, unlike the fractional 0.5 and 2.5
            // of the two piers.
            ConstructionGeometry.SetGridPlacement(pergolaBuildingPart, new DhStramien0DPlaatsing(
                new DhStramienLokatie(new DhStramienPunt(1.0, 0, 0)),
                eReferentiePunt.LinksOnderVoor,
                0));
            ConstructionGeometry.SetGridPlacement(brickPierBuildingPart, new DhStramien0DPlaatsing(
                new DhStramienLokatie(new DhStramienPunt(2.5, 0, 0)),
                eReferentiePunt.LinksOnderVoor,
                0));

            // The dwelling comes back with the obstructions attached. Its expected sizes still
            // match the bare roof.
            return dwelling;
        }

        /// <summary>
        /// The main gable is 6400 wide and 8480 deep. The flat rear extension is 1845 wide and
        /// reaches y = 11030.
        /// </summary>
        public static DwellingWithExpectedDimensions Test05_Zwarteweg46(InstanceDefaults defaults, GridConstructionCreator gridConstructionCreator, DhInstantiesModel buildingModel, DhModel searchModel)
        {
            // The main gable has gutters at 5100 on y = 0 and y = 8480, and its ridge at 8370 on y
            // = 4240, so each slope rises 3270 over 4240. The extension group has two gutters at
            // 2550 and no ridge. It starts at y = 8480, on the same line as the main rear gutter,
            // and spans x 0 to 1845. The expected depth 11030 and height 8370 equal the largest y
            // and the ridge z.
            var dwellingWithDimensions = new DwellingWithExpectedDimensions(
                gridConstructionCreator.CreateDwellingFromRooflines(
                    defaults,
                    buildingModel,
                    searchModel,
                    new DhRoofPolylineInputData[][]
                    {
                        new DhRoofPolylineInputData[] // 1. Voorgevel (positieve Y)
                        {
                            new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(0, 0, 5100), new DhGePunt(6400, 0, 5100) })),
                            new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(0, 8480, 5100), new DhGePunt(6400, 8480, 5100) })),
                            new DhRoofPolylineInputData("nok", new DhGePolylijn(new[] { new DhGePunt(0, 4240, 8370), new DhGePunt(6400, 4240, 8370) }))
                        },
                        new DhRoofPolylineInputData[] // 2. Uitbouw achtergevel
                        {
                            new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(0, 8480, 2550), new DhGePunt(1845, 8480, 2550) })),
                            new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(0, 11030, 2550), new DhGePunt(1845, 11030, 2550) }))
                        }
                    }),
                width: 8480,
                depth: 11030,
                height: 8370
            );

            // The building is returned without any grid, layout or facade changes.
            return dwellingWithDimensions;
        }

        /// <summary>
        /// This sample uses four groups. The garage group is a closed gutter loop of six segments,
        /// all at 2700.
        /// </summary>
        public static DwellingWithExpectedDimensions Test06_Roerdomplaan110(InstanceDefaults defaults, GridConstructionCreator gridConstructionCreator, DhInstantiesModel buildingModel, DhModel searchModel)
        {
            // The front group and the middle group share x 3115 to 6995 and a ridge line on y =
            // 5245. The front group has its gutter at 5400 on y = 0 and its ridge at 8800. The
            // middle group has its gutter at 5400 on y = 8280 and a lower ridge at 7370. The
            // corner group is a full gable over x 6995 to 9115 and y 0 to 8280, with its ridge at
            // 8085 on y = 4140. The garage segments run x 0 to 5545 and y 4135 to 13330, each
            // starting where the previous one ends.
            var dwellingWithDimensions = new DwellingWithExpectedDimensions(
                gridConstructionCreator.CreateDwellingFromRooflines(
                    defaults,
                    buildingModel,
                    searchModel,
                    new DhRoofPolylineInputData[][]
                    {
                        new DhRoofPolylineInputData[] // 1. Voorgevel (positieve Y)
                        {
                            new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(3115, 0, 5400), new DhGePunt(6995, 0, 5400) })),
                            new DhRoofPolylineInputData("nok", new DhGePolylijn(new[] { new DhGePunt(3115, 5245, 8800), new DhGePunt(6995, 5245, 8800) }))
                        },
                        new DhRoofPolylineInputData[] // 2. linker hoek
                        {
                            new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(6995, 0, 5400), new DhGePunt(9115, 0, 5400) })),
                            new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(6995, 8280, 5400), new DhGePunt(9115, 8280, 5400) })),
                            new DhRoofPolylineInputData("nok", new DhGePolylijn(new[] { new DhGePunt(6995, 4140, 8085), new DhGePunt(9115, 4140, 8085) }))
                        },
                        new DhRoofPolylineInputData[] // 3. midden
                        {
                            new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(3115, 8280, 5400), new DhGePunt(6995, 8280, 5400) })),
                            new DhRoofPolylineInputData("nok", new DhGePolylijn(new[] { new DhGePunt(3115, 5245, 7370), new DhGePunt(6995, 5245, 7370) }))
                        },
                        new DhRoofPolylineInputData[] // 4. linker garage
                        {
                            new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(0, 4135, 2700), new DhGePunt(3115, 4135, 2700) })),
                            new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(3115, 4135, 2700), new DhGePunt(3115, 8280, 2700) })),
                            new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(3115, 8280, 2700), new DhGePunt(5545, 8280, 2700) })),
                            new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(5545, 8280, 2700), new DhGePunt(5545, 13330, 2700) })),
                            new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(5545, 13330, 2700), new DhGePunt(0, 13330, 2700) })),
                            new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(0, 13330, 2700), new DhGePunt(0, 4135, 2700) }))
                        }
                    }),
                width: 8480,
                depth: 11030,
                height: 8370
            );

            // The building is returned as generated, with no further changes.
            return dwellingWithDimensions;
        }

        /// <summary>
        /// Builds a two-group dwelling. It then replaces its three generated layouts with
        /// ASCII-drawn floor plans and four of its facades with ASCII-drawn facades. Layouts are
        /// matched by ascending top height and facades by ascending centre y, so each replacement
        /// depends on those sort orders.
        /// </summary>
        public static DwellingWithExpectedDimensions Test07_Fuutlaan21_WithInteriorWalls(InstanceDefaults defaults, GridConstructionCreator gridConstructionCreator, DhInstantiesModel buildingModel, DhModel searchModel)
        {
            // The main gable is 6200 wide and 8310 deep, with gutters at 5400 and its ridge at
            // 8300 on y = 4155, a rise of 2900 over 4155. The garage group is two gutters at 2700
            // over x 0 to 2900, from y = 8310 to 10410.
            var dwellingWithDimensions = new DwellingWithExpectedDimensions(
                gridConstructionCreator.CreateDwellingFromRooflines(
                    defaults,
                    buildingModel,
                    searchModel,
                    new DhRoofPolylineInputData[][]
                    {
                        new DhRoofPolylineInputData[] // 1. Voorgevel (positieve Y)
                        {
                            new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(0, 0, 5400), new DhGePunt(6200, 0, 5400) })),
                            new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(0, 8310, 5400), new DhGePunt(6200, 8310, 5400) })),
                            new DhRoofPolylineInputData("nok", new DhGePolylijn(new[] { new DhGePunt(0, 4155, 8300), new DhGePunt(6200, 4155, 8300) }))
                        },
                        new DhRoofPolylineInputData[] // 2. linker garage
                        {
                            new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(0, 8310, 2700), new DhGePunt(2900, 8310, 2700) })),
                            new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(0, 10410, 2700), new DhGePunt(2900, 10410, 2700) }))
                        }
                    }),
                width: 8480,
                depth: 11030,
                height: 8370
            );

            // The typed building is used to read the generated layouts and facades. It is also the
            // parent instance passed to every ReplaceConstruction call below.
            var building = dwellingWithDimensions.Instance.Typed<IBuilding>();

            // New ordered list created to create layouts by easy indexing (0,1,2)
            var layoutsOrdered =
                building
                .Layouts()
                .OrderBy(layout => ConstructionGeometry.GetWorldSurface(layout.Instance).BoundingBox.ZMax)
                .ToList();

            // Facades are sorted by the y of their bounding-box centre, so the front facade at y =
            // 0 comes first. At least four facades are needed for the indices used below. The
            // lambda parameter is called layout but holds a facade.
            var facadesOrdered =
                building
                .Facades()
                .OrderBy(layout => ConstructionGeometry.GetWorldSurface(layout.Instance).BoundingBox.Midden.y)
                .ToList();

            // 1. BeganeGrond
            var grid01LayoutBeganeGrond = GridConstructionCreator.CreateAsciiLayout(true, defaults,
                "+-----+      \n" +
                "|.....|      \n" +
                "|.....|      \n" +
                "|.....|      \n" +
                "+-----+-+---+\n" +
                "|.......|...|\n" +
                "|.......|...|\n" +
                "+---+---+...|\n" +
                "|...|.......|\n" +
                "+-+.|.......|\n" +
                "|.|.|.......|\n" +
                "+-+.|.......|\n" +
                "|...|.......|\n" +
                "+---+-------+\n",
                new double[] { 1100, 1130, 670, 150, 3150 },
                new double[] { 2250, 1470, 2085, 2505, 2100 },
                new double[] { 2700 },
                "Begane grond",
                buildingModel,
                searchModel,
                false,
                false
                );

            // The generated ground layout is swapped out by object id inside the building. The new
            // layout takes the old one's place in the building structure.
            InstanceTree.ReplaceConstruction(layoutsOrdered[0].Instance.ObjectId, grid01LayoutBeganeGrond, building.Instance, buildingModel);

            // 2. 1e verdieping
            var grid01LayoutEenVerd = GridConstructionCreator.CreateAsciiLayout(false, defaults,
                "+---+-------+\n" +
                "|...|.......|\n" +
                "|...|.......|\n" +
                "+---+-+.....|\n" +
                "|.....|.....|\n" +
                "|.....+-----+\n" +
                "|.....|.....|\n" +
                "+-----+.....|\n" +
                "|.....|.....|\n" +
                "+-----+-----+\n",
                new double[] { 2485, 300, 3415 },
                new double[] { 3720, 1020, 1050, 2520 },
                new double[] { 2700 },
                "1e verdieping", buildingModel,
                searchModel,
                false,
                false
                );

            // Index 1 is the middle layout by height, which only holds when there are exactly
            // three layouts or the first floor is the second lowest.
            InstanceTree.ReplaceConstruction(layoutsOrdered[1].Instance.ObjectId, grid01LayoutEenVerd, building.Instance, buildingModel);

            // 3. 2e verdieping
            var grid01LayoutTweeVerd = GridConstructionCreator.CreateAsciiLayout(false, defaults,
                "+---+-------+\n" +
                "|...|.......|\n" +
                "|...|.......|\n" +
                "|...|.......|\n" +
                "|...|.......|\n" +
                "|...|.......|\n" +
                "|...|.......|\n" +
                "|...|.......|\n" +
                "|...|.......|\n" +
                "+---+-------+\n",
                new double[] { 2210, 3990 },
                new double[] { 8310 },
                new double[] { 2700 },
                "2e verdieping", buildingModel,
                searchModel,
                false,
                false
            );
            // The top layout's grid is 2210 + 3990 = 6200 by one row of 8310, the main depth only.
            // The ground floor's rows 2250 + 1470 + 2085 + 2505 + 2100 = 10410 reach over the
            // garage as well. The first floor's columns 2485 + 300 + 3415 = 6200 and rows 3720 +
            // 1020 + 1050 + 2520 = 8310 do not. All three pass 2700 as their single height. Index
            // 2 needs at least three layouts; otherwise the list indexer throws
            // ArgumentOutOfRangeException.
            InstanceTree.ReplaceConstruction(layoutsOrdered[2].Instance.ObjectId, grid01LayoutTweeVerd, building.Instance, buildingModel);

            // A fresh GridConstructionCreator with all eight constructor arguments null is used
            // for the facades instead of the one passed in. CreateAsciiFacade must therefore work
            // without those arguments.
            var grid03Facade01 = new GridConstructionCreator(null, null, null, null, null, null, null, null).CreateAsciiFacade(defaults,
                "......\n" +
                ".w..w.\n" +
                "......\n" +
                ".d.ww.\n" +
                ".d....\n",
                new int[] { 700, 1450, 1000, 1450, 1450, 150 },
                new int[] { 520, 1680, 1340, 1450, 410 },
                buildingModel,
                searchModel
            );

            // Facade one is 700 + 1450 + 1000 + 1450 + 1450 + 150 = 6200 wide and 520 + 1680 +
            // 1340 + 1450 + 410 = 5400 high, the main gutter height. Its drawing has six
            // characters per row and five rows, one for each column and row value. It replaces
            // facadesOrdered[0], the facade with the lowest bounding-box centre y.
            InstanceTree.ReplaceConstruction(facadesOrdered[0].Instance.ObjectId, grid03Facade01, building.Instance, buildingModel);

            // The second facade also adds up to 6200 by 5400: columns 150 + 1450 + 1450 + 250 +
            // 2900 and rows 520 + 1680 + 500 + 790 + 1450 + 460. The trailing spaces in its last
            // rows leave those cells without a character.
            var grid03Facade02 = new GridConstructionCreator(null, null, null, null, null, null, null, null).CreateAsciiFacade(defaults,
                ".....\n" +
                "..w..\n" +
                ".....\n" +
                ".....\n" +
                ".ww. \n" +
                ".... \n",
                new int[] { 150, 1450, 1450, 250, 2900 },
                new int[] { 520, 1680, 500, 790, 1450, 460 },
                buildingModel,
                searchModel
                );

            // The second ASCII facade replaces facadesOrdered[1], the facade with the second
            // lowest centre y. Its drawing has five characters per row for the five column widths
            // and six rows for the six row heights.
            InstanceTree.ReplaceConstruction(facadesOrdered[1].Instance.ObjectId, grid03Facade02, building.Instance, buildingModel);

            // The third facade is 1300 + 800 = 2100 wide, the garage depth 10410 - 8310, and 2200
            // + 500 = 2700 high, the garage gutter.
            var grid03Facade03 = new GridConstructionCreator(null, null, null, null, null, null, null, null).CreateAsciiFacade(defaults,
                "..\n" +
                "d.\n" +
                "d.\n",
                new int[] { 1300, 800 },
                new int[] { 2200, 500 },
                buildingModel,
                searchModel
            );

            // The garage-sized facade replaces facadesOrdered[2], the third from the front by
            // centre y. Its lookup throws if fewer than three facades were generated.
            InstanceTree.ReplaceConstruction(facadesOrdered[2].Instance.ObjectId, grid03Facade03, building.Instance, buildingModel);

            // The fourth facade is one closed cell of 2900 by 2700: the garage width and height.
            var grid03Facade04 = new GridConstructionCreator(null, null, null, null, null, null, null, null).CreateAsciiFacade(defaults,
                ".\n",
                new int[] { 2900 },
                new int[] { 2700 },
                buildingModel,
                searchModel
            );

            // Only indices 0 to 3 are replaced. Facades beyond the fourth by centre y keep their
            // generated construction, and fewer than four facades make this lookup throw
            // ArgumentOutOfRangeException.
            InstanceTree.ReplaceConstruction(facadesOrdered[3].Instance.ObjectId, grid03Facade04, building.Instance, buildingModel);

            // The expected sizes were fixed when the dwelling was wrapped. The replaced layouts
            // and facades do not update them.
            return dwellingWithDimensions;
        }

        /// <summary>
        /// Four groups share the ridge at y = 5500 and 8600, so the left and right halves each get
        /// their own front and rear roof planes. The garage group is a flat roof at 2800 from y =
        /// 9500 to 12000.
        /// </summary>
        public static DwellingWithExpectedDimensions Test08_Fuutlaan3(InstanceDefaults defaults, GridConstructionCreator gridConstructionCreator, DhInstantiesModel buildingModel, DhModel searchModel)
        {
            // The left front plane rises from a gutter at 4830 on y = 0 to 8600 on y = 5500, a
            // rise of 3770 over 5500. The right front plane starts further back, with its gutter
            // at 5740 on y = 1500, a rise of 2860 over 4000. Both rear planes fall from 8600 at y
            // = 5500 to 5740 at y = 9500, a fall of 2860 over 4000. In the two rear groups the
            // ridge is listed before the gutter.
            var dwellingWithDimensions = new DwellingWithExpectedDimensions(
                gridConstructionCreator.CreateDwellingFromRooflines(
                    defaults,
                    buildingModel,
                    searchModel,
                    new DhRoofPolylineInputData[][]
                    {
                        new DhRoofPolylineInputData[] // 1. Voorgevel (positieve Y)
                        {
                            new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(0, 0, 4830), new DhGePunt(3000, 0, 4830) })),
                            new DhRoofPolylineInputData("nok", new DhGePolylijn(new[] { new DhGePunt(0, 5500, 8600), new DhGePunt(3000, 5500, 8600) }))
                        },
                        new DhRoofPolylineInputData[] // 2. Middenbouw rechts
                        {
                            new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(3000, 1500, 5740), new DhGePunt(6000, 1500, 5740) })),
                            new DhRoofPolylineInputData("nok", new DhGePolylijn(new[] { new DhGePunt(3000, 5500, 8600), new DhGePunt(6000, 5500, 8600) }))
                        },
                        new DhRoofPolylineInputData[] // 2. Middenbouw links
                        {
                            new DhRoofPolylineInputData("nok", new DhGePolylijn(new[] { new DhGePunt(0, 5500, 8600), new DhGePunt(3000, 5500, 8600) })),
                            new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(0, 9500, 5740), new DhGePunt(3000, 9500, 5740) }))
                        },
                        new DhRoofPolylineInputData[] // 2. achterbouw
                        {
                            new DhRoofPolylineInputData("nok", new DhGePolylijn(new[] { new DhGePunt(3000, 5500, 8600), new DhGePunt(6000, 5500, 8600) })),
                            new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(3000, 9500, 5740), new DhGePunt(6000, 9500, 5740) }))
                        },
                        new DhRoofPolylineInputData[] // 2. garage
                        {
                            new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(0, 9500, 2800), new DhGePunt(6000, 9500, 2800) })),
                            new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(0, 12000, 2800), new DhGePunt(6000, 12000, 2800) }))
                        }
                    }),
                width: 8480,
                depth: 11030,
                height: 8370
            );

            // The building is returned as generated, with no grid or facade changes.
            return dwellingWithDimensions;
        }

        /// <summary>
        /// Two groups build this sample. The first is a terrace roof over x 2500 to 9500, rising
        /// from 2800 at y = 0 to 3800 at y = 4500, a rise of 1000 over 4500.
        /// </summary>
        public static DwellingWithExpectedDimensions Test09_Gentiana29(InstanceDefaults defaults, GridConstructionCreator gridConstructionCreator, DhInstantiesModel buildingModel, DhModel searchModel)
        {
            // The second group is one gutter polyline of eleven points, all at 2800, rather than
            // one segment per entry. It starts and ends at (2500, 0) and goes round x 0 to 9500
            // and y 0 to 21500. It leaves out the terrace area and a notch over x 4500 to 9500, y
            // 8500 to 19000.
            var dwellingWithDimensions = new DwellingWithExpectedDimensions(
                gridConstructionCreator.CreateDwellingFromRooflines(
                    defaults,
                    buildingModel,
                    searchModel,
                    new DhRoofPolylineInputData[][]
                    {
                        new DhRoofPolylineInputData[] // 1. Dak voorterras
                        {
                            new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(2500, 0, 2800), new DhGePunt(9500, 0, 2800) })),
                            new DhRoofPolylineInputData("nok", new DhGePolylijn(new[] { new DhGePunt(2500, 4500, 3800), new DhGePunt(9500, 4500, 3800) }))
                        },
                        new DhRoofPolylineInputData[]
                        {
                            new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(2500, 0, 2800), new DhGePunt(2500, 4500, 2800),
                                new DhGePunt(9500, 4500, 2800), new DhGePunt(9500, 8500, 2800), new DhGePunt(4500, 8500, 2800),
                                new DhGePunt(4500, 19000, 2800), new DhGePunt(9500, 19000, 2800), new DhGePunt(9500, 21500, 2800),
                                new DhGePunt(0, 21500, 2800), new DhGePunt(0, 0, 2800), new DhGePunt(2500, 0, 2800) }))
                        }
                    }
                ),
                width: 8480,
                depth: 11030,
                height: 8370
            );

            // The building is returned without any layout or facade changes.
            return dwellingWithDimensions;
        }
#region Geschakelde Woningen
        //-------------------
        // Geschakelde Woningen
        //-------------------

        /// <summary>
        /// Rijwoning met zadeldak; op het voorste dakvlak een dakkapel, een dakraam en een schoorsteen.
        /// </summary>
        /// <returns>DwellingWithExpectedDimensions</returns>
        public static DwellingWithExpectedDimensions Terraced01_SideGableRoof(
            InstanceDefaults defaults,
            GridConstructionCreator gridConstructionCreator,
            DhInstantiesModel buildingModel,
            DhModel searchModel)
        {
            // The front roof override below attaches a dormer, a skylight and a chimney to the
            // front plane of this gable roof.
            double width = 5700.0;
            // Every roof line spans x 0 to 5700, and depth / 2 = 5000 places the ridge line.
            double depth = 10000.0;

            // Both gutter lines use this z, so the two slopes are equal: each rises 3500 over
            // 5000.
            double midHeight = 6000.0;
            // This is the ridge z, and it is passed again below as the expected height.
            double peakHeight = 9500.0;

            // There is one group, listed front gutter, ridge, rear gutter in order of increasing
            // y.
            var roofpolylines = new DhRoofPolylineInputData[][]
            {
                new DhRoofPolylineInputData[] // 1. Voorgevel (positieve Y)
                {
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(0, 0, midHeight), new DhGePunt(width, 0, midHeight) })),
                    new DhRoofPolylineInputData("nok",  new DhGePolylijn(new[] { new DhGePunt(0, depth / 2, peakHeight), new DhGePunt(width, depth / 2, peakHeight) })),
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(0, depth, midHeight), new DhGePunt(width, depth, midHeight) }))
                }
            };
            // Each override is bound to a roof plane by orientation. A null part means that
            // fitting is left off.
            var roofspecifications = new List<DwellingConstructionRoofOverride>
            {
                new DwellingConstructionRoofOverride(
                    orientation: RoofOrientation.Front,
                    sloopedDormerBuildingPart: DhInstanceCreator.InstantiateSlopedDormerBuildingPartGroup(buildingModel, searchModel, 13),
                    isSkylightOnPartOfRoof: false, // dakraam
                    skylightBuildingPart: DhInstanceCreator.InstantiateSkylightBuildingPart(buildingModel, searchModel),
                    chimneyBuildingPart: DhInstanceCreator.InstantiateChimney2Part(buildingModel, searchModel)
                    )
            };

            // Here the override array goes in as the extra fifth argument of
            // CreateDwellingFromRooflines. The roof input is the same as in Test01_InteriorDoors.
            var dwelling = new DwellingWithExpectedDimensions(
                gridConstructionCreator.CreateDwellingFromRooflines(
                    defaults,
                    buildingModel,
                    searchModel,
                    roofpolylines,
                    roofspecifications.ToArray()),
                width: width,
                depth: depth,
                height: peakHeight
            );

            // The dormer, skylight and chimney were handed over inside the override. Nothing is
            // added to the building after the call.
            return dwelling;
        }

        /// <summary>
        /// Uses the same footprint and ridge position as Terraced01_SideGableRoof. The gutters and
        /// ridge sit higher, and the front plane's override carries only a chimney.
        /// </summary>
        public static DwellingWithExpectedDimensions Terraced02_SideGableRoofSmallAtticFacade(
            InstanceDefaults defaults,
            GridConstructionCreator gridConstructionCreator,
            DhInstantiesModel buildingModel,
            DhModel searchModel)
        {
            // The width is the x extent of all three roof lines.
            double width = 5700.0;
            // The ridge lies at depth / 2 = 5000, the same as in Terraced01_SideGableRoof.
            double depth = 10000.0;

            // The gutter at 7200 is 1200 higher than in Terraced01_SideGableRoof, with the ridge
            // raised by the same 1200 to 10700. The 3500 rise stays the same.
            double midHeight = 7200.0;
            // This is the ridge z and also the expected height.
            double peakHeight = 10700.0;

            // The single group is listed front gutter, ridge, rear gutter, as in
            // Terraced01_SideGableRoof.
            var roofpolylines = new DhRoofPolylineInputData[][]
            {
                new DhRoofPolylineInputData[] // 1. Voorgevel (positieve Y)
                {
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(0, 0, midHeight), new DhGePunt(width, 0, midHeight) })),
                    new DhRoofPolylineInputData("nok",  new DhGePolylijn(new[] { new DhGePunt(0, depth / 2, peakHeight), new DhGePunt(width, depth / 2, peakHeight) })),
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(0, depth, midHeight), new DhGePunt(width, depth, midHeight) }))
                }
            };
            // Only a chimney is added. The dormer and skylight are explicitly null.
            var roofspecifications = new List<DwellingConstructionRoofOverride>
            {
                new DwellingConstructionRoofOverride(
                    orientation: RoofOrientation.Front,
                    sloopedDormerBuildingPart: null,
                    isSkylightOnPartOfRoof: false,
                    skylightBuildingPart: null,
                    chimneyBuildingPart: DhInstanceCreator.InstantiateChimney4Part(buildingModel, searchModel)
                    )
            };

            // The one-item list becomes a one-element array for the fifth argument.
            var dwelling = new DwellingWithExpectedDimensions(
                gridConstructionCreator.CreateDwellingFromRooflines(
                    defaults,
                    buildingModel,
                    searchModel,
                    roofpolylines,
                    roofspecifications.ToArray()),
                width: width,
                depth: depth,
                height: peakHeight
            );

            // Nothing is added after the call.
            return dwelling;
        }

        /// <summary>
        /// A single group whose front and rear gutters sit at different heights, with the ridge
        /// placed off-centre.
        /// </summary>
        public static DwellingWithExpectedDimensions Terraced03_SaltboxRoofFullWidth(
            InstanceDefaults defaults,
            GridConstructionCreator gridConstructionCreator,
            DhInstantiesModel buildingModel,
            DhModel searchModel)
        {
            // All three lines run the full width, x 0 to 5700.
            double width = 5700.0;
            // This is the y of the rear gutter and also the expected depth.
            double depth = 10740.0;

            // The rear gutter is much lower than the front, so the rear slope is longer: the ridge
            // lies 4000 from the front and 6740 from the rear over a 10740 depth.
            double rearMidHeight = 3600.0;   // goothoogte achtergevel
            // The front slope rises 3500 over 4000, about 0.875 per millimetre. The rear slope
            // rises 9500 - 3600 = 5900 over 10740 - 4000 = 6740, also about 0.875. So both planes
            // have nearly the same pitch despite the different gutter heights.
            double midHeight = 6000.0;       // goothoogte voorgevel
            // This is the z of the ridge line and also the expected height.
            double peakHeight = 9500.0;      // nokhoogte
            // This is the y of the ridge line. Moving it changes both slopes at once.
            double peakDepth = 4000.0;       // afstand van de nok tot de voorgevel

            // There is one group: front gutter, ridge, then rear gutter.
            var rooflineWallTopSegments = new DhRoofPolylineInputData[][]
            {
                new DhRoofPolylineInputData[] // 1. Voorgevel (positieve Y)
                {
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(0, 0, midHeight), new DhGePunt(width, 0, midHeight) })),
                    new DhRoofPolylineInputData("nok", new DhGePolylijn(new[] { new DhGePunt(0, peakDepth, peakHeight), new DhGePunt(width, peakDepth, peakHeight) })),
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(0, depth, rearMidHeight), new DhGePunt(width, depth, rearMidHeight) }))
                },
            };

            // Two overrides, one per plane. Front gets a dormer and a chimney and no skylight.
            // Rear gets only a solar panel, through the named solarPanelBuildingPart argument that
            // the Front override leaves out.
            var roofspecifications = new List<DwellingConstructionRoofOverride>
            {
                new DwellingConstructionRoofOverride(
                    orientation: RoofOrientation.Front,
                    sloopedDormerBuildingPart: DhInstanceCreator.InstantiateSlopedDormerBuildingPartGroup(buildingModel, searchModel, 13),
                    isSkylightOnPartOfRoof: false, // dakraam
                    skylightBuildingPart:  null,
                    chimneyBuildingPart: DhInstanceCreator.InstantiateChimney3Part(buildingModel, searchModel)
                    ),
                new DwellingConstructionRoofOverride(
                    orientation: RoofOrientation.Rear,
                    sloopedDormerBuildingPart: null,
                    isSkylightOnPartOfRoof: false, // dakraam
                    skylightBuildingPart:  null,
                    chimneyBuildingPart: null,
                    solarPanelBuildingPart: DhInstanceCreator.InstantiateSolarPanelPart(buildingModel, searchModel)
                    ),
            };

            // Both overrides are handed over together as one array.
            var dwelling = new DwellingWithExpectedDimensions(
                gridConstructionCreator.CreateDwellingFromRooflines(
                    defaults,
                    buildingModel,
                    searchModel,
                    rooflineWallTopSegments,
                    roofspecifications.ToArray()),
                width: width,
                depth: depth,
                height: peakHeight
            );

            return dwelling;
        }

        /// <summary>
        /// One group of four roof lines: a low front gutter, the main front gutter beside it, the
        /// ridge and the rear gutter. The low gutter covers x 0 to 3000 and the main front gutter x
        /// 3000 to 5700, so together they span the full width at two different depths.
        /// </summary>
        public static DwellingWithExpectedDimensions Terraced04_SaltboxRoofHalfWidthFront(InstanceDefaults defaults,
            GridConstructionCreator gridConstructionCreator, DhInstantiesModel buildingModel, DhModel searchModel)
        {
            // A low front section 3000 wide at 3200 sits before the main roof. The main roof's
            // ridge lies at 4000 + 10000 / 2 = 9000 and its rear gutter at 14000.
            var width = 5700.0;
            // frontWidth is where the low gutter ends and the main front gutter begins.
            var frontWidth = 3000.0;
            // frontDepth is the y of the main front gutter. It is added to every y further back.
            var frontDepth = 4000.0;
            // rearDepth is the main roof's depth, measured from y = 4000. The ridge sits at half
            // of it past that line.
            var rearDepth = 10000.0;
            // The low gutter sits 6000 - 3200 = 2800 below the main gutters.
            var frontHeight = 3200.0;
            var midHeight = 6000.0;
            // The main slopes each rise 9500 - 6000 = 3500 over 5000.
            var peakHeight = 9500.0;

            // All four lines form one group, so the low front section is not a separate group.
            var rooflineWallTopSegments = new DhRoofPolylineInputData[][]
            {
                new DhRoofPolylineInputData[]
                {
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(0, 0, frontHeight), new DhGePunt(frontWidth, 0, frontHeight) })),
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(frontWidth, frontDepth, midHeight), new DhGePunt(width, frontDepth, midHeight) })),
                    new DhRoofPolylineInputData("nok", new DhGePolylijn(new[] { new DhGePunt(0, frontDepth + rearDepth / 2, peakHeight), new DhGePunt(width, frontDepth + rearDepth / 2, peakHeight) })),
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(0, frontDepth + rearDepth, midHeight), new DhGePunt(width, frontDepth + rearDepth, midHeight) }))
                },
            };

            // The expected depth is 10000 + 4000 = 14000.
            var dwelling = new DwellingWithExpectedDimensions(gridConstructionCreator.CreateDwellingFromRooflines(defaults, buildingModel, searchModel, rooflineWallTopSegments), width, rearDepth + frontDepth, peakHeight);

            // Nothing is added after CreateDwellingFromRooflines.
            return dwelling;
        }

        /// <summary>
        /// One group of five lines that is symmetric about the ridge at y = 6740. Working back to
        /// front: a low gutter at 3600 on y = 0 over x 0 to 3000, the main gutter at 6000 on y =
        /// 2740 over x 3000 to 5700, the ridge, the main gutter on y = 10740, and the low gutter on
        /// y = 13480.
        /// </summary>
        public static DwellingWithExpectedDimensions Terraced05_SaltboxRoofHalfWidthFrontAndRear(InstanceDefaults defaults,
            GridConstructionCreator gridConstructionCreator, DhInstantiesModel buildingModel, DhModel searchModel)
        {
            var width = 5700.0;
            // Both low gutters cover x 0 to 3000. Both short main gutters cover x 3000 to 5700.
            var frontWidth = 3000.0;
            // The low sections sit at both front and rear, mirrored: the front from y = 0, the
            // rear ending at 2 × 2740 + 8000 = 13480. The main ridge is at 2740 + 4000 = 6740.
            var frontDepth = 2740.0;
            // mainDepth is the distance between the two main gutters, y 2740 to 10740. Each main
            // slope therefore rises 3500 over 4000.
            var mainDepth = 8000.0;
            // Both low gutters use this z.
            var frontHeight = 3600.0;
            var midHeight = 6000.0;
            var peakHeight = 9500.0;

            // The lines are listed in order of increasing y.
            var rooflineWallTopSegments = new DhRoofPolylineInputData[][]
            {
            new DhRoofPolylineInputData[]
            {
                new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(0, 0, frontHeight), new DhGePunt(frontWidth, 0, frontHeight) })),
                new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(frontWidth, frontDepth, midHeight), new DhGePunt(width, frontDepth, midHeight) })),
                new DhRoofPolylineInputData("nok", new DhGePolylijn(new[] { new DhGePunt(0, frontDepth + mainDepth / 2, peakHeight), new DhGePunt(width, frontDepth + mainDepth / 2, peakHeight) })),
                new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(frontWidth, frontDepth + mainDepth, midHeight), new DhGePunt(width, frontDepth + mainDepth, midHeight) })),
                new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(0, 2 * frontDepth + mainDepth, frontHeight), new DhGePunt(frontWidth, 2 * frontDepth + mainDepth, frontHeight) }))
            }
            };
            // The expected depth is 8000 + 2 × 2740 = 13480.
            var dwelling = new DwellingWithExpectedDimensions(gridConstructionCreator.CreateDwellingFromRooflines(defaults, buildingModel, searchModel, rooflineWallTopSegments), width, mainDepth + 2 * frontDepth, peakHeight);
            // Nothing is added after the call.
            return dwelling;
        }

        /// <summary>
        /// Like Terraced04_SaltboxRoofHalfWidthFront, but with the low front section centred
        /// instead of at the left. The main front gutter is therefore split into two pieces on
        /// either side of it.
        /// </summary>
        public static DwellingWithExpectedDimensions Terraced06_SaltboxRoofHalfWidthFrontCenter(InstanceDefaults defaults,
            GridConstructionCreator gridConstructionCreator, DhInstantiesModel buildingModel, DhModel searchModel)
        {
            // The width is also used to centre the low section: (width ± frontWidth) / 2.
            var width = 5700.0;
            var frontWidth = 3000.0;
            var frontDepth = 4000.0;
            var rearDepth = 10000.0;
            // The low gutter sits 2800 below the main gutters at 6000.
            var frontHeight = 3200.0;
            var midHeight = 6000.0;
            // The main slopes rise 3500 over 10000 / 2 = 5000.
            var peakHeight = 9500.0;

            // The low front section is centred: x from (5700 - 3000) / 2 = 1350 to (5700 + 3000) /
            // 2 = 4350. The main front gutter is split into the two side pieces 0 to 1350 and 4350
            // to 5700.
            var rooflineWallTopSegments = new DhRoofPolylineInputData[][]
            {
                new DhRoofPolylineInputData[] // voor en middenvlakken
                {
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt((width-frontWidth)/2, 0, frontHeight), new DhGePunt((width+frontWidth)/2, 0, frontHeight) })),
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(0, frontDepth, midHeight), new DhGePunt((width-frontWidth)/2, frontDepth, midHeight) })),
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt((width+frontWidth)/2, frontDepth, midHeight), new DhGePunt(width, frontDepth, midHeight) })),
                    new DhRoofPolylineInputData("nok", new DhGePolylijn(new[] { new DhGePunt(0, frontDepth + rearDepth/2, peakHeight), new DhGePunt(width, frontDepth + rearDepth/2, peakHeight) })),
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(0, frontDepth + rearDepth, midHeight), new DhGePunt(width, frontDepth + rearDepth, midHeight) }))
                },
            };

            // The expected depth is 10000 + 4000 = 14000. The expected height is the ridge at
            // 9500.
            var dwelling = new DwellingWithExpectedDimensions(gridConstructionCreator.CreateDwellingFromRooflines(defaults, buildingModel, searchModel, rooflineWallTopSegments),width, rearDepth + frontDepth, peakHeight);
            return dwelling;
        }

        /// <summary>
        /// One group of four lines: a gutter, a ridge, a second line labelled nok at gutter height,
        /// and a lower gutter. The main roof is symmetric over y 0 to 8000. The extension slope
        /// falls 6000 - 4600 = 1400 over 2740, about 0.51 per millimetre, against 3500 over 4000
        /// for the main slopes.
        /// </summary>
        public static DwellingWithExpectedDimensions Terraced07_SaltboxRoofFullWidthRearDifferentPitch(InstanceDefaults defaults,
            GridConstructionCreator gridConstructionCreator, DhInstantiesModel buildingModel, DhModel searchModel)
        {
            var width = 5700.0;
            // This depth places both the ridge at depth / 2 = 4000 and the kink line at y = 8000.
            var depth = 8000.0;
            // The extension's gutter lies at depth + extensionDepth = 10740.
            var extensionDepth = 2740.0;
            // This is the z of the extension's gutter, 1400 below the kink line.
            var extensionHeight = 4600.0;
            var midHeight = 6000.0;
            // This is the ridge z and also the expected height.
            var peakHeight = 9500.0;

            // The second "nok" at midHeight on y = 8000 is the kink where the main rear slope
            // meets the flatter extension slope. It runs down to the gutter at 4600 on y = 10740.
            var rooflineWallTopSegments = new DhRoofPolylineInputData[][]
            {
                new DhRoofPolylineInputData[]
                {
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(0, 0, midHeight), new DhGePunt(width, 0, midHeight) })),
                    new DhRoofPolylineInputData("nok", new DhGePolylijn(new[] { new DhGePunt(0, depth / 2, peakHeight), new DhGePunt(width, depth / 2, peakHeight) })),
                    new DhRoofPolylineInputData("nok", new DhGePolylijn(new[] { new DhGePunt(0, depth, midHeight), new DhGePunt(width, depth, midHeight) })),
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(0, depth + extensionDepth, extensionHeight), new DhGePunt(width, depth + extensionDepth, extensionHeight) })),
                }
            };
            // This override list is built but not passed to CreateDwellingFromRooflines below.
            var roofspecifications = new List<DwellingConstructionRoofOverride>
            {
                new DwellingConstructionRoofOverride(
                    orientation: RoofOrientation.Front,
                    sloopedDormerBuildingPart: null,
                    isSkylightOnPartOfRoof: false, // dakraam 1
                    skylightBuildingPart: DhInstanceCreator.InstantiateSkylightBuildingPart(buildingModel, searchModel),
                    chimneyBuildingPart: DhInstanceCreator.InstantiateChimney1Part(buildingModel, searchModel))
            };

            // The expected depth is 8000 + 2740 = 10740.
            var dwelling = new DwellingWithExpectedDimensions(gridConstructionCreator.CreateDwellingFromRooflines(defaults, buildingModel, searchModel, rooflineWallTopSegments),width, depth + extensionDepth, peakHeight);
            // Nothing is added after CreateDwellingFromRooflines.
            return dwelling;
        }

        /// <summary>
        /// The low front section has its own slope. It rises from 4600 at y = 0 to 6000 at y =
        /// 4000, 1400 over 4000, meeting the main front gutter line at the same z and y.
        /// </summary>
        public static DwellingWithExpectedDimensions Terraced08_SaltboxRoofHalfWidthFrontDifferentPitch(InstanceDefaults defaults,
            GridConstructionCreator gridConstructionCreator, DhInstantiesModel buildingModel, DhModel searchModel)
        {
            var width = 5700.0;
            var frontWidth = 3000.0;
            // The front section's ridge line and the main front gutter both lie at this y.
            var frontDepth = 4000.0;
            var rearDepth = 10000.0;
            // The front slope rises from this z to midHeight, 6000 - 4600 = 1400.
            var frontHeight = 4600.0;
            var midHeight = 6000.0;
            // The main slopes rise 3500 over 5000. The main ridge lies at 4000 + 5000 = 9000.
            var peakHeight = 9500.0;

            // The front section now has its own ridge at midHeight on y = 4000, so its slope runs
            // from 4600 up to 6000. Beside it, the main front gutter is the 3000 to 5700 piece.
            var rooflineWallTopSegments = new DhRoofPolylineInputData[][]
            {
                new DhRoofPolylineInputData[]
                {
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(0, 0, frontHeight), new DhGePunt(frontWidth, 0, frontHeight) })),
                    new DhRoofPolylineInputData("nok", new DhGePolylijn(new[] { new DhGePunt(0, frontDepth, midHeight), new DhGePunt(frontWidth, frontDepth, midHeight) })),
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(frontWidth, frontDepth, midHeight), new DhGePunt(width, frontDepth, midHeight) })),
                    new DhRoofPolylineInputData("nok", new DhGePolylijn(new[] { new DhGePunt(0, frontDepth + rearDepth / 2, peakHeight), new DhGePunt(width, frontDepth + rearDepth / 2, peakHeight) })),
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(0, frontDepth + rearDepth, midHeight), new DhGePunt(width, frontDepth + rearDepth, midHeight) }))
                },
            };
            // The expected depth is 10000 + 4000 = 14000.
            var dwelling = new DwellingWithExpectedDimensions(gridConstructionCreator.CreateDwellingFromRooflines(defaults, buildingModel, searchModel, rooflineWallTopSegments),width, rearDepth + frontDepth, peakHeight);
            return dwelling;
        }

        /// <summary>
        /// Combines a low front section that has its own slope with a mirrored low rear section
        /// that has its own ridge. The main roof sits between them.
        /// </summary>
        public static DwellingWithExpectedDimensions Terraced09_SaltboxRoofHalfWidthFrontAndRearComplex(InstanceDefaults defaults,
            GridConstructionCreator gridConstructionCreator, DhInstantiesModel buildingModel, DhModel searchModel)
        {
            var width = 5700.0;
            var frontWidth = 3000.0;
            // The front section's slope ends at this y, where its ridge line at 6000 meets the
            // main front gutter.
            var frontDepth = 2740.0;
            // The main gutters lie at y = 2740 and 2740 + 8000 = 10740. The main ridge lies at
            // 6740.
            var mainDepth = 8000.0;
            // Both low gutters use this z, at y = 0 and y = 13480.
            var frontHeight = 4600.0;
            var midHeight = 6000.0;
            // The main slopes rise 3500 over 4000. This 3500 is also the divisor in rearPeakDepth.
            var peakHeight = 9500.0;

            // This is the y of the rear low section's ridge, halfway in height between 4600 and
            // 6000. Worked example: 2740 + 8000 + (6000 - 4600) / 2 / 3500 × 4000 = 10740 + 0.2 ×
            // 4000 = 11540.
            var rearPeakDepth = frontDepth + mainDepth + (midHeight - frontHeight) / 2 / (peakHeight - midHeight) * (mainDepth / 2);

            // The rear low section's ridge line sits at z = (4600 + 6000) / 2 = 5300 over x 0 to
            // 3000. The short main rear gutter covers x 3000 to 5700.
            var rooflineWallTopSegments = new DhRoofPolylineInputData[][]
            {
                new DhRoofPolylineInputData[]
                {
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(0, 0, frontHeight), new DhGePunt(frontWidth, 0, frontHeight) })),
                    new DhRoofPolylineInputData("nok", new DhGePolylijn(new[] { new DhGePunt(0, frontDepth, midHeight), new DhGePunt(frontWidth, frontDepth, midHeight) })),
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(frontWidth, frontDepth, midHeight), new DhGePunt(width, frontDepth, midHeight) })),
                    new DhRoofPolylineInputData("nok", new DhGePolylijn(new[] { new DhGePunt(0, frontDepth + mainDepth / 2, peakHeight), new DhGePunt(width, frontDepth + mainDepth / 2, peakHeight) })),
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(frontWidth, frontDepth + mainDepth, midHeight), new DhGePunt(width, frontDepth + mainDepth, midHeight) })),
                    new DhRoofPolylineInputData("nok", new DhGePolylijn(new[] { new DhGePunt(0, rearPeakDepth, (frontHeight + midHeight) / 2), new DhGePunt(frontWidth, rearPeakDepth, (frontHeight + midHeight) / 2) })),
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(0, 2 * frontDepth + mainDepth, frontHeight), new DhGePunt(frontWidth, 2 * frontDepth + mainDepth, frontHeight) }))
                },
            };
            // The expected depth is 8000 + 2 × 2740 = 13480.
            var dwelling = new DwellingWithExpectedDimensions(gridConstructionCreator.CreateDwellingFromRooflines(defaults, buildingModel, searchModel, rooflineWallTopSegments), width, mainDepth + 2 * frontDepth, peakHeight);
            // Nothing is added after the call.
            return dwelling;
        }

        /// <summary>
        /// The low section is centred as in Terraced06_SaltboxRoofHalfWidthFrontCenter. It has its
        /// own ridge line at 6000 on y = 4000, spanning x 1350 to 4350 between the two side pieces
        /// of the main front gutter on that same line.
        /// </summary>
        public static DwellingWithExpectedDimensions Terraced10_SaltboxRoofHalfWidthFrontCenterDifferentPitch(InstanceDefaults defaults,
            GridConstructionCreator gridConstructionCreator, DhInstantiesModel buildingModel, DhModel searchModel)
        {
            var width = 5700.0;
            var frontWidth = 3000.0;
            // The centred ridge line and both side gutter pieces lie on this y.
            var frontDepth = 4000.0;
            var rearDepth = 10000.0;
            // The centred section rises from this z to 6000, 1800 over 4000.
            var frontHeight = 4200.0;
            var midHeight = 6000.0;
            var peakHeight = 9500.0;

            // Six lines in one group: the centred low gutter, the left gutter piece, the centred
            // ridge, the right gutter piece, the main ridge and the rear gutter.
            var rooflineWallTopSegments = new DhRoofPolylineInputData[][]
            {
                new DhRoofPolylineInputData[] // voor en middenvlakken
                {
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt((width-frontWidth)/2, 0, frontHeight), new DhGePunt((width+frontWidth)/2, 0, frontHeight) })),
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(0, frontDepth, midHeight), new DhGePunt((width-frontWidth)/2, frontDepth, midHeight) })),
                    new DhRoofPolylineInputData("nok", new DhGePolylijn(new[] { new DhGePunt((width-frontWidth)/2, frontDepth, midHeight), new DhGePunt((width+frontWidth)/2, frontDepth, midHeight) })),
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt((width+frontWidth)/2, frontDepth, midHeight), new DhGePunt(width, frontDepth, midHeight) })),
                    new DhRoofPolylineInputData("nok", new DhGePolylijn(new[] { new DhGePunt(0, frontDepth + rearDepth/2, peakHeight), new DhGePunt(width, frontDepth + rearDepth/2, peakHeight) })),
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(0, frontDepth + rearDepth, midHeight), new DhGePunt(width, frontDepth + rearDepth, midHeight) }))
                },
            };

            // The expected depth is 10000 + 4000 = 14000. The expected height is the main ridge at
            // 9500.
            var dwelling = new DwellingWithExpectedDimensions(gridConstructionCreator.CreateDwellingFromRooflines(defaults, buildingModel, searchModel, rooflineWallTopSegments), width, rearDepth + frontDepth, peakHeight);
            return dwelling;
        }


        /// <summary>
        /// The main roof is a symmetric gable shifted back to start at y = 1500. In front of it a
        /// right-side extension over x 2700 to 5700 rises from a gutter at 2600 on y = 0 to a ridge
        /// at 3200 on y = 1500, where the main front gutter lies.
        /// </summary>
        public static DwellingWithExpectedDimensions Terraced11_SideGableRoofWithExtension( InstanceDefaults defaults, GridConstructionCreator gridConstructionCreator, 
            DhInstantiesModel buildingModel, DhModel searchModel)
        {
            var width = 5700.0;
            var depth = 10000.0;
            var midHeight = 6000.0;
            var peakHeight = 9500.0;
            // The extension starts at x = width - 3000 = 2700 and ends at the right edge.
            var extensionWidth = 3000.0;
            // The extension's ridge and the main front gutter both lie at this y.
            var extensionDepth = 1500.0;
            // The extension slope rises 3200 - 2600 = 600 over 1500.
            var extensionPeakHeight = 3200.0;
            var extensionHeight = 2600.0;

            // The main building is shifted back by the extension depth, so its front gutter lies
            // at y = 1500 and its rear gutter at 11500.
            var rooflineWallTopSegments = new DhRoofPolylineInputData[][]
            {
                new DhRoofPolylineInputData[] // 1. Hoofdgebouw
                {
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(0, extensionDepth, midHeight), new DhGePunt(width, extensionDepth, midHeight) })),
                    new DhRoofPolylineInputData("nok", new DhGePolylijn(new[] { new DhGePunt(0, extensionDepth + depth / 2, peakHeight), new DhGePunt(width, extensionDepth + depth / 2, peakHeight) })),
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(0, extensionDepth + depth, midHeight), new DhGePunt(width, extensionDepth + depth, midHeight) }))
                },
                new DhRoofPolylineInputData[] // 2. Uitbouw voorgevel rechts
                {
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(width - extensionWidth, 0, extensionHeight), new DhGePunt(width, 0, extensionHeight) })),
                    new DhRoofPolylineInputData("nok", new DhGePolylijn(new[] { new DhGePunt(width - extensionWidth, extensionDepth, extensionPeakHeight), new DhGePunt(width, extensionDepth, extensionPeakHeight) }))
                }
            };
            // The expected depth is 10000 + 1500 = 11500.
            var dwelling = new DwellingWithExpectedDimensions(gridConstructionCreator.CreateDwellingFromRooflines(defaults, buildingModel, searchModel, rooflineWallTopSegments), width, depth + extensionDepth, peakHeight);
            // The expected height is the main ridge at 9500, not the extension ridge at 3200.
            return dwelling;
        }

        /// <summary>
        /// Like Terraced11_SideGableRoofWithExtension, but the extension spans the full width, x 0
        /// to 5700, so there is no extensionWidth.
        /// </summary>
        public static DwellingWithExpectedDimensions Terraced12_SideGableRoofWithExtensionAndOverhang(InstanceDefaults defaults,
            GridConstructionCreator gridConstructionCreator, DhInstantiesModel buildingModel, DhModel searchModel)
        {
            var width = 5700.0;
            var depth = 10000.0;
            var midHeight = 6000.0;
            var peakHeight = 9500.0;
            // The extension's ridge and the main front gutter both lie at y = 1500.
            var extensionDepth = 1500.0;
            var extensionPeakHeight = 3200.0;
            // The extension slope rises 600 over 1500, as in Terraced11.
            var extensionHeight = 2600.0;

            // Both groups' lines run x 0 to 5700.
            var rooflineWallTopSegments = new DhRoofPolylineInputData[][]
            {
                new DhRoofPolylineInputData[] // 1. Hoofdgebouw
                {
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(0, extensionDepth, midHeight), new DhGePunt(width, extensionDepth, midHeight) })),
                    new DhRoofPolylineInputData("nok", new DhGePolylijn(new[] { new DhGePunt(0, extensionDepth + depth / 2, peakHeight), new DhGePunt(width, extensionDepth + depth / 2, peakHeight) })),
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(0, extensionDepth + depth, midHeight), new DhGePunt(width, extensionDepth + depth, midHeight) }))
                },
                new DhRoofPolylineInputData[] // 2. Uitbouw over de volle breedte
                {
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(0, 0, extensionHeight), new DhGePunt(width, 0, extensionHeight) })),
                    new DhRoofPolylineInputData("nok", new DhGePolylijn(new[] { new DhGePunt(0, extensionDepth, extensionPeakHeight), new DhGePunt(width, extensionDepth, extensionPeakHeight) }))
                }
            };
            // The expected depth is 10000 + 1500 = 11500.
            var dwelling = new DwellingWithExpectedDimensions(gridConstructionCreator.CreateDwellingFromRooflines(defaults, buildingModel, searchModel, rooflineWallTopSegments), width, depth + extensionDepth, peakHeight);
            return dwelling;
        }

        /// <summary>
        /// The main gable is shifted back by bayDepth. In front of it, three gutters at 2600
        /// outline a bay window whose front is narrower than its back.
        /// </summary>
        public static DwellingWithExpectedDimensions Terraced13_SideGableRoofWithBayWindow(InstanceDefaults defaults,
            GridConstructionCreator gridConstructionCreator, DhInstantiesModel buildingModel, DhModel searchModel)
        {
            var width = 5700.0;
            var depth = 10000.0;
            var midHeight = 6000.0;
            var peakHeight = 9500.0;
            // The bay is 3000 wide where it meets the main front gutter line, y = 1500.
            var bayWidth = 3000.0;
            // The bay's front edge is 2000 wide, leaving (3000 - 2000) / 2 = 500 on each side for
            // the slanted gutters.
            var bayFrontWidth = 2000.0;
            var bayDepth = 1500.0;
            // The bay starts at x = 2400. Worked example: its front edge runs from 2400 + 500 =
            // 2900 to 2900 + 2000 = 4900, and its back ends at 2400 + 3000 = 5400.
            var bayDistance = 2400.0;
            // All three bay gutters use this z. The bay group has no ridge.
            var bayHeight = 2600.0;

            // The slanted gutters run from (2400, 1500) to (2900, 0) and from (4900, 0) to (5400,
            // 1500).
            var rooflineWallTopSegments = new DhRoofPolylineInputData[][]
            {
                new DhRoofPolylineInputData[] // 1. Hoofdgebouw
                {
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(0, bayDepth, midHeight), new DhGePunt(width, bayDepth, midHeight) })),
                    new DhRoofPolylineInputData("nok", new DhGePolylijn(new[] { new DhGePunt(0, bayDepth + depth / 2, peakHeight), new DhGePunt(width, bayDepth + depth / 2, peakHeight) })),
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(0, bayDepth + depth, midHeight), new DhGePunt(width, bayDepth + depth, midHeight) }))
                },
                new DhRoofPolylineInputData[] // 2. Erkervlak voorgevel
                {
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(bayDistance, bayDepth, bayHeight), new DhGePunt(bayDistance + (bayWidth - bayFrontWidth)/2, 0, bayHeight) })),
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(bayDistance + (bayWidth - bayFrontWidth)/2, 0, bayHeight), new DhGePunt(bayDistance + (bayWidth - bayFrontWidth)/2 + bayFrontWidth, 0, bayHeight) })),
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(bayDistance + (bayWidth - bayFrontWidth)/2 + bayFrontWidth, 0, bayHeight), new DhGePunt(bayDistance + bayWidth, bayDepth, bayHeight) }))
                }
            };
            // The expected depth is 10000 + 1500 = 11500.
            var dwelling = new DwellingWithExpectedDimensions(gridConstructionCreator.CreateDwellingFromRooflines(defaults, buildingModel, searchModel, rooflineWallTopSegments), width, depth + bayDepth, peakHeight);
            // The expected height is the main ridge at 9500.
            return dwelling;
        }

        /// <summary>
        /// The gable is rotated compared with Terraced01_SideGableRoof. The gutters run along y at
        /// x = 0 and x = 5700, and the ridge runs at x = 2850.
        /// </summary>
        public static DwellingWithExpectedDimensions Terraced14_FrontGableRoof(InstanceDefaults defaults,
            GridConstructionCreator gridConstructionCreator, DhInstantiesModel buildingModel, DhModel searchModel)
        {
            // width / 2 = 2850 places the ridge, so each slope rises 3500 over 2850.
            var width = 5700.0;
            var depth = 10000.0;
            var midHeight = 6000.0;
            // This is the ridge z and also the expected height.
            var peakHeight = 9500.0;

            // The gutters run along y and the ridge at x = 2850, so the gables face front and rear
            // rather than the sides.
            var rooflineWallTopSegments = new DhRoofPolylineInputData[][]
            {
                new DhRoofPolylineInputData[] // 1. Voorgevel (positieve Y)
                {
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(0, 0, midHeight), new DhGePunt(0, depth, midHeight) })),
                    new DhRoofPolylineInputData("nok", new DhGePolylijn(new[] { new DhGePunt(width/2, 0, peakHeight), new DhGePunt(width/2, depth, peakHeight) })),
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(width, 0, midHeight), new DhGePunt(width, depth, midHeight) }))
                }
            };
            // The expected width and depth stay 5700 and 10000 although the roof lines now run
            // along y.
            var dwelling = new DwellingWithExpectedDimensions(gridConstructionCreator.CreateDwellingFromRooflines(defaults, buildingModel, searchModel, rooflineWallTopSegments), width, depth, peakHeight);
            return dwelling;
        }

        /// <summary>
        /// The main ridge runs across the full width at y = 5000. A cross ridge runs at x = 2850
        /// from y = 0 to 5000, at the same 9500, so the two ridges meet at (2850, 5000).
        /// </summary>
        public static DwellingWithExpectedDimensions Terraced15_CrossedGableRoofSameHeight(InstanceDefaults defaults,
            GridConstructionCreator gridConstructionCreator, DhInstantiesModel buildingModel, DhModel searchModel)
        {
            var width = 5700.0;
            var depth = 10000.0;
            var midHeight = 6000.0;
            // Both ridges use this z.
            var peakHeight = 9500.0;
            // This 1 mm is a tiny gutter step at the front corners. It lets the cross gable start
            // at the front edge and still join the main front gutters.
            var goolinteriorDepth = 1.0;

            // The front is given as four 1 mm gutter pieces near the corners: two along x on y = 1
            // and two along y at x = 1 and x = 5699. The rear gutter runs the full width.
            var rooflineWallTopSegments = new DhRoofPolylineInputData[][]
            {
                new DhRoofPolylineInputData[] // 1. Voorgevel (positieve Y)
                {
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(0, goolinteriorDepth, midHeight), new DhGePunt(goolinteriorDepth, goolinteriorDepth, midHeight) })),
                    new DhRoofPolylineInputData("goot",  new DhGePolylijn(new[] { new DhGePunt(width - goolinteriorDepth, goolinteriorDepth, midHeight), new DhGePunt(width, goolinteriorDepth, midHeight) })),
                    new DhRoofPolylineInputData("nok", new DhGePolylijn(new[] { new DhGePunt(0, depth / 2, peakHeight), new DhGePunt(width, depth / 2, peakHeight) })),
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(0, depth, midHeight), new DhGePunt(width, depth, midHeight) })),
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(goolinteriorDepth, 0, midHeight), new DhGePunt(goolinteriorDepth, goolinteriorDepth, midHeight) })),
                    new DhRoofPolylineInputData("nok", new DhGePolylijn(new[] { new DhGePunt(width/2, 0, peakHeight), new DhGePunt(width/2, depth/2, peakHeight) })),
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(width - goolinteriorDepth, 0,  midHeight), new DhGePunt(width - goolinteriorDepth, goolinteriorDepth, midHeight) }))
                }
            };

            // The expected height is the shared ridge height, 9500.
            var dwelling = new DwellingWithExpectedDimensions(gridConstructionCreator.CreateDwellingFromRooflines(defaults, buildingModel, searchModel, rooflineWallTopSegments), width, depth, peakHeight);
            return dwelling;
        }

        /// <summary>
        /// Like Terraced15_CrossedGableRoofSameHeight, but the main ridge is raised to 10000 while
        /// the cross ridge stays at 9500.
        /// </summary>
        public static DwellingWithExpectedDimensions Terraced16_CrossedGableRoofDifferentHeights(InstanceDefaults defaults,
            GridConstructionCreator gridConstructionCreator, DhInstantiesModel buildingModel, DhModel searchModel)
        {
            var width = 5700.0;
            var depth = 10000.0;
            var midHeight = 6000.0;
            var peakHeight = 9500.0;
            // With the main ridge at 10000, the main front slope reaches 9500 at y = (9500 - 6000)
            // / (10000 - 6000) × 5000 = 0.875 × 5000 = 4375. That is the end point given to the
            // cross ridge.
            var mainPeakHeight = 10000.0;
            // The 1 mm corner gutter pieces are the same as in Terraced15.
            var goolinteriorDepth = 1.0;

            // lengte van de dwarsnok, berekend met gelijkvormige driehoeken
            var crossPeakDepth = (peakHeight - midHeight) / (mainPeakHeight - midHeight) * (depth / 2);

            // The cross ridge is the only line whose end y depends on crossPeakDepth. All other
            // lines are the same as in Terraced15 except the main ridge z.
            var rooflineWallTopSegments = new DhRoofPolylineInputData[][]
            {
                new DhRoofPolylineInputData[] // 1. Voorgevel (positieve Y)
                {
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(0, goolinteriorDepth, midHeight), new DhGePunt(goolinteriorDepth, goolinteriorDepth, midHeight) })), 
                    new DhRoofPolylineInputData("goot",  new DhGePolylijn(new[] { new DhGePunt(width - goolinteriorDepth, goolinteriorDepth, midHeight), new DhGePunt(width, goolinteriorDepth, midHeight) })),
                    new DhRoofPolylineInputData("nok", new DhGePolylijn(new[] { new DhGePunt(0, depth / 2, mainPeakHeight), new DhGePunt(width, depth / 2, mainPeakHeight) })),
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(0, depth, midHeight), new DhGePunt(width, depth, midHeight) })),
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(goolinteriorDepth, 0, midHeight), new DhGePunt(goolinteriorDepth, goolinteriorDepth, midHeight) })),
                    new DhRoofPolylineInputData("nok", new DhGePolylijn(new[] { new DhGePunt(width/2, 0, peakHeight), new DhGePunt(width/2, crossPeakDepth, peakHeight) })),
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(width - goolinteriorDepth, 0,  midHeight), new DhGePunt(width - goolinteriorDepth, goolinteriorDepth, midHeight) }))
                }
            };

            // The expected height is the main ridge 10000, not the cross ridge.
            var dwelling = new DwellingWithExpectedDimensions(gridConstructionCreator.CreateDwellingFromRooflines(defaults, buildingModel, searchModel, rooflineWallTopSegments), width, depth, mainPeakHeight);
            // Nothing is added after the call.
            return dwelling;
        }

        /// <summary>
        /// Like Terraced16_CrossedGableRoofDifferentHeights, but every main-roof y is shifted back
        /// by 500, so the cross gable runs out in front of it.
        /// </summary>
        public static DwellingWithExpectedDimensions Terraced17_ExtendingCrossedGableRoofDifferentHeights(InstanceDefaults defaults,
            GridConstructionCreator gridConstructionCreator, DhInstantiesModel buildingModel, DhModel searchModel)
        {
            var width = 5700.0;
            var depth = 10000.0;
            var midHeight = 6000.0;
            var peakHeight = 9500.0;
            // The main ridge at 10000 is the expected height.
            var mainPeakHeight = 10000.0;
            // With 500 instead of 1 mm, the cross gable sticks out 500 in front of the main
            // building, which starts at y = 500.
            var goolinteriorDepth = 500.0;

            // Worked example: 500 + 0.875 × 5000 = 4875, the 4375 of
            // Terraced16_CrossedGableRoofDifferentHeights shifted by the 500 offset.
            var crossPeakDepth = goolinteriorDepth + (peakHeight - midHeight) / (mainPeakHeight - midHeight) * (depth / 2);

            // The main front gutter pieces lie on y = 500, the main ridge on 5500 and the rear
            // gutter on 10500. The corner pieces now run 500 in each direction.
            var rooflineWallTopSegments = new DhRoofPolylineInputData[][]
            {
                new DhRoofPolylineInputData[] // 1. Voorgevel (positieve Y)
                {
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(0, goolinteriorDepth, midHeight), new DhGePunt(goolinteriorDepth, goolinteriorDepth, midHeight) })),
                    new DhRoofPolylineInputData("goot",  new DhGePolylijn(new[] { new DhGePunt(width - goolinteriorDepth, goolinteriorDepth, midHeight), new DhGePunt(width, goolinteriorDepth, midHeight) })),
                    new DhRoofPolylineInputData("nok", new DhGePolylijn(new[] { new DhGePunt(0, goolinteriorDepth + depth / 2, mainPeakHeight), new DhGePunt(width, goolinteriorDepth + depth / 2, mainPeakHeight) })),
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(0, goolinteriorDepth + depth, midHeight), new DhGePunt(width, goolinteriorDepth + depth, midHeight) })),
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(goolinteriorDepth, 0, midHeight), new DhGePunt(goolinteriorDepth, goolinteriorDepth, midHeight) })),
                    new DhRoofPolylineInputData("nok", new DhGePolylijn(new[] { new DhGePunt(width/2, 0, peakHeight), new DhGePunt(width/2, crossPeakDepth, peakHeight) })),
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(width - goolinteriorDepth, 0,  midHeight), new DhGePunt(width - goolinteriorDepth, goolinteriorDepth, midHeight) }))
                }
            };

            // The expected depth is 10000 + 500 = 10500.
            var dwelling = new DwellingWithExpectedDimensions(gridConstructionCreator.CreateDwellingFromRooflines(defaults, buildingModel, searchModel, rooflineWallTopSegments), width, depth + goolinteriorDepth, mainPeakHeight);
            // Nothing is added after the call.
            return dwelling;
        }

        /// <summary>
        /// One group of four lines along y: gutters at 6000 on x = 0 and x = 5700, and two ridges
        /// at 8800.
        /// </summary>
        public static DwellingWithExpectedDimensions Terraced18_TrapezoidRoof(InstanceDefaults defaults,
            GridConstructionCreator gridConstructionCreator, DhInstantiesModel buildingModel, DhModel searchModel)
        {
            var width =     5700.0;
            // (5700 - 3700) / 2 = 1000 places the left ridge at x = 1000 and the right ridge at
            // 4700.
            var frontwidth= 3700.0;
            var depth =     10000.0;
            var eaveHeight= 6000.0;
            // Each slope rises 8800 - 6000 = 2800 over 1000. This z is also the expected height.
            var peakHeight= 8800.0;


            // Two parallel ridges at 8800 enclose a flat top from x = 1000 to 4700, 3700 wide.
            var rooflineWallTopSegments = new DhRoofPolylineInputData[][]
            {
                new DhRoofPolylineInputData[]
                {
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(0, 0, eaveHeight), new DhGePunt(0, depth, eaveHeight) })),
                    new DhRoofPolylineInputData("nok", new DhGePolylijn(new[] { new DhGePunt((width - frontwidth) / 2, 0, peakHeight), new DhGePunt((width - frontwidth) / 2, depth, peakHeight) })),
                    new DhRoofPolylineInputData("nok", new DhGePolylijn(new[] { new DhGePunt((width + frontwidth) / 2, 0, peakHeight), new DhGePunt((width + frontwidth) / 2, depth, peakHeight) })),
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(width, 0, eaveHeight), new DhGePunt(width, depth, eaveHeight) }))
                }
            };


            // The Flat override targets the flat top between the two ridges, and the Left override
            // the left slope.
            var roofspecifications = new List<DwellingConstructionRoofOverride>
            {
                new DwellingConstructionRoofOverride(
                    orientation: RoofOrientation.Flat,
                    sloopedDormerBuildingPart: null,
                    isSkylightOnPartOfRoof: false, 
                    skylightBuildingPart: null,
                    chimneyBuildingPart: DhInstanceCreator.InstantiateChimney2Part(buildingModel, searchModel)
                    ),
                new DwellingConstructionRoofOverride(
                    orientation: RoofOrientation.Left,
                    sloopedDormerBuildingPart: null,
                    isSkylightOnPartOfRoof: false,
                    skylightBuildingPart: DhInstanceCreator.InstantiateSkylightLargeBuildingPart(buildingModel, searchModel),
                    chimneyBuildingPart: null
                    ),
            };

            // Both overrides are passed as the fifth argument.
            var dwelling = new DwellingWithExpectedDimensions(gridConstructionCreator.CreateDwellingFromRooflines(defaults, buildingModel, searchModel, rooflineWallTopSegments, roofspecifications.ToArray()), width, depth, peakHeight);
            return dwelling;
        }

        /// <summary>
        /// All lines run along y. Gutters at 6000 lie on x = 0 and 5700, break lines at 8000 lie
        /// 500 in from each side, and the ridge at 9000 lies at x = 2850.
        /// </summary>
        public static DwellingWithExpectedDimensions Terraced19_FrontMansardRoof(InstanceDefaults defaults,
            GridConstructionCreator gridConstructionCreator, DhInstantiesModel buildingModel, DhModel searchModel)
        {
            var width = 5700.0;
            var depth = 10000.0;
            var midHeight = 6000.0;
            // Each outer slope rises 8000 - 6000 = 2000 over 500.
            var peakHeight02 = 8000.0;
            // Each inner slope rises 9000 - 8000 = 1000 over 2850 - 500 = 2350. This z is also the
            // expected height.
            var peakHeight = 9000.0;
            // The break lines lie at x = 500 and x = 5700 - 500 = 5200.
            var goolinteriorDepth = 500.0;

            // Two break lines at 8000, 500 in from each side, and a ridge at 9000 make a mansard
            // profile across the width.
            var rooflineWallTopSegments = new DhRoofPolylineInputData[][]
            {
                new DhRoofPolylineInputData[] // 1. Voorgevel (positieve Y)
                {
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(0, 0, midHeight), new DhGePunt(0, depth, midHeight) })),
                    new DhRoofPolylineInputData("nok",  new DhGePolylijn(new[] { new DhGePunt(goolinteriorDepth, 0, peakHeight02), new DhGePunt(goolinteriorDepth, depth, peakHeight02) })),
                    new DhRoofPolylineInputData("nok", new DhGePolylijn(new[] { new DhGePunt(width/2, 0, peakHeight), new DhGePunt(width/2, depth, peakHeight) })),
                    new DhRoofPolylineInputData("nok", new DhGePolylijn(new[] { new DhGePunt(width - goolinteriorDepth, 0,  peakHeight02), new DhGePunt(width - goolinteriorDepth, depth, peakHeight02) })),
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(width, 0, midHeight), new DhGePunt(width, depth, midHeight) })),
                }
            };

            // Nothing is added after the call.
            var dwelling = new DwellingWithExpectedDimensions(gridConstructionCreator.CreateDwellingFromRooflines(defaults, buildingModel, searchModel, rooflineWallTopSegments), width, depth, peakHeight);
            return dwelling;
        }

        /// <summary>
        /// The same mansard profile as Terraced19_FrontMansardRoof, turned to run across the depth.
        /// All five lines run along x.
        /// </summary>
        public static DwellingWithExpectedDimensions Terraced20_SideMansardRoof(InstanceDefaults defaults,
            GridConstructionCreator gridConstructionCreator, DhInstantiesModel buildingModel, DhModel searchModel)
        {
            var width = 5700.0;
            var depth = 10000.0;
            var midHeight = 6000.0;
            // The break lines at 8000 lie on y = 500 and y = 9500. Each outer slope rises 2000
            // over 500.
            var peakHeight01 = 8000.0;
            // Each inner slope rises 9500 - 8000 = 1500 over 5000 - 500 = 4500.
            var peakHeight = 9500.0;
            var goolinteriorDepth = 500.0;

            // The lines are listed in order of increasing y.
            var rooflineWallTopSegments = new DhRoofPolylineInputData[][]
            {
                new DhRoofPolylineInputData[] // 1. Voorgevel (positieve Y)
                {
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(0, 0, midHeight), new DhGePunt(width, 0, midHeight) })),
                    new DhRoofPolylineInputData("nok",  new DhGePolylijn(new[] { new DhGePunt(0, goolinteriorDepth, peakHeight01), new DhGePunt(width, goolinteriorDepth, peakHeight01) })),
                    new DhRoofPolylineInputData("nok", new DhGePolylijn(new[] { new DhGePunt(0, depth / 2, peakHeight), new DhGePunt(width, depth / 2, peakHeight) })),
                    new DhRoofPolylineInputData("nok",  new DhGePolylijn(new[] { new DhGePunt(0, depth - goolinteriorDepth, peakHeight01), new DhGePunt(width, depth - goolinteriorDepth, peakHeight01) })),
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(0, depth, midHeight), new DhGePunt(width, depth, midHeight) })),
                }
            };

            // The expected height is the ridge at 9500.
            var dwelling = new DwellingWithExpectedDimensions(gridConstructionCreator.CreateDwellingFromRooflines(defaults, buildingModel, searchModel, rooflineWallTopSegments), width, depth, peakHeight);
            return dwelling;
        }


        /// <summary>
        /// Two groups meet on y = 5000 at different ridge heights.
        /// </summary>
        public static DwellingWithExpectedDimensions Terraced21_OffsetPitchedRoof(InstanceDefaults defaults,
            GridConstructionCreator gridConstructionCreator, DhInstantiesModel buildingModel, DhModel searchModel)
        {
            var width = 5700.0;
            var depth = 10000.0;
            var midHeight = 6000.0;
            // The front plane rises 9000 - 6000 = 3000 over 5000.
            var peakHeight = 9000.0;
            // The rear plane rises 10200 - 6000 = 4200 over 5000.
            var peakHeight02 = 10200.0;

            // The front and rear planes are separate groups with ridges at 9000 and 10200 on the
            // same line y = 5000, which leaves a vertical step at the ridge.
            var rooflineWallTopSegments = new DhRoofPolylineInputData[][]
            {
                new DhRoofPolylineInputData[] // 1. Voorste dakvlak
                {
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(0, 0, midHeight), new DhGePunt(width, 0, midHeight) })),
                    new DhRoofPolylineInputData("nok",  new DhGePolylijn(new[] { new DhGePunt(0, depth / 2, peakHeight), new DhGePunt(width, depth / 2, peakHeight) }))
                },
                new DhRoofPolylineInputData[] // 2. Achterste dakvlak
                {
                    new DhRoofPolylineInputData("nok",  new DhGePolylijn(new[] { new DhGePunt(0, depth / 2, peakHeight02), new DhGePunt(width, depth / 2, peakHeight02) })),
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(0, depth, midHeight), new DhGePunt(width, depth, midHeight) })),
                }

            };

            // The expected height is the higher rear ridge, 10200.
            var dwelling = new DwellingWithExpectedDimensions(gridConstructionCreator.CreateDwellingFromRooflines(defaults, buildingModel, searchModel, rooflineWallTopSegments), width, depth, peakHeight02);
            // Nothing is added after the call.
            return dwelling;
        }

        /// <summary>
        /// A single group of two gutters and no ridge line.
        /// </summary>
        public static DwellingWithExpectedDimensions Terraced22_FlatRoof(InstanceDefaults defaults,
            GridConstructionCreator gridConstructionCreator, DhInstantiesModel buildingModel, DhModel searchModel)
        {
            var width = 5700.0;
            var depth = 10000.0;
            // Here peakHeight is the z of both gutters and also the expected height. There is no
            // ridge.
            var peakHeight = 9300.0;


            // Two gutters at the same height with no ridge give a flat roof at 9300.
            var rooflineWallTopSegments = new DhRoofPolylineInputData[][]
            {
                new DhRoofPolylineInputData[]
                {
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(0, 0, peakHeight), new DhGePunt(width, 0, peakHeight) })),
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(0, depth, peakHeight), new DhGePunt(width, depth, peakHeight) }))
                }
            };

            // The Flat override carries only a solar panel. Dormer, skylight and chimney are null.
            var roofspecifications = new List<DwellingConstructionRoofOverride>
            {
                new DwellingConstructionRoofOverride(
                    orientation: RoofOrientation.Flat,
                    sloopedDormerBuildingPart: null,
                    isSkylightOnPartOfRoof: false, // dakraam
                    skylightBuildingPart: null,
                    chimneyBuildingPart: null,
                    solarPanelBuildingPart: DhInstanceCreator.InstantiateSolarPanelPart(buildingModel, searchModel)
                    )
            };

            // The overrides are passed as the fifth argument.
            var dwelling = new DwellingWithExpectedDimensions(gridConstructionCreator.CreateDwellingFromRooflines(defaults, buildingModel, searchModel, rooflineWallTopSegments, roofspecifications.ToArray()), width, depth, peakHeight);
            return dwelling;
        }

        /// <summary>
        /// Two flat groups: the main roof at 9300 from y = 0 to 7000, and the rear part at 6000
        /// from y = 7000 to 10000.
        /// </summary>
        public static DwellingWithExpectedDimensions Terraced23_FlatRoofWithRearRoofTerrace2ndFloor(InstanceDefaults defaults,
            GridConstructionCreator gridConstructionCreator, DhInstantiesModel buildingModel, DhModel searchModel)
        {
            var width = 5700.0;
            var depth = 10000.0;
            // The two groups meet at y = 10000 - 3000 = 7000.
            var rearDepth = 3000.0;
            // The rear part sits 9300 - 6000 = 3300 below the main roof.
            var midHeight = 6000.0;
            var peakHeight = 9300.0;

            // The main flat roof at 9300 covers y 0 to 7000. A second flat roof at 6000 covers the
            // rear 3000 as a terrace.
            var rooflineWallTopSegments = new DhRoofPolylineInputData[][]
            {
                new DhRoofPolylineInputData[]
                {
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(0, 0, peakHeight), new DhGePunt(width, 0, peakHeight) })),
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(0, depth-rearDepth, peakHeight), new DhGePunt(width, depth-rearDepth, peakHeight) }))
                },
                new DhRoofPolylineInputData[]
                {
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(0, depth-rearDepth, midHeight), new DhGePunt(width, depth-rearDepth, midHeight) })),
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(0, depth, midHeight), new DhGePunt(width, depth, midHeight) }))
                }
            };
            // This override is built but not passed to the call below, which has no override
            // argument.
            var roofspecifications = new List<DwellingConstructionRoofOverride>
            {
               new DwellingConstructionRoofOverride(
                    orientation: RoofOrientation.Flat,
                    sloopedDormerBuildingPart: null,
                    isSkylightOnPartOfRoof: false,
                    skylightBuildingPart: null,
                    chimneyBuildingPart: DhInstanceCreator.InstantiateChimney2Part(buildingModel, searchModel)
                    )
            };

            // The expected height is the higher flat roof at 9300. The expected depth of 10000
            // spans both flat parts.
            var dwelling = new DwellingWithExpectedDimensions(gridConstructionCreator.CreateDwellingFromRooflines(defaults, buildingModel, searchModel, rooflineWallTopSegments, roofspecifications.ToArray()), width, depth, peakHeight);
            return dwelling;
        }

        /// <summary>
        /// Three flat groups, ordered front to back.
        /// </summary>
        public static DwellingWithExpectedDimensions Terraced24_FlatRoofWithFrontAndRearRoofTerrace(InstanceDefaults defaults,
            GridConstructionCreator gridConstructionCreator, DhInstantiesModel buildingModel, DhModel searchModel)
        {
            var width = 5700.0;
            var depth = 10000.0;
            // The main roof runs from y = 1500 to 10000 - 1500 = 8500.
            var terraceDepth = 1500.0;
            var midHeight = 6000.0;
            // This is the main roof's z and also the expected height. The terraces lie 3300 lower.
            var peakHeight = 9300.0;

            // Three flat groups: terraces at 6000 over the front and rear 1500, and the main roof
            // at 9300 from y = 1500 to 8500.
            var rooflineWallTopSegments = new DhRoofPolylineInputData[][]
            {
                new DhRoofPolylineInputData[]
                {
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(0, 0, midHeight), new DhGePunt(width, 0, midHeight) })),
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(0, terraceDepth, midHeight), new DhGePunt(width, terraceDepth, midHeight) }))
                },
                new DhRoofPolylineInputData[]
                {
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(0, terraceDepth, peakHeight), new DhGePunt(width, terraceDepth, peakHeight) })),
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(0, depth-terraceDepth, peakHeight), new DhGePunt(width, depth-terraceDepth, peakHeight) })),
                },
                new DhRoofPolylineInputData[]
                {
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(0, depth-terraceDepth, midHeight), new DhGePunt(width, depth-terraceDepth, midHeight) })),
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(0, depth, midHeight), new DhGePunt(width, depth, midHeight) }))
                }
            };
            // Nothing is added after the call.
            var dwelling = new DwellingWithExpectedDimensions(gridConstructionCreator.CreateDwellingFromRooflines(defaults, buildingModel, searchModel, rooflineWallTopSegments), width, depth, peakHeight);
            return dwelling;
        }

        /// <summary>
        /// Like Terraced23, with a main flat roof at 9300 over y 0 to 7000 and a rear flat part
        /// from y 7000 to 10000.
        /// </summary>
        public static DwellingWithExpectedDimensions Terraced25_FlatRoofWithRearRoofTerrace1stFloor(InstanceDefaults defaults,
            GridConstructionCreator gridConstructionCreator, DhInstantiesModel buildingModel, DhModel searchModel)
        {
            var width = 5700.0;
            var depth = 10000.0;
            // The groups meet at y = 7000.
            var rearDepth = 3000.0;
            // Here midHeight is 3000, so the rear terrace sits at first-floor level rather than at
            // 6000 as in Terraced23.
            var midHeight = 3000.0;
            // The rear part lies 9300 - 3000 = 6300 below the main roof.
            var peakHeight = 9300.0;

            // Both groups consist of two gutters and no ridge.
            var rooflineWallTopSegments = new DhRoofPolylineInputData[][]
            {
                new DhRoofPolylineInputData[] // dak
                {
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(0, 0, peakHeight), new DhGePunt(width, 0, peakHeight) })),
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(0, depth-rearDepth, peakHeight), new DhGePunt(width, depth-rearDepth, peakHeight) }))
                },
                new DhRoofPolylineInputData[]
                {
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(0, depth-rearDepth, midHeight), new DhGePunt(width, depth-rearDepth, midHeight) })),
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(0, depth, midHeight), new DhGePunt(width, depth, midHeight) }))
                }
            };

            // The expected height is 9300.
            var dwelling = new DwellingWithExpectedDimensions(gridConstructionCreator.CreateDwellingFromRooflines(defaults, buildingModel, searchModel, rooflineWallTopSegments), width, depth, peakHeight);
            return dwelling;
        }

        /// <summary>
        /// One group of a ridge line at y = 0 and a gutter at y = 10000.
        /// </summary>
        public static DwellingWithExpectedDimensions Terraced26_PitchedRoof(InstanceDefaults defaults,
            GridConstructionCreator gridConstructionCreator, DhInstantiesModel buildingModel, DhModel searchModel)
        {
            var width = 5700.0;
            var depth = 10000.0;
            // The plane falls 9300 - 7800 = 1500 over 10000.
            var midHeight = 7800.0;
            // This is the ridge z at the front and also the expected height.
            var peakHeight = 9300.0;

            // A ridge at the front and a gutter at the back with no second slope gives a single
            // mono-pitch plane falling from 9300 to 7800.
            var rooflineWallTopSegments = new DhRoofPolylineInputData[][]
            {
                new DhRoofPolylineInputData[]
                {
                    new DhRoofPolylineInputData("nok", new DhGePolylijn(new[] { new DhGePunt(0, 0, peakHeight), new DhGePunt(width, 0, peakHeight) })),
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(0, depth, midHeight), new DhGePunt(width, depth, midHeight) }))
                }
            };

            // Nothing is added after the call.
            var dwelling = new DwellingWithExpectedDimensions(gridConstructionCreator.CreateDwellingFromRooflines(defaults, buildingModel, searchModel, rooflineWallTopSegments), width, depth, peakHeight);
            return dwelling;
        }

        /// <summary>
        /// A mono-pitch roof over the front 7000 of the depth, with a terrace group behind it.
        /// </summary>
        public static DwellingWithExpectedDimensions Terraced27_PitchedRoofWithRoofTerrace(InstanceDefaults defaults,
            GridConstructionCreator gridConstructionCreator, DhInstantiesModel buildingModel, DhModel searchModel)
        {
            var width = 5700.0;
            var depth = 10000.0;
            // The plane falls 9300 - 7800 = 1500 over 7000.
            var midHeight = 7800.0;
            var peakHeight = 9300.0;
            // The mono-pitch plane stops at y = 10000 - 3000 = 7000.
            var terraceDepth = 3000.0;
            // The terrace gutters lie 7800 - 6000 = 1800 below the main gutter.
            var terraceHeight = 6000.0;

            // The mono-pitch plane stops at y = 7000. The terrace behind it is defined by gutters
            // running along y at the two side walls, at 6000.
            var rooflineWallTopSegments = new DhRoofPolylineInputData[][]
            {
                new DhRoofPolylineInputData[]
                {
                    new DhRoofPolylineInputData("nok", new DhGePolylijn(new[] { new DhGePunt(0, 0, peakHeight), new DhGePunt(width, 0, peakHeight) })),
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(0, depth-terraceDepth, midHeight), new DhGePunt(width, depth-terraceDepth, midHeight) }))
                },
                new DhRoofPolylineInputData[]
                {
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(0, depth-terraceDepth, terraceHeight), new DhGePunt(0, depth, terraceHeight) })),
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(width, depth-terraceDepth, terraceHeight), new DhGePunt(width, depth, terraceHeight) }))
                }
            };

            // The expected height is the front ridge at 9300.
            var dwelling = new DwellingWithExpectedDimensions(gridConstructionCreator.CreateDwellingFromRooflines(defaults, buildingModel, searchModel, rooflineWallTopSegments), width, depth, peakHeight);
            return dwelling;
        }

        /// <summary>
        /// Three groups, front to back: a terrace at 6000, a middle roof, and a terrace at 6000.
        /// </summary>
        public static DwellingWithExpectedDimensions Terraced28_ButterflyRoofWithFrontAndRearRoofTerrace(InstanceDefaults defaults,
            GridConstructionCreator gridConstructionCreator, DhInstantiesModel buildingModel, DhModel searchModel)
        {
            var width = 5700.0;
            var depth = 10000.0;
            // The middle roof runs from y = 1500 to 8500.
            var terraceDepth = 1500.0;
            var midHeight = 6000.0;
            // The middle gutters lie at 9800, and the middle line at 9300 lies at y = 5000. Each
            // half falls 500 over 3500.
            var peakHeight = 9800.0;
            // The middle line's z is passed as the expected height.
            var peakHeightLow = 9300.0;

            // Front and rear terraces at 6000. Between them the roof falls from gutters at 9800 to
            // a middle line at 9300, a valley marked as "nok".
            var rooflineWallTopSegments = new DhRoofPolylineInputData[][]
            {
                new DhRoofPolylineInputData[]
                {
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(0, 0, midHeight), new DhGePunt(width, 0, midHeight) })),
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(0, terraceDepth, midHeight), new DhGePunt(width, terraceDepth, midHeight) }))
                },
                new DhRoofPolylineInputData[]
                {
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(0, terraceDepth, peakHeight), new DhGePunt(width, terraceDepth, peakHeight) })),
                    new DhRoofPolylineInputData("nok", new DhGePolylijn(new[] { new DhGePunt(0, depth/2, peakHeightLow), new DhGePunt(width, depth/2, peakHeightLow) })),
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(0, depth-terraceDepth, peakHeight), new DhGePunt(width, depth-terraceDepth, peakHeight) }))
                },
                new DhRoofPolylineInputData[]
                {
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(0, depth-terraceDepth, midHeight), new DhGePunt(width, depth-terraceDepth, midHeight) })),
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(0, depth, midHeight), new DhGePunt(width, depth, midHeight) }))
                }
            };
            // The expected height is 9300, the middle line, although the gutters lie at 9800.
            var dwelling = new DwellingWithExpectedDimensions(gridConstructionCreator.CreateDwellingFromRooflines(defaults, buildingModel, searchModel, rooflineWallTopSegments), width, depth, peakHeightLow);
            // Nothing is added after the call.
            return dwelling;
        }

        /// <summary>
        /// Two groups: a gutter ring at 6000, and a sloped plane over x 1000 to 5700, y 0 to 6200.
        /// </summary>
        public static DwellingWithExpectedDimensions Terraced29_PitchedRoofWithSideAndRearRoofTerrace(InstanceDefaults defaults,
            GridConstructionCreator gridConstructionCreator, DhInstantiesModel buildingModel, DhModel searchModel)
        {
            var width = 5700.0;
            var depth = 10000.0;
            // The notch starts at x = 5700 - 4700 = 1000.
            var terraceWidth = 4700.0;
            // The notch ends at y = 6200. The ring continues from there to the rear at y = 10000.
            var terraceDepth = 6200.0;
            var midHeight = 6000.0;
            var eaveHeight = 7800.0;
            // In the second group, a ridge at 9300 along x = 1000 falls to a gutter at 7800 along
            // x = 5700: 1500 over 4700.
            var peakHeight = 9300.0;

            // The first group is a closed gutter ring at 6000 with a notch: the terrace area x
            // 1000 to 5700, y 0 to 6200, is cut out and covered at the lower level.
            var rooflineWallTopSegments = new DhRoofPolylineInputData[][]
            {
                new DhRoofPolylineInputData[]
                {
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(0, 0, midHeight), new DhGePunt(width-terraceWidth, 0, midHeight) })),
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(width-terraceWidth, 0, midHeight), new DhGePunt(width-terraceWidth, terraceDepth, midHeight) })),
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(width-terraceWidth, terraceDepth, midHeight), new DhGePunt(width, terraceDepth, midHeight) })),
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(width, terraceDepth, midHeight), new DhGePunt(width, depth, midHeight) })),
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(width, depth, midHeight), new DhGePunt(0, depth, midHeight) })),
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(0, depth, midHeight), new DhGePunt(0, 0, midHeight) }))
                },
                new DhRoofPolylineInputData[]{
                    new DhRoofPolylineInputData("nok", new DhGePolylijn(new[] { new DhGePunt(width-terraceWidth, 0, peakHeight), new DhGePunt(width-terraceWidth, terraceDepth, peakHeight) })),
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(width, 0, eaveHeight), new DhGePunt(width, terraceDepth, eaveHeight) }))
                }
            };
            
            // The expected height is the ridge at 9300.
            var dwelling = new DwellingWithExpectedDimensions(gridConstructionCreator.CreateDwellingFromRooflines(defaults, buildingModel, searchModel, rooflineWallTopSegments), width, depth, peakHeight);
            return dwelling;
        }

        /// <summary>
        /// One group of two lines along y: a gutter at x = 0 and a ridge at x = 5700.
        /// </summary>
        public static DwellingWithExpectedDimensions Terraced30_ArchedRoof(InstanceDefaults defaults,
            GridConstructionCreator gridConstructionCreator, DhInstantiesModel buildingModel, DhModel searchModel)
        {
            var width = 5700.0;
            var depth = 10000.0;
            // The plane rises from this z to 9300: 1130 over 5700.
            var midHeight = 8170.0;
            // This is the ridge z and also the expected height.
            var peakHeight = 9300.0;

            // A gutter at 8170 on the left and a ridge at 9300 on the right describe a single
            // sloped plane, with no curved segment.
            var rooflineWallTopSegments = new DhRoofPolylineInputData[][]
            {
                new DhRoofPolylineInputData[]
                {
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(0, 0, midHeight), new DhGePunt(0, depth, midHeight) })),
                    new DhRoofPolylineInputData("nok", new DhGePolylijn(new[] { new DhGePunt(width, 0, peakHeight), new DhGePunt(width, depth, peakHeight) }))
                }
            };
            // Nothing is added after the call.
            var dwelling = new DwellingWithExpectedDimensions(gridConstructionCreator.CreateDwellingFromRooflines(defaults, buildingModel, searchModel, rooflineWallTopSegments), width, depth, peakHeight);
            return dwelling;
        }

        /// <summary>
        /// A gable roof whose front gutter is split around a dormer. The dormer has its own side
        /// gutters and ridge, all starting at y = 0.
        /// </summary>
        public static DwellingWithExpectedDimensions Terraced33_SideGableRoofWithDormer(InstanceDefaults defaults,
            GridConstructionCreator gridConstructionCreator, DhInstantiesModel buildingModel, DhModel searchModel)
        {
            var width = 5700.0;
            var depth = 10000.0;
            var midHeight = 6000.0;
            var peakHeight = 9500.0;
            // The dormer spans x (5700 - 2500) / 2 = 1600 to (5700 + 2500) / 2 = 4100. The front
            // gutter pieces cover x 0 to 1600 and 4100 to 5700.
            var extensionWidth = 2500.0;
            // The dormer's side gutters sit at this z, 2300 above the main gutters.
            var extensionHeight = 8300.0;
            // The dormer ridge at this z runs along x = 2850.
            var extensionHigh = 8800.0;

            // The dormer's side gutters end where height 8300 meets the main front slope. Worked
            // example: (8300 - 6000) / 3500 × 5000 ≈ 3285.7.
            var extensionMidDepth = (extensionHeight - midHeight) / (peakHeight - midHeight) * (depth / 2);
            // The dormer ridge ends where 8800 meets the main slope. Worked example: (8800 - 6000)
            // / 3500 × 5000 = 4000.
            var extensionPeakDepth = (extensionHigh - midHeight) / (peakHeight - midHeight) * (depth / 2);

            // One group of seven lines: two front gutter pieces, the main ridge, the rear gutter,
            // two dormer side gutters and the dormer ridge.
            var rooflineWallTopSegments = new DhRoofPolylineInputData[][]
            {
                new DhRoofPolylineInputData[] // 1. Voorgevel (positieve Y)
                {
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(0, 0, midHeight), new DhGePunt((width - extensionWidth) /2 , 0, midHeight) })),
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt((width + extensionWidth)/2,0, midHeight), new DhGePunt(width, 0, midHeight) })),
                    new DhRoofPolylineInputData("nok", new DhGePolylijn(new[] { new DhGePunt(0, depth/2, peakHeight), new DhGePunt(width, depth/2, peakHeight) })),
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(0, depth, midHeight), new DhGePunt(width, depth, midHeight) })),
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt((width - extensionWidth)/2, 0, extensionHeight), new DhGePunt((width - extensionWidth)/2, extensionMidDepth, extensionHeight) })),
                    new DhRoofPolylineInputData("nok", new DhGePolylijn(new[] { new DhGePunt(width / 2, 0, extensionHigh), new DhGePunt(width / 2, extensionPeakDepth, extensionHigh) })),
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt((width + extensionWidth)/2, 0,  extensionHeight), new DhGePunt((width + extensionWidth)/2, extensionMidDepth, extensionHeight) }))
                }

            };

            // The expected height is the main ridge at 9500.
            var dwelling = new DwellingWithExpectedDimensions(gridConstructionCreator.CreateDwellingFromRooflines(defaults, buildingModel, searchModel, rooflineWallTopSegments), width, depth, peakHeight);
            return dwelling;
        }

        /// <summary>
        /// Three groups. The left part, x 0 to 3000, is a symmetric gable. The right part, x 3000
        /// to 5700, has separate front and rear planes whose ridges meet on y = 4000 at different
        /// heights.
        /// </summary>
        public static DwellingWithExpectedDimensions Terraced34_SideGableRoofWithDormer(InstanceDefaults defaults,
            GridConstructionCreator gridConstructionCreator, DhInstantiesModel buildingModel, DhModel searchModel)
        {
            var width = 5700.0;
            // frasDepth is used as an x value, the boundary between the left and right parts.
            var frasDepth = 3000.0;
            var depth = 10000.0;
            // Both right-hand ridges lie on this y.
            var extensionDepth = 4000.0;
            var midHeight = 6000.0;
            var peakHeight = 9500.0;
            // The right front plane rises 8800 - 6000 = 2800 over 4000.
            var extensionHeight = 8800.0;
            // The right rear plane falls 10200 - 6000 = 4200 over 6000. This leaves a step of 1400
            // at y = 4000.
            var extensionHigh = 10200.0;

            // The left part's ridge stays at 9500 on y = 5000.
            var rooflineWallTopSegments = new DhRoofPolylineInputData[][]
            {
                new DhRoofPolylineInputData[] // 1. Linker deel
                {
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(0, 0, midHeight), new DhGePunt(frasDepth, 0, midHeight) })),
                    new DhRoofPolylineInputData("nok", new DhGePolylijn(new[] { new DhGePunt(0, depth/2, peakHeight), new DhGePunt(frasDepth, depth/2, peakHeight) })), 
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(0, depth, midHeight), new DhGePunt(frasDepth, depth, midHeight) })),
                },
                new DhRoofPolylineInputData[] // achtergevel
                {
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(frasDepth, depth, midHeight), new DhGePunt(width, depth, midHeight) })),
                    new DhRoofPolylineInputData("nok", new DhGePolylijn(new[] { new DhGePunt(frasDepth, extensionDepth, extensionHigh), new DhGePunt(width, extensionDepth, extensionHigh) }))
                },
                new DhRoofPolylineInputData[] // voorgevel
                {
                    new DhRoofPolylineInputData("nok", new DhGePolylijn(new[] { new DhGePunt(frasDepth, extensionDepth, extensionHeight), new DhGePunt(width, extensionDepth, extensionHeight) })),
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(frasDepth, 0, midHeight), new DhGePunt(width, 0, midHeight) }))
                }
            };

            // The expected height is the highest ridge, 10200.
            var dwelling = new DwellingWithExpectedDimensions(gridConstructionCreator.CreateDwellingFromRooflines(defaults, buildingModel, searchModel, rooflineWallTopSegments), width, depth, extensionHigh);
            // Nothing is added after the call.
            return dwelling;
        }

        /// <summary>
        /// Four groups: the two halves of the width each have a front plane and a rear plane.
        /// </summary>
        public static DwellingWithExpectedDimensions Terraced35_HalfOffsetPitchedRoof(InstanceDefaults defaults,
            GridConstructionCreator gridConstructionCreator, DhInstantiesModel buildingModel, DhModel searchModel)
        {
            var width = 6000.0;
            var depth = 10000.0;
            var midHeight = 5400.0;
            // The right-hand ridges lie on this y.
            var peakDepth02 = 3760.0;
            // The right front plane rises 7380 - 5400 = 1980 over 3760.
            var peakHeight02 = 7380.0;
            // The right rear plane falls 8800 - 5400 = 3400 over 10000 - 3760 = 6240. This leaves
            // a step of 1420 on y = 3760.
            var peakHeight03 = 8800.0;
            // The left planes rise 8100 - 5400 = 2700 over 5000.
            var peakHeight = 8100.0;

            // Each half of the width has its own front and rear plane. The left halves share the
            // ridge at y = 5000, height 8100.
            var rooflineWallTopSegments = new DhRoofPolylineInputData[][]
            {
                new DhRoofPolylineInputData[] // linker dakvlak voor
                {
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(0, 0, midHeight), new DhGePunt(width/2, 0, midHeight) })),
                    new DhRoofPolylineInputData("nok", new DhGePolylijn(new[] { new DhGePunt(0, depth/2, peakHeight), new DhGePunt(width/2, depth/2, peakHeight) }))
                },
                new DhRoofPolylineInputData[] // linker dakvlak achter
                {
                    new DhRoofPolylineInputData("nok", new DhGePolylijn(new[] { new DhGePunt(0, depth/2, peakHeight), new DhGePunt(width/2, depth/2, peakHeight) })),
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(0, depth, midHeight), new DhGePunt(width/2, depth, midHeight) }))
                },
                new DhRoofPolylineInputData[] // rechter dakvlak voor
                {
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(width/2, 0, midHeight), new DhGePunt(width, 0, midHeight) })),
                    new DhRoofPolylineInputData("nok", new DhGePolylijn(new[] { new DhGePunt(width/2, peakDepth02, peakHeight02), new DhGePunt(width, peakDepth02, peakHeight02) }))
                },
                new DhRoofPolylineInputData[] // rechter dakvlak achter
                {           
                    new DhRoofPolylineInputData("nok", new DhGePolylijn(new[] { new DhGePunt(width/2, peakDepth02, peakHeight03), new DhGePunt(width, peakDepth02, peakHeight03) })),
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(width/2, depth, midHeight), new DhGePunt(width, depth, midHeight) }))
                }
            };

            // The expected height is the highest ridge, 8800.
            var dwelling = new DwellingWithExpectedDimensions(gridConstructionCreator.CreateDwellingFromRooflines(defaults, buildingModel, searchModel, rooflineWallTopSegments), width, depth, peakHeight03);
            // Nothing is added after the call.
            return dwelling;
        }

        /// <summary>
        /// A single symmetric gable group that is 5930 wide, with overrides on both planes.
        /// </summary>
        public static DwellingWithExpectedDimensions Duplex01_SideGableRoof(InstanceDefaults defaults,
            GridConstructionCreator gridConstructionCreator, DhInstantiesModel buildingModel, DhModel searchModel)
        {
            var width = 5930.0;
            var depth = 10000.0;
            // Each plane rises 3500 over 5000.
            var midHeight = 6000.0;
            var peakHeight = 9500.0;

            // The lines are listed front gutter, ridge, rear gutter.
            var rooflineWallTopSegments = new DhRoofPolylineInputData[][]
            {
                new DhRoofPolylineInputData[] // zadeldak
                {
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(0, 0, midHeight), new DhGePunt(width, 0, midHeight) })),
                    new DhRoofPolylineInputData("nok", new DhGePolylijn(new[] { new DhGePunt(0, depth/2, peakHeight), new DhGePunt(width, depth/2, peakHeight) })),
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(0, depth, midHeight), new DhGePunt(width, depth, midHeight) }))
                }
            };

            // The rear plane gets a skylight and the second solar panel type. The front plane gets
            // a dormer and the first solar panel type.
            var roofspecifications = new List<DwellingConstructionRoofOverride>
            {
                new DwellingConstructionRoofOverride(
                    orientation: RoofOrientation.Rear,
                    sloopedDormerBuildingPart: null,
                    isSkylightOnPartOfRoof: false, // dakraam
                    skylightBuildingPart: DhInstanceCreator.InstantiateSkylightBuildingPart(buildingModel, searchModel),
                    chimneyBuildingPart: null,
                    solarPanelBuildingPart: DhInstanceCreator.InstantiateSolarPanel2Part(buildingModel, searchModel)
                    ),
                new DwellingConstructionRoofOverride(
                    orientation: RoofOrientation.Front,
                    sloopedDormerBuildingPart: DhInstanceCreator.InstantiateSlopedDormerBuildingPartGroup(buildingModel, searchModel, 13),
                    isSkylightOnPartOfRoof: false,
                    skylightBuildingPart: null,
                    chimneyBuildingPart: null,
                    solarPanelBuildingPart: DhInstanceCreator.InstantiateSolarPanelPart(buildingModel, searchModel)
                    )
            };

            // Both overrides are passed together as the fifth argument.
            var dwelling = new DwellingWithExpectedDimensions(
                gridConstructionCreator.CreateDwellingFromRooflines(
                    defaults,
                    buildingModel,
                    searchModel,
                    rooflineWallTopSegments,
                    roofspecifications.ToArray()),
                width: width,
                depth: depth,
                height: peakHeight
            );

            // Nothing is added after the call.
            return dwelling;
        }

        /// <summary>
        /// One group of three lines along x plus a gutter along y at x = 0.
        /// </summary>
        public static DwellingWithExpectedDimensions Duplex02_HipRoof(InstanceDefaults defaults,
            GridConstructionCreator gridConstructionCreator, DhInstantiesModel buildingModel, DhModel searchModel)
        {
            var width = 5930.0;
            var depth = 10000.0;
            var midHeight = 6000.0;
            var peakHeight = 9500.0;
            // Zpeakheight is subtracted from an x value, so it acts here as the ridge's length
            // along x.
            var Zpeakheight = 3930.0;

            // The ridge runs from x = 5930 - 3930 = 2000 to the right edge at 5930. With an added
            // left gutter along y, this gives a hip on the left side only, the right side being
            // the shared wall.
            var rooflineWallTopSegments = new DhRoofPolylineInputData[][]
            {
                new DhRoofPolylineInputData[] // schilddak
                {
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(0, 0, midHeight), new DhGePunt(width, 0, midHeight) })),
                    new DhRoofPolylineInputData("nok", new DhGePolylijn(new[] { new DhGePunt(width - Zpeakheight, depth/2, peakHeight), new DhGePunt(width, depth/2, peakHeight) })),
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(0, depth, midHeight), new DhGePunt(width, depth, midHeight) })),
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(0, 0, midHeight), new DhGePunt(0, depth, midHeight) }))
                }
            };     

            // The expected sizes are 5930, 10000 and 9500.
            var dwelling = new DwellingWithExpectedDimensions(
                gridConstructionCreator.CreateDwellingFromRooflines(
                    defaults,
                    buildingModel,
                    searchModel,
                    rooflineWallTopSegments),
                width: width,
                depth: depth,
                height: peakHeight
            );

            // Nothing is added after the call.
            return dwelling;
        }

        /// <summary>
        /// A hip roof shifted right by 2000, plus a low extension along its left and rear sides.
        /// </summary>
        public static DwellingWithExpectedDimensions Duplex03_HipRoofWithHipRoofExtension(InstanceDefaults defaults,
            GridConstructionCreator gridConstructionCreator, DhInstantiesModel buildingModel, DhModel searchModel)
        {
            var width = 5930.0;
            var depth = 10000.0;
            var midHeight = 6000.0;
            var peakHeight = 9500.0;
            var Zpeakheight = 3930.0;
            var width02 = 2000.0;
            var depth02 = 3000.0;
            // The extension's side gutter starts at y = 10000 + 3000 - 7380 = 5620.
            var extensionLength = 7380.0;
            var midHeight02 = 3000.0;
            // The extension rises 3700 - 3000 = 700 over 2000 on the side and 700 over 3000 at the
            // rear.
            var peakHeight02 = 3700.0;

            // The main hip roof is shifted right by 2000 to leave room for the side extension.
            var rooflineWallTopSegments = new DhRoofPolylineInputData[][]
            {
                new DhRoofPolylineInputData[] // schilddak hoofdgebouw
                {
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(width02, 0, midHeight), new DhGePunt(width02 + width, 0, midHeight) })),
                    new DhRoofPolylineInputData("nok", new DhGePolylijn(new[] { new DhGePunt(width02 + width - Zpeakheight, depth/2, peakHeight), new DhGePunt(width02 + width, depth/2, peakHeight) })),
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(width02, depth, midHeight), new DhGePunt(width02 + width, depth, midHeight) })),
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(width02, 0, midHeight), new DhGePunt(width02, depth, midHeight) }))
                },
                new DhRoofPolylineInputData[] // aanbouw linkerzijde en achterzijde
                {
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(0, depth + depth02 - extensionLength, midHeight02), new DhGePunt(0, depth + depth02, midHeight02) })),
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(0, depth + depth02, midHeight02), new DhGePunt(width + width02, depth + depth02, midHeight02) })),
                    new DhRoofPolylineInputData("nok", new DhGePolylijn(new[] { new DhGePunt(width02, depth + depth02 - extensionLength, peakHeight02), new DhGePunt(width02, depth, peakHeight02) })),
                    new DhRoofPolylineInputData("nok", new DhGePolylijn(new[] { new DhGePunt(width02, depth, peakHeight02), new DhGePunt(width + width02, depth, peakHeight02) }))
                }
            };

            // The expected width is 5930 and the expected depth 10000.
            var dwelling = new DwellingWithExpectedDimensions(
                gridConstructionCreator.CreateDwellingFromRooflines(
                    defaults,
                    buildingModel,
                    searchModel,
                    rooflineWallTopSegments),
                width: width,
                depth: depth,
                height: peakHeight
            );

            // Nothing is added after the call.
            return dwelling;
        }

        /// <summary>
        /// A symmetric gable that is 6160 wide and has overrides on both planes.
        /// </summary>
        public static DwellingWithExpectedDimensions Detached01_SideGableRoof(InstanceDefaults defaults,
            GridConstructionCreator gridConstructionCreator, DhInstantiesModel buildingModel, DhModel searchModel)
        {
            var width = 6160.0;
            var depth = 10000.0;
            var midHeight = 6000.0;
            // Each plane rises 3500 over 5000.
            var peakHeight = 9500.0;

            // The lines are listed front gutter, ridge, rear gutter.
            var rooflineWallTopSegments = new DhRoofPolylineInputData[][]
            {
                new DhRoofPolylineInputData[] // zadeldak
                {
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(0, 0, midHeight), new DhGePunt(width, 0, midHeight) })),
                    new DhRoofPolylineInputData("nok", new DhGePolylijn(new[] { new DhGePunt(0, depth/2, peakHeight), new DhGePunt(width, depth/2, peakHeight) })),
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(0, depth, midHeight), new DhGePunt(width, depth, midHeight) }))
                }              
            };
            // Both planes get a dormer, a skylight and a chimney. Different chimney types mark
            // which override ended up on which plane.
            var roofspecifications = new List<DwellingConstructionRoofOverride>
            {
                new DwellingConstructionRoofOverride(
                    orientation: RoofOrientation.Rear,
                    sloopedDormerBuildingPart: DhInstanceCreator.InstantiateSlopedDormerBuildingPartGroup(buildingModel, searchModel, 13),
                    isSkylightOnPartOfRoof: false, // dakraam
                    skylightBuildingPart: DhInstanceCreator.InstantiateSkylightBuildingPart(buildingModel, searchModel),
                    chimneyBuildingPart: DhInstanceCreator.InstantiateChimney2Part(buildingModel, searchModel)
                    ),
                new DwellingConstructionRoofOverride(
                    orientation: RoofOrientation.Front,
                    sloopedDormerBuildingPart: DhInstanceCreator.InstantiateSlopedDormerBuildingPartGroup(buildingModel, searchModel, 13),
                    isSkylightOnPartOfRoof: false,
                    skylightBuildingPart: DhInstanceCreator.InstantiateSkylightBuildingPart(buildingModel, searchModel),
                    chimneyBuildingPart: DhInstanceCreator.InstantiateChimney3Part(buildingModel, searchModel)
                    )
            };

            // Both overrides are passed together.
            var dwelling = new DwellingWithExpectedDimensions(
                gridConstructionCreator.CreateDwellingFromRooflines(
                    defaults,
                    buildingModel,
                    searchModel,
                    rooflineWallTopSegments,
                    roofspecifications.ToArray()),
                width: width,
                depth: depth,
                height: peakHeight
            );

            return dwelling;
        }

        /// <summary>
        /// One group with gutters on all four sides at 6000 and a shortened ridge.
        /// </summary>
        public static DwellingWithExpectedDimensions Detached02_HipRoof(InstanceDefaults defaults,
            GridConstructionCreator gridConstructionCreator, DhInstantiesModel buildingModel, DhModel searchModel)
        {
            var width = 6160.0;
            var depth = 10000.0;
            var midHeight = 6000.0;
            var peakHeight = 9500.0;
            // The ridge runs from x = (6160 - 2160) / 2 = 2000 to 4160.
            var peakLength = 2160.0;

            // Front and rear rise 3500 over 5000, and both sides rise 3500 over 2000.
            var rooflineWallTopSegments = new DhRoofPolylineInputData[][]
            {
                new DhRoofPolylineInputData[] // schilddak
                {
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(0, 0, midHeight), new DhGePunt(width, 0, midHeight) })),
                    new DhRoofPolylineInputData("nok", new DhGePolylijn(new[] { new DhGePunt((width - peakLength) / 2, depth/2, peakHeight), new DhGePunt((width + peakLength) / 2, depth/2, peakHeight) })),
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(0, depth, midHeight), new DhGePunt(width, depth, midHeight) })),
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(0, 0, midHeight), new DhGePunt(0, depth, midHeight) })),
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(width, 0, midHeight), new DhGePunt(width, depth, midHeight) }))
                }
            };

            // The expected sizes are 6160, 10000 and 9500.
            var dwelling = new DwellingWithExpectedDimensions(
                gridConstructionCreator.CreateDwellingFromRooflines(
                    defaults,
                    buildingModel,
                    searchModel,
                    rooflineWallTopSegments),
                width: width,
                depth: depth,
                height: peakHeight
            );

            return dwelling;
        }

        /// <summary>
        /// One group: four gutters at 6000 followed by the ridge line.
        /// </summary>
        public static DwellingWithExpectedDimensions Detached03_PyramidRoof(InstanceDefaults defaults,
            GridConstructionCreator gridConstructionCreator, DhInstantiesModel buildingModel, DhModel searchModel)
        {
            var width = 6160.0;
            var depth = 10000.0;
            var midHeight = 6000.0;
            // Each face rises 3500: over 5000 at front and rear, and over about 3080 at the sides.
            var peakHeight = 9500.0;
            // A 1 mm ridge stands in for the apex point of the pyramid: x from 3079.5 to 3080.5 at
            // y = 5000.
            var peakLength = 1.0;

            // The ridge is listed last, after all four gutters.
            var rooflineWallTopSegments = new DhRoofPolylineInputData[][]
            {
                new DhRoofPolylineInputData[] // tentdak
                {
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(0, 0, midHeight), new DhGePunt(width, 0, midHeight) })),
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(0, depth, midHeight), new DhGePunt(width, depth, midHeight) })),
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(0, 0, midHeight), new DhGePunt(0, depth, midHeight) })),
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(width, 0, midHeight), new DhGePunt(width, depth, midHeight) })),
                    new DhRoofPolylineInputData("nok", new DhGePolylijn(new[] { new DhGePunt((width - peakLength) / 2, depth/2, peakHeight), new DhGePunt((width + peakLength) / 2, depth/2, peakHeight) }))
                }
            };

            // The expected height is the apex at 9500.
            var dwelling = new DwellingWithExpectedDimensions(
                gridConstructionCreator.CreateDwellingFromRooflines(
                    defaults,
                    buildingModel,
                    searchModel,
                    rooflineWallTopSegments),
                width: width,
                depth: depth,
                height: peakHeight
            );

            return dwelling;
        }

        /// <summary>
        /// One group of four gutters and four ridges.
        /// </summary>
        public static DwellingWithExpectedDimensions Detached04_TruncatedPyramidRoof(InstanceDefaults defaults,
           GridConstructionCreator gridConstructionCreator, DhInstantiesModel buildingModel, DhModel searchModel)
        {
            var width = 6160.0;
            var depth = 10000.0;
            var midHeight = 6000.0;
            // All four ridges use this z.
            var peakHeight = 9500.0;
            // Despite its name, this value is an inset of 1500 in plan, not a height. The four
            // ridges form a rectangle from (1500, 1500) to (4660, 8500) at 9500.
            var peakheight02 = 1500.0;

            // Each face rises 3500 over the 1500 inset.
            var rooflineWallTopSegments = new DhRoofPolylineInputData[][]
            {
                new DhRoofPolylineInputData[] // afgeknot tentdak
                {
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(0, 0, midHeight), new DhGePunt(width, 0, midHeight) })),
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(0, depth, midHeight), new DhGePunt(width, depth, midHeight) })),
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(0, 0, midHeight), new DhGePunt(0, depth, midHeight) })),
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(width, 0, midHeight), new DhGePunt(width, depth, midHeight) })),
                    new DhRoofPolylineInputData("nok", new DhGePolylijn(new[] { new DhGePunt(peakheight02, peakheight02, peakHeight), new DhGePunt(width - peakheight02, peakheight02, peakHeight) })),
                    new DhRoofPolylineInputData("nok", new DhGePolylijn(new[] { new DhGePunt(peakheight02, peakheight02, peakHeight), new DhGePunt(peakheight02, depth - peakheight02, peakHeight) })),
                    new DhRoofPolylineInputData("nok", new DhGePolylijn(new[] { new DhGePunt(peakheight02, depth - peakheight02, peakHeight), new DhGePunt(width - peakheight02, depth - peakheight02, peakHeight) })),
                    new DhRoofPolylineInputData("nok", new DhGePolylijn(new[] { new DhGePunt(width - peakheight02, peakheight02, peakHeight), new DhGePunt(width - peakheight02, depth - peakheight02, peakHeight) }))
                }
            };

            // Front and Left get a skylight each. The Flat override puts the chimney on the
            // truncated top.
            var roofspecifications = new List<DwellingConstructionRoofOverride>
            {
                new DwellingConstructionRoofOverride(
                    orientation: RoofOrientation.Front,
                    sloopedDormerBuildingPart: null,
                    isSkylightOnPartOfRoof: false,
                    skylightBuildingPart: DhInstanceCreator.InstantiateSkylightBuildingPart(buildingModel, searchModel),
                    chimneyBuildingPart: null
                    ),
                new DwellingConstructionRoofOverride(
                    orientation: RoofOrientation.Left,
                    sloopedDormerBuildingPart: null,
                    isSkylightOnPartOfRoof: false,
                    skylightBuildingPart: DhInstanceCreator.InstantiateSkylightBuildingPart(buildingModel, searchModel),
                    chimneyBuildingPart: null
                    ),
                new DwellingConstructionRoofOverride(
                    orientation: RoofOrientation.Flat,
                    sloopedDormerBuildingPart: null,
                    isSkylightOnPartOfRoof: false,
                    skylightBuildingPart: null,
                    chimneyBuildingPart: DhInstanceCreator.InstantiateChimney2Part(buildingModel, searchModel)
                    )
            };

            // All three overrides are passed as the fifth argument.
            var dwelling = new DwellingWithExpectedDimensions(gridConstructionCreator.CreateDwellingFromRooflines(defaults, buildingModel, searchModel, rooflineWallTopSegments, roofspecifications.ToArray()), width, depth, peakHeight);
            return dwelling;
        }

        /// <summary>
        /// One group of seven lines: gutters along y at 3300, break lines along y at 5620, a ridge
        /// at 8500, and front and rear gutters at the break height.
        /// </summary>
        public static DwellingWithExpectedDimensions Detached05_MansardRoof(InstanceDefaults defaults,
            GridConstructionCreator gridConstructionCreator, DhInstantiesModel buildingModel, DhModel searchModel)
        {
            var width = 8160.0;
            var depth = 10000.0;
            // The outer slopes rise 5620 - 3300 = 2320 over 1000.
            var midHeight = 3300.0;
            var breakHeight = 5620.0;
            // The break lines lie at x = 1000 and 8160 - 1000 = 7160.
            var secundaryRoof = 1000.0;
            var peakHeight = 8500.0;
            // The ridge runs at x = 4080 from y = 2500 to 7500.
            var peakLength = 5000.0;

            // The front and rear gutters at 5620 cover x 1000 to 7160 on y = 0 and y = 10000.
            var rooflineWallTopSegments = new DhRoofPolylineInputData[][]
            {
                new DhRoofPolylineInputData[] // mansardedak
                {
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(0, 0, midHeight), new DhGePunt(0, depth, midHeight) })),
                    new DhRoofPolylineInputData("nok", new DhGePolylijn(new[] { new DhGePunt(secundaryRoof, 0, breakHeight), new DhGePunt(secundaryRoof, depth, breakHeight) })),
                    new DhRoofPolylineInputData("nok", new DhGePolylijn(new[] { new DhGePunt(width/2, (depth-peakLength)/2, peakHeight), new DhGePunt(width/2, (depth+peakLength)/2, peakHeight) })),
                    new DhRoofPolylineInputData("nok", new DhGePolylijn(new[] { new DhGePunt(width-secundaryRoof, 0, breakHeight), new DhGePunt(width-secundaryRoof, depth, breakHeight) })),
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(width, 0, midHeight), new DhGePunt(width, depth, midHeight) })),                  
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(secundaryRoof, 0, breakHeight), new DhGePunt(width - secundaryRoof, 0, breakHeight) })),
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(secundaryRoof, depth, breakHeight), new DhGePunt(width-secundaryRoof, depth, breakHeight) }))
                }

            };

            // The expected height is the ridge at 8500.
            var dwelling = new DwellingWithExpectedDimensions(
                gridConstructionCreator.CreateDwellingFromRooflines(
                    defaults,
                    buildingModel,
                    searchModel,
                    rooflineWallTopSegments),
                width: width,
                depth: depth,
                height: peakHeight
            );

            return dwelling;
        }

        /// <summary>
        /// Three groups: a mono-pitch main roof, a lean-to, and a flat extension ring.
        /// </summary>
        public static DwellingWithExpectedDimensions Detached06_PitchedRoofWithLeanToAndExtension(InstanceDefaults defaults,
            GridConstructionCreator gridConstructionCreator, DhInstantiesModel buildingModel, DhModel searchModel)
        {
            var width = 6160.0;
            var depth = 10000.0;
            // The main plane rises 3500 over 6160.
            var midHeight = 6000.0;
            var peakHeight = 9500.0;

            var leanToHeight = 5400.0;
            // The lean-to falls 6400 - 5400 = 1000 over 2000.
            var leanToPeakHeight = 6400.0;
            var leanToWidth = 2000.0;
            // The lean-to covers y 8090 - 4700 = 3390 to 8090.
            var leanToDepth = 4700.0;
            var extensionWidth = 5000.0;
            var extensionDepth = 8090.0;
            // All eight ring segments use this z.
            var extensionHeight = 3000.0;
            // The ring steps from y = 2000 to 0 at x = 8160.
            var extensionOffset = 2000.0;

            // The ring is listed segment by segment, with some segments reversed.
            var rooflineWallTopSegments = new DhRoofPolylineInputData[][]
            {
                new DhRoofPolylineInputData[] // 1. Hoofdgebouw, lessenaarsdak
                {
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(0, 0, midHeight), new DhGePunt(0, depth, midHeight) })),
                    new DhRoofPolylineInputData("nok", new DhGePolylijn(new[] { new DhGePunt(width, 0, peakHeight), new DhGePunt(width, depth, peakHeight) }))
                },
                new DhRoofPolylineInputData[] // 2. Aanbouw met lessenaarsdak
                {
                    new DhRoofPolylineInputData("nok", new DhGePolylijn(new[] { new DhGePunt(width, extensionDepth - leanToDepth, leanToPeakHeight), new DhGePunt(width, extensionDepth, leanToPeakHeight) })),
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(width + leanToWidth, extensionDepth - leanToDepth, leanToHeight), new DhGePunt(width + leanToWidth, extensionDepth, leanToHeight) }))
                },
                new DhRoofPolylineInputData[] // 3. Uitbouw met plat dak
                {
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(width, extensionOffset, extensionHeight), new DhGePunt(width + leanToWidth, extensionOffset, extensionHeight) })),
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(width + leanToWidth, 0, extensionHeight), new DhGePunt(width + leanToWidth, extensionOffset, extensionHeight) })),
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(width + leanToWidth, 0, extensionHeight), new DhGePunt(width + extensionWidth, 0, extensionHeight) })),
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(width + extensionWidth, 0, extensionHeight), new DhGePunt(width + extensionWidth, extensionDepth, extensionHeight) })),
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(width + leanToWidth, extensionDepth, extensionHeight), new DhGePunt(width + extensionWidth, extensionDepth, extensionHeight) })),
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(width + leanToWidth, extensionDepth - leanToDepth, extensionHeight), new DhGePunt(width + leanToWidth, extensionDepth, extensionHeight) })),
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(width + leanToWidth, extensionDepth - leanToDepth, extensionHeight), new DhGePunt(width, extensionDepth - leanToDepth, extensionHeight) })),
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(width, extensionDepth - leanToDepth, extensionHeight), new DhGePunt(width, extensionOffset, extensionHeight) }))
                }
            };
            // One Left override carries a dormer, a skylight and a chimney.
            var roofspecifications = new List<DwellingConstructionRoofOverride>
            {
                new DwellingConstructionRoofOverride(
                    orientation: RoofOrientation.Left,
                    sloopedDormerBuildingPart: DhInstanceCreator.InstantiateSlopedDormerBuildingPartGroup(buildingModel, searchModel, 13),
                    isSkylightOnPartOfRoof: false, // dakraam
                    skylightBuildingPart: DhInstanceCreator.InstantiateSkylightBuildingPart(buildingModel, searchModel),
                    chimneyBuildingPart: DhInstanceCreator.InstantiateChimney1Part(buildingModel, searchModel)
                    )
            };
            // The expected width is 6160 + 5000 = 11160.
            var dwelling = new DwellingWithExpectedDimensions(gridConstructionCreator.CreateDwellingFromRooflines(defaults, buildingModel, searchModel, rooflineWallTopSegments, roofspecifications.ToArray()), width + extensionWidth, depth, peakHeight);
            return dwelling;
        }

        /// <summary>
        /// A main gable shifted back by 5000, plus a front extension 6160 wide.
        /// </summary>
        public static DwellingWithExpectedDimensions Detached07_SideGableRoofWithHipExtension(InstanceDefaults defaults,
            GridConstructionCreator gridConstructionCreator, DhInstantiesModel buildingModel, DhModel searchModel)
        {
            var width = 12160.0;
            var depth = 8000.0;
            var midHeight = 6000.0;
            var peakHeight = 9500.0;

            var extensionWidth = 6160.0;
            var extensionDepth = 5000.0;
            // The extension covers x 1000 to 7160.
            var extensionOffset = 1000.0;
            var extensionHigh = 9000.0;
            // The extension ridge starts at y = 1500, giving a front hip of 3000 over 1500.
            var extensionPeakStart = 1500.0;

            // The extension ridge ends where it meets the main front slope. Worked example: 5000 +
            // (9000 - 6000) / 3500 × 4000 ≈ 5000 + 3428.6 = 8428.6.
            var extensionPeakDepth = extensionDepth + (extensionHigh - midHeight) / (peakHeight - midHeight) * (depth / 2);

            // The front gutter pieces cover x 0 to 1000 and 7160 to 12160.
            var rooflineWallTopSegments = new DhRoofPolylineInputData[][]
            {
                new DhRoofPolylineInputData[] // voorgevel
                {
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(0, extensionDepth, midHeight), new DhGePunt(extensionOffset, extensionDepth, midHeight) })),
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(extensionOffset + extensionWidth, extensionDepth, midHeight), new DhGePunt(width, extensionDepth, midHeight) })),
                    new DhRoofPolylineInputData("nok", new DhGePolylijn(new[] { new DhGePunt(0, extensionDepth + depth/2, peakHeight), new DhGePunt(width, extensionDepth + depth/2, peakHeight) })),
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(0, extensionDepth + depth, midHeight), new DhGePunt(width, extensionDepth + depth, midHeight) })),               
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(extensionOffset, 0, midHeight), new DhGePunt(extensionOffset, extensionDepth, midHeight) })),
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(extensionOffset, 0, midHeight), new DhGePunt(extensionOffset + extensionWidth, 0, midHeight) })),
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(extensionOffset + extensionWidth, 0, midHeight), new DhGePunt(extensionOffset + extensionWidth, extensionDepth, midHeight) })),
                    new DhRoofPolylineInputData("nok", new DhGePolylijn(new[] { new DhGePunt(extensionOffset + extensionWidth/2, extensionPeakStart, extensionHigh), new DhGePunt(extensionOffset + extensionWidth/2, extensionPeakDepth, extensionHigh) }))
                }

            };

            // The expected depth is 8000. The 5000 of the extension in front is not included.
            var dwelling = new DwellingWithExpectedDimensions(gridConstructionCreator.CreateDwellingFromRooflines(defaults, buildingModel, searchModel, rooflineWallTopSegments), width, depth, peakHeight);
            return dwelling;
        }

        /// <summary>
        /// Villa with a dormer at the main gutter height.
        /// </summary>
        public static DwellingWithExpectedDimensions Detached08_VillaA(InstanceDefaults defaults,
            GridConstructionCreator gridConstructionCreator, DhInstantiesModel buildingModel, DhModel searchModel)
        {
            var width = 11860.0;
            var depth = 10000.0;
            var midHeight = 6000.0;
            var peakHeight = 9500.0;
            var peakLength = 7860.0;
            var SecondaryRoofWidthStrip = 2000.0;
            var sideDepth = 6500.0;
            var sideHeight = 3000.0;
            var sidePeakHeight = 3700.0;
            var dormerWidth = 4000.0;
            var SecondaryRoofExtWidthStrip = 2500.0;
            var dormerHeight = midHeight;
            // The dormer ridge lies at x = 7930.
            var dormerPeakHeight = 8000.0;

            // The dormer gutters end where dormerHeight meets the main front slope. In VillaA
            // dormerHeight equals midHeight, so the fraction is 0 and dormerDepth = 2500, the
            // front edge itself.
            var dormerDepth = SecondaryRoofExtWidthStrip + (dormerHeight - midHeight) / (peakHeight - midHeight) * (depth / 2);
            // Worked example: 2500 + (8000 - 6000) / 3500 × 5000 ≈ 2500 + 2857.1 = 5357.1.
            var dormerPeakDepth = SecondaryRoofExtWidthStrip + (dormerPeakHeight - midHeight) / (peakHeight - midHeight) * (depth / 2);

            // The main roof covers x 2000 to 13860.
            var rooflineWallTopSegments = CreateVillaRooflines(width, depth, midHeight, peakHeight, peakLength, SecondaryRoofWidthStrip, sideDepth, sideHeight,
                sidePeakHeight, dormerWidth, SecondaryRoofExtWidthStrip, dormerHeight, dormerPeakHeight, dormerDepth, dormerPeakDepth);

            // The expected width includes both side strips: 11860 + 2 × 2000 = 15860. The depth
            // includes the front offset: 10000 + 2500 = 12500.
            var dwelling = new DwellingWithExpectedDimensions(gridConstructionCreator.CreateDwellingFromRooflines(defaults, buildingModel, searchModel, rooflineWallTopSegments), width + 2 * SecondaryRoofWidthStrip, depth + SecondaryRoofExtWidthStrip, peakHeight);
            return dwelling;
        }

        /// <summary>
        /// Villa B with a raised dormer.
        /// </summary>
        public static DwellingWithExpectedDimensions Detached09_VillaB(InstanceDefaults defaults,
            GridConstructionCreator gridConstructionCreator, DhInstantiesModel buildingModel, DhModel searchModel)
        {
            var width = 11860.0;
            var depth = 10000.0;
            var midHeight = 6000.0;
            var peakHeight = 9500.0;
            var peakLength = 7860.0;
            var SecondaryRoofWidthStrip = 2000.0;
            var sideDepth = 6500.0;
            var sideHeight = 3000.0;
            var sidePeakHeight = 3700.0;
            var dormerWidth = 4000.0;
            var SecondaryRoofExtWidthStrip = 2500.0;
            var dormerHeight = 7000.0;
            var dormerPeakHeight = 8000.0;

            // Here dormerHeight is 7000. Worked example: 2500 + 1000 / 3500 × 5000 ≈ 3928.6. The
            // dormer peak depth stays 5357.1, as in VillaA.
            var dormerDepth = SecondaryRoofExtWidthStrip + (dormerHeight - midHeight) / (peakHeight - midHeight) * (depth / 2);
            // The peak depth is 5357.1.
            var dormerPeakDepth = SecondaryRoofExtWidthStrip + (dormerPeakHeight - midHeight) / (peakHeight - midHeight) * (depth / 2);

            // The helper is the same as in VillaA.
            var rooflineWallTopSegments = CreateVillaRooflines(width, depth, midHeight, peakHeight, peakLength, SecondaryRoofWidthStrip, sideDepth, sideHeight,
                sidePeakHeight, dormerWidth, SecondaryRoofExtWidthStrip, dormerHeight, dormerPeakHeight, dormerDepth, dormerPeakDepth);

            // The expected sizes are the same as in VillaA.
            var dwelling = new DwellingWithExpectedDimensions(gridConstructionCreator.CreateDwellingFromRooflines(defaults, buildingModel, searchModel, rooflineWallTopSegments), width + 2 * SecondaryRoofWidthStrip, depth + SecondaryRoofExtWidthStrip, peakHeight);
            return dwelling;
        }

        /// <summary>
        /// The villa roof is built from three groups: the main hip roof with a front dormer, and
        /// low side wings on the left and right. The parameter sideWidth receives
        /// SecondaryRoofWidthStrip and frontOffset receives SecondaryRoofExtWidthStrip.
        /// </summary>
        private static DhRoofPolylineInputData[][] CreateVillaRooflines(double width, double depth, double midHeight, double peakHeight, double peakLength,
            double sideWidth, double sideDepth, double sideHeight, double sidePeakHeight, double dormerWidth, double frontOffset,
            double dormerHeight, double dormerPeakHeight, double dormerDepth, double dormerPeakDepth)
        {
            // The main roof is shifted by sideWidth in x and by frontOffset in y. Its front gutter
            // is split around the dormer, which spans (width - dormerWidth) / 2 on each side of
            // the centre.
            return new DhRoofPolylineInputData[][]
            {
                new DhRoofPolylineInputData[] // hoofdgebouw met dakkapel
                {
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(sideWidth, frontOffset, midHeight), new DhGePunt(sideWidth + (width - dormerWidth)/2, frontOffset, midHeight) })),
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(sideWidth + (width + dormerWidth)/2, frontOffset, midHeight), new DhGePunt(sideWidth + width, frontOffset, midHeight) })),
                    new DhRoofPolylineInputData("nok", new DhGePolylijn(new[] { new DhGePunt(sideWidth + (width - peakLength)/2, frontOffset + depth/2, peakHeight), new DhGePunt(sideWidth + (width + peakLength)/2, frontOffset + depth/2, peakHeight) })),
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(sideWidth, frontOffset + depth, midHeight), new DhGePunt(sideWidth + width, frontOffset + depth, midHeight) })),
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(sideWidth + (width - dormerWidth)/2, 0, dormerHeight), new DhGePunt(sideWidth + (width - dormerWidth)/2, dormerDepth, dormerHeight) })),
                    new DhRoofPolylineInputData("nok", new DhGePolylijn(new[] { new DhGePunt(sideWidth + width/2, 0, dormerPeakHeight), new DhGePunt(sideWidth + width/2, dormerPeakDepth, dormerPeakHeight) })),
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(sideWidth + (width + dormerWidth)/2, 0, dormerHeight), new DhGePunt(sideWidth + (width + dormerWidth)/2, dormerDepth, dormerHeight) }))
                },
                new DhRoofPolylineInputData[] // aanbouw links
                {
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(0, frontOffset - sideWidth, sideHeight), new DhGePunt(0, frontOffset - sideWidth + sideDepth, sideHeight) })),
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(0, frontOffset - sideWidth, sideHeight), new DhGePunt(sideWidth + (width - dormerWidth)/2, frontOffset - sideWidth, sideHeight) })),
                    new DhRoofPolylineInputData("nok", new DhGePolylijn(new[] { new DhGePunt(sideWidth, frontOffset, sidePeakHeight), new DhGePunt(sideWidth, frontOffset - sideWidth + sideDepth, sidePeakHeight) })),
                    new DhRoofPolylineInputData("nok", new DhGePolylijn(new[] { new DhGePunt(sideWidth, frontOffset, sidePeakHeight), new DhGePunt(sideWidth + (width - dormerWidth)/2, frontOffset, sidePeakHeight) }))
                },
                new DhRoofPolylineInputData[] // aanbouw rechts
                {
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(width + 2 * sideWidth, frontOffset - sideWidth, sideHeight), new DhGePunt(width + 2 * sideWidth, frontOffset - sideWidth + sideDepth, sideHeight) })),
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(sideWidth + (width + dormerWidth)/2, frontOffset - sideWidth, sideHeight), new DhGePunt(width + 2 * sideWidth, frontOffset - sideWidth, sideHeight) })),
                    new DhRoofPolylineInputData("nok", new DhGePolylijn(new[] { new DhGePunt(width + sideWidth, frontOffset, sidePeakHeight), new DhGePunt(width + sideWidth, frontOffset - sideWidth + sideDepth, sidePeakHeight) })),
                    new DhRoofPolylineInputData("nok", new DhGePolylijn(new[] { new DhGePunt(sideWidth + (width + dormerWidth)/2, frontOffset, sidePeakHeight), new DhGePunt(sideWidth + width, frontOffset, sidePeakHeight) }))
                }
            };
        }

        /// <summary>
        /// A main gable plus a shed, with near-round coordinates.
        /// </summary>
        public static DwellingWithExpectedDimensions Duplex04_GableRoofWithAddon(InstanceDefaults defaults,
            GridConstructionCreator gridConstructionCreator, DhInstantiesModel buildingModel, DhModel searchModel)
        {
            var width = 11860.0;
            var depth = 10000.0;
            var peakHeight = 9500.0;

            // The main front gutter is at 5473.1 and the rear gutter at 5447.7.
            var rooflineWallTopSegments = new DhRoofPolylineInputData[][]
            {
                new DhRoofPolylineInputData[] // Hoofdgebouw
                {
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(3000, 0, 5473.12521934509), new DhGePunt(8000, 1.49011611938477E-08, 5473.12521934509) })),
                    new DhRoofPolylineInputData("nok", new DhGePolylijn(new[] { new DhGePunt(3000, 4499.9999999851, 8387.20876117085), new DhGePunt(8000, 4499.9999999851, 8387.20876117085) })),
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(3000, 8999.9999999851, 5447.7270299738), new DhGePunt(7999.9999999404, 8999.9999999851, 5447.7270299738) }))
                },
                new DhRoofPolylineInputData[] // schuur
                {
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(0, 5000, 3154.99973297119), new DhGePunt(3000.0000000596, 5000.0000000149, 3154.99973297119) })),
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(new[] { new DhGePunt(0, 10999.9999999851, 2721.53905721811), new DhGePunt(3000, 10999.9999999702, 2721.53905721811) }))
                }

            };

            // The expected width 11860 is given as it stands. The roof lines span x 0 to 8000.
            var dwelling = new DwellingWithExpectedDimensions(gridConstructionCreator.CreateDwellingFromRooflines(defaults, buildingModel, searchModel, rooflineWallTopSegments), width, depth, peakHeight);
            // Nothing is added after the call.
            return dwelling;
        }
#endregion
    }
}
