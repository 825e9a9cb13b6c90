using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Autodesk.Revit.UI;

namespace DhRevitCommonUI
{
    /// <summary>
    /// Ribbon and dialog helpers of the Revit add-ins. The add-ins share the tab "BCB": the first one to start
    /// makes it, the others add their panels to it.
    /// </summary>
    public static class UIHelperFuncties
    {
        /// <summary> A button image from a resource bitmap, through PNG. </summary>
        public static BitmapImage getPngImage(Bitmap beeld)
        {
            var stroom = new MemoryStream();
            beeld.Save(stroom, System.Drawing.Imaging.ImageFormat.Png);
            stroom.Position = 0;
            var png = new BitmapImage();
            png.BeginInit();
            png.StreamSource = stroom;
            png.CacheOption = BitmapCacheOption.OnLoad;
            png.EndInit();
            return png;
        }

        public static void CreateRibbonTab(UIControlledApplication app, string tab)
        {
            if (!TabBestaat(app, tab)) app.CreateRibbonTab(tab);
        }

        static bool TabBestaat(UIControlledApplication app, string tab)
        {
            try { app.GetRibbonPanels(tab); return true; }
            catch (Autodesk.Revit.Exceptions.ArgumentException) { return false; }
        }

        /// <summary> The panel of the tab with this name; made when the tab has none yet. </summary>
        public static RibbonPanel CreateRibbonPanel(UIControlledApplication app, string tab, string paneel) =>
            app.GetRibbonPanels(tab).FirstOrDefault(p => p.Name == paneel) ?? app.CreateRibbonPanel(tab, paneel);

        public static void ProjectMoetEerstOpgeslagenWordenMelding() =>
            RevitDialoog.TaakDialoogTonen("Project opslaan", "Het project is nog niet opgeslagen", "Sla het project eerst op en start de functie daarna opnieuw.", TaskDialogCommonButtons.Ok, TaskDialogIcon.TaskDialogIconInformation);

        public static class RevitDialoog
        {
            public static TaskDialogResult TaakDialoogTonen(string titel, string hoofdinstructie, string inhoud, TaskDialogCommonButtons knoppen, TaskDialogIcon icoon) =>
                new TaskDialog(titel) { MainInstruction = hoofdinstructie, MainContent = inhoud, CommonButtons = knoppen, MainIcon = icoon }.Show();
        }
    }
}
