namespace Regelgeving.NEN7120.Xml
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "urn:nl.nen.7120.export")]
    public class ConstructievloerdelenVloerdeel
    {

        private string omschrijvingField;

        private string scheidingsconstructieField;

        private BegrenzingEnumeration begrenzingField;

        private Reference itemField;

        private ItemChoiceType1 itemElementNameField;

        private double oppervlakteField;

        private string hellingField;

        private ConstructievloerdelenVloerdeelStroomschemaForfaitaireRcWaarde stroomschemaForfaitaireRcWaardeField;

        private double rfField;

        private bool bovenMaaiveldField;

        private double perimeterField;

        private bool perimeterFieldSpecified;

        private double rcavField;

        private bool rcavFieldSpecified;

        private double hDikteLuchtspouwField;

        private bool hDikteLuchtspouwFieldSpecified;

        private double zConstructiedeelField;

        private bool zConstructiedeelFieldSpecified;

        private double dbwDikteConstructiedeelField;

        private bool dbwDikteConstructiedeelFieldSpecified;

        private ConstructievloerdelenVloerdeelKelderOfKruipruimte kelderOfKruipruimteField;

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

        public string Scheidingsconstructie
        {
            get
            {
                return this.scheidingsconstructieField;
            }
            set
            {
                this.scheidingsconstructieField = value;
            }
        }

        public BegrenzingEnumeration Begrenzing
        {
            get
            {
                return this.begrenzingField;
            }
            set
            {
                this.begrenzingField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("GrenstAanAORuimte", typeof(Reference))]
        [System.Xml.Serialization.XmlElementAttribute("GrenstAanRekenzone", typeof(Reference))]
        [System.Xml.Serialization.XmlChoiceIdentifierAttribute("ItemElementName")]
        public Reference Item
        {
            get
            {
                return this.itemField;
            }
            set
            {
                this.itemField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public ItemChoiceType1 ItemElementName
        {
            get
            {
                return this.itemElementNameField;
            }
            set
            {
                this.itemElementNameField = value;
            }
        }

        public double Oppervlakte
        {
            get
            {
                return this.oppervlakteField;
            }
            set
            {
                this.oppervlakteField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType = "integer")]
        public string Helling
        {
            get
            {
                return this.hellingField;
            }
            set
            {
                this.hellingField = value;
            }
        }

        public ConstructievloerdelenVloerdeelStroomschemaForfaitaireRcWaarde StroomschemaForfaitaireRcWaarde
        {
            get
            {
                return this.stroomschemaForfaitaireRcWaardeField;
            }
            set
            {
                this.stroomschemaForfaitaireRcWaardeField = value;
            }
        }

        public double Rf
        {
            get
            {
                return this.rfField;
            }
            set
            {
                this.rfField = value;
            }
        }

        public bool BovenMaaiveld
        {
            get
            {
                return this.bovenMaaiveldField;
            }
            set
            {
                this.bovenMaaiveldField = value;
            }
        }

        public double Perimeter
        {
            get
            {
                return this.perimeterField;
            }
            set
            {
                this.perimeterField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PerimeterSpecified
        {
            get
            {
                return this.perimeterFieldSpecified;
            }
            set
            {
                this.perimeterFieldSpecified = value;
            }
        }

        public double Rcav
        {
            get
            {
                return this.rcavField;
            }
            set
            {
                this.rcavField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool RcavSpecified
        {
            get
            {
                return this.rcavFieldSpecified;
            }
            set
            {
                this.rcavFieldSpecified = value;
            }
        }

        public double hDikteLuchtspouw
        {
            get
            {
                return this.hDikteLuchtspouwField;
            }
            set
            {
                this.hDikteLuchtspouwField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool hDikteLuchtspouwSpecified
        {
            get
            {
                return this.hDikteLuchtspouwFieldSpecified;
            }
            set
            {
                this.hDikteLuchtspouwFieldSpecified = value;
            }
        }

        public double zConstructiedeel
        {
            get
            {
                return this.zConstructiedeelField;
            }
            set
            {
                this.zConstructiedeelField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool zConstructiedeelSpecified
        {
            get
            {
                return this.zConstructiedeelFieldSpecified;
            }
            set
            {
                this.zConstructiedeelFieldSpecified = value;
            }
        }

        public double dbwDikteConstructiedeel
        {
            get
            {
                return this.dbwDikteConstructiedeelField;
            }
            set
            {
                this.dbwDikteConstructiedeelField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool dbwDikteConstructiedeelSpecified
        {
            get
            {
                return this.dbwDikteConstructiedeelFieldSpecified;
            }
            set
            {
                this.dbwDikteConstructiedeelFieldSpecified = value;
            }
        }

        public ConstructievloerdelenVloerdeelKelderOfKruipruimte KelderOfKruipruimte
        {
            get
            {
                return this.kelderOfKruipruimteField;
            }
            set
            {
                this.kelderOfKruipruimteField = value;
            }
        }
    }

}
