/*
 * Drives the filling program's services on a small catalogue kept in temporary folders. It covers
 * searching, creating and linking building objects, writing an EBO list, editing a wizards XML
 * file, building product pages, and parsing range values. Tests that change the global project or
 * DigiHuis path save the previous values first and restore them in finally. The building object
 * test also closes the catalogue database there, so later tests start from the earlier
 * configuration.
 */
using System;
using System.IO;
using System.Linq;
using DhObject;
using DhProductPagina;
using DhDbData;
using DhTests.Gebouwmodel;
using JalviRix;
using JalviRix.BouwModel;
using JalviRix.ObjectenLaag;
using JalviRix.ViewModel.Items.WaardeProvider;
using JalviRix.ViewModel.Waarde;
using LorsaLin;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace DhTests.JalviRix
{
    /// <summary>The filling program's services on 072's catalogue, handed on as MainViewModel's connection hands on its store.</summary>
    [TestClass]
    public class VullenTests
    {
        [TestMethod]
        public void Bouwobjecten_ZoekenNieuwKoppelen_EnEboLijst()
        {
            GebouwModelTests.Init();
            // The current project is saved before anything changes it, so finally can put it back.
            string pad = Path.Combine(GebouwModelTests.Basis, "vullen"), vorigProject = LorsaLin.DhConfiguratie.HuidigProject;
            string magazijn = DocumentDiensten.OpslagMagazijnPad(pad);
            Directory.CreateDirectory(magazijn);
            // Opens the catalogue store of an example instance and reads it into the document
            // before the document is handed to the singleton.
            var document = new DhObjectDocument { DatabaseId = Examples.Instanties.Magazijn(magazijn).DatabaseId, BestandsNaam = magazijn };
            document.Lezen();
            LorsaLin.DhConfiguratie.HuidigProject = pad;
            try
            {
                // The object types below are read from this singleton, so the dispatcher, the
                // instance, the new model and the document are all set up before any service call.
                Context.SetUiDispatcher();
                SyveNexObjectDocument.MaakInstantie();
                BouwModel.MaakNieuwModel(pad);
                SyveNexObjectDocument.Instantie.ZetDocument(document);

                BouwObjectType bot = SyveNexObjectDocument.Instantie.BouwObjectTypen.Single(t => t.Naam == "Constructie");
                // An empty search text and no part filter return all three Constructie objects.
                // The next check requires them to come back in ordinal order of name.
                var objecten = BouwObjectDiensten.GeefBouwObjectenGesorteerdAlsLijst("", bot, null, false);
                Assert.AreEqual(3, objecten.Count);
                CollectionAssert.AreEqual(objecten.Select(o => o.Naam).OrderBy(n => n, StringComparer.Ordinal).ToList(), objecten.Select(o => o.Naam).ToList());

                // Flattens the part object lists of the first object across every part type.
                DeelObject[] delen = objecten[0].DeelObjecten.Values.SelectMany(l => l).ToArray();
                string ebo = Path.Combine(pad, "ebo.txt");
                // the later lists add the root part object of each other part type, which this small catalogue lacks
                try { RapportageDiensten.MaakDeelobjectEBOLijst(ebo, delen[0], false, () => false); } catch (ApplicationException) { }
                // The file is read even when the call above threw, so its first lines are written
                // before the exception.
                string[] regels = File.ReadAllLines(ebo);
                StringAssert.StartsWith(regels[0], "Deelobject " + delen[0].Naam);
                // Expects four tab-separated fields in the BouwObjectID row: one leading field
                // plus one per building object, 1 + 3.
                Assert.AreEqual(1 + 3, regels.Single(r => r.StartsWith("BouwObjectID")).Split('\t').Length);

                BouwObject nieuw = BouwObjectDiensten.MaakNieuwBouwObject(bot, false, 1);
                // Every part is offered twice. The count check below expects repeats to be
                // ignored, so the new object holds each part once.
                foreach (DeelObject deel in delen.Concat(delen))
                    BouwObjectDiensten.KoppelDeelObjecten(nieuw, deel, DienstenBasis.KoppelEnum.KoppelAan);
                Assert.AreEqual(delen.Length, nieuw.DeelObjecten.Values.Sum(l => l.Count));
                Assert.AreEqual(4, BouwObjectDiensten.GeefBouwObjectenGesorteerdAlsLijst("", bot, null, false).Count);
                // Filtering on the "Soort type" parts gives two objects: the object the parts came
                // from and the new one that now holds them too.
                Assert.AreEqual(2, BouwObjectDiensten.GeefBouwObjectenGesorteerdAlsLijst("", bot, delen.Where(d => d.DeelObjectType.Naam == "Soort type").ToList(), false).Count);
            }
            finally
            {
                LorsaLin.DhConfiguratie.HuidigProject = vorigProject;
                DhDbKluis2Manager.CloseDatabase(document.DatabaseId);
            }
        }

        [TestMethod]
        public void Wizards_ZonderNaam_ZoekenEnOpslaan()
        {
            // a wizard with an empty name is saved without a Naam element
            string pad = Path.Combine(Path.GetTempPath(), "wizards_" + Guid.NewGuid().ToString("N") + ".xml");
            File.WriteAllText(pad, "<Wizards><Wizard><Naam>Deur</Naam></Wizard><Wizard><Entrypoint>Leeg</Entrypoint></Wizard><Wizard><Naam>Kozijn</Naam></Wizard></Wizards>");
            // The second wizard has no Naam. The search text "kozijn" still selects "Kozijn", so
            // matching ignores case.
            WizardsXMLEditViewModel vm = WizardsXMLEditViewModel.Maak(pad);
            vm.ZoekTekst = "kozijn";
            Assert.AreEqual("Kozijn", vm.WizardObject_selected.Naam);
            // Replaces the window close, so CloseDialog can run in a test. It still sets DialogOk
            // and writes the file.
            vm.CloseDialogOverride = b => { };
            vm.CloseDialog();
            Assert.IsTrue(vm.DialogOk);
            // The nameless wizard's Entrypoint is still in the saved file.
            StringAssert.Contains(File.ReadAllText(pad), "<Entrypoint>Leeg</Entrypoint>");
        }

        [TestMethod]
        public void Productpagina_NieuweSetMetPaginas_DubbelGeweigerd_OpgeslagenEnTeruggelezen()
        {
            string basis = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "pp_" + Guid.NewGuid().ToString("N"))).FullName;
            string vorigDigiHuis = LorsaLin.DhConfiguratie.GeefDigiHuisPad(), vorigProject = LorsaLin.DhConfiguratie.HuidigProject;
            // Both paths point to a fresh folder, so the set of pages starts empty.
            LorsaLin.DhConfiguratie.ZetDigiHuisPad(basis);
            LorsaLin.DhConfiguratie.HuidigProject = basis;
            try
            {
                DhPPItemSet set = ProductPaginaDiensten.MaakProductPaginaItemSet("Deuren");
                Assert.IsNotNull(ProductPaginaDiensten.MaakHTMLPaginaKlein(set, "nieuws", "Nieuws"));
                // A second page with the same name "nieuws" is refused with null, even though it
                // is of another kind.
                Assert.IsNull(ProductPaginaDiensten.MaakHTMLPaginaRegelgeving(set, "nieuws", "Regels"));
                ProductPaginaDiensten.Opslaan(set);
                // Once the set is saved, asking for a new set with the same name gives null.
                Assert.IsNull(ProductPaginaDiensten.MaakProductPaginaItemSet("Deuren"));
                CollectionAssert.AreEqual(new[] { "Deuren" }, ProductPaginaDiensten.GeefPaginas().ToArray());
                DhPPItem nieuws = ProductPaginaDiensten.GeefPaginaDefinitie("Deuren").OfType<DhPPItem>().Single();
                // The read-more file name is made from the page name: "nieuws" becomes
                // "nieuws_uitgebreid.htm".
                Assert.AreEqual("nieuws_uitgebreid.htm", nieuws.HTMLLeesMeerBestandsnaam);
            }
            finally
            {
                LorsaLin.DhConfiguratie.ZetDigiHuisPad(vorigDigiHuis);
                LorsaLin.DhConfiguratie.HuidigProject = vorigProject;
            }
        }

        [TestMethod]
        public void Bereikwaarde_TeGrootGetal_Ongeldig()
        {
            WaardeViewModel getal = WaardeGetalViewModel.Maak();
            getal.ZetProvider(LosseProvider.Maak(eItemWaardeType.DhInt, null));
            bool gelukt;
            // 99999999999 is above the int maximum of 2147483647 for a DhInt provider. Parsing
            // returns null and reports failure rather than throwing.
            Assert.IsNull(getal.VanBereikString("99999999999", out gelukt));
            Assert.IsFalse(gelukt);
        }
    }
}
