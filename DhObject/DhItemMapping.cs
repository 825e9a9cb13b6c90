using System;
using System.IO;
using System.Xml;
using System.Runtime.InteropServices;
using LorsaLin;

namespace DhObject {
	[ClassInterface(ClassInterfaceType.None)]
	public class DhItemMapping : LorsaLin.DhBasisObject {
		//=========================================================================
		private static string mKlasseNaam="DhObject.DhItemMapping";
		//-------------------------------------------------------------------------
		private string mBron;
		private DhReferentie mDoel;

		//Construction
		//*************************************************************************
		public DhItemMapping() {
			mBron = "";
			mDoel = new DhReferentie();
			// The target must point back to this mapping so it can reach the model through the
			// parent chain.
			mDoel.Ouder = this;
		}
			
		//*************************************************************************
		public DhItemMapping(DhItemMapping Object) : base(Object) {
			// The target is copied too, so the copy never shares its reference object with the
			// source.
			mBron = string.Copy(Object.mBron);
			mDoel = Object.mDoel.Copy() as DhReferentie;
			mDoel.Ouder = this;
		}

		//*************************************************************************
		public DhItemMapping(Guid ObjId) : base(ObjId) {
			mBron= "";
			mDoel = new DhReferentie();
			mDoel.Ouder = this;
		}

		// Public Methoden and Properties
		//*************************************************************************
		public string Bron {
			get { return mBron; }
			set { mBron = value; }
		}

		//*************************************************************************
		public DhReferentie Doel {
			get { return mDoel; }
			set {
				// A null target is refused, so mDoel is never null after construction or
				// assignment.
				if (value == null) {
					throw new DhException("Doel in itemmapping mag geen null object zijn");
				}
				mDoel = value;
				mDoel.Ouder = this;
			}
		}

		//*************************************************************************
		public DhModel Model {
			get {
				// Model and ItemObject are only reachable when this mapping sits inside a
				// DhItemMappings; otherwise null.
				DhItemMappings Ouder = this.Ouder as DhItemMappings;
				if(Ouder == null) {
					return null;
				}
				return Ouder.Model;
			}
		}
		
		//*************************************************************************
		public DhItem ItemObject {
			get {
				DhItemMappings Ouder = this.Ouder as DhItemMappings;
				if(Ouder == null) {
					return null;
				}
				return Ouder.ItemObject;
			}
		}

		//*************************************************************************
		public override bool Equals(IDhBasisObject obj){
			//Geeft true terug als beide objecten gelijk zijn
			if (obj is DhItemMapping) {
				DhItemMapping CheckObj = obj as DhItemMapping;
				if (CheckObj.Bron != mBron) {
					return false;
				}
				if (!CheckObj.Doel.Equals(mDoel)) {
					return false;
				}
				return true;
			}
			// For other types the base class comparison decides.
			return base.Equals(obj);
		} //Equals

		//*************************************************************************
		public override IDhBasisObject Copy() {
			//Maakt een kopie van dit object en geeft het terug
			return new DhItemMapping(this);
		} //Copy
		
		//*************************************************************************
		public override bool ContextEquals(IDhBasisObject Obj) {
			//Geeft true terug als beide objecten gelijk zijn zonder de
			//parents mee te nemen
			if (Obj is DhItemMapping) {
				DhItemMapping CheckObj = Obj as DhItemMapping;
				if (mBron != CheckObj.mBron) {
					return false;
				}
				if (!CheckObj.Doel.Equals(mDoel)) {
					return false;
				}
				return true;
			}
			throw new DhException("Illegale aanroep van DhItemMapping.ContextEquals");
		}
		
		//*************************************************************************
		public override IDhBasisObject ContextCopy() {
			//Maakt een kopie van dit object en geeft het terug zonder de
			//parents mee te nemen
			DhItemMapping Nieuw = new DhItemMapping(ObjectId);
			Nieuw.mBron = mBron;
			Nieuw.mDoel = mDoel.Copy() as DhReferentie;
			Nieuw.mDoel.Ouder = Nieuw;
			return Nieuw;
		}
		
		//*************************************************************************
		public override void ContextReplace(IDhBasisObject Obj) {
			//Vervangt dit object zonder de parent mee te nemen door Obj
			if (Obj is DhItemMapping) {
				DhItemMapping Ander = Obj as DhItemMapping;
				// Replacing must keep the identity; only content is taken over.
				if (ObjectId != Ander.ObjectId) {
					throw new DhException("ObjectId verandert bij DhItemMapping.ContextReplace");
				}
				mBron = Ander.mBron;
				// Goes through the property so the target is checked for null and gets this object
				// as parent; the object is copied, not shared with Ander.
				Doel = Ander.mDoel.Copy() as DhReferentie;
				return;
			}
			throw new DhException("Illegale aanroep van DhItemMapping.ContextReplace");
		} //ContextReplace
		
		//*************************************************************************
		public override void Write(BinaryWriter Bestand) {
			//schrijft het object naar een BinaryWriter
			int Versienr = 1;
			Bestand.Write(Versienr);
			Bestand.Write(mBron);
			
			// The full type name is stored first so Read can create the right reference subclass
			// before reading its data.
			Bestand.Write(mDoel.GetType().FullName);
			mDoel.Write(Bestand);

			base.Write(Bestand);
		}

		//*************************************************************************
		public override void Read(BinaryReader Bestand) {
			//leest het object van een BinaryReader
			int VersieNr = Bestand.ReadInt32();
			if (VersieNr < 1 || VersieNr > 1) {
				throw (new DhException("Illegaal versienummer bij lezen van DhItemMapping"));
			}
			if (VersieNr >= 1) {
				mBron = Bestand.ReadString();

				string ClassType = Bestand.ReadString();
				// The cast gives null for an unregistered or non-reference type, and the Read call
				// on the next line then fails.
				mDoel = DhRegistratie.Maak(ClassType) as DhReferentie;
				mDoel.Read(Bestand);
				mDoel.Ouder = this;
			}
			// The base data was written last, so it must also be read last to keep the stream in
			// step.
			base.Read(Bestand);
		}

		//*************************************************************************
		public override void Dump(){
			//Dump het object
			Console.Write("Object: ");
			Console.WriteLine(mKlasseNaam);
			Console.Write("Bron: ");
			Console.WriteLine(mBron);
			Console.Write("Doel: ");
			mDoel.Dump();
			base.Dump();
		}

		//*************************************************************************
		public override void XmlWrite(XmlNode ParentNode) {
			//Schrijft dit object als een Xml code met de elementen als childnode 
			//van de Parent node

			//Attributen
			XmlElement Node = LorsaLin.DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
			// Version 2 marks files whose item references are already converted; version 1 files
			// are corrected on reading below.
			LorsaLin.DhXml.XmlWriteVersion(Node, 2);
			base.XmlWrite(Node);
			LorsaLin.DhXml.XmlWriteAttribute(Node, "Bron", mBron);

			//Subelementen
			XmlElement SubNode = LorsaLin.DhXml.XmlCreateElement(Node, "Doel");
			mDoel.XmlWrite(SubNode);
		}

		//*************************************************************************
		public override void XmlRead(XmlNode Node) {

			//Lees dit object in vanuit een Xml format met de 
			//elementen als childnode van huidige node
			XmlElement Element = LorsaLin.DhXml.XmlGetElement(Node);
			
			//lees het versienummer
			int VersieNr = LorsaLin.DhXml.XmlReadVersion(Element, 2, mKlasseNaam);
			if (VersieNr >= 1) {
				// The base data is written before the Doel element, so it is the first child here.
				base.XmlRead(Element.ChildNodes[0]);
				//Lees de bron als attribuut
				mBron = LorsaLin.DhXml.XmlReadString(Element, "Bron", mKlasseNaam);

				//Lees de subelementen
				XmlElement SubElement = LorsaLin.DhXml.XmlGetElement(Element, 1, "Doel", mKlasseNaam);
				string ClassType = LorsaLin.DhXml.XmlGetClassName(SubElement.ChildNodes[0]);
				mDoel = DhRegistratie.Maak(ClassType) as DhReferentie;
				mDoel.XmlRead(SubElement.ChildNodes[0]);
				mDoel.Ouder = this;
			}
			// Version 1 item references are rebuilt: an item id whose object type is unknown
			// becomes a plain relative reference.
			if (VersieNr == 1 && mDoel is DhItemReferentie) {
				// Correctie beschrijving ItemReferentie
				Guid ItemRefId = mDoel.ItemId;
				// Normale relatieve referentie
				object ObjectType = DorviNo.AldeRenDictionary.ObjectTypeOpDeelItemGuid(ItemRefId);
				if(ObjectType == null) {
					mDoel = new DhRelatieveReferentie((DhReferentieLijst)null, ItemRefId);
				}
				// Systeemspecifieke zoekreferentie
				else {
					//De objecttype is gevonden => combinatie met systeemreferentie
					DhReferentieLijst Ref_Lijst= new DhReferentieLijst();
					// A known object type gives a name-indicated search reference through a single
					// DOT reference, with an empty own id.
					DhDOTReferentie DOTRef = new DhDOTReferentie(ItemRefId);
					Ref_Lijst.Add(DOTRef);

					DhRelatieveReferentie RelRef = new DhRelatieveReferentie(Ref_Lijst, Guid.Empty);
					RelRef.Indicatie = eRefWaardeIndicatie.NaamIndicatie;

					mDoel = RelRef;
				}
				// The new target replaces the one just read and needs its parent set again.
				mDoel.Ouder = this;
			}
		}
	} //DhItemMapping
}//DhObject
