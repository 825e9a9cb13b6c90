/*
 * Edits the data of one cell group. The placement and string-mapping child controls' view models
 * are handed to this control's view model. Changes from either child are reported through the
 * single CelGroepAangepast event. Placement and orientation changes also mark the cell group as
 * changed.
 */
using LorsaLin;
using DhStramien;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace DhStramienUI
{
   public partial class CelGroepDataControl : UserControl
   {
      public CelGroepDataControl()
      {
         DataContext = new CelGroepDataViewModel();
         InitializeComponent();
         ViewModel.PlaatsingVM = PlaatsingCtrl.ViewModel;
         ViewModel.InfoVM = StringMappings.ViewModel;

         // Plain assignment replaces any handler the placement view model held, so this control is
         // its only listener.
         PlaatsingCtrl.ViewModel.PlaatsingGewijzigd = new PlaatsingSimpelViewModel.PlaatsingGewijzigdHandler(OnPlaatsingGewijzigd);
         PlaatsingCtrl.ViewModel.OrientatieGewijzigd = new PlaatsingSimpelViewModel.OrientatieGewijzigdHandler(OnOrientatieGewijzigd);
      }
      public CelGroepDataViewModel ViewModel
      {
         get { return DataContext as CelGroepDataViewModel; }
      }

      public event EventHandler CelGroepAangepast;
      private void OnCelGroepAangepast()
      {
         CelGroepAangepast?.Invoke(this, new EventArgs());
      }

      public delegate void NaarStramienCelWindowHandler(DhStramienObject Stramien, DhStramienCel Cel);
      public NaarStramienCelWindowHandler NaarStramienCelWindow = null;

      private void KleurClick(object sender, RoutedEventArgs e)
      {
         System.Windows.Forms.ColorDialog ColDialog = new System.Windows.Forms.ColorDialog();
         ColDialog.Color = ViewModel.CelGroepKleur;
         // The chosen colour is stored only when the dialog ends with OK; cancelling keeps the old
         // colour.
         if (ColDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            ViewModel.CelGroepKleur = ColDialog.Color;
      }

      private void OnPlaatsingGewijzigd()
      {
         ViewModel.CelGroep.WijzigStatus = eWijzigStatus.DhGewijzigd;
         OnCelGroepAangepast();
      }

      private void OnOrientatieGewijzigd(DhStramienPlaatsing.OrientatieEnumType OudeOrientatie, DhStramienPlaatsing.OrientatieEnumType NieuweOrientatie)
      {
         // The stramien applies the switch from the old to the new orientation to the group. The
         // group's placement is then given back to the placement view model, so it shows the
         // result.
         ViewModel.Stramien.VerwerkCelGroepOrientatie(ViewModel.CelGroep, OudeOrientatie, NieuweOrientatie);
         ViewModel.CelGroep.WijzigStatus = eWijzigStatus.DhGewijzigd;
         PlaatsingCtrl.ViewModel.Plaatsing = ViewModel.CelGroep.Plaatsing;
         OnCelGroepAangepast();
      }

      /// <summary>
      /// Unlike the placement handlers, a mapping edit raises the event without setting
      /// WijzigStatus here.
      /// </summary>
      private void StringMappings_OnCellChanged(object sender, EventArgs e)
      {
         OnCelGroepAangepast();
      }
   }
}
