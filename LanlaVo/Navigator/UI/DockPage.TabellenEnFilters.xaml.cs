/*
 * Fills the navigator's schedule tree and sheet list from the active Revit document, filters these
 * lists by search words, and handles multi-selection and bold marking in the sheet tree.
 * GetTabellenNaarTreeView re-reads the schedule list, empties the category nodes, rebuilds them
 * under the schedules' organisation folders and then restores the earlier selection by tag and
 * header. The Tabellen, Afdrukbladen and Groepen filters share one pattern: a word list built
 * lazily from the search text and cached in a field, where a name passes only if its upper-cased
 * form contains every word. Sheet-tree selection state lives in the static tvAfdrukbladen object,
 * reached through static properties, so every DockPage shares it. AllowMultiSelection hooks a tree
 * so that Ctrl toggles items in and out of that set, and ZetAfdrukbladenTreeViewOpmaak2 with
 * ZetBoldTreeViewItem marks the active view or sheet in bold.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using ZenneZo.UI;
using DhRevitCommonUI.Ribbon;
using ImportDhData2023;
using LanlaVo.Navigator.UI.Base;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Visibility = System.Windows.Visibility;
using Image = System.Windows.Controls.Image;
using Point = System.Windows.Point;
using Path = System.IO.Path;
using Size = System.Windows.Size;
using SolbeDex2023;

namespace LanlaVo.Navigator.UI
{
    public partial class DockPage : Page
    {
        /// <summary>
        /// Rebuilds the schedule tree: captures the current selection, reads the schedules again,
        /// clears and refills the category nodes, refreshes the search-word cache and reselects the
        /// earlier item. A null treeview falls back to TreeViewTabellen.
        /// </summary>
        public void GetTabellenNaarTreeView(TreeView treeview)
        {
            // m_Handler is read right after this, so the handlers must be refreshed first.
            DoGetHandlers();

            SchedulesCommon schlijst = m_Handler.ScheduleLijst;
            if (treeview == null)
            {
                treeview = TreeViewTabellen;
            }
            // This early return also skips resetting CancelMouseUp at the end of the method.
            if (schlijst == null) { return; }

            // The selection is captured before the children are cleared, because clearing removes
            // the selected item from the tree.
            System.Windows.Controls.TreeViewItem sel = null;
            if (treeview != null && treeview.SelectedItem != null)
            {
                sel = treeview.SelectedItem as System.Windows.Controls.TreeViewItem;
            }

            // Called while the old nodes still exist, before their children are cleared below.
            tvSchedules.LeesBoomUitvouw(treeview);

            schlijst.ReadSchedules(doc);

            System.Windows.Controls.TreeViewItem drftg = null;
            System.Windows.Controls.TreeViewItem rndrng = null;
            System.Windows.Controls.TreeViewItem lgnd = null;
            System.Windows.Controls.TreeViewItem schdls = null;

            // Category nodes are matched by substring, so "Tabellen (Schedules/Quantities)"
            // matches "Schedules" and "2D tekeningen(Drafting views)" matches "Drafting views".
            // The children of every top-level item are cleared, including items that match no
            // category.
            foreach (System.Windows.Controls.TreeViewItem item in treeview.Items)
            {
                if (item.Header.ToString().Contains("Drafting views"))
                {
                    drftg = item;
                }
                if (item.Header.ToString().Contains("Renderings"))
                {
                    rndrng = item;
                }
                if (item.Header.ToString().Contains("Legends"))
                {
                    lgnd = item;
                }
                if (item.Header.ToString().Contains("Schedules"))
                {
                    schdls = item;
                }

                item.Items.Clear();
            }
            if (schlijst != null)
            {
                // A category node is created here only when no existing top-level item matched;
                // this method does not insert it into treeview.
                if (drftg == null)
                {
                    string drftgCaption = "2D tekeningen(Drafting views)";
                    drftg = new System.Windows.Controls.TreeViewItem();
                    (drftg).Header = drftgCaption;
                }
                if (rndrng == null)
                {
                    string rndrngCaption = "Visualisaties (Renderings)";
                    rndrng = new System.Windows.Controls.TreeViewItem();
                    (rndrng).Header = rndrngCaption;
                }
                if (lgnd == null)
                {
                    string legCaption = "Legenda's (Legends)";
                    lgnd = new System.Windows.Controls.TreeViewItem();
                    (lgnd).Header = legCaption;
                }
                if (schdls == null)
                {
                    string scheduleCaption = "Tabellen (Schedules/Quantities)";
                    schdls = new System.Windows.Controls.TreeViewItem();
                    (schdls).Header = scheduleCaption;
                }

                // s runs in step with the foreach and serves as the index into schlijst.Schedules,
                // which also becomes each schedule item's Tag.
                int s = 0;
                if (schlijst != null)
                {
                    foreach (SchedulesCommon.ScheduleRecord rec in schlijst.Schedules)
                    {
                        if (s < schlijst.Schedules.Count())
                        {
                            // schedules starts at the category node and moves one level down for
                            // each accepted organisation folder, so the folders form a chain with
                            // the schedule at the end.
                            System.Windows.Controls.TreeViewItem schedules = schdls;
                            if (rec != null && rec.ViewSchedule != null)
                            {
                                IList<FolderItemInfo> orgview = SchedulesCommon.GetSchedulesOrganisationFolderItems(doc, rec.ViewSchedule);
                                if (orgview != null && orgview.Count() > 0)
                                {
                                    string foldernaam = string.Empty;
                                    string foldertag = string.Empty;
                                    foreach (FolderItemInfo folderItem in orgview)
                                    {
                                        // Folder names pass through the same search filter. A
                                        // rejected folder is skipped, so with folders "A" then "B"
                                        // and search word "B", folder B hangs directly under the
                                        // category node and the schedule goes under B.
                                        if (TabellenFilterOk(folderItem.Name))
                                        {
                                            System.Windows.Controls.TreeViewItem folder = new System.Windows.Controls.TreeViewItem();
                                            foldernaam = folderItem.Name;

                                            folder.Header = folderItem.Name;
                                            // The "submap-" prefix gives folder nodes a string
                                            // tag, unlike schedule nodes whose Tag is an int
                                            // index, so a folder and a schedule with the same
                                            // caption can be told apart.
                                            foldertag = "submap-" + foldernaam;
                                            folder.Tag = foldertag;
                                            if (schedules != null)
                                            {
                                                // A folder counts as existing only when both header
                                                // and tag match, which prevents a schedule item with
                                                // the same caption from being reused as a folder.
                                                bool isFoundInSchedules = schedules.Items.Cast<System.Windows.Controls.TreeViewItem>().Any(item => item != null
                                                    && item.Header.ToString() == foldernaam
                                                    && item.Tag != null
                                                    && item.Tag.ToString() == foldertag
                                                    );
                                                if (isFoundInSchedules)
                                                {
                                                    // Once existence is confirmed, the existing node is
                                                    // found by header alone, and its children are kept.
                                                    foreach (System.Windows.Controls.TreeViewItem item in schedules.Items)
                                                    {
                                                        if (item.Header.ToString() == foldernaam)
                                                        {
                                                            folder = item;
                                                            break;
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    if (tvSchedules != null)
                                                    {
                                                        // The new branch node gets its expansion state
                                                        // before it is added to the tree.
                                                        tvSchedules.ZetTakUitvouw(ref folder, foldernaam, foldertag);
                                                    }
                                                    schedules.Items.Add(folder);
                                                }
                                                // Sorts the current level's children by Header text
                                                // in ascending order.
                                                schedules.Items.SortDescriptions.Add(new SortDescription("Header", ListSortDirection.Ascending));
                                            }
                                            else
                                            {
                                                bool isFoundInTreeView = treeview.Items.Cast<System.Windows.Controls.TreeViewItem>().Any(item => item != null
                                                    && item.Header.ToString() == foldernaam
                                                    && item.Tag != null
                                                    && item.Tag.ToString() == foldertag
                                                    );
                                                if (isFoundInTreeView)
                                                {
                                                    foreach (System.Windows.Controls.TreeViewItem item in treeview.Items)
                                                    {
                                                        if (item.Header.ToString() == foldernaam)
                                                        {
                                                            folder = item;
                                                            break;
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    if (tvSchedules != null)
                                                    {
                                                        tvSchedules.ZetTakUitvouw(ref folder, foldernaam, foldertag);
                                                    }
                                                    if (!treeview.Items.Contains(folder))
                                                    {
                                                        treeview.Items.Add(folder);
                                                    }
                                                }
                                            }
                                            // The next folder level, or the schedule itself,
                                            // attaches under this folder.
                                            schedules = folder;
                                        }
                                    }
                                    treeview.Items.SortDescriptions.Add(new SortDescription("Header", ListSortDirection.Ascending));
                                }
                            } //einde subfolder
                            {
                                string schName = schlijst.Schedules[s].ScheduleCaption;
                                if (TabellenFilterOk(schName))
                                {
                                    string naam = schlijst.Schedules[s].ScheduleCaption;
                                    System.Windows.Controls.TreeViewItem item = new System.Windows.Controls.TreeViewItem();
                                    item.Header = naam;
                                    // Tag holds the position in schlijst.Schedules, and selection
                                    // restore compares it as a string.
                                    item.Tag = s;
                                    item.ToolTip = schlijst.Schedules[s].ScheduleName;
                                    item.Foreground = this.FontColor;
                                    item.Background = this.PanelBackground;
                                    // The first non-null view kind decides the category, checked
                                    // in the order drafting, rendering, legend, schedule. A record
                                    // with none of these is not added.
                                    if (schlijst.Schedules[s].ViewDrafting != null)
                                    {
                                        drftg.Items.Add(item);
                                    }
                                    else if (schlijst.Schedules[s].ViewRendering != null)
                                    {
                                        rndrng.Items.Add(item);
                                    }
                                    else if (schlijst.Schedules[s].ViewLegend != null)
                                    {
                                        lgnd.Items.Add(item);
                                    }
                                    else if (schlijst.Schedules[s].ViewSchedule != null)
                                    {
                                        // schedules is the deepest accepted folder, or the
                                        // category node when the schedule has no accepted folders.
                                        if (schedules != null)
                                        {
                                            schedules.Items.Add(item);
                                        }
                                        else
                                        {
                                            schdls.Items.Add(item);
                                        }
                                    }
                                }
                                // s is incremented even when the caption is filtered out, so the
                                // Tag of each item keeps matching its index in Schedules.
                                s++;
                            } //einde schedule
                        }
                    }
                }
                if (s > 0)
                {
                    // The search text is read again after the build, so the word list used while
                    // building was the one already cached. The refreshed list applies from the
                    // next call on.
                    TabellenZoekFilter = tboxFilterTabellen.Text.Trim();
                    m_LijstTabellenZoekFilter = UpdateTabellenZoekFilterWoorden();
                }

                // Restores the selection only for a previous item with a Tag. A top-level match on
                // tag and header wins, and otherwise each subtree is searched depth-first until
                // the first match.
                if (sel != null)
                {
                    if (sel.Tag != null)
                    {
                        string seltag = sel.Tag.ToString();
                        string selheader = sel.Header.ToString();
                        foreach (System.Windows.Controls.TreeViewItem tvi in treeview.Items)
                        {
                            if (tvi != null)
                            {
                                if (tvi.Tag != null && tvi.Tag.ToString() == seltag && tvi.Header.ToString() == selheader)
                                {
                                    tvi.IsSelected = true;
                                    break;
                                }
                                else
                                {
                                    if (ZetTabellenTreeViewItemSelected(tvi, sel))
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }

                if (s > 0)
                {
                    // Styling runs only when at least one schedule record was processed.
                    ZetTabellenTreeViewOpmaak2(treeview, tvSchedules);
                }
            }
            CancelMouseUp = false;
        }

        /// <summary>
        /// Searches the children of parentTvi depth-first for an item whose Tag string and Header
        /// both equal those of zoekitem, selects the first match and returns true. Returns false
        /// for null arguments or when nothing matches.
        /// </summary>
        private bool ZetTabellenTreeViewItemSelected(TreeViewItem parentTvi, TreeViewItem zoekitem)
        {
            bool teZoeken = false;
            if (zoekitem == null || parentTvi == null)
            {
                return teZoeken;
            }
            // zoekitem.Tag must not be null; the caller checks this before recursing.
            string seltag = zoekitem.Tag.ToString();
            string selheader = zoekitem.Header.ToString();

            foreach (System.Windows.Controls.TreeViewItem tvi in parentTvi.Items)
            {
                if (tvi != null)
                {
                    if (tvi.Tag != null && tvi.Tag.ToString() == seltag && tvi.Header.ToString() == selheader)
                    {
                        tvi.IsSelected = true;
                        teZoeken = true;
                        break;
                    }
                    else
                    {
                        teZoeken = ZetTabellenTreeViewItemSelected(tvi, zoekitem);
                        if (teZoeken)
                        {
                            break;
                        }
                    }
                }
            }

            return teZoeken;
        }

        /// <summary>
        /// Builds the sheet search-word list from the trimmed search text.
        /// </summary>
        private List<string> UpdateAfdrukbladenZoekFilterWoorden()
        {
            string allewoorden = AfdrukbladenZoekFilter.Trim();

            return stringToLijst(allewoorden);
        }

        /// <summary>
        /// Returns true when the upper-cased value contains every search word, or when the word
        /// list is empty. The values "???" and "Afdrukbladen" always pass, before any list is
        /// built. For example, words "A" and "B" with value "ab1" give "AB1", which contains both.
        /// </summary>
        private bool AfdrukbladenFilterOk(string value)
        {
            if (value == "???" || value == "Afdrukbladen")
            {
                return true;
            }
            bool isOk = false;
            if (m_LijstAfdrukbladenZoekFilter == null)
            {
                m_LijstAfdrukbladenZoekFilter = UpdateAfdrukbladenZoekFilterWoorden();
            }
            if (m_LijstAfdrukbladenZoekFilter != null && m_LijstAfdrukbladenZoekFilter.Count > 0)
            {
                // Only the value is upper-cased, and Contains is case-sensitive, so a word matches
                // only in the case it has in the list.
                value = value.ToUpper();
                isOk = true;
                foreach (string woord in m_LijstAfdrukbladenZoekFilter)
                {
                    if (isOk && !value.Contains(woord))
                    {
                        isOk = false;
                        // Records that the filter rejected at least one sheet name.
                        m_AfdrukbladZoekFilterGebruikt = true;
                    }
                    if (!isOk)
                    {
                        break;
                    }
                }
            }
            // An empty or missing word list means no filtering, so every value passes.
            if (m_LijstAfdrukbladenZoekFilter == null || m_LijstAfdrukbladenZoekFilter.Count <= 0)
            {
                isOk = true;
            }

            return isOk;
        }

        /// <summary>
        /// Attaches a filter predicate to the sheet list box items when filterTab is true or a
        /// search text exists. It does nothing while the list box is hidden.
        /// </summary>
        private void FilterAfdrukbladenList(bool filterTab = true)
        {
            if (filterTab || !string.IsNullOrEmpty(AfdrukbladenZoekFilter))
            {
                if (!ListBoxAfdrukbladen.IsVisible)
                {
                    return;
                }
                ItemCollection itmColl = ListBoxAfdrukbladen.Items;
                // Each call adds another copy of the same predicate to the Filter delegate. All
                // copies apply the same test to the current word list, so the result does not
                // change.
                itmColl.Filter += new Predicate<object>(obj =>
                {
                    bool isOk = false;
                    // Only ListBoxItem entries with content can pass; all other objects are
                    // hidden.
                    ListBoxItem listItem = obj as ListBoxItem;
                    if (listItem != null)
                    {
                        if (listItem.HasContent && AfdrukbladenFilterOk(listItem.Content.ToString()))
                        {
                            isOk = true;
                        }
                    }

                    return isOk;
                });
            }
        }

        /// <summary>
        /// Builds the schedule search-word list from the trimmed search text.
        /// </summary>
        private List<string> UpdateTabellenZoekFilterWoorden()
        {
            string allewoorden = TabellenZoekFilter.Trim();

            return stringToLijst(allewoorden);
        }

        /// <summary>
        /// Same all-words test as AfdrukbladenFilterOk, but without the always-pass values and
        /// without setting a used flag. The word list is built on the first call and reused until
        /// it is replaced.
        /// </summary>
        private bool TabellenFilterOk(string value)
        {
            bool isOk = false;
            if (m_LijstTabellenZoekFilter == null)
            {
                m_LijstTabellenZoekFilter = UpdateTabellenZoekFilterWoorden();
            }
            if (m_LijstTabellenZoekFilter != null && m_LijstTabellenZoekFilter.Count > 0)
            {
                value = value.ToUpper();
                isOk = true;
                foreach (string woord in m_LijstTabellenZoekFilter)
                {
                    if (isOk && !value.Contains(woord))
                    {
                        isOk = false;
                    }
                    if (!isOk)
                    {
                        break;
                    }
                }
            }
            if (m_LijstTabellenZoekFilter == null || m_LijstTabellenZoekFilter.Count <= 0)
            {
                isOk = true;
            }

            return isOk;
        }

        /// <summary>
        /// Same as FilterAfdrukbladenList for the schedule list box, but it applies the filter even
        /// when the list box is not visible.
        /// </summary>
        private void FilterTabellenList(bool filterTab = true)
        {
            if (filterTab || !string.IsNullOrEmpty(TabellenZoekFilter)) 
            {
                ItemCollection itmColl = ListBoxTabellen.Items;
                itmColl.Filter += new Predicate<object>(obj =>
                {
                    bool isOk = false;
                    ListBoxItem listItem = obj as ListBoxItem;
                    if (listItem != null)
                    {
                        if (listItem.HasContent && TabellenFilterOk(listItem.Content.ToString()))
                        {
                            isOk = true;
                        }
                    }

                    return isOk;
                });
            }
        }

        /// <summary>
        /// Builds the group search-word list from the trimmed search text.
        /// </summary>
        private List<string> UpdateGroepenZoekFilterWoorden()
        {
            string allewoorden = GroepenZoekFilter.Trim();

            return stringToLijst(allewoorden);
        }

        /// <summary>
        /// All-words test for group names, with the same empty-list rule as the other filters.
        /// </summary>
        private bool GroepenFilterOk(string value)
        {
            bool isOk = false;
            if (m_LijstGroepenZoekFilter == null)
            {
                m_LijstGroepenZoekFilter = UpdateGroepenZoekFilterWoorden();
            }
            if (m_LijstGroepenZoekFilter != null && m_LijstGroepenZoekFilter.Count > 0)
            {
                value = value.ToUpper();
                isOk = true;
                foreach (string woord in m_LijstGroepenZoekFilter)
                {
                    if (isOk && !value.Contains(woord))
                    {
                        isOk = false;
                    }
                    if (!isOk)
                    {
                        break;
                    }
                }
            }
            if (m_LijstGroepenZoekFilter == null || m_LijstGroepenZoekFilter.Count <= 0)
            {
                isOk = true;
            }

            return isOk;
        }

        /// <summary>
        /// Filters ListBoxGroups by group content text and does nothing while the list box is
        /// hidden.
        /// </summary>
        private void FilterGroepenList(bool filterTab = true)
        {
            if (filterTab || !string.IsNullOrEmpty(GroepenZoekFilter))
            {
                if (!ListBoxGroups.IsVisible)
                {
                    return;
                }
                ItemCollection itmColl = ListBoxGroups.Items;
                itmColl.Filter += new Predicate<object>(obj =>
                {
                    bool isOk = false;
                    // Only DockPage.GroupItem entries are tested. Content is converted to text
                    // without checking HasContent.
                    DockPage.GroupItem grpItem = obj as DockPage.GroupItem;
                    if (grpItem != null)
                    {
                        if (GroepenFilterOk(grpItem.Content.ToString()))
                        {
                            isOk = true;
                        }
                    }

                    return isOk;
                });
            }
        }

        /// <summary>
        /// Appends one ListBoxItem per sheet after re-reading the sheets. Existing items are not
        /// cleared here, and a null listBox falls back to ListBoxAfdrukbladen.
        /// </summary>
        public void GetAfdrukbladenNaarListBox(ListBox listBox)
        {
            DoGetHandlers();

            SheetCommon sheetlijst = m_Handler.SheetLijst;
            // ReadSheets is only called when a SheetLijst exists, so a null SheetLijst is skipped.
            if (sheetlijst != null)
            {
                sheetlijst.ReadSheets(doc);
            }

            if (listBox == null)
            {
                listBox = ListBoxAfdrukbladen;
            }
            int s = 0;

            if (sheetlijst != null)
            {
                foreach (SheetCommon.SheetRecord rec in sheetlijst.Sheets)
                {
                    if (s < sheetlijst.Sheets.Count())
                    {
                        string naam = sheetlijst.Sheets[s].SheetCaption;
                        ListBoxItem item = new ListBoxItem();
                        item.Content = naam;
                        // Tag holds the sheet's index in sheetlijst.Sheets, while the tooltip
                        // shows the sheet name and the content shows the caption.
                        item.Tag = s;
                        item.ToolTip = sheetlijst.Sheets[s].SheetName;
                        item.Foreground = this.FontColor;
                        item.Background = this.PanelBackground;
                        listBox.Items.Add(item);
                        s++;
                    }
                }
            }
        }

        /// <summary>
        /// Static pass-through to the shared tvAfdrukbladen object. The getter returns null when
        /// that object does not exist, and the setter creates it first.
        /// </summary>
        private static List<System.Windows.Controls.TreeViewItem> selectedTreeViewItems
        {
            get
            {
                if (tvAfdrukbladen == null)
                {
                    return null;
                }
                return tvAfdrukbladen.SelectedTreeViewItems;
            }
            set
            {
                if (tvAfdrukbladen == null)
                {
                    tvAfdrukbladen = new TreeViewIndeling();
                }
                tvAfdrukbladen.SelectedTreeViewItems = value;
            }
        }

        /// <summary>
        /// Clears the selected items and the selected sheet ids together, so they stay in step.
        /// This requires tvAfdrukbladen and its item list to exist.
        /// </summary>
        private static void selectedTreeViewItemsClear()
        {
            selectedTreeViewItems.Clear();
            tvAfdrukbladen.SelectedSheetIds.Clear();
        }

        /// <summary>
        /// Turns on Ctrl-click multi-selection for treeView. It resets the shared selection and
        /// adds a SelectedItemChanged handler, so each call adds one more handler. It does nothing
        /// when IsSelectionChangeActiveProperty is null.
        /// </summary>
        public static void AllowMultiSelection(TreeView treeView)
        {
            if (IsSelectionChangeActiveProperty == null) return;

            if (DockPage.selectedTreeViewItems == null)
            {
                DockPage.selectedTreeViewItems = new List<System.Windows.Controls.TreeViewItem>();
            }
            else
            {
                selectedTreeViewItemsClear();
            }

            treeView.SelectedItemChanged += (a, b) =>
            {
                TreeViewItem newItem = treeView.SelectedItem as System.Windows.Controls.TreeViewItem;
                if (newItem == null) return;
                {
                    // With Ctrl held, every item already in the set is selected again, so the
                    // newly chosen item does not replace them.
                    if (Keyboard.IsKeyDown(Key.LeftCtrl) || (Keyboard.IsKeyDown(Key.RightCtrl)))
                    {
                        SetItemsSelectionTreeView(treeView);
                    }
                    else
                    {
                        // Without Ctrl, every item except the new one is deselected and the set is
                        // emptied, so the new item becomes the only selection.
                        DockPage.selectedTreeViewItems.ForEach(item => item.IsSelected = item == newItem);
                        selectedTreeViewItemsClear();
                    }

                    if (tvAfdrukbladen == null)
                    {
                        tvAfdrukbladen = new TreeViewIndeling();
                    }

                    if (!tvAfdrukbladen.SelectedTreeViewItemsContains(newItem))
                    {
                        DockPage.selectedTreeViewItems.Add(newItem);
                    }
                    else
                    {
                        DockPage.selectedTreeViewItems.Remove(newItem);
                    }

                    // The visual selection follows set membership, so a removed item shows as
                    // unselected.
                    newItem.IsSelected = tvAfdrukbladen.SelectedTreeViewItemsContains(newItem);
                }
            };
        }

        /// <summary>
        /// Selects every item in the shared set while IsSelectionChangeActiveProperty is set to
        /// true on the tree. The earlier value is saved first and restored afterwards, so the tree
        /// is left as it was.
        /// </summary>
        private static void SetItemsSelectionTreeView(System.Windows.Controls.TreeView treeView)
        {
            object currentState = IsSelectionChangeActiveProperty.GetValue(treeView, null);

            IsSelectionChangeActiveProperty.SetValue(treeView, true, null);
            selectedTreeViewItems.ForEach(item => 
            {
                item.IsSelected = true;
            });

            IsSelectionChangeActiveProperty.SetValue(treeView, currentState, null);
        }

        /// <summary>
        /// Instance access to the shared selected sheet ids. It returns null while tvAfdrukbladen
        /// does not exist, and the setter creates it first.
        /// </summary>
        private ICollection<ElementId> afdrukbladenselectie
        {
            get
            {
                if (tvAfdrukbladen == null)
                {
                    return null;
                }
                return tvAfdrukbladen.SelectedSheetIds;
            }
            set
            {
                if (tvAfdrukbladen == null)
                {
                    tvAfdrukbladen = new TreeViewIndeling();
                }
                tvAfdrukbladen.SelectedSheetIds = value;
            }
        }

        /// <summary>
        /// Connects the sheet tree to the shared tvAfdrukbladen object, initialises its properties
        /// and marks the active view. tvAfdrukbladen and the handler's SheetLijst must already
        /// exist, because neither is null-checked here.
        /// </summary>
        public void ZetAfdrukbladenTreeViewOpmaak(System.Windows.Controls.TreeView treeview)
        {
            DoGetHandlers();

            tvAfdrukbladen.AfdrukbladenLijst = m_Handler.SheetLijst;
            // Sheets are read only when the list is missing or empty, so an already filled list is
            // not refreshed by this call.
            if (tvAfdrukbladen.AfdrukbladenLijst.Sheets == null || tvAfdrukbladen.AfdrukbladenLijst.Sheets.Count < 1)
            {
                tvAfdrukbladen.AfdrukbladenLijst.ReadSheets(doc);
            }
            if (treeview == null)
            {
                treeview = TreeViewAfdrukbladen;
            }
            // The tree view must be assigned before the init and active-view calls that follow.
            tvAfdrukbladen.treeview = treeview;

            tvAfdrukbladen.AfdrukbladTreeViewInitProperties();

            tvAfdrukbladen.ZetActiveViewInTreeView(treeview);
        }

        /// <summary>
        /// Marks the active view or sheet in bold. It returns at once for an empty tree, a missing
        /// tvIndeling, or when bold has already been set.
        /// </summary>
        private void ZetAfdrukbladenTreeViewOpmaak2(System.Windows.Controls.TreeView treeview, TreeViewIndeling tvIndeling)
        {
            if (treeview == null || (treeview != null && treeview.Items.Count <= 0))
            {
                return;
            }

            if (tvIndeling == null || tvIndeling.TreeViewItemBoldIsGezet)
            {
                return;
            }

            string actAfdrukBlnaam = m_Handler.ActieveAfdrukNaam.Trim();
            string actAfdrukBlCaption = string.Empty;
            string actAfdrukblTitle = string.Empty;
            View doccheck = null;
            // When the active view is not a sheet, its title on a sheet is used as the caption.
            // Otherwise the handler's active sheet name is used.
            if (doc != null && doc.IsValidObject)
            {
                doccheck = doc.ActiveView;
                if (doccheck.ViewType != ViewType.DrawingSheet)
                {
                    actAfdrukblTitle = ViewCommon.GetTitleOnSheet(doccheck);
                }
            }
            if (string.IsNullOrEmpty(actAfdrukblTitle))
            {
                actAfdrukblTitle = actAfdrukBlnaam;
            }

            // The caption falls back first to the title and then to the sheet name, so it stays
            // empty only when both are empty. In that case no item is marked bold.
            if (string.IsNullOrEmpty(actAfdrukBlCaption))
            {
                actAfdrukBlCaption = actAfdrukblTitle;
            }
            if (string.IsNullOrEmpty(actAfdrukBlCaption))
            {
                actAfdrukBlCaption = actAfdrukBlnaam;
            }

            // A non-sheet view is matched as a View object, while a sheet, or a missing active
            // view, is matched by caption text. The font is reset to normal before any item is
            // made bold.
            if (doccheck != null && doccheck.ViewType != ViewType.DrawingSheet)
            {
                tvIndeling.TreeViewFontWeightNormal(treeview, doccheck);
            }
            else
            {
                tvIndeling.TreeViewFontWeightNormal(treeview, actAfdrukBlCaption);
            }

            if (!string.IsNullOrEmpty(actAfdrukBlCaption))
            {
                // Only the descendants of each top-level item are compared, not the top-level
                // items themselves. The loop stops at the first item marked bold.
                foreach (System.Windows.Controls.TreeViewItem treeviewItem in treeview.Items)
                {
                    if (doccheck != null && doccheck.ViewType != ViewType.DrawingSheet)
                    {
                        bool isGezet = ZetBoldTreeViewItem(treeviewItem, doccheck, tvIndeling);
                        if (isGezet)
                        {
                            break;
                        }
                    }
                    else
                    {
                        bool isGezet = ZetBoldTreeViewItem(treeviewItem, actAfdrukBlCaption, tvIndeling);
                        if (isGezet)
                        {
                            break;
                        }
                    }
                }
            }
        }

        private static void ZetColorAfdrukbladenTreeView(System.Windows.Controls.TreeViewItem treeviewitem)
        {
        }

        /// <summary>
        /// Walks the children of treeviewitem depth-first and makes the first child that
        /// TreeViewItemIsObj matches to element bold. element is either a View or a caption string.
        /// Returns true as soon as one item is made bold.
        /// </summary>
        private bool ZetBoldTreeViewItem(System.Windows.Controls.TreeViewItem treeviewitem, object element, TreeViewIndeling tvIndeling)
        {
            bool isGezet = false;

            foreach (System.Windows.Controls.TreeViewItem itemChild in treeviewitem.Items)
            {
                if (itemChild != null)
                {
                    bool itemIsObj = tvIndeling.TreeViewItemIsObj(element, itemChild);
                    if (itemIsObj)
                    {
                        tvIndeling.TreeViewItemFontWeightBold(itemChild);
                        isGezet = true;
                        break;
                    }
                    else
                    {
                        bool isGezetLevel = ZetBoldTreeViewItem(itemChild, element, tvIndeling);
                        if (isGezetLevel)
                        {
                            isGezet = true;
                            break;
                        }
                    }
                }
            }

            return isGezet;
        }
    }
}
