using System;
using System.Runtime.InteropServices;
using LorsaLin;

namespace FenteNia
{
	/// \brief DhReCallStack, stukje van de stack van Recepten die  aan het uitvoeren zijn.
	[ClassInterface(ClassInterfaceType.None)]
	public class DhReCallStack : DhBasisObjectenLijst
	{
		private const string mKlasseNaam  = "FenteNia.DhReCallStack";

		/// <summary>
		/// Stays within 0..Count-1 while the stack is in use; -1 only until InitialiseerZoeken or
		/// Push sets it.
		/// </summary>
		private int mZoekIndex; // index van de eerst huidige (Zoek) operatie
		/// <summary>
		/// Holds the mZoekIndex value at the moment BeginGevonden was set true, so IsBeginNivo and
		/// IsBovenBeginNivo compare against that level.
		/// </summary>
		private int mBeginIndex; // index van begin operatie (bij Voor elk e.d.), -1 als er geen begin zoek operatie gevonden is

		/// \brief Maakt een DhReCallStack object aan
		public DhReCallStack( )
		{
			mZoekIndex  = -1;
			mBeginIndex = -1;
		}

		/// \brief Maakt een DhReCallStack object aan
		/// \param Objecten Het te kopieren DhReCallStack object
		public DhReCallStack( DhReCallStack Objecten ): base( ( DhBasisObjectenLijst ) Objecten )
		{
			mZoekIndex  = Objecten.mZoekIndex;
			mBeginIndex = Objecten.mBeginIndex;
		}

		/// \brief Maakt een DhReCallStack object aan
		/// \param Aantal Aantal plaatsen in het toe te voegen interval
		public DhReCallStack( int Aantal ): base( Aantal )
		{
			mZoekIndex  = -1;
			mBeginIndex = -1;
		}

		public bool InLaatsteRecept
		{
			get
			{
				// True on an empty stack too, since both sides are -1 before anything is pushed.
				return mZoekIndex == Count - 1;
			}
		}

		public bool BeginGevonden// Begin zoek operatie aangeroepen ?
		{
			get
			{
				return mBeginIndex >= 0;
			}
			set
			{
				// Records the current level, not the top of the stack; if mZoekIndex is still -1,
				// BeginGevonden reads false afterwards.
				if( value )
					mBeginIndex = mZoekIndex;
				else
					mBeginIndex = -1;
			}
		}

		public DhReOperatie ZoekOperatie
		{
			get
			{
				if( mZoekIndex < 0 || mZoekIndex >= Count )
					throw new DhException( "Illegale HuidigeIndex in call stack" );
				return this[ mZoekIndex ].Operatie;
			}
		}

		public bool IsBeginNivo
		{
			get
			{
				if( mBeginIndex >= 0 && mBeginIndex == mZoekIndex )
					return true;
				return false;
			}
		}
		public bool IsBovenBeginNivo
		{
			get
			{
				// The begin level lies deeper in the stack than the current search position, e.g.
				// begin 2 and zoek 1.
				if( mBeginIndex >= 0 && mBeginIndex > mZoekIndex )
					return true;
				return false;
			}
		}

		public override LorsaLin.IDhBasisObject Copy()
		{
			return new DhReCallStack( this );
		}

		public override void Dump()
		{
			Console.Write( "Object: " );
			Console.WriteLine( "DhReCallStack" );

			Console.Write( "Zoek Index: " );
			Console.WriteLine( mZoekIndex );

			Console.Write( "Begin Index: " );
			Console.WriteLine( mBeginIndex );

			base.Dump();
		}

		public new DhReCall this[ int Index ]
		{
			get
			{
				return base[ Index ] as DhReCall;
			}
			set
			{
				base[ Index ] = value;
			}
		}
		public new DhReCall this[ Guid ObjectId ]
		{
			get
			{
				return base[ ObjectId ] as DhReCall;
			}
			set
			{
				base[ ObjectId ] = value;
			}
		}
		public new DhReCall Last
		{
			get
			{
				return base.Last as DhReCall;
			}
			set
			{
				base.Last = value;
			}
		}

		/// <summary>
		/// Compares by reference and returns the first, i.e. outermost, match, or -1 if the recipe
		/// is not on the stack.
		/// </summary>
		public int IndexOf( DhReRecept Recept )
		{
			for( int i = 0; i < Count; i++ )
				if( this[ i ].Recept == Recept )
					return i;
			return -1;
		}

		public void Initialiseer( DhReCall Call )
		{
			Clear();// maak stack leeg
			Add( Call );// maak stack zo dat we één recept aan het afwerken zijn
			// Must come after Add so that index 0 refers to the call just added.
			InitialiseerZoeken();// Zet HuidigeIndex terug op 0 (huidig recept is het eerste in de stack)
		}

		public void InitialiseerZoeken()
		{
			mZoekIndex = 0;
			mBeginIndex = -1;
		}

		// aanname: er wordt niets uit de stack gehaald totdat er terug gesprongen wordt
		// aanname: er wordt geen operatie in het huidige recept gehaald waarna een terugspringen gebeurd
		public DhReCall StepIn()
		{
			// Increments before the bounds check, so after a throw mZoekIndex is left one past the
			// top.
			mZoekIndex++;// ga één operatie verder
			if( mZoekIndex < 0 || mZoekIndex >= Count )
				throw new DhException( "Illegale ZoekIndex in call stack" );
			return this[ mZoekIndex ];
		}

		public void Push( DhReRecept Recept, DhReRuntimeRecept RuntimeData, DhReOperatieVoerUit Operatie )
		{
			// Only allowed at the top: entering from a lower level would stack the new recipe
			// above calls that are not being resumed.
			if( mZoekIndex != Count - 1 )
				throw new DhException( "Recept mag pas gepushed worden als we aan het eind van de stack zitten" );
			// Remembers in the caller's frame which operation made the call, so the caller can
			// continue from there after Pop.
			if( mZoekIndex >= 0 )
				this[ mZoekIndex ].Operatie = Operatie;

			// voeg recept toe en doe stap in:
			Add( new DhReCall( Recept, RuntimeData ) );
			// Keeps mZoekIndex equal to Count - 1, which Pop requires.
			mZoekIndex++;// doe stap in
		}

		public void Pop()
		{
			if( mZoekIndex != Count - 1 )
				throw new DhException( "Recept mag pas gepopped worden als we aan het eind van de stack zitten" );
			// The bottom frame from Initialiseer is never removed; a stack with only that frame
			// rejects Pop.
			if( mZoekIndex == 0 )
				throw new DhException( "Recept mag alleen gepopped worden als de stack niet leeg is" );

			RemoveLast();
			// mBeginIndex is left unchanged, so it can point above the new top after a Pop.
			mZoekIndex--;// doe stap terug
		}
	}

	// class die bijhoudt wat er in de call stack is opgeslagen
	[ClassInterface(ClassInterfaceType.None)]
	public class DhReCall : DhBasisObject
	{
		/// <summary>
		/// Recept and RuntimeData are fixed at construction; only Operatie changes, set by
		/// DhReCallStack.Push.
		/// </summary>
		private DhReRecept			mRecept;// te uitvoeren recept
		private DhReOperatie		mOperatie;// te uitvoeren operatie
		private DhReRuntimeRecept	mRuntimeData;

		public DhReCall()
		{
			mRecept			= null;
			mOperatie		= null;
			mRuntimeData	= null;
		}

		public DhReCall( Guid ObjectId ) : base( ObjectId )
		{
			mRecept			= null;
			mOperatie		= null;
			mRuntimeData	= null;
		}

		public DhReCall( DhReRecept EenRecept, DhReRuntimeRecept _RuntimeData )
		{
			mRecept			= EenRecept;
			mRuntimeData	= _RuntimeData;
			mOperatie		= null;
		}

		// Constructor voor het kopieren van een ander DhReCall object
		public DhReCall( DhReCall Object ) : base( Object )
		{
			mRecept			= Object.mRecept;
			mOperatie		= Object.mOperatie;
			mRuntimeData	= Object.mRuntimeData;
		}

		public DhReRecept Recept
		{
			get
			{
				return mRecept;
			}
		}

		public DhReRuntimeRecept RuntimeData
		{
			get
			{
				return mRuntimeData;
			}
		}

		public DhReOperatie Operatie
		{
			get
			{
				return mOperatie;
			}
			set
			{
				mOperatie = value;
			}
		}

		// Equality operator, controleer gelijkheid van twee objecten
		public override bool Equals( IDhBasisObject obj )
		{
			if( obj is DhReCall )// is object een DhReCall object?
			{
				DhReCall Object = obj as DhReCall;// object naar DhReCall object casten
				// Compared by reference, not by content; mRuntimeData is not compared.
				if( Object.mRecept != mRecept )
					return false;
				if( Object.mOperatie != mOperatie )
					return false;
			}
			// doe test bij base object
			return base.Equals( obj );
		}

		// Copieer dit DhReCall object en geef referentie terug naar dit nieuwe object
		public override IDhBasisObject Copy()
		{
			return new DhReCall( this );
		}

		public override bool ContextEquals( IDhBasisObject Obj )
		{
			// A call carries no context data, so any two calls count as context-equal and
			// ContextReplace has nothing to copy.
			return true;
		}

		public override IDhBasisObject ContextCopy()
		{
			return new DhReCall( ObjectId );
		}

		public override void ContextReplace( IDhBasisObject Obj )
		{
		}

		public override void Dump()
		{
			Console.Write( "Object: " );
			Console.WriteLine( "DhReCall" );

			Console.Write( "Recept: " );
			// Prints an empty line when recipe or operation is null, as after the
			// parameterless constructor or before a Push sets Operatie.
			if( mRecept != null )
				Console.WriteLine( mRecept.Naam );
			else
				Console.WriteLine();

			Console.Write( "Operatie: " );
			if( mOperatie != null )
				Console.WriteLine( mOperatie.Naam );
			else
				Console.WriteLine();

			base.Dump();
		}
	}
}
