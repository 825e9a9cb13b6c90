using System.Windows.Forms;
using CYMELIACommonUI;
using Dh2DViewer;

namespace TelroRixUI
{
  public partial class Kozijn2DontwerpControl : UserControl
  {
    #region Component Designer generated code

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Kozijn2DontwerpControl));
            this.cmenu_ventilatieroosters = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.img_acties = new System.Windows.Forms.ImageList(this.components);
            this.img_draai = new System.Windows.Forms.ImageList(this.components);
            this.cmenu_verwijder = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.cmenu_stolp = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.cmenu_nieuw = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.cmenu_nieuw_leeg = new System.Windows.Forms.ToolStripMenuItem();
            this.cmenu_open_kozijn = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.cmenu_nieuw_sjabloon = new System.Windows.Forms.ToolStripMenuItem();
            this.cmenu_opslaan_sjabloon = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.cmenu_spiegel_kozijn = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.cmenu_nieuw_gat = new System.Windows.Forms.ToolStripMenuItem();
            this.cmenu_gridvlak_vormen = new System.Windows.Forms.ToolStripMenuItem();
            this.cmenu_Rand_Recht = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
            this.cmenu_Rand_Links = new System.Windows.Forms.ToolStripMenuItem();
            this.cmenu_Rand_Rechts = new System.Windows.Forms.ToolStripMenuItem();
            this.cmenu_Rand_Schuin_Rechts_Onder = new System.Windows.Forms.ToolStripMenuItem();
            this.cmenu_Rand_Schuin_Links_Onder = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator8 = new System.Windows.Forms.ToolStripSeparator();
            this.cmenu_Renden_Boog_Links_Boven = new System.Windows.Forms.ToolStripMenuItem();
            this.cmenu_Boog_Rechts_Boven = new System.Windows.Forms.ToolStripMenuItem();
            this.cmenu_Rand_Boog_Rects_Onder = new System.Windows.Forms.ToolStripMenuItem();
            this.cmenu_Rand_Boog_Links_Onder = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator9 = new System.Windows.Forms.ToolStripSeparator();
            this.cmenu_Boog_Boven = new System.Windows.Forms.ToolStripMenuItem();
            this.cmenu_maak_gat = new System.Windows.Forms.ToolStripMenuItem();
            this.cmenu_vervang = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.chkAlsEenVulling = new System.Windows.Forms.CheckBox();
            this.cymeliaSplitsVullingHorizontaal = new CYMELIACommonUI.CYMELIAIconButton();
            this.cymeliaSplitsVullingVerticaal = new CYMELIACommonUI.CYMELIAIconButton();
            this.btn_grid_min = new CYMELIACommonUI.CYMELIAIconDropDownButton();
            this.cmenu_grid_min = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.cmenu_grid_min_links = new System.Windows.Forms.ToolStripMenuItem();
            this.cmenu_grid_min_rechts = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.cmenu_grid_min_boven = new System.Windows.Forms.ToolStripMenuItem();
            this.cmenu_grid_min_onder = new System.Windows.Forms.ToolStripMenuItem();
            this.btn_grid_plus = new CYMELIACommonUI.CYMELIAIconDropDownButton();
            this.cmenu_grid_plus = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.cmenu_grid_plus_links = new System.Windows.Forms.ToolStripMenuItem();
            this.cmenu_grid_plus_rechts = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.cmenu_grid_plus_boven = new System.Windows.Forms.ToolStripMenuItem();
            this.cmenu_grid_plus_onder = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.cmenu_grid_plus_splits_kolom = new System.Windows.Forms.ToolStripMenuItem();
            this.cmenu_grid_plus_splits_rij = new System.Windows.Forms.ToolStripMenuItem();
            this.btn_rooster = new CYMELIACommonUI.CYMELIAIconDropDownButton();
            this.btn_redo = new CYMELIACommonUI.CYMELIAIconButton();
            this.btn_undo = new CYMELIACommonUI.CYMELIAIconButton();
            this.btn_info = new CYMELIACommonUI.CYMELIAIconButton();
            this.btn_zoom = new CYMELIACommonUI.CYMELIAIconButton();
            this.btn_resetgrid = new CYMELIACommonUI.CYMELIAIconDropDownButton();
            this.btn_verwijder = new CYMELIACommonUI.CYMELIAIconDropDownButton();
            this.btn_stolp = new CYMELIACommonUI.CYMELIAIconDropDownButton();
            this.btn_vlakverdeling = new CYMELIACommonUI.CYMELIAIconDropDownButton();
            this.btn_grid_crop = new CYMELIACommonUI.CYMELIAIconButton();
            this.btn_grid_splits = new CYMELIACommonUI.CYMELIAIconButton();
            this.btn_grid_samenvoegen = new CYMELIACommonUI.CYMELIAIconButton();
            this.btn_vervang = new CYMELIACommonUI.CYMELIAIconButton();
            this.btn_nieuw = new CYMELIACommonUI.CYMELIAIconDropDownButton();
            this.serieKeuzeControl1 = new TelroRixUI.SerieKeuzeControl();
            this.checkBox1 = new System.Windows.Forms.CheckBox();
            this.img_draai_24 = new System.Windows.Forms.ImageList(this.components);
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.pan_actie = new System.Windows.Forms.Panel();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.vulDeur = new System.Windows.Forms.RadioButton();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.vuRaam = new System.Windows.Forms.RadioButton();
            this.vulVast = new System.Windows.Forms.RadioButton();
            this.tabVullingen = new System.Windows.Forms.TabControl();
            this.tabVast = new System.Windows.Forms.TabPage();
            this.tree_vulVast = new System.Windows.Forms.TreeView();
            this.tabRaam = new System.Windows.Forms.TabPage();
            this.tree_vulRaam = new System.Windows.Forms.TreeView();
            this.tabDeur = new System.Windows.Forms.TabPage();
            this.tree_vulDeur = new System.Windows.Forms.TreeView();
            this.btn_draai08 = new CYMELIACommonUI.CYMELIAIconButton();
            this.tree_vullingen = new System.Windows.Forms.TreeView();
            this.btn_draai07 = new CYMELIACommonUI.CYMELIAIconButton();
            this.btn_draai06 = new CYMELIACommonUI.CYMELIAIconButton();
            this.btn_draai05 = new CYMELIACommonUI.CYMELIAIconButton();
            this.btn_draai04 = new CYMELIACommonUI.CYMELIAIconButton();
            this.btn_draai03 = new CYMELIACommonUI.CYMELIAIconButton();
            this.btn_draai02 = new CYMELIACommonUI.CYMELIAIconButton();
            this.btn_draai01 = new CYMELIACommonUI.CYMELIAIconButton();
            this.groepHeader4 = new TelroRixUI.Controls.GroepHeader(this.components);
            this.groepHeader3 = new TelroRixUI.Controls.GroepHeader(this.components);
            this.groepHeader2 = new TelroRixUI.Controls.GroepHeader(this.components);
            this.groepHeader1 = new TelroRixUI.Controls.GroepHeader(this.components);
            this.dh2DViewer1 = new Dh2DViewer.Dh2DViewer();
            this.kozijnVullingMaat1 = new TelroRixUI.Controls.KozijnVullingMaat();
            this.img_vullingen = new System.Windows.Forms.ImageList(this.components);
            this.img_Randen = new System.Windows.Forms.ImageList(this.components);
            this.colorDialog1 = new System.Windows.Forms.ColorDialog();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.leesWUIDMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.cmenu_nieuw.SuspendLayout();
            this.cmenu_grid_min.SuspendLayout();
            this.cmenu_grid_plus.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.pan_actie.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.tabVullingen.SuspendLayout();
            this.tabVast.SuspendLayout();
            this.tabRaam.SuspendLayout();
            this.tabDeur.SuspendLayout();
            this.SuspendLayout();
            // 
            // cmenu_ventilatieroosters
            // 
            this.cmenu_ventilatieroosters.Name = "cmenu_ventilatieroosters";
            this.cmenu_ventilatieroosters.Size = new System.Drawing.Size(61, 4);
            // 
            // img_acties
            // 
            this.img_acties.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("img_acties.ImageStream")));
            this.img_acties.TransparentColor = System.Drawing.Color.Magenta;
            this.img_acties.Images.SetKeyName(0, "GridReset");
            this.img_acties.Images.SetKeyName(1, "Verwijder");
            this.img_acties.Images.SetKeyName(2, "GridKolomLinks");
            this.img_acties.Images.SetKeyName(3, "GridKolomRechts");
            this.img_acties.Images.SetKeyName(4, "GridRijBoven");
            this.img_acties.Images.SetKeyName(5, "GridRijOnder");
            this.img_acties.Images.SetKeyName(6, "GridSamenvoegen");
            this.img_acties.Images.SetKeyName(7, "GridSplitsen");
            this.img_acties.Images.SetKeyName(8, "Nieuw");
            this.img_acties.Images.SetKeyName(9, "Redo");
            this.img_acties.Images.SetKeyName(10, "Stolpplaatsen");
            this.img_acties.Images.SetKeyName(11, "Undo");
            this.img_acties.Images.SetKeyName(12, "Ventilatie");
            this.img_acties.Images.SetKeyName(13, "Vervangen");
            this.img_acties.Images.SetKeyName(14, "Vlakverdeling");
            this.img_acties.Images.SetKeyName(15, "ZoomGeheel");
            this.img_acties.Images.SetKeyName(16, "Informatie");
            this.img_acties.Images.SetKeyName(17, "GridCrop");
            this.img_acties.Images.SetKeyName(18, "MetenInCAD");
            this.img_acties.Images.SetKeyName(19, "GatTekenen");
            this.img_acties.Images.SetKeyName(20, "SplitsVullingHorizontaal");
            this.img_acties.Images.SetKeyName(21, "SplitsVullingVerticaal");
            this.img_acties.Images.SetKeyName(22, "GridSplitsenHorizontaal");
            this.img_acties.Images.SetKeyName(23, "GridSplitsenVerticaal");
            // 
            // img_draai
            // 
            this.img_draai.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("img_draai.ImageStream")));
            this.img_draai.TransparentColor = System.Drawing.Color.Transparent;
            this.img_draai.Images.SetKeyName(0, "VastBinnen");
            this.img_draai.Images.SetKeyName(1, "VastBuiten");
            this.img_draai.Images.SetKeyName(2, "DraaiBinnenLinks");
            this.img_draai.Images.SetKeyName(3, "DraaiBinnenRechts");
            this.img_draai.Images.SetKeyName(4, "DraaiBinnenLinksVal");
            this.img_draai.Images.SetKeyName(5, "DraaiBinnenRechtsVal");
            this.img_draai.Images.SetKeyName(6, "DraaiBinnenVal");
            this.img_draai.Images.SetKeyName(7, "DraaiBuitenLinks");
            this.img_draai.Images.SetKeyName(8, "DraaiBuitenRechts");
            this.img_draai.Images.SetKeyName(9, "DraaiBuitenLinksUitzet");
            this.img_draai.Images.SetKeyName(10, "DraaiBuitenRechtsUitzet");
            this.img_draai.Images.SetKeyName(11, "DraaiBuitenUitzet");
            this.img_draai.Images.SetKeyName(12, "DraaiBuitenUitzetZak");
            this.img_draai.Images.SetKeyName(13, "Schuif.png");
            this.img_draai.Images.SetKeyName(14, "SchuifHef.png");
            this.img_draai.Images.SetKeyName(15, "SchuifVal.png");
            this.img_draai.Images.SetKeyName(16, "BewegingTaatsLinks.png");
            this.img_draai.Images.SetKeyName(17, "BewegingTaatsRechts.png");
            this.img_draai.Images.SetKeyName(18, "BewegingTuimel.png");
            // 
            // cmenu_verwijder
            // 
            this.cmenu_verwijder.Name = "cmenu_verwijder";
            this.cmenu_verwijder.Size = new System.Drawing.Size(61, 4);
            // 
            // cmenu_stolp
            // 
            this.cmenu_stolp.Name = "cmenu_stolp";
            this.cmenu_stolp.Size = new System.Drawing.Size(61, 4);
            // 
            // cmenu_nieuw
            // 
            this.cmenu_nieuw.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cmenu_nieuw_leeg,
            this.cmenu_open_kozijn,
            this.toolStripSeparator1,
            this.cmenu_nieuw_sjabloon,
            this.cmenu_opslaan_sjabloon,
            this.toolStripSeparator6,
            this.cmenu_spiegel_kozijn,
            this.toolStripSeparator5,
            this.cmenu_nieuw_gat,
            this.cmenu_gridvlak_vormen,
            this.cmenu_maak_gat,
            this.toolStripMenuItem1,
            this.leesWUIDMenuItem});
            this.cmenu_nieuw.Name = "cmenu_nieuw";
            this.cmenu_nieuw.Size = new System.Drawing.Size(212, 248);
            // 
            // cmenu_nieuw_leeg
            // 
            this.cmenu_nieuw_leeg.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold);
            this.cmenu_nieuw_leeg.Image = global::TelroRixUI.Properties.Resources.LeegAanzicht;
            this.cmenu_nieuw_leeg.Name = "cmenu_nieuw_leeg";
            this.cmenu_nieuw_leeg.Size = new System.Drawing.Size(211, 22);
            this.cmenu_nieuw_leeg.Text = "Leeg aanzicht";
            this.cmenu_nieuw_leeg.Click += new System.EventHandler(this.cmenu_nieuw_leeg_Click);
            // 
            // cmenu_open_kozijn
            // 
            this.cmenu_open_kozijn.Image = global::TelroRixUI.Properties.Resources.Kozijn;
            this.cmenu_open_kozijn.Name = "cmenu_open_kozijn";
            this.cmenu_open_kozijn.Size = new System.Drawing.Size(211, 22);
            this.cmenu_open_kozijn.Text = "Importeer kozijn";
            this.cmenu_open_kozijn.Click += new System.EventHandler(this.cmenu_open_kozijn_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(208, 6);
            // 
            // cmenu_nieuw_sjabloon
            // 
            this.cmenu_nieuw_sjabloon.Image = global::TelroRixUI.Properties.Resources.Kozijn;
            this.cmenu_nieuw_sjabloon.Name = "cmenu_nieuw_sjabloon";
            this.cmenu_nieuw_sjabloon.Size = new System.Drawing.Size(211, 22);
            this.cmenu_nieuw_sjabloon.Text = "Op basis van een sjabloon";
            this.cmenu_nieuw_sjabloon.Click += new System.EventHandler(this.cmenu_nieuw_sjabloon_Click);
            // 
            // cmenu_opslaan_sjabloon
            // 
            this.cmenu_opslaan_sjabloon.Image = global::TelroRixUI.Properties.Resources.save;
            this.cmenu_opslaan_sjabloon.Name = "cmenu_opslaan_sjabloon";
            this.cmenu_opslaan_sjabloon.Size = new System.Drawing.Size(211, 22);
            this.cmenu_opslaan_sjabloon.Text = "Opslaan als sjabloon";
            this.cmenu_opslaan_sjabloon.Click += new System.EventHandler(this.cmenu_opslaan_sjabloon_Click);
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            this.toolStripSeparator6.Size = new System.Drawing.Size(208, 6);
            // 
            // cmenu_spiegel_kozijn
            // 
            this.cmenu_spiegel_kozijn.Name = "cmenu_spiegel_kozijn";
            this.cmenu_spiegel_kozijn.Size = new System.Drawing.Size(211, 22);
            this.cmenu_spiegel_kozijn.Text = "Spiegel Kozijn";
            this.cmenu_spiegel_kozijn.Click += new System.EventHandler(this.cmenu_spiegel_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(208, 6);
            // 
            // cmenu_nieuw_gat
            // 
            this.cmenu_nieuw_gat.Image = global::TelroRixUI.Properties.Resources.GatTekenen;
            this.cmenu_nieuw_gat.Name = "cmenu_nieuw_gat";
            this.cmenu_nieuw_gat.Size = new System.Drawing.Size(211, 22);
            this.cmenu_nieuw_gat.Text = "Met gat uit CAD-pakket";
            this.cmenu_nieuw_gat.ToolTipText = "Gebruik de buitencontour uit een CAD pakket";
            this.cmenu_nieuw_gat.Click += new System.EventHandler(this.cmenu_nieuw_gat_Click);
            // 
            // cmenu_gridvlak_vormen
            // 
            this.cmenu_gridvlak_vormen.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cmenu_Rand_Recht,
            this.toolStripSeparator7,
            this.cmenu_Rand_Links,
            this.cmenu_Rand_Rechts,
            this.cmenu_Rand_Schuin_Rechts_Onder,
            this.cmenu_Rand_Schuin_Links_Onder,
            this.toolStripSeparator8,
            this.cmenu_Renden_Boog_Links_Boven,
            this.cmenu_Boog_Rechts_Boven,
            this.cmenu_Rand_Boog_Rects_Onder,
            this.cmenu_Rand_Boog_Links_Onder,
            this.toolStripSeparator9,
            this.cmenu_Boog_Boven});
            this.cmenu_gridvlak_vormen.Image = global::TelroRixUI.Properties.Resources.GatTekenen;
            this.cmenu_gridvlak_vormen.Name = "cmenu_gridvlak_vormen";
            this.cmenu_gridvlak_vormen.Size = new System.Drawing.Size(211, 22);
            this.cmenu_gridvlak_vormen.Text = "Randen";
            // 
            // cmenu_Rand_Recht
            // 
            this.cmenu_Rand_Recht.Image = ((System.Drawing.Image)(resources.GetObject("cmenu_Rand_Recht.Image")));
            this.cmenu_Rand_Recht.ImageTransparentColor = System.Drawing.Color.Black;
            this.cmenu_Rand_Recht.Name = "cmenu_Rand_Recht";
            this.cmenu_Rand_Recht.Size = new System.Drawing.Size(184, 22);
            this.cmenu_Rand_Recht.Tag = "Rechthoek";
            this.cmenu_Rand_Recht.Text = "Rechthoek";
            this.cmenu_Rand_Recht.Click += new System.EventHandler(this.cmenu_Rand_Click);
            // 
            // toolStripSeparator7
            // 
            this.toolStripSeparator7.Name = "toolStripSeparator7";
            this.toolStripSeparator7.Size = new System.Drawing.Size(181, 6);
            // 
            // cmenu_Rand_Links
            // 
            this.cmenu_Rand_Links.Image = ((System.Drawing.Image)(resources.GetObject("cmenu_Rand_Links.Image")));
            this.cmenu_Rand_Links.ImageTransparentColor = System.Drawing.Color.Black;
            this.cmenu_Rand_Links.Name = "cmenu_Rand_Links";
            this.cmenu_Rand_Links.Size = new System.Drawing.Size(184, 22);
            this.cmenu_Rand_Links.Tag = "SchuinLB";
            this.cmenu_Rand_Links.Text = "Schuin Boven Links";
            this.cmenu_Rand_Links.Click += new System.EventHandler(this.cmenu_Rand_Click);
            // 
            // cmenu_Rand_Rechts
            // 
            this.cmenu_Rand_Rechts.Image = ((System.Drawing.Image)(resources.GetObject("cmenu_Rand_Rechts.Image")));
            this.cmenu_Rand_Rechts.ImageTransparentColor = System.Drawing.Color.Black;
            this.cmenu_Rand_Rechts.Name = "cmenu_Rand_Rechts";
            this.cmenu_Rand_Rechts.Size = new System.Drawing.Size(184, 22);
            this.cmenu_Rand_Rechts.Tag = "SchuinRB";
            this.cmenu_Rand_Rechts.Text = "Schuin Boven Rechts";
            this.cmenu_Rand_Rechts.Click += new System.EventHandler(this.cmenu_Rand_Click);
            // 
            // cmenu_Rand_Schuin_Rechts_Onder
            // 
            this.cmenu_Rand_Schuin_Rechts_Onder.Image = ((System.Drawing.Image)(resources.GetObject("cmenu_Rand_Schuin_Rechts_Onder.Image")));
            this.cmenu_Rand_Schuin_Rechts_Onder.ImageTransparentColor = System.Drawing.Color.Black;
            this.cmenu_Rand_Schuin_Rechts_Onder.Name = "cmenu_Rand_Schuin_Rechts_Onder";
            this.cmenu_Rand_Schuin_Rechts_Onder.Size = new System.Drawing.Size(184, 22);
            this.cmenu_Rand_Schuin_Rechts_Onder.Tag = "SchuinRO";
            this.cmenu_Rand_Schuin_Rechts_Onder.Text = "Schuin Onder Rechts";
            this.cmenu_Rand_Schuin_Rechts_Onder.Click += new System.EventHandler(this.cmenu_Rand_Click);
            // 
            // cmenu_Rand_Schuin_Links_Onder
            // 
            this.cmenu_Rand_Schuin_Links_Onder.Image = ((System.Drawing.Image)(resources.GetObject("cmenu_Rand_Schuin_Links_Onder.Image")));
            this.cmenu_Rand_Schuin_Links_Onder.ImageTransparentColor = System.Drawing.Color.Black;
            this.cmenu_Rand_Schuin_Links_Onder.Name = "cmenu_Rand_Schuin_Links_Onder";
            this.cmenu_Rand_Schuin_Links_Onder.Size = new System.Drawing.Size(184, 22);
            this.cmenu_Rand_Schuin_Links_Onder.Tag = "SchuinLO";
            this.cmenu_Rand_Schuin_Links_Onder.Text = "Schuin Onder Links";
            this.cmenu_Rand_Schuin_Links_Onder.Click += new System.EventHandler(this.cmenu_Rand_Click);
            // 
            // toolStripSeparator8
            // 
            this.toolStripSeparator8.Name = "toolStripSeparator8";
            this.toolStripSeparator8.Size = new System.Drawing.Size(181, 6);
            // 
            // cmenu_Renden_Boog_Links_Boven
            // 
            this.cmenu_Renden_Boog_Links_Boven.Image = ((System.Drawing.Image)(resources.GetObject("cmenu_Renden_Boog_Links_Boven.Image")));
            this.cmenu_Renden_Boog_Links_Boven.ImageTransparentColor = System.Drawing.Color.Black;
            this.cmenu_Renden_Boog_Links_Boven.Name = "cmenu_Renden_Boog_Links_Boven";
            this.cmenu_Renden_Boog_Links_Boven.Size = new System.Drawing.Size(184, 22);
            this.cmenu_Renden_Boog_Links_Boven.Tag = "BoogLB";
            this.cmenu_Renden_Boog_Links_Boven.Text = "Boog Boven Links";
            this.cmenu_Renden_Boog_Links_Boven.Click += new System.EventHandler(this.cmenu_Rand_Click);
            // 
            // cmenu_Boog_Rechts_Boven
            // 
            this.cmenu_Boog_Rechts_Boven.Image = ((System.Drawing.Image)(resources.GetObject("cmenu_Boog_Rechts_Boven.Image")));
            this.cmenu_Boog_Rechts_Boven.ImageTransparentColor = System.Drawing.Color.Black;
            this.cmenu_Boog_Rechts_Boven.Name = "cmenu_Boog_Rechts_Boven";
            this.cmenu_Boog_Rechts_Boven.Size = new System.Drawing.Size(184, 22);
            this.cmenu_Boog_Rechts_Boven.Tag = "BoogRB";
            this.cmenu_Boog_Rechts_Boven.Text = "Boog Boven Rechts";
            this.cmenu_Boog_Rechts_Boven.Click += new System.EventHandler(this.cmenu_Rand_Click);
            // 
            // cmenu_Rand_Boog_Rects_Onder
            // 
            this.cmenu_Rand_Boog_Rects_Onder.Image = ((System.Drawing.Image)(resources.GetObject("cmenu_Rand_Boog_Rects_Onder.Image")));
            this.cmenu_Rand_Boog_Rects_Onder.ImageTransparentColor = System.Drawing.Color.Black;
            this.cmenu_Rand_Boog_Rects_Onder.Name = "cmenu_Rand_Boog_Rects_Onder";
            this.cmenu_Rand_Boog_Rects_Onder.Size = new System.Drawing.Size(184, 22);
            this.cmenu_Rand_Boog_Rects_Onder.Tag = "BoogRO";
            this.cmenu_Rand_Boog_Rects_Onder.Text = "Boog Onder Rechts";
            this.cmenu_Rand_Boog_Rects_Onder.Click += new System.EventHandler(this.cmenu_Rand_Click);
            // 
            // cmenu_Rand_Boog_Links_Onder
            // 
            this.cmenu_Rand_Boog_Links_Onder.Image = ((System.Drawing.Image)(resources.GetObject("cmenu_Rand_Boog_Links_Onder.Image")));
            this.cmenu_Rand_Boog_Links_Onder.ImageTransparentColor = System.Drawing.Color.Black;
            this.cmenu_Rand_Boog_Links_Onder.Name = "cmenu_Rand_Boog_Links_Onder";
            this.cmenu_Rand_Boog_Links_Onder.Size = new System.Drawing.Size(184, 22);
            this.cmenu_Rand_Boog_Links_Onder.Tag = "BoogLO";
            this.cmenu_Rand_Boog_Links_Onder.Text = "Boog Onder Links";
            this.cmenu_Rand_Boog_Links_Onder.Click += new System.EventHandler(this.cmenu_Rand_Click);
            // 
            // toolStripSeparator9
            // 
            this.toolStripSeparator9.Name = "toolStripSeparator9";
            this.toolStripSeparator9.Size = new System.Drawing.Size(181, 6);
            // 
            // cmenu_Boog_Boven
            // 
            this.cmenu_Boog_Boven.Image = ((System.Drawing.Image)(resources.GetObject("cmenu_Boog_Boven.Image")));
            this.cmenu_Boog_Boven.ImageTransparentColor = System.Drawing.Color.Black;
            this.cmenu_Boog_Boven.Name = "cmenu_Boog_Boven";
            this.cmenu_Boog_Boven.Size = new System.Drawing.Size(184, 22);
            this.cmenu_Boog_Boven.Tag = "BoogB";
            this.cmenu_Boog_Boven.Text = "Boog Boven";
            this.cmenu_Boog_Boven.Click += new System.EventHandler(this.cmenu_Rand_Click);

            //
            // cmenu_maak_gat
            //
            this.cmenu_maak_gat.Image = global::TelroRixUI.Properties.Resources.Gebouwmodel;
            this.cmenu_maak_gat.Name = "cmenu_maak_gat";
            this.cmenu_maak_gat.Size = new System.Drawing.Size(211, 22);
            this.cmenu_maak_gat.Text = "Maak Gat";
            this.cmenu_maak_gat.Click += new System.EventHandler(this.cmenu_MaakGat_Click);
            
            // 
            // cmenu_vervang
            // 
            this.cmenu_vervang.Name = "cmenu_vervang";
            this.cmenu_vervang.Size = new System.Drawing.Size(61, 4);
            // 
            // chkAlsEenVulling
            // 
            this.chkAlsEenVulling.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.chkAlsEenVulling.AutoSize = true;
            this.chkAlsEenVulling.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(189)))), ((int)(((byte)(201)))), ((int)(((byte)(213)))));
            this.chkAlsEenVulling.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chkAlsEenVulling.ForeColor = System.Drawing.SystemColors.MenuText;
            this.chkAlsEenVulling.Location = new System.Drawing.Point(129, 89);
            this.chkAlsEenVulling.Name = "chkAlsEenVulling";
            this.chkAlsEenVulling.Size = new System.Drawing.Size(95, 17);
            this.chkAlsEenVulling.TabIndex = 8;
            this.chkAlsEenVulling.Text = "Samenvoegen";
            this.toolTip1.SetToolTip(this.chkAlsEenVulling, "Meerdere geselecteerde vullingen als een vulling plaatsen");
            this.chkAlsEenVulling.UseVisualStyleBackColor = false;
            this.chkAlsEenVulling.CheckedChanged += new System.EventHandler(this.chkAlsEenVulling_CheckedChanged);
            // 
            // cymeliaSplitsVullingHorizontaal
            // 
            this.cymeliaSplitsVullingHorizontaal.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.cymeliaSplitsVullingHorizontaal.ImageKeyHot = "SplitsVullingHorizontaal";
            this.cymeliaSplitsVullingHorizontaal.ImageKeyNormal = "SplitsVullingHorizontaal";
            this.cymeliaSplitsVullingHorizontaal.ImageList = this.img_acties;
            this.cymeliaSplitsVullingHorizontaal.KwastAchterKleur = System.Drawing.Color.White;
            this.cymeliaSplitsVullingHorizontaal.Location = new System.Drawing.Point(190, 480);
            this.cymeliaSplitsVullingHorizontaal.Name = "cymeliaSplitsVullingHorizontaal";
            this.cymeliaSplitsVullingHorizontaal.Size = new System.Drawing.Size(24, 23);
            this.cymeliaSplitsVullingHorizontaal.TabIndex = 9;
            this.cymeliaSplitsVullingHorizontaal.Text = "Nieuw";
            this.toolTip1.SetToolTip(this.cymeliaSplitsVullingHorizontaal, "Splits Vulling Horizontaal (H)");
            this.cymeliaSplitsVullingHorizontaal.UseVisualStyleBackColor = true;
            this.cymeliaSplitsVullingHorizontaal.Click += new System.EventHandler(this.dbbSplitsVullingHorizontaal_Click);
            // 
            // cymeliaSplitsVullingVerticaal
            // 
            this.cymeliaSplitsVullingVerticaal.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.cymeliaSplitsVullingVerticaal.ImageKeyHot = "SplitsVullingVerticaal";
            this.cymeliaSplitsVullingVerticaal.ImageKeyNormal = "SplitsVullingVerticaal";
            this.cymeliaSplitsVullingVerticaal.ImageList = this.img_acties;
            this.cymeliaSplitsVullingVerticaal.KwastAchterKleur = System.Drawing.Color.White;
            this.cymeliaSplitsVullingVerticaal.Location = new System.Drawing.Point(162, 480);
            this.cymeliaSplitsVullingVerticaal.Name = "cymeliaSplitsVullingVerticaal";
            this.cymeliaSplitsVullingVerticaal.Size = new System.Drawing.Size(24, 23);
            this.cymeliaSplitsVullingVerticaal.TabIndex = 10;
            this.cymeliaSplitsVullingVerticaal.Text = "Nieuw";
            this.toolTip1.SetToolTip(this.cymeliaSplitsVullingVerticaal, "Splits Vulling Verticaal (K)");
            this.cymeliaSplitsVullingVerticaal.UseVisualStyleBackColor = true;
            this.cymeliaSplitsVullingVerticaal.Click += new System.EventHandler(this.dbbSplitsVullingVerticaal_Click);
            // 
            // btn_grid_min
            // 
            this.btn_grid_min.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btn_grid_min.DropDownControl = this.cmenu_grid_min;
            this.btn_grid_min.ImageKeyHot = "Verwijder";
            this.btn_grid_min.ImageKeyNormal = "Verwijder";
            this.btn_grid_min.ImageList = this.img_acties;
            this.btn_grid_min.Location = new System.Drawing.Point(35, 536);
            this.btn_grid_min.Name = "btn_grid_min";
            this.btn_grid_min.Size = new System.Drawing.Size(30, 23);
            this.btn_grid_min.TabIndex = 6;
            this.btn_grid_min.Text = "Rij of kolom verwijderen";
            this.toolTip1.SetToolTip(this.btn_grid_min, "Verwijder een rij of kolom");
            this.btn_grid_min.UseVisualStyleBackColor = true;
            // 
            // cmenu_grid_min
            // 
            this.cmenu_grid_min.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cmenu_grid_min_links,
            this.cmenu_grid_min_rechts,
            this.toolStripSeparator3,
            this.cmenu_grid_min_boven,
            this.cmenu_grid_min_onder});
            this.cmenu_grid_min.Name = "cmenu_grid_plus";
            this.cmenu_grid_min.Size = new System.Drawing.Size(217, 98);
            this.cmenu_grid_min.Opening += new System.ComponentModel.CancelEventHandler(this.cmenu_grid_min_Opening);
            // 
            // cmenu_grid_min_links
            // 
            this.cmenu_grid_min_links.Image = ((System.Drawing.Image)(resources.GetObject("cmenu_grid_min_links.Image")));
            this.cmenu_grid_min_links.Name = "cmenu_grid_min_links";
            this.cmenu_grid_min_links.Size = new System.Drawing.Size(216, 22);
            this.cmenu_grid_min_links.Text = "Linkse kolom verwijderen";
            this.cmenu_grid_min_links.Click += new System.EventHandler(this.cmenu_grid_min_links_Click);
            // 
            // cmenu_grid_min_rechts
            // 
            this.cmenu_grid_min_rechts.Image = ((System.Drawing.Image)(resources.GetObject("cmenu_grid_min_rechts.Image")));
            this.cmenu_grid_min_rechts.Name = "cmenu_grid_min_rechts";
            this.cmenu_grid_min_rechts.Size = new System.Drawing.Size(216, 22);
            this.cmenu_grid_min_rechts.Text = "Rechtse kolom verwijderen";
            this.cmenu_grid_min_rechts.Click += new System.EventHandler(this.cmenu_grid_min_rechts_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(213, 6);
            // 
            // cmenu_grid_min_boven
            // 
            this.cmenu_grid_min_boven.Image = ((System.Drawing.Image)(resources.GetObject("cmenu_grid_min_boven.Image")));
            this.cmenu_grid_min_boven.Name = "cmenu_grid_min_boven";
            this.cmenu_grid_min_boven.Size = new System.Drawing.Size(216, 22);
            this.cmenu_grid_min_boven.Text = "Bovenste rij verwijderen";
            this.cmenu_grid_min_boven.Click += new System.EventHandler(this.cmenu_grid_min_boven_Click);
            // 
            // cmenu_grid_min_onder
            // 
            this.cmenu_grid_min_onder.Image = ((System.Drawing.Image)(resources.GetObject("cmenu_grid_min_onder.Image")));
            this.cmenu_grid_min_onder.Name = "cmenu_grid_min_onder";
            this.cmenu_grid_min_onder.Size = new System.Drawing.Size(216, 22);
            this.cmenu_grid_min_onder.Text = "Onderste rij verwijderen";
            this.cmenu_grid_min_onder.Click += new System.EventHandler(this.cmenu_grid_min_onder_Click);
            // 
            // btn_grid_plus
            // 
            this.btn_grid_plus.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btn_grid_plus.DropDownControl = this.cmenu_grid_plus;
            this.btn_grid_plus.ImageKeyHot = "GridKolomLinks";
            this.btn_grid_plus.ImageKeyNormal = "GridKolomLinks";
            this.btn_grid_plus.ImageList = this.img_acties;
            this.btn_grid_plus.Location = new System.Drawing.Point(2, 536);
            this.btn_grid_plus.Name = "btn_grid_plus";
            this.btn_grid_plus.Size = new System.Drawing.Size(30, 23);
            this.btn_grid_plus.TabIndex = 5;
            this.btn_grid_plus.Text = "Rij of kolom toevoegen";
            this.toolTip1.SetToolTip(this.btn_grid_plus, "Voeg een rij of kolom toe");
            this.btn_grid_plus.UseVisualStyleBackColor = true;
            this.btn_grid_plus.Click += new System.EventHandler(this.btn_grid_plus_Click);
            // 
            // cmenu_grid_plus
            // 
            this.cmenu_grid_plus.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cmenu_grid_plus_links,
            this.cmenu_grid_plus_rechts,
            this.toolStripSeparator2,
            this.cmenu_grid_plus_boven,
            this.cmenu_grid_plus_onder,
            this.toolStripSeparator4,
            this.cmenu_grid_plus_splits_kolom,
            this.cmenu_grid_plus_splits_rij});
            this.cmenu_grid_plus.Name = "cmenu_grid_plus";
            this.cmenu_grid_plus.Size = new System.Drawing.Size(225, 148);
            // 
            // cmenu_grid_plus_links
            // 
            this.cmenu_grid_plus_links.Image = ((System.Drawing.Image)(resources.GetObject("cmenu_grid_plus_links.Image")));
            this.cmenu_grid_plus_links.Name = "cmenu_grid_plus_links";
            this.cmenu_grid_plus_links.Size = new System.Drawing.Size(224, 22);
            this.cmenu_grid_plus_links.Text = "Een kolom links toevoegen";
            this.cmenu_grid_plus_links.Click += new System.EventHandler(this.btn_grid_links_Click);
            // 
            // cmenu_grid_plus_rechts
            // 
            this.cmenu_grid_plus_rechts.Image = ((System.Drawing.Image)(resources.GetObject("cmenu_grid_plus_rechts.Image")));
            this.cmenu_grid_plus_rechts.Name = "cmenu_grid_plus_rechts";
            this.cmenu_grid_plus_rechts.Size = new System.Drawing.Size(224, 22);
            this.cmenu_grid_plus_rechts.Text = "Een kolom rechts toevoegen";
            this.cmenu_grid_plus_rechts.Click += new System.EventHandler(this.btn_grid_rechts_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(221, 6);
            // 
            // cmenu_grid_plus_boven
            // 
            this.cmenu_grid_plus_boven.Image = ((System.Drawing.Image)(resources.GetObject("cmenu_grid_plus_boven.Image")));
            this.cmenu_grid_plus_boven.Name = "cmenu_grid_plus_boven";
            this.cmenu_grid_plus_boven.Size = new System.Drawing.Size(224, 22);
            this.cmenu_grid_plus_boven.Text = "Een rij boven toevoegen";
            this.cmenu_grid_plus_boven.Click += new System.EventHandler(this.btn_grid_boven_Click);
            // 
            // cmenu_grid_plus_onder
            // 
            this.cmenu_grid_plus_onder.Image = ((System.Drawing.Image)(resources.GetObject("cmenu_grid_plus_onder.Image")));
            this.cmenu_grid_plus_onder.Name = "cmenu_grid_plus_onder";
            this.cmenu_grid_plus_onder.Size = new System.Drawing.Size(224, 22);
            this.cmenu_grid_plus_onder.Text = "Een rij onder toevoegen";
            this.cmenu_grid_plus_onder.Click += new System.EventHandler(this.btn_grid_onder_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(221, 6);
            // 
            // cmenu_grid_plus_splits_kolom
            // 
            this.cmenu_grid_plus_splits_kolom.Image = global::TelroRixUI.Properties.Resources.GridSplitsenVerticaal;
            this.cmenu_grid_plus_splits_kolom.Name = "cmenu_grid_plus_splits_kolom";
            this.cmenu_grid_plus_splits_kolom.Size = new System.Drawing.Size(224, 22);
            this.cmenu_grid_plus_splits_kolom.Text = "Een kolom splitsen";
            this.cmenu_grid_plus_splits_kolom.Click += new System.EventHandler(this.cmenu_grid_plus_splits_kolom_Click);
            // 
            // cmenu_grid_plus_splits_rij
            // 
            this.cmenu_grid_plus_splits_rij.Image = global::TelroRixUI.Properties.Resources.GridSplitsenHorizontaal;
            this.cmenu_grid_plus_splits_rij.Name = "cmenu_grid_plus_splits_rij";
            this.cmenu_grid_plus_splits_rij.Size = new System.Drawing.Size(224, 22);
            this.cmenu_grid_plus_splits_rij.Text = "Een rij splitsen";
            this.cmenu_grid_plus_splits_rij.Click += new System.EventHandler(this.cmenu_grid_plus_splits_rij_Click);
            // 
            // btn_rooster
            // 
            this.btn_rooster.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btn_rooster.DropDownControl = this.cmenu_ventilatieroosters;
            this.btn_rooster.ImageKeyHot = "Ventilatie";
            this.btn_rooster.ImageKeyNormal = "Ventilatie";
            this.btn_rooster.ImageList = this.img_acties;
            this.btn_rooster.Location = new System.Drawing.Point(62, 480);
            this.btn_rooster.Name = "btn_rooster";
            this.btn_rooster.Size = new System.Drawing.Size(30, 23);
            this.btn_rooster.TabIndex = 4;
            this.btn_rooster.Text = "Ventilatierooster";
            this.toolTip1.SetToolTip(this.btn_rooster, "Ventilatierooster toevoegen (V)");
            this.btn_rooster.UseVisualStyleBackColor = true;
            this.btn_rooster.DropDownClick += new System.EventHandler(this.btn_rooster_DropDownClick);
            this.btn_rooster.Click += new System.EventHandler(this.btn_rooster_Click);
            // 
            // btn_redo
            // 
            this.btn_redo.ImageKeyHot = "Redo";
            this.btn_redo.ImageKeyNormal = "Redo";
            this.btn_redo.ImageList = this.img_acties;
            this.btn_redo.KwastAchterKleur = System.Drawing.Color.White;
            this.btn_redo.Location = new System.Drawing.Point(153, 56);
            this.btn_redo.Name = "btn_redo";
            this.btn_redo.Size = new System.Drawing.Size(24, 23);
            this.btn_redo.TabIndex = 2;
            this.btn_redo.Text = "Nieuw";
            this.toolTip1.SetToolTip(this.btn_redo, "Opnieuw (N)");
            this.btn_redo.UseVisualStyleBackColor = true;
            this.btn_redo.Visible = false;
            this.btn_redo.Click += new System.EventHandler(this.btn_redo_Click);
            // 
            // btn_undo
            // 
            this.btn_undo.ImageKeyHot = "Undo";
            this.btn_undo.ImageKeyNormal = "Undo";
            this.btn_undo.ImageList = this.img_acties;
            this.btn_undo.KwastAchterKleur = System.Drawing.Color.White;
            this.btn_undo.Location = new System.Drawing.Point(125, 56);
            this.btn_undo.Name = "btn_undo";
            this.btn_undo.Size = new System.Drawing.Size(24, 23);
            this.btn_undo.TabIndex = 2;
            this.btn_undo.Text = "Nieuw";
            this.toolTip1.SetToolTip(this.btn_undo, "Ongedaan maken");
            this.btn_undo.UseVisualStyleBackColor = true;
            this.btn_undo.Visible = false;
            this.btn_undo.Click += new System.EventHandler(this.btn_undo_Click);
            // 
            // btn_info
            // 
            this.btn_info.ImageKeyHot = "Informatie";
            this.btn_info.ImageKeyNormal = "Informatie";
            this.btn_info.ImageList = this.img_acties;
            this.btn_info.KwastAchterKleur = System.Drawing.Color.White;
            this.btn_info.Location = new System.Drawing.Point(97, 56);
            this.btn_info.Name = "btn_info";
            this.btn_info.Size = new System.Drawing.Size(24, 23);
            this.btn_info.TabIndex = 2;
            this.btn_info.Text = "Nieuw";
            this.toolTip1.SetToolTip(this.btn_info, "Kozijn informatie (I)");
            this.btn_info.UseVisualStyleBackColor = true;
            this.btn_info.Click += new System.EventHandler(this.btn_info_Click);
            // 
            // btn_zoom
            // 
            this.btn_zoom.ImageKeyHot = "ZoomGeheel";
            this.btn_zoom.ImageKeyNormal = "ZoomGeheel";
            this.btn_zoom.ImageList = this.img_acties;
            this.btn_zoom.KwastAchterKleur = System.Drawing.Color.White;
            this.btn_zoom.Location = new System.Drawing.Point(69, 56);
            this.btn_zoom.Name = "btn_zoom";
            this.btn_zoom.Size = new System.Drawing.Size(24, 23);
            this.btn_zoom.TabIndex = 2;
            this.btn_zoom.Text = "Nieuw";
            this.toolTip1.SetToolTip(this.btn_zoom, "Zoom geheel");
            this.btn_zoom.UseVisualStyleBackColor = true;
            this.btn_zoom.Click += new System.EventHandler(this.btn_zoom_Click);
            // 
            // btn_resetgrid
            // 
            this.btn_resetgrid.ImageKeyHot = "GridReset";
            this.btn_resetgrid.ImageKeyNormal = "GridReset";
            this.btn_resetgrid.ImageList = this.img_acties;
            this.btn_resetgrid.Location = new System.Drawing.Point(35, 56);
            this.btn_resetgrid.Name = "btn_resetgrid";
            this.btn_resetgrid.Size = new System.Drawing.Size(30, 23);
            this.btn_resetgrid.TabIndex = 2;
            this.btn_resetgrid.Text = "Nieuw grid";
            this.toolTip1.SetToolTip(this.btn_resetgrid, "Nieuw grid (N)");
            this.btn_resetgrid.UseVisualStyleBackColor = true;
            this.btn_resetgrid.Click += new System.EventHandler(this.btn_resetgrid_Click);
            // 
            // btn_verwijder
            // 
            this.btn_verwijder.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btn_verwijder.DropDownControl = this.cmenu_verwijder;
            this.btn_verwijder.ImageKeyHot = "Verwijder";
            this.btn_verwijder.ImageKeyNormal = "Verwijder";
            this.btn_verwijder.ImageList = this.img_acties;
            this.btn_verwijder.Location = new System.Drawing.Point(29, 480);
            this.btn_verwijder.Name = "btn_verwijder";
            this.btn_verwijder.Size = new System.Drawing.Size(30, 23);
            this.btn_verwijder.TabIndex = 2;
            this.btn_verwijder.Text = "Verwijder geselecteerde elementen (Ctrl + Del)";
            this.toolTip1.SetToolTip(this.btn_verwijder, "Verwijder geselecteerde elementen (Ctrl + Delete)");
            this.btn_verwijder.UseVisualStyleBackColor = true;
            this.btn_verwijder.DropDownClick += new System.EventHandler(this.btn_verwijder_DropDownClick);
            this.btn_verwijder.Click += new System.EventHandler(this.btn_verwijder_Click);
            // 
            // btn_stolp
            // 
            this.btn_stolp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btn_stolp.DropDownControl = this.cmenu_stolp;
            this.btn_stolp.ImageKeyHot = "StolpPlaatsen";
            this.btn_stolp.ImageKeyNormal = "StolpPlaatsen";
            this.btn_stolp.ImageList = this.img_acties;
            this.btn_stolp.Location = new System.Drawing.Point(95, 480);
            this.btn_stolp.Name = "btn_stolp";
            this.btn_stolp.Size = new System.Drawing.Size(30, 23);
            this.btn_stolp.TabIndex = 2;
            this.btn_stolp.Text = "Nieuw";
            this.toolTip1.SetToolTip(this.btn_stolp, "Plaats stolpprofiel");
            this.btn_stolp.UseVisualStyleBackColor = true;
            this.btn_stolp.DropDownClick += new System.EventHandler(this.btn_stolp_DropDownClick);
            this.btn_stolp.Click += new System.EventHandler(this.btn_stolp_Click);
            // 
            // btn_vlakverdeling
            // 
            this.btn_vlakverdeling.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btn_vlakverdeling.DropDownControl = this.cmenu_verwijder;
            this.btn_vlakverdeling.ImageKeyHot = "Vlakverdeling";
            this.btn_vlakverdeling.ImageKeyNormal = "Vlakverdeling";
            this.btn_vlakverdeling.ImageList = this.img_acties;
            this.btn_vlakverdeling.Location = new System.Drawing.Point(128, 480);
            this.btn_vlakverdeling.Name = "btn_vlakverdeling";
            this.btn_vlakverdeling.Size = new System.Drawing.Size(30, 23);
            this.btn_vlakverdeling.TabIndex = 2;
            this.btn_vlakverdeling.Text = "Nieuw";
            this.toolTip1.SetToolTip(this.btn_vlakverdeling, "Roedes plaatsen (R)");
            this.btn_vlakverdeling.UseVisualStyleBackColor = true;
            this.btn_vlakverdeling.Click += new System.EventHandler(this.btn_vlakverdeling_Click);
            // 
            // btn_grid_crop
            // 
            this.btn_grid_crop.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btn_grid_crop.ImageKeyHot = "GridCrop";
            this.btn_grid_crop.ImageKeyNormal = "GridCrop";
            this.btn_grid_crop.ImageList = this.img_acties;
            this.btn_grid_crop.KwastAchterKleur = System.Drawing.Color.White;
            this.btn_grid_crop.Location = new System.Drawing.Point(125, 536);
            this.btn_grid_crop.Name = "btn_grid_crop";
            this.btn_grid_crop.Size = new System.Drawing.Size(24, 23);
            this.btn_grid_crop.TabIndex = 2;
            this.btn_grid_crop.Text = "Uitsnijden";
            this.toolTip1.SetToolTip(this.btn_grid_crop, "Uitsnijden (C)");
            this.btn_grid_crop.UseVisualStyleBackColor = true;
            this.btn_grid_crop.Click += new System.EventHandler(this.btn_grid_crop_Click);
            // 
            // btn_grid_splits
            // 
            this.btn_grid_splits.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btn_grid_splits.ImageKeyHot = "GridSplitsen";
            this.btn_grid_splits.ImageKeyNormal = "GridSplitsen";
            this.btn_grid_splits.ImageList = this.img_acties;
            this.btn_grid_splits.KwastAchterKleur = System.Drawing.Color.White;
            this.btn_grid_splits.Location = new System.Drawing.Point(96, 536);
            this.btn_grid_splits.Name = "btn_grid_splits";
            this.btn_grid_splits.Size = new System.Drawing.Size(24, 23);
            this.btn_grid_splits.TabIndex = 2;
            this.btn_grid_splits.Text = "Nieuw";
            this.toolTip1.SetToolTip(this.btn_grid_splits, "Splitsen");
            this.btn_grid_splits.UseVisualStyleBackColor = true;
            this.btn_grid_splits.Click += new System.EventHandler(this.btn_grid_splits_Click);
            // 
            // btn_grid_samenvoegen
            // 
            this.btn_grid_samenvoegen.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btn_grid_samenvoegen.ImageKeyHot = "GridSamenvoegen";
            this.btn_grid_samenvoegen.ImageKeyNormal = "GridSamenvoegen";
            this.btn_grid_samenvoegen.ImageList = this.img_acties;
            this.btn_grid_samenvoegen.KwastAchterKleur = System.Drawing.Color.White;
            this.btn_grid_samenvoegen.Location = new System.Drawing.Point(68, 536);
            this.btn_grid_samenvoegen.Name = "btn_grid_samenvoegen";
            this.btn_grid_samenvoegen.Size = new System.Drawing.Size(24, 23);
            this.btn_grid_samenvoegen.TabIndex = 2;
            this.btn_grid_samenvoegen.Text = "Nieuw";
            this.toolTip1.SetToolTip(this.btn_grid_samenvoegen, "Samenvoegen");
            this.btn_grid_samenvoegen.UseVisualStyleBackColor = true;
            this.btn_grid_samenvoegen.Click += new System.EventHandler(this.btn_grid_samenvoegen_Click);
            // 
            // btn_vervang
            // 
            this.btn_vervang.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btn_vervang.ImageKeyHot = "Vervangen";
            this.btn_vervang.ImageKeyNormal = "Vervangen";
            this.btn_vervang.ImageList = this.img_acties;
            this.btn_vervang.KwastAchterKleur = System.Drawing.Color.White;
            this.btn_vervang.Location = new System.Drawing.Point(2, 480);
            this.btn_vervang.Name = "btn_vervang";
            this.btn_vervang.Size = new System.Drawing.Size(24, 23);
            this.btn_vervang.TabIndex = 2;
            this.btn_vervang.Text = "Nieuw";
            this.toolTip1.SetToolTip(this.btn_vervang, "Vervangen (Spatie balk)");
            this.btn_vervang.UseVisualStyleBackColor = true;
            this.btn_vervang.Click += new System.EventHandler(this.btn_vervang_Click);
            // 
            // btn_nieuw
            // 
            this.btn_nieuw.DropDownControl = this.cmenu_nieuw;
            this.btn_nieuw.ImageKeyHot = "Nieuw";
            this.btn_nieuw.ImageKeyNormal = "Nieuw";
            this.btn_nieuw.ImageList = this.img_acties;
            this.btn_nieuw.Location = new System.Drawing.Point(0, 56);
            this.btn_nieuw.Name = "btn_nieuw";
            this.btn_nieuw.Size = new System.Drawing.Size(30, 23);
            this.btn_nieuw.TabIndex = 2;
            this.btn_nieuw.Text = "Nieuw";
            this.toolTip1.SetToolTip(this.btn_nieuw, "Nieuw aanzicht (N)");
            this.btn_nieuw.UseVisualStyleBackColor = true;
            this.btn_nieuw.Click += new System.EventHandler(this.btn_nieuw_Click);
            // 
            // serieKeuzeControl1
            // 
            this.serieKeuzeControl1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.serieKeuzeControl1.BackColor = System.Drawing.Color.Transparent;
            this.serieKeuzeControl1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.serieKeuzeControl1.InfoPrefix = "";
            this.serieKeuzeControl1.KnopTekst = "...";
            this.serieKeuzeControl1.Location = new System.Drawing.Point(0, 28);
            this.serieKeuzeControl1.Name = "serieKeuzeControl1";
            this.serieKeuzeControl1.SelectedItem = null;
            this.serieKeuzeControl1.Size = new System.Drawing.Size(226, 24);
            this.serieKeuzeControl1.TabIndex = 1;
            this.toolTip1.SetToolTip(this.serieKeuzeControl1, "Kies Kozijnserie (S)");
            // 
            // checkBox1
            // 
            this.checkBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.checkBox1.AutoSize = true;
            this.checkBox1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(189)))), ((int)(((byte)(201)))), ((int)(((byte)(213)))));
            this.checkBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.checkBox1.ForeColor = System.Drawing.SystemColors.MenuText;
            this.checkBox1.Location = new System.Drawing.Point(129, 5);
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.Size = new System.Drawing.Size(73, 17);
            this.checkBox1.TabIndex = 15;
            this.checkBox1.Text = "Spiegelen";
            this.toolTip1.SetToolTip(this.checkBox1, "Meerdere geselecteerde vullingen als een vulling plaatsen");
            this.checkBox1.UseVisualStyleBackColor = false;
            this.checkBox1.Visible = false;
            this.checkBox1.CheckedChanged += new System.EventHandler(this.cmenu_spiegel_Click);
            // 
            // img_draai_24
            // 
            this.img_draai_24.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("img_draai_24.ImageStream")));
            this.img_draai_24.TransparentColor = System.Drawing.Color.Transparent;
            this.img_draai_24.Images.SetKeyName(0, "VastBinnen");
            this.img_draai_24.Images.SetKeyName(1, "VastBuiten");
            this.img_draai_24.Images.SetKeyName(2, "DraaiBinnenLinks");
            this.img_draai_24.Images.SetKeyName(3, "DraaiBinnenRechts");
            this.img_draai_24.Images.SetKeyName(4, "DraaiBinnenLinksVal");
            this.img_draai_24.Images.SetKeyName(5, "DraaiBinnenRechtsVal");
            this.img_draai_24.Images.SetKeyName(6, "DraaiBinnenVal");
            this.img_draai_24.Images.SetKeyName(7, "DraaiBuitenLinks");
            this.img_draai_24.Images.SetKeyName(8, "DraaiBuitenRechts");
            this.img_draai_24.Images.SetKeyName(9, "DraaiBuitenLinksUitzet");
            this.img_draai_24.Images.SetKeyName(10, "DraaiBuitenRechtsUitzet");
            this.img_draai_24.Images.SetKeyName(11, "DraaiBuitenUitzet");
            this.img_draai_24.Images.SetKeyName(12, "DraaiBuitenUitzetZak");
            this.img_draai_24.Images.SetKeyName(13, "SchuifBuitenLinks");
            this.img_draai_24.Images.SetKeyName(14, "SchuifBuitenRechts");
            this.img_draai_24.Images.SetKeyName(15, "SchuifBinnenLinks");
            this.img_draai_24.Images.SetKeyName(16, "SchuifBinnenRechts");
            this.img_draai_24.Images.SetKeyName(17, "DraaiBuitenDubbel");
            this.img_draai_24.Images.SetKeyName(18, "DraaiBinnenDubbel");
            this.img_draai_24.Images.SetKeyName(19, "DraaiBinnenKiepDubbel");
            this.img_draai_24.Images.SetKeyName(20, "DraaiBinnenKiepDubbel2");
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.pan_actie);
            this.splitContainer1.Panel1MinSize = 168;
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.dh2DViewer1);
            this.splitContainer1.Panel2.Controls.Add(this.kozijnVullingMaat1);
            this.splitContainer1.Size = new System.Drawing.Size(761, 562);
            this.splitContainer1.SplitterDistance = 227;
            this.splitContainer1.TabIndex = 8;
            // 
            // pan_actie
            // 
            this.pan_actie.BackColor = System.Drawing.Color.White;
            this.pan_actie.Controls.Add(this.checkBox1);
            this.pan_actie.Controls.Add(this.tableLayoutPanel2);
            this.pan_actie.Controls.Add(this.tabVullingen);
            this.pan_actie.Controls.Add(this.cymeliaSplitsVullingHorizontaal);
            this.pan_actie.Controls.Add(this.cymeliaSplitsVullingVerticaal);
            this.pan_actie.Controls.Add(this.chkAlsEenVulling);
            this.pan_actie.Controls.Add(this.btn_draai08);
            this.pan_actie.Controls.Add(this.btn_grid_min);
            this.pan_actie.Controls.Add(this.btn_grid_plus);
            this.pan_actie.Controls.Add(this.btn_rooster);
            this.pan_actie.Controls.Add(this.tree_vullingen);
            this.pan_actie.Controls.Add(this.btn_redo);
            this.pan_actie.Controls.Add(this.btn_undo);
            this.pan_actie.Controls.Add(this.btn_info);
            this.pan_actie.Controls.Add(this.btn_zoom);
            this.pan_actie.Controls.Add(this.btn_resetgrid);
            this.pan_actie.Controls.Add(this.btn_draai07);
            this.pan_actie.Controls.Add(this.btn_draai06);
            this.pan_actie.Controls.Add(this.btn_draai05);
            this.pan_actie.Controls.Add(this.btn_draai04);
            this.pan_actie.Controls.Add(this.btn_draai03);
            this.pan_actie.Controls.Add(this.btn_draai02);
            this.pan_actie.Controls.Add(this.btn_verwijder);
            this.pan_actie.Controls.Add(this.btn_stolp);
            this.pan_actie.Controls.Add(this.btn_vlakverdeling);
            this.pan_actie.Controls.Add(this.btn_grid_crop);
            this.pan_actie.Controls.Add(this.btn_grid_splits);
            this.pan_actie.Controls.Add(this.btn_grid_samenvoegen);
            this.pan_actie.Controls.Add(this.btn_vervang);
            this.pan_actie.Controls.Add(this.btn_draai01);
            this.pan_actie.Controls.Add(this.btn_nieuw);
            this.pan_actie.Controls.Add(this.serieKeuzeControl1);
            this.pan_actie.Controls.Add(this.groepHeader4);
            this.pan_actie.Controls.Add(this.groepHeader3);
            this.pan_actie.Controls.Add(this.groepHeader2);
            this.pan_actie.Controls.Add(this.groepHeader1);
            this.pan_actie.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pan_actie.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.pan_actie.Location = new System.Drawing.Point(0, 0);
            this.pan_actie.Name = "pan_actie";
            this.pan_actie.Size = new System.Drawing.Size(227, 562);
            this.pan_actie.TabIndex = 7;
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel2.ColumnCount = 3;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tableLayoutPanel2.Controls.Add(this.vulDeur, 2, 0);
            this.tableLayoutPanel2.Controls.Add(this.vuRaam, 1, 0);
            this.tableLayoutPanel2.Controls.Add(this.vulVast, 0, 0);
            this.tableLayoutPanel2.Location = new System.Drawing.Point(0, 112);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 1;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel2.Size = new System.Drawing.Size(227, 56);
            this.tableLayoutPanel2.TabIndex = 14;
            // 
            // vulDeur
            // 
            this.vulDeur.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.vulDeur.Appearance = System.Windows.Forms.Appearance.Button;
            this.vulDeur.FlatAppearance.BorderColor = System.Drawing.Color.LightGray;
            this.vulDeur.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(224)))), ((int)(((byte)(192)))));
            this.vulDeur.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.vulDeur.ImageIndex = 0;
            this.vulDeur.ImageList = this.imageList1;
            this.vulDeur.Location = new System.Drawing.Point(151, 1);
            this.vulDeur.Margin = new System.Windows.Forms.Padding(1);
            this.vulDeur.Name = "vulDeur";
            this.vulDeur.Size = new System.Drawing.Size(75, 54);
            this.vulDeur.TabIndex = 13;
            this.vulDeur.Text = "Deur";
            this.vulDeur.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.vulDeur.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.vulDeur.UseVisualStyleBackColor = false;
            this.vulDeur.CheckedChanged += new System.EventHandler(this.vulDeur_CheckedChanged);
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.White;
            this.imageList1.Images.SetKeyName(0, "ZoekDeur.png");
            this.imageList1.Images.SetKeyName(1, "ZoekGlas.png");
            this.imageList1.Images.SetKeyName(2, "ZoekPaneel.png");
            this.imageList1.Images.SetKeyName(3, "ZoekRaam.png");
            this.imageList1.Images.SetKeyName(4, "ZoekRooster.png");
            // 
            // vuRaam
            // 
            this.vuRaam.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.vuRaam.Appearance = System.Windows.Forms.Appearance.Button;
            this.vuRaam.FlatAppearance.BorderColor = System.Drawing.Color.LightGray;
            this.vuRaam.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(224)))), ((int)(((byte)(192)))));
            this.vuRaam.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.vuRaam.ImageIndex = 3;
            this.vuRaam.ImageList = this.imageList1;
            this.vuRaam.Location = new System.Drawing.Point(76, 1);
            this.vuRaam.Margin = new System.Windows.Forms.Padding(1);
            this.vuRaam.Name = "vuRaam";
            this.vuRaam.Size = new System.Drawing.Size(73, 54);
            this.vuRaam.TabIndex = 12;
            this.vuRaam.Text = "Raam";
            this.vuRaam.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.vuRaam.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.vuRaam.UseVisualStyleBackColor = false;
            this.vuRaam.CheckedChanged += new System.EventHandler(this.vuRaam_CheckedChanged);
            // 
            // vulVast
            // 
            this.vulVast.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.vulVast.Appearance = System.Windows.Forms.Appearance.Button;
            this.vulVast.FlatAppearance.BorderColor = System.Drawing.Color.LightGray;
            this.vulVast.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(224)))), ((int)(((byte)(192)))));
            this.vulVast.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.vulVast.ImageIndex = 1;
            this.vulVast.ImageList = this.imageList1;
            this.vulVast.Location = new System.Drawing.Point(1, 1);
            this.vulVast.Margin = new System.Windows.Forms.Padding(1);
            this.vulVast.Name = "vulVast";
            this.vulVast.Size = new System.Drawing.Size(73, 54);
            this.vulVast.TabIndex = 11;
            this.vulVast.Text = "Vast";
            this.vulVast.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.vulVast.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.vulVast.UseVisualStyleBackColor = false;
            this.vulVast.CheckedChanged += new System.EventHandler(this.vulVast_CheckedChanged);
            // 
            // tabVullingen
            // 
            this.tabVullingen.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tabVullingen.Controls.Add(this.tabVast);
            this.tabVullingen.Controls.Add(this.tabRaam);
            this.tabVullingen.Controls.Add(this.tabDeur);
            this.tabVullingen.Location = new System.Drawing.Point(0, 167);
            this.tabVullingen.Margin = new System.Windows.Forms.Padding(1);
            this.tabVullingen.Name = "tabVullingen";
            this.tabVullingen.SelectedIndex = 0;
            this.tabVullingen.Size = new System.Drawing.Size(192, 284);
            this.tabVullingen.TabIndex = 13;
            // 
            // tabVast
            // 
            this.tabVast.Controls.Add(this.tree_vulVast);
            this.tabVast.Location = new System.Drawing.Point(4, 22);
            this.tabVast.Margin = new System.Windows.Forms.Padding(1);
            this.tabVast.Name = "tabVast";
            this.tabVast.Padding = new System.Windows.Forms.Padding(1);
            this.tabVast.Size = new System.Drawing.Size(184, 258);
            this.tabVast.TabIndex = 0;
            this.tabVast.Text = "Vast";
            this.tabVast.UseVisualStyleBackColor = true;
            // 
            // tree_vulVast
            // 
            this.tree_vulVast.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tree_vulVast.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tree_vulVast.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tree_vulVast.HideSelection = false;
            this.tree_vulVast.Indent = 12;
            this.tree_vulVast.Location = new System.Drawing.Point(1, 1);
            this.tree_vulVast.Name = "tree_vulVast";
            this.tree_vulVast.ShowNodeToolTips = true;
            this.tree_vulVast.Size = new System.Drawing.Size(182, 256);
            this.tree_vulVast.TabIndex = 4;
            this.tree_vulVast.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tree_vullingen_AfterSelect);
            this.tree_vulVast.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.tree_vullingen_NodeMouseClick);
            this.tree_vulVast.NodeMouseDoubleClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.tree_vullingen_NodeMouseDoubleClick);
            // 
            // tabRaam
            // 
            this.tabRaam.Controls.Add(this.tree_vulRaam);
            this.tabRaam.Location = new System.Drawing.Point(4, 22);
            this.tabRaam.Margin = new System.Windows.Forms.Padding(1);
            this.tabRaam.Name = "tabRaam";
            this.tabRaam.Padding = new System.Windows.Forms.Padding(1);
            this.tabRaam.Size = new System.Drawing.Size(184, 258);
            this.tabRaam.TabIndex = 1;
            this.tabRaam.Text = "Raam";
            this.tabRaam.UseVisualStyleBackColor = true;
            // 
            // tree_vulRaam
            // 
            this.tree_vulRaam.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tree_vulRaam.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tree_vulRaam.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tree_vulRaam.HideSelection = false;
            this.tree_vulRaam.Indent = 12;
            this.tree_vulRaam.Location = new System.Drawing.Point(1, 1);
            this.tree_vulRaam.Margin = new System.Windows.Forms.Padding(1);
            this.tree_vulRaam.Name = "tree_vulRaam";
            this.tree_vulRaam.ShowNodeToolTips = true;
            this.tree_vulRaam.Size = new System.Drawing.Size(182, 256);
            this.tree_vulRaam.TabIndex = 4;
            this.tree_vulRaam.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tree_vullingen_AfterSelect);
            this.tree_vulRaam.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.tree_vullingen_NodeMouseClick);
            this.tree_vulRaam.NodeMouseDoubleClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.tree_vullingen_NodeMouseDoubleClick);
            // 
            // tabDeur
            // 
            this.tabDeur.Controls.Add(this.tree_vulDeur);
            this.tabDeur.Location = new System.Drawing.Point(4, 22);
            this.tabDeur.Margin = new System.Windows.Forms.Padding(1);
            this.tabDeur.Name = "tabDeur";
            this.tabDeur.Padding = new System.Windows.Forms.Padding(1);
            this.tabDeur.Size = new System.Drawing.Size(184, 258);
            this.tabDeur.TabIndex = 2;
            this.tabDeur.Text = "Deur";
            this.tabDeur.UseVisualStyleBackColor = true;
            // 
            // tree_vulDeur
            // 
            this.tree_vulDeur.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tree_vulDeur.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tree_vulDeur.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tree_vulDeur.HideSelection = false;
            this.tree_vulDeur.Indent = 12;
            this.tree_vulDeur.Location = new System.Drawing.Point(1, 1);
            this.tree_vulDeur.Margin = new System.Windows.Forms.Padding(1);
            this.tree_vulDeur.Name = "tree_vulDeur";
            this.tree_vulDeur.ShowNodeToolTips = true;
            this.tree_vulDeur.Size = new System.Drawing.Size(182, 256);
            this.tree_vulDeur.TabIndex = 4;
            this.tree_vulDeur.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tree_vullingen_AfterSelect);
            this.tree_vulDeur.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.tree_vullingen_NodeMouseClick);
            this.tree_vulDeur.NodeMouseDoubleClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.tree_vullingen_NodeMouseDoubleClick);
            // 
            // btn_draai08
            // 
            this.btn_draai08.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btn_draai08.ImageKeyHot = null;
            this.btn_draai08.ImageKeyNormal = null;
            this.btn_draai08.ImageList = this.img_draai_24;
            this.btn_draai08.KwastAchterKleur = System.Drawing.Color.White;
            this.btn_draai08.Location = new System.Drawing.Point(195, 432);
            this.btn_draai08.Name = "btn_draai08";
            this.btn_draai08.Size = new System.Drawing.Size(32, 31);
            this.btn_draai08.TabIndex = 7;
            this.btn_draai08.TabStop = false;
            this.btn_draai08.Text = "Duw";
            this.btn_draai08.UseVisualStyleBackColor = true;
            this.btn_draai08.Click += new System.EventHandler(this.btn_draai_Click);
            // 
            // tree_vullingen
            // 
            this.tree_vullingen.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tree_vullingen.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tree_vullingen.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tree_vullingen.HideSelection = false;
            this.tree_vullingen.Indent = 12;
            this.tree_vullingen.Location = new System.Drawing.Point(2, 312);
            this.tree_vullingen.Name = "tree_vullingen";
            this.tree_vullingen.ShowNodeToolTips = true;
            this.tree_vullingen.Size = new System.Drawing.Size(190, 137);
            this.tree_vullingen.TabIndex = 3;
            this.tree_vullingen.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tree_vullingen_AfterSelect);
            this.tree_vullingen.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.tree_vullingen_NodeMouseClick);
            this.tree_vullingen.NodeMouseDoubleClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.tree_vullingen_NodeMouseDoubleClick);
            // 
            // btn_draai07
            // 
            this.btn_draai07.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btn_draai07.ImageKeyHot = null;
            this.btn_draai07.ImageKeyNormal = null;
            this.btn_draai07.ImageList = this.img_draai_24;
            this.btn_draai07.KwastAchterKleur = System.Drawing.Color.White;
            this.btn_draai07.Location = new System.Drawing.Point(195, 395);
            this.btn_draai07.Name = "btn_draai07";
            this.btn_draai07.Size = new System.Drawing.Size(32, 31);
            this.btn_draai07.TabIndex = 2;
            this.btn_draai07.TabStop = false;
            this.btn_draai07.Text = "Duw";
            this.btn_draai07.UseVisualStyleBackColor = true;
            this.btn_draai07.Click += new System.EventHandler(this.btn_draai_Click);
            // 
            // btn_draai06
            // 
            this.btn_draai06.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btn_draai06.ImageKeyHot = null;
            this.btn_draai06.ImageKeyNormal = null;
            this.btn_draai06.ImageList = this.img_draai_24;
            this.btn_draai06.KwastAchterKleur = System.Drawing.Color.White;
            this.btn_draai06.Location = new System.Drawing.Point(195, 358);
            this.btn_draai06.Name = "btn_draai06";
            this.btn_draai06.Size = new System.Drawing.Size(32, 31);
            this.btn_draai06.TabIndex = 2;
            this.btn_draai06.TabStop = false;
            this.btn_draai06.Text = "Duw";
            this.btn_draai06.UseVisualStyleBackColor = true;
            this.btn_draai06.Click += new System.EventHandler(this.btn_draai_Click);
            // 
            // btn_draai05
            // 
            this.btn_draai05.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btn_draai05.ImageKeyHot = null;
            this.btn_draai05.ImageKeyNormal = null;
            this.btn_draai05.ImageList = this.img_draai_24;
            this.btn_draai05.KwastAchterKleur = System.Drawing.Color.White;
            this.btn_draai05.Location = new System.Drawing.Point(195, 321);
            this.btn_draai05.Name = "btn_draai05";
            this.btn_draai05.Size = new System.Drawing.Size(32, 31);
            this.btn_draai05.TabIndex = 2;
            this.btn_draai05.Text = "Kip";
            this.btn_draai05.UseVisualStyleBackColor = true;
            this.btn_draai05.Click += new System.EventHandler(this.btn_draai_Click);
            // 
            // btn_draai04
            // 
            this.btn_draai04.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btn_draai04.ImageKeyHot = null;
            this.btn_draai04.ImageKeyNormal = null;
            this.btn_draai04.ImageList = this.img_draai_24;
            this.btn_draai04.KwastAchterKleur = System.Drawing.Color.White;
            this.btn_draai04.Location = new System.Drawing.Point(195, 284);
            this.btn_draai04.Name = "btn_draai04";
            this.btn_draai04.Size = new System.Drawing.Size(32, 31);
            this.btn_draai04.TabIndex = 2;
            this.btn_draai04.Text = "Uitzet";
            this.btn_draai04.UseVisualStyleBackColor = true;
            this.btn_draai04.Click += new System.EventHandler(this.btn_draai_Click);
            // 
            // btn_draai03
            // 
            this.btn_draai03.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btn_draai03.ImageKeyHot = null;
            this.btn_draai03.ImageKeyNormal = null;
            this.btn_draai03.ImageList = this.img_draai_24;
            this.btn_draai03.KwastAchterKleur = System.Drawing.Color.White;
            this.btn_draai03.Location = new System.Drawing.Point(195, 247);
            this.btn_draai03.Name = "btn_draai03";
            this.btn_draai03.Size = new System.Drawing.Size(32, 31);
            this.btn_draai03.TabIndex = 2;
            this.btn_draai03.Text = "Val";
            this.btn_draai03.UseVisualStyleBackColor = true;
            this.btn_draai03.Click += new System.EventHandler(this.btn_draai_Click);
            // 
            // btn_draai02
            // 
            this.btn_draai02.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btn_draai02.ImageKeyHot = null;
            this.btn_draai02.ImageKeyNormal = null;
            this.btn_draai02.ImageList = this.img_draai_24;
            this.btn_draai02.KwastAchterKleur = System.Drawing.Color.White;
            this.btn_draai02.Location = new System.Drawing.Point(195, 210);
            this.btn_draai02.Name = "btn_draai02";
            this.btn_draai02.Size = new System.Drawing.Size(32, 31);
            this.btn_draai02.TabIndex = 2;
            this.btn_draai02.Text = "Rechts";
            this.btn_draai02.UseVisualStyleBackColor = true;
            this.btn_draai02.Click += new System.EventHandler(this.btn_draai_Click);
            // 
            // btn_draai01
            // 
            this.btn_draai01.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btn_draai01.ImageKeyHot = null;
            this.btn_draai01.ImageKeyNormal = null;
            this.btn_draai01.ImageList = this.img_draai_24;
            this.btn_draai01.KwastAchterKleur = System.Drawing.Color.White;
            this.btn_draai01.Location = new System.Drawing.Point(195, 173);
            this.btn_draai01.Name = "btn_draai01";
            this.btn_draai01.Size = new System.Drawing.Size(32, 31);
            this.btn_draai01.TabIndex = 2;
            this.btn_draai01.Text = "Links";
            this.btn_draai01.UseVisualStyleBackColor = true;
            this.btn_draai01.Click += new System.EventHandler(this.btn_draai_Click);
            // 
            // groepHeader4
            // 
            this.groepHeader4.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groepHeader4.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(189)))), ((int)(((byte)(201)))), ((int)(((byte)(213)))));
            this.groepHeader4.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.groepHeader4.Location = new System.Drawing.Point(0, 508);
            this.groepHeader4.Margin = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.groepHeader4.Name = "groepHeader4";
            this.groepHeader4.Size = new System.Drawing.Size(227, 24);
            this.groepHeader4.TabIndex = 0;
            this.groepHeader4.Text = "Grid bewerken";
            this.groepHeader4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // groepHeader3
            // 
            this.groepHeader3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groepHeader3.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(189)))), ((int)(((byte)(201)))), ((int)(((byte)(213)))));
            this.groepHeader3.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.groepHeader3.Location = new System.Drawing.Point(0, 452);
            this.groepHeader3.Margin = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.groepHeader3.Name = "groepHeader3";
            this.groepHeader3.Size = new System.Drawing.Size(226, 24);
            this.groepHeader3.TabIndex = 0;
            this.groepHeader3.Text = "Plaatsing bewerken";
            this.groepHeader3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // groepHeader2
            // 
            this.groepHeader2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groepHeader2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(189)))), ((int)(((byte)(201)))), ((int)(((byte)(213)))));
            this.groepHeader2.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.groepHeader2.Location = new System.Drawing.Point(0, 84);
            this.groepHeader2.Margin = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.groepHeader2.Name = "groepHeader2";
            this.groepHeader2.Size = new System.Drawing.Size(227, 25);
            this.groepHeader2.TabIndex = 0;
            this.groepHeader2.Text = "Vullingen plaatsen";
            this.groepHeader2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // groepHeader1
            // 
            this.groepHeader1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groepHeader1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(189)))), ((int)(((byte)(201)))), ((int)(((byte)(213)))));
            this.groepHeader1.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.groepHeader1.Location = new System.Drawing.Point(0, 1);
            this.groepHeader1.Margin = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.groepHeader1.Name = "groepHeader1";
            this.groepHeader1.Size = new System.Drawing.Size(227, 24);
            this.groepHeader1.TabIndex = 0;
            this.groepHeader1.Text = "Kozijn";
            this.groepHeader1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // dh2DViewer1
            // 
            this.dh2DViewer1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dh2DViewer1.ContextMenuStrip = this.cmenu_nieuw;
            this.dh2DViewer1.Location = new System.Drawing.Point(0, 0);
            this.dh2DViewer1.Name = "dh2DViewer1";
            this.dh2DViewer1.Size = new System.Drawing.Size(529, 532);
            this.dh2DViewer1.TabIndex = 3;
            this.dh2DViewer1.ToolsVisible = false;
            // 
            // kozijnVullingMaat1
            // 
            this.kozijnVullingMaat1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.kozijnVullingMaat1.Editable = true;
            this.kozijnVullingMaat1.Grid = null;
            this.kozijnVullingMaat1.GridVlakken = null;
            this.kozijnVullingMaat1.IsGridMaten = false;
            this.kozijnVullingMaat1.Location = new System.Drawing.Point(4, 534);
            this.kozijnVullingMaat1.Name = "kozijnVullingMaat1";
            this.kozijnVullingMaat1.SelectedGridVlakken = null;
            this.kozijnVullingMaat1.SelectedVullingen = null;
            this.kozijnVullingMaat1.Size = new System.Drawing.Size(522, 27);
            this.kozijnVullingMaat1.TabIndex = 5;
            // 
            // img_vullingen
            // 
            this.img_vullingen.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("img_vullingen.ImageStream")));
            this.img_vullingen.Tag = "AlgGlas";
            this.img_vullingen.TransparentColor = System.Drawing.Color.Black;
            this.img_vullingen.Images.SetKeyName(0, "AlgGlas.png");
            this.img_vullingen.Images.SetKeyName(1, "AlgRaam.png");
            this.img_vullingen.Images.SetKeyName(2, "AlgDeur.png");
            this.img_vullingen.Images.SetKeyName(3, "AlgPaneel.png");
            this.img_vullingen.Images.SetKeyName(4, "AlgSchuif.png");
            // 
            // img_Randen
            // 
            this.img_Randen.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("img_Randen.ImageStream")));
            this.img_Randen.TransparentColor = System.Drawing.Color.Transparent;
            this.img_Randen.Images.SetKeyName(0, "RandRechthoek");
            this.img_Randen.Images.SetKeyName(1, "RandSchuinLinks");
            this.img_Randen.Images.SetKeyName(2, "RandSchuinRechts");
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(208, 6);
            // 
            // leesWUIDMenuItem
            // 
            this.leesWUIDMenuItem.Name = "leesWUIDMenuItem";
            this.leesWUIDMenuItem.Size = new System.Drawing.Size(211, 22);
            this.leesWUIDMenuItem.Text = "Lees WUID";
            this.leesWUIDMenuItem.Click += new System.EventHandler(this.leesWUIDMenuItem_Click);
            // 
            // Kozijn2DontwerpControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.splitContainer1);
            this.Name = "Kozijn2DontwerpControl";
            this.Size = new System.Drawing.Size(761, 562);
            this.Load += new System.EventHandler(this.Kozijn2DontwerpControl_Load);
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.Kozijn2DontwerpControl_KeyUp);
            this.cmenu_nieuw.ResumeLayout(false);
            this.cmenu_grid_min.ResumeLayout(false);
            this.cmenu_grid_plus.ResumeLayout(false);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.pan_actie.ResumeLayout(false);
            this.pan_actie.PerformLayout();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tabVullingen.ResumeLayout(false);
            this.tabVast.ResumeLayout(false);
            this.tabRaam.ResumeLayout(false);
            this.tabDeur.ResumeLayout(false);
            this.ResumeLayout(false);

    }

    #endregion

    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.ContextMenuStrip cmenu_ventilatieroosters;
    private System.Windows.Forms.ImageList img_acties;
    private System.Windows.Forms.ImageList img_draai;
    private System.Windows.Forms.ContextMenuStrip cmenu_verwijder;
    private System.Windows.Forms.ContextMenuStrip cmenu_stolp;
    private System.Windows.Forms.ContextMenuStrip cmenu_nieuw;
    private System.Windows.Forms.ToolStripMenuItem cmenu_nieuw_leeg;
    private System.Windows.Forms.ToolStripMenuItem cmenu_open_kozijn;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
    private System.Windows.Forms.ToolStripMenuItem cmenu_nieuw_sjabloon;
    private System.Windows.Forms.ToolStripMenuItem cmenu_opslaan_sjabloon;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
    private System.Windows.Forms.ToolStripMenuItem cmenu_spiegel_kozijn;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
    private System.Windows.Forms.ToolStripMenuItem cmenu_nieuw_gat;
    private System.Windows.Forms.ToolStripMenuItem cmenu_gridvlak_vormen;
    private System.Windows.Forms.ToolStripMenuItem cmenu_Rand_Recht;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator7;
    private System.Windows.Forms.ToolStripMenuItem cmenu_Rand_Links;
    private System.Windows.Forms.ToolStripMenuItem cmenu_Rand_Rechts;
    private System.Windows.Forms.ToolStripMenuItem cmenu_Rand_Schuin_Rechts_Onder;
    private System.Windows.Forms.ToolStripMenuItem cmenu_Rand_Schuin_Links_Onder;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator8;
    private System.Windows.Forms.ToolStripMenuItem cmenu_Renden_Boog_Links_Boven;
    private System.Windows.Forms.ToolStripMenuItem cmenu_Boog_Rechts_Boven;
    private System.Windows.Forms.ToolStripMenuItem cmenu_Rand_Boog_Rects_Onder;
    private System.Windows.Forms.ToolStripMenuItem cmenu_Rand_Boog_Links_Onder;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator9;
    private System.Windows.Forms.ToolStripMenuItem cmenu_Boog_Boven;
    private System.Windows.Forms.ToolStripMenuItem cmenu_maak_gat;
    private System.Windows.Forms.ContextMenuStrip cmenu_vervang;
    private System.Windows.Forms.ToolTip toolTip1;
    private System.Windows.Forms.CheckBox chkAlsEenVulling;
    private CYMELIACommonUI.CYMELIAIconButton cymeliaSplitsVullingHorizontaal;
    private CYMELIACommonUI.CYMELIAIconButton cymeliaSplitsVullingVerticaal;
    private CYMELIACommonUI.CYMELIAIconDropDownButton btn_grid_min;
    private System.Windows.Forms.ContextMenuStrip cmenu_grid_min;
    private System.Windows.Forms.ToolStripMenuItem cmenu_grid_min_links;
    private System.Windows.Forms.ToolStripMenuItem cmenu_grid_min_rechts;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
    private System.Windows.Forms.ToolStripMenuItem cmenu_grid_min_boven;
    private System.Windows.Forms.ToolStripMenuItem cmenu_grid_min_onder;
    private CYMELIACommonUI.CYMELIAIconDropDownButton btn_grid_plus;
    private System.Windows.Forms.ContextMenuStrip cmenu_grid_plus;
    private System.Windows.Forms.ToolStripMenuItem cmenu_grid_plus_links;
    private System.Windows.Forms.ToolStripMenuItem cmenu_grid_plus_rechts;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
    private System.Windows.Forms.ToolStripMenuItem cmenu_grid_plus_boven;
    private System.Windows.Forms.ToolStripMenuItem cmenu_grid_plus_onder;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
    private System.Windows.Forms.ToolStripMenuItem cmenu_grid_plus_splits_kolom;
    private System.Windows.Forms.ToolStripMenuItem cmenu_grid_plus_splits_rij;
    private CYMELIACommonUI.CYMELIAIconDropDownButton btn_rooster;
    private CYMELIACommonUI.CYMELIAIconButton btn_redo;
    private CYMELIACommonUI.CYMELIAIconButton btn_undo;
    private CYMELIACommonUI.CYMELIAIconButton btn_info;
    private CYMELIACommonUI.CYMELIAIconButton btn_zoom;
    private CYMELIACommonUI.CYMELIAIconDropDownButton btn_resetgrid;
    private CYMELIACommonUI.CYMELIAIconDropDownButton btn_verwijder;
    private CYMELIACommonUI.CYMELIAIconDropDownButton btn_stolp;
    private CYMELIACommonUI.CYMELIAIconDropDownButton btn_vlakverdeling;
    private CYMELIACommonUI.CYMELIAIconButton btn_grid_crop;
    private CYMELIACommonUI.CYMELIAIconButton btn_grid_splits;
    private CYMELIACommonUI.CYMELIAIconButton btn_grid_samenvoegen;
    private CYMELIACommonUI.CYMELIAIconButton btn_vervang;
    private CYMELIACommonUI.CYMELIAIconDropDownButton btn_nieuw;
    private TelroRixUI.SerieKeuzeControl serieKeuzeControl1;
    private System.Windows.Forms.CheckBox checkBox1;
    private System.Windows.Forms.ImageList img_draai_24;
    private System.Windows.Forms.SplitContainer splitContainer1;
    private System.Windows.Forms.Panel pan_actie;
    private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
    private System.Windows.Forms.RadioButton vulDeur;
    private System.Windows.Forms.ImageList imageList1;
    private System.Windows.Forms.RadioButton vuRaam;
    private System.Windows.Forms.RadioButton vulVast;
    private System.Windows.Forms.TabControl tabVullingen;
    private System.Windows.Forms.TabPage tabVast;
    private System.Windows.Forms.TreeView tree_vulVast;
    private System.Windows.Forms.TabPage tabRaam;
    private System.Windows.Forms.TreeView tree_vulRaam;
    private System.Windows.Forms.TabPage tabDeur;
    private System.Windows.Forms.TreeView tree_vulDeur;
    private CYMELIACommonUI.CYMELIAIconButton btn_draai08;
    private System.Windows.Forms.TreeView tree_vullingen;
    private CYMELIACommonUI.CYMELIAIconButton btn_draai07;
    private CYMELIACommonUI.CYMELIAIconButton btn_draai06;
    private CYMELIACommonUI.CYMELIAIconButton btn_draai05;
    private CYMELIACommonUI.CYMELIAIconButton btn_draai04;
    private CYMELIACommonUI.CYMELIAIconButton btn_draai03;
    private CYMELIACommonUI.CYMELIAIconButton btn_draai02;
    private CYMELIACommonUI.CYMELIAIconButton btn_draai01;
    private TelroRixUI.Controls.GroepHeader groepHeader4;
    private TelroRixUI.Controls.GroepHeader groepHeader3;
    private TelroRixUI.Controls.GroepHeader groepHeader2;
    private TelroRixUI.Controls.GroepHeader groepHeader1;
    private Dh2DViewer.Dh2DViewer dh2DViewer1;
    private TelroRixUI.Controls.KozijnVullingMaat kozijnVullingMaat1;
    private System.Windows.Forms.ImageList img_vullingen;
    private System.Windows.Forms.ImageList img_Randen;
    private System.Windows.Forms.ColorDialog colorDialog1;
    private System.Windows.Forms.ToolStripSeparator toolStripMenuItem1;
    private System.Windows.Forms.ToolStripMenuItem leesWUIDMenuItem;
  }
}
