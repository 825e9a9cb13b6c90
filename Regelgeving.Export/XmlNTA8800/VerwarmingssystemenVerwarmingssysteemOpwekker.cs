namespace Regelgeving.Export.XmlNTA8800
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1590.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nta.8800.export")]
    public partial class VerwarmingssystemenVerwarmingssysteemOpwekker {
    
        private string omschrijvingField;
    
        private EnergiedragerEnumeration energiedragerField;

        private bool isPreferentField;
    
        private VerwarmingssystemenVerwarmingssysteemOpwekkerHoofdtypeVerwarmingstoestel hoofdtypeVerwarmingstoestelField;
    
        private double vermogenOpwekkerField;
    
        private bool modulatieField;
    
        private double modulatiebereikField;
    
        private string volgordeSchakelingField;
    
        private SchakelingEnumeration schakelingField;

        private string ontwerpwatertemperatuurField;
    
        private bool plaatsBinnenThermischeZoneField;
    
        private BronWarmtepompEnumeration bronWarmtepompField;
    
        private bool bronWarmtepompFieldSpecified;

        private string ontwerpwatertemperatuurWarmtepompField;

        private string opwekkingsrendementField;

        private string idField;
    
        public string Omschrijving {
            get {
                return this.omschrijvingField;
            }
            set {
                this.omschrijvingField = value;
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
    
        public bool IsPreferent {
            get {
                return this.isPreferentField;
            }
            set {
                this.isPreferentField = value;
            }
        }
    
        public VerwarmingssystemenVerwarmingssysteemOpwekkerHoofdtypeVerwarmingstoestel HoofdtypeVerwarmingstoestel {
            get {
                return this.hoofdtypeVerwarmingstoestelField;
            }
            set {
                this.hoofdtypeVerwarmingstoestelField = value;
            }
        }

        public double VermogenOpwekker {
            get {
                return this.vermogenOpwekkerField;
            }
            set {
                this.vermogenOpwekkerField = value;
            }
        }

        public bool Modulatie {
            get {
                return this.modulatieField;
            }
            set {
                this.modulatieField = value;
            }
        }

        public double Modulatiebereik {
            get {
                return this.modulatiebereikField;
            }
            set {
                this.modulatiebereikField = value;
            }
        }
    
        [System.Xml.Serialization.XmlElementAttribute(DataType="positiveInteger")]
        public string VolgordeSchakeling {
            get {
                return this.volgordeSchakelingField;
            }
            set {
                this.volgordeSchakelingField = value;
            }
        }

        public SchakelingEnumeration Schakeling {
            get {
                return this.schakelingField;
            }
            set {
                this.schakelingField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType="integer")]
        public string Ontwerpwatertemperatuur {
            get {
                return this.ontwerpwatertemperatuurField;
            }
            set {
                this.ontwerpwatertemperatuurField = value;
            }
        }
    
        public bool PlaatsBinnenThermischeZone {
            get {
                return this.plaatsBinnenThermischeZoneField;
            }
            set {
                this.plaatsBinnenThermischeZoneField = value;
            }
        }
    
        public BronWarmtepompEnumeration BronWarmtepomp {
            get {
                return this.bronWarmtepompField;
            }
            set {
                this.bronWarmtepompField = value;
            }
        }
    
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool BronWarmtepompSpecified {
            get {
                return this.bronWarmtepompFieldSpecified;
            }
            set {
                this.bronWarmtepompFieldSpecified = value;
            }
        }
    
        [System.Xml.Serialization.XmlElementAttribute(DataType="integer")]
        public string OntwerpwatertemperatuurWarmtepomp {
            get {
                return this.ontwerpwatertemperatuurWarmtepompField;
            }
            set {
                this.ontwerpwatertemperatuurWarmtepompField = value;
            }
        }
    
        public string Opwekkingsrendement {
            get {
                return this.opwekkingsrendementField;
            }
            set {
                this.opwekkingsrendementField = value;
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
    public partial class VerwarmingssystemenVerwarmingssysteemOpwekkerHoofdtypeVerwarmingstoestel {
        
        private ProjectgegevensBerekeningKoudebruggenDetailniveau detailniveauField;
    
        private string kwaliteitsverklaringField;
    
        private HoofdtypeVerwarmingstoestelEnumeration valueField;
    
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
        public HoofdtypeVerwarmingstoestelEnumeration Value {
            get {
                return this.valueField;
            }
            set {
                this.valueField = value;
            }
        }
    }
}
