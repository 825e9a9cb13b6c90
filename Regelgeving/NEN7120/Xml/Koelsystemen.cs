namespace Regelgeving.NEN7120.Xml {

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:nl.nen.7120.export", AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="urn:nl.nen.7120.export", IsNullable=false)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class Koelsystemen {
        
        private KoelsystemenKoelsysteem[] koelsysteemField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Koelsysteem")]
        public KoelsystemenKoelsysteem[] Koelsysteem {
            get {
                return this.koelsysteemField;
            }
            set {
                this.koelsysteemField = value;
            }
        }
    }
}
