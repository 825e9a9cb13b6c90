/*
 * Runs a series of residential building test cases through the energy calculation and checks the
 * figures it produces. Each test asks a generator method for a new NTA8800Building and passes it
 * to CalculationTotal.CalculateBuildingEnergy with the other three arguments null. It then hands
 * the same building and five expected figures to CheckMainResults. Some cases repeat the run with
 * CalculationTotalV2 on a second building from the same generator, and the EPW501 cases also sum
 * E_Tot and CO2_Tot themselves. The generators at the end assemble a building from
 * CreateTestBuilding, a calculation zone and the EPW001 heating, hot water and ventilation
 * helpers, then change single inputs to form each variant.
 */
using Microsoft.VisualStudio.TestTools.UnitTesting;

using System.Linq;

using Regelgeving.Common.RegulationsDataBinding;
using Regelgeving.Common;
using Regelgeving.Rapportage.Forms;
using Regelgeving.Rapportage;
using Regelgeving.NTA8800Data;
using Regelgeving.NTA8800;
using Regelgeving.NEN7120;
using Regelgeving.CommonData;
using Regelgeving.NTA8800.BE;

namespace Regelgeving.NTA8800.Tests
{
    public partial class GALTANEXWoningbouwTest
    {

        /// <summary>
        /// Test: EPW204i
        /// </summary>
        [TestMethod]
        public void Test_EPW204i()
        {
            // Every test obtains its own building from a generator, so no building object is
            // shared between test methods, whose run order MSTest does not fix.
            var building = GenerateTestBuildingEPW204i();
            // The building is the only input given; the other three arguments are null in every
            // CalculateBuildingEnergy call in this file.
            CalculationTotal.CalculateBuildingEnergy(building, null, null, null);
            // The five expected figures are positional and must follow CheckMainResults' parameter
            // order. Here the first and last figures are the 74.04/8.17 pair that most cases in
            // this file share, while the middle three differ per case.
            CheckMainResults(building, 74.04, 81.97, 14.5, 7869.09603629832, 8.17);
        }



        /// <summary>
        /// Test: EPW205a
        /// </summary>
        [TestMethod]
        public void Test_EPW205a()
        {
            var building = GenerateTestBuildingEPW205a();
            CalculationTotal.CalculateBuildingEnergy(building, null, null, null);
            // EPW205a, b and c expect the same first, third and fifth figures (76.1, 0, 9.53) and
            // differ only in the second and fourth, e.g. 104.87 here against 103.74 for 205b.
            CheckMainResults(building, 76.1, 104.87, 0, 10066.653596892, 9.53);
        }

        /// <summary>
        /// Test: EPW205b
        /// </summary>
        [TestMethod]
        public void Test_EPW205b()
        {
            var building = GenerateTestBuildingEPW205b();
            CalculationTotal.CalculateBuildingEnergy(building, null, null, null);
            CheckMainResults(building, 76.1, 103.74, 0, 9958.27072505735, 9.53);
        }

        /// <summary>
        /// Test: EPW205c
        /// </summary>
        [TestMethod]
        public void Test_EPW205c()
        {
            var building = GenerateTestBuildingEPW205c();
            CalculationTotal.CalculateBuildingEnergy(building, null, null, null);
            CheckMainResults(building, 76.1, 107.75, 0, 10343.7384265392, 9.53);

            // controle V2
            var buildingV2 = GenerateTestBuildingEPW205c();
            // The V2 check uses a second building from the same generator rather than the one
            // above, which already holds results from the CalculationTotal run, so V2 starts from
            // untouched input.
            CalculationTotalV2.CalculateBuildingEnergy(buildingV2, null, null, null);
            // V2 has its own expected figures: 107.61 and 10330.2546837742 against 107.75 and
            // 10343.7384265392 from CalculationTotal, with the first, third and fifth figures
            // unchanged.
            CheckMainResults(buildingV2, 76.1, 107.61, 0, 10330.2546837742, 9.53);
        }

        /// <summary>
        /// Test: EPW206a
        /// </summary>
        [TestMethod]
        public void Test_EPW206a()
        {
            var building = GenerateTestBuildingEPW206a();
            CalculationTotal.CalculateBuildingEnergy(building, null, null, null);
            // EPW206a expects a fourth figure in the hundreds of thousands (386124.02), as do 206c
            // and the EPW407 cases that share the 65.15/7.63 pair, whereas the other cases here
            // stay between roughly 5000 and 19000.
            CheckMainResults(building, 65.15, 83.8, 0, 386124.015878533, 7.63);
        }

        /// <summary>
        /// Test: EPW206c
        /// </summary>
        [TestMethod]
        public void Test_EPW206c()
        {
            var building = GenerateTestBuildingEPW206c();
            CalculationTotal.CalculateBuildingEnergy(building, null, null, null);
            CheckMainResults(building, 65.15, 84.11, 0, 387560.86970542, 7.63);

            // controle V2
            var buildingV2 = GenerateTestBuildingEPW206c();
            CalculationTotalV2.CalculateBuildingEnergy(buildingV2, null, null, null);
            // For EPW206c the V2 figures come out below CalculationTotal's: 83.46 against 84.11
            // and 384566.77 against 387560.87, other figures equal.
            CheckMainResults(buildingV2, 65.15, 83.46, 0, 384566.772738507, 7.63);
        }

        /// <summary>
        /// Test: EPW301a
        /// </summary>
        [TestMethod]
        public void Test_EPW301a()
        {
            var building = GenerateTestBuildingEPW301a();
            CalculationTotal.CalculateBuildingEnergy(building, null, null, null);
            // The EPW301, 302 and 303 cases all expect 0 as the fifth figure, unlike the 8.17 that
            // goes with 74.04 in most other cases.
            CheckMainResults(building, 74.04, 113.19, 0, 10865.3009919188, 0);
        }

        /// <summary>
        /// Test: EPW301b
        /// </summary>
        [TestMethod]
        public void Test_EPW301b()
        {
            var building = GenerateTestBuildingEPW301b();
            CalculationTotal.CalculateBuildingEnergy(building, null, null, null);
            CheckMainResults(building, 74.04, 114.33, 0, 10975.2515747331, 0);
        }

        /// <summary>
        /// Test: EPW301c
        /// </summary>
        [TestMethod]
        public void Test_EPW301c()
        {
            var building = GenerateTestBuildingEPW301c();
            CalculationTotal.CalculateBuildingEnergy(building, null, null, null);
            CheckMainResults(building, 74.04, 113.08, 0, 10855.5267461734, 0);
        }

        /// <summary>
        /// Test: EPW302a
        /// </summary>
        [TestMethod]
        public void Test_EPW302a()
        {
            var building = GenerateTestBuildingEPW302a();
            CalculationTotal.CalculateBuildingEnergy(building, null, null, null);
            CheckMainResults(building, 74.04, 113.09, 0, 10856.0373807941, 0);
        }

        /// <summary>
        /// Test: EPW302b
        /// </summary>
        [TestMethod]
        public void Test_EPW302b()
        {
            var building = GenerateTestBuildingEPW302b();
            CalculationTotal.CalculateBuildingEnergy(building, null, null, null);
            CheckMainResults(building, 74.04, 113.19, 0, 10865.7613519011, 0);
        }

        /// <summary>
        /// Test: EPW303a
        /// </summary>
        [TestMethod]
        public void Test_EPW303a()
        {
            var building = GenerateTestBuildingEPW303a();
            CalculationTotal.CalculateBuildingEnergy(building, null, null, null);
            CheckMainResults(building, 74.04, 125.74, 0, 12070.2305652083, 0);
        }

        /// <summary>
        /// Test: EPW303b
        /// </summary>
        [TestMethod]
        public void Test_EPW303b()
        {
            var building = GenerateTestBuildingEPW303b();
            CalculationTotal.CalculateBuildingEnergy(building, null, null, null);
            CheckMainResults(building, 74.04, 126.32, 0, 12126.3608248336, 0);
        }

        /// <summary>
        /// Test: EPW303d
        /// </summary>
        [TestMethod]
        public void Test_EPW303d()
        {
            var building = GenerateTestBuildingEPW303d();
            CalculationTotal.CalculateBuildingEnergy(building, null, null, null);
            // EPW303d is the only 303 case with a non-zero third figure (35.3), and its second
            // figure (81.7) is far below the 125.74 and 126.32 of 303a and 303b.
            CheckMainResults(building, 74.04, 81.7, 35.3, 7842.329092818, 0);
        }

        /// <summary>
        /// Test: EPW401a
        /// </summary>
        [TestMethod]
        public void Test_EPW401a()
        {
            var building = GenerateTestBuildingEPW401a();
            CalculationTotal.CalculateBuildingEnergy(building, null, null, null);
            // EPW401a and 401b share every figure except the second and fourth: 99.2/9522.64 here
            // against 94.61/9081.85 for 401b.
            CheckMainResults(building, 74.04, 99.2, 0, 9522.63565066048, 8.17);
        }


        /// <summary>
        /// Test: EPW401b
        /// </summary>
        [TestMethod]
        public void Test_EPW401b()
        {
            var building = GenerateTestBuildingEPW401b();
            CalculationTotal.CalculateBuildingEnergy(building, null, null, null);
            CheckMainResults(building, 74.04, 94.61, 0, 9081.85071836166, 8.17);
        }

        /// <summary>
        /// Test: EPW402a
        /// </summary>
        [TestMethod]
        public void Test_EPW402a()
        {
            var building = GenerateTestBuildingEPW402a();
            CalculationTotal.CalculateBuildingEnergy(building, null, null, null);
            // EPW402a uses the 76.1/9.53 pair and the highest second figure of its series, 140.17.
            CheckMainResults(building, 76.1, 140.17, 0, 13456.3092795215, 9.53);
        }

        /// <summary>
        /// Test: EPW402e - dit is de berekeningsvariant op basis van EPW402a
        /// bron: https://uts.nen.nl/Testcases OLP
        /// </summary>
        [TestMethod]
        public void Test_EPW402e()
        {
            var building = GenerateTestBuildingEPW402e();
            CalculationTotal.CalculateBuildingEnergy(building, null, null, null);
            // The 402e variant expects only slightly higher second and fourth figures than 402a:
            // 140.86 against 140.17 and 13521.78 against 13456.31.
            CheckMainResults(building, 76.1, 140.86, 0, 13521.7798988477, 9.53);
        }

        /// <summary>
        /// Test: EPW403a
        /// </summary>
        [TestMethod]
        public void Test_EPW403a()
        {
            var building = GenerateTestBuildingEPW403a();
            CalculationTotal.CalculateBuildingEnergy(building, null, null, null);
            CheckMainResults(building, 74.04, 98.85, 0, 9489.17189954109, 8.17);
        }

        /// <summary>
        /// Test: EPW403b
        /// </summary>
        [TestMethod]
        public void Test_EPW403b()
        {
            var building = GenerateTestBuildingEPW403b();
            CalculationTotal.CalculateBuildingEnergy(building, null, null, null);
            CheckMainResults(building, 74.04, 102.77, 0, 9865.40715403598, 8.17);
        }

        /// <summary>
        /// Test: EPW403c
        /// </summary>
        /// <remarks>Maximale toelaatbare waarden overschreden 
        /// -> maximaal aandeel warmtebron: 98kWh
        /// -> maximaal aandeel hulpenergie: 29,4 kWh
        /// -> driedubbel glas toegepast: de toepassing is in dit geval niet toegestaan.
        /// </remarks>
        [TestMethod]
        public void Test_EPW403c()
        {
            var building = GenerateTestBuildingEPW403c();
            CalculationTotal.CalculateBuildingEnergy(building, null, null, null);
            // The expected figures are those the calculation yields for this input despite the
            // limits named in the remarks; nothing in this test asserts that those limits are
            // exceeded.
            CheckMainResults(building, 74.04, 99.13, 0, 9516.31492896513, 8.17);
        }

        /// <summary>
        /// Test: EPW404a
        /// </summary>
        [TestMethod]
        public void Test_EPW404a()
        {
            var building = GenerateTestBuildingEPW404a();
            CalculationTotal.CalculateBuildingEnergy(building, null, null, null);
            CheckMainResults(building, 74.04, 94.37, 0, 9058.9875077727, 8.17);
        }

        /// <summary>
        /// Test: EPW404b
        /// </summary>
        [TestMethod]
        public void Test_EPW404b()
        {
            var building = GenerateTestBuildingEPW404b();
            CalculationTotal.CalculateBuildingEnergy(building, null, null, null);
            // EPW404b expects 190.34 and 18272.64, roughly double the 94.37 and 9058.99 of 404a,
            // with first and last figures unchanged.
            CheckMainResults(building, 74.04, 190.34, 0, 18272.6384037606, 8.17);
        }

        /// <summary>
        /// Test: EPW404c
        /// </summary>
        [TestMethod]
        public void Test_EPW404c()
        {
            var building = GenerateTestBuildingEPW404c();
            CalculationTotal.CalculateBuildingEnergy(building, null, null, null);
            CheckMainResults(building, 74.04, 119.68, 0, 11488.759588585, 8.17);
        }

        /// <summary>
        /// Test: EPW405a
        /// </summary>
        [TestMethod]
        public void Test_EPW405a()
        {
            var building = GenerateTestBuildingEPW405a();
            CalculationTotal.CalculateBuildingEnergy(building, null, null, null);
            // The EPW405 cases all expect a non-zero third figure, from 15.8 here down to 5.4 in
            // 405b and 3.7 in 405c, and 14 in 405d.
            CheckMainResults(building, 74.04, 83.39, 15.8, 8004.4838496626, 8.17);
        }

        /// <summary>
        /// Test: EPW405b
        /// </summary>
        [TestMethod]
        public void Test_EPW405b()
        {
            var building = GenerateTestBuildingEPW405b();
            CalculationTotal.CalculateBuildingEnergy(building, null, null, null);
            CheckMainResults(building, 74.04, 98.19, 5.4, 9426.07003671464, 8.17);
        }

        /// <summary>
        /// Test: EPW405c
        /// </summary>
        [TestMethod]
        public void Test_EPW405c()
        {
            var building = GenerateTestBuildingEPW405c();
            CalculationTotal.CalculateBuildingEnergy(building, null, null, null);
            CheckMainResults(building, 74.04, 100.52, 3.7, 9649.19216323472, 8.17);
        }

        /// <summary>
        /// Test: EPW405d
        /// </summary>
        [TestMethod]
        public void Test_EPW405d()
        {
            var building = GenerateTestBuildingEPW405d();
            CalculationTotal.CalculateBuildingEnergy(building, null, null, null);
            CheckMainResults(building, 74.04, 77.69, 14, 7457.92841217961, 8.17);
        }


        /// <summary>
        /// Test: EPW406a
        /// </summary>
        [TestMethod]
        public void Test_EPW406a()
        {
            var building = GenerateTestBuildingEPW406a();
            CalculationTotal.CalculateBuildingEnergy(building, null, null, null);
            // EPW406a through 406m mostly keep the 74.04/8.17 or 76.1/9.53 pairs with a third
            // figure of 0.
            CheckMainResults(building, 74.04, 117.49, 0, 11278.4538246047, 8.17);
        }

        /// <summary>
        /// Test: EPW406g
        /// </summary>
        [TestMethod]
        public void Test_EPW406g()
        {
            var building = GenerateTestBuildingEPW406g();
            CalculationTotal.CalculateBuildingEnergy(building, null, null, null);
            CheckMainResults(building, 74.04, 123.7, 0, 11874.5629841093, 8.17);
        }


        /// <summary>
        /// Test: EPW406i
        /// </summary>
        [TestMethod]
        public void Test_EPW406i()
        {
            var building = GenerateTestBuildingEPW406i();
            CalculationTotal.CalculateBuildingEnergy(building, null, null, null);
            CheckMainResults(building, 76.1, 106.17, 0, 10192.2154361454, 9.53);

            // controle V2
            var buildingV2 = GenerateTestBuildingEPW406i();
            CalculationTotalV2.CalculateBuildingEnergy(buildingV2, null, null, null);
            // For EPW406i the V2 run expects 105.31 and 10109.52 against 106.17 and 10192.22 from
            // CalculationTotal.
            CheckMainResults(buildingV2, 76.1, 105.31, 0, 10109.5210005803, 9.53);
        }

        /// <summary>
        /// Test: EPW406j
        /// </summary>
        [TestMethod]
        public void Test_EPW406j()
        {
            var building = GenerateTestBuildingEPW406j();
            CalculationTotal.CalculateBuildingEnergy(building, null, null, null);
            CheckMainResults(building, 76.1, 106.04, 0, 10179.4723966142, 9.53);
        }

        /// <summary>
        /// Test: EPW406k
        /// </summary>
        [TestMethod]
        public void Test_EPW406k()
        {
            var building = GenerateTestBuildingEPW406k();
            CalculationTotal.CalculateBuildingEnergy(building, null, null, null);
            // EPW406k expects 0 as the fifth figure although its first figure is 76.1, which
            // elsewhere in this file goes with 9.53.
            CheckMainResults(building, 76.1, 92.58, 0, 8886.74909334712, 0);
        }

        /// <summary>
        /// Test: EPW406m
        /// </summary>
        [TestMethod]
        public void Test_EPW406m()
        {
            var building = GenerateTestBuildingEPW406m();
            CalculationTotal.CalculateBuildingEnergy(building, null, null, null);
            CheckMainResults(building, 74.04, 107.83, 0, 10351.198847271, 8.17);
        }

        /// <summary>
        /// Test: EPW406o
        /// </summary>
        [TestMethod]
        public void Test_EPW406o()
        {
            var building = GenerateTestBuildingEPW406o();
            CalculationTotal.CalculateBuildingEnergy(building, null, null, null);
            // EPW406o breaks the usual pairs with a fifth figure of 7.78 beside 74.04, and its
            // fourth figure is written to fewer decimals than the others.
            CheckMainResults(building, 74.04, 92.45, 10.1, 8875.069122, 7.78);
        }

        /// <summary>
        /// Test: EPW406p
        /// </summary>
        [TestMethod]
        public void Test_EPW406p()
        {
            var building = GenerateTestBuildingEPW406p();
            // EPW406p is the only case that runs CalculationTotalV2 alone, with no
            // CalculationTotal run on the same input.
            CalculationTotalV2.CalculateBuildingEnergy(building, null, null, null);
            CheckMainResults(building, 74.04, 105.09, 9, 10088.2697460983, 7.27);
        }

        /// <summary>
        /// Test: EPW406t
        /// </summary>
        [TestMethod]
        public void Test_EPW406t()
        {
            var building = GenerateTestBuildingEPW406t();
            CalculationTotal.CalculateBuildingEnergy(building, null, null, null);
            CheckMainResults(building, 74.04, 77, 34.4, 7391.10087043025, 8.17);
        }

        /// <summary>
        /// Test: EPW406u
        /// </summary>
        [TestMethod]
        public void Test_EPW406u()
        {
            var building = GenerateTestBuildingEPW406u();
            CalculationTotal.CalculateBuildingEnergy(building, null, null, null);
            // EPW406u is the only case with a first figure of 95.32, paired here with a fifth
            // figure of 6.56.
            CheckMainResults(building, 95.32, 135.74, 0, 13030.7740850743, 6.56);
        }

        /// <summary>
        /// Test: EPW406v
        /// </summary>
        [TestMethod]
        public void Test_EPW406v()
        {
            var building = GenerateTestBuildingEPW406v();
            CalculationTotal.CalculateBuildingEnergy(building, null, null, null);
            CheckMainResults(building, 74.04, 71.01, 0, 6816.76536768554, 7.8);

            // controle V2
            var buildingV2 = GenerateTestBuildingEPW406v();
            CalculationTotalV2.CalculateBuildingEnergy(buildingV2, null, null, null);
            // For EPW406v V2 expects higher figures than CalculationTotal: 72.95 against 71.01 and
            // 7002.24 against 6816.77.
            CheckMainResults(buildingV2, 74.04, 72.95, 0, 7002.24150235555, 7.8);
        }

        /// <summary>
        /// Test: EPW406w
        /// </summary>
        [TestMethod]
        public void Test_EPW406w()
        {
            var building = GenerateTestBuildingEPW406w();
            CalculationTotal.CalculateBuildingEnergy(building, null, null, null);
            CheckMainResults(building, 74.04, 52.49, 34.6, 5038.40246652856, 7.7);

            // controle V2
            var buildingV2 = GenerateTestBuildingEPW406w();
            CalculationTotalV2.CalculateBuildingEnergy(buildingV2, null, null, null);
            // For EPW406w both calculation paths must give the same five figures, so any
            // divergence between CalculationTotal and CalculationTotalV2 fails one of the two
            // checks.
            CheckMainResults(buildingV2, 74.04, 52.49, 34.6, 5038.40246652856, 7.7);
        }

        /// <summary>
        /// Test: EPW406x
        /// </summary>
        [TestMethod]
        public void Test_EPW406x()
        {
            var building = GenerateTestBuildingEPW406x();
            CalculationTotal.CalculateBuildingEnergy(building, null, null, null);
            CheckMainResults(building, 74.04, 63.2, 33.7, 6066.48764619547, 7.76);

            // controle V2
            var buildingV2 = GenerateTestBuildingEPW406x();
            CalculationTotalV2.CalculateBuildingEnergy(buildingV2, null, null, null);
            // EPW406x likewise expects identical figures from both paths, with a fifth figure of
            // 7.76.
            CheckMainResults(buildingV2, 74.04, 63.2, 33.7, 6066.48764619547, 7.76);
        }

        /// <summary>
        /// Test: EPW407a
        /// </summary>
        [TestMethod]
        public void Test_EPW407a()
        {
            var building = GenerateTestBuildingEPW407a();
            CalculationTotal.CalculateBuildingEnergy(building, null, null, null);
            CheckMainResults(building, 65.15, 83.3, 0, 383833.688388031, 7.63);
        }


        /// <summary>
        /// Test: EPW407b
        /// </summary>
        [TestMethod]
        public void Test_EPW407b()
        {
            var building = GenerateTestBuildingEPW407b();
            CalculationTotal.CalculateBuildingEnergy(building, null, null, null);
            // EPW407b expects a second figure of 106.6 and a fourth of 491202.75, well above the
            // 83.3 and 383833.69 of 407a.
            CheckMainResults(building, 65.15, 106.6, 0, 491202.751476121, 7.63);
        }


        /// <summary>
        /// Test: EPW501a
        /// </summary>
        [TestMethod]
        public void Test_EPW501a()
        {
            var building = GenerateTestBuildingEPW501a();
            CalculationTotal.CalculateBuildingEnergy(building, null, null, null);
            // The EPW501 cases add two checks after CheckMainResults on sums that CheckMainResults
            // is not given.
            CheckMainResults(building, 74.04, 69.59, 33.7, 6680.05601031589, 8.17);

            // aanvullende controles
            Assert.AreEqual(7515.63028904902, building.Results.E_Tot.Sum(), 0.00005);
            // Each extra check sums the result sequence with LINQ's Sum and passes while the sum
            // lies within 0.00005 of the expected value; for CO2_Tot here that accepts
            // 1083.83771120463 up to 1083.83781120463.
            Assert.AreEqual(1083.83776120463, building.Results.CO2_Tot.Sum(), 0.00005);
        }


        /// <summary>
        /// Test: EPW501b
        /// </summary>
        [TestMethod]
        public void Test_EPW501b()
        {
            var building = GenerateTestBuildingEPW501b();
            CalculationTotal.CalculateBuildingEnergy(building, null, null, null);
            CheckMainResults(building, 74.04, 71.08, 32.3, 6823.56770740858, 8.17);

            // aanvullende controles
            Assert.AreEqual(7614.60387325088, building.Results.E_Tot.Sum(), 0.00005);
            // EPW501b expects higher sums than 501a: E_Tot 7614.60 against 7515.63, CO2_Tot
            // 1117.49 against 1083.84.
            Assert.AreEqual(1117.48877983327, building.Results.CO2_Tot.Sum(), 0.00005);
        }


        /// <summary>
        /// Test: EPW501c
        /// </summary>
        [TestMethod]
        public void Test_EPW501c()
        {
            var building = GenerateTestBuildingEPW501c();
            CalculationTotal.CalculateBuildingEnergy(building, null, null, null);
            CheckMainResults(building, 74.04, 96.85, 7.7, 9297.45884449189, 8.17);

            // aanvullende controles
            Assert.AreEqual(9320.73569192902d, building.Results.E_Tot.Sum(), 0.00005);
            // The d suffix only states the double type explicitly; unsuffixed literals with a
            // decimal point in the other EPW501 checks are already doubles, so the comparison is
            // the same.
            Assert.AreEqual(1697.57359818383d, building.Results.CO2_Tot.Sum(), 0.00005);

        }


        /// <summary>
        /// Test: EPW501d
        /// </summary>
        [TestMethod]
        public void Test_EPW501d()
        {
            var building = GenerateTestBuildingEPW501d();
            CalculationTotal.CalculateBuildingEnergy(building, null, null, null);
            CheckMainResults(building, 74.04, 77.48, 23.2, 7437.68774932391, 8.17);

            // aanvullende controles
            Assert.AreEqual(7518.91070853705, building.Results.E_Tot.Sum(), 0.00005);
            // EPW501d expects an E_Tot sum (7518.91) close to 501a's but a CO2_Tot sum (1347.62)
            // about a quarter higher.
            Assert.AreEqual(1347.62287167014, building.Results.CO2_Tot.Sum(), 0.00005);
        }

        #region Utilities

        #region test building
        /// <summary>
        /// Builds the base variant: a building named by CreateTestBuilding whose first climate zone
        /// receives the EPW001 calculation zone and the EPW001 heating, hot water and ventilation
        /// systems. It is the only public generator in this file; the variants below reuse its
        /// system helpers, and 002c and 003b also reuse its zone.
        /// </summary>
        public Regelgeving.NTA8800Data.NTA8800Building GenerateTestBuildingEPW001()
        {
            // Building
            Regelgeving.NTA8800Data.NTA8800Building building = CreateTestBuilding("EPW001");

            // ClimateZone
            var climateZone = building.ClimateZones[0];

            // In ClimateZone een rekenzone
            var zone = GenerateTestingZoneEPW001();
            // ClimateZones[0] relies on CreateTestBuilding having created at least one climate
            // zone; with none, the indexer throws before any zone is added.
            climateZone.CalculationZones.Add(zone);

            // In ClimateZone heating, hotwater, ventilation
            AddHeatingSystemEPW001(climateZone);
            AddHotWaterSystemEPW001(climateZone);
            AddVentilationSystemEPW001(climateZone);

            // The zone and systems are added to the climate zone object held by the building, so
            // returning the building returns them too.
            return building;
        }


        /// <summary>
        /// Test: GALTANEX account tbv bouwjaar
        /// </summary>
        private Regelgeving.NTA8800Data.NTA8800Building GenerateTestBuildingEPW002a()
        {
            // Building
            var building = CreateTestBuilding("EPW002a");

            // Rekenzone
            var zone = GenerateTestingZoneEPW002a();

            // ClimateZone
            var climateZone = building.ClimateZones[0];
            // In the variants the zone is generated before the climate zone is fetched; the two
            // steps do not depend on each other, only on the Add happening before the inputs are
            // changed below.
            climateZone.CalculationZones.Add(zone);

            // In ClimateZone heating, hotwater, ventilation
            AddHeatingSystemEPW001(climateZone);
            AddHotWaterSystemEPW001(climateZone);
            AddVentilationSystemEPW001(climateZone);

            // These settings come after the Add calls and rely on HeatingInput.Distribution and
            // VentilationInput being non-null by then; a null there throws a
            // NullReferenceException. Construction and renovation years are both 1964, inside the
            // _tot1970 period set for distribution insulation.
            building.ConstructionYear = 1964;
            building.RenovationYear = 1964;
            // Set last, this period replaces any insulation period the EPW001 heating helper
            // placed on the same distribution object.
            climateZone.HeatingInput.Distribution.InsulationYear = Regelgeving.NTA8800Data.InstallationPeriodEnum._tot1970;
            climateZone.VentilationInput.ProductionYear = 1964;

            return building;
        }

        /// <summary>
        /// Test: GALTANEX account tbv renovatie scenario's
        /// </summary>
        private Regelgeving.NTA8800Data.NTA8800Building GenerateTestBuildingEPW002b()
        {
            // Building
            var building = CreateTestBuilding("EPW002b");

            // Rekenzone
            var zone = GenerateTestingZoneEPW002b();

            // ClimateZone
            var climateZone = building.ClimateZones[0];
            climateZone.CalculationZones.Add(zone);

            // In ClimateZone heating, hotwater, ventilation
            AddHeatingSystemEPW001(climateZone);
            AddHotWaterSystemEPW001(climateZone);
            AddVentilationSystemEPW001(climateZone);

            building.ConstructionYear = 1995;
            building.RenovationYear = 1995;
            // 1995 falls in the _vanaf1993 period, so the insulation period agrees with the
            // construction, renovation and production years set to 1995 here.
            climateZone.HeatingInput.Distribution.InsulationYear = Regelgeving.NTA8800Data.InstallationPeriodEnum._vanaf1993;
            // Generators[0] requires the heating input to hold at least one generator once
            // AddHeatingSystemEPW001 has run; otherwise the indexer throws.
            climateZone.HeatingInput.Generators[0].InstallationYear = 1995;
            climateZone.VentilationInput.ProductionYear = 1995;

            return building;
        }

        /// <summary>
        /// Test: EPW002c - lineaire warmteverliezen (koudebruggen)
        /// </summary>
        private Regelgeving.NTA8800Data.NTA8800Building GenerateTestBuildingEPW002c()
        {
            // Building
            var building = CreateTestBuilding("EPW002c");

            // Rekenzone
            var zone = GenerateTestingZoneEPW001();

            // ClimateZone
            var climateZone = building.ClimateZones[0];
            climateZone.CalculationZones.Add(zone);

            // In ClimateZone heating, hotwater, ventilation
            AddHeatingSystemEPW001(climateZone);
            AddHotWaterSystemEPW001(climateZone);
            AddVentilationSystemEPW001(climateZone);

            // The zone is flagged as having thermal bridges and then given explicit junctions,
            // with psi values in the usual W/(m·K) of a linear thermal transmittance.
            zone.HasThermalBridges = true;
            // The floor's first perimeter gets a negative psi of -0.18, so that junction reduces
            // the linear loss rather than adding to it.
            zone.Floors[0].Perimeters[0].Psi = -0.18;

            // Each of the four facades gets a 5.4 m facade-to-facade junction at psi 0.1, i.e.
            // 0.54 W/K each and 2.16 W/K for the four, if psi times length is taken as usual.
            zone.Facades[0].LineairThermalBridges.Add(new ThermalBridge() { Name = "gevel-gevel", Psi = 0.1, Length = 5.4 });
            zone.Facades[1].LineairThermalBridges.Add(new ThermalBridge() { Name = "gevel-gevel", Psi = 0.1, Length = 5.4 });
            zone.Facades[2].LineairThermalBridges.Add(new ThermalBridge() { Name = "gevel-gevel", Psi = 0.1, Length = 5.4 });
            zone.Facades[3].LineairThermalBridges.Add(new ThermalBridge() { Name = "gevel-gevel", Psi = 0.1, Length = 5.4 });

            // The facade-to-roof junctions on the facades total 4 + 3 + 3 + 4 = 14 m, the same
            // length the roof receives below, so that junction appears on both sides at psi 0.04.
            zone.Facades[0].LineairThermalBridges.Add(new ThermalBridge() { Name = "gevel-dak", Psi = 0.04, Length = 4 });
            zone.Facades[1].LineairThermalBridges.Add(new ThermalBridge() { Name = "gevel-dak", Psi = 0.04, Length = 3 });
            zone.Facades[2].LineairThermalBridges.Add(new ThermalBridge() { Name = "gevel-dak", Psi = 0.04, Length = 3 });
            zone.Facades[3].LineairThermalBridges.Add(new ThermalBridge() { Name = "gevel-dak", Psi = 0.04, Length = 4 });
            // 14 m at psi 0.04 gives 0.56 W/K on the roof, equal to the 0.56 W/K summed over the
            // four facade entries above.
            zone.Roofs[0].LineairThermalBridges.Add(new ThermalBridge() { Name = "gevel-dak", Psi = 0.04, Length = 14 });

            ((EnvelopePart)zone.Windows[0]).LineairThermalBridges.Add(new ThermalBridge() { Name = "kozijn-gevel", Psi = 0.05, Length = 10 });
            ((EnvelopePart)zone.Windows[1]).LineairThermalBridges.Add(new ThermalBridge() { Name = "kozijn-gevel", Psi = 0.05, Length = 10 });
            ((EnvelopePart)zone.Windows[2]).LineairThermalBridges.Add(new ThermalBridge() { Name = "kozijn-gevel", Psi = 0.05, Length = 10 });
            ((EnvelopePart)zone.Windows[3]).LineairThermalBridges.Add(new ThermalBridge() { Name = "kozijn-gevel", Psi = 0.05, Length = 10 });

            // The four frame-to-facade junctions above add 10 m each at psi 0.05, 0.5 W/K per
            // window. The windows are cast to EnvelopePart to reach LineairThermalBridges, and the
            // cast throws InvalidCastException for an element of any other type.
            return building;
        }

        /// <summary>
        /// Test: EPW003a
        /// </summary>
        private Regelgeving.NTA8800Data.NTA8800Building GenerateTestBuildingEPW003a()
        {
            // Building
            var building = CreateTestBuilding("EPW003a");

            // Rekenzone
            var zone = GenerateTestingZoneEPW003a();

            // ClimateZone
            var climateZone = building.ClimateZones[0];
            climateZone.CalculationZones.Add(zone);

            // In ClimateZone heating, hotwater, ventilation
            AddHeatingSystemEPW001(climateZone);
            AddHotWaterSystemEPW001(climateZone);
            AddVentilationSystemEPW001(climateZone);

            return building;
        }

        /// <summary>
        /// Test: EPW003b - kleinere ramen
        /// </summary>
        private Regelgeving.NTA8800Data.NTA8800Building GenerateTestBuildingEPW003b()
        {
            // Building
            var building = CreateTestBuilding("EPW003b");

            // Rekenzone
            var zone = GenerateTestingZoneEPW001();

            // ClimateZone
            var climateZone = building.ClimateZones[0];
            climateZone.CalculationZones.Add(zone);

            // In ClimateZone heating, hotwater, ventilation
            AddHeatingSystemEPW001(climateZone);
            AddHotWaterSystemEPW001(climateZone);
            AddVentilationSystemEPW001(climateZone);

            ((EnvelopePart)zone.Windows[0]).A = 3;
            ((EnvelopePart)zone.Windows[1]).A = 3;
            ((EnvelopePart)zone.Windows[2]).A = 3;
            ((EnvelopePart)zone.Windows[3]).A = 3;
            // The four windows above are each cut to an area of 3, 12 in total, through the same
            // EnvelopePart cast; only the first facade is given a new area, 31.2, so the other
            // facades keep the areas from the EPW001 zone.
            zone.Facades[0].A = 31.2;

            // Like the other generators, this returns a building on which no calculation has run
            // yet, so the caller decides whether CalculationTotal or CalculationTotalV2 fills in
            // the results.
            return building;
        }
        #endregion
        #endregion
    }
}
