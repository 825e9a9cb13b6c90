using System;
using System.Collections.Generic;

using DorviNo;
using DhDbData.Opdrachten;

namespace DhDbData.MemoryDb
{
    /// <summary>
    /// Object class DhDbQueueItem:
    ///  - container (fifo)-Queue met DhDbQueueItems van het type <object>
    ///  - Container is crossgebonden (Next verwijst naar volgende, Prev naar vorige) en circulair (Next, Prev niet NULL)
    /// </summary>
    internal class DhDbQueueItem
    {
        /// <summary>
        /// The list is circular and each item always has non-null Next and Prev. An empty queue is
        /// a head that points to itself. Each member's QHead points to its head.
        /// </summary>
        internal DhDbQueueItem    Next, Prev;
        internal DhDbQueueItem    QHead;
        internal object            Data;

        /// <summary>
        /// This one shared empty head exists for all callers; code that adds items to it changes it
        /// for everyone.
        /// </summary>
        internal static readonly DhDbQueueItem    LegeQueue;

        static DhDbQueueItem()
        {   LegeQueue = MaakQHead(null);
        }

        /// <summary>
        /// Constructor:
        /// - Maak een nieuwe, lege queue (QHead) aan met initial data.
        /// </summary>
        private DhDbQueueItem(object Data)
        {
            // Initialiseer QHead:
            Next    = this;
            Prev    = this;
            QHead    = this;

            this.Data        = Data;
        }

        /// <summary>
        /// Constructor:
        /// - Hangt nieuw queue-item achteraan in de queue met de gegeven QHead.
        /// </summary>
        private DhDbQueueItem(object Data, DhDbQueueItem QHead)
        {   // Koppel nieuwe container-entry aan queue-container met next- en prev-pointers:
            Next                = QHead;
            Prev                = QHead.Prev;
            this.QHead            = QHead;
            this.Data            = Data;
            QHead.Prev.Next        = this;
            // The new item goes between the old last item and the head, so it becomes the new last
            // item; here the order of the pointer updates matters.
            QHead.Prev          = this;
        }

        /// <summary>
        /// Constructor:
        /// - Hangt nieuw queue-item vlak voor het gegeven Opvolger-item in de queue.
        /// </summary>
        private DhDbQueueItem(object Data, DhDbQueueItem QHead, DhDbQueueItem Opvolger)
        {   // Koppel nieuwe container-entry aan queue-container met next- en prev-pointers:
            Next             = Opvolger;
            Prev            = Opvolger.Prev;
            this.QHead        = QHead;
            this.Data         = Data;
            Opvolger.Prev.Next   = this;
            // The item is linked between Opvolger and its predecessor. When Opvolger is the head,
            // the item becomes the last item.
            Opvolger.Prev     = this;
        }

        /// <summary>
        /// Pool items have only Next set, and Next is used as the free-list link until the item is
        /// placed in a queue.
        /// </summary>
        private DhDbQueueItem()
        {
        }

        /// <summary>
        /// Methode VulQPool:
        /// - Vult de reservoir-QPool met het gegeven aantal lege queue-items.
        /// </summary>
        internal static void VulQPool(int Aantal, ref DhDbQueueItem QPool)
        {   for (int i = 0; i < Aantal; i++)
            {   DhDbQueueItem QItem = new DhDbQueueItem();
                QItem.Next = QPool;
                QPool = QItem;
            }

            DhDbLog.LogTrace("MDBQUE_VULQPOL_AANT", DhDbLogSeverity.Default
                    ,    "Vul QPool met records: #" + Aantal.ToString());
        }

        /// <summary>
        /// Methode GeefRecordUitQPool:
        /// - Private methode
        /// - haal een queue-item uit de QPool
        /// </summary>
        private static DhDbQueueItem GeefRecordUitQPool(ref DhDbQueueItem QPool)
        {
            // An empty pool is refilled with 10000 fresh items, so taking an item never fails for
            // lack of pool items.
            if (QPool == null)    VulQPool(10000, ref QPool);
            DhDbQueueItem QItem = QPool;
            QPool = QPool.Next;

            return (QItem);
        }

        /// <summary>
        /// This does the same as VoegAanQToe, but it reuses an item from the pool instead of
        /// allocating a new one.
        /// </summary>
        internal DhDbQueueItem ZetNieuwRecordAchteraanInQ(object Data, ref DhDbQueueItem QPool)
        {   DhDbQueueItem QItem = GeefRecordUitQPool(ref QPool);
            QItem.Next = this;  QItem.Prev = Prev;  QItem.QHead = this;
            Prev.Next = QItem;  Prev = QItem;
            QItem.Data = Data;

            return(QItem);
        }

        internal static DhDbQueueItem MaakNieuwQHead(object Data, ref DhDbQueueItem QPool)
        {   DhDbQueueItem QItem = GeefRecordUitQPool(ref QPool);
            QItem.Next = QItem;  QItem.Prev = QItem;  QItem.QHead = QItem;
            QItem.Data = Data;

            return(QItem);
        }

        internal static void MaakListUitQueue(DhDbQueueItem QHead, List<DhDbQueueItem> QItemList)
        {   QItemList.Clear();

            if (QHead != null)
            {   for (DhDbQueueItem QItem = QHead.Next; QItem!=QHead; QItem=QItem.Next)
                {   QItemList.Add(QItem);
        }   }   }

        /// <summary>
        /// QItemList must hold items that are not in any other queue. Their QHead is left as it
        /// was, and an empty list leaves the head untouched.
        /// </summary>
        internal static void MaakQueueUitList(List<DhDbQueueItem> QItemList, DhDbQueueItem QHead)
        {   if (QItemList.Count > 0)
            {   DhDbQueueItem QItemOud = QHead;

                for (int t = 0; t < QItemList.Count; t++)
                {   DhDbQueueItem QItemNieuw = QItemList[t];
                    QItemOud.Next = QItemNieuw;
                    QItemNieuw.Prev = QItemOud;
                    QItemOud = QItemNieuw;
                }        

                QItemOud.Next = QHead;
                QHead.Prev = QItemOud;
        }   }

        // Queue-operaties:

        // Queue-operatie: Creert nieuwe queue met initial Data
        internal static DhDbQueueItem MaakQHead(object Data)
        {   return(new DhDbQueueItem(Data));
        }

        // Queue-operatie: Hangt nieuw item achteraan in de queue:
        internal DhDbQueueItem VoegAanQToe(object Data)
        {   return(new DhDbQueueItem(Data, this));
        }

        // Queue-operatie: Hangt nieuw item vlak voor dit item in de queue:
        internal DhDbQueueItem VoegAanQToeVlakVoor(object Data)
        {   return(new DhDbQueueItem(Data, QHead, this));
        }

        // Queue-operatie: Hangt bestaand item achteraan in de queue:
        internal void VoegAanQToe(DhDbQueueItem QItem)
        {   // Koppel container-entry aan queue-container met next- en prev-pointers:
            QItem.Next    = this;
            QItem.Prev    = Prev;
            QItem.QHead    = this;

            Prev.Next    = QItem;
            Prev        = QItem;
        }

        // Queue-operatie: Verwijder item uit de queue:
        internal void VerwijderUitQ()
        {   // Koppel item uit queue-container door next- en prev-pointers aan te passen:
            // The item is unlinked and becomes its own head, so a second call changes nothing.
            // Data is cleared, so read it before this call.
            Next.Prev        = Prev;
            Prev.Next        = Next;

            Next            = this;
            Prev            = this;
            QHead            = this;

            Data            = null;
        }

        // Queue-operatie: Verwijder item uit de queue en geef het vorige item terug:
        internal DhDbQueueItem VerwijderUitQEnStapTerug()
        {   DhDbQueueItem TwFnTr = Prev;

            VerwijderUitQ();

            return(TwFnTr);
        }

        // Queue-operatie: Verwijder item uit de queue en geef het volgende item terug:
        internal DhDbQueueItem VerwijderUitQEnStapVerder()
        {   DhDbQueueItem TwFnTr = Next;

            VerwijderUitQ();

            return(TwFnTr);
        }

        internal void ResetQHead()
        {   // Initialiseer QHead:
            Next    = this;
            Prev    = this;
            QHead    = this;
        }

        internal bool IsQHeadLeeg()
        {   return(Next == this);
        }

        internal bool IsQHead()
        {   return(QHead == this);
        }

        internal static bool IsQHeadNullOfLeeg(DhDbQueueItem QHead)
        {   return(QHead == null || QHead.Next == QHead);
        }

        internal static uint TelAantalQItemsInQueue(DhDbQueueItem QHead)
        {   uint    AantalQItems = 0;

            if (QHead != null)
            {   for (DhDbQueueItem QItem = QHead.Next; QItem != QHead; QItem = QItem.Next)
                {   AantalQItems++;
            }   }

            return(AantalQItems);
        }

        internal static bool HeeftQueuePrecies1Item(DhDbQueueItem QHead)
        {   uint    AantalQItems = 0;

            if (QHead != null)
            {   for (DhDbQueueItem QItem = QHead.Next; QItem != QHead; QItem = QItem.Next)
                {   AantalQItems++;

                    if (AantalQItems > 1)
                    {   break;
            }   }   }

            return(AantalQItems == 1);
        }

        // Operatie CopyQueue: kopieer de Data-pointers uit de gegeven oude queue naar een nieuwe queue met eigenaar EigenaarNew:
        internal static DhDbQueueItem CopyQueue(DhDbQueueItem QHeadOld, Object EigenaarNew)
        {   if (QHeadOld == null)
            {   return(null);
            }

            DhDbQueueItem QHeadNew = MaakQHead(EigenaarNew);
            // The walk stops when it reaches the old head again.
            for (DhDbQueueItem QItem = QHeadOld.Next; QItem != QHeadOld; QItem = QItem.Next)
            {   Object Data = QItem.Data;
                QHeadNew.VoegAanQToe(Data);
            }

            return(QHeadNew);
        }

        // Operatie VoegQ2AchterQ1:        Q2 Must be 'owned', hence after VoegToe
        internal static void VoegQ2AchterQ1(DhDbQueueItem Q1Head, DhDbQueueItem Q2Head)
        {   if (Q2Head == null || Q2Head.Next == Q2Head)    // No Q2 supplied || Q2 empty
            {   return;
            }

            DhDbLog.LogAssert(Q1Head != null, "MDBQUE_VGQ2AQ1_NOQUE1");
            DhDbQueueItem    LastQ1Item,    LastQ2Item;   // Introduce prev values of Q1Head, Q2Head,
            LastQ1Item = Q1Head.Prev;                      // so Q1- and Q2-items are connected onto each other
            LastQ2Item = Q2Head.Prev;
            DhDbQueueItem    NextQ2Item;    NextQ2Item = Q2Head.Next;
            DhDbQueueItem    PrevQ2Item;    PrevQ2Item = Q2Head;

            // Q2 is known to be non-empty here, so the do-while always runs at least once; every
            // Q2 item, the last one included, moves to Q1Head.
            do {   // Update Q2 items: set QHead p. to Q1:
                PrevQ2Item = PrevQ2Item.Next;
                PrevQ2Item.QHead = Q1Head;
            } while(PrevQ2Item != LastQ2Item);

            // Link Q1LastItem onto Q2FirstItem onto Q1Head
            LastQ1Item.Next     = NextQ2Item;
            NextQ2Item.Prev     = LastQ1Item;
            LastQ2Item.Next     = Q1Head;
            Q1Head.Prev         = LastQ2Item;

            // Clear container Q2:
            Q2Head.Next         = Q2Head;
            Q2Head.Prev         = Q2Head;
        }
    }
}
