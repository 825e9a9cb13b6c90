/*
 * Groups the window surfaces of all calculation zones by their sun-shading flags for the
 * sun-shading option type. VerwerkRekenZones asks Voldoet about each KozijnVlak. The first surface
 * seen becomes the template, and later ones qualify only when both ZonweringMogelijk and
 * ZonweringAutomatisch equal the template's. Qualifying surfaces are tagged in
 * ZonweringOptieTypeIndex, and one option per call is appended to Opties.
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
    public class DhZonweringOptieType : SelvaToOptieType
    {
		#region privé attributen

		private DhKozijnGlasVlakVast mTemplate;

		// filters
		private bool mFilterAanwezig;
		/// <summary>
		/// Both filters are switched on together when the first surface is adopted.
		/// </summary>
		private bool mFilterAutomatisch;

		#endregion

        #region constructoren

		public DhZonweringOptieType()
            : base(EPGOptimalisatieOptieType.Zonwering)
        {
            // postcondities
            base.Naam = "Zonwering";

			mTemplate = new DhKozijnGlasVlakVast();
			mFilterAanwezig = false;
			mFilterAutomatisch = false;
		}

        #endregion

		#region properties - privé

		private bool IsLeeg
		{
			get
			{
				// Empty only while both filters are off. If a caller sets just one, that flag
				// alone is compared against the default template.
				return(!mFilterAanwezig && !mFilterAutomatisch);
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

		public bool FilterAanwezig
		{
			get
			{
				return(mFilterAanwezig);
			}
			set
			{
				mFilterAanwezig = value;
			}
		}

		public bool FilterAutomatisch
		{
			get
			{
				return(mFilterAutomatisch);
			}
			set
			{
				mFilterAutomatisch = value;
			}
		}

		#endregion

		#region methoden

		public void VerwerkRekenZones(List<DhRekenZoneVast> RekenZones, int OptieTypeIndex)
		{
			DhZonweringOptie ZonweringOptie = null;

			for (int i = 0; i < RekenZones.Count; i++)
			{
				for (int k = 0; k < RekenZones[i].KozijnVlakken.Count; k++)
				{
					if(Voldoet(RekenZones[i].KozijnVlakken[k]) == true)
					{
						// Uses its own index field, so the glass, profile and spacer indices on
						// the same surface are unaffected.
						RekenZones[i].KozijnVlakken[k].ZonweringOptieTypeIndex = OptieTypeIndex;

						if(ZonweringOptie == null)
						{
							ZonweringOptie = new DhZonweringOptie();
							// The option copies the two flags of the first matching surface; for
							// example, a surface with shading possible but manual gives Aanwezig
							// true and Automatisch false.
							ZonweringOptie.Initialiseer(RekenZones[i].KozijnVlakken[k].ZonweringMogelijk, RekenZones[i].KozijnVlakken[k].ZonweringAutomatisch);
						}
					}
				}
			}

			// With no window surfaces, both flags of the appended option are false.
			if(ZonweringOptie == null)
			{
				// maak een incompleet khoptie (zetje)
				ZonweringOptie = new DhZonweringOptie();
			}

			base.Opties.Add(ZonweringOptie);
		}

		private bool Voldoet(DhKozijnGlasVlakVast GlasVlakVast)
		{
			if(IsLeeg == true)
			{
				mFilterAanwezig = true;
				mFilterAutomatisch = true;

				mTemplate = GlasVlakVast;

				return(true);
			}

			// Both flags must match. For example, a template with possible and automatic rejects a
			// surface with possible but not automatic at the second check.
			if(mFilterAanwezig == true && mTemplate.ZonweringMogelijk != GlasVlakVast.ZonweringMogelijk)
			{
				return(false);
			}

			if(mFilterAutomatisch == true && mTemplate.ZonweringAutomatisch != GlasVlakVast.ZonweringAutomatisch)
			{
				return(false);
			}
		
			return(true);
		}
		#endregion
	}
}
