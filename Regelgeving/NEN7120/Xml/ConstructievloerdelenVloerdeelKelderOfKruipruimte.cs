namespace Regelgeving.NEN7120.Xml
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "urn:nl.nen.7120.export")]
    public class ConstructievloerdelenVloerdeelKelderOfKruipruimte
    {

        private bool vloerisolatieAanwezigField;

        private double rbfField;

        private bool wandisolatieAanwezigField;

        private double rbwField;

        private double rxField;

        private double zAfstandVloerTotMaaiveldField;

        private double dbwDikteWandField;

        private double hAfstandVanMaaiveldTotBovenzijdeRekenzonevloerField;

        private bool hAfstandVanMaaiveldTotBovenzijdeRekenzonevloerFieldSpecified;

        private bool reflecterendefolieField;

        private double epsilonField;

        private bool epsilonFieldSpecified;

        private double ventilatievoudField;

        private bool ventilatievoudFieldSpecified;

        private double volumeKelderField;

        private bool volumeKelderFieldSpecified;

        public bool VloerisolatieAanwezig
        {
            get
            {
                return this.vloerisolatieAanwezigField;
            }
            set
            {
                this.vloerisolatieAanwezigField = value;
            }
        }

        public double Rbf
        {
            get
            {
                return this.rbfField;
            }
            set
            {
                this.rbfField = value;
            }
        }

        public bool WandisolatieAanwezig
        {
            get
            {
                return this.wandisolatieAanwezigField;
            }
            set
            {
                this.wandisolatieAanwezigField = value;
            }
        }

        public double Rbw
        {
            get
            {
                return this.rbwField;
            }
            set
            {
                this.rbwField = value;
            }
        }

        public double Rx
        {
            get
            {
                return this.rxField;
            }
            set
            {
                this.rxField = value;
            }
        }

        public double zAfstandVloerTotMaaiveld
        {
            get
            {
                return this.zAfstandVloerTotMaaiveldField;
            }
            set
            {
                this.zAfstandVloerTotMaaiveldField = value;
            }
        }

        public double dbwDikteWand
        {
            get
            {
                return this.dbwDikteWandField;
            }
            set
            {
                this.dbwDikteWandField = value;
            }
        }

        public double hAfstandVanMaaiveldTotBovenzijdeRekenzonevloer
        {
            get
            {
                return this.hAfstandVanMaaiveldTotBovenzijdeRekenzonevloerField;
            }
            set
            {
                this.hAfstandVanMaaiveldTotBovenzijdeRekenzonevloerField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool hAfstandVanMaaiveldTotBovenzijdeRekenzonevloerSpecified
        {
            get
            {
                return this.hAfstandVanMaaiveldTotBovenzijdeRekenzonevloerFieldSpecified;
            }
            set
            {
                this.hAfstandVanMaaiveldTotBovenzijdeRekenzonevloerFieldSpecified = value;
            }
        }

        public bool Reflecterendefolie
        {
            get
            {
                return this.reflecterendefolieField;
            }
            set
            {
                this.reflecterendefolieField = value;
            }
        }

        public double Epsilon
        {
            get
            {
                return this.epsilonField;
            }
            set
            {
                this.epsilonField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool EpsilonSpecified
        {
            get
            {
                return this.epsilonFieldSpecified;
            }
            set
            {
                this.epsilonFieldSpecified = value;
            }
        }

        public double Ventilatievoud
        {
            get
            {
                return this.ventilatievoudField;
            }
            set
            {
                this.ventilatievoudField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool VentilatievoudSpecified
        {
            get
            {
                return this.ventilatievoudFieldSpecified;
            }
            set
            {
                this.ventilatievoudFieldSpecified = value;
            }
        }

        public double VolumeKelder
        {
            get
            {
                return this.volumeKelderField;
            }
            set
            {
                this.volumeKelderField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool VolumeKelderSpecified
        {
            get
            {
                return this.volumeKelderFieldSpecified;
            }
            set
            {
                this.volumeKelderFieldSpecified = value;
            }
        }
    }

}
