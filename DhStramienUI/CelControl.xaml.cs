/*
 * Shows one cell in an embedded 3D viewer whose settings are loaded under the name StraminatorCel;
 * hiding and selecting are switched off there.
 */
using System.Windows;
using System.Windows.Controls;

namespace DhStramienUI
{
   /// <summary>
   /// Interaction logic for CelControl.xaml
   /// </summary>
   public partial class CelControl : UserControl
   {
      public CelControl()
      {
         // The view model is set before InitializeComponent so the XAML bindings find it when they
         // are created.
         DataContext = new CelViewModel();
         InitializeComponent();
         ViewModel.StramienViewer = StramienViewer.ViewModel;

         string VensterNaam = "StraminatorCel";
         // The as cast yields null when the stored settings are of another type, and
         // ZetInstellingen then receives null.
         DhStramienUI3DVensterInstellingen Fencoder = DhStramienUIGebruikersInstellingen.GeefVensterInstellingen(VensterNaam) as DhStramienUI3DVensterInstellingen;
         StramienViewer.ViewModel.ZetInstellingen(VensterNaam, Fencoder);
         StramienViewer.ViewModel.VerbergenIsMogelijk = false;
         StramienViewer.ViewModel.SelectieToestaan = false;
      }

      public CelViewModel ViewModel
      {
         get { return DataContext as CelViewModel; }
      }

      public void TekenCelOmgeving()
      {
         ViewModel.ToonGeometrie(true);
      }
   }
}
