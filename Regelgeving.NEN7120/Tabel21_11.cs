/*
 * Stores a second 6-row factor grid with one column per OrientatieEnum value, built by the static
 * constructor. F_sh_ob reads it with the same row selection as Tabel21_10: a left-only obstruction
 * picks row 0, right-only row 2 and both sides row 4, plus one when b_b is 1.0 or more. Columns 0
 * to 7 are written, so fewer than eight enum values makes type initialisation fail.
 */
using System;

namespace Regelgeving.NEN7120
{
    public static class Tabel21_11
    {
        /// <summary>
        /// Only F_sh_ob reads this, after the static constructor has filled it; column 0 is 1.0 in
        /// all six rows.
        /// </summary>
        private static double[,] mtabel;

        static Tabel21_11()
        {
            mtabel = new double[6, System.Enum.GetValues(typeof(OrientatieEnum)).Length];

            mtabel.SetValue(0.9, 0, 4);
            mtabel.SetValue(0.85, 0, 3);
            mtabel.SetValue(0.85, 0, 5);
            mtabel.SetValue(0.95, 0, 2);
            mtabel.SetValue(0.75, 0, 6);
            mtabel.SetValue(1.0, 0, 1);
            mtabel.SetValue(0.8, 0, 7);
            mtabel.SetValue(1.0, 0, 0);
            mtabel.SetValue(0.95, 1, 4);
            mtabel.SetValue(1.0, 1, 3);
            mtabel.SetValue(0.95, 1, 5);
            mtabel.SetValue(1.0, 1, 2);
            mtabel.SetValue(0.9, 1, 6);
            mtabel.SetValue(1.0, 1, 1);
            mtabel.SetValue(0.95, 1, 7);
            mtabel.SetValue(1.0, 1, 0);
            mtabel.SetValue(0.85, 2, 4);
            mtabel.SetValue(0.85, 2, 3);
            mtabel.SetValue(0.9, 2, 5);
            mtabel.SetValue(0.8, 2, 2);
            mtabel.SetValue(1.0, 2, 6);
            mtabel.SetValue(0.8, 2, 1);
            mtabel.SetValue(1.0, 2, 7);
            mtabel.SetValue(1.0, 2, 0);
            mtabel.SetValue(0.9, 3, 4);
            mtabel.SetValue(0.9, 3, 3);
            mtabel.SetValue(0.9, 3, 5);
            mtabel.SetValue(0.85, 3, 2);
            mtabel.SetValue(1.0, 3, 6);
            mtabel.SetValue(0.95, 3, 1);
            mtabel.SetValue(1.0, 3, 7);
            mtabel.SetValue(1.0, 3, 0);
            // The both-sides rows hold the lowest values, down to 0.6 for columns 3, 4 and 5 when
            // b_b is below 1.0.
            mtabel.SetValue(0.6, 4, 4);
            mtabel.SetValue(0.6, 4, 3);
            mtabel.SetValue(0.6, 4, 5);
            mtabel.SetValue(0.7, 4, 2);
            mtabel.SetValue(0.7, 4, 6);
            mtabel.SetValue(0.85, 4, 1);
            mtabel.SetValue(0.85, 4, 7);
            mtabel.SetValue(1.0, 4, 0);
            mtabel.SetValue(0.9, 5, 4);
            mtabel.SetValue(0.95, 5, 3);
            mtabel.SetValue(0.95, 5, 5);
            mtabel.SetValue(0.95, 5, 2);
            mtabel.SetValue(0.9, 5, 6);
            mtabel.SetValue(0.85, 5, 1);
            mtabel.SetValue(0.85, 5, 7);
            mtabel.SetValue(1.0, 5, 0);
        }

        public static double F_sh_ob(double b_b, bool belemmering_links, bool belemmering_rechts, OrientatieEnum or)
        {
            if (!belemmering_links && !belemmering_rechts)
            {
                throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
            }
            else
            {
                // The starting 0 is always overwritten by one of the branches below.
                int i = 0;
                if (belemmering_links)
                {
                    if (belemmering_rechts)
                    {
                        i = 4;
                    }
                    else
                    {
                        i = 0;
                    }
                }
                else
                {
                    i = 2;
                }
                // For example, both sides obstructed with b_b 0.5 stays on row 4, and orientation
                // 2 then gives 0.7.
                if (b_b >= 1.0)
                {
                    i++;
                }
                // An orientation beyond the column count throws an IndexOutOfRangeException that
                // is not caught here, unlike Tabel19_4, which wraps its lookup errors.
                return Convert.ToDouble(mtabel.GetValue(i, (int)or));
            }
        }
    }
}
