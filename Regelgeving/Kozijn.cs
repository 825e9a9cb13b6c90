/*
 * Enums for input source and for Kozijn fill and part kinds, each starting at Onbekend = -1 so
 * GeefEnumLijst can drop it.
 */
namespace Regelgeving
{
    public enum BronInvoerEnum
    {
        Onbekend = -1,
        Eigen,
        DBB
    }
    public enum KozijnVullingTypeEnum
    {
        Onbekend = -1,
        Vast,
        Raam,
        Deur
    }

    public enum KozijnOnderdeelTypeEnum
    {
        Onbekend = -1,
        Profiel,
        Glas,
        Paneel,
        Rooster
    }


}
