/*
 * Checks the geometry container and its document wrapper against small files written to a per-run
 * temp folder, each holding two lines of three numbers. One case combines two containers,
 * parametrises the result, saves it through DhAlfaGeometrieDocument and reads it back. The other
 * cases cover a copy's independence, a file that does not exist, and the text and ok-state of
 * DhAlfaErrorStatus. Start runs once before all cases and must set Map before Lees is called.
 */
using System;
using System.IO;
using DhAlfaGeometrie;
using DhDocument;
using DhGeometrie;
using LorsaLin;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace DhAlfaGeometrieTests
{
    [TestClass]
    public class AlfaGeometrieTests
    {
        static string Map;

        [ClassInitialize]
        public static void Start(TestContext c)
        {
            DhAlfaGeometrie.DhDll.Opstarten();
            DhAlfaParamAPI.SetDynamicDllPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AlfaParamUI.arx"));
            // The "N" format gives 32 hex digits without hyphens, so every run gets its own
            // folder; nothing in this class removes it.
            Map = Path.Combine(Path.GetTempPath(), "alfatest" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Map);
        }

        /// <summary>
        /// Writes the points to naam inside Map and reads them into a new container; each case uses
        /// its own file names, so cases do not overwrite each other's files.
        /// </summary>
        static DhAlfaGeometrieContainer Lees(string naam, string punten)
        {
            string pad = Path.Combine(Map, naam);
            File.WriteAllText(pad, punten);
            var alfa = new DhAlfaGeometrieContainer();
            alfa.Read(pad);
            return alfa;
        }

        [TestMethod]
        public void SamenstellenParametriserenEnDocument()
        {
            DhAlfaGeometrieContainer kast = Lees("Kast.DWG", "0 0 0\n600 400 900\n");
            DhAlfaGeometrieContainer stijl = Lees("stijl.dwg", "0 0 0\n50 30 1000\n");
            // Shifting stijl 100 along x moves its box from x 0–50 to 100–150. After combining,
            // the minimum x of 0 therefore still comes from kast, and the top z of 1000 comes from
            // stijl, since kast stops at 900.
            stijl.Transformeer(new DhGeTransformatie(new DhGeRichting(100, 0, 0)));
            kast.StelSamen(SnedeType.BovenAanzicht, stijl, SnedeType.BovenAanzicht);
            DhGeBoundingBox box = kast.GeefBoundingBox(false, false, false, null);
            Assert.AreEqual(0, box.LinksOnderVoor.x);
            Assert.AreEqual(1000, box.RechtsBovenAchter.z);
            var parameters = new DhGeParameters();
            parameters.Add(new DhGeParameter("B", eItemWaardeType.DhString, "600"));
            parameters.Add(new DhGeParameter("H", eItemWaardeType.DhString, "900"));
            DhAlfaGeometrieContainer instantie;
            // Both values are passed as strings; the assertion expects the parametrised instance
            // to get a block name beginning with "*U".
            Assert.IsTrue(kast.Parametriseer(parameters, out instantie).Resultaat);
            StringAssert.StartsWith(instantie.BlockNaam, "*U");

            string uit = Path.Combine(Map, "samen.dwg");
            var document = new DhAlfaGeometrieDocument();
            document.BestandsNaam = uit;
            document.Inhoud = kast;
            document.Opslaan();
            // The cache is cleared between saving and reading; the second document then checks
            // that the stored combination still reaches z 1000.
            DhDocumentBeheer.VerwijderCache();
            var gelezen = new DhAlfaGeometrieDocument();
            gelezen.BestandsNaam = uit;
            Assert.IsTrue(gelezen.Lezen().Resultaat);
            box = ((DhAlfaGeometrieContainer)gelezen.Inhoud).GeefBoundingBox(false, false, false, null);
            Assert.AreEqual(1000, box.RechtsBovenAchter.z);
        }

        [TestMethod]
        public void KopieHeeftEigenBlok()
        {
            DhAlfaGeometrieContainer kast = Lees("kopiekast.dwg", "0 0 0\n600 400 900\n");
            // Growing the copy to z 2000 leaves the original at 900, so the copy does not share
            // its geometry with the original.
            var kopie = (DhAlfaGeometrieContainer)kast.WaardeCopy();
            kopie.StelSamen(SnedeType.BovenAanzicht, Lees("kopieplank.dwg", "0 0 0\n50 30 2000\n"), SnedeType.BovenAanzicht);
            Assert.AreEqual(900, kast.GeefBoundingBox(false, false, false, null).RechtsBovenAchter.z);
            Assert.AreEqual(2000, kopie.GeefBoundingBox(false, false, false, null).RechtsBovenAchter.z);
        }

        [TestMethod]
        public void ZonderTekeningGeenBlokEnGeenDocument()
        {
            var alfa = new DhAlfaGeometrieContainer();
            // Read on a path that does not exist throws nothing and leaves BlockNaam empty,
            // whereas the document reports the failure through its DhResultaat and message.
            alfa.Read(Path.Combine(Map, "ontbreekt.dwg"));
            Assert.AreEqual("", alfa.BlockNaam);
            var document = new DhAlfaGeometrieDocument();
            document.BestandsNaam = Path.Combine(Map, "ontbreekt.dwg");
            DhResultaat r = document.Lezen();
            Assert.IsFalse(r.Resultaat);
            StringAssert.Contains(r.Melding, "bestaat niet");
        }

        [TestMethod]
        public void Foutstatus()
        {
            Assert.IsTrue(new DhAlfaErrorStatus().IsOk());
            Assert.AreEqual("eKeyNotFound", new DhAlfaErrorStatus(22).ToString().Trim());
            Assert.IsFalse(new DhAlfaErrorStatus(60).IsOk());
            Assert.AreEqual("", new DhAlfaErrorStatus(19).ToString());
        }
    }
}
