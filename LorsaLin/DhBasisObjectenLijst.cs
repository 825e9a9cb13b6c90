using System;
using System.Collections;
using System.IO;
using System.Xml;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace LorsaLin
{
	/// <summary>
	/// Lijst van DhBasisObjecten met extentie: gebruik van GUIDs bij vergelijken.
	/// </summary>
	[
	Guid("F5CE2C62-7B97-400E-B0D3-8B515152BCDD"),
	ClassInterface(ClassInterfaceType.None)
	]
	public class DhBasisObjectenLijst : DhBasisObject, IEnumerable
	{
		#region Constructors

		protected DhBasisObjectenLijst()
		{
			this.mList = new ArrayList();
		}

		/// <summary>
		/// Hier wordt de objectenlijst geclonet, alsmede de daarin
		/// voorkomende objecten. Dit proces wordt verder gedelegeerd
		/// door te vragen aan de objecten welke een Clone hebben.
		/// </summary>
		/// <param name="Objecten">Lijst die geclonet moet worden</param>
		protected DhBasisObjectenLijst(DhBasisObjectenLijst Objecten) :
			base(Objecten)
		{
			// Capacity is presized to the source count; each element is copied through its own
			// Copy, so the new list never shares element instances with the source.
			this.mList = new ArrayList( Objecten.Count );

			for ( int i=0 ; i<Objecten.Count ; ++i )
			{
				// The cast assumes every element's Copy returns a DhBasisObject; any other result
				// throws InvalidCastException here.
				DhBasisObject obj = (DhBasisObject) Objecten[i].Copy();
				this.Add( obj );
			}
		}

		protected DhBasisObjectenLijst( int Aantal )
		{
			this.mList = new ArrayList( Aantal );
		}

		#endregion Constructors

		#region Public properties

		public int Count
		{
			get { return this.mList.Count; }
		}

		#endregion Public properties

		#region Overridden Operations die nieuw ge-implementeerd worden

		public override bool ContextEquals( IDhBasisObject obj )
		{
			// Any list counts as context-equal to any other list; passing a non-list is treated as
			// a caller error and throws rather than returning false.
			if ( obj is DhBasisObjectenLijst )
				return true;
			else
				throw new DhException("Illegale aanroep van DhBasisObjectenLijst.ContextEquals");
		}

		public override IDhBasisObject ContextCopy()
		{
			// Creates an empty instance of the runtime type through the registry, so subclasses
			// come back as themselves; only the ObjectId is carried over, not the elements.
			DhBasisObjectenLijst obj = DhRegistratie.Maak(this.GetType().FullName) as DhBasisObjectenLijst;
			obj.ObjectId = this.ObjectId;
			return obj;
		}

		public override void ContextReplace( IDhBasisObject obj )
		{
			// Only checks the argument type; a list has no context state of its own to take over.
			if ( ! (obj is DhBasisObjectenLijst) )
				throw new DhException("Illegale aanroep van DhBasisObjectenLijst.ContextReplace");
		}

		#endregion Overridden Operations die nieuw ge-implementeerd worden

		#region Overridden Operations

		public override IDhBasisObject Copy()
		{
			return new DhBasisObjectenLijst(this);
		}

		public override bool Equals( IDhBasisObject PA )
		{
			if ( PA is DhBasisObjectenLijst )
			{
				DhBasisObjectenLijst temp = (DhBasisObjectenLijst) PA;
				if ( this.Count != temp.Count ) return false;
				for ( int i=0; i<this.Count; i++ )
				{
					// Comparison is positional: the same elements in a different order make the
					// lists unequal.
					if ( ! this[i].Equals( temp[i] ) )
						return false;
				}
				return true;
			}
			else return base.Equals(PA);
		}

		public override void Write( BinaryWriter Bestand)
		{
			// Layout: version, count, then per element its full type name and its own data, then
			// the base object data last. Read relies on this exact order.
			Int32 Versienummer = 2;
			Bestand.Write(Versienummer);
			Bestand.Write(this.mList.Count);
			for ( int i=0 ; i<this.mList.Count; i++)
			{
				// The runtime type name is stored so Read can recreate the right subclass through
				// DhRegistratie.
				String TypeNaam = this.mList[i].GetType().FullName;
				Bestand.Write(TypeNaam);
				this[i].Write(Bestand);
			}
			base.Write(Bestand);
		}

		/// <summary>
		/// Lees de volledige collectie object met hierin eventueel ook de ingekapselde ouder-objecten uit
		/// het binaire bestand.
		/// </summary>
		/// <param name="Bestand">Bestand met de objecten</param>
		public override void Read( BinaryReader Bestand)
		{
			Int32 Versienummer = Bestand.ReadInt32();
			if ( Versienummer < 1 || Versienummer > 2  )
					throw new DhException("Versienummer bij lezen van DhBasisObjectenLijst onjuist");
			// Version 1 files lack the base object data; the list gets a fresh ObjectId instead,
			// so identity is not stable across a version 1 load.
			if ( Versienummer >= 1  )
			{
				this.mList.Clear();
				Int32 Aantal = Bestand.ReadInt32();
				for ( Int32 i=0; i<Aantal; i++ )
				{
					String TypeNaam = Bestand.ReadString();
					// The stored type name must be registered with DhRegistratie, or the element
					// cannot be recreated.
					DhBasisObject obj = (DhBasisObject) DhRegistratie.Maak(TypeNaam);
					obj.Read(Bestand);
					this.mList.Add(obj);
				}
			}
			if ( Versienummer >= 2)
			{
				base.Read (Bestand);
			}
			else
			{
				this.ObjectId = Guid.NewGuid();
			}
		}

		public override void Dump()
		{
			Console.Write("Object: ");
			Console.WriteLine("DhBasisObjectenLijst");
			Console.Write("Aantal: ");
			Console.WriteLine(this.mList.Count);
			for ( Int32 i=0; i<this.mList.Count; i++)
			{
				Console.Write(i);
				Console.Write(" :");
				this[i].Dump();
			}
			base.Dump();
		}

		static string mKlasseNaam = "DhBasis.DhBasisObjectenLijst";

		public override void XmlWrite( XmlNode ParentNode)
		{
			XmlElement vKlasseNode = DhXml.XmlCreateElement(ParentNode,mKlasseNaam);
			DhXml.XmlWriteVersion(vKlasseNode,1);
			// The base object is written as the first child, before ArrayElementen; XmlRead reads
			// ChildNodes[0] as the base and looks up ArrayElementen by name.
			base.XmlWrite(vKlasseNode);

			XmlElement vArrayNode = DhXml.XmlCreateElement(vKlasseNode,"ArrayElementen");
			for ( int i=0; i<this.Count; i++ )
			{
				this[i].XmlWrite(vArrayNode);
			}
		}

		public override void XmlRead( XmlNode Node)
		{
			XmlElement vKlasseNode = DhXml.XmlGetElement(Node);
			Int32 vVersiePrecies  = DhXml.XmlReadVersion(vKlasseNode, 1, mKlasseNaam );
			if ( vVersiePrecies >= 1 )
			{
				base.XmlRead(vKlasseNode.ChildNodes[0]);
				// The base is read before clearing, and Clear is virtual, so a subclass override
				// also runs during loading.
				this.Clear();
				XmlNode vArrayNode = DhXml.XmlGetElement(vKlasseNode, 1, "ArrayElementen", mKlasseNaam);
				for ( int i=0; i<vArrayNode.ChildNodes.Count; i++ )
				{
					XmlNode vElementNode = vArrayNode.ChildNodes[i];
					String vClassName = DhXml.XmlGetClassName(vElementNode);
					// Each element node carries its own class name, so mixed subclasses load back
					// as their own types.
					DhBasisObject vBasisObject = (DhBasisObject) DhRegistratie.Maak(vClassName);
					vBasisObject.XmlRead(vElementNode);
					this.Add( vBasisObject );
				}
			}
		}

		#endregion Overridden Operations

		#region Public Operations

		public IEnumerator GetEnumerator()
		{
			return this.mList.GetEnumerator();
		}

		public DhBasisObject this[ Int32 Index ]
		{
			get { return (DhBasisObject) this.mList[ Index ]; }
			set { this.mList[ Index ] = value; }
		}

		public DhBasisObject this[ Guid ObjectId ]
		{
			get 
			{
				Int32 vIndex = this.IndexOf(ObjectId );
				// A missing id gives null on read, but setting with a missing id throws; the
				// setter never appends.
				if ( vIndex < 0 ) return null;
				else  return (DhBasisObject) this.mList[vIndex];

			}
			set 
			{
				Int32 vIndex = this.IndexOf(ObjectId );
				if ( vIndex < 0 ) 
				{
					throw new DhException("Object niet gevonden in array");
				}
				else  this.mList[vIndex] = value;
			}
		}


		public virtual DhBasisObject Last
		{
			// Throws ArgumentOutOfRangeException on an empty list, as does RemoveLast.
			get { return (DhBasisObject) this.mList[ this.mList.Count - 1 ]; }
			set { this.mList[ this.mList.Count - 1 ] = value; }
		}

		/// <summary>
		/// Bepaal het tabelnummer in de tabel waarin de DhBasisObject mee gevonden wordt.
		/// O.g.v. de gestructureerde GUID waarin de unieke waarden van een object vervat zitten
		/// wordt de tabel met objecten van dit type doorzocht.
		/// </summary>
		/// <param name="Id">GUID van DhBasisObject waarvan het tabelnr wordt opgevraagd</param>
		/// <returns>Tabelnr van DhBasisObject of -1 als dit niet gevonden wordt</returns>
		public virtual Int32 IndexOf(Guid Id)
		{
			for ( Int32 i=0 ; i < Count ; i++ )
			{
				// Linear search returning the first match, so when ids are duplicated only the
				// first is found.
				if (Id.CompareTo(this[i].ObjectId) == 0 )
				{
					return i;
				}
			}
			return -1;
		}

		#endregion Public Operations

		#region Protected Operations

		/// <summary>
		/// Protected: deze class is een container, voeg altijd toe.
		/// </summary>
		protected virtual Int32 Add(DhBasisObject Object)
		{
			return this.mList.Add(Object);
		}

		protected virtual void AddRange( DhBasisObjectenLijst Objecten)
		{
			// Adds the same element instances, not copies; both lists then share them.
			this.mList.AddRange(Objecten.mList);
		}

		protected virtual void AddRange( DhBasisObjectenLijst Objecten, Int32 StartIndex, Int32 Aantal)
		{
			for ( Int32 i=0 ; i<Aantal; i++ )
			{
				this.mList.Add( Objecten[StartIndex +i] );
			}
		}

		protected virtual Int32 AddUnique(DhBasisObject Object)
		{
			Int32 Index = this.IndexOf( Object.ObjectId );
			// Uniqueness is by ObjectId only; an existing entry is kept and its index returned,
			// and the new object is dropped.
			if ( Index >= 0 ) return Index;
			return this.Add(Object);
		}

		protected virtual void AddUniqueRange( DhBasisObjectenLijst Objecten)
		{
			this.AddUniqueRange( Objecten, 0,  Objecten.Count );
		}

		protected virtual void AddUniqueRange( DhBasisObjectenLijst Objecten, Int32 StartIndex, Int32 Aantal)
		{
			for ( Int32 i=0 ; i<Aantal; i++ )
			{
				this.AddUnique( Objecten[StartIndex +i] );
			}
		}

		protected virtual void Insert(Int32 Index, DhBasisObject Object)
		{
			this.mList.Insert(Index, Object);
		}

		protected void InsertRange(Int32 Index, DhBasisObjectenLijst Objecten, Int32 StartIndex, Int32 Aantal)
		{
			for ( Int32 i=0 ; i<Aantal; i++ )
			{
				// Inserting at Index+i keeps the inserted block in its source order.
				this.mList.Insert(Index +i, Objecten[StartIndex +i] );
			}
		}

		public virtual void Clear()
		{
			this.mList.Clear();
		}

		public virtual void RemoveAt( Int32 Index )
		{
			this.mList.RemoveAt(Index);
		}

		public virtual void RemoveRange( Int32 Index, Int32 Aantal )
		{
			this.mList.RemoveRange(Index,Aantal);
		}

		public virtual void RemoveLast()
		{
			this.RemoveAt(this.mList.Count-1);
		}

		#endregion Protected Operations

		#region Operations die mbv IComparable voorberekende waarden sorteren/afgeleid aan de hand van waarden

		public virtual void Reverse()
		{
			this.mList.Reverse();
		}

		/// <summary>
		/// Sorteert de huidige container op basis van de waarden in Values. De waarden in Values worden
		/// niet gesorteerd. De waarden worden gesorteerd van laag naar hoog.
		/// </summary>
		/// <param name="Values">Container met waarden. Elke waarde hoort bij het object dat vanuit deze
		/// lijst op basis van index gekozen kon worden.</param>
		public void Sort( ArrayList Values)
		{
			// Values must have one entry per element, at the same index, and each must be a boxed
			// double, or the comparer throws on the cast.
			if ( Values.Count != this.Count ) throw new DhException();
			if ( this.Count <= 1 ) return;
			// The elements are snapshotted before Clear so they can be re-added in sorted index
			// order. Example: Values {3.0, 1.0, 2.0} gives index order 1, 2, 0.
			DhBasisObjectenLijst copy = new DhBasisObjectenLijst();
			copy.AddRange(this);
			ArrayList IndexLst = new ArrayList(this.Count);
			for (Int32 i=0 ; i<Count ; i++ )
				IndexLst.Add(i);
			DhBasisIndexDoubleVergelijker IndVgl = new DhBasisIndexDoubleVergelijker(Values);
			// ArrayList.Sort is not stable, so elements with equal values may end up in any order.
			IndexLst.Sort(IndVgl);
			this.Clear();
			for (Int32 i=0 ; i<IndexLst.Count ; i++ )
			{
				this.Add(copy[(Int32)IndexLst[i]]);
			}
		}

		/// <summary>
		/// Bepaal de objecten, level 1, in this die ook in Andere zitten.
		/// </summary>
		/// <param name="Andere">Lijst waarmee de doorsnede bepaald wordt</param>
		public DhBasisObjectenLijst GeefDoorsnede(DhBasisObjectenLijst Andere)
		{
			DhBasisObjectenLijst Target = new DhBasisObjectenLijst();
			for ( int i=0 ; i<this.Count ; i++ )
			{
				int j=0;
				bool Gevonden = false;
				// The inner loop stops at the first match, so each element of this list is added
				// at most once. Duplicates inside this list are each kept.
				for ( ; j<Andere.Count && !Gevonden ; j++ )
				{
					// Matching uses Equals, not ObjectId, so for subclasses this means value
					// equality.
					Gevonden = this[i].Equals(Andere[j]);
				}
				if ( Gevonden )
				{
					Target.Add( this[i] );
				}
			}
			return Target;
		}

		#endregion Operations die mbv IComparable voorberekende waarden sorteren/afgeleid aan de hand van waarden

		private ArrayList mList;
	}

	/// <summary>
	/// Dit is een vergelijkings-object voor de Sort-methoden in de DhBasis-klassen.
	/// </summary>
	internal class DhBasisIndexDoubleVergelijker : IComparer
	{
		private ArrayList mWaarden = null;

		public DhBasisIndexDoubleVergelijker()
		{
			this.mWaarden = null;
		}

		public DhBasisIndexDoubleVergelijker( ArrayList Waarden )
		{
			this.mWaarden = Waarden;
		}

		#region IComparer Members

		public int Compare(object X, object Y)
		{
			// X and Y are boxed indexes into mWaarden, not the values themselves; the
			// parameterless constructor leaves mWaarden null, and Compare then throws.
			Int32 GID = (Int32) X;
			Int32 IID = (Int32) Y;
			double v1 = (double) this.mWaarden[GID];
			double v2 = (double) this.mWaarden[IID];
			if ( v1 < v2 )
			{
				return -1;
			}
			else if ( v1 > v2 )
			{
				return 1;
			}
			else
			{
				return 0;
			}
		}

		#endregion
	}
}
