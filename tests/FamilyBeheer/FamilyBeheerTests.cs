/*
 * Tests the family helpers against a project and family files written into a new temp folder. They
 * cover loading a family by name from the project or the library folder, and loading only the
 * types chosen through a type catalog. They also cover adding a family parameter only when it is
 * missing, and exporting a parameter list per family. Each test builds its own folder with
 * RevitBestanden.Map and writes its families and project there. Calls that change a document run
 * inside RevitBestanden.InTransactie.
 */
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using DhRevitAlgemeen;
using FamilyBeheer;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace FamilyBeheerTests
{
    [TestClass]
    public class FamilyBeheerTests
    {
        [TestMethod]
        public void FamilieUitBibliotheekGeladenEnDaarnaUitHetProject()
        {
            string map = RevitBestanden.Map();
            // The library holds Deur with two types, next to a second file Deur.0001 whose path is
            // kept to check that it is deleted by the load.
            RevitBestanden.Familie(map, "Deur", "OST_Doors", "900x2100", "1000x2300");
            string backup = RevitBestanden.Familie(map, "Deur.0001", "OST_Doors", "oud");
            Document doc = RevitBestanden.Project(map);
            // Points the plugin base folder at the temp folder, whose Families subfolder is where
            // Deur.rfa was just written.
            PluginBasisFolder.Pad = map;
            Family fam = null;
            // The lowercase "deur" still finds the file Deur.rfa, and the loaded family keeps the
            // file's casing, as the next assert shows.
            RevitBestanden.InTransactie(doc, () => fam = FamilyDocBeheer.HaalFamilyUitProjectOfBibliotheek(doc, "deur", false));
            Assert.AreEqual("Deur", fam.Name);
            CollectionAssert.AreEquivalent(new[] { "900x2100", "1000x2300" }, fam.GetFamilySymbolIds().Select(i => doc.GetElement(i).Name).ToList());
            Assert.IsFalse(File.Exists(backup), "a Revit backup in the library is removed");
            // A second lookup returns the very same Family object, so a family already in the
            // project is reused instead of being loaded again.
            Assert.AreSame(fam, FamilyDocBeheer.HaalFamilyUitProjectOfBibliotheek(doc, "Deur", false));
            // Raam is neither in the project nor in the library, so the lookup gives null rather
            // than throwing.
            Assert.IsNull(FamilyDocBeheer.HaalFamilyUitProjectOfBibliotheek(doc, "Raam", false));
        }

        [TestMethod]
        public void TypeSelectieLaadtAlleenDeGekozenTypenEnZetDeCatalogusTerug()
        {
            string map = RevitBestanden.Map();
            string pad = RevitBestanden.Familie(map, "Deur", "OST_Doors", "900x2100");
            Document doc = RevitBestanden.Project(map);
            RevitBestanden.InTransactie(doc, () => doc.LoadFamily(pad));
            // The library file is rewritten with three types after the project already holds the
            // one-type version of Deur.
            RevitBestanden.Familie(map, "Deur", "OST_Doors", "900x2100", "1000x2300", "1200x2400");
            // The .txt beside the family is its type catalog, with a header line and one line per
            // type; the .tsp file holds the selection, here only 1200x2400.
            File.WriteAllLines(Path.ChangeExtension(pad, ".txt"), new[] { ";Breedte##LENGTH##MILLIMETERS", "900x2100;900", "1000x2300;1000", "1200x2400;1200" });
            File.WriteAllLines(Path.ChangeExtension(pad, ".tsp"), new[] { ";Breedte##LENGTH##MILLIMETERS", "1200x2400;1200" });
            Family fam = null;
            RevitBestanden.InTransactie(doc, () => fam = FamilyDocBeheer.HaalFamilyOpBasisVanPadNaam(doc, pad));
            // The result is 900x2100, already in the project, plus the selected 1200x2400;
            // 1000x2300 is in the catalog but is not loaded.
            CollectionAssert.AreEquivalent(new[] { "900x2100", "1200x2400" }, fam.GetFamilySymbolIds().Select(i => doc.GetElement(i).Name).ToList());
            // Four lines are the header plus three types, so the catalog trimmed for the load is
            // written back in full.
            Assert.AreEqual(4, File.ReadAllLines(Path.ChangeExtension(pad, ".txt")).Length, "the full catalog is back");
            Assert.IsFalse(File.Exists(Path.ChangeExtension(pad, ".tsp")) || File.Exists(Path.ChangeExtension(pad, ".tmp")));
        }

        [TestMethod]
        public void ParameterAlleenToegevoegdAlsHijOntbreekt()
        {
            string map = RevitBestanden.Map();
            Document doc = RevitBestanden.Project(map);
            Family fam = null;
            RevitBestanden.InTransactie(doc, () => doc.LoadFamily(RevitBestanden.Familie(map, "Deur", "OST_Doors", "900x2100"), out fam));
            Document famDoc = doc.EditFamily(fam);
            RevitBestanden.InTransactie(famDoc, () =>
            {
                // Dagmaat does not exist yet, so it is created, and the final argument true makes
                // it an instance parameter.
                FamilyParameter nieuw = ParameterBeheer.GeefFamilyParameter(famDoc, null, "Dagmaat", BuiltInParameterGroup.PG_GEOMETRY, ParameterType.Length, true);
                Assert.IsTrue(nieuw.IsInstance);
                // Breedte already exists as a Length parameter, so asking for it as Text in
                // another group returns the existing parameter unchanged.
                Assert.AreSame(famDoc.FamilyManager.get_Parameter("Breedte"), ParameterBeheer.GeefFamilyParameter(famDoc, null, "Breedte", BuiltInParameterGroup.PG_TEXT, ParameterType.Text, true));
            });
            // Called on the project document instead of the family document, the helper returns
            // null.
            Assert.IsNull(ParameterBeheer.GeefFamilyParameter(doc, null, "Dagmaat", BuiltInParameterGroup.PG_GEOMETRY, ParameterType.Length, true), "a project has no family parameters");
        }

        [TestMethod]
        public void ParameterlijstenInDeIngesteldeMap()
        {
            string map = RevitBestanden.Map();
            // The output folder is given with a trailing separator, and the export files are
            // expected directly inside it.
            FamilyConfig.Default.FamilyInfoUitvoer = map + Path.DirectorySeparatorChar;
            Document doc = RevitBestanden.Project(map);
            RevitBestanden.InTransactie(doc, () => doc.LoadFamily(RevitBestanden.Familie(map, "Deur", "OST_Doors", "900x2100")));
            FamilyExport.MaakFamilyParametersExport(doc);
            StringAssert.Contains(File.ReadAllText(Path.Combine(map, "Deur.txt")), "Family symbol: 900x2100");
            // Besides the loaded family, the export also writes a list for the wall type
            // Buitenwand that the project file defines.
            Assert.IsTrue(File.Exists(Path.Combine(map, "Buitenwand.txt")));
        }
    }
}
