/*
 * Typed list of DhReferentie entries built on DhBasisObjectenLijst, whose indexer results are cast
 * back to DhReferentie. IndexOf finds entries by Equals, and Remove uses it, throwing when the
 * entry is absent. The context methods compare, copy or replace entry by entry in list order.
 * Binary and XML serialization write their own version number and then delegate to the base list.
 */
using System;
using System.IO;
using System.Xml;

using LorsaLin;

namespace DhObject
{
	/// <summary>
	/// Een lijst van Referenties
	/// </summary>
	[System.Runtime.InteropServices.ClassInterface( System.Runtime.InteropServices.ClassInterfaceType.None )]
	public class DhReferentieLijst : DhBasisObjectenLijst
	{
		/// <summary>
		/// Used as the XML element name, which XmlRead also checks against.
		/// </summary>
		private static string mKlasseNaam = "DhObject.DhReferentieLijst";


		#region "Constructors/Destructors"

		/// <summary>
		/// Default constructor
		/// </summary>
		public DhReferentieLijst()
		{
		}

		/// <summary>
		/// Kopie - constructor
		/// </summary>
		public DhReferentieLijst( DhReferentieLijst Object ) : base( Object )
		{
		}

		/// <summary>
		/// Constructor met capicratie
		/// </summary>
		public DhReferentieLijst( int Aantal ) : base( Aantal )
		{
		}

		#endregion	// Constructors/Destructors

//---------------------------------------------------------------------------

		#region "Interface methodes"

			/// <summary>
			/// De i-de DhReferentie van de ReferentieLijst
			/// </summary>
			/// <param name="Index"> Nul-based</param>
			public DhReferentie this[ int Index ]
			{
				get
				{
					// The explicit cast throws InvalidCastException if an entry of another type
					// has been stored through the base list.
					return (DhReferentie)base[ Index ];
				}
				set
				{
					base[ Index ] = value;
				}
			}


			/// <summary>
			/// Geeft de laatste DhReferentie
			/// </summary>
			public DhReferentie Last
			{
				get
				{
					// Reads index Count - 1: with three entries that is index 2.
					return (DhReferentie)base[ base.Count - 1 ];
				}
				set
				{
					base[ base.Count - 1 ] = value;
				}
			}


			/// <summary>
			/// Zoek referentie op in de lijst met referenties
			/// </summary>
			/// <param name="Referentie"> de te zoeken referentie</param>
			/// <returns></returns>
			public int IndexOf( DhReferentie Referentie )
			{
				for( int i = 0; i < base.Count; i++ )
				{
					// Returns the first match only, found through the overridden Equals; -1 means
					// no entry matched.
					if( this[ i ].Equals( Referentie ) )
						return i;
				}
				return -1;
			}


			public virtual int Add( DhReferentie Object )
			{
				return base.Add( Object );
			}



			public virtual void AddRange( DhReferentieLijst Objecten )
			{
				base.AddRange( Objecten );
			}

			public virtual void AddRange( DhReferentieLijst Objecten, int StartIndex, int Aantal )
			{
				// Appends the same reference objects, not copies: StartIndex 2 with Aantal 3
				// appends source entries 2, 3 and 4.
				for( int i = 0; i < Aantal; i++ )
				{
					base.Add( Objecten[ StartIndex + i ] );
				}
			}



			public virtual void Insert( int Index, DhReferentie Object )
			{
				base.Insert( Index, Object );
			}

			public void InsertRange( int Index, DhReferentieLijst Objecten, int StartIndex, int Aantal )
			{
				for( int i = 0; i < Aantal; i++ )
				{
					// Inserting at Index + i keeps the source order: Index 1 with Aantal 2 places
					// source[StartIndex] at 1 and the next entry at 2.
					base.Insert( Index + i, Objecten[ StartIndex + i ] );
				}
			}


			/// <summary>
			/// Verwijder de Referentie
			/// </summary>
			/// <param name="Referentie"> de referentie die verwijderd wordt</param>
			public void Remove( DhReferentie Referentie )
			{
				// Only the first equal entry is removed.
				int index = IndexOf( Referentie );
				if( index < 0 ) throw new DhException( "Te verwijderen referentie bestaat niet" );
				RemoveAt( index );
			}

			public override bool ContextEquals( IDhBasisObject Obj )
			{
				// Any other argument type throws rather than giving false.
				if( !( Obj is DhReferentieLijst ) ) throw new DhException( "Illegale aanroep van DhReferentieLijst.ContextEquals" );
				DhReferentieLijst R = Obj as DhReferentieLijst;
				// The counts must match before the entries are compared pairwise in order.
				if( R.Count != base.Count ) return false;
				for( int i = 0; i < R.Count; i++ )
				{
					if( !this[ i ].ContextEquals( R[ i ] ) ) return false;
				}
				return true;
			}



			public override IDhBasisObject ContextCopy()
			{
				// The new list is pre-sized to this count, and every entry is context-copied, not
				// shared.
				DhReferentieLijst rl = new DhReferentieLijst( base.Count );
				for( int i = 0; i < base.Count; i++ )
				{
					rl.Add( this[ i ].ContextCopy() as DhReferentie );
				}
				return rl;
			}



			public override void ContextReplace( IDhBasisObject Obj )
			{
				if( !( Obj is DhReferentieLijst ) ) throw new DhException( "Illegale aanroep van DhReferentieLijst.ContextReplace" );
				DhReferentieLijst R = Obj as DhReferentieLijst;
				// Loops over this list's count and indexes R at the same positions, so R needs at
				// least as many entries.
				for( int i = 0; i < base.Count; i++ )
				{
					this[ i ].ContextReplace( R[ i ] );
				}
			}



			public override void Write( System.IO.BinaryWriter Bestand )
			{
				int versie = 1;
				Bestand.Write( versie );
				base.Write( Bestand );
			}



			public override void Read( System.IO.BinaryReader Bestand )
			{
				int versie = Bestand.ReadInt32();
				if( versie < 1 || versie > 1 ) throw new DhException( "Illegaal versienummer bij lezen van DhReferentieLijst" );
				if( versie >= 1 )
					base.Read( Bestand );
			}



			public override void XmlWrite( System.Xml.XmlNode ParentNode )
			{
				XmlElement cNode = DhXml.XmlCreateElement( ParentNode, mKlasseNaam );
				DhXml.XmlWriteVersion( cNode, 1 );
				base.XmlWrite( cNode );
			}



			public override void XmlRead( System.Xml.XmlNode Node )
			{
				XmlElement thisNode = DhXml.XmlGetElement( Node );
				int versie = DhXml.XmlReadVersion( thisNode, 1, mKlasseNaam );
				// The base list data sits in the first child node, as XmlWrite nests it there.
				if( versie >= 1 )
					base.XmlRead( thisNode.ChildNodes[ 0 ] );
			}
	#endregion	// Interfacemethodes
		//---------------------------------------------------------------------------
	}
}
