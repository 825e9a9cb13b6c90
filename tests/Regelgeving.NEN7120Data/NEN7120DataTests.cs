/*
 * Checks the energy carrier list: gas comes first and electricity last, and neither green gas nor
 * Onbekend is in the list.
 */
using System.Linq;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Regelgeving.NEN7120Data;

namespace Dh.Tests.RegelgevingNEN7120Data
{
    [TestClass]
    public class NEN7120DataTests
    {
        [TestMethod]
        public void Energiedragers_ElektriciteitLaatstZonderGroenGas()
        {
            var dragers = Enumeratie.Energiedragers();
            Assert.AreEqual(EnergiedragerEnum.Elektriciteit, dragers.Last());
            Assert.AreEqual(EnergiedragerEnum.Gas, dragers.First());
            Assert.IsFalse(dragers.Contains(EnergiedragerEnum.GroenGas) || dragers.Contains(EnergiedragerEnum.Onbekend));
        }
    }
}
