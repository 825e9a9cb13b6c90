/*
 * Entry points for online searching. ToonBCBOnline and ZoekOpdrachtViaTerm each build a new
 * DhBerichtOnderschepper and call it without a term, while the wizard commands go through
 * ZoekOpdrachtBCB, which always uses the shared StartApp.ActiveBerichtOnderschepper.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System.Collections.Generic;
using System.Windows.Forms;
using AlroVik;

namespace RevitDBBImport
{
    /// <summary>
    /// IExternalCommand Class voor alleen Online zoeken op
    /// basis van de term die in een form in Revit kan worden ingegeven.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    [Journaling(JournalingMode.UserChoice)]
    public class ToonBCBOnline : IExternalCommand
    {

        public Result Execute(
         ExternalCommandData commandData,
         ref string message,
         ElementSet elements)
        {
            DhBerichtOnderschepper dlg = new DhBerichtOnderschepper();
            UIApplication uiApp = commandData.Application;
            Autodesk.Revit.DB.Document doc = uiApp.ActiveUIDocument.Document;

            dlg.ToonBCBOnline();
            return Result.Succeeded;
        }
    }

    #region zoekopdracht via term
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    [Journaling(JournalingMode.UserChoice)]
    public class ZoekOpdrachtViaTerm : IExternalCommand
    {
        public Result Execute(
         ExternalCommandData commandData,
         ref string message,
         ElementSet elements)
        {
            DhBerichtOnderschepper dlg = new DhBerichtOnderschepper();
            UIApplication uiApp = commandData.Application;
            Autodesk.Revit.DB.Document doc = uiApp.ActiveUIDocument.Document;

            // Both arguments are empty strings; unlike ZoekOpdrachtBCB, this call runs on a fresh
            // interceptor rather than the shared one.
            dlg.ZoekopdrachtNaarDBB("", "");
            return Result.Succeeded;
        }
    }

    /// <summary>
    /// Static forwarder used by the wizard commands: either the caller's term with an optional
    /// WUID, which defaults to an empty string, or a list of terms goes to the shared active
    /// interceptor.
    /// </summary>
    public class ZoekOpdrachtBCB
    {
        public static void Execute(ExternalCommandData commandData, string zoekterm, string Wuid = "")
        {
            StartApp.ActiveBerichtOnderschepper.ZoekopdrachtNaarDBB(zoekterm, Wuid);
        }
        /// <summary>
        /// List overload for several terms; no WUID is passed on this path.
        /// </summary>
        public static void Execute(ExternalCommandData commandData, List<string> zoektermen)
        {
            StartApp.ActiveBerichtOnderschepper.ZoekopdrachtNaarDBB(zoektermen);
        }
    }

    #endregion
}
