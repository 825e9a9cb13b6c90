/*
 * Holds two efficiency tables, picked by the EWP flag. Each is indexed by heat pump type as the
 * row and by the supply temperature band as the column. The static constructor sizes both arrays
 * from the enum member counts and fills them once, before n_gen first reads them; n_gen never
 * writes to them. A lookup outside the array bounds surfaces as RegelgevingArgumentException.
 */
namespace Regelgeving.NEN7120
{
    using System;
    using System.Linq;

    using Regelgeving.NEN7120Data;

    /// <summary>
    /// Tabel 14.15 t/m tabel 14.20 uit de [NEN 7120 2012:1], gerelateerd aan het hoofdstuk "Verwarmingsinstallatie met toevoerleiding (6.3.3.2.3)"
    /// </summary>
    public static class Tabel14_16
    {
        /// <summary>
        /// Rows follow the integer value of WarmtepompTypeEnum and columns follow the Index() of
        /// the temperature band. Rows 0 and 2 hold identical values.
        /// </summary>
        private static double[,] mtabelE; //leidingzijde EWP
        /// <summary>
        /// Same layout as mtabelE, with lower values in every cell.
        /// </summary>
        private static double[,] mtabelG; //leidingzijde gasfltrans

        /// <summary>
        /// Only rows 0 to 4 and columns 0 to 5 are assigned. Any further cell the enum counts
        /// create keeps the double default 0.0, and a lookup returns that 0.0 without an exception.
        /// </summary>
        static Tabel14_16()
        {
            mtabelE = new double[Enum.GetValues(typeof(WarmtepompTypeEnum)).Length, Enum.GetValues(typeof(OntwerpaanvoertemperatuurEnum)).Length];
            mtabelE.SetValue(3.55, 0, 0);
            mtabelE.SetValue(3.40, 0, 1);
            mtabelE.SetValue(3.25, 0, 2);
            mtabelE.SetValue(3.1, 0, 3);
            mtabelE.SetValue(2.95, 0, 4);
            mtabelE.SetValue(2.8, 0, 5);
            mtabelE.SetValue(3.55, 2, 0);
            mtabelE.SetValue(3.40, 2, 1);
            mtabelE.SetValue(3.25, 2, 2);
            mtabelE.SetValue(3.1, 2, 3);
            mtabelE.SetValue(2.95, 2, 4);
            mtabelE.SetValue(2.8, 2, 5);
            mtabelE.SetValue(6.6, 3, 0);
            mtabelE.SetValue(6.1, 3, 1);
            mtabelE.SetValue(5.6, 3, 2);
            mtabelE.SetValue(5.1, 3, 3);
            mtabelE.SetValue(4.7, 3, 4);
            mtabelE.SetValue(4.4, 3, 5);
            mtabelE.SetValue(5.0, 1, 0);
            mtabelE.SetValue(4.7, 1, 1);
            mtabelE.SetValue(4.45, 1, 2);
            mtabelE.SetValue(4.2, 1, 3);
            mtabelE.SetValue(3.9, 1, 4);
            mtabelE.SetValue(3.6, 1, 5);
            mtabelE.SetValue(4.3, 4, 0);
            mtabelE.SetValue(4.1, 4, 1);
            mtabelE.SetValue(3.9, 4, 2);
            mtabelE.SetValue(3.7, 4, 3);
            mtabelE.SetValue(3.5, 4, 4);
            mtabelE.SetValue(3.3, 4, 5);

            mtabelG = new double[Enum.GetValues(typeof(WarmtepompTypeEnum)).Length, Enum.GetValues(typeof(OntwerpaanvoertemperatuurEnum)).Length];
            mtabelG.SetValue(1.65, 0, 0);
            mtabelG.SetValue(1.6, 0, 1);
            mtabelG.SetValue(1.55, 0, 2);
            mtabelG.SetValue(1.5, 0, 3);
            mtabelG.SetValue(1.45, 0, 4);
            mtabelG.SetValue(1.4, 0, 5);
            mtabelG.SetValue(1.65, 2, 0);
            mtabelG.SetValue(1.6, 2, 1);
            mtabelG.SetValue(1.55, 2, 2);
            mtabelG.SetValue(1.5, 2, 3);
            mtabelG.SetValue(1.45, 2, 4);
            mtabelG.SetValue(1.4, 2, 5);
            mtabelG.SetValue(2.7, 3, 0);
            mtabelG.SetValue(2.6, 3, 1);
            mtabelG.SetValue(2.4, 3, 2);
            mtabelG.SetValue(2.2, 3, 3);
            mtabelG.SetValue(2.1, 3, 4);
            mtabelG.SetValue(2.0, 3, 5);
            mtabelG.SetValue(2.2, 1, 0);
            mtabelG.SetValue(2.1, 1, 1);
            mtabelG.SetValue(2.0, 1, 2);
            mtabelG.SetValue(1.9, 1, 3);
            mtabelG.SetValue(1.85, 1, 4);
            mtabelG.SetValue(1.8, 1, 5);
            mtabelG.SetValue(1.95, 4, 0);
            mtabelG.SetValue(1.9, 4, 1);
            mtabelG.SetValue(1.85, 4, 2);
            mtabelG.SetValue(1.8, 4, 3);
            mtabelG.SetValue(1.75, 4, 4);
            mtabelG.SetValue(1.7, 4, 5);
        }

        /// <summary>
        /// Example: EWP true, a type whose integer value is 1 and a band whose Index() is 2 read
        /// mtabelE[1,2] = 4.45. With EWP false the same indices read mtabelG[1,2] = 2.0.
        /// </summary>
        public static double n_gen(bool EWP, WarmtepompTypeEnum WPtype, OntwerpaanvoertemperatuurEnum T_sup)
        {
            double[,] bron;
            if (EWP)
                bron = mtabelE;
            else
                bron = mtabelG;

            try
            {
                return Convert.ToDouble(bron.GetValue((int)WPtype, T_sup.Index()));
            }
            catch
            {
                throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
            }
        }
    }
}
