/*
 * Groups the window surfaces of all calculation zones by glass U and g value for the glazing
 * option type. VerwerkRekenZones passes each KozijnVlak to Voldoet. The first surface becomes the
 * template and switches both filters on; later surfaces qualify only if both values match it
 * exactly. Qualifying surfaces get the index in OptieTypeIndex, and one option is appended to
 * Opties per call.
 */
using System.Collections.Generic;

using DhGebouwModel;

using LorsaLin;
using DhGeometrie;
using DhOplosser;

using Regelgeving.NEN7120Data;

using Regelgeving.NEN7120;

namespace Regelgeving.EPGOptimalisatie
{
    public class DhKozijnGlasOptieType : SelvaToOptieType
    {
        #region privé attributen

		private DhKozijnGlasVlakVast mTemplate;

		// filters
		private bool mFilterU;
		/// <summary>
		/// Both filters are switched on together by Voldoet, so they normally stay in step.
		/// </summary>
		private bool mFilterZta;
        
        #endregion

        #region constructoren

		public DhKozijnGlasOptieType()
            : base(EPGOptimalisatieOptieType.KozijnGlas)
        {
            // postcondities
            base.Naam = "Kozijnglas";

			mTemplate = new DhKozijnGlasVlakVast();
			mFilterU = false;
			mFilterZta = false;
		}

        #endregion

		#region properties - privé

		private bool IsLeeg
		{
			get
			{
				// Counts as empty only while both filters are off. If a caller turns on just one,
				// adopting is skipped and only that one value is compared against the default
				// template.
				return(!mFilterU && !mFilterZta);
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

		public bool FilterZta
		{
			get
			{
				return(mFilterZta);
			}
			set
			{
				mFilterZta = value;
			}
		}

		#endregion

		#region methoden

		public void VerwerkRekenZones(List<DhRekenZoneVast> RekenZones, int OptieTypeIndex)
		{
			DhKozijnGlasOptie KhKozijnGlasOptie = null;

			for (int i = 0; i < RekenZones.Count; i++)
			{
				for (int k = 0; k < RekenZones[i].KozijnVlakken.Count; k++)
				{
					if(Voldoet(RekenZones[i].KozijnVlakken[k]) == true)
					{
						// Writes OptieTypeIndex, while the profile, spacer and sun-shading types
						// write their own index fields on the same KozijnVlakken, so one surface
						// can belong to several option types.
						RekenZones[i].KozijnVlakken[k].OptieTypeIndex = OptieTypeIndex;

						if(KhKozijnGlasOptie == null)
						{
							KhKozijnGlasOptie = new DhKozijnGlasOptie();
							KhKozijnGlasOptie.Initialiseer(RekenZones[i].KozijnVlakken[k]);
						}
					}
				}
			}

			// With no window surfaces, the appended option has U and Zta 0.
			if(KhKozijnGlasOptie == null)
			{
				// maak een incompleet khoptie (zetje)
				KhKozijnGlasOptie = new DhKozijnGlasOptie();
			}

			// voeg het khoptie toe aan de opties
			base.Opties.Add(KhKozijnGlasOptie);
		}

		private bool Voldoet(DhKozijnGlasVlakVast KozijnGlasVlakVast)
		{
			if(IsLeeg == true)
			{
				mFilterU = true;
				mFilterZta = true;

				mTemplate = KozijnGlasVlakVast;

				return(true);
			}

			// Both checks must pass. For example, a template with U 1.1 and g 0.6 rejects a
			// surface with U 1.1 and g 0.5 at this first check.
			if(mFilterZta == true && mTemplate.g_gl != KozijnGlasVlakVast.g_gl)
			{
				return(false);
			}

			if(mFilterU == true && mTemplate.U_gl != KozijnGlasVlakVast.U_gl)
			{
				return(false);
			}
		
			return(true);
		}
		#endregion
	}
}
