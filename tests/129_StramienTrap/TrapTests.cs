using System.Linq;
using DhGeometrie;
using FenteNia;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Dh.Tests.StramienTrap129
{
    [TestClass]
    public class TrapTests
    {
        static int Treden(string naam)
        {
            DhReRuntimeRecept r = Examples.Trap.Voer(naam, true, "aantrede=230", "hoogte=2700", "optreden=13");
            Assert.IsTrue(r.Resultaat.Resultaat, r.Resultaat.Melding);
            var geo = (DhGeGeometrie)r.Variabelen[DhReOperatieGebouw.DhgUit].Waarde;
            var defs = geo.ModelDefinities.Cast<IDhGeModelDefinitie>().ToList();
            Assert.AreEqual(5, geo.Snedes.Count);
            Assert.AreEqual(defs.Count, defs.Select(d => d.Code).Distinct().Count());
            return defs.Single(d => d.Code.StartsWith("#Z")).Elementen.Count;
        }

        [TestMethod]
        public void RechteTrapEnTrapMetKwart()
        {
            Assert.AreNotEqual(Treden("rechte steektrap"), Treden("trap met onderkwart"));
        }

        [TestMethod]
        public void ZonderUitvoervariabele()
        {
            DhReRuntimeRecept r = Examples.Trap.Voer("rechte steektrap", false, "aantrede=230", "hoogte=2700", "optreden=13");
            Assert.IsFalse(r.Resultaat.Resultaat);
            StringAssert.Contains(r.Resultaat.Melding, "DhgUit variabele bestaat niet");
        }
    }
}
