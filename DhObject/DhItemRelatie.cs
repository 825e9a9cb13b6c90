/*
 * Serves as an item whose Waarde is a DhRelatie, and makes that relation's Ouder point back to the
 * item holding it. WaardeType is fixed at DhRelatie, and setting it throws. ContextEquals and
 * ContextReplace accept only another DhItemRelatie. ContextCopy builds a new instance from the
 * base context copy through a private constructor and keeps the same Ouder. Binary and XML data
 * consist of version 1 followed by the base item data.
 */
#region

using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml;
using LorsaLin;
using DorviNo;

#endregion

namespace DhObject
{
    [ClassInterface(ClassInterfaceType.None)]
    public class DhItemRelatie : DhItem
    {
        #region Private fields

        private const string mKlasseNaam = "DhObject.DhItemRelatie";

        #endregion

        #region Constructor

        public DhItemRelatie()
        {
        }

        public DhItemRelatie(DhItemRelatie Object)
            : base(Object)
        {
        } // DhItemRelatie

        public DhItemRelatie(Guid ItemId)
            : base(ItemId)
        {
        } // DhItemRelatie

        /// <summary>
        /// Used by ContextCopy: it calls the base ContextReplace directly, so the type check in
        /// this class's own override is not applied to the given item.
        /// </summary>
        private DhItemRelatie(DhItem Item)
        {
            ObjectId = Item.ObjectId;
            base.ContextReplace(Item);
        }

        #endregion

        #region Public overriden Properties

        public override string KlasseAfbeeldNaam => "Relatie";

        public override eItemWaardeType WaardeType
        {
            get => eItemWaardeType.DhRelatie;
            set => throw new DhException("WaardeType van DhItemRelatie kan niet gezet worden");
        }

        public override object Waarde
        {
            get => base.Waarde;
            // Any DhRelatie assigned gets this item as Ouder before it is stored; other values,
            // including null, are stored unchanged.
            set
            {
                // bij zetten wordt het Ouder object van de relatie gezet
                var relatie = value as DhRelatie;
                if (relatie != null)
                {
                    relatie.Ouder = this;
                }
                base.Waarde = value;
            }
        }

        public DhRelatie Relatie
        {
            // Gives null when the stored Waarde is not a DhRelatie.
            get => Waarde as DhRelatie;
            set => Waarde = value;
        }
        #endregion

        #region Public overriden functions / events

        public override bool Equals(IDhBasisObject PA)
        {
            return base.Equals(PA);
        }

        public override IDhBasisObject Copy()
        {
            return new DhItemRelatie(this);
        }

        public override bool ContextEquals(IDhBasisObject Obj)
        {
            // Comparing context with another item type throws DhException instead of returning
            // false.
            if (!(Obj is DhItemRelatie))
            {
                throw new DhException("Illegale aanroep van DhItemRelatie.ContextEquals");
            }
            return base.ContextEquals(Obj);
        } // ContextEquals

        public override IDhBasisObject ContextCopy()
        {
            var item = base.ContextCopy() as DhItem;
            // Ouder is set on the new instance explicitly.
            return new DhItemRelatie(item) { Ouder = Ouder };
        }

        public override void ContextReplace(IDhBasisObject Obj)
        {
            if (!(Obj is DhItemRelatie))
            {
                throw new DhException("Illegale aanroep van DhItemRelatie.ContextReplace");
            }
            base.ContextReplace(Obj);
        } // ContextReplace

        public override void Write(BinaryWriter Bestand)
        {
            const int versie = 1;
            Bestand.Write(versie);
            base.Write(Bestand);
        } // Write

        public override void Read(BinaryReader Bestand)
        {
            // Only version 1 is accepted; any other number throws.
            var versie = Bestand.ReadInt32();
            if (versie < 1 || versie > 1)
            {
                throw new DhException("Illegaal versienummer bij lezen van DhItemRelatie");
            }
            if (versie >= 1)
            {
                base.Read(Bestand);
            }
        } // Read

        public override void XmlWrite(XmlNode ParentNode)
        {
            // The base item data is written inside this element, and XmlRead reads it back from
            // the first child node.
            var el = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
            const int versie = 1;
            DhXml.XmlWriteVersion(el, versie);
            base.XmlWrite(el);
        } // XmlWrite

        public override void XmlRead(XmlNode Node)
        {
            var el = DhXml.XmlGetElement(Node);
            if (DhXml.XmlReadVersion(el, 1, mKlasseNaam) >= 1)
            {
                base.XmlRead(el.ChildNodes[0]);
            }
        } // XmlRead

        public override DhItem MaakAfhankelijkItem(DhItem ItemBron)
         {
            // Passes this item's ObjectId to the Guid constructor and sets BronItem to the given
            // item.
            return new DhItemRelatie(ObjectId) { BronItem = ItemBron };
        } // MaakAfhankelijkItem

        public override DhItem MaakZelfstandigItem()
        {
            // Starts from an empty instance and hands it to VulZelfstandigItemIn before returning
            // it.
            var obj = new DhItemRelatie();
            VulZelfstandigItemIn(obj);
            return obj;
        } // MaakZelfstandigItem

        #endregion
    } // DhItemRelatie
} //namespace
