/*
 * Reads a value from a fixed 12 by 12 table filled once in the static constructor. Row T - 14
 * covers the rounded temperature 14 to 25, and the column is the month index 0 to 11.
 */
using Regelgeving.NTA8800;
using Regelgeving.CommonData;
using System;
using System.Linq;
namespace Regelgeving.NTA8800
{
    internal static class Table10_6
    {
        static double[,] mTable;
        static Table10_6()
        {
            mTable = new double[,]{{	0	,	35	,	35	,	102	,	367	,	546	,	666	,	658	,	535	,	178	,	19	,	0	},
            {	0	,	20	,	28	,	83	,	301	,	475	,	603	,	625	,	462	,	156	,	1	,	0	},
            {	0	,	11	,	19	,	66	,	253	,	394	,	525	,	572	,	369	,	126	,	0	,	0	},
            {	0	,	0	,	11	,	54	,	214	,	306	,	449	,	514	,	276	,	74	,	0	,	0	},
            {	0	,	0	,	4	,	33	,	183	,	216	,	376	,	450	,	198	,	51	,	0	,	0	},
            {	0	,	0	,	0	,	22	,	155	,	159	,	295	,	353	,	134	,	28	,	0	,	0	},
            {	0	,	0	,	0	,	12	,	140	,	119	,	229	,	269	,	97	,	14	,	0	,	0	},
            {	0	,	0	,	0	,	0	,	126	,	86	,	183	,	199	,	77	,	9	,	0	,	0	},
            {	0	,	0	,	0	,	0	,	116	,	67	,	143	,	149	,	63	,	3	,	0	,	0	},
            {	0	,	0	,	0	,	0	,	104	,	50	,	111	,	109	,	40	,	0	,	0	,	0	},
            {	0	,	0	,	0	,	0	,	88	,	40	,	91	,	87	,	29	,	0	,	0	,	0	},
            {	0	,	0	,	0	,	0	,	61	,	34	,	71	,	74	,	17	,	0	,	0	,	0	}
            };
        }

        internal static double t_C_zi_mi(double Theta_C_koel, int mi)
        {
            // Math.Round sends halves to the even integer, so 20.5 gives 20 and 21.5 gives 22.
            // Values outside 14 to 25 are then clamped, so 12.3 reads row 0.
            int T = Convert.ToInt32(Math.Round(Theta_C_koel));
            T = Math.Max(14, T);
            T = Math.Min(25, T);
            if (mi < 0 || mi >= 12) throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
            // Example: 19.6 rounds to 20, which is row 6, and month 6 then reads 229.
            return mTable[T - 14, mi];
        }
    }
}
