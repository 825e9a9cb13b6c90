/*
 * Handles the mouse and menu events of the dock page's sheet tree, its tree of views without
 * sheets, the elevation and section lists, the project labels and the insert menus. Each action
 * stores what Revit needs on m_Handler, such as the active sheet, view, elevation, section or
 * placeholder, and then calls MakeRequest with a RequestId. A failed or no-op open usually sends
 * RequestId.None instead. Three flags are shared between the handlers: CancelAction keeps the
 * expand and collapse handlers from reacting to changes they make themselves, CancelMouseUp lets a
 * right-click or menu action suppress the next label MouseUp, and while Activating is set the tree
 * click handlers do nothing. Opening a view resolves it from the item's tag first and falls back
 * to searching every view in the document by title or name.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using ZenneZo;

namespace LanlaVo.Navigator.UI
{
    public partial class DockPage : Page
    {
        /// <summary>
        /// Opens the sheet behind a sheet item (item type 1). The header text is stored on
        /// m_Handler as the sheet name before the tag is checked, so the name is kept even when no
        /// sheet is found. Returns true only when a ToonAfdrukblad request was sent; every other
        /// path sends RequestId.None and returns false, including an empty header.
        /// </summary>
        private bool OpenAfdrukblad(TreeViewItem itm)
        {
            bool result = false;
            bool foundSheet = false;
            string nm = itm.Header.ToString();
            if (!String.IsNullOrEmpty(nm))
            {
                m_Handler.ActieveAfdrukNaam = nm;
                // The number is cleared first so that a failed lookup leaves no number from an
                // earlier sheet on the handler.
                m_Handler.ActieveAfdrukNr = string.Empty;
                int SheetLijstIndx = -1;
                string SheetNr = string.Empty;
                // The tag yields the index into m_Handler.SheetLijst.Sheets. An index outside the
                // current list counts as not found.
                foundSheet = viewtag.InqTagNumber(itm.Tag, ref SheetLijstIndx, ref SheetNr);
                if (foundSheet && (SheetLijstIndx < 0 || m_Handler.SheetLijst == null || m_Handler.SheetLijst.Sheets.Count <= SheetLijstIndx)) foundSheet = false;
                if (foundSheet)
                {
                    // Number, index and ViewSheet all come from the same validated index, so the
                    // three handler fields describe one sheet.
                    m_Handler.ActieveAfdrukNr = SheetNr;
                    m_Handler.ActieveAfdrukIndx = SheetLijstIndx;
                    m_Handler.ActieveAfdruk = m_Handler.SheetLijst.Sheets[SheetLijstIndx].ViewSheet;
                }
                // When doc is null the comparison with the active view is skipped and the request
                // is still sent.
                if (doc != null && foundSheet)
                {
                    Autodesk.Revit.DB.ViewSheet actView = doc.ActiveView as Autodesk.Revit.DB.ViewSheet;
                    // Sheets are compared by name and number. If the active sheet has the same name
                    // and number, no request is sent, so activating it twice does not reload it.
                    if (actView != null && actView.Name == m_Handler.ActieveAfdrukNaam && actView.SheetNumber == m_Handler.SheetLijst.Sheets[SheetLijstIndx].SheetNumber)
                    {
                        foundSheet = false;
                    }
                }
            }
            if (foundSheet)
            {
                MakeRequest(RequestId.ToonAfdrukblad);
                // Activating is set once the request is out, so the tree click handlers ignore
                // further clicks. Selecting the item keeps the tree in step with the sheet being
                // opened.
                Activating = true;
                result = true;
                itm.IsSelected = true;
            }
            else
            {
                MakeRequest(RequestId.None);
            }
            return result;
        }
        /// <summary>
        /// Opens a view placed on a sheet (item type 2). The tag is asked for a View first; when it
        /// has none, viewtitle starts as the header text, InqTagViewName may replace it, and it is
        /// then used to search all views by Title. Returns true only when a ToonView request was
        /// sent. Unlike OpenAfdrukblad, this method sends no request itself when it returns false.
        /// </summary>
        private bool OpenViewVanAfdrukblad(TreeViewItem itm)
        {
            bool result = false;

            string nm = itm.Header.ToString();
            string viewtitle = nm;

            Autodesk.Revit.DB.View found = null;
            bool foundTag = viewtag.InqTagView(itm.Tag, ref found);
            if (!foundTag)
            {
                string viewnm = string.Empty;
                viewtag.InqTagViewName(itm.Tag, ref viewnm, ref viewtitle);
            }
            // A tag that yielded a View goes on without a search; with no View and an empty title
            // the method returns false.
            if (foundTag || !string.IsNullOrEmpty(viewtitle))
            {
                if (found == null)
                {
                    // OfClass limits the collector to View elements, so the cast in the lambda
                    // does not yield null. First throws when no title matches, and the catch turns
                    // that into a null result.
                    ICollection<Element> allViews = new FilteredElementCollector(doc).OfClass(typeof(Autodesk.Revit.DB.View)).ToElements();
                    try
                    {

                        found = allViews.First<Element>(x => ((x as Autodesk.Revit.DB.View).Title == viewtitle)) as Autodesk.Revit.DB.View;
                    }
                    catch (Exception)
                    {
                        found = null;
                    }
                }
                if (found != null)
                {
                    // Asking for the view that is already active sends nothing and returns false.
                    // Otherwise gotoViewMod is reset to None before the request is made.
                    if (doc.ActiveView != found)
                    {
                        gotoViewMod = ViewModi.None;
                        m_Handler.ActieveView = found;
                        MakeRequest(RequestId.ToonView);
                        result = true;
                        VerversLijst = true;
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Keeps the selected item from collapsing by setting IsExpanded back to true. CancelAction
        /// is raised around that change so the Expanded event it raises returns at once instead of
        /// reloading the item's views. The flag is cleared at the end unless the handler returned
        /// early because it was already set.
        /// </summary>
        private void TreeViewItem_Collapsed(object sender, RoutedEventArgs e)
        {
            if (CancelAction) return;
            var item = e.OriginalSource as TreeViewItem;
            if (item != null)
            {
                if (item.IsSelected)
                {
                    CancelAction = true;
                    item.IsExpanded = true;
                    // Collapsed is a bubbling routed event; marking it handled stops it from
                    // reaching the parent items.
                    if (e != null) e.Handled = true;
                }
            }
            CancelAction = false;
        }

        /// <summary>
        /// Fills a sheet item (type 1) with its views when it is expanded. The tag is parsed as an
        /// integer index into m_Handler.SheetLijst.Sheets. A tag that does not parse, or an index
        /// outside the list, loads nothing. Other item types only pass through the CancelAction
        /// guard.
        /// </summary>
        private void TreeViewItem_Expanded(object sender, RoutedEventArgs e)
        {
            if (CancelAction) return;
            if (tvAfdrukbladen == null) return;
            var item = e.OriginalSource as TreeViewItem;
            if (item != null)
            {
                // CancelAction is held while the children are built, so expand and collapse events
                // raised by that work are ignored by both handlers.
                CancelAction = true;
                if (tvAfdrukbladen.GetItemTypeAfdrukbladenTreeView(item) == 1)
                {
                    // Any exception while building the children, including one from a null Tag, is
                    // caught here, and CancelAction is still cleared below.
                    try
                    {
                        bool ItemisExpanded = item.IsExpanded;
                        int SheetLijstIndx;
                        if (Int32.TryParse(item.Tag.ToString(), out SheetLijstIndx) && SheetLijstIndx >= 0 && m_Handler != null && m_Handler.SheetLijst != null && m_Handler.SheetLijst.Sheets.Count > SheetLijstIndx)
                        {
                            SheetCommon.SheetRecord rec = m_Handler.SheetLijst.Sheets[SheetLijstIndx];
                            GetAfdrukbladTreeViewItemViews(item, rec, ref ItemisExpanded);
                        }
                    }
                    catch (Exception ex)
                    {
                        string sss = ex.Message;
                    }
                }
            }
            CancelAction = false;
        }
        /// <summary>
        /// A double-click opens the selected item: a sheet item (type 1) through OpenAfdrukblad, a
        /// view item (type 2) through OpenViewVanAfdrukblad. The selection is then updated as for a
        /// single click, with Ctrl keeping the earlier selection, and pushed to both the tree view
        /// and Revit. Nothing happens while Activating is set.
        /// </summary>
        private void TreeViewAfdrukbladen_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (tvAfdrukbladen == null) return;
            if (TreeViewAfdrukbladen.SelectedItem != null)
            {
                if (!Activating)
                {
                    if (tvAfdrukbladen != null) tvAfdrukbladen.ResetTreeViewItemCounter();
                    m_TabbladStatus = Tabbladstatus.Afdrukbladen;
                    bool done = false;
                    TreeViewItem itm = new TreeViewItem();
                    itm = TreeViewAfdrukbladen.SelectedItem as TreeViewItem;
                    if (itm != null)
                    {
                        int TVItemType = tvAfdrukbladen.GetItemTypeAfdrukbladenTreeView(itm);
                        if (TVItemType == 1)
                        {
                            done = OpenAfdrukblad(itm);
                        }
                        else if (TVItemType == 2)
                        {
                            done = OpenViewVanAfdrukblad(itm);
                        }
                        // Without Ctrl the earlier selection is dropped, so the clicked item
                        // becomes the only entry passed on by AddTreeViewSelectie. With Ctrl it
                        // joins the existing set.
                        if (!CtrlIsPressed)
                        {
                            selectedTreeViewItemsClear();
                        }
                        bool exists = false;
                        tvAfdrukbladen.AddTreeViewSelectie(itm, ref exists, /*isAfdrukTVI*/ true);
                        SetItemsSelectionTreeView(TreeViewAfdrukbladen);
                        tvAfdrukbladen.ZetSelectieAfdrukbladenInRevit();

                        if (done && e != null) e.Handled = true;
                    }
                    // Sends RequestId.None when nothing was opened, including when the selected
                    // item is not a TreeViewItem.
                    if (!done)
                    {
                        MakeRequest(RequestId.None);
                    }
                }
            }
        }
        /// <summary>
        /// A single click on the sheet tree opens the clicked sheet or view only when
        /// m_EenKlikActiveringAfdrukkenToestaan is set and at most one item was selected before
        /// this click. For example, with three items selected, a plain click clears them and
        /// selects the clicked item without opening it; the next click opens it. The selection is
        /// updated as for a double-click, and the item is kept in _lastAfdr. The event is marked
        /// handled at the start, whether or not anything opens.
        /// </summary>
        private void TreeViewAfdrukbladen_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (tvAfdrukbladen == null) return;
            if (TreeViewAfdrukbladen.SelectedItem != null)
            {
                if (!Activating)
                {
                    if (tvAfdrukbladen != null) tvAfdrukbladen.ResetTreeViewItemCounter();
                    m_TabbladStatus = Tabbladstatus.Afdrukbladen;
                    if (e != null) e.Handled = true;
                    TreeViewItem itm = new TreeViewItem();
                    itm = TreeViewAfdrukbladen.SelectedItem as TreeViewItem;
                    // When SelectedItem is not a TreeViewItem, _nearestAfdr is used instead. It
                    // may also be null, and GetItemTypeAfdrukbladenTreeView then receives null.
                    if (itm == null) itm = _nearestAfdr;
                    bool done = false;
                    bool forceActivation = m_EenKlikActiveringAfdrukkenToestaan;
                    bool OpenViewMetAfdruk = m_EenKlikActiveringAfdrukkenToestaan;
                    int TVItemType = tvAfdrukbladen.GetItemTypeAfdrukbladenTreeView(itm);
                    if (TVItemType == 1)
                    {
                        if (selectedTreeViewItems.Count <= 1 && forceActivation)
                        {
                            done = OpenAfdrukblad(itm);
                        }
                    }
                    else if (TVItemType == 2)
                    {
                        if (OpenViewMetAfdruk && selectedTreeViewItems.Count <= 1)
                        {
                            done = OpenViewVanAfdrukblad(itm);
                        }
                    }
                    if (!CtrlIsPressed)
                    {
                        selectedTreeViewItemsClear();
                    }
                    bool exists = false;
                    tvAfdrukbladen.AddTreeViewSelectie(itm, ref exists, /*isAfdrukTVI*/ true);
                    if (itm != null) _lastAfdr = itm;
                    SetItemsSelectionTreeView(TreeViewAfdrukbladen);
                    tvAfdrukbladen.ZetSelectieAfdrukbladenInRevit();
                    if (done && e != null) e.Handled = true;
                }
            }
        }
        /// <summary>
        /// A right-click on the sheet tree does nothing for family documents. A view item (type 2)
        /// gets the view-item menu. A sheet item (type 1) stores its name, number and index on
        /// m_Handler and gets the sheet menu. Any other place reuses the sheet index last stored on
        /// m_Handler. Each menu that opens sets CancelMouseUp and clears _TrackMouseMove.
        /// </summary>
        private void TreeViewAfdrukbladen_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (!IsFamilyDocument(doc))
            {
                if (tvAfdrukbladen != null) tvAfdrukbladen.ResetTreeViewItemCounter();
                m_TabbladStatus = Tabbladstatus.Afdrukbladen;
                if (m_TabbladStatus == Tabbladstatus.Afdrukbladen)
                {
                    m_CommandMenuStatus = CommandMenuStatus.Afdrukbladen;
                    TreeViewItem item = _nearestAfdr;
                    string nm;
                    int ListBoxIndex = -1;
                    int TVItemType = -1;
                    if (item != null) TVItemType = tvAfdrukbladen.GetItemTypeAfdrukbladenTreeView(item);
                    if (item != null && TVItemType == 2)
                    {
                        contextmenu = FindResource("cmMenuTreeViewAfdrukbladenOpViewItem") as ContextMenu;
                        SetMenuItemsWithImage(ref contextmenu);
                        contextmenu.PlacementTarget = sender as TreeViewItem;
                        contextmenu.IsOpen = true;
                        if (e != null) e.Handled = true;
                        CancelMouseUp = true;
                        _TrackMouseMove = false;
                        return;
                    }
                    else if (item != null && TVItemType == 1)
                    {
                        nm = item.Header.ToString();
                        m_Handler.ActieveAfdrukNaam = nm;
                        m_Handler.ActieveAfdrukNr = string.Empty;
                        string SheetNr = string.Empty;
                        // The number and index are stored only when the tag yields them; the name
                        // is stored in any case.
                        if (viewtag.InqTagNumber(item.Tag, ref ListBoxIndex, ref SheetNr ))
                        {
                            m_Handler.ActieveAfdrukNr = SheetNr;
                            m_Handler.ActieveAfdrukIndx = ListBoxIndex;
                        }
                    }
                    else
                    {
                        // With no usable item, the sheet menu opens for the index last stored on
                        // m_Handler. When that index is negative, no menu opens.
                        if (m_Handler.ActieveAfdrukIndx >= 0) ListBoxIndex = m_Handler.ActieveAfdrukIndx;
                    }
                    if (ListBoxIndex >= 0)
                    {
                        contextmenu = FindResource("cmMenuTreeViewAfdrukbladen") as ContextMenu;
                        SetMenuItemsWithImage(ref contextmenu);
                        contextmenu.PlacementTarget = sender as TreeViewItem;
                        contextmenu.IsOpen = true;
                        if (e != null) e.Handled = true;
                        CancelMouseUp = true;
                        // ListIndexRM records the sheet index the menu was opened for.
                        ListIndexRM = ListBoxIndex;
                        _TrackMouseMove = false;
                    }

                }
            }
        }
        /// <summary>
        /// This menu command works on _nearestAfdr, or on the sender when _nearestAfdr is null.
        /// GeefViewVanTreeViewAfdrukbladen must report Succeeded before the ViewNaarVoorgrond
        /// request is sent; otherwise RequestId.None is sent.
        /// </summary>
        private void ViewNaarVoorgrond_Click(object sender, RoutedEventArgs e)
        {
            bool done = false;
            TreeViewItem item = _nearestAfdr;
            if (item == null) item = sender as TreeViewItem;
            Result oResult = GeefViewVanTreeViewAfdrukbladen(item);
            if (oResult == Result.Succeeded)
            {
                if (e != null) e.Handled = true;
                gotoViewMod = ViewModi.None;
                MakeRequest(RequestId.ViewNaarVoorgrond);
                done = true;
                VerversLijst = true;
            }
            if (!done)
            {
                MakeRequest(RequestId.None);
            }
        }
        /// <summary>
        /// Opens the view of _nearestAfdr from the menu. Only items that have a ToolTip and whose
        /// Parent is not the tree control itself are opened, so top-level items of
        /// TreeViewAfdrukbladen are skipped.
        /// </summary>
        private void OpenView_Click(object sender, RoutedEventArgs e)
        {
            TreeViewItem item = _nearestAfdr;
            if (item != null && item.ToolTip != null && item.Parent != TreeViewAfdrukbladen)
            {
                if (OpenView(item))
                {
                    if (e != null) e.Handled = true;
                }
            }
        }
        /// <summary>
        /// Works the same as OpenView_Click, but for _nearestAfdrView in TreeViewViewsZonderSheets.
        /// </summary>
        private void OpenView2_Click(object sender, RoutedEventArgs e)
        {
            TreeViewItem item = _nearestAfdrView;
            if (item != null && item.ToolTip != null && item.Parent != TreeViewViewsZonderSheets)
            {
                if (OpenView(item))
                {
                    if (e != null) e.Handled = true;
                }
            }
        }
        /// <summary>
        /// Resolves the view for an item. The precedence is: the View in its ViewTagRecord, then a
        /// match by title, then a match by name. ToolTip gives the name only when the tag is not a
        /// ViewTagRecord. A missing ToolTip gives an empty name.
        /// </summary>
        private bool OpenView(TreeViewItem itm)
        {
            bool result = false;
            if (itm != null)
            {
                // Family documents open nothing, and the method returns false.
                if (!IsFamilyDocument(doc))
                {
                    Autodesk.Revit.DB.View found = null;
                    string viewnaam = itm.ToolTip != null ? itm.ToolTip.ToString() : string.Empty;
                    string viewtitle = string.Empty;
                    ViewTag.ViewTagRecord rec = itm.Tag as ViewTag.ViewTagRecord;
                    if (rec != null)
                    {
                        found = rec.View;
                        viewnaam = rec.ViewName;
                        viewtitle = rec.ViewTitle;
                    }

                    if (found == null)
                    {
                        ICollection<Element> allViews = new FilteredElementCollector(doc).OfClass(typeof(Autodesk.Revit.DB.View)).ToElements();
                        try
                        {
                            // A non-empty title from the record selects the title search; the name
                            // search through getViewName is used only when the title is empty.
                            // First throws when nothing matches, and the catch turns that into
                            // null and a false result.
                            if (!string.IsNullOrEmpty(viewtitle))
                            {
                                found = allViews.First<Element>(x => ((x as Autodesk.Revit.DB.View).Title == viewtitle)) as Autodesk.Revit.DB.View;
                            }
                            else
                            {
                                found = allViews.First<Element>(x => ((x as Autodesk.Revit.DB.View).getViewName() == viewnaam)) as Autodesk.Revit.DB.View;
                            }
                        }
                        catch (Exception ex)
                        {
                            string sss = ex.Message;
                            found = null;
                        }
                    }
                    if (found != null)
                    {
                        // An already active view sends nothing and returns false. The title stored
                        // with the view stays empty when the tag was not a ViewTagRecord.
                        if (doc.ActiveView != found)
                        {
                            gotoViewMod = ViewModi.None;
                            m_Handler.ActieveView = found;
                            m_Handler.ActieveViewTitleVoorAfdruk = viewtitle;
                            MakeRequest(RequestId.ToonView);
                            result = true;
                        }
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// A double-click in the tree of views without sheets opens the selected nested item
        /// through OpenView. Items directly under the tree control are not opened. When nothing
        /// opens, RequestId.None is sent.
        /// </summary>
        private void TreeViewViewsZonderSheets_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (TreeViewViewsZonderSheets.SelectedItem != null)
            {
                if (!Activating)
                {
                    if (!IsFamilyDocument(doc))
                    {
                        bool done = false;
                        TreeViewItem itm = new TreeViewItem();
                        itm = TreeViewViewsZonderSheets.SelectedItem as TreeViewItem;
                        if (itm != null && itm.Parent != TreeViewViewsZonderSheets)
                        {
                            done = OpenView(itm);
                            if (done && e != null) e.Handled = true;
                        }
                        if (!done)
                        {
                            MakeRequest(RequestId.None);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// A single click in the tree of views without sheets does not open the view. It copies the
        /// view, name, type and title read from the tag of _nearestAfdrView onto m_Handler, sends
        /// RequestId.None and sets Activating, which makes the tree click handlers ignore clicks
        /// while it stays set. Items without a ToolTip change nothing.
        /// </summary>
        private void TreeViewViewsZonderSheets_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (!IsFamilyDocument(doc) && TreeViewViewsZonderSheets.SelectedItem != null)
            {
                if (!Activating)
                {
                    if (e != null) e.Handled = true;
                    TreeViewItem item = _nearestAfdrView;
                    if (item != null && item.ToolTip != null)
                    {
                        Autodesk.Revit.DB.View vw = null;
                        int Indx = -1;
                        string vwnaam = string.Empty;
                        // endtagNaam starts as the ToolTip text, InqTagValues may replace it, and
                        // the result becomes ActieveViewVoorAfdruk.
                        string endtagNaam = item.ToolTip.ToString();
                        string vwtitle = string.Empty;
                        ViewType vwType = ViewType.Undefined;
                        viewtag.InqTagValues(item.Tag, ref vw, ref Indx, ref vwnaam, ref endtagNaam, ref vwtitle, ref vwType);

                        m_Handler.ActieveView = vw;
                        m_Handler.ActieveViewVoorAfdruk = endtagNaam;
                        // The view type is stored as its enum name, for example "FloorPlan" for
                        // ViewType.FloorPlan. If InqTagValues leaves it at Undefined, the text
                        // stored is "Undefined".
                        m_Handler.ActieveViewTypeVoorAfdruk = vwType.ToString();
                        m_Handler.ActieveViewTitleVoorAfdruk = vwtitle;
                        VerversLijst = false;
                        MakeRequest(RequestId.None);
                        Activating = true;
                    }
                }
            }
        }

        /// <summary>
        /// A right-click in the tree of views without sheets stores the same view details as the
        /// single click. It then opens the views menu with the menu status set to ViewsZonderafdruk
        /// and sets CancelMouseUp. Items without a ToolTip get no menu, and family documents are
        /// ignored.
        /// </summary>
        private void TreeViewViewsZonderSheets_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (!IsFamilyDocument(doc))
            {
                m_TabbladStatus = Tabbladstatus.Afdrukbladen;
                if (m_TabbladStatus == Tabbladstatus.Afdrukbladen)
                {
                    TreeViewItem item = _nearestAfdrView;
                    if (item != null && item.ToolTip != null)
                    {
                        Autodesk.Revit.DB.View vw = null;
                        int Indx = -1;
                        string vwnaam = string.Empty;
                        string endtagNaam = item.ToolTip.ToString();
                        string vwtitle = string.Empty;
                        ViewType vwType = ViewType.Undefined;
                        viewtag.InqTagValues(item.Tag, ref vw, ref Indx, ref vwnaam, ref endtagNaam, ref vwtitle, ref vwType);

                        m_Handler.ActieveView = vw;
                        m_Handler.ActieveViewTypeVoorAfdruk = vwType.ToString();
                        m_Handler.ActieveViewVoorAfdruk = endtagNaam;
                        m_Handler.ActieveViewTitleVoorAfdruk = vwtitle;

                        m_CommandMenuStatus = CommandMenuStatus.ViewsZonderafdruk;
                        contextmenu = FindResource("cmMenuTreeViewAfdrukbladViews") as ContextMenu;
                        SetMenuItemsWithImage(ref contextmenu);
                        contextmenu.PlacementTarget = sender as TreeViewItem;
                        contextmenu.IsOpen = true;
                        if (e != null) e.Handled = true;
                        CancelMouseUp = true;
                    }
                }
            }
        }
        /// <summary>
        /// A click in the elevation list calls GetViewModus on the current document; its result
        /// replaces gotoViewMod only when it is not None, so otherwise the earlier mode stays. With
        /// no mode, Ververs3DKijkdoos is called for the list with "Elevation". With a mode at or
        /// after Aanzicht in enum order, the selected name becomes ActieveAanzicht and a
        /// ToonAanzicht request is sent. Modes ordered between None and Aanzicht do nothing.
        /// </summary>
        private void ListBox2_MouseUp(object sender, MouseButtonEventArgs e)
        {
            VerversLijst = true;
            ViewModi viewMod = ViewModi.None;
            viewMod = GetViewModus(ApplicationCommand.thisApp.doc, null);
            if (viewMod != ViewModi.None) gotoViewMod = viewMod;

            if (gotoViewMod == ViewModi.None)
            {
                Ververs3DKijkdoos(ListBox2, "Elevation");
            }
            else if (gotoViewMod >= ViewModi.Aanzicht)
            {
                if (ListBox2.SelectedItem != null && ListBox2.SelectedItem != null)
                {
                    string Name = ListBox2.SelectedItem.ToString();
                    m_Handler.ActieveAanzicht = Name;
                    VerversLijst = true;
                    if (cbPerspectief.IsChecked.Value)
                    {
                        ZetKijkdooshoogte(ListBoxBouwlagen, 200000d, -200000d);
                    }
                    MakeRequest(RequestId.ToonAanzicht);
                    // CurrentAanzIndx is reset to 0 and copied to ViewLijst.ToonViewIndex, so the
                    // handler starts again at index 0.
                    CurrentAanzIndx = 0;
                    m_Handler.ViewLijst.ToonViewIndex = CurrentAanzIndx;
                }
            }
        }
        /// <summary>
        /// Works the same as ListBox2_MouseUp for the section list, using "Section",
        /// ActieveDoorsnede, ToonDoorsnede and CurrentDrsnIndx.
        /// </summary>
        private void ListBox3_MouseUp(object sender, MouseButtonEventArgs e)
        {
            VerversLijst = true;
            ViewModi viewMod = ViewModi.None;
            viewMod = GetViewModus(ApplicationCommand.thisApp.doc, null);
            if (viewMod != ViewModi.None) gotoViewMod = viewMod;

            if (gotoViewMod == ViewModi.None)
            {
                Ververs3DKijkdoos(ListBox3, "Section");
            }
            else if (gotoViewMod >= ViewModi.Aanzicht)
            {
                if (ListBox3.SelectedItem != null && ListBox3.SelectedItem != null)
                {
                    string Name = ListBox3.SelectedItem.ToString();
                    m_Handler.ActieveDoorsnede = Name;
                    VerversLijst = true;
                    if (cbPerspectief.IsChecked.Value)
                    {
                        ZetKijkdooshoogte(ListBoxBouwlagen, 200000d, -200000d);
                    }
                    MakeRequest(RequestId.ToonDoorsnede);
                    CurrentDrsnIndx = 0;
                    m_Handler.ViewLijst.ToonViewIndex = CurrentDrsnIndx;
                }
            }
        }
        /// <summary>
        /// Both checkbox handlers copy the current IsChecked value to m_Handler.PerspectiefMode, so
        /// the handler follows the box in either direction.
        /// </summary>
        private void cbPerspectief_Checked(object sender, RoutedEventArgs e)
        {
            m_Handler.PerspectiefMode = cbPerspectief.IsChecked.Value;
        }
        private void cbPerspectief_Unchecked(object sender, RoutedEventArgs e)
        {
            m_Handler.PerspectiefMode = cbPerspectief.IsChecked.Value;
        }
        private void ShowPerspective_MouseUp(object sender, MouseButtonEventArgs e)
        {
        }
        /// <summary>
        /// Opens the folder of the project file in Explorer. A CancelMouseUp set by a right-click
        /// or menu handler suppresses just this one MouseUp, because the flag is cleared at the end
        /// in every case. For a project path such as C:\Work\Model.rvt, the folder passed is
        /// C:\Work\ with its trailing backslash. An invalid or family document, or an empty path,
        /// opens nothing.
        /// </summary>
        private void lblProjectName_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (!CancelMouseUp)
            {
                if (doc != null && !IsFamilyDocument(doc) && doc.IsValidObject)
                {
                    string FullPathName = ProjectUtils.GeefProjectPad(doc);
                    if (!string.IsNullOrEmpty(FullPathName))
                    {
                        string Folder = Path.GetDirectoryName(FullPathName) + @"\";
                        // explorer.exe is located under the directory held in the windir
                        // environment variable and gets the folder as its argument through
                        // ProjectUtils.ExecuteCommand.
                        ProjectUtils.ExecuteCommand(Path.Combine(Environment.GetEnvironmentVariable("windir"), "explorer.exe"), Folder);
                    }
                }
            }
            CancelMouseUp = false;
        }
        /// <summary>
        /// A right-click asks for the project information dialog and sets m_VerversProjInfo.
        /// CancelMouseUp makes the next label MouseUp skip opening the folder. This handler does
        /// not check for a family document.
        /// </summary>
        private void lblProjectName_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            MakeRequest(RequestId.DialogProjectInformation);
            if (e != null) e.Handled = true;
            CancelMouseUp = true;
            m_VerversProjInfo = true;
        }
        /// <summary>
        /// Works the same as lblProjectName_MouseUp for the project number label, except that the
        /// family-document check comes first; CancelMouseUp is still cleared for a family document.
        /// </summary>
        private void lblProjectNr_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (!IsFamilyDocument(doc))
            {
                if (!CancelMouseUp)
                {
                    if (doc != null && doc.IsValidObject)
                    {
                        string FullPathName = ProjectUtils.GeefProjectPad(doc);
                        if (!string.IsNullOrEmpty(FullPathName))
                        {
                            string Folder = Path.GetDirectoryName(FullPathName) + @"\";
                            ProjectUtils.ExecuteCommand(Path.Combine(Environment.GetEnvironmentVariable("windir"), "explorer.exe"), Folder);
                        }
                    }
                }
            }
            CancelMouseUp = false;
        }
        /// <summary>
        /// Works the same as lblProjectName_MouseRightButtonUp, but family documents are ignored.
        /// </summary>
        private void lblProjectNr_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (!IsFamilyDocument(doc))
            {
                MakeRequest(RequestId.DialogProjectInformation);
                if (e != null) e.Handled = true;
                CancelMouseUp = true;
                m_VerversProjInfo = true;
            }
        }
        /// <summary>
        /// A right-click on the view combo box works only while the Views tab is active. The
        /// selected index goes to ListIndexRM, and the View from the selected item's ViewTagRecord,
        /// or null, is passed to SetOpenAfdrukBeschikbaar. SetVerwijderViewBeschikbaar also adjusts
        /// the menu before it opens.
        /// </summary>
        private void cboxViewName_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (!IsFamilyDocument(doc))
            {
                if (m_TabbladStatus == Tabbladstatus.Views)
                {
                    m_CommandMenuStatus = CommandMenuStatus.ComboBoxViews;
                    System.Windows.Controls.ComboBox combBox = sender as System.Windows.Controls.ComboBox;
                    ListIndexRM = combBox.SelectedIndex;

                    Autodesk.Revit.DB.View currentItem = null;
                    // SelectedIndex is -1 when nothing is selected, so Items is only indexed for a
                    // selected entry.
                    ComboBoxItem itm = ListIndexRM >= 0 ? combBox.Items[ListIndexRM] as ComboBoxItem : null;
                    ViewTag.ViewTagRecord rec = itm != null ? itm.Tag as ViewTag.ViewTagRecord : null;
                    if (rec != null)
                    {
                        currentItem = rec.View;
                    }

                    contextmenu = FindResource("cmMenucboxViewName") as ContextMenu;
                    SetMenuItemsWithImage(ref contextmenu);
                    SetOpenAfdrukBeschikbaar(ref contextmenu, currentItem);
                    SetVerwijderViewBeschikbaar(ref contextmenu);
                    contextmenu.PlacementTarget = sender as System.Windows.Controls.ComboBox;
                    contextmenu.IsOpen = true;
                    if (e != null) e.Handled = true;
                    CancelMouseUp = true;
                }
            }
        }
        /// <summary>
        /// Each insert command sends one creation request, marks the event handled and sets
        /// CancelMouseUp, so the next label MouseUp that tests the flag skips its own action.
        /// </summary>
        private void InsertDefault3D_Click(object sender, RoutedEventArgs e)
        {
            MakeRequest(RequestId.NieuwStandaard3D);
            if (e != null) e.Handled = true;
            CancelMouseUp = true;
        }
        private void InsertCamera_Click(object sender, RoutedEventArgs e)
        {
            MakeRequest(RequestId.NieuwCameraStandpunt);
            if (e != null) e.Handled = true;
            CancelMouseUp = true;
        }
        private void InsertFloorPlan_Click(object sender, RoutedEventArgs e)
        {
            MakeRequest(RequestId.NieuwePlattegrond);
            if (e != null) e.Handled = true;
            CancelMouseUp = true;
        }
        private void InsertAreaPlan_Click(object sender, RoutedEventArgs e)
        {
            MakeRequest(RequestId.NieuwAreaPlan);
            if (e != null) e.Handled = true;
            CancelMouseUp = true;
        }
        private void InsertCeilingPlan_Click(object sender, RoutedEventArgs e)
        {
            MakeRequest(RequestId.NieuwPlafondPlan);
            if (e != null) e.Handled = true;
            CancelMouseUp = true;
        }
        private void InsertStructuralPlan_Click(object sender, RoutedEventArgs e)
        {
            MakeRequest(RequestId.NieuwConstructiefPlan);
            if (e != null) e.Handled = true;
            CancelMouseUp = true;
        }
        /// <summary>
        /// Maps a view type to its placement request: Elevation, Section and Detail each send one
        /// request, and any other type sends none. m_VerversProjInfo is set in every case, and the
        /// default type is Section.
        /// </summary>
        private void PlaatsNieuweMarkering(ViewType vwtype = ViewType.Section)
        {
            if (vwtype == ViewType.Elevation) MakeRequest(RequestId.PlaatsNieuwElevationView);
            else if (vwtype == ViewType.Section) MakeRequest(RequestId.PlaatsNieuwSectionView);

            if (vwtype == ViewType.Detail) MakeRequest(RequestId.PlaatsNieuwDetailView);
            m_VerversProjInfo = true;
        }
        private void InsertElevation_Click(object sender, RoutedEventArgs e)
        {
            PlaatsNieuweMarkering(ViewType.Elevation);
            if (e != null) e.Handled = true;
            CancelMouseUp = true;
        }
        private void InsertSection_Click(object sender, RoutedEventArgs e)
        {
            PlaatsNieuweMarkering(ViewType.Section);
            if (e != null) e.Handled = true;
            CancelMouseUp = true;
        }
        private void InsertDetail_Click(object sender, RoutedEventArgs e)
        {
            PlaatsNieuweMarkering(ViewType.Detail);
            if (e != null) e.Handled = true;
            CancelMouseUp = true;
        }
        /// <summary>
        /// The three combo-box variants send the same placement requests as the insert commands and
        /// set CancelMouseUp.
        /// </summary>
        private void PlaatsElevationCboxItem_Click(object sender, RoutedEventArgs e)
        {
            PlaatsNieuweMarkering(ViewType.Elevation);
            CancelMouseUp = true;
        }
        private void PlaatsSectionCboxItem_Click(object sender, RoutedEventArgs e)
        {
            PlaatsNieuweMarkering(ViewType.Section);
            if (e != null) e.Handled = true;
            CancelMouseUp = true;
        }
        private void PlaatsDetailCboxItem_Click(object sender, RoutedEventArgs e)
        {
            PlaatsNieuweMarkering(ViewType.Detail);
            if (e != null) e.Handled = true;
            CancelMouseUp = true;
        }
        /// <summary>
        /// Prepares the deletion of a view and sends VerwijderView. The view to delete comes from
        /// the tag's View, or else from the name and title given by InqTagViewName. The placeholder
        /// view comes from the argument, else from ViewLijst.PlaceholderView, else from a scan of
        /// the document. Returns Failed without a request when the tag is null, placeholdername is
        /// empty, ViewLijst is null, or neither view is found.
        /// </summary>
        private Result DeleteView(object itmTag, string placeholdername, Autodesk.Revit.DB.View placeholderView = null, string viewname = "")
        {
            Result oResult = Result.Failed;
            Autodesk.Revit.DB.View foundView = null;

            if (itmTag != null && !String.IsNullOrEmpty(placeholdername) && m_Handler.ViewLijst != null)
            {
                string viewtitle = string.Empty;
                // The viewname argument is the fallback name; when the tag holds no View,
                // InqTagViewName may overwrite it and set viewtitle.
                if (!viewtag.InqTagView(itmTag, ref foundView))
                {
                    viewtag.InqTagViewName(itmTag, ref viewname, ref viewtitle);
                }
                bool foundViewName = foundView != null;
                bool foundPlaceholder = placeholderView != null;
                if (!foundPlaceholder)
                {
                    placeholderView = m_Handler.ViewLijst.PlaceholderView;
                    foundPlaceholder = placeholderView != null;
                }
                // The document is scanned only while the view to delete or the placeholder is
                // still missing, and templates are skipped.
                if (foundViewName == false || foundPlaceholder == false)
                {
                    ICollection<Element> allViews = new FilteredElementCollector(doc).OfClass(typeof(Autodesk.Revit.DB.View)).ToElements();
                    foreach (Autodesk.Revit.DB.View view in allViews)
                    {
                        if (!view.IsTemplate)
                        {
                            string vt = view.Title;
                            string viewTag = ViewCommon.GetPlanViewNameComboBox(view);
                            // && binds tighter than ||, so a view matches when viewtitle is
                            // non-empty and equal to its Title, or when GetPlanViewNameComboBox
                            // returns viewname, whatever the title.
                            if (!string.IsNullOrEmpty(viewtitle) && viewtitle == vt || viewTag == viewname)
                            {
                                // With a placeholder known, a match that is the placeholder itself
                                // is not taken as the view to delete.
                                if (foundPlaceholder && placeholderView != null)
                                {
                                    foundViewName = placeholderView.Id != view.Id;
                                }
                                else foundViewName = true;
                                if (foundViewName) foundView = view;
                            }
                            else if (!foundPlaceholder)
                            {
                                if (view.ViewType == ViewType.ThreeD || view.ViewType == ViewType.EngineeringPlan || view.ViewType == ViewType.Elevation || view.ViewType == ViewType.FloorPlan
                                    || view.ViewType == ViewType.CeilingPlan || view.ViewType == ViewType.Section || view.ViewType == ViewType.AreaPlan)
                                {
                                    if (string.IsNullOrEmpty(placeholdername) || viewTag == placeholdername)
                                    {
                                        if (foundViewName & foundView != null)
                                        {
                                            foundPlaceholder = !(foundView.Id == view.Id);
                                        }
                                        else
                                            foundPlaceholder = true;
                                        if (foundPlaceholder) placeholderView = view;
                                    }
                                }
                            }
                            // The scan stops as soon as both the view and the placeholder are
                            // found.
                            if ((foundViewName && foundPlaceholder)) break;
                        }
                    }
                }
                // Success needs only one of the two. For example, a placeholder found by the scan
                // while no view matches viewtitle or viewname still succeeds, and ActieveView then
                // receives foundView as it stands, which is null in that case.
                if (foundViewName && foundView != null || foundPlaceholder && placeholderView != null) oResult = Result.Succeeded;
            }
            if (oResult == Result.Succeeded)
            {
                m_Handler.ActieveView = foundView;
                m_Handler.ViewLijst.PlaceholderView = placeholderView;
                VerversLijst = true;
                MakeRequest(RequestId.VerwijderView);
            }
            return oResult;
        }

    }

}
