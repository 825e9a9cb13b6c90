using System;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Regelgeving.NEN7120.Tests
{
    /// <summary>
    /// Checks the two rounding methods against fixed pairs of input and expected output, each at
    /// three or four orders of magnitude.
    /// </summary>
    [TestClass]
    public class AfrondenVolgensBijlageJTest
    {
        /// <summary>
        /// Rounding up lands on the next step of a series of steps that repeats every power of ten:
        /// 0.33 becomes 0.34, 0.82 becomes 0.85, and 0.1 becomes 0.11.
        /// </summary>
        [TestMethod]
        public void TestAfrondenNaarBoven()
        {
            var invoer = 0.1;
            var verwacht = 0.11;
            var uitvoer = invoer.AfrondenVolgensBijlageJNaarBoven();
            // The tolerance absorbs the binary error of doubles; 0.1 times ten, for example, is
            // not exactly 1.
            Assert.AreEqual(verwacht, uitvoer, 0.0001); // Double comparison allows tolerance of 0.0001

            invoer = 1;
            verwacht = 1.1;
            uitvoer = invoer.AfrondenVolgensBijlageJNaarBoven();
            Assert.AreEqual(verwacht, uitvoer, 0.0001); // Double comparison allows tolerance of 0.0001

            // An input already on a step still moves up one step, so 10 gives 11 and 1 gives 1.1.
            invoer = 10;
            verwacht = 11;
            uitvoer = invoer.AfrondenVolgensBijlageJNaarBoven();
            Assert.AreEqual(verwacht, uitvoer, 0.0001); // Double comparison allows tolerance of 0.0001

            invoer = 0.98;
            verwacht = 1.0;
            uitvoer = invoer.AfrondenVolgensBijlageJNaarBoven();
            Assert.AreEqual(verwacht, uitvoer, 0.0001); // Double comparison allows tolerance of 0.0001

            invoer = 9.8;
            verwacht = 10.0;
            uitvoer = invoer.AfrondenVolgensBijlageJNaarBoven();
            Assert.AreEqual(verwacht, uitvoer, 0.0001); // Double comparison allows tolerance of 0.0001

            // Crossing into the next decade works too: 98 rounds up to 100 and 9.8 to 10.
            invoer = 98;
            verwacht = 100.0;
            uitvoer = invoer.AfrondenVolgensBijlageJNaarBoven();
            Assert.AreEqual(verwacht, uitvoer, 0.0001); // Double comparison allows tolerance of 0.0001

            invoer = 0.33;
            verwacht = 0.34;
            uitvoer = invoer.AfrondenVolgensBijlageJNaarBoven();
            Assert.AreEqual(verwacht, uitvoer, 0.0001); // Double comparison allows tolerance of 0.0001

            invoer = 3.3;
            verwacht = 3.4;
            uitvoer = invoer.AfrondenVolgensBijlageJNaarBoven();
            Assert.AreEqual(verwacht, uitvoer, 0.0001); // Double comparison allows tolerance of 0.0001

            invoer = 33;
            verwacht = 34.0;
            uitvoer = invoer.AfrondenVolgensBijlageJNaarBoven();
            Assert.AreEqual(verwacht, uitvoer, 0.0001); // Double comparison allows tolerance of 0.0001

            // Only the first two significant digits count, so 332 rounds up to 340 and 3327 to
            // 3400.
            invoer = 332;
            verwacht = 340.0;
            uitvoer = invoer.AfrondenVolgensBijlageJNaarBoven();
            Assert.AreEqual(verwacht, uitvoer, 0.0001); // Double comparison allows tolerance of 0.0001

            invoer = 3327;
            verwacht = 3400.0;
            uitvoer = invoer.AfrondenVolgensBijlageJNaarBoven();
            Assert.AreEqual(verwacht, uitvoer, 0.0001); // Double comparison allows tolerance of 0.0001

            invoer = 0.82;
            verwacht = 0.85;
            uitvoer = invoer.AfrondenVolgensBijlageJNaarBoven();
            Assert.AreEqual(verwacht, uitvoer, 0.0001); // Double comparison allows tolerance of 0.0001

            invoer = 8.2;
            verwacht = 8.5;
            uitvoer = invoer.AfrondenVolgensBijlageJNaarBoven();
            Assert.AreEqual(verwacht, uitvoer, 0.0001); // Double comparison allows tolerance of 0.0001

            invoer = 82;
            verwacht = 85.0;
            uitvoer = invoer.AfrondenVolgensBijlageJNaarBoven();
            Assert.AreEqual(verwacht, uitvoer, 0.0001); // Double comparison allows tolerance of 0.0001

            invoer = 822;
            verwacht = 850.0;
            uitvoer = invoer.AfrondenVolgensBijlageJNaarBoven();
            Assert.AreEqual(verwacht, uitvoer, 0.0001); // Double comparison allows tolerance of 0.0001

            invoer = 8227;
            verwacht = 8500.0;
            uitvoer = invoer.AfrondenVolgensBijlageJNaarBoven();
            Assert.AreEqual(verwacht, uitvoer, 0.0001); // Double comparison allows tolerance of 0.0001
        }

        /// <summary>
        /// Rounding down yields the highest step at or below the input, so inputs that are already
        /// on a step, such as 0.1, 1 and 10, stay unchanged.
        /// </summary>
        [TestMethod]
        public void TestAfrondenNaarBeneden()
        {
            var invoer = 0.1;
            var verwacht = 0.1;
            var uitvoer = invoer.AfrondenVolgensBijlageJNaarOnder();
            Assert.AreEqual(verwacht, uitvoer, 0.0001); // Double comparison allows tolerance of 0.0001

            invoer = 1;
            verwacht = 1.0;
            uitvoer = invoer.AfrondenVolgensBijlageJNaarOnder();
            Assert.AreEqual(verwacht, uitvoer, 0.0001); // Double comparison allows tolerance of 0.0001

            invoer = 10;
            verwacht = 10.0;
            uitvoer = invoer.AfrondenVolgensBijlageJNaarOnder();
            Assert.AreEqual(verwacht, uitvoer, 0.0001); // Double comparison allows tolerance of 0.0001

            // 0.98 falls to 0.95 and 8.2 falls to 8.0, showing that the steps are unequal in width
            // and lie further apart higher up each decade.
            invoer = 0.98;
            verwacht = 0.95;
            uitvoer = invoer.AfrondenVolgensBijlageJNaarOnder();
            Assert.AreEqual(verwacht, uitvoer, 0.0001); // Double comparison allows tolerance of 0.0001

            invoer = 9.8;
            verwacht = 9.50;
            uitvoer = invoer.AfrondenVolgensBijlageJNaarOnder();
            Assert.AreEqual(verwacht, uitvoer, 0.0001); // Double comparison allows tolerance of 0.0001

            invoer = 98;
            verwacht = 95;
            uitvoer = invoer.AfrondenVolgensBijlageJNaarOnder();
            Assert.AreEqual(verwacht, uitvoer, 0.0001); // Double comparison allows tolerance of 0.0001

            invoer = 0.33;
            verwacht = 0.32;
            uitvoer = invoer.AfrondenVolgensBijlageJNaarOnder();
            Assert.AreEqual(verwacht, uitvoer, 0.0001); // Double comparison allows tolerance of 0.0001

            invoer = 3.3;
            verwacht = 3.20;
            uitvoer = invoer.AfrondenVolgensBijlageJNaarOnder();
            Assert.AreEqual(verwacht, uitvoer, 0.0001); // Double comparison allows tolerance of 0.0001

            invoer = 33;
            verwacht = 32.0;
            uitvoer = invoer.AfrondenVolgensBijlageJNaarOnder();
            Assert.AreEqual(verwacht, uitvoer, 0.0001); // Double comparison allows tolerance of 0.0001

            invoer = 332;
            verwacht = 320;
            uitvoer = invoer.AfrondenVolgensBijlageJNaarOnder();
            Assert.AreEqual(verwacht, uitvoer, 0.0001); // Double comparison allows tolerance of 0.0001

            // 3327 rounds down to 3200 and 8227 to 8000, consistent with rounding up to 3400 and
            // 8500.
            invoer = 3327;
            verwacht = 3200;
            uitvoer = invoer.AfrondenVolgensBijlageJNaarOnder();
            Assert.AreEqual(verwacht, uitvoer, 0.0001); // Double comparison allows tolerance of 0.0001

            invoer = 0.82;
            verwacht = 0.80;
            uitvoer = invoer.AfrondenVolgensBijlageJNaarOnder();
            Assert.AreEqual(verwacht, uitvoer, 0.0001); // Double comparison allows tolerance of 0.0001

            invoer = 8.2;
            verwacht = 8.0;
            uitvoer = invoer.AfrondenVolgensBijlageJNaarOnder();
            Assert.AreEqual(verwacht, uitvoer, 0.0001); // Double comparison allows tolerance of 0.0001

            invoer = 82;
            verwacht = 80.0;
            uitvoer = invoer.AfrondenVolgensBijlageJNaarOnder();
            Assert.AreEqual(verwacht, uitvoer, 0.0001); // Double comparison allows tolerance of 0.0001

            invoer = 822;
            verwacht = 800;
            uitvoer = invoer.AfrondenVolgensBijlageJNaarOnder();
            Assert.AreEqual(verwacht, uitvoer, 0.0001); // Double comparison allows tolerance of 0.0001

            invoer = 8227;
            verwacht = 8000;
            uitvoer = invoer.AfrondenVolgensBijlageJNaarOnder();
            Assert.AreEqual(verwacht, uitvoer, 0.0001); // Double comparison allows tolerance of 0.0001
        }
    }
}
