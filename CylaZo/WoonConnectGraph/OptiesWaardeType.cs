/*
 * Value types for options, with fixed codes: integer 0, double 1, string 2.
 */
namespace CylaZo.WoonConnectGraph
{
    public enum OptiesWaardeType
    {
        Integer = 0,
        Double = 1,
        String = 2
    }
}
