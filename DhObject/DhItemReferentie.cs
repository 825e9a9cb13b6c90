/*
 * Holds two Guids, the ObjectId kept by DhReferentie and its own item Guid, and resolves them
 * through a DhModel into a value, names, candidate items, a path and BOT indexes. Binary and XML
 * data both start with a version number. Version 2 hands the object part to the base class.
 * Version 1 data is read through a temporary DhBasisObject, and only its ObjectId is kept. Copy
 * goes through the copy constructor, which sets the item Guid here and leaves the rest to the base
 * copy constructor.
 */
#region

using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml;
using DhAppDhInfoLos;
using LorsaLin;
using DorviNo;

#endregion

namespace DhObject
{
    /// <summary>
    /// Referentie van een item.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    public class DhItemReferentie : DhReferentie
    {
        #region Private fields

        /// <summary>
        /// Used as the XML element name in XmlWrite, as the name given to the XML version and Guid
        /// readers, and as the label printed by Dump.
        /// </summary>
        private const string mKlasseNaam = "DhObject.DhItemReferentie";
        /// <summary>
        /// Guid of the item inside the object; Guid.Empty means unset, which makes IsLeeg true and
        /// makes GeefWaarde and GeefItemNaam give no result.
        /// </summary>
        private Guid mItemId;

        #endregion

        #region Constructor

        /// <summary>
        /// Starts with an empty item Guid, so the instance is IsLeeg until ItemId is set.
        /// </summary>
        public DhItemReferentie()
        {
            mItemId = Guid.Empty;
        }

        public DhItemReferentie(DhItemReferentie Object)
            : base(Object)
        {
            mItemId = Object.mItemId;
        }

        public DhItemReferentie(Guid ObjectGuid, Guid ItemGuid)
        {
            mItemId = ItemGuid;
            ObjectId = ObjectGuid;
        } // DhItemReferentie

        /// <summary>
        /// Takes the item Guid from the item's own ObjectId and the object Guid from the ObjectId
        /// of its DbObject, so Item and Item.DbObject must not be null.
        /// </summary>
        public DhItemReferentie(DhItem Item)
        {
            mItemId = Item.ObjectId;
            ObjectId = Item.DbObject.ObjectId;
        } // DhItemReferentie
        #endregion

        #region Public overriden Properties

        /// <summary>
        /// One empty Guid is enough: a valid ObjectId with an empty item Guid still counts as
        /// empty.
        /// </summary>
        public override bool IsLeeg => ObjectId == Guid.Empty || mItemId == Guid.Empty;

        public override Guid ItemId
        {
            get => mItemId;
            set => mItemId = value;
        }

        #endregion

        #region Public overriden functions / events

        /// <summary>
        /// Returns false at once only for another DhItemReferentie with a different item Guid;
        /// equal item Guids and other IDhBasisObject types are left to the base comparison.
        /// </summary>
        public override bool Equals(IDhBasisObject obj)
        {
            // ReSharper disable once PossibleInvalidCastException
            if ((obj is DhItemReferentie) && ((obj as DhItemReferentie).mItemId.CompareTo(mItemId) != 0))
            {
                return false;
            }
            return base.Equals(obj);
        } // Equals

        public override IDhBasisObject Copy()
        {
            return new DhItemReferentie(this);
        } // Copy

        /// <summary>
        /// Layout: int32 version 2, then the 16 bytes of the item Guid, then the base class data;
        /// Read expects exactly this order.
        /// </summary>
        public override void Write(BinaryWriter Bestand)
        {
            const int versie = 2;
            Bestand.Write(versie);
            Bestand.Write(mItemId.ToByteArray());
            base.Write(Bestand);
        } // Write

        public override void Read(BinaryReader Bestand)
        {
            // Versions 1 and 2 are accepted; any other number throws DhException before more bytes
            // are read.
            var versie = Bestand.ReadInt32();
            if (versie < 1 || versie > 2)
            {
                throw new DhException("Illegaal versienummer bij lezen van DhItemReferentie");
            }

            // item guid
            if (versie >= 1)
            {
                mItemId = new Guid(Bestand.ReadBytes(16));
            }

            // A version 1 stream holds a DhBasisObject record after the item Guid; it is read in
            // full so the stream position stays correct, and only its ObjectId is taken over.
            if (versie == 1)
            {
                var b = new DhBasisObject();
                b.Read(Bestand);
                ObjectId = b.ObjectId;
                return;
            }

            // Version 2 reads the base data last, mirroring Write.
            base.Read(Bestand);
        } // Read

        public override void Dump()
        {
            Console.Write("Object: ");
            Console.WriteLine(mKlasseNaam);
            Console.Write("Item Id: ");
            Console.WriteLine(mItemId.ToString());
            base.Dump();
        } // Dump

        public override void XmlWrite(XmlNode ParentNode)
        {
            // Unlike the binary format, the base data goes into a child element, and the item Guid
            // goes into the ItemGuid attribute; XmlRead takes the base data from the first child
            // node.
            var el = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
            const int versie = 2;
            DhXml.XmlWriteVersion(el, versie);
            base.XmlWrite(el);
            DhXml.XmlWriteAttribute(el, "ItemGuid", mItemId);
        } // XmlWrite

        public override void XmlRead(XmlNode Node)
        {
            var el = DhXml.XmlGetElement(Node);
            var versie = DhXml.XmlReadVersion(el, 2, mKlasseNaam);
            // Version 1 XML has a DhBasisObject as first child, of which only the ObjectId is
            // kept.
            if (versie == 1)
            {
                var b = new DhBasisObject();
                b.XmlRead(el.ChildNodes[0]);
                ObjectId = b.ObjectId;
            }
            else
            {
                base.XmlRead(el.ChildNodes[0]);
            }

            if (versie >= 1)
            {
                mItemId = DhXml.XmlReadGuid(el, "ItemGuid", mKlasseNaam);
            }
        } // XmlRead

        /// <summary>
        /// Gives a list with at most one index, taken from the AldeRenDictionary type of the
        /// object's Klasse; an object not found in Model or a class without a type gives an empty
        /// list.
        /// </summary>
        internal override List<int> GeefBOTIndexen(DhModel Model, DhDbObject DbObject)
        {
            // haal de klasse op waar de eigenschap vandaan komt
            var ResultIndexen = new List<int>();
            var obj = Model[ObjectId];
            if (obj == null)
            {
                return ResultIndexen; ;
            }
            var ObjType = AldeRenDictionary.ObjectType(obj.Klasse);
            if (ObjType == null)
            {
                return ResultIndexen;
            }

            // zet de index in de lijst (bepaal eerst omschrijvingindex)
            if (ObjType.BOTIndex < 0)
            {
                // A negative BOTIndex falls back to the class index; e.g. BOTIndex -1 with
                // KlasseIndex 7 gives the list [7].
                ResultIndexen.Add(ObjType.KlasseIndex);
            }
            else
            {
                ResultIndexen.Add(ObjType.BOTIndex);
            }
            return ResultIndexen;
        } // BOTIndex

        /// <summary>
        /// Returns the item's Waarde, or its ForfaitaireWaarde when Waarde is null; the item and
        /// its WaardeType are returned through the out parameters.
        /// </summary>
        public override object GeefWaarde(DhModel Model, DhDbObject DbObject, bool DefaultMag,
            bool ForfaitairMag, out eItemWaardeType WaardeType, out DhItem Item)
        {
            // The out values are set before any early return, so an unresolved reference gives
            // DhOnbepaald, a null item and a null result.
            WaardeType = eItemWaardeType.DhOnbepaald;
            Item = null;
            if (mItemId == Guid.Empty)
            {
                return null;
            }
            var item = Model[this];
            if (item == null)
            {
                return null;
            }
            WaardeType = item.WaardeType;
            Item = item;
            var waarde = item.Waarde;
            if (waarde == null)
            {
                waarde = item.ForfaitaireWaarde;
            }
            return waarde;
        }

        public override DhItem GeefItem(DhModel Model, DhDbObject DbObject)
        {
            return Model[this];
        } // GeefItem

        /// <summary>
        /// For an item container the class display name is returned instead of the object's Naam; a
        /// missing object gives DhWaarde.NullString.
        /// </summary>
        public override string GeefObjectNaam(DhModel Model)
        {
            var obj = Model[ObjectId];
            if (obj == null)
            {
                return DhWaarde.NullString;
            }
            if (obj.IsItemContainer)
            {
                return obj.KlasseAfbeeldNaam;
            }
            return obj.Naam;
        } // GeefObjectNaam

        public override string GeefItemNaam(DhModel Model)
        {
            // An unset Guid or an item that cannot be found gives the null string.
            var item = mItemId != Guid.Empty ? Model[this] : null;
            return item != null ? item.Naam : DhWaarde.NullString;
        } // GeefItemNaam
        /// <summary>
        /// Candidates are only the DhItemEigenschap items of the referenced object, in the order of
        /// its Items; without the object the list is empty.
        /// </summary>
        public override DhItemLijst GeefItemKandidaten(DhModel Model, DhDbObject DbObject)
        {
            // haal de klasse op waar de eigenschap vandaan komt
            var ResultLijst = new DhItemLijst();
            var obj = Model[ObjectId];
            if (obj != null)
            {
                // haal alle eigenschappen op van dit object en voeg ze toe aan de kandidaten
                foreach (DhItem item in obj.Items)
                {
                    if (item is DhItemEigenschap)
                    {
                        ResultLijst.Add(item);
                    }
                }
            }
            return ResultLijst;
        } // GeefKandidaten

        /// <summary>
        /// The path holds just the item that Model gives for this reference.
        /// </summary>
        public override DhItemLijst GeefItemPad(DhModel Model, DhDbObject StartObject)
        {
            var Lijst = new DhItemLijst();
            var item = Model[this];
            Lijst.Add(item);
            return Lijst;
        } // GeefPad

        #endregion
    } // DhItemReferentie
} //namespace
