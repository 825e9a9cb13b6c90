namespace Regelgeving.Export.GeneriekeXML41 {
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nta.8800.export")]
    public partial class TapwatersystemenTapwatersysteemTapwaterdistributie {
        
        private bool recirculatieField;
        
        private LocatieDistributiesysteemEnumeration locatieDistributiesysteemField;
        
        private bool locatieDistributiesysteemFieldSpecified;
        
        private bool recirculatieTapwaterField;
        
        private bool recirculatieTapwaterFieldSpecified;
        
        private bool recirculatieCVwaterField;
        
        private bool recirculatieCVwaterFieldSpecified;
        
        private TapwatersystemenTapwatersysteemTapwaterdistributieDistributieleidingen distributieleidingenField;
        
        /// <remarks/>
        public bool Recirculatie {
            get {
                return this.recirculatieField;
            }
            set {
                this.recirculatieField = value;
            }
        }
        
        /// <remarks/>
        public LocatieDistributiesysteemEnumeration LocatieDistributiesysteem {
            get {
                return this.locatieDistributiesysteemField;
            }
            set {
                this.locatieDistributiesysteemField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool LocatieDistributiesysteemSpecified {
            get {
                return this.locatieDistributiesysteemFieldSpecified;
            }
            set {
                this.locatieDistributiesysteemFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public bool RecirculatieTapwater {
            get {
                return this.recirculatieTapwaterField;
            }
            set {
                this.recirculatieTapwaterField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool RecirculatieTapwaterSpecified {
            get {
                return this.recirculatieTapwaterFieldSpecified;
            }
            set {
                this.recirculatieTapwaterFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public bool RecirculatieCVwater {
            get {
                return this.recirculatieCVwaterField;
            }
            set {
                this.recirculatieCVwaterField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool RecirculatieCVwaterSpecified {
            get {
                return this.recirculatieCVwaterFieldSpecified;
            }
            set {
                this.recirculatieCVwaterFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public TapwatersystemenTapwatersysteemTapwaterdistributieDistributieleidingen Distributieleidingen {
            get {
                return this.distributieleidingenField;
            }
            set {
                this.distributieleidingenField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nta.8800.export")]
    public partial class TapwatersystemenTapwatersysteemTapwaterdistributieDistributieleidingen {
        
        private TapwatersystemenTapwatersysteemTapwaterdistributieDistributieleidingenDistributieleiding[] distributieleidingField;
        
        private TapwaterleidingisolatieEnumeration leidingisolatieField;
        
        private double leidinglengteOnverwarmdField;
        
        private bool ingebedInConstructieField;
        
        private bool ingebedInConstructieFieldSpecified;
        
        private TapwatersystemenTapwatersysteemTapwaterdistributieDistributieleidingenCirculatiepomp circulatiepompField;
        
        private double pompvermogenField;
        
        private bool pompvermogenFieldSpecified;
        
        private double eEIField;
        
        private bool eEIFieldSpecified;
        
        private string kwaliteitsverklaringField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Distributieleiding")]
        public TapwatersystemenTapwatersysteemTapwaterdistributieDistributieleidingenDistributieleiding[] Distributieleiding {
            get {
                return this.distributieleidingField;
            }
            set {
                this.distributieleidingField = value;
            }
        }
        
        /// <remarks/>
        public TapwaterleidingisolatieEnumeration Leidingisolatie {
            get {
                return this.leidingisolatieField;
            }
            set {
                this.leidingisolatieField = value;
            }
        }
        
        /// <remarks/>
        public double LeidinglengteOnverwarmd {
            get {
                return this.leidinglengteOnverwarmdField;
            }
            set {
                this.leidinglengteOnverwarmdField = value;
            }
        }
        
        /// <remarks/>
        public bool IngebedInConstructie {
            get {
                return this.ingebedInConstructieField;
            }
            set {
                this.ingebedInConstructieField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IngebedInConstructieSpecified {
            get {
                return this.ingebedInConstructieFieldSpecified;
            }
            set {
                this.ingebedInConstructieFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public TapwatersystemenTapwatersysteemTapwaterdistributieDistributieleidingenCirculatiepomp Circulatiepomp {
            get {
                return this.circulatiepompField;
            }
            set {
                this.circulatiepompField = value;
            }
        }
        
        /// <remarks/>
        public double Pompvermogen {
            get {
                return this.pompvermogenField;
            }
            set {
                this.pompvermogenField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PompvermogenSpecified {
            get {
                return this.pompvermogenFieldSpecified;
            }
            set {
                this.pompvermogenFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public double EEI {
            get {
                return this.eEIField;
            }
            set {
                this.eEIField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool EEISpecified {
            get {
                return this.eEIFieldSpecified;
            }
            set {
                this.eEIFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(DataType="positiveInteger")]
        public string kwaliteitsverklaring {
            get {
                return this.kwaliteitsverklaringField;
            }
            set {
                this.kwaliteitsverklaringField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nta.8800.export")]
    public partial class TapwatersystemenTapwatersysteemTapwaterdistributieDistributieleidingenDistributieleiding {
        
        private double leidinglengteField;
        
        /// <remarks/>
        public double Leidinglengte {
            get {
                return this.leidinglengteField;
            }
            set {
                this.leidinglengteField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nta.8800.export")]
    public partial class TapwatersystemenTapwatersysteemTapwaterdistributieDistributieleidingenCirculatiepomp {
        
        private string kwaliteitsverklaringField;
        
        private CirculatiepompEnumeration valueField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(DataType="nonNegativeInteger")]
        public string kwaliteitsverklaring {
            get {
                return this.kwaliteitsverklaringField;
            }
            set {
                this.kwaliteitsverklaringField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlTextAttribute()]
        public CirculatiepompEnumeration Value {
            get {
                return this.valueField;
            }
            set {
                this.valueField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nta.8800.export")]
    public partial class TapwatersystemenTapwatersysteemAfgifte {
        
        private TapwatersystemenTapwatersysteemAfgifteUittappunten uittappuntenField;
        
        /// <remarks/>
        public TapwatersystemenTapwatersysteemAfgifteUittappunten Uittappunten {
            get {
                return this.uittappuntenField;
            }
            set {
                this.uittappuntenField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nta.8800.export")]
    public partial class TapwatersystemenTapwatersysteemAfgifteUittappunten {
        
        private object[] itemsField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("LeidingBinnen3m", typeof(bool))]
        [System.Xml.Serialization.XmlElementAttribute("Uittappunt", typeof(TapwatersystemenTapwatersysteemAfgifteUittappuntenUittappunt))]
        public object[] Items {
            get {
                return this.itemsField;
            }
            set {
                this.itemsField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nta.8800.export")]
    public partial class TapwatersystemenTapwatersysteemAfgifteUittappuntenUittappunt {
        
        private bool keukentappuntField;
        
        private LengteUittapleidingEnumeration lengteUittapleidingField;
        
        private DinEnumeration dinField;
        
        /// <remarks/>
        public bool Keukentappunt {
            get {
                return this.keukentappuntField;
            }
            set {
                this.keukentappuntField = value;
            }
        }
        
        /// <remarks/>
        public LengteUittapleidingEnumeration LengteUittapleiding {
            get {
                return this.lengteUittapleidingField;
            }
            set {
                this.lengteUittapleidingField = value;
            }
        }
        
        /// <remarks/>
        public DinEnumeration Din {
            get {
                return this.dinField;
            }
            set {
                this.dinField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nta.8800.export")]
    public partial class TapwatersystemenTapwatersysteemDoucheWTW {
        
        private DoucheWTWEnumeration typeField;
        
        private double rendementField;
        
        private bool horizontaalAangeslotenField;
        
        private string kwaliteitsverklaringField;
        
        /// <remarks/>
        public DoucheWTWEnumeration Type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
            }
        }
        
        /// <remarks/>
        public double Rendement {
            get {
                return this.rendementField;
            }
            set {
                this.rendementField = value;
            }
        }
        
        /// <remarks/>
        public bool HorizontaalAangesloten {
            get {
                return this.horizontaalAangeslotenField;
            }
            set {
                this.horizontaalAangeslotenField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(DataType="nonNegativeInteger")]
        public string kwaliteitsverklaring {
            get {
                return this.kwaliteitsverklaringField;
            }
            set {
                this.kwaliteitsverklaringField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nta.8800.export")]
    public partial class TapwatersystemenTapwatersysteemVoorraadvaten {
        
        private OpstellingVoorraadvatenEnumeration opstellingVoorraadvatenField;
        
        private StookmethodeVoorraadvatenEnumeration stookmethodeVoorraadvatenField;
        
        private bool stookmethodeVoorraadvatenFieldSpecified;
        
        /// <remarks/>
        public OpstellingVoorraadvatenEnumeration OpstellingVoorraadvaten {
            get {
                return this.opstellingVoorraadvatenField;
            }
            set {
                this.opstellingVoorraadvatenField = value;
            }
        }
        
        /// <remarks/>
        public StookmethodeVoorraadvatenEnumeration StookmethodeVoorraadvaten {
            get {
                return this.stookmethodeVoorraadvatenField;
            }
            set {
                this.stookmethodeVoorraadvatenField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool StookmethodeVoorraadvatenSpecified {
            get {
                return this.stookmethodeVoorraadvatenFieldSpecified;
            }
            set {
                this.stookmethodeVoorraadvatenFieldSpecified = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nta.8800.export")]
    public partial class KoelsystemenKoelsysteem {
        
        private string omschrijvingField;
        
        private double aangeslotenOppervlakField;
        
        private KoelsystemenKoelsysteemKoudeopwekker[] koudeopwekkersField;
        
        private KoelsystemenKoelsysteemKoudedistributie koudedistributieField;
        
        private string idField;
        
        /// <remarks/>
        public string Omschrijving {
            get {
                return this.omschrijvingField;
            }
            set {
                this.omschrijvingField = value;
            }
        }
        
        /// <remarks/>
        public double AangeslotenOppervlak {
            get {
                return this.aangeslotenOppervlakField;
            }
            set {
                this.aangeslotenOppervlakField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("Koudeopwekker", IsNullable=false)]
        public KoelsystemenKoelsysteemKoudeopwekker[] Koudeopwekkers {
            get {
                return this.koudeopwekkersField;
            }
            set {
                this.koudeopwekkersField = value;
            }
        }
        
        /// <remarks/>
        public KoelsystemenKoelsysteemKoudedistributie Koudedistributie {
            get {
                return this.koudedistributieField;
            }
            set {
                this.koudedistributieField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(DataType="nonNegativeInteger")]
        public string id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nta.8800.export")]
    public partial class KoelsystemenKoelsysteemKoudeopwekker {
        
        private string omschrijvingField;
        
        private KoelsystemenKoelsysteemKoudeopwekkerTypeKoeltoestel typeKoeltoestelField;
        
        private SubtypeKoeltoestelEnumeration subtypeKoeltoestelField;
        
        private bool subtypeKoeltoestelFieldSpecified;
        
        private EnergiedragerEnumeration energiedragerField;
        
        private ElektrischVermogenEnumeration elektrVermogenField;
        
        /// <remarks/>
        public string Omschrijving {
            get {
                return this.omschrijvingField;
            }
            set {
                this.omschrijvingField = value;
            }
        }
        
        /// <remarks/>
        public KoelsystemenKoelsysteemKoudeopwekkerTypeKoeltoestel TypeKoeltoestel {
            get {
                return this.typeKoeltoestelField;
            }
            set {
                this.typeKoeltoestelField = value;
            }
        }
        
        /// <remarks/>
        public SubtypeKoeltoestelEnumeration SubtypeKoeltoestel {
            get {
                return this.subtypeKoeltoestelField;
            }
            set {
                this.subtypeKoeltoestelField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SubtypeKoeltoestelSpecified {
            get {
                return this.subtypeKoeltoestelFieldSpecified;
            }
            set {
                this.subtypeKoeltoestelFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public EnergiedragerEnumeration Energiedrager {
            get {
                return this.energiedragerField;
            }
            set {
                this.energiedragerField = value;
            }
        }
        
        /// <remarks/>
        public ElektrischVermogenEnumeration ElektrVermogen {
            get {
                return this.elektrVermogenField;
            }
            set {
                this.elektrVermogenField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nta.8800.export")]
    public partial class KoelsystemenKoelsysteemKoudeopwekkerTypeKoeltoestel {
        
        private string kwaliteitsverklaringField;
        
        private TypeKoeltoestelEnumeration valueField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(DataType="positiveInteger")]
        public string kwaliteitsverklaring {
            get {
                return this.kwaliteitsverklaringField;
            }
            set {
                this.kwaliteitsverklaringField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlTextAttribute()]
        public TypeKoeltoestelEnumeration Value {
            get {
                return this.valueField;
            }
            set {
                this.valueField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nta.8800.export")]
    public partial class KoelsystemenKoelsysteemKoudedistributie {
        
        private KoeldistributieMediumEnumeration distributieMediumField;
        
        private WaterzijdigeInregelingtypeEnumeration distributiesysteemIngeregeldField;
        
        private bool distributiesysteemIngeregeldFieldSpecified;
        
        private LeidingisolatieEnumeration leidingisolatieField;
        
        private bool leidingisolatieFieldSpecified;
        
        private bool leidingenInOnverwarmdeRuimteField;
        
        private bool leidingenInOnverwarmdeRuimteFieldSpecified;
        
        private bool ingebedInConstructieField;
        
        private bool ingebedInConstructieFieldSpecified;
        
        private string kwaliteitsverklaringField;
        
        /// <remarks/>
        public KoeldistributieMediumEnumeration DistributieMedium {
            get {
                return this.distributieMediumField;
            }
            set {
                this.distributieMediumField = value;
            }
        }
        
        /// <remarks/>
        public WaterzijdigeInregelingtypeEnumeration DistributiesysteemIngeregeld {
            get {
                return this.distributiesysteemIngeregeldField;
            }
            set {
                this.distributiesysteemIngeregeldField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DistributiesysteemIngeregeldSpecified {
            get {
                return this.distributiesysteemIngeregeldFieldSpecified;
            }
            set {
                this.distributiesysteemIngeregeldFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public LeidingisolatieEnumeration Leidingisolatie {
            get {
                return this.leidingisolatieField;
            }
            set {
                this.leidingisolatieField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool LeidingisolatieSpecified {
            get {
                return this.leidingisolatieFieldSpecified;
            }
            set {
                this.leidingisolatieFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public bool LeidingenInOnverwarmdeRuimte {
            get {
                return this.leidingenInOnverwarmdeRuimteField;
            }
            set {
                this.leidingenInOnverwarmdeRuimteField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool LeidingenInOnverwarmdeRuimteSpecified {
            get {
                return this.leidingenInOnverwarmdeRuimteFieldSpecified;
            }
            set {
                this.leidingenInOnverwarmdeRuimteFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public bool IngebedInConstructie {
            get {
                return this.ingebedInConstructieField;
            }
            set {
                this.ingebedInConstructieField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IngebedInConstructieSpecified {
            get {
                return this.ingebedInConstructieFieldSpecified;
            }
            set {
                this.ingebedInConstructieFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(DataType="positiveInteger")]
        public string kwaliteitsverklaring {
            get {
                return this.kwaliteitsverklaringField;
            }
            set {
                this.kwaliteitsverklaringField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nta.8800.export")]
    public partial class BevochtigingssystemenBevochtigingssysteem {
        
        private string omschrijvingField;
        
        private BevochtigingEnumeration typeField;
        
        private EnergiedragerEnumeration energiedragerField;
        
        private double opwekkingsrendementField;
        
        private bool vochtterugwinningField;
        
        private uint idField;
        
        private string kwaliteitsverklaringField;
        
        /// <remarks/>
        public string Omschrijving {
            get {
                return this.omschrijvingField;
            }
            set {
                this.omschrijvingField = value;
            }
        }
        
        /// <remarks/>
        public BevochtigingEnumeration Type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
            }
        }
        
        /// <remarks/>
        public EnergiedragerEnumeration Energiedrager {
            get {
                return this.energiedragerField;
            }
            set {
                this.energiedragerField = value;
            }
        }
        
        /// <remarks/>
        public double Opwekkingsrendement {
            get {
                return this.opwekkingsrendementField;
            }
            set {
                this.opwekkingsrendementField = value;
            }
        }
        
        /// <remarks/>
        public bool Vochtterugwinning {
            get {
                return this.vochtterugwinningField;
            }
            set {
                this.vochtterugwinningField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(DataType="positiveInteger")]
        public string kwaliteitsverklaring {
            get {
                return this.kwaliteitsverklaringField;
            }
            set {
                this.kwaliteitsverklaringField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nta.8800.export")]
    public partial class VentilatiesystemenVentilatiesysteem {
        
        private string omschrijvingField;
        
        private double aangeslotenOppervlakField;
        
        private VentilatieHoofdtypeEnumeration ventilatieHoofdtypeField;
        
        private VentilatieSubtypeEnumeration ventilatieSubtypeField;
        
        private TypeDebietregelingEnumeration typeDebietregelingField;

        private bool typeDebietregelingFieldSpecified;
        
        private bool wTWaanwezigField;
        
        private VentilatiesystemenVentilatiesysteemWTW wTWField;
        
        private bool lBKaanwezigField;
        
        private bool lBKaanwezigFieldSpecified;
        
        private VentilatiesystemenVentilatiesysteemLuchtbehandelingskast luchtbehandelingskastField;
        
        private LuchtdichtheidsklasseEnumeration luchtdichtheidsklasseField;
        
        private bool luchtdichtheidsklasseFieldSpecified;
        
        private bool kanalenBuitenThermischeZoneField;
        
        private bool kanalenBuitenThermischeZoneFieldSpecified;
        
        private bool wisselstroomVentilatorAanwezigField;
        
        private VentilatiesystemenVentilatiesysteemVentilator[] ventilatorenField;
        
        private VentilatiesystemenVentilatiesysteemZomernachtventilatie zomernachtventilatieField;
        
        private string idField;
        
        /// <remarks/>
        public string Omschrijving {
            get {
                return this.omschrijvingField;
            }
            set {
                this.omschrijvingField = value;
            }
        }
        
        /// <remarks/>
        public double AangeslotenOppervlak {
            get {
                return this.aangeslotenOppervlakField;
            }
            set {
                this.aangeslotenOppervlakField = value;
            }
        }
        
        /// <remarks/>
        public VentilatieHoofdtypeEnumeration VentilatieHoofdtype {
            get {
                return this.ventilatieHoofdtypeField;
            }
            set {
                this.ventilatieHoofdtypeField = value;
            }
        }
        
        /// <remarks/>
        public VentilatieSubtypeEnumeration VentilatieSubtype {
            get {
                return this.ventilatieSubtypeField;
            }
            set {
                this.ventilatieSubtypeField = value;
            }
        }
        
        /// <remarks/>
        public TypeDebietregelingEnumeration TypeDebietregeling {
            get {
                return this.typeDebietregelingField;
            }
            set {
                this.typeDebietregelingField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TypeDebietregelingSpecified {
            get {
                return this.typeDebietregelingFieldSpecified;
            }
            set {
                this.typeDebietregelingFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public bool WTWaanwezig {
            get {
                return this.wTWaanwezigField;
            }
            set {
                this.wTWaanwezigField = value;
            }
        }
        
        /// <remarks/>
        public VentilatiesystemenVentilatiesysteemWTW WTW {
            get {
                return this.wTWField;
            }
            set {
                this.wTWField = value;
            }
        }
        
        /// <remarks/>
        public bool LBKaanwezig {
            get {
                return this.lBKaanwezigField;
            }
            set {
                this.lBKaanwezigField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool LBKaanwezigSpecified {
            get {
                return this.lBKaanwezigFieldSpecified;
            }
            set {
                this.lBKaanwezigFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public VentilatiesystemenVentilatiesysteemLuchtbehandelingskast Luchtbehandelingskast {
            get {
                return this.luchtbehandelingskastField;
            }
            set {
                this.luchtbehandelingskastField = value;
            }
        }
        
        /// <remarks/>
        public LuchtdichtheidsklasseEnumeration Luchtdichtheidsklasse {
            get {
                return this.luchtdichtheidsklasseField;
            }
            set {
                this.luchtdichtheidsklasseField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool LuchtdichtheidsklasseSpecified {
            get {
                return this.luchtdichtheidsklasseFieldSpecified;
            }
            set {
                this.luchtdichtheidsklasseFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public bool KanalenBuitenThermischeZone {
            get {
                return this.kanalenBuitenThermischeZoneField;
            }
            set {
                this.kanalenBuitenThermischeZoneField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool KanalenBuitenThermischeZoneSpecified {
            get {
                return this.kanalenBuitenThermischeZoneFieldSpecified;
            }
            set {
                this.kanalenBuitenThermischeZoneFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public bool WisselstroomVentilatorAanwezig {
            get {
                return this.wisselstroomVentilatorAanwezigField;
            }
            set {
                this.wisselstroomVentilatorAanwezigField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("Ventilator", IsNullable=false)]
        public VentilatiesystemenVentilatiesysteemVentilator[] Ventilatoren {
            get {
                return this.ventilatorenField;
            }
            set {
                this.ventilatorenField = value;
            }
        }
        
        /// <remarks/>
        public VentilatiesystemenVentilatiesysteemZomernachtventilatie Zomernachtventilatie {
            get {
                return this.zomernachtventilatieField;
            }
            set {
                this.zomernachtventilatieField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(DataType="nonNegativeInteger")]
        public string id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nta.8800.export")]
    public partial class VentilatiesystemenVentilatiesysteemWTW {
        
        private TypeWTWEnumeration typeWTWField;
        
        private VolumeregelingEnumeration constantVolumeregelingField;
        
        private bool constantVolumeregelingFieldSpecified;
        
        private double wTWBypassField;
        
        private bool wTWBypassFieldSpecified;
        
        private double rendementWTWField;
        
        private bool rendementWTWFieldSpecified;
        
        private bool inpandigeKanalenGeisoleerdField;
        
        private bool inpandigeKanalenGeisoleerdFieldSpecified;
        
        /// <remarks/>
        public TypeWTWEnumeration TypeWTW {
            get {
                return this.typeWTWField;
            }
            set {
                this.typeWTWField = value;
            }
        }
        
        /// <remarks/>
        public VolumeregelingEnumeration ConstantVolumeregeling {
            get {
                return this.constantVolumeregelingField;
            }
            set {
                this.constantVolumeregelingField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ConstantVolumeregelingSpecified {
            get {
                return this.constantVolumeregelingFieldSpecified;
            }
            set {
                this.constantVolumeregelingFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public double WTWBypass {
            get {
                return this.wTWBypassField;
            }
            set {
                this.wTWBypassField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool WTWBypassSpecified {
            get {
                return this.wTWBypassFieldSpecified;
            }
            set {
                this.wTWBypassFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public double RendementWTW {
            get {
                return this.rendementWTWField;
            }
            set {
                this.rendementWTWField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool RendementWTWSpecified {
            get {
                return this.rendementWTWFieldSpecified;
            }
            set {
                this.rendementWTWFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public bool InpandigeKanalenGeisoleerd {
            get {
                return this.inpandigeKanalenGeisoleerdField;
            }
            set {
                this.inpandigeKanalenGeisoleerdField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool InpandigeKanalenGeisoleerdSpecified {
            get {
                return this.inpandigeKanalenGeisoleerdFieldSpecified;
            }
            set {
                this.inpandigeKanalenGeisoleerdFieldSpecified = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nta.8800.export")]
    public partial class VentilatiesystemenVentilatiesysteemLuchtbehandelingskast {
        
        private bool binnenThermischeZoneField;
        
        /// <remarks/>
        public bool BinnenThermischeZone {
            get {
                return this.binnenThermischeZoneField;
            }
            set {
                this.binnenThermischeZoneField = value;
            }
        }
    }
}
