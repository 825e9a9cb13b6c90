namespace Regelgeving.Export.GeneriekeXML42 {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:nl.nta.8800.export")]
    public class Reference {
        
        private uint refField;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint @ref {
            get {
                return this.refField;
            }
            set {
                this.refField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:nl.nta.8800.export")]
    public class OptionalReference {
        
        private uint refField;
        
        private bool refFieldSpecified;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint @ref {
            get {
                return this.refField;
            }
            set {
                this.refField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool refSpecified {
            get {
                return this.refFieldSpecified;
            }
            set {
                this.refFieldSpecified = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:nl.nta.8800.export")]
    public class Zijbelemmering {
        
        private double diepteField;
        
        private double afstandField;
        
        private double hoogteField;
        
        public double Diepte {
            get {
                return this.diepteField;
            }
            set {
                this.diepteField = value;
            }
        }
        
        public double Afstand {
            get {
                return this.afstandField;
            }
            set {
                this.afstandField = value;
            }
        }
        
        public double Hoogte {
            get {
                return this.hoogteField;
            }
            set {
                this.hoogteField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nta.8800.export")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="urn:nl.nta.8800.export", IsNullable=false)]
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
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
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
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nta.8800.export")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="urn:nl.nta.8800.export", IsNullable=false)]
    public class Projectgegevens {
        
        private string omschrijvingField;
        
        private string datumField;
        
        private string wijzigingsdatumField;
        
        private bool nieuwbouwField;
        
        private ProjectgegevensAdres adresField;
        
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
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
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
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nta.8800.export")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="urn:nl.nta.8800.export", IsNullable=false)]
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
        
        private double gebouwhoogteField;
        
        private VerticaleLeidingenEnumeration verticaleLeidingenField;
        
        private HoofdtypeVerwarmingstoestelEnumeration opwekkertypeVerwarmingField;
        
        private bool verwarmingCollectiefField;
        
        private WarmtedistributieEnumeration distributiemediumVerwarmingField;
        
        private TapwatertoesteltypeEnumeration opwekkertypeTapwaterField;
        
        private bool tapwaterCollectiefField;
        
        private bool doucheWTWAanwezigField;
        
        private bool koelingAanwezigField;
        
        private TypeKoeltoestelEnumeration opwekkertypeKoelingField;
        
        private bool opwekkertypeKoelingFieldSpecified;
        
        private KoeldistributieMediumEnumeration distributiemediumKoelingField;
        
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
        
        public double Gebouwhoogte {
            get {
                return this.gebouwhoogteField;
            }
            set {
                this.gebouwhoogteField = value;
            }
        }
        
        public VerticaleLeidingenEnumeration VerticaleLeidingen {
            get {
                return this.verticaleLeidingenField;
            }
            set {
                this.verticaleLeidingenField = value;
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
        
        public bool VerwarmingCollectief {
            get {
                return this.verwarmingCollectiefField;
            }
            set {
                this.verwarmingCollectiefField = value;
            }
        }
        
        public WarmtedistributieEnumeration DistributiemediumVerwarming {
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
        
        public bool TapwaterCollectief {
            get {
                return this.tapwaterCollectiefField;
            }
            set {
                this.tapwaterCollectiefField = value;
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
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool OpwekkertypeKoelingSpecified {
            get {
                return this.opwekkertypeKoelingFieldSpecified;
            }
            set {
                this.opwekkertypeKoelingFieldSpecified = value;
            }
        }
        
        public KoeldistributieMediumEnumeration DistributiemediumKoeling {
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
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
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
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nta.8800.export")]
    public class VerwarmingssystemenVerwarmingssysteemOpwekker {
        
        private string omschrijvingField;
        
        private EnergiedragerEnumeration energiedragerField;
        
        private bool isPreferentField;
        
        private VerwarmingssystemenVerwarmingssysteemOpwekkerHoofdtypeVerwarmingstoestel hoofdtypeVerwarmingstoestelField;
        
        private double vermogenOpwekkerField;
        
        private string volgordeSchakelingField;
        
        private string ontwerpwatertemperatuurField;
        
        private bool plaatsBinnenThermischeZoneField;
        
        private bool waakvlamField;
        
        private bool waakvlamFieldSpecified;
        
        private BronWarmtepompEnumeration bronWarmtepompField;
        
        private bool bronWarmtepompFieldSpecified;
        
        private string ontwerpwatertemperatuurWarmtepompField;
        
        private string opwekkingsrendementField;
        
        private string idField;
        
        public string Omschrijving {
            get {
                return this.omschrijvingField;
            }
            set {
                this.omschrijvingField = value;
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
        
        public bool IsPreferent {
            get {
                return this.isPreferentField;
            }
            set {
                this.isPreferentField = value;
            }
        }
        
        public VerwarmingssystemenVerwarmingssysteemOpwekkerHoofdtypeVerwarmingstoestel HoofdtypeVerwarmingstoestel {
            get {
                return this.hoofdtypeVerwarmingstoestelField;
            }
            set {
                this.hoofdtypeVerwarmingstoestelField = value;
            }
        }
        
        public double VermogenOpwekker {
            get {
                return this.vermogenOpwekkerField;
            }
            set {
                this.vermogenOpwekkerField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="positiveInteger")]
        public string VolgordeSchakeling {
            get {
                return this.volgordeSchakelingField;
            }
            set {
                this.volgordeSchakelingField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="integer")]
        public string Ontwerpwatertemperatuur {
            get {
                return this.ontwerpwatertemperatuurField;
            }
            set {
                this.ontwerpwatertemperatuurField = value;
            }
        }
        
        public bool PlaatsBinnenThermischeZone {
            get {
                return this.plaatsBinnenThermischeZoneField;
            }
            set {
                this.plaatsBinnenThermischeZoneField = value;
            }
        }
        
        public bool Waakvlam {
            get {
                return this.waakvlamField;
            }
            set {
                this.waakvlamField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool WaakvlamSpecified {
            get {
                return this.waakvlamFieldSpecified;
            }
            set {
                this.waakvlamFieldSpecified = value;
            }
        }
        
        public BronWarmtepompEnumeration BronWarmtepomp {
            get {
                return this.bronWarmtepompField;
            }
            set {
                this.bronWarmtepompField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool BronWarmtepompSpecified {
            get {
                return this.bronWarmtepompFieldSpecified;
            }
            set {
                this.bronWarmtepompFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="integer")]
        public string OntwerpwatertemperatuurWarmtepomp {
            get {
                return this.ontwerpwatertemperatuurWarmtepompField;
            }
            set {
                this.ontwerpwatertemperatuurWarmtepompField = value;
            }
        }
        
        public string Opwekkingsrendement {
            get {
                return this.opwekkingsrendementField;
            }
            set {
                this.opwekkingsrendementField = value;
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

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nta.8800.export")]
    public class VerwarmingssystemenVerwarmingssysteemOpwekkerHoofdtypeVerwarmingstoestel {
        
        private string kwaliteitsverklaringField;
        
        private HoofdtypeVerwarmingstoestelEnumeration valueField;
        
        [System.Xml.Serialization.XmlAttributeAttribute(DataType="positiveInteger")]
        public string kwaliteitsverklaring {
            get {
                return this.kwaliteitsverklaringField;
            }
            set {
                this.kwaliteitsverklaringField = value;
            }
        }
        
        [System.Xml.Serialization.XmlTextAttribute()]
        public HoofdtypeVerwarmingstoestelEnumeration Value {
            get {
                return this.valueField;
            }
            set {
                this.valueField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nta.8800.export")]
    public class VerwarmingssystemenVerwarmingssysteemWarmtedistributie {
        
        private WarmtedistributieEnumeration distributieMediumField;
        
        private WarmtedistributieIngeregeldEnumeration distributiesysteemIngeregeldField;
        
        private bool warmtemeterAanwezigField;
        
        private bool warmtemeterAanwezigFieldSpecified;
        
        private double leidinglengteField;
        
        private LeidingisolatieEnumeration leidingisolatieField;
        
        private bool leidingenInOnverwarmdeRuimteField;
        
        private bool ingebedInConstructieField;
        
        private string kwaliteitsverklaringField;
        
        public WarmtedistributieEnumeration DistributieMedium {
            get {
                return this.distributieMediumField;
            }
            set {
                this.distributieMediumField = value;
            }
        }
        
        public WarmtedistributieIngeregeldEnumeration DistributiesysteemIngeregeld {
            get {
                return this.distributiesysteemIngeregeldField;
            }
            set {
                this.distributiesysteemIngeregeldField = value;
            }
        }
        
        public bool WarmtemeterAanwezig {
            get {
                return this.warmtemeterAanwezigField;
            }
            set {
                this.warmtemeterAanwezigField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool WarmtemeterAanwezigSpecified {
            get {
                return this.warmtemeterAanwezigFieldSpecified;
            }
            set {
                this.warmtemeterAanwezigFieldSpecified = value;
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
        
        public LeidingisolatieEnumeration Leidingisolatie {
            get {
                return this.leidingisolatieField;
            }
            set {
                this.leidingisolatieField = value;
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
