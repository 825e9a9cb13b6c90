using System;
using System.Runtime.InteropServices;
using LorsaLin;
using System.IO;
using System.Xml;

namespace DhObject {
	[ClassInterface(ClassInterfaceType.None)]
	public class DhItemMappings : LorsaLin.DhBasisObjectenLijst {
		//=========================================================================
		private static string mKlasseNaam="DhObject.ItemMappings";

		//Constructie en destructie
		//*************************************************************************
		public DhItemMappings() : base() {
		}
		
		//*************************************************************************
		public DhItemMappings (DhItemMappings Objecten) : base(Objecten) {
			// The base copy does not make this list the parent of the copied mappings, so that is
			// done here.
			ZetOuders();
		}
		
		//*************************************************************************
		public DhItemMappings (int Aantal) : base(Aantal) {
		}

		// Public Methods and Properties
		//*************************************************************************
		public DhModel Model {
			get {
				DhMethode Ouder = this.Ouder as DhMethode;
				if(Ouder == null) {
					return null;
				}
				return Ouder.Model;
			}
		}
		
		//*************************************************************************
		public DhItem ItemObject {
			get {
				DhMethode Ouder = this.Ouder as DhMethode;
				if(Ouder == null) {
					return null;
				}
				return Ouder.ItemObject;
			}
		}

		// Virtual Methods
		//*************************************************************************
		public override LorsaLin.IDhBasisObject Copy() {
			//Virtual Method van DhBasis.DhBasisObject
			return new DhItemMappings(this);
		}
		
		//*************************************************************************
		public override void Write(BinaryWriter Bestand) {
			//schrijft het object naar een BinaryWriter
			int Versienr = 1;
			Bestand.Write(Versienr);
			
			base.Write(Bestand);
		}

		//*************************************************************************
		public override void Read(BinaryReader Bestand) {
			//leest het object van een BinaryReader

			//lees het versienummer
			int VersieNr = Bestand.ReadInt32();
			if (VersieNr < 1 || VersieNr > 1) {
				throw (new LorsaLin.DhException("Versienummer bij lezen van DhItemMappings onjuist"));
			}
			if (VersieNr >= 1) {
				base.Read(Bestand);
				// After reading, parent links are restored so each mapping can reach the model and
				// item.
				ZetOuders();
			}
		}

		//*************************************************************************
		public override void Dump() {
			//Schrijft het object naar de output
			Console.Write("Object: ");
			Console.WriteLine(mKlasseNaam);
			Console.Write("Item Mappings: ");
			base.Dump();
		}
		
		//*************************************************************************
		public override bool ContextEquals(LorsaLin.IDhBasisObject Obj) {
			//Is Obj gelijk aan dit object onafhankelijk van het Parent-object?
			if (!(Obj is DhItemMappings)) {
				throw new LorsaLin.DhException ("Illegale aanroep van DhItemMappings.ContextEquals");
			}
			//objecten van eigen type
			DhItemMappings Ander;
			Ander = Obj as DhItemMappings;
			
			if (Ander.Count != this.Count) {
				return false;
			}
			
			for (int i=0; i < Ander.Count; i++) {
				if (!this[i].ContextEquals(Ander[i])) {
					return false;
				}
			}
			return true;
		}
		
		//*************************************************************************
		public override LorsaLin.IDhBasisObject ContextCopy() {
			//maak een copy van dit object onafhankelijk van het Parent-object
			DhItemMappings Nieuw;
			Nieuw = new DhItemMappings(this.Count);
			
			for (int i=0; i < this.Count; i++) {
				Nieuw.Add(this[i].ContextCopy() as DhItemMapping);
			}
			return Nieuw;
		}
		
		//*************************************************************************
		public override void ContextReplace(LorsaLin.IDhBasisObject Obj) {
			//Vervang dit object met een ander object onafhankelijk van het Parent-object
			if (!(Obj is DhItemMappings)) {
				throw new LorsaLin.DhException ("Illegale aanroep van DhItemMappings.ContextReplace");
			}
			//objecten van eigen type
			DhItemMappings Ander;
			Ander = Obj as DhItemMappings;
			//Het totale aantal objecten blijft gelijk
			int Count = this.Count;
			// Replaces positions both lists share; afterwards this list has exactly as many
			// mappings as Ander.
			if (Count > Ander.Count) {
				Count = Ander.Count;
			}
			//De objecten op dezelfde posities vervangen
			for (int i=0; i < Count; i++) {
				this[i].ContextReplace(Ander[i]);
			}
			//De achterste eventueel wissen
			if (Count < this.Count) {
				// Mappings beyond the length of Ander are removed.
				RemoveRange(Count, this.Count - Count);
			}
			//De achterste eventueel bijvoegen
			if (Count < Ander.Count) {
				for (int i=Count; i < Ander.Count; i++) {
					// Extra mappings are copied and given Ander's ObjectId, so the result matches
					// Ander on identity as well.
					DhItemMapping TmpMap = Ander[i].Copy() as DhItemMapping;
					TmpMap.ObjectId = Ander[i].ObjectId;
					this.Add(TmpMap);
				}
			}
		}
		
		//*************************************************************************
		new public DhItemMapping this[int Index] {
			get {
				return (DhItemMapping) base[Index];
			}
			set {
				base[Index] = value;
				// The setter claims the new mapping as child; a null value fails here after being
				// stored.
				value.Ouder = this;
			}
		}

		//*************************************************************************
		new public DhReferentie this[string Bron] {
			get {
				// Looks up by source name; the getter gives null for an unknown name but the
				// setter throws.
				int Index = this.IndexOf(Bron);
				if (Index < 0) {
					return null;
				}
				return this[Index].Doel;
			}
			set {
				int Index = this.IndexOf(Bron);
				if (Index < 0) {
					throw new DhException("Index bestaat niet in DhItemMappings");
				}
				this[Index].Doel = value;
			}
		}

		//*************************************************************************
		public int IndexOf(string Bron) {
			//Geeft de index terug van de variabelemapping met de gegeven bron
			//Geeft -1 als die niet vindbaar is
			for (int i=0; i < Count; i++) {
				// Source names are compared exactly and case-sensitively; the first match wins.
				if (this[i].Bron == Bron) {
					return i;
				}
			}
			return -1;
		}

		//*************************************************************************
		public int Doel(DhReferentie Referentie) {
			//Geeft de index terug van de variabelemapping met de gegeven Doel
			//Geeft -1 als die niet vindbaar is
			return Doel(Referentie, -1);
		}
		//*************************************************************************
		public int Doel(DhReferentie Referentie, int UitzonderingIndex) {
			//Geeft de index terug van de variabelemapping met de gegeven Doel
			//Geeft -1 als die niet vindbaar is
			for (int i=0; i < Count; i++) {
				// UitzonderingIndex lets a caller skip one position, for example to test whether
				// another mapping already has the same target; -1 skips none.
				if (i != UitzonderingIndex && this[i].Doel.Equals(Referentie)) {
					return i;
				}
			}
			return -1;
		}

		//*************************************************************************
		public void Add(string Bron, DhReferentie Doel) {
			// Source names are kept unique within the list; adding a duplicate throws.
			if (IndexOf(Bron) >= 0) {
				throw new DhException("Bron bestaat al in DhItemMappings");
			}
			DhItemMapping IvM = new DhItemMapping();
			IvM.Bron = Bron;
			IvM.Doel = Doel;
			this.Add(IvM);
		}
		
		//*************************************************************************
		public void Add(DhItemMapping VarMap) {
			base.Add(VarMap);
			// Sets the parent so the mapping can reach Model and ItemObject.
			VarMap.Ouder = this;
		}
		
		//*************************************************************************
		public new void RemoveAt(string Bron) {
			int Index = IndexOf(Bron);
			if (Index < 0) {
				throw new DhException("Bron bestaat niet in DhItemMappings");
			}
			RemoveAt(Index);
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
				base.XmlRead(Element.ChildNodes[0]);
				// Parent links are not stored in XML, so they are restored after reading.
				ZetOuders();
			}
		}

		//*************************************************************************
		private void ZetOuders() {
			//Zet de ouders van alle VM's
			for(int i=0; i < Count; i++) {
				this[i].Ouder = this;
			}
		}
	} //ItemMappings
}//DhObject
