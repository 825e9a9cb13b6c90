namespace Regelgeving.NEN7120.Xml
{
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "urn:nl.nen.7120.export")]
    public class ConstructiedelenConstructiedeel
    {

        private string omschrijvingField;

        private string scheidingsconstructieField;

        private BegrenzingEnumeration begrenzingField;

        private Reference itemField;

        private ItemChoiceType itemElementNameField;

        private double oppervlakteField;

        private string hellingField;

        private OrientatieEnumeration orientatieField;

        private object[] itemsField;

        private ItemsChoiceType3[] itemsElementNameField;

        private Belemmeringen belemmeringenField;

        private double beschaduwingsreductiefactorWarmteField;

        private bool beschaduwingsreductiefactorWarmteFieldSpecified;

        private double beschaduwingsreductiefactorKoudeField;

        private bool beschaduwingsreductiefactorKoudeFieldSpecified;

        private double beschaduwingsreductiefactorJaarField;

        private bool beschaduwingsreductiefactorJaarFieldSpecified;

        private ConstructieTypeEnumeration typeField;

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

        [System.Xml.Serialization.XmlElementAttribute("GekoppeldeVloer", typeof(Reference))]
        [System.Xml.Serialization.XmlElementAttribute("GrenstAanAORuimte", typeof(Reference))]
        [System.Xml.Serialization.XmlElementAttribute("GrenstAanAOSerre", typeof(Reference))]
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
        public ItemChoiceType ItemElementName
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

        public OrientatieEnumeration Orientatie
        {
            get
            {
                return this.orientatieField;
            }
            set
            {
                this.orientatieField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("Ggl", typeof(double))]
        [System.Xml.Serialization.XmlElementAttribute("OppervlakteGlas", typeof(double))]
        [System.Xml.Serialization.XmlElementAttribute("PassieveZonneEnergie", typeof(ConstructiedelenConstructiedeelPassieveZonneEnergie))]
        [System.Xml.Serialization.XmlElementAttribute("Rcwaarde", typeof(double))]
        [System.Xml.Serialization.XmlElementAttribute("Ruimtegebruik", typeof(RuimtegebruikEnumeration))]
        [System.Xml.Serialization.XmlElementAttribute("StroomschemaForfaitaireRcWaarde", typeof(ConstructiedelenConstructiedeelStroomschemaForfaitaireRcWaarde))]
        [System.Xml.Serialization.XmlElementAttribute("StroomschemaForfaitaireUwaarde", typeof(ConstructiedelenConstructiedeelStroomschemaForfaitaireUwaarde))]
        [System.Xml.Serialization.XmlElementAttribute("Uwaarde", typeof(double))]
        [System.Xml.Serialization.XmlElementAttribute("Zonwering", typeof(ZonweringEnumeration))]
        [System.Xml.Serialization.XmlElementAttribute("dbwDikteConstructiedeel", typeof(double))]
        [System.Xml.Serialization.XmlElementAttribute("zConstructiedeel", typeof(double))]
        [System.Xml.Serialization.XmlChoiceIdentifierAttribute("ItemsElementName")]
        public object[] Items
        {
            get
            {
                return this.itemsField;
            }
            set
            {
                this.itemsField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("ItemsElementName")]
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public ItemsChoiceType3[] ItemsElementName
        {
            get
            {
                return this.itemsElementNameField;
            }
            set
            {
                this.itemsElementNameField = value;
            }
        }

        public Belemmeringen Belemmeringen
        {
            get
            {
                return this.belemmeringenField;
            }
            set
            {
                this.belemmeringenField = value;
            }
        }

        public double BeschaduwingsreductiefactorWarmte
        {
            get
            {
                return this.beschaduwingsreductiefactorWarmteField;
            }
            set
            {
                this.beschaduwingsreductiefactorWarmteField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool BeschaduwingsreductiefactorWarmteSpecified
        {
            get
            {
                return this.beschaduwingsreductiefactorWarmteFieldSpecified;
            }
            set
            {
                this.beschaduwingsreductiefactorWarmteFieldSpecified = value;
            }
        }

        public double BeschaduwingsreductiefactorKoude
        {
            get
            {
                return this.beschaduwingsreductiefactorKoudeField;
            }
            set
            {
                this.beschaduwingsreductiefactorKoudeField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool BeschaduwingsreductiefactorKoudeSpecified
        {
            get
            {
                return this.beschaduwingsreductiefactorKoudeFieldSpecified;
            }
            set
            {
                this.beschaduwingsreductiefactorKoudeFieldSpecified = value;
            }
        }

        public double BeschaduwingsreductiefactorJaar
        {
            get
            {
                return this.beschaduwingsreductiefactorJaarField;
            }
            set
            {
                this.beschaduwingsreductiefactorJaarField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool BeschaduwingsreductiefactorJaarSpecified
        {
            get
            {
                return this.beschaduwingsreductiefactorJaarFieldSpecified;
            }
            set
            {
                this.beschaduwingsreductiefactorJaarFieldSpecified = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ConstructieTypeEnumeration type
        {
            get
            {
                return this.typeField;
            }
            set
            {
                this.typeField = value;
            }
        }
    }

}
