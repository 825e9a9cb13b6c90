namespace Regelgeving.Export.GeneriekeXML42 {
    using System.Xml.Serialization;

    // the classes of the schema that the generated classes name and no built code fills: empty until the export
    // (XMLv42*.cs, which waits for 003 and 110's calculation) joins and names their members
    [XmlType(AnonymousType = true, Namespace = "urn:nl.nta.8800.export")]
    public class EnergiedragersEnergiedrager {
    }

    [XmlType(AnonymousType = true, Namespace = "urn:nl.nta.8800.export")]
    public class GebouwResultaten {
    }

    [XmlType(AnonymousType = true, Namespace = "urn:nl.nta.8800.export")]
    public class GebouwSoftwareSpecifiek {
    }

    [XmlType(AnonymousType = true, Namespace = "urn:nl.nta.8800.export")]
    public class OnverwarmdeRuimten {
    }

    [XmlType(AnonymousType = true, Namespace = "urn:nl.nta.8800.export")]
    public class RekenzonesRekenzone {
    }

    [XmlType(AnonymousType = true, Namespace = "urn:nl.nta.8800.export")]
    public class VentilatiesystemenVentilatiesysteem {
    }

    [XmlType(AnonymousType = true, Namespace = "urn:nl.nta.8800.export")]
    public class ZonneEnergiesystemenZonneEnergiesysteem {
    }
}
