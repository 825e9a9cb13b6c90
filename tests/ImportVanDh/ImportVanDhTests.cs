/*
 * Exercises the making of a Revit family definition for a DH layer and its loading into a project.
 * Bibliotheek builds a temporary library folder with one family template and points
 * PluginBasisFolder.Pad at it. ModelDefinitie reads that folder when it is constructed, so Pad
 * must be set first. The last test shows this by expecting the constructor to throw for a missing
 * folder. LagenVanDh maps a layer name to a built-in category. ModelDefinitie then creates, closes
 * and reloads a definition for it.
 */
using System.IO;
using Autodesk.Revit.DB;
using DhRevitAlgemeen;
using FamilyBeheerTests;
using ImportVanDh;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace ImportVanDhTests
{
    [TestClass]
    public class ImportVanDhTests
    {
        /// <summary>
        /// Only a Generic Model template is written, so a category with no matching template gets
        /// no definition.
        /// </summary>
        static string Bibliotheek()
        {
            string map = RevitBestanden.Map();
            Directory.CreateDirectory(Path.Combine(map, "Family Templates"));
            File.WriteAllText(Path.Combine(map, "Family Templates", "Metric Generic Model.rft"), "#revit-standin family\ncategorie; OST_GenericModel\n");
            PluginBasisFolder.Pad = map;
            return map;
        }

        [TestMethod]
        public void FamilieVanEenDhLaagUitHetSjabloonInHetProject()
        {
            string map = Bibliotheek();
            Document doc = RevitBestanden.Project(map);
            var definitie = new ModelDefinitie();
            // Returns an open family document that has not been saved yet. That is why
            // DefinitieBestaat stays false until the close-and-reload step has run.
            Document famDoc = definitie.MaakDefinitie(doc.Application, "Kast", "Kast", new LagenVanDh("31 kasten").GeefCategory(), true);
            Assert.AreEqual(BuiltInCategory.OST_GenericModel, famDoc.OwnerFamily.FamilyCategory.BuiltInCategory);
            Assert.IsFalse(definitie.DefinitieBestaat("Kast"));
            Family fam = null;
            // Loading into the project changes it, so this runs inside a transaction. Afterwards
            // the family file exists under Families and the family document is closed.
            RevitBestanden.InTransactie(doc, () => fam = definitie.SluitDefinitieEnLaadOpnieuwInProject(doc));
            Assert.AreEqual("Kast", fam.Name);
            Assert.IsTrue(File.Exists(Path.Combine(map, "Families", "Kast.rfa")));
            Assert.IsFalse(famDoc.IsValidObject, "the definition is closed");
            Assert.IsTrue(new ModelDefinitie().DefinitieBestaat("Kast"));
        }

        [TestMethod]
        public void CategorieZonderSjabloonGeeftGeenDefinitie()
        {
            Document doc = RevitBestanden.Project(Bibliotheek());
            Assert.AreEqual(BuiltInCategory.OST_StructuralFraming, new LagenVanDh("28 balken").GeefCategory());
            Assert.IsNull(new ModelDefinitie().MaakDefinitie(doc.Application, "Balk", "Balk", BuiltInCategory.OST_StructuralFraming, true));
            Assert.IsNull(new ModelDefinitie().MaakDefinitie(doc.Application, "Wand", "Wand", BuiltInCategory.OST_Walls, true), "not in FamilyTemplates.xml");
        }

        [TestMethod]
        public void LaagNaarCategorie()
        {
            Assert.AreEqual(BuiltInCategory.OST_StructuralFraming, new LagenVanDh("23 vloeren").GeefCategory());
            // When a layer name holds several codes, the first one decides. So "31 28" gives
            // Generic Model rather than framing, and an unknown name also falls back to Generic
            // Model.
            Assert.AreEqual(BuiltInCategory.OST_GenericModel, new LagenVanDh("31 28").GeefCategory(), "31 goes first");
            Assert.AreEqual(BuiltInCategory.OST_GenericModel, new LagenVanDh("onbekend").GeefCategory());
        }

        [TestMethod]
        public void ZonderMappenGeenDefinitie()
        {
            // A folder that is never created, so the constructor finds no library.
            PluginBasisFolder.Pad = Path.Combine(Path.GetTempPath(), "importvandh-bestaat-niet");
            Assert.ThrowsException<System.Exception>(() => new ModelDefinitie());
        }
    }
}
