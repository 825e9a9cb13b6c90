/*
 * Keeps a per-thread context object that holds a name, the current project and an override path.
 * DhThreads stores it in a thread-static field, so each thread sees its own context. A newly
 * registered context copies the project and override path from a given source or, by default, from
 * the registered main thread. GeefHuidigeThread lazily registers an unnamed context for threads
 * that never registered one.
 */
using System;
using System.Runtime.InteropServices;

namespace LorsaLin
{
	[ComVisible( false )]
	public class DhThread
	{
		internal DhThread( string threadNaam, DhThread bronThread )
		{
			mNaam = threadNaam;

			if ( bronThread != null )
			{
				HuidigProject = bronThread.HuidigProject;
                ZetBuroOverridePad( bronThread.GeefBuroOverridePad() );
			}
		}

		public void KlaarMetThread()
		{
			mKlaar = true;
		}

        internal void ZetBuroOverridePad (string Pad )
        {
            mOverrideBuroPad = Pad;
        }

        internal string GeefBuroOverridePad ()
        {
            return mOverrideBuroPad;
        }

        public string HuidigProject
		{
			get { return mHuidigProject; }
			set { mHuidigProject = value; }
		}

		public string Naam
		{
			get { return mNaam; }
			set { mNaam = value; }
		}

		public bool IsKlaar
		{
			get { return mKlaar; }
		}

		private string mHuidigProject;
        /// <summary>
        /// Per instance: each DhThread holds its own value; a new DhThread copies it from its source.
        /// </summary>
        private string mOverrideBuroPad;
		private string mNaam;
		private bool mKlaar;
	}

	[ComVisible( false )]
	public class DhThreads
	{
		[ThreadStatic]
		private static DhThread mHuidigeThread;

		private static DhThread ms_HoofdThread = null;

		private static readonly DhThreads ms_Instantie = new DhThreads();

		private DhThreads()
		{
		}

		/// <summary>
		/// Replaces the calling thread's current context; when no source is given and a main thread
		/// is registered, the values are inherited from it, and this also happens when the main
		/// thread registers again.
		/// </summary>
		public static DhThread RegistreerThread( string identificatie, DhThread bronThread = null )
		{
			if ( bronThread == null )
			{
				bronThread = ms_HoofdThread;
			}

			return mHuidigeThread = new DhThread( identificatie, bronThread );
		}

		private static object mLockObject = new object();
		/// <summary>
		/// Wordt alleen aangeroepen in DhApplicatie en het Consolenivo zelf
		/// </summary>
		public static DhThread RegistreerHoofdThread()
		{
			lock ( mLockObject )
			{
				ms_HoofdThread = RegistreerThread( "HoofdThread", null );

				return ms_HoofdThread;
			}
		}

		public static void MeldHoofdThreadAf()
		{
			lock ( mLockObject )
			{
				ms_HoofdThread = null;
			}
		}

		public static DhThread GeefHuidigeThread()
		{
			if ( mHuidigeThread == null )
			{
				// The numbers come from a shared counter read under the lock, so the first unnamed
				// thread is Onbenoemd-0 and the next is Onbenoemd-1.
				mHuidigeThread = RegistreerThread( "Onbenoemd-" + GeefUniekeOnbenoemdeThreadNummer.ToString() );
			}
			return mHuidigeThread;
		}

		private static int mOnbenoemdeThreadVolgnummer = 0;

		private static int GeefUniekeOnbenoemdeThreadNummer
		{
			get
			{
				lock ( mLockObject )
				{
					return mOnbenoemdeThreadVolgnummer++;
				}
			}
		}
	}
}
