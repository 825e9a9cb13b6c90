/*
 * Builds throwaway data folders and checks how DhAppDhInfoLos reads them: parameter definitions
 * for the registered applications, tab-separated tables through DhBouwdelenDbInfo and its sibling
 * readers, and groups through DhVoorrangsRegelsDBInfo. Map writes the files, Pset renders one
 * property-set definition as XML, and Namen flattens a variable list to one comparable string.
 * Some cases change global paths; the path set by ZetDigiHuisPad and
 * DhGrondstoffenDbInfo.DatabasePad are reset in finally blocks, while DhLagenDbInfo.DatabasePad
 * stays set after its case.
 */
using System;
using System.IO;
using System.Linq;
using DhAppDhInfoLos;
using IDhAppDhInfoLos;
using LorsaLin;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace DhAppDhInfoLosTests
{
    [TestClass]
    public class DhAppDhInfoLosTests
    {
        /// <summary>
        /// Arguments alternate a relative path and its content, so their count must be even. For
        /// ("a/b.txt", "x") it creates folder a under a new info&lt;guid&gt; folder and writes
        /// b.txt there; called without arguments, it returns a folder that is not created.
        /// </summary>
        static string Map(params string[] NaamEnInhoud)
        {
            string map = Path.Combine(Path.GetTempPath(), "info" + Guid.NewGuid().ToString("N"));
            for (int i = 0; i < NaamEnInhoud.Length; i += 2)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(map, NaamEnInhoud[i])));
                File.WriteAllText(Path.Combine(map, NaamEnInhoud[i]), NaamEnInhoud[i + 1]);
            }
            return map;
        }

        /// <summary>
        /// Each eigenschap is split on spaces: the first token becomes the PropertyDef name and the
        /// second its data type, so "Ref IfcIdentifier" gives name Ref with type IfcIdentifier.
        /// </summary>
        static string Pset(string naam, string klasse, params string[] eigenschappen) =>
            "<PropertySetDef><IfcVersion version=\"2x3 TC1\"/><Name>" + naam + "</Name><ApplicableClasses><ClassName>" + klasse +
            "</ClassName></ApplicableClasses><PropertyDefs>" + string.Concat(eigenschappen.Select(e => "<PropertyDef><Name>" + e.Split(' ')[0] +
            "</Name><PropertyType><TypePropertySingleValue><DataType type=\"" + e.Split(' ')[1] + "\"/></TypePropertySingleValue></PropertyType></PropertyDef>")) +
            "</PropertyDefs></PropertySetDef>";

        /// <summary>
        /// Gives "Naam:WaardeType" pairs joined by commas in list order, such as
        /// "Dikte:DhDouble,Merk:DhString".
        /// </summary>
        static string Namen(DhBasisVariabelen v) => string.Join(",", Enumerable.Range(0, v.Count).Select(i => v[i].Naam + ":" + v[i].WaardeType));

        [TestMethod]
        public void RegisteredApplications_ReadRevitParametersAndIfcPropertySets()
        {
            // The files sit under root/Data/Database. db is root/Data, and its parent, root, is
            // passed to ZetDigiHuisPad. b.xml lies one folder deeper and names its class IFCWALL,
            // yet its set is still expected for IfcWall.
            string db = Path.Combine(Map(
                "Data/Database/RevitSharedParameters.xml", "<v nummer=\"1\"><t naam=\"Walls\" omschrijving=\"Wanden\"><p naam=\"Dikte\" waardetype=\"Getal\" omschrijving=\"mm\"/><p naam=\"Merk\" waardetype=\"Tekst\"/></t></v>",
                "Data/Database/IFCPSet/a.xml", Pset("Pset_WallCommon", "IfcWall", "Ref IfcIdentifier", "Extern IfcLogical", "U IfcThermalTransmittanceMeasure", "N IfcInteger"),
                "Data/Database/IFCPSet/sub/b.xml", Pset("Pset_Dh", "IFCWALL", "Vreemd IfcComplexNumber")), "Data");
            DhConfiguratie.ZetDigiHuisPad(Path.GetDirectoryName(db));
            try
            {
                global::DhAppDhInfoLos.DhDll.Opstarten();
                var revit = (DhApplicatieRevit)DhApplicatieRegistratie.GeefApplicatie(DhApplicatieEnum.DhRevit);
                // Getal is expected as DhDouble and Tekst as DhString. GeefInfo joins the type
                // line and the parameter line with "\n", and an unknown type gives an empty list,
                // not null.
                Assert.AreEqual("Dikte:DhDouble,Merk:DhString", Namen(revit.GeefParameters("Walls")));
                Assert.AreEqual("Object type: Walls: Wanden\nParameter: Dikte: mm", revit.GeefInfo("Walls", "Dikte"));
                Assert.AreEqual(0, revit.GeefParameters("Doors").Count);

                var ifc = (DhApplicatieIFC)DhApplicatieRegistratie.GeefApplicatie(DhApplicatieEnum.DhIFC);
                var v = ifc.GeefParameters("IfcWall");
                // Each name carries its set after a space. IfcIdentifier maps to DhString,
                // IfcLogical to DhBool, the measure type to DhDouble, IfcInteger to DhInt, and
                // IfcComplexNumber to DhOnbepaald; the variable from Pset_Dh comes first.
                Assert.AreEqual("Vreemd Pset_Dh:DhOnbepaald,Ref Pset_WallCommon:DhString,Extern Pset_WallCommon:DhBool,U Pset_WallCommon:DhDouble,N Pset_WallCommon:DhInt", Namen(v));
                CollectionAssert.AreEqual(new[] { "Pset_Dh", "Pset_WallCommon" }, ifc.GeefPropertySets(v, "IfcWall"));
                Assert.AreEqual(0, ifc.GeefPropertySets(v, "IfcDoor").Count);
                Assert.AreEqual("Vreemd Pset_Dh:DhOnbepaald", Namen(ifc.FilterOpPropertySets(v, "Pset_Dh")));
            }
            finally { DhConfiguratie.ZetDigiHuisPad(null); }
        }

        [TestMethod]
        public void Registry_NamesAndDoubleRegistration()
        {
            // Name lookup is case-sensitive: "revit" gives DhOnbekend.
            Assert.AreEqual(DhApplicatieEnum.DhRevit, DhApplicatie.GeefApplicatieEnum("Revit"));
            Assert.AreEqual(DhApplicatieEnum.DhOnbekend, DhApplicatie.GeefApplicatieEnum("revit"));
            global::DhAppDhInfoLos.DhDll.Opstarten();
            // Opstarten is also called in the previous case, and calling it again is expected to
            // pass, whereas registering another DhApplicatieIFC throws.
            Assert.ThrowsException<DhException>(() => DhApplicatieRegistratie.RegistreerApplicatie(new DhApplicatieIFC()));
        }

        [TestMethod]
        public void MaterialReaders_EnumerateAndLookUpTheTextTables()
        {
            // Each table has a header row and tab-separated rows. M2 has an empty alfacode, and
            // the flags are "false" and "TRUE"; the assertions below read these as -1 and True.
            string db = Map(
                "DhGrondstoffen_Bouwdelen.txt", "soort_id\tomschrijving\tcadcode_soort\n{B1}\tBinnenwand\tBW\n{B2}\tBuitenwand\tBU\n",
                "DhGrondstoffen_Onderdelen.txt", "onderdeel_id\tomschrijving\n{O1}\tBout\n{O2}\tMoer\n",
                "DhGrondstoffen_Sferen.txt", "soort_id\tomschrijving\n{S1}\tKeuken\n{S2}\tWoonkamer\n",
                "DhGrondstoffen_Materialen.txt", "doid\tdonaam\tdot\talfacode\tsteenachtig\n{M1}\tGips\tD1\t7\tfalse\n{M2}\tStaal\tD2\t\tTRUE\n",
                "DhLagen.txt", "nl-sfb\tomschrijving\tsolradex\t\n21\tBuitenwanden\t1\t\n22\tBinnenwanden\t2\t\n");
            var b = new DhBouwdelenDbInfo(); b.ZetDatabasePad(db);
            var o = new DhOnderdelenDbInfo(); o.ZetDatabasePad(db);
            var s = new DhSferenDbInfo(); s.ZetDatabasePad(db);
            var g = new DhGrondstoffenDbInfo(); g.ZetDatabasePad(db);
            // Unlike the other readers, the layer reader takes its folder from a static property.
            var l = new DhLagenDbInfo(); DhLagenDbInfo.DatabasePad = db;

            // GetNext before GetFirst throws; after the second item it returns null once and then
            // throws again. The ids are sorted before comparing, so the enumeration order does not
            // matter.
            Assert.ThrowsException<DhException>(() => b.GetNext());
            Assert.AreEqual("{B1} {B2}", string.Join(" ", new[] { b.GetFirst(), b.GetNext() }.Select(i => i.BouwdeelId).OrderBy(x => x)));
            Assert.IsNull(b.GetNext());
            Assert.ThrowsException<DhException>(() => b.GetNext());
            // Lookups find an id both without braces ("B2") and with them ("{O2}"); an unknown id
            // gives null.
            Assert.AreEqual("BU", b.GeefBouwdelenInfo("B2").CadCode);
            Assert.AreEqual("Moer", o.GeefOnderdelenInfo("{O2}").Omschrijving);
            Assert.AreEqual("Woonkamer", s.GeefSferenInfo("S2").Omschrijving);
            var staal = g.GeefGrondstoffenInfo("M2");
            Assert.AreEqual("D2 -1 True", staal.DOT + " " + staal.ALFACode + " " + staal.Steenachtig);
            Assert.AreEqual(7, g.GeefGrondstoffenInfo("M1").ALFACode);
            Assert.AreEqual(2, g.AantalGrondstoffen);
            // "22.1" finds the row for 22, whose solradex column is 2.
            Assert.AreEqual(2, l.GeefLagenInfo("22.1").SOLRADEXInfo);
            Assert.IsNull(b.GeefBouwdelenInfo("B9"));
        }

        [TestMethod]
        public void TextTables_RejectDuplicateAndEmptyIds()
        {
            string db = Map("dubbel.txt", "soort_id\tomschrijving\n{A}\tx\n{A}\ty\n", "leeg.txt", "grondstof_id\tomschrijving\n\tx\n",
                "lagen.txt", "nl-sfb\tomschrijving\t\n21\tx\t\n21\ty\t\n");
            // dubbel repeats {A}, leeg has an empty first column and lagen repeats 21; each is
            // rejected with DhException, while a file that does not exist gives an empty
            // collection.
            Assert.ThrowsException<DhException>(() => DhBouwdelenDbInfo.LeesAlsTekst(Path.Combine(db, "dubbel.txt")));
            Assert.ThrowsException<DhException>(() => DhSferenDbInfo.LeesAlsTekst(Path.Combine(db, "dubbel.txt")));
            Assert.ThrowsException<DhException>(() => DhGrondstoffenDbInfo.LeesAlsTekst(Path.Combine(db, "leeg.txt")));
            Assert.ThrowsException<DhException>(() => DhLagenDbInfo.LeesAlsTekst(Path.Combine(db, "lagen.txt")));
            Assert.AreEqual(0, DhGrondstoffenDbInfo.LeesAlsTekst(Path.Combine(db, "geen.txt")).Count);
        }

        [TestMethod]
        public void TextTables_ShortLineKeepsItsLastValue()
        {
            // The headers announce four columns but the rows stop after the second, and the lagen
            // row ends without a trailing tab; the value in the last present field is still read.
            string db = Map("soort.txt", "soort_id\tomschrijving\tcadcode_soort\tafbeeldstijl\n{A}\tVloer\n",
                "onderdeel.txt", "onderdeel_id\tomschrijving\tcadcode_vrijtekenen\tafbeeldstijl\n{O}\tBout\n",
                "lagen.txt", "nl-sfb\tomschrijving\tsolradex\n21\tWanden\t3\n");
            Assert.AreEqual("Vloer", ((DhBouwdeelInfo)DhBouwdelenDbInfo.LeesAlsTekst(Path.Combine(db, "soort.txt"))["{A}"]).Omschrijving);
            Assert.AreEqual("Vloer", ((DhSfeerInfo)DhSferenDbInfo.LeesAlsTekst(Path.Combine(db, "soort.txt"))["{A}"]).Omschrijving);
            Assert.AreEqual("Bout", ((DhOnderdeelInfo)DhOnderdelenDbInfo.LeesAlsTekst(Path.Combine(db, "onderdeel.txt"))["{O}"]).Omschrijving);
            Assert.AreEqual(3, ((DhLaagInfo)DhLagenDbInfo.LeesAlsTekst(Path.Combine(db, "lagen.txt"))["21"]).SOLRADEXInfo);
        }

        [TestMethod]
        public void PriorityRules_ReadGroupsAndNeedTwo()
        {
            // Kept so the finally block can put back the shared static path for other cases.
            string oud = DhGrondstoffenDbInfo.DatabasePad;
            try
            {
                // The rows after the header give groups [10,20] and [30], with the extra "x"
                // column ignored. With only one group followed by a blank line, AlfaCodesInGroepen
                // is null.
                DhGrondstoffenDbInfo.DatabasePad = Map("VoorrangsRegels_SchillenOplossen.txt", "groep\tcodes\n1\t10,20\n2\t30\tx\n");
                var groepen = new DhVoorrangsRegelsDBInfo().AlfaCodesInGroepen;
                Assert.AreEqual("10,20|30", string.Join("|", groepen.Select(g => string.Join(",", g))));
                DhGrondstoffenDbInfo.DatabasePad = Map("VoorrangsRegels_SchillenOplossen.txt", "groep\tcodes\n1\t10\n\n");
                Assert.IsNull(new DhVoorrangsRegelsDBInfo().AlfaCodesInGroepen);
            }
            finally { DhGrondstoffenDbInfo.DatabasePad = oud; }
        }
    }
}
