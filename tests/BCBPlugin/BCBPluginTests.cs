/*
 * Checks that the plugin's dealer handling renames the family of a chosen instance through its
 * rename dialog. Inside a transaction, a project gets a door family, a window family and one door
 * instance. A WinForms timer is started before Execute and waits for the RenameFamily form. It
 * first types the window's name in lower case to read the OK button's state, then enters a new
 * name and clicks OK.
 */
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using BCBPlugin;
using FamilyBeheerTests;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace BCBPluginTests
{
    [TestClass]
    public class BCBPluginTests
    {
        [TestMethod]
        public void DealerPluginHernoemtDeFamilieUitDeDialoog()
        {
            string map = RevitBestanden.Map();
            var host = new Examples.RevitHost();
            Document doc = RevitBestanden.Project(map, host);
            ElementId id = null;
            RevitBestanden.InTransactie(doc, () =>
            {
                doc.LoadFamily(RevitBestanden.Familie(map, "Deur", "OST_Doors", "900x2100"), out Family f);
                doc.LoadFamily(RevitBestanden.Familie(map, "Raam", "OST_Windows", "1200"));
                id = doc.Create.NewFamilyInstance(XYZ.Zero, (FamilySymbol)doc.GetElement(f.GetFamilySymbolIds().First()), Autodesk.Revit.DB.Structure.StructuralType.NonStructural).Id;
            });
            // Starts true so the assertion below also fails when the dialog was never answered.
            bool okAanBijRaam = true;
            var timer = new Timer { Interval = 50 };
            timer.Tick += (o, e) =>
            {
                var dialoog = Application.OpenForms.OfType<RenameFamily>().FirstOrDefault();
                if (dialoog == null) return;
                // Stopped first so a later tick does not fill in the same dialog again.
                timer.Stop();
                Control naam = dialoog.Controls.Find("familyName", true)[0];
                var ok = (Button)dialoog.Controls.Find("OK", true)[0];
                naam.Text = "raam";
                okAanBijRaam = ok.Enabled;
                naam.Text = "Voordeur";
                ok.PerformClick();
            };
            timer.Start();
            ((IBCBDealerHandling)new BCBPlugin.BCBPlugin()).Execute(host.UiApp, new System.Collections.Generic.List<ElementId> { id }, out bool gelukt);
            Assert.IsTrue(gelukt);
            Assert.IsFalse(okAanBijRaam, "an existing name, in other capitals, is refused");
            Assert.AreEqual("Voordeur", ((FamilyInstance)doc.GetElement(id)).Symbol.Family.Name);
        }
    }
}
