/*
 * Keeps an ordered list of Guids that may hold duplicates, stored in one List<Guid> that every
 * member reads or changes. It can be built empty, from another list, from the ObjectIds of a
 * DhBasisObjectenLijst, from one Guid or from any sequence of Guids. It offers index access,
 * linear search, insertion and removal. It writes itself to a binary stream (version int, count,
 * then 16 bytes per Guid) and to XML (a versioned element with a "Guids" child holding one element
 * per entry). Read and XmlRead clear the list first, so reading replaces the contents instead of
 * appending to them.
 */
using System;
using System.IO;
using System.Xml;
using System.Text;
using System.Runtime.InteropServices;
using System.Collections;
using System.Collections.Generic;

namespace LorsaLin
{
    /// <summary>
    /// Lijst met guids
    /// </summary>
    [Guid("7CC6D559-E2EC-453A-AE7B-028019399207"), ClassInterface(ClassInterfaceType.None)]
    public class DhBasisGuidLijst : IDhBasis.IDhBasisGuidLijst, IEnumerable<Guid>
    {
        /// <summary>
        /// Used as the XML element name, and as the class name that XmlReadVersion, XmlGetElement
        /// and XmlReadGuid receive on reading.
        /// </summary>
        private static string mKlasseNaam = "DhBasis.DhBasisGuidLijst";

        private List<Guid> mList;

        /// <summary>
        /// De gewone constructor
        /// </summary>
        public DhBasisGuidLijst()
        {
            mList = new List<Guid>();
        }

        /// <summary>
        /// De copy constructor
        /// </summary>
        /// <param name="Objecten"></param>
        public DhBasisGuidLijst(DhBasisGuidLijst Objecten)
        {
            // The new list has its own storage, so later changes to either list do not affect the
            // other.
            mList = new List<Guid>(Objecten.Count);
            for (int i = 0; i < Objecten.Count; i++)
            {
                Guid guid = new Guid(Objecten[i].ToByteArray());
                Add(guid);
            }
        }

        /// <summary>
        /// constructor met objectenlijst
        /// </summary>
        /// <param name="Lijst"></param>
        public DhBasisGuidLijst(DhBasisObjectenLijst Lijst)
        {
            // Stores only each entry's ObjectId, in the source list's index order, not the objects
            // themselves.
            mList = new List<Guid>(Lijst.Count);
            for (int i = 0; i < Lijst.Count; i++)
            {
                Add(Lijst[i].ObjectId);
            }
        }

        /// <summary>
        /// constructor met een guid
        /// </summary>
        /// <param name="_Guid"></param>
        public DhBasisGuidLijst(Guid _Guid)
        {
            mList = new List<Guid>(1);
            Add(_Guid);
        }

        /// <summary>
        /// constructor met IEnumerable
        /// </summary>
        /// <param name="Guids"></param>
        public DhBasisGuidLijst(IEnumerable<Guid> Guids)
        {
            mList = new List<Guid>();
            foreach (Guid guid in Guids)
            {
                Add(guid);
            }
        }

        /// <summary>
        /// constructor met aantal vooraf te reserveren plaatsen
        /// </summary>
        /// <param name="Aantal"></param>
        public DhBasisGuidLijst(int Aantal)
        {
            // Aantal only reserves capacity: Count stays 0 and the indexer throws until entries
            // are added.
            mList = new List<Guid>(Aantal);
        }

        /// <summary>
        /// Het aantal items
        /// </summary>
        public int Count
        {
            get { return mList.Count; }
        }


        /// <summary>
        /// Is een object hetzelfde als een ander
        /// </summary>
        /// <param name="PA"></param>
        public bool Equals(DhBasisGuidLijst PA)
        {
            DhBasisGuidLijst Andere = PA;
            // The comparison is order-sensitive. [A, B] and [B, A] have the same count but differ
            // at index 0, so the result is false.
            if (Count != Andere.Count)
            {
                return false;
            }
            for (int i = 0; i < Count; i++)
            {
                if (this[i].CompareTo(Andere[i]) != 0)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Maak een kopie van een object
        /// </summary>
        public DhBasisGuidLijst Copy()
        {
            return new DhBasisGuidLijst(this);
        }

        /// <summary>
        /// Schrijf een object
        /// </summary>
        /// <param name="Bestand"></param>
        public void Write(BinaryWriter Bestand)
        {
            // The binary layout is the version int, the count int, then 16 bytes per Guid. Two
            // Guids take 4 + 4 + 32 = 40 bytes.
            int Versie = 1;
            Bestand.Write(Versie);
            Bestand.Write(mList.Count);
            for (int i = 0; i < mList.Count; i++)
            {
                Guid guid = this[i];
                Bestand.Write(guid.ToByteArray());
            }
        }

        /// <summary>
        /// Lees een object
        /// </summary>
        /// <param name="Bestand"></param>
        public void Read(BinaryReader Bestand)
        {
            int Versie = Bestand.ReadInt32();
            // Only version 1 is accepted, so once this check passes the version test below is
            // always true.
            if (Versie < 1 || Versie > 1)
            {
                throw new DhException("Versienummer bij lezen van DhBasisGuidLijst onjuist");
            }
            if (Versie >= 1)
            {
                // Clearing first makes Read replace the list rather than append to it.
                mList.Clear();
                int Aantal = Bestand.ReadInt32();
                for (int i = 0; i < Aantal; i++)
                {
                    // The Guid constructor needs exactly 16 bytes, so a stream that ends early
                    // makes it throw.
                    Guid guid = new Guid(Bestand.ReadBytes(16));
                    mList.Add(guid);
                }
            }
        }

        /// <summary>
        /// Geef object op het scherm
        /// </summary>
        public void Dump()
        {
            Console.Write("Object: ");
            Console.WriteLine("DhBasisGuidLijst");
            Console.Write("Aantal: ");
            Console.WriteLine(mList.Count);
            for (int i = 0; i < mList.Count; i++)
            {
                Console.Write(i);
                Console.Write(" :");
                Console.WriteLine(this[i].ToString());
            }
        }

        /// <summary>
        /// Joins the Guids with ";" and adds no trailing separator. Two entries give "g1;g2"; an
        /// empty list gives an empty string.
        /// </summary>
        public override string ToString()
        {
            StringBuilder _ToString = new StringBuilder();
            for (int i = 0; i < mList.Count; i++)
            {
                if (i != 0)
                {
                    _ToString.Append(";");
                }
                _ToString.Append(mList[i].ToString());
            }
            return _ToString.ToString();
        }

        /// <summary>
        /// Schrijf instantie weg
        /// </summary>
        /// <param name="ParentNode">Node waaronder de instantie geplaatst moet worden</param>
        public void XmlWrite(XmlNode ParentNode)
        {
            XmlNode Node = DhXml.XmlCreateElement(ParentNode, DhBasisGuidLijst.mKlasseNaam);
            DhXml.XmlWriteVersion((XmlElement)Node, 1);
            // Each entry becomes its own child element named "Guid" under "Guids", with the value
            // in a "Guid" attribute; XmlRead expects "Guids" at child index 0.
            XmlNode IdNode = DhXml.XmlCreateElement(Node, "Guids");
            for (int i = 0; i < this.Count; i++)
            {
                DhXml.XmlWriteAttribute(DhXml.XmlCreateElement(IdNode, "Guid"), "Guid", this[i]);
            }
        }

        /// <summary>
        /// Lees instantie vanuit een XML node
        /// </summary>
        /// <param name="Node"></param>
        public void XmlRead(XmlNode Node)
        {
            XmlElement Element = DhXml.XmlGetElement(Node);
            if (DhXml.XmlReadVersion(Element, 1, DhBasisGuidLijst.mKlasseNaam) >= 1)
            {
                // Clearing first makes XmlRead replace the contents; every child node of "Guids"
                // is read as one entry, in document order.
                mList.Clear();
                XmlNode IdNode = DhXml.XmlGetElement(Element, 0, "Guids", DhBasisGuidLijst.mKlasseNaam);
                for (int i = 0; i < IdNode.ChildNodes.Count; i++)
                {
                    Guid guid = DhXml.XmlReadGuid(IdNode.ChildNodes[i], "Guid", DhBasisGuidLijst.mKlasseNaam);
                    Add(guid);
                }
            }
        }

        System.Collections.IEnumerator IEnumerable.GetEnumerator()
        {
            // Both enumerators walk mList directly, so List<T> throws InvalidOperationException if
            // the list is changed during a foreach.
            return ((IEnumerable)mList).GetEnumerator();
        }

        public IEnumerator<Guid> GetEnumerator()
        {
            return ((IEnumerator<Guid>)mList.GetEnumerator());
        }

     
        public Guid this[int Index]
        {
            get { return mList[Index]; }
            set { mList[Index] = value; }
        }

        /// <summary>
        /// On an empty list both the get and the set use index -1 and throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        public Guid Last
        {
            get { return mList[mList.Count - 1]; }
            set { mList[mList.Count - 1] = value; }
        }

        public bool Contains(Guid Id)
        {
            return (IndexOf(Id) >= 0);
        }


        /// <summary>
        /// Uses a linear scan and returns the first matching index, so with duplicates later copies
        /// are never found; returns -1 when the Guid is absent.
        /// </summary>
        public virtual int IndexOf(Guid Id)
        {
            for (int i = 0; i < this.Count; i++)
            {
                if (Id.CompareTo(this[i]) == 0)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Returns the index of the appended entry. The third Add on an empty list returns 2.
        /// Duplicates are not checked.
        /// </summary>
        public int Add(Guid Id)
        {
            mList.Add(Id);
            return mList.Count - 1;
        }

        public void AddRange(DhBasisGuidLijst Objecten)
        {
            mList.AddRange(Objecten.mList);
        }

        public void AddRange(DhBasisGuidLijst Objecten, int StartIndex, int Aantal)
        {
            // Entries are appended one by one, so if StartIndex + Aantal passes the end of the
            // source, the indexer throws but the entries already appended stay.
            for (int i = 0; i < Aantal; i++)
            {
                mList.Add(Objecten[StartIndex + i]);
            }
        }

        public void AddRange(DhBasisObjectenLijst Objecten)
        {
            for (int i = 0; i < Objecten.Count; i++)
            {
                Add(Objecten[i].ObjectId);
            }
        }

        public void Insert(int Index, Guid Id)
        {
            mList.Insert(Index, Id);
        }

        public void InsertRange(int Index, DhBasisGuidLijst Objecten, int StartIndex, int Aantal)
        {
            for (int i = 0; i < Aantal; i++)
            {
                // Inserting at Index + i keeps the source order. Inserting [X, Y] at index 1 of
                // [A, B] gives [A, X, Y, B].
                mList.Insert(Index + i, Objecten[StartIndex + i]);
            }
        }

        public void Clear()
        {
            mList.Clear();
        }


        /// <summary>
        /// Removes only the first occurrence. An absent Guid throws DhException instead of being
        /// ignored.
        /// </summary>
        public void Remove(Guid Id)
        {
            int Index = IndexOf(Id);
            if (Index < 0)
            {
                throw new DhException("Guid niet gevonden in DhBasisGuidLijst");
            }
            mList.RemoveAt(Index);
        }


        public void RemoveAt(int Index)
        {
            mList.RemoveAt(Index);
        }


        public void RemoveRange(int Index, int Aantal)
        {
            mList.RemoveRange(Index, Aantal);
        }

        /// <summary>
        /// On an empty list the index is -1, so List&lt;T&gt; throws ArgumentOutOfRangeException.
        /// </summary>
        public virtual void RemoveLast()
        {
            mList.RemoveAt(mList.Count - 1);
        }

        public virtual void Reverse()
        {
            mList.Reverse();
        }

    }
}
