/*
 * Declares how XmlSerializer reads and writes elements of the urn:nl.nen.7120.export namespace.
 * Each class is an anonymous schema type, so it describes only the content of an element; the
 * element's name comes from the property that refers to it. The long run of Energie* classes
 * shares one shape, a single EnergieResultaten child. The zone and system classes carry an
 * Omschrijving, their child parts and an id attribute. Every class is partial, so members declared
 * in other parts of the same class are serialized together with these.
 */
namespace Regelgeving.NEN7120.Xml {
    using System.Xml.Serialization;

    // the classes of the export schema that the generated classes name, with the members their callers use
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nen.7120.export")]
    public partial class Reference {
        /// <summary>
        /// The @ only lets the C# keyword serve as the property name; the attribute is read and
        /// written as ref. As a uint it accepts 0 to 4294967295, and text outside that range or not
        /// a number makes deserialization of the whole document fail.
        /// </summary>
        [XmlAttribute] public uint @ref { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nen.7120.export")]
    public partial class EnergieBevochtiging {
        /// <summary>
        /// With no XmlElement name given, the child is matched by the property name
        /// EnergieResultaten in this type's namespace. If that element is absent the property stays
        /// null, so callers must check it before reading results. Every Energie* class down to
        /// EnergieZomercomfort has exactly this shape.
        /// </summary>
        public EnergieResultaten EnergieResultaten { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nen.7120.export")]
    public partial class EnergieGeproduceerde_energie_energiefuncties {
        public EnergieResultaten EnergieResultaten { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nen.7120.export")]
    public partial class EnergieKoeling {
        public EnergieResultaten EnergieResultaten { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nen.7120.export")]
    public partial class EnergieKoeling_hulpenergie {
        public EnergieResultaten EnergieResultaten { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nen.7120.export")]
    public partial class EnergieTotaal {
        public EnergieResultaten EnergieResultaten { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nen.7120.export")]
    public partial class EnergieVentilatoren {
        public EnergieResultaten EnergieResultaten { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nen.7120.export")]
    public partial class EnergieVerlichting {
        public EnergieResultaten EnergieResultaten { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nen.7120.export")]
    public partial class EnergieVerwarming {
        public EnergieResultaten EnergieResultaten { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nen.7120.export")]
    public partial class EnergieVerwarming_hulp_energie {
        public EnergieResultaten EnergieResultaten { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nen.7120.export")]
    public partial class EnergieWarmtapwater {
        public EnergieResultaten EnergieResultaten { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nen.7120.export")]
    public partial class EnergieWarmtapwater_hulp_energie {
        public EnergieResultaten EnergieResultaten { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nen.7120.export")]
    public partial class EnergieZomercomfort {
        public EnergieResultaten EnergieResultaten { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nen.7120.export")]
    public partial class EnergieprestatieSoftwareSpecifiek {
        /// <summary>
        /// XmlAnyElement takes every child element that no other member maps, and here no other
        /// member maps an element, so the whole content lands in Any as raw XmlElement nodes for
        /// the caller to interpret.
        /// </summary>
        [XmlAnyElement] public System.Xml.XmlElement[] Any { get; set; }
        [XmlAttribute] public string software { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nen.7120.export")]
    public partial class Gebouw {
        /// <summary>
        /// The Resultaten child maps to GebouwResultaten and is null when the building element has
        /// none.
        /// </summary>
        public GebouwResultaten Resultaten { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nen.7120.export")]
    public partial class RekenzonesRekenzone {
        public string Omschrijving { get; set; }
        /// <summary>
        /// Each part is a child element named after its property. It is written in declaration
        /// order and left null on reading when the zone element lacks it.
        /// </summary>
        public RekenzonesRekenzoneTransmissie Transmissie { get; set; }
        public RekenzonesRekenzoneThermischeCapaciteit ThermischeCapaciteit { get; set; }
        public RekenzonesRekenzoneVerlichting Verlichting { get; set; }
        public RekenzonesRekenzoneVentilatie Ventilatie { get; set; }
        public RekenzonesRekenzoneKoeling Koeling { get; set; }
        public RekenzonesRekenzoneBevochtiging Bevochtiging { get; set; }
        /// <summary>
        /// DataType nonNegativeInteger on a string keeps the id as the written text rather than a
        /// number, so it has no numeric range limit and compares as a string, where 7 and 07
        /// differ. The system classes below use the same attribute.
        /// </summary>
        [XmlAttribute(DataType="nonNegativeInteger")] public string id { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nen.7120.export")]
    public partial class TapwatersystemenTapwatersysteem {
        public string Omschrijving { get; set; }
        public TapwatersystemenTapwatersysteemTapwaterCollectieveData TapwaterCollectieveData { get; set; }
        public TapwatersystemenTapwatersysteemTapwaterdistributie Tapwaterdistributie { get; set; }
        public TapwatersystemenTapwatersysteemAfgifte Afgifte { get; set; }
        public TapwatersystemenTapwatersysteemDoucheWTW DoucheWTW { get; set; }
        public TapwatersystemenTapwatersysteemHulpenergie Hulpenergie { get; set; }
        [XmlAttribute(DataType="nonNegativeInteger")] public string id { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nen.7120.export")]
    public partial class VerwarmingssystemenVerwarmingssysteem {
        public string Omschrijving { get; set; }
        [XmlAttribute(DataType="nonNegativeInteger")] public string id { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nen.7120.export")]
    public partial class ZonneEnergiesystemenZonneEnergiesysteem {
        public string Omschrijving { get; set; }
        /// <summary>
        /// A and BeschaduwingsreductiefactorJaar are non-nullable doubles, so a missing element
        /// leaves 0.0, which a caller cannot tell from an explicit 0; the two booleans likewise
        /// fall back to false.
        /// </summary>
        public double A { get; set; }
        /// <summary>
        /// Helling stays text, unlike Orientatie, so any value is accepted here.
        /// </summary>
        public string Helling { get; set; }
        /// <summary>
        /// The element text must equal one of the enumeration's serialized names, or
        /// deserialization fails; when the element is absent the property keeps the enum's default
        /// value.
        /// </summary>
        public OrientatieEnumeration Orientatie { get; set; }
        public double BeschaduwingsreductiefactorJaar { get; set; }
        public bool PVTsysteem { get; set; }
        public bool PVTafgedekt { get; set; }
        [XmlAttribute(DataType="nonNegativeInteger")] public string id { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nen.7120.export")]
    public partial class VentilatiesystemenVentilatiesysteemVerbrandingstoestel {
        public string Omschrijving { get; set; }
        /// <summary>
        /// Same rule as Orientatie: an unknown name stops deserialization, and a missing element
        /// leaves the default value.
        /// </summary>
        public EnergiedragerEnumeration Energiedrager { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nen.7120.export")]
    public partial class VentilatiesystemenVentilatiesysteemFrend {
    }

    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nen.7120.export")]
    public partial class VentilatiesystemenVentilatiesysteemVentilatoren {
    }

    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nen.7120.export")]
    public partial class Belemmeringen {
    }

    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nen.7120.export")]
    public partial class Utiliteitsbouw {
    }

    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nen.7120.export")]
    public partial class GlasInGevel {
    }

    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nen.7120.export")]
    public partial class WoningbouwResultaten {
    }

    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nen.7120.export")]
    public partial class EMGElektriciteitsproductie {
    }

    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nen.7120.export")]
    public partial class EMGNopwKoudenet {
    }

    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nen.7120.export")]
    public partial class EMGNopwTapwater {
    }

    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nen.7120.export")]
    public partial class EMGNopwWarmtenet {
    }
}
