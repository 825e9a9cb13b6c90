namespace Regelgeving.NEN7120.Xml {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nen.7120.export")]
    public partial class TapwatersystemenTapwatersysteemAfgifte {
        
        private bool leidingBinnen3mField;
        
        private bool methodeAuitgField;
        
        private LengteUittapleidingEnumeration lengteUittapBadkField;
        
        private LengteUittapleidingEnumeration lengteUittapKeukenField;
        
        private DinEnumeration dinField;
        
        public bool LeidingBinnen3m {
            get {
                return this.leidingBinnen3mField;
            }
            set {
                this.leidingBinnen3mField = value;
            }
        }
        
        public bool MethodeAuitg {
            get {
                return this.methodeAuitgField;
            }
            set {
                this.methodeAuitgField = value;
            }
        }
        
        public LengteUittapleidingEnumeration LengteUittapBadk {
            get {
                return this.lengteUittapBadkField;
            }
            set {
                this.lengteUittapBadkField = value;
            }
        }
        
        public LengteUittapleidingEnumeration LengteUittapKeuken {
            get {
                return this.lengteUittapKeukenField;
            }
            set {
                this.lengteUittapKeukenField = value;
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
}
