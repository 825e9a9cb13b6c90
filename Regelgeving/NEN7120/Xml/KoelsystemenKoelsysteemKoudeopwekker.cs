namespace Regelgeving.NEN7120.Xml {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nen.7120.export")]
    public partial class KoelsystemenKoelsysteemKoudeopwekker {
        private string omschrijvingField;
        private SoortKoeltoestelEnumeration typeKoeltoestelField;
        private SubtypeKoeltoestelEnumeration subtypeKoeltoestelField;
        private KoelsystemenKoelsysteemKoudeopwekkerTypeKwaliteitsverklaring typeKwaliteitsverklaringField;
        private EnergiedragerEnumeration energiedragerField;
        private ElektrischVermogenEnumeration elektrVermogenField;
        private double pasTotCMKField;
        private double pcgenTotAMKField;
        private double phiStoTotSTOField;
        private double eCchpThField;
        private double eCchpElField;
        private double pCgenField;
        private bool berekenPCgenField;
        private string fCGenField;
        private string nCGenField;
        private double fPdelField;
        private KoelsystemenKoelsysteemKoudeopwekkerHulpenergie hulpenergieField;
        
        public string Omschrijving {
            get {
                return this.omschrijvingField;
            }
            set {
                this.omschrijvingField = value;
            }
        }
        
        public SoortKoeltoestelEnumeration TypeKoeltoestel {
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
        
        public KoelsystemenKoelsysteemKoudeopwekkerTypeKwaliteitsverklaring TypeKwaliteitsverklaring {
            get {
                return this.typeKwaliteitsverklaringField;
            }
            set {
                this.typeKwaliteitsverklaringField = value;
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
        
        public double PasTotCMK {
            get {
                return this.pasTotCMKField;
            }
            set {
                this.pasTotCMKField = value;
            }
        }
        
        public double PcgenTotAMK {
            get {
                return this.pcgenTotAMKField;
            }
            set {
                this.pcgenTotAMKField = value;
            }
        }
        
        public double PhiStoTotSTO {
            get {
                return this.phiStoTotSTOField;
            }
            set {
                this.phiStoTotSTOField = value;
            }
        }
        
        public double eCchpTh {
            get {
                return this.eCchpThField;
            }
            set {
                this.eCchpThField = value;
            }
        }
        
        public double eCchpEl {
            get {
                return this.eCchpElField;
            }
            set {
                this.eCchpElField = value;
            }
        }
        
        public double PCgen {
            get {
                return this.pCgenField;
            }
            set {
                this.pCgenField = value;
            }
        }
        
        public bool BerekenPCgen {
            get {
                return this.berekenPCgenField;
            }
            set {
                this.berekenPCgenField = value;
            }
        }
        
        public string FCGen {
            get {
                return this.fCGenField;
            }
            set {
                this.fCGenField = value;
            }
        }
        
        public string nCGen {
            get {
                return this.nCGenField;
            }
            set {
                this.nCGenField = value;
            }
        }
        
        public double fPdel {
            get {
                return this.fPdelField;
            }
            set {
                this.fPdelField = value;
            }
        }
        
        public KoelsystemenKoelsysteemKoudeopwekkerHulpenergie Hulpenergie {
            get {
                return this.hulpenergieField;
            }
            set {
                this.hulpenergieField = value;
            }
        }
    }
}
