/*
 * Stores a small set of flags, at most 32 when constructed with a size, in a BitArray and packs
 * them into one Int32 for binary and XML storage. Write and XmlWrite emit the bit count plus the
 * value packed by ToInt. Read and XmlRead pass both to ToSet, which replaces the BitArray with a
 * new one of the stored size. The bitwise operations change the set in place, and a debugger proxy
 * renders the bits as text.
 */
using System;
using System.Collections;
using System.IO;
using System.Xml;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace LorsaLin
{
	/// <summary>
	/// Voorzie in een set, dmv een BitArray, waarin het aantal elementen max 32 bedraagt.
	/// </summary>
	[
	Guid("38F1C3F1-EAC0-4D44-81CB-365B5A2A7479"),
	ClassInterface(ClassInterfaceType.None),
	DebuggerTypeProxy(typeof(DhBasisSet.DhBasisSetDebugView))
	]
	public class DhBasisSet
	{

		#region Constructors


		protected DhBasisSet()
		{
			// The default set has 32 flags, all false, which is the largest size the packed Int32
			// can hold.
			this.mBitArray = new BitArray(32);
		}

		public DhBasisSet(DhBasisSet Object)
		{
			// Builds a separate BitArray of the same size and copies it bit by bit, so later
			// changes to the copy don't reach the source.
			this.mBitArray = new BitArray(Object.mBitArray.Count);
			this.mBitArray.Length = Object.mBitArray.Length;
			for ( int i = 0; i < Object.mBitArray.Length; i++ )
			{
				this.mBitArray.Set(i, Object.mBitArray[i]);
			}
		}

		protected DhBasisSet( int Aantal )
		{
			// The 32 limit keeps every bit representable in the single Int32 that ToInt writes.
			if ( Aantal > 32 ) throw new DhException("Sets van meer dan 32 elementen niet ondersteund");
			this.mBitArray = new BitArray(Aantal, false);
		}

		public DhBasisSet( int Aantal, bool Waarde )
		{
			if ( Aantal > 32 ) throw new DhException("Sets van meer dan 32 elementen niet ondersteund");
			this.mBitArray = new BitArray(Aantal, Waarde);
		}

		#endregion Constructors

		#region Public properties

		public int Count
		{
			get
			{
				return this.mBitArray.Count;
			}
		}

		protected int Length
		{
			get
			{
				return this.mBitArray.Length;
			}
			set
			{
				// Setting Length resizes the BitArray, dropping bits at the end or adding false
				// ones; Count then reports the same value.
				this.mBitArray.Length = value;	
			}
		}

		#endregion Public properties

		#region Overridden Operations

		public override bool Equals(object P)
		{
			DhBasisSet temp = P as DhBasisSet;
			if ( temp == null ) return false;
			// Sets of different size are never equal, even when every shared bit matches.
			if ( this.Count != temp.Count ) return false;
			for ( int i = 0; i < this.Count; i++ )
			{
				if ( this.mBitArray[i] != temp[i] ) return false;
			}
			return true;
		}

		public override int GetHashCode()
		{
			return this.mBitArray.GetHashCode();
		}

		#endregion Overridden Operations

		#region Public operations
		public virtual object Copy()
		{
			return new DhBasisSet(this);
		}

		/// <summary>
		/// Schrijf de waarde naar het opgegeven bestand, het BinaryWriter object volstaat
		/// als bestandreferentie.
		/// </summary>
		public virtual void Write( BinaryWriter Bestand)
		{
			Int32 Versienummer = 1;
			// The layout is version, bit count, then packed value, and Read consumes them in that
			// order.
			Bestand.Write(Versienummer);
			Bestand.Write(this.mBitArray.Count);
			Int32 Getal = ToInt();
			Bestand.Write(Getal);
		}

		/// <summary>
		/// Lees de waarde uit het opgegeven bestand, het BinaryReader object volstaat
		/// als bestandreferentie.
		/// </summary>
		public virtual void Read( BinaryReader Bestand)
		{
			Int32 Versienummer = Bestand.ReadInt32();
			// Only version 1 is accepted, and ToSet then discards the current bits and size.
			if ( Versienummer < 1 || Versienummer > 1  )
				throw new DhException("Versienummer bij lezen van DhBasisSet onjuist");
			if ( Versienummer >= 1  )
			{
				Int32 Aantal = Bestand.ReadInt32();
				Int32 Getal = Bestand.ReadInt32();
				ToSet(Aantal, Getal);
			}
		}

		/// <summary>
		/// Dump de inhoud op het scherm. Dit hoort uiteraard niet in de loodzware
		/// programma's zelf te zitten en moet in een testomgeving of debugger
		/// geactiveerd kunnen worden..
		/// </summary>
		public virtual void Dump()
		{
			Console.Write("Object: ");
			Console.WriteLine("DhBasisSet");
			Console.Write("Aantal: ");
			Console.WriteLine(this.mBitArray.Count);
			for ( Int32 i=0; i < this.mBitArray.Count ;i++)
			{
				Console.Write(i);
				Console.Write(" :");
				Console.WriteLine(this[i]);
			}
		}
		/// <summary>
		/// Schrijf alle informatie uit welke nodig is om het object te serializen.
		///  </summary>
		/// <param name="ParentNode">Ouder xml node</param>
		public virtual void XmlWrite( XmlNode ParentNode)
		{
			XmlElement vKlasseNode = DhXml.XmlCreateElement(ParentNode,mKlasseNaam);
			DhXml.XmlWriteVersion(vKlasseNode,1);
			DhXml.XmlWriteAttribute(vKlasseNode,"Aantal", this.mBitArray.Count);
			Int32 Getal = ToInt();
			DhXml.XmlWriteAttribute(vKlasseNode, "Set", Getal);
		}

		/// <summary>
		/// Lees alle informatie in welke nodig is om het object te de-serializen
		/// </summary>
		/// <param name="Node">Xml node van het object</param>
		public virtual void XmlRead( XmlNode Node)
		{
			XmlElement vKlasseNode = DhXml.XmlGetElement(Node);
			Int32 vVersiePrecies  = DhXml.XmlReadVersion(vKlasseNode, 1, mKlasseNaam );
			if ( vVersiePrecies >= 1 )
			{
				Int32 Aantal = DhXml.XmlReadInt(vKlasseNode,"Aantal", mKlasseNaam );
				Int32 Getal = DhXml.XmlReadInt(vKlasseNode,"Set", mKlasseNaam );
				ToSet(Aantal, Getal);
			}
		}

		public bool this[ int Index ]
		{
			// Index runs from 0 to Count-1; BitArray throws ArgumentOutOfRangeException outside
			// that range.
			get { return this.mBitArray[Index]; }
			set
			{ 
				this.mBitArray[Index] = value;
			}
		}

		/// <summary>
		/// These modify this set in place; BitArray requires both sets to have the same length and
		/// throws ArgumentException otherwise.
		/// </summary>
		public void And(DhBasisSet Set) { this.mBitArray.And(Set.mBitArray); }
		public void Or(DhBasisSet Set) { this.mBitArray.Or(Set.mBitArray); }
		public void Xor(DhBasisSet Set) { this.mBitArray.Xor(Set.mBitArray); }
		public void Not() { this.mBitArray.Not(); }

		public bool IsGeheelWaar()
		{
			// Compares against a reference set of equal length with every bit true; an empty set
			// counts as wholly true and wholly false at once.
			DhBasisSet temp = new DhBasisSet(this.Length, true);
			return this.Equals(temp);
		}

		public bool IsGeheelOnwaar()
		{
			DhBasisSet temp = new DhBasisSet(this.Length, false);
			return this.Equals(temp);
		}

		#endregion Public operations
	
		#region Serializatie naar/van integer
		private int ToInt()
		{
			Int32 Deelnaar = 1;
			Int32 Som = 0;
			for ( int i=0 ; i < this.mBitArray.Count ; i++ )
			{
				// Bit i adds 2^i to the sum; for example, four bits with 0 and 2 set give 1 + 4 =
				// 5.
				if ( this.mBitArray[i] ) Som = Som + Deelnaar;
				Deelnaar = Deelnaar * 2;				
			}
			return Som;
		}

		private void ToSet( int Aantal, int Getal )
		{
			this.mBitArray = new BitArray(Aantal, false);
			for ( int i=0 ; i < Aantal ; i++ )
			{
				// Takes the lowest bit for index i; for Aantal 4 and Getal 5 this yields true,
				// false, true, false.
				Boolean Bv2 = (Getal & 1) == 1;
				this.mBitArray[i] = Bv2;
				// The uint cast turns this into a plain right shift, so a negative Getal with bit
				// 31 set still hands its top bit down to index 31 instead of signed division
				// rounding toward zero.
				Getal = (int)((uint)Getal / 2);
			}			
		}

		#endregion Serializatie naar/van integer

		private BitArray mBitArray;

		private const string mKlasseNaam = "DhBasis.DhBasisSet";
		
		internal class DhBasisSetDebugView
		{
			private DhBasisSet mSet;
			public DhBasisSetDebugView(DhBasisSet Set)
			{
				this.mSet = Set;
			}
			
			public string BitArray
			{
				get
				{
					// Produces text such as "Lengte = 3, 0:T, 1:F, 2:T" for the debugger.
					string Ret = string.Format("Lengte = {0}", this.mSet.Length);
					for ( int i=0; i<this.mSet.Length; i++ )
					{
						string b = this.mSet[i] ? "T" : "F";
						Ret = string.Format("{0}, {1}:{2}", Ret , i, b);
					}
					return Ret;
				}
			}
		}
	}
}
