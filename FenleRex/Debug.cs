/*
 * Passes assertions and failures on to System.Diagnostics.Trace only while the shared static level
 * is Trace; at Geen or Debug every call does nothing.
 */
namespace FenleRex
{
	public static class Debug
	{
		public enum AssertieNiveau
		{
			Geen,
			Debug,
			Trace,
		}

		/// <summary>
		/// Starts as Geen, the enum's zero value, so nothing is reported until a caller sets
		/// ActiefAssertieNiveau; the setting is shared by all callers.
		/// </summary>
		private static AssertieNiveau mAssertieNiveau;
		public static AssertieNiveau ActiefAssertieNiveau
		{
			get { return mAssertieNiveau; }
			set { mAssertieNiveau = value; }
		}
		public static void Assert(bool Conditie, string Melding)
		{
			if (ActiefAssertieNiveau == AssertieNiveau.Trace)
			{
				System.Diagnostics.Trace.Assert(Conditie, Melding);
			}
		}

		public static void Assert(bool Conditie, string Melding, string Detailmelding)
		{
			if (ActiefAssertieNiveau == AssertieNiveau.Trace)
			{
				System.Diagnostics.Trace.Assert(Conditie, Melding, Detailmelding);
			}
		}

		public static void Fail(string Melding)
		{
			if (ActiefAssertieNiveau == AssertieNiveau.Trace)
			{
				System.Diagnostics.Trace.Fail(Melding);
			}
		}

		public static void Fail(string Melding, string Detailmelding)
		{
			if (ActiefAssertieNiveau == AssertieNiveau.Trace)
			{
				System.Diagnostics.Trace.Fail(Melding, Detailmelding);
			}
		}
	}
}
