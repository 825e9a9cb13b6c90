/*
 * Holds the frame panel choice for one option as a presence flag plus an Rc value, taken from a
 * panel surface or a given number. Both properties are read-only, so values only change through
 * Initialiseer.
 */
using DhGebouwModel;

using LorsaLin;
using DhGeometrie;

using Regelgeving.NEN7120Data;

using Regelgeving.NEN7120;

namespace Regelgeving.EPGOptimalisatie
{
	public class DhKozijnPaneelOptie : SelvaToOptie
	{
		#region privé attributen
		//privé
		private bool mIsAanwezig;
		private double mRCWaarde;
		#endregion

		#region constructoren

		public DhKozijnPaneelOptie()
		{
			mIsAanwezig = false;
			mRCWaarde = 0;
		}
		#endregion

		#region properties - publiek

		public bool IsAanwezig
		{
			get
			{
				return (mIsAanwezig);
			}
		}

		public double RCWaarde
		{
			get
			{
				return (mRCWaarde);
			}
		}

		#endregion

		#region methoden

		/// <summary>
		/// Only clears the flag; Rc and Naam keep their last values.
		/// </summary>
		public void Initialiseer()
		{
			mIsAanwezig = false;
		}

		public void Initialiseer(DhConstructieVast PaneelVlakVast)
		{
			mIsAanwezig = true;
			mRCWaarde = PaneelVlakVast.Rc;

			this.Naam = PaneelVlakVast.Naam;
		}

		/// <summary>
		/// Sets presence and Rc, and leaves Naam as it was.
		/// </summary>
		public void Initialiseer(double _RCWaarde)
		{
			mIsAanwezig = true;
			mRCWaarde = _RCWaarde;
		}

		#endregion
	}
}
