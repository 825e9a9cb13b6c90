/*
 * Builds one rectangular room from a flat floor polygon and a height, then checks that its
 * bounding box covers the floor outline in x and y and runs from the floor at z 0 up to the given
 * height.
 */
using DhGeometrie;
using CylaZo.Analyse;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace CylaZo.Tests.Analyse
{
    [TestClass]
    public class RoomExpanderTests
    {
        [TestMethod]
        public void SingleRoom()
        {
            // The last argument, 2600, is expected back as ZMax, while the polygon's z of 0 gives
            // ZMin.
            var room = new Room("Test", new DhGeOppervlak(new DhGeBasisVlakPlat(),
                new DhGePolygoon(new[] {
                    new DhGePunt(0, 0, 0),
                    new DhGePunt(5400, 0, 0),
                    new DhGePunt(5400, 8000, 0),
                    new DhGePunt(0, 8000, 0),
                })), 2600);

            var bb = room.BoundingBox;
            Assert.AreEqual(0d, bb.XMin, "Onderkant ruimte heeft verkeerde XMin");
            Assert.AreEqual(5400d, bb.XMax, "Onderkant ruimte heeft verkeerde XMax");
            Assert.AreEqual(0d, bb.YMin, "Onderkant ruimte heeft verkeerde YMin");
            Assert.AreEqual(8000d, bb.YMax, "Onderkant ruimte heeft verkeerde YMax");
            Assert.AreEqual(0d, bb.ZMin, "Onderkant ruimte heeft verkeerde ZMin");
            Assert.AreEqual(2600d, bb.ZMax, "Onderkant ruimte heeft verkeerde ZMax");
        }
    }
}
