/*
 * Writes one results file for the GALTANEX EPW test buildings. A header is written first, and each
 * generated test building is then calculated and its results appended, with empty columns inserted
 * between some of them. CommonTest.WriteHeaders must run before anything else, because it returns
 * the file name that every later call writes to; that name is the only state the calls share.
 * Results are added in call order, so the sequence of calls fixes which column each building
 * occupies. A building added, removed or moved shifts every column after it.
 */
using System;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Common.Containers;
using Regelgeving.NTA8800.Containers;


namespace Regelgeving.NTA8800.Tests
{
    [TestClass]
    public partial class GALTANEXWoningbouwTest
    {
        /// <summary>
        /// Runs from top to bottom with no branches, loops or assertions. Any exception from the
        /// header, a generator or a calculation ends the run at that point, and none of the
        /// buildings after it are added to the file.
        /// </summary>
        public void GenerateResultsEPW()
        {
            // The clock is read once so every field of the stamp comes from the same instant.
            // Reading DateTime.Now again for each field could mix the hour from before a rollover
            // with the minute from after it. The value is local time, not UTC.
            var datetime = DateTime.Now;
            // The D4 and D2 specifiers zero-pad each field, so month 3 becomes "03" and minute 7
            // becomes "07". The stamp is always eight digits, a hyphen and four digits, so stamps
            // sort in time order as plain text. Seconds are left out, so two runs started within
            // the same minute get the same title.
            var fileNameTimestamp = $"{datetime.Year:D4}{datetime.Month:D2}{datetime.Day:D2}-{datetime.Hour:D2}{datetime.Minute:D2}";
            // The returned name is the target for every call below. The 1 passed here and the 1
            // passed to each CalculateAndAddResults are used as they stand and are not interpreted
            // in this method.
            var fileName = CommonTest.WriteHeaders(1, $"GALTANEX-EPW V1 {fileNameTimestamp}");

            // block 1
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW001(), 1);

            // block 2
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW002a(), 1);
            // The generator runs as argument evaluation, before CalculateAndAddResults is entered.
            // A generator that throws therefore stops the run before anything is calculated or
            // appended for that building.
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW002b(), 1);
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW002c(), 1);

            // block 3
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW003a(), 1);
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW003b(), 1);
            // This single empty column between 003b and 003d lines up with the skipped letter c,
            // so 003d keeps the slot it would hold if every letter were present. Dropping or
            // moving it would shift 003d and every later building one column to the left.
            CommonTest.AddEmptyColumn(fileName);
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW003d(), 1);

            // block 4
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW004a(), 1);
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW004b(), 1);
            // Five empty columns close block 4 after 004b, so 005a and everything after it move
            // five positions to the right.
            CommonTest.AddEmptyColumn(fileName);
            CommonTest.AddEmptyColumn(fileName);
            CommonTest.AddEmptyColumn(fileName);
            CommonTest.AddEmptyColumn(fileName);
            CommonTest.AddEmptyColumn(fileName);

            // block 5
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW005a(), 1);
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW005b(), 1);
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW005c(), 1);

            // block 6
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW006a(), 1);
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW006b(), 1);
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW006c(), 1);
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW006d(), 1);
            // Same pattern as in block 3: one empty column fills the skipped letter e between 006d
            // and 006f.
            CommonTest.AddEmptyColumn(fileName);
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW006f(), 1);
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW006g(), 1);
            // Two empty columns follow 006g. The calls after them continue with numbers 007 to 016
            // under the same block heading.
            CommonTest.AddEmptyColumn(fileName);
            CommonTest.AddEmptyColumn(fileName);
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW007a(), 1);
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW007b(), 1);
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW007c(), 1);
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW008a(), 1);
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW008b(), 1);
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW008c(), 1);
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW008d(), 1);
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW008e(), 1);
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW009a(), 1);
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW009b(), 1);
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW009c(), 1);
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW009d(), 1);
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW009e(), 1);
            // One empty column separates 009e from 010a. This gap sits between two numbers, not
            // between two letters of the same number.
            CommonTest.AddEmptyColumn(fileName);
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW010a(), 1);
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW010b(), 1);
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW010c(), 1);
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW010d(), 1);
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW010e(), 1);
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW011a(), 1);
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW011b(), 1);
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW012a(), 1);
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW012b(), 1);
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW012c(), 1);
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW012d(), 1);
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW012e(), 1);
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW012f(), 1);
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW013a(), 1);
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW013b(), 1);
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW013c(), 1);
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW013d(), 1);
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW013e(), 1);
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW014a(), 1);
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW015a(), 1);
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW015b(), 1);
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW016a(), 1);
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW016b(), 1);
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW016c(), 1);

            // block 101
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW101a(), 1);
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW101b(), 1);
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW101c(), 1);
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW101d(), 1);
            // The five empty columns between 101d and 101j match the five skipped letters e, f, g,
            // h and i, counted from d+1 up to j−1.
            CommonTest.AddEmptyColumn(fileName);
            CommonTest.AddEmptyColumn(fileName);
            CommonTest.AddEmptyColumn(fileName);
            CommonTest.AddEmptyColumn(fileName);
            CommonTest.AddEmptyColumn(fileName);
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW101j(), 1);
            // One empty column fills letter k between 101j and 101l.
            CommonTest.AddEmptyColumn(fileName);
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW101l(), 1);
            // Four empty columns fill letters m, n, o and p, so 101q lands right after them.
            CommonTest.AddEmptyColumn(fileName);
            CommonTest.AddEmptyColumn(fileName);
            CommonTest.AddEmptyColumn(fileName);
            CommonTest.AddEmptyColumn(fileName);
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW101q(), 1);
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW101r(), 1);
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW101s(), 1);
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW101t(), 1);
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW101u(), 1);
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW101v(), 1);
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW101w(), 1);
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW102a(), 1);
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW102b(), 1);
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW103a(), 1);
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW103b(), 1);
            // Two empty columns sit between 103b and 104b, so 104b and everything after it shift
            // two positions.
            CommonTest.AddEmptyColumn(fileName);
            CommonTest.AddEmptyColumn(fileName);
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW104b(), 1);
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW104c(), 1);
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW104d(), 1);
            // One empty column closes block 101 before 201a.
            CommonTest.AddEmptyColumn(fileName);

            // block 201
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW201a(), 1);
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW201b(), 1);
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW201c(), 1);
            // One empty column fills letter d between 201c and 201e.
            CommonTest.AddEmptyColumn(fileName);
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW201e(), 1);
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW202a(), 1);
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW202b(), 1);
            // One empty column fills letter c between 202b and 202d.
            CommonTest.AddEmptyColumn(fileName);
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW202d(), 1);
            // Five empty columns separate 202d from 203d, and block 203 starts at its fourth
            // letter.
            CommonTest.AddEmptyColumn(fileName);
            CommonTest.AddEmptyColumn(fileName);
            CommonTest.AddEmptyColumn(fileName);
            CommonTest.AddEmptyColumn(fileName);
            CommonTest.AddEmptyColumn(fileName);
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW203d(), 1);
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW203e(), 1);
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW203f(), 1);
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW203g(), 1);
            // Two empty columns fill letters h and i, so 203j follows 203g with the gap kept.
            CommonTest.AddEmptyColumn(fileName);
            CommonTest.AddEmptyColumn(fileName);
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW203j(), 1);
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW203l(), 1);
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW203m(), 1);
            // One empty column fills letter n between 203m and 203o.
            CommonTest.AddEmptyColumn(fileName);
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW203o(), 1);
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW204a(), 1);
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW204b(), 1);
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW204c(), 1);
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW204d(), 1);
            // One empty column fills letter e between 204d and 204f.
            CommonTest.AddEmptyColumn(fileName);
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW204f(), 1);
            // Two empty columns fill letters g and h before 204i.
            CommonTest.AddEmptyColumn(fileName);
            CommonTest.AddEmptyColumn(fileName);
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW204i(), 1);
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW205a(), 1);
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW205b(), 1);
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW205c(), 1);
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW206a(), 1);
            // One empty column fills letter b between 206a and 206c.
            CommonTest.AddEmptyColumn(fileName);
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW206c(), 1);

            // block 301
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW301a(), 1);
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW301b(), 1);
            // One empty column separates 301b from 302a, between two numbers.
            CommonTest.AddEmptyColumn(fileName);
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW302a(), 1);
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW302b(), 1);
            // Four empty columns follow 302b before 303a.
            CommonTest.AddEmptyColumn(fileName);
            CommonTest.AddEmptyColumn(fileName);
            CommonTest.AddEmptyColumn(fileName);
            CommonTest.AddEmptyColumn(fileName);
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW303a(), 1);
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW303b(), 1);
            // One empty column fills letter c between 303b and 303d.
            CommonTest.AddEmptyColumn(fileName);
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW303d(), 1);
            // One empty column closes block 301 before 401a.
            CommonTest.AddEmptyColumn(fileName);

            // block 401
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW401a(), 1);
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW401b(), 1);
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW402a(), 1);
            // Three empty columns fill letters b, c and d between 402a and 402e.
            CommonTest.AddEmptyColumn(fileName);
            CommonTest.AddEmptyColumn(fileName);
            CommonTest.AddEmptyColumn(fileName);
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW402e(), 1);
            // Two empty columns follow 402e before 403a.
            CommonTest.AddEmptyColumn(fileName);
            CommonTest.AddEmptyColumn(fileName);
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW403a(), 1);
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW403b(), 1);
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW403c(), 1);
            // One empty column separates 403c from 404a.
            CommonTest.AddEmptyColumn(fileName);
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW404a(), 1);
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW404b(), 1);
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW404c(), 1);
            // One empty column separates 404c from 405a.
            CommonTest.AddEmptyColumn(fileName);
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW405a(), 1);
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW405b(), 1);
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW405c(), 1);
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW405d(), 1);
            // Two empty columns follow 405d before 406a.
            CommonTest.AddEmptyColumn(fileName);
            CommonTest.AddEmptyColumn(fileName);
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW406a(), 1);
            // Five empty columns fill letters b to f, counted from a+1 up to g−1, between 406a and
            // 406g.
            CommonTest.AddEmptyColumn(fileName);
            CommonTest.AddEmptyColumn(fileName);
            CommonTest.AddEmptyColumn(fileName);
            CommonTest.AddEmptyColumn(fileName);
            CommonTest.AddEmptyColumn(fileName);
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW406g(), 1);
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW406i(), 1);
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW406j(), 1);
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW406k(), 1);
            // One empty column fills letter l between 406k and 406m.
            CommonTest.AddEmptyColumn(fileName);
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW406m(), 1);
            // Two empty columns follow 406m before 406t.
            CommonTest.AddEmptyColumn(fileName);
            CommonTest.AddEmptyColumn(fileName);
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW406t(), 1);
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW407a(), 1);
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW407b(), 1);
            // Seven empty columns close block 401 before block 501. They add seven positions to
            // every column from 501a onward.
            CommonTest.AddEmptyColumn(fileName);
            CommonTest.AddEmptyColumn(fileName);
            CommonTest.AddEmptyColumn(fileName);
            CommonTest.AddEmptyColumn(fileName);
            CommonTest.AddEmptyColumn(fileName);
            CommonTest.AddEmptyColumn(fileName);
            CommonTest.AddEmptyColumn(fileName);

            // block 501
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW501a(), 1);
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW501b(), 1);
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW501c(), 1);
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW501d(), 1);
            // One empty column follows 501d. The heading for block 4 with mechanical ventilation
            // is followed by one more empty column, so 203q comes after two gaps.
            CommonTest.AddEmptyColumn(fileName);

            // block 4 for mechanical ventilation
            CommonTest.AddEmptyColumn(fileName);

            // block 5 for mechanical ventilation
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW203q(), 1);

            // block 6 with mechanical ventilation
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW406o(), 1);
            // The mechanical-ventilation variants come last, after block 501, so their columns
            // follow every other building whatever their block numbers. Any building inserted
            // earlier in the method also shifts these columns.
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW406p(), 1);
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW406u(), 1);
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW406v(), 1);
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW406w(), 1);
            CommonTest.CalculateAndAddResults(fileName, GenerateTestBuildingEPW406x(), 1);
        }
    }
}
