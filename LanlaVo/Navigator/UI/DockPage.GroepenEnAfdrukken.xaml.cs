/*
 * Handles events on the dock page for groups, sheets, schedules and printing, and turns clicks and
 * text input into settings on m_Handler followed by a MakeRequest call with a RequestId. The
 * handler fields each request reads, such as ActieveGroup, AfdrukLijst and the export flags, are
 * always assigned before MakeRequest is called. CancelMouseUp and Activating are shared guards:
 * most handlers return early while either is set. Sheet printing runs in order: collect the tree
 * selection, build the print list, show the print dialog, then request the print. Drag and drop
 * uses GetNearestContainer and CheckDropTarget to decide whether a tree item may be dropped on
 * another.
 */
namespace LanlaVo.Navigator.UI
{
    using Autodesk.Revit.DB;
    using Autodesk.Revit.UI;
    using DhRevitDBBCommon;
    using AlroVik;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Management;
    using System.Printing;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Forms;
    using System.Windows.Input;
    using System.Windows.Media;
    using ZenneZo.UI;
    using ApplicatieLader;
    using DhMeldingen;
    using TextComboBox = System.Windows.Controls.ComboBox;
    using TextBlock = System.Windows.Controls.TextBlock;
    using TextBox = System.Windows.Controls.TextBox;
    using MessageBox = System.Windows.MessageBox;
    using ProjectTemplate;
    using ZenneZo;

    using OpenFileDialog = System.Windows.Forms.OpenFileDialog;
    using static FamilyCommon;
    using static SheetCommon;
    using DhCenS.Windows.Forms.TreeViews;
    using DhDoc.Windows.Forms;
    using DhUBI.Windows.Forms.Forms;
    using DhCenS.Windows.Forms.Forms;

    /// <summary>
    /// Logica voor DockPage.xaml.
    /// </summary>
    public partial class DockPage : Page
    {
        #region Evenhandlers

        /// <summary>
        /// Runs when the second filter combo box closes. It copies the chosen text into the view
        /// list's second filter value, then reloads the views when the view list reports that its
        /// filter changed.
        /// </summary>
        private void cboxFilt2_DropDownClosed(object sender, EventArgs e)
        {
            string filt2 = m_Handler != null && m_Handler.ViewLijst != null ? m_Handler.ViewLijst.Filter2Waarde : string.Empty;
            if (m_Handler != null)
            {
                if (m_Handler.ViewLijst != null)
                {
                    // While Activating is set, the combo text is not copied, so the existing
                    // filter value stays as it is.
                    if (!Activating)
                    {
                        string cb2 = cboxFilt2.Text.ToString();
                        // Choosing the cboxGeenFilter entry clears the filter to an empty string
                        // instead of storing that entry's text as a filter.
                        if (cb2 == cboxGeenFilter)
                        {
                            m_Handler.ViewLijst.Filter2Waarde = string.Empty;
                        }
                        else
                        {
                            m_Handler.ViewLijst.Filter2Waarde = cb2;
                        }
                    }
                }
            }

            // The reload only happens when FilterGewijzigd is set. The flag is reset after
            // btnViews_Click, so a later close with no filter change does not reload again.
            if (m_Handler != null && m_Handler.ViewLijst != null && m_Handler.ViewLijst.FilterGewijzigd)
            {
                VerversLijst = true;
                VerversComboBox = true;
                m_FilterGewijzigd = true;
                // btnViews_Click is called directly with null event args and the same sender,
                // after the refresh flags above are set.
                RoutedEventArgs e1 = null;
                btnViews_Click(sender, e1);
                m_Handler.ViewLijst.FilterGewijzigd = false;
            }

            // Cleared on every close so that the mouse-up and text-changed handlers, which do
            // nothing while CancelMouseUp is set, work again.
            CancelMouseUp = false;
        }

        /// <summary>
        /// Right-clicking either filter combo box opens the same browser organisation handler,
        /// which receives the mouse event.
        /// </summary>
        private void CboxFilt1_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            BrowserOrganisationSheets_Click(sender, e);
        }

        private void CboxFilt2_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            BrowserOrganisationSheets_Click(sender, e);
        }

        /// <summary>
        /// Checked and Unchecked do the same work: they store the checkbox state in
        /// ToonSubBouwlagenLagen and request Ververslijsten, unless CancelMouseUp or Activating is
        /// set.
        /// </summary>
        private void CheckBoxSubLagen_Unchecked(object sender, RoutedEventArgs e)
        {
            if (!CancelMouseUp)
            {
                if (!Activating)
                {
                    ToonSubBouwlagenLagen = checkBoxSubLagen.IsChecked.Value;
                    MakeRequest(RequestId.Ververslijsten);
                }
            }
        }

        private void CheckBoxSubLagen_Checked(object sender, RoutedEventArgs e)
        {
            if (!CancelMouseUp)
            {
                if (!Activating)
                {
                    ToonSubBouwlagenLagen = checkBoxSubLagen.IsChecked.Value;
                    MakeRequest(RequestId.Ververslijsten);
                }
            }
        }

        /// <summary>
        /// The group search runs on every text change, unless a click is being handled or the page
        /// is activating. The event is marked handled.
        /// </summary>
        private void tboxFilterGroups_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!CancelMouseUp)
            {
                if (!Activating)
                {
                    if (e != null) { e.Handled = true; }
                    CancelMouseUp = false;
                    VerwerkZoekOpdrachtGroepen();
                }
            }
        }

        /// <summary>
        /// Applies the group search box. It rebuilds the search words and filters again only when
        /// gezocht is true, so an unchanged search does no work.
        /// </summary>
        private void VerwerkZoekOpdrachtGroepen(bool MetDialoog = false)
        {
            bool gezocht = GroepenZoekFilter != tboxFilterGroups.Text.Trim().ToUpper();
            // Must follow the comparison above, because gezocht is computed against the previously
            // stored filter.
            GroepenZoekFilter = tboxFilterGroups.Text.Trim();

            if (gezocht)
            {
                // UpdateGroepenZoekFilter .m_LijstGroepenZoekFilter
                m_LijstGroepenZoekFilter = UpdateGroepenZoekFilterWoorden();

                // filter op de geselecteerde lijst
                if (ListBoxGroups.IsVisible)
                {
                    // The list box is filtered only while it is visible. Otherwise the group tree
                    // view is rebuilt using the new filter words.
                    FilterGroepenList(true);
                }
                else
                {
                    // filter op de boomstructuur
                    GetGroepenNaarTreeView(TreeViewGroups);
                }
            }
        }

        private void ListBoxGroups_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        /// <summary>
        /// A single click on a list entry places that group. The entry's Index selects a
        /// GroupRecord, and its GroupId must resolve to a GroupType in the document before
        /// PlaatsGroup is requested.
        /// </summary>
        private void ListBoxGroups_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (!CancelMouseUp)
            {
                if (ListBoxGroups.SelectedItem != null)
                {
                    if (e != null) { e.Handled = true; }
                    // Set before the request so that further mouse-up handling is suppressed until
                    // another handler clears the flag.
                    CancelMouseUp = true;
                    GroupItem li = null;
                    li = ListBoxGroups.SelectedItem as GroupItem;
                    // The tag text is only a starting value. It is replaced by the record's
                    // GroupName when the index is within the record list.
                    string sX = li.Tag.ToString();
                    m_Handler.ActieveGroupIndx = li.Index;
                    List<FamilyCommon.GroupRecord> lRecords = m_Handler.FamiliesLijst.Groups;
                    if (lRecords != null)
                    {
                        Autodesk.Revit.DB.ElementId gsid = null;
                        GroupType gt = null;
                        int ii = m_Handler.ActieveGroupIndx;
                        // When the index is not below the record count, gt stays null and no group
                        // is placed.
                        if (ii < lRecords.Count)
                        {
                            gsid = lRecords[ii].GroupId;
                            // The as cast gives null when the id resolves to an element that is
                            // not a GroupType, which also skips placement.
                            gt = doc.GetElement(gsid) as GroupType;
                            sX = lRecords[ii].GroupName;
                        }
                        if (gt != null)
                        {
                            m_Handler.ActieveGroup = sX;
                            MakeRequest(RequestId.PlaatsGroup);
                        }
                    }
                }
            }
        }

        private void ListBoxGroups_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// Edits the group at ListIndexRM, where -1 means no item. The index is reset to -1 after
        /// the WijzigGroup request, so a second click without a new index does nothing.
        /// </summary>
        private void EditGroupItem_Click(object sender, RoutedEventArgs e)
        {
            if (ListIndexRM >= 0)
            {
                m_Handler.ActieveGroupIndx = ListIndexRM;
                string sX = m_Handler.ActieveGroup;
                int ii = m_Handler.ActieveGroupIndx;
                MakeRequest(RequestId.WijzigGroup);
                ListIndexRM = -1;
            }
        }

        private void RenameGroupItem_Click(object sender, RoutedEventArgs e)
        {
        }

        #endregion listBoxAfdrukbladen
        #region treeviewAfdrukbladen evenhandlers

        private void TreeViewAfdrukbladen_GotFocus(object sender, RoutedEventArgs e)
        {

        }

        private void TreeViewAfdrukbladen_LostFocus(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// The sheet search runs while typing only when the change set holds more than one change,
        /// or when the tree has fewer than 100 items. Example: in a tree of 250 items, typing one
        /// character makes one change, so nothing is filtered until Return is pressed (see
        /// EnterClicked).
        /// </summary>
        private void tboxFilterAfdrukbladen_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!CancelMouseUp)
            {
                if (!Activating)
                {
                    // A null event stops here. The group search instead runs with a null event.
                    if (e == null) {return;}
                    CancelMouseUp = false;
                    // tvAfdrukbladen is checked for null before its item total is read. When it is
                    // null, only a multi-change edit starts the search.
                    if (e.Changes.Count > 1 || tvAfdrukbladen != null && tvAfdrukbladen.TreeViewItemsTotaal < 100)
                    {
                        VerwerkZoekOpdrachtAfdrukbladen();
                    }
                }
            }
        }

        /// <summary>
        /// Works the same way as the group search: it acts only when gezocht is true, then filters
        /// the visible list box or rebuilds the sheet tree.
        /// </summary>
        private void VerwerkZoekOpdrachtAfdrukbladen(bool MetDialoog = false)
        {
            bool gezocht = AfdrukbladenZoekFilter != tboxFilterAfdrukbladen.Text.Trim().ToUpper();
            // Stored after the comparison, so gezocht reflects the value entered before this
            // change.
            AfdrukbladenZoekFilter = tboxFilterAfdrukbladen.Text.Trim();

            if (gezocht)
            {
                // UpdateAfdrukbladenZoekFilter .m_LijstAfdrukbladenZoekFilter
                m_LijstAfdrukbladenZoekFilter = UpdateAfdrukbladenZoekFilterWoorden();

                // filter op de geselecteerde lijst
                if (ListBoxAfdrukbladen.IsVisible)
                {
                    FilterAfdrukbladenList(true);
                }
                else
                {
                    // filter op de boomstructuur
                    GetAfdrukbladenNaarTreeView(TreeViewAfdrukbladen);
                }
            }
        }

        /// <summary>
        /// Return starts the sheet search whatever the tree size. Marking the key handled stops it
        /// from being processed further.
        /// </summary>
        private void EnterClicked(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                VerwerkZoekOpdrachtAfdrukbladen(true);
                e.Handled = true;
            }
        }

        #endregion treeviewAfdrukbladen evenhandlers
        #region TreeViewGroups eventhandlers

        private void TreeViewGroups_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// Activates the selected group in the tree. Nodes whose Tag is not a GroupItem, such as
        /// grouping nodes, are ignored. The record lookup and the PlaatsGroup request match the
        /// list box click.
        /// </summary>
        private void ActiveerGroup(object sender, MouseButtonEventArgs e)
        {
            if (!CancelMouseUp)
            {
                if (TreeViewGroups.SelectedItem != null)
                {
                    if (e != null) { e.Handled = true; }
                    TreeViewItem tvi = null;
                    tvi = TreeViewGroups.SelectedItem as TreeViewItem;
                    if (tvi == null) {return;}
                    GroupItem li = tvi.Tag as GroupItem;
                    if (li == null) {return;}
                    // Set only after the node is confirmed to be a group, so clicks on other nodes
                    // do not block later handlers.
                    CancelMouseUp = true;
                    // The node's content text is the fallback name if the index does not match a
                    // record.
                    string sX = li.Content.ToString();
                    m_Handler.ActieveGroupIndx = li.Index;
                    List<FamilyCommon.GroupRecord> lRecords = m_Handler.FamiliesLijst.Groups;
                    if (lRecords != null)
                    {
                        Autodesk.Revit.DB.ElementId gsid = null;
                        GroupType gt = null;
                        int ii = m_Handler.ActieveGroupIndx;
                        if (ii < lRecords.Count)
                        {
                            gsid = lRecords[ii].GroupId;
                            gt = doc.GetElement(gsid) as GroupType;
                            sX = lRecords[ii].GroupName;
                        }
                        if (gt != null)
                        {
                            m_Handler.ActieveGroup = sX;
                            MakeRequest(RequestId.PlaatsGroup);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A single click activates the group only when m_EenKlikActiveringGroepenToestaan is set.
        /// A double click always does.
        /// </summary>
        private void TreeViewGroups_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (m_EenKlikActiveringGroepenToestaan)
            {
                ActiveerGroup(sender, e);
            }
        }

        private void TreeViewGroups_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            ActiveerGroup(sender, e);
        }

        #endregion TreeViewGroups eventhandler

        #region tabellen
        /// <summary>
        /// Both the double click and the single click reset the schedule tree's item counter before
        /// ActiveerTabel. A single click activates only when m_EenKlikActiveringTabellenToestaan is
        /// set.
        /// </summary>
        private void TreeViewTabellen_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (tvSchedules != null)
            {
                tvSchedules.ResetTreeViewItemCounter();
            }

            ActiveerTabel(sender, e);
        }

        private void TreeViewTabellen_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (tvSchedules != null)
            {
                tvSchedules.ResetTreeViewItemCounter();
            }

            if (m_EenKlikActiveringTabellenToestaan)
            {
                ActiveerTabel(sender, e);
            }
        }

        #endregion tabellen

        #region afdruklijstItems
        /// <summary>
        /// All five view print menu items call PrintView, which prints the document's active view
        /// whichever item was clicked.
        /// </summary>
        private void PrintView3D_Click(object sender, RoutedEventArgs e)
        {
            PrintView(sender, e);
        }

        private void PrintViewPlgr_Click(object sender, RoutedEventArgs e)
        {
            PrintView(sender, e);
        }

        private void PrintViewDet_Click(object sender, RoutedEventArgs e)
        {
            PrintView(sender, e);
        }

        private void PrintViewDrsn_Click(object sender, RoutedEventArgs e)
        {
            PrintView(sender, e);
        }

        private void PrintViewAanz_Click(object sender, RoutedEventArgs e)
        {
            PrintView(sender, e);
        }

        /// <summary>
        /// Adds the sheet at index tvisheetNumber to afdruklijst unless an item with the same
        /// element id or the same sheet number is already there. It returns the new item even when
        /// it was a duplicate and not added, and returns null when the record has no ViewSheet.
        /// tvisheetNumber must be a valid index into afdrukrecords.
        /// </summary>
        private RequestHandler.AfdrukLijstItem AddAfdrukLijstItem(List<SheetCommon.SheetRecord> afdrukrecords, int tvisheetNumber, ref List<RequestHandler.AfdrukLijstItem> afdruklijst)
        {
            RequestHandler.AfdrukLijstItem afdrukItem = null;
            Autodesk.Revit.DB.ViewSheet vs = afdrukrecords[tvisheetNumber].ViewSheet;
            if (vs != null)
            {
                bool ok = true;
                afdrukItem = new RequestHandler.AfdrukLijstItem { Id = vs.Id, InTweedeRonde = false, Naam = vs.SheetNumber };
                if (afdruklijst.Count > 0)
                {
                    foreach (RequestHandler.AfdrukLijstItem ali in afdruklijst)
                    {
                        if (ali.Id == afdrukItem.Id || afdrukItem.Naam == ali.Naam)
                        {
                            ok = false;
                            break;
                        }
                    }
                }
                if (ok)
                {
                    afdruklijst.Add(afdrukItem);
                }
            }
            return afdrukItem;
        }

        /// <summary>
        /// Counts selected tree items of type itmtype at every depth, passing the running total
        /// through startaantal. Example: a selected sheet with one selected child sheet gives 2.
        /// </summary>
        private int TreeViewAantalGeselecteerd(ItemCollection treeviewitems, int itmtype = 1, int startaantal = 0)
        {
            if (treeviewitems == null) { return 0; }

            foreach (TreeViewItem tvi in treeviewitems)
            {
                // tellen aantal geselecteerde tvi's
                if (tvi.IsSelected && tvAfdrukbladen.GetItemTypeAfdrukbladenTreeView(tvi) == itmtype)
                {
                    startaantal += 1;
                }

                startaantal = TreeViewAantalGeselecteerd(tvi.Items, itmtype, startaantal);
            }
            return startaantal;
        }

        /// <summary>
        /// Walks the tree like TreeViewAantalGeselecteerd and also collects the matching items into
        /// selectedTreeViewItems. Only the top call clears the list, because recursive calls pass
        /// DoClear false and add to the same list.
        /// </summary>
        private int TreeViewResetSelectedTreeViewItems(ItemCollection treeviewitems, int itmtype = 1, int startaantal = 0, bool DoClear = true)
        {
            if (treeviewitems == null) { return 0; }
            if (DoClear)
            {
                selectedTreeViewItems = new List<TreeViewItem>();
            }

            // Covers a top-level call made with DoClear false before any list exists.
            if (selectedTreeViewItems == null)
            {
                selectedTreeViewItems = new List<TreeViewItem>();
            }

            foreach (TreeViewItem tvi in treeviewitems)
            {
                // tellen aantal geselecteerde tvi's
                if (tvi.IsSelected && tvAfdrukbladen.GetItemTypeAfdrukbladenTreeView(tvi) == itmtype)
                {
                    startaantal += 1;
                    selectedTreeViewItems.Add(tvi);
                }

                startaantal = TreeViewResetSelectedTreeViewItems(tvi.Items, itmtype, startaantal, false);
            }
            return startaantal;
        }

        /// <summary>
        /// Builds m_Handler.AfdrukLijst from the stored tree selection. If none is stored or there
        /// are no records, it falls back to the single sheet at ActieveAfdrukIndx.
        /// </summary>
        private void MaakAfdruklijst(List<SheetCommon.SheetRecord> afdrukrecords)
        {
            int tvSelAantal = TreeViewAantalGeselecteerd(tvAfdrukbladen.treeview.Items);
            if (selectedTreeViewItems != null && selectedTreeViewItems.Count > 0 && afdrukrecords.Count > 0)
            {
                // A count that differs from the stored list means the selection changed, so the
                // selected items are collected again before the list is built.
                if (tvSelAantal != selectedTreeViewItems.Count)
                {
                    TreeViewResetSelectedTreeViewItems(tvAfdrukbladen.treeview.Items);
                }

                List<RequestHandler.AfdrukLijstItem> afdruklijst = new List<RequestHandler.AfdrukLijstItem>();
                foreach (TreeViewItem tvi in selectedTreeViewItems)
                {
                    int tvisheetNumber = -1;
                    // Each selected item's Tag must parse as an integer index into afdrukrecords.
                    // Tags that do not parse leave -1 and are skipped.
                    int fnr; if (int.TryParse(tvi.Tag.ToString(), out fnr)) { tvisheetNumber = fnr; }
                    if (tvisheetNumber >= 0)
                    {
                        RequestHandler.AfdrukLijstItem afdrukItem = AddAfdrukLijstItem(afdrukrecords, tvisheetNumber, ref afdruklijst);
                    }
                }
                // Sorted by sheet number using string order, so "A10" comes before "A2".
                m_Handler.AfdrukLijst = afdruklijst.OrderBy(x => x.Naam).ToList();
            }
            else
            {
                // With no stored selection and a negative active index, AfdrukLijst keeps its
                // previous value.
                if (m_Handler.ActieveAfdrukIndx >= 0)
                {
                    List<RequestHandler.AfdrukLijstItem> afdruklijst = new List<RequestHandler.AfdrukLijstItem>();
                    int tvisheetNumber = m_Handler.ActieveAfdrukIndx;
                    RequestHandler.AfdrukLijstItem afdrukItem = AddAfdrukLijstItem(afdrukrecords, tvisheetNumber, ref afdruklijst);
                    m_Handler.AfdrukLijst = afdruklijst.OrderBy(x => x.Naam).ToList();
                }
            }

        }

        /// <summary>
        /// Prints the selected sheets. It needs an active sheet index and a sheet list, builds the
        /// print list, and uses the first listed sheet when no active sheet is set. Then it asks
        /// for options and requests either a combined or a per-sheet print.
        /// </summary>
        private void PrintSheetItems(object sender, RoutedEventArgs e)
        {
            if (m_Handler.ActieveAfdrukIndx >= 0 && m_Handler.SheetLijst != null)
            {
                string sgn = string.Empty;
                string sgi = string.Empty;
                GetSheetItem(ref sgn, ref sgi);

                MaakAfdruklijst(m_Handler.SheetLijst.Sheets);
                ViewSheet vs = m_Handler.ActieveAfdruk;
                if (vs == null && m_Handler.AfdrukLijst != null && m_Handler.AfdrukLijst.Count > 0)
                {
                    m_Handler.ActieveAfdruk = doc.GetElement(m_Handler.AfdrukLijst.FirstOrDefault().Id) as ViewSheet;
                    vs = m_Handler.ActieveAfdruk;
                }

                // The handler defaults to PDF only. The dialog's ref results replace these
                // defaults only when it returns OK with choice 1 or 2.
                m_Handler.AfdrukExportPDF = true;
                m_Handler.AfdrukExportDWG = false;
                int afdrukkeuze = 1;
                bool behoudlossePDFs = false;
                bool exportToPDF = true;
                bool exportToDwg = false;
                if (vs != null)
                {
                    bool ok = true;
                    if (m_Handler.AfdrukLijst == null)
                    {
                        m_Handler.AfdrukLijst = new List<RequestHandler.AfdrukLijstItem>();
                    }
                    // With an empty list the dialog is skipped. ok stays true but fails the count
                    // check below, so nothing is requested.
                    if (m_Handler.AfdrukLijst.Count > 0)
                    {
                        ok = ShowDialogAfdrukken(ref afdrukkeuze, ref behoudlossePDFs, ref exportToDwg, ref exportToPDF, false);
                    }

                    if (ok)
                    {
                        ok = m_Handler.AfdrukLijst.Count > 0;
                    }

                    if (ok)
                    {
                        // Choice 1 gives separate PDFs and choice 2 gives one combined PDF.
                        // ShowDialogAfdrukken returns true only with one of these two values.
                        if (afdrukkeuze == 1)
                        {
                            m_Handler.SheetLijst.CombineerPDFAfdrukken = false;
                        }
                        else if (afdrukkeuze == 2)
                        {
                            m_Handler.SheetLijst.CombineerPDFAfdrukken = true;
                        }

                        m_Handler.SheetLijst.BehoudlossePDFs = behoudlossePDFs;
                        if (vs != null)
                        {
                            m_Handler.AfdrukExportPDF = exportToPDF;
                            m_Handler.AfdrukExportDWG = exportToDwg;
                            // The combine flag set from the dialog choice decides which print
                            // request is made.
                            if (m_Handler.SheetLijst.CombineerPDFAfdrukken)
                            {
                                MakeRequest(RequestId.PrintSamengevoegdAfdrukblad);
                            }
                            else
                            {
                                MakeRequest(RequestId.PrintActiefAfdrukblad);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Prints the active view. The print list holds only that view's id, the combine flag
        /// starts false, and the dialog is opened in view mode, which hides the keep-separate-PDFs
        /// option.
        /// </summary>
        private void PrintView(object sender, RoutedEventArgs e)
        {
            m_Handler.SheetLijst.CombineerPDFAfdrukken = false;
            m_Handler.AfdrukExportPDF = true;
            m_Handler.AfdrukExportDWG = false;
            int afdrukkeuze = 1;
            bool behoudlossePDFs = false;
            bool exportToPDF = true;
            bool exportToDwg = false;
            if (m_doc.ActiveView != null)
            {
                bool ok = true;
                // Replaced on each call, so earlier sheet selections are never printed with the
                // view.
                m_Handler.AfdrukLijst = new List<RequestHandler.AfdrukLijstItem>();
                m_Handler.ActieveView = doc.ActiveView;
                if (m_Handler.ActieveView != null)
                {
                    RequestHandler.AfdrukLijstItem ali = new RequestHandler.AfdrukLijstItem() { Id = m_Handler.ActieveView.Id };
                    m_Handler.AfdrukLijst.Add(ali);
                }
                ok = ShowDialogAfdrukken(ref afdrukkeuze, ref behoudlossePDFs, ref exportToDwg, ref exportToPDF, true);

                if (ok)
                {
                    ok = m_Handler.AfdrukLijst.Count > 0;
                }

                if (ok)
                {
                    if (afdrukkeuze == 1)
                    {
                        m_Handler.SheetLijst.CombineerPDFAfdrukken = false;
                    }
                    else if (afdrukkeuze == 2)
                    {
                        m_Handler.SheetLijst.CombineerPDFAfdrukken = true;
                    }

                    m_Handler.SheetLijst.BehoudlossePDFs = behoudlossePDFs;
                    m_Handler.AfdrukExportPDF = exportToPDF;
                    m_Handler.AfdrukExportDWG = exportToDwg;
                    // PrintActieveView is requested whatever the combine setting, although choice
                    // 2 still sets CombineerPDFAfdrukken to true.
                    MakeRequest(RequestId.PrintActieveView);
                }
            }
        }

        /// <summary>
        /// Shows the NavAfdrukken form filled with the selection count, paper formats, export
        /// setups and the handler's current options. It returns true only when the form closes with
        /// OK and a choice of 1 or 2, and only then copies the options back to the ref parameters
        /// and the handler.
        /// </summary>
        private bool ShowDialogAfdrukken(ref int afdrukkeuze, ref bool behoudlossePDFs, ref bool exportToDwg, ref bool exportToPDF, bool AfdrukVanView)
        {
            bool ok = false;
            // Set to 0 first so that callers see 0 after a cancel, an invalid choice or an
            // exception.
            afdrukkeuze = 0;

            try
            {
                NavAfdrukken afdrKeuze = new NavAfdrukken();
                afdrKeuze.AantalInSelectie = m_Handler.AfdrukLijst.Count;
                afdrKeuze.Afdrukkeuze = 1;
                SheetCommon.GeefPapierFormaten(doc);
                List<string> exportSetupNamesInProject;
                SheetCommon.AutoCADExportSetups(doc, out exportSetupNamesInProject);
                string actieveAutoCADExportsetupName = string.Empty;
                if (exportSetupNamesInProject != null)
                {
                    if (exportSetupNamesInProject.Count > 0)
                    {
                        // The active AutoCAD export setup is looked up only when the project has
                        // at least one setup. Otherwise it stays an empty string.
                        actieveAutoCADExportsetupName = SOLRADEXProjectUtils.InqAutoCADExportSetup(doc);
                    }
                }
                // Paper formats, the view print size and the export setup names are given to the
                // form only when ListPapierformaten is non-empty after GeefPapierFormaten has run.
                if (SheetCommon.ListPapierformaten != null && SheetCommon.ListPapierformaten.Count > 0)
                {
                    afdrKeuze.Papierformaten = SheetCommon.ListPapierformaten;
                    afdrKeuze.AfdrukVanView = AfdrukVanView;
                    // View prints start with A1 as the proposed paper size.
                    afdrKeuze.AfdrukFormaatVoorViewAfdruk = "A1";
                    afdrKeuze.ExportSetupNames = exportSetupNamesInProject;
                    afdrKeuze.AutoCADExportSetupName = actieveAutoCADExportsetupName;
                }
                afdrKeuze.OpenLocatiePDF = m_Handler.OpenLocatieNaAfdrukken;
                afdrKeuze.GebruikVectorProcessing = m_Handler.GebruikVectorProcessing;
                // The keep-separate-PDFs checkbox is shown only for sheet prints.
                afdrKeuze.VisibilityCBoxBehoudPDFs(!AfdrukVanView);

                // ShowDialog is modal, so the steps below run only after the form is closed.
                ok = afdrKeuze.ShowDialog() == DialogResult.OK;
                if (ok)
                {
                    ok = afdrKeuze.Afdrukkeuze >= 1 && afdrKeuze.Afdrukkeuze <= 2;
                }
                if (ok)
                {
                    afdrukkeuze = afdrKeuze.Afdrukkeuze;
                    behoudlossePDFs = afdrKeuze.BehoudLossePDFBestanden;
                    exportToPDF = afdrKeuze.ExportSheetsToPDF;
                    exportToDwg = afdrKeuze.ExportSheetsToAutoCAD;
                    m_Handler.OpenLocatieNaAfdrukken = afdrKeuze.OpenLocatiePDF;
                    m_Handler.AfdrukFormaatVoorViewAfdruk = afdrKeuze.AfdrukFormaatVoorViewAfdruk;
                    m_Handler.AfdrukFormaatVoorViewBreedte = afdrKeuze.AfdrukformaatVoorViewBreedte;
                    m_Handler.AfdrukFormaatVoorViewHoogte = afdrKeuze.AfdrukformaatVoorViewHoogte;
                    m_Handler.GebruikVectorProcessing = afdrKeuze.GebruikVectorProcessing;
                    m_Handler.ExportSetupName = afdrKeuze.ExportSetupName;
                    m_Handler.RasterProcessingKwaliteit = afdrKeuze.RasterProcessingKwaliteit;
                }
            }
            catch (System.Exception e)
            {
                string astr = e.Message;
                ok = false;
            }
            return ok;
        }

        #endregion afdruklijstItems

        #region drag & drop
        /// <summary>
        /// Walks up the visual tree from element until it finds a TreeViewItem. It returns null
        /// when it reaches the root without finding one, for example when the drop is outside any
        /// item.
        /// </summary>
        private TreeViewItem GetNearestContainer(UIElement element)
        {
            TreeViewItem container = element as TreeViewItem;
            while ((container == null) && (element != null))
            {
                element = VisualTreeHelper.GetParent(element) as UIElement;
                container = element as TreeViewItem;
            }
            return container;
        }

        /// <summary>
        /// Decides whether a dragged item may be dropped on a target. A move (Copy false) is
        /// refused within the same parent or onto the source's own parent. Then the target type
        /// must be 1 or 2, and the target must not be the same view as the source.
        /// </summary>
        private bool CheckDropTarget(TreeViewItem _sourceItem, TreeViewItem _targetItem, bool Copy = false)
        {
            if (!Copy)
            {
                //Check whether the target item is meeting your condition
                if (_sourceItem.Parent == _targetItem.Parent)
                {
                    return false;
                }
                if (_sourceItem.Parent == _targetItem)
                {
                    return false;
                }
            }

            int tit = tvAfdrukbladen.GetItemTypeAfdrukbladenTreeView(_targetItem.Tag);
            if (tit < 1 || tit > 2) { return false; }

            bool sourceIsTargetView = false;
            ViewTag.ViewTagRecord sourceViewTag = _sourceItem.Tag as ViewTag.ViewTagRecord;
            ViewTag.ViewTagRecord targetViewTag = _targetItem.Tag as ViewTag.ViewTagRecord;
            // Views are compared by element id when both tags carry views. Otherwise the header
            // texts are compared, so two items with the same header text count as the same view.
            if (sourceViewTag != null && targetViewTag != null && sourceViewTag.View != null && targetViewTag.View != null)
            {
                sourceIsTargetView = sourceViewTag.View.Id == targetViewTag.View.Id;
            }
            else
            { 
                sourceIsTargetView = _sourceItem.Header.ToString().Equals(_targetItem.Header.ToString());
            }
            if (sourceIsTargetView)
            {
                return false;
            }
            return true;
        }

        #endregion drag & drop

    }
}
