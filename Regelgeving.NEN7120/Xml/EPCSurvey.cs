/*
 * Defines the XmlSerializer classes of the EP-online monitoring file. Its object part holds the
 * main building and any reference buildings. Its survey part holds the label summary, energy use,
 * the sources consulted and the NEN 7120 source data. The serializer walks from EPCEPCObject or
 * EPCEPCSurvey through property-typed child classes down to plain values and enums. Members marked
 * Form Unqualified are written without a namespace, while the embedded Energieprestatie switches
 * to the NEN 7120 export namespace, and optional values are paired with an ignored Specified flag
 * that decides whether they are written at all.
 */
namespace Regelgeving.Energie.Xml {
    using System.Xml.Serialization;

    // the types of the monitoring file (EPC) that the EP-online export (XmlExport*.cs) fills, with the members it fills
    public partial class EPCEPCObject {
        /// <summary>
        /// A null MainBuilding or ReferenceBuildingList is left out of the XML, as XmlSerializer
        /// omits null members by default.
        /// </summary>
        [XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] public EPCEPCObjectMainBuilding MainBuilding { get; set; }
        /// <summary>
        /// Written as a ReferenceBuildingList wrapper holding one ReferenceBuilding element per
        /// entry; IsNullable false keeps a null entry from being written as a nil element.
        /// </summary>
        [XmlArray(Form=System.Xml.Schema.XmlSchemaForm.Unqualified), XmlArrayItem("ReferenceBuilding", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=false)]
        public EPCEPCObjectReferenceBuilding[] ReferenceBuildingList { get; set; }
    }

    [XmlType(AnonymousType=true, Namespace="http://schemas.ep-online.nl/monitoringbestand")]
    public partial class EPCEPCObjectMainBuilding {
        [XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] public BuildingClass MainBuildingClass { get; set; }
        [XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] public ObjectLocationType ObjectLocation { get; set; }
        [XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] public ObjectInformationType ObjectInformation { get; set; }
        /// <summary>
        /// Kept as a string and typed in the schema as positiveInteger.
        /// </summary>
        [XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, DataType="positiveInteger")] public string NumberOfDwellings { get; set; }
    }

    [XmlType(AnonymousType=true, Namespace="http://schemas.ep-online.nl/monitoringbestand")]
    public partial class EPCEPCObjectReferenceBuilding {
        [XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] public ObjectLocationType ObjectLocation { get; set; }
        [XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] public ObjectInformationType ObjectInformation { get; set; }
    }

    [XmlType(Namespace="http://schemas.ep-online.nl/monitoringbestand")]
    public partial class ObjectLocationType {
        [XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] public IdentificationMethodType IdentificationMethod { get; set; }
        /// <summary>
        /// Typed object, but only TPGIdentificationType is mapped, and it is written as a
        /// TPGIdentification element; it goes with IdentificationMethod, whose enum has the single
        /// member TPG.
        /// </summary>
        [XmlElement("TPGIdentification", typeof(TPGIdentificationType), Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] public object Item { get; set; }
    }

    [XmlType(Namespace="http://schemas.ep-online.nl/monitoringbestand")]
    public partial class TPGIdentificationType {
        [XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] public string ZipCode { get; set; }
        [XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] public string Number { get; set; }
        [XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] public string Extension { get; set; }
        [XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] public string BuildingAnnotation { get; set; }
    }

    [XmlType(Namespace="http://schemas.ep-online.nl/monitoringbestand")]
    public partial class ObjectInformationType {
        [XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] public TypeBuilding BuildingCategory { get; set; }
        /// <summary>
        /// While BuildingCategorySpecified is false, the BuildingCategory element is left out
        /// whatever its value; after reading, the flag tells whether the element was present.
        /// </summary>
        [XmlIgnore] public bool BuildingCategorySpecified { get; set; }
        [XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] public TypeBuildingSupplement BuildingCategorySupplement { get; set; }
        [XmlIgnore] public bool BuildingCategorySupplementSpecified { get; set; }
        /// <summary>
        /// Years and areas are strings, so their number format is set by the code that fills them.
        /// </summary>
        [XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] public string ConstructionYear { get; set; }
        [XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] public string YearOfRenovation { get; set; }
        /// <summary>
        /// Ownership has no Specified flag and is always written; left unset it writes owned, the
        /// first member.
        /// </summary>
        [XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] public TypeOwnership Ownership { get; set; }
        [XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] public string SurfaceArea { get; set; }
        [XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] public string EffectiveSurfaceArea { get; set; }
    }

    public partial class EPCEPCSurvey {
        [XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] public EPCEPCSurveySummary Summary { get; set; }
        [XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] public EPCEPCSurveyEnergyConsumption EnergyConsumption { get; set; }
        [XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] public EPCEPCSurveySurveySources SurveySources { get; set; }
        [XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] public EPCEPCSurveySourceData SurveySourceData { get; set; }
    }

    [XmlType(AnonymousType=true, Namespace="http://schemas.ep-online.nl/monitoringbestand")]
    public partial class EPCEPCSurveySummary {
        [XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] public string EPCClass { get; set; }
        /// <summary>
        /// EPCIndex is a decimal without a Specified flag, so it is always written, as 0 if never
        /// set.
        /// </summary>
        [XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] public decimal EPCIndex { get; set; }
        [XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] public string SurveyDate { get; set; }
        [XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] public EPCEPCSurveySummarySurveyMethod SurveyMethod { get; set; }
    }

    [XmlType(AnonymousType=true, Namespace="http://schemas.ep-online.nl/monitoringbestand")]
    public partial class EPCEPCSurveySummarySurveyMethod {
        [XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] public string TypeCalculation { get; set; }
        [XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] public EpbdYesNo AreaEffect { get; set; }
        [XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] public decimal AreaEffectPercentage { get; set; }
        /// <summary>
        /// The percentage is written only when its Specified flag is set; AreaEffect itself has no
        /// such flag and is always written.
        /// </summary>
        [XmlIgnore] public bool AreaEffectPercentageSpecified { get; set; }
        /// <summary>
        /// Scope has only the member Building, so it always writes Building.
        /// </summary>
        [XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] public Scope Scope { get; set; }
    }

    [XmlType(AnonymousType=true, Namespace="http://schemas.ep-online.nl/monitoringbestand")]
    public partial class EPCEPCSurveyEnergyConsumption {
        /// <summary>
        /// A null value object drops its element from EnergyConsumption.
        /// </summary>
        [XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] public ValueMJType TotalValue { get; set; }
        [XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] public ValueElectricityType ValueElectricity { get; set; }
        [XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] public ValueGasType ValueGas { get; set; }
        [XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] public ValueHeatType ValueHeat { get; set; }
        [XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] public ValueCO2Type ValueCO2 { get; set; }
    }

    // a value with its decimal scale; the electricity, gas, heat and CO2 values are written the same way
    [XmlType(Namespace="http://schemas.ep-online.nl/monitoringbestand")]
    public partial class ValueMJType {
        /// <summary>
        /// The scale enum has one member, written as the text 0 through its XmlEnum name, so every
        /// value element that is written carries scale 0.
        /// </summary>
        [XmlAttribute] public ValueMJTypeScale scale { get; set; }
        /// <summary>
        /// XmlText makes the decimal the element's content instead of a child element.
        /// </summary>
        [XmlText] public decimal Value { get; set; }
    }

    [XmlType(Namespace="http://schemas.ep-online.nl/monitoringbestand")]
    public partial class ValueElectricityType : ValueMJType {
    }

    [XmlType(Namespace="http://schemas.ep-online.nl/monitoringbestand")]
    public partial class ValueGasType : ValueMJType {
    }

    [XmlType(Namespace="http://schemas.ep-online.nl/monitoringbestand")]
    public partial class ValueHeatType : ValueMJType {
    }

    [XmlType(Namespace="http://schemas.ep-online.nl/monitoringbestand")]
    public partial class ValueCO2Type : ValueMJType {
    }

    [XmlType(AnonymousType=true, Namespace="http://schemas.ep-online.nl/monitoringbestand")]
    public partial class EPCEPCSurveySurveySources {
        /// <summary>
        /// Each source is always written; an unset one writes ja, the first member of EpbdYesNo.
        /// </summary>
        [XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] public EpbdYesNo BuildingBluePrint { get; set; }
        [XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] public EpbdYesNo BuildingObservation { get; set; }
        [XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] public EpbdYesNo ClientInformation { get; set; }
        [XmlElement(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)] public EpbdYesNo EPCCalculation { get; set; }
    }

    // the Energieprestatie document of the NEN 7120 export, carried inside the monitoring file
    [XmlType(AnonymousType=true, Namespace="http://schemas.ep-online.nl/monitoringbestand")]
    public partial class EPCEPCSurveySourceData {
        /// <summary>
        /// The Namespace moves this element into the NEN 7120 export namespace, unlike its
        /// unqualified siblings.
        /// </summary>
        [XmlElement(Namespace="urn:nl.nen.7120.export")] public Regelgeving.NEN7120.Xml.Energieprestatie Energieprestatie { get; set; }
    }

    /// <summary>
    /// A single-member enum leaves the serializer one possible text, so this element always reads
    /// TPG.
    /// </summary>
    [XmlType(Namespace="http://schemas.ep-online.nl/monitoringbestand")]
    public enum IdentificationMethodType { TPG }

    [XmlType(Namespace="http://schemas.ep-online.nl/monitoringbestand")]
    public enum BuildingClass { meergezins }

    [XmlType(Namespace="http://schemas.ep-online.nl/monitoringbestand")]
    public enum Class { A }

    /// <summary>
    /// nonapplicable is the third answer next to ja and nee; enum names are written exactly as
    /// spelled.
    /// </summary>
    [XmlType(Namespace="http://schemas.ep-online.nl/monitoringbestand")]
    public enum EpbdYesNo { ja, nee, nonapplicable }

    [XmlType(Namespace="http://schemas.ep-online.nl/monitoringbestand")]
    public enum Scope { Building }

    /// <summary>
    /// Without XmlEnum names, underscores stay in the XML, so brede_portiekflat is written as it
    /// stands, and renaming a member changes the file.
    /// </summary>
    [XmlType(Namespace="http://schemas.ep-online.nl/monitoringbestand")]
    public enum TypeBuilding { vrijstaand, seriewoning, grachtenpand, maisonette, appartement, portaalflat, brede_portiekflat, smalle_portiekflat }

    [XmlType(Namespace="http://schemas.ep-online.nl/monitoringbestand")]
    public enum TypeBuildingSupplement { vrijstaande_woning, twee_onder_een_kapwoning, hoekwoning, tussenwoning, eindwoning, eengezinswoning, bovenwoning, appartement, portaalflat, portiekflat }

    [XmlType(Namespace="http://schemas.ep-online.nl/monitoringbestand")]
    public enum TypeOwnership { owned, rented_privateowner, publicowner }

    [XmlType(Namespace="http://schemas.ep-online.nl/monitoringbestand")]
    public enum ValueMJTypeScale { [XmlEnum("0")] Item0 }
}
