/*
 * Looks up a fixed value from table 14.18 for a bio appliance type, choosing one of two values by
 * the Binnen flag.
 */
using Regelgeving.NEN7120Data;

namespace Regelgeving.NEN7120
{
	public static class Tabel14_18
	{
        static Tabel14_18()
		{
		}

        /// <summary>
        /// Tabel 14.18
        /// </summary>
        public static double n_gen(BioToestelTypeEnum TypeToestel, bool Binnen)
        {
            switch(TypeToestel)
            {
                case BioToestelTypeEnum.HRKetel:
                case BioToestelTypeEnum.TL:
                case BioToestelTypeEnum.D:
                    return Binnen ? 0.6 : 0.55;
                case BioToestelTypeEnum.HRKetelCond:
                case BioToestelTypeEnum.TLCond:
                case BioToestelTypeEnum.DCond:
                    return Binnen ? 0.725 : 0.675;
                // Any other enum value yields 0.
                default:
                    return 0;
            }
        }
	}
}
