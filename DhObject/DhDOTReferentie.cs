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
	/// Referentie voor opbouwdeelobject
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	public class DhDOTReferentie : DhRelatieReferentie
	{
		/// <summary>
		/// Name of the XML element this class writes and checks on read, so renaming it makes
		/// stored XML unreadable.
		/// </summary>
		private const string mKlasseNaam = "DhObject.DhDOTReferentie"; 			//< Klassenaam voor de opslag

		#region Basis

		/// <summary>
		/// Constructor
		/// </summary>
		public DhDOTReferentie() : base()
		{
		}

		/// <summary>
		/// Copy constructor
		/// </summary>
		/// <param name="Object">Te kopieren object</param>
		public DhDOTReferentie(DhDOTReferentie Object) : base(Object)
		{
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="ObjectGuid"></param>
		public DhDOTReferentie(Guid ObjectGuid)
		{
			// Only the sub-part item guid is set; everything else keeps its base defaults.
			ObjectId = ObjectGuid;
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
		/// Vergelijk deze referentie
		/// </summary>
		/// <param name="obj">Object tov. welke je wilt testen</param>
		/// <returns>True als ze gelijk zijn</returns>
		public override bool Equals(IDhBasisObject obj)
		{
			return base.Equals(obj);
		}

		/// <summary>
		/// Kopieer deze referentie
		/// </summary>
		/// <returns>De kopie</returns>
		public override IDhBasisObject Copy()
		{
			return new DhDOTReferentie(this);
		}
		#endregion

		#region IO

		/// <summary>
		/// Schrijf deze referentie
		/// </summary>
		/// <param name="Bestand">Het bestand waarin je schrijft</param>
		public override void Write(BinaryWriter Bestand)
		{
			// Binary layout is the version number followed by the base data; Read rejects every
			// version except 1.
			int versie = 1;
			Bestand.Write(versie);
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
				throw new DhException("Illegaal versienummer bij lezen van DhDOTReferentie");
			if (versie >= 1)
			{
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
		}

		/// <summary>
		/// Lees deze referentie
		/// </summary>
		/// <param name="Node">Dit knooppunt wordt gelezen</param>
		public override void XmlRead(XmlNode Node)
		{
			// The base data is expected as the first child of this element, as XmlWrite puts it
			// there.
			XmlElement eNode = DhXml.XmlGetElement(Node);
			if (DhXml.XmlReadVersion(eNode, 1, mKlasseNaam) >= 1)
				base.XmlRead(eNode.ChildNodes[0]);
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
			// The dictionary is looked up by the sub-part item guid held in ObjectId; an unknown
			// guid gives an empty list, not an error.
			DhDbObjectType Relatie = AldeRenDictionary.ObjectTypeOpDeelItemGuid(ObjectId);
			if (Relatie == null)
			{
				return Result;
			}
			// A negative BOTIndex means the type has no separate build-up type, so its own class
			// index stands in for it.
			if (Relatie.BOTIndex < 0)
				Result.Add(Relatie.KlasseIndex);
			else
				Result.Add(Relatie.BOTIndex);
			return Result;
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
		/// <returns>De gevraagde deelobjecten</returns>
		public override object GeefWaarde(DhModel Model, DhDbObject DbObject, bool DefaultMag, bool ForfaitairMag, out eItemWaardeType WaardeType, out DhItem Item)
		{
			WaardeType = eItemWaardeType.DhOnbepaald;
			Item = null;
			if (DbObject == null)
				return null;
			DhDbObjectenLijst Result = new DhDbObjectenLijst();
			// First the sub-part item on the object itself; when it is missing, the object may be
			// the requested sub-part.
			DhItemDeelObject Deel = DbObject.Items[ObjectId] as DhItemDeelObject;
			if (Deel == null)
			{
				// Het object zelf kan het gevraagde deelobject zijn
				DhDbObjectType ObjectType = AldeRenDictionary.ObjectType(DbObject.Klasse);
				if (ObjectType == null)
					return null;
				// Only the object itself is returned here, and Item stays null because no sub-part
				// item was followed.
				if (ObjectType.DeelobjectItemGuid == ObjectId)
				{
					Result.Add(DbObject);
					return Result;
				}
				return null;
			}
			if (Deel.Relatie == null)
				return null;
			// De deelobject-identificaties toevoegen aan een DbObject-lijst
			for (int i = 0; i < Deel.Relatie.Count; i++)
				Result.Add(Model[Deel.Relatie[i]]);
			Item = Deel;
			return Result;
		}

		/// <summary>
		/// Geef de naam van het object
		/// </summary>
		/// <param name="Model">Het betreffende model</param>
		/// <returns>De object naam</returns>
		public override string GeefObjectNaam(DhModel Model)
		{
			// As in GeefBOTIndexen, an unknown sub-part item has no type, and a negative BOTIndex
			// means the type's own class index stands in for it.
			DhDbObjectType Object = AldeRenDictionary.ObjectTypeOpDeelItemGuid(ObjectId);
			if (Object == null)
				return DhWaarde.NullString;
			DhDbObjectType Opbouw = AldeRenDictionary.ObjectType(Object.BOTIndex < 0 ? Object.KlasseIndex : Object.BOTIndex);
			return " " + Object.AfbeeldNaam + " (" + Opbouw.AfbeeldNaam + ")";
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
			// The path holds at most one item: the sub-part item of the start object, or nothing
			// when it is absent.
			DhItemDeelObject Deel = StartObject.Items[ObjectId] as DhItemDeelObject;
			if (Deel != null)
				Result.Add(Deel);
			return Result;
		}

		#endregion
	}
}
