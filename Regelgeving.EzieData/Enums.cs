/*
 * Enumerations for the input classes in this namespace: appliances and their efficiency,
 * boundaries and building parts, fuels, building and facade types, cooling, airtightness,
 * orientation, PV cell types and tap-water classes. None assigns explicit values, so each member's
 * underlying int is its position counted from zero. The first member is what an unassigned field
 * or default(...) holds. Inserting or reordering members shifts the numbers of every member after
 * it, which matters wherever those numbers are stored or compared.
 */
namespace Regelgeving.EzieData
{
    public enum EzieApparaatType
    {
        Overig,
        Koelkast,
        Vaatwasser,
        Wasmachine,
        Wasdroger,
        Televisie,
        Computer,
        ElektrischeKachel,
        Airco,
        Waterbed,
        Aquarium,
        Zwembad,
        Sauna,
        Zonnebank
    }

    /// <summary>
    /// Onbekend comes first, so an unset value reads as unknown rather than as any efficiency
    /// level.
    /// </summary>
    public enum EzieApparaatVerbruikType
    {
        Onbekend,
        Traditioneel,
        Zuinig,
        ExtraZuinig
    }

    public enum EzieBegrenzing
    {
        Buiten,
        Kruipruimte,
        Grond,
        AOR,
        AOS,
        SterkGeventileerdeRuimte,
        Water,
        AangrenzendeRekenzone,
        AangrenzendeVerwarmdeRuimteAnderGebouw
    }

    public enum EzieBouwtype
    {
        Traditioneel,
        Gemengd,
        Houtskeletbouw
    }

    public enum EzieBrandstof
    {
        Elektriciteit,
        Aardgas,
        Stookolie,
        HoutBiomassa,
        ExterneWarmte,
        ExterneKoude
    }

    public enum EzieComputerType
    {
        OudeDesktop,
        ModerneDesktop,
        Laptop
    }

    public enum EzieConstructiedeelType
    {
        Wand,
        Raam,
        Dak,
        Vloer
    }

    public enum EzieDoucheWTWType
    {
        Koudepoort,
        Inlaat,
        KoudepoortEnInlaat
    }

    public enum EzieDouchekopType
    {
        Waterbesparend,
        Traditioneel,
        Luxe
    }

    public enum EzieFornuisType
    {
        Gas,
        Elektrisch,
        Inductie
    }

    public enum EzieGebouwtype
    {
        TussenKap,
        HoekKap,
        VrijKap,
        VrijHalfKap,
        TussenPlat,
        HoekPlat,
        VrijPlat,
        AppStand,
        AppStandHoek,
        AppTop,
        AppTopHoek,
        AppBovensteLaag,
        AppOndersteLaag,
        AppTussenLaag,
        AppGeheel,
        AppTopKap,
        AppTopHoekKap
    }

    public enum EzieGebruikFrequentie
    {
        Continu,
        Dagelijks,
        Wekelijks,
        Jaarlijks
    }

    public enum EzieGebruikType
    {
        Keer,
        Minuten,
        Uren
    }

    public enum EzieGeveltype
    {
        Standaard,
        VoorzetOpen,
        VoorzetDicht,
        Volgevel
    }

    public enum EzieKoelSysteemSubType
    {
        ZonderVerdereSpecificaties,
        HTafgiftesysteem,
        Verdamping,
        HTafgiftesysteemEnVerdamping,
        LTkoudebron,
        HTafgiftesysteemEnLTkoudebron
    }

    /// <summary>
    /// Geen is the zero member, so a cooling type left unset means no cooling system.
    /// </summary>
    public enum EzieKoelSysteemType
    {
        Geen,
        Absorptiekoeling,
        AbsorptiekoelingOpExterneWarmte,
        AbsorptiekoelingOpWKK,
        Compressiekoeling,
        Dauwpuntkoeling,
        ExterneKoudelevering,
        Koudeopslag
    }

    public enum EzieLigging
    {
        Beschut,
        Gemiddeld,
        Open
    }

    /// <summary>
    /// Onbekend is the zero member and the value EzieInvoerVentilatie starts from; A to D follow as
    /// 1 to 4.
    /// </summary>
    public enum EzieLuchtdichtheidsklasse
    {
        Onbekend,
        A,
        B,
        C,
        D
    }

    public enum EzieLuchtlekheid
    {
        ViaDak,
        Gemiddeld,
        ViaGevels
    }

    /// <summary>
    /// Geen is the zero member and the value the solar collector input starts from.
    /// </summary>
    public enum EzieNaverwarmerType
    {
        Geen,
        Voorverwarmer,
        NaverwarmingGas,
        NaverwarmingElektriciteit
    }

    /// <summary>
    /// The eight directions run clockwise from N in steps of one, so N is 0 and NW is 7; N is the
    /// default orientation in both the PV and the collector input.
    /// </summary>
    public enum EzieOrientatie
    {
        N,
        NO,
        O,
        ZO,
        Z,
        ZW,
        W,
        NW
    }

    public enum EzieOvenType
    {
        Gas,
        Elektrisch
    }

    public enum EziePVcelType
    {
        MonokristallijnSilicium,
        MultikristallijnSilicium,
        AmorfSiliciumEnkelvoudigeJunctie,
        MultiJunctieAmorfSilicium,
        KoperIndiumGalliumDiselenide,
        Cadmiumtelluride
    }

    public enum EzieSpoelbegrenzerType
    {
        Geen,
        Helft,
        Alle
    }

    /// <summary>
    /// Aanrecht is the zero member, ahead of CW1 to CW4, so CW1 has value 1 and CW4 has value 4.
    /// </summary>
    public enum EzieTapwaterCWKlasse
    {
        Aanrecht,
        CW1,
        CW2,
        CW3,
        CW4
    }
}
