/*
 * Enumerations that classify facade infiltration, room heating, room use, ventilation air and
 * system, temperature control and thermal mass, each member with a fixed integer code and no
 * behavior.
 */
namespace Regelgeving.ISSO51
{
    /// <summary>
    /// There is no Unknown member, so an unset field of this type reads as NonOpposingFacades, the
    /// zero value.
    /// </summary>
    public enum FacadeInfiltrationType
    {
        NonOpposingFacades = 0,
        TwoOpposingFacades = 1,
        Other = 2
    }

    public enum RoomHeatingType
    {
        Unknown = 0,
        Local = 1,
        RadiatorHT = 2,
        RadiatorLT = 3,
        Ceiling = 4,
        Wall = 5,
        Base = 6,
        FloorAndRadiatorHT = 7,
        FloorAndRadiatorLT = 8,
        Floor = 9,
        FloorAndWall = 10,
        ConcreteCoreActivation = 11,
        FanDrivenRadiator = 12
    }

    /// <summary>
    /// Toilet sits at 15 after Other, apart from ToiletRoom; the explicit numbers keep each code
    /// fixed regardless of member order.
    /// </summary>
    public enum RoomType
    {
        Unknown = 0,
        LivingRoomKitchen = 1,
        LivingRoom = 2,
        Kitchen = 3,
        Bedroom = 4,
        Bathroom = 5,
        ToiletRoom = 6,
        TrafficSpace = 7,
        StorageRoom = 8,
        Attic = 9,
        Basement = 10,
        Conservatory = 11,
        Crawlspace = 12,
        Outside = 13,
        Other = 14,
        Toilet = 15
    }

    public enum RoomVentilationAirType
    {
        Unknown = 0,
        OutsideAir = 1,
        InsideAir = 2,
        PreHeated = 3
    }

    public enum RoomVentilationSystemType
    { 
        Unknown = 0,
        SystemA_Natural = 1,
        SystemB_MechanicalSupply = 2,
        SystemC_MechanicalDrain = 3,
        SystemD_CentrallyBalanced = 4,
        SystemE_DecentrallyBalanced = 5
    }

    /// <summary>
    /// Unknown is 2 here rather than 0, so default(TemperatureControlType) is CentrallyControlled.
    /// </summary>
    public enum TemperatureControlType
    {
        CentrallyControlled = 0,
        IndividualPerRoom = 1,
        Unknown = 2
    }

    /// <summary>
    /// An unset value defaults to Light, the zero member.
    /// </summary>
    public enum ThermalMassType
    {
        Light = 0,
        Medium = 1,
        Heavy = 2
    }
}
