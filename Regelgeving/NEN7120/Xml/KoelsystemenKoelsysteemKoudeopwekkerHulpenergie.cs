namespace Regelgeving.NEN7120.Xml {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nen.7120.export")]
    public partial class KoelsystemenKoelsysteemKoudeopwekkerHulpenergie {
        
        private double pCAuxGenEField;
        
        private double pCAuxGenSpecField;
        
        private double pCAuxGenSourceField;
        
        private double fCgenCtrField;
        
        private bool ookVerwField;
        
        private bool nopwInclStandByField;
        
        public double PCAuxGenE {
            get {
                return this.pCAuxGenEField;
            }
            set {
                this.pCAuxGenEField = value;
            }
        }
        
        public double PCAuxGenSpec {
            get {
                return this.pCAuxGenSpecField;
            }
            set {
                this.pCAuxGenSpecField = value;
            }
        }
        
        public double PCAuxGenSource {
            get {
                return this.pCAuxGenSourceField;
            }
            set {
                this.pCAuxGenSourceField = value;
            }
        }
        
        public double fCgenCtr {
            get {
                return this.fCgenCtrField;
            }
            set {
                this.fCgenCtrField = value;
            }
        }
        
        public bool OokVerw {
            get {
                return this.ookVerwField;
            }
            set {
                this.ookVerwField = value;
            }
        }
        
        public bool NopwInclStandBy {
            get {
                return this.nopwInclStandByField;
            }
            set {
                this.nopwInclStandByField = value;
            }
        }
    }
}
