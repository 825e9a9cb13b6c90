/*
 * Runs the chimney recipe step through Examples.Schoorsteen and checks its result and its
 * refusals. A missing output variable makes the step fail with a message, and so does a missing
 * instance.
 */
using System.Linq;
using DhGeometrie;
using FenteNia;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Dh.Tests.StramienSchoorsteen128
{
    [TestClass]
    public class SchoorsteenTests
    {
        [TestMethod]
        public void GemetseldeSchoorsteen_GeeftWandMetMaten()
        {
            // The last argument says whether the recipe gets its DhgUit output variable. With it,
            // the step yields one 3D item backed by at least one definition that has elements.
            DhReRuntimeRecept r = Examples.Schoorsteen.Voer(600, 400, 1200, true);
            Assert.IsTrue(r.Resultaat.Resultaat, r.Resultaat.Melding);
            var geo = (DhGeGeometrie)r.Variabelen[DhReOperatieGebouw.DhgUit].Waarde;
            Assert.AreEqual(1, geo.Model3D.Count);
            Assert.IsTrue(geo.ModelDefinities.Cast<IDhGeModelDefinitie>().Any(d => d.Elementen.Count > 0));
        }

        [TestMethod]
        public void ZonderUitvoervariabele_Geweigerd()
        {
            DhReRuntimeRecept r = Examples.Schoorsteen.Voer(600, 400, 1200, false);
            Assert.IsFalse(r.Resultaat.Resultaat);
            StringAssert.Contains(r.Resultaat.Melding, "DhgUit variabele bestaat niet");
        }

        [TestMethod]
        public void ZonderInstantie_Geweigerd()
        {
            // The module is started first. The recipe holds only the output variable, so the step
            // fails on the missing instance and reports that in its message.
            global::Stramien.Schoorsteen.DhDll.Opstarten();
            var r = new DhReRuntimeRecept { Variabelen = new DhReVariabelen() };
            r.Variabelen.Add(new DhReVariabele { Naam = DhReOperatieGebouw.DhgUit, WaardeType = LorsaLin.eItemWaardeType.DhGeometrie });
            Assert.IsFalse(new DhReOperatieSchoorsteen().VoerUit(r));
            StringAssert.Contains(r.Resultaat.Melding, "Instantie variabele bevat geen instantie");
        }
    }
}
