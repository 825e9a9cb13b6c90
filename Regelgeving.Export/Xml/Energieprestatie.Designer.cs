namespace Regelgeving.Export.Xml {
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1590.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.ep-online.nl/monitoringbestand")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://schemas.ep-online.nl/monitoringbestand", IsNullable=false)]
    public partial class Energieprestatie {
        
        private EnergieprestatieEPMeta ePMetaField;
        
        private EnergieprestatieEPObject ePObjectField;
        
        private EnergieprestatieEPSurvey ePSurveyField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public EnergieprestatieEPMeta EPMeta {
            get {
                return this.ePMetaField;
            }
            set {
                this.ePMetaField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public EnergieprestatieEPObject EPObject {
            get {
                return this.ePObjectField;
            }
            set {
                this.ePObjectField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public EnergieprestatieEPSurvey EPSurvey {
            get {
                return this.ePSurveyField;
            }
            set {
                this.ePSurveyField = value;
            }
        }
    }
}
