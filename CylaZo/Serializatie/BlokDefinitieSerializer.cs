/*
 * Writes a block definition to an XML file with a BlokDefinitie root and three children in a fixed
 * order: the stramien GUID as text, the definition file name, and a Stramien element that the
 * stramien fills through its own XmlWrite. These element names are the ones
 * BlokDefinitieDeserializer looks up, so renaming one side breaks reading saved files back.
 */
namespace CylaZo.Serializatie
{
    using CylaZo.BlokDefinitie;

    using System.Xml;

    public class BlokDefinitieSerializer
    {
        public static void SerializeBlokDefinitie(string bestandsNaam, CylaZo.BlokDefinitie.BlokDefinitie blokDefinitie)
        {
            var xmlDoc = GeefBlokDefinitieXml(blokDefinitie);
            // XmlDocument.Save creates the file or overwrites an existing one at that path.
            xmlDoc.Save(bestandsNaam);
        }

        private static XmlDocument GeefBlokDefinitieXml(CylaZo.BlokDefinitie.BlokDefinitie blokDefinitie)
        {
            var xmlDocument = new XmlDocument();
            var root = xmlDocument.CreateElement("BlokDefinitie");
            xmlDocument.AppendChild(root);

            var stramienIdNode = xmlDocument.CreateElement("StramienId");
            // Guid.ToString uses the default hyphenated format, which the Guid string constructor
            // parses back.
            stramienIdNode.InnerText = blokDefinitie.StramienId.ToString();
            root.AppendChild(stramienIdNode);

            var defBestandsNaamNode = xmlDocument.CreateElement("DefinitieBestandsnaam");
            defBestandsNaamNode.InnerText = blokDefinitie.DefinitieBestandsnaam;
            root.AppendChild(defBestandsNaamNode);
            
            var stramienNode = xmlDocument.CreateElement("Stramien");
            // The deserializer reads only the first child of this element, so what XmlWrite puts
            // after it is not read back.
            blokDefinitie.Stramien.XmlWrite(stramienNode);
            root.AppendChild(stramienNode);

            return xmlDocument;
        }
    }
}
