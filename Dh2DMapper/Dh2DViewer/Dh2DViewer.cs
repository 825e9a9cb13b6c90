/*
 * A Windows Forms user control that shows 2D vector and raster models by wrapping a GDIViewControl
 * drawing surface and a tool button bar. Most display, selection, zoom and filter properties are
 * forwarded to that surface. The constructor builds a context menu from the MenuGroepen flags,
 * then installs the built-in tool bar through Tools = null, and hooks the surface's selection
 * events so they are raised again with this control as sender. Mouse-mode changes reported by the
 * active tool source are copied to the surface. Menu items and the [ and ] keys change the view
 * and then redraw through ToonModel, and scale changes raise SchaalVeranderd.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.Reflection;
using System.Windows.Forms;
using System.Collections.ObjectModel;

using DhDebug = FenleRex.Debug;

using DhGeometrie;
using EvviFen;
using FenleRex;
using FenleRexToolControls;
using FenleRexToolForms;
using GDIViewControl;

namespace Dh2DViewer
{
	/// <summary>
	/// User control dh 2d viewer, afbeelden van 2d vector en raster modellen.
	/// </summary>
	public class Dh2DViewer : UserControl, IFenleRexMapperViewer2D
	{
    #region Instance fields

    /// <summary>
    /// Drawing surface that holds the submodels, view, filters and selection which most properties
    /// of this control read and write.
    /// </summary>
    private GDIViewControl.GDIViewControl gdictrlAanzicht;
    /// <summary>
    /// Built-in tool bar, used as the tool source when Tools is set to null and hidden when an
    /// external IToolControls is supplied.
    /// </summary>
    private Tool2DControl tlctrlTools;
		private ToolTip ttTip;
		private System.ComponentModel.IContainer components;

    /// <summary>
    /// Current tool source, either tlctrlTools or an external one; the Tools setter moves the
    /// single MuisModusVeranderd subscription onto whichever is current.
    /// </summary>
    private IToolControls mTools;

    #endregion

    #region Properties

    [Browsable(false),
    DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public ICollection<DhGeElement> Model
    {
      get
      {
        // The single-model view is slot 0 of Modellen; with no submodels the getter returns null.
        if (Modellen.Count > 0)
          return Modellen[0].Model;
        return null;
      }
      set
      {
        // Null or an empty collection removes only the first submodel; any further submodels in
        // Modellen stay.
        if (value == null || value.Count == 0)
        {
          if (Modellen.Count > 0)
            Modellen.RemoveAt(0);
        }
        else
        {
          // A DhGe2DModel goes through its own DeelModel constructor overload, any other
          // collection through the general one; the result replaces slot 0 or is appended when the
          // list is empty.
          DeelModel Deel = value is DhGe2DModel ? new DeelModel(value as DhGe2DModel) : new DeelModel(value);
          if (Modellen.Count > 0)
            Modellen[0] = Deel;
          else
            Modellen.Add(Deel);
        }
      }
    }

    [Browsable(false),
    DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public INonNullList<DeelModel> Modellen
    {
      // Returns the list exposed by the surface; Model, the layers dialog and the surface itself
      // all work on this same list.
      get { return gdictrlAanzicht.Modellen; }
    }

    [Browsable(false),
    DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public DhGeDefinities AfbeeldDefinities
    {
      set { gdictrlAanzicht.AfbeeldDefinities = value; }
      get { return gdictrlAanzicht.AfbeeldDefinities; }
    }

    [Browsable(false),
    DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public int Schaal
    {
      get { return gdictrlAanzicht.Schaal; }
      set { gdictrlAanzicht.Schaal = value; }
    }

    [Browsable(false),
    DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public DhGeLaag[] Lagen
    {
      get { return gdictrlAanzicht.Lagen; }
      set { gdictrlAanzicht.Lagen = value; }
    }

    [Browsable(false),
    DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool LagenOmgekeerd
    {
      get { return gdictrlAanzicht.LagenOmgekeerd; }
      set { gdictrlAanzicht.LagenOmgekeerd = value; }
    }

    [Browsable(false),
    DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public string[] Paden
    {
      get { return gdictrlAanzicht.Paden; }
      set { gdictrlAanzicht.Paden = value; }
    }

    [Browsable(false),
    DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public DhGeObjectIds Selectie
    {
      get { return gdictrlAanzicht.GeefSelectie(); }
      set { gdictrlAanzicht.ZetSelectie(value); }
    }

    [Browsable(false),
    DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public double Zoom
    {
      get { return gdictrlAanzicht.GeefZoom(); }
      set { gdictrlAanzicht.ZetZoom(value); }
    }

    [Browsable(false),
    DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public DhGePunt Centrum
    {
      get { return gdictrlAanzicht.GeefCentrum(); }
      set { gdictrlAanzicht.ZetCentrum(value); }
    }

    [Browsable(false),
    DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public IToolControls Tools
		{
			set
			{
        // Unsubscribing from the previous source first means that setting Tools repeatedly does
        // not stack handlers, so a mode change is never applied twice.
        if (mTools != null)
          mTools.MuisModusVeranderd -= new MuisModusVeranderdDelegate(gdictrlAanzicht_MuisModusVeranderd);
        if (value == null)
        {
          // Null restores the built-in bar's own event handlers and makes it the source again.
          tlctrlTools.HerstelEventHandlers();
          mTools = tlctrlTools;
        }
        else
        {
          // The built-in bar stays in Controls but is hidden; the Opening handler also makes the
          // Knoppenbalk submenu unavailable while an external source is active.
          tlctrlTools.Visible = false;
          mTools = value;
        }
        mTools.MuisModusVeranderd += new MuisModusVeranderdDelegate(gdictrlAanzicht_MuisModusVeranderd);
        // Every assignment resets the mode to Selecteren through the new source, so the surface
        // and the tool source start out in step when the source raises MuisModusVeranderd for it.
        Tools.MuisModus = MuisModi.Selecteren;
      }

      get { return mTools; }
		}

		#region Toolsinstellingen

    [Category("Extra"),
    DefaultValue(true)]
    public bool ToolsVisible
    {
      get { return tlctrlTools.Visible; }
      set { tlctrlTools.Visible = value; }
    }

    [Category("Extra"),
    DefaultValue(DockStyle.Left)]
    public DockStyle ToolsDock
    {
      get { return tlctrlTools.Dock; }
      set
      {
        // Only the four edge styles are accepted; None or Fill is ignored and the dock stays as it
        // was.
        if (value == DockStyle.Left || value == DockStyle.Right || value == DockStyle.Top || value == DockStyle.Bottom)
        {
          tlctrlTools.Dock = value;
          switch (value)
          {
            case DockStyle.Top:
            case DockStyle.Bottom:
              tlctrlTools.Width = this.Width;
              // Thickness is the bar's Formaat plus its padding on the docked edge; with Formaat
              // 30 and the designer padding of 2, a top-docked bar is 32 high.
              tlctrlTools.Height = tlctrlTools.Formaat + tlctrlTools.DockPadding.Top;
              break;
            case DockStyle.Left:
            case DockStyle.Right:
              tlctrlTools.Width = tlctrlTools.Formaat + tlctrlTools.DockPadding.Left;
              tlctrlTools.Height = this.Height;
              break;
          }
        }
      }
    }

    [Category("Extra"),
    DefaultValue(false)]
    public bool ToolsSupplementairVisible
    {
      // Visibility is derived from whether the extra buttons exist, so no separate flag can drift
      // out of step.
      get { return mToolsSupplementaireButtons.Count > 0; }
      set
      {
        // Acting only on a real change prevents a second true from adding duplicate buttons.
        if (value != ToolsSupplementairVisible)
        {
          if (mToolsSupplementaireButtons.Count == 0)
          {
            // Adds a separator and a Regenereren push button, and records both so that setting
            // false can remove exactly these two.
            ToolBarButton tlbb = new ToolBarButton();
            tlbb.Style = ToolBarButtonStyle.Separator;
            tlctrlTools.AddButton(tlbb, null, null);
            mToolsSupplementaireButtons.Add(tlbb);
            tlbb = new ToolBarButton();
            tlbb.Style = ToolBarButtonStyle.PushButton;
            tlbb.ToolTipText = "Regenereren";
            // The bitmap is read from a resource embedded in this assembly under this exact name.
            Bitmap bmp = new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("Dh2DViewer.BitmapRegenereren.bmp"));
            tlctrlTools.AddButton(tlbb, new EventHandler(cmAanzichtMenuItemRegenereren_Click), bmp);
            mToolsSupplementaireButtons.Add(tlbb);
          }
          else
          {
            // Removes the recorded buttons from the bar, then empties the list so the getter
            // reports false.
            foreach (ToolBarButton tlbb in mToolsSupplementaireButtons)
              tlctrlTools.RemoveButton(tlbb);
            mToolsSupplementaireButtons.Clear();
          }
        }
      }
    }

    /// <summary>
    /// Extra buttons added to tlctrlTools; the list being non-empty is what
    /// ToolsSupplementairVisible reports.
    /// </summary>
    private List<ToolBarButton> mToolsSupplementaireButtons = new List<ToolBarButton>();

    #endregion

		#region ContextMenu instellingen

    [Browsable(false),
    DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public MenuGroepen ContextMenuGroepen
    {
      set
      {
        // Every assignment rebuilds the whole menu at once; Geen removes it.
        mContextMenuGroepen = value;
        ConstrueerContextMenu();
      }
      get
      {
        return mContextMenuGroepen;
      }
    }

    public ContextMenuStrip ContextMenuStrip
    {
      set
      {
        // A caller-supplied menu replaces the built one and sets the groups to Geen without a
        // rebuild, so ContextMenuGroepen reads Geen afterwards and the Opening handler is not
        // attached to the custom menu.
        gdictrlAanzicht.ContextMenuStrip = value;
        mContextMenuGroepen = MenuGroepen.Geen;
      }
      get { return gdictrlAanzicht.ContextMenuStrip; }
    }

    /// <summary>
    /// Default groups leave out OptiesLicht and OptiesKnoppenbalk, so the Knoppenbalk submenu is
    /// not built unless a caller asks for it.
    /// </summary>
    private MenuGroepen mContextMenuGroepen =
      MenuGroepen.MuisModi | MenuGroepen.Navigatie | MenuGroepen.Ordening | MenuGroepen.Acties | MenuGroepen.OptiesSchakelaars | MenuGroepen.OptiesInstellingen;

		#endregion

		#region Weergave

    [Category("Extra"),
    DefaultValue(false)]
    public bool ToonAssen
    {
      get { return gdictrlAanzicht.ToonAssen; }
      set { gdictrlAanzicht.ToonAssen = value; }
    }

    [Category("Extra"),
    DefaultValue(false)]
    public bool ToonSchaalbalk
    {
      get { return gdictrlAanzicht.ToonSchaalbalk; }
      set { gdictrlAanzicht.ToonSchaalbalk = value; }
    }

    [Category("Extra"),
    DefaultValue(ElementFilters.Alle)]
    public ElementFilters ElementFilter
    {
      get { return gdictrlAanzicht.ElementFilter; }
      set { gdictrlAanzicht.ElementFilter = value; }
    }

    [Category("Extra"),
    DefaultValue(WeergaveFilters.Alle)]
    public WeergaveFilters WeergaveFilter
    {
      get { return gdictrlAanzicht.WeergaveFilter; }
      set { gdictrlAanzicht.WeergaveFilter = value; }
    }

    [Browsable(false),
    DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public ReadOnlyCollection<ElementFilters> OndersteundeElementTypen
    {
      get { return gdictrlAanzicht.OndersteundeElementTypen; }
    }

    [Category("Extra"),
    DefaultValue(false)]
    public bool StandaardRegenereren
    {
      get { return gdictrlAanzicht.StandaardRegenereren; }
      set { gdictrlAanzicht.StandaardRegenereren = value; }
    }

    [Category("Extra"),
    DefaultValue(typeof(Color), "Black")]
    public Color AchtergrondKleur
    {
      get { return gdictrlAanzicht.AchtergrondKleur; }
      set { gdictrlAanzicht.AchtergrondKleur = value; }
    }

    [Category("Extra"),
    DefaultValue(typeof(Color), "Red")]
    public Color HulpKleur
    {
      get { return gdictrlAanzicht.HulpKleur; }
      set { gdictrlAanzicht.HulpKleur = value; }
    }

    [Category("Extra"),
    DefaultValue(typeof(Color), "White")]
    public Color SelectieKleur
    {
      get { return gdictrlAanzicht.SelectieKleur; }
      set { gdictrlAanzicht.SelectieKleur = value; }
    }

    #endregion

		#region Selectie instellingen

		[Category("Extra"),
		DefaultValue(true)]
		public bool SelectieToestaan
		{
			get { return gdictrlAanzicht.SelectieToestaan; }
			set { gdictrlAanzicht.SelectieToestaan = value; }
		}

    [Category("Extra"),
    DefaultValue(true)]
    public bool MultiselectieToestaan
    {
      get { return gdictrlAanzicht.MultiselectieToestaan; }
      set { gdictrlAanzicht.MultiselectieToestaan = value; }
    }

    [Category("Extra"),
    DefaultValue(false)]
    public bool SelectiePerElement
    {
      get { return gdictrlAanzicht.SelectiePerElement; }
      set { gdictrlAanzicht.SelectiePerElement = value; }
    }

    #endregion

		#region Debug

		/// <summary>
		/// These strings serve as the Name keys that the Opening handler uses to look items up, and
		/// for the option items they are also the visible text.
		/// </summary>
		private const string cMenuItemSelecteren = "Selecteren";
		private const string cMenuItemZoomen = "Zoomen";
		private const string cMenuItemVerschuiven = "Verschuiven";
		private const string cMenuItemSchaal = "Schalen";
		private const string cMenuItemOpties = "Opties";
		private const string cMenuItemAssen = "Assen";
		private const string cMenuItemSchaalbalk = "Schaalbalk";
		private const string cMenuItemMaatlijnen = "Maatlijnen";
		private const string cMenuItemTeksten = "Teksten";
		private const string cMenuItemMarkeerpunten = "Markeerpunten";
		private const string cMenuItemTexturen = "Texturen";
		private const string cMenuItemKnoppenbalk = "Knoppenbalk";
		private const string cMenuItemLinks = "Links";
		private const string cMenuItemRechts = "Rechts";
		private const string cMenuItemBoven = "Boven";
		private const string cMenuItemOnder = "Onder";
		private const string cMenuItemVisible = "Visible";

    [Category("Extra"),
    DefaultValue(DhDebug.AssertieNiveau.Geen)]
    public DhDebug.AssertieNiveau AssertieNiveau
    {
      // Reads and writes a static value on FenleRex.Debug, so it applies to everything that uses
      // that class, not to this control alone.
      get { return DhDebug.ActiefAssertieNiveau; }
      set { DhDebug.ActiefAssertieNiveau = value; }
    }

    #endregion

		#endregion

		#region Events

    //--- SchaalVeranderd/D

    [Category("Extra")]
    public event SchaalVeranderdDelegate SchaalVeranderd;

		//--- SelectieVeranderend/D

		[Category("Extra")]
		public event SelectieVeranderendDelegate SelectieVeranderend;

		//--- SelectieVeranderd/D

		[Category("Extra")]
		public event SelectieVeranderdDelegate SelectieVeranderd;

		#endregion

		#region Constructor
		
		/// <summary>
		/// InitializeComponent has to come first because the menu build and Tools both use the
		/// child controls it creates. The menu is then built from the default groups, and Tools =
		/// null installs the built-in bar in Selecteren mode.
		/// </summary>
		public Dh2DViewer() : base()
		{
      InitializeComponent();

      ConstrueerContextMenu();
      Tools = null;
      gdictrlAanzicht.SelectieVeranderend += new SelectieVeranderendDelegate(gdictrlAanzicht_SelectieVeranderend);
      gdictrlAanzicht.SelectieVeranderd += new SelectieVeranderdDelegate(gdictrlAanzicht_SelectieVeranderd);
    }

		#endregion

		#region Opruimen

		/// <summary>
		/// Only the components container is disposed explicitly; the child controls are in Controls
		/// and are disposed by the base class.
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

		#endregion

		#region Component Designer generated code
		
		/// <summary>
		/// The tool bar is added after the surface, and WinForms docks later-added controls first,
		/// so the bar takes its edge and the Fill surface gets the remaining area.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.ttTip = new System.Windows.Forms.ToolTip(this.components);
			this.gdictrlAanzicht = new GDIViewControl.GDIViewControl();
			this.tlctrlTools = new Tool2DControl();
			this.SuspendLayout();
			// 
			// gdictrlAanzicht
			// 
			this.gdictrlAanzicht.BackColor = Color.Black;
			this.gdictrlAanzicht.Dock = DockStyle.Fill;
			this.gdictrlAanzicht.Location = new Point(35, 0);
			this.gdictrlAanzicht.MinimumSize = new Size(1, 1);
			this.gdictrlAanzicht.Name = "gdictrlAanzicht";
			this.gdictrlAanzicht.Size = new Size(300, 300);
			this.gdictrlAanzicht.TabIndex = 1;
			this.gdictrlAanzicht.TabStop = false;
			// 
			// tlctrlTools
			// 
			this.tlctrlTools.Dock = DockStyle.Left;
			this.tlctrlTools.Location = new Point(0, 0);
			this.tlctrlTools.Name = "tlctrlTools";
			this.tlctrlTools.Padding = new Padding(2, 2, 0, 0);
			this.tlctrlTools.Size = new Size(35, 300);
			this.tlctrlTools.TabIndex = 0;
			this.tlctrlTools.TabStop = false;
			//
			// Dh2DViewer
			//
			this.Controls.Add(this.gdictrlAanzicht);
			this.Controls.Add(this.tlctrlTools);
			this.Name = "Dh2DViewer";
			this.Size = new System.Drawing.Size(335, 300);
			this.ResumeLayout(false);
		}
		#endregion

		#region Event handling

		/// <summary>
		/// Raises the surface's event again with this control as sender, so subscribers see the
		/// viewer instead of the inner control.
		/// </summary>
		private void gdictrlAanzicht_SelectieVeranderend(object sender, SelectieVeranderendEventArgs args)
		{
      if (SelectieVeranderend != null)
		    SelectieVeranderend(this, args);
		}

		private void gdictrlAanzicht_SelectieVeranderd(object sender, SelectieVeranderdEventArgs args)
		{
      if (SelectieVeranderd != null)
		    SelectieVeranderd(this, args);
		}

		/// <summary>
		/// Applies the tool source's mode change to the surface; nothing sends the surface's mode
		/// back to the tool source.
		/// </summary>
		private void gdictrlAanzicht_MuisModusVeranderd(object sender, MuisModi NieuweMuisModus)
		{
      gdictrlAanzicht.MuisModus = NieuweMuisModus;
		}

		#region Behandeling popupmenu

		/// <summary>
		/// Runs each time the menu opens, so the check marks match changes made elsewhere by the
		/// tool bar, the keys or the properties. Items are found by Name, and an item whose group
		/// was not built returns null and is skipped.
		/// </summary>
		private void cmAanzichtMenu_Opening(object sender, CancelEventArgs e)
		{
			ContextMenuStrip cm = sender as ContextMenuStrip;

			ToolStripMenuItem tlstm;
			tlstm = cm.Items[cMenuItemSelecteren] as ToolStripMenuItem;
			if (tlstm != null) tlstm.Checked = gdictrlAanzicht.MuisModus == MuisModi.Selecteren;

			tlstm = cm.Items[cMenuItemZoomen] as ToolStripMenuItem;
			if (tlstm != null) tlstm.Checked = gdictrlAanzicht.MuisModus == MuisModi.Zoomen;

			tlstm = cm.Items[cMenuItemVerschuiven] as ToolStripMenuItem;
			if (tlstm != null) tlstm.Checked = gdictrlAanzicht.MuisModus == MuisModi.Verschuiven;

			tlstm = cm.Items[cMenuItemSchaal] as ToolStripMenuItem;
			if (tlstm != null)
			{
				// Dropdown item opvragen en activeren
				ToolStripItemCollection sitc = tlstm.DropDownItems;
				// The scale submenu is built in index order with Tag equal to the index, so item i
				// is checked when i equals Schaal.
				for (int i = 0; i < sitc.Count; i++)
          ((ToolStripMenuItem)sitc[i]).Checked = i == Schaal;
			}

			tlstm = cm.Items[cMenuItemOpties] as ToolStripMenuItem;
			if (tlstm != null)
			{
        ToolStripMenuItem dd;
				dd = tlstm.DropDownItems[cMenuItemAssen] as ToolStripMenuItem;
        if (dd != null) dd.Checked = gdictrlAanzicht.ToonAssen;
        dd = tlstm.DropDownItems[cMenuItemSchaalbalk] as ToolStripMenuItem;
        if (dd != null) dd.Checked = gdictrlAanzicht.ToonSchaalbalk;
        dd = tlstm.DropDownItems[cMenuItemMaatlijnen] as ToolStripMenuItem;
        if (dd != null) dd.Checked = ElementFilter.HasFlag(ElementFilters.Maatelementen);
        dd = tlstm.DropDownItems[cMenuItemTeksten] as ToolStripMenuItem;
        if (dd != null) dd.Checked = ElementFilter.HasFlag(ElementFilters.Tekstelementen);
        dd = tlstm.DropDownItems[cMenuItemMarkeerpunten] as ToolStripMenuItem;
        if (dd != null) dd.Checked = ElementFilter.HasFlag(ElementFilters.Elementen0D);
        dd = tlstm.DropDownItems[cMenuItemTexturen] as ToolStripMenuItem;
        if (dd != null) dd.Checked = WeergaveFilter.HasFlag(WeergaveFilters.Textuurvullingen);

        dd = tlstm.DropDownItems[cMenuItemKnoppenbalk] as ToolStripMenuItem;
        if (dd != null)
        {
          // Shown only when the built-in bar is the tool source. The children are cast without
          // null checks because they are always built together with this submenu.
          dd.Available = Tools == tlctrlTools;
          ToolStripMenuItem child;
          child = (ToolStripMenuItem)dd.DropDownItems[cMenuItemLinks];
          child.Checked = this.ToolsDock == DockStyle.Left;
          child = (ToolStripMenuItem)dd.DropDownItems[cMenuItemRechts];
          child.Checked = this.ToolsDock == DockStyle.Right;
          child = (ToolStripMenuItem)dd.DropDownItems[cMenuItemBoven];
          child.Checked = this.ToolsDock == DockStyle.Top;
          child = (ToolStripMenuItem)dd.DropDownItems[cMenuItemOnder];
          child.Checked = this.ToolsDock == DockStyle.Bottom;
          child = (ToolStripMenuItem)dd.DropDownItems[cMenuItemVisible];
          // A single toggle item whose text is set here to hide or show the bar, based on the
          // current state.
          if (this.ToolsVisible)
            child.Text = "Verbergen";
          else
            child.Text = "Laten zien";
        }
      }
		}

		private void cmAanzichtMenuItemSelecteren_Click(object sender, EventArgs e)
		{
      Tools.MuisModus = MuisModi.Selecteren;
		}

		private void cmAanzichtMenuItemZoomen_Click(object sender, EventArgs e)
		{
			Tools.MuisModus = MuisModi.Zoomen;
		}

		private void cmAanzichtMenuItemVerschuiven_Click(object sender, EventArgs e)
		{
			Tools.MuisModus = MuisModi.Verschuiven;
		}

		private void cmAanzichtMenuItemZoom_Click(object sender, EventArgs e)
		{
      // Tag is unboxed as double, which matches the values stored from ZoomBereik when the menu is
      // built.
      double Vermenigvuldiger = (double)((ToolStripItem)sender).Tag;
      // With an empty model there is nothing to fit, so the click does nothing.
      if (!gdictrlAanzicht.ModelBlok.Empty)
      {
        double MinZoom = 0.000001;
        // Clamping keeps the zoom factor positive and non-zero.
        if (Vermenigvuldiger < MinZoom) Vermenigvuldiger = MinZoom;

        // Presets are relative to the zoom that fits the whole model; with 5 the view becomes five
        // times the fitted zoom, and with 0.5 it becomes half.
        gdictrlAanzicht.ZetZoomGeheel();
        gdictrlAanzicht.ZetZoom(gdictrlAanzicht.GeefZoom() * Vermenigvuldiger);
        ToonModel();
      }
		}

		private void cmAanzichtMenuItemCentreer_Click(object sender, EventArgs e)
		{
      DhGeBoundingBox ModBlok = gdictrlAanzicht.ModelBlok;
      // Centres on the middle of the model's bounding box, or on the origin when the box is empty.
      if (!ModBlok.Empty)
        gdictrlAanzicht.ZetCentrum(ModBlok.Midden);
      else
        gdictrlAanzicht.ZetCentrum(new DhGePunt(0, 0, 0));
      ToonModel();
		}

    /// <summary>
    /// The click handler reads the wanted scale index from the item's Tag, redraws, and raises
    /// SchaalVeranderd only when the index really changed.
    /// </summary>
    private void cmAanzichtMenuItemSchaal_Click(object sender, EventArgs e)
    {
      // Schaal opvragen, huidige en nieuwe waarden vergelijken en eventueel veranderen
      int SchaalItem = (int)((ToolStripMenuItem)sender).Tag;
      if (Schaal != SchaalItem)
      {
        Schaal = SchaalItem;
        ToonModel();

        // Schaal veranderd event opwekken
        if (SchaalVeranderd != null)
        {
          SchaalVeranderdEventArgs Args = new SchaalVeranderdEventArgs(SchaalItem);
          SchaalVeranderd(this, Args);
        }
      }
    }

    private void cmAanzichtMenuItemLagen_Click(object sender, EventArgs e)
    {
      // Gathers the elements of every submodel so the dialog lists the layers of all of them, not
      // just of Model.
      List<DhGeElement> Elt = new List<DhGeElement>();
      foreach (DeelModel dm in gdictrlAanzicht.Modellen)
        Elt.AddRange(dm.Model);
      using (LagenForm Frm = new LagenForm(LagenForm.VerzamelLagen(Elt), Lagen, LagenOmgekeerd))
        if (Frm.ShowDialog(this) == DialogResult.OK)
        {
          // Only the chosen layers are taken from the dialog on OK; LagenOmgekeerd is passed in
          // but is not changed here.
          Lagen = Frm.Lagen;
          ToonModel();
        }
    }

    private void cmAanzichtMenuItemRegenereren_Click(object sender, EventArgs e)
    {
      // Unlike ToonModel, which calls Ververs() without an argument, this passes true; Refresh
      // then repaints.
      gdictrlAanzicht.Ververs(true);
      gdictrlAanzicht.Refresh();
    }

		private void cmAanzichtMenuItemAssen_Click(object sender, EventArgs e)
		{
			// Toggles the flag and repaints with Refresh only, without calling Ververs.
			gdictrlAanzicht.ToonAssen = !gdictrlAanzicht.ToonAssen;
			gdictrlAanzicht.Refresh();
		}

		private void cmAanzichtMenuItemSchaalbalk_Click(object sender, EventArgs e)
		{
			gdictrlAanzicht.ToonSchaalbalk = !gdictrlAanzicht.ToonSchaalbalk;
			gdictrlAanzicht.Refresh();
		}

    private void cmAanzichtMenuItemElementfilter_Click(object sender, EventArgs e)
    {
      ElementFilters ElementFlags = (ElementFilters)((ToolStripMenuItem)sender).Tag;
      // XOR toggles just the flag held in Tag; with Alle, clicking Teksten clears Tekstelementen,
      // and a second click sets it again.
      gdictrlAanzicht.ElementFilter ^= ElementFlags;
      ToonModel();
    }

    private void cmAanzichtMenuItemWeergavefilter_Click(object sender, EventArgs e)
    {
      WeergaveFilters WeergaveFlags = (WeergaveFilters)((ToolStripMenuItem)sender).Tag;
      gdictrlAanzicht.WeergaveFilter ^= WeergaveFlags;
      ToonModel();
    }

		private void cmAanzichtMenuItemKleuren_Click(object sender, EventArgs e)
		{
			using (KleurenForm frm = new KleurenForm(gdictrlAanzicht.AchtergrondKleur, gdictrlAanzicht.SelectieKleur))
				if (frm.ShowDialog(this) == DialogResult.OK)
				{
          // The background is always assigned, but the selection colour only when the dialog
          // returns a different one.
          gdictrlAanzicht.AchtergrondKleur = frm.AchtergrondKleurKeuze;
          if (gdictrlAanzicht.SelectieKleur != frm.SelectieKleurKeuze)
            gdictrlAanzicht.SelectieKleur = frm.SelectieKleurKeuze;
          ToonModel();
				}
		}

    private void cmAanzichtMenuItemToolsDock_Click(object sender, EventArgs e)
    {
      // Tag holds the DockStyle; going through ToolsDock reuses its edge check and sizing.
      DockStyle Dock = (DockStyle)((ToolStripMenuItem)sender).Tag;
      this.ToolsDock = Dock;
    }

    private void cmAanzichtMenuItemToolsVisible_Click(object sender, EventArgs e)
    {
      // Flips the built-in bar's visibility; the Opening handler updates the item's text the next
      // time the menu opens.
      this.ToolsVisible = !ToolsVisible;
    }

    #endregion

		#region Overdrachten

		protected override void OnEnter(EventArgs e)
		{
			base.OnEnter(e);
			// Passes focus on entry to the surface so keyboard and mouse input go to the drawing
			// area.
			gdictrlAanzicht.Select();
		}

		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
      // Keys are handled here only while the mouse cursor is over the surface; otherwise normal
      // key processing applies.
      if (!gdictrlAanzicht.ClientRectangle.Contains(gdictrlAanzicht.PointToClient(Cursor.Position)))
        return base.ProcessCmdKey(ref msg, keyData);

			switch (keyData)
			{
        case Keys.OemOpenBrackets:
        case Keys.OemCloseBrackets:
          // Schaal is read back before and after the step, so the redraw, the event and the
          // tooltip happen only when the surface's value actually changed.
          int HuidigeSchaal = Schaal;
          if (keyData == Keys.OemOpenBrackets)
            Schaal--;
          else
            Schaal++;
          int NieuweSchaal = Schaal;
          if (HuidigeSchaal != NieuweSchaal)
          {
            ToonModel();

            // Schaal veranderd event opwekken
            if (SchaalVeranderd != null)
            {
              SchaalVeranderdEventArgs Args = new SchaalVeranderdEventArgs(NieuweSchaal);
              SchaalVeranderd(this, Args);
            }

            // The tooltip appears just inside the surface's top-left corner for 1000 ms. Hiding it
            // first restarts it on repeated key presses.
            Point p = gdictrlAanzicht.Location;
            p.Offset(1, 1);
            ttTip.Hide(this);
            ttTip.Show(DhGeSchaalSet.GeefSchaalNaam(NieuweSchaal), this, p, 1000);
          }
          // The bracket keys count as handled even when the scale did not change, so they never go
          // on to other handlers while the cursor is over the surface.
          return true;
      }

			return base.ProcessCmdKey(ref msg, keyData);
		}

		#endregion
    
    #endregion

    #region Responsiemethodes

    #region Weergave

    /// <summary>
    /// Builds a new menu on each call. MenuGrep tracks the groups still to be emitted: each group
    /// XORs its flag off after adding its items, and a separator is added only while flags remain,
    /// so the menu does not end in a separator. The final assignment goes straight to the surface,
    /// bypassing this class's ContextMenuStrip setter, which would reset the groups to Geen.
    /// </summary>
    private void ConstrueerContextMenu()
    {
      if (ContextMenuGroepen == MenuGroepen.Geen)
      {
        // Goes through this class's setter, which clears the surface menu and sets the groups to
        // Geen again.
        ContextMenuStrip = null;
        return;
      }

      // Aanzichtmenu opbouwen
      ContextMenuStrip cm = new ContextMenuStrip();

      // Popup handler
      cm.Opening += new CancelEventHandler(cmAanzichtMenu_Opening);

      MenuGroepen MenuGrep = ContextMenuGroepen;
      ToolStripMenuItem tlstm;
      if (MenuGrep.HasFlag(MenuGroepen.MuisModi))
      {
        //--- Selecteren
        tlstm = new ToolStripMenuItem("&Selectiegereedschap", null, cmAanzichtMenuItemSelecteren_Click, cMenuItemSelecteren);
        cm.Items.Add(tlstm);

        //--- Zoomen
        tlstm = new ToolStripMenuItem("&Zoomgereedschap", null, cmAanzichtMenuItemZoomen_Click, cMenuItemZoomen);
        cm.Items.Add(tlstm);

        //--- Verschuiven
        tlstm = new ToolStripMenuItem("S&chuifgereedschap", null, cmAanzichtMenuItemVerschuiven_Click, cMenuItemVerschuiven);
        cm.Items.Add(tlstm);

        // Afscheider
        MenuGrep ^= MenuGroepen.MuisModi;
        if (MenuGrep != MenuGroepen.Geen)
          cm.Items.Add(new ToolStripSeparator());
      }

      if (MenuGrep.HasFlag(MenuGroepen.Navigatie))
      {
        //--- Zoombereik
        ToolStripMenuItem[] dd = new ToolStripMenuItem[6];
        double[] ZoomBereik = new double[] { 0.5, 1, 5, 10, 50, 100 };
        // A cloned culture format with no decimals and no group separator gives labels such as 50
        // % for 0.5 and 10000 % for 100, with the percent pattern taken from the culture.
        NumberFormatInfo nfi = (NumberFormatInfo)Application.CurrentCulture.NumberFormat.Clone();
        nfi.PercentDecimalDigits = 0;
        nfi.PercentGroupSeparator = string.Empty;
        for (int i = 0; i < 6; i++)
        {
          string z = ZoomBereik[i].ToString("P", nfi);
          dd[i] = new ToolStripMenuItem(z, null, cmAanzichtMenuItemZoom_Click);
          // The multiplier is stored as a boxed double, which the zoom handler unboxes.
          dd[i].Tag = ZoomBereik[i];
        }
        tlstm = new ToolStripMenuItem("Zoombereik", null, dd);
        cm.Items.Add(tlstm);

        //--- Centreren
        tlstm = new ToolStripMenuItem("Centreren", null, cmAanzichtMenuItemCentreer_Click);
        cm.Items.Add(tlstm);

        // Afscheider
        MenuGrep ^= MenuGroepen.Navigatie;
        if (MenuGrep != MenuGroepen.Geen)
          cm.Items.Add(new ToolStripSeparator());
      }

      if (MenuGrep.HasFlag(MenuGroepen.Ordening))
      {
        //--- Schaal
        ToolStripMenuItem[] dd = new ToolStripMenuItem[DhGeSchaalSet.MaxAantal];
        // There is one item per scale index from 0 to MaxAantal - 1, with the index as Tag, which
        // both the click handler and the Opening check depend on.
        for (int i = 0; i < DhGeSchaalSet.MaxAantal; i++)
        {
          dd[i] = new ToolStripMenuItem(DhGeSchaalSet.GeefSchaalNaam(i), null, cmAanzichtMenuItemSchaal_Click);
          dd[i].Tag = i;
        }
        tlstm = new ToolStripMenuItem("Schaal", null, dd);
        // Set separately because this constructor takes no name, and the Opening handler finds the
        // submenu by this Name.
        tlstm.Name = cMenuItemSchaal;
        cm.Items.Add(tlstm);

        //--- Lagen
        tlstm = new ToolStripMenuItem("Lagen...", null, cmAanzichtMenuItemLagen_Click);
        cm.Items.Add(tlstm);

        // Afscheider
        MenuGrep ^= MenuGroepen.Ordening;
        if (MenuGrep != MenuGroepen.Geen)
          cm.Items.Add(new ToolStripSeparator());
      }

      if (MenuGrep.HasFlag(MenuGroepen.Acties))
      {
        //--- Regenereren
        tlstm = new ToolStripMenuItem("Regenereren", null, cmAanzichtMenuItemRegenereren_Click, Keys.F5);
        cm.Items.Add(tlstm);

        MenuGrep ^= MenuGroepen.Acties;
      }

      // Any flags still left after the first four groups lead to an Opties submenu.
      if (MenuGrep != MenuGroepen.Geen)
      {
        // Opties
        List<ToolStripItem> lstOpties = new List<ToolStripItem>();
        if (MenuGrep.HasFlag(MenuGroepen.OptiesSchakelaars))
        {
          //--- Assen
          lstOpties.Add(new ToolStripMenuItem(cMenuItemAssen, null, cmAanzichtMenuItemAssen_Click, cMenuItemAssen));

          //--- Schaalbalk
          lstOpties.Add(new ToolStripMenuItem(cMenuItemSchaalbalk, null, cmAanzichtMenuItemSchaalbalk_Click, cMenuItemSchaalbalk));

          //--- Maatlijnen
          tlstm = new ToolStripMenuItem(cMenuItemMaatlijnen, null, cmAanzichtMenuItemElementfilter_Click, cMenuItemMaatlijnen);
          // Tag holds the ElementFilters flag that the element filter handler toggles with XOR.
          tlstm.Tag = ElementFilters.Maatelementen;
          lstOpties.Add(tlstm);

          //--- Teksten
          tlstm = new ToolStripMenuItem(cMenuItemTeksten, null, cmAanzichtMenuItemElementfilter_Click, cMenuItemTeksten);
          tlstm.Tag = ElementFilters.Tekstelementen;
          lstOpties.Add(tlstm);

          //--- Markeerpunten
          tlstm = new ToolStripMenuItem(cMenuItemMarkeerpunten, null, cmAanzichtMenuItemElementfilter_Click, cMenuItemMarkeerpunten);
          tlstm.Tag = ElementFilters.Elementen0D;
          lstOpties.Add(tlstm);

          //--- Texturen
          tlstm = new ToolStripMenuItem(cMenuItemTexturen, null, cmAanzichtMenuItemWeergavefilter_Click, cMenuItemTexturen);
          // Texturen uses the display filter handler, so its Tag is a WeergaveFilters flag
          // instead.
          tlstm.Tag = WeergaveFilters.Textuurvullingen;
          lstOpties.Add(tlstm);

          // Afscheider
          MenuGrep ^= MenuGroepen.OptiesSchakelaars;
          if (MenuGrep != MenuGroepen.Geen)
            lstOpties.Add(new ToolStripSeparator());
        }

        //--- Kleuren
        if (MenuGrep.HasFlag(MenuGroepen.OptiesInstellingen))
        {
          lstOpties.Add(new ToolStripMenuItem("Kleuren...", null, cmAanzichtMenuItemKleuren_Click));

          MenuGrep ^= MenuGroepen.OptiesInstellingen;
        }

        //--- Knoppenbalk
        if (MenuGrep.HasFlag(MenuGroepen.OptiesLicht))
        {
          // The OptiesLicht flag is cleared without adding any items.
          MenuGrep ^= MenuGroepen.OptiesLicht;
        }

        //--- Tools
        if (MenuGrep.HasFlag(MenuGroepen.OptiesKnoppenbalk))
        {
          List<ToolStripItem> lstTools = new List<ToolStripItem>();

          //--- Links
          tlstm = new ToolStripMenuItem(cMenuItemLinks, null, cmAanzichtMenuItemToolsDock_Click, cMenuItemLinks);
          tlstm.Tag = DockStyle.Left;
          lstTools.Add(tlstm);

          //--- Rechts
          tlstm = new ToolStripMenuItem(cMenuItemRechts, null, cmAanzichtMenuItemToolsDock_Click, cMenuItemRechts);
          tlstm.Tag = DockStyle.Right;
          lstTools.Add(tlstm);

          //--- Boven
          tlstm = new ToolStripMenuItem(cMenuItemBoven, null, cmAanzichtMenuItemToolsDock_Click, cMenuItemBoven);
          tlstm.Tag = DockStyle.Top;
          lstTools.Add(tlstm);

          //--- Onder
          tlstm = new ToolStripMenuItem(cMenuItemOnder, null, cmAanzichtMenuItemToolsDock_Click, cMenuItemOnder);
          tlstm.Tag = DockStyle.Bottom;
          lstTools.Add(tlstm);

          lstTools.Add(new ToolStripSeparator());

          //--- Verbergen / Laten zien
          lstTools.Add(new ToolStripMenuItem(" ", null, cmAanzichtMenuItemToolsVisible_Click, cMenuItemVisible));

          tlstm = new ToolStripMenuItem(cMenuItemKnoppenbalk, null, lstTools.ToArray());
          // Set separately so the Opening handler can find this submenu by Name.
          tlstm.Name = cMenuItemKnoppenbalk;
          lstOpties.Add(tlstm);

          MenuGrep ^= MenuGroepen.OptiesKnoppenbalk;
        }

        tlstm = new ToolStripMenuItem(cMenuItemOpties, null, lstOpties.ToArray());
        tlstm.Name = cMenuItemOpties;
        cm.Items.Add(tlstm);
      }

      // Gebruik het opgebouwde ContextMenu
      gdictrlAanzicht.ContextMenuStrip = cm;
    }

		/// <summary>
		/// Ververs is called before Refresh so that the repaint shows the current model, filters
		/// and view.
		/// </summary>
		public void ToonModel()
		{
      gdictrlAanzicht.Ververs();
      gdictrlAanzicht.Refresh();
		}

    /// <summary>
    /// Renders off screen into a new 24-bit bitmap the size of the surface: it fills the bitmap
    /// with AchtergrondKleur, calls Ververs, then draws through Teken. The caller owns the returned
    /// bitmap.
    /// </summary>
    public void ToonModel(out Bitmap NieuweBitmap)
		{
      NieuweBitmap = new Bitmap(gdictrlAanzicht.Width, gdictrlAanzicht.Height, PixelFormat.Format24bppRgb);
      using (Graphics grfx = Graphics.FromImage(NieuweBitmap))
      {
        using (SolidBrush br = new SolidBrush(AchtergrondKleur))
          grfx.FillRectangle(br, 0, 0, NieuweBitmap.Width, NieuweBitmap.Height);
        gdictrlAanzicht.Ververs();
        gdictrlAanzicht.Teken(grfx);
      }
		}

		#endregion

		#region Zoommethodes

		/// <summary>
		/// The standard view is the one that fits the whole model.
		/// </summary>
		public void ZetZichtStandaard()
		{
      ZetZoomGeheel();
		}

    /// <summary>
    /// Zoomt tot alle punten zichtbaar zijn, door zoomen en verschuiven van het aanzicht.
    /// </summary>
    public void ZetZoom(DhGePunten Punten)
    {
      gdictrlAanzicht.ZetZoom(Punten);
    }

		/// <summary>
		/// Zoomt tot beide uiterste punten zichtbaar zijn, door zoomen en verschuiven van het aanzicht.
		/// </summary>
		public void ZetZoom(DhGeBoundingBox Blok)
		{
      gdictrlAanzicht.ZetZoom(Blok);
		}

		/// <summary>
		/// Zoomt tot het gehele model zichtbaar is.
		/// </summary>
		public void ZetZoomGeheel()
		{
      gdictrlAanzicht.ZetZoomGeheel();
		}

		#endregion

		#region IFenleRexMapperViewer2D Members

    /// <summary>
    /// Forwards to the surface, which holds the mapping from element type and display status to
    /// display style.
    /// </summary>
    public void ZetWeergaveMapping(ElementFilters ElementType, WeergaveStatusType WeergaveStatus, WeergaveWijze WeergaveWz)
		{
      gdictrlAanzicht.ZetWeergaveMapping(ElementType, WeergaveStatus, WeergaveWz);
		}

    public WeergaveWijze GeefWeergaveMapping(ElementFilters ElementType, WeergaveStatusType WeergaveStatus)
		{
      return gdictrlAanzicht.GeefWeergaveMapping(ElementType, WeergaveStatus);
		}

		#endregion


    #endregion
  }
}
