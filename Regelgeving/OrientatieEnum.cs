/*
 * Eight compass directions numbered 0 to 7 clockwise from Noord, with Onbekend at -1. The
 * remaining names are aliases that share those values, so N and North equal Noord.
 */
namespace Regelgeving
{
    public enum OrientatieEnum
    {
        Onbekend = -1,
        Noord, NoordOost, Oost, ZuidOost, Zuid, ZuidWest, West, NoordWest,
        Unknown = Onbekend, Ongedefinieerd = Onbekend, North = Noord, Northeast = NoordOost, East = Oost, Southeast = ZuidOost,
        South = Zuid, Southwest = ZuidWest, Northwest = NoordWest,
        N = Noord, NO = NoordOost, O = Oost, ZO = ZuidOost, Z = Zuid, ZW = ZuidWest, W = West, NW = NoordWest,
        NOO = NoordOost, ZOZ = ZuidOost, WNW = West,
        NE = NoordOost, E = Oost, SE = ZuidOost, S = Zuid, SW = ZuidWest
    }
}
