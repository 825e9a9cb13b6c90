/*
 * Holds one named variable with a value type, an untyped value and a list position, and stores the
 * name and type, never the value, in binary and XML form. Both copy paths start from the copy
 * constructor, which drops the value. ContextCopy then restores the id, parent, value and index,
 * while ContextReplace overwrites every field from another variable. ControleerEnZetWaarde
 * converts between int and double before storing a value. A static helper expands '*' wildcards in
 * a backslash-separated path into a list of matching files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace LorsaLin
{
	/// <summary>
	/// Echte variabele waarin meerdere items mee opgeslagen kunnen worden.
	/// </summary>

	[
	Guid("641559B4-B527-40A7-A189-605FD95C037A"),
	ClassInterface(ClassInterfaceType.None)
	]
	public class DhBasisVariabele : DhBasisObject
	{
		public DhBasisVariabele()
		{
			this.mNaam = "<Nieuw>";
			this.mWaarde = null;
			this.mWaardeType = eItemWaardeType.DhOnbepaald;
			this.mIndex = 0;
		}

		public DhBasisVariabele( Guid ObjectId ) : base(ObjectId)
		{
			this.mNaam = "<Nieuw>";
			this.mWaarde = null;
			this.mWaardeType = eItemWaardeType.DhOnbepaald;
			this.mIndex = 0;
		}

		public DhBasisVariabele(DhBasisVariabele Object) :
			base(Object)
		{
			// Because the value stays null, Copy and any list copy built on it produce a variable
			// with no content; ContextCopy puts the value back.
			this.mNaam = string.Copy(Object.mNaam);
			this.mWaardeType = Object.mWaardeType;
			this.mIndex = Object.mIndex;
			// in deze versie wordt de inhoud nog niet geclonet!
			this.mWaarde = null;
		}

		public eItemWaardeType WaardeType
		{
			get
			{
				return this.mWaardeType;
			}
			set
			{
				this.mWaardeType = value;
			}
		}

		public string Naam
		{
			get
			{
				return this.mNaam;
			}
			set
			{
				this.mNaam = value;
			}
		}

		public object Waarde
		{
			get
			{
				return this.mWaarde;
			}
			set
			{
				this.mWaarde = value;
			}
		}

		public int Index
		{
			get
			{
				return this.mIndex;
			}
			set
			{
				this.mIndex = value;
			}
		}

		public override bool Equals(IDhBasisObject obj)
		{
			if ( obj is DhBasisVariabele )
			{
				DhBasisVariabele temp = obj as DhBasisVariabele;
				// Only the name (compared case-sensitively) and the value type count here; Index
				// and Waarde are ignored, whereas ContextEquals also compares Index.
				if ( (temp.Naam != this.mNaam) || (temp.mWaardeType != this.mWaardeType) ) return false;
				return true;
			}
			else return base.Equals (obj);
		}

		public override IDhBasisObject Copy()
		{
			return new DhBasisVariabele(this);
		}

		public override bool ContextEquals( IDhBasisObject obj )
		{
			if ( ! (obj is DhBasisVariabele) )
				throw new DhException("Illegale aanroep van DhBasisVariabele.ContextEquals");
			DhBasisVariabele temp = obj as DhBasisVariabele;
			if ( temp.mNaam != mNaam ) return false;
			if ( temp.mWaardeType != mWaardeType ) return false;
			if ( temp.mIndex != mIndex ) return false;
			return true;
		}

		public override IDhBasisObject ContextCopy()
		{
			// The initializer runs after the copy constructor, so the shared value reference, the
			// identity and the parent are restored on top of the plain copy.
			return new DhBasisVariabele(this) {
				ObjectId = this.ObjectId,
				Ouder = this.Ouder,
				mWaarde = this.mWaarde,
				mIndex = this.mIndex
			};
		}

		public override void ContextReplace( IDhBasisObject obj )
		{
			if ( ! (obj is DhBasisVariabele) )
				throw new DhException("Illegale aanroep van DhBasisVariabele.ContextReplace");
			DhBasisVariabele temp = obj as DhBasisVariabele;
			this.ObjectId = temp.ObjectId;
			this.Ouder = temp.Ouder;
			this.mNaam = temp.mNaam;
			this.mWaardeType = temp.mWaardeType;
			this.mWaarde = temp.mWaarde;
			this.mIndex = temp.mIndex;
		}

		public override void Write( BinaryWriter Bestand)
		{
			// The layout is version 2, name, type as Int32, then the base data; Read consumes them
			// in the same order.
			Int32 Versienummer = 2;
			Bestand.Write(Versienummer);
			Bestand.Write(this.mNaam);
			Int32 IntWaardet = (Int32) this.mWaardeType;
			Bestand.Write(IntWaardet);
			base.Write(Bestand);
		}

		public override void Read( BinaryReader Bestand)
		{
			Int32 Versienummer = Bestand.ReadInt32();
			if ( Versienummer < 1 || Versienummer > 2  )
				throw new DhException("Illegaal versienummer bij lezen van DhBasisVariabele");
			if ( Versienummer >= 1  )
			{
				this.mNaam = Bestand.ReadString();
				// The value is never stored, so reading always leaves it null.
				this.mWaarde = null;
			}
			if ( Versienummer >= 2  )
			{
				Int32 IntWaardet = Bestand.ReadInt32();
				this.mWaardeType = (eItemWaardeType) IntWaardet;
			}
			else
			{
				// Version 1 data carries no type, so the variable is left untyped.
				this.mWaardeType = eItemWaardeType.DhOnbepaald;
			}
			if ( Versienummer >= 1  )
				base.Read(Bestand);
		}

		public override void Dump()
		{
			Console.Write("Object: ");
			Console.WriteLine("DhBasisVariabele");
			Console.Write("Naam: ");
			Console.WriteLine(this.mNaam);
			Console.Write("Type: ");
			Console.WriteLine(this.mWaardeType.ToString());
			Console.Write("Waarde: ");
			if ( this.mWaarde == null )
				Console.WriteLine(DhWaarde.NullString);
			else
				Console.WriteLine(this.mWaarde.ToString());
			base.Dump();
		}

		public override string ToString()
		{
			if ( this.mWaarde == null )
				return this.mNaam + ": " + DhWaarde.NullString;
			else
				return  this.mNaam + ": " + this.mWaarde.ToString();
		}

		static string mKlasseNaam = "DhBasis.DhBasisVariabele";

		public override void XmlWrite( XmlNode ParentNode)
		{
			XmlElement vKlasseNode = DhXml.XmlCreateElement(ParentNode,mKlasseNaam);
			DhXml.XmlWriteVersion(vKlasseNode,2);
			// XmlRead reads the base data from ChildNodes[0], so base.XmlWrite must run before
			// anything that adds child nodes; Naam and WaardeType are attributes and don't shift
			// that position.
			base.XmlWrite(vKlasseNode);
			DhXml.XmlWriteAttribute(vKlasseNode,"Naam", mNaam);
			Int32 IntWaardet = (Int32) this.mWaardeType;
			DhXml.XmlWriteAttribute(vKlasseNode, "WaardeType", IntWaardet);
		}

		public override void XmlRead( XmlNode Node)
		{
			XmlElement vKlasseNode = DhXml.XmlGetElement(Node);
			Int32 vVersiePrecies  = DhXml.XmlReadVersion(vKlasseNode, 2, mKlasseNaam );
			if ( vVersiePrecies >= 1 )
			{
				base.XmlRead(vKlasseNode.ChildNodes[0]);
				this.mNaam = DhXml.XmlReadString(vKlasseNode,"Naam", mKlasseNaam );
				this.mWaarde = null;
			}
			if ( vVersiePrecies >= 2)
			{
				Int32 IntWaardet = DhXml.XmlReadInt(vKlasseNode,"WaardeType", mKlasseNaam );
				this.mWaardeType = (eItemWaardeType) IntWaardet;
			}
			else
			{
				this.mWaardeType = eItemWaardeType.DhOnbepaald;
			}
		}

		public bool ControleerEnZetWaarde( object NieuweWaarde )
		{
			object nieuwewaardegoed = NieuweWaarde;
			// An int-typed variable accepts a double that lies within 0.001 of a whole number and
			// stores it as Int32: 3.0004 becomes 3, while 3.4 is passed on unchanged and left to
			// CheckType.
			if ( (this.WaardeType == eItemWaardeType.DhInt) && 
				(NieuweWaarde is System.Double) )
			{
				double temp = (double) NieuweWaarde;
				System.Int32 naderetemp = Convert.ToInt32(temp);
				if ( Math.Abs(naderetemp - temp) < 0.001 ) nieuwewaardegoed = naderetemp;
			} 
			else if ( (this.WaardeType == eItemWaardeType.DhDouble) && 
				(NieuweWaarde is System.Int32) )
			{
				// A double-typed variable widens an Int32, so 5 becomes 5.0.
				nieuwewaardegoed = Convert.ToDouble((Int32) NieuweWaarde);
			}

			bool Return = DhWaarde.CheckType(this.WaardeType,nieuwewaardegoed);
			// When the check fails, the old value stays in place and false is returned.
			if ( Return ) this.Waarde = nieuwewaardegoed;
			return Return;
		}
		 
		public virtual string GeefInfo()
		{
			return DhWaarde.TypeToString(this.WaardeType) + " In";
		}

		/// <summary>
		/// Pad met eventueel wildcard queries erin
		/// </summary>
		public static List<string> GetFilesMetWildcardsInPad(string FilePad, int LengteVanTeSkippenPadLead)
		{
			// Lowercasing makes the returned names lowercase too. The start directory is
			// everything up to the last backslash before the first '*'. For example,
			// "c:\data\*\logs\*.txt" with LengteVanTeSkippenPadLead 3 gives StartPad "c:\data\",
			// the pieces "*", "logs" and "*.txt", and the prefix "data\", so a match reads
			// "data\x\logs\a.txt".
			FilePad = FilePad.ToLower();
			int indexvanster = FilePad.IndexOf('*');
			string VanstePdklZonder = indexvanster < 0 ? FilePad : FilePad.Substring(0, indexvanster);
			int laatsteseparator = VanstePdklZonder.LastIndexOf('\\');
			// A path with no backslash before its first '*' has no start directory.
			if( laatsteseparator < 0) throw new DhException("Verwachte separator niet gevonden in wildcard-filepad [" + FilePad + "] <BASBVAR_GFMWCIP_NOSEP>");
			string StartPad = FilePad.Substring(0, laatsteseparator+1);
			string PadNaHetStartPad = FilePad.Substring(laatsteseparator+1);
			if( StartPad.Length < LengteVanTeSkippenPadLead)
				throw new DhException("Te skippen lead-lengte " + LengteVanTeSkippenPadLead.ToString() + " is te lang voor wildcard-filepad [" + FilePad + "] <BASBVAR_GFMWCIP_SKIPBIG>");
			string WeggelaatDeel = StartPad.Substring(LengteVanTeSkippenPadLead);
			string[] VolgPadStukken = PadNaHetStartPad.Split(new Char[] {'\\'});
			List<string> Ret = new List<string>();
			try
			{
				System.IO.DirectoryInfo di = new System.IO.DirectoryInfo(StartPad);
				// A missing start directory yields an empty list rather than an error.
				if( di.Exists)
				{
					GetFilesMetWildcardsInPadSub(di, VolgPadStukken, 0, WeggelaatDeel, Ret);
				}
			}
			catch( System.Exception ex)
			{
				// Any failure while scanning, such as an access error, is rethrown as DhException
				// with the caught exception as its inner exception.
				throw new DhException("Verwerking faalt voor wildcard-filepad [" + FilePad + "] <BASBVAR_GFMWCIP_ALG>", ex);
			}
			return Ret;
		}
		private static void GetFilesMetWildcardsInPadSub(System.IO.DirectoryInfo CurDirInf, string[] VolgPadStukken, int StukIndex, string CurrentPad, List<string> FileList)
		{
			string CurStuk = VolgPadStukken[StukIndex];
			// Only the last piece is a file pattern. Every earlier piece, wildcard or literal, is
			// matched against subdirectory names, and the method recurses once per match with the
			// lowercased name and a backslash added to the prefix.
			if( StukIndex == VolgPadStukken.Length -1)
			{
				// Le final stuk, is geen directory meer
				System.IO.FileInfo[] fil = CurDirInf.GetFiles(CurStuk);
				for(int Fili = 0; Fili < fil.Length; Fili++)
				{
					FileList.Add(CurrentPad + fil[Fili].Name.ToLower());
				}
			}
			else
			{
				System.IO.DirectoryInfo[] dil = CurDirInf.GetDirectories(CurStuk);
				for(int Dili = 0; Dili < dil.Length; Dili++)
				{
					GetFilesMetWildcardsInPadSub(dil[Dili], VolgPadStukken, StukIndex+1, CurrentPad + dil[Dili].Name.ToLower() + "\\", FileList);
				}
			}
		}



		private string mNaam;
		private object mWaarde;
		private eItemWaardeType mWaardeType;
		/// <summary>
		/// Position in the containing list; DhBasisVariabelen.Hernummer sets it to that index.
		/// </summary>
		private int mIndex;
	}
}
