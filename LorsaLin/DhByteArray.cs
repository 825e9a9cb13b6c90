/*
 * Keeps a growable list of bytes in a non-generic ArrayList, with each byte stored boxed and cast
 * back to byte on read, and exposes it through the IDhByteArray COM interface. Besides editing and
 * searching the list, it can copy itself element by element, compare by content, and round-trip
 * through a versioned binary format where Write and Read must agree on version 1.
 */
using System;
using System.Collections;
using System.IO;

using System.Runtime.InteropServices;

using IDhBasis;

namespace LorsaLin
{
	/// <remarks>
	/// Array met bytes.
	/// </remarks>

    [GuidAttribute("B513254B-95CC-44AA-A609-09DE4CAB9167")]
    [ClassInterfaceAttribute(ClassInterfaceType.None)]
    public class DhByteArray : IDhByteArray
	{
		/// <summary>
		/// Only bytes are ever added, which the (byte) unboxing casts in the indexer and in Last
		/// rely on.
		/// </summary>
		private ArrayList	mList;

		public DhByteArray()
		{
			mList = new ArrayList();
		}

		/// <summary>
		/// Copies element by element, so later edits to either array do not show up in the other.
		/// </summary>
		public DhByteArray( DhByteArray Objecten)
		{
			mList = new ArrayList( Objecten.Count );
			for ( int i = 0; i < Objecten.Count; i++ )
			{
				byte Leeg = Objecten[i];

				Add( Leeg );
			}
		}

		public DhByteArray( int Aantal)
		{
			mList = new ArrayList( Aantal );
		}

		public int Count { get { return mList.Count; } }

		/// <summary>
		/// Compares by content: the lengths must match and each position must hold the same byte,
		/// so two empty arrays are equal.
		/// </summary>
		public bool Equals( DhByteArray PA)
		{
			DhByteArray LaArray = PA;

			if ( Count != LaArray.Count )
			{
				return false;
			}

			for( int i = 0; i < Count; i++ )
			{
				if ( (this[i]).CompareTo( LaArray[i] ) != 0 )
				{
					return false;
				}
			}

			return true;
		}

		public DhByteArray Copy()
		{
			return new DhByteArray( this );
		}

		/// <summary>
		/// Writes an Int32 version 1, an Int32 count, then one byte per element; for [5, 9] that is
		/// 4 + 4 + 2 = 10 bytes.
		/// </summary>
		public void Write( BinaryWriter Bestand )
		{
			int	HuidigeVersie = 1;
			
			Bestand.Write( HuidigeVersie );
			Bestand.Write( mList.Count );

			for ( int i = 0; i <  mList.Count; i++ )
			{
				byte Element = this[i];
				Bestand.Write( Element );
			}

			return;
		}

		public void Read( BinaryReader Bestand)
		{
			int	LeesVersie = Bestand.ReadInt32();

			// Any version other than 1 is rejected before the list is cleared, so the existing
			// contents survive a bad header.
			if ( LeesVersie > 1  ||  LeesVersie < 1 )
			{
				throw new DhException( "Versienummer bij lezen van DhByteArray onjuist" );
			}

			if ( LeesVersie >= 1 )
			{
				int	AantalElementen;

				// Read replaces the current contents rather than appending to them.
				mList.Clear();
				
				AantalElementen = Bestand.ReadInt32();
				for ( int i = 0; i < AantalElementen; i ++ )
				{
					byte Element = Bestand.ReadByte();
					mList.Add( Element );
				}
			}

			return;
		}

		public void Dump()
		{
			Console.Write("Object: ");
			Console.WriteLine("DhByteArray");
			Console.Write("Aantal: ");
			Console.WriteLine( mList.Count );
			for ( int i = 0; i <  mList.Count; i++ )
			{
				Console.Write( i );	
				Console.Write( " :" );
				Console.WriteLine( this[i].ToString() );
			}

			return;
		}

		public byte this[int Index]
		{
			get
			{
				return (byte)mList[Index];
			}
			set
			{
				mList[Index] = value;
			}
		}

		public byte Last
		{
			get
			{
				// On an empty array the index is -1, and ArrayList throws
				// ArgumentOutOfRangeException.
				return (byte)mList[mList.Count - 1];
			}
			set
			{
				mList[mList.Count - 1] = value;
			}
		}

		/// <summary>
		/// Kijkt of de array de bepaalde byte bevat.
		/// </summary>
		public bool Contains( byte Id)
		{
			return this.IndexOf( Id ) >= 0;
		}

		/// <summary>
		/// Scans from the start and returns the first matching position, or -1 if there is none;
		/// Contains and Remove build on this.
		/// </summary>
		public virtual int IndexOf( byte Id)
		{
			for ( int i = 0; i < Count; i ++ )
			{
				if ( Id.CompareTo( this[i] ) == 0 )
				{
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// Voegt een byte toe aan de array.
		/// </summary>
		public int Add( byte Id ) { return mList.Add(Id); }

		/// <summary>
		/// Voegt alle bytes van de ene array aan de andere array toe.
		/// </summary>
		public void AddRange( DhByteArray Objecten )
		{
			mList.AddRange( Objecten.mList );
		}

		/// <summary>
		/// Voegt bytes toe vanuit een array, start index en aantal bytes.
		/// </summary>
		public void AddRange( DhByteArray Objecten, int StartIndex, int Aantal )
		{
			// Bytes are added one at a time, so if StartIndex + Aantal runs past the source, the
			// call throws partway and the bytes added before that stay in the list.
			for ( int i = 0; i < Aantal; i ++ )
			{
				mList.Add( Objecten[StartIndex + i] );
			}
		}

		/// <summary>
		/// Voegt alle bytes toe vanuit een byte[] naar een DhByteArray
		/// </summary>
		public void AddRange(byte[] Objecten)
		{
			for(int i = 0; i < Objecten.Length; i++)
				mList.Add(Objecten[i]);
		}

		public void Insert( int Index, byte Id) { mList.Insert( Index, Id ); }

		public void InsertRange( int Index, DhByteArray Objecten, int StartIndex, int Aantal )
		{
			// Each byte goes in at Index + i, which keeps the source order: inserting [7, 8] at 1
			// into [1, 2] gives [1, 7, 8, 2].
			for ( int i = 0; i < Aantal; i ++ )
			{
				mList.Insert( Index + i, Objecten[StartIndex + i] );
			}
		}

		public void Clear() { mList.Clear(); }

		/// <summary>
		/// Removes only the first occurrence and throws DhException when the byte is absent.
		/// </summary>
		public void Remove( byte Id)
		{
			int Pa = IndexOf( Id );
			if ( Pa < 0 )
			{
				throw new DhException( "byte niet gevonden in DhByteArray" );
			}

			mList.RemoveAt( Pa );
		}

		public void RemoveAt( int Index) { mList.RemoveAt( Index ); }

		public void RemoveRange( int Index, int Aantal) { mList.RemoveRange( Index, Aantal ); }

		/// <summary>
		/// Verwijdert de laatste byte van de array.
		/// </summary>
		public virtual void RemoveLast() { mList.RemoveAt( mList.Count - 1 ); }

		/// <summary>
		/// Draait de volgorde van de bytes om.
		/// </summary>
		public virtual void Reverse() { mList.Reverse(); }
	}
}
