namespace Regelgeving.Export.XmlNTA8800
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1590.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nta.8800.export")]
    public partial class VerwarmingssystemenVerwarmingssysteemWarmtedistributie {
        
        private DistributieMediumEnumeration distributieMediumField;
    
        private bool distributiesysteemIngeregeldField;
    
        private double leidinglengteField;
    
        private bool geisoleerdeLeidingenField;
    
        private bool leidingenInOnverwarmdeRuimteField;
    
        private bool ingebedInConstructieField;

        private ProjectgegevensBerekeningKoudebruggenDetailniveau detailniveauField;

        private string kwaliteitsverklaringField;
    
        public DistributieMediumEnumeration DistributieMedium {
            get {
                return this.distributieMediumField;
            }
            set {
                this.distributieMediumField = value;
            }
        }
    
        public bool DistributiesysteemIngeregeld {
            get {
                return this.distributiesysteemIngeregeldField;
            }
            set {
                this.distributiesysteemIngeregeldField = value;
            }
        }
    
        public double Leidinglengte {
            get {
                return this.leidinglengteField;
            }
            set {
                this.leidinglengteField = value;
            }
        }
    
        public bool GeisoleerdeLeidingen {
            get {
                return this.geisoleerdeLeidingenField;
            }
            set {
                this.geisoleerdeLeidingenField = value;
            }
        }
    
        public bool LeidingenInOnverwarmdeRuimte {
            get {
                return this.leidingenInOnverwarmdeRuimteField;
            }
            set {
                this.leidingenInOnverwarmdeRuimteField = value;
            }
        }
    
        public bool IngebedInConstructie {
            get {
                return this.ingebedInConstructieField;
            }
            set {
                this.ingebedInConstructieField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ProjectgegevensBerekeningKoudebruggenDetailniveau detailniveau {
            get {
                return this.detailniveauField;
            }
            set {
                this.detailniveauField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute(DataType="positiveInteger")]
        public string kwaliteitsverklaring {
            get {
                return this.kwaliteitsverklaringField;
            }
            set {
                this.kwaliteitsverklaringField = value;
            }
        }
    }
}
