using System;
using System.Collections.Generic;
using System.IO;
using CYMELIA;
using DhDbData;
using LantaLio;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Dh.Tests.LantaLio064
{
    [TestClass]
    public class LantaLioTests
    {
        [TestMethod]
        public void WizardKeuzesVanWanden()
        {
            var Data = new SchillenData(WatVoorSchillen.Wanden);
            var Lijst = new Dictionary<int, string>();
            Assert.IsTrue(Data.GeefAlleToepassingen(Lijst));
            Assert.AreEqual("buitenwand", Lijst[1]);
            Assert.IsTrue(Data.GeefBasisTypesBijToepasingenIndex(1, Lijst));
            Assert.AreEqual(5, Lijst.Count);
            Assert.AreEqual("geïsoleerde spouwmuur", Lijst[1]);
            Assert.IsFalse(new SchillenData(WatVoorSchillen.Onbepaald).GeefAlleToepassingen(Lijst));
            Assert.AreEqual(0, Lijst.Count);
        }

        [TestMethod]
        public void CatalogusZoekenVanafLagenStapelen()
        {
            string Map = Path.Combine(Path.GetTempPath(), "lantalio_" + Guid.NewGuid().ToString("N"));
            Examples.Cymelia.MaakCatalogus(Map, new[] { "Muur:lagen stapelen", "Deur:Deuren" });
            Zoektocht.Initieer(Map, DhDbDataManager.DhDbApplicatieType.TestApplicatie01);
            ZoekController.Initieer(new System.Collections.Specialized.StringCollection { "BD" });
            try
            {
                var Zoeker = new LantaLioZoeken();
                // only names from the catalogue's option lists are taken
                Zoeker.Soort = "bestaat niet";
                Assert.IsNull(Zoeker.Soort);
                Zoeker.Zoek();
                Assert.AreEqual(Zoeker.EBOs.Count, new LantaLioZoeken().EBOs.Count);
            }
            finally { Zoektocht.Sluit(); }
        }
    }
}
