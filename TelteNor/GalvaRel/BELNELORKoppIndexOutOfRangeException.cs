/*
 * Exception for an incorrect index; it derives from BELNELORKoppException rather than
 * System.IndexOutOfRangeException, so a catch for the latter misses it.
 */
using System;

namespace GalvaRel
{
	/// <summary>
	/// Een index is niet correct.
	/// </summary>
	public class BELNELORKoppIndexOutOfRangeException : BELNELORKoppException
	{

		public BELNELORKoppIndexOutOfRangeException ()
		{
		}

		public BELNELORKoppIndexOutOfRangeException (string Mededeling) : base (Mededeling)
		{
		}

		public BELNELORKoppIndexOutOfRangeException (string Mededeling, System.Exception InnerException) : base (Mededeling, InnerException)
		{
		}
	}
}
