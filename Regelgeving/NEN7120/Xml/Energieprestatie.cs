namespace Regelgeving.NEN7120.Xml {

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:nl.nen.7120.export", AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="urn:nl.nen.7120.export", IsNullable=false)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class Energieprestatie {
        
        private decimal versieField;
        
        private string softwareField;
        
        private object[] itemsField;
        
        private EMG[] eMGField;
        
        private EnergieprestatieSoftwareSpecifiek[] softwareSpecifiekField;
        
        private KwaliteitsverklaringenKwaliteitsverklaring[] kwaliteitsverklaringenField;
        
        /// <remarks/>
        public decimal Versie {
            get {
                return this.versieField;
            }
            set {
                this.versieField = value;
            }
        }
        
        /// <remarks/>
        public string Software {
            get {
                return this.softwareField;
            }
            set {
                this.softwareField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("EPA_vereenvoudigd", typeof(EPA_vereenvoudigd), Namespace="urn:nl.isso.82.export")]
        [System.Xml.Serialization.XmlElementAttribute("Gebouw", typeof(Gebouw))]
        [System.Xml.Serialization.XmlElementAttribute("Vereenvoudigd_Label", typeof(Vereenvoudigd_Label))]
        public object[] Items {
            get {
                return this.itemsField;
            }
            set {
                this.itemsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("EMG")]
        public EMG[] EMG {
            get {
                return this.eMGField;
            }
            set {
                this.eMGField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("SoftwareSpecifiek")]
        public EnergieprestatieSoftwareSpecifiek[] SoftwareSpecifiek {
            get {
                return this.softwareSpecifiekField;
            }
            set {
                this.softwareSpecifiekField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("Kwaliteitsverklaring", IsNullable=false)]
        public KwaliteitsverklaringenKwaliteitsverklaring[] Kwaliteitsverklaringen {
            get {
                return this.kwaliteitsverklaringenField;
            }
            set {
                this.kwaliteitsverklaringenField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:nl.isso.82.export", AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="urn:nl.isso.82.export", IsNullable=false)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class EPA_vereenvoudigd {
        
        private object itemField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Utiliteitsbouw", typeof(Utiliteitsbouw))]
        [System.Xml.Serialization.XmlElementAttribute("Woningbouw", typeof(Woningbouw))]
        public object Item {
            get {
                return this.itemField;
            }
            set {
                this.itemField = value;
            }
        }
    }
}
