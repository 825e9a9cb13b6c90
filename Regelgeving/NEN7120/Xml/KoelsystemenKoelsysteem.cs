namespace Regelgeving.NEN7120.Xml {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nen.7120.export")]
    public partial class KoelsystemenKoelsysteem {
        
        private string omschrijvingField;
        
        private TemperatuurniveauEnumeration temperatuurniveauField;
        
        private bool isIndividueelField;
        
        private bool koelmiddelField;
        
        private KoelsystemenKoelsysteemKoudeopwekker[] koudeopwekkersField;
        
        private KoelsystemenKoelsysteemHulpenergie hulpenergieField;
        
        private string idField;
        
        public string Omschrijving {
            get {
                return this.omschrijvingField;
            }
            set {
                this.omschrijvingField = value;
            }
        }
        
        public TemperatuurniveauEnumeration Temperatuurniveau {
            get {
                return this.temperatuurniveauField;
            }
            set {
                this.temperatuurniveauField = value;
            }
        }
        
        public bool IsIndividueel {
            get {
                return this.isIndividueelField;
            }
            set {
                this.isIndividueelField = value;
            }
        }
        
        public bool Koelmiddel {
            get {
                return this.koelmiddelField;
            }
            set {
                this.koelmiddelField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("Koudeopwekker", IsNullable=false)]
        public KoelsystemenKoelsysteemKoudeopwekker[] Koudeopwekkers {
            get {
                return this.koudeopwekkersField;
            }
            set {
                this.koudeopwekkersField = value;
            }
        }
        
        public KoelsystemenKoelsysteemHulpenergie Hulpenergie {
            get {
                return this.hulpenergieField;
            }
            set {
                this.hulpenergieField = value;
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
}
