namespace Regelgeving.NEN7120.Xml {

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:nl.nen.7120.export", AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="urn:nl.nen.7120.export", IsNullable=false)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class Kwaliteitsverklaringen {
        
        private KwaliteitsverklaringenKwaliteitsverklaring[] kwaliteitsverklaringField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Kwaliteitsverklaring")]
        public KwaliteitsverklaringenKwaliteitsverklaring[] Kwaliteitsverklaring {
            get {
                return this.kwaliteitsverklaringField;
            }
            set {
                this.kwaliteitsverklaringField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:nl.nen.7120.export", AnonymousType=true)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class KwaliteitsverklaringenKwaliteitsverklaring {
        
        private string titelField;
        
        private string documentnummerField;
        
        private System.DateTime geldigTotField;

        private bool geldigTotFieldSpecified;
        
        private string uitgeverField;
        
        private string uRLField;
        
        private string opmerkingenField;
        
        private KwaliteitsverklaringenKwaliteitsverklaringWaarde[] waardesField;
        
        private string idField;
        
        /// <remarks/>
        public string Titel {
            get {
                return this.titelField;
            }
            set {
                this.titelField = value;
            }
        }
        
        /// <remarks/>
        public string Documentnummer {
            get {
                return this.documentnummerField;
            }
            set {
                this.documentnummerField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="date")]
        public System.DateTime GeldigTot {
            get {
                return this.geldigTotField;
            }
            set {
                this.geldigTotField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool GeldigTotSpecified {
            get {
                return this.geldigTotFieldSpecified;
            }
            set {
                this.geldigTotFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public string Uitgever {
            get {
                return this.uitgeverField;
            }
            set {
                this.uitgeverField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="anyURI")]
        public string URL {
            get {
                return this.uRLField;
            }
            set {
                this.uRLField = value;
            }
        }
        
        /// <remarks/>
        public string Opmerkingen {
            get {
                return this.opmerkingenField;
            }
            set {
                this.opmerkingenField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("Waarde", IsNullable=false)]
        public KwaliteitsverklaringenKwaliteitsverklaringWaarde[] Waardes {
            get {
                return this.waardesField;
            }
            set {
                this.waardesField = value;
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
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:nl.nen.7120.export", AnonymousType=true)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class KwaliteitsverklaringenKwaliteitsverklaringWaarde {
        
        private string naamField;
        
        private double valueField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string naam {
            get {
                return this.naamField;
            }
            set {
                this.naamField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlTextAttribute()]
        public double Value {
            get {
                return this.valueField;
            }
            set {
                this.valueField = value;
            }
        }
    }
}
