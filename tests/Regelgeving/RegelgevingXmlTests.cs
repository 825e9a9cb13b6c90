/*
 * Round-trips the NEN7120 XML classes through XmlSerializer, including choice elements named by
 * ItemElementName and by the parallel Items and ItemsElementName arrays. It also checks that
 * serializers can be built for several schema root types, and counts DeelObjectIds per calculation
 * type.
 */
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Regelgeving;
using Regelgeving.NEN7120.Xml;

namespace Dh.Tests.Regelgeving088
{
    [TestClass]
    public class RegelgevingXmlTests
    {
        [TestMethod]
        public void Constructiedelen_NaarXmlEnTerug()
        {
            // Items and ItemsElementName are matched by index: Uwaarde 1.2 at 0 and Zonwering Geen
            // at 1.
            var deel = new ConstructiedelenConstructiedeel
            {
                Omschrijving = "gevel",
                Begrenzing = BegrenzingEnumeration.grenzend_buiten,
                Orientatie = OrientatieEnumeration.ZW,
                Item = new Reference { @ref = 3 },
                ItemElementName = ItemChoiceType.GrenstAanRekenzone,
                Items = new object[] { 1.2, ZonweringEnumeration.Geen },
                ItemsElementName = new[] { ItemsChoiceType3.Uwaarde, ItemsChoiceType3.Zonwering },
            };
            var serializer = new XmlSerializer(typeof(Constructiedelen));
            var tekst = new StringWriter();
            serializer.Serialize(tekst, new Constructiedelen { Constructiedeel = new[] { deel } });
            // The chosen element name is written, with the reference as a ref attribute.
            StringAssert.Contains(tekst.ToString(), "<GrenstAanRekenzone ref=\"3\" />");
            // XmlSerializer writes doubles with a decimal point, whatever the current culture.
            StringAssert.Contains(tekst.ToString(), "<Uwaarde>1.2</Uwaarde>");

            var terug = ((Constructiedelen)serializer.Deserialize(new StringReader(tekst.ToString()))).Constructiedeel.Single();
            Assert.AreEqual(OrientatieEnumeration.ZW, terug.Orientatie);
            // ref is unsigned, hence 3u.
            Assert.AreEqual(3u, ((Reference)terug.Item).@ref);
            CollectionAssert.AreEqual(deel.ItemsElementName, terug.ItemsElementName);
            Assert.AreEqual(ZonweringEnumeration.Geen, terug.Items[1]);
        }

        [TestMethod]
        public void SchemaKlassen_LatenZichSerialiseren()
        {
            // The XmlSerializer constructor throws when a type cannot be mapped, so merely
            // building these is the test.
            new XmlSerializer(typeof(Energieprestatie));
            new XmlSerializer(typeof(Vereenvoudigd_Label));
            new XmlSerializer(typeof(Woningbouw));
            new XmlSerializer(typeof(Regelgeving.Energie.Xml.EPC));
        }

        [TestMethod]
        public void DeelObjectIds_PerBerekeningSoort()
        {
            // One sub-object id for FunctieGemeen, Omgeving first for NTA8800, and none for
            // Onbekend.
            Assert.AreEqual(1, DhBouwbesluitGlobaal.GeefDeelObjectIds(DhBouwbesluitBerekeningType.FunctieGemeen).Count);
            Assert.AreEqual(DeelObjectIds.Omgeving, DhBouwbesluitGlobaal.GeefDeelObjectIds(DhBouwbesluitBerekeningType.NTA8800)[0]);
            Assert.AreEqual(0, DhBouwbesluitGlobaal.GeefDeelObjectIds(DhBouwbesluitBerekeningType.Onbekend).Count);
            // The string overload gives 4 ids for "Gebouw" but 3 for " gebouw", so spacing or case
            // changes which list comes back.
            Assert.AreEqual(4, DhBouwbesluitGlobaal.GeefDeelObjectIds("Gebouw").Count);
            Assert.AreEqual(3, DhBouwbesluitGlobaal.GeefDeelObjectIds(" gebouw").Count);
        }
    }
}
