namespace Regelgeving.NEN7120.Xml
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "urn:nl.nen.7120.export")]
    public class KoudebruggenHG
    {

        private string omschrijvingField;

        private double lengteThermischeBrugField;

        private double lineaireWarmtedoorgangscoefficientField;

        public string Omschrijving
        {
            get
            {
                return this.omschrijvingField;
            }
            set
            {
                this.omschrijvingField = value;
            }
        }

        public double LengteThermischeBrug
        {
            get
            {
                return this.lengteThermischeBrugField;
            }
            set
            {
                this.lengteThermischeBrugField = value;
            }
        }

        public double LineaireWarmtedoorgangscoefficient
        {
            get
            {
                return this.lineaireWarmtedoorgangscoefficientField;
            }
            set
            {
                this.lineaireWarmtedoorgangscoefficientField = value;
            }
        }
    }

}
