namespace Regelgeving.Export.XmlNTA8800
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1590.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nta.8800.export")]
    public partial class TapwatersystemenTapwatersysteem {
        
        private string omschrijvingField;
        
        private bool collectiefField;

        private double aangeslotenOppervlakField;

        private TapwatersystemenTapwatersysteemTapwatertoestel[] tapwaterOpwekkingField;
        
        private TapwatersystemenTapwatersysteemTapwaterdistributie tapwaterdistributieField;
        
        private TapwatersystemenTapwatersysteemAfgifte afgifteField;
        
        private TapwatersystemenTapwatersysteemDoucheWTW[] doucheWTWField;

        private TapwatersystemenTapwatersysteemVoorraadvaten voorraadvatenField;

        private string idField;
        
        public string Omschrijving {
            get {
                return this.omschrijvingField;
            }
            set {
                this.omschrijvingField = value;
            }
        }
        
        public bool Collectief {
            get {
                return this.collectiefField;
            }
            set {
                this.collectiefField = value;
            }
        }
        
        public double AangeslotenOppervlak {
            get {
                return this.aangeslotenOppervlakField;
            }
            set {
                this.aangeslotenOppervlakField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("Tapwatertoestel", IsNullable=false)]
        public TapwatersystemenTapwatersysteemTapwatertoestel[] TapwaterOpwekking {
            get {
                return this.tapwaterOpwekkingField;
            }
            set {
                this.tapwaterOpwekkingField = value;
            }
        }
        
        public TapwatersystemenTapwatersysteemTapwaterdistributie Tapwaterdistributie {
            get {
                return this.tapwaterdistributieField;
            }
            set {
                this.tapwaterdistributieField = value;
            }
        }
        
        public TapwatersystemenTapwatersysteemAfgifte Afgifte {
            get {
                return this.afgifteField;
            }
            set {
                this.afgifteField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("DoucheWTW")]
        public TapwatersystemenTapwatersysteemDoucheWTW[] DoucheWTW {
            get {
                return this.doucheWTWField;
            }
            set {
                this.doucheWTWField = value;
            }
        }

        public TapwatersystemenTapwatersysteemVoorraadvaten Voorraadvaten {
            get {
                return this.voorraadvatenField;
            }
            set {
                this.voorraadvatenField = value;
            }
        }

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
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1590.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nta.8800.export")]
    public partial class TapwatersystemenTapwatersysteemTapwatertoestel {
        
        private string omschrijvingField;
        
        private TapwatersystemenTapwatersysteemTapwatertoestelToestel toestelField;

        private EnergiedragerEnumeration energiedragerField;
        
        private CWKlasseEnumeration cWklasseField;
    
        private bool cWklasseFieldSpecified;
        
        private bool binnenThermischeSchilField;

        private string idField;
        
        public string Omschrijving {
            get {
                return this.omschrijvingField;
            }
            set {
                this.omschrijvingField = value;
            }
        }
        
        public TapwatersystemenTapwatersysteemTapwatertoestelToestel Toestel {
            get {
                return this.toestelField;
            }
            set {
                this.toestelField = value;
            }
        }
        
        public EnergiedragerEnumeration Energiedrager {
            get {
                return this.energiedragerField;
            }
            set {
                this.energiedragerField = value;
            }
        }
    
        public CWKlasseEnumeration CWklasse {
            get {
                return this.cWklasseField;
            }
            set {
                this.cWklasseField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CWklasseSpecified {
            get {
                return this.cWklasseFieldSpecified;
            }
            set {
                this.cWklasseFieldSpecified = value;
            }
        }
        
        public bool BinnenThermischeSchil {
            get {
                return this.binnenThermischeSchilField;
            }
            set {
                this.binnenThermischeSchilField = value;
            }
        }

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
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1590.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nta.8800.export")]
    public partial class TapwatersystemenTapwatersysteemTapwatertoestelToestel {
        
        private ProjectgegevensBerekeningKoudebruggenDetailniveau detailniveauField;

        private string kwaliteitsverklaringField;

        private TapwatertoesteltypeEnumeration valueField;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ProjectgegevensBerekeningKoudebruggenDetailniveau detailniveau {
            get {
                return this.detailniveauField;
            }
            set {
                this.detailniveauField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute(DataType="positiveInteger")]
        public string kwaliteitsverklaring {
            get {
                return this.kwaliteitsverklaringField;
            }
            set {
                this.kwaliteitsverklaringField = value;
            }
        }
        
        [System.Xml.Serialization.XmlTextAttribute()]
        public TapwatertoesteltypeEnumeration Value {
            get {
                return this.valueField;
            }
            set {
                this.valueField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1590.0")]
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
        
        public bool Recirculatie {
            get {
                return this.recirculatieField;
            }
            set {
                this.recirculatieField = value;
            }
        }
    
        public LocatieDistributiesysteemEnumeration LocatieDistributiesysteem {
            get {
                return this.locatieDistributiesysteemField;
            }
            set {
                this.locatieDistributiesysteemField = value;
            }
        }
    
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool LocatieDistributiesysteemSpecified {
            get {
                return this.locatieDistributiesysteemFieldSpecified;
            }
            set {
                this.locatieDistributiesysteemFieldSpecified = value;
            }
        }
        
        public bool RecirculatieTapwater {
            get {
                return this.recirculatieTapwaterField;
            }
            set {
                this.recirculatieTapwaterField = value;
            }
        }
    
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool RecirculatieTapwaterSpecified {
            get {
                return this.recirculatieTapwaterFieldSpecified;
            }
            set {
                this.recirculatieTapwaterFieldSpecified = value;
            }
        }
        
        public bool RecirculatieCVwater {
            get {
                return this.recirculatieCVwaterField;
            }
            set {
                this.recirculatieCVwaterField = value;
            }
        }
    
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool RecirculatieCVwaterSpecified {
            get {
                return this.recirculatieCVwaterFieldSpecified;
            }
            set {
                this.recirculatieCVwaterFieldSpecified = value;
            }
        }
        
        public TapwatersystemenTapwatersysteemTapwaterdistributieDistributieleidingen Distributieleidingen {
            get {
                return this.distributieleidingenField;
            }
            set {
                this.distributieleidingenField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1590.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nta.8800.export")]
    public partial class TapwatersystemenTapwatersysteemTapwaterdistributieDistributieleidingen {
        
        private TapwatersystemenTapwatersysteemTapwaterdistributieDistributieleidingenDistributieleiding[] distributieleidingField;

        private IsolatieKleppenEnumeration isolatieKleppenField;
        
        private IsolatieleidingdikteEnumeration isolatieLeidingField;
        
        private double leidinglengteOnverwarmdField;

        private bool ingebedInConstructieField;
    
        private bool ingebedInConstructieFieldSpecified;
        
        private TapwatersystemenTapwatersysteemTapwaterdistributieDistributieleidingenCirculatiepomp circulatiepompField;

        private ProjectgegevensBerekeningKoudebruggenDetailniveau detailniveauField;

        private string kwaliteitsverklaringField;
        
        [System.Xml.Serialization.XmlElementAttribute("Distributieleiding")]
        public TapwatersystemenTapwatersysteemTapwaterdistributieDistributieleidingenDistributieleiding[] Distributieleiding {
            get {
                return this.distributieleidingField;
            }
            set {
                this.distributieleidingField = value;
            }
        }
        
        public IsolatieKleppenEnumeration IsolatieKleppen {
            get {
                return this.isolatieKleppenField;
            }
            set {
                this.isolatieKleppenField = value;
            }
        }
        
        public IsolatieleidingdikteEnumeration IsolatieLeiding {
            get {
                return this.isolatieLeidingField;
            }
            set {
                this.isolatieLeidingField = value;
            }
        }
        
        public double LeidinglengteOnverwarmd {
            get {
                return this.leidinglengteOnverwarmdField;
            }
            set {
                this.leidinglengteOnverwarmdField = value;
            }
        }
        
        public bool IngebedInConstructie {
            get {
                return this.ingebedInConstructieField;
            }
            set {
                this.ingebedInConstructieField = value;
            }
        }
    
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IngebedInConstructieSpecified {
            get {
                return this.ingebedInConstructieFieldSpecified;
            }
            set {
                this.ingebedInConstructieFieldSpecified = value;
            }
        }
        
        public TapwatersystemenTapwatersysteemTapwaterdistributieDistributieleidingenCirculatiepomp Circulatiepomp {
            get {
                return this.circulatiepompField;
            }
            set {
                this.circulatiepompField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ProjectgegevensBerekeningKoudebruggenDetailniveau detailniveau {
            get {
                return this.detailniveauField;
            }
            set {
                this.detailniveauField = value;
            }
        }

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
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1590.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nta.8800.export")]
    public partial class TapwatersystemenTapwatersysteemTapwaterdistributieDistributieleidingenDistributieleiding {
        
        private double leidinglengteField;
        
        public double Leidinglengte {
            get {
                return this.leidinglengteField;
            }
            set {
                this.leidinglengteField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1590.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nta.8800.export")]
    public partial class TapwatersystemenTapwatersysteemTapwaterdistributieDistributieleidingenCirculatiepomp {
        
        private string kwaliteitsverklaringField;
    
        private CirculatiepompEnumeration valueField;
        
        [System.Xml.Serialization.XmlAttributeAttribute(DataType="nonNegativeInteger")]
        public string kwaliteitsverklaring {
            get {
                return this.kwaliteitsverklaringField;
            }
            set {
                this.kwaliteitsverklaringField = value;
            }
        }
        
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
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1590.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nta.8800.export")]
    public partial class TapwatersystemenTapwatersysteemAfgifte {
        
        private TapwatersystemenTapwatersysteemAfgifteUittappunten uittappuntenField;
        
        public TapwatersystemenTapwatersysteemAfgifteUittappunten Uittappunten {
            get {
                return this.uittappuntenField;
            }
            set {
                this.uittappuntenField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1590.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nta.8800.export")]
    public partial class TapwatersystemenTapwatersysteemAfgifteUittappunten {
        
        private object[] itemsField;
        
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
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1590.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nta.8800.export")]
    public partial class TapwatersystemenTapwatersysteemAfgifteUittappuntenUittappunt {
        
        private bool keukentappuntField;
    
        private LengteUittapleidingEnumeration lengteUittapleidingField;
        
        private DinEnumeration dinField;
        
        public bool Keukentappunt {
            get {
                return this.keukentappuntField;
            }
            set {
                this.keukentappuntField = value;
            }
        }
    
        public LengteUittapleidingEnumeration LengteUittapleiding {
            get {
                return this.lengteUittapleidingField;
            }
            set {
                this.lengteUittapleidingField = value;
            }
        }
        
        public DinEnumeration Din {
            get {
                return this.dinField;
            }
            set {
                this.dinField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1590.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nta.8800.export")]
    public partial class TapwatersystemenTapwatersysteemDoucheWTW {
        
        private DoucheWTWEnumeration typeField;

        private double rendementField;

        private bool horizontaalAangeslotenField;

        private bool horizontaalAangesloten1Field;

        private string kwaliteitsverklaringField;

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public DoucheWTWEnumeration Type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public double Rendement {
            get {
                return this.rendementField;
            }
            set {
                this.rendementField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public bool HorizontaalAangesloten {
            get {
                return this.horizontaalAangeslotenField;
            }
            set {
                this.horizontaalAangeslotenField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("HorizontaalAangesloten", Order=3)]
        public bool HorizontaalAangesloten1 {
            get {
                return this.horizontaalAangesloten1Field;
            }
            set {
                this.horizontaalAangesloten1Field = value;
            }
        }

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
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1590.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nta.8800.export")]
    public partial class TapwatersystemenTapwatersysteemVoorraadvaten {
    
        private OpstellingVoorraadvatenEnumeration opstellingVoorraadvatenField;
    
        private StookmethodeVoorraadvatenEnumeration stookmethodeVoorraadvatenField;
    
        private bool stookmethodeVoorraadvatenFieldSpecified;
    
        public OpstellingVoorraadvatenEnumeration OpstellingVoorraadvaten {
            get {
                return this.opstellingVoorraadvatenField;
            }
            set {
                this.opstellingVoorraadvatenField = value;
            }
        }
    
        public StookmethodeVoorraadvatenEnumeration StookmethodeVoorraadvaten {
            get {
                return this.stookmethodeVoorraadvatenField;
            }
            set {
                this.stookmethodeVoorraadvatenField = value;
            }
        }
    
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
}
