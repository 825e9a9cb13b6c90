/*
 * Wraps an OpenGL 3D view (oglctrlAanzicht) and a tool bar in one WinForms user control for the
 * FenleRex viewer interfaces. Almost every property and method forwards to the view. The static
 * BuitenWerkingStellen flag is copied into each instance when it is constructed. If it was set,
 * the child controls are never created, every getter returns an empty or neutral value, every
 * setter returns at once, and the control only paints a disabled message. Otherwise the
 * constructor builds the children, builds a context menu from the ContextMenuGroepen flags and the
 * current camera type, and connects the tool bar and the view's selection events.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Imaging;
using System.Linq;
using System.Windows.Forms;

using DhGeometrie;
using FenleRex;
using FenleRexToolControls;
using FenleRexToolForms;
using OGLViewControl;

namespace Dh3DViewer
{
  /// <summary>
  /// Gives users a 3D model view with mouse tools, keyboard scale steps and a context menu. In the
  /// disabled state the two child controls stay null, so every member that touches them must check
  /// IsBuitenWerkingGesteld first.
  /// </summary>
  public class Dh3DViewer : UserControl, IFenleRexMapperViewer3D {
    /// <summary>
    /// Read only by the constructor, so changing it later does not affect viewers that already
    /// exist.
    /// </summary>
    private static bool mBuitenWerkingStellen;

    /// <summary>
    /// Hier kan de bibliotheek "buiten werking worden gesteld", door
    /// de eigenschap BuitenWerkingStellen op true te zetten (alleen voor
    /// nieuwe mappers).
    /// </summary>
    public static bool BuitenWerkingStellen {
      get { return mBuitenWerkingStellen; }
      set { mBuitenWerkingStellen = value; }
    }

    #region Interface-implementatie

    #region IFenleRexComponent

    #region Brongegevens
    /// <summary>
    /// Only the first submodel in the view's list is exposed here. Reading it returns null when the
    /// list is empty or the viewer is disabled.
    /// </summary>
    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public ICollection<DhGeElement> Model {
      get {
        if(IsBuitenWerkingGesteld) {
          return null;
        }
        return oglctrlAanzicht.Modellen.Count > 0 ? oglctrlAanzicht.Modellen[ 0 ].Model : null;
      }
      set {
        if(IsBuitenWerkingGesteld) {
          return;
        }
        // A null or empty collection removes only the first submodel. For example, with three
        // submodels, assigning an empty list leaves the other two in place.
        if(value == null || value.Count == 0) {
          if(oglctrlAanzicht.Modellen.Count > 0) {
            oglctrlAanzicht.Modellen.RemoveAt( 0 );
          }
        } else {
          // A DhGe3DModel is passed to its own DeelModel constructor overload, and any other
          // collection goes to the general one. The result replaces index 0, or becomes the first
          // entry if there is none.
          BelvoRia.DeelModel NieuwModel = value is DhGeometrie.DhGe3DModel ?
            new BelvoRia.DeelModel( value as DhGe3DModel ) :
            new BelvoRia.DeelModel( value );
          if(oglctrlAanzicht.Modellen.Count > 0) {
            oglctrlAanzicht.Modellen[ 0 ] = NieuwModel;
          } else {
            oglctrlAanzicht.Modellen.Add( NieuwModel );
          }
        }
      }
    }

    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public INonNullList<BelvoRia.DeelModel> Modellen {
      get {
        // When disabled, each call returns a new empty list, so anything added to it is not kept.
        return IsBuitenWerkingGesteld ? new ObservableNonNullList<BelvoRia.DeelModel>() : oglctrlAanzicht.Modellen;
      }
    }

    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public DhGeDefinities AfbeeldDefinities {
      get {
        return IsBuitenWerkingGesteld ? new DhGeDefinities() : oglctrlAanzicht.AfbeeldDefinities;
      }
      set {
        if(IsBuitenWerkingGesteld) {
          return;
        }
        oglctrlAanzicht.AfbeeldDefinities = value;
      }
    }

    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public int Schaal {
      get {
        return IsBuitenWerkingGesteld ? 0 : oglctrlAanzicht.Schaal;
      }
      set {
        if(IsBuitenWerkingGesteld) {
          return;
        }
        oglctrlAanzicht.Schaal = value;
      }
    }

    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public DhGeLaag[] Lagen {
      get {
        return IsBuitenWerkingGesteld ? new DhGeLaag[ 0 ] : oglctrlAanzicht.Lagen;
      }
      set {
        if(IsBuitenWerkingGesteld) {
          return;
        }
        oglctrlAanzicht.Lagen = value;
      }
    }

    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool LagenOmgekeerd {
      get {
        return IsBuitenWerkingGesteld ? false : oglctrlAanzicht.LagenOmgekeerd;
      }
      set {
        if(IsBuitenWerkingGesteld) {
          return;
        }
        oglctrlAanzicht.LagenOmgekeerd = value;
      }
    }

    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public string[] Paden {
      get {
        return IsBuitenWerkingGesteld ? new string[ 0 ] : oglctrlAanzicht.Paden;
      }
      set {
        if(IsBuitenWerkingGesteld) {
          return;
        }
        oglctrlAanzicht.Paden = value;
      }
    }

    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public DhGeObjectIds Selectie {
      get {
        // Selection is read and written through the view's GeefSelectie and ZetSelectie methods,
        // not through a stored field.
        return IsBuitenWerkingGesteld ? new DhGeObjectIds() : oglctrlAanzicht.GeefSelectie();
      }
      set {
        if(IsBuitenWerkingGesteld) {
          return;
        }
        oglctrlAanzicht.ZetSelectie( value );
      }
    }

    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public DhGeObjectIds Schimmen {
      get {
        return IsBuitenWerkingGesteld ? new DhGeObjectIds() : oglctrlAanzicht.GeefSchimmen();
      }
      set {
        if(IsBuitenWerkingGesteld) {
          return;
        }
        oglctrlAanzicht.ZetSchimmen( value );
      }
    }

    /// <summary>
    /// Either the built-in tool bar or an external one supplied by the caller. Only the current one
    /// has the mouse-mode handler attached.
    /// </summary>
    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public IToolControls Tools {
      get {
        return IsBuitenWerkingGesteld ? new Tool3DSimulant() : mTools;
      }
      set {
        if(IsBuitenWerkingGesteld) {
          return;
        }
        // The handler is removed from the old tool bar first, so switching tool bars never leaves
        // two of them driving the view's mouse mode.
        if(mTools != null) {
          mTools.MuisModusVeranderd -= oglctrlAanzicht_MuisModusVeranderd;
        }
        // Null means the built-in tool bar. Its handlers are restored before it is used again, for
        // example after an external tool bar was replaced.
        if(value == null) {
          tlctrlTools.HerstelEventHandlers();
          mTools = tlctrlTools;
        } else {
          // An external tool bar takes over, so the built-in one is hidden rather than removed.
          tlctrlTools.Visible = false;
          mTools = value;
        }
        mTools.MuisModusVeranderd += oglctrlAanzicht_MuisModusVeranderd;
        // The new tool bar only offers the modes the current camera supports, and it starts in
        // selection mode.
        Tools.BeschikbareMuisModi = Camera.OndersteundeMuisModi;
        Tools.MuisModus = MuisModi.Selecteren;
      }
    }

    [Category( "Extra" )]
    [DefaultValue( true )]
    public bool ToolsVisible {
      get {
        return IsBuitenWerkingGesteld ? false : tlctrlTools.Visible;
      }
      set {
        if(IsBuitenWerkingGesteld) {
          return;
        }
        tlctrlTools.Visible = value;
      }
    }

    [Category( "Extra" )]
    [DefaultValue( DockStyle.Left )]
    public DockStyle ToolsDock {
      get {
        return IsBuitenWerkingGesteld ? DockStyle.None : tlctrlTools.Dock;
      }
      set {
        if(IsBuitenWerkingGesteld) {
          return;
        }
        // Only the four edge docks are accepted. Fill, None and any other value are ignored.
        switch(value) {
          case DockStyle.Left:
          case DockStyle.Right:
          case DockStyle.Top:
          case DockStyle.Bottom:
            tlctrlTools.Dock = value;
            switch(value) {
              case DockStyle.Left:
              case DockStyle.Right:
                // A vertical bar is as wide as its Formaat plus the left padding, and as tall as
                // the viewer. For example, with Formaat 33 and a left padding of 2, the bar is 35
                // pixels wide.
                tlctrlTools.Width = tlctrlTools.Formaat + tlctrlTools.DockPadding.Left;
                tlctrlTools.Height = this.Height;
                break;
              case DockStyle.Top:
              case DockStyle.Bottom:
                tlctrlTools.Width = this.Width;
                tlctrlTools.Height = tlctrlTools.Formaat + tlctrlTools.DockPadding.Top;
                break;
            }
            break;
        }
      }
    }

    /// <summary>
    /// Flag set that chooses which menu groups ConstrueerContextMenu builds. Changing it through
    /// the property rebuilds the menu at once.
    /// </summary>
    private MenuGroepen mContextMenuGroepen = MenuGroepen.Alle;

    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public MenuGroepen ContextMenuGroepen {
      get {
        return IsBuitenWerkingGesteld ? MenuGroepen.Geen : mContextMenuGroepen;
      }
      set {
        if(IsBuitenWerkingGesteld) {
          return;
        }
        mContextMenuGroepen = value;
        ConstrueerContextMenu();
      }
    }
    public ContextMenuStrip ContextMenuStrip {
      get {
        return IsBuitenWerkingGesteld ? null : oglctrlAanzicht.ContextMenuStrip;
      }
      // Setting a menu by hand also sets the groups to Geen, which tells the built-in menu logic
      // to step aside.
      set {
        if(IsBuitenWerkingGesteld) {
          return;
        }
        oglctrlAanzicht.ContextMenuStrip = value;
        mContextMenuGroepen = MenuGroepen.Geen;
      }
    }

    [Category( "Extra" )]
    [DefaultValue( false )]
    public bool ToonOrientatie {
      get {
        return IsBuitenWerkingGesteld ? false : oglctrlAanzicht.ToonOrientatie;
      }
      set {
        if(IsBuitenWerkingGesteld) {
          return;
        }
        oglctrlAanzicht.ToonOrientatie = value;
      }
    }

    [Category( "Extra" )]
    [DefaultValue( false )]
    public bool ToonAssen {
      get {
        return IsBuitenWerkingGesteld ? false : oglctrlAanzicht.ToonAssen;
      }
      set {
        if(IsBuitenWerkingGesteld) {
          return;
        }
        oglctrlAanzicht.ToonAssen = value;
      }
    }

    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public BelvoRia.Camera Camera {
      get {
        return IsBuitenWerkingGesteld ? new BelvoRia.FirmamentCamera() : oglctrlAanzicht.Camera;
      }
      set {
        if(IsBuitenWerkingGesteld) {
          return;
        }
        // The mouse modes on offer and the menu items depend on the camera type, so both are
        // refreshed after a camera switch.
        oglctrlAanzicht.Camera = value;
        Tools.BeschikbareMuisModi = Camera.OndersteundeMuisModi;
        ConstrueerContextMenu();
      }
    }

    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public BelvoRia.Belichting Belichting {
      get {
        return IsBuitenWerkingGesteld ? new BelvoRia.Belichting() : oglctrlAanzicht.Belichting;
      }
      set {
        if(IsBuitenWerkingGesteld) {
          return;
        }
        oglctrlAanzicht.Belichting = value;
        // If the lighting dialog is open, it is given the new lighting as well, so it keeps
        // editing the object the view uses.
        if(dlgBelichting != null) {
          dlgBelichting.Belichting = value;
        }
      }
    }

    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public INonNullList<BelvoRia.Lamp> Lampen {
      get {
        // As with Modellen, the disabled state returns a new list on each call, so lamps added to
        // it are not kept.
        return IsBuitenWerkingGesteld ? new ObservableNonNullList<BelvoRia.Lamp>() : oglctrlAanzicht.Lampen;
      }
    }

    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public BelvoRia.Hemel Hemel {
      get {
        return IsBuitenWerkingGesteld ? BelvoRia.Hemel.Inactief : oglctrlAanzicht.Hemel;
      }
    }

    [Category( "Extra" )]
    [DefaultValue( 0.0 )]
    public double YAsTovNoord {
      get {
        return IsBuitenWerkingGesteld ? 0 : oglctrlAanzicht.YAsTovNoord;
      }
      set {
        if(IsBuitenWerkingGesteld) {
          return;
        }
        oglctrlAanzicht.YAsTovNoord = value;
      }
    }

    [Category( "Extra" )]
    [DefaultValue( ElementFilters.Alle )]
    public ElementFilters ElementFilter {
      get {
        // Zero here means no element types at all, not the default Alle.
        return IsBuitenWerkingGesteld ? 0 : oglctrlAanzicht.ElementFilter;
      }
      set {
        if(IsBuitenWerkingGesteld) {
          return;
        }
        oglctrlAanzicht.ElementFilter = value;
      }
    }

    [Category( "Extra" )]
    [DefaultValue( WeergaveFilters.Alle )]
    public WeergaveFilters WeergaveFilter {
      get {
        return IsBuitenWerkingGesteld ? 0 : oglctrlAanzicht.WeergaveFilter;
      }
      set {
        if(IsBuitenWerkingGesteld) {
          return;
        }
        oglctrlAanzicht.WeergaveFilter = value;
      }
    }

    [Category( "Extra" )]
    [DefaultValue( GedragFilters.Standaard )]
    public GedragFilters GedragFilter {
      get {
        return IsBuitenWerkingGesteld ? 0 : oglctrlAanzicht.GedragFilter;
      }
      set {
        if(IsBuitenWerkingGesteld) {
          return;
        }
        oglctrlAanzicht.GedragFilter = value;
      }
    }

    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public ReadOnlyCollection<ElementFilters> OndersteundeElementTypen {
      get {
        return IsBuitenWerkingGesteld ? new List<ElementFilters>().AsReadOnly() : oglctrlAanzicht.OndersteundeElementTypen;
      }
    }

    [Category( "Extra" )]
    [DefaultValue( typeof( Color ), "Black" )]
    public Color AchtergrondKleur {
      get {
        return IsBuitenWerkingGesteld ? this.BackColor : oglctrlAanzicht.AchtergrondKleur;
      }
      set {
        if(IsBuitenWerkingGesteld) {
          // Control.BackColor does not accept a transparent color here, so the alpha is forced to
          // 255. For example, a grey with alpha 64 becomes a fully opaque grey.
          this.BackColor = Color.FromArgb( 255, value );
          return;
        }
        oglctrlAanzicht.AchtergrondKleur = value;
      }
    }

    [Category( "Extra" )]
    [DefaultValue( typeof( Color ), "Red" )]
    public Color HulpKleur {
      get {
        return IsBuitenWerkingGesteld ? Color.Empty : oglctrlAanzicht.HulpKleur;
      }
      set {
        if(IsBuitenWerkingGesteld) {
          return;
        }
        oglctrlAanzicht.HulpKleur = value;
      }
    }

    [Category( "Extra" )]
    [DefaultValue( typeof( Color ), "64, 128, 128, 128" )]
    public Color SchimKleur {
      get {
        return IsBuitenWerkingGesteld ? Color.Empty : oglctrlAanzicht.SchimKleur;
      }
      set {
        if(IsBuitenWerkingGesteld) {
          return;
        }
        oglctrlAanzicht.SchimKleur = value;
      }
    }

    [Category( "Extra" )]
    [DefaultValue( typeof( Color ), "White" )]
    public Color SelectieKleur {
      get {
        return IsBuitenWerkingGesteld ? Color.Empty : oglctrlAanzicht.SelectieKleur;
      }
      set {
        if(IsBuitenWerkingGesteld) {
          return;
        }
        oglctrlAanzicht.SelectieKleur = value;
      }
    }

    [Category( "Extra" )]
    [DefaultValue( true )]
    public bool SelectieToestaan {
      get {
        return IsBuitenWerkingGesteld ? false : oglctrlAanzicht.SelectieToestaan;
      }
      set {
        if(IsBuitenWerkingGesteld) {
          return;
        }
        oglctrlAanzicht.SelectieToestaan = value;
      }
    }

    [Category( "Extra" )]
    [DefaultValue( true )]
    public bool MultiselectieToestaan {
      get {
        return IsBuitenWerkingGesteld ? false : oglctrlAanzicht.MultiselectieToestaan;
      }
      set {
        if(IsBuitenWerkingGesteld) {
          return;
        }
        oglctrlAanzicht.MultiselectieToestaan = value;
      }
    }

    [Category( "Extra" )]
    [DefaultValue( false )]
    public bool SelectiePerElement {
      get {
        return IsBuitenWerkingGesteld ? false : oglctrlAanzicht.SelectiePerElement;
      }
      set {
        if(IsBuitenWerkingGesteld) {
          return;
        }
        oglctrlAanzicht.SelectiePerElement = value;
      }
    }

    /// <summary>
    /// Sets a process-wide static level in FenleRex.Debug. It is not gated by the disabled state
    /// and affects every user of that class.
    /// </summary>
    [Category( "Extra" )]
    [DefaultValue( FenleRex.Debug.AssertieNiveau.Geen )]
    public FenleRex.Debug.AssertieNiveau AssertieNiveau {
      get { return FenleRex.Debug.ActiefAssertieNiveau; }
      set { FenleRex.Debug.ActiefAssertieNiveau = value; }
    }
    #endregion
    #endregion

    #region IFenleRexViewer

    /// <summary>
    /// These events are raised with the viewer, not the inner view, as sender.
    /// </summary>
    [Category( "Extra" )]
    public event SchaalVeranderdDelegate SchaalVeranderd;
    [Category( "Extra" )]
    public event SelectieVeranderendDelegate SelectieVeranderend;
    [Category( "Extra" )]
    public event SelectieVeranderdDelegate SelectieVeranderd;
    #endregion

    #region IFenleRexKern

    public bool IsBuitenWerkingGesteld {
      get { return mIsBuitenWerkingGesteld; }
    }
    #endregion

    #endregion

    /// <summary>
    /// A copy of the static flag taken at construction, so each instance keeps one state for its
    /// whole lifetime.
    /// </summary>
    private readonly bool mIsBuitenWerkingGesteld;

    /// <summary>
    /// The disabled branch sets up only painting. ResizeRedraw makes the message repaint over the
    /// whole area when the control is resized.
    /// </summary>
    public Dh3DViewer() {
      mIsBuitenWerkingGesteld = BuitenWerkingStellen;
      if(IsBuitenWerkingGesteld) {
        this.SuspendLayout();
        this.Name = "Dh3DViewer";
        this.Paint += this.BuitenWerkingGesteld_Paint;
        this.ResizeRedraw = true;
        this.ResumeLayout( false );
      } else {
        // InitializeComponent must run first, because building the menu reads the view's camera
        // and setting Tools uses the tool bar. Setting Tools to null attaches the built-in tool
        // bar and sets its modes.
        InitializeComponent();
        ConstrueerContextMenu();
        Tools = null;
        oglctrlAanzicht.SelectieVeranderend += oglctrlAanzicht_SelectieVeranderend;
        oglctrlAanzicht.SelectieVeranderd += oglctrlAanzicht_SelectieVeranderd;
      }
    }
    /// <summary>
    /// In the disabled state, components is never created, hence the null check. The modeless
    /// lighting dialog is not in components, so it is disposed here by hand.
    /// </summary>
    protected override void Dispose( bool disposing ) {
      if(disposing) {
        if(components != null) {
          components.Dispose();
        }
        if(dlgBelichting != null) {
          dlgBelichting.Dispose();
          dlgBelichting = null;
        }
      }
      base.Dispose( disposing );
    }

    /// <summary>
    /// The view is added before the tool bar. WinForms docks the last-added control first, so the
    /// tool bar takes its left strip and the view fills what is left.
    /// </summary>
    private void InitializeComponent() {
      this.components = new Container();
      this.ttTip = new ToolTip( this.components );
      this.oglctrlAanzicht = new OGLViewControl.OGLViewControl();
      this.tlctrlTools = new Tool3DControl();
      this.SuspendLayout();
      this.oglctrlAanzicht.Dock = DockStyle.Fill;
      this.oglctrlAanzicht.Location = new Point( 35, 0 );
      this.oglctrlAanzicht.Name = "oglctrlAanzicht";
      this.oglctrlAanzicht.Padding = new Padding( 2, 2, 0, 0 );
      this.oglctrlAanzicht.Size = new Size( 300, 300 );
      this.oglctrlAanzicht.TabIndex = 1;
      this.oglctrlAanzicht.TabStop = false;
      this.tlctrlTools.Dock = DockStyle.Left;
      this.tlctrlTools.Location = new Point( 0, 0 );
      this.tlctrlTools.Name = "tlctrlTools";
      this.tlctrlTools.Padding = new Padding( 2, 2, 0, 0 );
      this.tlctrlTools.Size = new Size( 35, 300 );
      this.tlctrlTools.TabIndex = 0;
      this.tlctrlTools.TabStop = false;
      this.Controls.Add( this.oglctrlAanzicht );
      this.Controls.Add( this.tlctrlTools );
      this.Name = "Dh3DViewer";
      this.Size = new Size( 335, 300 );
      this.ResumeLayout( false );
    }

    #region Interface implementaties
    #region Event-handlers
    /// <summary>
    /// Passes the inner view's selection events on, with this viewer as sender.
    /// </summary>
    private void oglctrlAanzicht_SelectieVeranderend( object sender, SelectieVeranderendEventArgs args ) {
      if(SelectieVeranderend != null) {
        SelectieVeranderend( this, args );
      }
    }

    private void oglctrlAanzicht_SelectieVeranderd( object sender, SelectieVeranderdEventArgs args ) {
      if(SelectieVeranderd != null) {
        SelectieVeranderd( this, args );
      }
    }
    /// <summary>
    /// Mouse-mode changes from the tool bar (or from the context menu, through Tools.MuisModus)
    /// reach the view here.
    /// </summary>
    private void oglctrlAanzicht_MuisModusVeranderd( object sender, FenleRexToolControls.MuisModi NieuweMuisModus ) {
      oglctrlAanzicht.MuisModus = NieuweMuisModus;
    }

    #region ContextMenu
    /// <summary>
    /// The menu is built once, but its state can change through the tool bar, properties or keys.
    /// So all check marks and item states are refreshed from current values each time it opens.
    /// </summary>
    private void cmAanzichtMenu_Opening( object sender, CancelEventArgs e ) {
      ContextMenuStrip cm = sender as ContextMenuStrip;
      // Items are looked up by the names ConstrueerContextMenu gave them. A group that was not
      // built gives null and is skipped.
      ToolStripMenuItem mi = cm.Items[ cMenuItemSelecteren ] as ToolStripMenuItem;
      if(mi != null) {
        mi.Checked = oglctrlAanzicht.MuisModus == MuisModi.Selecteren;
      }
      mi = cm.Items[ cMenuItemZoomen ] as ToolStripMenuItem;
      if(mi != null) {
        mi.Checked = oglctrlAanzicht.MuisModus == MuisModi.Zoomen;
      }
      mi = cm.Items[ cMenuItemVerschuiven ] as ToolStripMenuItem;
      if(mi != null) {
        mi.Checked = oglctrlAanzicht.MuisModus == MuisModi.Verschuiven;
      }
      mi = cm.Items[ cMenuItemDraaien ] as ToolStripMenuItem;
      if(mi != null) {
        mi.Checked = oglctrlAanzicht.MuisModus == MuisModi.Draaien;
      }
      mi = cm.Items[ cMenuItemWandelen ] as ToolStripMenuItem;
      if(mi != null) {
        mi.Checked = oglctrlAanzicht.MuisModus == MuisModi.Wandelen;
      }
      // Scale item i carries index i as its Tag, so the item whose position equals Schaal gets the
      // check mark.
      mi = cm.Items[ cMenuItemSchaal ] as ToolStripMenuItem;
      if(mi != null) {
        ToolStripItemCollection items = mi.DropDownItems;
        for(int i = 0; i < items.Count; i++) {
          ((ToolStripMenuItem)items[ i ]).Checked = i == Schaal;
        }
      }
      mi = cm.Items[ cMenuItemOpties ] as ToolStripMenuItem;
      if(mi != null) {
        ToolStripMenuItem iSubmenu;
        iSubmenu = mi.DropDownItems[ cMenuItemOrientatie ] as ToolStripMenuItem;
        if(iSubmenu != null) {
          iSubmenu.Checked = ToonOrientatie;
        }
        iSubmenu = mi.DropDownItems[ cMenuItemAssen ] as ToolStripMenuItem;
        if(iSubmenu != null) {
          iSubmenu.Checked = ToonAssen;
        }
        iSubmenu = mi.DropDownItems[ cMenuItemMaatlijnen ] as ToolStripMenuItem;
        if(iSubmenu != null) {
          iSubmenu.Checked = (ElementFilter & ElementFilters.Maatelementen) != 0;
        }
        iSubmenu = mi.DropDownItems[ cMenuItemTeksten ] as ToolStripMenuItem;
        if(iSubmenu != null) {
          iSubmenu.Checked = (ElementFilter & ElementFilters.Tekstelementen) != 0;
        }
        iSubmenu = mi.DropDownItems[ cMenuItemMarkeerpunten ] as ToolStripMenuItem;
        if(iSubmenu != null) {
          iSubmenu.Checked = (ElementFilter & ElementFilters.Elementen0D) != 0;
        }
        iSubmenu = mi.DropDownItems[ cMenuItemTexturen ] as ToolStripMenuItem;
        if(iSubmenu != null) {
          iSubmenu.Checked = (WeergaveFilter & WeergaveFilters.Textuurvullingen) != 0;
        }
        iSubmenu = mi.DropDownItems[ cMenuItemProjectie ] as ToolStripMenuItem;
        if(iSubmenu != null) {
          BelvoRia.FirmamentCamera FC = oglctrlAanzicht.Camera as BelvoRia.FirmamentCamera;
          ToolStripMenuItem mi2;
          mi2 = (ToolStripMenuItem)iSubmenu.DropDownItems[ cMenuItemOrthografisch ];
          mi2.Checked = FC.OrthografischeProjectie;
          mi2 = (ToolStripMenuItem)iSubmenu.DropDownItems[ cMenuItemPerspectief ];
          mi2.Checked = !FC.OrthografischeProjectie;
        }
        // The tool bar submenu only appears while the built-in tool bar is in use, since its dock
        // and visibility items act on that bar.
        iSubmenu = mi.DropDownItems[ cMenuItemKnoppenbalk ] as ToolStripMenuItem;
        if(iSubmenu != null) {
          iSubmenu.Available = Tools == tlctrlTools;
          ToolStripMenuItem mi2;
          mi2 = (ToolStripMenuItem)iSubmenu.DropDownItems[ cMenuItemLinks ];
          mi2.Checked = ToolsDock == DockStyle.Left;
          mi2 = (ToolStripMenuItem)iSubmenu.DropDownItems[ cMenuItemRechts ];
          mi2.Checked = ToolsDock == DockStyle.Right;
          mi2 = (ToolStripMenuItem)iSubmenu.DropDownItems[ cMenuItemBoven ];
          mi2.Checked = ToolsDock == DockStyle.Top;
          mi2 = (ToolStripMenuItem)iSubmenu.DropDownItems[ cMenuItemOnder ];
          mi2.Checked = ToolsDock == DockStyle.Bottom;
          mi2 = (ToolStripMenuItem)iSubmenu.DropDownItems[ cMenuItemVisible ];
          if(ToolsVisible) {
            mi2.Text = "Verbergen";
          } else {
            mi2.Text = "Laten zien";
          }
        }
        // The Lampen item is only available in the OpenGL33 display mode.
        iSubmenu = mi.DropDownItems[ cMenuItemLicht ] as ToolStripMenuItem;
        if(iSubmenu != null) {
          iSubmenu = iSubmenu.DropDownItems[ cMenuItemLampen ] as ToolStripMenuItem;
          iSubmenu.Available = oglctrlAanzicht.AfbeeldModus == Afbeelden3D.Afbeeldingen.AfbeeldModi.OpenGL33;
        }
      }
    }
    private void cmAanzichtMenuItemSelecteren_Click( object sender, EventArgs e ) {
      Tools.MuisModus = MuisModi.Selecteren;
    }

    private void cmAanzichtMenuItemZoomen_Click( object sender, EventArgs e ) {
      Tools.MuisModus = MuisModi.Zoomen;
    }

    private void cmAanzichtMenuItemVerschuiven_Click( object sender, EventArgs e ) {
      Tools.MuisModus = MuisModi.Verschuiven;
    }

    private void cmAanzichtMenuItemDraaien_Click( object sender, EventArgs e ) {
      Tools.MuisModus = MuisModi.Draaien;
    }

    private void cmAanzichtMenuItemWandelen_Click( object sender, EventArgs e ) {
      Tools.MuisModus = MuisModi.Wandelen;
    }

    /// <summary>
    /// The Tag holds one of the zoom factors set in ConstrueerContextMenu. With an empty model box,
    /// nothing is changed but the view is still refreshed.
    /// </summary>
    private void cmAanzichtMenuItemZoom_Click( object sender, EventArgs e ) {
      double Zoom = (double)((ToolStripMenuItem)sender).Tag;
      if(!oglctrlAanzicht.ModelBlok.Empty) {
        // A tiny lower bound keeps the zoom scale from becoming zero or negative.
        const double cMinZoomSchaal = 0.000001;
        if(Zoom < cMinZoomSchaal) {
          Zoom = cMinZoomSchaal;
        }
        // Updates are suspended so the reset of position and direction and the zoom step are
        // applied together. The zoom factor multiplies the scale as it stands after
        // ZetZichtStandaard.
        Camera.SuspendUpdate();
        Camera.ZetZichtStandaard(); // Positie en zichtrichting
        Camera.ZoomSchaal *= Zoom;
        Camera.ResumeUpdate();
      }
      oglctrlAanzicht.Refresh();
    }

    private void cmAanzichtMenuItemCentreer_Click( object sender, EventArgs e ) {
      if(Camera is BelvoRia.FirmamentCamera) {
        (Camera as BelvoRia.FirmamentCamera).ZetCentrumStandaard();
        oglctrlAanzicht.Refresh();
      }
    }

    /// <summary>
    /// The Tag holds the DhGeRichting chosen when the menu was built. An item without one does
    /// nothing.
    /// </summary>
    private void cmAanzichtMenuItemKijkrichting_Click( object sender, EventArgs e ) {
      DhGeRichting NewDirection = ((ToolStripMenuItem)sender).Tag as DhGeRichting;
      if(NewDirection != null) {
        Camera.Kijkrichting = NewDirection;
        oglctrlAanzicht.Refresh();
      }
    }

    /// <summary>
    /// The local Schaal is the item's index, while this.Schaal is the property. The redraw and the
    /// event only happen when the scale really changes.
    /// </summary>
    private void cmAanzichtMenuItemSchaal_Click( object sender, EventArgs e ) {
      int Schaal = (int)((ToolStripMenuItem)sender).Tag;
      if(this.Schaal != Schaal) {
        this.Schaal = Schaal;
        this.ToonModel();
        if(SchaalVeranderd != null) {
          SchaalVeranderd( this, new SchaalVeranderdEventArgs( Schaal ) );
        }
      }
    }

    /// <summary>
    /// Elements of every submodel are gathered here, not just the first one, so the dialog lists
    /// the layers of the whole view.
    /// </summary>
    private void cmAanzichtMenuItemLagen_Click( object sender, EventArgs e ) {
      List<DhGeElement> Model = new List<DhGeElement>();
      foreach(BelvoRia.DeelModel EenModel in oglctrlAanzicht.Modellen) {
        Model.AddRange( EenModel.Model );
      }
      using(LagenForm dlg = new LagenForm( LagenForm.VerzamelLagen( Model ), Lagen, LagenOmgekeerd)) {
        if(dlg.ShowDialog( this ) == DialogResult.OK) {
          Lagen = dlg.Lagen;
          ToonModel();
        }
      }
    }

    private void cmAanzichtMenuItemOrientatie_Click( object sender, EventArgs e ) {
      oglctrlAanzicht.ToonOrientatie = !oglctrlAanzicht.ToonOrientatie;
      oglctrlAanzicht.Refresh();
    }

    private void cmAanzichtMenuItemAssen_Click( object sender, EventArgs e ) {
      oglctrlAanzicht.ToonAssen = !oglctrlAanzicht.ToonAssen;
      oglctrlAanzicht.Refresh();
    }

    /// <summary>
    /// XOR toggles only the bit in the Tag. For example, if Maatelementen is set, one click clears
    /// it and the next sets it again. The images are regenerated because the filter changes what is
    /// drawn.
    /// </summary>
    private void cmAanzichtMenuItemElementfilter_Click( object sender, EventArgs e ) {
      ElementFilters TeWisselen = (ElementFilters)((ToolStripMenuItem)sender).Tag;
      oglctrlAanzicht.ElementFilter ^= TeWisselen;
      this.ToonModel();
    }

    private void cmAanzichtMenuItemWeergavefilter_Click( object sender, EventArgs e ) {
      WeergaveFilters TeWisselen = (WeergaveFilters)((ToolStripMenuItem)sender).Tag;
      oglctrlAanzicht.WeergaveFilter ^= TeWisselen;
      this.ToonModel();
    }

    private void cmAanzichtMenuItemProjectie_Click( object sender, EventArgs e ) {
      BelvoRia.FirmamentCamera FC = oglctrlAanzicht.Camera as BelvoRia.FirmamentCamera;
      if(FC != null) {
        bool Orthografisch = (bool)((ToolStripMenuItem)sender).Tag;
        FC.OrthografischeProjectie = Orthografisch;
        oglctrlAanzicht.Refresh();
      }
    }

    private void cmAanzichtMenuItemKleuren_Click( object sender, EventArgs e ) {
      using(KleurenForm dlg = new KleurenForm( oglctrlAanzicht.AchtergrondKleur, oglctrlAanzicht.SelectieKleur )) {
        if(dlg.ShowDialog( this ) == DialogResult.OK) {
          oglctrlAanzicht.AchtergrondKleur = dlg.AchtergrondKleurKeuze;
          if(oglctrlAanzicht.SelectieKleur != dlg.SelectieKleurKeuze) {
            oglctrlAanzicht.SelectieKleur = dlg.SelectieKleurKeuze;
          }
          ToonModel();
        }
      }
    }

    /// <summary>
    /// The lighting dialog is modeless and single: a second click brings the open one forward
    /// instead of opening another. ToonModel is passed in so the dialog can trigger redraws.
    /// </summary>
    private void cmAanzichtMenuItemBelichting_Click( object sender, EventArgs e ) {
      if(dlgBelichting == null) {
        dlgBelichting = new BelichtingForm( Belichting, ToonModel, !(oglctrlAanzicht.AfbeeldModus == Afbeelden3D.Afbeeldingen.AfbeeldModi.OpenGL33) );
        // On close, the position is saved and the field cleared, so the next click builds a new
        // dialog at the same place.
        dlgBelichting.FormClosed += (object sndr, FormClosedEventArgs ea) => { mDlgBelichtingVorigeLocatie = dlgBelichting.Location; dlgBelichting = null; };
        if(mDlgBelichtingVorigeLocatie.HasValue) {
          dlgBelichting.Location = mDlgBelichtingVorigeLocatie.Value;
        } else {
          // With no saved position, the dialog is centered over this control. For example, a
          // 335x300 control at screen (100,100) with a 200x150 dialog gives (100+167-100,
          // 100+150-75) = (167,175).
          Point pt = this.PointToScreen( new Point( 0, 0 ) );
          pt.Offset( this.Width / 2, this.Height / 2 );
          pt.Offset( -dlgBelichting.Width / 2, -dlgBelichting.Height / 2 );
          dlgBelichting.Location = pt;
        }
        dlgBelichting.Show( this );
      } else {
        dlgBelichting.Select();
      }
    }

    private void cmAanzichtMenuItemLampen_Click( object sender, EventArgs e ) {
      // Each lamp is passed through new BelvoRia.Lamp(EenLamp), so the dialog works on new Lamp
      // objects, not the ones in the view's list. The list is only replaced on OK when the dialog
      // reports a change.
      using(LampenForm dlg = new LampenForm( (Lampen as ObservableNonNullList<BelvoRia.Lamp>)
        .ConvertAll<BelvoRia.Lamp>( delegate(BelvoRia.Lamp EenLamp) {
          return new BelvoRia.Lamp( EenLamp );
        } ) )
      ) {
        if(mDlgLampenVorigeLocatie.HasValue) {
          dlg.Location = mDlgLampenVorigeLocatie.Value;
        } else {
          Point pt = this.PointToScreen( new Point( 0, 0 ) );
          pt.Offset( this.Width / 2, this.Height / 2 );
          pt.Offset( -dlg.Width / 2, -dlg.Height / 2 );
          dlg.Location = pt;
        }
        if(dlg.ShowDialog( this ) == DialogResult.OK) {
          if(dlg.IsAangepast) {
            Lampen.Clear();
            Lampen.AddRange( dlg.Lampen );
            ToonModel();
          }
        }
        // The position is saved after any result, so the dialog reopens where it was left.
        mDlgLampenVorigeLocatie = dlg.Location;
      }
    }

    private void cmAanzichtMenuItemToolsDock_Click( object sender, EventArgs e ) {
      DockStyle TeWisselen = (DockStyle)((ToolStripMenuItem)sender).Tag;
      this.ToolsDock = TeWisselen;
    }

    private void cmAanzichtMenuItemToolsVisible_Click( object sender, EventArgs e ) {
      this.ToolsVisible = !this.ToolsVisible;
    }

    #endregion
    #endregion

    #endregion

    #region Overrides

    private void BuitenWerkingGesteld_Paint( object sender, PaintEventArgs e ) {
      BelvoRia.Diensten.TekenBuitenWerkingGesteldMeldingGDI( e.Graphics, e.ClipRectangle, this.AchtergrondKleur );
    }

    /// <summary>
    /// Passes focus on to the view, so key input reaches it when the viewer is entered.
    /// </summary>
    protected override void OnEnter( EventArgs e ) {
      base.OnEnter( e );
      if(IsBuitenWerkingGesteld) {
        return;
      }
      oglctrlAanzicht.Select();
    }

    /// <summary>
    /// Handles the [ and ] keys as scale steps down and up, but only while the mouse pointer is
    /// over the view. Other keys, and all keys in the disabled state, go to the base handling.
    /// </summary>
    protected override bool ProcessCmdKey( ref System.Windows.Forms.Message msg, System.Windows.Forms.Keys keyData ) {
      if(IsBuitenWerkingGesteld) {
        return base.ProcessCmdKey( ref msg, keyData );
      }
      if(!oglctrlAanzicht.ClientRectangle.Contains( oglctrlAanzicht.PointToClient( Cursor.Position ) )) {
        // Geen enkele view gaat verder met de toetsen wanneer ze niet 'in gewicht' zijn.
        return base.ProcessCmdKey( ref msg, keyData );
      }
      // The key is consumed (true is returned) even when the scale does not change.
      if(keyData == Keys.OemOpenBrackets || keyData == Keys.OemCloseBrackets) {
        int VorigeSchaal = this.Schaal;
        if(keyData == Keys.OemOpenBrackets) {
          this.Schaal--;
        } else {
          this.Schaal++;
        }
        // The scale is read back after the step. If it equals the old value, nothing is redrawn
        // and no event is raised.
        int Schaal = this.Schaal;
        // Nu net deze event én de container-UserControl op de hoogte stellen:
        if(VorigeSchaal != Schaal) {
          ToonModel();
          if(SchaalVeranderd != null) {
            SchaalVeranderd( this, new SchaalVeranderdEventArgs( Schaal ) );
          }
          Point pt = oglctrlAanzicht.Location;
          pt.Offset( 1, 1 );
          // Hiding first makes a repeated key press restart the tooltip. The scale name then shows
          // for 1000 ms near the view's top-left corner.
          ttTip.Hide( this );
          ttTip.Show( DhGeSchaalSet.GeefSchaalNaam( Schaal ), this, pt, 1000 );
        }
        return true;
      }
      return base.ProcessCmdKey( ref msg, keyData );
    }
    #endregion

    #region Voorstellingslaag

    #region Contextmenu

    #region Definities
    /// <summary>
    /// Item names used as lookup keys by the Opening handler. Some of them also serve as display
    /// text.
    /// </summary>
    private const string cMenuItemSelecteren = "Selecteren";
    private const string cMenuItemZoomen = "Zoomen";
    private const string cMenuItemVerschuiven = "Verschuiven";
    private const string cMenuItemDraaien = "Draaien";
    private const string cMenuItemWandelen = "Wandelen";

    private const string cMenuItemSchaal = "Schalen";

    private const string cMenuItemOpties = "Opties";
    private const string cMenuItemOrientatie = "Orientatie";
    private const string cMenuItemAssen = "Assen";
    private const string cMenuItemMaatlijnen = "Maatlijnen";
    private const string cMenuItemTeksten = "Teksten";
    private const string cMenuItemMarkeerpunten = "Markeerpunten";
    private const string cMenuItemTexturen = "Texturen";

    private const string cMenuItemPerspectief = "Perspectief";
    private const string cMenuItemOrthografisch = "Orthografisch";
    private const string cMenuItemProjectie = "Projectie";

    private const string cMenuItemLicht = "Licht";
    private const string cMenuItemLampen = "Lampen";

    private const string cMenuItemKnoppenbalk = "Knoppenbalk";
    private const string cMenuItemLinks = "Links";
    private const string cMenuItemRechts = "Rechts";
    private const string cMenuItemBoven = "Boven";
    private const string cMenuItemOnder = "Onder";
    private const string cMenuItemVisible = "Visible";
    #endregion

    #region Initialisatie
    /// <summary>
    /// Builds a new menu on each call. Groups are handled in a fixed order, and each handled
    /// group's bit is cleared with XOR. A non-zero remainder then tells whether a later group
    /// follows and a separator is needed.
    /// </summary>
    private void ConstrueerContextMenu() {
      // Assigning through the property also sets the groups to Geen, so the view ends up with no
      // context menu.
      if(ContextMenuGroepen == MenuGroepen.Geen) {
        ContextMenuStrip = null;
        return;
      }
      ContextMenuStrip cm = new ContextMenuStrip();
      ToolStripItem miCtxt;
      cm.Opening += new CancelEventHandler( this.cmAanzichtMenu_Opening );
      MenuGroepen menus = ContextMenuGroepen;
      // The selection item is always added. Other mouse modes only appear if the camera supports
      // them.
      if((menus & MenuGroepen.MuisModi) != 0) {
        miCtxt = new ToolStripMenuItem( "&Selectiegereedschap", null, cmAanzichtMenuItemSelecteren_Click, cMenuItemSelecteren );
        cm.Items.Add( miCtxt );
        if(Camera.OndersteundeMuisModi.Contains( MuisModi.Zoomen )) {
          miCtxt = new ToolStripMenuItem( "&Zoomgereedschap", null, cmAanzichtMenuItemZoomen_Click, cMenuItemZoomen );
          cm.Items.Add( miCtxt );
        }
        if(Camera.OndersteundeMuisModi.Contains( MuisModi.Verschuiven )) {
          miCtxt = new ToolStripMenuItem( "S&chuifgereedschap", null, cmAanzichtMenuItemVerschuiven_Click, cMenuItemVerschuiven );
          cm.Items.Add( miCtxt );
        }
        if(Camera.OndersteundeMuisModi.Contains( MuisModi.Draaien )) {
          miCtxt = new ToolStripMenuItem( "&Draaigereedschap", null, cmAanzichtMenuItemDraaien_Click, cMenuItemDraaien );
          cm.Items.Add( miCtxt );
        }
        if(Camera.OndersteundeMuisModi.Contains( MuisModi.Wandelen )) {
          miCtxt = new ToolStripMenuItem( "&Wandelgereedschap", null, cmAanzichtMenuItemWandelen_Click, cMenuItemWandelen );
          cm.Items.Add( miCtxt );
        }
        // Example: with MuisModi|Ordening, this leaves Ordening, so a separator follows. After
        // Ordening is cleared nothing remains, so no trailing separator is added.
        menus ^= MenuGroepen.MuisModi;
        if(menus != MenuGroepen.Geen) {
          cm.Items.Add( new ToolStripSeparator() );
        }
      }
      if((menus & MenuGroepen.Navigatie) != 0) {
        if(Camera is BelvoRia.FirmamentCamera || Camera is BelvoRia.TerreinCamera) {
          // The zoom range is only offered for Firmament and Terrein cameras. Each item's Tag
          // holds its factor for the zoom handler.
          ToolStripItem[] miZooms = new ToolStripItem[ 6 ];
          double[] ds = new double[] { 0.5, 1, 5, 10, 50, 100 };
          // A cloned culture format with no decimals and no group separator, so 0.5 becomes "50 %"
          // (in the culture's percent pattern) and 100 becomes "10000 %" without a thousands mark.
          System.Globalization.NumberFormatInfo ni = (System.Globalization.NumberFormatInfo)System.Windows.Forms.Application.CurrentCulture.NumberFormat.Clone();
          ni.PercentDecimalDigits = 0;
          ni.PercentGroupSeparator = string.Empty;
          for(int i = 0; i < 6; i++) {
            string s = ds[ i ].ToString( "P", ni );
            miZooms[ i ] = new ToolStripMenuItem( s, null, cmAanzichtMenuItemZoom_Click );
            miZooms[ i ].Tag = ds[ i ];
          }
          miCtxt = new ToolStripMenuItem( "Zoombereik", null, miZooms );
          cm.Items.Add( miCtxt );
        }
        if(Camera is BelvoRia.FirmamentCamera) {
          miCtxt = new ToolStripMenuItem( "Centreren", null, cmAanzichtMenuItemCentreer_Click );
          cm.Items.Add( miCtxt );
        }
        // The direction items depend on the camera. Firmament cameras get named sides (Bovenzijde
        // uses -Z), Terrein cameras get plus and minus axis directions. Other cameras get no
        // Kijkrichting submenu.
        List<ToolStripItem> dirs = new List<ToolStripItem>();
        if(Camera is BelvoRia.FirmamentCamera) {
          miCtxt = new ToolStripMenuItem( "Voorzijde", null, cmAanzichtMenuItemKijkrichting_Click );
          miCtxt.Tag = DhGeRichting.YAs();
          dirs.Add( miCtxt );
          miCtxt = new ToolStripMenuItem( "Achterzijde", null, cmAanzichtMenuItemKijkrichting_Click );
          miCtxt.Tag = -DhGeRichting.YAs();
          dirs.Add( miCtxt );
          miCtxt = new ToolStripMenuItem( "Linkerzijde", null, cmAanzichtMenuItemKijkrichting_Click );
          miCtxt.Tag = DhGeRichting.XAs();
          dirs.Add( miCtxt );
          miCtxt = new ToolStripMenuItem( "Rechterzijde", null, cmAanzichtMenuItemKijkrichting_Click );
          miCtxt.Tag = -DhGeRichting.XAs();
          dirs.Add( miCtxt );
          miCtxt = new ToolStripMenuItem( "Bovenzijde", null, cmAanzichtMenuItemKijkrichting_Click );
          miCtxt.Tag = -DhGeRichting.ZAs();
          dirs.Add( miCtxt );
          miCtxt = new ToolStripMenuItem( "Onderzijde", null, cmAanzichtMenuItemKijkrichting_Click );
          miCtxt.Tag = DhGeRichting.ZAs();
          dirs.Add( miCtxt );
        } else if(Camera is BelvoRia.TerreinCamera) {
          miCtxt = new ToolStripMenuItem( "Langs de positieve X-as", null, cmAanzichtMenuItemKijkrichting_Click );
          miCtxt.Tag = DhGeRichting.XAs();
          dirs.Add( miCtxt );
          miCtxt = new ToolStripMenuItem( "Langs de negatieve X-as", null, cmAanzichtMenuItemKijkrichting_Click );
          miCtxt.Tag = -DhGeRichting.XAs();
          dirs.Add( miCtxt );
          miCtxt = new ToolStripMenuItem( "Langs de positieve Y-as", null, cmAanzichtMenuItemKijkrichting_Click );
          miCtxt.Tag = DhGeRichting.YAs();
          dirs.Add( miCtxt );
          miCtxt = new ToolStripMenuItem( "Langs de negatieve Y-as", null, cmAanzichtMenuItemKijkrichting_Click );
          miCtxt.Tag = -DhGeRichting.YAs();
          dirs.Add( miCtxt );
          miCtxt = new ToolStripMenuItem( "Recht omhoog", null, cmAanzichtMenuItemKijkrichting_Click );
          miCtxt.Tag = DhGeRichting.ZAs();
          dirs.Add( miCtxt );
          miCtxt = new ToolStripMenuItem( "Recht omlaag", null, cmAanzichtMenuItemKijkrichting_Click );
          miCtxt.Tag = -DhGeRichting.ZAs();
          dirs.Add( miCtxt );
        }
        if(dirs.Count > 0) {
          miCtxt = new ToolStripMenuItem( "Kijkrichting", null, dirs.ToArray() );
          cm.Items.Add( miCtxt );
        }
        menus ^= MenuGroepen.Navigatie;
        if(menus != MenuGroepen.Geen) {
          cm.Items.Add( new ToolStripSeparator() );
        }
      }
      if((menus & MenuGroepen.Ordening) != 0) {
        // One item per scale index from 0 to MaxAantal-1, each tagged with its index, which is
        // what the Opening handler compares with Schaal.
        ToolStripItem[] miSchalen = new ToolStripItem[ DhGeSchaalSet.MaxAantal ];
        for(int i = 0; i < DhGeSchaalSet.MaxAantal; i++) {
          miSchalen[ i ] = new ToolStripMenuItem( DhGeSchaalSet.GeefSchaalNaam( i ), null, cmAanzichtMenuItemSchaal_Click );
          miSchalen[ i ].Tag = i;
        }
        miCtxt = new ToolStripMenuItem( "Schaal", null, miSchalen );
        miCtxt.Name = cMenuItemSchaal;
        cm.Items.Add( miCtxt );
        miCtxt = new ToolStripMenuItem( "Lagen...", null, cmAanzichtMenuItemLagen_Click );
        cm.Items.Add( miCtxt );
        menus ^= MenuGroepen.Ordening;
        if(menus != MenuGroepen.Geen) {
          cm.Items.Add( new ToolStripSeparator() );
        }
      }
      // The Acties group adds no items here. Its bit is only cleared so it does not count as a
      // remaining group.
      if((menus & MenuGroepen.Acties) != 0) {
        menus ^= MenuGroepen.Acties;
      }
      // All remaining bits go into one Opties submenu. Its check marks and availability are set by
      // the Opening handler through the named items.
      if(menus != MenuGroepen.Geen) {
        List<ToolStripItem> miSub = new List<ToolStripItem>();
        #region Opties
        if((menus & MenuGroepen.OptiesSchakelaars) != 0) {
          miSub.Add( new ToolStripMenuItem( cMenuItemOrientatie, null, cmAanzichtMenuItemOrientatie_Click, cMenuItemOrientatie ) );
          miSub.Add( new ToolStripMenuItem( cMenuItemAssen, null, cmAanzichtMenuItemAssen_Click, cMenuItemAssen ) );
          miCtxt = new ToolStripMenuItem( cMenuItemMaatlijnen, null, cmAanzichtMenuItemElementfilter_Click, cMenuItemMaatlijnen );
          miCtxt.Tag = ElementFilters.Maatelementen;
          miSub.Add( miCtxt );
          miCtxt = new ToolStripMenuItem( cMenuItemTeksten, null, cmAanzichtMenuItemElementfilter_Click, cMenuItemTeksten );
          miCtxt.Tag = ElementFilters.Tekstelementen;
          miSub.Add( miCtxt );
          miCtxt = new ToolStripMenuItem( cMenuItemMarkeerpunten, null, cmAanzichtMenuItemElementfilter_Click, cMenuItemMarkeerpunten );
          miCtxt.Tag = ElementFilters.Elementen0D;
          miSub.Add( miCtxt );
          miCtxt = new ToolStripMenuItem( cMenuItemTexturen, null, cmAanzichtMenuItemWeergavefilter_Click, cMenuItemTexturen );
          miCtxt.Tag = WeergaveFilters.Textuurvullingen;
          miSub.Add( miCtxt );
          menus ^= MenuGroepen.OptiesSchakelaars;
          if(menus != MenuGroepen.Geen) {
            miSub.Add( new ToolStripSeparator() );
          }
        }
        #endregion
        #region Projectie
        if((menus & MenuGroepen.OptiesInstellingen) != 0) {
          if(Camera is BelvoRia.FirmamentCamera) {
            List<ToolStripItem> miPrs = new List<ToolStripItem>();
            miCtxt = new ToolStripMenuItem( cMenuItemOrthografisch, null, cmAanzichtMenuItemProjectie_Click, cMenuItemOrthografisch );
            miCtxt.Tag = true;
            miPrs.Add( miCtxt );
            miCtxt = new ToolStripMenuItem( cMenuItemPerspectief, null, cmAanzichtMenuItemProjectie_Click, cMenuItemPerspectief );
            miCtxt.Tag = false;
            miPrs.Add( miCtxt );
            miCtxt = new ToolStripMenuItem( cMenuItemProjectie, null, miPrs.ToArray() );
            miCtxt.Name = cMenuItemProjectie;
            miSub.Add( miCtxt );
          }
          miSub.Add( new ToolStripMenuItem( "Kleuren...", null, cmAanzichtMenuItemKleuren_Click ) );
          menus ^= MenuGroepen.OptiesInstellingen;
        }
        #endregion
        #region Licht
        if((menus & MenuGroepen.OptiesLicht) != 0) {
          List<ToolStripItem> miLct = new List<ToolStripItem>();
          miLct.Add( new ToolStripMenuItem( "Belichting...", null, cmAanzichtMenuItemBelichting_Click ) );
          miLct.Add( new ToolStripMenuItem( "Lampen...", null, cmAanzichtMenuItemLampen_Click, cMenuItemLampen ) );
          miCtxt = new ToolStripMenuItem( cMenuItemLicht, null, miLct.ToArray() );
          miCtxt.Name = cMenuItemLicht;
          miSub.Add( miCtxt );
          menus ^= MenuGroepen.OptiesLicht;
        }
        #endregion
        #region Gereedschap
        if((menus & MenuGroepen.OptiesKnoppenbalk) != 0) {
          List<ToolStripItem> miGrdschp = new List<ToolStripItem>();
          miCtxt = new ToolStripMenuItem( cMenuItemLinks, null, cmAanzichtMenuItemToolsDock_Click, cMenuItemLinks );
          miCtxt.Tag = DockStyle.Left;
          miGrdschp.Add( miCtxt );
          miCtxt = new ToolStripMenuItem( cMenuItemRechts, null, cmAanzichtMenuItemToolsDock_Click, cMenuItemRechts );
          miCtxt.Tag = DockStyle.Right;
          miGrdschp.Add( miCtxt );
          miCtxt = new ToolStripMenuItem( cMenuItemBoven, null, cmAanzichtMenuItemToolsDock_Click, cMenuItemBoven );
          miCtxt.Tag = DockStyle.Top;
          miGrdschp.Add( miCtxt );
          miCtxt = new ToolStripMenuItem( cMenuItemOnder, null, cmAanzichtMenuItemToolsDock_Click, cMenuItemOnder );
          miCtxt.Tag = DockStyle.Bottom;
          miGrdschp.Add( miCtxt );
          miGrdschp.Add( new ToolStripSeparator() );
          // The blank text is replaced with Verbergen or Laten zien each time the menu opens.
          miGrdschp.Add( new ToolStripMenuItem( " ", null, cmAanzichtMenuItemToolsVisible_Click, cMenuItemVisible ) );
          miCtxt = new ToolStripMenuItem( cMenuItemKnoppenbalk, null, miGrdschp.ToArray() );
          miCtxt.Name = cMenuItemKnoppenbalk;
          miSub.Add( miCtxt );
          menus ^= MenuGroepen.OptiesKnoppenbalk;
        }
        #endregion
        miCtxt = new ToolStripMenuItem( cMenuItemOpties, null, miSub.ToArray() );
        miCtxt.Name = cMenuItemOpties;
        cm.Items.Add( miCtxt );
      }
      // The menu is set on the view directly, not through this control's ContextMenuStrip setter,
      // because that setter would set the groups to Geen.
      oglctrlAanzicht.ContextMenuStrip = cm;
    }
    #endregion
    #endregion
    #endregion

    #region Faciliteiten
    /// <summary>
    /// Images are regenerated before refreshing, so changes to filters, scale, layers or lamps
    /// become visible, not just repainted.
    /// </summary>
    public void ToonModel() {
      if(IsBuitenWerkingGesteld) {
        return;
      }
      oglctrlAanzicht.GenereerAfbeeldingen();
      oglctrlAanzicht.Refresh();
    }

    /// <summary>
    /// In the disabled state, the message is drawn into a 24-bit bitmap the size of the control,
    /// and that bitmap is handed to the caller. Otherwise, images are regenerated before the view
    /// renders into the bitmap.
    /// </summary>
    public void ToonModel( out Bitmap NieuweBitmap ) {
      if(IsBuitenWerkingGesteld) {
        NieuweBitmap = new Bitmap( this.Width, this.Height, PixelFormat.Format24bppRgb );
        using(var g = Graphics.FromImage( NieuweBitmap )) {
          BelvoRia.Diensten.TekenBuitenWerkingGesteldMeldingGDI( g, new Rectangle( Point.Empty, NieuweBitmap.Size ), this.AchtergrondKleur );
        }
        return;
      }
      oglctrlAanzicht.GenereerAfbeeldingen();
      oglctrlAanzicht.Teken( out NieuweBitmap );
    }

    public void ZetZichtStandaard() {
      if(IsBuitenWerkingGesteld) {
        return;
      }
      Camera.ZetZichtStandaard();
    }

    public void ZetWeergaveMapping( ElementFilters ElementType, WeergaveStatusType WeergaveStatus, WeergaveWijze WeergaveWz ) {
      if(IsBuitenWerkingGesteld) {
        return;
      }
      oglctrlAanzicht.ZetWeergaveMapping( ElementType, WeergaveStatus, WeergaveWz );
    }

    /// <summary>
    /// Reports Negeren in the disabled state, where there is no view to ask.
    /// </summary>
    public WeergaveWijze GeefWeergaveMapping( ElementFilters ElementType, WeergaveStatusType WeergaveStatus ) {
      if(IsBuitenWerkingGesteld) {
        return WeergaveWijze.Negeren;
      }
      return oglctrlAanzicht.GeefWeergaveMapping( ElementType, WeergaveStatus );
    }
    #endregion

    #region IFenleRexMapperViewer3D

    #endregion

    #region Eigen

    /// <summary>
    /// The inner view that nearly every member forwards to. It is null in the disabled state.
    /// </summary>
    private OGLViewControl.OGLViewControl oglctrlAanzicht;
    private Tool3DControl tlctrlTools;
    private BelichtingForm dlgBelichting;
    private ToolTip ttTip;
    private IContainer components;
    /// <summary>
    /// The tool bar currently in use, either tlctrlTools or the external one given to Tools.
    /// </summary>
    private IToolControls mTools;

    /// <summary>
    /// Last screen positions of the two dialogs. They stay null until a dialog has been closed
    /// once, and until then the dialog is centered.
    /// </summary>
    private Point? mDlgBelichtingVorigeLocatie = null;
    private Point? mDlgLampenVorigeLocatie = null;
    #endregion
  }
}
