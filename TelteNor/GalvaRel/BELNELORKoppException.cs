/*
 * Base exception that the other GalvaRel exceptions derive from. It carries a process-wide details
 * switch and a detail-display routine whose instance form forwards to the static one.
 */
using System;

namespace GalvaRel
{
	/// <summary>
	/// Basis Exception voor alle customer specifieke Exceptions.
	/// </summary>
	public class BELNELORKoppException : System.Exception
	{
		/// <summary>
		/// Static, so one setting covers every instance and subclass; starts false.
		/// </summary>
		private static bool mExceptiedetailsTonen = false;

		public static bool ExceptiedetailsTonen { get => mExceptiedetailsTonen; set { mExceptiedetailsTonen = value; } }

		public BELNELORKoppException()
		{

		}

		public BELNELORKoppException (string Mededeling) : base (Mededeling)
		{
		}

		public BELNELORKoppException (string Mededeling, System.Exception InnerException) : base (Mededeling, InnerException)
		{
		}

		/// <summary>
		/// Exceptiedetails tonen
		/// </summary>
		public void ToonExceptiedetails ()
		{
			ToonExceptiedetails (this);
		}

		public static void ToonExceptiedetails (System.Exception exc)
		{
			// A null exception returns at once.
			if (exc == null)
				return;
		}

	}
}
