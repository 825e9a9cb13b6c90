/*
 * Fills WPF list boxes and a tree view with family and group records that the shared handler's
 * FamiliesLijst reads from the document, then narrows them with space-separated search words. It
 * also derives a 3D section box height range from the selected levels and switches the active view
 * according to the view mode. It builds the project phase radio buttons and fills the two view
 * filter combo boxes from Revit view parameters. Click handlers for phases and the worksheet
 * checkbox all follow the same path: they store the new state on m_Handler, set VerversLijst and
 * call SwitchView. The mouse-up handlers and click handlers coordinate through CancelMouseUp, and
 * every list fill calls DoGetHandlers before it reads m_Handler.
 */
using System.Collections.Generic;
using System.Linq;

namespace LanlaVo.Navigator.UI
{
    /// <summary>
    /// Interaction logic for DockPage.xaml
    /// </summary>
    public partial class DockPage : System.Windows.Controls.Page
    {
        #region Families

        /// <summary>
        /// lees de families uit de database en vul de families listbox
        /// </summary>
        public void GetFamiliesNaarListBox(
                                       System.Windows.Controls.ListBox listBox,
                                       string CategoryFilter)
        {
            // get familie lijst en vul die in
            DoGetHandlers();
            // DoGetHandlers runs first so m_Handler is set before its family list is read.
            FamilyCommon lijst = m_Handler.FamiliesLijst;

            // ReadFamilies refills lijst.Families for the given category, so the loop below sees
            // only records of that category.
            lijst.ReadFamilies(doc, CategoryFilter);

            // vul de databoundcontrol met de familie records
            bool b2D = FamiliesActiveTabIs2D;

            // When the caller passes no list box, the target follows the active tab: the 2D list
            // box for a 2D tab, otherwise the regular families list box.
            if (listBox is null)
            {
                if (b2D)
                {
                    listBox = ListBoxFamilies2D;
                }
                else
                {
                    listBox = ListBoxFamilies;
                }
            }

            int indx = 0;

            if (lijst is not null)
            {
                // indx runs in step with the foreach and picks the same record by position. The
                // Count guard keeps that position in range, and the stored Index lets a selected
                // item be mapped back to its record in lijst.Families.
                foreach (FamilyCommon.FamilyRecord familie in lijst.Families)
                {
                    if (indx < lijst.Families.Count())
                    {
                        string fam = lijst.Families[indx].FamilyCaptionTrim;
                        string tab = lijst.Families[indx].FamilyCaption;
                        // The tooltip has the form "caption | tabheader", for example "Deur |
                        // Kozijnen". FilterFamilyList depends on this " | " separator followed by
                        // the tab name to decide which tab an item belongs to.
                        string tip = tab + " | " + lijst.Families[indx].TabHeader;

                        if (b2D)
                        {
                            // 2D items have no type mark and no image, so the trimmed caption
                            // serves as their mark.
                            string mr = fam;

                            listBox.Items.Add(new FamilyItem
                            {
                                Content = fam,
                                Index = indx,
                                Tag = tab,
                                Merk = mr,
                                Tooltip = tip
                            });
                        }
                        else
                        {
                            System.Windows.Media.Imaging.BitmapImage img = lijst.Families[indx].FamilyImage;
                            // 3D items sort and display on the element type mark. When the mark is
                            // empty, the trimmed caption is used instead, so MarkSort always has
                            // text to compare unless the caption itself is empty.
                            string mr = lijst.Families[indx].ElementTypeMark;

                            if (string.IsNullOrEmpty(mr))
                            {
                                mr = fam;
                            }

                            listBox.Items.Add(new FamilyItem
                            {
                                Content = fam,
                                Index = indx,
                                Tag = tab,
                                Merk = mr,
                                Tooltip = tip,
                                Bitmap = img
                            });
                        }

                        indx++;
                    }
                }
            }

            if (indx > 0)
            {
                // Only the "Kozijn" category is reordered by mark. The items are copied out to an
                // ArrayList, sorted there with MarkSort, and added back after a Clear. Each item
                // keeps its original Index, so the link to lijst.Families survives the reordering.
                if (CategoryFilter == "Kozijn")
                {
                    // tijdelijk alle items in tijdelijke lijst zetten
                    // de tijdelijke lijst sorteren op merk
                    // de tijdelijke lijst tonen
                    System.Collections.ArrayList myTempList = new();
                    foreach (object item in listBox.Items)
                    {
                        myTempList.Add(item);
                    }

                    myTempList.Sort(new MarkSort());
                    listBox.Items.Clear();

                    foreach (object item in myTempList)
                    {
                        listBox.Items.Add(item);
                    }
                }

                // The search words are rebuilt from the current text before the filter is
                // attached, so the predicate does not run on stale words.
                m_LijstFamiliesZoekFilter = UpdateFamiliesZoekFilterWoorden();
                // filterTab is passed as true, so the tab filter is attached after every fill,
                // even when the search box is empty.
                FilterFamilyList(b2D, true);
            }
        }

        #endregion Families

        #region Groepen

        /// <summary>
        /// lees de groepen uit de database en vul de tree
        /// </summary>
        public void GetGroepenNaarTreeView(System.Windows.Controls.TreeView treeview)
        {
            // get familie lijst en vul die in
            DoGetHandlers();
            // The group version also needs the handler's list. Without one there is nothing to
            // read, so the method returns and the tree is left untouched.
            FamilyCommon lijst = m_Handler.FamiliesLijst;

            if (lijst is null)
            {
                return;
            }

            // ReadGroups refreshes lijst.Groups from the document before the tree is rebuilt.
            lijst.ReadGroups(doc);
            System.Windows.Controls.TreeViewItem? modeltreeitem = null;
            System.Windows.Controls.TreeViewItem? detailtreeitem = null;

            // Existing top-level nodes are matched by header text, "Model" and "Detail". The
            // children of every top-level node are cleared, so a refill never duplicates entries.
            foreach (System.Windows.Controls.TreeViewItem item in treeview.Items)
            {
                if (item.Header.ToString() == "Model")
                {
                    modeltreeitem = item;
                }

                if (item.Header.ToString() == "Detail")
                {
                    detailtreeitem = item;
                }

                item.Items.Clear();
            }

            if (lijst is not null)
            {
                // When no "Model" node was found, a new node with that header is created so the
                // loop below has a parent to add model groups to.
                if (modeltreeitem is null)
                {
                    string model = "Model";
                    modeltreeitem = new()
                    {
                        Header = model
                    };
                }

                if (detailtreeitem is null)
                {
                    string detail = "Detail";
                    detailtreeitem = new()
                    {
                        Header = detail
                    };
                }

                int indx = 0;

                // vul de databoundcontrol met de group records

                if (lijst is not null)
                {
                    foreach (FamilyCommon.GroupRecord familie in lijst.Groups)
                    {
                        if (indx < lijst.Groups.Count())
                        {
                            string fam = lijst.Groups[indx].GroupName;
                            // Groups rejected by GroepenFilterOk are skipped, but indx still
                            // advances, so Index and the positions used below keep matching
                            // lijst.Groups.
                            if (GroepenFilterOk(fam))
                            {
                                // Tag carries the group id, and the GroupItem itself becomes the
                                // Tag of the tree node. A selected node therefore leads back to
                                // both the position and the id of its group.
                                GroupItem item = new()
                                {
                                    Content = fam,
                                    Index = indx,
                                    Tooltip = fam,
                                    Tag = lijst.Groups[indx].GroupId
                                };

                                // The ModelGroup flag decides which branch receives the node. The
                                // tooltip is prefixed with "Modelgroup - " or "Detailgroup - "
                                // accordingly.
                                if (lijst.Groups[indx].ModelGroup)
                                {
                                    item.Tooltip = "Modelgroup - " + item.Tooltip;

                                    System.Windows.Controls.TreeViewItem tree = new()
                                    {
                                        Header = fam,
                                        ToolTip = item.Tooltip,
                                        Tag = item
                                    };
                                    modeltreeitem.Items.Add(tree);
                                }
                                else
                                {
                                    item.Tooltip = "Detailgroup - " + item.Tooltip;

                                    System.Windows.Controls.TreeViewItem tree = new()
                                    {
                                        Header = fam,
                                        ToolTip = item.Tooltip,
                                        Tag = item
                                    };
                                    detailtreeitem.Items.Add(tree);
                                }
                            }

                            indx++;
                        }
                    }
                }

                // indx counts every group read, not only the ones shown. The search words are
                // therefore refreshed whenever the document holds at least one group, even if all
                // of them were filtered out.
                if (indx > 0)
                {
                    GroepenZoekFilter = tboxFilterGroups.Text.Trim();
                    m_LijstGroepenZoekFilter = UpdateGroepenZoekFilterWoorden();
                }
            }
        }

        /// <summary>
        /// lees de groepen uit de database en vul de listbox
        /// </summary>
        public void GetGroupsNaarListBox(System.Windows.Controls.ListBox listBox)
        {
            // get familie lijst en vul die in
            DoGetHandlers();
            // Same source as the tree version. Here every group is added without checking the
            // filter, and the filter is applied afterwards as a view filter.
            FamilyCommon lijst = m_Handler.FamiliesLijst;

            if (lijst is null)
            {
                return;
            }

            lijst.ReadGroups(doc);

            int indx = 0;

            // vul de databoundcontrol met de group records

            if (lijst is not null)
            {
                // The loop follows the same position-in-step pattern as the families loop: Index
                // is the position in lijst.Groups, and Tag holds the group id.
                foreach (FamilyCommon.GroupRecord familie in lijst.Groups)
                {
                    if (indx < lijst.Groups.Count())
                    {
                        string fam = lijst.Groups[indx].GroupName;
                        object tag = lijst.Groups[indx].GroupId;
                        string tip = lijst.Groups[indx].GroupName;

                        listBox.Items.Add(new GroupItem
                        {
                            Content = fam,
                            Index = indx,
                            Tag = tag,
                            Tooltip = tip
                        });

                        indx++;
                    }
                }
            }

            if (indx > 0)
            {
                // The group search text is taken trimmed from the filter text box before the words
                // are split and FilterGroepenList applies them.
                GroepenZoekFilter = tboxFilterGroups.Text.Trim();
                m_LijstGroepenZoekFilter = UpdateGroepenZoekFilterWoorden();
                FilterGroepenList(true);
            }
        }

        #endregion Groepen

        #region Families en Groepen filteren

        /// <summary>
        /// Trims the families search text and splits it into upper-case words. The result is null
        /// when the text is empty.
        /// </summary>
        private List<string>? UpdateFamiliesZoekFilterWoorden()
        {
            string strFilter = FamiliesZoekFilter.Trim();

            return stringToLijst(strFilter);
        }

        /// <summary>
        /// Splits on single spaces after upper-casing the input. For example, "deur  hout" becomes
        /// "DEUR  HOUT"; pos 4 gives "DEUR", and the remainder " HOUT" is trimmed to "HOUT", which
        /// has no space and is added last, giving [DEUR, HOUT]. An empty input returns null rather
        /// than an empty list.
        /// </summary>
        private List<string>? stringToLijst(string Filter)
        {
            if (Filter.Length > 0)
            {
                List<string> lijst = new();
                Filter = Filter.ToUpper();
                int pos = Filter.IndexOf(" ");

                // A filter without any space is a single word and is added whole. pos stays
                // negative, so the while loop is skipped.
                if (pos < 0)
                {
                    lijst.Add(Filter);
                }

                // The loop needs pos greater than zero. Callers pass trimmed text and each
                // remainder is trimmed, so a space is never found at position zero.
                while (pos > 0)
                {
                    string woord = Filter.Remove(pos);
                    lijst.Add(woord);

                    // Skips past the space, and the Trim swallows runs of extra spaces, so empty
                    // words never reach the list.
                    Filter = Filter.Substring(pos + 1);
                    Filter = Filter.Trim();
                    pos = Filter.IndexOf(" ");

                    // Once the remainder has no more spaces, it is the last word and is added
                    // here, then the loop ends.
                    if (pos < 0 && !string.IsNullOrEmpty(Filter))
                    {
                        lijst.Add(Filter);
                    }
                }

                return lijst;
            }

            return null;
        }

        /// <summary>
        /// Returns true only when every search word occurs in the upper-cased value; this is an AND
        /// match on substrings. For example, [DEUR, HOUT] matches "Deur hout | Kozijnen" but not
        /// "Deur staal", where the loop stops at HOUT. The words are built lazily on first use.
        /// </summary>
        private bool FamilyFilterOk(string value)
        {
            bool filterOk = false;

            if (m_LijstFamiliesZoekFilter is null)
            {
                m_LijstFamiliesZoekFilter = UpdateFamiliesZoekFilterWoorden();
            }

            if (m_LijstFamiliesZoekFilter is not null && m_LijstFamiliesZoekFilter.Count > 0)
            {
                value = value.ToUpper();

                filterOk = true;

                foreach (string woord in m_LijstFamiliesZoekFilter)
                {
                    if (filterOk)
                    {
                        if (!value.Contains(woord))
                        {
                            filterOk = false;
                        }
                    }

                    if (!filterOk)
                    {
                        break;
                    }
                }
            }

            // No search words, either null or an empty list, means every value passes.
            if (m_LijstFamiliesZoekFilter is null || m_LijstFamiliesZoekFilter.Count <= 0)
            {
                filterOk = true;
            }

            return filterOk;
        }

        /// <summary>
        /// Attaches a predicate to the Filter of the chosen list box's ItemCollection. Nothing
        /// changes when filterTab is false and the search text is empty.
        /// </summary>
        private void FilterFamilyList(
                                 bool list2D,
                                 bool filterTab)
        {
            if (filterTab || !string.IsNullOrEmpty(FamiliesZoekFilter))
            {
                if (list2D)
                {
                    System.Windows.Controls.ItemCollection itemColl = ListBoxFamilies2D.Items;

                    // An item is shown only when its tooltip contains " | " followed by the active
                    // tab name, compared upper-case, and the tooltip also passes the search words.
                    // Because the tooltip is tested, the words can match the caption or the tab
                    // header. FamiliesActiveTab is read each time the predicate runs, not when it
                    // is attached.
                    itemColl.Filter += new System.Predicate<object>((object obj) =>
                    {
                        bool show = false;

                        if (obj is FamilyItem item)
                        {
                            if (item.Tooltip.ToString().ToUpper().Contains(" | " + FamiliesActiveTab.ToUpper()))
                            {
                                if (FamilyFilterOk(item.Tooltip.ToString()))
                                {
                                    show = true;
                                }
                            }
                        }

                        return show;
                    });
                    return;
                }
                else
                {
                    // The non-2D list box gets the same predicate, so both lists follow the same
                    // rules for tab and search words.
                    System.Windows.Controls.ItemCollection itemColl = ListBoxFamilies.Items;

                    itemColl.Filter += new System.Predicate<object>((object obj) =>
                    {
                        bool show = false;

                        if (obj is FamilyItem item)
                        {
                            if (item.Tooltip.ToString().ToUpper().Contains(" | " + FamiliesActiveTab.ToUpper()))
                            {
                                if (FamilyFilterOk(item.Tooltip.ToString()))
                                {
                                    show = true;
                                }
                            }
                        }

                        return show;
                    });
                    return;
                }
            }
        }

        #endregion Families en Groepen filteren

        #region Kijkdooshoogte in Levels

        /// <summary>
        /// The defaults are deliberately inverted, with bottom at 200000 and top at -200000, so the
        /// first selected level replaces both. The loop then keeps the lowest bottom and the
        /// highest top. For example, levels 0–3000 and 3000–6000 give a range of 0–6000.
        /// </summary>
        private void ZetKijkdooshoogte(
                                  System.Windows.Controls.ListBox listbox,
                                  double onderkant = 200000,
                                  double bovenkant = -200000)
        {
            ViewCommon views = m_Handler.ViewLijst;
            double boven = bovenkant;
            double onder = onderkant;

            double boventmp = bovenkant;
            double ondertmp = onderkant;

            foreach (object lijstItem in listbox.SelectedItems)
            {
                // Each selected item must be a ListBoxItem whose text ends in a height suffix
                // introduced by " (". The level name is everything before the last " (", and that
                // name is looked up in ViewLijst.
                string bouwlaagnaam = ((System.Windows.Controls.ListBoxItem)lijstItem).Content.ToString();

                // verwijder de hoogte uit de tekst
                int hpos = bouwlaagnaam.LastIndexOf(" (");
                bouwlaagnaam = bouwlaagnaam.Remove(hpos);
                boventmp = views.BouwlaagBovenkant(bouwlaagnaam);
                if (boventmp > boven)
                {
                    boven = boventmp;
                }

                ondertmp = views.BouwlaagOnderkant(bouwlaagnaam);
                if (ondertmp < onder)
                {
                    onder = ondertmp;
                }
            }

            // The range is written to the handler only when it is positive. With no selection, the
            // inverted defaults give -400000, so the handler keeps its previous section box
            // values.
            if (boven - onder > 0)
            {
                m_Handler.KijkdoosBovenkant = boven;
                m_Handler.KijkdoosOnderkant = onder;
            }
        }

        /// <summary>
        /// Acts only when something is selected and the view type is "Level". It sets the height
        /// range, then stores the selected index as the active level and asks for the 3D section
        /// box to be applied to it.
        /// </summary>
        private void Ververs3DKijkdoos(System.Windows.Controls.ListBox listbox,
                                      string viewtype)
        {
            if (listbox.SelectedItems.Count > 0)
            {
                DoGetHandlers();
                _ = m_Handler.ViewLijst;

                if (viewtype == "Level")
                {
                    ZetKijkdooshoogte(listbox);

                    if (listbox.SelectedItem is not null)
                    {
                        // SelectedIndex is the index of the first selected item, so with a
                        // multiple selection the active level is the first one picked while the
                        // height range spans all of them.
                        m_Handler.ActieveBouwlaagIndx = listbox.SelectedIndex;

                        MakeRequest(RequestId.SetSectionBouwlaag3D);
                    }
                }
            }
        }

        #endregion Kijkdooshoogte in Levels

        #region Levels

        private void btnNieuwBouwlaagBoven_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // VerversLijst is set before the request so the level list is reloaded once the new
            // level exists.
            VerversLijst = true;

            MakeRequest(RequestId.CreateBouwlaag);
        }

        private void btnNieuwBouwlaagOnder_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Same as the level-above button; only the request differs, creating the level below.
            VerversLijst = true;

            MakeRequest(RequestId.CreateBouwlaagOnder);
        }

        #endregion Levels

        #region View switchen

        /// <summary>
        /// When no target mode is set, it is taken from the document's current view. Each mode
        /// sends its own show request and syncs cboxViewName with the index remembered for that
        /// mode via SetViewIndx. Axonometric and perspective modes share a single 3D index.
        /// </summary>
        private void SwitchView()
        {
            if (gotoViewMod is ViewModi.None)
            {
                gotoViewMod = GetViewModus(doc);
            }

            if (gotoViewMod == ViewModi.Plan)
            {
                MakeRequest(RequestId.ToonPlattegrond);

                // The boolean argument is always true inside this branch, because the branch
                // already tested the same mode. The same holds for the other four branches.
                CurrentPlgIndx = SetViewIndx(CurrentPlgIndx,
                                            (ViewModi.Plan == gotoViewMod),
                                            m_Handler.ActievePlattegrond);

                cboxViewName.SelectedIndex = CurrentPlgIndx;
            }
            else if (gotoViewMod == ViewModi.Elev)
            {
                MakeRequest(RequestId.ToonAanzicht);

                CurrentAanzIndx = SetViewIndx(CurrentAanzIndx,
                                             (ViewModi.Elev == gotoViewMod),
                                             m_Handler.ActieveAanzicht);

                cboxViewName.SelectedIndex = CurrentAanzIndx;
            }
            else if (gotoViewMod == ViewModi.Sect)
            {
                MakeRequest(RequestId.ToonDoorsnede);

                CurrentDrsnIndx = SetViewIndx(CurrentDrsnIndx,
                                             (ViewModi.Sect == gotoViewMod),
                                             m_Handler.ActieveDoorsnede);

                cboxViewName.SelectedIndex = CurrentDrsnIndx;
            }
            else if (gotoViewMod == ViewModi.Deta)
            {
                MakeRequest(RequestId.ToonDetail);

                CurrentDetIndx = SetViewIndx(CurrentDetIndx,
                                            (ViewModi.Deta == gotoViewMod),
                                            m_Handler.ActieveDetail);

                cboxViewName.SelectedIndex = CurrentDetIndx;
            }
            else if (gotoViewMod == ViewModi.Axon || gotoViewMod == ViewModi.Persp)
            {
                MakeRequest(RequestId.Toon3DView);

                Current3DIndx = SetViewIndx(Current3DIndx,
                                           (ViewModi.Axon == gotoViewMod || ViewModi.Persp == gotoViewMod),
                                           m_Handler.Actieve3D);

                cboxViewName.SelectedIndex = Current3DIndx;
            }
        }

        #endregion View switchen

        private void stackpanelPhases_MouseRightButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // CancelMouseUp is set so the click that belongs to this same mouse gesture does not
            // also switch phase. The click handlers reset it. Family documents never open the
            // phases dialog.
            if (!CancelMouseUp && !IsFamilyDocument(doc))
            {
                MakeRequest(RequestId.DialogPhases);

                if (e is not null)
                {
                    e.Handled = true;
                }

                CancelMouseUp = true;

                // Marks the project info for refresh after the phases dialog.
                m_VerversProjInfo = true;
            }
        }

        /// <summary>
        /// Reuses a radio button already in lbPhases whose Tag equals the phase name, or creates
        /// one. Looks, command parameter and foreground are copied from baseBtn when given. The
        /// button is enabled or disabled and checked on every call, but the method returns true
        /// only when a new button was added.
        /// </summary>
        private bool AddProjectFasesRadioButton(
                                           System.Windows.Controls.ListBox listbox,
                                           System.Windows.Controls.RadioButton baseBtn,
                                           ZenneZo.Phases.PhaseStates phasestatus,
                                           string fasenaam,
                                           int btnID,
                                           bool ischecked)
        {
            bool added = false;
            bool phasefound = false;

            System.Windows.Controls.RadioButton? radiobtn = null;
            // The search always goes through lbPhases; the listbox parameter is used only for the
            // width of a new button.
            foreach (object item in lbPhases.Items)
            {
                if (item is System.Windows.Controls.RadioButton btn)
                {
                    if (btn.Tag.ToString() == fasenaam)
                    {
                        phasefound = true;
                        radiobtn = btn;
                        break;
                    }
                }
            }

            if (!phasefound)
            {
                radiobtn = new System.Windows.Controls.RadioButton();
                if (baseBtn is not null)
                {
                    radiobtn.Style = baseBtn.Style;
                    radiobtn.CommandParameter = baseBtn.CommandParameter;
                    radiobtn.Foreground = baseBtn.Foreground;
                }

                radiobtn.GroupName = "lbPhases";
                radiobtn.IsChecked = false;
                radiobtn.Tag = fasenaam;

                // The three standard phases get fixed control names. Any other phase is named with
                // btnID, which the caller raises only after each successful add.
                if (phasestatus == ZenneZo.Phases.PhaseStates.Bestaand)
                {
                    radiobtn.Name = "lrbBestaand";
                }
                else if (phasestatus == ZenneZo.Phases.PhaseStates.Aangepast)
                {
                    radiobtn.Name = "lrbAangepast";
                }
                else if (phasestatus == ZenneZo.Phases.PhaseStates.Nieuw)
                {
                    radiobtn.Name = "lrbNieuw";
                }
                else
                {
                    radiobtn.Name = "lrbPhase_" + btnID.ToString();
                }

                radiobtn.Content = fasenaam;
                // New buttons share the click and right-click handlers of the fixed phase buttons,
                // so left-click selects the phase and right-click opens the phases context menu.
                radiobtn.Click += rbCommonPhase_Click;
                radiobtn.MouseRightButtonUp += lbPhases_MouseRightButtonUp;
                radiobtn.Width = listbox.Width - 5;
                radiobtn.ToolTip = "Projectfase, rechter muisknop voor instellingen";
            }

            if (radiobtn is not null)
            {
                // PhaseBeschikbaar decides per document whether the phase can be chosen. An
                // existing button is refreshed here as well as a new one.
                radiobtn.IsEnabled = ZenneZo.Phases.PhaseBeschikbaar(fasenaam, doc);
                radiobtn.IsChecked = ischecked;

                if (phasefound is false)
                {
                    if (lbPhases.Items.Add(radiobtn) >= 0)
                    {
                        added = true;
                    }
                }
            }

            return added;
        }

        /// <summary>
        /// The prefix is static and is pushed to RequestHandler and ZenneZo.Phases on every set, so
        /// all three always use the same value.
        /// </summary>
        public static string? NLRS
        {
            get
            {
                return m_NLRS;
            }

            set
            {
                m_NLRS = value;
                RequestHandler.NLRS = m_NLRS;
                ZenneZo.Phases.NLRS = m_NLRS;
            }
        }

        private void ResetRadioButtonsProjectFases(bool Uitgebreid, bool FasesSelectie, List<string> phases, string strFilterFases)
        {
            int indx = 0;
            string currentPhase = m_Handler.ActieveFaseNaam;
            System.Windows.Visibility showby = System.Windows.Visibility.Visible;
            System.Windows.Visibility hideby = System.Windows.Visibility.Hidden;

            // The dynamic list is built only in extended or selection mode and only when the
            // document has phases. Otherwise the fixed three-button panel is shown.
            if ((Uitgebreid | FasesSelectie) && (phases.Count > 0) is true)
            {
                // The template button is taken before Clear, since Clear would remove it from
                // lbPhases.
                System.Windows.Controls.RadioButton? basebtn = GetBaseButton();
                lbPhases.Items.Clear();

                foreach (string phase in phases)
                {
                    string? phaseName = phase.ToString();

                    if (!string.IsNullOrEmpty(phaseName))
                    {
                        // A phase name that starts with the prefix (upper-case test) and is longer
                        // than it loses the prefix. A name equal to the prefix alone is kept
                        // unchanged.
                        if (phaseName.ToUpper().StartsWith(NLRS) && phaseName.Length > NLRS.Length)
                        {
                            phaseName = phaseName.Remove(0, NLRS.Length);
                        }

                        bool filter = true;

                        // In selection mode strFilterFases lists phases to hide as upper-case
                        // names, each ending in ';'. For example, "BESTAAND;SLOOP;" hides "Sloop"
                        // because "SLOOP;" occurs in it.
                        if (FasesSelectie)
                        {
                            string ff = phaseName + ";";

                            filter = (strFilterFases.Contains(ff.ToUpper())) ? false : true;
                        }

                        if (filter)
                        {
                            ZenneZo.Phases.PhaseStates state = ZenneZo.Phases.PhaseStatus(phaseName);
                            string nm = phaseName;
                            // The button is checked when its name equals the active phase name,
                            // ignoring case.
                            bool ck = (string.Equals(currentPhase, nm, System.StringComparison.CurrentCultureIgnoreCase));

                            if (AddProjectFasesRadioButton(lbPhases, basebtn, state, nm, indx, ck))
                            {
                                indx++;
                            }
                        }
                    }
                }

                // The dynamic list replaces the fixed panel, and the row height flag tells the
                // layout to resize the phases row.
                stackpanelPhases.Visibility = hideby;
                lbPhases.Visibility = showby;

                ZetHoogteProjectFasesRow = true;
            }
            else
            {
                // de common phases: Bestaand, Aangepast, Nieuw
                string nm = "Bestaand";
                // Checks the fixed buttons in order and stops at the first match. For example,
                // with the active phase "Aangepast", rbBestaand is set false, rbAangepast true,
                // and rbNieuw is left as it was.
                bool ck = (string.Equals(currentPhase, nm, System.StringComparison.CurrentCultureIgnoreCase));
                rbBestaand.IsChecked = ck;

                if (ck is false)
                {
                    nm = "Aangepast";
                    ck = (string.Equals(currentPhase, nm, System.StringComparison.CurrentCultureIgnoreCase));
                    rbAangepast.IsChecked = ck;

                    if (ck is false)
                    {
                        nm = "Nieuw";
                        ck = (string.Equals(currentPhase, nm, System.StringComparison.CurrentCultureIgnoreCase));
                        rbNieuw.IsChecked = ck;
                    }
                }

                stackpanelPhases.Visibility = showby;
                lbPhases.Visibility = hideby;
            }
        }

        /// <summary>
        /// The first item of lbPhases serves as the style template. The result is null when the
        /// list is empty or its first item is not a radio button.
        /// </summary>
        private System.Windows.Controls.RadioButton? GetBaseButton()
        {
            System.Windows.Controls.RadioButton? basebtn = null;

            if (lbPhases.Items.Count > 0)
            {
                basebtn = lbPhases.Items.GetItemAt(0) as System.Windows.Controls.RadioButton;
            }

            return basebtn;
        }

        private void RadioButtonsProjectFases(bool Uitgebreid, bool FasesSelectie, string strFilterFases)
        {
            // Syncs the prefix for ZenneZo.Phases before the phase names are read from the
            // document. The row height flag is cleared so only a rebuilt list sets it again.
            _ = m_Handler.ActieveFaseNaam;

            ZenneZo.Phases.NLRS = NLRS;
            List<string> phases = ZenneZo.Phases.GetPhasesAsStrings(doc);

            ZetHoogteProjectFasesRow = false;

            ResetRadioButtonsProjectFases(Uitgebreid, FasesSelectie, phases, strFilterFases);
        }

        private void lbPhases_MouseRightButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Works only in a project document with the Views tab active. It records that the menu
            // concerns the project phases and opens the "cmMenuListBoxPhases" context menu at the
            // clicked button.
            if (!IsFamilyDocument(doc) && m_TabbladStatus == Tabbladstatus.Views)
            {
                rechtsklikPhases = true;
                m_CommandMenuStatus = CommandMenuStatus.ProjectFases;

                string contextresource = "cmMenuListBoxPhases";

                contextmenu = this.FindResource(contextresource) as System.Windows.Controls.ContextMenu;

                SetMenuItemsWithImage(ref contextmenu);

                System.Windows.Controls.RadioButton? button = sender as System.Windows.Controls.RadioButton;
                contextmenu.PlacementTarget = button;

                contextmenu.IsOpen = true;

                if (e is not null)
                {
                    e.Handled = true;
                }

                // CancelMouseUp keeps the click handler of the same button from switching phase on
                // this right-click. The click handler clears it again.
                CancelMouseUp = true;
            }
        }

        /// <summary>
        /// With indx 0, both filter slots are filled. With 1 or 2, only that slot is rebuilt.
        /// Family documents get both combo boxes disabled. Activating is set during the fill and
        /// restored to the caller's value at the end.
        /// </summary>
        private void VulComboBoxViewFilters(int indx = 0)
        {
            if (doc is not null && doc.IsFamilyDocument)
            {
                cboxFilt1.IsEnabled = false;
                cboxFilt2.IsEnabled = false;
                return;
            }

            bool activating = Activating;

            if (m_Handler is not null && m_Handler.ViewLijst is not null)
            {
                Activating = true;

                m_Handler.ViewLijst.doc = doc;

                List<Autodesk.Revit.DB.Parameter> organisationgroup = m_Handler.ViewLijst.OrganisationGroupParameters;

                if (organisationgroup is not null)
                {
                    bool optionsbool = organisationgroup.Count() > 0;
                    System.Windows.Visibility showby = System.Windows.Visibility.Visible;

                    if (optionsbool)
                    {
                        System.Windows.Controls.ComboBox? basecboxFilt = null;
                        int cntr = 0;

                        // After a document change the old options are cleared first so values from
                        // another document do not remain.
                        if (DocVeranderd && !(doc.IsFamilyDocument))
                        {
                            cboxFilt1.Items.Clear();
                            cboxFilt2.Items.Clear();
                        }

                        Autodesk.Revit.DB.FilteredElementCollector viewscollector = null;

                        viewscollector = ViewCommon.ViewsCollectorInPhase(doc);

                        if (viewscollector.Count() > 0)
                        {
                            foreach (Autodesk.Revit.DB.Parameter parameter in organisationgroup)
                            {
                                // When a single slot is requested, the loop stops as soon as the
                                // counter has passed that slot.
                                if (indx != 0 && cntr > indx)
                                {
                                    break;
                                }

                                string optionsstring = string.Empty;
                                Autodesk.Revit.DB.BuiltInParameter bip = Autodesk.Revit.DB.BuiltInParameter.INVALID;

                                if (parameter is not null)
                                {
                                    // A negative id marks a built-in parameter. It is then read
                                    // through get_Parameter, while shared or project parameters
                                    // are looked up by name.
                                    int bipInt = ZenneZo.Utils.GetIdValue(parameter.Id);

                                    if (bipInt < 0)
                                    {
                                        bip = (Autodesk.Revit.DB.BuiltInParameter)bipInt;
                                    }

                                    optionsstring = parameter.Definition.Name;
                                    // Phase, view type, associated level, family and the two
                                    // prefixed browser level parameters are skipped. The first two
                                    // remaining parameters become slot 1 and slot 2, and a third
                                    // ends the loop.
                                    if (optionsstring != "Phase" && optionsstring != "ViewType" && optionsstring != "Associated Level" && optionsstring != "Family" && optionsstring != NLRS + "PR_project_browser_level1" && optionsstring != NLRS + "PR_project_browser_level2")
                                    {
                                        cntr += 1;

                                        if (indx != 0 && indx != cntr)
                                        {
                                            continue;
                                        }

                                        if (cntr == 1)
                                        {
                                            basecboxFilt = cboxFilt1;
                                        }
                                        else if (cntr == 2)
                                        {
                                            basecboxFilt = cboxFilt2;
                                        }
                                        else
                                        {
                                            break;
                                        }

                                        basecboxFilt.Visibility = showby;

                                        // A slot is rebuilt when a specific slot was asked for,
                                        // when it has no parameter name in its Tag, when the name
                                        // changed, or when it is empty. Otherwise its current
                                        // options and selection stay.
                                        if (indx > 0 || basecboxFilt.Tag is null || basecboxFilt.Tag.ToString() != optionsstring || basecboxFilt.Items.Count <= 0)
                                        {
                                            List<string> options = new List<string>();
                                            int selindx = -1;
                                            basecboxFilt.Tag = optionsstring;
                                            basecboxFilt.Items.Clear();

                                            foreach (Autodesk.Revit.DB.Element item in viewscollector)
                                            {
                                                if (item is Autodesk.Revit.DB.View vw)
                                                {
                                                    // Values come only from non-template views,
                                                    // excluding sheets and drafting views.
                                                    if (!vw.IsTemplate && vw.ViewType is not Autodesk.Revit.DB.ViewType.DrawingSheet and not Autodesk.Revit.DB.ViewType.DraftingView)
                                                    {
                                                        Autodesk.Revit.DB.Parameter param = null;
                                                        if (bip != Autodesk.Revit.DB.BuiltInParameter.INVALID)
                                                        {
                                                            param = vw.get_Parameter(bip);
                                                        }
                                                        else
                                                        {
                                                            param = vw.LookupParameter(optionsstring);
                                                        }

                                                        if (param is not null && param.HasValue)
                                                        {
                                                            string paramval = ViewCommon.GetVeldwaarde(param);
                                                            if (!string.IsNullOrEmpty(paramval))
                                                            {
                                                                // Only distinct, non-empty values are collected. The
                                                                // first one found also inserts the "no filter" entry
                                                                // and resets that slot's parameter and value in
                                                                // ViewLijst. For example, values "B", "A", "B" give
                                                                // [cboxGeenFilter, B, A] before sorting.
                                                                if (options.Count == 0 || options.Contains(paramval) is false)
                                                                {
                                                                    if (options.Count == 0)
                                                                    {
                                                                        options.Add(cboxGeenFilter);

                                                                        switch (cntr)
                                                                        {
                                                                            case 1:
                                                                                {
                                                                                    m_Handler.ViewLijst.Filter1Parameter = parameter;
                                                                                    m_Handler.ViewLijst.Filter1Waarde = string.Empty;
                                                                                    break;
                                                                                }

                                                                            case 2:
                                                                                {
                                                                                    m_Handler.ViewLijst.Filter2Parameter = parameter;
                                                                                    m_Handler.ViewLijst.Filter2Waarde = string.Empty;
                                                                                    break;
                                                                                }
                                                                        }

                                                                        selindx = 0;
                                                                    }

                                                                    options.Add(paramval);
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }

                                            // The options are sorted before display. selindx 0
                                            // then selects the first entry of the sorted list.
                                            options.Sort();

                                            foreach (string item in options)
                                            {
                                                basecboxFilt.Items.Add(item);
                                            }

                                            if (selindx >= 0)
                                            {
                                                basecboxFilt.SelectedIndex = selindx;
                                            }
                                        }
                                    }

                                    if (cntr > 3)
                                    {
                                        break;
                                    }
                                }
                            }

                            // The enabled state follows how many slots were found: one parameter
                            // enables slot 1 only. A disabled slot loses its Tag, its text and its
                            // filter in ViewLijst, so no stale filter stays active.
                            if (indx > 0 || !cboxFilt1.IsEnabled || !cboxFilt2.IsEnabled || DocVeranderd)
                            {
                                cboxFilt1.IsEnabled = cntr > 0;
                                cboxFilt2.IsEnabled = cntr > 1;

                                if (cboxFilt1.IsEnabled is false)
                                {
                                    cboxFilt1.Tag = null;
                                    cboxFilt1.Text = string.Empty;
                                    m_Handler.ViewLijst.Filter1Parameter = null;
                                    m_Handler.ViewLijst.Filter1Waarde = string.Empty;
                                }

                                if (cboxFilt2.IsEnabled is false)
                                {
                                    cboxFilt2.Tag = null;
                                    cboxFilt2.Text = string.Empty;
                                    m_Handler.ViewLijst.Filter2Parameter = null;
                                    m_Handler.ViewLijst.Filter2Waarde = string.Empty;
                                }
                            }

                            // Finally, each combo box stays enabled only when it has options and
                            // shows text. Slot 2 needs more than one option.
                            cboxFilt1.IsEnabled = (cboxFilt1.Items.Count > 0) && (!string.IsNullOrEmpty(cboxFilt1.Text));
                            cboxFilt2.IsEnabled = (cboxFilt2.Items.Count > 1) && (!string.IsNullOrEmpty(cboxFilt2.Text));
                        }
                    }
                }
            }

            Activating = activating;
        }

        /// <summary>
        /// Records which phase was active before a phase change. It is compared with the ids of the
        /// three standard phases, and any other phase counts as a user phase. With no active phase,
        /// the status stays None.
        /// </summary>
        private void btnPhaseToLastStatus()
        {
            LastStatus = LastStatusId.None;

            Autodesk.Revit.DB.ElementId actievefase = m_Handler.ActieveFase;
            if (actievefase != null)
            {
                Autodesk.Revit.DB.ElementId bestaand = ZenneZo.Phases.GetPhaseId("Bestaand", doc);
                Autodesk.Revit.DB.ElementId aangepast = ZenneZo.Phases.GetPhaseId("Aangepast", doc);
                Autodesk.Revit.DB.ElementId nieuw = ZenneZo.Phases.GetPhaseId("Nieuw", doc);

                if (actievefase == bestaand)
                {
                    LastStatus = LastStatusId.rbBestaandActive;
                }
                else if (actievefase == aangepast)
                {
                    LastStatus = LastStatusId.rbAangepastActive;
                }
                else if (actievefase == nieuw)
                {
                    LastStatus = LastStatusId.rbNieuwActive;
                }
                else
                {
                    LastStatus = LastStatusId.rbUserActive;
                }
            }
        }

        /// <summary>
        /// Shared handler for the generated phase buttons; the button's Tag holds the phase name.
        /// The old status is recorded first, then the active phase and the dialog phase are set,
        /// the view list is marked for a rebuild, and the current view mode is shown again.
        /// </summary>
        private void rbCommonPhase_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!CancelMouseUp)
            {
                btnPhaseToLastStatus();

                System.Windows.Controls.RadioButton? rbCommon = sender as System.Windows.Controls.RadioButton;
                if (rbCommon is not null)
                {
                    Autodesk.Revit.DB.ElementId pfase = ZenneZo.Phases.GetPhaseId(rbCommon.Tag.ToString(), doc);
                    if (pfase is not null)
                    {
                        m_Handler.ActieveFase = pfase;
                        m_Handler.DialogFase = m_Handler.ActieveFase;

                        VerversLijst = true;
                        WisselViewIndx = false;
                        if (m_Handler.ViewLijst is not null)
                        {
                            m_Handler.ViewLijst.ViewLijstWisseling = true;
                        }
                        SwitchView();
                    }
                }
            }

            // CancelMouseUp is cleared on every click, including a skipped one, so only the click
            // that directly follows a right-click is suppressed.
            CancelMouseUp = false;
        }

        /// <summary>
        /// Same steps as the shared phase handler, with the phase name fixed to "Bestaand". Nothing
        /// changes when that phase does not exist in the document.
        /// </summary>
        private void rbBestaand_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!CancelMouseUp)
            {
                btnPhaseToLastStatus();
                Autodesk.Revit.DB.ElementId pfase = ZenneZo.Phases.GetPhaseId("Bestaand", doc);
                if (pfase is not null)
                {
                    m_Handler.ActieveFase = pfase;
                    m_Handler.DialogFase = m_Handler.ActieveFase;

                    VerversLijst = true;
                    WisselViewIndx = false;
                    if (m_Handler.ViewLijst is not null)
                    {
                        m_Handler.ViewLijst.ViewLijstWisseling = true;
                    }
                    SwitchView();
                }
            }

            CancelMouseUp = false;
        }

        private void rbBestaand_MouseRightButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Right-click on a fixed phase button opens the same phases context menu as the
            // generated buttons.
            lbPhases_MouseRightButtonUp(sender, e);
        }

        /// <summary>
        /// Same steps with the phase name fixed to "Aangepast".
        /// </summary>
        private void rbAangepast_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!CancelMouseUp)
            {
                btnPhaseToLastStatus();
                Autodesk.Revit.DB.ElementId pfase = ZenneZo.Phases.GetPhaseId("Aangepast", doc);
                if (pfase is not null)
                {
                    m_Handler.ActieveFase = pfase;
                    m_Handler.DialogFase = m_Handler.ActieveFase;

                    VerversLijst = true;
                    WisselViewIndx = false;
                    if (m_Handler.ViewLijst is not null)
                    {
                        m_Handler.ViewLijst.ViewLijstWisseling = true;
                    }
                    SwitchView();
                }
            }

            CancelMouseUp = false;
        }

        private void rbAangepast_MouseRightButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            lbPhases_MouseRightButtonUp(sender, e);
        }

        /// <summary>
        /// Same steps with the phase name fixed to "Nieuw".
        /// </summary>
        private void rbNieuw_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!CancelMouseUp)
            {
                btnPhaseToLastStatus();
                Autodesk.Revit.DB.ElementId pfase = ZenneZo.Phases.GetPhaseId("Nieuw", doc);
                if (pfase is not null)
                {
                    m_Handler.ActieveFase = pfase;
                    m_Handler.DialogFase = m_Handler.ActieveFase;

                    VerversLijst = true;
                    WisselViewIndx = false;
                    if (m_Handler.ViewLijst is not null)
                    {
                        m_Handler.ViewLijst.ViewLijstWisseling = true;
                    }
                    SwitchView();
                }
            }

            CancelMouseUp = false;
        }

        private void rbNieuw_MouseRightButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            lbPhases_MouseRightButtonUp(sender, e);
        }

        private void cbWerkblad_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!CancelMouseUp)
            {
                // The status is taken from the handler before the new checkbox value is stored, so
                // it records the worksheet mode as it was before this click.
                if (m_Handler.WerkbladMode)
                {
                    LastStatus = LastStatusId.cbWerkbladAan;
                }
                else
                {
                    LastStatus = LastStatusId.cbWerkbladUit;
                }

                // The new mode comes from the checkbox. The view list is then marked for a rebuild
                // and the view is shown again, as with a phase change.
                m_Handler.WerkbladMode = (bool)cbWerkblad.IsChecked;

                VerversLijst = true;
                WisselViewIndx = false;
                if (m_Handler.ViewLijst is not null)
                {
                    m_Handler.ViewLijst.ViewLijstWisseling = true;
                }
                SwitchView();
            }

            CancelMouseUp = false;
        }

        /// <summary>
        /// Maps the current view mode to its status. The modes are distinct, so at most one of the
        /// checks matches, and any other mode leaves None.
        /// </summary>
        private void btnViewToLastStatus()
        {
            LastStatus = LastStatusId.None;

            if (currentViewMod == ViewModi.Axon ||
               currentViewMod == ViewModi.Persp)
            {
                LastStatus = LastStatusId.btn3DActive;
            }

            if (currentViewMod == ViewModi.Elev)
            {
                LastStatus = LastStatusId.btnAanzActive;
            }

            if (currentViewMod == ViewModi.Plan)
            {
                LastStatus = LastStatusId.btnPlgrActive;
            }

            if (currentViewMod == ViewModi.Sect)
            {
                LastStatus = LastStatusId.btnDrsnActive;
            }

            if (currentViewMod == ViewModi.Deta)
            {
                LastStatus = LastStatusId.btnDetActive;
            }
        }
    }
}
