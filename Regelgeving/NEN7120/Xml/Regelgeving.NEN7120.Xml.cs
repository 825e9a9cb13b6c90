namespace Regelgeving.NEN7120.Xml {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.isso.82.export")]
    public partial class UtiliteitsbouwResultaten {
        
        private decimal eiField;
        
        private string labelField;
        
        private decimal qprimVerwarmingField;
        
        private decimal qprimVentilatieField;
        
        private decimal qprimTapwaterField;
        
        private decimal qprimPompField;
        
        private decimal qprimKoelingField;
        
        private decimal qprimBevochtigingField;
        
        private decimal qprimVerlichtingField;
        
        private decimal qprimPVField;
        
        private decimal qprimCompWKKField;
        
        private decimal qprimTotaalField;
        
        private decimal qprimToelaatbaarField;
        
        public decimal EI {
            get {
                return this.eiField;
            }
            set {
                this.eiField = value;
            }
        }
        
        public string Label {
            get {
                return this.labelField;
            }
            set {
                this.labelField = value;
            }
        }
        
        public decimal QprimVerwarming {
            get {
                return this.qprimVerwarmingField;
            }
            set {
                this.qprimVerwarmingField = value;
            }
        }
        
        public decimal QprimVentilatie {
            get {
                return this.qprimVentilatieField;
            }
            set {
                this.qprimVentilatieField = value;
            }
        }
        
        public decimal QprimTapwater {
            get {
                return this.qprimTapwaterField;
            }
            set {
                this.qprimTapwaterField = value;
            }
        }
        
        public decimal QprimPomp {
            get {
                return this.qprimPompField;
            }
            set {
                this.qprimPompField = value;
            }
        }
        
        public decimal QprimKoeling {
            get {
                return this.qprimKoelingField;
            }
            set {
                this.qprimKoelingField = value;
            }
        }
        
        public decimal QprimBevochtiging {
            get {
                return this.qprimBevochtigingField;
            }
            set {
                this.qprimBevochtigingField = value;
            }
        }
        
        public decimal QprimVerlichting {
            get {
                return this.qprimVerlichtingField;
            }
            set {
                this.qprimVerlichtingField = value;
            }
        }
        
        public decimal QprimPV {
            get {
                return this.qprimPVField;
            }
            set {
                this.qprimPVField = value;
            }
        }
        
        public decimal QprimCompWKK {
            get {
                return this.qprimCompWKKField;
            }
            set {
                this.qprimCompWKKField = value;
            }
        }
        
        public decimal QprimTotaal {
            get {
                return this.qprimTotaalField;
            }
            set {
                this.qprimTotaalField = value;
            }
        }
        
        public decimal QprimToelaatbaar {
            get {
                return this.qprimToelaatbaarField;
            }
            set {
                this.qprimToelaatbaarField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.isso.82.export")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="urn:nl.isso.82.export", IsNullable=false)]
    public partial class Woningbouw {
        
        private WoningbouwProjectgegevens projectgegevensField;
        
        private WoningbouwGebouwgegevens gebouwgegevensField;
        
        private WoningbouwGebruiksoppervlak gebruiksoppervlakField;
        
        private WoningbouwBouwkundig bouwkundigField;
        
        private WoningbouwInstallaties installatiesField;
        
        private WoningbouwResultaten resultatenField;
        
        public WoningbouwProjectgegevens Projectgegevens {
            get {
                return this.projectgegevensField;
            }
            set {
                this.projectgegevensField = value;
            }
        }
        
        public WoningbouwGebouwgegevens Gebouwgegevens {
            get {
                return this.gebouwgegevensField;
            }
            set {
                this.gebouwgegevensField = value;
            }
        }
        
        public WoningbouwGebruiksoppervlak Gebruiksoppervlak {
            get {
                return this.gebruiksoppervlakField;
            }
            set {
                this.gebruiksoppervlakField = value;
            }
        }
        
        public WoningbouwBouwkundig Bouwkundig {
            get {
                return this.bouwkundigField;
            }
            set {
                this.bouwkundigField = value;
            }
        }
        
        public WoningbouwInstallaties Installaties {
            get {
                return this.installatiesField;
            }
            set {
                this.installatiesField = value;
            }
        }
        
        public WoningbouwResultaten Resultaten {
            get {
                return this.resultatenField;
            }
            set {
                this.resultatenField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.isso.82.export")]
    public partial class WoningbouwProjectgegevens {
        
        private string omschrijvingField;
        
        private string opdrachtgeverField;
        
        private string adresField;
        
        private string postcodeField;
        
        private string plaatsField;
        
        private System.DateTime bezoekdatumField;
        
        private System.DateTime opnamedatumField;
        
        private string certificaathouderField;
        
        private string epaAdviseurField;
        
        private string epaOpnemerField;
        
        public string Omschrijving {
            get {
                return this.omschrijvingField;
            }
            set {
                this.omschrijvingField = value;
            }
        }
        
        public string Opdrachtgever {
            get {
                return this.opdrachtgeverField;
            }
            set {
                this.opdrachtgeverField = value;
            }
        }
        
        public string Adres {
            get {
                return this.adresField;
            }
            set {
                this.adresField = value;
            }
        }
        
        public string Postcode {
            get {
                return this.postcodeField;
            }
            set {
                this.postcodeField = value;
            }
        }
        
        public string Plaats {
            get {
                return this.plaatsField;
            }
            set {
                this.plaatsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="date")]
        public System.DateTime Bezoekdatum {
            get {
                return this.bezoekdatumField;
            }
            set {
                this.bezoekdatumField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="date")]
        public System.DateTime Opnamedatum {
            get {
                return this.opnamedatumField;
            }
            set {
                this.opnamedatumField = value;
            }
        }
        
        public string Certificaathouder {
            get {
                return this.certificaathouderField;
            }
            set {
                this.certificaathouderField = value;
            }
        }
        
        public string EpaAdviseur {
            get {
                return this.epaAdviseurField;
            }
            set {
                this.epaAdviseurField = value;
            }
        }
        
        public string EpaOpnemer {
            get {
                return this.epaOpnemerField;
            }
            set {
                this.epaOpnemerField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.isso.82.export")]
    public partial class WoningbouwGebouwgegevens {
        
        private WoningtypeEnum1 woningtypeField;
        
        private WoningsubtypeEnum1 subtypeField;
        
        private string bouwjaarField;
        
        private string renovatiejaarField;
        
        private string aantalWooneenhedenField;
        
        private DaktypeEnum daktypeField;
        
        private bool kierdichtingField;
        
        public WoningtypeEnum1 Woningtype {
            get {
                return this.woningtypeField;
            }
            set {
                this.woningtypeField = value;
            }
        }
        
        public WoningsubtypeEnum1 Subtype {
            get {
                return this.subtypeField;
            }
            set {
                this.subtypeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="integer")]
        public string Bouwjaar {
            get {
                return this.bouwjaarField;
            }
            set {
                this.bouwjaarField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="integer")]
        public string Renovatiejaar {
            get {
                return this.renovatiejaarField;
            }
            set {
                this.renovatiejaarField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="integer")]
        public string AantalWooneenheden {
            get {
                return this.aantalWooneenhedenField;
            }
            set {
                this.aantalWooneenhedenField = value;
            }
        }
        
        public DaktypeEnum Daktype {
            get {
                return this.daktypeField;
            }
            set {
                this.daktypeField = value;
            }
        }
        
        public bool Kierdichting {
            get {
                return this.kierdichtingField;
            }
            set {
                this.kierdichtingField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.isso.82.export")]
    public partial class WoningbouwGebruiksoppervlak {
        
        private WoningbouwGebruiksoppervlakWoonlaag[] woonlaagField;
        
        private decimal totaalField;
        
        [System.Xml.Serialization.XmlElementAttribute("Woonlaag")]
        public WoningbouwGebruiksoppervlakWoonlaag[] Woonlaag {
            get {
                return this.woonlaagField;
            }
            set {
                this.woonlaagField = value;
            }
        }
        
        public decimal Totaal {
            get {
                return this.totaalField;
            }
            set {
                this.totaalField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.isso.82.export")]
    public partial class WoningbouwGebruiksoppervlakWoonlaag {
        
        private WoonlaagsoortEnum typeField;
        
        private bool typeFieldSpecified;
        
        private decimal valueField;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public WoonlaagsoortEnum type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool typeSpecified {
            get {
                return this.typeFieldSpecified;
            }
            set {
                this.typeFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlTextAttribute()]
        public decimal Value {
            get {
                return this.valueField;
            }
            set {
                this.valueField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.isso.82.export")]
    public partial class WoningbouwBouwkundig {
        
        private WoningbouwBouwkundigBouwdeel[] bouwdelenField;
        
        private object[] itemsField;
        
        [System.Xml.Serialization.XmlArrayItemAttribute("Bouwdeel", IsNullable=false)]
        public WoningbouwBouwkundigBouwdeel[] Bouwdelen {
            get {
                return this.bouwdelenField;
            }
            set {
                this.bouwdelenField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("Balkonafdichting", typeof(WoningbouwBouwkundigBalkonafdichting))]
        [System.Xml.Serialization.XmlElementAttribute("Serre", typeof(WoningbouwBouwkundigSerre))]
        public object[] Items {
            get {
                return this.itemsField;
            }
            set {
                this.itemsField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.isso.82.export")]
    public partial class WoningbouwBouwkundigBouwdeel {
        
        private string omschrijvingField;
        
        private decimal oppervlakteField;
        
        private decimal[] itemsField;
        
        private ItemsChoiceType5[] itemsElementNameField;
        
        private BegrenzingWEnum begrenzingField;
        
        public string Omschrijving {
            get {
                return this.omschrijvingField;
            }
            set {
                this.omschrijvingField = value;
            }
        }
        
        public decimal Oppervlakte {
            get {
                return this.oppervlakteField;
            }
            set {
                this.oppervlakteField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("Rc", typeof(decimal))]
        [System.Xml.Serialization.XmlElementAttribute("U", typeof(decimal))]
        [System.Xml.Serialization.XmlElementAttribute("ZTA", typeof(decimal))]
        [System.Xml.Serialization.XmlChoiceIdentifierAttribute("ItemsElementName")]
        public decimal[] Items {
            get {
                return this.itemsField;
            }
            set {
                this.itemsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("ItemsElementName")]
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public ItemsChoiceType5[] ItemsElementName {
            get {
                return this.itemsElementNameField;
            }
            set {
                this.itemsElementNameField = value;
            }
        }
        
        public BegrenzingWEnum Begrenzing {
            get {
                return this.begrenzingField;
            }
            set {
                this.begrenzingField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.isso.82.export")]
    public partial class WoningbouwBouwkundigBalkonafdichting {
        
        private Oriëntatie oriëntatieField;
        
        private bool luchtvoorverwarmingField;
        
        private GlasInGevel glasInGevelField;
        
        private BalkonafdichtingsbreedteEnum breedteField;
        
        public Oriëntatie Oriëntatie {
            get {
                return this.oriëntatieField;
            }
            set {
                this.oriëntatieField = value;
            }
        }
        
        public bool Luchtvoorverwarming {
            get {
                return this.luchtvoorverwarmingField;
            }
            set {
                this.luchtvoorverwarmingField = value;
            }
        }
        
        public GlasInGevel GlasInGevel {
            get {
                return this.glasInGevelField;
            }
            set {
                this.glasInGevelField = value;
            }
        }
        
        public BalkonafdichtingsbreedteEnum Breedte {
            get {
                return this.breedteField;
            }
            set {
                this.breedteField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.isso.82.export")]
    public partial class WoningbouwBouwkundigSerre {
        
        private Oriëntatie oriëntatieField;
        
        private bool luchtvoorverwarmingField;
        
        private string aantalBouwlagenField;
        
        public Oriëntatie Oriëntatie {
            get {
                return this.oriëntatieField;
            }
            set {
                this.oriëntatieField = value;
            }
        }
        
        public bool Luchtvoorverwarming {
            get {
                return this.luchtvoorverwarmingField;
            }
            set {
                this.luchtvoorverwarmingField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="integer")]
        public string AantalBouwlagen {
            get {
                return this.aantalBouwlagenField;
            }
            set {
                this.aantalBouwlagenField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.isso.82.export")]
    public partial class WoningbouwInstallaties {
        
        private WoningbouwInstallatiesVerwarming verwarmingField;
        
        private WoningbouwInstallatiesWarmTapwater warmTapwaterField;
        
        private WoningbouwInstallatiesVentilatie ventilatieField;
        
        private WoningbouwInstallatiesZonnecollector[] zonnecollectorField;
        
        private WoningbouwInstallatiesPVCellen[] pVCellenField;
        
        public WoningbouwInstallatiesVerwarming Verwarming {
            get {
                return this.verwarmingField;
            }
            set {
                this.verwarmingField = value;
            }
        }
        
        public WoningbouwInstallatiesWarmTapwater WarmTapwater {
            get {
                return this.warmTapwaterField;
            }
            set {
                this.warmTapwaterField = value;
            }
        }
        
        public WoningbouwInstallatiesVentilatie Ventilatie {
            get {
                return this.ventilatieField;
            }
            set {
                this.ventilatieField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("Zonnecollector")]
        public WoningbouwInstallatiesZonnecollector[] Zonnecollector {
            get {
                return this.zonnecollectorField;
            }
            set {
                this.zonnecollectorField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("PVCellen")]
        public WoningbouwInstallatiesPVCellen[] PVCellen {
            get {
                return this.pVCellenField;
            }
            set {
                this.pVCellenField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.isso.82.export")]
    public partial class WoningbouwInstallatiesVerwarming {
        
        private VerwarmingssysteemtypeEnum systeemField;
        
        private decimal nopwField;
        
        private WoningbouwInstallatiesVerwarmingToestel[] toestelField;
        
        private string aantalWoningenField;
        
        private TemperatuurniveauEnum temperatuurniveauField;
        
        private bool toestelBinnenSchilField;
        
        private bool leidingenInOnverwarmdeRuimteField;
        
        private bool leidingisolatieField;
        
        private bool individueleBemeteringField;
        
        private WoningbouwInstallatiesVerwarmingBivalent bivalentField;
        
        private decimal pompvermogenField;
        
        private bool pompregelingField;
        
        public VerwarmingssysteemtypeEnum Systeem {
            get {
                return this.systeemField;
            }
            set {
                this.systeemField = value;
            }
        }
        
        public decimal Nopw {
            get {
                return this.nopwField;
            }
            set {
                this.nopwField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("Toestel")]
        public WoningbouwInstallatiesVerwarmingToestel[] Toestel {
            get {
                return this.toestelField;
            }
            set {
                this.toestelField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="nonNegativeInteger")]
        public string AantalWoningen {
            get {
                return this.aantalWoningenField;
            }
            set {
                this.aantalWoningenField = value;
            }
        }
        
        public TemperatuurniveauEnum Temperatuurniveau {
            get {
                return this.temperatuurniveauField;
            }
            set {
                this.temperatuurniveauField = value;
            }
        }
        
        public bool ToestelBinnenSchil {
            get {
                return this.toestelBinnenSchilField;
            }
            set {
                this.toestelBinnenSchilField = value;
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
        
        public bool Leidingisolatie {
            get {
                return this.leidingisolatieField;
            }
            set {
                this.leidingisolatieField = value;
            }
        }
        
        public bool IndividueleBemetering {
            get {
                return this.individueleBemeteringField;
            }
            set {
                this.individueleBemeteringField = value;
            }
        }
        
        public WoningbouwInstallatiesVerwarmingBivalent Bivalent {
            get {
                return this.bivalentField;
            }
            set {
                this.bivalentField = value;
            }
        }
        
        public decimal Pompvermogen {
            get {
                return this.pompvermogenField;
            }
            set {
                this.pompvermogenField = value;
            }
        }
        
        public bool Pompregeling {
            get {
                return this.pompregelingField;
            }
            set {
                this.pompregelingField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.isso.82.export")]
    public partial class WoningbouwInstallatiesVerwarmingToestel {
        
        private VerwarmingstoesteltypeWEnum typeField;
        
        private decimal nopwField;
        
        private decimal pnomField;
        
        private string kwaliteitsverklaringField;
        
        public VerwarmingstoesteltypeWEnum Type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
            }
        }
        
        public decimal Nopw {
            get {
                return this.nopwField;
            }
            set {
                this.nopwField = value;
            }
        }
        
        public decimal Pnom {
            get {
                return this.pnomField;
            }
            set {
                this.pnomField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(DataType="nonNegativeInteger")]
        public string kwaliteitsverklaring {
            get {
                return this.kwaliteitsverklaringField;
            }
            set {
                this.kwaliteitsverklaringField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.isso.82.export")]
    public partial class WoningbouwInstallatiesVerwarmingBivalent {
        
        private string vermogenField;
        
        private BivalenteBijstookEnum bijstooktoestelField;
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="integer")]
        public string Vermogen {
            get {
                return this.vermogenField;
            }
            set {
                this.vermogenField = value;
            }
        }
        
        public BivalenteBijstookEnum Bijstooktoestel {
            get {
                return this.bijstooktoestelField;
            }
            set {
                this.bijstooktoestelField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.isso.82.export")]
    public partial class WoningbouwInstallatiesWarmTapwater {
        
        private WoningbouwInstallatiesWarmTapwaterToesteltype toesteltypeField;
        
        private string cWKlasseField;
        
        private decimal nopwField;
        
        private bool closeInBoilerField;
        
        private bool beperkteLeidinglengteField;
        
        private bool circulatieleidingField;
        
        private bool isolatieCirculatieleidingField;
        
        private bool badField;
        
        private bool douchewtwField;
        
        private bool douchewtwFieldSpecified;
        
        private WoningbouwInstallatiesWarmTapwaterNopwDouchewtw nopwDouchewtwField;
        
        public WoningbouwInstallatiesWarmTapwaterToesteltype Toesteltype {
            get {
                return this.toesteltypeField;
            }
            set {
                this.toesteltypeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="integer")]
        public string CWKlasse {
            get {
                return this.cWKlasseField;
            }
            set {
                this.cWKlasseField = value;
            }
        }
        
        public decimal Nopw {
            get {
                return this.nopwField;
            }
            set {
                this.nopwField = value;
            }
        }
        
        public bool CloseInBoiler {
            get {
                return this.closeInBoilerField;
            }
            set {
                this.closeInBoilerField = value;
            }
        }
        
        public bool BeperkteLeidinglengte {
            get {
                return this.beperkteLeidinglengteField;
            }
            set {
                this.beperkteLeidinglengteField = value;
            }
        }
        
        public bool Circulatieleiding {
            get {
                return this.circulatieleidingField;
            }
            set {
                this.circulatieleidingField = value;
            }
        }
        
        public bool IsolatieCirculatieleiding {
            get {
                return this.isolatieCirculatieleidingField;
            }
            set {
                this.isolatieCirculatieleidingField = value;
            }
        }
        
        public bool Bad {
            get {
                return this.badField;
            }
            set {
                this.badField = value;
            }
        }
        
        public bool Douchewtw {
            get {
                return this.douchewtwField;
            }
            set {
                this.douchewtwField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DouchewtwSpecified {
            get {
                return this.douchewtwFieldSpecified;
            }
            set {
                this.douchewtwFieldSpecified = value;
            }
        }
        
        public WoningbouwInstallatiesWarmTapwaterNopwDouchewtw NopwDouchewtw {
            get {
                return this.nopwDouchewtwField;
            }
            set {
                this.nopwDouchewtwField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.isso.82.export")]
    public partial class WoningbouwInstallatiesWarmTapwaterToesteltype {
        
        private string kwaliteitsverklaringField;
        
        private WarmTapwatertoesteltypeEnum valueField;
        
        [System.Xml.Serialization.XmlAttributeAttribute(DataType="nonNegativeInteger")]
        public string kwaliteitsverklaring {
            get {
                return this.kwaliteitsverklaringField;
            }
            set {
                this.kwaliteitsverklaringField = value;
            }
        }
        
        [System.Xml.Serialization.XmlTextAttribute()]
        public WarmTapwatertoesteltypeEnum Value {
            get {
                return this.valueField;
            }
            set {
                this.valueField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.isso.82.export")]
    public partial class WoningbouwInstallatiesWarmTapwaterNopwDouchewtw {
        
        private bool aanwezigField;
        
        private decimal valueField;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool aanwezig {
            get {
                return this.aanwezigField;
            }
            set {
                this.aanwezigField = value;
            }
        }
        
        [System.Xml.Serialization.XmlTextAttribute()]
        public decimal Value {
            get {
                return this.valueField;
            }
            set {
                this.valueField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.isso.82.export")]
    public partial class WoningbouwInstallatiesVentilatie {
        
        private VentilatiesysteemEnum1 systeemField;
        
        private decimal rendementWTWField;
        
        private bool wisselstroomField;
        
        private bool wisselstroomFieldSpecified;
        
        public VentilatiesysteemEnum1 Systeem {
            get {
                return this.systeemField;
            }
            set {
                this.systeemField = value;
            }
        }
        
        public decimal RendementWTW {
            get {
                return this.rendementWTWField;
            }
            set {
                this.rendementWTWField = value;
            }
        }
        
        public bool Wisselstroom {
            get {
                return this.wisselstroomField;
            }
            set {
                this.wisselstroomField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool WisselstroomSpecified {
            get {
                return this.wisselstroomFieldSpecified;
            }
            set {
                this.wisselstroomFieldSpecified = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.isso.82.export")]
    public partial class WoningbouwInstallatiesZonnecollector {
        
        private ZonnecollectortypeEnum typeField;
        
        private decimal oppervlakteField;
        
        private Oriëntatie oriëntatieField;
        
        private string hellingshoekField;
        
        private bool zonnekeurField;
        
        public ZonnecollectortypeEnum Type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
            }
        }
        
        public decimal Oppervlakte {
            get {
                return this.oppervlakteField;
            }
            set {
                this.oppervlakteField = value;
            }
        }
        
        public Oriëntatie Oriëntatie {
            get {
                return this.oriëntatieField;
            }
            set {
                this.oriëntatieField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="integer")]
        public string Hellingshoek {
            get {
                return this.hellingshoekField;
            }
            set {
                this.hellingshoekField = value;
            }
        }
        
        public bool Zonnekeur {
            get {
                return this.zonnekeurField;
            }
            set {
                this.zonnekeurField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.isso.82.export")]
    public partial class WoningbouwInstallatiesPVCellen {
        
        private WoningbouwInstallatiesPVCellenType typeField;
        
        private decimal oppervlakteField;
        
        private decimal spvField;
        
        private Oriëntatie oriëntatieField;
        
        private string hellingshoekField;
        
        public WoningbouwInstallatiesPVCellenType Type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
            }
        }
        
        public decimal Oppervlakte {
            get {
                return this.oppervlakteField;
            }
            set {
                this.oppervlakteField = value;
            }
        }
        
        public decimal Spv {
            get {
                return this.spvField;
            }
            set {
                this.spvField = value;
            }
        }
        
        public Oriëntatie Oriëntatie {
            get {
                return this.oriëntatieField;
            }
            set {
                this.oriëntatieField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="integer")]
        public string Hellingshoek {
            get {
                return this.hellingshoekField;
            }
            set {
                this.hellingshoekField = value;
            }
        }
    }
}
