/*
 * Keeps the docked navigator page's controls in step with the active Revit document and passes
 * user actions to Revit as requests. MakeRequest records a RequestId on m_Handler.Request, raises
 * the external event and disables the controls. WakeUp reads the document and handler state,
 * refreshes the list or tree of the current tab, and restores controls after a cancelled action.
 * Its finally block then re-enables the controls and records and raises a further request, CleanUp
 * unless a refresh or view change picked another. Flags such as VerversLijst,
 * ComboBoxSelectieZetten, gotoViewMod, LastStatus and CancelAction carry state between these
 * calls, and family documents get a smaller set of enabled tabs and controls.
 */
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using DB = Autodesk.Revit.DB;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ZenneZo;
using LanlaVo.Common;

#pragma warning disable 1591
namespace LanlaVo.Navigator.UI
{
    /// <summary>
    /// Interaction logic for DockPage.xaml
    /// </summary>
    public partial class DockPage : Page
    {
        #region Toggle buttons - enable falsed

        /// <summary>
        /// Sets the enabled state of the navigation controls as one group. Project-only controls
        /// (project labels, level buttons, phase radio buttons, perspective, 3D lock) also need a
        /// non-family document. MakeRequest calls this with false through DozeOff, and WakeUp calls
        /// it with true at the end of its finally block.
        /// </summary>
        private void EnableCommands(bool enabled)
        {
            // Despite its name, newDoc is true only for a valid family document, as
            // IsFamilyDocument decides; a null or invalid doc counts as a project.
            bool newDoc = IsFamilyDocument(doc);

            lblProjectNr.IsEnabled = enabled && !newDoc;
            lblProjectName.IsEnabled = enabled && !newDoc;
            ListBoxBouwlagen.IsEnabled = enabled;
            ListBox2.IsEnabled = enabled;
            ListBox3.IsEnabled = enabled;
            // An exception while toggling the tab lists is swallowed here, so the buttons and
            // checkboxes below are still updated.
            try
            {
                if (ListBoxTabellen != null)
                {
                    ListBoxTabellen.IsEnabled = enabled;
                }
                if (ListBoxAfdrukbladen != null)
                {
                    // The sheets list box is only toggled while it is visible, so a hidden list
                    // keeps whatever enabled state it had.
                    if (ListBoxAfdrukbladen.IsVisible)
                    {
                        ListBoxAfdrukbladen.IsEnabled = enabled;
                    }
                }
                if (TreeViewAfdrukbladen != null)
                {
                    TreeViewAfdrukbladen.IsEnabled = enabled;
                }
                if (ListBoxFamilies2D != null)
                {
                    ListBoxFamilies2D.IsEnabled = enabled;
                }
                if (ListBoxFamilies != null)
                {
                    ListBoxFamilies.IsEnabled = enabled;
                }
            }
            catch (Exception ex1)
            {
                string ss=ex1.Message;
            }

            btn3D.IsEnabled = enabled;
            btnPlg.IsEnabled = enabled;
            btnAanz.IsEnabled = enabled;
            btnDrsn.IsEnabled = enabled;
            // In the dark theme the detail button always stays enabled. Otherwise it follows the
            // same rule as the other project-only controls.
            btnDet.IsEnabled = true;
            if (!this.IsDarkTheme())
            {
                btnDet.IsEnabled = enabled && !newDoc;
            }

            btnNieuwBouwlaagBoven.IsEnabled = enabled && !newDoc;
            btnNieuwBouwlaagOnder.IsEnabled = enabled && !newDoc;
            // Each phase radio button also needs a phase with that name in the document, as
            // PhaseBeschikbaar reports, so a document without "Bestaand" never enables rbBestaand.
            rbBestaand.IsEnabled = enabled && ZenneZo.Phases.PhaseBeschikbaar("Bestaand", doc) && !newDoc;
            rbAangepast.IsEnabled = enabled && ZenneZo.Phases.PhaseBeschikbaar("Aangepast", doc) && !newDoc;
            rbNieuw.IsEnabled = enabled && ZenneZo.Phases.PhaseBeschikbaar("Nieuw", doc) && !newDoc;
            cbPerspectief.IsEnabled = enabled && !newDoc;
            // Stepping forward or back only makes sense with at least two views in the combo box;
            // with one or zero items both buttons stay disabled.
            btnVwHeen.IsEnabled = enabled && cboxViewName.Items.Count > 1;
            btnVwTerug.IsEnabled = enabled && cboxViewName.Items.Count > 1;
            lblViewCount.IsEnabled = enabled;
            cboxViewName.IsEnabled = enabled;
            cb3Dlocked.IsEnabled = enabled && !newDoc;
            // The 3D lock is unchecked on every call, including when the controls are re-enabled,
            // so any enable or disable clears it.
            cb3Dlocked.IsChecked = false;
            // ANDing with the checkbox's own current state means this method can only switch the
            // worksheet checkbox off, never on. WakeUp sets cbWerkblad.IsEnabled true for
            // non-detail views before it calls EnableCommands(true), and leaves it false for
            // detail views.
            cbWerkblad.IsEnabled = enabled && !newDoc && cbWerkblad.IsEnabled;
        }

        #endregion //Toggle buttons - enable falsed

        #region Request letter

        /// <summary>
        /// Queues a request for the external event handler and disables the page until the controls
        /// are enabled again, as WakeUp does at its end. Activating and _TrackMouseMove are raised
        /// first so the rest of the page can tell an action is in progress.
        /// </summary>
        private void MakeRequest(RequestId request)
        {
            _TrackMouseMove = true;
            Activating = true;
            
            // DoGetHandlers runs before m_Handler is used so that the request is recorded on the
            // current handler.
            DoGetHandlers();
            
            // The request is only recorded here; Raise on the Revit ExternalEvent asks Revit to
            // run the handler later, when the API may be used.
            m_Handler.Request.Make(request);
            if (!(m_ExEvent is null))
            {
                m_ExEvent.Raise();
            }
            // The controls are disabled after raising, so the user cannot start a second action
            // while the first is still queued.
            DozeOff();
        }

        /// <summary>
        /// Disables every navigation control by calling EnableCommands(false).
        /// </summary>
        private void DozeOff()
        {
            EnableCommands(false);
        }

        #endregion //Request

        #region Refresh

        /// <summary>
        /// Copies the project name and number into the two header labels, but only writes them when
        /// either differs from the label text. m_VerversProjInfo is reset at the end even when the
        /// document is null or invalid.
        /// </summary>
        public void VerversProjectInfo()
        {
            if ((!(doc is null)) && (doc.IsValidObject))
            {
                string lblnaam = string.Empty;
                string lblnummer = string.Empty;
                // The current label texts are read first so they can be compared with the document
                // values below.
                if (!(lblProjectNr.Text is null))
                {
                    lblnummer = lblProjectNr.Text.ToString();
                }
                if (!(lblProjectName.Text is null))
                {
                    lblnaam = lblProjectName.Text.ToString();
                }

                string naam = string.Empty;
                string nummer = string.Empty;
                try
                {
                    // A family document has no ProjectInformation, so the name becomes "Family "
                    // plus the document title and the number stays empty.
                    if (doc.ProjectInformation is null)
                    {
                        naam = "Family " + doc.Title;
                    }
                    else
                    {
                        naam = doc.ProjectInformation.Name;
                        nummer = doc.ProjectInformation.Number;
                    }
                    // The comparison uses the raw document values, while an empty value is shown
                    // as a placeholder. For example an empty number gives label text "<nummer - r.
                    // muisknop>", which differs from "", so the labels are rewritten on each call
                    // for such a project.
                    if ((lblnaam != naam) || (lblnummer != nummer))
                    {
                        // A blank or whitespace-only number shows the placeholder text; otherwise
                        // the trimmed number is shown.
                        if (string.IsNullOrEmpty(nummer.Trim()))
                        {
                            nummer = "<nummer - r. muisknop>";
                        }
                        else if (!string.IsNullOrEmpty(nummer.Trim()))
                        {
                            nummer = nummer.Trim();
                        }
                        lblProjectNr.Text = nummer;

                        if (string.IsNullOrEmpty(naam.Trim()))
                        {
                            naam = "<project - r. muisknop>";
                        }
                        lblProjectName.Text = naam;
                    }
                }
                catch (Exception ex1)
                {
                    string ss = ex1.Message;
                }
            }
            // The flag is cleared here. WakeUp tests it before calling this method to decide on
            // the ProjectInfoVerversen request.
            m_VerversProjInfo = false;
        }

        #endregion //Ververs

        #region Get level index  (closest to zero)

        /// <summary>
        /// Returns the position in m_Handler.ViewLijst.Levels of the level whose elevation is
        /// nearest to peilmaat. The result is 0 when the handler, the list or its levels are
        /// missing, or the list is empty.
        /// </summary>
        private int BouwlaagDichtBijPeil(double peilmaat = 0)
        {
            int index = 0;
            // The starting bound is 100000 minus peilmaat, and a level only wins with a distance
            // strictly below it. If every level is at least that far away, index stays 0.
            double min = 100000 - peilmaat;
            int i = 0;
            if (!(m_Handler is null))
            {
                if ((!(m_Handler.ViewLijst is null)) && (!(m_Handler.ViewLijst.Levels is null)))
                {
                    foreach (ViewCommon.LevelRecord level in m_Handler.ViewLijst.Levels)
                    {
                        double hoogte = level.LevelElevation;
                        // Strict less-than keeps the first of equally close levels. With peilmaat
                        // 0 and elevations -3, 0.5, 2 the distances are 3, 0.5 and 2, so index 1
                        // is returned.
                        if (Math.Abs(hoogte - peilmaat) < min)
                        {
                            min = Math.Abs(hoogte - peilmaat);
                            index = i;
                        }
                        i += 1;
                    }
                }
            }
            return index;
        }

        /// <summary>
        /// Returns the project elevation of the plan's associated level, in Revit internal units.
        /// It returns 0 when the view or document is missing or invalid, when the view has no
        /// GenLevel, or when reading it throws, so the result cannot tell those cases from a level
        /// at elevation 0.
        /// </summary>
        private double GetLevelElevation(ViewPlan view)
        {
            double elevation = 0;
            if ((!(view is null)) && (!(doc is null)) && (doc.IsValidObject))
            {
                try
                {
                    DB.Level lvl = view.GenLevel;
                    if (!(lvl is null))
                    {
                        elevation = lvl.ProjectElevation;
                    }
                }
                catch (Exception)
                {
                }
            }
            return elevation;
        }

        /// <summary>
        /// Decides whether a view is in worksheet mode. The view named "{3D}" takes its state from
        /// the cbWerkblad checkbox; every other view is checked by ViewCommon.IsWorkView. A null
        /// view gives false.
        /// </summary>
        private bool IsWorkView(View view)
        {
            bool isChecked = false;
            if (!(view is null))
            {
                if (view.getViewName() == "{3D}")
                {
                    isChecked = cbWerkblad.IsChecked.Value;
                }
                else
                {
                    isChecked = ViewCommon.IsWorkView(view);
                }
            }
            return isChecked;
        }

        #endregion //Get level index

        /// <summary>
        /// Checks the radio button in lbPhases whose Tag matches the handler's active phase name
        /// and reports whether one was found. Items that are not RadioButtons are skipped, and only
        /// the first match is checked.
        /// </summary>
        private bool CheckRadioButtonsProjectFases()
        {
            bool faseGevonden = false;
            string fase = m_Handler.ActieveFaseNaam.ToUpper();
            // The NLRS prefix is removed only when something follows it. A name that is exactly
            // the prefix stays as it is, so it can still match a tag that is exactly the prefix.
            if (fase.StartsWith(NLRS) && fase.Length > NLRS.Length)
            {
                fase = fase.Remove(0, NLRS.Length);
            }
            foreach (object ctrl in lbPhases.Items)
            {
                RadioButton rb = ctrl as RadioButton;
                if (!(rb is null))
                {
                    // Tags get the same uppercase conversion and prefix removal as the phase name,
                    // so a name with the prefix matches a tag with or without it.
                    string rbfase = rb.Tag.ToString().ToUpper();
                    if (rbfase.StartsWith(NLRS) && rbfase.Length > NLRS.Length)
                    {
                        rbfase = rbfase.Remove(0, NLRS.Length);
                    }
                    // Both sides are already uppercase, so the ignore-case comparison only adds
                    // culture-aware matching.
                    if (string.Equals(rbfase, fase, StringComparison.CurrentCultureIgnoreCase))
                    {
                        rb.IsChecked = true;
                        faseGevonden = true;
                        break;
                    }
                }
            }
            return faseGevonden;
        }

        // ----------------------------------------------------------------------
        // Hoofdroutine Wakeup
        //
        public void WakeUp(bool LijstVerversen = false
            , bool ProjInfoVerversen = false, bool FamLijstVerversen = false)
        {
            // Brings the page up to date with the active document. It moves the phase dialog state
            // into the handler, refreshes project info, rebuilds the list of the current tab when
            // VerversLijst is set, and undoes control changes when CancelAction is set. Its
            // finally block always resets the per-cycle flags, re-enables the controls and records
            // and raises a request. The optional flags ask for a tab-list refresh, a project-info
            // refresh and a rebuild of the families list.
            Activating = true;
            _TrackMouseMove = true;
            // CleanUp is the default request raised at the end. Only a project-info refresh or a
            // changed view name with m_FilterGewijzigd set replaces it.
            RequestId request = RequestId.CleanUp;

            // Whatever branch is taken, lastDocumentName ends equal to the active document's
            // PathName.
            if ((lastDocumentName == "<leeg>") ||
                (lastDocumentName != ApplicationCommand.thisApp.doc.PathName))
            {
                lastDocumentName = ApplicationCommand.thisApp.doc.PathName;
            }

            View view = null;
            bool famDoc = IsFamilyDocument(ApplicationCommand.thisApp.doc);
            // This flag lets SchakelProjecfaseDialoogInstelling run at most once per call, and
            // never for a family document; each block below clears it after use.
            bool bWisselPhaseSwitchDialog = !famDoc;

            // The active view's phase is only taken over for model views. Sheets, legends,
            // drafting views, renderings and schedules leave the handler's phase as it was.
            if (LijstVerversen && (!(doc is null)) && (doc.IsValidObject))
            // LijstVerversen == true     simpel tabblad wisselen geen actie van de Revit gebruiker
            {
                if (bWisselPhaseSwitchDialog)
                {
                    SchakelProjecfaseDialoogInstelling();
                }
                bWisselPhaseSwitchDialog = false;

                view = doc.ActiveView;

                if ((!(view is null)) && view.ViewType != ViewType.DrawingSheet && view.ViewType != ViewType.Legend &&
                    view.ViewType != ViewType.DraftingView && view.ViewType != ViewType.Rendering &&
                    view.ViewType != ViewType.Schedule)
                {
                    // dialog is na switchdialog settting gevuld
                    m_Handler.ActieveFase = m_Handler.DialogFase;
                    // A phase whose status is none of Nieuw, Aangepast or Bestaand is passed to
                    // UpdateProjectfaseDialoogInstellingDoorNieuweFaseInActieveView; an empty
                    // phase name skips this.
                    Phases.PhaseStates phase = ZenneZo.Phases.PhaseStatus(m_Handler.ActieveFaseNaam);
                    if (!string.IsNullOrEmpty(m_Handler.ActieveFaseNaam) && (phase != Phases.PhaseStates.Nieuw
                        && phase != Phases.PhaseStates.Aangepast && phase != Phases.PhaseStates.Bestaand))
                    {
                        // wissel naar de fase van de ActieveView
                        UpdateProjectfaseDialoogInstellingDoorNieuweFaseInActieveView(m_Handler.ActieveFaseNaam);
                    }
                }
                // Setting VerversLijst makes the try block below rebuild the list of the current
                // tab.
                VerversLijst = true;
            }
            if (ProjInfoVerversen || m_VerversProjInfo)
            {
                if (bWisselPhaseSwitchDialog)
                {
                    SchakelProjecfaseDialoogInstelling();
                }
                bWisselPhaseSwitchDialog = false;
                // m_VerversProjInfo must be tested before VerversProjectInfo runs below, because
                // that method clears it.
                if (m_VerversProjInfo)
                {
                    request = RequestId.ProjectInfoVerversen;
                }
            }

            VerversProjectInfo();

            // Clearing the list of the active families tab makes it empty, and the Families case
            // below refills it when its list is empty.
            if (FamLijstVerversen)
            {
                if (FamiliesActiveTabIs2D)
                {
                    ListBoxFamilies2D.Items.Clear();
                }
                else
                {
                    ListBoxFamilies.Items.Clear();
                }
            }

            // (re)enabled when active document is changed
            TabIndeling();
            // A family document always shows the first tab in Views mode. For a project,
            // DialogFase is cleared here, after it was copied into ActieveFase above.
            if (famDoc)
            {
                tabControl.SelectedIndex = 0;
                m_TabbladStatus = Tabbladstatus.Views;
            }
            else
            {
                m_Handler.DialogFase = null;
            }

            // The finally block runs on every exit, including the early return after a list
            // rebuild.
            try
            {
                // are not refreshed when modeless form is closing
                if (VerversLijst)
                {
                    switch (m_TabbladStatus)
                    {
                        case Tabbladstatus.Views:
                            view = doc.ActiveView;
                            // get the actual view setting
                            if (gotoViewMod == ViewModi.None)
                            {
                                // When no view mode is pending, the current mode is read from the
                                // document without a specific view.
                                gotoViewMod = GetViewModus(doc, null);
                            }

                            // check werkblad modus van de view
                            bool bWerkblad = false;
                            // Worksheet state is only read for project documents; in a family
                            // document bWerkblad stays false.
                            if (!doc.IsFamilyDocument && !(view is null))
                            {
                                bWerkblad = this.IsWorkView(view);
                            }

                            // With CancelAction set, the control that the user last changed, named
                            // by LastStatus, is put back. A cancelled view-mode button also clears
                            // gotoViewMod, so the mode is read again from the view further down.
                            if (CancelAction)
                                // cancel t.a.v. gebruiker beweging met het manipuleren van navigatie
                            {
                                if (LastStatus == LastStatusId.btn3DActive)
                                {
                                    btn3D.IsChecked = true; // reset button controls
                                    gotoViewMod = ViewModi.None;
                                }
                                if (LastStatus == LastStatusId.btnPlgrActive)
                                {
                                    btnPlg.IsChecked = true; // reset button controls
                                    gotoViewMod = ViewModi.None;
                                }
                                if (LastStatus == LastStatusId.btnAanzActive)
                                {
                                    btnAanz.IsChecked = true; // reset button controls
                                    gotoViewMod = ViewModi.None;
                                }
                                if (LastStatus == LastStatusId.btnDrsnActive)
                                {
                                    btnDrsn.IsChecked = true; // reset button controls
                                    gotoViewMod = ViewModi.None;
                                }
                                if (LastStatus == LastStatusId.btnDetActive)
                                {
                                    btnDet.IsChecked = true; // reset button controls
                                    gotoViewMod = ViewModi.None;
                                }
                                // For a cancelled phase choice, the active phase is taken back
                                // from the view and the matching radio button is checked again. A
                                // user phase is looked up in lbPhases.
                                if (LastStatus == LastStatusId.rbBestaandActive ||
                                    LastStatus == LastStatusId.rbAangepastActive ||
                                    LastStatus == LastStatusId.rbNieuwActive ||
                                    LastStatus == LastStatusId.rbUserActive)
                                    // geen rb fasen werkblad tbv aanroep dialoog
                                {
                                    // current view is active
                                    m_Handler.ActieveFase = ViewCommon.GetViewPhaseId(doc, view);
                                    if (LastStatus == LastStatusId.rbBestaandActive)
                                        rbBestaand.IsChecked = true;
                                    if (LastStatus == LastStatusId.rbAangepastActive)
                                        rbAangepast.IsChecked = true; // reset button controls
                                    if (LastStatus == LastStatusId.rbNieuwActive)
                                        rbNieuw.IsChecked = true; // reset button controls

                                    if (LastStatus == LastStatusId.rbUserActive)
                                    {
                                        CheckRadioButtonsProjectFases();
                                    }
                                }

                                // A cancelled worksheet switch sets the handler mode and checkbox
                                // to the value named by LastStatus.
                                if (LastStatus == LastStatusId.cbWerkbladAan ||
                                    LastStatus == LastStatusId.cbWerkbladUit)
                                {
                                    if (LastStatus == LastStatusId.cbWerkbladAan)
                                    {
                                        m_Handler.WerkbladMode = true;
                                        cbWerkblad.IsChecked = true; // reset button controls
                                    }
                                    if (LastStatus == LastStatusId.cbWerkbladUit)
                                    {
                                        m_Handler.WerkbladMode = false;
                                        cbWerkblad.IsChecked = false; // reset button controls
                                    }
                                }
                                // A cancelled level choice restores the stored level index. Only a
                                // non-negative index is mapped to a list box position, so -1
                                // leaves the selection alone.
                                if (LastStatus == LastStatusId.lbBouwlagen)
                                {
                                    m_Handler.ActieveBouwlaagIndx = lastBouwlaagActive;
                                    if (m_Handler.ActieveBouwlaagIndx >= 0)
                                    {
                                        ListBoxBouwlagen.SelectedIndex=BouwlaagIndxNaarListBoxBouwlagenIndex(m_Handler.ActieveBouwlaagIndx) ;
                                    }
                                }
                            }
                            else
                            {
                                // Without a cancel, the worksheet mode and checkbox follow the
                                // state of the active view.
                                m_Handler.WerkbladMode = bWerkblad;
                                cbWerkblad.IsChecked = bWerkblad; // reset button controls
                            }

                            // bij aanpassing van de project fase dialoog model dwz connectivity Revit model en dialoog model
                            if (doc != null && !famDoc)
                            {
                                // When no phase was chosen earlier in this call, the phase comes
                                // from the active view.
                                if (m_Handler.ActieveFase == null)
                                {
                                    m_Handler.ActieveFase = ViewCommon.GetViewPhaseId(doc, view);
                                }

                                // At most one of the three radio buttons ends up checked. A phase
                                // with another status unchecks all three, and lbPhases can then
                                // show it below.
                                Phases.PhaseStates PhaseState = ZenneZo.Phases.PhaseStatus(doc, m_Handler.ActieveFase);
                                {
                                    try
                                    {
                                        rbNieuw.IsChecked = PhaseState == Phases.PhaseStates.Nieuw;
                                        rbAangepast.IsChecked = PhaseState == Phases.PhaseStates.Aangepast;
                                        rbBestaand.IsChecked = PhaseState == Phases.PhaseStates.Bestaand;
                                    }
                                    catch (Exception ex1)
                                    {
                                        string ss = ex1.Message;
                                    }
                                }

                                if (lbPhases.IsVisible && m_Handler.ActieveFase != null)
                                {
                                    CheckRadioButtonsProjectFases();
                                }

                                // The row is grown only once. The flag is cleared only when
                                // lbPhases is visible, so the sizing is tried again on later calls
                                // until the list is shown.
                                if (ZetHoogteProjectFasesRow)
                                {
                                    if (lbPhases.IsVisible)
                                    {
                                        double d = 0;
                                        if (cboxFilt1.IsVisible)
                                        {
                                            d = d + cboxFilt1.Height;
                                        }
                                        if (cboxFilt2.IsVisible)
                                        {
                                            d = d + cboxFilt2.Height;
                                        }
                                        int extrahoogte = Convert.ToInt32(d);
                                        int ritehoogte = 200 + extrahoogte;

                                        // The computed height is never below 200 plus the filter
                                        // heights. With both filters hidden and 6 phases it is 135
                                        // + 20 + 120 = 275. With 2 phases 135 + 20 + 40 = 195 is
                                        // raised to 200.
                                        ritehoogte = 135 + extrahoogte + 20 + (lbPhases.Items.Count * 20);
                                        if (ritehoogte < 200 + extrahoogte)
                                        {
                                            ritehoogte = 200 + extrahoogte;
                                        }

                                        // The row only grows: a row already taller than the
                                        // computed height keeps its size.
                                        if (RowViewknoppen.Height.Value < ritehoogte)
                                        {
                                            RowViewknoppen.Height = new GridLength(ritehoogte);
                                        }
                                        ZetHoogteProjectFasesRow = false;
                                    }
                                }
                            }

                            // A pending mode from a button press takes priority. Otherwise the
                            // mode is read from the active view.
                            ViewModi viewMode = gotoViewMod;
                            if (viewMode == ViewModi.None)
                            {
                                // middels clear filters -> rbPlan->Plan (active view blijft perspectief)
                                viewMode = GetViewModus(ApplicationCommand.thisApp.doc, view);
                            }
                            // When the mode is still unknown, the handlers are fetched again and
                            // the mode is read once more.
                            if (viewMode == ViewModi.None)
                                // middels clear filters -> rbPlan->Plan (active view blijft perspectief)
                            {
                                DoGetHandlers();
                                viewMode = GetViewModus(ApplicationCommand.thisApp.doc, view);
                            }

                            // Worksheet mode is not offered for detail views. For other views the
                            // checkbox is enabled here, because EnableCommands can only turn it
                            // off.
                            if (viewMode == ViewModi.Deta)
                            {
                                cbWerkblad.IsEnabled = false;
                                cbWerkblad.IsChecked = false;
                            }
                            else
                            {
                                cbWerkblad.IsEnabled = true;
                            }

                            ResetBouwlagenListBox(view, viewMode, out int lijstIndx);

                            // Ook als isenabled = false

                            if (cboxViewName.IsVisible)
                            {
                                // Het active Revit document en de lokale cache zijn hier gelijk
                                // ComboBoxSelectieZetten == true -> op return van CancelMouseUp en Focus in de lijst heeft de gebruiker de viewname gekozen
                                if (ComboBoxSelectieZetten)
                                {
                                    // View item uit lijst zetten (rekening houdend met, indien geschikt de beWindow mode 'follows active view')
                                    // Resultaat: de lijst toont active view - wel of niet parent view indien window mode 'follow
                                    // ActieveView aanpassen -> {laatste (ingedrukt) keuze werkt eventueel op view}
                                    // zoeken de actieve view
                                    View viewLijst = m_Handler.ActieveView;
                                    // When the handler names an active view, the combo box item
                                    // whose tag matches it is selected and the handler's view is
                                    // cleared. Otherwise the item whose tag number equals
                                    // ViewLijst.ToonViewIndex is selected, with a negative index
                                    // treated as 0.
                                    if (!(viewLijst is null) && viewLijst.IsValidObject)
                                    {
                                        int i = 0;
                                        foreach (ComboBoxItem c in cboxViewName.Items)
                                        {
                                            string tag = string.Empty;
                                            // InqTagView takes the view by ref. The loop stops at
                                            // the first matching item, so i is the index of that
                                            // item.
                                            if (viewtag.InqTagView(c.Tag, ref viewLijst))
                                            {
                                                cboxViewName.SelectedIndex = i;
                                                // Actuele view op the revit 'Project Browser'
                                                m_Handler.ActieveView = null;
                                                break;
                                            }
                                            i += 1;
                                        }
                                    }
                                    else
                                    {
                                        // active view is not present in project browser ; DW wintop-dialoog view onbekend
                                        int ActieveViewindex = m_Handler.ViewLijst.ToonViewIndex;
                                        if (ActieveViewindex < 0)
                                        {
                                            ActieveViewindex = 0;
                                        }

                                        // Het combobox schakelen op de actieve tekening van de dialoog (activated view)
                                        int i = 0;
                                        foreach (ComboBoxItem c in cboxViewName.Items)
                                        {
                                            int indx = 0;
                                            string tag = string.Empty;
                                            if (viewtag.InqTagNumber(c.Tag, ref indx, ref tag))
                                            {
                                                if (ActieveViewindex == indx)
                                                {
                                                    cboxViewName.SelectedIndex = i;
                                                    break;
                                                }
                                            }
                                            i += 1;
                                        }
                                    }
                                    // de keuze staat nu in de combobox
                                    ComboBoxSelectieZetten = false;
                                }

                                // View count bijwerken
                                if (lblViewCount.IsVisible)
                                {
                                    // The counter is 1-based. Item 3 of 7 plan views reads
                                    // "Plattegrond (3/7)"; with no selection the index is -1 and
                                    // the label reads "(0/7)".
                                    int Indx = cboxViewName.SelectedIndex + 1;
                                    string StrIndx = Indx.ToString();
                                    string viewCount = cboxViewName.Items.Count.ToString();
                                    if (viewMode == ViewModi.Plan)
                                    {
                                        lblViewCount.Content = $"Plattegrond ({StrIndx}/{viewCount})";
                                    }
                                    else if (viewMode == ViewModi.Elev)
                                    {
                                        lblViewCount.Content = $"Aanzicht ({StrIndx}/{viewCount})";
                                    }
                                    else if (viewMode == ViewModi.Sect)
                                    {
                                        lblViewCount.Content = $"Doorsnede ({StrIndx}/{viewCount})";
                                    }
                                    else if (viewMode == ViewModi.Deta)
                                    {
                                        lblViewCount.Content = $"Detail ({StrIndx}/{viewCount})";
                                    }
                                    else
                                    {
                                        // Perspective, None and any mode not listed above are
                                        // counted as 3D.
                                        lblViewCount.Content = $"3D ({StrIndx}/{viewCount})";
                                    }
                                }
                            }
                            // Sheets get no tooltip; every other non-null view gets its tooltip
                            // copied into the combo box.
                            if (!(view is null) && view.ViewType != ViewType.DrawingSheet)
                            {
                                GetToolTipNaarComboBox(cboxViewName, view);
                            }
                            // The combo box text is stored as the active view name for the current
                            // mode. A show request is only issued when that name changed and
                            // m_FilterGewijzigd is set; it then replaces the CleanUp or
                            // ProjectInfoVerversen request.
                            if (viewMode == ViewModi.None || viewMode == ViewModi.Persp)
                            {
                                if (m_Handler.Actieve3D != cboxViewName.Text)
                                {
                                    m_Handler.Actieve3D = cboxViewName.Text;
                                    if (m_FilterGewijzigd)  // gekozen hierui: voorkomme gelijktijdig bedienen twee structuurbomen
                                    {
                                        request = RequestId.Toon3DView;
                                    }
                                }
                            }
                            else if (viewMode == ViewModi.Elev)
                            {
                                if (m_Handler.ActieveAanzicht != cboxViewName.Text)
                                {
                                    m_Handler.ActieveAanzicht = cboxViewName.Text;
                                    if (m_FilterGewijzigd)  // gekozen hierui: voorkomme gelijktijdig bedienen twee structuurbomen
                                    {
                                        request = RequestId.ToonAanzicht;
                                    }
                                }
                            }
                            else if (viewMode == ViewModi.Sect)
                            {
                                if (m_Handler.ActieveDoorsnede != cboxViewName.Text)
                                {
                                    m_Handler.ActieveDoorsnede = cboxViewName.Text;
                                    if (m_FilterGewijzigd)
                                    {
                                        request = RequestId.ToonDoorsnede;
                                    }
                                }
                            }
                            else if (viewMode == ViewModi.Deta)
                            {
                                // Detail views always store the name and never issue a request.
                                m_Handler.ActieveDetail = cboxViewName.Text;
                                // Geen detail listview, dus geen: (m_FilterGewijzigd)
                            }
                            else
                            {
                                if (m_Handler.ActievePlattegrond != cboxViewName.Text)
                                {
                                    m_Handler.ActievePlattegrond = cboxViewName.Text;
                                    if (m_FilterGewijzigd)
                                    {
                                        request = RequestId.ToonPlattegrond;
                                    }
                                }
                            }
                            // The filter flag is used by one refresh only.
                            m_FilterGewijzigd = false;
                            // The elevation and section lists are rebuilt only while visible; a
                            // hidden list keeps its old items until it is visible during a
                            // refresh.
                            if (ListBox2.IsVisible)
                            {
                                ListBox2.Items.Clear();
                                GetAanzichtenNaarListBox(ListBox2);
                            }

                            if (ListBox3.IsVisible)
                            {
                                ListBox3.Items.Clear();
                                GetDoorsnedenNaarListBox(ListBox3);
                            }
                            break;

                        case Tabbladstatus.Tabellen:
                            // The schedules list is refilled only when visible. The tree counter
                            // is reset before the schedules tree is refilled, and the tree is
                            // refilled on every refresh.
                            if (ListBoxTabellen.IsVisible)
                            {
                                ListBoxTabellen.Items.Clear();
                                GetTabellenNaarListBox(ListBoxTabellen);
                               
                            }
                            if (tvSchedules != null)
                            {
                                tvSchedules.ResetTreeViewItemCounter();
                            }
                            GetTabellenNaarTreeView(TreeViewTabellen);
                            break;

                        case Tabbladstatus.Afdrukbladen:
                            // The sheets list is refilled only when visible. Both trees, sheets
                            // and views without a sheet, are refilled on every refresh.
                            if (ListBoxAfdrukbladen.IsVisible)
                            {
                                ListBoxAfdrukbladen.Items.Clear();
                                GetAfdrukbladenNaarListBox(ListBoxAfdrukbladen);
                            }
                            GetAfdrukbladenNaarTreeView(TreeViewAfdrukbladen);
                            GetViewsZonderSheetNaarTreeView(TreeViewViewsZonderSheets);

                            break;

                        case Tabbladstatus.Groepen:
                            // Groups are shown either in the list box or in the tree, so only the
                            // visible one is refilled.
                            if (ListBoxGroups.IsVisible)
                            {
                                ListBoxGroups.Items.Clear();
                                GetGroupsNaarListBox(ListBoxGroups);
                            }
                            else
                            {
                                GetGroepenNaarTreeView(TreeViewGroups);
                            }

                            break;

                        case Tabbladstatus.Families:
                            // Only the list of the active families tab is shown. Its items are
                            // reloaded only when it is empty or FamLijstVerversen is set, so
                            // switching tabs keeps loaded lists.
                            if (FamiliesActiveTabIs2D)
                            {
                                ListBoxFamilies2D.Visibility = Visibility.Visible;
                                ListBoxFamilies.Visibility = Visibility.Hidden;
                            }
                            else
                            {
                                ListBoxFamilies2D.Visibility = Visibility.Hidden;
                                ListBoxFamilies.Visibility = Visibility.Visible;
                            }

                            if (FamiliesActiveTabIs2D)
                            {
                                if (ListBoxFamilies2D.Items.Count == 0 | FamLijstVerversen)
                                {
                                    ListBoxFamilies2D.Items.Clear();
                                    string tab = FamiliesActiveTab;
                                    GetFamiliesNaarListBox(ListBoxFamilies2D, tab);
                                }
                            }
                            else
                            {
                                if (ListBoxFamilies.Items.Count == 0 | FamLijstVerversen)
                                {
                                    ListBoxFamilies.Items.Clear();
                                    // Rebuilding the model families list also empties the 2D list,
                                    // so a later switch to the 2D tab reloads it through the
                                    // empty-list check.
                                    ListBoxFamilies2D.Items.Clear();
                                    string tab = FamiliesActiveTab;
                                    GetFamiliesNaarListBox(ListBoxFamilies, tab);
                                }
                            }
                            break;

                        case Tabbladstatus.None:
                            break;
                    }

                    // VerversLijst is cleared after one rebuild. The return still runs the finally
                    // block.
                    VerversLijst = false;
                    return;
                }
                else if (m_TabbladStatus == Tabbladstatus.Afdrukbladen)
                {
                    // Without a list refresh, the sheets and schedules tabs only get
                    // ZetAfdrukbladenTreeViewOpmaak2 or ZetTabellenTreeViewOpmaak2 run on their
                    // trees; their items are not reloaded.
                    ZetAfdrukbladenTreeViewOpmaak2(TreeViewAfdrukbladen,tvAfdrukbladen);
                }
                else if (m_TabbladStatus == Tabbladstatus.Tabellen)
                {
                    ZetTabellenTreeViewOpmaak2(TreeViewTabellen,tvSchedules);
                }
            }
            finally
            {
                // These flags are set back to true on every call, so the next refresh reloads
                // filters and the combo box and sets its selection again.
                VerversFilters = true;
                VerversComboBox = true;
                ComboBoxSelectieZetten = true;
                // The 3D box refresh is skipped while a view mode is still pending, but the flag
                // is cleared in both cases.
                if (m_VerversKijkdoos)
                {
                    if (gotoViewMod == ViewModi.None)
                    {
                        Ververs3DKijkdoos(ListBoxBouwlagen, "Level");
                    }
                    m_VerversKijkdoos = false;
                }

                // A pending mode becomes the current mode and is then cleared, so the next call
                // starts with no pending mode.
                if (gotoViewMod != ViewModi.None)
                {
                    currentViewMod = gotoViewMod;
                }
                gotoViewMod = ViewModi.None;

                // The cancel state, the view-list switch and the shown view are reset here, so the
                // next call does not undo this call's changes.
                LastStatus = LastStatusId.None;
                if (!(m_Handler.ViewLijst is null))
                {
                    m_Handler.ViewLijst.ViewLijstWisseling = false;
                    m_Handler.ViewLijst.ToonView = null;
                }
                // The checkbox was just unchecked, so ThreeDLockedMode always ends false here.
                cb3Dlocked.IsChecked = false;

                if (!(cb3Dlocked.IsChecked is null))
                {
                    m_Handler.ThreeDLockedMode = (bool)(cb3Dlocked.IsChecked);
                }

                CancelAction = false;
                // This re-enables the controls that MakeRequest disabled through DozeOff.
                EnableCommands(true);
                CancelMouseUp = false;

                // Every WakeUp call ends by recording a request and raising the external event,
                // with CleanUp when nothing else was chosen.
                m_Handler.Request.Make(request);
                
                if (!(m_ExEvent is null))
                {
                    m_ExEvent.Raise();
                }
                // Activating is cleared last, after the request is raised.
                Activating = false;
            }
        }

        #region Tabblad indeling

        /// <summary>
        /// Returns true only for a non-null, valid family document; a null or invalid document
        /// counts as a project.
        /// </summary>
        private bool IsFamilyDocument(Document document)
        {
            bool newDoc = false;
            if ((!(document is null)) && (document.IsValidObject))
            {
                if (document.IsFamilyDocument)
                {
                    newDoc = true;
                }
            }
            return newDoc;
        }

        /// <summary>
        /// The Views tab stays enabled for every document and is selected for a family document.
        /// The schedules, sheets, families and groups tabs are enabled only for a project.
        /// </summary>
        private void TabIndeling()
        {
            bool newDoc = this.IsFamilyDocument(doc);
            tabitemViews.IsEnabled = true;
            if (newDoc)
            {
                tabitemViews.IsSelected=true;
            }
            tabitemTabellen.IsEnabled = !newDoc;
            tabitemAfdrukken.IsEnabled = !newDoc;
            tabitemFamilies.IsEnabled = !newDoc;
            tabitemGroups.IsEnabled = !newDoc;
        }

        #endregion //Tabblad indeling

        /// <summary>
        /// Compares two list boxes item by item using ToString. The first pass returns false when
        /// the destination is shorter or an item at the same position differs; the second pass
        /// walks the destination against the source.
        /// </summary>
        private bool LijstenGelijk(ListBox source, ListBox destination)
        {
            int i = 0;
            foreach (ListBoxItem lbi in source.Items)
            {
                // Running out of destination items while the source still has items means the
                // lists differ.
                if (i >= destination.Items.Count)
                {
                    return false;
                }
                if (destination.Items[i].ToString() != lbi.ToString())
                {
                    return false;
                }
                i += 1;
            }

            // Exceptions in the second pass are swallowed, and the method then falls through to
            // return true.
            try
            {
                int i1 = 0;
                foreach (ListBoxItem lbi in destination.Items)
                {
                    if (i1 > i)
                    {
                        return false;
                    }
                    if (source.Items[i1].ToString() != lbi.ToString())
                    {
                        return false;
                    }
                    i1 += 1;
                }
            }
            catch (Exception ex1)
            {
                string ss=ex1.Message;
            }
            return true;
        }

        /// <summary>
        /// Clears the destination and fills it with the items of the source. Each ListBoxItem
        /// from the source is added as a new item with the same content, tag and tooltip.
        /// </summary>
        private void CopyListBoxItems(ListBox source, ListBox destination)
        {
            destination.Items.Clear();
            foreach (ListBoxItem lbi in source.Items)
            {
                // A new ListBoxItem is made for each source item because a WPF element can have
                // only one logical parent; adding the source item itself to the destination would
                // fail.
                ListBoxItem li = new ListBoxItem();
                li.Content = lbi.Content;
                li.Tag = lbi.Tag;
                li.ToolTip = lbi.ToolTip;
                destination.Items.Add(li);
            }
        }
    }
}

#pragma warning restore 1591
