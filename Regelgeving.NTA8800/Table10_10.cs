/*
 * Returns 0.1 when DomesticAndIndividual is true and 1 otherwise, with no other input.
 */
using Regelgeving.NTA8800;
using Regelgeving.CommonData;
namespace Regelgeving.NTA8800
{
    internal static class Table10_10
    {
        internal static double f_C_red_pmpop_zi(bool DomesticAndIndividual)
        {
            return DomesticAndIndividual ? 0.1 : 1;
        }
    }
}
