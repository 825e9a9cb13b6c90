/*
 * Drives the dock page's view navigation. The 3D, plan, elevation and section buttons, the back
 * and forward buttons, the view-name combobox, the storey list and the schedule and sheet lists
 * each update shared page and m_Handler state, then post a RequestId through MakeRequest. Each
 * view button finds the active view's mode with GetViewModus, refills cboxViewName for its view
 * kind and picks an index with SetViewIndx, which steps to the next or previous entry when the
 * button is pressed again in the same mode. StapHeen and WisselViewIndx shape one SetViewIndx call
 * and are set back to true afterwards, so the back and forward buttons and combobox picks set them
 * just before calling a button handler. Activating is set before the combobox selection is changed
 * in code, and while it is true cboxViewName_SelectionChanged and SetViewIndx skip their work.
 */
namespace LanlaVo.Navigator.UI
{
    #region APPLICATIES NAMESPACES
    using Microsoft.Win32;
    using System;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using SharedParameters;
    using ZenneZo;
    using DhRevitCommon.DATA;
    using DhRevitCommon.DATA.Info;
    using DhRevitCommon.DATA.Output;
    using ZenneZo.UI;
    using LanlaVo.Auth;
    using Autodesk.Revit.DB;
    using Autodesk.Revit.DB.Structure;
    using Autodesk.Revit.UI;
    using Autodesk.Revit.UI.Selection;
    using static ViewCommon;
    using ComboBox = System.Windows.Controls.ComboBox;
    using ContextMenu = System.Windows.Controls.ContextMenu;
    #endregion

    public partial class DockPage : Page
    {
        /// <summary>
        /// Switches to a 3D view. With Ctrl held, the index restarts, the combobox item's view
        /// becomes the view to show and 3D locked mode is switched on. If the Revit selection then
        /// holds any valid element, the Toon3DMetKijkdoosOpSelectie request is posted instead of
        /// Toon3DView.
        /// </summary>
        private void btn3D_Click(object sender, RoutedEventArgs e)
        {
            bool ControlDown = IsControlDown();
            if (e != null)
            {
                e.Handled = true;
            }
            btnViewToLastStatus();
            DockPage.ViewModi currentViewmod = GetViewModus(doc);
            // A perspective or unrecognised active view counts as 3D here, so pressing the 3D
            // button from either one is treated like a repeat press.
            if (currentViewmod == DockPage.ViewModi.None || currentViewmod == DockPage.ViewModi.Persp)
            {
                currentViewmod = DockPage.ViewModi.ThreeD;
            }
            // gotoViewMod first holds the mode being left. VolgendeView is computed from it before
            // it is overwritten with ThreeD.
            gotoViewMod = currentViewmod;
            m_Handler.ActieveBouwlaagIndx = ListBoxBouwlagenIndexNaarBouwlaagIndx(ListBoxBouwlagen.SelectedIndex);
            m_TabbladStatus = Tabbladstatus.Views;
            VerversLijst = true;
            m_Handler.DialogFase = m_Handler.ActieveFase;
            m_VerversKijkdoos = true;
            // When the handler already records a 3D view type, the preferred 3D name is cleared,
            // so where SetViewIndx would look up an index by that name it uses index 0 instead.
            if (m_Handler.ActieveViewType == ViewTypes.ThreeD) { m_Handler.Actieve3D = string.Empty; }
            GetThreeDNaarComboBox();
            // VerversComboBox is true only when the refill produced no items.
            VerversComboBox = (cboxViewName.Items.Count > 0) ? false : true;
            bool VolgendeView = (gotoViewMod == ViewModi.ThreeD) ? true : false;
            gotoViewMod = DockPage.ViewModi.ThreeD;
            // Ctrl sets the index to -1. On a forward step, or when nothing was shown yet,
            // SetViewIndx turns this into 0, so the first 3D view is chosen.
            if (ControlDown) { Current3DIndx = -1; }
            m_Handler.ActieveViewType = ViewTypes.ThreeD;
            Current3DIndx = SetViewIndx(Current3DIndx, VolgendeView, m_Handler.Actieve3D);
            // Set after SetViewIndx so that changing SelectedIndex below does not rerun
            // cboxViewName_SelectionChanged.
            Activating = true;
            // The selection is moved only when the page was already in 3D. Coming from another
            // mode, the combobox selection is not touched here.
            if ((cboxViewName.Items.Count > Current3DIndx)
                && (Current3DIndx >= 0)
                && currentViewmod == gotoViewMod)
            {
                cboxViewName.SelectedIndex = Current3DIndx;
                ComboBoxSelectieZetten = false;
                VerversComboBox = false;
            }
            if (ControlDown)
            {
                // ToonViewIndex comes from the item's tag number, not its combobox position. An
                // unparseable tag gives 0.
                m_Handler.ViewLijst.ToonView = InqViewFromComboboxItem(cboxViewName, Current3DIndx);
                m_Handler.ViewLijst.ToonViewIndex = InqViewIndxFromComboboxItem(cboxViewName, Current3DIndx);
                m_Handler.ThreeDLockedMode = true;
            }
            bool something_selected = false;
            // Any exception while reading the selection is swallowed and something_selected stays
            // false, so the plain 3D request is posted.
            if (ControlDown && (doc != null) && (m_Handler.UiApplication != null))
            {
                try
                {
                    Selection selection = m_Handler.UiApplication.ActiveUIDocument.Selection;
                    if (selection != null)
                    {
                        foreach (var id in selection.GetElementIds())
                        {
                            Element elm = doc.GetElement(id);
                            // The loop stops at the first id that resolves to a still-valid
                            // element. Ids that resolve to nothing are skipped.
                            if (elm?.IsValidObject == true)
                            {
                                something_selected = true;
                                break;
                            }
                        }
                    }
                }
                catch(System.Exception Ex)
                {
                    string msg = Ex.Message;
                }
            }
            if (something_selected)
            {
                MakeRequest(RequestId.Toon3DMetKijkdoosOpSelectie);
            }
            else
            {
                MakeRequest(RequestId.Toon3DView);
            }
        }

        /// <summary>
        /// Reads the modifier state through Windows Forms. The result is true whenever the Control
        /// bit is set, whatever other modifiers are held.
        /// </summary>
        private static bool IsControlDown()
        {
            return (System.Windows.Forms.Keys.Control & System.Windows.Forms.Control.ModifierKeys) == System.Windows.Forms.Keys.Control;
        }

        /// <summary>
        /// Shows a plan for the active storey and posts ToonPlattegrond. The storey list calls it
        /// with itself as sender, and that sender is compared by reference below to keep the
        /// clicked storey instead of one chosen by elevation.
        /// </summary>
        private void btnPlg_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            btnViewToLastStatus();
            gotoViewMod = GetViewModus(doc);
            // A negative list selection leaves the earlier storey index in place.
            if (ListBoxBouwlagen.SelectedIndex >= 0)
            {
                m_Handler.ActieveBouwlaagIndx = ListBoxBouwlagenIndexNaarBouwlaagIndx(ListBoxBouwlagen.SelectedIndex);
            }
            // Without a storey or a previous plan, the storey nearest elevation 0 is used; a clicked
            // storey is kept.
            if( (m_Handler.ActieveBouwlaagIndx < 0) || (LastUsedPlanView == null && sender != ListBoxBouwlagen) )
            {
                m_Handler.ActieveBouwlaagIndx = BouwlaagDichtBijPeil(0);
            }
            m_TabbladStatus = Tabbladstatus.Views;
            VerversLijst = true;
            m_Handler.DialogFase = m_Handler.ActieveFase;
            // A null checkbox state leaves locked mode as it was.
            if (cb3Dlocked.IsChecked != null)
            {
                m_Handler.ThreeDLockedMode = (bool)cb3Dlocked.IsChecked;
            }
            #region VIEW_TO_MODIFY_NAMEN_LIJST
            // viewIndx stays -1 when the page is already in plan mode, when there is no last plan,
            // or when the search throws. Any other value bypasses SetViewIndx below.
            int viewIndx = -1;
            bool gotoPlan = (gotoViewMod == ViewModi.Plan) ? true : false;
            // Coming from a non-plan view, the plan list is reread for the storey at the last
            // plan's level (for a storey click, the clicked storey) and the matching plan's
            // position is looked for; if none matches, viewIndx ends at the last entry.
            if( !gotoPlan )
            {
                try
                {
                    // The storey nearest this elevation becomes active, unless the storey list
                    // sent the click.
                    double elevation = GetLevelElevation(LastUsedPlanView);

                    if( sender != ListBoxBouwlagen )
                    {
                        m_Handler.ActieveBouwlaagIndx = BouwlaagDichtBijPeil( elevation );
                    }

                    if( LastUsedPlanView != null)
                    {
                        ViewCommon viewCommon = m_Handler.ViewLijst;
                        // Refills viewCommon.Plans for the active phase, storey and WerkbladMode
                        // before the name search.
                        viewCommon.ReadPlans( doc, m_Handler.ActieveFase, m_Handler.ActieveBouwlaagIndx, m_Handler.WerkbladMode );

                        string name;
                        string huidigePlg = LastUsedPlanView.getViewName();
                        if( viewCommon != null )
                        {
                            foreach( var record in viewCommon.Plans )
                            {
                                // The bound keeps viewIndx at most NumPlans - 1. With 5 plans and
                                // no name match, viewIndx ends at 4.
                                if( viewIndx < viewCommon.NumPlans - 1 )
                                {
                                    viewIndx++;

                                    name = viewCommon.Plans[ viewIndx ].PlanName;
                                    // Only the three non-floor types are written, so a floor-plan
                                    // record leaves ActiefPlanType at whatever an earlier record
                                    // set.
                                    if( viewCommon.Plans[ viewIndx ].PlanType == "AreaPlan" )
                                    {
                                        m_Handler.ActiefPlanType = ViewTypes.AreaPlan;
                                    }
                                    if( viewCommon.Plans[ viewIndx ].PlanType == "CeilingPlan" )
                                    {
                                        m_Handler.ActiefPlanType = ViewTypes.CeilingPlan;
                                    }
                                    if( viewCommon.Plans[ viewIndx ].PlanType == "EngineeringPlan" )
                                    {
                                        m_Handler.ActiefPlanType = ViewTypes.EngineeringPlan;
                                    }

                                    if( string.Equals( huidigePlg, name ) )
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
                catch(System.Exception Ex)
                {
                    string m = Ex.Message;
                    // An exception discards any partial match, so SetViewIndx decides the index.
                    viewIndx = -1;
                }
            }
            #endregion

            GetPlattegrondenNaarComboBox();
            VerversComboBox = ( cboxViewName.Items.Count > 0 ) ? false : true;
            gotoViewMod = DockPage.ViewModi.Plan;
            // The type is read from the still-active view before the request runs. Any non-plan
            // type, such as an elevation, leaves FloorPlan.
            var viewtype = GetViewType(doc);
            m_Handler.ActieveViewType = ViewTypes.FloorPlan;
            if (viewtype == ViewType.EngineeringPlan){ m_Handler.ActieveViewType = ViewTypes.EngineeringPlan; }
            else if (viewtype == ViewType.AreaPlan) { m_Handler.ActieveViewType = ViewTypes.AreaPlan; }
            else if (viewtype == ViewType.CeilingPlan) { m_Handler.ActieveViewType = ViewTypes.CeilingPlan; }
            // With no match from the search, SetViewIndx steps when already in plan mode, or looks
            // up ActievePlattegrond otherwise.
            if ( viewIndx < 0 )
            {
                CurrentPlgIndx = SetViewIndx(
                                        CurrentIndx: CurrentPlgIndx,
                                        ViewModGelijk: gotoPlan,
                                        Voorkeuze: m_Handler.ActievePlattegrond);
            }
            else
            {
                CurrentPlgIndx = viewIndx;
            }
            Activating = true;
            // Unlike the other view kinds, the selection is set even when coming from another
            // mode. For plans, ToonViewIndex is the combobox position itself.
            if( ( cboxViewName.Items.Count > CurrentPlgIndx ) && ( CurrentPlgIndx >= 0 ) )
            {
                cboxViewName.SelectedIndex = CurrentPlgIndx;
                m_Handler.ViewLijst.ToonViewIndex = CurrentPlgIndx;
                ComboBoxSelectieZetten = false;
                VerversComboBox = false;
            }
            // An indeterminate toggle state is left alone. Otherwise the plan button is forced on,
            // for example when the storey list triggered the switch.
            if( btnPlg.IsChecked != null)
            {
                if( btnPlg.IsChecked == false ) { btnPlg.IsChecked = true; }
            }            
            MakeRequest( RequestId.ToonPlattegrond );
        }

        /// <summary>
        /// Switches to an elevation view and posts ToonAanzicht.
        /// </summary>
        private void btnAanz_Click(object sender, RoutedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            btnViewToLastStatus();
            DockPage.ViewModi currentViewmod = GetViewModus(doc);
            gotoViewMod = currentViewmod;
            m_Handler.ActieveBouwlaagIndx = ListBoxBouwlagenIndexNaarBouwlaagIndx(ListBoxBouwlagen.SelectedIndex);
            m_TabbladStatus = Tabbladstatus.Views;
            VerversLijst = true;
            m_Handler.DialogFase = m_Handler.ActieveFase;
            if (cb3Dlocked.IsChecked != null) { m_Handler.ThreeDLockedMode = (bool)cb3Dlocked.IsChecked; }
            // Pressing Elevation again in locked mode keeps the current index. WisselViewIndx
            // false stops SetViewIndx from stepping, and the list is not refilled.
            if ((currentViewmod == DockPage.ViewModi.Elev) && m_Handler.ThreeDLockedMode)
            {
                WisselViewIndx = false;
            }
            else
            {
                var viewtype = m_Handler.ActieveViewType;
                if (viewtype == ViewTypes.Elevation)
                {
                    // "< LEEG >" is the name that SetViewIndx and GetViewIndx skip as a
                    // preference, so after an elevation the lookup falls back to index 0.
                    m_Handler.ActieveAanzicht = "< LEEG >";
                }
                ViewCommon viewCommon = m_Handler.ViewLijst;
                viewCommon.ReadElevations(doc, m_Handler.ActieveFase, m_Handler.WerkbladMode);
                Autodesk.Revit.DB.View elev_view = null;
                // The name must match an elevation exactly. With no match, elev_view stays null
                // for the fill call.
                if (!string.IsNullOrEmpty(m_Handler.ActieveAanzicht))
                {
                    foreach (var elevation in viewCommon.Elevations)
                    {
                        if (elevation.ElevationName == m_Handler.ActieveAanzicht)
                        {
                            elev_view = elevation.ElevationView;
                            break;
                        }
                    }
                }
                GetAanzichtenNaarComboBox(null, elev_view, false);
                VerversComboBox = (cboxViewName.Items.Count > 0) ? false : true;
            }
            // True only when the active view was already an elevation, which makes SetViewIndx
            // step instead of resetting.
            bool VolgendeView = (gotoViewMod == ViewModi.Elev) ? true : false;
            gotoViewMod = ViewModi.Elev;
            m_Handler.ActieveViewType = ViewTypes.Elevation;
            CurrentAanzIndx = SetViewIndx(CurrentAanzIndx, VolgendeView, m_Handler.ActieveAanzicht);
            Activating = true;
            if ((cboxViewName.Items.Count > 0) && (CurrentAanzIndx >= 0) && (currentViewmod == gotoViewMod))
            {
                cboxViewName.SelectedIndex = CurrentAanzIndx;
                ComboBoxSelectieZetten = false;
                VerversComboBox = false;
            }
            MakeRequest(RequestId.ToonAanzicht);
        }
        /// <summary>
        /// Switches to a section or detail view. The Ctrl state at click time is written to the 3D
        /// lock checkbox, and through it to ThreeDLockedMode, before either is read.
        /// </summary>
        private void btnDrsn_Click(object sender, RoutedEventArgs e)
        {
            bool ControlDown = IsControlDown();
            cb3Dlocked.IsChecked = ControlDown;
            if (e != null)
            {
                e.Handled = true;
            }
            btnViewToLastStatus();
            DockPage.ViewModi currentViewmod = GetViewModus(doc);
            gotoViewMod = currentViewmod;
            m_Handler.ActieveBouwlaagIndx = ListBoxBouwlagenIndexNaarBouwlaagIndx(ListBoxBouwlagen.SelectedIndex);
            m_TabbladStatus = Tabbladstatus.Views;
            VerversLijst = true;
            m_Handler.DialogFase = m_Handler.ActieveFase;
            if (cb3Dlocked.IsChecked != null) { m_Handler.ThreeDLockedMode = (bool)cb3Dlocked.IsChecked; }
            var viewtype = m_Handler.ActieveViewType;
            // Thrd tests the type the handler recorded last, not the document's active view.
            bool Thrd = (viewtype == ViewTypes.Section) ? true : false;
            // The list is kept and the index held in two cases: pressing Section again in locked
            // mode, or the handler last recorded a section while the document shows a perspective
            // or unrecognised view and the lock is off.
            if ( ( ( currentViewmod == DockPage.ViewModi.Sect ) && m_Handler.ThreeDLockedMode ) ||
                                        ( Thrd && ( currentViewmod == DockPage.ViewModi.None || currentViewmod == DockPage.ViewModi.Persp )
                                                      && ( ! m_Handler.ThreeDLockedMode ) ) )
            {
                WisselViewIndx = false;
            }
            else
            {
                if (Thrd)
                {
                    // When a section was recorded last, the preferred section name is cleared, so
                    // no view is looked up for the fill.
                    m_Handler.ActieveDoorsnede = string.Empty;
                }
                Autodesk.Revit.DB.View section_view = null;
                // Sections are reread only when a preferred name exists. Otherwise the fill call
                // receives null.
                if (!string.IsNullOrEmpty(m_Handler.ActieveDoorsnede))
                {
                    ViewCommon viewCommon = m_Handler.ViewLijst;
                    viewCommon.ReadSections(doc, m_Handler.ActieveFase, m_Handler.WerkbladMode);
                    foreach (var section in viewCommon.Sections)
                    {
                        if (section.SectionName == m_Handler.ActieveDoorsnede)
                        {
                            section_view = section.SectionView;
                            break;
                        }
                    }
                }
                GetDoorsnedenNaarComboBox(null, section_view, false);
                VerversComboBox = (cboxViewName.Items.Count > 0) ? false : true;
            }
            // Besides a repeat press, stepping also happens in locked mode when the handler last
            // recorded a section but the active view is perspective or unrecognised.
            bool VolgendeView = (DockPage.ViewModi.Sect == gotoViewMod) || ((Thrd && (currentViewmod == DockPage.ViewModi.None 
                || currentViewmod == DockPage.ViewModi.Persp)) && m_Handler.ThreeDLockedMode);
            gotoViewMod = DockPage.ViewModi.Sect;
            m_Handler.ActieveViewType = ViewTypes.Section;
            CurrentDrsnIndx = SetViewIndx( CurrentDrsnIndx, VolgendeView, m_Handler.ActieveDoorsnede );
            Activating = true;
            if( ( CurrentDrsnIndx >= 0 ) && ( cboxViewName.Items.Count > 0 ) && ( currentViewmod == gotoViewMod ) )
            {
                cboxViewName.SelectedIndex = CurrentDrsnIndx;
                ComboBoxSelectieZetten = false;
                VerversComboBox = false;
            }
            // On a locked repeat press, ToonViewIndex is taken from the selected item's tag. This
            // also covers the case where SetViewIndx skipped its work because Activating was
            // already set.
            if( ( currentViewmod == gotoViewMod ) && m_Handler.ThreeDLockedMode )
            {
                m_Handler.ViewLijst.ToonViewIndex = InqViewIndxFromComboboxItem( cboxViewName, CurrentDrsnIndx );
            }
            // The combobox position is used directly as an index into ViewLijst.Sections. An entry
            // whose SectionType is "Detail" posts ToonDetail; any other entry, or an out-of-range
            // index, posts ToonDoorsnede.
            if( m_Handler.ViewLijst.Sections != null && CurrentDrsnIndx < m_Handler.ViewLijst.Sections.Count
                    && CurrentDrsnIndx >= 0
                    && m_Handler.ViewLijst.Sections[ CurrentDrsnIndx ].SectionType == "Detail" )
            {
                MakeRequest( RequestId.ToonDetail );
            }
            else
            {
                MakeRequest( RequestId.ToonDoorsnede );
            }
        }
        /// <summary>
        /// Maps a view, or the active view when none is given, to a ViewModi. None covers a null
        /// document, an ActiveView call that throws, and every view type not listed below, such as
        /// schedules or sheets.
        /// </summary>
        public DockPage.ViewModi GetViewModus( Document document, View view = null )
        {
            DockPage.ViewModi viewModi = DockPage.ViewModi.None;
            if( document != null )
            {
                if( view == null )
                {
                    try
                    {
                        view = document.ActiveView;
                    }
                    catch( System.Exception Ex )
                    {
                        string msg = Ex.Message;
                        view = null;
                    }
                }
                if( view != null )
                {
                    ViewType viewtype = view.ViewType;
                    if (viewtype == ViewType.ThreeD)
                    {
                        viewModi = DockPage.ViewModi.ThreeD;
                        // A 3D view whose Scale is 0 is classified as perspective.
                        if ( view.Scale == 0 )
                        {
                            viewModi = DockPage.ViewModi.Persp;
                        }
                    }
                    else if( ( viewtype == ViewType.FloorPlan ) ||
                                ( viewtype == ViewType.CeilingPlan ) ||
                                ( viewtype == ViewType.AreaPlan ) ||
                                ( viewtype == ViewType.EngineeringPlan ) )
                    {
                        viewModi = DockPage.ViewModi.Plan;
                    }
                    else if( viewtype == ViewType.Elevation )
                    {
                        viewModi = DockPage.ViewModi.Elev;
                    }
                    else if( viewtype == ViewType.Section )
                    {
                        viewModi = DockPage.ViewModi.Sect;
                    }
                    else if( viewtype == ViewType.Detail )
                    {
                        viewModi = DockPage.ViewModi.Deta;
                    }
                    // A 3D, plan, elevation or section view in a non-family document becomes Deta
                    // when IsDetailView says so. Family documents never get this check.
                    if( ( viewModi != DockPage.ViewModi.Deta ) && ( viewModi != DockPage.ViewModi.None ) &&
                            ( viewModi != DockPage.ViewModi.Persp ) &&
                            ( !IsFamilyDocument( document ) ) &&
                            ( IsDetailView( document, view ) ) )
                    {
                        viewModi = DockPage.ViewModi.Deta;
                    }
                }
            }
            return viewModi;
        }
        /// <summary>
        /// Returns the Revit ViewType of the given or active view. It returns Undefined for a null
        /// document or when ActiveView throws.
        /// </summary>
        public ViewType GetViewType( Document document, View view = null )
        {
            ViewType viewType = ViewType.Undefined;
            if( document != null )
            {
                if( view == null )
                {
                    try
                    {
                        view = document.ActiveView;
                    }
                    catch( System.Exception Ex )
                    {
                        string msg = Ex.Message;
                        view = null;
                    }
                }
                if( view != null )
                {
                    viewType = view.ViewType;
                }
            }
            return viewType;
        }
        /// <summary>
        /// Returns the combobox index of the preferred name, or CurrentIndx when there is no name
        /// or it is "&lt; LEEG &gt;". An unknown name gives 0 through InqComboboxItemIndxFromName.
        /// </summary>
        private int GetViewIndx( int CurrentIndx, DockPage.ViewModi ViewMod, string Voorkeuze )
        {
            int jx = CurrentIndx;
            if( ( !string.IsNullOrEmpty( Voorkeuze ) ) && Voorkeuze != "< LEEG >" )
            {
                jx = InqComboboxItemIndxFromName( cboxViewName, Voorkeuze );
            }
            return jx;
        }
        /// <summary>
        /// Indien de te tonen View van hetzelfde ViewType is met ToonViewIndex lastVwIndex als dezelfde View wordt getoond van het dropdown menu en
        /// tevens WisselViewIndx true is, wordt de volgende view getoond.
        /// Indien de View van een ander ViewType is of ToonViewIndex lastVwIndex =-1 wordt de eerste view aangeroepen
        /// </summary>
        /// <returns>view index nummer</returns>
        private int SetViewIndx( int CurrentIndx, bool ViewModGelijk, string Voorkeuze )
        {
            // While Activating is true, the incoming index is returned unchanged, and StapHeen and
            // WisselViewIndx are left as they are.
            int jx = CurrentIndx;
            if( !Activating )
            {
                #region CALCULATE
                // Wrapping below uses the handler's ViewCount, not cboxViewName.Items.Count.
                int ViewCount = m_Handler.ViewCount;
                if( WisselViewIndx )
                {
                    // When nothing has been shown yet (ToonViewIndex < 0), the index restarts at
                    // 0.
                    if( m_Handler.ViewLijst.ToonViewIndex < 0 )
                    {
                        jx = 0;
                    }
                    else if( !ViewModGelijk )
                    {
                        // Coming from another mode, the preferred name's index is used, or else 0.
                        // ToonView, title and type set here are set again below whenever jx is
                        // under ViewCount.
                        jx = 0;
                        if( ( !string.IsNullOrEmpty( Voorkeuze ) ) && Voorkeuze != "< LEEG >" )
                        {
                            jx = InqComboboxItemIndxFromName( cboxViewName, Voorkeuze );
                        }
                        m_Handler.ViewLijst.ToonView = InqViewFromComboboxItem( cboxViewName, jx );
                        m_Handler.ViewLijst.ToonViewTitle = InqViewTitleFromComboboxItem( cboxViewName, jx );
                        m_Handler.ViewLijst.ToonViewType = InqViewTypeFromComboboxItem( cboxViewName, jx );
                    }
                    else if( StapHeen )
                    {
                        // A forward step wraps: with 4 views, 3 + 1 = 4 exceeds 3 and becomes 0.
                        jx += 1;
                        if( jx > ( ViewCount - 1 ) )
                        {
                            jx = 0;
                        }
                    }
                    else
                    {
                        // A backward step wraps the other way: with 4 views, 0 - 1 becomes 3.
                        jx -= 1;
                        if( jx < 0 )
                        {
                            jx = ( ViewCount - 1 );
                        }
                    }
                }
                // A negative jx also passes this test. The item lookups then return null, 0, an
                // empty title and Undefined.
                if( ViewCount > 0 && jx < ViewCount )
                {
                    // For plans, ToonViewIndex is the combobox position and the type comes from
                    // the item. Other kinds store the item's tag number and leave the type
                    // Undefined.
                    if( gotoViewMod == DockPage.ViewModi.Plan )
                    {
                        m_Handler.ViewLijst.ToonView = InqViewFromComboboxItem( cboxViewName, jx );
                        m_Handler.ViewLijst.ToonViewIndex = jx;
                        m_Handler.ViewLijst.ToonViewTitle = InqViewTitleFromComboboxItem( cboxViewName, jx );
                        m_Handler.ViewLijst.ToonViewType = InqViewTypeFromComboboxItem( cboxViewName, jx );
                    }
                    else
                    {
                        m_Handler.ViewLijst.ToonView = InqViewFromComboboxItem( cboxViewName, jx );
                        m_Handler.ViewLijst.ToonViewIndex = InqViewIndxFromComboboxItem( cboxViewName, jx );
                        m_Handler.ViewLijst.ToonViewTitle = InqViewTitleFromComboboxItem( cboxViewName, jx );
                        m_Handler.ViewLijst.ToonViewType = ViewType.Undefined;
                    }
                }
                #endregion
                // Both flags return to true here, so a false value set by the back button or a
                // combobox pick lasts for one calculation only.
                StapHeen = true;
                WisselViewIndx = true;
            }
            return jx;
        }
        /// <summary>
        /// Searches the items in order by their Content text and returns the first match's
        /// position. With no match it returns 0, which looks the same as a match on the first item.
        /// Every item must be a ComboBoxItem, since the direct cast throws otherwise.
        /// </summary>
        private int InqComboboxItemIndxFromName( ComboBox combobox, string Name )
        {
            int jx = 0;
            bool ok = false;
            foreach(var item in combobox.Items)
            {
                if (((ComboBoxItem)item).Content.ToString() == Name)
                {
                    ok = true;
                    break;
                }
                jx += 1;
            }
            if (!ok) { jx = 0; }
            return jx;
        }
        /// <summary>
        /// Returns the position of the first item whose tag number equals ViewIndex, reading
        /// ViewTagRecord.Number or else parsing the tag's text. With no match the loop runs to the
        /// end, so 3 unmatched items give 3, one past the last index.
        /// </summary>
        private int InqComboboxItemIndx( ComboBox combobox, int ViewIndex )
        {
            int jx = 0;
            foreach (var item in combobox.Items)
            {
                var cbitem = ( item as ComboBoxItem );
                int iTagNummer = 0;
                var tagAsRecord = cbitem.Tag as ViewTag.ViewTagRecord;
                if( tagAsRecord != null)
                {
                    if (int.TryParse(tagAsRecord.Number.ToString(), out iTagNummer) && iTagNummer == ViewIndex) { break; }
                }
                else if (int.TryParse(cbitem.Tag.ToString(), out iTagNummer) && iTagNummer == ViewIndex)
                {
                    break;
                }
                jx ++;
            }
            return jx;
        }
        /// <summary>
        /// Does the reverse of InqComboboxItemIndx: returns the tag number of the item at
        /// ItemIndex. It returns 0 when the index is out of range or the tag does not parse.
        /// </summary>
        private int InqViewIndxFromComboboxItem( ComboBox combobox, int ItemIndex )
        {
            int vIndx = 0;
            if ((ItemIndex >= 0) && ( ItemIndex < combobox.Items.Count ) && (combobox.Items.Count > 0))
            {
                var cbitem = ( combobox.Items[ ItemIndex ] as ComboBoxItem );
                int tagValue = 0;
                var tagAsRecord = cbitem.Tag as ViewTag.ViewTagRecord;
                if ( tagAsRecord != null)
                {
                    if ( int.TryParse(tagAsRecord.Number.ToString(), out tagValue) )
                    {
                        vIndx = tagValue;
                    }
                }
                else if ( int.TryParse(cbitem.Tag.ToString(), out tagValue) )
                {
                    vIndx = tagValue;
                }
            }
            return vIndx;
        }
        /// <summary>
        /// The title is read only from a ViewTagRecord tag. Other tags, bad indexes and exceptions
        /// all give an empty string.
        /// </summary>
        private string InqViewTitleFromComboboxItem( ComboBox combobox, int ItemIndex )
        {
            string vTitle = string.Empty;
            try
            {
                if( ( ItemIndex >= 0 ) && ( ItemIndex < combobox.Items.Count ) && ( combobox.Items.Count > 0 ) )
                {
                    var cbitem = ( combobox.Items[ ItemIndex ] as ComboBoxItem );
                    ViewTag.ViewTagRecord tagRecord = cbitem.Tag as ViewTag.ViewTagRecord;
                    if (tagRecord != null)
                    {
                        vTitle = tagRecord.ViewTitle;
                    }
                }
            }
            catch( System.Exception Ex )
            {
                string msg = Ex.Message;
            }
            return vTitle;
        }
        /// <summary>
        /// Follows the same pattern for the view type, with Undefined as the default.
        /// </summary>
        private Autodesk.Revit.DB.ViewType InqViewTypeFromComboboxItem( ComboBox combobox, int ItemIndex )
        {
            Autodesk.Revit.DB.ViewType vType = ViewType.Undefined;
            try
            {
                if( ( ItemIndex >= 0 ) && ( ItemIndex < combobox.Items.Count ) && ( combobox.Items.Count > 0 ) )
                {
                    var cbitem = ( combobox.Items[ ItemIndex ] as ComboBoxItem );
                    ViewTag.ViewTagRecord tagRecord = cbitem.Tag as ViewTag.ViewTagRecord;
                    if (tagRecord != null)
                    {
                        vType = tagRecord.ViewType;
                    }
                }
            }
            catch( System.Exception Ex )
            {
                string msg = Ex.Message;
            }
            return vType;
        }
        /// <summary>
        /// Follows the same pattern for the Revit view itself, returning null when the item has no
        /// ViewTagRecord tag.
        /// </summary>
        private Autodesk.Revit.DB.View InqViewFromComboboxItem( ComboBox combobox, int ItemIndex )
        {
            Autodesk.Revit.DB.View vView = null;
            try
            {
                if((ItemIndex >= 0) && (ItemIndex < combobox.Items.Count) && (combobox.Items.Count > 0))
                {
                    var cbitem = ( combobox.Items[ ItemIndex ] as ComboBoxItem );
                    ViewTag.ViewTagRecord tagRecord = cbitem.Tag as ViewTag.ViewTagRecord;
                    if (tagRecord != null)
                    {
                        vView = tagRecord.View;
                    }
                }
            }
            catch( System.Exception Ex )
            {
                string msg = Ex.Message;
            }
            return vView;
        }
        /// <summary>
        /// Back button: sets StapHeen false for the next SetViewIndx call, then reruns the handler
        /// for the page's current mode, which steps to the previous view. SetViewIndx sets StapHeen
        /// back to true.
        /// </summary>
        private void btnVwTerug_Click(object sender, RoutedEventArgs e)
        {
            StapHeen = false;
            // Perspective and unrecognised modes route through the 3D handler, as in btn3D_Click.
            if (currentViewMod == DockPage.ViewModi.ThreeD || currentViewMod == DockPage.ViewModi.None
                || currentViewMod == DockPage.ViewModi.Persp)
            {
                btn3D_Click(sender, e);
            }
            if (currentViewMod == DockPage.ViewModi.Plan)
            {
                btnPlg_Click(sender, e);
            }
            if (currentViewMod == DockPage.ViewModi.Elev)
            {
                btnAanz_Click(sender, e);
            }
            if (currentViewMod == DockPage.ViewModi.Sect)
            {
                btnDrsn_Click(sender, e);
            }
            if (currentViewMod == DockPage.ViewModi.Deta)
            {
                btnDet_Click(sender, e);
            }
        }
        /// <summary>
        /// Forward button: same dispatch with StapHeen true, which is also the value SetViewIndx
        /// leaves behind.
        /// </summary>
        private void btnVwHeen_Click(object sender, RoutedEventArgs e)
        {
            StapHeen = true;
            if ((currentViewMod == DockPage.ViewModi.ThreeD) || (currentViewMod == DockPage.ViewModi.None) 
                || (currentViewMod == DockPage.ViewModi.Persp))
            {
                btn3D_Click(sender, e);
            }
            if (currentViewMod == DockPage.ViewModi.Plan)
            {
                btnPlg_Click(sender, e);
            }
            if (currentViewMod == DockPage.ViewModi.Elev)
            {
                btnAanz_Click(sender, e);
            }
            if (currentViewMod == DockPage.ViewModi.Sect)
            {
                btnDrsn_Click(sender, e);
            }
            if (currentViewMod == DockPage.ViewModi.Deta)
            {
                btnDet_Click(sender, e);
            }
        }
        /// <summary>
        /// Handles a user pick in the view combobox by rerunning the matching view handler with
        /// null event args. WisselViewIndx is set false so SetViewIndx keeps the picked position
        /// instead of stepping. Selection changes made in code while Activating is true are
        /// ignored.
        /// </summary>
        private void cboxViewName_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!Activating)
            {
                bool ControlDown = IsControlDown();
                if (e != null)
                {
                    e.Handled = true;
                }
                // The document is queried only when no mode is recorded, the lock is off and Ctrl
                // is up. Otherwise the page's current mode decides.
                if ((gotoViewMod == ViewModi.None) && (doc != null)
                    && cb3Dlocked.IsChecked == false && !ControlDown)
                {
                    gotoViewMod = GetViewModus(doc);
                }
                else
                {
                    gotoViewMod = currentViewMod;
                }
                RoutedEventArgs ev = null;
                WisselViewIndx = false;
                if ((gotoViewMod == DockPage.ViewModi.None) || (gotoViewMod == DockPage.ViewModi.ThreeD)
                    || (gotoViewMod == DockPage.ViewModi.Persp))
                {
                    // The picked position is stored as the mode's current index before the handler
                    // reads it.
                    Current3DIndx = cboxViewName.SelectedIndex;
                    btn3D_Click(sender, ev);
                }
                else if (gotoViewMod == DockPage.ViewModi.Plan)
                {
                    CurrentPlgIndx = cboxViewName.SelectedIndex;
                    btnPlg_Click(sender, ev);
                }
                else if (gotoViewMod == DockPage.ViewModi.Elev)
                {
                    CurrentAanzIndx = cboxViewName.SelectedIndex;
                    btnAanz_Click(sender, ev);
                }
                else if (gotoViewMod == DockPage.ViewModi.Sect)
                {
                    CurrentDrsnIndx = cboxViewName.SelectedIndex;
                    btnDrsn_Click(sender, ev);
                }
                else if (gotoViewMod == DockPage.ViewModi.Deta)
                {
                    CurrentDetIndx = cboxViewName.SelectedIndex;
                    btnDet_Click(sender, ev);
                }
                // Restores the flags after the handler, so later button presses step again.
                VerversComboBox = false;
                ComboBoxSelectieZetten = false;
                WisselViewIndx = true;
            }
        }
        /// <summary>
        /// Stores the active storey as the last status. With no active storey it stores
        /// LastStatusId.None and -1.
        /// </summary>
        private void ListBoxBouwlagenToLastStatus()
        {
            LastStatus = LastStatusId.None;
            lastBouwlaagActive = -1;
            if( m_Handler.ActieveBouwlaagIndx >= 0 )
            {
                lastBouwlaagActive = m_Handler.ActieveBouwlaagIndx;
                LastStatus = LastStatusId.lbBouwlagen;
            }
        }

        /// <summary>
        /// Handles a storey click. It is ignored right after a right-click opened the menu
        /// (CancelMouseUp) and while Activating is true.
        /// </summary>
        private void ListBoxBouwlagen_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if( !CancelMouseUp && !Activating )
            {
                if (e != null)
                {
                    e.Handled = true;
                }
                m_TabbladStatus = Tabbladstatus.Views;
                DockPage.ViewModi curViewmod = DockPage.ViewModi.None;
                // Reads the mode from ApplicationCommand.thisApp.doc rather than the page's doc
                // field.
                curViewmod = GetViewModus( ApplicationCommand.thisApp.doc );
                if (curViewmod != DockPage.ViewModi.None)
                {
                    gotoViewMod = curViewmod;
                }

                switch( curViewmod )
                {
                    case DockPage.ViewModi.ThreeD:
                    case DockPage.ViewModi.Persp:
                        {
                            break;
                        }
                    default:
                        {
                            // Outside 3D, an unchecked plan button first switches to plans.
                            // btnPlg_Click always sets Activating and posts its own request, so
                            // the method returns there and the steps below are skipped.
                            if( btnPlg.IsChecked != true)
                            {
                                btnPlg_Click( sender, e );
                                if (Activating) { return; }
                            }
                            break;
                        }
                }

                ListBoxBouwlagenToLastStatus();
                bool gevonden = false;
                if (!ToonSubBouwlagenLagen)
                {
                    m_Handler.ActieveBouwlaagIndx = ListBoxBouwlagenIndexNaarBouwlaagIndx(ListBoxBouwlagen.SelectedIndex);
                    gevonden = (m_Handler.ActieveBouwlaagIndx < 0) ? false : true;
                }
                if (!gevonden)
                {
                    m_Handler.ActieveBouwlaagIndx = ListBoxBouwlagenIndexNaarBouwlaagIndx(ListBoxBouwlagen.SelectedIndex);
                }

                // In 3D modes the storey list is passed to Ververs3DKijkdoos with "Level", and no
                // view request is posted here.
                if (gotoViewMod == DockPage.ViewModi.None || gotoViewMod == DockPage.ViewModi.ThreeD
                    || gotoViewMod == DockPage.ViewModi.Persp )
                {
                    Ververs3DKijkdoos( ListBoxBouwlagen, "Level" );
                }
                else if( gotoViewMod >= DockPage.ViewModi.Plan )
                {
                    gotoViewMod = DockPage.ViewModi.Plan;
                    if( ListBoxBouwlagen.SelectedItem != null )
                    {
                        VerversLijst = true;
                        // With cbPerspectief checked, ZetKijkdooshoogte is called before the plan
                        // request.
                        if( ( bool )cbPerspectief.IsChecked )
                        {
                            ZetKijkdooshoogte( ListBoxBouwlagen, 0, -200000 );
                        }
                        MakeRequest( RequestId.ToonPlattegrond );
                    }
                }
            }
            // Reset on every pass, so a right-click suppresses only the one mouse-up that follows
            // it.
            CancelMouseUp = false;
        }
        /// <summary>
        /// Opens the storey context menu, but only in a project document on the Views tab.
        /// CancelMouseUp is set so the mouse-up of the same click does not also switch views, and
        /// ListIndexRM keeps the index of the item under the mouse for the menu commands.
        /// </summary>
        private void ListBoxBouwlagen_MouseRightButtonUp( object sender, System.Windows.Input.MouseButtonEventArgs e )
        {
            if( !IsFamilyDocument( doc ) && m_TabbladStatus == Tabbladstatus.Views )
            {
                m_CommandMenuStatus = CommandMenuStatus.Bouwlagen;
                String ItemStyle = "cmMenuListBoxBouwlagen";
                contextmenu = this.FindResource( ItemStyle ) as ContextMenu;
                SetMenuItemsWithImage( ref contextmenu );
                contextmenu.PlacementTarget = ( sender as ListBoxItem );
                contextmenu.IsOpen = true;
                if( e != null )
                {
                    e.Handled = true;
                }
                CancelMouseUp = true;
                ListBox list_Sender = sender as ListBox;
                ListIndexRM = m_MouseListBoxItemIndex;
                ListBoxBouwlagen.SelectedIndex = list_Sender.SelectedIndex;
            }
        }

        private void ListBoxBouwlagen_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        private void ListBoxBouwlagen_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// Resets the schedule tree counter on every click. Single-click activation happens only
        /// when m_EenKlikActiveringTabellenToestaan is set.
        /// </summary>
        private void ListBoxTabellen_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (tvSchedules != null) { tvSchedules.ResetTreeViewItemCounter(); }
            if (m_EenKlikActiveringTabellenToestaan)
            {
                ActiveerTabel(sender, e);
            }
        }
        /// <summary>
        /// Needs a selected list or tree item and Activating false. ActieveTabelNr is cleared first
        /// and filled only when the selected item's tag yields a number; only then is ToonTabel
        /// posted and Activating set.
        /// </summary>
        private void ActiveerTabel(object sender, MouseButtonEventArgs e)
        {
            if ((ListBoxTabellen.SelectedItem != null) || (TreeViewTabellen.SelectedItem != null))
            {
                if (!Activating)
                {
                    string tabel_naam = string.Empty;
                    string tabel_nr_naam = string.Empty;
                    object selectedItem = null;
                    if( GetItemTabellen(ref tabel_naam, ref tabel_nr_naam, ref selectedItem))
                    {
                        m_Handler.ActieveTabel = tabel_naam;
                        m_Handler.ActieveTabelNr = string.Empty;
                        int jx = -1;
                        string naam = string.Empty;
                        if (viewtag.InqTagNumber(selectedItem, ref jx, ref naam))
                        {
                            m_Handler.ActieveTabelNr = naam;
                            m_Handler.ActieveTabelIndx = jx;
                            VerversLijst = true;
                            MakeRequest(RequestId.ToonTabel);
                            Activating = true;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Opens the selected sheet, using the item's text as the name and the text of its position
        /// as the number, so the third entry gives "2". Activating is set after the request, so
        /// further clicks are ignored while it stays true.
        /// </summary>
        private void ListBoxAfdrukbladen_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if ((ListBoxAfdrukbladen.SelectedItem != null) && !Activating)
            {
                string afdruk_naam = ListBoxAfdrukbladen.SelectedItem.ToString();
                m_Handler.ActieveAfdrukNaam = afdruk_naam;
                m_Handler.ActieveAfdrukNr = ListBoxAfdrukbladen.SelectedIndex.ToString();
                m_Handler.ActieveAfdrukIndx = ListBoxAfdrukbladen.SelectedIndex;
                VerversLijst = true;
                if (tvAfdrukbladen != null) { tvAfdrukbladen.ResetTreeViewItemCounter(); }
                MakeRequest(RequestId.ToonAfdrukblad);
                Activating = true;
            }
        }
    }
}
