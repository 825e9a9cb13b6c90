using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

using SourceGrid3;
using SourceGrid3.Cells;
using SourceGrid3.Cells.Controllers;
using SourceGrid3.Cells.Editors;
using SourceGrid3.Cells.Real;
using DevAge.Drawing;
using DevAge.Windows.Forms;
using TorleVel;

using Image = System.Drawing.Image;
using ColumnHeader = SourceGrid3.Cells.Real.ColumnHeader;


namespace DhGrid
{
  /// <summary>
  /// Een tabel gebaseerd op SourceGrid3 met extra mogelijkheden gericht op tabel-georiënteerd programmeren
  /// </summary>
  public abstract partial class DhBasisGrid : UserControl
  {
    /// <summary>
    /// Minimaal toegelaten kolombreedte
    /// </summary>
    protected const int cMinimumKolomBreedte = 20;

    /// <summary>
    /// Maximaal aantal toegelaten kolommen
    /// </summary>
    protected const int cMaxAantalKolommen = 1024;

    /// <summary>
    /// Maximaal aantal toegelaten rijen
    /// </summary>
    protected const int cMaxAantalRijen = 32768;

    /// <summary>
    /// In beperkte invoermodus start het bewerken alleen via dubbelklik of F2
    /// </summary>
    private const EditableMode cLimitedInvoerModus = EditableMode.DoubleClick | EditableMode.F2Key;

    /// <summary>
    /// In alfanumerieke invoermodus start het bewerken via dubbelklik, F2 of
    /// met een willekeurig teken
    /// </summary>
    private const EditableMode cAlfaNumInvoerModus = EditableMode.DoubleClick | EditableMode.F2Key | EditableMode.AnyKey;

    /// <summary>
    /// The schema is built in the constructor from mGrid, so it exists only after
    /// InitializeComponent has created the grid.
    /// </summary>
    private readonly GridSchema mSchema;
    
    private SelectieModi mSelectieModus = SelectieModi.Rij;
    private bool mSelectieToestaan = true;
    /// <summary>
    /// Created in InitializeComponent; every property that forwards to it assumes the constructor
    /// has run.
    /// </summary>
    private Grid mGrid = null;

    private TitelController mTitelController = null;
    private TekstEditor mTekstEditor = null;
    private BestandsnaamEditor mBestandsnaamEditor = null;
    /// <summary>
    /// Shared by every wijzigbare vinkcel; created on first use with EditableMode.None, so the
    /// checkbox cell itself toggles the value.
    /// </summary>
    private EditorBase mVinkEditor = null;
    private KleurEditor mKleurEditor = null;
    private DatumEditor mDatumEditor = null;
    private TriVinkController mTriVinkController = null;
    private ToolTipController mToolTipController = null;
    /// <summary>
    /// Stays null until the first AddCel; until then every selection method is a no-op and
    /// GeefSelectie returns an empty list.
    /// </summary>
    private SelectieController mSelectieController = null;
    private DebugController mDebugController = null;
    private System.ComponentModel.Container components = null;

    /// <summary>
    /// Column index of the last sort, or -1 when none; RemoveKolom and RemoveKolommen shift or
    /// reset it so it keeps pointing at the same column.
    /// </summary>
    private int mLaatstGesorteerdeKolom = -1;
    private bool mIsLaatstGesorteerdeKolomSorteerWijzeOplopend = true;
    private string mNullTekst = string.Empty;
    /// <summary>
    /// Applied only to the text and file name editors; the colour and date editors always use
    /// double-click or F2.
    /// </summary>
    private EditableMode mHuidigeInvoerModus = cAlfaNumInvoerModus;
    private bool mInvoerBijToetsaanslag = true;
    private int mLijstLengte = 15;
  

    /// <summary>
    /// De voorgeprogrammeerde celsoort laat toe een grid eenvoudig in te stellen
    /// De Kolom- en /of RijInfo tag wordt gebruikt om de soort te bepalen
    /// </summary>
    /// <param name="Rij">Rijnummer</param>
    /// <param name="Kolom">Kolomnummer</param> 
    protected abstract CelSoorten GeefCelSoort(int Rij, int Kolom);


    /// <summary>
    /// Geeft informatie over de cel mee aan de tooltip
    /// </summary>
    /// <param name="NieuweCel">De cel</param>
    [Conditional("DEBUG")]
    private void DebugInfo(ref ICell NieuweCel)
    {
      // Een debug controller toevoegen
      if (mDebugController == null)
      {
        // Created once and shared by every cell, so each new cell only adds a reference to it.
        mDebugController = new DebugController();
      }

      // The method is Conditional("DEBUG"), so in release builds the call and this controller
      // vanish entirely.
      NieuweCel.AddController(mDebugController);
    }


    /// <summary>
    /// Geeft de gebruikte SourceGrid3.Grid. 
    /// </summary>
    /// <returns>De gebruikte SourceGrid component</returns>
    protected SourceGrid3.Grid GeefSourceGrid()
    {
      return mGrid;
    }


    /// <summary>
    /// De modus van selectie
    /// </summary>
    [Category("Extra")]
    [DefaultValue(typeof(SelectieModi), "Rij")]
    public SelectieModi SelectieModus
    {
      set
      {
        // The field is stored before the grid is told, so the getter reflects the new mode even if
        // the grid call throws.
        mSelectieModus = value;
        mGrid.Selection.SelectionMode = (GridSelectionMode) value;
        // Clearing with events lets the host see that the old selection, expressed in the previous
        // mode's indices, is gone.
        Deselecteer(false);
      }

      get
      {
        return mSelectieModus;
      }
    }


    /// <summary>
    /// Of selectie mogelijk is
    /// </summary>
    [Category("Extra")]
    [DefaultValue(true)]
    public bool SelectieToestaan
    {
      get
      {
        return mSelectieToestaan;
      }
      set
      {
        mSelectieToestaan = value;
      }
    }


    /// <summary>
    /// Of multiselectie is toegelaten
    /// </summary>
    [Category("Extra")]
    [DefaultValue(true)]
    public bool MultiselectieToestaan
    {
      get
      {
        return mGrid.Selection.EnableMultiSelection;
      }
      set
      {
        mGrid.Selection.EnableMultiSelection = value;
      }
    }


    /// <summary>
    /// Het aantal rijen
    /// </summary>
    [Browsable(false)]
    public int AantalRijen
    {
      get
      {
        return mGrid.RowsCount;
      }
    }


    /// <summary>
    /// Het aantal kolommen
    /// </summary>
    [Browsable(false)]
    public int AantalKolommen
    {
      get
      {
        return mGrid.ColumnsCount;
      }
    }


    /// <summary>
    /// De laatst gesorteerde kolom
    /// </summary>
    [Browsable(false)]
    public int LaatstGesorteerdeKolom
    {
      get
      {
        return mLaatstGesorteerdeKolom;
      }
    }


    /// <summary>
    /// Is de laatst gesorteerde kolom oplopend gesorteerd?
    /// Is geldig als de laatst gesorteerde kolom >= 0 is
    /// </summary>
    [Browsable(false)]
    public bool IsLaatstGesorteerdeKolomSorteerWijzeOplopend
    {
      get
      {
        return mIsLaatstGesorteerdeKolomSorteerWijzeOplopend;
      }
    }


    /// <summary>
    /// Het aantal gefixeerde rijen
    /// </summary>
    protected int GefixeerdeRijen
    {
      get
      {
        return mGrid.FixedRows;
      }
      set
      {
        mGrid.FixedRows = value;
      }
    }


    /// <summary>
    /// Het aantal gefixeerde kolommen
    /// </summary>
    protected int GefixeerdeKolommen
    {
      get
      {
        return mGrid.FixedColumns;
      }
      set
      {
        mGrid.FixedColumns = value;
      }
    }


    /// <summary>
    /// De null-tekst: wordt getoond in een lege cel
    /// </summary>
    [Category("Extra")]
    [DefaultValue("")]
    public string NullTekst
    {
      get
      {
        return mNullTekst;
      }
      set
      {
        // A null is ignored so that editors and views never receive a null display string.
        if (value != null)
        {
          mNullTekst = value;
          // Views, editors and the repaint all have to change together; otherwise empty cells
          // would show the old text while editing shows the new one.
          mSchema.ZetNullTekst(mNullTekst);

          GeefTekstEditor().NullDisplayString = mNullTekst;
          GeefBestandsnaamEditor().NullDisplayString = mNullTekst;
          GeefKleurEditor().NullDisplayString = mNullTekst;
          GeefDatumEditor().NullDisplayString = mNullTekst;
          // Views only read the null text while painting, so a full repaint is needed to show the
          // change in existing cells.
          Refresh();
        }
      }
    }


    /// <summary>
    /// Moet het invoerveld in invoermodus gaan bij ingave van een willekeurig teken
    /// </summary>
    [Category("Extra")]
    [DefaultValue(true)]
    public bool InvoerBijToetsaanslag
    {
      get
      {
        return mInvoerBijToetsaanslag;
      }
      set
      {
        // Only on a real change, because the editors are created lazily and would otherwise be
        // built needlessly.
        if (value != mInvoerBijToetsaanslag)
        {
          mInvoerBijToetsaanslag = value;
          mHuidigeInvoerModus = value ? cAlfaNumInvoerModus : cLimitedInvoerModus;
          // Text list editors are created per cell and keep their mode; only the two shared
          // editors are updated here.
          GeefTekstEditor().EditableMode = mHuidigeInvoerModus;
          GeefBestandsnaamEditor().EditableMode = mHuidigeInvoerModus;
        }
      }
    }


    /// <summary>
    /// Lengte van het listbox invulveld wanneer lijstkeuze wordt gebruikt
    /// </summary>
    [Category("Extra")]
    [DefaultValue(15)]
    public int LijstLengte
    {
      get
      {
        return mLijstLengte;
      }
      set
      {
        // Values below 3 are raised to 3; for example 1 gives a list of 3 lines.
        mLijstLengte = Math.Max(value, 3);
      }
    }


    /// <summary>
    /// Ook de gridcontrol moet op AllowDrop geplaatst worden
    /// </summary>
    public override bool AllowDrop
    { 
      // Only a setter is overridden; reading still uses the base UserControl value, which this
      // setter keeps the same.
      set
      {
        base.AllowDrop = value;
        // Drops land on the inner grid, so it needs AllowDrop too or the drag events below never
        // fire.
        mGrid.AllowDrop = value;
      }
    }


    /// <summary>
    /// Geeft het grid schema terug
    /// </summary>
    [Browsable(false)]
    public GridSchema Schema
    {
      get
      {
        return mSchema;
      }
    }


    //****E V E N E M E N T E N   M E T   A R G U M E N T E N**********************

    //
    // B I J   G R I D S E L E C T I E
    //
    /// <summary>
    /// Event voor activeren van een andere cel
    /// </summary>
    [Category("Extra")]
    public event ActieveCelVeranderdDelegate ActieveCelVeranderd;

    /// <summary>
    /// Event voor selectie veranderend
    /// </summary>
    [Category("Extra")]
    public event SelectieVeranderendDelegate SelectieVeranderend;

    /// <summary>
    /// Event voor selectie veranderd
    /// </summary>
    [Category("Extra")]
    public event SelectieVeranderdDelegate SelectieVeranderd;

    /// <summary>
    /// Event voor drag gestart
    /// </summary>
    [Category("Extra")]
    public event DragGestartDelegate DragGestart;

    //
    // B I J   C E L    V A L I D A T I E
    //
    /// <summary>
    /// Event voor validatie van celwaarde: vanuit Editor
    /// </summary>
    [Category("Extra")]
    public event WaardeValiderendDelegate WaardeValiderend;

    /// <summary>
    /// Event voor validatie van celwaarde: vanuit Editor
    /// </summary>
    [Category("Extra")]
    public event WaardeGevalideerdDelegate WaardeGevalideerd;

    //
    // B I J   C E L    W A A R D E    W I J Z I G I N G
    //
    /// <summary>
    /// Event voor celwijziging begint
    /// </summary>
    [Category("Extra")]
    public event WaardewijzigingGestartDelegate WaardewijzigingGestart;

    /// <summary>
    /// Event voor celwaarde wijzigend
    /// </summary>
    [Category("Extra")]
    public event WaardeVeranderdDelegate WaardeVeranderd;

    /// <summary>
    /// Event voor wijzigen van waarde beeindigd
    /// </summary>
    [Category("Extra")]
    public event WaardewijzigingBeeindigdDelegate WaardewijzigingBeeindigd;
    //****E V E N E M E N T E N   M E T   A R G U M E N T E N**********************

    /// <summary>
    /// Constructor
    /// </summary>
    public DhBasisGrid()
    {
      // Must come first: it creates mGrid, which the schema and all event bindings below use.
      InitializeComponent();

      // Voorbereiden schema voor control en grid die hem gebruiken
      mSchema = new GridSchema(this, mGrid);

      // Drag event binden aan grid
      mGrid.DragEnter += new GridDragEventHandler(Grid_DragEnter);
      mGrid.DragOver += new GridDragEventHandler(Grid_DragOver);
      mGrid.DragDrop += new GridDragEventHandler(Grid_DragDrop);

      // Klikken op grid binden aan grid
      mGrid.Click += new GridEventHandler(Grid_Click);

      // CustomEvents Controller ten behoeve van DhGrid.ValueChanged-events 
      CustomEvents CE = new CustomEvents();
      // The grid's controller chain receives the mouse events, so they are passed on here to raise
      // the UserControl events for the host.
      CE.MouseDown += new System.Windows.Forms.MouseEventHandler(EventsController_MouseDown);
      CE.MouseUp += new System.Windows.Forms.MouseEventHandler(EventsController_MouseUp);
      CE.DoubleClick += new EventHandler(EventsController_DoubleClick);
      CE.EditStarted += new EventHandler(EventsController_EditStarted);
      CE.ValueChanged += new EventHandler(EventsController_ValueChanged);
      CE.EditEnded += new EventHandler(EventsController_EditEnded);
      // Added to the grid-wide controller so the events fire for every cell, including cells added
      // later.
      mGrid.Controller.AddController(CE);
    }


    /// <summary>
    /// Bij vernietiging zorgen voor opruimen van de controls
    /// </summary>
    /// <param name="disposing">Aanduiding van de reden van het vernietigen zelf</param>
    protected override void Dispose(bool disposing)
    {
      // Only components is disposed here; mGrid is in Controls and is released by base.Dispose.
      if (disposing && (components != null))
      {
        // Alle losstaande controls opruimen
        components.Dispose();
      }

      // Mijn eigen controls opruimen
      base.Dispose(disposing);

      return;
    }


    /// <summary>
    /// Instellingen gridcomponent
    /// </summary>
    private void InitializeComponent()
    {
      this.mGrid = new SourceGrid3.Grid();
      this.SuspendLayout();

      this.mGrid.AllowDrop = true;
      this.mGrid.Anchor = ((AnchorStyles) ((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
      this.mGrid.GridToolTipActive = true;
      this.mGrid.Location = new System.Drawing.Point(0, 0);
      this.mGrid.Name = "mGrid";
      this.mGrid.Size = new System.Drawing.Size(150, 150);
      this.mGrid.SpecialKeys = ((GridSpecialKeys) ((((((GridSpecialKeys.Arrows
              | GridSpecialKeys.Tab)
              | GridSpecialKeys.PageDownUp)
              | GridSpecialKeys.Enter)
              | GridSpecialKeys.Escape)
              | GridSpecialKeys.Control)
              | GridSpecialKeys.Shift));
      this.mGrid.StyleGrid = null;
      this.mGrid.TabIndex = 0;
      this.Controls.Add(this.mGrid);
      this.Name = "DhBasisGrid";
      this.ResumeLayout(false);

      return;
    }


    /// <summary>
    /// Handler voor aanroep van _DragEnter
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    void Grid_DragEnter(GridVirtual sender, DragEventArgs e)
    {
      // Forwards to the UserControl event so the host can subscribe to the control instead of the
      // inner grid.
      OnDragEnter(e);
    }


    /// <summary>
    /// Handler voor aanroep van _DragOver
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    void Grid_DragOver(GridVirtual sender, DragEventArgs e)
    {
      OnDragOver(e);
    }


    /// <summary>
    /// Handler voor aanroep van _DragDrop
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    void Grid_DragDrop(GridVirtual sender, DragEventArgs e)
    {
      OnDragDrop(e);
    }


    /// <summary>
    /// Handler voor klikken op grid
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    void Grid_Click(GridVirtual sender, EventArgs e)
    {
      OnClick(e);
    }


    /// <summary>
    /// MouseDown
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    void EventsController_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
    {
      OnMouseDown(e);
    }


    /// <summary>
    /// MouseUp
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    void EventsController_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
    {
      OnMouseUp(e);
    }


    /// <summary>
    /// DoubleClick
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    void EventsController_DoubleClick(object sender, EventArgs e)
    {
      OnDoubleClick(e);
    }


    /// <summary>
    /// EditStarted
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    void EventsController_EditStarted(object sender, EventArgs e)
    {
      if (WaardewijzigingGestart != null)
      {
        // The focus cell is taken as the edited cell; with no focus cell nothing is raised.
        Cell C = (Cell)mGrid.FocusCell;
        if (C != null)
        {
          GridVeranderingArgs Args = new GridVeranderingArgs(C.Row, C.Column);
          WaardewijzigingGestart(this, Args);
        }
      }
    }


    /// <summary>
    /// ValueChanged
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    void EventsController_ValueChanged(object sender, EventArgs e)
    {
      if (WaardeVeranderd != null)
      {
        // With no focus cell the event is dropped without notice.
        Cell C = (Cell)mGrid.FocusCell;
        if (C != null)
        {
          GridVeranderingArgs Args = new GridVeranderingArgs(C.Row, C.Column);
          WaardeVeranderd(this, Args);
        }
      }
    }


    /// <summary>
    /// EditEnded
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    void EventsController_EditEnded(object sender, EventArgs e)
    {
      if (WaardewijzigingBeeindigd != null)
      {
        Cell C = (Cell)mGrid.FocusCell;
        if (C != null)
        {
          GridVeranderingArgs Args = new GridVeranderingArgs(C.Row, C.Column);
          WaardewijzigingBeeindigd(this, Args);
        }
      }
    }


    /// <summary>
    /// Validating
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    void Editor_Validating(object sender, ValidatingCellEventArgs e)
    {
      // Without a subscriber nothing is cancelled and every value passes.
      if (WaardeValiderend != null)
      {
        // Celpositie bepalen
        Position P = e.CellContext.Position;
        
        // Validatieargumenten aanmaken
        GridValidatieCancelArgs Args = new GridValidatieCancelArgs(e.NewValue, P.Row, P.Column);
        
        // Valideren
        WaardeValiderend(this, Args);
        
        // Cancel teruggeven aan source grid
        e.Cancel = Args.Cancel;
      }
    }


    /// <summary>
    /// Validated
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    void Editor_Validated(object sender, CellContextEventArgs e)
    {
      if (WaardeGevalideerd != null)
      {
        // Bron informeren dat validatie heeft plaatsgevonden
        
        // Celpositie bepalen
        Position P = e.CellContext.Position;
        // Reads the value already stored in the cell, so handlers see the accepted value.
        GridValidatieArgs Args = new GridValidatieArgs(((Cell) e.CellContext.Cell).Value, P.Row, P.Column);
        WaardeGevalideerd(this, Args);
      }
    }


    /// <summary>
    /// Bepaal het Type van een cel op basis van de celsoort
    /// </summary>
    /// <param name="CelSoort">Celsoort waar het om gaat</param>
    /// <returns>Het gevraagde type</returns>
    public Type GeefCelType(CelSoorten CelSoort)
    {
      // Expected type of Cell.Value per kind; null means no value check is possible.
      switch (CelSoort)
      {
        // Onbepaalde cellen
        case CelSoorten.Onbepaald:
        // For these kinds null is returned, so Data.Waarde would fail on a non-null value for
        // them.
        case CelSoorten.Buiten:
        case CelSoorten.Leeg:
        case CelSoorten.Variabel:
          return null;
          
        // Tekstcellen
        case CelSoorten.Titel:
        case CelSoorten.Tekst:
        case CelSoorten.Bestandsnaam:
        case CelSoorten.TekstLijst:
          return typeof(string);

        // Vinkcel
        case CelSoorten.Vink:
          return typeof(bool);

        // Trivink
        case CelSoorten.TriVink:
          return typeof(bool?);

        // Kleurcel
        case CelSoorten.Kleur:
          return typeof(DhKleurverwijzing);

        // Afbeelding
        case CelSoorten.Afbeelding:
          return typeof(Image);

        // Datum
        case CelSoorten.Datum:
          return typeof(DateTime?);

        default:
          return null;
      }
    }


    /// <summary>
    /// Bepaal het Type van de data van een cel op basis van de celsoort
    /// </summary>
    /// <param name="CelSoort">Celsoort waar het om gaat</param>
    /// <returns>Het gevraagde type</returns>
    public Type GeefDataType(CelSoorten CelSoort)
    {
      // The Data subclass placed in the cell's Tag by AddCel or AddTitelCel.
      switch (CelSoort)
      {
        // Onbepaalde cellen
        case CelSoorten.Onbepaald:
        case CelSoorten.Buiten:
        case CelSoorten.Leeg:
        case CelSoorten.Variabel:
          return null;
          
        // Tekstcellen
        case CelSoorten.Titel:
          return typeof(TitelData);
          
        case CelSoorten.Tekst:
          return typeof(TekstData);
          
        case CelSoorten.Bestandsnaam:
          return typeof(BestandsnaamData);
          
        case CelSoorten.TekstLijst:
          return typeof(TekstLijstData);

        // Vinkcel
        case CelSoorten.Vink:
          return typeof(VinkData);

        // Trivink
        case CelSoorten.TriVink:
          return typeof(TriVinkData);

        // Kleurcel
        case CelSoorten.Kleur:
          return typeof(KleurData);

        // Afbeelding
        case CelSoorten.Afbeelding:
          return typeof(AfbeeldingData);

        // Datum
        case CelSoorten.Datum:
          return typeof(DatumData);

        default:
          return null;
      }
    }


    //********************************************************************
    // I N   E E N   G R I D   I N F O R M A T I E   O P S L A G E N 
    //********************************************************************

    /// <summary>
    /// Voeg een rij toe in het grid, als tag kan eventueel informatie worden opgeslagen
    /// </summary>
    /// <param name="Rij">Rijnummer</param>
    /// <param name="RijTag">Tag die opgeslagen moet worden</param>
    protected int InsertRij(int Rij, object RijTag)
    {
      // Rij may equal AantalRijen, which appends; anything beyond gives -1.
      if (Rij < 0)
      {
        return -1;
      }

      if (Rij > AantalRijen)
      {
        return -1;
      }

      // With 32768 rows already present the insert is refused and -1 returned.
      if (AantalRijen >= cMaxAantalRijen)
      {
        return -1;
      }

      // Selection is cleared first because stored indices would point at the wrong rows after the
      // shift.
      Deselecteer(true);
      mGrid.Rows.Insert(Rij);
      // Written after the insert so the tag lands on the new row, not the one it displaced.
      mGrid.Rows[Rij].Tag = RijTag;

      return Rij;
    }


    /// <summary>
    /// Voeg een kolom toe in het grid, als tag kan eventueel informatie worden opgeslagen
    /// </summary>
    /// <param name="Kolom">Kolomnummer</param>
    /// <param name="KolomTag">Tag die opgeslagen moet worden</param>
    protected int InsertKolom(int Kolom, object KolomTag)
    {
      if (Kolom < 0)
      {
        return -1;
      }

      if (Kolom > AantalKolommen)
      {
        return -1;
      }

      if (AantalKolommen >= cMaxAantalKolommen)
      {
        return -1;
      }

      Deselecteer(true);
      mGrid.Columns.Insert(Kolom);
      mGrid.Columns[Kolom].Tag = KolomTag;

      return Kolom;
    }


    /// <summary>
    /// Voeg een rij toe in het grid, als tag kan eventueel informatie worden opgeslagen
    /// </summary>
    /// <param name="RijTag">Tag die opgeslagen moet worden</param>
    protected int AddRij(object RijTag)
    {
      // Appending is an insert at the current count, so the same bounds and limit apply.
      int R = AantalRijen;
      return InsertRij(R, RijTag);
    }


    /// <summary>
    /// Voeg een kolom toe in het grid, als tag kan eventueel informatie worden opgeslagen
    /// </summary>
    /// <param name="KolomTag">Tag die opgeslagen moet worden</param>
    protected int AddKolom(object KolomTag)
    {
      int K = AantalKolommen;
      return InsertKolom(K, KolomTag);
    }


    /// <summary>
    /// Verwijder een rij
    /// </summary>
    /// <param name="Rij">Rijnummer</param>
    protected void RemoveRij(int Rij)
    {
      if (Rij < 0)
      {
        return;
      }

      if (Rij >= AantalRijen)
      {
        return;
      }

      // Removing before deselecting leaves the old selection briefly pointing at shifted rows; the
      // deselect that follows clears it without events.
      mGrid.Rows.Remove(Rij);
      Deselecteer(true);
    }


    /// <summary>
    /// Verwijder een kolom
    /// </summary>
    /// <param name="Kolom">Kolomnummer</param>
    protected void RemoveKolom(int Kolom)
    {
      if (Kolom < 0)
      {
        return;
      }

      if (Kolom >= AantalKolommen)
      {
        return;
      }

      mGrid.Columns.Remove(Kolom);
      Deselecteer(true);

      // Keeps the sorted column index valid: removing column 2 with sort on 5 leaves it on 4;
      // removing 5 itself resets it to -1.
      if (mLaatstGesorteerdeKolom == Kolom)
      {
        mLaatstGesorteerdeKolom = -1;
      }
      else if (mLaatstGesorteerdeKolom > Kolom)
      {
        mLaatstGesorteerdeKolom = mLaatstGesorteerdeKolom - 1;
      }
    }


    /// <summary>
    /// Verwijder meerdere rijen in het grid
    /// </summary>
    /// <param name="StartRij">Start rij</param>
    /// <param name="Aantal">Aantal te verwijderen rijen</param>
    protected void RemoveRijen(int StartRij, int Aantal)
    {
      // Only StartRij is checked; Aantal goes unchecked to RemoveRange.
      if (StartRij < 0)
      {
        return;
      }

      if (StartRij >= AantalRijen)
      {
        return;
      }

      // Layout is suspended so a range removal recalculates once instead of per row.
      mGrid.Rows.SuspendLayout();
      mGrid.Rows.RemoveRange(StartRij, Aantal);
      mGrid.Rows.ResumeLayout();
      Deselecteer(true);
    }


    /// <summary>
    /// Verwijder meerdere kolommen in het grid
    /// </summary>
    /// <param name="StartKolom">Start kolom</param>
    /// <param name="Aantal">Aantal te verwijderen kolommen</param>
    protected void RemoveKolommen(int StartKolom, int Aantal)
    {
      if (StartKolom < 0)
      {
        return;
      }

      if (StartKolom >= AantalKolommen)
      {
        return;
      }

      mGrid.Columns.SuspendLayout();
      mGrid.Columns.RemoveRange(StartKolom, Aantal);
      mGrid.Columns.ResumeLayout();
      Deselecteer(true);

      // Example: removing 3 columns from 2 resets a sort on column 3 to -1, and moves a sort on
      // column 7 to 4.
      if (mLaatstGesorteerdeKolom >= StartKolom && mLaatstGesorteerdeKolom < StartKolom + Aantal)
      {
        mLaatstGesorteerdeKolom = -1;
      }
      else if (mLaatstGesorteerdeKolom >= StartKolom + Aantal)
      {
        mLaatstGesorteerdeKolom = mLaatstGesorteerdeKolom - Aantal;
      }
    }


    /// <summary>
    /// Voeg een titelcel toe aan het grid
    /// </summary>
    /// <param name="Rij">Rijnummer</param>
    /// <param name="Kolom">Kolomnummer</param>
    /// <param name="Titel">De titel</param>
    /// <param name="Sorteerbaar">Of de kolom sorteerbaar is</param>
    /// <param name="AfmetingAanpasbaar">Of de breedte van de titelcel aanpasbaar is</param>
    /// <param name="Vergelijker">Methode voor vergelijken van inhoud cel, null = standaard van systeem</param>
    /// <param name="IsKolomtitel">Kolom- of rijtitel</param>
    /// <returns>True als het is gelukt</returns>
    protected bool AddTitelCel(int Rij, int Kolom, string Titel, bool Sorteerbaar, bool AfmetingAanpasbaar,
      IComparer Vergelijker, bool IsKolomtitel)
    {
      // Out-of-range positions return false and leave the grid unchanged.
      if (Rij < 0 || Rij >= AantalRijen)
      {
        return false;
      }

      if (Kolom < 0 || Kolom >= AantalKolommen)
      {
        return false;
      }
      
      ICell NieuweCel = null;
      if (IsKolomtitel)
      {
        // Only a column header can sort; a row header gets just resizing.
        NieuweCel = new ColumnHeader();
        ((ColumnHeader)NieuweCel).AutomaticSortEnabled = Sorteerbaar;
        ((ColumnHeader)NieuweCel).ResizeEnabled = AfmetingAanpasbaar;
        // Without a comparer the header uses its default sort on the cell values.
        if (Vergelijker != null)
        {
          ((ColumnHeader)NieuweCel).SortComparer = Vergelijker;
        }
      }
      else
      {
        NieuweCel = new RowHeader();
        ((RowHeader)NieuweCel).ResizeEnabled = AfmetingAanpasbaar;
      }
      
      NieuweCel.Value = Titel;
      NieuweCel.View = mSchema.TitelView;
      NieuweCel.AddController(GeefTitelController());
      // A title cell is never editable; TitelData forces Wijzigbaar to false anyway.
      NieuweCel.Tag = new TitelData(this, NieuweCel, false);
      mGrid[Rij, Kolom] = NieuweCel;
      
      return true;
    }


    /// <summary>
    /// Voeg een cel toe aan het grid
    /// </summary>
    /// <param name="Rij">Rijnummer</param>
    /// <param name="Kolom">Kolomnummer</param>
    /// <param name="VeldSoort">Soort veld om te maken</param>
    /// <param name="Wijzigbaar">Veld wel/niet wijzigbaar</param>
    protected bool AddCel(int Rij, int Kolom, CelSoorten VeldSoort, bool Wijzigbaar)
    {
      if (Rij < 0 || Rij >= AantalRijen)
      {
        return false;
      }

      if (Kolom < 0 || Kolom >= AantalKolommen)
      {
        return false;
      }
      
      // Celsoort nakijken
      ICell NieuweCel = null;
      // Each kind gets its shared schema view and its own Data in the Tag; the Data constructor
      // attaches the editor or controller.
      switch (VeldSoort)
      {
        case CelSoorten.Tekst:
          NieuweCel = new Cell();
          NieuweCel.View = mSchema.TekstView;
          NieuweCel.Tag = new TekstData(this, NieuweCel, Wijzigbaar);
          break;
          
        case CelSoorten.Bestandsnaam:
          NieuweCel = new Cell();
          NieuweCel.View = mSchema.TekstView;
          NieuweCel.Tag = new BestandsnaamData(this, NieuweCel, Wijzigbaar);
          break;
          
        case CelSoorten.TekstLijst:
          NieuweCel = new Cell();
          NieuweCel.View = mSchema.TekstView;
          NieuweCel.Tag = new TekstLijstData(this, NieuweCel, Wijzigbaar);
          break;
          
        case CelSoorten.Vink:
          NieuweCel = new SourceGrid3.Cells.Real.CheckBox();
          NieuweCel.View = mSchema.VinkView;
          NieuweCel.Tag = new VinkData(this, NieuweCel, Wijzigbaar);
          break;

        case CelSoorten.TriVink:
          NieuweCel = new Cell();
          NieuweCel.View = mSchema.TriVinkView;
          NieuweCel.Tag = new TriVinkData(this, NieuweCel, Wijzigbaar);
          break;

        case CelSoorten.Kleur:
          NieuweCel = new Cell();
          NieuweCel.View = mSchema.KleurView;
          NieuweCel.Tag = new KleurData(this, NieuweCel, Wijzigbaar);
          break;

        case CelSoorten.Afbeelding:
          NieuweCel = new SourceGrid3.Cells.Real.Image();
          NieuweCel.View = mSchema.AfbeeldingView;
          NieuweCel.Tag = new AfbeeldingData(this, NieuweCel, Wijzigbaar);
          break;

        case CelSoorten.Datum:
          NieuweCel = new Cell();
          NieuweCel.View = mSchema.DatumView;
          NieuweCel.Tag = new DatumData(this, NieuweCel, Wijzigbaar);
          break;

        default:
          // Unknown, empty, outside and variable kinds create no cell and return false.
          return false;
      }

      // The selection controller is created here on first use, which is what turns on all
      // selection handling.
      NieuweCel.AddController(GeefSelectieController());
      NieuweCel.AddController(GeefToolTipController());
      mGrid[Rij, Kolom] = NieuweCel;

      return true;
    }


    /// <summary>
    /// Verwijder een cel
    /// </summary>
    /// <param name="Rij">Rij van cel</param>
    /// <param name="Kolom">Kolom van cel</param>
    protected void RemoveCel(int Rij, int Kolom)
    {
      if (Rij < 0 || Rij >= AantalRijen)
      {
        return;
      }

      if (Kolom < 0 || Kolom >= AantalKolommen)
      {
        return;
      }

      // Only the cell is removed; row and column stay in place.
      mGrid[Rij, Kolom] = null;
      Deselecteer(true);
    }


    /// <summary>
    /// Welk grid-element zit op een schermlocatie
    /// </summary>
    /// <param name="SchermLocatie">Positie op scherm</param>
    /// <param name="Rij"></param>
    /// <param name="Kolom"></param>
    public void GeefCel(Point SchermLocatie, out int Rij, out int Kolom)
    {
      // Screen point is converted to the grid's scrolled coordinates before the cell lookup.
      Point GridLocatie = this.mGrid.PointToClient(this.mGrid.ScrollablePanel.PointPanelToGrid(SchermLocatie));
      GeefCel(GridLocatie.X, GridLocatie.Y, out Rij, out Kolom);
    }


    /// <summary>
    /// Welk grid-element zit op een gridlocatie
    /// </summary>
    /// <param name="X"></param>
    /// <param name="Y"></param>
    /// <param name="Rij"></param>
    /// <param name="Kolom"></param>
    private void GeefCel(int X, int Y, out int Rij, out int Kolom)
    {
      // Uitzoeken
      Position P = mGrid.PositionAtPoint(new Point(X, Y));
      if (!P.IsEmpty())
      {
        // Rij- en kolompositie overnemen
        Rij = P.Row;
        Kolom = P.Column;
      }
      else
      {
        // A point outside every cell gives -1 for both.
        Rij = -1;
        Kolom = -1;
      }

      return;
    }


    /// <summary>
    /// Zet de rijtag
    /// </summary>
    /// <param name="Rij">Af te lezen rij</param>
    /// <param name="RijTag">De client informatie</param>
    protected bool ZetRijTag(int Rij, object RijTag)
    {
      if (Rij < 0 || Rij >= AantalRijen)
      {
        return false;
      }

      mGrid.Rows[Rij].Tag = RijTag;

      return true;
    }


    /// <summary>
    /// Lees van een rij de tag
    /// </summary>
    /// <param name="Rij">Af te lezen rij</param>
    /// <returns>De client informatie</returns>
    protected object GeefRijTag(int Rij)
    {
      if (Rij < 0 || Rij >= AantalRijen)
      {
        return null;
      }

      return mGrid.Rows[Rij].Tag;
    }


    /// <summary>
    /// Zet de tag van een kolom
    /// </summary>
    /// <param name="Kolom">Af te lezen kolom</param>
    /// <param name="KolomTag">De client informatie</param>
    protected bool ZetKolomTag(int Kolom, object KolomTag)
    {
      if (Kolom < 0 || Kolom >= AantalKolommen)
      {
        return false;
      }

      mGrid.Columns[Kolom].Tag = KolomTag;
      
      return true;
    }


    /// <summary>
    /// Lees van een kolom de tag
    /// </summary>
    /// <param name="Kolom">Af te lezen kolom</param>
    /// <returns>De client informatie</returns>
    protected object GeefKolomTag(int Kolom)
    {
      if (Kolom < 0 || Kolom >= AantalKolommen)
      {
        return null;
      }

      return mGrid.Columns[Kolom].Tag;
    }


    /// <summary>
    /// Tag instellen
    /// </summary>
    /// <param name="Rij">Af te lezen rij</param>
    /// <param name="Kolom">Af af te lezen kolom</param>
    /// <param name="Tag">Ter beschikking te stellen aan de gebruikende client</param>
    /// <returns>True als er informatie is opgeslagen</returns>
    protected bool ZetTag(int Rij, int Kolom, object Tag)
    {
      if (Rij < 0 || Rij >= AantalRijen)
      {
        return false;
      }

      if (Kolom < 0 || Kolom >= AantalKolommen)
      {
        return false;
      }

      ICell C = mGrid[Rij, Kolom];
      if (C == null)
      {
        return false;
      }

      C.Tag = Tag;
      return true;
    }


    /// <summary>
    /// Lees de tag van een cel
    /// </summary>
    protected object GeefTag(int Rij, int Kolom)
    {
      if (Rij < 0 || Rij >= AantalRijen)
      {
        return null;
      }

      if (Kolom < 0 || Kolom >= AantalKolommen)
      {
        return null;
      }

      ICell C = mGrid[Rij, Kolom];
      if (C == null)
      {
        return null;
      }

      return C.Tag;
    }


    /// <summary>
    /// Als een cel een icoon nodig heeft
    /// </summary>
    /// <param name="Rij">Af te lezen rij</param>
    /// <param name="Kolom">Af af te lezen kolom</param>
    /// <param name="Icoon">Te gebruiken icoon</param>
    /// <returns>True als er informatie is opgeslagen</returns>
    protected bool ZetIcoon(int Rij, int Kolom, Image Icoon)
    {
      if (Rij < 0 || Rij >= AantalRijen)
      {
        return false;
      }

      if (Kolom < 0 || Kolom >= AantalKolommen)
      {
        return false;
      }
      
      ICell C = mGrid[Rij, Kolom];
      if (C == null)
      {
        return false;
      }

      C.Image = Icoon;
      return true;
    }


    /// <summary>
    /// Lees het icoon van een cel
    /// </summary>
    /// <param name="Rij">Af te lezen rij</param>
    /// <param name="Kolom">Af af te lezen kolom</param>
    /// <returns>Te gebruiken icoon, null als er een fout is</returns>
    protected Image GeefIcoon(int Rij, int Kolom)
    {
      if (Rij < 0 || Rij >= AantalRijen)
      {
        return null;
      }

      if (Kolom < 0 || Kolom >= AantalKolommen)
      {
        return null;
      }
      
      ICell C = mGrid[Rij, Kolom];

      if (C == null)
      {
        return null;
      }

      return C.Image;
    }


    //********************************************************************
    // W A T   D A A R   M E E   T E   D O E N   I S   A F H A N K E L I J K
    //********************************************************************

    /// <summary>
    /// Zet alle rijen en kolommen op 0
    /// </summary>
    public void Clear()
    {
      // Deselecting first without events so the removals do not report each change.
      Deselecteer(true);

      if (AantalRijen > 0)
      {
        RemoveRijen(0, AantalRijen);
      }

      if (AantalKolommen > 0)
      {
        // Columns are removed through RemoveKolommen so the sorted column is reset to -1.
        RemoveKolommen(0, AantalKolommen);
      }
    }


    /// <summary>
    /// Beeindig de bewerking van een cel
    /// </summary>
    /// <param name="Rij"></param>
    /// <param name="Kolom"></param>
    /// <param name="WijzigingNegeren"></param>
    protected virtual void BeeindigBewerking(int Rij, int Kolom, Boolean WijzigingNegeren)
    {
      // als het buiten grid valt..
      if (Rij < 0 || Rij >= AantalRijen)
      {
        return;
      }

      if (Kolom < 0 || Kolom >= AantalKolommen)
      {
        return;
      }

      // An empty position has no cell and therefore no edit to end.
      ICell C = mGrid[Rij, Kolom];
      if (C == null)
      {
        return;
      }

      EditorBase M = C.Editor;
      if (M == null)
      {
        return;
      }

      if (M.IsEditing)
      {
        // WijzigingNegeren true drops the edit, false commits it.
        M.EditCellContext.EndEdit(WijzigingNegeren);
      }
      
      return;
    }


    /// <summary>
    /// Indien focus op de afgeschermde Focuscell ligt, moet dit op de Gridcontrol worden gelegd
    /// </summary>
    private void VerliesFocus()
    {
      // Clearing the focus cell moves focus to the grid control and closes any open edit.
      mGrid.SetFocusCell(null);
    }


    //------------
    // S E L E C T I E
    //------------
    /// <summary>
    /// 
    /// </summary>
    /// <returns></returns>
    public List<int> GeefSelectie()
    {
      if (mSelectieController != null)
      {
        return mSelectieController.GeefSelectie();
      }
      
      return new List<int>();
    }


    /// <summary>
    /// 
    /// </summary>
    /// <param name="Rij"></param>
    /// <param name="Kolom"></param>
    /// <returns></returns>
    public bool IsCelGeselecteerd(int Rij, int Kolom)
    {
      if (mSelectieController != null)
      {
        return mSelectieController.IsCelGeselecteerd(Rij, Kolom);
      }

      return false;
    }


    /// <summary>
    /// 
    /// </summary>
    /// <param name="Rij"></param>
    /// <param name="Selecteren"></param>
    /// <param name="SelectieEventsOnderdrukken"></param>
    public void SelecteerRij(int Rij, Boolean Selecteren, Boolean SelectieEventsOnderdrukken)
    {
      if (mSelectieController != null)
      {
        // Without multiselect the old selection is cleared first so only the new item remains
        // selected.
        if (!MultiselectieToestaan)
        {
          Deselecteer(true);
        }

        mSelectieController.SelecteerRij(Rij, Selecteren, SelectieEventsOnderdrukken);
      }
    }


    /// <summary>
    /// 
    /// </summary>
    /// <param name="Kolom"></param>
    /// <param name="Selecteren"></param>
    /// <param name="SelectieEventsOnderdrukken"></param>
    public void SelecteerKolom(int Kolom, Boolean Selecteren, Boolean SelectieEventsOnderdrukken)
    {
      if (mSelectieController != null)
      {
        if (!MultiselectieToestaan)
        {
          Deselecteer(true);
        }

        mSelectieController.SelecteerKolom(Kolom, Selecteren, SelectieEventsOnderdrukken);
      }
    }


    /// <summary>
    /// 
    /// </summary>
    /// <param name="Rij"></param>
    /// <param name="Kolom"></param>
    /// <param name="Selecteren"></param>
    /// <param name="SelectieEventsOnderdrukken"></param>
    public void SelecteerCel(int Rij, int Kolom, Boolean Selecteren, Boolean SelectieEventsOnderdrukken)
    {
      if (mSelectieController != null)
      {
        if (!MultiselectieToestaan)
        {
          Deselecteer(true);
        }

        mSelectieController.SelecteerCel(Rij, Kolom, Selecteren, SelectieEventsOnderdrukken);
      }
    }


    /// <summary>
    /// 
    /// </summary>
    /// <param name="SelectieEventsOnderdrukken"></param>
    public void Deselecteer(Boolean SelectieEventsOnderdrukken)
    {
      if (mSelectieController != null)
      {
        mSelectieController.Deselecteer(SelectieEventsOnderdrukken);
      }
    }
    //------------
    // S E L E C T I E
    //------------


    /// <summary>
    /// 
    /// </summary>
    /// <param name="ActieveRij"></param>
    /// <param name="ActieveKolom"></param>
    protected virtual void BijActieveCelVeranderd(int ActieveRij, int ActieveKolom)
    {
      if (ActieveCelVeranderd != null)
      {
        // gebruik makend van geselecteerd criterium
        Boolean IsGeselecteerd = mSelectieController.IsCelGeselecteerd(ActieveRij, ActieveKolom);
        // mSelectieController is used without a null check; this runs only from that controller,
        // which therefore exists.
        GridActivatieArgs Args = new GridActivatieArgs(SelectieModus, ActieveRij, ActieveKolom, IsGeselecteerd);
        ActieveCelVeranderd(this, Args);
      }

      return;
    }


    /// <summary>
    /// Verzoek van selectie te mogen veranderen, mag - als het nodig is - handmatig veranderd worden
    /// </summary>
    /// <param name="Indices">Geselecteerde cellen</param>
    /// <param name="ActieveRij">Rij waarop focus ligt</param>
    /// <param name="ActieveKolom">Kolom waarop focus ligt</param>
    /// <returns>True als selectieveranderen geweigerd wordt</returns>
    protected virtual Boolean BijSelectieVeranderend(ref List<Int32> Indices, int ActieveRij, int ActieveKolom)
    {
      // Kijken of er afhandelingscode is toegevoegd
      if (SelectieVeranderend != null)
      {
        // GridSelectCancelArgs maken
        GridSelectieCancelArgs Args = new GridSelectieCancelArgs(SelectieModus, Indices, ActieveRij, ActieveKolom);
        SelectieVeranderend(this, Args);

        // True means refused; the caller then leaves the selection unchanged.
        if (Args.Cancel)
        {
          return true;
        }
        else
        {
          // Nieuwe waarden overnemen
          Indices = Args.Indices;
        }
      }

      return false;
    }


    /// <summary>
    /// Het resultaat van selectie is wenselijk
    /// </summary>
    /// <param name="Indices">Geselecteerde cellen</param>
    /// <param name="ActieveRij">Rij waarop focus ligt</param>
    /// <param name="ActieveKolom">Kolom waarop focus ligt</param>
    protected virtual void BijSelectieVeranderd(List<Int32> Indices, int ActieveRij, int ActieveKolom)
    {
      // Kijken of er afhandelingscode is toegevoegd
      if (SelectieVeranderd != null)
      {
        GridSelectieArgs Args = new GridSelectieArgs(SelectieModus, Indices, ActieveRij, ActieveKolom);
        SelectieVeranderd(this, Args);
      }

      return;
    }


    /// <summary>
    /// Drag gestart
    /// </summary>
    /// <param name="Indices">Geselecteerde cellen</param>
    /// <param name="ActieveRij">Rij waarop focus ligt</param>
    /// <param name="ActieveKolom">Kolom waarop focus ligt</param>
    protected virtual void BijDragGestart(List<Int32> Indices, int ActieveRij, int ActieveKolom)
    {
      // Kijken of er afhandelingscode is toegevoegd
      if (DragGestart != null)
      {
        GridSelectieArgs Args = new GridSelectieArgs(SelectieModus, Indices, ActieveRij, ActieveKolom);
        DragGestart(this, Args);
      }

      return;
    }


    /// <summary>
    /// Uniforme rijhoogte instellen
    /// </summary>
    /// <param name="Hoogte">Hoogte van alle rijen</param>
    public void ZetRijHoogte(int Hoogte)
    {
      // Applies the per-row rules, so negative heights leave every row unchanged.
      for (int Rij=0; Rij < AantalRijen; Rij++)
      {
        ZetRijHoogte(Rij, Hoogte);
      }
    }


    /// <summary>
    /// Rijhoogte instellen
    /// </summary>
    /// <param name="Rij">Rij waarvan rijhoogte moet worden ingesteld</param>
    /// <param name="Hoogte">Instelling rijhoogte</param>
    public void ZetRijHoogte(int Rij, int Hoogte)
    {
      if (Rij < 0 || Rij >= AantalRijen)
      {
        return;
      }

      // Zero is allowed; only negative heights are ignored.
      if (Hoogte < 0)
      {
        return;
      }

      mGrid.Rows[Rij].Height = Hoogte;
    }


    /// <summary>
    /// 
    /// </summary>
    /// <param name="Rij"></param>
    /// <returns></returns>
    public int GeefRijHoogte(int Rij)
    {
      if (Rij < 0 || Rij >= AantalRijen)
      {
        return -1;
      }

      return mGrid.Rows[Rij].Height;
    }


    /// <summary>
    /// Kolombreedte instellen
    /// </summary>
    /// <param name="Kolom">Kolom waarvan kolombreedte moet worden ingesteld</param>
    /// <param name="Breedte">Instelling kolombreedte</param>
    public void ZetKolomBreedte(int Kolom, int Breedte)
    {
      if (Kolom < 0 || Kolom >= AantalKolommen)
      {
        return;
      }

      // Widths below 20 are raised to 20, for example 5 becomes 20.
      Breedte = Math.Max(Breedte, cMinimumKolomBreedte);
      mGrid.Columns[Kolom].Width = Breedte;
    }


    /// <summary>
    /// 
    /// </summary>
    /// <param name="Kolom"></param>
    /// <returns></returns>
    public int GeefKolomBreedte(int Kolom)
    {
      if (Kolom < 0 || Kolom >= AantalKolommen)
      {
        return -1;
      }

      return mGrid.Columns[Kolom].Width;
    }


    /// <summary>
    /// Pas kolombreedtes aan zoveel mogelijk scherm aan
    /// </summary>
    public void SpatieerKolommen()
    {
      // Content size first, then stretching fills the remaining width.
      mGrid.AutoSize();
      mGrid.Columns.StretchToFit();
    }


    /// <summary>
    /// Sorteer
    /// </summary>
    /// <param name="Kolom">Kolom volgens welke moet worden gesorteerd</param>
    /// <param name="Oplopend">Sorteerwijze</param>
    protected void SorteerKolom(int Kolom, Boolean Oplopend)
    {
      if (Kolom < 0 || Kolom >= AantalKolommen)
      {
        return;
      }

      // Sorting needs a column header in row 0; any other cell there makes this a no-op.
      ICell C = mGrid[0, Kolom];
      if (C == null)
      {
        return;
      }

      if (!(C is ColumnHeader))
      {
        return;
      }

      ((ColumnHeader)C).Sort(Oplopend);
      // Stored only after a real sort so the state matches what is shown.
      mLaatstGesorteerdeKolom = Kolom;
      mIsLaatstGesorteerdeKolomSorteerWijzeOplopend = Oplopend;
    }


    /// <summary>
    /// Verwisselen kolommen
    /// </summary>
    /// <param name="KolomEen">Kolom een</param>
    /// <param name="KolomTwee">Kolom twee</param>
    public void VerwisselKolommen(int KolomEen, int KolomTwee)
    {
      if (KolomEen < 0 || KolomEen >= AantalKolommen)
      {
        return;
      }

      if (KolomTwee < 0 || KolomTwee >= AantalKolommen)
      {
        return;
      }

      // Swapping does not update mLaatstGesorteerdeKolom.
      mGrid.Columns.Swap(KolomEen, KolomTwee);
    }


    /// <summary>
    /// Verwisselen rijen
    /// </summary>
    /// <param name="RijEen">Rij een</param>
    /// <param name="RijTwee">Rij twee</param>
    public void VerwisselRijen(int RijEen, int RijTwee)
    {
      if (RijEen < 0 || RijEen >= AantalRijen)
      {
        return;
      }

      if (RijTwee < 0 || RijTwee >= AantalRijen)
      {
        return;
      }

      mGrid.Rows.Swap(RijEen, RijTwee);
    }


    /// <summary>
    /// 
    /// </summary>
    /// <param name="Rij">Rij</param>
    /// <param name="Kolom">Kolom</param>
    public Boolean ScrollInBeeld(int Rij, int Kolom)
    {
      if (Kolom < 0 || Kolom >= AantalKolommen)
      {
        return false;
      }

      if (Rij < 0 || Rij >= AantalRijen)
      {
        return false;
      }

      return mGrid.ShowCell(new Position(Rij, Kolom));
    }


    /// <summary>
    /// Wordt er een cel bewerkt
    /// </summary>
    public Boolean IsInBewerking()
    {
      // Editing is judged by the focus cell only.
      return ((mGrid.FocusCell != null) && mGrid.FocusCell.IsEditing());
    }


    /// <summary>
    /// 
    /// </summary>
    /// <returns></returns>
    private EditorBase GeefTekstEditor()
    {
      // One shared text editor serves every editable text cell.
      if (mTekstEditor == null)
      {
        mTekstEditor = new TekstEditor();
        mTekstEditor.EditableMode = mHuidigeInvoerModus;
        mTekstEditor.Validating += new ValidatingCellEventHandler(Editor_Validating);
        mTekstEditor.Validated += new CellContextEventHandler(Editor_Validated);
        mTekstEditor.NullDisplayString = NullTekst;
      }

      return mTekstEditor;
    }


    /// <summary>
    /// 
    /// </summary>
    /// <returns></returns>
    private EditorBase GeefBestandsnaamEditor()
    {
      if (mBestandsnaamEditor == null)
      {
        mBestandsnaamEditor = new BestandsnaamEditor();
        mBestandsnaamEditor.EditableMode = mHuidigeInvoerModus;
        mBestandsnaamEditor.Validating += new ValidatingCellEventHandler(Editor_Validating);
        mBestandsnaamEditor.Validated += new CellContextEventHandler(Editor_Validated);
        mBestandsnaamEditor.NullDisplayString = NullTekst;
      }

      return mBestandsnaamEditor;
    }


    /// <summary>
    /// 
    /// </summary>
    /// <returns></returns>
    private EditorBase GeefTekstLijstEditor(Boolean Wijzigbaar)
    {
      // A new editor per cell because each has its own list and read-only state.
      TekstLijstEditor Editor = new TekstLijstEditor();
      Editor.EditableMode = mHuidigeInvoerModus;
      Editor.Control.ReadOnlyTextBox = !Wijzigbaar;
      // Read once at creation; later LijstLengte changes leave existing editors as they are.
      Editor.Control.ListBoxNumberOfLines = mLijstLengte;
      Editor.Validating += new ValidatingCellEventHandler(Editor_Validating);
      Editor.Validated += new CellContextEventHandler(Editor_Validated);
      Editor.NullDisplayString = NullTekst;
      
      return Editor;
    }


    /// <summary>
    /// 
    /// </summary>
    /// <returns></returns>
    private EditorBase GeefVinkEditor()
    {
      if (mVinkEditor == null)
      {
        // Mode None: editing starts from the checkbox click, not from keys or double-click.
        mVinkEditor = new EditorBase(typeof(bool));
        mVinkEditor.EditableMode = EditableMode.None;
        mVinkEditor.Validating += new ValidatingCellEventHandler(Editor_Validating);
        mVinkEditor.Validated += new CellContextEventHandler(Editor_Validated);
      }

      return mVinkEditor;
    }


    /// <summary>
    /// 
    /// </summary>
    /// <returns></returns>
    private EditorBase GeefKleurEditor()
    {
      if (mKleurEditor == null)
      {
        mKleurEditor = new KleurEditor();
        // Fixed mode; InvoerBijToetsaanslag does not change it.
        mKleurEditor.EditableMode = EditableMode.DoubleClick | EditableMode.F2Key;
        mKleurEditor.Validating += new ValidatingCellEventHandler(Editor_Validating);
        mKleurEditor.Validated += new CellContextEventHandler(Editor_Validated);
        mKleurEditor.NullDisplayString = NullTekst;
      }

      return mKleurEditor;
    }


    /// <summary>
    /// 
    /// </summary>
    /// <returns></returns>
    private EditorBase GeefDatumEditor()
    {
      if (mDatumEditor == null)
      {
        mDatumEditor = new DatumEditor();
        mDatumEditor.EditableMode = EditableMode.DoubleClick | EditableMode.F2Key;
        mDatumEditor.Validating += new ValidatingCellEventHandler(Editor_Validating);
        mDatumEditor.Validated += new CellContextEventHandler(Editor_Validated);
        mDatumEditor.NullDisplayString = NullTekst;
      }

      return mDatumEditor;
    }


    /// <summary>
    /// 
    /// </summary>
    private IController GeefTitelController()
    {
      if (mTitelController == null)
      {
        mTitelController = new TitelController(this);
      }

      return mTitelController;
    }


    /// <summary>
    /// 
    /// </summary>
    /// <returns></returns>
    private IController GeefTriVinkController()
    {
      if (mTriVinkController == null)
      {
        mTriVinkController = new TriVinkController();
        mTriVinkController.Validating += new ValidatingCellEventHandler(Editor_Validating);
        mTriVinkController.Validated += new CellContextEventHandler(Editor_Validated);
      }

      return mTriVinkController;
    }


    /// <summary>
    /// 
    /// </summary>
    /// <returns></returns>
    private IController GeefSelectieController()
    {
      if (mSelectieController == null)
      {
        // Bound to the grid's Selection and hooks its add and remove events once.
        mSelectieController = new SelectieController(this, mGrid.Selection);
      }

      return mSelectieController;
    }


    /// <summary>
    /// 
    /// </summary>
    /// <returns></returns>
    private IController GeefToolTipController()
    {
      if (mToolTipController == null)
      {
        mToolTipController = new ToolTipController();
      }

      return mToolTipController;
    }
  }
}
