/*
 * Dwelling type codes from large detached houses to flats, with -1 meaning unknown.
 */
namespace Regelgeving.EPA
{
    public enum DataWoningType
    {
        Onbekend = -1,
        VrijstaandGroot = 0,
        VrijstaandKlein = 1,
        TweeOnderEenKap = 2,
        RijtjesWoning = 3,
        Maisonette = 4,
        Galerijwoning = 5,
        Portiekwoning = 6,
        OverigeFlat = 7,
    }
}
