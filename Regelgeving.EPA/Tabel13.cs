/*
 * Provides two lookup tables keyed by WoningTypeEnum. Tabel13 gives a base size for each
 * BouwdeelEnum member and dwelling type, then corrects it for roof shape. Tabel14 gives an average
 * area and four qv_10 averages for each dwelling type. Each class fills its array once in its
 * static constructor and reads cells by casting enum values to indices, so those integer values
 * must stay inside the array bounds. The roof flags HellendDak and Platdak are read independently,
 * so both or neither may be set.
 */
using System;

namespace Regelgeving.EPA
{
    public static class Tabel13
    {
        #region Code

        private static double[,] mTabel;

        static Tabel13()
        {
            // Eight rows indexed by BouwdeelEnum and five columns indexed by WoningTypeEnum; every
            // one of the 40 cells is set below.
            mTabel = new double[8, 5]; //dimensies

            mTabel.SetValue(50D, (int)BouwdeelEnum.DraaiendeDelen, (int)WoningTypeEnum.Vrijstaand);
            mTabel.SetValue(38D, (int)BouwdeelEnum.DraaiendeDelen, (int)WoningTypeEnum.Hoekwoning);
            mTabel.SetValue(38D, (int)BouwdeelEnum.DraaiendeDelen, (int)WoningTypeEnum.Tussenwoning);
            mTabel.SetValue(28D, (int)BouwdeelEnum.DraaiendeDelen, (int)WoningTypeEnum.GalerijApp);
            mTabel.SetValue(24D, (int)BouwdeelEnum.DraaiendeDelen, (int)WoningTypeEnum.PortiekApp);

            mTabel.SetValue(60D, (int)BouwdeelEnum.Kozijnen, (int)WoningTypeEnum.Vrijstaand);
            mTabel.SetValue(45D, (int)BouwdeelEnum.Kozijnen, (int)WoningTypeEnum.Hoekwoning);
            mTabel.SetValue(45D, (int)BouwdeelEnum.Kozijnen, (int)WoningTypeEnum.Tussenwoning);
            mTabel.SetValue(32D, (int)BouwdeelEnum.Kozijnen, (int)WoningTypeEnum.GalerijApp);
            mTabel.SetValue(30D, (int)BouwdeelEnum.Kozijnen, (int)WoningTypeEnum.PortiekApp);

            mTabel.SetValue(28D, (int)BouwdeelEnum.AansluitingDakGevel, (int)WoningTypeEnum.Vrijstaand);
            mTabel.SetValue(10D, (int)BouwdeelEnum.AansluitingDakGevel, (int)WoningTypeEnum.Hoekwoning);
            mTabel.SetValue(10D, (int)BouwdeelEnum.AansluitingDakGevel, (int)WoningTypeEnum.Tussenwoning);
            mTabel.SetValue(9D, (int)BouwdeelEnum.AansluitingDakGevel, (int)WoningTypeEnum.GalerijApp);
            mTabel.SetValue(4D, (int)BouwdeelEnum.AansluitingDakGevel, (int)WoningTypeEnum.PortiekApp);

            // These seam values, like the NokVanHetDak values below, are returned only when
            // HellendDak is true; GeefAfmeting replaces them with 0 otherwise.
            mTabel.SetValue(66.67D, (int)BouwdeelEnum.NadenDakplaten, (int)WoningTypeEnum.Vrijstaand);
            mTabel.SetValue(58.33D, (int)BouwdeelEnum.NadenDakplaten, (int)WoningTypeEnum.Hoekwoning);
            mTabel.SetValue(50D, (int)BouwdeelEnum.NadenDakplaten, (int)WoningTypeEnum.Tussenwoning);
            mTabel.SetValue(41.67D, (int)BouwdeelEnum.NadenDakplaten, (int)WoningTypeEnum.GalerijApp);
            mTabel.SetValue(45.83D, (int)BouwdeelEnum.NadenDakplaten, (int)WoningTypeEnum.PortiekApp);

            mTabel.SetValue(9D, (int)BouwdeelEnum.NokVanHetDak, (int)WoningTypeEnum.Vrijstaand);
            mTabel.SetValue(5.4D, (int)BouwdeelEnum.NokVanHetDak, (int)WoningTypeEnum.Hoekwoning);
            mTabel.SetValue(5.4D, (int)BouwdeelEnum.NokVanHetDak, (int)WoningTypeEnum.Tussenwoning);
            mTabel.SetValue(6D, (int)BouwdeelEnum.NokVanHetDak, (int)WoningTypeEnum.GalerijApp);
            mTabel.SetValue(6D, (int)BouwdeelEnum.NokVanHetDak, (int)WoningTypeEnum.PortiekApp);

            mTabel.SetValue(15D, (int)BouwdeelEnum.DoorvoerenMeterkast, (int)WoningTypeEnum.Vrijstaand);
            mTabel.SetValue(12D, (int)BouwdeelEnum.DoorvoerenMeterkast, (int)WoningTypeEnum.Hoekwoning);
            mTabel.SetValue(10D, (int)BouwdeelEnum.DoorvoerenMeterkast, (int)WoningTypeEnum.Tussenwoning);
            mTabel.SetValue(3D, (int)BouwdeelEnum.DoorvoerenMeterkast, (int)WoningTypeEnum.GalerijApp);
            mTabel.SetValue(3D, (int)BouwdeelEnum.DoorvoerenMeterkast, (int)WoningTypeEnum.PortiekApp);

            // The two apartment types hold 0 here, so Kruipluik yields nothing for them whatever
            // the roof flags are.
            mTabel.SetValue(40D, (int)BouwdeelEnum.Kruipluik, (int)WoningTypeEnum.Vrijstaand);
            mTabel.SetValue(40D, (int)BouwdeelEnum.Kruipluik, (int)WoningTypeEnum.Hoekwoning);
            mTabel.SetValue(40D, (int)BouwdeelEnum.Kruipluik, (int)WoningTypeEnum.Tussenwoning);
            mTabel.SetValue(0D, (int)BouwdeelEnum.Kruipluik, (int)WoningTypeEnum.GalerijApp);
            mTabel.SetValue(0D, (int)BouwdeelEnum.Kruipluik, (int)WoningTypeEnum.PortiekApp);

            mTabel.SetValue(70D, (int)BouwdeelEnum.DoorvoerenDakGevel, (int)WoningTypeEnum.Vrijstaand);
            mTabel.SetValue(60D, (int)BouwdeelEnum.DoorvoerenDakGevel, (int)WoningTypeEnum.Hoekwoning);
            mTabel.SetValue(50D, (int)BouwdeelEnum.DoorvoerenDakGevel, (int)WoningTypeEnum.Tussenwoning);
            mTabel.SetValue(25D, (int)BouwdeelEnum.DoorvoerenDakGevel, (int)WoningTypeEnum.GalerijApp);
            mTabel.SetValue(25D, (int)BouwdeelEnum.DoorvoerenDakGevel, (int)WoningTypeEnum.PortiekApp);

        }



        #endregion

        /// <summary>
        /// Reads the base value for the building part and dwelling type, then applies
        /// roof-dependent corrections; a building part not handled in the switch is returned
        /// exactly as the table holds it.
        /// </summary>
        public static double GeefAfmeting(BouwdeelEnum Bouwdeel, WoningTypeEnum Woningtype, bool HellendDak, bool Platdak)
        {
            // Read first so that the switch below can add to the stored value or replace it.
            double Afmeting = Convert.ToDouble(mTabel.GetValue(Convert.ToInt16(Bouwdeel), Convert.ToInt16(Woningtype)));
            switch (Bouwdeel)
            {
                // Only Vrijstaand and Hoekwoning get an addition, and every other dwelling type
                // keeps the table value. Example: Vrijstaand with HellendDak gives 28 + 16 = 44.
                case BouwdeelEnum.AansluitingDakGevel:
                    switch (Woningtype)
                    {
                        case WoningTypeEnum.Vrijstaand:
                            if (HellendDak) Afmeting += 16D;
                            break;
                        // The two checks are independent, so with both flags true a Hoekwoning
                        // reaches 10 + 11 + 8 = 29; Platdak has no effect anywhere else in this
                        // method.
                        case WoningTypeEnum.Hoekwoning:
                            if (HellendDak) Afmeting += 11D;
                            if (Platdak) Afmeting += 8D;
                            break;
                    }
                    break;
                // When HellendDak is false the value becomes 0 whatever Platdak says; for example,
                // NadenDakplaten for Tussenwoning returns 50 with HellendDak and 0 without it.
                case BouwdeelEnum.NadenDakplaten:
                    if (!HellendDak) Afmeting = 0D;
                    break;
                case BouwdeelEnum.NokVanHetDak:
                    if (!HellendDak) Afmeting = 0D;
                    break;
            }

            return Afmeting;

        }
    }

    /// <summary>
    /// For each dwelling type, holds an average area in column AG_GEM and four qv_10 averages split
    /// by Kierdichting and roof shape; rows follow WoningTypeEnum integer values.
    /// </summary>
    public static class Tabel14
    {
        #region Code

        private static double[,] mTabel;

        /// <summary>
        /// Column indices 0 to 4 are set in the static constructor; Geef_qv_10_gem chooses among
        /// the last four.
        /// </summary>
        private static int AG_GEM;
        private static int QV10GEM_ZONDER_PLATDAK;
        private static int QV10GEM_ZONDER_HELLEND;
        private static int QV10GEM_KIERDICHTING_PLATDAK;
        private static int QV10GEM_KIERDICHTING_HELLEND;

        static Tabel14()
        {
            AG_GEM = 0;
            QV10GEM_ZONDER_PLATDAK = 1;
            QV10GEM_ZONDER_HELLEND = 2;
            QV10GEM_KIERDICHTING_PLATDAK = 3;
            QV10GEM_KIERDICHTING_HELLEND = 4;

            // Five rows for the five dwelling types filled below and five columns for the index
            // fields; all 25 cells are set.
            mTabel = new double[5, 5]; //dimensies

            // For every type, each Kierdichting column is lower than the matching ZONDER column,
            // for example 160 against 273 for Vrijstaand with a flat roof.
            mTabel.SetValue(160,Convert.ToInt16(WoningTypeEnum.Vrijstaand),AG_GEM);
            mTabel.SetValue(273,Convert.ToInt16(WoningTypeEnum.Vrijstaand),QV10GEM_ZONDER_PLATDAK);
            mTabel.SetValue(394,Convert.ToInt16(WoningTypeEnum.Vrijstaand),QV10GEM_ZONDER_HELLEND);
            mTabel.SetValue(160,Convert.ToInt16(WoningTypeEnum.Vrijstaand),QV10GEM_KIERDICHTING_PLATDAK);
            mTabel.SetValue(241,Convert.ToInt16(WoningTypeEnum.Vrijstaand),QV10GEM_KIERDICHTING_HELLEND);

            mTabel.SetValue(130, Convert.ToInt16(WoningTypeEnum.Hoekwoning), AG_GEM);
            mTabel.SetValue(222, Convert.ToInt16(WoningTypeEnum.Hoekwoning), QV10GEM_ZONDER_PLATDAK);
            mTabel.SetValue(310, Convert.ToInt16(WoningTypeEnum.Hoekwoning), QV10GEM_ZONDER_HELLEND);
            mTabel.SetValue(129, Convert.ToInt16(WoningTypeEnum.Hoekwoning), QV10GEM_KIERDICHTING_PLATDAK);
            mTabel.SetValue(188, Convert.ToInt16(WoningTypeEnum.Hoekwoning), QV10GEM_KIERDICHTING_HELLEND);

            mTabel.SetValue(120, Convert.ToInt16(WoningTypeEnum.Tussenwoning), AG_GEM);
            mTabel.SetValue(198, Convert.ToInt16(WoningTypeEnum.Tussenwoning), QV10GEM_ZONDER_PLATDAK);
            mTabel.SetValue(272, Convert.ToInt16(WoningTypeEnum.Tussenwoning), QV10GEM_ZONDER_HELLEND);
            mTabel.SetValue(115, Convert.ToInt16(WoningTypeEnum.Tussenwoning), QV10GEM_KIERDICHTING_PLATDAK);
            mTabel.SetValue(164, Convert.ToInt16(WoningTypeEnum.Tussenwoning), QV10GEM_KIERDICHTING_HELLEND);

            mTabel.SetValue(80, Convert.ToInt16(WoningTypeEnum.GalerijApp), AG_GEM);
            mTabel.SetValue(95, Convert.ToInt16(WoningTypeEnum.GalerijApp), QV10GEM_ZONDER_PLATDAK);
            mTabel.SetValue(160, Convert.ToInt16(WoningTypeEnum.GalerijApp), QV10GEM_ZONDER_HELLEND);
            mTabel.SetValue(57, Convert.ToInt16(WoningTypeEnum.GalerijApp), QV10GEM_KIERDICHTING_PLATDAK);
            mTabel.SetValue(99, Convert.ToInt16(WoningTypeEnum.GalerijApp), QV10GEM_KIERDICHTING_HELLEND);

            mTabel.SetValue(80, Convert.ToInt16(WoningTypeEnum.PortiekApp), AG_GEM);
            mTabel.SetValue(83, Convert.ToInt16(WoningTypeEnum.PortiekApp), QV10GEM_ZONDER_PLATDAK);
            mTabel.SetValue(153, Convert.ToInt16(WoningTypeEnum.PortiekApp), QV10GEM_ZONDER_HELLEND);
            mTabel.SetValue(49, Convert.ToInt16(WoningTypeEnum.PortiekApp), QV10GEM_KIERDICHTING_PLATDAK);
            mTabel.SetValue(95, Convert.ToInt16(WoningTypeEnum.PortiekApp), QV10GEM_KIERDICHTING_HELLEND);
            
        }

        #endregion

        /// <summary>
        /// Returns the AG_GEM column, for example 130 for Hoekwoning.
        /// </summary>
        public static double Geef_Ag_gem(WoningTypeEnum WoningType)
        {
            return Convert.ToDouble(mTabel.GetValue(Convert.ToInt16(WoningType), AG_GEM));
        }

        /// <summary>
        /// Chooses one of four columns from two flags and reads it for the dwelling type; any roof
        /// that is not sloped uses a PLATDAK column. Example: Hoekwoning with Kierdichting and
        /// HellendDak false selects QV10GEM_KIERDICHTING_PLATDAK and returns 129.
        /// </summary>
        public static double Geef_qv_10_gem(WoningTypeEnum WoningType, bool Kierdichting, bool HellendDak)
        {
            // The starting 1 is always overwritten by one of the four branches below.
            int i = 1;
            if (Kierdichting) //dan is sowieso Nteiling = 10
            {
                if (HellendDak) i = QV10GEM_KIERDICHTING_HELLEND;
                else i = QV10GEM_KIERDICHTING_PLATDAK;
            }
            else
            { //nteiling (1 of 3.4)
                if (HellendDak) i = QV10GEM_ZONDER_HELLEND;
                else i = QV10GEM_ZONDER_PLATDAK;
            }
            return Convert.ToDouble(mTabel.GetValue(Convert.ToInt16(WoningType), i));
        }

    }
}
