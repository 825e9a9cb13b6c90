/*
 * Returns f_Pren for Elec (1.45), LPG (1.0) and BiogasComplete (0.5); every other carrier gets 0.0
 * from the default, so unlike Table5_2.f_P_del this lookup never throws.
 */
using Regelgeving.NTA8800Data;

namespace Regelgeving.NTA8800
{
    ///<summary>
    /// 5.7.6.4 
    ///</summary>
    public static class Table5_4
    {
        /// <summary>
        ///NTA 8800 tabel 13
        /// f_Pren
        /// Energiedragers bepaald door rekenaar, 
        ///</summary>
        public static double f_Pren(EnergyCarrierEnum Carrier)
        {
            switch (Carrier)
            {
                case EnergyCarrierEnum.Elec:
                    return 1.45;
                case EnergyCarrierEnum.LPG:
                    return 1.0;
                case EnergyCarrierEnum.BiogasComplete:
                    return 0.5;
                default:
                    return 0.0;
            }
        }
    }
}
