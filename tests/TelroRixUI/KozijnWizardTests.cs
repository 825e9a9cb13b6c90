/*
 * Tests the frame wizard bundle and the frame info and series choice forms. Each form test
 * installs its own session as the current one before the form is built, and reaches private
 * controls and handlers by reflection. The bundle's contents depend on the static
 * DhKozijnWzKern.DebugOpties, which the test that changes it resets in finally.
 */
using System;
using System.Linq;
using CYMELIA;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using TelroRix;
using TelroRixUI;

namespace Dh.Tests.TelroRixUI075
{
    [TestClass]
    public class KozijnWizardTests
    {
        /// <summary>The wizard libraries beside the program, as DhWzBundel.Create() finds them.</summary>
        static readonly string[] Entrees = System.IO.Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "DhWz*.dll");

        [TestMethod]
        public void TestWizardsAlleenMetDebugOpties()
        {
            try
            {
                // With the flag off, the bundle holds exactly the four ordinary wizards. With it
                // on, a bundle made again from the same files also holds the test wizards.
                DhKozijnWzKern.DebugOpties = false;
                DhWzBundel bundel = DhWzBundel.Create(Entrees);
                CollectionAssert.AreEquivalent(new[] { "Kozijn", "Kozijn geavanceerd", "Kozijnprofielen", "Plaats Kozijn" }, bundel.Namen.ToArray());
                DhKozijnWzKern.DebugOpties = true;
                bundel = DhWzBundel.Create(Entrees);
                Assert.IsTrue(bundel.Exists("KozijnDataControle") && bundel.Exists("Kozijn MaakCompleet") && bundel.Exists("Kozijn Validatie Regressie"));
            }
            finally
            {
                DhKozijnWzKern.DebugOpties = false;
            }
        }

        [TestMethod]
        public void KozijnInfoSteltVrijMerkVoor()
        {
            var sessie = new DhKozijnSessie();
            DhKozijnSessieFactory.ZetKozijnSessieFunctie(() => sessie);
            sessie.ZetUserInstellingenValidatie();
            // The session gets a project over a new building controller. With that project in
            // place, the info form fills its mark box with 1.
            sessie.Project = new DhKozijnProject(DhKozijnGebouwmodelCommunicator.Maak(new CYMELIA.Gebouw.DhGebouwController(new Version(1, 0))));
            sessie.Kozijn = new DhKozijn(1, null);
            using (var form = new FormKozijnInfo())
            {
                form.Show();
                var merk = (System.Windows.Forms.TextBox)typeof(FormKozijnInfo).GetField("edit_merk", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(form);
                Assert.AreEqual("1", merk.Text);
            }
            // Setting a mark on the frame does not make it exist. 7 is valid for this frame, yet
            // BestaatKozijnMerk still reports it as not existing.
            sessie.Kozijn.MerkCode = "7";
            Assert.IsTrue(sessie.Kozijn.IsKozijnMerkGeldig);
            Assert.IsFalse(DhKozijn.BestaatKozijnMerk("7"));
        }
    
        [TestMethod]
        public void KozijnInfoBewaartVoorvoegselEnGekozenSoort()
        {
            var sessie = new DhKozijnSessie();
            DhKozijnSessieFactory.ZetKozijnSessieFunctie(() => sessie);
            sessie.ZetUserInstellingenValidatie();
            sessie.Project = new DhKozijnProject(DhKozijnGebouwmodelCommunicator.Maak(new CYMELIA.Gebouw.DhGebouwController(new Version(1, 0))));
            // The user prefix B differs from the frame's own K. The check after OK therefore shows
            // that the frame keeps its own prefix.
            sessie.GebruikerInstellingen.MerkVoorvoegsel = "B";
            sessie.Kozijn = new DhKozijn(1, null) { MerkVoorvoegsel = "K", IsBuitenkozijn = true };
            using (var form = new FormKozijnInfo())
            {
                form.Show();
                var prive = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
                ((System.Windows.Forms.RadioButton)typeof(FormKozijnInfo).GetField("radBinnenkozijn", prive).GetValue(form)).Checked = true;
                // Checking the inner-frame radio button and invoking the OK handler writes the
                // kind back to the frame, so IsBuitenkozijn turns false.
                typeof(FormKozijnInfo).GetMethod("btn_ok_Click", prive).Invoke(form, new object[] { form, EventArgs.Empty });
            }
            Assert.AreEqual("K", sessie.Kozijn.MerkVoorvoegsel);
            Assert.IsFalse(sessie.Kozijn.IsBuitenkozijn);
        }

        [TestMethod]
        public void SerieKeuzeInfoNeemtMatenVanSjabloon()
        {
            var sessie = new DhKozijnSessie();
            DhKozijnSessieFactory.ZetKozijnSessieFunctie(() => sessie);
            sessie.ZetUserInstellingenValidatie();
            var xml = new System.Xml.XmlDocument();
            xml.LoadXml(Dh.Tests.TelroRix052.KozijnTests.Sjabloon);
            var sjabloon = new DhKozijnSjabloon(new System.Xml.XmlDocument(), false);
            // The template is read from the same XML that the TelroRix frame tests use.
            sjabloon.leesBestand(xml);
            using (var form = new System.Windows.Forms.Form())
            {
                var info = new global::TelroRixUI.Controls.SerieKeuzeInfoControl();
                form.Controls.Add(info);
                form.Show();
                bool? geldig = null;
                // The handler is subscribed before the template is set, so every validity change
                // is captured. After ValideerSerie, both the property and the last event report
                // valid.
                info.GeldigheidVeranderd += (s, e) => geldig = e.IsGeldig;
                info.Sjabloon = sjabloon;
                // The width of 1800 comes from the template, while the height is set by hand.
                // GeefKeuzes returns both sizes.
                Assert.AreEqual(1800, info.Breedte);
                info.Hoogte = 1200;
                info.ValideerSerie();
                Assert.IsTrue(info.IsGeldig && geldig == true);
                DhKozijnSjabloonKeuze keuzes = info.GeefKeuzes();
                Assert.AreEqual(1200, keuzes.Hoogte);
                Assert.AreEqual(1800, keuzes.Breedte);
            }
        }
    }
}
