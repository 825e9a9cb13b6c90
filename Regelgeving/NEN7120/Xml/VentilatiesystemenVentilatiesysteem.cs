namespace Regelgeving.NEN7120.Xml {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nen.7120.export")]
    public partial class VentilatiesystemenVentilatiesysteem {
        private string omschrijvingField;
        private VentilatiesystemenVentilatiesysteemSysteemvariant systeemvariantField;
        private bool qvInstForfaitairField;
        private double qveInst1aField;
        private double qveInst1bField;
        private double qveInst1cField;
        private double qveInst1dField;
        private bool overventilatieBBGezondheidField;
        private bool metKanaaltoevoerField;
        private LuchtdichtheidsklasseEnumeration luchtdichtheidsklasseField;
        private bool maxVentCapaciteitField;
        private VentilatiesystemenVentilatiesysteemTerugregeling terugregelingField;
        private double terugregPercField;
        private double qveInstRecircField;
        private SpuivoorzieningEnumeration spuivoorzieningField;
        private bool maxSpuicapaciteitField;
        private VentilatiesystemenVentilatiesysteemWTWtype wTWtypeField;
        private double nWTWField;
        private bool dissipatieMeegenomenField;
        private double fBypassField;
        private VentilatiesystemenVentilatiesysteemFrend frendField;
        private bool overventilatieWPField;
        private string fThpOnField;
        private double qveHpField;
        private VentilatiesystemenVentilatiesysteemVerbrandingstoestel[] verbrandingstoestellenField;
        private VentilatiesystemenVentilatiesysteemVentilatoren ventilatorenField;
        private double fregField;
        private bool fregFieldSpecified;
        private double fsysField;
        private bool fsysFieldSpecified;
        private double finfField;
        private bool finfFieldSpecified;
        private string idField;

        public string Omschrijving {
            get {
                return this.omschrijvingField;
            }
            set {
                this.omschrijvingField = value;
            }
        }

        public VentilatiesystemenVentilatiesysteemSysteemvariant Systeemvariant {
            get {
                return this.systeemvariantField;
            }
            set {
                this.systeemvariantField = value;
            }
        }

        public bool qvInstForfaitair {
            get {
                return this.qvInstForfaitairField;
            }
            set {
                this.qvInstForfaitairField = value;
            }
        }

        public double qveInst1a {
            get {
                return this.qveInst1aField;
            }
            set {
                this.qveInst1aField = value;
            }
        }

        public double qveInst1b {
            get {
                return this.qveInst1bField;
            }
            set {
                this.qveInst1bField = value;
            }
        }

        public double qveInst1c {
            get {
                return this.qveInst1cField;
            }
            set {
                this.qveInst1cField = value;
            }
        }

        public double qveInst1d {
            get {
                return this.qveInst1dField;
            }
            set {
                this.qveInst1dField = value;
            }
        }

        public bool OverventilatieBBGezondheid {
            get {
                return this.overventilatieBBGezondheidField;
            }
            set {
                this.overventilatieBBGezondheidField = value;
            }
        }

        public bool MetKanaaltoevoer {
            get {
                return this.metKanaaltoevoerField;
            }
            set {
                this.metKanaaltoevoerField = value;
            }
        }

        public LuchtdichtheidsklasseEnumeration Luchtdichtheidsklasse {
            get {
                return this.luchtdichtheidsklasseField;
            }
            set {
                this.luchtdichtheidsklasseField = value;
            }
        }

        public bool MaxVentCapaciteit {
            get {
                return this.maxVentCapaciteitField;
            }
            set {
                this.maxVentCapaciteitField = value;
            }
        }

        public VentilatiesystemenVentilatiesysteemTerugregeling Terugregeling {
            get {
                return this.terugregelingField;
            }
            set {
                this.terugregelingField = value;
            }
        }

        public double TerugregPerc {
            get {
                return this.terugregPercField;
            }
            set {
                this.terugregPercField = value;
            }
        }

        public double qveInstRecirc {
            get {
                return this.qveInstRecircField;
            }
            set {
                this.qveInstRecircField = value;
            }
        }

        public SpuivoorzieningEnumeration Spuivoorziening {
            get {
                return this.spuivoorzieningField;
            }
            set {
                this.spuivoorzieningField = value;
            }
        }

        public bool MaxSpuicapaciteit {
            get {
                return this.maxSpuicapaciteitField;
            }
            set {
                this.maxSpuicapaciteitField = value;
            }
        }

        public VentilatiesystemenVentilatiesysteemWTWtype WTWtype {
            get {
                return this.wTWtypeField;
            }
            set {
                this.wTWtypeField = value;
            }
        }

        public double nWTW {
            get {
                return this.nWTWField;
            }
            set {
                this.nWTWField = value;
            }
        }

        public bool DissipatieMeegenomen {
            get {
                return this.dissipatieMeegenomenField;
            }
            set {
                this.dissipatieMeegenomenField = value;
            }
        }

        public double FBypass {
            get {
                return this.fBypassField;
            }
            set {
                this.fBypassField = value;
            }
        }

        public VentilatiesystemenVentilatiesysteemFrend Frend {
            get {
                return this.frendField;
            }
            set {
                this.frendField = value;
            }
        }

        public bool OverventilatieWP {
            get {
                return this.overventilatieWPField;
            }
            set {
                this.overventilatieWPField = value;
            }
        }

        public string fThpOn {
            get {
                return this.fThpOnField;
            }
            set {
                this.fThpOnField = value;
            }
        }

        public double qveHp {
            get {
                return this.qveHpField;
            }
            set {
                this.qveHpField = value;
            }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("Verbrandingstoestel", IsNullable=false)]
        public VentilatiesystemenVentilatiesysteemVerbrandingstoestel[] Verbrandingstoestellen {
            get {
                return this.verbrandingstoestellenField;
            }
            set {
                this.verbrandingstoestellenField = value;
            }
        }

        public VentilatiesystemenVentilatiesysteemVentilatoren Ventilatoren {
            get {
                return this.ventilatorenField;
            }
            set {
                this.ventilatorenField = value;
            }
        }

        public double freg {
            get {
                return this.fregField;
            }
            set {
                this.fregField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool fregSpecified {
            get {
                return this.fregFieldSpecified;
            }
            set {
                this.fregFieldSpecified = value;
            }
        }

        public double fsys {
            get {
                return this.fsysField;
            }
            set {
                this.fsysField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool fsysSpecified {
            get {
                return this.fsysFieldSpecified;
            }
            set {
                this.fsysFieldSpecified = value;
            }
        }

        public double finf {
            get {
                return this.finfField;
            }
            set {
                this.finfField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool finfSpecified {
            get {
                return this.finfFieldSpecified;
            }
            set {
                this.finfFieldSpecified = value;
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
}
