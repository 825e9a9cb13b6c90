/*
 * Checks that a measurement request reads the length of the only wall in the project. The wall is
 * first selected through the host's UI document, then the request is handled and its measured
 * value is compared.
 */
using System.Linq;
using Autodesk.Revit.DB;
using DhBerichtenService;
using Examples;
using FamilyBeheerTests;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using RevitDBBImport;

namespace RevitDBBImportTests
{
    [TestClass]
    public class MetenTests
    {
        [TestMethod]
        public void MeetVerzoekMeetDeGekozenWand()
        {
            DhGeometrie.DhDll.Opstarten();
            var host = new RevitHost();
            Document doc = RevitBestanden.Project(RevitBestanden.Map(), host);
            Wall wand = new FilteredElementCollector(doc).OfClass(typeof(Wall)).Cast<Wall>().Single();
            // The request works on the current selection, so the wall is selected before the
            // request is handled.
            host.UiApp.ActiveUIDocument.Selection.SetElementIds(new[] { wand.Id });
            var meten = new BCBMetenInRevit(host.UiApp);
            meten.AfhandelenBCBMeting(new DhBerichtMeetVerzoekNaarCAD { MeetActie = DhBerichtMeetVerzoekNaarCAD.eMeetActie.DhSelecteren, TeMetenWaarde = DhBerichtMeetVerzoekNaarCAD.eTeMetenWaarde.LENGTE, TeMetenEigenschap = "lengte", InstantieNaam = "Wand" });
            Assert.AreEqual(6000, meten.GemetenWaarde, 0.5);
        }
    }
}
