using System;
using System.Collections.Generic;
using System.IO;

namespace CYMELIA.Updater
{
	/// <summary>
	/// Klasse met als doel het overdragen van gegevens naar de <see cref="Werker"/> en updatemethodes. Tevens laat deze klasse toe de voortgang van het bijwerken te rapporteren.
	/// </summary>
	internal class WerkerData
	{
		#region Variabelen

		/// <summary>
		/// Starts at 1, not 0, so AlgeheleVoortgang never divides by zero before InitVoortgang is
		/// called; a fresh instance then reports 0 percent and is not yet complete.
		/// </summary>
		private int mAantalTaken = 1;

		#endregion

		#region Attributen

		/// <summary>
		/// Mogelijke versies waar het database schema naar moet worden bijgewerkt.
		/// </summary>
		public List<Version> HuidigeEnNieuwereVersies { get { return mHuidigeEnNieuwereVersies; } }
		private List<Version> mHuidigeEnNieuwereVersies;

		/// <summary>
		/// De datamap die gebruikt moet worden bij het updaten van de CYMELIA bibliotheek.
		/// </summary>
		public string Datamap { get { return mDatamap; } }
		private string mDatamap;

		/// <summary>
		/// De magazijnmap die gebruikt moet worden bij het updaten van de CYMELIA bibliotheek.
		/// </summary>
		public string Magazijnmap { get { return mMagazijnmap; } }
		private string mMagazijnmap;

		/// <summary>
		/// De algehele voortgang in procenten.
		/// </summary>
		public int AlgeheleVoortgang
		{
			get
			{
				// Uses a double so that integer division does not truncate. Midpoints round up,
				// e.g. 1 of 8 tasks gives 12.5, reported as 13, and 3 of 3 gives 100.
				return Convert.ToInt32(Math.Round(100.0 * mHuidigeTaak / mAantalTaken, 0, MidpointRounding.AwayFromZero));
			}
		}

		/// <summary>
		/// Het totaal aantal te verrichten handelingen.
		/// </summary>
		public int AantalTaken { get { return mAantalTaken; } }

		/// <summary>
		/// De huidige te verrichten handeling.
		/// </summary>
		public int HuidigeTaak { get { return mHuidigeTaak; } }
		private int mHuidigeTaak;

		/// <summary>
		/// Wanneer het bijwerken volledig is voltooid.
		/// </summary>
		public bool IsVoltooid
		{
			// Exact equality holds because VolgendeTaak stops at mAantalTaken and InitVoortgang
			// resets the count to 0.
			get { return mHuidigeTaak == mAantalTaken; }
		}

		/// <summary>
		/// Initialiseerd een nieuwe instantie van de <see cref="WerkerData"/> klasse.
		/// </summary>
		public WerkerData(List<Version> HuidigeEnNieuwereVersies, string Datamap, string Magazijnmap)
		{
			// All folder checks run before any field is set, so a failed check leaves no partly
			// filled instance.
			if (HuidigeEnNieuwereVersies == null) throw new UpdaterException("Geen versielijst aangeleverd.");
			if (string.IsNullOrEmpty(Datamap)) throw new UpdaterException("Geen datamap aangeleverd.");
			if (!Directory.Exists(Datamap)) throw new UpdaterException("Aangeleverd datamap '" + Datamap + "' bestaat niet.");
			if (string.IsNullOrEmpty(Magazijnmap)) throw new UpdaterException("Geen magazijnmap aangeleverd.");
			if (!Directory.Exists(Magazijnmap)) throw new UpdaterException("Aangeleverd magazijnmap '" + Magazijnmap + "' bestaat niet.");

			// The list is stored by reference, so later changes by the caller show up here.
			this.mHuidigeEnNieuwereVersies = HuidigeEnNieuwereVersies;
			this.mDatamap = Datamap;
			this.mMagazijnmap = Magazijnmap;
		}

		#endregion

		#region Methodes

		/// <summary>
		/// Initialiseert de voortgang. Dient aangeroepen te worden voordat de werker wordt gestart.
		/// </summary>
		public void InitVoortgang(int AantalTaken)
		{
			// Zero or fewer tasks is rejected because the count is the divisor in
			// AlgeheleVoortgang.
			if (AantalTaken <= 0) throw new UpdaterException("Aantal taken is kleiner dan één.");

			this.mAantalTaken = AantalTaken;
			this.mHuidigeTaak = 0;
		}

		/// <summary>
		/// Gaat van de huidige taak naar de volgende.
		/// </summary>
		public void VolgendeTaak()
		{
			// Extra calls after completion are ignored, so progress never goes past 100 percent.
			if (!this.IsVoltooid) this.mHuidigeTaak += 1;
		}

		#endregion
	}
}
