namespace Regelgeving.Export.Monitoring80
{
#pragma warning disable 1591

	/// <remarks/>
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.ep-online.nl/monitoringbestand")]
	[System.Xml.Serialization.XmlRootAttribute(Namespace="http://schemas.ep-online.nl/monitoringbestand", IsNullable=false)]
	public partial class Energieprestatie {
		
		private EnergieprestatieEPMeta ePMetaField;
		
		private EnergieprestatieEPObject ePObjectField;
		
		private EnergieprestatieEPSurvey ePSurveyField;
		
		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public EnergieprestatieEPMeta EPMeta {
			get {
				return this.ePMetaField;
			}
			set {
				this.ePMetaField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public EnergieprestatieEPObject EPObject {
			get {
				return this.ePObjectField;
			}
			set {
				this.ePObjectField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public EnergieprestatieEPSurvey EPSurvey {
			get {
				return this.ePSurveyField;
			}
			set {
				this.ePSurveyField = value;
			}
		}
	}
	
	/// <remarks/>
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://schemas.ep-online.nl/monitoringbestand")]
	public partial class EnergieprestatieEPMeta {
		
		private Version versionField;
		
		private Country countryField;
		
		private EnergieprestatieEPMetaTooling toolingField;
		
		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public Version Version {
			get {
				return this.versionField;
			}
			set {
				this.versionField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public Country Country {
			get {
				return this.countryField;
			}
			set {
				this.countryField = value;
			}
		}
		
		/// <remarks/>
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
	
	/// <remarks/>
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://schemas.ep-online.nl/monitoringbestand")]
	public partial class EnergieprestatieEPMetaTooling {
		
		private string vendorSoftwareKeyField;
		
		private string vendorSoftwareVersionIdField;
		
		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string VendorSoftwareKey {
			get {
				return this.vendorSoftwareKeyField;
			}
			set {
				this.vendorSoftwareKeyField = value;
			}
		}
		
		/// <remarks/>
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
	
	/// <remarks/>
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.ep-online.nl/monitoringbestand")]
	public partial class BuildingUseType {
		
		private Application useTypeField;
		
		private decimal percentageField;
		
		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public Application UseType {
			get {
				return this.useTypeField;
			}
			set {
				this.useTypeField = value;
			}
		}
		
		/// <remarks/>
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
	
	/// <remarks/>
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.ep-online.nl/monitoringbestand")]
	public partial class ObjectInformationType {
		
		private TypeBuilding buildingCategoryField;
		
		private bool buildingCategoryFieldSpecified;
		
		private TypeBuildingSupplement buildingCategorySupplementField;
		
		private bool buildingCategorySupplementFieldSpecified;
		
		private string constructionYearField;
		
		private string yearOfRenovationField;
		
		private string surfaceAreaField;
		
		private string effectiveSurfaceAreaField;
		
		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public TypeBuilding BuildingCategory {
			get {
				return this.buildingCategoryField;
			}
			set {
				this.buildingCategoryField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool BuildingCategorySpecified {
			get {
				return this.buildingCategoryFieldSpecified;
			}
			set {
				this.buildingCategoryFieldSpecified = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public TypeBuildingSupplement BuildingCategorySupplement {
			get {
				return this.buildingCategorySupplementField;
			}
			set {
				this.buildingCategorySupplementField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool BuildingCategorySupplementSpecified {
			get {
				return this.buildingCategorySupplementFieldSpecified;
			}
			set {
				this.buildingCategorySupplementFieldSpecified = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string ConstructionYear {
			get {
				return this.constructionYearField;
			}
			set {
				this.constructionYearField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string YearOfRenovation {
			get {
				return this.yearOfRenovationField;
			}
			set {
				this.yearOfRenovationField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string SurfaceArea {
			get {
				return this.surfaceAreaField;
			}
			set {
				this.surfaceAreaField = value;
			}
		}
		
		/// <remarks/>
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
	
	/// <remarks/>
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.ep-online.nl/monitoringbestand")]
	public partial class ProvisionalIdentificationType {
		
		private string projectNameField;
		
		private string projectObjectField;
		
		private string provisionalIdField;
		
		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string ProjectName {
			get {
				return this.projectNameField;
			}
			set {
				this.projectNameField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string ProjectObject {
			get {
				return this.projectObjectField;
			}
			set {
				this.projectObjectField = value;
			}
		}
		
		/// <remarks/>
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
	
	/// <remarks/>
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.ep-online.nl/monitoringbestand")]
	public partial class TPGIdentificationType {
		
		private string zipCodeField;
		
		private string numberField;
		
		private string letterField;
		
		private string additionField;
		
		private string buildingAnnotationField;
		
		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string ZipCode {
			get {
				return this.zipCodeField;
			}
			set {
				this.zipCodeField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, DataType="integer")]
		public string Number {
			get {
				return this.numberField;
			}
			set {
				this.numberField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string Letter {
			get {
				return this.letterField;
			}
			set {
				this.letterField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string Addition {
			get {
				return this.additionField;
			}
			set {
				this.additionField = value;
			}
		}
		
		/// <remarks/>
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
	
	/// <remarks/>
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.ep-online.nl/monitoringbestand")]
	public partial class BAGIdentificationType {
		
		private string[] bAGResidenceIdField;
		
		private string[] bAGBuildingIdField;
		
		private string bAGBerthIdField;
		
		private bool bAGBerthIdFieldSpecified;
		
		private string bAGPitchIdField;
		
		private bool bAGPitchIdFieldSpecified;
		
		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute("BAGResidenceId", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string[] BAGResidenceId {
			get {
				return this.bAGResidenceIdField;
			}
			set {
				this.bAGResidenceIdField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute("BAGBuildingId", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string[] BAGBuildingId {
			get {
				return this.bAGBuildingIdField;
			}
			set {
				this.bAGBuildingIdField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string BAGBerthId {
			get {
				return this.bAGBerthIdField;
			}
			set {
				this.bAGBerthIdField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool BAGBerthIdSpecified {
			get {
				return this.bAGBerthIdFieldSpecified;
			}
			set {
				this.bAGBerthIdFieldSpecified = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string BAGPitchId {
			get {
				return this.bAGPitchIdField;
			}
			set {
				this.bAGPitchIdField = value;
			}
		}
		
		/// <remarks/>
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
	
	/// <remarks/>
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.ep-online.nl/monitoringbestand")]
	public partial class ObjectLocationType {
		
		private BAGIdentificationType bAGIdentificationField;
		
		private TPGIdentificationType tPGIdentificationField;
		
		private ProvisionalIdentificationType provisionalIdentificationField;
		
		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public BAGIdentificationType BAGIdentification {
			get {
				return this.bAGIdentificationField;
			}
			set {
				this.bAGIdentificationField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public TPGIdentificationType TPGIdentification {
			get {
				return this.tPGIdentificationField;
			}
			set {
				this.tPGIdentificationField = value;
			}
		}
		
		/// <remarks/>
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
	
	/// <remarks/>
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://schemas.ep-online.nl/monitoringbestand")]
	public partial class EnergieprestatieEPObjectMainBuilding {
		
		private BuildingClass mainBuildingClassField;
		
		private ObjectLocationType objectLocationField;
		
		private ObjectInformationType objectInformationField;
		
		private EnergieprestatieEPObjectMainBuildingMainBuildingUse mainBuildingUseField;
		
		private string numberOfDwellingsField;
		
		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public BuildingClass MainBuildingClass {
			get {
				return this.mainBuildingClassField;
			}
			set {
				this.mainBuildingClassField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public ObjectLocationType ObjectLocation {
			get {
				return this.objectLocationField;
			}
			set {
				this.objectLocationField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public ObjectInformationType ObjectInformation {
			get {
				return this.objectInformationField;
			}
			set {
				this.objectInformationField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public EnergieprestatieEPObjectMainBuildingMainBuildingUse MainBuildingUse {
			get {
				return this.mainBuildingUseField;
			}
			set {
				this.mainBuildingUseField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, DataType="integer")]
		public string NumberOfDwellings {
			get {
				return this.numberOfDwellingsField;
			}
			set {
				this.numberOfDwellingsField = value;
			}
		}
	}
	
	/// <remarks/>
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://schemas.ep-online.nl/monitoringbestand")]
	public partial class EnergieprestatieEPObjectMainBuildingMainBuildingUse {
		
		private BuildingUseType primaryUseField;
		
		private BuildingUseType[] secondaryUseField;
		
		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public BuildingUseType PrimaryUse {
			get {
				return this.primaryUseField;
			}
			set {
				this.primaryUseField = value;
			}
		}
		
		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute("SecondaryUse", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public BuildingUseType[] SecondaryUse {
			get {
				return this.secondaryUseField;
			}
			set {
				this.secondaryUseField = value;
			}
		}
	}

#pragma warning restore 1591
}
