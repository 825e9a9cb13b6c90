namespace Regelgeving.Export.XmlNTA8800 {
    using System.Xml.Serialization;
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1590.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nta.8800.export")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="urn:nl.nta.8800.export", IsNullable=false)]
    public partial class EMG {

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

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1590.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:nl.nta.8800.export")]
    public partial class Reference {

        private uint refField;

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint @ref {
            get {
                return this.refField;
            }
            set {
                this.refField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1590.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:nl.nta.8800.export")]
    public partial class OptionalReference {

        private uint refField;

        private bool refFieldSpecified;

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint @ref {
            get {
                return this.refField;
            }
            set {
                this.refField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool refSpecified {
            get {
                return this.refFieldSpecified;
            }
            set {
                this.refFieldSpecified = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1590.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:nl.nta.8800.export")]
    public partial class Zijbelemmering {

        private double diepteField;

        private double afstandField;

        private double hoogteField;

        /// <remarks/>
        public double Diepte {
            get {
                return this.diepteField;
            }
            set {
                this.diepteField = value;
            }
        }

        /// <remarks/>
        public double Afstand {
            get {
                return this.afstandField;
            }
            set {
                this.afstandField = value;
            }
        }

        /// <remarks/>
        public double Hoogte {
            get {
                return this.hoogteField;
            }
            set {
                this.hoogteField = value;
            }
        }
    }
}
