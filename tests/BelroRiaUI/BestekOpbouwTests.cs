/*
 * Drives the specification editor through its main window. Hoofd builds the window, starts the
 * BelroRiaOnderwerp and opens a new document in a temporary file. Kies runs a menu command while a
 * timer answers the catalogue picker that the command shows. Tests then inspect the document's
 * lines, the Bestekdefinitie and Voorwaarden grids, and undo and redo through the main menu.
 * ClassInitialize reuses BestekTests.Start, so the catalogue folder and local service are shared
 * with those tests.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BelroRia;
using BelroRiaUI;
using EldaRio;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace DhTests.BelroRiaUI
{
    [TestClass]
    public class BestekOpbouwTests
    {
        [ClassInitialize]
        public static void Start(TestContext Context) { Dh.Tests.BelroRia020.BestekTests.Start(Context); }

        /// <summary>The shell as DhApp builds it, with a new specification opened.</summary>
        static DhWinForm Hoofd(out BelroRiaOnderwerp Onderwerp, out BelroRiaDocument Doc)
        {
            DhWinForm Hoofd = new DhWinForm();
            // The dialog is attached with its main menu before the standard menu is built and
            // before the subject hooks itself into the window; controls are shown before the
            // document opens.
            Hoofd.Dialoog.Attach(Hoofd, new DhHoofdMenu(Hoofd));
            Hoofd.MaakStandaardMenu();
            Onderwerp = new BelroRiaOnderwerp();
            Onderwerp.Opstarten();
            Onderwerp.InitialiseerDialoog(Hoofd);
            Hoofd.Dialoog.ShowAllControls();
            Doc = new BelroRiaDocument();
            Doc.ForceerBestandsNaam(Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml"));
            Assert.IsTrue(Hoofd.VoerAktieUit(new DhAktieOpenen { TeOpenen = Doc }));
            return Hoofd;
        }

        /// <summary>Clicks the menu command and answers the catalogue picker with the value.</summary>
        static void Kies(DhWinForm Hoofd, object Onderwerp, string Commando, string Waarde)
        {
            // The timer is disposed once the command returns, after the picker has been answered.
            using (Timer Klok = new Timer { Interval = 50 })
            {
                Klok.Tick += (s, e) =>
                {
                    // Only a visible picker is answered, so one hidden after an earlier choice is
                    // left alone.
                    frmCatalogus F = Application.OpenForms.OfType<frmCatalogus>().FirstOrDefault(f => f.Visible);
                    if (F == null) return;
                    Klok.Stop();
                    F.RetValue = Waarde;
                    // Hiding the picker ends its display so the command can go on with RetValue.
                    F.Hide();
                };
                Klok.Start();
                Hoofd.HoofdMenu[Commando].OnClick(Onderwerp);
            }
        }

        /// <summary>
        /// The named control holds exactly one grid; Single throws otherwise.
        /// </summary>
        static SourceGrid3.Grid Grid(DhWinForm Hoofd, string Naam) => ((Control)Hoofd.Dialoog.GetControl(Naam)).Controls.OfType<SourceGrid3.Grid>().Single();
        static DhBestekRegels Regels(BelroRiaDocument Doc) => (DhBestekRegels)Doc.Inhoud;
        static string Soorten(DhBestekRegels R) => string.Join(" ", R.Cast<DhBestekRegel>().Select(r => r.Soort + r.Level));

        [TestMethod]
        public void Bestekspost_UitCatalogusInGrid_OngedaanHerhaaldEnOpgeslagen()
        {
            using (DhWinForm H = Hoofd(out BelroRiaOnderwerp O, out BelroRiaDocument Doc))
            {
                Kies(H, O, "Invoegen bestekspost", "214101");
                Kies(H, O, "Invoegen bestekspost", "210101");
                SourceGrid3.Grid G = Grid(H, "Bestekdefinitie");
                Assert.AreEqual("GR0 KT1 SP2 SP2 SP2 LR1 KT1 SP2 SP2 LR1", Soorten(Regels(Doc)));
                // Grid rows run one ahead of the lines: row 0 is the header, so the group line is
                // row 1.
                Assert.AreEqual(11, G.RowsCount);
                Assert.AreEqual("Groep 1|21.41.01-a|FUNDERINGEN|BETONSPECIE", G[1, 0].Value + "|" + G[2, 0].Value + "|" + G[2, 3].Value + "|" + G[3, 3].Value);
                Assert.AreEqual(5, G[1, 0].ColumnSpan);

                H.HoofdMenu["Ongedaan maken"].OnClick(H);
                // One undo removes the second post's four lines (7 rows are 6 lines plus the
                // header); a second undo removes the rest and leaves only the header.
                Assert.AreEqual(7, G.RowsCount);
                H.HoofdMenu["Ongedaan maken"].OnClick(H);
                Assert.AreEqual(1, G.RowsCount);
                H.HoofdMenu["Herhalen"].OnClick(H);
                Assert.AreEqual("GR0 KT1 SP2 SP2 SP2 LR1", Soorten(Regels(Doc)));

                Assert.IsTrue(Doc.Opslaan().Resultaat);
                DhDocument.DhDocumentBeheer.VerwijderCache();
                var Gelezen = new BelroRiaDocument();
                Gelezen.ForceerBestandsNaam(Doc.BestandsNaam);
                Assert.AreEqual("GR0 KT1 SP2 SP2 SP2 LR1", Soorten(Regels(Gelezen)));
            }
        }

        [TestMethod]
        public void Akties_PlaatsRondHuidigeRegel_ZonderRegelGeenWijziging()
        {
            using (DhWinForm H = Hoofd(out BelroRiaOnderwerp O, out BelroRiaDocument Doc))
            {
                Kies(H, O, "Invoegen bestekspost", "214101");
                Kies(H, O, "Invoegen bestekspost", "210101");
                DhBestekRegels R = Regels(Doc);
                // Clearing the current line first shows the action does nothing without one.
                H.Dialoog.ZetHuidig("DhHuidigeBestekRegel", null);
                H.VoerAktieUit(new DhAktieNotitieInvoegen());
                Assert.AreEqual(10, R.Count, "zonder huidige regel verandert niets");

                H.Dialoog.ZetHuidig("DhHuidigeBestekRegel", R[1]);
                // The note goes to the end of R[1]'s article, just before its closing line. R[8]
                // is looked up after that insertion and is a rubric of the 210101 article.
                H.VoerAktieUit(new DhAktieNotitieInvoegen());
                H.Dialoog.ZetHuidig("DhHuidigeBestekRegel", R[8]);
                H.VoerAktieUit(new DhAktieVrijeRubriekInvoegen());
                Assert.AreEqual("GR0 KT1 SP2 SP2 SP2 NOT1 LR1 KT1 SP2 SP2 SP2 LR1", Soorten(R));
                Assert.AreEqual("19.", R[10].Code);

                H.Dialoog.ZetHuidig("DhHuidigeBestekRegel", R[1]);
                // Inserting a group at the heading gives the new group line and the last line
                // group 2, while the first group line keeps 1.
                H.VoerAktieUit(new DhAktieGroepTussenvoegen());
                Assert.AreEqual("GR0 GR0 KT1", Soorten(R).Substring(0, 11));
                Assert.AreEqual("1 2 2", R[0].Groep + " " + R[1].Groep + " " + R[12].Groep);

                H.Dialoog.ZetHuidig("DhHuidigeBestekRegel", R[2]);
                // Deleting at the heading removes it and its three rubrics, four lines in all,
                // while the note and the closing line stay.
                H.VoerAktieUit(new DhAktieBestekregelsVerwijderen());
                Assert.AreEqual("GR0 GR0 NOT1 LR1 KT1 SP2 SP2 SP2 LR1", Soorten(R));
                H.HoofdMenu["Ongedaan maken"].OnClick(H);
                Assert.AreEqual(13, R.Count);

                // The note's text is edited through an action, so undo can restore the previous
                // "NOTITIE: " text.
                H.VoerAktieUit(new DhAktieBestekregelTekstBewerken { HuidigeRegel = R[6], Tekst = "NOTITIE: nat" });
                Assert.AreEqual("NOTITIE: nat", R[6].Tekst);
                H.HoofdMenu["Ongedaan maken"].OnClick(H);
                Assert.AreEqual("NOTITIE: ", R[6].Tekst);
            }
        }

        [TestMethod]
        public void Voorwaarden_GridBewerktVoorwaardeBijVolgendeRegel()
        {
            using (DhWinForm H = Hoofd(out BelroRiaOnderwerp O, out BelroRiaDocument Doc))
            {
                Kies(H, O, "Invoegen bestekspost", "214101");
                DhBestekRegels R = Regels(Doc);
                // A condition with three comparisons in two parenthesised groups, which the
                // Voorwaarden grid splits into rows.
                R[0].Voorwaarde = "([A] == 1) .OR. ([B] > 2 .AND. [C] IN x)";
                H.VoerAktieUit(new DhAktieBestekregelBewerken { Regel = R[0] });
                SourceGrid3.Grid G = Grid(H, "Voorwaarden");
                // Reads every non-empty cell of the first three columns below the header row, each
                // prefixed with "|".
                string Inhoud = string.Concat(Enumerable.Range(1, G.RowsCount - 1).SelectMany(r => Enumerable.Range(0, 3).Select(c => G[r, c].Value as string)).Where(v => v != "").Select(v => "|" + v));
                Assert.AreEqual("|1|A|== 1|2|B|> 2|C|IN x", Inhoud);

                // Cell [2,2] holds A's comparison: typing 5 there yields [A] == 5 below.
                var Cel = G[2, 2];
                var Editor = (SourceGrid3.Cells.Editors.TextBox)Cel.Editor;
                Assert.IsTrue(Editor.BeginEdit(G.Context(Cel)));
                Editor.Control.Text = "5";
                Assert.IsTrue(Editor.EndEdit(false));
                // The change shows on R[0] after R[1] is opened for editing, and one undo restores
                // the old condition.
                H.VoerAktieUit(new DhAktieBestekregelBewerken { Regel = R[1] });
                Assert.AreEqual("([A] == 5) .OR. ([B] > 2 .AND. [C] IN x)", R[0].Voorwaarde);
                H.HoofdMenu["Ongedaan maken"].OnClick(H);
                Assert.AreEqual("([A] == 1) .OR. ([B] > 2 .AND. [C] IN x)", Regels(Doc)[0].Voorwaarde);
            }
        }
    }
}
