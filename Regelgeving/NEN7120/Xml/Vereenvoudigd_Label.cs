namespace Regelgeving.NEN7120.Xml {

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:nl.nen.7120.export", AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="urn:nl.nen.7120.export", IsNullable=false)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class Vereenvoudigd_Label {
        
        private Vereenvoudigd_LabelNAW nAWField;
        
        private Vereenvoudigd_LabelInvoer invoerField;
        
        /// <remarks/>
        public Vereenvoudigd_LabelNAW NAW {
            get {
                return this.nAWField;
            }
            set {
                this.nAWField = value;
            }
        }
        
        /// <remarks/>
        public Vereenvoudigd_LabelInvoer Invoer {
            get {
                return this.invoerField;
            }
            set {
                this.invoerField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:nl.nen.7120.export", AnonymousType=true)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class Vereenvoudigd_LabelNAW {
        
        private string adresField;
        
        private string huisnrField;
        
        private string postcodeField;
        
        private string plaatsnaamField;
        
        private string volgnrField;
        
        /// <remarks/>
        public string Adres {
            get {
                return this.adresField;
            }
            set {
                this.adresField = value;
            }
        }
        
        /// <remarks/>
        public string Huisnr {
            get {
                return this.huisnrField;
            }
            set {
                this.huisnrField = value;
            }
        }
        
        /// <remarks/>
        public string Postcode {
            get {
                return this.postcodeField;
            }
            set {
                this.postcodeField = value;
            }
        }
        
        /// <remarks/>
        public string Plaatsnaam {
            get {
                return this.plaatsnaamField;
            }
            set {
                this.plaatsnaamField = value;
            }
        }
        
        /// <remarks/>
        public string Volgnr {
            get {
                return this.volgnrField;
            }
            set {
                this.volgnrField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:nl.nen.7120.export", AnonymousType=true)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class Vereenvoudigd_LabelInvoer {
        
        private WoningtypeEnum woningtypeField;
        
        private WoningsubtypeEnum woningsubtypeField;
        
        private bool woningsubtypeFieldSpecified;
        
        private object itemField;
        
        private bool extreem_Goed_GeisoleerdField;
        
        private BeglazingEnum beglazing_LeefruimteField;
        
        private BeglazingEnum beglazing_SlaapruimteField;
        
        private NaisolatieEnum isolatie_GevelField;
        
        private NaisolatieEnum isolatie_DakField;
        
        private NaisolatieEnum isolatie_VloerField;
        
        private VerwarmingstoestelEnum verwarmingstoestelField;
        
        private WarmTapwatertoestelEnum warmTapwatertoestelField;
        
        private VentilatiesysteemEnum ventilatiesysteemField;
        
        private Duurzaamheid duurzaamheidField;
        
        /// <remarks/>
        public WoningtypeEnum Woningtype {
            get {
                return this.woningtypeField;
            }
            set {
                this.woningtypeField = value;
            }
        }
        
        /// <remarks/>
        public WoningsubtypeEnum Woningsubtype {
            get {
                return this.woningsubtypeField;
            }
            set {
                this.woningsubtypeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool WoningsubtypeSpecified {
            get {
                return this.woningsubtypeFieldSpecified;
            }
            set {
                this.woningsubtypeFieldSpecified = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Bouwjaar", typeof(string), DataType="nonNegativeInteger")]
        [System.Xml.Serialization.XmlElementAttribute("Bouwjaarklasse", typeof(BouwjaarklasseEnum))]
        public object Item {
            get {
                return this.itemField;
            }
            set {
                this.itemField = value;
            }
        }
        
        /// <remarks/>
        public bool Extreem_Goed_Geisoleerd {
            get {
                return this.extreem_Goed_GeisoleerdField;
            }
            set {
                this.extreem_Goed_GeisoleerdField = value;
            }
        }
        
        /// <remarks/>
        public BeglazingEnum Beglazing_Leefruimte {
            get {
                return this.beglazing_LeefruimteField;
            }
            set {
                this.beglazing_LeefruimteField = value;
            }
        }
        
        /// <remarks/>
        public BeglazingEnum Beglazing_Slaapruimte {
            get {
                return this.beglazing_SlaapruimteField;
            }
            set {
                this.beglazing_SlaapruimteField = value;
            }
        }
        
        /// <remarks/>
        public NaisolatieEnum Isolatie_Gevel {
            get {
                return this.isolatie_GevelField;
            }
            set {
                this.isolatie_GevelField = value;
            }
        }
        
        /// <remarks/>
        public NaisolatieEnum Isolatie_Dak {
            get {
                return this.isolatie_DakField;
            }
            set {
                this.isolatie_DakField = value;
            }
        }
        
        /// <remarks/>
        public NaisolatieEnum Isolatie_Vloer {
            get {
                return this.isolatie_VloerField;
            }
            set {
                this.isolatie_VloerField = value;
            }
        }
        
        /// <remarks/>
        public VerwarmingstoestelEnum Verwarmingstoestel {
            get {
                return this.verwarmingstoestelField;
            }
            set {
                this.verwarmingstoestelField = value;
            }
        }
        
        /// <remarks/>
        public WarmTapwatertoestelEnum WarmTapwatertoestel {
            get {
                return this.warmTapwatertoestelField;
            }
            set {
                this.warmTapwatertoestelField = value;
            }
        }
        
        /// <remarks/>
        public VentilatiesysteemEnum Ventilatiesysteem {
            get {
                return this.ventilatiesysteemField;
            }
            set {
                this.ventilatiesysteemField = value;
            }
        }
        
        /// <remarks/>
        public Duurzaamheid Duurzaamheid {
            get {
                return this.duurzaamheidField;
            }
            set {
                this.duurzaamheidField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:nl.nen.7120.export", AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="urn:nl.nen.7120.export", IsNullable=false)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class Duurzaamheid {
        
        private bool zonneboilerField;
        
        private double oppervlakte_PVField;
        
        /// <remarks/>
        public bool Zonneboiler {
            get {
                return this.zonneboilerField;
            }
            set {
                this.zonneboilerField = value;
            }
        }
        
        /// <remarks/>
        public double Oppervlakte_PV {
            get {
                return this.oppervlakte_PVField;
            }
            set {
                this.oppervlakte_PVField = value;
            }
        }
    }
}
