namespace Regelgeving
{
    /// <summary>
    /// Onbekend is -1 so GeefEnumLijst skips it, and Binnen starts at 0.
    /// </summary>
    public enum BegrenzingTypeEnum
    {
        Onbekend = -1,
        Binnen, BuitenLucht, BuitenWater, BuitenGrond, Kruipruimte,
        AOR, AOS, SterkGeventileerd,
        Buren, Kelder, Garage, Zolder
    }
}
