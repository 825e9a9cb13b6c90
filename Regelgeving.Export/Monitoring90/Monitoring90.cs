#pragma warning disable 1591

namespace Regelgeving.Export.Monitoring90 {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.ep-online.nl/monitoringbestand")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://schemas.ep-online.nl/monitoringbestand", IsNullable=false)]
    public class Energieprestatie {
        
        private EnergieprestatieEPMeta ePMetaField;
        
        private EnergieprestatieEPObject ePObjectField;
        
        private EnergieprestatieEPSurvey ePSurveyField;
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public EnergieprestatieEPMeta EPMeta {
            get {
                return this.ePMetaField;
            }
            set {
                this.ePMetaField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public EnergieprestatieEPObject EPObject {
            get {
                return this.ePObjectField;
            }
            set {
                this.ePObjectField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public EnergieprestatieEPSurvey EPSurvey {
            get {
                return this.ePSurveyField;
            }
            set {
                this.ePSurveyField = value;
            }
        }

        public Energieprestatie() {
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://schemas.ep-online.nl/monitoringbestand")]
    public class EnergieprestatieEPMeta {
        
        private Version versionField;
        
        private Country countryField;
        
        private EnergieprestatieEPMetaTooling toolingField;
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Version Version {
            get {
                return this.versionField;
            }
            set {
                this.versionField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Country Country {
            get {
                return this.countryField;
            }
            set {
                this.countryField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public EnergieprestatieEPMetaTooling Tooling {
            get {
                return this.toolingField;
            }
            set {
                this.toolingField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://schemas.ep-online.nl/monitoringbestand")]
    public class EnergieprestatieEPMetaTooling {
        
        private string vendorSoftwareKeyField;
        
        private string vendorSoftwareVersionIdField;
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string VendorSoftwareKey {
            get {
                return this.vendorSoftwareKeyField;
            }
            set {
                this.vendorSoftwareKeyField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string VendorSoftwareVersionId {
            get {
                return this.vendorSoftwareVersionIdField;
            }
            set {
                this.vendorSoftwareVersionIdField = value;
            }
        }
    }


    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.ep-online.nl/monitoringbestand")]
    public class BuildingUseType {
        
        private Application useTypeField;
        
        private decimal percentageField;
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Application UseType {
            get {
                return this.useTypeField;
            }
            set {
                this.useTypeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public decimal Percentage {
            get {
                return this.percentageField;
            }
            set {
                this.percentageField = value;
            }
        }
    }


    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.ep-online.nl/monitoringbestand")]
    public class ObjectInformationType {
        
        private TypeBuilding buildingCategoryField;
        
        private bool buildingCategoryFieldSpecified;

        private TypeBuildingSupplement buildingCategorySupplementField;

        private bool buildingCategorySupplementFieldSpecified;
        
        private string constructionYearField;
        
        private string yearOfRenovationField;
        
        private string surfaceAreaField;
        
        private string effectiveSurfaceAreaField;
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public TypeBuilding BuildingCategory {
            get {
                return this.buildingCategoryField;
            }
            set {
                this.buildingCategoryField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool BuildingCategorySpecified {
            get {
                return this.buildingCategoryFieldSpecified;
            }
            set {
                this.buildingCategoryFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public TypeBuildingSupplement BuildingCategorySupplement {
            get {
                return this.buildingCategorySupplementField;
            }
            set {
                this.buildingCategorySupplementField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool BuildingCategorySupplementSpecified {
            get {
                return this.buildingCategorySupplementFieldSpecified;
            }
            set {
                this.buildingCategorySupplementFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string ConstructionYear {
            get {
                return this.constructionYearField;
            }
            set {
                this.constructionYearField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string YearOfRenovation {
            get {
                return this.yearOfRenovationField;
            }
            set {
                this.yearOfRenovationField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string SurfaceArea {
            get {
                return this.surfaceAreaField;
            }
            set {
                this.surfaceAreaField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string EffectiveSurfaceArea {
            get {
                return this.effectiveSurfaceAreaField;
            }
            set {
                this.effectiveSurfaceAreaField = value;
            }
        }
    }


    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.ep-online.nl/monitoringbestand")]
    public class ProvisionalIdentificationType {
        
        private string projectNameField;
        
        private string projectObjectField;
        
        private string provisionalIdField;
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string ProjectName {
            get {
                return this.projectNameField;
            }
            set {
                this.projectNameField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string ProjectObject {
            get {
                return this.projectObjectField;
            }
            set {
                this.projectObjectField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string ProvisionalId {
            get {
                return this.provisionalIdField;
            }
            set {
                this.provisionalIdField = value;
            }
        }
    }


    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.ep-online.nl/monitoringbestand")]
    public class TPGIdentificationType {
        
        private string zipCodeField;
        
        private string numberField;
        
        private string letterField;
        
        private string additionField;

        private string buildingAnnotationField;
      
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string ZipCode {
            get {
                return this.zipCodeField;
            }
            set {
                this.zipCodeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, DataType="integer")]
        public string Number {
            get {
                return this.numberField;
            }
            set {
                this.numberField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string Letter {
            get {
                return this.letterField;
            }
            set {
                this.letterField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string Addition {
            get {
                return this.additionField;
            }
            set {
                this.additionField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string BuildingAnnotation {
            get {
                return this.buildingAnnotationField;
            }
            set {
                this.buildingAnnotationField = value;
            }
        }
    }


    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.ep-online.nl/monitoringbestand")]
    public class BAGIdentificationType {
        
        private string[] bAGResidenceIdField;
        
        private string[] bAGBuildingIdField;
        
        private string bAGBerthIdField;
        
        private bool bAGBerthIdFieldSpecified;
        
        private string bAGPitchIdField;
        
        private bool bAGPitchIdFieldSpecified;
        
        [System.Xml.Serialization.XmlElementAttribute("BAGResidenceId", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string[] BAGResidenceId {
            get {
                return this.bAGResidenceIdField;
            }
            set {
                this.bAGResidenceIdField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("BAGBuildingId", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string[] BAGBuildingId {
            get {
                return this.bAGBuildingIdField;
            }
            set {
                this.bAGBuildingIdField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string BAGBerthId {
            get {
                return this.bAGBerthIdField;
            }
            set {
                this.bAGBerthIdField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool BAGBerthIdSpecified {
            get {
                return this.bAGBerthIdFieldSpecified;
            }
            set {
                this.bAGBerthIdFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string BAGPitchId {
            get {
                return this.bAGPitchIdField;
            }
            set {
                this.bAGPitchIdField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool BAGPitchIdSpecified {
            get {
                return this.bAGPitchIdFieldSpecified;
            }
            set {
                this.bAGPitchIdFieldSpecified = value;
            }
        }
    }



    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.ep-online.nl/monitoringbestand")]
    public class ObjectLocationType {
        
        private BAGIdentificationType bAGIdentificationField;
        
        private TPGIdentificationType tPGIdentificationField;
        
        private ProvisionalIdentificationType provisionalIdentificationField;
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public BAGIdentificationType BAGIdentification {
            get {
                return this.bAGIdentificationField;
            }
            set {
                this.bAGIdentificationField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public TPGIdentificationType TPGIdentification {
            get {
                return this.tPGIdentificationField;
            }
            set {
                this.tPGIdentificationField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public ProvisionalIdentificationType ProvisionalIdentification {
            get {
                return this.provisionalIdentificationField;
            }
            set {
                this.provisionalIdentificationField = value;
            }
        }
    }
}

#pragma warning restore 1591
