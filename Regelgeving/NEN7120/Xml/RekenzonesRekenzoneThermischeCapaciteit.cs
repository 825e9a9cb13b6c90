namespace Regelgeving.NEN7120.Xml
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "urn:nl.nen.7120.export")]
    public class RekenzonesRekenzoneThermischeCapaciteit
    {

        private BouwwijzeEnumeration bouwwijzeField;

        private MassaVloerConstructieEnumeration massaVloerConstructieField;

        private bool geslotenPlafondField;

        private bool cmForfaitairField;

        private double cmField;

        public BouwwijzeEnumeration Bouwwijze
        {
            get
            {
                return this.bouwwijzeField;
            }
            set
            {
                this.bouwwijzeField = value;
            }
        }

        public MassaVloerConstructieEnumeration MassaVloerConstructie
        {
            get
            {
                return this.massaVloerConstructieField;
            }
            set
            {
                this.massaVloerConstructieField = value;
            }
        }

        public bool GeslotenPlafond
        {
            get
            {
                return this.geslotenPlafondField;
            }
            set
            {
                this.geslotenPlafondField = value;
            }
        }

        public bool CmForfaitair
        {
            get
            {
                return this.cmForfaitairField;
            }
            set
            {
                this.cmForfaitairField = value;
            }
        }

        public double Cm
        {
            get
            {
                return this.cmField;
            }
            set
            {
                this.cmField = value;
            }
        }
    }

}
