using System;
using System.IO;
using System.ComponentModel;
using System.Runtime.InteropServices;
using LorsaLin;

namespace DhDocument
{
	/// <summary>
	/// Logt eenveranderingen aan een onderliggend bestand via een file system watcher
	/// </summary>
	[ComVisible( false )]
	public class DhBestandsWachter : DhBasisObject
	{
		private string mBestandsNaam;
        private System.IO.FileSystemWatcher mFSW;
		/// <summary>
		/// Last write time already reported; used to drop duplicate Changed events.
		/// </summary>
		private DateTime mLastFileTime = DateTime.MinValue;

		/// <summary>
		/// Constructor met een bestandsnaam die bewaakt dient te worden
		/// </summary>
		public DhBestandsWachter( string VolledigeBestandsNaam, ISynchronizeInvoke SynchronisatieForm )
		{
			if( VolledigeBestandsNaam == null || VolledigeBestandsNaam == "" )
				throw new DhException( "Bestandsnaam is onbekend bij de bestandswachter" );
			mBestandsNaam = VolledigeBestandsNaam;

			string Pad = Path.GetDirectoryName( mBestandsNaam );
			mFSW = new System.IO.FileSystemWatcher( Pad );
			mFSW.Filter = Path.GetFileName( mBestandsNaam );
			// With a form set, events are raised on the UI thread of that form instead of a
			// thread-pool thread.
			mFSW.SynchronizingObject = SynchronisatieForm;
			// Only changes to the last write time raise events; other attribute changes do not.
			mFSW.NotifyFilter = System.IO.NotifyFilters.LastWrite;
			mFSW.Changed += new FileSystemEventHandler( FSW_Changed );
			mFSW.EnableRaisingEvents = true;
		}

		/// <summary>
		/// Destructor
		/// </summary>
		~DhBestandsWachter()
		{
			// Only stops event raising; the watcher itself is not disposed here.
			if( mFSW != null)
				mFSW.EnableRaisingEvents = false;
		}

		/// <summary>
		/// Indicatie of de wachter actief is.
		/// </summary>
		public bool Enabled
		{
			get
			{
				if( mFSW == null )
					return false;
				return mFSW.EnableRaisingEvents;
			}
			set
			{
				if( mFSW == null )
					throw new DhException( "" );
				mFSW.EnableRaisingEvents = value;
			}
		}

		/// <summary>
		/// Wijzigt de bestandsnaam die gewaakt wordt
		/// </summary>
		public void VeranderBestandsNaam( string NieuweBestandsNaam )
		{
			// Raising is turned off while Path and Filter change, so no event fires for a
			// half-updated combination.
			if( mFSW != null)
			{
				mFSW.EnableRaisingEvents = false;
				mBestandsNaam = NieuweBestandsNaam;
				string Pad = Path.GetDirectoryName( mBestandsNaam );
				mFSW.Path = Pad;
				mFSW.Filter = Path.GetFileName( mBestandsNaam );
				mFSW.EnableRaisingEvents = true;
			}
		}

		/// <summary>
		/// Wijzigingen opvangen en doorlaten naar drivers.
		/// </summary>
		private void FSW_Changed( object source, FileSystemEventArgs e )
		{
			// soms levert de wachter dezelfde dag aan wijzigingen op voor hetzelfde bestand
			// doodzonde, kan de drivers remmen, dus afvangen

			bool sturen = true;
			// A single save often raises several Changed events with the same write time; only the
			// first is passed on.
			DateTime ft = File.GetLastWriteTime( e.FullPath );
			// The lock matters when no synchronizing object is set and events arrive on several
			// threads.
			lock( this )
			{
				if( ft.Equals( mLastFileTime ) )
				{
					sturen = false;
				}
				else
				{
					mLastFileTime = ft;
				}
			}
		
			if( sturen &&  BijWijzigingen != null )
				BijWijzigingen( this, e );
		}

		/// <summary>
		/// Event wordt geactiveert als er wijzigingen aangebracht worden
		/// </summary>
		public event FileSystemEventHandler BijWijzigingen;
	}
}
