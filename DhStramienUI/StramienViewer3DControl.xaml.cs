using LorsaLin;
using DhGeometrie;
using DhStramien;
using FenleRex;
using System.ComponentModel;
using System.Windows;

namespace DhStramienUI
{
   public partial class StramienViewer3DControl
   {
      public StramienViewer3DControl()
      {
         // The view model is created before InitializeComponent so that bindings in the markup
         // find it, and the ViewModel property below depends on it being set.
         DataContext = new StramienViewer3DViewModel();
         InitializeComponent();
         // Registreer de events
         GeometrieViewer.SelectieVeranderd += GeometrieViewer_SelectieVeranderd;
         // The view model raises these events without arguments, so each handler below reads the
         // current values back from the view model.
         ViewModel.SelectieGeforceerd += OnSelectieGeforceerd;
         ViewModel.SelectieToestaanGewijzigd += OnSelectieToestaanGewijzigd;
         ViewModel.ViewerKleurenGewijzigd += OnViewerKleurenGewijzigd;
         ViewModel.KleurenGewijzigd += OnKleurenGewijzigd;
         ViewModel.ModelGewijzigd += OnModelGewijzigd;
         ViewModel.KijkRichtingGeforceerd += OnKijkRichtingGeforceerd;
         // Zet de default instellingen
         GeometrieViewer.AchtergrondKleur = ViewModel.AchtergrondKleur;
         // These two colours are copied once here; later changes arrive only through
         // ViewerKleurenGewijzigd.
         GeometrieViewer.SelectieKleur = ViewModel.SelectieKleur;
      }

      /// <summary>
      ///    Haal het viewmodel op
      /// </summary>
      public StramienViewer3DViewModel ViewModel
      {
         // This returns null if DataContext is replaced by another type, and every handler then
         // fails on the null.
         get { return DataContext as StramienViewer3DViewModel; }
      }

      #region Implementatie event handlers

      /// <summary>
      ///    Bij het laden wordt het afsluiten van het venster geregistreerd
      /// </summary>
      private void UserControl_Loaded(object sender, RoutedEventArgs e)
      {
         // Registreer voor het event dat het venster wordt afgesloten.
         var window = Window.GetWindow(this);
         // GetWindow returns null when the control is not hosted in a window, and then the viewer
         // is never disposed.
         if (window != null)
         {
            // Loaded can fire more than once, and each time adds one more Closing handler.
            window.Closing += Window_Closing;
         }
      }

      /// <summary>
      /// Bij het afsluiten van het venster wordt de viewer opgeruimd
      /// </summary>
      private void Window_Closing(object sender, CancelEventArgs e)
      {
         // The hosted Windows Forms viewer is disposed when the window closes.
         GeometrieViewer.Dispose();
      }

      /// <summary>
      /// De selectie is gewijzigd
      /// </summary>
      private void GeometrieViewer_SelectieVeranderd(object sender, SelectieVeranderdEventArgs args)
      {
         // Forwards the viewer selection to whoever subscribed on the view model; with no
         // subscriber nothing happens.
         ViewModel.SelectieGewijzigd?.Invoke(sender, args);
      }

      /// <summary>
      /// Het model zelf is gewijzigd
      /// </summary>
      private void OnModelGewijzigd()
      {
         // Haal het geometriecontainer object op
         var geo = ViewModel.GeometrieContainer;
         // Vul de modellen en teken ze
         GeometrieViewer.AfbeeldDefinities.Clear();
         // Definitions are replaced, not merged, so the viewer shows exactly what the container
         // holds.
         GeometrieViewer.AfbeeldDefinities.AddRange(geo.AfbeeldDefinities);
         GeometrieViewer.Model = geo.Model2D5;
         // Only a new model resets the camera to the standard view; a colour change keeps the
         // user's view.
         GeometrieViewer.ZetZichtStandaard();
         GeometrieViewer.ToonModel();
      }

      /// <summary>
      /// De kleuren zijn gewijzigd
      /// </summary>
      private void OnKleurenGewijzigd()
      {
         // Haal het geometriecontainer object op
         var geo = ViewModel.GeometrieContainer;
         // Vul de modellen en teken ze
         GeometrieViewer.AfbeeldDefinities.Clear();
         GeometrieViewer.AfbeeldDefinities.AddRange(geo.AfbeeldDefinities);
         GeometrieViewer.Model = geo.Model2D5;
         // The same as OnModelGewijzigd but without resetting the view.
         GeometrieViewer.ToonModel();
      }

      /// <summary>
      /// De Viewer kleuren zijn gewijzigd
      /// </summary>
      private void OnViewerKleurenGewijzigd()
      {
         GeometrieViewer.AchtergrondKleur = ViewModel.AchtergrondKleur;
         GeometrieViewer.SelectieKleur = ViewModel.SelectieKleur;
         GeometrieViewer.ToonModel();
      }

      /// <summary>
      ///    De selectie is geforceerd
      /// </summary>
      private void OnSelectieGeforceerd()
      {
         GeometrieViewer.Selectie = ViewModel.GeometrieSelectie;
         GeometrieViewer.ToonModel();
      }

      /// <summary>
      ///    Wordt het mogen selecteren gewijzigd
      /// </summary>
      private void OnSelectieToestaanGewijzigd()
      {
         GeometrieViewer.SelectieToestaan = ViewModel.SelectieToestaan;
      }

      /// <summary>
      ///    Is de kijkrichting geforceerd
      /// </summary>
      private void OnKijkRichtingGeforceerd()
      {
         GeometrieViewer.Camera.Kijkrichting = ViewModel.KijkRichting;
         // Forcing a direction also switches the orientation indicator on, and it is not switched
         // off here.
         GeometrieViewer.ToonOrientatie = true;
      }

      /// <summary>
      ///    Toon de instellingen
      /// </summary>
      private void Instellingen_Click(object sender, RoutedEventArgs e)
      {
         var venster = new Viewer3DInstellingenWindow(ViewModel);
         venster.ShowDialog();
         // Runs after the modal dialog closes, whether or not anything was changed or saved.
         ViewModel.VerversKleuren();
      }
      #endregion
   }
}
