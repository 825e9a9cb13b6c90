namespace Regelgeving.Export.Monitoring90 {
    using System.Xml.Serialization;

    // the enumerations of the schema that the generated classes and the export name; members as their callers use them;
    // one that no caller names has only the empty value, so that an unset field still serialises
    public enum Application {
        [XmlEnum("")] Item,
    }

    public enum BuildingClass {
        commercial,
        residential,
    }

    public enum BuildingStatus {
        bestaand,
        nieuwbouw,
        vergunde,
    }

    public enum Class {
        A,
        A1,
        A2,
        A3,
        A4,
        A5,
        B,
        C,
        D,
        E,
        F,
        G,
    }

    public enum Country {
        NL,
    }

    public enum Opnametype {
        Opnameprotocolbasismethode,
        Opnameprotocolkwaliteitsborging,
    }

    public enum Scope {
        specific,
    }

    public enum TypeBuilding {
        Item7,
    }

    public enum TypeBuildingSupplement {
        [XmlEnum("")] Item,
    }

    public enum TypeCalculation {
        NTA_8800,
        NTA_88002022,
        NTA_88002023,
    }

    public enum Version {
        Item900,
    }
}
