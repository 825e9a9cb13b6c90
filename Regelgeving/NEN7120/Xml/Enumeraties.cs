/*
 * Declares the enumerations that the export schema classes of this namespace use in XML
 * serialisation. XmlSerializer writes and reads a member as its own name, matched exactly, unless
 * an XmlEnum attribute gives other text. Members carry no explicit numbers, so the first member of
 * each enum is what an unset field holds. Several enums differ from another only by a suffix, Enum
 * against Enumeration or a trailing 1, and they are still distinct types.
 */
namespace Regelgeving.NEN7120.Xml {
    using System.Xml.Serialization;

    // the enumerations of the export schema that the generated classes name; members as their callers use them;
    // one that no caller names has only the empty value, so that an unset field still serialises
    public enum BalkonafdichtingsbreedteEnum {
        /// <summary>
        /// Item is 0, so default(BalkonafdichtingsbreedteEnum) is Item and serialises as empty
        /// text; for this and every other enum whose only member is Item, any non-empty text in a
        /// document cannot be read back into the field.
        /// </summary>
        [XmlEnum("")] Item,
    }

    /// <summary>
    /// VeryGoed is 0, so an unset BeglazingEnum field holds VeryGoed.
    /// </summary>
    public enum BeglazingEnum {
        VeryGoed,
        NotAvailable,
        Mediocre,
        Good,
    }

    /// <summary>
    /// Declaration order sets the numbers: grenzend_onverwarmde_ruimte is 0 and tussengelegen is 7,
    /// and an unset field holds grenzend_onverwarmde_ruimte.
    /// </summary>
    public enum BegrenzingEnumeration {
        grenzend_onverwarmde_ruimte,
        grenzend_serre_conditioneerd_onverwarmd,
        grenzend_serre_onverwarmd,
        grenzend_buiten,
        grenzend_grond,
        grenzend_verwarmde_ruimte,
        grenzend_water,
        tussengelegen,
    }

    public enum BegrenzingWEnum {
        [XmlEnum("")] Item,
    }

    public enum BevochtigingEnumeration {
        [XmlEnum("")] Item,
    }

    public enum BivalenteBijstookEnum {
        [XmlEnum("")] Item,
    }

    public enum BouwjaarklasseEnum {
        [XmlEnum("")] Item,
    }

    public enum BouwwijzeEnumeration {
        Lichte_bouwconstructie,
        Middelzware_bouwconstructie,
        Zware_bouwconstructie,
    }

    public enum ConstructieTypeEnumeration {
        Constructie,
        Dak,
        Wand,
        Deur,
    }

    public enum DaktypeEnum {
        Flauw,
        Taps,
        Steil,
    }

    /// <summary>
    /// menggroep3 is declared first and so is 0, with menggroep1 at 1 and menggroep2 at 2; casting
    /// to int gives the position, not the digit in the name.
    /// </summary>
    public enum DinEnumeration {
        menggroep3,
        menggroep1,
        menggroep2,
    }

    public enum DoucheWTWEnumeration {
        [XmlEnum("")] Item,
    }

    /// <summary>
    /// Spellings such as Niet_bekend and onbekend, or kleiner_dan_EQ_2_kW and kleiner2, are
    /// separate members with separate numbers and separate serialised text.
    /// </summary>
    public enum ElektrischVermogenEnumeration {
        kleiner_dan_EQ_2_kW,
        Niet_bekend,
        kleiner_dan_EQ_20_kW,
        kleiner_dan_EQ_60_kW,
        kleiner_dan_EQ_200_kW,
        kleiner_dan_EQ_500_kW,
        kleiner_dan_EQ_10_MW,
        kleiner_dan_EQ_25_MW,
        onbekend,
        kleiner3H1RE,
        kleiner2,
        kleiner20,
        kleiner60,
        kleiner200,
        groter500Gelijk500,
        kleiner1MW,
        eenAPris,
    }

    /// <summary>
    /// Elektriciteit and elektriciteit, Aardgas and aardgas, BioMassa and biomassa differ only in
    /// case; because names are matched exactly, a document written with one reads back only as that
    /// one, and Enum.Parse without ignoreCase keeps them apart as well.
    /// </summary>
    public enum EnergiedragerEnumeration {
        Elektriciteit,
        Aardgas,
        BioMassa,
        warmtenet,
        aardgas,
        elektriciteit,
        warmtenetwerk,
        groen_gas,
        kolen,
        gasolie,
        biomassa,
        bio_olie,
        E1,
    }

    public enum GebouwtypeEnumeration {
        Eengezinswoning_met_plat_dak_dakkapellen,
        Appartement_met_plat_dak_dakkapellen,
        Portiekflat_met_plat_dak_dakkapellen,
        Appartement_met_schuin_dak_op_corridor,
        Eengezinswoning_met_schuin_dak_dakkapellen,
        Appartement_met_schuin_dak_dakkapellen,
        Portiekflat_met_schuin_dak_dakkapellen,
        Eengezinswoning_met_plat_dak,
        Rijtjeswoning_met_plat_dak,
        Eengezinswoning_max_twee_bouwlagen,
        Rijtjeswoning_max_twee_bouwlagen,
        Eengezinswoning_met_schuin_dak,
        Rijtjeswoning_met_schuin_dak,
    }

    public enum GebruiksfunctieEnumeration {
        overig,
        kantoorfunctie,
        logiesfunctie,
        celfunctie,
        samenkomstfunctie,
        sportfunctie,
        gezondheidsfunctie,
        industriefunctie,
        onderwijsfunctie,
        kinderdagverblijffunctie,
        bijeenkomstfunctie,
        horecafunctie,
        hypermarketFunctie,
        supermarktfunctie,
        winkelfunctie,
        hotelfunctie,
        woningbouw,
    }

    public enum GeveltypeEnumeration {
        Binnengebied,
        Binnenhoek,
        Buitenhoek,
        Rijengebied,
    }

    public enum IsolatieleidingdikteEnumeration {
        AltijdIsolatieF0,
        F2,
        F1,
    }

    /// <summary>
    /// ItemChoiceType and ItemChoiceType1 share two names but not their numbers: GrenstAanAORuimte
    /// is 1 in the first and 0 in the second, so a value cannot be cast from one type to the other
    /// by number.
    /// </summary>
    public enum ItemChoiceType {
        GekoppeldeVloer,
        GrenstAanAORuimte,
        GrenstAanAOSerre,
        GrenstAanRekenzone,
    }

    public enum ItemChoiceType1 {
        GrenstAanAORuimte,
        GrenstAanRekenzone,
    }

    /// <summary>
    /// When one of these choice enums serves as an XmlChoiceIdentifier, each member name has to
    /// equal the element name it selects, so renaming a member breaks reading and writing of that
    /// element.
    /// </summary>
    public enum ItemsChoiceType3 {
        Ggl,
        OppervlakteGlas,
        PassieveZonneEnergie,
        Rcwaarde,
        Ruimtegebruik,
        StroomschemaForfaitaireRcWaarde,
        StroomschemaForfaitaireUwaarde,
        Uwaarde,
        Zonwering,
        dbwDikteConstructiedeel,
        zConstructiedeel,
        U,
        Atr,
        Ast,
        R,
    }

    public enum ItemsChoiceType4 {
        EI,
        EImetEMGforfaitair,
        EPC,
        NieuwbouwEisEPC,
        EPCgeheel,
        EPCeis,
        EPCgem,
        EPCgemEis,
    }

    public enum ItemsChoiceType5 {
        Rc,
        U,
        ZTA,
    }

    public enum LengteUittapleidingEnumeration {
        opofgelijk14,
        opslaandminderdan2,
        de2t4,
        de4t6,
        de6t8,
        de8t10,
        de10t12,
        de12t14,
    }

    public enum LuchtdichtheidsklasseEnumeration {
        GeenBepaling,
        Ldk_1,
        Ldk_2,
        Ldk_3,
        Ldk_4,
    }

    public enum MassaVloerConstructieEnumeration {
        Betonkernactivering,
        Licht,
        Zwaar,
        Bijzonderzwaar,
    }

    public enum NaisolatieEnum {
        ExtremelyGoed,
        NotAvailable,
        Mediocre,
    }

    public enum OptionalGlasTypeEnum {
        [XmlEnum("")] Item,
    }

    public enum OptionalKozijnTypeEnum {
        [XmlEnum("")] Item,
    }

    /// <summary>
    /// N is 0, so an unset orientation holds N; the members are not in compass order, with O at 3
    /// and Z at 4.
    /// </summary>
    public enum OrientatieEnumeration {
        N,
        NO,
        NW,
        O,
        Z,
        ZO,
        ZW,
        W,
    }

    public enum Oriëntatie {
        [XmlEnum("")] Item,
    }

    public enum RegelingVerlichtingEnumeration {
        [XmlEnum("")] Item,
    }

    public enum RisicoEnumeration {
        [XmlEnum("")] Item,
    }

    public enum RuimtegebruikEnumeration {
        Leefkeuken,
        Slaapkamer,
        Overig,
    }

    public enum SoortKoeltoestelEnumeration {
        Directdoorstromingtoestel,
        PassiefKoelsysteem,
        NietElektrischeKoelapparatuur,
        Elektrischecompressiekoelmachine,
        Koelmeubelen,
    }

    /// <summary>
    /// NietAanwezig is the only member and also the default; TapwaterdistributieEnumeration with
    /// Methode1 and TerugregelingEnumeration with WarmteWkkC work the same way.
    /// </summary>
    public enum SpuivoorzieningEnumeration {
        NietAanwezig,
    }

    public enum SubtypeKoeltoestelEnumeration {
        PassiefKoelsysteem,
        Airconditioning,
        Koelmeubelen,
    }

    public enum TapwaterdistributieEnumeration {
        Methode1,
    }

    public enum TemperatuurniveauEnum {
        [XmlEnum("")] Item,
    }

    /// <summary>
    /// A different type from TemperatuurniveauEnum above, which has only the empty Item; here
    /// Gangbaar is 0 and the default.
    /// </summary>
    public enum TemperatuurniveauEnumeration {
        Gangbaar,
        HT,
        LT,
    }

    public enum TerugregelingEnumeration {
        WarmteWkkC,
    }

    public enum TypeKwaliteitsverklaringEnumeration {
        [XmlEnum("")] Item,
    }

    /// <summary>
    /// The letters are not in alphabetical order: A is 0, C is 1 and B is 2, so comparing values by
    /// number does not follow the letters.
    /// </summary>
    public enum VentilatiesysteemEnum {
        A,
        C,
        B,
        D,
        E,
        Natuurlijk,
        NatuurlijkVanaf2000,
        E1_MechanischToevoerMechanischAfvoer,
        E2_MechanischToevoerMechanischAfvoerMetWTW,
        WTW_2000_2005,
    }

    public enum VentilatiesysteemEnum1 {
        [XmlEnum("")] Item,
    }

    public enum VentilatievariantEnumeration {
        VentilatiesysteemA,
        VentilatiesysteemA1,
        VentilatiesysteemA2,
        VentilatiesysteemA3,
        VentilatiesysteemBalansB,
        VentilatiesysteemC,
        VentilatiesysteemD,
        VentilatiesysteemCn7,
        VentilatiesysteemA1l,
        VentilatiesysteemA1u,
        VentilatiesysteemA3u,
        VentilatiesysteemA3l,
        VentilatiesysteemAN12,
        VentilatiesysteemAN13,
        VentilatiesysteemAN14,
        VentilatiesysteemAN15,
        VentilatiesysteemAN16,
        VentilatiesysteemCn17,
        VentilatiesysteemCn23,
        VentilatiesysteemCN25,
        VentilatiesysteemCn22,
        VentilatiesysteemCn21,
        VentilatiesysteemCn18,
        VentilatiesysteemCn19,
        VentilatiesysteemCn20,
        WarmteterugwinIIN12,
    }

    public enum VerwarmingssysteemtypeEnum {
        [XmlEnum("")] Item,
    }

    public enum VerwarmingstoestelEnum {
        LokaleOpwekker,
        LuchtLucht,
        LuchtWater,
        Satelliet,
        Kascascade,
        Warmtenetwerk,
        Elektrisch,
        Accumulatiekachel,
        HRCombiketel,
        Stadsverwarming,
        Warmtepomp,
        HRCombiketelKetelMetKeldervloerIsolatie,
        AndereKetelsMetKeldervloerIsolatie,
        Combiketel,
    }

    public enum VerwarmingstoesteltypeWEnum {
        [XmlEnum("")] Item,
    }

    public enum WTWTypeEnumeration {
        Onbekend,
        WTWKoudeLader,
        PlatenEnBuizen,
        Kruisstroom,
        TweeElementen,
        Warmtebuis,
        IntermitterendeWarmteOverdrager,
        VochtigheidsWTW,
        TegenstroomAchterelkaar,
        TegenstroomNaastelkaar,
    }

    public enum WarmTapwatertoestelEnum {
        Combiketel,
        Boiler,
        AndereKetel,
    }

    public enum WarmTapwatertoesteltypeEnum {
        [XmlEnum("")] Item,
    }

    public enum WarmteKoudeTransportEnumeration {
        Watertransport,
        LageTemperatuurVerwarmingSysteem,
        Lucht,
        Warmtepomp,
        Geen,
    }

    public enum WoningbouwInstallatiesPVCellenType {
        [XmlEnum("")] Item,
    }

    public enum WoningsubtypeEnum {
        middenwoning_in_meergezinswoning,
        bovenwoning,
        bovenwoning_in_meergezinswoning,
        benedenwoning_in_meergezinswoning,
        benedenwoning,
        vrijstaand,
        rijwoning,
        portiekflat,
        galerijflat,
        portiek_galerijflat,
        woonboot,
    }

    public enum WoningsubtypeEnum1 {
        [XmlEnum("")] Item,
    }

    /// <summary>
    /// hoekwoning and Hoekwoning, tussenwoning and Tussenwoning are distinct members at 1 and 6, 2
    /// and 8, each serialised with its own case.
    /// </summary>
    public enum WoningtypeEnum {
        eengezinswoning,
        hoekwoning,
        tussenwoning,
        meergezinswoning,
        appartement,
        woonboot,
        Hoekwoning,
        Urigewoning,
        Tussenwoning,
        GestapelWoningLaagRisKeldervloer,
        GestapelWoningHoogRisKeldervloer,
    }

    public enum WoningtypeEnum1 {
        [XmlEnum("")] Item,
    }

    public enum WoonlaagsoortEnum {
        [XmlEnum("")] Item,
    }

    public enum ZonnecollectortypeEnum {
        [XmlEnum("")] Item,
    }

    /// <summary>
    /// Geen is 0, so a ZonweringEnumeration field left unset holds Geen.
    /// </summary>
    public enum ZonweringEnumeration {
        Geen,
        Automatisch,
        Handmatig,
    }
}
