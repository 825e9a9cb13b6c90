/*
 * Holds the door choice for one option as a presence flag plus a U value, taken from a door
 * surface or set directly.
 */
using DhGebouwModel;

using LorsaLin;



namespace Regelgeving.EPGOptimalisatie
{
    public class DhKozijnDeurOptie : SelvaToOptie
    {
		#region privé attributen
		//privé
		private bool mIsAanwezig;
		private double mUWaarde;
		#endregion

		#region constructoren

		public DhKozijnDeurOptie()
        {
			mIsAanwezig = false;
			mUWaarde = 0;
		}
        #endregion

        #region properties - publiek

		public bool IsAanwezig
		{
			get
			{
				return(mIsAanwezig);
			}
		}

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

		public void Initialiseer()
		{
			mIsAanwezig = false;
		}

		/// <summary>
		/// Copies U and Naam before marking the option present.
		/// </summary>
		public void Initialiseer(DhConstructieVast DeurVlak)
		{
			mUWaarde = DeurVlak.U;

			this.Naam = DeurVlak.Naam;
			mIsAanwezig = true;
		}

		/// <summary>
		/// Marks the option present without touching Naam.
		/// </summary>
		public void Initialiseer(double _UWaarde)
		{
			mIsAanwezig = true;
			mUWaarde = _UWaarde;
		}

		#endregion
	}
}
