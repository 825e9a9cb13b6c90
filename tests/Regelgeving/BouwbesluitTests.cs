/*
 * Checks that the noise-type lookup turns text from an outdoor-space property into a
 * LawaaiSoortEnum member, matching spellings with a space, an underscore or mixed case.
 */
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Regelgeving.Bouwbesluit;

namespace Dh.Tests.Regelgeving089
{
    [TestClass]
    public class BouwbesluitTests
    {
        [TestMethod]
        public void LawaaiSoort_UitKenmerkBuitenruimte()
        {
            Assert.AreEqual(LawaaiSoortEnum.Wegverkeer, Enumeratie.VanStringNaarLawaaiSoort("wegverkeer"));
            Assert.AreEqual(LawaaiSoortEnum.HouseMuziek, Enumeratie.VanStringNaarLawaaiSoort("house muziek"));
            Assert.AreEqual(LawaaiSoortEnum.HavenspoorlijnRotterdam, Enumeratie.VanStringNaarLawaaiSoort("havenspoorlijn_Rotterdam"));
            // A digit string is not read as an enum number: like null, it falls back to NTB.
            Assert.AreEqual(LawaaiSoortEnum.NTB, Enumeratie.VanStringNaarLawaaiSoort("2"));
            Assert.AreEqual(LawaaiSoortEnum.NTB, Enumeratie.VanStringNaarLawaaiSoort(null));
        }
    }
}
