/*
 * Looks up integer besparing values in two fixed tables, each filled once by its static
 * constructor. Tabel16 indexes by preheating type and number of building layers, and it validates
 * that number first. Tabel17 maps preheating type, glazing and a half-width flag to a row and
 * column through simple index arithmetic.
 */
using System;
using LorsaLin;

namespace Regelgeving.EPA
{
    public static class Tabel16
    {
        #region Code

        private static int[,] mTabel;

        static Tabel16()
        {
            // Rows follow VoorverwarmingTypeEnum integer values, and the columns stand for one or
            // two building layers.
            mTabel = new int[3, 2];

            mTabel.SetValue(5100, (int)VoorverwarmingTypeEnum.MetVoorverwarmingVentilatielucht, 0);//bouwlaag 1
            mTabel.SetValue(5803, (int)VoorverwarmingTypeEnum.MetVoorverwarmingVentilatielucht, 1);//bouwlaag 2

            mTabel.SetValue(3060, (int)VoorverwarmingTypeEnum.MetVoorverwarmingVentilatieluchtInclusiefWtw, 0);
            mTabel.SetValue(3763, (int)VoorverwarmingTypeEnum.MetVoorverwarmingVentilatieluchtInclusiefWtw, 1);

            mTabel.SetValue(2814, (int)VoorverwarmingTypeEnum.ZonderVoorverwarmingVentilatielucht, 0);
            mTabel.SetValue(3517, (int)VoorverwarmingTypeEnum.ZonderVoorverwarmingVentilatielucht, 1);
        }

        #endregion
        public static int GeefBesparing(VoorverwarmingTypeEnum Voorverwarming, int AantalBouwlagen)
        {
            // Only 1 or 2 layers pass; the count minus one becomes the column, so 2 layers with
            // ZonderVoorverwarmingVentilatielucht returns 3517.
            if (AantalBouwlagen < 1 || AantalBouwlagen > 2) throw new DhException("Het aantal bouwlagen is ongeldig. Alleen 1 en 2 zijn geldig voor deze functie aanroep.");
            return Convert.ToInt32(mTabel.GetValue(Convert.ToInt16(Voorverwarming),AantalBouwlagen - 1));
        }

    }
    public static class Tabel17
    {
        #region Code

        private static int[,] mTabel;

        static Tabel17()
        {
            // Eight rows by two columns, all set below, reached only through the row arithmetic of
            // the two GeefBesparing overloads.
            mTabel = new int[8, 2];
            mTabel.SetValue(9004,0,0);
            mTabel.SetValue(4502, 0, 1);
            mTabel.SetValue(5979,1,0);
            mTabel.SetValue(2989, 1, 1);
            mTabel.SetValue(6717,2,0);
            mTabel.SetValue(3376, 2, 1);
            mTabel.SetValue(3236,3,0);
            mTabel.SetValue(1618, 3, 1);
            mTabel.SetValue(6471,4,0);
            mTabel.SetValue(3236, 4, 1);
            mTabel.SetValue(2954,5,0);
            mTabel.SetValue(1477, 5, 1);
            mTabel.SetValue(3693,6,0);
            mTabel.SetValue(1864, 6, 1);
            mTabel.SetValue(2110,7,0);
            mTabel.SetValue(1055, 7, 1);
        }

        private static int GeefTabelWaarde(int rij, int kolom)
        {
            return Convert.ToInt32(mTabel.GetValue(rij,kolom));
        }

        #endregion

        /// <summary>
        /// Uses the fixed rows 6 and 7 regardless of preheating type; Dubbelglas selects row 7 and
        /// AlleenHalveBreedte selects column 1, so both true returns 1055.
        /// </summary>
        public static int GeefBesparing(bool Dubbelglas, bool AlleenHalveBreedte)
        {
            int rij = 6;
            if (Dubbelglas) rij++;

            int kolom = 0;
            if (AlleenHalveBreedte) kolom = 1;

            return GeefTabelWaarde(rij, kolom);
        }

        public static int GeefBesparing(VoorverwarmingTypeEnum Voorverwarming, bool Dubbelglas, bool AlleenHalveBreedte)
        {
            // Each preheating type owns two adjacent rows, the second for Dubbelglas; a value of 3
            // lands on rows 6 and 7, the same rows the other overload uses, and any value above 3
            // makes GetValue throw IndexOutOfRangeException.
            int rij = 2 * Convert.ToInt32(Voorverwarming);
            if (Dubbelglas) rij++;

            int kolom = 0;
            if (AlleenHalveBreedte) kolom = 1;

            return GeefTabelWaarde(rij,kolom);
        }


    }
}
