/*
 * Tests Table7_7.f_sh_with with a first index, an angle and an orientation. Exact lookups at
 * listed angles must match without tolerance. Angles between listed points must match interpolated
 * values after rounding to four decimals. An undefined orientation, or a first argument of -1 or
 * 12, must raise RegelgevingArgumentException.
 */
using Microsoft.VisualStudio.TestTools.UnitTesting;
using System;

namespace Regelgeving.NTA8800.Tests
{
    [TestClass]
    public class TablesChapter7Test
    {
        [TestMethod]
        public void TestTable7_7ValidInput()
        {
            // These Assert.AreEqual calls take no delta, so the returned doubles must equal the
            // table literals exactly.
            Assert.AreEqual(0.0, Table7_7.f_sh_with(0, 0.0, OrientatieEnum.Horizontaal));
            Assert.AreEqual(0.0, Table7_7.f_sh_with(1, 45.0, OrientatieEnum.Oost_zuid_oost));
            Assert.AreEqual(0.55, Table7_7.f_sh_with(2, 90.0, OrientatieEnum.Oost));
            Assert.AreEqual(0.0, Table7_7.f_sh_with(3, 180.0, OrientatieEnum.Noord_oost));
            Assert.AreEqual(0.82, Table7_7.f_sh_with(4, 45.0, OrientatieEnum.Zuid_west));
            Assert.AreEqual(0.64, Table7_7.f_sh_with(5, 45.0, OrientatieEnum.Zuid));
            Assert.AreEqual(0.51, Table7_7.f_sh_with(6, 90.0, OrientatieEnum.West_noord_west));
            Assert.AreEqual(0.68, Table7_7.f_sh_with(7, 90.0, OrientatieEnum.Zuid_west));
            Assert.AreEqual(0.66, Table7_7.f_sh_with(8, 90.0, OrientatieEnum.Zuid_oost));


            // Check interpolation
            Assert.AreEqual(0.128, Math.Round(Table7_7.f_sh_with(4, 37.0, OrientatieEnum.Horizontaal), 4));
            // Unlike the exact cases, these results are rounded with Math.Round to 4 decimals
            // before comparing, so small floating-point drift in the interpolation still passes.
            Assert.AreEqual(0.4751, Math.Round(Table7_7.f_sh_with(10, 22.0, OrientatieEnum.West_noord_west), 4));
            Assert.AreEqual(0.0711, Math.Round(Table7_7.f_sh_with(3, 58.0, OrientatieEnum.Zuid), 4));
            Assert.AreEqual(0.4096, Math.Round(Table7_7.f_sh_with(5, 73.0, OrientatieEnum.Noord_oost), 4));
            Assert.AreEqual(0.6598, Math.Round(Table7_7.f_sh_with(8, 47.0, OrientatieEnum.Oost_zuid_oost), 4));
            Assert.AreEqual(0.55, Math.Round(Table7_7.f_sh_with(9, 105.0, OrientatieEnum.Zuid_oost), 4));
        }

        [TestMethod]
        [ExpectedException(typeof(RegelgevingArgumentException))]
        public void TestTable7_7InValidOrientation()
        {
            // Casting -1 gives an OrientatieEnum value with no named member. The call must reject
            // it rather than look it up.
            Table7_7.f_sh_with(1, 43.0, (OrientatieEnum)(-1));
        }

        [TestMethod]
        [ExpectedException(typeof(RegelgevingArgumentException))]
        public void TestTable7_7InValidMonthMin()
        {
            Table7_7.f_sh_with(-1, 90.0, OrientatieEnum.Zuid_west);
        }

        [TestMethod]
        [ExpectedException(typeof(RegelgevingArgumentException))]
        public void TestTable7_7InValidMonthMax()
        {
            // 12 must be rejected at the top end, while indices up to 10 are accepted in the
            // valid-input test.
            Table7_7.f_sh_with(12, 40.0, OrientatieEnum.West_noord_west);
        }
    }
}
