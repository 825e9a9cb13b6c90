/*
 * Computes building energy results for a fixed set of residential test buildings and checks or
 * exports them. Each building comes from its own GenerateTestBuildingEPW method of this partial
 * class, so every calculation starts from a freshly built NTA8800Building. GenerateResultsEPW_V2
 * opens one results file through CommonTest and appends a block of output per building, with
 * filler blocks in between. Each test method runs one or two calculation versions
 * (CalculationTotal, CalculationTotalV2 or CalculationTotalV3) on the building and then passes it
 * to CheckMainResults with five expected figures, which the method reads back from the building
 * after the calculation.
 */
using System;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Regelgeving.NTA8800Data;
using Regelgeving.Common.Calculation;
using Regelgeving.CommonData.Rapportage;

namespace Regelgeving.NTA8800.Tests
{
    public partial class GALTANEXWoningbouwTest
    {

        /// <summary>
        /// Writes results for the whole EPW set to one timestamped file instead of asserting
        /// anything. It has no TestMethod attribute, so the MSTest runner never picks it up; it
        /// runs only when called directly. WriteHeaders must run first because it returns the path
        /// that every later call writes to. The order of the calls below fixes the order of the
        /// blocks in the output.
        /// </summary>
        public void GenerateResultsEPW_V2()
        {

            // The clock is read once so that the year, month, day, hour and minute in the file
            // name all come from the same moment.
            DateTime Now = DateTime.Now;
            // The name is a four-digit year, then a two-digit month and day, a hyphen, and a
            // two-digit hour and minute. D2 pads with zeros, so a run at 9:05 gives a name ending
            // in -0905. Because there are no seconds, two runs started in the same minute produce
            // the same name.
            string FileNameTimestamp = string.Format("{0:D4}{1:D2}{2:D2}-{3:D2}{4:D2}", Now.Year, Now.Month, Now.Day, Now.Hour, Now.Minute);
            // The 2 passed here is the same argument given to every CalculateAndAddResults call
            // below. The returned FilePath is the single target for all the output of this method.
            string FilePath = CommonTest.WriteHeaders(2, "GALTANEX-EPW V2 " + FileNameTimestamp);
            // Each call generates a new building and hands it straight to CommonTest, which
            // calculates it and appends the results. No building object is reused between calls.
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW001(), 2);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW002a(), 2);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW002b(), 2);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW002c(), 2);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW003a(), 2);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW003b(), 2);
            // The empty calls stand in the sequence where a case letter is skipped. Here EPW003c
            // is left out between EPW003b and EPW003d, and this one call fills its place.
            CommonTest.AddEmptyColumn(FilePath);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW003d(), 2);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW004a(), 2);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW004b(), 2);
            // The five empty calls between EPW004b and EPW005a keep later blocks further along in
            // the file. If a run of these calls is removed or added, every block after it moves.
            CommonTest.AddEmptyColumn(FilePath);
            CommonTest.AddEmptyColumn(FilePath);
            CommonTest.AddEmptyColumn(FilePath);
            CommonTest.AddEmptyColumn(FilePath);
            CommonTest.AddEmptyColumn(FilePath);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW005a(), 2);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW005b(), 2);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW005c(), 2);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW006a(), 2);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW006b(), 2);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW006c(), 2);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW006d(), 2);
            // EPW006e is skipped between EPW006d and EPW006f, and one empty call fills its place.
            CommonTest.AddEmptyColumn(FilePath);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW006f(), 2);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW006g(), 2);
            CommonTest.AddEmptyColumn(FilePath);
            CommonTest.AddEmptyColumn(FilePath);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW007a(), 2);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW007b(), 2);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW007c(), 2);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW008a(), 2);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW008b(), 2);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW008c(), 2);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW008d(), 2);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW008e(), 2);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW009a(), 2);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW009b(), 2);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW009c(), 2);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW009d(), 2);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW009e(), 2);
            CommonTest.AddEmptyColumn(FilePath);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW010a(), 2);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW010b(), 2);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW010c(), 2);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW010d(), 2);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW010e(), 2);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW011a(), 2);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW011b(), 2);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW012a(), 2);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW012b(), 2);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW012c(), 2);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW012d(), 2);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW012e(), 2);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW012f(), 2);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW013a(), 2);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW013b(), 2);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW013c(), 2);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW013d(), 2);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW013e(), 2);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW014a(), 2);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW015a(), 2);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW015b(), 2);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW016a(), 2);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW016b(), 2);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW016c(), 2);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW101a(), 2);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW101b(), 2);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW101c(), 2);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW101d(), 2);
            // Five empty calls separate EPW101d from EPW101j. That is one for each of the letters
            // e through i that have no generated building here.
            CommonTest.AddEmptyColumn(FilePath);
            CommonTest.AddEmptyColumn(FilePath);
            CommonTest.AddEmptyColumn(FilePath);
            CommonTest.AddEmptyColumn(FilePath);
            CommonTest.AddEmptyColumn(FilePath);
            // EPW101k is skipped, so a single empty call follows EPW101j before EPW101l.
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW101j(), 2);
            CommonTest.AddEmptyColumn(FilePath);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW101l(), 2);
            // The four empty calls match the letters m through p, which are skipped between
            // EPW101l and EPW101q.
            CommonTest.AddEmptyColumn(FilePath);
            CommonTest.AddEmptyColumn(FilePath);
            CommonTest.AddEmptyColumn(FilePath);
            CommonTest.AddEmptyColumn(FilePath);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW101q(), 2);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW101r(), 2);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW101s(), 2);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW101t(), 2);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW101u(), 2);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW101v(), 2);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW101w(), 2);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW102a(), 2);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW102b(), 2);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW103a(), 2);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW103b(), 2);
            // Two empty calls come between EPW103b and EPW104b before the EPW104 group starts.
            CommonTest.AddEmptyColumn(FilePath);
            CommonTest.AddEmptyColumn(FilePath);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW104b(), 2);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW104c(), 2);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW104d(), 2);
            // Only one empty call comes between EPW104d and EPW104g, although two letters are
            // skipped. Blocks after this point sit one position earlier than a strict
            // one-per-letter layout would give.
            CommonTest.AddEmptyColumn(FilePath);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW104g(), 2);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW201a(), 2);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW201b(), 2);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW201c(), 2);
            CommonTest.AddEmptyColumn(FilePath);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW201e(), 2);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW202a(), 2);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW202b(), 2);
            CommonTest.AddEmptyColumn(FilePath);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW202d(), 2);
            CommonTest.AddEmptyColumn(FilePath);
            CommonTest.AddEmptyColumn(FilePath);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW203a(), 2);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW203b(), 2);
            CommonTest.AddEmptyColumn(FilePath);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW203d(), 2);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW203e(), 2);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW203f(), 2);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW203g(), 2);
            // The two empty calls match EPW203h and EPW203i, which are skipped before EPW203j.
            CommonTest.AddEmptyColumn(FilePath);
            CommonTest.AddEmptyColumn(FilePath);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW203j(), 2);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW203l(), 2);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW203m(), 2);
            CommonTest.AddEmptyColumn(FilePath);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW203o(), 2);
            CommonTest.AddEmptyColumn(FilePath);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW203q(), 2);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW204a(), 2);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW204b(), 2);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW204c(), 2);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW204d(), 2);
            CommonTest.AddEmptyColumn(FilePath);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW204f(), 2);
            // The two empty calls match EPW204g and EPW204h, which are skipped before EPW204i.
            CommonTest.AddEmptyColumn(FilePath);
            CommonTest.AddEmptyColumn(FilePath);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW204i(), 2);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW205a(), 2);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW205b(), 2);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW205c(), 2);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW206a(), 2);
            CommonTest.AddEmptyColumn(FilePath);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW206c(), 2);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW301a(), 2);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW301b(), 2);
            CommonTest.AddEmptyColumn(FilePath);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW302a(), 2);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW302b(), 2);
            CommonTest.AddEmptyColumn(FilePath);
            CommonTest.AddEmptyColumn(FilePath);
            CommonTest.AddEmptyColumn(FilePath);
            CommonTest.AddEmptyColumn(FilePath);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW303a(), 2);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW303b(), 2);
            CommonTest.AddEmptyColumn(FilePath);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW303d(), 2);
            CommonTest.AddEmptyColumn(FilePath);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW401a(), 2);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW401b(), 2);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW402a(), 2);
            // Three empty calls separate EPW402a from EPW402e, one for each letter b through d.
            CommonTest.AddEmptyColumn(FilePath);
            CommonTest.AddEmptyColumn(FilePath);
            CommonTest.AddEmptyColumn(FilePath);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW402e(), 2);
            CommonTest.AddEmptyColumn(FilePath);
            CommonTest.AddEmptyColumn(FilePath);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW403a(), 2);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW403b(), 2);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW403c(), 2);
            CommonTest.AddEmptyColumn(FilePath);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW404a(), 2);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW404b(), 2);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW404c(), 2);
            CommonTest.AddEmptyColumn(FilePath);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW405a(), 2);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW405b(), 2);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW405c(), 2);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW405d(), 2);
            CommonTest.AddEmptyColumn(FilePath);
            CommonTest.AddEmptyColumn(FilePath);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW406a(), 2);
            // Five empty calls separate EPW406a from EPW406g, one for each letter b through f.
            CommonTest.AddEmptyColumn(FilePath);
            CommonTest.AddEmptyColumn(FilePath);
            CommonTest.AddEmptyColumn(FilePath);
            CommonTest.AddEmptyColumn(FilePath);
            CommonTest.AddEmptyColumn(FilePath);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW406g(), 2);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW406i(), 2);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW406j(), 2);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW406k(), 2);
            CommonTest.AddEmptyColumn(FilePath);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW406m(), 2);
            CommonTest.AddEmptyColumn(FilePath);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW406o(), 2);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW406p(), 2);
            // A single empty call stands between EPW406p and EPW406t.
            CommonTest.AddEmptyColumn(FilePath);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW406t(), 2);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW406u(), 2);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW406v(), 2);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW406w(), 2);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW406x(), 2);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW407a(), 2);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW407b(), 2);
            // Seven empty calls separate the EPW407 group from the EPW501 group.
            CommonTest.AddEmptyColumn(FilePath);
            CommonTest.AddEmptyColumn(FilePath);
            CommonTest.AddEmptyColumn(FilePath);
            CommonTest.AddEmptyColumn(FilePath);
            CommonTest.AddEmptyColumn(FilePath);
            CommonTest.AddEmptyColumn(FilePath);
            CommonTest.AddEmptyColumn(FilePath);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW501a(), 2);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW501b(), 2);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW501c(), 2);
            CommonTest.CalculateAndAddResults(FilePath, GenerateTestBuildingEPW501d(), 2);
            // The file ends with one empty call after EPW501d, so the last written block is a
            // filler.
            CommonTest.AddEmptyColumn(FilePath);

        }

        /// <summary>
        /// Each test below follows the same pattern: generate, calculate, then compare five figures
        /// read from the building. The third expected figure is 0 in every test in this class.
        /// </summary>
        [TestMethod]
        public void Test_EPW001()
        {
            // The building is generated inside the test, so its state does not depend on any other
            // test or on the order in which tests run.
            NTA8800Building Building = GenerateTestBuildingEPW001();
            CalculationTotal.CalculateBuildingEnergy(Building);
            // These figures are the expected results of the first calculation version for EPW001.
            CheckMainResults(Building, 74.04, 105.01, 0, 10080.6040133879, 8.17);
            // A new building is generated because CheckMainResults reads the results back from the
            // building object. Running the second version on the instance the first version
            // already filled in would not give an independent result.
            Building = GenerateTestBuildingEPW001();
            CalculationTotalV2.CalculateBuildingEnergy(Building);
            // Compared with the first version, only the second figure (105.01 to 105.48) and the
            // fourth (10080.60 to 10125.26) change. The first, third and fifth figures stay at
            // 74.04, 0 and 8.17.
            CheckMainResults(Building, 74.04, 105.48, 0, 10125.2640133879, 8.17);
        }

        /// <summary>
        /// EPW002a, EPW002b and EPW002c each run only the first calculation version.
        /// </summary>
        [TestMethod]
        public void Test_EPW002a()
        {
            NTA8800Building Building = GenerateTestBuildingEPW002a();
            CalculationTotal.CalculateBuildingEnergy(Building);
            // These expected figures are far larger than those of the other buildings here, for
            // example 321.75 against about 100 to 155 for the second figure. The fifth figure,
            // 2.55, is among the lowest.
            CheckMainResults(Building, 230.62, 321.75, 0, 30887.7659824034, 2.55);
        }

        [TestMethod]
        public void Test_EPW002b()
        {
            NTA8800Building Building = GenerateTestBuildingEPW002b();
            CalculationTotal.CalculateBuildingEnergy(Building);
            // EPW002b expects 140.52 as the second figure, between EPW002a at 321.75 and EPW002c
            // at 87.
            CheckMainResults(Building, 94.7, 140.52, 0, 13489.077242809, 7.09);
        }

        [TestMethod]
        public void Test_EPW002c()
        {
            NTA8800Building Building = GenerateTestBuildingEPW002c();
            CalculationTotal.CalculateBuildingEnergy(Building);
            // The 87 is written without decimals; as a double argument it compares the same as
            // 87.0.
            CheckMainResults(Building, 65.65, 87, 0, 8351.6035123014, 10.52);
        }

        [TestMethod]
        public void Test_EPW003a()
        {
            NTA8800Building Building = GenerateTestBuildingEPW003a();
            CalculationTotal.CalculateBuildingEnergy(Building);
            // EPW003a and EPW003b run only the first calculation version.
            CheckMainResults(Building, 83.16, 117.4, 0, 11269.9078846132, 5.67);
        }

        [TestMethod]
        public void Test_EPW003b()
        {
            NTA8800Building Building = GenerateTestBuildingEPW003b();
            CalculationTotal.CalculateBuildingEnergy(Building);
            CheckMainResults(Building, 68.36, 107.13, 0, 10284.3089024855, 3.93);
        }

        [TestMethod]
        public void Test_EPW003d()
        {
            // EPW003d is checked under two versions, the first one and then CalculationTotalV3.
            NTA8800Building Building = GenerateTestBuildingEPW003d();
            CalculationTotal.CalculateBuildingEnergy(Building);
            // These are the expected results of the first version; the V3 run below reuses the
            // first and fifth figures.
            CheckMainResults(Building, 60.07, 95.55, 0, 9172.66388540465, 3.42);
            // A fresh building is generated here for the same reason as in Test_EPW001: the second
            // calculation must not start from results the first one already stored.
            Building = GenerateTestBuildingEPW003d();
            CalculationTotalV3.CalculateBuildingEnergy(Building);
            // The report is saved before the check, so it is written even when CheckMainResults
            // fails and the test stops. The 3 passed here goes with the V3 calculation just above
            // it.
            CommonTest.SaveReport(Building, 3);
            // Under V3 the second figure moves from 95.55 to 96.02, and the fourth from 9172.66 to
            // 9217.3239, which has fewer decimals than the other expected values.
            CheckMainResults(Building, 60.07, 96.02, 0, 9217.3239, 3.42);
        }

        [TestMethod]
        public void Test_EPW004a()
        {
            NTA8800Building Building = GenerateTestBuildingEPW004a();
            CalculationTotal.CalculateBuildingEnergy(Building);
            // EPW004a and EPW004b run only the first calculation version.
            CheckMainResults(Building, 75.79, 107.72, 0, 10340.8185254682, 8.58);
        }

        [TestMethod]
        public void Test_EPW004b()
        {
            NTA8800Building Building = GenerateTestBuildingEPW004b();
            CalculationTotal.CalculateBuildingEnergy(Building);
            CheckMainResults(Building, 79.53, 115.35, 0, 11073.030615073, 7.6);
        }

        /// <summary>
        /// EPW005a, EPW005b and EPW005c run only CalculationTotalV3, with no comparison against the
        /// first version.
        /// </summary>
        [TestMethod]
        public void Test_EPW005a()
        {
            NTA8800Building Building = GenerateTestBuildingEPW005a();
            // V3 is the only calculation run for this building, so the figures below are V3
            // results alone.
            CalculationTotalV3.CalculateBuildingEnergy(Building);
            CheckMainResults(Building, 99.59, 115.09, 0, 11047.7769553307, 9.23);
        }

        [TestMethod]
        public void Test_EPW005b()
        {
            NTA8800Building Building = GenerateTestBuildingEPW005b();
            CalculationTotalV3.CalculateBuildingEnergy(Building);
            // Across EPW005a to EPW005c the first figure falls from 99.59 to 87.5 to 76.96, and
            // the second falls from 115.09 to 110.02 to 106.35.
            CheckMainResults(Building, 87.5, 110.02, 0, 10561.2979178124, 8.73);
        }

        [TestMethod]
        public void Test_EPW005c()
        {
            NTA8800Building Building = GenerateTestBuildingEPW005c();
            CalculationTotalV3.CalculateBuildingEnergy(Building);
            CheckMainResults(Building, 76.96, 106.35, 0, 10208.8333131224, 8.28);
        }

        /// <summary>
        /// The EPW006 tests skip EPW006e and run only the first calculation version.
        /// </summary>
        [TestMethod]
        public void Test_EPW006a()
        {
            NTA8800Building Building = GenerateTestBuildingEPW006a();
            CalculationTotal.CalculateBuildingEnergy(Building);
            // EPW006a, EPW006b and EPW006d expect nearly the same figures; for example, their
            // first figures are 74.09, 74.64 and 74.28.
            CheckMainResults(Building, 74.09, 106.43, 0, 10217.0345368509, 7.74);
        }

        [TestMethod]
        public void Test_EPW006b()
        {
            NTA8800Building Building = GenerateTestBuildingEPW006b();
            CalculationTotal.CalculateBuildingEnergy(Building);
            CheckMainResults(Building, 74.64, 107.29, 0, 10299.4925866844, 7.68);
        }

        [TestMethod]
        public void Test_EPW006c()
        {
            NTA8800Building Building = GenerateTestBuildingEPW006c();
            CalculationTotal.CalculateBuildingEnergy(Building);
            // EPW006c expects higher figures than its neighbours, for example 113.62 against about
            // 106 to 107 for the second figure.
            CheckMainResults(Building, 79.63, 113.62, 0, 10907.5010729599, 7.6);
        }

        [TestMethod]
        public void Test_EPW006d()
        {
            NTA8800Building Building = GenerateTestBuildingEPW006d();
            CalculationTotal.CalculateBuildingEnergy(Building);
            CheckMainResults(Building, 74.28, 106.73, 0, 10245.5313974317, 7.72);
        }

        [TestMethod]
        public void Test_EPW006f()
        {
            NTA8800Building Building = GenerateTestBuildingEPW006f();
            CalculationTotal.CalculateBuildingEnergy(Building);
            CheckMainResults(Building, 72.56, 105.13, 0, 10091.5397709606, 7.67);
        }

        [TestMethod]
        public void Test_EPW006g()
        {
            NTA8800Building Building = GenerateTestBuildingEPW006g();
            CalculationTotal.CalculateBuildingEnergy(Building);
            // EPW006g expects a fifth figure of 5.69, lower than the 7.6 to 7.74 of the other
            // EPW006 cases.
            CheckMainResults(Building, 69.25, 100.9, 0, 9685.97211251906, 5.69);
        }

        [TestMethod]
        public void Test_EPW007a()
        {
            NTA8800Building Building = GenerateTestBuildingEPW007a();
            CalculationTotal.CalculateBuildingEnergy(Building);
            // EPW007a has the highest second figure in its group, 155.37, against 137.27 for
            // EPW007b and 99.35 for EPW007c.
            CheckMainResults(Building, 95.32, 155.37, 0, 14915.3889313777, 6.82);
        }

        [TestMethod]
        public void Test_EPW007b()
        {
            NTA8800Building Building = GenerateTestBuildingEPW007b();
            CalculationTotal.CalculateBuildingEnergy(Building);
            CheckMainResults(Building, 81.4, 137.27, 0, 13177.8895515789, 7.65);
        }

        [TestMethod]
        public void Test_EPW007c()
        {
            NTA8800Building Building = GenerateTestBuildingEPW007c();
            CalculationTotal.CalculateBuildingEnergy(Building);
            CheckMainResults(Building, 69.71, 99.35, 0, 9537.0366980291, 8.51);
        }

        /// <summary>
        /// The EPW008 tests run only the first calculation version.
        /// </summary>
        [TestMethod]
        public void Test_EPW008a()
        {
            NTA8800Building Building = GenerateTestBuildingEPW008a();
            CalculationTotal.CalculateBuildingEnergy(Building);
            // These figures are repeated exactly in Test_EPW008c, so EPW008a and EPW008c must give
            // identical main results.
            CheckMainResults(Building, 83.49, 125.55, 0, 12052.6020037635, 2.88);
        }

        [TestMethod]
        public void Test_EPW008b()
        {
            NTA8800Building Building = GenerateTestBuildingEPW008b();
            CalculationTotal.CalculateBuildingEnergy(Building);
            // EPW008b sits slightly below EPW008a, with a first figure of 79.48 against 83.49, and
            // a slightly higher fifth figure, 2.99 against 2.88.
            CheckMainResults(Building, 79.48, 119.35, 0, 11457.3064102482, 2.99);
        }

        [TestMethod]
        public void Test_EPW008c()
        {
            NTA8800Building Building = GenerateTestBuildingEPW008c();
            CalculationTotal.CalculateBuildingEnergy(Building);
            // The expected values match Test_EPW008a exactly. Any difference between the two
            // generated buildings must leave all five main figures unchanged.
            CheckMainResults(Building, 83.49, 125.55, 0, 12052.6020037635, 2.88);
        }

    }
}
