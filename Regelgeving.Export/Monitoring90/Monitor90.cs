namespace Regelgeving.Export.Monitoring90 {
    using System.Xml.Serialization;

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
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public BuildingClass MainBuildingClass {
            get {
                return this.mainBuildingClassField;
            }
            set {
                this.mainBuildingClassField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public ObjectLocationType ObjectLocation {
            get {
                return this.objectLocationField;
            }
            set {
                this.objectLocationField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public ObjectInformationType ObjectInformation {
            get {
                return this.objectInformationField;
            }
            set {
                this.objectInformationField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public EnergieprestatieEPObjectMainBuildingMainBuildingUse MainBuildingUse {
            get {
                return this.mainBuildingUseField;
            }
            set {
                this.mainBuildingUseField = value;
            }
        }
        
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

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://schemas.ep-online.nl/monitoringbestand")]
    public partial class EnergieprestatieEPObjectMainBuildingMainBuildingUse {
        
        private BuildingUseType primaryUseField;
        
        private BuildingUseType[] secondaryUseField;
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public BuildingUseType PrimaryUse {
            get {
                return this.primaryUseField;
            }
            set {
                this.primaryUseField = value;
            }
        }
        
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

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://schemas.ep-online.nl/monitoringbestand")]
    public partial class EnergieprestatieEPObjectReferenceBuilding {
        
        private ObjectLocationType objectLocationField;
        
        private ObjectInformationType objectInformationField;
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public ObjectLocationType ObjectLocation {
            get {
                return this.objectLocationField;
            }
            set {
                this.objectLocationField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public ObjectInformationType ObjectInformation {
            get {
                return this.objectInformationField;
            }
            set {
                this.objectInformationField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://schemas.ep-online.nl/monitoringbestand")]
    public partial class EnergieprestatieEPSurvey {
        
        private EnergieprestatieEPSurveySummary summaryField;
        
        private EnergieprestatieEPSurveyEnergyConsumption energyConsumptionField;
        
        private EnergieprestatieEPSurveySurveySources surveySourcesField;
        
        private object surveySourceDataField;
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public EnergieprestatieEPSurveySummary Summary {
            get {
                return this.summaryField;
            }
            set {
                this.summaryField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public EnergieprestatieEPSurveyEnergyConsumption EnergyConsumption {
            get {
                return this.energyConsumptionField;
            }
            set {
                this.energyConsumptionField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public EnergieprestatieEPSurveySurveySources SurveySources {
            get {
                return this.surveySourcesField;
            }
            set {
                this.surveySourcesField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public object SurveySourceData {
            get {
                return this.surveySourceDataField;
            }
            set {
                this.surveySourceDataField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://schemas.ep-online.nl/monitoringbestand")]
    public partial class EnergieprestatieEPSurveySummary {
        
        private Class labelklasseField;
        
        private bool labelklasseFieldSpecified;
        
        private decimal indicatorEnergiebehoefteField;
        
        private bool indicatorEnergiebehoefteFieldSpecified;
        
        private decimal indicatorPrimaireFossieleEnergieField;
        
        private decimal indicatorPrimaireFossieleEnergieEMGForfaitairField;
        
        private bool indicatorPrimaireFossieleEnergieEMGForfaitairFieldSpecified;
        
        private decimal indicatorAandeelHernieuwbareEnergieField;
        
        private bool indicatorAandeelHernieuwbareEnergieFieldSpecified;
        
        private decimal indicatorHernieuwbareEnergieField;
        
        private bool indicatorHernieuwbareEnergieFieldSpecified;
        
        private decimal indicatorAandeelHernieuwbareEnergieEMGForfaitairField;
        
        private bool indicatorAandeelHernieuwbareEnergieEMGForfaitairFieldSpecified;
        
        private decimal indicatorHernieuwbareEnergieEMGForfaitairField;
        
        private bool indicatorHernieuwbareEnergieEMGForfaitairFieldSpecified;
        
        private decimal eisEnergiebehoefteField;
        
        private bool eisEnergiebehoefteFieldSpecified;
        
        private decimal eisPrimaireFossieleEnergieField;
        
        private bool eisPrimaireFossieleEnergieFieldSpecified;
        
        private decimal eisAandeelHernieuwbareEnergieField;
        
        private bool eisAandeelHernieuwbareEnergieFieldSpecified;
        
        private decimal tOjuliNTA8800Field;
        
        private bool tOjuliNTA8800FieldSpecified;
        
        private decimal eisTOjuliNTA8800Field;
        
        private bool eisTOjuliNTA8800FieldSpecified;
        
        private string tOjuliGTOField;
        
        private string eisTOjuliGTOField;
        
        private decimal nettoWarmtevraagTbvEPVField;
        
        private bool nettoWarmtevraagTbvEPVFieldSpecified;
        
        private string surveyDateField;
        
        private EnergieprestatieEPSurveySummarySurveyMethod surveyMethodField;
        
        private decimal gebruiksoppervlakteField;
        
        private decimal verliesoppervlakteField;
        
        private decimal standaardField;
        
        private bool standaardFieldSpecified;
        
        private decimal compactheidField;
        
        private bool compactheidFieldSpecified;
        
        private EnergieprestatieEPSurveySummaryLabelklassegrens[] labelklassegrenzenField;
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Class Labelklasse {
            get {
                return this.labelklasseField;
            }
            set {
                this.labelklasseField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool LabelklasseSpecified {
            get {
                return this.labelklasseFieldSpecified;
            }
            set {
                this.labelklasseFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public decimal IndicatorEnergiebehoefte {
            get {
                return this.indicatorEnergiebehoefteField;
            }
            set {
                this.indicatorEnergiebehoefteField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IndicatorEnergiebehoefteSpecified {
            get {
                return this.indicatorEnergiebehoefteFieldSpecified;
            }
            set {
                this.indicatorEnergiebehoefteFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public decimal IndicatorPrimaireFossieleEnergie {
            get {
                return this.indicatorPrimaireFossieleEnergieField;
            }
            set {
                this.indicatorPrimaireFossieleEnergieField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public decimal IndicatorPrimaireFossieleEnergieEMGForfaitair {
            get {
                return this.indicatorPrimaireFossieleEnergieEMGForfaitairField;
            }
            set {
                this.indicatorPrimaireFossieleEnergieEMGForfaitairField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IndicatorPrimaireFossieleEnergieEMGForfaitairSpecified {
            get {
                return this.indicatorPrimaireFossieleEnergieEMGForfaitairFieldSpecified;
            }
            set {
                this.indicatorPrimaireFossieleEnergieEMGForfaitairFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public decimal IndicatorAandeelHernieuwbareEnergie {
            get {
                return this.indicatorAandeelHernieuwbareEnergieField;
            }
            set {
                this.indicatorAandeelHernieuwbareEnergieField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IndicatorAandeelHernieuwbareEnergieSpecified {
            get {
                return this.indicatorAandeelHernieuwbareEnergieFieldSpecified;
            }
            set {
                this.indicatorAandeelHernieuwbareEnergieFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public decimal IndicatorHernieuwbareEnergie {
            get {
                return this.indicatorHernieuwbareEnergieField;
            }
            set {
                this.indicatorHernieuwbareEnergieField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IndicatorHernieuwbareEnergieSpecified {
            get {
                return this.indicatorHernieuwbareEnergieFieldSpecified;
            }
            set {
                this.indicatorHernieuwbareEnergieFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public decimal IndicatorAandeelHernieuwbareEnergieEMGForfaitair {
            get {
                return this.indicatorAandeelHernieuwbareEnergieEMGForfaitairField;
            }
            set {
                this.indicatorAandeelHernieuwbareEnergieEMGForfaitairField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IndicatorAandeelHernieuwbareEnergieEMGForfaitairSpecified {
            get {
                return this.indicatorAandeelHernieuwbareEnergieEMGForfaitairFieldSpecified;
            }
            set {
                this.indicatorAandeelHernieuwbareEnergieEMGForfaitairFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public decimal IndicatorHernieuwbareEnergieEMGForfaitair {
            get {
                return this.indicatorHernieuwbareEnergieEMGForfaitairField;
            }
            set {
                this.indicatorHernieuwbareEnergieEMGForfaitairField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IndicatorHernieuwbareEnergieEMGForfaitairSpecified {
            get {
                return this.indicatorHernieuwbareEnergieEMGForfaitairFieldSpecified;
            }
            set {
                this.indicatorHernieuwbareEnergieEMGForfaitairFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public decimal EisEnergiebehoefte {
            get {
                return this.eisEnergiebehoefteField;
            }
            set {
                this.eisEnergiebehoefteField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool EisEnergiebehoefteSpecified {
            get {
                return this.eisEnergiebehoefteFieldSpecified;
            }
            set {
                this.eisEnergiebehoefteFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public decimal EisPrimaireFossieleEnergie {
            get {
                return this.eisPrimaireFossieleEnergieField;
            }
            set {
                this.eisPrimaireFossieleEnergieField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool EisPrimaireFossieleEnergieSpecified {
            get {
                return this.eisPrimaireFossieleEnergieFieldSpecified;
            }
            set {
                this.eisPrimaireFossieleEnergieFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public decimal EisAandeelHernieuwbareEnergie {
            get {
                return this.eisAandeelHernieuwbareEnergieField;
            }
            set {
                this.eisAandeelHernieuwbareEnergieField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool EisAandeelHernieuwbareEnergieSpecified {
            get {
                return this.eisAandeelHernieuwbareEnergieFieldSpecified;
            }
            set {
                this.eisAandeelHernieuwbareEnergieFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public decimal TOjuliNTA8800 {
            get {
                return this.tOjuliNTA8800Field;
            }
            set {
                this.tOjuliNTA8800Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TOjuliNTA8800Specified {
            get {
                return this.tOjuliNTA8800FieldSpecified;
            }
            set {
                this.tOjuliNTA8800FieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public decimal EisTOjuliNTA8800 {
            get {
                return this.eisTOjuliNTA8800Field;
            }
            set {
                this.eisTOjuliNTA8800Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool EisTOjuliNTA8800Specified {
            get {
                return this.eisTOjuliNTA8800FieldSpecified;
            }
            set {
                this.eisTOjuliNTA8800FieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, DataType="integer")]
        public string TOjuliGTO {
            get {
                return this.tOjuliGTOField;
            }
            set {
                this.tOjuliGTOField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, DataType="integer")]
        public string EisTOjuliGTO {
            get {
                return this.eisTOjuliGTOField;
            }
            set {
                this.eisTOjuliGTOField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public decimal NettoWarmtevraagTbvEPV {
            get {
                return this.nettoWarmtevraagTbvEPVField;
            }
            set {
                this.nettoWarmtevraagTbvEPVField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool NettoWarmtevraagTbvEPVSpecified {
            get {
                return this.nettoWarmtevraagTbvEPVFieldSpecified;
            }
            set {
                this.nettoWarmtevraagTbvEPVFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string SurveyDate {
            get {
                return this.surveyDateField;
            }
            set {
                this.surveyDateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public EnergieprestatieEPSurveySummarySurveyMethod SurveyMethod {
            get {
                return this.surveyMethodField;
            }
            set {
                this.surveyMethodField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public decimal Gebruiksoppervlakte {
            get {
                return this.gebruiksoppervlakteField;
            }
            set {
                this.gebruiksoppervlakteField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public decimal Verliesoppervlakte {
            get {
                return this.verliesoppervlakteField;
            }
            set {
                this.verliesoppervlakteField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public decimal Standaard {
            get {
                return this.standaardField;
            }
            set {
                this.standaardField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool StandaardSpecified {
            get {
                return this.standaardFieldSpecified;
            }
            set {
                this.standaardFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public decimal Compactheid {
            get {
                return this.compactheidField;
            }
            set {
                this.compactheidField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CompactheidSpecified {
            get {
                return this.compactheidFieldSpecified;
            }
            set {
                this.compactheidFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        [System.Xml.Serialization.XmlArrayItemAttribute("Labelklassegrens", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=false)]
        public EnergieprestatieEPSurveySummaryLabelklassegrens[] Labelklassegrenzen {
            get {
                return this.labelklassegrenzenField;
            }
            set {
                this.labelklassegrenzenField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://schemas.ep-online.nl/monitoringbestand")]
    public partial class EnergieprestatieEPSurveySummarySurveyMethod {
        
        private Scope scopeField;
        
        private TypeCalculation typeCalculationField;
        
        private bool permitPreNTAField;
        
        private BuildingStatus statusField;
        
        private bool areaEffectField;
        
        private Opnametype opnametypeField;
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Scope Scope {
            get {
                return this.scopeField;
            }
            set {
                this.scopeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public TypeCalculation TypeCalculation {
            get {
                return this.typeCalculationField;
            }
            set {
                this.typeCalculationField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool PermitPreNTA {
            get {
                return this.permitPreNTAField;
            }
            set {
                this.permitPreNTAField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public BuildingStatus Status {
            get {
                return this.statusField;
            }
            set {
                this.statusField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool AreaEffect {
            get {
                return this.areaEffectField;
            }
            set {
                this.areaEffectField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Opnametype Opnametype {
            get {
                return this.opnametypeField;
            }
            set {
                this.opnametypeField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://schemas.ep-online.nl/monitoringbestand")]
    public partial class EnergieprestatieEPSurveyEnergyConsumption {
        
        private ValueElectricityType totalValueField;
        
        private ValueElectricityType valueElectricityField;
        
        private ValueGasType valueGasField;
        
        private ValueHeatType valueHeatField;
        
        private ValueCO2Type valueCO2Field;
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public ValueElectricityType TotalValue {
            get {
                return this.totalValueField;
            }
            set {
                this.totalValueField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public ValueElectricityType ValueElectricity {
            get {
                return this.valueElectricityField;
            }
            set {
                this.valueElectricityField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public ValueGasType ValueGas {
            get {
                return this.valueGasField;
            }
            set {
                this.valueGasField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public ValueHeatType ValueHeat {
            get {
                return this.valueHeatField;
            }
            set {
                this.valueHeatField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public ValueCO2Type ValueCO2 {
            get {
                return this.valueCO2Field;
            }
            set {
                this.valueCO2Field = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://schemas.ep-online.nl/monitoringbestand")]
    public partial class EnergieprestatieEPSurveySurveySources {

        private bool buildingBluePrintField;

        private bool buildingObservationField;

        private bool clientInformationField;

        private bool calculationField;

        private bool opnameEnRegistratieZelfdeAdviseurField;

        private EnergieprestatieEPSurveySurveySourcesSurveyor surveyorField;

        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool BuildingBluePrint {
            get {
                return this.buildingBluePrintField;
            }
            set {
                this.buildingBluePrintField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool BuildingObservation {
            get {
                return this.buildingObservationField;
            }
            set {
                this.buildingObservationField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool ClientInformation {
            get {
                return this.clientInformationField;
            }
            set {
                this.clientInformationField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool Calculation {
            get {
                return this.calculationField;
            }
            set {
                this.calculationField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool OpnameEnRegistratieZelfdeAdviseur {
            get {
                return this.opnameEnRegistratieZelfdeAdviseurField;
            }
            set {
                this.opnameEnRegistratieZelfdeAdviseurField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public EnergieprestatieEPSurveySurveySourcesSurveyor Surveyor {
            get {
                return this.surveyorField;
            }
            set {
                this.surveyorField = value;
            }
        }
    }
}
