/*
 * Turns the ISSO 51 enum values for facade layout, thermal mass, room, heating, ventilation system
 * and supply air into the Dutch phrases printed in the report. Each method is a C# extension
 * method on one enum, so a caller writes room.Type.ToStringNL(). Each body is a single switch in
 * which every case returns a literal and a catch-all default closes the switch. So no method
 * throws, and each returns a non-null phrase for any value, including an integer cast to the enum
 * that names no member.
 */
namespace Regelgeving.ISSO51
{
    /// <summary>
    /// Nederlandse teksten van de ISSO 51 typen voor het rapport
    /// </summary>
    public static class ISSO51Extensions
    {
        /// <summary>
        /// Only the two named facade layouts get their own phrase; every other value, defined or
        /// not, is reported as "overig".
        /// </summary>
        public static string ToStringNL(this FacadeInfiltrationType e)
        {
            switch (e)
            {
                case FacadeInfiltrationType.NonOpposingFacades: return "geen tegenover elkaar liggende gevels";
                case FacadeInfiltrationType.TwoOpposingFacades: return "twee tegenover elkaar liggende gevels";
                default: return "overig";
            }
        }

        public static string ToStringNL(this ThermalMassType e)
        {
            switch (e)
            {
                case ThermalMassType.Light: return "licht";
                case ThermalMassType.Medium: return "middelzwaar";
                // The default doubles as the case for the heavy class, so any value other than
                // Light or Medium, including an undefined one, prints "zwaar" rather than an
                // unknown marker.
                default: return "zwaar";
            }
        }

        public static string ToStringNL(this RoomType e)
        {
            switch (e)
            {
                case RoomType.LivingRoomKitchen: return "woonkamer met keuken";
                case RoomType.LivingRoom: return "woonkamer";
                case RoomType.Kitchen: return "keuken";
                case RoomType.Bedroom: return "slaapkamer";
                case RoomType.Bathroom: return "badkamer";
                // ToiletRoom falls through to the Toilet case, so both values print the same word
                // "toilet".
                case RoomType.ToiletRoom:
                case RoomType.Toilet: return "toilet";
                case RoomType.TrafficSpace: return "verkeersruimte";
                case RoomType.StorageRoom: return "bergruimte";
                case RoomType.Attic: return "zolder";
                case RoomType.Basement: return "kelder";
                case RoomType.Conservatory: return "serre";
                case RoomType.Crawlspace: return "kruipruimte";
                case RoomType.Outside: return "buiten";
                // Other has its own phrase "overig", while a value outside the listed cases falls
                // to "onbekend", keeping the two apart in the report.
                case RoomType.Other: return "overig";
                default: return "onbekend";
            }
        }

        /// <summary>
        /// Combined systems get one phrase naming both emitters; a value not listed prints
        /// "onbekend".
        /// </summary>
        public static string ToStringNL(this RoomHeatingType e)
        {
            switch (e)
            {
                case RoomHeatingType.Local: return "lokale verwarming";
                case RoomHeatingType.RadiatorHT: return "radiatoren HT";
                case RoomHeatingType.RadiatorLT: return "radiatoren LT";
                case RoomHeatingType.Ceiling: return "plafondverwarming";
                case RoomHeatingType.Wall: return "wandverwarming";
                case RoomHeatingType.Base: return "plintverwarming";
                case RoomHeatingType.FloorAndRadiatorHT: return "vloerverwarming en radiatoren HT";
                case RoomHeatingType.FloorAndRadiatorLT: return "vloerverwarming en radiatoren LT";
                case RoomHeatingType.Floor: return "vloerverwarming";
                case RoomHeatingType.FloorAndWall: return "vloer- en wandverwarming";
                case RoomHeatingType.ConcreteCoreActivation: return "betonkernactivering";
                case RoomHeatingType.FanDrivenRadiator: return "ventilatorconvector";
                default: return "onbekend";
            }
        }

        public static string ToStringNL(this RoomVentilationSystemType e)
        {
            switch (e)
            {
                // Each phrase keeps the system letter, A to E, with the Dutch description in
                // brackets.
                case RoomVentilationSystemType.SystemA_Natural: return "systeem A (natuurlijk)";
                case RoomVentilationSystemType.SystemB_MechanicalSupply: return "systeem B (mechanische toevoer)";
                case RoomVentilationSystemType.SystemC_MechanicalDrain: return "systeem C (mechanische afvoer)";
                case RoomVentilationSystemType.SystemD_CentrallyBalanced: return "systeem D (centraal gebalanceerd)";
                case RoomVentilationSystemType.SystemE_DecentrallyBalanced: return "systeem E (decentraal gebalanceerd)";
                default: return "onbekend";
            }
        }

        public static string ToStringNL(this RoomVentilationAirType e)
        {
            switch (e)
            {
                case RoomVentilationAirType.OutsideAir: return "buitenlucht";
                case RoomVentilationAirType.InsideAir: return "binnenlucht";
                case RoomVentilationAirType.PreHeated: return "voorverwarmde lucht";
                default: return "onbekend";
            }
        }
    }
}
