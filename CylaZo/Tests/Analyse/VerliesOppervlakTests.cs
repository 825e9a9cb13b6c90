/*
 * Tests the loss-surface analysis (VerliesoppervlakAnalysis.DetermineVerliesOppervlakken) on small
 * floor plans built in code. Setup configures a shared search context once per process and gives
 * each test a fresh instance model. Each test adds rectangular rooms to a new geometry through
 * AddRoom, which registers a room definition the first time its code is missing. The test then
 * runs the analysis and compares the resulting surfaces' bounding boxes, in order, with a
 * hand-computed list. The wall and file-export helpers build the same kind of geometry for walls
 * and for opening a model outside the test.
 */
using CYMELIA;
using DBBCommon.Interfaces;
using LorsaLin;
using DhDbData;
using DhGebouwModel;
using DhGeometrie;
using TorleVel;
using CylaZo.Analyse;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace CylaZo.Tests.Analyse
{
    [TestClass]
    public class VerliesOppervlakTests
    {
        /// <summary>
        /// Recreated in Setup before every test, so no test sees instances from another test; it is
        /// passed to every analysis call.
        /// </summary>
        DhInstantiesModel mInstanceModel;

        /// <summary>
        /// Runs before each test method, while the guarded initialisation inside InitiateZoektocht
        /// does its work only the first time in a process.
        /// </summary>
        [TestInitialize]
        public void Setup()
        {
            // Must run before the model is created on the next lines, because
            // DhProjectMagazijn.Nieuw reads Zoektocht.Model, which only exists after
            // initialisation.
            InitiateZoektocht(@"C:\Datasets\26.6.FAB.2");

            mInstanceModel = new DhProjectMagazijn();
            mInstanceModel.Nieuw(Zoektocht.Model);
        }

        /// <summary>
        /// Sets up the static search state: first the data-folder path, then the search store and
        /// colour database that are found from it, then the data version and name on the shared
        /// model, then the extractor and controller that are given that model.
        /// </summary>
        private void InitiateZoektocht(string digihuisPath)
        {
            // Zoektocht keeps static state, so this guard stops a second Initieer when several
            // tests run in the same process.
            if (!Zoektocht.IsGeinitieerd)
            {
                //// Initiate zoektocht in magazijn
                DhConfiguratie.ZetDigiHuisPad(digihuisPath);

                // Depends on the path set just above, because GeefModellenPad is resolved against
                // the configured folder.
                Zoektocht.Initieer(Path.Combine(DhConfiguratie.GeefModellenPad(DhConfiguratie.NivoType.SoortModel), "Magazijn"), DhDbDataManager.DhDbApplicatieType.DigiHuis);

                DhKleurenManager.SetDatabaseFolder(DhConfiguratie.NivoType.SoortModelAlgemeen, Path.Combine(DhConfiguratie.GeefDigiHuisPad(), "Data", "Database"));

                // Bepaal de huidige data-versie-info 
                string huidigeBCBDataVersieInfo;
                // The version string is read into a local and copied onto the model before
                // DataExtractor.Initieer receives that model, so the extractor starts with it
                // already set.
                DataExtractor.GeefDataVersie(out huidigeBCBDataVersieInfo);
                Zoektocht.Model.BCBDataVersieInfo = huidigeBCBDataVersieInfo;
                Zoektocht.Model.Naam = "BCB Magazijn";

                // Initialiseer de DataExtractor bij de Zoektocht
                DataExtractor.Initieer(Zoektocht.Model);

                //// Initiate zoekcontroller
                ZoekController.Initieer(DBBCommonUI.Properties.Settings.Default.StartBOTs, null, null);
            }
        }

        /// <summary>
        /// One isolated 5400 by 7900 room, stored as a floor polygon with height 0 to 2600, must
        /// give exactly six surfaces: floor, four walls and ceiling.
        /// </summary>
        [TestMethod]
        public void SingleRoomVerliesoppervlakken()
        {
            // Each test builds its own geometry, so the room definition that AddRoom registers is
            // created again per test.
            DhGeGeometrie geometry = new DhGeGeometrie();

            AddRoom("Room", new DhGePunt[]
            {
                new DhGePunt(0, 50, 0),
                new DhGePunt(5400, 50, 0),
                new DhGePunt(5400, 7950, 0),
                new DhGePunt(0, 7950, 0)
            }, geometry);

            // The result is indexed and counted below, so both the number of surfaces and their
            // order are part of what is checked.
            var result = VerliesoppervlakAnalysis.DetermineVerliesOppervlakken(geometry, mInstanceModel);

            // Read from the values, each box gives an x range, a y range and a z range. A
            // zero-thickness range marks the plane of the surface: z 0 to 0 is the floor, x 5400
            // to 5400 is the east wall and z 2600 to 2600 is the ceiling.
            DhGeBoundingBox[] boundingBoxes = new DhGeBoundingBox[]
            {
                new DhGeBoundingBox(0, 5400, 50, 7950, 0, 0),
                new DhGeBoundingBox(0, 5400, 50, 50, 0, 2600),
                new DhGeBoundingBox(5400, 5400, 50, 7950, 0, 2600),
                new DhGeBoundingBox(0, 5400, 7950, 7950, 0, 2600),
                new DhGeBoundingBox(0, 0, 50, 7950, 0, 2600),
                new DhGeBoundingBox(0, 5400, 50, 7950, 2600, 2600)
            };

            Assert.AreEqual(boundingBoxes.Length, result.Count, "Verkeerd aantal verliesoppervlakken");
            for (int i = 0; i < boundingBoxes.Length; i++)
            {
                // This test compares the boxes themselves through Equals, while the other tests
                // compare their DebugInfo strings.
                Assert.AreEqual(boundingBoxes[i], result[i].Surface.BoundingBox, $"Verliesoppervlak {i} is incorrect");
            }
        }

        /// <summary>
        /// Two rooms side by side with a 300 wide gap from x 5400 to 5700. The surfaces on both
        /// sides are expected to meet in the middle of the gap, at x 5550.
        /// </summary>
        [TestMethod]
        public void TwoRoomsVerliesoppervlakken()
        {
            DhGeGeometrie geometry = new DhGeGeometrie();

            AddRoom("Room1", new DhGePunt[]
            {
                new DhGePunt(0, 50, 0),
                new DhGePunt(5400, 50, 0),
                new DhGePunt(5400, 7950, 0),
                new DhGePunt(0, 7950, 0)
            }, geometry);

            AddRoom("Room2", new DhGePunt[]
            {
                new DhGePunt(5700, 50, 0),
                new DhGePunt(11100, 50, 0),
                new DhGePunt(11100, 7950, 0),
                new DhGePunt(5700, 7950, 0)
            }, geometry);

            // Surfaces are expected grouped per room: six for Room1 and then six for Room2.
            var result = VerliesoppervlakAnalysis.DetermineVerliesOppervlakken(geometry, mInstanceModel);

            // The shared boundary comes from the gap midpoint: (5400 + 5700) / 2 = 5550. Room1's
            // floor and ceiling stretch to 5550, Room2's start there, and each room keeps its own
            // copy of the wall at x 5550.
            DhGeBoundingBox[] boundingBoxes = new DhGeBoundingBox[]
            {
                new DhGeBoundingBox(0, 5550,    50, 7950,   0, 0),
                new DhGeBoundingBox(0, 5550,    50, 50,     0, 2600),
                new DhGeBoundingBox(0, 5550,    7950, 7950, 0, 2600),
                new DhGeBoundingBox(0, 0,       50, 7950,   0, 2600),
                new DhGeBoundingBox(0, 5550,    50, 7950,   2600, 2600),
                new DhGeBoundingBox(5550, 5550, 50, 7950,   0, 2600),

                new DhGeBoundingBox(5550, 11100,    50, 7950,   0, 0),
                new DhGeBoundingBox(5550, 11100,    50, 50,     0, 2600),
                new DhGeBoundingBox(11100, 11100,   50, 7950,   0, 2600),
                new DhGeBoundingBox(5550, 11100,    7950, 7950, 0, 2600),
                new DhGeBoundingBox(5550, 11100,    50, 7950,   2600, 2600),
                new DhGeBoundingBox(5550, 5550,     50, 7950,   0, 2600),
            };

            Assert.AreEqual(boundingBoxes.Length, result.Count, "Verkeerd aantal verliesoppervlakken");
            for (int i = 0; i < boundingBoxes.Length; i++)
            {
                Assert.AreEqual(boundingBoxes[i].DebugInfo, result[i].Surface.BoundingBox.DebugInfo, $"Verliesoppervlak {i} is incorrect");
            }
        }

        /// <summary>
        /// Room2 is moved 2000 up in y, so the rooms face each other only between y 2050 and 7950.
        /// Outside that span each room keeps its own outer wall, and steps are expected where the
        /// boundary jumps from the room edge to the gap midpoint.
        /// </summary>
        [TestMethod]
        public void TwoOffsetRoomsVerliesoppervlakken()
        {
            DhGeGeometrie geometry = new DhGeGeometrie();

            AddRoom("Room1", new DhGePunt[]
            {
                new DhGePunt(0, 50, 0),
                new DhGePunt(5400, 50, 0),
                new DhGePunt(5400, 7950, 0),
                new DhGePunt(0, 7950, 0)
            }, geometry);

            AddRoom("Room2", new DhGePunt[]
            {
                new DhGePunt(5700, 2050, 0),
                new DhGePunt(11100, 2050, 0),
                new DhGePunt(11100, 9950, 0),
                new DhGePunt(5700, 9950, 0)
            }, geometry);

            var result = VerliesoppervlakAnalysis.DetermineVerliesOppervlakken(geometry, mInstanceModel);

            // For Room1: where the rooms overlap, the wall sits at x 5550. Below y 2050 it stays
            // at Room1's own edge, x 5400, for y 50 to 2050, and a short 150 wide piece at y 2050
            // joins the two. The floor box still spans 0 to 5550 because it encloses the stepped
            // outline.
            DhGeBoundingBox[] boundingBoxes = new DhGeBoundingBox[]
            {
                new DhGeBoundingBox(0,      5550,   50,     7950,   0,      0),
                new DhGeBoundingBox(0,      5400,   50,     50,     0,      2600),
                new DhGeBoundingBox(0,      5550,   7950,   7950,   0,      2600),
                new DhGeBoundingBox(0,      0,      50,     7950,   0,      2600),
                new DhGeBoundingBox(0,      5550,   50,     7950,   2600,   2600),
                new DhGeBoundingBox(5400,   5400,   50,     2050,   0,      2600),

                new DhGeBoundingBox(5400,   5550,   2050,   2050,   0,      2600),
                new DhGeBoundingBox(5550,   5550,   2050,   7950,   0,      2600),

                new DhGeBoundingBox(5550,   11100,  2050,   9950,   0,      0),
                new DhGeBoundingBox(5550,   11100,  2050,   2050,   0,      2600),
                new DhGeBoundingBox(11100,  11100,  2050,   9950,   0,      2600),
                new DhGeBoundingBox(5700,   11100,  9950,   9950,   0,      2600),
                new DhGeBoundingBox(5550,   11100,  2050,   9950,   2600,   2600),
                new DhGeBoundingBox(5700,   5700,   7950,   9950,   0,      2600),

                new DhGeBoundingBox(5550,   5700,   7950,   7950,   0,      2600),
                new DhGeBoundingBox(5550,   5550,   2050,   7950,   0,      2600),
            };

            Assert.AreEqual(boundingBoxes.Length, result.Count, "Verkeerd aantal verliesoppervlakken");
            for (int i = 0; i < boundingBoxes.Length; i++)
            {
                Assert.AreEqual(boundingBoxes[i].DebugInfo, result[i].Surface.BoundingBox.DebugInfo, $"Verliesoppervlak {i} is incorrect");
            }
        }

        /// <summary>
        /// Adds Room3 north of Room2 with a 100 gap in y (9950 to 10050). Room3 lies 2100 above
        /// Room1 (7950 to 10050), and in this expectation only Room2's boundary moves to meet it.
        /// </summary>
        [TestMethod]
        public void ThreeOffsetRoomsVerliesoppervlakken()
        {
            DhGeGeometrie geometry = new DhGeGeometrie();

            AddRoom("Room1", new DhGePunt[]
            {
                new DhGePunt(0, 50, 0),
                new DhGePunt(5400, 50, 0),
                new DhGePunt(5400, 7950, 0),
                new DhGePunt(0, 7950, 0)
            }, geometry);

            AddRoom("Room2", new DhGePunt[]
            {
                new DhGePunt(5700, 2050, 0),
                new DhGePunt(11100, 2050, 0),
                new DhGePunt(11100, 9950, 0),
                new DhGePunt(5700, 9950, 0)
            }, geometry);

            AddRoom("Room3", new DhGePunt[]
            {
                new DhGePunt(3000, 10050, 0),
                new DhGePunt(8000, 10050, 0),
                new DhGePunt(8000, 13050, 0),
                new DhGePunt(3000, 13050, 0)
            }, geometry);

            var result = VerliesoppervlakAnalysis.DetermineVerliesOppervlakken(geometry, mInstanceModel);

            // Room2 and Room3 overlap in x from 5700 to 8000, so their boundary lies at the y
            // midpoint (9950 + 10050) / 2 = 10000. Room2's floor and ceiling therefore grow to y
            // 10000. Its north wall stays at 9950 only from x 8000 to 11100, and an 8000 to 8000
            // piece of 50 joins the two heights.
            DhGeBoundingBox[] boundingBoxes = new DhGeBoundingBox[]
            {
                new DhGeBoundingBox(0,      5550,   50,     7950,   0,      0),
                new DhGeBoundingBox(0,      5400,   50,     50,     0,      2600),
                new DhGeBoundingBox(0,      5550,   7950,   7950,   0,      2600),
                new DhGeBoundingBox(0,      0,      50,     7950,   0,      2600),
                new DhGeBoundingBox(0,      5550,   50,     7950,   2600,   2600),
                new DhGeBoundingBox(5400,   5400,   50,     2050,   0,      2600),

                new DhGeBoundingBox(5400,   5550,   2050,   2050,   0,      2600),
                new DhGeBoundingBox(5550,   5550,   2050,   7950,   0,      2600),

                new DhGeBoundingBox(5550,   11100,  2050,   10000,  0,      0),
                new DhGeBoundingBox(5550,   11100,  2050,   2050,   0,      2600),
                new DhGeBoundingBox(11100,  11100,  2050,   9950,   0,      2600),
                new DhGeBoundingBox(5550,   11100,  2050,   10000,  2600,   2600),
                new DhGeBoundingBox(8000,   11100,  9950,   9950,   0,      2600),
                new DhGeBoundingBox(8000,   8000,   9950,   10000,  0,      2600),
                new DhGeBoundingBox(5700,   5700,   7950,   10000,  0,      2600),
                new DhGeBoundingBox(5700,   8000,   10000,  10000,  0,      2600),
                new DhGeBoundingBox(5550,   5700,   7950,   7950,   0,      2600),
                new DhGeBoundingBox(5550,   5550,   2050,   7950,   0,      2600),

                new DhGeBoundingBox(3000,   8000,   10000,  13050,  0,      0),
                new DhGeBoundingBox(8000,   8000,   10000,  13050,  0,      2600),
                new DhGeBoundingBox(3000,   8000,   13050,  13050,  0,      2600),
                new DhGeBoundingBox(3000,   3000,   10050,  13050,  0,      2600),
                new DhGeBoundingBox(3000,   8000,   10000,  13050,  2600,   2600),
                new DhGeBoundingBox(3000,   5700,   10050,  10050,  0,      2600),
                new DhGeBoundingBox(5700,   5700,   10000,  10050,  0,      2600),
                new DhGeBoundingBox(5700,   8000,   10000,  10000,  0,      2600)
            };

            Assert.AreEqual(boundingBoxes.Length, result.Count, "Verkeerd aantal verliesoppervlakken");
            for (int i = 0; i < boundingBoxes.Length; i++)
            {
                Assert.AreEqual(boundingBoxes[i].DebugInfo, result[i].Surface.BoundingBox.DebugInfo, $"Verliesoppervlak {i} is incorrect");
            }
        }

        /// <summary>
        /// A T-junction: Room1 and Room2 are stacked with a 100 gap in y, and Room3 faces both
        /// across a 100 gap in x. Both gap midpoints fall at 1050, so three boundaries meet near
        /// the point (1050, 1050).
        /// </summary>
        [TestMethod]
        public void ThreeRoomsTJunctionVerliesoppervlakken()
        {
            DhGeGeometrie geometry = new DhGeGeometrie();

            AddRoom("Room1", new DhGePunt[]
            {
                new DhGePunt(0,     0,      0),
                new DhGePunt(1000,  0,      0),
                new DhGePunt(1000,  1000,   0),
                new DhGePunt(0,     1000,   0)
            }, geometry);

            AddRoom("Room2", new DhGePunt[]
            {
                new DhGePunt(0,     1100,   0),
                new DhGePunt(1000,  1100,   0),
                new DhGePunt(1000,  2100,   0),
                new DhGePunt(0,     2100,   0)
            }, geometry);

            AddRoom("Room3", new DhGePunt[]
            {
                new DhGePunt(1100,  500,    0),
                new DhGePunt(2100,  500,    0),
                new DhGePunt(2100,  1500,   0),
                new DhGePunt(1100,  1500,   0)
            }, geometry);

            var result = VerliesoppervlakAnalysis.DetermineVerliesOppervlakken(geometry, mInstanceModel);

            // Room1 (0 to 1000 in both axes) is expected to grow to 1050 on the east and north, as
            // its floor box 0 to 1050 by 0 to 1050 shows. Its east wall stays at x 1000 for y 0 to
            // 500, below Room3, and for y 1000 to 1050, and 50 long pieces at y 500 and y 1000
            // join it to the shared line at x 1050.
            DhGeBoundingBox[] boundingBoxes = new DhGeBoundingBox[]
            {
                new DhGeBoundingBox(0,      1050,   0,      1050,   0,      0),
                new DhGeBoundingBox(0,      1000,   0,      0,      0,      2600),
                new DhGeBoundingBox(0,      0,      0,      1050,   0,      2600),
                new DhGeBoundingBox(0,      1050,   0,      1050,   2600,   2600),
                new DhGeBoundingBox(1000,   1000,   0,      500,    0,      2600),
                new DhGeBoundingBox(1000,   1000,   1000,   1050,   0,      2600),
                new DhGeBoundingBox(0,      1000,   1050,   1050,   0,      2600),
                new DhGeBoundingBox(1000,   1050,   500,    500,    0,      2600),

                new DhGeBoundingBox(1000,   1050,   1000,   1000,   0,      2600),
                new DhGeBoundingBox(1050,   1050,   500,    1000,   0,      2600),

                new DhGeBoundingBox(0,      1050,   1050,   2100,   0,      0),
                new DhGeBoundingBox(0,      1000,   2100,   2100,   0,      2600),
                new DhGeBoundingBox(0,      0,      1050,   2100,   0,      2600),
                new DhGeBoundingBox(0,      1050,   1050,   2100,   2600,   2600),
                new DhGeBoundingBox(1000,   1000,   1500,   2100,   0,      2600),
                new DhGeBoundingBox(1000,   1000,   1050,   1100,   0,      2600),
                new DhGeBoundingBox(0,      1000,   1050,   1050,   0,      2600),
                new DhGeBoundingBox(1000,   1050,   1500,   1500,   0,      2600),
                new DhGeBoundingBox(1000,   1050,   1100,   1100,   0,      2600),
                new DhGeBoundingBox(1050,   1050,   1100,   1500,   0,      2600),

                new DhGeBoundingBox(1050,   2100,   500,    1500,   0,      0),
                new DhGeBoundingBox(1050,   2100,   500,    500,    0,      2600),
                new DhGeBoundingBox(2100,   2100,   500,    1500,   0,      2600),
                new DhGeBoundingBox(1050,   2100,   1500,   1500,   0,      2600),
                new DhGeBoundingBox(1050,   2100,   500,    1500,   2600,   2600),
                new DhGeBoundingBox(1050,   1100,   1000,   1000,   0,      2600),
                new DhGeBoundingBox(1050,   1050,   1100,   1500,   0,      2600),
                new DhGeBoundingBox(1050,   1050,   500,    1000,   0,      2600),
                new DhGeBoundingBox(1100,   1100,   1000,   1100,   0,      2600),
                new DhGeBoundingBox(1050,   1100,   1100,   1100,   0,      2600)
            };

            Assert.AreEqual(boundingBoxes.Length, result.Count, "Verkeerd aantal verliesoppervlakken");
            for (int i = 0; i < boundingBoxes.Length; i++)
            {
                Assert.AreEqual(boundingBoxes[i].DebugInfo, result[i].Surface.BoundingBox.DebugInfo, $"Verliesoppervlak {i} is incorrect");
            }
        }

        /// <summary>
        /// Places a wall along the line from start to end, 0 to 2600 high like the rooms, so it can
        /// be combined with them.
        /// </summary>
        private static void AddWall(DhGePunt start, DhGePunt end, DhGeGeometrie geometry)
        {
            string cadCode = "0SA01000|AgAAAMCUq9MOAAAAsLYBAAXtowAALAIBAIUbAQD8sAEAsLcBAAcAjgUBAQAAAAEAAACLBQEBAAAAAwAAAFMDAQEAAAAEAAAA7wgBAQAAAAYAAACIBAEBAAAACQAAAAwBAQEAAAALAAAAmQIBAQAAAAwAAACzEwEABQsGAQB1DwEAu3MAABixAQDkEgEAAgCSBAIEAjIxEAABAQAAAAIAAAAZ1gAABXO5AABZSAAAxqcAAKOtAADp2AAAAADUTwAABUi8AABwPgAARZEAABK9AAAUPwEAAABZ-AAABXv1AAB1DwEAs1MBADuIAAB-egEAAgAbCAIEBHdhbmQQAAEBAAAABQAAAB1XAAAFJIEAAGQwAADGpwAAo60AAJqqAQAAAKB7AQAFiJYAAKN5AQC7cwAAO4gAAAl9AQACAIEAAQEAAAAHAAAAngQBAQAAAAgAAADUTwAABUi8AABwPgAARZEAABK9AAAUPwEAAADUegEABXi5AACwGwIAKH0BAKOtAAChfgEAAAADrwEABTzHAAA7fwEAu3MAAB2wAQDXswEAAwAbCAIECXNwb3V3bXV1cvABAgQCOTAQAAEBAAAACgAAAIpqAAAFZ90AAGQwAADGpwAAo60AAIkwAAAAANRPAAAFSLwAAHA-AABFkQAAEr0AABQ_AQAAALMTAQAFCwYBAHUPAQC7cwAAGLEBAOQSAQAEALcKAgEBWwECAwAAAAAAAFlAmwkCBAlTdWJzdHJhdGUQAAEBAAAADQAAABnWAAAFc7kAAFlIAADGpwAAo60AAOnYAAAAAA))";

            // The definitions indexer is expected to return null for an unknown code, so the
            // definition is added only once per geometry and later walls reuse it.
            if (geometry.ModelDefinities[cadCode] == null)
            {
                AddWallDefinition(cadCode, geometry);
            }

            // The placement refers to its definition only through the code string, so the code
            // must match the code of the definition added above.
            var wall = new DhGe2DLijnvormigePlaatsing(cadCode, new DhGePolylijn(start, end))
            {
                HoogteInfo = new DhGeHoogteInfo(0, 2600),
                SchaalSet = new DhGeSchaalSet(true)
            };

            geometry.Model3D.Add(wall);
        }

        /// <summary>
        /// Registers a drawing style and a line-shaped definition for the wall code; the
        /// definition's single element points to the style through its ObjectId.
        /// </summary>
        private static void AddWallDefinition(string cadCode, DhGeGeometrie geometry)
        {
            DhGeTekenStijl brickStijl = new DhGeTekenStijl()
            {
                ObjectId = Guid.NewGuid(),
                Naam = "Baksteen wand"
            };
            // A solid grey fill at the default scale set is the style's only surface style.
            brickStijl.VlakStijl.Add(new DhGeVlakMassief(System.Drawing.Color.Gray, new DhGeSchaalSet(true)));
            geometry.AfbeeldDefinities.Add(brickStijl);

            DhGe2DLijnvormigeDefinitie geWallDef = new DhGe2DLijnvormigeDefinitie()
            {
                Code = cadCode,
            };
            // The offsets -50 and 50 put the wall's band 50 on each side of the placement line,
            // 100 thick in total.
            geWallDef.Elementen.Add(new DhGe2DOffsetPlaatsing()
            {
                VanOffset = -50,
                TotOffset = 50,
                StijlObjectId = brickStijl.ObjectId,
                SchaalSet = new DhGeSchaalSet(true)
            });

            geometry.ModelDefinities.Add(geWallDef);
        }

        /// <summary>
        /// Adds one room as a flat surface over the given polygon, with height 0 to 2600. That
        /// height is the z range seen in every expected wall and ceiling.
        /// </summary>
        private static void AddRoom(string name, IEnumerable<DhGePunt> polygon, DhGeGeometrie geometry)
        {
            string cadCode = "9-BJ---5";

            // The same once-per-geometry check as for walls; every room shares the fixed code
            // above.
            if (geometry.ModelDefinities[cadCode] == null)
            {
                AddRoomDefinition(cadCode, geometry);
            }

            // The polygon points are given at z 0, and the vertical extent comes only from
            // HoogteInfo on the placement.
            DhGeOppervlak room = new DhGeOppervlak(new DhGeBasisVlakPlat(), new DhGePolygoon(polygon));
            var geWs = new DhGe2DVlakvormigePlaatsing(cadCode, room)
            {
                HoogteInfo = new DhGeHoogteInfo(0, 2600),
                SchaalSet = new DhGeSchaalSet(true),
            };
            // The room name is stored as the placement's text value "$1".
            geWs.ZetTekstWaarde("$1", name);

            // Rooms are appended to Model3D in the order AddRoom is called, which the per-room
            // grouping of the expected surfaces follows.
            geometry.Model3D.Add(geWs);
        }

        /// <summary>
        /// Builds the room definition the same way as the wall definition: a style with a
        /// half-transparent red fill and one offset element from 0 to 500 that refers to it.
        /// </summary>
        private static void AddRoomDefinition(string cadCode, DhGeGeometrie geometry)
        {
            DhGeTekenStijl roomStijl = new DhGeTekenStijl()
            {
                ObjectId = Guid.NewGuid(),
                Naam = "Baksteen wand"
            };
            roomStijl.VlakStijl.Add(new DhGeVlakMassief(System.Drawing.Color.Red, new DhGeSchaalSet(true)) { KleurTransparantie = 50});
            geometry.AfbeeldDefinities.Add(roomStijl);

            DhGe2DVlakvormigeDefinitie geRoomDef = new DhGe2DVlakvormigeDefinitie()
            {
                Code = cadCode,
            };
            // Unlike the wall, this band lies entirely on one side of the outline, from 0 to 500.
            geRoomDef.Elementen.Add(new DhGe2DOffsetPlaatsing()
            {
                VanOffset = 0,
                TotOffset = 500,
                StijlObjectId = roomStijl.ObjectId,
                SchaalSet = new DhGeSchaalSet(true)
            });

            geometry.ModelDefinities.Add(geRoomDef);
        }

        /// <summary>
        /// Writes the geometry to a fixed .dhg file name in the temp folder and hands that file to
        /// Process.Start, so a model can be looked at outside the test run.
        /// </summary>
        private static void OpenGeometry(DhGeGeometrie geometry)
        {
            var file = Path.Combine(Path.GetTempPath(), "VerliesOppervlakTest.dhg");
            // Writing to the same path each time overwrites the file from an earlier call.
            geometry.NaarDhg(file, false);

            Process.Start(file);
        }
    }
}
