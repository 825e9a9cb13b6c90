namespace Regelgeving.NEN7120.Xml {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nen.7120.export")]
    public partial class TapwatersystemenTapwatersysteemTapwaterCollectieveData {
        
        private bool afleversetField;
        
        private Reference gekoppeldVerwarmingssysteemField;
        
        private bool verliezenForfaitairField;
        
        public bool Afleverset {
            get {
                return this.afleversetField;
            }
            set {
                this.afleversetField = value;
            }
        }
        
        public Reference GekoppeldVerwarmingssysteem {
            get {
                return this.gekoppeldVerwarmingssysteemField;
            }
            set {
                this.gekoppeldVerwarmingssysteemField = value;
            }
        }
        
        public bool VerliezenForfaitair {
            get {
                return this.verliezenForfaitairField;
            }
            set {
                this.verliezenForfaitairField = value;
            }
        }
    }
}
