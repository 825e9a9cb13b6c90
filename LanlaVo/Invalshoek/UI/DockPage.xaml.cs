/*
 * A dockable Revit panel that builds its switches from views in the active document and passes
 * clicks to a request handler through a Revit external event. Each Set...Schakelaars method first
 * refreshes the handler, event and document through DoGetHandlers. It then collects the views
 * whose names start with a group prefix, sorted by name, and rebuilds one list or panel of buttons
 * tagged with those view names. A click copies the tag into the handler, queues a request with
 * MakeRequest and disables the panel. WakeUp later re-selects the scale, re-enables the controls
 * and clears the Activating flag that blocks clicks while a request is pending. Brushes live in
 * fields that are mirrored into the page resources, so the markup and the controls built in code
 * share one color set.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Input;
using Autodesk.Revit.Exceptions;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using ZenneZo;
using DhRevitCommonUI;
using LanlaVo.Navigator;
using LanlaVo.Properties;
using LanlaVo.UI;

namespace LanlaVo.Invalshoek.UI
{
    public partial class DockPage : Page
    {
        /// <summary>
        /// Holds the page most recently constructed, assigned in the constructor, so code outside
        /// an instance can reach the live panel.
        /// </summary>
        internal static DockPage thisDockPage;
        private RequestHandler m_Handler;
        private ExternalEvent m_ExEvent;
        private UIApplication m_UIApp;
        private Document m_doc;
        /// <summary>
        /// The brush properties return these fields and SetThemeColor overwrites them. Controls
        /// built in code receive the brush object current at build time, so a later theme change
        /// reaches them only when they are rebuilt.
        /// </summary>
        private Brush m_PanelBackground = SystemColors.WindowBrush;        
        private Brush m_FontColor = SystemColors.WindowTextBrush;
        private Brush m_InactiveFontColor= SystemColors.InactiveCaptionTextBrush;
        private Brush m_ActiveButton = new SolidColorBrush(Colors.LightBlue);
        private Brush m_ActiveBorderBrush = new SolidColorBrush(SystemColors.ActiveBorderColor);
        private Brush m_InactiveBorderBrush = new SolidColorBrush(SystemColors.InactiveBorderColor);
        /// <summary>
        /// Set by EnableCommands; while false, the handlers that test it ignore template, element
        /// and shadow radio-button clicks.
        /// </summary>
        private bool InvalshoekenIsEnabled = true;
        /// <summary>
        /// Becomes true in MakeRequest and stays true until WakeUp finishes; the click handlers
        /// test it so a second request is not queued while one is pending.
        /// </summary>
        private bool m_activating = false;
        /// <summary>
        /// Last value read from the page Width, refreshed by the constructor and on each grid
        /// resize.
        /// </summary>
        private double orgfrmWidth;
        private ThemeColors m_ThemeColors;        
        public ThemeColors ThemeColors
        {
            get
            {
                // The null check runs on every read, so assigning null through the setter makes
                // the next read rebuild the defaults; the getter never returns null.
                if (m_ThemeColors == null)
                {
                    ResetThemeColors();
                }
                return m_ThemeColors;
            }
            set { m_ThemeColors = value; }
        }

        /// <summary>
        /// Replaces the color set with system window colors and a light blue active button, the
        /// same values the brush fields start with. It touches neither the fields nor the
        /// resources, so SetThemeColor must follow before the change shows.
        /// </summary>
        public void ResetThemeColors()
        {
            m_ThemeColors = new ThemeColors();
            m_ThemeColors.PanelBackground = SystemColors.WindowBrush;
            m_ThemeColors.FontColor = SystemColors.WindowTextBrush;
            m_ThemeColors.InactiveFontColor = SystemColors.InactiveCaptionTextBrush;
            m_ThemeColors.ActiveButton = new SolidColorBrush(Colors.LightBlue);
            m_ThemeColors.ActiveBorderBrush = new SolidColorBrush(SystemColors.ActiveBorderColor);
            m_ThemeColors.InactiveBorderBrush = new SolidColorBrush(SystemColors.InactiveBorderColor);
        }
        /// <summary>
        /// Read-only views of the current brush fields; they change only through SetThemeColor.
        /// </summary>
        public Brush PanelBackground
        {
            get { return m_PanelBackground; }
        }
        public Brush FontColor
        {
            get { return m_FontColor; }
        }
        public Brush InactiveFontColor
        {
            get { return m_InactiveFontColor; }
        }
        public Brush ActiveButton
        {
            get { return m_ActiveButton; }
        }
        public Brush ActiveBorderBrush
        {
            get { return m_ActiveBorderBrush; }
        }
        public Brush InactiveBorderBrush
        {
            get { return m_InactiveBorderBrush; }
        }

        /// <summary>
        /// Copies a color set into the brush fields and then writes them into the page resources
        /// under fixed keys. With no argument the ThemeColors property is used, which creates
        /// defaults if none exist. Markup that looks these keys up dynamically picks up the new
        /// brushes, while controls built earlier in code keep the brushes they were given.
        /// </summary>
        public void SetThemeColor(ThemeColors colors = null)
        {
            if (colors == null)
            {
                colors = ThemeColors;
            }
            m_PanelBackground = colors.PanelBackground;
            m_FontColor = colors.FontColor;
            m_InactiveFontColor = colors.InactiveFontColor;
            m_ActiveButton = colors.ActiveButton;
            m_ActiveBorderBrush = colors.ActiveBorderBrush;
            m_InactiveBorderBrush = colors.InactiveBorderBrush;
            this.Resources["PanelBackground"] = PanelBackground;
            this.Resources["FontColor"] = FontColor;
            this.Resources["InactiveFontColor"] = InactiveFontColor;
            this.Resources["ActiveButton"] = ActiveButton;
            this.Resources["ActiveBorderBrush"] = ActiveBorderBrush;
            this.Resources["InactiveBorderBrush"] = InactiveBorderBrush;
        }

        private bool IsDarkTheme()
        {
            return false;
        }
        public bool SetUITheme()
        {
            return false;
        }      
        /// <summary>
        /// Besides this setter, DoGetHandlers overwrites the value from the application object on
        /// every refresh when that object exists.
        /// </summary>
        public Document doc {
            get { return m_doc; }
            set { m_doc = value; }
        }
        public bool Activating
        {
            get { return m_activating; }
            set { m_activating = value; }
        }
        /// <summary>
        /// Replaces a button's content with a vertical stack holding the image and, when MetTitel
        /// is true, a label carrying the button's previous content. That content must be read
        /// before the stack overwrites it at the end. With MetTitel false the old content is
        /// discarded, so any text survives only in a tooltip.
        /// </summary>
        private void SetButtonWithImage(Button btn, BitmapImage img, bool MetTitel = true)
        {
            StackPanel spButton = new StackPanel();
            spButton.Orientation = Orientation.Vertical;
            spButton.Margin = new Thickness(-2);
            spButton.Width = btn.Width;
            Image imgButton = new Image();
            imgButton.Source = img;
            spButton.Children.Add(imgButton);
            if (MetTitel)
            {
                Label lbl = new Label();
                lbl.Content = btn.Content;
                lbl.BorderThickness = new Thickness(0.0);
                lbl.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                lbl.Margin = new Thickness(-6);
                lbl.Foreground = FontColor;
                spButton.Children.Add(lbl);
            }
            btn.Content = spButton;
            btn.Background = System.Windows.Media.Brushes.Transparent;
            btn.Foreground = FontColor;
        }


        /// <summary>
        /// Puts the brushes into the resources before InitializeComponent, so resource lookups made
        /// while the markup loads find these keys. It then stores the given handler, event,
        /// application and document, and lets DoGetHandlers fill or replace them from the running
        /// application object. Finally it turns the help, transparency and hide buttons into
        /// image-only buttons.
        /// </summary>
        public DockPage(RequestHandler handler, ExternalEvent exEvent, UIApplication uiapp, Document document)
        {
            SetUITheme();
            this.Resources["PanelBackground"] = PanelBackground;
            this.Resources["FontColor"] = FontColor;
            this.Resources["InactiveFontColor"] = InactiveFontColor;
            this.Resources["ActiveButton"] = ActiveButton;
            this.Resources["InactiveBorderBrush"] = InactiveBorderBrush;

            InitializeComponent();
            m_Handler = handler;
            m_ExEvent = exEvent;
            m_UIApp = uiapp;
            m_doc = document;
            // A non-null handler passed in is kept, but the application and document are still
            // overwritten from the application object whenever that object exists.
            DoGetHandlers();
            thisDockPage = this;
            orgfrmWidth = Width;
            BitmapImage img = new BitmapImage();
            img = UIHelperFuncties.getPngImage(LanlaVo.Properties.Resources.Help);
            SetButtonWithImage(btnHelp, img, false);
            img = new BitmapImage();
            img = UIHelperFuncties.getPngImage(LanlaVo.Properties.Resources.Invh_Zet_cat_transparant_32);
            btnElementTransparant.BorderThickness = new Thickness(0.0);
            SetButtonWithImage(btnElementTransparant, img, false);
            img = new BitmapImage();
            img = UIHelperFuncties.getPngImage(LanlaVo.Properties.Resources.Invh_Zet_cat_Verborgen_32);
            btnElementVerberg.BorderThickness = new Thickness(0.0);
            SetButtonWithImage(btnElementVerberg, img, false);
        }

        /// <summary>
        /// Makes the page share one request handler and external event with the application object.
        /// When the page has no handler and the application holds none, it creates both and
        /// publishes them there; when the application already holds them, the page adopts them.
        /// Afterwards the application and document are re-read from the application object whenever
        /// it exists, so later queries use the document that object currently exposes.
        /// </summary>
        private void DoGetHandlers()
        {
            if ((m_Handler == null) && (ApplicationCommand.thisApp != null))
            {
                if (ApplicationCommand.thisApp.handler == null)
                {
                    m_Handler = new RequestHandler();
                    // An external event supplied to the constructor is kept, so a new one is
                    // created only when none was given.
                    if (m_ExEvent == null)
                        m_ExEvent = ExternalEvent.Create(m_Handler);
                    ApplicationCommand.thisApp.handler = m_Handler;
                    ApplicationCommand.thisApp.exEvent = m_ExEvent;
                }
                else
                {
                    m_Handler = ApplicationCommand.thisApp.handler;
                    m_ExEvent = ApplicationCommand.thisApp.exEvent;
                    m_UIApp = ApplicationCommand.thisApp.UiApplication;
                    if (m_UIApp != null)
                        m_doc = ApplicationCommand.thisApp.uiDoc.Document;
                }
            }
            if (ApplicationCommand.thisApp != null)
                m_UIApp = ApplicationCommand.thisApp.UiApplication;
            if (ApplicationCommand.thisApp != null)
                doc = ApplicationCommand.thisApp.doc;
        }

        /// <summary>
        /// Returns the View elements whose name starts with the prefix, sorted by name, or null
        /// when none match or no document is set. The query is deferred: Count() runs the collector
        /// once, and every later enumeration by the caller runs it again against the document.
        /// </summary>
        private IOrderedEnumerable<Autodesk.Revit.DB.View> GetViewTemplateSets(string filter)
        {
            if (doc != null)
            {
                var sets = from element in new Autodesk.Revit.DB.FilteredElementCollector(doc).OfClass(typeof(Autodesk.Revit.DB.View)).Cast<Autodesk.Revit.DB.View>()
                           where element.getViewName().StartsWith(filter)
                           orderby element.getViewName()
                           select element;
                if (sets.Count() == 0)
                    sets = null;
                return sets;
            }
            return null;
        }

        /// <summary>
        /// The five wrappers differ only in the prefix they pass ("#I", "#S", "#C", "#D" and "#L")
        /// and repeat the document check that GetViewTemplateSets already makes.
        /// </summary>
        private IOrderedEnumerable<Autodesk.Revit.DB.View> GetInvalshoeken()
        {
            if (doc != null)
            {
                return GetViewTemplateSets("#I");
            }
            return null;
        }
        private IOrderedEnumerable<Autodesk.Revit.DB.View> GetSchaalSets()
        {
            if (doc != null)
            {
                return GetViewTemplateSets("#S");
            }
            return null;
        }

        private IOrderedEnumerable<Autodesk.Revit.DB.View> GetCategorySets()
        {
            if (doc != null)
            {
                return GetViewTemplateSets("#C");
            }
            return null;
        }
        private IOrderedEnumerable<Autodesk.Revit.DB.View> GetDisplaySets()
        {
            if (doc != null)
            {
                return GetViewTemplateSets("#D");
            }
            return null;
        }
        private IOrderedEnumerable<Autodesk.Revit.DB.View> GetShadowSets()
        {
            if (doc != null)
            {
                return GetViewTemplateSets("#L");
            }
            return null;
        }

        /// <summary>
        /// Rebuilds the list of template radio buttons from "#I" views, and syncs the lock checkbox
        /// and the handler with the lock value stored in the project. The list is rebuilt only when
        /// the document has matching views and the list already holds at least one item. If no
        /// button gets added, the list is replaced by a single Import button that requests loading
        /// the templates into the project.
        /// </summary>
        public void SetInvalshoekSchakelaars()
        {
            // Stays true unless at least one radio button is added below, and it decides whether
            // the Import button replaces the list.
            bool compleet = true;
            
            DoGetHandlers();
            string kind;
            int i = 0;
            RadioButton eerste;
            RadioButton rb;
            IOrderedEnumerable<Autodesk.Revit.DB.View> viewsets = null;

            if (doc != null)
            {
                viewsets = GetInvalshoeken();
            }

            bool donker = false;
            if (IsDarkTheme() && !InvalshoekenIsEnabled)
                donker = true;
            // The lock counts as on only when the stored value equals "JA" exactly. Any other
            // value unchecks the box and sets loskoppelen to true on the view manipulator.
            string ov = SOLRADEXProjectUtils.InqInvalshoekSlot(doc);
            bool check = ov == "JA";
            cbSlot.IsChecked = check;
            if ((m_Handler != null) && (m_Handler.ViewManip != null))
            {
                m_Handler.InvalshoekSlot = check;
                m_Handler.ViewManip.ApplicationDoc = doc;
                m_Handler.ViewManip.loskoppelen = !check;
            }

            // Captured before the list is cleared, so the first existing item lends its style and
            // command parameter to each rebuilt button; it is null when that item is not a
            // RadioButton.
            eerste = lbInvalshoeken.Items.GetItemAt(0) as RadioButton;
            if ((doc != null) && (viewsets != null) && (lbInvalshoeken.Items.Count > 0) && (viewsets != null))
            {
                lbInvalshoeken.Items.Clear();
                string vtAktief = string.Empty;
                
                if ((m_Handler != null) && (m_Handler.ViewManip != null))
                {
                    m_Handler.ViewManip.ActieveViewNaam = string.Empty;
                    // Reads the applied template name once so the matching new button can be
                    // checked. ActieveViewNaam is cleared before each such query in this class.
                    vtAktief = m_Handler.ViewManip.InqViewTemplateName(ViewManipulaties.ViewSetTypes.Invalshoek);
                }

                // Prefix matching ignores case, except for "DO" and "VO" in the image choice,
                // which use the case-sensitive comparison.
                StringComparison comp = StringComparison.CurrentCultureIgnoreCase;
                StringComparison comp2 = StringComparison.CurrentCulture;
                Thickness dun = new Thickness();
                foreach (var item in viewsets)
                {
                    rb = new RadioButton();
                    if (eerste != null)
                    {
                        rb.Style = eerste.Style;
                        rb.CommandParameter = eerste.CommandParameter;
                    }
                    // The shared group name keeps the buttons mutually exclusive, so checking the
                    // active one unchecks the rest.
                    rb.GroupName = "invalshoekSwitch";
                    rb.IsChecked = false;
                    rb.BorderThickness = dun;
                    string vtItem = item.getViewName();
                    rb.Tag = vtItem;
                    // Names run btn0, btn1 and upward in sorted view order; the scale, category,
                    // display and shadow groups start at btn101, btn201, btn301 and btn401.
                    rb.Name = "btn" + i.ToString();
                    kind = vtItem;                    
                    i++;
                    // Dropping the first four characters forms the label key, e.g. "#I01Schets"
                    // becomes "Schets"; names of four characters or fewer are kept whole.
                    if (kind.Length > 4)
                        kind = kind.Remove(0, 4);

                    // A key qualifies for an image button when it starts with one of these words,
                    // ignoring case, or contains a double quote. Any other key gets a plain text
                    // button showing the key.
                    string[] filters = "Schets;Ontwerp;DO;VO;Bestek;Vergunning;Toets;Bestek;Verkoop;Uitvoering;Kozijn;Detail;Situatie;BIM;IFC;Export;Alg".Split(';');
                    bool filterFound = false;
                    foreach(string filter in filters)
                    {
                        if (kind.StartsWith(filter, comp))
                        {
                            filterFound = true;
                            break;
                        }
                    }
                    if (!filterFound)
                        filterFound = kind.Contains("\"");
                    if (filterFound)
                    {
                        BitmapImage img = new BitmapImage();
                        // The branches are tried in order and the first matching prefix picks the
                        // icon, e.g. key "VO-plan" falls in the Ontwerp/DO/VO branch and gets
                        // InvhOntwerp3. A key that qualified only through a double quote reaches
                        // the last branch.
                        if (kind.IndexOf("Schets", comp) == 0)
                        {
                            img = UIHelperFuncties.getPngImage(LanlaVo.Properties.Resources.InvhSchets3);
                        }
                        else if (kind.StartsWith("Ontwerp", comp) || kind.StartsWith("DO", comp2) || kind.StartsWith("VO", comp2))
                        {
                            img = UIHelperFuncties.getPngImage(LanlaVo.Properties.Resources.InvhOntwerp3);
                        }
                        else if (kind.StartsWith("Vergunning", comp) || kind.StartsWith("Toets", comp))
                        {
                            img = UIHelperFuncties.getPngImage(LanlaVo.Properties.Resources.InvhVergunning3);
                        }
                        else if (kind.StartsWith("Bestek", comp) || kind.StartsWith("Verkoop", comp))
                        {
                            img = UIHelperFuncties.getPngImage(LanlaVo.Properties.Resources.InvhBestek3);
                        }
                        else if (kind.StartsWith("Uitvoering", comp) || kind.StartsWith("Kozijn", comp))
                        {
                            img = UIHelperFuncties.getPngImage(LanlaVo.Properties.Resources.InvhUitvoering3);
                        }
                        else if (kind.StartsWith("Detail", comp))
                        {
                            img = UIHelperFuncties.getPngImage(LanlaVo.Properties.Resources.InvhDetail3);
                        }
                        else if (kind.StartsWith("Situatie", comp))
                        {
                            img = UIHelperFuncties.getPngImage(LanlaVo.Properties.Resources.InvhSituatie3);
                        }
                        else if (kind.StartsWith("BIM", comp) || kind.StartsWith("IFC", comp) || kind.StartsWith("Export", comp))
                        {
                            img = UIHelperFuncties.getPngImage(LanlaVo.Properties.Resources.InvhBIM_64);
                        }
                        else if (kind.StartsWith("Alg", comp) || kind.Contains("\""))
                        {
                            img = UIHelperFuncties.getPngImage(LanlaVo.Properties.Resources.InvhAlgemeen_64);
                        }
                        StackPanel spButton = new StackPanel();
                        spButton.Orientation = Orientation.Vertical;
                        spButton.Margin = new Thickness(-2);
                        // A fixed 60-pixel stack sits inside the 64-pixel radio button width set
                        // further down.
                        spButton.Width = 60;
                        Image imgButton = new Image();
                        imgButton.Source = img;
                        spButton.Children.Add(imgButton);
                        string waarde = kind;
                        // Double quotes are stripped only from the visible label, e.g. key
                        // "\"Maat\"" shows as Maat, while the tooltip below still uses the
                        // unmodified key.
                        if (waarde.Contains("\""))
                            waarde = waarde.Replace("\"", "");
                        Brush Kleur = FontColor;
                        if (donker)
                            Kleur = InactiveFontColor;
                        Label lbl = new Label();
                        lbl.Content = waarde;
                        lbl.BorderThickness = dun;
                        lbl.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                        lbl.Margin = new Thickness(-6);
                        lbl.Foreground = Kleur;
                        spButton.Children.Add(lbl);
                        rb.Content = spButton;
                        rb.Background = System.Windows.Media.Brushes.Transparent;
                        rb.ToolTip = kind + " weergave instelling";
                    }
                    else
                        rb.Content = kind;
                    if (!donker)
                        rb.Click += new RoutedEventHandler(btnCommonInvalshoek_Click);
                    // A right-click on any template button requests template management instead of
                    // applying the template.
                    rb.MouseRightButtonUp += new MouseButtonEventHandler(btnCommonInvalshoek_MouseRightButtonUp);
                    rb.Width = 64;
                    // A NaN height lets the button size itself to its image and label.
                    rb.Height = double.NaN;
                    // An exact, case-sensitive comparison against the full view name, so only the
                    // template the view manipulator reports is checked.
                    if (vtAktief == vtItem)
                        rb.IsChecked = true;

                    // Add returns the new index, which is non-negative once the item is in the
                    // list, so a single added button keeps the Import button away.
                    if (lbInvalshoeken.Items.Add(rb) >= 0)
                        compleet = false;
                }
            }
            if (compleet)
            {
                // Reached when no document is set, no "#I" views exist or the list was empty
                // beforehand. The list then becomes one Import button whose click queues the
                // import request.
                lbInvalshoeken.Items.Clear();
                rb = new RadioButton();
                if (eerste != null)
                {
                    rb.Style = eerste.Style;
                    rb.CommandParameter = eerste.CommandParameter;
                }
                rb.GroupName = "invalshoekSwitch";
                rb.IsChecked = false;
                rb.Name = "btnInvalshoekenImporteren";
                rb.Content = "Import";
                rb.Click += new RoutedEventHandler(btnInvalshoekenImporteren_Click);
                rb.Width = 64;
                rb.Height = 64;
                rb.GroupName = "invalshoekSwitch";
                rb.CommandParameter = "InvalshoekenImporteren";
                rb.ToolTip = "Importeer de invalshoeken van SOLRADEX";
                lbInvalshoeken.Items.Add(rb);
                lbInvalshoeken.ToolTip = "Klik op Import om de invalshoeken van SOLRADEX in te laden in dit project";
            }            
            else
                lbInvalshoeken.ToolTip = string.Empty;
        }

        /// <summary>
        /// Rebuilds the scale radio buttons from "#S" views and labels each with the view's own
        /// scale, e.g. Scale 50 gives "1:50". Each button whose scale equals the active view's
        /// positive scale gets checked. The panel is cleared only when a document exists, so with
        /// no document the old buttons stay.
        /// </summary>
        public void SetSchaalSchakelaars()
        {
            DoGetHandlers();
            string waarde;
            int i = 100;
            if (doc != null)
            {
                spSchaalSet.Children.Clear();
                RadioButton rb;
                var viewsets = GetSchaalSets();
                if (viewsets != null)
                {
                    Autodesk.Revit.DB.View av = doc.ActiveView;
                    int schaal = ViewCommon.GetScale(doc, av);
                    foreach (var item in viewsets)
                    {
                        rb = new RadioButton();
                        i++;
                        rb.Tag = item.getViewName();
                        // The counter starts at 100 and increments before use, so names run
                        // btn101, btn102 and upward.
                        rb.Name = "btn" + i.ToString();
                        waarde = item.Scale.ToString();
                        waarde = "1:" + waarde;
                        rb.Content = waarde;
                        rb.Click += new RoutedEventHandler(btnCommonSchaal_Click);

                        // A non-positive result from GetScale leaves every button unchecked. Radio
                        // buttons in one panel without a group name are exclusive, so when several
                        // views share the scale, the last one checked stays checked.
                        if (schaal > 0)
                        {
                            if (item.Scale == schaal)
                                rb.IsChecked = true;
                        }
                        rb.Foreground = FontColor;
                        spSchaalSet.Children.Add(rb);
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the category radio buttons from "#C" views. Each is labeled with its name minus
        /// the first four characters, and the one whose full name matches the category template
        /// reported as active gets checked.
        /// </summary>
        public void SetCategorySchakelaars()
        {
            DoGetHandlers();
            string waarde;
            int i = 200;
            if (doc != null)
            {
                spCategorySet.Children.Clear();
                RadioButton rb;
                string actieveViewtemplate = string.Empty;

                if ((m_Handler != null) && (m_Handler.ViewManip != null))
                {
                    m_Handler.ViewManip.ActieveViewNaam = string.Empty;
                    actieveViewtemplate = m_Handler.ViewManip.InqViewTemplateName(ViewManipulaties.ViewSetTypes.Categorieset);
                }

                var viewsets = GetCategorySets();
                if (viewsets != null)
                {
                    foreach (var item in viewsets)
                    {
                        rb = new RadioButton();
                        i++;
                        string vtItem = item.getViewName();
                        rb.Tag = vtItem;
                        rb.Name = "btn" + i.ToString();
                        waarde = vtItem;
                        if (waarde.Length > 4)
                            waarde = waarde.Remove(0, 4);
                        rb.Content = waarde;
                        rb.Click += new RoutedEventHandler(btnCommonCategory_Click);
                        if (actieveViewtemplate == vtItem)
                            rb.IsChecked = true;
                        rb.Foreground = FontColor;
                        spCategorySet.Children.Add(rb);
                    }
                }
            }
        }

        /// <summary>
        /// Works like the category switches, but for "#D" views, the Displayset template kind and
        /// names starting at btn301.
        /// </summary>
        public void SetDisplaySchakelaars()
        {
            DoGetHandlers();
            string waarde;
            int i = 300;
            if (doc != null)
            {
                spDisplay.Children.Clear();
                RadioButton rb;
                string actieveViewtemplate = string.Empty;

                if ((m_Handler != null) && (m_Handler.ViewManip != null))
                {
                    m_Handler.ViewManip.ActieveViewNaam = string.Empty;
                    actieveViewtemplate = m_Handler.ViewManip.InqViewTemplateName(ViewManipulaties.ViewSetTypes.Displayset);
                }

                var viewsets = GetDisplaySets();
                if (viewsets != null)
                {
                    foreach (var item in viewsets)
                    {
                        rb = new RadioButton();
                        i++;
                        string vtItem = item.getViewName();
                        rb.Tag = vtItem;
                        rb.Name = "btn" + i.ToString();
                        waarde = vtItem;
                        if (waarde.Length > 4)
                            waarde = waarde.Remove(0, 4);
                        rb.Content = waarde;
                        rb.Click += new RoutedEventHandler(btnCommonDisplay_Click);
                        if (actieveViewtemplate == vtItem)
                            rb.IsChecked = true;
                        rb.Foreground = FontColor;
                        spDisplay.Children.Add(rb);
                    }
                }
            }
        }

        /// <summary>
        /// Uses only the first two "#L" views in name order. The first becomes the "Uit" button and
        /// its name is stored as SchaduwUitViewTemplateName; the second becomes "Aan" and is stored
        /// as SchaduwAanViewTemplateName. With three views the counter goes 400→401 for the first
        /// and 401→402 for the second, and the guard i &lt; 402 skips the third and every later
        /// one. With one view no Aan button is made and the handler's Aan name is left unchanged.
        /// </summary>
        public void SetShadowSchakelaars()
        {
            DoGetHandlers();
            int i = 400;
            if (doc != null)
            {
                spSchaduw.Children.Clear();
                Button btn;
                var viewsets = GetShadowSets();
                if (viewsets != null)
                {
                    foreach (var item in viewsets)
                    {
                        if (i < 402)
                        {
                            i++;
                            string waarde = item.getViewName();
                            if (i == 401)
                            {
                                m_Handler.SchaduwUitViewTemplateName = waarde;
                                btn = new Button();
                                btn.Background = PanelBackground;
                                btn.Foreground = FontColor;
                                btn.Tag = waarde;
                                btn.Name = "btn" + i.ToString();
                                // SetButtonWithImage later replaces this text and background with
                                // an image-only stack on a transparent background, so only the
                                // tooltip carries the text.
                                btn.Content = "Uit";
                                btn.ToolTip = "Schaduw-weergave UIT.";
                                btn.Width = 32;
                                btn.BorderThickness = new Thickness(0.0);
                                btn.Click += new RoutedEventHandler(btnCommonShadow_Click);
                                BitmapImage img = new BitmapImage();
                                img = UIHelperFuncties.getPngImage(LanlaVo.Properties.Resources.Invh_Schaduw_Uit);
                                SetButtonWithImage(btn, img, false);
                                spSchaduw.Children.Add(btn);
                            }
                            if (i == 402)
                            {
                                m_Handler.SchaduwAanViewTemplateName = waarde;
                                btn = new Button();
                                btn.Background = PanelBackground;
                                btn.Foreground = FontColor;
                                btn.Tag = waarde;
                                btn.Name = "btn" + i.ToString();
                                btn.Content = "Aan";
                                btn.ToolTip = "Schaduw-weergave AAN.";
                                btn.Width = 32;
                                btn.BorderThickness = new Thickness(0.0);
                                btn.Click += new RoutedEventHandler(btnCommonShadow_Click);
                                BitmapImage img = new BitmapImage();
                                img = UIHelperFuncties.getPngImage(LanlaVo.Properties.Resources.Invh_Schaduw_Aan);
                                SetButtonWithImage(btn, img, false);
                                spSchaduw.Children.Add(btn);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Applies the clicked template: the button's Tag holds the full view name stored when the
        /// list was built, and the handler receives it before the request is queued. Clicks are
        /// ignored while a request is pending or while commands are disabled.
        /// </summary>
        private void btnCommonInvalshoek_Click(object sender, RoutedEventArgs e)
        {
            if ((m_Handler != null) && (!Activating) && (InvalshoekenIsEnabled))
            {
                if (sender is RadioButton)
                {
                    RadioButton btn = sender as RadioButton;
                    m_Handler.ActiveViewTemplateName = btn.Tag.ToString();
                    MakeRequest(RequestIdInvh.SetViewTemplate);
                }
            }
        }

        /// <summary>
        /// Subject to the same guards as a left click; the clicked button itself is not passed on,
        /// only the management request.
        /// </summary>
        private void btnCommonInvalshoek_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            if ((m_Handler != null) && (!Activating) && (InvalshoekenIsEnabled))
            {
                if (sender is RadioButton)
                {
                    MakeRequest(RequestIdInvh.ManageViewTemplates);
                }
            }
        }

        /// <summary>
        /// Follows the template click without the InvalshoekenIsEnabled check; the Tag holds the
        /// "#S" view name, not the "1:n" label.
        /// </summary>
        private void btnCommonSchaal_Click(object sender, RoutedEventArgs e)
        {
            if ((m_Handler != null) && (!Activating))
            {
                if (sender is RadioButton)
                {
                    RadioButton btn = sender as RadioButton;
                    m_Handler.ActiveViewTemplateName = btn.Tag.ToString();
                    MakeRequest(RequestIdInvh.SetViewTemplate);
                }
            }
        }
        /// <summary>
        /// Guarded only by the handler and Activating; the Tag holds the full "#C" view name.
        /// </summary>
        private void btnCommonCategory_Click(object sender, RoutedEventArgs e)
        {
            if ((m_Handler != null) && (!Activating))
            {
                if (sender is RadioButton)
                {
                    RadioButton btn = sender as RadioButton;
                    m_Handler.ActiveViewTemplateName = btn.Tag.ToString();
                    MakeRequest(RequestIdInvh.SetViewTemplate);
                }
            }
        }
        /// <summary>
        /// Accepts both radio buttons and plain buttons; a plain-button sender applies its Tag
        /// without the Activating check.
        /// </summary>
        private void btnCommonDisplay_Click(object sender, RoutedEventArgs e)
        {
            if (m_Handler != null) 
            {
                if ((!Activating) && (sender is RadioButton))
                {
                    RadioButton btn = sender as RadioButton;
                    m_Handler.ActiveViewTemplateName = btn.Tag.ToString();
                    MakeRequest(RequestIdInvh.SetViewTemplate);
                }
                if (sender is Button)
                {
                    Button btn = sender as Button;
                    m_Handler.ActiveViewTemplateName = btn.Tag.ToString();
                    MakeRequest(RequestIdInvh.SetViewTemplate);
                }
            }
        }

        /// <summary>
        /// The shadow panel creates plain Buttons, so its clicks take the second branch, which
        /// tests neither Activating nor InvalshoekenIsEnabled. What blocks repeated clicks is the
        /// panel that DozeOff disables.
        /// </summary>
        private void btnCommonShadow_Click(object sender, RoutedEventArgs e)
        {
            if (m_Handler != null)
            {
                if ((!Activating) && (InvalshoekenIsEnabled) && (sender is RadioButton))
                {
                    RadioButton btn = sender as RadioButton;
                    m_Handler.ActiveViewTemplateName = btn.Tag.ToString();
                    MakeRequest(RequestIdInvh.SetViewTemplate);
                }
                if (sender is Button)
                {
                    Button btn = sender as Button;
                    m_Handler.ActiveViewTemplateName = btn.Tag.ToString();
                    MakeRequest(RequestIdInvh.SetViewTemplate);
                }
            }
        }
        
        /// <summary>
        /// Records the state for the click guards and sets IsEnabled on the template list, both
        /// element buttons, the shadow panel and the three group boxes.
        /// </summary>
        private void EnableCommands(bool enabled)
        {
            InvalshoekenIsEnabled = enabled;
            if (!IsDarkTheme())
            {
                lbInvalshoeken.IsEnabled = InvalshoekenIsEnabled;
                btnElementTransparant.IsEnabled = enabled;
                btnElementVerberg.IsEnabled = enabled;
                spSchaduw.IsEnabled = enabled;
            }            
            groupBoxSchaal.IsEnabled = enabled;
            groupBoxCat.IsEnabled = enabled;
            groupBoxWeergave.IsEnabled = enabled;
        }
        
        /// <summary>
        /// Activating is set first and stays true until WakeUp. The refresh makes m_Handler and
        /// m_ExEvent the shared instances, and the request id is stored on the handler before the
        /// event is raised. Raising only asks Revit to run the handler later in a valid API
        /// context, so the panel is disabled here and stays so until WakeUp.
        /// </summary>
        private void MakeRequest(RequestIdInvh request)
        {
            Activating = true;
            DoGetHandlers();
            m_Handler.Request.Make(request);
            m_ExEvent.Raise();
            DozeOff();
        }

        public void DozeOff()
        {
            EnableCommands(false);
        }
        /// <summary>
        /// Re-enables the panel after a request. Activating is held true while the scale button is
        /// re-selected and cleared at the end; within this class, this is the only place that sets
        /// it back to false.
        /// </summary>
        public void WakeUp()
        {
            Activating = true;
            StelSchaalIn();
            EnableCommands(true);
            Activating = false;
        }

        /// <summary>
        /// Checks the scale button whose label equals "1:" plus the active view's scale, e.g. scale
        /// 100 matches "1:100". Because the buttons share a panel without a group name, this
        /// unchecks the one checked before. When no "#S" view has that scale, the old selection
        /// stays. The cast holds because SetSchaalSchakelaars adds only radio buttons to this
        /// panel.
        /// </summary>
        public void StelSchaalIn()
        {
            if (doc != null)
            {
                Autodesk.Revit.DB.View av = doc.ActiveView;
                int schaal = ViewCommon.GetScale(doc, av);
                string schaal2 = "1:" + schaal.ToString();
                foreach (var item in (spSchaalSet.Children))
                {
                    RadioButton rb = (RadioButton)item;
                    if (rb.Content.ToString() == schaal2)
                        rb.IsChecked = true;
                }
            }
        }
        /// <summary>
        /// Hidden, unlike Collapsed, keeps the layout space of the hidden parts.
        /// </summary>
        private void ToonLijstjes(bool zichtbaar)
        {
            Visibility toon = Visibility.Visible;
            if (!zichtbaar)
                toon = Visibility.Hidden;
            horline1.Visibility = toon;
            horline2.Visibility = toon;
            horline3.Visibility = toon;
            groupBoxSchaal.Visibility = toon;
            groupBoxCat.Visibility = toon;
            groupBoxWeergave.Visibility = toon;
            spSchaduw.Visibility = toon;
        }
        /// <summary>
        /// Hides the scale, category, display and shadow parts whenever the page Width is below
        /// 120, e.g. a Width of 100 hides them and 150 shows them again. The test reads the page
        /// Width property, not the new size in the event arguments.
        /// </summary>
        private void Grid_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            bool toon = true;
            orgfrmWidth = Width;

            if (orgfrmWidth < 120)
                toon = false;
            ToonLijstjes(toon);
        }

        /// <summary>
        /// A missing document or a family document is ignored. The target document is stored on the
        /// handler before the import request is queued, and the list's import tooltip is then
        /// cleared.
        /// </summary>
        private void btnInvalshoekenImporteren_Click(object sender, RoutedEventArgs e)
        {
            if ((doc == null) || (doc.IsFamilyDocument))
                return;
            m_Handler.targetdoc = doc;            
            MakeRequest(RequestIdInvh.ImportInvalshoekTemplates);
            lbInvalshoeken.ToolTip = string.Empty;
        }

        /// <summary>
        /// Acts only for a project document, with no request pending and commands enabled; the
        /// transparency button below uses the same guards.
        /// </summary>
        private void btnElementVerberg_Click(object sender, RoutedEventArgs e)
        {
            if ((doc == null) || (doc.IsFamilyDocument))
                return;
            if ((!Activating) && (InvalshoekenIsEnabled))
                MakeRequest(RequestIdInvh.VerbergElementen);
        }

        private void btnElementTransparant_Click(object sender, RoutedEventArgs e)
        {
            if ((doc == null) || (doc.IsFamilyDocument))
                return;
            if ((!Activating) && (InvalshoekenIsEnabled))
                MakeRequest(RequestIdInvh.TransparantElementen);
        }

        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            ASDVRHelp.ToonHelp(2);
        }

        /// <summary>
        /// Forwards a right-click on the Import button to the same template-management request as
        /// the template buttons.
        /// </summary>
        private void btnInvalshoekenImporteren_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            btnCommonInvalshoek_MouseRightButtonUp(sender, e);
        }
        /// <summary>
        /// Pushes the checkbox state to the handler and the view manipulator, then queues a
        /// request. Unchecking sets loskoppelen, targets the current document and queues
        /// InvalhoekLoskoppelen; checking queues InvalshoekSlotSchakelen. Without a handler or view
        /// manipulator, no request is made.
        /// </summary>
        private void cbSlot_Click(object sender, RoutedEventArgs e)
        {
            bool? iv = cbSlot.IsChecked;
            if ((m_Handler != null) && (m_Handler.ViewManip != null))
            {
                m_Handler.InvalshoekSlot = iv.Value;
                m_Handler.ViewManip.ApplicationDoc = doc;
                m_Handler.ViewManip.loskoppelen = !iv.Value;
                if (!iv.Value)
                {
                    m_Handler.targetdoc = doc;
                    MakeRequest(RequestIdInvh.InvalhoekLoskoppelen);
                }
                else
                {
                    MakeRequest(RequestIdInvh.InvalhoekSlotSchakelen);
                }
            }                    
        }
    }
}
