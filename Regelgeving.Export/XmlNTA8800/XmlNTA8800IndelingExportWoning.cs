namespace Regelgeving.Export.XmlNTA8800 {
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1590.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nta.8800.export")]
    public class ZonneEnergiesystemenZonneEnergiesysteemPaneeltype {
        
        private string kwaliteitsverklaringField;
        
        private PaneeltypeEnum valueField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(DataType="nonNegativeInteger")]
        public string kwaliteitsverklaring {
            get {
                return this.kwaliteitsverklaringField;
            }
            set {
                this.kwaliteitsverklaringField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlTextAttribute()]
        public PaneeltypeEnum Value {
            get {
                return this.valueField;
            }
            set {
                this.valueField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1590.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nta.8800.export")]
    public class RekenzonesRekenzone {
        
        private string omschrijvingField;
        
        private bool woningbouwField;
        
        private double aantalWooneenhedenField;
        
        private RekenzonesRekenzoneGebruiksfunctie[] gebruiksfunctiesField;
        
        private RekenzonesRekenzoneVerwarming verwarmingField;
        
        private RekenzonesRekenzoneTapwatersysteemInZone[] tapwaterField;
        
        private RekenzonesRekenzoneTransmissie transmissieField;
        
        private RekenzonesRekenzoneThermischeCapaciteit thermischeCapaciteitField;
        
        private RekenzonesRekenzoneVerlichting verlichtingField;
        
        private RekenzonesRekenzoneVentilatie ventilatieField;
        
        private RekenzonesRekenzoneKoeling koelingField;
        
        private RekenzonesRekenzoneBevochtiging bevochtigingField;
        
        /// <remarks/>
        public string Omschrijving {
            get {
                return this.omschrijvingField;
            }
            set {
                this.omschrijvingField = value;
            }
        }
        
        /// <remarks/>
        public bool Woningbouw {
            get {
                return this.woningbouwField;
            }
            set {
                this.woningbouwField = value;
            }
        }
        
        /// <remarks/>
        public double AantalWooneenheden {
            get {
                return this.aantalWooneenhedenField;
            }
            set {
                this.aantalWooneenhedenField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("Gebruiksfunctie", IsNullable=false)]
        public RekenzonesRekenzoneGebruiksfunctie[] Gebruiksfuncties {
            get {
                return this.gebruiksfunctiesField;
            }
            set {
                this.gebruiksfunctiesField = value;
            }
        }
        
        /// <remarks/>
        public RekenzonesRekenzoneVerwarming Verwarming {
            get {
                return this.verwarmingField;
            }
            set {
                this.verwarmingField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("TapwatersysteemInZone", IsNullable=false)]
        public RekenzonesRekenzoneTapwatersysteemInZone[] Tapwater {
            get {
                return this.tapwaterField;
            }
            set {
                this.tapwaterField = value;
            }
        }
        
        /// <remarks/>
        public RekenzonesRekenzoneTransmissie Transmissie {
            get {
                return this.transmissieField;
            }
            set {
                this.transmissieField = value;
            }
        }
        
        /// <remarks/>
        public RekenzonesRekenzoneThermischeCapaciteit ThermischeCapaciteit {
            get {
                return this.thermischeCapaciteitField;
            }
            set {
                this.thermischeCapaciteitField = value;
            }
        }
        
        /// <remarks/>
        public RekenzonesRekenzoneVerlichting Verlichting {
            get {
                return this.verlichtingField;
            }
            set {
                this.verlichtingField = value;
            }
        }
        
        /// <remarks/>
        public RekenzonesRekenzoneVentilatie Ventilatie {
            get {
                return this.ventilatieField;
            }
            set {
                this.ventilatieField = value;
            }
        }
        
        /// <remarks/>
        public RekenzonesRekenzoneKoeling Koeling {
            get {
                return this.koelingField;
            }
            set {
                this.koelingField = value;
            }
        }
        
        /// <remarks/>
        public RekenzonesRekenzoneBevochtiging Bevochtiging {
            get {
                return this.bevochtigingField;
            }
            set {
                this.bevochtigingField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1590.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nta.8800.export")]
    public class RekenzonesRekenzoneGebruiksfunctie {
        
        private double gebruiksoppervlakteField;
        
        private Reference[] aangewezenGebruiksfunctieField;
        
        private GebruiksfunctieEnumeration typeField;
        
        private uint idField;
        
        private bool idFieldSpecified;
        
        /// <remarks/>
        public double Gebruiksoppervlakte {
            get {
                return this.gebruiksoppervlakteField;
            }
            set {
                this.gebruiksoppervlakteField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("AangewezenGebruiksfunctie")]
        public Reference[] AangewezenGebruiksfunctie {
            get {
                return this.aangewezenGebruiksfunctieField;
            }
            set {
                this.aangewezenGebruiksfunctieField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public GebruiksfunctieEnumeration type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool idSpecified {
            get {
                return this.idFieldSpecified;
            }
            set {
                this.idFieldSpecified = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1590.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nta.8800.export")]
    public class RekenzonesRekenzoneVerwarming {
        
        private Reference verwarmingssysteemField;
        
        private WarmteKoudeTransportEnumeration warmtetransportField;
        
        private bool lBKVoorVerwInGebruikField;
        
        private bool maaktGebruikVanHoofdCircPompField;
        
        private bool maaktGebruikVanAanvCircPompField;
        
        private RekenzonesRekenzoneVerwarmingWarmteafgiftesysteem[] warmteafgiftesystemenField;
        
        /// <remarks/>
        public Reference Verwarmingssysteem {
            get {
                return this.verwarmingssysteemField;
            }
            set {
                this.verwarmingssysteemField = value;
            }
        }
        
        /// <remarks/>
        public WarmteKoudeTransportEnumeration Warmtetransport {
            get {
                return this.warmtetransportField;
            }
            set {
                this.warmtetransportField = value;
            }
        }
        
        /// <remarks/>
        public bool LBKVoorVerwInGebruik {
            get {
                return this.lBKVoorVerwInGebruikField;
            }
            set {
                this.lBKVoorVerwInGebruikField = value;
            }
        }
        
        /// <remarks/>
        public bool MaaktGebruikVanHoofdCircPomp {
            get {
                return this.maaktGebruikVanHoofdCircPompField;
            }
            set {
                this.maaktGebruikVanHoofdCircPompField = value;
            }
        }
        
        /// <remarks/>
        public bool MaaktGebruikVanAanvCircPomp {
            get {
                return this.maaktGebruikVanAanvCircPompField;
            }
            set {
                this.maaktGebruikVanAanvCircPompField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("Warmteafgiftesysteem", IsNullable=false)]
        public RekenzonesRekenzoneVerwarmingWarmteafgiftesysteem[] Warmteafgiftesystemen {
            get {
                return this.warmteafgiftesystemenField;
            }
            set {
                this.warmteafgiftesystemenField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1590.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nta.8800.export")]
    public class RekenzonesRekenzoneVerwarmingWarmteafgiftesysteem {
        
        private RekenzonesRekenzoneVerwarmingWarmteafgiftesysteemType typeField;
        
        private bool hogerDan4mField;
        
        private string aantalAfgiftesystemenField;
        
        private RekenzonesRekenzoneVerwarmingWarmteafgiftesysteemAfgifteregeling afgifteregelingField;
        
        /// <remarks/>
        public RekenzonesRekenzoneVerwarmingWarmteafgiftesysteemType Type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
            }
        }
        
        /// <remarks/>
        public bool HogerDan4m {
            get {
                return this.hogerDan4mField;
            }
            set {
                this.hogerDan4mField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="positiveInteger")]
        public string AantalAfgiftesystemen {
            get {
                return this.aantalAfgiftesystemenField;
            }
            set {
                this.aantalAfgiftesystemenField = value;
            }
        }
        
        /// <remarks/>
        public RekenzonesRekenzoneVerwarmingWarmteafgiftesysteemAfgifteregeling Afgifteregeling {
            get {
                return this.afgifteregelingField;
            }
            set {
                this.afgifteregelingField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1590.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nta.8800.export")]
    public class RekenzonesRekenzoneVerwarmingWarmteafgiftesysteemType {

        private ProjectgegevensBerekeningKoudebruggenDetailniveau detailniveauField;

        private string kwaliteitsverklaringField;

        private WarmteafgiftesysteemtypeEnumeration valueField;

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ProjectgegevensBerekeningKoudebruggenDetailniveau detailniveau {
            get {
                return this.detailniveauField;
            }
            set {
                this.detailniveauField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(DataType="positiveInteger")]
        public string kwaliteitsverklaring {
            get {
                return this.kwaliteitsverklaringField;
            }
            set {
                this.kwaliteitsverklaringField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlTextAttribute()]
        public WarmteafgiftesysteemtypeEnumeration Value {
            get {
                return this.valueField;
            }
            set {
                this.valueField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1590.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nta.8800.export")]
    public class RekenzonesRekenzoneVerwarmingWarmteafgiftesysteemAfgifteregeling {

        private ProjectgegevensBerekeningKoudebruggenDetailniveau detailniveauField;

        private string kwaliteitsverklaringField;

        private WarmteafgifteregelingtypeEnumeration valueField;

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ProjectgegevensBerekeningKoudebruggenDetailniveau detailniveau {
            get {
                return this.detailniveauField;
            }
            set {
                this.detailniveauField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(DataType="positiveInteger")]
        public string kwaliteitsverklaring {
            get {
                return this.kwaliteitsverklaringField;
            }
            set {
                this.kwaliteitsverklaringField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlTextAttribute()]
        public WarmteafgifteregelingtypeEnumeration Value {
            get {
                return this.valueField;
            }
            set {
                this.valueField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1590.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nta.8800.export")]
    public class RekenzonesRekenzoneTapwatersysteemInZone {
        
        private Reference tapwatersysteemField;
        
        private double agZoneField;
        
        /// <remarks/>
        public Reference Tapwatersysteem {
            get {
                return this.tapwatersysteemField;
            }
            set {
                this.tapwatersysteemField = value;
            }
        }
        
        /// <remarks/>
        public double AgZone {
            get {
                return this.agZoneField;
            }
            set {
                this.agZoneField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1590.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nta.8800.export")]
    public class RekenzonesRekenzoneTransmissie {
        
        private double totaaloppervlakteField;
        
        private ConstructiedelenConstructiedeel[] constructiedelenField;
        
        private KoudebruggenKoudebrug[] koudebruggenField;
        
        /// <remarks/>
        public double Totaaloppervlakte {
            get {
                return this.totaaloppervlakteField;
            }
            set {
                this.totaaloppervlakteField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("Constructiedeel", IsNullable=false)]
        public ConstructiedelenConstructiedeel[] Constructiedelen {
            get {
                return this.constructiedelenField;
            }
            set {
                this.constructiedelenField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("Koudebrug", IsNullable=false)]
        public KoudebruggenKoudebrug[] Koudebruggen {
            get {
                return this.koudebruggenField;
            }
            set {
                this.koudebruggenField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1590.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nta.8800.export")]
    public class ConstructiedelenConstructiedeel {
        
        private string omschrijvingField;
        
        private BegrenzingEnumeration begrenzingField;
        
        private Reference itemField;
        
        private ItemChoiceType1 itemElementNameField;
        
        private string hellingshoekField;
        
        private OrientatieEnumeration orientatieField;
        
        private double oppervlakteField;
        
        private VlaktypeEnumeration vlaktypeField;
        
        private object item1Field;
        
        private Belemmeringen belemmeringenField;
        
        private uint idField;
        
        private bool idFieldSpecified;

        private ProjectgegevensBerekeningKoudebruggenDetailniveau detailniveauField;

        private string kwaliteitsverklaringField;

        /// <remarks/>
        public string Omschrijving {
            get {
                return this.omschrijvingField;
            }
            set {
                this.omschrijvingField = value;
            }
        }
        
        /// <remarks/>
        public BegrenzingEnumeration Begrenzing {
            get {
                return this.begrenzingField;
            }
            set {
                this.begrenzingField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("GekoppeldeVloer", typeof(Reference))]
        [System.Xml.Serialization.XmlElementAttribute("GrenstAanAORuimte", typeof(Reference))]
        [System.Xml.Serialization.XmlElementAttribute("GrenstAanAOSerre", typeof(Reference))]
        [System.Xml.Serialization.XmlElementAttribute("GrenstAanRekenzone", typeof(Reference))]
        [System.Xml.Serialization.XmlChoiceIdentifierAttribute("ItemElementName")]
        public Reference Item {
            get {
                return this.itemField;
            }
            set {
                this.itemField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public ItemChoiceType1 ItemElementName {
            get {
                return this.itemElementNameField;
            }
            set {
                this.itemElementNameField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="integer")]
        public string Hellingshoek {
            get {
                return this.hellingshoekField;
            }
            set {
                this.hellingshoekField = value;
            }
        }
        
        /// <remarks/>
        public OrientatieEnumeration Orientatie {
            get {
                return this.orientatieField;
            }
            set {
                this.orientatieField = value;
            }
        }
        
        /// <remarks/>
        public double Oppervlakte {
            get {
                return this.oppervlakteField;
            }
            set {
                this.oppervlakteField = value;
            }
        }
        
        /// <remarks/>
        public VlaktypeEnumeration Vlaktype {
            get {
                return this.vlaktypeField;
            }
            set {
                this.vlaktypeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Deur", typeof(ConstructiedelenConstructiedeelDeur))]
        [System.Xml.Serialization.XmlElementAttribute("Dicht", typeof(ConstructiedelenConstructiedeelDicht))]
        [System.Xml.Serialization.XmlElementAttribute("Paneel", typeof(ConstructiedelenConstructiedeelPaneel))]
        [System.Xml.Serialization.XmlElementAttribute("Raam", typeof(ConstructiedelenConstructiedeelRaam))]
        [System.Xml.Serialization.XmlElementAttribute("Vloer", typeof(ConstructiedelenConstructiedeelVloer))]
        public object Item1 {
            get {
                return this.item1Field;
            }
            set {
                this.item1Field = value;
            }
        }
        
        /// <remarks/>
        public Belemmeringen Belemmeringen {
            get {
                return this.belemmeringenField;
            }
            set {
                this.belemmeringenField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool idSpecified {
            get {
                return this.idFieldSpecified;
            }
            set {
                this.idFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ProjectgegevensBerekeningKoudebruggenDetailniveau detailniveau {
            get {
                return this.detailniveauField;
            }
            set {
                this.detailniveauField = value;
            }
        }
        
        /// <remarks/>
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
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1590.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nta.8800.export")]
    public class ConstructiedelenConstructiedeelDeur {
        
        private double uField;
        
        private bool isolatieAanwezigField;
        
        private bool isolatieAanwezigFieldSpecified;
        
        /// <remarks/>
        public double U {
            get {
                return this.uField;
            }
            set {
                this.uField = value;
            }
        }
        
        /// <remarks/>
        public bool IsolatieAanwezig {
            get {
                return this.isolatieAanwezigField;
            }
            set {
                this.isolatieAanwezigField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IsolatieAanwezigSpecified {
            get {
                return this.isolatieAanwezigFieldSpecified;
            }
            set {
                this.isolatieAanwezigFieldSpecified = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1590.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nta.8800.export")]
    public class ConstructiedelenConstructiedeelDicht {
        
        private double rcField;
        
        private string isolatiedikteField;
        
        private double dikteRietpakketField;
        
        private bool dikteRietpakketFieldSpecified;
        
        /// <remarks/>
        public double Rc {
            get {
                return this.rcField;
            }
            set {
                this.rcField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="nonNegativeInteger")]
        public string Isolatiedikte {
            get {
                return this.isolatiedikteField;
            }
            set {
                this.isolatiedikteField = value;
            }
        }
        
        /// <remarks/>
        public double DikteRietpakket {
            get {
                return this.dikteRietpakketField;
            }
            set {
                this.dikteRietpakketField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DikteRietpakketSpecified {
            get {
                return this.dikteRietpakketFieldSpecified;
            }
            set {
                this.dikteRietpakketFieldSpecified = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1590.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nta.8800.export")]
    public class ConstructiedelenConstructiedeelPaneel {
        
        private double uField;
        
        private KozijnmateriaalEnum kozijnmateriaalField;
        
        private bool kozijnmateriaalFieldSpecified;
        
        private string isolatiedikteField;
        
        /// <remarks/>
        public double U {
            get {
                return this.uField;
            }
            set {
                this.uField = value;
            }
        }
        
        /// <remarks/>
        public KozijnmateriaalEnum Kozijnmateriaal {
            get {
                return this.kozijnmateriaalField;
            }
            set {
                this.kozijnmateriaalField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool KozijnmateriaalSpecified {
            get {
                return this.kozijnmateriaalFieldSpecified;
            }
            set {
                this.kozijnmateriaalFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="nonNegativeInteger")]
        public string Isolatiedikte {
            get {
                return this.isolatiedikteField;
            }
            set {
                this.isolatiedikteField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1590.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nta.8800.export")]
    public class ConstructiedelenConstructiedeelRaam {
        
        private double uField;
        
        private double gField;
        
        private GlastypeEnum beglazingField;
        
        private bool beglazingFieldSpecified;
        
        private KozijnmateriaalEnum kozijnmateriaalField;

        private bool kozijnmateriaalFieldSpecified;

        private ZonweringEnumeration zonweringField;
        
        private bool zonweringFieldSpecified;
        
        private bool zonweringAutomatischField;
        
        private bool zonweringAutomatischFieldSpecified;
        
        private RuimtegebruikEnumeration ruimtegebruikField;
        
        private bool ruimtegebruikFieldSpecified;
        
        /// <remarks/>
        public double U {
            get {
                return this.uField;
            }
            set {
                this.uField = value;
            }
        }
        
        /// <remarks/>
        public double g {
            get {
                return this.gField;
            }
            set {
                this.gField = value;
            }
        }
        
        /// <remarks/>
        public GlastypeEnum Beglazing {
            get {
                return this.beglazingField;
            }
            set {
                this.beglazingField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool BeglazingSpecified {
            get {
                return this.beglazingFieldSpecified;
            }
            set {
                this.beglazingFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public KozijnmateriaalEnum Kozijnmateriaal {
            get {
                return this.kozijnmateriaalField;
            }
            set {
                this.kozijnmateriaalField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool KozijnmateriaalSpecified {
            get {
                return this.kozijnmateriaalFieldSpecified;
            }
            set {
                this.kozijnmateriaalFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public ZonweringEnumeration Zonwering {
            get {
                return this.zonweringField;
            }
            set {
                this.zonweringField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ZonweringSpecified {
            get {
                return this.zonweringFieldSpecified;
            }
            set {
                this.zonweringFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public bool ZonweringAutomatisch {
            get {
                return this.zonweringAutomatischField;
            }
            set {
                this.zonweringAutomatischField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ZonweringAutomatischSpecified {
            get {
                return this.zonweringAutomatischFieldSpecified;
            }
            set {
                this.zonweringAutomatischFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public RuimtegebruikEnumeration Ruimtegebruik {
            get {
                return this.ruimtegebruikField;
            }
            set {
                this.ruimtegebruikField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool RuimtegebruikSpecified {
            get {
                return this.ruimtegebruikFieldSpecified;
            }
            set {
                this.ruimtegebruikFieldSpecified = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1590.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nta.8800.export")]
    public class ConstructiedelenConstructiedeelVloer {
        
        private double rcField;
        
        private double perimeterField;
        
        private bool onderMaaiveldField;
        
        private string isolatiedikteField;
        
        private bool reflecterendeFolieField;
        
        private bool reflecterendeFolieFieldSpecified;
        
        /// <remarks/>
        public double Rc {
            get {
                return this.rcField;
            }
            set {
                this.rcField = value;
            }
        }
        
        /// <remarks/>
        public double Perimeter {
            get {
                return this.perimeterField;
            }
            set {
                this.perimeterField = value;
            }
        }
        
        /// <remarks/>
        public bool OnderMaaiveld {
            get {
                return this.onderMaaiveldField;
            }
            set {
                this.onderMaaiveldField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="nonNegativeInteger")]
        public string Isolatiedikte {
            get {
                return this.isolatiedikteField;
            }
            set {
                this.isolatiedikteField = value;
            }
        }
        
        /// <remarks/>
        public bool ReflecterendeFolie {
            get {
                return this.reflecterendeFolieField;
            }
            set {
                this.reflecterendeFolieField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ReflecterendeFolieSpecified {
            get {
                return this.reflecterendeFolieFieldSpecified;
            }
            set {
                this.reflecterendeFolieFieldSpecified = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1590.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nta.8800.export")]
    public class KoudebruggenKoudebrug {
        
        private string omschrijvingField;
        
        private double lengteField;
        
        private double lineaireWarmtedoorgangscoefficientField;
        
        /// <remarks/>
        public string Omschrijving {
            get {
                return this.omschrijvingField;
            }
            set {
                this.omschrijvingField = value;
            }
        }
        
        /// <remarks/>
        public double Lengte {
            get {
                return this.lengteField;
            }
            set {
                this.lengteField = value;
            }
        }
        
        /// <remarks/>
        public double LineaireWarmtedoorgangscoefficient {
            get {
                return this.lineaireWarmtedoorgangscoefficientField;
            }
            set {
                this.lineaireWarmtedoorgangscoefficientField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1590.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nta.8800.export")]
    public class RekenzonesRekenzoneThermischeCapaciteit {
        
        private BouwwijzeEnumeration bouwwijzeField;
        
        private MassaVloerConstructieEnumeration massaVloerConstructieField;
        
        private bool geslotenPlafondField;
        
        private bool cmForfaitairField;
        
        private double cmField;
        
        /// <remarks/>
        public BouwwijzeEnumeration Bouwwijze {
            get {
                return this.bouwwijzeField;
            }
            set {
                this.bouwwijzeField = value;
            }
        }
        
        /// <remarks/>
        public MassaVloerConstructieEnumeration MassaVloerConstructie {
            get {
                return this.massaVloerConstructieField;
            }
            set {
                this.massaVloerConstructieField = value;
            }
        }
        
        /// <remarks/>
        public bool GeslotenPlafond {
            get {
                return this.geslotenPlafondField;
            }
            set {
                this.geslotenPlafondField = value;
            }
        }
        
        /// <remarks/>
        public bool CmForfaitair {
            get {
                return this.cmForfaitairField;
            }
            set {
                this.cmForfaitairField = value;
            }
        }
        
        /// <remarks/>
        public double Cm {
            get {
                return this.cmField;
            }
            set {
                this.cmField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1590.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nta.8800.export")]
    public class RekenzonesRekenzoneVerlichting {
        
        private RekenzonesRekenzoneVerlichtingVerlichtingszone[] verlichtingszoneField;
        
        private ProjectgegevensBerekeningKoudebruggenDetailniveau detailniveauField;
        
        private string kwaliteitsverklaringField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Verlichtingszone")]
        public RekenzonesRekenzoneVerlichtingVerlichtingszone[] Verlichtingszone {
            get {
                return this.verlichtingszoneField;
            }
            set {
                this.verlichtingszoneField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ProjectgegevensBerekeningKoudebruggenDetailniveau detailniveau {
            get {
                return this.detailniveauField;
            }
            set {
                this.detailniveauField = value;
            }
        }
        
        /// <remarks/>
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
