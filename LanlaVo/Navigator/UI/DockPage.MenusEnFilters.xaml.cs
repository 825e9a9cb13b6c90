/*
 * Handles the navigator page's right-click context menus, view-type button clicks and view-filter
 * combo boxes for the active Revit document. Each right-click handler loads a named ContextMenu
 * resource, sets its icons and enabled states, opens it on the sender, and sets CancelMouseUp and
 * m_CommandMenuStatus so later handlers know a menu was opened. View buttons and combo boxes write
 * the chosen level, detail and filter values into m_Handler and then ask for a Revit action
 * through MakeRequest or another page handler. Two index converters translate between positions in
 * ListBoxBouwlagen and positions in m_Handler.ViewLijst.Levels, matching them by caption text.
 * Shared page flags such as Activating, CancelMouseUp, VerversLijst and VerversComboBox link these
 * handlers, so the order in which they are set matters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

using Autodesk.Revit;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.UI;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI.Events;
using Autodesk.Revit.DB;


using LanlaVo.Properties;
using SolsarenGereedschap;

using DH = DhRevitCommonUI.UIHelperFuncties;


namespace LanlaVo.Navigator.UI
{
    public partial class DockPage : Page
    {
        /// <summary>
        /// Overschrijven middels ListBox click met tabblad 1
        /// </summary>
        private void ListBoxTabellen_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Does nothing for a missing or invalid document, for family documents, or when a tab
            // other than Tabellen is active.
            if (doc != null && doc.IsValidObject)
                if (!IsFamilyDocument(doc))
                {
                    if (m_TabbladStatus == Tabbladstatus.Tabellen)
                    {
                        // Resets the schedule tree's item counter before GetItemTabellen reads the
                        // clicked item.
                        if (tvSchedules != null)
                            tvSchedules.ResetTreeViewItemCounter();
                        m_CommandMenuStatus = CommandMenuStatus.Tabellen;
                        string schedname = string.Empty;
                        string schednr = string.Empty;
                        object header = null;
                        // GetItemTabellen fills the schedule name, number and header through the
                        // ref arguments. Its return value says whether the click hit an actual
                        // item.
                        bool isItem = GetItemTabellen(ref schedname, ref schednr, ref header);

                        int nr = -1;
                        // A schedule number is needed to pick the item menu. Without one, for
                        // example on empty space or a header, the general Tabellen menu opens
                        // instead.
                        if (isItem == true && (!String.IsNullOrEmpty(schednr)))
                        {
                            contextmenu = this.FindResource("cmMenuListBoxTabellenOpItem") as ContextMenu;
                            SetMenuItemsWithImage(ref contextmenu);
                            contextmenu.PlacementTarget = sender as ListBoxItem;
                            contextmenu.IsOpen = true;
                            if (e != null)
                                e.Handled = true;
                            // CancelMouseUp tells later mouse handlers that this click opened a
                            // menu. TreeViewAfdrukbladen_MouseEnter, for example, skips its
                            // loading step while it is set.
                            CancelMouseUp = true;
                            m_Handler.ActieveTabel = schedname;
                            m_Handler.ActieveTabelNr = schednr;
                            // If schednr is not numeric, ActieveTabelIndx keeps its previous
                            // value, but ListIndexRM still receives -1 because TryParse sets nr to
                            // 0... no: TryParse resets nr, so ListIndexRM becomes 0 on failure.
                            // For "12" both values become 12.
                            if (int.TryParse(schednr, out nr))
                                m_Handler.ActieveTabelIndx = nr;
                            ListIndexRM = nr;
                        }
                        else
                        {
                            contextmenu = this.FindResource("cmMenuListBoxTabellen") as ContextMenu;
                            contextmenu.PlacementTarget = sender as ListBoxItem;

                            SetMenuItemsWithImage(ref contextmenu);

                            contextmenu.IsOpen = true;
                            if (e != null)
                                e.Handled = true;
                            CancelMouseUp = true;
                        }
                    }
                }
        }

        private void cboxViewName_DropDownOpened(object sender, EventArgs e)
        {
            // Fills the view-name combo box with the views that match the active document's
            // current view mode, just before the list drops down. Other modes leave the items as
            // they were.
            ViewModi eiviewmod = GetViewModus(ApplicationCommand.thisApp.doc);
            switch (eiviewmod)
            {
                case ViewModi.Sect:
                    GetDoorsnedenNaarComboBox();
                    break;
                case ViewModi.Elev:
                    GetAanzichtenNaarComboBox();
                    break;
                case ViewModi.Plan:
                    GetPlattegrondenNaarComboBox();
                    break;
                case ViewModi.ThreeD:
                    GetThreeDNaarComboBox();
                    break;
                case ViewModi.Deta:
                    GetDetailsNaarComboBox();
                    break;
                default:
                    break;
            }
            // Sets VerversComboBox when the refill left the box empty, so a later refresh is still
            // requested. It is cleared once items are present.
            VerversComboBox = cboxViewName.Items.Count > 0 ? false : true;
        }

        private void TreeViewAfdrukbladen_MouseEnter(object sender, MouseEventArgs e)
        {
            bool isAfdrukbladenLijst = false;
            // The sheet tree holds only one top-level item, captioned "Lees afdrukbladen in",
            // until the sheets have been read. Hovering over that placeholder triggers the read.
            if (TreeViewAfdrukbladen.Items.Count == 1)
            {
                TreeViewItem tweedelaagsitem = new TreeViewItem();
                tweedelaagsitem = TreeViewAfdrukbladen.Items[0] as TreeViewItem;
                if (tweedelaagsitem != null && (tweedelaagsitem.Parent == TreeViewAfdrukbladen))
                    if (tweedelaagsitem.Header.ToString() == "Lees afdrukbladen in")
                        isAfdrukbladenLijst = true;
            }

            // Loading is skipped while a context menu has just opened (CancelMouseUp), while a
            // view is being activated (Activating), and for family documents.
            if (isAfdrukbladenLijst && (!CancelMouseUp) && (!Activating))
                if (doc != null && (!doc.IsFamilyDocument))
                {
                    if (e != null)
                        e.Handled = true;

                    // Reuses the sheets button handler to fill the tree, then clears
                    // CancelMouseUp.
                    btnAfdrukbladen_Click(sender, e);
                    CancelMouseUp = false;
                }
        }

        /// <summary>
        /// Omrekenen tussen de index uit de ListBoxBouwlagen en de interne nummering wanneer er in de ListBoxBouwlagen
        /// subbouwlagen getoond worden.
        /// Bij een negatieve index wordt de listindex uit de listbox gehaald.
        /// </summary>
        private int ListBoxBouwlagenIndexNaarBouwlaagIndx(int LijstIndex)
        {
            // -1 is returned on every failure path: no list, an empty list, no handler or view
            // list, an out-of-range index, or a caption with no matching level.
            int iBouwlaagIndx = -1;

            if ((ListBoxBouwlagen == null) || (ListBoxBouwlagen.Items.Count <= 0) || (m_Handler == null) || (m_Handler.ViewLijst == null))
                return iBouwlaagIndx;

            // When sub-levels are shown, the list index is returned unchanged.
            if (ToonSubBouwlagenLagen == true)
                return LijstIndex;

            if (LijstIndex < 0)
                LijstIndex = ListBoxBouwlagen.SelectedIndex;

            if ((LijstIndex < 0) || (LijstIndex > (ListBoxBouwlagen.Items.Count - 1)))
                return iBouwlaagIndx;

            ViewCommon vc = m_Handler.ViewLijst;
            int bl_indx_sort = -1;
            int listindx = 0;
            // Walks to the list item at LijstIndex, takes its text, and returns the position of
            // the first level in vc.Levels whose LevelCaption has the same text. Example: list
            // item 1 reads "B" and Levels captions are A, C, D, B, so the result is 3. Every entry
            // in Items must be a ListBoxItem, or the foreach cast throws.
            foreach (ListBoxItem li in ListBoxBouwlagen.Items)
            {
                if ((li != null) && (listindx == LijstIndex))
                {
                    // listindx is reused here as the counter for the inner level loop.
                    listindx = 0;
                    string lb_name = li.Content.ToString();
                    foreach (ViewCommon.LevelRecord lr in vc.Levels)
                    {
                        if (lr.LevelCaption == lb_name)
                        {
                            bl_indx_sort = listindx;
                            break;
                        }
                        listindx++;
                    }
                    break;
                }
                listindx++;
            }

            return bl_indx_sort;
        }
        /// <summary>
        /// Omrekenen tussen de interne nummering en de index uit de ListBoxBouwlagen, wanneer er in de ListBoxBouwlagen
        /// subbouwlagen getoond worden.
        /// </summary>
        private int BouwlaagIndxNaarListBoxBouwlagenIndex(int BouwlaagIndex)
        {
            // Works the opposite way from ListBoxBouwlagenIndexNaarBouwlaagIndx. It returns -1 for
            // a missing list, handler or view list, an index outside vc.Levels, or a caption that
            // no list item shows.
            int iListIndx = -1;

            if ((ListBoxBouwlagen == null) || (ListBoxBouwlagen.Items.Count <= 0) || (m_Handler == null) || (m_Handler.ViewLijst == null))
                return iListIndx;

            // When sub-levels are shown, the index is returned unchanged.
            if (ToonSubBouwlagenLagen == true)
                return BouwlaagIndex;

            ViewCommon vc = m_Handler.ViewLijst;
            if ((BouwlaagIndex < 0) || (BouwlaagIndex > (vc.Levels.Count - 1)))
                return iListIndx;

            int listindx = -1;
            int bl_indx_sort = 0;
            // Finds the level record at BouwlaagIndex, then returns the position of the first list
            // item whose text equals that record's LevelCaption. Example: Levels[3] is "B" and the
            // list reads A, B, so the result is 1.
            foreach (ViewCommon.LevelRecord lr in vc.Levels)
            {
                if ((lr != null) && (bl_indx_sort == BouwlaagIndex))
                {
                    // bl_indx_sort is reused here as the counter for the inner list loop.
                    bl_indx_sort = 0;
                    string lb_name = lr.LevelCaption;
                    foreach (ListBoxItem listitem in ListBoxBouwlagen.Items)
                    {
                        if (listitem.Content.ToString() == lb_name)
                        {
                            listindx = bl_indx_sort;
                            break;
                        }
                        bl_indx_sort++;
                    }
                    break;
                }
                bl_indx_sort++;
            }
            return listindx;
        }

        private void btnDet_Click(object sender, RoutedEventArgs e)
        {
            // Family documents are rejected here only while the dark theme is active.
            if (IsDarkTheme())
                if (IsFamilyDocument(doc))
                    return;
            // Holding Ctrl during the click switches on 3D locked mode. The checkbox mirrors this,
            // and m_Handler.ThreeDLockedMode is then read from the checkbox.
            bool ctrd = IsControlDown();
            cb3Dlocked.IsChecked = ctrd;
            if (e != null)
                e.Handled = true;
            btnViewToLastStatus();
            // The current view mode is read before gotoViewMod is forced to Deta further down. The
            // tests below compare against this earlier mode.
            ViewModi eiviewmod = GetViewModus(doc);
            gotoViewMod = eiviewmod;
            // Stores the level selected in the list, converted to the level index used in
            // m_Handler.
            m_Handler.ActieveBouwlaagIndx = ListBoxBouwlagenIndexNaarBouwlaagIndx(ListBoxBouwlagen.SelectedIndex);
            m_TabbladStatus = Tabbladstatus.Views;
            VerversLijst = true;
            m_Handler.DialogFase = m_Handler.ActieveFase;
            if (cb3Dlocked.IsChecked != null)
                m_Handler.ThreeDLockedMode = (bool)cb3Dlocked.IsChecked;
            bool isdetail = m_Handler.ActieveViewType == ViewCommon.ViewTypes.Detail;
            // The combo box is not refilled in two cases: Detail is already the mode and 3D locked
            // mode is on, or the active view type is Detail while a 3D or perspective view is
            // shown without locked mode. In both cases WisselViewIndx is cleared.
            if (((gotoViewMod == ViewModi.Deta) && m_Handler.ThreeDLockedMode) ||
                (isdetail && ((eiviewmod == ViewModi.ThreeD) || eiviewmod == ViewModi.Persp) && (!m_Handler.ThreeDLockedMode)))
            {
                WisselViewIndx = false;   // Geen actie in GetCurrentFromComboBox() bij DetEvent();
            }
            else
            {
                // When moving to details from another state, the remembered detail name is cleared
                // if the active type was already Detail, and the combo box is refilled with
                // details.
                if (isdetail)
                    m_Handler.ActieveDetail = string.Empty;
                GetDetailsNaarComboBox();
                VerversComboBox = cboxViewName.Items.Count > 0 ? false : true;
            }
            // Because && binds tighter than ||, this reads: the mode is already Deta, or (the
            // active type is Detail AND a 3D or perspective view is shown AND locked mode is on).
            bool setviewindx = ((gotoViewMod == ViewModi.Deta)
                || (isdetail && ((eiviewmod == ViewModi.ThreeD) || (eiviewmod == ViewModi.Persp))
                && (m_Handler.ThreeDLockedMode)))
                ? true : false;
            gotoViewMod = ViewModi.Deta;
            m_Handler.ActieveViewType = ViewCommon.ViewTypes.Detail;
            // SetViewIndx works out the detail index from the previous index, the setviewindx flag
            // and the remembered detail name.
            CurrentDetIndx = SetViewIndx(CurrentDetIndx, setviewindx, m_Handler.ActieveDetail);

            // Activating is set before the combo box selection changes. Handlers on this page that
            // check it, such as the filter close and tree hover handlers, skip their work while it
            // is set.
            Activating = true;
            if ((CurrentDetIndx >= 0) && cboxViewName.Items.Count > 0)
                if (eiviewmod == gotoViewMod)
                {
                    cboxViewName.SelectedIndex = CurrentDetIndx;
                    ComboBoxSelectieZetten = false;
                    VerversComboBox = false;
                }
            // In locked mode, while staying in detail mode, the view list is told which view to
            // show, taken from the combo box item at CurrentDetIndx.
            if ((eiviewmod == gotoViewMod) && (m_Handler.ThreeDLockedMode == true))
                m_Handler.ViewLijst.ToonViewIndex = InqViewIndxFromComboboxItem(cboxViewName, CurrentDetIndx);
            // Asks for a detail when the index is non-negative and either lies inside Details or
            // the list is empty. Otherwise, or when Details is null, asks for a section. With 3
            // details: index 2 asks for a detail, while 5 or -1 asks for a section.
            if ((m_Handler.ViewLijst.Details != null) &&
                ((CurrentDetIndx < m_Handler.ViewLijst.Details.Count) || (m_Handler.ViewLijst.Details.Count == 0)) &&
                (CurrentDetIndx >= 0))
                MakeRequest(RequestId.ToonDetail);
            else
                MakeRequest(RequestId.ToonDoorsnede);
        }

        private void SetOpenAfdrukBeschikbaar(ref ContextMenu cm, Autodesk.Revit.DB.View view)
        {
            // When view is null, the menu is left as it is. Otherwise only the first item whose
            // name starts with "OpenAfdruk" is changed.
            if (view != null)
                foreach (Object mi in cm.Items)
                {
                    MenuItem menitem = mi as MenuItem;
                    if (menitem != null)
                        if (menitem.Name.StartsWith("OpenAfdruk"))
                        {
                            // The built-in parameter id is built from a negative integer cast to
                            // BuiltInParameter. The menu item is enabled only when that parameter
                            // has a value on the view.
                            bool viewgeplaatst = view.get_Parameter((BuiltInParameter)(-1005000 - 206)).HasValue;  // Geplaatst op Afdrukblad Element_Id                        
                            menitem.IsEnabled = viewgeplaatst;
                            break;
                        }
                }
        }

        private void SetVerwijderViewBeschikbaar(ref ContextMenu cm)
        {
            if (cboxViewName.Items == null)
                return;
            if ((m_UIApp == null) || (doc == null))
                return;

            // Deleting a view is allowed when the combo box offers more than one view. Otherwise
            // it is still allowed if another open UI view besides the active view exists.
            bool verwijderbaar = cboxViewName.Items.Count > 1 ? true : false;
            if (!verwijderbaar)
            {
                IList<UIView> l = m_UIApp.ActiveUIDocument.GetOpenUIViews();
                if (l != null)
                    foreach (UIView uv in l)
                    {
                        Autodesk.Revit.DB.View vw = doc.GetElement(uv.ViewId) as Autodesk.Revit.DB.View;
                        if (vw != null && vw.IsValidObject && vw.Id != doc.ActiveView.Id)
                        {
                            verwijderbaar = true;
                            break;
                        }
                    }
            }
            // Only the first item whose name starts with "DeleteCboxItem" is enabled or disabled.
            foreach (Object o in cm.Items)
            {
                MenuItem m = o as MenuItem;
                if (m != null)
                    if (m.Name.StartsWith("DeleteCboxItem"))
                    {
                        m.IsEnabled = verwijderbaar;
                        break;
                    }
            }
        }

        private void SetMenuItemsWithImage(ref ContextMenu cm)
        {
            if (cm != null)
            {
                BitmapImage image = new BitmapImage();
                // Icons are chosen by substring tests in an else-if chain, and the first match
                // wins. Longer names must be tested before their shorter prefixes: DeleteLevel
                // before Delete, DuplicateViewWithDetailling and DuplicateViewAsDependet before
                // DuplicateView, and RenameSheet before Rename. Moving a test changes which icon
                // an item gets. Items that match no name keep their current icon.
                foreach (Object mi in cm.Items)
                {
                    MenuItem menitem = mi as MenuItem;
                    if (menitem != null)
                        if (menitem.Name.Contains("DeleteLevel"))
                        {
                            image = DH.getPngImage(LanlaVo.Properties.Resources.Nav_Verwijder_bouwlaag);
                            menitem.Icon = new Image { Source = image };
                        }
                        else
                            if (menitem.Name.Contains("Delete"))
                        {
                            image = DH.getPngImage(LanlaVo.Properties.Resources.Verwijderen);
                            menitem.Icon = new Image { Source = image };
                        }
                        else
                                if (menitem.Name.Contains("InsertFloorPlan"))
                        {
                            image = DH.getPngImage(LanlaVo.Properties.Resources.RevFloorPlan);
                            menitem.Icon = new Image { Source = image };
                        }
                        else
                                if (menitem.Name.Contains("InsertElevation"))
                        {
                            image = DH.getPngImage(LanlaVo.Properties.Resources.RevElevation);
                            menitem.Icon = new Image { Source = image };
                        }
                        else
                                if (menitem.Name.Contains("InsertSection"))
                        {
                            image = DH.getPngImage(LanlaVo.Properties.Resources.RevSection);
                            menitem.Icon = new Image { Source = image };
                        }
                        else
                                if (menitem.Name.Contains("InsertDetail"))
                        {
                            image = DH.getPngImage(LanlaVo.Properties.Resources.RevDetail);
                            menitem.Icon = new Image { Source = image };
                        }
                        else
                                if (menitem.Name.Contains("InsertDefault3D"))
                        {
                            image = DH.getPngImage(LanlaVo.Properties.Resources.RevHome3D);
                            menitem.Icon = new Image { Source = image };
                        }
                        else
                                if (menitem.Name.Contains("InsertCamera"))
                        {
                            image = DH.getPngImage(LanlaVo.Properties.Resources.RevCamera);
                            menitem.Icon = new Image { Source = image };
                        }
                        else
                                    if (menitem.Name.Contains("Configuration"))
                        {
                            image = DH.getPngImage(LanlaVo.Properties.Resources.Instellingen);
                            menitem.Icon = new Image { Source = image };
                        }
                        else
                                        if (menitem.Name.Contains("InsertLevelAbove"))
                        {
                            image = DH.getPngImage(LanlaVo.Properties.Resources.NavBouwlaag_erboven_32x32_px);
                            menitem.Icon = new Image { Source = image };
                        }
                        else
                                            if (menitem.Name.Contains("InsertLevelUnder"))
                        {
                            image = DH.getPngImage(LanlaVo.Properties.Resources.NavBouwlaag_eronder_32x32_px);
                            menitem.Icon = new Image { Source = image };
                        }
                        else
                                                if (menitem.Name.Contains("DuplicateViewWithDetailling"))
                        {
                            image = DH.getPngImage(LanlaVo.Properties.Resources.Nav_Dupliceer_view_met_annotatie);
                            menitem.Icon = new Image { Source = image };
                        }
                        else
                                                    if (menitem.Name.Contains("DuplicateViewAsDependet"))
                        {
                            image = DH.getPngImage(LanlaVo.Properties.Resources.Nav_Dupliceer_view_als_afhankelijk);
                            menitem.Icon = new Image { Source = image };
                        }
                        else
                                                        if (menitem.Name.Contains("DuplicateView"))
                        {
                            image = DH.getPngImage(LanlaVo.Properties.Resources.Nav_Dupliceer_view);
                            menitem.Icon = new Image { Source = image };
                        }
                        else
                                                            if (menitem.Name.Contains("DuplicateSheetWithDetailling"))
                        {
                            image = DH.getPngImage(LanlaVo.Properties.Resources.Nav_Dupliceer_afdrukblad_met_annotatie);
                            menitem.Icon = new Image { Source = image };
                        }
                        else
                                                                if (menitem.Name.Contains("DuplicateSheetAsDependet"))
                        {
                            image = DH.getPngImage(LanlaVo.Properties.Resources.Nav_Dupliceer_afdrukblad_als_afhankelijk);
                            menitem.Icon = new Image { Source = image };
                        }
                        else
                                                                    if (menitem.Name.Contains("DuplicateSheet"))
                        {
                            image = DH.getPngImage(LanlaVo.Properties.Resources.Nav_Dupliceer_afdrukblad);
                            menitem.Icon = new Image { Source = image };
                        }
                        else
                                                                        if (menitem.Name.Contains("BrowserOrganisation"))
                        {
                            image = DH.getPngImage(LanlaVo.Properties.Resources.Nav_Groepeer_en_sorteer);
                            menitem.Icon = new Image { Source = image };
                        }
                        else
                                                                            if (menitem.Name.Contains("SelectAllSheetItems"))
                        {
                            image = DH.getPngImage(LanlaVo.Properties.Resources.Nav_Selecteer_alle_afdrukbladen);
                            menitem.Icon = new Image { Source = image };
                        }
                        else
                                                                                if (menitem.Name.Contains("RenameSheet"))
                        {
                            image = DH.getPngImage(LanlaVo.Properties.Resources.Nav_Naam_afdrukblad_wijzigen_32x32_px);
                            menitem.Icon = new Image { Source = image };
                        }
                        else
                                                                                    if (menitem.Name.Contains("CreateSheet"))
                        {
                            image = DH.getPngImage(LanlaVo.Properties.Resources.Nav_Nieuw_afdrukblad);
                            menitem.Icon = new Image { Source = image };
                        }
                        else
                                                                                        if (menitem.Name.Contains("OpenView"))
                        {
                            image = DH.getPngImage(LanlaVo.Properties.Resources.Nav_Open_view);
                            menitem.Icon = new Image { Source = image };
                        }
                        else
                                                                                            if (menitem.Name.Contains("OpenAfdruk"))
                        {
                            // Items whose names contain OpenAfdruk and OpenSheet get the same
                            // image.
                            image = DH.getPngImage(LanlaVo.Properties.Resources.Nav_Open_afdrukblad_v2);
                            menitem.Icon = new Image { Source = image };
                        }
                        else
                                                                                                if (menitem.Name.Contains("OpenSheet"))
                        {
                            image = DH.getPngImage(LanlaVo.Properties.Resources.Nav_Open_afdrukblad_v2);
                            menitem.Icon = new Image { Source = image };
                        }
                        else
                                                                                                    if (menitem.Name.Contains("ReplaceViewOnSheet"))
                        {
                            image = DH.getPngImage(LanlaVo.Properties.Resources.Nav_Vervang_view);
                            menitem.Icon = new Image { Source = image };
                        }
                        else
                                                                                                        if (menitem.Name.Contains("RemoveFromSheetItem"))
                        {
                            image = DH.getPngImage(LanlaVo.Properties.Resources.Nav_Verwijder_van_afdrukblad);
                            menitem.Icon = new Image { Source = image };
                        }
                        else
                                                                                                            if (menitem.Name.Contains("PrintSheet"))
                        {
                            image = DH.getPngImage(LanlaVo.Properties.Resources.NavExport_v2_32x32_px);
                            menitem.Icon = new Image { Source = image };
                        }
                        else
                                                                                                                if (menitem.Name.Contains("CreateSheet"))
                        {
                            image = DH.getPngImage(LanlaVo.Properties.Resources.Nav_Nieuw_afdrukblad_32x32_px);
                            menitem.Icon = new Image { Source = image };
                        }
                        else
                                                                                                                    if (menitem.Name.Contains("CreateDrafting"))
                        {
                            image = DH.getPngImage(LanlaVo.Properties.Resources.Nav_Nieuwe_2D_tekening);
                            menitem.Icon = new Image { Source = image };
                        }
                        else
                                                                                                                        if (menitem.Name.Contains("CreateLegend"))
                        {
                            image = DH.getPngImage(LanlaVo.Properties.Resources.Nav_Nieuwe_legenda);
                            menitem.Icon = new Image { Source = image };
                        }
                        else
                                                                                                                            if (menitem.Name.Contains("CreateSchedule"))
                        {
                            image = DH.getPngImage(LanlaVo.Properties.Resources.Nav_Nieuw_tabel_32x32_px);
                            menitem.Icon = new Image { Source = image };
                        }
                        else
                                                                                                                                if (menitem.Name.Contains("Rename"))
                        {
                            image = DH.getPngImage(LanlaVo.Properties.Resources.Nav_Naam_wijzigen_v2_32x32_px);
                            menitem.Icon = new Image { Source = image };
                        }
                        else
                                                                                                                                    if (menitem.Name.Contains("NaarVoorgrond"))
                        {
                            image = DH.getPngImage(LanlaVo.Properties.Resources.Nav_Naar_voorgrond_32x32_px);
                            menitem.Icon = new Image { Source = image };
                        }
                }
            }
        }

        private void btnDrsn_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The five view-button right-click handlers below share one pattern and differ only in
            // the CommandMenuStatus they record and the menu resource they load. They act only
            // outside family documents and on the Views tab.
            if (!IsFamilyDocument(doc))
                if (m_TabbladStatus == Tabbladstatus.Views)
                {
                    // Records which button's menu is open. The menu is then loaded, its icons are
                    // set, OpenAfdruk is enabled only when the active view has the
                    // placed-parameter value, and the menu opens on the button.
                    m_CommandMenuStatus = CommandMenuStatus.Drsn;
                    string cmName = "cmMenuBtnDrsn";
                    contextmenu = this.FindResource(cmName) as ContextMenu;
                    SetMenuItemsWithImage(ref contextmenu);
                    SetOpenAfdrukBeschikbaar(ref contextmenu, doc.ActiveView);
                    contextmenu.PlacementTarget = sender as RadioButton;
                    contextmenu.IsOpen = true;
                    if (e != null)
                        e.Handled = true;
                    CancelMouseUp = true;
                }
        }
        private void btnDet_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (!IsFamilyDocument(doc))
                if (m_TabbladStatus == Tabbladstatus.Views)
                {
                    // Same flow as the section button menu, but for the detail button and
                    // cmMenuBtnDet.
                    m_CommandMenuStatus = CommandMenuStatus.Det;
                    string cmName = "cmMenuBtnDet";
                    contextmenu = this.FindResource(cmName) as ContextMenu;
                    SetMenuItemsWithImage(ref contextmenu);
                    SetOpenAfdrukBeschikbaar(ref contextmenu, doc.ActiveView);
                    contextmenu.PlacementTarget = sender as RadioButton;
                    contextmenu.IsOpen = true;
                    if (e != null)
                        e.Handled = true;
                    CancelMouseUp = true;
                }
        }
        private void btnAanz_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (!IsFamilyDocument(doc))
                if (m_TabbladStatus == Tabbladstatus.Views)
                {
                    // Same flow as the section button menu, but for the elevation button and
                    // cmMenuBtnAanz.
                    m_CommandMenuStatus = CommandMenuStatus.Aanz;
                    string cmName = "cmMenuBtnAanz";
                    contextmenu = this.FindResource(cmName) as ContextMenu;
                    SetMenuItemsWithImage(ref contextmenu);
                    SetOpenAfdrukBeschikbaar(ref contextmenu, doc.ActiveView);
                    contextmenu.PlacementTarget = sender as RadioButton;
                    contextmenu.IsOpen = true;
                    if (e != null)
                        e.Handled = true;
                    CancelMouseUp = true;
                }
        }
        private void btnPlg_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (!IsFamilyDocument(doc))
                if (m_TabbladStatus == Tabbladstatus.Views)
                {
                    // Same flow as the section button menu, but for the floor-plan button and
                    // cmMenuBtnPlgr.
                    m_CommandMenuStatus = CommandMenuStatus.Plg;
                    string cmName = "cmMenuBtnPlgr";
                    contextmenu = this.FindResource(cmName) as ContextMenu;
                    SetMenuItemsWithImage(ref contextmenu);
                    SetOpenAfdrukBeschikbaar(ref contextmenu, doc.ActiveView);
                    contextmenu.PlacementTarget = sender as RadioButton;
                    contextmenu.IsOpen = true;
                    if (e != null)
                        e.Handled = true;
                    CancelMouseUp = true;
                }
        }
        private void btn3D_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (!IsFamilyDocument(doc))
                if (m_TabbladStatus == Tabbladstatus.Views)
                {
                    // Same flow as the section button menu, but for the 3D button and cmMenuBtn3D.
                    m_CommandMenuStatus = CommandMenuStatus.DrieD;
                    string cmName = "cmMenuBtn3D";
                    contextmenu = this.FindResource(cmName) as ContextMenu;
                    SetMenuItemsWithImage(ref contextmenu);
                    SetOpenAfdrukBeschikbaar(ref contextmenu, doc.ActiveView);
                    contextmenu.PlacementTarget = sender as RadioButton;
                    contextmenu.IsOpen = true;
                    if (e != null)
                        e.Handled = true;
                    CancelMouseUp = true;
                }
        }

        private void OpenDialogPhases_Click(object sender, RoutedEventArgs e)
        {
            if (!IsFamilyDocument(doc))
                if (m_Handler != null)
                {
                    // The phases dialog is opened through a request to the handler.
                    // m_VerversProjInfo is set together with CancelMouseUp.
                    MakeRequest(RequestId.DialogPhases);
                    if (e != null)
                        e.Handled = true;
                    CancelMouseUp = true;
                    m_VerversProjInfo = true;
                }
        }

        private void CommandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {
        }

        private void TreeViewAfdrukbladen_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {

        }

        private void OpenSheet_Click(object sender, RoutedEventArgs e)
        {
            bool bOpen = false;

            // _nearestAfdr is the sheet tree item stored for the current menu. It is opened only
            // when the tree classifies it as item type 1.
            TreeViewItem newViewItem = _nearestAfdr;

            if (newViewItem != null)
            {
                if (tvAfdrukbladen.GetItemTypeAfdrukbladenTreeView(newViewItem) == 1)
                    bOpen = OpenAfdrukblad(newViewItem);
                // The event is marked handled only when a sheet was actually opened. Otherwise
                // routing continues.
                if (bOpen && e != null)
                    e.Handled = true;
            }
        }

        private void SelectAllSheetItems_Click(object sender, RoutedEventArgs e)
        {
            bool done = false;
            TreeViewItem newafdrukImagesSelectedItem = null;
            if (TreeViewAfdrukbladen.Items != null)
                if (TreeViewAfdrukbladen.Items.Count > 0)
                    newafdrukImagesSelectedItem = TreeViewAfdrukbladen.Items[0] as TreeViewItem;
            // First route: when the first top-level item's header contains "Afdrukbladen",
            // selecting it and running the tree's mouse-up handler with null args selects all
            // sheets. Any exception leaves done false, so the manual route below runs instead.
            if ((newafdrukImagesSelectedItem != null) && (newafdrukImagesSelectedItem.Header.ToString().Contains("Afdrukbladen")))
                try
                {
                    newafdrukImagesSelectedItem.IsSelected = true;
                    TreeViewAfdrukbladen_MouseUp(sender, null);
                    if (e != null)
                        e.Handled = true;
                    done = true;
                }
                catch (Exception consume)
                {
                    string dumtxt = consume.Message;
                }
            if (!done)
            {
                // Manual route: the existing selection is cleared, then each top-level child is
                // added through AddTreeViewSelectie. After every successful add, the tree
                // formatting is refreshed and the selection is pushed to Revit.
                this.afdrukbladenselectie.Clear();
                selectedTreeViewItemsClear();
                foreach (TreeViewItem child in TreeViewAfdrukbladen.Items)
                {
                    // done is passed by ref and also set from the return value, so the outcome of
                    // each child decides whether the refresh runs for it.
                    done = tvAfdrukbladen.AddTreeViewSelectie(child, ref done, true, 1);
                    if (done)
                    {
                        SetItemsSelectionTreeView(TreeViewAfdrukbladen);
                        ZetAfdrukbladenTreeViewOpmaak(TreeViewAfdrukbladen);
                        tvAfdrukbladen.ZetSelectieAfdrukbladenInRevit();
                    }
                }
            }
        }

        private void CommandBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {

        }

        private void PrintSheetCombinedItem_Click(object sender, RoutedEventArgs e)
        {
            // The combined and single print items both call PrintSheetItems with the same sender
            // and args.
            PrintSheetItems(sender, e);
        }

        private void PrintSheetItem_Click(object sender, RoutedEventArgs e)
        {
            PrintSheetItems(sender, e);
        }

        private List<string> ViewFilterWaardes(Parameter Filter)
        {
            // Returns null when Filter is null or the phase collector finds no elements. Otherwise
            // the first entry is always the cboxGeenFilter "no filter" text.
            if (Filter != null)
            {
                FilteredElementCollector col = null;
                col = ViewCommon.ViewsCollectorInPhase(doc, null);

                if (col.Count<Autodesk.Revit.DB.Element>() > 0)
                {
                    
                    List<string> filtwaardes = new List<string>();
                    filtwaardes.Add(cboxGeenFilter);
                    // Gathers the distinct, non-empty string values of the parameter with Filter's
                    // definition name across all non-template views, in collector order. Example:
                    // views holding "A", "B", "A" and "" give [cboxGeenFilter, "A", "B"]. Values
                    // for which AsString returns null or empty are skipped.
                    foreach (Autodesk.Revit.DB.Element elem in col)
                    {
                        Autodesk.Revit.DB.View v = elem as Autodesk.Revit.DB.View;
                        if ((v != null) && (!v.IsTemplate))
                        {
                            string filtername = Filter.Definition.Name;
                            Parameter p = v.LookupParameter(filtername);
                            if (p != null && p.HasValue)
                            {
                                string filterwaarde = p.AsString();
                                if (!string.IsNullOrEmpty(filterwaarde) && (!filtwaardes.Contains(filterwaarde)))
                                    filtwaardes.Add(filterwaarde);
                            }
                        }
                    }
                    return filtwaardes;
                }
            }
            return null;
        }

        private void cboxFilt1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        private void cboxFilt2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        private void cboxFilt1_DropDownOpened(object sender, EventArgs e)
        {
            // The first filter box is refilled only when its Tag is set.
            if (cboxFilt1.Tag != null)
            {
                VulComboBoxViewFilters(1);
            }
        }
        private void cboxFilt2_DropDownOpened(object sender, EventArgs e)
        {
            // The second filter box is refilled only when its Tag is set.
            if (cboxFilt2.Tag != null)
            {
                VulComboBoxViewFilters(2);
            }
        }

        private void cboxFilt1_DropDownClosed(object sender, EventArgs e)
        {
            string oudewaarde = m_Handler != null && m_Handler.ViewLijst != null ? m_Handler.ViewLijst.Filter1Waarde : string.Empty;
            // The typed or chosen text is stored as Filter1Waarde unless a view is being
            // activated. Choosing the cboxGeenFilter entry stores an empty string, which clears
            // the filter.
            if ((m_Handler != null) && (m_Handler.ViewLijst != null) && (!Activating))
            {
                string nieuwewaarde = cboxFilt1.Text.ToString();
                if (nieuwewaarde == cboxGeenFilter)
                    m_Handler.ViewLijst.Filter1Waarde = string.Empty;
                else
                    m_Handler.ViewLijst.Filter1Waarde = nieuwewaarde;
            }
            // When the view list reports a filter change, the list and the combo box are marked
            // for refresh and the views button handler rebuilds them. FilterGewijzigd is cleared
            // only after that rebuild, so the next close reacts only to a new change.
            if (m_Handler != null && m_Handler.ViewLijst != null && m_Handler.ViewLijst.FilterGewijzigd)
            {
                VerversLijst = true;
                VerversComboBox = true;
                m_FilterGewijzigd = true;
                RoutedEventArgs e0 = null;
                btnViews_Click(sender, e0);
                m_Handler.ViewLijst.FilterGewijzigd = false;
            }
            // CancelMouseUp is cleared on every close, whether or not the filter changed.
            CancelMouseUp = false;
        }
    }
}
