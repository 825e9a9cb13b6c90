/*
 * Tests DhTestKernel. ParseOpties reads -name=value folder options and test names, marks the named
 * tests to run, and RunTests then runs them. The bitmap test scans the data folder and writes one
 * log line per faulty image into a subfolder named after the test, under the run's log folder.
 * Each run adds a row to AlleTestenLog.txt in the program folder, with DatumEnTijd in its first
 * column.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using DhTestProgramma;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Dh.Tests.DhTestProgramma070
{
    /// <summary>The kernel as DhTestProgrammaUI drives it: options, selection, a run of the bitmap test, the overview table.</summary>
    [TestClass]
    public class DhTestKernelTests
    {
        /// <summary>
        /// The test name as the kernel lists it; options match it regardless of case, as the
        /// upper-case option below shows.
        /// </summary>
        const string Bitmaps = "Vereisten van bitmaps in WoonConnect-dataset";

        [TestMethod]
        public void OptiesKiezenTestsEnMappen()
        {
            var Kernel = new DhTestKernel();
            Assert.IsFalse(Kernel.Tests.Any(t => t.TestNaam == "Dummy Crash Test"));
            // The unknown word is ignored, and naming a test turns on config-driven selection.
            Kernel.ParseOpties(new[] { "-logfolder=L", "-reffolder=R", "-datafolder=D", "onbekend", Bitmaps.ToUpper() }.ToList());
            Assert.IsTrue(Kernel.TestsGestuurdVanuitConfig);
            Assert.AreEqual("L|R|D", Kernel.LogRootFolder + "|" + Kernel.ReferentieFolder + "|" + Kernel.DatabaseFolder);
            CollectionAssert.AreEqual(new[] { Bitmaps }, Kernel.Tests.Where(t => t.RunDezeTest).Select(t => t.TestNaam).ToArray());
            Kernel.ParseOpties(new[] { "-progfolder=" }.ToList());
            // With no program folder set, RunTests throws.
            Kernel.ProgrammaFolder = null;
            Assert.ThrowsException<Exception>(() => Kernel.RunTests());
        }

        [TestMethod]
        public void BitmapTestTweeRunsInHetOverzicht()
        {
            string Map = Path.Combine(Path.GetTempPath(), "dhtest_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(Map, "data", "Texturen"));
            // 64x32 has power-of-two sides and passes; 30 is not a power of two, so fout.png
            // fails.
            using (var Goed = new Bitmap(64, 32, PixelFormat.Format24bppRgb)) Goed.Save(Path.Combine(Map, "data", "Texturen", "goed.bmp"), ImageFormat.Bmp);
            using (var Fout = new Bitmap(30, 32, PixelFormat.Format24bppRgb)) Fout.Save(Path.Combine(Map, "data", "Texturen", "fout.png"), ImageFormat.Png);
            try
            {
                foreach (string Run in new[] { "run1", "run2" })
                {
                    var Kernel = new DhTestKernel();
                    Kernel.ParseOpties(new[] { "-logfolder=" + Map + "\\" + Run, "-datafolder=" + Path.Combine(Map, "data"), "-progfolder=" + Map, "-reffolder=" + Path.Combine(Map, "ref"), Bitmaps }.ToList());
                    // DatumEnTijd is fixed to the run name, so each run's overview row can be
                    // found.
                    Kernel.DatumEnTijd = Run;
                    // RunTests returns true even though the bitmap test itself reports failure.
                    Assert.IsTrue(Kernel.RunTests());
                    Assert.IsFalse(Kernel.Tests.Single(t => t.RunDezeTest).TestGeslaagd);
                }
                // The run2 log lies in a folder named after the test and holds a single line, for
                // the one bad file.
                string Log = File.ReadAllLines(Directory.GetFiles(Path.Combine(Map, "run2", Bitmaps)).Single()).Single();
                StringAssert.EndsWith(Log, "fout.png\tafmeting 30x32 is geen macht van twee");
                var Regels = File.ReadAllLines(Path.Combine(Map, "AlleTestenLog.txt"));
                // The header row has a column per test name; each data row starts with its run
                // name.
                int Kolom = Array.IndexOf(Regels[0].Split('\t'), Bitmaps);
                CollectionAssert.AreEqual(new[] { "run1", "run2" }, Regels.Skip(1).Select(r => r.Split('\t')[0]).ToArray());
                // Each run row holds 1 in the bitmap column and - in the second column.
                Assert.IsTrue(Regels.Skip(1).All(r => r.Split('\t')[Kolom] == "1" && r.Split('\t')[1] == "-"));
            }
            finally { Directory.Delete(Map, true); }
        }
    }
}
