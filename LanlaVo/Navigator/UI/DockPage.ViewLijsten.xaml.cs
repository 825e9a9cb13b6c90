/*
 * Fills the dock page's level list box and its view-name combo box from the shared view lists in
 * m_Handler.ViewLijst, which are re-read from the Revit document doc. ResetBouwlagenListBox is the
 * central path: it rebuilds the level list through GetBouwlagenNaarListBox and decides which level
 * to select from the view mode or the active view's type. It writes that choice back to the level
 * records and m_Handler.ActieveBouwlaagIndx, then refreshes the view filters and the combo box for
 * the current mode. Each Get...NaarComboBox method re-reads its list, rebuilds the combo box only
 * when a matching ComboBoxGelijk... check reports a difference, and then selects the active view
 * by name. Those methods raise the shared Activating flag while they run, because
 * SetViewNameComboBoxSelection does nothing while it is false, and restore its earlier value at
 * the end. The list box fillers append without clearing, so a caller that refills must clear
 * first, as ResetBouwlagenListBox does.
 */
using Autodesk.Revit.DB;
using ZenneZo;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace LanlaVo.Navigator.UI
{
    public partial class DockPage : Page
    {
        /// <summary>
        /// Rebuilds the level list and selects a level. MySelectedIndex returns the chosen
        /// position, or -1 when none is chosen. The result is true only when a non-3D branch picked
        /// a level other than the starting -1. In 3D modes levels are selected by whether their
        /// elevation lies inside the view box, and the method returns before the filter and combo
        /// box refresh.
        /// </summary>
        private bool ResetBouwlagenListBox(View activeView, ViewModi viewmodus, out int MySelectedIndex)
        {
            bool result = false;
            // Starts at -1, so every vorigeIndex captured below is -1 and result turns true as
            // soon as a branch finds a non-negative level index.
            MySelectedIndex = -1;
            // GetBouwlagenNaarListBox only appends items, so the list is cleared first to avoid
            // duplicate entries.
            ListBoxBouwlagen.Items.Clear();
            // forced adds items even when the list box is hidden; with EnkeleSelectie at -1 each
            // item's selection comes from its stored LevelIsSelected flag.
            GetBouwlagenNaarListBox(ListBoxBouwlagen, MySelectedIndex, forced: true);
            // 3D case: explicit ThreeD or Persp mode, or no mode given while the active view
            // itself is 3D. The same test is repeated further down to choose the 3D selection
            // path.
            if (viewmodus == ViewModi.ThreeD || viewmodus == ViewModi.Persp || (viewmodus == ViewModi.None && activeView.ViewType == ViewType.ThreeD))
            {
                // The list selection left by GetBouwlagenNaarListBox is translated from list
                // position to level index.
                MySelectedIndex = ListBoxBouwlagenIndexNaarBouwlaagIndx(ListBoxBouwlagen.SelectedIndex);
                if (MySelectedIndex < 0)
                {
                    // With no selection, fall back to the level closest to elevation 0.0 and
                    // select it in the list. From here on MySelectedIndex holds a list-box
                    // position.
                    MySelectedIndex = BouwlaagDichtBijPeil(0.0);
                    MySelectedIndex = BouwlaagIndxNaarListBoxBouwlagenIndex(MySelectedIndex);
                    ListBoxBouwlagen.SelectedIndex = MySelectedIndex;
                }
            }
            else if (MySelectedIndex < 0)
            {
                ViewType viewType = activeView.ViewType;
                // Plan case: explicit Plan mode, or no mode while a floor, ceiling, area or
                // engineering plan is active.
                if (viewmodus == ViewModi.Plan || (viewmodus == ViewModi.None && (viewType == ViewType.FloorPlan || viewType == ViewType.CeilingPlan || viewType == ViewType.AreaPlan || viewType == ViewType.EngineeringPlan)))
                {
                    int vorigeIndex = MySelectedIndex;
                    // The level nearest to the elevation of the level returned by
                    // GetAssociatedLevel is chosen, or the level nearest 0.0 when it returns null.
                    Level associatedLevel = ViewCommon.GetAssociatedLevel(doc, null);
                    if (associatedLevel != null)
                    {
                        MySelectedIndex = BouwlaagDichtBijPeil(associatedLevel.Elevation);
                    }
                    else
                    {
                        MySelectedIndex = BouwlaagDichtBijPeil(0.0);
                    }
                    result = MySelectedIndex != vorigeIndex;
                    // Remembered as the last plan view; the as cast leaves null when the active
                    // view is not a ViewPlan.
                    LastUsedPlanView = activeView as ViewPlan;
                }
                else
                {
                    // Any other non-3D view keeps the level chosen in the list if there is one,
                    // else takes the level nearest 0.0.
                    int vorigeIndex = MySelectedIndex;
                    // With a list box selection, its position is mapped back to a level index.
                    if (ListBoxBouwlagen.SelectedItems.Count > 0)
                    {
                        MySelectedIndex = ListBoxBouwlagenIndexNaarBouwlaagIndx(ListBoxBouwlagen.SelectedIndex);
                    }
                    else
                    {
                        MySelectedIndex = BouwlaagDichtBijPeil(0.0);
                    }
                    result = MySelectedIndex != vorigeIndex;
                }
            }
            // Marks the chosen level in the shared records; this test excludes only an empty level
            // list or a negative index.
            if (MySelectedIndex >= 0 && m_Handler.ViewLijst.Levels.Count > 0)
            {
                m_Handler.ViewLijst.Levels[MySelectedIndex].LevelIsSelected = true;
            }
            // For 3D views the selection is rebuilt from the view box: a level is selected when
            // KijkdoosOnderkant <= its LevelProjectElevation < KijkdoosBovenkant. Example: with
            // box bottom 0, top 6000 and levels at 0, 3000 and 6000, the first two are selected;
            // the top bound is exclusive.
            if (viewmodus == ViewModi.ThreeD || viewmodus == ViewModi.Persp || (viewmodus == ViewModi.None && activeView.ViewType == ViewType.ThreeD))
            {
                bool eersteGekozen = false;
                int bouwlaagIndx = 0;
                // Pairs list items and level records by position, the n-th item with record n.
                foreach (ListBoxItem item in ListBoxBouwlagen.Items)
                {
                    // Items beyond the level count are skipped. bouwlaagIndx is not advanced, so
                    // every following item is skipped too.
                    if (bouwlaagIndx >= m_Handler.ViewLijst.Levels.Count)
                    {
                        continue;
                    }
                    m_Handler.ViewLijst.Levels[bouwlaagIndx].LevelIsSelected = m_Handler.KijkdoosBovenkant > m_Handler.ViewLijst.Levels[bouwlaagIndx].LevelProjectElevation && m_Handler.KijkdoosOnderkant <= m_Handler.ViewLijst.Levels[bouwlaagIndx].LevelProjectElevation;
                    // Only the first level inside the box becomes the list's SelectedIndex; the
                    // others are marked through item.IsSelected.
                    if (!eersteGekozen && m_Handler.ViewLijst.Levels[bouwlaagIndx].LevelIsSelected)
                    {
                        ListBoxBouwlagen.SelectedIndex = BouwlaagIndxNaarListBoxBouwlagenIndex(bouwlaagIndx);
                        eersteGekozen = true;
                    }
                    item.IsSelected = m_Handler.ViewLijst.Levels[bouwlaagIndx].LevelIsSelected;
                    bouwlaagIndx++;
                }
                // Shows 3D as the active mode button.
                btn3D.IsChecked = true;
                // The 3D combo is refilled only when it is shown and the mode is None or Persp,
                // not on an explicit ThreeD request.
                if (cboxViewName.IsVisible && (viewmodus == ViewModi.None || viewmodus == ViewModi.Persp))
                {
                    GetThreeDNaarComboBox(null, activeView);
                }
                // Returning here skips the filter and combo refresh and leaves FilterGewijzigd as
                // it was.
                Current3DIndx = GetViewIndx(Current3DIndx, ViewModi.ThreeD, m_Handler.Actieve3D);
                return result;
            }
            // Non-3D case: when levels are listed, default to the first position if no level was
            // chosen. Then sync the list item, SelectedIndex and the active level.
            if (ListBoxBouwlagen.Items.Count > 0)
            {
                if (MySelectedIndex < 0)
                {
                    MySelectedIndex = 0;
                }
                // Exceptions from this selection sync are caught and ignored; steps that already
                // ran stay in effect.
                try
                {
                    // Within range, the level record's selected flag is copied onto the list item
                    // at the same position.
                    if (MySelectedIndex >= 0 && MySelectedIndex < ListBoxBouwlagen.Items.Count)
                    {
                        (ListBoxBouwlagen.Items[MySelectedIndex] as ListBoxItem).IsSelected = m_Handler.ViewLijst.Levels[MySelectedIndex].LevelIsSelected;
                        // Converts the level index to a list position before it is used as
                        // SelectedIndex.
                        MySelectedIndex = BouwlaagIndxNaarListBoxBouwlagenIndex(MySelectedIndex);
                        ListBoxBouwlagen.SelectedIndex = MySelectedIndex;
                        // The active level is overwritten only when none is set yet (negative) or
                        // the choice changed, and it receives the list position computed above.
                        if (m_Handler.ActieveBouwlaagIndx < 0 || result)
                        {
                            m_Handler.ActieveBouwlaagIndx = MySelectedIndex;
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
            // Refills the view filter combo box when VerversFilters is set.
            if (VerversFilters)
            {
                VulComboBoxViewFilters(0);
            }
            // The combo box is refreshed for the Plan, Elev, Sect and Deta modes only; with mode
            // None nothing is refilled here. Each case also checks its mode button and updates its
            // remembered index from the handler's active view of that kind.
            if (VerversComboBox && cboxViewName.IsVisible)
            {
                if (viewmodus == ViewModi.Plan)
                {
                    GetPlattegrondenNaarComboBox(null, activeView);
                    btnPlg.IsChecked = true;
                    CurrentPlgIndx = GetViewIndx(CurrentPlgIndx, ViewModi.Plan, m_Handler.ActievePlattegrond);
                }
                if (viewmodus == ViewModi.Elev)
                {
                    // ReadList true forces the elevation list to be re-read before filling.
                    GetAanzichtenNaarComboBox(null, activeView, true);
                    btnAanz.IsChecked = true;
                    CurrentAanzIndx = GetViewIndx(CurrentAanzIndx, ViewModi.Elev, m_Handler.ActieveAanzicht);
                }
                if (viewmodus == ViewModi.Sect)
                {
                    GetDoorsnedenNaarComboBox(null, activeView, true);
                    btnDrsn.IsChecked = true;
                    CurrentDrsnIndx = GetViewIndx(CurrentDrsnIndx, ViewModi.Sect, m_Handler.ActieveDoorsnede);
                }
                if (viewmodus == ViewModi.Deta)
                {
                    GetDetailsNaarComboBox(null, activeView);
                    btnDet.IsChecked = true;
                    CurrentDetIndx = GetViewIndx(CurrentDetIndx, ViewModi.Deta, m_Handler.ActieveDetail);
                }
            }
            // Clears the filter-changed flag once the non-3D refresh has run.
            m_Handler.ViewLijst.FilterGewijzigd = false;
            return result;
        }

        /// <summary>
        /// Re-reads the levels from the document on every call, then appends one styled item per
        /// level when the list box is visible or forced is set. A null listBox means
        /// ListBoxBouwlagen. With EnkeleSelectie negative the stored selection flags apply;
        /// otherwise only the level at that index is selected. Sub-levels are left out while
        /// ToonSubBouwlagenLagen is false.
        /// </summary>
        public void GetBouwlagenNaarListBox(ListBox listBox, int EnkeleSelectie = -1, bool forced = false)
        {
            DoGetHandlers();
            ViewCommon viewLijst = m_Handler.ViewLijst;
            // The levels are read even when nothing will be shown, so the records in viewLijst are
            // refreshed for the caller either way.
            viewLijst.ReadLevels(doc);
            if (listBox == null)
            {
                listBox = ListBoxBouwlagen;
            }
            if (listBox.IsVisible || forced)
            {
                int bouwlaagIndx = 0;
                foreach (ViewCommon.LevelRecord level in viewLijst.Levels)
                {
                    string levelCaption = level.LevelCaption;
                    ListBoxItem listBoxItem = new ListBoxItem();
                    bool isSub = level.LevelIsSub;
                    // Sub-levels borrow their colour and border from the LBitmSub template item;
                    // main levels use FontColor and the LBitmHoofd border.
                    if (isSub)
                    {
                        listBoxItem.Foreground = LBitmSub.Foreground;
                        listBoxItem.BorderThickness = LBitmSub.BorderThickness;
                    }
                    else
                    {
                        listBoxItem.Foreground = FontColor;
                        listBoxItem.BorderThickness = LBitmHoofd.BorderThickness;
                    }
                    listBoxItem.Content = levelCaption;
                    listBoxItem.ToolTip = levelCaption;
                    listBoxItem.Background = PanelBackground;
                    // Negative EnkeleSelectie uses the stored flag. When navigating to a plan,
                    // only the active level (m_Handler.ActieveBouwlaagIndx) may stay selected, so
                    // several flagged levels collapse to one.
                    if (EnkeleSelectie < 0)
                    {
                        listBoxItem.IsSelected = level.LevelIsSelected;
                        if (gotoViewMod == ViewModi.Plan && listBoxItem.IsSelected)
                        {
                            listBoxItem.IsSelected = m_Handler.ActieveBouwlaagIndx == bouwlaagIndx;
                        }
                    }
                    else if (EnkeleSelectie == bouwlaagIndx && EnkeleSelectie < System.Linq.Enumerable.Count(viewLijst.Levels))
                    {
                        // A non-negative EnkeleSelectie selects just that level index, and all
                        // other items stay unselected.
                        listBoxItem.IsSelected = true;
                    }
                    // Hidden sub-levels are never added to the list, so after the first of them
                    // list positions fall behind the level indices, while bouwlaagIndx still
                    // counts every record.
                    if (!ToonSubBouwlagenLagen && isSub)
                    {
                        listBoxItem.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        listBoxItem.Visibility = Visibility.Visible;
                        listBox.Items.Add(listBoxItem);
                    }
                    // The first level that is both stored as selected and selected in the list
                    // becomes the SelectedIndex and the active level; bouwlaagIndx counts all levels,
                    // hidden ones included.
                    if (listBox.SelectedIndex < 0 && level.LevelIsSelected && listBoxItem.IsSelected)
                    {
                        // IndexOf gives the item's list position, which differs from bouwlaagIndx
                        // once hidden levels were skipped. For an item that was not added, it is
                        // -1, while ActieveBouwlaagIndx still takes that level.
                        listBox.SelectedIndex = listBox.Items.IndexOf(listBoxItem);
                        m_Handler.ActieveBouwlaagIndx = bouwlaagIndx;
                    }
                    bouwlaagIndx++;
                }
            }
        }

        /// <summary>
        /// Returns false when the combo box no longer matches the 3D view list, either because the
        /// item count differs from NumThreeDs or because a caption differs at the same position. A
        /// null combo box or list counts as equal, so no rebuild follows.
        /// </summary>
        private bool ComboBoxGelijkThreeDLijst(ComboBox comboBox, ViewCommon viewlijst)
        {
            bool gelijk = true;
            if (comboBox != null && viewlijst != null)
            {
                if (comboBox.Items.Count != viewlijst.NumThreeDs)
                {
                    gelijk = false;
                }
                else
                {
                    int index = 0;
                    foreach (ViewCommon.ThreeDRecord threeD in viewlijst.ThreeDs)
                    {
                        // Comparison stops at NumThreeDs even if ThreeDs holds more records; the
                        // other list comparisons and fillers below follow the same pattern.
                        if (index >= viewlijst.NumThreeDs)
                        {
                            break;
                        }
                        if ((comboBox.Items[index] as ComboBoxItem).Content.ToString() != threeD.ThreeDName)
                        {
                            gelijk = false;
                            break;
                        }
                        index++;
                    }
                }
            }
            return gelijk;
        }

        /// <summary>
        /// Loads the 3D views of the active phase and worksheet mode into the combo box and selects
        /// the active view by name. When no box is given and cboxViewName is visible, cboxViewName
        /// is used. The box is rebuilt only when the list changed, and a hidden combo box is left
        /// untouched.
        /// </summary>
        public void GetThreeDNaarComboBox(ComboBox comboBox = null, View ActieveView = null)
        {
            bool wasActivating = Activating;
            // SetViewNameComboBoxSelection acts only while Activating is true. The earlier value
            // is restored at the end so that an enclosing caller keeps its own state.
            Activating = true;
            if (comboBox == null && cboxViewName.IsVisible)
            {
                comboBox = cboxViewName;
            }
            if (comboBox != null && comboBox.IsVisible)
            {
                DoGetHandlers();
                ViewCommon viewLijst = m_Handler.ViewLijst;
                if (viewLijst != null)
                {
                    // Re-read on every call before comparing, so the comparison sees the
                    // document's current 3D views.
                    viewLijst.ReadThreeDs(doc, m_Handler.ActieveFase, m_Handler.WerkbladMode);
                    string viewName = string.Empty;
                    if (ActieveView != null)
                    {
                        viewName = ActieveView.getViewName();
                    }
                    if (!ComboBoxGelijkThreeDLijst(comboBox, viewLijst))
                    {
                        comboBox.Items.Clear();
                        int index = 0;
                        bool heeftRevit3D = false;
                        foreach (ViewCommon.ThreeDRecord threeD in viewLijst.ThreeDs)
                        {
                            if (index >= viewLijst.NumThreeDs)
                            {
                                break;
                            }
                            string naam = threeD.ThreeDName;
                            ComboBoxItem item = new ComboBoxItem();
                            item.Content = naam;
                            // The tag carries the view with its number, name and title; ViewType
                            // is fixed to ThreeD.
                            ViewTag.ViewTagRecord tag = new ViewTag.ViewTagRecord
                            {
                                Number = threeD.ThreeDNumber,
                                View = threeD.ThreeDView,
                                ViewName = threeD.ThreeDName,
                                ViewTitle = threeD.ThreeDTitle,
                                ViewType = ViewType.ThreeD
                            };
                            item.Tag = tag;
                            item.ToolTip = GetToolTipView(tag.View);
                            comboBox.Items.Add(item);
                            // Tracks whether the built-in {3D} view is already among the listed
                            // names.
                            if (naam == "{3D}")
                            {
                                heeftRevit3D = true;
                            }
                            index++;
                        }
                        // When {3D} is missing and ToegestaanCreateRevitEigen3DHome allows it, an
                        // extra {3D} entry is appended. Its tag is numbered with index, the count
                        // of items added so far, and reads the ThreeDs record at that position.
                        if (!heeftRevit3D && viewLijst.ToegestaanCreateRevitEigen3DHome())
                        {
                            ComboBoxItem item3D = new ComboBoxItem();
                            item3D.Content = "{3D}";
                            ViewTag.ViewTagRecord tag3D = new ViewTag.ViewTagRecord
                            {
                                Number = index,
                                View = viewLijst.ThreeDs[index].ThreeDView,
                                ViewName = viewLijst.ThreeDs[index].ThreeDName,
                                ViewTitle = viewLijst.ThreeDs[index].ThreeDTitle,
                                ViewType = ViewType.ThreeD
                            };
                            item3D.Tag = tag3D;
                            comboBox.Items.Add(item3D);
                        }
                        // Selection is set after a rebuild, or, when the list is unchanged, only
                        // if an active view was given.
                        SetViewNameComboBoxSelection(comboBox, viewName);
                    }
                    else if (ActieveView != null)
                    {
                        SetViewNameComboBoxSelection(comboBox, viewName);
                    }
                }
            }
            Activating = wasActivating;
        }

        /// <summary>
        /// Selects the item whose caption equals viewname, or the first item when viewname is
        /// empty. With no match the selection is left unchanged. Nothing happens unless Activating
        /// is set and the box has items.
        /// </summary>
        private void SetViewNameComboBoxSelection(ComboBox comboBox, string viewname = "")
        {
            if (Activating && comboBox.Items.Count > 0)
            {
                if (!string.IsNullOrEmpty(viewname))
                {
                    int index = 0;
                    // Captions are searched in cboxViewName, and the position found is applied to
                    // comboBox.
                    foreach (ComboBoxItem item in cboxViewName.Items)
                    {
                        if (viewname == item.Content.ToString())
                        {
                            comboBox.SelectedIndex = index;
                            // A found match clears ComboBoxSelectieZetten before returning.
                            ComboBoxSelectieZetten = false;
                            return;
                        }
                        index++;
                    }
                }
                else
                {
                    comboBox.SelectedIndex = 0;
                }
            }
        }

        /// <summary>
        /// Same check as for 3D views, except that captions are built with GetPlanViewNameComboBox.
        /// That is the formatting GetPlattegrondenNaarComboBox uses for its items, so an unchanged
        /// list compares equal.
        /// </summary>
        private bool ComboBoxGelijkPlgrLijst(ComboBox comboBox, ViewCommon viewlijst)
        {
            bool gelijk = true;
            if (comboBox != null && viewlijst != null)
            {
                if (comboBox.Items.Count != viewlijst.NumPlans)
                {
                    gelijk = false;
                }
                else
                {
                    int index = 0;
                    foreach (ViewCommon.PlanRecord plan in viewlijst.Plans)
                    {
                        if (index >= viewlijst.NumPlans)
                        {
                            break;
                        }
                        string naam = ViewCommon.GetPlanViewNameComboBox(plan);
                        if ((comboBox.Items[index] as ComboBoxItem).Content.ToString() != naam)
                        {
                            gelijk = false;
                            break;
                        }
                        index++;
                    }
                }
            }
            return gelijk;
        }

        /// <summary>
        /// Loads the plan views into the combo box. Unlike the 3D variant, the list is read before
        /// the visibility test, and ReadPlans also receives the active level index along with the
        /// phase and worksheet mode.
        /// </summary>
        public void GetPlattegrondenNaarComboBox(ComboBox comboBox = null, View ActieveView = null)
        {
            DoGetHandlers();
            ViewCommon viewLijst = m_Handler.ViewLijst;
            bool wasActivating = Activating;
            Activating = true;
            viewLijst.ReadPlans(doc, m_Handler.ActieveFase, m_Handler.ActieveBouwlaagIndx, m_Handler.WerkbladMode);
            if (comboBox == null && cboxViewName.IsVisible)
            {
                comboBox = cboxViewName;
            }
            if (comboBox != null && comboBox.IsVisible)
            {
                string viewName = string.Empty;
                if (ActieveView != null)
                {
                    // The active view's name is formatted like the item captions so that
                    // SetViewNameComboBoxSelection can find it.
                    viewName = ViewCommon.GetPlanViewNameComboBox(ActieveView);
                }
                if (!ComboBoxGelijkPlgrLijst(comboBox, viewLijst))
                {
                    comboBox.Items.Clear();
                    int index = 0;
                    if (viewLijst != null)
                    {
                        foreach (ViewCommon.PlanRecord plan in viewLijst.Plans)
                        {
                            if (index >= viewLijst.NumPlans)
                            {
                                break;
                            }
                            string naam = ViewCommon.GetPlanViewNameComboBox(plan);
                            ComboBoxItem item = new ComboBoxItem();
                            item.Content = naam;
                            // ViewType comes from the plan record, so the tag keeps each plan's
                            // own view type rather than a fixed one.
                            ViewTag.ViewTagRecord tag = new ViewTag.ViewTagRecord
                            {
                                Number = plan.PlanNumber,
                                View = plan.PlanView,
                                ViewName = plan.PlanName,
                                ViewTitle = plan.PlanTitle,
                                ViewType = plan.ViewType
                            };
                            item.Tag = tag;
                            item.ToolTip = GetToolTipView(tag.View);
                            comboBox.Items.Add(item);
                            index++;
                        }
                    }
                    SetViewNameComboBoxSelection(comboBox, viewName);
                }
                else if (ActieveView != null)
                {
                    SetViewNameComboBoxSelection(comboBox, viewName);
                }
            }
            Activating = wasActivating;
        }

        /// <summary>
        /// Appends elevation names as plain strings to listBox, or to ListBox2 when it is null.
        /// Nothing is read or added while that box is hidden, and existing items are kept.
        /// </summary>
        public void GetAanzichtenNaarListBox(ListBox listBox)
        {
            if ((listBox ?? ListBox2).IsVisible)
            {
                DoGetHandlers();
                ViewCommon viewLijst = m_Handler.ViewLijst;
                viewLijst.ReadElevations(doc, m_Handler.ActieveFase, m_Handler.WerkbladMode);
                if (listBox == null)
                {
                    listBox = ListBox2;
                }
                int index = 0;
                if (viewLijst != null)
                {
                    foreach (ViewCommon.ElevationRecord elevation in viewLijst.Elevations)
                    {
                        if (index >= viewLijst.NumElevations)
                        {
                            break;
                        }
                        listBox.Items.Add(elevation.ElevationName);
                        index++;
                    }
                }
            }
        }

        /// <summary>
        /// Builds a view's tooltip from its title. A view placed on a sheet gets ' | ', the title
        /// on the sheet, ': ', then sheet number '-' detail number. Example: title A, sheet S1,
        /// detail 3 and sheet title T give 'A | T: S1-3'. Unplaced views get a Dutch 'not placed on
        /// a sheet' suffix. A null view or any exception yields an empty string.
        /// </summary>
        private string GetToolTipView(View view)
        {
            string toolTip = string.Empty;
            try
            {
                if (view != null)
                {
                    string tekst = view.Title;
                    // A non-empty sheet number is what marks the view as placed. get_Parameter
                    // returns null when the view lacks the parameter, and the exception that
                    // follows is absorbed by the catch.
                    string bladNummer = view.get_Parameter(BuiltInParameter.VIEWPORT_SHEET_NUMBER).AsString();
                    if (!string.IsNullOrEmpty(bladNummer))
                    {
                        string nummer = bladNummer + "-" + view.get_Parameter(BuiltInParameter.VIEWPORT_DETAIL_NUMBER).AsString();
                        string titelOpBlad = ViewCommon.GetTitleOnSheet(view);
                        tekst = tekst + " | " + titelOpBlad + ": " + nummer;
                    }
                    else
                    {
                        tekst += " | niet geplaatst op afdrukblad";
                    }
                    toolTip = tekst;
                }
            }
            catch (Exception)
            {
            }
            return toolTip;
        }

        /// <summary>
        /// Sets the combo box's own tooltip for a view and returns whether it did so; it returns
        /// false when either argument is null.
        /// </summary>
        private bool GetToolTipNaarComboBox(ComboBox comboBox, View View)
        {
            bool gezet = false;
            if (comboBox != null && View != null)
            {
                comboBox.ToolTip = GetToolTipView(View);
                gezet = true;
            }
            return gezet;
        }

        /// <summary>
        /// Elevation counterpart of the 3D comparison, matching captions to ElevationName in order
        /// against NumElevations.
        /// </summary>
        private bool ComboBoxGelijkAanzLijst(ComboBox comboBox, ViewCommon viewlijst)
        {
            bool gelijk = true;
            if (comboBox != null && viewlijst != null)
            {
                if (comboBox.Items.Count != viewlijst.NumElevations)
                {
                    gelijk = false;
                }
                else
                {
                    int index = 0;
                    foreach (ViewCommon.ElevationRecord elevation in viewlijst.Elevations)
                    {
                        if (index >= viewlijst.NumElevations)
                        {
                            break;
                        }
                        if ((comboBox.Items[index] as ComboBoxItem).Content.ToString() != elevation.ElevationName)
                        {
                            gelijk = false;
                            break;
                        }
                        index++;
                    }
                }
            }
            return gelijk;
        }

        /// <summary>
        /// Loads elevation views into the combo box. With ReadList false, the list is re-read only
        /// when it is missing or empty, so a caller can reuse what was read before. Rebuild and
        /// selection follow the 3D variant.
        /// </summary>
        public void GetAanzichtenNaarComboBox(ComboBox comboBox = null, View ActieveView = null, bool ReadList = true)
        {
            DoGetHandlers();
            ViewCommon viewLijst = m_Handler.ViewLijst;
            bool wasActivating = Activating;
            Activating = true;
            // Reads when asked to, or when nothing has been read yet.
            if (ReadList || viewLijst.Elevations == null || viewLijst.Elevations.Count <= 0)
            {
                viewLijst.ReadElevations(doc, m_Handler.ActieveFase, m_Handler.WerkbladMode);
            }
            if (comboBox == null && cboxViewName.IsVisible)
            {
                Activating = true;
                comboBox = cboxViewName;
            }
            if (comboBox != null && comboBox.IsVisible)
            {
                string viewName = string.Empty;
                if (ActieveView != null)
                {
                    viewName = ActieveView.getViewName();
                }
                if (!ComboBoxGelijkAanzLijst(comboBox, viewLijst))
                {
                    comboBox.Items.Clear();
                    int index = 0;
                    if (viewLijst != null)
                    {
                        foreach (ViewCommon.ElevationRecord elevation in viewLijst.Elevations)
                        {
                            if (index >= viewLijst.NumElevations)
                            {
                                break;
                            }
                            ComboBoxItem item = new ComboBoxItem();
                            item.Content = elevation.ElevationName;
                            ViewTag.ViewTagRecord tag = new ViewTag.ViewTagRecord
                            {
                                Number = elevation.ElevationNumber,
                                View = elevation.ElevationView,
                                ViewName = elevation.ElevationName,
                                ViewTitle = elevation.ElevationTitle,
                                ViewType = ViewType.Elevation
                            };
                            item.Tag = tag;
                            item.ToolTip = GetToolTipView(tag.View);
                            comboBox.Items.Add(item);
                            index++;
                        }
                    }
                    SetViewNameComboBoxSelection(comboBox, viewName);
                }
                else if (ActieveView != null)
                {
                    SetViewNameComboBoxSelection(comboBox, viewName);
                }
            }
            Activating = wasActivating;
        }

        /// <summary>
        /// Section counterpart of GetAanzichtenNaarListBox, defaulting to ListBox3 and appending
        /// names without clearing.
        /// </summary>
        public void GetDoorsnedenNaarListBox(ListBox listBox)
        {
            if ((listBox ?? ListBox3).IsVisible)
            {
                DoGetHandlers();
                ViewCommon viewLijst = m_Handler.ViewLijst;
                viewLijst.ReadSections(doc, m_Handler.ActieveFase, m_Handler.WerkbladMode);
                if (listBox == null)
                {
                    listBox = ListBox3;
                }
                int index = 0;
                if (viewLijst != null)
                {
                    foreach (ViewCommon.SectionRecord section in viewLijst.Sections)
                    {
                        if (index >= viewLijst.NumSections)
                        {
                            break;
                        }
                        listBox.Items.Add(section.SectionName);
                        index++;
                    }
                }
            }
        }

        /// <summary>
        /// Section counterpart of the comparison, matching captions to SectionName against
        /// NumSections.
        /// </summary>
        private bool ComboBoxGelijkDrsnLijst(ComboBox comboBox, ViewCommon viewlijst)
        {
            bool gelijk = true;
            if (comboBox != null && viewlijst != null)
            {
                if (comboBox.Items.Count != viewlijst.NumSections)
                {
                    gelijk = false;
                }
                else
                {
                    int index = 0;
                    foreach (ViewCommon.SectionRecord section in viewlijst.Sections)
                    {
                        if (index >= viewlijst.NumSections)
                        {
                            break;
                        }
                        if ((comboBox.Items[index] as ComboBoxItem).Content.ToString() != section.SectionName)
                        {
                            gelijk = false;
                            break;
                        }
                        index++;
                    }
                }
            }
            return gelijk;
        }

        /// <summary>
        /// Loads section views like GetAanzichtenNaarComboBox, with the same ReadList rule, and
        /// tags each item as ViewType.Section.
        /// </summary>
        public void GetDoorsnedenNaarComboBox(ComboBox comboBox = null, View ActieveView = null, bool ReadList = true)
        {
            DoGetHandlers();
            ViewCommon viewLijst = m_Handler.ViewLijst;
            bool wasActivating = Activating;
            Activating = true;
            if (ReadList || viewLijst.Sections == null || viewLijst.Sections.Count <= 0)
            {
                viewLijst.ReadSections(doc, m_Handler.ActieveFase, m_Handler.WerkbladMode);
            }
            if (comboBox == null && cboxViewName.IsVisible)
            {
                comboBox = cboxViewName;
            }
            if (comboBox != null && comboBox.IsVisible)
            {
                string viewName = string.Empty;
                if (ActieveView != null)
                {
                    viewName = ActieveView.getViewName();
                }
                if (!ComboBoxGelijkDrsnLijst(comboBox, viewLijst))
                {
                    comboBox.Items.Clear();
                    int index = 0;
                    if (viewLijst != null)
                    {
                        foreach (ViewCommon.SectionRecord section in viewLijst.Sections)
                        {
                            if (index >= viewLijst.NumSections)
                            {
                                break;
                            }
                            ComboBoxItem item = new ComboBoxItem();
                            item.Content = section.SectionName;
                            ViewTag.ViewTagRecord tag = new ViewTag.ViewTagRecord
                            {
                                Number = section.SectionNumber,
                                View = section.SectionView,
                                ViewName = section.SectionName,
                                ViewTitle = section.SectionTitle,
                                ViewType = ViewType.Section
                            };
                            item.Tag = tag;
                            item.ToolTip = GetToolTipView(tag.View);
                            comboBox.Items.Add(item);
                            index++;
                        }
                    }
                    SetViewNameComboBoxSelection(comboBox, viewName);
                }
                else if (ActieveView != null)
                {
                    SetViewNameComboBoxSelection(comboBox, viewName);
                }
            }
            Activating = wasActivating;
        }

        /// <summary>
        /// Details are held as SectionRecord entries, so captions are compared with SectionName
        /// against NumDetails.
        /// </summary>
        private bool ComboBoxGelijkDetLijst(ComboBox comboBox, ViewCommon viewlijst)
        {
            bool gelijk = true;
            if (comboBox != null && viewlijst != null)
            {
                if (comboBox.Items.Count != viewlijst.NumDetails)
                {
                    gelijk = false;
                }
                else
                {
                    int index = 0;
                    foreach (ViewCommon.SectionRecord detail in viewlijst.Details)
                    {
                        if (index >= viewlijst.NumDetails)
                        {
                            break;
                        }
                        if ((comboBox.Items[index] as ComboBoxItem).Content.ToString() != detail.SectionName)
                        {
                            gelijk = false;
                            break;
                        }
                        index++;
                    }
                }
            }
            return gelijk;
        }

        /// <summary>
        /// Loads detail views into the combo box. Unlike elevations and sections it has no ReadList
        /// option and always re-reads. Items are tagged as ViewType.Detail.
        /// </summary>
        public void GetDetailsNaarComboBox(ComboBox comboBox = null, View ActieveView = null)
        {
            DoGetHandlers();
            ViewCommon viewLijst = m_Handler.ViewLijst;
            bool wasActivating = Activating;
            Activating = true;
            viewLijst.ReadDetails(doc, m_Handler.ActieveFase, m_Handler.WerkbladMode);
            if (comboBox == null && cboxViewName.IsVisible)
            {
                comboBox = cboxViewName;
            }
            if (comboBox != null && comboBox.IsVisible)
            {
                string viewName = string.Empty;
                if (ActieveView != null)
                {
                    viewName = ActieveView.getViewName();
                }
                if (!ComboBoxGelijkDetLijst(comboBox, viewLijst))
                {
                    comboBox.Items.Clear();
                    int index = 0;
                    if (viewLijst != null)
                    {
                        foreach (ViewCommon.SectionRecord detail in viewLijst.Details)
                        {
                            if (index >= viewLijst.NumDetails)
                            {
                                break;
                            }
                            ComboBoxItem item = new ComboBoxItem();
                            item.Content = detail.SectionName;
                            ViewTag.ViewTagRecord tag = new ViewTag.ViewTagRecord
                            {
                                Number = detail.SectionNumber,
                                View = detail.SectionView,
                                ViewName = detail.SectionName,
                                ViewTitle = detail.SectionTitle,
                                ViewType = ViewType.Detail
                            };
                            item.Tag = tag;
                            item.ToolTip = GetToolTipView(tag.View);
                            comboBox.Items.Add(item);
                            index++;
                        }
                    }
                    SetViewNameComboBoxSelection(comboBox, viewName);
                }
                else if (ActieveView != null)
                {
                    SetViewNameComboBoxSelection(comboBox, viewName);
                }
            }
            Activating = wasActivating;
        }

        /// <summary>
        /// Appends one item per schedule to listBox, or to ListBoxTabellen when it is null, with no
        /// visibility check and no clearing. Each item shows the caption and carries the schedule
        /// name as tooltip. When at least one was added, the search filter words are rebuilt and
        /// the filter is applied.
        /// </summary>
        public void GetTabellenNaarListBox(ListBox listBox)
        {
            DoGetHandlers();
            SchedulesCommon scheduleLijst = m_Handler.ScheduleLijst;
            scheduleLijst.ReadSchedules(doc);
            if (listBox == null)
            {
                listBox = ListBoxTabellen;
            }
            int index = 0;
            if (scheduleLijst != null)
            {
                foreach (SchedulesCommon.ScheduleRecord schedule in scheduleLijst.Schedules)
                {
                    ListBoxItem item = new ListBoxItem();
                    item.Content = schedule.ScheduleCaption;
                    // Tag holds the item's position in scheduleLijst.Schedules, counted from 0.
                    item.Tag = index;
                    item.ToolTip = schedule.ScheduleName;
                    item.Foreground = FontColor;
                    item.Background = PanelBackground;
                    listBox.Items.Add(item);
                    index++;
                }
            }
            // index counts the schedules added; with none, the search filter is left untouched.
            if (index > 0)
            {
                m_LijstTabellenZoekFilter = UpdateTabellenZoekFilterWoorden();
                FilterTabellenList(true);
            }
        }

        /// <summary>
        /// Sets the tree's font weights to mark the current table view. It returns at once for an
        /// empty tree, a null tvIndeling, or when tvIndeling reports bold already set. The name to
        /// match is the active view's name, or the trimmed m_Handler.ActieveTabel when that is
        /// empty.
        /// </summary>
        private void ZetTabellenTreeViewOpmaak2(TreeView treeview, TreeViewIndeling tvIndeling)
        {
            if (treeview == null || treeview.Items.Count <= 0)
            {
                return;
            }
            if (tvIndeling == null || tvIndeling.TreeViewItemBoldIsGezet)
            {
                return;
            }
            string viewName = string.Empty;
            string actieveTabel = m_Handler.ActieveTabel.Trim();
            View activeView = null;
            // ActiveView is read only from a document that is still valid.
            if (doc != null && doc.IsValidObject)
            {
                activeView = doc.ActiveView;
            }
            if (activeView != null)
            {
                viewName = activeView.getViewName();
            }
            if (string.IsNullOrEmpty(viewName))
            {
                viewName = actieveTabel;
            }
            // Schedules, legends, drafting views and renderings count as table views here.
            bool isTabelView = activeView != null && (activeView.ViewType == ViewType.Schedule || activeView.ViewType == ViewType.Legend || activeView.ViewType == ViewType.DraftingView || activeView.ViewType == ViewType.Rendering);
            // Font weights are reset by view object for other views and by name for table views.
            if (!isTabelView)
            {
                tvIndeling.TreeViewFontWeightNormal(treeview, activeView);
            }
            else
            {
                tvIndeling.TreeViewFontWeightNormal(treeview, viewName);
            }
            // Only table views get a bold item. The walk over top-level items stops at the first
            // one for which ZetBoldTreeViewItem reports success.
            if (!string.IsNullOrEmpty(viewName) && isTabelView)
            {
                foreach (TreeViewItem item in treeview.Items)
                {
                    if (ZetBoldTreeViewItem(item, viewName, tvIndeling))
                    {
                        return;
                    }
                }
            }
        }
    }
}
