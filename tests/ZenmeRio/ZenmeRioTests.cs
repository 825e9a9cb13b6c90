/*
 * Drives the Revit commands through a test host that loads the command assembly and opens
 * documents. DigiHuis sets up a configured home folder with a family template directory and points
 * the temp folder variable into the test folder. The tests check that the zero-point command
 * places its family once at the origin, cancels on a project and fails without a template, and
 * that the rename dialog changes only types with the old manufacturer value.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using FamilyBeheerTests;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace ZenmeRioTests
{
    [TestClass]
    public class ZenmeRioTests
    {
        static Examples.RevitHost Host(string klasse)
        {
            var host = new Examples.RevitHost();
            // The host loads the assembly that holds the commands and the given class name.
            host.Start(typeof(ZenmeRio.PlaatsNulPunt).Assembly.Location, klasse);
            return host;
        }

        /// <summary>
        /// The configured home path and the environment variable are process-wide, so each call
        /// overwrites what an earlier test set. With metTemplate false the template directory stays
        /// empty.
        /// </summary>
        static string DigiHuis(string map, bool metTemplate)
        {
            string digihuis = Path.Combine(map, "DigiHuis");
            Directory.CreateDirectory(Path.Combine(digihuis, "Revit", "2024", "Family Templates"));
            if (metTemplate) File.WriteAllText(Path.Combine(digihuis, "Revit", "2024", "Family Templates", "BCB Algemeen Model.rft"), "#revit-standin family\ncategorie; OST_GenericModel\n");
            LorsaLin.DhConfiguratie.ZetDigiHuisPad(digihuis);
            Environment.SetEnvironmentVariable("DH_REVIT_TEMPMAP", Path.Combine(map, "temp"));
            return digihuis;
        }

        [TestMethod]
        public void PlaatsNulPuntPlaatstHetNulpuntEenKeer()
        {
            string map = RevitBestanden.Map();
            DigiHuis(map, true);
            var host = Host("ZenmeRio.PlaatsNulPunt");
            Document doc = host.Open(RevitBestanden.Familie(map, "Kast", "OST_GenericModel", "600"));
            Assert.AreEqual(Result.Succeeded, host.Voer("PlaatsNulPunt", out _));
            // The first run writes the zero-point family to the temp folder.
            Assert.IsTrue(File.Exists(Path.Combine(map, "temp", "BCB-Nulpunt.rfa")));
            // The second run succeeds without adding a second instance.
            Assert.AreEqual(Result.Succeeded, host.Voer("PlaatsNulPunt", out _));
            var nulpunten = new FilteredElementCollector(doc).OfClass(typeof(FamilyInstance)).Where(e => e.Name == "BCB-Nulpunt").ToList();
            Assert.AreEqual(1, nulpunten.Count);
            // The single instance stands at the origin.
            Assert.IsTrue(((LocationPoint)nulpunten[0].Location).Point.IsAlmostEqualTo(XYZ.Zero));
        }

        [TestMethod]
        public void PlaatsNulPuntWeigertEenProjectEnEenOntbrekendeTemplate()
        {
            string map = RevitBestanden.Map();
            DigiHuis(map, false);
            var host = Host("ZenmeRio.PlaatsNulPunt");
            RevitBestanden.Project(map, host);
            // A project document is refused with Cancelled; after opening a family without a
            // template in place, the result is Failed.
            Assert.AreEqual(Result.Cancelled, host.Voer("PlaatsNulPunt", out _));
            host.Open(RevitBestanden.Familie(map, "Kast", "OST_GenericModel", "600"));
            Assert.AreEqual(Result.Failed, host.Voer("PlaatsNulPunt", out _));
        }

        [TestMethod]
        public void RenameFabrikantHernoemtAlleenDeOudeFabrikant()
        {
            string map = RevitBestanden.Map();
            string families = Path.Combine(map, "Families");
            // kast has two types and only K600 has the old value; deur has none, so it must stay
            // unchanged.
            File.WriteAllText(Path.Combine(families, "kast.rfa"), "#revit-standin family\nparameter; ALL_MODEL_MANUFACTURER; Text; 0\ntype; K600; ALL_MODEL_MANUFACTURER=Acme\ntype; K900; ALL_MODEL_MANUFACTURER=Bcme\n");
            string deur = Path.Combine(families, "deur.rfa");
            File.WriteAllText(deur, "#revit-standin family\nparameter; ALL_MODEL_MANUFACTURER; Text; 0\ntype; D; ALL_MODEL_MANUFACTURER=Bcme\n");
            var host = Host("ZenmeRio.RenameFabrikant:ZenmeRio.Availability");
            RevitBestanden.Project(map, host);
            string info = null;
            // The dialog opens while Voer runs, so a 50 ms timer fills in folder, old and new
            // value, clicks OK, reads the info label and closes the dialog.
            var timer = new Timer { Interval = 50 };
            timer.Tick += (o, e) =>
            {
                var dialoog = Application.OpenForms.OfType<ZenmeRio.FormRenameFabrikant>().FirstOrDefault();
                if (dialoog == null) return;
                timer.Stop();
                dialoog.Controls.Find("tbMap", true)[0].Text = families;
                dialoog.Controls.Find("tbOud", true)[0].Text = "Acme";
                dialoog.Controls.Find("tbNieuw", true)[0].Text = "Nieuwco";
                ((Button)dialoog.Controls.Find("btOk", true)[0]).PerformClick();
                info = dialoog.Controls.Find("lbInfo", true)[0].Text;
                dialoog.Close();
            };
            timer.Start();
            string deurVoor = File.ReadAllText(deur);
            Assert.AreEqual(Result.Succeeded, host.Voer("RenameFabrikant", out _));
            // Only kast counts as changed: K600 gets the new value, K900 keeps its own, and the
            // deur file is identical to before.
            Assert.AreEqual("1 families aangepast.", info);
            StringAssert.Contains(File.ReadAllText(Path.Combine(families, "kast.rfa")), "K600; ALL_MODEL_MANUFACTURER=Nieuwco");
            StringAssert.Contains(File.ReadAllText(Path.Combine(families, "kast.rfa")), "K900; ALL_MODEL_MANUFACTURER=Bcme");
            Assert.AreEqual(deurVoor, File.ReadAllText(deur), "a family without the old manufacturer is not saved");
        }
    }
}
