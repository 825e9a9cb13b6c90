/*
 * Keeps a fixed 10 by 5 grid of doubles, filled once by the static constructor before first use,
 * and U returns the single cell picked by two enum arguments cast to int. The pipe-thickness enum
 * selects the row and the insulation-thickness enum the column. The grid therefore only reads
 * correctly if those enums' underlying numbers run 0–9 and 0–4 in table order. Any index outside
 * the grid is turned into a RegelgevingArgumentException.
 */
using System;

namespace Regelgeving.NEN7120
{
    public static class Tabel19_4
    {
        /// <summary>
        /// Row index is (int)leidingdikte and column index is (int)isolatiedikte. It is written
        /// only in the static constructor, so after type initialisation the values do not change.
        /// </summary>
        private static double[,] mtabel;

        static Tabel19_4()
        {
            mtabel = new double[10, 5];

            // Within each row the values fall from column 0 to column 4, and within each column
            // they rise from row 0 to row 9; column 0, for example, goes from 0.407 to 2.018.
            mtabel.SetValue(0.407, 0, 0);
            mtabel.SetValue(0.165, 0, 1);
            mtabel.SetValue(0.136, 0, 2);
            mtabel.SetValue(0.114, 0, 3);
            mtabel.SetValue(0.106, 0, 4);
            mtabel.SetValue(0.453, 1, 0);
            mtabel.SetValue(0.184, 1, 1);
            mtabel.SetValue(0.154, 1, 2);
            mtabel.SetValue(0.136, 1, 3);
            mtabel.SetValue(0.124, 1, 4);
            mtabel.SetValue(0.539, 2, 0);
            mtabel.SetValue(0.211, 2, 1);
            mtabel.SetValue(0.174, 2, 2);
            mtabel.SetValue(0.154, 2, 3);
            mtabel.SetValue(0.138, 2, 4);
            mtabel.SetValue(0.728, 3, 0);
            mtabel.SetValue(0.271, 3, 1);
            mtabel.SetValue(0.219, 3, 2);
            mtabel.SetValue(0.189, 3, 3);
            mtabel.SetValue(0.169, 3, 4);
            mtabel.SetValue(0.88, 4, 0);
            mtabel.SetValue(0.321, 4, 1);
            mtabel.SetValue(0.256, 4, 2);
            mtabel.SetValue(0.219, 4, 3);
            mtabel.SetValue(0.194, 4, 4);
            mtabel.SetValue(1.049, 5, 0);
            mtabel.SetValue(0.378, 5, 1);
            mtabel.SetValue(0.299, 5, 2);
            mtabel.SetValue(0.253, 5, 3);
            mtabel.SetValue(0.223, 5, 4);
            mtabel.SetValue(1.211, 6, 0);
            mtabel.SetValue(0.435, 6, 1);
            mtabel.SetValue(0.341, 6, 2);
            mtabel.SetValue(0.287, 6, 3);
            mtabel.SetValue(0.251, 6, 4);
            mtabel.SetValue(1.477, 7, 0);
            mtabel.SetValue(0.531, 7, 1);
            mtabel.SetValue(0.412, 7, 2);
            mtabel.SetValue(0.343, 7, 3);
            mtabel.SetValue(0.299, 7, 4);
            mtabel.SetValue(1.753, 8, 0);
            mtabel.SetValue(0.635, 8, 1);
            mtabel.SetValue(0.488, 8, 2);
            mtabel.SetValue(0.404, 8, 3);
            mtabel.SetValue(0.349, 8, 4);
            mtabel.SetValue(2.018, 9, 0);
            mtabel.SetValue(0.737, 9, 1);
            mtabel.SetValue(0.563, 9, 2);
            mtabel.SetValue(0.464, 9, 3);
            mtabel.SetValue(0.399, 9, 4);
        }

        public static double U(NEN7120Data.LeidingDikteEnum leidingdikte, NEN7120Data.LeidingIsolatieDikteEnum isolatiedikte)
        {
            try
            {
                return Convert.ToDouble(mtabel.GetValue((int)leidingdikte, (int)isolatiedikte));
            }
            catch
            {
                // Every exception from the try is replaced by this one with ONGELDIGE_TABEL_INDEX,
                // including an IndexOutOfRangeException for an enum value outside 0–9 or 0–4, so
                // the original exception is not passed on.
                throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
            }
        }
    }
}
