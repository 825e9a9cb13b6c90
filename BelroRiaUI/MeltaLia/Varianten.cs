/*
 * A selection control hosted by frmParent, where the user picks a variant from a tree or a
 * template from a list. ZetVarianten fills the tree from Catalogus.SnkAlg rows, adds blue document
 * nodes through ZoekMoederBestanden, and lists matching *.xmlstd files in the definition file's
 * folder. Selecting a node or template shows its text lines in tvInhoud. Double-click or Return
 * writes the choice to frmParent.RetValue and RetValue2 and hides the form. Folder, Variantnummer
 * and Templatebestand carry state from ZetVarianten and lstTemplates_Click to
 * lstTemplates_DoubleClick, so the host sets frmParent before the user can act.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Data.OleDb;
using System.IO;
using DhDocument;
using BelroRia;
using LorsaLin;

namespace MeltaLia
{
    /// <summary>
    /// User control met de MeltaLia varianten
    /// </summary>
    public class Varianten : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Receives the pick through RetValue and RetValue2 and is hidden afterwards.
        /// </summary>
        public BelroRiaUI.frmCatalogus frmParent;

        /// <summary>
        /// Directory of the last non-empty definition file passed to ZetVarianten;
        /// lstTemplates_Click joins it with the listed file name.
        /// </summary>
        private string Folder = "";
        /// <summary>
        /// Variant of the last "SP" rule in the clicked template; stays empty if there is none, and
        /// double-click then does nothing.
        /// </summary>
        private string Variantnummer = "";
        /// <summary>
        /// Full path of the clicked template, returned as RetValue2.
        /// </summary>
        private string Templatebestand = "";

        /// <summary>
        /// Indexes used in code: 0 closed folder (TreeFolder.bmp), 1 open folder (TreeOpen.bmp), 2
        /// leaf (Leaf.bmp), 8 leaf for items whose column 10 is "f" (LeafFab.bmp).
        /// </summary>
        internal System.Windows.Forms.ImageList imlTreeview;
        /// <summary>
        /// Its expand and collapse events reuse the tvVarianten image handlers.
        /// </summary>
        internal System.Windows.Forms.TreeView tvInhoud;
        private System.Windows.Forms.TabControl tabCatalogus;
        private System.Windows.Forms.TabPage tpStabu;
        private System.Windows.Forms.TabPage tpTemplates;
        internal System.Windows.Forms.TreeView tvVarianten;
        private System.Windows.Forms.ListBox lstTemplates;
        private System.ComponentModel.IContainer components;

        public Varianten()
        {
            InitializeComponent();
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing && (components != null) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Varianten));
            this.imlTreeview = new System.Windows.Forms.ImageList(this.components);
            this.tvInhoud = new System.Windows.Forms.TreeView();
            this.tabCatalogus = new System.Windows.Forms.TabControl();
            this.tpStabu = new System.Windows.Forms.TabPage();
            this.tvVarianten = new System.Windows.Forms.TreeView();
            this.tpTemplates = new System.Windows.Forms.TabPage();
            this.lstTemplates = new System.Windows.Forms.ListBox();
            this.tabCatalogus.SuspendLayout();
            this.tpStabu.SuspendLayout();
            this.tpTemplates.SuspendLayout();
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
            this.imlTreeview.Images.SetKeyName(8, "LeafFab.bmp");
            this.imlTreeview.Images.SetKeyName(9, "");
            this.imlTreeview.Images.SetKeyName(10, "");
            this.imlTreeview.Images.SetKeyName(11, "");
            this.imlTreeview.Images.SetKeyName(12, "docfabrikant.ico");
            // 
            // tvInhoud
            // 
            this.tvInhoud.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tvInhoud.Location = new System.Drawing.Point(24, 256);
            this.tvInhoud.Name = "tvInhoud";
            this.tvInhoud.ShowLines = false;
            this.tvInhoud.ShowPlusMinus = false;
            this.tvInhoud.Size = new System.Drawing.Size(384, 144);
            this.tvInhoud.TabIndex = 26;
            this.tvInhoud.AfterCollapse += new System.Windows.Forms.TreeViewEventHandler(this.tvVarianten_AfterCollapse);
            this.tvInhoud.AfterExpand += new System.Windows.Forms.TreeViewEventHandler(this.tvVarianten_Expand);
            // 
            // tabCatalogus
            // 
            this.tabCatalogus.Controls.Add(this.tpStabu);
            this.tabCatalogus.Controls.Add(this.tpTemplates);
            this.tabCatalogus.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tabCatalogus.Location = new System.Drawing.Point(24, 12);
            this.tabCatalogus.Name = "tabCatalogus";
            this.tabCatalogus.SelectedIndex = 0;
            this.tabCatalogus.Size = new System.Drawing.Size(384, 183);
            this.tabCatalogus.TabIndex = 27;
            // 
            // tpStabu
            // 
            this.tpStabu.Controls.Add(this.tvVarianten);
            this.tpStabu.Location = new System.Drawing.Point(4, 22);
            this.tpStabu.Name = "tpStabu";
            this.tpStabu.Padding = new System.Windows.Forms.Padding(3);
            this.tpStabu.Size = new System.Drawing.Size(376, 157);
            this.tpStabu.TabIndex = 0;
            this.tpStabu.Text = "MeltaLia";
            this.tpStabu.UseVisualStyleBackColor = true;
            this.tpStabu.Resize += new System.EventHandler(this.tpStabu_Resize);
            // 
            // tvVarianten
            // 
            this.tvVarianten.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tvVarianten.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tvVarianten.ImageIndex = 0;
            this.tvVarianten.ImageList = this.imlTreeview;
            this.tvVarianten.Location = new System.Drawing.Point(6, 3);
            this.tvVarianten.Name = "tvVarianten";
            this.tvVarianten.SelectedImageIndex = 0;
            this.tvVarianten.ShowLines = false;
            this.tvVarianten.Size = new System.Drawing.Size(364, 151);
            this.tvVarianten.TabIndex = 26;
            this.tvVarianten.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tvVarianten_AfterSelect);
            this.tvVarianten.DoubleClick += new System.EventHandler(this.tvVarianten_DoubleClick);
            this.tvVarianten.KeyDown += new System.Windows.Forms.KeyEventHandler(this.tvVarianten_KeyDown);
            // 
            // tpTemplates
            // 
            this.tpTemplates.Controls.Add(this.lstTemplates);
            this.tpTemplates.Location = new System.Drawing.Point(4, 22);
            this.tpTemplates.Name = "tpTemplates";
            this.tpTemplates.Padding = new System.Windows.Forms.Padding(3);
            this.tpTemplates.Size = new System.Drawing.Size(376, 157);
            this.tpTemplates.TabIndex = 1;
            this.tpTemplates.Text = "Templates";
            this.tpTemplates.UseVisualStyleBackColor = true;
            this.tpTemplates.Resize += new System.EventHandler(this.tpTemplates_Resize);
            // 
            // lstTemplates
            // 
            this.lstTemplates.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.lstTemplates.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lstTemplates.FormattingEnabled = true;
            this.lstTemplates.IntegralHeight = false;
            this.lstTemplates.Location = new System.Drawing.Point(48, 39);
            this.lstTemplates.Name = "lstTemplates";
            this.lstTemplates.Size = new System.Drawing.Size(275, 102);
            this.lstTemplates.TabIndex = 0;
            this.lstTemplates.Click += new System.EventHandler(this.lstTemplates_Click);
            this.lstTemplates.DoubleClick += new System.EventHandler(this.lstTemplates_DoubleClick);
            // 
            // Varianten
            // 
            this.Controls.Add(this.tabCatalogus);
            this.Controls.Add(this.tvInhoud);
            this.Name = "Varianten";
            this.Size = new System.Drawing.Size(448, 432);
            this.Load += new System.EventHandler(this.Varianten_Load);
            this.Resize += new System.EventHandler(this.Varianten_Resize);
            this.tabCatalogus.ResumeLayout(false);
            this.tpStabu.ResumeLayout(false);
            this.tpTemplates.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Gives the tabs the top half and tvInhoud the rest; for a client height of 400, y is 200,
        /// the tabs get height 197 at top 2, and tvInhoud starts at 203 with height 197.
        /// </summary>
        private void Varianten_Resize(object sender, System.EventArgs e)
        {
            int y = this.ClientRectangle.Height / 2;

            tabCatalogus.SetBounds(
                2,
                2,
                this.ClientRectangle.Width - 4,
                y - 3
            );

            tvInhoud.SetBounds(
                0,
                tabCatalogus.Top + tabCatalogus.Height + 4,
                this.ClientRectangle.Width,
                this.ClientRectangle.Height - (tabCatalogus.Top + tabCatalogus.Height + 4)
            );

        }

        /// <summary>
        /// Handles two node kinds, told apart by tag. "XML"+path nodes return the owning variant
        /// plus the path. Other nodes return their tag without its first letter, but only for
        /// 14-character tags.
        /// </summary>
        private void tvVarianten_DoubleClick(object sender, System.EventArgs e)
        {
            string sDocument;
            string sVariant;
            TreeNode Node;

            if (tvVarianten.SelectedNode != null)
            {
                // Every node added to tvVarianten gets a string tag, so Tag is not null here.
                if (tvVarianten.SelectedNode.Tag.ToString().StartsWith("XML"))
                {
                    // Fabrikantendocument
                    sDocument = tvVarianten.SelectedNode.Tag.ToString().Substring(3);
                    if (DhBestandsSysteem.BestandBestaat(sDocument))
                    {
                        sVariant = "";
                        // Document nodes are added right after their variant item under the same
                        // parent, so stepping back over blue siblings reaches the variant item.
                        Node = tvVarianten.SelectedNode.PrevNode;
                        while (sVariant.Length == 0)
                        {
                            if (Node.ForeColor != Color.Blue)
                            {
                                sVariant = Node.Tag.ToString().Substring(1);
                            }
                            else
                            {
                                Node = Node.PrevNode;
                            }
                        }

                        frmParent.RetValue = sVariant;
                        // The path without the "XML" prefix.
                        frmParent.RetValue2 = tvVarianten.SelectedNode.Tag.ToString().Substring(3);
                        frmParent.Hide();
                    }
                }
                else
                {
                    // Only a letter plus a 13-character code passes, such as the variant items, or
                    // the "999c99" node when Variant has seven characters.
                    if (tvVarianten.SelectedNode.Tag.ToString().Length == 14)
                    {
                        if (frmParent != null)
                        {
                            frmParent.RetValue = tvVarianten.SelectedNode.Tag.ToString().Substring(1);
                            frmParent.Hide();
                        }
                    }
                }
            }
        }

        private void Varianten_Load(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// Drops the first tag character; for "XML"+path this leaves "ML"+path, the form
        /// VariantInhoud expects for documents.
        /// </summary>
        private void tvVarianten_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
        {
            VariantInhoud(e.Node.Tag.ToString().Substring(1), e.Node);
        }

        /// <summary>
        /// A collapsed node shows the closed folder again.
        /// </summary>
        private void tvVarianten_AfterCollapse(object sender, System.Windows.Forms.TreeViewEventArgs e)
        {
            e.Node.SelectedImageIndex = 0;
            e.Node.ImageIndex = 0;
        }

        /// <summary>
        /// An expanded node shows the open folder.
        /// </summary>
        private void tvVarianten_Expand(object sender, System.Windows.Forms.TreeViewEventArgs e)
        {
            e.Node.SelectedImageIndex = 1;
            e.Node.ImageIndex = 1;
        }

 
        /// <summary>
        /// Return acts as a double-click; Escape cancels with an empty RetValue.
        /// </summary>
        private void tvVarianten_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                tvVarianten_DoubleClick(sender, new System.EventArgs());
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

        /// <summary>
        /// Rebuilds the tree for Variant and the template list for Definitiebestand, and returns
        /// the catalogue version.
        /// </summary>
        public string ZetVarianten(string Variant, string Definitiebestand)
        {
            TreeNode Node, Ixm;
            int ix;
            string[] snk;
            string sTitel;

            Cursor.Current = Cursors.WaitCursor;
            tvVarianten.Nodes.Clear();

            // Eerste node vaststellen
            sTitel = Variant;
            // If no rows come back, the root keeps the bare variant as its title, and only the
            // "999c99" node is added beneath it.
            snk = Catalogus.SnkAlg(5, Variant, 2, 1000, "");
            if (snk.GetLength(0) > 0)
            {
                sTitel = snk[0].Substring(23).Trim() + "  (" + Variant + ")";
            }

            Node = tvVarianten.Nodes.Add(sTitel);
            Node.Tag = "V" + Variant;
            Node.ImageIndex = 0;
            Node.SelectedImageIndex = 0;

            // Row 0 supplied the root title, so items start at row 1; rows with "X00" at column 10
            // are skipped.
            for (ix = 1; ix <= snk.GetLength(0) - 1; ix++)
            {
                if (snk[ix].Substring(10, 3) != "X00")
                {
                    // The title is the text from column 23 plus the three-character fields at
                    // columns 7 and 10, shown as "(.xxx.yyy)"; the tag holds the first 13 columns.
                    sTitel = snk[ix].Substring(23).Trim() + "  (." + snk[ix].Substring(7, 3) + "." + snk[ix].Substring(10, 3) + ")";
                    TreeNode sn = Node.Nodes.Add(sTitel);
                    sn.Tag = "V" + snk[ix].Substring(0, 13);
                    if (snk[ix].Substring(10, 1) == "f")
                    {
                        sn.ImageIndex = 8;
                        sn.SelectedImageIndex = 8;
                    }
                    else
                    {
                        sn.ImageIndex = 2;
                        sn.SelectedImageIndex = 2;
                    }

                    // fabrikantendocumenten
                    ZoekMoederBestanden(snk[ix].Substring(0, 13), sTitel, Node);
                }
            }

            // kale invulbestekken
            sTitel = "...  (.999.c99)";
            // Always present; its tag ends in "999c99", which VariantInhoud accepts but shows
            // nothing for.
            Ixm = Node.Nodes.Add(sTitel);

            Ixm.Tag = "V" + Variant + "999c99";
            Ixm.ImageIndex = 2;
            Ixm.SelectedImageIndex = 2;

            Node.Expand();

            lstTemplates.Items.Clear();
            // With an empty Definitiebestand the list stays empty and Folder keeps its previous
            // value; a bare file name also yields an empty directory and is skipped.
            if (Definitiebestand.Length > 0)
            {
                Folder = Path.GetDirectoryName(Definitiebestand);
                if (!string.IsNullOrEmpty(Folder))
                {
                    // A file is listed when its first rule's Variant starts with Variant; only the
                    // file name is shown.
                    string[] Files = Directory.GetFiles(Folder, "*.xmlstd");
                    for (int i = 0; i < Files.GetLength(0); i++)
                    {
                        BelroRiaDocument Doc = new BelroRiaDocument();
                        Doc.ForceerBestandsNaam(Files[i]);
                        Doc.BaseLezen();
                        if (Doc.Inhoud is DhBestekRegels Reg)
                        {
                            if (Reg[0].Variant.StartsWith(Variant))
                            {
                                lstTemplates.Items.Add(Path.GetFileName(Files[i]));
                            }
                        }
                    }
                }
            }

            return Catalogus.GeefVersie();
        }

        /// <summary>
        /// Fills tvInhoud for a 13-character code or an "ML"+path document reference; anything else
        /// leaves it empty.
        /// </summary>
        private void VariantInhoud(string Variant, TreeNode Node)
        {
            BelroRiaDocument Doc;
            DhResultaat res;
            string sVariantNr;
            string sSnkItem;
            string sPost;
            string[] snk;
            int ix;

            tvInhoud.Nodes.Clear();

            // Returns before the wait cursor is set, for example for a root tag shorter than 13
            // characters.
            if ((Variant.Length != 13) & (!Variant.StartsWith("ML"))) //treffer of Masterlijstbestand
                return;
            Cursor.Current = Cursors.WaitCursor;

            if (Variant.StartsWith("ML"))
            {
                if (DhBestandsSysteem.BestandBestaat(Variant.Substring(2)))
                {
                    sPost = "";
                    // Same backward walk as the double-click: the nearest non-blue sibling gives
                    // the variant code, which is matched against BestekRegel.Post.
                    Node = Node.PrevNode;
                    while (sPost.Length == 0)
                    {
                        if (Node.ForeColor != Color.Blue)
                        {
                            sPost = Node.Tag.ToString().Substring(1);
                        }
                        else
                        {
                            Node = Node.PrevNode;
                        }
                    }

                    Doc = new BelroRiaDocument();
                    Doc.ForceerBestandsNaam(Variant.Substring(2));
                    // A failed read is reported with its message.
                    res = Doc.Lezen();
                    if (!res.Resultaat)
                    {
                        MessageBox.Show(res.Melding);
                    }

                    foreach (DhBestekRegel BestekRegel in Doc.Inhoud as DhBestekRegels)
                    {
                        // Prefix "- " marks selected rules and "\ " unselected ones; rules with
                        // Schrap "00" get two spaces.
                        if (BestekRegel.Post.CompareTo(sPost) == 0)
                        {
                            if (BestekRegel.Geselecteerd && BestekRegel.Schrap != "00")
                                tvInhoud.Nodes.Add("- " + BestekRegel.Tekst);
                            else if (BestekRegel.Schrap != "00")
                                tvInhoud.Nodes.Add(@"\ " + BestekRegel.Tekst);
                            else
                                tvInhoud.Nodes.Add("  " + BestekRegel.Tekst);
                        }
                    }
                }
            }
            else
            {
                // The "999c99" node has no content to show.
                if (Variant.Substring(7, 6) != "999c99")
                {
                    // Column 13 of the first row gives a three-character number, appended to
                    // Variant for the second lookup.
                    snk = Catalogus.SnkAlg(5, Variant, 2, 1, "");
                    sVariantNr = snk[0].Substring(13, 3);

                    snk = Catalogus.SnkAlg(3, (Variant + sVariantNr), 2, 1000, "");
                    sSnkItem = "";
                    for (ix = 0; ix <= snk.GetLength(0) - 1; ix++)
                    {
                        // Text after column 4 is split at backslashes; the search starts at index
                        // 1 so a leading backslash is kept. For "\ab \cd", IndexOf gives 4, "\ab"
                        // is added without the character before the backslash, and "\cd" is added
                        // after the loop.
                        sSnkItem = snk[ix].Substring(4).TrimEnd(new char[] { ' ' });
                        while (sSnkItem.Length > 0 && sSnkItem.IndexOf(@"\", 1) >= 0)
                        {
                            if (sSnkItem.Substring(0, 1) == @"\")
                            {
                                tvInhoud.Nodes.Add(sSnkItem.Substring(0, sSnkItem.IndexOf(@"\", 1) - 1));
                            }
                            else
                            {
                                tvInhoud.Nodes.Add(" " + sSnkItem.Substring(0, sSnkItem.IndexOf(@"\", 1) - 1));
                            }

                            sSnkItem = sSnkItem.Substring(sSnkItem.IndexOf(@"\", 1));
                        }
                        // Adds the last segment, or the whole text when it has no backslash after
                        // the first character.
                        tvInhoud.Nodes.Add(sSnkItem);
                    }
                }
            }

            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// ZoekMoederBestanden
        /// </summary>
        private void ZoekMoederBestanden(string Variant, string Titel, TreeNode ParentNode)
        {
            if (Catalogus.connection == null)
                return;

            using (OleDbCommand Qry = new OleDbCommand("Select * From Post Where Post = ?", Catalogus.connection))
            {
                // OleDb binds "?" by position, so only the parameter order matters.
                Qry.Parameters.AddWithValue("@Post", Variant);
                using (OleDbDataReader Rdr = Qry.ExecuteReader())
                {
                    while (Rdr.Read())
                    {
                        if (DhBestandsSysteem.BestandBestaat(Rdr["Padbestand"].ToString()))
                        {
                            TreeNode sn = ParentNode.Nodes.Add(Titel + " " + Rdr["Bestand"].ToString());
                            sn.ForeColor = Color.Blue;
                            // The "XML" prefix marks the node as a document for the double-click
                            // and select handlers.
                            sn.Tag = "XML" + Rdr["Padbestand"].ToString();
                            sn.ImageIndex = 2;
                            sn.SelectedImageIndex = 2;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Makes the variant tree fill its tab page.
        /// </summary>
        private void tpStabu_Resize(object sender, System.EventArgs e)
        {
            tvVarianten.SetBounds(
                0,
                0,
                tpStabu.ClientRectangle.Width,
                tpStabu.ClientRectangle.Height
            );

        }

        /// <summary>
        /// Makes the template list fill its tab page.
        /// </summary>
        private void tpTemplates_Resize(object sender, System.EventArgs e)
        {
            lstTemplates.SetBounds(
                0,
                0,
                tpTemplates.ClientRectangle.Width,
                tpTemplates.ClientRectangle.Height
            );

        }

        /// <summary>
        /// Clears the previous selection first, so a click that finds no template or no "SP" rule
        /// leaves the double-click inactive.
        /// </summary>
        private void lstTemplates_Click(object sender, System.EventArgs e)
        {
            tvInhoud.Nodes.Clear();
            Variantnummer = "";
            Templatebestand = "";

            if (lstTemplates.SelectedItem != null)
            {
                string sBestand = lstTemplates.SelectedItem.ToString();

                Templatebestand = Folder + Path.DirectorySeparatorChar + sBestand;

                BelroRiaDocument Doc = new BelroRiaDocument();
                Doc.ForceerBestandsNaam(Templatebestand);
                Doc.BaseLezen();
                if (Doc.Inhoud is DhBestekRegels Reg)
                {
                    foreach (DhBestekRegel regel in Reg)
                    {
                        if (regel.Soort == "SP")
                        {
                            Variantnummer = regel.Variant;
                        }

                        // Rules without Schrap "00" get a backslash prefix.
                        if (regel.Schrap != "00")
                        {
                            tvInhoud.Nodes.Add(@"\" + regel.Tekst);
                        }
                        else
                        {
                            tvInhoud.Nodes.Add(regel.Tekst);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Accepts only a 13-character variant taken from the last clicked template.
        /// </summary>
        private void lstTemplates_DoubleClick(object sender, System.EventArgs e)
        {
            if (Variantnummer.Length == 13)
            {
                frmParent.RetValue = Variantnummer;
                frmParent.RetValue2 = Templatebestand;
                frmParent.Hide();
            }
        }

    }
}
