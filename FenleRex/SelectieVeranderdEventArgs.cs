using DhGeometrie;

namespace FenleRex
{
	/// <summary>
	/// Definieert de gebeurtenisdata van de <see cref="CadControl.SelectieVeranderd"/> gebeurtenis van de gebruiker.
	/// </summary>
	/// <seealso cref="CadControl.SelectieVeranderd"/>
	/// <seealso cref="CadControl.SelectieVeranderend"/>
	public class SelectieVeranderdEventArgs
	{
		/// <summary>
		/// Bevat de momenteel geselecteerde elementen.
		/// </summary>
		protected DhGeObjectIds mSelectie;
		/// <summary>
		/// Bevat de momenteel geselecteerde elementen.
		/// </summary>
		public DhGeObjectIds Selectie
		{
			get { return mSelectie; }
		}

		/// <summary>
		/// Initialiseert een nieuwe instantie van de klasse <see cref="SelectieVeranderdEventArgs"/>
		/// op basis van de opgegeven argumenten.
		/// </summary>
		/// <param name="Selectie">Bevat de momenteel geselecteerde elementen. Er wordt een kopie van gemaakt; indien null-reference wordt een lege DhGeObjectIds gemaakt.</param>
		public SelectieVeranderdEventArgs(DhGeObjectIds Selectie)
		{
			// The copy keeps later changes by the caller out of the event data, and a null
			// selection becomes an empty set, so Selectie is never null here.
			mSelectie = Selectie != null ? new DhGeObjectIds(Selectie) : new DhGeObjectIds();
		}
	}
}
