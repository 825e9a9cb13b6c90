/*
 * Shows a list of specification lines (DhBestekRegels) in an eight-column SourceGrid3 grid,
 * styling each row from its Soort, Invul, Level, Geselecteerd and Schrap values and letting rows
 * with sub-rows be folded. ToonBestekDef rebuilds the whole grid on every refresh: it first
 * remembers which rows were folded and folds them again after reloading. Menu commands, keys and
 * clicks never change the lines themselves; they raise DhAktie objects through OnAktie, and
 * VerwerkAktieVisueel redraws the grid and refocuses the current line afterwards. The line list
 * and the current line are shared through Dialoog under "DhBestekRegels" and
 * "DhHuidigeBestekRegel", and every command update handler reads them to set its enabled state.
 * Column widths are saved and restored through XmlWrite and XmlRead.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using LorsaLin;
using DhBasisUI;
using BelroRia;
using DhDocument;
using EldaRio;

using DevAge.Drawing;
using SourceGrid3;
using SourceGrid3.Cells;
using SourceGrid3.Cells.Editors;
using SourceGrid3.Cells.Controllers;
using SourceGrid3.Cells.Views;
using SourceGrid3.Selection;

namespace BelroRiaUI
{
	/// <summary>
	/// Toont de opbouw van een bestekdefinitie in een grid.
	/// </summary>
	public class BestekOpbouw : DhWinControl
	{
		#region Declaraties

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public Bestek clsBestek;
		public Catalogus Catalogus = new Catalogus();
		/// <summary>
		/// Image 0 goes with a toggle-cell Tag of 0 (sub-rows shown) and image 1 with Tag 1
		/// (sub-rows hidden). Images 2 and 3 are the checked and unchecked marks in column 6.
		/// </summary>
		private System.Windows.Forms.ImageList imlGrid;
		private SourceGrid3.Grid sg3Bestek;
		/// <summary>
		/// A single CustomEvents instance is shared by every data cell. ZetBehavior attaches it row
		/// by row, so a row that skips ZetBehavior gets no Enter/Delete handling and no focus
		/// tracking.
		/// </summary>
		private CustomEvents Controller;
		private Cell ViewDefault;
		private Cell ViewHeader;
		private Cell ViewGR;
		private Cell ViewKT;
		private Cell ViewSP;
		private Cell ViewSPS;
		/// <summary>
		/// Besides setting the look, this instance marks toggle cells: the fold logic finds them by
		/// reference comparison with ViewUitklappen. Assigning it to any other cell would make that
		/// cell act as a toggle too.
		/// </summary>
		private Cell ViewUitklappen;
		private Cell ViewGeen;
		private Cell View99;
		private Cell View98;
		private Cell View00;
		private Cell ViewSchrapS;
		private Cell ViewSchrap;
		/// <summary>
		/// sg3Bestek_Click treats a column-6 cell as a global-condition checkbox only when its View
		/// is this exact instance.
		/// </summary>
		private Cell ViewCheckbox;
		private Cell ViewTemplate;
		private System.Drawing.Font Fnt = new Font("Tahoma", 8F);
		private System.Drawing.Font FntBold = new Font("Tahoma", 8.0F, FontStyle.Bold);
		/// <summary>
		/// Graphics surface taken from this control once, in the constructor, and used by
		/// ZetRegelhoogte to measure text width.
		/// </summary>
		private System.Drawing.Graphics Graph;
		#endregion

		#region Constructors en destructors

		public BestekOpbouw()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			Titel = "Bestekdefinitie";
			// These names match the Dialoog keys the rest of the class reads: "DhBestekRegels" for
			// the list and "DhHuidigeBestekRegel" for the current line.
			NaamObjectIn = "DhBestekRegels";
			NaamObjectUit = "DhHuidigeBestekRegel";

			// InitializeComponent must run first because it creates sg3Bestek and imlGrid.
			// ZetViews must come before Opmaak, which assigns ViewHeader to the header cells.
			MaakContextMenu();
			ZetViews();
			Opmaak();

			// Graph is created once and kept for the control's lifetime. All row-height
			// measurements go through it.
			Graph = this.CreateGraphics();

		}
		#endregion

		#region Initialisaties

		/// <summary>
		/// Builds the shared view objects once. Each row style is built with ViewDefault as its
		/// constructor argument and then overrides only its colour or font. Because cells hold
		/// references to these objects, changing a property on one of them later affects every cell
		/// that uses it.
		/// </summary>
		private void ZetViews()
		{
			ViewHeader = new Cell();
			ViewHeader.BackColor = Color.FromKnownColor(KnownColor.ButtonFace);
			ViewHeader.Font = FntBold;
			ViewHeader.TextAlignment = DevAge.Drawing.ContentAlignment.MiddleLeft;
			ViewHeader.Border = RectangleBorder.Default;

			ViewDefault = new Cell();
			ViewDefault.ForeColor = Color.Black;
			ViewDefault.Border = RectangleBorder.NoBorder;
			ViewDefault.Font = Fnt;
			ViewDefault.WordWrap = true;

			ViewGR = new Cell(ViewDefault);
			ViewGR.ForeColor = Color.Red;
			ViewGR.Font = FntBold;

			ViewKT = new Cell(ViewDefault);
			ViewKT.Font = FntBold;

			ViewSP = new Cell(ViewDefault);
			ViewSP.ForeColor = Color.Gray;
			ViewSP.Font = FntBold;

			ViewSPS = new Cell(ViewDefault);
			ViewSPS.ForeColor = Color.Black;
			ViewSPS.Font = FntBold;

			ViewUitklappen = new Cell(ViewDefault);
			ViewUitklappen.Font = FntBold;
			ViewUitklappen.ImageAlignment = DevAge.Drawing.ContentAlignment.MiddleLeft;
			ViewUitklappen.ImageStretch = false;
			ViewUitklappen.WordWrap = false;

			ViewGeen = new Cell(ViewDefault);

			View99 = new Cell(ViewDefault);
			View99.ForeColor = Color.Blue;

			View98 = new Cell(ViewDefault);
			View98.ForeColor = Color.CadetBlue;

			View00 = new Cell(ViewDefault);
			View00.ForeColor = Color.DarkRed;

			ViewSchrap = new Cell(ViewDefault);
			ViewSchrap.ForeColor = Color.Gray;

			ViewSchrapS = new Cell(ViewDefault);
			ViewSchrapS.ForeColor = Color.ForestGreen;

			ViewCheckbox = new Cell();
			ViewCheckbox.Border = RectangleBorder.NoBorder;
			ViewCheckbox.ImageAlignment = DevAge.Drawing.ContentAlignment.TopCenter;
			ViewCheckbox.ImageStretch = false;

			ViewTemplate = new Cell(ViewDefault);
			ViewTemplate.ForeColor = Color.Red;
			ViewTemplate.Font = FntBold;

			// Registers the key and focus handlers on the shared controller. The controller only
			// reaches the cells through ZetBehavior.
			Controller = new CustomEvents();
			Controller.KeyDown += new KeyEventHandler(sg3Bestek_KeyDown);
			Controller.FocusEntered += new EventHandler(sg3Bestek_OnFocusEntered);
		}

		/// <summary>
		/// Row 0 is the only fixed row and holds the headers. The columns are: 0 code, 1 number, 2
		/// schrap marker, 3 description, 4 variant, 5 condition, 6 global checkbox, 7 template. The
		/// column-3 width also drives the wrapped-row height in ZetRegelhoogte, and XmlRead can
		/// overwrite all eight widths.
		/// </summary>
		private void Opmaak()
		{
			sg3Bestek.BorderStyle = BorderStyle.None;
			sg3Bestek.Selection.EnableMultiSelection = false;

			sg3Bestek.ColumnsCount = 8;
			sg3Bestek.CustomSort = true;

			sg3Bestek.FixedRows = 1;
			sg3Bestek.Rows.Insert(0);

			sg3Bestek[0, 0] = new SourceGrid3.Cells.Real.ColumnHeader("Code");
			sg3Bestek[0, 0].View = this.ViewHeader;
			sg3Bestek.Columns[0].Width = 120;

			sg3Bestek[0, 1] = new SourceGrid3.Cells.Real.ColumnHeader("");
			sg3Bestek[0, 1].View = this.ViewHeader;
			sg3Bestek.Columns[1].Width = 34;

			sg3Bestek[0, 2] = new SourceGrid3.Cells.Real.ColumnHeader("");
			sg3Bestek[0, 2].View = this.ViewHeader;
			sg3Bestek.Columns[2].Width = 7;

			sg3Bestek[0, 3] = new SourceGrid3.Cells.Real.ColumnHeader("Omschrijving");
			sg3Bestek[0, 3].View = this.ViewHeader;
			sg3Bestek.Columns[3].Width = 400;

			sg3Bestek[0, 4] = new SourceGrid3.Cells.Real.ColumnHeader("Variant");
			sg3Bestek[0, 4].View = this.ViewHeader;
			sg3Bestek.Columns[4].Width = 100;

			sg3Bestek[0, 5] = new SourceGrid3.Cells.Real.ColumnHeader("Voorwaarde");
			sg3Bestek[0, 5].View = this.ViewHeader;
			sg3Bestek.Columns[5].Width = 300;

			sg3Bestek[0, 6] = new SourceGrid3.Cells.Real.ColumnHeader("");
			sg3Bestek[0, 6].View = this.ViewHeader;
			sg3Bestek.Columns[6].Width = 40;

			sg3Bestek[0, 7] = new SourceGrid3.Cells.Real.ColumnHeader("Template");
			sg3Bestek[0, 7].View = this.ViewHeader;
			sg3Bestek.Columns[7].Width = 120;
		}
		#endregion

		#region Event handlers

		/// <summary>
		/// Keeps the grid filling the whole client area of the control.
		/// </summary>
		private void DhBestekOpbouw_Resize(object sender, System.EventArgs e)
		{
			sg3Bestek.SetBounds(0, 0, ClientRectangle.Width, ClientRectangle.Height);
		}
		#endregion

		#region Dispose

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Generated

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BestekOpbouw));
			this.sg3Bestek = new SourceGrid3.Grid();
			this.imlGrid = new System.Windows.Forms.ImageList(this.components);
			this.SuspendLayout();
			// 
			// sg3Bestek
			// 
			this.sg3Bestek.BackColor = System.Drawing.Color.White;
			this.sg3Bestek.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.sg3Bestek.GridToolTipActive = true;
			this.sg3Bestek.Location = new System.Drawing.Point(169, 197);
			this.sg3Bestek.Name = "sg3Bestek";
			this.sg3Bestek.Size = new System.Drawing.Size(200, 100);
			this.sg3Bestek.SpecialKeys = ((SourceGrid3.GridSpecialKeys)(((((((SourceGrid3.GridSpecialKeys.Arrows | SourceGrid3.GridSpecialKeys.Tab) 
				| SourceGrid3.GridSpecialKeys.PageDownUp) 
				| SourceGrid3.GridSpecialKeys.Enter) 
				| SourceGrid3.GridSpecialKeys.Escape) 
				| SourceGrid3.GridSpecialKeys.Control) 
				| SourceGrid3.GridSpecialKeys.Shift)));
			this.sg3Bestek.StyleGrid = null;
			this.sg3Bestek.TabIndex = 3;
			this.sg3Bestek.DoubleClick += new SourceGrid3.GridEventHandler(this.sg3Bestek_DoubleClick);
			this.sg3Bestek.Click += new SourceGrid3.GridEventHandler(this.sg3Bestek_Click);
			this.sg3Bestek.MouseUp += new SourceGrid3.GridMouseEventHandler(this.sg3Bestek_MouseUp);
			// 
			// imlGrid
			// 
			this.imlGrid.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imlGrid.ImageStream")));
			this.imlGrid.TransparentColor = System.Drawing.Color.Transparent;
			this.imlGrid.Images.SetKeyName(0, "");
			this.imlGrid.Images.SetKeyName(1, "");
			this.imlGrid.Images.SetKeyName(2, "");
			this.imlGrid.Images.SetKeyName(3, "");
			// 
			// BestekOpbouw
			// 
			this.Controls.Add(this.sg3Bestek);
			this.Name = "BestekOpbouw";
			this.Size = new System.Drawing.Size(448, 352);
			this.Resize += new System.EventHandler(this.DhBestekOpbouw_Resize);
			this.ResumeLayout(false);

		}
		#endregion

		#endregion

		#region DhBestekOpbouw

		#region InhoudWeergeven

		/// <summary>
		/// Toon de definitie van de te bouwen besteksopstelling
		/// </summary>
		private void ToonBestekDef(DhBestekRegels BestekRegels)
		{
			#region Ophalen te tonen document

			// Every exit path below resets the wait cursor to Default.
			Cursor.Current = Cursors.WaitCursor;
			this.BackColor = Color.White;
			#endregion

			// Grid tonen en oude inhoud verwijderen. De opengeklapte regels onthouden.
			DhBestekRegels BestekRegelsUitgeklapt = new DhBestekRegels();
			// A row count above 1 means data rows sit below the header, so there is both fold
			// state to remember and content to clear.
			if (sg3Bestek.Rows.Count > 1)
			{
				if (Dialoog.GeefHuidig("DhBestekRegels") is DhBestekRegels)
				{
					for (int ir = 1; ir <= sg3Bestek.Rows.Count - 1; ir++)
					{
						for (int icol = 0; icol <= sg3Bestek.Columns.Count - 1; icol++)
						{
							// A row counts as folded when one of its cells uses ViewUitklappen
							// with Tag "1". Only the first toggle cell of each row is checked,
							// because of the break.
							if (sg3Bestek[ir, icol].View == ViewUitklappen && sg3Bestek[ir, icol].Tag.ToString() == "1")
							{
								// The row's line object is stored so it can be found again after
								// the rebuild. It is matched through ContextEquals, because the
								// rebuilt rows may hold other instances.
								DhBestekRegel Regel = sg3Bestek.Rows[ir].Tag as DhBestekRegel;
								BestekRegelsUitgeklapt.Add(Regel);
								break;
							}
						}
					}
				}

				// Removes every data row and keeps only header row 0.
				sg3Bestek.Rows.RemoveRange(1, sg3Bestek.Rows.Count - 1);
			}

			// With no input, the grid stays as a bare header and the method stops before
			// suspending the layout.
			if (BestekRegels == null)
			{
				sg3Bestek.Visible = true;
				Cursor.Current = Cursors.Default;
				return;
			}
			Dialoog.GeefHuidig("DhHuidigeBestekRegel");
			sg3Bestek.SuspendLayout();

			#region Inladen bestek
			int irow = 0;

			// The grid gets Count + 1 rows, so grid row i always shows BestekRegels[i - 1].
			// InUitKlappen and the refold loop below depend on this offset of one.
			sg3Bestek.Redim(BestekRegels.Count + 1, sg3Bestek.Columns.Count);
			Cell Stijl;

			foreach (DhBestekRegel Regel in BestekRegels)
			{
				// irow runs from 1 to Count in list order, one grid row per line.
				irow = irow + 1;

				// Regel views bepalen
				if (Regel.Invul == "99") Stijl = View99;
				else if (Regel.Soort == "NOT") Stijl = View98;
				else if (Regel.Soort == "KT") Stijl = ViewKT;
				else if (Regel.Soort == "SP" && Convert.ToInt16(Regel.Level) == 1) Stijl = ViewSPS;
				else if (Regel.Soort == "SP" && !(Convert.ToBoolean(Regel.Geselecteerd))) Stijl = ViewSP;
				else if (Regel.Soort == "SP" || Regel.Soort == "BD") Stijl = ViewSPS;
				else if ((Regel.Soort == "SPT" || Regel.Soort == "BDT") && Regel.Schrap != "00" && Regel.Schrap != "" && !(Convert.ToBoolean(Regel.Geselecteerd))) Stijl = ViewSchrap;
				else if ((Regel.Soort == "SPT" || Regel.Soort == "BDT") && Regel.Schrap != "00" && Regel.Schrap != "") Stijl = ViewSchrapS;
				else Stijl = View00;

				// Stijl comes from the first matching rule in the chain above. Invul "99" beats
				// any Soort. A level-1 SP is always ViewSPS. A deeper SP is gray when unselected.
				// SPT/BDT rows with a Schrap other than "" or "00" are gray when unselected and
				// green when selected. Everything else gets View00. Stijl1 is used only in column
				// 1 and becomes the toggle view for selected deeper SP rows and selected BD rows.
				Cell Stijl1 = Stijl;
				if ((Regel.Soort == "SP" && Convert.ToInt16(Regel.Level) > 1) || Regel.Soort == "BD")
				{
					if (Convert.ToBoolean(Regel.Geselecteerd)) Stijl1 = ViewUitklappen;
				}

				// The row Tag carries the line object. Focus tracking, clicks, double clicks and
				// ZetFocusCell all read it back from here.
				sg3Bestek.Rows[irow].Tag = Regel;

				// Postnummer kolom
				if (Regel.Soort == "GR")
				{
					// Groep
					sg3Bestek[irow, 0] = new SourceGrid3.Cells.Real.Cell("Groep " + Regel.Groep);
					// Group rows show "Groep " plus the group value, in red bold, with the cell
					// spanning columns 0 to 4.
					sg3Bestek[irow, 0].View = ViewGR;
					sg3Bestek[irow, 0].ColumnSpan = 5;
				}
				else if (Regel.Soort == "KT")
				{
					// KT rows show their Post through Postnr and become a toggle cell with Tag 0,
					// so their sub-rows start out shown.
					sg3Bestek[irow, 0] = new SourceGrid3.Cells.Real.Cell(Postnr(Regel.Post));
					sg3Bestek[irow, 0].Image = imlGrid.Images[0];
					sg3Bestek[irow, 0].View = ViewUitklappen;
					sg3Bestek[irow, 0].Tag = 0;
				}
				else if (Regel.Soort == "SP" && Convert.ToInt16(Regel.Level) == 1)
				{
					// Level-1 SP rows split Post into 7, 3 and 3 characters, so Post needs at
					// least 13 characters or Substring throws. Example: "0102030405060" becomes
					// "0102030.405.060". The cell is a toggle cell starting at Tag 0.
					sg3Bestek[irow, 0] = new SourceGrid3.Cells.Real.Cell(Regel.Post.Substring(0, 7) + "." + Regel.Post.Substring(7, 3) + "." + Regel.Post.Substring(10, 3));
					sg3Bestek[irow, 0].Image = imlGrid.Images[0];
					sg3Bestek[irow, 0].View = ViewUitklappen;
					sg3Bestek[irow, 0].Tag = 0;
				}
				else
				{
					sg3Bestek[irow, 0] = new SourceGrid3.Cells.Real.Cell("");
					sg3Bestek[irow, 0].View = ViewDefault;
				}

				// Nummer kolom
				if (Regel.Soort == "SP" || Regel.Soort == "BD")
				{
					// Column 1 shows Code for SP and BD rows. Selected rows among these, except
					// level-1 SP, also get the toggle image and Tag 0, matching the Stijl1 rule
					// above.
					sg3Bestek[irow, 1] = new SourceGrid3.Cells.Real.Cell(Regel.Code);
					if ((Convert.ToInt16(Regel.Level) > 1 || Regel.Soort == "BD") && Regel.Geselecteerd == true)
					{
						sg3Bestek[irow, 1].Image = imlGrid.Images[0];
						sg3Bestek[irow, 1].Tag = 0;
					}
				}
				else
				{
					sg3Bestek[irow, 1] = new SourceGrid3.Cells.Real.Cell("");
				}
				// Stijl1 differs from Stijl only for selected deeper SP rows and selected BD rows.
				sg3Bestek[irow, 1].View = Stijl1;

				// Is schrap kolom
				sg3Bestek[irow, 2] = new SourceGrid3.Cells.Real.Cell(Regel.Isschrap);
				sg3Bestek[irow, 2].View = ViewDefault;

				// Omschrijving kolom
				sg3Bestek[irow, 3] = new SourceGrid3.Cells.Real.Cell(Regel.Tekst);
				sg3Bestek[irow, 3].View = Stijl;
				// This sets WordWrap on the shared style object, not on this cell alone, so every
				// cell using the same style is affected.
				sg3Bestek[irow, 3].View.WordWrap = true;

				// Variant kolom
				sg3Bestek[irow, 4] = new SourceGrid3.Cells.Real.Cell(Regel.Variant);

				// Als de regel een standaardtekst heeft is het te tonen in rood, anders met de eigen style (bijv een bold tekst)
				if (Regel.Standaard.Length > 0)
				{
					sg3Bestek[irow, 4].View = ViewTemplate;
				}
				else sg3Bestek[irow, 4].View = Stijl;

				// Voorwaarde kolom
				sg3Bestek[irow, 5] = new SourceGrid3.Cells.Real.Cell(Regel.Voorwaarde);
				// The condition and template columns always use the plain default view, whatever
				// the line type.
				sg3Bestek[irow, 5].View = ViewDefault;

				// Global koppel kolom
				if ((Regel.Soort == "SPT" || Regel.Soort == "BDT") && Regel.Schrap != "00" && Regel.Schrap != "" && Convert.ToBoolean(Regel.Geselecteerd))
				{
					// The checkbox appears only on selected SPT/BDT rows whose Schrap is neither
					// "" nor "00". Image 2 shows GlobaleVoorwaarde set and image 3 shows it
					// cleared. Every other row gets an empty plain cell, which clicks ignore.
					sg3Bestek[irow, 6] = new SourceGrid3.Cells.Real.Cell();
					sg3Bestek[irow, 6].View = ViewCheckbox;
					if (Regel.GlobaleVoorwaarde) sg3Bestek[irow, 6].Image = imlGrid.Images[2];
					else sg3Bestek[irow, 6].Image = imlGrid.Images[3];
				}
				else
				{
					sg3Bestek[irow, 6] = new SourceGrid3.Cells.Real.Cell("");
					sg3Bestek[irow, 6].View = ViewDefault;
				}

				// Scheidingslijn kopellijst
				if (Regel.Soort == "LR")
				{
					sg3Bestek.Rows[irow].Height = 10;
				}

				// Templatetekst
				sg3Bestek[irow, 7] = new SourceGrid3.Cells.Real.Cell(Regel.Standaard);
				sg3Bestek[irow, 7].View = ViewDefault;

				// Rowheight regelen
				ZetBehavior(irow);
				// ZetBehavior, called just above, attaches the shared controller to all eight
				// cells. This call then sizes the row from Tekst.
				ZetRegelhoogte(Regel.Tekst, irow);
			}
			#endregion

			#region Uitklappen

			if (BestekRegelsUitgeklapt != null)
			{
				foreach (DhBestekRegel RegelD in BestekRegelsUitgeklapt)
				{
					// Looks up each remembered folded line among the new rows. When found, it
					// folds the sub-rows again and sets the first toggle cell back to image 1 and
					// Tag 1. Lines that no longer exist are simply not found.
					for (int i = 1; i <= sg3Bestek.Rows.Count - 1; i++)
					{
						// This relies on grid row i showing BestekRegels[i - 1]. InUitKlappen
						// reads the list from Dialoog instead, so that must be the same list for
						// the indices to agree.
						DhBestekRegel Regel = BestekRegels[i - 1];
						if (RegelD.ContextEquals(Regel))
						{
							InUitKlappen(true, i);
							for (int iCol = 0; iCol <= sg3Bestek.Columns.Count - 1; iCol++)
							{
								if (sg3Bestek[i, iCol].View == ViewUitklappen)
								{
									sg3Bestek[i, iCol].Image = imlGrid.Images[1];
									sg3Bestek[i, iCol].Tag = 1;
									break;
								}
							}
							break;
						}
					}
				}
			}
			#endregion

			// ZetFocusCell runs after the layout resumes, so the focus lands on the rebuilt rows.
			sg3Bestek.ResumeLayout();
			Cursor.Current = Cursors.Default;

			ZetFocusCell();
		}

		/// <summary>
		/// Adds the shared controller to the controllers of each cell in row pIndex, across all
		/// columns.
		/// </summary>
		private void ZetBehavior(int pIndex)
		{
			for (int i = 0; i <= sg3Bestek.Columns.Count - 1; i++)
			{
				sg3Bestek[pIndex, i].Controller.AddController(Controller);
			}
		}

		/// <summary>
		/// Alle onderliggende regels in- of uitklappen
		/// </summary>
		/// <param name="Inklappen"></param>
		/// <param name="Row"></param>
		private void InUitKlappen(bool Inklappen, int Row)
		{
			// Row 0 means "use the focused row", which is the mouse case. Only in that case is the
			// focus put back on column 3 at the end.
			int R;
			if (Row == 0) R = sg3Bestek.FocusCell.Row;

			else R = Row;

			// The list is read from Dialoog, not from the grid, and indexed with the
			// grid-row-minus-one offset.
			DhBestekRegels Regels = Dialoog.GeefHuidig("DhBestekRegels") as DhBestekRegels;
			DhBestekRegel RegelSP = Regels[R - 1];
			// The sub-rows are the unbroken run of following rows with a higher Level than the
			// parent. Example: a level-2 parent on row 5, level-3 rows on 6 and 7, and a level-2
			// row on 8 affects only rows 6 and 7.
			for (int ir = R + 1; ir <= sg3Bestek.Rows.Count - 1; ir++)
			{
				DhBestekRegel Regel = Regels[ir - 1];
				if (Regel.Level <= RegelSP.Level) break;
				// Rows are hidden by setting their height to 0, not by removing them, so row
				// indices stay stable.
				if (Inklappen) sg3Bestek.Rows[ir].Height = 0;
				else
				{
					// When showing rows again, each row's height is recomputed from its text. Any
					// nested toggle cells are reset to Tag 0 and image 0, because all descendants
					// become visible at once.
					ZetRegelhoogte(Regel.Tekst, ir);
					for (int icol = 0; icol <= sg3Bestek.Columns.Count - 1; icol++)
					{
						if (sg3Bestek[ir, icol].View == ViewUitklappen)
						{
							sg3Bestek[ir, icol].Tag = 0;
							sg3Bestek[ir, icol].Image = imlGrid.Images[0];
						}
					}
					ZetBehavior(ir);
				}
			}
			if (Row == 0) sg3Bestek.SetFocusCell(sg3Bestek[R, 3]);
		}

		/// <summary>
		/// The height is 14 px per text line. Tekst must not be null, because IndexOf and Length
		/// are called on it.
		/// </summary>
		private void ZetRegelhoogte(string Tekst, int pIndex)
		{
			int Regels = 1;

			// Carriage return pag nodig, eerste berekenen
			if (Tekst.IndexOf("\n", 0) >= 0)
			{
				int Carriage = 0;

				// Each pass moves Carriage just past one newline, so Regels ends as 1 + the
				// newline count. Example: "a\nb\nc" gives 3 lines, and the height becomes 42.
				do
				{
					Carriage = Tekst.IndexOf("\n", Carriage) + 1;
					Regels = Regels + 1;
				}
				while (Tekst.IndexOf("\n", Carriage) >= 0);
			}

			if (Regels > 1)
			{
				sg3Bestek.Rows[pIndex].Height = 14 * Regels;
			}
			else if (Tekst.Length < 20)
			{
				sg3Bestek.Rows[pIndex].Height = 16;
			}
			else
			{
				// Text is measured in the regular font even when the row style is bold. If it is
				// wider than column 3, Convert.ToInt32 rounds the ratio to the nearest integer,
				// with halves going to the even number, and one line is added. Example: width 900
				// over 400 gives 2.25, then 2, then 3 lines, so 42 px.
				SizeF StringSize = Graph.MeasureString(Tekst, Fnt);
				if (StringSize.Width > sg3Bestek.Columns[3].Width)
				{
					sg3Bestek.Rows[pIndex].Height = 14 * (Convert.ToInt32(StringSize.Width / sg3Bestek.Columns[3].Width) + 1);
				}
				else sg3Bestek.Rows[pIndex].Height = 16;
			}
		}

		/// <summary>
		/// Formats a post number by its length. Length 2 stays as it is, and 4 becomes "12.34".
		/// Length 6 becomes "12.34.56". Length 7 becomes "12.34.56-7", except when the third
		/// character is '0': then the seventh character is dropped, so "1204567" gives "12.04.56".
		/// Any other length is returned unchanged.
		/// </summary>
		private string Postnr(string Post)
		{
			switch (Post.Length)
			{
				case 2:
					return Post;
				case 4:
					return Post.Substring(0, 2) + "." + Post.Substring(2, 2);
				case 6:
					return Post.Substring(0, 2) + "." + Post.Substring(2, 2) + "." + Post.Substring(4, 2);
				case 7:
					if (Post.Substring(2, 1) == "0")
					{
						return Post.Substring(0, 2) + "." + Post.Substring(2, 2) + "." + Post.Substring(4, 2);
					}
					else
					{
						return Post.Substring(0, 2) + "." + Post.Substring(2, 2) + "." + Post.Substring(4, 2) + "-" + Post.Substring(6, 1);
					}
			}
			return Post;
		}
		#endregion

        #region Aktie's Context menu

        /// <summary>
        /// Each command is registered with a click handler and an update handler. The update
        /// handler sets Enabled on this control's entry through Onderwerpen[this].
        /// </summary>
        private void MaakContextMenu()
        {
            DhCommando cToevoegenGroep = BelroRiaCommandos.ToevoegenGroep();
            // This command is registered without a click handler, so only its enabled state is
            // managed here.
            MyContextMenu.Add(cToevoegenGroep, this, "", null, ToevoegenUpdateHandler);

            DhCommando cInvoegenGroep = BelroRiaCommandos.InvoegenGroep();
            MyContextMenu.Add(cInvoegenGroep, this, "Toevoegen groep", GroepToevoegen, ToevoegenUpdateHandler);

            DhCommando cTussenvoegenGroep = BelroRiaCommandos.TussenvoegenGroep();
            MyContextMenu.Add(cTussenvoegenGroep, this, "Toevoegen groep", GroepTussenvoegen, ToevoegenUpdateHandler);

            DhCommando cInvoegenBestekspost = BelroRiaCommandos.InvoegenBestekspost();
            MyContextMenu.Add(cInvoegenBestekspost, this, "", BestekspostToevoegen, ToevoegenBestekspostUpdateHandler);

            DhCommando cInvoegenSpecificatie = BelroRiaCommandos.InvoegenSpecificatie();
            MyContextMenu.Add(cInvoegenSpecificatie, this, "", SpecificatieToevoegen, ToevoegenSpecificatieUpdateHandler);

            DhCommando cInvoegenBouwdeel = BelroRiaCommandos.InvoegenBouwdeel();
            MyContextMenu.Add(cInvoegenBouwdeel, this, "", BouwdeelToevoegen, InvoegenBouwdeelUpdateHandler);

            DhCommando cInvoegenRubriek = BelroRiaCommandos.InvoegenRubriek();
            MyContextMenu.Add(cInvoegenRubriek, this, "", VrijeRubriekToevoegen, InvoegenRubriekUpdateHandler);

			DhCommando cStandaardMaken = BelroRiaCommandos.StandaardMaken();
			MyContextMenu.Add(cStandaardMaken, this, "", MaakStandaard, StandaardMakenUpdateHandler);

            DhCommando cInvoegenNotitie = BelroRiaCommandos.InvoegenNotitie();
            MyContextMenu.Add(cInvoegenNotitie, this, "", NotitieToevoegen, InvoegenNotitieUpdateHandler);

            DhCommando cGaNaar = BelroRiaCommandos.GaNaar();
            MyContextMenu.Add(cGaNaar, this, "", GaNaarPost, ToevoegenUpdateHandler);

            DhCommando cKopieren = DhStandaardCommandos.Kopieren();
            MyContextMenu.Add(cKopieren, this, "", KopierenClickHandler, KopierenUpdateHandler);

            DhCommando cKnippen = DhStandaardCommandos.Knippen();
            MyContextMenu.Add(cKnippen, this, "", KnippenClickHandler, KnippenUpdateHandler);

            DhCommando cPlakken = DhStandaardCommandos.Plakken();
            MyContextMenu.Add(cPlakken, this, "", PlakkenClickHandler, PlakkenUpdateHandler);

            DhCommando cVerwijderen = DhStandaardCommandos.Verwijderen();
            MyContextMenu.Add(cVerwijderen, this, "", VerwijderenClickHandler, VerwijderenUpdateHandler);
        }

        // behandeling invoegen groep
        public void GroepToevoegen(DhCommando Commando)
        {
            // All the click handlers below work the same way: they wrap an action object and pass
            // it to OnAktie. The change itself is made elsewhere, and this control catches up in
            // VerwerkAktieVisueel.
            DhAktieEventArgs Aktie = new DhAktieEventArgs(new DhAktieGroepInvoegen());
            OnAktie(this, Aktie);
        }

        public void GroepTussenvoegen(DhCommando Commando)
        {
            DhAktieEventArgs Aktie = new DhAktieEventArgs(new DhAktieGroepTussenvoegen());
            OnAktie(this, Aktie);
        }

        // behandeling invoegen bestekspost
        public void BestekspostToevoegen(DhCommando Commando)
        {
            DhAktieEventArgs Aktie = new DhAktieEventArgs(new DhAktieBestekspostInvoegen());
            OnAktie(this, Aktie);
        }

        // behandeling invoegen specificatie
        public void SpecificatieToevoegen(DhCommando Commando)
        {
            DhAktieEventArgs Aktie = new DhAktieEventArgs(new DhAktieSpecificatieInvoegen());
            OnAktie(this, Aktie);
        }

        public void ToevoegenUpdateHandler(DhCommando Commando)
        {
            // The entry is disabled first and enabled only while Dialoog's current
            // "BelroRiaDocument" is a BelroRiaDocument.
            Commando.Onderwerpen[this].Enabled = false;

            if (Dialoog.GeefHuidig("BelroRiaDocument") is BelroRiaDocument)
            {
                Commando.Onderwerpen[this].Enabled = true;
            }
        }

        private void ToevoegenBestekspostUpdateHandler(DhCommando Commando)
        {
            Commando.Onderwerpen[this].Enabled = BestekspostToevoegenMogelijk();
        }

        private void ToevoegenSpecificatieUpdateHandler(DhCommando Commando)
        {
            Commando.Onderwerpen[this].Enabled = SpecificatieToevoegenMogelijk();
        }

        // behandeling inlassen bouwdeel
        public void BouwdeelToevoegen(DhCommando Commando)
        {
            DhAktieEventArgs Aktie = new DhAktieEventArgs(new DhAktieBouwdeelInvoegen());
            OnAktie(this, Aktie);
        }

        private void InvoegenBouwdeelUpdateHandler(DhCommando Commando)
        {
            Commando.Onderwerpen[this].Enabled = BouwdeelToevoegenMogelijk();
        }

        public bool BouwdeelToevoegenMogelijk()
        {
            // Allowed only for a current line whose Post has 6 or 7 characters with a third
            // character other than '0'. Example: "123456" qualifies, "120456" does not.
            DhBestekRegel Regel = Dialoog.GeefHuidig("DhHuidigeBestekRegel") as DhBestekRegel;
            return Regel != null && (Regel.Post.Length == 6 || Regel.Post.Length == 7) && Regel.Post.Substring(2, 1) != "0";
        }

        // behandeling inlassen vrije rubriek
        public void VrijeRubriekToevoegen(DhCommando Commando)
        {
            DhAktieEventArgs Aktie = new DhAktieEventArgs(new DhAktieVrijeRubriekInvoegen());
            OnAktie(this, Aktie);
        }

        private void InvoegenRubriekUpdateHandler(DhCommando Commando)
        {
            Commando.Onderwerpen[this].Enabled = VrijeRubriekToevoegenMogelijk();
        }

		// behandeling template maken
		public void MaakStandaard(DhCommando Commando)
		{
			DhAktieEventArgs Aktie = new DhAktieEventArgs(new DhAktieStandaardMaken());
			OnAktie(this, Aktie);
		}

		private void StandaardMakenUpdateHandler(DhCommando Commando)
		{
			// Making a template is allowed only for a selected SP line below level 1.
			Commando.Onderwerpen[this].Enabled = false;

			DhBestekRegel Regel = Dialoog.GeefHuidig("DhHuidigeBestekRegel") as DhBestekRegel;
			if (Regel != null && Regel.Soort == "SP" && Regel.Level > 1 && Regel.Geselecteerd)
			{
				Commando.Onderwerpen[this].Enabled = true;
			}
		}

		public bool VrijeRubriekToevoegenMogelijk()
        {
            // Needs a 6- or 7-character Post that either contains a '9' anywhere or has '0' as its
            // third character. Example: "125690" qualifies through the '9', "120456" through the
            // '0'.
            DhBestekRegel Regel = Dialoog.GeefHuidig("DhHuidigeBestekRegel") as DhBestekRegel;
            return Regel != null && (Regel.Post.Length == 6 || Regel.Post.Length == 7) && (Regel.Post.IndexOf("9") >= 0 || Regel.Post.Substring(2, 1) == "0");
        }

        // behandeling inlassen notitie
        public void NotitieToevoegen(DhCommando Commando)
        {
            DhAktieEventArgs Aktie = new DhAktieEventArgs(new DhAktieNotitieInvoegen());
            OnAktie(this, Aktie);
        }

        private void InvoegenNotitieUpdateHandler(DhCommando Commando)
        {
            Commando.Onderwerpen[this].Enabled = NotitieToevoegenMogelijk();
        }

        public bool NotitieToevoegenMogelijk()
        {
            DhBestekRegel Regel = Dialoog.GeefHuidig("DhHuidigeBestekRegel") as DhBestekRegel;
            if (Regel != null)
            {
                // StartsWith also accepts SPT and BDT lines, alongside SP, BD and KT.
                if (Regel.Soort.StartsWith("SP") || Regel.Soort.StartsWith("BD") || Regel.Soort == "KT") return true;
                else return false;
            }
            else return false;
        }

        public void GaNaarPost(DhCommando Commando)
        {
            DhAktieEventArgs Aktie = new DhAktieEventArgs(new DhAktieGaNaar());
            OnAktie(this, Aktie);
        }

        public bool BestekspostToevoegenMogelijk()
        {
            // Posts can be added only while the list holds no level-1 SP line. An empty list
            // allows it.
            DhBestekRegels Regels = Dialoog.GeefHuidig("DhBestekRegels") as DhBestekRegels;
            if (Regels == null) return false;

            foreach (DhBestekRegel Regel in Regels)
            {
                if (Regel.Soort == "SP" && Convert.ToInt16(Regel.Level) == 1) return false;
            }
            return true;
        }

        public bool SpecificatieToevoegenMogelijk()
        {
            // The counterpart rule: specifications can be added only while the list holds no KT
            // line. Once one kind exists, the other command is disabled.
            DhBestekRegels Regels = Dialoog.GeefHuidig("DhBestekRegels") as DhBestekRegels;
            if (Regels == null) return false;

            foreach (DhBestekRegel Regel in Regels)
            {
                if (Regel.Soort == "KT") return false;
            }
            return true;
        }

        private void KopierenClickHandler(DhCommando Commando)
        {
            DhAktieEventArgs Aktie = new DhAktieEventArgs(new DhAktieBestekregelsKopieren());
            OnAktie(this, Aktie);
        }

        private void KopierenUpdateHandler(DhCommando Commando)
        {
            DhBestekRegel Regel = Dialoog.GeefHuidig("DhHuidigeBestekRegel") as DhBestekRegel;
            // Copy is disabled while a cell is in text edit, and when there is no current line.
            if (Regel == null || IsInTextEditMode)
            {
                Commando.Onderwerpen[this].Enabled = false;
            }
            else Commando.Onderwerpen[this].Enabled = Dialoog.ControlVisible("Bestekdefinitie") && (Regel.Geselecteerd || Regel.Soort == "GR" || Regel.Soort == "KT" || Regel.Soort == "SP" && Regel.Level == 1);
        }

        private void KnippenClickHandler(DhCommando Commando)
        {
            DhAktieEventArgs Aktie = new DhAktieEventArgs(new DhAktieBestekregelsKnippen());
            OnAktie(this, Aktie);
        }

        private void KnippenUpdateHandler(DhCommando Commando)
        {
            DhBestekRegel Regel = Dialoog.GeefHuidig("DhHuidigeBestekRegel") as DhBestekRegel;
            if (Regel == null || IsInTextEditMode)
            {
                Commando.Onderwerpen[this].Enabled = false;
                return;
            }
            else Commando.Onderwerpen[this].Enabled = Dialoog.ControlVisible("Bestekdefinitie") && WissenMogelijk();
        }

        private void PlakkenClickHandler(DhCommando Commando)
        {
            DhAktieEventArgs Aktie = new DhAktieEventArgs(new DhAktieBestekregelsPlakken());
            OnAktie(this, Aktie);
        }

        private void PlakkenUpdateHandler(DhCommando Commando)
        {
            Commando.Onderwerpen[this].Enabled = false;

            // Reads the clipboard on each update and enables Paste only when its content reads as
            // a DhBestekRegels.
            if (DhBasisKlembord.ClipboardCheck() && !IsInTextEditMode)
            {
                DhBestekRegels Regels = (object)DhBasisKlembord.ClipboardRead() as DhBestekRegels;
                Commando.Onderwerpen[this].Enabled = Regels != null;
            }
        }

        public void VerwijderenClickHandler(DhCommando Commando)
        {
            DhAktieEventArgs Aktie = new DhAktieEventArgs(new DhAktieBestekregelsVerwijderen());
            OnAktie(this, Aktie);
        }

        private void VerwijderenUpdateHandler(DhCommando Commando)
        {
            // Uses the same line rule as cutting, and is disabled while a cell is in text edit.
            Commando.Onderwerpen[this].Enabled = WissenMogelijk() && !IsInTextEditMode;
        }

        public bool WissenMogelijk()
        {
            DhBestekRegel Regel = Dialoog.GeefHuidig("DhHuidigeBestekRegel") as DhBestekRegel;
            if (Regel != null)
            {
                // An SPT line must be selected and have a Schrap other than "00"; an empty Schrap
                // passes. Other lines follow the same rule as copying.
                if (Regel.Soort == "SPT") return Regel.Geselecteerd && Regel.Schrap != "00";
                else
                {
                    return Regel.Geselecteerd || Regel.Soort == "GR" || Regel.Soort == "KT" || Regel.Soort == "SP" && Regel.Level == 1;
                }
            }
            else return false;
        }

        #endregion

        /// <summary>
        /// Focuscell de huidige bestekregel geven
        /// </summary>
        private void ZetFocusCell()
        {
            // Finds the row whose line ContextEquals the current line and focuses its description
            // cell. With no current line, it returns without focusing the grid.
            DhBestekRegel RegelHuidig = Dialoog.GeefHuidig("DhHuidigeBestekRegel") as DhBestekRegel;
            if (RegelHuidig == null) return;

            for (int irow = 1; irow <= sg3Bestek.Rows.Count - 1; irow++)
            {
                DhBestekRegel Regel = sg3Bestek.Rows[irow].Tag as DhBestekRegel;
                if (RegelHuidig.ContextEquals(Regel))
                {
                    sg3Bestek.SetFocusCell(sg3Bestek[irow, 3]);
                    break;
                }
            }
            // The grid takes keyboard focus even when no row matched.
            sg3Bestek.Focus();
        }

        private void sg3Bestek_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter behaves like a double click on the focused cell.
            if (e.KeyCode == Keys.Return)
            {
                sg3Bestek_DoubleClick(sg3Bestek, new System.EventArgs());
            }
            else if (e.KeyCode == Keys.Delete)
            {
                // Delete raises the same action as the Verwijderen menu command.
                DhAktieEventArgs Aktie = new DhAktieEventArgs(new DhAktieBestekregelsVerwijderen());
                OnAktie(this, Aktie);
            }
        }

        private void sg3Bestek_OnFocusEntered(object sender, System.EventArgs e)
        {
            if (sg3Bestek.FocusCell != null)
            {
                CancelEventArgs ea = new CancelEventArgs();
                // Other handlers get a chance to veto the change of selection through
                // OnBeforeSelection. When the change is cancelled, ObjectUit keeps its old value.
                base.OnBeforeSelection(ea);
                if (ea.Cancel)
                {
                    return;
                }

                // A focus on header row 0 leaves ObjectUit null. Any data row publishes its line
                // object, and OnAfterSelection then signals the change.
                if (sg3Bestek.FocusCell.Row >= 1 && sg3Bestek.FocusCell.Row <= sg3Bestek.RowsCount)
				{
                    ObjectUit = sg3Bestek.Rows[sg3Bestek.FocusCell.Row].Tag as DhBestekRegel;
                }
                else ObjectUit = null;

                EventArgs eArgs = new EventArgs();
                OnAfterSelection(eArgs);
            }
        }

        private void sg3Bestek_MouseUp(SourceGrid3.GridVirtual sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // Releases in the top 18 pixels are ignored. Only cells with a non-null Tag react,
                // which in this grid are the toggle cells.
                if (e.Y > 18 && sg3Bestek.FocusCell != null)
                {
                    if (sg3Bestek[sg3Bestek.FocusCell.Row, sg3Bestek.FocusCell.Column].Tag != null)
                    {
                        // Tag "0" means the sub-rows are shown, so this click hides them and
                        // switches to image 1. Tag "1" does the reverse.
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
            else if (e.Button == MouseButtons.Right)
            {
                // The right button opens the context menu whose entries MaakContextMenu
                // registered.
                MyContextMenu.Show();
            }
        }

        private void sg3Bestek_Click(SourceGrid3.GridVirtual sender, System.EventArgs e)
        {
            Cursor = Cursors.Default;
            if (sg3Bestek.FocusCell == null) return;

            // A click in column 6 toggles the global condition only on checkbox cells. Clicks in
            // columns 2 to 5 and 7 raise an edit action only while the Voorwaarden or Bestekstekst
            // panel is visible. Columns 0 and 1, which hold the toggles, never raise one.
            if (sg3Bestek.FocusCell.Column == 6)
            {
                // Global
                if (sg3Bestek[sg3Bestek.FocusCell.Row, sg3Bestek.FocusCell.Column].View == ViewCheckbox)
                {
                    DhAktieEventArgs Aktie = new DhAktieEventArgs(new DhAktieBestekregelGlobaleVoorwaarde());
                    OnAktie(this, Aktie);
                }
            }
            else if (sg3Bestek.FocusCell.Column > 1)
            {
                if (Dialoog.ControlVisible("Voorwaarden") || Dialoog.ControlVisible("Bestekstekst"))
                {
                    DhBestekRegel Reg = sg3Bestek.Rows[sg3Bestek.FocusCell.Row].Tag as DhBestekRegel;
                    DhAktieEventArgs Aktie = new DhAktieEventArgs(new DhAktieBestekregelBewerken() { Regel = Reg });
                    OnAktie(this, Aktie);
                }
            }
            Cursor = Cursors.Default;
        }

        private void sg3Bestek_DoubleClick(SourceGrid3.GridVirtual sender, System.EventArgs e)
        {
            if (sg3Bestek.FocusCell == null) return;

            // The column comes from the selection's active position, while the row comes from
            // FocusCell.
            int Col = sg3Bestek.Selection.ActivePosition.Column;

            DhBestekRegel Regel = sg3Bestek.Rows[sg3Bestek.FocusCell.Row].Tag as DhBestekRegel;

            // The cases are tested in order and the first match wins. Column 5 on a selected line
            // or a group opens the conditions panel, and an unselected SP adds a variant and then
            // edits the new line.
            if (Col == 5 && (Regel.Geselecteerd || Regel.Soort == "GR"))
            {
                ActiveerControlVoorwaarden(Col, Regel);
                return;
            }
            else if (Regel.Soort == "SP" && !Regel.Geselecteerd)
            {
                StartAktieVariantToevoegen(Regel);
                ZetFocusCell();
                StartAktieBestekregelBewerken();
                return;
            }
            else if ((Regel.Soort == "SPT" || Regel.Soort == "BDT") && Regel.Schrap != "00")
            {
                // An unselected schrap line double-clicked in column 3 gets a schrap text
                // inserted. The new line is then edited through StartAktieBestekregelBewerken and
                // through the action raised below.
                if (!Regel.Geselecteerd && Col == 3)
                {
                    DhAktieEventArgs Aktie1 = new DhAktieEventArgs(new DhAktieSchraptekstInvoegen());
                    OnAktie(this, Aktie1);
                    ZetFocusCell();
                    StartAktieBestekregelBewerken();

                    // FocusCell is checked again before reading the row, because the actions
                    // raised above can change the grid.
                    if (sg3Bestek.FocusCell == null) return;
                    DhBestekRegel Reg = sg3Bestek.Rows[sg3Bestek.FocusCell.Row].Tag as DhBestekRegel;
                    DhAktieEventArgs Aktie = new DhAktieEventArgs(new DhAktieBestekregelBewerken() { Regel = Reg });
                    OnAktie(this, Aktie);
                    return;
                }
                else if (Regel.Geselecteerd && Col == 3)
                {
                    ActiveerControlBestekstekst(Col, Regel);
                    return;
                }
            }
            else if (Regel.Soort == "NOT")
            {
                ActiveerControlBestekstekst(Col, Regel);
                return;
            }
            else if (Regel.Soort == "KT" && Regel.Post.IndexOf("9") >= 0 && Regel.Post.Substring(2, 1) == "0")
            {
                ActiveerControlBestekstekst(Col, Regel);
                return;
            }
            else if (Regel.Soort == "SP" || Regel.Soort == "BD")
            {
                // SP and BD lines open the text panel only when Variant has 13 characters ending
                // in "99".
                if (Regel.Variant.Length == 13 && Regel.Variant.Substring(11, 2) == "99")
                {
                    ActiveerControlBestekstekst(Col, Regel);
                    return;
                }
            }
        }
        #endregion

        #region Propertyset

        /// <summary>
        /// Schrijft de kolombreedten naar een xml element.
        /// </summary>
        public override void XmlWrite(XmlTextWriter xmlOut)
        {
            // Everything written here sits inside the element opened by XmlWriteIntro.
            XmlWriteIntro(xmlOut);

            const int Versie = 1;

            xmlOut.WriteStartElement("KolomBreedten");
            // Versie is fixed at 1. Aantal records how many KolomBreedte children follow, one per
            // column, in column order.
            xmlOut.WriteAttributeString("Versie", Versie.ToString());

            int Aant = sg3Bestek.ColumnsCount;
            xmlOut.WriteAttributeString("Aantal", Aant.ToString());
            for (int i = 0; i < Aant; i++)
            {
                int Bree = sg3Bestek.Columns[i].Width;
                xmlOut.WriteElementString("KolomBreedte", Bree.ToString());
            }

            xmlOut.WriteEndElement();
            // The two extra end-element calls close elements this method did not open itself, so
            // they must pair with what XmlWriteIntro starts.
            xmlOut.WriteEndElement();
            xmlOut.WriteEndElement();
        }

        /// <summary>
        /// Leest de kolombreedten van een xml.
        /// </summary>
        public override void XmlRead(XmlTextReader xmlIn)
        {
            if (!XmlReadIntro(xmlIn)) return;
            xmlIn.Read();

            #region Inhoud
            if (!xmlIn.IsEmptyElement)
            {
                int iDepth = xmlIn.Depth;
                while (xmlIn.Read() && xmlIn.Depth > iDepth)
                {
                    if (xmlIn.Name == "KolomBreedten")
                    {
                        // Widths are applied by position, from column 0 up to Aantal - 1. The
                        // Versie attribute is not read.
                        int Aant = Convert.ToInt32(xmlIn.GetAttribute("Aantal"));
                        for (int i = 0; i < Aant; i++)
                        {
                            // ReadElementString reads one KolomBreedte value and moves past it, so
                            // the loop walks the children in order.
                            int Bree = Convert.ToInt32(xmlIn.ReadElementString());
                            sg3Bestek.Columns[i].Width = Bree;
                        }
                    }
                }
            }
            #endregion
            xmlIn.Read();
        }
        #endregion

        #region Afgeleide functies

        /// <summary>
        /// Toon de te bouwen besteksopstelling
        /// </summary>
        public override void Toon()
        {
            // A null input clears the grid. An input that is not a DhBestekRegels leaves the grid
            // as it is.
            if (ObjectIn == null)
            {
                ToonBestekDef(null);
                return;
            }
            if (ObjectIn is DhBestekRegels)
            {
                DhBestekRegels BestekRegels = ObjectIn as DhBestekRegels;
                ToonBestekDef(BestekRegels);
                return;
            }
        }

        /// <summary>
        /// Reageren op een externe aktie
        /// </summary>
        public override bool VoerAktieUit(DhAktieObject Aktie)
        {
            #region Aktieafhandeling

            if (Aktie is DhAktieOpenen)
            {
                #region Venster activatie

                DhAktieOpenen AktieOpenen = (DhAktieOpenen)Aktie;
                // Opening a BelroRiaDocument clears the current line, then shows the document's
                // own Inhoud rather than ObjectIn. The title shows the file name without its
                // folder.
                if (AktieOpenen.TeOpenen is BelroRiaDocument)
                {
					BelroRiaDocument BestekDefDoc = (BelroRiaDocument)AktieOpenen.TeOpenen;
					Dialoog.ZetHuidig("DhHuidigeBestekRegel", null);

					ToonBestekDef((object)BestekDefDoc.Inhoud as DhBestekRegels);
                    Titel = "Besteksdefinitie : [" + System.IO.Path.GetFileName(BestekDefDoc.BestandsNaam) + "]";
                    Dialoog.ToonTitel(Naam, this.Titel);
                }
                #endregion

                // Both branches return true, whatever the kind of action.
                return true;
            }
            else return true;

            #endregion
        }

        /// <summary>
        /// Reageren op een aktie die eerst in deze module zelf is verwerkt
        /// </summary>
        public override void VerwerkAktieVisueel(DhAktieObject Aktie)
        {
            #region Aktieafhandeling

            // After any of these actions the grid is rebuilt from ObjectIn, so all rows and styles
            // are recreated.
            if (Aktie is DhAktieBestekspostInvoegen ||
                Aktie is DhAktieGroepInvoegen ||
                Aktie is DhAktieGroepTussenvoegen ||

                Aktie is DhAktieBestekregelBewerken ||
                Aktie is DhAktieBestekregelsKnippen ||
                Aktie is DhAktieBestekregelsPlakken ||
                Aktie is DhAktieBestekregelsVerwijderen ||
                Aktie is DhAktieBestekregelTekstBewerken ||
                Aktie is DhAktieBestekregelVoorwaardeBewerken ||
                Aktie is DhAktieBestekregelGlobaleVoorwaarde ||

                Aktie is DhAktieBouwdeelInvoegen ||
                Aktie is DhAktieSchraptekstInvoegen ||
                Aktie is DhAktieSpecificatieInvoegen ||
                Aktie is DhAktieVariantInvoegen ||
                Aktie is DhAktieNotitieInvoegen ||
                Aktie is DhAktieGaNaar ||
                Aktie is DhAktieVrijeRubriekInvoegen)
            {
                DhBestekRegels BestekRegels = ObjectIn as DhBestekRegels;
                ToonBestekDef(BestekRegels);
            }

            // After actions that add or remove lines, the current line is focused again and an
            // edit action is raised for it.
            if ((Aktie is DhAktieBestekspostInvoegen ||
                Aktie is DhAktieGroepInvoegen ||
                Aktie is DhAktieGroepTussenvoegen ||
                Aktie is DhAktieBestekregelsKnippen ||
                Aktie is DhAktieBestekregelsPlakken ||
                Aktie is DhAktieBestekregelsVerwijderen ||
                Aktie is DhAktieBouwdeelInvoegen ||
                Aktie is DhAktieSpecificatieInvoegen ||
                Aktie is DhAktieNotitieInvoegen ||
                Aktie is DhAktieVrijeRubriekInvoegen))
            {
                ZetFocusCell();
                StartAktieBestekregelBewerken();
            }
            #endregion
        }

        private void ActiveerControlBestekstekst(int pCol, DhBestekRegel Regel)
        {
            // Only when the text panel is hidden does this open it and raise an edit for the line.
            // When it is already open, single clicks keep it in step.
            if (!Dialoog.ControlVisible("Bestekstekst"))
            {
                Dialoog.ShowControl("Bestekstekst");
                DhAktieEventArgs Aktie = new DhAktieEventArgs(new DhAktieBestekregelBewerken() { Regel = Regel });
                OnAktie(this, Aktie);
            }
        }

        private void ActiveerControlVoorwaarden(int pCol, DhBestekRegel Regel)
        {
            if (!Dialoog.ControlVisible("Voorwaarden"))
            {
                Dialoog.ShowControl("Voorwaarden");
                DhAktieEventArgs Aktie = new DhAktieEventArgs(new DhAktieBestekregelBewerken() { Regel = Regel });
                OnAktie(this, Aktie);
            }
        }

        private void StartAktieVariantToevoegen(DhBestekRegel Regel)
        {
            // Each of the three paths raises the same DhAktieVariantInvoegen action. Post and
            // Variant must not be null for the checks.
            if (Regel.Post.IndexOf("9") >= 0 || Regel.Variant.Length == 0)
            {
                DhAktieEventArgs Aktie = new DhAktieEventArgs(new DhAktieVariantInvoegen());
                OnAktie(this, Aktie);
                return;
            }
            if ((Regel.Post.Length == 6 || Regel.Post.Length == 7) && Regel.Post.Substring(2, 1) == "0")
            {
                DhAktieEventArgs Aktie = new DhAktieEventArgs(new DhAktieVariantInvoegen());
                OnAktie(this, Aktie);
                return;
            }

            DhAktieEventArgs Aktie2 = new DhAktieEventArgs(new DhAktieVariantInvoegen());
            OnAktie(this, Aktie2);
        }

        private void StartAktieBestekregelBewerken()
        {
            // Raises an edit action for the focused row's line, and does nothing when no cell has
            // focus.
            if (sg3Bestek.FocusCell != null)
            {
                DhBestekRegel Reg = sg3Bestek.Rows[sg3Bestek.FocusCell.Row].Tag as DhBestekRegel;
                DhAktieEventArgs Aktie = new DhAktieEventArgs(new DhAktieBestekregelBewerken() { Regel = Reg });
                OnAktie(this, Aktie);
            }
        }
        #endregion
    }
}
