/*
 * Maps each usage function except A and B to a q_A value held in one double array. The static
 * constructor fills the array once and q_A reads from it.
 */
using System;
using Regelgeving.NEN7120Data;

namespace Regelgeving.NEN7120
{
    /// <summary>
    /// Tabel 10.2 - Waarden voor q_A(usi).
    /// </summary>
    public static class Tabel10_2
    {
        /// <summary>
        /// Indexed by the enum cast to int; unassigned slots such as A and B stay 0.0.
        /// </summary>
        private static double[] mtabel;

        static Tabel10_2()
        {
            // Each cast below must be smaller than the enum's value count, or type initialisation
            // throws.
            mtabel = new double[System.Enum.GetValues(typeof(GebruiksfunctieEnum)).Length];

            mtabel.SetValue((double)1, (int)GebruiksfunctieEnum.D);
            mtabel.SetValue((double)1, (int)GebruiksfunctieEnum.C);
            mtabel.SetValue((double)2, (int)GebruiksfunctieEnum.E);
            mtabel.SetValue((double)4, (int)GebruiksfunctieEnum.F);
            mtabel.SetValue((double)3, (int)GebruiksfunctieEnum.G);
            mtabel.SetValue((double)4, (int)GebruiksfunctieEnum.I);
            mtabel.SetValue((double)2, (int)GebruiksfunctieEnum.J);
            mtabel.SetValue((double)2, (int)GebruiksfunctieEnum.K);
            mtabel.SetValue((double)2, (int)GebruiksfunctieEnum.L);
            mtabel.SetValue((double)1, (int)GebruiksfunctieEnum.O);
            mtabel.SetValue((double)1, (int)GebruiksfunctieEnum.N);
            mtabel.SetValue((double)1, (int)GebruiksfunctieEnum.R);
            mtabel.SetValue((double)3, (int)GebruiksfunctieEnum.P);
        }

        /// <summary>
        /// q_a(usi), de interne warmteproductie volgens tabel 10.2.
        /// </summary>
        /// <param name="usi">Gebruiksfunctie.</param>
        public static double q_A(GebruiksfunctieEnum usi)
        {
            // A and B are rejected instead of returning their 0.0 default.
            if (usi == GebruiksfunctieEnum.A || usi == GebruiksfunctieEnum.B)
            {
                throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
            }

            // Reads through usi.Index(), which must agree with the (int) casts used when filling;
            // F, for one, was stored as 4.
            return System.Convert.ToDouble(mtabel.GetValue(usi.Index()));
        }
    }
}
