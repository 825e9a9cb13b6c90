/*
 * Gives a building-structure object its version-tagged binary and XML serialization on top of
 * DhDeelObject, plus model-based checks and maintenance. MagItem and MagBouwObject answer
 * placement questions through the item container and the object-type dictionary.
 * VerwijderItemOpbouwEnWezen removes an opbouw item and passes the removal on to each related
 * DhBouwObject. KopieerInclusiefKnijpfilters copies the object into another model. It also copies
 * the knijpfilters that its items' relations point to, and rewrites those relation entries to the
 * new ids.
 */
using LorsaLin;
using DorviNo;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml;
namespace DhObject
{
    [ClassInterface(ClassInterfaceType.None)]
    public class DhOpbouwObject : DhDeelObject
    {
        /// <summary>
        /// Used as the XML element name when writing, and passed as the expected name when reading
        /// the version.
        /// </summary>
        private const string mKlasseNaam = "DhObject.DhOpbouwObject";
        public DhOpbouwObject()
            : base()
        {

        }
        public DhOpbouwObject(DhOpbouwObject Object)
            : base(Object)
        {
        }
        public DhOpbouwObject(Guid id)
            : base(id)
        {
        }
        public DhOpbouwObject(Guid id, string Naam)
            : base(id, Naam)
        {
        }
        public DhOpbouwObject(DhDbKlasseEnum KlasseEnum)
            : base(KlasseEnum)
        {
        }
        /// <summary>
        /// Used only by ContextCopy. The ContextReplace override in this class accepts only
        /// DhOpbouwObject arguments and would throw for a plain DhDeelObject.
        /// </summary>
        private DhOpbouwObject(DhDeelObject DeelObject)
            : base()
        {
            ObjectId = DeelObject.ObjectId;
            base.ContextReplace(DeelObject); //Recursie via base voorkomen
        }
        public override bool Equals(IDhBasisObject PA)
        {
            return base.Equals(PA);
        }
        public override IDhBasisObject Copy()
        {
            return new DhOpbouwObject(this);
        }
        /// <summary>
        /// Contextgelijkheid dus ook gelijke Guid!!
        /// </summary>
        public override bool ContextEquals(IDhBasisObject Obj)
        {
            // Both context methods throw DhException for other types instead of returning false.
            if (!(Obj is DhOpbouwObject))
                throw new DhException("Illegale aanroep van DhOpbouwObject.ContextEquals");
            DhOpbouwObject OpbouwObject = Obj as DhOpbouwObject;
            return base.ContextEquals(OpbouwObject);
        }
        public override IDhBasisObject ContextCopy()
        {
            // Wraps the base context copy in a new DhOpbouwObject through the private constructor,
            // so the result has this class's type.
            return new DhOpbouwObject(base.ContextCopy() as DhDeelObject);
        }
        public override void ContextReplace(IDhBasisObject Obj)
        {
            if (!(Obj is DhOpbouwObject))
                throw new DhException("Illegale aanroep van DhOpbouwObject.ContextReplace");
            DhOpbouwObject OpbouwObject = Obj as DhOpbouwObject;
            base.ContextReplace(OpbouwObject);
        }
        public override void Write(BinaryWriter Bestand)
        {
            // The binary layout is an Int32 version (currently 1) followed by the base data, and
            // Read must consume it in the same order.
            int tVersie = 1;
            Bestand.Write(tVersie);
            base.Write(Bestand);
        }
        public override void Read(BinaryReader Bestand)
        {
            int tVersie = Bestand.ReadInt32();
            // Only version 1 is accepted; any other value throws before any base data is read.
            if (tVersie < 1 || tVersie > 1)
                throw new DhException("Illegaal versienummer bij lezen van DhOpbouwObject");
            if (tVersie >= 1)
                base.Read(Bestand);
        }
        // XML serializen.
        public override void XmlWrite(XmlNode ParentNode)
        {
            // The base content is written inside an element named after mKlasseNaam, and XmlRead
            // reads it back from that element's first child node.
            XmlElement ParentElement = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
            DhXml.XmlWriteVersion((XmlNode)ParentElement, 1);
            base.XmlWrite((XmlNode)ParentElement);
        }
        // XML deserializen.
        public override void XmlRead(XmlNode Node)
        {
            XmlElement ParentElement = DhXml.XmlGetElement(Node);
            Int32 Versie = DhXml.XmlReadVersion((XmlNode)ParentElement, 1, mKlasseNaam);
            if (Versie >= 1)
                base.XmlRead(ParentElement.ChildNodes[0]);
        }

        #region OpbouwObject

        /// <summary>
        /// Bepaal of een Item in het OpbouwObject voorkomt.
        /// </summary>
        public override bool MagItem(DhItem Item)
        {
            // Without a model there is no item container to look in, so the answer is false.
            if (Model == null)
                return false;
            DhDbObject ItemContainer = Model.GeefItemContainer(Klasse);
            // Membership is tested by ObjectId in the container that belongs to this object's
            // Klasse.
            if (!ItemContainer.Items.Contains(Item.ObjectId))
                return false;
            return true;
        }

        /// <summary>
        /// Bepaal of de opbouw van het OpbouwObject naast het gegeven BouwObject mag.
        /// </summary>
        public bool MagBouwObject(DhBouwObject BouwObject)
        {
            // Returns false when either class has no object type; otherwise this object's type
            // decides, using the BouwObject type's KlasseIndex.
            DhDbObjectType ObjectTypeOO = AldeRenDictionary.ObjectType(Klasse);
            if (ObjectTypeOO == null)
                return false;
            DhDbObjectType ObjectTypeBO = AldeRenDictionary.ObjectType(BouwObject.Klasse);
            if (ObjectTypeBO == null)
                return false;

            return ObjectTypeOO.MagOpbouwNaarBOT(ObjectTypeBO.KlasseIndex);
        }

        /// <summary>
        /// Opbouwitem verwijderen samen met alle afhankelijkheden.
        /// </summary>
        public void VerwijderItemOpbouwEnWezen(DhItemOpbouw OpbouwItem, string NaamPapa)
        {
            // The item must belong to this object; otherwise the method throws before removing
            // anything.
            if (OpbouwItem.DbObject != this)
                throw new DhException("Foute aanroep van VerwijderItemOpbouwEnWezen");
            //verwijder opbouwitem
            VerwijderItem(OpbouwItem);
            //verwijder afhankelijkheden opbouwitem
            if (OpbouwItem.Relatie != null)
            {
                for (int iR = 0; iR < OpbouwItem.Relatie.Count; iR++)
                {
                    // Each relation entry is an object id looked up in Model. Entries that do not
                    // resolve to a DhBouwObject are skipped, and each one found receives NaamPapa.
                    DhBouwObject BouwObject = Model[OpbouwItem.Relatie[iR]] as DhBouwObject;
                    if (BouwObject != null)
                        BouwObject.VerwijderItemOpbouwEnWezen(NaamPapa);
                }
            }
        }

        /// <summary>
        /// Kopieër OpbouwObject en alle opbouwitemrelaties: maak ook kopie van alle
        /// knijpfilters.
        /// </summary>
        public DhOpbouwObject KopieerInclusiefKnijpfilters(DhItemLijst Uitzonderingen
            , DhModel DoelModel)
        {
            DhOpbouwObject DoelObject = Copy() as DhOpbouwObject;
            // The copy is added to DoelModel and then given status DhNieuw.
            DoelModel.Objecten.Add(DoelObject);
            DoelObject.WijzigStatus = LorsaLin.eWijzigStatus.DhNieuw;

            DhItemLijst OpbouwItems = DoelObject.GeefOpbouwItems();
            foreach (DhItemOpbouw Item in OpbouwItems)
            {
                DhRelatie KnijpRelatie = Item.Relatie;
                if (KnijpRelatie != null && KnijpRelatie.Count > 0)
                {
                    // Items listed in Uitzonderingen keep their knijpfilter references unchanged;
                    // a null list means every item is processed.
                    if ((Uitzonderingen == null) || (Uitzonderingen[Item.ObjectId] == null))
                    {
                        for (int iR = 0; iR < KnijpRelatie.Count; iR++)
                        {
                            // Filters are looked up in this object's Model, and their copies go
                            // into DoelModel. For example, a relation holding ids A and B, both
                            // knijpfilters, gets two new filters, and its entries are replaced by
                            // their ids; an id that is not a knijpfilter stays as it is.
                            DhKnijpFilter KFOud = Model[KnijpRelatie[iR]] as DhKnijpFilter;
                            if (KFOud != null)
                            {
                                DhKnijpFilter KFNieuw = KFOud.Copy() as DhKnijpFilter;
                                DoelModel.Objecten.Add(KFNieuw);
                                KFNieuw.WijzigStatus = LorsaLin.eWijzigStatus.DhNieuw;
                                KnijpRelatie[iR] = KFNieuw.ObjectId;
                            }
                        }
                    }
                }
            }
            return DoelObject;
        }
        #endregion // OpbouwObject

        /// <summary>
        /// Lees versie 1
        /// </summary>
        protected void XmlReadVersie1(XmlNode ChildNode)
        {
            // Delegates directly to the base XmlRead with the given node, without reading a
            // version of its own.
            base.XmlRead(ChildNode);
        }
    }
}
