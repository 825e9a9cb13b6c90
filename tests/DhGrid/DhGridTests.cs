/*
 * Drives the row grid through its underlying SourceGrid3 grid. A small subclass exposes that grid
 * so the tests can start editors and simulate mouse clicks on single cells. Maak builds five
 * fields and two records. The tests check type-guarded assignment, validation events, null text,
 * checkbox toggling, cancellable row selection, header sorting and record insertion. Grid rows are
 * one higher than record indices because row 0 holds the field titles, so grid cell [1, 0] is
 * record 0, field 0.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using DhGrid;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace DhTests.DhGrid
{
    [TestClass]
    public class DhGridTests
    {
        /// <summary>
        /// The subclass exists only to reach the grid returned by GeefSourceGrid, which the tests
        /// need for editors, cell rectangles and clicks.
        /// </summary>
        class RijGrid : DhRijGrid
        {
            public SourceGrid3.Grid Bron => GeefSourceGrid();
        }

        /// <summary>Fields Naam, Vast (read only), Klaar, Status (three states), Datum; two records.</summary>
        static RijGrid Maak()
        {
            RijGrid G = new RijGrid { Size = new Size(600, 300) };
            G.AddVeld("Naam", CelSoorten.Tekst, true, null);
            G.AddVeld("Vast", CelSoorten.Tekst, false, null);
            G.AddVeld("Klaar", CelSoorten.Vink, true, null);
            G.AddVeld("Status", CelSoorten.TriVink, true, null);
            G.AddVeld("Datum", CelSoorten.Datum, true, null);
            G.AddRecord("a");
            G.AddRecord("b");
            // HaalData takes (record, field). The two names are stored out of alphabetical order,
            // so sorting on field 0 swaps the records.
            G.HaalData(0, 0).Waarde = "beton";
            G.HaalData(1, 0).Waarde = "aardbei";
            // Both Klaar checkboxes start at false; Status and Datum stay unset.
            G.HaalData(0, 2).Waarde = false;
            G.HaalData(1, 2).Waarde = false;
            return G;
        }

        static void Klik(SourceGrid3.Grid Grid, int Rij, int Kolom)
        {
            // The click lands in the centre of the cell rectangle; for a cell at (0,0) of 100 x 20
            // pixels that is (50, 10).
            Rectangle R = Grid.GetCellRectangle(new SourceGrid3.Position(Rij, Kolom));
            MouseEventArgs Muis = new MouseEventArgs(MouseButtons.Left, 1, R.X + R.Width / 2, R.Y + R.Height / 2, 0);
            // OnMouseDown, OnMouseUp and OnClick are protected members of Control, so they are
            // invoked through reflection in that order, imitating a left click without a message
            // loop.
            foreach (string Naam in new[] { "OnMouseDown", "OnMouseUp", "OnClick" })
                typeof(Control).GetMethod(Naam, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Grid, new object[] { Muis });
        }

        [TestMethod]
        public void Invoer_WaardeVanHetCeltype_ValidatieKanWeigeren()
        {
            using (RijGrid G = Maak())
            {
                // Values of the wrong type are ignored: the text cell keeps "beton" and the
                // checkbox keeps false, as the joined string shows.
                G.HaalData(0, 0).Waarde = 5;
                G.HaalData(0, 2).Waarde = "ja";
                Assert.AreEqual("beton|False", G.HaalData(0, 0).Waarde + "|" + G.HaalData(0, 2).Waarde);
                // Field 1 was added as not editable, so its grid cell has no editor at all. The
                // title of field 0 is not editable either, although the field itself is.
                Assert.IsNull(G.Bron[1, 1].Editor, "niet wijzigbaar veld");
                Assert.IsFalse(G.HaalTitelData(0).Wijzigbaar);

                List<string> Gevalideerd = new List<string>();
                // Validating cancels only the text "fout". The validated handler records the grid
                // row (1 for record 0) and the new value, so the list shows which edits went
                // through.
                G.WaardeValiderend += (s, e) => e.Cancel = (string)e.NieuweWaarde == "fout";
                G.WaardeGevalideerd += (s, e) => Gevalideerd.Add(e.ActieveRij + ":" + e.NieuweWaarde);
                var Cel = G.Bron[1, 0];
                var Editor = (SourceGrid3.Cells.Editors.TextBox)Cel.Editor;
                Assert.IsTrue(Editor.BeginEdit(G.Bron.Context(Cel)));
                Editor.Control.Text = "fout";
                // A cancelled validation makes EndEdit return false, and the same editor can then
                // be ended again with another text.
                Assert.IsFalse(Editor.EndEdit(false), "geweigerd: de editor blijft open");
                Editor.Control.Text = "staal";
                Assert.IsTrue(Editor.EndEdit(false));
                Assert.AreEqual("staal", G.HaalData(0, 0).Waarde);

                // With NullTekst set, both the empty string and the null text itself store null.
                // Each of these edits still raises a validated event whose value prints as empty,
                // giving "1:" twice after "1:staal".
                G.NullTekst = "<leeg>";
                foreach (string Tekst in new[] { "", "<leeg>" })
                {
                    Assert.IsTrue(Editor.BeginEdit(G.Bron.Context(Cel)));
                    Editor.Control.Text = Tekst;
                    Assert.IsTrue(Editor.EndEdit(false));
                }
                Assert.IsNull(G.HaalData(0, 0).Waarde, "de null-tekst maakt de waarde null");
                CollectionAssert.AreEqual(new[] { "1:staal", "1:", "1:" }, Gevalideerd);
            }
        }

        [TestMethod]
        public void Vinken_KlikWisseltAlleenWijzigbareCellen()
        {
            using (RijGrid G = Maak())
            {
                // Grid row 1, column 2 is record 0's Klaar checkbox; one click turns false into
                // true.
                Klik(G.Bron, 1, 2);
                Assert.AreEqual(true, G.HaalData(0, 2).Waarde);
                G.HaalData(0, 3).Waarde = true;
                // The three-state Status starts at true and moves to null, then false, then true
                // again, one step per click.
                foreach (bool? Volgende in new bool?[] { null, false, true })
                {
                    Klik(G.Bron, 1, 3);
                    Assert.AreEqual(Volgende, G.HaalData(0, 3).Waarde);
                }
                // Once record 1's cells are read only, clicks leave Klaar at False and Status
                // unset, which prints as an empty string.
                G.HaalData(1, 2).Wijzigbaar = false;
                G.HaalData(1, 3).Wijzigbaar = false;
                Klik(G.Bron, 2, 2);
                Klik(G.Bron, 2, 3);
                Assert.AreEqual("False|", G.HaalData(1, 2).Waarde + "|" + G.HaalData(1, 3).Waarde);
            }
        }

        [TestMethod]
        public void Selectie_PerRij_KanWordenGeweigerd_EnKolomSorteert()
        {
            using (RijGrid G = Maak())
            {
                List<int> Gekozen = null;
                bool Weiger = false;
                // Weiger decides through e.Cancel whether a selection change is vetoed;
                // SelectieVeranderd hands over the selected grid rows.
                G.SelectieVeranderend += (s, e) => e.Cancel = Weiger;
                G.SelectieVeranderd += (s, e) => Gekozen = e.Indices;
                // Clicking grid row 2 selects record 1, and the reported index is the grid row, 2.
                Klik(G.Bron, 2, 0);
                CollectionAssert.AreEqual(new[] { 2 }, Gekozen);
                Weiger = true;
                // With Weiger set, the click on row 1 is refused and the earlier selection of row
                // 2 stays.
                Klik(G.Bron, 1, 1);
                CollectionAssert.AreEqual(new[] { 2 }, G.GeefSelectie());

                // Row 0 is the title row: clicking field 0's title sorts on that field, putting
                // "aardbei" before "beton" and remembering column 0.
                Klik(G.Bron, 0, 0);
                Assert.AreEqual(0, G.LaatstGesorteerdeKolom);
                Assert.AreEqual("aardbei|beton", G.HaalData(0, 0).Waarde + "|" + G.HaalData(1, 0).Waarde);
                // Removing the sorted field resets LaatstGesorteerdeKolom to -1.
                G.RemoveVeld(0);
                Assert.AreEqual(-1, G.LaatstGesorteerdeKolom);
            }
        }

        [TestMethod]
        public void RecordInvoegen_OngeldigeCelsoort_LaatGeenHalveRijAchter()
        {
            using (RijGrid G = new RijGrid { Size = new Size(600, 300) })
            {
                G.AddVeld("Naam", CelSoorten.Tekst, true, null);
                G.AddVeld("Vrij", CelSoorten.Variabel, true, null);
                // An insert with the Onbepaald cell kind returns -1 and leaves no partly built
                // record, so the count stays 0. A valid kind such as Vink inserts at the requested
                // position and returns it, 0 here.
                Assert.AreEqual(-1, G.InsertRecord(0, new List<CelSoorten> { CelSoorten.Onbepaald }, "c"));
                Assert.AreEqual(0, G.AantalRecords);
                Assert.AreEqual(0, G.InsertRecord(0, new List<CelSoorten> { CelSoorten.Vink }, "d"));
                Assert.AreEqual(1, G.AantalRecords);
            }
        }
    }
}
