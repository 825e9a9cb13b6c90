/*
 * Enumerations that XmlSerializer writes into the generic export. With no XmlEnum attribute, a
 * member is written exactly as it is spelled, and only members marked [XmlEnum("")] are written as
 * empty text. Each enum uses the default int values, counting up from 0 in declaration order. So
 * the first member is what a field holds before anything sets it, and that is what gets written
 * for it. Inserting or reordering members leaves the written names unchanged, but it shifts the
 * integer value of every member after the change, which matters to any code that stores or casts
 * these values.
 */
namespace Regelgeving.Export.GeneriekeXML42 {
    using System.Xml.Serialization;

    // the enumerations of the schema that the generated classes and the export name; members as their callers use them;
    // one that no caller names has only the empty value, so that an unset field still serialises
    public enum AandeelVanVoorverwarmingEnumeration {
        /// <summary>
        /// As value 0, this member is the default: a field of this type that is never set is
        /// written as voorverwarmingindeeltoevoerroosters.
        /// </summary>
        voorverwarmingindeeltoevoerroosters,
        voorverwarminginalletoevoerroosters,
    }

    /// <summary>
    /// Buiten is value 0, so a field of this type that is never assigned is exported as Buiten
    /// rather than left out; the enum has no empty member to mark it unset.
    /// </summary>
    public enum BegrenzingEnumeration {
        Buiten,
        AOR,
        AOS,
        AangrenzendeRekenzone,
        AangrenzendeVerwarmdeRuimteAnderGebouw,
        Grond,
        Water,
        Kruipruimte,
        SterkGeventileerdeRuimte,
    }

    public enum BelemmeringEnumeration {
        Minimaal,
        Volledig,
        Constantehoogte,
        Overstek,
        Zijbelemmering,
    }

    public enum BevochtigingEnumeration {
        StoomElektrisch,
        Adiabatisch,
        StoomNietElektrisch,
    }

    public enum BouwwijzeVloerenEnumeration {
        hsbsfbofhout,
        geïsoleerdaanbinnenzijde,
        staalbetonofnietmassiefbeton,
        massiefbeton,
        volgensbijlageB,
    }

    public enum BouwwijzeWandenEnumeration {
        hsbsfbofstaalskeletbouw,
        geïsoleerdaanbinnenzijde,
        dragendmetselwerk,
        betonnenkolomliggerskeletbouw,
        betonnenwandvloerskeletbouw,
        volgensbijlageB,
    }

    public enum BronWarmtepompEnumeration {
        Buitenlucht,
        hogetemperatuurbron15Cen20C,
        hogetemperatuurbron20Cen40C,
        hogetemperatuurbron40C,
        Bodem,
        Grondwater,
        Oppervlaktewater,
        Retourlucht,
        Overig,
    }

    public enum CWKlasseEnumeration {
        /// <summary>
        /// CWklasseonbekend is 0 and therefore the value of any unset field of this type.
        /// </summary>
        CWklasseonbekend,
        AanrechtgebruikCW1CW1,
        CW2,
        CW3,
        CW456,
    }

    public enum CirculatiepompEnumeration {
        /// <summary>
        /// As the only member, this is the one value every field of this type can hold and write.
        /// </summary>
        pompvermogenenEEIonbekend,
    }

    public enum DinEnumeration {
        /// <summary>
        /// These are written as Item8, Item101 and Item10, just as spelled. Their values are 0, 1
        /// and 2 in this order, so comparing values does not follow the numbers in the names:
        /// Item101 (1) is less than Item10 (2).
        /// </summary>
        Item8,
        Item101,
        Item10,
    }

    public enum DoucheWTWEnumeration {
        /// <summary>
        /// This is value 0 and is written as empty text, so an unset field of this type serialises
        /// as an empty value; the named members take 1 to 4.
        /// </summary>
        [XmlEnum("")] Item,
        KoudepoortEnInlaat,
        Koudepoort,
        Inlaat,
        Collectief,
    }

    public enum ElektrischVermogenEnumeration {
        /// <summary>
        /// As the sole member, every value of this type is 0 and serialises as empty text.
        /// </summary>
        [XmlEnum("")] Item,
    }

    public enum EnergiedragerEnumeration {
        biomassa,
        elektriciteit,
        gas,
        olie,
        biomassa_activiteitenbesluit,
        biomassa_bijlage_r,
        warmte,
        koude,
        Energiedrager1,
        Energiedrager2,
    }

    public enum GebruiksfunctieEnumeration {
        Woning,
        Woonwagen,
        Kinderopvang,
        Bijeenkomst,
        Kantoor,
        CelInCellengebouw,
        ZorgMetBed,
        ZorgZonderBed,
        LogiesInGebouw,
        Sport,
        Onderwijs,
        Winkel,
        LogiesNietInGebouw,
    }

    public enum HoofdtypeVerwarmingstoestelEnumeration {
        Onbekend,
        ExterneWarmte,
        VrijstaandeHoutkachel,
        InbouwInzetkachel,
        AccumulerendToestel,
        Pelletkachel,
        HandgestookteKetel,
        AutomatischGestookteKetel,
        LokaalCentraalElektrisch,
        LokaalGasMetAfvoer,
        LokaalGasZonderAfvoer,
        ConventioneelLucht,
        VRLucht,
        HR100Lucht,
        HR104Lucht,
        HR107Lucht,
        Conventioneel,
        VR,
        HR100,
        HR104,
        HR107,
        WKK,
        GasWarmtepomp,
        ElektrischeWarmtepomp,
        Absorptiewarmtepomp,
    }

    public enum KoeldistributieMediumEnumeration {
        directeexpansieinderuimte,
        indirecteexpansiewatergedragendistributiesysteem,
        luchtgedragendistributiesysteem,
    }

    public enum KoudeafgifteregelingtypeEnumeration {
        onbekend,
        automtemperatuurregelingperruimte,
        automtemperatuurregelingperruimtemethandmatigoverrulenaanuit,
        automtemperatuurregelingperruimtemethandmatigoverrulenaanuitenadaptieveregeling,
    }

    public enum KoudeafgiftesysteemtypeEnumeration {
        luchtkoeling,
        plafondkoeling,
        ventilatorbuitenmuur,
        vloerkoeling,
        wandkoeling,
    }

    public enum LeidingisolatieEnumeration {
        geïsoleerdonbekendjaar,
        geïsoleerdvoor1995,
        geïsoleerd1995oflater,
        nietgeïsoleerd,
    }

    public enum LengteUittapleidingEnumeration {
        /// <summary>
        /// Item14 comes first and is the default. The rest run Item2 to Item12 with values 1 to 6,
        /// so a member's integer is unrelated to the number in its name: Item2 is 1, Item14 is 0.
        /// </summary>
        Item14,
        Item2,
        Item4,
        Item6,
        Item8,
        Item10,
        Item12,
    }

    public enum LocatieDistributiesysteemEnumeration {
        Binnen,
        Combinatie,
        Buiten,
    }

    public enum LocatieTappuntEnumeration {
        keukentappunt,
        badkamertappunt,
    }

    public enum LuchtdichtheidsklasseEnumeration {
        /// <summary>
        /// The empty member is first, so an unset field writes empty text; ABC, D and Geen take
        /// values 1 to 3.
        /// </summary>
        [XmlEnum("")] Item,
        ABC,
        D,
        Geen,
    }

    public enum OntwerptemperatuurEnumeration {
        aanvoerenretourtemperatuuronbekendhelesysteemzelfdetypeafgiftesysteem,
        aanvoer6retour12,
        aanvoer12retour16,
        aanvoer12retour18,
        aanvoer17retour21,
    }

    public enum OpstellingVoorraadvatenEnumeration {
        /// <summary>
        /// Geen is 0, so a field left unset reads as Geen.
        /// </summary>
        Geen,
        Een,
        Serie,
    }

    public enum OrientatieEnumeration {
        /// <summary>
        /// horizontaal is 0 and the default; the eight members after it take values 1 to 8 in the
        /// order listed.
        /// </summary>
        horizontaal,
        N,
        NO,
        O,
        ZO,
        Z,
        ZW,
        W,
        NW,
    }

    public enum StookmethodeVoorraadvatenEnumeration {
        Direct,
        Zonnewarmte,
        Indirect,
    }

    public enum SubtypeKoeltoestelEnumeration {
        /// <summary>
        /// The empty member is the default, so an unset field of this type writes empty text
        /// instead of one of the eight named members.
        /// </summary>
        [XmlEnum("")] Item,
        Bodemkoeling,
        Bodemwarmtewisselaar,
        Dauwpunt,
        Oppervlaktewater,
        Elektriciteit,
        Gas,
        ExterneLevering,
        WKK,
    }

    public enum TapwaterleidingisolatieEnumeration {
        onbekendeisolatie,
        geïsoleerd,
        nietgeïsoleerd,
    }

    public enum TapwatertoesteltypeEnumeration {
        Onbekend,
        Biomassa,
        WKK,
        Conventioneel,
        WarmtepompBodem,
        WarmtepompRetourlucht,
        WarmtepompGrondwater,
        WarmtepompOverig,
        ExterneWarmtelevering,
        HR100,
        HR107,
        VR,
        Boosterwarmtepomp,
        Gasboiler,
        Elektroboiler,
        ElektrischDoorstroomtoestel,
        CombiGK,
        CombiGKHRCW,
        Badgeiser,
        Keukengeiser,
        Heetwater,
    }

    public enum TypeDebietregelingEnumeration {
        Geen,
        Smoorregeling,
        InlaatklepWaaierschoep,
        Toerenregeling,
        Overig,
    }

    public enum TypeKoeltoestelEnumeration {
        Onbekend,
        Overig,
        Absorptie,
        Compressie,
        ExterneKoudelevering,
        PassiefVrij,
    }

    public enum TypeVerwarmingEnumeration {
        WarmteleveringDerden,
        Individueel,
        Gemeenschappelijk,
    }

    public enum TypeWTWEnumeration {
        Geen,
        PlatenOfBuizen,
        Enthalpie,
        RoterendIntermitterend,
        KoudeLaden,
        Kruisstroom,
        AluminiumTegenstroom,
        KunststofTegenstroom,
        TweeElementen,
        WarmeBuis,
    }

    public enum VentilatieHoofdtypeEnumeration {
        A,
        B,
        C,
        Dc,
        E,
    }

    public enum VentilatieSubtypeEnumeration {
        /// <summary>
        /// This type is separate from VentilatieHoofdtypeEnumeration, and nothing in either type
        /// ties a subtype such as C2a to the main type C; callers have to keep the pair consistent.
        /// </summary>
        A1,
        A2a,
        A2b,
        A2c,
        B1,
        B2,
        B3,
        C1,
        C2a,
        C2b,
        C2c,
        C3a,
        C3b,
        C3c,
        C4a,
        C4b,
        C4c,
        C5a,
        C5b,
        D1,
        D2,
        D3,
        D4a,
        D4b,
        D5a,
        D5b,
        D5c,
        E1,
    }

    public enum VentilatorInstallatiejaarEnumeration {
        /// <summary>
        /// _1980 is the default (0). The members that follow keep their Item prefix and underscores
        /// in the written XML, because no XmlEnum renames them.
        /// </summary>
        _1980,
        Item2010_,
        Item2007_2009,
        Item1999_2006,
        Item1991_1998,
        Item1986_1990,
        Item1981_1985,
    }

    public enum VerlichtingsregelingEnumeration {
        Geendetectiesysteemonbekend,
        Centraalaanuit,
        Detectieautomatischaangedimd,
        Detectieautomatischaanautomatischuit,
        Detectiehandmatigaanautomatischuit,
        Detectiehandmatigaangedimd,
        Geendetectiehandmatigaanuit,
        Geendetectiehandmatigaanuitmetveegschakelaar,
    }

    public enum VerlichtingstechnologieEnumeration {
        /// <summary>
        /// The empty member comes first, so an unset field of this type serialises as empty text
        /// rather than as a technology.
        /// </summary>
        [XmlEnum("")] Item,
        FluorescentieCompact,
        Led,
        FluorescentieT12,
        FluorescentieT5,
        FluorescentieT8Elektromagnetisch,
        FluorescentieT8Elektronisch,
        ZonderOfGeintegreerdeBallast,
        Overig,
    }

    public enum VerticaleLeidingenEnumeration {
        geenverticaleleidingendoorthermischeschil,
        verticaleleidingendoorthermischeschilbekend,
    }

    public enum WTWTypeEnumeration {
        /// <summary>
        /// This is the only member, so every value is 0 and serialises as empty text.
        /// </summary>
        [XmlEnum("")] Item,
    }

    public enum WarmteafgiftesysteemtypeEnumeration {
        stralingsverwarming,
        luchtverwarming,
        oppervlakteverwarming,
    }

    public enum WarmtedistributieEnumeration {
        geenwatergedragendistributiesysteemaanwezig,
        tweepijpssysteem,
        eenpijpsoftweepijpssysteemonbekend,
        eenpijpssysteem,
    }

    public enum WarmtedistributieIngeregeldEnumeration {
        /// <summary>
        /// inregelingonbekend is 0 here, so an unset field of this type reads as
        /// inregelingonbekend.
        /// </summary>
        inregelingonbekend,
        inregelingstatischpercircuit,
        inregelingdynamischpercircuit,
        inregelingdynamischpercircuitenafhankelijkvanbelasting,
        inregelingdynamischpercircuitafhankelijkvanaanvoerretourverschil,
        inregelingstatischperpaneelzonderbalanceringgroepen,
        inregelingstatischperpaneelmetbalanceringgroepen,
        inregelingstatischperpaneelmetdynamischegroepsbalans,
        inregelingdynamischgebalanceerdperpaneel,
    }

    public enum WaterzijdigeInregelingtypeEnumeration {
        nietwaterzijdigingeregeld,
        inregelingdynamischperafgiftesysteemendynamischebalanceringgroepen,
        inregelingstatischperafgiftesysteemzonderbalanceringgroepen,
        inregelingstatischperafgiftesysteemmetdynamischebalanceringgroepen,
        inregelingstatischperafgiftesysteemmetbalanceringgroepen,
        /// <summary>
        /// Unlike in WarmtedistributieIngeregeldEnumeration, the unknown member here is last (value
        /// 5), so an unset field holds nietwaterzijdigingeregeld, value 0.
        /// </summary>
        inregelingonbekend,
    }

    public enum ZonweringEnumeration {
        /// <summary>
        /// vastezonwering is 0 and the default; the enum has no empty member to leave the value
        /// unset.
        /// </summary>
        vastezonwering,
        uitvalscherm,
        jaloezieënbuitenonbekendekleur,
        jaloezieënbuitenoverigekleuren,
        knikarmscherm,
        gemetalliseerdweefselbinnenzonwering,
        rolluikenbuitenonbekendekleur,
        rolluikenbuitenoverigekleuren,
        screenbuitenonbekendekleur,
        screenbuitenoverigekleuren,
    }
}
