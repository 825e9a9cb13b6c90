/*
 * Defines the value sets that tag inputs and results of the calculation as enums, plus ConstantsV3
 * with fixed construction texts. Where an enum has Unknown, None or a similar member at 0, a
 * default or unassigned field reads as that member. Some enums instead number members by position
 * or start at 1. Several enums keep English and Dutch names side by side under distinct numbers,
 * and EnergyCarrierEnum and TypeOfLatentHeatRecovery also give one number to more than one name.
 * EnergyCarrierEnum and DeltaThetaEnum are the key types of the E_ci and DeltaThetas dictionaries
 * in ResultsHeatingCooling, so their numbers decide which entry a value reaches.
 */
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
        /// <summary>
        /// OtherZoneFlowMax is set to 19, which is exactly one past ETA_dis_out (18 by position),
        /// so the values run from 0 to 69 without a gap. If a name is inserted above this line,
        /// ETA_dis_out becomes 19 and shares its value with OtherZoneFlowMax.
        /// </summary>
        OtherZoneFlowMax = 19,
        q_V_dis_req = 20,
        nat_mwa = 21,
        nat_totaal = 22,
        nat_mvhr = 23,
        qvent = 24,
        mech_mwa = 25,
        mech_mvhr = 26,
        TotalUsedInBalance = 27,
        TotalBalanced = 28,
        Mechanical_Supply_permanent = 29,
        ODA_Required = 30,
        SUP_ODA = 31,
        ODA = 32,
        q_normative = 33,
        q_V_leak = 34,
        q_V_leak_eff = 35,
        q_V_SUP_eff_dis_in_Theta_SUP_dis_out = 36,
        q_V_eff_win = 37,
        q_V_comb = 38,
        q_V_ETA_ODA = 39,
        q_V_eff_inf = 40,
        q_V_SUP_eff_dis_out = 41,
        q_V_ETA_eff_dis_out = 42,
        q_V_comb_inv = 43,
        q_V_SUP_fict_in_dis_in = 44,
        q_V_SUP_fict_out_dis_out = 45,
        q_V_ETA_fict_in_dis_out = 46,
        q_V_ETA_fict_out_dis_in = 47,
        q_V_SUP = 48,
        q_V_ODA = 49,
        q_V_SUP_fictief = 50,
        q_V_ETA_fictief = 51,
        q_V_SUP_zi_mi_dis_in = 52,
        q_V_ETA_zi_mi_dis_out = 53,
        q_V_debiet_zi_mi_O_staand_dikte = 54,
        q_V_debiet_zi_mi_O_staand_oppervlak = 55,
        q_V_nat_elvv_zi_mi_nat = 56,
        q_V_debiet_zi_mi_C_liggend_dikte = 57,
        q_V_comb_zi_mi_toev = 58,
        q_V_nat_vent_zi_mi_stack = 59,
        q_V_debiet_zi_mi_C_liggend_oppervlak = 60,
        q_V_comb_zi_mi_afv = 61,
        q_V_SUP_aanu_zi_mi = 62,
        q_V_SUP_rec_zi_uit_vent = 63,
        q_V_ETA_rec_zi_mi = 64,
        q_V_ETA_aanu_zi_mi = 65,
        q_V_eff_zi_mi_heat = 66,
        q_V_mech_zi_mi = 67,
        q_V_nat_elvv_zi_mi_nat_setupPt = 68,
        /// <summary>
        /// A member added after this one without a value gets 70, because an implicit value is one
        /// more than the member before it.
        /// </summary>
        q_V_nat_elvv_zi_mi_nat_setupPl = 69
    }
    /// <summary>
    /// Unknown is 0, so an unset field of this type reads as Unknown rather than as a real class.
    /// </summary>
    public enum AirTightnessClass
    {
        Unknown = 0,
        /// <summary>
        /// LUKA_A to LUKA_D (1 to 4) and A to D (9 to 12) are different values. LUKA_B == B is
        /// false, so a check for one letter class matches only the spelling it names.
        /// </summary>
        LUKA_A = 1,
        LUKA_B = 2,
        LUKA_C = 3,
        LUKA_D = 4,
        NoConduit = 5,
        /// <summary>
        /// Class3 (6) and AirTightnessClass3 (7) are distinct values, and so are NoConduit (5) and
        /// GeenLuchttoevoerkanaal (13).
        /// </summary>
        Class3 = 6,
        AirTightnessClass3 = 7,
        Overig = 8,
        A = 9,
        B = 10,
        C = 11,
        D = 12,
        GeenLuchttoevoerkanaal = 13
    }

    /// <summary>
    /// Unknown is 0, so a field that is never assigned reads as Unknown. MultiLayer (2) and
    /// Multi_Layer (3) are different values, so an equality test on one never matches the other.
    /// </summary>
    public enum BuildingLayerEnum
    {
        Unknown = 0,
        SingleLayer = 1,
        MultiLayer = 2,
        Multi_Layer = 3,
        StackedBuilding = 4
    }

    /// <summary>
    /// Unknown is 0, so a field that is never assigned reads as Unknown. Casting an integer above 3
    /// gives an unnamed value, which only a default branch of a switch catches.
    /// </summary>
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
        Unknown = 13,
        /// <summary>
        /// Values from 14 upward come after Unknown (13). A range test such as value &lt; Unknown
        /// therefore selects only Geyser to HeaterOther (0 to 12).
        /// </summary>
        GasBoilerConventionalOpenWithPilotFlame = 14,
        GasBoilerPilotDrain = 15,
        GasBoilerPilotDrain1 = 16,
        GasWaterHeater = 17,
        Other = 18,
        Overig = 19,
        /// <summary>
        /// The Dutch names from 20 to 32 have their own numbers. For example, CvKetel (24) is not
        /// equal to CentralBoiler (4), and OpenHaard (28) is not equal to OpenFire (8).
        /// </summary>
        AfvoerloosGeiser = 20,
        AfvoerloosSfeertoestel = 21,
        Badgeiser = 22,
        /// <summary>
        /// Gasboiler (23) and GasBoiler (3) differ only in letter case. Enum.Parse is
        /// case-sensitive by default, so the exact spelling of the text decides which value comes
        /// back.
        /// </summary>
        Gasboiler = 23,
        CvKetel = 24,
        SfeerhaardNatuurlijkT1 = 25,
        SfeerhaardNatuurlijkT2 = 26,
        SfeerhaardMechanischT2 = 27,
        OpenHaard = 28,
        KachelGas = 29,
        KachelOlie = 30,
        KachelKolen = 31,
        KachelVastBrandstof = 32,
        ObstructedFlueGasDischarger = 33,
        FlueGasDischarger = 34,
        Atmosferisch = 35,
        LTVoorzetting = 36
    };
    public enum CondensorSystemType
    {
        /// <summary>
        /// None is 0, so an unassigned field reads as no condenser system. Ground (6) and Bodem
        /// (16) are separate values.
        /// </summary>
        None = 0,
        ClosedSystem = 1,
        OpenSystem = 2,
        DryCooler = 3,
        SoilStorage = 4,
        SurfaceWater = 5,
        Ground = 6,
        WaterOpenAboveGround = 7,
        Dry = 8,
        WaterClosed = 9,
        WaterOpen = 10,
        Outside = 11,
        GasAbsorptie = 12,
        GasEngine = 13,
        MotorCompresie = 14,
        Zon = 15,
        Bodem = 16
    };
    public enum ConduitType
    {
        /// <summary>
        /// UninsulatedVerticalConduit is 0, so an unassigned field reads as that conduit type, not
        /// as NoConduit (2).
        /// </summary>
        UninsulatedVerticalConduit = 0,
        InsulatedVerticalConduit = 1,
        NoConduit = 2,
        Insulated = 3,
        NotInsulated = 4,
        Sanitary = 5,
        HeatingWarmWater = 6,
        Ventilation = 7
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
        /// <summary>
        /// Comparing a string with these constants through == or string.Equals is ordinal and
        /// case-sensitive. Input text must match the case, spacing and punctuation exactly.
        /// </summary>
        public const string t711_hsb = "houtskeletbouw (hsb) vloeren";
        public const string t711_sfb = "staalframebouw (sfb) vloeren";
        /// <summary>
        /// The letter ï appears in both the name and the text. An input string that holds the same
        /// letter in decomposed form (i plus a combining diaeresis) does not compare equal under
        /// ordinal comparison.
        /// </summary>
        public const string t711_vloerenGeïsoleerdAanBinnenzijde = "vloeren geïsoleerd aan binnenzijde";
        public const string t711_staalBeton = "staal-beton vloeren";
        public const string t711_nietMassievebetonnen = "niet-massieve betonnen vloeren zoals kanaalplaatvloeren en cassettevloeren";
        public const string t711_massieveBetonnen = "massieve betonnen vloeren";

        /// <summary>
        /// The t712 texts for hsb and sfb are prefixes of the t711 texts: "houtskeletbouw (hsb)
        /// vloeren" starts with "houtskeletbouw (hsb)". A StartsWith or Contains test with a t712
        /// text therefore also matches the floor text.
        /// </summary>
        public const string t712_hsb = "houtskeletbouw (hsb)";
        public const string t712_sfb = "staalframebouw (sfb)";
        public const string t712_staalSkeletbouw = "staalskeletbouw";
        /// <summary>
        /// This wall text and t711_vloerenGeïsoleerdAanBinnenzijde share the words "geïsoleerd aan
        /// binnenzijde". Only a whole-string comparison keeps them apart.
        /// </summary>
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
        MassGreater750 = 4,
        /// <summary>
        /// Extralight to Heavy (5 to 8) form a second scale placed numerically above MassGreater750
        /// (4). A test such as value &gt; MassGreater750 is therefore true for Light, even though
        /// the two scales are not comparable.
        /// </summary>
        Extralight = 5,
        Light = 6,
        Medium = 7,
        Heavy = 8
    }


    /// <summary>
    /// Unknown is 0. Light, Heavy and VeryHeavy (1 to 3) and Licht, Middel and Zwaar (4 to 6) are
    /// separate values, so Licht == Light is false.
    /// </summary>
    public enum ConstructionMethodMassType
    {
        Unknown = 0,
        Light = 1,
        Heavy = 2,
        VeryHeavy = 3,
        Licht = 4,
        Middel = 5,
        Zwaar = 6
    }

    public enum CoolingEmissionTypeEnum
    {
        /// <summary>
        /// Unknown is 0, so an unassigned field reads as Unknown rather than as any emitter.
        /// </summary>
        Unknown = 0,
        FloorCooling = 1,
        WallCooling = 2,
        CeilingCooling = 3,
        FanConvectorCeiling = 4,
        FanConvectorWall = 5,
        FloorCoolingNatural = 6,
        WallCoolingNatural = 7,
        CeilingCoolingNatural = 8,
        Convective = 9,
        CeilingCoolingForced = 10,
        WallCoolingForced = 11,
        Radiator = 12,
        Convector = 13,
        /// <summary>
        /// FanCoilUnit (14) and fancoil (20) are different values, and names are matched
        /// case-sensitively. Enum.Parse("fancoil") returns 20, not 14.
        /// </summary>
        FanCoilUnit = 14,
        ActiveChilledBeam = 15,
        ActiveConvector = 16,
        Radiant = 17,
        Induction = 18,
        convectorenKast = 19,
        fancoil = 20,
        verlagenAanUit = 21,
        verlagenP = 22,
        actief = 23,
        vlak = 24
    }


    public enum CoolingGeneratorTypeEnum
    {
        /// <summary>
        /// Unknown (0), None (11) and Onbekend (28) are three distinct values. An equality test on
        /// one of them never matches the other two.
        /// </summary>
        Unknown = 0,
        CompressionCooling = 1,
        AbsorptionCooling = 2,
        AbsorptionCoolingWKK = 3,
        ExternalCold = 4,
        FreeCooling = 5,
        Hybride = 6,
        /// <summary>
        /// Bodem (23) here and Bodem (30) in HeatPumpSourceEnum carry different numbers. Casting
        /// between the two enums goes by number, not by name.
        /// </summary>
        AirHeatExchanger = 7,
        SeasonalCooler = 8,
        WarmteEnKoude = 9,
        External = 10,
        None = 11,
        Absorption = 12,
        Vessel = 13,
        Cooling = 14,
        BoilerForHeating = 15,
        Heatpump = 16,
        DistrictHeating = 17,
        CHP = 18,
        Biomassstove = 19,
        Adsorption = 20,
        ChillerElectric = 21,
        DirectCooler = 22,
        Bodem = 23,
        Compressiekoelmachine = 24,
        Bronvezel = 25,
        BronFreeCoolingEnAirco = 26,
        IndirectFreeCooling = 27,
        Onbekend = 28
    }

    public enum CwClass
    {
        /// <summary>
        /// CW1 to CW6 carry their class digit as their value, so (int)CwClass.CW4 is 4. None is 7,
        /// above CW6, so a test value &gt;= CW4 also matches None unless None is excluded first.
        /// </summary>
        Unknown = 0,
        CW1 = 1,
        CW2 = 2,
        CW3 = 3,
        CW4 = 4,
        CW5 = 5,
        CW6 = 6,
        None = 7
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
        /// <summary>
        /// NoneOrManualDaylightControl (0), NoDaylightControl (5) and None (6) are three distinct
        /// values. A test for "no daylight control" matches only the one it names.
        /// </summary>
        DaylightControlSensorsDimming = 3,
        DaylightControlSensorsNoOsDaylight = 4,
        NoDaylightControl = 5,
        None = 6,
        DaylightMovementDetection = 7,
        DaylightAndMovementDetection = 8
    }
    /// <summary>
    /// There are only two members, and Window is 0, so an unassigned field reads as Window. Casting
    /// any other integer gives an unnamed value.
    /// </summary>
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
        /// <summary>
        /// ResultsHeatingCooling leaves DeltaThetas null after construction, so a dictionary must
        /// be assigned before any key is stored. Lower-case hydr to roomaut (0 to 7) and the
        /// capitalised Str to RoomAut (8 to 15) are separate keys: DeltaThetas[hydr] and
        /// DeltaThetas[Hydr] reach different entries.
        /// </summary>
        hydr = 0,
        str = 1,
        ctr = 2,
        rad = 3,
        emb = 4,
        im_emt = 5,
        im_ctr = 6,
        roomaut = 7,
        Str = 8,
        Ctr = 9,
        Rad = 10,
        Hydr = 11,
        Emb = 12,
        ImEmt = 13,
        ImCtr = 14,
        RoomAut = 15,
        Delta_Theta_str = 16,
        Delta_Theta_ctr = 17,
        Delta_Theta_emb = 18,
        Delta_Theta_veh = 19,
        Delta_Theta_im_emt = 20,
        Delta_Theta_im_sys = 21,
        Delta_Theta_hydr = 22,
        Delta_Theta_roomaut = 23,
        Theta_EMT = 24,
        Theta_CTR = 25,
        Theta_EMB = 26,
        Theta_AH = 27,
        Theta_RH = 28,
        Theta_RG = 29,
        Theta_HYD = 30,
        Theta_RA = 31,
        /// <summary>
        /// Roomaut (32) is a third key besides roomaut (7) and RoomAut (15). A value stored under
        /// one of these names cannot be read back under the others.
        /// </summary>
        Roomaut = 32,
        Im = 33,
        Aqu = 34,
        Hydraulic = 35,
        Control = 36,
        Emitter = 37,
        Other = 38,
        Intermittency_Solar = 39,
        Intermittency = 40,
        Dhw = 41,
        Rooms = 42,
        /// <summary>
        /// These names begin with the Greek letter θ, which is valid in C# identifiers. A string
        /// built with "theta" or "Theta" instead does not parse to them with Enum.Parse.
        /// </summary>
        θ_hydr = 43,
        θ_str = 44,
        θ_ctr = 45,
        θ_rad = 46,
        θ_emb = 47,
        θ_im = 48,
        θ_im_ctr = 49,
        θ_roomaut = 50
    }

    /// <summary>
    /// Numbered by position: D10_8 is 0 and UnknowOther is 11. Adding a diameter anywhere but at
    /// the end shifts the numbers of the UnknowIndividual and UnknowOther members.
    /// </summary>
    public enum Diameter
    {
        /// <summary>
        /// The implicit numbering runs from 0 to 11 along this line, and LessOrEqual1OR1 = 12
        /// continues directly from UnknowOther. If a name is inserted on this line, UnknowOther
        /// becomes 12 and shares its value with LessOrEqual1OR1.
        /// </summary>
        D10_8, D12_10, D15_13, D22_19_8, D28_25_6, D35_32_4, D42_39_4, D54_51, D67_63_2, D80_75_8, UnknowIndividual, UnknowOther,
        LessOrEqual1OR1 = 12,
        GreaterThan1and1OR4to18of2OR1 = 13,
        GreaterThan11OR4and1OR2 = 14,
        GreaterThan1OR2and3OR4 = 15,
        GreaterThan3OR4and1 = 16,
        GreaterThan1and11OR2 = 17,
        GreaterThan11OR2and2 = 18,
        GreaterThan2and21OR2 = 19,
        GreaterThan21OR2and3 = 20,
        GreaterThan4 = 21,
        /// <summary>
        /// C15 and C28 take 22 and 23, right after GreaterThan4 (21). The explicit part of the enum
        /// has no gaps.
        /// </summary>
        C15 = 22,
        C28 = 23
    }
    public enum DistributionMediumEnum
    {
        /// <summary>
        /// DoesNotApply is 0, so an unassigned field reads as DoesNotApply, not as Undefined (7).
        /// Air (8) is separate from Central_air (5) and Decentral_air (6).
        /// </summary>
        DoesNotApply = 0,
        AirInsideWall = 1,
        AirOutsideWall = 2,
        Water = 3,
        Liquid_heat_transfer_medium = 4,
        Central_air = 5,
        Decentral_air = 6,
        Undefined = 7,
        Air = 8,
        Floor = 9
    }
    public enum EmitterTypeEnum
    {
        /// <summary>
        /// DoesNotApply (0) and None (8) are different values. Radiator (1), RadiatorPanel (21) and
        /// RadiatorFanConvector (22) are also separate.
        /// </summary>
        DoesNotApply = 0,
        Radiator = 1,
        Convector = 2,
        Panel = 3,
        Air = 4,
        Floor = 5,
        Wall = 6,
        Ceiling = 7,
        None = 8,
        HoogConvectorOfHoogRendementsketel = 9,
        LageTempOfLBV = 10,
        Hoogtemperatuurverwarming = 11,
        Lageluchttemperatuurverwarming = 12,
        Middentemperatuurverwarming = 13,
        Lagetmpkoudeverw = 14,
        ConvectorOrMetalPanel = 15,
        ConcreteCore = 16,
        ClayPlaster = 17,
        DryFill = 18,
        Other = 19,
        FloorRadiatorPartInFloor = 20,
        RadiatorPanel = 21,
        RadiatorFanConvector = 22,
        SurfaceHeatingCoolingFloor = 23,
        SurfaceHeatingCoolingWall = 24,
        SurfaceHeatingCoolingCeilingRoof = 25,
        Direct_hoog = 26,
        IRblaudirect = 27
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
        ExternalColdOther = 10,
        DistrictHeating = 11,
        Liquid = 12,
        AmbientHeat = 13,
        Steam = 14,
        DistrictCooling = 15,
        Combined = 16,
        /// <summary>
        /// Natural_Gas takes the value of Gas (2), so E_ci[Natural_Gas] and E_ci[Gas] read and
        /// write the same 12-month array. Because of this alias, no member holds 17.
        /// </summary>
        Natural_Gas = Gas,
        /// <summary>
        /// Thermal_air is written as 18, so the numbering skips 17. Casting 17 gives an unnamed
        /// key.
        /// </summary>
        Thermal_air = 18,
        Thermal_ground = 19,
        Thermal_surface_water = 20,
        Biomass = 21,
        Biogas = 22,
        None = 23,
        IndirectDistrict = 24,
        /// <summary>
        /// NaturalGas is also Gas (2) and sits where 25 would fall, so no member holds 25 and Heat
        /// continues at 26.
        /// </summary>
        NaturalGas = Gas,
        Heat = 26,
        DistrictHeat = 27,
        Ambient = 28,
        Measured = 29,
        Solar = 30,
        SolarThermal = 31,
        Oil = 32,
        BioMass = 33,
        Coal = 34,
        Wood = 35,
        SolarHeat = 36,
        LiquidGas = 37,
        OilBlackAndBiomass = 38,
        OilLight = 39,
        Peat = 40,
        HeatPDD = 41,
        CooledWater = 42,
        Other = 43,
        BiomassLiquid = 44,
        BiomassGaseous = 45,
        BiomassSolid = 46,
        /// <summary>
        /// electricity, Electriciteit, Elektriciteit and Elec all equal Electricity (1). naturalGas
        /// and Aardgas equal Gas (2). ToString on such a value returns one of the names sharing it,
        /// and .NET does not specify which one.
        /// </summary>
        electricity = Electricity,
        naturalGas = Gas,
        Aardgas = Gas,
        Electriciteit = Electricity,
        /// <summary>
        /// Biomassa (51) is a key of its own, separate from Biomass (21) and BioMass (33). The four
        /// aliases above take the places of 47 to 50, so no member holds those numbers.
        /// </summary>
        Biomassa = 51,
        PropaanButaan = 52,
        Stadsverwarming = 53,
        Stadsverkoeling = 54,
        Omgevingswarmte = 55,
        Steenkool = 56,
        /// <summary>
        /// Stookolie equals FuelOil (3) and shares its E_ci entry. The next member, Anders, is
        /// written as 58, so no member holds 57.
        /// </summary>
        Stookolie = FuelOil,
        Anders = 58,
        Undefined = 59,
        SolidFuel = 60,
        BiomassActBlth = 61,
        BiomassBijlO = 62,
        Cold = 63,
        /// <summary>
        /// Elektriciteit and Elec equal Electricity (1) and sit where 64 and 66 would fall, so no
        /// member holds either number.
        /// </summary>
        Elektriciteit = Electricity,
        Warmtelevering = 65,
        Elec = Electricity,
        /// <summary>
        /// NaturalGasComplete (67) is not an alias of Gas. Its results land in their own E_ci
        /// entry, apart from key 2.
        /// </summary>
        NaturalGasComplete = 67,
        LPG = 68,
        BiogasComplete = 69,
        HydrogenComplete = 70,
        FurnaceOil = 71,
        MotorFuel = 72,
        PDMotorFuel = 73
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
        Unknown = 8,
        /// <summary>
        /// A_Plus (9) and APlus (11) are separate from Aplus (0) and lie above Unknown. A test
        /// value &lt; B is true for Aplus and A only, and false for both of these.
        /// </summary>
        A_Plus = 9,
        /// <summary>
        /// None (10) is also above G, so a numeric "worse than G" test counts None along with
        /// Unknown.
        /// </summary>
        None = 10,
        APlus = 11
    }


    public enum Environment
    {
        /// <summary>
        /// Heated is 0, so an unassigned field reads as Heated. Verwarmd (4) is a different value
        /// from Heated.
        /// </summary>
        Heated = 0,

        Unheated = 1,
        Outside = 2,
        Inside = 3,
        Verwarmd = 4
    }
    /// <summary>
    /// No explicit values, so the order of declaration defines the numbers, 0 to 3.
    /// </summary>
    public enum FanControlType
    {
        ThrottleControl,
        ValveAdjustment,
        SpeedControl,
        Other,
        /// <summary>
        /// Explicit values resume at 4 right after Other (3). The Dutch names 4 to 7 therefore do
        /// not alias their English counterparts, and Overig (7) == Other (3) is false.
        /// </summary>
        DrukgestuurdeSmoor = 4,
        DrukgestuurdeKlep = 5,
        DrukgestuurdToerenregeling = 6,
        Overig = 7
    }
    public enum FloorTypeEnum
    {
        /// <summary>
        /// Unknown is 0. GroundFloor, MiddleFloor and TopFloor follow as 1 to 3.
        /// </summary>
        Unknown = 0,
        GroundFloor = 1,
        MiddleFloor = 2,
        TopFloor = 3
    }

    public enum FreeCoolingType
    {
        /// <summary>
        /// Unknown (0) and None (8) are different values. SurfaceWater (4) and Surface (5) are also
        /// separate.
        /// </summary>
        Unknown = 0,
        ColdStorageOpenSystem = 1,
        ColdStorageClosedSystem = 2,
        DewPointCooling = 3,
        SurfaceWater = 4,
        Surface = 5,
        Earth = 6,
        Ventilation = 7,
        None = 8,
        ConstantDebiet = 9,
        TempControl = 10,
        VariableFlowDirect = 11,
        VariableFlowIndirect = 12
    }


    public enum HeatPumpSourceEnum
    {
        Unknown = 0,
        /// <summary>
        /// Earth (1), Ground (6), Soil (19), Bodem (30) and the two Ground_ members (26, 27) are
        /// all distinct. OutsideAir (4) and OutdoorAir (21) are distinct as well.
        /// </summary>
        Earth = 1,
        Groundwater = 2,   
        SurfaceWater = 3,    
        OutsideAir = 4,    
        InsideAir = 5,
        Ground = 6,
        WaterAbove = 7,
        Air = 8,
        ExhaustAir = 9,
        IntegratedExhaustAir = 10,
        HeatPumpBoiler = 11,
        AirIndoorradiator = 12,
        Water = 13,
        AirParMeasurement = 14,
        Exhaust = 15,
        ExhaustPar = 16,
        CombinedGroundAir = 17,
        Ventilation = 18,
        Soil = 19,
        Undefined = 20,
        OutdoorAir = 21,
        Aquifer = 22,
        Air_Dynamic = 23,
        Air_Static = 24,
        Environment = 25,
        Ground_Borehole = 26,
        Ground_Horizontal = 27,
        VentilatieLucht = 28,
        RioolWater = 29,
        Bodem = 30,
        Grondwater = 31,
        LuchtWater = 32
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
        GreaterThan40 = 4,
        /// <summary>
        /// Members from 5 to 19 are not bands on the 1 to 4 scale, yet they lie numerically above
        /// it. A test value &gt;= Between20and40 therefore also matches every member from 5 to 19.
        /// </summary>
        GroundColdWarm = 5,
        GroundedHeatExchanger = 6,
        Outdoor = 7,
        High = 8,
        Waste = 9,
        Normal = 10,
        Low = 11,
        Static = 12,
        HeatDemand = 13,
        CollectorHeatDemand = 14,
        WaterLagerDan15 = 15,
        Temp_Boven15 = 16,
        Temp_Hoog = 17,
        Laag = 18,
        Middel = 19
    }
    /// <summary>
    /// parameterwaarde 1 = Vuur,
    ///                 2 - Koude,
    ///                 3 - vuur&amp;koude,
    ///                 4 - geen
    /// </summary>
    public enum HeatSourceType
    {
        /// <summary>
        /// Heat is 0, so an unassigned field reads as Heat rather than as Unknown (3) or None (4).
        /// HeatAndCold (2) and HeatCold (5) are different values.
        /// </summary>
        Heat = 0,
        Cold = 1,
        HeatAndCold = 2,
        Unknown = 3,
        None = 4,
        HeatCold = 5,
        Ground = 6,
        Water = 7
    }


    public enum HeaterTypeEnum
    {
        /// <summary>
        /// Unknown is 0, and NotApplicable (7) is a separate value. Conventional (12) and
        /// konventioneel (16) are also separate.
        /// </summary>
        Unknown = 0,
        FreeStandingWood = 1,
        BuiltIn = 2,
        AccumulatingDevice = 3,
        Pellet = 4,
        ManuallyOperated = 5,
        AutomaticallyOperated = 6,
        NotApplicable = 7,
        Accumulating = 8,
        OpenFirePlaceInsert = 9,
        BiomassAutomatic = 10,
        InsertFireplace = 11,
        Conventional = 12,
        LTketel = 13,
        HRBketel = 14,
        HRAketel = 15,
        konventioneel = 16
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
        HRe = 6,
        /// <summary>
        /// Conventional to Ongespecificeerd (7 to 14) lie outside the CR to HRe order. A test value
        /// &gt;= HR107 matches HR107 and HRe (5, 6), and also every member from 7 to 14, including
        /// Condensing_104.
        /// </summary>
        Conventional = 7,
        High_efficiency = 8,
        Fuel_cell = 9,
        NotApplicable = 10,
        Condensing_107 = 11,
        Condensing_104 = 12,
        Condensing = 13,
        Ongespecificeerd = 14
    }

    public enum HeatingGeneratorTypeEnum
    {
        /// <summary>
        /// Unknown is 0. Heatpump (7) and HeatPump (9) differ only in case, so a case-insensitive
        /// parse of "heatpump" cannot tell them apart. Hp (18) and Warmtepomp (46) are further
        /// distinct values.
        /// </summary>
        Unknown = 0,
        CentralElectric = 1,
        LocalWithDrain = 2,
        LocalWithoutDrain = 3,
        AirHeating = 4,
        Boiler = 5,
        BoilerWKK = 6,
        Heatpump = 7,
        SorptionHeatpump = 8,
        HeatPump = 9,
        LocalBoilerWithDrain = 10,
        LocalBoilerWithoutDrain = 11,
        AirHeater = 12,
        CombinedHeatPower = 13,
        GasBoiler = 14,
        Electric = 15,
        HeatPumpSorption = 16,
        HrBoiler = 17,
        Hp = 18,
        Chpeng = 19,
        Chpmotor = 20,
        HrDirectImmersion = 21,
        RegularBoiler = 22,
        RadiationHeater = 23,
        HotAirHeater = 24,
        SolarBoiler = 25,
        Chp = 26,
        InRoom = 27,
        Oven = 28,
        ConvectorHeater = 29,
        HrStove = 30,
        Hre = 31,
        DistrictHeatingExchanger = 32,
        DistrictCoolingExchanger = 33,
        ElectricHeater = 34,
        CogenerationSystem = 35,
        PhotovoltaicThermalPanel = 36,
        ThermalSolarAirHeating = 37,
        IRHeater = 38,
        HeatPowerUnit = 39,
        WarmtepompbuitenluchtWater = 40,
        WarmtepompbinnenluchtLucht = 41,
        WKK = 42,
        Elektra = 43,
        HRK = 44,
        Ketel = 45,
        Warmtepomp = 46,
        Thermoboiler = 47,
        DirectElectric = 48,
        Warmtelevering = 49,
        ZonWarmwater = 50,
        DirectGastankloos = 51,
        DirectGasSteenkool = 52
    }


    public enum HydraulicTuningCoolingEnum
    {
        /// <summary>
        /// OnePipeUnknown is 0, so an unassigned field reads as that member. None is a separate
        /// value (5).
        /// </summary>
        OnePipeUnknown = 0,
        StaticallyBalancedNoGroupBalancing = 1,
        StaticallyBalancedWithGroupBalancing = 2,
        StaticallyBalancedWithDynamicGroupBalancing = 3,
        DynamicallyBalancedWithDynamicGroupBalancing = 4,
        None = 5,
        Static = 6,
        StaticByGroup = 7,
        StaticDynamicGroup = 8,
        Dynamic = 9,
        NietIngeregeld = 10,
        OnderdelenIngeregeld = 11,
        PomphoogteOpElkDebiet = 12,
        PomptoerenalMogelijk = 13,
        DrukverschillenTweejaarlijks = 14
    }

    public enum HydraulicTuningHeatingEnum
    {
        /// <summary>
        /// OnePipeUnknown (0), TwoPipeUnknown (5) and Unknown (19) are separate values. An
        /// unassigned field reads as OnePipeUnknown, and None (23), No (22) and NotPresent (20) are
        /// three more distinct values.
        /// </summary>
        OnePipeUnknown = 0,
        StaticallyBalancedPerCircuit = 1,
        DynamicallyBalancedPerCircuit = 2,
        DynamicallyBalancedPerCircuitLimitingReturn = 3,
        DynamicallyBalancedPerCircuitSupplyReturnDifference = 4,
        TwoPipeUnknown = 5,
        StaticallyBalancedPerPanel = 6,
        StaticallyBalancedPerPanelWithBalancedGroups = 7,
        StaticallyBalancedPerPanelWithDynamicallyBalancedGroups = 8,
        DynamicallyBalancedPerPanel = 9,
        Collector_flow_and_return_temp = 10,
        Collector_return_temperature = 11,
        Pressure_difference_control = 12,
        Static_balanced = 13,
        Static_balanced_without_group_balance = 14,
        Static_balanced_with_group_balance = 15,
        Static_balanced_static_group_balance = 16,
        Dynamic_balanced = 17,
        without_automatic_balancing = 18,
        Unknown = 19,
        NotPresent = 20,
        DynamicBalancingAndFlowpattern = 21,
        No = 22,
        None = 23,
        PressureControlled = 24
    }


    // Numbers are used by parameter 
    public enum IndividualDeviceType
    {
        /// <summary>
        /// GasUpTo70kW is 0, so an unassigned field reads as that device. The values run without a
        /// gap from 0 to HeatPowerUnit at 47.
        /// </summary>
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
        SolidFuel = 16,
        CWSmallFlowRate = 17,
        CW = 18,
        GasBoiler = 19,
        HreCombi = 20,
        ElectricWaterHeater = 21,
        Combiwithcondensingboiler1 = 22,
        Combiwithnormalboiler1 = 23,
        CombiHREfficiency = 24,
        CombiWithHPVentilationAir = 25,
        CombiWithElectricInstantaneousWaterHeater1WithPump = 26,
        GasStoragetype0501 = 27,
        HeatPumpBoiler = 28,
        BiomassHeater = 29,
        CombiWithHPAirOutside = 30,
        CombiWithHPWater = 31,
        CombiWithHPEarth = 32,
        GasCombiBoiler = 33,
        GasCombiBoilerWithStorage = 34,
        GasFlowHeater = 35,
        GasBoilerWithIndirectVessel = 36,
        GasFiredWaterHeater = 37,
        MicroCHP = 38,
        ExhaustAirHeatPumpCombi = 39,
        HeatPumpOutdoorAir = 40,
        HeatPumpGround = 41,
        GasStorageBoiler = 42,
        BiomassBoiler = 43,
        ExhaustAirHeatPump = 44,
        HeatPumpWater = 45,
        HeatPumpOther = 46,
        HeatPowerUnit = 47
    }
    public enum InstallationLocation
    {
        /// <summary>
        /// Inside is 0, so an unassigned field reads as Inside. Casting any integer other than 0 or
        /// 1 gives an unnamed value.
        /// </summary>
        Inside = 0,
        Outside = 1
    }
    public enum InstallationPeriodEnum
    {
        /// <summary>
        /// Pre_1980 is 0, so an unassigned field reads as that period. Undefined is 5, not 0.
        /// </summary>
        Pre_1980 = 0,
        Between_1980_1995 = 1,
        From_1995 = 2,
        P1990 = 3,
        P1970 = 4,
        Undefined = 5,
        TotEnMetJaar2000 = 6
    }

    public enum InsulatedValvesBrackets
    {
        /// <summary>
        /// NotInsulated is 0 and Unknown is 2. Yes (3) and No (4) do not equal Insulated (1) and
        /// NotInsulated (0).
        /// </summary>
        NotInsulated = 0,
        Insulated = 1,
        Unknown = 2,
        Yes = 3,
        No = 4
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
        Unknown = 5,
        /// <summary>
        /// ThicknessSmaller10mm to ThicknessLarger25mm (6 to 10) form a second scale above Unknown.
        /// Thickness10to15mm (7) is numerically above T25mm (4), so a comparison across the two
        /// scales goes by number only.
        /// </summary>
        ThicknessSmaller10mm = 6,
        Thickness10to15mm = 7,
        Thickness15to20mm = 8,
        Thickness20to25mm = 9,
        ThicknessLarger25mm = 10,
        Other = 11
    }
    public enum LightingDectectionSystem
    {
        /// <summary>
        /// The first member is 0, so an unassigned field reads as the manual switch case. None is a
        /// separate value (12).
        /// </summary>
        ManualOnOffSwitchOtherSystemsUnknown = 0,
        ManualOnOffSwitchSweepSwitch= 1,
        AutomaticOnDimmed = 2,
        AutomaticOnOff = 3,
        ManualOnDimmed = 4,
        ManualOnAutomaticOff=5,
        IntermittentActuationForLimitedTimePeriod = 6,
        ConstantlyOnWithDaylightControl = 7,
        ManualAdjustmentNoPresence = 8,
        AutomaticAdjustmentPermanentlyDimmed = 9,
        ConstantlyOnManualMomentarySwitching = 10,
        ManualAdjustmentAutomaticAdjustment = 11,
        None = 12,
        DetectionIn5PercentArea = 13,
        DetectionInCirculation = 14,
        DetectionIn2xNeighbour5PercentArea = 15,
        DetectionIn2xNeighbourCirculation = 16,
        DetectionIn6mx6mArea = 17
    }
    public enum LightingSystem
    {
        /// <summary>
        /// WithoutCompensation is 0, so an unassigned field reads as that system. Led (2) and
        /// LedBased (3) are distinct.
        /// </summary>
        WithoutCompensation = 0,
        LineairFluorescence = 1,
        Led = 2,
        LedBased = 3,
        LuminariesWithNewValueMaintained = 4,
        LuminairesBasedOnMaintenanceFactor = 5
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
        /// <summary>
        /// Unknown sits at 7, between real technologies, so an unassigned field reads as
        /// WithoutSeparateBallast (0). Led (9) is separate from LedTechnology (1).
        /// </summary>
        Unknown = 7,
        GasDischargeLamp = 8,
        Led = 9,
        FluorescentLampT5 = 10,
        FluorescentLampT8ElectronicBallastHighFrequency = 11,
        FluorescentLampT8MagneticBallast = 12,
        FluorescentLampT12 = 13,
        OtherLightingTechnologyFluorescence = 14,
        OtherLightingTechnology = 15
    }
    /// <summary>
    /// No explicit values: None is 0, so an unset field reads as None.
    /// </summary>
    public enum LocationAHUType
    {
        None,
        InsideHeatedZone,
        OutsideHeatedZone,
        /// <summary>
        /// Explicit values resume at 3, right after OutsideHeatedZone (2 by position). InsideZone
        /// (9) and InsideHeatedZone (1) are different values.
        /// </summary>
        Ongespecificeerd = 3,
        BinnenThermischeSchil = 4,
        BuitenThermischeSchil = 5,
        OutsideBuilding = 6,
        InDwelling = 7,
        Elsewhere = 8,
        InsideZone = 9
    }
    /// <summary>
    /// NEN7120 parameter iso verwarming khv's t
    /// </summary>
    public enum LossesDueToConnections
    {
        /// <summary>
        /// NoThermalBridges is 0, so an unassigned field reads as that member. NoThermalLeaks (11)
        /// and Unknown (6) are separate values.
        /// </summary>
        NoThermalBridges = 0,
        BoilerInsulatedPipes = 1,
        InsulationOfTpieces = 2,
        NormalOnlyStraightPartsInsulated = 3,
        NormalMoreThan4Connections = 4,
        Uninsulated = 5,
        Unknown = 6,
        LongerTapwaterSupplyInsulated = 7,
        MoreThan4Connections = 8,
        TValvesNotInsulated = 9,
        TValvesValvesInsulated = 10,
        NoThermalLeaks = 11,
        Other = 12,
        /// <summary>
        /// Factor1_0 to Factor5_0 take 13 to 18 in the order they are listed.
        /// </summary>
        Factor1_0 = 13,
        Factor1_5 = 14,
        Factor2_0 = 15,
        Factor3_0 = 16,
        Factor4_0 = 17,
        Factor5_0 = 18
    }

    /// <summary>
    /// The only defined values are 1 and 3. default(MethodOfReturn), and any field never assigned,
    /// is 0, which matches no member, so a switch over this enum needs a default branch.
    /// </summary>
    public enum MethodOfReturn
    {
        FlatRate = 1, // vaste opzet
        /// <summary>
        /// DetailedMethod is 3, so 2 also matches no member. Enum.IsDefined returns false for both
        /// 0 and 2.
        /// </summary>
        DetailedMethod = 3  // gedetailleerde methode

    }
    public enum Obstruction
    {
        /// <summary>
        /// FlatRate is 0. A cast to TypeOfObstruction goes by number:
        /// Obstruction.MinimalObstruction (1) becomes TypeOfObstruction.FlatRateParallel (1), and
        /// CompleteObstruction (2) becomes FlatRateOverhang.
        /// </summary>
        FlatRate = 0,
        MinimalObstruction = 1,
        CompleteObstruction = 2
    }
    public enum OrientationShowerHeatRecoveryUnit
    {
        /// <summary>
        /// Horizontal is 0, so an unassigned field reads as Horizontal, not as Unknow (2).
        /// </summary>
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
        ConstantDeltaP = 2,
        /// <summary>
        /// One (3) and NoControl (4) are values apart from None (1).
        /// </summary>
        One = 3,
        NoControl = 4
    }

    public enum PvtSystem
    {
        /// <summary>
        /// None (0) and NoPvt (4) are different values, so a test for "no PVT" matches only the one
        /// it names.
        /// </summary>
        None = 0,
        SystemAccordingToENISO9806 = 1,
        Uncovered = 2,
        SingleGlass = 3,
        NoPvt = 4,
        CoveredUnglazed = 5,
        UncoveredUnglazed = 6
    }


    public enum RadiatorPositionEnum
    {
        /// <summary>
        /// DoesNotApply (0), NotApplicable (5), Unknown (9) and None (11) are four distinct values.
        /// An unassigned field reads as DoesNotApply.
        /// </summary>
        DoesNotApply = 0,
        InternalWall = 1,
        ExternalGlassNoRadiationProtection = 2,
        ExternalGlassWithRadiationProtection = 3,
        ExternalWall = 4,
        NotApplicable = 5,
        ExternalWallNoReflector = 6,
        ExternalWallWithReflector = 7,
        ExternalWallUnspecified = 8,
        Unknown = 9,
        OutsideWall = 10,
        None = 11,
        Binnenwand = 12,
        BuitenwandInNis = 13,
        BuitenwandZonderNis = 14,
        RadiatorOpBeganevlloer = 15,
        RadiatorInVloer = 16
    }

    /// <summary>
    /// NEN7120 parameter daktt_type
    /// </summary>
    public enum RoofTypeEnum
    {
        /// <summary>
        /// Unknown is 0, so an unassigned field reads as Unknown. Pitched (3), SlopedPitchedRoof
        /// (4) and UnslopedPitchedRoof (5) are separate values.
        /// </summary>
        Unknown = 0,
        Flat = 1,
        HalfFlat = 2,
        Pitched = 3,
        SlopedPitchedRoof = 4,
        UnslopedPitchedRoof = 5,
        Daylight = 6
    }
    public enum ShowerHeatRecoveryUnitConnectionMethod
    {
        /// <summary>
        /// NoDWTW is 0, so an unassigned field reads as that member. Unknown is 5.
        /// </summary>
        NoDWTW = 0,
        ColdPortAndInlet = 1,

        ColdPort = 2,
        InletDevice = 3,

        DifferentDwtwCollective = 4,
        Unknown = 5,
        Combi = 6,
        Mixer = 7,
        Prescribed = 8,
        Other = 9
    }

    public enum SummerNightVentilationType
    {
        None = 0,                   // zomernachtventilatie  *.Vnat.nachtver_typ : geen
        Manual = 1,                 // zomernachtventilatie  *.Vnat.nachtver_typ : handmatig
        Automatic = 2,              // zomernachtventilatie  *.Vnat.nachtver_typ : automatisch
        AutomaticWithTemperature = 3,// zomernachtventilatie  *.Vnat.nachtver_typ : automatisch, met temperatuurmeting
        /// <summary>
        /// No (4) and Niet (8) are separate from None (0). Automatic (2) and Automatisch (10) are
        /// also separate.
        /// </summary>
        No = 4,
        FullyOpen = 5,
        TwoThirdsOpen = 6,
        FullyClosed = 7,
        Niet = 8,
        Handbediening = 9,
        Automatisch = 10,
        AutomatischGekoeld = 11
    }

    public enum SunBlindsColorType
    {
        /// <summary>
        /// Unknown is 0, so an unassigned colour reads as Unknown, not as Other (3).
        /// </summary>
        Unknown = 0,
        Dark = 1,
        White = 2,
        Other = 3,
        Silver = 4,
        Beige = 5,
        Grey = 6
    }
    public enum SunBlindsControlType
    {
        /// <summary>
        /// Unknown is 0, followed by three control kinds at 1 to 3.
        /// </summary>
        Unknown = 0,
        ManualWithLightProtection = 1,
        ManualNoLightProtection = 2,
        Automatic = 3
    }
    public enum SunBlindsType
    {
        /// <summary>
        /// None (0), ZonderZonwering (7) and Geen (8) are three distinct values. Awning (6) and
        /// Awnings (12) are also distinct.
        /// </summary>
        None = 0,
        Screens = 1,
        Blinds = 2,
        RollerShutter = 3,
        MetallizedFabrics = 4,
        FoldingArmAwning = 5,
        Awning = 6,
        ZonderZonwering = 7,
        Geen = 8,
        Internal = 9,
        External = 10,
        Veranda = 11,
        Awnings = 12,
        /// <summary>
        /// SunBlindsF_wind_1 is 13 and SunBlindsF_wind_0 is 14, so the digit in a name is not its
        /// value.
        /// </summary>
        SunBlindsF_wind_1 = 13,
        SunBlindsF_wind_0 = 14
    }
    public enum SurfaceHeatingInsulationEnum
    {
        /// <summary>
        /// NoInsulation is 0, so an unassigned field reads as no insulation. Not_applicable (5) is
        /// a separate value.
        /// </summary>
        NoInsulation = 0,
        MinimumInsulation = 1,
        DoubleInsulation = 2,
        Above_100_mm = 3,
        Minimum_requirement = 4,
        Not_applicable = 5,
        HoekVergroting = 6,
        GeenIsolatieOnderZijde = 7,
        WeinigIsolatieOnderZijde = 8
    }

    public enum SurfaceHeatingSystemEnum
    {
        /// <summary>
        /// FloorHeating is 0, so an unassigned field reads as FloorHeating. CeilingHeating (4),
        /// Ceiling (5) and Plafondverwarming (14) are distinct values.
        /// </summary>
        FloorHeating = 0,               //vloerverwarmingssysteem
        FloorHeatingDrySystem = 1,      //vloerverwarming, droogbouwsysteem
        FloorHeatingThinCoating = 2,    //vloerverwarming, dunne toplaag
        WallHeating = 3,                //wandverwarmingssysteem
        CeilingHeating = 4,              //plafondverwarming
        Ceiling = 5,
        Thin_layer_screed = 6,
        Dry_system = 7,
        Not_applicable = 8,
        Wall = 9,
        PVA_vloer = 10,
        PVA_wand = 11,
        PVA_plafond = 12,
        Convector = 13,
        Plafondverwarming = 14
    }
    public enum TemperatureControlCoolingEnum
    {
        /// <summary>
        /// Unknown is 0. aan_uit to pid_regeling hold 8 to 11 here but other numbers in
        /// TemperatureControlHeatingEnum, where aan_uit is 15. A cast between the two enums keeps
        /// the number, not the name.
        /// </summary>
        Unknown = 0,
        IndividualPerRoom = 1,
        IndividualPerRoomWithManualOverride = 2,
        NetworkControlled = 3,
        None = 4,
        AuutomaticWithOverruleAndAdaptive = 5,
        AutomaticWithOverrule = 6,
        Automatic = 7,
        aan_uit = 8,
        p_regeling = 9,
        pi_regeling = 10,
        pid_regeling = 11
    }
    public enum TemperatureControlHeatingEnum
    {
        /// <summary>
        /// CentrallyControlled is 0, so an unassigned field reads as central control. pid_regeling
        /// (14) comes before aan_uit (15) here, unlike in the cooling enum.
        /// </summary>
        CentrallyControlled = 0,
        IndividualPerRoom = 1,
        IndividualPerRoomWithManualOverride = 2,
        NetworkControlledWithManualOverride = 3,
        CentrallyControlledDecentralAdjustment = 4,
        PControllerPerRoom = 5,
        PIControllerPerRoom = 6,
        Central = 7,
        Room = 8,
        IndividualRoomControlManuallyOverridden = 9,
        IndividualRoomControlManuallyOverriddenAdaptiveControl = 10,
        CentralControlWithDecentralControl = 11,
        PTypeControlPerRoom = 12,
        PITypeControlPerRoom = 13,
        pid_regeling = 14,
        aan_uit = 15,
        p_regeling = 16,
        pi_regeling = 17,
        p_regeling_elektronisch = 18,
        pc_regeling = 19,
        pi_regeling_elektronisch = 20
    }

    public enum TemperatureLevel
    {
        /// <summary>
        /// Unknown is 0 and Nothing is 5. The ranges 1 to 4 and 6 to 9 are separate sets of values.
        /// </summary>
        Unknown = 0,
        Level6Cto12C = 1,
        Level12Cto16C = 2,
        Level12Cto18C = 3,
        Level17Cto21C = 4,
        Nothing = 5,
        Level_7_13 = 6,
        Level_13_17 = 7,
        Level_13_19 = 8,
        Level_17_22 = 9
    }
    public enum TypeOfCirculationSystem
    {
        /// <summary>
        /// None (0), NoCirculation (3), No (6) and Geen (9) are four distinct values. An unassigned
        /// field reads as None.
        /// </summary>
        None = 0,
        Tapwater = 1,
        CvWater = 2,
        NoCirculation = 3,
        ContinuousCirculation = 4,
        NightCirculation = 5,
        No = 6,
        HeatingCirculation = 7,
        TapwaterCirculation = 8,
        Geen = 9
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
        WaterheatPipes = 5,
        Covered = 6,
        Uncovered = 7,
        /// <summary>
        /// Unknown takes the last value, 8, so it is neither the default nor the lowest member.
        /// </summary>
        Unknown = 8
    }
    public enum TypeOfCover
    {
        /// <summary>
        /// NotAvailable is 0, so an unassigned field reads as NotAvailable.
        /// </summary>
        NotAvailable = 0,
        SingleGlazedSystems = 1,
        UncoveredSystems = 2,
        PVTWithoutCover = 3,
        PVTWithWaterInlMixcedGlass = 4,
        PV = 5
    }
    public enum TypeOfGenerator
    {
        /// <summary>
        /// Electric is 0, so an unassigned field reads as an electric generator rather than as
        /// Other (1).
        /// </summary>
        Electric = 0,
        Other = 1,
        Elektrodebevochtiger = 2,
        NonElectric = 3,
        GasFired = 4
    }
    public enum TypeOfHumidification
    {
        /// <summary>
        /// None (0) and NoHumidification (6) are different values. Steam (4) and SteamHumidifier
        /// (2) are also different.
        /// </summary>
        None = 0,
        Misting = 1,
        SteamHumidifier = 2,
        Ultrasone = 3,
        Steam = 4,
        Water = 5,
        NoHumidification = 6,
        ElectricHumidification = 7,
        AdiabaticHumidification = 8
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
        /// <summary>
        /// CR is 0, so an unassigned field reads as CR rather than as Unknown (8). HR100_104 (2)
        /// and HR104 (13) are separate values.
        /// </summary>
        HR100_104 = 2,
        HR107 = 3,
        CHP = 4,
        Biofuel = 5,
        HeatSupply = 6,
        HeatPump = 7,
        Unknown = 8,
        WithoutIndirectHeating = 9,
        BiomassBoiler = 10,
        WithHre = 11,
        WithExternalHeat = 12,
        HR104 = 13,
        WithHrwHreBoilerHp = 14
    }
    public enum TypeOfInstallation
    {

        /// <summary>
        /// Individually is 0. Collective (1) and Collectief (13) are distinct, and so are
        /// GasBoilers (2) and GasBoiler (10).
        /// </summary>
        Individually = 0,
        Collective = 1,
        GasBoilers = 2,
        HeatSupply = 3,
        BoosterHeatPump = 4,
        HeatPumpBoiler = 5,
        ExteriorNonElectric = 6,
        Exterior = 7,
        HeatPumpWithHRE = 8,
        HeatPumpWithHRW = 9,
        GasBoiler = 10,
        Central = 11,
        ExternalHeatDelivery = 12,
        Collectief = 13
    }

    public enum TypeOfIntegrationAndVentilationOfSolarPanels
    {
        /// <summary>
        /// NotVentilated is 0, so an unassigned field reads as not ventilated. Values 0 to 2 and 3
        /// to 5 are two separate groups of three.
        /// </summary>
        NotVentilated = 0,
        ModeratelyVentilated = 1,
        HighlyVentilated = 2,
        NotInlaoLaidOut = 3,
        ReducedInlaoLaidOut = 4,
        WellInlaoLaidOut = 5
    }


    /// <summary>
    /// OtherOrNone and None share the value 1, so they are equal in every comparison and switch.
    /// Enum.Parse of either name yields 1, but ToString and Enum.GetName may return either name. A
    /// switch cannot list both as separate cases, because that is a compile error.
    /// </summary>
    public enum TypeOfLatentHeatRecovery
    {
        /// <summary>
        /// HeatWheel is 0, so an unassigned field reads as HeatWheel, not as None (1).
        /// Enthalpiewiel (2) is a separate value from HeatWheel.
        /// </summary>
        HeatWheel = 0,
        OtherOrNone = 1,
        None = 1, // DUPLICATE wordt niet in GUI gebruikt
        Enthalpiewiel = 2,
        WithHumidityRecovery = 3,
        WithoutHumidityRecovery = 4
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
        CompleteObstruction = 6,
        /// <summary>
        /// Members from Open (7) to ECtype (28) lie outside the 0 to 6 list above. NoObstruction
        /// (20), None (14), Without (13) and Geen (24) are four distinct values.
        /// </summary>
        Open = 7,
        KZ1 = 8,
        KZ2 = 9,
        User = 10,
        Full = 11,
        Constant = 12,
        Without = 13,
        None = 14,
        ConstantObstruction = 15,
        ConstantOverhang = 16,
        LateralObstructionLeftSide = 17,
        LateralObstructionRightSide = 18,
        LateralObstructionBothSide = 19,
        NoObstruction = 20,
        Building = 21,
        Overhang = 22,
        Separate = 23,
        Geen = 24,
        Ongunstig = 25,
        RECtype = 26,
        ZECtype = 27,
        ECtype = 28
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

        /// <summary>
        /// The names from 20 to 29 again cover monocrystalline and multicrystalline kinds, as
        /// values separate from 0 to 9. Monocrystallijn2018 (20) is not equal to
        /// MonocrystallineSiliconInstalledFrom2018 (4).
        /// </summary>
        ThinFilmSolarCells = 10,
        AmorphousSiliconSolarCellWithSingleJunction = 11,
        MultiJunctionAmorphousSiliconBasedSolarCells = 12,
        CopperIndiumGalliumDiselenide = 13,
        CadmiumTelluride = 14,
        AmorfnsiMulti = 15,
        Amorf = 16,
        CIS = 17,
        CulnS = 18,
        Film = 19,
        Monocrystallijn2018 = 20,
        Multi2018 = 21,
        Monocrystallijn2017 = 22,
        Multi2017 = 23,
        Monocrystallijn2014 = 24,
        Multicrystallijn2014 = 25,
        Monocrystallijn2010 = 26,
        Multi2010 = 27,
        Mono2014 = 28,
        Multi2014 = 29
    }

    public enum TypeOfSolarWaterHeater
    {
        /// <summary>
        /// PreHeater is 0, so an unassigned field reads as PreHeater.
        /// </summary>
        PreHeater = 0,
        PostHeater = 1,
        StorageTank = 2,
        VVIntegratedCollectorStorageWaterheater = 3,
        Separate = 4,
        Combined = 5
    }

    /// <summary>
    /// None (0) means no solar water heater, so an unset field reads as "no system".
    /// </summary>
    public enum TypeOfSolarWaterHeaterSystem
    {
        None = 0,//zonneboiler, type drager
        Tapwater = 1,//zonneboiler, type drager, tapwater
        TapPlusCv = 2,//zonneboiler, type drager, tapwater + Cv (waterzijdig geen doorgestoken systeem)
        WaterSystem = 3,
        WaterSystemWithBuildingStorageTank = 4,
        WaterSystemWithFrostProtection = 5,
        SolarThermalPvt = 6,
        VW = 7,
        SWHSystem4_SpaceHeating = 8,
        /// <summary>
        /// TapAndHeat (9) and HeatingAndHotWater (11) are values separate from TapPlusCv (2).
        /// </summary>
        TapAndHeat = 9,
        Heater = 10,
        HeatingAndHotWater = 11
    }
    /// <summary>
    /// DirectlyHeatedVessel is 0, so an unset field reads as directly heated rather than as Unknown
    /// (2).
    /// </summary>
    public enum TypeOfStorageVessel
    {
        DirectlyHeatedVessel = 0,
        IndirectlyHeatedVessel = 1,
        Unknown = 2,
        WithoutStorage = 3,
        Withhotwatermanagement = 4,
        CombistorageNoSolarPreheater = 5,
        /// <summary>
        /// DirectlyHeated (6) and IndirectlyHeated (7) are distinct from DirectlyHeatedVessel (0)
        /// and IndirectlyHeatedVessel (1). An equality test on one spelling does not match the
        /// other.
        /// </summary>
        DirectlyHeated = 6,
        IndirectlyHeated = 7
    }
}
