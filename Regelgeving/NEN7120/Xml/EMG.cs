namespace Regelgeving.NEN7120.Xml {

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:nl.nen.7120.export", AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="urn:nl.nen.7120.export", IsNullable=false)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class EMG {

        private EMGNopwKoudenet nopwKoudenetField;
        
        private EMGNopwTapwater nopwTapwaterField;
        
        private EMGNopwWarmtenet nopwWarmtenetField;

        private EMGElektriciteitsproductie elektriciteitsproductieField;

        /// <remarks/>
        public EMGNopwKoudenet NopwKoudenet {
            get {
                return this.nopwKoudenetField;
            }
            set {
                this.nopwKoudenetField = value;
            }
        }
        
        /// <remarks/>
        public EMGNopwTapwater NopwTapwater {
            get {
                return this.nopwTapwaterField;
            }
            set {
                this.nopwTapwaterField = value;
            }
        }
        
        /// <remarks/>
        public EMGNopwWarmtenet NopwWarmtenet {
            get {
                return this.nopwWarmtenetField;
            }
            set {
                this.nopwWarmtenetField = value;
            }
        }

        /// <remarks/>
        public EMGElektriciteitsproductie Elektriciteitsproductie {
            get {
                return this.elektriciteitsproductieField;
            }
            set {
                this.elektriciteitsproductieField = value;
            }
        }
    }
}
