/*
 * A catalogue browser control built on BelroRia.Catalogus. ZetGroepen fills tvVarianten once with
 * keyword, group and variant nodes, and BeforeExpand loads deeper groups only when they are
 * opened; the Zoeken tab fills tvZoeken with groups that expand the same way. Selecting a node in
 * either tree makes VariantInhoud show its text in tvInhoud. Choosing a node (double-click or
 * Enter) writes the variant code, and for document files also the path, to frmParent and hides it.
 * A node's Tag encodes its kind: a keyword letter, a "A01"-style level, a 7-character group, "S"
 * plus a 13-character variant, or "XML" plus a file path.
 */
namespace MeltaLia
{
 using System;
 using System.Drawing;
 using System.ComponentModel;
 using System.Windows.Forms;
 using System.Data;
 using DevAge.Drawing;
 using System.Data.OleDb;
 using DhDocument;
 using EldaRio;
 using LorsaLin;
 using BelroRia;
  public class Specificatiegroepen : System.Windows.Forms.UserControl
  {
   // Public
   public BelroRiaUI.frmCatalogus frmParent;

   // Private
   private System.ComponentModel.IContainer components;
   private System.Windows.Forms.TabControl tabCatalogus;
   private System.Windows.Forms.TabPage tpGroepen;
   private System.Windows.Forms.TabPage tpZoeken;
   internal System.Windows.Forms.TreeView tvInhoud;
   internal System.Windows.Forms.TreeView tvVarianten;
   private System.Windows.Forms.Label label1;
   private System.Windows.Forms.Label label2;
   private System.Windows.Forms.TextBox txtZoeken;
   private System.Windows.Forms.ComboBox cboZoekGebied;
   internal System.Windows.Forms.TreeView tvZoeken;
   private System.Windows.Forms.Button cmdZoeken;
   /// <summary>
   /// Set once ZetGroepen has built the tree, so later calls only return the catalogue version.
   /// </summary>
   private bool Ingelezen;
   internal System.Windows.Forms.ImageList imlTreeview;
   /// <summary>
   /// Stops BeforeExpand from reacting to events raised while it clears the children of the node
   /// being expanded.
   /// </summary>
   private bool IgnoreEvent;

   public Specificatiegroepen()
   {
    // This call is required by the Windows.Forms Designer.
    InitializeComponent();
   }

   /// <summary>
   /// Clean up any resources being used.
   /// </summary>
   protected override void Dispose( bool disposing )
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

   private void InitializeComponent()
   {
    this.components = new System.ComponentModel.Container();
    System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Specificatiegroepen));
    this.tabCatalogus = new System.Windows.Forms.TabControl();
    this.tpGroepen = new System.Windows.Forms.TabPage();
    this.tvVarianten = new System.Windows.Forms.TreeView();
    this.imlTreeview = new System.Windows.Forms.ImageList(this.components);
    this.tpZoeken = new System.Windows.Forms.TabPage();
    this.tvZoeken = new System.Windows.Forms.TreeView();
    this.cmdZoeken = new System.Windows.Forms.Button();
    this.cboZoekGebied = new System.Windows.Forms.ComboBox();
    this.txtZoeken = new System.Windows.Forms.TextBox();
    this.label2 = new System.Windows.Forms.Label();
    this.label1 = new System.Windows.Forms.Label();
    this.tvInhoud = new System.Windows.Forms.TreeView();
    this.tabCatalogus.SuspendLayout();
    this.tpGroepen.SuspendLayout();
    this.tpZoeken.SuspendLayout();
    this.SuspendLayout();
    //
    // tabCatalogus
    //
    this.tabCatalogus.Controls.Add(this.tpGroepen);
    this.tabCatalogus.Controls.Add(this.tpZoeken);
    this.tabCatalogus.Font = new System.Drawing.Font("Tahoma", 8.25F, (System.Drawing.FontStyle.Regular), System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
    this.tabCatalogus.Location = new System.Drawing.Point(8, 8);
    this.tabCatalogus.Name = "tabCatalogus";
    this.tabCatalogus.SelectedIndex = 0;
    this.tabCatalogus.Size = new System.Drawing.Size(432, 232);
    this.tabCatalogus.TabIndex = 27;
    this.tabCatalogus.SelectedIndexChanged += new System.EventHandler(this.tabCatalogus_SelectedIndexChanged);
    //
    // tpGroepen
    //
    this.tpGroepen.Controls.Add(this.tvVarianten);
    this.tpGroepen.Location = new System.Drawing.Point(4, 22);
    this.tpGroepen.Name = "tpGroepen";
    this.tpGroepen.Size = new System.Drawing.Size(424, 206);
    this.tpGroepen.TabIndex = 0;
    this.tpGroepen.Text = "Specificatiegroepen";
    this.tpGroepen.Resize += new System.EventHandler(this.tpGroepen_Resize);
    //
    // tvVarianten
    //
    this.tvVarianten.BorderStyle = System.Windows.Forms.BorderStyle.None;
    this.tvVarianten.Font = new System.Drawing.Font("Tahoma", 8.25F, (System.Drawing.FontStyle.Regular), System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
    this.tvVarianten.HideSelection = false;
    this.tvVarianten.ImageIndex = 0;
    this.tvVarianten.ImageList = this.imlTreeview;
    this.tvVarianten.Location = new System.Drawing.Point(16, 15);
    this.tvVarianten.Name = "tvVarianten";
    this.tvVarianten.SelectedImageIndex = 0;
    this.tvVarianten.Size = new System.Drawing.Size(392, 176);
    this.tvVarianten.TabIndex = 26;
    this.tvVarianten.AfterCollapse += new System.Windows.Forms.TreeViewEventHandler(this.AfterCollapse);
    this.tvVarianten.BeforeExpand += new System.Windows.Forms.TreeViewCancelEventHandler(this.BeforeExpand);
    this.tvVarianten.AfterExpand += new System.Windows.Forms.TreeViewEventHandler(this.treeView_AfterExpand);
    this.tvVarianten.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.AfterSelect);
    this.tvVarianten.DoubleClick += new System.EventHandler(this.tvVarianten_DoubleClick);
    this.tvVarianten.KeyDown += new System.Windows.Forms.KeyEventHandler(this.tvVarianten_KeyDown);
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
    this.tpZoeken.Size = new System.Drawing.Size(424, 206);
    this.tpZoeken.TabIndex = 1;
    this.tpZoeken.Text = "Zoeken";
    this.tpZoeken.Resize += new System.EventHandler(this.tpZoeken_Resize);
    //
    // tvZoeken
    //
    this.tvZoeken.BorderStyle = System.Windows.Forms.BorderStyle.None;
    this.tvZoeken.Font = new System.Drawing.Font("Tahoma", 8.25F, (System.Drawing.FontStyle.Regular), System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
    this.tvZoeken.HideSelection = false;
    this.tvZoeken.ImageIndex = 0;
    this.tvZoeken.ImageList = this.imlTreeview;
    this.tvZoeken.Location = new System.Drawing.Point(8, 56);
    this.tvZoeken.Name = "tvZoeken";
    this.tvZoeken.SelectedImageIndex = 0;
    this.tvZoeken.Size = new System.Drawing.Size(392, 120);
    this.tvZoeken.TabIndex = 27;
    this.tvZoeken.AfterCollapse += new System.Windows.Forms.TreeViewEventHandler(this.AfterCollapse);
    this.tvZoeken.BeforeExpand += new System.Windows.Forms.TreeViewCancelEventHandler(this.BeforeExpand);
    this.tvZoeken.AfterExpand += new System.Windows.Forms.TreeViewEventHandler(this.treeView_AfterExpand);
    this.tvZoeken.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.AfterSelect);
    this.tvZoeken.DoubleClick += new System.EventHandler(this.tvZoeken_DoubleClick);
    this.tvZoeken.KeyDown += new System.Windows.Forms.KeyEventHandler(this.tvZoeken_KeyDown);
    //
    // cmdZoeken
    //
    this.cmdZoeken.Font = new System.Drawing.Font("Tahoma", 8.25F, (System.Drawing.FontStyle.Regular), System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
    this.cmdZoeken.Location = new System.Drawing.Point(208, 8);
    this.cmdZoeken.Name = "cmdZoeken";
    this.cmdZoeken.Size = new System.Drawing.Size(80, 21);
    this.cmdZoeken.TabIndex = 4;
    this.cmdZoeken.Text = "Zoeken";
    this.cmdZoeken.Click += new System.EventHandler(this.cmdZoeken_Click);
    //
    // cboZoekGebied
    //
    this.cboZoekGebied.DisplayMember = "1";
    this.cboZoekGebied.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
    this.cboZoekGebied.Font = new System.Drawing.Font("Tahoma", 8.25F, (System.Drawing.FontStyle.Regular), System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
    this.cboZoekGebied.Items.AddRange(new object[] {
           "Trefwoorden",
           "Hele catalogus",
           "Fabrikantteksten"});
    this.cboZoekGebied.Location = new System.Drawing.Point(88, 32);
    this.cboZoekGebied.Name = "cboZoekGebied";
    this.cboZoekGebied.Size = new System.Drawing.Size(112, 21);
    this.cboZoekGebied.TabIndex = 3;
    //
    // txtZoeken
    //
    this.txtZoeken.Font = new System.Drawing.Font("Tahoma", 8.25F, (System.Drawing.FontStyle.Regular), System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
    this.txtZoeken.Location = new System.Drawing.Point(88, 8);
    this.txtZoeken.Name = "txtZoeken";
    this.txtZoeken.Size = new System.Drawing.Size(112, 21);
    this.txtZoeken.TabIndex = 2;
    this.txtZoeken.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtZoeken_KeyDown);
    //
    // label2
    //
    this.label2.AutoSize = true;
    this.label2.Font = new System.Drawing.Font("Tahoma", 8.25F, (System.Drawing.FontStyle.Regular), System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
    this.label2.Location = new System.Drawing.Point(8, 34);
    this.label2.Name = "label2";
    this.label2.Size = new System.Drawing.Size(66, 13);
    this.label2.TabIndex = 1;
    this.label2.Text = "Zoekgebied:";
    //
    // label1
    //
    this.label1.AutoSize = true;
    this.label1.Font = new System.Drawing.Font("Tahoma", 8.25F, (System.Drawing.FontStyle.Regular), System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
    this.label1.Location = new System.Drawing.Point(8, 10);
    this.label1.Name = "label1";
    this.label1.Size = new System.Drawing.Size(71, 13);
    this.label1.TabIndex = 0;
    this.label1.Text = "Zoeken naar:";
    //
    // tvInhoud
    //
    this.tvInhoud.Font = new System.Drawing.Font("Tahoma", 8.25F, (System.Drawing.FontStyle.Regular), System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
    this.tvInhoud.Location = new System.Drawing.Point(16, 240);
    this.tvInhoud.Name = "tvInhoud";
    this.tvInhoud.ShowLines = false;
    this.tvInhoud.ShowPlusMinus = false;
    this.tvInhoud.Size = new System.Drawing.Size(408, 184);
    this.tvInhoud.TabIndex = 28;
    //
    // Specificatiegroepen
    //
    this.Controls.Add(this.tvInhoud);
    this.Controls.Add(this.tabCatalogus);
    this.Name = "Specificatiegroepen";
    this.Size = new System.Drawing.Size(448, 432);
    this.Load += new System.EventHandler(this.Specificatiegroepen_Load);
    this.Resize += new System.EventHandler(this.Varianten_Resize);
    this.tabCatalogus.ResumeLayout(false);
    this.tpGroepen.ResumeLayout(false);
    this.tpZoeken.ResumeLayout(false);
    this.tpZoeken.PerformLayout();
    this.ResumeLayout(false);

   }

   private void Specificatiegroepen_Load(object sender, EventArgs e)
   {
    // Defaults the search area to "Trefwoorden" so cmdZoeken_Click has a SelectedItem to compare.
    if (cboZoekGebied.SelectedItem == null)
    {
     cboZoekGebied.SelectedItem = cboZoekGebied.Items[0];
    }
   }

   private void Varianten_Resize(object sender, EventArgs e)
   {
    // The tabs take the top two thirds and tvInhoud the rest; with a height of 432, w1 is 285, the
    // tabs get height 282 and tvInhoud starts at y 288 with height 144.
    int w1 = (int) (ClientRectangle.Height*.66);
    tabCatalogus.SetBounds(2,2,ClientRectangle.Width-4, w1-3);
    tvInhoud.SetBounds(0, w1+3, ClientRectangle.Width, ClientRectangle.Height-(w1+3));
   }

   private void tpGroepen_Resize(object sender, EventArgs e)
   {
    tvVarianten.SetBounds(0, 0, tpGroepen.ClientRectangle.Width, tpGroepen.ClientRectangle.Height);
   }

   private void tabCatalogus_SelectedIndexChanged(object sender, EventArgs e)
   {
    // The tab is recognised by its caption, so renaming "Zoeken" changes which control gets focus.
    if (tabCatalogus.SelectedTab.Text == "Zoeken")
    {
     txtZoeken.Select();
     return;
    }
    tvVarianten.Select();
   }

   private void tvVarianten_DoubleClick(object sender, EventArgs e)
   {
    VariantGekozen(tvVarianten.SelectedNode);
   }

   private void tvVarianten_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
   {
    // Enter chooses the selected node as a double-click would; Escape clears RetValue and hides
    // the parent as a cancel.
    if (e.KeyCode == Keys.Return)
    {
     tvVarianten_DoubleClick(sender, new EventArgs());
     return;
    }
    if (e.KeyCode == Keys.Escape)
    {
     frmParent.RetValue = "";
     frmParent.Hide();
    }
   }

   private void tvZoeken_DoubleClick(object sender, EventArgs e)
   {
    VariantGekozen(tvZoeken.SelectedNode);
   }

   private void tvZoeken_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
   {
    if (e.KeyCode == Keys.Return)
    {
     tvZoeken_DoubleClick(sender, new EventArgs());
     return;
    }
    if (e.KeyCode == Keys.Escape)
    {
     frmParent.RetValue = "";
     frmParent.Hide();
    }
   }

   /// <summary>
   /// Three Tag forms are handled: "XML" plus a path returns the owning variant and the path, a
   /// 14-character tag returns the 13-character variant code, and every other tag (keywords,
   /// groups) is ignored. The free variant tag "SA999999999c99" is 14 characters, so it returns
   /// "A999999999c99".
   /// </summary>
   private void VariantGekozen(TreeNode NodeSelect)
   {
    if (NodeSelect != null)
    {
     if (NodeSelect.Tag.ToString().StartsWith("XML"))
     {
      if (DhBestandsSysteem.BestandBestaat(NodeSelect.Tag.ToString().Substring(3)))
      {
       string s5 = "";
       // File nodes are added directly after their variant under the same parent, so walking back
       // over blue siblings reaches the variant node.
       TreeNode n0 = NodeSelect.PrevNode;
       do
       {
        if (n0.ForeColor != Color.Blue)
        {
         s5 = n0.Tag.ToString().Substring(1);
         break;
        }
        n0 = n0.PrevNode;
       }
       while (s5.Length == 0);
       frmParent.RetValue = s5;
       frmParent.RetValue2 = NodeSelect.Tag.ToString().Substring(3);
       frmParent.Hide();
      }
     }
     else if (NodeSelect.Tag.ToString().Length == 14 && frmParent != null)
     {
      // Drops the leading "S" so only the 13-character variant code is returned.
      frmParent.RetValue = NodeSelect.Tag.ToString().Substring(1);
      frmParent.Hide();
     }
    }
   }

   private void AfterSelect(object sender, TreeViewEventArgs e)
   {
    if (e.Node == null || e.Node.Tag == null)
    {
     return;
    }
    // Removing the first character turns "S" tags into variant codes and "XML" tags into "ML" plus
    // the path, which is the form VariantInhoud checks for. Placeholder children have no Tag and
    // are skipped.
    VariantInhoud(e.Node.Tag.ToString().Substring(1), e.Node);
   }

   private void AfterCollapse(object sender, TreeViewEventArgs e)
   {
    // Leaf nodes keep image 2; other nodes show the closed folder.
    if (e.Node.ImageIndex != 2)
    {
     e.Node.SelectedImageIndex = 0;
     e.Node.ImageIndex = 0;
    }
   }

   private void BeforeExpand(object sender, TreeViewCancelEventArgs e)
   {
    if (IgnoreEvent)
    {
     return;
    }
    TreeNode n1 = e.Node;
    // Only 7-character group tags load children here; keyword and level nodes already have theirs
    // from ZetGroepen.
    if (n1.Tag.ToString().Length != 7)
    {
     return;
    }
    Cursor.Current = Cursors.WaitCursor;
    IgnoreEvent = true;
    // Clearing removes the empty placeholder child as well as any earlier load, so each expansion
    // reloads the group.
    n1.Nodes.Clear();
    IgnoreEvent = false;
    TreeNode n2;
    n2 = null;
    string[] s12 = BelroRia.Catalogus.SnkAlg(5, n1.Tag.ToString(), 2, 1000, "");
    // Row 0 is not added as a child. In each row, characters 0–12 are the variant code, character
    // 10 'f' marks a manufacturer variant with image 8, and the title starts at 23.
    for (int i = 1; i <= s12.GetUpperBound(0); i++)
    {
     string s1;
     s1 = s12[i].Substring(23) + " (" + BelroRia.Catalogus.Variantnr(s12[i].Substring(0,13)) + ")";
     n2 = n1.Nodes.Add(s1);
     n2.Tag = "S" + s12[i].Substring(0, 13);
     if (s12[i].Substring(10,1) == "f")
     {
      n2.ImageIndex = 8;
      n2.SelectedImageIndex = 8;
     }
     else
     {
      n2.ImageIndex = 2;
      n2.SelectedImageIndex = 2;
     }
     // Adds the variant's files right after its node, the order that the PrevNode walks in
     // VariantGekozen and VariantInhoud depend on.
     ZoekMoederBestanden(s12[i].Substring(0,13), n2.Text, n1);
    }
    Cursor.Current = Cursors.Default;
   }

   private void treeView_AfterExpand(object sender, TreeViewEventArgs e)
   {
    if (e.Node.ImageIndex != 2)
    {
     e.Node.SelectedImageIndex = 1;
     e.Node.ImageIndex = 1;
    }
   }

   private void txtZoeken_KeyDown(object sender, KeyEventArgs e)
   {
    if (e.KeyCode == Keys.Return)
    {
     cmdZoeken_Click(sender, new EventArgs());
     return;
    }
   }

   private void tpZoeken_Resize(object sender, EventArgs e)
   {
    // Keeps tvZoeken below the search fields and stretches it to the page's width and bottom.
    tvZoeken.SetBounds(0, tvZoeken.Location.Y, tpZoeken.ClientRectangle.Width, tpZoeken.ClientRectangle.Height - tvZoeken.Location.Y);
   }

   /// <summary>
   /// Returns "" when no offline catalogue exists, otherwise the catalogue version. Under each of
   /// the keywords A, B, F, M and R it probes the two-digit levels 00 to 99; a level is added only
   /// when the probe returns exactly two rows whose first has "X00" at position 10. Its content is
   /// then either 7-character main groups, loaded later, or variants listed directly with their
   /// files.
   /// </summary>
   public string ZetGroepen()
   {
    // Catalogus openen
    BelroRia.Catalogus.Openen();
    // Zonder offline catalogus niets inlezen
    if (!BelroRia.Catalogus.StabuOfflineBestaat)
    {
     return "";
    }
    // Als al ingelezen dan niet opnieuw inlezen
    if (Ingelezen)
    {
     return BelroRia.Catalogus.GeefVersie();
    }
    Cursor.Current = Cursors.WaitCursor;
    // Bestaande tree-inhoud verwijderen
    this.tvVarianten.Nodes.Clear();
    TreeNode n1;
    TreeNode n2;
    TreeNode n3;
    n1 = null;
    n2 = null;
    n3 = null;

    // Vrije Specificatievariant
    n1=tvVarianten.Nodes.Add("Vrije specificatievariant (A999999.999.c99)");
    n1.Tag = "SA999999999c99";
    n1.ImageIndex = 2;
    n1.SelectedImageIndex = 2;
    // Trefwoord A, B, F, M en R
    string s6;
    s6 = "A";
    // s6 is advanced at the end of each pass, giving A, B, F, M, R.
    for (int i = 1; i <= 5; i++)
    {
     string[] s1;
     s1 = BelroRia.Catalogus.SnkAlg(5, s6, 2, 1, "");
     n1 = tvVarianten.Nodes.Add(s1[0].Substring(23).ToUpper() + " (" + s6 + ")");
     n1.Tag = s6;
     n1.ImageIndex = 0;
     n1.SelectedImageIndex = 0;
     for (int i1 = 0; i1 <= 99; i1++)
     {
      string s2;
      // For example, "A" and 7 give "A07".
      s2 = s6 + (i1.ToString()).PadLeft(2, '0');
      string[] s7;
      s7 = BelroRia.Catalogus.SnkAlg(5, s2, 2, 2, "");
      if (s7.GetUpperBound(0) == 1 && s7[0].Substring(10,3) == "X00")
      {
       n2 = n1.Nodes.Add(s7[0].Substring(23).ToUpper() + " (" + s2 + ")");
       n2.Tag = s2;
       n2.ImageIndex = 0;
       n2.SelectedImageIndex = 0;
       string[] s11;
       s11 = BelroRia.Catalogus.SnkAlg(5, s2, 2, 1000, "");
       if (s7.GetUpperBound(0) > 0)
       {
        if (s11[1].Substring(10,3) == "X00")
        {
         for (int i2 = 1; i2 <= s11.GetUpperBound(0); i2++)
         {
          // Hoofdgroepen
          if (s11[i2].Substring(10,3) == "X00")
          {
           n3 = n2.Nodes.Add(s11[i2].Substring(23) + " (" + s11[i2].Substring(0,7) + ")");
           n3.Tag = s11[i2].Substring(0, 7);
           n3.ImageIndex = 0;
           n3.SelectedImageIndex = 0;
           // The empty child makes the node expandable; BeforeExpand replaces it because the tag
           // has 7 characters.
           n3.Nodes.Add("");
          }
         }
        }
        else
        {
         for (int i3 = 1; i3 <= s11.GetUpperBound(0); i3++)
         {
          if (s11[i3].Substring(10,3) != "X00")
          {
           string s3;
           s3 = s11[i3].Substring(23) + " (" + BelroRia.Catalogus.Variantnr(s11[i3].Substring(0,13)) + ")";
           // Manufacturer variants get a name appended: query 12 on the first 16 characters yields
           // a 6-character key at position 16, which query 11 resolves to a name at positions
           // 47–81.
           if (s11[i3].Substring(10,1) == "f")
           {
            string[] s13;
            s13 = BelroRia.Catalogus.SnkAlg(12, s11[i3].Substring(0,16), 1, 1, "");
            if (s13.GetLength(0) >= 0)
            {
             string s14;
             s14 = s13[0].Substring(16,6);
             string s15;
             s15 = s13[0].Substring(77,16);
             string[] s16;
             s16 = BelroRia.Catalogus.SnkAlg(11, s14, 1, 1, "");
             if (s16.GetLength(0) >= 0)
             {
              s3 = s3 + " - " + s16[0].Substring(47,35).Trim();
             }
            }
           }
           n3 = n2.Nodes.Add(s3);
           n3.Tag = "S" + s11[i3].Substring(0, 13);
           if (s11[i3].Substring(10,1) == "f")
           {
            n3.ImageIndex = 8;
            n3.SelectedImageIndex = 8;
           }
           else
           {
            n3.ImageIndex = 2;
            n3.SelectedImageIndex = 2;
           }
           ZoekMoederBestanden(s11[i3].Substring(0, 13), n3.Text, n2);
          }
         }
        }
       }
      }
     }
     if(i == 1)
     {
      s6 = "B";
     }
     else if(i == 2)
     {
      s6 = "F";
     }
     else if(i == 3)
     {
      s6 = "M";
     }
     else if(i == 4)
     {
      s6 = "R";
     }
    }
    Ingelezen = true;
    return BelroRia.Catalogus.GeefVersie();
   }

   private void ZoekMoederBestanden(string Variant, string Titel, TreeNode ParentNode)
   {
    // Without a catalogue connection no file nodes are added.
    if (BelroRia.Catalogus.connection == null)
    {
     return;
    }
    OleDbDataReader rd;
    using (OleDbCommand command = new OleDbCommand("Select * From Post Where Post = ?", BelroRia.Catalogus.connection))
    {
     command.Parameters.AddWithValue("@Post", Variant);
     using (rd = command.ExecuteReader())
     {
      while (rd.Read())
      {
       if (DhBestandsSysteem.BestandBestaat(rd["Padbestand"].ToString()))
       {
        TreeNode n;
        n = ParentNode.Nodes.Add(Titel + " " + rd["Bestand"].ToString());
        // Blue marks file nodes so the backward walks can skip them to find their variant.
        n.ForeColor = Color.Blue;
        n.Tag = "XML" + rd["Padbestand"].ToString();
        n.ImageIndex = 2;
        n.SelectedImageIndex = 2;
       }
      }
     }
    }
   }

   private void VariantInhoud(string Variant, TreeNode Node)
   {
    this.tvInhoud.Nodes.Clear();
    // An "ML" prefix means a document file: its lines whose Post equals the owning variant are
    // listed with "- " when selected and not "00", "\ " when not selected and not "00", and two
    // spaces when Schrap is "00".
    if (Variant.StartsWith("ML"))
    {
     if (DhBestandsSysteem.BestandBestaat(Variant.Substring(2)))
     {
      string s5 = "";
      TreeNode n0 = Node.PrevNode;
      do
      {
       if (n0.ForeColor != Color.Blue)
       {
        s5 = n0.Tag.ToString().Substring(1);
        break;
       }
       n0 = n0.PrevNode;
      }
      while (s5.Length == 0);
      BelroRiaDocument dialoog = new BelroRiaDocument();
      dialoog.ForceerBestandsNaam(Variant.Substring(2));
      DhResultaat r = dialoog.Lezen();
      // After a failed read the message is shown but Inhoud is still iterated.
      if (!r.Resultaat)
      {
       MessageBox.Show(r.Melding);
      }
      foreach (DhBestekRegel b in dialoog.Inhoud as DhBestekRegels)
      {
       if (b.Post.CompareTo(s5) == 0)
       {
        if (b.Geselecteerd && b.Schrap != "00")
        {
         this.tvInhoud.Nodes.Add("- " + b.Tekst);
        }
        else if (b.Schrap != "00")
        {
         this.tvInhoud.Nodes.Add("\\ " + b.Tekst);
        }
        else
        {
         this.tvInhoud.Nodes.Add("  " + b.Tekst);
        }
       }
      }
     }
    }
    else 
    {
     if (Variant.Length != 13)
     {
      return;
     }
     // The free variant has no catalogue text, so nothing is shown for it.
     if (Variant.Substring(7, 6) != "999c99")
     {
      string[] s12;
      s12 = BelroRia.Catalogus.SnkAlg(5, Variant, 2, 1, "");
      string s6;
      // The three characters at 13–15 of the variant row extend the code to the 16-character key
      // used by query 3.
      s6 = s12[0].Substring(13,3);
      s12 = BelroRia.Catalogus.SnkAlg(3, Variant + s6, 2, 1000, "");
      string s7;
      s7 = "";
      for (int i = 0; i <= s12.GetLength(0) - 1; i++)
      {
       s7 = s12[i].Substring(4).TrimEnd(new char[] { ' ' });
       // Each text row, read from position 4, is split before every backslash after the first
       // character, dropping the character before it. For example "\Tekst \Meer" adds "\Tekst",
       // then "\Meer" as the remainder. Segments that do not start with a backslash get a leading
       // space.
       while (s7.Length > 0 && s7.IndexOf("\\", 1) >= 0)
       {
        if (s7.Substring(0, 1) == "\\")
        {
         this.tvInhoud.Nodes.Add(s7.Substring(0, s7.IndexOf("\\", 1) - 1));
        }
        else
        {
         this.tvInhoud.Nodes.Add(" " + s7.Substring(0, s7.IndexOf("\\", 1) - 1));
        }
        s7 = s7.Substring(s7.IndexOf("\\", 1));
       }
       this.tvInhoud.Nodes.Add(s7);
      }
     }
    }
   }

   private void cmdZoeken_Click(object sender, EventArgs e)
   {
    tvZoeken.Nodes.Clear();
    if (txtZoeken.Text.Trim().Length == 0)
    {
     return;
    }
    // "Trefwoorden" searches through query 6; the other two areas scan the whole Tekst table
    // case-insensitively.
    if (cboZoekGebied.SelectedItem.ToString() == "Trefwoorden")
    {
     Cursor.Current = Cursors.WaitCursor;
     string[] s1;
     s1 = BelroRia.Catalogus.SnkAlg(6, txtZoeken.Text, 2, 1001, "");
     for (int i = 0; i <= s1.GetLength(0) - 1; i++)
     {
      // Rows starting with "D" are skipped; the rest give a 7-character group with a placeholder
      // child for lazy loading.
      if (s1[i].Substring(0,1) != "D")
      {
       string s2;
       s2 = s1[i].Substring(0,7);
       TreeNode n;
       n = tvZoeken.Nodes.Add(s1[i].Substring(7).ToUpper() + " (" + s2 + ")");
       n.Tag =s2;
       n.ImageIndex = 0;
       n.SelectedImageIndex = 0;
       n.Nodes.Add("");
      }
     }
    }
    else
    {
     if (BelroRia.Catalogus.connectionwps == null)
     {
      return;
     }
     Cursor.Current = Cursors.WaitCursor;
     string s3;
     s3 = txtZoeken.Text.ToLower();
     string s4;
     s4 = "";
     using (OleDbDataAdapter daTekst = new OleDbDataAdapter("Select * From Tekst", BelroRia.Catalogus.connectionwps))
     {
      DataSet dsTekst = new DataSet();
      daTekst.Fill(dsTekst, "Tekst");
      foreach (DataRow rwTekst in dsTekst.Tables[0].Rows)
      {
       // Zoek in de tekst naam
       if (rwTekst["Tekst"].ToString().ToLower().IndexOf(s3) >= 0)
       {
        string v1;
        v1 = rwTekst["Variant"].ToString();
        // This reads as "not Fabrikantteksten, or Fabrikantteksten and a manufacturer variant ('f'
        // at position 10)".
        if (cboZoekGebied.SelectedItem.ToString() != "Fabrikantteksten" || 
         cboZoekGebied.SelectedItem.ToString().CompareTo("Fabrikantteksten") == 0 && v1.Substring(10,1).CompareTo("f") == 0)
        {
         // Trefwoord negeren
         if (v1.Substring(0,1).CompareTo("D") != 0 && v1.Substring(0,7).CompareTo(s4) != 0)
         {
          s4 = v1.Substring(0,7);
          using (OleDbDataAdapter dsGroepen = new OleDbDataAdapter("Select * From Groepen Where Variant = ?", BelroRia.Catalogus.connectionwps))
          {
           dsGroepen.SelectCommand.Parameters.AddWithValue("@Variant", s4);
           DataSet dsGroep = new DataSet();
           dsGroepen.Fill(dsGroep, "Groepen");
           DataTable tblGroepen = dsGroep.Tables[0];
           // A group is listed only when Groepen has exactly one row for it.
           if (tblGroepen.Rows.Count == 1)
           {
            DataRow rwGroepen = tblGroepen.Rows[0];
            TreeNode n;
            n = tvZoeken.Nodes.Add(rwGroepen["Tekst"].ToString() + " (" + s4 + ")");
            n.Tag = s4;
            n.ImageIndex = 0;
            n.SelectedImageIndex = 0;
            n.Nodes.Add("");      
           }
          }
         }
        }
       }
      }
     }
    }
    // Focus moves to the results only when there are any.
    if (tvZoeken.Nodes.Count > 0)
    {
     tvZoeken.Select();
    }
    Cursor.Current = Cursors.Default;
   }
  }
}
