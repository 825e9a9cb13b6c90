/*
 * Keeps the summary table of test runs: one column per test name and one row per date key, each
 * cell holding that test's result string for that run. Lees fills it from an existing
 * tab-separated file, the Voeg methods add columns, rows and cells, and Schrijf writes the table
 * back in the same layout. Names and dates are matched ignoring case, duplicates are dropped, and
 * a cell with no stored value is written as TestResultaat.TestNietgedaan.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace DhTestProgramma
{
    public class DhTestResultatenLog
    {
        private List<TestHeader> mHeaders = new List<TestHeader>();
	   	private List<string> mTestData = new List<string>();

        /// <summary>
        /// A line containing "datum" in any case is taken as the header row, and its fields after
        /// the first become columns; every other non-empty line is a data row.
        /// </summary>
        public bool Lees(StreamReader mLogOverzichtFile)
        {
            List<string> alle = new List<string>();
            while (! mLogOverzichtFile.EndOfStream)
            {
                string tekst = mLogOverzichtFile.ReadLine();
                if (!string.IsNullOrEmpty(tekst))
                    alle.Add(tekst);
            }

            foreach (string teLezenString in alle)
            {
                if (teLezenString.ToLower().Contains("datum"))
                {
                    string[] testKopjes = teLezenString.Split('\t');
                    for (int i = 1; i < testKopjes.Count(); i++)
                    {
                        VoegHeaderToe(testKopjes[i]);
                    }
                }
                else
                {
                    string[] resultaten = teLezenString.Split('\t');
                    string s = resultaten[0];
                    // Underscores in the row key become colons before it is stored, so "x_14_05"
                    // is kept as "x:14:05".
                    s = s.Replace('_', ':');
                    VoegDatumToe(s);
                    for (int i = 1; i < resultaten.Count(); i++)
                    {
                        string resultaat = resultaten[i];
                        // Fields are matched to columns by position, so the header must come
                        // before the data rows; fields beyond the known columns are dropped.
                        if (i-1 < mHeaders.Count)
                        {
                            mHeaders[i-1].ResultaatVoorDatum(s, resultaat);
                        }
                    }
                }
            }
            return true;
        }

        public bool VoegResultaatToeVoor(string TestNaam, string resultaatDatum, string resultaat)
        {
            foreach (TestHeader header in mHeaders)
            {
                if (string.Compare(TestNaam, header.TestNaam, true) == 0)
                {
                    header.ResultaatVoorDatum(resultaatDatum, resultaat);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Writes "Datum" plus the test names as the first line, then one line per row key in
        /// insertion order, with a tab before each cell.
        /// </summary>
        public bool Schrijf(StreamWriter mLogOverzichtFile)
        {
            SchrijfHeaders(mLogOverzichtFile);

            foreach (string datum in mTestData)
            {
                string txt = datum;
                foreach (TestHeader header in mHeaders)
                {
                    txt = txt + string.Format("\t{0}", header.ResultaatVanDatum(datum));
                }
                mLogOverzichtFile.WriteLine(txt);
            }

            return true;
        }

        public void VoegHeaderToe(string s)
        {
            foreach (TestHeader header in mHeaders)
            {
                if (string.Compare(s, header.TestNaam, true) == 0)
                    return;
            }

            mHeaders.Add(new TestHeader(s));
        }
        public void VoegDatumToe(string d)
        {
            foreach (string datum in mTestData)
            {
                if (string.Compare(d, datum, true) == 0)
                    return;
            }

            mTestData.Add(d);

        }

        private void SchrijfHeaders(StreamWriter mLogOverzichtFile)
        {
            string koptekst = "Datum";
            foreach (TestHeader header in mHeaders)
            {
                koptekst = koptekst + string.Format("\t{0}", header.TestNaam);
            }
            mLogOverzichtFile.WriteLine(koptekst);
        }
    }

    public class TestHeader
    {
        public List<TestResultaat> Resultaten = new List<TestResultaat>();

        public TestHeader(string s)
        {
            TestNaam = s;
        }

        public string ResultaatVanDatum(string d)
        {
            foreach (TestResultaat resultaat in Resultaten)
            {
                if (string.Compare(d, resultaat.Datum, true)==0)
                    return resultaat.Resultaat;
            }
            return TestResultaat.TestNietgedaan;
        }

        /// <summary>
        /// Only the first value stored for a date is kept; later calls for the same date, ignoring
        /// case, are ignored.
        /// </summary>
        public void ResultaatVoorDatum(string Datum, string waarde)
        {
            foreach (TestResultaat resultaat in Resultaten)
            {
                if (string.Compare(Datum, resultaat.Datum, true) == 0)
                    return;
            }

            Resultaten.Add(new TestResultaat(Datum,waarde));
        }

        public string TestNaam { get; set; }
    }

    public class TestResultaat
    {
        public TestResultaat(string d, string r)
        {
            Datum = d;
            Resultaat = r;
        }

        public string Datum { get; set; }
        public string Resultaat { get; set; }

        /// <summary>
        /// Cell markers: TestGecrashed for a test that threw, TestNietgedaan for one not run or
        /// with no stored value.
        /// </summary>
        public static string TestGecrashed = "X";
        public static string TestNietgedaan = "-";

    }




}
