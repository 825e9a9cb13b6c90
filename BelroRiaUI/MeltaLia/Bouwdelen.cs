/*
 * Lets the user pick a 13-character variant code from a catalogue and pass it to a parent form.
 * There are two trees: one browses groups and one holds search results. Selecting a node in either
 * tree fills a third tree with the lines of text for that variant. Group nodes load lazily:
 * ZetBouwdelen builds the top levels with an empty placeholder child so an expand sign shows, and
 * tvBouwdelen_BeforeExpand replaces it with rows from Catalogus.SnkAlg. Tag length marks the
 * level: 3 or 7 characters for groups and 13 for selectable variants. Choosing a variant writes
 * its Tag to frmParent.RetValue and hides the parent, while Escape writes an empty string.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Data.OleDb;

using BelroRia;

namespace MeltaLia
{
    /// <summary>
    /// Hosted by a parent form that sets frmParent and calls ZetBouwdelen before showing it.
    /// </summary>
    public class Bouwdelen : UserControl
    {
        /// <summary>
        /// Receives the chosen code through RetValue and is hidden when a choice or Escape is made;
        /// while it is null, double-click and Return do nothing.
        /// </summary>
        public BelroRiaUI.frmCatalogus frmParent;

        /// <summary>
        /// A flat list filled by VariantInhoud for the selected variant; Bouwdelen_Resize places it
        /// below the tab control.
        /// </summary>
        internal TreeView tvInhoud;
        private TabControl tabCatalogus;
        private TabPage tpZoeken;
        internal TreeView tvBouwdelen;
        private TabPage tpGroepen;
        internal TreeView tvZoeken;
        private Button cmdZoeken;
        private ComboBox cboZoekGebied;
        private TextBox txtZoeken;
        private Label label2;
        private Label label1;
        /// <summary>
        /// Shared by both trees: index 0 is the closed folder, 1 the open folder set by the expand
        /// handler, and 2 the leaf used for selectable variants.
        /// </summary>
        internal ImageList imlTreeview;

        private System.ComponentModel.IContainer components;

        public Bouwdelen()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
        }

        protected override void Dispose( bool disposing )
        {
            if( disposing && components != null )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(Bouwdelen));
            this.tvInhoud = new System.Windows.Forms.TreeView();
            this.tabCatalogus = new System.Windows.Forms.TabControl();
            this.tpGroepen = new System.Windows.Forms.TabPage();
            this.tvBouwdelen = new System.Windows.Forms.TreeView();
            this.imlTreeview = new System.Windows.Forms.ImageList(this.components);
            this.tpZoeken = new System.Windows.Forms.TabPage();
            this.tvZoeken = new System.Windows.Forms.TreeView();
            this.cmdZoeken = new System.Windows.Forms.Button();
            this.cboZoekGebied = new System.Windows.Forms.ComboBox();
            this.txtZoeken = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.tabCatalogus.SuspendLayout();
            this.tpGroepen.SuspendLayout();
            this.tpZoeken.SuspendLayout();
            this.SuspendLayout();
            //
            // tvInhoud
            //
            this.tvInhoud.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tvInhoud.Location = new System.Drawing.Point(32, 232);
            this.tvInhoud.Name = "tvInhoud";
            this.tvInhoud.ShowLines = false;
            this.tvInhoud.ShowPlusMinus = false;
            this.tvInhoud.Size = new System.Drawing.Size(384, 144);
            this.tvInhoud.TabIndex = 27;
            //
            // tabCatalogus
            //
            this.tabCatalogus.Controls.Add(this.tpGroepen);
            this.tabCatalogus.Controls.Add(this.tpZoeken);
            this.tabCatalogus.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tabCatalogus.Location = new System.Drawing.Point(8, 8);
            this.tabCatalogus.Name = "tabCatalogus";
            this.tabCatalogus.SelectedIndex = 0;
            this.tabCatalogus.Size = new System.Drawing.Size(432, 208);
            this.tabCatalogus.TabIndex = 28;
            this.tabCatalogus.SelectedIndexChanged += new System.EventHandler(this.tabCatalogus_SelectedIndexChanged);
            //
            // tpGroepen
            //
            this.tpGroepen.Controls.Add(this.tvBouwdelen);
            this.tpGroepen.Location = new System.Drawing.Point(4, 22);
            this.tpGroepen.Name = "tpGroepen";
            this.tpGroepen.Size = new System.Drawing.Size(424, 182);
            this.tpGroepen.TabIndex = 0;
            this.tpGroepen.Text = "Bouwdelen";
            this.tpGroepen.Resize += new System.EventHandler(this.tpGroepen_Resize);
            //
            // tvBouwdelen
            //
            this.tvBouwdelen.BorderStyle = BorderStyle.None;
            this.tvBouwdelen.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tvBouwdelen.ImageIndex = 0;
            this.tvBouwdelen.ImageList = this.imlTreeview;
            this.tvBouwdelen.Location = new System.Drawing.Point(8, 8);
            this.tvBouwdelen.Name = "tvBouwdelen";
            this.tvBouwdelen.SelectedImageIndex = 0;
            this.tvBouwdelen.ShowLines = false;
            this.tvBouwdelen.Size = new System.Drawing.Size(384, 184);
            this.tvBouwdelen.TabIndex = 26;
            this.tvBouwdelen.AfterCollapse += new System.Windows.Forms.TreeViewEventHandler(this.treeView_AfterCollapse);
            this.tvBouwdelen.BeforeExpand += new System.Windows.Forms.TreeViewCancelEventHandler(this.tvBouwdelen_BeforeExpand);
            this.tvBouwdelen.AfterExpand += new System.Windows.Forms.TreeViewEventHandler(this.treeView_Expand);
            this.tvBouwdelen.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeView_AfterSelect);
            this.tvBouwdelen.DoubleClick += new System.EventHandler(this.tvBouwdelen_DoubleClick);
            this.tvBouwdelen.KeyDown += new System.Windows.Forms.KeyEventHandler(this.tvBouwdelen_KeyDown);
            //
            // imlTreeview
            //
            this.imlTreeview.ImageStream = (System.Windows.Forms.ImageListStreamer)(resources.GetObject("imlTreeview.ImageStream"));
            this.imlTreeview.TransparentColor = System.Drawing.Color.Transparent;
            this.imlTreeview.Images.SetKeyName(0, "TreeFolder.bmp");
            this.imlTreeview.Images.SetKeyName(1, "TreeOpen.bmp");
            this.imlTreeview.Images.SetKeyName(2, "Leaf.bmp");
            this.imlTreeview.Images.SetKeyName(3, "");
            this.imlTreeview.Images.SetKeyName(4, "");
            this.imlTreeview.Images.SetKeyName(5, "");
            this.imlTreeview.Images.SetKeyName(6, "");
            this.imlTreeview.Images.SetKeyName(7, "");
            this.imlTreeview.Images.SetKeyName(8, "LeafFab.bmp");
            this.imlTreeview.Images.SetKeyName(9, "");
            this.imlTreeview.Images.SetKeyName(10, "");
            this.imlTreeview.Images.SetKeyName(11, "");
            this.imlTreeview.Images.SetKeyName(12, "docfabrikant.ico");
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
            this.tpZoeken.Size = new System.Drawing.Size(424, 182);
            this.tpZoeken.TabIndex = 1;
            this.tpZoeken.Text = "Zoeken";
            this.tpZoeken.Resize += new System.EventHandler(this.tpZoeken_Resize);
            //
            // tvZoeken
            //
            this.tvZoeken.BorderStyle = BorderStyle.None;
            this.tvZoeken.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tvZoeken.HideSelection = false;
            this.tvZoeken.ImageIndex = 0;
            this.tvZoeken.ImageList = this.imlTreeview;
            this.tvZoeken.Location = new System.Drawing.Point(8, 56);
            this.tvZoeken.Name = "tvZoeken";
            this.tvZoeken.SelectedImageIndex = 0;
            this.tvZoeken.Size = new System.Drawing.Size(392, 120);
            this.tvZoeken.TabIndex = 33;
            this.tvZoeken.AfterCollapse += new System.Windows.Forms.TreeViewEventHandler(this.treeView_AfterCollapse);
            this.tvZoeken.AfterExpand += new System.Windows.Forms.TreeViewEventHandler(this.treeView_Expand);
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
            this.cboZoekGebied.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cboZoekGebied.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cboZoekGebied.Items.AddRange(new object[] {"Trefwoorden",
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
            // Bouwdelen
            //
            this.Controls.Add(this.tabCatalogus);
            this.Controls.Add(this.tvInhoud);
            this.Name = "Bouwdelen";
            this.Size = new System.Drawing.Size(448, 432);
            this.Load += new System.EventHandler(this.Bouwdelen_Load);
            this.Resize += new System.EventHandler(this.Bouwdelen_Resize);
            this.tabCatalogus.ResumeLayout(false);
            this.tpGroepen.ResumeLayout(false);
            this.tpZoeken.ResumeLayout(false);
            this.tpZoeken.PerformLayout();
            this.ResumeLayout(false);
        }

        private void Bouwdelen_Resize(object sender, EventArgs e)
        {
            // The tabs take about two thirds of the height and tvInhoud the rest. For example, a
            // client area 448 by 432 gives Hoogte 285, so the tabs are 444 by 282 at (2,2) and
            // tvInhoud starts at y 288 with height 144.
            int Hoogte = (int)(this.ClientRectangle.Height * 0.66);

            this.tabCatalogus.SetBounds(2, 2,
                                       this.ClientRectangle.Width - (2 * 2),
                                       Hoogte - (3));
            tvInhoud.SetBounds(0, Hoogte + 3,
                               this.ClientRectangle.Width,
                               this.ClientRectangle.Height - (Hoogte + 3));
        }

        private void tvBouwdelen_DoubleClick(object sender, EventArgs e)
        {
            // Only 13-character tags are variants; group nodes carry "B" or 3- or 7-character
            // tags, so double-clicking them only toggles expansion as the TreeView does by
            // default.
            if ((tvBouwdelen.SelectedNode != null) && (tvBouwdelen.SelectedNode.Tag.ToString().Length == 13))
            {
                if (frmParent != null)
                {
                    // The code is written before the parent is hidden, so it is already in place
                    // when the parent stops showing.
                    frmParent.RetValue = tvBouwdelen.SelectedNode.Tag.ToString();
                    frmParent.Hide();
                }
            }
        }

        private void Bouwdelen_Load(object sender, EventArgs e)
        {
            // Defaults the area to "Trefwoorden" so that SelectedItem in cmdZoeken_Click is never
            // null.
            if (cboZoekGebied.SelectedItem == null)
            {
                cboZoekGebied.SelectedItem = cboZoekGebied.Items[0];
            }
        }

        private void treeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // Placeholder children added with an empty text have no Tag, so selecting one is
            // ignored.
            if ((e.Node == null) || (e.Node.Tag == null))
                return;
            // Any tagged node clears tvInhoud; only 13-character tags refill it.
            VariantInhoud(e.Node.Tag.ToString());
        }

        private void treeView_AfterCollapse(object sender, TreeViewEventArgs e)
        {
            // Both trees share these two handlers, which swap the folder image between closed (0)
            // and open (1).
            e.Node.SelectedImageIndex = 0;
            e.Node.ImageIndex = 0;
        }

        private void treeView_Expand(object sender, TreeViewEventArgs e)
        {
            e.Node.SelectedImageIndex = 1;
            e.Node.ImageIndex = 1;
        }

        private void tvBouwdelen_KeyDown(object sender, KeyEventArgs e)
        {
            // Return on a variant behaves like a double-click; on a group it toggles expansion
            // instead. Escape leaves an empty RetValue.
            if (e.KeyCode == Keys.Return)
            {
                if (tvBouwdelen.SelectedNode != null)
                {
                    if (tvBouwdelen.SelectedNode.Tag.ToString().Length == 13)
                    {
                        this.tvBouwdelen_DoubleClick(sender, new System.EventArgs());
                    }
                    else
                    {
                        if (tvBouwdelen.SelectedNode.IsExpanded)
                        {
                            tvBouwdelen.SelectedNode.Collapse();
                        }
                        else
                        {
                            tvBouwdelen.SelectedNode.Expand();
                        }
                    }
                }
            }
            else
            {
                if (e.KeyCode == Keys.Escape)
                {
                    frmParent.RetValue = "";
                    frmParent.Hide();
                }
            }
        }

        private void tpGroepen_Resize(object sender, EventArgs e)
        {
            // The group tree fills its whole tab page.
            tvBouwdelen.SetBounds(0, 0,
                               tpGroepen.ClientRectangle.Width,
                               tpGroepen.ClientRectangle.Height);
        }

        private void tpZoeken_Resize(object sender, EventArgs e)
        {
            // Keeps the designer top (56) below the search fields and gives the rest to the
            // results; a page height of 182 gives a tree 126 high.
            tvZoeken.SetBounds(0, tvZoeken.Location.Y,
                              tpZoeken.ClientRectangle.Width,
                              tpZoeken.ClientRectangle.Height - (tvZoeken.Location.Y));
        }

        private void cmdZoeken_Click(object sender, EventArgs e)
        {
            // Clearing first means an empty query leaves an empty result list.
            tvZoeken.Nodes.Clear();

            if (txtZoeken.Text.Trim().Length == 0)
                return;

            // "Trefwoorden" builds a nested tree from SnkAlg; the other two areas scan the Tekst
            // table instead.
            if (cboZoekGebied.SelectedItem.ToString() == "Trefwoorden")
            {
                Cursor.Current = Cursors.WaitCursor;
                string[] Alg = Catalogus.SnkAlg(6, txtZoeken.Text, 2, 1001, "");

                for (int i = 0; i <= Alg.GetLength(0) - 1; i++)
                {
                    // Only rows starting with "D" are used; their first 7 characters are the group
                    // code and the rest is the title.
                    if (Alg[i].Substring(0, 1).CompareTo("D") == 0)
                    {
                        string Nr = Alg[i].Substring(0, 7);
                        TreeNode newNode = tvZoeken.Nodes.Add(Alg[i].Substring(7).ToUpper() + " (" + Nr + ")");
                        newNode.Tag = Nr;
                        newNode.ImageIndex = 0;
                        newNode.SelectedImageIndex = 0;
                        string[] Algem = Catalogus.SnkAlg(5, Nr, 2, 1000, "");
                        // Element 0 is never turned into a child, since every loop starts at 1, so
                        // a group needs at least two rows to get children.
                        if (Algem.GetUpperBound(0) > 0)
                        {
                            // Characters 10 to 12 of row 1 decide the shape. With "X00", every
                            // "X00" row becomes a 7-character subgroup whose variants are fetched
                            // in turn. Without it, every other row becomes a 13-character leaf.
                            if (Algem[1].Substring(10, 3) == "X00")
                            {
                                for (int j = 1; j <= Algem.GetUpperBound(0); j++)
                                {
                                    if (Algem[j].Substring(10, 3) == "X00")
                                    {
                                        TreeNode newNode1 = newNode.Nodes.Add(Algem[j].Substring(23) + " (" + Algem[j].Substring(0, 7) + ")");
                                        newNode1.Tag = Algem[j].Substring(0, 7);
                                        newNode1.ImageIndex = 0;
                                        newNode1.SelectedImageIndex = 0;
                                        string[] Spec = Catalogus.SnkAlg(5, Algem[j].Substring(0, 7), 2, 1000, "");
                                        for (int k = 1; k <= Spec.GetUpperBound(0); k++)
                                        {
                                            // The label shows the title from character 23 on plus
                                            // Catalogus.Variantnr of the code, but the Tag keeps
                                            // the raw 13 characters so the double-click test
                                            // accepts it.
                                            TreeNode newNode2 = newNode1.Nodes.Add(Spec[k].Substring(23) + " (" + Catalogus.Variantnr(Spec[k].Substring(0, 13)) + ")");
                                            newNode2.Tag = Spec[k].Substring(0, 13);
                                            newNode2.ImageIndex = 2;
                                            newNode2.SelectedImageIndex = 2;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                for (int j = 1; j <= Algem.GetUpperBound(0); j++)
                                {
                                    if (Algem[j].Substring(10, 3) != "X00")
                                    {
                                        TreeNode newNode1 = newNode.Nodes.Add(Algem[j].Substring(23) + " (" + Catalogus.Variantnr(Algem[j].Substring(0, 13)) + ")");
                                        newNode1.Tag = Algem[j].Substring(0, 13);
                                        newNode1.ImageIndex = 2;
                                        newNode1.SelectedImageIndex = 2;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // This returns before the wait cursor is set, so there is no cursor to restore.
                Catalogus.Openen();
                if (Catalogus.connectionwps == null) // geen versie bekend
                {
                    return;
                }

                Cursor.Current = Cursors.WaitCursor;
                // Both sides are lower-cased, so the substring match ignores case; the whole Tekst
                // table is loaded and filtered in memory.
                string lsZoek = txtZoeken.Text.ToLower();

                using (OleDbDataAdapter DbAdapTekst = new OleDbDataAdapter("Select * From Tekst", Catalogus.connectionwps))
                {
                    DataSet dstTekst = new DataSet();

                    DbAdapTekst.Fill(dstTekst, "Tekst");

                    foreach (DataRow drwTekst in dstTekst.Tables[0].Rows)
                    {
                        if (drwTekst["Tekst"].ToString().ToLower().IndexOf(lsZoek) >= 0)
                        {
                            string lsVariant = drwTekst["Variant"].ToString();

                            // "Hele catalogus" accepts every match, while "Fabrikantteksten"
                            // accepts only variants with 'f' at position 10. For example,
                            // D999999999c99 has 'c' there and is left out.
                            if ((cboZoekGebied.SelectedItem.ToString() != "Fabrikantteksten") || 
                                (cboZoekGebied.SelectedItem.ToString().CompareTo("Fabrikantteksten") == 0
                                 && (lsVariant.Substring(10, 1).CompareTo("f") == +0)))
                            {
                                if (lsVariant.Substring(0, 1).CompareTo("D") == +0)
                                {
                                    // One record is fetched to get the title. Each matching text
                                    // row adds its own leaf, so a variant appears once for each
                                    // matching row.
                                    string[] Spec = Catalogus.SnkAlg(5, lsVariant, 2, 1, "");

                                    if (Spec.GetUpperBound(0) >= 0)
                                    {
                                        TreeNode newNode2 = tvZoeken.Nodes.Add(Spec[0].Substring(23) + " (" + Catalogus.Variantnr(Spec[0].Substring(0, 13)) + ")");
                                        newNode2.Tag = Spec[0].Substring(0, 13);
                                        newNode2.ImageIndex = 2;
                                        newNode2.SelectedImageIndex = 2;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            if (tvZoeken.Nodes.Count > 0)
            {
                // Focus moves to the results so that Return and Escape reach tvZoeken_KeyDown.
                tvZoeken.Select();
            }

            Cursor.Current = Cursors.Default;
        }
        private void txtZoeken_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                this.cmdZoeken_Click(sender, new System.EventArgs());
            }
        }

        private void tvZoeken_DoubleClick(object sender, EventArgs e)
        {
            // The same 13-character rule applies as for the group tree, with the frmParent check
            // folded into one condition.
            if ((tvZoeken.SelectedNode != null) && (tvZoeken.SelectedNode.Tag.ToString().Length == 13) && (null != frmParent))
            {
                frmParent.RetValue = tvZoeken.SelectedNode.Tag.ToString();
                frmParent.Hide();
            }
        }

        private void tvZoeken_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                // Unlike the group tree, Return here never toggles a group; it only accepts a
                // variant.
                this.tvZoeken_DoubleClick(sender, new System.EventArgs());
            }
            else
            {
                if (e.KeyCode == Keys.Escape)
                {
                    frmParent.RetValue = "";
                    frmParent.Hide();
                }
            }
        }

        private void tabCatalogus_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Focus follows the tab, which is matched by its caption text.
            if (tabCatalogus.SelectedTab.Text == "Zoeken")
            {
                txtZoeken.Select();
            }
            else
            {
                tvBouwdelen.Select();
            }
        }

        /// <summary>
        /// Rebuilds tvBouwdelen for a Post code and returns Catalogus.GeefVersie(). When Post has
        /// no '9', it needs at least 6 characters, and a post-specific section comes first. Any '9'
        /// skips that section and expands "Alle bouwdeelgroepen" instead.
        /// </summary>
        public string ZetBouwdelen(string Post)
        {
            Catalogus.Openen();
            Cursor.Current = Cursors.WaitCursor;

            tvBouwdelen.Nodes.Clear();

            TreeNode newNode = null;
            string Algem;
            string Special;

            if (Post.IndexOf("9") < 0)
            {
                // Post "211020" gives a heading ending in "21.10.20".
                newNode = tvBouwdelen.Nodes.Add("Bouwdeelgroepen bij bestekspost " + Post.Substring(0, 2) + "." + Post.Substring(2, 2) + "." + Post.Substring(4, 2));
                newNode.Tag = "B";
                newNode.ImageIndex = 0;
                newNode.SelectedImageIndex = 0;
                // vind synoniem van element
                string[] ELEM = Catalogus.SnkAlg(1, "01" + Post.Substring(0, 6), 2, 100, "");

                // Characters 8 to 10 of the first row are appended to the next lookup key; if
                // there are no rows, nothing is appended.
                if (ELEM.GetLength(0) >= 1)
                {
                    Algem = ELEM[0].Substring(8, 3);
                }
                else
                    Algem = "";

                // vind bouwdeelgroepen bij synoniem
                ELEM = Catalogus.SnkAlg(4, "01" + Post.Substring(0, 6) + Algem, 2, 1000, "");

                // Each row becomes a 7-character group node with its title and an empty child, so
                // BeforeExpand loads its contents later.
                for (int i = 0; i <= ELEM.GetLength(0) - 1; i++)
                {
                    Algem = ELEM[i].Substring(7).Trim() + "  (" + ELEM[i].Substring(0, 7) + ")";
                    TreeNode newNode1 = newNode.Nodes.Add(Algem);
                    newNode1.Tag = ELEM[i].Substring(0, 7);
                    newNode1.ImageIndex = 0;
                    newNode1.SelectedImageIndex = 0;
                    newNode1.Nodes.Add(""); // om expand teken te krijgen
                }
                newNode.Expand();
            }
            newNode = tvBouwdelen.Nodes.Add("Alle bouwdeelgroepen");
            newNode.Tag = "B";
            newNode.ImageIndex = 0;
            newNode.SelectedImageIndex = 0;
            Algem = "D";

            // Probes the 100 codes D00 to D99, one SnkAlg call each; i = 5 gives "D05". A code is
            // kept only when the result has exactly two elements and the first has "X00" at
            // positions 10 to 12.
            for (int i = 0; i <= 99; i++)
            {
                Special = Algem + i.ToString().PadLeft(2, '0');
                string[] ELEM = Catalogus.SnkAlg(5, Special, 2, 2, "");
                if ((ELEM.GetUpperBound(0) == 1) && (ELEM[0].Substring(10, 3) == "X00"))
                {
                    TreeNode newNode1 = newNode.Nodes.Add(ELEM[0].Substring(23).ToUpper() + " (" + Special + ")");
                    newNode1.Tag = Special;
                    newNode1.ImageIndex = 0;
                    newNode1.SelectedImageIndex = 0;
                    newNode1.Nodes.Add(""); // om expand teken te krijgen
                }
            }

            // A fixed leaf with a 13-character tag, so it can be chosen directly; VariantInhoud
            // skips the content lookup for its "999c99" ending.
            TreeNode newNode2 = newNode.Nodes.Add("Vrije bouwdeelvariant (D999999.999.c99)");
            newNode2.Tag = "D999999999c99";
            newNode2.ImageIndex = 2;
            newNode2.SelectedImageIndex = 2;

            if (Post.IndexOf("9") >= 0)
            {
                newNode.Expand();
            }

            // The version is read after the catalogue has been opened and used.
            string oVersie = Catalogus.GeefVersie();

            Cursor.Current = Cursors.Default;
            return oVersie;
        }

        /// <summary>
        /// Fills tvInhoud with the text lines of one variant, and leaves it empty for non-variants
        /// and for free variants ending in "999c99".
        /// </summary>
        private void VariantInhoud(string Variant)
        {
            tvInhoud.Nodes.Clear();

            if (Variant.Length != 13)
            {
                return;
            }

            Cursor.Current = Cursors.WaitCursor;

            if (Variant.Substring(7, 6) != "999c99")
            {
                string[] ALG = Catalogus.SnkAlg(5, Variant, 2, 1, "");
                // Characters 13 to 15 of the variant's first record extend the 13-character code
                // to a 16-character key for the text lookup.
                string Special1 = ALG[0].Substring(13, 3);
                ALG = Catalogus.SnkAlg(3, Variant + Special1, 2, 1000, "");
                string Special = "";

                for (int i = 0; i <= ALG.GetLength(0) - 1; i++)
                {
                    // Text starts at character 4 with trailing spaces removed; each backslash
                    // starts a new line in tvInhoud.
                    Special = ALG[i].Substring(4).TrimEnd(new char[]{' '});

                    // The search starts at index 1 so that a leading backslash does not match
                    // itself. A piece that does not start with a backslash is indented by one
                    // space, and the rest from the next backslash is processed again.
                    while (Special.IndexOf(@"\", 1) >= 0)
                    {
                        if (Special.Substring(0, 1) == @"\")
                        {
                            tvInhoud.Nodes.Add(Special.Substring(0, Special.IndexOf(@"\", 1) - 1));
                        }
                        else
                        {
                            tvInhoud.Nodes.Add(" " + Special.Substring(0, Special.IndexOf(@"\", 1) - 1));
                        }

                        Special = Special.Substring(Special.IndexOf(@"\", 1));
                    }
                    // Whatever is left after the last backslash becomes the final line.
                    tvInhoud.Nodes.Add(Special);
                }
            }

            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// Loads children on demand by Tag length. Tags of 3 characters (D00 to D99) come from
        /// ZetBouwdelen, and 7-character tags are subgroups. The "B" root tags match neither case,
        /// so their children stay as built.
        /// </summary>
        private void tvBouwdelen_BeforeExpand(object sender, TreeViewCancelEventArgs e)
        {
            if ((e.Node == null) || (e.Node.Tag == null))
                return;

            Cursor.Current = Cursors.WaitCursor;

            switch (e.Node.Tag.ToString().Length)
            {
                case 3:
                    // Removes the placeholder, and the children are reloaded on every expand.
                    e.Node.Nodes.Clear();
                    string[] Spec = Catalogus.SnkAlg(5, e.Node.Tag.ToString(), 2, 1000, "");
                    if (Spec.GetUpperBound(0) > 0)
                    {
                        // The same shape rule as in the search: "X00" in row 1 gives expandable
                        // subgroups, otherwise the other rows become variant leaves.
                        if (Spec[1].Substring(10, 3) == "X00")
                        {
                            for (int k = 1; k <= Spec.GetUpperBound(0); k++)
                            {
                                if (Spec[k].Substring(10, 3) == "X00")
                                {
                                    TreeNode newNode2 = e.Node.Nodes.Add(Spec[k].Substring(23) + " (" + Spec[k].Substring(0, 7) + ")");
                                    newNode2.Tag = Spec[k].Substring(0, 7);
                                    newNode2.ImageIndex = 0;
                                    newNode2.SelectedImageIndex = 0;
                                    newNode2.Nodes.Add(""); // om expand teken te krijgen
                                }
                            }
                        }
                        else
                        {
                            for (int k = 1; k <= Spec.GetUpperBound(0); k++)
                            {
                                if (Spec[k].Substring(10, 3) != "X00")
                                {
                                    TreeNode newNode2 = e.Node.Nodes.Add(Spec[k].Substring(23) + " (" + Catalogus.Variantnr(Spec[k].Substring(0, 13)) + ")");
                                    newNode2.Tag = Spec[k].Substring(0, 13);
                                    newNode2.ImageIndex = 2;
                                    newNode2.SelectedImageIndex = 2;
                                }
                            }
                        }
                    }
                    break;
                case 7:
                    e.Node.Nodes.Clear();
                    string[] Special = Catalogus.SnkAlg(5, e.Node.Tag.ToString(), 2, 1000, "");

                    for (int k = 1; k <= Special.GetUpperBound(0); k++)
                    {
                        TreeNode newNode2 = e.Node.Nodes.Add(Special[k].Substring(23) + " (" + Catalogus.Variantnr(Special[k].Substring(0, 13)) + ")");
                        newNode2.Tag = Special[k].Substring(0, 13);
                        newNode2.ImageIndex = 2;
                        newNode2.SelectedImageIndex = 2;
                    }
                    // A free variant is added under each subgroup: the 7-character tag plus
                    // "999c99" makes 13 characters, so it can be selected and VariantInhoud skips
                    // it.
                    string Vrij = "...  (.999.c99)";
                    TreeNode newNode3 = e.Node.Nodes.Add(Vrij);
                    newNode3.Tag = e.Node.Tag.ToString() + "999c99";
                    newNode3.ImageIndex = 2;
                    newNode3.SelectedImageIndex = 2;
                    break;
            }
            // The cursor is restored whether or not a case matched.
            Cursor.Current = Cursors.Default;
        }
    }
}
