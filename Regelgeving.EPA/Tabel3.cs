/*
 * Gives the Zze/Rze orientation and slope factor from a fixed 8-by-7 table of doubles. Rows are
 * indexed by an OrientatieEnum value and columns by a HellingEnum value. The static constructor
 * writes every row once before GeefZze_Rze is first called, and GeefZze_Rze only reads a single
 * cell; no code changes the table afterwards. Both enums are used directly as array indices, so
 * their numeric values must lie in 0 to 7 and 0 to 6.
 */
using System;

namespace Regelgeving.EPA {

    /// <summary>
    /// Orientatie- en hellingsfactor Zze/Rze traag schakelend regelsysteem
    /// </summary>
    public static class Tabel3 {

        /// <summary>
        /// Row is the orientation as Int16 and column is the slope as Int16. It is sized 8 by 7 to
        /// match the eight orientation blocks of seven slope steps written in the constructor.
        /// </summary>
        private static double [,] mTabel;

        #region Constructor
        /// <summary>
        /// The index a row lands on comes from the enum value passed to SetValue, not from the
        /// order of the blocks below or of the lists in these comments. The text table lists rows
        /// starting with Zuid, in the same order as the SetValue blocks.
        /// </summary>
        static Tabel3() {
            // 8 orientaties, 7 hellingen
            // 0 -> Noord
            // 1 -> Noordwest      Orientaties
            // 2 -> West
            // 3 -> Zuidwest
            // 4 -> Zuid
            // 5 -> Zuidoost
            // 6 -> Oost
            // 7 -> Noordoost
            //                          Helling
            //----------------------------------
            //               0     15    30    45    60    75    90
            //----------------------------------
            // Zuid         0.88, 0.97, 1.01, 1.00, 0.94, 0.85, 0.71
            // Zuidwest     0.88, 0.93, 0.95, 0.93, 0.87, 0.78, 0.66
            // West         0.88, 0.86, 0.82, 0.77, 0.70, 0.62, 0.54
            // Noordwest    0.88, 0.78, 0.67, 0.56, 0.48, 0.42, 0.37
            // Noord        0.88, 0.77, 0.64, 0.52, 0.42, 0.36, 0.33
            // Noordoost    0.88, 0.79, 0.68, 0.58, 0.50, 0.44, 0.38
            // Oost         0.88, 0.88, 0.85, 0.80, 0.74, 0.66, 0.57
            // Zuidoost     0.88, 0.94, 0.97, 0.95, 0.90, 0.81, 0.69

            mTabel = new double[8, 7];

            // Zuid row. Every orientation starts with 0.88 at Graden_0, so at that slope the
            // orientation does not change the factor. This row peaks at 1.01 at Graden_30, the
            // only value above 1 in the table.
            mTabel.SetValue(0.88, Convert.ToInt16(OrientatieEnum.Zuid), Convert.ToInt16(HellingEnum.Graden_0));
            mTabel.SetValue(0.97, Convert.ToInt16(OrientatieEnum.Zuid), Convert.ToInt16(HellingEnum.Graden_15));
            mTabel.SetValue(1.01, Convert.ToInt16(OrientatieEnum.Zuid), Convert.ToInt16(HellingEnum.Graden_30));
            mTabel.SetValue(1.0, Convert.ToInt16(OrientatieEnum.Zuid), Convert.ToInt16(HellingEnum.Graden_45));
            mTabel.SetValue(0.94, Convert.ToInt16(OrientatieEnum.Zuid), Convert.ToInt16(HellingEnum.Graden_60));
            mTabel.SetValue(0.85, Convert.ToInt16(OrientatieEnum.Zuid), Convert.ToInt16(HellingEnum.Graden_75));
            mTabel.SetValue(0.71, Convert.ToInt16(OrientatieEnum.Zuid), Convert.ToInt16(HellingEnum.Graden_90));

            // Zuidwest and the Zuidoost row further down are close but not equal; at Graden_45
            // they give 0.93 and 0.95.
            mTabel.SetValue(0.88, Convert.ToInt16(OrientatieEnum.ZuidWest), Convert.ToInt16(HellingEnum.Graden_0));
            mTabel.SetValue(0.93, Convert.ToInt16(OrientatieEnum.ZuidWest), Convert.ToInt16(HellingEnum.Graden_15));
            mTabel.SetValue(0.95, Convert.ToInt16(OrientatieEnum.ZuidWest), Convert.ToInt16(HellingEnum.Graden_30));
            mTabel.SetValue(0.93, Convert.ToInt16(OrientatieEnum.ZuidWest), Convert.ToInt16(HellingEnum.Graden_45));
            mTabel.SetValue(0.87, Convert.ToInt16(OrientatieEnum.ZuidWest), Convert.ToInt16(HellingEnum.Graden_60));
            mTabel.SetValue(0.78, Convert.ToInt16(OrientatieEnum.ZuidWest), Convert.ToInt16(HellingEnum.Graden_75));
            mTabel.SetValue(0.66, Convert.ToInt16(OrientatieEnum.ZuidWest), Convert.ToInt16(HellingEnum.Graden_90));

            // West and Oost also differ slightly; for example, at Graden_45 they give 0.77 and
            // 0.80.
            mTabel.SetValue(0.88, Convert.ToInt16(OrientatieEnum.West), Convert.ToInt16(HellingEnum.Graden_0));
            mTabel.SetValue(0.86, Convert.ToInt16(OrientatieEnum.West), Convert.ToInt16(HellingEnum.Graden_15));
            mTabel.SetValue(0.82, Convert.ToInt16(OrientatieEnum.West), Convert.ToInt16(HellingEnum.Graden_30));
            mTabel.SetValue(0.77, Convert.ToInt16(OrientatieEnum.West), Convert.ToInt16(HellingEnum.Graden_45));
            mTabel.SetValue(0.70, Convert.ToInt16(OrientatieEnum.West), Convert.ToInt16(HellingEnum.Graden_60));
            mTabel.SetValue(0.62, Convert.ToInt16(OrientatieEnum.West), Convert.ToInt16(HellingEnum.Graden_75));
            mTabel.SetValue(0.54, Convert.ToInt16(OrientatieEnum.West), Convert.ToInt16(HellingEnum.Graden_90));

            // The northern rows fall fastest as slope rises; Noordwest goes from 0.88 at Graden_0
            // to 0.37 at Graden_90.
            mTabel.SetValue(0.88, Convert.ToInt16(OrientatieEnum.NoordWest), Convert.ToInt16(HellingEnum.Graden_0));
            mTabel.SetValue(0.78, Convert.ToInt16(OrientatieEnum.NoordWest), Convert.ToInt16(HellingEnum.Graden_15));
            mTabel.SetValue(0.67, Convert.ToInt16(OrientatieEnum.NoordWest), Convert.ToInt16(HellingEnum.Graden_30));
            mTabel.SetValue(0.56, Convert.ToInt16(OrientatieEnum.NoordWest), Convert.ToInt16(HellingEnum.Graden_45));
            mTabel.SetValue(0.48, Convert.ToInt16(OrientatieEnum.NoordWest), Convert.ToInt16(HellingEnum.Graden_60));
            mTabel.SetValue(0.42, Convert.ToInt16(OrientatieEnum.NoordWest), Convert.ToInt16(HellingEnum.Graden_75));
            mTabel.SetValue(0.37, Convert.ToInt16(OrientatieEnum.NoordWest), Convert.ToInt16(HellingEnum.Graden_90));

            // Noord holds the lowest value of each slope column from Graden_15 on, ending at 0.33
            // for Graden_90.
            mTabel.SetValue(0.88, Convert.ToInt16(OrientatieEnum.Noord), Convert.ToInt16(HellingEnum.Graden_0));
            mTabel.SetValue(0.77, Convert.ToInt16(OrientatieEnum.Noord), Convert.ToInt16(HellingEnum.Graden_15));
            mTabel.SetValue(0.64, Convert.ToInt16(OrientatieEnum.Noord), Convert.ToInt16(HellingEnum.Graden_30));
            mTabel.SetValue(0.52, Convert.ToInt16(OrientatieEnum.Noord), Convert.ToInt16(HellingEnum.Graden_45));
            mTabel.SetValue(0.42, Convert.ToInt16(OrientatieEnum.Noord), Convert.ToInt16(HellingEnum.Graden_60));
            mTabel.SetValue(0.36, Convert.ToInt16(OrientatieEnum.Noord), Convert.ToInt16(HellingEnum.Graden_75));
            mTabel.SetValue(0.33, Convert.ToInt16(OrientatieEnum.Noord), Convert.ToInt16(HellingEnum.Graden_90));

            // Noordoost sits just above Noordwest at each slope step after Graden_0, for example
            // 0.58 against 0.56 at Graden_45.
            mTabel.SetValue(0.88, Convert.ToInt16(OrientatieEnum.NoordOost), Convert.ToInt16(HellingEnum.Graden_0));
            mTabel.SetValue(0.79, Convert.ToInt16(OrientatieEnum.NoordOost), Convert.ToInt16(HellingEnum.Graden_15));
            mTabel.SetValue(0.68, Convert.ToInt16(OrientatieEnum.NoordOost), Convert.ToInt16(HellingEnum.Graden_30));
            mTabel.SetValue(0.58, Convert.ToInt16(OrientatieEnum.NoordOost), Convert.ToInt16(HellingEnum.Graden_45));
            mTabel.SetValue(0.50, Convert.ToInt16(OrientatieEnum.NoordOost), Convert.ToInt16(HellingEnum.Graden_60));
            mTabel.SetValue(0.44, Convert.ToInt16(OrientatieEnum.NoordOost), Convert.ToInt16(HellingEnum.Graden_75));
            mTabel.SetValue(0.38, Convert.ToInt16(OrientatieEnum.NoordOost), Convert.ToInt16(HellingEnum.Graden_90));

            // Oost keeps 0.88 at both Graden_0 and Graden_15 before falling.
            mTabel.SetValue(0.88, Convert.ToInt16(OrientatieEnum.Oost), Convert.ToInt16(HellingEnum.Graden_0));
            mTabel.SetValue(0.88, Convert.ToInt16(OrientatieEnum.Oost), Convert.ToInt16(HellingEnum.Graden_15));
            mTabel.SetValue(0.85, Convert.ToInt16(OrientatieEnum.Oost), Convert.ToInt16(HellingEnum.Graden_30));
            mTabel.SetValue(0.80, Convert.ToInt16(OrientatieEnum.Oost), Convert.ToInt16(HellingEnum.Graden_45));
            mTabel.SetValue(0.74, Convert.ToInt16(OrientatieEnum.Oost), Convert.ToInt16(HellingEnum.Graden_60));
            mTabel.SetValue(0.66, Convert.ToInt16(OrientatieEnum.Oost), Convert.ToInt16(HellingEnum.Graden_75));
            mTabel.SetValue(0.57, Convert.ToInt16(OrientatieEnum.Oost), Convert.ToInt16(HellingEnum.Graden_90));

            // This is the last block written. After it, all 56 cells hold a value, provided the
            // eight orientation values and seven slope values are distinct.
            mTabel.SetValue(0.88, Convert.ToInt16(OrientatieEnum.ZuidOost), Convert.ToInt16(HellingEnum.Graden_0));
            mTabel.SetValue(0.94, Convert.ToInt16(OrientatieEnum.ZuidOost), Convert.ToInt16(HellingEnum.Graden_15));
            mTabel.SetValue(0.97, Convert.ToInt16(OrientatieEnum.ZuidOost), Convert.ToInt16(HellingEnum.Graden_30));
            mTabel.SetValue(0.95, Convert.ToInt16(OrientatieEnum.ZuidOost), Convert.ToInt16(HellingEnum.Graden_45));
            mTabel.SetValue(0.90, Convert.ToInt16(OrientatieEnum.ZuidOost), Convert.ToInt16(HellingEnum.Graden_60));
            mTabel.SetValue(0.81, Convert.ToInt16(OrientatieEnum.ZuidOost), Convert.ToInt16(HellingEnum.Graden_75));
            mTabel.SetValue(0.69, Convert.ToInt16(OrientatieEnum.ZuidOost), Convert.ToInt16(HellingEnum.Graden_90));
        }
        #endregion Constructor
        #region Public Methods
        
        /// <summary>
        /// Haalt en returnt de Zze/Rze-factor uit tabel 3.
        /// </summary>
        /// <param name="Orientatie">OrientatieEnum: in enum opgegegeven oriëntatie</param>
        /// <param name="Helling">HellingEnum: in enum opgegegeven helling</param>
        /// <returns>Zze/Rze-factor</returns>
        public static double GeefZze_Rze(OrientatieEnum Orientatie, HellingEnum Helling) {
            // Converts both enums to Int16, uses them directly as row and column, and unboxes the
            // stored double. For example, Zuid with Graden_30 returns 1.01 and Noord with
            // Graden_90 returns 0.33. There is no interpolation between slope steps and no range
            // check, so an enum value outside the array bounds throws IndexOutOfRangeException.
            return Convert.ToDouble(mTabel.GetValue(Convert.ToInt16(Orientatie), Convert.ToInt16(Helling)));
        }
        
        #endregion Public Methods
    }
}
