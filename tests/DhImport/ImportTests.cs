/*
 * Covers the import side of component geometry. It writes geometry info to an XML file and reads
 * it back as a document, then checks the rules that derive a property's value type and a section's
 * kind from text, and the import logger. The document and import libraries are started once for
 * the class, and tests that touch the disk get their own folder under the temp path from Map.
 */
using System;
using System.IO;
using DhDocument;
using DhGeometrie;
using DhImport;
using LorsaLin;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Dh.Tests.DhImport048
{
    [TestClass]
    public class ImportTests
    {
        /// <summary>
        /// Runs once, before the first test of the class, so both libraries are started before any
        /// document is written or read.
        /// </summary>
        [ClassInitialize]
        public static void Start(TestContext _)
        {
            new DhDocument.DhDocument().DhDllOpstarten();
            DhImport.DhDll.Opstarten();
        }

        static string Map()
        {
            // The "N" format gives the GUID as 32 hex digits without dashes or braces, so each
            // call yields a new folder.
            string map = Path.Combine(Path.GetTempPath(), "dhimport" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(map);
            return map;
        }

        [TestMethod]
        public void Voorportaal_SchrijvenEnTeruglezen()
        {
            // The Guid is written with braces; the value read back is expected without them.
            var geometrie = new DhCompGeometrie { Guid = "{3F2504E0-4F89-11D3-9A0C-0305E82C3301}", Omschrijving = "kozijn" };
            var snede = new DhSnede { CompCode = "K1", VolgNummer = 1, Spiegelen = true, OorsprongTrans = new DhGePunt(1, 2, 3) };
            // BepaalSoortSnede turns the text "linker aanzicht" into SnedeType.LinkerAanzicht,
            // which the read-back check expects again.
            snede.SoortSnede = snede.BepaalSoortSnede("linker aanzicht");
            geometrie.VoegSnedeToe(snede);
            // The second section carries only a description, so the read-back also checks that
            // sections keep their order.
            geometrie.VoegSnedeToe(new DhSnede { SnedeOmschrijving = "detail onderdorpel" });
            geometrie.VoegEigenschapToe(new DhEigenschapRecord { Naam = "Breedte", Waarde = "1200", WaardeType = "GETAL", Eenheid = "mm" });
            string pad = Path.Combine(Map(), "kozijn");

            // SchrijfGeometrieInfo gets the path without an extension; the file read back is that
            // path plus ".xml".
            Assert.IsTrue(geometrie.SchrijfGeometrieInfo(pad));
            // The cache is emptied before reading so the document is loaded from the written file.
            DhDocumentBeheer.VerwijderCache();
            var document = new DhGeoVoorportaalDocument { BestandsNaam = pad + ".xml" };
            Assert.IsTrue(document.Lezen().Resultaat);
            var terug = (DhCompGeometrie)document.Inhoud;

            Assert.AreEqual("3F2504E0-4F89-11D3-9A0C-0305E82C3301", terug.Guid);
            Assert.AreEqual(2, terug.Snedes.Count);
            var eerste = (DhSnede)terug.Snedes[0];
            Assert.AreEqual(SnedeType.LinkerAanzicht, eerste.SoortSnede);
            Assert.IsTrue(eerste.Spiegelen);
            // Translations come back per coordinate (z = 3), and the direction that was never set
            // comes back null.
            Assert.AreEqual(3, eerste.OorsprongTrans.z);
            Assert.IsNull(eerste.XRichtingTrans);
            Assert.AreEqual("detail onderdorpel", ((DhSnede)terug.Snedes[1]).SnedeOmschrijving);
            var eigenschap = (DhEigenschapRecord)terug.Eigenschappen[0];
            // The written WaardeType "GETAL" is expected to map to DhDouble, while value and unit
            // return as written: "1200 mm DhDouble".
            Assert.AreEqual("1200 mm " + eItemWaardeType.DhDouble, eigenschap.Waarde + " " + eigenschap.Eenheid + " " + eigenschap.BepaalWaardeType());
        }

        [TestMethod]
        public void WaardeType_UitTypeOfWaarde()
        {
            // Builds a record from type text t and value w and returns the type derived from them.
            Func<string, string, eItemWaardeType> type = (t, w) => new DhEigenschapRecord { WaardeType = t, Waarde = w }.BepaalWaardeType();
            // An empty type gives DhString whatever the value. "heel getal" gives DhInt even for
            // the value "x", and an unknown type text falls back to DhString.
            Assert.AreEqual(eItemWaardeType.DhString, type("", "12"));
            Assert.AreEqual(eItemWaardeType.DhInt, type("heel getal", "x"));
            Assert.AreEqual(eItemWaardeType.DhOpbouw, type("OPBOUW", ""));
            Assert.AreEqual(eItemWaardeType.DhString, type("onzin", "12"));
            // With "BEPAALUITSTRING" the value decides: "12" is DhInt, "True" is DhBool, and
            // "twaalf" is DhString.
            Assert.AreEqual(eItemWaardeType.DhInt, type("BEPAALUITSTRING", "12"));
            Assert.AreEqual(eItemWaardeType.DhBool, type("BEPAALUITSTRING", "True"));
            Assert.AreEqual(eItemWaardeType.DhString, type("BEPAALUITSTRING", "twaalf"));
            // The type "Bestand" raises DhException instead of falling back.
            Assert.ThrowsException<DhException>(() => type("Bestand", "k1.dwg"));
        }

        [TestMethod]
        public void SoortSnede_LaatsteTrefwoordWint()
        {
            var snede = new DhSnede();
            // In "3D platte grond" the later keyword "platte grond" decides, giving BovenAanzicht
            // rather than a 3D kind.
            Assert.AreEqual(SnedeType.SnedeNaarOnder, snede.BepaalSoortSnede("Snede naar onder"));
            Assert.AreEqual(SnedeType.BovenAanzicht, snede.BepaalSoortSnede("3D platte grond"));
            Assert.AreEqual(SnedeType.VoorAanzicht, snede.BepaalSoortSnede("achterkant"));
            Assert.AreEqual(SnedeType.AchterAanzicht, snede.BepaalSoortSnede("achter aanzicht"));
            // Setting a description after a kind turns the kind into OnbekendeSnede and keeps the
            // description.
            snede.SoortSnede = SnedeType.DrieD;
            snede.SnedeOmschrijving = "eigen snede";
            Assert.AreEqual(SnedeType.OnbekendeSnede, snede.SoortSnede);
            Assert.AreEqual("eigen snede", snede.SnedeOmschrijving);
        }

        [TestMethod]
        public void Logboek_SlaatHerhalingenOverEnSchrijftBijSluiten()
        {
            string bestand = Path.Combine(Map(), "import.log");
            // The log file already holds a line, so the test can check that the logger appends
            // after it.
            File.WriteAllText(bestand, "eerder" + Environment.NewLine);
            long lengte = new FileInfo(bestand).Length;
            var log = new DhImportLogger(bestand);
            log.LogMessage("a");
            log.LogMessage("a");
            log.LogMessage("'");
            log.LogMessage("'");
            log.LogMessages("a", "b");
            log.LogMessages("c", "b");
            // Nothing reaches the file before Close: its length still equals that of the original
            // line.
            Assert.AreEqual(lengte, new FileInfo(bestand).Length);
            // After Close, the repeated "a" appears once and the repeated "'" appears twice. Of
            // the two LogMessages calls, only "b" is written, once.
            log.Close();
            CollectionAssert.AreEqual(new[] { "eerder", "a", "'", "'", "b" }, File.ReadAllLines(bestand));
        }
    }
}
