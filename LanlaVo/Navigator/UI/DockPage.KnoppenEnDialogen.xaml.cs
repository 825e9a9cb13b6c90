/*
 * Handles the dock page's context-menu items, icon-bar buttons and tab buttons for views, levels,
 * sheets and project settings. Most handlers pick a target in the same way: first the
 * right-clicked index or item (ListIndexRM, _nearestAfdrView), then the current selection. They
 * store that choice on the shared m_Handler, set VerversLijst so the lists are rebuilt, and call
 * MakeRequest with a RequestId; the model change itself happens wherever that request is handled.
 * View deletion first works out which view should be shown afterwards and asks for confirmation in
 * a Revit TaskDialog. Project-phase settings are read from and written to the document as a mode
 * string ("JA", "SLCT" or "NEE") and a list of phase names, each ending in ";".
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.UI;
using ZenneZo;
using Microsoft.Win32;

namespace LanlaVo.Navigator.UI
{
    public partial class DockPage : Page
    {
        #region TreeViewViewsZonderSheets

        /// <summary>
        /// Deletes the view chosen in cboxViewName after confirmation. Before deleting, it picks
        /// the name of a view to show afterwards: the item after the selected one, or the item
        /// before it when the selection is last. For example, with 3 items and index 2 selected,
        /// newSel becomes 1; with index 0 selected, newSel becomes 1.
        /// </summary>
        private void DeleteCboxItem_Click(object sender, RoutedEventArgs e)
        {
            // Stays null unless the placeholder branch below supplies a view; it is passed to
            // DeleteView as the replacement view.
            View pViewVerwijderen = null;

            if (cboxViewName.Items.Count > 0)
            {
                var selIndex = cboxViewName.SelectedIndex;
                var tvitem = cboxViewName.SelectedItem as ComboBoxItem;
                if (tvitem != null && !string.IsNullOrEmpty(tvitem.Content.ToString()))
                {
                    var vernieuwingsView = string.Empty;
                    // With a single item there is no neighbour, so vernieuwingsView stays empty
                    // and the placeholder branch below is tried instead.
                    if (cboxViewName.Items.Count > 1)
                    {
                        var newSel = selIndex;
                        if (newSel < cboxViewName.Items.Count - 1)
                        {
                            newSel++;
                        }
                        else
                        {
                            --newSel;
                        }
                        vernieuwingsView = (cboxViewName.Items[newSel] as ComboBoxItem).Content.ToString();
                    }
                    // The placeholder is only considered when no neighbour name was found, meaning
                    // a single item or a neighbour whose content is blank.
                    if ((string.IsNullOrWhiteSpace(vernieuwingsView)) && m_Handler != null && m_Handler.ViewLijst != null)
                    {
                        // stap 1: open placeholderview removen indien aan de orde;
                        if (m_Handler.ViewLijst.PlaceholderView != null && m_Handler.ViewLijst.PlaceholderView.Id == doc.ActiveView.Id)
                        {
                            // If the placeholder is the view currently open, it is dropped here,
                            // so step 2 finds null and no replacement view is chosen.
                            m_Handler.ViewLijst.PlaceholderView = null;
                        }
                        // stap 2: vernieuwings placeholderview toekennen;
                        View pViewPlaceholder = m_Handler.ViewLijst.PlaceholderView;
                        // IsValidObject guards against a placeholder that no longer exists in the
                        // document.
                        if (pViewPlaceholder != null && pViewPlaceholder.IsValidObject)
                        {
                            vernieuwingsView = pViewPlaceholder.getViewName();
                            // The placeholder supplies both the replacement name and the View
                            // object passed to DeleteView.
                            pViewVerwijderen = pViewPlaceholder;
                        }
                    }
                    string viewnaam = tvitem.Content.ToString();
                    var ttd = new TaskDialog("Verwijder view");
                    ttd.MainInstruction = viewnaam + " wordt verwijderd.";
                    ttd.MainContent = "Verwijderen van een view kan niet ongedaan worden gemaakt. Doorgaan?";
                    ttd.CommonButtons = TaskDialogCommonButtons.Yes | TaskDialogCommonButtons.No;
                    // No is the default button, so accepting the dialog's default choice keeps the
                    // view.
                    ttd.DefaultButton = TaskDialogResult.No;
                    if (ttd.Show() == TaskDialogResult.Yes)
                    {
                        // Passes the combo item's Tag, the replacement name, the placeholder view
                        // (or null) and the displayed view name.
                        DeleteView(tvitem.Tag, vernieuwingsView, pViewVerwijderen, viewnaam);
                    }
                }
            }
            if (e != null)
            {
                e.Handled = true;
            }
            // Set whether or not anything was deleted, including when the combo box is empty.
            CancelMouseUp = true;
        }

        /// <summary>
        /// Deletes a view from the views-without-sheets tree. The right-clicked item
        /// (_nearestAfdrView) takes priority over the tree selection. Family documents are skipped
        /// entirely, and nothing is requested for them.
        /// </summary>
        private void DeleteView_Click(object sender, RoutedEventArgs e)
        {
            if (TreeViewViewsZonderSheets.SelectedItem != null || _nearestAfdrView != null)
            {
                if (!IsFamilyDocument(doc))
                {
                    bool done = false;
                    var tvitem = new TreeViewItem();
                    tvitem = _nearestAfdrView; // eerst de nähste, rechts aangeklikte, anders de geselecteerde
                    if (tvitem == null)
                    {
                        tvitem = TreeViewViewsZonderSheets.SelectedItem as TreeViewItem;
                    }
                    // Top-level items of the tree are excluded; only items nested under another
                    // node can be deleted.
                    if (tvitem != null && tvitem.Parent != TreeViewViewsZonderSheets)
                    {
                        View pViewVerwijderen = null;
                        // The tooltip is the fallback name when the Tag is not a ViewTagRecord; in
                        // that case pViewVerwijderen stays null and viewtitle stays empty.
                        var viewnaam = tvitem.ToolTip.ToString();
                        var viewtitle = string.Empty;
                        var tag = tvitem.Tag as ViewTag.ViewTagRecord;
                        if (tag != null)
                        {
                            pViewVerwijderen = tag.View;
                            viewnaam = tag.ViewName;
                            viewtitle = tag.ViewTitle;
                        }
                        string vernieuwingsViewNaam = string.Empty;
                        string vernieuwingsViewTitel = string.Empty;
                        View pVernieuwingsView = null;
                        // Compared by title: when the view being deleted is not the active one,
                        // the active view is kept as the view to show afterwards. Without a tag,
                        // viewtitle is empty, so this branch is taken whenever the active view has
                        // a non-empty title.
                        if (doc.ActiveView.Title != viewtitle)  // niet verwijderen; maar het hiernaast vermelde viewnaam vernieuwen
                        {
                            vernieuwingsViewNaam = doc.ActiveView.getViewName();
                            vernieuwingsViewTitel = doc.ActiveView.Title;
                            pVernieuwingsView = doc.ActiveView;
                        }
                        else if (m_Handler != null && m_Handler.ViewLijst != null)
                        {
                            // Deleting the active view: the view list is asked for an open
                            // placeholder view, given the view being deleted. A null result leaves
                            // the replacement name and title empty.
                            pVernieuwingsView = m_Handler.ViewLijst.GetOpenPlaceHolderView(doc, pViewVerwijderen);
                            if (pVernieuwingsView != null)
                            {
                                vernieuwingsViewNaam = pVernieuwingsView.getViewName();
                                vernieuwingsViewTitel = pVernieuwingsView.Title;
                            }
                        }

                        var ttd = new TaskDialog("Verwijder view");
                        ttd.MainInstruction = viewnaam + " wordt verwijderd.";
                        ttd.MainContent = "Verwijderen van een view kan niet ongedaan worden gemaakt. Doorgaan?";
                        ttd.CommonButtons = TaskDialogCommonButtons.Yes | TaskDialogCommonButtons.No;
                        ttd.DefaultButton = TaskDialogResult.No;
                        if (ttd.Show() == TaskDialogResult.Yes)
                        {
                            // Unlike the combo-box path, an empty string is passed as the last
                            // argument.
                            DeleteView(tvitem.Tag, vernieuwingsViewNaam, pVernieuwingsView, string.Empty);
                            done = true;
                        }
                    }
                    // Reached when the user answers No or when no valid nested item was found; a
                    // request with RequestId.None is still made.
                    if (!done)
                    {
                        MakeRequest(RequestId.None);
                    }
                }
            }
            if (e != null)
            {
                e.Handled = true;
            }
            // Both flags are cleared on every path. The combo-box delete does the opposite and
            // sets CancelMouseUp to true.
            Activating = false;
            CancelMouseUp = false;
        }

        #endregion

        #region cboxViewName

        /// <summary>
        /// Opens the sheet that holds the view selected in cboxViewName. It resolves the View and
        /// reads its sheet number. It then finds the sheet record with that number, stores it as
        /// the active sheet, switches to the sheets tab and requests ToonAfdrukblad.
        /// </summary>
        private void OpenAfdrukCboxItem_Click(object sender, RoutedEventArgs e)
        {
            if (cboxViewName.Items != null && cboxViewName.Items.Count > 0)
            {
                View pView = null;
                var selIndex = cboxViewName.SelectedIndex;
                var tvitem = cboxViewName.SelectedItem as ComboBoxItem;
                if (tvitem != null && !string.IsNullOrEmpty(tvitem.Content.ToString()))
                {
                    var tag = tvitem.Tag as ViewTag.ViewTagRecord;
                    if (tag != null)
                    {
                        pView = tag.View;
                    }
                    // Fallback when the tag holds no View: all views are scanned.
                    if (pView == null)
                    {
                        string viewtitle = string.Empty;
                        if (tag != null)
                        {
                            viewtitle = tag.ViewTitle;
                        }
                        string viewnaam = tvitem.Content.ToString();
                        var planViewCollector = new FilteredElementCollector(doc).OfClass(typeof(View));
                        foreach (View planview in planViewCollector)
                        {
                            if (!planview.IsTemplate)
                            {
                                var viewTitleOcc = planview.Title;
                                var r = ViewCommon.GetPlanViewNameComboBox(planview);
                                // Template views are skipped. The first non-template view wins if
                                // its title equals the tag's title or its combo-box name equals
                                // the item text. The title test needs a non-empty title, so
                                // without a tag only the name can match.
                                if ((!string.IsNullOrEmpty(viewtitle) && viewtitle == viewTitleOcc) || r == viewnaam)
                                {
                                    pView = planview;
                                    break;
                                }
                            }
                        }
                    }
                }
                if (pView != null)
                {
                    // Set as soon as a view is found, even when it turns out not to be on any
                    // sheet.
                    m_Handler.ActieveView = pView;
                    var sheetnrparam = pView.get_Parameter(BuiltInParameter.VIEWPORT_SHEET_NUMBER);
                    // Without a sheet number value nothing more happens: no tab switch and no
                    // request.
                    if (sheetnrparam.HasValue)
                    {
                        var sherNr = sheetnrparam.AsString();
                        // DoGetHandlers is called before m_Handler.SheetLijst is read and
                        // refreshed.
                        DoGetHandlers();
                        SheetCommon sheetlijst = m_Handler.SheetLijst;
                        // Sheets are re-read from the document so the record index below matches
                        // the current sheet list.
                        sheetlijst.ReadSheets(doc);
                        bool gevonden = false;
                        // Counts each record's position in Sheets; when the third record matches,
                        // ActieveAfdrukIndx becomes 2.
                        var indx = 0;
                        if (sheetlijst != null && sheetlijst.Sheets.Count > 0)
                        {
                            foreach (SheetCommon.SheetRecord sh in sheetlijst.Sheets)
                            {
                                // Exact string comparison; the first record with the same number
                                // wins.
                                if (sh.SheetNumber == sherNr)
                                {
                                    m_Handler.ActieveAfdruk = sh.ViewSheet;
                                    m_Handler.ActieveAfdrukNaam = sh.SheetName;
                                    m_Handler.ActieveAfdrukNr = sh.SheetNumber;
                                    m_Handler.ActieveAfdrukIndx = indx;
                                    VerversLijst = true;
                                    gevonden = true;
                                    break;
                                }
                                indx++;
                            }
                            // The tab switch and request only happen when a matching sheet record
                            // was found.
                            if (gevonden)
                            {
                                tabitemAfdrukken.IsSelected = true;
                                m_TabbladStatus = Tabbladstatus.Afdrukbladen;
                                MakeRequest(RequestId.ToonAfdrukblad);
                            }
                        }
                    }
                }
            }
            if (e != null)
            {
                e.Handled = true;
            }
            CancelMouseUp = true;
        }

        /// <summary>
        /// Marks the event handled and sets CancelMouseUp and m_VerversProjInfo; no request is made
        /// here.
        /// </summary>
        private void RenameCboxItem_Click(object sender, RoutedEventArgs e)
        {
            var ivs = ListIndexRM;
            if (e != null)
            {
                e.Handled = true;
            }
            CancelMouseUp = true;
            m_VerversProjInfo = true;
        }
        #endregion

        #region ListBoxBouwlagen
        /// <summary>
        /// Requests deletion of a level. Index resolution is shared by every level menu handler: a
        /// right-click index within bounds is used, otherwise the list selection. The list position
        /// is converted to a level index with ListBoxBouwlagenIndexNaarBouwlaagIndx before it is
        /// stored on m_Handler.
        /// </summary>
        private void DeleteLevel_Click(object sender, RoutedEventArgs e)
        {
            if (ListIndexRM >= 0 || ListBoxBouwlagen.SelectedItem != null)
            {
                // A stale right-click index is rejected; for example, ListIndexRM 7 with 5 items
                // falls back to SelectedIndex. If nothing is selected either, SelectedIndex is -1
                // and that value is converted.
                if (ListIndexRM >= 0 && ListIndexRM < ListBoxBouwlagen.Items.Count)
                {
                    m_Handler.ActieveBouwlaagIndx = ListBoxBouwlagenIndexNaarBouwlaagIndx(ListIndexRM);
                }
                else
                {
                    m_Handler.ActieveBouwlaagIndx = ListBoxBouwlagenIndexNaarBouwlaagIndx(ListBoxBouwlagen.SelectedIndex);
                 }
                VerversLijst = true;
                MakeRequest(RequestId.VerwijderBouwlaag);
                // Reset after the request, so the next action without a fresh right-click uses the
                // selection.
                ListIndexRM = -1;
            }
        }

        /// <summary>
        /// Returns 1 when lbPhases is visible and 0 when it is Hidden or Collapsed.
        /// OpenProjectInstellingenDialoog uses it as the starting value for its "JA" flag.
        /// </summary>
        private int InqProjectFasesDialoogInstelling()
        {
            var result = 0;
            if (lbPhases.Visibility == Visibility.Visible)
            {
                result = 1;
            }
            return result;
        }

        /// <summary>
        /// Updates the stored phase settings when NaamFase is not in the stored selection; if the
        /// name is already present, nothing changes. It reads the mode and the selection; a failed
        /// read leaves either one empty. Mode "JA" leaves both untouched, while "NEE" becomes
        /// "SLCT". The radio buttons are then refreshed from the document.
        /// </summary>
        private void UpdateProjectfaseDialoogInstellingDoorNieuweFaseInActieveView(string NaamFase)
        {
            var insertedInUitgebreid = string.Empty;
            try
            {
                insertedInUitgebreid = SOLRADEXProjectUtils.InqProjectfasesUitgebreid(doc);
            }
            catch (Exception) { }

            var insertedInSelectie = string.Empty;
            try
            {
                insertedInSelectie = SOLRADEXProjectUtils.InqProjectfasesSelectie(doc);
            }
            catch (Exception) { }

            var projFases = Phases.GetPhasesAsStrings(doc);

            if (string.IsNullOrEmpty(insertedInSelectie) || !insertedInSelectie.Contains(NaamFase))
            {
                // The "JA" mode skips all selection changes, but the refresh below still runs.
                if (insertedInUitgebreid != "JA")
                {
                    if (insertedInUitgebreid == "NEE")
                    {
                        // Switching from "NEE" to "SLCT" is written to both the handler and the
                        // document before the selection is built.
                        insertedInUitgebreid = "SLCT";
                        m_Handler.ActiefProjectfasesUitgebreid = insertedInUitgebreid;
                        SOLRADEXProjectUtils.updateProjectfasesUitgebreid(doc, insertedInUitgebreid);
                    }
                    // An empty selection is built from every phase except NaamFase (compared
                    // case-insensitively) and phases whose status is Gesloopt, NIB or Smederij.
                    // For example, phases A, B and C with NaamFase "b" and no excluded status give
                    // "A;C;".
                    if (string.IsNullOrEmpty(insertedInSelectie))
                    {
                        foreach (string s in projFases)
                        {
                            var ph = Phases.PhaseStatus(s);
                            if (s.ToUpper() != NaamFase.ToUpper() && (ph != Phases.PhaseStates.Gesloopt && ph != Phases.PhaseStates.NIB && ph != Phases.PhaseStates.Smederij))
                            {
                                insertedInSelectie = insertedInSelectie + s + ";";
                            }
                        }
                    }
                    else
                    {
                        // The outer test already found no exact NaamFase, so this upper-cased
                        // entry only matches when the stored text holds the name in a different
                        // case, e.g. "FASE;" for "Fase". Only the first occurrence is removed.
                        var eq = NaamFase + ";";
                        eq = eq.ToUpper();
                        if (insertedInSelectie.Contains(eq))
                        {
                            var ips = insertedInSelectie.IndexOf(eq);
                            insertedInSelectie = insertedInSelectie.Remove(ips, eq.Length);
                        }
                    }
                    // Saved to the handler and to the document, so
                    // SchakelProjecfaseDialoogInstelling below reads back the same value.
                    m_Handler.ActiefProjectfasesSelectie = insertedInSelectie;
                    SOLRADEXProjectUtils.updateProjectfasesSelectie(doc, insertedInSelectie);
                }
                SchakelProjecfaseDialoogInstelling();
            }
        }

        /// <summary>
        /// Loads the phase mode and selection from the document into m_Handler and sets the phase
        /// radio buttons. It returns early when the application's document is missing or no longer
        /// valid, and does nothing for families. The validity and family checks use
        /// ApplicationCommand.thisApp.doc, while the values are read through this page's doc.
        /// </summary>
        public void SchakelProjecfaseDialoogInstelling()
        {
            if (ApplicationCommand.thisApp.doc == null || !ApplicationCommand.thisApp.doc.IsValidObject)
            {
                return;
            }
            if (!IsFamilyDocument(ApplicationCommand.thisApp.doc))
            {
                string insertedInUitgebreid = string.Empty;
                try
                {
                    insertedInUitgebreid = SOLRADEXProjectUtils.InqProjectfasesUitgebreid(doc);
                }
                catch (Exception) { }

                var inSelectie = false;
                var inUitgebreid = false;
                // "JA" sets the first radio-button flag and "SLCT" the second. Any other value,
                // including an empty one from a failed read, maps to "NEE".
                if (insertedInUitgebreid == "JA")
                {
                    inSelectie = true;
                }
                else if (insertedInUitgebreid == "SLCT")
                {
                    inUitgebreid = true;
                }

                if (inSelectie)
                {
                    m_Handler.ActiefProjectfasesUitgebreid = "JA";
                }
                else if (inUitgebreid)
                {
                    m_Handler.ActiefProjectfasesUitgebreid = "SLCT";
                }
                else { m_Handler.ActiefProjectfasesUitgebreid = "NEE"; }

                string insertedInSelectie = string.Empty;
                try
                {
                    insertedInSelectie = SOLRADEXProjectUtils.InqProjectfasesSelectie(doc);
                }
                catch (Exception) { }
                // Stored even when empty; a failed read clears any previous selection in the
                // handler.
                m_Handler.ActiefProjectfasesSelectie = insertedInSelectie;

                // The flags and the selection string drive the radio buttons.
                // OpenProjectInstellingenDialoog passes its values in the same order.
                RadioButtonsProjectFases(inSelectie, inUitgebreid, insertedInSelectie);
            }
        }
        
        #endregion

        #region ICONBAR
        /// <summary>
        /// Only the sheets tab changes the starting page of the settings dialog; every other tab
        /// state opens page 0.
        /// </summary>
        private void Configuration_Click(object sender, RoutedEventArgs e)
        {
            var tabbladActief = 0;
            // tabbladActief 0 = "Project fases"
            // tabbladActief 1 = "Conventies"

            // print-besturing Views
            if (m_TabbladStatus == Tabbladstatus.Afdrukbladen)
            {
                tabbladActief = 5; // vanaf 4.2 5 i.v.m. nieuw inserttabblad
                // tabbladActief 2 = "Tekenblad layout";
                // tabbladActief 3 = "Tekenblad namen & nummers";
                // tabbladActief 4 = "Enkelvoudige afdruk";
                // tabbladActief 5 = "Meervoudige afdruk";
            }

            OpenProjectInstellingenDialoog(tabbladActief);
        }
        /// <summary>
        /// Fills a NavInstellingen dialog from the document and from m_Handler, then shows it
        /// modally. On OK, it copies every result back into m_Handler and requests
        /// VastleggenProjectInstellingen. Families only get an information dialog. Any exception
        /// ends the method silently. The mode read is not individually wrapped, so a failure there
        /// means no dialog appears at all.
        /// </summary>
        public void OpenProjectInstellingenDialoog(int def_tabbladactief = 0)
        {
            try
            {
                if (m_Handler != null && doc != null && doc.IsValidObject)
                {
                    if (doc.IsFamilyDocument)
                    {
                        var ttd = new TaskDialog("Project-instellingen");
                        ttd.MainInstruction = "Niet beschikbaar.";
                        ttd.MainContent = "Deze functie is niet beschikbaar in een family.\n\n" +
                            "De SOLRADEX functie NLRS Conversie kan wel gebruikt worden in een family.";
                        ttd.CommonButtons = TaskDialogCommonButtons.Close;
                        ttd.DefaultButton = TaskDialogResult.Close;
                        ttd.Show();
                    }
                    else
                    {
                        // Starts from lbPhases visibility and is forced to true below when the
                        // stored mode is "JA".
                        bool inInsertedFasesDialoog = (InqProjectFasesDialoogInstelling() == 1);
                        bool inUitgebreidFasesDialoog = false;

                        var projInsertedInUitgebreid = SOLRADEXProjectUtils.InqProjectfasesUitgebreid(doc);

                        var projSelectieFases = string.Empty;
                        try
                        {
                            projSelectieFases = SOLRADEXProjectUtils.InqProjectfasesSelectie(doc);
                        }
                        catch (Exception) { }

                        var aInsertedInSelectie = new List<string>();
                        var istr = projSelectieFases;
                        // Collects each entry that ends in ";". For example, "A;B;C" gives [A, B],
                        // since trailing text without ";" is dropped. "A;;B;" gives [A], because
                        // an empty entry makes IndexOf return 0 and stops the loop.
                        int ips = istr.IndexOf(";");
                        while (ips > 0)
                        {
                            aInsertedInSelectie.Add(istr.Substring(0, ips));
                            istr = istr.Remove(0, ips + 1);
                            ips = istr.IndexOf(";");
                        }


                        // "JA" feeds ResultProjectFasesUitgebreid and "SLCT" feeds
                        // ResultProjectFasesSelectie on the dialog.
                        if (projInsertedInUitgebreid == "JA")
                        {
                            inInsertedFasesDialoog = true;
                        }
                        else if (projInsertedInUitgebreid == "SLCT")
                        {
                            inUitgebreidFasesDialoog = true;
                        }

                        var pTabbladActief = def_tabbladactief;
                        // A right-click on the phases forces page 0. The flag is cleared, so the
                        // next open uses the requested page again.
                        if (rechtsklikPhases)
                        {
                            pTabbladActief = 0;
                        }
                        rechtsklikPhases = false;

                        // The Bijwerken flags and the Wijzig texts start as false and empty every
                        // time, so after OK they reflect only this dialog session.
                        var inst = new NavInstellingen()
                        {
                            TabbladActief = pTabbladActief,
                            ResultHoofdlettergebruik = SOLRADEXProjectUtils.InqHoofdLetterGebruik(doc),
                            ResultVoorvoegselDetailsAfdrukblad = SOLRADEXProjectUtils.InqVoorvoegselDetailsAfdrukblad(doc),
                            ResultVoorvoegselSnedenAfdrukblad = SOLRADEXProjectUtils.InqVoorvoegselSnedenAfdrukblad(doc),
                            ResultVoorvoegselAanzichtenAfdrukblad = SOLRADEXProjectUtils.InqVoorvoegselAanzichtenAfdrukblad(doc),
                            ResultVoorvoegselPlattegrondenAfdrukblad = SOLRADEXProjectUtils.InqVoorvoegselPlattegrondenAfdrukblad(doc),
                            SOLRADEXProjectFasesBeschikbaar = SOLRADEXProjectUtils.SOLRADEXStandaardFasesBeschikbaar(doc),
                            ResultProjectFasesSelectie = inUitgebreidFasesDialoog,
                            ResultProjectFasesUitgebreid = inInsertedFasesDialoog,
                            ProjectFases = Phases.GetPhasesAsStrings(doc),
                            FilterProjectFases = aInsertedInSelectie,
                            ResultBestaandeViewsBijwerken = false,
                            ResultBestaandeLevelsBijwerken = false,
                            ResultBestaandeSheetsBijwerken = false,
                            ResultBestaandeRoomsBijwerken = false,
                            ResultBestaandeLosseTekstenBijwerken = false,
                            ResultWijzigLabelKopjes = string.Empty,
                            ResultWijzigTekstKopjes = string.Empty,
                            ResultWijzigMaatlijnKopjes = string.Empty,
                            ToonDialoogAanmakenView = m_Handler.VraagVoorNieuwAanmaak,
                            SynchroniseerSchaalNLRSParameter = m_Handler.SynchroniseerSchaalNLRSParameter,
                            SynchroniseerSchaalNLRSParameterInclLegends = m_Handler.SynchroniseerSchaalNLRSParameterInclLegends,
                            ResultAfdrukbladSchaalAsIndicated = m_Handler.AfdrukbladSchaalAsIndicated,
                            HeaderViewitemsInAfdrukbladen = m_Handler.HeaderViewItemsOpAfdrukblad,
                            GebruikAutodeskRfaBCBObjecten = m_Handler.GebruikAutodeskRfaBCBObjecten,
                            SymboolSchaalFactor = m_Handler.SymboolSchaalFactor,

                            // print-besturing Views
                            ResultOpenLocatieNaAfdrukken = m_Handler.OpenLocatieNaAfdrukken,
                            ResultLocatieAfdrukkenPDF = m_Handler.LocatieAfdrukkenPDF,
                            ResultBestandsnaamAfdrukkenPDF = m_Handler.BestandsnaamAfdrukkenPDF,
                            ResultFilterTekensUitBestandsnaam = m_Handler.BestandsnaamAfdrukTekenFilter,

                            ResultLocatieAfdrukkenDWG = m_Handler.LocatieAfdrukkenDWG,
                            ResultBestandsnaamAfdrukkenDWG = m_Handler.BestandsnaamAfdrukkenDWG,

                            ResultBureauLocatie = m_Handler.BureauLocatie,
                            ApplicationDoc = doc,
                            UiApplication = m_UIApp,
                            Handler = m_Handler
                        };

                        // Nothing is applied unless the dialog returns OK; cancelling leaves
                        // m_Handler unchanged.
                        if (inst.ShowDialog() == System.Windows.Forms.DialogResult.OK && m_Handler != null)
                        {
                            var pProjInsertedInUitgebreidBijl3 = inst.ResultProjectFasesUitgebreid;
                            var pProjInsertedInUitgebreid = inst.ResultProjectFasesSelectie;
                            // If the dialog reports both flags, "JA" wins over "SLCT".
                            if (pProjInsertedInUitgebreidBijl3)
                            {
                                m_Handler.ActiefProjectfasesUitgebreid = "JA";
                            }
                            else if (pProjInsertedInUitgebreid)
                            {
                                m_Handler.ActiefProjectfasesUitgebreid = "SLCT";
                            }
                            else
                            {
                                m_Handler.ActiefProjectfasesUitgebreid = "NEE";
                            }
                            // The selection is rebuilt only in "SLCT" mode with a non-empty
                            // filter; otherwise the previous handler selection is kept. For
                            // example, [A, B] becomes "A;B;", the same format that is parsed
                            // above.
                            if (pProjInsertedInUitgebreid && inst.FilterProjectFases != null
                                && inst.FilterProjectFases.Count > 0)
                            {
                                m_Handler.ActiefProjectfasesSelectie = string.Empty;
                                foreach (string filterP in inst.FilterProjectFases)
                                {
                                    m_Handler.ActiefProjectfasesSelectie = m_Handler.ActiefProjectfasesSelectie + filterP + ";";
                                }
                            }
                            RadioButtonsProjectFases(pProjInsertedInUitgebreidBijl3, pProjInsertedInUitgebreid,
                            m_Handler.ActiefProjectfasesSelectie);

                            var hoofdlettergebruik = inst.ResultHoofdlettergebruik;
                            m_Handler.ActiefHoofdlettergebruik = hoofdlettergebruik;
                            // The bulk-update flags only stay true when a casing choice is
                            // non-empty; an empty choice turns every one of them off.
                            var geldig = !string.IsNullOrEmpty(m_Handler.ActiefHoofdlettergebruik);
                            m_Handler.HoofdlettergebruikViewsBijwerken = inst.ResultBestaandeViewsBijwerken & geldig;
                            m_Handler.HoofdlettergebruikLevelsBijwerken = inst.ResultBestaandeLevelsBijwerken & geldig;
                            m_Handler.HoofdlettergebruikSheetsBijwerken = inst.ResultBestaandeSheetsBijwerken & geldig;
                            m_Handler.HoofdlettergebruikRuimtesBijwerken = inst.ResultBestaandeRoomsBijwerken & geldig;
                            m_Handler.HoofdlettergebruikTextNotesBijwerken = inst.ResultBestaandeLosseTekstenBijwerken & geldig;
                            m_Handler.ResultWijzigLabelKopjes = inst.ResultWijzigLabelKopjes;
                            m_Handler.ResultWijzigTekstKopjes = inst.ResultWijzigTekstKopjes;
                            m_Handler.ResultWijzigMaatlijnKopjes = inst.ResultWijzigMaatlijnKopjes;

                            var Voorvoegsel = inst.ResultVoorvoegselDetailsAfdrukblad;
                            m_Handler.ActiefVoorvoegselDetailsAfdrukblad = Voorvoegsel;
                            Voorvoegsel = inst.ResultVoorvoegselSnedenAfdrukblad;
                            m_Handler.ActiefVoorvoegselSnedenAfdrukblad = Voorvoegsel;
                            Voorvoegsel = inst.ResultVoorvoegselAanzichtenAfdrukblad;
                            m_Handler.ActiefVoorvoegselAanzichtenAfdrukblad = Voorvoegsel;
                            Voorvoegsel = inst.ResultVoorvoegselPlattegrondenAfdrukblad;
                            m_Handler.ActiefVoorvoegselPlattegrondenAfdrukblad = Voorvoegsel;

                            var format = inst.ResultAfdrukbladSchaalAsIndicated;
                            m_Handler.AfdrukbladSchaalAsIndicated = format;

                            // These results are read back from the dialog even though none of them
                            // were set before it was shown.
                            m_Handler.StandaardLetterTypeTekst = inst.ResultLetterTypeTekst;
                            m_Handler.StandaardLetterTypeMaat = inst.ResultLetterTypeMaat;
                            m_Handler.StandaardLetterTypeLabel = inst.ResultLetterTypeLabel;
                            m_Handler.StandaardLetterTypeGrid = inst.ResultLetterTypeGrid;
                            m_Handler.StandaardLetterTypeViewTitel = inst.ResultLetterTypeViewTitel;
                            m_Handler.StandaardLetterTypeOnderhoek = inst.ResultLetterTypeOnderhoek;
                            m_Handler.ImportVanSjabloon = inst.ResultProjectSjabloon;
                            m_Handler.BureauLocatie = inst.ResultBureauLocatie;
                            m_Handler.VraagVoorNieuwAanmaak = inst.ToonDialoogAanmakenView;
                            m_Handler.SynchroniseerSchaalNLRSParameter = inst.SynchroniseerSchaalNLRSParameter;
                            m_Handler.SynchroniseerSchaalNLRSParameterInclLegends = inst.SynchroniseerSchaalNLRSParameterInclLegends;

                            m_Handler.HeaderViewItemsOpAfdrukblad = inst.HeaderViewitemsInAfdrukbladen;
                             m_Handler.GebruikAutodeskRfaBCBObjecten = inst.GebruikAutodeskRfaBCBObjecten;
                            m_Handler.SymboolSchaalFactor = inst.SymboolSchaalFactor;

                            // print-besturing Views
                            m_Handler.OpenLocatieNaAfdrukken = inst.ResultOpenLocatieNaAfdrukken;
                            m_Handler.LocatieAfdrukkenPDF = inst.ResultLocatieAfdrukkenPDF;
                            m_Handler.BestandsnaamAfdrukkenPDF = inst.ResultBestandsnaamAfdrukkenPDF;
                            m_Handler.BestandsnaamAfdrukTekenFilter = inst.ResultFilterTekensUitBestandsnaam;
                             m_Handler.LocatieAfdrukkenDWG = inst.ResultLocatieAfdrukkenDWG;
                            m_Handler.BestandsnaamAfdrukkenDWG = inst.ResultBestandsnaamAfdrukkenDWG;
 
                            m_Handler.ConvertNLRS = inst.ResultConvertNLRS;

                            var projTextStyles = !string.IsNullOrEmpty(m_Handler.StandaardLetterTypeTekst)
                             || !string.IsNullOrEmpty(m_Handler.StandaardLetterTypeMaat)
                             || !string.IsNullOrEmpty(m_Handler.StandaardLetterTypeLabel)
                             || !string.IsNullOrEmpty(m_Handler.StandaardLetterTypeGrid)
                             || !string.IsNullOrEmpty(m_Handler.StandaardLetterTypeViewTitel)
                             || !string.IsNullOrEmpty(m_Handler.StandaardLetterTypeOnderhoek);

                            m_Handler.ImportSOLRADEXSjabloon = inst.ImportSOLRADEXSjabloon;

                            // The settings are only held in m_Handler up to this point; this
                            // request is the step that follows them.
                            MakeRequest(RequestId.VastleggenProjectInstellingen);
                        }
                    }
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Confirms and then requests the family conversion. The famdoc argument is only used when
        /// the page has no document yet. After Yes, ConvertNLRS is set before
        /// RequestId.NLRSConversie is made. Exceptions are swallowed.
        /// </summary>
        public void StartASDNLRSConversie(Document famdoc)
        {
            try
            {
                // An existing doc is kept even if famdoc is a different document.
                if (doc == null && famdoc != null && famdoc.IsValidObject)
                {
                    doc = famdoc;
                }
                if (m_Handler != null && doc != null && doc.IsValidObject)
                {
                    var ttd = new TaskDialog("NLRS Conversie");
                    ttd.MainInstruction = "Conversie Families naar NLRS.";
                    ttd.MainContent = "Deze functie controleert en repareert Families m.b.t. de parameters en de namen" +
                        " van de Families overeenkomstig de specificaties van de NLRS " + Utils.NLRSVersienummer() + "\n\n" +
                        "De gehele verwerking kan via het Revit commando 'Ongedaan maken' in één stap teruggezet worden.\n\nDoorgaan?";
                    ttd.CommonButtons = TaskDialogCommonButtons.Yes | TaskDialogCommonButtons.No;
                    ttd.DefaultButton = TaskDialogResult.No;
                    if (ttd.Show() == TaskDialogResult.Yes)
                    {
                        m_Handler.ConvertNLRS = true;
                        MakeRequest(RequestId.NLRSConversie);
                    }
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Same pattern as the conversion above: it adopts famdoc only when no document is set and
        /// confirms with No as the default. It requests UpgradeProjectFamilies without setting any
        /// handler flag. Exceptions are swallowed.
        /// </summary>
        public void StartParameterstructuurVerbeteren(Document famdoc)
        {
            try
            {
                if (doc == null && famdoc != null && famdoc.IsValidObject)
                {
                    doc = famdoc;
                }
                if (m_Handler != null && doc != null && doc.IsValidObject)
                {
                    var ttd = new TaskDialog("Parameterstructuur verbetering");
                    ttd.MainInstruction = "Verbeteren van de parameters in Families.";
                    ttd.MainContent = 
                        "Deze functie loopt alle parameters van alle Loadable Families in die project door en zorgt voor een consistente structuur van de parameternamen.\n\n" +
                        "Shared Parameters, waaronder de NLRS parameters, worden niet aangepast.\n\n" +
                        "De gehele verwerking kan via het Revit commando 'Ongedaan maken' in één stap teruggezet worden.\n\nDoorgaan?";
                    ttd.CommonButtons = TaskDialogCommonButtons.Yes | TaskDialogCommonButtons.No;
                    ttd.DefaultButton = TaskDialogResult.No;
                    if (ttd.Show() == TaskDialogResult.Yes)
                    {
                        MakeRequest(RequestId.UpgradeProjectFamilies);
                    }
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Needs no target item; it requests the sheet browser organisation dialog and clears the
        /// right-click index.
        /// </summary>
        private void BrowserOrganisationSheets_Click(object sender, RoutedEventArgs e)
        {
            VerversLijst = true;
            MakeRequest(RequestId.DialogBrowserOrganisationSheets);
            ListIndexRM = -1;
        }

        /// <summary>
        /// Renames a level. After choosing the level index the same way as DeleteLevel_Click, it
        /// opens RenameLevelForm prefilled with m_Handler.ActieveBouwlaag. That name is read only
        /// after ActieveBouwlaagIndx has been set.
        /// </summary>
        private void RenameLevel_Click(object sender, RoutedEventArgs e)
        {
            if (ListIndexRM >= 0 || ListBoxBouwlagen.SelectedItem != null)
            {
                if (ListIndexRM >= 0 && ListIndexRM < ListBoxBouwlagen.Items.Count)
                {
                    m_Handler.ActieveBouwlaagIndx = ListBoxBouwlagenIndexNaarBouwlaagIndx(ListIndexRM);
                }
                else
                {
                    m_Handler.ActieveBouwlaagIndx = ListBoxBouwlagenIndexNaarBouwlaagIndx(ListBoxBouwlagen.SelectedIndex);
                }
                string newName = string.Empty;

                var form = new RenameLevelForm
                {
                    PreviousName = m_Handler.ActieveBouwlaag,
                    NewName = m_Handler.ActieveBouwlaag
                };
                form.ShowDialog();
                // The dialog result is not checked; the returned NewName decides on its own
                // whether a rename happens.
                newName = form.NewName;

                // An empty name or an unchanged one (e.g. "Level 1" to "Level 1") makes no
                // request; ListIndexRM is still reset.
                if (!string.IsNullOrEmpty(newName) && newName != m_Handler.ActieveBouwlaag)
                {
                    m_Handler.NieuweBouwlaagNaam = newName;
                    VerversLijst = true;
                    MakeRequest(RequestId.WijzigBouwlaagNaam);
                }
                ListIndexRM = -1;
            }
        }

        /// <summary>
        /// Records which level item the pointer is over and clears both mouse flags. IndexOf
        /// returns -1 when sender is not itself an entry of Items.
        /// </summary>
        private void OnMouseEnterBouwlaagItem(object sender, MouseEventArgs e)
        {
            MouseListBoxItemIndex = ListBoxBouwlagen.Items.IndexOf(sender);
            CancelMouseUp = false;
            Activating = false;
        }

        /// <summary>
        /// Requests a new level above the chosen one, using the same index resolution and reset as
        /// DeleteLevel_Click.
        /// </summary>
        private void InsertLevelAbove_Click(object sender, RoutedEventArgs e)
        {
            if (ListIndexRM >= 0 || ListBoxBouwlagen.SelectedItem != null)
            {
                if (ListIndexRM >= 0 && ListIndexRM < ListBoxBouwlagen.Items.Count)
                {
                    m_Handler.ActieveBouwlaagIndx = ListBoxBouwlagenIndexNaarBouwlaagIndx(ListIndexRM);
                }
                else
                {
                    m_Handler.ActieveBouwlaagIndx = ListBoxBouwlagenIndexNaarBouwlaagIndx(ListBoxBouwlagen.SelectedIndex);
                }
                VerversLijst = true;
                MakeRequest(RequestId.CreateBouwlaag);
                ListIndexRM = -1;
            }
        }

        /// <summary>
        /// Same as the insert-above handler, but requests CreateBouwlaagOnder.
        /// </summary>
        private void InsertLevelUnder_Click(object sender, RoutedEventArgs e)
        {
            if (ListIndexRM >= 0 || ListBoxBouwlagen.SelectedItem != null)
            {
                if (ListIndexRM >= 0 && ListIndexRM < ListBoxBouwlagen.Items.Count)
                {
                    m_Handler.ActieveBouwlaagIndx = ListBoxBouwlagenIndexNaarBouwlaagIndx(ListIndexRM);
                }
                else
                {
                    m_Handler.ActieveBouwlaagIndx = ListBoxBouwlagenIndexNaarBouwlaagIndx(ListBoxBouwlagen.SelectedIndex);
                }
                VerversLijst = true;
                MakeRequest(RequestId.CreateBouwlaagOnder);
                ListIndexRM = -1;
            }
        }

        /// <summary>
        /// Requests a perspective of the chosen level's plan. Unlike the other level actions, it
        /// does not set VerversLijst.
        /// </summary>
        private void ShowPerspective_Click(object sender, RoutedEventArgs e)
        {
            if (ListIndexRM >= 0 || ListBoxBouwlagen.SelectedItem != null)
            {
                if (ListIndexRM >= 0 && ListIndexRM < ListBoxBouwlagen.Items.Count)
                {
                    m_Handler.ActieveBouwlaagIndx = ListBoxBouwlagenIndexNaarBouwlaagIndx(ListIndexRM);
                }
                else
                {
                    m_Handler.ActieveBouwlaagIndx = ListBoxBouwlagenIndexNaarBouwlaagIndx(ListBoxBouwlagen.SelectedIndex);
                }
                MakeRequest(RequestId.ToonPlattegrondPerspectief);
                ListIndexRM = -1;
            }
        }

        #endregion

        #region tabitems

        /// <summary>
        /// Tab buttons set the tab state, mark the lists for rebuilding and call WakeUp. They do
        /// nothing while Activating is true. The views tab is the only one still allowed in a
        /// family document or without a document.
        /// </summary>
        private void btnViews_Click(object sender, RoutedEventArgs e)
        {
            if (Activating) { return; }
            if (e != null)
            {
                e.Handled = true;
            }
            m_TabbladStatus = Tabbladstatus.Views;
            VerversLijst = true;
            WakeUp(false, false, false);
        }

        private void btnTabellen_Click(object sender, RoutedEventArgs e)
        {
            // Tabellen, Groepen, Afdrukbladen and Families all need a loaded project document.
            if (Activating || doc == null || doc.IsFamilyDocument) { return; }
            if (e != null)
            {
                e.Handled = true;
            }
            m_TabbladStatus = Tabbladstatus.Tabellen;
            VerversLijst = true;
            WakeUp(false, false, false);
        }

        private void btnGroepen_Click(object sender, RoutedEventArgs e)
        {
            if (Activating || doc == null || doc.IsFamilyDocument) { return; }
            if (e != null)
            {
                e.Handled = true;
            }
            m_TabbladStatus = Tabbladstatus.Groepen;
            VerversLijst = true;
            WakeUp(false, false, false);
        }

        private void btnAfdrukbladen_Click(object sender, RoutedEventArgs e)
        {
            if (Activating || doc == null || doc.IsFamilyDocument) { return; }
            if (e != null)
            {
                e.Handled = true;
            }
            m_TabbladStatus = Tabbladstatus.Afdrukbladen;
            VerversLijst = true;
            WakeUp(false, false, false);
        }

        private void btnFamilies_Click(object sender, RoutedEventArgs e)
        {
            if (Activating || doc == null || doc.IsFamilyDocument) { return; }
            if (e != null)
            {
                e.Handled = true;
            }
            // Only the family list for the active 2D or 3D sub-tab is emptied before the refresh;
            // the other list keeps its items.
            if (FamiliesActiveTabIs2D)
            {
                ListBoxFamilies2D.Items.Clear();
            }
            else
            {
                ListBoxFamilies.Items.Clear();
            }
            m_TabbladStatus = Tabbladstatus.Families;
            VerversLijst = true;
            WakeUp(false, false, false);
        }
        #endregion

        #region Rechtsklik op tabitems

        private void TabItemViews_MouseUp(object sender, MouseButtonEventArgs e)
        {
        }

        private void TabItemTabellen_MouseUp(object sender, MouseButtonEventArgs e)
        {
        }

        private void TabItemAfdrukbladen_MouseUp(object sender, MouseButtonEventArgs e)
        {
        }

        private void TabItemFamilies_MouseUp(object sender, MouseButtonEventArgs e)
        {
        }

        private void TabItemGroups_MouseUp(object sender, MouseButtonEventArgs e)
        {
        }

        private void TabitemGroups_MouseDown(object sender, MouseButtonEventArgs e)
        {

        }

        #endregion
    }
}
