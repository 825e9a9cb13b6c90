/*
 * Builds and holds one DhDbKlasseTypeRec per DhDbKlasseType value from 1 up to Modelinfo, stored
 * at the index equal to that value. Init fills the array once against a memory manager, Reset
 * drops it so Init can run again, and CheckRelaties asserts that each record's relation arrays are
 * filled in.
 */
using System;

using DorviNo;

namespace DhDbData.MemoryDb
{
    internal class DhDbKlasseTypeSet
    {
        /// <summary>
        /// One slot more than Modelinfo's value so each type's value is its own index; for example,
        /// if Modelinfo were 5, the length is 6, records sit at 1 to 5 and slot 0 stays null.
        /// </summary>
        internal static readonly int VERZAMELING_ARRAY_LEN = (int)DhDbKlasseType.Modelinfo + 1;
        internal const int VERZAMELING_MIN_INDEX = 1;
        internal static readonly int VERZAMELING_MAX_INDEX = VERZAMELING_ARRAY_LEN -1;

        internal DhDbKlasseTypeRec[] Verzameling;
        private bool Geinitialiseerd;

        internal DhDbKlasseTypeSet()
        {
        }

        internal void Init(DhDbMemDbpManager MemDbpManager)
        {
            // A second Init without an intervening Reset trips this assertion.
            DhDbLog.LogAssert(!Geinitialiseerd, "MDBKLTPST_INIT_ALINIT");

            this.Verzameling = new DhDbKlasseTypeRec[VERZAMELING_ARRAY_LEN];
            for (int Index = VERZAMELING_MIN_INDEX; Index <= VERZAMELING_MAX_INDEX; Index++)
            {
                DhDbKlasseTypeRec KlasseTypeRec = new DhDbKlasseTypeRec((DhDbKlasseType)Index, MemDbpManager);
                Verzameling[Index] = KlasseTypeRec;
            }
            Geinitialiseerd = true;
        }

        internal void Reset()
        {
            this.Verzameling = null;
            Geinitialiseerd = false;
        }

        internal void CheckRelaties(bool AlleenKlasseRelaties)
        {
            // Reads Verzameling directly, so it must run after Init and before any Reset.
            for (int Index = VERZAMELING_MIN_INDEX; Index <= VERZAMELING_MAX_INDEX; Index++)
            {
                DhDbKlasseTypeRec KlasseTypeRec = this.Verzameling[Index];

                // When only class relations are wanted, the AO type relation array is not checked
                // at all.
                if (!AlleenKlasseRelaties)
                {
                    DhDbLog.LogAssert(KlasseTypeRec.RelatieKlasseType2AoTypeRec != null, "MDBKLTPST_CHKRELS_AOTPARR");
                    for (int Index2 = 0; Index2 < KlasseTypeRec.RelatieKlasseType2AoTypeRec.Length; Index2++)
                    {
                        DhDbLog.LogAssert(KlasseTypeRec.RelatieKlasseType2AoTypeRec[Index2] != null, "MDBKLTPST_CHKRELS_AOTP");
                    }
                }

                DhDbLog.LogAssert(KlasseTypeRec.RelatieKlasseType2KlasseRec != null, "MDBKLTPST_CHKRELS_KLASARR");
                for (int Index2 = 0; Index2 < KlasseTypeRec.RelatieKlasseType2KlasseRec.Length; Index2++)
                {
                    DhDbLog.LogAssert(KlasseTypeRec.RelatieKlasseType2KlasseRec[Index2] != null, "MDBKLTPST_CHKRELS_KLAS");
                }
           }
        }
    }
}
