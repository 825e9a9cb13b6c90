/*
 * Revit command for placing a window or door, switched by a per-user registry value. When the
 * clamped value is 1 it shows the placement dialog and, if the user chose to place, sets up window
 * and door post-processing; when it is 0 it starts the plain "Plaatswizard Kozijn" search instead.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using System;
using System.Windows.Forms;
using Microsoft.Win32;
using FamilyBeheer;
using AlroVik;

namespace RevitDBBImport
{
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    [Journaling(JournalingMode.UserChoice)]
    public class PlaatsKozijnWizard : IExternalCommand
    {
        /// <summary>
        /// Reset to 1 on each read of RevitZonderHDHModel, so it only holds the last value read.
        /// </summary>
        private int m_RevitZonderHDHModel = 1;

        public Result Execute(
         ExternalCommandData commandData,
         ref string message,
         ElementSet elements)
        {
            Result result = Result.Failed;
            UIDocument uiDoc = commandData.Application.ActiveUIDocument;
            Autodesk.Revit.DB.Document doc = commandData.Application.ActiveUIDocument.Document;
            UIApplication uiApp = commandData.Application;
            if (RevitZonderHDHModel > 0)
            {
                using (DhBerichtOnderschepper dlg = new DhBerichtOnderschepper())
                {
                    string wuid = string.Empty;
                    DhBerichtOnderschepper.PlaatsKozijnDialoogActie actie;
                    result = dlg.ToonPlaatsKozijnDialoog(uiApp, uiDoc, doc, ref wuid, out actie, commandData);
                    // Result stays Failed unless the dialog reports success; any other action
                    // returns the dialog result without setting post-processing.
                    if (result == Result.Succeeded && actie == DhBerichtOnderschepper.PlaatsKozijnDialoogActie.PKA_Plaatsen)
                    {
                        // Order here: the change hook is added, post-processing is marked as
                        // window and door, then OnDocumentChanged is detached from
                        // DocumentChanged.
                        dlg.AddOnDocChangeFamInstance(uiApp);
                        DhBerichtOnderschepper.NabehandelingsOpdracht = DhBerichtOnderschepper.eNabehandeling.nbWindowDoor;
                        uiApp.ActiveUIDocument.Application.Application.DocumentChanged -= dlg.OnDocumentChanged;
                    }
                }
                return result;
            }
            else
            {
                ZoekOpdrachtBCB.Execute(commandData, "Plaatswizard Kozijn");
                result = Result.Succeeded;
                return result;
            }
        }

        /// <summary>
        /// Clamps the registry value to 0 or 1: e.g. 5 becomes 1 and -3 becomes 0; an exception
        /// that reaches this getter gives 0.
        /// </summary>
        private int RevitZonderHDHModel
        {
            get
            {
                m_RevitZonderHDHModel = 1;
                try
                {
                    m_RevitZonderHDHModel = GetSOLRADEXRegistryInt("SOLRADEXRevitZonderHDHModel", m_RevitZonderHDHModel);
                    if (m_RevitZonderHDHModel > 1)
                    {
                        m_RevitZonderHDHModel = 1;
                    }
                    if (m_RevitZonderHDHModel < 0)
                    {
                        m_RevitZonderHDHModel = 0;
                    }
                }
                catch (Exception)
                {
                    m_RevitZonderHDHModel = 0;
                }
                return m_RevitZonderHDHModel;
            }
        }

        /// <summary>
        /// Registry.GetValue returns null when the key is absent and defaultValue when only the
        /// value name is absent, so both fall back to defaultValue; a value Convert.ToInt32 cannot
        /// convert is caught here and also yields the default.
        /// </summary>
        private int GetSOLRADEXRegistryInt(string valueName, int defaultValue)
        {
            int registryIntValue = defaultValue;
            try
            {
                object value = Registry.GetValue(@"HKEY_CURRENT_USER\Software\SelreTo\SOLRADEX", valueName, defaultValue);
                if (value != null)
                {
                    registryIntValue = Convert.ToInt32(value);
                }
            }
            catch (Exception e)
            {
                string errMsg = e.Message;
            }
            return registryIntValue;
        }

    }
}
