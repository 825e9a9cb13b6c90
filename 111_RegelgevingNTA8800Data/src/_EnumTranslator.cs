using static Regelgeving.NTA8800Data.Constants;

namespace Regelgeving.NTA8800Data
{
    /// <summary>
    /// No explicit values, so members are numbered by position: ODA_req is 0, ODA_eff is 1, and so
    /// on. Inserting or reordering a member changes the number of every member after it, including
    /// any stored numbers.
    /// </summary>
    public enum AirFlowType
    {
        ODA_req,
        ODA_eff,
        lea_ref,
        lea_in,
        lea_out,
        vent_in,
        vent_out,
        argI_in,
        argI_out,
        argII_in,
        argII_out,
        comb_in,
        comb_out,
        SUP_dis,
        SUP_dis_in,
        SUP_dis_out,
        ETA_dis,
        ETA_dis_in,
        ETA_dis_out,
    }
    /// <summary>
    /// Unknown is 0, so an unset field of this type reads as Unknown rather than as a real class.
    /// </summary>
    public enum AirTightnessClass
    {
        Unknown = 0,
        LUKA_A = 1,
        LUKA_B = 2,
        LUKA_C = 3,
        LUKA_D = 4,
        NoConduit = 5
    }

    public enum BuildingLayerEnum
    {
        Unknown = 0,
        SingleLayer = 1,
        MultiLayer = 2
    }

    public enum BuildingPositionEnum
    {
        Unknown = 0,
        Middle = 1,
        End = 2,
        Detached = 3
    }
    /// <summary>
    /// Unknown is 13, not 0. An unset field of this type therefore defaults to Geyser (0), not
    /// Unknown.
    /// </summary>
    public enum CombustionDeviceType
    {
        Geyser = 0,
        OpenDecorativeDevice = 1,
        BathGeyser = 2,
        GasBoiler = 3,
        CentralBoiler = 4,
        DecorativeNaturalTypeI = 5,
        DecorativeMechanical = 6,
        DecorativeNaturalTypeII = 7,
        OpenFire = 8,
        HeaterGas = 9,
        HeaterOil = 10,
        HeaterCoal = 11,
        HeaterOther = 12,
        /// <summary>
        /// Unknown sits last, so it does not follow a "0 means unknown" rule. Checks for an unset
        /// value must test Unknown explicitly.
        /// </summary>
        Unknown = 13

    };
    public enum CondensorSystemType
    {
        None = 0,
        ClosedSystem = 1,
        OpenSystem = 2,
        DryCooler = 3,
        SoilStorage = 4,
        SurfaceWater = 5
    };
    public enum ConduitType
    {
        UninsulatedVerticalConduit = 0,
        InsulatedVerticalConduit = 1,
        NoConduit = 2
    }

    /// <summary>
    /// These are const strings, so their text is copied into every assembly that uses them at
    /// compile time. Changing a text requires rebuilding those assemblies as well.
    /// </summary>
    public static class ConstantsV3
    {
        /// <summary>
        /// t711 entries describe floor constructions and t712 entries describe wall constructions.
        /// The same construction kind appears under both prefixes with different text, so the two
        /// sets must not be mixed.
        /// </summary>
        public const string t711_houten = "houten vloeren";
        public const string t711_hsb = "houtskeletbouw (hsb) vloeren";
        public const string t711_sfb = "staalframebouw (sfb) vloeren";
        public const string t711_vloerenGeïsoleerdAanBinnenzijde = "vloeren geïsoleerd aan binnenzijde";
        public const string t711_staalBeton = "staal-beton vloeren";
        public const string t711_nietMassievebetonnen = "niet-massieve betonnen vloeren zoals kanaalplaatvloeren en cassettevloeren";
        public const string t711_massieveBetonnen = "massieve betonnen vloeren";

        public const string t712_hsb = "houtskeletbouw (hsb)";
        public const string t712_sfb = "staalframebouw (sfb)";
        public const string t712_staalSkeletbouw = "staalskeletbouw";
        public const string t712_geïsoleerdAanBinnenzijde = "wanden geïsoleerd aan binnenzijde";
        public const string t712_dragendMetselwerk = "dragend metselwerk";
        public const string t712_betonnenKolomLiggerSkeletbouw = "betonnen kolom-ligger skeletbouw";
        public const string t712_betonnenWandVloerSkeletbouw = "betonnen wand-vloer skeletbouw";

    }
    /// <summary>
    /// The members rise with mass, so ordinal comparison orders them from light to heavy, except
    /// that Unknown (0) sorts below the lightest class.
    /// </summary>
    public enum ConstructionMassType
    {
        Unknown = 0,
        MassSmaller250 = 1,
        MassBetween250and500 = 2,
        MassBetween500and750 = 3,
        MassGreater750 = 4

    }


    public enum ConstructionMethodMassType
    {
        Unknown = 0,
        Light = 1,
        Heavy = 2,
        VeryHeavy = 3
    }

    public enum CoolingEmissionTypeEnum
    {
        Unknown = 0,
        FloorCooling = 1,
        WallCooling = 2,
        CeilingCooling = 3,
        FanConvectorCeiling = 4,
        FanConvectorWall = 5
    }


    public enum CoolingGeneratorTypeEnum
    {
        Unknown = 0,
        CompressionCooling = 1,
        AbsorptionCooling = 2,
        AbsorptionCoolingWKK = 3,
        ExternalCold = 4,
        FreeCooling = 5
    }

    public enum CwClass
    {
        Unknown = 0,
        CW1 = 1,
        CW2 = 2,
        CW3 = 3,
        CW4 = 4,
        CW5 = 5,
        CW6 = 6
    }

    public enum DaylightControl
    {
        /// <summary>
        /// 0 Geen of handmatige daglichtsturing
        /// </summary>
        NoneOrManualDaylightControl = 0,
        /// <summary>
        /// 1 Automatische daglichtsturing
        /// </summary>
        AutomaticDaylightControl = 1,
        /// <summary>
        /// 2 Automatische daglichtsturing met dimfunctie
        /// </summary>
        AutomaticDaylightControlWithDimming = 2,
    }
    public enum DaylightType
    {
        /// <summary>
        /// 0 venster
        /// </summary>
        Window = 0,
        /// <summary>
        /// 1 lichtstraat
        /// </summary>
        Skylight = 1,

    }
    /// <summary>
    /// These values serve as keys in ResultsHeatingCooling.DeltaThetas, so renumbering them changes
    /// which stored entry each key reaches.
    /// </summary>
    public enum DeltaThetaEnum
    {
        hydr = 0,
        str = 1,
        ctr = 2,
        rad = 3,
        emb = 4,
        im_emt = 5,
        im_ctr = 6,
        roomaut = 7
    }

    /// <summary>
    /// Numbered by position: D10_8 is 0 and UnknowOther is 11. Adding a diameter anywhere but at
    /// the end shifts the numbers of the UnknowIndividual and UnknowOther members.
    /// </summary>
    public enum Diameter
    {
        D10_8, D12_10, D15_13, D22_19_8, D28_25_6, D35_32_4, D42_39_4, D54_51, D67_63_2, D80_75_8, UnknowIndividual, UnknowOther
    }
    public enum DistributionMediumEnum
    {
        DoesNotApply = 0,
        AirInsideWall = 1,
        AirOutsideWall = 2,
        Water = 3
    }
    public enum EmitterTypeEnum
    {
        DoesNotApply = 0,
        Radiator = 1,
        Convector = 2,
        Panel = 3,
        Air = 4,
        Floor = 5,
        Wall = 6,
        Ceiling = 7
    }
    /// <summary>
    /// These members are the keys of ResultsHeatingCooling.E_ci. Unknown (0) is a valid key like
    /// the others, so results booked under an unset carrier land in that entry.
    /// </summary>
    public enum EnergyCarrierEnum
    {
        Unknown = 0,
        Electricity = 1,
        Gas = 2,
        FuelOil = 3,
        BiomassActivityDecree = 4,
        BiomassAppendixR = 5,
        BiomassOther = 6,
        ExternalHeatSupplyWithCertificate = 7,
        ExternalHeatOther = 8,
        ExternalColdSupplyWithCertificate = 9,
        ExternalColdOther = 10
    }
    /// <summary>
    /// Lower values are better labels (Aplus 0 to G 7). Unknown is 8, so a "worse than" comparison
    /// by number treats Unknown as worse than G unless it is excluded first.
    /// </summary>
    public enum EnergyLabel
    {
        /// <summary>
        /// 0 A+
        /// </summary>
        Aplus = 0,

        /// <summary>
        /// 1 A
        /// </summary>
        A = 1,

        /// <summary>
        /// 2 B
        /// </summary>
        B = 2,

        /// <summary>
        /// 3 C
        /// </summary>
        C = 3,

        /// <summary>
        /// 4 D
        /// </summary>
        D = 4,

        /// <summary>
        /// 5 E
        /// </summary>
        E = 5,

        /// <summary>
        /// 6 F
        /// </summary>
        F = 6,

        /// <summary>
        /// 7 G
        /// </summary>
        G = 7,

        /// <summary>
        /// 8 ONBEKEND
        /// </summary>
        Unknown = 8
    }


    public enum Environment
    {
        Heated = 0,

        Unheated = 1,

    }
    /// <summary>
    /// No explicit values, so the order of declaration defines the numbers, 0 to 3.
    /// </summary>
    public enum FanControlType
    {
        ThrottleControl,
        ValveAdjustment,
        SpeedControl,
        Other
    }
    public enum FloorTypeEnum
    {
        Unknown = 0,
        GroundFloor = 1,
        MiddleFloor = 2,
        TopFloor = 3
    }

    public enum FreeCoolingType
    {
        Unknown = 0,
        ColdStorageOpenSystem = 1,
        ColdStorageClosedSystem = 2,
        DewPointCooling = 3,
        SurfaceWater = 4
    }


    public enum HeatPumpSourceEnum
    {
        Unknown = 0,
        Earth = 1,
        Groundwater = 2,   
        SurfaceWater = 3,    
        OutsideAir = 4,    
        InsideAir = 5
    }

    /// <summary>
    /// The bands rise with temperature from 1 to 4. Unknown (0) sorts below the coldest band in any
    /// numeric comparison.
    /// </summary>
    public enum HeatPumpSourceTemperatureEnum
    {
        Unknown = 0,
        SmallerThan15 = 1,
        Between15and20 = 2,
        Between20and40 = 3,
        GreaterThan40 = 4
    }
    /// <summary>
    /// parameterwaarde 1 = Vuur,
    ///                 2 - Koude,
    ///                 3 - vuur&amp;koude,
    ///                 4 - geen
    /// </summary>
    public enum HeatSourceType
    {
        Heat = 0,
        Cold = 1,
        HeatAndCold = 2,
        Unknown = 3
    }


    public enum HeaterTypeEnum
    {
        Unknown = 0,
        FreeStandingWood = 1,
        BuiltIn = 2,
        AccumulatingDevice = 3,
        Pellet = 4,
        ManuallyOperated = 5,
        AutomaticallyOperated = 6,
        
    }


    /// <summary>
    /// Ordered by boiler class from CR to HRe, with Unknown at 0.
    /// </summary>
    public enum HeatingBoilerTypeEnum
    {
        Unknown = 0,
        CR = 1,
        VR = 2,
        HR100 = 3,
        HR104 = 4,
        HR107 = 5,
        HRe = 6
    }

    public enum HeatingGeneratorTypeEnum
    {
        Unknown = 0,
        CentralElectric = 1,
        LocalWithDrain = 2,
        LocalWithoutDrain = 3,
        AirHeating = 4,
        Boiler = 5,
        BoilerWKK = 6,
        Heatpump = 7,
        SorptionHeatpump = 8
    }


    public enum HydraulicTuningCoolingEnum
    {
        OnePipeUnknown = 0,
        StaticallyBalancedNoGroupBalancing = 1,
        StaticallyBalancedWithGroupBalancing = 2,
        StaticallyBalancedWithDynamicGroupBalancing = 3,
        DynamicallyBalancedWithDynamicGroupBalancing = 4
    }

    public enum HydraulicTuningHeatingEnum
    {
        OnePipeUnknown = 0,
        StaticallyBalancedPerCircuit = 1,
        DynamicallyBalancedPerCircuit = 2,
        DynamicallyBalancedPerCircuitLimitingReturn = 3,
        DynamicallyBalancedPerCircuitSupplyReturnDifference = 4,
        TwoPipeUnknown = 5,
        StaticallyBalancedPerPanel = 6,
        StaticallyBalancedPerPanelWithBalancedGroups = 7,
        StaticallyBalancedPerPanelWithDynamicallyBalancedGroups = 8,
        DynamicallyBalancedPerPanel = 9
    }


    // Numbers are used by parameter 
    public enum IndividualDeviceType
    {
        GasUpTo70kW = 0,
        GasHWGaskeur = 1,
        GasHWCW = 2,
        GasKitchenGeyser = 3,
        GasCombiGaskeur = 4,
        GasCombiHRCW = 5,
        GasCombiMicroCHP = 6,
        GasUnknown = 7,
        ElectricHPVentilation = 8,
        ElectricHPVentilationT = 9,
        ElectricHPWaterT = 10,
        ElectricHPBottomT = 11,
        CombiHPSourceOtherThanVentilation = 12,
        HeatPumpUnknown = 13,
        ElectricBoiler = 14,
        ElectricFlowDevice = 15,
        SolidFuel = 16

    }
    public enum InstallationLocation
    {
        Inside = 0,
        Outside = 1
    }
    public enum InstallationPeriodEnum
    {
        Pre_1980 = 0,
        Between_1980_1995 = 1,
        From_1995 = 2
    }

    public enum InsulatedValvesBrackets
    {
        NotInsulated = 0,
        Insulated = 1,
        Unknown = 2
    }

    /// <summary>
    /// The thickness rises with the value up to T25mm (4). Unknown is 5, so a "thicker than" test
    /// by number counts Unknown as thickest unless it is excluded.
    /// </summary>
    public enum InsulationThickness
    {
        T0mm = 0,
        T10mm = 1,
        T15mm = 2,
        T20mm = 3,
        T25mm = 4,
        Unknown = 5
    }
    public enum LightingDectectionSystem
    {
        ManualOnOffSwitchOtherSystemsUnknown = 0,
        ManualOnOffSwitchSweepSwitch= 1,
        AutomaticOnDimmed = 2,
        AutomaticOnOff = 3,
        ManualOnDimmed = 4,
        ManualOnAutomaticOff=5

    }
    public enum LightingSystem
    {
        WithoutCompensation = 0,
        LineairFluorescence = 1,
        Led = 2
    }
    // Numbers are used by parameter 
    public enum LightingTechnology
    {
        WithoutSeparateBallast = 0,
        LedTechnology = 1,
        T5 = 2,
        T8HighFrequency = 3,
        T8Fluorescence = 4,
        T12 = 5,
        Compact = 6,
        Unknown = 7

    }
    /// <summary>
    /// No explicit values: None is 0, so an unset field reads as None.
    /// </summary>
    public enum LocationAHUType
    {
        None,
        InsideHeatedZone,
        OutsideHeatedZone
    }
    /// <summary>
    /// NEN7120 parameter iso verwarming khv's t
    /// </summary>
    public enum LossesDueToConnections
    {
        NoThermalBridges = 0,
        BoilerInsulatedPipes = 1,
        InsulationOfTpieces = 2,
        NormalOnlyStraightPartsInsulated = 3,
        NormalMoreThan4Connections = 4,
        Uninsulated = 5,
        Unknown = 6
    }

    /// <summary>
    /// The only defined values are 1 and 3. default(MethodOfReturn), and any field never assigned,
    /// is 0, which matches no member, so a switch over this enum needs a default branch.
    /// </summary>
    public enum MethodOfReturn
    {
        FlatRate = 1, // vaste opzet
        DetailedMethod = 3  // gedetailleerde methode

    }
    public enum Obstruction
    {
        FlatRate = 0,
        MinimalObstruction = 1,
        CompleteObstruction = 2
    }
    public enum OrientationShowerHeatRecoveryUnit
    {
        Horizontal = 0,
        Vertical = 1,
        Unknow = 2
    }
    /// <summary>
    /// The values start at 1. An unassigned field holds 0, which is neither None nor
    /// ConstantDeltaP.
    /// </summary>
    public enum PumpControl
    {
        None = 1,
        ConstantDeltaP = 2
    }

    public enum PvtSystem
    {
        None = 0,
        SystemAccordingToENISO9806 = 1,
        Uncovered = 2,
        SingleGlass = 3

    }


    public enum RadiatorPositionEnum
    {
        DoesNotApply = 0,
        InternalWall = 1,
        ExternalGlassNoRadiationProtection = 2,
        ExternalGlassWithRadiationProtection = 3,
        ExternalWall = 4
    }

    /// <summary>
    /// NEN7120 parameter daktt_type
    /// </summary>
    public enum RoofTypeEnum
    {
        Unknown = 0,
        Flat = 1,
        HalfFlat = 2,
        Pitched = 3
    }
    public enum ShowerHeatRecoveryUnitConnectionMethod
    {
        NoDWTW = 0,
        ColdPortAndInlet = 1,

        ColdPort = 2,
        InletDevice = 3,

        DifferentDwtwCollective = 4,
        Unknown = 5
    }

    public enum SummerNightVentilationType
    {
        None = 0,                   // zomernachtventilatie  *.Vnat.nachtver_typ : geen
        Manual = 1,                 // zomernachtventilatie  *.Vnat.nachtver_typ : handmatig
        Automatic = 2,              // zomernachtventilatie  *.Vnat.nachtver_typ : automatisch
        AutomaticWithTemperature = 3// zomernachtventilatie  *.Vnat.nachtver_typ : automatisch, met temperatuurmeting
    }

    public enum SunBlindsColorType
    {
        Unknown = 0,
        Dark = 1,
        White = 2,
        Other = 3
    }
    public enum SunBlindsControlType
    {
        Unknown = 0,
        ManualWithLightProtection = 1,
        ManualNoLightProtection = 2,
        Automatic = 3
    }
    public enum SunBlindsType
    {
        None = 0,
        Screens = 1,
        Blinds = 2,
        RollerShutter = 3,
        MetallizedFabrics = 4,
        FoldingArmAwning = 5,
        Awning = 6
    }
    public enum SurfaceHeatingInsulationEnum
    {
        NoInsulation = 0,
        MinimumInsulation = 1,
        DoubleInsulation = 2
    }

    public enum SurfaceHeatingSystemEnum
    {
        FloorHeating = 0,               //vloerverwarmingssysteem
        FloorHeatingDrySystem = 1,      //vloerverwarming, droogbouwsysteem
        FloorHeatingThinCoating = 2,    //vloerverwarming, dunne toplaag
        WallHeating = 3,                //wandverwarmingssysteem
        CeilingHeating = 4              //plafondverwarming
    }
    public enum TemperatureControlCoolingEnum
    {
        Unknown = 0,
        IndividualPerRoom = 1,
        IndividualPerRoomWithManualOverride = 2,
        NetworkControlled = 3
    }
    public enum TemperatureControlHeatingEnum
    {
        CentrallyControlled = 0,
        IndividualPerRoom = 1,
        IndividualPerRoomWithManualOverride = 2,
        NetworkControlledWithManualOverride = 3,
        CentrallyControlledDecentralAdjustment = 4,
        PControllerPerRoom = 5,
        PIControllerPerRoom = 6,
    }

    public enum TemperatureLevel
    {
        Unknown = 0,
        Level6Cto12C = 1,
        Level12Cto16C = 2,
        Level12Cto18C = 3,
        Level17Cto21C = 4
    }
    public enum TypeOfCirculationSystem
    {
        None = 0,
        Tapwater = 1,
        CvWater = 2,
    }
    /// <summary>
    /// The values start at 1. An unassigned field holds 0, which is not a named member.
    /// </summary>
    public enum TypeOfCollector
    {
        Unglazed = 1,
        Glazed = 2,
        NotApplicable = 3,
        VacuumTubeCollector = 4,
    }
    public enum TypeOfCover
    {
        NotAvailable = 0,
        SingleGlazedSystems = 1,
        UncoveredSystems = 2,
    }
    public enum TypeOfGenerator
    {
        Electric = 0,
        Other = 1,
    }
    public enum TypeOfHumidification
    {
        None = 0,
        Misting = 1,
        SteamHumidifier = 2,
    }
    public enum TypeOfIndirectHeatedVessel
    {
        /// <summary>
        /// CW w.o.DHW
        /// </summary>
        CR = 0,
        /// <summary>
        /// CV w.DHW
        /// </summary>
        VR = 1,
        HR100_104 = 2,
        HR107 = 3,
        CHP = 4,
        Biofuel = 5,
        HeatSupply = 6,
        HeatPump = 7,
        Unknown = 8
    }
    public enum TypeOfInstallation
    {

        Individually = 0,
        Collective = 1,
        GasBoilers = 2,
        HeatSupply = 3,
        BoosterHeatPump = 4,
        HeatPumpBoiler = 5,
    }

    public enum TypeOfIntegrationAndVentilationOfSolarPanels
    {
        NotVentilated = 0,
        ModeratelyVentilated = 1,
        HighlyVentilated = 2,
    }


    /// <summary>
    /// OtherOrNone and None share the value 1, so they are equal in every comparison and switch.
    /// Enum.Parse of either name yields 1, but ToString and Enum.GetName may return either name. A
    /// switch cannot list both as separate cases, because that is a compile error.
    /// </summary>
    public enum TypeOfLatentHeatRecovery
    {
        HeatWheel = 0,
        OtherOrNone = 1,
        None = 1 // DUPLICATE wordt niet in GUI gebruikt
    }


    /// <summary>
    /// overheidvull = 0
    /// vaste opzet = 1
    /// vaste opzet met overstek = 2
    /// vaste opzet met zijbelemmering links = 3
    /// vaste opzet met zijbelemmering rechts = 4
    /// vaste opzet met zijbelemmering rechts en links = 5
    /// volledige belemmering = 6
    /// </summary>
    public enum TypeOfObstruction
    {
        MinimalObstruction = 0,
        FlatRateParallel = 1,
        FlatRateOverhang = 2,
        FlatRateSideBarrierLeft = 3,
        FlatRateSideBarrierRight = 4,
        FlatRateSideBarrierBoth = 5,
        CompleteObstruction = 6
    }
    /// <summary>
    /// PV module types are split by material and installation period. Monocrystalline types run
    /// from 0 to 4 and multicrystalline types from 5 to 9, each in increasing period order, with
    /// thin-film kinds from 10 onward. Inserting a period shifts every later number.
    /// </summary>
    public enum TypeOfPvModule
    {
        MonocrystallineSiliconInstalledBefore2001 = 0,
        MonocrystallineSiliconInstalledBetween2001And2010 = 1,
        MonocrystallineSiliconInstalledBetween2011And2014 = 2,
        MonocrystallineSiliconInstalledBetween2015And2017 = 3,
        MonocrystallineSiliconInstalledFrom2018 = 4,
        MulticrystallineSiliconPlacedBefore2001 = 5,
        MulticrystallineSiliconPlacedBetween2001And2010 = 6,
        MulticrystallineSiliconPlacedBetween2011And2014 = 7,
        MulticrystallineSiliconPlacedBetween2015And2017 = 8,
        MulticrystallineSiliconPlacedFrom2018 = 9,

        ThinFilmSolarCells = 10,
        AmorphousSiliconSolarCellWithSingleJunction = 11,
        MultiJunctionAmorphousSiliconBasedSolarCells = 12,
        CopperIndiumGalliumDiselenide = 13,
        CadmiumTelluride = 14,
    }

    public enum TypeOfSolarWaterHeater
    {
        PreHeater = 0,
        PostHeater = 1
    }

    /// <summary>
    /// None (0) means no solar water heater, so an unset field reads as "no system".
    /// </summary>
    public enum TypeOfSolarWaterHeaterSystem
    {
        None = 0,//zonneboiler, type drager
        Tapwater = 1,//zonneboiler, type drager, tapwater
        TapPlusCv = 2//zonneboiler, type drager, tapwater + Cv (waterzijdig geen doorgestoken systeem)
    }
    /// <summary>
    /// DirectlyHeatedVessel is 0, so an unset field reads as directly heated rather than as Unknown
    /// (2).
    /// </summary>
    public enum TypeOfStorageVessel
    {
        DirectlyHeatedVessel = 0,
        IndirectlyHeatedVessel = 1,
        Unknown = 2
    }
}
