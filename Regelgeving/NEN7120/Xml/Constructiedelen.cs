namespace Regelgeving.NEN7120.Xml {

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:nl.nen.7120.export", AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="urn:nl.nen.7120.export", IsNullable=false)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class Constructiedelen {
        
        private ConstructiedelenConstructiedeel[] constructiedeelField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Constructiedeel")]
        public ConstructiedelenConstructiedeel[] Constructiedeel {
            get {
                return this.constructiedeelField;
            }
            set {
                this.constructiedeelField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:nl.nen.7120.export", AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="urn:nl.nen.7120.export", IsNullable=false)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class Constructievloerdelen {
        
        private ConstructievloerdelenVloerdeel[] vloerdeelField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Vloerdeel")]
        public ConstructievloerdelenVloerdeel[] Vloerdeel {
            get {
                return this.vloerdeelField;
            }
            set {
                this.vloerdeelField = value;
            }
        }
    }
}
