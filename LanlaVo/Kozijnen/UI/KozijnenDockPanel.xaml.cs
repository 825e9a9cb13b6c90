/*
 * Turns clicks and edits on a Revit dockable WPF page into kozijnData requests that run later
 * inside Revit's API context. Each handler fills a kozijnData with a CommonRequestId and values
 * read from the page's controls. MakeRequest hands that data to the one RequestHandler and raises
 * the ExternalEvent created for it in the constructor. Several actions first require m_Doc to be a
 * saved project. The curtain wall type combo is rebuilt from m_Doc's curtain WallTypes every time
 * it opens, and theme brushes are kept in fields and mirrored into the page resources under fixed
 * keys.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Autodesk.Revit.DB;
using Autodesk.Revit.Exceptions;
using Autodesk.Revit.UI;
using TelroRix.Curtain;
using DhRevitCommonUI;
using Autodesk.Revit.DB.Architecture;
using TelroRix;
using System.Linq;
using ZenneZo;
using DhRevitCommon2023;
using LanlaVo.Properties;

namespace LanlaVo.Kozijnen.UI
{
    public partial class KozijnenDockPanel : Page, IDockablePaneProvider
    {
        /// <summary>
        /// Static reference to the most recently constructed page, so code that holds no reference
        /// to the pane can still reach it.
        /// </summary>
        internal static KozijnenDockPanel thisDockPage;

        /// <summary>
        /// The one handler shared by all requests; MakeRequest replaces its data on every call, so
        /// it only ever holds the latest request.
        /// </summary>
        private RequestHandler m_Handler;
        /// <summary>
        /// Created around m_Handler in the constructor; raising it asks Revit to run the handler at
        /// a moment when the API may be used.
        /// </summary>
        private ExternalEvent m_ExEvent;

        /// <summary>
        /// Static document read by CheckProjectOpgeslagen and by the drop-down refresh; while it is
        /// null, the save-gated actions do nothing and the refresh is skipped.
        /// </summary>
        public static Document m_Doc;

        private ThemeColors m_ThemeColors;


        /// <summary>
        /// These brushes start as Windows system colors and keep them until SetThemeColor
        /// overwrites them.
        /// </summary>
        private Brush m_PanelBackground = SystemColors.WindowBrush;
        private Brush m_FontColor = SystemColors.WindowTextBrush;
        private Brush m_InactiveFontColor = SystemColors.InactiveCaptionTextBrush;
        private Brush m_ActiveButton = new SolidColorBrush(Colors.LightBlue);
        private Brush m_ActiveBorderBrush = new SolidColorBrush(SystemColors.ActiveBorderColor);
        private Brush m_InactiveBorderBrush = new SolidColorBrush(SystemColors.InactiveBorderColor);



        /// <summary>
        /// Builds the page, wraps a new RequestHandler in an ExternalEvent and gives the handler a
        /// reference back to that event.
        /// </summary>
        public KozijnenDockPanel()
        {
            SetUITheme();
            // The brushes go into Resources before InitializeComponent, so the keys already exist
            // when the markup is loaded.
            Resources["PanelBackground"] = PanelBackground;
            Resources["FontColor"] = FontColor;
            Resources["InactiveFontColor"] = InactiveFontColor;
            Resources["ActiveButton"] = ActiveButton;
            Resources["InactiveBorderBrush"] = InactiveBorderBrush;


            InitializeComponent();
            m_Handler = new RequestHandler();
            m_ExEvent = ExternalEvent.Create(m_Handler);
            if (m_Handler != null)
            {
                m_Handler.ExEvent = m_ExEvent;
            }

            // Assigned last, so thisDockPage only ever points at a page whose handler and event
            // already exist.
            thisDockPage = this;

            // An editable combo box has its inner PART_EditableTextBox only after its template is
            // applied, which is why the hook is added in Loaded; TextChanged then fires on every
            // typed character, not only when an item is picked.
            kozijnBreedte.Loaded += delegate {
                System.Windows.Controls.TextBox tb = kozijnBreedte.Template.FindName("PART_EditableTextBox", kozijnBreedte) as System.Windows.Controls.TextBox;
                if (tb != null)
                {
                    tb.TextChanged += kozijnbreedte_TextChanged;
                }
            };

            kozijnHoogte.Loaded += delegate {
                System.Windows.Controls.TextBox tb = kozijnHoogte.Template.FindName("PART_EditableTextBox", kozijnHoogte) as System.Windows.Controls.TextBox;
                if (tb != null)
                {
                    tb.TextChanged += kozijnhoogte_TextChanged;
                }
            };
            btnHelp.Content = new Image { Source= UIHelperFuncties.getPngImage(LanlaVo.Properties.Resources.Help) };
            kmAfmeting.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// The getter builds the system-color defaults through ResetThemeColors when no set is
        /// stored, so it never returns null, even after null has been assigned.
        /// </summary>
        public ThemeColors ThemeColors
        {
            get
            {
                if (m_ThemeColors == null)
                {
                    ResetThemeColors();
                }
                return m_ThemeColors;
            }
            set { m_ThemeColors = value; }
        }

        /// <summary>
        /// Replaces the stored set with fresh brushes from the current system colors; the fields
        /// and resources stay unchanged until SetThemeColor runs.
        /// </summary>
        public void ResetThemeColors()
        {
            m_ThemeColors = new ThemeColors()
            {
                PanelBackground = SystemColors.WindowBrush,
                FontColor = SystemColors.WindowTextBrush,
                InactiveFontColor = SystemColors.InactiveCaptionTextBrush,
                ActiveButton = new SolidColorBrush(Colors.LightBlue),
                ActiveBorderBrush = new SolidColorBrush(SystemColors.ActiveBorderColor),
                InactiveBorderBrush = new SolidColorBrush(SystemColors.InactiveBorderColor)
            };
        }

        public Brush PanelBackground { get { return m_PanelBackground; } }
        public Brush FontColor { get { return m_FontColor; } }
        public Brush InactiveFontColor { get { return m_InactiveFontColor; } }
        public Brush ActiveButton { get { return m_ActiveButton; } }
        public Brush ActiveBorderBrush { get { return m_ActiveBorderBrush; } }
        public Brush InactiveBorderBrush { get { return m_InactiveBorderBrush; } }

        /// <summary>
        /// Called without an argument, it applies ThemeColors, which are the system defaults if
        /// nothing else was set. It copies each brush into its field and then rewrites all six
        /// resource keys, so markup that looks them up by key gets the new brushes.
        /// </summary>
        public void SetThemeColor(ThemeColors colors = null)
        {
            if (colors == null)
            {
                colors = ThemeColors;
            }

            this.m_PanelBackground = colors.PanelBackground;
            this.m_FontColor = colors.FontColor;
            this.m_InactiveFontColor = colors.InactiveFontColor;
            this.m_ActiveButton = colors.ActiveButton;
            this.m_ActiveBorderBrush = colors.ActiveBorderBrush;
            this.m_InactiveBorderBrush = colors.InactiveBorderBrush;

            Resources["PanelBackground"] = PanelBackground;
            Resources["FontColor"] = FontColor;
            Resources["InactiveFontColor"] = InactiveFontColor;
            Resources["ActiveButton"] = ActiveButton;
            Resources["ActiveBorderBrush"] = ActiveBorderBrush;
            Resources["InactiveBorderBrush"] = InactiveBorderBrush;
        }

        public bool SetUITheme()
        {
            return false;
        }
        private void kozijnbreedte_TextChanged(object sender, TextChangedEventArgs e)
        {
            double breedte;
            // A failed parse leaves breedte at 0, and anything under 300 is ignored. Every keystroke
            // that reaches 300 or more sends a request. Example: typing "1200" sends nothing for
            // "1", "12" and "120", then sends a request for 1200.
            double.TryParse(kozijnBreedte.Text, out breedte);
            if (breedte < 300)
                return;
            kozijnData data = new kozijnData()
            {
                requestID = CommonRequestId.KozijnBreedte,
                kozijnBreedte = breedte
            };
            MakeRequest(data);
        }

        /// <summary>
        /// Follows the same rule as the width box: typing "2100" ignores "2", "21" and "210", then
        /// sends KozijnHoogte with 2100; each further keystroke that still parses to 300 or more
        /// sends another request.
        /// </summary>
        private void kozijnhoogte_TextChanged(object sender, TextChangedEventArgs e)
        {
            double hoogte;
            double.TryParse(kozijnHoogte.Text, out hoogte);
            if (hoogte < 300)
                return;
            kozijnData data = new kozijnData()
            {
                requestID = CommonRequestId.KozijnHoogte,
                kozijnHoogte = hoogte
            };
            MakeRequest(data);
        }

        /// <summary>
        /// Revit calls this when the pane is registered; the page itself becomes the pane content
        /// and opens as a tab behind the Properties palette.
        /// </summary>
        public void SetupDockablePane(DockablePaneProviderData data)
        {
            data.FrameworkElement = this as System.Windows.FrameworkElement;
            data.InitialState.DockPosition = DockPosition.Tabbed;
            data.InitialState.TabBehind = DockablePanes.BuiltInDockablePanes.PropertiesPalette;
            data.EditorInteraction = new EditorInteraction(EditorInteractionType.Dismiss);
        }

        private void Button_AnswerClick(object sender, RoutedEventArgs e)
        {
            MessageBox.Show("Moet nog worden gemaakt: " + e.ToString());

        }

        /// <summary>
        /// Returns without doing anything if there is no handler or no data. Otherwise it puts the
        /// event on the data, stores the data as the handler's only pending data, marks the request
        /// id and raises the event. The actual work runs later when Revit calls the handler, not
        /// during this click.
        /// </summary>
        private void MakeRequest(kozijnData data)
        {
            if (m_Handler == null)
            {
                return;
            }

            if (data == null)
            {
                return;
            }

            data.ExEvent = m_ExEvent;
            m_Handler.data = data;
            m_Handler.data.Request.Make(data.requestID);
            m_ExEvent.Raise();
        }

        private void Grid_SizeChanged(object sender, SizeChangedEventArgs e)
        {
        }

        /// <summary>
        /// Button klik die een dialoog start om vulling te selecteren.
        /// </summary>
        private void BtnVullingSelectClick(object sender, RoutedEventArgs e)
        {
            // Runs only for a saved project; the request carries just its id and no values from
            // the page.
            if (CheckProjectOpgeslagen("om een vulling toe te passen."))
            {
                kozijnData data = new kozijnData()
                {
                    requestID = CommonRequestId.KozijnSelectVulling
                };
                MakeRequest(data);
            }
        }

        /// <summary>
        /// Returns true only when m_Doc exists and has a file path. For an unsaved project it shows
        /// an OK dialog whose text ends with toelichting, such as "om een vulling toe te passen.",
        /// and returns false. A null m_Doc returns false without any dialog.
        /// </summary>
        private bool CheckProjectOpgeslagen(string toelichting)
        {
            bool result = false;
            if (null != m_Doc)
            {
                if (string.IsNullOrEmpty(m_Doc.PathName))
                {
                    TaskDialog dialog = new TaskDialog("SOLRADEX - Ontwerpkozijnen");
                    // With the auto prefix off, Revit shows the title exactly as given.
                    dialog.TitleAutoPrefix = false;
                    dialog.MainInstruction = "Project opslaan.";
                    dialog.MainContent = "Dit project is nog niet opgeslagen. Sla het project eerst op " + toelichting;

                    dialog.CommonButtons = TaskDialogCommonButtons.Ok;
                    dialog.Show();
                }
                else
                {
                    result = true;
                }
            }
            return result;
        }
        /// <summary>
        /// Button klik die een eventuele wand in een BCB Kozijn categorie wand te veranderen.
        /// </summary>
        private void BtnConverteerKozijnClick(object sender, RoutedEventArgs e)
        {
            if (CheckProjectOpgeslagen("om een kozijn te converteren naar een BCB kozijn."))
            {
                kozijnData data = null;
                // Holding either Ctrl key at click time sends MaakBCBKozijn instead of
                // ConverteerNaarBCBKozijnen.
                if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
                    data = new kozijnData()
                    {
                        requestID = CommonRequestId.MaakBCBKozijn
                    };
                else
                    data = new kozijnData()
                    {
                        requestID = CommonRequestId.ConverteerNaarBCBKozijnen
                    };

                if (data != null)
                {
                    MakeRequest(data);
                }
            }
        }
        /// <summary>
        /// Start de conversie naar BCB - kozijnen
        /// </summary>
        public void StartConversieNaarBCBKozijnen()
        {
            // Public entry that sends the same MaakBCBKozijn request as a Ctrl-click on the
            // convert button, after the same saved-project check.
            if (CheckProjectOpgeslagen("om een kozijn te converteren naar een BCB kozijn."))
            {
                kozijnData data = null;
                data = new kozijnData()
                {
                    requestID = CommonRequestId.MaakBCBKozijn
                };

                if (data != null)
                {
                    MakeRequest(data);
                }
            }
        }
        /// <summary>
        /// Button klik die een zoek SOLRADEX - Ontwerpkozijn actief.
        /// </summary>
        private void BtnZoekKozijnClick(object sender, RoutedEventArgs e)
        {
            // Sends ZoekKozijn without a save check and without any values from the page.
            kozijnData data = new kozijnData()
            {
                requestID = CommonRequestId.ZoekKozijn
            };
            MakeRequest(data);
        }

        /// <summary>
        /// Button klik die een zoek het projektzicht blad open.
        /// </summary>
        private void BtnOverZichtBladClick(object sender, RoutedEventArgs e)
        {
            // Carries only the OverzichtBlad id and runs without a save check.
            kozijnData data = new kozijnData()
            {
                requestID = CommonRequestId.OverzichtBlad
            };
            MakeRequest(data);
        }

        private void BtnVastGlasClick(object sender, RoutedEventArgs e)
        {
            // A checked kmRooster adds the text "Suskast" (otherwise an empty string), and
            // kmSponningVast sets SponningBinnen; a null IsChecked counts as unchecked.
            kozijnData data = new kozijnData()
            {
                requestID = CommonRequestId.KozijnVulVast,
                suskast = kmRooster.IsChecked == true ? "Suskast" : "",
                SponningBinnen = kmSponningVast.IsChecked == true
            };
            MakeRequest(data);
        }

        private void BtnPaneelClick(object sender, RoutedEventArgs e)
        {
            // The clicked radio button's CommandParameter becomes param, so this one handler
            // serves every panel button in the markup.
            System.Windows.Controls.RadioButton rb = sender as System.Windows.Controls.RadioButton;
            kozijnData data = new kozijnData()
            {
                requestID = CommonRequestId.KozijnVulPaneel,
                param = rb.CommandParameter.ToString(),
                suskast = kmRooster.IsChecked == true ? "Suskast" : "",
                SponningBinnen = kmSponningVast.IsChecked == true
            };
            MakeRequest(data);
        }

        private void BtnRabatHorClick(object sender, RoutedEventArgs e)
        {
            // As with panels, the variant comes from the clicked button's CommandParameter, and
            // the same kmRooster and kmSponningVast options are attached.
            System.Windows.Controls.RadioButton rb = sender as System.Windows.Controls.RadioButton;
            kozijnData data = new kozijnData()
            {
                requestID = CommonRequestId.KozijnVulRabat,
                param = rb.CommandParameter.ToString(),
                suskast = kmRooster.IsChecked == true ? "Suskast" : "",
                SponningBinnen = kmSponningVast.IsChecked == true
            };
            MakeRequest(data);
        }

        private void BtnRaamClick(object sender, RoutedEventArgs e)
        {
            // A checked direction in RaamDraaiBI takes precedence over one in RaamDraaiBU; if
            // neither group has a checked button, no request is sent.
            RadioButton rbDraai = RaamDraaiBI.Children.OfType<RadioButton>().FirstOrDefault(c => c.IsChecked == true);

            if (rbDraai == null)
                rbDraai = RaamDraaiBU.Children.OfType<RadioButton>().FirstOrDefault(c => c.IsChecked == true);
            if (rbDraai == null)
                return;

            // Only the turn direction is sent; the suskast and sponning options are not read for a
            // window.
            kozijnData data = new kozijnData()
            {
                requestID = CommonRequestId.KozijnVulRaam,
                mDraaiRichting = draairichting(rbDraai.CommandParameter.ToString()),
            };
            MakeRequest(data);
        }
        private void BtnDeurClick(object sender, RoutedEventArgs e)
        {
            RadioButton rbDraai = DeurDraaiBI.Children.OfType<RadioButton>().FirstOrDefault(c => c.IsChecked == true);
            if (rbDraai == null)
            {
                rbDraai = DeurDraaiBU.Children.OfType<RadioButton>().FirstOrDefault(c => c.IsChecked == true);
            }
            // Both a turn direction and a checked model in DeurModel are needed; if either is
            // missing, nothing is sent.
            RadioButton rbType = DeurModel.Children.OfType<RadioButton>().FirstOrDefault(c => c.IsChecked == true);
            if (rbDraai == null || rbType == null)
                return;

            // Voor een deur moet ook nog het deursmodel worden toegepast.
            kozijnData data = new kozijnData()
            {
                requestID = CommonRequestId.KozijnVulDeur,
                mDeurType = rbDraai.CommandParameter.ToString(),
                mDraaiRichting = draairichting(rbDraai.CommandParameter.ToString()),
                mDeurModel = rbType.CommandParameter.ToString()
            };
            // mDeurType and mDraaiRichting come from the same CommandParameter, once as raw text
            // and once mapped through draairichting.
            MakeRequest(data);
        }

        /// <summary>
        /// Maps a button's CommandParameter text to kozijnDraaiID; the two Kantel texts map to the
        /// Kiep members, and any text that matches no case falls back to BiLinks.
        /// </summary>
        private kozijnDraaiID draairichting(string command)
        {
            switch (command)
            {
                case "BiLinks":
                    return kozijnDraaiID.BiLinks;
                case "BiRechts":
                    return kozijnDraaiID.BiRechts;
                case "BiKantelLinks":
                    return kozijnDraaiID.BiKiepLinks;
                case "BiKantelRechts":
                    return kozijnDraaiID.BiKiepRechts;
                case "BiVal":
                    return kozijnDraaiID.BiVal;
                case "BiDubbel":
                    return kozijnDraaiID.BiDubbel;
                case "BuLinks":
                    return kozijnDraaiID.BuLinks;
                case "BuRechts":
                    return kozijnDraaiID.BuRechts;
                case "BuUitzet":
                    return kozijnDraaiID.BuUitzet;
                case "BuDubbel":
                    return kozijnDraaiID.BuDubbel;
            }
            return kozijnDraaiID.BiLinks;
        }
        /// <summary>
        /// Plaats doorgaande stijl
        /// </summary>
        private void BtnPlaatDoorgaandeStijlClick(object sender, RoutedEventArgs e)
        {
            // Carries only the StijlDoorgaand id, with no values from the page.
            kozijnData data = new kozijnData()
            {
                requestID = CommonRequestId.StijlDoorgaand
            };
            MakeRequest(data);
        }
        /// <summary>
        /// Plaats stijl segment
        /// </summary>
        private void BtnPlaatStijlSegmentClick(object sender, RoutedEventArgs e)
        {
            // Carries only the StijlSegment id.
            kozijnData data = new kozijnData()
            {
                requestID = CommonRequestId.StijlSegment
            };
            MakeRequest(data);
        }
        /// <summary>
        /// Wis Stijlen, doorgaand en/of segment
        /// </summary>
        private void BtnWisStijlClick(object sender, RoutedEventArgs e)
        {
            // Carries only the StijlWissen id.
            kozijnData data = new kozijnData()
            {
                requestID = CommonRequestId.StijlWissen
            };
            MakeRequest(data);
        }

        private void BtnDeurmodelClick(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Plaats Curtainwall grid
        /// </summary>
        private void BtnCurtainGridClick(object sender, RoutedEventArgs e)
        {
            // Carries only the KozijnGrid id.
            kozijnData data = new kozijnData()
            {
                requestID = CommonRequestId.KozijnGrid
            };
            MakeRequest(data);
        }
        /// <summary>
        /// Plaatsg een kozijn
        /// </summary>
        private void BtnPlaatsKozijnClick(object sender, RoutedEventArgs e)
        {
            // The sizes come from the two editable combos' text here, without the 300 minimum that
            // the TextChanged handlers apply.
            double breedte = 800.0;
            double hoogte = 1200.0;
            double.TryParse(kozijnHoogte.Text, out hoogte);
            double.TryParse(kozijnBreedte.Text, out breedte);

            // Haal de kozijnstijl uit de combobox op
            var kozijnStijl = (kmCurtainWallStijlen.SelectedItem as ComboBoxItem).Tag as WallType;

            // The selected curtain wall type travels as wt together with the sizes; for example,
            // texts "1000" and "2400" give breedte 1000 and hoogte 2400.
            kozijnData data = new kozijnData()
            {
                requestID = CommonRequestId.PlaatsKozijn,
                kozijnHoogte = hoogte,
                kozijnBreedte = breedte,
                wt = kozijnStijl

            };
            MakeRequest(data);
        }

        /// <summary>
        /// Public so that VerversCurtainWallStijlen can detach and reattach it while it resets the
        /// selection.
        /// </summary>
        public void kmCurtainWallStijlen_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Tijdens het verversen van de combibox kunnen we niets
            //  doen
            if (kmCurtainWallStijlen.Items.Count == 0)
                return;

            // Each item's Tag holds the WallType set in VerversCurtainWallStijlen, so the type
            // object itself is sent as wt.
            var kozijnStijl = (kmCurtainWallStijlen.SelectedItem as ComboBoxItem).Tag as WallType;

            kozijnData data = new kozijnData()
            {
                requestID = CommonRequestId.KozijnStijl,
                wt = kozijnStijl
            };
            MakeRequest(data);
        }
        /// <summary>
        /// Naar help voor Ontwerpkozijnen
        /// </summary>
        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {

            ASDVRHelp.ToonHelp(24);

        }

        /// <summary>
        /// Wijzing in de deurhoogtecombo
        /// </summary>
        private void deurHoogteChanged(object sender, SelectionChangedEventArgs e)
        {
            // Both combos are read, so the request always carries width and height together.
            string b = string.Empty;
            // If this fires while the markup is still loading and a named field is not yet
            // assigned, that value stays empty, the parse below fails and no request is sent.
            if (DeurBreedte != null)
            {
                b = ((DeurBreedte.SelectedItem as ComboBoxItem).Content) as string;
            }

            string h = string.Empty;
            if (DeurHoogte != null)
            {
                h = ((DeurHoogte.SelectedItem as ComboBoxItem).Content) as string;
            }

            double B = 0;
            double H = 0;
            // Both texts must parse as numbers; for example, "930" and "2315" send 930 and 2315,
            // while an empty or non-numeric entry sends nothing.
            if (double.TryParse(b, out B) && double.TryParse(h, out H))
            {
                kozijnData data = new kozijnData
                {
                    requestID = CommonRequestId.KozijnBreedte,
                    kozijnBreedte = B,
                    kozijnHoogte = H
                };
                MakeRequest(data);
            }
        }

        /// <summary>
        /// wijzing in de deurbreedtecombo
        /// </summary>
        private void deurBreedteChanged(object sender, SelectionChangedEventArgs e)
        {
            // Reads and parses both combos the same way as deurHoogteChanged; only the request id
            // differs.
            string b = string.Empty;
            if (DeurBreedte != null)
            {
                b = ((DeurBreedte.SelectedItem as ComboBoxItem).Content) as string;
            }

            string h = string.Empty;
            if (DeurHoogte != null)
            {
                h = ((DeurHoogte.SelectedItem as ComboBoxItem).Content) as string;
            }

            double B = 0;
            double H = 0;
            if (double.TryParse(b, out B) && double.TryParse(h, out H))
            {
                kozijnData data = new kozijnData
                {
                    requestID = CommonRequestId.KozijnHoogte,
                    kozijnBreedte = B,
                    kozijnHoogte = H
                };
                MakeRequest(data);
            }
        }

        /// <summary>
        /// Rebuilds the curtain wall type combo from every curtain WallType in doc and tries to
        /// keep the earlier choice by name, because the items are new objects on every rebuild.
        /// </summary>
        public void VerversCurtainWallStijlen(Document doc)
        {
            if (doc != null)
            {
                var stijlen = new FilteredElementCollector(doc).OfClass(typeof(WallType)).Cast<WallType>()
                    .Where(c => c.Kind == WallKind.Curtain).ToList();
                // The old selection is saved before Clear removes the items.
                int index = kmCurtainWallStijlen.SelectedIndex;
                ComboBoxItem activeItem = null;
                if (0 <= index)
                {
                    activeItem = kmCurtainWallStijlen.Items[index] as ComboBoxItem;
                }

                // Clear raises SelectionChanged while the list is empty, and
                // kmCurtainWallStijlen_SelectionChanged ignores that through its Count check.
                kmCurtainWallStijlen.Items.Clear();
                foreach (var stijl in stijlen)
                {
                    ComboBoxItem cb = new ComboBoxItem
                    {
                        Content = stijl.Name,
                        Tag = stijl
                    };
                    kmCurtainWallStijlen.Items.Add(cb);
                }

                // Detached so that setting SelectedIndex below does not send a KozijnStijl request
                // for a refresh the user did not make.
                kmCurtainWallStijlen.SelectionChanged -= this.kmCurtainWallStijlen_SelectionChanged;
                if (index >= 0 && activeItem != null && 0 < kmCurtainWallStijlen.Items.Count)
                {
                    // checken of we hetzelfde item weer kunnen kiezen
                    index = 0;
                    // Example: with old choice "B" and new list A, C, B, there is no match at 0 or
                    // 1 and a match at 2, so index becomes 2; if nothing matches, index stays 0,
                    // the first type.
                    int newindex = 0;
                    foreach (ComboBoxItem item in kmCurtainWallStijlen.Items)
                    {
                        if (activeItem.Content.ToString() == item.Content.ToString())
                        {
                            index += newindex;
                            break;
                        }
                        newindex++;
                    }
                }
                else
                {
                    // With no earlier choice, the first type is selected.
                    index = 0;
                }

                kmCurtainWallStijlen.SelectedIndex = index;
                kmCurtainWallStijlen.SelectionChanged += this.kmCurtainWallStijlen_SelectionChanged;
            }
        }
        /// <summary>
        /// Combobox met typen/stijlen voor curtainwalls wordt bezocht
        /// Ververs de combobox met types op grond van een inmiddels mogelijk gewijzigde
        /// mogelijkheid .
        /// </summary>
        private void kmCurtainWallStijlen_DropDownOpened(object sender, EventArgs e)
        {
            // Refreshes on every open, so types added to or removed from the document since the
            // last open show up.
            VerversCurtainWallStijlen(m_Doc);
        }
        /// <summary>
        /// Plaats het gekozen sjabloon
        /// </summary>
        private void BtnPlaatsSjabloonClick(object sender, RoutedEventArgs e)
        {
            // An unsaved project stops here after the dialog; otherwise the selected type is sent
            // as wt with PlaatsSjabloon.
            if (false == CheckProjectOpgeslagen("om een sjabloon toe te passen."))
                return;
            // Haal de kozijnstijl uit de combobox op
            var kozijnStijl = (kmCurtainWallStijlen.SelectedItem as ComboBoxItem).Tag as WallType;

            kozijnData data = new kozijnData()
            {
                requestID = CommonRequestId.PlaatsSjabloon,
                wt = kozijnStijl

            };
            MakeRequest(data);
        }
    }
}
