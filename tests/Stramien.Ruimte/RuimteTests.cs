/*
 * Tests room geometry. Label texts combine an optional room name with the floor area in m2 and are
 * placed at the outline's smallest x. A floor outline is cleaned up by removing inner-wall stubs
 * that run out and back along the same line.
 */
using System.Linq;
using DhGeometrie;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Stramien.Ruimte;

namespace Dh.Tests.StramienRuimte127
{
    [TestClass]
    public class RuimteTests
    {
        /// <summary>
        /// Builds an x by y mm rectangle starting at x 1000 and lets CreateRoomTexts put one label
        /// in a 2D plan. It checks that the label's definition is registered in the geometry and
        /// that field (0,3) of its transformation is 1000, then returns the label's $1 text.
        /// </summary>
        static string Label(string naam, double x, double y)
        {
            var p = new DhGePunten { new DhGePunt(1000, 0, 0), new DhGePunt(1000 + x, 0, 0), new DhGePunt(1000 + x, y, 0), new DhGePunt(1000, y, 0) };
            var plan = new DhGe2DModel();
            var geo = new DhGeGeometrie();
            DhRuimteGeometrie.CreateRoomTexts(geo, plan, null, new DhGeOppervlak(new DhGePolygoon(p)), naam);
            var label = (DhGe2DObleroParametrischePlaatsing)plan[0];
            Assert.IsNotNull(geo.ModelDefinities[label.Code]);
            Assert.AreEqual(1000, label.Transformatie.GeefVeld(0, 3));
            return label.GeefTekstWaarde("$1");
        }

        [TestMethod]
        public void RuimteTekstMetNaamEnOppervlak()
        {
            // The invariant culture makes the area print with a decimal point, as in 7.5.
            System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
            // 3000 x 2500 mm is 7.5 m2. 3333 x 3000 mm is 9.999 m2, which is shown as 10. Without
            // a name, only the leading line break stays before the area.
            Assert.AreEqual("\nKeuken\n7.5 m2", Label("Keuken", 3000, 2500));
            Assert.AreEqual("\n10 m2", Label(null, 3333, 3000));
        }

        [TestMethod]
        public void RuimteTekstGeometrieMetOppervlakInVierkanteMeters()
        {
            System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
            var p = new DhGePunten { new DhGePunt(1000, 0, 0), new DhGePunt(4000, 0, 0), new DhGePunt(4000, 2500, 0), new DhGePunt(1000, 2500, 0) };
            var geo = new DhGeGeometrie();
            DhRuimteGeometrie.GeefRuimteTekstGeometrie(geo, new DhGeOppervlak(new DhGePolygoon(p)), "Keuken");
            Assert.AreEqual("Keuken\n7.5 m2", geo.Model3D.OfType<DhGe2DObleroParametrischePlaatsing>().Single().GeefTekstWaarde("$1"));
        }

        [TestMethod]
        public void GrondvlakGeeftAlleInwendigeBinnenwandenAf()
        {
            // a 4 x 4 m floor with an inner wall stub at the front and one at the back; the outline starts on the front one
            var punten = new[] { new DhGePunt(2000, 0, 0), new DhGePunt(2000, 1000, 0), new DhGePunt(2000, 0, 0), new DhGePunt(4000, 0, 0), new DhGePunt(4000, 4000, 0),
                new DhGePunt(2000, 4000, 0), new DhGePunt(2000, 3000, 0), new DhGePunt(2000, 4000, 0), new DhGePunt(0, 4000, 0), new DhGePunt(0, 0, 0) };
            var grondvlak = new DhRuimteGrondvlak(punten.Select((b, i) => new DhRuimteGrondSegment(new DhGeLijnSegment(b, punten[(i + 1) % punten.Length]))).ToList());
            // The ten points close into a loop of ten segments, because the last point links back
            // to the first. Each stub is two of those segments, out and back. Removing both stubs
            // therefore returns two walls and leaves 10 - 4 = 6 segments.
            var binnenwanden = grondvlak.VerwijderInwendigeBinnenwanden();
            Assert.AreEqual(2, binnenwanden.Count);
            Assert.AreEqual(6, grondvlak.Segmenten.Count);
        }
    }
}
