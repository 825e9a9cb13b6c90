/*
 * Construction kinds Vloer, Wand and Dak are numbered from 0, with Onbekend at -1.
 */
namespace Regelgeving
{
    public enum ConstructieTypeEnum
    {
        Onbekend = -1, Vloer, Wand, Dak
    }
}
