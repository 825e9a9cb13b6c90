/*
 * Keeps an ordered list of DhBasisVariabele objects and adds lookup by name, where names are
 * compared without regard to case or surrounding square brackets. Its public Add, AddRange and
 * Insert methods pass straight to the protected list methods and store the same object references.
 * The copy constructor relies on each element's Copy. Binary and XML storage wrap the list data in
 * this class's own version-1 header.
 */
using System;
using System.IO;
using System.Xml;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;


namespace LorsaLin
{
	/// <summary>
	/// Container waarin variabelen opgeslagen worden.
	/// </summary>
	[
	Guid("F0E4417C-C8BC-4830-915A-86AA9F10A717"),
	ClassInterface(ClassInterfaceType.None)
	]
	public class DhBasisVariabelen : DhBasisObjectenLijst
	{
		#region Constructors

		public DhBasisVariabelen() : base()
		{
			// empty
		}

		/// <summary>
		/// Each element is copied through DhBasisVariabele.Copy, so the copies carry name, type and
		/// index but no value.
		/// </summary>
		public DhBasisVariabelen(DhBasisVariabelen Objecten) :
			base(Objecten)
		{
			// empty
		}

		/// <summary>
		/// Aantal only reserves capacity; the list starts empty.
		/// </summary>
		public DhBasisVariabelen(int Aantal) :
			base(Aantal)
		{
			// empty
		}
		#endregion Constructors

		#region Overridden Operations

		public override IDhBasisObject Copy()
		{
			return new DhBasisVariabelen(this);
		}

		public override void Write( BinaryWriter Bestand)
		{
			Int32 Versienummer = 1;
			Bestand.Write(Versienummer);
			base.Write(Bestand);
		}

		public override void Read( BinaryReader Bestand)
		{
			Int32 Versienummer = Bestand.ReadInt32();
			// Exactly version 1 is accepted before the base list reads its own header and
			// elements.
			if ( Versienummer < 1 || Versienummer > 1  )
				throw new DhException("Versienummer bij lezen van DhBasisVariabelen onjuist");
			if ( Versienummer >= 1  )
			{
				base.Read(Bestand);
			}
		}

		public override void Dump()
		{
			Console.Write("Object: ");
			Console.WriteLine("DhBasisVariabelen");
			Console.Write("Variabelen: ");
			base.Dump();
		}

		static string mKlasseNaam = "DhBasis.DhBasisVariabelen";

		public override void XmlWrite( XmlNode ParentNode)
		{
			XmlElement vKlasseNode = DhXml.XmlCreateElement(ParentNode,mKlasseNaam);
			DhXml.XmlWriteVersion(vKlasseNode,1);
			base.XmlWrite(vKlasseNode);
		}

		public override void XmlRead( XmlNode Node)
		{
			XmlElement vKlasseNode = DhXml.XmlGetElement(Node);
			Int32 vVersiePrecies  = DhXml.XmlReadVersion(vKlasseNode, 1, mKlasseNaam );
			if ( vVersiePrecies >= 1 )
			{
				base.XmlRead(vKlasseNode.ChildNodes[0]);
			}
		}
		#endregion Overridden Operations

		#region Public Operations
		public new DhBasisVariabele this[int Index]
		{
			// The cast throws InvalidCastException if an element that isn't a variable was stored
			// through the base list.
			get { return (DhBasisVariabele) base[Index]; }
			set { base[Index] = value; }
		}

		public new DhBasisVariabele this[Guid ObjectId]
		{
			get { return (DhBasisVariabele) base[ObjectId]; }
			set { base[ObjectId] = value; }
		}

		public DhBasisVariabele this[ string Naam ]
		{
			get 
			{
				// Returns null when no name matches; when several names match, the first one wins.
				Int32 vIndex = this.IndexOf(Naam);
				if ( vIndex < 0 ) return null;
				else return (DhBasisVariabele) base[vIndex];
			}

		}
		#endregion Public Operations


		public new DhBasisVariabele Last
		{
			get { return (DhBasisVariabele) base.Last; }
			set { base.Last = value; }
		}

		public int IndexOf(string Naam)
		{
			for ( int i=0 ; i < this.Count ; i++ )
			{
				if ( DhBasisVariabelen.Compare(this[i].Naam,Naam) == 0 )
				{
					return i;
				}
			}
			return -1;
		}


		public int Add(DhBasisVariabele Object)
		{
			return base.Add(Object);
		}

		public void AddRange( DhBasisVariabelen Objecten)
		{
			base.AddRange(Objecten);
		}

		public void AddRange( DhBasisVariabelen Objecten, int StartIndex, int Aantal)
		{
			base.AddRange(Objecten, StartIndex, Aantal);
		}


		public void Insert(int Index, DhBasisVariabele Object)
		{
			base.Insert(Index, Object);
		}

		public void InsertRange(int Index, DhBasisVariabelen Objecten, int StartIndex, int Aantal)
		{
			base.InsertRange(Index, Objecten, StartIndex, Aantal);
		}

		/// <summary>
		/// Zoek de variabele in de huidige container. 
		/// Return waar als dit toegestaan is en de variabele gevonden is.
		/// Retourneert onwaar indien de variabele niet gevonden is.
		/// </summary>
		/// <param name="VariabeleNaam">Naam van de te vinden variabele</param>
		/// <returns>waarheidswaarde.</returns>
		public bool Controleer(string VariabeleNaam)
		{
			if ( this.IndexOf(VariabeleNaam) < 0 ) 
				return false;
			return true;
		}

		public string GeefUniekeNaam( string Suggestie)
		{
			string VarNaam = Suggestie;
			// An empty suggestion falls back to "<Nieuw>", the name a new variable gets.
			if ( VarNaam == "") VarNaam = "<Nieuw>";
			string Ret = VarNaam;
			int nummer = 0;
			// Numbers are tried from 1 upward until a name is free. "<Nieuw>" becomes "<Nieuw1>",
			// "<Nieuw2>" and so on, keeping the closing '>', while "x" becomes "x1".
			while ( IndexOf(Ret) >= 0 )
			{
				nummer++;
				if ( VarNaam.EndsWith(">") )
				{
					Ret = VarNaam.Substring(0,VarNaam.Length-1)+nummer.ToString()+">";
				}
				else
				{
					Ret = VarNaam+nummer.ToString();
				}
			}
			return Ret;
		}


		public void Hernummer()
		{
			for ( Int32 i=0; i< this.Count ; i++)
			{
				// Brings each variable's Index in line with its current position, for example
				// after inserts or removals.
				this[i].Index = i;
			}
		}

		public void VoegVariabelenEventueelToe( DhBasisVariabelen Variabelen )
		{
			for ( Int32 i=0; i < Variabelen.Count ; i++ )
			{
				// Adds the same object, not a copy. A variable whose name is already present is
				// skipped, including a name added earlier in this loop.
				if ( this.IndexOf(Variabelen[i].Naam) < 0 ) this.Add(Variabelen[i]);
			}
		}


		public static int Compare( string VarNaam1, string VarNaam2 )
		{
			// Trim removes any number of leading and trailing '[' and ']' characters, so "[Temp]"
			// and "temp" compare equal under the case-insensitive string.Compare.
			string vnaam1 = VarNaam1.Trim(new char[2] { '[', ']' });																				  
			string vnaam2 = VarNaam2.Trim(new char[2] { '[', ']' });																			 
			return string.Compare(vnaam1,vnaam2, true);
		}

	}
}
