using System;

namespace GalvaRel
{
	/// <summary>
	/// Een argument is fout.
	/// </summary>
	public class BELNELORKoppArgumentException : BELNELORKoppException
	{
		/// <summary>
		/// Standaard Constructor.
		/// </summary>
		public BELNELORKoppArgumentException ()
		{
		}

		/// <summary>
		/// Derives from BELNELORKoppException, not System.ArgumentException, so a catch for the
		/// latter misses it.
		/// </summary>
		public BELNELORKoppArgumentException (string Mededeling) : base (Mededeling)
		{
		}

		public BELNELORKoppArgumentException (string Mededeling, System.Exception InnerException) : base (Mededeling, InnerException)
		{
		}
	}
}
