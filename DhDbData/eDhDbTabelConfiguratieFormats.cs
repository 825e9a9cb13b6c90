/*
 * Values 0 to 2, with Onbepaald as the default zero.
 */
namespace DhDbData
{
    internal enum eDhDbTabelConfiguratieFormats
    {
        Onbepaald,
        SP, 
        MP
    }
}
