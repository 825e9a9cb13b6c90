using System;
using LorsaLin;

namespace CYMELIA
{
	/// <summary>
	/// Library-specific exception so callers can tell CYMELIA failures apart from other
	/// DhException errors.
	/// </summary>
	public class CYMELIAException : DhException
	{
		public CYMELIAException()
		{ }

		public CYMELIAException (string Mededeling)
			: base(Mededeling)
		{ }

		public CYMELIAException (string Mededeling, Exception InnerException)
			: base(Mededeling, InnerException)
		{ }
	}
}
