/*
 * Gives two values per electrical power P_el, in bands with inclusive upper bounds 2, 20, 200,
 * 500, 1000 and 25000, refined by the flags. A result of 0 signals no entry and becomes
 * RegelgevingArgumentException. That happens for P_el above 25000 or NaN, and for the lowest band
 * without After2006.
 */
namespace Regelgeving.NTA8800
{
    internal static class Table9_31
    {
        internal static double epsilon_chp_th(double P_el, bool HRe, bool After2006, bool LT)
        {
            double chpth = 0;
            // Above 2, the After2006 values are 0.02 higher with LT; e.g. P_el 150 gives 0.51 with
            // LT, 0.49 without, and 0.54 before 2006.
            if (P_el <= 2)
            {
                if (HRe)
                    chpth = After2006 ? (LT ? 0.83 : 0.83) : 0;
                else
                    chpth = After2006 ? (LT ? 0.86 : 0.86) : 0;
            }
            else if (P_el <= 20) { chpth = After2006 ? (LT ? 0.57 : 0.55) : 0.57; }
            else if (P_el <= 200) { chpth = After2006 ? (LT ? 0.51 : 0.49) : 0.54; }
            else if (P_el <= 500) { chpth = After2006 ? (LT ? 0.52 : 0.50) : 0.50; }
            else if (P_el <= 1000) { chpth = After2006 ? (LT ? 0.46 : 0.44) : 0.44; }
            else if (P_el <= 25000) { chpth = After2006 ? (LT ? 0.41 : 0.39) : 0.40; }
            if (chpth > 0)
                return chpth;
            throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
        }

        internal static double epsilon_chp_el(double P_el, bool HRe, bool After2006)
        {
            double chpel = 0;
            // Example: P_el 300 gives 0.32 whatever After2006 is, because the 500 and 1000 bands
            // ignore that flag.
            if (P_el <= 2)
            {
                if (HRe)
                    chpel = After2006 ? 0.10 : 0;
                else
                    chpel = After2006 ? 0.05 : 0;
            }
            else if (P_el <= 20) { chpel = After2006 ? 0.28 : 0.26; }
            else if (P_el <= 200) { chpel = After2006 ? 0.30 : 0.27; }
            else if (P_el <= 500) { chpel = 0.32; }
            else if (P_el <= 1000) { chpel = 0.35; }
            else if (P_el <= 25000) { chpel = After2006 ? 0.37 : 0.36; }
            if (chpel > 0)
                return chpel;
            throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
        }
    }
}
