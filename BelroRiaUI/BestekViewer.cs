/*
 * Shows a list of specification lines in a read-only rich text box, with indentation and colouring
 * per line. In the same pass it builds a plain-text export block, which the toolbar can put on the
 * clipboard or pass to an external COM application. Toon hands the input to ToonBestek. ToonBestek
 * clears the box and the export text, walks the lines, calls ZetTab and then ZetTekst for each
 * line it writes, and collects export lines. It then wraps those lines in a header and footer and
 * stores the result in mSufCompleet. ZetKnoppen enables the two export buttons only while that
 * string is non-empty, so every rebuild and every repaint re-derives their state.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Globalization;
using System.Reflection;
using LorsaLin;
using EldaRio;
using DhBasisUI;
using BelroRia;

namespace BelroRiaUI
{
	/// <summary>
	/// Summary description for BestekViewer.
	/// </summary>
	public class BestekViewer : DhWinControl
	{
        private System.ComponentModel.IContainer components;
        private ImageList imlBestekViewer;
        private ToolBar tbBestekViewer;
        private ToolBarButton tbbOpmaak;
        private RichTextBox rtfBestek;
        private ContextMenu mnuZoom;
        private MenuItem mnuZoom150;
        private MenuItem mnuZoom125;
        private MenuItem mnuZoom100;
        private MenuItem mnuZoom75;
        private ToolBarButton tbbZoom;
        /// <summary>
        /// Line collection from the last rebuild, kept so the formatting button can rebuild the
        /// view from the same input.
        /// </summary>
        private DhBestekRegels Regels;
        private MenuItem mnuZoom90;
        private ToolBarButton tbbWoordpoort;
        private ToolBarButton tbbKopieren;
        private ToolBarButton toolBarButton1;
        /// <summary>
        /// Zoom chosen by the menu or mouse handlers; ToonBestek reapplies it after each rebuild,
        /// so the chosen zoom survives a new document.
        /// </summary>
        private float ZoomFactor = 1;
        /// <summary>
        /// Complete export text from the last rebuild; it stays empty when no export line was
        /// produced, and that disables both export buttons.
        /// </summary>
        private string mSufCompleet = "";

        /// <summary>
        /// A null input clears the view through ToonBestek(null); an input of any other type than
        /// DhBestekRegels leaves the current view as it is.
        /// </summary>
        public override void Toon()
		{
			if(ObjectIn == null)
			{
				ToonBestek(null);
				return;
			}

			if(ObjectIn is DhBestekRegels)
			{
				DhBestekRegels BestekRegels = ObjectIn as DhBestekRegels;
				ToonBestek(BestekRegels);
			}
		}

        public BestekViewer()
        {
            // This call is required by the Windows Form Designer.
            InitializeComponent();

            // Set the title of the control.
            Titel = "Bestekviewer";

            // Set the default type of object handled by the control.
            NaamObjectIn = "DhBestekViewRegels";
        }


		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BestekViewer));
            this.rtfBestek = new System.Windows.Forms.RichTextBox();
            this.imlBestekViewer = new System.Windows.Forms.ImageList(this.components);
            this.tbBestekViewer = new System.Windows.Forms.ToolBar();
            this.tbbWoordpoort = new System.Windows.Forms.ToolBarButton();
            this.tbbKopieren = new System.Windows.Forms.ToolBarButton();
            this.toolBarButton1 = new System.Windows.Forms.ToolBarButton();
            this.tbbZoom = new System.Windows.Forms.ToolBarButton();
            this.mnuZoom = new System.Windows.Forms.ContextMenu();
            this.mnuZoom150 = new System.Windows.Forms.MenuItem();
            this.mnuZoom125 = new System.Windows.Forms.MenuItem();
            this.mnuZoom100 = new System.Windows.Forms.MenuItem();
            this.mnuZoom90 = new System.Windows.Forms.MenuItem();
            this.mnuZoom75 = new System.Windows.Forms.MenuItem();
            this.tbbOpmaak = new System.Windows.Forms.ToolBarButton();
            this.SuspendLayout();
            // 
            // rtfBestek
            // 
            this.rtfBestek.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.rtfBestek.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rtfBestek.Location = new System.Drawing.Point(12, 40);
            this.rtfBestek.Name = "rtfBestek";
            this.rtfBestek.ReadOnly = true;
            this.rtfBestek.Size = new System.Drawing.Size(312, 217);
            this.rtfBestek.TabIndex = 0;
            this.rtfBestek.Text = "richTextBox1";
            this.rtfBestek.VisibleChanged += new System.EventHandler(this.rtfBestek_VisibleChanged);
            this.rtfBestek.Click += new System.EventHandler(this.rtfBestek_Click);
            // 
            // imlBestekViewer
            // 
            this.imlBestekViewer.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imlBestekViewer.ImageStream")));
            this.imlBestekViewer.TransparentColor = System.Drawing.Color.Transparent;
            this.imlBestekViewer.Images.SetKeyName(0, "");
            this.imlBestekViewer.Images.SetKeyName(1, "");
            this.imlBestekViewer.Images.SetKeyName(2, "WoordpoortIco32.bmp");
            this.imlBestekViewer.Images.SetKeyName(3, "copy.ico");
            // 
            // tbBestekViewer
            // 
            this.tbBestekViewer.Appearance = System.Windows.Forms.ToolBarAppearance.Normal;
            this.tbBestekViewer.AutoSize = false;
            this.tbBestekViewer.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
            this.tbbWoordpoort,
            this.tbbKopieren,
            this.toolBarButton1,
            this.tbbZoom,
            this.tbbOpmaak});
            this.tbBestekViewer.Divider = false;
            this.tbBestekViewer.DropDownArrows = true;
            this.tbBestekViewer.ImageList = this.imlBestekViewer;
            this.tbBestekViewer.Location = new System.Drawing.Point(0, 0);
            this.tbBestekViewer.Name = "tbBestekViewer";
            this.tbBestekViewer.ShowToolTips = true;
            this.tbBestekViewer.Size = new System.Drawing.Size(408, 28);
            this.tbBestekViewer.TabIndex = 1;
            this.tbBestekViewer.TextAlign = System.Windows.Forms.ToolBarTextAlign.Right;
            this.tbBestekViewer.MouseDown += new System.Windows.Forms.MouseEventHandler(this.tbBestekViewer_MouseDown);
            this.tbBestekViewer.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.tbBestekViewer_ButtonClick);
            // 
            // tbbWoordpoort
            // 
            this.tbbWoordpoort.ImageIndex = 2;
            this.tbbWoordpoort.Name = "tbbWoordpoort";
            this.tbbWoordpoort.Tag = "Woordpoort";
            this.tbbWoordpoort.Text = "Woordpoort";
            this.tbbWoordpoort.ToolTipText = "Tekst exporteren naar Woordpoort";
            // 
            // tbbKopieren
            // 
            this.tbbKopieren.ImageIndex = 3;
            this.tbbKopieren.Name = "tbbKopieren";
            this.tbbKopieren.Tag = "Kopieren";
            this.tbbKopieren.ToolTipText = "Suftekst op het klembord plaatsen";
            // 
            // toolBarButton1
            // 
            this.toolBarButton1.Name = "toolBarButton1";
            this.toolBarButton1.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            this.toolBarButton1.Visible = false;
            // 
            // tbbZoom
            // 
            this.tbbZoom.DropDownMenu = this.mnuZoom;
            this.tbbZoom.ImageIndex = 1;
            this.tbbZoom.Name = "tbbZoom";
            this.tbbZoom.Style = System.Windows.Forms.ToolBarButtonStyle.DropDownButton;
            this.tbbZoom.Tag = "Zoom";
            this.tbbZoom.ToolTipText = "Zoom";
            this.tbbZoom.Visible = false;
            // 
            // mnuZoom
            // 
            this.mnuZoom.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.mnuZoom150,
            this.mnuZoom125,
            this.mnuZoom100,
            this.mnuZoom90,
            this.mnuZoom75});
            // 
            // mnuZoom150
            // 
            this.mnuZoom150.Index = 0;
            this.mnuZoom150.Text = "150%";
            this.mnuZoom150.Click += new System.EventHandler(this.mnuZoom150_Click);
            // 
            // mnuZoom125
            // 
            this.mnuZoom125.Index = 1;
            this.mnuZoom125.Text = "125%";
            this.mnuZoom125.Click += new System.EventHandler(this.mnuZoom125_Click);
            // 
            // mnuZoom100
            // 
            this.mnuZoom100.Index = 2;
            this.mnuZoom100.Text = "100%";
            this.mnuZoom100.Click += new System.EventHandler(this.mnuZoom100_Click);
            // 
            // mnuZoom90
            // 
            this.mnuZoom90.Index = 3;
            this.mnuZoom90.Text = "90%";
            this.mnuZoom90.Click += new System.EventHandler(this.mnuZoom90_Click);
            // 
            // mnuZoom75
            // 
            this.mnuZoom75.Index = 4;
            this.mnuZoom75.Text = "75%";
            this.mnuZoom75.Click += new System.EventHandler(this.mnuZoom75_Click);
            // 
            // tbbOpmaak
            // 
            this.tbbOpmaak.ImageIndex = 0;
            this.tbbOpmaak.Name = "tbbOpmaak";
            this.tbbOpmaak.Pushed = true;
            this.tbbOpmaak.Tag = "Opmaak";
            this.tbbOpmaak.ToolTipText = "Kleurweergave";
            this.tbbOpmaak.Visible = false;
            // 
            // BestekViewer
            // 
            this.Controls.Add(this.tbBestekViewer);
            this.Controls.Add(this.rtfBestek);
            this.Name = "BestekViewer";
            this.Size = new System.Drawing.Size(408, 336);
            this.Load += new System.EventHandler(this.BestekViewer_Load);
            this.Resize += new System.EventHandler(this.BestekViewer_Resize);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.BestekViewer_Paint);
            this.ResumeLayout(false);

		}

        /// <summary>
        /// Rebuilds the view and the export text from scratch. Hoofdstuk, Subcode and Versie
        /// describe the current chapter title. SuftekstVariant holds the prefix of the last SP or
        /// BD line, which the text lines below it reuse. VoltooidCStemOke allows export lines: a
        /// level-1 KT title sets it and a level-1 SP heading clears it.
        /// </summary>
        private void ToonBestek(DhBestekRegels BestekRegels)
        {
            string SufVoltooid = "";
            string SufCrLf = "\r\n";
            string Hoofdstuk = "";
            string Versie = "";
            string SuftekstVariant = "";
            string SuftekstRegel = "";
            // Subcode holds a character code; the first title of a chapter gets 'a' and each
            // further title with the same six-character chapter gets the next letter.
            int Subcode = Convert.ToInt32('a');
            bool VoltooidCStemOke = false;

            // Both outputs are cleared before the null check, so a null input leaves an empty view
            // with both export buttons disabled.
            rtfBestek.Text = "";
            mSufCompleet = "";

            tbbWoordpoort.Enabled = false;
            tbbKopieren.Enabled = false;

            // Stored before the null return, so a later formatting toggle rebuilds exactly what
            // was last requested, including nothing.
            Regels = BestekRegels;

            if (BestekRegels == null)
                return;

            for (int i = 0; i <= BestekRegels.Count - 1; i++)
            {
                DhBestekRegel Bestekregel = BestekRegels[i];

                string Tekst = Bestekregel.Tekst;
                string Post = Bestekregel.Post;

                // Remembers the kind of the latest non-NOT line, so a following NOT line can
                // choose its indent from it.
                if (Bestekregel.Soort != "NOT")
                {
                    SuftekstRegel = Bestekregel.Soort;
                }

                // Lines with Invul "99" are neither shown nor exported.
                if (Bestekregel.Invul == "99")
                {
                    continue;
                }

                if (Bestekregel.Soort == "KT" || Bestekregel.Soort == "SP")
                {
                    // Only level-1 KT and SP lines are handled as headings; at other levels these
                    // kinds fall through to the ordinary handling below.
                    if (Convert.ToInt16(Bestekregel.Level) == 1)
                    {
                        // Puts a blank line between headings, but not before the first one.
                        if (rtfBestek.Text.Length > 0)
                        {
                            rtfBestek.SelectedText = "\n";
                        }

                        if (Bestekregel.Soort == "SP")
                        {
                            ZetTab(0000, 0110, 0110);
                            // Post needs at least 13 characters and is shown in groups of 7, 3 and
                            // 3, e.g. "0123456789012" becomes "0123456.789.012". An SP heading
                            // stops export lines until the next KT title.
                            ZetTekst(Post.Substring(0, 7) + "." + Post.Substring(7, 3) + "." + Post.Substring(10, 3) + "\t" + Tekst + "\n", Bestekregel.Invul, Bestekregel.Schrap, Bestekregel.Vrijetekstpos, Bestekregel.Schraptekstpos, true, Bestekregel.Soort, Bestekregel.Geselecteerd);
                            VoltooidCStemOke = false;
                        }
                        else
                        {
                            // Titel
                            if (Hoofdstuk.Length > 0)
                            {
                                // Closes the previous chapter block with an "-END" line. It runs
                                // before Hoofdstuk, Subcode and Versie are updated, so it uses the
                                // previous title's values.
                                SufVoltooid = SufVoltooid + Hoofdstuk + Convert.ToChar(Subcode) + "." + Versie + "-END" + SufCrLf;
                                SufVoltooid = SufVoltooid + SufCrLf;
                            }

                            // Titles with Posts starting "210400", "210400" and "220100" get the
                            // subcodes a, b and a.
                            if (Post.Substring(0, 6).CompareTo(Hoofdstuk) == 0)
                                Subcode++;
                            else
                            {
                                Hoofdstuk = Post.Substring(0, 6);
                                Subcode = Convert.ToInt32('a');
                            }

                            // When the third chapter character is '0', the subcode becomes a
                            // space, so the shown code drops its "-letter" suffix and the export
                            // code carries a space.
                            if (Hoofdstuk.Substring(2, 1) == "0")
                                Subcode = Convert.ToInt32(' ');


                            // Versie always has three characters: an empty version becomes three
                            // spaces, so the export columns keep their width; a non-empty version
                            // must have at least three.
                            if (Bestekregel.Versie.Length == 0)
                                Versie = "   ";
                            else
                                Versie = Bestekregel.Versie.Substring(0, 3);


                            // The code sits at the left margin and the tab at 80 pixels aligns the
                            // title text after it.
                            ZetTab(0000, 0080, 0080);
                            if (Hoofdstuk.Substring(2, 1) == "0")
                            {
                                // Chapter "210400" is shown as "21.04.00"; the other branch
                                // appends the subcode, e.g. "21.04.00-b".
                                ZetTekst(Post.Substring(0, 2) + "." + Post.Substring(2, 2) + "." + Post.Substring(4, 2) + "\t" + Tekst + "\n", Bestekregel.Invul, Bestekregel.Schrap, Bestekregel.Vrijetekstpos, Bestekregel.Schraptekstpos, true, Bestekregel.Soort, Bestekregel.Geselecteerd);
                            }
                            else
                            {
                                ZetTekst(Post.Substring(0, 2) + "." + Post.Substring(2, 2) + "." + Post.Substring(4, 2) + "-" + Convert.ToChar(Subcode) + "\t" + Tekst + "\n", Bestekregel.Invul, Bestekregel.Schrap, Bestekregel.Vrijetekstpos, Bestekregel.Schraptekstpos, true, Bestekregel.Soort, Bestekregel.Geselecteerd);
                            }

                            // Chapters containing a '9' also carry the title text on their export
                            // line.
                            if (Hoofdstuk.IndexOf("9") >= 0)
                                SufVoltooid = SufVoltooid + Hoofdstuk + Convert.ToChar(Subcode) + "." + Versie + " " + Bestekregel.Tekst + SufCrLf;
                            else
                                SufVoltooid = SufVoltooid + Hoofdstuk + Convert.ToChar(Subcode) + "." + Versie + SufCrLf;
                            // From now on, the SP, BD and text lines under this title may write
                            // export lines.
                            VoltooidCStemOke = true;
                        }
                        continue;
                    }
                }

                // Niet-titel
                if (Bestekregel.Soort == "SP")
                {
                    // The code starts at 80 pixels and the text after it is tab-aligned at 110;
                    // the hanging indent of 30 makes wrapped lines line up at 110 as well.
                    ZetTab(0080, 0030, 0110);
                    ZetTekst(Bestekregel.Code + "\t" + Tekst + "\n", Bestekregel.Invul, Bestekregel.Schrap, Bestekregel.Vrijetekstpos, Bestekregel.Schraptekstpos, true, Bestekregel.Soort, Bestekregel.Geselecteerd);
                    // Variant must have at least 13 characters, since it is cut into groups of 7,
                    // 3 and 3 like Post.
                    if (VoltooidCStemOke)
                    {
                        if (Bestekregel.Geselecteerd)
                        {
                            // Only selected SP variants are exported. Dots are removed from Code
                            // and it is padded to two digits ("1.2" becomes "12", "3" becomes
                            // "03"). Variant needs at least 13 characters and a non-empty Versie at
                            // least 3.
                            SuftekstVariant = Hoofdstuk + Convert.ToChar(Subcode) + ".S" + Bestekregel.Code.Replace(".", "").PadLeft(2, '0') + "." + Versie + "." + Bestekregel.Variant.Substring(0, 7) + "." + Bestekregel.Variant.Substring(7, 3) + "." + Bestekregel.Variant.Substring(10, 3) + "." + (Bestekregel.Versie.Length == 0 ? "   " : Bestekregel.Versie.Substring(0, 3));
                            if (Bestekregel.Variant.IndexOf("9") >= 0)
                                SufVoltooid = SufVoltooid + SuftekstVariant + " " + Bestekregel.Tekst + SufCrLf;
                            else
                                SufVoltooid = SufVoltooid + SuftekstVariant + SufCrLf;
                        }
                    }
                }
                else if (Bestekregel.Soort == "BD")
                {
                    // BD lines are indented less than SP lines; unlike SP, every BD line under an
                    // open title is exported, marked ".B", whether or not it is selected.
                    ZetTab(0060, 0020, 0080);
                    ZetTekst(Bestekregel.Code + "\t" + Tekst + "\n", Bestekregel.Invul, Bestekregel.Schrap, Bestekregel.Vrijetekstpos, Bestekregel.Schraptekstpos, true, Bestekregel.Soort, Bestekregel.Geselecteerd);
                    if (VoltooidCStemOke)
                    {
                        SuftekstVariant = Hoofdstuk + Convert.ToChar(Subcode) + ".B" + Bestekregel.Code.Replace(".", "").PadLeft(2, '0') + "." + Versie + "." + Bestekregel.Variant.Substring(0, 7) + "." + Bestekregel.Variant.Substring(7, 3) + "." + Bestekregel.Variant.Substring(10, 3) + "." + (Bestekregel.Versie.Length == 0 ? "   " : Bestekregel.Versie.Substring(0, 3));
                        if (Bestekregel.Variant.IndexOf("9") >= 0)
                            SufVoltooid = SufVoltooid + SuftekstVariant + " " + Bestekregel.Tekst + SufCrLf;
                        else
                            SufVoltooid = SufVoltooid + SuftekstVariant + SufCrLf;
                    }
                }
                else if (Bestekregel.Soort == "NOT")
                {
                    // A note after an SP line is indented to 110 pixels like SP text; otherwise it
                    // goes to 80.
                    if (SuftekstRegel.StartsWith("SP"))
                        ZetTab(0110, 0000, 0000);
                    else
                        ZetTab(0080, 0000, 0000);
                    ZetTekst(Tekst + "\n", Bestekregel.Invul, Bestekregel.Schrap, Bestekregel.Vrijetekstpos, Bestekregel.Schraptekstpos, false, Bestekregel.Soort, Bestekregel.Geselecteerd);
                }
                else
                {
                    // Covers all remaining kinds, including KT and SP lines below level 1. These
                    // lines are shown, and exported only when their Schrap differs from "00".
                    bool Opschrijven = true;

                    if (Bestekregel.Soort == "LR")
                    {
                        Opschrijven = false;   // LR-regels zijn regieregels, zijn al eerder opgeslagen, tonen doet niemand wat, opschrijven niet nodig.
                    }

                    // Tekstregels met een verplichte en een keuzerzijgroep schrappen.
                    if (Tekst.StartsWith("#"))
                        Opschrijven = false;
                    else if (Bestekregel.Schrap == "00" && Tekst.IndexOf("#") > 0 && i < BestekRegels.Count - 1)
                    {
                        DhBestekRegel Bestekregel2 = BestekRegels[i + 1];
                        if (Bestekregel.Invul == Bestekregel2.Invul)
                            Opschrijven = false;
                    }

                    if (Opschrijven)
                    {
                        // Tekstregels opschrijven
                        if (Bestekregel.Soort == "BDT")
                            ZetTab(0080, 0000, 0000);
                        else
                            ZetTab(0110, 0000, 0000);
                        ZetTekst(Tekst + "\n", Bestekregel.Invul, Bestekregel.Schrap, Bestekregel.Vrijetekstpos, Bestekregel.Schraptekstpos, false, Bestekregel.Soort, Bestekregel.Geselecteerd);

                        // Suftekst bijhouden.
                        if (VoltooidCStemOke)
                        {
                            // Each exported text line extends the prefix of the last SP or BD line
                            // with Invul and Schrap padded to two digits; Invul "3" and Schrap "1"
                            // give "-I03-S01".
                            if (Bestekregel.Schrap != "00")
                            {
                                SufVoltooid = SufVoltooid + SuftekstVariant + "-I" + Bestekregel.Invul.PadLeft(2, '0') + "-S" + Bestekregel.Schrap.PadLeft(2, '0') + SufCrLf;

                                // 999 means no free-text position. Otherwise, the free text from
                                // that position is trimmed of trailing spaces and stripped of
                                // short runs of leading spaces after line breaks. Its continuation
                                // lines are then indented by four spaces, and it is written only
                                // when something remains.
                                if (Bestekregel.Vrijetekstpos != 999)
                                {
                                    string s = Bestekregel.Tekst.Substring(Bestekregel.Vrijetekstpos).TrimEnd(new Char[] { ' ' });
                                    s = s.Replace("\n   ", "\n").Replace("\n  ", "\n").Replace("\n ", "\n");
                                    s = s.Replace("\n", SufCrLf + "    ");
                                    if (s.Length > 0)
                                        SufVoltooid = SufVoltooid + "    " + s + SufCrLf;
                                }
                            }
                        }
                    }
                }
            }

            // Closes the last chapter block, which no following title closed.
            if (VoltooidCStemOke && Hoofdstuk.Length > 0)
            {
                SufVoltooid = SufVoltooid + Hoofdstuk + Convert.ToChar(Subcode) + "." + Versie + "-END" + SufCrLf;
                SufVoltooid = SufVoltooid + SufCrLf;
            }

            // Puts the caret back at the start and reapplies the stored zoom to the rebuilt text.
            rtfBestek.SelectionStart = 0;
            rtfBestek.SelectionLength = 0;
            rtfBestek.ZoomFactor = ZoomFactor;

            // Header and footer are added only when at least one export line exists. The header
            // includes today's date as yy/MM/dd in the invariant culture, so the format does not
            // depend on the user's locale.
            if (SufVoltooid.Length > 0)
            {
                mSufCompleet = "#BouwConnect.s01  STABU UITWISSELFORMAAT" + SufCrLf;
                mSufCompleet = mSufCompleet + "#versie 102" + SufCrLf;
                mSufCompleet = mSufCompleet + "#BouwConnect" + SufCrLf;
                mSufCompleet = mSufCompleet + "#datum: " + System.DateTime.Today.ToString("yy/MM/dd", System.Globalization.CultureInfo.InvariantCulture) + SufCrLf;
                mSufCompleet = mSufCompleet + "#BESTEK" + SufCrLf;
                mSufCompleet = mSufCompleet + "#" + SufCrLf;
                mSufCompleet = mSufCompleet + "@ST_BEGIN:" + SufCrLf;
                mSufCompleet = mSufCompleet + SufVoltooid + SufCrLf;
                mSufCompleet = mSufCompleet + "@ST_END" + SufCrLf;
            }
            ZetKnoppen();
        }

        /// <summary>
        /// Pas de positie van de tabs aan, daar de volgende tekst is gebaseerd op tekst is &lt;code&gt;&lt;tab&gt;&lt;tekst&gt;
        /// </summary>
        private void ZetTab(int Indent, int HangingIndent, int TabPos)
        {
            // Sets the paragraph format at the caret in pixels, with one tab stop, so the text
            // that ZetTekst inserts next takes this layout.
            rtfBestek.SelectionIndent = Indent;
            rtfBestek.SelectionHangingIndent = HangingIndent;
            int[] Tabs = new int[] { TabPos };
            rtfBestek.SelectionTabs = Tabs;
        }

        /// <summary>
        /// Inserts Tekst at the caret. With the formatting button pushed, it picks a colour and
        /// rewrites the text; otherwise it inserts the text unchanged without colouring. StartPos
        /// records where the inserted text begins, so parts of it can be recoloured afterwards.
        /// </summary>
        private void ZetTekst(string Tekst, string Invul, string Schrap, int Vrijetekstpos, int Schraptekstpos, bool Titel, string Soort, bool Geselecteerd)
        {
            // Bestek samenstellen
            int StartPos;
            StartPos = rtfBestek.SelectionStart;

            if (tbbOpmaak.Pushed)
            {
                // Opmaak instellen
                if (Titel)
                {
                    if (Soort == "SP" && Geselecteerd == false)
                        rtfBestek.SelectionColor = Color.Gray;
                    else
                        rtfBestek.SelectionColor = Color.Black;
                }
                else if (Invul == "99")
                {
                    rtfBestek.SelectionColor = Color.Blue;
                }
                else if (Soort == "NOT")
                {
                    rtfBestek.SelectionColor = Color.CadetBlue;
                }
                else if (Schrap == "00")
                {
                    rtfBestek.SelectionColor = Color.DarkRed;
                }
                else
                {
                    rtfBestek.SelectionColor = Color.Red;
                }

                // Splits sentences onto their own lines. "ca." is swapped for "ca$" during the ".
                // " replacement, so "ca. 5 m. Ander" becomes "ca. 5 m.\nAnder" and not a break
                // after "ca.".
                Tekst = Tekst.Replace(". \n", ".\n");
                Tekst = Tekst.Replace("ca.", "ca$");
                Tekst = Tekst.Replace(". ", ".\n");
                Tekst = Tekst.Replace("ca$", "ca.");
                // A doubled final newline is cut to one, '#' markers are removed and
                // newline-space-newline runs collapse to one newline.
                if (Tekst.EndsWith("\n\n"))
                    Tekst = Tekst.Substring(0, Tekst.Length - 1);
                Tekst = Tekst.Replace("#", "");
                Tekst = Tekst.Replace("\n \n", "\n");
                
                rtfBestek.SelectedText = Tekst;

                // For non-note lines with Schrap other than "00", the part from Vrijetekstpos to
                // the end turns green and the first Schraptekstpos characters turn dark red. 999
                // or 0 means that part has no colouring.
                if (Schrap != "00" && Soort != "NOT")
                    if (Vrijetekstpos != 999)
                    {
                        int EindePos = rtfBestek.SelectionStart;
                        rtfBestek.SelectionStart = StartPos + Vrijetekstpos;
                        rtfBestek.SelectionLength = EindePos - rtfBestek.SelectionStart;
                        rtfBestek.SelectionColor = Color.ForestGreen;
                        // Moves the caret back to the end of the inserted text, so the next ZetTab
                        // and ZetTekst calls continue after it and do not overwrite the selection.
                        rtfBestek.SelectionStart = EindePos;

                        if (Schraptekstpos > 0 && Schraptekstpos != 999)
                        {
                            rtfBestek.SelectionStart = StartPos;
                            rtfBestek.SelectionLength = Schraptekstpos;
                            rtfBestek.SelectionColor = Color.DarkRed;
                            rtfBestek.SelectionStart = EindePos;
                        }
                    }
                    else if (Schraptekstpos > 0 && Schraptekstpos != 999)
                    {
                        int EindePos = rtfBestek.SelectionStart;
                        rtfBestek.SelectionStart = StartPos;
                        rtfBestek.SelectionLength = Schraptekstpos;
                        rtfBestek.SelectionColor = Color.DarkRed;
                        rtfBestek.SelectionStart = EindePos;
                    }
            }
            else
            {
                // Tekst tonen
                rtfBestek.SelectedText = Tekst;
            }
        }

        /// <summary>
        /// Stuur de inhoud zonder overbodige teksten door naar Woordpoort.
        /// </summary>
        private void SufNaarWoordpoort()
        {
            // Nothing happens when there is no export text. The text goes on the clipboard first,
            // because the invoked method imports from the clipboard. If the ProgID is not
            // registered, the method stops after the clipboard step.
            if (mSufCompleet.Length == 0)
                return;

            // Beschikbaar maken via klembord
            Clipboard.SetData(DataFormats.Text, mSufCompleet);

            // Aanroepen Woordpoort
            System.Type WoordpoortObj = System.Type.GetTypeFromProgID("WoordPoort.Applicatie");
            if (WoordpoortObj == null)
                return;
            // The COM object is created and its method is called by late binding through
            // reflection, so no compile-time reference to that application is needed.
            object appObj = Activator.CreateInstance(WoordpoortObj);

            if (appObj != null)
                WoordpoortObj.InvokeMember("KlembordSUFImporteren", BindingFlags.InvokeMethod, null, appObj, null);
        }

        /// <summary>
        /// Zet de inhoud zonder overbodige teksten op het klembord.
        /// </summary>
        private void SufNaarKlembord()
        {
            if (mSufCompleet.Length == 0)
                return;

            // Beschikbaar maken via klembord
            Clipboard.SetData(DataFormats.Text, mSufCompleet);
        }

        /// <summary>
        /// Export and copy buttons are enabled exactly when an export text exists; Refresh repaints
        /// the toolbar so the change shows at once.
        /// </summary>
        private void ZetKnoppen()
        {
            tbbWoordpoort.Enabled = (mSufCompleet.Length > 0);
            tbbKopieren.Enabled = (mSufCompleet.Length > 0);
            tbBestekViewer.Refresh();
        }

        /// <summary>
        /// The text box fills the client area below the toolbar, or the whole area when the toolbar
        /// is hidden.
        /// </summary>
        private void BestekViewer_Resize(object sender, EventArgs e)
        {
            if (tbBestekViewer.Visible)
                rtfBestek.SetBounds(0, tbBestekViewer.Height, this.ClientRectangle.Width, this.ClientRectangle.Height - tbBestekViewer.Height);
            else
                rtfBestek.SetBounds(0, 0, this.ClientRectangle.Width, this.ClientRectangle.Height);
        }

        /// <summary>
        /// Each menu choice stores its factor in the field as well, so the next rebuild keeps it.
        /// </summary>
        private void mnuZoom100_Click(object sender, System.EventArgs e)
        {
		    ZoomFactor = 1;
            rtfBestek.ZoomFactor = ZoomFactor;
        }

        private void mnuZoom150_Click(object sender, System.EventArgs e)
        {
		    ZoomFactor = 1.5F;
            rtfBestek.ZoomFactor = ZoomFactor;
        }

        private void mnuZoom125_Click(object sender, System.EventArgs e)
        {
		    ZoomFactor = 1.25F;
            rtfBestek.ZoomFactor = ZoomFactor;
        }

        private void mnuZoom90_Click(object sender, System.EventArgs e)
        {
		    ZoomFactor = 0.9F;
            rtfBestek.ZoomFactor = ZoomFactor;
        }

        private void mnuZoom75_Click(object sender, System.EventArgs e)
        {
		    ZoomFactor = 0.76F;
            rtfBestek.ZoomFactor = ZoomFactor;
        }

        /// <summary>
        /// Hit-tests the zoom button by hand: its vertical extent and 22 pixels from its left edge.
        /// A right click zooms out by 0.1 while the zoom is above 0.7; any other button zooms in by
        /// 0.1 while it is below 1.6.
        /// </summary>
        private void tbBestekViewer_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
		    if(e.Y >= tbbZoom.Rectangle.Y)
		    if(e.Y <= tbbZoom.Rectangle.Y + tbbZoom.Rectangle.Height)
		    if(e.X >= tbbZoom.Rectangle.X)
		    if(e.X <= tbbZoom.Rectangle.X + 22)
		    {
			    if(e.Button == MouseButtons.Right)
			    {
				    if(ZoomFactor > 0.7)
				    {
					    ZoomFactor -= 0.1F;
                        rtfBestek.ZoomFactor = ZoomFactor;
				    }
			    }
			    else
			    {
				    if(ZoomFactor < 1.6)
				    {
					    ZoomFactor += 0.1F;
                        rtfBestek.ZoomFactor = ZoomFactor;
				    }
			    }
		    }
        }

        /// <summary>
        /// Dispatches on the button's Tag string. Toggling formatting flips Pushed and then
        /// rebuilds from the stored lines, because ZetTekst reads Pushed during insertion.
        /// </summary>
        private void tbBestekViewer_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
        {
		    if(e.Button.Tag.ToString() == "Opmaak")
		    {
			    e.Button.Pushed = !e.Button.Pushed;
                ToonBestek(Regels);
		    }
		    else if(e.Button.Tag.ToString() == "Zoom")
		    {
		    }
		    else if(e.Button.Tag.ToString() == "Woordpoort")
		    {
			    SufNaarWoordpoort();
		    }
            else if (e.Button.Tag.ToString() == "Kopieren")
		    {
			    SufNaarKlembord();
		    }
        }

        private void rtfBestek_VisibleChanged(object sender, System.EventArgs e)
        {
		    // Keeps the button state in step with the export text whenever the text box changes
		    // visibility.
		    ZetKnoppen();        
        }

        private void rtfBestek_Click(object sender, System.EventArgs e)
        {
		    ZetKnoppen();
        }

        private void BestekViewer_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
		    ZetKnoppen();
        }

        /// <summary>
        /// Both export buttons start disabled until a rebuild produces export text.
        /// </summary>
        private void BestekViewer_Load(object sender, System.EventArgs e)
        {
		    tbbWoordpoort.Enabled = false;
		    tbbKopieren.Enabled = false;
            rtfBestek.BorderStyle = BorderStyle.None;
        }

        /// <summary>
        /// Export text of the last rebuild; empty when that rebuild produced no export lines.
        /// </summary>
        public string Suftekst
        {
            get { return mSufCompleet; }
        }

        /// <summary>
        /// The Resize handler places the text box according to this flag: below the toolbar when it
        /// is visible, over the whole area when it is not.
        /// </summary>
        public bool ToolBarVisible
        {
            get 
            {
                return tbBestekViewer.Visible;
            }
            set
            {
                tbBestekViewer.Visible = value;
            }
        }
    }
}
