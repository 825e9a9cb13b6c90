/*
 * Groups the window surfaces of all calculation zones by frame U value for the frame profile
 * option type. VerwerkRekenZones asks Voldoet about each KozijnVlak. The first visited surface
 * becomes the template, and later ones qualify only if their U_fr is equal. Qualifying surfaces
 * get the index in ProfielOptieTypeIndex, and one option is appended to Opties per call.
 */
using System.Collections.Generic;

using DhGebouwModel;

using LorsaLin;
using DhGeometrie;

using Regelgeving.NEN7120Data;

using Regelgeving.NEN7120;

namespace Regelgeving.EPGOptimalisatie
{
    public class DhKozijnProfielOptieType : SelvaToOptieType
    {
		#region privé attributen

		/// <summary>
		/// Refers to the first window surface seen, not to a copy.
		/// </summary>
		private DhKozijnGlasVlakVast mTemplate;

		// filters
		private bool mFilterU;
        
        #endregion

        #region constructoren

		public DhKozijnProfielOptieType()
            : base(EPGOptimalisatieOptieType.KozijnProfiel)
        {
            // postcondities
            base.Naam = "Kozijnprofiel";

			mTemplate = new DhKozijnGlasVlakVast();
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

		public DhKozijnGlasVlakVast Template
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
		/// Setting this to true before processing makes the default template from the constructor
		/// the comparison base.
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
			DhKozijnProfielOptie KhProfielOptie = null;

			for (int i = 0; i < RekenZones.Count; i++)
			{
				for (int k = 0; k < RekenZones[i].KozijnVlakken.Count; k++)
				{
					if(Voldoet(RekenZones[i].KozijnVlakken[k]) == true)
					{
						// Uses ProfielOptieTypeIndex, so the glass index on the same surface is
						// left alone.
						RekenZones[i].KozijnVlakken[k].ProfielOptieTypeIndex = OptieTypeIndex;

						if(KhProfielOptie == null)
						{
							KhProfielOptie = new DhKozijnProfielOptie();
							KhProfielOptie.Initialiseer(RekenZones[i].KozijnVlakken[k]);
						}
					}
				}
			}

			// With no window surfaces, the option appended has U 0 and no name.
			if(KhProfielOptie == null)
			{
				// maak een incompleet khoptie (zetje)
				KhProfielOptie = new DhKozijnProfielOptie();
			}

			// voeg het khoptie toe aan de opties
			this.Opties.Add(KhProfielOptie);
		}

		private bool Voldoet(DhKozijnGlasVlakVast GlasVlakVast)
		{
			if(IsLeeg == true)
			{
				mFilterU = true;

				mTemplate = GlasVlakVast;

				return(true);
			}

			// A template with U_fr 1.8 rejects a surface with 1.7 even if its glass values match.
			if(mFilterU == true && mTemplate.U_fr != GlasVlakVast.U_fr)
			{
				return(false);
			}
		
			return(true);
		}

		#endregion
	}
}
