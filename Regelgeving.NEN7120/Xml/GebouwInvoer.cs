/*
 * Declares the XmlSerializer classes and enums for the input part of the NEN 7120 export. This
 * covers a building with its project data and its arrays of calculation zones and of heating, tap
 * water, ventilation, cooling, humidification and solar systems. Most classes are plain property
 * bags that the serializer walks from Gebouw.Invoer downwards, and enums without XmlEnum names are
 * written with their member names as text. Optional value fields use ignored Specified flags.
 * Three choice lists pair an object array with an array of IncludeInSchema false enums that names
 * each item's element, so the two arrays must stay the same length and in step.
 */
namespace Regelgeving.NEN7120.Xml {
    using System.Xml.Serialization;

    // the input part of the export schema, with the members that the EP-online export (XmlExport*.cs) fills
    public partial class Gebouw {
        /// <summary>
        /// The enum has the single member gebruik_ingevoerde_gegevens, so this element, named
        /// BronGebouwgegevens after the property, always carries that text.
        /// </summary>
        public BronGebouwgevensEnumeration BronGebouwgegevens { get; set; }
        /// <summary>
        /// A null Invoer leaves out the whole input element.
        /// </summary>
        public GebouwInvoer Invoer { get; set; }
    }

    [XmlType(Namespace="urn:nl.nen.7120.export")]
    public enum BronGebouwgevensEnumeration {
        gebruik_ingevoerde_gegevens,
    }

    [XmlType(Namespace="urn:nl.nen.7120.export")]
    public enum BerekeningstypeEnumeration {
        Detail,
    }

    [XmlType(AnonymousType=true, Namespace="urn:nl.nen.7120.export")]
    public partial class GebouwInvoer {
        public Projectgegevens Projectgegevens { get; set; }
        /// <summary>
        /// Written as a Rekenzones element that wraps one Rekenzone per entry; a null array omits
        /// the wrapper, an empty one writes it with no children, and IsNullable false keeps null
        /// entries from being written as nil elements.
        /// </summary>
        [XmlArrayItem("Rekenzone", IsNullable=false)] public RekenzonesRekenzone[] Rekenzones { get; set; }
        public OnverwarmdeRuimten OnverwarmdeRuimten { get; set; }
        /// <summary>
        /// The system arrays use the same wrapper pattern, each with its own item element name.
        /// </summary>
        [XmlArrayItem("Verwarmingssysteem", IsNullable=false)] public VerwarmingssystemenVerwarmingssysteem[] Verwarmingssystemen { get; set; }
        [XmlArrayItem("Tapwatersysteem", IsNullable=false)] public TapwatersystemenTapwatersysteem[] Tapwatersystemen { get; set; }
        [XmlArrayItem("Ventilatiesysteem", IsNullable=false)] public VentilatiesystemenVentilatiesysteem[] Ventilatiesystemen { get; set; }
        [XmlArrayItem("Koelsysteem", IsNullable=false)] public KoelsystemenKoelsysteem[] Koelsystemen { get; set; }
        [XmlArrayItem("Bevochtigingssysteem", IsNullable=false)] public BevochtigingssystemenBevochtigingssysteem[] Bevochtigingssystemen { get; set; }
        [XmlArrayItem("ZonneEnergiesysteem", IsNullable=false)] public ZonneEnergiesystemenZonneEnergiesysteem[] ZonneEnergiesystemen { get; set; }
        [XmlArrayItem("Gelijkwaardigheidsverklaring", IsNullable=false)] public object[] Gelijkwaardigheidsverklaringen { get; set; }
    }

    [XmlType(AnonymousType=true, Namespace="urn:nl.nen.7120.export")]
    public partial class Projectgegevens {
        /// <summary>
        /// Text fields are omitted when null and written as given otherwise; Datum and
        /// Wijzigingsdatum are strings too, so their date format is up to the caller.
        /// </summary>
        public string Opdrachtgever { get; set; }
        public string Architect { get; set; }
        public string Werknummer { get; set; }
        public string Datum { get; set; }
        public string Wijzigingsdatum { get; set; }
        public string Omschrijving { get; set; }
        public string Projectinformatie { get; set; }
        /// <summary>
        /// Berekeningstype has only Detail, which is also the enum's default value 0, so it writes
        /// Detail even when never set.
        /// </summary>
        public BerekeningstypeEnumeration Berekeningstype { get; set; }
        /// <summary>
        /// The bool fields have no Specified flags and are always written, as false when unset.
        /// </summary>
        public bool Nieuwbouw { get; set; }
        public string Adres { get; set; }
        public string Huisnr { get; set; }
        public string Postcode { get; set; }
        public string Plaatsnaam { get; set; }
        public string Volgnr { get; set; }
        /// <summary>
        /// Bouwjaar is a ushort, so years from 0 to 65535 fit and an unset year writes 0.
        /// </summary>
        public ushort Bouwjaar { get; set; }
        public string OverigeGebouwGegevens { get; set; }
        public bool KoudebruggenForfaitair { get; set; }
        public bool VentilatorenForfaitair { get; set; }
        public bool VerlichtingForfaitair { get; set; }
    }

    /// <summary>
    /// Values reach the XML through the Type wrapper's XmlText; the first member, Convector, is
    /// what an unset Value writes.
    /// </summary>
    [XmlType(Namespace="urn:nl.nen.7120.export")]
    public enum WarmteafgiftesysteemtypeEnumeration {
        Convector,
        Geen_warmteafgifte,
        Hoge_de,
        InfraroodMetVentilatie,
        Infrarood_verwarming,
        Radiator,
        Vloeroppervlakteverwarming,
        Wandoppervlakteverwarming,
    }

    /// <summary>
    /// Onbekend comes first, so a Type left at its default writes Onbekend.
    /// </summary>
    [XmlType(Namespace="urn:nl.nen.7120.export")]
    public enum BelemmeringEnumeration {
        Onbekend,
        Vrije_hemel,
        Diepe_straat,
        Matige_straat,
        Straat_met_uitbouw,
        Brede_galerij,
        Smalle_galerij,
    }

    /// <summary>
    /// Written as the member names, so BchBehetgVochtigheid appears in the XML exactly like that; a
    /// Ventilator without a set regulation writes BchBehetgBezetting.
    /// </summary>
    [XmlType(Namespace="urn:nl.nen.7120.export")]
    public enum VentilatorregelingEnumeration {
        BchBehetgBezetting,
        BchBehetgHandbediening,
        BchBehetgTijdonafhankelijk,
        BchBehetgVochtigheid,
        NietBchBehOV,
        NietBchBehVochtigheid,
    }

    /// <summary>
    /// Serves the Type of a combustion appliance in a ventilation system; Centrale is its default.
    /// </summary>
    [XmlType(Namespace="urn:nl.nen.7120.export")]
    public enum VerbrandingstoesteltypeEnumeration {
        Centrale,
        DubbelwandigeKachelHaard,
        EnkelwandigeKachelHaard,
        Geiser,
        GeslotenVerbrandingstoestel,
        InbouwkookplaatGasfornuis,
        OpenLuchtspecie,
        OpenLuchtstralingstoestel,
        Stooktoestel,
        TafelkookplaatGasfornuis,
    }

    /// <summary>
    /// The long appliance names are the XML texts themselves, so any rename changes what the export
    /// writes.
    /// </summary>
    [XmlType(Namespace="urn:nl.nen.7120.export")]
    public enum TapwatertoesteltypeEnumeration {
        ToestelAardgasboilervoorraadvatlokaleverwarmingstoestel,
        ToestelBiomassakachelinzetstukVastbrandstofkachelBrandsteenkorfhoog,
        ToestelBiomassakachelinzetstukVastbrandstofkachelBrandsteenkorflaag,
        ToestelBiomassakachelinzetstukVastbrandstofkachelKeramischemantel,
        ToestelBiomassakachelinzetstukVastbrandstofkachelQuartetkachel,
        ToestelBiomassakachelinzetstukVastbrandstofkachelStuwkachel,
        ToestelBiomassakachelinzetstukVastbrandstofkachelWatermantel,
        ToestelCollectieveBoilervoorraadvat,
        ToestelGasketeltoestelconventioneel,
        ToestelGasketeltoestelinbuizenafstand,
        ToestelHReenanderhuishoudelijkapparaat,
        ToestelOverigeenergieboilervoorraadvatlokaleverwarmingstoestel,
        ToestelcondensatieboilerRd9,
        ToestelcondensatieboilerTondhoudspiraalRd20,
        ToestelcondensatieboilerspiraalLaagRd8,
        ToestelconventioneleboilerRd14Modulerend,
        ToestelconventioneleboilerTondhoudspiraalRd30Modulerend,
        ToestelconventioneleboilerspiraalLaagRd13Modulerend,
        ToestelgaslokaalverwarmingstoestelSimon,
        ToestelsetHEsplitsysteem,
    }

    /// <summary>
    /// Lower-case names are written as spelled, such as elektrischeWarmtepomp; a heat generator's
    /// SoortToestel writes aardgas when its Value is unset.
    /// </summary>
    [XmlType(Namespace="urn:nl.nen.7120.export")]
    public enum VerwarmingstoestelEnumeration {
        aardgas,
        accumulatieElektrisch,
        airco,
        collectieveWarmtelevering,
        elektrisch,
        elektrischeWarmtepomp,
        externeWarmtelevering,
        kolenstoofBrander,
        onbekend,
        verklaring,
        warmtenetwerk,
        warmtepomp,
    }

    /// <summary>
    /// SubtypeToestel has no Specified flag, so every heat generator writes a subtype, KasCascade
    /// if none is set.
    /// </summary>
    [XmlType(Namespace="urn:nl.nen.7120.export")]
    public enum SubtypeVerwarmingstoestelEnumeration {
        KasCascade,
        LokaleOpwekker,
        LuchtLucht,
        LuchtWater,
        WaterWater,
    }

    [XmlType(Namespace="urn:nl.nen.7120.export")]
    public enum PaneeltypeEnum {
        Amorf,
        Polykristallijn,
        Monokristallijn,
        UltraZuid,
        BIPV,
        BIPVUltraZuid,
    }

    /// <summary>
    /// BronWarmtepomp is written for every heat generator whatever its SoortToestel says, as
    /// bodemlus when unset.
    /// </summary>
    [XmlType(Namespace="urn:nl.nen.7120.export")]
    public enum BronWarmtepompEnumeration {
        bodemlus,
        buitenlucht,
        eigeenSysteem,
        eigenPand,
        grondwater,
        oppervlaktewater,
    }

    [XmlType(Namespace="urn:nl.nen.7120.export")]
    public enum BouwintegratietypeEnumeration {
        GeenBIPV,
        DakBIPV,
        GevelBIPV,
    }

    /// <summary>
    /// Each tap-water appliance always writes its CWklasse, CWKlasseCwKlasse1 when unset.
    /// </summary>
    [XmlType(Namespace="urn:nl.nen.7120.export")]
    public enum CWKlasseEnumeration {
        CWKlasseCwKlasse1,
        CWKlasseCwKlasse2,
        CWKlasseCwKlasse3,
        CWKlasseCwKlasse4,
    }

    /// <summary>
    /// IncludeInSchema false keeps this enum out of the schema; it only tells the serializer which
    /// element name to use. Each member must match an XmlElement name on the generator
    /// Hulpenergie.Items, and m_Min and m_min are separate members because XML names are
    /// case-sensitive: m_Min carries a double, m_min a string.
    /// </summary>
    [XmlType(IncludeInSchema=false, Namespace="urn:nl.nen.7120.export")]
    public enum ItemsChoiceType {
        A,
        B,
        B_nom,
        C,
        P_H_aux_gen_E,
        P_H_aux_gen_spec,
        f_H_gen_ctr,
        m_Min,
        m_min,
    }

    /// <summary>
    /// Pairs with Frend.Items, whose only element is phi.
    /// </summary>
    [XmlType(IncludeInSchema=false, Namespace="urn:nl.nen.7120.export")]
    public enum ItemsChoiceType1 {
        phi,
    }

    /// <summary>
    /// Pairs with ZonneEnergiesysteem.Items; each member names one of its element choices and so
    /// fixes the item type, for example Eta0 a double, InstReg a bool and PVArea a string.
    /// </summary>
    [XmlType(IncludeInSchema=false, Namespace="urn:nl.nen.7120.export")]
    public enum ItemsChoiceType2 {
        Afgedekt,
        AfvoerEnergie,
        CollL_ch,
        CollOpslagVol,
        CollOpslagWPInst_ref,
        CollOpslagWPInst_theta,
        CollOpslagWPVerw_ref,
        CollOpslag_khwali,
        CollWPInst_N_P,
        CollWPInst_N_h,
        CollectorType,
        ConsFact,
        EnerZP,
        Eta0,
        Etaq60,
        H_col_zp,
        InstReg,
        InstWarm,
        NaverwarmingsType,
        Opslag,
        PVArea,
        PVProductiefactor,
        PVceltype,
        PVintegratietype,
        Psishu,
        Ref,
        SamenBufferOpslag,
        TheoNaverwarmingsCap,
        TheoOpCapIntern,
        Toegepast,
        Toegepast1,
        UitnutZP,
        V_Comp_ch,
        VeranderingInformatieWTWSysteem,
        VermCollP,
        alfa1,
    }

    [XmlType(Namespace="urn:nl.nen.7120.export")]
    public enum ZonnecollectorVoorNaVerwarmingEnumeration {
        geen,
        naverwarming_geintegreerd_tapwatervoorziening_elektrisch,
        naverwarming_geintegreerd_tapwatervoorziening_gasbrander,
    }

    [XmlType(Namespace="urn:nl.nen.7120.export")]
    public enum BerekeningswijzeHulpenergieVerwarmingEnumeration {
        database,
        karakteristiekeverlies,
    }

    /// <summary>
    /// This enum and the next have a single member each and serve the Opslag and VermCollP choice
    /// items, so such an item can only write that one text.
    /// </summary>
    [XmlType(Namespace="urn:nl.nen.7120.export")]
    public enum ZonnecollectorWarmteopslagEnumeration {
        warmteopslag_elektrisch,
    }

    [XmlType(Namespace="urn:nl.nen.7120.export")]
    public enum VermogenCollectorpompEnumeration {
        eenvoudige_waakvlam,
    }

    /// <summary>
    /// VentilatorMotorkeuze has a Specified flag and may be left out, whereas
    /// VentilatorBerekeningswijze has none and always writes Motorvermogen.
    /// </summary>
    [XmlType(Namespace="urn:nl.nen.7120.export")]
    public enum VentilatorMotorkeuzeEnumeration {
        Standaard,
    }

    [XmlType(Namespace="urn:nl.nen.7120.export")]
    public enum VentilatorBerekeningswijzeEnumeration {
        Motorvermogen,
    }

    [XmlType(AnonymousType=true, Namespace="urn:nl.nen.7120.export")]
    public partial class ZonneEnergiesystemenZonneEnergiesysteemPaneeltype {
        /// <summary>
        /// XmlText writes the enum name as the element's content, so the PVceltype element holds
        /// just the name, such as Monokristallijn.
        /// </summary>
        [XmlText] public PaneeltypeEnum Value { get; set; }
    }

    [XmlType(AnonymousType=true, Namespace="urn:nl.nen.7120.export")]
    public partial class ZonneEnergiesystemenZonneEnergiesysteemBouwintegratietype {
        [XmlText] public BouwintegratietypeEnumeration Value { get; set; }
    }

    public partial class RekenzonesRekenzone {
        public string Klimatiseringszone { get; set; }
        public bool Woningbouw { get; set; }
        /// <summary>
        /// Wooneenheden is a double, not an integer, so fractional values are written as they
        /// stand.
        /// </summary>
        public double Wooneenheden { get; set; }
        /// <summary>
        /// Gebruiksfuncties wraps one Gebruiksfunctie per entry; each carries its usable area as an
        /// Ag element and its kind as a type attribute.
        /// </summary>
        [XmlArrayItem("Gebruiksfunctie", IsNullable=false)] public RekenzonesRekenzoneGebruiksfunctie[] Gebruiksfuncties { get; set; }
        public RekenzonesRekenzoneVerwarming Verwarming { get; set; }
        /// <summary>
        /// The wrapper is named Tapwater after the property while its items are
        /// TapwatersysteemInZone elements.
        /// </summary>
        [XmlArrayItem("TapwatersysteemInZone", IsNullable=false)] public RekenzonesRekenzoneTapwatersysteemInZone[] Tapwater { get; set; }
    }

    [XmlType(AnonymousType=true, Namespace="urn:nl.nen.7120.export")]
    public partial class RekenzonesRekenzoneGebruiksfunctie {
        public double Ag { get; set; }
        /// <summary>
        /// The lower-case property name becomes the attribute name type; it is always written since
        /// it has no Specified flag.
        /// </summary>
        [XmlAttribute] public GebruiksfunctieEnumeration type { get; set; }
    }

    [XmlType(AnonymousType=true, Namespace="urn:nl.nen.7120.export")]
    public partial class RekenzonesRekenzoneVerwarming {
        public Reference Verwarmingssysteem { get; set; }
        public WarmteKoudeTransportEnumeration Warmtetransport { get; set; }
        public bool LBKVoorVerwInGebruik { get; set; }
        public bool MaaktGebruikVanHoofdCircPomp { get; set; }
        public bool MaaktGebruikVanAanvCircPomp { get; set; }
        /// <summary>
        /// Each heat emitter entry is written as a Warmteafgiftesysteem element inside
        /// Warmteafgiftesystemen.
        /// </summary>
        [XmlArrayItem("Warmteafgiftesysteem", IsNullable=false)] public RekenzonesRekenzoneVerwarmingWarmteafgiftesysteem[] Warmteafgiftesystemen { get; set; }
    }

    [XmlType(AnonymousType=true, Namespace="urn:nl.nen.7120.export")]
    public partial class RekenzonesRekenzoneVerwarmingWarmteafgiftesysteem {
        /// <summary>
        /// Type is a wrapper around the enum, so the emitter type sits one element deeper as Type
        /// text; a null Type drops that element.
        /// </summary>
        public RekenzonesRekenzoneVerwarmingWarmteafgiftesysteemType Type { get; set; }
        public bool KleinerDan8m { get; set; }
        public bool TEmAvgGroterDan50 { get; set; }
        /// <summary>
        /// nHemAfgSys is a double and always written, 0 when unset.
        /// </summary>
        public double nHemAfgSys { get; set; }
    }

    [XmlType(AnonymousType=true, Namespace="urn:nl.nen.7120.export")]
    public partial class RekenzonesRekenzoneVerwarmingWarmteafgiftesysteemType {
        [XmlText] public WarmteafgiftesysteemtypeEnumeration Value { get; set; }
    }

    [XmlType(AnonymousType=true, Namespace="urn:nl.nen.7120.export")]
    public partial class RekenzonesRekenzoneTapwatersysteemInZone {
        public Reference Tapwatersysteem { get; set; }
        public double AgZone { get; set; }
    }

    public partial class TapwatersystemenTapwatersysteem {
        public bool Collectief { get; set; }
        public bool Direct { get; set; }
        public bool Voorraadvaten { get; set; }
        public IsolatieleidingdikteEnumeration DikteIsolatie { get; set; }
        /// <summary>
        /// DikteIsolatie is written only while DikteIsolatieSpecified is true; the serializer sets
        /// the flag on reading when the element was present.
        /// </summary>
        [XmlIgnore] public bool DikteIsolatieSpecified { get; set; }
        /// <summary>
        /// The TapwaterOpwekking wrapper holds one Tapwatertoestel element per appliance.
        /// </summary>
        [XmlArrayItem("Tapwatertoestel", IsNullable=false)] public TapwatersystemenTapwatersysteemTapwatertoestel[] TapwaterOpwekking { get; set; }
    }

    [XmlType(AnonymousType=true, Namespace="urn:nl.nen.7120.export")]
    public partial class TapwatersystemenTapwatersysteemTapwatertoestel {
        public string Omschrijving { get; set; }
        public TapwatersystemenTapwatersysteemTapwatertoestelType Type { get; set; }
        public EnergiedragerEnumeration Energiedrager { get; set; }
        public CWKlasseEnumeration CWklasse { get; set; }
        public bool Binnen { get; set; }
        /// <summary>
        /// nWGen is a string while eWchpEl and eWchpTh are doubles, so only the latter two are
        /// always written.
        /// </summary>
        public string nWGen { get; set; }
        public double eWchpEl { get; set; }
        public double eWchpTh { get; set; }
        /// <summary>
        /// id is written as an attribute of the appliance element, held as a string typed
        /// nonNegativeInteger; a null id is left out.
        /// </summary>
        [XmlAttribute(DataType="nonNegativeInteger")] public string id { get; set; }
    }

    [XmlType(AnonymousType=true, Namespace="urn:nl.nen.7120.export")]
    public partial class TapwatersystemenTapwatersysteemTapwatertoestelType {
        /// <summary>
        /// The wrapper lets the appliance type carry a kwaliteitsverklaring attribute next to the
        /// enum name as element text; a null attribute is not written.
        /// </summary>
        [XmlAttribute] public string kwaliteitsverklaring { get; set; }
        [XmlText] public TapwatertoesteltypeEnumeration Value { get; set; }
    }

    public partial class VerwarmingssystemenVerwarmingssysteem {
        public bool Individueel { get; set; }
        public bool EnergiefractieNietPrefObvAantToest { get; set; }
        public TemperatuurniveauEnumeration Temperatuurniveau { get; set; }
        /// <summary>
        /// Warmteopwekkers wraps one Warmteopwekker element per heat generator.
        /// </summary>
        [XmlArrayItem("Warmteopwekker", IsNullable=false)] public VerwarmingssystemenVerwarmingssysteemWarmteopwekker[] Warmteopwekkers { get; set; }
        public VerwarmingssystemenVerwarmingssysteemHulpenergie Hulpenergie { get; set; }
        public VerwarmingssystemenVerwarmingssysteemWarmtedistributie Warmtedistributie { get; set; }
    }

    [XmlType(AnonymousType=true, Namespace="urn:nl.nen.7120.export")]
    public partial class VerwarmingssystemenVerwarmingssysteemWarmteopwekker {
        public string Omschrijving { get; set; }
        public VerwarmingssystemenVerwarmingssysteemWarmteopwekkerSoortToestel SoortToestel { get; set; }
        public SubtypeVerwarmingstoestelEnumeration SubtypeToestel { get; set; }
        public EnergiedragerEnumeration Energiedrager { get; set; }
        public bool Binnen { get; set; }
        /// <summary>
        /// FHGen, nHGen and AanvoertempWarmtepomp are strings and drop out when null, while PHgen,
        /// BetaHgen, Csource and the other doubles and bools are always written.
        /// </summary>
        public string FHGen { get; set; }
        public string nHGen { get; set; }
        public double PHgen { get; set; }
        public bool PHgenForfaitair { get; set; }
        public double BetaHgen { get; set; }
        public bool VoldoetAanT1414 { get; set; }
        public string AanvoertempWarmtepomp { get; set; }
        public BronWarmtepompEnumeration BronWarmtepomp { get; set; }
        public double Csource { get; set; }
        public bool BodemRegeneratie { get; set; }
        public bool DoubletRegeneratie { get; set; }
        public ElektrischVermogenEnumeration ElektrVermogenWKK { get; set; }
        public bool BouwjaarWKKNa2006 { get; set; }
        public bool WKK_LT { get; set; }
        public double eHchpEl { get; set; }
        public double eHchpTh { get; set; }
        /// <summary>
        /// A generator's own Hulpenergie is a different class from the system-level Hulpenergie
        /// further on and holds the choice list of auxiliary-energy values.
        /// </summary>
        public VerwarmingssystemenVerwarmingssysteemWarmteopwekkerHulpenergie Hulpenergie { get; set; }
        /// <summary>
        /// The generator's id attribute, in the same form as the tap-water appliance id.
        /// </summary>
        [XmlAttribute(DataType="nonNegativeInteger")] public string id { get; set; }
    }

    [XmlType(AnonymousType=true, Namespace="urn:nl.nen.7120.export")]
    public partial class VerwarmingssystemenVerwarmingssysteemWarmteopwekkerSoortToestel {
        /// <summary>
        /// Same wrapper shape as the tap-water appliance Type: an optional kwaliteitsverklaring
        /// attribute plus the enum name as text.
        /// </summary>
        [XmlAttribute] public string kwaliteitsverklaring { get; set; }
        [XmlText] public VerwarmingstoestelEnumeration Value { get; set; }
    }

    [XmlType(AnonymousType=true, Namespace="urn:nl.nen.7120.export")]
    public partial class VerwarmingssystemenVerwarmingssysteemWarmteopwekkerHulpenergie {
        /// <summary>
        /// BerekeningswijzeHulpenergieVerwarming is always written; unset it reads database.
        /// </summary>
        public BerekeningswijzeHulpenergieVerwarmingEnumeration BerekeningswijzeHulpenergieVerwarming { get; set; }
        /// <summary>
        /// Items and ItemsElementName form the choice list: item i is written under the name in
        /// ItemsElementName[i], so Items holding 0.5 with ItemsElementName holding
        /// ItemsChoiceType.B_nom writes a B_nom element containing 0.5. Each item's runtime type
        /// must match the one mapped to its name, which is double for all but m_min, which takes a
        /// string.
        /// </summary>
        [XmlElement("A", typeof(double))] [XmlElement("B", typeof(double))] [XmlElement("B_nom", typeof(double))] [XmlElement("C", typeof(double))] [XmlElement("P_H_aux_gen_E", typeof(double))] [XmlElement("P_H_aux_gen_spec", typeof(double))] [XmlElement("f_H_gen_ctr", typeof(double))] [XmlElement("m_Min", typeof(double))] [XmlElement("m_min", typeof(string))] [XmlChoiceIdentifier("ItemsElementName")] public object[] Items { get; set; }
        /// <summary>
        /// XmlIgnore keeps the name array out of the XML itself; only the choice identifier reads
        /// it.
        /// </summary>
        [XmlElement("ItemsElementName"), XmlIgnore] public ItemsChoiceType[] ItemsElementName { get; set; }
        public string WHAuxGen { get; set; }
        [XmlAttribute] public string kwaliteitsverklaring { get; set; }
    }

    [XmlType(AnonymousType=true, Namespace="urn:nl.nen.7120.export")]
    public partial class VerwarmingssystemenVerwarmingssysteemHulpenergie {
        public bool HoofdCircPompAanwezig { get; set; }
        public bool AanvCircPompAanwezig { get; set; }
        public bool PompRegelingHoofdCircPomp { get; set; }
        public bool PompRegelingAanvCircPomp { get; set; }
        /// <summary>
        /// AantalToestMetWaakvlam is a string typed nonNegativeInteger and drops out when null.
        /// </summary>
        [XmlElement(DataType="nonNegativeInteger")] public string AantalToestMetWaakvlam { get; set; }
        public double PHauxPuHd { get; set; }
        /// <summary>
        /// The two pump powers are written only while their Specified flags are true, unlike the
        /// four pump bools before them, which are always written.
        /// </summary>
        [XmlIgnore] public bool PHauxPuHdSpecified { get; set; }
        public double PHauxPuAd { get; set; }
        [XmlIgnore] public bool PHauxPuAdSpecified { get; set; }
    }

    [XmlType(AnonymousType=true, Namespace="urn:nl.nen.7120.export")]
    public partial class VerwarmingssystemenVerwarmingssysteemWarmtedistributie {
        public bool ExtDistrForfaitair { get; set; }
        public bool GebouwgebondenWarmte { get; set; }
        public bool IndividueleBemetering { get; set; }
        public bool IndividueleRegeling { get; set; }
        public bool Koelmiddel { get; set; }
        public bool BuffervatBuitenVerwRuimte { get; set; }
        public bool GeisoleerdeLeidingen { get; set; }
        public bool GeisoleerdeLeidingenBinnenOnverwRuimte { get; set; }
        public bool GeisoleerdeLeidingenKruipruimte { get; set; }
        public bool OngeisoleerdeLeidingenBinnenOnverwRuimte { get; set; }
        public bool OngeisoleerdeLeidingenKruipruimte { get; set; }
        public bool OngeisoleerdeVerdelerVerzamelaar { get; set; }
        public bool InblGevelGeisoleerdeKanalen { get; set; }
        public bool InblGevelOngeisoleerdeKanalen { get; set; }
        /// <summary>
        /// Leidingdelen wraps one Leidingdeel element per entry.
        /// </summary>
        [XmlArrayItem("Leidingdeel", IsNullable=false)] public VerwarmingssystemenVerwarmingssysteemWarmtedistributieLeidingdeel[] Leidingdelen { get; set; }
    }

    [XmlType(AnonymousType=true, Namespace="urn:nl.nen.7120.export")]
    public partial class VerwarmingssystemenVerwarmingssysteemWarmtedistributieLeidingdeel {
    }

    public partial class VentilatiesystemenVentilatiesysteemVerbrandingstoestel {
        public VerbrandingstoesteltypeEnumeration Type { get; set; }
    }

    public partial class VentilatiesystemenVentilatiesysteemFrend {
        /// <summary>
        /// Same choice-list scheme with phi as the only element name, so every item must be a
        /// double paired with ItemsChoiceType1.phi.
        /// </summary>
        [XmlElement("phi", typeof(double))] [XmlChoiceIdentifier("ItemsElementName")] public object[] Items { get; set; }
        [XmlElement("ItemsElementName"), XmlIgnore] public ItemsChoiceType1[] ItemsElementName { get; set; }
    }

    public partial class VentilatiesystemenVentilatiesysteemVentilatoren {
        public bool Gelijkstroom { get; set; }
        /// <summary>
        /// XmlElement on an array writes the Ventilator elements directly under Ventilatoren with
        /// no extra wrapper, unlike the XmlArrayItem arrays.
        /// </summary>
        [XmlElement("Ventilator")] public VentilatiesystemenVentilatiesysteemVentilatorenVentilator[] Ventilator { get; set; }
    }

    [XmlType(AnonymousType=true, Namespace="urn:nl.nen.7120.export")]
    public partial class VentilatiesystemenVentilatiesysteemVentilatorenVentilator {
        public string Omschrijving { get; set; }
        /// <summary>
        /// Aantal is a string typed positiveInteger, and Installatiejaar is a ushort that writes 0
        /// when unset.
        /// </summary>
        [XmlElement(DataType="positiveInteger")] public string Aantal { get; set; }
        public ushort Installatiejaar { get; set; }
        public VentilatorBerekeningswijzeEnumeration VentilatorBerekeningswijze { get; set; }
        public VentilatorMotorkeuzeEnumeration VentilatorMotorkeuze { get; set; }
        [XmlIgnore] public bool VentilatorMotorkeuzeSpecified { get; set; }
        public VentilatorregelingEnumeration Ventilatorregeling { get; set; }
        public string FregFan { get; set; }
        public double Pnom { get; set; }
        public double Pas { get; set; }
        public double nElforfaitair { get; set; }
        public double nElwerkelijk { get; set; }
        public double Uelm { get; set; }
        [XmlIgnore] public bool UelmSpecified { get; set; }
        public double I { get; set; }
        [XmlIgnore] public bool ISpecified { get; set; }
        public double ArbeidsfactorCosPhi { get; set; }
        [XmlIgnore] public bool ArbeidsfactorCosPhiSpecified { get; set; }
        [XmlAttribute(DataType="nonNegativeInteger")] public string id { get; set; }
    }

    public partial class Belemmeringen {
        public BelemmeringEnumeration Type { get; set; }
    }

    public partial class ZonneEnergiesystemenZonneEnergiesysteem {
        /// <summary>
        /// Choice list of the solar system in which each item's runtime type must match its element
        /// name: doubles for values such as Eta0 and Psishu, bools for flags such as Toegepast,
        /// OptionalReference for the two _ref names, and the wrapper classes for PVintegratietype
        /// and PVceltype.
        /// </summary>
        [XmlElement("Eta0", typeof(double))] [XmlElement("V_Comp_ch", typeof(double))] [XmlElement("TheoOpCapIntern", typeof(double))] [XmlElement("TheoNaverwarmingsCap", typeof(double))] [XmlElement("CollL_ch", typeof(double))] [XmlElement("VeranderingInformatieWTWSysteem", typeof(double))] [XmlElement("AfvoerEnergie", typeof(double))] [XmlElement("H_col_zp", typeof(double))] [XmlElement("alfa1", typeof(double))] [XmlElement("CollOpslagVol", typeof(double))] [XmlElement("UitnutZP", typeof(double))] [XmlElement("EnerZP", typeof(double))] [XmlElement("SamenBufferOpslag", typeof(double))] [XmlElement("Psishu", typeof(double))] [XmlElement("CollOpslag_khwali", typeof(double))] [XmlElement("CollWPInst_N_P", typeof(double))] [XmlElement("CollWPInst_N_h", typeof(double))] [XmlElement("CollOpslagWPInst_theta", typeof(double))] [XmlElement("PVProductiefactor", typeof(double))] [XmlElement("InstReg", typeof(bool))] [XmlElement("Toegepast", typeof(bool))] [XmlElement("InstWarm", typeof(bool))] [XmlElement("Afgedekt", typeof(bool))] [XmlElement("ConsFact", typeof(bool))] [XmlElement("Toegepast1", typeof(bool))] [XmlElement("Etaq60", typeof(bool))] [XmlElement("Ref", typeof(bool))] [XmlElement("NaverwarmingsType", typeof(ZonnecollectorVoorNaVerwarmingEnumeration))] [XmlElement("Opslag", typeof(ZonnecollectorWarmteopslagEnumeration))] [XmlElement("VermCollP", typeof(VermogenCollectorpompEnumeration))] [XmlElement("CollectorType", typeof(ZonneEnergiesystemenZonneEnergiesysteemCollectortype))] [XmlElement("CollOpslagWPInst_ref", typeof(OptionalReference))] [XmlElement("CollOpslagWPVerw_ref", typeof(OptionalReference))] [XmlElement("PVArea", typeof(string))] [XmlElement("PVintegratietype", typeof(ZonneEnergiesystemenZonneEnergiesysteemBouwintegratietype))] [XmlElement("PVceltype", typeof(ZonneEnergiesystemenZonneEnergiesysteemPaneeltype))] [XmlChoiceIdentifier("ItemsElementName")] public object[] Items { get; set; }
        /// <summary>
        /// Paired with Items by index, so an entry in the wrong position gives its item another
        /// element name or a type mismatch.
        /// </summary>
        [XmlElement("ItemsElementName"), XmlIgnore] public ItemsChoiceType2[] ItemsElementName { get; set; }
    }

    [XmlType(AnonymousType=true, Namespace="urn:nl.nen.7120.export")]
    public partial class ZonneEnergiesystemenZonneEnergiesysteemCollectortype {
    }

    [XmlType(Namespace="urn:nl.nen.7120.export")]
    public partial class OptionalReference {
        [XmlAttribute] public uint @ref { get; set; }
        /// <summary>
        /// The ref attribute is written only while refSpecified is true, so a reference can be left
        /// out while still holding its default 0.
        /// </summary>
        [XmlIgnore] public bool refSpecified { get; set; }
    }
}
