/*
 * Adds a "BCB" ribbon tab with an "Objectbibliotheek" panel and one push button for each row of a
 * label and command table, then creates the shared message interceptor. The interceptor receives
 * its UIApplication on the first Idling event, after which that handler removes itself. Shutdown
 * disposes the interceptor and clears the static property.
 */
using System;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using DhRevitCommonUI;

namespace RevitDBBImport
{
    /// <summary>
    /// Het add-in van de BCB objectbibliotheek: het lint "BCB" met de opdrachten van deze assembly, en het venster
    /// (ActiveBerichtOnderschepper) dat de berichten van de DBB ontvangt zolang Revit loopt.
    /// </summary>
    [Regeneration(RegenerationOption.Manual)]
    public class StartApp : IExternalApplication
    {
        public static DhBerichtOnderschepper ActiveBerichtOnderschepper { get; private set; }

        /// <summary>
        /// Column 0 is the button label, and column 1 is the command class name inside
        /// RevitDBBImport. Column 1 also serves as the button's internal name, so each row needs a
        /// distinct value.
        /// </summary>
        private static readonly string[,] Knoppen =
        {
            { "BCB zoeken", "ToonBCBOnline" }, { "Zoekterm", "ZoekOpdrachtViaTerm" }, { "Geschiedenis", "ZoekOpdrachtViaGeschiedenis" },
            { "Kozijn", "KozijnWizard" }, { "Kozijn+", "KozijnWizardPlus" }, { "Plaats kozijn", "PlaatsKozijnWizard" },
            { "Wand", "WandWizard" }, { "Vloer", "VloerWizard" }, { "Dak", "DakWizard" }, { "Trap", "TrapWizard" },
            { "Materialen", "VrijtekenenMaterialen" }, { "Met dikte", "VrijtekenenMetDikte" }, { "Presentatie", "VrijtekenenPresentatie" },
            { "Dhg importeren", "ImporteerDhg" }, { "Dhg naar family", "ImporteerDhg2" }, { "Gebouw importeren", "WCGebouwImport" },
            { "Gebouwmodel", "SlurpGebouwmodel" }, { "Parameterbeheer", "ConfigParameterBeheer" }, { "Projectinstellingen", "ConfigProjectSettings" },
            { "Importinstellingen", "ImportConfiguratie" }, { "BCF", "BcfManager" }, { "Help", "Help.BCBHelp" },
            { "Families naar txt", "ProjectFamiliesEnParametersNaarTxt" },
        };

        public Result OnStartup(UIControlledApplication application)
        {
            UIHelperFuncties.CreateRibbonTab(application, "BCB");
            RibbonPanel paneel = UIHelperFuncties.CreateRibbonPanel(application, "BCB", "Objectbibliotheek");
            string assembly = GetType().Assembly.Location;
            for (int i = 0; i < Knoppen.GetLength(0); i++)
            {
                // A dotted entry such as "Help.BCBHelp" becomes "RevitDBBImport.Help.BCBHelp",
                // which is a class in a nested namespace.
                string klasse = "RevitDBBImport." + Knoppen[i, 1];
                paneel.AddItem(new PushButtonData(Knoppen[i, 1], Knoppen[i, 0], assembly, klasse));
            }
            // OnStartup only gets a UIControlledApplication, so the interceptor is created without
            // a UIApplication, and the Idling handler fills it in later.
            ActiveBerichtOnderschepper = new DhBerichtOnderschepper();
            application.Idling += EersteIdling;
            return Result.Succeeded;
        }

        private static void EersteIdling(object sender, IdlingEventArgs e)
        {
            if (sender is UIApplication app)
            {
                // Removing the handler after the first Idling event with a UIApplication sender
                // means the assignment happens only once.
                ActiveBerichtOnderschepper.UIApplication = app;
                ((UIApplication)sender).Idling -= EersteIdling;
            }
        }

        public Result OnShutdown(UIControlledApplication application)
        {
            // The null-conditional call covers a shutdown where the interceptor was never created.
            ActiveBerichtOnderschepper?.Dispose();
            ActiveBerichtOnderschepper = null;
            return Result.Succeeded;
        }
    }
}
