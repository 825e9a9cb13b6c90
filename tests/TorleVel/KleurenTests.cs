/*
 * Exercises the static colour library manager against databases in temporary folders. The helper
 * creates each database, attaches it at a level and records its folder. After each test, cleanup
 * detaches every level, empties the dialog's static level lists and deletes the recorded folders.
 * The tests cover adding, modifying and removing colours and the result codes for failures,
 * wildcard and exact search, sifting by colour and by grey, one ID present on both Project and
 * Buro, colour space names, configuration and logging, refresh between two database objects
 * through a signal file, XML export and import, and the management dialogs. The dialogs are driven
 * from their Shown events and closed from there.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using TorleVel;
using TorleVel.Controls;
using TorleVel.Kleurruimten;
using NivoType = LorsaLin.DhConfiguratie.NivoType;

namespace DhTests.TorleVel
{
    [TestClass]
    public class KleurenTests
    {
        /// <summary>
        /// Collects every folder a test creates, including the derived _buro and _import targets,
        /// so cleanup can delete them; MSTest creates a fresh instance per test, so the list starts
        /// empty each time.
        /// </summary>
        private readonly List<string> mMappen = new List<string>();

        /// <summary>
        /// Each colour spec is "name/gamma/#rrggbb" and gets a new GUID; a third part of "-" gives
        /// a colour with no RGBA value, so "Glas/Speciaal/-" adds Glas in gamma Speciaal with a
        /// null colour. A spec with fewer than three parts throws at d[2].
        /// </summary>
        private string NieuweBibliotheek(NivoType Niveau, params string[] Kleuren)
        {
            string Map = Path.Combine(Path.GetTempPath(), "kleuren_" + Guid.NewGuid().ToString("N"));
            mMappen.Add(Map);
            Assert.IsTrue(DhKleurenManager.NieuweDatabase(Map));
            DhKleurenManager.SetDatabaseFolder(Niveau, Map);
            foreach (string Kleur in Kleuren)
            {
                string[] d = Kleur.Split('/');
                Assert.IsTrue(DhKleurenManager.Add(Niveau, Guid.NewGuid(), new DhKleur(d[0], d[1], d[2] == "-" ? (Color?)null : ColorTranslator.FromHtml(d[2]))));
            }
            return Map;
        }

        /// <summary>
        /// Format "nag" renders a colour as "Name (Gamma)", so with the level prefixed a result
        /// reads like "Project Rood (Basis)"; this lets asserts compare result lists as plain
        /// strings.
        /// </summary>
        private static List<string> Namen(List<DhKleurverwijzing> Lijst)
        {
            return Lijst.Select(Verw => Verw.BiebNiveau + " " + Verw.Kleur.ToString("nag", null)).ToList();
        }

        [TestCleanup]
        public void Opruimen()
        {
            // Passing three nulls detaches every level before the directories below are deleted,
            // so the manager no longer points at a removed folder when the next test starts.
            DhKleurenManager.SetDatabaseFolders(new string[3]);
            // These static defaults are set by the dialog tests; resetting them keeps later tests
            // from inheriting available or editable levels.
            KleurbeheerDialoog.DefaultNiveausBeschikbaar = new List<NivoType>();
            KleurbeheerDialoog.DefaultNiveausWijzigbaar = new List<NivoType>();
            foreach (string Map in mMappen) Directory.Delete(Map, true);
        }

        [TestMethod]
        public void BibliotheekToevoegenWijzigenVerwijderen()
        {
            string Map = NieuweBibliotheek(NivoType.Project, "Rood/Basis/#FF0000", "Blauw/Basis/#0000FF", "Glas/Speciaal/-");
            Assert.IsFalse(DhKleurenManager.NieuweDatabase(Map));
            // Compile returns distinct values of the chosen field: Basis occurs twice in the
            // library but once in the result.
            CollectionAssert.AreEquivalent(new[] { "Basis", "Speciaal" }, DhKleurenManager.Compile(DhKleurenManager.BenamingVeld.Gamma));

            DhKleurenDb.MutatieResultaat Resultaat;
            // The name "rood " with a trailing space is refused with InvoerOngeldig, and no colour
            // is added.
            Assert.IsFalse(DhKleurenManager.Add(NivoType.Project, Guid.NewGuid(), new DhKleur("rood ", "Basis", Color.Red), out Resultaat));
            Assert.AreEqual(DhKleurenDb.MutatieResultaat.InvoerOngeldig, Resultaat);
            // Only Project has a folder in this test, so adding at Buro fails with
            // ToegangOnverkrijgbaar instead of InvoerOngeldig.
            Assert.IsFalse(DhKleurenManager.Add(NivoType.Buro, Guid.NewGuid(), new DhKleur("Groen", "Basis", Color.Lime), out Resultaat));
            Assert.AreEqual(DhKleurenDb.MutatieResultaat.ToegangOnverkrijgbaar, Resultaat);

            // Empty strings leave a filter open, so this matches on name alone.
            DhKleurverwijzing Rood = DhKleurenManager.Find("Rood", "", "")[0];
            Assert.IsTrue(DhKleurenManager.Modify(Rood, new DhKleur("Rood", "Vuur", "Basis", Color.FromArgb(128, Color.Red))));
            Assert.AreEqual("Vuur", Rood.Kleur.Alias, "a reference sees the change");
            // A new reference whose ID is in no library resolves to no level, so Modify reports
            // ToegangOnverkrijgbaar.
            Assert.IsFalse(DhKleurenManager.Modify(new DhKleurverwijzing(Guid.NewGuid()), Rood.Kleur, out Resultaat));
            Assert.AreEqual(DhKleurenDb.MutatieResultaat.ToegangOnverkrijgbaar, Resultaat, "an unknown ID has no level");
            Assert.IsTrue(DhKleurenManager.Remove(Rood));
            Assert.IsTrue(Rood.IsDisconnected());
            CollectionAssert.AreEquivalent(new[] { "Project Blauw (Basis)", "Project Glas (Speciaal)" }, Namen(DhKleurenManager.Find("", "", "")));

            // Detaching and reattaching reloads the library from the folder; a count of 2 proves
            // that the removal of Rood was stored and not only cached.
            DhKleurenManager.SetDatabaseFolder(NivoType.Project, null);
            DhKleurenManager.SetDatabaseFolder(NivoType.Project, Map);
            Assert.AreEqual(2, DhKleurenManager.Find("", "", "").Count, "stored in the database");
        }

        [TestMethod]
        public void ZoekenEnZeven()
        {
            NieuweBibliotheek(NivoType.Project, "Rood/Basis/#FF0000", "Donkerrood/Basis/#B00010", "Roze/Pastel/#FF8080", "Grijs/Basis/#808080", "Wit/Basis/#FFFFFF", "Glas/Basis/-");
            // A trailing "*" makes the name a case-insensitive prefix match: "ro*" finds Rood and
            // Roze but not Donkerrood, which contains "ro" without starting with it.
            CollectionAssert.AreEquivalent(new[] { "Project Rood (Basis)", "Project Roze (Pastel)" }, Namen(DhKleurenManager.Find("ro*", "", "")));
            Assert.AreEqual(1, DhKleurenManager.Find("ROOD", "", "basis").Count, "exact filters ignore case");
            // Without a wildcard the name must match whole, so "Ro" finds nothing.
            Assert.AreEqual(0, DhKleurenManager.Find("Ro", "", "").Count);
            // "*" matches every name, and gamma Basis excludes only Roze (Pastel), giving 5 of 6,
            // including Glas with no colour.
            Assert.AreEqual(5, DhKleurenManager.Find("*", "", "Basis").Count);

            List<DhKleurverwijzing> Alle = DhKleurenManager.Find("", "", "");
            // With red as target and 100 as limit, only Rood and the near #B00010 are kept, in
            // this order with the exact match first; Roze #FF8080 and the greys are dropped.
            CollectionAssert.AreEqual(new[] { "Project Rood (Basis)", "Project Donkerrood (Basis)" }, Namen(DhKleurenManager.Sift(Alle, Color.Red, 100)));
            // A null target with 0 keeps only the colours without an RGBA value, here Glas.
            CollectionAssert.AreEqual(new[] { "Project Glas (Basis)" }, Namen(DhKleurenManager.Sift(Alle, null, 0)));
            // The overload without a target colour keeps the greys, ordered lightest first, so Wit
            // comes before Grijs and the coloured entries drop out.
            CollectionAssert.AreEqual(new[] { "Project Wit (Basis)", "Project Grijs (Basis)" }, Namen(DhKleurenManager.Sift(Alle, 10)), "greys, lightest first");
        }

        [TestMethod]
        public void NiveausEnMappen()
        {
            string Project = NieuweBibliotheek(NivoType.Project, "Rood/Basis/#FF0000");
            string Buro = Project + "_buro";
            mMappen.Add(Buro);
            // Copying to a new folder succeeds, a second copy returns false and leaves the target
            // as it is, and copying onto the source throws.
            Assert.IsTrue(DhKleurenManager.KopieerDatabase(Project, Buro));
            Assert.IsFalse(DhKleurenManager.KopieerDatabase(Project, Buro), "an existing target is kept");
            Assert.ThrowsException<Exception>(() => DhKleurenManager.KopieerDatabase(Project, Project));
            // A folder already attached at Project can't also be attached at Buro, so this throws;
            // the copy is attached instead.
            Assert.ThrowsException<Exception>(() => DhKleurenManager.SetDatabaseFolder(NivoType.Buro, Project));
            DhKleurenManager.SetDatabaseFolder(NivoType.Buro, Buro);

            Assert.AreEqual(NivoType.Buro, DhKleurenManager.Find(new List<NivoType> { NivoType.Buro }, "Rood", "", "")[0].BiebNiveau);
            // The copy shares IDs, so a reference built from the ID alone resolves to the highest
            // level that holds it: Project.
            DhKleurverwijzing Rood = new DhKleurverwijzing(DhKleurenManager.Find("Rood", "", "")[0].ID);
            Assert.AreEqual(NivoType.Project, Rood.BiebNiveau, "the same ID resolves to the highest level");
            // Where lists every level that holds the name and gamma, Project before Buro.
            CollectionAssert.AreEqual(new[] { NivoType.Project, NivoType.Buro }, DhKleurenManager.Where("Rood", "Basis"));
            // Each Remove deletes the copy at the reference's current level and lets it fall back:
            // first to Buro, then to Onbepaald once no level holds the ID.
            Assert.IsTrue(DhKleurenManager.Remove(Rood));
            Assert.AreEqual(NivoType.Buro, Rood.BiebNiveau);
            Assert.IsTrue(DhKleurenManager.Remove(Rood));
            Assert.AreEqual(NivoType.Onbepaald, Rood.BiebNiveau);
        }

        [TestMethod]
        public void ZelfdeIDOpTweeNiveaus_GelijkeHashEnZeven()
        {
            string Project = NieuweBibliotheek(NivoType.Project, "Rood/Basis/#FF0000", "Blauw/Basis/#0000FF");
            string Buro = Project + "_buro";
            mMappen.Add(Buro);
            Assert.IsTrue(DhKleurenManager.KopieerDatabase(Project, Buro));
            DhKleurenManager.SetDatabaseFolder(NivoType.Buro, Buro);

            // Both levels hold Rood under the same ID, so Find returns one reference per level.
            List<DhKleurverwijzing> Rood = DhKleurenManager.Find("Rood", "", "");
            Assert.AreEqual(2, Rood.Count);
            // The two references are equal and hash alike, so the set keeps a single entry.
            Assert.AreEqual(1, new HashSet<DhKleurverwijzing>(Rood).Count, "equal references hash alike");
            // Sift keeps both copies of Rood, Project first, and drops Blauw as too far from red
            // within 10.
            CollectionAssert.AreEqual(new[] { "Project Rood (Basis)", "Buro Rood (Basis)" }, Namen(DhKleurenManager.Sift(DhKleurenManager.Find("", "", ""), Color.Red, 10)));
        }

        [TestMethod]
        public void Kleurruimten()
        {
            Color Oranje = Color.FromArgb(255, 128, 0);
            // Orange (255, 128, 0) has hue 60·128/255 ≈ 30.1, named as 030 with saturation and
            // brightness 100.
            KleurruimteHSB HSB = KleurruimteHSB.VanColor(Oranje);
            Assert.AreEqual("HSB (030, 100, 100)", HSB.Naam);
            // Converting back from hue 30 gives green 30/60·255 = 127.5, truncated to 127, so the
            // round trip is off by one.
            Assert.AreEqual(Color.FromArgb(255, 127, 0).ToArgb(), KleurruimteHSB.NaarColor(HSB).ToArgb(), "HSB truncates");
            KleurruimteCMYK CMYK = KleurruimteCMYK.VanColor(Oranje);
            // CMYK gives magenta 1 − 128/255 ≈ 0.50 as 050 and black 0 because the maximum
            // component is 255.
            Assert.AreEqual("CMYK (000, 050, 100, 000)", CMYK.Naam);
            // Parsing the CMYK name back yields the exact orange again.
            Assert.AreEqual(Oranje.ToArgb(), KleurruimteCMYK.VanNaam(CMYK.Naam).Color.ToArgb());
            Assert.AreEqual("CMY (000, 050, 100)", KleurruimteCMY.VanColor(Oranje).Naam);
            Assert.AreEqual(Oranje.ToArgb(), KleurruimteRGB.VanNaam("RGB (255, 128, 000)").Color.ToArgb());
            // A component above 255 makes VanNaam return null, as does a name that belongs to
            // another colour space.
            Assert.IsNull(KleurruimteRGB.VanNaam("RGB (256, 0, 0)"));
            Assert.IsNull(KleurruimteHSB.VanNaam("CMY (0, 0, 0)"));
        }

        [TestMethod]
        public void ConfiguratieEnLogboek()
        {
            string Map = Path.Combine(Path.GetTempPath(), "kleuren_" + Guid.NewGuid().ToString("N"));
            mMappen.Add(Map);
            Assert.IsTrue(DhKleurenManager.NieuweDatabase(Map));
            string Config = Path.Combine(Map, "TorleVel_config.xml");
            // Tracelevel 2 is the level that appears in the first column of the logged ADD line;
            // backups are switched off.
            File.WriteAllText(Config, "<kleuren_config versie='0'><logging><tracelevel>2</tracelevel><backups><enabled>false</enabled></backups></logging></kleuren_config>");
            DhKleurenManager.SetDatabaseFolder(NivoType.Project, Map);
            DhKleurenManager.Add(NivoType.Project, Guid.NewGuid(), new DhKleur("Rood", "Basis", Color.Red));
            DhKleurenManager.SetDatabaseFolder(NivoType.Project, null);
            string[] Log = File.ReadAllLines(Path.Combine(Map, "TorleVel_log.txt"));
            // Log lines are tab-separated, starting with the trace level and a status, then the
            // message.
            Assert.IsTrue(Log.Any(Regel => Regel.StartsWith("2\tOK\t") && Regel.Contains("Mutatie ADD geslaagd")));
            Assert.IsTrue(Log.Last().Contains("TERUGTREDING"));

            // Each configuration is rejected: an unsupported versie and an unknown mechanism
            // value. Attaching throws with an inner message mentioning "formaat", and the level
            // stays absent.
            foreach (string Fout in new[] { "<kleuren_config versie='1'/>", "<kleuren_config versie='0'><actualisatie><mechanisme>Soms</mechanisme></actualisatie></kleuren_config>" })
            {
                File.WriteAllText(Config, Fout);
                Exception x = Assert.ThrowsException<Exception>(() => DhKleurenManager.SetDatabaseFolder(NivoType.Project, Map));
                StringAssert.Contains(x.InnerException.Message, "formaat");
                Assert.IsFalse(DhKleurenManager.IsNiveauAanwezig(NivoType.Project));
            }
        }

        [TestMethod]
        public void SeinVerversAndereDeelnemer()
        {
            // The library starts empty and is detached again, so only the two database objects
            // below use the folder.
            string Map = NieuweBibliotheek(NivoType.Project);
            DhKleurenManager.SetDatabaseFolder(NivoType.Project, null);
            File.WriteAllText(Path.Combine(Map, "TorleVel_config.xml"), "<kleuren_config versie='0'><actualisatie><mechanisme>Triggered</mechanisme></actualisatie></kleuren_config>");
            // A and B are two independent database objects on one folder, both at Buro, standing
            // for two participants.
            using (DhKleurenDbSqlServerCe A = new DhKleurenDbSqlServerCe(), B = new DhKleurenDbSqlServerCe())
            {
                A.Init(Map, NivoType.Buro);
                B.Init(Map, NivoType.Buro);
                Guid ID = Guid.NewGuid();
                Assert.AreEqual(DhKleurenDb.MutatieResultaat.Geslaagd, A.Add(ID, new DhKleur("Rood", "Basis", Color.Red)));
                // B is polled up to 50 times at 100 ms, so it has about five seconds to pick up
                // A's change.
                for (int i = 0; i < 50 && B.Find(ID) == null; i++) System.Threading.Thread.Sleep(100);
                Assert.IsNotNull(B.Find(ID), "B refreshed on A's signal file");
            }
        }

        [TestMethod]
        public void XmlExportEnImport()
        {
            string Map = NieuweBibliotheek(NivoType.Project, "Rood/Basis/#FF0000", "Glas/Speciaal/-");
            // The export subfolder doesn't exist before the call, and the import below reads the
            // file from it.
            string Xml = Path.Combine(Map, "export", "kleuren.xml");
            Assert.IsTrue(DhKleurenManager.ExporteerDatabase(Map, Xml));
            string Doel = Map + "_import";
            mMappen.Add(Doel);
            Assert.IsTrue(DhKleurenManager.ImporteerDatabase(Xml, Doel));
            DhKleurenManager.SetDatabaseFolder(NivoType.Buro, Doel);
            // Format "nagk" adds the RGBA values, with "[-]" for a colour that has none.
            CollectionAssert.AreEquivalent(new[] { "Rood (Basis) RGBA[255, 0, 0, 255]", "Glas (Speciaal) RGBA[-]" },
                DhKleurenManager.Find(NivoType.Buro, "", "", "").Select(Verw => Verw.Kleur.ToString("nagk", null)).ToList());
            // A record holding only a non-GUID id makes the import throw instead of creating a
            // partial database.
            File.WriteAllText(Xml, "<kleuren_database><kleuren_tabel><kleuren_record><id>x</id></kleuren_record></kleuren_tabel></kleuren_database>");
            Assert.ThrowsException<Exception>(() => DhKleurenManager.ImporteerDatabase(Xml, Doel + "2"));
        }

        [TestMethod]
        public void KleurbeheerDialoogKopieertNaarProject()
        {
            NieuweBibliotheek(NivoType.Project, "Rood/Basis/#FF0000");
            NieuweBibliotheek(NivoType.Buro, "Blauw/Basis/#0000FF");
            // Both levels are shown but only Project may be changed, which decides the context
            // menu items checked at the end.
            KleurbeheerDialoog.DefaultNiveausBeschikbaar = new List<NivoType> { NivoType.Project, NivoType.Buro };
            KleurbeheerDialoog.DefaultNiveausWijzigbaar = new List<NivoType> { NivoType.Project };
            List<string> Menu = null;
            using (KleurbeheerDialoog Dialoog = DhKleurenManager.KleurbeheerDialoog)
            {
                // Shown runs while the modal dialog is open, so the list is driven from here and
                // the dialog is closed at the end.
                Dialoog.Shown += (sender, e) =>
                {
                    KleurenLijst Lijst = Dialoog.Controls.OfType<KleurenLijst>().Single();
                    Assert.AreEqual(2, Lijst.AantalWaarden);
                    // The menu is read after selecting Blauw, which lies at the locked Buro level.
                    Lijst.Selectie = DhKleurenManager.Find("Blauw", "", "");
                    Menu = Lijst.ContextMenuStrip.Items.Cast<ToolStripItem>().Select(Item => Item.Text).ToList();
                    // Copying adds "Kopie van Blauw" at Project, raising the list from 2 to 3
                    // values.
                    Lijst.ContextMenuStrip.Items.Cast<ToolStripItem>().Single(Item => Item.Text == "Kleur kopiëren naar Project").PerformClick();
                    Assert.AreEqual(3, Lijst.AantalWaarden);
                    Dialoog.Close();
                };
                Dialoog.ShowDialog();
            }
            CollectionAssert.Contains(Menu, "Nieuwe Project kleur");
            CollectionAssert.DoesNotContain(Menu, "Kleur wijzigen", "Buro is locked");
            CollectionAssert.DoesNotContain(Menu, "Nieuwe Buro kleur");
            CollectionAssert.AreEquivalent(new[] { "Project Rood (Basis)", "Project Kopie van Blauw (Basis)" }, Namen(DhKleurenManager.Find(NivoType.Project, "", "", "")));
        }

        [TestMethod]
        public void KleurbeheerDialoogVerplaatstOnderNieuweNaam()
        {
            NieuweBibliotheek(NivoType.Project, "Rood/Basis/#FF0000");
            NieuweBibliotheek(NivoType.Buro, "Rood/Basis/#EE0000");
            // Both levels hold Rood in Basis and both are editable, so moving Rood to Buro meets a
            // name clash.
            KleurbeheerDialoog.DefaultNiveausBeschikbaar = KleurbeheerDialoog.DefaultNiveausWijzigbaar = new List<NivoType> { NivoType.Project, NivoType.Buro };
            // Klok polls every 50 ms for the move question, which opens while the menu click is
            // still running, and clicks "Hernoemen" on it.
            using (Timer Klok = new Timer { Interval = 50 })
            using (KleurbeheerDialoog Dialoog = DhKleurenManager.KleurbeheerDialoog)
            {
                Klok.Tick += (sender, e) =>
                {
                    KleurVerplaatsenDialoog Vraag = Application.OpenForms.OfType<KleurVerplaatsenDialoog>().FirstOrDefault();
                    if (Vraag == null) return;
                    Klok.Stop();
                    Vraag.Controls.OfType<Button>().Single(Knop => Knop.Text == "Hernoemen").PerformClick();
                };
                Dialoog.Shown += (sender, e) =>
                {
                    KleurenLijst Lijst = Dialoog.Controls.OfType<KleurenLijst>().Single();
                    Lijst.Selectie = DhKleurenManager.Find(NivoType.Project, "", "", "");
                    Klok.Start();
                    Lijst.ContextMenuStrip.Items.Cast<ToolStripItem>().Single(Item => Item.Text == "Kleur verplaatsen naar Buro").PerformClick();
                    Dialoog.Close();
                };
                Dialoog.ShowDialog();
            }
            Assert.AreEqual(0, DhKleurenManager.Find(NivoType.Project, "", "", "").Count);
            // Project is empty after the move, and the moved colour sits in Buro as "Rood (2)"
            // next to the original.
            CollectionAssert.AreEquivalent(new[] { "Buro Rood (Basis)", "Buro Rood (2) (Basis)" }, Namen(DhKleurenManager.Find(NivoType.Buro, "", "", "")));
        }

        [TestMethod]
        public void KleurDialogen()
        {
            using (RGBCMYKHSBDialoog Dialoog = DhKleurenManager.RGBCMYKHSBDialoog)
            {
                Dialoog.Kleur = Color.Red;
                Dialoog.Shown += (sender, e) =>
                {
                    List<KleurKanaal> Kanalen = Dialoog.Controls.OfType<KleurKanaal>().ToList();
                    // Eleven channels: R, G, B, alpha, then C, M, Y, K, then hue, saturation,
                    // brightness, here for pure red.
                    CollectionAssert.AreEqual(new[] { 255, 0, 0, 255, 0, 100, 100, 0, 0, 100, 100 }, Kanalen.Select(k => k.Waarde).ToList());
                    // Channel 4 is cyan; full cyan on top of 100 magenta and 100 yellow gives
                    // black, so red drops to 0 and brightness follows to 0.
                    Kanalen[4].Controls.OfType<NumericUpDown>().Single().Value = 100;
                    Assert.AreEqual(Color.Black.ToArgb(), Dialoog.Kleur.Value.ToArgb(), "full cyan on red is black");
                    Assert.AreEqual(0, Kanalen[0].Waarde);
                    Assert.AreEqual(0, Kanalen[10].Waarde, "brightness follows");
                    Dialoog.DialogResult = DialogResult.OK;
                };
                Assert.AreEqual(DialogResult.OK, Dialoog.ShowDialog());
                // Without NullToestaan a null colour is ignored and the previous colour stays.
                Dialoog.Kleur = null;
                Assert.IsNotNull(Dialoog.Kleur, "no empty colour unless allowed");
                Dialoog.NullToestaan = true;
                Dialoog.Kleur = null;
                Assert.IsNull(Dialoog.Kleur);
            }

            // The colour has no RGBA value, and IsRGBAVerplicht false lets OK accept it; the name
            // " Zand " is stored trimmed.
            using (KleurWijzigenDialoog Dialoog = new KleurWijzigenDialoog(NivoType.Project, new DhKleur("Nieuwe kleur", "Nieuw gamma", null)))
            {
                Dialoog.IsRGBAVerplicht = false;
                Dialoog.Shown += (sender, e) =>
                {
                    Dialoog.Controls.OfType<TextBox>().First().Text = " Zand ";
                    Dialoog.Controls.OfType<Button>().Single(b => b.Text == "OK").PerformClick();
                };
                Assert.AreEqual(DialogResult.OK, Dialoog.ShowDialog());
                Assert.AreEqual("Zand (Nieuw gamma) RGBA[-]", Dialoog.GewijzigdeKleur.ToString("nagk", null));
            }
        }
    }
}
