/*
 * Dwelling position variant codes that combine end, middle or corner with floor, middle or roof
 * level, with -1 for unknown.
 */
namespace Regelgeving.EPA
{
    public enum DataWoningVariantType
    {
        Onbekend = -1,
        Eind = 0,
        Tussen = 1,
        Tussen_vloer = 2,
        Tussen_midden = 3,
        Tussen_dak = 4,
        Tussen_vloer_dak = 5,
        Hoek_vloer = 6,
        Hoek_midden = 7,
        Hoek_dak = 8,
        Hoek_vloer_dak = 9,
    }
}
