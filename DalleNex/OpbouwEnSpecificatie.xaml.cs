/*
 * Second wizard page: a shell build-up grid (SchilOpbouwCtrl), a properties panel
 * (EigenSchappenCtrl) and a 2D view. Selecting a layer row loads that layer's instance into the
 * properties panel, while an empty selection or the show-all button loads the whole selected shell
 * instead. When the properties controller reports a changed instance, the grid is refreshed with
 * its selected row kept and the 2D view is redrawn. A static flag stops the selection handler from
 * re-entering, since the handler itself sets the grid's SelectedIndex.
 */
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using LorsaLin;
using LantaLio;
// ReSharper disable UnusedParameter.Local

namespace DalleNex
{
    /// <summary>
    /// Interaction logic for OpbouwEnSpecificatie.xaml
    /// </summary>
    public partial class OpbouwEnSpecificatie : UserControl
    {
        private DhSchil mSchilInstantie;
        /// <summary>
        /// Static, so the re-entry guard is shared by every instance of this control.
        /// </summary>
        private static bool EventSelectieBenAlAfgetrapt;

        public OpbouwEnSpecificatie()
        {
            InitializeComponent();

            if (SchilOpbouwCtrl != null)
            {
                SchilOpbouwCtrl.OnAndereSchilGeselecteerdEvent += SchilOpbouwCtrl_EventSelectieGewijzigd;
            }

            // The handler is attached only if the controller exists at construction; a controller
            // assigned later is not subscribed here.
            if (EigenSchappenCtrl != null && EigenSchappenCtrl.ViewModel.ResCtrlr != null)
            {
                EigenSchappenCtrl.ViewModel.ResCtrlr.InstantieVeranderd += Controller_InstantieVeranderd;
            }

            BtnToonAlleEigenschappen.Visibility = Visibility.Hidden;
        }

        private void Controller_InstantieVeranderd(object sender, System.EventArgs e)
        {
            // While the grid's static flag is set, the refresh is skipped, but the 2D view is
            // still redrawn below.
            if (!DataGridSchilOpbouw.evenGeenControllerInstantieVeranderdUitvoeren)
            {
                DhLogger.LogRegel("Controller_InstantieVeranderd", 3);

                // The row index is captured before ververs and written back after it so the same
                // row stays selected; -1 (nothing selected) is not restored.
                int NrRegel = SchilOpbouwCtrl.dataGridSchillen.SelectedIndex;

                SchilOpbouwCtrl.ververs();
                LblOmschrijving.Content = SchilOpbouwCtrl.GeefSchilNaam();

                if (NrRegel > -1)
                {
                    SchilOpbouwCtrl.dataGridSchillen.SelectedIndex = NrRegel;
                }
            }
            View2D.Ververs();
        }

        private void SchilOpbouwCtrl_EventSelectieGewijzigd(object sender, SelectionChangedEventArgs e)
        {
            if (!EventSelectieBenAlAfgetrapt)
            {
                // The flag is raised before SelectedIndex is set below, so a selection event
                // raised by that assignment while this runs is ignored.
                EventSelectieBenAlAfgetrapt = true;

                if (e.AddedItems == null)
                {
                    return;
                }

                DhLogger.LogRegel("SchilOpbouwCtrl_EventSelectieGewijzigd begin", 3);

                var Rijen = e.AddedItems as IList;
                Opbouw_ListViewData rij = null;
                if (Rijen != null && Rijen.Count > 0)
                {
                    rij = Rijen[0] as Opbouw_ListViewData;

                    // Rows without a material fall back to showing the whole shell's properties.
                    if (rij != null && !string.IsNullOrEmpty(rij.Materiaal))
                    {
                        // VolgNr is treated as 1-based: VolgNr 3 selects grid index 2.
                        int NrRegel = rij.VolgNr;
                        EigenSchappenCtrl.ViewModel.VulControlMetData(rij.SchilInstantie, true);
                        Eig.Content = "Eigenschappen " + rij.Categorie;
                        BtnToonAlleEigenschappen.Visibility = Visibility.Visible;
                        SchilOpbouwCtrl.dataGridSchillen.SelectedIndex = NrRegel - 1;
                    }
                    else
                    {
                        ToonAlgemeneEigenschappen();
                    }
                }
                else if (Rijen != null && Rijen.Count == 0)
                {
                    ToonAlgemeneEigenschappen();
                    LblOmschrijving.Content = SchilOpbouwCtrl.GeefSchilNaam();
                }

                EventSelectieBenAlAfgetrapt = false;
                DhLogger.LogRegel("SchilOpbouwCtrl_EventSelectieGewijzigd einde", 3);
            }
        }

        /// <summary>
        /// Reads the globally selected shell's instance; the show-all button is hidden because the
        /// whole shell is now shown.
        /// </summary>
        private void ToonAlgemeneEigenschappen()
        {
            EigenSchappenCtrl.ViewModel.VulControlMetData(BasisKeuzes.GeselecteerdeSchil.Instantie, false);
            Eig.Content = "Alle eigenschappen";
            BtnToonAlleEigenschappen.Visibility = Visibility.Hidden;
        }

        private void GridListViewCtrl_Loaded(object sender, RoutedEventArgs e)
        {
        }

        public DhSchil SchilInstantie
        {
            get { return mSchilInstantie; }
            set { mSchilInstantie = value; }
        }

        /// <summary>
        /// Acts only when the control becomes visible: it resets to whole-shell properties and
        /// redraws the 2D view, if a shell with an instance is selected.
        /// </summary>
        private void CtrlOpbouwEnSpec_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (sender != null && (bool)e.NewValue)
            {
                BtnToonAlleEigenschappen.Visibility = Visibility.Hidden;

                if (EigenSchappenCtrl != null && EigenSchappenCtrl.ViewModel != null)
                {
                    if (BasisKeuzes.GeselecteerdeSchil != null && BasisKeuzes.GeselecteerdeSchil.Instantie != null)
                    {
                        EigenSchappenCtrl.ViewModel.VulControlMetData(BasisKeuzes.GeselecteerdeSchil.Instantie, false);

                        if (View2D != null)
                        {
                            View2D.Ververs();
                        }
                    }
                }
            }
        }

        private void OnHelp(object sender, RoutedEventArgs e)
        {
            // The help number depends on the shell kind stored statically by the last
            // SchillenViewModel constructed.
            TelteNor.BELNELORHelp.ToonHelp(SchillenViewModel.GeefHelpNummer(2));
        }

        private void CtrlOpbEnSpecs_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // An empty description is filled from the grid's shell name before the check below.
            if (string.IsNullOrEmpty(System.Convert.ToString(LblOmschrijving.Content)))
            {
                LblOmschrijving.Content = SchilOpbouwCtrl.GeefSchilNaam();
            }

            if (LblOmschrijving != null)
            {
                string Eerste5 = System.Convert.ToString(LblOmschrijving.Content).ToLower();
                // The match is case-insensitive because the text is lowercased; these labels are
                // only hidden here, never shown again.
                if (Eerste5.Contains("vloer") || Eerste5.Contains("plafond"))
                {
                    lblBuitenzijde.Visibility = Visibility.Hidden;

                    if (SchilOpbouwCtrl != null && SchilOpbouwCtrl.lblBinnenzijde != null)
                    {
                        SchilOpbouwCtrl.lblBinnenzijde.Visibility = Visibility.Hidden;
                    }
                }
            }
        }

        private void ToonAlleEigenschappen_Click(object sender, RoutedEventArgs e)
        {
            // Clearing the grid selection first means no layer row stays highlighted while the
            // whole shell's properties are shown.
            SchilOpbouwCtrl.dataGridSchillen.SelectedIndex = -1;
            ToonAlgemeneEigenschappen();
        }
    }
}
