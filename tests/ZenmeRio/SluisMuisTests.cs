/*
 * Runs the merge example over temporary folders in, rfa, uit and log and checks its console lines.
 * Two geometry files each get one 600×400×800 box shown at no scale, and only kast gets a family
 * file. The second test checks that the abstraction check counts only shapes switched on in the
 * scales asked for.
 */
using System;
using System.IO;
using System.Linq;
using DhGeometrie;
using DhGeometrieBewerkingen;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace ZenmeRioTests
{
    [TestClass]
    public class SluisMuisTests
    {
        [TestMethod]
        public void SamenvoegenSchrijftDeDhgsEnHetSluisMuisLog()
        {
            string map = Path.Combine(Path.GetTempPath(), "sluismuis-" + Guid.NewGuid().ToString("N"));
            string[] mappen = { "in", "rfa", "uit", "log" };
            foreach (string m in mappen) Directory.CreateDirectory(Path.Combine(map, m));
            // The geometry library is started before geometry objects are built and written.
            DhGeometrie.DhDll.Opstarten();
            foreach (string naam in new[] { "kast", "deur" })
            {
                var geo = new DhGeGeometrie();
                // SchaalSet(false) leaves the box shown at no scale, the case the deur line
                // reports on.
                geo.Model3D.Add(new DhGe3DElement(new DhGePunt(0, 0, 0), new DhGeRichting(600, 0, 0), new DhGeRichting(0, 400, 0), new DhGeRichting(0, 0, 800)) { SchaalSet = new DhGeSchaalSet(false) });
                geo.Write(Path.Combine(map, "in", naam + ".dhg"));
            }
            File.WriteAllText(Path.Combine(map, "rfa", "kast.rfa"), "#revit-standin family\ncategorie; OST_GenericModel\n");
            var uit = new StringWriter();
            // Output is captured in a StringWriter and, in finally, restored to a fresh
            // auto-flushing stdout writer even if Run throws.
            Console.SetOut(uit);
            try { Examples.SluisMuis.Run(mappen.Select(m => Path.Combine(map, m)).ToArray()); }
            finally { Console.SetOut(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true }); }
            string[] regels = uit.ToString().Split('\n');
            // deur has no family: its box is kept, and ControleerSchaalWeergaves shows the box that was shown at no scale at all scales
            StringAssert.StartsWith(regels.Single(r => r.StartsWith("deur.dhg")), "deur.dhg: 3D 1, 2,5D 0, abstracties 3D FMC");
            // The db lines are semicolon-separated; kast pairs with kast.rfa while deur has an
            // empty family column. The trailing \r is trimmed because the split is on \n only.
            CollectionAssert.AreEqual(new[] { "db: deur.dhg; ; 0; 0; 0; ; ", "db: kast.dhg; kast.rfa; 0; 0; 0; ; " }, regels.Where(r => r.StartsWith("db:")).Select(r => r.TrimEnd('\r')).ToArray());
        }

        [TestMethod]
        public void AbstractieTeltAlleenVormenInDeSchalen()
        {
            var model = new DhGe3DModel();
            model.Add(new DhGeReferentiePunt());
            // A model holding only a reference point has no abstraction.
            Assert.IsFalse(Dh3DInDhg.HeeftAbstractie(model, Dh3DNaar2D5Converter.FineSchalen));
            var set = new DhGeSchaalSet(false);
            // A box switched on only in the first coarse scale counts for the coarse scales and
            // not for the fine ones.
            set[Dh3DNaar2D5Converter.CoarseSchalen[0]] = true;
            model.Add(new DhGe3DElement(new DhGePunt(0, 0, 0), new DhGeRichting(1, 0, 0), new DhGeRichting(0, 1, 0), new DhGeRichting(0, 0, 1)) { SchaalSet = set });
            Assert.IsTrue(Dh3DInDhg.HeeftAbstractie(model, Dh3DNaar2D5Converter.CoarseSchalen));
            Assert.IsFalse(Dh3DInDhg.HeeftAbstractie(model, Dh3DNaar2D5Converter.FineSchalen));
        }
    }
}
