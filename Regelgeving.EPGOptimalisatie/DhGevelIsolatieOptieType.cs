/*
 * Groups the façade surfaces of all calculation zones by Rc value for the façade insulation option
 * type. VerwerkRekenZones visits each GevelVlak in zone order and asks Voldoet whether it fits.
 * The first surface visited becomes the template, and the rest qualify only when their Rc equals
 * it. Qualifying surfaces get this type's index, and exactly one option is appended to Opties per
 * call.
 */
using System.Collections.Generic;

using DhGebouwModel;

using LorsaLin;


using Regelgeving.NEN8088;

namespace Regelgeving.EPGOptimalisatie
{
    public class DhGevelIsolatieOptieType : SelvaToOptieType
    {
		#region privé attributen

		/// <summary>
		/// Holds a reference to the adopted surface, not a copy. Any value written to Template
		/// before the first Voldoet call is overwritten by the first surface.
		/// </summary>
		private DhGevelVlakVast mTemplate;

		// filters
		private bool mFilterRC;        
        #endregion

        #region constructoren

		public DhGevelIsolatieOptieType()
            : base(EPGOptimalisatieOptieType.GevelIsolatie)
        {
            // postcondities
            base.Naam = "Gevelisolatie";

			mTemplate = new DhGevelVlakVast();
			mFilterRC = false;
		}

        #endregion

		#region properties - privé

		private bool IsLeeg
		{
			get
			{
				return(!mFilterRC);
			}
		}

		#endregion

        #region properties - publiek

		public DhGevelVlakVast Template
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
		/// Stays true after the first surface is adopted, so repeated calls reuse the old template.
		/// </summary>
		public bool FilterRC
		{
			get
			{
				return(mFilterRC);
			}
			set
			{
				mFilterRC = value;
			}
		}

		#endregion

		#region methoden

		public void VerwerkRekenZones(List<DhRekenZoneVast> RekenZones, int OptieTypeIndex)
		{
			DhGevelIsolatieOptie GevelIsolatieOptie = null;

			for (int i = 0; i < RekenZones.Count; i++)
			{
				for (int k = 0; k < RekenZones[i].GevelVlakken.Count; k++)
				{
					if(Voldoet(RekenZones[i].GevelVlakken[k]) == true)
					{
						// The same index is written to every matching surface, so surfaces with a
						// differing Rc keep whatever index they already had.
						RekenZones[i].GevelVlakken[k].OptieTypeIndex = OptieTypeIndex;

						if(GevelIsolatieOptie == null)
						{
							GevelIsolatieOptie = new DhGevelIsolatieOptie();
							GevelIsolatieOptie.Initialiseer(RekenZones[i].GevelVlakken[k]);
						}
					}
				}
			}

			// Reached when there were no zones or no façade surfaces; the appended option then has
			// Rc 0 and no name.
			if(GevelIsolatieOptie == null)
			{
				// maak een incompleet khoptie (zetje)
				GevelIsolatieOptie = new DhGevelIsolatieOptie();
			}

			// voeg het khoptie toe aan de opties
			this.Opties.Add(GevelIsolatieOptie);
		}

		private bool Voldoet(DhGevelVlakVast GevelVlakVast)
		{
			if(IsLeeg == true)
			{
				mFilterRC = true;

				mTemplate = GevelVlakVast;

				return(true);
			}

			// Exact comparison: with a template Rc of 3.5, a surface with 3.50001 is rejected.
			if(mFilterRC == true && mTemplate.Rc != GevelVlakVast.Rc)
			{
				return(false);
			}
		
			return(true);
		}
		#endregion
	}
}
