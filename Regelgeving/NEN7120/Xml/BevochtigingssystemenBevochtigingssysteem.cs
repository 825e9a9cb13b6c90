namespace Regelgeving.NEN7120.Xml {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nen.7120.export")]
    public partial class BevochtigingssystemenBevochtigingssysteem {
        
        private string omschrijvingField;
        
        private BevochtigingssystemenBevochtigingssysteemType typeField;
        
        private bool vochtterugwinningField;
        
        private double nHumField;
        
        private double nHgenField;
        
        private EnergiedragerEnumeration energiedragerField;
        
        private string idField;
        
        public string Omschrijving {
            get {
                return this.omschrijvingField;
            }
            set {
                this.omschrijvingField = value;
            }
        }
        
        public BevochtigingssystemenBevochtigingssysteemType Type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
            }
        }
        
        public bool Vochtterugwinning {
            get {
                return this.vochtterugwinningField;
            }
            set {
                this.vochtterugwinningField = value;
            }
        }
        
        public double nHum {
            get {
                return this.nHumField;
            }
            set {
                this.nHumField = value;
            }
        }
        
        public double nHgen {
            get {
                return this.nHgenField;
            }
            set {
                this.nHgenField = value;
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
