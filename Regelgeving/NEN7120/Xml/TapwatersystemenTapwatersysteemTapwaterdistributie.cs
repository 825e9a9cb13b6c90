namespace Regelgeving.NEN7120.Xml {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nen.7120.export")]
    public partial class TapwatersystemenTapwatersysteemTapwaterdistributie {
        
        private double fonField;
        
        private double fxField;
        
        private bool circSysAltijdAanField;
        
        private double tWcircField;
        
        private TapwaterdistributieEnumeration methodeDistrField;
        
        private double nWdisIntExField;
        
        private TapwatersystemenTapwatersysteemTapwaterdistributieDistributieleiding[] distributieleidingenField;
        
        public double Fon {
            get {
                return this.fonField;
            }
            set {
                this.fonField = value;
            }
        }
        
        public double Fx {
            get {
                return this.fxField;
            }
            set {
                this.fxField = value;
            }
        }
        
        public bool CircSysAltijdAan {
            get {
                return this.circSysAltijdAanField;
            }
            set {
                this.circSysAltijdAanField = value;
            }
        }
        
        public double TWcirc {
            get {
                return this.tWcircField;
            }
            set {
                this.tWcircField = value;
            }
        }
        
        public TapwaterdistributieEnumeration MethodeDistr {
            get {
                return this.methodeDistrField;
            }
            set {
                this.methodeDistrField = value;
            }
        }
        
        public double nWdisIntEx {
            get {
                return this.nWdisIntExField;
            }
            set {
                this.nWdisIntExField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("Distributieleiding", IsNullable=false)]
        public TapwatersystemenTapwatersysteemTapwaterdistributieDistributieleiding[] Distributieleidingen {
            get {
                return this.distributieleidingenField;
            }
            set {
                this.distributieleidingenField = value;
            }
        }
    }
}
