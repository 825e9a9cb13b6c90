/*
 * Pools drawing tools of type T keyed by an attribute struct U. GeefTekengerei returns the first
 * pooled tool whose Match accepts the attributes, or creates and fills a new one. Verschoon
 * disposes tools whose usage counter is zero, and Dispose frees all of them.
 */
using System;
using System.Collections.Generic;

namespace Afbeelden2D
{
	internal class Etui<T, U> : IDisposable
		where T : Tekengerei<U>, new()
		where U : struct
	{
		#region Members

		private readonly List<T> mLijst = new List<T>();

		#endregion

		#region Constructors and Destructors

		public Etui()
		{
		}

		#endregion

		#region IDisposable Members

		public void Dispose()
		{
			if (mLijst.Count > 0)
			{
				for (int i = 0; i < mLijst.Count; ++i) mLijst[i].Dispose();
				mLijst.Clear();
			}
		}

		#endregion

		#region Properties

		public int Count { get { return mLijst.Count; } }

		#endregion

		public T GeefTekengerei(U Attributen)
		{
			T lBeste = mLijst.Find(delegate(T Bestaande)
				{ return Bestaande.Match(Attributen); });
			if (lBeste == null)
			{
				lBeste = new T();
				lBeste.Vul(Attributen);
				// If Vul left the new tool without attributes, it is not pooled and null is
				// returned.
				if (lBeste.IsEmpty) return default(T);
				mLijst.Add(lBeste);
			}
			return lBeste;
		}

		public void Verschoon()
		{
			// Walks backwards so RemoveAt does not shift entries not yet visited.
			for (int i = this.Count - 1; i >= 0; --i)
			{
				T lBestaande = mLijst[i];

				if (lBestaande.Teller == 0)
				{
					lBestaande.Dispose();
					mLijst.RemoveAt(i);
				}
			}
		}
	}
}
