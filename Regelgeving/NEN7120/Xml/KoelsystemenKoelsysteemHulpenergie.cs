namespace Regelgeving.NEN7120.Xml {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nen.7120.export")]
    public partial class KoelsystemenKoelsysteemHulpenergie {
        
        private bool nopwInclVentilatorField;
        
        private bool geslotenCircuitField;
        
        private bool toerenRegOpwekkersField;
        
        private bool toerenRegCircPompenField;
        
        private bool pCgenForfaitairField;
        
        public bool NopwInclVentilator {
            get {
                return this.nopwInclVentilatorField;
            }
            set {
                this.nopwInclVentilatorField = value;
            }
        }
        
        public bool GeslotenCircuit {
            get {
                return this.geslotenCircuitField;
            }
            set {
                this.geslotenCircuitField = value;
            }
        }
        
        public bool ToerenRegOpwekkers {
            get {
                return this.toerenRegOpwekkersField;
            }
            set {
                this.toerenRegOpwekkersField = value;
            }
        }
        
        public bool ToerenRegCircPompen {
            get {
                return this.toerenRegCircPompenField;
            }
            set {
                this.toerenRegCircPompenField = value;
            }
        }
        
        public bool PCgenForfaitair {
            get {
                return this.pCgenForfaitairField;
            }
            set {
                this.pCgenForfaitairField = value;
            }
        }
    }
}
