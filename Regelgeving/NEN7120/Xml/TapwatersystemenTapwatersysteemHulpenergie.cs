namespace Regelgeving.NEN7120.Xml {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nen.7120.export")]
    public partial class TapwatersystemenTapwatersysteemHulpenergie {
        private double fOnField;
        private double l1Field;
        private double l2Field;
        private double r1Field;
        private double r2Field;
        private double wWDisAuxThAnField;
        private bool eigenwaardeDeltaPPumpField;
        private bool eigenwaardePWDisPumpField;
        private bool eigenwaarde_ePumpField;
        private bool eigenwaarde_deltaTWField;

        public double FOn {
            get {
                return this.fOnField;
            }
            set {
                this.fOnField = value;
            }
        }

        public double L1 {
            get {
                return this.l1Field;
            }
            set {
                this.l1Field = value;
            }
        }

        public double L2 {
            get {
                return this.l2Field;
            }
            set {
                this.l2Field = value;
            }
        }

        public double R1 {
            get {
                return this.r1Field;
            }
            set {
                this.r1Field = value;
            }
        }

        public double R2 {
            get {
                return this.r2Field;
            }
            set {
                this.r2Field = value;
            }
        }

        public double WWDisAuxThAn {
            get {
                return this.wWDisAuxThAnField;
            }
            set {
                this.wWDisAuxThAnField = value;
            }
        }

        public bool EigenwaardeDeltaPPump {
            get {
                return this.eigenwaardeDeltaPPumpField;
            }
            set {
                this.eigenwaardeDeltaPPumpField = value;
            }
        }

        public bool EigenwaardePWDisPump {
            get {
                return this.eigenwaardePWDisPumpField;
            }
            set {
                this.eigenwaardePWDisPumpField = value;
            }
        }

        public bool Eigenwaarde_ePump {
            get {
                return this.eigenwaarde_ePumpField;
            }
            set {
                this.eigenwaarde_ePumpField = value;
            }
        }

        public bool Eigenwaarde_deltaTW {
            get {
                return this.eigenwaarde_deltaTWField;
            }
            set {
                this.eigenwaarde_deltaTWField = value;
            }
        }
    }
}
