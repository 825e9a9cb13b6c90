using System.IO;
using DhTests.Gebouwmodel;
using LorsaLin;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Regelgeving;
using Regelgeving.Ventilatie;

namespace Dh.Tests.RegelgevingVentilatie
{
    /// <summary>The ventilation capacity check run on a building model.</summary>
    [TestClass]
    public class BerekeningTests
    {
        [TestMethod]
        public void VoldoetVentilatie_ModelZonderGebouwOfZonderModel_Geweigerd()
        {
            GebouwModelTests.Init();
            string map = Path.Combine(GebouwModelTests.Basis, "ventilatie");
            Directory.CreateDirectory(Path.Combine(map, "model"));
            var gm = new DhGebouwModel.DhGebouwModel();
            Assert.IsTrue(gm.Open(GebouwModelTests.MaakMagazijn(map, m => { }), Path.Combine(map, "model", "Opslag.sdf"), true).Resultaat);
            RegelgevingValidatie opmerkingen;
            // without a building the usage functions are looked up under an empty id, which the model refuses
            Assert.ThrowsException<DhException>(() => new Berekening { Gebouwmodel = gm }.VoldoetVentilatie(null, out opmerkingen));
            Assert.ThrowsException<DhException>(() => new Berekening().VoldoetVentilatie(null, out opmerkingen));
        }
    }
}
