/*
 * Returns 4.2 for Bijeenkomstfunctie and Horecafunctie, 4.8 for Winkelfunctie, and 0 for every
 * other usage function rather than throwing.
 */
using Regelgeving.NTA8800;
using Regelgeving.CommonData;
namespace Regelgeving.NTA8800
{
    internal static class Table11_10
    {
        internal static double q_ve_spec_spui(GebruiksfunctieEnum UsageFunction)
        {
            if (UsageFunction == GebruiksfunctieEnum.Bijeenkomstfunctie ||
                UsageFunction == GebruiksfunctieEnum.Horecafunctie)
            {
                return 4.2;
            }
            else if (UsageFunction == GebruiksfunctieEnum.Winkelfunctie)
            {
                return 4.8;
            }
            else return 0;
        }
    }
}
