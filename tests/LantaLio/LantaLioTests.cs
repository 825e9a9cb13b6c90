/*
 * Checks the wall choices the shells wizard offers and the catalogue search of an example program
 * run from the command line. The first test reuses one dictionary across calls, and each call
 * refills it: five basic types, then zero after a failed call. The second test only inspects the
 * program's printed text.
 */
using System;
using System.Collections.Generic;
using System.IO;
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
            // Index 1 is buitenwand. It has five basic types, and the first is the geïsoleerde
            // spouwmuur.
            Assert.IsTrue(Data.GeefBasisTypesBijToepasingenIndex(1, Lijst));
            Assert.AreEqual(5, Lijst.Count);
            Assert.AreEqual("geïsoleerde spouwmuur", Lijst[1]);
            // An undetermined kind gives false and leaves the dictionary empty.
            Assert.IsFalse(new SchillenData(WatVoorSchillen.Onbepaald).GeefAlleToepassingen(Lijst));
            Assert.AreEqual(0, Lijst.Count);
        }

        [TestMethod]
        public void CatalogusZoekenVanafLagenStapelen()
        {
            string Map = Path.Combine(Path.GetTempPath(), "lantalio_" + Guid.NewGuid().ToString("N"));
            string Uit = Dh.Tests.Voorbeeld.Draai("LantaLio \"" + Map + "\" \"Muur:lagen stapelen:Steen\" \"Vloer:lagen stapelen\" Steen:steen Deur:Deuren -- \"Opbouw=Muur BDOPB\" \"Patroon=bestaat niet\"");
            // The output folder is removed right after the run, and only the printed text is
            // checked. A failed delete is ignored.
            try { Directory.Delete(Map, true); } catch (IOException) { }
            // Each layer stack is listed with its three variants, separated by slashes, and both
            // stacks end up on one line.
            StringAssert.Contains(Uit, "catalogus: lagen stapelen/Muur BDMS/Muur BDOPB/Muur BDPA, lagen stapelen/Vloer BDMS/Vloer BDOPB/Vloer BDPA" + Environment.NewLine);
            // a name that is not among the catalogue's options is not taken
            StringAssert.Contains(Uit, "soort , opbouw Muur BDOPB, patroon ,");
            StringAssert.Contains(Uit, "gevonden: lagen stapelen/Muur BDMS/Muur BDOPB/Muur BDPA" + Environment.NewLine);
            StringAssert.Contains(Uit, "schil Muur: Onderdelen Steen" + Environment.NewLine);
        }

    }
}
