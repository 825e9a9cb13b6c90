/*
 * Exercises shared-parameter handling against real Revit documents. Each test writes a shared
 * parameter file in a fresh folder through RevitBestanden.Parameters, with entries given as
 * "Name:Type", and most then point SharedParamConfig.Default.BCBSharedParamFolder at that file.
 * The family tests load a door family into a new project and work on the family document that
 * EditFamily returns, making their changes inside RevitBestanden.InTransactie. The merge test
 * combines two parameter files and opens the result through the Revit application to check it.
 */
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using FamilyBeheerTests;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using SharedParameters;

namespace SharedParametersTests
{
    [TestClass]
    public class SharedParametersTests
    {
        /// <summary>
        /// Returns an editable family document for the door family loaded into a new project, and
        /// hands the project back through the out parameter. fam is only assigned inside the
        /// lambda, so EditFamily depends on InTransactie having run that lambda before it returns.
        /// </summary>
        static Document FamilieDocument(string map, out Document project)
        {
            Document doc = project = RevitBestanden.Project(map);
            Family fam = null;
            RevitBestanden.InTransactie(doc, () => doc.LoadFamily(RevitBestanden.Familie(map, "Deur", "OST_Doors", "900x2100"), out fam));
            return doc.EditFamily(fam);
        }

        [TestMethod]
        public void GedeeldeParameterUitHetBCBBestandInDeFamilie()
        {
            string map = RevitBestanden.Map();
            // The config must point at the file before GetSharedParamEnVoegToeAanFam runs, because
            // that call looks up BCB_rc in the BCB file type.
            SharedParamConfig.Default.BCBSharedParamFolder = RevitBestanden.Parameters(map, "BCB_brandklasse:Text", "BCB_rc:Number");
            Document famDoc = FamilieDocument(map, out _);
            RevitBestanden.InTransactie(famDoc, () =>
            {
                FamilyParameter p = SharedParametersBeheer.GetSharedParamEnVoegToeAanFam(famDoc, SharedParametersBeheer.SharedParamFileType.SPF_BCB, "BCB_rc", true, false, BuiltInParameterGroup.PG_DATA);
                // BCB_rc was written with type Number, so these checks show that the definition
                // type comes from the file and that the parameter is added as a shared instance
                // parameter.
                Assert.IsTrue(p.IsShared && p.IsInstance);
                Assert.AreEqual(ParameterType.Number, p.Definition.ParameterType);
                // A name that is not in the file gives null rather than an exception.
                Assert.IsNull(SharedParametersBeheer.GetSharedParamEnVoegToeAanFam(famDoc, SharedParametersBeheer.SharedParamFileType.SPF_BCB, "BCB_onbekend", false));
            });
            // Only the requested BCB_rc is added, after the Breedte parameter the family already
            // had. BCB_brandklasse, which is also in the file, does not appear.
            CollectionAssert.AreEqual(new[] { "Breedte", "BCB_rc" }, famDoc.FamilyManager.GetParameters().Select(p => p.Definition.Name).ToList());
        }

        [TestMethod]
        public void FamilieParameterWordtDeGedeeldeMetDezelfdeNaam()
        {
            string map = RevitBestanden.Map();
            // The file defines a shared parameter with the same name as the family's own Breedte.
            SharedParamConfig.Default.BCBSharedParamFolder = RevitBestanden.Parameters(map, "Breedte:Length");
            Document famDoc = FamilieDocument(map, out _);
            RevitBestanden.InTransactie(famDoc, () =>
            {
                FamilyManager fm = famDoc.FamilyManager;
                FamilyParameter p = SharedParametersBeheer.MoveParameterToVisibilityGroup(famDoc, fm, fm.get_Parameter("Breedte"));
                Assert.IsTrue(p.IsShared);
                Assert.AreEqual("Breedte", p.Definition.Name);
                // One parameter remains, so the family parameter was replaced by the shared one
                // and not joined by it.
                Assert.AreEqual(1, fm.GetParameters().Count);
            });
        }

        [TestMethod]
        public void SamenvoegenGeeftDeVerenigingVanBeideBestanden()
        {
            string map = RevitBestanden.Map();
            string a = RevitBestanden.Parameters(map, "BCB_a:Text", "BCB_b:Length");
            string b = Path.Combine(map, "b.txt");
            // Hand-written tab-separated shared parameter file. Group ids 1 and 2 are BCB and
            // NLRS, and the PARAM lines refer to them by number. BCB_b appears here as Text, while
            // file a has it as Length.
            File.WriteAllText(b, "GROUP\t1\tBCB\nGROUP\t2\tNLRS\nPARAM\t" + System.Guid.NewGuid() + "\tBCB_b\tText\t1\t1\t\nPARAM\t" + System.Guid.NewGuid() + "\tNLRS_C_code\tText\t2\t1\t\n");
            var app = new Autodesk.Revit.ApplicationServices.Application();
            // The output path has no extension. The next line opens "samen.txt", so the merge
            // writes a .txt file.
            Assert.IsTrue(SharedParametersBeheer.MergeSharedParameterFiles(app, a, b, Path.Combine(map, "samen")));
            app.SharedParametersFilename = Path.Combine(map, "samen.txt");
            DefinitionFile samen = app.OpenSharedParameterFile();
            CollectionAssert.AreEqual(new[] { "BCB_a", "BCB_b" }, samen.Groups["BCB"].Definitions.Select(d => d.Name).ToList());
            // BCB_b is in both files, and the result keeps the Length type from the first file
            // rather than Text from the second.
            Assert.AreEqual(ParameterType.Length, samen.Groups["BCB"].Definitions["BCB_b"].ParameterType, "the original's definition wins");
            Assert.IsNotNull(samen.Groups["NLRS"].Definitions["NLRS_C_code"]);
        }
    }
}
