/*
 * Holds a fixed table of four double values for each VentilatiesysteemEnum member and serves each
 * value through its own getter. The static constructor fills the array once, before the first
 * getter runs. Each row is the integer value of an enum member, and each column is one of four
 * column-index fields. The four Geef_ methods share one pattern: convert the enum to a row number,
 * read the cell at their fixed column and return it as a double.
 */
using System;
using LorsaLin;

namespace Regelgeving.EPA
{
    /// <summary>
    /// Deze class bevat de tabel van inlaat- toevoerdebieten
    /// </summary>
    public static class Tabel11
    {
        #region Code

        /// <summary>
        /// Rows follow the integer values of VentilatiesysteemEnum and columns follow the four
        /// index fields below; any cell not set in the constructor stays 0.
        /// </summary>
        private static double[,] mTabel;
        /// <summary>
        /// Column indices 0 to 3 are assigned in the static constructor rather than at declaration,
        /// and both the writes and the reads depend on them holding distinct values.
        /// </summary>
        private static int qv_i_a;
        private static int qv_i_kar;
        private static int qv_i_min;
        private static int qv_i_k;

        static Tabel11()
        {
            qv_i_a = 0;
            qv_i_kar = 1;
            qv_i_min = 2;
            qv_i_k = 3;


            // Seven rows match the seven enum members filled below; a member whose integer value
            // is 7 or more would make SetValue or GetValue throw IndexOutOfRangeException.
            mTabel = new double[7, 4];
            mTabel.SetValue(0.47D, Convert.ToInt16(VentilatiesysteemEnum.Natuurlijk), qv_i_a);
            mTabel.SetValue(0.13D, Convert.ToInt16(VentilatiesysteemEnum.Natuurlijk), qv_i_kar);
            mTabel.SetValue(0.6D, Convert.ToInt16(VentilatiesysteemEnum.Natuurlijk), qv_i_min);
            mTabel.SetValue(0D, Convert.ToInt16(VentilatiesysteemEnum.Natuurlijk), qv_i_k);

            mTabel.SetValue(0.47D, Convert.ToInt16(VentilatiesysteemEnum.Mechanisch), qv_i_a);
            mTabel.SetValue(0.13D, Convert.ToInt16(VentilatiesysteemEnum.Mechanisch), qv_i_kar);
            mTabel.SetValue(0.6D, Convert.ToInt16(VentilatiesysteemEnum.Mechanisch), qv_i_min);
            mTabel.SetValue(0D, Convert.ToInt16(VentilatiesysteemEnum.Mechanisch), qv_i_k);

            mTabel.SetValue(0.29D, Convert.ToInt16(VentilatiesysteemEnum.Vraaggestuurd), qv_i_a);
            mTabel.SetValue(0.12D, Convert.ToInt16(VentilatiesysteemEnum.Vraaggestuurd), qv_i_kar);
            // A 0 here is a stored value, but it reads the same as an unset cell.
            mTabel.SetValue(0D, Convert.ToInt16(VentilatiesysteemEnum.Vraaggestuurd), qv_i_min);
            mTabel.SetValue(0D, Convert.ToInt16(VentilatiesysteemEnum.Vraaggestuurd), qv_i_k);

            mTabel.SetValue(0.47D, Convert.ToInt16(VentilatiesysteemEnum.Gebalanceerd), qv_i_a);
            mTabel.SetValue(0.13D, Convert.ToInt16(VentilatiesysteemEnum.Gebalanceerd), qv_i_kar);
            mTabel.SetValue(0.52D, Convert.ToInt16(VentilatiesysteemEnum.Gebalanceerd), qv_i_min);
            mTabel.SetValue(0.36D, Convert.ToInt16(VentilatiesysteemEnum.Gebalanceerd), qv_i_k);

            mTabel.SetValue(0.47D, Convert.ToInt16(VentilatiesysteemEnum.Decentraal), qv_i_a);
            mTabel.SetValue(0.13D, Convert.ToInt16(VentilatiesysteemEnum.Decentraal), qv_i_kar);
            mTabel.SetValue(0.52D, Convert.ToInt16(VentilatiesysteemEnum.Decentraal), qv_i_min);
            mTabel.SetValue(0.18D, Convert.ToInt16(VentilatiesysteemEnum.Decentraal), qv_i_k);

            mTabel.SetValue(0.35D, Convert.ToInt16(VentilatiesysteemEnum.DecentraalIcmMechanisch), qv_i_a);
            mTabel.SetValue(0.12D, Convert.ToInt16(VentilatiesysteemEnum.DecentraalIcmMechanisch), qv_i_kar);
            mTabel.SetValue(0.3D, Convert.ToInt16(VentilatiesysteemEnum.DecentraalIcmMechanisch), qv_i_min);
            mTabel.SetValue(0.06D, Convert.ToInt16(VentilatiesysteemEnum.DecentraalIcmMechanisch), qv_i_k);

            mTabel.SetValue(0.26D, Convert.ToInt16(VentilatiesysteemEnum.DecentraalIcmVraaggestuurd), qv_i_a);
            mTabel.SetValue(0.11D, Convert.ToInt16(VentilatiesysteemEnum.DecentraalIcmVraaggestuurd), qv_i_kar);
            mTabel.SetValue(0D, Convert.ToInt16(VentilatiesysteemEnum.DecentraalIcmVraaggestuurd), qv_i_min);
            mTabel.SetValue(0.06D, Convert.ToInt16(VentilatiesysteemEnum.DecentraalIcmVraaggestuurd), qv_i_k);

        }

        #endregion

        /// <summary>
        /// Example: Natuurlijk reads the qv_i_a column of its own row and returns 0.47.
        /// </summary>
        public static double Geef_qv_i_a(VentilatiesysteemEnum VentilatieSysteem)
        {
            return Convert.ToDouble(mTabel.GetValue(Convert.ToInt16(VentilatieSysteem), qv_i_a));
        }

        public static double Geef_qv_i_kar(VentilatiesysteemEnum VentilatieSysteem)
        {
            return Convert.ToDouble(mTabel.GetValue(Convert.ToInt16(VentilatieSysteem), qv_i_kar));
        }

        public static double Geef_qv_i_min(VentilatiesysteemEnum VentilatieSysteem)
        {
            return Convert.ToDouble(mTabel.GetValue(Convert.ToInt16(VentilatieSysteem), qv_i_min));
        }

        /// <summary>
        /// Only Gebalanceerd, Decentraal and the two Decentraal combinations hold a nonzero value
        /// in this column, for example 0.36 for Gebalanceerd.
        /// </summary>
        public static double Geef_qv_i_k(VentilatiesysteemEnum VentilatieSysteem)
        {
            return Convert.ToDouble(mTabel.GetValue(Convert.ToInt16(VentilatieSysteem), qv_i_k));
        }

    }
}
