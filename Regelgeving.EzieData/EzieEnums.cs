/*
 * Enums for the Ezie data, numbered by default from 0 in declaration order, so the first member is
 * the value of any field not yet set. Several have a single member and so can only ever take that
 * value. EzieVentilatieSysteem adds one-letter names that share the numbers of its long names, so
 * both spellings denote one value and compare equal.
 */
namespace Regelgeving.EzieData
{
    // The enums after EzieTapwaterCWKlasse, which Enums.cs lacks, with the members their callers
    // (EzieInvoer, EzieModel, 098 EzieBerekening, 107 Berekening) name.

    public enum EzieTapwaterSysteemType
    {
        /// <summary>
        /// CombiCW is 0 and the default; the eleven members take values 0 to 10 in this order.
        /// </summary>
        CombiCW,
        Elektrische_boiler,
        Externe_warmtelevering,
        Geiser,
        CW_Hulpaansteking_elektrisch,
        CW_Hulpaansteking_gas,
        Combiketel_doorstroomgedeelte_CW,
        Combiketel_opslaggedeelte_CW_Hulpaansteking_elektrisch,
        Combiketel_opslaggedeelte_CW_Hulpaansteking_gas,
        Warmtepompboiler_H2O,
        Warmtepompboiler_CO2
    }

    public enum EzieTransportmiddel
    {
        /// <summary>
        /// As the only member, every value of this type is Water.
        /// </summary>
        Water
    }

    public enum EzieTvType
    {
        /// <summary>
        /// Traditioneel is 0 and the default.
        /// </summary>
        Traditioneel,
        Plasma,
        LCD,
        LED
    }

    /// <summary>
    /// The letters A to Q are the variants in this order: A to D the four natural systems, E to G
    /// the mechanical-supply systems, H to Q the ten CO2-controlled C systems.
    /// </summary>
    public enum EzieVentilatieSysteem
    {
        /// <summary>
        /// A1 is 0 and lies outside the letter range; the long names from the next member on take
        /// values 1 to 26 in order.
        /// </summary>
        A1,
        Systeem_A_Natuurlijke_toevoer_met_doorspoelen_met_open_ramen,
        Systeem_A_Natuurlijke_toevoer_zonder_ventilator,
        Systeem_A_Natuurlijke_toevoer_met_windvang,
        Systeem_A_Natuurlijke_toevoer_met_infiltratielucht,
        Systeem_B_Natuurlijke_toevoer_met_ventilator,
        Systeem_C_Natuurlijke_toevoer_met_centrale_regeling,
        Systeem_D_Mechanische_toevoer,
        Systeem_C_met_CO2_regeling_Brink,
        Systeem_C_met_CO2_regeling_Cool_Breeze,
        Systeem_C_met_CO2_regeling_Lemmens,
        Systeem_C_met_CO2_regeling_Indevesni,
        Systeem_C_met_CO2_regeling_Peha,
        Systeem_C_met_CO2_regeling_Vestilia,
        Systeem_C_met_CO2_regeling_VHbouw,
        Systeem_C_met_CO2_regeling_Siebe,
        Systeem_C_met_CO2_regeling_Minkta,
        Systeem_C_met_CO2_regeling_Wagro,
        Systeem_D_CO2_winddrukgestuurd_Brink,
        Systeem_D_CO2_tijd_en_CO2_gestuurd_zone_Wagro_ECDC_II,
        Systeem_D_CO2_winddrukgestuurd_Cool_Breeze,
        Systeem_D_CO2_winddrukgestuurd_Vestilia,
        Systeem_D_CO2_winddrukgestuurd_II_Vestilia,
        Systeem_C_met_WTW_centraal,
        Systeem_C_met_WTW_centraal_Brink,
        Systeem_C_met_WTW_centraal_Vestilia,
        Systeem_C_met_WTW_decentraal,
        /// <summary>
        /// Each letter is an alias: A equals 1 and Q equals 17 (Systeem_C_met_CO2_regeling_Wagro),
        /// while the members with values 18 to 26 have no letter. Because an alias and its long
        /// name share a value, turning a value back into a name with ToString or Enum.GetName may
        /// give either spelling, so compare values, not names.
        /// </summary>
        A = Systeem_A_Natuurlijke_toevoer_met_doorspoelen_met_open_ramen,
        B = Systeem_A_Natuurlijke_toevoer_zonder_ventilator,
        C = Systeem_A_Natuurlijke_toevoer_met_windvang,
        D = Systeem_A_Natuurlijke_toevoer_met_infiltratielucht,
        E = Systeem_B_Natuurlijke_toevoer_met_ventilator,
        F = Systeem_C_Natuurlijke_toevoer_met_centrale_regeling,
        G = Systeem_D_Mechanische_toevoer,
        H = Systeem_C_met_CO2_regeling_Brink,
        I = Systeem_C_met_CO2_regeling_Cool_Breeze,
        J = Systeem_C_met_CO2_regeling_Lemmens,
        K = Systeem_C_met_CO2_regeling_Indevesni,
        L = Systeem_C_met_CO2_regeling_Peha,
        M = Systeem_C_met_CO2_regeling_Vestilia,
        N = Systeem_C_met_CO2_regeling_VHbouw,
        O = Systeem_C_met_CO2_regeling_Siebe,
        P = Systeem_C_met_CO2_regeling_Minkta,
        Q = Systeem_C_met_CO2_regeling_Wagro
    }

    public enum EzieVentilatortype
    {
        /// <summary>
        /// This is the only member, so every value of this type is Wisselstroom; the same holds for
        /// EzieVerwarmingToestelSubType, EzieWTWSysteem and EzieZonwering.
        /// </summary>
        Wisselstroom
    }

    public enum EzieVerwarmingToestelSubType
    {
        HR107
    }

    public enum EzieVerwarmingToestelType
    {
        /// <summary>
        /// IndividueelCVsysteem is 0, the default of this type.
        /// </summary>
        IndividueelCVsysteem,
        Combi_Ketel,
        HR_Ketel_Anders_OIV,
        ETA_HR_104,
        HRe_107,
        Direct_gestookt_gas_gestookte_luchtverwarmer,
        Warmtepomp,
        Warmtepomp_elektrische_compressie,
        WKK_Zonder_hulpwarmteopwekking,
        Externe_warmtelevering
    }

    public enum EzieWTWSysteem
    {
        Geen
    }

    public enum EzieWarmtepompBron
    {
        /// <summary>
        /// Quatano is 0 and therefore the value of an unset field of this type.
        /// </summary>
        Quatano,
        Bodem,
        Buitenlucht,
        Grondwater
    }

    public enum EzieWaterbedType
    {
        /// <summary>
        /// Softside is 0 and the default.
        /// </summary>
        Softside,
        Hardside,
        Lichtgewicht
    }

    public enum EzieZonwering
    {
        Geen
    }
}
