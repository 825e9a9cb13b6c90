/*
 * Keeps a set of expression mappings for cut types. DhReSnedeMappings is a list that starts with
 * one DhReSnedeMapping for each SnedeType except OnbekendeSnede, plus one geometry variable name
 * for the whole set. Each mapping stores an expression string (default "-1"), a flag for using the
 * view and an export sequence number. Both classes write binary and XML data with a leading
 * version number, their own fields first and then the base class's data. The text Write prints
 * only the mappings that differ from a freshly built default list at the same position.
 */
using System;
using System.IO;
using System.Xml;
using LorsaLin;
using DhGeometrie;
using DhObject;

namespace FenteNia
{
	/// <summary>
	/// ClassInterfaceType.None means COM clients get no automatically generated class interface for
	/// this type.
	/// </summary>
	[System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]	
	public class DhReSnedeMappings : DhBasisObjectenLijst
	{
		/// <summary>
		/// Used as the XML element name and passed to the XML read helpers.
		/// </summary>
		private const string mKlasseNaam = "FenteNia.DhReSnedeMappings"; 

		private string mGeometrieVariabele;

		/// <summary>
		/// Fills the list in enum value order, so positions line up with those of any other
		/// default-built list. Positional comparisons in ContextCopy and the text Write depend on
		/// this.
		/// </summary>
		public DhReSnedeMappings()
		{
			mGeometrieVariabele = "";
			foreach(SnedeType lsnedeType in Enum.GetValues(typeof(SnedeType)))
			{
				if (lsnedeType!=SnedeType.OnbekendeSnede)
				{
					DhReSnedeMapping lSnedeMapping = new DhReSnedeMapping(lsnedeType);
					this.Add(lSnedeMapping);
				}
			}
		}

		public DhReSnedeMappings(DhReSnedeMappings Objecten) : base(Objecten)
		{
			// The base constructor handles the elements; only the variable name is copied here.
			mGeometrieVariabele = Objecten.mGeometrieVariabele;
		}

		public string GeometrieVariabele   
		{
			get { return mGeometrieVariabele; }
			set { mGeometrieVariabele = value; }
		}        

		public override bool Equals(IDhBasisObject obj) 
		{
			// For a list of this type, a differing variable name returns false at once; otherwise
			// the base comparison decides.
			if (obj is DhReSnedeMappings)
			{
				DhReSnedeMappings lSnedeMapping = obj as DhReSnedeMappings;
				if(mGeometrieVariabele!=lSnedeMapping.mGeometrieVariabele)
				{
					return false;
				}

			}
			return base.Equals(obj);
		} 

		public override IDhBasisObject Copy()
		{
			return new DhReSnedeMappings(this);
		}

		/// <summary>
		/// Equal only if the variable name, the count and every element at the same index match by
		/// ContextEquals. Any other argument type throws.
		/// </summary>
		public override bool ContextEquals(IDhBasisObject Obj)
		{
			if (Obj is DhReSnedeMappings)
			{
				DhReSnedeMappings lSnedeMapping = Obj as DhReSnedeMappings;
				if(mGeometrieVariabele!=lSnedeMapping.mGeometrieVariabele)
				{
					return false;
				}

				if (this.Count != lSnedeMapping.Count)
				{
					return false;
				}

				for (int i=0;i<this.Count;i++)
				{
					if (!this[i].ContextEquals(lSnedeMapping[i]))
					{
						return false;
					}
				}

				return true;

			}
			throw new DhException("Illegale aanroep van DhReSnedeMappings.ContextEquals");		
		}

		public override void ContextReplace(IDhBasisObject Obj)
		{
			if (Obj is DhReSnedeMappings)
			{
				DhReSnedeMappings lSnedeMapping = Obj as DhReSnedeMappings;

				this.mGeometrieVariabele =lSnedeMapping.mGeometrieVariabele;

				// Walks this list's count and pairs elements by index, so the argument must hold
				// at least as many elements in the same type order.
				for (int i=0;i<this.Count;i++)
				{
					this[i].ContextReplace(lSnedeMapping[i]);
				}
			}
			else
			{
				throw new DhException("Illegale aanroep van DhReSnedeMappings.ContextReplace");		
			}
		}

		public override IDhBasisObject ContextCopy()
		{
			// Starts from a default-filled list and overwrites slot i with a context copy of
			// element i. The copy therefore depends on this list being in the default type order
			// and not longer than the default list.
			DhReSnedeMappings lSnedeMappings = new DhReSnedeMappings();

			lSnedeMappings.mGeometrieVariabele = this.mGeometrieVariabele;

			// Keeping the ObjectId gives the copy the same identity as the original.
			lSnedeMappings.ObjectId = this.ObjectId;

			for (int i=0;i<this.Count;i++)
			{
				lSnedeMappings[i] = this[i].ContextCopy() as DhReSnedeMapping;
			}

			return lSnedeMappings;
		}

		public override void Write(BinaryWriter Bestand)
		{
			// Version 2 is the current layout: version int, variable string, then the base list
			// data. Read must consume the data in this order.
			int versie = 2;
			Bestand.Write(versie);
			Bestand.Write(mGeometrieVariabele);
			base.Write(Bestand);
		}

		public override void Read(BinaryReader Bestand)
		{
			int vers = Bestand.ReadInt32();

			// Only versions 1 and 2 are accepted; anything else throws before any field is
			// changed.
			if (vers < 1 || vers > 2)
			{
				throw new DhException("Versienummer bij lezen van DhReSnedeMappings onjuist");
			}

			if (vers >= 1)
			{
				mGeometrieVariabele = Bestand.ReadString();
				base.Read(Bestand);
			}

			// Version 1 data is read the same way. Mappings for Symbool and Verzamelblad are then
			// appended with their default settings after the elements that were read.
			if (vers == 1)
			{
				DhReSnedeMapping lSnedeMapping = new DhReSnedeMapping(SnedeType.Symbool);
				this.Add(lSnedeMapping);

				lSnedeMapping = new DhReSnedeMapping(SnedeType.Verzamelblad);
				this.Add(lSnedeMapping);
			}

		}

		public override void XmlWrite(XmlNode ParentNode)
		{
			XmlElement lMasterNode = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
			DhXml.XmlWriteVersion(lMasterNode, 2);
			DhXml.XmlWriteAttribute(lMasterNode, "Variabele", mGeometrieVariabele);
			base.XmlWrite(lMasterNode);
		}

		public override void XmlRead(XmlNode Node)
		{
			XmlElement lMasterNode = DhXml.XmlGetElement(Node);
			// The highest version accepted here is 2, matching XmlWrite.
			int vers=DhXml.XmlReadVersion(lMasterNode, 2, mKlasseNaam);

			if (vers >= 1)
			{
				mGeometrieVariabele    = DhXml.XmlReadString(lMasterNode, "Variabele", mKlasseNaam);
				// The base list's data is expected as the first child of this element, which is
				// where base.XmlWrite puts it.
				base.XmlRead(lMasterNode.ChildNodes[0]);
			}

			// Same top-up as the binary Read: version 1 XML gets default Symbool and Verzamelblad
			// mappings appended.
			if (vers == 1)
			{
				DhReSnedeMapping lSnedeMapping = new DhReSnedeMapping(SnedeType.Symbool);
				this.Add(lSnedeMapping);

				lSnedeMapping = new DhReSnedeMapping(SnedeType.Verzamelblad);
				this.Add(lSnedeMapping);
			}
		}

		public override void Dump()
		{
			Console.Write("Object: ");
			Console.WriteLine("DhReSnedeMappings");

			Console.Write("SnedeMappings: ");

			Console.Write("Geometrie variabele: ");
			Console.WriteLine(mGeometrieVariabele);

			base.Dump();
		}

		/// <summary>
		/// Schrijft het object naar een stream 
		/// </summary>
		/// <param name="Schrijver">Te schrijven stream</param>
		/// <param name="Nivo">Recursie nivo</param>
		public void Write(TextWriter Schrijver, int Nivo)
		{
			Schrijver.WriteTabs(Nivo, true);
			Schrijver.Write(mGeometrieVariabele);
			Schrijver.WriteLine(": ");

			// A fresh default list serves as the reference. Example: if only the Symbool mapping's
			// expression was changed from "-1", only that mapping is written under the variable
			// name. Comparison is by index, so an element whose position holds a different type in
			// the default list also counts as changed.
			DhReSnedeMappings lSnedeMappings = new DhReSnedeMappings();

			for(int i = 0; i< this.Count; i++)
			{
				if(!this[i].Equals(lSnedeMappings[i]))
				{
					Schrijver.WriteTabs(Nivo, true);
					this[i].Write(Schrijver, Nivo);
					Schrijver.WriteLine();
				}
			}
		}

		public DhReSnedeMapping this[int Index]
		{
			get{return base[Index] as DhReSnedeMapping;}
			set{base[Index] = value;}
		} 

		public DhReSnedeMapping this[Guid ObjectId]
		{
			get{return base[ObjectId] as DhReSnedeMapping;}
			set{base[ObjectId] = value;}
		} 

		public DhReSnedeMapping this[SnedeType Type]
		{
			get
			{
				// If no element has this type, IndexOf gives -1 and that value is passed to the
				// position indexer unchanged.
				int Index = IndexOf(Type);
				return this[Index];
			}
			set
			{
				int Index = IndexOf(Type);
				this[Index] = value; 
			}
		} 

		public DhReSnedeMapping Last
		{
			get{return base.Last as DhReSnedeMapping;}
			set{base.Last = value;}
		} 

		/// <summary>
		/// Geef index van element met bepaald type
		/// </summary>
		/// <param name="Type">Snede type</param>
		/// <returns>Index</returns>
		public int IndexOf(SnedeType Type)
		{
			for (int i = 0; i < this.Count; i++)
			{
				if (this[i].Type == Type)
				{
					return i;
				}
			}

			return -1;
		}

		/// <summary>
		/// Voeg object toe aan lijst, bepaal index van toegevoegde object
		/// </summary>
		/// <param name="Object">Te addeneren object</param>
		/// <returns>Index in lijst waar het object is toegevoegd</returns>
		public int Add(DhReSnedeMapping Object)
		{
			return base.Add(Object);
		}

		/// <summary>
		/// Voeg object(en) van een andere lijst toe
		/// </summary>
		/// <param name="Objecten">Toe te voegen objecten</param>
		public void AddRange(DhReSnedeMappings Objecten)
		{
			base.AddRange(Objecten);
		}

		/// <summary>
		/// Voeg object(en) van een andere lijst toe
		/// </summary>
		/// <param name="Objecten">Toe te voegen objecten</param>
		/// <param name="StartIndex">Index in toe te voegen lijst</param>
		/// <param name="Aantal">Aantal objecten</param>
		public void AddRange(DhReSnedeMappings Objecten, int StartIndex, int Aantal)
		{
			base.AddRange(Objecten, StartIndex, Aantal);
		}

		/// <summary>
		/// Voeg object in op de plaats die de waarde index heeft. Index mag gelijk zijn aan het aantal aanwezige elementen zodat appenden mogelijk is.
		/// </summary>
		/// <param name="Index">Index</param>
		/// <param name="Object">Toe te voegen object</param>
		public void Insert(int Index, DhReSnedeMapping Object)
		{
			base.Insert(Index, Object);
		}

		/// <summary>
		/// Voeg object(en) van een andere lijst in op de plaats die de waarde index heeft.
		/// </summary>
		/// <param name="Index">Index</param>
		/// <param name="Objecten">BasisObjecten</param>
		/// <param name="StartIndex">Startindex</param>
		/// <param name="Aantal">Te kopieren objecten</param>
		public void InsertRange(int Index, DhReSnedeMappings Objecten, int StartIndex, int Aantal)
		{	
			base.InsertRange(Index, Objecten, StartIndex, Aantal);
		}
	}

	[System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]	
	public class DhReSnedeMapping : DhBasisObject
	{
		private const string mKlasseNaam = "FenteNia.DhReSnedeMapping"; 

		/// <summary>
		/// The cut type this mapping is for; OnbekendeSnede only through the parameterless
		/// constructor.
		/// </summary>
		private SnedeType mSnedeType;
		private string mExpressie;
		private bool mGebruikAanzicht;

		/// <summary>
		/// Not written by the binary or XML writers and not compared by Equals. It is copied by the
		/// copy constructor and ContextReplace. The Read methods leave it unchanged.
		/// </summary>
		private int mVolgNummer;

		public DhReSnedeMapping()
		{
			mSnedeType = SnedeType.OnbekendeSnede;
			mExpressie = "-1";
			mGebruikAanzicht = true;
			mVolgNummer = 0;
		}

		public DhReSnedeMapping(SnedeType Type)
		{
			mSnedeType = Type;
			mExpressie = "-1";
			// Relies on the enum's numeric order: types whose value is at or below RechterAanzicht
			// start with the view flag on, all later types with it off.
			mGebruikAanzicht = (mSnedeType <= SnedeType.RechterAanzicht);
			mVolgNummer = 0;
		}

		public DhReSnedeMapping(DhReSnedeMapping Object) : base(Object)
		{
			mSnedeType = Object.mSnedeType;
			mExpressie = Object.mExpressie;
			mGebruikAanzicht = Object.mGebruikAanzicht;
			mVolgNummer = Object.mVolgNummer;
		}

		public string Expressie
		{
			get { return mExpressie; }
			set { mExpressie = value; }
		}

		/// <summary>
		/// Geeft aan of het aanzicht kan worden gebruikt bij systemen met meerdere
		/// aanzichten
		/// </summary>
		public bool GebruikAanzicht
		{
			get { return mGebruikAanzicht; }
			set { mGebruikAanzicht = value; }
		}

		/// <summary>
		/// Volgnummer bij de export
		/// </summary>
		public int VolgNummer
		{
			get { return mVolgNummer; }
			set { mVolgNummer = value; }
		}

		/// <summary>
		/// Geef het type van de snede pen
		/// </summary>
		public SnedeType Type
		{
			get { return mSnedeType; }
			set { mSnedeType = value; }
		}    

		public override bool Equals(IDhBasisObject obj) 
		{
			// For two mappings the result depends only on type, expression and view flag. The
			// sequence number and base-class state are ignored, and base.Equals is used only for
			// other object types.
			if (obj is DhReSnedeMapping)
			{
				DhReSnedeMapping lSnedeMapping = obj as DhReSnedeMapping;
				if(mSnedeType!=lSnedeMapping.mSnedeType)
				{
					return false;
				}
				if(mExpressie!=lSnedeMapping.mExpressie)
				{
					return false;
				}
				if(mGebruikAanzicht!=lSnedeMapping.mGebruikAanzicht)
				{
					return false;
				}
				return true;
			}
			return base.Equals(obj);
		} 

		public override IDhBasisObject Copy()
		{
			return new DhReSnedeMapping(this);
		}

		public override bool ContextEquals(IDhBasisObject Obj)
		{
			if (Obj is DhReSnedeMapping)
			{
				DhReSnedeMapping lSnedeMapping = Obj as DhReSnedeMapping;

				// Context equality for a mapping is the same as Equals.
				return this.Equals(lSnedeMapping);
			}
			throw new DhException("Illegale aanroep van DhReSnedeMapping.ContextEquals");		
		}

		public override void ContextReplace(IDhBasisObject Obj)
		{
			if (Obj is DhReSnedeMapping)
			{
				DhReSnedeMapping lSnedeMapping = Obj as DhReSnedeMapping;

				this.mSnedeType =lSnedeMapping.mSnedeType;
				this.mExpressie =lSnedeMapping.mExpressie;
				this.mGebruikAanzicht =lSnedeMapping.mGebruikAanzicht;
				// Unlike Equals, this also takes over the sequence number.
				this.mVolgNummer =lSnedeMapping.mVolgNummer;
			}
			else
			{
				throw new DhException("Illegale aanroep van DhReSnedeMapping.ContextReplace");		
			}
		}

		public override IDhBasisObject ContextCopy()
		{
			// Copies the fields through the copy constructor, then carries the ObjectId over
			// explicitly so the copy keeps the original's identity.
			DhReSnedeMapping lSnedeMapping = new DhReSnedeMapping(this);
			lSnedeMapping.ObjectId = this.ObjectId;
			return lSnedeMapping;
		}

		public override void Write(BinaryWriter Bestand)
		{
			int versie = 1;
			Bestand.Write(versie);

			// The cut type is stored as its int value, so changing the enum's numbers changes what
			// old data reads back as.
			int lSnedeType = (int)this.mSnedeType;
			Bestand.Write(lSnedeType);
			Bestand.Write(mExpressie);
			Bestand.Write(mGebruikAanzicht);
			base.Write(Bestand);
		}

		public override void Read(BinaryReader Bestand)
		{
			int vers = Bestand.ReadInt32();
			// Only version 1 exists; any other value throws.
			if (vers < 1 || vers > 1)
			{
				throw new DhException("Illegaal versienummer bij lezen van DhReSnedeMapping");
			}

			if (vers >= 1)
			{
				int lSnedeType = Bestand.ReadInt32();
				// The int is cast back without checking that it is a defined SnedeType.
				this.mSnedeType = (SnedeType)lSnedeType;
				mExpressie = Bestand.ReadString();
				mGebruikAanzicht = Bestand.ReadBoolean();
				base.Read(Bestand);

				return;
			}
		}

		public override void XmlWrite(XmlNode ParentNode)
		{
			XmlElement lMasterNode = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);

			DhXml.XmlWriteVersion(lMasterNode, 1);

			// The base data goes in first, as the first child node, so XmlRead can find it at
			// ChildNodes[0]; the attributes sit on the element itself.
			base.XmlWrite(lMasterNode);

			Int32 lSnedeType = (Int32)this.mSnedeType;
			DhXml.XmlWriteAttribute(lMasterNode, "SnedeType", lSnedeType);
			DhXml.XmlWriteAttribute(lMasterNode, "Expressie", mExpressie);
			DhXml.XmlWriteAttribute(lMasterNode, "GebruikAanzicht", mGebruikAanzicht);
		}

		public override void XmlRead(XmlNode Node)
		{
			XmlElement lMasterNode = DhXml.XmlGetElement(Node);
			int vers=DhXml.XmlReadVersion(lMasterNode, 1, mKlasseNaam);

			if (vers >= 1)
			{
				base.XmlRead(lMasterNode.ChildNodes[0]);
				// Read the int form written by XmlWrite and cast it back to the enum.
				Int32 lSnedeType    = DhXml.XmlReadInt(lMasterNode, "SnedeType", mKlasseNaam);
				mSnedeType = (SnedeType)lSnedeType;
				mExpressie   = DhXml.XmlReadString(lMasterNode, "Expressie", mKlasseNaam);
				mGebruikAanzicht   = DhXml.XmlReadBool(lMasterNode, "GebruikAanzicht", mKlasseNaam);
			}
		}

		public override void Dump()
		{
			Console.Write("Object: ");
			Console.WriteLine("DhReSnedeMapping");

			Console.Write("Snede Type: ");
			Console.WriteLine(mSnedeType.ToString());

			Console.Write("Expressie: ");
			Console.WriteLine(mExpressie);

			Console.Write("Gebruik Aanzicht: ");
			Console.WriteLine(mGebruikAanzicht.ToString());

			Console.Write("Volgnummer:");
			Console.WriteLine(this.mVolgNummer.ToString());
			base.Dump();
		}

		/// <summary>
		/// Schrijft het object naar een stream 
		/// </summary>
		/// <param name="Schrijver">Te schrijven stream</param>
		/// <param name="Nivo">Recursie nivo</param>
		public void Write(TextWriter Schrijver, int Nivo)
		{
			// Produces a line fragment such as "<cut name>; -1; True; " with the view flag printed
			// as True or False. The sequence number is not included.
			Schrijver.Write(DhGe2DModel.SnedeNaarString(this.mSnedeType));
			Schrijver.Write("; " + this.mExpressie);
			Schrijver.Write("; ");
			Schrijver.Write(this.mGebruikAanzicht);
			Schrijver.Write("; ");
		}
	}
}
