using System;

namespace GalvaRel
{
	/// <summary>
	/// Het format is onjuist.
	/// </summary>
	public class BELNELORKoppInvalidFormatException : BELNELORKoppException
	{
		/// <summary>
		/// Not a System.FormatException; catch this type or BELNELORKoppException to handle it.
		/// </summary>
		public BELNELORKoppInvalidFormatException ()
		{
		}
		
		public BELNELORKoppInvalidFormatException (string Mededeling) : base (Mededeling)
		{
		}

		public BELNELORKoppInvalidFormatException (string Mededeling, System.Exception InnerException) : base (Mededeling, InnerException)
		{
		}
	}
}
