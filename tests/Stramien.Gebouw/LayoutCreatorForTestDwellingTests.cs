/*
 * Tests LayoutCreatorForTestDwelling.GetLayoutConfiguration on a 10000 by 9000 footprint with
 * three storey heights. It checks the storey layouts it returns for the attic variant and the
 * built-in-cabinet variant.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Stramien.Gebouw;
using Stramien.Ruimte;
using L = Stramien.Gebouw.LayoutCreatorForTestDwelling;

namespace Dh.Tests.StramienGebouw123
{
    [TestClass]
    public class LayoutCreatorForTestDwellingTests
    {
        [TestMethod]
        public void AtticDwellingHasOneRoomStoreysThenAnAtticWithAStairwell()
        {
            // One storey is made per height in the list, so three heights give three storeys.
            var storeys = L.GetLayoutConfiguration(10000, 9000, new List<double> { 2600, 2600, 2400 }, L.LayoutConfiguratieDwellingEnum.Attic);
            Assert.AreEqual(3, storeys.Count);
            Assert.AreEqual(1, storeys[0].ExpectedRooms.Count);
            var attic = storeys[2];
            // The top storey, the attic, expects two rooms: one of type Geen and one of type
            // Verkeer.
            CollectionAssert.AreEqual(new[] { DhRuimteMagazijn.RuimteType.Geen, DhRuimteMagazijn.RuimteType.Verkeer },
                attic.ExpectedRooms.Select(r => r.RuimteType).ToArray());
            // The attic's y measurements sum to the 9000 depth, and its first z measurement is its
            // own 2400 height.
            Assert.AreEqual(9000, attic.yMeasurements.Sum(), 1e-6);
            Assert.AreEqual(2400, attic.zMeasurements[0]);
        }

        [TestMethod]
        public void BuiltInCabinetDwellingHasTheCabinetSegmentsOnItsSecondStorey()
        {
            // The cabinet segments are on the second storey, under the key "builtincabinet".
            var storeys = L.GetLayoutConfiguration(10000, 9000, new List<double> { 2600, 2600, 2400 }, L.LayoutConfiguratieDwellingEnum.BuiltInCabinet);
            // a corner point and the cabinet's left, front and right wall
            Assert.AreEqual(4, storeys[1].LosseSegmentPlaatsingen["builtincabinet"].Count);
        }
    }
}
