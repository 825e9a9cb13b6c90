/*
 * Maps an efficiency to an f_rend_cond value through descending thresholds, and gives 0 when
 * EfficiencyIncludesCondensation is set.
 */
namespace Regelgeving.NTA8800
{
    /// <summary>
    /// https://www.uitvoeringregelgevingvoorbouwen.nl/documenten/11_forfaitaire_grootheden_v3_tabellen.pdf
    /// </summary>
    static class Table11_17V3
    {
        internal static double f_rend_cond(double Efficiency, bool EfficiencyIncludesCondensation)
        {
            if (EfficiencyIncludesCondensation) return 0;
            else if (Efficiency >= 0.95) return 0.10;
            else if (Efficiency >= 0.90) return 0.075;
            else if (Efficiency >= 0.85) return 0.05;
            else if (Efficiency >= 0.80) return 0.025;
            else return 0.10;
        }
    }
}
