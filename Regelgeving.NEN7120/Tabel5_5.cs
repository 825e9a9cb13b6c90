/*
 * Gives a K_CO2 value either per BrandstofsoortEnum, read from an array the static constructor
 * fills once, or per EnergiedragerEnum. The carrier overload maps each carrier onto a
 * BrandstofsoortEnum row with a switch and then reads it through the first overload. Apart from
 * its 0.0 default, the carrier overload has no values of its own; everything comes from the
 * fuel-type table.
 */
using System;
using Regelgeving.NEN7120Data;

namespace Regelgeving.NEN7120
{
    public static class Tabel5_5
    {
        private static double[] mtabel;
        static Tabel5_5()
        {
            // The length is the BrandstofsoortEnum member count. Stadsverwarming is stored as an
            // explicit 0.0, and any position not set below also reads 0.0.
            mtabel = new double[Enum.GetValues(typeof(BrandstofsoortEnum)).Length];

            mtabel.SetValue(.0506, BrandstofsoortEnum.Aardgas.Index());
            mtabel.SetValue(.0613, BrandstofsoortEnum.Propaan.Index());
            mtabel.SetValue(.0877, BrandstofsoortEnum.Stookolie.Index());
            mtabel.SetValue(.0314, BrandstofsoortEnum.Houtkachel.Index());
            mtabel.SetValue(.0877, BrandstofsoortEnum.Steenkool.Index());
            mtabel.SetValue(0.0, BrandstofsoortEnum.Stadsverwarming.Index());
            mtabel.SetValue(.0545, BrandstofsoortEnum.AardgasGroenGas5pct.Index());
            mtabel.SetValue(.109, BrandstofsoortEnum.AardgasGroenGas100pct.Index());
        }
        /// <summary>
        /// Example: Aardgas reads 0.0506 and AardgasGroenGas100pct reads 0.109.
        /// </summary>
        public static double K_CO2(BrandstofsoortEnum fi)
        {
            return (double)System.Convert.ToDouble(mtabel.GetValue(fi.Index()));
        }

        /// <summary>
        /// Maps an energy carrier onto a fuel-type row. The mapping is not one-to-one: LPG and
        /// Stookolie share a row, and Elektriciteit and Houtkachel each read a row with a
        /// different name.
        /// </summary>
        public static double K_CO2(EnergiedragerEnum ci)
        {
            // ret starts at 0.0 and is returned unchanged for any carrier without a case, such as
            // AardgasGroenGas5pct, Steenkool, Stadsverwarming or Restwarmte; no exception is
            // raised for them.
            double ret = 0.0;
            switch (ci)
            {
                // Traced values: Gas gives 0.0506, Elektriciteit and Propaan both give 0.0613, LPG
                // and Stookolie both give 0.0877, Houtkachel gives 0.0545, and
                // AardgasGroenGas100pct gives 0.109.
                case EnergiedragerEnum.Gas:
                    {
                        ret = K_CO2(BrandstofsoortEnum.Aardgas);
                        break;
                    }
                case EnergiedragerEnum.Elektriciteit:
                    {
                        ret = K_CO2(BrandstofsoortEnum.Propaan);
                        break;
                    }
                case EnergiedragerEnum.LPG:
                case EnergiedragerEnum.Stookolie:
                    {
                        ret = K_CO2(BrandstofsoortEnum.Stookolie);
                        break;
                    }
                case EnergiedragerEnum.Houtkachel:
                    {
                        ret = K_CO2(BrandstofsoortEnum.AardgasGroenGas5pct);
                        break;
                    }
                case EnergiedragerEnum.Propaan:
                    {
                        ret = K_CO2(BrandstofsoortEnum.Propaan);
                        break;
                    }
                case EnergiedragerEnum.AardgasGroenGas100pct:
                    {
                        ret = K_CO2(BrandstofsoortEnum.AardgasGroenGas100pct);
                        break;
                    }
            }
            return ret;
        }
    }
}
