/*
 * Monitoring-file classes that XmlSerializer writes in the ep-online monitoring namespace.
 * EnergieprestatieEPObject carries a main and a reference building. The Value*Type classes each
 * carry a decimal as element text, with unit attributes taken from enums that have a single
 * member. Because each unit enum's only member is 0, scale is always written as m2, and dimension
 * as kWh, m3, GJ or kg, even when nothing sets them.
 */
namespace Regelgeving.Export.Monitoring90 {
    using System.Xml.Schema;
    using System.Xml.Serialization;

    // the monitoring-file classes that the generated classes and the export name, written from their callers
    // (XMLv42.MonitoringFile.cs) in the form of the 8.0 classes beside them

    [XmlType(AnonymousType = true, Namespace = "http://schemas.ep-online.nl/monitoringbestand")]
    public class EnergieprestatieEPObject {
        /// <summary>
        /// The unqualified form writes this child element without the monitoring namespace; while
        /// the property is null, XmlSerializer leaves the element out.
        /// </summary>
        [XmlElement(Form = XmlSchemaForm.Unqualified)]
        public EnergieprestatieEPObjectMainBuilding MainBuilding { get; set; }

        [XmlElement(Form = XmlSchemaForm.Unqualified)]
        public EnergieprestatieEPObjectReferenceBuilding ReferenceBuilding { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = "http://schemas.ep-online.nl/monitoringbestand")]
    public class EnergieprestatieEPSurveySummaryLabelklassegrens {
        /// <summary>
        /// klasse defaults to A (value 0) when unset. Value becomes the element's text through
        /// XmlConvert, so klasse B with 1.25 is written as klasse="B" and text 1.25 with a dot,
        /// whatever the current culture.
        /// </summary>
        [XmlAttribute]
        public Class klasse { get; set; }

        [XmlText]
        public decimal Value { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = "http://schemas.ep-online.nl/monitoringbestand")]
    public class EnergieprestatieEPSurveySurveySourcesSurveyor {
        [XmlElement(Form = XmlSchemaForm.Unqualified)]
        public string Name { get; set; }

        [XmlElement(Form = XmlSchemaForm.Unqualified)]
        public string ExamNumber { get; set; }
    }

    [XmlType(Namespace = "http://schemas.ep-online.nl/monitoringbestand")]
    public class ValueElectricityType {
        [XmlAttribute]
        public ValueElectricityTypeScale scale { get; set; }

        [XmlAttribute]
        public ValueElectricityTypeDimension dimension { get; set; }

        [XmlText]
        public decimal Value { get; set; }
    }

    [XmlType(Namespace = "http://schemas.ep-online.nl/monitoringbestand")]
    public class ValueGasType {
        /// <summary>
        /// The gas, heat and CO2 value types reuse the electricity scale enum, so all four types
        /// write scale="m2".
        /// </summary>
        [XmlAttribute]
        public ValueElectricityTypeScale scale { get; set; }

        [XmlAttribute]
        public ValueGasTypeDimension dimension { get; set; }

        [XmlText]
        public decimal Value { get; set; }
    }

    [XmlType(Namespace = "http://schemas.ep-online.nl/monitoringbestand")]
    public class ValueHeatType {
        [XmlAttribute]
        public ValueElectricityTypeScale scale { get; set; }

        [XmlAttribute]
        public ValueHeatTypeDimension dimension { get; set; }

        [XmlText]
        public decimal Value { get; set; }
    }

    [XmlType(Namespace = "http://schemas.ep-online.nl/monitoringbestand")]
    public class ValueCO2Type {
        [XmlAttribute]
        public ValueElectricityTypeScale scale { get; set; }

        [XmlAttribute]
        public ValueCO2TypeDimension dimension { get; set; }

        [XmlText]
        public decimal Value { get; set; }
    }

    /// <summary>
    /// Each enum here has one member at value 0, so an attribute of this type can never hold
    /// anything else.
    /// </summary>
    public enum ValueElectricityTypeScale { m2 }

    public enum ValueElectricityTypeDimension { kWh }

    public enum ValueGasTypeDimension { m3 }

    public enum ValueHeatTypeDimension { GJ }

    public enum ValueCO2TypeDimension { kg }
}
