/*
 * Indexes clusters by type, using an array with one slot per value of DhDbAlgObjectClusterType.
 * Each slot holds a record that owns a queue head, and cluster records are appended to the queue
 * for their type. Init fills every slot except Onbepaald; after Init, only
 * VoegToeAlgObjectClusterRec adds to the set.
 */
using DorviNo;

using System;

namespace DhDbData.MemoryDb
{
    // AlgObjectClusterTypeSet:
    // Deze klasse omvat de verzameling per AlgObjectClusterType:
    //      Index=AlgObjectClusterType
    internal class DhDbAlgObjectClusterTypeSet
    {
        /// <summary>
        /// Index is the enum's int value. Slot Onbepaald stays null. For example, if Onbepaald were
        /// 0 with two more values, ARRAY_LEN would be 3, slots 1 and 2 would be filled, and
        /// MAX_INDEX would be 2.
        /// </summary>
        private const int MIN_INDEX = (int)DhDbAlgObjectClusterType.Onbepaald + 1;
        private static readonly int ARRAY_LEN = Enum.GetValues(typeof(DhDbAlgObjectClusterType)).Length;
        private static readonly int MAX_INDEX = DhDbAlgObjectClusterTypeSet.ARRAY_LEN - 1;

        internal DhDbAlgObjectClusterTypeRec[] Verzameling;
        private bool Geinitialiseerd = false;


        // INIT
        internal void Init()
        {
            DhDbLog.LogAssert(!Geinitialiseerd, "MDBAOCTPST_INIT_ALINIT");


            // Slots are filled from MIN_INDEX to MAX_INDEX. This covers every type only if the
            // enum values run consecutively from Onbepaald.
            Verzameling = new DhDbAlgObjectClusterTypeRec[ARRAY_LEN];
            for (int i = MIN_INDEX; i <= MAX_INDEX; i++)
            {
                this.VoegToe((DhDbAlgObjectClusterType)i);
            }

            Geinitialiseerd = true;
        }


        // RESET
        internal void Reset()
        {
            Verzameling = null;

            Geinitialiseerd = false;
        }


        // PRIVE VOEGTOE
        private void VoegToe(DhDbAlgObjectClusterType AlgObjectClusterType)
        {
            // Only allowed during Init, before the flag is set, so the set of slots is fixed once
            // initialisation ends.
            DhDbLog.LogAssert(!Geinitialiseerd, "MDBAOCTPST_VOTO_INIT");


            DhDbAlgObjectClusterTypeRec AlgObjectClusterTypeRec = new DhDbAlgObjectClusterTypeRec(AlgObjectClusterType);

            Verzameling[(int)AlgObjectClusterType] = AlgObjectClusterTypeRec;
        }


        // INIT: VOEGTOE ALGOBJECTCLUSTERREC
        internal DhDbQueueItem VoegToeAlgObjectClusterRec(AldeRenAlgObjectClusterRec AlgObjectClusterRec)
        {
            DhDbLog.LogAssert(Geinitialiseerd, "MDBAOCTPST_VTAOCR_NOINIT");


            int IArr = (int)AlgObjectClusterRec.AlgObjectClusterType;
            // The upper bound is asserted here. A record of type Onbepaald finds a null slot,
            // which the next assert reports.
            DhDbLog.LogAssert(IArr <= MAX_INDEX, "MDBAOCTPST_VTAOCR_MAXIND");


            DhDbAlgObjectClusterTypeRec AlgObjectClusterTypeRec = Verzameling[IArr];
            DhDbLog.LogAssert(AlgObjectClusterTypeRec != null, "MDBAOCTPST_VTAOCR_NOREC");
            DhDbLog.LogAssert(AlgObjectClusterTypeRec.QOmvatAlgObjectClusters != null, "MDBAOCTPST_VTAOCR_NOREC2");

            // Appends the cluster to its type's queue and returns the new queue item.
            // LeesLijstDoorUser later walks this queue.
            return AlgObjectClusterTypeRec.QOmvatAlgObjectClusters.VoegAanQToe(AlgObjectClusterRec);
        }
    }


    /// <summary>
    /// One entry per cluster type, holding that type's queue of cluster records.
    /// </summary>
    internal class DhDbAlgObjectClusterTypeRec
    {
        internal DhDbAlgObjectClusterType AlgObjectClusterType;
        internal DhDbQueueItem QOmvatAlgObjectClusters;


        // INIT
        internal DhDbAlgObjectClusterTypeRec(DhDbAlgObjectClusterType AlgObjectClusterType)
        {
            this.AlgObjectClusterType = AlgObjectClusterType;

            // The queue head is created with this type record as its owner, and every cluster of
            // this type is appended to it.
            this.QOmvatAlgObjectClusters = DhDbQueueItem.MaakQHead(this);
        }
    }
}
