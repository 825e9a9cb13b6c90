using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.IO;
using System.Runtime.InteropServices;

using LorsaLin;
using TorleVel;
using DorviNo;

namespace DhObject
{
    // -----------------------------------------------------------------
    /// <summary>
    /// Een DhItemGroepLijst is een lijst met DhItemLijsten als elementen.
    /// </summary>
    /// <include file='UitlegbareCode.XML' path='UitlegbareCode/DhItemGroepLijstClass/*'/>
    // -----------------------------------------------------------------
    #region DhItemGroepLijst

    [ClassInterface(ClassInterfaceType.None)]
    public class DhItemGroepLijst : DhBasisObjectenLijst
    {
        private const string mKlasseNaam = "DhObject.DhItemGroepLijst";

		// -------------------------------------------------------------
        #region Constructoren

        /// <summary>
        /// Het standaard constructor voor een DhItemGroepLijst.
        /// De Lijst wordt geïnitialiseerd met lengte 0.
        /// </summary>
        /// <include file='UitlegbareCode.XML' path='UitlegbareCode/DhItemGroepLijstClass/DhItemGroepLijstConstructor/*'/>
        public DhItemGroepLijst()
        {
        }

        /// <summary>
        /// Het copy constructor voor een DhItemGroepLijst
        /// </summary>
        /// <param name="Objecten">
        /// De DhItemGroepLijst die gekopieerd moet worden.
        /// </param>
        /// <include file='UitlegbareCode.XML' path='UitlegbareCode/DhItemGroepLijstClass/DhItemGroepLijstCopyConstructor/*'/>
        public DhItemGroepLijst(DhItemGroepLijst Objecten) : base(Objecten)
        {
        }

        /// <summary>
        /// Het constructor voor een DhItemGroepLijst
        /// </summary>
        /// <param name="Aantal">
        /// Het verwachte aantal regels.
        /// </param>
        /// <include file='UitlegbareCode.XML' path='UitlegbareCode/DhItemGroepLijstClass/DhItemGroepLijstAantalConstructor/*'/>
        public DhItemGroepLijst(int Aantal)
        {
        }

        /// <summary>
        /// Het constructor voor een DhItemGroepLijst
        /// </summary>
        /// <param name="ItemLijst">
        /// Een lijst met alle beschikbare DhItems
        /// </param>
        /// <include file='UitlegbareCode.XML' path='UitlegbareCode/DhItemGroepLijstClass/DhItemGroepLijstItemLijstConstructor/*'/>
        public DhItemGroepLijst(DhItemLijst ItemLijst)
        {
            // Groups the items by ObjectId and keeps the order of first appearance. IndexOf finds
            // a group through the group's ObjectId, which MaakItemGroep set from the first item.
            // Example: items with ids A, B, A give two groups, [A, A] and [B].
            for (int i = 0; i < ItemLijst.Count; i++)
            {
                DhItem Item = ItemLijst[i];
                // This lookup depends on every group's ObjectId being equal to the ObjectId of its
                // items. MaakItemGroep and the Add override keep that true.
                int GroepIndex = IndexOf(Item.ObjectId);
                if (GroepIndex < 0)
                {
                    DhItemLijst Groep = MaakItemGroep(Item);
                    Add(Groep);
                }
                else
                {
                    // The item joins a group that already exists. The group's ObjectId was set
                    // from its first item and does not change.
                    this[GroepIndex].Add(Item);
                }
            }
        }

        /// <summary>
        /// Het constructor voor een DhItemGroepLijst. Er worden alleen Items
        /// met een bepaalde DhDbKlasse in de lijst opgenomen.
        /// </summary>
        /// <param name="ItemLijst">
        /// Een lijst met alle beschikbare DhItems
        /// </param>
        /// <include file='UitlegbareCode.XML' path='UitlegbareCode/DhItemGroepLijstClass/DhItemGroepLijstItemLijstKlConstructor/*'/>
        public DhItemGroepLijst(DhItemLijst ItemLijst, DhDbKlasseEnum KlasseEnum)
        {
            for (int i = 0; i < ItemLijst.Count; i++)
            {
                DhItem Item = ItemLijst[i];

                // Only items whose DbObject has the given class are grouped. Other items are
                // skipped and get no group at all.
                if (Item.DbObject.Klasse == KlasseEnum)
                {
                    // The grouping is the same as in the constructor without a class filter,
                    // applied only to the items that pass the filter.
                    int GroepIndex = IndexOf(Item.ObjectId);
                    if (GroepIndex < 0)
                    {
                        DhItemLijst Groep = MaakItemGroep(Item);
                        Add(Groep);
                    }
                    else
                    {
                        this[GroepIndex].Add(Item);
                    }
                }
            }
        }

        /// <summary>
        /// Het constructor voor een DhItemGroepLijst
        /// </summary>
        /// <param name="Items">
        /// De Items waarvoor een groep aangemaakt moet worden
        /// </param>
        /// <include file='UitlegbareCode.XML' path='UitlegbareCode/DhItemGroepLijstClass/DhItemGroepLijstItemsConstructor/*'/>
        public DhItemGroepLijst(DhItems Items)
        {
            // Unlike the DhItemLijst constructors, this one does not merge items. Every item gets
            // its own group, even when two items share an ObjectId.
            foreach (DhItem Item in Items)
            {
                DhItemLijst Groep = MaakItemGroep(Item);
                Add(Groep);
            }
        }

        #endregion

		// -------------------------------------------------------------
        #region Static members

        /// <summary>
        /// Maakt een DhItemGroep aan met een Item als enige parent, en
        /// geeft deze terug als resultaat
        /// </summary>
        /// <param name="Item">
        /// De Item die de parent wordt van de DhItemGroep
        /// </param>
        /// <returns>
        /// De DhItemGroep die is aangemaakt met Item als parent
        /// </returns>
        /// <include file='UitlegbareCode.XML' path='UitlegbareCode/DhItemGroepLijstClass/MaakItemGroep/*'/>
        public static DhItemLijst MaakItemGroep(DhItem Item)
        {
            // The group takes its ObjectId from its single item. The ObjectId lookups in the
            // constructors above depend on this.
            DhItemLijst Groep = new DhItemLijst();
            Groep.Add(Item);
            Groep.ObjectId = Item.ObjectId;
            return Groep;
        }

        #endregion

		// -------------------------------------------------------------
        #region Methodes voor algemeen gebruik

        /// <summary>
        /// Twee DhItemGroepLijsten zijn gelijk als ze dezelfde DhItemLijsten bevatten
        /// </summary>
        /// <param name="PA">
        /// De DhItemGroepLijst waarmee deze vergeleken moet worden
        /// </param>
        /// <returns>
        /// True als ze gelijk zijn, anders false.
        /// </returns>
        /// <include file='UitlegbareCode.XML' path='UitlegbareCode/DhItemGroepLijstClass/Equals/*'/>
        public override bool Equals(IDhBasisObject PA)
        {
            return base.Equals(PA);
        }

        /// <summary>
        /// Maakt een kopie van de DhItemGroepLijst
        /// </summary>
        /// <returns>
        /// Een kopie van de DhItemGroepLijst
        /// </returns>
        /// <include file='UitlegbareCode.XML' path='UitlegbareCode/DhItemGroepLijstClass/Copy/*'/>
        public override IDhBasisObject Copy()
        {
            return new DhItemGroepLijst(this);
        }

        /// <summary>
        /// Schrijft de DhItemGroepLijst naar de 'binary stream' Bestand.
        /// </summary>
        /// <include file='UitlegbareCode.XML' path='UitlegbareCode/DhItemGroepLijstClass/Write/*'/>
        public override void Write(BinaryWriter Bestand)
        {
            // The version number comes before the base data. Read accepts only version 1, so
            // raising this number also means changing the check in Read.
            int v = 1;
            Bestand.Write(v);
            base.Write(Bestand);
        }

        /// <summary>
        /// Laadt de DhItemGroepLijst vanuit de 'binary stream' Bestand.
        /// </summary>
        /// <include file='UitlegbareCode.XML' path='UitlegbareCode/DhItemGroepLijstClass/Read/*'/>
        public override void Read(BinaryReader Bestand)
        {
            int v = Bestand.ReadInt32();
            // Only version 1 is accepted. Any other number throws an exception before any base
            // data is read.
            if (v < 1 || v > 1)
            {
                throw new DhException("Versienummer bij lezen van DhItemGroepLijst onjuist");
            }
            if (v >= 1)
            {
                base.Read(Bestand);
            }
        }

        /// <summary>
        /// Schrijft alle data van de DhItemGroepLijst naar de standaard
        /// uitvoer, voor debug doeleinden.
        /// </summary>
        /// <include file='UitlegbareCode.XML' path='UitlegbareCode/DhItemGroepLijstClass/Dump/*'/>
        public override void Dump()
        {
            Console.Write("Object: ");
            Console.WriteLine(mKlasseNaam);
            base.Dump();
        }

        /// <summary>
        /// Test of twee DhItemGroepLijst objecten gelijk zijn in de context van Itemvariatie
        /// </summary>
        /// <param name="Obj">
        /// Het DhItemGroepLijst object waarmee deze vergeleken moet worden
        /// </param>
        /// <returns>
        /// True als de objecten gelijk zijn, anders false.
        /// </returns>
        /// <include file='UitlegbareCode.XML' path='UitlegbareCode/DhItemGroepLijstClass/ContextEquals/*'/>
        public override bool ContextEquals(IDhBasisObject Obj)
        {
            // Comparing with an object of another type throws an exception instead of returning
            // false.
            if (!(Obj is DhItemGroepLijst))
            {
                throw new DhException("Illegale aanroep van DhItemGroepLijst.ContextEquals");
            }
            DhItemGroepLijst V = Obj as DhItemGroepLijst;
            // Groups are compared in pairs by position. The same groups in a different order are
            // not equal.
            if (V.Count != Count)
            {
                return false;
            }
            for (int i = 0; i < V.Count; i++)
            {
                if (!this[i].ContextEquals(V[i]))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Maakt een kopie van de DhItemGroepLijst in de context van Itemvariatie
        /// </summary>
        /// <returns>
        /// Een kopie van de DhItemGroepLijst
        /// </returns>
        /// <include file='UitlegbareCode.XML' path='UitlegbareCode/DhItemGroepLijstClass/ContextCopy/*'/>
        public override IDhBasisObject ContextCopy()
        {
            // The list is filled by calling Add with the result of ContextCopy, converted with "as
            // DhItemLijst".
            DhItemGroepLijst V = new DhItemGroepLijst(Count);
            for (int i = 0; i < Count; i++)
            {
                V.Add(this[i].ContextCopy() as DhItemLijst);
            }
            return V;
        }

        /// <summary>
        /// Vervangt de data in deze DhItemGroepLijst met data vanuit een gelijk soort DhItemGroepLijst in de context van Itemvariatie
        /// </summary>
        /// <param name="Obj">
        /// De DhItemGroepLijst waarvan de data gebruikt wordt als vervanging
        /// </param>
        /// <include file='UitlegbareCode.XML' path='UitlegbareCode/DhItemGroepLijstClass/ContextReplace/*'/>
        public override void ContextReplace(IDhBasisObject Obj)
        {
            if (!(Obj is DhItemGroepLijst))
            {
                throw new DhException("Illegale aanroep van DhItemGroepLijst.ContextReplace");
            }
            DhItemGroepLijst V = Obj as DhItemGroepLijst;
            // Goes through this list's Count, so V must have at least as many groups as this list.
            // The groups are matched by position.
            for (int i = 0; i < Count; i++)
            {
                this[i].ContextReplace(V[i]);
            }
        }

        /// <summary>
        /// Schrijft de lijst met DhItemGroepLijst objecten naar een XmlNode.
        /// </summary>
        /// <include file='UitlegbareCode.XML' path='UitlegbareCode/DhItemGroepLijstClass/XmlWrite/*'/>
        public override void XmlWrite(XmlNode ParentNode)
        {
            XmlElement Node = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
            DhXml.XmlWriteVersion(Node, 1);
            base.XmlWrite(Node);
        }

        /// <summary>
        /// Leest de lijst met DhItemGroepLijst objecten van een XmlNode.
        /// </summary>
        /// <include file='UitlegbareCode.XML' path='UitlegbareCode/DhItemGroepLijstClass/XmlRead/*'/>
        public override void XmlRead(XmlNode Node)
        {
            XmlElement El = DhXml.XmlGetElement(Node);
            // The base list is read from the first child node, which is where XmlWrite puts it.
            int v = DhXml.XmlReadVersion(El, 1, mKlasseNaam);
            if (v >= 1)
            {
                base.XmlRead(El.ChildNodes[0]);
            }
        }

        #endregion

		// -------------------------------------------------------------
        #region Metadata

        #endregion

		// -------------------------------------------------------------
        #region Public properties

        /// <include file='UitlegbareCode.XML' path='UitlegbareCode/DhItemGroepLijstClass/Indexer/*'/>
        public new DhItemLijst this[int Index]
        {
            get { return base[Index] as DhItemLijst; }
            set
            {
                // De eerste Item in de lijst bepaald de ObjectId
                if (value != null && value.Count > 0)
                {
                    value.ObjectId = value[0].ObjectId;
                }
                base[Index] = value;
            }
        }

        /// <include file='UitlegbareCode.XML' path='UitlegbareCode/DhItemGroepLijstClass/IndexerObjectId/*'/>
        public new DhItemLijst this[Guid ObjectId]
        {
            get { return base[ObjectId] as DhItemLijst; }
            set
            {
                // When a list is stored under a Guid key, the list gets that key as its ObjectId,
                // even if its items have another id. A null value is passed to the base as it is.
                if (value != null)
                {
                    value.ObjectId = ObjectId;
                }
                base[ObjectId] = value;
            }
        }

        ///<include file='UitlegbareCode.XML' path='UitlegbareCode/DhItemGroepLijstClass/Last/*'/>
        public new DhItemLijst Last
        {
            // On an empty list, Count - 1 is -1, so both the getter and the setter need at least
            // one group. The setter goes through the indexer and therefore also sets the ObjectId.
            get { return this[Count - 1]; }
            set { this[Count - 1] = value; }
        }

        #endregion

		// -------------------------------------------------------------
        #region Methodes voor specifiek gebruik

        /// <summary>
        /// Hanteert toevoegen van een DhItemGroepLijst aan de bestaande DhItemGroepLijst.
        /// </summary>
        /// <param name="Object">
        /// De toe te voegen DhItemGroepLijst
        /// </param>
        /// <returns>
        /// De index van de toegevoegde DhItemGroepLijst.
        /// </returns>
        /// <include file='UitlegbareCode.XML' path='UitlegbareCode/DhItemGroepLijstClass/Add/*'/>
        public new int Add(DhItemLijst Object)
        {
            // De eerste Item in de lijst bepaald de ObjectId
            if (Object != null && Object.Count > 0)
            {
                Object.ObjectId = Object[0].ObjectId;
            }
            return base.Add(Object);
        }

        /// <summary>
        /// Voegt de DhItemGroepLijsten uit de lijst Objecten toe aan de
        /// bestaande DhItemGroepLijsten.
        /// </summary>
        /// <param name="Objecten">
        /// De toe te voegen DhItemGroepLijsten
        /// </param>
        /// <include file='UitlegbareCode.XML' path='UitlegbareCode/DhItemGroepLijstClass/AddRange/*'/>
        public new void AddRange(DhItemGroepLijst Objecten)
        {
            // Adds the groups one by one through Add instead of through the base range method, so
            // each group's ObjectId is set from its first item.
            for (int i = 0; i < Objecten.Count; i++)
            {
                Add(Objecten[i]);
            }
        }

        /// <summary>
        /// Voegt een deel van de DhItemGroepLijsten uit de DhItemGroepLijst Objecten toe aan de
        /// bestaande DhItemGroepLijsten.
        /// </summary>
        /// <param name="Objecten">
        /// De toe te voegen DhItemGroepLijsten
        /// </param>
        /// <param name="StartIndex">
        /// Het Index vanwaar de toe te voegen DhItemGroepLijsten gekopieerd moeten worden.
        /// </param>
        /// <param name="Aantal">
        /// Het aantal toe te voegen DhItemGroepLijsten
        /// </param>
        /// <include file='UitlegbareCode.XML' path='UitlegbareCode/DhItemGroepLijstClass/AddRangeStartAantal/*'/>
        public new void AddRange(DhItemGroepLijst Objecten, int StartIndex, int Aantal)
        {
            // Requires StartIndex + Aantal <= Objecten.Count. Each group goes through Add, so its
            // ObjectId is set.
            for (int i = 0; i < Aantal; i++)
            {
                Add(Objecten[StartIndex + i]);
            }
        }

        ///<include file='UitlegbareCode.XML' path='UitlegbareCode/DhItemGroepLijstClass/Insert/*'/>
        public new void Insert(int Index, DhItemLijst Object)
        {
            // De eerste Item in de lijst bepaald de ObjectId
            if (Object != null && Object.Count > 0)
            {
                Object.ObjectId = Object[0].ObjectId;
            }
            base.Insert(Index, Object);
        }

        /// <include file='UitlegbareCode.XML' path='UitlegbareCode/DhItemGroepLijstClass/InsertRange/*'/>
        public new void InsertRange(int Index, DhItemGroepLijst Objecten, int StartIndex, int Aantal)
        {
            // Items are inserted at Index, Index+1 and so on, so they keep their order from the
            // source. Example: Index 2, StartIndex 0, Aantal 3 puts Objecten[0..2] at positions
            // 2..4.
            for (int i = 0; i < Aantal; i++)
            {
                Insert(Index + i, Objecten[StartIndex + i]);
            }
        }

        #endregion
    }

    #endregion

    // -----------------------------------------------------------------
    /// <summary>
    /// Een DhGebruikteDOTOpbouwReferentie bepaalt hoe een waarde van een opbouwdeel object te bepalen is.
    /// Het object is 1 of meerdee opbouwdelen, het item bepaald de getalscombi met de waarde die ui de
    /// opbouwdelen voor dit object bepaald moet worden.
    /// </summary>
    /// <include file='UitlegbareCode.XML' path='UitlegbareCode/DhGebruikteDOTOpbouwReferentieClass/*'/>
    // -----------------------------------------------------------------
    #region DhGebruikteDOTOpbouwReferentieClass
    [ClassInterface(ClassInterfaceType.None)]
    public class DhGebruikteDOTOpbouwReferentie : DhRelatieReferentie
    {
        private const string mKlasseNaam = "DhObject.DhGebruikteDOTOpbouwReferentie";

        /// <summary>
        /// Het OpbouwItem object
        /// </summary>
        private Guid mItemId;

		// -------------------------------------------------------------
        #region Constructoren

        /// <summary>
        /// Het standaard constructor voor een DhGebruikteDOTOpbouwReferentie.
        /// </summary>
        /// <include file='UitlegbareCode.XML' path='UitlegbareCode/DhGebruikteDOTOpbouwReferentieClass/DhGebruikteDOTOpbouwReferentieConstructor/*'/>
        public DhGebruikteDOTOpbouwReferentie()
        {
            mItemId = Guid.Empty;
        }

        /// <summary>
        /// Het copy constructor voor een DhGebruikteDOTOpbouwReferentie. De object wordt
        /// met data gevuld vanuit de parameter Object.
        /// </summary>
        /// <param name="Object">
        /// De te kopieren DhGebruikteDOTOpbouwReferentie.
        /// </param>
        /// <include file='UitlegbareCode.XML' path='UitlegbareCode/DhGebruikteDOTOpbouwReferentieClass/DhGebruikteDOTOpbouwReferentieCopyConstructor/*'/>
        public DhGebruikteDOTOpbouwReferentie(DhGebruikteDOTOpbouwReferentie Object)
            : base(Object)
        {
            mItemId = Object.mItemId;
        }

        /// <summary>
        /// Het constructor voor een DhGebruikteDOTOpbouwReferentie. De object
        /// ontstaat met behulp van de parameters ObjectGuid en ItemGuid.
        /// </summary>
        /// <param name="ObjectGuid">
        /// Het DhDbObjectGuid van het DhDbObject die
        /// de verwijzing mogelijk maakt.
        /// </param>
        /// <param name="ItemGuid">
        /// Het ItemGuid van de verwijzing
        /// </param>
        /// <include file='UitlegbareCode.XML' path='UitlegbareCode/DhGebruikteDOTOpbouwReferentieClass/DhGebruikteDOTOpbouwReferentieIntConstructor/*'/>
        public DhGebruikteDOTOpbouwReferentie(Guid ObjectGuid, Guid ItemGuid)
        {
            mItemId = ItemGuid;
            ObjectId = ObjectGuid;
        }

        /// <summary>
        /// Het constructor voor een DhGebruikteDOTOpbouwReferentie. De object
        /// ontstaat met behulp van de parameter Item, en met
        /// het DhDbObjectGuid uit het DhDbObject dat het DhDbDeelObject bevat.
        /// </summary>
        /// <param name="Item">
        /// Het item dat het object bevat
        /// </param>
        /// <include file='UitlegbareCode.XML' path='UitlegbareCode/DhGebruikteDOTOpbouwReferentieClass/DhGebruikteDOTOpbouwReferentieDOTConstructor/*'/>
        public DhGebruikteDOTOpbouwReferentie(DhItem Item)
        {
            // Bepaal ItemId en ObjectId
            if (!(Item is DhItemOpbouw))
            {
                throw new DhException("Illegaal item in de DhGebruikteDOTOpbouwReferentie constructor");
            }
            mItemId = Item.ObjectId;
            DhDbObject DbObject = Item.DbObject;
            // For a building object the type is taken from the source item's DbObject, so such an
            // item must have a BronItem.
            if (DbObject is DhBouwObject)
            {
                if (Item.BronItem == null)
                {
                    throw new DhException("Illegaal bouwobject in de DhGebruikteDOTOpbouwReferentie constructor");
                }
                DbObject = Item.BronItem.DbObject;
            }
            // The ObjectId of the reference is not the id of an object. It is the
            // DeelobjectItemGuid of the object type, which GeefBOTIndexen and GeefObjectNaam use
            // to look the type up again.
            DhDbObjectType DbObjType = AldeRenDictionary.ObjectType(DbObject.Klasse);
            if (DbObjType == null)
            {
                throw new DhException("Illegaal opbouwdeelobject in de DhGebruikteDOTOpbouwReferentie constructor");
            }
            ObjectId = DbObjType.DeelobjectItemGuid;
        }

        #endregion

		// -------------------------------------------------------------
        #region Static members

        #endregion

		// -------------------------------------------------------------
        #region Methodes voor algemeen gebruik

        /// <summary>
        /// De referentie is leeg als er geen ObjectId is.
        /// </summary>
        public override bool IsLeeg
        {
            // The reference counts as empty only when ObjectId is Guid.Empty. An empty item id
            // alone does not make it empty.
            get { return ObjectId == Guid.Empty; }
        }

        /// <summary>
        /// Het Id van het opbouwitem
        /// </summary>
        public override Guid ItemId
        {
            get { return mItemId; }
            set { mItemId = value; }
        }

        /// <summary>
        /// Twee DhGebruikteDOTOpbouwReferenties zijn gelijk als de referenties naar dezelfde
        /// opbouwdelen en items verwijzen.
        /// </summary>
        /// <param name="Object">
        /// De DhGebruikteDOTOpbouwReferentie waarmee deze vergeleken moet worden
        /// </param>
        /// <returns>
        /// True als ze gelijk zijn, anders false.
        /// </returns>
        /// <include file='UitlegbareCode.XML' path='UitlegbareCode/DhGebruikteDOTOpbouwReferentieClass/Equals/*'/>
        public override bool Equals(IDhBasisObject obj)
        {
            // The references are not equal if both are of this type and their item ids differ.
            // Otherwise the base comparison decides, and for any other type only the base
            // comparison decides.
            if (obj is DhGebruikteDOTOpbouwReferentie && (obj as DhGebruikteDOTOpbouwReferentie).mItemId.CompareTo(mItemId) != 0)
            {
                return false;
            }
            return base.Equals(obj);
        }

        /// <summary>
        /// Maakt een kopie van de DhGebruikteDOTOpbouwReferentie
        /// </summary>
        /// <returns>
        /// Een kopie van de DhGebruikteDOTOpbouwReferentie
        /// </returns>
        /// <include file='UitlegbareCode.XML' path='UitlegbareCode/DhGebruikteDOTOpbouwReferentieClass/Copy/*'/>
        public override IDhBasisObject Copy()
        {
            return new DhGebruikteDOTOpbouwReferentie(this);
        }

        /// <summary>
        /// Schrijft de DhGebruikteDOTOpbouwReferentie naar de 'binary stream' Bestand.
        /// </summary>
        /// <include file='UitlegbareCode.XML' path='UitlegbareCode/DhGebruikteDOTOpbouwReferentieClass/Write/*'/>
        public override void Write(BinaryWriter Bestand)
        {
            // Binary layout: version (int, 4 bytes), mItemId (16 bytes), then the base data. Read
            // must read these in exactly this order.
            int v = 1;
            Bestand.Write(v);
            Bestand.Write(mItemId.ToByteArray());
            base.Write(Bestand);
        }

        /// <summary>
        /// Laadt de DhGebruikteDOTOpbouwReferentie vanuit de 'binary stream' Bestand.
        /// </summary>
        /// <include file='UitlegbareCode.XML' path='UitlegbareCode/DhGebruikteDOTOpbouwReferentieClass/Read/*'/>
        public override void Read(BinaryReader Bestand)
        {
            int v = Bestand.ReadInt32();
            if (v < 1 || v > 1)
            {
                throw new DhException("Illegaal versienummer bij lezen van DhGebruikteDOTOpbouwReferentie");
            }
            if (v >= 1)
            {
                // The item id is read as exactly 16 bytes, which is the length of Guid.ToByteArray
                // in Write.
                mItemId = new Guid(Bestand.ReadBytes(16));
                base.Read(Bestand);
            }
        }

		/// <summary>
        /// Schrijft alle data van de DhGebruikteDOTOpbouwReferentie naar de standaard
        /// uitvoer, voor debug doeleinden.
        /// </summary>
        /// <include file='UitlegbareCode.XML' path='UitlegbareCode/DhGebruikteDOTOpbouwReferentieClass/Dump/*'/>
        public override void Dump()
        {
            Console.Write("Object: ");
            Console.WriteLine(mKlasseNaam);
            Console.Write("Item Id: ");
            Console.WriteLine(mItemId.ToString());
            base.Dump();
        }

        /// <summary>
        /// Schrijft de DhGebruikteDOTOpbouwReferentie informatie naar een XmlNode.
        /// </summary>
        /// <include file='UitlegbareCode.XML' path='UitlegbareCode/DhGebruikteDOTOpbouwReferentieClass/XmlWrite/*'/>
        public override void XmlWrite(XmlNode ParentNode)
        {
            XmlElement Node = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
            DhXml.XmlWriteVersion(Node, 1);
            // The base data is written before the ItemGuid attribute is set, so the base element
            // is the first child node. XmlRead reads it from ChildNodes[0].
            base.XmlWrite(Node);
            DhXml.XmlWriteAttribute(Node, "ItemGuid", mItemId);
        }

        /// <summary>
        /// Leest de DhGebruikteDOTOpbouwReferentie informatie van een XmlNode.
        /// </summary>
        /// <include file='UitlegbareCode.XML' path='UitlegbareCode/DhGebruikteDOTOpbouwReferentieClass/XmlRead/*'/>
        public override void XmlRead(XmlNode Node)
        {
            XmlElement El = DhXml.XmlGetElement(Node);
            int v = DhXml.XmlReadVersion(El, 1, mKlasseNaam);
            if (v >= 1)
            {
                base.XmlRead(El.ChildNodes[0]);
                // The ItemGuid is read from an attribute of this element, not from the child node
                // that holds the base data.
                mItemId = DhXml.XmlReadGuid(El, "ItemGuid", mKlasseNaam);
            }
        }

        #endregion

		// -------------------------------------------------------------
        #region Methodes voor specifiek gebruik

        internal override List<int> GeefBOTIndexen(DhModel Model, DhDbObject DbObject)
        {
            // Bepaal het gemeenschappelijke parent
            List<int> BOTIndexen = new List<int>();
            // The type is found through the DeelobjectItemGuid stored in ObjectId. If no type is
            // found, the result is an empty list, and the DbObject parameter is not used.
            DhDbObjectType DbObjType = AldeRenDictionary.ObjectTypeOpDeelItemGuid(ObjectId);
            if (DbObjType == null) return BOTIndexen;

            int i = DbObjType.BOTIndex;
            // A negative BOTIndex means the type has no building-object type, so the type's own
            // class index is used instead. The list always has at most one entry.
            if (i < 0) i = DbObjType.KlasseIndex;
            BOTIndexen.Add(i);
            return BOTIndexen;
        }

        /// <summary>
        /// Bepaalt de waarde van een referentie
        /// </summary>
        /// <param name="Model">
        /// Het model waarin gezocht moet worden
        /// </param>
        /// <param name="DbObject">
        /// Het DbObject waarvan de waarde bepaald moet worden
        /// </param>
        /// <param name="DefaultMag">
        /// Geeft aan of er gebruik mag worden gemaakt van defaultwaarden
        /// </param>
        /// <param name="ForfaitairMag">
        /// Geeft aan of gebruik mag worden gemaakt van de geforfaiteerde waarde
        /// </param>
        /// <param name="WaardeType">
        /// Het type data dat geheel terug geeft
        /// </param>
        /// <param name="Item">
        /// Het Item waarin de waarde staat (indien DefaultWaarde true is, dan null retour)
        /// </param>
        /// <returns>
        /// De waarde van de referentie
        /// </returns>
        /// <include file='UitlegbareCode.XML' path='UitlegbareCode/DhGebruikteDOTOpbouwReferentieClass/GeefWaarde/*'/>
        public override object GeefWaarde(DhModel Model, DhDbObject DbObject, bool DefaultMag, bool ForfaitairMag, out eItemWaardeType WaardeType, out DhItem Item)
        {
            // The out values are never filled in. WaardeType stays Ongedefinieerd and Item stays
            // null, and the result is a list of DbObjects.
            WaardeType = eItemWaardeType.DhOnbepaald;
            Item = null;
            if (DbObject == null)
            {
                return null;
            }
            DhDbObjectenLijst DbObjs = new DhDbObjectenLijst();
            // Step 1: a sub-object is replaced by the DbObjects of all items that refer to it. Any
            // other object is used directly. If nothing refers to the sub-object, the result is an
            // empty list.
            if (DbObject is DhDeelObject)
            {
                DhTerugVerwijzingen Verwijzingen = Model.GeefTerugVerwijzingen(DbObject, eVerwijzingsType.DhDeelObject);
                if (Verwijzingen != null)
                {
                    for (int i = 0; i < Verwijzingen.Verwijzers.Count; i++)
                    {
                        // This requires every referrer in the model to be a DhItem. A referrer of
                        // another type gives null, and then DeelItem.DbObject fails.
                        DhItem DeelItem = Model[Verwijzingen.Verwijzers[i]] as DhItem;
                        DbObjs.Add(DeelItem.DbObject);
                    }
                }
            }
            else
            {
                DbObjs.Add(DbObject);
            }
            DhDbObjectenLijst DbObjects = new DhDbObjectenLijst();
            for (int i = 0; i < DbObjs.Count; i++)
            {
                // Step 2: for each object from step 1, the build-up references are collected. Only
                // items whose ObjectId equals mItemId are kept, so only the chosen build-up item
                // counts.
                DhTerugVerwijzingen Verwijzingen = Model.GeefTerugVerwijzingen(DbObjs[i], eVerwijzingsType.DhOpbouw);
                if (Verwijzingen != null)
                {
                    for (int j = 0; j < Verwijzingen.Verwijzers.Count; j++)
                    {
                        DhItem DeelItem = Model[Verwijzingen.Verwijzers[j]] as DhItem;
                        if (DeelItem.ObjectId == mItemId)
                        {
                            DbObjects.Add(DeelItem.DbObject);
                        }
                    }
                }
            }
            // The result can be empty, and it is never null once DbObject is not null. An object
            // that is reached through more than one path can appear more than once.
            return DbObjects;
        }

        /// <summary>
        /// Bepaalt de naam van het DhDbObject waarnaar gerefereerd wordt.
        /// </summary>
        /// <param name="Model">
        /// Het model waarin dat object zich bevindt
        /// </param>
        /// <returns>
        /// De naam van het DhDbObject waar naar gerefereerd wordt
        /// </returns>
        /// <include file='UitlegbareCode.XML' path='UitlegbareCode/DhGebruikteDOTOpbouwReferentieClass/GeefObjectNaam/*'/>
        public override string GeefObjectNaam(DhModel Model)
        {
            // This requires that ObjectId gives a known type and that its BOTIndex gives a type.
            // There is no null check here.
            DhDbObjectType DbObjType = AldeRenDictionary.ObjectTypeOpDeelItemGuid(ObjectId);
            DhDbObjectType DbObjType2 = AldeRenDictionary.ObjectType(DbObjType.BOTIndex);
            string Naam = DbObjType.AfbeeldNaam;
            DhItem Item = Model.GeefItemContainer(DbObjType.KlasseEnum).Items[mItemId];
            if (Item != null)
            {
                // Format: "^" + name of the BOT type + "." + name of the type + "." + name of the
                // item. Example: "^P.T.I". If the item is not found, only the type name is
                // returned, without "^".
                Naam = "^" + DbObjType2.AfbeeldNaam + "." + Naam + "." + Item.Naam;
            }
            return Naam;
        }

        #endregion
    }
    #endregion

    // -----------------------------------------------------------------
    /// <summary>
    /// Een DhGebruikteDOTReferentie bepaalt hoe een waarde van een of meerdere opbouwdeelobjecten te bepalen is.
    /// </summary>
    /// <include file='UitlegbareCode.XML' path='UitlegbareCode/DhGebruikteDOTReferentieClass/*'/>
    // -----------------------------------------------------------------
    #region DhGebruikteDOTReferentieClass

    [ClassInterface(ClassInterfaceType.None)]
    public class DhGebruikteDOTReferentie : DhRelatieReferentie
    {
        private const string mKlasseNaam = "DhObject.DhGebruikteDOTReferentie";

		// -------------------------------------------------------------
        #region Constructoren

        /// <summary>
        /// Het standaard constructor voor een DhGebruikteDOTReferentie.
        /// </summary>
        /// <include file='UitlegbareCode.XML' path='UitlegbareCode/DhGebruikteDOTReferentieClass/DhGebruikteDOTReferentieConstructor/*'/>
        public DhGebruikteDOTReferentie()
        {
        }

        /// <summary>
        /// Het copy constructor voor een DhGebruikteDOTReferentie. De object wordt
        /// met data gevuld vanuit de parameter Object.
        /// </summary>
        /// <param name="Object">
        /// De te kopieren DhGebruikteDOTReferentie.
        /// </param>
        /// <include file='UitlegbareCode.XML' path='UitlegbareCode/DhGebruikteDOTReferentieClass/DhGebruikteDOTReferentieCopyConstructor/*'/>
        public DhGebruikteDOTReferentie(DhGebruikteDOTReferentie Object)
            : base(Object)
        {
        }

        /// <summary>
        /// Het constructor voor een DhGebruikteDOTReferentie. De object
        /// ontstaat met behulp van de parameter ObjektGuid, als hij bekend is.
        /// </summary>
        /// <param name="ObjectGuid">
        /// Het Object die gebruikt is voor opbouw
        /// </param>
        /// <include file='UitlegbareCode.XML' path='UitlegbareCode/DhGebruikteDOTReferentieClass/DhGebruikteDOTReferentieConstructorObjectGuid/*'/>
        public DhGebruikteDOTReferentie(Guid ObjectGuid)
        {
            ObjectId = ObjectGuid;
        }

        #endregion

		// -------------------------------------------------------------
        #region Static members

        #endregion

		// -------------------------------------------------------------
        #region Methodes voor algemeen gebruik

        /// <summary>
        /// De referentie is leeg als er geen ObjectId is.
        /// </summary>
        public override bool IsLeeg
        {
            get { return ObjectId == Guid.Empty; }
        }

        /// <summary>
        /// Twee DhGebruikteDOTReferenties zijn gelijk als de referenties naar dezelfde
        /// opbouwdelen en items verwijzen.
        /// </summary>
        /// <param name="PA">
        /// De DhGebruikteDOTReferentie waarmee deze vergeleken moet worden
        /// </param>
        /// <returns>
        /// True als ze gelijk zijn, anders false.
        /// </returns>
        /// <include file='UitlegbareCode.XML' path='UitlegbareCode/DhGebruikteDOTReferentieClass/Equals/*'/>
        public override bool Equals(IDhBasisObject obj)
        {
            return base.Equals(obj);
        }

        /// <summary>
        /// Maakt een kopie van de DhGebruikteDOTReferentie
        /// </summary>
        /// <returns>
        /// Een kopie van de DhGebruikteDOTReferentie
        /// </returns>
        /// <include file='UitlegbareCode.XML' path='UitlegbareCode/DhGebruikteDOTReferentieClass/Copy/*'/>
        public override IDhBasisObject Copy()
        {
            return new DhGebruikteDOTReferentie(this);
        }

        /// <summary>
        /// Schrijft de DhGebruikteDOTReferentie naar de 'binary stream' Bestand.
        /// </summary>
        /// <include file='UitlegbareCode.XML' path='UitlegbareCode/DhGebruikteDOTReferentieClass/Write/*'/>
        public override void Write(BinaryWriter Bestand)
        {
            int v = 1;
            Bestand.Write(v);
            base.Write(Bestand);
        }

        /// <summary>
        /// Leest de DhGebruikteDOTReferentie vanuit de 'binary stream' Bestand.
        /// </summary>
        /// <include file='UitlegbareCode.XML' path='UitlegbareCode/DhGebruikteDOTReferentieClass/Read/*'/>
        public override void Read(BinaryReader Bestand)
        {
            int v = Bestand.ReadInt32();
            if (v < 1 || v > 1)
            {
                throw new DhException("Illegaal versienummer bij lezen van DhGebruikteDOTReferentie");
            }
            if (v >= 1)
            {
                base.Read(Bestand);
            }
        }

		/// <summary>
        /// Schrijft alle data van de DhGebruikteDOTReferentie naar de standaard
        /// uitvoer, voor debug doeleinden.
        /// </summary>
        /// <include file='UitlegbareCode.XML' path='UitlegbareCode/DhGebruikteDOTReferentieClass/Dump/*'/>
        public override void Dump()
        {
            Console.Write("Object: ");
            Console.WriteLine(mKlasseNaam);

            base.Dump();
        }

        /// <summary>
        /// Schrijft de DhGebruikteDOTReferentie informatie naar een XmlNode.
        /// </summary>
        /// <include file='UitlegbareCode.XML' path='UitlegbareCode/DhGebruikteDOTReferentieClass/XmlWrite/*'/>
        public override void XmlWrite(XmlNode ParentNode)
        {
            XmlElement Node = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
            DhXml.XmlWriteVersion(Node, 1);
            base.XmlWrite(Node);
        }

        /// <summary>
        /// Leest de DhGebruikteDOTReferentie informatie van een XmlNode.
        /// </summary>
        /// <include file='UitlegbareCode.XML' path='UitlegbareCode/DhGebruikteDOTReferentieClass/XmlRead/*'/>
        public override void XmlRead(XmlNode Node)
        {
            XmlElement El = DhXml.XmlGetElement(Node);
            int v = DhXml.XmlReadVersion(El, 1, mKlasseNaam);
            if (v >= 1)
            {
                base.XmlRead(El.ChildNodes[0]);
            }
        }

        #endregion

		// -------------------------------------------------------------
        #region Methodes voor specifiek gebruik

        internal override List<int> GeefBOTIndexen(DhModel Model, DhDbObject DbObject)
        {
            // Bepaal het gemeenschappelijke parent
            List<int> BOTIndexen = new List<int>();
            // Same as the build-up variant: no type gives an empty list, and a negative BOTIndex
            // falls back to KlasseIndex.
            DhDbObjectType DbObjType = AldeRenDictionary.ObjectTypeOpDeelItemGuid(ObjectId);
            if (DbObjType == null) return BOTIndexen;

            if (DbObjType.BOTIndex < 0)
            {
                BOTIndexen.Add(DbObjType.KlasseIndex);
            }
            else
            {
                BOTIndexen.Add(DbObjType.BOTIndex);
            }
            return BOTIndexen;
        }

        /// <summary>
        /// Bepaalt de waarde van een referentie
        /// </summary>
        /// <param name="Model">
        /// Het model waarin gezocht moet worden
        /// </param>
        /// <param name="DbObject">
        /// Het DbObject waarvan de waarde bepaald moet worden
        /// </param>
        /// <returns>
        /// De waarde van de referentie
        /// </returns>
        /// <include file='UitlegbareCode.XML' path='UitlegbareCode/DhGebruikteDOTReferentieClass/GeefWaarde/*'/>
        /// <param name="DefaultMag">
        /// Geeft aan of er gebruik mag worden gemaakt van defaultwaarden
        /// </param>
        /// <param name="ForfaitairMag">
        /// Geeft aan of gebruik mag worden gemaakt van de geforfaiteerde waarde
        /// </param>
        /// <param name="WaardeType">
        /// Het type data dat geheel terug geeft
        /// </param>
        /// <param name="Item">
        /// Het Item waarin de waarde staat (indien DefaultWaarde true is, dan null retour)
        /// </param>
        public override object GeefWaarde(DhModel Model, DhDbObject DbObject, bool DefaultMag, bool ForfaitairMag, out eItemWaardeType WaardeType, out DhItem Item)
        {
            // Works the same as the build-up variant, except that all build-up references are
            // collected without filtering on an item id.
            WaardeType = eItemWaardeType.DhOnbepaald;
            Item = null;
            if (DbObject == null)
            {
                return null;
            }
            DhDbObjectenLijst DbObjs = new DhDbObjectenLijst();
            if (DbObject is DhDeelObject)
            {
                DhTerugVerwijzingen Verwijzingen = Model.GeefTerugVerwijzingen(DbObject, eVerwijzingsType.DhDeelObject);
                if (Verwijzingen != null)
                {
                    for (int i = 0; i < Verwijzingen.Verwijzers.Count; i++)
                    {
                        DhItem DeelItem = Model[Verwijzingen.Verwijzers[i]] as DhItem;
                        DbObjs.Add(DeelItem.DbObject);
                    }
                }
            }
            else
            {
                DbObjs.Add(DbObject);
            }
            DhDbObjectenLijst DbObjects = new DhDbObjectenLijst();
            for (int i = 0; i < DbObjs.Count; i++)
            {
                DhTerugVerwijzingen Verwijzingen = Model.GeefTerugVerwijzingen(DbObjs[i], eVerwijzingsType.DhOpbouw);
                if (Verwijzingen != null)
                {
                    for (int j = 0; j < Verwijzingen.Verwijzers.Count; j++)
                    {
                        DhItem DeelItem = Model[Verwijzingen.Verwijzers[j]] as DhItem;
                        // Every item that refers to the object for build-up contributes its
                        // DbObject, so the result can hold objects of several build-up items.
                        DbObjects.Add(DeelItem.DbObject);
                    }
                }
            }
            return DbObjects;
        }

        /// <summary>
        /// Bepaalt de naam van het DhDbObject waarnaar gerefereerd wordt.
        /// </summary>
        /// <param name="Model">
        /// Het model waarin dat object zich bevindt
        /// </param>
        /// <returns>
        /// De naam van het DhDbObject waar naar gerefereerd wordt
        /// </returns>
        /// <include file='UitlegbareCode.XML' path='UitlegbareCode/DhGebruikteDOTReferentieClass/GeefObjectNaam/*'/>
        public override string GeefObjectNaam(DhModel Model)
        {
            DhDbObjectType DbObjType = AldeRenDictionary.ObjectTypeOpDeelItemGuid(ObjectId);
            DhDbObjectType DbObjType2 = AldeRenDictionary.ObjectType(DbObjType.BOTIndex);
            string Naam = DbObjType.AfbeeldNaam;
            // Always returns "^" + name of the BOT type + "." + name of the type, without an item
            // name.
            return "^" + DbObjType2.AfbeeldNaam + "." + Naam;
        }

        #endregion
    }

    #endregion

    // -----------------------------------------------------------------
    /// <summary>
    /// Een DhGebruikteBOTReferentie bepaalt hoe een waarde van een of meerdee bouwobjecten te bepalen is.
    /// </summary>
    /// <include file='UitlegbareCode.XML' path='UitlegbareCode/DhGebruikteBOTReferentieClass/*'/>
    // -----------------------------------------------------------------
    #region DhGebruikteBOTReferentieClass
    [ClassInterface(ClassInterfaceType.None)]
    public class DhGebruikteBOTReferentie : DhRelatieReferentie
    {
        private const string mKlasseNaam = "DhObject.DhGebruikteBOTReferentie";

        /// <summary>
        /// Het standaard constructor voor een DhGebruikteBOTReferentie.
        /// </summary>
        /// <include file='UitlegbareCode.XML' path='UitlegbareCode/DhGebruikteBOTReferentieClass/DhGebruikteBOTReferentieConstructor/*'/>
        public DhGebruikteBOTReferentie()
        {
        }

        /// <summary>
        /// Het copy constructor voor een DhGebruikteBOTReferentie. De object wordt
        /// met data gevuld vanuit de parameter Object.
        /// </summary>
        /// <param name="Object">
        /// De te kopieren DhGebruikteBOTReferentie.
        /// </param>
        /// <include file='UitlegbareCode.XML' path='UitlegbareCode/DhGebruikteBOTReferentieClass/DhGebruikteBOTReferentieCopyConstructor/*'/>
        public DhGebruikteBOTReferentie(DhGebruikteBOTReferentie Object)
            : base(Object)
        {
        }

        #region Static members

        #endregion

        #region Methodes voor algemeen gebruik

        /// <summary>
        /// A building-object reference has no target id to check, so it never counts as empty.
        /// </summary>
        public override bool IsLeeg
        {
            get { return false; }
        }

        /// <summary>
        /// Twee DhGebruikteBOTReferenties zijn gelijk als de referenties naar dezelfde
        /// bouwobjecten verwijzen.
        /// </summary>
        /// <param name="PA">
        /// De DhGebruikteBOTReferentie waarmee deze vergeleken moet worden
        /// </param>
        /// <returns>
        /// True als ze gelijk zijn, anders false.
        /// </returns>
        /// <include file='UitlegbareCode.XML' path='UitlegbareCode/DhGebruikteBOTReferentieClass/Equals/*'/>
        public override bool Equals(IDhBasisObject obj)
        {
            // Any two DhGebruikteBOTReferenties are equal, whatever data they hold. The base
            // comparison is used only for other types.
            if (obj is DhGebruikteBOTReferentie)
            {
                return true;
            }
            return base.Equals(obj);
        }

        /// <summary>
        /// Maakt een kopie van de DhGebruikteBOTReferentie
        /// </summary>
        /// <returns>
        /// Een kopie van de DhGebruikteBOTReferentie
        /// </returns>
        /// <include file='UitlegbareCode.XML' path='UitlegbareCode/DhGebruikteBOTReferentieClass/Copy/*'/>
        public override IDhBasisObject Copy()
        {
            return new DhGebruikteBOTReferentie(this);
        }

        /// <summary>
        /// Schrijft de DhGebruikteBOTReferentie naar de 'binary stream' Bestand.
        /// </summary>
        /// <include file='UitlegbareCode.XML' path='UitlegbareCode/DhGebruikteBOTReferentieClass/Write/*'/>
        public override void Write(BinaryWriter Bestand)
        {
            int v = 1;
            Bestand.Write(v);
            base.Write(Bestand);
        }

        /// <summary>
        /// Leest de DhGebruikteBOTReferentie vanuit de 'binary stream' Bestand.
        /// </summary>
        /// <include file='UitlegbareCode.XML' path='UitlegbareCode/DhGebruikteBOTReferentieClass/Read/*'/>
        public override void Read(BinaryReader Bestand)
        {
            int v = Bestand.ReadInt32();
            if (v < 1 || v > 1)
            {
                throw new DhException("Illegaal versienummer bij lezen van DhGebruikteBOTReferentie");
            }
            if (v >= 1)
            {
                base.Read(Bestand);
            }
        }

		/// <summary>
        /// Schrijft alle data van de DhGebruikteBOTReferentie naar de standaard
        /// uitvoer, voor debug doeleinden.
        /// </summary>
        /// <include file='UitlegbareCode.XML' path='UitlegbareCode/DhGebruikteBOTReferentieClass/Dump/*'/>
        public override void Dump()
        {
            Console.Write("Object: ");
            Console.WriteLine(mKlasseNaam);

            base.Dump();
        }

        /// <summary>
        /// Schrijft de DhGebruikteBOTReferentie informatie naar een XmlNode.
        /// </summary>
        /// <include file='UitlegbareCode.XML' path='UitlegbareCode/DhGebruikteBOTReferentieClass/XmlWrite/*'/>
        public override void XmlWrite(XmlNode ParentNode)
        {
            XmlElement Node = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
            DhXml.XmlWriteVersion(Node, 1);
            base.XmlWrite(Node);
        }

        /// <summary>
        /// Leest de DhGebruikteBOTReferentie informatie van een XmlNode.
        /// </summary>
        /// <include file='UitlegbareCode.XML' path='UitlegbareCode/DhGebruikteBOTReferentieClass/XmlRead/*'/>
        public override void XmlRead(XmlNode Node)
        {
            XmlElement El = DhXml.XmlGetElement(Node);
            int v = DhXml.XmlReadVersion(El, 1, mKlasseNaam);
            if (v >= 1)
            {
                base.XmlRead(El.ChildNodes[0]);
            }
        }

        #endregion

        #region Methodes voor specifiek gebruik

        internal override List<int> GeefBOTIndexen(DhModel Model, DhDbObject DbObject)
        {
            // Bepaal het gemeenschappelijke parent
            List<int> BOTIndexen = new List<int>();
            // Unlike the DOT variants, this one uses the class of the given DbObject instead of
            // ObjectId, so DbObject must not be null.
            DhDbObjectType DbObjType = AldeRenDictionary.ObjectType(DbObject.Klasse);
            if (DbObjType == null) return BOTIndexen;

            int i = DbObjType.BOTIndex;
            if (i < 0) i = DbObjType.KlasseIndex;
            BOTIndexen.Add(i);
            return BOTIndexen;
        }

        /// <summary>
        /// Bepaalt de waarde van een referentie
        /// </summary>
        /// <param name="Model">
        /// Het model waarin gezocht moet worden
        /// </param>
        /// <param name="DbObject">
        /// Het DbObject waarvan de waarde bepaald moet worden
        /// </param>
        /// <param name="DefaultMag">
        /// Geeft aan of er gebruik mag worden gemaakt van defaultwaarden
        /// </param>
        /// <param name="ForfaitairMag">
        /// Geeft aan of gebruik mag worden gemaakt van de geforfaiteerde waarde
        /// </param>
        /// <param name="WaardeType">
        /// Het type data dat geheel terug geeft
        /// </param>
        /// <param name="Item">
        /// Het Item waarin de waarde staat (indien DefaultWaarde true is, dan null retour)
        /// </param>
        /// <returns>
        /// De waarde van de referentie
        /// </returns>
        /// <include file='UitlegbareCode.XML' path='UitlegbareCode/DhGebruikteBOTReferentieClass/GeefWaarde/*'/>
        public override object GeefWaarde(DhModel Model, DhDbObject DbObject, bool DefaultMag, bool ForfaitairMag, out eItemWaardeType WaardeType, out DhItem Item)
        {
            WaardeType = eItemWaardeType.DhOnbepaald;
            Item = null;
            if (DbObject == null)
            {
                return null;
            }
            DhDbObjectenLijst DbObjs = new DhDbObjectenLijst();
            // A building object gives itself. Any other object gives the DbObjects of the items
            // that refer to it as a sub-object, which is an empty list when there are no such
            // items.
            if (DbObject is DhBouwObject)
            {
                DbObjs.Add(DbObject);
            }
            else
            {
                DhTerugVerwijzingen Verwijzingen = Model.GeefTerugVerwijzingen(DbObject, eVerwijzingsType.DhDeelObject);
                if (Verwijzingen != null)
                {
                    for (int i = 0; i < Verwijzingen.Verwijzers.Count; i++)
                    {
                        DhItem DeelItem = Model[Verwijzingen.Verwijzers[i]] as DhItem;
                        DbObjs.Add(DeelItem.DbObject);
                    }
                }
            }

            return DbObjs;
        }

        /// <summary>
        /// Bepaalt de naam van het DhDbObject waarnaar gerefereerd wordt.
        /// </summary>
        /// <param name="Model">
        /// Het model waarin dat object zich bevindt
        /// </param>
        /// <returns>
        /// De naam van het DhDbObject waar naar gerefereerd wordt
        /// </returns>
        /// <include file='UitlegbareCode.XML' path='UitlegbareCode/DhGebruikteBOTReferentieClass/GeefObjectNaam/*'/>
        public override string GeefObjectNaam(DhModel Model)
        {
            // The name is fixed, because the reference does not point to one specific object.
            return "^(Bouwobject)";
        }

        #endregion
    }
    #endregion

    // -----------------------------------------------------------------
    /// <summary>
    /// Een DhExterneReferentieLijst wordt gebruikt om een lijst van externe referenties
    /// informatie in op te slaan.
    /// </summary>
    /// <include file='UitlegbareCode.XML' path='UitlegbareCode/DhExterneReferentieLijstClass/*'/>
    // -----------------------------------------------------------------
    #region DhExterneReferentieLijstClass
    [ClassInterface(ClassInterfaceType.None)]
    public class DhExterneReferentieLijst : DhBasisObjectenLijst, IDhWaarde
    {
        private const string mKlasseNaam = "DhObject.DhExterneReferentieLijst";

		// -------------------------------------------------------------
        #region Constructoren

        /// <summary>
        /// Het standaard constructor voor een DhExterneReferentieLijst.
        /// </summary>
        /// <include file='UitlegbareCode.XML' path='UitlegbareCode/DhExterneReferentieLijstClass/DhExterneReferentieLijstConstructor/*'/>
        public DhExterneReferentieLijst()
        {
        }

        /// <summary>
        /// Het copy constructor voor een DhExterneReferentieLijst
        /// </summary>
        /// <param name="Object">
        /// De DhExterneReferentieLijst die gekopieerd moet worden.
        /// </param>
        /// <include file='UitlegbareCode.XML' path='UitlegbareCode/DhExterneReferentieLijstClass/DhExterneReferentieLijstCopyConstructor/*'/>
        public DhExterneReferentieLijst(DhExterneReferentieLijst Objecten) : base(Objecten)
        {
        }

        /// <summary>
        /// Het constructor voor een DhExterneReferentieLijst
        /// </summary>
        /// <param name="Aantal">
        /// Het verwachte aantal regels.
        /// </param>
        /// <include file='UitlegbareCode.XML' path='UitlegbareCode/DhExterneReferentieLijstClass/DhExterneReferentieLijstAantalConstructor/*'/>
        public DhExterneReferentieLijst(int Aantal)
        {
        }

        #endregion

		// -------------------------------------------------------------
        #region Methodes voor algemeen gebruik

        /// <summary>
        /// Twee DhExterneReferentieLijsten zijn gelijk als hun ObjectIds gelijk zijn.
        /// Als deze niet gelijk zijn, zijn ze gelijk als hun Ids gelijk zijn.
        /// </summary>
        /// <param name="Object">
        /// De DhExterneReferentieLijst waarmee deze vergeleken moet worden
        /// </param>
        /// <returns>
        /// True als ze gelijk zijn, anders false.
        /// </returns>
        /// <include file='UitlegbareCode.XML' path='UitlegbareCode/DhExterneReferentieLijstClass/Equals/*'/>
        public override bool Equals(IDhBasisObject PA)
        {
            return base.Equals(PA);
        }

        /// <summary>
        /// Maakt een kopie van de DhExterneReferentieLijst
        /// </summary>
        /// <returns>
        /// Een kopie van de DhExterneReferentieLijst
        /// </returns>
        /// <include file='UitlegbareCode.XML' path='UitlegbareCode/DhExterneReferentieLijstClass/Copy/*'/>
        public override IDhBasisObject Copy()
        {
            return new DhExterneReferentieLijst(this);
        }

        /// <summary>
        /// Schrijft de DhExterneReferentieLijst naar de 'binary stream' Bestand.
        /// </summary>
        /// <include file='UitlegbareCode.XML' path='UitlegbareCode/DhExterneReferentieLijstClass/Write/*'/>
        public override void Write(BinaryWriter Bestand)
        {
            int v = 1;
            Bestand.Write(v);
            base.Write(Bestand);
        }

        /// <summary>
        /// Laadt de DhExterneReferentieLijst vanuit de 'binary stream' Bestand.
        /// </summary>
        /// <include file='UitlegbareCode.XML' path='UitlegbareCode/DhExterneReferentieLijstClass/Read/*'/>
        public override void Read(BinaryReader Bestand)
        {
            // Only version 1 is accepted. Any other number throws an exception before any data is
            // read.
            int v = Bestand.ReadInt32();
            if (v < 1 || v > 1)
            {
                throw new DhException("Versienummer bij lezen van DhExterneReferentieLijst onjuist");
            }
            if (v >= 1)
            {
                base.Read(Bestand);
            }
            // Runs after every binary read, so a stored list with duplicate ObjectIds is loaded
            // with unique ids. Entries that had duplicates get new Guids, which means their ids
            // are not the same as in the stored data.
            ControleerObjectIds();
        }

        /// <summary>
        /// Schrijft alle data van de DhExterneReferentieLijst naar de standaard
        /// uitvoer, voor debug doeleinden.
        /// </summary>
        /// <include file='UitlegbareCode.XML' path='UitlegbareCode/DhExterneReferentieLijstClass/Dump/*'/>
        public override void Dump()
        {
            Console.Write("Object: ");
            Console.WriteLine(mKlasseNaam);

            base.Dump();
        }

        /// <summary>
        /// Test of twee DhExterneReferentieLijst objecten gelijk zijn in de context van Itemvariatie
        /// </summary>
        /// <param name="Obj">
        /// Het DhExterneReferentieLijst object waarmee deze vergeleken moet worden
        /// </param>
        /// <returns>
        /// True als de objecten gelijk zijn, anders false.
        /// </returns>
        /// <include file='UitlegbareCode.XML' path='UitlegbareCode/DhExterneReferentieLijstClass/ContextEquals/*'/>
        public override bool ContextEquals(IDhBasisObject Obj)
        {
            if (!(Obj is DhExterneReferentieLijst))
            {
                throw new DhException("Illegale aanroep van DhExterneReferentieLijst.ContextEquals");
            }
            DhExterneReferentieLijst V = Obj as DhExterneReferentieLijst;
            // The references are compared in pairs by position. A different order means the lists
            // are not equal.
            if (V.Count != Count)
            {
                return false;
            }
            for (int i = 0; i < V.Count; i++)
            {
                if (!this[i].ContextEquals(V[i]))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Maakt een kopie van de DhExterneReferentieLijst in de context van Itemvariatie
        /// </summary>
        /// <returns>
        /// Een kopie van de DhExterneReferentieLijst
        /// </returns>
        /// <include file='UitlegbareCode.XML' path='UitlegbareCode/DhExterneReferentieLijstClass/ContextCopy/*'/>
        public override IDhBasisObject ContextCopy()
        {
            DhExterneReferentieLijst V = new DhExterneReferentieLijst(Count);
            for (int i = 0; i < Count; i++)
            {
                V.Add(this[i].ContextCopy() as DhExterneReferentie);
            }
            return V;
        }

        /// <summary>
        /// Vervangt de data in deze DhExterneReferentieLijst met data vanuit een gelijk soort DhExterneReferentieLijst in de context van Itemvariatie
        /// </summary>
        /// <param name="Obj">
        /// De DhExterneReferentieLijst waarvan de data gebruikt wordt als vervanging
        /// </param>
        /// <include file='UitlegbareCode.XML' path='UitlegbareCode/DhExterneReferentieLijstClass/ContextReplace/*'/>
        public override void ContextReplace(IDhBasisObject Obj)
        {
            if (!(Obj is DhExterneReferentieLijst))
            {
                throw new DhException("Illegale aanroep van DhExterneReferentieLijst.ContextReplace");
            }
            DhExterneReferentieLijst V = Obj as DhExterneReferentieLijst;
            // Goes through this list's Count, so V must have at least as many entries as this
            // list.
            for (int i = 0; i < Count; i++)
            {
                this[i].ContextReplace(V[i]);
            }
        }

        /// <summary>
        /// Schrijft de lijst met ExterneReferenties naar een XmlNode.
        /// </summary>
        /// <include file='UitlegbareCode.XML' path='UitlegbareCode/DhExterneReferentieLijstClass/XmlWrite/*'/>
        public override void XmlWrite(XmlNode ParentNode)
        {
            XmlElement Node = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
            DhXml.XmlWriteVersion(Node, 1);
            base.XmlWrite(Node);
        }

        /// <summary>
        /// Leest de lijst met ExterneReferenties van een XmlNode.
        /// </summary>
        /// <include file='UitlegbareCode.XML' path='UitlegbareCode/DhExterneReferentieLijstClass/XmlRead/*'/>
        public override void XmlRead(XmlNode Node)
        {
            XmlElement El = DhXml.XmlGetElement(Node);
            int v = DhXml.XmlReadVersion(El, 1, mKlasseNaam);
            if (v >= 1)
            {
                base.XmlRead(El.ChildNodes[0]);
            }
            // Runs after the XML read for the same reason as in Read, so the Guid indexer never
            // sees two entries with the same ObjectId.
            ControleerObjectIds();
        }

		/// <include file='UitlegbareCode.XML' path='UitlegbareCode/DhExterneReferentieLijstClass/Indexer/*'/>
        public new DhExterneReferentie this[int Index]
        {
            get { return (DhExterneReferentie)base[Index]; }
            set { base[Index] = value; }
        }

        /// <include file='UitlegbareCode.XML' path='UitlegbareCode/DhExterneReferentieLijstClass/IndexerObjectId/*'/>
        public new DhExterneReferentie this[Guid ObjectId]
        {
            get { return base[ObjectId] as DhExterneReferentie; }
            set { base[ObjectId] = value; }
        }

        ///<include file='UitlegbareCode.XML' path='UitlegbareCode/DhExterneReferentieLijstClass/Last/*'/>
        public new DhExterneReferentie Last
        {
            // On an empty list, Count - 1 is -1, so the list must hold at least one reference.
            get { return this[Count - 1]; }
            set { this[Count - 1] = value; }
        }

        /// <summary>
        ///  Voegt een DhExterneReferentie object aan de lijst.
        /// </summary>
        /// <param name="Object">
        /// De toe te voegen dhExterneReferentie.
        /// </param>
        /// <returns>
        /// De index van het toegevoegde DhExterneReferentie object.
        /// </returns>
        /// <include file='UitlegbareCode.XML' path='UitlegbareCode/DhExterneReferentieLijstClass/Add/*'/>
        public new int Add(DhExterneReferentie Object)
        {
            return base.Add(Object);
        }

        /// <summary>
        /// Voegt de DhExterneReferenties uit de lijst Objecten toe aan de
        /// bestaande DhExterneReferenties.
        /// </summary>
        /// <param name="Objecten">
        /// De toe te voegen DhExterneReferenties
        /// </param>
        /// <include file='UitlegbareCode.XML' path='UitlegbareCode/DhExterneReferentieLijstClass/AddRange/*'/>
        public new void AddRange(DhExterneReferentieLijst Objecten)
        {
            base.AddRange(Objecten);
        }

        /// <summary>
        /// Voegt een deel van de DhExterneReferenties uit de DhExterneReferentieLijst Objecten toe aan de
        /// bestaande DhExterneReferenties.
        /// </summary>
        /// <param name="Objecten">
        /// De toe te voegen DhExterneReferenties
        /// </param>
        /// <param name="StartIndex">
        /// Het Index vanwaar de toe te voegen DhExterneReferenties gekopieerd moeten worden.
        /// </param>
        /// <param name="Aantal">
        /// Het aantal toe te voegen DhExterneReferenties
        /// </param>
        /// <include file='UitlegbareCode.XML' path='UitlegbareCode/DhExterneReferentieLijstClass/AddRangeStartAantal/*'/>
        public new void AddRange(DhExterneReferentieLijst Objecten, int StartIndex, int Aantal)
        {
            base.AddRange(Objecten, StartIndex, Aantal);
        }

        /// <summary>
        /// Voegt een DhExterneReferentie object in de lijst op een gegeven Index.
        /// </summary>
        /// <param name="Index">
        /// Het Index waar de toe te voegen DhExterneReferentia in de lijst opgenomen wordt.
        /// </param>
        /// <param name="Object">
        /// De toe te voegen DhExterneReferentie.
        /// </param>
        /// <include file='UitlegbareCode.XML' path='UitlegbareCode/DhExterneReferentieLijstClass/Insert/*'/>
        public new void Insert(int Index, DhExterneReferentie Object)
        {
            base.Insert(Index, Object);
        }

        /// <summary>
        /// Voegt een deel van de DhExterneReferenties uit de DhExterneReferentieLijst Objecten toe aan
        /// de bestaande DhExterneReferenties
        /// </summary>
        /// <param name="Index">
        /// De Index van waaruit de te voegen DhExterneReferenties in de lijst ingevoegd wordt.
        /// </param>
        /// <param name="Objecten">
        /// De toe te voegen DhExterneReferenties
        /// </param>
        /// <param name="StartIndex">
        /// Het Index vanwaar de toe te voegen DhExterneReferenties gekopieerd moeten worden.
        /// </param>
        /// <param name="Aantal">
        /// Het aantal toe te voegen DhExterneReferenties
        /// </param>
        /// <include file='UitlegbareCode.XML' path='UitlegbareCode/DhExterneReferentieLijstClass/InsertRange/*'/>
        public new void InsertRange(int Index, DhExterneReferentieLijst Objecten, int StartIndex, int Aantal)
        {
            base.InsertRange(Index, Objecten, StartIndex, Aantal);
        }

        #endregion

		// -------------------------------------------------------------
        #region IDhWaarde methodes
        /// <summary>
        /// Geeft aan hoe deze IDhWaarde omgezet kan worden naar string.
        /// </summary>
        /// <include file='UitlegbareCode.xml' path='UitlegbareCode/DhExterneReferentieLijstClass/WaardeToString/*'/>
        public string WaardeToString()
        {
            return DhWaarde.ViewerString;
        }

        /// <summary>
        /// Geeft aan hoe deze IDhWaarde omgezet kan worden naar string met behulp van cultuurgegevens.
        /// </summary>
        /// <param name="Cultuur">
        /// De cultuur gegevens.
        /// </param>
        /// <include file='UitlegbareCode.xml' path='UitlegbareCode/DhExterneReferentieLijstClass/WaardeToStringCult/*'/>
        public string WaardeToString(System.Globalization.CultureInfo Cultuur)
        {
            return DhWaarde.ViewerString;
        }

        /// <summary>
        /// Geeft aan hoe deze IDhWaarde bepaald kan worden met een string.
        /// </summary>
        /// <include file='UitlegbareCode.xml' path='UitlegbareCode/DhExterneReferentieLijstClass/WaardeFromString/*'/>
        public void WaardeFromString(eItemWaardeType WaardeType, string Waarde)
        {
        }

        /// <summary>
        /// Geeft aan hoe deze IDhWaarde bepaald kan worden met een string,
        /// met behulp van cultuurgegevens.
        /// </summary>
        /// <param name="Cultuur">
        /// De cultuurgegevens.
        /// </param>
        /// <include file='UitlegbareCode.xml' path='UitlegbareCode/DhExterneReferentieLijstClass/WaardeFromStringCult/*'/>
        public void WaardeFromString(eItemWaardeType WaardeType, string Waarde, System.Globalization.CultureInfo Cultuur)
        {
        }

        /// <summary>
        /// Geeft het type van de opgeslagen data terug
        /// </summary>
        /// <include file='UitlegbareCode.xml' path='UitlegbareCode/DhExterneReferentieLijstClass/WaardeToType/*'/>
        public eItemWaardeType WaardeToType()
        {
            // The type of the first reference stands for the whole list. An empty list gives
            // Ongedefinieerd.
            if (Count > 0) return this[0].WaardeToType();
            return eItemWaardeType.DhOnbepaald;
        }

        /// <summary>
        /// Geeft een kopie van deze IDhWaarde term
        /// </summary>
        /// <include file='UitlegbareCode.xml' path='UitlegbareCode/DhExterneReferentieLijstClass/WaardeCopy/*'/>
        public IDhWaarde WaardeCopy()
        {
            // Every reference is copied with ContextCopy, not with Copy.
            DhExterneReferentieLijst Waarde = new DhExterneReferentieLijst(Count);
            for (int i = 0; i < Count; i++)
            {
                DhExterneReferentie Item = this[i].ContextCopy() as DhExterneReferentie;
                Waarde.Add(Item);
            }
            return Waarde;
        }

        /// <summary>
        /// Bepaalt of deze Term gelijk is aan een andere IDhWaarde
        /// </summary>
        /// <include file='UitlegbareCode.xml' path='UitlegbareCode/DhExterneReferentieLijstClass/WaardeEquals/*'/>
        public bool WaardeEquals(IDhWaarde Waarde)
        {
            DhExterneReferentieLijst ExWaarde = Waarde as DhExterneReferentieLijst;
            if (ExWaarde == null) return false;
            return this.Equals(ExWaarde);
        }

        /// <summary>
        /// Bepaalt het verschil tussen deze IDhWaarde en een andere IDhWaarde
        /// </summary>
        /// <include file='UitlegbareCode.xml' path='UitlegbareCode/DhExterneReferentieLijstClass/WaardeCompare/*'/>
        public int WaardeCompare(IDhWaarde Waarde)
        {
            // The lists are compared element by element in order, and the first difference
            // decides. If one list is the start of the other, the shorter list comes first.
            // Example: [a, b] compared with [a, b, c] gives -1. Any value that is not a reference
            // list gives -1.
            if (WaardeEquals(Waarde)) return 0;
            DhExterneReferentieLijst ExWaarde = Waarde as DhExterneReferentieLijst;
            if (ExWaarde == null) return -1;
            // j is the shorter of the two lengths, so the indexing never goes past the end of
            // either list.
            for (int i = 0, j = this.Count < ExWaarde.Count ? this.Count : ExWaarde.Count; i < j; i++)
            {
                int Res = this[i].WaardeCompare(ExWaarde[i]);
                if (Res != 0) return Res;
            }
            if (this.Count < ExWaarde.Count) return -1;
            if (this.Count > ExWaarde.Count) return 1;
            return 0;
        }

        /// <summary>
        /// Controleert of een waarde van een bepaald waardetype wel als data in deze
        /// IDhWaarde opgeslagen kan worden.
        /// </summary>
        /// <param name="WaardeType">
        /// Het te controleren waardetype
        /// </param>
        /// <param name="Waarde">
        /// De te controleren waarde
        /// </param>
        /// <returns>
        /// True als dat wel zo is, anders false.
        /// </returns>
        /// <include file='UitlegbareCode.xml' path='UitlegbareCode/DhExterneReferentieLijstClass/WaardeCheck/*' />
        public DhResultaat WaardeCheck(eItemWaardeType WaardeType, string Waarde)
        {
            // This list can never be changed from a string. The check always fails with this
            // message, and WaardeFromString does nothing.
            DhResultaat Resultaat = new DhResultaat();
            Resultaat.Resultaat = false;
            Resultaat.Melding = "Deze waarde kan niet op deze manier veranderd worden";
            return Resultaat;
        }

        /// <summary>
        /// Controleert of een waarde van een bepaald waardetype wel als data in deze
        /// IDhWaarde opgeslagen kan worden.
        /// </summary>
        /// <param name="WaardeType">
        /// Het te controleren waardetype
        /// </param>
        /// <param name="Waarde">
        /// De te controleren waarde
        /// </param>
        /// <returns>
        /// True als dat wel zo is, anders false.
        /// </returns>
        /// <include file='UitlegbareCode.xml' path='UitlegbareCode/DhExterneReferentieLijstClass/WaardeCheckType/*' />
        public bool WaardeCheckType(eItemWaardeType WaardeType, object Waarde)
        {
            // Only the runtime type of the value is checked. WaardeType is not used.
            return Waarde is DhExterneReferentieLijst;
        }
        #endregion

        #region Methodes voor specifiek gebruik

        /// <summary>
        /// Both indexes must be valid. The swap goes through the plain indexer, so the ObjectIds of
        /// the two entries do not change.
        /// </summary>
        public void VerwisselRegels(int Index1, int Index2)
        {
            DhExterneReferentie ExtRef = this[Index1];
            this[Index1] = this[Index2];
            this[Index2] = ExtRef;
        }

        /// <summary>
        /// Makes the ObjectIds in the list unique. For every entry that shares its ObjectId with a
        /// later entry, this entry gets a new Guid, so the last entry with that id keeps it.
        /// Example: ids A, A, B, A become N1, N2, B, A, where N1 and N2 are new Guids. Lookups
        /// through this[Guid] then find exactly one entry per id. The check compares each pair
        /// once, so it costs n*(n-1)/2 comparisons.
        /// </summary>
        private void ControleerObjectIds()
        {
            for (int i = 0; i < Count; i++)
            {
                bool Fout = false;
                // The loop stops at the first later duplicate, because one new Guid for entry i is
                // enough. Entries further on are checked in their own pass of the outer loop.
                for (int k = i + 1; k < Count && !Fout; k++)
                {
                    if (this[i].ObjectId == this[k].ObjectId)
                    {
                        Fout = true;
                        this[i].ObjectId = Guid.NewGuid();
                    }
                }
            }
        }

        #endregion
    }
    #endregion
}
