/*
 * A WPF user control that lists the layers of the shell held in BasisKeuzes.GeselecteerdeSchil in
 * a read-only DataGrid and shows its Rc value and thickness. ververs rebuilds the grid from the
 * shell's list data and is called after every change. The grid's SelectionChanged handler records
 * the chosen row in m_lvDataRec, VolgNrSelectie and m_GeselecteerdeSchil. The up/down buttons,
 * Delete and double-click edits read those fields, so they act only on the row the handler last
 * recorded. Edits happen through modal dialogs opened by double-clicking a cell, because
 * BeginningEdit always cancels in-place editing.
 */
using CYMELIA;
using DBB.Resultaat;
using LorsaLin;
using DhObject;
using LantaLio;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace DalleNex
{
    /// <summary>
    /// Interaction logic for DataGridSchilOpbouw.xaml
    /// </summary>
    public partial class DataGridSchilOpbouw : UserControl
    {
        /// <summary>
        /// Static, so this re-entrancy guard is shared by every instance of the control, not just
        /// this grid.
        /// </summary>
        static bool m_BenAlbezigMetSelectionChange = false;

        /// <summary>
        /// VolgNr of the selected row, or -1 with no selection; the core toggle uses VolgNrSelectie
        /// - 1 as a character index into the shell's RevitCore string.
        /// </summary>
        int VolgNrSelectie = -1;
        /// <summary>
        /// Row last recorded by the SelectionChanged handler; ververs derives the index to reselect
        /// from its VolgNr, and the button handlers compare against it.
        /// </summary>
        Opbouw_ListViewData m_lvDataRec = null;
        List<Opbouw_ListViewData> lvData = null;
        /// <summary>
        /// Totals for the shell, read by ververs to fill the Rc and thickness labels.
        /// </summary>
        Opbouw_ListViewResultaat lvResultaat = null;
        /// <summary>
        /// SchilInstantie of the selected row, used to build the OpbouwTak parent and to look up
        /// the items edited by double-click.
        /// </summary>
        DhInstantie m_GeselecteerdeSchil = null;

        /// <summary>
        /// Raised after each handled selection change, with this control as sender and the grid's
        /// original event args.
        /// </summary>
        public event SelectionChangedEventHandler OnAndereSchilGeselecteerdEvent;
        /// <summary>
        /// Static and set to true only while ververs rebinds the grid, so code elsewhere can tell
        /// that property changes come from rebuilding rather than from the user.
        /// </summary>
        public static bool evenGeenControllerInstantieVeranderdUitvoeren;

        public DataGridSchilOpbouw()
        {
            InitializeComponent();

            // Event handlers are attached once here; the buttons start disabled because no row is
            // recorded yet.
            if (ToevOmhOml != null)
            {
                ToevOmhOml.OnBtnUpEvent += OnBtnUpEventOmhoogOmlaag; // registreert een funtie voor gebruik later
                ToevOmhOml.OnBtnDownEvent += OnBtnDownEventOmhoogOmlaag; // registreert een funtie voor gebruik later
            }

            EnableDisableKnoppenOmhoogOmlaag();
        }

        private void OnBtnUpEventOmhoogOmlaag(object sender, EventArgs e)
        {
            EnableDisableKnoppenOmhoogOmlaag();// zet knopjes in toest omhoog/omlaag goed

            // The grid's current selection is used here; the move happens only if it is still the
            // row recorded in m_lvDataRec.
            LantaLio.Opbouw_ListViewData lvDataRec = (LantaLio.Opbouw_ListViewData)dataGridSchillen.SelectedItem; // wijst waardes aan de variabelen toe        

            if (lvDataRec == null)
                return;

            // The grid is rebuilt only when VerplaatsNaarBuiten reports that the layer actually
            // moved; a refused move leaves the grid unchanged.
            if ((lvDataRec.VolgNr == m_lvDataRec.VolgNr) && (BasisKeuzes.GeselecteerdeSchil.VerplaatsNaarBuiten(lvDataRec.SchilInstantie) == true))
                ververs();

        }

        private void OnBtnDownEventOmhoogOmlaag(object sender, EventArgs e)
        {
            EnableDisableKnoppenOmhoogOmlaag();// zet knopjes in toest omhoog/omlaag goed

            LantaLio.Opbouw_ListViewData lvDataRec = (LantaLio.Opbouw_ListViewData)dataGridSchillen.SelectedItem; // wijst waardes aan de variabelen toe        

            if (lvDataRec == null)
                return;

            // Same as the up handler, but the layer moves with VerplaatsNaarBinnen.
            if ((lvDataRec.VolgNr == m_lvDataRec.VolgNr) && (BasisKeuzes.GeselecteerdeSchil.VerplaatsNaarBinnen(lvDataRec.SchilInstantie) == true))
                ververs();

        }

        /// <summary>
        /// Zet knopjes omhoog/omlaag op bruikbaar/onbruikbaar
        /// </summary>
        private void EnableDisableKnoppenOmhoogOmlaag()
        {
            int iAantalSchillen = 0;
            if (dataGridSchillen != null && dataGridSchillen.Items != null)
                iAantalSchillen = dataGridSchillen.Items.Count;

            // Both buttons are disabled when no row is recorded, no data has been loaded, or the
            // grid has at most one row, since nothing can move.
            if (m_lvDataRec == null || lvData == null || iAantalSchillen <= 1)
            {
                ToevOmhOml.BtnDownEnable(false);
                ToevOmhOml.BtnUpEnable(false);
            }
            else
            {
                int iIndexLaatsteItem = iAantalSchillen - 1; // -1 wegens indexering vanaf 0
                int iIndexGeselecteerdeRegel = dataGridSchillen.SelectedIndex;

                // The first row can only move down.
                if (iIndexGeselecteerdeRegel == 0) // eerste item   
                {
                    ToevOmhOml.BtnDownEnable(true);
                    ToevOmhOml.BtnUpEnable(false);
                }
                else
                {
                    // The comparison is against iIndexLaatsteItem, which is already Count - 1:
                    // with 4 rows it is 3, so selected index 2 enables only up, while index 3 (and
                    // -1) falls to the branch that enables both.
                    if (iIndexGeselecteerdeRegel + 1 == iIndexLaatsteItem)//laatste item
                    {
                        ToevOmhOml.BtnDownEnable(false);
                        ToevOmhOml.BtnUpEnable(true);
                    }
                    else
                    {
                        ToevOmhOml.BtnDownEnable(true);
                        ToevOmhOml.BtnUpEnable(true);
                    }
                }
            }
        }

        private void MaakControlsOnZichtbaarIndienGewenst()
        {
            // The last column and the up/down control are shown only when the shell allows full
            // editing; Hidden keeps their layout space, unlike Collapsed.
            bool magIkSchilVolledigAanpassen = BasisKeuzes.GeselecteerdeSchil.MagIkSchilVolledigAanpassen();

            int iLAatsteCol = dataGridSchillen.Columns.Count - 1;
            dataGridSchillen.Columns[iLAatsteCol].Visibility = magIkSchilVolledigAanpassen ? Visibility.Visible : Visibility.Hidden;

            ToevOmhOml.Visibility = magIkSchilVolledigAanpassen ? Visibility.Visible : Visibility.Hidden;
        }

        private void dataGridSchillen_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The grid is rebuilt each time the control becomes visible, so it reflects changes
            // made to the shell while it was hidden.
            if ((bool)e.NewValue)
            {
                ververs();
                MaakControlsOnZichtbaarIndienGewenst();
            }
        }

        public string GeefSchilNaam()
        {
            if (BasisKeuzes.GeselecteerdeSchil != null)
                return BasisKeuzes.GeselecteerdeSchil.Naam;
            // An empty name contains neither "vloer" nor "dak", so the thickness edit then gets no
            // "hoogte" fallback.
            return "";
        }

        public Opbouw_ListViewData GeefGeselecteerdeDataRec()
        {
            return m_lvDataRec;
        }

        public void ververs()
        {
            DhLogger.LogRegel("Ververs bijna alles begin", DhLogger.Logging_Details.LOG_Apps);

            // Kept true for the whole rebind and cleared near the end, after the buttons are
            // updated.
            evenGeenControllerInstantieVeranderdUitvoeren = true;   // true bij het toekennen van waarden aan de properties van het schildatagrid, omdat datagrid oorspronkelijk is gemaakt voor "bekijken" en niet voor "editen". bij het invoeren van teksten worden deze dan ook omgezet naar waardes
            int selectedIndex = -1;
            if (BasisKeuzes.GeselecteerdeSchil != null)
            {
                // The index to restore is computed before rebinding, because replacing ItemsSource
                // can clear the selection, and the SelectionChanged handler then sets m_lvDataRec
                // to null. Example: VolgNr 3 gives index 2.
                if (m_lvDataRec != null)
                    selectedIndex = m_lvDataRec.VolgNr - 1;

                if (selectedIndex < -1)
                    selectedIndex = -1;

                // VulListViewData must run first so that the two getters return rows and totals
                // for the shell's current state.
                BasisKeuzes.GeselecteerdeSchil.VulListViewData();
                lvData = BasisKeuzes.GeselecteerdeSchil.GeefOpbouwListViewData();
                lvResultaat = BasisKeuzes.GeselecteerdeSchil.GeefOpbouwListViewResultaat();

                // Setting ItemsSource to null first makes the grid rebind even when the same list
                // instance is returned.
                dataGridSchillen.ItemsSource = null;
                dataGridSchillen.ItemsSource = lvData;
                dataGridSchillen.Items.Refresh();

                // A negative index is skipped, so a grid with no earlier selection stays
                // unselected.
                if (selectedIndex >= 0)
                    dataGridSchillen.SelectedIndex = selectedIndex;

                lblRc.Content = string.Format("Rc-waarde {0}", lvResultaat.Rc_waarde);
                lblDikte.Content = string.Format("Dikte {0} mm", lvResultaat.Dikte);

            }
            // Runs even when no shell is selected; the list, labels and selection then stay as
            // they were.
            EnableDisableKnoppenOmhoogOmlaag();

            evenGeenControllerInstantieVeranderdUitvoeren = false;
            // The saved index is applied a second time, after the flag has been cleared.
            if (selectedIndex >= 0)
                dataGridSchillen.SelectedIndex = selectedIndex;


            DhLogger.LogRegel("Ververs bijna alles einde", DhLogger.Logging_Details.LOG_Apps);
        }

        private void dataGridSchillen_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The guard stops this handler from running again when it or a subscriber to
            // OnAndereSchilGeselecteerdEvent changes the selection.
            if (m_BenAlbezigMetSelectionChange)
                return;    // voorkom meermalig uitvoeren

            m_BenAlbezigMetSelectionChange = true;
            DhLogger.LogRegel("datagridSchillen_SelectionChanged begin", DhLogger.Logging_Details.LOG_Apps);

            System.Collections.IList addedItems = e.AddedItems; // items die zijn toegevoegd na selectie
            bool selectieGewijzigd = false;
            if (addedItems != null && addedItems.Count > 0)
            {
                // Only the first newly selected item counts; an item of another type is treated
                // like no selection.
                m_lvDataRec = addedItems[0] as Opbouw_ListViewData; // cast object to Opbouw_ListViewData
                if (m_lvDataRec != null)
                {
                    selectieGewijzigd = true;
                    VolgNrSelectie = m_lvDataRec.VolgNr;
                    DhInstantie geselecteerdeSchil = m_lvDataRec.SchilInstantie;
                    m_GeselecteerdeSchil = geselecteerdeSchil;
                    ToevOmhOml.ZetSelectie(m_lvDataRec);
                }
            }
            // A change that only removes items, such as deselecting or rebinding, resets all
            // selection state to null and -1 and clears the selection in ToevOmhOml.
            if (selectieGewijzigd == false)
            {
                m_lvDataRec = null;
                m_GeselecteerdeSchil = null;
                VolgNrSelectie = -1;
                ToevOmhOml.ZetSelectie(null);
            }

            EnableDisableKnoppenOmhoogOmlaag();

            OnAndereSchilGeselecteerdEv(sender, e);
            // The guard is released only after subscribers have been notified.
            m_BenAlbezigMetSelectionChange = false;

            DhLogger.LogRegel("datagridSchillen_SelectionChanged eind", DhLogger.Logging_Details.LOG_Apps);

        }

        /// <summary>
        /// event dat een andere schil is geselecteerd
        /// </summary>
        public void OnAndereSchilGeselecteerdEv(object sender, SelectionChangedEventArgs e)
        {
            DhLogger.LogRegel("OnAndereSchilGeselecteerd aanroep", DhLogger.Logging_Details.LOG_Apps);

            EnableDisableKnoppenOmhoogOmlaag();
            // Subscribers receive this control as sender, not the DataGrid.
            if (OnAndereSchilGeselecteerdEvent != null)
                OnAndereSchilGeselecteerdEvent(this, e);      
        }

        private void OnColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            // Clicking a column header deselects the row, and the SelectionChanged handler then
            // clears the recorded selection.
            if ((sender as DataGridColumnHeader) != null)       // sender is DataGridColumnHeader
                dataGridSchillen.SelectedItem = null;           // deselecteren werkt niet goed, wel alhier
            EnableDisableKnoppenOmhoogOmlaag();
        }

        // zorgt dat het datagrid niet editbaar is, wordt tegengehouden bij een dubbele klik op de cell  
        private void dataGridSchillen_BeginningEdit(object sender, DataGridBeginningEditEventArgs e)
        {
            // Every in-place edit is cancelled; values are changed only through the double-click
            // dialogs.
            e.Cancel = true;
        }

        /// <summary>
        /// Selecteert (opens dialog) en vult waarden in <paramref name="Opbouw"/>
        /// </summary>
        /// <returns></returns>
        private bool SelecteerOpbouwItem(OpbouwboomController.OpbouwTak Opbouw, bool toevoegen = false)
        {
            bool wijzigingInstantieOpbouw = false;

            // New controllers are created for each dialog; the search session is closed after the
            // form has been disposed.
            ResultaatController resultaatController = new ResultaatController();
            ZoekController zoekController = new ZoekController(Opbouw.OpbouwDO.ID, Opbouw.OpbouwItm.ObjectId, new List<DOSel>(), false);
            using (CYMELIA.Opbouw.OpbouwForm opbouwForm = new CYMELIA.Opbouw.OpbouwForm(zoekController, resultaatController, resultaatController.Model.InstantiesModel as DhGebouwModel.DhInstantiesModel, eItemClassificatieType.DhIntBouwtechnisch))
            {
                opbouwForm.Text = opbouwForm.Text + " - " + Opbouw.OpbouwItm.Naam;
                opbouwForm.IsWisbaar = Opbouw.IsWisbaar;
                // When editing, the dialog starts from the current instance; when adding, it
                // starts without one.
                if (!toevoegen)
                {
                    opbouwForm.Opbouwinstantie = Opbouw.Instantie;
                }

                System.Windows.Forms.DialogResult result = opbouwForm.ShowDialog();
                // A changed instance is stored only when the dialog ends with OK; any other result
                // clears the result controller and leaves Opbouw unchanged.
                if (Opbouw.Instantie != opbouwForm.Opbouwinstantie)
                {
                    if (result == System.Windows.Forms.DialogResult.OK)
                    {
                        Opbouw.ZetInstantie(opbouwForm.Opbouwinstantie, true, true);
                        wijzigingInstantieOpbouw = true;
                    }
                    else
                    {
                        resultaatController.Clear();
                    }
                }
                else
                {
                    // When the instance is unchanged, OK still counts as a change if that instance
                    // is the default one: the default is removed from the item.
                    if (Opbouw.Instantie != null && InstantieManager.IsDefaultInstantie(Opbouw.OpbouwItm, Opbouw.Instantie))
                        if (result == System.Windows.Forms.DialogResult.OK)
                        {
                            InstantieManager.VerwijderDefaultInstantie(Opbouw.OpbouwItm, Opbouw.Instantie);
                            wijzigingInstantieOpbouw = true;
                        }
                }
            }
            zoekController.SluitSessie();
            zoekController = null;
            resultaatController = null;

            // Returns true only when the layer was changed, so the caller knows to call ververs.
            return wijzigingInstantieOpbouw;
        }

        private void dataGridSchillen_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            DataGridCellInfo dataGridCellInfo = dataGridSchillen.CurrentCell;
            Opbouw_ListViewData lvData = dataGridCellInfo.Item as Opbouw_ListViewData;
            // A double-click outside a cell leaves CurrentCell without a column, and nothing
            // happens.
            if (dataGridCellInfo.Column == null)
                return;

            DataGridColumn selectedDataGridColumn = dataGridCellInfo.Column;

            // The column is chosen by its lower-cased header text, which assumes every header is a
            // TextBlock.
            string columnHeader = ((TextBlock)selectedDataGridColumn.Header).Text.ToLower();
            if (columnHeader == "opbouw")
            {

                // Builds the same OpbouwTak chain as Delete: the selected shell as parent (null if
                // none), then the row's build-up item with the DOInfo found through its storage
                // source.
                OpbouwboomController.OpbouwTak vloerElem = null;
                if (m_GeselecteerdeSchil != null)
                    vloerElem = new OpbouwboomController.OpbouwTak(m_GeselecteerdeSchil, true);
                // This reads the recorded row m_lvDataRec, not the double-clicked cell's item.
                DhItemOpbouw itemOpbouw = m_lvDataRec.OpbouwItem;
                DhItem itemMagazijnBron = DataExtractor.BepaalMagazijnBronOpbouwItemOpbouw(Zoektocht.Model, itemOpbouw);
                DOInfo doInfo = (DOInfo.DOBijDOID[itemMagazijnBron.DbObject.ObjectId]) as DOInfo;
                OpbouwboomController.OpbouwTak cat = new OpbouwboomController.OpbouwTak(vloerElem, itemOpbouw, doInfo, null, true);
                if (SelecteerOpbouwItem(cat))
                    ververs();
                return;
            }

            if (columnHeader == "nl-sfb")
            {
                // The dialog opens at the mouse position converted to screen coordinates and
                // clamped to the desktop.
                DhItem item = m_GeselecteerdeSchil.Items["NL-SfB tabel 1"];
                if (item != null)
                {
                    using (FormEigWaarde frm = FormEigWaarde.WaardewijzigingDialoog(item))
                    {
                        Window wd = Window.GetWindow(this);
                        Point position = wd.PointToScreen(Mouse.GetPosition(wd));
                        frm.Location = new System.Drawing.Point((int)position.X, (int)position.Y);
                        Utilities.ClampDesktopLocation(frm);
                        if (frm.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                        {
                            // With the warning setting on, an out-of-range value shows a warning,
                            // but the value is still stored afterwards.
                            if (PersistenceSettings.Default.WaardebuitenBouwkundigBereikWaarschuwingPrompt && frm.VoldoetAanBereik == false)
                            {
                                FormVoldoetNietBouwkundigBereikWaarschuwing waarschuwingNietBereikWaarde = new FormVoldoetNietBouwkundigBereikWaarschuwing(frm.Itemwaarde, true);
                                waarschuwingNietBereikWaarde.ShowDialog();
                            }

                            item.Waarde = frm.Itemwaarde;
                            // The row copy is updated for the immediate refresh; ververs then
                            // rebuilds all rows from the shell anyway.
                            if (lvData != null)
                                lvData.Tabel1 = frm.Itemwaarde.ToString();

                            dataGridSchillen.Items.Refresh();
                            ververs();
                        }
                    }
                }
            }
            else if (columnHeader == "dikte")
            {
                DhItem item = m_GeselecteerdeSchil.Items["dikte"];
                // Contains is case-sensitive, so the "hoogte" fallback applies only to names with
                // lower-case "vloer" or "dak".
                if (item == null && (GeefSchilNaam().Contains("vloer") || GeefSchilNaam().Contains("dak")))
                {   // bij daken en vloeren heet de waarde hoogte in plaats van dikte
                    item = m_GeselecteerdeSchil.Items["hoogte"];
                }

                // Only items whose status is DhInvoer can be edited; for any other status the
                // double-click does nothing.
                if (item != null && item.WaardeStatus == eItemWaardeStatus.DhInvoer)  // bij user items gebruiken we waardestatus invoerbaar zodat via formWaarde de juiste (input!) waarde kan worden overgriffen. 
                {
                    using (FormEigWaarde frm = FormEigWaarde.WaardewijzigingDialoog(item))
                    {
                        Window wd = Window.GetWindow(this);
                        Point position = wd.PointToScreen(Mouse.GetPosition(wd));
                        frm.Location = new System.Drawing.Point((int)position.X, (int)position.Y);
                        Utilities.ClampDesktopLocation(frm);
                        if (frm.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                        {
                            if (PersistenceSettings.Default.WaardebuitenBouwkundigBereikWaarschuwingPrompt && frm.VoldoetAanBereik == false)
                            {
                                FormVoldoetNietBouwkundigBereikWaarschuwing waarschuwingNietBereikWaarde = new FormVoldoetNietBouwkundigBereikWaarschuwing(frm.Itemwaarde, true);
                                waarschuwingNietBereikWaarde.ShowDialog();
                            }

                            item.Waarde = frm.Itemwaarde;
                            if (lvData != null)
                                lvData.Dikte = frm.Itemwaarde.ToString();

                            dataGridSchillen.Items.Refresh();
                            ververs();
                        }
                    }
                }
            }
            else if (columnHeader == "functie")
            {
                // The functie column edits the shell's "revit_schil" item, with no range warning.
                DhItem item = m_GeselecteerdeSchil.Items["revit_schil"];
                if (item != null)
                {
                    using (FormEigWaarde frm = FormEigWaarde.WaardewijzigingDialoog(item))
                    {
                        Window wd = Window.GetWindow(this);
                        Point position = wd.PointToScreen(Mouse.GetPosition(wd));
                        frm.Location = new System.Drawing.Point((int)position.X, (int)position.Y);
                        Utilities.ClampDesktopLocation(frm);
                        if (frm.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                        {
                            item.Waarde = frm.Itemwaarde;
                            if (lvData != null)
                                lvData.Functie = frm.Itemwaarde.ToString();

                            dataGridSchillen.Items.Refresh();
                            ververs();
                        }
                    }
                }
            }
            else if ((columnHeader == "core") && (lvData != null))
            {
                // Toggles the row's display between "-" and "Ѵ"; this happens even when the
                // shell's string is not updated below.
                if(lvData.RevitCore == "-")
                    lvData.RevitCore = "Ѵ";
                else
                    lvData.RevitCore = "-";



                // The shell keeps one character per row in RevitCore. Example: "---" with row 3
                // toggled on becomes "--x", because 'Ѵ' is stored as 'x'.
                string str = BasisKeuzes.GeselecteerdeSchil.RevitCore;
                if (!string.IsNullOrEmpty(str))
                {
                    try
                    {
                        char[] charArry = str.ToCharArray();
                        char chChar = lvData.RevitCore[0];
                        if(chChar == 'Ѵ')
                            chChar = 'x';
                        // An index out of range, such as VolgNrSelectie -1 or a string shorter
                        // than the row count, throws; the empty catch then leaves RevitCore
                        // unchanged.
                        charArry[VolgNrSelectie - 1] = chChar;
                        str = new string(charArry);
                        BasisKeuzes.GeselecteerdeSchil.RevitCore = str;
                    }
                    catch { }
                }

                // Only the grid's view is refreshed here; ververs is not called for the core
                // column.
                dataGridSchillen.Items.Refresh();
            }
        }

        private void dataGridSchillen_BeginningEdit_1(object sender, DataGridBeginningEditEventArgs e)
        {
            e.Cancel = true;
        }

        public void Onvoltooien()
        {
            // Has the shell correct its RevitCore string, the per-row string that the core column
            // edits.
            BasisKeuzes.GeselecteerdeSchil.CorrigeerRevitCoreString();
        }

        private void BtnVerwijderen_Click(object sender, RoutedEventArgs e)
        {
            DataGridCellInfo dataGridCellInfo = dataGridSchillen.CurrentCell;
            Opbouw_ListViewData lvData = dataGridCellInfo.Item as Opbouw_ListViewData;
            if (lvData == null)
                return;

            // Removal acts only when the current cell's row is the recorded selection; other rows
            // are ignored without a message.
            if (m_lvDataRec != null && lvData.VolgNr == m_lvDataRec.VolgNr)
            {
                // Rows marked as not removable get a warning naming the category, plus the
                // material when it has one, and nothing is removed.
                if (lvData.IsVerwijderbaar == false)
                {
                    string sBericht = string.Format("De inhoud van (basis) {0} kan niet worden verwijderd.", lvData.Categorie);
                    if (string.IsNullOrEmpty(lvData.Materiaal) == false)
                        sBericht = string.Format("De inhoud van (basis) {0}: {1} kan niet worden verwijderd.", lvData.Categorie, lvData.Materiaal, lvData.Materiaal);
                    MessageBox.Show(sBericht, "Verwijderen", MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }

                EnableDisableKnoppenOmhoogOmlaag();
                if (MessageBox.Show(string.Format("De inhoud van {0}: {1} wordt verwijderd.", lvData.Categorie, lvData.Materiaal), "Verwijderen", MessageBoxButton.OKCancel)
                    == MessageBoxResult.OK)
                    {                  
                    if (m_GeselecteerdeSchil != null)
                    {
                        OpbouwboomController.OpbouwTak vloerElem = new OpbouwboomController.OpbouwTak(m_GeselecteerdeSchil, true);
                        DhItemOpbouw itemOpbouw = m_lvDataRec.OpbouwItem;
                        DhItem itemMagazijnBron = DataExtractor.BepaalMagazijnBronOpbouwItemOpbouw(Zoektocht.Model, itemOpbouw);
                        DOInfo doInfo = (DOInfo.DOBijDOID[itemMagazijnBron.DbObject.ObjectId]) as DOInfo;
                        OpbouwboomController.OpbouwTak cat = new OpbouwboomController.OpbouwTak(vloerElem, itemOpbouw, doInfo, null, true);
                        // The instance is cleared only when the OpbouwTak reports it as removable;
                        // ververs still runs after OK either way.
                        if (cat.IsWisbaar)
                            cat.ZetInstantie(null, true, true);
                    }
                    ververs();
                }
            }
        }
    }
}
