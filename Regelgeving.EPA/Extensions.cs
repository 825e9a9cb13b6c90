/*
 * Turns values of several building-model enums into Dutch display text through overloads of
 * ToStringNL, one per enum type, with the compiler choosing the overload from the argument's type.
 * Each overload is a switch: listed values return fixed Dutch wording, and any other value falls
 * back to its declared name in lower case. The methods share no state and can be called in any
 * order.
 */
using System;
using Regelgeving.Rapportage;
using DhGebouwModel;
using LorsaLin;

namespace Regelgeving.EPA
{
    /// <summary>
    /// Extensiemethodes om enums in het Nederlands weer te geven.
    /// </summary>
    public static class Extensions
    {
        #region Methodes
        /// <summary>
        /// Zet de enum om naar nederlands
        /// </summary>
        /// <param name="e">De WoningTypeEnum om weer te geven</param>
        /// <returns>String</returns>
        public static String ToStringNL(this WoningTypeEnum e)
        {
            // Only the four listed dwelling types get descriptive wording;
            // WoningTypeEnum.Onbekend, for example, goes to the default branch and returns
            // "onbekend".
            switch (e)
            {
                case WoningTypeEnum.GalerijApp: return "galerijwoning";
                case WoningTypeEnum.PortiekApp: return "portiekwoning";
                // Both corner houses and semi-detached pairs share one enum value, so the text
                // names both kinds.
                case WoningTypeEnum.Hoekwoning: return "hoekwoning of 2-onder-1-kap";
                case WoningTypeEnum.Vrijstaand: return "vrijstaande woning";
                // The fallback uses the enum name as declared, and ToLower() uses the current
                // culture's casing rules, so these strings are not fixed text.
                default:     return e.ToString().ToLower();
            }
        }

        /// <summary>
        /// Zet de enum om naar nederlands
        /// </summary>
        /// <param name="e">De HellingEnum om weer te geven</param>
        /// <returns>String</returns>
        public static String ToStringNL(this HellingEnum e)
        {
            // Each of the seven listed angles maps to its number of degrees; any other HellingEnum
            // value goes to the lower-case fallback.
            switch (e)
            {
                case HellingEnum.Graden_0:  return "0 graden";
                case HellingEnum.Graden_15: return "15 graden";
                case HellingEnum.Graden_30: return "30 graden";
                case HellingEnum.Graden_45: return "45 graden";
                case HellingEnum.Graden_60: return "60 graden";
                case HellingEnum.Graden_75: return "75 graden";
                case HellingEnum.Graden_90: return "90 graden";
                default:                    return e.ToString().ToLower();
            }
        }

        /// <summary>
        /// Zet de enum om naar nederlands
        /// </summary>
        /// <param name="e">De OntwerpaanvoertempEnum om weer te geven</param>
        /// <returns>String</returns>
        public static String ToStringNL(this OntwerpaanvoertempEnum e)
        {
            switch (e)
            {
                // Each value is shown as a comparison with a limit temperature, so the three
                // listed values state what range of design supply temperature they cover.
                case OntwerpaanvoertempEnum.KleinerGelijk35: return "<= 35 °C";
                case OntwerpaanvoertempEnum.KleinerGelijk55: return "<= 55 °C";
                case OntwerpaanvoertempEnum.Groter55:        return "> 55 °C";
                default:                                     return e.ToString().ToLower();
            }
        }

        /// <summary>
        /// Zet de enum om naar nederlands
        /// </summary>
        /// <param name="e">De VerwarmingToestelEnum om weer te geven</param>
        /// <returns>String</returns>
        public static String ToStringNL(this VerwarmingToestelEnum e)
        {
            // Values are grouped as local heaters, boilers, combined heat and power units, and
            // heat pumps; VerwarmingToestelEnum.Onbekend is not listed and comes out as
            // "onbekend".
            switch (e)
            {
                case VerwarmingToestelEnum.LokaleElektrischeVerwarming: return "lokaal elektrisch";
                case VerwarmingToestelEnum.LokaleGasOfOlieVerwarming:   return "lokaal gas of olie";
                
                case VerwarmingToestelEnum.CRketel:                     return "conventionele ketel";
                case VerwarmingToestelEnum.VRketel:                     return "VR-ketel";
                case VerwarmingToestelEnum.HR100ketel:                  return "HR-100 ketel";
                case VerwarmingToestelEnum.HR104ketel:                  return "HR-104 ketel";
                case VerwarmingToestelEnum.HR107ketel:                  return "HR-107 ketel";

                case VerwarmingToestelEnum.MicroWKK:                    return "micro wkk";
                case VerwarmingToestelEnum.MicroWKKHRe:                 return "micro wkk HRe";
                case VerwarmingToestelEnum.WKK:                         return "wkk";

                case VerwarmingToestelEnum.WarmtepompBodem:             return "warmtepomp bodem";
                case VerwarmingToestelEnum.WarmtepompGrondwater:        return "warmtepomp grondwater";
                case VerwarmingToestelEnum.WarmtepompLucht:             return "warmtepomp lucht";
                // Adding a value to VerwarmingToestelEnum without adding a case here still
                // produces text, but it is the raw enum name in lower case and not Dutch wording.
                default:                                                return e.ToString().ToLower();
            }
        }

         /// <summary>
        /// Zet de enum om naar nederlands
        /// </summary>
        /// <param name="e">De WarmtapwaterToestelEnum om weer te geven</param>
        /// <returns>String</returns>
        public static String ToStringNL(this WarmtapwaterToestelEnum e)
        {
            // The CR, HR and VR suffixes stay in capitals here, which the lower-case fallback
            // would not keep; WarmtapwaterToestelEnum.Onbekend returns "onbekend".
            switch (e)
            {
                case WarmtapwaterToestelEnum.CombitapCR:            return "combitap CR";
                case WarmtapwaterToestelEnum.CombitapHR:            return "combitap HR";
                case WarmtapwaterToestelEnum.CombitapVR:            return "combitap VR";
                case WarmtapwaterToestelEnum.CombivatCR:            return "combivat CR";
                case WarmtapwaterToestelEnum.CombivatHR:            return "combivat HR";
                case WarmtapwaterToestelEnum.CombivatVR:            return "combivat VR";
                case WarmtapwaterToestelEnum.ElektrBoiler:          return "elektrische boiler";
                case WarmtapwaterToestelEnum.WarmteleveringDerden:  return "warmtelevering door derden";
                default:                                            return e.ToString().ToLower();
            }
        }

        /// <summary>
        /// Zet de enum om naar nederlands
        /// </summary>
        /// <param name="e">De VentilatiesysteemEnum om weer te geven</param>
        /// <returns>String</returns>
        public static String ToStringNL(this VentilatiesysteemEnum e)
        {
            // Only the two decentralised variants have their own wording; every other ventilation
            // system value is shown as its lower-cased enum name.
            switch(e)
            {
                case VentilatiesysteemEnum.DecentraalIcmMechanisch: return "decentraal icm mechanisch";
                case VentilatiesysteemEnum.DecentraalIcmVraaggestuurd: return "decentraal icm vraaggestuurd";
                default:                                        return e.ToString().ToLower();
            }
        }
        #endregion
       
    }
}
