namespace Regelgeving.NEN7120.Xml {

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:nl.nen.7120.export", AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="urn:nl.nen.7120.export", IsNullable=false)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ZonneEnergiesystemen {
        
        private ZonneEnergiesystemenZonneEnergiesysteem[] zonneEnergiesysteemField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("ZonneEnergiesysteem")]
        public ZonneEnergiesystemenZonneEnergiesysteem[] ZonneEnergiesysteem {
            get {
                return this.zonneEnergiesysteemField;
            }
            set {
                this.zonneEnergiesysteemField = value;
            }
        }
    }
}
