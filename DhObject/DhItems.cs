/*
 * Holds a collection of DhItem objects and keeps each item's Ouder pointing at the collection.
 * Add, AddRange, Remove and Clear first check whether the collection's own Ouder is a DhDbObject.
 * If it is, the change goes through that object's VoegItemToe or VerwijderItem. Otherwise it goes
 * straight to the base collection through AddOnly, base AddRange or RemoveOnly. After copying,
 * binary reading, XML reading and AddRange without a DhDbObject owner, ZetItemOuder points every
 * item's Ouder at this collection again.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml;
using DhAppDhInfoLos;
using LorsaLin;
using DorviNo;

namespace DhObject
{
    [ClassInterface(ClassInterfaceType.None)]
    public class DhItems : DhBasisObjecten
    {
        #region Private Fields

        private const string mKlasseNaam = "DhObject.DhItems";

        #endregion

        #region Constructor

        public DhItems()
        {
        }

        public DhItems(DhItems Object)
            : base(Object)
        {
            // After the base copy constructor, each contained item gets this collection as Ouder.
            ZetItemOuder();
        }

        #endregion

        #region Serialisatie

        public override void Write(BinaryWriter Bestand)
        {
            // Writes an int32 version 1 before the base data; Read rejects any other number.
            const int versie = 1;
            Bestand.Write(versie);
            base.Write(Bestand);
        } // Write

        public override void Read(BinaryReader Bestand)
        {
            var versie = Bestand.ReadInt32();
            if (versie < 1 || versie > 1)
            {
                throw new DhException("Illegaal versienummer bij lezen van DhItems");
            }
            if (versie >= 1)
            {
                base.Read(Bestand);
                // Items filled in by the base Read get their Ouder set only after reading ends.
                ZetItemOuder();
            }
        } // Read
        #endregion

        #region Public Properties

        // Element uit lijst halen met behulp van id.

        public DhItem this[Guid Id] => base[Id] as DhItem;

        // Element uit lijst halen met behulp van naam.

        public DhItem this[string Naam]
        {
            get
            {
                // Linear search that ignores case; with duplicate names the first match wins, and
                // no match gives null.
                foreach (DhItem item in this)
                {
                    if (string.Compare(item.Naam, Naam, true) == 0)
                    {
                        return item;
                    }
                }
                return null;
            }
        }
        #endregion


        #region Public Overriden Functions

        // Object aan de lijst toevoegen

        public void Add(DhItem obj)
        {
            // With a DhDbObject owner the item goes through VoegItemToe; otherwise AddOnly sets
            // its Ouder and adds it directly.
            var relatieObj = Ouder as DhDbObject;
            if (relatieObj == null)
            {
                AddOnly(obj);
            }
            else
            {
                relatieObj.VoegItemToe(obj);
            }
        } // Add

        /// <summary>
        /// Without a database owner the items are added as a batch. Their parent is then reset
        /// to this collection.
        /// </summary>
        public void AddRange(DhItems objs)
        {
            var relatieObj = Ouder as DhDbObject;
            if (relatieObj == null)
            {
                base.AddRange(objs);
                ZetItemOuder();
            }
            else
            {
                foreach (DhItem item in objs)
                {
                    relatieObj.VoegItemToe(item);
                }
            }
        } // AddRange

        internal void AddOnly(DhItem Item)
        {
            // Ouder is set before the item enters the base collection.
            Item.Ouder = this;
            base.Add(Item);
        } // AddOnly

        // Element uit lijst halen met behulp van Id

        public override void Remove(Guid ObjectId)
        {
            // The item is looked up first because the owner's VerwijderItem takes the item, not
            // its Guid.
            var item = this[ObjectId];
            var relatieObj = Ouder as DhDbObject;
            if (relatieObj == null)
            {
                RemoveOnly(ObjectId);
            }
            else
            {
                relatieObj.VerwijderItem(item);
            }
        } // Remove

        internal void RemoveOnly(Guid ObjectId)
        {
            // Removes from the base collection only, without going through a DhDbObject owner.
            base.Remove(ObjectId);
        } // RemoveOnly

        // Alle elementen uit lijst verwijderen.

        public override void Clear()
        {
            // via database object iedere item verwijderen zodat goed
            // gewist wordt en events normaal worden afgehandeld
            var obj = Ouder as DhDbObject;
            // Iterates over a snapshot because each removal changes this collection; with a
            // DhDbObject owner every item goes through VerwijderItem one by one.
            var lijst = MaakLijst();
            for (var cnt = 0; cnt < lijst.Count; cnt++)
            {
                if (obj == null)
                {
                    RemoveOnly(lijst[cnt].ObjectId);
                }
                else
                {
                    obj.VerwijderItem(lijst[cnt]);
                }
            }
        } // Clear

        public override void XmlWrite(XmlNode ParentNode)
        {
            // Writes version 1 and then the base data inside the element; XmlRead reads the first
            // child and then resets each item's Ouder.
            var el = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
            const int versie = 1;
            DhXml.XmlWriteVersion(el, versie);
            base.XmlWrite(el);
        } // XmlWrite

        public override void XmlRead(XmlNode Node)
        {
            XmlElement el = DhXml.XmlGetElement(Node);
            if (DhXml.XmlReadVersion(el, 1, mKlasseNaam) >= 1)
            {
                base.XmlRead(el.ChildNodes[0]);
                ZetItemOuder();
            }
        } // XmlRead
        #endregion

        #region Public Functions

        public DhItemLijst MaakLijst()
        {
            // Copies the current items into a new DhItemLijst in enumeration order, so later
            // additions to or removals from this collection leave the list as it is.
            var list = new DhItemLijst();
            foreach (DhItem item in this)
            {
                list.Add(item);
            }
            return list;
        }

        #endregion


        #region Private Functions

        // Zet de ouder van alle elementen naar dit Item.

        private void ZetItemOuder()
        {
            foreach (DhItem item in this)
            {
                // Covers items added by the base copy, reading or AddRange, which do not go
                // through AddOnly.
                item.Ouder = this;
            }
        } // ZetItemOuder

        #endregion
    } // DhItems
} // namespace
