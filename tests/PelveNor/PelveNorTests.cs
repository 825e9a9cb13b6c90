/*
 * Writes and reads IFC2X3 models through the native IFC engine wrappers. It also tests helpers
 * that build on them: the instance cache, NL-SfB layer assignment, Lab colour conversion, WUID
 * shortening and names kept per WUID. Helper methods create instances in the model held by a
 * DhIfcCacheManager. Extent reads all instances of one entity back as handles from a reopened
 * file. Handles are plain long values, and attribute values come back through ref parameters.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DhGeometrie;
using LorsaLin;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using PelveNor;
using WUIDService;

namespace Dh.Tests.PelveNor047
{
    [TestClass]
    public class PelveNorTests
    {
        /// <summary>
        /// A new, empty IFC2X3 model inside a cache, for tests that never write a file.
        /// </summary>
        static DhIfcCacheManager NieuwModel() => new DhIfcCacheManager(DhIfcDll.sdaiCreateModelBN(0, "", "IFC2X3"), "Dh");

        static long[] Extent(long model, string klasse)
        {
            // Copies the handle of every instance of the class into an array, one element at a
            // time. An empty extent gives an empty array.
            long lijst = DhIfcDll.sdaiGetEntityExtentBN(model, klasse);
            var uit = new long[DhIfcDll.sdaiGetMemberCount(lijst)];
            for (int i = 0; i < uit.Length; i++)
                DhIfcDll.engiGetAggrElement(lijst, i, DhIfcDll.sdaiINSTANCE, ref uit[i]);
            return uit;
        }

        [TestMethod]
        public void Gebouw_NaarIfcEnTerug()
        {
            long model = DhIfcDll.sdaiCreateModelBN(0, "", "IFC2X3");
            var cache = new DhIfcCacheManager(model, "Dh");
            long project = DhIfcCommonInstances.Project("Woning", "rijwoning", cache);
            // Passes two compound angles in degrees, minutes and seconds, 52°5'30" and 4°53'12",
            // plus 1.5.
            var site = DhIfcCommonInstances.Site("Perceel", new DhIfcCompoundPlaneAngleMeasure(52, 5, 30), new DhIfcCompoundPlaneAngleMeasure(4, 53, 12), 1.5, cache);
            var gebouw = DhIfcCommonInstances.Building("Woning 1", new[] { "Vlinderstraat 1" }, "1234 AB", "Dorp", "Nederland", site.PlacementId, cache);
            DhIfcCommonInstances.RelAggregates("Project", "", project, site.Id, cache);
            DhIfcCommonInstances.RelAggregates("Site", "", site.Id, gebouw.Id, cache);
            // The spatial tree runs project, site, building, storey, linked by RelAggregates. The
            // storey's placement sits 2800 above the building's placement.
            long laag = DhIfcCommonInstances.LocalPlacement(new DhGeTransformatie(new DhGePunt(0, 0, 2800)), gebouw.PlacementId, cache);
            long verdieping = DhIfcCommonInstances.BuildingStorey("Verdieping", laag, 2800, cache);
            // Each wall is placed on the storey's placement, contained in the storey, and given a
            // property set with one double and one long property.
            foreach (string naam in new[] { "Gevel", "Scheidingswand" })
            {
                var wand = DhIfcCommonInstances.Product("IfcWall", naam, new DhGeTransformatie(), laag, cache);
                DhIfcCommonInstances.RelContainedInSpatialStructure("Bouwlaag", wand.Id, verdieping, cache);
                DhIfcCommonInstances.RelDefinesByProperties("Eigenschappen", wand.Id,
                    DhIfcCommonInstances.PropertySet("Pset_Dh", wand.Id, new[] { new DhIfcProperty("Dikte", 300.0, "mm"), new DhIfcProperty("Lang", 5L) }, cache), cache);
            }
            string bestand = Path.Combine(Path.GetTempPath(), "pelvenor" + Guid.NewGuid().ToString("N") + ".ifc");
            DhIfcDll.sdaiSaveModelBN(model, bestand);
            // A STEP physical file begins with this header.
            StringAssert.StartsWith(File.ReadAllText(bestand), "ISO-10303-21;");

            long terug = DhIfcDll.sdaiOpenModelBN(0, bestand, "IFC2X3");
            long storey = Extent(terug, "IFCBUILDINGSTOREY").Single();
            long elevation = 0;
            // Elevation is read as a REAL into a long, so its bits are turned back into a double
            // before comparing with 2800.
            Assert.AreNotEqual(0, DhIfcDll.sdaiGetAttrBN(storey, "Elevation", DhIfcDll.sdaiREAL, ref elevation));
            Assert.AreEqual(2800.0, BitConverter.Int64BitsToDouble(elevation));
            CollectionAssert.AreEqual(new[] { "Gevel", "Scheidingswand" }, Extent(terug, "IFCWALL").Select(w => DhIfcDll.sdaiGetStringAttrBN(w, "Name")).ToArray());
            long bevat = Extent(terug, "IFCRELCONTAINEDINSPATIALSTRUCTURE").Single();
            Assert.AreEqual(storey, DhIfcDll.sdaiGetInstanceAttrBN(bevat, "RelatingStructure"));
            Assert.AreEqual(2, DhIfcDll.sdaiGetMemberCount(DhIfcDll.sdaiGetAggregationAttrBN(bevat, "RelatedElements")));
            Assert.AreEqual(2, Extent(terug, "IFCPROPERTYSET").Length);
            // Both walls have the same 300 mm Dikte, and the cache shares instances with equal
            // content, so only one single value is kept. The long Lang adds none.
            Assert.AreEqual(1, Extent(terug, "IFCPROPERTYSINGLEVALUE").Length, "een long is geen eigenschapswaarde");
            Assert.AreEqual("Nederland", DhIfcDll.sdaiGetStringAttrBN(Extent(terug, "IFCPOSTALADDRESS").Single(), "Country"));
            var ids = new[] { "IFCPROJECT", "IFCSITE", "IFCBUILDING", "IFCBUILDINGSTOREY", "IFCWALL", "IFCRELAGGREGATES", "IFCPROPERTYSET" }
                .SelectMany(k => Extent(terug, k)).Select(i => DhIfcDll.sdaiGetStringAttrBN(i, "GlobalId")).ToList();
            // Expects 10 distinct ids: one each for project, site, building and storey, plus two
            // walls, two aggregate relations and two property sets.
            Assert.AreEqual(10, ids.Distinct().Count());
            const string tekens = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz_$";
            // A GlobalId packs the 128-bit GUID into 22 characters of 6 bits each, which gives 132
            // bits. The first character carries only the top 2 bits, so it is at most '3'.
            Assert.IsTrue(ids.All(id => id.Length == 22 && id[0] <= '3' && id.All(c => tekens.IndexOf(c) >= 0)), string.Join(" ", ids));
        }

        [TestMethod]
        public void Cache_GelijkeInhoudEenInstantie()
        {
            var cache = NieuwModel();
            // Equal content gives back the same handle, while forceUnique makes a new instance
            // anyway.
            Assert.AreEqual(DhIfcCommonInstances.CartesianPoint(1, 2, 3, cache), DhIfcCommonInstances.CartesianPoint(1, 2, 3, cache));
            Assert.AreNotEqual(DhIfcCommonInstances.CartesianPoint(1, 2, 3, cache), DhIfcCommonInstances.CartesianPoint(1, 2, 3, cache, forceUnique: true));
            Assert.AreEqual(DhIfcCommonInstances.OwnerHistory(cache), DhIfcCommonInstances.OwnerHistory(cache));
            Assert.AreEqual(DhIfcCommonInstances.Material("hout", cache),
                cache.FindInstance("IFCMATERIAL", new Dictionary<string, DhIfcValue> { { "Name", new DhIfcPrimitiveValue("hout") } }, out _));
            // FindInstance gives 0 and a null out value when nothing matches.
            Assert.AreEqual(0, cache.FindInstance("IFCMATERIAL", new Dictionary<string, DhIfcValue> { { "Name", new DhIfcPrimitiveValue("staal") } }, out var geen));
            Assert.IsNull(geen);
            // An instance with an empty entity name is refused with DhException. An int primitive
            // value is not supported.
            Assert.ThrowsException<DhException>(() => cache.AddInstance(new DhIfcInstance("", new Dictionary<string, DhIfcValue>())));
            Assert.ThrowsException<NotImplementedException>(() => new DhIfcPrimitiveValue(5));
        }

        [TestMethod]
        public void NLSfB_RegelsOpVolgordeAnderLaagUitOmschrijving()
        {
            var nlsfb = new NLSfBAssigner();
            // An IfcWindow goes to 31.20 even on layer 21. A "Voorzetwand" description gives
            // non-structural 21.20, and a plain gevel gives 21.10. A //l28.10 tag in the
            // description wins over layer 99, "22.2" is read as 22.20, and layer 99 with no
            // matching rule gives null.
            Assert.AreEqual("31.20 Buitenwandopeningen; gevuld met ramen", nlsfb.GeefLaag("21 Gevels", "IfcWindow", "raam"));
            Assert.AreEqual("21.20 Buitenwanden; niet constructief", nlsfb.GeefLaag("21", "IFCWALL", "Voorzetwand keuken"));
            Assert.AreEqual("21.10 Buitenwanden; constructief", nlsfb.GeefLaag("21", "IfcWall", "gevel"));
            Assert.AreEqual("28.10 Hoofddraagconstructies; kolommen en liggers", nlsfb.GeefLaag("99 Overig", "IfcBeam", "latei //l28.10"));
            Assert.AreEqual("22.20 Binnenwanden; niet constructief", nlsfb.GeefLaag("22.2 Binnen", "IfcWall", "wand"));
            Assert.IsNull(nlsfb.GeefLaag("99", "IfcWall", "wand"));
        }

        [TestMethod]
        public void Kleur_RgbNaarLabEnTerug()
        {
            // RGB (200,50,40) gives a lightness of about 47.1 with positive a and b. Converting
            // back yields the same three bytes.
            var lab = LabConverter.RGBtoLab(200, 50, 40);
            Assert.AreEqual(47.1, lab.Item1, 0.1);
            Assert.IsTrue(lab.Item2 > 0 && lab.Item3 > 0);
            Assert.AreEqual(Tuple.Create((byte)200, (byte)50, (byte)40), LabConverter.LabtoRGB(lab.Item1, lab.Item2, lab.Item3));
        }

        [TestMethod]
        public void Wuids_EenmaalVerkortEnNaamPerWuidOnthouden()
        {
            using (var host = new WUIDServiceHost())
            {
                host.VertrouwCertificaat();
                // Points the shortener at the local host, and the variable is cleared again before
                // the checks. Three inputs with one repeat give two entries, one per distinct long
                // WUID, each with its own short form.
                Environment.SetEnvironmentVariable("DH_WUID_SERVICE_URL", host.Eindpunt);
                string a = "gevel/" + new string('a', 1000), b = "dak/" + new string('b', 1000);
                var kort = DhWuidShortener.ShortenWuids(new[] { a, b, a });
                Environment.SetEnvironmentVariable("DH_WUID_SERVICE_URL", null);
                Assert.AreEqual(2, kort.Count);
                Assert.AreNotEqual(kort[a], kort[b]);
            }
            string wuid = Guid.NewGuid().ToString();
            Assert.AreEqual("kozijn K1", InstantieVanWuidCache.GeefNaam(wuid, new DhObject.DhInstantieDefinitie { Naam = "kozijn K1" }));
            // The name stored for a WUID is kept, so a later call with another definition still
            // returns "kozijn K1".
            Assert.AreEqual("kozijn K1", InstantieVanWuidCache.GeefNaam(wuid, new DhObject.DhInstantieDefinitie { Naam = "deur" }));
        }
    }
}
