/*
 * UI tests that drive the WinForms document dialogs through the main menu. Shell builds the main
 * form with its menu and registers the document and specification subjects. Klik hooks
 * Application.Idle so that the dialog opened by a menu command is filled in and confirmed while
 * the command is still running, and Zet fills the checkbox, path and name for one document kind.
 * The tests cover new, save and open for two kinds, the range options dialog, the cache overview
 * and the layout chooser. All of them share one temp folder, Map.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BelroRia;
using DhDocument;
using DhDocumentUI;
using DhGeometrie;
using EldaRio;
using LorsaLin;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Dh.Tests.DhDocumentUI032
{
    [TestClass]
    public class DocumentUITests
    {
        /// <summary>
        /// One folder per test run, shared by all tests in the class. Only the new/save/open test
        /// creates it; the cache test uses paths inside it only as cache keys.
        /// </summary>
        static string Map = Path.Combine(Path.GetTempPath(), "documentui_" + Guid.NewGuid().ToString("N"));

        /// <summary>The shell as DhApp builds it with the document subject and, registered last, the specification subject.</summary>
        static DhWinForm Shell(out DhDocumentOnderwerp onderwerp)
        {
            var hoofd = new DhWinForm();
            hoofd.Dialoog.Attach(hoofd, new DhHoofdMenu(hoofd));
            hoofd.MaakStandaardMenu();
            onderwerp = new DhDocumentOnderwerp();
            onderwerp.Opstarten();
            onderwerp.InitialiseerDialoog(hoofd);
            var bestek = new BelroRiaUI.BelroRiaOnderwerp();
            bestek.Opstarten();
            bestek.InitialiseerDialoog(hoofd);
            return hoofd;
        }

        /// <summary>Clicks a menu command; the document dialog it shows is filled by <paramref name="vul"/> and confirmed.</summary>
        static void Klik(DhWinForm hoofd, object onderwerp, string commando, Action<DocumentManager> vul)
        {
            // idle is declared before it is assigned, so the handler can unsubscribe itself.
            EventHandler idle = null;
            idle = (s, e) =>
            {
                // OnClick does not return until the dialog is done, and the Idle handler runs
                // inside its message loop, so it is the handler that finds the visible
                // DocumentManager.
                var dm = Application.OpenForms.OfType<DocumentManager>().FirstOrDefault(f => f.Visible);
                if (dm == null) return;
                // Unsubscribes before filling the dialog in, so that the fill and the OK click
                // happen only once.
                Application.Idle -= idle;
                vul(dm);
                ((Button)dm.Controls.Find("OKButton", true)[0]).PerformClick();
            };
            Application.Idle += idle;
            hoofd.HoofdMenu[commando].OnClick(onderwerp);
            // Removes the handler again in case no dialog appeared, so it cannot fire during later
            // tests.
            Application.Idle -= idle;
        }

        /// <summary>
        /// Control names are built from the kind plus a fixed suffix; for example, "Geometrie"
        /// gives GeometrieCheckBox, GeometriePadTextBox and GeometrieNaamTextBox.
        /// </summary>
        static void Zet(Form dm, string soort, string naam)
        {
            ((CheckBox)dm.Controls.Find(soort + "CheckBox", true)[0]).Checked = true;
            dm.Controls.Find(soort + "PadTextBox", true)[0].Text = Map;
            dm.Controls.Find(soort + "NaamTextBox", true)[0].Text = naam;
        }

        [TestMethod]
        [Timeout(60000)]
        public void NieuwOpslaanOpenen_TweeSoorten()
        {
            Directory.CreateDirectory(Map);
            using (var hoofd = Shell(out var onderwerp))
            {
                // Nieuw puts one document per chosen kind into the dialog context, keyed by type
                // name, with the file name taken from the dialog.
                Klik(hoofd, onderwerp, "Nieuw", dm => { Zet(dm, "Geometrie", "a.dhg"); Zet(dm, "Bestek", "b.xml"); });
                var ge = hoofd.Dialoog.Context["DhGeDocument"] as DhGeDocument;
                var bestek = hoofd.Dialoog.Context["BelroRiaDocument"] as BelroRiaDocument;
                Assert.AreEqual(Path.Combine(Map, "a.dhg"), ge.BestandsNaam);
                Assert.AreEqual(Path.Combine(Map, "b.xml"), bestek.BestandsNaam);

                // Gives the geometry document content before it is saved.
                ge.Inhoud = new DhGeInhoud { Container = new DhGeGeometrie() };
                Klik(hoofd, onderwerp, "Opslaan", dm => { Zet(dm, "Geometrie", "a.dhg"); Zet(dm, "Bestek", "b.xml"); });
                Assert.IsTrue(File.Exists(Path.Combine(Map, "a.dhg")));
                Assert.IsTrue(File.Exists(Path.Combine(Map, "b.xml")));
            }
            // Clears the cache, so that Openen in the fresh shell has to read both files from
            // disk.
            DhDocumentBeheer.VerwijderCache();
            using (var hoofd = Shell(out var onderwerp))
            {
                Klik(hoofd, onderwerp, "Openen", dm => { Zet(dm, "Geometrie", "a.dhg"); Zet(dm, "Bestek", "b.xml"); });
                Assert.IsInstanceOfType(hoofd.Dialoog.Context["DhGeDocument"], typeof(DhGeDocument));
                // Opening also makes the geometry container current in the dialog.
                Assert.IsInstanceOfType(hoofd.Dialoog.GeefHuidig("DhGeGeometrie"), typeof(DhGeGeometrie));
                Assert.IsInstanceOfType(hoofd.Dialoog.Context["BelroRiaDocument"], typeof(BelroRiaDocument));
            }
        }

        /// <summary>
        /// Depth-first search: returns c itself when it is a T, otherwise the first match found
        /// among its children, or null when there is none.
        /// </summary>
        static T Zoek<T>(Control c) where T : Control =>
            c as T ?? c.Controls.Cast<Control>().Select(Zoek<T>).FirstOrDefault(x => x != null);

        /// <summary>Instellingen > Bereikopties as the menu opens it: the dialog shows the current choice and OK stores the one picked.</summary>
        [TestMethod, Timeout(60000)]
        public void BereikOpties_ToontEnZetTerugkoppeling()
        {
            // The option starts as DhPassief. The dialog must show it as checked, and after
            // Weigeren is picked and OK is clicked, the option holds DhWeigeren.
            var optie = DhGlobaleInstellingen.BereikOpties[eBereikKategorie.DhBouwkundig];
            optie.Terugkoppeling = eBereikTerugkoppeling.DhPassief;
            using (var hoofd = Shell(out var onderwerp))
            {
                EventHandler idle = null;
                idle = (s, e) =>
                {
                    var f = Application.OpenForms.OfType<BereikOpties>().FirstOrDefault(x => x.Visible);
                    if (f == null) return;
                    Application.Idle -= idle;
                    Assert.IsTrue(((RadioButton)f.Controls.Find("BouwkundigPassiefRadio", true)[0]).Checked);
                    ((RadioButton)f.Controls.Find("BouwkundigWeigerenRadio", true)[0]).Checked = true;
                    ((Button)f.Controls.Find("OKButton", true)[0]).PerformClick();
                };
                Application.Idle += idle;
                hoofd.HoofdMenu["BereikOpties"].OnClick(onderwerp);
            }
            Assert.AreEqual(eBereikTerugkoppeling.DhWeigeren, optie.Terugkoppeling);
        }

        /// <summary>The cache overview lists the cached files; removing the selected ones empties the cache, with nothing selected it only refreshes.</summary>
        [TestMethod, Timeout(60000)]
        public void CacheOverzicht_VerwijdertGeselecteerdeBestanden()
        {
            // Starts from an empty cache that holds exactly the two geometry entries added below.
            DhDocumentBeheer.VerwijderCache();
            foreach (var naam in new[] { "x.dhg", "y.dhg" })
                DhDocumentBeheer.ZetInhoud(Path.Combine(Map, naam), new DhGeInhoud { Container = new DhGeGeometrie() });
            using (var form = new CacheOverzicht())
            {
                form.Show();
                var grid = Zoek<CacheGrid>(form);
                Assert.AreEqual(2, grid.AantalRecords);
                var verwijder = (Button)form.Controls.Find("CacheButton", true)[0];
                // With no row selected, the button only refreshes, and both entries stay in the
                // cache.
                verwijder.PerformClick();
                Assert.AreEqual(2, DhDocumentBeheer.GeefAlleBestandsNamen().Length);
                // Once both rows are selected, their full paths are listed, and the second click
                // empties both the cache and the grid.
                grid.SelecteerAlles();
                CollectionAssert.AreEquivalent(new[] { Path.Combine(Map, "x.dhg"), Path.Combine(Map, "y.dhg") }, grid.GeefGeselecteerdePaden());
                verwijder.PerformClick();
                Assert.AreEqual(0, DhDocumentBeheer.GeefAlleBestandsNamen().Length);
                Assert.AreEqual(0, grid.AantalRecords);
            }
        }

        /// <summary>The layout chooser: a task sets the layout of the document subject that added the view; a group node changes nothing.</summary>
        [TestMethod, Timeout(60000)]
        public void OpstellingKeuze_ZetOpstellingVanTaak()
        {
            using (var hoofd = Shell(out var onderwerp))
            {
                // The form and all its controls are shown, so that the layout chooser and its tree
                // are built.
                hoofd.Show();
                hoofd.Dialoog.ShowAllControls();
                var keuze = (Control)hoofd.Dialoog.GetControl("Stappen");
                keuze.Show();
                var boom = Zoek<TreeView>(keuze);
                // The root node is a group, so selecting it leaves Opstelling as the empty string.
                var algemeen = boom.Nodes[0];
                boom.SelectedNode = algemeen;
                Assert.AreEqual("", onderwerp.Opstelling);
                // Its second grandchild under the first child is a task, and selecting it sets the
                // subject's layout to "persoon_vullen".
                boom.SelectedNode = algemeen.Nodes[0].Nodes[1];
                Assert.AreEqual("persoon_vullen", onderwerp.Opstelling);
            }
        }
    }
}
