/*
 * Exercises helper functions around the frame session. The KozijnHulp example lists the help tools
 * and runs two of them. A 3 x 2 grid is written as an XML matrix. The bundle's test wizards are
 * run, and those only exist while DhKozijnWzKern.DebugOpties is on.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using CYMELIA;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using TelroRix;

namespace Dh.Tests.TelroRixUI075
{
    [TestClass]
    public class KozijnHulpTests
    {
        [TestMethod]
        public void HulpToolsOpDeKozijnSessie()
        {
            string map = Path.Combine(Path.GetTempPath(), "kozijnhulp_" + Guid.NewGuid().ToString("N"));
            string uit = Voorbeeld.Draai("KozijnHulp \"" + map + "\" 1800 1500 2 2 \"Sessie informatie\" \"Naar Abstract kozijn converteren\"");
            // The example's folder is removed right after the run. An IOException while deleting
            // is ignored, so the checks on the output still run.
            try { Directory.Delete(map, true); } catch (IOException) { }
            StringAssert.Contains(uit, "tools: Serie informatie, Sessie informatie, Serie configuratie bestand, Matrix export bestand, Icoon opslaan - 2D, Icoon opslaan - 3D, Naar Abstract kozijn converteren, Transformeer geometrie");
            StringAssert.Contains(uit, "Kozijn: voorbeeld (3)" + Environment.NewLine + "Series: 0");
            StringAssert.Contains(uit, "melding Fout: Er is geen abstracte serie.");
        }

        [TestMethod]
        public void MatrixGeeftDeVlakkenVanHetGrid()
        {
            var sessie = new DhKozijnSessie();
            DhKozijnSessieFactory.ZetKozijnSessieFunctie(() => sessie);
            sessie.ZetUserInstellingenValidatie();
            sessie.GebruikerInstellingen.Kolommen = 3;
            sessie.GebruikerInstellingen.Rijen = 2;
            sessie.Kozijn = new DhKozijn(1, null) { MerkCode = "4" };
            sessie.Kozijn.kozijn_Oprekken(sessie.Kozijn.ActiefSegment.Grid, sessie, 1800, 1500, true, true, false);
            XmlElement matrix = sessie.Kozijn.XmlMatrixWrite().DocumentElement;
            Assert.AreEqual("4", matrix.GetAttribute("Merk"));
            // 1800 / 3 = 600 wide and 1500 / 2 = 750 high, so all six cells read 600x750. The last
            // cell carries R1C2.
            CollectionAssert.AreEqual(Enumerable.Repeat("600x750", 6).ToArray(), matrix.ChildNodes.Cast<XmlElement>().Select(v => v.GetAttribute("Breedte") + "x" + v.GetAttribute("Hoogte")).ToArray());
            Assert.AreEqual("R1C2", ((XmlElement)matrix.LastChild).GetAttribute("Indeling"));
        }

        [TestMethod]
        public void TestWizardsViaDeBundel()
        {
            // The flag is static, so the finally block resets it for the other tests whatever
            // happens here.
            DhKozijnWzKern.DebugOpties = true;
            try
            {
                DhWzBundel bundel = DhWzBundel.Create(Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "DhWz*.dll"));
                bundel.GebouwController = new CYMELIA.Gebouw.DhGebouwController(new Version(1, 0));
                DhWzResultaat res = null;
                // PostExecute hands over each wizard's result, so res holds the result of the
                // latest Execute.
                bundel.PostExecute = (naam, r, arg) => res = r;
                // without a project to open the test dwelling stops before its dialog
                Assert.IsTrue(bundel.Find("Woning koning test").Execute());
                Assert.IsTrue(res.IsAfgebroken);
                // a target without a colour is left as it is
                Assert.IsTrue(bundel.Find("Kozijn KleurenTest").Execute());
                Assert.IsTrue(res.IsGeslaagd);
                // Called directly with null, the colour test returns false.
                Assert.IsFalse(DhKozijnAPI.DoeEenKleurTest(null));
            }
            finally
            {
                DhKozijnWzKern.DebugOpties = false;
            }
        }
    }
}
