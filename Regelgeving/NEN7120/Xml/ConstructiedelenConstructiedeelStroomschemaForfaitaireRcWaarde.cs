namespace Regelgeving.NEN7120.Xml
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "urn:nl.nen.7120.export")]
    public class ConstructiedelenConstructiedeelStroomschemaForfaitaireRcWaarde
    {

        private bool spouwAanwezigField;

        private bool isolatieAanwezigField;

        private double isolatiedikteField;

        private bool isolatiedikteFieldSpecified;

        private ushort bouwjaarConstructieField;

        private double dikteRietpakketField;

        private bool dikteRietpakketFieldSpecified;

        public bool SpouwAanwezig
        {
            get
            {
                return this.spouwAanwezigField;
            }
            set
            {
                this.spouwAanwezigField = value;
            }
        }

        public bool IsolatieAanwezig
        {
            get
            {
                return this.isolatieAanwezigField;
            }
            set
            {
                this.isolatieAanwezigField = value;
            }
        }

        public double Isolatiedikte
        {
            get
            {
                return this.isolatiedikteField;
            }
            set
            {
                this.isolatiedikteField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IsolatiedikteSpecified
        {
            get
            {
                return this.isolatiedikteFieldSpecified;
            }
            set
            {
                this.isolatiedikteFieldSpecified = value;
            }
        }

        public ushort BouwjaarConstructie
        {
            get
            {
                return this.bouwjaarConstructieField;
            }
            set
            {
                this.bouwjaarConstructieField = value;
            }
        }

        public double DikteRietpakket
        {
            get
            {
                return this.dikteRietpakketField;
            }
            set
            {
                this.dikteRietpakketField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DikteRietpakketSpecified
        {
            get
            {
                return this.dikteRietpakketFieldSpecified;
            }
            set
            {
                this.dikteRietpakketFieldSpecified = value;
            }
        }
    }

}
