using System;

namespace GalvaRel
{
	/// <summary>
	/// Specifieke Exception: BELNELORKoppArgumentNullException
	/// </summary>
	public class BELNELORKoppArgumentNullException : BELNELORKoppException
	{
		/// <summary>
		/// Not a subclass of BELNELORKoppArgumentException, so catching that type misses this one.
		/// </summary>
		public BELNELORKoppArgumentNullException ()
		{
		}
		
		public BELNELORKoppArgumentNullException (string Mededeling) : base (Mededeling)
		{
		}

		public BELNELORKoppArgumentNullException (string Mededeling, System.Exception InnerException) : base (Mededeling, InnerException)
		{
		}
	}
}
