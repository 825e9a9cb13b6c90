/*
 * Holds the roof insulation choice for one option as a presence flag plus an Rc value, filled
 * either from a roof surface or from a given number.
 */
using DhGebouwModel;

using LorsaLin;
using DhGeometrie;

using Regelgeving.NEN7120Data;

using Regelgeving.NEN7120;

namespace Regelgeving.EPGOptimalisatie
{
	public class DhDakIsolatieOptie : SelvaToOptie
	{
		#region privé attributen
		//privé
		private bool mIsAanwezig;
		private double mRCWaarde;
		#endregion

		#region constructoren

		public DhDakIsolatieOptie()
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
		/// Only clears the flag; the previous Rc value and Naam stay in place.
		/// </summary>
		public void Initialiseer()
		{
			mIsAanwezig = false;
		}

		public void Initialiseer(DhDakVlakVast DakVlakVast)
		{
			mIsAanwezig = true;
			mRCWaarde = DakVlakVast.Rc;

			this.Naam = DakVlakVast.Naam;
		}

		/// <summary>
		/// Unlike the surface overload, this leaves Naam unchanged.
		/// </summary>
		public void Initialiseer(double _RCWaarde)
		{
			mIsAanwezig = true;
			mRCWaarde = _RCWaarde;
		}
		#endregion
	}
}
