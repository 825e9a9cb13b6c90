using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml;
using LorsaLin;

namespace DhObject
{
	/// <summary><para>
	/// DhDbObjectReferentie is bedoeld om een verwijzing naar een database object te maken. Als het object wordt gekopieerd
	/// kan de referentie naar het nieuwe object verplaatst worden. Bij het schrijven, lezen en vergelijken wordt alleen
	/// de ObjectId beschouwd.</para><para>
	/// Als het verwezen object een containerobject is en wordt verwezen in een niet boomstructuur dan wordt verondersteld
	/// dat voor het gekopieerde containerobject de itemdeel is toegevoegd.</para><para>
	/// Een DhDbObjectReferentie wordt primair gebruikt voor het opslaan en leggen van relaties tussen containerobjecten
	/// en databaseobject via het attribuut AttribuutDbObjectReferentie.</para><para>
	/// De klasse wordt ook gebruikt om terugverwijzingen (DhTerugVerwijzingen) en eindverwijzingen (DhEindVerwijzingen) op te slaan.</para></summary>
	[ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
	public class DhDbObjectReferentie : DhReferentie
	{
		private const string mKlasseNaam = "DhObject.DhDbObjectReferentie";

		/// <summary>
		/// Constructor
		/// </summary>
		public DhDbObjectReferentie()
		: base()
		{
		}

		/// <summary>
		/// Copy Constructor
		/// </summary>
		///
		/// <param name="Object">
		/// De te kopieeren DhDbObject
		/// </param>
		public DhDbObjectReferentie(DhDbObjectReferentie Object) : base(Object)
		{
		}

		/// <summary>
		/// Constructor die bij de te maken referentie ook object id opgeeft
		/// </summary>
		///
		/// <param name="ObjectGuid">
		/// De Guid van het object waarnaar wordt verwezen
		/// </param>
		public DhDbObjectReferentie(Guid ObjectGuid) : this()
		{
			// The GUID alone is stored; the referenced object is looked up in the model on each
			// use, so a reference to an object not yet in the model is allowed.
			ObjectId = ObjectGuid;
		}

		/// <summary>
		/// Constructor die bij de te maken referentie ook object opgeeft
		/// </summary>
		///
		/// <param name="DbObject">
		/// Het object waarnaar wordt verwezen
		/// </param>
		public DhDbObjectReferentie(DhDbObject DbObject) : this()
		{
			// Only the id is copied, so later changes to DbObject are seen through the model
			// rather than held here; a null DbObject throws here.
			ObjectId = DbObject.ObjectId;
		}

		/// <summary>
		/// Geeft true als de referentie leeg is, dat wil zeggen geen object id heeft.
		/// </summary>
		public override bool IsLeeg
		{
			get
			{
				// Guid.Empty is the marker for "no reference", so a reference built with an empty
				// GUID is treated as unset everywhere IsLeeg is checked.
				return (ObjectId == Guid.Empty);
			}
		}

		/// <summary>
		/// Stelt vast of het huidige object en bijbehorende eigenschappen hetzelfde zijn als het opgegeven object.
		/// </summary>
		/// <returns>
		/// Retourneert true als het opgegeven object hetzelfde is als dit object, en anders false. Bij vergelijken
		/// wordt alleen naar de objectid gekeken, niet naar de inhoud van het object waarnaar wordt verwezen.
		/// </returns>
		/// <param name="obj">Het te vergelijken object</param>
		public override bool Equals(IDhBasisObject obj)
		{
			// Comparison goes through the base class on the object id only, not the content of the
			// referenced object.
			return(base.Equals(obj));
		}

		/// <summary>
		/// Kopie maken
		/// </summary>
		///
		/// <remarks>
		/// Deze functie maakt een echte kopie van de DhDbObjectReferentie, de te retourneren object is dus geen referentie naar
		/// het huidige object.
		/// </remarks>
		///
		/// <returns>Nieuwe DhBasisObject als kopie van dit object</returns>
		public override IDhBasisObject Copy()
		{
			return new DhDbObjectReferentie(this);
		}

		/// <summary>
		/// Schrijf dit object naar een binair bestand als versie 1 data block
		/// </summary>
		///
		/// <param name="Bestand">BinaryWriter door wie opgeroepen om weg te schrijven</param>
		public override void Write(BinaryWriter Bestand)
		{
			int Versie;

			// The version int comes first in the block and Read rejects anything but 1, so raising
			// it here needs a matching branch in Read.
			Versie = 1;
			Bestand.Write(Versie);
			base.Write(Bestand);
		}

		/// <summary>
		/// Lees dit object uit een binair bestand van een versie 1 data block
		/// </summary>
		///
		/// <param name="Bestand">BinaryReader door wie opgeroepen om van te lezen</param>
		/// <exception cref="DhBasis.DhException">
		/// Exceptions treden op bij onjuiste of onverwachte versie
		/// </exception>
		public override void Read(BinaryReader Bestand)
		{
			int Versie;

			Versie = Bestand.ReadInt32();
			// Only version 1 is accepted; a block from a newer writer fails here instead of being
			// read wrongly.
			if((Versie < 1) || (Versie > 1))
			{
				throw new DhException("Illegaal versienummer bij lezen van DhDbObjectReferentie");
			}

			if(Versie >= 1)
			{
				base.Read(Bestand);
			}
		}

		/// <summary>
		/// Schrijf de gegevens van dit object naar de console
		/// </summary>
		public override void Dump()
		{
			Console.Write("Object: ");
			Console.WriteLine(mKlasseNaam);

			base.Dump();
		}

		/// <summary>
		/// Schrijf dit object naar een XML file als een versie 1 XML element.
		/// </summary>
		///
		/// <param name="ParentNode">De XmlNode waaronder het Xml element wordt geschreven</param>
		public override void XmlWrite(System.Xml.XmlNode ParentNode)
		{
			XmlElement elemDbObjRef;

			// The element name is the class name, which XmlReadVersion checks when reading, so
			// renaming mKlasseNaam breaks reading of saved XML.
			elemDbObjRef = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);

			DhXml.XmlWriteVersion(elemDbObjRef, 1);
			base.XmlWrite(elemDbObjRef);
		}

		/// <summary>
		/// Lees het DhDbObjectReferentie object uit een XML file van een versie 1 XML element.
		/// </summary>
		///
		/// <param name="Node">De XmlNode waaruit de data moet worden gelezen</param>
		/// <exception cref="DhBasis.DhException">
		/// Exceptions treden op bij onjuiste of onverwachte versie
		/// </exception>
		public override void XmlRead(System.Xml.XmlNode Node)
		{
			XmlElement elemDbObjRef;

			elemDbObjRef = DhXml.XmlGetElement(Node);

			if(DhXml.XmlReadVersion(elemDbObjRef, 1, mKlasseNaam) >= 1)
			{
				// The base data is expected as the first child of this element, as written by
				// base.XmlWrite in XmlWrite.
				base.XmlRead(elemDbObjRef.ChildNodes[0]);
			}
		}

		/// <summary>
		/// Geeft de BOT indexen van het object waarnaar verwezen wordt
		/// </summary>
		/// <param name="Model">Model waarin de referentie gegevens opgezocht moeten worden</param>
		/// <param name="DbObject">Object waarin de referentie voorkomt</param>
		/// <returns>Lijst met BOT indexen</returns>
		internal override List<int> GeefBOTIndexen(DhModel Model, DhDbObject DbObject)
		{
			DhDbObject	Object;
			DorviNo.DhDbObjectType ObjectType;
			List<int>	BOTIndexen;

			BOTIndexen = new List<int>();
			// A reference whose object is absent from the model yields an empty list rather than
			// an error.
			Object = Model[ObjectId];
			if(Object == null)
			{
				return BOTIndexen;
			}

			ObjectType = DorviNo.AldeRenDictionary.ObjectType(Object.Klasse);
			if(ObjectType == null)
			{
				return BOTIndexen;
			}
			// A negative BOTIndex means the type has none, so the class index is used instead;
			// exactly one index is returned whenever the type is known.
			if(ObjectType.BOTIndex < 0)
			{
				BOTIndexen.Add(ObjectType.KlasseIndex);
			}
			else
			{
				BOTIndexen.Add(ObjectType.BOTIndex);
			}

			return BOTIndexen;
		}

		/// <summary>
		/// Geef de waarde van de DhDbObjectReferentie
		/// </summary>
		///
		/// <param name="Model">
		/// Het DhModel waarin het database object zit
		/// </param>
		///
		/// <param name="DbObject">
		/// Het gegevensobject (waarschijnlijk deel) waarin dit attribuut voorkomt
		/// </param>
		///
		/// <param name="DefaultMag">
		/// Indicatie of het teruggeven van default waarde mag
		/// </param>
		///
		/// <param name="ForfaitairMag">
		/// Indicatie of het teruggeven van standaard forfaitaire waarde mag
		/// </param>
		///
		/// <param name="WaardeType">
		/// De manier waarop de standaardwaarde is afgeleid
		/// </param>
		///
		/// <param name="Item">
		/// Het item behorende bij de waarde als dit een gegevensobject heeft opgevraagd
		/// </param>
		///
		/// <returns>
		/// DhDbObject waarnaar wordt verwezen. Null als er niets wordt gevonden.
		/// </returns>
		public override object GeefWaarde(
			DhModel						Model,
			DhDbObject 					DbObject,
			bool						DefaultMag,
			bool						ForfaitairMag,
			out eItemWaardeType			WaardeType,
			out DhItem					Item
			)
		{
			WaardeType = default(eItemWaardeType);
			Item = null;

			// Returns null when the id is not in the model; WaardeType and Item are always left at
			// their defaults.
			return Model[ObjectId];
		}

		/// <summary>
		/// Geeft de naam van het object waarnaar wordt verwezen
		/// </summary>
		/// <param name="Model">
		/// Het DhModel waarin het database object zit
		/// </param>
		///
		/// <returns>
		/// Naam van het object waarnaar wordt verwezen
		/// </returns>
		public override string GeefObjectNaam(DhModel Model)
		{
			DhDbObject Object;

			Object = Model[ObjectId];
			if(Object == null)
			{
				return DhWaarde.NullString;
			}

			// Item containers are shown by their class display name instead of their own name.
			if(Object.IsItemContainer)
			{
				return Object.KlasseAfbeeldNaam;
			}

			return Object.Naam;
		}

		/// <summary>
		/// Geeft de naam van het item behorende bij de DhDbObjectReferentie
		/// </summary>
		/// <param name="Model">Het DhModel waarin het database object zit</param>
		///
		/// <returns>String waarin de naam staat</returns>
		public override string GeefItemNaam(DhModel Model)
		{
			// The item name does not depend on the model; it is always the text for the object
			// indication.
			return DhRelatieveReferentie.WaardeIndicatieNaarString(eRefWaardeIndicatie.ObjectIndicatie);
		}
	}
}
