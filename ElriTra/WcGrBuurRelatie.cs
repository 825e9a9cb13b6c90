using System;

using DorviNo;

namespace ElriTra
{
    //
    public static class WcGrBuurRelatie
    {
        /// <summary>
        /// The order is load-bearing: the byte value is the bit position in eWcGrBuurManFlags and
        /// the index into BuurManAndersomRow.
        /// </summary>
        public enum eWcGrBuurMan:byte  { Eigen, Links, Rechts, Boven, Onder, Voor, Achter }
#region BuurManAflo
        /// <summary>
        /// Must keep the same order and count as eWcGrBuurMan, since Buurman2Afko casts one enum to
        /// the other by value.
        /// </summary>
        public enum eWcGrBuurManAfko : byte  { E, L, R, B, O, V, A }
#endregion BuurManAflo

        [Flags]
        public enum eWcGrBuurManFlags : byte  { Geen = 0, Eigen = 0x01, Links = 0x02, Rechts = 0x04, Boven = 0x08, Onder = 0x10, Voor = 0x20, Achter = 0x40}

        // Vreselijk: hier gelijk het mooie raamwerk kapot maken [28-9-2015]
        private static eWcGrBuurMan[] BuurManAndersomRow = new[] { eWcGrBuurMan.Eigen, eWcGrBuurMan.Rechts, eWcGrBuurMan.Links, eWcGrBuurMan.Onder, eWcGrBuurMan.Boven, eWcGrBuurMan.Achter, eWcGrBuurMan.Voor };

        // Stem de volgende twee constanten ook goed af met de index skipping in WcGrGraphEdgeBuurZoekerMgr
        internal readonly static int AANTAL_BUURMAN_ITEMS = BuurManAndersomRow.Length;
        /// <summary>
        /// Achter (6) while the enum has 7 members; this assumes the enum values are contiguous
        /// from 0.
        /// </summary>
        internal readonly static eWcGrBuurMan HOOGSTE_BUURMAN = (eWcGrBuurMan)(AANTAL_BUURMAN_ITEMS - 1);

        /// <summary>
        /// 1 &lt;&lt; 6 gives 0x40, the Achter flag.
        /// </summary>
        internal readonly static eWcGrBuurManFlags HOOGSTE_BUURMANFLAGS = (eWcGrBuurManFlags)(1 << (byte)HOOGSTE_BUURMAN);
        /// <summary>
        /// (0x40 &lt;&lt; 1) - 1 gives 0x7F, all seven side flags.
        /// </summary>
        internal readonly static eWcGrBuurManFlags BUURMANFLAGS_MASKER = (eWcGrBuurManFlags)((((byte)HOOGSTE_BUURMANFLAGS) << 1) - 1);  // Maskeer voor 'interessante' flags
        /// <summary>
        /// 0x40 - 1 gives 0x3F, every flag except Achter.
        /// </summary>
        internal readonly static eWcGrBuurManFlags BUURMANFLAGS_MASKER_EXCL_HOOGSTE = (eWcGrBuurManFlags)((byte)HOOGSTE_BUURMANFLAGS - 1);  // idem; ook zonder de 'hoogste' flag [30-jul-2017]

        static WcGrBuurRelatie()
        {
            // In de NodeMetaInfo (en daarbij horende routines) wordt gebruik gemaakt van een aantal 
            // enums voor het identificeren van de index en voor maskeren met flags.
            // Deze static contructor checkt of de aantallen maar wel overeen komen.
            int BuurManEnumLen = Enum.GetValues(typeof(eWcGrBuurMan)).Length;
            int BuurManFlagEnumLen = Enum.GetValues(typeof(eWcGrBuurManFlags)).Length;
            // The flags enum has one more member than eWcGrBuurMan because of Geen = 0.
            DhDbLog.LogAssert((BuurManEnumLen + 1) == BuurManFlagEnumLen, "WG_BR_BR_SCTR_BRMNLEN1" );
            DhDbLog.LogAssert(BuurManEnumLen == BuurManAndersomRow.Length, "WG_BR_BR_SCTR_BRMNLEN2" );
        }

        // Converteer 'index' naar 'flags'
        internal static eWcGrBuurManFlags Buurman2BuurmanFlags(eWcGrBuurMan BuurMan)
        {
            // Eigen maps to 0x01 and Achter to 0x40, so the result is always a single flag.
            return (eWcGrBuurManFlags)(1 << (byte)BuurMan);
        }

        // En omgekeerd ...
        internal static eWcGrBuurMan BuurmanFlags2Buurman(eWcGrBuurManFlags BuurManFlags)
        {
            // Zero must be rejected first: with no bit set, the shift loop below would never end.
            DhDbLog.LogAssert((byte)BuurManFlags != 0, "WG_BR_BR_BRFL2BR_GEEN" );
            byte BuurManFlagsUb = (byte)BuurManFlags;
            eWcGrBuurMan BuurManInx = eWcGrBuurMan.Eigen;
            // Finds the lowest set bit; its position is the index.
            while ((BuurManFlagsUb & 0b1) == 0)     // Zoek geen OR-combi's
            {
                BuurManFlagsUb = (byte)(BuurManFlagsUb >> 1);
                BuurManInx = (eWcGrBuurMan)((byte)BuurManInx + 1);
            }
            // Any bit left above the lowest one means several sides were combined, and only the
            // lowest is returned.
            DhDbLog.LogAssert(BuurManFlagsUb == 1, "WG_BR_BR_BRFL2BR_COMBI" );
            return BuurManInx;
        }


        // Give the afko for the Buurman (seems rather unsafe; but can own need; like in tracering)
        internal static string Buurman2Afko(eWcGrBuurMan BuurMan)
        {
            return ((eWcGrBuurManAfko)BuurMan).ToString();   // I know; it's scary and evil
        }

        internal static eWcGrBuurMan GeefAndersomBuurman(eWcGrBuurMan Buurman)
        {
            // Relies on the enum value being within 0..6; anything else throws
            // IndexOutOfRangeException.
            return BuurManAndersomRow[(byte)Buurman];
        }
    }
}
