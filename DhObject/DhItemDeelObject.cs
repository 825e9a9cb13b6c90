using System; // Guid
using System.IO; // BinaryWriter
using System.Collections.Generic; // List
using LorsaLin;
using DhDbData;
using System.Xml; // XmlNode
using DhDbData.Info;

namespace DhObject
{
	/// <summary>Item dat de relatie naar andere objecten toont/verzorgt</summary>
	[System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
	public class DhItemDeelObject : DhItem
	{ // DhItemDeelObject
		/// <summary>De naam van de klasse DhItemDeelObject</summary>
		private const string mKlasseNaam = "DhObject.DhItemDeelObject";

		#region publieke interface

		#region Constructors
		/// <summary>Standaard constructor</summary>
		public DhItemDeelObject()
		{
		} //DhItemDeelObject

		/// <summary>Copy constructor</summary>
		/// <param name="Object">Het object dat gekopieerd dient te worden.</param>
		public DhItemDeelObject(DhItemDeelObject Object) : base(Object)
		{
			// The base copy may leave the relation's parent pointing at the source item. When this
			// item holds its own value, the copied relation is re-parented to the copy.
			if (HeeftEigenWaarde && Relatie != null)
			{
				Relatie.Ouder = this;
			} // if
		} // DhItemdeelObject

		/// <summary>Constructor die alle DhItemDeelObject-gerelateerde info ophaalt.</summary>
		/// <param name="ItemId">Het id van het op te halen item</param>
		public DhItemDeelObject(Guid ItemId) : base(ItemId)
		{
		} //DhItemDeelObject

		/// <summary>Dient als copy-constructor voor de context copy. Let op: de Ouder moet handmatig worden gezet.</summary>
		/// <param name="Item">Het te kopieren item.</param>
		/// <remarks>Let op: de Ouder moet handmatig worden gezet.</remarks>
		private DhItemDeelObject(DhItem Item)
		{
			// The ObjectId must be set before the context is replaced. The parent is not set here,
			// so callers such as ContextCopy assign it themselves.
			ObjectId = Item.ObjectId;
			base.ContextReplace(Item);
		} //DhItemDeelObject
		#endregion Constructors

		#region Properties

		/// <summary>Naam van het object voor in de items?</summary>
		public override string KlasseAfbeeldNaam
		{
			get
			{
				return "Deelobject";
			}
		} //KlasseAfbeeldNaam

		/// <summary>Het type van de waarde wordt bepaald door de waarde.</summary>
		public override eItemWaardeType WaardeType
		{
			set
			{
				// The value type is fixed, so any attempt to set it throws.
				throw new DhException("WaardeType van DhItemDeelObject kan niet gezet worden");
			}
			get
			{
				return eItemWaardeType.DhRelatie;
			} // get
		} //WaardeType

		/// <summary>De waarde van het item. Bij zetten de DhRelatie object wordt de Ouder goed gezet.</summary>
		public override object Waarde
		{
			set
			{
				DhRelatie lRelatie = value as DhRelatie;
				if (lRelatie != null)
				{
					// Any relation that is assigned is re-parented to this item, and this happens
					// before the base setter stores it.
					lRelatie.Ouder = this;
				} // if
				base.Waarde = value;
			}
			get
			{
				return base.Waarde;
			} // get
		} //Waarde

		/// <summary>Hulpprop</summary>
		public DhRelatie Relatie
		{
			get { return Waarde as DhRelatie; }
			set
			{
				// The Waarde setter already sets Ouder, so setting it again below does no more
				// than repeat that.
				Waarde = value;
				if (value != null)
				{
					value.Ouder = this;
				} // if
			} // set
		} // Relatie

		/// <summary>Het type van moderne objecten</summary>
		public override DhDbItemType DbItemType
		{
			get { return DhDbItemType.Deelobject; }
		} // ItemType 
		#endregion Properties

		#region copy- en reeks methodes
		/// <summary>Test of this en PA gelijk zelfde datatype en identieke value (afbeeldingen!)</summary>
		/// <param name="PA">Het te vergelijken item</param>
		public override bool Equals(IDhBasisObject PA)
		{
			return base.Equals(PA);
		} //Equals

		/// <summary>Kopieert het object volledig.</summary>
		public override IDhBasisObject Copy()
		{
			return new DhItemDeelObject(this);
		}
		#endregion copy- en reeks methodes

		#region context-methodes
		/// <summary>Test context gelijkheid van this en Obj</summary>
		public override bool ContextEquals(IDhBasisObject Obj)
		{
			if (!(Obj is DhItemDeelObject)) // testen of het type wel DhItemDeelObject is
			{
				throw new DhException("Illegale aanroep van DhItemDeelObject.ContextEquals");
			} // if

			return base.ContextEquals(Obj);
		} // ContextEquals

		/// <summary>Maak een kopie van deze.</summary>
		public override IDhBasisObject ContextCopy()
		{
			// The parent is assigned here because the private constructor leaves it unset.
			return new DhItemDeelObject(base.ContextCopy() as DhItem) {Ouder = Ouder};
		} // ContextCopy

		/// <summary>Context vervangen door Obj</summary>
		public override void ContextReplace(IDhBasisObject Obj)
		{
			if (!(Obj is DhItemDeelObject)) // testen of het type wel DhItemDeelObject is
			{
				throw new DhException("Illegale aanroep van DhItemDeelObject.ContextReplace");
			} // if

			base.ContextReplace(Obj);
		} // ContextReplace
		#endregion context-methodes

		#region inlees-/uitleesmethodes
		/// <summary>Schrijft het object naar een bestaand, records addresseerbaar bestand.  Bestand bevindt zich op de juiste
		/// positie. Ruimte voor het object mag al gealloceerd zijn.</summary>
		/// <param name="Bestand">Het op te vullen bestand.</param>
		public override void Write(BinaryWriter Bestand)
		{
			// opslaan versienummer
			const int lVersieNummer = 1;
			// The version is written before the base data, and Read expects it in that same order.
			Bestand.Write(lVersieNummer); // opslaan versienummer
			base.Write(Bestand);
		}

		/// <summary>Leest het object uit een bestaand, records addresseerbaar bestand. Bestand bevindt
		/// zich op de juiste positie (aan het begin van dit object).</summary>
		/// <param name="Bestand">Het uit te lezen bestand.</param>
		public override void Read(BinaryReader Bestand)
		{
			// inlezen versie en controle op geldigheid
			const int lVersieNummer = 1;
			int lVersie = Bestand.ReadInt32();
			// Only version 1 is accepted, both older and newer versions throw. When the version
			// number is raised, this check and the check in Write must be changed together.
			if (lVersie < lVersieNummer || lVersie > lVersieNummer)
			{
				throw new DhException("Illegaal versienummer bij lezen van DhItemDeelObject");
			} // if
			if (lVersie >= 1)
			{
				base.Read(Bestand);
			} // if
			// After reading, the relation's parent has to point at this item again, the same as
			// after a copy.
			if (HeeftEigenWaarde && Relatie != null)
			{
				Relatie.Ouder = this;
			} // if
		}

		/// <summary>Schrijft het item naar XML.</summary>
		public override void XmlWrite(XmlNode ParentNode)
		{
			XmlNode lCurrentItem = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
			const int lVersieNummer = 1;
			DhXml.XmlWriteVersion(lCurrentItem, lVersieNummer);
			base.XmlWrite(lCurrentItem);
		} //XmlWrite 

		/// <summary>Leest het item van XML. Het eerste element is het element.</summary>
		public override void XmlRead(XmlNode Node)
		{
			XmlNode lCurrentItem = DhXml.XmlGetElement(Node);
			int lVersie = DhXml.XmlReadVersion(lCurrentItem, 1, mKlasseNaam);

			if (lVersie >= 1)
			{
				// Only the first child node is passed on, so the base item must be written as the
				// single child of this element, as XmlWrite does.
				base.XmlRead(lCurrentItem.ChildNodes[0]);
			} // if
			// This is the same re-parenting as after a binary Read.
			if (HeeftEigenWaarde && Relatie != null)
			{
				Relatie.Ouder = this;
			} // if
		} // XmlRead 
		#endregion inlees-/uitleesmethodes

		#region Object-specifieke functies
		/// <summary>Vergroot de deelobjectrelatie met de Object.DeelObjectRelatie</summary>
		public void AddRange(DhItemDeelObject Item)
		{
			// When there is no relation yet, a copy is taken, so this item never shares the other
			// item's relation object. Item.Relatie must not be null on either path.
			if (Relatie == null)
			{
				// relatie is al leeg, dus de Object.DeelObjectRelatie kan 1-1 worden overgenomen
				Relatie = Item.Relatie.Copy() as DhRelatie;
			} // if
			else
			{
				// relatie-add-range uitvoeren van de relatie
				Relatie.AddRange(Item.Relatie);
			} // else
		} //AddRange 

		/// <summary>Verwijdert alle delen van de Item.DeelObjectRelatie uit de relatie van dit object</summary>
		public void RemoveRange(DhItemDeelObject Item)
		{
			// Each id in Item's relation is removed from this item's relation. Both relations must
			// be non-null.
			for (int i = 0; i < Item.Relatie.Count; i++)
			{
				Relatie.Remove(Item.Relatie[i]);
			} // foreach
		} // RemoveRange
		#endregion Object-specifieke functies
		#endregion publieke interface

		#region interne en externe functies

		#region Tbv templates en dergelijke functies
		/// <summary>Maakt het Item afhankelijk</summary>
		public override DhItem MaakAfhankelijkItem(DhItem ItemBron)
		{
			// The dependent item keeps the same ObjectId, and it is linked to its source only
			// through BronItem.
			DhItem lItem = new DhItemDeelObject(ObjectId);
			lItem.BronItem = ItemBron;

			return lItem;
		} // MaakAfhankelijk
		#endregion Tbv templates en dergelijke functies

		#region database-implementatie
		/// <summary>Werkt de database bij</summary>
		/// <param name="VoegToe">Geeft aan of twee halve connecties moeten worden gelegd (het bestaan van de grootheid is al gegarandeerd)</param>
		public override void DbSchrijf(bool VoegToe, Guid DatabaseId)
		{
			// dbdeelobjectrelatie vullen
			Guid lBouwobjectId = DbObject.ObjectId;

			// relatie.lijst ophalen van betreffende bouwobjectid, itemid en huidige databaseid opvragen
			List<DhDbInfoDeelobjectRelatie> lDeelObjectRelaties = DhDbDeelobjectRelatie.LeesLijst(DbObject.ObjectId, ObjectId, DhDbDataManager.WildCardGuid, DatabaseId, 0);
			// uitzoeken welke er zijn bijgekomen
			
			DhRelatie lRelatie = Relatie;
			// With no relation, an empty one is used, so the cleanup loop below deletes every
			// stored link for this item.
			if (lRelatie == null) lRelatie = new DhRelatie();
            
			// Each link in the in-memory relation is looked up among the database rows. A match is
			// taken out of the row list, so only the stale rows are left afterwards. A link with
			// no matching row is inserted.
			for (Int32 i = 0 ; i < lRelatie.Count ; i++)
			{
				// Proberen te vinden
				bool lGevonden = false;
				int j;
				for (j = 0 ; j < lDeelObjectRelaties.Count && lGevonden == false ; j++)
				{
					lGevonden = (lRelatie[i] == lDeelObjectRelaties[j].Record.DeelobjectId);
				} // for j
				if (lGevonden)
				{
					// The inner loop increments j once more after the match is set, so the
					// matching row sits at j - 1, not j.
					lDeelObjectRelaties.RemoveAt(j - 1);
				} // if
				else
				{
					// is nieuw, dus voegen
					DhDbDeelobjectRelatie lDeelobjectRelatie = new DhDbDeelobjectRelatie()
						                                 {
							                                 BouwobjectId = lBouwobjectId, 
							                                 DeelobjectId = lRelatie[i], 
							                                 DeelobjectItemId = ObjectId
						                                 };
					DhDbDeelobjectRelatie.VoegToe(lDeelobjectRelatie, DatabaseId, 0);
				} // else
			} // for i
            // de overgebleven keys in de lijst van de database moeten worden verwijderd...
            // ...tenzij toch in de relatie lijst zit
			for (int i = 0 ; i < lDeelObjectRelaties.Count ; i++)
			{
                // A leftover row is deleted only if its sub-object is not in the relation at all.
                // When the relation holds the same id twice, only one row is matched per entry, so
                // a duplicate row that is still referenced is kept.
                if (lRelatie.IndexOf(lDeelObjectRelaties[i].Record.DeelobjectId) < 0)
                {
                    Guid lBouwObjId = lDeelObjectRelaties[i].Record.BouwobjectId;
                    Guid lDeelObjItemId = lDeelObjectRelaties[i].Record.DeelobjectItemId;
                    Guid lDeelObjId = lDeelObjectRelaties[i].Record.DeelobjectId;
                    DhDbDeelobjectRelatie.Verwijder(lBouwObjId, lDeelObjItemId, lDeelObjId, DatabaseId, 0);
                }
			} // for i
		} //DbSchrijf 

		/// <summary>Verwijdert de Item-verbintenissen ivm verwijdering uit de DB</summary>
		public override void DbVerwijderRelaties(DhDbObject DbObjectVanItem, Guid DatabaseId)
		{
			// Instances are skipped, so their sub-object links stay in the database when they are
			// deleted.
			if (DbObjectVanItem is DhInstantie == false)
			{
                const byte lUitgebreidheidsInfo = 0;
                Guid lBouwobjectId = DbObjectVanItem.ObjectId;
				// eerst lijst bepalen van betreffende bouwobjectid, itemid en huidige databaseid opvragen
				List<DhDbInfoDeelobjectRelatie> lDeelObjectRelaties = DhDbDeelobjectRelatie.LeesLijst(lBouwobjectId, ObjectId, DhDbDataManager.WildCardGuid, DatabaseId, lUitgebreidheidsInfo);

				// nu deze deelobjecten allemaal verwijderen
				for(int i = 0; i < lDeelObjectRelaties.Count; i++)
				{
					Guid lDeelObjectId = lDeelObjectRelaties[i].Record.DeelobjectId;
					// Rows are deleted under the bouwobject and item ids passed in, and the list
					// is read once beforehand, so deleting does not shift the loop.
					DhDbDeelobjectRelatie.Verwijder(lBouwobjectId, ObjectId, lDeelObjectId, DatabaseId, lUitgebreidheidsInfo);
				} // for i
			} // if
		} // DbVerwijderRelaties

		/// <summary>Leest het Item uit</summary>
		public override bool DbLees(DhDbObject DbObjectVanItem, Guid DatabaseId)
		{
            const byte lUitgebreidheidsInfo = 0;
            Guid lMasterBouwobjectId = DbObjectVanItem.ObjectId;

			// The parent is detached while the relation is rebuilt, so setting Relatie and adding
			// ids does not notify the parent of each change. It is restored only on the normal
			// path; if the read throws, Ouder stays null.
			DhBasisObject lOuder = Ouder;
			Ouder = null;

			// relatie vullen via dbdeelobjectrelatie
			Relatie = new DhRelatie();
			// lijst ophalen van betreffende masterbouwobjectid en itemid
        	List<DhDbInfoDeelobjectRelatie> lLijst = DhDbDeelobjectRelatie.LeesLijst(lMasterBouwobjectId, ObjectId, DhDbDataManager.WildCardGuid, DatabaseId, lUitgebreidheidsInfo);
			for (Int32 i = 0 ; i < lLijst.Count ; i++)
			{
				DhDbDeelobjectRelatie lDeelobjectRelatie = lLijst[i].Record;
				Relatie.Add(lDeelobjectRelatie.DeelobjectId);
			} // for i
			// The parent is restored, but it is not told that the relation was replaced.
			Ouder = lOuder;
			return true;
		} //DbLees 
		#endregion database-implementatie

		/// <summary>Makes a stand-alone copy of this Item. The new Item will not be 
		/// connected to an object.</summary>
		public override DhItem MaakZelfstandigItem()
		{
			DhItemDeelObject lItem = new DhItemDeelObject();
			VulZelfstandigItemIn(lItem);
			return lItem;
		} //MaakZelfstandigItem()

		#endregion interne en externe functies
	} // DhItemDeelObject
} // DhObject
