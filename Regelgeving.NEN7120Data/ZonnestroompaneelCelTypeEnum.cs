/*
 * Cell types with fixed ints from -1 (Onbekend) to 6; the default value is Monokristallijn.
 */
namespace Regelgeving.NEN7120Data
{
    public enum ZonnestroompaneelCelTypeEnum
    {
        Onbekend = -1,
        Monokristallijn = 0,
        Multikristallijn = 1,
        Amorf = 2,
        MultiJunctie = 3,
        KoperIndium = 4,
        Cadmiumtelluride = 5,
        GaAs = 6
    }
}
