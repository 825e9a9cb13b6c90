/*
 * Shows a bestek definition file read-only in a seven-column SourceGrid below a toolbar, with one
 * grid row per rule after a fixed header row. The constructor must run ZetViews before Opmaak,
 * because Opmaak assigns ViewHeader, and it creates Graph, which ZetRegelhoogte uses to measure
 * text. Opening a file goes through ToonDefinitie into ToonBestekDef, which stores each rule in
 * its row's Tag and picks colours, toggle icons and row heights from the rule's fields. Grid rows
 * and the BestekRegels field share one order, so grid row i holds BestekRegels[i - 1].
 * InUitKlappen relies on this when a click on a toggle cell, handled in sg3Bestek_MouseUp, hides
 * or restores the deeper rows beneath it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using LorsaLin;
using BelroRia;
using EldaRio;
using DhDocument;
using SourceGrid3;
using SourceGrid3.Cells;
using SourceGrid3.Cells.Real;
using SourceGrid3.Cells.Views;
using SourceGrid3.Cells.Editors;
using SourceGrid3.Cells.Controllers;
using SourceGrid3.Cells.Models;
using SourceGrid3.Selection;
using DevAge.Drawing;
using Microsoft.Win32;

namespace BelroRiaUI
{
	/// <summary>
	/// Description of BestekOpbouwViewer.
	/// </summary>
	public class BestekOpbouwViewer : DhWinControl
	{
        /// <summary>
        /// Regular font for ordinary cells; ZetRegelhoogte also measures text with it, so computed
        /// row heights match the font ViewDefault draws with.
        /// </summary>
        private Font Fnt = new Font("Tahoma", 8);
        private Font FntBold = new Font("Tahoma", 8, FontStyle.Bold);
        /// <summary>
        /// Shared cell views: one instance is assigned to many cells, so changing a property of a
        /// view shows on every cell that uses it.
        /// </summary>
        SourceGrid3.Cells.Views.Cell ViewDefault;
        SourceGrid3.Cells.Views.Cell ViewHeader;
        SourceGrid3.Cells.Views.Cell ViewGR;
        SourceGrid3.Cells.Views.Cell ViewKT;
        SourceGrid3.Cells.Views.Cell ViewSP;
        SourceGrid3.Cells.Views.Cell ViewSPS;
        SourceGrid3.Cells.Views.Cell ViewUitklappen;
        SourceGrid3.Cells.Views.Cell ViewGeen;
        SourceGrid3.Cells.Views.Cell View99;
        SourceGrid3.Cells.Views.Cell View98;
        SourceGrid3.Cells.Views.Cell View00;
        SourceGrid3.Cells.Views.Cell ViewSchrapS;
        SourceGrid3.Cells.Views.Cell ViewSchrap;
        SourceGrid3.Cells.Views.Cell ViewCheckbox;

        /// <summary>
        /// Created once in the constructor and used only to measure text widths for row heights.
        /// </summary>
        private Graphics Graph;
        /// <summary>
        /// Base path under HKEY_LOCAL_MACHINE; GeefRegisterWaarde appends the active version and
        /// BelroRia to it.
        /// </summary>
        private string mBasisKeySolsaRen = "Software\\Het SyveNex";
        /// <summary>
        /// Rules of the loaded definition, in the same order as grid rows 1 and up; null before a
        /// file is opened or when its content is not a DhBestekRegels.
        /// </summary>
        private DhBestekRegels BestekRegels;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ImageList imageList;
        private System.Windows.Forms.ToolBar tbBestekViewer;
        private System.Windows.Forms.ToolBarButton tbOpenen;
        private System.Windows.Forms.ImageList imlGrid;
        private System.Windows.Forms.ToolBarButton tbGaNaar;
        private System.Windows.Forms.ToolBarButton toolBarButton1;
        private SourceGrid3.Grid sg3Bestek;
		
		public BestekOpbouwViewer()
		{
            InitializeComponent();            
            this.Titel = "Bestekdefinitieviewer";
            ZetViews();
            Opmaak();
            Graph = CreateGraphics();
        }

		private void BestekOpbouwViewer_Resize(object sender, EventArgs e)
		{
            // Keeps the grid filling the client area below the toolbar; with a 24-pixel toolbar
            // and a client height of 491 the grid is 467 high.
            sg3Bestek.SetBounds(0, tbBestekViewer.Height, ClientRectangle.Width, ClientRectangle.Height - tbBestekViewer.Height);
        }

        private void tbBestekViewer_ButtonClick(object sender, ToolBarButtonClickEventArgs e)
        {
            if (e.Button.Tag.ToString() == "Openen")
            {
                OpenFileDialog OpenFD = new OpenFileDialog();
                OpenFD.Title = "Open bestekdefinitie";
                OpenFD.Filter = DhDocument.DhBasisDocument.GeefBestandenFilter(LorsaLin.eItemWaardeType.DhBestek); 
                // The definition is shown only when the dialog is confirmed and the chosen file
                // exists; otherwise the current grid stays as it is.
                if (OpenFD.ShowDialog() == DialogResult.OK && DhDocument.DhBestandsSysteem.BestandBestaat(OpenFD.FileName) == true) ToonDefinitie(OpenFD.FileName);
            }
            if (e.Button.Tag.ToString() == "GaNaar")
            {
                // Nothing happens until a definition with rules has been loaded.
                if (BestekRegels != null)
                {
                    GaNaar GaNaar = new GaNaar(BestekRegels);
                    GaNaar.ShowDialog();
                    // A null Bestekregel means there is no rule to go to, and the grid keeps its
                    // current focus.
                    if (GaNaar.Bestekregel != null) GaNaarRegel(GaNaar.Bestekregel);
                    GaNaar = null;
                }
            }
        }

        private void ToonDefinitie(string Filename)
        {
            // Only the file name is shown: a file "x.def" in any folder gives
            // "Besteksdefinitieviewer : [x.def - Alleen-lezen]".
            this.Titel = "Besteksdefinitieviewer : [" + System.IO.Path.GetFileName(Filename) + " - Alleen-lezen]";

            Dialoog.ToonTitel(Naam, Titel);

            BelroRiaDocument BestekDefDocument = new BelroRiaDocument();
            BestekDefDocument.ForceerBestandsNaam(Filename);
            // Inhoud gives null when it is not a DhBestekRegels. ToonBestekDef then leaves the
            // grid with only its header, and Ga naar does nothing.
            BestekRegels = BestekDefDocument.Inhoud as DhBestekRegels;
            ToonBestekDef(BestekRegels);     
        }

        private void ToonBestekDef(DhBestekRegels BestekRegels)
        {
            // Hidden while rows are rebuilt and shown again at the end, also on the early return
            // for null.
            sg3Bestek.Visible = false;
            // Rows of an earlier definition are removed; the header row 0 stays.
            sg3Bestek.Rows.RemoveRange(1, sg3Bestek.Rows.Count - 1);
            if (BestekRegels == null)
            {
                sg3Bestek.Visible = true;
                return;
            }

            Dialoog.GeefHuidig("DhHuidigeBestekRegel");

            // Each rule adds one row at the end, in enumeration order, which keeps grid row i
            // paired with BestekRegels[i - 1].
            foreach(DhBestekRegel BestekRegel in BestekRegels)
            {
                SourceGrid3.Cells.Views.Cell XView;
				// Style for the text and variant columns. The first matching test wins, so Invul
				// "99" overrides every Soort, and a level-1 SP gets ViewSPS whether selected or
				// not. Example: an unselected SPT with Schrap "01" gets ViewSchrap, a selected one
				// gets ViewSchrapS, and with Schrap "00" or empty it falls through to View00.
				if (BestekRegel.Invul == "99")
				{
					XView = View99;
				}
				else if (BestekRegel.Soort == "NOT")
				{
					XView = View98;
				}
				else if (BestekRegel.Soort == "KT")
				{
					XView = ViewKT;
				}
                else if (BestekRegel.Soort == "SP" && Convert.ToInt16(BestekRegel.Level) == 1)
				{
                    XView = ViewSPS;
				}
                else if (BestekRegel.Soort == "SP" && !Convert.ToBoolean(BestekRegel.Geselecteerd))
                {
                    XView = ViewSP;
                }
                else if (BestekRegel.Soort == "SP" || BestekRegel.Soort == "BD")
                {
                    XView = ViewSPS;
                }
                else if ((BestekRegel.Soort == "SPT" || BestekRegel.Soort == "BDT") && (BestekRegel.Schrap != "00" && BestekRegel.Schrap != "" && !Convert.ToBoolean(BestekRegel.Geselecteerd)))
                {
                    XView = ViewSchrap;
                }
                else if ((BestekRegel.Soort == "SPT" || BestekRegel.Soort == "BDT") && (BestekRegel.Schrap != "00" && BestekRegel.Schrap != ""))
                {
                    XView = ViewSchrapS;
                }
                else
                {
                    XView = View00;
                }

                // Column 1 normally shares XView; a selected SP with Level greater than 1, or a
                // selected BD, gets ViewUitklappen instead, the view InUitKlappen looks for when
                // resetting toggles.
                SourceGrid3.Cells.Views.Cell XView2 = XView;
                if ((BestekRegel.Soort == "SP" && Convert.ToInt16(BestekRegel.Level) > 1) || BestekRegel.Soort == "BD" )
                {
					if (Convert.ToBoolean(BestekRegel.Geselecteerd))
					{
						XView2 = ViewUitklappen;
					}
                }
				
				// Appended after the last row; the Tag lets GaNaarRegel find the row that belongs
				// to a rule.
				int i= sg3Bestek.Rows.Count;
				sg3Bestek.Rows.Insert(i);
				sg3Bestek.Rows[i].Tag = BestekRegel;

                if (BestekRegel.Soort == "GR")
                {
                    sg3Bestek[i, 0] = new SourceGrid3.Cells.Real.Cell("Groep " + BestekRegel.Groep.ToString());
					sg3Bestek[i, 0].View = ViewGR;
					// The group label spans five columns, 0 to 4.
					sg3Bestek[i, 0].ColumnSpan = 5;
				}
				else if (BestekRegel.Soort == "KT")
				{
					// KT and level-1 SP rows get a toggle: image 0 with Tag 0, which
					// sg3Bestek_MouseUp treats as expanded and switches to Tag 1, collapsed, on a
					// click.
					sg3Bestek[i, 0] = new SourceGrid3.Cells.Real.Cell(Postnr(BestekRegel.Post));
					sg3Bestek[i, 0].Image = imlGrid.Images[0];
					sg3Bestek[i, 0].View = ViewUitklappen;
					sg3Bestek[i, 0].Tag = 0;
				}
				else if (BestekRegel.Soort == "SP" && Convert.ToInt16(BestekRegel.Level) == 1)
				{
					// Needs a Post of at least 13 characters, split 7-3-3: "ABCDEFGHIJKLM" shows
					// as "ABCDEFG.HIJ.KLM"; a shorter Post makes Substring throw.
					sg3Bestek[i, 0] = new SourceGrid3.Cells.Real.Cell(BestekRegel.Post.Substring(0, 7) + "." + BestekRegel.Post.Substring(7, 3) + "." + BestekRegel.Post.Substring(10, 3));
					sg3Bestek[i, 0].Image = imlGrid.Images[0];
					sg3Bestek[i, 0].View = ViewUitklappen;
					sg3Bestek[i, 0].Tag = 0;
				}
				else
				{
					sg3Bestek[i, 0] = new SourceGrid3.Cells.Real.Cell("");
					sg3Bestek[i, 0].View = ViewDefault;
				}

				if (BestekRegel.Soort == "SP" || BestekRegel.Soort == "BD")
				{
					sg3Bestek[i, 1] = new SourceGrid3.Cells.Real.Cell(BestekRegel.Code);
					// Only selected rules get a toggle in column 1, the same rules for which
					// XView2 is ViewUitklappen.
					if ((Convert.ToInt16(BestekRegel.Level) > 1 || BestekRegel.Soort == "BD") && BestekRegel.Geselecteerd)
					{
						sg3Bestek[i, 1].Image = imlGrid.Images[0];
						sg3Bestek[i, 1].Tag = 0;
					}
				}
				else
				{
					sg3Bestek[i, 1] = new SourceGrid3.Cells.Real.Cell("");
				}
				sg3Bestek[i, 1].View = XView2;

				sg3Bestek[i, 2] = new SourceGrid3.Cells.Real.Cell(BestekRegel.Isschrap);
				sg3Bestek[i, 2].View = ViewDefault;

				sg3Bestek[i, 3] = new SourceGrid3.Cells.Real.Cell(BestekRegel.Tekst);
				sg3Bestek[i, 3].View = XView;
				// This sets WordWrap on the shared view object itself, so every cell using XView
				// wraps.
				sg3Bestek[i, 3].View.WordWrap = true ;
				
				sg3Bestek[i, 4] = new SourceGrid3.Cells.Real.Cell(BestekRegel.Variant);
				sg3Bestek[i, 4].View = XView;
                
                sg3Bestek[i, 5] = new SourceGrid3.Cells.Real.Cell(BestekRegel.Voorwaarde);
                sg3Bestek[i, 5].View = ViewDefault;

                // Column 6 shows a checkbox image only for a selected SPT or BDT whose Schrap is
                // neither "00" nor empty: image 2 when GlobaleVoorwaarde is set, image 3
                // otherwise.
                if ((BestekRegel.Soort == "SPT" || BestekRegel.Soort == "BDT") && (BestekRegel.Schrap != "00" && BestekRegel.Schrap != "") && Convert.ToBoolean(BestekRegel.Geselecteerd))
                {
                    sg3Bestek[i, 6] = new SourceGrid3.Cells.Real.Cell();
                    sg3Bestek[i, 6].View = ViewCheckbox;
					if (BestekRegel.GlobaleVoorwaarde)
						sg3Bestek[i, 6].Image = imlGrid.Images[2];
					else
						sg3Bestek[i, 6].Image = imlGrid.Images[3];
				}
                else
                {
                    sg3Bestek[i, 6] = new SourceGrid3.Cells.Real.Cell("");
                    sg3Bestek[i, 6].View = ViewDefault;
                }

                if (BestekRegel.Soort == "LR") sg3Bestek.Rows[i].Height = 10;
				ZetRegelhoogte(BestekRegel.Tekst, i);
							
			}
			sg3Bestek.Visible = true;
        }

        /// <summary>
        /// Finds each loaded rule whose context equals the chosen one, then the grid row whose Tag
        /// has that context, and focuses its text cell; if several rules match, the last one found
        /// keeps the focus.
        /// </summary>
        private void GaNaarRegel(DhBestekRegel Bestekregel)
        {
            foreach(DhBestekRegel BestekRegel in BestekRegels)
            {
                if (Bestekregel.ContextEquals(BestekRegel))
                {
                    // Starts at 1 to skip the header row, whose Tag is null.
                    for (int i = 1; i <= sg3Bestek.Rows.Count - 1; i++)
                    {
                        DhBestekRegel XBestekRegel = sg3Bestek.Rows[i].Tag as DhBestekRegel;
                        if (BestekRegel.ContextEquals(XBestekRegel))
                        {
                            sg3Bestek.SetFocusCell(sg3Bestek[i, 3]);
                            break;
                        }
                    }
                    sg3Bestek.Focus();
                }
            }           
        }

        private void ZetViews()
        {
            // The header and checkbox views stand alone; all other views are constructed from
            // ViewDefault and then set their own colour or font.
            ViewHeader = new SourceGrid3.Cells.Views.Cell() ;
            ViewHeader.BackColor = Color.Gainsboro;
            ViewHeader.Font = FntBold;
            ViewHeader.TextAlignment = DevAge.Drawing.ContentAlignment.MiddleLeft;
            ViewHeader.Border = DevAge.Drawing.RectangleBorder.Default;

            ViewDefault = new SourceGrid3.Cells.Views.Cell();
            ViewDefault.ForeColor = Color.Black;
            ViewDefault.Border = DevAge.Drawing.RectangleBorder.NoBorder;
            ViewDefault.Font = Fnt;
            ViewDefault.WordWrap = true;

            ViewGR = new SourceGrid3.Cells.Views.Cell(ViewDefault);
            ViewGR.ForeColor = Color.Red;
            ViewGR.Font = FntBold;

            ViewKT = new SourceGrid3.Cells.Views.Cell(ViewDefault);
            ViewKT.Font = FntBold;

            ViewSP = new SourceGrid3.Cells.Views.Cell(ViewDefault);
            ViewSP.ForeColor = Color.Gray;
            ViewSP.Font = FntBold;

            ViewSPS = new SourceGrid3.Cells.Views.Cell(ViewDefault);
            ViewSPS.ForeColor = Color.Black;
            ViewSPS.Font = FntBold;

            // Toggle cells keep the image on the left, unstretched and without wrapping, so icon
            // and code stay on one line.
            ViewUitklappen = new SourceGrid3.Cells.Views.Cell(ViewDefault);
            ViewUitklappen.Font = FntBold;
            ViewUitklappen.ImageAlignment = DevAge.Drawing.ContentAlignment.MiddleLeft;
            ViewUitklappen.ImageStretch = false;
            ViewUitklappen.WordWrap = false;

            ViewGeen = new SourceGrid3.Cells.Views.Cell(ViewDefault);

            View99 = new SourceGrid3.Cells.Views.Cell(ViewDefault);
            View99.ForeColor = Color.Blue;

            View98 = new SourceGrid3.Cells.Views.Cell(ViewDefault);
            View98.ForeColor = Color.CadetBlue;

            View00 = new SourceGrid3.Cells.Views.Cell(ViewDefault);
            View00.ForeColor = Color.DarkRed;

            ViewSchrap = new SourceGrid3.Cells.Views.Cell(ViewDefault);
            ViewSchrap.ForeColor = Color.Gray;

            ViewSchrapS = new SourceGrid3.Cells.Views.Cell(ViewDefault);
            ViewSchrapS.ForeColor = Color.ForestGreen;

            // Places the checkbox image at the top centre of column 6 without stretching it.
            ViewCheckbox = new SourceGrid3.Cells.Views.Cell();
            ViewCheckbox.Border = DevAge.Drawing.RectangleBorder.NoBorder;
            ViewCheckbox.ImageAlignment = DevAge.Drawing.ContentAlignment.TopCenter;
            ViewCheckbox.ImageStretch = false;
        }

        private void Opmaak()
        {
            // One row is selected at a time; FixedRows 1 keeps header row 0 in place, which
            // ToonBestekDef relies on when it clears rows from index 1.
            sg3Bestek.BorderStyle = System.Windows.Forms.BorderStyle.None;
            sg3Bestek.Selection.EnableMultiSelection = false;
            sg3Bestek.Selection.SelectionMode = SourceGrid3.GridSelectionMode.Row;
            sg3Bestek.ColumnsCount = 7;
            sg3Bestek.CustomSort = true;
            sg3Bestek.FixedRows = 1;

            sg3Bestek.Rows.Insert(0);
            sg3Bestek[0, 0] = new SourceGrid3.Cells.Real.ColumnHeader("Code");
            sg3Bestek[0, 0].View = ViewHeader;
            // Widths are read as text from the registry and a value that is not a whole number in
            // Int16 range makes Convert.ToInt16 throw. Defaults are 120, 34, 7, 400, 100, 300 and
            // 40 for columns 0 to 6.
            sg3Bestek.Columns[0].Width = Convert.ToInt16(GeefRegisterWaarde("KolomCode", "120"));
						
 			sg3Bestek[0, 1] = new SourceGrid3.Cells.Real.ColumnHeader("");
            sg3Bestek[0, 1].View = ViewHeader;
            sg3Bestek.Columns[1].Width = Convert.ToInt16(GeefRegisterWaarde("KolomRubriek", "34"));

            sg3Bestek[0, 2] = new SourceGrid3.Cells.Real.ColumnHeader("");
            sg3Bestek[0, 2].View = ViewHeader;
            sg3Bestek.Columns[2].Width = Convert.ToInt16(GeefRegisterWaarde("KolomIsSchrap", "7"));

			sg3Bestek[0, 3] = new SourceGrid3.Cells.Real.ColumnHeader("Omschrijving");
			sg3Bestek[0, 3].View = ViewHeader;
			sg3Bestek.Columns[3].Width = Convert.ToInt16(GeefRegisterWaarde("KolomOmschrijving", "400"));

			sg3Bestek[0, 4] = new SourceGrid3.Cells.Real.ColumnHeader("Variant");
            sg3Bestek[0, 4].View = ViewHeader;
            sg3Bestek.Columns[4].Width = Convert.ToInt16(GeefRegisterWaarde("KolomVariant", "100"));

			sg3Bestek[0, 5] = new SourceGrid3.Cells.Real.ColumnHeader("Voorwaarde");
			sg3Bestek[0, 5].View = ViewHeader;
			sg3Bestek.Columns[5].Width = Convert.ToInt16(GeefRegisterWaarde("KolomVoorwaarde", "300"));

            sg3Bestek[0, 6] = new SourceGrid3.Cells.Real.ColumnHeader("");
            sg3Bestek[0, 6].View = ViewHeader;
            sg3Bestek.Columns[6].Width = Convert.ToInt16(GeefRegisterWaarde("KolomGlobaleVoorwaarde", "40"));
        }

        /// <summary>
        /// Reads from HKLM under the base key, the active version and BelroRia. A missing key, a
        /// missing value or an empty value all give Default.
        /// </summary>
        private string GeefRegisterWaarde(string Naam, string Default)
		{
			string Waarde = "";
			string Keyvalue = mBasisKeySolsaRen + "\\" + LorsaLin.DhConfiguratie.GeefActieveVersie() + "\\BelroRia"; 
			RegistryKey RegKey = Registry.LocalMachine.OpenSubKey(Keyvalue);
            if (RegKey != null)
            {
                Waarde = Convert.ToString(RegKey.GetValue(Naam));
            }

            if (Waarde.Length == 0)
			{
				Waarde = Default;
			}
			return Waarde;
		}

		private void ZetRegelhoogte(string Tekst, int pIndex)
		{
			// z counts lines, one more than the number of "\n" characters; "a\nb\nc" gives z = 3
			// and a height of 42.
			int z = 1;
			
			if (Tekst.IndexOf("\n", 0) >= 0)
			{				
				int start = 0;
				while (Tekst.IndexOf("\n", start) >= 0)
				{
					start = Tekst.IndexOf("\n", start) + 1;
					z = z + 1;
				}
			}

			if (z > 1)
			{
				sg3Bestek.Rows[pIndex].Height = 14 * z;
			}
			else
			{
				// A single line under 20 characters is taken to fit without measuring.
				if (Tekst.Length < 20)
				{
					sg3Bestek.Rows[pIndex].Height = 16;
				}
				else
				{
					// Longer text is measured with Fnt against column 3; text 900 wide in a
					// 400-wide column gives 2.25, rounded to 2, plus 1, so 3 lines and a height of
					// 42.
					SizeF XSize = Graph.MeasureString(Tekst, Fnt);
					if (XSize.Width > sg3Bestek.Columns[3].Width)
					{
						sg3Bestek.Rows[pIndex].Height = 14 * (Convert.ToInt32(XSize.Width / sg3Bestek.Columns[3].Width) + 1);
					}
					else
					{
						sg3Bestek.Rows[pIndex].Height = 16;
					}
				}
			}			
		}
			
		private string Postnr(string Post)
		{
			// Formats a post number by length: "12" stays, "1234" becomes "12.34" and "123456"
			// becomes "12.34.56"; lengths other than 2, 4, 6 and 7 are returned unchanged.
			switch (Post.Length)
			{
				case 2:
					return Post;
				case 4:
					return Post.Substring(0, 2) + "." + Post.Substring(2, 2);
				case 6:
					return Post.Substring(0, 2) + "." + Post.Substring(2, 2) + "." + Post.Substring(4, 2);
				// For seven characters the last one is added after a dash unless the third
				// character is "0": "1234567" gives "12.34.56-7", "1204567" gives "12.04.56".
				case 7:
					if (Post.Substring(2, 1) == "0")
					{
						return Post.Substring(0, 2) + "." + Post.Substring(2, 2) + "." + Post.Substring(4, 2);
					}
					else
					{
						return Post.Substring(0, 2) + "." + Post.Substring(2, 2) + "." + Post.Substring(4, 2) + "-" + Post.Substring(6, 1);
					}
				default:
					return Post;
			}
		}

        /// <summary>
        /// Acts on the focus cell, not on the point under the mouse. Tag "0" becomes 1 with image 1
        /// and collapses the rows below; Tag "1" goes back to 0 with image 0 and expands them.
        /// Cells with any other Tag, or none, are ignored.
        /// </summary>
        private void sg3Bestek_MouseUp(GridVirtual sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                if (sg3Bestek.FocusCell != null)
                {
                    if (sg3Bestek[sg3Bestek.FocusCell.Row, sg3Bestek.FocusCell.Column].Tag != null)
                    {
                        if (sg3Bestek[sg3Bestek.FocusCell.Row, sg3Bestek.FocusCell.Column].Tag.ToString() == "0")
                        {
                            sg3Bestek[sg3Bestek.FocusCell.Row, sg3Bestek.FocusCell.Column].Tag = 1;
                            sg3Bestek[sg3Bestek.FocusCell.Row, sg3Bestek.FocusCell.Column].Image = imlGrid.Images[1];
                            InUitKlappen(true, 0);
                        }
                        else if (sg3Bestek[sg3Bestek.FocusCell.Row, sg3Bestek.FocusCell.Column].Tag.ToString() == "1")
                        {
                            sg3Bestek[sg3Bestek.FocusCell.Row, sg3Bestek.FocusCell.Column].Tag = 0;
                            sg3Bestek[sg3Bestek.FocusCell.Row, sg3Bestek.FocusCell.Column].Image = imlGrid.Images[0];
                            InUitKlappen(false, 0);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A Row above 1 picks that grid row; any other value, such as the 0 passed by
        /// sg3Bestek_MouseUp, uses the focus row.
        /// </summary>
        private void InUitKlappen(bool Inklappen, int Row)
        {
            int z;

            if (Row > 1)
            {
                z = Row;
            }
            else
            {
                z = sg3Bestek.FocusCell.Row;
            }

            // Grid row z holds BestekRegels[z - 1], since row 0 is the header.
            DhBestekRegel BestekRegel1 = BestekRegels[z - 1];

            // Walks the rows after z until one has a Level no deeper than the clicked rule;
            // clicking a level-2 rule affects the following level-3 and deeper rows and stops at
            // the next level-2 or level-1 row.
            for (int i = z+1; i <= sg3Bestek.Rows.Count - 1; i++)
            {
                DhBestekRegel BestekRegel2 = BestekRegels[i - 1];
                if (BestekRegel2.Level <= BestekRegel1.Level)
                {
                    break;
                }
                else
                {
                    if (Inklappen)
                    {
                        // Height 0 hides the row without removing it, so row numbers and
                        // BestekRegels indexes stay aligned.
                        sg3Bestek.Rows[i].Height = 0;
                    }
                    else
                    {
                        // Expanding restores the computed height and resets every nested toggle to
                        // Tag 0 with image 0, so all deeper levels show expanded, whatever their
                        // state was before.
                        ZetRegelhoogte(BestekRegel2.Tekst, i);
                        for (int j = 0;  j <= sg3Bestek.Columns.Count - 1; j++)
                        {
                            if (sg3Bestek[i, j].View == ViewUitklappen)
                            {
                                sg3Bestek[i, j].Tag = 0;
                                sg3Bestek[i, j].Image = imlGrid.Images[0];
                            }
                        }
                    }
                }
            }
            // Focus goes back to the text cell of the clicked row only when the focus row was
            // used.
            if (Row == 0) sg3Bestek.SetFocusCell(sg3Bestek[z, 3]);
        }

		/// <summary>
		/// Releases the designer container, which owns both image lists, before the base class
		/// cleanup.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Designer layout: the toolbar buttons carry the Tag strings "Openen" and "GaNaar"
		/// compared in tbBestekViewer_ButtonClick, and imlGrid holds the four images that the grid
		/// code uses by index 0 to 3.
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BestekOpbouwViewer));
			this.imageList = new System.Windows.Forms.ImageList(this.components);
			this.tbBestekViewer = new System.Windows.Forms.ToolBar();
			this.tbOpenen = new System.Windows.Forms.ToolBarButton();
			this.toolBarButton1 = new System.Windows.Forms.ToolBarButton();
			this.tbGaNaar = new System.Windows.Forms.ToolBarButton();
			this.imlGrid = new System.Windows.Forms.ImageList(this.components);
			this.sg3Bestek = new SourceGrid3.Grid();
			this.SuspendLayout();
			// 
			// imageList
			// 
			this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
			this.imageList.TransparentColor = System.Drawing.Color.Transparent;
			this.imageList.Images.SetKeyName(0, "");
			this.imageList.Images.SetKeyName(1, "Ganaar.ico");
			// 
			// tbBestekViewer
			// 
			this.tbBestekViewer.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
			this.tbBestekViewer.AutoSize = false;
			this.tbBestekViewer.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
									this.tbOpenen,
									this.toolBarButton1,
									this.tbGaNaar});
			this.tbBestekViewer.Divider = false;
			this.tbBestekViewer.DropDownArrows = true;
			this.tbBestekViewer.ImageList = this.imageList;
			this.tbBestekViewer.Location = new System.Drawing.Point(0, 0);
			this.tbBestekViewer.Name = "tbBestekViewer";
			this.tbBestekViewer.ShowToolTips = true;
			this.tbBestekViewer.Size = new System.Drawing.Size(470, 24);
			this.tbBestekViewer.TabIndex = 3;
			this.tbBestekViewer.TextAlign = System.Windows.Forms.ToolBarTextAlign.Right;
			this.tbBestekViewer.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.tbBestekViewer_ButtonClick);
			// 
			// tbOpenen
			// 
			this.tbOpenen.ImageIndex = 0;
			this.tbOpenen.Name = "tbOpenen";
			this.tbOpenen.Tag = "Openen";
			this.tbOpenen.Text = "Openen...";
			// 
			// toolBarButton1
			// 
			this.toolBarButton1.Name = "toolBarButton1";
			this.toolBarButton1.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// tbGaNaar
			// 
			this.tbGaNaar.ImageIndex = 1;
			this.tbGaNaar.Name = "tbGaNaar";
			this.tbGaNaar.Tag = "GaNaar";
			this.tbGaNaar.Text = "Ga naar...";
			// 
			// imlGrid
			// 
			this.imlGrid.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imlGrid.ImageStream")));
			this.imlGrid.TransparentColor = System.Drawing.Color.Transparent;
			this.imlGrid.Images.SetKeyName(0, "");
			this.imlGrid.Images.SetKeyName(1, "");
			this.imlGrid.Images.SetKeyName(2, "Checked2.bmp");
			this.imlGrid.Images.SetKeyName(3, "Unchecked2.bmp");
			// 
			// sg3Bestek
			// 
			this.sg3Bestek.BackColor = System.Drawing.Color.White;
			this.sg3Bestek.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.sg3Bestek.GridToolTipActive = true;
			this.sg3Bestek.Location = new System.Drawing.Point(135, 195);
			this.sg3Bestek.Name = "sg3Bestek";
			this.sg3Bestek.Size = new System.Drawing.Size(200, 100);
			this.sg3Bestek.SpecialKeys = ((SourceGrid3.GridSpecialKeys)(((((((SourceGrid3.GridSpecialKeys.Arrows | SourceGrid3.GridSpecialKeys.Tab) 
									| SourceGrid3.GridSpecialKeys.PageDownUp) 
									| SourceGrid3.GridSpecialKeys.Enter) 
									| SourceGrid3.GridSpecialKeys.Escape) 
									| SourceGrid3.GridSpecialKeys.Control) 
									| SourceGrid3.GridSpecialKeys.Shift)));
			this.sg3Bestek.StyleGrid = null;
			this.sg3Bestek.TabIndex = 4;
			this.sg3Bestek.MouseUp += new SourceGrid3.GridMouseEventHandler(this.sg3Bestek_MouseUp);
			// 
			// BestekOpbouwViewer
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.ButtonFace;
			this.Controls.Add(this.sg3Bestek);
			this.Controls.Add(this.tbBestekViewer);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Name = "BestekOpbouwViewer";
			this.Size = new System.Drawing.Size(470, 491);
			this.Resize += new System.EventHandler(this.BestekOpbouwViewer_Resize);
			this.ResumeLayout(false);
		}
	}
}
