using System;
using System.Linq;

using Autodesk.Revit.DB;

namespace LanlaVo.Splitsen
{
    public partial class PlaatsEnSplitsWand
    {
        /// <summary>
        /// Na het wandcommando: de updater gaat uit en de meerlagige wanden die hij zag ontstaan worden gesplitst
        /// zoals SplitsWanden dat doet.
        /// </summary>
        static void OnWandCommandEnded(object sender, EventArgs e)
        {
            UpdaterRegistry.DisableUpdater(upWandId);
            Document doc = uiapp.ActiveUIDocument.Document;
            string melding = string.Empty;
            new SplitsWanden().Splits(doc, newWalls.Select(id => doc.GetElement(id)).OfType<Wall>().ToList(), ref melding);
        }
    }
}
