/*
 * Exercises the license client against an in-process LicentieServer whose endpoint replaces both
 * registration URLs, so each online path here receives the server's refusal reason. The class
 * setup must run before any test. It also points XDG_CONFIG_HOME at a fresh temp folder, so stored
 * license data from one run never reaches another. Offline checks, the COM entry, the login form
 * and the activation dialog are each driven directly and judged by their messages and controls.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DorlaLor;
using LicenseService;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace DorlaLorTests
{
    [TestClass]
    public class LicentieTests
    {
        /// <summary>
        /// Shared by all tests and disposed once at class end; its AantalAanroepen count and static
        /// Reden text are what the assertions compare against.
        /// </summary>
        static LicentieServer Server;

        [ClassInitialize]
        public static void Start(TestContext c)
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Path.GetTempPath(), "dorlalor-" + Guid.NewGuid()));
            Server = new LicentieServer();
            Registratie.Default.WCFUrl = Server.Eindpunt;
            Registratie.Default.RegistratieUrl = Server.Eindpunt;
        }

        [ClassCleanup(ClassCleanupBehavior.EndOfClass)]
        public static void Stop() { Server.Dispose(); }

        [TestMethod]
        public void OnlineControleWeigertMetDeRedenVanDeServer()
        {
            // Compares the call count before and after, because other tests in the class also call
            // the server and the absolute count depends on test order.
            int eerder = Server.AantalAanroepen;
            string melding;
            bool gedeactiveerd;
            Assert.IsFalse(new CheckLicense().LicenseCheckSilent("TREVI", out melding, out gedeactiveerd, true, true));
            Assert.AreEqual(LicentieServer.Reden, melding);
            Assert.IsFalse(gedeactiveerd);
            Assert.IsTrue(Server.AantalAanroepen > eerder);
        }

        [TestMethod]
        public void OfflineControleZonderOfMetOnleesbareLicentie()
        {
            string melding;
            bool gedeactiveerd;
            var controle = new CheckLicense();
            Assert.IsFalse(controle.LicenseCheckSilent("WCTREVIT", true, out melding, out gedeactiveerd, true, false));
            Assert.AreEqual("Geen geldige licentie aanwezig", melding);
            // Stores a license string and an RSA key element with no key values under the product
            // BRAND, so the local check finds data but does not accept it for this computer.
            StorageHelper.SaveData(StorageSetting.lk, "BRAND", "Z2VlbiBzbGV1dGVs");
            StorageHelper.SaveData(StorageSetting.prk, "BRAND", "<RSAKeyValue/>");
            Assert.IsFalse(controle.LocalStoredLicenseCheck("BRAND", out melding));
            Assert.AreEqual("Geen geldige licentie voor deze computer", melding);
            Assert.AreEqual(false, controle.PositiveValidation);
            // For the product code BCB the offline check throws a plain Exception instead of
            // returning false.
            Assert.ThrowsException<Exception>(() => controle.LicenseCheckSilent("BCB", true, out melding, out gedeactiveerd, true, false));
        }

        [TestMethod]
        public void ComIngangGeeftGeenToegang()
        {
            TelriViaResultaat r = new TelriViaComInterface().Controleer(true, "EPG", "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123");
            Assert.AreEqual("EPG", r.Context);
            Assert.AreEqual("Geen geldige licentie aanwezig", r.ToestandDetails);
        }

        [TestMethod]
        public void InloggenWordtGeweigerd()
        {
            using (var login = new GraceTimeLogin("TREVI"))
            {
                login.Show();
                // The first TextBox is the e-mail field and the second the password; the last
                // Label is where the form shows its messages.
                var velden = login.Controls.OfType<TextBox>().ToList();
                var melding = login.Controls.OfType<Label>().Last();
                velden[0].Text = "geen-adres";
                ((Button)login.AcceptButton).PerformClick();
                // A malformed address is rejected with its own message, and the server's reason
                // only appears after a well-formed address is entered.
                Assert.AreEqual("Het e-mailadres is niet goed ingevoerd", melding.Text);
                velden[0].Text = "klant@voorbeeld.nl";
                velden[1].Text = "geheim";
                ((Button)login.AcceptButton).PerformClick();
                Assert.AreEqual("Melding van de licentieserver: " + LicentieServer.Reden, melding.Text);
                // After the refusal no customer is set and the li storage key stays empty.
                Assert.IsNull(login.CurrentCustomer);
                Assert.AreEqual("", StorageHelper.LoadData(StorageSetting.li, ""));
            }
        }

        [TestMethod]
        public void ActivatieDialoogOpentNaGeweigerdeAanmelding()
        {
            string gevraagd = null, licentietekst = null;
            bool activatieMogelijk = true, trialZichtbaar = true;
            int tikken = 0;
            // A WinForms timer ticks on the UI thread while Application.Run pumps messages, which
            // lets the test close the forms the dialog opens. After 100 ticks, about 20 seconds at
            // 200 ms, it closes whatever is open so the test cannot hang.
            var klok = new Timer { Interval = 200 };
            klok.Tick += (s, e) =>
            {
                tikken++;
                // Copies OpenForms first because closing a form removes it from that collection
                // while the loop runs.
                foreach (Form f in new ArrayList(Application.OpenForms))
                {
                    if (tikken > 100) f.Close();
                    else if (f is GraceTimeLogin) { gevraagd = f.Text; f.Close(); }
                    else if (f is BELNELORSoftwareLicentieClientFormulier && f.Visible)
                    {
                        licentietekst = f.Controls.Find("licentieTekst", true)[0].Text;
                        activatieMogelijk = f.Controls.Find("ActivatieGroep", true)[0].Enabled;
                        trialZichtbaar = f.Controls.Find("TrialRequest", true)[0].Visible;
                        klok.Stop();
                        f.Close();
                    }
                }
            };
            // With a handler attached, UI-thread exceptions raised during Application.Run go to
            // this handler and are ignored instead of showing the default error dialog.
            System.Threading.ThreadExceptionEventHandler negeer = (s, e) => { };
            Application.ThreadException += negeer;
            klok.Start();
            var dialoog = new BELNELORSoftwareLicentieClientFormulier("SOLRADEX voor Revit", "TREVI");
            Assert.AreEqual("Software activatie voor programma: SOLRADEX voor Revit", dialoog.Text);
            Application.Run(dialoog);
            Application.ThreadException -= negeer;
            // The dialog first opened the login form, which the timer closed; afterwards it showed
            // the server's reason in licentieTekst, with the activation group disabled and the
            // trial request hidden.
            Assert.AreEqual("Inloggen licentieservice", gevraagd);
            Assert.AreEqual(LicentieServer.Reden, licentietekst);
            Assert.IsFalse(activatieMogelijk);
            Assert.IsFalse(trialZichtbaar);
        }
    }
}
