/*
 * Builds two WPF trees for a Revit docked page. The first lists sheets, nested under their project
 * browser folders, with the views placed on each sheet as children. The second lists views that
 * sit on no sheet, split into fixed category folders. Both methods call DoGetHandlers first so
 * that m_Handler, doc and the tvAfdrukbladen helper match the current document. Search matches
 * flow through AfdrukbladenFilterOk and the m_AfdrukbladZoekFilterGebruikt flag. Saved expand
 * states are read before the trees are cleared, so they can be put back on the rebuilt nodes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.ComponentModel;

using RevitDBBCommon;
using RevitDBBCommon.Categorien;
using RevitDBBCommon.Classificatie;
using RevitDBBCommon.Materiaal;

using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using ZenneZo;

using DhWzKozijnenUI.KozijnUI;

namespace LanlaVo.Navigator.UI
{
    public partial class DockPage : Page
    {
        #region GetAfdrukbladen (GetSheets)
        /// <summary>
        /// Haal de afdrukbladen op en vul deze in de meegegeven treeview. 
        /// </summary>
        /// <param name="treeview"> </param>
        public void GetAfdrukbladenNaarTreeView(TreeView treeview)
        {
            // Nothing in this method assigns it again, so the check that expands parent branches
            // runs for every sheet, not only the first.
            bool eersteKeer = true; 
            // m_Handler ophalen. Verzeker dat we de huidige handler hebben.
            DoGetHandlers();
            //
            tvAfdrukbladen.AfdrukbladenLijst = m_Handler.SheetLijst;
            // The helper gets the document and UI application so its formatting and selection
            // methods can query the model.
            tvAfdrukbladen.doc = m_doc;
            tvAfdrukbladen.UIApplication = m_UIApp;

            // Re-reads the sheets before the tree is rebuilt. The loop below indexes Sheets by
            // counter in step with the foreach, so this list must stay unchanged while the tree is
            // being built.
            tvAfdrukbladen.AfdrukbladenLijst.ReadSheets(doc);
            // Callers that host the tree in their own control pass it in; null falls back to the
            // page's own sheet tree.
            if (treeview == null) { treeview = this.TreeViewAfdrukbladen; }  //Hoofdscherm of UserControl
            // Stored on the helper so its expand and selection methods work on the same control
            // that is filled here.
            tvAfdrukbladen.treeview = treeview;
            //
            tvAfdrukbladen.LeesBoomUitvouw(treeview);
            // TreeView initialisatie: W.b. nieuwe selectie goede selectie
            tvAfdrukbladen.AfdrukbladTreeViewInitProperties();
            // Clears the selection from an earlier build so stale ids do not reselect sheets that
            // may have been removed or filtered out.
            tvAfdrukbladen.SelectedSheetIds.Clear();

            // ActiveSheet is het afdrukblad waarin het actieve "view" geplaatst is.      
            // ActiveSheet kan niet opgehaald worden, gebruik:
            string activesheetnumber = string.Empty;
            // Stays null when there is no document, which later stops the active sheet from being
            // matched and expanded.
            View activeview = null;
            if (doc != null)
            {
                activeview = doc.ActiveView;
                // A normal view only knows its sheet through viewport parameters, so the text is
                // built as "number - name". For example, number "A101" and name "Plattegrond" give
                // "A101 - Plattegrond". If only the name is set, the name alone is used. If
                // neither is set, the text stays empty and no sheet is expanded for it. When the
                // active view is itself a sheet, its Title is used as is.
                if (activeview.ViewType != ViewType.DrawingSheet)
                {
                    string v1 = string.Empty;
                    Parameter SheetNumber = activeview.get_Parameter(BuiltInParameter.VIEWPORT_SHEET_NUMBER);
                    if (SheetNumber != null) v1 = SheetNumber.AsString();
                    if (activeview.get_Parameter(BuiltInParameter.VIEWPORT_SHEET_NAME) != null)
                    {
                        activesheetnumber = activeview.get_Parameter(BuiltInParameter.VIEWPORT_SHEET_NAME).AsString();
                    }
                    if (!string.IsNullOrEmpty(v1)) { activesheetnumber = v1 + " - " + activesheetnumber; }
                }
                else activesheetnumber = activeview.Title;
            }


            // Time limit before the user is first asked whether to continue. Each "Yes" adds 15
            // seconds and restarts the timer.
            int counterSeconds = 20;            // Initieel maximaal 20 seconden zoeken
            // Reset so a search result from an earlier build cannot force sheets open in this one.
            m_AfdrukbladZoekFilterGebruikt = false;
            // Every sheet and folder hangs under this root node. Its tag follows the
            // "submap-{name}" scheme that folder nodes use.
            TreeViewItem tviRoot = new TreeViewItem();
            // Opbouw TreeViewItem als "submap-{naam}"
            string naam = "root";
            tviRoot.Name = naam;
            string tag = "submap-" + naam;
            tviRoot.Header = "Afdrukbladen";
            tviRoot.Tag = tag;
            // The tree is emptied before the root goes in, so repeated calls never stack old
            // nodes.
            treeview.Items.Clear();
            treeview.Items.Add(tviRoot);
            // Marks the tree as incomplete while it is being built. It is set back to true only
            // after the loop and the root expansion.
            tvAfdrukbladen.TreeViewCompleet = false;

            // Index into Sheets that moves in step with the foreach. It is only increased at the
            // end of a processed sheet.
            int counter = 0;
            // doort de lijst met afdrukbladen van de GetSheets procedure in LanlaVo.Navigator.
            if (tvAfdrukbladen.AfdrukbladenLijst != null)
            {
                Stopwatch timer = new Stopwatch();
                timer.Start();
                foreach (SheetCommon.SheetRecord afdrukblad in tvAfdrukbladen.AfdrukbladenLijst.Sheets)
                {
                    // The timer is paused while elapsed time is checked. Hours are ignored, so 1
                    // min 5 s gives totalSeconds = 65.
                    timer.Stop();
                    TimeSpan ts = timer.Elapsed;
                    int ts2 = ts.Minutes;
                    int totalSeconds = ts.Seconds + ts2 * 60;
                    //
                    int percentage = (counter * 100) / tvAfdrukbladen.AfdrukbladenLijst.Sheets.Count();
                    // Integer percentage of sheets done, e.g. counter 45 of 100 sheets gives 45.
                    // The prompt appears only after the limit is passed and while less than 90% is
                    // done, so a nearly finished build just carries on. An empty list never enters
                    // the loop, so the division is never by zero.
                    if ((totalSeconds > counterSeconds) && (percentage < 90))
                    {
                        TaskDialog td = new TaskDialog("Afdrukbladen");
                        td.MainInstruction = "Afdrukbladen doorzoeken.";
                        td.MainContent = "Het doorzoeken van de afdrukbladen lijkt langer te duren dan verwacht. Op dit moment is " + percentage.ToString() + "% doorzocht.\n\nWilt u nog doorgaan met zoeken?";
                        td.CommonButtons = TaskDialogCommonButtons.Yes | TaskDialogCommonButtons.No;
                        td.DefaultButton = TaskDialogResult.Yes;
                        TaskDialogResult tdr = td.Show();
                        // "No" ends the loop early: sheets not yet processed are left out, but the
                        // root, completion flag and selection are still set below. "Yes" resets
                        // the timer to zero with a limit of 35 s, then 50 s, and so on.
                        if (tdr == TaskDialogResult.No) { break; }
                        else { counterSeconds += 15; timer.Restart(); }
                    }
                    else timer.Start();

                    // Set by reference by the formatting helpers when this sheet or one of its
                    // views needs its branch shown open.
                    bool takTreeviewItemUitgevouwen = false;

                    if (counter < tvAfdrukbladen.AfdrukbladenLijst.Sheets.Count())
                    {
                        // Starts true because the root exists. olditem walks down the folder
                        // chain, so each folder level nests under the one before it.
                        bool submapWordtGebruikt = (tviRoot != null);
                        TreeViewItem olditem = tviRoot;
                        // Folder levels from the project browser organisation for this sheet,
                        // outermost first as they are added here.
                        IList<FolderItemInfo> FolderItemInfos = SheetCommon.GetSheetOrganisationFolderItems(doc, afdrukblad.ViewSheet);
                        int cntFolderItemInfos = FolderItemInfos.Count();
                        if (cntFolderItemInfos > 0)
                        {
                            foreach (FolderItemInfo folderItemInfo in FolderItemInfos)
                            {
                                // A folder level whose name fails the filter is skipped, so the
                                // next accepted level attaches directly to the last accepted one.
                                if (AfdrukbladenFilterOk(folderItemInfo.Name))
                                {
                                    // sub-map is in gebruik (data moet in de juiste submap worden neergelegd).
                                    // de tag wordt opgebouwd uit de tekst "submap-" gevolgd door de naam van de submap.
                                    TreeViewItem SubItem = new TreeViewItem();
                                    naam = folderItemInfo.Name; SubItem.Header = naam;
                                    tag = "submap-" + naam; SubItem.Tag = tag;

                                    if (olditem != null)
                                    {
                                        // An existing child with the same header and tag is
                                        // reused, so sheets in the same folder share one node
                                        // instead of getting duplicates.
                                        if (olditem.Items.Cast<TreeViewItem>().Any(item => item != null && item.Header.ToString() == naam && item.Tag != null && item.Tag.ToString() == tag))
                                        {
                                            foreach (TreeViewItem subItem1 in olditem.Items)
                                            {
                                                if (subItem1.Header.ToString() == naam)
                                                {
                                                    SubItem = subItem1;
                                                    break;
                                                }
                                            }

                                        }
                                        else
                                        {
                                            // A new folder node gets its saved expand state from
                                            // the helper (mode 0) before it is attached.
                                            if (tvAfdrukbladen != null) tvAfdrukbladen.ZetTakUitvouw(ref SubItem, naam, tag, 0);
                                            olditem.Items.Add(SubItem);
                                        }
                                        // Sorting by Header keeps folder and sheet nodes at this
                                        // level in alphabetical order as they are shown.
                                        olditem.Items.SortDescriptions.Add(new SortDescription("Header", ListSortDirection.Ascending));
                                    }
                                    else
                                    {
                                        // Same reuse-or-add lookup, done against the top level of
                                        // the tree instead of a parent folder.
                                        if (treeview.Items.Cast<TreeViewItem>().Any(item => item != null && item.Header.ToString() == naam && item.Tag != null && item.Tag.ToString() == tag))
                                        {
                                            foreach (TreeViewItem subItem2 in treeview.Items)
                                            {
                                                if (subItem2.Header.ToString() == naam)
                                                {
                                                    SubItem = subItem2;
                                                    break;
                                                }
                                            }

                                        }
                                        else
                                        {
                                            if (tvAfdrukbladen != null) tvAfdrukbladen.ZetTakUitvouw(ref SubItem, naam, tag, 0);
                                            if (!treeview.Items.Contains(SubItem)) { treeview.Items.Add(SubItem); }
                                        }
                                    }
                                    // Descends one level so the next folder, or finally the sheet,
                                    // is placed inside this one.
                                    olditem = SubItem;
                                    if (olditem != null) submapWordtGebruikt = true;
                                }
                            }
                            // Keeps the top-level entries sorted by header once folders may have
                            // been added there.
                            treeview.Items.SortDescriptions.Add(new SortDescription("Header", ListSortDirection.Ascending));
                        }

                        // Becomes true when this sheet is kept only because of matching views. The
                        // branch is then forced open so those views are visible.
                        bool isAfdrukbladZoekFilterGebruikt = false;
                        TreeViewItem treeviewitem = null;

                        // Sheet nodes take the sheet caption as header and the list index as Tag.
                        // This tells them apart from folder nodes (tag "submap-…") and view nodes
                        // (ViewTagRecord).
                        naam = tvAfdrukbladen.AfdrukbladenLijst.Sheets[counter].SheetCaption;
                        treeviewitem = new TreeViewItem();
                        treeviewitem.Header = naam;
                        treeviewitem.Tag = counter;
                        treeviewitem.ToolTip = tvAfdrukbladen.AfdrukbladenLijst.Sheets[counter].SheetTitle;
                        // Opbouw TreeViewItem als "{counter}"
                        tag = counter.ToString();
                        {
                            ViewSheet newsheet = tvAfdrukbladen.AfdrukbladenLijst.Sheets[counter].ViewSheet;
                            // If the selection formatting does not apply, the sheet is formatted
                            // against the helper's own activesheetnumber instead.
                            if (!tvAfdrukbladen.ZetAfdrukbladTreeViewSelectieOpmaak(treeviewitem, newsheet, ref takTreeviewItemUitgevouwen))
                                tvAfdrukbladen.ZetAfdrukbladTreeViewOpmaakAfdrukblad(treeviewitem, newsheet, tvAfdrukbladen.activesheetnumber, ref takTreeviewItemUitgevouwen);
                            // Expand mode for this sheet: 1 when the sheet holds the active view,
                            // otherwise -1.
                            int noUitvouwen = -1;
                            // Selecteer huidige actieve (afdruk)blad en klap deze uit (indien aanwezig)
                            if ((activeview != null) && (!string.IsNullOrWhiteSpace(activesheetnumber)) && (newsheet.Title.Contains(activesheetnumber)))
                            {
                                // The match is a substring test on the sheet title, so "A101 -
                                // Plattegrond" matches any title that contains that text.
                                noUitvouwen = 1;
                            }
                            // Applies the expand state and tag before child views are added.
                            tvAfdrukbladen.ZetTakUitvouw(ref treeviewitem, naam, tag, noUitvouwen);
                            // Fill Views
                            GetAfdrukbladTreeViewItemViews(treeviewitem, afdrukblad, ref takTreeviewItemUitgevouwen);
                            // Check verborgen view aanwezig to display filtered
                            {
                                // The filter is tested against the sheet caption. Matching view
                                // titles are handled separately by GetAfdrukbladTreeViewItemViews.
                                bool zoekFilterOK = AfdrukbladenFilterOk(naam);
                                // Haal het afdrukblad weg indien het niet aan het filter voldoet en geen views bevat
                                if (!((treeviewitem != null) && (zoekFilterOK || treeviewitem.Items.Count > 0)))
                                {
                                    // The sheet is dropped when its name fails the filter and no
                                    // view survived. It stays when either the name or at least one
                                    // view matches.
                                    treeviewitem = null;
                                }
                                // Only a sheet kept through its views, while the search flag is
                                // set and the node is still collapsed, is marked to be opened
                                // below.
                                if ((treeviewitem != null) && (!zoekFilterOK) && (treeviewitem.Items.Count > 0) && (m_AfdrukbladZoekFilterGebruikt && (!treeviewitem.IsExpanded)))
                                {
                                    isAfdrukbladZoekFilterGebruikt = true;
                                }
                                // Cleared after each sheet so the next sheet starts with the flag
                                // unset.
                                m_AfdrukbladZoekFilterGebruikt = false;
                                // add sheet to treeview
                                if ((olditem == null && tviRoot != null) || (cntFolderItemInfos <= 0)) olditem = tviRoot;
                                // The sheet is added under the deepest accepted folder, or under
                                // the root. A sheet dropped by the filter (null) is not attached.
                                if (!submapWordtGebruikt || (olditem == null && treeviewitem != null))
                                {
                                    if (!treeview.Items.Contains(treeviewitem)) { treeview.Items.Add(treeviewitem); }
                                    treeview.Items.SortDescriptions.Add(new SortDescription("Header", ListSortDirection.Ascending));
                                }
                                else if (olditem != null && treeviewitem != null)
                                {
                                    olditem.Items.Add(treeviewitem);
                                    olditem.Items.SortDescriptions.Add(new SortDescription("Header", ListSortDirection.Ascending));
                                }

                                // Runs after the sheet is attached, because the parent walk below
                                // depends on Parent already being set.
                                if (eersteKeer || isAfdrukbladZoekFilterGebruikt)
                                {
                                    //
                                    if (treeviewitem != null)
                                    {
                                        if ((takTreeviewItemUitgevouwen) || (isAfdrukbladZoekFilterGebruikt))
                                        {
                                            if ((isAfdrukbladZoekFilterGebruikt) && (!treeviewitem.IsExpanded))
                                            {
                                                noUitvouwen = 1;
                                                // Opens a sheet that is shown only for its matching
                                                // views, so those views are visible at once.
                                                tvAfdrukbladen.ZetTakUitvouw(ref treeviewitem, naam, tag, noUitvouwen);
                                            }

                                            // Bovenliggende takken uitvouwen
                                            TreeViewItem item = treeviewitem.Parent as TreeViewItem;
                                            // Walks up through folder nodes to the root, opening
                                            // each one so the marked sheet is not hidden in a
                                            // collapsed branch.
                                            while (item != null)
                                            {
                                                item.IsExpanded = true;
                                                item = item.Parent as TreeViewItem;
                                            }
                                        }
                                    }
                                }
                                // Moves to the next sheet index. This is reached for every sheet
                                // the loop gets to, so counter stays equal to the foreach
                                // position.
                                counter += 1;
                            }
                        }
                    }
                }
            }
            // Puts the root back if it was removed while the tree was being filled.
            if ((tviRoot != null) && (!treeview.Items.Contains(tviRoot)))
            {
                treeview.Items.Add(tviRoot);
            }
            tviRoot.IsExpanded = true;

            // Building is finished. Only after this does the helper select the sheet in Revit,
            // either the matching sheet or the first one.
            tvAfdrukbladen.TreeViewCompleet = true;
            // Afdrukblad selecteren (indien aanwezig) of eerste blad
            tvAfdrukbladen.ZetSelectieAfdrukbladenInRevit();
            // Re-enables mouse-up handling once the rebuild is done.
            this.CancelMouseUp = false;
        }

        /// <summary>
        /// Header format for view nodes, kept in step with the handler. The getter reads the
        /// handler's value when a handler exists. The setter accepts only 0 to 6 and ignores other
        /// values, but always writes the current value back to the handler.
        /// </summary>
        public int AfdrukbladViewHeader
        {
            get
            {
                if (m_Handler != null)
                {
                    m_AfdrukbladViewHeader = m_Handler.HeaderViewItemsOpAfdrukblad;
                }
                return m_AfdrukbladViewHeader;
            }
            set
            {
                if ((value >= 0) && (value <= 6))
                {
                    m_AfdrukbladViewHeader = value;
                }
                m_Handler.HeaderViewItemsOpAfdrukblad = m_AfdrukbladViewHeader;
            }
        }

        #region GetViewsZonderSheetTreeView
        /// <summary>
        /// Vul de op het afdrukblad geplaatste views in het treeview-item van het afdrukblad.
        /// </summary>
        /// <param name="afdrukbladitem"></param>
        /// <param name="sheet"></param>
        /// <param name="takAfdrukbladitemUitvouwen"></param>
        private void GetAfdrukbladTreeViewItemViews(TreeViewItem afdrukbladitem, SheetCommon.SheetRecord sheet, ref bool takAfdrukbladitemUitvouwen)
        {
            // Methode voor het ophalen van viewID's op een bepaald blad
            ISet<ElementId> views = SheetCommon.GetAllPlacedViews(sheet.ViewSheet, afdrukbladitem.IsExpanded);
            // A sheet with no placed views keeps its children unchanged. The children are only
            // cleared when there are views to refill them with.
            if ((views != null) && (views.Count > 0))
            {
                // Turns true at the first view whose title passes the filter. From then on every
                // later view is added, while views handled before that first match are not added.
                bool aanwezig = false;      // aanwezig in filterlijst

                // Clearing first means a second call for the same sheet does not duplicate its
                // views.
                afdrukbladitem.Items.Clear();
                foreach (ElementId id in views)
                {
                    // Ids that do not resolve to a View are skipped.
                    View view = doc.GetElement(id) as View;
                    if (view != null)
                    {
                        TreeViewItem treeviewitem = new TreeViewItem();

                        // Three name sources are collected so that AfdrukbladViewHeader can
                        // combine any of them.
                        string viewtitle = ViewCommon.GetTitleOnSheet(view);    // In upgrade bij 64-bit build als (view.get_Parameter(BuiltInParameter.VIEW_NAME)).AsString(); wordt gebruikt reageert het niet bij een pagina (view)break
                        string viewname = view.getViewName();
                        string viewtitle2 = view.Title;
                        
                        if (!aanwezig && AfdrukbladenFilterOk(viewtitle)) aanwezig = true;

                        // Picks the header from the setting. With title "1" and name
                        // "Plattegrond", setting 3 gives "1 - Plattegrond" and setting 5 gives
                        // "Plattegrond - 1". Out-of-range values fall back to the title on the
                        // sheet.
                        if (AfdrukbladViewHeader == 0) { treeviewitem.Header = viewtitle; }
                        else if (AfdrukbladViewHeader == 1) { treeviewitem.Header = viewname; }
                        else if (AfdrukbladViewHeader == 2) { treeviewitem.Header = viewtitle2; }
                        else if (AfdrukbladViewHeader == 3) { treeviewitem.Header = viewtitle + " - " + viewname; }
                        else if (AfdrukbladViewHeader == 4) { treeviewitem.Header = viewtitle + " - " + viewtitle2; }
                        else if (AfdrukbladViewHeader == 5) { treeviewitem.Header = viewname + " - " + viewtitle; }
                        else if (AfdrukbladViewHeader == 6) { treeviewitem.Header = viewtitle2 + " - " + viewtitle; }
                        else treeviewitem.Header = viewtitle;

                        // Opbouw TreeViewItem als "view" Revit-view

                        ViewTag.ViewTagRecord tagRecord = new ViewTag.ViewTagRecord
                        {
                            View = view,
                            ViewName = viewname,
                            ViewTitle = viewtitle2,
                            ViewType = view.ViewType,
                            IdName = "view-" + viewname,
                        };
                        // The tag record lets click and selection code recognise a view node and
                        // reach its View directly. The "view-" IdName prefix separates it from the
                        // "submap-" folder tags.
                        treeviewitem.Tag = tagRecord;
                        treeviewitem.ToolTip = viewtitle2;
                        // Normal weight first. The call that follows may make the node bold and,
                        // through the ref flag, ask for the sheet branch to open.
                        tvAfdrukbladen.TreeViewItemFontWeightNormal(treeviewitem);

                        // Selecteer huidige view en klap deze uit (indien aanwezig)
                        tvAfdrukbladen.ZetAfdrukbladTreeViewOpmaakView(treeviewitem, viewname, viewtitle2, ref takAfdrukbladitemUitvouwen);

                        // Adding depends only on whether a match has been seen so far, not on this
                        // view's own title.
                        if (aanwezig)
                        {
                            if ((afdrukbladitem.Items.Count <= 0) || (!afdrukbladitem.Items.Contains(treeviewitem)))
                                afdrukbladitem.Items.Add(treeviewitem);
                        }
                    }
                }

                // Lijst sorteren indien aanwezig
                if (aanwezig)
                {
                    // Sorting is only needed when items were added.
                    afdrukbladitem.Items.SortDescriptions.Add(new SortDescription("Header", ListSortDirection.Ascending));
                }
            }
        }

        /// <summary>
        /// Vul de plattegrond-items in de Treeview.
        /// </summary>
        /// <param name="treeviewitem"></param>
        /// <param name="Parent"></param>
        /// <param name="element"></param>
        /// <param name="view"></param>
        /// <param name="activeview"></param>
        private void ZetViewsZonderSheetTreeViewItem(ref TreeViewItem treeviewitem, ref TreeViewItem Parent, Autodesk.Revit.DB.Element element, View view, Autodesk.Revit.DB.View activeview)
        {
            // The title on the sheet comes from the element, so it is filled even when no View
            // object is passed.
            string viewtitle = ViewCommon.GetTitleOnSheet(element);    // In upgrade bij 64-bit build als (view.get_Parameter(BuiltInParameter.VIEW_NAME)).AsString(); wordt gebruikt reageert het niet bij een pagina (view)break
            string viewname = string.Empty;
            string viewtitle2 = string.Empty;
            string viewnameCombobox = string.Empty;
            ViewTag.ViewTagRecord tagRecord = null;

            // Without a View, name and title stay empty, the Tag falls back to that empty name,
            // and the node can never match the active view.
            if (view != null)
            {
                viewname = ExtensionMethods.getViewName(view);
                viewtitle2 = view.Title;
                viewnameCombobox = viewtitle2;

                tagRecord = new ViewTag.ViewTagRecord
                {
                    View = view,
                    ViewName = viewname,
                    ViewTitle = viewtitle2,
                    ViewType = view.ViewType
                };
            }
            else
            {
                // Without a View, the tooltip text comes from ViewCommon.GetPlanViewNameComboBox
                // instead of the view title.
                viewnameCombobox = ViewCommon.GetPlanViewNameComboBox(view);
            }
            //

            if (AfdrukbladViewHeader == 0) { treeviewitem.Header = viewtitle; }
            else if (AfdrukbladViewHeader == 1) { treeviewitem.Header = viewname; }
            else if (AfdrukbladViewHeader == 2) { treeviewitem.Header = viewtitle2; }
            else if (AfdrukbladViewHeader == 3) { treeviewitem.Header = viewtitle + " - " + viewname; }
            else if (AfdrukbladViewHeader == 4) { treeviewitem.Header = viewtitle + " - " + viewtitle2; }
            else if (AfdrukbladViewHeader == 5) { treeviewitem.Header = viewname + " - " + viewtitle; }
            else if (AfdrukbladViewHeader == 6) { treeviewitem.Header = viewtitle2 + " - " + viewtitle; }
            else treeviewitem.Header = viewtitle;

            // The tooltip shows the full title whatever header format is chosen.
            treeviewitem.ToolTip = viewnameCombobox;
            // Nodes with a View carry a ViewTagRecord like the sheet tree does; otherwise only the
            // name string is stored.
            if (tagRecord != null) treeviewitem.Tag = tagRecord;
            else treeviewitem.Tag = viewname;

            string activeviewname = string.Empty;
            string activeviewtitle2 = string.Empty;
            if (activeview != null)
            {
                activeviewname = ExtensionMethods.getViewName(activeview);
                activeviewtitle2 = activeview.Title;
            }

            // The active view is matched on both name and title, so two views sharing a name are
            // not both made bold. The category folder is opened so the bold node is visible.
            if ((activeview != null) && ((viewname == activeviewname) && (viewtitle2 == activeviewtitle2)))
            {
                tvAfdrukbladen.TreeViewItemFontWeightBold(treeviewitem);
                if (Parent != null) { Parent.IsExpanded = true; }
            }
            else
            {
                tvAfdrukbladen.TreeViewItemFontWeightNormal(treeviewitem);
            }

        }

        /// <summary>
        /// Haal de niet op een afdrukblad geplaatste views (werkplattegronden) op en zet deze in de TV-items 
        /// </summary>
        /// <param name="treeview"></param>
        public void GetViewsZonderSheetNaarTreeView(TreeView treeview)
        {
            // Selecteer alle views niet-geplaatst
            DoGetHandlers();
            //
            FilteredElementCollector views = ViewCommon.ViewsCollectorInPhase(doc, null);

            // Callers hosting their own control pass it in; null falls back to the page's own
            // tree.
            if (treeview == null) { treeview = this.TreeViewViewsZonderSheets; }  //Hoofdscherm of UserControl
            //
            if (tvViewsZonderAfdruk == null)
            {
                // Created once and then reused. Its doc, UIApplication and Handler are only set at
                // creation, not on later calls.
                tvViewsZonderAfdruk = new TreeViewIndeling();
                tvViewsZonderAfdruk.doc = m_doc;
                tvViewsZonderAfdruk.UIApplication = m_UIApp;
                tvViewsZonderAfdruk.Handler = m_Handler;
            }
            // Expand states are read before the tree is cleared, so the category folders below can
            // take their old state back.
            tvViewsZonderAfdruk.LeesBoomUitvouw(treeview);

            // Emptied before rebuilding so repeated calls never leave duplicates.
            treeview.Items.Clear();

            // Sorteer views 
            if (views != null)
            {
                // Ordering by Name means each category receives its views in name order. The
                // folders are sorted by header again afterwards.
                List<Autodesk.Revit.DB.Element> listSortedviews = (from x in views orderby x.Name select x).ToList<Autodesk.Revit.DB.Element>();
                // Each category folder looks up its saved expand state by header text. Renaming a
                // header therefore loses its stored state.
                TreeViewIndeling.TreeItemUitvouw item = null;

                // Opbouw TreeViewItem als "map-{naam}"   '            
                string naam = "Aanzichten"; TreeViewItem FacadesTreeViewItem = new TreeViewItem(); FacadesTreeViewItem.Header = naam;
                // The same create-then-restore step is repeated for all eight category folders.
                item = tvViewsZonderAfdruk.TreeItemsUitvouw.Find(x => x.Name == naam); if (item != null) { FacadesTreeViewItem.IsExpanded = item.IsExpanded; }

                naam = "Doorsneden"; TreeViewItem SectionsTreeViewItem = new TreeViewItem(); SectionsTreeViewItem.Header = naam;
                item = tvViewsZonderAfdruk.TreeItemsUitvouw.Find(x => x.Name == naam); if (item != null) { SectionsTreeViewItem.IsExpanded = item.IsExpanded; }

                naam = "Plattegronden"; TreeViewItem FloorPlansTreeViewItem = new TreeViewItem(); FloorPlansTreeViewItem.Header = naam;
                item = tvViewsZonderAfdruk.TreeItemsUitvouw.Find(x => x.Name == naam); if (item != null) { FloorPlansTreeViewItem.IsExpanded = item.IsExpanded; }

                naam = "Perspectieven"; TreeViewItem ThreeDViewsTreeViewItem = new TreeViewItem(); ThreeDViewsTreeViewItem.Header = naam;
                item = tvViewsZonderAfdruk.TreeItemsUitvouw.Find(x => x.Name == naam); if (item != null) { ThreeDViewsTreeViewItem.IsExpanded = item.IsExpanded; }

                naam = "Renderingen"; TreeViewItem RenderingsTreeViewItem = new TreeViewItem(); RenderingsTreeViewItem.Header = naam;
                item = tvViewsZonderAfdruk.TreeItemsUitvouw.Find(x => x.Name == naam); if (item != null) { RenderingsTreeViewItem.IsExpanded = item.IsExpanded; }

                naam = "Details"; TreeViewItem DetailViewsTreeViewItem = new TreeViewItem(); DetailViewsTreeViewItem.Header = naam;
                item = tvViewsZonderAfdruk.TreeItemsUitvouw.Find(x => x.Name == naam); if (item != null) { DetailViewsTreeViewItem.IsExpanded = item.IsExpanded; }

                naam = "Renvooi"; TreeViewItem DrawingListsTreeViewItem = new TreeViewItem(); DrawingListsTreeViewItem.Header = naam;
                item = tvViewsZonderAfdruk.TreeItemsUitvouw.Find(x => x.Name == naam); if (item != null) { DrawingListsTreeViewItem.IsExpanded = item.IsExpanded; }

                naam = "Tabellen"; TreeViewItem TablesTreeViewItem = new TreeViewItem(); TablesTreeViewItem.Header = naam;
                item = tvViewsZonderAfdruk.TreeItemsUitvouw.Find(x => x.Name == naam); if (item != null) { TablesTreeViewItem.IsExpanded = item.IsExpanded; }

                foreach (Autodesk.Revit.DB.Element element in listSortedviews)
                {
                    // Selecteer de niet werkplattegronden
                    View elementView = element as View;
                    ViewSchedule schedule = element as ViewSchedule;
                    // Templates are not real views and are never listed.
                    if ((elementView != null) && (!elementView.IsTemplate))
                    {
                        // Internal keynote and title block revision schedules are excluded, so
                        // only ordinary schedules reach the Tabellen folder.
                        if (((schedule == null) || (!schedule.IsInternalKeynoteSchedule)) &&
                            ((schedule == null) || (!schedule.IsTitleblockRevisionSchedule))
                            )
                        {
                            Parameter ContainedOnSheet = elementView.get_Parameter(BuiltInParameter.VIEWPORT_SHEET_NUMBER);
                            // A view whose sheet-number parameter has a value is already on a
                            // sheet, so only views without one go on.
                            if ((ContainedOnSheet == null) || (!ContainedOnSheet.HasValue))
                            {
                                string nlrsPr_project_browser_level1 = string.Empty;
                                string nlrsPr_project_browser_level2 = string.Empty;

                                // Whether the view looks like a detail drawing is worked out once
                                // and used to route it to the Details folder.
                                bool lijkeDetailTekening = ViewCommon.IsDetailView(doc, elementView);

                                // The two browser parameters are found by name with the NLRS
                                // prefix and upper-cased, so later comparisons ignore case.
                                foreach (Parameter param in element.Parameters)
                                {
                                    if ((param.Definition.Name == NLRS + "PR_project_browser_level1") && (param.HasValue))
                                    {
                                        nlrsPr_project_browser_level1 = param.AsString().ToUpper();
                                    }
                                    if ((param.Definition.Name == NLRS + "PR_project_browser_level2") && (param.HasValue))
                                    {
                                        nlrsPr_project_browser_level2 = param.AsString().ToUpper();
                                    }
                                }

                                // Views whose level1 value is "WV", and views IsWorkView accepts,
                                // are left out of this tree.
                                if ((nlrsPr_project_browser_level1 != "WV") && (!IsWorkView(elementView)))
                                {
                                    // Haal de actieve view op om te zetten als vet
                                    View activeview = null;
                                    if (doc != null)
                                    {
                                        // Read again for each view so the current active view can
                                        // be made bold.
                                        activeview = doc.ActiveView;
                                    }

                                    //---------------------------------------------
                                    TreeViewItem treeviewitem;

                                    // Details
                                    if (lijkeDetailTekening || (!string.IsNullOrEmpty(nlrsPr_project_browser_level2) && (nlrsPr_project_browser_level2.IndexOf("DETAIL", StringComparison.CurrentCultureIgnoreCase) >= 0)))
                                    {
                                        string v2 = string.Empty;
                                        View DetailView = element as View;
                                        if (DetailView != null)
                                        {
                                            v2 = DetailView.ViewType.ToString();
                                        }
                                        // Only views with a readable ViewType are added to
                                        // Details.
                                        if (!string.IsNullOrEmpty(v2))
                                        {
                                            treeviewitem = new TreeViewItem();
                                            ZetViewsZonderSheetTreeViewItem(ref treeviewitem, ref DetailViewsTreeViewItem, element, DetailView, activeview);
                                            DetailViewsTreeViewItem.Items.Add(treeviewitem);
                                        }
                                    }
                                    else
                                    {
                                        // The type is read again before each category test. Each
                                        // ViewType passes at most one test, so a view lands in one
                                        // folder at most.
                                        ViewType viewtype = ViewType.Undefined;
                                        View PlanView = element as View;
                                        if (PlanView != null)
                                        {
                                            viewtype = PlanView.ViewType;
                                        }

                                        // Doorsnee
                                        if (viewtype == ViewType.Section)
                                        {
                                            treeviewitem = new TreeViewItem();
                                            ZetViewsZonderSheetTreeViewItem(ref treeviewitem, ref SectionsTreeViewItem, element, PlanView, activeview);
                                            SectionsTreeViewItem.Items.Add(treeviewitem);
                                        }
                                        // Aanzichten
                                        View FacadeView = element as View;
                                        if (FacadeView != null)
                                        {
                                            viewtype = FacadeView.ViewType;
                                        }
                                        if (viewtype == ViewType.Elevation)
                                        {
                                            treeviewitem = new TreeViewItem();
                                            ZetViewsZonderSheetTreeViewItem(ref treeviewitem, ref FacadesTreeViewItem, element, FacadeView, activeview);
                                            FacadesTreeViewItem.Items.Add(treeviewitem);
                                        }
                                        // Plattegronden
                                        View FloorPlanView = element as View;
                                        if (FloorPlanView != null)
                                        {
                                            viewtype = FloorPlanView.ViewType;
                                        }
                                        // Floor, ceiling, area and engineering plans all share the
                                        // Plattegronden folder.
                                        if ((viewtype == ViewType.FloorPlan) || (viewtype == ViewType.CeilingPlan) || (viewtype == ViewType.AreaPlan) || (viewtype == ViewType.EngineeringPlan))
                                        {
                                            treeviewitem = new TreeViewItem();
                                            ZetViewsZonderSheetTreeViewItem(ref treeviewitem, ref FloorPlansTreeViewItem, element, FloorPlanView, activeview);
                                            FloorPlansTreeViewItem.Items.Add(treeviewitem);
                                        }
                                        //Perspectief
                                        View ThreeDView = element as View;
                                        if (ThreeDView != null)
                                        {
                                            viewtype = ThreeDView.ViewType;
                                        }
                                        // The view named "{3D}" is left out, so only named 3D
                                        // views show under Perspectieven.
                                        if ((viewtype == ViewType.ThreeD) && (ThreeDView.getViewName() != "{3D}"))
                                        {
                                            treeviewitem = new TreeViewItem();
                                            ZetViewsZonderSheetTreeViewItem(ref treeviewitem, ref ThreeDViewsTreeViewItem, element, ThreeDView, activeview);
                                            ThreeDViewsTreeViewItem.Items.Add(treeviewitem);
                                        }
                                        //Renderingen
                                        View RenderView = element as View;
                                        if (RenderView != null)
                                        {
                                            viewtype = RenderView.ViewType;
                                        }
                                        if (viewtype == ViewType.Rendering)
                                        {
                                            treeviewitem = new TreeViewItem();
                                            // ThreeDView is the same element cast to View, so the
                                            // rendering node gets the same object as RenderView.
                                            ZetViewsZonderSheetTreeViewItem(ref treeviewitem, ref RenderingsTreeViewItem, element, ThreeDView, activeview);
                                            RenderingsTreeViewItem.Items.Add(treeviewitem);
                                        }
                                        // Legenda's
                                        View LegendView = element as View;
                                        if (LegendView != null)
                                        {
                                            viewtype = LegendView.ViewType;
                                        }
                                        // Legends and drafting views both go into the Renvooi
                                        // folder.
                                        if ((viewtype == ViewType.Legend) || (viewtype == ViewType.DraftingView))
                                        {
                                            treeviewitem = new TreeViewItem();
                                            ZetViewsZonderSheetTreeViewItem(ref treeviewitem, ref DrawingListsTreeViewItem, element, LegendView, activeview);
                                            DrawingListsTreeViewItem.Items.Add(treeviewitem);
                                        }

                                        // Tabellen (Schedule)
                                        if (schedule != null) { viewtype = schedule.ViewType; }
                                        // Schedules are recognised only through the ViewSchedule
                                        // cast, so only true schedule elements reach Tabellen.
                                        if ((schedule != null) && (viewtype == ViewType.Schedule))
                                        {
                                            treeviewitem = new TreeViewItem();
                                            ZetViewsZonderSheetTreeViewItem(ref treeviewitem, ref TablesTreeViewItem, element, schedule, activeview);
                                            TablesTreeViewItem.Items.Add(treeviewitem);
                                        }
                                    }
                                    //---------------------------------------------
                                }
                            }
                        }
                    }
                }
                // Toon onderverdeling
                // sorteer de submappen
                // voeg submappen toe aan de hoofdmap (indien die items bevat)
                if (FacadesTreeViewItem.Items.Count > 0)
                {
                    FacadesTreeViewItem.Items.SortDescriptions.Add(new SortDescription("Header", ListSortDirection.Ascending));
                    treeview.Items.Add(FacadesTreeViewItem);
                }
                if (SectionsTreeViewItem.Items.Count > 0)
                {
                    SectionsTreeViewItem.Items.SortDescriptions.Add(new SortDescription("Header", ListSortDirection.Ascending));
                    treeview.Items.Add(SectionsTreeViewItem);
                }
                if (FloorPlansTreeViewItem.Items.Count > 0)
                {
                    FloorPlansTreeViewItem.Items.SortDescriptions.Add(new SortDescription("Header", ListSortDirection.Ascending));
                    treeview.Items.Add(FloorPlansTreeViewItem);
                }
                if (ThreeDViewsTreeViewItem.Items.Count > 0)
                {
                    ThreeDViewsTreeViewItem.Items.SortDescriptions.Add(new SortDescription("Header", ListSortDirection.Ascending));
                    treeview.Items.Add(ThreeDViewsTreeViewItem);
                }
                if (RenderingsTreeViewItem.Items.Count > 0)
                {
                    RenderingsTreeViewItem.Items.SortDescriptions.Add(new SortDescription("Header", ListSortDirection.Ascending));
                    treeview.Items.Add(RenderingsTreeViewItem);
                }
                if (DetailViewsTreeViewItem.Items.Count > 0)
                {
                    DetailViewsTreeViewItem.Items.SortDescriptions.Add(new SortDescription("Header", ListSortDirection.Ascending));
                    treeview.Items.Add(DetailViewsTreeViewItem);
                }
                if (DrawingListsTreeViewItem.Items.Count > 0)
                {
                    DrawingListsTreeViewItem.Items.SortDescriptions.Add(new SortDescription("Header", ListSortDirection.Ascending));
                    treeview.Items.Add(DrawingListsTreeViewItem);
                }
                if (TablesTreeViewItem.Items.Count > 0)
                {
                    TablesTreeViewItem.Items.SortDescriptions.Add(new SortDescription("Header", ListSortDirection.Ascending));
                    treeview.Items.Add(TablesTreeViewItem);
                }
            }
        }
        #endregion GetViewsZonderSheetTreeView
        #endregion GetAfdrukbladen (GetSheets)

        #region Algemene methodes
        #region FilterKozijnen
        /// <summary>
        /// Depth-first search of the visual tree. Each child is tested before its own subtree is
        /// searched, so the first match in pre-order is returned. For a Border holding a Grid that
        /// holds a TextBox, searching for TextBox checks the Grid, then its children, and returns
        /// the TextBox. It returns null when nothing matches. Recursion depth equals the depth of
        /// the visual tree.
        /// </summary>
        private T FindFirstElementInVisualTree<T>(DependencyObject parentElement) where T : DependencyObject
        {
            var count = VisualTreeHelper.GetChildrenCount(parentElement);
            // An element without visual children ends this branch at once. Children not yet
            // realised in the visual tree cannot be found.
            if (count == 0)
                return null;

            for (var i = 0; i < count; i++)
            {
                var child = VisualTreeHelper.GetChild(parentElement, i);

                if (child != null && child is T)
                    return (T)child;

                // Searches the whole subtree of this child before moving to its next sibling.
                var result = FindFirstElementInVisualTree<T>(child);
                if (result != null)
                    return result;
            }
            return null;
        }
        #endregion FilterKozijnen

        #endregion Algemene methodes
    }
}
