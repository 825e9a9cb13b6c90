/*
 * Describes how a wizard run ended; the loader passes it to the bundle's PostExecute delegate,
 * using a failed result when starting the wizard throws.
 */
using DhObject;


namespace CYMELIA
{
	public class DhWzResultaat
	{
		public enum DhWzAfloop
		{
			Geslaagd = 0,
			Gefaald = 1,
			Geannuleerd = 2,
			Afgebroken = 3
		}


		/// <summary>
		/// The constructor always overwrites this default, so every instance carries the outcome
		/// its factory method chose.
		/// </summary>
		private DhWzAfloop mWzAfloop = DhWzAfloop.Gefaald;
		private bool mIsGewijzigd = false;
		private DhInstantie mTarget = null;
		private bool mToonInProject = false;

		public DhWzAfloop Afloop { get { return this.mWzAfloop; } }
		/// <summary>
		/// Each flag compares against one outcome, so exactly one of these four is true.
		/// </summary>
		public bool IsGeslaagd { get { return this.mWzAfloop == DhWzAfloop.Geslaagd; } }
		public bool IsGefaald { get { return this.mWzAfloop == DhWzAfloop.Gefaald; } }
		public bool IsGeannuleerd { get { return this.mWzAfloop == DhWzAfloop.Geannuleerd; } }
		public bool IsAfgebroken { get { return this.mWzAfloop == DhWzAfloop.Afgebroken; } }
		public bool IsGewijzigd { get { return this.mIsGewijzigd; } }
		public DhInstantie Target { get { return this.mTarget; } }
		public bool ToonInProject { get { return this.mToonInProject; } }

		
		/// <summary>
		/// Private, so instances come only from the four factory methods below.
		/// </summary>
		private DhWzResultaat(DhWzAfloop Afloop)
		{
			this.mWzAfloop = Afloop;
		}

		/// <summary>
		/// Only a successful result carries the changed flag, target and show-in-project flag; the
		/// other outcomes keep false and null.
		/// </summary>
		public static DhWzResultaat MaakGeslaagdResultaat(bool IsGewijzigd, DhInstantie Target, bool ToonInProject)
		{ return new DhWzResultaat(DhWzAfloop.Geslaagd) { mIsGewijzigd = IsGewijzigd, mTarget = Target, mToonInProject = ToonInProject }; }
		public static DhWzResultaat MaakGefaaldResultaat()
		{ return new DhWzResultaat(DhWzAfloop.Gefaald); }
		public static DhWzResultaat MaakGeannuleerdResultaat()
		{ return new DhWzResultaat(DhWzAfloop.Geannuleerd); }
		public static DhWzResultaat MaakAfgebrokenResultaat()
		{ return new DhWzResultaat(DhWzAfloop.Afgebroken); }
	}
}
