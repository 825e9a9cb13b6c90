/*
 * Builds and drives a dockable WPF page for a Revit navigator: it holds the Revit request handler,
 * its external event, the UI application and the current document, and shares them with the sheet
 * tree, DuplicateViewUtils and ViewCommon. The constructor sets the theme brushes, loads the XAML,
 * builds the image buttons and the family category tabs, gets the handler through DoGetHandlers
 * and sets the active phase. The Activating flag is raised for the whole constructor so that
 * DoGetHandlers skips InqGotoViewMod during construction. The doc setter is the single point that
 * decides whether a new document needs the sheet tree and the view filter combo box to be
 * reloaded. Theme brushes are kept in fields and mirrored into the page Resources, and the image
 * buttons are recoloured after each theme change.
 */
#region Namespaces
using System;
using System.Collections.Generic;
using Autodesk.Revit;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.UI.Events;
using Autodesk.Revit.DB;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB.Events;
using System.IO;
using DhRevitCommonUI;
using System.Windows.Media.Imaging;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Effects;
using LanlaVo.Properties;
using SolsarenToollash;
using LanlaVo.Navigator.UI;
using LanlaVo.SOLRADEXModel;
using UICommonData;
using Autodesk.Revit.DB.PointClouds;
using System.Windows.Media.Media3D;
using Autodesk.Revit.ApplicationServices;
using System.Windows.Media.Animation;

#endregion //Namespaces

namespace LanlaVo.Navigator.UI
{
  public partial class DockPage : System.Windows.Controls.Page
  {

    #region Private Attributes
    /// <summary>
    /// Request handler and the external event that raises it; set by the constructor or
    /// DoGetHandlers, and the same pair is passed on to the sheet tree, DuplicateViewUtils and
    /// ViewCommon.
    /// </summary>
    RequestHandler m_Handler;
    ExternalEvent m_ExEvent;
    Autodesk.Revit.UI.UIApplication m_UIApp;
    /// <summary>
    /// Backing field of doc; the constructor writes it directly without change detection, and
    /// DoGetHandlers then assigns through the doc setter.
    /// </summary>
    Autodesk.Revit.DB.Document m_doc;
    private bool m_CancelMouseUp = false;
    private bool m_EenKlikActiveringGroepenToestaan = false;
    private bool m_EenKlikActiveringAfdrukkenToestaan = false;
    private bool m_EenKlikActiveringTabellenToestaan = false;
    private bool m_VerversLijst = false;
    private bool m_VerversFilters = true;
    private bool m_VerversProjInfo = false;
    private CommandMenuStatus m_CommandMenuStatus;
    private bool m_VerversKijkdoos = false;
    /// <summary>
    /// Starts true and is set back to false at the end of every doc assignment; inside the setter
    /// it records whether the new document needs a reload.
    /// </summary>
    bool m_DocVeranderd = true;
    private ViewPlan LastUsedPlanView = null;
    int m_Current3DIndx = 0;
    int m_CurrentPlgIndx = 0;
    int m_CurrentAanzIndx = 0;
    int m_CurrentDrsnIndx = 0;
    int m_CurrentDetIndx = 0;
    /// <summary>
    /// Backing field of Activating, true while the constructor runs; DoGetHandlers checks it to
    /// skip InqGotoViewMod.
    /// </summary>
    bool m_activating = false;
    private bool m_CancelAction = false;
    private LastStatusId m_LastStatus = LastStatusId.None;
    private int m_MouseListBoxItemIndex = -1;
    private bool StapHeen = true;

    private System.Windows.Controls.Grid m_FamilyCategoryGrid = null;
    private List<string> m_LijstFamiliesZoekFilter = null;
    private List<string> m_LijstTabellenZoekFilter = null;
    private List<string> m_LijstAfdrukbladenZoekFilter = null;
    private bool m_AfdrukbladZoekFilterGebruikt = false;
    private List<string> m_LijstGroepenZoekFilter = null;
    private bool rechtsklikPhases = false;
    string lastDocumentName = "<leeg>";
    System.Windows.Controls.ContextMenu contextmenu = null;
    private const string cboxGeenFilter = "< geen filter >";
    private int m_lastBouwlaagActive = -1;
    ListBoxItem LBitmHoofd = null;
    ListBoxItem LBitmSub = null;
    private bool m_ToonSubBouwlagenLagen = true;

    private bool m_FilterGewijzigd = false;
    private int m_AfdrukbladViewHeader = 0;
    private System.Windows.Point _lastMouseDownAfdr;
    private TreeViewItem draggedAfdrItem = null;
    private TreeViewItem _targetAfdr = null;
    private TreeViewItem _nearestAfdr = null;
    private TreeViewItem _nearestAfdrView = null;
    private TreeViewItem _lastAfdr = null;
    private bool CtrlIsPressed = false;
    private System.Windows.Point _lastMouseDown;
    private TreeViewItem draggedViewItem = null;
    private TreeViewItem _target = null;
    private bool m_FromOneSheetToAnotherSheet = false;
    private bool _TrackMouseMove = true;

    #region UI_Theme
    /// <summary>
    /// Color to use for the Panel backgrounds
    /// </summary>
    private System.Windows.Media.Brush m_PanelBackground = System.Windows.SystemColors.WindowBrush;
    /// <summary>
    /// Color for the text of Page and Panels
    /// </summary>
    private System.Windows.Media.Brush m_FontColor = System.Windows.SystemColors.WindowTextBrush;
    /// <summary>
    /// Color for the text of non-Page and non-Panel items
    /// </summary>
    private System.Windows.Media.Brush m_InactiveFontColor = System.Windows.SystemColors.InactiveCaptionTextBrush;
    /// <summary>
    /// Defaults match what ResetThemeColors builds; SetThemeColor overwrites all six brush fields.
    /// </summary>
    private System.Windows.Media.Brush m_ActiveButton = new SolidColorBrush(System.Windows.Media.Colors.LightBlue);
    private System.Windows.Media.Brush m_ActiveBorderBrush = new SolidColorBrush(System.Windows.SystemColors.ActiveBorderColor);
    private System.Windows.Media.Brush m_InactiveBorderBrush = 
      new SolidColorBrush(System.Windows.SystemColors.InactiveBorderColor);
    /// <summary>
    /// Class for storing and retrieving UI colors
    /// </summary>
    public ThemeColors ThemeColors
    {
      get
      {
        // Lazy creation: the first read of ThemeColors fills it with the default Windows brushes.
        if (m_ThemeColors == null)
        {
          ResetThemeColors();
        }
        return m_ThemeColors;
      }
      // Only stores the instance; SetThemeColor must be called afterwards to copy it into the
      // fields and Resources.
      set { m_ThemeColors = value; }
    }
    private ThemeColors m_ThemeColors;
    /// <summary>
    /// Set the color theme to default Windows Theme
    /// </summary>
    public void ResetThemeColors()
    {
      // A new ThemeColors instance is created on each call, so any reference taken earlier keeps
      // the old brushes.
      m_ThemeColors = new ThemeColors();

      m_ThemeColors.PanelBackground = SystemColors.WindowBrush;
      m_ThemeColors.FontColor = SystemColors.WindowTextBrush;
      m_ThemeColors.InactiveFontColor = SystemColors.InactiveCaptionTextBrush;
      m_ThemeColors.ActiveButton = new SolidColorBrush(System.Windows.Media.Colors.LightBlue);
      m_ThemeColors.ActiveBorderBrush = new SolidColorBrush(System.Windows.SystemColors.ActiveBorderColor);
      m_ThemeColors.InactiveBorderBrush = 
        new SolidColorBrush(System.Windows.SystemColors.InactiveBorderColor);
    }
    /// <summary>
    /// Color to use for the Panel backgrounds
    /// </summary>
    public System.Windows.Media.Brush PanelBackground { get { return m_PanelBackground; } }
    /// <summary>
    /// Color for the text of the Page and Panels
    /// </summary>
    public System.Windows.Media.Brush FontColor { get { return m_FontColor; } }
    /// <summary>
    /// Color for the text of non-Page and non-Panel items
    /// </summary>
    public System.Windows.Media.Brush InactiveFontColor { get { return m_InactiveFontColor; } }
    public System.Windows.Media.Brush ActiveButton { get { return m_ActiveButton; } }
    public System.Windows.Media.Brush ActiveBorderBrush { get { return m_ActiveBorderBrush; } }
    public System.Windows.Media.Brush InactiveBorderBrush { get { return m_InactiveBorderBrush; } }
    /// <summary>
    /// Copies a ThemeColors set (or, when null, the ThemeColors property, defaulting on first use)
    /// into the six brush fields and into Resources under matching keys.
    /// </summary>
    public void SetThemeColor(ThemeColors colors = null)
    {
      //We set the local colors
      if (colors == null)
        colors = ThemeColors;
      m_PanelBackground = colors.PanelBackground;
      m_FontColor = colors.FontColor;
      m_InactiveFontColor = colors.InactiveFontColor;
      m_ActiveButton = colors.ActiveButton;
      m_ActiveBorderBrush = colors.ActiveBorderBrush;
      m_InactiveBorderBrush = colors.InactiveBorderBrush;
      // Publishing under these keys lets resource lookups in the page find the current brushes.
      Resources["PanelBackground"] = PanelBackground;
      Resources["FontColor"] = FontColor;
      Resources["InactiveFontColor"] = InactiveFontColor;
      Resources["ActiveButton"] = ActiveButton;
      Resources["ActiveBorderBrush"] = ActiveBorderBrush;
      Resources["InactiveBorderBrush"] = InactiveBorderBrush;
      // The button labels got their Foreground assigned directly rather than through a resource,
      // so they must be recoloured explicitly.
      ResetMainButtons();
    }
    /// <summary>
    /// Applies the ThemeColors property through SetThemeColor; newThemeSet is never changed, so the
    /// result is false in every case.
    /// </summary>
    public bool SetUITheme()
    {
      bool newThemeSet = false;
      SetThemeColor();
      return newThemeSet;
    }

    private bool IsDarkTheme()
    {
      // Returns false in every case.
      return false;
    }

    #endregion // UI_Theme

    #endregion //Private Attributes

    #region Public Attributes

    /// <summary>
    /// Assigning a document decides whether the page must reload: DocVeranderd is computed from the
    /// old and new document, then the sheet tree and the view filters are refreshed only when
    /// needed.
    /// </summary>
    public Document doc
    {
      get {  return m_doc; }
      set
      {
        // Starts by assuming a change; it is cleared only when both the old and the new document
        // exist and are still valid objects.
        DocVeranderd = true;
        if (m_doc != null && value != null)
          if (m_doc.IsValidObject && value.IsValidObject)
          {
            DocVeranderd = false;  //Dit hoeft niet opnieuw te laden
            // A switch between project and family document, or another document of the same kind,
            // counts as a change; the project name below is checked as well.
            if (m_doc.IsFamilyDocument != value.IsFamilyDocument || !m_doc.Equals(value))
              DocVeranderd = !(m_doc == value);  //Als ze ongelijk zijn moet er opnieuw geladen worden.
            // Same kind and equal documents can still differ in project name; for example a name
            // change from "A" to "B" forces a reload. ProjectInformation is read on the new
            // document as well.
            if (!DocVeranderd)
              if (m_doc.ProjectInformation != null)
                if (m_doc.ProjectInformation.Name != value.ProjectInformation.Name)
                  DocVeranderd = true;  //Als de projectecne ongelijk zijn moet er opnieuw geladen worden.
          }
        // Assigned only after the comparison, which needs the previous document.
        m_doc = value;

        // The handler's ApplicationDoc is filled only while empty, so later document switches do
        // not overwrite it.
        if (m_doc != null)
          if (m_Handler.ApplicationDoc == null)
            m_Handler.ApplicationDoc = doc;

        // ActieveFase is set only when the handler has none; a null from GetViewPhaseId leaves it
        // null, so the next assignment tries again.
        if (m_doc != null)
          if(m_Handler.ActieveFase == null) 
          {
            var ActieveFase = ViewCommon.GetViewPhaseId(m_doc);
            if (ActieveFase != null)
              m_Handler.ActieveFase = ActieveFase;
          }  


        #region AfdrukbladenIndeling

          //tvAfdrukbladen moet opnieuw worden aangemaakt
        if (tvAfdrukbladen == null)
          tvAfdrukbladen = new TreeViewIndeling();
        if (tvSchedules == null)
          tvSchedules = new TreeViewIndeling();

        // oldModelPath receives the path of the document just assigned and newModelPath the path
        // of the document the sheet tree still holds; both stay empty for family documents.
        string oldModelPath = string.Empty;
        string newModelPath = string.Empty;

        if (m_doc != null)
          if (!m_doc.IsFamilyDocument)
            oldModelPath = m_doc.PathName;

        if (tvAfdrukbladen != null)
        {
          if (tvAfdrukbladen.doc != null && tvAfdrukbladen.doc.IsValidObject)
        if (!tvAfdrukbladen.doc.IsFamilyDocument)
            newModelPath = tvAfdrukbladen.doc.PathName;

        // The sheet tree always receives the new document, application and handler, even when it
        // is not reinitialised.
        tvAfdrukbladen.doc = m_doc;
        tvAfdrukbladen.UIApplication = m_UIApp;
        tvAfdrukbladen.Handler = m_Handler;

        //Hier testen we nog even of de doc echt een nieuw doc betreft
        //die path van dit model is ongelijk aan de vorige path

          if (string.IsNullOrEmpty(newModelPath) || (oldModelPath != newModelPath))
        tvAfdrukbladen.AfdrukbladTreeViewInitProperties();
        }

        #endregion //AfdrukbladenIndeling

        // The view filter combo box is refilled from index 0 only on a real document change, and
        // VerversFilters is cleared because that refill has just happened.
        if (doc != null)
          if (DocVeranderd)
          {
            VulComboBoxViewFilters(0);
            VerversFilters = false;
          }  
        // Leaves DocVeranderd false after each assignment; its value only matters inside this
        // setter.
        DocVeranderd = false;
      }
    }

    int CurrentAanzIndx 
    { get { return m_CurrentAanzIndx; } set { m_CurrentAanzIndx = value; } }
    int CurrentDrsnIndx 
    { get { return m_CurrentDrsnIndx; } set { m_CurrentDrsnIndx = value; } }
    int CurrentDetIndx 
    { get { return m_CurrentDetIndx; } set { m_CurrentDetIndx = value; } }
    int CurrentPlgIndx 
    { get { return m_CurrentPlgIndx; } set { m_CurrentPlgIndx = value; } }
    int Current3DIndx 
    { get { return m_Current3DIndx; } set { m_Current3DIndx = value; } }

    /// <summary>
    /// Target view mode, updated from the active document by InqGotoViewMod.
    /// </summary>
    private ViewModi gotoViewMod 
    { get { return m_gotoViewMod; } set { m_gotoViewMod = value; } }
    private ViewModi currentViewMod
    { get { return m_currentViewMod; } set { m_currentViewMod = value; } }

    private bool m_WisselViewIndx = true;
    /// <summary>
    /// Flags read and written by other members of this page; their backing fields start as true.
    /// </summary>
    public bool WisselViewIndx { get { return m_WisselViewIndx; } set { m_WisselViewIndx = value; } }
    public bool VerversComboBox { get { return m_VerversComboBox; } set { m_VerversComboBox = value; } }
    private bool m_VerversComboBox = true;
    public bool ComboBoxSelectieZetten { get { return m_ComboBoxSelectieZetten; } set { m_ComboBoxSelectieZetten = value; } }
    private bool m_ComboBoxSelectieZetten = true;
    public bool CancelAction { get { return m_CancelAction; } set { m_CancelAction = value; } }
    public LastStatusId LastStatus { get { return m_LastStatus; } set { m_LastStatus = value; } }

    public bool ToonSubBouwlagenLagen { get { return m_ToonSubBouwlagenLagen; } set { m_ToonSubBouwlagenLagen = value; } }
    public int lastBouwlaagActive { get { return m_lastBouwlaagActive; } set { m_lastBouwlaagActive = value; } }

    /// <summary>
    /// True only during construction; DoGetHandlers skips InqGotoViewMod while it is set.
    /// </summary>
    public bool Activating { get { return m_activating; } set { m_activating = value; } }
    public bool VerversLijst { get { return m_VerversLijst; } set { m_VerversLijst = value; } }
    public bool DocVeranderd { get { return m_DocVeranderd; } set { m_DocVeranderd = value; } }
    public bool VerversFilters { get { return m_VerversFilters; } set { m_VerversFilters = value; } }
    
    public bool ZetHoogteProjectFasesRow { get { return m_ZetHoogteProjectFasesRow; } set { m_ZetHoogteProjectFasesRow = value; } }
    private bool m_ZetHoogteProjectFasesRow = true;

    public bool CancelMouseUp
    { get { return m_CancelMouseUp; } set { m_CancelMouseUp = value; if (value) m_CancelMouseUp = false; } }
    public int MouseListBoxItemIndex
    { get { return m_MouseListBoxItemIndex; } set { m_MouseListBoxItemIndex = value; } }

    int ListIndexRM = -1;


    Tabbladstatus m_TabbladStatus = Tabbladstatus.Views;
    private ViewModi m_gotoViewMod = ViewModi.None;
    private ViewModi m_currentViewMod = ViewModi.None;

    //AfdrukbladenZoekFilter

    string m_FamiliesZoekFilter = string.Empty;
    /// <summary>
    /// The search filters are stored in upper case to allow case-insensitive matching; value must
    /// not be null because ToUpper is called on it.
    /// </summary>
    public string AfdrukbladenZoekFilter
    {
      get { return m_AfdrukbladenZoekFilter; }
      set { m_AfdrukbladenZoekFilter = value.ToUpper(); }
    }

    string m_AfdrukbladenZoekFilter = string.Empty;
    public string TabellenZoekFilter
    {
      get { return m_TabellenZoekFilter; }
      set { m_TabellenZoekFilter = value.ToUpper(); }
    }

    string m_TabellenZoekFilter = string.Empty;
    public string FamiliesZoekFilter
    {
      get { return m_FamiliesZoekFilter; }
      set { m_FamiliesZoekFilter = value.ToUpper(); }
    }

    string m_GroepenZoekFilter = string.Empty;
    public string GroepenZoekFilter
    {
      get { return m_GroepenZoekFilter; }
      set { m_GroepenZoekFilter = value.ToUpper(); }
    }

    /// <summary>
    /// True only when the selected family tab carries the Tag "2D".
    /// </summary>
    public bool FamiliesActiveTabIs2D { get { return FamiliesActiveTab == "2D"; } }

    /// <summary>
    /// When nothing is selected the first tab is selected as a side effect before reading, so the
    /// result is the Tag of a tab; for the "Alles" tab that Tag is empty.
    /// </summary>
    public string FamiliesActiveTab
    {
      get
      {
        if (ListBoxTabCategories.SelectedIndex < 0) ListBoxTabCategories.SelectedIndex = 0;
        if (ListBoxTabCategories.SelectedIndex >= 0)
          return (ListBoxTabCategories.Items[ListBoxTabCategories.SelectedIndex] as FamilyTabItem).Tag.ToString();
        return "2D";
      }
    }

    #region Button_Image_functions

    /// <summary>
    /// Turns a button's text into an image-over-label layout: a vertical StackPanel holding the
    /// image and, when MetTitel is true, a Label that takes over the button's former Content.
    /// </summary>
    void SetButtonWithImage(System.Windows.Controls.Button btn, System.Windows.Media.Imaging.BitmapImage img, bool MetTitel = true)
    {
      StackPanel panel = new StackPanel();
      panel.Orientation = System.Windows.Controls.Orientation.Vertical;
      panel.Margin = new System.Windows.Thickness(-2);
      panel.Width = btn.Width;

      System.Windows.Controls.Image img1 = new System.Windows.Controls.Image();
      img1.Source = img;

      panel.Children.Add(img1);

      if (MetTitel)
      {
        System.Windows.Controls.Label lbl = new System.Windows.Controls.Label();

        // The old Content moves into the label, so calling this twice on one button would wrap the
        // previous panel inside the new label.
        lbl.Content = btn.Content;
        lbl.BorderThickness = new System.Windows.Thickness(0);
        lbl.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
        lbl.Margin = new System.Windows.Thickness(-6);
        lbl.Foreground = this.FontColor;

        panel.Children.Add(lbl);
      }

      btn.Content = panel;

      // A transparent background lets the page background show behind the image.
      btn.Background = System.Windows.Media.Brushes.Transparent;
      btn.Foreground = this.FontColor;
    }

    /// <summary>
    /// Recolours the title label of an image radio button with the current FontColor; null buttons
    /// and buttons without content are skipped.
    /// </summary>
    void ResetRadioButtonWithImage(System.Windows.Controls.RadioButton btn)
    {
      if (btn == null)
        return;

      if (btn.Content == null)
        return;

      StackPanel panel = btn.Content as StackPanel;

      if (panel != null)
      {
        (panel.Children[1] as System.Windows.Controls.Label).Foreground = this.FontColor;
      }
    }

    /// <summary>
    /// Same layout as SetButtonWithImage but for radio buttons; ResetRadioButtonWithImage later
    /// depends on this child order.
    /// </summary>
    void SetRadioButtonWithImage(System.Windows.Controls.RadioButton btn, System.Windows.Media.Imaging.BitmapImage img, bool MetTitel = true,
                                                                                                           bool TitelVet = false)
    {
      StackPanel panel = new StackPanel();
      panel.Orientation = System.Windows.Controls.Orientation.Vertical;
      panel.Margin = new System.Windows.Thickness(-2);
      panel.Width = btn.Width;

      System.Windows.Controls.Image img1 = new System.Windows.Controls.Image();
      img1.Source = img;

      panel.Children.Add(img1);

      if (MetTitel)
      {
        System.Windows.Controls.Label lbl = new System.Windows.Controls.Label();


        lbl.Content = btn.Content;
        lbl.BorderThickness = new System.Windows.Thickness(0);
        lbl.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
        lbl.Margin = new System.Windows.Thickness(-6);
        lbl.Foreground = this.FontColor ;

        panel.Children.Add(lbl);
      }

      btn.Content = panel;

      btn.Background = System.Windows.Media.Brushes.Transparent;
      btn.Foreground = this.FontColor;
    }

    /// <summary>
    /// Each Set…Button method loads its PNG from the project resources and builds the image radio
    /// button with a title, so the label is present for later recolouring.
    /// </summary>
    void Set3DButton()
    {
      bool TitelVet = false;

      BitmapImage b = new BitmapImage();

      b = UIHelperFuncties.getPngImage(LanlaVo.Properties.Resources.Nav3D);

      SetRadioButtonWithImage(btn3D, b, true, TitelVet);
    }

    /// <summary>
    /// Loads the NavPlgr image into btnPlg.
    /// </summary>
    void SetPlgButton()
    {
      bool TitelVet = false;

      if (doc != null)
        if (GetViewModus(ApplicationCommand.thisApp.doc, ApplicationCommand.thisApp.doc.ActiveView) == ViewModi.Plan)
        {
          var ActiveView = ApplicationCommand.thisApp.doc.ActiveView;
        }

      System.Windows.Media.Imaging.BitmapImage b = new BitmapImage();
      b = UIHelperFuncties.getPngImage(LanlaVo.Properties.Resources.NavPlgr);

      SetRadioButtonWithImage(btnPlg, b, true, TitelVet);
    }

    void SetAanzButton()
    {
      bool TitelVet = false;

      BitmapImage b = new BitmapImage();
      b = UIHelperFuncties.getPngImage(LanlaVo.Properties.Resources.NavAanz);

      SetRadioButtonWithImage(btnAanz, b, true, TitelVet);
    }

    void SetDrsnButton()
    {
      bool TitelVet = false;

      BitmapImage b = new BitmapImage();
      b = UIHelperFuncties.getPngImage(LanlaVo.Properties.Resources.NavDrsn);


      SetRadioButtonWithImage(btnDrsn, b, true, TitelVet);
    }

    void SetDetButton()
    {
      bool TitelVet = false;

      BitmapImage b = new BitmapImage();
      b = UIHelperFuncties.getPngImage(LanlaVo.Properties.Resources.NavDet);


      SetRadioButtonWithImage(btnDet, b, true, TitelVet);
    }

    #endregion //#endregion Button_Image_functions
    #endregion // Public_Attributes

    #region DhRevitBasisOntwerp (TrmRevit) Navigator Methods

    /// <summary>
    /// Constructor om objectvariabelen te initialiseren,
    /// tekstboxen invullen en eventhandlers in te stellen.
    /// </summary>
    public DockPage(RequestHandler handler, ExternalEvent exEvent, UIApplication uiapp, Document document)
    {
      // Raised until the end of the constructor so DoGetHandlers, called below, skips
      // InqGotoViewMod.
      Activating = true;

      // The theme brushes are placed in Resources before InitializeComponent so resource lookups
      // made while the XAML loads can find them.
      SetUITheme();

      Resources["PanelBackground"] = this.PanelBackground;
      Resources["FontColor"] = this.FontColor;
      Resources["InactiveFontColor"] = this.InactiveFontColor;
      Resources["ActiveButton"] = this.ActiveButton;
      Resources["InactiveBorderBrush"] = this.InactiveBorderBrush;

      InitializeComponent();
      // Enables multi-selection on the sheet tree right after the XAML has created it.
      AllowMultiSelection(TreeViewAfdrukbladen);

      BitmapImage img2 = new System.Windows.Media.Imaging.BitmapImage();
      TabItem ti = new TabItem();
      String filter = String.Empty;
      String filterData = String.Empty;
      String fTTip = String.Empty;

      #region CommonButtonImage

      // Must run after InitializeComponent, because the buttons come from the XAML.
      SetMainButtons();

      img2 = UIHelperFuncties.getPngImage(LanlaVo.Properties.Resources.Help);
      SetButtonWithImage(this.btnHelp, img2, false);

      img2 = UIHelperFuncties.getPngImage(LanlaVo.Properties.Resources.bcb);
      SetButtonWithImage(this.btnZoekOpInBCB, img2, false);
      #endregion //CommonButtonImage

      #region TabFamilies

      // Builds twelve family category tabs; for each, the Tag is what FamiliesActiveTab returns
      // when that tab is selected.
      img2 = UIHelperFuncties.getPngImage(LanlaVo.Properties.Resources.Fam2D);

      filter = "2D";
      filterData = "2D";
      fTTip = "2D objecten";

      ListBoxTabCategories.Items.Add(new FamilyTabItem() { Content = filter, Tag = filterData, Tooltip = fTTip, Bitmap = img2 });

      img2 = UIHelperFuncties.getPngImage(LanlaVo.Properties.Resources.FamWand);

      filter = "Wand";
      filterData = "Wand";
      fTTip = "Wanden";

      ListBoxTabCategories.Items.Add(new FamilyTabItem() { Content = filter, Tag = filterData, Tooltip = fTTip, Bitmap = img2 });
      
      img2 = UIHelperFuncties.getPngImage(LanlaVo.Properties.Resources.FamKozijn);

      filter = "Kozijn";
      filterData = "Kozijn";
      fTTip = "Kozijnen";

      ListBoxTabCategories.Items.Add(new FamilyTabItem() { Content = filter, Tag = filterData, Tooltip = fTTip, Bitmap = img2 });

      img2 = UIHelperFuncties.getPngImage(LanlaVo.Properties.Resources.FamComponent);

      filter = "Comp.";
      filterData = "Comp.";
      fTTip = "Componenten";

      ListBoxTabCategories.Items.Add(new FamilyTabItem() { Content = filter, Tag = filterData, Tooltip = fTTip, Bitmap = img2 });

      img2 = UIHelperFuncties.getPngImage(LanlaVo.Properties.Resources.FamKolom);

      filter = "Constr.";
      filterData = "Constr.";
      fTTip = "Constructie";

      ListBoxTabCategories.Items.Add(new FamilyTabItem() { Content = filter, Tag = filterData, Tooltip = fTTip, Bitmap = img2 });

      img2 = UIHelperFuncties.getPngImage(LanlaVo.Properties.Resources.FamDak);

      filter = "Dak";
      filterData = "Dak";
      fTTip = "Daken";

      ListBoxTabCategories.Items.Add(new FamilyTabItem() { Content = filter, Tag = filterData, Tooltip = fTTip, Bitmap = img2 });

      img2 = UIHelperFuncties.getPngImage(LanlaVo.Properties.Resources.FamVloer);

      filter = "Vloer";
      filterData = "Vloer";
      fTTip = "Vloeren";

      ListBoxTabCategories.Items.Add(new FamilyTabItem() { Content = filter, Tag = filterData, Tooltip = fTTip, Bitmap = img2 });

      img2 = UIHelperFuncties.getPngImage(LanlaVo.Properties.Resources.FamInterieur);

      filter = "Int.";
      filterData = "Int.";
      fTTip = "Interieur";

      ListBoxTabCategories.Items.Add(new FamilyTabItem() { Content = filter, Tag = filterData, Tooltip = fTTip, Bitmap = img2 });

      img2 = UIHelperFuncties.getPngImage(LanlaVo.Properties.Resources.FamAfwerking);

      filter = "Afw.";
      filterData = "Afw.";
      fTTip = "Afwerking";

      ListBoxTabCategories.Items.Add(new FamilyTabItem() { Content = filter, Tag = filterData, Tooltip = fTTip, Bitmap = img2 });

      img2 = UIHelperFuncties.getPngImage(LanlaVo.Properties.Resources.FamInstallatie);

      filter = "Instal.";
      filterData = "Instal.";
      fTTip = "Installatie";

      ListBoxTabCategories.Items.Add(new FamilyTabItem() { Content = filter, Tag = filterData, Tooltip = fTTip, Bitmap = img2 });

      img2 = UIHelperFuncties.getPngImage(LanlaVo.Properties.Resources.FamOmgeving);

      filter = "Omg.";
      filterData = "Omg.";
      fTTip = "Omgeving";

      ListBoxTabCategories.Items.Add(new FamilyTabItem() { Content = filter, Tag = filterData, Tooltip = fTTip, Bitmap = img2 });

      img2 = UIHelperFuncties.getPngImage(LanlaVo.Properties.Resources.FamOverig);

      // The last tab, "Alles", gets an empty Tag instead of its label text.
      filter = "Alles";
      filterData = String.Empty;
      fTTip = "Alle families";

      ListBoxTabCategories.Items.Add(new FamilyTabItem() { Content = filter, Tag = filterData, Tooltip = fTTip, Bitmap = img2 });



      SolidColorBrush transparantColor = new SolidColorBrush(System.Windows.Media.Color.FromArgb(0, 255, 255, 255));
      SolidColorBrush highLightColor = new SolidColorBrush(System.Windows.Media.Color.FromArgb(0, 143, 143, 143));

      Thickness thickHighlight = new Thickness();
      thickHighlight.Left = 1;
      thickHighlight.Right = 1;
      thickHighlight.Top = 1;
      thickHighlight.Bottom = 1;

      // Requires the XAML to declare at least two items in ListBoxBouwlagen; the first and second
      // are kept as the main and sub building-layer entries.
      LBitmHoofd = ListBoxBouwlagen.Items[0] as ListBoxItem;
      LBitmSub = ListBoxBouwlagen.Items[1] as ListBoxItem;



      #endregion //TabFamilies


      // Handler and event from the caller are stored first; DoGetHandlers only replaces them when
      // the handler is null.
      m_Handler = handler;
      m_ExEvent = exEvent;

      if (m_Handler != null)
        m_Handler.ExEvent = m_ExEvent;
      m_UIApp = uiapp;
      m_doc = document;

      // Also assigns doc through the setter from the application's current document, which runs
      // the reload checks.
      DoGetHandlers();

      thisDockPage = this;


      //De actieve phase van het doc bepalen
      //DEze opslaan in de handler
      ElementId phaseId = ZenneZo.Phases.GetPhaseId("Nieuw", doc);
      // The phase named "Nieuw" is a fallback; when a document exists it is replaced by the phase
      // from ViewCommon.GetViewPhaseId.
      m_Handler.ActieveFase = phaseId;

      if (doc != null)
      {
        phaseId = phaseId = ViewCommon.GetViewPhaseId(doc);
        m_Handler.ActieveFase = phaseId;
      }

      //tvAfdrukbladen moet opnieuw worden aangemaakt
      if (tvAfdrukbladen == null)
        tvAfdrukbladen = new TreeViewIndeling();
        // Only the creation depends on the null check; these four assignments run every time.
        tvAfdrukbladen.UIApplication = m_UIApp;
      tvAfdrukbladen.doc = m_doc;
      tvAfdrukbladen.Handler = m_Handler;
      tvAfdrukbladen.treeview = TreeViewAfdrukbladen;

      // DuplicateViewUtils and ViewCommon get the same handler and external event as the page.
      DuplicateViewUtils.Handler = m_Handler;
      DuplicateViewUtils.ExEvent = m_ExEvent;

      ViewCommon.Handler = m_Handler;
      ViewCommon.ExEvent = m_ExEvent;

      // From here on DoGetHandlers also updates the target view mode.
      Activating = false;

    }

    /// <summary>
    /// Recolours the labels of the five view-type buttons; used by SetThemeColor after a theme
    /// change.
    /// </summary>
    public void ResetMainButtons()
    {
      ResetRadioButtonWithImage(btn3D);
      ResetRadioButtonWithImage(btnPlg);
      ResetRadioButtonWithImage(btnAanz);
      ResetRadioButtonWithImage(btnDrsn);
      ResetRadioButtonWithImage(btnDet);
    }

    /// <summary>
    /// Builds the five view-type radio buttons once from the constructor; since each build wraps
    /// the current Content, later colour changes go through ResetMainButtons instead.
    /// </summary>
    public void SetMainButtons()
    {
      Set3DButton();
      SetPlgButton();
      SetAanzButton();
      SetDrsnButton();
      SetDetButton();
    }

    public void InqGotoViewMod()
    {

      // The target view mode is updated when none is set yet, or when a handler exists and is not
      // in 3D locked mode. A None result from GetViewModus keeps the previous value; for example
      // Plan stays Plan.
      if (gotoViewMod == ViewModi.None || (m_Handler != null && !m_Handler.ThreeDLockedMode))
      {
        var tmpVwMod = GetViewModus(doc);

        if (tmpVwMod != ViewModi.None)
          gotoViewMod = tmpVwMod;
      }
    }

    /// <summary>
    /// Controleert of de lokale ObjectEvent variabele (handler)
    /// gevuld is. Indien niet, object initialiseren en als public variabele
    /// in applicatie registreren. Ook exEvent laden.
    /// </summary>
    public void DoGetHandlers()
    {
      // The else belongs to the inner if: the block runs only when this page has no handler and
      // the application object exists. It then creates a handler and external event and registers
      // them on the application, or else takes the application's existing pair, UI application and
      // document. When the page already has a handler, neither branch runs.
      if (m_Handler == null && ApplicationCommand.thisApp != null)
      if (ApplicationCommand.thisApp.handler == null)
      {
        m_Handler = new RequestHandler();
          if (m_ExEvent == null)
            m_ExEvent = ExternalEvent.Create((IExternalEventHandler)m_Handler);

        ApplicationCommand.thisApp.handler = m_Handler;
        ApplicationCommand.thisApp.exEvent = m_ExEvent;

        if (m_Handler != null && m_Handler.ExEvent == null)
          m_Handler.ExEvent = m_ExEvent;
      }
      else
      {
        m_Handler = ApplicationCommand.thisApp.handler;
        m_ExEvent = ApplicationCommand.thisApp.exEvent;
        m_UIApp   = ApplicationCommand.thisApp.UiApplication;
        if (m_UIApp != null)
          m_doc = ApplicationCommand.thisApp.uiDoc.Document;
        if (m_Handler != null && m_Handler.ExEvent == null)
          m_Handler.ExEvent = m_ExEvent;

      }

      //Document ophalen uit Revit
      m_UIApp = ApplicationCommand.thisApp.UiApplication;
      // Goes through the doc setter, so a change of document refreshes the sheet tree and the view
      // filters.
      doc = ApplicationCommand.thisApp.doc;

      // Skipped while Activating is set, so the target view mode is not read during construction.
      if (doc != null && !Activating)
        InqGotoViewMod();
    }

    #endregion //LanlaVo DhRevitBasisOntwerp (TrmRevit) Navigator methods
  }
}
