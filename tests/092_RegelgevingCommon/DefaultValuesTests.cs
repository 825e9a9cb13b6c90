using Microsoft.VisualStudio.TestTools.UnitTesting;
using Regelgeving.Common;

namespace Dh.Tests.RegelgevingCommon092
{
    [TestClass]
    public class DefaultValuesTests
    {
        [TestMethod]
        public void ForfaitaireWaarden_PerBouwjaarband()
        {
            Assert.AreEqual(0.15, DefaultValues.MinimalRcFloor(1945));
            Assert.AreEqual(0.33, DefaultValues.MinimalRcFloor(1946));
            Assert.AreEqual(0.17, DefaultValues.MinimalRcFloor(1974));
            Assert.AreEqual(3.5, DefaultValues.MinimalRcRoof(2014));
            Assert.AreEqual(0.22, DefaultValues.MinimalRcRoof(-1));
            Assert.AreEqual(2.9, DefaultValues.MinimalUGlass(2010));
        }
    }
}
