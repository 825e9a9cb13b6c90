/*
 * Opens a fresh store through the GebouwModelTests helpers and checks the chapter 4 area check on
 * it. Without usage functions the check fails with a single error, and without a model it throws
 * DhException.
 */
using System.IO;
using System.Linq;
using DhTests.Gebouwmodel;
using LorsaLin;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Regelgeving;
using Regelgeving.Gebieden;

namespace Dh.Tests.RegelgevingGebieden
{
    /// <summary>The area checks of chapter 4 run on a building model.</summary>
    [TestClass]
    public class BerekeningTests
    {
        [TestMethod]
        public void VoldoetGebieden_ModelZonderGebruiksfunctie_VoldoetNiet_ZonderModelGeweigerd()
        {
            GebouwModelTests.Init();
            string map = Path.Combine(GebouwModelTests.Basis, "gebieden");
            // The model folder has to exist before Open creates the store in it.
            Directory.CreateDirectory(Path.Combine(map, "model"));
            var gm = new DhGebouwModel.DhGebouwModel();
            Assert.IsTrue(gm.Open(GebouwModelTests.MaakMagazijn(map, m => { }), Path.Combine(map, "model", "Opslag.sdf"), true).Resultaat);
            // a model without usage functions fails chapter 4 with one error
            Assert.IsFalse(new Berekening { Gebouwmodel = gm }.VoldoetGebieden(null, out RegelgevingValidatie resultaten));
            // Single also checks that there is exactly one error.
            Assert.AreEqual("Geen gebruiksfuncties gevonden in het model", resultaten.Fouten.Single().Melding);
            Assert.ThrowsException<DhException>(() => new Berekening().VoldoetGebieden(null, out resultaten));
        }
    }
}
