namespace Regelgeving.NEN7120.Xml {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nen.7120.export")]
    public partial class TapwatersystemenTapwatersysteemTapwaterdistributieDistributieleiding {
        
        private IsolatieleidingdikteEnumeration isolatieLeidingField;
        
        private double ljField;
        
        private double dinjField;
        
        private double duitjField;
        
        private double tambjField;
        
        private string leidingmateriaalField;
        
        private string middellijnField;
        
        private double ujField;
        
        public IsolatieleidingdikteEnumeration IsolatieLeiding {
            get {
                return this.isolatieLeidingField;
            }
            set {
                this.isolatieLeidingField = value;
            }
        }
        
        public double Lj {
            get {
                return this.ljField;
            }
            set {
                this.ljField = value;
            }
        }
        
        public double Dinj {
            get {
                return this.dinjField;
            }
            set {
                this.dinjField = value;
            }
        }
        
        public double Duitj {
            get {
                return this.duitjField;
            }
            set {
                this.duitjField = value;
            }
        }
        
        public double Tambj {
            get {
                return this.tambjField;
            }
            set {
                this.tambjField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="nonNegativeInteger")]
        public string Leidingmateriaal {
            get {
                return this.leidingmateriaalField;
            }
            set {
                this.leidingmateriaalField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="nonNegativeInteger")]
        public string Middellijn {
            get {
                return this.middellijnField;
            }
            set {
                this.middellijnField = value;
            }
        }
        
        public double Uj {
            get {
                return this.ujField;
            }
            set {
                this.ujField = value;
            }
        }
    }
}
