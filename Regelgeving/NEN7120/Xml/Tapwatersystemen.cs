namespace Regelgeving.NEN7120.Xml {

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:nl.nen.7120.export", AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="urn:nl.nen.7120.export", IsNullable=false)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class Tapwatersystemen {
        
        private TapwatersystemenTapwatersysteem[] tapwatersysteemField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Tapwatersysteem")]
        public TapwatersystemenTapwatersysteem[] Tapwatersysteem {
            get {
                return this.tapwatersysteemField;
            }
            set {
                this.tapwatersysteemField = value;
            }
        }
    }
}
