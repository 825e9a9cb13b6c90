/*
 * Checks the least-squares solver on five measured points by comparing the computed x-axis
 * crossing with a known value.
 */
using Microsoft.VisualStudio.TestTools.UnitTesting;
using System.Collections.Generic;

namespace DhOplosser
{
    [TestClass]
    public class DhKleinsteKwadratenOplosserTest
    {
        [TestMethod]
        public void TestKleinsteKwadraten()
        {
            List<double> GetmeteVX = new List<double>() { 2.61, 4.82, 5.91, 7.99, 4.00 };
            List<double> GetmeteVY = new List<double>() { 1254.201, 691.6324, 320.6962, 579.3807, 1159.848 };
            DhVector VX = new DhVector(5);
            DhVector VY = new DhVector(5);
            for (int I = 0; I < 5; I++)
            {
                VX[I] = GetmeteVX[I];
                VY[I] = GetmeteVY[I];
            }
            DhKleinsteKwadratenOplosser KK = new DhKleinsteKwadratenOplosser(VX, VY);
            KK.LosOp();
            // Only SnijpuntX is checked, to within 0.001; the return value of LosOp is not
            // checked.
            Assert.AreEqual(10.304, KK.SnijpuntX, 0.001);
        }

    }
}
