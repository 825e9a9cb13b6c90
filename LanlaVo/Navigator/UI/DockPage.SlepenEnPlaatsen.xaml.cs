/*
 * Handles the sheet tree (TreeViewAfdrukbladen) and the tree of views without sheets
 * (TreeViewViewsZonderSheets) in the dock page: context-menu actions that remove, replace, place
 * or duplicate views, drag-and-drop of views onto sheets, and the help, search and table-filter
 * controls. None of the handlers change the Revit model directly; they fill fields on m_Handler
 * and then call MakeRequest with a RequestId. A drag runs in a fixed order: a left press stores
 * the press position, a mouse move of more than 10 pixels starts DoDragDrop, DragOver and Drop set
 * the effect and the target item, and the view is placed only after DoDragDrop returns. Press
 * positions, the dragged items, _targetAfdr, _nearestAfdr, CtrlIsPressed, VerversLijst and
 * _TrackMouseMove are fields shared by all of these handlers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;


using System.Windows.Input;
using Autodesk.Revit.UI;
using LanlaVo.Properties;
using ZenneZo;

using Autodesk.Revit.DB;

using System.Windows.Forms;

using Application = System.Windows.Application;
using DataObject = System.Windows.DataObject;
using ListView = System.Windows.Controls.ListView;
using ContextMenu = System.Windows.Controls.ContextMenu;
using MenuItem = System.Windows.Controls.MenuItem;
using ToolTip = System.Windows.Controls.ToolTip;
using KeyEventArgs = System.Windows.Input.KeyEventArgs;
using MouseEventArgs = System.Windows.Input.MouseEventArgs;
using DragDrop = System.Windows.DragDrop;
using DragEventArgs = System.Windows.DragEventArgs;
using DragDropEffects = System.Windows.DragDropEffects;
using TreeView = System.Windows.Controls.TreeView;
using Point = System.Windows.Point;
using View = Autodesk.Revit.DB.View;
using ViewSheet = Autodesk.Revit.DB.ViewSheet;
using System.Collections;
using Document = Autodesk.Revit.DB.Document;

namespace LanlaVo.Navigator.UI
{
    public partial class DockPage : Page
    {
        /// <summary>
        /// Resolves the view behind a view-type item in the sheet tree and stores it, with its
        /// name, title, type and the parent item's header, on m_Handler. It returns Succeeded only
        /// when a view was found, that view is not already the active view, and the item has a
        /// parent TreeViewItem. A null argument returns Failed at once.
        /// </summary>
        Result GeefViewVanTreeViewAfdrukbladen(TreeViewItem tvitm = null)
        {
            if (tvitm == null)
                return Result.Failed;

            TreeViewItem item = new TreeViewItem();
            if (tvitm != null)
            {
                item = tvitm;
            }
            else
            {
                item = TreeViewAfdrukbladen.SelectedItem as TreeViewItem;
            }
            // The item must sit below another node, so an item whose parent is the TreeView itself
            // is rejected.
            if (item != null && item.Parent != null && item.Parent != TreeViewAfdrukbladen)
            {
                TreeViewItem itemp = item.Parent as TreeViewItem;
                // Only items of type TypeView are handled; sheet nodes and other kinds fall
                // through to Failed.
                int tagtype = tvAfdrukbladen.GetItemTypeAfdrukbladenTreeView(item);
                if (tagtype == (int)AfdrukbladenTreeView.TypeView)
                {
                    View view = null;
                    string viewnaam = item.Header.ToString();
                    string viewtitle = string.Empty;
                    // The tag either carries the View directly or only its name and title; the
                    // second lookup runs only when the first one finds no view.
                    bool foundview = viewtag.InqTagView(item.Tag, ref view);
                    if (foundview == false)
                    {
                        viewtag.InqTagViewName(item.Tag, ref viewnaam, ref viewtitle);
                    }

                    if (!string.IsNullOrEmpty(viewnaam) || foundview)
                    {
                        if (view == null)
                        {
                            // When there is a name but no title, the first five characters of the
                            // name are removed before it is matched against getViewName.
                            if (string.IsNullOrEmpty(viewtitle) && !string.IsNullOrEmpty(viewnaam))
                            {
                                viewnaam = viewnaam.Remove(0, 5);
                            }

                            // Fallback: collect every View in the document and match the title
                            // when there is one, otherwise the name.
                            ICollection<Element> elems = new FilteredElementCollector(doc).OfClass(typeof(View)).ToElements();
                            try
                            {
                                if (!string.IsNullOrEmpty(viewtitle))
                                {
                                    view = elems.First(x => (x as View).Title == viewtitle) as View;
                                }
                                else
                                {
                                    view = elems.First(x => (x as View).getViewName() == viewnaam) as View;
                                }
                            }
                            catch (Exception e)
                            {
                                string s = e.Message;
                                view = null;
                            }
                        }

                        // Writing the handler fields here is what the following request depends
                        // on, which is why callers raise their request only after this returned
                        // Succeeded.
                        if (view != null && doc.ActiveView != view && itemp != null)
                        {
                            m_Handler.ActieveAfdrukNaam = itemp.Header.ToString();
                            m_Handler.ActieveViewVoorAfdruk = view.getViewName();
                            m_Handler.ActieveViewTitleVoorAfdruk = viewtitle;
                            m_Handler.ActieveViewTypeVoorAfdruk = view.ViewType.ToString();
                            m_Handler.ActieveView = view;
                            return Result.Succeeded;
                        }
                    }
                }
            }
            return Result.Failed;
        }

        /// <summary>
        /// Context-menu action that removes the view under the pointer from its sheet. The item
        /// tracked on mouse move (_nearestAfdr) takes priority, and the sender is the fallback.
        /// </summary>
        private void RemoveFromSheetItem_Click(object sender, RoutedEventArgs e)
        {
            TreeViewItem item = _nearestAfdr;
            if (item == null)
            {
                item = sender as TreeViewItem;
            }

            if (item != null)
            {
                bool rsp = false;
                if (GeefViewVanTreeViewAfdrukbladen(item) == Result.Succeeded)
                {
                    if (e != null) e.Handled = true;
                    gotoViewMod = ViewModi.None;
                    // VerversLijst marks the lists for a refresh after the request has run.
                    MakeRequest(RequestId.VerwijderViewVanAfdruk);
                    rsp = true;
                    VerversLijst = true;
                }
                // When no view could be resolved, a None request is still raised.
                if (!rsp)
                {
                    MakeRequest(RequestId.None);
                }
            }
            // Turns back on the tracking that treeViewAfdb_MouseMove checks before doing anything.
            _TrackMouseMove = true;
        }
        /// <summary>
        /// Context-menu action that swaps the view under the pointer on its sheet for a view chosen
        /// in a dialog. It first walks up the ancestors to the sheet node, then opens the dialog,
        /// then resolves the old view through GeefViewVanTreeViewAfdrukbladen.
        /// </summary>
        private void ReplaceViewOnSheet_Click(object sender, RoutedEventArgs e)
        {
            View newView = null;
            TreeViewItem item = _nearestAfdr;
            if (item == null)
            {
                item = sender as TreeViewItem;
            }
            if (item != null)
            {
                bool rsp = false;
                ViewSheet vs = null;
                TreeViewItem itemp = item.Parent as TreeViewItem;
                bool gevonden = false;
                // A sheet node is identified in one of two ways: by a ViewTagRecord holding the
                // ViewSheet, or by a tag from which InqTagNumber reads the sheet index into
                // m_Handler.ActieveAfdrukIndx.
                while (itemp != null && !gevonden)
                {
                    int ityp = tvAfdrukbladen.GetItemTypeAfdrukbladenTreeView(itemp);
                    if (ityp == (int)AfdrukbladenTreeView.TypeSheet)
                    {
                        ViewTag.ViewTagRecord tagrec = itemp.Tag as ViewTag.ViewTagRecord;
                        if (tagrec == null)
                        {
                            int indx = -1;
                            string sheetnummer = string.Empty;
                            if (viewtag.InqTagNumber(itemp.Tag, ref indx, ref sheetnummer))
                            {
                                m_Handler.ActieveAfdrukIndx = indx;
                                gevonden = true;
                            }
                        }
                        else
                        {
                            vs = tagrec.View as ViewSheet;
                            if (vs != null)
                            {
                                gevonden = true;
                            }
                        }
                    }
                    else
                    {
                        itemp = itemp.Parent as TreeViewItem;
                    }
                }
                // The dialog is shown even when no sheet was found, but the replace request is
                // made only when a sheet was found and a replacement view was chosen.
                if (OpenDialoogVervangView(out newView) == Result.Succeeded && newView != null && gevonden)
                {
                    m_Handler.ReplaceNewViewOnSheet = newView;
                    // vs stays null when the sheet was identified by index rather than by a
                    // ViewTagRecord.
                    m_Handler.AfdrukbladVanActieveView = vs;
                    if (GeefViewVanTreeViewAfdrukbladen(item) == Result.Succeeded)
                    {
                        if (e != null) e.Handled = true;
                        gotoViewMod = ViewModi.None;
                        MakeRequest(RequestId.VervangViewVanAfdruk);
                        rsp = true;
                        VerversLijst = true;
                    }
                }
                if (!rsp)
                {
                    MakeRequest(RequestId.None);
                }
            }
            _TrackMouseMove = true;
        }
        /// <summary>
        /// Shows the NavVervangendeView WinForms dialog modally. It returns Succeeded with the
        /// chosen view only when the dialog closes with OK and a view is set; otherwise it returns
        /// Cancelled and the out value is null.
        /// </summary>
        private Result OpenDialoogVervangView(out View VervangendeView)
        {
            Result rs = Result.Cancelled;
            VervangendeView = null;
            NavVervangendeView fuImage = new NavVervangendeView();
            // The dialog receives a reference to this page through dockPage.
            fuImage.dockPage = this;
            if (fuImage.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                VervangendeView = fuImage.VervangendeView;
                if (VervangendeView != null)
                {
                    rs = Result.Succeeded;
                }
            }
            return rs;
        }
        /// <summary>
        /// Raises the request to place a view on a sheet, but only when the active Revit view is a
        /// sheet; otherwise an informational TaskDialog is shown and no request is made.
        /// </summary>
        private void PlaceOnSheetItem_Click(object sender, RoutedEventArgs e)
        {
            if (doc != null)
            {
                if (doc.ActiveView is ViewSheet)
                {
                    VerversLijst = true;
                    MakeRequest(RequestId.PlaatsViewOpAfdruk);
                }
                else
                {
                    TaskDialog mainDialog = new TaskDialog("Nieuwe view op afdrukblad");
                    mainDialog.MainInstruction = "Afdrukblad niet actief";
                    mainDialog.MainContent =
                      "Zorg dat het afdrukblad actief is om een view of tabel te kunnen plaatsen op het afdrukblad.";
                    mainDialog.CommonButtons = TaskDialogCommonButtons.Ok;
                    mainDialog.DefaultButton = TaskDialogResult.Ok;
                    mainDialog.Show();
                }
            }
            _TrackMouseMove = true;
        }
        /// <summary>
        /// Opens help for the selected tab by mapping its header text to a help index. For example,
        /// the header "Tabellen" gives 10, and any header not listed keeps the default 3.
        /// </summary>
        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            int tabindex = 3;
            // Items are indexed with SelectedIndex, so the cast yields null when the item at that
            // index is not a TabItem.
            TabItem selectedTab = tabControl.Items[tabControl.SelectedIndex] as TabItem;
            if (selectedTab != null)
            {
                try
                {
                    string header = selectedTab.Header.ToString();
                    if (!string.IsNullOrEmpty(header))
                    {
                        if (header == "Views")
                        {
                            tabindex = 9;
                        }
                        if (header == "Tabellen")
                        {
                            tabindex = 10;
                        }
                        if (header == "Afdrukken")
                        {
                            tabindex = 11;
                        }
                        if (header == "Families")
                        {
                            tabindex = 12;
                        }
                    }

                }
                catch (Exception)
                {
                    // Any failure while reading the header falls back to the default index 3.
                    tabindex = 3;
                }
            }

            ASDVRHelp.ToonHelp(tabindex);
        }
        /// <summary>
        /// Starts a search with the family filter text. An empty text box does nothing; otherwise
        /// the raw term and its word list are stored on m_Handler before the ZoekOpInBCB request is
        /// raised.
        /// </summary>
        private void btnZoekOpInBCB_Click(object sender, RoutedEventArgs e)
        {
            string zoekterm = tboxFilterFamilies.Text;
            if (!string.IsNullOrEmpty(zoekterm))
            {
                FamiliesZoekFilter = zoekterm;
                m_Handler.BCBZoekTerm = zoekterm;

                // The word list is rebuilt from the new FamiliesZoekFilter, so that field has to
                // be set first.
                m_LijstFamiliesZoekFilter = UpdateFamiliesZoekFilterWoorden();
                m_Handler.BCBZoekTermen = m_LijstFamiliesZoekFilter;

                MakeRequest(RequestId.ZoekOpInBCB);
            }
        }
        /// <summary>
        /// Makes the view selected in cboxViewName the active view when it differs from the given
        /// view. It finds the document view whose getViewName matches the combo text, activates it
        /// through the active UIDocument, and passes it back through the ref parameter. It returns
        /// Succeeded only when it switched views; no selection, a matching name, no match or an
        /// exception all give Failed, and view is then left unchanged.
        /// </summary>
        private Result ControleerEnActiveerViewComboBox(ref View view)
        {
            try
            {
                bool gevonden = false;
                string viewnaam = view.getViewName();
                int idx = cboxViewName.SelectedIndex;
                ComboBoxItem cbi = cboxViewName.SelectedItem as ComboBoxItem;
                if (cbi != null && cbi.Content.ToString() != viewnaam)
                {
                    string naamviewcbi = cbi.Content.ToString();
                    FilteredElementCollector viewsCol = new FilteredElementCollector(doc).OfClass(typeof(View));
                    foreach (View vw in viewsCol)
                    {
                        if (vw.getViewName() == naamviewcbi)
                        {
                            UIDocument uidoc = m_UIApp.ActiveUIDocument;
                            view = vw;
                            // Setting UIDocument.ActiveView switches the view shown in Revit, not
                            // just the local variable.
                            uidoc.ActiveView = view;
                            gevonden = true;
                            break;
                        }
                    }
                }
                if (gevonden)
                {
                    return Result.Succeeded;
                }
                return Result.Failed;
            }
            catch (Exception)
            {
                return Result.Failed;
            }
        }

        /// <summary>
        /// Duplicates the active view. When the command menu was opened from the views combo box,
        /// the combo selection is first made active. Sheets (DrawingSheet) are excluded here; the
        /// two variants below do not check the view type.
        /// </summary>
        private void DuplicateView_Click(object sender, RoutedEventArgs e)
        {
            if (doc != null)
            {
                View view = doc.ActiveView;

                if (m_CommandMenuStatus == CommandMenuStatus.ComboBoxViews && view != null)
                {
                    ControleerEnActiveerViewComboBox(ref view);
                }

                if (view != null && view.ViewType != ViewType.DrawingSheet)
                {
                    VerversLijst = true;
                    MakeRequest(RequestId.DupliceerView);
                }
            }
            _TrackMouseMove = true;
        }
        /// <summary>
        /// Same flow as DuplicateView_Click, but requests a duplicate that includes annotation, and
        /// allows any view type.
        /// </summary>
        private void DuplicateViewWithDetailling_Click(object sender, RoutedEventArgs e)
        {
            if (doc != null)
            {
                View view = doc.ActiveView;

                if (m_CommandMenuStatus == CommandMenuStatus.ComboBoxViews && view != null)
                {
                    ControleerEnActiveerViewComboBox(ref view);
                }

                if (view != null)
                {
                    VerversLijst = true;
                    MakeRequest(RequestId.DupliceerViewMetAnnotatie);
                }
            }
            _TrackMouseMove = true;
        }
        /// <summary>
        /// Same flow again, requesting a dependent duplicate of the active or combo-selected view.
        /// </summary>
        private void DuplicateViewAsDependet_Click(object sender, RoutedEventArgs e)
        {
            if (doc != null)
            {
                View view = doc.ActiveView;

                if (m_CommandMenuStatus == CommandMenuStatus.ComboBoxViews && view != null)
                {
                    ControleerEnActiveerViewComboBox(ref view);
                }

                if (view != null)
                {
                    VerversLijst = true;
                    MakeRequest(RequestId.DupliceerViewAsDependet);
                }
            }
            _TrackMouseMove = true;
        }
        /// <summary>
        /// Runs the table filter on every text change, except while CancelMouseUp or Activating is
        /// set, so changes made while those flags are on do not start a search.
        /// </summary>
        private void tboxFilterTabellen_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!CancelMouseUp && !Activating)
            {
                if (e != null) e.Handled = true;
                CancelMouseUp = false;
                VerwerkZoekOpdrachtTabellen();
            }
        }

        /// <summary>
        /// Applies the table filter text. Only when it counts as changed is the word list rebuilt
        /// and the visible presentation refreshed.
        /// </summary>
        private void VerwerkZoekOpdrachtTabellen(bool MetDialoog = false)
        {
            bool changed = TabellenZoekFilter != tboxFilterTabellen.Text.Trim().ToUpper();
            TabellenZoekFilter = tboxFilterTabellen.Text.Trim();
            if (changed)
            {
                m_LijstTabellenZoekFilter = UpdateTabellenZoekFilterWoorden();
                // The list box is filtered in place when it is visible; otherwise the table tree
                // is rebuilt with the new filter.
                if (ListBoxTabellen.IsVisible)
                {
                    FilterTabellenList(true);
                }
                else
                {
                    GetTabellenNaarTreeView(TreeViewTabellen);
                }
            }
        }
        /// <summary>
        /// Stores the left-press position in sheet-tree coordinates and the Ctrl state;
        /// treeViewAfdb_MouseMove and treeViewAfdb_DragOver measure drag distance from this point.
        /// </summary>
        private void treeViewAfdb_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                _lastMouseDownAfdr = e.GetPosition(TreeViewAfdrukbladen);
                CtrlIsPressed = System.Windows.Forms.Control.ModifierKeys == System.Windows.Forms.Keys.Control;
            }
        }
        /// <summary>
        /// With the left button held, this starts a drag from the sheet tree once the pointer has
        /// moved far enough. Without a button, it updates _nearestAfdr, the item that the
        /// context-menu actions act on.
        /// </summary>
        private void treeViewAfdb_MouseMove(object sender, MouseEventArgs e)
        {
            if (!_TrackMouseMove)
            {
                return;
            }
            try
            {
                CtrlIsPressed = System.Windows.Forms.Control.ModifierKeys == System.Windows.Forms.Keys.Control;
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    Point currentPosition = e.GetPosition(TreeViewAfdrukbladen);
                    // The drag starts only when the pointer is more than 10 pixels from the press
                    // point on either axis. For example, a press at (5,5) and a move to (16,5)
                    // gives dx = 11, which starts the drag, while (15,5) gives dx = 10, which does
                    // not.
                    if ((Math.Abs(currentPosition.X - _lastMouseDownAfdr.X) > 10.0) || (Math.Abs(currentPosition.Y - _lastMouseDownAfdr.Y) > 10.0))
                    {
                        draggedAfdrItem = (TreeViewItem)TreeViewAfdrukbladen.SelectedItem;
                        if (draggedAfdrItem != null)
                        {
                            DragDropEffects allowedEffects = DragDropEffects.Copy | DragDropEffects.Move;
                            object selectedValue = TreeViewAfdrukbladen.SelectedValue;
                            // DoDragDrop blocks until the drop ends; during that call,
                            // treeViewAfdb_DragOver and treeViewAfdb_Drop run and set the effect
                            // and _targetAfdr.
                            DragDropEffects finalDropEffect = DragDrop.DoDragDrop(TreeViewAfdrukbladen, selectedValue, allowedEffects);

                            // The view is transferred only after a drop that set Move or Copy and
                            // left a target; both fields are then cleared so the next drag starts
                            // fresh.
                            if ((finalDropEffect == DragDropEffects.Move || finalDropEffect == DragDropEffects.Copy)
                                && (_targetAfdr != null))
                            {
                                // Holding Ctrl when the drag ends also counts as a copy, even when
                                // the reported effect is Move.
                                bool copied = finalDropEffect == DragDropEffects.Copy || CtrlIsPressed;
                                DragDropGetViewFromOneSheetToAnotherSheet(draggedAfdrItem, _targetAfdr, copied);
                                _targetAfdr = null;
                                draggedAfdrItem = null;
                            }
                        }
                    }
                }
                else
                {
                    Point currentPosition = e.GetPosition(TreeViewAfdrukbladen);
                    if ((Math.Abs(currentPosition.X - _lastMouseDownAfdr.X) > 10.0) || (Math.Abs(currentPosition.Y - _lastMouseDownAfdr.Y) > 10.0))
                    {
                        // While the context menu is open, _nearestAfdr is not updated, so the menu
                        // acts on the item it was opened for.
                        if (contextmenu == null || !contextmenu.IsOpen)
                        {
                            _nearestAfdr = GetNearestContainer(e.OriginalSource as UIElement);
                        }
                    }
                }
            }

            catch (Exception f)
            {
                string s = f.Message;
            }
        }
        /// <summary>
        /// Sets the drag effect while the pointer is over the sheet tree. CheckDropTarget decides
        /// whether the item under the pointer accepts the dragged item; if it does, Ctrl gives Copy
        /// and anything else gives Move.
        /// </summary>
        private void treeViewAfdb_DragOver(object sender, DragEventArgs e)
        {
            try
            {
                CtrlIsPressed = System.Windows.Forms.Control.ModifierKeys == System.Windows.Forms.Keys.Control;
                Point _currentPosition = e.GetPosition(TreeViewAfdrukbladen);

                if ((Math.Abs(_currentPosition.X - _lastMouseDownAfdr.X) > 10.0) || (Math.Abs(_currentPosition.Y - _lastMouseDownAfdr.Y) > 10.0))
                {
                    TreeViewItem TargetItem = GetNearestContainer(e.OriginalSource as UIElement);
                    TreeViewItem draggedItem = null;
                    // A non-null draggedAfdrItem means the drag started in the sheet tree;
                    // otherwise the dragged item is the one from the views tree.
                    bool fromTreeviewAfdrukbladen = draggedAfdrItem != null;
                    if (fromTreeviewAfdrukbladen)
                    {
                        draggedItem = draggedAfdrItem;
                    }
                    else
                    {
                        draggedItem = draggedViewItem;
                    }
                    // Copy is passed to CheckDropTarget only for drags inside the sheet tree, so a
                    // Ctrl drag from the views tree is checked as a move.
                    bool ok = CheckDropTarget(draggedItem, TargetItem, CtrlIsPressed & fromTreeviewAfdrukbladen);
                    if (ok == true)
                    {
                        if (CtrlIsPressed)
                        {
                            e.Effects = DragDropEffects.Copy;
                        }
                        else
                        {
                            e.Effects = DragDropEffects.Move;
                        }
                    }
                    else
                    {
                        e.Effects = DragDropEffects.None;
                    }
                }
                if (e != null) e.Handled = true;
            }
            catch (Exception f)
            {
                string s = f.Message;
            }
        }
        /// <summary>
        /// Records the drop target in _targetAfdr and sets the final effect. The code waiting in
        /// DoDragDrop reads both values to perform the transfer.
        /// </summary>
        private void treeViewAfdb_Drop(object sender, DragEventArgs e)
        {
            try
            {
                CtrlIsPressed = System.Windows.Forms.Control.ModifierKeys == System.Windows.Forms.Keys.Control;
                // The effect starts as None, so a drop on empty space or with no dragged item
                // returns None and nothing is placed.
                if (e != null) e.Effects = DragDropEffects.None;
                if (e != null) e.Handled = true;
                TreeViewItem TargetItem = GetNearestContainer(e.OriginalSource as UIElement);
                if (TargetItem != null)
                {
                    if (draggedAfdrItem != null || draggedViewItem != null)
                    {
                        _targetAfdr = TargetItem;

                        if (CtrlIsPressed)
                        {
                            e.Effects = DragDropEffects.Copy;
                        }
                        else
                        {
                            e.Effects = DragDropEffects.Move;
                        }
                    }
                }
            }
            catch (Exception f)
            {
                string s = f.Message;
            }
        }
        
        /// <summary>
        /// Shared left-press handler for both trees. The sheet tree is passed on to
        /// treeViewAfdb_MouseDown, and for the views tree the press point and Ctrl state are stored
        /// here. Presses that resolve to no tree name are ignored.
        /// </summary>
        private void treeView_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton != MouseButton.Left)
            {
                return;
            }
            string nm = GetNameTreeView(e);
            if (string.IsNullOrEmpty(nm))
            {
                return;
            }
            if (nm == "TreeViewAfdrukbladen")
            {
                treeViewAfdb_MouseDown(sender, e);
            }
            else if (nm == "TreeViewViewsZonderSheets")
            {
                _lastMouseDown = e.GetPosition(TreeViewViewsZonderSheets);
                CtrlIsPressed = System.Windows.Forms.Control.ModifierKeys == System.Windows.Forms.Keys.Control;
            }
        }
        /// <summary>
        /// Shared mouse-move handler: the sheet tree goes to treeViewAfdb_MouseMove; in the views
        /// tree a left-button drag past 10 pixels starts a Move-only drag of the selected item.
        /// </summary>
        private void treeView_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                string nm = GetNameTreeView(e);
                if (string.IsNullOrEmpty(nm))
                {
                    return;
                }
                if (nm == "TreeViewAfdrukbladen")
                {
                    treeViewAfdb_MouseMove(sender, e);
                }
                else if (nm == "TreeViewViewsZonderSheets")
                {
                    if (e.LeftButton == MouseButtonState.Pressed)
                    {
                        Point currentPosition = e.GetPosition(TreeViewViewsZonderSheets);
                        if ((Math.Abs(currentPosition.X - _lastMouseDown.X) > 10.0) || (Math.Abs(currentPosition.Y - _lastMouseDown.Y) > 10.0))
                        {
                            draggedViewItem = (TreeViewItem)TreeViewViewsZonderSheets.SelectedItem;
                            if (draggedViewItem != null)
                            {
                                DragDropEffects allowedEffects = DragDropEffects.Move;
                                object selectedValue = TreeViewViewsZonderSheets.SelectedValue;
                                DragDropEffects finalDropEffect = DragDrop.DoDragDrop(TreeViewViewsZonderSheets, selectedValue, allowedEffects);
                                // After the drop, the view is placed on the sheet that
                                // treeViewAfdb_Drop recorded in _targetAfdr, always as a move.
                                if (finalDropEffect == DragDropEffects.Move && _targetAfdr != null)
                                {
                                    bool copied = false;
                                    DragDropPlaceViewToSheet(draggedViewItem, _targetAfdr, copied);
                                    _targetAfdr = null;
                                    draggedViewItem = null;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Without a button held, this measures the position in sheet-tree
                        // coordinates against the sheet-tree press point and stores the item under
                        // the pointer in _nearestAfdrView.
                        Point currentPosition = e.GetPosition(TreeViewAfdrukbladen);
                        if ((Math.Abs(currentPosition.X - _lastMouseDownAfdr.X) > 10.0) || (Math.Abs(currentPosition.Y - _lastMouseDownAfdr.Y) > 10.0))
                        {
                            _nearestAfdrView = GetNearestContainer(e.OriginalSource as UIElement);
                        }
                    }
                }
            }
            catch (Exception f)
            {
                string s = f.Message;
            }
        }
        /// <summary>
        /// Shared drag-over handler: the sheet tree goes to treeViewAfdb_DragOver; in the views
        /// tree the effect is set after checking the target with copy disabled.
        /// </summary>
        private void treeView_DragOver(object sender, DragEventArgs e)
        {
            try
            {
                string nm = GetNameTreeView(e);
                if (string.IsNullOrEmpty(nm))
                {
                    return;
                }
                if (nm == "TreeViewAfdrukbladen")
                {
                    treeViewAfdb_DragOver(sender, e);
                }
                else if (nm == "TreeViewViewsZonderSheets")
                {
                    Point _currentPosition = e.GetPosition(TreeViewViewsZonderSheets);

                    if ((Math.Abs(_currentPosition.X - _lastMouseDown.X) > 10.0) || (Math.Abs(_currentPosition.Y - _lastMouseDown.Y) > 10.0))
                    {
                        TreeViewItem TargetItem = GetNearestContainer(e.OriginalSource as UIElement);
                        bool ok = CheckDropTarget(draggedViewItem, TargetItem, false);
                        if (ok == true)
                        {
                            if (CtrlIsPressed)
                            {
                                e.Effects = DragDropEffects.Copy;
                            }
                            else
                            {
                                e.Effects = DragDropEffects.Move;
                            }
                        }
                        else
                        {
                            e.Effects = DragDropEffects.None;
                        }
                    }
                    // In the views tree, Handled is set even when the 10-pixel threshold was not
                    // passed and the effect was left unchanged.
                    if (e != null) e.Handled = true;
                }
            }
            catch (Exception f)
            {
                string s = f.Message;
            }
        }
        /// <summary>
        /// Returns the Name of the TreeView that holds the item, by climbing TreeViewItem parents
        /// to the topmost item and reading that item's parent. A null item, or an item whose parent
        /// is already the TreeView, gives an empty string.
        /// </summary>
        private string GetNameTreeView(TreeViewItem TargetViewItem)
        {
            if (TargetViewItem != null)
            {
                TreeViewItem tvitempp = TargetViewItem.Parent as TreeViewItem;
                TreeViewItem tvitempp2 = tvitempp;
                // For example, with TreeView > A > B > C and C as the argument, tvitempp starts at
                // B, moves to A, then stops because A's parent is not a TreeViewItem.
                while (tvitempp2 != null)
                {
                    tvitempp2 = tvitempp.Parent as TreeViewItem;
                    if (tvitempp2 != null)
                    {
                        tvitempp = tvitempp2;
                    }
                }
                TreeView tv = null;
                if (tvitempp != null)
                {
                    tv = tvitempp.Parent as TreeView;
                }
                if (tv != null)
                {
                    return tv.Name.ToString();
                }
            }
            return string.Empty;
        }
        /// <summary>
        /// Resolves the TreeViewItem under the mouse event's original source through
        /// GetNearestContainer and returns the name of its tree.
        /// </summary>
        private string GetNameTreeView(MouseEventArgs e)
        {
            if (e == null)
            {
                return string.Empty;
            }
            TreeViewItem TargetItem = GetNearestContainer(e.OriginalSource as UIElement);
            return GetNameTreeView(TargetItem);
        }
        /// <summary>
        /// Same lookup for drag events, used to send drag-over and drop events to the handler of
        /// the right tree.
        /// </summary>
        private string GetNameTreeView(DragEventArgs e)
        {
            if (e == null)
            {
                return string.Empty;
            }
            TreeViewItem TargetItem = GetNearestContainer(e.OriginalSource as UIElement);
            return GetNameTreeView(TargetItem);
        }
        /// <summary>
        /// Shared drop handler: the effect is reset to None first, the sheet tree goes to
        /// treeViewAfdb_Drop, and a drop into the views tree stores the item in _target with a Move
        /// effect.
        /// </summary>
        private void treeView_Drop(object sender, DragEventArgs e)
        {
            try
            {
                if (e != null) e.Effects = DragDropEffects.None;
                if (e != null) e.Handled = true;
                string nm = GetNameTreeView(e);
                if (string.IsNullOrEmpty(nm))
                {
                    return;
                }
                if (nm == "TreeViewAfdrukbladen")
                {
                    treeViewAfdb_Drop(sender, e);
                }
                else if (nm == "TreeViewViewsZonderSheets")
                {
                    TreeViewItem TargetItem = GetNearestContainer(e.OriginalSource as UIElement);
                    if (TargetItem != null)
                    {
                        if (draggedViewItem != null || draggedAfdrItem != null)
                        {
                            _target = TargetItem;

                            e.Effects = DragDropEffects.Move;
                        }
                    }
                }
            }
            catch (Exception f)
            {
                string s = f.Message;
            }
        }
        /// <summary>
        /// Fills m_Handler with the dragged view and the target sheet and raises one of four place
        /// requests. The choice depends on whether it is a copy and whether the target sheet is
        /// already active. A source equal to the target, a missing or invalid document, or a target
        /// without a tag does nothing. Any exception is caught, so the caller always continues.
        /// </summary>
        private void DragDropPlaceViewToSheet(TreeViewItem _sourceItem, TreeViewItem _targetItem, bool Copy)
        {
            if (_sourceItem == _targetItem)
            {
                return;
            }
            if (doc == null)
            {
                return;
            }
            if (!doc.IsValidObject)
            {
                return;
            }
            try
            {
                if (_targetItem != null)
                {
                    if (_targetItem.Tag != null)
                    {
                        View sourceView = null;
                        string viewnaam = string.Empty;
                        string viewtitle = string.Empty;
                        string viewtypenaam = string.Empty;
                        string sheetnummer = string.Empty;
                        bool foundSheet = true;
                        if (_sourceItem != null)
                        {
                            // The source is read only when it has a ToolTip. A ViewTagRecord tag
                            // gives the view, name, type and title directly; otherwise the name
                            // comes from the tag text and the type from the tooltip.
                            if (_sourceItem.ToolTip != null)
                            {
                                ViewTag.ViewTagRecord tagrec = _sourceItem.Tag as ViewTag.ViewTagRecord;
                                if (tagrec != null)
                                {
                                    sourceView = tagrec.View;
                                    viewnaam = tagrec.ViewName;
                                    viewtypenaam = ViewCommon.GetViewTypeNameInterfaceByString(tagrec.ViewType.ToString());
                                    viewtitle = tagrec.ViewTitle;
                                }
                                else
                                {
                                    // The type is cut out of the tooltip by removing the name plus
                                    // two characters and the last character. For example, tag
                                    // "Level 1" (7 chars) and tooltip "Level 1 (Floor Plan)" give
                                    // "Floor Plan)" after removing 9 characters, then "Floor
                                    // Plan".
                                    viewnaam = _sourceItem.Tag.ToString();
                                    viewtypenaam = _sourceItem.ToolTip.ToString();
                                    if (viewtypenaam != viewnaam && viewtypenaam.Length > viewnaam.Length - 3)
                                    {
                                        viewtypenaam = viewtypenaam.Remove(0, viewnaam.Length + 2);
                                        viewtypenaam = viewtypenaam.Remove(viewtypenaam.Length - 1, 1);
                                    }
                                    else
                                    {
                                        viewtypenaam = string.Empty;
                                    }
                                }
                            }
                        }

                        // A drop on a view below a sheet is moved up to that sheet's node; if no
                        // ancestor is a sheet, _targetItem becomes null and nothing is placed.
                        while (_targetItem != null && tvAfdrukbladen.GetItemTypeAfdrukbladenTreeView(_targetItem) != (int)AfdrukbladenTreeView.TypeSheet)
                        {
                            _targetItem = _targetItem.Parent as TreeViewItem;
                        }
                        if (_targetItem != null)
                        {
                            string afdruknaam = _targetItem.Header.ToString();
                            int indx = -1;
                            // The sheet number and index from the target's tag are stored on
                            // m_Handler only when they can be read.
                            foundSheet = viewtag.InqTagNumber(_targetItem.Tag, ref indx, ref sheetnummer);
                            if (foundSheet)
                            {
                                m_Handler.ActieveAfdrukNr = sheetnummer;
                                m_Handler.ActieveAfdrukIndx = indx;
                            }
                            ViewSheet OrgineleAfdrukblad = null;
                            // For a drag that started in the sheet tree, the source item's own
                            // sheet node is found the same way. It is used only when
                            // m_FromOneSheetToAnotherSheet is set, by looking up its index in
                            // m_Handler.SheetLijst.Sheets.
                            if (draggedAfdrItem != null)
                            {
                                if (draggedAfdrItem.Parent != null)
                                {
                                    TreeViewItem tvitemp = draggedAfdrItem;
                                    while (tvitemp != null && tvAfdrukbladen.GetItemTypeAfdrukbladenTreeView(tvitemp) != (int)AfdrukbladenTreeView.TypeSheet)
                                    {
                                        tvitemp = tvitemp.Parent as TreeViewItem;
                                    }
                                    if (tvitemp != null)
                                    {
                                        string drgafdrukblad = tvitemp.Header.ToString();
                                        int drgindx = -1;
                                        string drgsheetnummer = string.Empty;
                                        if (viewtag.InqTagNumber(tvitemp.Tag, ref drgindx, ref drgsheetnummer))
                                        {
                                            if (m_FromOneSheetToAnotherSheet)
                                            {
                                                SheetCommon shtcommon = m_Handler.SheetLijst;
                                                if (shtcommon != null)
                                                {
                                                    if (shtcommon.Sheets != null)
                                                    {
                                                        List<SheetCommon.SheetRecord> sheets = shtcommon.Sheets;
                                                        if (sheets != null)
                                                        {
                                                            // The index is checked against the list count before
                                                            // it is used, so an index past the end leaves
                                                            // OrgineleAfdrukblad null.
                                                            if (drgindx < sheets.Count)
                                                            {
                                                                OrgineleAfdrukblad = sheets[drgindx].ViewSheet;
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                            if (foundSheet)
                            {
                                // This comparison uses the name of the drop target sheet, which
                                // is written to ActieveAfdrukNaam below.
                                bool switchView = true;
                                // switchView becomes false only when the active view is a sheet
                                // named exactly like the target node's header.
                                ViewSheet currentsheet = doc.ActiveView as ViewSheet;
                                if (currentsheet != null)
                                {
                                    if (currentsheet.Name == afdruknaam)
                                    {
                                        switchView = false;
                                    }
                                }
                                VerversLijst = true;
                                // Nothing is stored or requested when either the sheet name or the
                                // view name is empty. VerversLijst is still set in that case.
                                if (!string.IsNullOrEmpty(afdruknaam) && !string.IsNullOrEmpty(viewnaam))
                                {
                                    // ActieveAfdruk is the currently active sheet, which is null
                                    // when the active view is not a sheet.
                                    m_Handler.ActieveAfdruk = currentsheet;
                                    m_Handler.ActieveAfdrukNaam = afdruknaam;
                                    m_Handler.ActieveView = sourceView;
                                    m_Handler.ActieveViewVoorAfdruk = viewnaam;
                                    m_Handler.ActieveViewTitleVoorAfdruk = viewtitle;
                                    m_Handler.ActieveViewTypeVoorAfdruk = viewtypenaam;

                                    // OrgineleAfdrukblad is cleared first, so a value left from an
                                    // earlier drag is never reused.
                                    m_Handler.FromOneSheetToAnotherSheet = m_FromOneSheetToAnotherSheet;
                                    m_Handler.OrgineleAfdrukblad = null;
                                    if (m_FromOneSheetToAnotherSheet)
                                    {
                                        if (OrgineleAfdrukblad != null)
                                        {
                                            m_Handler.OrgineleAfdrukblad = OrgineleAfdrukblad;
                                        }
                                    }
                                    

                                    // Four outcomes: a plain place or copy-and-place when the
                                    // target sheet is already active, and the variants that also
                                    // activate the target sheet otherwise.
                                    if (!switchView)
                                    {
                                        if (Copy)
                                        {
                                            MakeRequest(RequestId.KopieerEnPlaatsViewOpAfdruk);
                                        }
                                        else
                                        {
                                            MakeRequest(RequestId.PlaatsViewOpAfdruk);
                                        }
                                    }
                                    else
                                    {
                                        if (Copy)
                                        {
                                            MakeRequest(RequestId.KopieerEnPlaatsViewOpAfdrukEnActiveerAfdruk);
                                        }
                                        else
                                        {
                                            MakeRequest(RequestId.PlaatsViewOpAfdrukEnActiveerAfdruk);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception f)
            {
                string s = f.Message;
            }
        }
        //van een afdruk naar een ander afdruk plaatsen
        private void DragDropGetViewFromOneSheetToAnotherSheet(TreeViewItem _sourceItem, TreeViewItem _targetItem, bool Copy)
        {
            if (doc == null)
            {
                return;
            }
            if (!doc.IsValidObject)
            {
                return;
            }
            try
            {
                string sourcenaam_org = _sourceItem.ToString();
                string targetnaam_org = _targetItem.ToString();

                // The flag is set only for the length of this call, so DragDropPlaceViewToSheet
                // looks up the source sheet only for drags between sheets. The inner method
                // catches its own exceptions, so the reset below always runs once the call has
                // started.
                m_FromOneSheetToAnotherSheet = true;
                DragDropPlaceViewToSheet(_sourceItem, _targetItem, Copy);
                m_FromOneSheetToAnotherSheet = false;
            }
            catch (Exception f)
            {
                string s = f.Message;
            }
        }
        /// <summary>
        /// Reads the selected table item from the tree or, when nothing is selected there, from the
        /// list box. It outputs its header or content as naam, and its tag as an object and as
        /// text. It returns true only when an item is selected, its tag text is not empty and
        /// InqTagNumber accepts the tag.
        /// </summary>
        private bool GetItemTabellen(ref string naam, ref string tagstring, ref object tag)
        {
            bool ok = false;
            TreeViewItem tvitem = new TreeViewItem();
            ListBoxItem listitem = new ListBoxItem();
            // The tree selection takes priority; the list box is only looked at when the tree has
            // no selected item.
            tvitem = TreeViewTabellen.SelectedItem as TreeViewItem;
            if (tvitem == null)
            {
                listitem = ListBoxTabellen.SelectedItem as ListBoxItem;
            }
            ok = tvitem != null || listitem != null;

            // When nothing is selected, naam and tagstring keep the values the caller passed in.
            if (!ok)
            {
                return ok;
            }
            naam = string.Empty;
            tagstring = string.Empty;
            if (tvitem != null)
            {
                naam = tvitem.Header.ToString();
                tag = tvitem.Tag;
                if (tag != null)
                {
                    tagstring = tvitem.Tag.ToString();
                }
            }
            else if (listitem != null)
            {
                naam = listitem.Content.ToString();
                tag = listitem.Tag;
                if (tag != null)
                {
                    tagstring = listitem.Tag.ToString();
                }
            }

            if (string.IsNullOrEmpty(tagstring))
            {
                ok = false;
            }
            if (!ok)
            {
                return ok;
            }

            int ind = -1;
            string itemid = string.Empty;
            // The index and id read here stay local and serve only as a validity check on the tag.
            if (!viewtag.InqTagNumber(tag, ref ind, ref itemid))
            {
                ok = false;
            }
            return ok;
        }
    }
}
