/*
 * Shows the condition attached to a DhBestekRegel in a grid and writes the edited condition back.
 * When VoerAktieUit receives a regel, ToonVoorwaarde first saves the regel shown before, clears
 * the grid and rebuilds it. For a selected or "GR" regel, the condition text is split into groups
 * on ".OR." and into rows on ".AND.". For an unselected "SP" regel deeper than level 1, it shows
 * the raw text in a single editable cell. Context-menu commands add groups and rows or delete
 * them. MaakVoorwaarde turns the grid back into text, which BewaarVoorwaarde sends out as an
 * action when it differs from mHuidigeVoorwaarde or Gewijzigd is set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Data.OleDb;

using DevAge;
using DevAge.Drawing;
using DevAge.ComponentModel;
using DevAge.ComponentModel.Converter;
using DevAge.ComponentModel.Validator;

using SourceGrid3;
using SourceGrid3.Cells;
using SourceGrid3.Cells.Editors;
using SourceGrid3.Cells.Models;
using SourceGrid3.Cells.Views;
using SourceGrid3.Cells.Real;
using SourceGrid3.Cells.Controllers;

using EldaRio;
using BelroRia;

namespace BelroRiaUI
{
    public partial class Voorwaarden : DhWinControl
    {
        /// <summary>
        /// Condition text as last loaded or last sent; BewaarVoorwaarde compares the rebuilt text
        /// against it to decide whether to send an action.
        /// </summary>
        string mHuidigeVoorwaarde = "";
        
        /// <summary>
        /// Cell views created in Load and shared by all group-header cells (ViewGroep) and all
        /// condition cells (ViewVoorwaarde).
        /// </summary>
        SourceGrid3.Cells.Views.Cell ViewGroep;
        SourceGrid3.Cells.Views.Cell ViewVoorwaarde;

        /// <summary>
        /// Regel whose condition is in the grid; BewaarVoorwaarde resets it to null after saving,
        /// so a second save call does nothing.
        /// </summary>
        DhBestekRegel mHuidigeRegel;

        /// <summary>
        /// Set by adding or deleting rows, so BewaarVoorwaarde sends an action even when the
        /// rebuilt text equals mHuidigeVoorwaarde.
        /// </summary>
        bool Gewijzigd;

        public Voorwaarden()
        {
            InitializeComponent();
            Titel = "Voorwaarden";
            NaamObjectIn = "DhBestekRegel";
            NaamObjectUit = "DhBestekRegel";
            MaakContextMenu();
        }
        
        /// <summary>
        /// Only DhAktieBestekregelBewerken actions with a regel are acted on; every action, handled
        /// or not, returns true.
        /// </summary>
        public override bool VoerAktieUit(DhAktieObject Aktie)
        {
            if (Aktie is DhAktieBestekregelBewerken)
            {
                DhAktieBestekregelBewerken a = Aktie as DhAktieBestekregelBewerken;
                if (a.Regel != null && a.Regel != null)
                {
                    DhBestekRegel BestekRegel = a.Regel;
                    ToonVoorwaarde(BestekRegel);

                }
            }
            return true;
        }

        public override void VerwerkAktieVisueel(DhAktieObject Aktie)
        {
            return;
        }
        
        /// <summary>
        /// Column 0 of a group-header row uses ViewGroep, whose text is centred, so the group
        /// number stands apart from the condition rows.
        /// </summary>
        private void Voorwaarden2_Load(object sender, EventArgs e)
        {
            sgdVoorwaarden.BorderStyle = BorderStyle.None;

            ViewGroep = new SourceGrid3.Cells.Views.Cell();
            ViewGroep.TextAlignment = DevAge.Drawing.ContentAlignment.MiddleCenter;

            ViewVoorwaarde = new SourceGrid3.Cells.Views.Cell();

        }

        /// <summary>
        /// Keeps the grid filling the whole client area of the control.
        /// </summary>
        private void Voorwaarden2_Resize(object sender, EventArgs e)
        {
            sgdVoorwaarden.SetBounds(0, 0, ClientRectangle.Width, ClientRectangle.Height);
        }

        private void gdVoorwaarden_MouseUp(object sender, MouseEventArgs e)
        {
            // Right-click opens the menu built in MaakContextMenu.
            if (e.Button == System.Windows.Forms.MouseButtons.Right)
            {
                MyContextMenu.Show();
            }
        }

        // ----------------------
        private void ToonVoorwaarde(DhBestekRegel BestekRegel)
        // ----------------------
        {
            // Must run before mHuidigeRegel is replaced and the rows are removed, because
            // MaakVoorwaarde reads the grid that still holds the old regel's condition.
            BewaarVoorwaarde();

            mHuidigeRegel = BestekRegel;
            

            mHuidigeVoorwaarde = "";
            Gewijzigd = false;

            // Row 0 is the fixed column-header row; the code that walks the grid starts at row 1.
            sgdVoorwaarden.FixedRows = 1;

            if (sgdVoorwaarden.Rows.Count > 0)
            {
                sgdVoorwaarden.Rows.RemoveRange(0, sgdVoorwaarden.Rows.Count);
            }
            if (sgdVoorwaarden.ColumnsCount > 1)
            {
                sgdVoorwaarden.Columns.RemoveRange(0, sgdVoorwaarden.ColumnsCount);
            }
            // A null regel leaves an empty grid with no regel held, so nothing is saved later.
            if (BestekRegel == null)
            {
                return;
            }
            
            // Group mode; the same test is used in BewaarVoorwaarde and ToevoegenUpdateHandler.
            if (BestekRegel.Geselecteerd || BestekRegel.Soort == "GR")
            {

                SourceGrid3.Cells.Views.Cell acell = new SourceGrid3.Cells.Views.Cell();
                acell.BackColor = System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.ButtonFace);
                acell.Font = new Font("Tahoma", 8f, FontStyle.Bold);
                acell.Border = DevAge.Drawing.RectangleBorder.Default;

                sgdVoorwaarden.ColumnsCount = 3;
                sgdVoorwaarden.Rows.Insert(0);
                sgdVoorwaarden[0, 0] = new SourceGrid3.Cells.Real.ColumnHeader("Groep");
                sgdVoorwaarden[0, 0].View = acell;
                sgdVoorwaarden.Columns[0].Width = 50;

                sgdVoorwaarden[0, 1] = new SourceGrid3.Cells.Real.ColumnHeader("Variabele");
                sgdVoorwaarden[0, 1].View = acell;
                sgdVoorwaarden.Columns[1].Width = 130;

                sgdVoorwaarden[0, 2] = new SourceGrid3.Cells.Real.ColumnHeader("Waarde");
                sgdVoorwaarden[0, 2].View = acell;
                sgdVoorwaarden.Columns[2].Width = 350;

                string Tekst = BestekRegel.Voorwaarde;
                mHuidigeVoorwaarde = Tekst;

                // Example: "([A] 1 .AND. [B] = 2) .OR. ([C] 3)" becomes group 1 with rows A/"1"
                // and B/"= 2", then group 2 with row C/"3".
                if (Tekst.Length > 1)
                {
                    string Expressie = "";
                    int Groep = 0;

                    // Each pass cuts off the text before the next ".OR." as one group and keeps
                    // the rest for the next pass.
                    while (Tekst.IndexOf(".OR.") >= 0)
                    {
                        Expressie = Tekst.Substring(0, Tekst.IndexOf(".OR.")).Trim();
                        // ".OR." is four characters; +5 also skips the character after it,
                        // normally the space.
                        Tekst = Tekst.Substring(Tekst.IndexOf(".OR.") + 5).Trim();

                        // The first and last characters are dropped, which strips the group's
                        // surrounding parentheses.
                        Expressie = Expressie.Substring(1);
                        Expressie = Expressie.Substring(0, Expressie.Length - 1);
                        if (Expressie.Length > 0)
                        {
                            Groep++;
                            ParseGroep(Expressie, Groep);
                        }
                    }
                    // The text left after the last ".OR." is the final group, or the only one if
                    // there was no ".OR.".
                    Expressie = Tekst.Trim();
                    Expressie = Expressie.Substring(1);
                    Expressie = Expressie.Substring(0, Expressie.Length - 1);
                    if (Expressie.Length > 0)
                    {
                        Groep++;
                        ParseGroep(Expressie, Groep);
                    }
                }

                if (sgdVoorwaarden.Rows.Count > 1)
                {
                    sgdVoorwaarden.SetFocusCell(sgdVoorwaarden[1, 1]);

                    // Two rows means the header plus one group with no conditions, so an empty
                    // condition row is added; Gewijzigd is reset so this row alone does not count
                    // as an edit.
                    if (sgdVoorwaarden.Rows.Count == 2)
                    {
                        VoorwaardeToevoegen(null);
                        Gewijzigd = false;
                    }
                }

            }
            else if (BestekRegel.Soort == "SP" && BestekRegel.Geselecteerd == false && BestekRegel.Level > 1)
            {
                // toon kenmerk
                sgdVoorwaarden.ColumnsCount = 1;
                // Kenmerk mode: one column with a header and one text row that holds the regel's
                // Voorwaarde unchanged. ColumnsCount == 1 is how MaakVoorwaarde and
                // VerwijderenUpdateHandler recognise this mode.
                sgdVoorwaarden.Rows.Insert(0);
                sgdVoorwaarden[0, 0] = new SourceGrid3.Cells.Real.ColumnHeader("Kenmerk");
                sgdVoorwaarden.Columns[0].Width = 200;

                sgdVoorwaarden.Rows.Insert(sgdVoorwaarden.Rows.Count);
                sgdVoorwaarden[sgdVoorwaarden.Rows.Count - 1, 0] = new SourceGrid3.Cells.Real.Cell("");
                sgdVoorwaarden[sgdVoorwaarden.Rows.Count - 1, 0].Editor = new SourceGrid3.Cells.Editors.TextBox(typeof(string));
                sgdVoorwaarden[sgdVoorwaarden.Rows.Count - 1, 0].View = ViewVoorwaarde;

                sgdVoorwaarden[sgdVoorwaarden.Rows.Count - 1, 0].Value = BestekRegel.Voorwaarde;

                sgdVoorwaarden.SetFocusCell(sgdVoorwaarden[1, 0]);
            }
         }

        // ----------------------
        private void ParseGroep(string Tekst, int Aantal)
        // ----------------------
        {
            // Appends a group-header row with the group number in column 0 and empty cells in
            // columns 1 and 2. A non-empty column 0 is what marks a header row everywhere else in
            // this class.
            string Regel = "";
            sgdVoorwaarden.Rows.Insert(sgdVoorwaarden.Rows.Count);
            sgdVoorwaarden[sgdVoorwaarden.Rows.Count - 1, 0] = new SourceGrid3.Cells.Real.Cell(Aantal.ToString());
            sgdVoorwaarden[sgdVoorwaarden.Rows.Count - 1, 0].View = ViewGroep;
            sgdVoorwaarden[sgdVoorwaarden.Rows.Count - 1, 1] = new SourceGrid3.Cells.Real.Cell("");
            sgdVoorwaarden[sgdVoorwaarden.Rows.Count - 1, 1].View = ViewGroep;
            sgdVoorwaarden[sgdVoorwaarden.Rows.Count - 1, 2] = new SourceGrid3.Cells.Real.Cell("");
            sgdVoorwaarden[sgdVoorwaarden.Rows.Count - 1, 2].View = ViewGroep;

            // Splits the group on ".AND."; +6 skips the five-character token and the character
            // after it. Each part becomes one condition row below the header.
            while (Tekst.IndexOf(".AND.") >= 0)
            {
                Regel = Tekst.Substring(0, Tekst.IndexOf(".AND."));
                Tekst = Tekst.Substring(Tekst.IndexOf(".AND.") + 6).Trim();

                if (Regel.Length > 0)
                {
                    ParseExpressie(Regel);
                }
            }
            Regel = Tekst;
            if (Regel.Length > 0)
            {
                ParseExpressie(Regel);
            }
        }

        // ----------------------
        private void ParseExpressie(string Regel)
        // ----------------------
        {
            // A part without "]" adds no row. For "[B] = 2" the variable is "B" and the value is
            // "= 2". Column 0 stays empty, so the row counts as a condition row.
            if (Regel.IndexOf("]") >= 0)
            {
                string Variabele = Regel.Substring(0, Regel.IndexOf("]")).Replace("[", "").Replace("]", "").Trim();
                string Waarde = Regel.Substring(Regel.IndexOf("]") + 1).Trim();
                sgdVoorwaarden.Rows.Insert(sgdVoorwaarden.Rows.Count);
                sgdVoorwaarden[sgdVoorwaarden.Rows.Count - 1, 0] = new SourceGrid3.Cells.Real.Cell("");
                sgdVoorwaarden[sgdVoorwaarden.Rows.Count - 1, 0].View = ViewVoorwaarde;

                sgdVoorwaarden[sgdVoorwaarden.Rows.Count - 1, 1] = new SourceGrid3.Cells.Real.Cell(Variabele);
                sgdVoorwaarden[sgdVoorwaarden.Rows.Count - 1, 1].Editor = new SourceGrid3.Cells.Editors.TextBox(typeof(string));
                sgdVoorwaarden[sgdVoorwaarden.Rows.Count - 1, 1].View = ViewVoorwaarde;

                sgdVoorwaarden[sgdVoorwaarden.Rows.Count - 1, 2] = new SourceGrid3.Cells.Real.Cell(Waarde);
                sgdVoorwaarden[sgdVoorwaarden.Rows.Count - 1, 2].Editor = new SourceGrid3.Cells.Editors.TextBox(typeof(string));
                sgdVoorwaarden[sgdVoorwaarden.Rows.Count - 1, 2].View = ViewVoorwaarde;
            }
        }

        // ----------------------
        private void MaakContextMenu()
        // ----------------------
        {
            // Both add commands share ToevoegenUpdateHandler, so they are enabled together; delete
            // has its own handler.
            DhCommando aktie = BelroRiaCommandos.ToevoegenVoorwaardeGroep();
            MyContextMenu.Add(aktie, this, "", new DhClickHandler(GroepToevoegen), new DhUpdateHandler(ToevoegenUpdateHandler));

            aktie = BelroRiaCommandos.ToevoegenVoorwaarde();
            MyContextMenu.Add(aktie, this, "", new DhClickHandler(VoorwaardeToevoegen), new DhUpdateHandler(ToevoegenUpdateHandler));

            aktie = DhStandaardCommandos.Verwijderen();
            MyContextMenu.Add(aktie, this, "", new DhClickHandler(VerwijderenClickHandler), new DhUpdateHandler(VerwijderenUpdateHandler));

        }


        // ----------------------
        private void BewaarVoorwaarde()
        // ----------------------
        {

            // Only regels shown in group mode or kenmerk mode are written back; any other regel is
            // just released.
            if (mHuidigeRegel != null)
            {
                if ((mHuidigeRegel.Geselecteerd || mHuidigeRegel.Soort == "GR") ||
                    (mHuidigeRegel.Geselecteerd == false && mHuidigeRegel.Soort == "SP" && mHuidigeRegel.Level > 1))
                {
                    // In kenmerk mode this is the text of cell [1,0]; in group mode it is rebuilt
                    // from the rows.
                    string Voorwaarde = MaakVoorwaarde();

                    if (Gewijzigd || Voorwaarde.CompareTo(mHuidigeVoorwaarde) != 0)
                    {
                        // Event versturen
                        DhAktieEventArgs a = new DhAktieEventArgs(new DhAktieBestekregelVoorwaardeBewerken() { HuidigeRegel = mHuidigeRegel, Voorwaarde = Voorwaarde });
                        // The new condition goes out as a DhAktieBestekregelVoorwaardeBewerken
                        // action carrying the regel; the regel's Voorwaarde is not set here.
                        OnAktie(this, a);
                        mHuidigeVoorwaarde = Voorwaarde;
                        Gewijzigd = false;
                    }
                }
                // Cleared even when nothing was sent, so repeated calls without a new
                // ToonVoorwaarde do nothing.
                mHuidigeRegel = null;
            }
        }

        // ----------------------
        public void GroepToevoegen(DhCommando Commando)
        // ----------------------
        {
            // The next group number is one more than the count of header rows. With groups 1 and 2
            // present, the new group is 3.
            int Groep = 0;
            for (int i = 1; i <= sgdVoorwaarden.RowsCount - 1; i++)
            {
                if (sgdVoorwaarden[i, 0].Value.ToString() != "")
                {
                    Groep++;
                }
            }
            Groep++;

            // The header is always appended at the end. VoorwaardeToevoegen then adds its first
            // condition row below it, because focus is on the new header.
            sgdVoorwaarden.Rows.Insert(sgdVoorwaarden.Rows.Count);
            sgdVoorwaarden[sgdVoorwaarden.Rows.Count - 1, 0] = new SourceGrid3.Cells.Real.Cell(Groep.ToString());
            sgdVoorwaarden[sgdVoorwaarden.Rows.Count - 1, 0].View = ViewGroep;
            sgdVoorwaarden[sgdVoorwaarden.Rows.Count - 1, 1] = new SourceGrid3.Cells.Real.Cell("");
            sgdVoorwaarden[sgdVoorwaarden.Rows.Count - 1, 1].View = ViewGroep;
            sgdVoorwaarden[sgdVoorwaarden.Rows.Count - 1, 2] = new SourceGrid3.Cells.Real.Cell("");
            sgdVoorwaarden[sgdVoorwaarden.Rows.Count - 1, 2].View = ViewGroep;
            sgdVoorwaarden.Rows[sgdVoorwaarden.Rows.Count - 1].AutoSizeMode = SourceGrid3.AutoSizeMode.EnableAutoSize;
            sgdVoorwaarden.SetFocusCell(sgdVoorwaarden[sgdVoorwaarden.Rows.Count - 1, 0]);
            VoorwaardeToevoegen(null);
            Gewijzigd = true;
        }

        // ----------------------
        public void VoorwaardeToevoegen(DhCommando Commando)
        // ----------------------
        {
            // With only the column header present there is no group to add to. GroepToevoegen
            // calls back into this method once its header row exists, so RowsCount is then 2 and
            // the recursion stops.
            if (sgdVoorwaarden.RowsCount == 1)
            {
                GroepToevoegen(null);
            }

            if (sgdVoorwaarden.FocusCell == null)
            {
                return;
            }

            // Finds the next header row below the focused row, so the new row is inserted at the
            // end of the focused row's group. Example: group 1 at row 1, a condition at row 2,
            // group 2 at row 3, focus on row 2: j is 3 and group 2 moves to row 4.
            int j = 0;
            for (int i = sgdVoorwaarden.FocusCell.Row + 1; i <= sgdVoorwaarden.RowsCount - 1; i++)
            {
                if (sgdVoorwaarden[i, 0].Value.ToString() != "")
                {
                    j = i;
                    break;
                }
            }
            // No later header means the focused group is the last one, so the row is appended.
            if (j == 0)
            {
                j = sgdVoorwaarden.Rows.Count;
            }
            sgdVoorwaarden.Rows.Insert(j);
            sgdVoorwaarden[j, 0] = new SourceGrid3.Cells.Real.Cell("");
            sgdVoorwaarden[j, 0].View = ViewVoorwaarde;

            ArrayList Variabelen = new ArrayList();

            // The variable choices are the Naam values of the Variabelen table, sorted by name;
            // without a connection the combo box has no choices.
            if (Catalogus.connection != null)
            {
                OleDbDataReader DbReader = null;
                OleDbCommand DbCommand = new OleDbCommand("Select * From Variabelen Order By Naam", Catalogus.connection);
                DbReader = DbCommand.ExecuteReader();

                while (DbReader.Read())
                {
                    Variabelen.Add(DbReader["Naam"].ToString());
                }
                DbReader.Close();
            }

            // The text "Variabele" is only a placeholder. MaakVoorwaarde skips the row until the
            // value cell is filled in as well.
            sgdVoorwaarden[j, 1] = new SourceGrid3.Cells.Real.Cell("Variabele");
            sgdVoorwaarden[j, 1].Editor = new SourceGrid3.Cells.Editors.ComboBox(typeof(string), Variabelen, false);
            sgdVoorwaarden[j, 1].View = ViewVoorwaarde;

            sgdVoorwaarden[j, 2] = new SourceGrid3.Cells.Real.Cell("");
            sgdVoorwaarden[j, 2].Editor = new SourceGrid3.Cells.Editors.TextBox(typeof(string));
            sgdVoorwaarden[j, 2].View = ViewVoorwaarde;

            sgdVoorwaarden.Rows[j].AutoSizeMode = SourceGrid3.AutoSizeMode.EnableAutoSize;
            sgdVoorwaarden.SetFocusCell(sgdVoorwaarden[j, 1]);
            Gewijzigd = true;
        }

        // ----------------------
        public void ToevoegenUpdateHandler(DhCommando Commando)
        // ----------------------
        {
            // Disabled by default; enabled only when the current regel from Dialoog qualifies for
            // group mode, the same test as in ToonVoorwaarde.
            Commando.Onderwerpen[this].Enabled = false;

            DhBestekRegel Regel = Dialoog.GeefHuidig("DhHuidigeBestekRegel") as DhBestekRegel;

            if (Regel != null)
            {
                if (Regel.Geselecteerd || Regel.Soort == "GR")
                {
                    Commando.Onderwerpen[this].Enabled = true;
                }
            }

        }

        // ----------------------
        public void VerwijderenClickHandler(DhCommando Commando)
        // ----------------------
        {
            if (sgdVoorwaarden.FocusCell == null)
            {
                return;
            }
            // A focused header row deletes the whole group; any other focused row deletes only
            // that condition.
            if (sgdVoorwaarden[sgdVoorwaarden.FocusCell.Row, 0].Value.ToString() != "")
            {
                if (MessageBox.Show("Deze groep wissen?", "Wissen", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    // OnderGrens becomes the last condition row before the next header, or the
                    // last row of the grid.
                    int OnderGrens = sgdVoorwaarden.FocusCell.Row;
                    int BovenGrens = sgdVoorwaarden.FocusCell.Row;
                    for (int i = sgdVoorwaarden.FocusCell.Row + 1; i <= sgdVoorwaarden.RowsCount - 1; i++)
                    {
                        if (sgdVoorwaarden[i, 0].Value.ToString() != "")
                        {
                            break;
                        }
                        OnderGrens = i;
                    }
                    // Rows are removed from the bottom up, so the indices still to be removed do
                    // not shift.
                    for (int i = OnderGrens; i >= BovenGrens; i--)
                    {
                        sgdVoorwaarden.Rows.Remove(i);
                    }

                    // Focus moves to the row that now takes the deleted range's place, or to the
                    // row above if the range was at the end. Focus is not set when only the column
                    // header is left.
                    if (sgdVoorwaarden.RowsCount > 1)
                    {
                        if (BovenGrens <= sgdVoorwaarden.RowsCount - 1)
                        {
                            sgdVoorwaarden.SetFocusCell(sgdVoorwaarden[BovenGrens, 0]);
                        }
                        else
                        {
                            sgdVoorwaarden.SetFocusCell(sgdVoorwaarden[BovenGrens - 1, 0]);
                        }
                    }
                    Gewijzigd = true;
                }
            }
            else if (MessageBox.Show(this, "Deze voorwaarde wissen?", "Wissen", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question) == DialogResult.Yes)
            {
                // Same focus rule as for a group: keep the index if a row is still there, else
                // move one row up.
                int Aktief = sgdVoorwaarden.FocusCell.Row;
                sgdVoorwaarden.Rows.Remove(Aktief);
                if (sgdVoorwaarden.RowsCount > 1)
                {
                    if (Aktief <= sgdVoorwaarden.RowsCount - 1)
                    {
                        sgdVoorwaarden.SetFocusCell(sgdVoorwaarden[Aktief, 0]);
                    }
                    else
                    {
                        sgdVoorwaarden.SetFocusCell(sgdVoorwaarden[Aktief - 1, 0]);
                    }
                }
                Gewijzigd = true;
            }
        }

        private void VerwijderenUpdateHandler(DhCommando Commando)
        {
            // Deleting is disabled in kenmerk mode, which has only the single text cell.
            if (sgdVoorwaarden.ColumnsCount == 1)
            {
                Commando.Onderwerpen[this].Enabled = false;
            }
            else
            {
                if (sgdVoorwaarden.FocusCell == null)
                {
                    Commando.Onderwerpen[this].Enabled = false;
                    return;
                }

                Commando.Onderwerpen[this].Enabled = true;
            }
        }


        // ----------------------
        private string MaakVoorwaarde()
        // ----------------------
        {
            string Voorwaarde = "";
            string S2 = "";

            // True right after a group's "(" so that the first condition of a group gets no "
            // .AND. " in front of it.
            bool Eerste = false;

            if (sgdVoorwaarden.ColumnsCount == 1)
            {
                Voorwaarde = sgdVoorwaarden[1, 0].Value.ToString();
            }
            else
            {
                // Rebuilds the text parsed by ToonVoorwaarde. Example rows: group 1; A/"1"; B/"=
                // 2"; group 2; C/"3". These give "([A] == 1 .AND. [B] == 2) .OR. ([C] == 3)".
                for (int i = 1; i <= sgdVoorwaarden.RowsCount - 1; i++)
                {
                    if (sgdVoorwaarden[i, 0].Value.ToString() != "")
                    {
                        if (Voorwaarde.Length != 0)
                        {
                            Voorwaarde += ") .OR. ";
                        }
                        Voorwaarde += "(";
                        Eerste = true;
                    }
                    else
                    {
                        // Rows whose variable or value is null or blank are left out of the text.
                        if (sgdVoorwaarden[i, 1].Value != null && sgdVoorwaarden[i, 2].Value != null &&
                            sgdVoorwaarden[i, 1].Value.ToString().Trim() != "" && sgdVoorwaarden[i, 2].Value.ToString().Trim() != "")
                        {
                            if (Eerste == false)
                            {
                                Voorwaarde += " .AND. ";
                            }
                            Voorwaarde += "[" + sgdVoorwaarden[i, 1].Value.ToString() + "]";

                            // The five padding spaces let the prefix checks below take up to five
                            // characters of even a one-character value.
                            S2 = sgdVoorwaarden[i, 2].Value.ToString().Trim() + "     ";
                            // A value that does not start with a comparison operator or one of the
                            // keywords IN, HAS, START, END or LIST gets "= " in front, so "3"
                            // becomes "= 3".
                            if (S2.Substring(0, 1) != "=" && S2.Substring(0, 1) != "<" && S2.Substring(0, 1) != ">" && S2.Substring(0, 1) != "!" &&
                                S2.Substring(0, 2).ToUpper() != "IN" && S2.Substring(0, 3).ToUpper() != "HAS" && S2.Substring(0, 5).ToUpper() != "START" &&
                                S2.Substring(0, 3).ToUpper() != "END" && S2.Substring(0, 4).ToUpper() != "LIST")
                            {
                                S2 = "= " + S2;
                            }

                            // "!=" and "!==" are masked as "!@", so their "=" is not rewritten.
                            // Every remaining "=" or "==" goes through "~" and comes out as "==";
                            // "<~" and ">~" are turned back into "<=" and ">=" first.
                            S2 = S2.Replace("!==", "!@");
                            S2 = S2.Replace("!=", "!@");
                            S2 = S2.Replace("==", "~");
                            S2 = S2.Replace("=", "~");
                            S2 = S2.Replace("<~", "<=");
                            S2 = S2.Replace(">~", ">=");
                            S2 = S2.Replace("~", "==");
                            // "== NOT x" becomes "!= x". For example "NOT 5" is first prefixed to
                            // "= NOT 5", then becomes "== NOT 5" and ends as "!= 5".
                            while (S2.ToUpper().IndexOf("== NOT") >= 0)
                            {
                                int Pos = S2.ToUpper().IndexOf("== NOT");
                                if (Pos > 0)
                                {
                                    S2 = S2.Substring(0, Pos) + "!= " + S2.Substring(Pos + 6).Trim();
                                }
                                else
                                {
                                    S2 = "!= " + S2.Substring(Pos + 6).Trim();
                                }
                            }
                            // Unmasks the "!=" operators protected above.
                            S2 = S2.Replace("!@", "!=");

                            Voorwaarde = Voorwaarde + " " + S2.Trim();

                            Eerste = false;
                        }
                    }
                }

                // Closes the last open group.
                if (Voorwaarde.Length > 0)
                {
                    Voorwaarde += ")";
                }
                // A single group without usable rows yields "()", which is treated as no condition
                // at all.
                if (Voorwaarde.CompareTo("()") == 0)
                {
                    Voorwaarde = "";
                }

                // An empty grid or empty group gives the text "niet ingevuld" rather than an empty
                // string.
                if (Voorwaarde.Length == 0)
                {
                    Voorwaarde = "niet ingevuld";
                }

            }

            return Voorwaarde.Trim();
        }

        /// <summary>
        /// Hooked to LocationChanged. It saves the current edits but restores mHuidigeRegel, which
        /// BewaarVoorwaarde clears, so the same regel stays in the grid.
        /// </summary>
        private void Voorwaarden2_VisibleChanged(object sender, EventArgs e)
        {
            DhBestekRegel Regel = mHuidigeRegel;
            BewaarVoorwaarde();
            mHuidigeRegel = Regel;
        }
    }
}
