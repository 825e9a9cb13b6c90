using System;
using System.IO;
using Common.Logging;
using LorsaLin;
using BelroRia;
using DorviNo;
using DhDbData;
using DhEval;
using TorleVel;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Xml;
using DhCufDef;
using DhGeometrie;
using DhDocument;

namespace DhObject
{
	/// <summary>
	/// Referentie voor opbouwobject
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	public class DhBOTReferentie : DhRelatieReferentie
	{
		private const string mKlasseNaam = "DhObject.DhBOTReferentie"; 			//< Klassenaam voor de opslag

		/// <summary>
		/// ObjectId holds the sub-part item guid of the build-up part type, and this holds the
		/// build-up item within the object; both are needed to follow the reference.
		/// </summary>
		private Guid mItemId;													//< De identificatie van het item in het boutobject

		#region Basis

		/// <summary>
		/// Constructor
		/// </summary>
		public DhBOTReferentie() : base()
		{
			mItemId = Guid.Empty;
		}

		/// <summary>
		/// Copy constructor
		/// </summary>
		/// <param name="Object">Te kopieren object</param>
		public DhBOTReferentie(DhBOTReferentie Object) : base(Object)
		{
			this.mItemId = Object.mItemId;
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="ObjectGuid"></param>
		/// <param name="ItemGuid"></param>
		public DhBOTReferentie(Guid ObjectGuid, Guid ItemGuid)
		{
			this.mItemId = ItemGuid;
			ObjectId = ObjectGuid;
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="Item">Het item waarnaar de referentie moet verwijzen</param>
		public DhBOTReferentie(DhItem Item)
		{
			// Only build-up items are accepted; any other item type is rejected before any field
			// is set.
			if (Item is DhItemOpbouw == false)
				throw new DhException("Illegaal item in de DhBOTReferentie constructor");
			mItemId = Item.ObjectId;
			DhDbObject Object = Item.DbObject;
			// For a building object the item is taken over from its source item, so ObjectId is
			// always the sub-part guid of the owning build-up part, never of the building object.
			if (Object is DhBouwObject)
			{
				if (Item.BronItem == null)
					throw new DhException("Illegaal bouwobject in de DhBOTReferentie constructor");
				Object = Item.BronItem.DbObject;
			}
			DhDbObjectType OpbouwDeel = AldeRenDictionary.ObjectType(Object.Klasse);
			if (OpbouwDeel == null)
				throw new DhException("Illegaal opbouwdeelobject in de DhBOTReferentie constructor");
			ObjectId = OpbouwDeel.DeelobjectItemGuid;
		}

		/// <summary>
		/// Geeft aan of de referentie leeg is
		/// </summary>
		public override bool IsLeeg {
			get {
				return ObjectId == Guid.Empty;
			}
		}

		/// <summary>
		/// De item-identificatie (identificatie van het opbouwobject)
		/// </summary>
		public override Guid ItemId {
			get {
				return mItemId;
			}
			set {
				mItemId = value;
			}
		}

		/// <summary>
		/// Vergelijk deze referentie
		/// </summary>
		/// <param name="obj">Object tov. welke je wilt testen</param>
		/// <returns>True als ze gelijk zijn</returns>
		public override bool Equals(IDhBasisObject obj)
		{
			// Two references with the same ObjectId but a different item guid are unequal; for
			// other types only the base comparison counts.
			if ((obj is DhBOTReferentie) && ((obj as DhBOTReferentie).mItemId.CompareTo(mItemId) != 0))
				return false;
			return base.Equals(obj);
		}

		/// <summary>
		/// Kopieer deze referentie
		/// </summary>
		/// <returns>De kopie</returns>
		public override IDhBasisObject Copy()
		{
			return new DhBOTReferentie(this);
		}
		#endregion

		#region IO

		/// <summary>
		/// Schrijf deze referentie
		/// </summary>
		/// <param name="Bestand">Het bestand waarin je schrijft</param>
		public override void Write(BinaryWriter Bestand)
		{
			int versie = 1;
			Bestand.Write(versie);
			// The item guid is written as its 16 raw bytes before the base data; Read must take
			// them in the same order and length.
			Bestand.Write(mItemId.ToByteArray());
			base.Write(Bestand);
		}

		/// <summary>
		/// Lees deze referentie
		/// </summary>
		/// <param name="Bestand">Het bestand vanwaar je leest</param>
		public override void Read(BinaryReader Bestand)
		{
			int versie = Bestand.ReadInt32();
			if (versie < 1 || versie > 1)
				throw new DhException("Illegaal versienummer bij lezen van DhBOTReferentie");
			if (versie >= 1)
			{
				mItemId = new Guid(Bestand.ReadBytes(16));
				base.Read(Bestand);
			}
		}

		/// <summary>
		/// Dump deze instantie naar de console
		/// </summary>
		public override void Dump()
		{
			Console.Write("Object: ");
			Console.WriteLine(mKlasseNaam);
			Console.Write("Item Id: ");
			Console.WriteLine(mItemId.ToString());
			base.Dump();
		}

		/// <summary>
		/// Schrijf deze referentie
		/// </summary>
		/// <param name="ParentNode">Het bovenliggende knooppunt</param>
		public override void XmlWrite(XmlNode ParentNode)
		{
			XmlElement Node = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
			DhXml.XmlWriteVersion(Node, 1);

			base.XmlWrite(Node);
			// The item guid is written as an attribute after the base child element, and read back
			// in the same manner.
			DhXml.XmlWriteAttribute(Node, "ItemGuid", mItemId);
		}

		/// <summary>
		/// Lees deze referentie
		/// </summary>
		/// <param name="Node">Dit knooppunt wordt gelezen</param>
		public override void XmlRead(XmlNode Node)
		{
			XmlElement eNode = DhXml.XmlGetElement(Node);
			if (DhXml.XmlReadVersion(eNode, 1, mKlasseNaam) >= 1) {
				base.XmlRead(eNode.ChildNodes[0]);
				mItemId = DhXml.XmlReadGuid(eNode, "ItemGuid", mKlasseNaam);
			}
		}
		#endregion

		#region Referentie

		/// <summary>
		/// Geef de betreffende index van de boobject-types waarin het opbouwobject moet voorkomen.
		/// </summary>
		/// <param name="Model">Het model</param>
		/// <param name="DbObject">Het object</param>
		/// <returns>De BOT-index</returns>
		internal override List<int> GeefBOTIndexen(DhModel Model, DhDbObject DbObject)
		{
			List<int> Result = new List<int>();
			DhDbObjectType Relatie = AldeRenDictionary.ObjectTypeOpDeelItemGuid(ObjectId);
			if (Relatie == null)
			{
				return Result;
			}
			// A negative BOTIndex falls back to the class index, as in the sub-part reference;
			// that type then gives its list of build-up indexes.
			int BOTIndex = Relatie.BOTIndex;
			if (BOTIndex < 0)
				BOTIndex = Relatie.KlasseIndex;
			Relatie = AldeRenDictionary.ObjectType(BOTIndex);
			// The list returned here belongs to the dictionary type, so changing it changes the
			// type.
			return Relatie.OpbouwBOTIndexen;
		}

		/// <summary>
		/// Geef de waarde van na het volgen van de referentie
		/// </summary>
		/// <param name="Model">Het model</param>
		/// <param name="DbObject">Het Model-object</param>
		/// <param name="DefaultMag">Of het item in de default gebruikt mag worden.</param>
		/// <param name="ForfaitairMag">Of het item in de forfaitaire berekeningswijze gebruikt mag worden.</param>
		/// <param name="WaardeType">Type van de waarde</param>
		/// <param name="Item">Het eindelement</param>
		/// <returns>De gevraagde waarde gegeven een Opbouw</returns>
		public override object GeefWaarde(DhModel Model, DhDbObject DbObject, bool DefaultMag, bool ForfaitairMag, out eItemWaardeType WaardeType, out DhItem Item)
		{
			WaardeType = eItemWaardeType.DhOnbepaald;
			Item = null;
			if (DbObject == null)
				return null;
			DhDbObjectenLijst Result = new DhDbObjectenLijst();
			// The item is looked up by the build-up item guid, not by ObjectId, unlike the
			// sub-part reference.
			DhItemOpbouw Opbouw = DbObject.Items[mItemId] as DhItemOpbouw;
			if (Opbouw != null && Opbouw.Relatie != null)
			{
				// De deelobject-identificaties toevoegen aan een DbObject-lijst
				for (int i = 0; i < Opbouw.Relatie.Count; i++)
					Result.Add(Model[Opbouw.Relatie[i]]);
			}
			// An empty list is returned, not null, when the item or its relation is missing; Item
			// is then null or an item without relations.
			Item = Opbouw;
			return Result;
		}

		/// <summary>
		/// Geef de naam van het object
		/// </summary>
		/// <param name="Model">Het betreffende model</param>
		/// <returns>De object naam</returns>
		public override string GeefObjectNaam(DhModel Model)
		{
			DhDbObjectType Object = AldeRenDictionary.ObjectTypeOpDeelItemGuid(ObjectId);
			string Naam = Object.AfbeeldNaam;
			// With no matching item the name is only the display name of the type, for example
			// "Wand" instead of "Wand.Dikte".
			DhItem Item = Model.GeefItemContainer(Object.KlasseEnum).Items[mItemId];
			if (Item != null)
			{
				Naam += "." + Item.Naam;
			}
			return Naam;
		}

		/// <summary>
		/// Geef het item pad
		/// </summary>
		/// <param name="Model"></param>
		/// <param name="StartObject"></param>
		/// <returns></returns>
		public override DhItemLijst GeefItemPad(DhModel Model, DhDbObject StartObject)
		{
			DhItemLijst Result = new DhItemLijst();
			if (StartObject == null)
				return Result;
			DhItemOpbouw Opbouw = StartObject.Items[mItemId] as DhItemOpbouw;
			if (Opbouw != null)
				Result.Add(Opbouw);
			return Result;
		}

		#endregion
	}
}
