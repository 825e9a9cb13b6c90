/*
 * Groups the door surfaces of all calculation zones by U value for the frame-door option type. For
 * each DeurVlak, Voldoet either adopts it as the template on the first visit or compares its U
 * with the template's. Matching surfaces receive the option type index. The first match
 * initialises the single option appended to Opties; without a match, an empty option is appended
 * instead.
 */
using System.Collections.Generic;

using DhGebouwModel;

using LorsaLin;
using DhGeometrie;

using Regelgeving.NEN7120Data;

using Regelgeving.NEN7120;

namespace Regelgeving.EPGOptimalisatie
{
    public class DhKozijnDeurOptieType : SelvaToOptieType
    {
      #region privé attributen

		/// <summary>
		/// Refers to the first visited door surface once processing has started.
		/// </summary>
		private DhKozijnDeurVlakVast mTemplate;

		// filters
		private bool mFilterU;
        
        #endregion

        #region constructoren

		public DhKozijnDeurOptieType()
            : base(EPGOptimalisatieOptieType.KozijnDeur)
        {
            // postcondities
            base.Naam = "Kozijndeur";

			mTemplate = new DhKozijnDeurVlakVast();
			mFilterU = false;
		}

        #endregion

		#region properties - privé

		private bool IsLeeg
		{
			get
			{
				return(!mFilterU);
			}
		}

		#endregion

        #region properties - publiek

		public DhKozijnDeurVlakVast Template
		{
			get
			{
				return(mTemplate);
			}
			set
			{
				mTemplate = value;
			}
		}

		/// <summary>
		/// Setting this to true before processing means the default template from the constructor
		/// is used for comparison instead of the first surface.
		/// </summary>
		public bool FilterU
		{
			get
			{
				return(mFilterU);
			}
			set
			{
				mFilterU = value;
			}
		}
		#endregion

		#region methoden

		public void VerwerkRekenZones(List<DhRekenZoneVast> RekenZones, int OptieTypeIndex)
		{
			DhKozijnDeurOptie KhDeurVlakOptie = null;

			for (int i = 0; i < RekenZones.Count; i++)
			{
				for (int k = 0; k < RekenZones[i].DeurVlakken.Count; k++)
				{
					if(Voldoet(RekenZones[i].DeurVlakken[k]) == true)
					{
						// Non-matching door surfaces are left untouched, so they keep any index
						// they had.
						RekenZones[i].DeurVlakken[k].OptieTypeIndex = OptieTypeIndex;

						if(KhDeurVlakOptie == null)
						{
							KhDeurVlakOptie = new DhKozijnDeurOptie();
							// Later matches do not change the option; only the first matching
							// surface's U and Naam are used.
							KhDeurVlakOptie.Initialiseer(RekenZones[i].DeurVlakken[k]);
						}
					}
				}
			}

			// With zero zones or zero door surfaces, an empty option with U 0 and IsAanwezig false
			// is appended.
			if(KhDeurVlakOptie == null)
			{
				// maak een incompleet khoptie (zetje)
				KhDeurVlakOptie = new DhKozijnDeurOptie();
			}

			// voeg het khoptie toe aan de opties
			this.Opties.Add(KhDeurVlakOptie);
		}

		private bool Voldoet(DhKozijnDeurVlakVast KozijnDeurVlakVast)
		{
			if(IsLeeg == true)
			{
				mFilterU = true;

				mTemplate = KozijnDeurVlakVast;

				return(true);
			}

			// Exact double comparison: a U of 1.4 and 1.40001 count as different values.
			if(mFilterU == true && mTemplate.U != KozijnDeurVlakVast.U)
			{
				return(false);
			}
		
			return(true);
		}

		#endregion
	}
}
