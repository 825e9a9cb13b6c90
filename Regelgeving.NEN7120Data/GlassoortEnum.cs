/*
 * Glass kinds with fixed ints from -1 to 7; a default-initialised value of this type is Enkelglas.
 */
namespace Regelgeving.NEN7120Data
{
    public enum GlassoortEnum
    {
        Onbekend = -1,
        Enkelglas = 0,
        DubbelBlankGlas = 1,
        DrievoudigGlas = 2,
        ZonwerendGlas = 3,
        HR = 4,
        HR_plus = 5,
        HR_jaloezieën = 6,
        molgatvormig_glas = 7
    }
}
