using System;
using System.IO;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using DorlaLor;
using FamilyBeheerTests;
using LicenseService;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using ZenneZo;
using ZenneZo.Helpers;

namespace LanlaVoTests
{
    [TestClass]
    public class LanlaVoTests
    {
        [TestMethod]
        public void GespiegeldeSelecterenWeigertZonderLicentie()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Path.GetTempPath(), "lanlavo-lic-" + Guid.NewGuid()));
            using (var server = new LicentieServer())
            {
                Registratie.Default.WCFUrl = server.Eindpunt;
                ProjectUtils.SoftlockSOLRADEXVoorRevitBeschikbaar = LicentieAfhandeling.ControleerSolradexVoorRevitLicentie(out _, out _, out _);
            }
            var host = new Examples.RevitHost();
            host.Start(typeof(LanlaVo.SOLRADEXSelecteer.Commands.StartSelecteerFunctie).Assembly.Location, "LanlaVo.SOLRADEXSelecteer.Commands.StartSelecteerFunctie");
            Document doc = RevitBestanden.Project(RevitBestanden.Map(), host);
            var wand = new FilteredElementCollector(doc).OfClass(typeof(Wall)).FirstElementId();
            host.UiApp.ActiveUIDocument.Selection.SetElementIds(new[] { wand });
            Assert.AreEqual(Result.Cancelled, host.Voer("StartSelecteerFunctie", out _));
            CollectionAssert.AreEqual(new[] { wand }, new System.Collections.Generic.List<ElementId>(host.UiApp.ActiveUIDocument.Selection.GetElementIds()));
        }
    }
}
