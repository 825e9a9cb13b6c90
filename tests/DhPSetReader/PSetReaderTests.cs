/*
 * Tests the property-set reader by writing property set definition XML into a fresh temporary
 * folder and reading the whole folder through the static PSetReader. The first file goes into a
 * subfolder, so the read has to reach subdirectories. Sets are looked up by class name and index,
 * which returns a handle. That handle is passed on to the property lookup, and the property handle
 * is passed to the data-type and enum queries. A file whose IfcVersion is not 2x3 TC1 must make
 * the read throw, with the file name in the message.
 */
using System;
using System.IO;
using DhPSetReader;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Dh.Tests.DhPSetReader057
{
    [TestClass]
    public class PSetReaderTests
    {
        /// <summary>
        /// Builds one property set definition. The version defaults to the one the reader accepts,
        /// and class names are inserted exactly as given, spaces included.
        /// </summary>
        static string PSet(string naam, string klassen, string eigenschappen, string versie = "2x3 TC1") =>
            $"<PropertySetDef><IfcVersion version=\"{versie}\"/><Name>{naam}</Name><Definition>{naam} def</Definition>" +
            $"<ApplicableClasses>{klassen}</ApplicableClasses><PropertyDefs>{eigenschappen}</PropertyDefs></PropertySetDef>";

        static string Map(params string[] bestanden)
        {
            // Each call gets its own folder under the temp path from a new GUID, so tests never
            // see each other's files.
            string map = Path.Combine(Path.GetTempPath(), "pset" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(map, "sub"));
            for (int i = 0; i < bestanden.Length; i++)
                File.WriteAllText(Path.Combine(i == 0 ? Path.Combine(map, "sub") : map, $"p{i}.xml"), bestanden[i]);
            return map;
        }

        [TestMethod]
        public void LeestMapEnZoektSetsEnEigenschappenOp()
        {
            string map = Map(
                PSet("Pset_WallCommon", "<ClassName> IfcWall </ClassName>",
                    "<PropertyDef><Name>IsExternal</Name><PropertyType><TypePropertySingleValue><DataType type=\"IfcBoolean\"/></TypePropertySingleValue></PropertyType></PropertyDef>" +
                    "<PropertyDef><Name>Status</Name><PropertyType><TypePropertyEnumeratedValue><EnumList><EnumItem>NEW</EnumItem><EnumItem>EXISTING</EnumItem></EnumList></TypePropertyEnumeratedValue></PropertyType></PropertyDef>"),
                PSet("Pset_Both", "<ClassName>IfcWall</ClassName><ClassName>IfcSlab</ClassName>",
                    "<PropertyDef><Name>Width</Name><PropertyType><TypePropertySingleValue><DataType type=\"IfcLengthMeasure\"/><UnitType type=\"LENGTHUNIT\"/></TypePropertySingleValue></PropertyType></PropertyDef>"));
            Assert.IsTrue(PSetReader.ReadPSetDir(map));

            // The class name matches regardless of case, and the padded " IfcWall " in the first
            // set still counts as IfcWall.
            int set = PSetReader.GetPropertySet("IFCWALL", 0, out string naam, out string omschrijving);
            Assert.AreEqual("Pset_WallCommon", naam);
            Assert.AreEqual("Pset_WallCommon def", omschrijving);
            Assert.AreEqual("Pset_Both", PSetReader.GetPropertySet("IfcWall", 1, out naam, out _) == 0 ? null : naam);
            // An index past the last matching set gives 0, the same value the check above treats
            // as no set found.
            Assert.AreEqual(0, PSetReader.GetPropertySet("IfcWall", 2, out _, out _));
            Assert.IsTrue(PSetReader.GetPropertySet("IfcSlab", 0, out naam, out _) > 0);
            Assert.AreEqual("Pset_Both", naam);

            int status = PSetReader.GetProperty(set, 1, out naam, out _);
            Assert.AreEqual("Status", naam);
            // The enumerated Status property returns true here, while the single-value Width below
            // returns false yet still fills type and unit.
            Assert.IsTrue(PSetReader.GetPropertyDataType(status, out _, out _));
            Assert.AreEqual("EXISTING", PSetReader.GetPropertyDataTypeEnum(status, 1));
            // An enum index past the end of the list gives an empty string, not an exception.
            Assert.AreEqual("", PSetReader.GetPropertyDataTypeEnum(status, 2));

            int breedte = PSetReader.GetProperty(PSetReader.GetPropertySet("IfcSlab", 0, out _, out _), 0, out _, out _);
            Assert.IsFalse(PSetReader.GetPropertyDataType(breedte, out string type, out string eenheid));
            Assert.AreEqual("IfcLengthMeasure/LENGTHUNIT", type + "/" + eenheid);
        }

        [TestMethod]
        public void VerkeerdeIfcVersieNoemtHetBestand()
        {
            string map = Map(PSet("Pset_Oud", "<ClassName>IfcDoor</ClassName>", "<PropertyDef><Name>X</Name><PropertyType><TypeSimpleProperty/></PropertyType></PropertyDef>", "2x2"));
            // The version error is wrapped: the outer message names the file, and the inner one
            // names the expected version.
            var fout = Assert.ThrowsException<Exception>(() => PSetReader.ReadPSetDir(map));
            StringAssert.Contains(fout.Message, "p0.xml");
            StringAssert.Contains(fout.InnerException.Message, "2x3 TC1");
            // A folder that does not exist is reported as an ArgumentException, not as the
            // wrapping Exception.
            Assert.ThrowsException<ArgumentException>(() => PSetReader.ReadPSetDir(map + "-bestaat-niet"));
        }
    }
}
