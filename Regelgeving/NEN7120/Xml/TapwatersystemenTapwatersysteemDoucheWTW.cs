namespace Regelgeving.NEN7120.Xml {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nen.7120.export")]
    public partial class TapwatersystemenTapwatersysteemDoucheWTW {
        
        private DoucheWTWEnumeration typeField;
        
        private double nWshRcdField;
        
        public DoucheWTWEnumeration Type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
            }
        }
        
        public double nWshRcd {
            get {
                return this.nWshRcdField;
            }
            set {
                this.nWshRcdField = value;
            }
        }
    }
}
