/*
 * Gives Dutch display texts for four enums through ToStringNL extension methods, with one switch
 * per enum. Every switch ends in a default that returns Enum.ToString, so a member without its own
 * case, or a numeric value with no member, still yields text instead of throwing.
 */
using System;

namespace Regelgeving.NEN8088
{
    public static class Extensions
    {
        #region VentilatiesysteemEnum
        /// <summary>
        /// Ander is shown as a combined system rather than by its member name. The four natural and
        /// mechanical combinations read as supply first, then exhaust.
        /// </summary>
        public static String ToStringNL(this VentilatiesysteemEnum e)
        {
            switch (e)
            {
                case VentilatiesysteemEnum.NatuurlijkeToevoerNatuurlijkeAfvoer:
                    return "natuurlijke toevoer, natuurlijke afvoer";
                case VentilatiesysteemEnum.NatuurlijkeToevoerMechanischeAfvoer:
                    return "natuurlijke toevoer, mechanische afvoer";
                case VentilatiesysteemEnum.MechanischeToevoerNatuurlijkeAfvoer:
                    return "mechanische toevoer, natuurlijke afvoer";
                case VentilatiesysteemEnum.MechanischeToevoerMechanischeAfvoer:
                    return "mechanische toevoer, mechanische afvoer";
                case VentilatiesysteemEnum.Ander:
                    return "gecombineerd systeem";
                default:
                    return e.ToString();
            }
        }
        #endregion
        #region VentilatieregelsysteemEnum
        public static String ToStringNL(this VentilatieregelsysteemEnum e)
        {
            switch (e)
            {
                case VentilatieregelsysteemEnum.Standaard:
                    return "standaard";
                case VentilatieregelsysteemEnum.CO2gestuurd:
                    return "CO2-sturing";
                case VentilatieregelsysteemEnum.CO2gestuurdPerVR:
                    return "CO2-sturing per VR";
                case VentilatieregelsysteemEnum.Tijdgestuurd:
                    return "tijdsturing";
                case VentilatieregelsysteemEnum.Winddrukgestuurd:
                    return "winddrukgestuurd";
                case VentilatieregelsysteemEnum.WTW:
                    return "WTW installatie";
                // Onbekend yields an empty string here, so an unknown control system leaves no
                // visible text in the output.
                case VentilatieregelsysteemEnum.Onbekend:
                    return String.Empty;
                default:
                    return e.ToString();
            }
        }
        #endregion
        #region BypassTypeEnum
        public static String ToStringNL(this BypassTypeEnum e)
        {
            switch (e)
            {
                case BypassTypeEnum.Geen:
                    return "geen bypass";
                case BypassTypeEnum.Gedeeltelijk:
                    return "gedeeltelijke bypass";
                case BypassTypeEnum.Volledig:
                    return "volledige bypass";
                // Same empty-string rule as for the control system: an unknown bypass type prints
                // nothing.
                case BypassTypeEnum.Onbekend:
                    return String.Empty;
                default:
                    return e.ToString();
            }
        }
        #endregion
        #region LuchtdichtheidsklasseEnum
        public static String ToStringNL(this LuchtdichtheidsklasseEnum e)
        {
            switch (e)
            {
                case LuchtdichtheidsklasseEnum.KlasseA:
                    return "klasse A";
                case LuchtdichtheidsklasseEnum.KlasseB:
                    return "klasse B";
                case LuchtdichtheidsklasseEnum.KlasseC:
                    return "klasse C";
                case LuchtdichtheidsklasseEnum.KlasseD:
                    return "klasse D";
                case LuchtdichtheidsklasseEnum.ZonderKanaal:
                    return "zonder kanaal";
                // Unlike the control-system and bypass texts, an unknown airtightness class is
                // written out as "onbekend" instead of an empty string. Callers that test for
                // empty text will therefore not see it as missing.
                case LuchtdichtheidsklasseEnum.Onbekend:
                    return "onbekend";
                default:
                    return e.ToString();
            }
        }
        #endregion
    }
}
