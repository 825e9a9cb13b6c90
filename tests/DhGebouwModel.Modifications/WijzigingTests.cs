/*
 * Builds a dwelling in the store and project shared with GevelTests and renames one of its
 * facades. It then applies an UpdateDwellingModification through BuildingModelModifier and checks
 * what the update produced and the ids it returned. It also writes the modifier's history to XML
 * and reads it into a new BuildingModelModificationHistory to compare the entry and its log line.
 */
using System.Linq;
using System.Xml;
using Dh.Tests.DhGebouwModelGrid038;
using DhGebouwModel.Grid;
using DhGebouwModel.Modifications;
using GalreLin;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Dh.Tests.DhGebouwModelModifications039
{
    /// <summary>UpdateDwellingModification on a dwelling from roof lines after an edit, and its history through XML.</summary>
    [TestClass]
    public class WijzigingTests
    {
        [ClassInitialize]
        public static void Start(TestContext c) { GevelTests.Start(c); DhDll.Opstarten(); }

        [ClassCleanup]
        public static void Stop() => GevelTests.Haak(false);

        [TestMethod]
        public void WoningBijwerkenNaWijzigingStaatInDeGeschiedenisOokNaXml()
        {
            var woning = new GridConstructionCreator(UpdateDwelling: (w, m, s, g) => { }).CreateDwellingFromRooflines(InstanceDefaults.HardcodedDefaults, GevelTests.model, GevelTests.magazijn,
                new[] { WoninggridTests.Zadeldak(0, 5700, 6000, 9500) });
            // Renaming a facade is the edit that the update follows.
            GevelTests.model.WijzigInstantieEigenschapWaarde(woning.GetSubInstances(StructureItem.BuildingFacades).First().ObjectId, Property.ConstructionName, "voorgevel");
            var wijziger = new BuildingModelModifier(GevelTests.model, GevelTests.magazijn);
            // on a grid model the update (123's DwellingSanitizer) gives the windows their obstructions and overhangs
            GevelTests.model.ModelType = DhObject.InstantiesModelType.Stramien;
            LorsaLin.DhBasisGuidLijst ids;
            try { ids = wijziger.ApplyModification(new UpdateDwellingModification(woning.ObjectId, new AutomatedTrigger())); }
            finally { GevelTests.model.ModelType = DhObject.InstantiesModelType.Klassiek; }
            // The update must have added at least one instance of class SFN.
            Assert.IsTrue(GevelTests.model.GeefAlleInstanties().Cast<System.Guid>().Select(GevelTests.model.GeefInstantie).Any(i => i.Klasse == DorviNo.DhDbKlasseEnum.SFN));
            // The modification reports only the dwelling's id.
            Assert.AreEqual(woning.ObjectId, ids.Cast<System.Guid>().Single());
            var xml = new XmlDocument();
            // The history is written under a "wijzigingen" root element and read back from that
            // element's first child.
            wijziger.History.XmlWrite(xml.AppendChild(xml.CreateElement("wijzigingen")));
            var terug = new BuildingModelModificationHistory();
            terug.XmlRead(xml.DocumentElement.FirstChild);
            Assert.AreEqual(woning.ObjectId, terug.History.Single().InstanceIds[0]);
            // The log ends with the update line for this dwelling, followed by a newline.
            StringAssert.EndsWith(terug.GenerateLog(), "Update dwelling on " + woning.ObjectId + "\n");
        }
    }
}
