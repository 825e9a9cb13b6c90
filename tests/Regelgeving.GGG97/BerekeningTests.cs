/*
 * Opens a fresh store through the GebouwModelTests helpers and checks the facade sound check on
 * it. A model without usage functions passes with an OK result, and a calculation without a model
 * throws DhException.
 */
using System.IO;
using DhTests.Gebouwmodel;
using LorsaLin;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Regelgeving;
using Regelgeving.GGG97;

namespace Dh.Tests.RegelgevingGGG97
{
    /// <summary>The facade sound check run on a building model.</summary>
    [TestClass]
    public class BerekeningTests
    {
        [TestMethod]
        public void VoldoetGeluid_ModelZonderGebruiksfunctie_Voldoet_ZonderModelGeweigerd()
        {
            GebouwModelTests.Init();
            string map = Path.Combine(GebouwModelTests.Basis, "ggg97");
            // The model folder is created before Open writes the store file into it.
            Directory.CreateDirectory(Path.Combine(map, "model"));
            var gm = new DhGebouwModel.DhGebouwModel();
            Assert.IsTrue(gm.Open(GebouwModelTests.MaakMagazijn(map, m => { }), Path.Combine(map, "model", "Opslag.sdf"), true).Resultaat);
            var berekening = new Berekening { Gebouwmodel = gm };
            // A null report is accepted.
            Assert.IsTrue(berekening.VoldoetGeluid(null, out RegelgevingValidatie opmerkingen));
            Assert.AreEqual(ValidatieResultaatEnum.OK, opmerkingen.Resultaat);
            Assert.ThrowsException<DhException>(() => new Berekening().VoldoetGeluid(null, out opmerkingen));
        }
    }
}
