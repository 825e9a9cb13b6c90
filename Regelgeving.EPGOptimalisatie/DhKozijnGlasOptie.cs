/*
 * Holds the glazing choice for one option as a U value and a Zta value, copied from a window
 * surface's U_gl and g_gl or set directly.
 */
using DhGebouwModel;

using LorsaLin;
using DhGeometrie;

using Regelgeving.NEN7120Data;

using Regelgeving.NEN7120;

namespace Regelgeving.EPGOptimalisatie
{
    public class DhKozijnGlasOptie : SelvaToOptie
    {
		#region privé attributen
		//privé

		private double mUWaarde;
		/// <summary>
		/// There is no presence flag, so a default instance with U 0 and Zta 0 cannot be told apart
		/// from real zero values.
		/// </summary>
		private double mZtaWaarde;
            
        #endregion

        #region constructoren

		public DhKozijnGlasOptie()
        {
			mUWaarde = 0;
			mZtaWaarde = 0;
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

		public double ZtaWaarde
		{
			get
			{
				return(mZtaWaarde);
			}
			set
			{
				mZtaWaarde = value;
			}
		}

		#endregion

		#region methoden

		/// <summary>
		/// Takes U_gl as U and g_gl as Zta, along with the surface name.
		/// </summary>
		public void Initialiseer(DhKozijnGlasVlakVast KozijnVlakVast)
		{
			mUWaarde = KozijnVlakVast.U_gl;
			mZtaWaarde = KozijnVlakVast.g_gl;

			this.Naam = KozijnVlakVast.Naam;
		}

		/// <summary>
		/// Sets both values but keeps Naam.
		/// </summary>
		public void Initialiseer(double _UWaarde, double _ZtaWaarde)
		{
			mUWaarde = _UWaarde;
			mZtaWaarde = _ZtaWaarde;
		}

		#endregion
	}
}
