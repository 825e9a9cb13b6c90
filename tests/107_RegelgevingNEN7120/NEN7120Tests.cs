using Microsoft.VisualStudio.TestTools.UnitTesting;
using Regelgeving;
using Regelgeving.NEN7120;

namespace Dh.Tests.RegelgevingNEN7120
{
    [TestClass]
    public class NEN7120Tests
    {
        [TestMethod]
        public void Energielabel()
        {
            Assert.AreEqual("A++", TabelEnergielabel.LabelKlasseNV(0.60));
            Assert.AreEqual("A+", TabelEnergielabel.LabelKlasseNV(0.601));
            Assert.AreEqual("G", TabelEnergielabel.LabelKlasseNV(double.NaN));
        }

        [TestMethod]
        public void ZonnestralingPerHellingEnOrientatie()
        {
            // horizontal: no orientation needed (the climate data call it so); between two tabulated tilts linear
            Assert.AreEqual(Tabel21_2.l_sol(1, 0, OrientatieEnum.Zuid), Tabel21_2.l_sol(1, 0));
            double mid = (Tabel21_2.l_sol(7, 0) + Tabel21_2.l_sol(7, 30, OrientatieEnum.Z)) / 2;
            Assert.AreEqual(mid, Tabel21_2.l_sol(7, 15, OrientatieEnum.Zuid), 1e-9);
            Assert.ThrowsException<RegelgevingArgumentException>(() => Tabel21_2.l_sol(13, 0));
        }
    }
}
