namespace Regelgeving.NEN7120.Xml
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "urn:nl.nen.7120.export")]
    public class ConstructiedelenConstructiedeelStroomschemaForfaitaireUwaarde
    {

        private OptionalGlasTypeEnum typeGlasField;

        private OptionalKozijnTypeEnum typeKozijnField;

        private bool isDeurField;

        private bool deurGeisoleerdField;

        private bool deurGeisoleerdFieldSpecified;

        private bool paneelGeisoleerdField;

        private bool paneelGeisoleerdFieldSpecified;

        private bool paneelSpouwField;

        private bool paneelSpouwFieldSpecified;

        private double paneelIsoDikteField;

        private bool paneelIsoDikteFieldSpecified;

        public OptionalGlasTypeEnum TypeGlas
        {
            get
            {
                return this.typeGlasField;
            }
            set
            {
                this.typeGlasField = value;
            }
        }

        public OptionalKozijnTypeEnum TypeKozijn
        {
            get
            {
                return this.typeKozijnField;
            }
            set
            {
                this.typeKozijnField = value;
            }
        }

        public bool IsDeur
        {
            get
            {
                return this.isDeurField;
            }
            set
            {
                this.isDeurField = value;
            }
        }

        public bool DeurGeisoleerd
        {
            get
            {
                return this.deurGeisoleerdField;
            }
            set
            {
                this.deurGeisoleerdField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DeurGeisoleerdSpecified
        {
            get
            {
                return this.deurGeisoleerdFieldSpecified;
            }
            set
            {
                this.deurGeisoleerdFieldSpecified = value;
            }
        }

        public bool PaneelGeisoleerd
        {
            get
            {
                return this.paneelGeisoleerdField;
            }
            set
            {
                this.paneelGeisoleerdField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PaneelGeisoleerdSpecified
        {
            get
            {
                return this.paneelGeisoleerdFieldSpecified;
            }
            set
            {
                this.paneelGeisoleerdFieldSpecified = value;
            }
        }

        public bool PaneelSpouw
        {
            get
            {
                return this.paneelSpouwField;
            }
            set
            {
                this.paneelSpouwField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PaneelSpouwSpecified
        {
            get
            {
                return this.paneelSpouwFieldSpecified;
            }
            set
            {
                this.paneelSpouwFieldSpecified = value;
            }
        }

        public double PaneelIsoDikte
        {
            get
            {
                return this.paneelIsoDikteField;
            }
            set
            {
                this.paneelIsoDikteField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PaneelIsoDikteSpecified
        {
            get
            {
                return this.paneelIsoDikteFieldSpecified;
            }
            set
            {
                this.paneelIsoDikteFieldSpecified = value;
            }
        }
    }

}
