/*
 * Base for pooled drawing tools. mAttributen stays null until a successful Vul, which makes
 * IsEmpty true. The counter raised by Aanmelden and lowered by Afmelden lets Etui.Verschoon
 * dispose tools nobody uses.
 */
using System;

namespace Afbeelden2D
{
	internal abstract class Tekengerei<U> : IDisposable
		where U : struct
	{
		#region Members

		protected U? mAttributen;
		private int mTeller = 0;

		#endregion

		#region IDisposable Members

		abstract public void Dispose();

		#endregion

		abstract public void Vul(U Attributen);
		abstract public bool Match(U Attributen);

		public bool IsEmpty { get { return !mAttributen.HasValue; } }

		public int Teller { get { return mTeller; } }

		public void Aanmelden() { ++mTeller; }
		public void Afmelden() { --mTeller; }
	}
}
