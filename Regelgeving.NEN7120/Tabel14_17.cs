/*
 * Maps an electrical power P_el to fixed thermal and electrical efficiencies through ascending
 * threshold checks. Each threshold is an inclusive upper bound of its band. The tot2006 pair
 * rejects P_el of 2 or less, while the na2006 pair gives values there based on HRe. All four
 * methods throw above 25000, and they share no state.
 */
namespace Regelgeving.NEN7120
{
    using Regelgeving.NEN7120Data;

    /// <summary>
    /// Tabel 14.30 t/m tabel 14.35 uit de [NEN 7120 2012:1]
    /// </summary>
    public static class Tabel14_17
    {
        static Tabel14_17()
        { }

        /// <summary>
        /// Example: P_el = 20 still gives 0.57 because the bound is inclusive; 20.5 gives 0.54. NaN
        /// fails every comparison and reaches the final throw.
        /// </summary>
        public static double e_chp_th_tot2006(double P_el)
        {
            if (P_el <= 2)
                throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
            if (P_el <= 20.0)
                return 0.57;
            if (P_el <= 200.0)
                return 0.54;
            if (P_el <= 500.0)
                return 0.50;
            if (P_el <= 1000.0)
                return 0.44;
            if (P_el <= 25000.0)
                return 0.40;

            throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
        }

        /// <summary>
        /// Same bands and the same rejection below and above as the thermal method. Here the value
        /// rises with power, from 0.26 to 0.36.
        /// </summary>
        public static double e_chp_el_tot2006(double P_el)
        {
            if (P_el <= 2)
                throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
            if (P_el <= 20.0)
                return 0.26;
            if (P_el <= 200.0)
                return 0.27;
            if (P_el <= 500.0)
                return 0.32;
            if (P_el <= 1000.0)
                return 0.35;
            if (P_el <= 25000.0)
                return 0.36;

            throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
        }

        /// <summary>
        /// For P_el of 2 or less, only HRe decides and LT is ignored; zero and negative powers also
        /// land there. Above 2, only LT decides, adding 0.02 in every band. Example: P_el = 300
        /// gives 0.52 with LT and 0.50 without.
        /// </summary>
        public static double e_chp_th_na2006(double P_el, bool HRe, bool LT)
        {
            if ((P_el <= 2.0) && (HRe == false))
                return 0.86;
            if ((P_el <= 2.0) && (HRe == true))
                return 0.83;
            if (P_el <= 20.0)
            {
                if (LT == true)
                    return 0.57;
                else
                    return 0.55;
            }
            if (P_el <= 200.0)
            {
                if (LT == true)
                    return 0.51;
                else
                    return 0.49;
            }
            if (P_el <= 500.0)
            {
                if (LT == true)
                    return 0.52;
                else
                    return 0.50;
            }
            if (P_el <= 1000.0)
            {
                if (LT == true)
                    return 0.46;
                else
                    return 0.44;
            }
            if (P_el <= 25000.0)
            {
                if (LT == true)
                    return 0.41;
                else
                    return 0.39;
            }

            throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
        }

        /// <summary>
        /// HRe matters only for P_el of 2 or less: 0.10 with it, 0.05 without. Zero and negative
        /// powers also take that branch instead of throwing. Above 2, values rise with power from
        /// 0.28 to 0.37.
        /// </summary>
        public static double e_chp_el_na2006(double P_el, bool HRe)
        {
            if ((P_el <= 2.0) && (HRe == false))
                return 0.05;
            if ((P_el <= 2.0) && (HRe == true))
                return 0.10;
            if (P_el <= 20.0)
                return 0.28;
            if (P_el <= 200.0)
                return 0.30;
            if (P_el <= 500.0)
                return 0.32;
            if (P_el <= 1000.0)
                return 0.35;
            if (P_el <= 25000.0)
                return 0.37;

            throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
        }
    }
}
