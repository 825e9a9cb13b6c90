/*
 * Fills a building model through GebouwModelTests.Vul with a "Woonkamer" and, with the other flag,
 * a "Slaapkamer". It exports the model to a temporary XML file and reads the file back. Only one
 * construction, the living room's wall, and the one room that refers to it may appear.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using DhGebouwModelTolk;
using DhTests.Gebouwmodel;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace DhTests.GebouwmodelTolk
{
    [TestClass]
    public class ExportTests
    {
        [TestMethod]
        public void Export_SchrijftVlakkeConstructies_EnAlleenRuimtesDieDaaraanHangen()
        {
            GebouwModelTests.Start(null);
            var gm = new DhGebouwModel.DhGebouwModel();
            gm.Nieuw(GebouwModelTests.Magazijn);
            GebouwModelTests.Vul(gm, false, "Woonkamer");
            GebouwModelTests.Vul(gm, true, "Slaapkamer");
            string pad = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
            // The list that Exporteer returns must be empty.
            Assert.AreEqual(0, new DhGebouwModelXmlExport { GebouwModel = gm }.Exporteer(pad).Count);

            var doc = new XmlDocument();
            doc.Load(pad);
            // The file is deleted once loaded, since all checks run on the XmlDocument.
            File.Delete(pad);
            XmlNode wand = doc.SelectSingleNode("/gebouwmodel[@versie='1']/constructies/constructie");
            Assert.AreEqual(1, doc.SelectNodes("//constructie").Count);
            Assert.AreEqual("wand Woonkamer", wand.Attributes["naam"].Value);
            // Flat geometry is written as space-separated coordinates with a trailing space:
            // (0,0,0), (3000,0,0), (3000,0,2600), a wall 3000 wide and 2600 high.
            Assert.AreEqual("0 0 0 3000 0 0 3000 0 2600 ", wand.SelectSingleNode("geometrie[@type='vlak']").InnerText);
            XmlNode ruimte = doc.SelectSingleNode("//ruimtes/ruimte");
            Assert.AreEqual(1, doc.SelectNodes("//ruimte").Count);
            Assert.AreEqual("Woonkamer", ruimte.Attributes["naam"].Value);
            // The room links to the wall through the wall's id attribute.
            Assert.AreEqual(wand.Attributes["id"].Value, ruimte.SelectSingleNode("constructieids").InnerText.Trim());
        }
    }
}
