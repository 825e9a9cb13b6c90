/*
 * Supplies monthly solar irradiation values for a surface of a given tilt angle and orientation.
 * The static constructor fills seven lookup tables, one per tilt angle of 0, 30, 45, 60, 90, 135
 * and 180 degrees. The first and last of these hold one value per month, and the five in between
 * hold one value per month and orientation. l_sol validates the month and the angle, chooses the
 * two tables whose angles enclose the requested one, and passes their values with the angle to
 * Formules.InterpoleerLineair. l_sol_45zuid_an returns a fixed value and does not read any table.
 */
using System;
using System.Collections.Generic;

using Regelgeving;

namespace Regelgeving.NEN7120
{
    /// <summary>
    /// Tabel 21.2: zonnestraling per maand, hellingshoek en orientatie
    /// </summary>
    public static class Tabel21_2
    {
        /// <summary>
        /// The runtime calls the static constructor at most once, before any static member of the
        /// class is first used. So l_sol always sees fully populated tables. The tables are built
        /// in ascending angle order, but l_sol reads none of them until the constructor has
        /// finished, so that order has no effect on results.
        /// </summary>
        static Tabel21_2()
        {
            // The list is indexed directly by month number. Index 0 holds a 0.0 placeholder so
            // that months 1 to 12 map onto indices 1 to 12 without an offset. l_sol rejects month
            // 0 before any lookup, so the placeholder is never returned. The list has 13 entries,
            // and any edit must keep that count.
            mtabel_0 = new List<double>()
                       { 0.0,    26.8 , 49.4 , 79.6 , 164.1, 212.3, 225.2, 199.1, 184.9, 117.5, 72.7,   32.6, 20.9 };

            // Each call allocates one two-dimensional table and fills rows 1 to 12 for the eight
            // compass orientations. The calls are independent of each other, so their order can
            // change freely.
            init_tabel30();
            init_tabel45();
            init_tabel60();
            init_tabel90();
            init_tabel135();

            // Same month-indexed layout as the 0 degree list, with a 0.0 placeholder at index 0.
            // This list has no orientation dimension, just like the 0 degree list. l_sol uses it
            // as the upper end of the 135 to 180 bracket, and as both ends at exactly 180 degrees.
            mtabel_180 = new List<double>()
                        { 0.0,    5.8,   10.1,   16.2,   33.2,   42.7,   45.4,   40.1,   37.3,   23.8,   14.8,  7.0,  4.6
                        };
        }

        /// <summary>
        /// Fills the 30 degree table with twelve rows of eight orientation values each, written one
        /// cell at a time.
        /// </summary>
        private static void init_tabel30()
        {
            // The first dimension is 13 so that row index equals month number, and row 0 stays
            // unused. The second dimension is the number of OrientatieEnum members. Every cell
            // starts at 0.0 because new double arrays are zero-filled. Any cell not written below,
            // including all of row 0 and any enum column other than the eight compass points,
            // therefore reads as 0.0 in l_sol.
            mtabel_30 = new double[13, Enum.GetValues(typeof(OrientatieEnum)).Length];

            // Cells are addressed as (month, orientation cast to int). For this to work, each
            // orientation's integer value must lie between 0 and the enum member count minus 1. A
            // value outside that range would make SetValue throw when the constructor runs.
            // Array.SetValue takes the double boxed as an object and stores it back into the
            // double cell.
            mtabel_30.SetValue(14.5,  1, (int)OrientatieEnum.N);
            mtabel_30.SetValue(15.7,  1, (int)OrientatieEnum.NO);
            mtabel_30.SetValue(25.5,  1, (int)OrientatieEnum.O);
            mtabel_30.SetValue(39.5,  1, (int)OrientatieEnum.ZO);
            mtabel_30.SetValue(47.0,  1, (int)OrientatieEnum.Z);
            mtabel_30.SetValue(41.4,  1, (int)OrientatieEnum.ZW);
            mtabel_30.SetValue(27.6,  1, (int)OrientatieEnum.W);
            mtabel_30.SetValue(16.0,  1, (int)OrientatieEnum.NW);

            mtabel_30.SetValue(27.3,  2, (int)OrientatieEnum.N);
            mtabel_30.SetValue(34.3,  2, (int)OrientatieEnum.NO);
            mtabel_30.SetValue(49.8,  2, (int)OrientatieEnum.O);
            mtabel_30.SetValue(64.8,  2, (int)OrientatieEnum.ZO);
            mtabel_30.SetValue(70.1,  2, (int)OrientatieEnum.Z);
            mtabel_30.SetValue(61.7,  2, (int)OrientatieEnum.ZW);
            mtabel_30.SetValue(46.0,  2, (int)OrientatieEnum.W);
            mtabel_30.SetValue(32.6,  2, (int)OrientatieEnum.NW);

            mtabel_30.SetValue(49.2,  3, (int)OrientatieEnum.N);
            mtabel_30.SetValue(58.2,  3, (int)OrientatieEnum.NO);
            mtabel_30.SetValue(75.4,  3, (int)OrientatieEnum.O);
            mtabel_30.SetValue(92.1,  3, (int)OrientatieEnum.ZO);
            mtabel_30.SetValue(99.5,  3, (int)OrientatieEnum.Z);
            mtabel_30.SetValue(92.7,  3, (int)OrientatieEnum.ZW);
            mtabel_30.SetValue(76.2,  3, (int)OrientatieEnum.W);
            mtabel_30.SetValue(58.5,  3, (int)OrientatieEnum.NW);

            // From row 4 onward each row continues the same pattern of eight cells: N, NO, O, ZO,
            // Z, ZW, W and NW. A missing or duplicated line leaves one cell at 0.0 or overwrites
            // another, and nothing reports it.
            mtabel_30.SetValue(107.0, 4, (int)OrientatieEnum.N);
            mtabel_30.SetValue(124.9, 4, (int)OrientatieEnum.NO);
            mtabel_30.SetValue(158.6, 4, (int)OrientatieEnum.O);
            mtabel_30.SetValue(185.2, 4, (int)OrientatieEnum.ZO);
            mtabel_30.SetValue(194.5, 4, (int)OrientatieEnum.Z);
            mtabel_30.SetValue(183.8, 4, (int)OrientatieEnum.ZW);
            mtabel_30.SetValue(156.7, 4, (int)OrientatieEnum.W);
            mtabel_30.SetValue(123.5, 4, (int)OrientatieEnum.NW);

            mtabel_30.SetValue(161.0, 5, (int)OrientatieEnum.N);
            mtabel_30.SetValue(168.7, 5, (int)OrientatieEnum.NO);
            mtabel_30.SetValue(195.4, 5, (int)OrientatieEnum.O);
            mtabel_30.SetValue(218.1, 5, (int)OrientatieEnum.ZO);
            mtabel_30.SetValue(228.4, 5, (int)OrientatieEnum.Z);
            mtabel_30.SetValue(224.0, 5, (int)OrientatieEnum.ZW);
            mtabel_30.SetValue(204.0, 5, (int)OrientatieEnum.W);
            mtabel_30.SetValue(176.1, 5, (int)OrientatieEnum.NW);

            mtabel_30.SetValue(184.6, 6, (int)OrientatieEnum.N);
            mtabel_30.SetValue(187.3, 6, (int)OrientatieEnum.NO);
            mtabel_30.SetValue(205.6, 6, (int)OrientatieEnum.O);
            mtabel_30.SetValue(221.3, 6, (int)OrientatieEnum.ZO);
            mtabel_30.SetValue(229.0, 6, (int)OrientatieEnum.Z);
            mtabel_30.SetValue(229.6, 6, (int)OrientatieEnum.ZW);
            mtabel_30.SetValue(217.9, 6, (int)OrientatieEnum.W);
            mtabel_30.SetValue(196.7, 6, (int)OrientatieEnum.NW);

            mtabel_30.SetValue(157.7, 7, (int)OrientatieEnum.N);
            mtabel_30.SetValue(169.2, 7, (int)OrientatieEnum.NO);
            mtabel_30.SetValue(190.4, 7, (int)OrientatieEnum.O);
            mtabel_30.SetValue(205.3, 7, (int)OrientatieEnum.ZO);
            mtabel_30.SetValue(208.1, 7, (int)OrientatieEnum.Z);
            mtabel_30.SetValue(200.5, 7, (int)OrientatieEnum.ZW);
            mtabel_30.SetValue(183.5, 7, (int)OrientatieEnum.W);
            mtabel_30.SetValue(163.2, 7, (int)OrientatieEnum.NW);

            mtabel_30.SetValue(132.4, 8, (int)OrientatieEnum.N);
            mtabel_30.SetValue(150.0, 8, (int)OrientatieEnum.NO);
            mtabel_30.SetValue(180.7, 8, (int)OrientatieEnum.O);
            mtabel_30.SetValue(202.8, 8, (int)OrientatieEnum.ZO);
            mtabel_30.SetValue(207.7, 8, (int)OrientatieEnum.Z);
            mtabel_30.SetValue(195.0, 8, (int)OrientatieEnum.ZW);
            mtabel_30.SetValue(169.8, 8, (int)OrientatieEnum.W);
            mtabel_30.SetValue(142.0, 8, (int)OrientatieEnum.NW);

            mtabel_30.SetValue(72.4,  9, (int)OrientatieEnum.N);
            mtabel_30.SetValue(87.8,  9, (int)OrientatieEnum.NO);
            mtabel_30.SetValue(115.0, 9, (int)OrientatieEnum.O);
            mtabel_30.SetValue(137.7, 9, (int)OrientatieEnum.ZO);
            mtabel_30.SetValue(145.5, 9, (int)OrientatieEnum.Z);
            mtabel_30.SetValue(133.6, 9, (int)OrientatieEnum.ZW);
            mtabel_30.SetValue(109.0, 9, (int)OrientatieEnum.W);
            mtabel_30.SetValue(83.8,  9, (int)OrientatieEnum.NW);

            mtabel_30.SetValue(35.6,  10, (int)OrientatieEnum.N);
            mtabel_30.SetValue(47.3,  10, (int)OrientatieEnum.NO);
            mtabel_30.SetValue(71.0,  10, (int)OrientatieEnum.O);
            mtabel_30.SetValue(94.9,  10, (int)OrientatieEnum.ZO);
            mtabel_30.SetValue(105.1, 10, (int)OrientatieEnum.Z);
            mtabel_30.SetValue(93.8,  10, (int)OrientatieEnum.ZW);
            mtabel_30.SetValue(69.5,  10, (int)OrientatieEnum.W);
            mtabel_30.SetValue(46.4,  10, (int)OrientatieEnum.NW);

            mtabel_30.SetValue(18.4,  11, (int)OrientatieEnum.N);
            mtabel_30.SetValue(20.6,  11, (int)OrientatieEnum.NO);
            mtabel_30.SetValue(31.8,  11, (int)OrientatieEnum.O);
            mtabel_30.SetValue(45.1,  11, (int)OrientatieEnum.ZO);
            mtabel_30.SetValue(51.3,  11, (int)OrientatieEnum.Z);
            mtabel_30.SetValue(45.3,  11, (int)OrientatieEnum.ZW);
            mtabel_30.SetValue(31.7,  11, (int)OrientatieEnum.W);
            mtabel_30.SetValue(20.7,  11, (int)OrientatieEnum.NW);

            // Row 12 is the last month row. Writing to row 13 would be outside the first dimension
            // and would throw.
            mtabel_30.SetValue(11.3,  12, (int)OrientatieEnum.N);
            mtabel_30.SetValue(12.0,  12, (int)OrientatieEnum.NO);
            mtabel_30.SetValue(20.6,  12, (int)OrientatieEnum.O);
            mtabel_30.SetValue(32.7,  12, (int)OrientatieEnum.ZO);
            mtabel_30.SetValue(38.1,  12, (int)OrientatieEnum.Z);
            mtabel_30.SetValue(32.3,  12, (int)OrientatieEnum.ZW);
            mtabel_30.SetValue(20.2,  12, (int)OrientatieEnum.W);
            mtabel_30.SetValue(12.0,  12, (int)OrientatieEnum.NW);

        }

        /// <summary>
        /// Fills the 45 degree table with the same 13-row layout and the same eight written columns
        /// as the 30 degree table. l_sol uses it as the upper end of the 30 to 45 bracket and the
        /// lower end of the 45 to 60 bracket.
        /// </summary>
        private static void init_tabel45()
        {
            // The array is sized exactly like the 30 degree table. l_sol indexes every
            // two-dimensional table with the same (month, orientation) pair, so all of them need
            // identical dimensions.
            mtabel_45 = new double[13, Enum.GetValues(typeof(OrientatieEnum)).Length];

            // Row 1, month 1. As in the other tables, only the eight compass columns are written,
            // and row 0 stays at 0.0.
            mtabel_45.SetValue(13.5,  1, (int)OrientatieEnum.N);
            mtabel_45.SetValue(14.2,  1, (int)OrientatieEnum.NO);
            mtabel_45.SetValue(24.9,  1, (int)OrientatieEnum.O);
            mtabel_45.SetValue(43.4,  1, (int)OrientatieEnum.ZO);
            mtabel_45.SetValue(54.0,  1, (int)OrientatieEnum.Z);
            mtabel_45.SetValue(46.1,  1, (int)OrientatieEnum.ZW);
            mtabel_45.SetValue(27.4,  1, (int)OrientatieEnum.W);
            mtabel_45.SetValue(14.5,  1, (int)OrientatieEnum.NW);

            mtabel_45.SetValue(24.8,  2, (int)OrientatieEnum.N);
            mtabel_45.SetValue(30.1,  2, (int)OrientatieEnum.NO);
            mtabel_45.SetValue(48.5,  2, (int)OrientatieEnum.O);
            mtabel_45.SetValue(68.2,  2, (int)OrientatieEnum.ZO);
            mtabel_45.SetValue(75.6,  2, (int)OrientatieEnum.Z);
            mtabel_45.SetValue(63.9,  2, (int)OrientatieEnum.ZW);
            mtabel_45.SetValue(43.7,  2, (int)OrientatieEnum.W);
            mtabel_45.SetValue(28.6,  2, (int)OrientatieEnum.NW);

            mtabel_45.SetValue(41.2,  3, (int)OrientatieEnum.N);
            mtabel_45.SetValue(50.0,  3, (int)OrientatieEnum.NO);
            mtabel_45.SetValue(71.1,  3, (int)OrientatieEnum.O);
            mtabel_45.SetValue(92.6,  3, (int)OrientatieEnum.ZO);
            mtabel_45.SetValue(102.6, 3, (int)OrientatieEnum.Z);
            mtabel_45.SetValue(93.4,  3, (int)OrientatieEnum.ZW);
            mtabel_45.SetValue(72.1,  3, (int)OrientatieEnum.W);
            mtabel_45.SetValue(50.6,  3, (int)OrientatieEnum.NW);

            mtabel_45.SetValue(74.5, 4, (int)OrientatieEnum.N);
            mtabel_45.SetValue(106.7, 4, (int)OrientatieEnum.NO);
            mtabel_45.SetValue(151.7, 4, (int)OrientatieEnum.O);
            mtabel_45.SetValue(184.3, 4, (int)OrientatieEnum.ZO);
            mtabel_45.SetValue(195.2, 4, (int)OrientatieEnum.Z);
            mtabel_45.SetValue(182.2, 4, (int)OrientatieEnum.ZW);
            mtabel_45.SetValue(149.2, 4, (int)OrientatieEnum.W);
            mtabel_45.SetValue(105.5, 4, (int)OrientatieEnum.NW);

            mtabel_45.SetValue(124.6, 5, (int)OrientatieEnum.N);
            mtabel_45.SetValue(141.1, 5, (int)OrientatieEnum.NO);
            mtabel_45.SetValue(180.4, 5, (int)OrientatieEnum.O);
            mtabel_45.SetValue(208.3, 5, (int)OrientatieEnum.ZO);
            mtabel_45.SetValue(219.3, 5, (int)OrientatieEnum.Z);
            mtabel_45.SetValue(215.4, 5, (int)OrientatieEnum.ZW);
            mtabel_45.SetValue(191.0, 5, (int)OrientatieEnum.W);
            mtabel_45.SetValue(150.2, 5, (int)OrientatieEnum.NW);

            mtabel_45.SetValue(151.3, 6, (int)OrientatieEnum.N);
            mtabel_45.SetValue(159.7, 6, (int)OrientatieEnum.NO);
            mtabel_45.SetValue(190.0, 6, (int)OrientatieEnum.O);
            mtabel_45.SetValue(207.7, 6, (int)OrientatieEnum.ZO);
            mtabel_45.SetValue(214.8, 6, (int)OrientatieEnum.Z);
            mtabel_45.SetValue(218.6, 6, (int)OrientatieEnum.ZW);
            mtabel_45.SetValue(205.4, 6, (int)OrientatieEnum.W);
            mtabel_45.SetValue(172.1, 6, (int)OrientatieEnum.NW);

            mtabel_45.SetValue(126.7, 7, (int)OrientatieEnum.N);
            mtabel_45.SetValue(146.0, 7, (int)OrientatieEnum.NO);
            mtabel_45.SetValue(177.8, 7, (int)OrientatieEnum.O);
            mtabel_45.SetValue(195.7, 7, (int)OrientatieEnum.ZO);
            mtabel_45.SetValue(197.8, 7, (int)OrientatieEnum.Z);
            mtabel_45.SetValue(190.0, 7, (int)OrientatieEnum.ZW);
            mtabel_45.SetValue(169.5, 7, (int)OrientatieEnum.W);
            mtabel_45.SetValue(138.6, 7, (int)OrientatieEnum.NW);

            mtabel_45.SetValue(99.1,  8, (int)OrientatieEnum.N);
            mtabel_45.SetValue(128.9, 8, (int)OrientatieEnum.NO);
            mtabel_45.SetValue(171.5, 8, (int)OrientatieEnum.O);
            mtabel_45.SetValue(199.0, 8, (int)OrientatieEnum.ZO);
            mtabel_45.SetValue(203.6, 8, (int)OrientatieEnum.Z);
            mtabel_45.SetValue(187.9, 8, (int)OrientatieEnum.ZW);
            mtabel_45.SetValue(157.6, 8, (int)OrientatieEnum.W);
            mtabel_45.SetValue(119.3, 8, (int)OrientatieEnum.NW);

            mtabel_45.SetValue(53.5,  9, (int)OrientatieEnum.N);
            mtabel_45.SetValue(74.8,  9, (int)OrientatieEnum.NO);
            mtabel_45.SetValue(110.0, 9, (int)OrientatieEnum.O);
            mtabel_45.SetValue(138.8, 9, (int)OrientatieEnum.ZO);
            mtabel_45.SetValue(148.9, 9, (int)OrientatieEnum.Z);
            mtabel_45.SetValue(132.8, 9, (int)OrientatieEnum.ZW);
            mtabel_45.SetValue(102.1, 9, (int)OrientatieEnum.W);
            mtabel_45.SetValue(71.1,  9, (int)OrientatieEnum.NW);

            mtabel_45.SetValue(31.8,  10, (int)OrientatieEnum.N);
            mtabel_45.SetValue(40.2,  10, (int)OrientatieEnum.NO);
            mtabel_45.SetValue(68.2,  10, (int)OrientatieEnum.O);
            mtabel_45.SetValue(99.4,  10, (int)OrientatieEnum.ZO);
            mtabel_45.SetValue(113.5, 10, (int)OrientatieEnum.Z);
            mtabel_45.SetValue(97.8,  10, (int)OrientatieEnum.ZW);
            mtabel_45.SetValue(66.3,  10, (int)OrientatieEnum.W);
            mtabel_45.SetValue(39.6,  10, (int)OrientatieEnum.NW);

            mtabel_45.SetValue(16.9,  11, (int)OrientatieEnum.N);
            mtabel_45.SetValue(18.4,  11, (int)OrientatieEnum.NO);
            mtabel_45.SetValue(30.8,  11, (int)OrientatieEnum.O);
            mtabel_45.SetValue(48.6,  11, (int)OrientatieEnum.ZO);
            mtabel_45.SetValue(57.3,  11, (int)OrientatieEnum.Z);
            mtabel_45.SetValue(48.8,  11, (int)OrientatieEnum.ZW);
            mtabel_45.SetValue(30.7,  11, (int)OrientatieEnum.W);
            mtabel_45.SetValue(18.6,  11, (int)OrientatieEnum.NW);

            // The month 12 row completes the table. In l_sol, a column that is never written
            // produces 0.0 at either end of a bracket.
            mtabel_45.SetValue(10.7,  12, (int)OrientatieEnum.N);
            mtabel_45.SetValue(11.1,  12, (int)OrientatieEnum.NO);
            mtabel_45.SetValue(20.2,  12, (int)OrientatieEnum.O);
            mtabel_45.SetValue(36.7,  12, (int)OrientatieEnum.ZO);
            mtabel_45.SetValue(44.3,  12, (int)OrientatieEnum.Z);
            mtabel_45.SetValue(36.1,  12, (int)OrientatieEnum.ZW);
            mtabel_45.SetValue(19.6,  12, (int)OrientatieEnum.W);
            mtabel_45.SetValue(11.1,  12, (int)OrientatieEnum.NW);
        }

        /// <summary>
        /// Fills the 60 degree table, which l_sol uses as the upper end of the 45 to 60 bracket and
        /// the lower end of the 60 to 90 bracket.
        /// </summary>
        private static void init_tabel60()
        {
            // Same 13 by orientation-count shape as the other two-dimensional tables, zero-filled
            // before the writes below.
            mtabel_60 = new double[13, Enum.GetValues(typeof(OrientatieEnum)).Length];

            // Month 1 row. The column for each compass point is taken from its enum value cast to
            // int.
            mtabel_60.SetValue(12.7, 1, (int)OrientatieEnum.N);
            mtabel_60.SetValue(13.1, 1, (int)OrientatieEnum.NO);
            mtabel_60.SetValue(23.6, 1, (int)OrientatieEnum.O);
            mtabel_60.SetValue(45.0, 1, (int)OrientatieEnum.ZO);
            mtabel_60.SetValue(58.0, 1, (int)OrientatieEnum.Z);
            mtabel_60.SetValue(48.3, 1, (int)OrientatieEnum.ZW);
            mtabel_60.SetValue(26.5, 1, (int)OrientatieEnum.W);
            mtabel_60.SetValue(13.3, 1, (int)OrientatieEnum.NW);

            mtabel_60.SetValue(22.9, 2, (int)OrientatieEnum.N);
            mtabel_60.SetValue(26.9, 2, (int)OrientatieEnum.NO);
            mtabel_60.SetValue(46.0, 2, (int)OrientatieEnum.O);
            mtabel_60.SetValue(68.3, 2, (int)OrientatieEnum.ZO);
            mtabel_60.SetValue(77.3, 2, (int)OrientatieEnum.Z);
            mtabel_60.SetValue(63.1, 2, (int)OrientatieEnum.ZW);
            mtabel_60.SetValue(40.9, 2, (int)OrientatieEnum.W);
            mtabel_60.SetValue(25.7, 2, (int)OrientatieEnum.NW);

            mtabel_60.SetValue(37.1, 3, (int)OrientatieEnum.N);
            mtabel_60.SetValue(44.1, 3, (int)OrientatieEnum.NO);
            mtabel_60.SetValue(65.4, 3, (int)OrientatieEnum.O);
            mtabel_60.SetValue(89.1, 3, (int)OrientatieEnum.ZO);
            mtabel_60.SetValue(100.8, 3, (int)OrientatieEnum.Z);
            mtabel_60.SetValue(90.0, 3, (int)OrientatieEnum.ZW);
            mtabel_60.SetValue(66.5, 3, (int)OrientatieEnum.W);
            mtabel_60.SetValue(44.8, 3, (int)OrientatieEnum.NW);

            mtabel_60.SetValue(62.0, 4, (int)OrientatieEnum.N);
            mtabel_60.SetValue(93.7, 4, (int)OrientatieEnum.NO);
            mtabel_60.SetValue(141.5, 4, (int)OrientatieEnum.O);
            mtabel_60.SetValue(175.5, 4, (int)OrientatieEnum.ZO);
            mtabel_60.SetValue(185.8, 4, (int)OrientatieEnum.Z);
            mtabel_60.SetValue(173.1, 4, (int)OrientatieEnum.ZW);
            mtabel_60.SetValue(139.1, 4, (int)OrientatieEnum.W);
            mtabel_60.SetValue(92.6, 4, (int)OrientatieEnum.NW);

            mtabel_60.SetValue(89.8, 5, (int)OrientatieEnum.N);
            mtabel_60.SetValue(119.0, 5, (int)OrientatieEnum.NO);
            mtabel_60.SetValue(162.9, 5, (int)OrientatieEnum.O);
            mtabel_60.SetValue(190.6, 5, (int)OrientatieEnum.ZO);
            mtabel_60.SetValue(199.6, 5, (int)OrientatieEnum.Z);
            mtabel_60.SetValue(198.2, 5, (int)OrientatieEnum.ZW);
            mtabel_60.SetValue(174.7, 5, (int)OrientatieEnum.W);
            mtabel_60.SetValue(129.0, 5, (int)OrientatieEnum.NW);

            mtabel_60.SetValue(114.3, 6, (int)OrientatieEnum.N);
            mtabel_60.SetValue(136.7, 6, (int)OrientatieEnum.NO);
            mtabel_60.SetValue(171.7, 6, (int)OrientatieEnum.O);
            mtabel_60.SetValue(187.3, 6, (int)OrientatieEnum.ZO);
            mtabel_60.SetValue(191.1, 6, (int)OrientatieEnum.Z);
            mtabel_60.SetValue(199.7, 6, (int)OrientatieEnum.ZW);
            mtabel_60.SetValue(188.8, 6, (int)OrientatieEnum.W);
            mtabel_60.SetValue(149.4, 6, (int)OrientatieEnum.NW);

            mtabel_60.SetValue(94.5,  7, (int)OrientatieEnum.N);
            mtabel_60.SetValue(125.2, 7, (int)OrientatieEnum.NO);
            mtabel_60.SetValue(161.4, 7, (int)OrientatieEnum.O);
            mtabel_60.SetValue(178.6, 7, (int)OrientatieEnum.ZO);
            mtabel_60.SetValue(178.5, 7, (int)OrientatieEnum.Z);
            mtabel_60.SetValue(172.9, 7, (int)OrientatieEnum.ZW);
            mtabel_60.SetValue(152.7, 7, (int)OrientatieEnum.W);
            mtabel_60.SetValue(117.4, 7, (int)OrientatieEnum.NW);

            mtabel_60.SetValue(75.1,  8, (int)OrientatieEnum.N);
            mtabel_60.SetValue(111.0, 8, (int)OrientatieEnum.NO);
            mtabel_60.SetValue(158.0, 8, (int)OrientatieEnum.O);
            mtabel_60.SetValue(186.6, 8, (int)OrientatieEnum.ZO);
            mtabel_60.SetValue(189.5, 8, (int)OrientatieEnum.Z);
            mtabel_60.SetValue(174.0, 8, (int)OrientatieEnum.ZW);
            mtabel_60.SetValue(143.3, 8, (int)OrientatieEnum.W);
            mtabel_60.SetValue(102.4, 8, (int)OrientatieEnum.NW);

            mtabel_60.SetValue(47.7,  9, (int)OrientatieEnum.N);
            mtabel_60.SetValue(65.0,  9, (int)OrientatieEnum.NO);
            mtabel_60.SetValue(102.2, 9, (int)OrientatieEnum.O);
            mtabel_60.SetValue(133.9, 9, (int)OrientatieEnum.ZO);
            mtabel_60.SetValue(144.7, 9, (int)OrientatieEnum.Z);
            mtabel_60.SetValue(126.4, 9, (int)OrientatieEnum.ZW);
            mtabel_60.SetValue(94.2,  9, (int)OrientatieEnum.W);
            mtabel_60.SetValue(62.9,  9, (int)OrientatieEnum.NW);

            mtabel_60.SetValue(29.6,  10, (int)OrientatieEnum.N);
            mtabel_60.SetValue(35.8,  10, (int)OrientatieEnum.NO);
            mtabel_60.SetValue(63.9,  10, (int)OrientatieEnum.O);
            mtabel_60.SetValue(98.9,  10, (int)OrientatieEnum.ZO);
            mtabel_60.SetValue(115.8, 10, (int)OrientatieEnum.Z);
            mtabel_60.SetValue(97.0,  10, (int)OrientatieEnum.ZW);
            mtabel_60.SetValue(61.9,  10, (int)OrientatieEnum.W);
            mtabel_60.SetValue(35.2,  10, (int)OrientatieEnum.NW);

            mtabel_60.SetValue(15.8,  11, (int)OrientatieEnum.N);
            mtabel_60.SetValue(16.8,  11, (int)OrientatieEnum.NO);
            mtabel_60.SetValue(29.0,  11, (int)OrientatieEnum.O);
            mtabel_60.SetValue(49.6,  11, (int)OrientatieEnum.ZO);
            mtabel_60.SetValue(60.3,  11, (int)OrientatieEnum.Z);
            mtabel_60.SetValue(49.8,  11, (int)OrientatieEnum.ZW);
            mtabel_60.SetValue(29.0,  11, (int)OrientatieEnum.W);
            mtabel_60.SetValue(17.0,  11, (int)OrientatieEnum.NW);

            // Month 12 row, the last one written in this table.
            mtabel_60.SetValue(10.0,  12, (int)OrientatieEnum.N);
            mtabel_60.SetValue(10.3,  12, (int)OrientatieEnum.NO);
            mtabel_60.SetValue(19.4,  12, (int)OrientatieEnum.O);
            mtabel_60.SetValue(38.7,  12, (int)OrientatieEnum.ZO);
            mtabel_60.SetValue(48.0,  12, (int)OrientatieEnum.Z);
            mtabel_60.SetValue(38.0,  12, (int)OrientatieEnum.ZW);
            mtabel_60.SetValue(18.8,  12, (int)OrientatieEnum.W);
            mtabel_60.SetValue(10.3,  12, (int)OrientatieEnum.NW);
        }

        /// <summary>
        /// Fills the 90 degree table, which sits between the 60 to 90 and the 90 to 135 brackets in
        /// l_sol.
        /// </summary>
        private static void init_tabel90()
        {
            // Allocated with the same dimensions as the other orientation tables, so the (month,
            // orientation) indexing in l_sol is uniform across all of them.
            mtabel_90 = new double[13, Enum.GetValues(typeof(OrientatieEnum)).Length];

            // Month 1 row for the eight compass orientations. As elsewhere, other columns keep
            // their zero default.
            mtabel_90.SetValue(10.5, 1, (int)OrientatieEnum.N);
            mtabel_90.SetValue(10.8, 1, (int)OrientatieEnum.NO);
            mtabel_90.SetValue(19.6, 1, (int)OrientatieEnum.O);
            mtabel_90.SetValue(41.3, 1, (int)OrientatieEnum.ZO);
            mtabel_90.SetValue(56.1, 1, (int)OrientatieEnum.Z);
            mtabel_90.SetValue(44.9, 1, (int)OrientatieEnum.ZW);
            mtabel_90.SetValue(22.3, 1, (int)OrientatieEnum.W);
            mtabel_90.SetValue(10.9, 1, (int)OrientatieEnum.NW);

            mtabel_90.SetValue(18.8, 2, (int)OrientatieEnum.N);
            mtabel_90.SetValue(21.2, 2, (int)OrientatieEnum.NO);
            mtabel_90.SetValue(37.4, 2, (int)OrientatieEnum.O);
            mtabel_90.SetValue(59.0, 2, (int)OrientatieEnum.ZO);
            mtabel_90.SetValue(68.5, 2, (int)OrientatieEnum.Z);
            mtabel_90.SetValue(53.0, 2, (int)OrientatieEnum.ZW);
            mtabel_90.SetValue(32.6, 2, (int)OrientatieEnum.W);
            mtabel_90.SetValue(20.4, 2, (int)OrientatieEnum.NW);

            mtabel_90.SetValue(30.1, 3, (int)OrientatieEnum.N);
            mtabel_90.SetValue(34.2, 3, (int)OrientatieEnum.NO);
            mtabel_90.SetValue(50.5, 3, (int)OrientatieEnum.O);
            mtabel_90.SetValue(71.3, 3, (int)OrientatieEnum.ZO);
            mtabel_90.SetValue(82.9, 3, (int)OrientatieEnum.Z);
            mtabel_90.SetValue(72.3, 3, (int)OrientatieEnum.ZW);
            mtabel_90.SetValue(51.6, 3, (int)OrientatieEnum.W);
            mtabel_90.SetValue(34.7, 3, (int)OrientatieEnum.NW);

            mtabel_90.SetValue(52.6, 4, (int)OrientatieEnum.N);
            mtabel_90.SetValue(73.7, 4, (int)OrientatieEnum.NO);
            mtabel_90.SetValue(112.1, 4, (int)OrientatieEnum.O);
            mtabel_90.SetValue(136.9, 4, (int)OrientatieEnum.ZO);
            mtabel_90.SetValue(140.2, 4, (int)OrientatieEnum.Z);
            mtabel_90.SetValue(133.9, 4, (int)OrientatieEnum.ZW);
            mtabel_90.SetValue(109.5, 4, (int)OrientatieEnum.W);
            mtabel_90.SetValue(73.1, 4, (int)OrientatieEnum.NW);

            mtabel_90.SetValue(68.6, 5, (int)OrientatieEnum.N);
            mtabel_90.SetValue(88.9, 5, (int)OrientatieEnum.NO);
            mtabel_90.SetValue(122.0, 5, (int)OrientatieEnum.O);
            mtabel_90.SetValue(136.9, 5, (int)OrientatieEnum.ZO);
            mtabel_90.SetValue(134.6, 5, (int)OrientatieEnum.Z);
            mtabel_90.SetValue(143.2, 5, (int)OrientatieEnum.ZW);
            mtabel_90.SetValue(132.8, 5, (int)OrientatieEnum.W);
            mtabel_90.SetValue(97.9, 5, (int)OrientatieEnum.NW);

            mtabel_90.SetValue(81.6, 6, (int)OrientatieEnum.N);
            mtabel_90.SetValue(104.0, 6, (int)OrientatieEnum.NO);
            mtabel_90.SetValue(130.6, 6, (int)OrientatieEnum.O);
            mtabel_90.SetValue(131.9, 6, (int)OrientatieEnum.ZO);
            mtabel_90.SetValue(123.4, 6, (int)OrientatieEnum.Z);
            mtabel_90.SetValue(142.9, 6, (int)OrientatieEnum.ZW);
            mtabel_90.SetValue(143.6, 6, (int)OrientatieEnum.W);
            mtabel_90.SetValue(111.5, 6, (int)OrientatieEnum.NW);

            mtabel_90.SetValue(70.4, 7, (int)OrientatieEnum.N);
            mtabel_90.SetValue(95.0, 7, (int)OrientatieEnum.NO);
            mtabel_90.SetValue(121.8, 7, (int)OrientatieEnum.O);
            mtabel_90.SetValue(127.6, 7, (int)OrientatieEnum.ZO);
            mtabel_90.SetValue(119.2, 7, (int)OrientatieEnum.Z);
            mtabel_90.SetValue(122.9, 7, (int)OrientatieEnum.ZW);
            mtabel_90.SetValue(112.5, 7, (int)OrientatieEnum.W);
            mtabel_90.SetValue(86.5, 7, (int)OrientatieEnum.NW);

            mtabel_90.SetValue(60.8, 8, (int)OrientatieEnum.N);
            mtabel_90.SetValue(84.1, 8, (int)OrientatieEnum.NO);
            mtabel_90.SetValue(121.5, 8, (int)OrientatieEnum.O);
            mtabel_90.SetValue(140.6, 8, (int)OrientatieEnum.ZO);
            mtabel_90.SetValue(135.5, 8, (int)OrientatieEnum.Z);
            mtabel_90.SetValue(128.3, 8, (int)OrientatieEnum.ZW);
            mtabel_90.SetValue(109.2, 8, (int)OrientatieEnum.W);
            mtabel_90.SetValue(79.1, 8, (int)OrientatieEnum.NW);

            mtabel_90.SetValue(40.3, 9, (int)OrientatieEnum.N);
            mtabel_90.SetValue(49.7, 9, (int)OrientatieEnum.NO);
            mtabel_90.SetValue(79.3, 9, (int)OrientatieEnum.O);
            mtabel_90.SetValue(107.0, 9, (int)OrientatieEnum.ZO);
            mtabel_90.SetValue(115.1, 9, (int)OrientatieEnum.Z);
            mtabel_90.SetValue(98.6, 9, (int)OrientatieEnum.ZW);
            mtabel_90.SetValue(73.5, 9, (int)OrientatieEnum.W);
            mtabel_90.SetValue(50.0, 9, (int)OrientatieEnum.NW);

            mtabel_90.SetValue(25.4, 10, (int)OrientatieEnum.N);
            mtabel_90.SetValue(28.7, 10, (int)OrientatieEnum.NO);
            mtabel_90.SetValue(51.0, 10, (int)OrientatieEnum.O);
            mtabel_90.SetValue(83.6, 10, (int)OrientatieEnum.ZO);
            mtabel_90.SetValue(101.6, 10, (int)OrientatieEnum.Z);
            mtabel_90.SetValue(81.1, 10, (int)OrientatieEnum.ZW);
            mtabel_90.SetValue(49.0, 10, (int)OrientatieEnum.W);
            mtabel_90.SetValue(28.3, 10, (int)OrientatieEnum.NW);

            mtabel_90.SetValue(12.9, 11, (int)OrientatieEnum.N);
            mtabel_90.SetValue(13.5, 11, (int)OrientatieEnum.NO);
            mtabel_90.SetValue(23.4, 11, (int)OrientatieEnum.O);
            mtabel_90.SetValue(44.3, 11, (int)OrientatieEnum.ZO);
            mtabel_90.SetValue(56.4, 11, (int)OrientatieEnum.Z);
            mtabel_90.SetValue(44.3, 11, (int)OrientatieEnum.ZW);
            mtabel_90.SetValue(23.5, 11, (int)OrientatieEnum.W);
            mtabel_90.SetValue(13.6, 11, (int)OrientatieEnum.NW);

            // Month 12 row, the last one written in this table.
            mtabel_90.SetValue(8.3, 12, (int)OrientatieEnum.N);
            mtabel_90.SetValue(8.5, 12, (int)OrientatieEnum.NO);
            mtabel_90.SetValue(16.1, 12, (int)OrientatieEnum.O);
            mtabel_90.SetValue(36.4, 12, (int)OrientatieEnum.ZO);
            mtabel_90.SetValue(47.2, 12, (int)OrientatieEnum.Z);
            mtabel_90.SetValue(35.5, 12, (int)OrientatieEnum.ZW);
            mtabel_90.SetValue(15.4, 12, (int)OrientatieEnum.W);
            mtabel_90.SetValue(8.5, 12, (int)OrientatieEnum.NW);
        }

        /// <summary>
        /// Fills the 135 degree table. It is the last table with an orientation dimension: l_sol
        /// pairs it with the 90 degree table below it and with the orientation-free 180 degree list
        /// above it.
        /// </summary>
        private static void init_tabel135()
        {
            // Same 13 by orientation-count shape, zero-filled at allocation.
            mtabel_135 = new double[13, Enum.GetValues(typeof(OrientatieEnum)).Length];

            // Month 1 row, written in the same compass order as the other tables.
            mtabel_135.SetValue(7.1, 1, (int)OrientatieEnum.N);
            mtabel_135.SetValue(7.3, 1, (int)OrientatieEnum.NO);
            mtabel_135.SetValue(10.8, 1, (int)OrientatieEnum.O);
            mtabel_135.SetValue(21.4, 1, (int)OrientatieEnum.ZO);
            mtabel_135.SetValue(31.3, 1, (int)OrientatieEnum.Z);
            mtabel_135.SetValue(23.9, 1, (int)OrientatieEnum.ZW);
            mtabel_135.SetValue(12.3, 1, (int)OrientatieEnum.W);
            mtabel_135.SetValue(7.3, 1, (int)OrientatieEnum.NW);

            mtabel_135.SetValue(12.7, 2, (int)OrientatieEnum.N);
            mtabel_135.SetValue(13.6, 2, (int)OrientatieEnum.NO);
            mtabel_135.SetValue(19.3, 2, (int)OrientatieEnum.O);
            mtabel_135.SetValue(28.1, 2, (int)OrientatieEnum.ZO);
            mtabel_135.SetValue(32.3, 2, (int)OrientatieEnum.Z);
            mtabel_135.SetValue(25.0, 2, (int)OrientatieEnum.ZW);
            mtabel_135.SetValue(17.5, 2, (int)OrientatieEnum.W);
            mtabel_135.SetValue(13.2, 2, (int)OrientatieEnum.NW);

            mtabel_135.SetValue(20.4, 3, (int)OrientatieEnum.N);
            mtabel_135.SetValue(21.5, 3, (int)OrientatieEnum.NO);
            mtabel_135.SetValue(26.4, 3, (int)OrientatieEnum.O);
            mtabel_135.SetValue(31.6, 3, (int)OrientatieEnum.ZO);
            mtabel_135.SetValue(33.7, 3, (int)OrientatieEnum.Z);
            mtabel_135.SetValue(32.3, 3, (int)OrientatieEnum.ZW);
            mtabel_135.SetValue(27.2, 3, (int)OrientatieEnum.W);
            mtabel_135.SetValue(22.0, 3, (int)OrientatieEnum.NW);

            mtabel_135.SetValue(40.8, 4, (int)OrientatieEnum.N);
            mtabel_135.SetValue(47.0, 4, (int)OrientatieEnum.NO);
            mtabel_135.SetValue(58.4, 4, (int)OrientatieEnum.O);
            mtabel_135.SetValue(58.1, 4, (int)OrientatieEnum.ZO);
            mtabel_135.SetValue(44.4, 4, (int)OrientatieEnum.Z);
            mtabel_135.SetValue(57.3, 4, (int)OrientatieEnum.ZW);
            mtabel_135.SetValue(57.9, 4, (int)OrientatieEnum.W);
            mtabel_135.SetValue(47.1, 4, (int)OrientatieEnum.NW);

            mtabel_135.SetValue(52.7, 5, (int)OrientatieEnum.N);
            mtabel_135.SetValue(56.7, 5, (int)OrientatieEnum.NO);
            mtabel_135.SetValue(63.2, 5, (int)OrientatieEnum.O);
            mtabel_135.SetValue(57.8, 5, (int)OrientatieEnum.ZO);
            mtabel_135.SetValue(51.8, 5, (int)OrientatieEnum.Z);
            mtabel_135.SetValue(60.0, 5, (int)OrientatieEnum.ZW);
            mtabel_135.SetValue(68.6, 5, (int)OrientatieEnum.W);
            mtabel_135.SetValue(61.1, 5, (int)OrientatieEnum.NW);

            mtabel_135.SetValue(58.1, 6, (int)OrientatieEnum.N);
            mtabel_135.SetValue(63.8, 6, (int)OrientatieEnum.NO);
            mtabel_135.SetValue(68.9, 6, (int)OrientatieEnum.O);
            mtabel_135.SetValue(59.5, 6, (int)OrientatieEnum.ZO);
            mtabel_135.SetValue(54.4, 6, (int)OrientatieEnum.Z);
            mtabel_135.SetValue(60.6, 6, (int)OrientatieEnum.ZW);
            mtabel_135.SetValue(72.6, 6, (int)OrientatieEnum.W);
            mtabel_135.SetValue(66.5, 6, (int)OrientatieEnum.NW);

            mtabel_135.SetValue(50.8, 7, (int)OrientatieEnum.N);
            mtabel_135.SetValue(57.6, 7, (int)OrientatieEnum.NO);
            mtabel_135.SetValue(63.4, 7, (int)OrientatieEnum.O);
            mtabel_135.SetValue(55.1, 7, (int)OrientatieEnum.ZO);
            mtabel_135.SetValue(49.1, 7, (int)OrientatieEnum.Z);
            mtabel_135.SetValue(53.7, 7, (int)OrientatieEnum.ZW);
            mtabel_135.SetValue(59.2, 7, (int)OrientatieEnum.W);
            mtabel_135.SetValue(54.4, 7, (int)OrientatieEnum.NW);

            mtabel_135.SetValue(46.3, 8, (int)OrientatieEnum.N);
            mtabel_135.SetValue(52.1, 8, (int)OrientatieEnum.NO);
            mtabel_135.SetValue(61.7, 8, (int)OrientatieEnum.O);
            mtabel_135.SetValue(58.3, 8, (int)OrientatieEnum.ZO);
            mtabel_135.SetValue(47.9, 8, (int)OrientatieEnum.Z);
            mtabel_135.SetValue(56.2, 8, (int)OrientatieEnum.ZW);
            mtabel_135.SetValue(58.8, 8, (int)OrientatieEnum.W);
            mtabel_135.SetValue(51.3, 8, (int)OrientatieEnum.NW);

            mtabel_135.SetValue(29.7, 9, (int)OrientatieEnum.N);
            mtabel_135.SetValue(31.8, 9, (int)OrientatieEnum.NO);
            mtabel_135.SetValue(39.7, 9, (int)OrientatieEnum.O);
            mtabel_135.SetValue(45.1, 9, (int)OrientatieEnum.ZO);
            mtabel_135.SetValue(40.3, 9, (int)OrientatieEnum.Z);
            mtabel_135.SetValue(43.5, 9, (int)OrientatieEnum.ZW);
            mtabel_135.SetValue(40.0, 9, (int)OrientatieEnum.W);
            mtabel_135.SetValue(32.5, 9, (int)OrientatieEnum.NW);

            mtabel_135.SetValue(18.5, 10, (int)OrientatieEnum.N);
            mtabel_135.SetValue(19.5, 10, (int)OrientatieEnum.NO);
            mtabel_135.SetValue(26.6, 10, (int)OrientatieEnum.O);
            mtabel_135.SetValue(37.7, 10, (int)OrientatieEnum.ZO);
            mtabel_135.SetValue(44.7, 10, (int)OrientatieEnum.Z);
            mtabel_135.SetValue(36.6, 10, (int)OrientatieEnum.ZW);
            mtabel_135.SetValue(26.1, 10, (int)OrientatieEnum.W);
            mtabel_135.SetValue(19.4, 10, (int)OrientatieEnum.NW);

            mtabel_135.SetValue(8.6, 11, (int)OrientatieEnum.N);
            mtabel_135.SetValue(8.9, 11, (int)OrientatieEnum.NO);
            mtabel_135.SetValue(12.6, 11, (int)OrientatieEnum.O);
            mtabel_135.SetValue(22.3, 11, (int)OrientatieEnum.ZO);
            mtabel_135.SetValue(29.8, 11, (int)OrientatieEnum.Z);
            mtabel_135.SetValue(22.4, 11, (int)OrientatieEnum.ZW);
            mtabel_135.SetValue(13.0, 11, (int)OrientatieEnum.W);
            mtabel_135.SetValue(9.0, 11, (int)OrientatieEnum.NW);

            // Month 12 row, the last write made by the static constructor's table setup.
            mtabel_135.SetValue(5.6, 12, (int)OrientatieEnum.N);
            mtabel_135.SetValue(5.7, 12, (int)OrientatieEnum.NO);
            mtabel_135.SetValue(8.8, 12, (int)OrientatieEnum.O);
            mtabel_135.SetValue(19.6, 12, (int)OrientatieEnum.ZO);
            mtabel_135.SetValue(27.1, 12, (int)OrientatieEnum.Z);
            mtabel_135.SetValue(19.1, 12, (int)OrientatieEnum.ZW);
            mtabel_135.SetValue(8.6, 12, (int)OrientatieEnum.W);
            mtabel_135.SetValue(5.7, 12, (int)OrientatieEnum.NW);
        }

        /// <summary>
        /// Returns the value for month maand (1 to 12) at tilt angle hellingshoek, in degrees from
        /// 0 up to and including 180, for the given orientation. An angle at or below 0 returns the
        /// 0 degree value directly. Otherwise the angle is placed in one bracket (0, 30], (30, 45],
        /// (45, 60], (60, 90], (90, 135], (135, 180) or exactly 180. The tables at the bracket ends
        /// supply f_a and f_b, and Formules.InterpoleerLineair receives the angle, both ends and
        /// both values. The default orientation Onbekend is not one of the eight written columns.
        /// If its integer value falls within the column range, its lookups read 0.0 for the tilted
        /// tables.
        /// </summary>
        public static double l_sol(int maand, double hellingshoek, OrientatieEnum orientatie = OrientatieEnum.Onbekend)
        {
            // a and b receive the bracket's lower and upper angle in the branch chosen below.
            double a = 0;
            double b = 0;
            // The month is checked before any table access. Out-of-range months fail with
            // RegelgevingArgumentException instead of an index exception from the list or array.
            // Index 0 is excluded even though the tables have a row 0.
            if ((maand < 1) || (maand > 12))
                throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);

            // Zero and negative angles both short-circuit to the horizontal table. This path never
            // reads orientatie, so any orientation value is accepted here. For example, l_sol(1,
            // -5.0) returns the 0 degree list entry for month 1.
            if (hellingshoek <= 0.0)
                return mtabel_0[maand];

            // f_a and f_b are the table values at angles a and b for this month and orientation.
            double f_a = 0;
            double f_b = 0;

            // The bracket tests run in ascending order, and each upper bound is inclusive. An
            // angle exactly on a table angle, such as 30.0, therefore lands at the upper end of
            // the lower bracket: a=0, b=30. Its value is then f_b, the 30 degree table entry.
            if (hellingshoek <= 30.0)
            {
                a = 0.0;
                b = 30.0;
                f_a = mtabel_0[maand];
                // In this bracket the lower end comes from the orientation-free horizontal list
                // and the upper end from the orientation-specific 30 degree table. Orientation
                // enters the result only through f_b. An orientatie whose integer value is outside
                // the array's second dimension throws IndexOutOfRangeException here or in any
                // later two-dimensional lookup.
                f_b = mtabel_30[maand, (int)orientatie];
            }
            else if (hellingshoek <= 45.0)
            {
                // Worked trace for maand=1, hellingshoek=37.5, orientatie=Z: the first test fails
                // because 37.5 > 30, and this one holds because 37.5 <= 45. That gives a=30, b=45,
                // f_a=47.0 and f_b=54.0, taken from the month 1 Z cells of the 30 and 45 degree
                // tables. The angle sits halfway between a and b.
                a = 30.0;
                b = 45.0;
                f_a = mtabel_30[maand, (int)orientatie];
                f_b = mtabel_45[maand, (int)orientatie];
            }
            else if (hellingshoek <= 60.0)
            {
                // 45 to 60 bracket. Both ends read the same (month, orientation) cell of adjacent
                // tables.
                a = 45.0;
                b = 60.0;
                f_a = mtabel_45[maand, (int)orientatie];
                f_b = mtabel_60[maand, (int)orientatie];
            }
            else if (hellingshoek <= 90.0)
            {
                // This bracket spans 30 degrees (60 to 90), wider than the two 15 degree brackets
                // below it. The same angle offset therefore moves the interpolation position half
                // as far as it does between 30 and 60.
                a = 60.0;
                b = 90.0;
                f_a = mtabel_60[maand, (int)orientatie];
                f_b = mtabel_90[maand, (int)orientatie];
            }
            else if (hellingshoek <= 135.0)
            {
                // 90 to 135 bracket, the widest pair of orientation tables, 45 degrees apart.
                a = 90.0;
                b = 135.0;
                f_a = mtabel_90[maand, (int)orientatie];
                f_b = mtabel_135[maand, (int)orientatie];
            }
            else if (hellingshoek < 180.0)
            {
                // The upper bound here is strict, so 180 itself is handled by the next branch and
                // not by this one.
                a = 135.0;
                b = 180.0;
                f_a = mtabel_135[maand, (int)orientatie];
                // The upper end comes from the orientation-free 180 degree list. As in the 0 to 30
                // bracket, orientation affects only one end, here f_a.
                f_b = mtabel_180[maand];
            }
            else if (hellingshoek == 180.0)
            {
                // At exactly 180 degrees both ends are the same angle and the same list value, so
                // the bracket has zero width. Angles above 180, and NaN (every comparison above is
                // false for NaN), fall through to the else branch and throw
                // RegelgevingArgumentException.
                a = 180.0;
                b = 180.0;
                f_a = mtabel_180[maand];
                f_b = mtabel_180[maand];
            }
            else
                throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);


            // Passes the angle, both bracket angles and both table values to
            // Formules.InterpoleerLineair and returns its result unchanged. No clamping or
            // rounding is applied here.
            return Regelgeving.Formules.InterpoleerLineair(hellingshoek, a, b, f_a, f_b);
        }

        /// <summary>
        /// Takes no parameters and does not read any of the tables filled by the static
        /// constructor.
        /// </summary>
        public static double l_sol_45zuid_an()
        {
            // This constant is returned as is and does not depend on month, angle or orientation.
            // Changing a table entry does not change this value.
            return 135.9;
        }

        /// <summary>
        /// The month-indexed value list for 0 degrees, with 13 entries, index 0 unused. The static
        /// constructor assigns it, and l_sol reads it at and below 0 degrees and as the lower end
        /// of the first bracket.
        /// </summary>
        static List<double> mtabel_0;
        /// <summary>
        /// The table for 30 degrees, indexed [month, orientation]. Only rows 1 to 12 and the eight
        /// compass columns hold written values, and the rest is 0.0.
        /// </summary>
        static double[,] mtabel_30;
        /// <summary>
        /// The table for 45 degrees, laid out like the 30 degree table.
        /// </summary>
        static double[,] mtabel_45;
        /// <summary>
        /// The table for 60 degrees, laid out like the 30 degree table.
        /// </summary>
        static double[,] mtabel_60;
        /// <summary>
        /// The table for 90 degrees, laid out like the 30 degree table.
        /// </summary>
        static double[,] mtabel_90;
        /// <summary>
        /// The table for 135 degrees, laid out like the 30 degree table. It is the upper end for
        /// angles in (90, 135] and the lower end for (135, 180).
        /// </summary>
        static double[,] mtabel_135;
        /// <summary>
        /// The month-indexed value list for 180 degrees, with 13 entries and index 0 unused. It has
        /// no orientation dimension, so at exactly 180 degrees the orientation has no effect on
        /// l_sol.
        /// </summary>
        static List<double> mtabel_180;
    }
}
