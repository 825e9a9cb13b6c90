/*
 * Provides factors per EnergiedragerEnum. f_P_del reads an array that the static constructor fills
 * once, while f_P_pr_us and f_P_exp answer from a switch and throw RegelgevingArgumentException
 * for every carrier but Elektriciteit. Elektriciteit gets 2.56 from both f_P_del and f_P_pr_us,
 * and 2 from f_P_exp.
 */
using System;
using Regelgeving.NEN7120Data;

namespace Regelgeving.NEN7120
{
    public static class Tabel5_4
    {
        private static double[] mtabel;
        static Tabel5_4()
        {
            // Propaan is stored as an explicit 0.0. Stadsverwarming and Restwarmte get no entry,
            // so their positions keep the default 0.0.
            mtabel = new double[Enum.GetValues(typeof(EnergiedragerEnum)).Length];

            mtabel.SetValue(2.56, EnergiedragerEnum.Elektriciteit.Index());
            mtabel.SetValue(1.0, EnergiedragerEnum.Gas.Index());
            mtabel.SetValue(1.0, EnergiedragerEnum.AardgasGroenGas5pct.Index());
            mtabel.SetValue(1.0, EnergiedragerEnum.AardgasGroenGas100pct.Index());
            mtabel.SetValue(1.0, EnergiedragerEnum.Stookolie.Index());
            mtabel.SetValue(0.833, EnergiedragerEnum.LPG.Index());
            mtabel.SetValue(0.0, EnergiedragerEnum.Propaan.Index());
            mtabel.SetValue(0.5, EnergiedragerEnum.Houtkachel.Index());
            mtabel.SetValue(1.0, EnergiedragerEnum.Steenkool.Index());
         }
        public static double f_P_del(EnergiedragerEnum ci)
        {
            // Rejects the two carriers with no table entry before the lookup, so they raise
            // RegelgevingArgumentException instead of returning the unset 0.0.
            if (ci == EnergiedragerEnum.Stadsverwarming || ci == EnergiedragerEnum.Restwarmte)
            {
                throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
            }
            // Example: LPG reads 0.833 and Houtkachel reads 0.5. An Index() result outside the
            // array makes GetValue throw IndexOutOfRangeException.
            return (double)System.Convert.ToDouble(mtabel.GetValue(ci.Index()));
        }

        /// <summary>
        /// Primaire energiefactor
        /// </summary>
        /// <returns>Factor</returns>
        public static double f_P_pr_us(EnergiedragerEnum ci)
        {
            // Only Elektriciteit has a value (2.56); every other carrier throws.
            switch (ci)
            {
                case EnergiedragerEnum.Elektriciteit: return 2.56;
            }
            throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
        }

        public static double f_P_exp(EnergiedragerEnum ci)
        {
            // Only Elektriciteit has a value (2); every other carrier throws.
            switch (ci)
            {
                case EnergiedragerEnum.Elektriciteit: return 2;
            }
            throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
        }
    }
}
