/*
 * Builds sample and test building models on grids (DhStramienObject): static factories set grid
 * line counts and bay measurements, and instance methods assemble whole dwellings from roof
 * polylines, roof XML or ASCII layout sketches. The main path goes from roof input through
 * CalculateGridConstructions to a grid, then a building instance whose grid properties are filled
 * before walls, layouts, roofs and energy room groups are added in that order. Optional test
 * features follow, chosen by the DebugOverrides flags, and last the update callback passed to the
 * constructor runs. Roof offset overrides are set on RoofMaker just before roofs are added.
 */
using Common.Logging;
using DhDaken;
using DhGeometrie;
using static DhGeometrieBewerkingen.Dh3DNaar2D5Converter;
using TelroRix;
using DhObject;
using DhStramien;
using GalreLin;
using Stramien.Geometrie;
using System;
using System.Collections.Generic;
using System.Linq;
#pragma warning disable CS0612

namespace DhGebouwModel.Grid
{
    /// <summary>
    /// Creator class.
    /// </summary>
    public partial class GridConstructionCreator
    {
        /// <summary>
        /// Optional plan-view callbacks that take a geometry, an instance and a map of
        /// PlanViewVerzoek requests keyed by string and return a geometry; each stays null unless
        /// the constructor receives it.
        /// </summary>
        private readonly Func<DhGeGeometrie,DhInstantie,Dictionary<string, PlanViewVerzoek>, DhGeGeometrie> mPlanviewFacadeGeometry;
        private readonly Func<DhGeGeometrie,DhInstantie, Dictionary<string, PlanViewVerzoek>, DhGeGeometrie> mPlanviewLayoutGeometry;
        private readonly Func<DhGeGeometrie, DhInstantie, Dictionary<string, PlanViewVerzoek>, DhGeGeometrie> mPlanviewRoofGeometry;
        /// <summary>
        /// Final hook run by CreateDwellingFromGridConstructions after the dwelling is assembled;
        /// it is always invoked there with a null geometry argument.
        /// </summary>
        private readonly Action<DhInstantie, DhInstantiesModel, DhModel, DhGeGeometrie> mUpdateDwelling; 

        public double offset { get; set; }
        public string Identifier { get; set; }

        /// <summary>
        /// Read by CreateDwellingFromGridConstructions to pick wall options and test features;
        /// assigning null makes that method throw when it reads a flag.
        /// </summary>
        public GridConstructionCreatorDebugOverrides DebugOverrides { get; set; }

        /// <summary>
        /// All parameters are optional; only UpdateDwelling and the three plan-view functions are
        /// kept in fields.
        /// </summary>
        public GridConstructionCreator(
            Func<DhInstantie,DhGeGeometrie> facadeGeometry = null,
            Func<DhInstantie,DhGeGeometrie> roofGeometry = null,
            Func<DhInstantie, DhGeGeometrie> layoutGeometry = null,
            Func<DhInstantie, DhGeGeometrie> RoomGeometry = null,
            Action<DhInstantie, DhInstantiesModel, DhModel, DhGeGeometrie> UpdateDwelling = null,
            Func<DhGeGeometrie, DhInstantie, Dictionary<string, PlanViewVerzoek>, DhGeGeometrie> planviewFacadeGeometry = null,
            Func<DhGeGeometrie, DhInstantie, Dictionary<string, PlanViewVerzoek>, DhGeGeometrie> planViewLayoutGeometry = null,
            Func<DhGeGeometrie, DhInstantie, Dictionary<string, PlanViewVerzoek>, DhGeGeometrie> planviewRoofGeometry = null)
        {
            mUpdateDwelling = UpdateDwelling;
            mPlanviewFacadeGeometry = planviewFacadeGeometry;
            mPlanviewLayoutGeometry = planViewLayoutGeometry;
            mPlanviewRoofGeometry = planviewRoofGeometry;
            // A fresh overrides object per creator, so every flag starts at its default until a
            // caller changes it.
            DebugOverrides = new GridConstructionCreatorDebugOverrides();
        }

        /// <summary>
        /// Returns a grid built from a base of 10 by 10 by 2 with two inner placements, then
        /// rescales the first four X and Y bays to the given totals and sets the first storey
        /// height.
        /// </summary>
        public static DhStramienObject TestGrid(double totalWidth = 5700.0, double totalDepth = 7600.0, double height = 2600.0)
        {
            // The two placements are given as index points: one runs along X at Y index 2 from X 5
            // to 8, the other along Y at X index 3 from Y 4 to 7; only the generated BasisStramien
            // is kept.
            var g = new DhIndelingStramien
            {
                BasisStramien = { NX = 10, NY = 10, NZ = 2 },
                Plaatsingen1D =
                {
                    new DhStramienPlaatsingInwendig { Van = new DhStramienPunt(5, 2, 0), Tot = new DhStramienPunt(8, 2, 0) },
                    new DhStramienPlaatsingInwendig { Van = new DhStramienPunt(3, 4, 0), Tot = new DhStramienPunt(3, 7, 0) },
                }
            }.GenereerStramien().BasisStramien;
            // X bays are fixed shares of totalWidth whose parts sum to 5700: with the default 5700
            // they are 1000, 1000, 2500 and 1200, and with 11400 each doubles.
            g.MatenX[0] = new DhStramienMaat { Waarde = totalWidth * 1000 / 5700 };
            g.MatenX[1] = new DhStramienMaat { Waarde = totalWidth * 1000 / 5700 };
            g.MatenX[2] = new DhStramienMaat { Waarde = totalWidth * 2500 / 5700 };
            g.MatenX[3] = new DhStramienMaat { Waarde = totalWidth * 1200 / 5700 };
            // Y bays follow the same scheme over 7600: the default depth gives 1000, 2000, 3600
            // and 1000, which add back up to 7600.
            g.MatenY[0] = new DhStramienMaat { Waarde = totalDepth * 1000 / 7600 };
            g.MatenY[1] = new DhStramienMaat { Waarde = totalDepth * 2000 / 7600 };
            g.MatenY[2] = new DhStramienMaat { Waarde = totalDepth * 3600 / 7600 };
            g.MatenY[3] = new DhStramienMaat { Waarde = totalDepth * 1000 / 7600 };
            // Only the first storey gets a height; it is used as given, not scaled.
            g.MatenZ[0] = new DhStramienMaat { Waarde = height };
            return g;
        }

        /// <summary>
        /// Fixed-size grid with two X bays (3000 + 2700 = 5700), three Y bays (3800 + 1000 + 2800 =
        /// 7600) and two Z measurements, 2800 and 1000.
        /// </summary>
        public static DhStramienObject AtticTestGrid()
        {
            return new DhStramienObject
            {
                NX = 3, NY = 4, NZ = 3,
                MatenX = { [0] = new DhStramienMaat { Waarde = 3000 }, [1] = new DhStramienMaat { Waarde = 2700 } },
                MatenY = { [0] = new DhStramienMaat { Waarde = 3800 }, [1] = new DhStramienMaat { Waarde = 1000 }, [2] = new DhStramienMaat { Waarde = 2800 } },
                MatenZ = { [0] = new DhStramienMaat { Waarde = 2800 }, [1] = new DhStramienMaat { Waarde = 1000 } },
            };
        }

        /// <summary>
        /// Each count is one more than the number of bays set, as for every grid here: five X bays
        /// give NX = 6 and three Y bays give NY = 4. X shares sum to 5700 and Y shares to 2600, so
        /// the defaults yield 1000, 1000, 2000, 1000, 700 across and 1000, 1000, 600 up.
        /// </summary>
        public static DhStramienObject FacadeTestGrid(double totalWidth = 5700.0, double totalHeight = 2600.0)
        {
            return new DhStramienObject
            {
                NX = 6, NY = 4, NZ = 1,
                MatenX = { [0] = new DhStramienMaat { Waarde = totalWidth * 1000 / 5700 }
                  , [1] = new DhStramienMaat { Waarde = totalWidth * 1000 / 5700 }
                  , [2] = new DhStramienMaat { Waarde = totalWidth * 2000 / 5700 }
                  , [3] = new DhStramienMaat { Waarde = totalWidth * 1000 / 5700 }
                  , [4] = new DhStramienMaat { Waarde = totalWidth *  700 / 5700 }
                },
                MatenY = { [0] = new DhStramienMaat { Waarde = totalHeight * 1000 / 2600 }
                   , [1] = new DhStramienMaat { Waarde = totalHeight * 1000 / 2600 }
                   , [2] = new DhStramienMaat { Waarde = totalHeight * 600 / 2600 }
                }
            };
        }

        /// <summary>
        /// Only the shape of the ASCII text is used: its row count and first row length give the
        /// grid line counts, while bay sizes come from the two arrays and the characters themselves
        /// are not read.
        /// </summary>
        public static DhStramienObject AsciiTestGrid(string ascii, double[] xMeasurements, double[] yMeasurements)
        {
            m_Logger.Info($"AsciiTestGrid: creating grid with x measurements {string.Join(",", xMeasurements)} and y measurements {string.Join(",", yMeasurements)}");

            // Blank lines are dropped, so a trailing newline adds no row; text with no non-empty
            // line leaves rows empty and rows[0] throws.
            var rows = ascii.Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);

            var grid = new DhStramienObject();
            // One more grid line than characters: rows "abc" and "def" give NX = 4 and NY = 3.
            grid.NX = rows[0].Length + 1;
            grid.NY = rows.Length + 1;
            grid.NZ = 1;
            // Each array fills bays from index 0 without any check against the counts taken from
            // the text.
            for (int i = 0; i < xMeasurements.Length; ++i)
            {
                grid.MatenX[i] = new DhStramienMaat { Waarde = xMeasurements[i] };
            }
            for (int i = 0; i < yMeasurements.Length; ++i)
            {
                grid.MatenY[i] = new DhStramienMaat { Waarde = yMeasurements[i] };
            }
            return grid;
        }
        /// <summary>
        /// General grid factory: each axis gets one more grid line than it has measurements, so x
        /// {4900}, y {8000}, z {2600, 2600} give NX = 2, NY = 2, NZ = 3.
        /// </summary>
        public static DhStramienObject Grid(double[] xMeasurements, double[] yMeasurements, double[] zMeasurements)
        {
            var grid = new DhStramienObject();
            grid.NX = xMeasurements.Length + 1;
            grid.NY = yMeasurements.Length + 1;
            grid.NZ = zMeasurements.Length + 1;
            for (int i = 0; i < xMeasurements.Length; ++i)
            {
                grid.MatenX[i] = new DhStramienMaat { Waarde = xMeasurements[i] };
            }

            for (int i = 0; i < yMeasurements.Length; ++i)
            {
                grid.MatenY[i] = new DhStramienMaat { Waarde = yMeasurements[i] };
            }

            for (int i = 0; i < zMeasurements.Length; ++i)
            {
                grid.MatenZ[i] = new DhStramienMaat { Waarde = zMeasurements[i] };
            }

            return grid;
        }

        /// <summary>
        /// Fixed grid with three X bays (1600, 900, 500) and two Y bays (2000, 600) on one level.
        /// </summary>
        public static DhStramienObject InteriorWallTestGrid()
        {
            return new DhStramienObject
            {
                NX = 4, NY = 3, NZ = 1,
                MatenX = { [0] = new DhStramienMaat { Waarde = 1600 }, [1] = new DhStramienMaat { Waarde =  900 }, [2] = new DhStramienMaat { Waarde =  500 } },
                MatenY = { [0] = new DhStramienMaat { Waarde = 2000 }, [1] = new DhStramienMaat { Waarde =  600 } },
            };
        }

        /// <summary>
        /// Single bay of sizeX by sizeY; NZ = 1, so no Z measurement is set.
        /// </summary>
        public static DhStramienObject FlatRoofPlaneTestGrid(double sizeX, double sizeY)
        {
            return new DhStramienObject
            {
                NX = 2, NY = 2, NZ = 1,
                MatenX = { [0] = new DhStramienMaat { Waarde = sizeX } },
                MatenY = { [0] = new DhStramienMaat { Waarde = sizeY } }
            };
        }

        #region ascii for facades

        /// <summary>
        /// Builds a mid-terrace house on a fixed grid and attaches one facade made from an ASCII
        /// sketch.
        /// </summary>
        public DhInstantie CreateTestFrontFacade(InstanceDefaults defaults, DhInstantiesModel buildingModel, DhModel searchModel)
        {
            var instance = DhInstanceCreator.InstantiateMidTerraceHouse(buildingModel, searchModel);
            // One X bay of 5700, two Y bays of 3800 and two Z measurements, 2600 and 3800.
            var buildingGrid = new DhStramienObject { NX = 2, NY = 3, NZ = 3 };
            buildingGrid.MatenX[0] = new DhStramienMaat { Waarde = 5700 };
            buildingGrid.MatenY[0] = new DhStramienMaat { Waarde = 3800 };
            buildingGrid.MatenY[1] = new DhStramienMaat { Waarde = 3800 };
            buildingGrid.MatenZ[0] = new DhStramienMaat { Waarde = 2600 };
            buildingGrid.MatenZ[1] = new DhStramienMaat { Waarde = 3800 };
            FillGridProperties(instance, buildingGrid, null);
            // Three rows of five characters each, matching the five X and three Y measurements
            // passed below.
            var ascii = ".....\n.w.d.\n...d.\n";

            // The facade measurements add up to the building grid: 500 + 3300 + 500 + 900 + 500 =
            // 5700 across, and 800 + 1300 + 500 = 2600 up, the same as the first X bay and first
            // storey.
            var facadeInstance = CreateAsciiFacade(defaults, ascii, new[] {500, 3300, 500, 900, 500}, new[] {800, 1300, 500}, buildingModel, searchModel);
            instance.AddStructureItem(StructureItem.BuildingFacades, facadeInstance);
            facadeInstance.SetGridSurface(new DhStramienPolygoon(SimpleGridLocation(0, 0, 0), SimpleGridLocation(1, 0, 1)));
            return instance;
        }

        #endregion

        #region roofs

        /// <summary>
        /// Builds a dwelling from one roof group of three polylines, "goot", "nok" and "goot",
        /// through the full CreateDwellingFromRooflines path.
        /// </summary>
        public DhInstantie CreateDwellingGableRoof(InstanceDefaults defaults, DhInstantiesModel buildingModel, DhModel searchModel)
        {
            // The outer array holds roof groups and each inner array the polylines of one group,
            // listed in order across the roof in Y.
            DhRoofPolylineInputData[][] roofLines = new[]
            {
                new[]
                {
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(
                        new []
                        {
                            new DhGePunt(                0, 1.4901161193847656e-08, 5460.000038146973),
                            new DhGePunt(6000.000000059605,                      0, 5460.000038146973),
                        })),
                    new DhRoofPolylineInputData("nok", new DhGePolylijn(
                        new []
                        {
                            new DhGePunt(                0,              4250, 8359.999656677246),
                            new DhGePunt(5999.999999940395, 4250.000000014901, 8359.999656677246),
                        })),
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(
                        new []
                        {
                            new DhGePunt(                0,              8500, 5447.499752044678),
                            new DhGePunt(5999.999999940395, 8500.000000014901, 5447.499752044678),
                        })),
                },
            };
            return CreateDwellingFromRooflines(defaults, buildingModel, searchModel, roofLines);
        }

        /// <summary>
        /// Uses the same polylines as CreateDwellingGableRoof except for a "nok" Y of 4500 instead
        /// of 4250, and builds on a shorter path: a mid-terrace house, walls with the given flags
        /// and roofs, with no layouts, energy room groups, roof offset overrides, debug features or
        /// update callback.
        /// </summary>
        public DhInstantie CreateDwellingGutterJointGableRoof(InstanceDefaults defaults, DhInstantiesModel buildingModel, DhModel searchModel, bool withCommonWalls = false, bool withWindows = false)
        {
            DhRoofPolylineInputData[][] roofLines = new[]
            {
                new[]
                {
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(
                        new []
                        {
                            new DhGePunt(                0, 1.4901161193847656e-08, 5460.000038146973),
                            new DhGePunt(6000.000000059605,                      0, 5460.000038146973),
                        })),
                    new DhRoofPolylineInputData("nok", new DhGePolylijn(
                        new []
                        {
                            new DhGePunt(                0,              4500, 8359.999656677246),
                            new DhGePunt(5999.999999940395, 4500.000000014901, 8359.999656677246),
                        })),
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(
                        new []
                        {
                            new DhGePunt(                0,              8500, 5447.499752044678),
                            new DhGePunt(5999.999999940395, 8500.000000014901, 5447.499752044678),
                        })),
                },
            };
            // A null result means no grid could be derived, and then nothing is created.
            GridConstructions gridConstructions = CalculateGridConstructions(roofLines);
            if (gridConstructions == null) return null;

            // Unlike CreateDwellingFromGridConstructions, this does not go through
            // defaults.Building.
            var instance = DhInstanceCreator.InstantiateMidTerraceHouse(buildingModel, searchModel);
            FillGridProperties(instance, gridConstructions.Grid, null);

            // Grid properties must already be on the instance here; the last flag turns off
            // placing common walls as facades.
            AddWalls(defaults, buildingModel, searchModel, gridConstructions, instance, withCommonWalls, withWindows, false);
            AddRoofs(defaults, buildingModel, searchModel, gridConstructions, instance);

            return instance;
        }

        /// <summary>
        /// Two roof groups: a main group whose two "goot" lines carry 400 as a third argument, and
        /// a second group at X 6000 to 9000 whose two "goot" lines are lower, at 2800.
        /// </summary>
        public DhInstantie CreateDwellingGableRoofWithAddon(InstanceDefaults defaults, DhInstantiesModel buildingModel, DhModel searchModel)
        {
            DhRoofPolylineInputData[][] roofLines = new[]
            {
                new[]
                {
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(
                        new []
                        {
                            new DhGePunt(0, 0, 5460),
                            new DhGePunt(6000, 0, 5460),
                        }), 400),
                    new DhRoofPolylineInputData("nok", new DhGePolylijn(
                        new []
                        {
                            new DhGePunt(   0, 4500, 8360),
                            new DhGePunt(6000, 4500, 8360),
                        })),
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(
                        new []
                        {
                            new DhGePunt(    0, 8500, 5450),
                            new DhGePunt(6000, 8500, 5450),
                        }), 400),
                },
                new[]
                {
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(
                        new []
                        {
                            new DhGePunt(6000, 6000, 2800),
                            new DhGePunt(9000, 6000, 2800),
                        })),
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(
                        new []
                        {
                            new DhGePunt(6000, 11000, 2800),
                            new DhGePunt(9000, 11000, 2800),
                        })),
                },
            };
            // The offset override is the most common Offset over all five lines; if the three
            // lines built without the third argument share one Offset, they outweigh the two lines
            // with 400.
            return CreateDwellingFromRooflines(defaults, buildingModel, searchModel, roofLines);
        }

        /// <summary>
        /// The main group spans X 3000 to 8000 and the second group X 0 to 3000, so the two groups
        /// meet at X 3000.
        /// </summary>
        public DhInstantie CreateDwellingGableRoofWithAddon2(InstanceDefaults defaults, DhInstantiesModel buildingModel, DhModel searchModel)
        {
            DhRoofPolylineInputData[][] roofLines = new[]
            {
                new[]
                {
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(
                        new []
                        {
                            new DhGePunt(3000, 0, 5473.12521934509),
                            new DhGePunt(8000, 1.49011611938477e-08, 5473.12521934509),
                        })),
                    new DhRoofPolylineInputData("nok", new DhGePolylijn(
                        new []
                        {
                            new DhGePunt(3000, 4499.9999999851, 8387.20876117085),
                            new DhGePunt(8000, 4499.9999999851, 8387.20876117085),
                        })),
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(
                        new []
                        {
                            new DhGePunt(           3000, 8999.9999999851, 5447.7270299738),
                            new DhGePunt(7999.9999999404, 8999.9999999851, 5447.7270299738),
                        })),
                },
                new[]
                {
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(
                        new []
                        {
                            new DhGePunt(              0,            5000, 3154.99973297119),
                            new DhGePunt(3000.0000000596, 5000.0000000149, 3154.99973297119),
                        })),
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(
                        new []
                        {
                            new DhGePunt(   0, 10999.9999999851, 2721.53905721811),
                            new DhGePunt(3000, 10999.9999999702, 2721.53905721811),
                        })),
                },
            };
            return CreateDwellingFromRooflines(defaults, buildingModel, searchModel, roofLines);
        }

        /// <summary>
        /// Builds a two-storey dwelling with no roof input: two ASCII layouts, one per storey, plus
        /// energy room groups, and no walls or roofs.
        /// </summary>
        public DhInstantie CreateDwellingFlatRoofLayoutsOnly(InstanceDefaults defaults, DhInstantiesModel buildingModel, DhModel searchModel)
        {
            var totalHoogte = 2600.0;
            var totalBreedte = 4900.0;
            var totalDiepte = 8000.0;

            // One bay of 4900 by 8000 and two storeys of 2600, giving NX = 2, NY = 2 and NZ = 3.
            var buildingGrid = Grid(new[] { totalBreedte }, new[] { totalDiepte }, new[] { totalHoogte, totalHoogte });
            var instance = DhInstanceCreator.InstantiateMidTerraceHouse(buildingModel, searchModel);

            FillGridProperties(instance, buildingGrid, null);
            // Layout bays must sum to the building bays: across, 2950 + 1100 + 850 = 4900; in
            // depth, 1600 + 300 + 2600 + 1000 + 2500 = 8000.
            var layoutInstance1 = CreateAsciiLayout(
                true,
                defaults,
                "+-----------+\n|...........|\n|........+--+\n|........|..|\n|.....+->+..|\n|.....|.....|\n|.....|.....|\n|.....|..+<-+\n|.....|..|..|\n|.....|..+--+\n|.....|..|..|\n|.....|..v..|\n+-----+--+--+\n",
                new[] { totalBreedte - 1950, 1100, 850 },
                new[] { totalDiepte * 2 / 10, 300, 2600, 1000, totalDiepte * 8 / 10 - 3900 },
                new[] { totalHoogte },
                "indeling",
                buildingModel,
                searchModel,
                true,
                false);

            instance.AddStructureItem(StructureItem.BuildingLayouts, layoutInstance1);
            // First layout covers the whole floor plan at Z index 0, the ground storey.
            layoutInstance1.SetGridSurface(new DhStramienPolygoon(SimpleGridLocation(0, 0, 0), SimpleGridLocation(1, 1, 0)));

            // Second layout uses tenths of the totals: 1470, 980, 490, 980, 980 across (4900) and
            // 1600, 800, 1600, 800, 3200 in depth (8000).
            var layoutInstance2 = CreateAsciiLayout(
                false,
                defaults,
                "+------+------+\n|......|......|\n|......|......|\n|......|......|\n|---+->+<-----+\n|...|........\u00a0 \n|...v........\u00a0 \n|---+----+..+\u00a0 \n|........|..|\u00a0 \n|........v..|\u00a0 \n|........+..+-+\n|........|....|\n|........+<---+\n|........|....|\n+--------+----+\n",
                new[] { totalBreedte * 3 / 10, totalBreedte * 2 / 10, totalBreedte * 1 / 10, totalBreedte * 2 / 10, totalBreedte * 2 / 10 },
                new[] { totalDiepte * 2 / 10, totalDiepte * 1 / 10, totalDiepte * 2 / 10, totalDiepte * 1 / 10, totalDiepte * 4 / 10 },
                new[] { totalHoogte },
                "indeling",
                buildingModel,
                searchModel,
                false,
                true);

            instance.AddStructureItem(StructureItem.BuildingLayouts, layoutInstance2);
            // Second layout sits one storey up, at Z index 1; both surfaces span grid locations 0
            // to 1 in X and Y.
            layoutInstance2.SetGridSurface(new DhStramienPolygoon(SimpleGridLocation(0, 0, 1), SimpleGridLocation(1, 1, 1)));

            // Added last so the room groups are built after both layouts are attached.
            AddEnergyRoomGroups(defaults, instance, buildingModel, searchModel);
            return instance;
        }

        /// <summary>
        /// Five polylines in one group: heights 3600, 5000, 6400, 5000, 3600 at Y positions 0,
        /// 1200, 4800, 8400 and 9600, derived from schuurHoogte, which is used here as the Y
        /// extent.
        /// </summary>
        public DhInstantie CreateDwellingMansardRoof(InstanceDefaults defaults, DhInstantiesModel buildingModel, DhModel searchModel)
        {
            var sleutelHoogte = 3600.0;
            var nokHoogte = 5000.0;
            var middenHoogte = 6400.0;
            var schuurHoogte = 9600.0;
            var hillbreedte = 6700.0;

            // The last two polylines list their points from X = hillbreedte back to 0, the reverse
            // of the first three.
            DhRoofPolylineInputData[][] roofLines = new[]
            {
                new[]
                {
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(
                        new []
                        {
                            new DhGePunt(    0, 0, sleutelHoogte),
                            new DhGePunt(hillbreedte, 0, sleutelHoogte),
                        })),
                    new DhRoofPolylineInputData("nok", new DhGePolylijn(
                        new []
                        {
                            new DhGePunt(            0, schuurHoogte / 8, nokHoogte),
                            new DhGePunt(hillbreedte, schuurHoogte / 8, nokHoogte),
                        })),
                    new DhRoofPolylineInputData("nok", new DhGePolylijn(
                        new []
                        {
                            new DhGePunt(            0, schuurHoogte / 2, middenHoogte),
                            new DhGePunt(hillbreedte, schuurHoogte / 2, middenHoogte),
                        })),
                    new DhRoofPolylineInputData("nok", new DhGePolylijn(
                        new []
                        {
                            new DhGePunt(hillbreedte, schuurHoogte * 7 / 8, nokHoogte),
                            new DhGePunt(    0, schuurHoogte * 7 / 8, nokHoogte),
                        })),
                    new DhRoofPolylineInputData("goot", new DhGePolylijn(
                        new []
                        {
                            new DhGePunt(hillbreedte, schuurHoogte, sleutelHoogte),
                            new DhGePunt(    0, schuurHoogte, sleutelHoogte),
                        })),
                },
            };
            // Passing the roof lines on also lets their most common Offset set the RoofMaker
            // overrides.
            return CreateDwellingFromRooflines(defaults, buildingModel, searchModel, roofLines);
        }

        /// <summary>
        /// Roof input comes only as XML, so null roof lines are passed on and the RoofMaker offset
        /// overrides are not set.
        /// </summary>
        public DhInstantie CreateDwellingFromRoofXml(InstanceDefaults defaults, DhInstantiesModel buildingModel, DhModel searchModel, string xml)
        {
            m_Logger.Info("CreateDwellingFromRoofXml: start");
            GridConstructions gridConstructions = CalculateGridConstructions(xml);
            if (gridConstructions == null)
                return null;

            return CreateDwellingFromGridConstructions(defaults, buildingModel, searchModel, null, null, gridConstructions);
        }

        /// <summary>
        /// Shared entry for every polyline-based dwelling; returns null when no grid constructions
        /// can be derived from the lines.
        /// </summary>
        public DhInstantie CreateDwellingFromRooflines(
            InstanceDefaults defaults,
            DhInstantiesModel buildingModel,
            DhModel searchModel,
            IEnumerable<IEnumerable<DhRoofPolylineInputData>> roofLines,
            IEnumerable<DwellingConstructionRoofOverride> roofOverrides = null)
        {
            m_Logger.Info("CreateDwellingFromRooflines: start");
            GridConstructions gridConstructions = CalculateGridConstructions(roofLines);
            if (gridConstructions == null)
                return null;

            return CreateDwellingFromGridConstructions(defaults, buildingModel, searchModel, roofLines, roofOverrides, gridConstructions);
        }

        /// <summary>
        /// Assembly order matters: grid properties before walls, walls and layouts before the
        /// offset overrides, the overrides before roofs, roofs before energy room groups, then
        /// debug features and the update callback.
        /// </summary>
        private DhInstantie CreateDwellingFromGridConstructions(InstanceDefaults defaults, DhInstantiesModel buildingModel, DhModel searchModel, IEnumerable<IEnumerable<DhRoofPolylineInputData>> roofLines, IEnumerable<DwellingConstructionRoofOverride> roofOverrides, GridConstructions gridConstructions)
        {
            m_Logger.Info("CreateDwellingFromRooflines: calculated grid constructions");
            // Overrides replace any already on the grid constructions, but only when given; null
            // keeps those set by the calculation.
            if (roofOverrides != null)
                gridConstructions.Overrides = roofOverrides;

            // Unlike the mid-terrace helpers, the building comes from the defaults, so its type
            // follows InstanceDefaults.
            var instance = defaults.Building.CreateInstance(buildingModel, searchModel);
            FillGridProperties(instance, gridConstructions.Grid, null);

            m_Logger.Info("CreateDwellingFromRooflines: created building");

            // Everything from walls to the update callback runs inside this context, which is
            // disposed once assembly ends.
            using (new DhKozijnModuleContextCYLEBEX3D()) {
            AddWalls(defaults, buildingModel, searchModel, gridConstructions, instance, DebugOverrides.WithCommonWalls, DebugOverrides.WithWindows, DebugOverrides.CommonWallAsFacade);
            m_Logger.Info("CreateDwellingFromRooflines: added walls");
            AddLayouts(defaults, buildingModel, searchModel, gridConstructions, instance);
            m_Logger.Info("CreateDwellingFromRooflines: added layouts");

            // Skipped for XML input, where roofLines is null.
            if (roofLines != null)
            {
                // Picks the Offset used by the most lines across all groups; GroupBy keeps
                // first-seen order and OrderByDescending is stable, so a tie goes to the value met
                // first. Non-null but empty roof lines make First throw. This local is separate
                // from the offset property, which stays unchanged.
                var offset = (double)roofLines.SelectMany(lines => lines)
                  .GroupBy(line => line.Offset)
                  .OrderByDescending(group => group.Count())
                  .Select(group => group.Key)
                  .First();
                // The three RoofMaker overrides get the same value and are set before AddRoofs
                // runs; this method does not reset them afterwards.
                RoofMaker.SetFacadeOffsetOverride(offset);
                RoofMaker.SetFlatroofOffsetOverride(offset);
                RoofMaker.SetGutterOffsetOverride(offset);
            }

            // Roofs are added after walls and layouts on the same instance and grid constructions.
            AddRoofs(defaults, buildingModel, searchModel, gridConstructions, instance);
            m_Logger.Info("CreateDwellingFromRooflines: added roofs");

            AddEnergyRoomGroups(defaults, instance, buildingModel, searchModel);
            m_Logger.Info("CreateDwellingFromRooflines: added energy room groups");

            // Each test feature is added only when its DebugOverrides flag is set, after the
            // energy room groups; the overhang also gets the grid.
            if (DebugOverrides.WithBalcony1)
                BalconyMaker.TestBalcony1(defaults, instance, buildingModel, searchModel);
            if (DebugOverrides.WithBalcony2)
              BalconyMaker.TestBalcony2(defaults, instance, buildingModel, searchModel);
            if (DebugOverrides.WithLoggia1)
                LoggiaMaker.TestLoggiaLinks(defaults, instance, buildingModel, searchModel);
            if (DebugOverrides.WithLoggia2)
              LoggiaMaker.TestLoggiaRechts(defaults, instance, buildingModel, searchModel);
            if (DebugOverrides.WithOverhang)
              RoofMaker.TestAfdak(defaults, instance, buildingModel, searchModel, gridConstructions.Grid);

            m_Logger.Info("CreateDwellingFromRooflines: processed debug overrides");
            // A second context of the same type is opened inside the outer one just around the
            // update callback.
            using (new DhKozijnModuleContextCYLEBEX3D())
            {
                // mUpdateDwelling is only set when the constructor received UpdateDwelling; with
                // the default null the final update is skipped.
                mUpdateDwelling?.Invoke(instance, buildingModel, searchModel, null);
            }
            m_Logger.Info("CreateDwellingFromRooflines: updated dwelling");
            }

            return instance;
        }
#endregion
        /// <summary>
        /// Fixed at false; nothing in the class can change it.
        /// </summary>
        private static bool CanOffsetChangeGridSize { get { return false; } }
    }
}
