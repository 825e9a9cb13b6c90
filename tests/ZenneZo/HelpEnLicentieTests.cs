/*
 * Tests the licence checks against a local licence server, and the help-link list and update
 * notice loaded from a served file. Each test redirects a config or data folder through an
 * environment variable to a new temp path. The second test depends on its order: links are fetched
 * while the service runs, fetched again after it is disposed, and then the update check uses the
 * download link from that cached list and shows a dialog that a timer closes.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Windows.Forms;
using DorlaLor;
using LicenseService;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using ZenneZo;
using ZenneZo.Helpers;
using ZenneZo.UI;
using Microsoft.Win32;

namespace ZenneZoTests
{
    [TestClass]
    public class HelpEnLicentieTests
    {
        [TestMethod]
        public void SolradexLicentieGeweigerdMetDeReden()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Path.GetTempPath(), "zennezo-lic-" + Guid.NewGuid()));
            using (var server = new LicentieServer())
            {
                // Points the settings URL at the local server. It is not restored afterwards.
                Registratie.Default.WCFUrl = server.Eindpunt;
                Assert.IsFalse(LicentieAfhandeling.ControleerSolradexVoorRevitLicentie(out var heeft, out var hier, out string bericht));
                Assert.AreEqual(LicentieAfhandeling.JaNeeQuatano.Nee, heeft);
                Assert.AreEqual(LicentieAfhandeling.JaNeeQuatano.Nee, hier);
                Assert.AreEqual("Geen geldige licentie aanwezig", bericht);
                Assert.IsFalse(LicentieAfhandeling.ControleerCYLEBEXVoorRevitLicentie(out heeft, out hier, out bericht));
                Assert.AreEqual(LicentieAfhandeling.JaNeeQuatano.Nee, heeft);
            }
        }

        [TestMethod]
        public void HelpLinksVanDeServerEnDeUpdatemelding()
        {
            string data = Path.Combine(Path.GetTempPath(), "zennezo-help-" + Guid.NewGuid());
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", data);
            // Tab-separated rows of code, language and value. The last row has no tabs, and
            // parsing must survive it.
            string lijst = "00001015\tNL\thttps://help.example/navigator\r\n00001015\tEN\thttps://help.example/en\r\n00001098\tNL\t2025.1.0.0\r\n00001099\tNL\thttps://download.example/solradex\r\nkapot";
            using (Examples.ZenneZo.Dienst(Encoding.UTF8.GetBytes(lijst), out string url))
            {
                Environment.SetEnvironmentVariable("DH_HELPLINK_URL", url);
                ASDVRHelp.HaalLinksVanServer();
            }
            Assert.AreEqual("https://help.example/navigator", ASDVRHelp.GeefLink(15));
            Assert.AreEqual("https://help.example/navigator", ASDVRHelp.GeefLink(1015));
            // Codes 15 and 1015 both resolve to the 00001015 row. Code 16 is not in the list and
            // falls back to a fixed default.
            Assert.AreEqual("https://asdvoorrevit-help.example/help/", ASDVRHelp.GeefLink(16));

            // Runs after the service is disposed, so the file saved by the first fetch must
            // survive a failed fetch.
            ASDVRHelp.HaalLinksVanServer();
            Assert.AreEqual(lijst, File.ReadAllText(Path.Combine(data, "Voorbeeld Software", "ASDVR", "HelpLink.txt")), "the list stays when the server is gone");

            VersionUpdate.SetUpdateHerinnering(DateTime.Today.Ticks);
            string getoond = null;
            // A Windows Forms timer fires on the UI thread while the dialog's message loop runs.
            // This lets it read and close the dialog without making a choice. OpenForms is copied
            // first because closing a form changes that collection during the loop.
            var klok = new Timer { Interval = 200 };
            klok.Tick += (s, e) =>
            {
                foreach (Form f in new ArrayList(Application.OpenForms))
                    if (f is NewVersionUpdate n && n.Visible) { getoond = n.MainInstruction + " " + NewVersionUpdate.LinkLabelURL; n.Close(); }
            };
            klok.Start();
            try
            {
                Assert.AreEqual(DialogResult.Cancel, VersionUpdate.ControleerEnToonMeldingNieuwereVersie());
                Assert.AreEqual("Er is een nieuwere versie beschikbaar. https://download.example/solradex", getoond);
                Assert.AreEqual(DateTime.Today.AddDays(1).Ticks, VersionUpdate.GetUpdateHerinnering(0), "closed without a choice: again tomorrow");
                Assert.AreEqual(DialogResult.None, VersionUpdate.ControleerEnToonMeldingNieuwereVersie(), "once per session");
            }
            finally
            {
                klok.Stop();
                // Removes the stored reminder so later runs don't start with it.
                Registry.CurrentUser.OpenSubKey(@"Software\SelreTo\SOLRADEX", true)?.DeleteValue("SOLRADEXRevitUpdateHerinnering", false);
            }
        }
    }
}
