using System;
using System.Collections.Generic;

namespace DorviNo
{
    /// <summary>
    /// Dubbelgelinkte Q structuur
    /// </summary>
    public class DhDbQueueElement
    {
        /// <summary>
        /// A shared empty queue whose head points to itself and carries no data.
        /// </summary>
        public static DhDbQueueElement LegeQueue;

        static DhDbQueueElement()//lege Q
        {
            LegeQueue = MaakQHead(null);
        }

        /// <summary>
        /// DhDbQueueElement constructor
        /// </summary>
        private DhDbQueueElement(Object Data) //Q is lege Q
        {
            // A head on its own is an empty circular queue: Next, Prev and QHead all point to
            // itself.
            Next = this;
            Prev = this;
            QHead = this;
            this.Data = Data;
        }
        /// <summary>
        /// Appends before the head, so the new element becomes the last in the queue.
        /// </summary>
        private DhDbQueueElement(Object Data, DhDbQueueElement QHead)
        {
            Next = QHead;
            Prev = QHead.Prev;
            this.QHead = QHead;
            this.Data = Data;
            QHead.Prev.Next = this;
            QHead.Prev = this;
        }
        /// <summary>
        /// Inserts just before Opvolger, using the given head for the QHead field.
        /// </summary>
        private DhDbQueueElement(Object Data, DhDbQueueElement QHead, DhDbQueueElement Opvolger)
        {
            Next = Opvolger;
            Prev = Opvolger.Prev;
            this.QHead = QHead;
            this.Data = Data;
            Opvolger.Prev.Next = this;
            Opvolger.Prev = this;
        }
        private DhDbQueueElement() { } //leeg element

        public DhDbQueueElement Next;
        public DhDbQueueElement Prev;
        public DhDbQueueElement QHead;
        //referentie naar object
        public object Data;

        /// <summary>
        /// Pushes the new elements onto the front of a singly linked free list that runs through
        /// Next. Prev, QHead and Data stay unset until an element is taken from the pool.
        /// </summary>
        public static void VulQPool(int Aantal, ref DhDbQueueElement QPool)
        {
            for (int i = 0; i < Aantal; i++)
            {
                DhDbQueueElement Q = new DhDbQueueElement();
                Q.Next = QPool;
                QPool = Q;
            }
            DhDbLog.LogTrace("COMQUEE_VULQPOL_AANT", DhDbLogSeverity.Hoog, "Vul QPool met records: #" + Aantal);
        }

        //Geef opvolgend record uit pool
        private static DhDbQueueElement GeefRecordUitQPool(ref DhDbQueueElement QPool)
        {
            // An empty pool is refilled with 10000 elements at once, so allocation happens in
            // batches.
            if (QPool == null)
                VulQPool(10000, ref QPool);
            DhDbQueueElement Q = QPool;
            QPool = QPool.Next;
            return Q;
        }

        /// <summary>
        /// Neem nieuw element achteraan in de Q op
        /// </summary>
        /// <param name="Data">in te voegen element</param>
        /// <param name="QPool">Pool met recycle records</param>
        /// <returns>Nieuwe record</returns>
        public DhDbQueueElement ZetNieuwRecordAchteraanInQ(object Data, ref DhDbQueueElement QPool)
        {
            // Pool elements carry stale links, so every field is overwritten here. This element is
            // treated as the head.
            DhDbQueueElement Q = GeefRecordUitQPool(ref QPool);
            Q.Next = this;
            Q.Prev = Prev;
            Q.QHead = this;
            Prev.Next = Q;
            Prev = Q;
            Q.Data = Data;

            return Q;
        }

        /// <summary>
        /// Maak nieuwe Q head aan uit de pool
        /// </summary>
        /// <param name="Data">te laden record</param>
        /// <param name="QPool">Pool met records</param>
        /// <returns>Nieuwe Q</returns>
        public static DhDbQueueElement MaakNieuwQHead(object Data, ref DhDbQueueElement QPool)
        {// nieuwe lege Q
            DhDbQueueElement Q = GeefRecordUitQPool(ref QPool);
            Q.Next = Q;
            Q.Prev = Q;
            Q.QHead = Q;
            Q.Data = Data;

            return Q;
        }

        public static void MaakListUitQueue(DhDbQueueElement QHead, List<DhDbQueueElement> QItemList)
        {
            QItemList.Clear();
            if (QHead != null)
            {
                // Walks the circle from the element after the head until it comes back to the
                // head; the head itself is never listed.
                for (DhDbQueueElement QItem = QHead.Next; QItem != QHead; QItem = QItem.Next)
                {
                    QItemList.Add(QItem);
                }
            }
        }
        /// <summary>
        /// Rebuilds the links in list order. An empty list leaves the head untouched, even if it
        /// still points to old elements. QHead fields of the items are not updated.
        /// </summary>
        public static void MaakQueueUitList(List<DhDbQueueElement> QItemList, DhDbQueueElement QHead)
        {
            if (QItemList.Count > 0)
            {
                DhDbQueueElement QItem = QHead;
                for (int b = 0; b < QItemList.Count; b++)
                {
                    DhDbQueueElement NextQItem = QItemList[b];
                    QItem.Next = NextQItem; // laad lijstitem in
                    NextQItem.Prev = QItem;

                    QItem = NextQItem; // verplaats lijstaanwijzing
                }
                QItem.Next = QHead;  // laatste item
                QHead.Prev = QItem;
            }
        }

        /// <summary>
        /// Nieuwe QHead met object
        /// </summary>
        /// <param name="Data">te laden object</param>
        /// <returns>QHead</returns>
        public static DhDbQueueElement MaakQHead(object Data)
        { // nieuwe lege Q
            DhDbQueueElement Q = new DhDbQueueElement(Data);
            return Q;
        }

        /// <summary>
        /// Voeg achteraan in in Queue
        /// </summary>
        /// <param name="Data">te laden object</param>
        /// <returns>Toegevoegd element</returns>
        public DhDbQueueElement VoegAanQToe(object Data)
        {
            DhDbQueueElement Q = new DhDbQueueElement(Data, this);
            return Q;
        }

        /// <summary>
        /// Voeg in Queue in vlak voor dit element
        /// </summary>
        /// <param name="Data">te laden object</param>
        /// <returns>Toegevoegd element</returns>
        public DhDbQueueElement VoegAanQToeVlakVoor(object Data)
        {
            DhDbQueueElement Q = new DhDbQueueElement(Data, QHead, this);
            return Q;
        }

        /// <summary>
        /// Voeg element achteraan in Queue
        /// </summary>
        /// <param name="QItem">Nieuwe element</param>
        public void VoegAanQToe(DhDbQueueElement QItem)
        {
            QItem.Next = this;
            QItem.Prev = Prev;
            QItem.QHead = this;
            Prev.Next = QItem;
            Prev = QItem;

        }

        /// <summary>
        /// Voeg element achteraan in in Queue
        /// </summary>
        /// <param name="QItem">Element om te verplaatsen</param>
        public void VoegOpnieuwAanQToe(DhDbQueueElement QItem)
        {
            // Unlinks the element from its current place first, then appends it at the back of
            // this queue.
            QItem.Next.Prev = QItem.Prev;
            QItem.Prev.Next = QItem.Next;
            VoegAanQToe(QItem);
        }

        /// <summary>
        /// Verwijder element uit Q
        /// </summary>
        public void VerwijderUitQ()
        {
            // Afterwards the element is a lone self-linked ring, so a second removal is harmless.
            // Data is cleared as well.
            Next.Prev = Prev;
            Prev.Next = Next;
            Next = this;
            Prev = this;
            QHead = this;
            Data = null;
        }

        /// <summary>
        /// Verwijder element uit Q en stap terug
        /// </summary>
        /// <returns>Vorig element</returns>
        public DhDbQueueElement VerwijderUitQEnStapTerug()
        {
            DhDbQueueElement VorigElement = Prev;
            VerwijderUitQ();
            return VorigElement;
        }

        /// <summary>
        /// Verwijder element uit Q en stap verder
        /// </summary>
        /// <returns>Volgend element</returns>
        public DhDbQueueElement VerwijderUitQEnStapVerder()
        {
            DhDbQueueElement VolgendElement = Next;
            VerwijderUitQ();
            return VolgendElement;
        }

        /// <summary>
        /// Reset Q head
        /// </summary>
        public void ResetQHead()
        {
            // Drops every element by relinking the head to itself only. The old elements keep
            // their stale links and QHead.
            Next = this;
            Prev = this;
            QHead = this;
        }

        /// <summary>
        /// Is Q al of niet leeg
        /// </summary>
        /// <returns>Leeg of niet</returns>
        public bool IsQHeadLeeg()
        {
            return (Next == this);
        }

        /// <summary>
        /// Is dit element de QHead
        /// </summary>
        /// <returns>QHead of niet</returns>
        public bool IsQHead()
        {
            return (QHead == this);
        }

        /// <summary>
        /// Is Q al of niet leeg
        /// </summary>
        /// <param name="QHead">te onderzoeken Q</param>
        /// <returns>Leeg of niet</returns>
        public static bool IsQHeadNullOfLeeg(DhDbQueueElement QHead)
        {
            return ((QHead==null) || (QHead.Next==QHead));
        }

        /// <summary>
        /// Verkrijg aantal items in Q
        /// </summary>
        /// <param name="QHead">te onderzoeken Q</param>
        /// <returns>aantal</returns>
        public static UInt32 TelAantalQItemsInQueue(DhDbQueueElement QHead)
        {
            UInt32 Counter = 0;
            if (QHead != null)
            {
                for (DhDbQueueElement QItem = QHead.Next; QItem != QHead; QItem = QItem.Next)
                {
                    Counter++;
                }
            }
            return Counter;
        }

        /// <summary>
        /// Is er maar een item in de Q
        /// </summary>
        /// <param name="QHead">te onderzoeken Q</param>
        /// <returns>Precies 1 item of niet</returns>
        public static bool HeeftQueuePrecies1Item(DhDbQueueElement QHead)
        {
            UInt32 Counter = 0;
            if (QHead != null)
            {
                for (DhDbQueueElement QItem = QHead.Next; QItem != QHead; QItem = QItem.Next)
                {
                    Counter ++;
                    if (Counter>1)
                        break;
                }
            }
            return (Counter==1);
        }

        /// <summary>
        /// Kopieer een Q
        /// </summary>
        /// <param name="QHeadOld">te kopieren Q</param>
        /// <param name="EigenaarNew">De nieuwe eigenaar</param>
        /// <returns>Nieuwe Q</returns>
        public static DhDbQueueElement CopyQueue(DhDbQueueElement QHeadOld, object EigenaarNew)
        {
            if (QHeadOld == null)
                return null;
            DhDbQueueElement QHeadNew = DhDbQueueElement.MaakQHead(EigenaarNew);
            // The walk stops on each element's own QHead, so it relies on every element pointing
            // to the head being copied. Only Data references are copied, never the data itself.
            for (DhDbQueueElement QItemOld = QHeadOld.Next; QItemOld != QItemOld.QHead; QItemOld = QItemOld.Next)
            {
                object obj = QItemOld.Data;
                QHeadNew.VoegAanQToe(obj);
            }
            return QHeadNew;
        }

        /// <summary>
        /// Voeg Q2 achterin een beschikbare Q1
        /// </summary>
        /// <param name="Q1Head">bestaande Q</param>
        /// <param name="Q2Head">toe te voegen Q</param>
        public static void VoegQ2AchterQ1(DhDbQueueElement Q1Head, DhDbQueueElement Q2Head)
        {
            // When Q2 is null or empty there is nothing to move, and Q1 is not checked.
            if ((Q2Head == null) || (Q2Head.Next == Q2Head))
                return;
            DhDbLog.LogAssert(Q1Head != null, "COMQUEE_VGQ2AQ1_NOQUE1");
            DhDbQueueElement Q1HeadPrev = Q1Head.Prev;
            DhDbQueueElement Q2HeadNext = Q2Head.Next;
            DhDbQueueElement Q2HeadPrev = Q2Head.Prev;
            // pas QHead aan
            DhDbQueueElement Q2HeadNextNext = Q2Head;
            // Retargets each Q2 element's QHead to Q1 before relinking. For example, with Q2
            // holding a and b, the loop sets a and then b, and stops at Q2's last element.
            do
            {
                Q2HeadNextNext = Q2HeadNextNext.Next;
                Q2HeadNextNext.QHead = Q1Head;
            } while (Q2HeadNextNext != Q2HeadPrev);

            // Splices Q2's first to last elements in between Q1's old last element and Q1's head.
            Q1HeadPrev.Next = Q2HeadNext;
            Q2HeadNext.Prev = Q1HeadPrev;
            Q2HeadPrev.Next = Q1Head;
            Q1Head.Prev = Q2HeadPrev;
            // Reset Q2Head
            Q2Head.Next = Q2Head;
            Q2Head.Prev = Q2Head;
        }

    } //einde van de DhDbQueueElement klasse
} //einde van de DorviNo namespace
