namespace Regelgeving.Export.GeneriekeXML41 {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nta.8800.export")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="urn:nl.nta.8800.export", IsNullable=false)]
    public class Kwaliteitsverklaringen {
        
        private KwaliteitsverklaringenKwaliteitsverklaring[] kwaliteitsverklaringField;
        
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

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nta.8800.export")]
    public class KwaliteitsverklaringenKwaliteitsverklaring {
        
        private string titelField;
        
        private string documentnummerField;
        
        private KwaliteitsverklaringenKwaliteitsverklaringWaarde[] waardesField;
        
        private string idField;
        
        public string Titel {
            get {
                return this.titelField;
            }
            set {
                this.titelField = value;
            }
        }
        
        public string Documentnummer {
            get {
                return this.documentnummerField;
            }
            set {
                this.documentnummerField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("Waarde", IsNullable=false)]
        public KwaliteitsverklaringenKwaliteitsverklaringWaarde[] Waardes {
            get {
                return this.waardesField;
            }
            set {
                this.waardesField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(DataType="positiveInteger")]
        public string id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nta.8800.export")]
    public class KwaliteitsverklaringenKwaliteitsverklaringWaarde {
        
        private string naamField;
        
        private double valueField;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string naam {
            get {
                return this.naamField;
            }
            set {
                this.naamField = value;
            }
        }
        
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

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:nl.nta.8800.export")]
    public class Reference {
        
        private uint refField;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint @ref {
            get {
                return this.refField;
            }
            set {
                this.refField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:nl.nta.8800.export")]
    public class OptionalReference {
        
        private uint refField;
        
        private bool refFieldSpecified;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint @ref {
            get {
                return this.refField;
            }
            set {
                this.refField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool refSpecified {
            get {
                return this.refFieldSpecified;
            }
            set {
                this.refFieldSpecified = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:nl.nta.8800.export")]
    public class Zijbelemmering {
        
        private double diepteField;
        
        private double afstandField;
        
        private double hoogteField;
        
        public double Diepte {
            get {
                return this.diepteField;
            }
            set {
                this.diepteField = value;
            }
        }
        
        public double Afstand {
            get {
                return this.afstandField;
            }
            set {
                this.afstandField = value;
            }
        }
        
        public double Hoogte {
            get {
                return this.hoogteField;
            }
            set {
                this.hoogteField = value;
            }
        }
    }
}
