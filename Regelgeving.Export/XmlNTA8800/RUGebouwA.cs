namespace Regelgeving.Export.XmlNTA8800 {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1590.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nta.8800.export")]
    [System.Xml.Serialization.XmlRootAttribute("Kwaliteitsverklaringen", Namespace="urn:nl.nta.8800.export", IsNullable=false)]
    public class Kwaliteitsverklaringen {
        
        private KwaliteitsverklaringenKwaliteitsverklaring[] kwaliteitsverklaringField;
        
        [System.Xml.Serialization.XmlElementAttribute("Kwaliteitsverklaring")]
        public KwaliteitsverklaringenKwaliteitsverklaring[] Kwaliteitsverklaring {
            get {
                return this.kwaliteitsverklaringField;
            }
            set {
                this.kwaliteitsverklaringField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1590.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nta.8800.export")]
    public class KwaliteitsverklaringenKwaliteitsverklaring {
        
        private string titelField;
        
        private string documentnummerField;
        
        private System.DateTime geldigTotField;
        
        private bool geldigTotFieldSpecified;
        
        private string uitgeverField;
        
        private string uRLField;
        
        private string opmerkingenField;
        
        private KwaliteitsverklaringenKwaliteitsverklaringWaarde[] waardesField;
        
        private string idField;
        
        public string Titel {
            get {
                return this.titelField;
            }
            set {
                this.titelField = value;
            }
        }
        
        public string Documentnummer {
            get {
                return this.documentnummerField;
            }
            set {
                this.documentnummerField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="date")]
        public System.DateTime GeldigTot {
            get {
                return this.geldigTotField;
            }
            set {
                this.geldigTotField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool GeldigTotSpecified {
            get {
                return this.geldigTotFieldSpecified;
            }
            set {
                this.geldigTotFieldSpecified = value;
            }
        }
        
        public string Uitgever {
            get {
                return this.uitgeverField;
            }
            set {
                this.uitgeverField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="anyURI")]
        public string URL {
            get {
                return this.uRLField;
            }
            set {
                this.uRLField = value;
            }
        }
        
        public string Opmerkingen {
            get {
                return this.opmerkingenField;
            }
            set {
                this.opmerkingenField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("Waarde", IsNullable=false)]
        public KwaliteitsverklaringenKwaliteitsverklaringWaarde[] Waardes {
            get {
                return this.waardesField;
            }
            set {
                this.waardesField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute(DataType="positiveInteger")]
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
    public class KwaliteitsverklaringenKwaliteitsverklaringWaarde {
        
        private string naamField;
        
        private double valueField;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string naam {
            get {
                return this.naamField;
            }
            set {
                this.naamField = value;
            }
        }
        
        [System.Xml.Serialization.XmlTextAttribute()]
        public double Value {
            get {
                return this.valueField;
            }
            set {
                this.valueField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1590.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nta.8800.export")]
    [System.Xml.Serialization.XmlRootAttribute("Gebouw", Namespace="urn:nl.nta.8800.export", IsNullable=false)]
    public class Gebouw {
        
        private GebouwInvoer invoerField;
        
        private GebouwResultaten resultatenField;
        
        private GebouwSoftwareSpecifiek[] softwareSpecifiekField;
        
        public GebouwInvoer Invoer {
            get {
                return this.invoerField;
            }
            set {
                this.invoerField = value;
            }
        }
        
        public GebouwResultaten Resultaten {
            get {
                return this.resultatenField;
            }
            set {
                this.resultatenField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("SoftwareSpecifiek")]
        public GebouwSoftwareSpecifiek[] SoftwareSpecifiek {
            get {
                return this.softwareSpecifiekField;
            }
            set {
                this.softwareSpecifiekField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1590.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nta.8800.export")]
    public class GebouwInvoer {
        
        private Projectgegevens projectgegevensField;
        
        private Samenvatting samenvattingField;
        
        private VerwarmingssystemenVerwarmingssysteem[] verwarmingssystemenField;
        
        private TapwatersystemenTapwatersysteem[] tapwatersystemenField;
        
        private KoelsystemenKoelsysteem[] koelsystemenField;
        
        private BevochtigingssystemenBevochtigingssysteem[] bevochtigingssystemenField;
        
        private VentilatiesystemenVentilatiesysteem[] ventilatiesystemenField;
        
        private ZonneEnergiesystemenZonneEnergiesysteem[] zonneEnergiesystemenField;
        
        private RekenzonesRekenzone[] rekenzonesField;
        
        private OnverwarmdeRuimten onverwarmdeRuimtenField;
        
        private EMG eMGField;
        
        private EnergiedragersEnergiedrager[] energiedragersField;
        
        public Projectgegevens Projectgegevens {
            get {
                return this.projectgegevensField;
            }
            set {
                this.projectgegevensField = value;
            }
        }
        
        public Samenvatting Samenvatting {
            get {
                return this.samenvattingField;
            }
            set {
                this.samenvattingField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("Verwarmingssysteem", IsNullable=false)]
        public VerwarmingssystemenVerwarmingssysteem[] Verwarmingssystemen {
            get {
                return this.verwarmingssystemenField;
            }
            set {
                this.verwarmingssystemenField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("Tapwatersysteem", IsNullable=false)]
        public TapwatersystemenTapwatersysteem[] Tapwatersystemen {
            get {
                return this.tapwatersystemenField;
            }
            set {
                this.tapwatersystemenField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("Koelsysteem", IsNullable=false)]
        public KoelsystemenKoelsysteem[] Koelsystemen {
            get {
                return this.koelsystemenField;
            }
            set {
                this.koelsystemenField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("Bevochtigingssysteem", IsNullable=false)]
        public BevochtigingssystemenBevochtigingssysteem[] Bevochtigingssystemen {
            get {
                return this.bevochtigingssystemenField;
            }
            set {
                this.bevochtigingssystemenField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("Ventilatiesysteem", IsNullable=false)]
        public VentilatiesystemenVentilatiesysteem[] Ventilatiesystemen {
            get {
                return this.ventilatiesystemenField;
            }
            set {
                this.ventilatiesystemenField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("ZonneEnergiesysteem", IsNullable=false)]
        public ZonneEnergiesystemenZonneEnergiesysteem[] ZonneEnergiesystemen {
            get {
                return this.zonneEnergiesystemenField;
            }
            set {
                this.zonneEnergiesystemenField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("Rekenzone", IsNullable=false)]
        public RekenzonesRekenzone[] Rekenzones {
            get {
                return this.rekenzonesField;
            }
            set {
                this.rekenzonesField = value;
            }
        }
        
        public OnverwarmdeRuimten OnverwarmdeRuimten {
            get {
                return this.onverwarmdeRuimtenField;
            }
            set {
                this.onverwarmdeRuimtenField = value;
            }
        }
        
        public EMG EMG {
            get {
                return this.eMGField;
            }
            set {
                this.eMGField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("Energiedrager", IsNullable=false)]
        public EnergiedragersEnergiedrager[] Energiedragers {
            get {
                return this.energiedragersField;
            }
            set {
                this.energiedragersField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1590.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nta.8800.export")]
    [System.Xml.Serialization.XmlRootAttribute("Projectgegevens", Namespace="urn:nl.nta.8800.export", IsNullable=false)]
    public class Projectgegevens {
        
        private string omschrijvingField;
        
        private string datumField;
        
        private string wijzigingsdatumField;
        
        private string projectinformatieField;
        
        private bool nieuwbouwField;
        
        private ProjectgegevensAdres adresField;
        
        private string overigeGebouwGegevensField;
        
        private ProjectgegevensBerekeningKoudebruggen berekeningKoudebruggenField;
        
        private ProjectgegevensBerekeningVerlichting berekeningVerlichtingField;
        
        private ProjectgegevensBerekeningVentilatoren berekeningVentilatorenField;
        
        public string Omschrijving {
            get {
                return this.omschrijvingField;
            }
            set {
                this.omschrijvingField = value;
            }
        }
        
        public string Datum {
            get {
                return this.datumField;
            }
            set {
                this.datumField = value;
            }
        }
        
        public string Wijzigingsdatum {
            get {
                return this.wijzigingsdatumField;
            }
            set {
                this.wijzigingsdatumField = value;
            }
        }
        
        public string Projectinformatie {
            get {
                return this.projectinformatieField;
            }
            set {
                this.projectinformatieField = value;
            }
        }
        
        public bool Nieuwbouw {
            get {
                return this.nieuwbouwField;
            }
            set {
                this.nieuwbouwField = value;
            }
        }
        
        public ProjectgegevensAdres Adres {
            get {
                return this.adresField;
            }
            set {
                this.adresField = value;
            }
        }
        
        public string OverigeGebouwGegevens {
            get {
                return this.overigeGebouwGegevensField;
            }
            set {
                this.overigeGebouwGegevensField = value;
            }
        }
        
        public ProjectgegevensBerekeningKoudebruggen BerekeningKoudebruggen {
            get {
                return this.berekeningKoudebruggenField;
            }
            set {
                this.berekeningKoudebruggenField = value;
            }
        }
        
        public ProjectgegevensBerekeningVerlichting BerekeningVerlichting {
            get {
                return this.berekeningVerlichtingField;
            }
            set {
                this.berekeningVerlichtingField = value;
            }
        }
        
        public ProjectgegevensBerekeningVentilatoren BerekeningVentilatoren {
            get {
                return this.berekeningVentilatorenField;
            }
            set {
                this.berekeningVentilatorenField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1590.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nta.8800.export")]
    public class ProjectgegevensAdres {
        
        private string straatnaamField;
        
        private string huisnrField;
        
        private string postcodeField;
        
        private string plaatsnaamField;
        
        public string Straatnaam {
            get {
                return this.straatnaamField;
            }
            set {
                this.straatnaamField = value;
            }
        }
        
        public string Huisnr {
            get {
                return this.huisnrField;
            }
            set {
                this.huisnrField = value;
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
        
        public string Plaatsnaam {
            get {
                return this.plaatsnaamField;
            }
            set {
                this.plaatsnaamField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1590.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nta.8800.export")]
    public class ProjectgegevensBerekeningKoudebruggen {
        
        private ProjectgegevensBerekeningKoudebruggenDetailniveau detailniveauField;
        
        private string kwaliteitsverklaringField;
        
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
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1590.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nta.8800.export")]
    public class ProjectgegevensBerekeningVerlichting {
        
        private ProjectgegevensBerekeningKoudebruggenDetailniveau detailniveauField;
        
        private string kwaliteitsverklaringField;
        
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
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1590.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nta.8800.export")]
    public class ProjectgegevensBerekeningVentilatoren {
        
        private ProjectgegevensBerekeningKoudebruggenDetailniveau detailniveauField;
        
        private string kwaliteitsverklaringField;
        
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
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1590.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nta.8800.export")]
    [System.Xml.Serialization.XmlRootAttribute("Samenvatting", Namespace="urn:nl.nta.8800.export", IsNullable=false)]
    public class Samenvatting {
        
        private double rcGevelsField;
        
        private double rcVloerenField;
        
        private bool rcVloerenFieldSpecified;
        
        private double rcDakenField;
        
        private bool rcDakenFieldSpecified;
        
        private double uRamenField;
        
        private bool uRamenFieldSpecified;
        
        private double gRamenField;
        
        private bool gRamenFieldSpecified;
        
        private double uDeurenField;
        
        private double uPanelenField;
        
        private bool uPanelenFieldSpecified;
        
        private string percentageRaamField;
        
        private string percentageZonweringField;
        
        private double verhoudingVerliesGebruiksoppervlakteField;
        
        private double luchtdoorlatendheidField;
        
        private HoofdtypeVerwarmingstoestelEnumeration opwekkertypeVerwarmingField;
        
        private DistributieMediumEnumeration distributiemediumVerwarmingField;
        
        private TapwatertoesteltypeEnumeration opwekkertypeTapwaterField;
        
        private bool doucheWTWAanwezigField;
        
        private bool koelingAanwezigField;
        
        private TypeKoeltoestelEnumeration opwekkertypeKoelingField;
        
        private DistributieMediumEnumeration distributiemediumKoelingField;
        
        private bool distributiemediumKoelingFieldSpecified;
        
        private VentilatieHoofdtypeEnumeration ventilatieHoofdtypeField;
        
        private WTWTypeEnumeration typeWTWField;
        
        private bool typeWTWFieldSpecified;
        
        private bool wisselstroomVentilatorField;
        
        private double gemiddeldvermogenVerlichtingField;
        
        private VerlichtingstechnologieEnumeration verlichtingField;
        
        private bool verlichtingFieldSpecified;
        
        private BevochtigingEnumeration bevochtigingField;
        
        private bool bevochtigingFieldSpecified;
        
        private double oppervlaktePVField;
        
        private bool zonneboilerAanwezigField;
        
        private double wattpiekvermogenPVField;
        
        public double RcGevels {
            get {
                return this.rcGevelsField;
            }
            set {
                this.rcGevelsField = value;
            }
        }
        
        public double RcVloeren {
            get {
                return this.rcVloerenField;
            }
            set {
                this.rcVloerenField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool RcVloerenSpecified {
            get {
                return this.rcVloerenFieldSpecified;
            }
            set {
                this.rcVloerenFieldSpecified = value;
            }
        }
        
        public double RcDaken {
            get {
                return this.rcDakenField;
            }
            set {
                this.rcDakenField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool RcDakenSpecified {
            get {
                return this.rcDakenFieldSpecified;
            }
            set {
                this.rcDakenFieldSpecified = value;
            }
        }
        
        public double URamen {
            get {
                return this.uRamenField;
            }
            set {
                this.uRamenField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool URamenSpecified {
            get {
                return this.uRamenFieldSpecified;
            }
            set {
                this.uRamenFieldSpecified = value;
            }
        }
        
        public double GRamen {
            get {
                return this.gRamenField;
            }
            set {
                this.gRamenField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool GRamenSpecified {
            get {
                return this.gRamenFieldSpecified;
            }
            set {
                this.gRamenFieldSpecified = value;
            }
        }
        
        public double UDeuren {
            get {
                return this.uDeurenField;
            }
            set {
                this.uDeurenField = value;
            }
        }
        
        public double UPanelen {
            get {
                return this.uPanelenField;
            }
            set {
                this.uPanelenField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool UPanelenSpecified {
            get {
                return this.uPanelenFieldSpecified;
            }
            set {
                this.uPanelenFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="nonNegativeInteger")]
        public string PercentageRaam {
            get {
                return this.percentageRaamField;
            }
            set {
                this.percentageRaamField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="nonNegativeInteger")]
        public string PercentageZonwering {
            get {
                return this.percentageZonweringField;
            }
            set {
                this.percentageZonweringField = value;
            }
        }
        
        public double VerhoudingVerliesGebruiksoppervlakte {
            get {
                return this.verhoudingVerliesGebruiksoppervlakteField;
            }
            set {
                this.verhoudingVerliesGebruiksoppervlakteField = value;
            }
        }
        
        public double Luchtdoorlatendheid {
            get {
                return this.luchtdoorlatendheidField;
            }
            set {
                this.luchtdoorlatendheidField = value;
            }
        }
        
        public HoofdtypeVerwarmingstoestelEnumeration OpwekkertypeVerwarming {
            get {
                return this.opwekkertypeVerwarmingField;
            }
            set {
                this.opwekkertypeVerwarmingField = value;
            }
        }
        
        public DistributieMediumEnumeration DistributiemediumVerwarming {
            get {
                return this.distributiemediumVerwarmingField;
            }
            set {
                this.distributiemediumVerwarmingField = value;
            }
        }
        
        public TapwatertoesteltypeEnumeration OpwekkertypeTapwater {
            get {
                return this.opwekkertypeTapwaterField;
            }
            set {
                this.opwekkertypeTapwaterField = value;
            }
        }
        
        public bool DoucheWTWAanwezig {
            get {
                return this.doucheWTWAanwezigField;
            }
            set {
                this.doucheWTWAanwezigField = value;
            }
        }
        
        public bool KoelingAanwezig {
            get {
                return this.koelingAanwezigField;
            }
            set {
                this.koelingAanwezigField = value;
            }
        }
        
        public TypeKoeltoestelEnumeration OpwekkertypeKoeling {
            get {
                return this.opwekkertypeKoelingField;
            }
            set {
                this.opwekkertypeKoelingField = value;
            }
        }
        
        public DistributieMediumEnumeration DistributiemediumKoeling {
            get {
                return this.distributiemediumKoelingField;
            }
            set {
                this.distributiemediumKoelingField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DistributiemediumKoelingSpecified {
            get {
                return this.distributiemediumKoelingFieldSpecified;
            }
            set {
                this.distributiemediumKoelingFieldSpecified = value;
            }
        }
        
        public VentilatieHoofdtypeEnumeration VentilatieHoofdtype {
            get {
                return this.ventilatieHoofdtypeField;
            }
            set {
                this.ventilatieHoofdtypeField = value;
            }
        }
        
        public WTWTypeEnumeration TypeWTW {
            get {
                return this.typeWTWField;
            }
            set {
                this.typeWTWField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TypeWTWSpecified {
            get {
                return this.typeWTWFieldSpecified;
            }
            set {
                this.typeWTWFieldSpecified = value;
            }
        }
        
        public bool WisselstroomVentilator {
            get {
                return this.wisselstroomVentilatorField;
            }
            set {
                this.wisselstroomVentilatorField = value;
            }
        }
        
        public double GemiddeldvermogenVerlichting {
            get {
                return this.gemiddeldvermogenVerlichtingField;
            }
            set {
                this.gemiddeldvermogenVerlichtingField = value;
            }
        }
        
        public VerlichtingstechnologieEnumeration Verlichting {
            get {
                return this.verlichtingField;
            }
            set {
                this.verlichtingField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool VerlichtingSpecified {
            get {
                return this.verlichtingFieldSpecified;
            }
            set {
                this.verlichtingFieldSpecified = value;
            }
        }
        
        public BevochtigingEnumeration Bevochtiging {
            get {
                return this.bevochtigingField;
            }
            set {
                this.bevochtigingField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool BevochtigingSpecified {
            get {
                return this.bevochtigingFieldSpecified;
            }
            set {
                this.bevochtigingFieldSpecified = value;
            }
        }
        
        public double OppervlaktePV {
            get {
                return this.oppervlaktePVField;
            }
            set {
                this.oppervlaktePVField = value;
            }
        }
        
        public bool ZonneboilerAanwezig {
            get {
                return this.zonneboilerAanwezigField;
            }
            set {
                this.zonneboilerAanwezigField = value;
            }
        }
        
        public double WattpiekvermogenPV {
            get {
                return this.wattpiekvermogenPVField;
            }
            set {
                this.wattpiekvermogenPVField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1590.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nta.8800.export")]
    public class VerwarmingssystemenVerwarmingssysteem {
        
        private string omschrijvingField;
        
        private TypeVerwarmingEnumeration typeVerwarmingField;
        
        private VerwarmingssystemenVerwarmingssysteemOpwekker[] opwekkersField;
        
        private VerwarmingssystemenVerwarmingssysteemWarmtedistributie warmtedistributieField;
        
        private double aangeslotenOppervlakField;
        
        private string idField;
        
        public string Omschrijving {
            get {
                return this.omschrijvingField;
            }
            set {
                this.omschrijvingField = value;
            }
        }
        
        public TypeVerwarmingEnumeration TypeVerwarming {
            get {
                return this.typeVerwarmingField;
            }
            set {
                this.typeVerwarmingField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("Opwekker", IsNullable=false)]
        public VerwarmingssystemenVerwarmingssysteemOpwekker[] Opwekkers {
            get {
                return this.opwekkersField;
            }
            set {
                this.opwekkersField = value;
            }
        }
        
        public VerwarmingssystemenVerwarmingssysteemWarmtedistributie Warmtedistributie {
            get {
                return this.warmtedistributieField;
            }
            set {
                this.warmtedistributieField = value;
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
