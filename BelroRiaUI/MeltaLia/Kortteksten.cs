/*
 * A WinForms user control lets the user browse and search a catalogue and pick an entry, which it
 * hands back to the parent form through its RetValue fields before hiding that form. The upper tab
 * control has three pages. The first is a tree of numbered groups that fills lazily from
 * Catalogus.SnkAlg as nodes expand. The second is a search page that searches either keyword
 * records from SnkAlg or the Tekst and Groepen tables over OleDb. The third is a box for typing a
 * six-character code. Selecting a node in either upper tree rebuilds the lower tvInhoud tree
 * through KorttekstInhoud, and tvInhoud in turn expands lazily into VariantenTonen and TekstTonen.
 * Nodes carry their state in Tag strings: either "K" plus a numeric code or "XML" plus a file
 * path. Both the prefix and the length of the Tag decide what gets loaded or returned.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using EldaRio;
using System.Data.OleDb;
using LorsaLin;
using DhDocument;
using BelroRia;
using BelroRiaUI;

namespace MeltaLia
    {
      /// <summary>
      /// User control hosted by frmCatalogus. Set frmParent and call ZetKortteksten before showing
      /// it, so that the group tree has content and choices can be returned.
      /// </summary>
      public class Kortteksten : System.Windows.Forms.UserControl
      {
        /// <summary>
        /// Shared icon list for all three trees. Expand and collapse handlers swap indices 0 and 1
        /// on folder nodes, index 2 marks leaf nodes that keep their icon, and TekstTonen uses
        /// index 7.
        /// </summary>
        internal System.Windows.Forms.ImageList imlTreeview;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Receives RetValue, RetValue2 and RetValue3 when a choice is made and is then hidden.
        /// PostGekozen does nothing while this field is null.
        /// </summary>
        public BelroRiaUI.frmCatalogus frmParent;
        /// <summary>
        /// Lower detail tree. KorttekstInhoud rebuilds it for the node selected in the upper trees.
        /// </summary>
        internal TreeView tvInhoud;
        private TabControl tabCatalogus;
        private TabPage tpKortteksten;
        internal TreeView tvKortteksten;
        private TabPage tpZoeken;
        internal TreeView tvZoeken;
        private Button cmdZoeken;
        private ComboBox cboZoekGebied;
        private TextBox txtZoeken;
        private Label label2;
        private Label label1;
        /// <summary>
        /// Set once ZetKortteksten has filled tvKortteksten, so later calls keep the existing tree
        /// and only return the version.
        /// </summary>
        private bool Ingelezen = false;
        private TabPage tpVrij;
        private Button cmdToevoegen;
        private TextBox txtPost;
        private Label lblPost;

        // Deze variabele is ingevoerd omdat na het expanden van een node er eigenlijk een keuze gemaakt wordt,
        // maar op een of andere manier opent het daarna ook direct de node in catalogus. Er moet dus gewacht worden
        // tot dat deze afgelopen is.
        private bool IgnoreEvent = false;

        public Kortteksten()
        {
          InitializeComponent ();
        }

        protected override void Dispose( bool disposing )
        {
          if ( disposing && components != null ) 
          {
            components.Dispose ();
          }
          base.Dispose( disposing );
        }

        /// <summary>
        /// Designer layout. The two upper trees share treeView_BeforeExpand, while tvInhoud has its
        /// own tvInhoud_BeforeExpand because its Tags follow a different scheme.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Kortteksten));
            this.imlTreeview = new System.Windows.Forms.ImageList(this.components);
            this.tvInhoud = new System.Windows.Forms.TreeView();
            this.tabCatalogus = new System.Windows.Forms.TabControl();
            this.tpKortteksten = new System.Windows.Forms.TabPage();
            this.tvKortteksten = new System.Windows.Forms.TreeView();
            this.tpZoeken = new System.Windows.Forms.TabPage();
            this.tvZoeken = new System.Windows.Forms.TreeView();
            this.cmdZoeken = new System.Windows.Forms.Button();
            this.cboZoekGebied = new System.Windows.Forms.ComboBox();
            this.txtZoeken = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.tpVrij = new System.Windows.Forms.TabPage();
            this.cmdToevoegen = new System.Windows.Forms.Button();
            this.txtPost = new System.Windows.Forms.TextBox();
            this.lblPost = new System.Windows.Forms.Label();
            this.tabCatalogus.SuspendLayout();
            this.tpKortteksten.SuspendLayout();
            this.tpZoeken.SuspendLayout();
            this.tpVrij.SuspendLayout();
            this.SuspendLayout();
            // 
            // imlTreeview
            // 
            this.imlTreeview.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imlTreeview.ImageStream")));
            this.imlTreeview.TransparentColor = System.Drawing.Color.Transparent;
            this.imlTreeview.Images.SetKeyName(0, "TreeFolder.bmp");
            this.imlTreeview.Images.SetKeyName(1, "TreeOpen.bmp");
            this.imlTreeview.Images.SetKeyName(2, "Leaf.bmp");
            this.imlTreeview.Images.SetKeyName(3, "");
            this.imlTreeview.Images.SetKeyName(4, "");
            this.imlTreeview.Images.SetKeyName(5, "");
            this.imlTreeview.Images.SetKeyName(6, "");
            this.imlTreeview.Images.SetKeyName(7, "");
            this.imlTreeview.Images.SetKeyName(8, "");
            this.imlTreeview.Images.SetKeyName(9, "");
            this.imlTreeview.Images.SetKeyName(10, "");
            this.imlTreeview.Images.SetKeyName(11, "folder_closed_xp.bmp");
            this.imlTreeview.Images.SetKeyName(12, "folder_open_xp.bmp");
            this.imlTreeview.Images.SetKeyName(13, "Leaf.bmp");
            // 
            // tvInhoud
            // 
            this.tvInhoud.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tvInhoud.ImageIndex = 0;
            this.tvInhoud.ImageList = this.imlTreeview;
            this.tvInhoud.Location = new System.Drawing.Point(8, 216);
            this.tvInhoud.Name = "tvInhoud";
            this.tvInhoud.SelectedImageIndex = 0;
            this.tvInhoud.ShowLines = false;
            this.tvInhoud.Size = new System.Drawing.Size(352, 144);
            this.tvInhoud.TabIndex = 27;
            this.tvInhoud.AfterCollapse += new System.Windows.Forms.TreeViewEventHandler(this.treeView_AfterCollaps);
            this.tvInhoud.BeforeExpand += new System.Windows.Forms.TreeViewCancelEventHandler(this.tvInhoud_BeforeExpand);
            this.tvInhoud.AfterExpand += new System.Windows.Forms.TreeViewEventHandler(this.treeView_AfterExpand);
            // 
            // tabCatalogus
            // 
            this.tabCatalogus.Controls.Add(this.tpKortteksten);
            this.tabCatalogus.Controls.Add(this.tpZoeken);
            this.tabCatalogus.Controls.Add(this.tpVrij);
            this.tabCatalogus.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tabCatalogus.Location = new System.Drawing.Point(8, 32);
            this.tabCatalogus.Name = "tabCatalogus";
            this.tabCatalogus.SelectedIndex = 0;
            this.tabCatalogus.Size = new System.Drawing.Size(368, 208);
            this.tabCatalogus.TabIndex = 31;
            this.tabCatalogus.SelectedIndexChanged += new System.EventHandler(this.tabCatalogus_SelectedIndexChanged);
            // 
            // tpKortteksten
            // 
            this.tpKortteksten.Controls.Add(this.tvKortteksten);
            this.tpKortteksten.Location = new System.Drawing.Point(4, 22);
            this.tpKortteksten.Name = "tpKortteksten";
            this.tpKortteksten.Size = new System.Drawing.Size(360, 182);
            this.tpKortteksten.TabIndex = 0;
            this.tpKortteksten.Text = "Kortteksten";
            this.tpKortteksten.UseVisualStyleBackColor = true;
            this.tpKortteksten.Resize += new System.EventHandler(this.tpKortteksten_Resize);
            // 
            // tvKortteksten
            // 
            this.tvKortteksten.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tvKortteksten.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tvKortteksten.ImageIndex = 0;
            this.tvKortteksten.ImageList = this.imlTreeview;
            this.tvKortteksten.Location = new System.Drawing.Point(8, 0);
            this.tvKortteksten.Name = "tvKortteksten";
            this.tvKortteksten.SelectedImageIndex = 0;
            this.tvKortteksten.ShowLines = false;
            this.tvKortteksten.Size = new System.Drawing.Size(352, 176);
            this.tvKortteksten.TabIndex = 23;
            this.tvKortteksten.AfterCollapse += new System.Windows.Forms.TreeViewEventHandler(this.treeView_AfterCollaps);
            this.tvKortteksten.BeforeExpand += new System.Windows.Forms.TreeViewCancelEventHandler(this.treeView_BeforeExpand);
            this.tvKortteksten.AfterExpand += new System.Windows.Forms.TreeViewEventHandler(this.treeView_AfterExpand);
            this.tvKortteksten.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeView_AfterSelect);
            this.tvKortteksten.DoubleClick += new System.EventHandler(this.tvKortteksten_DoubleClick);
            this.tvKortteksten.KeyDown += new System.Windows.Forms.KeyEventHandler(this.tvKortteksten_KeyDown);
            // 
            // tpZoeken
            // 
            this.tpZoeken.Controls.Add(this.tvZoeken);
            this.tpZoeken.Controls.Add(this.cmdZoeken);
            this.tpZoeken.Controls.Add(this.cboZoekGebied);
            this.tpZoeken.Controls.Add(this.txtZoeken);
            this.tpZoeken.Controls.Add(this.label2);
            this.tpZoeken.Controls.Add(this.label1);
            this.tpZoeken.Location = new System.Drawing.Point(4, 22);
            this.tpZoeken.Name = "tpZoeken";
            this.tpZoeken.Size = new System.Drawing.Size(360, 182);
            this.tpZoeken.TabIndex = 1;
            this.tpZoeken.Text = "Zoeken";
            this.tpZoeken.UseVisualStyleBackColor = true;
            this.tpZoeken.Resize += new System.EventHandler(this.tpZoeken_Resize);
            // 
            // tvZoeken
            // 
            this.tvZoeken.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tvZoeken.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tvZoeken.HideSelection = false;
            this.tvZoeken.ImageIndex = 0;
            this.tvZoeken.ImageList = this.imlTreeview;
            this.tvZoeken.Location = new System.Drawing.Point(8, 56);
            this.tvZoeken.Name = "tvZoeken";
            this.tvZoeken.SelectedImageIndex = 0;
            this.tvZoeken.Size = new System.Drawing.Size(392, 120);
            this.tvZoeken.TabIndex = 33;
            this.tvZoeken.AfterCollapse += new System.Windows.Forms.TreeViewEventHandler(this.treeView_AfterCollaps);
            this.tvZoeken.BeforeExpand += new System.Windows.Forms.TreeViewCancelEventHandler(this.treeView_BeforeExpand);
            this.tvZoeken.AfterExpand += new System.Windows.Forms.TreeViewEventHandler(this.treeView_AfterExpand);
            this.tvZoeken.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeView_AfterSelect);
            this.tvZoeken.DoubleClick += new System.EventHandler(this.tvZoeken_DoubleClick);
            this.tvZoeken.KeyDown += new System.Windows.Forms.KeyEventHandler(this.tvZoeken_KeyDown);
            // 
            // cmdZoeken
            // 
            this.cmdZoeken.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cmdZoeken.Location = new System.Drawing.Point(208, 8);
            this.cmdZoeken.Name = "cmdZoeken";
            this.cmdZoeken.Size = new System.Drawing.Size(80, 21);
            this.cmdZoeken.TabIndex = 32;
            this.cmdZoeken.Text = "Zoeken";
            this.cmdZoeken.Click += new System.EventHandler(this.cmdZoeken_Click);
            // 
            // cboZoekGebied
            // 
            this.cboZoekGebied.DisplayMember = "1";
            this.cboZoekGebied.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboZoekGebied.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cboZoekGebied.Items.AddRange(new object[] {
            "Trefwoorden",
            "Hele catalogus",
            "Fabrikantteksten"});
            this.cboZoekGebied.Location = new System.Drawing.Point(88, 32);
            this.cboZoekGebied.Name = "cboZoekGebied";
            this.cboZoekGebied.Size = new System.Drawing.Size(112, 21);
            this.cboZoekGebied.TabIndex = 31;
            // 
            // txtZoeken
            // 
            this.txtZoeken.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtZoeken.Location = new System.Drawing.Point(88, 8);
            this.txtZoeken.Name = "txtZoeken";
            this.txtZoeken.Size = new System.Drawing.Size(112, 21);
            this.txtZoeken.TabIndex = 30;
            this.txtZoeken.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtZoeken_KeyDown);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.Location = new System.Drawing.Point(8, 32);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(66, 13);
            this.label2.TabIndex = 29;
            this.label2.Text = "Zoekgebied:";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(8, 8);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(71, 13);
            this.label1.TabIndex = 28;
            this.label1.Text = "Zoeken naar:";
            // 
            // tpVrij
            // 
            this.tpVrij.Controls.Add(this.cmdToevoegen);
            this.tpVrij.Controls.Add(this.txtPost);
            this.tpVrij.Controls.Add(this.lblPost);
            this.tpVrij.Location = new System.Drawing.Point(4, 22);
            this.tpVrij.Name = "tpVrij";
            this.tpVrij.Size = new System.Drawing.Size(360, 182);
            this.tpVrij.TabIndex = 2;
            this.tpVrij.Text = "Vrije post";
            this.tpVrij.UseVisualStyleBackColor = true;
            // 
            // cmdToevoegen
            // 
            this.cmdToevoegen.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cmdToevoegen.Location = new System.Drawing.Point(136, 8);
            this.cmdToevoegen.Name = "cmdToevoegen";
            this.cmdToevoegen.Size = new System.Drawing.Size(80, 22);
            this.cmdToevoegen.TabIndex = 33;
            this.cmdToevoegen.Text = "Toevoegen";
            this.cmdToevoegen.Click += new System.EventHandler(this.cmdToevoegen_Click);
            // 
            // txtPost
            // 
            this.txtPost.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtPost.Location = new System.Drawing.Point(72, 8);
            this.txtPost.MaxLength = 6;
            this.txtPost.Name = "txtPost";
            this.txtPost.Size = new System.Drawing.Size(56, 21);
            this.txtPost.TabIndex = 32;
            this.txtPost.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtPost_KeyDown);
            // 
            // lblPost
            // 
            this.lblPost.AutoSize = true;
            this.lblPost.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblPost.Location = new System.Drawing.Point(4, 12);
            this.lblPost.Name = "lblPost";
            this.lblPost.Size = new System.Drawing.Size(64, 13);
            this.lblPost.TabIndex = 31;
            this.lblPost.Text = "(Vrije) post:";
            // 
            // Kortteksten
            // 
            this.Controls.Add(this.tabCatalogus);
            this.Controls.Add(this.tvInhoud);
            this.Name = "Kortteksten";
            this.Size = new System.Drawing.Size(384, 384);
            this.Load += new System.EventHandler(this.Kortteksten_Load);
            this.Resize += new System.EventHandler(this.Kortteksten_Resize);
            this.tabCatalogus.ResumeLayout(false);
            this.tpKortteksten.ResumeLayout(false);
            this.tpZoeken.ResumeLayout(false);
            this.tpZoeken.PerformLayout();
            this.tpVrij.ResumeLayout(false);
            this.tpVrij.PerformLayout();
            this.ResumeLayout(false);

        }

        private void Kortteksten_Load(object sender, System.EventArgs e)
        {
          // Defaults the search area to the first item, "Trefwoorden", so that cmdZoeken_Click
          // always finds a SelectedItem to compare.
          if (cboZoekGebied.SelectedItem == null)
            cboZoekGebied.SelectedItem = cboZoekGebied.Items[0];
        }

        private void Kortteksten_Resize(object sender, System.EventArgs e)
        {
          // The tab control gets about two thirds of the height and tvInhoud the rest. For
          // example, a client height of 384 gives Hoogte 253, a tab control 250 high at top 2, and
          // tvInhoud starting at 256 and 128 high.
          int Hoogte = (int)(this.ClientRectangle.Height * 0.66);
          tabCatalogus.SetBounds(2, 2, this.ClientRectangle.Width - 4, Hoogte - 3);
          tvInhoud.SetBounds(0, tabCatalogus.Top + tabCatalogus.Height + 4, this.ClientRectangle.Width,
            this.ClientRectangle.Height - (tabCatalogus.Top + tabCatalogus.Height + 4));
        }

        private void tvKortteksten_DoubleClick(object sender, System.EventArgs e)
        {
          PostGekozen(tvKortteksten.SelectedNode);
        }

        private void treeView_AfterCollaps(object sender, TreeViewEventArgs e)
        {
          // Leaf nodes (image 2) keep their icon. Every other node switches back to the
          // closed-folder image.
          if (e.Node.ImageIndex != 2)
          {
            e.Node.SelectedImageIndex = 0;
            e.Node.ImageIndex = 0;
          }
        }

        private void treeView_AfterExpand(object sender, TreeViewEventArgs e)
        {
          if (e.Node.ImageIndex != 2)
          {
            e.Node.SelectedImageIndex = 1;
            e.Node.ImageIndex = 1;
          }
        }

        private void treeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
          if (e.Node == null || e.Node.Tag == null)
            return;
          // Substring(1) strips "K" from code Tags but leaves "ML" plus the path from "XML" Tags,
          // and KorttekstInhoud recognises that "ML" prefix as a file node.
          if (e.Node.Tag.ToString().StartsWith("K") || e.Node.Tag.ToString().StartsWith("XML"))
          {
            KorttekstInhoud(e.Node.Tag.ToString().Substring(1), e.Node);
            txtPost.Text = "";
            // Only a "K" plus six-character Tag fills txtPost, so Return or Toevoegen can return
            // it directly. For example, Tag "K123456" puts "123456" in the box.
            if (e.Node.Tag.ToString().Length == 7)
              txtPost.Text = e.Node.Tag.ToString().Substring(1);
          }
        }

        private void cmdToevoegen_Click (object sender, System.EventArgs e)
        {
          // Accepts exactly six characters, matching txtPost.MaxLength. Shorter input is ignored
          // without a message.
          if (txtPost.Text.Length == 6)
          {
            frmParent.RetValue = txtPost.Text;
            frmParent.RetValue2 = "";
            frmParent.Hide();
          }
        }

        private void tvKortteksten_KeyDown(object sender, KeyEventArgs e)
        {
          if (e.KeyCode == Keys.Return)
          {
            // Return returns the prefilled code when txtPost holds six characters. Otherwise it
            // toggles the selected node open or closed.
            if (txtPost.Text.Length == 6)
              cmdToevoegen_Click(sender, new System.EventArgs());
            else if (tvKortteksten.SelectedNode.IsExpanded)
              tvKortteksten.SelectedNode.Collapse();
            else
              tvKortteksten.SelectedNode.Expand();
          }
          else if (e.KeyCode == Keys.Escape)
          {
            // Escape clears the return values before hiding, which tells the parent form that
            // nothing was chosen.
            frmParent.RetValue = "";
            frmParent.RetValue2 = "";
            frmParent.Hide();
          }
        }

        private void txtPost_KeyDown(object sender, KeyEventArgs e)
        {
          if (e.KeyCode == Keys.Return)
            cmdToevoegen_Click(sender, new System.EventArgs());
        }

        /// <summary>
        /// Fills the top level of tvKortteksten once per control and returns Catalogus.GeefVersie()
        /// on both paths. Each pass asks SnkAlg for "01" plus the current number, reads the next
        /// existing number from the first two characters of Data[1], and stops when those read
        /// "--".
        /// </summary>
        public string ZetKortteksten()
        {
          if (Ingelezen)
            return Catalogus.GeefVersie();
          
          Cursor.Current = Cursors.WaitCursor;
          tvKortteksten.SuspendLayout();
          tvKortteksten.Nodes.Clear();
          // The counter runs as a two-digit string. For example, a returned "09" adds node K09,
          // then becomes 10 and the next request uses "10". A value like 4 is padded back to "04".
          string KortteksteNr = "00";
          do
          {
            string[] Data = BelroRia.Catalogus.SnkAlg(15, "01" + KortteksteNr, 2, 1, "");
            
            KortteksteNr = Data[1].Substring(0, 2);
            if (KortteksteNr != "--")
            {
                TreeNode nod1 = tvKortteksten.Nodes.Add(KortteksteNr + "   " + Data[1].Substring(12));
                nod1.Tag = "K" + KortteksteNr;
                nod1.ImageIndex = 0;
                nod1.SelectedImageIndex = 0;
                // An empty placeholder child makes the expand arrow appear, and
                // treeView_BeforeExpand replaces it with the real subgroups.
                nod1.Nodes.Add("");
                KortteksteNr = Convert.ToString(Convert.ToInt16(KortteksteNr) + 1);
                KortteksteNr = KortteksteNr.PadLeft(2, '0');
            }
          }
          while (KortteksteNr != "--");
          Ingelezen = true;
          tvKortteksten.ResumeLayout();
          return Catalogus.GeefVersie();
        }

        /// <summary>
        /// Rebuilds tvInhoud for one Post string. "ML" plus a path shows the stored document lines
        /// for the code that the file node belongs to, while plain codes of length 2, 4 or 6 show
        /// subgroups, records or specifications. Any other length, including the empty string sent
        /// when no node is selected, leaves the tree empty.
        /// </summary>
        private void KorttekstInhoud(string Post, TreeNode Node)
        {
          Cursor.Current = Cursors.WaitCursor;
          tvInhoud.Nodes.Clear();
          if (Post.StartsWith("ML"))
          { // Moederbestand
            if (DhBestandsSysteem.BestandBestaat(Post.Substring(2)))
            {
              BelroRiaDocument doc = new BelroRiaDocument();
              doc.ForceerBestandsNaam(Post.Substring(2));
              DhResultaat Resultaat = doc.Lezen();
              if (!Resultaat.Resultaat)
                MessageBox.Show(Resultaat.Melding);
              DhBestekRegels AktRegels = (doc.Inhoud as DhBestekRegels);
              string BijPost = "";
              // File nodes are blue siblings placed after their code node, so walking back over
              // previous siblings until one is not blue finds the code that the file belongs to.
              TreeNode nto = Node.PrevNode;
              do
              {
                if (nto.ForeColor != Color.Blue)
                {
                  BijPost = nto.Tag.ToString().Substring(1);
                  break;
                }
                else
                  nto = nto.PrevNode;
              }
              while (BijPost.Length == 0);

              TreeNode nod1 = null, nod2 = null, Node1 = null;
              foreach (DhBestekRegel AktRegel in AktRegels)
              {
                // Keeps only lines whose first six Post characters equal that code, and skips
                // lines of Soort "KT".
                if (AktRegel.Post.Length > 0 && AktRegel.Post.Substring(0, 6).CompareTo(BijPost) == 0 && AktRegel.Soort.CompareTo("KT") != 0)
                {
                  // An unselected SP line starts a new gray top-level node. A selected SP line
                  // becomes a child of the latest such node, which is then expanded.
                  if (AktRegel.Soort == "SP")
                  {
                    if (!AktRegel.Geselecteerd)
                    {
                      nod1 = tvInhoud.Nodes.Add(AktRegel.Code + "  " + AktRegel.Tekst);
                      nod1.ImageIndex = 0;
                      nod1.SelectedImageIndex = 0;
                      nod1.ForeColor = Color.Gray;
                    }
                    else
                    {
                      nod2 = nod1.Nodes.Add(AktRegel.Code + "  " + AktRegel.Tekst);
                      nod2.ImageIndex = 0;
                      nod2.SelectedImageIndex = 0;
                      nod1.Expand();
                    }
                  }
                  else if (AktRegel.Soort == "BD")
                  {
                    nod2 = tvInhoud.Nodes.Add(AktRegel.Code + "  " + AktRegel.Tekst);
                    nod2.ImageIndex = 0;
                    nod2.SelectedImageIndex = 0;
                  }
                  else if (AktRegel.Soort == "SPT" || AktRegel.Soort == "BDT")
                  {
                    // SPT and BDT lines attach under the last SP or BD node kept in nod2. A
                    // selected line with Schrap other than "00" gets a "-" prefix in green. An
                    // unselected line with Schrap gets a backslash prefix in gray. A line with
                    // Schrap "00" gets a space prefix, in blue when Invul is "99" and dark red
                    // otherwise.
                    if (AktRegel.Geselecteerd && AktRegel.Schrap != "00")
                    {
                      Node1 = nod2.Nodes.Add("-" + AktRegel.Tekst);
                      Node1.ForeColor = Color.ForestGreen;
                    }
                    else if (AktRegel.Schrap != "00")
                    {
                      Node1 = nod2.Nodes.Add("\\" + AktRegel.Tekst);
                      Node1.ForeColor = Color.Gray;
                    }
                    else
                    {
                      Node1 = nod2.Nodes.Add(" " + AktRegel.Tekst);
                      if (AktRegel.Invul == "99")
                        Node1.ForeColor = Color.Blue;
                      else
                        Node1.ForeColor = Color.DarkRed;
                    }
                    nod2.Expand();
                  }
                }
              }
            }
          }
          else
          {
            switch (Post.Length)
            {
              // Uses the same "--"-terminated counting loop as ZetKortteksten, but reads Data[2]
              // and labels each node as "Post.NN".
              case 2: // Weergeven Kortteksten
                tvInhoud.ShowRootLines = false;
                tvInhoud.ShowLines = false;
                tvInhoud.ImageList = null;
                string KorttekstNr = "00";
                do
                {
                  string[] Data = BelroRia.Catalogus.SnkAlg(15, "01" + Post + KorttekstNr, 2, 1, "");
                  KorttekstNr = Data[2].Substring(0, 2);
                  if (KorttekstNr != "--")
                  {
                      TreeNode nod1 = tvInhoud.Nodes.Add(Post + "." + KorttekstNr + "   " + Data[2].Substring(12));
                      nod1.Tag = "K" + Post + KorttekstNr;
                      KorttekstNr = Convert.ToString(Convert.ToInt16(KorttekstNr) + 1);
                      KorttekstNr = KorttekstNr.PadLeft(2, '0');
                  }
                }
                while (KorttekstNr != "--");
                break; 
              case 4: // Moederbestanden
                tvInhoud.ShowRootLines = false;
                tvInhoud.ShowLines = false;
                tvInhoud.ImageList = null;
                // When the third character of Post is "0", the records come from the first SnkAlg
                // call and the title starts at offset 18; otherwise they come from the second call
                // with the title at offset 38. For example, a record whose characters 2 to 7 are
                // "123456" is labelled "12.34.56" plus the title and tagged "K123456".
                if (Post.Substring(2, 1) == "0")
                {
                    string[] Data = BelroRia.Catalogus.SnkAlg(2, "01" + Post, 2, 100, "");
                    for (int vi = 0; vi <= Data.GetLength(0) - 1; vi++)
                        tvInhoud.Nodes.Add(Data[vi].Substring(2, 2) + "." + Data[vi].Substring(4, 2) + "." + Data[vi].Substring(6, 2) + "   " +
                            Data[vi].Substring(18)).Tag = ("K" + Data[vi].Substring(2, 6));
                }
                else
                {
                    string[] Data = BelroRia.Catalogus.SnkAlg(1, "01" + Post, 2, 100, "");
                    for (int vi = 0; vi <= Data.GetLength(0) - 1; vi++)
                        tvInhoud.Nodes.Add(Data[vi].Substring(2, 2) + "." + Data[vi].Substring(4, 2) + "." + Data[vi].Substring(6, 2) + "   " +
                            Data[vi].Substring(38)).Tag = ("K" + Data[vi].Substring(2, 6));
                }
                break;
              case 6: // Specificaties
                tvInhoud.ShowRootLines = true;
                tvInhoud.ShowLines = false;
                string[] Dat;
                if (Post.Substring(2, 1) == "0")
                    Dat = BelroRia.Catalogus.SnkAlg(2, "01" + Post, 2, 1, "");
                else
                    Dat = BelroRia.Catalogus.SnkAlg(1, "01" + Post, 2, 1, "");
                // Continues only when at least one record came back. Characters 8 to 10 of that
                // record then key the follow-up queries.
                if (Dat.GetUpperBound(0) >= 0)
                {
                  string BbNr = Dat[0].Substring(8, 3);
                  TreeNode nod4 = tvInhoud.Nodes.Add("Specificaties");
                  nod4.ImageIndex = 0;
                  nod4.SelectedImageIndex = 0;
                  nod4.ForeColor = Color.DarkRed;
                  Dat = BelroRia.Catalogus.SnkAlg(3, "01" + Post + BbNr, 2, 10, "");
                  for (int vi = 0; vi <= Dat.GetLength(0) - 1; vi++)
                  {
                    // Posts whose third character is "0" get plain specification lines with no
                    // Tag, so those lines cannot expand. Other posts get a 7-character Tag and a
                    // placeholder, which tvInhoud_BeforeExpand then sends to VariantenTonen.
                    if (Post.Substring(2, 1) == "0")
                      nod4.Nodes.Add(Dat[vi].Substring(0, 2) + ".  " + Dat[vi].Substring(25) + "  (" + BelroRia.Catalogus.Variantnr(Dat[vi].Substring(2, 13)) + ")");
                    else
                    {
                      TreeNode nod5 = nod4.Nodes.Add(Dat[vi].Substring(1, 1) + ".  " + Dat[vi].Substring(9) + "  (" + Dat[vi].Substring(2, 7) + ")");
                      nod5.Tag = Dat[vi].Substring(2, 7);
                      nod5.Nodes.Add("");
                    }
                  }
                  nod4.Expand();
                  // The Bouwdelen group is added only for posts whose third character is not "0".
                  if (Post.Substring(2, 1) != "0")
                  {
                    nod4 = tvInhoud.Nodes.Add("Bouwdelen");
                    nod4.ImageIndex = 0;
                    nod4.SelectedImageIndex = 0;
                    nod4.ForeColor = Color.DarkRed;
                    Dat = BelroRia.Catalogus.SnkAlg(4, "01" + Post + BbNr, 2, 100, "");
                    for (int vi = 0; vi <= Dat.GetLength(0) - 1; vi++)
                    {
                      TreeNode nod5 = nod4.Nodes.Add(Dat[vi].Substring(7) + "  (" + Dat[vi].Substring(0, 7) + ")");
                      nod5.Tag = Dat[vi].Substring(0, 7);
                      nod5.Nodes.Add("");
                    }
                    nod4.Expand();
                  }
                }
                break;
              default:
                break;
            }
          }
          // Selecting the first node, when any exist, gives keyboard users a starting point in the
          // rebuilt tree.
          if (tvInhoud.Nodes.Count > 0)
            tvInhoud.SelectedNode = tvInhoud.Nodes[0];
          Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// Replaces a node's children with variant nodes. The loop starts at index 1, so the first
        /// record is never shown, and records with "X00" at characters 10 to 12 are skipped. Each
        /// node gets a 16-character Tag and a placeholder, so expanding it leads to TekstTonen.
        /// </summary>
        private void VariantenTonen(TreeNode nod2, string Variant)
        {
          Cursor.Current = Cursors.WaitCursor;
          tvInhoud.SuspendLayout();
          nod2.Nodes.Clear();
          string[] Data = BelroRia.Catalogus.SnkAlg(5, Variant, 2, 1000, "");
          for (int vi = 1; vi <= Data.GetLength(0) - 1; vi++)
          {
            if (Data[vi].Substring(10, 3) != "X00")
            {
              string Omsch = Data[vi].Substring(23).Trim() + "  (." + Data[vi].Substring(7, 3) + "." + Data[vi].Substring(10, 3) + ")";
              TreeNode nod3 = nod2.Nodes.Add(Omsch);
              nod3.Tag = Data[vi].Substring(0, 16);
              nod3.Nodes.Add("");
            }
          }
          tvInhoud.ResumeLayout();
          Cursor.Current = Cursors.Default;
        }

        private void tpKortteksten_Resize(object sender, EventArgs e)
        {
          tvKortteksten.SetBounds(0, 0, tpKortteksten.ClientRectangle.Width, tpKortteksten.ClientRectangle.Height);
        }

        private void tpZoeken_Resize(object sender, EventArgs e)
        {
          // Keeps the results tree at its designer top below the search fields and stretches it
          // over the rest of the page.
          tvZoeken.SetBounds(0, tvZoeken.Location.Y, tpZoeken.ClientRectangle.Width,
            tpZoeken.ClientRectangle.Height - tvZoeken.Location.Y);
        }

        /// <summary>
        /// Rebuilds the results tree from txtZoeken. Input that is empty or only whitespace leaves
        /// the tree empty. Each result node is tagged with a 7-character code and given a
        /// placeholder, so expanding it lists the matching records through treeView_BeforeExpand.
        /// </summary>
        private void cmdZoeken_Click(object sender, EventArgs e)
        {
          tvZoeken.Nodes.Clear();
          if (txtZoeken.Text.Trim().Length == 0)
            return;
          if (cboZoekGebied.SelectedItem.ToString() == "Trefwoorden")
          {
            Cursor.Current = Cursors.WaitCursor;
            // Keyword records whose first character is "D" are skipped. The first seven characters
            // of each record become the Tag, and the rest becomes the uppercased label.
            string[] Data = BelroRia.Catalogus.SnkAlg(6, txtZoeken.Text, 2, 1001, "");
            for (int i = 0; i <= Data.GetLength(0) - 1; i++)
              if (Data[i].Substring(0, 1) != "D")
              {
                  string VarNr = Data[i].Substring(0, 7);
                  TreeNode nod = tvZoeken.Nodes.Add(Data[i].Substring(7).ToUpper() + " (" + VarNr + ")");
                  nod.Tag = VarNr;
                  nod.ImageIndex = 0;
                  nod.SelectedImageIndex = 0;
                  nod.Nodes.Add("");
              }
          }
          else
          {
            // Opens the catalogue connection first. If connectionwps is still null afterwards, the
            // search stops before the wait cursor is set.
            Catalogus.Openen();
            if (Catalogus.connectionwps == null)
              return;
            Cursor.Current = Cursors.WaitCursor;
            string Str = txtZoeken.Text.ToLower();
            using (OleDbDataAdapter Adapter = new OleDbDataAdapter("Select * From Tekst", Catalogus.connectionwps))
            {
              DataSet ds = new DataSet();
              Adapter.Fill(ds, "Tekst");

              DataTable tbl = ds.Tables[0];
              string PrevVarNr = "";
              foreach (DataRow row in tbl.Rows)
              {
                  // Matches case-insensitively anywhere in the text. For "Fabrikantteksten" the
                  // eleventh character of Variant must also be "f", while "Hele catalogus" accepts
                  // every matching row.
                  if (row["Tekst"].ToString().ToLower().IndexOf(Str) >= 0)
                      if (cboZoekGebied.SelectedItem.ToString() != "Fabrikantteksten" || 
                          (cboZoekGebied.SelectedItem.ToString().CompareTo("Fabrikantteksten") == 0
                          && row["Variant"].ToString().Substring(10, 1).CompareTo("f") == 0))
                      {
                          string VarNr = row["Variant"].ToString();
                          if (VarNr.Substring(0, 1).CompareTo("D") != 0)
                              if (VarNr.Substring(0, 7).CompareTo(PrevVarNr) != 0)
                              {
                                  PrevVarNr = VarNr.Substring(0, 7);
                                  using (OleDbDataAdapter Adapter2 = new OleDbDataAdapter("Select * From Groepen Where Variant = ?", Catalogus.connectionwps))
                                  {
                                      Adapter2.SelectCommand.Parameters.AddWithValue("?", PrevVarNr);
                                      DataSet ds2 = new DataSet();
                                      Adapter2.Fill(ds2, "Groepen");
                                      DataTable tbl2 = ds2.Tables[0];
                                      // A result node is added only when exactly one Groepen row
                                      // exists for the code. No match or several matches leave
                                      // that code out.
                                      if (tbl2.Rows.Count == 1)
                                      {
                                          DataRow row2 = tbl2.Rows[0];
                                          TreeNode nod = tvZoeken.Nodes.Add(row2["Tekst"].ToString().ToUpper() + " (" + PrevVarNr + ")");
                                          nod.Tag = PrevVarNr;
                                          nod.ImageIndex = 0;
                                          nod.SelectedImageIndex = 0;
                                          nod.Nodes.Add("");
                                      }
                                  }
                              }
                      }
                }
              }
            }
          // Moves focus to the results when there are any, so Return and Escape reach
          // tvZoeken_KeyDown.
          if (tvZoeken.Nodes.Count > 0)
            tvZoeken.Select();
          Cursor.Current = Cursors.Default;
        }

        private void txtZoeken_KeyDown(object sender, KeyEventArgs e)
        {
          if (e.KeyCode == Keys.Return)
            cmdZoeken_Click(sender, new EventArgs());
        }

        private void tvZoeken_DoubleClick(object sender, EventArgs e)
        {
          PostGekozen(tvZoeken.SelectedNode);
        }

        private void tvZoeken_KeyDown(object sender, KeyEventArgs e)
        {
          // Return behaves like a double-click. Escape cancels by clearing RetValue and hiding the
          // parent form.
          if (e.KeyCode == Keys.Return)
            tvZoeken_DoubleClick(sender, new EventArgs());
          else if (e.KeyCode == Keys.Escape)
          {
            frmParent.RetValue = "";
            frmParent.Hide();
          }
        }

        /// <summary>
        /// A 16-character Tag shows text lines, and any other string Tag shows variants. Nodes
        /// without a Tag, such as the Specificaties and Bouwdelen headers, expand without loading
        /// anything.
        /// </summary>
        private void tvInhoud_BeforeExpand(object sender, TreeViewCancelEventArgs e)
        {
          if (e.Node == null || e.Node.Tag == null)
            return;
          if (e.Node.Tag is string)
          {
            if (e.Node.Tag.ToString().Length == 16)
              TekstTonen(e.Node, e.Node.Tag.ToString());
            else
              VariantenTonen(e.Node, e.Node.Tag.ToString());
          }
        }

        /// <summary>
        /// Refreshes tvInhoud from the selected node of the newly shown tab, identifying the tab by
        /// its caption. The Vrije post tab leaves Node null, so tvInhoud is cleared through
        /// KorttekstInhoud("", null).
        /// </summary>
        private void tabCatalogus_SelectedIndexChanged(object sender, EventArgs e)
        {
          TreeNode Node = null;
          if (tabCatalogus.SelectedTab.Text == "Zoeken")
          {
            txtZoeken.Select();
            Node = tvZoeken.SelectedNode;
          }
          else if (tabCatalogus.SelectedTab.Text == "Vrije post")
          {
            txtPost.Text = "";
            txtPost.Select();
          }
          else
          {
            tvKortteksten.Select();
            Node = tvKortteksten.SelectedNode;
          }
          if (Node != null)
          {
            if (Node.Tag.ToString().StartsWith("K") || Node.Tag.ToString().StartsWith("XML"))
              KorttekstInhoud(Node.Tag.ToString().Substring(1), Node);
          }
          else
            KorttekstInhoud("", null);
        }

        /// <summary>
        /// Lazily fills nodes in both upper trees. Only Tag lengths 3, 5, 7 and 13 load anything,
        /// so file nodes with "XML" Tags are never expanded.
        /// </summary>
        private void treeView_BeforeExpand(object sender, TreeViewCancelEventArgs e)
        {
          if (IgnoreEvent)
          {
            return;
          }

          TreeNode nod = e.Node;
          if(nod.Tag.ToString().Length != 3
                  && nod.Tag.ToString().Length != 5
                  && nod.Tag.ToString().Length != 7
                  && nod.Tag.ToString().Length != 13)
          {
            return;
          }

          Cursor.Current = Cursors.WaitCursor;

          // Clearing the children can raise nested tree events, and the flag makes any nested
          // BeforeExpand return at once.
          IgnoreEvent = true;
          nod.Nodes.Clear();
          IgnoreEvent = false;
          
          if (nod.Tag.ToString().StartsWith("K"))
          { // Kortteksten
            // A Tag of length 3 is a top group. Its subgroups are counted with the same
            // "--"-terminated loop as ZetKortteksten, and each gets a placeholder child.
            if (nod.Tag.ToString().Length == 3)
            { // Groepen kortte
              string KorttekstNr = nod.Tag.ToString().Substring(1);
              string KorttekstNr1 = "00";
              do
              {
                string[] Data = BelroRia.Catalogus.SnkAlg(15, "01" + KorttekstNr + KorttekstNr1, 2, 1, "");
                KorttekstNr1 = Data[2].Substring(0, 2);
                if (KorttekstNr1 != "--")
                {
                    TreeNode nod1 = nod.Nodes.Add(KorttekstNr + "." + KorttekstNr1 + "   " + Data[2].Substring(12));
                    nod1.Tag = "K" + KorttekstNr + KorttekstNr1;
                    nod1.ImageIndex = 0;
                    nod1.SelectedImageIndex = 0;
                    nod1.Nodes.Add("");
                    KorttekstNr1 = Convert.ToString(Convert.ToInt16(KorttekstNr1) + 1);
                    KorttekstNr1 = KorttekstNr1.PadLeft(2, '0');
                }
              }
              while (KorttekstNr1 != "--");
            }
            else
            { // Moederbestanden
              TreeNode nod1 = null;
              // For example, Tag "K0102" gives KorttekstNr "01" and Groep "02". A record with "05"
              // at characters 6 and 7 then becomes "01.02.05" plus the title, tagged "K010205".
              string KorttekstNr = nod.Tag.ToString().Substring(1, 2);
              string Groep = nod.Tag.ToString().Substring(3, 2);
              string[] Data = BelroRia.Catalogus.SnkAlg(2, "01" + KorttekstNr + Groep, 2, 100, "");
              for (int i = 1; i <= Data.GetLength(0); i++)
              {
                nod1 = nod.Nodes.Add(KorttekstNr + "." + Groep + "." + Data[i - 1].Substring(6, 2) + "   " + 
                  Data[i - 1].Substring(18));
                nod1.Tag = ("K" + KorttekstNr + Groep + Data[i - 1].Substring(6, 2));
                nod1.ImageIndex = 2;
                nod1.SelectedImageIndex = 2;
                // File nodes are appended to the same parent directly after their code node.
                // PostGekozen and KorttekstInhoud depend on that order when they walk back through
                // PrevNode.
                ZoekMoederBestanden(KorttekstNr + Groep + Data[i - 1].Substring(6, 2), nod1.Text, nod);
              }
              Data = BelroRia.Catalogus.SnkAlg(1, "01" + KorttekstNr + Groep, 2, 100, "");
              for (int i = 1; i <= Data.GetLength(0); i++)
              {
                nod1 = nod.Nodes.Add(KorttekstNr + "." + Groep + "." + Data[i - 1].Substring(6, 2) + "   " + 
                  Data[i - 1].Substring(38));
                nod1.Tag = "K" + KorttekstNr + Groep + Data[i - 1].Substring(6, 2);
                nod1.ImageIndex = 2;
                nod1.SelectedImageIndex = 2;
                ZoekMoederBestanden(KorttekstNr + Groep + Data[i - 1].Substring(6, 2), nod1.Text, nod);
              }
            }
          }
          else
          { // Specificaties
            // A search-result Tag (no "K") is queried by its first seven characters.
            string[] Data = BelroRia.Catalogus.SnkAlg(4, nod.Tag.ToString().Substring(0, 7), 2, 1000, "");
            string PrevVarNr = "";
            for (int i = 0; i <= Data.GetUpperBound(0); i++)
            {
              // Consecutive records with the same six characters at positions 2 to 7 produce only
              // one node.
              if (Data[i].Substring(2, 6).CompareTo(PrevVarNr) != 0)
              {
                TreeNode nod1 = nod.Nodes.Add(Data[i].Substring(2, 2) + "." + Data[i].Substring(4, 2) +
                  "." + Data[i].Substring(6, 2) + "   " + Data[i].Substring(13));
                nod1.Tag = "K" + Data[i].Substring(2, 6);
                nod1.ImageIndex = 2;
                nod1.SelectedImageIndex = 2;
                ZoekMoederBestanden(Data[i].Substring(2, 6), nod1.Text, nod);
              }
              PrevVarNr = Data[i].Substring(2, 6);
            }
          }
          Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// Adds a blue leaf under ParentNode for each Post row whose Padbestand file exists, tagged
        /// "XML" plus that path. Nothing is added while Catalogus.connection is null. The blue
        /// colour is the marker the backward sibling walks use to skip file nodes.
        /// </summary>
        private void ZoekMoederBestanden(string Post, string Titel, TreeNode ParentNode)
        {
          if (Catalogus.connection != null)
          {
            using (OleDbCommand command = new OleDbCommand("Select * From Post Where Post = ?", Catalogus.connection))
            {
              command.Parameters.AddWithValue("?", Post);
              using (OleDbDataReader Rs = command.ExecuteReader())
              {
                while (Rs.Read())
                {
                  if (DhBestandsSysteem.BestandBestaat(Rs["Padbestand"].ToString()))
                  {
                    TreeNode nod = ParentNode.Nodes.Add(Titel + " " + Rs["Bestand"].ToString());
                    nod.ForeColor = Color.Blue;
                    nod.Tag = "XML" + Rs["Padbestand"].ToString();
                    nod.ImageIndex = 2;
                    nod.SelectedImageIndex = 2;
                  }
                }
              }
            }
          }
        }

        /// <summary>
        /// Returns the chosen node to frmParent and hides it. A file node returns the code of its
        /// nearest preceding non-blue sibling together with the file path in RetValue3. A "K" node
        /// with a six-character code returns that code. Any other node is ignored.
        /// </summary>
        private void PostGekozen(TreeNode NodeSelect)
        {
          if (NodeSelect != null && frmParent != null)
          {
            if (NodeSelect.Tag.ToString().StartsWith("XML"))
            {
              if (DhBestandsSysteem.BestandBestaat(NodeSelect.Tag.ToString().Substring(3)))
              {
                string Post = "";
                TreeNode nto = NodeSelect.PrevNode;
                do
                {
                  if (nto.ForeColor != Color.Blue)
                  {
                    Post = nto.Tag.ToString().Substring(1);
                    break;
                  }
                  else
                    nto = nto.PrevNode;
                }
                while (Post.Length == 0);

                frmParent.RetValue = Post;
                frmParent.RetValue2 = "";
                frmParent.RetValue3 = NodeSelect.Tag.ToString().Substring(3);
                frmParent.Hide();
              }
            }
            else if (NodeSelect.Tag.ToString().Length == 7 && NodeSelect.Tag.ToString().StartsWith("K"))
            {
              frmParent.RetValue = NodeSelect.Tag.ToString().Substring(1);
              frmParent.RetValue2 = "";
              frmParent.RetValue3 = "";
              // For results from the text-table searches, RetValue2 also carries the parent result
              // node's 7-character code.
              if (NodeSelect.TreeView == tvZoeken && cboZoekGebied.SelectedItem.ToString().CompareTo("Trefwoorden") != 0)
                frmParent.RetValue2 = NodeSelect.Parent.Tag.ToString();
              frmParent.Hide();
            }
          }
        }

        /// <summary>
        /// Replaces a node's children with text lines. Each record is read from offset 4 with
        /// trailing spaces trimmed, blank records are skipped, and the remaining text is split into
        /// one node per backslash-separated piece, all shown with image 7.
        /// </summary>
        private void TekstTonen(TreeNode nod, string Variant)
        {
          Cursor.Current = Cursors.WaitCursor;
          tvInhoud.SuspendLayout();
          nod.Nodes.Clear();
          string[] Data = BelroRia.Catalogus.SnkAlg(3, Variant, 2, 1000, "");
          for (int i = 0; i <= Data.GetLength(0) - 1; i++)
          {
            string Tekst = Data[i].Substring(4).TrimEnd(new char[] { ' ' });
            if (Tekst.Length > 0)
            {
              // The backslash search starts at index 1, so a backslash at the front is not found
              // again. Each pass cuts Tekst down to start at the found backslash, so the loop
              // moves forward and ends, and whatever follows the last split becomes the final
              // node.
              while (Tekst.IndexOf("\\", 1) >= 0)
              {
                TreeNode nod1;
                // A piece that begins with a backslash is added as is. Any other piece is indented
                // with one space.
                if (Tekst.Substring(0, 1) == "\\")
                  nod1 = nod.Nodes.Add(Tekst.Substring(0, Tekst.IndexOf("\\", 1) - 1));
                else
                  nod1 = nod.Nodes.Add(" " + Tekst.Substring(0, Tekst.IndexOf("\\", 1) - 1));
                nod1.ImageIndex = 7;
                nod1.SelectedImageIndex = 7;
                Tekst = Tekst.Substring(Tekst.IndexOf("\\", 1));
              }
              TreeNode nod2 = nod.Nodes.Add(Tekst);
              nod2.ImageIndex = 7;
              nod2.SelectedImageIndex = 7;
            }
          }
          tvInhoud.ResumeLayout();
          Cursor.Current = Cursors.Default;
        }
    }
}
