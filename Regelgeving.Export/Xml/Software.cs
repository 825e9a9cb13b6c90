namespace Regelgeving.Export.Xml {
    using System.Xml.Serialization;

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1590.0")]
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
        
        private decimal streefwaardeGevelField;
        
        private bool streefwaardeGevelFieldSpecified;
        
        private decimal streefwaardeGevelpanelenField;
        
        private bool streefwaardeGevelpanelenFieldSpecified;
        
        private decimal streefwaardeDakField;
        
        private bool streefwaardeDakFieldSpecified;
        
        private decimal streefwaardeVloerField;
        
        private bool streefwaardeVloerFieldSpecified;
        
        private decimal streefwaardeRamenField;
        
        private bool streefwaardeRamenFieldSpecified;
        
        private decimal streefwaardeDeurenField;
        
        private bool streefwaardeDeurenFieldSpecified;
        
        private decimal streefwaardeLuchtdichtheidField;
        
        private bool streefwaardeLuchtdichtheidFieldSpecified;
        
        private decimal standaardWoningbouwField;
        
        private bool standaardWoningbouwFieldSpecified;
        
        private decimal compactheidField;
        
        private bool compactheidFieldSpecified;
        
        private EnergieprestatieEPSurveySummaryLabelklassegrens[] labelklassegrenzenField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Class Labelklasse {
            get {
                return this.labelklasseField;
            }
            set {
                this.labelklasseField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool LabelklasseSpecified {
            get {
                return this.labelklasseFieldSpecified;
            }
            set {
                this.labelklasseFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public decimal IndicatorEnergiebehoefte {
            get {
                return this.indicatorEnergiebehoefteField;
            }
            set {
                this.indicatorEnergiebehoefteField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IndicatorEnergiebehoefteSpecified {
            get {
                return this.indicatorEnergiebehoefteFieldSpecified;
            }
            set {
                this.indicatorEnergiebehoefteFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public decimal IndicatorPrimaireFossieleEnergie {
            get {
                return this.indicatorPrimaireFossieleEnergieField;
            }
            set {
                this.indicatorPrimaireFossieleEnergieField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public decimal IndicatorPrimaireFossieleEnergieEMGForfaitair {
            get {
                return this.indicatorPrimaireFossieleEnergieEMGForfaitairField;
            }
            set {
                this.indicatorPrimaireFossieleEnergieEMGForfaitairField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IndicatorPrimaireFossieleEnergieEMGForfaitairSpecified {
            get {
                return this.indicatorPrimaireFossieleEnergieEMGForfaitairFieldSpecified;
            }
            set {
                this.indicatorPrimaireFossieleEnergieEMGForfaitairFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public decimal IndicatorAandeelHernieuwbareEnergie {
            get {
                return this.indicatorAandeelHernieuwbareEnergieField;
            }
            set {
                this.indicatorAandeelHernieuwbareEnergieField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IndicatorAandeelHernieuwbareEnergieSpecified {
            get {
                return this.indicatorAandeelHernieuwbareEnergieFieldSpecified;
            }
            set {
                this.indicatorAandeelHernieuwbareEnergieFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public decimal IndicatorHernieuwbareEnergie {
            get {
                return this.indicatorHernieuwbareEnergieField;
            }
            set {
                this.indicatorHernieuwbareEnergieField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IndicatorHernieuwbareEnergieSpecified {
            get {
                return this.indicatorHernieuwbareEnergieFieldSpecified;
            }
            set {
                this.indicatorHernieuwbareEnergieFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public decimal IndicatorAandeelHernieuwbareEnergieEMGForfaitair {
            get {
                return this.indicatorAandeelHernieuwbareEnergieEMGForfaitairField;
            }
            set {
                this.indicatorAandeelHernieuwbareEnergieEMGForfaitairField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IndicatorAandeelHernieuwbareEnergieEMGForfaitairSpecified {
            get {
                return this.indicatorAandeelHernieuwbareEnergieEMGForfaitairFieldSpecified;
            }
            set {
                this.indicatorAandeelHernieuwbareEnergieEMGForfaitairFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public decimal IndicatorHernieuwbareEnergieEMGForfaitair {
            get {
                return this.indicatorHernieuwbareEnergieEMGForfaitairField;
            }
            set {
                this.indicatorHernieuwbareEnergieEMGForfaitairField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IndicatorHernieuwbareEnergieEMGForfaitairSpecified {
            get {
                return this.indicatorHernieuwbareEnergieEMGForfaitairFieldSpecified;
            }
            set {
                this.indicatorHernieuwbareEnergieEMGForfaitairFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public decimal EisEnergiebehoefte {
            get {
                return this.eisEnergiebehoefteField;
            }
            set {
                this.eisEnergiebehoefteField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool EisEnergiebehoefteSpecified {
            get {
                return this.eisEnergiebehoefteFieldSpecified;
            }
            set {
                this.eisEnergiebehoefteFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public decimal EisPrimaireFossieleEnergie {
            get {
                return this.eisPrimaireFossieleEnergieField;
            }
            set {
                this.eisPrimaireFossieleEnergieField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool EisPrimaireFossieleEnergieSpecified {
            get {
                return this.eisPrimaireFossieleEnergieFieldSpecified;
            }
            set {
                this.eisPrimaireFossieleEnergieFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public decimal EisAandeelHernieuwbareEnergie {
            get {
                return this.eisAandeelHernieuwbareEnergieField;
            }
            set {
                this.eisAandeelHernieuwbareEnergieField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool EisAandeelHernieuwbareEnergieSpecified {
            get {
                return this.eisAandeelHernieuwbareEnergieFieldSpecified;
            }
            set {
                this.eisAandeelHernieuwbareEnergieFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public decimal TOjuliNTA8800 {
            get {
                return this.tOjuliNTA8800Field;
            }
            set {
                this.tOjuliNTA8800Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TOjuliNTA8800Specified {
            get {
                return this.tOjuliNTA8800FieldSpecified;
            }
            set {
                this.tOjuliNTA8800FieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public decimal EisTOjuliNTA8800 {
            get {
                return this.eisTOjuliNTA8800Field;
            }
            set {
                this.eisTOjuliNTA8800Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool EisTOjuliNTA8800Specified {
            get {
                return this.eisTOjuliNTA8800FieldSpecified;
            }
            set {
                this.eisTOjuliNTA8800FieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, DataType="integer")]
        public string TOjuliGTO {
            get {
                return this.tOjuliGTOField;
            }
            set {
                this.tOjuliGTOField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified, DataType="integer")]
        public string EisTOjuliGTO {
            get {
                return this.eisTOjuliGTOField;
            }
            set {
                this.eisTOjuliGTOField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public decimal NettoWarmtevraagTbvEPV {
            get {
                return this.nettoWarmtevraagTbvEPVField;
            }
            set {
                this.nettoWarmtevraagTbvEPVField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool NettoWarmtevraagTbvEPVSpecified {
            get {
                return this.nettoWarmtevraagTbvEPVFieldSpecified;
            }
            set {
                this.nettoWarmtevraagTbvEPVFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string SurveyDate {
            get {
                return this.surveyDateField;
            }
            set {
                this.surveyDateField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public EnergieprestatieEPSurveySummarySurveyMethod SurveyMethod {
            get {
                return this.surveyMethodField;
            }
            set {
                this.surveyMethodField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public decimal Gebruiksoppervlakte {
            get {
                return this.gebruiksoppervlakteField;
            }
            set {
                this.gebruiksoppervlakteField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public decimal Verliesoppervlakte {
            get {
                return this.verliesoppervlakteField;
            }
            set {
                this.verliesoppervlakteField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public decimal StreefwaardeGevel {
            get {
                return this.streefwaardeGevelField;
            }
            set {
                this.streefwaardeGevelField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool StreefwaardeGevelSpecified {
            get {
                return this.streefwaardeGevelFieldSpecified;
            }
            set {
                this.streefwaardeGevelFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public decimal StreefwaardeGevelpanelen {
            get {
                return this.streefwaardeGevelpanelenField;
            }
            set {
                this.streefwaardeGevelpanelenField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool StreefwaardeGevelpanelenSpecified {
            get {
                return this.streefwaardeGevelpanelenFieldSpecified;
            }
            set {
                this.streefwaardeGevelpanelenFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public decimal StreefwaardeDak {
            get {
                return this.streefwaardeDakField;
            }
            set {
                this.streefwaardeDakField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool StreefwaardeDakSpecified {
            get {
                return this.streefwaardeDakFieldSpecified;
            }
            set {
                this.streefwaardeDakFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public decimal StreefwaardeVloer {
            get {
                return this.streefwaardeVloerField;
            }
            set {
                this.streefwaardeVloerField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool StreefwaardeVloerSpecified {
            get {
                return this.streefwaardeVloerFieldSpecified;
            }
            set {
                this.streefwaardeVloerFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public decimal StreefwaardeRamen {
            get {
                return this.streefwaardeRamenField;
            }
            set {
                this.streefwaardeRamenField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool StreefwaardeRamenSpecified {
            get {
                return this.streefwaardeRamenFieldSpecified;
            }
            set {
                this.streefwaardeRamenFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public decimal StreefwaardeDeuren {
            get {
                return this.streefwaardeDeurenField;
            }
            set {
                this.streefwaardeDeurenField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool StreefwaardeDeurenSpecified {
            get {
                return this.streefwaardeDeurenFieldSpecified;
            }
            set {
                this.streefwaardeDeurenFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public decimal StreefwaardeLuchtdichtheid {
            get {
                return this.streefwaardeLuchtdichtheidField;
            }
            set {
                this.streefwaardeLuchtdichtheidField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool StreefwaardeLuchtdichtheidSpecified {
            get {
                return this.streefwaardeLuchtdichtheidFieldSpecified;
            }
            set {
                this.streefwaardeLuchtdichtheidFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public decimal StandaardWoningbouw {
            get {
                return this.standaardWoningbouwField;
            }
            set {
                this.standaardWoningbouwField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool StandaardWoningbouwSpecified {
            get {
                return this.standaardWoningbouwFieldSpecified;
            }
            set {
                this.standaardWoningbouwFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public decimal Compactheid {
            get {
                return this.compactheidField;
            }
            set {
                this.compactheidField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CompactheidSpecified {
            get {
                return this.compactheidFieldSpecified;
            }
            set {
                this.compactheidFieldSpecified = value;
            }
        }
        
        /// <remarks/>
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
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1590.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://schemas.ep-online.nl/monitoringbestand")]
    public partial class EnergieprestatieEPSurveySummarySurveyMethod {
        
        private Scope scopeField;
        
        private TypeCalculation typeCalculationField;
        
        private bool permitPreNTAField;
        
        private BuildingStatus statusField;
        
        private EpbdYesNo areaEffectField;
        
        private decimal areaEffectPercentageField;
        
        private bool areaEffectPercentageFieldSpecified;
        
        private Opnametype opnametypeField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Scope Scope {
            get {
                return this.scopeField;
            }
            set {
                this.scopeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public TypeCalculation TypeCalculation {
            get {
                return this.typeCalculationField;
            }
            set {
                this.typeCalculationField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool PermitPreNTA {
            get {
                return this.permitPreNTAField;
            }
            set {
                this.permitPreNTAField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public BuildingStatus Status {
            get {
                return this.statusField;
            }
            set {
                this.statusField = value;
            }
        }

    	/// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public EpbdYesNo AreaEffect {
            get {
                return this.areaEffectField;
            }
            set {
                this.areaEffectField = value;
            }
        }
    	
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public decimal AreaEffectPercentage {
            get {
                return this.areaEffectPercentageField;
            }
            set {
                this.areaEffectPercentageField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AreaEffectPercentageSpecified {
            get {
                return this.areaEffectPercentageFieldSpecified;
            }
            set {
                this.areaEffectPercentageFieldSpecified = value;
            }
        }
        
        /// <remarks/>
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
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1590.0")]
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
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public ValueElectricityType TotalValue {
            get {
                return this.totalValueField;
            }
            set {
                this.totalValueField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public ValueElectricityType ValueElectricity {
            get {
                return this.valueElectricityField;
            }
            set {
                this.valueElectricityField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public ValueGasType ValueGas {
            get {
                return this.valueGasField;
            }
            set {
                this.valueGasField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public ValueHeatType ValueHeat {
            get {
                return this.valueHeatField;
            }
            set {
                this.valueHeatField = value;
            }
        }
        
        /// <remarks/>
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
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1590.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://schemas.ep-online.nl/monitoringbestand")]
    public partial class EnergieprestatieEPSurveySurveySources {
        
        private EpbdYesNo buildingBluePrintField;
        
        private EpbdYesNo buildingObservationField;
        
        private EpbdYesNo clientInformationField;
        
        private EpbdYesNo calculationField;
        
        private EnergieprestatieEPSurveySurveySourcesSurveyor surveyorField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public EpbdYesNo BuildingBluePrint {
            get {
                return this.buildingBluePrintField;
            }
            set {
                this.buildingBluePrintField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public EpbdYesNo BuildingObservation {
            get {
                return this.buildingObservationField;
            }
            set {
                this.buildingObservationField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public EpbdYesNo ClientInformation {
            get {
                return this.clientInformationField;
            }
            set {
                this.clientInformationField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public EpbdYesNo Calculation {
            get {
                return this.calculationField;
            }
            set {
                this.calculationField = value;
            }
        }
        
        /// <remarks/>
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
