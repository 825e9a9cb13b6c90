/*
 * Lets the user change the stramien, substramien, selection and background colors of a 3D viewer's
 * view model, each through a Windows Forms color dialog that opens on the current value. A chosen
 * color is written straight into the shared viewer view model, and the settings view model then
 * refreshes its colors. Cancelling a dialog changes nothing. Saving is handed to the viewer view
 * model.
 */
using LorsaLin;
using DhStramien;
using System.Windows;
using System.Windows.Forms;

namespace DhStramienUI
{
   public partial class Viewer3DInstellingenWindow
   {
      #region Constructors

      public Viewer3DInstellingenWindow()
      {
         DataContext = new Viewer3DInstellingenViewModel();
         InitializeComponent();
      }

      public Viewer3DInstellingenWindow(StramienViewer3DViewModel ViewerVM)
      {
         DataContext = new Viewer3DInstellingenViewModel();
         // The viewer view model is attached before InitializeComponent, so bindings created from
         // the XAML already find it.
         ViewModel.ViewerVM = ViewerVM;
         InitializeComponent();
      }

      public Viewer3DInstellingenViewModel ViewModel
      {
         get { return DataContext as Viewer3DInstellingenViewModel; }
      }
      #endregion

      #region Implementatie Event handlers

      /// <summary>
      /// Wijzig de kleur van het stramien
      /// </summary>
      private void StramienKleur_Click(object sender, RoutedEventArgs e)
      {
         //Laat het kleurendialoog zien
         var dialoog = new ColorDialog {Color = ViewModel.ViewerVM.StramienKleur};
         // Only an OK result applies the color. The dialog's Color is a System.Drawing color, the
         // same type the viewer view model's color properties take.
         if (dialoog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
         {
            ViewModel.ViewerVM.StramienKleur = dialoog.Color;
            ViewModel.VerversKleuren();
         }
      }

      /// <summary>
      /// Wijzig de kleur van het substramien
      /// </summary>
      private void SubstramienKleur_Click(object sender, RoutedEventArgs e)
      {
         //Laat het kleurendialoog zien
         var dialog = new ColorDialog {Color = ViewModel.ViewerVM.SubstramienKleur};
         if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
         {
            ViewModel.ViewerVM.SubstramienKleur = dialog.Color;
            ViewModel.VerversKleuren();
         }
      }

      /// <summary>
      /// Wijzig de kleur van het selectie
      /// </summary>
      private void SelectieKleur_Click(object sender, RoutedEventArgs e)
      {
         // This follows the same pattern as the other color buttons.
         var dialoog = new ColorDialog {Color = ViewModel.ViewerVM.SelectieKleur};
         if (dialoog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
         {
            ViewModel.ViewerVM.SelectieKleur = dialoog.Color;
            ViewModel.VerversKleuren();
         }
      }

      /// <summary>
      /// Wijzig de kleur van de achtergrond
      /// </summary>
      private void AchtergrondKleur_Click(object sender, RoutedEventArgs e)
      {
         var dialoog = new ColorDialog {Color = ViewModel.ViewerVM.AchtergrondKleur};
         if (dialoog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
         {
            ViewModel.ViewerVM.AchtergrondKleur = dialoog.Color;
            ViewModel.VerversKleuren();
         }
      }

      #endregion
      /// <summary>
      /// Slaat de instellingen op
      /// </summary>
      private void OpslaanButton_Click(object sender, RoutedEventArgs e)
      {
         // Settings are stored only here. Color choices already change the shared viewer view
         // model, but they are not saved until this button is used.
         ViewModel.ViewerVM.InstellingenOpslaan();
      }
   }
}
