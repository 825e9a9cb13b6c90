using System;

namespace GalvaRel
{
	/// <summary>
	/// Een Operation is niet correct.
	/// </summary>
	public class BELNELORKoppInvalidOperationException : BELNELORKoppException
	{
		/// <summary>
		/// Not a System.InvalidOperationException; catch this type or BELNELORKoppException to
		/// handle it.
		/// </summary>
		public BELNELORKoppInvalidOperationException ()
		{
		}

		public BELNELORKoppInvalidOperationException (string Mededeling) : base (Mededeling)
		{
		}

		public BELNELORKoppInvalidOperationException (string Mededeling, System.Exception InnerException) : base (Mededeling, InnerException)
		{
		}
	}
}
