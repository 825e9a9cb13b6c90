using System;
using System.Xml;
using System.IO;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using LorsaLin;
using DorviNo;

namespace DhObject {
	[ClassInterface(ClassInterfaceType.None)]
	public class DhItemLijst : LorsaLin.DhBasisObjectenLijst {
		private const string mKlasseNaam = "DhObject.DhItemLijst";
		//=========================================================================

		//Construction
		//*************************************************************************
		public DhItemLijst() : base() {}
		
		//*************************************************************************
		public DhItemLijst (DhItemLijst Objecten) : base(Objecten) {}
		
		//*************************************************************************
		public DhItemLijst (int Aantal) {
		}
		
		//Public Methods and Properties
		//*************************************************************************
		public override bool Equals(LorsaLin.IDhBasisObject PA) {//true als objecten gelijk zijn
			//virtual method in DhBasis.DhBasisObject
			return base.Equals(PA);
		}
		
		//*************************************************************************
		public override LorsaLin.IDhBasisObject Copy() {
			//Virtual Method van DhBasis.DhBasisObject
			return new DhItemLijst(this);
		}
		
		//*************************************************************************
		public override void Write(BinaryWriter Bestand) {
			//schrijft het object naar een BinaryWriter
			int Versienr = 1;
			// The version number must come before the base list data because Read expects it as
			// the first Int32.
			Bestand.Write(Versienr);
			
			base.Write(Bestand);
		}

		//*************************************************************************
		public override void Read(BinaryReader Bestand) {
			//leest het object van een BinaryReader

			//lees het versienummer
			int VersieNr = Bestand.ReadInt32();
			// Only version 1 exists; any other stored number means the stream was written by an
			// unknown format and cannot be read further.
			if (VersieNr < 1 || VersieNr > 1)
			{
				throw (new LorsaLin.DhException("Versienummer bij lezen van DhItemLijst onjuist"));
			}
			// Always true after the check above; a later version would add its fields behind this
			// block so older files still read.
			if (VersieNr >= 1) {
				base.Read(Bestand);
			}
		}
		
		//*************************************************************************
		public override void Dump() {
			//Schrijft het object naar de output
			Console.Write("Object: ");
			Console.WriteLine(mKlasseNaam);
			base.Dump();
		}
		
		//*************************************************************************
		public override bool ContextEquals(LorsaLin.IDhBasisObject Obj) {
			//Is Obj gelijk aan dit object onafhankelijk van het Parent-object?
			if (!(Obj is DhItemLijst)) {
				throw new DhException ("Illegale aanroep van DhItemLijst.ContextEquals");
			}
			//objecten van eigen type
			DhItemLijst Ander;
			Ander = Obj as DhItemLijst;
			
			// Lists of different length are never equal; checking this first also keeps Ander[i]
			// below in range.
			if (Ander.Count != this.Count) {
				return false;
			}
			
			for (int i=0; i < Ander.Count; i++) {
				// Order matters: the same items in another order compare as unequal.
				if (!this[i].ContextEquals(Ander[i])) {
					return false;
				}
			}
			return true;
		}
		
		//*************************************************************************
		public override LorsaLin.IDhBasisObject ContextCopy() {
			//maak een copy van dit object onafhankelijk van het Parent-object
			DhItemLijst Nieuw;
			// The count is passed but the constructor ignores it, so the new list starts empty and
			// is filled by Add below.
			Nieuw = new DhItemLijst(this.Count);
			
			for (int i=0; i < this.Count; i++) {
				// Each item is copied without its parent; the cast gives null if an item's
				// ContextCopy returns another type, and that null is added as is.
				Nieuw.Add(this[i].ContextCopy() as DhItem);
			}
			return Nieuw;
		}
		
		//*************************************************************************
		public override void ContextReplace(LorsaLin.IDhBasisObject Obj) {
			//Vervang dit object met een ander object onafhankelijk van het Parent-object
			if (!(Obj is DhItemLijst)) {
				throw new DhException ("Illegale aanroep van DhItemLijst.ContextReplace");
			}
			//objecten van eigen type
			DhItemLijst Ander;
			Ander = Obj as DhItemLijst;
			
			//Het totale aantal objecten blijft gelijk
			for (int i=0; i < this.Count; i++) {
				// Assumes Ander has at least as many items as this list; a shorter Ander makes
				// Ander[i] fail, and extra items in Ander are ignored.
				this[i].ContextReplace(Ander[i]);
			}
		}
    
		//*************************************************************************
		public override void XmlWrite(XmlNode ParentNode) {
			//Schrijft dit object als een Xml code met de elementen als childnode van Parent node
			XmlElement Node = LorsaLin.DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
			LorsaLin.DhXml.XmlWriteVersion(Node, 1);
			
			base.XmlWrite(Node);
		}
		
		//*************************************************************************
		public override void XmlRead(XmlNode Node) {

			//Lees dit object in vanuit een Xml format met de 
			//elementen als childnode van huidige node
			XmlElement Element = LorsaLin.DhXml.XmlGetElement(Node);
			
			//lees het versienummer
			if (LorsaLin.DhXml.XmlReadVersion(Element, 1, mKlasseNaam) >= 1) {
				// The base list was written as the first child of this element, so it is read back
				// from ChildNodes[0].
				base.XmlRead(Element.ChildNodes[0]);
			}
		}
		// Eigen Methoden
		//*************************************************************************
		public new DhItem this[int Index] {
			get {
				return (DhItem)base[Index];
			}
			set {
				base[Index] = (LorsaLin.DhBasisObject)value;
			}
		}
		
		//*************************************************************************
		public new DhItem this[Guid ObjectId] {
			get {
				// Gives null when no object has this id or when the found object is not a DhItem.
				return base[ObjectId] as DhItem;
			}
			set {
				base[ObjectId] = (LorsaLin.DhBasisObject)value;
			}
		}
		
		//*************************************************************************
		public new DhItem Last {
			get {
				// On an empty list Count - 1 is -1, so both getter and setter fail on the index.
				return this[Count - 1];
			}
			set {
				this[Count - 1] = value;
			}
		}
		//*************************************************************************
		public new int Add(DhItem Object) {
			return base.Add(Object);
		}
		
		//*************************************************************************
		public void AddRange(DhItemLijst Objecten) {
			base.AddRange(Objecten);
		}
		
		//*************************************************************************
		public void AddRange(DhItemLijst Objecten, int StartIndex, int Aantal) {
			base.AddRange(Objecten, StartIndex, Aantal);
		}

		//*************************************************************************
		public new void Insert(int Index, DhItem Object) {
			base.Insert(Index, Object);
		}
		
		//*************************************************************************
		public void InsertRange(int Index, DhItemLijst Objecten, int StartIndex, int Aantal) {
			base.InsertRange(Index, Objecten, StartIndex, Aantal);
		}
		
		//*************************************************************************
		public DhItemLijst FilterType(eItemWaardeType WaardeType) {
			DhItemLijst Resultaat = new DhItemLijst();
			// Walks backwards, so the result holds the matching items in reverse order; for items
			// A, B, C all of the type the result is C, B, A.
			for (int iIndex = Count - 1; iIndex >= 0; iIndex--) {
				if (this[iIndex].WaardeType == WaardeType) {
					Resultaat.Add(this[iIndex]);
				}
			}
			return Resultaat;
		}
		
		//*************************************************************************
		public DhItemLijst FilterUniekItemId() {
			DhItemLijst Resultaat = new DhItemLijst();
			for (int iIndex = 0; iIndex < Count; iIndex++) {
				// Keeps the first item for each ObjectId and drops later ones with the same id;
				// the lookup scans the result each time, so cost grows with the square of the
				// count.
				if (Resultaat.IndexOf(this[iIndex].ObjectId) < 0) {
					Resultaat.Add(this[iIndex]);
				}
			}
			return Resultaat;
		}
		
		//*************************************************************************
		public bool HeeftOverlappendeDbObjecten(DhItemLijst ItemGroep) {
			//Geeft aan of er in beide lijsten dezelfde DbObject voorkomt
			for (int iIndex1 = 0; iIndex1 < Count; iIndex1++) {
				// Items without a DbObject are skipped on both sides and never count as overlap.
				DhDbObject DbObject1 = this[iIndex1].DbObject;
				if (DbObject1 != null) {
					for (int iIndex2 = 0; iIndex2 < ItemGroep.Count; iIndex2++) {
						DhDbObject DbObject2 = ItemGroep[iIndex2].DbObject;
						// Objects match by ObjectId, not by reference, so two separate instances
						// of the same database object still overlap.
						if (DbObject2 != null && DbObject1.ObjectId == DbObject2.ObjectId) {
							return true;
						}
					}
				}
			}
			return false;
		}

		//*************************************************************************
		public bool GeefGemeenschappelijkeWaarde(out object Waarde) {
			//Geeft de waarde van het eerste item en true terug als alle items dezelfde hebben, 
			//geeft anders null en false

			//standaard geen gemeenschappelijke waarde
			Waarde = null;

			//als geen items, ook geen gemeenschappelijke waarde
			if (Count == 0) {
				// An empty list returns true with a null value, unlike the comment above; callers
				// must treat true with null as "no items".
				return true;
			}
			
			//neem eerste waarde als standaardwaarde
			Waarde = this[0].Waarde;
			// The type of the first item decides how all values are compared.
			eItemWaardeType WaardeType = this[0].WaardeType;
			
			for (int i=1; i < Count; i++) {
				//als type punt of lengte van eerste item niet gelijk is aan type
				//van ander item, is er geen gemeenschappelijke waarde
				if (WaardeType != this[i].WaardeType) {
					Waarde = null;
					return false; 
				}
				//als eerste waarde en waarde van ander item niet gelijk zijn
				//is er geen gemeenschappelijke waarde
				if (DhWaarde.Compare(WaardeType, Waarde, this[i].Waarde) != 0) {
					Waarde = null;
					return false;
				}
			} //for
			return true;
		}

		//*************************************************************************
		public bool GeefGemeenschappelijkeForfaitaireWaarde(out object Waarde) {
			//Geeft de waarde van het eerste item en true terug als alle items dezelfde hebben, 
			//geeft anders null en false

			//standaard geen gemeenschappelijke waarde
			Waarde = null;

			//als geen items, ook geen gemeenschappelijke waarde
			if (Count == 0) {
				// As in GeefGemeenschappelijkeWaarde, an empty list gives true with a null value.
				return true;
			}
			
			//neem eerste waarde als standaardwaarde
			Waarde = this[0].ForfaitaireWaarde;
			eItemWaardeType WaardeType = this[0].WaardeType;
			
			for (int i=1; i < Count; i++) {
				//als type punt of lengte van eerste item niet gelijk is aan type
				//van ander item, is er geen gemeenschappelijke waarde
				if (WaardeType != this[i].WaardeType) {
					Waarde = null;
					return false; 
				}
				//als eerste waarde en waarde van ander item niet gelijk zijn
				//is er geen gemeenschappelijke waarde
				if (DhWaarde.Compare(WaardeType, Waarde, this[i].ForfaitaireWaarde) != 0) {
					Waarde = null;
					return false;
				}
			} //for
			return true;
		}

		//*************************************************************************
		public bool GeefGemeenschappelijkeDefaultWaarde(out object Waarde) {
			//Geeft de waarde van het eerste item en true terug als alle items dezelfde hebben, 
			//geeft anders null en false

			//standaard geen gemeenschappelijke waarde
			Waarde = null;

			//als geen items, ook geen gemeenschappelijke waarde
			if (Count == 0) {
				// An empty list gives true with a null value.
				return true;
			}
			
			//neem eerste waarde als standaardwaarde
			Waarde = this[0].DefaultWaarde;
			eItemWaardeType WaardeType = this[0].WaardeType;
			
			for (int i=1; i < Count; i++) {
				//als type punt of lengte van eerste item niet gelijk is aan type
				//van ander item, is er geen gemeenschappelijke waarde
				if (WaardeType != this[i].WaardeType) {
					Waarde = null;
					return false; 
				}
				//als eerste waarde en waarde van ander item niet gelijk zijn
				//is er geen gemeenschappelijke waarde
				if (DhWaarde.Compare(WaardeType, Waarde, this[i].DefaultWaarde) != 0) {
					Waarde = null;
					return false;
				}
			} //for
			return true;
		}

		//*************************************************************************
		public bool GeefGemeenschappelijkeWaardeStatus(out string Waarde) {
			//Geeft de waardestatus van het eerste item en true terug als alle items dezelfde hebben, 
			//anders Multi en false

			//standaard geen gemeenschappelijke waarde
			Waarde = DhWaarde.MultiWaardenString;

			//als geen items, ook geen gemeenschappelijke waarde
			if (Count == 0) {
				// An empty list gives true while the value stays the multi-value string.
				return true;
			}
			
			//neem eerste waarde als standaardwaarde
			eItemWaardeStatus EersteWaardeStatus = this[0].WaardeStatus;
			
			for (int i=1; i < Count; i++) {
				//als type punt of lengte van eerste item niet gelijk is aan type
				//van ander item, is er geen gemeenschappelijke waarde
				if (EersteWaardeStatus != this[i].WaardeStatus) {
					// On a mismatch the value stays the multi-value string set at the start, not
					// null.
					return false; 
				}
			} //for
			//neem eerste waarde als standaardwaarde
			Waarde = DhWaarde.StatusToString(EersteWaardeStatus);
			return true;
		}

		//*************************************************************************
		public bool GeefGemeenschappelijkeVerplichteInvoer(out object Waarde) {
			//Geeft de waarde van het eerste item en true terug als alle items dezelfde hebben, 
			//anders null en false

			//standaard geen gemeenschappelijke waarde
			Waarde = null;

			//als geen items, ook geen gemeenschappelijke waarde
			if (Count == 0) {
				// An empty list gives true with a null value; a filled list with one shared flag
				// gives true with a boxed bool.
				return true;
			}

			//neem eerste waarde als standaardwaarde
			bool EersteWaarde = this[0].VerplichteInvoer;
			
			for (int i=1; i < Count; i++) {
				//als type punt of lengte van eerste item niet gelijk is aan type
				//van ander item, is er geen gemeenschappelijke waarde
				if (EersteWaarde != this[i].VerplichteInvoer) {
					Waarde = null;
					return false; 
				}
			} //for
			Waarde = EersteWaarde;
			return true;
		}

		//*************************************************************************
		public bool GeefGemeenschappelijkeVerplichtOverrulebaar(out object Waarde) {
			//Geeft de waarde van het eerste item en true terug als alle items dezelfde hebben, 
			//anders null en false

			//standaard geen gemeenschappelijke waarde
			Waarde = null;

			//als geen items, ook geen gemeenschappelijke waarde
			if (Count == 0) {
				return true;
			}

			//neem eerste waarde als standaardwaarde
			bool EersteWaarde = this[0].VerplichtOverrulebaar;
			
			for (int i=1; i < Count; i++) {
				//als type punt of lengte van eerste item niet gelijk is aan type
				//van ander item, is er geen gemeenschappelijke waarde
				if (EersteWaarde != this[i].VerplichtOverrulebaar) {
					Waarde = null;
					return false; 
				}
			} //for
			Waarde = EersteWaarde;
			return true;
		}

		//*************************************************************************
		public bool GeefGemeenschappelijkeZoekbaar(out object Waarde) {
			//Geeft de waarde van het eerste item en true terug als alle items dezelfde hebben, 
			//anders null en false

			//standaard geen gemeenschappelijke waarde
			Waarde = null;

			//als geen items, ook geen gemeenschappelijke waarde
			if (Count == 0) {
				return true;
			}

			//neem eerste waarde als standaardwaarde
			bool EersteWaarde = this[0].Zoekbaar;
			
			for (int i=1; i < Count; i++) {
				//als type punt of lengte van eerste item niet gelijk is aan type
				//van ander item, is er geen gemeenschappelijke waarde
				if (EersteWaarde != this[i].Zoekbaar) {
					Waarde = null;
					return false; 
				}
			} //for
			Waarde = EersteWaarde;
			return true;
		}

		//*************************************************************************
		public bool GeefGemeenschappelijkeZoekbaarOverrulebaar(out object Waarde) {
			//Geeft de waarde van het eerste item en true terug als alle items dezelfde hebben, 
			//anders null en false

			//standaard geen gemeenschappelijke waarde
			Waarde = null;

			//als geen items, ook geen gemeenschappelijke waarde
			if (Count == 0) {
				return true;
			}

			//neem eerste waarde als standaardwaarde
			bool EersteWaarde = this[0].ZoekbaarOverrulebaar;
			
			for (int i=1; i < Count; i++) {
				//als type punt of lengte van eerste item niet gelijk is aan type
				//van ander item, is er geen gemeenschappelijke waarde
				if (EersteWaarde != this[i].ZoekbaarOverrulebaar) {
					Waarde = null;
					return false; 
				}
			} //for
			Waarde = EersteWaarde;
			return true;
		}

		//*************************************************************************
		public void SorteerOpId() {
			//Sorteer de items op de ObjectId waarden
			for (int i=1; i < Count; i++) {
				// Ids are sorted by their string form with culture-aware String.Compare, not by
				// Guid byte order.
				string ItemId = this[i].ObjectId.ToString();
				int VolgTeller = 0;
				bool Link = true;
				while (VolgTeller < i && Link) {
					// The scan stops at the first earlier item whose id is larger, so equal ids
					// keep their order and the sort is stable.
					if (String.Compare(ItemId, this[VolgTeller].ObjectId.ToString()) < 0) {
						Link = false;
					}
					else {
						VolgTeller++;
					}
				} // while
				// When the item is already in place no move is needed; the first i items stay
				// sorted after each pass.
				if (i != VolgTeller) {
					// Inserting first shifts the moved item one place to the right, which is why
					// the old copy is removed at i+1.
					Insert(VolgTeller, this[i]);
					RemoveAt(i+1);
				} //if
			} //for
		}
	} //DhItemLijst
} //DhObject
