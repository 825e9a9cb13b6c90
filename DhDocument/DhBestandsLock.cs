using System;
using System.Runtime.InteropServices;
using System.IO;
using System.Threading;
using LorsaLin;

namespace DhDocument
{
	/// <summary>
	/// Lock table for data integrity when sharing same xml file in networked environment
	/// </summary>
	[ComVisible(false)]
    public class DhBestandsLock
    {
        private FileStream mFileStream;
        private string mBestandsNaam;
        private string mGebruikersNaam;
        /// <summary>
        /// Default of 30 attempts at 500 ms each, so about 15 s before Lock gives up.
        /// </summary>
        int	mAantalPogingen = 30;
        int mSlaapTijd = 500;


        /// <summary>
		/// Default constructor.
		/// </summary>
		public DhBestandsLock()
		{
			mGebruikersNaam = "";
			mBestandsNaam = "";
			mFileStream = null;
		}

        /// <summary>
        /// Constructor with specified foldername and username.
        /// </summary>
        public DhBestandsLock(string _BestandsNaam, string _GebruikersNaam)
        {
            mGebruikersNaam = _GebruikersNaam;
            mBestandsNaam = _BestandsNaam;
            mFileStream = null;
        }

        /// <summary>
		/// De te locken bestandsnaam.
		/// </summary>
		public string BestandsNaam
		{
			get	{ return mBestandsNaam;    }
			set	{ mBestandsNaam = value;  }
		}

		/// <summary>
		/// De naam van de gebruiker.
		/// </summary>
		public string GebruikersNaam
		{
			get	{   return mGebruikersNaam;    }
			set	{   mGebruikersNaam = value;   }
		}

        /// <summary>
        /// Het aantal pogingen voordat de lock mislukt.
        /// -1 = oneindig pogen.
        /// </summary>
        public int AantalPogingen
        {
            get { return mAantalPogingen; }
            set { mAantalPogingen = value; }
        }

        /// <summary>
        /// De sleeptijd tussen de pogingen in milliseconds.
        /// </summary>
        public int SlaapTijd
        {
            get { return mSlaapTijd; }
            set { mSlaapTijd = value; }
        }

        /// <summary>
		/// Zet de lock op het bestand.
		/// </summary>
		public bool Lock()
		{
			// Calling Lock twice without an Unlock in between is a usage error, not a retry.
			if( null != mFileStream )
				throw new DhException( "Lock op bestand dat al gelocked is" );

			bool uitvoerOK = false;
			int aantalBewerkingen = 0;

			do
			{
				aantalBewerkingen++;
				try
				{
					// Holding this write handle open with FileShare.Read is what makes the lock;
					// other writers fail here until Unlock closes it.
					mFileStream = new FileStream( mBestandsNaam, FileMode.Create, FileAccess.Write, FileShare.Read );
					uitvoerOK = true;
				}
				catch
				{
				}
				// A negative AantalPogingen retries forever. With 0, the check aantalBewerkingen
				// >= 0 stops after the first attempt, and no sleep follows the final attempt.
				if ( uitvoerOK || ( mAantalPogingen >= 0 && aantalBewerkingen >= mAantalPogingen) )
					break;
				// Sleep duration in milliseconds
				Thread.Sleep( mSlaapTijd );
			} while( !uitvoerOK );

			if( uitvoerOK )
			{
				try
				{
					// schrijf gebruikersnaam in bestand
					DateTime tijd = System.DateTime.Now;
					// The writer is not kept. The stream stays open and is closed only in Unlock,
					// which keeps the lock held.
					StreamWriter SWriter = new StreamWriter( mFileStream, System.Text.Encoding.Default );
					SWriter.WriteLine( mGebruikersNaam.ToString() + ": " + tijd.ToString( "G" ) );
					SWriter.Flush();
				}
				catch
				{
				}
			}
			else
			{
				mFileStream = null;
			}
			return uitvoerOK;
		}

		/// <summary>
		/// Heft de lock op.
		/// </summary>
		public void Unlock()
		{
			// Unlock without Lock, or after a failed Lock, throws.
			if( null == mFileStream )
				throw new DhException( "Unlock op bestand dat niet gelocked is" );

			mFileStream.Close();
			mFileStream = null;
		}
	}
}
