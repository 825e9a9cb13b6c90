/*
 * Tests that the construction mass is parsed from separate floor and wall texts: a padded floor
 * text gives VeryHeavy, and of two wall constants one gives Unknown and the other Light.
 */
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Regelgeving.NTA8800Data;

namespace Dh.Tests.RegelgevingNTA8800Data
{
    [TestClass]
    public class NTA8800DataTests
    {
        [TestMethod]
        public void Bouwwijze_VloerEnWandTekstenApart()
        {
            var massa = ConstructionMethodMassType.Heavy;
            massa.FromStringNLFloor(" Massieve betonnen vloeren ");
            Assert.AreEqual(ConstructionMethodMassType.VeryHeavy, massa);
            // Read as a wall text this constant gives Unknown instead of leaving VeryHeavy in
            // place.
            massa.FromStringNLWall(ConstantsV3.t711_hsb);
            Assert.AreEqual(ConstructionMethodMassType.Unknown, massa);
            massa.FromStringNLWall(ConstantsV3.t712_hsb);
            Assert.AreEqual(ConstructionMethodMassType.Light, massa);
        }
    }
}
