namespace Regelgeving.Export.XmlNTA8800
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1590.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nta.8800.export")]
    public partial class KoelsystemenKoelsysteem {
        
        private string omschrijvingField;
        
        private KoelsystemenKoelsysteemKoudeopwekker[] koudeopwekkersField;
        
        private KoelsystemenKoelsysteemKoudedistributie koudedistributieField;

        private string idField;
        
        public string Omschrijving {
            get {
                return this.omschrijvingField;
            }
            set {
                this.omschrijvingField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("Koudeopwekker", IsNullable=false)]
        public KoelsystemenKoelsysteemKoudeopwekker[] Koudeopwekkers {
            get {
                return this.koudeopwekkersField;
            }
            set {
                this.koudeopwekkersField = value;
            }
        }
        
        public KoelsystemenKoelsysteemKoudedistributie Koudedistributie {
            get {
                return this.koudedistributieField;
            }
            set {
                this.koudedistributieField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute(DataType="nonNegativeInteger")]
        public string id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1590.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nta.8800.export")]
    public partial class KoelsystemenKoelsysteemKoudeopwekker {
        
        private string omschrijvingField;
        
        private double aangeslotenOppervlakField;

        private KoelsystemenKoelsysteemKoudeopwekkerTypeKoeltoestel typeKoeltoestelField;
        
        private SubtypeKoeltoestelEnumeration subtypeKoeltoestelField;
        
        private EnergiedragerEnumeration energiedragerField;

        private ElektrischVermogenEnumeration elektrVermogenField;
    
        public string Omschrijving {
            get {
                return this.omschrijvingField;
            }
            set {
                this.omschrijvingField = value;
            }
        }
        
        public double AangeslotenOppervlak {
            get {
                return this.aangeslotenOppervlakField;
            }
            set {
                this.aangeslotenOppervlakField = value;
            }
        }
        
        public KoelsystemenKoelsysteemKoudeopwekkerTypeKoeltoestel TypeKoeltoestel {
            get {
                return this.typeKoeltoestelField;
            }
            set {
                this.typeKoeltoestelField = value;
            }
        }
        
        public SubtypeKoeltoestelEnumeration SubtypeKoeltoestel {
            get {
                return this.subtypeKoeltoestelField;
            }
            set {
                this.subtypeKoeltoestelField = value;
            }
        }
        
        public EnergiedragerEnumeration Energiedrager {
            get {
                return this.energiedragerField;
            }
            set {
                this.energiedragerField = value;
            }
        }

        public ElektrischVermogenEnumeration ElektrVermogen {
            get {
                return this.elektrVermogenField;
            }
            set {
                this.elektrVermogenField = value;
            }
        }
    }
}
