/*
 * Drives the example RevitHost. Each test starts it with ProefAddIn, may open a project from a
 * text file written to the temp folder, and runs commands by name. The tests check the ribbon the
 * add-in builds, the rolled-back and committed effects of WandenOphogen, the failure message and
 * exception for a missing wall or an unknown command, and the refusal of bad input lines.
 */
using System;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Examples;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace RevitAPITests
{
    [TestClass]
    public class RevitHostTests
    {
        /// <summary>
        /// Writes the lines to a new uniquely named temp file per call and returns its path.
        /// </summary>
        static string Invoer(params string[] regels)
        {
            string pad = Path.Combine(Path.GetTempPath(), "revithost-" + Guid.NewGuid() + ".txt");
            File.WriteAllLines(pad, regels);
            return pad;
        }

        /// <summary>
        /// Loads the add-in by assembly path and class name; the test stops here unless startup
        /// succeeds.
        /// </summary>
        static RevitHost GestartHost()
        {
            var host = new RevitHost();
            Assert.AreEqual(Result.Succeeded, host.Start(typeof(ProefAddIn).Assembly.Location, typeof(ProefAddIn).FullName));
            return host;
        }

        /// <summary>
        /// Fields are split by semicolons: niveau name; elevation, wandtype name; thickness, wand
        /// level; type; start; end; height; then optional PARAM=value settings.
        /// </summary>
        static readonly string[] Project = { "niveau; Begane grond; 0", "niveau; Verdieping; 3000", "wandtype; Buitenwand; 300",
            "wand; Begane grond; Buitenwand; 0,0; 6000,0; 2700; ALL_MODEL_INSTANCE_COMMENTS=noord", "wand; Verdieping; Buitenwand; 0,0; 0,4000; 2600" };

        [TestMethod]
        public void AddInStartOpBouwtLint()
        {
            // The ribbon listing has the tab, the indented panel, then one line per button: 4
            // lines in all.
            var lint = GestartHost().Lint().ToList();
            CollectionAssert.AreEqual(new[] { "tab Proef", "  paneel Wanden" }, lint.Take(2).ToList());
            Assert.IsTrue(lint[2].Contains("WandenLijst") && lint[2].EndsWith("RevitAPITests.WandenLijst (Wanden met hun maten in mm)"), lint[2]);
            Assert.AreEqual(4, lint.Count);
        }

        [TestMethod]
        public void OpdrachtDraaitTransactieTerugEnLegtMerkenVast()
        {
            var host = GestartHost();
            Document doc = host.Open(Invoer(Project));
            string melding;
            Assert.AreEqual(Result.Succeeded, host.Voer("WandenOphogen", out melding));
            var wanden = new FilteredElementCollector(doc).OfClass(typeof(Wall)).Cast<Wall>().ToList();
            // The heights are back to their input values after the rollback, while the marks from
            // the committed transaction remain.
            CollectionAssert.AreEqual(new[] { "2700", "2600" }, wanden.Select(w => w.get_Parameter(BuiltInParameter.WALL_USER_HEIGHT_PARAM).AsValueString()).ToList());
            CollectionAssert.AreEqual(new[] { "W1", "W2" }, wanden.Select(w => w.get_Parameter(BuiltInParameter.ALL_MODEL_MARK).AsString()).ToList());
            // A parameter set in the input line survives both transactions.
            Assert.AreEqual("noord", wanden[0].get_Parameter(BuiltInParameter.ALL_MODEL_INSTANCE_COMMENTS).AsString());
        }

        [TestMethod]
        public void OpdrachtZonderWandenMisluktMetMelding()
        {
            var host = GestartHost();
            host.Open(Invoer("niveau; Begane grond; 0"));
            string melding;
            // A project with only a level has no walls, so WandenLijst fails with its message; an
            // unknown command name throws ArgumentException.
            Assert.AreEqual(Result.Failed, host.Voer("WandenLijst", out melding));
            StringAssert.StartsWith(melding, "Geen wanden in");
            Assert.ThrowsException<ArgumentException>(() => host.Voer("Onbekend", out melding));
        }

        [TestMethod]
        public void FoutieveInvoerWordtGeweigerd()
        {
            var host = GestartHost();
            var e = Assert.ThrowsException<Autodesk.Revit.Exceptions.ArgumentException>(() => host.Open(Invoer("niveau; BG; 0", "wandtype; W; 100", "wand; BG; W; 1000,1000; 1000,1000; 2700")));
            StringAssert.Contains(e.Message, "line 3");
            // A wall on a level that was never defined is refused.
            Assert.ThrowsException<Autodesk.Revit.Exceptions.ArgumentException>(() => host.Open(Invoer("wandtype; W; 100", "wand; Zolder; W; 0,0; 1000,0; 2700")));
        }
    }
}
