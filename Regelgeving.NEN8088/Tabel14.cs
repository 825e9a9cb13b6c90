/*
 * Holds three 12-entry monthly series that the static constructor fills once before first use;
 * each accessor takes a month from 1 to 12 and reads index maand - 1.
 */
using System.Collections.Generic;
using Regelgeving;

namespace Regelgeving.NEN8088
{
    public class Tabel14
    {
        private static List<double> mTsysC;
        private static List<double> mTspuiC;
        private static List<double> mTbypass;

        static Tabel14()
        {
            mTsysC = new List<double>(){ 
                0.01, 0.11, 0.08, 0.3, 0.73, 0.88, 1.0, 0.93, 0.89, 0.56, 0.17, 0.03
            };

            mTspuiC = new List<double>(){ 
                0.01, 0.08, 0.05, 0.21, 0.51, 0.61, 0.7, 0.66, 0.62, 0.40, 0.12, 0.02
            };

            // These are the same twelve values as mTsysC.
            mTbypass = new List<double>(){ 
                0.01, 0.11, 0.08, 0.30, 0.73, 0.88, 1.00, 0.93, 0.89, 0.56, 0.17, 0.03
            };
        }

        public static double T_sysC(int maand)
        {
            // A maand of 0 or 13 is outside the list, and the indexer throws
            // ArgumentOutOfRangeException.
            return mTsysC[maand -1];
        }

        public static double T_spuiC(int maand)
        {
            return mTspuiC[maand - 1];
        }

        public static double T_bypass(int maand)
        {
            return mTbypass[maand - 1];
        }

    }
}
