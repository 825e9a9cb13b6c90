/*
 * Picks D_m_int_eff_zi from a ConstructionMassType and the LoweredCeiling flag. In each row the
 * value with LoweredCeiling set is the smaller one; for example, Light gives 110 with the flag and
 * 180 without it.
 */
using Regelgeving.NTA8800Data;

namespace Regelgeving.NTA8800
{
    /// <summary>
    /// Table 24
    /// </summary> 
    internal static class Table7_10
    {
        /// <summary>
        /// Mass type ; paragraaf 7.7.4.2 table 24
        /// D_m_int_eff_zi
        /// </summary>

        internal static double D_m_int_eff_zi(ConstructionMassType Mass, bool LoweredCeiling)
        {
            switch (Mass)
            {
                case ConstructionMassType.Extralight:
                    if (LoweredCeiling == true)
                    { return 55; }
                    return 80;

                case ConstructionMassType.Light:
                    if (LoweredCeiling == true)
                    { return 110; }
                    return 180;

                case ConstructionMassType.Medium:
                    if (LoweredCeiling == true)
                    { return 180; }
                    return 360;

                case ConstructionMassType.Heavy:
                // Heavy shares its body with the default, so any unlisted mass type gets the Heavy
                // values of 250 or 450 without an error.
                default :
                    if (LoweredCeiling==true) 
                        { return 250; }
                    return 450; 

            }
        }
    }
}
