/*
 * Holds two lookup tables, q_oc and T, keyed by usage function. Each is a double array sized to
 * the number of GebruiksfunctieEnum values and is filled once by the static constructor before
 * first use. Each public accessor first rejects A and B. It then reads its array at usi.Index()
 * and converts the stored object back to double.
 */
using System;
using Regelgeving.NEN7120Data;

namespace Regelgeving.NEN7120
{
    /// <summary>
    /// Tabel 10.1 - Overzicht van waarden voor q_oc(usi) en T(usi).
    /// </summary>
    public static class Tabel10_1
    {
        /// <summary>
        /// Holds q_oc values keyed by the enum cast to int. Slots not assigned below, including A
        /// and B, keep the array default 0.0.
        /// </summary>
        private static double[] mtabel;
        /// <summary>
        /// Holds T values, laid out the same way as mtabel so both tables share one indexing
        /// scheme.
        /// </summary>
        private static double[] mtabelT;

        static Tabel10_1()
        {
            // The array is sized by the enum's value count, so every (int) cast below must be
            // smaller than that count. Otherwise SetValue throws, the type fails to initialise,
            // and every later call to this class fails too.
            mtabel = new double[System.Enum.GetValues(typeof(GebruiksfunctieEnum)).Length];

            mtabel.SetValue((double)10, (int)GebruiksfunctieEnum.D);
            mtabel.SetValue((double)10, (int)GebruiksfunctieEnum.C);
            mtabel.SetValue((double)3, (int)GebruiksfunctieEnum.E);
            mtabel.SetValue((double)5, (int)GebruiksfunctieEnum.F);
            mtabel.SetValue((double)5, (int)GebruiksfunctieEnum.G);
            mtabel.SetValue((double)5, (int)GebruiksfunctieEnum.I);
            mtabel.SetValue((double)3, (int)GebruiksfunctieEnum.J);
            mtabel.SetValue((double)3, (int)GebruiksfunctieEnum.K);
            mtabel.SetValue((double)10, (int)GebruiksfunctieEnum.L);
            mtabel.SetValue((double)3, (int)GebruiksfunctieEnum.O);
            mtabel.SetValue((double)3, (int)GebruiksfunctieEnum.N);
            mtabel.SetValue((double)3, (int)GebruiksfunctieEnum.R);
            mtabel.SetValue((double)3, (int)GebruiksfunctieEnum.P);

            mtabelT = new double[System.Enum.GetValues(typeof(GebruiksfunctieEnum)).Length];

            mtabelT.SetValue(0.15, (int)GebruiksfunctieEnum.D);
            mtabelT.SetValue(0.30, (int)GebruiksfunctieEnum.C);
            mtabelT.SetValue(0.80, (int)GebruiksfunctieEnum.E);
            mtabelT.SetValue(0.80, (int)GebruiksfunctieEnum.F);
            mtabelT.SetValue(0.30, (int)GebruiksfunctieEnum.G);
            mtabelT.SetValue(0.30, (int)GebruiksfunctieEnum.I);
            mtabelT.SetValue(0.40, (int)GebruiksfunctieEnum.J);
            mtabelT.SetValue(0.40, (int)GebruiksfunctieEnum.K);
            mtabelT.SetValue(0.30, (int)GebruiksfunctieEnum.L);
            mtabelT.SetValue(0.30, (int)GebruiksfunctieEnum.O);
            mtabelT.SetValue(0.30, (int)GebruiksfunctieEnum.N);
            mtabelT.SetValue(0.30, (int)GebruiksfunctieEnum.R);
            mtabelT.SetValue(0.40, (int)GebruiksfunctieEnum.P);
        }

        /// <summary>
        /// q_oc(usi), de interne warmteproductie volgens tabel 10.1.
        /// </summary>
        /// <param name="usi">Gebruiksfunctie.</param>
        public static double q_oc(GebruiksfunctieEnum usi)
        {
            // A and B have no entry in this table, so they are refused rather than left to read
            // the 0.0 default.
            if (usi == GebruiksfunctieEnum.A || usi == GebruiksfunctieEnum.B)
            {
                throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
            }

            return System.Convert.ToDouble(mtabel.GetValue(usi.Index()));
        }

        /// <summary>
        /// T(usi) volgens tabel 10.1.
        /// </summary>
        /// <param name="usi">Gebruiksfunctie.</param>
        public static double T_usi(GebruiksfunctieEnum usi)
        {
            if (usi == GebruiksfunctieEnum.A || usi == GebruiksfunctieEnum.B)
            {
                throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
            }

            // Same guard and lookup as q_oc, but against mtabelT; for D the stored value is 0.15.
            return System.Convert.ToDouble(mtabelT.GetValue(usi.Index()));
        }
    }
}
