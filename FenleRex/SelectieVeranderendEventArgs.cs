using DhGeometrie;

namespace FenleRex
{
	/// <summary>
	/// Definieert de gebeurtenisdata van de <see cref="CadControl.SelectieVeranderend"/> gebeurtenis van de gebruiker.
	/// </summary>
	/// <seealso cref="CadControl.SelectieVeranderd"/>
	public class SelectieVeranderendEventArgs : SelectieVeranderdEventArgs
	{
		/// <summary>
		/// Houdt bij of de selectie is gewijzigd zodat dat in een later stadium bekend is.
		/// </summary>
		private bool mAangepast;

		/// <summary>
		/// Houdt bij of de selectiewijziging is geannuleerd.
		/// </summary>
		private bool mCancel;

		/// <summary>
		/// De rechthoek waarmee de selectie is uitgevoerd.
		/// </summary>
		private DhGeBoundingBox mSelectierechthoek;

		/// <summary>
		/// Bevat de momenteel geselecteerde elementen.
		/// </summary>
		/// <remarks>
		/// Het toekennen van een waarde markeert de selectie als aangepast.
		/// </remarks>
		public new DhGeObjectIds Selectie
		{
			// This hides the base Selectie; code that holds the object as
			// SelectieVeranderdEventArgs reads the same field but cannot assign it.
			get { return mSelectie; }
			set
			{
				// Any assignment marks the selection as changed, even if the same value is
				// assigned again, and the value is stored without copying.
				mSelectie = value;
				mAangepast = true;
			}
		}

		/// <summary>
		/// Geeft aan of de selectie is gewijzigd.
		/// </summary>
		public bool Aangepast
		{
			get { return mAangepast; }
		}

		/// <summary>
		/// Geeft aan of de selectiewijziging is geannuleerd.
		/// </summary>
		public bool Cancel
		{
			get { return mCancel; }
			set { mCancel = value; }
		}

		/// <summary>
		/// De rechthoek waarmee de selectie is uitgevoerd.
		/// </summary>
		public DhGeBoundingBox Selectierechthoek
		{
			get { return mSelectierechthoek; }
		}

		/// <summary>
		/// Geeft aan of het om een punt- of rechthoekselectie gaat.
		/// </summary>
		public bool IsPuntselectie
		{
			get { return mIsPuntselectie; }
		}
		/// <summary>
		/// Defaults to true, so the single-argument constructor describes a point selection with no
		/// selection rectangle set.
		/// </summary>
		private bool mIsPuntselectie = true;

		/// <summary>
		/// Initialiseert een nieuwe instantie van de klasse <see cref="SelectieVeranderendEventArgs"/>
		/// op basis van de opgegeven argumenten.
		/// </summary>
		/// <param name="Selectie">Bevat de momenteel geselecteerde elementen.</param>
		public SelectieVeranderendEventArgs(DhGeObjectIds Selectie) : base(Selectie) { }

		/// <summary>
		/// Initialiseert een nieuwe instantie van de klasse <see cref="SelectieVeranderendEventArgs"/>
		/// op basis van de opgegeven argumenten.
		/// </summary>
		/// <param name="Selectie">Bevat de momenteel geselecteerde elementen.</param>
		/// <param name="Selectierechthoek">De rechthoek waarmee de selectie is uitgevoerd.</param>
		/// <param name="IsPuntselectie">true indien puntselectie, anders false.</param>
		public SelectieVeranderendEventArgs(DhGeObjectIds Selectie, DhGeBoundingBox Selectierechthoek,
				bool IsPuntselectie) : base(Selectie)
		{
			mSelectierechthoek = Selectierechthoek;
			mIsPuntselectie = IsPuntselectie;
		}
	}
}
