/*
 * Holds a set of DhBasisObject instances in a Hashtable keyed by their ObjectId, so each id occurs
 * at most once and enumeration follows the hash table's order rather than insertion order. Add
 * rejects ids already present, and Remove clears the removed object's Ouder before dropping it.
 * Binary Write stores a version, the count, and for each entry its runtime type name followed by
 * its own Write output, then appends the base id block. Read rebuilds each entry by creating the
 * named type through DhRegistratie and letting it read itself. The XML methods follow the same
 * pattern with an "ArrayElementen" child, and DhBasisEnumerator turns table entries into the
 * stored objects.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections;
using System.Runtime.InteropServices;
using System.Collections.Generic;

namespace LorsaLin
{
    /// <summary>
    /// Basis voor alle verzamelingen van objecten, geindexeerd op hun Guid.
    /// De volgorde van de objecten ligt niet vast.
    /// </summary>
    [GuidAttribute("9CB23F50-006B-4DB1-87C7-D4C735F5359E"), ClassInterfaceAttribute(ClassInterfaceType.None)]
    public class DhBasisObjecten : DhBasisObject, IEnumerable
    {
        /// <summary>
        /// Written as the XML element name, and the name checked when the version is read, whatever
        /// the runtime type.
        /// </summary>
        private static string mKlasseNaam = "DhBasis.DhBasisObjecten";

        /// <summary>
        /// Maps each ObjectId (as a boxed Guid) to the DhBasisObject stored under it.
        /// </summary>
        private Hashtable mHashTabel;

        /// <summary>
        /// Default constructor, geen objecten
        /// </summary>
        public DhBasisObjecten()
        {
            mHashTabel = new Hashtable();
        }


        /// <summary>
        /// Copy constructor
        /// </summary>
        /// <param name="Object"></param>
        public DhBasisObjecten(DhBasisObjecten Object)
        {
            // Each entry is copied through its own Copy and stored under the copy's ObjectId. For
            // copies made by DhBasisObject's copy constructor that id is newly generated, so the
            // keys differ from the source's.
            mHashTabel = new Hashtable();
            foreach (DhBasisObject Obj in Object)
            {
                this.Add((DhBasisObject)Obj.Copy());
            }
        }

        /// <summary>
        /// Is een object hetzelfde als een ander
        /// </summary>
        /// <param name="PA"></param>
        public override bool Equals(IDhBasisObject PA)
        {
            // Requires the same count, the same set of ids, and Equals per id. The container's own
            // ObjectId is not compared here.
            if (PA is DhBasisObjecten)
            {
                DhBasisObjecten Object = PA as DhBasisObjecten;
                if (this.Count != Object.Count)
                {
                    return false;
                }
                if (!EqualGuids(Object))
                {
                    return false;
                }
                if (!EqualObjects(Object))
                {
                    return false;
                }
                return true;
            }
            return base.Equals(PA);
        }

        /// <summary>
        /// Maak een kopie van een object
        /// </summary>
        public override IDhBasisObject Copy()
        {
            return new DhBasisObjecten(this);
        }

        public override bool ContextEquals(IDhBasisObject Obj)
        {
            // Returns true for any argument; collection entries take no part in context
            // comparison.
            return true;
        }

        public override IDhBasisObject ContextCopy()
        {
            // Creates an empty instance of the runtime type, so entries are not copied. ObjectId
            // is set before Ouder because the ObjectId setter throws once Ouder is non-null.
            DhBasisObjecten Result = DhRegistratie.Maak(this.GetType().FullName) as DhBasisObjecten;
            Result.ObjectId = ObjectId;
            Result.Ouder = Ouder;
            return Result;
        }

        public override void ContextReplace(IDhBasisObject Obj)
        {
            DhBasisObjecten Object = Obj as DhBasisObjecten;
            // Only identity is taken over and entries are kept; if this object already has an
            // Ouder, the ObjectId setter throws.
            ObjectId = Object.ObjectId;
            Ouder = Object.Ouder;
        }
        /// <summary>
        /// Schrijf een object
        /// </summary>
        /// <param name="Bestand"></param>
        public override void Write(BinaryWriter Bestand)
        {
            int Versie = 1;
            Bestand.Write(Versie);
            // The count is written first so Read knows how many type-name and object pairs follow;
            // the base id block comes after all entries.
            Bestand.Write(Count);
            foreach (DictionaryEntry Entry in mHashTabel)
            {
                DhBasisObject Object = (DhBasisObject)Entry.Value;
                string Type = Object.GetType().FullName;
                Bestand.Write(Type);
                Object.Write(Bestand);
            }
            base.Write(Bestand);
        }

        /// <summary>
        /// Lees een object
        /// </summary>
        /// <param name="Bestand"></param>
        public override void Read(BinaryReader Bestand)
        {
            int Versie = Bestand.ReadInt32();
            if (Versie < 1 || Versie > 1)
            {
                throw new DhException("Versienummer bij lezen van DhBasisObjecten onjuist");
            }
            if (Versie >= 1)
            {
                // Clearing makes Read replace the contents. The base.Read call below sits outside
                // this block and reads the trailing id block that Write appends last.
                Clear();
                int Aantal = Bestand.ReadInt32();
                for (int i = 0; i < Aantal; i++)
                {
                    // The full type name written by Write must be known to DhRegistratie so the
                    // right subclass can be created before it reads its own data.
                    DhBasisObject Object = (DhBasisObject)DhRegistratie.Maak(Bestand.ReadString());
                    Object.Read(Bestand);
                    // A stream holding the same id twice makes Add throw DhException partway
                    // through, and the entries read before that stay in the table.
                    Add(Object);
                }
            }
            base.Read(Bestand);
        }

        /// <summary>
        /// Geef object op het scherm
        /// </summary>
        public override void Dump()
        {
            Console.Write("Object: ");
            Console.WriteLine(mKlasseNaam);
            Console.Write("Aantal: ");
            Console.WriteLine(this.Count);
            // The printed index is only the position in hash-table order, not a stable key.
            int i = 0;
            foreach (DictionaryEntry Entry in mHashTabel)
            {
                DhBasisObject Object = (DhBasisObject)Entry.Value;
                Console.Write(i);
                Console.Write(": ");
                Object.Dump();
                i++;
            }
            base.Dump();
        }

        /// <summary>
        /// Schrijf xml weg
        /// </summary>
        /// <param name="ParentNode"></param>
        public override void XmlWrite(XmlNode ParentNode)
        {
            XmlElement mainNode = DhXml.XmlCreateElement(ParentNode, DhBasisObjecten.mKlasseNaam);
            DhXml.XmlWriteVersion(mainNode, 1);
            // The base id element becomes child 0 and "ArrayElementen" child 1; XmlRead depends on
            // exactly these positions.
            base.XmlWrite(mainNode);
            XmlElement Node = DhXml.XmlCreateElement(mainNode, "ArrayElementen");
            foreach (object O in this)
            {
                (O as DhBasisObject).XmlWrite(Node);
            }
        }

        /// <summary>
        /// Lees instantie vanuit een XML node
        /// </summary>
        /// <param name="Node"></param>
        public override void XmlRead(XmlNode Node)
        {
            XmlElement Element = DhXml.XmlGetElement(Node);
            if (DhXml.XmlReadVersion(Element, 1, DhBasisObjecten.mKlasseNaam) >= 1)
            {
                base.XmlRead(Element.ChildNodes[0]);
                this.Clear();
                XmlNode ObjectsNode = DhXml.XmlGetElement(Element, 1, "ArrayElementen", DhBasisObjecten.mKlasseNaam);
                for (int Key = 0; Key < ObjectsNode.ChildNodes.Count; Key++)
                {
                    XmlNode KindNode = ObjectsNode.ChildNodes[Key];
                    string Klassenaam = DhXml.XmlGetClassName(KindNode);
                    // Elements named DhObject.DhMateriaalRoepNaam are created as
                    // DhObject.DhMateriaalKenmerk instead.
                    if (Klassenaam == "DhObject.DhMateriaalRoepNaam") Klassenaam = "DhObject.DhMateriaalKenmerk";
                    DhBasisObject Object = DhRegistratie.Maak(Klassenaam) as DhBasisObject;
                    Object.XmlRead(KindNode);
                    Add(Object);
                }
            }
        }

        /// <summary>
        /// Adds the other collection's objects by reference, so both collections then share those
        /// instances. Ids already present are skipped and the existing entries are not replaced.
        /// </summary>
        public void Merge(DhBasisObjecten Objecten)
        {
            foreach (DictionaryEntry Entry in Objecten.mHashTabel)
            {
                DhBasisObject Object = (DhBasisObject)Entry.Value;
                if (!Contains(Object.ObjectId))
                {
                    Add(Object);
                }
            }
        }

        public System.Collections.IEnumerator GetEnumerator()
        {
            return new DhBasisEnumerator(mHashTabel);
        }

		public virtual void Clear()
        {
            mHashTabel.Clear();
        }

        /// <summary>
        /// Het aantal items
        /// </summary>
        public int Count
        {
            get { return mHashTabel.Count; }
        }

        /// <summary>
        /// Get returns null for an unknown id, because Hashtable yields null for a missing key. Set
        /// only replaces an existing entry and cannot add one; the value's ObjectId is not checked
        /// against objid.
        /// </summary>
        public DhBasisObject this[Guid objid]
        {
            get { return mHashTabel[objid] as DhBasisObject; }
            set
            {
                if (!mHashTabel.ContainsKey(objid))
                {
                    throw new DhException("Guid bestaat nog niet in DhBasisObject");
                }
                mHashTabel[objid] = value;
            }
        }

        protected DhBasisObject Add(Guid guid)
        {
            // Stores a plain DhBasisObject carrying the given id, not an instance of a subclass.
            DhBasisObject Object = new DhBasisObject(guid);
            Add(Object);
            return Object;
        }

        protected void Add(DhBasisObject obj)
        {
            // The duplicate check turns Hashtable's ArgumentException into a DhException.
            if (this.Contains(obj.ObjectId))
            {
                throw new DhException("Guid bestaat al in DhBasisObject");
            }
            mHashTabel.Add(obj.ObjectId, obj);
        }

        /// <summary>
        /// Stops at the first duplicate id, and the objects added before it stay.
        /// </summary>
        protected void AddRange(DhBasisObjecten objs)
        {
            foreach (DhBasisObject Object in objs)
            {
                this.Add(Object);
            }
        }

        public virtual void Remove(DhBasisObject Object)
        {
            Remove(Object.ObjectId);
        }

        public virtual void Remove(Guid objid)
        {
            if (!Contains(objid))
            {
                throw new DhException("Guid bestaat niet in DhBasisObject");
            }
            // Ouder is cleared before the entry is dropped, so the object can have its ObjectId
            // changed again afterwards.
            this[objid].Ouder = null;
            mHashTabel.Remove(objid);
        }

        public bool Contains(Guid objid)
        {
            return mHashTabel.Contains(objid);
        }

        public bool Contains(DhBasisObject Object)
        {
            return Contains(Object.ObjectId);
        }

        /// <summary>
        /// Controleer of twee lijsten dezelfde guids heeft
        /// </summary>
        /// <param name="Andere"></param>
        protected bool EqualGuids(DhBasisObjecten Andere)
        {
            // Since keys are unique, equal counts plus every own id being present in Andere means
            // both hold exactly the same set of ids.
            if (Andere.Count != this.Count)
            {
                return false;
            }
            foreach (DictionaryEntry Entry in mHashTabel)
            {
                DhBasisObject Object = (DhBasisObject)Entry.Value;
                if (!Andere.Contains(Object.ObjectId))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Controleer of twee lijsten dezelfde objecten heeft
        /// </summary>
        /// <param name="Andere"></param>
        private bool EqualObjects(DhBasisObjecten Andere)
        {
            // Called from Equals only after EqualGuids has succeeded, so each Andere lookup finds
            // an entry. Each pair is compared with the stored object's own Equals override.
            if (Andere.Count != this.Count)
            {
                return false;
            }
            foreach (DictionaryEntry Entry in mHashTabel)
            {
                DhBasisObject Object = (DhBasisObject)Entry.Value;
                if (!Andere[Object.ObjectId].Equals(Object))
                {
                    return false;
                }
            }
            return true;
        }
    }

    /// <summary>
    /// Adapts the Hashtable enumerator so a foreach over DhBasisObjecten yields the stored objects
    /// instead of DictionaryEntry pairs.
    /// </summary>
    class DhBasisEnumerator : IEnumerator
    {
        IEnumerator mEnum;

        public DhBasisEnumerator(Hashtable Tabel)
        {
            mEnum = Tabel.GetEnumerator();
        }

        public object Current
        {
            get
            {
                // A value that is not a DhBasisObject comes out as null through the "as" cast.
                return ((DictionaryEntry)mEnum.Current).Value as DhBasisObject;
            }
        }

        public bool MoveNext()
        {
            return mEnum.MoveNext();
        }

        public void Reset()
        {
            mEnum.Reset();
        }
    }
}
