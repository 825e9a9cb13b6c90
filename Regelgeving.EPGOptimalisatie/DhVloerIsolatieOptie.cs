/*
 * Holds the floor insulation choice for one option as a presence flag plus an Rc value. The
 * properties are read-only, so values are only set through Initialiseer.
 */
using DhGebouwModel;

using LorsaLin;
using DhGeometrie;

using Regelgeving.NEN7120Data;

using Regelgeving.NEN7120;

namespace Regelgeving.EPGOptimalisatie
{
	public class DhVloerIsolatieOptie : SelvaToOptie
	{
		#region privé attributen

		private bool mIsAanwezig;
		private double mRCWaarde;
		#endregion

		#region constructoren

		public DhVloerIsolatieOptie()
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
		/// Clears only the flag; the Rc value from an earlier call stays.
		/// </summary>
		public void Initialiseer()
		{
			mIsAanwezig = false;
		}

		/// <summary>
		/// Unlike the other surface-based options, this does not copy the surface name into Naam.
		/// </summary>
		public void Initialiseer(DhVloerVlakVast VloerVlakVast)
		{
			mIsAanwezig = true;
			mRCWaarde = VloerVlakVast.Rc;
		}

		/// <summary>
		/// Sets presence and Rc without a name.
		/// </summary>
		public void Initialiseer(double _RCWaarde)
		{
			mIsAanwezig = true;
			mRCWaarde = _RCWaarde;
		}
		#endregion
	}
}
