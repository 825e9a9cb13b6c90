/*
 * Runs the DBB import's placement path against a hosted Revit. An incoming placement message
 * becomes a family and a placement request, a structural material is set inside an open
 * transaction, and the floor wizard's search is answered with a placement. Each test starts a
 * timer that closes any modal dialog and records its title, and the cleanup fails the test if any
 * dialog was shown. Some steps reach private fields by reflection, and static ones are put back
 * afterwards.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Examples;
using FamilyBeheerTests;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using RevitDBBImport;

namespace RevitDBBImportTests
{
    [TestClass]
    public class PlaatsingTests
    {
        /// <summary>
        /// Titles of the modal dialogs the timer closed; the cleanup requires this list to stay
        /// empty.
        /// </summary>
        readonly List<string> mDialogen = new List<string>();
        Timer mSluiter;

        // a modal dialog (such as the import's error dialog) is closed and noted, so the test fails instead of waiting
        [TestInitialize]
        public void Begin()
        {
            mSluiter = new Timer { Interval = 200 };
            // The modal forms are copied to a list first, because closing a form changes
            // Application.OpenForms while it is being enumerated.
            mSluiter.Tick += (o, e) => { foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList()) { mDialogen.Add(f.Text); f.Close(); } };
            mSluiter.Start();
        }

        [TestCleanup]
        public void Einde()
        {
            // Disposing stops the timer, so no title is added while the list is being compared.
            mSluiter.Dispose();
            CollectionAssert.AreEqual(new string[0], mDialogen);
        }

        static Document Project(RevitHost host)
        {
            DhGeometrie.DhDll.Opstarten();
            string map = RevitBestanden.Map();
            // A generic-model family template is written under Revit/2024/Family Templates in the
            // test folder before that folder is set as the configured path.
            Directory.CreateDirectory(Path.Combine(map, "Revit", "2024", "Family Templates"));
            File.WriteAllText(Path.Combine(map, "Revit", "2024", "Family Templates", "BCB Algemeen Model.rft"), "#revit-standin family\ncategorie; OST_GenericModel\n");
            LorsaLin.DhConfiguratie.ZetDigiHuisPad(map);
            return RevitBestanden.Project(map, host);
        }

        [TestMethod]
        public void PlaatsingsberichtMaaktDeFamilieEnVraagtDePlaatsing()
        {
            var host = new RevitHost();
            Document doc = Project(host);
            using (var postbus = new DhBerichtOnderschepper())
            {
                // The message asks for a block of 600 by 400 by 800. Idling is raised while the
                // interceptor is still open, so the message is handled before it is disposed.
                postbus.Ontvang(Examples.RevitDBBImport.Bericht("Blok", 600, 400, 800));
                host.UiApp.RaiseIdling();
            }
            // Contains is case-sensitive, so the family's name must hold the lowercase "blok".
            Family familie = new FilteredElementCollector(doc).OfClass(typeof(Family)).Cast<Family>().Single(f => f.Name.Contains("blok"));
            Assert.AreEqual(familie.Id, ((FamilySymbol)host.UiApp.ActiveUIDocument.PlaatsingsVerzoek).Family.Id);
        }

        [TestMethod]
        public void MateriaalVanEenGeplaatstElementBinnenDeOpenTransactie()
        {
            var host = new RevitHost();
            string map = RevitBestanden.Map();
            Document doc = RevitBestanden.Project(map, host);
            string pad = Path.Combine(map, "Families", "Balk.rfa");
            File.WriteAllText(pad, "#revit-standin family\ncategorie; OST_StructuralFraming\nparameter; STRUCTURAL_MATERIAL_PARAM; Material; 1\ntype; Balk\n");
            FamilyInstance balk = null;
            Material beton = null;
            RevitBestanden.InTransactie(doc, () =>
            {
                doc.LoadFamilySymbol(pad, "Balk", out FamilySymbol type);
                type.Activate();
                balk = doc.Create.NewFamilyInstance(XYZ.Zero, type, Autodesk.Revit.DB.Structure.StructuralType.Beam);
                beton = (Material)doc.GetElement(Material.Create(doc, "Beton"));
            });
            // The private static material converter is filled by reflection. The finally block
            // resets it, together with ElementMaterial, so this static state does not carry over
            // into other tests.
            var dhgMateriaal = typeof(converteer).GetField("m_DhgMateriaal", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
            dhgMateriaal.SetValue(null, new converteer.DhgRevitMateriaal());
            converteer.ElementMaterial = beton;
            try
            {
                // as OpslaanInstanceParameters does: the instance parameters are set in one open transaction
                RevitBestanden.InTransactie(doc, () => DhBerichtOnderschepper.StructuralMateriaalVastLeggen(doc, balk, out bool gezet));
                Assert.AreEqual(beton.Id, balk.get_Parameter(BuiltInParameter.STRUCTURAL_MATERIAL_PARAM).AsElementId());
            }
            finally
            {
                converteer.ElementMaterial = null;
                dhgMateriaal.SetValue(null, null);
            }
        }

        [TestMethod]
        public void WizardZoektInDeDBBEnPlaatstHetAntwoord()
        {
            var host = new RevitHost();
            Document doc = Project(host);
            // After the add-in starts, StartApp.ActiveBerichtOnderschepper holds the pending
            // search message in its private field pBericht, which is read below.
            host.Start(typeof(StartApp).Assembly.Location, "RevitDBBImport.StartApp");
            Assert.AreEqual(Autodesk.Revit.UI.Result.Succeeded, host.Voer("VloerWizard", out string melding));
            var zoek = (DhBerichtenService.DhBerichtZoekOpdrachtNaarDBB)typeof(DhBerichtOnderschepper).GetField("pBericht", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(StartApp.ActiveBerichtOnderschepper);
            CollectionAssert.AreEqual(new[] { "VloerWizard" }, zoek.Zoektermen);
            // The answer goes to the same interceptor. The null-conditional makes a missing
            // placement request fail the assert instead of throwing.
            StartApp.ActiveBerichtOnderschepper.Ontvang(Examples.RevitDBBImport.Bericht("Vloerplaat", 1200, 600, 60));
            host.UiApp.RaiseIdling();
            host.Stop();
            Assert.AreEqual("Vloerplaat", host.UiApp.ActiveUIDocument.PlaatsingsVerzoek?.Name);
        }
    }
}
