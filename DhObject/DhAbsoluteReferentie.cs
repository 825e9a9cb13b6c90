using System;
using System.Runtime.InteropServices;
using System.Xml;
using LorsaLin;

namespace DhObject
{
	/// <summary>
	/// Datahandling object met een referentie naar een ander object.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	public class DhAbsoluteReferentie : DhReferentie
	{
		private const string mKlasseNaam = "DhObject.DhAbsoluteReferentie";
		/// <summary>
		/// Guid.Empty means the reference is to the DbObject itself and not to one of its items.
		/// </summary>
		private Guid mItemId; // The guid of the item in the DbObject being referred to.
		private eRefWaardeIndicatie mIndicatie;
		
		#region Constructoren

		/// <summary>
		/// Defaultconstructor
		/// </summary>
		public DhAbsoluteReferentie(): base()
		{
			mItemId = Guid.Empty;
			mIndicatie = eRefWaardeIndicatie.WaardeIndicatie;
		}
		
		/// <summary>
		/// Copyconstructor.
		/// </summary>
        public DhAbsoluteReferentie(DhAbsoluteReferentie Object)
            : base(Object)
        {
			// The object id is copied here explicitly next to the base copy.
			ObjectId = Object.ObjectId;
            mItemId = Object.mItemId;
			mIndicatie = Object.mIndicatie;
        }

		/// <summary>
		/// Constructor with DhItem and DhRefWaardeIndicatie
		/// </summary>
		/// <param name="Item">Refererende DhItem</param>
		/// <param name="RefWaardeIndicatie">Referentie waarde indicatie</param>
		public DhAbsoluteReferentie(DhItem Item, eRefWaardeIndicatie RefWaardeIndicatie)
			: base()
        {
			mItemId = Item.ObjectId;
			ObjectId = Item.DbObject.ObjectId;
			mIndicatie = RefWaardeIndicatie;
        }


		/// <summary>
		/// Constructor with DhDbObject and DhRefWaardeIndicatie
		/// </summary>
		/// <param name="DbObject">Refererende DbObject</param>
		/// <param name="RefWaardeIndicatie">Referentie waarde indicatie</param>
		public DhAbsoluteReferentie(DhDbObject DbObject, eRefWaardeIndicatie RefWaardeIndicatie)
			: base()
        {
			mItemId = Guid.Empty;
			ObjectId = DbObject.ObjectId;
			mIndicatie = RefWaardeIndicatie;
        }
		
		#endregion


		#region Properties

		/// <summary>
		/// Het bron item Guid.
		/// </summary>
		public override Guid ItemId
		{
			get
			{
				return mItemId;
			}
			set
			{
				mItemId = value;
			}
		}

		/// <summary>
		/// Referentie waarde indicatie Waarde/Onzeker/Onbekend
		/// </summary>
		public eRefWaardeIndicatie Indicatie
		{
			get
			{
				return mIndicatie;
			}
			set
			{
				mIndicatie = value;
			}
		}
		#endregion


		#region Functies

		/// <summary>
		/// Kijkt of de opgegeven DhAbsoluteReferentie equal is aan deze DhAbsoluteReferentie.
		/// </summary>
		/// <param name="obj">Te vergelijken object</param>
		/// <returns>Boolean</returns>
		public override bool Equals(IDhBasisObject obj)
		{
			if (obj is DhAbsoluteReferentie)
			{
				DhAbsoluteReferentie Object = obj as DhAbsoluteReferentie;
				// Item id and indication are checked only when obj is a DhAbsoluteReferentie; for
				// other types the result comes from the base comparison alone.
				if (Object.mItemId.CompareTo(mItemId) != 0)
				{
					return false;
				}
				if (Object.mIndicatie != mIndicatie)
				{
					return false;
				}
			}

			return base.Equals(obj);
		}
		
		/// <summary>
		/// Standaard functie voor het maken van een momentopname kopie van een
		/// datahandling object.
		/// </summary>
		/// <returns>Kopie van DhAbsoluteReferentie object</returns>
		public override IDhBasisObject Copy()
		{
			return new DhAbsoluteReferentie(this);
		}

		/// <summary>
		/// Schrijft dit object naar een BinaryWriter.
		/// </summary>
		/// <param name="Bestand">BinaryWriter</param>
		public override void Write(System.IO.BinaryWriter Bestand)
		{
			int Versienummer = 1;	// Versie 1
			Bestand.Write(Versienummer);
			// Layout: version, 16-byte item guid, indication as int32, then the base data. Read
			// uses the same order.
			Bestand.Write(mItemId.ToByteArray());
			int Indicatie = (int)mIndicatie;
			Bestand.Write(Indicatie);
			base.Write(Bestand);
		}

		/// <summary>
		/// Leest dit object vanuit een BinaryReader.
		/// </summary>
		/// <param name="Bestand">BinaryReader</param>
		public override void Read(System.IO.BinaryReader Bestand)
		{
			int Versienummer = Bestand.ReadInt32();

			if (Versienummer < 1 || Versienummer > 1)
			{
				throw new DhException("Illegaal versienummer bij lezen van DhAbsoluteReferentie");
			}

			if (Versienummer >= 1)
			{
				// A Guid is always written as 16 bytes by ToByteArray, so exactly 16 bytes are
				// read back.
				mItemId = new Guid(Bestand.ReadBytes(16));
				int Indicatie = Bestand.ReadInt32();
				// The int is cast without a range check, so an unknown value gives an enum value
				// with no name.
				mIndicatie = (eRefWaardeIndicatie)Indicatie;
				base.Read(Bestand);
			}
		}
		
        /// <summary>
        /// Geef de inhoud van dit object weer op de commandline.
        /// </summary>
		public override void Dump()
		{
			Console.Write("Object: ");
			Console.WriteLine(mKlasseNaam);
			Console.Write("Item Id: ");
			Console.WriteLine(mItemId.ToString());
			Console.Write("Waarde indicatie: ");
			Console.WriteLine(mIndicatie.ToString());
			base.Dump();
		}

		/// <summary>
		/// Schrijft dit object naar XML.
		/// </summary>
		/// <param name="ParentNode">XML parent node</param>
		public override void XmlWrite(XmlNode ParentNode)
		{
			XmlElement Node = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
			DhXml.XmlWriteVersion(Node, 1);
			// The base data is written as the first child element; the own fields are attributes
			// on this node.
			base.XmlWrite(Node);
			DhXml.XmlWriteAttribute(Node, "ItemGuid", mItemId);
			int Indicatie = (int)mIndicatie;
			DhXml.XmlWriteAttribute(Node, "Indicatie", Indicatie);
		}

		/// <summary>
		/// Leest dit object vanuit XML.
		/// </summary>
		/// <param name="Node">XML node</param>
		public override void XmlRead(XmlNode Node)
		{
			XmlElement XMLver = DhXml.XmlGetElement(Node);
			int Versienummer = DhXml.XmlReadVersion(XMLver, 1, mKlasseNaam);
			if (Versienummer >= 1)
			{
				// The base is read from the first child node, in line with XmlWrite.
				base.XmlRead(XMLver.ChildNodes[0]);
				mItemId = DhXml.XmlReadGuid(XMLver, "ItemGuid", mKlasseNaam);
				int Indicatie = DhXml.XmlReadInt(XMLver, "Indicatie", mKlasseNaam);
				mIndicatie = (eRefWaardeIndicatie)Indicatie;
			}
		}

		#endregion
	}
}
