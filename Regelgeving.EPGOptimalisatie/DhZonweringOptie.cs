/*
 * Holds the sun-shading choice for one option as two flags: whether shading is present and whether
 * it is automatic.
 */
using DhGebouwModel;

using LorsaLin;
using DhGeometrie;

using Regelgeving.NEN7120Data;

using Regelgeving.NEN7120;

namespace Regelgeving.EPGOptimalisatie
{
    public class DhZonweringOptie : SelvaToOptie
    {
        #region privé attributen

		private bool mAanwezig;
		/// <summary>
		/// A default instance has both flags false, which is what the option type adds when no
		/// window surface was seen.
		/// </summary>
		private bool mAutomatisch;
                
        #endregion

        #region constructoren

		public DhZonweringOptie()
        {
			mAanwezig = false;
			mAutomatisch = false;
		}
        #endregion

        #region properties - publiek

		public bool Aanwezig
		{
			get
			{
				return(mAanwezig);
			}
			set
			{
				mAanwezig = value;
			}
		}

		public bool Automatisch
		{
			get
			{
				return(mAutomatisch);
			}
			set
			{
				mAutomatisch = value;
			}
		}

		#endregion

		#region methoden

		/// <summary>
		/// Only clears Aanwezig; Automatisch keeps its previous value.
		/// </summary>
		public void Initialiseer()
		{
			mAanwezig = false;
		}

		/// <summary>
		/// Both flags are taken as given, so automatic can be true while present is false.
		/// </summary>
		public void Initialiseer(bool _Aanwezig, bool _Automatisch)
		{
			mAanwezig = _Aanwezig;
			mAutomatisch = _Automatisch;
		}

		#endregion
	}
}
