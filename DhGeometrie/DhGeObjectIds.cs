/*
 * Keeps an ordered list of DhGeObjectId values and provides list editing, set-style combination
 * operators and versioned binary storage for it. The copy constructor and Copy copy each element
 * through DhGeObjectId.Copy, while the operators, AddRange, Merge and the indexer share element
 * references. Membership tests (Contains, IndexOf, the operators, Merge, EqualSet) go through
 * ArrayList, which compares with the element's Equals. Write stores a version number, a count and
 * then each element; Read expects exactly that layout and replaces the current contents.
 */
using LorsaLin;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace DhGeometrie
{
    /// <summary>
    /// With ClassInterfaceType.None, COM gets no automatic class interface, and the fixed Guid
    /// keeps the class identifier stable.
    /// </summary>
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.Guid("F89EC149-1F96-4789-80CC-F9833C9D793B")]

    public class DhGeObjectIds : IEnumerable<DhGeObjectId>
    {
        /// <summary>
        /// Holds only DhGeObjectId items; the indexer and GetEnumerator cast each entry back to
        /// that type.
        /// </summary>
        private ArrayList mList;                    // Lijst van DhGeObjectId's

        public DhGeObjectIds()
        {
            mList = new ArrayList();
        }
        public DhGeObjectIds(DhGeObjectIds Objecten)
        {
            mList = new ArrayList();
            // Each element is copied, so later edits to an element of the source do not reach this
            // list.
            for (int i = 0; i < Objecten.mList.Count; i++)
            {
                DhGeObjectId ObjectId = (DhGeObjectId)Objecten.mList[i];
                this.mList.Add(ObjectId.Copy());
            }
        }
        public int Count { get { return mList.Count; } }
        public IEnumerator<DhGeObjectId> GetEnumerator() { return mList.Cast<DhGeObjectId>().GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return mList.GetEnumerator(); }

        public virtual object Copy()
        {
            return new DhGeObjectIds(this);
        }

        public virtual void Write(BinaryWriter Bestand)
        {
            int Version = 1;
            Bestand.Write(Version);
            // Read depends on this order: version, then count, then the elements.
            Bestand.Write(mList.Count); 
            for (int i = 0; i < mList.Count; i++)
            {
                DhGeObjectId ObjectId = (DhGeObjectId)mList[i];
                ObjectId.Write(Bestand);
            }
        }

        public virtual void Read(BinaryReader Bestand)
        {
            int Version = Bestand.ReadInt32();
            // Only version 1 is accepted; any other value throws before the list is cleared,
            // leaving the current contents untouched.
            if ((Version < 1) || (Version > 1))
                throw new DhException("Versienummer bij lezen van DhGeObjectIds onjuist");

            if (Version >= 1)
            {
                mList.Clear();  
                int Aantal = Bestand.ReadInt32();
                for (int i = 0; i < Aantal; i++)
                {
                    DhGeObjectId ObjectId = new DhGeObjectId();
                    ObjectId.Read(Bestand);
                    mList.Add(ObjectId);
                }
            }
        }

        public virtual void Dump()
        {
            Console.Write("Object: ");
            Console.WriteLine("DhGeObjectIds");
            Console.Write("Aantal: ");
            Console.WriteLine(mList.Count);
            for (int i = 0; i < mList.Count; i++)
            {
                Console.Write(i);
                Console.Write(" :");
                ((DhGeObjectId)mList[i]).Dump();
            }
        }

        /// <summary>
        /// Intersection in the order of Objecten1; duplicates in Objecten1 are kept, e.g. [a,a,b] *
        /// [a] gives [a,a].
        /// </summary>
        static public DhGeObjectIds operator*(DhGeObjectIds Objecten1, DhGeObjectIds Objecten2)
        {
            DhGeObjectIds Result = new DhGeObjectIds();
            for (int i = 0; i < Objecten1.Count; i++)
            {
                if (Objecten2.IndexOf(Objecten1[i]) >= 0)
                    Result.Add(Objecten1[i]);
            }
            return Result;
        }
        static public DhGeObjectIds operator +(DhGeObjectIds Objecten1, DhGeObjectIds Objecten2)
        {
            // Union with Objecten2's elements (copied) first, followed by the elements of
            // Objecten1 not found in Objecten2: [a,b] + [b,c] gives [b,c,a].
            DhGeObjectIds Result = (DhGeObjectIds)Objecten2.Copy();
            for (int i = 0; i < Objecten1.Count; i++)
            {
                if (Objecten2.IndexOf(Objecten1[i]) < 0)
                    Result.Add(Objecten1[i]);
            }
            return Result;
        }
        /// <summary>
        /// Difference in the order of Objecten1: [a,b,c] - [b] gives [a,c].
        /// </summary>
        static public DhGeObjectIds operator-(DhGeObjectIds Objecten1, DhGeObjectIds Objecten2)
        {
            DhGeObjectIds Result = new DhGeObjectIds();
            for (int i = 0; i < Objecten1.Count; i++)
            {
                if (Objecten2.IndexOf(Objecten1[i]) < 0)
                    Result.Add(Objecten1[i]);
            }
            return Result;
        }
        public DhGeObjectId this[int Index]
        {
            get { return (DhGeObjectId)mList[Index]; }
            set { mList[Index] = value; }
        }   

        public DhGeObjectId Last()
        {
            // An empty list gives Index -1, so null is returned and no exception is raised.
            int Index = Count - 1;
            if (Index >= 0)
                return (DhGeObjectId)mList[Index];
            return null;
        }
        public virtual bool   Contains(DhGeObjectId SourceId) { return mList.Contains(SourceId); }
        public virtual int IndexOf(DhGeObjectId Object) { return mList.IndexOf(Object); }
        public virtual int Add(DhGeObjectId Object) { return mList.Add(Object); } 
        public virtual void AddRange(DhGeObjectIds ObjectIds) 
        {
            for (int i = 0; i < ObjectIds.Count; i++)
                mList.Add(ObjectIds[i]);
        } 
        public virtual void Insert(int Index, DhGeObjectId ObjectId) { mList.Insert(Index, ObjectId); }
        /// <summary>
        /// Each item goes to Index + i, so the inserted block keeps its source order: Index 2,
        /// StartIndex 0, Aantal 2 puts Objecten[0] at 2 and Objecten[1] at 3.
        /// </summary>
        public void InsertRange(int Index, DhGeObjectIds Objecten, int StartIndex, int Aantal)
        {
            for (int i = 0; i < Aantal; i++)
            {
                mList.Insert(Index + i, Objecten[StartIndex + i]);
            }
        } 
        public virtual void Clear() { mList.Clear(); } 
        public virtual void RemoveAt(int Index) { mList.RemoveAt(Index); } 
        public virtual void Remove(DhGeObjectId ObjectId) { mList.Remove(ObjectId); } 
        /// <summary>
        /// On an empty list this asks ArrayList to remove index -1, which throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public virtual void RemoveLast() { mList.RemoveAt(mList.Count-1); } 
        public virtual void RemoveLast(int Aantal) { mList.RemoveRange(mList.Count - Aantal, Aantal); }
        public virtual void RemoveRange(int Index, int Aantal) { mList.RemoveRange(Index, Aantal); } 
        /// <summary>
        /// Each call to ArrayList.Remove deletes only the first matching entry.
        /// </summary>
        public virtual void RemoveRange(DhGeObjectIds ObjectIds) { for (int i = 0; i < ObjectIds.Count; i++) mList.Remove(ObjectIds[i]); } 
        public virtual void Reverse() { mList.Reverse(); } 

        /// <summary>
        /// True when the counts match and the intersection keeps every element of this list; for
        /// example [a,b] against [b,a] gives an intersection of count 2, so the result is true.
        /// </summary>
        public virtual bool EqualSet(DhGeObjectIds OPA)
        {
            if (Count != OPA.Count)
                return false;
            DhGeObjectIds HP = this * OPA;
            if (Count != HP.Count)
                return false;
            return true;
        }

        /// <summary>
        /// Unlike AddRange, this skips ids that are already present, and because the check runs
        /// against the growing list, an id repeated in Ids is added only once.
        /// </summary>
        public void Merge(DhGeObjectIds Ids)
        {
            for (int i = 0; i < Ids.Count; i++)
            {
                if (IndexOf(Ids[i]) < 0)
                    Add(Ids[i]);
            }
        }
    }
}
