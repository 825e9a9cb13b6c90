/*
 * Implements an intrusive doubly linked list. A manager record keeps the head in Next, the tail in
 * Prev, and the element count, and element records carry their own Prev/Next links. In a closed
 * (gesloten) list the manager acts as a sentinel: an empty manager points to itself, and the first
 * and last elements point back to it. In an open list those end links are null, or they are left
 * pointing into a larger chain when the manager describes a sublist or a view created by
 * CopyNaarOpenList. Splicing methods relink records in place and never copy elements.
 * TestListStructuur walks the chain to check these invariants against allowed states given as
 * flags.
 */
using System;
using System.Linq;
using System.Collections.Generic;
namespace DorviNo
{
  public static class AldeRenDubbelLinkedList
  {
    #region AldeRenDoc
    //////////////////////////////////////////////////////////////////////PUBLIC
    /// <summary>
    /// <para>Basis record for dubbel linked list</para>
    /// </summary>
    #endregion
    public abstract class AldeRenBasisRec
    {
      /// <summary>
      /// On a manager, Prev is the tail and Next is the head. On an element they are its
      /// neighbours, or at the ends the manager, null or an outside record.
      /// </summary>
      public AldeRenBasisRec Prev;
      public AldeRenBasisRec Next;
    }

    #region AldeRenDoc
    //////////////////////////////////////////////////////////////////////PUBLIC
    /// <summary>
    /// <para>Manager record for dubbel linked list</para>
    /// </summary>
    #endregion
    public class AldeRenManagerRec : AldeRenBasisRec
    {
      /// <summary>
      /// Count alone decides emptiness in these methods, which test Count == 0 rather than the
      /// links, so it must stay in step with the chain.
      /// </summary>
      public int Count;
      public bool IsGesloten;
      public AldeRenManagerRec(bool IsGesloten)
      {
        this.IsGesloten = IsGesloten;
        if(IsGesloten)
        {
          // In a closed list, the empty state is a manager linked to itself.
          this.Prev = this;
          this.Next = this;
        }
        else
        {
          this.Prev = null;
          this.Next = null;
        }
      }
      #region AldeRenDoc
      //////////////////////////////////////////////////////////////////////PUBLIC
      /// <summary>
      /// <li>Maakt een lege dubbel linked list.</li>
      /// </summary>
      #endregion
      public void Clear()
      {
        if(IsGesloten)
        {
          this.Prev = this;
          this.Next = this;
        }
        else
        {
          Prev = null;
          Next = null;
        }
        Count = 0;
      }
      #region AldeRenDoc
      //////////////////////////////////////////////////////////////////////PUBLIC
      /// <summary>
      /// <li>Haalt alle elementen uit de dubbel linked list en maakt deze daarna leeg.</li>
      /// </summary>
      #endregion
      public void ClearEnMaakHeadEnTailLos()
      {
        if(this.Count != 0)
        {
          if(IsGesloten)
          {
            this.Next.Prev = null;
            this.Prev.Next = null;
          }
          Clear();
        }
      }
      #region AldeRenDoc
      //////////////////////////////////////////////////////////////////////PUBLIC
      /// <summary>
      /// Hangt het opgegeven element als allereerste aan Dubbel Linked List op volgorde van Last.
      /// </summary>
      #endregion
      public void Add2Head(AldeRenElementRec ElementRec)
      {
        if(this.Count == 0)
        {
          Next = ElementRec;
          Prev = ElementRec;
          Count = 1;
          if(IsGesloten)
          {
            ElementRec.Next = this;
            ElementRec.Prev = this;
          }
          else
          {
            ElementRec.Next = null;
            ElementRec.Prev = null;
          }
        }
        else
        {
          // The old head's Prev is set before Next is overwritten, because Next is the only
          // reference to the old head.
          Next.Prev = ElementRec;
          ElementRec.Next = Next;
          Next = ElementRec;
          Count = Count + 1;
          if(IsGesloten)
          {
            ElementRec.Prev = this;
          }
          else
          {
            ElementRec.Prev = null;
          }
        }
      }
      #region AldeRenDoc
      //////////////////////////////////////////////////////////////////////PUBLIC
      /// <summary>
      /// Hangt het opgegeven element als allerlaatste aan Dubbel Linked List op volgorde van Last.
      /// </summary>
      #endregion
      public void Add2Tail(AldeRenElementRec ElementRec)
      {
        if(this.Count == 0)
        {
          Next = ElementRec;
          Prev = ElementRec;
          Count = 1;
          if(IsGesloten)
          {
            ElementRec.Next = this;
            ElementRec.Prev = this;
          }
          else
          {
            ElementRec.Next = null;
            ElementRec.Prev = null;
          }
        }
        else
        {
          // The old tail's Next is set before Prev is overwritten, because Prev is the only
          // reference to the old tail.
          Prev.Next = ElementRec;
          ElementRec.Prev = Prev;
          Prev = ElementRec;
          Count = Count + 1;
          if(IsGesloten)
          {
            ElementRec.Next = this;
          }
          else
          {
            ElementRec.Next = null;
          }
        }
      }
      #region AldeRenDoc
      //////////////////////////////////////////////////////////////////////PUBLIC
      /// <summary>
      /// Kopieert deze lijst naar een open lijst waarvan het doelmanagerrecord door het aanroepende programma is aangemaakt.<para></para>
      /// </summary>
      #endregion
      public void CopyNaarOpenList(AldeRenManagerRec Doel)
      {
        if(Count == 0)
        {
          Doel.Next = null;
          Doel.Prev = null;
          Doel.Count = 0;
        }
        else
        {
          Doel.Next = Next;
          Doel.Prev = Prev;
          Doel.Count = Count;
        }
        Doel.IsGesloten = false;
      }
      #region AldeRenDoc
      //////////////////////////////////////////////////////////////////////PUBLIC
      /// <summary>
      /// Koppelt een volledige hier in deze lijst aanwezige open lijst van elementen los van deze lijst.<para></para>
      /// </summary>
      #endregion
      public void VerwijderUitOmvattendeList(AldeRenManagerRec OmvattendeList)
      {
        if(this.Count != 0)
        {
          DhDbLog.LogAssert(!IsGesloten, "COMTOLDLLMAN_VRWUTOL_GSLTN");
          DhDbLog.LogAssert(OmvattendeList.Count >= Count, "COMTOLDLLMAN_VRWUTOL_AANTAL");
          // NextTheThere means the run starts at the container's head, and PrevTheThere means it
          // ends at the container's tail.
          bool NextTheThere = Next == OmvattendeList.Next;
          bool PrevTheThere = Prev == OmvattendeList.Prev;
          // Here both ends of the run have a neighbour, since in a closed container the manager
          // itself is the neighbour, so the neighbours are bridged. Example: with container
          // A,B,C,D and run B..C, A.Next becomes D and D.Prev becomes A, then B.Prev and C.Next
          // are cleared.
          if(OmvattendeList.IsGesloten || (!NextTheThere && !PrevTheThere))
          {
            Next.Prev.Next = Prev.Next;
            Prev.Next.Prev = Next.Prev;
            Next.Prev = null;
            Prev.Next = null;
          }
          else
          {
            // In an open container, a run that touches an end moves the container's head or tail
            // instead. When both ends match, the run is the whole container and it becomes empty.
            if(NextTheThere)
            {
              if(PrevTheThere)
              {
                OmvattendeList.Next = null;
                OmvattendeList.Prev = null;
              }
              else
              {
                OmvattendeList.Next = Prev.Next;
                OmvattendeList.Next.Prev = null;
                Prev.Next = null;
              }
            }
            else
            {
              OmvattendeList.Prev = Next.Prev;
              OmvattendeList.Prev.Next = null;
              Next.Prev = null;
            }
          }
          OmvattendeList.Count = OmvattendeList.Count - this.Count;
        }
      }
      #region AldeRenDoc
      //////////////////////////////////////////////////////////////////////PUBLIC
      /// <summary>
      /// <para>Hangt de te kopieren lijst achteraan deze lijst vast. De te kopieren lijst hoeft niet gesloten te zijn.</para>
      /// </summary>
      #endregion
      public void AddList2Tail(AldeRenManagerRec List2, bool ClearList2)
      {
        if(List2.Count != 0)
        {
          if(Count == 0)
          {
            Next = List2.Next;
            Prev = List2.Prev;
            Count = List2.Count;
            // The ends are re-terminated for this list's kind, which overwrites List2's own end
            // links, for example ones pointing to List2's manager.
            if(IsGesloten)
            {
              Next.Prev = this;
              Prev.Next = this;
            }
            else
            {
              Next.Prev = null;
              Prev.Next = null;
            }
          }
          else
          {
            // The old tail is linked forward before Prev moves to List2's tail, because Prev is
            // the only reference to the old tail.
            Prev.Next = List2.Next;
            List2.Next.Prev = Prev;
            Prev = List2.Prev;
            Count = Count + List2.Count;
            if(IsGesloten)
            {
              Prev.Next = this;
            }
            else
            {
              Prev.Next = null;
            }
          }
          if(ClearList2)
          {
            List2.Clear();
          }
          else
          {
            DhDbLog.LogAssert(!List2.IsGesloten, "COMTOLDLLMAN_ADLSTTTL_GSLTN");
          }
        }
      }
      #region AldeRenDoc
      //////////////////////////////////////////////////////////////////////PUBLIC
      /// <summary>
      /// <para>Hangt de te kopieren lijst vooraan deze lijst vast. De te kopieren lijst hoeft niet gesloten te zijn.</para>
      /// </summary>
      #endregion
      public void AddList2Head(AldeRenManagerRec List2, bool ClearList2)
      {
        if(List2.Count != 0)
        {
          if(Count == 0)
          {
            Next = List2.Next;
            Prev = List2.Prev;
            Count = List2.Count;
            if(IsGesloten)
            {
              Next.Prev = this;
              Prev.Next = this;
            }
            else
            {
              Next.Prev = null;
              Prev.Next = null;
            }
          }
          else
          {
            // The old head is linked back before Next moves to List2's head, because Next is the
            // only reference to the old head.
            Next.Prev = List2.Prev;
            List2.Prev.Next = Next;
            Next = List2.Next;
            Count = Count + List2.Count;
            if(IsGesloten)
            {
              Next.Prev = this;
            }
            else
            {
              Next.Prev = null;
            }
          }
          if(ClearList2)
          {
            List2.Clear();
          }
          else
          {
            DhDbLog.LogAssert(!List2.IsGesloten, "COMTOLDLLMAN_ADLSTTHD_GSLTN");
          }
        }
      }
      #region AldeRenDoc
      //////////////////////////////////////////////////////////////////////PUBLIC
      /// <summary>
      /// <para>Test the listproberties.</para>
      /// </summary>
      #endregion
      public void TestListStructuur<T>(AldeRenListToestand ListToestand) where T : AldeRenElementRec
      {
        if(IsGesloten)
        {
          DhDbLog.LogAssert(AldeRenFlagsEnumTools.In(AldeRenListToestand.GeslotenList, ListToestand), "COMTOLDLLMAN_TSTLST_LSTGSLTN");
        }
        else
        {
          DhDbLog.LogAssert(AldeRenFlagsEnumTools.In(AldeRenListToestand.OpenList, ListToestand), "COMTOLDLLMAN_TSTLST_LSTOPEN");
        }

        #region Lege lijsten
        if (this.Count == 0)
        {
          if(IsGesloten)
          {
            DhDbLog.LogAssert(object.ReferenceEquals(this.Next, this), "COMTOLDLLMAN_TSTLST_EMPNXT1");
            DhDbLog.LogAssert(object.ReferenceEquals(this.Prev, this), "COMTOLDLLMAN_TSTLST_EMPPRV1");
          }
          else
          {
            DhDbLog.LogAssert(Next == null, "COMTOLDLLMAN_TSTLST_EMPNXT2");
            DhDbLog.LogAssert(Prev == null, "COMTOLDLLMAN_TSTLST_EMPPRV2");
          }
          return;
        }
        #endregion
        #region Niet-Lege lijsten
        DhDbLog.LogAssert(this.Count>0, "COMTOLDLLMAN_TSTLST_CNTNEG");
        DhDbLog.LogAssert(this.Next is T, "COMTOLDLLMAN_TSTLST_MANTYPNXT");
        DhDbLog.LogAssert(this.Prev is T, "COMTOLDLLMAN_TSTLST_MANTYPPRV");
        if(IsGesloten)
        {
          DhDbLog.LogAssert(object.ReferenceEquals(this.Next.Prev, this), "COMTOLDLLMAN_TSTLST_MANNXTPRV");
          DhDbLog.LogAssert(object.ReferenceEquals(this.Prev.Next, this), "COMTOLDLLMAN_TSTLST_MANPRVNXT");
        }
        int i = 0;
        // The cast with as gives null for a record that is not a T, which the NULLELT assert then
        // reports.
        T Item = (this.Next as T);
        // The walk is bounded by Count rather than by an end link, so it also stops on closed
        // lists, where the links loop back to the manager.
        while (i < this.Count)
        {
          i = i + 1;
          DhDbLog.LogAssert(Item != null, "COMTOLDLLMAN_TSTLST_NULLELT");
          if(i==1)
          {
            #region HeadPrev
            DhDbLog.LogAssert(object.ReferenceEquals(this.Next, Item), "COMTOLDLLMAN_TSTLST_HEAD");
            if(IsGesloten)
            {
              DhDbLog.LogAssert(Item.Prev is AldeRenManagerRec, "COMTOLDLLMAN_TSTLST_ELTTYPPRV1");
              DhDbLog.LogAssert(object.ReferenceEquals(Item.Prev, this), "COMTOLDLLMAN_TSTLST_THISPRV1");
              DhDbLog.LogAssert(object.ReferenceEquals(Item.Prev.Next, Item), "COMTOLDLLMAN_TSTLST_ELTPRVNXT1");
            }
            else
            {
              // An open list's head may have Prev null (standalone list), another manager (a view
              // from CopyNaarOpenList over a closed list) or an element (a run inside a larger
              // chain). Each case must be allowed by its flag.
              if(Item.Prev == null)
              {
                #region HeadIsNull
                DhDbLog.LogAssert(AldeRenFlagsEnumTools.In(AldeRenListToestand.OpenListHeadPrevNull, ListToestand), "COMTOLDLLMAN_TSTLST_HEADPRVNUL");
                #endregion
              }
              else if(Item.Prev is AldeRenManagerRec)
              {
                #region HeadIsMan
                DhDbLog.LogAssert(AldeRenFlagsEnumTools.In(AldeRenListToestand.OpenListHeadPrevMan, ListToestand), "COMTOLDLLMAN_TSTLST_HEADPRVMAN1");
                DhDbLog.LogAssert(!object.ReferenceEquals(Item.Prev, this), "COMTOLDLLMAN_TSTLST_HEADPRVMAN2");
                #endregion
              }
              else if(Item.Prev is T)
              {
                #region HeadIsElt
                DhDbLog.LogAssert(AldeRenFlagsEnumTools.In(AldeRenListToestand.OpenListHeadPrevElt, ListToestand), "COMTOLDLLMAN_TSTLST_HEADPRVELT");
                #endregion
              }
              else
              {
                #region HeadIsOnmogelijk
                DhDbLog.LogAssert(false, "COMTOLDLLMAN_TSTLST_HEADPRVOTH");
                #endregion
              }
            }
            #endregion
          }
          else
          {
            #region MiddenPrev
            DhDbLog.LogAssert(Item.Prev is T, "COMTOLDLLMAN_TSTLST_ELTTYPPRV2");
            DhDbLog.LogAssert(object.ReferenceEquals(Item.Prev.Next, Item), "COMTOLDLLMAN_TSTLST_ELTPRVNXT2");
            // A non-head element equal to the head means the chain has looped back within Count
            // steps.
            DhDbLog.LogAssert(!object.ReferenceEquals(Item, this.Next), "COMTOLDLLMAN_TSTLST_NONHEADHEAD");
            #endregion
          }
          if(i==Count)
          {
            #region TailNext
            DhDbLog.LogAssert(object.ReferenceEquals(this.Prev, Item), "COMTOLDLLMAN_TSTLST_TAIL");
            if(IsGesloten)
            {
              DhDbLog.LogAssert(Item.Next is AldeRenManagerRec, "COMTOLDLLMAN_TSTLST_ELTTYPNXT1");
              DhDbLog.LogAssert(object.ReferenceEquals(Item.Next, this), "COMTOLDLLMAN_TSTLST_THISNXT1");
              DhDbLog.LogAssert(object.ReferenceEquals(Item.Next.Prev, Item), "COMTOLDLLMAN_TSTLST_ELTNXTPRV1");
            }
            else
            {
              if(Item.Next == null)
              {
                #region TailIsNull
                DhDbLog.LogAssert(AldeRenFlagsEnumTools.In(AldeRenListToestand.OpenListTailNextNull, ListToestand), "COMTOLDLLMAN_TSTLST_TAILNXTNUL");
                #endregion
              }
              else if(Item.Next is AldeRenManagerRec)
              {
                #region TailIsMan
                DhDbLog.LogAssert(AldeRenFlagsEnumTools.In(AldeRenListToestand.OpenListTailNextMan, ListToestand), "COMTOLDLLMAN_TSTLST_TAILNXTMAN1");
                DhDbLog.LogAssert(!object.ReferenceEquals(Item.Next, this), "COMTOLDLLMAN_TSTLST_TAILNXTMAN2");
                #endregion
              }
              else if(Item.Next is T)
              {
                #region TailIsElt
                DhDbLog.LogAssert(AldeRenFlagsEnumTools.In(AldeRenListToestand.OpenListTailNextElt, ListToestand), "COMTOLDLLMAN_TSTLST_TAILNXTELT");
                #endregion
              }
              else
              {
                #region TailIsOnmogelijk
                DhDbLog.LogAssert(false, "COMTOLDLLMAN_TSTLST_TAILNXTOTH");
                #endregion
              }
            }
            #endregion
          }
          else
          {
            #region MiddenNext
            DhDbLog.LogAssert(Item.Next is T, "COMTOLDLLMAN_TSTLST_ELTTYPNXT2");
            DhDbLog.LogAssert(object.ReferenceEquals(Item.Next.Prev, Item), "COMTOLDLLMAN_TSTLST_ELTNXTPRV2");
            DhDbLog.LogAssert(!object.ReferenceEquals(Item, this.Prev), "COMTOLDLLMAN_TSTLST_NONTAILTAIL");
            #endregion
          }
          Item = Item.Next as T;
        }   // end while
        DhDbLog.LogAssert(this.Count == i, "COMTOLDLLMAN_TSTLST_CNT");
        #endregion
      }
    }

    #region AldeRenDoc
    //////////////////////////////////////////////////////////////////////PUBLIC
    /// <summary>
    /// <para>Basisrecord voor elementrecord van dubbel linked list</para>
    /// </summary>
    #endregion
    public abstract class AldeRenElementRec : AldeRenBasisRec
    {
      public AldeRenElementRec()
      {
        Prev = null;
        Next = null;
      }
      #region AldeRenDoc
      //////////////////////////////////////////////////////////////////////PUBLIC
      /// <summary>
      /// Ontkoppelt elementrec van omvattende dubbel linked list en decremenent de aantalsteller van het managerrec van de dubbel linked list met 1.
      /// </summary>
      #endregion
      public void VerwijderUitList(AldeRenManagerRec ManagerRec)
      {
        if(this.Next != null)
        {
          this.Next.Prev = this.Prev;
        }
        if(this.Prev != null)
        {
          this.Prev.Next = this.Next;
        }
        if(ManagerRec != null && !ManagerRec.IsGesloten)
        {
          if(object.ReferenceEquals(ManagerRec.Next, this))
          {
            // With Count 1 the manager becomes empty. Null is forced because this.Next may be an
            // outside record when the manager describes a run inside a larger chain.
            ManagerRec.Next = ManagerRec.Count == 1 ? null : this.Next;
          }
          if(object.ReferenceEquals(ManagerRec.Prev, this))
          {
            ManagerRec.Prev = ManagerRec.Count == 1 ? null : this.Prev;
          }
        }
        this.Prev = null;
        this.Next = null;
        if(ManagerRec!=null)
        {
          ManagerRec.Count = ManagerRec.Count - 1;
        }
      }
    }

    #region AldeRenDoc
    //////////////////////////////////////////////////////////////////////PUBLIC
    /// <summary>
    /// <para>AldeRenListToestand</para>
    /// </summary>
    #endregion
    [Flags]
    public enum AldeRenListToestand
    {
      Geen = 0x0,
      OpenList = 0x1, 
      GeslotenList = 0x2, 
      OpenListHeadPrevNull = 0x4, 
      OpenListHeadPrevElt = 0x8, 
      OpenListHeadPrevMan = 0x10, 
      OpenListTailNextNull = 0x20, 
      OpenListTailNextElt = 0x40, 
      OpenListTailNextMan = 0x80, 
    }
  }
}
