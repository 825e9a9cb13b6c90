using System;
using System.Linq;
using System.Windows;
using Autodesk.Revit.UI;

namespace ApplicatieLader
{
    /// <summary>
    /// Opzoeken van de eigen lintknoppen en dockable panes van het add-in.
    /// </summary>
    public static class RibbonExtensions
    {
        /// <summary>
        /// De knop naam in paneel paneel van tab tab; null als die er niet is.
        /// </summary>
        public static T GetRibbonItem<T>(this UIApplication uiApp, string tab, string paneel, string naam) where T : RibbonItem
        {
            try
            {
                return uiApp.GetRibbonPanels(tab).Where(p => p.Name == paneel).SelectMany(p => p.GetItems()).OfType<T>().FirstOrDefault(i => i.Name == naam);
            }
            catch (Autodesk.Revit.Exceptions.ArgumentException)
            {
                return null;
            }
        }

        /// <summary>
        /// Of de pane met dit id geregistreerd is; zo ja staat hij in pane.
        /// </summary>
        public static bool PaneExists(this UIApplication uiApp, Guid id, out DockablePane pane)
        {
            try
            {
                pane = uiApp.GetDockablePane(new DockablePaneId(id));
            }
            catch (Autodesk.Revit.Exceptions.InvalidOperationException)
            {
                pane = null;
            }
            return pane != null;
        }
    }

    /// <summary>
    /// Registreert een pagina als dockable pane met een begintoestand; een pagina die zelf IDockablePaneProvider is
    /// richt de pane zelf in.
    /// </summary>
    public static class DockExtensions
    {
        public static void RegisterDockablePane(this UIControlledApplication app, Guid id, string titel, FrameworkElement pagina, DockablePaneState toestand)
        {
            app.RegisterDockablePane(new DockablePaneId(id), titel, pagina as IDockablePaneProvider ?? new PaginaPane(pagina, toestand));
        }

        class PaginaPane : IDockablePaneProvider
        {
            readonly FrameworkElement mPagina;
            readonly DockablePaneState mToestand;

            public PaginaPane(FrameworkElement pagina, DockablePaneState toestand)
            {
                mPagina = pagina;
                mToestand = toestand;
            }

            public void SetupDockablePane(DockablePaneProviderData data)
            {
                data.FrameworkElement = mPagina;
                data.InitialState = mToestand;
            }
        }
    }
}
