/*
 * Stores a two-column table of C values, with one row per BouwdeelEnum member and one column per
 * CwaardeKlasseEnum class, and returns a single cell on request. The static constructor fills all
 * sixteen cells once, before GeefCwaarde first runs. GeefCwaarde converts both enums to their
 * integer values and uses them directly as array indices.
 */
using System;

namespace Regelgeving.EPA
{
    /// <summary>
    /// Deze class bevat de tabel voor bepaling van de C-waarden
    /// </summary>
    public static class Tabel12
    {
        #region Code

        private static double[,] mTabel;

        static Tabel12()
        {
            // Eight rows and two columns fit the enum values cast to int below; a building part
            // above 7 or a class above 1 throws IndexOutOfRangeException.
            mTabel = new double[8, 2]; //dimensies

            mTabel.SetValue(0.27D,(int)BouwdeelEnum.DraaiendeDelen,(int)CwaardeKlasseEnum.Klasse0);
            mTabel.SetValue(0.15D,(int)BouwdeelEnum.Kozijnen,(int)CwaardeKlasseEnum.Klasse0);
            mTabel.SetValue(0.3D, (int)BouwdeelEnum.AansluitingDakGevel, (int)CwaardeKlasseEnum.Klasse0);
            mTabel.SetValue(0.3D, (int)BouwdeelEnum.NadenDakplaten, (int)CwaardeKlasseEnum.Klasse0);
            mTabel.SetValue(0.45D, (int)BouwdeelEnum.NokVanHetDak, (int)CwaardeKlasseEnum.Klasse0);
            mTabel.SetValue(0.27D, (int)BouwdeelEnum.DoorvoerenMeterkast, (int)CwaardeKlasseEnum.Klasse0);
            mTabel.SetValue(0.27D, (int)BouwdeelEnum.Kruipluik, (int)CwaardeKlasseEnum.Klasse0);
            mTabel.SetValue(0.27D, (int)BouwdeelEnum.DoorvoerenDakGevel, (int)CwaardeKlasseEnum.Klasse0);

            // Every Klasse1 value is lower than its Klasse0 counterpart, for example 0.15 against
            // 0.27 for DraaiendeDelen.
            mTabel.SetValue(0.15D, (int)BouwdeelEnum.DraaiendeDelen, (int)CwaardeKlasseEnum.Klasse1);
            mTabel.SetValue(0.1D, (int)BouwdeelEnum.Kozijnen, (int)CwaardeKlasseEnum.Klasse1);
            mTabel.SetValue(0.2D, (int)BouwdeelEnum.AansluitingDakGevel, (int)CwaardeKlasseEnum.Klasse1);
            mTabel.SetValue(0.2D, (int)BouwdeelEnum.NadenDakplaten, (int)CwaardeKlasseEnum.Klasse1);
            mTabel.SetValue(0.3D, (int)BouwdeelEnum.NokVanHetDak, (int)CwaardeKlasseEnum.Klasse1);
            mTabel.SetValue(0.15D, (int)BouwdeelEnum.DoorvoerenMeterkast, (int)CwaardeKlasseEnum.Klasse1);
            mTabel.SetValue(0.15D, (int)BouwdeelEnum.Kruipluik, (int)CwaardeKlasseEnum.Klasse1);
            mTabel.SetValue(0.15D, (int)BouwdeelEnum.DoorvoerenDakGevel, (int)CwaardeKlasseEnum.Klasse1);
        }

        #endregion

        /// <summary>
        /// Geeft de gevraagde Cwaarde terug uit de tabel 12.
        /// </summary>
        public static double GeefCwaarde(BouwdeelEnum Bouwdeel, CwaardeKlasseEnum CwaardeKlasse)
        {
            // Example: Kozijnen with Klasse1 returns 0.1.
            return Convert.ToDouble(mTabel.GetValue(Convert.ToInt16(Bouwdeel), Convert.ToInt16(CwaardeKlasse)));
        }
    }
}
