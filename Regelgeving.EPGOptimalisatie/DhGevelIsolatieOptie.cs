/*
 * Holds the façade insulation choice as a single Rc value with no presence flag. A default
 * instance carries Rc 0, and that is the instance the option type adds when no façade surface
 * matched.
 */
using DhGebouwModel;

using LorsaLin;
using DhGeometrie;

using Regelgeving.NEN7120Data;

using Regelgeving.NEN7120;

namespace Regelgeving.EPGOptimalisatie
{
    public class DhGevelIsolatieOptie : SelvaToOptie
    {
		#region privé attributen
		//privé

		private double mRCWaarde;        
        #endregion

        #region constructoren

		public DhGevelIsolatieOptie()
        {
			mRCWaarde = 0;
		}
        #endregion

        #region properties - publiek

		public double RCWaarde
		{
			get
			{
				return(mRCWaarde);
			}
			set
			{
				mRCWaarde = value;
			}
		}

		#endregion

		#region methoden

		public void Initialiseer(DhConstructieVast GevelVlakVast)
		{
			mRCWaarde = GevelVlakVast.Rc;

			this.Naam = GevelVlakVast.Naam;
		}

		/// <summary>
		/// Sets only the value; Naam is kept as it was.
		/// </summary>
		public void Initialiseer(double _RCWaarde)
		{
			mRCWaarde = _RCWaarde;
		}

		#endregion
	}
}
