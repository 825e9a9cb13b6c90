/*
 * Holds the window-frame choice for one option as a single U value, copied from a window surface's
 * U_fr or set directly.
 */
using DhGebouwModel;

using LorsaLin;
using DhGeometrie;

using Regelgeving.NEN7120Data;

using Regelgeving.NEN7120;

namespace Regelgeving.EPGOptimalisatie
{
    public class DhKozijnProfielOptie : SelvaToOptie
    {
		#region privé attributen
		//privé

		private double mUWaarde;        
        #endregion

        #region constructoren

		public DhKozijnProfielOptie()
        {
			mUWaarde = 0;
		}
        #endregion

        #region properties - publiek

		public double UWaarde
		{
			get
			{
				return(mUWaarde);
			}
			set
			{
				mUWaarde = value;
			}
		}

		#endregion

		#region methoden

		/// <summary>
		/// Reads the frame value U_fr, not the glass value, together with the surface name.
		/// </summary>
		public void Initialiseer(DhKozijnGlasVlakVast ProfielVlakVast)
		{
			mUWaarde = ProfielVlakVast.U_fr;

			this.Naam = ProfielVlakVast.Naam;
		}

		/// <summary>
		/// Sets only the value; Naam is kept.
		/// </summary>
		public void Initialiseer(double _UWaarde)
		{
			mUWaarde = _UWaarde;
		}

		#endregion
	}
}
