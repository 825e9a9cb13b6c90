namespace Regelgeving.NEN7120.Xml
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "urn:nl.nen.7120.export")]
    public class ConstructiedelenConstructiedeelPassieveZonneEnergie
    {

        private bool geventileerdField;

        private double ffField;

        private double reField;

        public bool Geventileerd
        {
            get
            {
                return this.geventileerdField;
            }
            set
            {
                this.geventileerdField = value;
            }
        }

        public double FF
        {
            get
            {
                return this.ffField;
            }
            set
            {
                this.ffField = value;
            }
        }

        public double Re
        {
            get
            {
                return this.reField;
            }
            set
            {
                this.reField = value;
            }
        }
    }

}
