using System;
using System.Collections.Generic;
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

    }
}
