/*
 * Keeps the cell list box and the 3D viewer's selection in step in both directions, and acts on
 * the selected cells. The viewer's SelectieGewijzigd event and the list box's selection change
 * each update the other side. The shared mBenDoof flag is raised for the duration of either
 * handler, so an update caused by one side's handler is not processed again by the other. The
 * split and change buttons take their cells from the list box selection and then redraw the
 * geometry.
 */
using DhStramien;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace DhStramienUI
{
   /// <summary>
   /// Interaction logic for CelGroepControl.xaml
   /// </summary>
   public partial class CelGroepControl : UserControl
   {
      /// <summary>
      /// Re-entry guard shared by both selection handlers; true while one of them is pushing
      /// selection to the other side.
      /// </summary>
      private bool mBenDoof;

      public CelGroepControl()
      {
         DataContext = new CelGroepViewModel();
         InitializeComponent();
         mBenDoof = false;
         ViewModel.StramienViewer = StramienViewer.ViewModel;
         ViewModel.DataVM = CelGroepDataCtrl.ViewModel;
         string VensterNaam = "StraminatorCelgroep";
         DhStramienUI3DVensterInstellingen Fencoder = DhStramienUIGebruikersInstellingen.GeefVensterInstellingen(VensterNaam) as DhStramienUI3DVensterInstellingen;
         StramienViewer.ViewModel.ZetInstellingen(VensterNaam, Fencoder);
         StramienViewer.ViewModel.VerbergenIsMogelijk = false;
         StramienViewer.ViewModel.SelectieGewijzigd += StramienViewer_SelectieVeranderd;
      }
      public CelGroepViewModel ViewModel
      {
         get { return DataContext as CelGroepViewModel; }
      }

      /// <summary>
      /// Maps the viewer's object ids back to cells in the list box. An empty selection clears the
      /// list box. For example, if three ids are selected and only two belong to listed cells,
      /// those two cells are selected in the list box. The viewer's selection is then set to just
      /// those two, because ids without a cell are dropped.
      /// </summary>
      private void StramienViewer_SelectieVeranderd(object sender, FenleRex.SelectieVeranderdEventArgs args)
      {
         if (mBenDoof == true)
            return;
         mBenDoof = true;

         DhGeometrie.DhGeObjectIds Selectie = args.Selectie;

         List<DhStramienCel> Cellen = new List<DhStramienCel>();
         if (Selectie.Count > 0 )
         {
            foreach (DhStramienCel Cel in CellenListBox.Items)
            {
               if (Selectie.Contains(new DhGeometrie.DhGeObjectId(Cel.ObjectId)))
                  Cellen.Add(Cel);
            }
         }
         SelecteerCellen(Cellen);
         SelecteerInStramienViewer(Cellen);
         mBenDoof = false;
      }
      /// <summary>
      /// Set by the host to open a cell for editing; while it is null, CelWijzigenClick still
      /// refreshes and redraws.
      /// </summary>
      public delegate void NaarStramienCelWindowHandler(DhStramienObject Stramien, DhStramienCel Cel);
      public NaarStramienCelWindowHandler NaarStramienCelWindow = null;
      private void OnCelSelectionChanged(object Sender, SelectionChangedEventArgs args)
      {
         if (mBenDoof == true)
            return;

         mBenDoof = true;

         List<DhStramienCel> Cellen = new List<DhStramienCel>();
         foreach (DhStramienCel Cel in CellenListBox.SelectedItems)
         {
            Cellen.Add(Cel);
         }

         SelecteerInStramienViewer(Cellen);

         // Keeps the selected-cell count in the view model in step with the list box.
         ViewModel.AantalGeselecteerdeCellen = Cellen.Count;
         mBenDoof = false;
      }

      private void AfsplitsenClick(object sender, RoutedEventArgs e)
      {
         List<DhStramienCel> Cellen = new List<DhStramienCel>();
         foreach (DhStramienCel Cel in CellenListBox.SelectedItems)
            Cellen.Add(Cel);

         ViewModel.SplitsCellenAf(Cellen);
         ViewModel.ToonGeometrie(false);
      }

      private void CelWijzigenClick(object sender, RoutedEventArgs e)
      {
         // Only the first selected cell is passed on. The cells are then reloaded and the geometry
         // redrawn, so changes made in the cell window show here.
         NaarStramienCelWindow?.Invoke(ViewModel.Stramien, CellenListBox.SelectedItems[0] as DhStramienCel);
         ViewModel.VerversCellen();
         ViewModel.ToonGeometrie(false);
      }

      public void TekenCelGroepOmgeving()
      {
         ViewModel.ToonGeometrie(true);
      }

      private void SelecteerCellen(List<DhStramienCel > Cellen)
      {
         // The selection is cleared first, so the list box ends up holding exactly the given
         // cells.
         CellenListBox.SelectedItems.Clear();

         foreach (DhStramienCel Cel in Cellen)
         {
            CellenListBox.SelectedItems.Add(Cel);
         }
         ViewModel.AantalGeselecteerdeCellen = Cellen.Count;
      }

      private void SelecteerInStramienViewer(List<DhStramienCel> Cellen)
      {
         // An empty cell list yields an empty id set and clears the viewer's selection.
         DhGeometrie.DhGeObjectIds Selectie = new DhGeometrie.DhGeObjectIds();
         foreach (DhStramienCel Cel in Cellen)
            Selectie.Add(new DhGeometrie.DhGeObjectId(Cel.ObjectId));
         StramienViewer.ViewModel.GeometrieSelectie = Selectie;
      }
   }
}
