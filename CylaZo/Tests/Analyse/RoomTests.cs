/*
 * Checks that a Room built from a name, a flat outline and a height of 2600 gives six surfaces
 * whose bounding boxes match the outline and height. The two cases differ only in the base plane,
 * so floor and side must move together with it.
 */
using System;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using CylaZo.Analyse;
using DhGeometrie;

namespace CylaZo.Tests.Analyse
{
    [TestClass]
    public class RoomTests
    {

        /// <summary>
        /// Ground-floor case with the default plane, a 5400 by 8000 outline and a height of 2600.
        /// </summary>
        [TestMethod]
        public void SimpleRoomConstructorGroundFloor()
        {
            Room room = new Room(
                "Test",
                new DhGeOppervlak(
                    new DhGeBasisVlakPlat(),
                    new DhGePolygoon(
                        new[]
                        {
                            new DhGePunt(0, 0, 0),
                            new DhGePunt(5400, 0, 0),
                            new DhGePunt(5400, 8000, 0),
                            new DhGePunt(0, 8000, 0)
                        })),
                2600);
            // The test expects exactly six surfaces, reading index 0 as the floor and index 1 as a
            // side.
            Assert.AreEqual(6, room.Surfaces.Count, "Incorrect aantal oppervlakken");
            // The floor keeps the outline's x and y extent and lies flat, so ZMin and ZMax are
            // both 0.
            DhGeBoundingBox floor = room.Surfaces[0].BoundingBox;
            Assert.AreEqual(0, floor.XMin, "Onderkant ruimte heeft verkeerde XMin");
            Assert.AreEqual(5400, floor.XMax, "Onderkant ruimte heeft verkeerde XMax");
            Assert.AreEqual(0, floor.YMin, "Onderkant ruimte heeft verkeerde YMin");
            Assert.AreEqual(8000, floor.YMax, "Onderkant ruimte heeft verkeerde YMax");
            Assert.AreEqual(0, floor.ZMin, "Onderkant ruimte heeft verkeerde ZMin");
            Assert.AreEqual(0, floor.ZMax, "Onderkant ruimte heeft verkeerde ZMax");
            // For the side only the vertical extent is checked: it rises from the floor by the
            // height, 0 to 2600.
            DhGeBoundingBox wall = room.Surfaces[1].BoundingBox;
            Assert.AreEqual(0, wall.ZMin, "Zijkant ruimte heeft verkeerde ZMin");
            Assert.AreEqual(2600, wall.ZMax, "Zijkant ruimte heeft verkeerde ZMax");
        }

        [TestMethod]
        public void SimpleRoomConstructorSecondFloor()
        {
            // The outline points still have z 0, but the plane's point is at z 2600, and the test
            // expects the outline to follow the plane.
            Room room = new Room(
                "Test",
                new DhGeOppervlak(
                    new DhGeBasisVlakPlat(DhGeRichting.ZAs(), new DhGePunt(0, 0, 2600)),
                    new DhGePolygoon(
                        new[]
                        {
                            new DhGePunt(0, 0, 0),
                            new DhGePunt(5400, 0, 0),
                            new DhGePunt(5400, 8000, 0),
                            new DhGePunt(0, 8000, 0)
                        })),
                2600);
            Assert.AreEqual(6, room.Surfaces.Count, "Incorrect aantal oppervlakken");
            DhGeBoundingBox floor = room.Surfaces[0].BoundingBox;
            Assert.AreEqual(0, floor.XMin, "Onderkant ruimte heeft verkeerde XMin");
            Assert.AreEqual(5400, floor.XMax, "Onderkant ruimte heeft verkeerde XMax");
            Assert.AreEqual(0, floor.YMin, "Onderkant ruimte heeft verkeerde YMin");
            Assert.AreEqual(8000, floor.YMax, "Onderkant ruimte heeft verkeerde YMax");
            // The floor lies at the plane's height of 2600, not at the points' own z of 0.
            Assert.AreEqual(2600, floor.ZMin, "Onderkant ruimte heeft verkeerde ZMin");
            Assert.AreEqual(2600, floor.ZMax, "Onderkant ruimte heeft verkeerde ZMax");
            DhGeBoundingBox wall = room.Surfaces[1].BoundingBox;
            // 2600 for the plane plus 2600 for the height gives 5200.
            Assert.AreEqual(2600, wall.ZMin, "Zijkant ruimte heeft verkeerde ZMin");
            Assert.AreEqual(5200, wall.ZMax, "Zijkant ruimte heeft verkeerde ZMax");
        }
    }
}
