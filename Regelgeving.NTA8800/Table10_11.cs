/*
 * Returns 1 when HydraulicallyBalanced is true and 1.15 otherwise, with no other input.
 */
using Regelgeving.NTA8800;
using Regelgeving.CommonData;
namespace Regelgeving.NTA8800
{
    internal static class Table10_11
    {
        internal static double f_HB_si(bool HydraulicallyBalanced)
        {
            return HydraulicallyBalanced ? 1 : 1.15;
        }
    }
}
