/*
 * Groups the floor surfaces of all calculation zones by Rc value for the floor insulation option
 * type. VerwerkRekenZones sends each VloerVlak to Voldoet. The first surface becomes the template,
 * and later ones pass only with an equal Rc. Passing surfaces receive the option type index, and
 * the first passing surface initialises the single option appended to Opties.
 */
using System.Collections.Generic;

using DhGebouwModel;

using LorsaLin;
using DhGeometrie;

using Regelgeving.NEN7120Data;

using Regelgeving.NEN7120;

namespace Regelgeving.EPGOptimalisatie
{
    public class DhVloerIsolatieOptieType : SelvaToOptieType
    {
      #region privé attributen

		/// <summary>
		/// Replaced by the first visited floor surface; a value set through Template beforehand is
		/// lost at that point.
		/// </summary>
		private DhVloerVlakVast mTemplate;

		// filters
		private bool mFilterRC;
        
        #endregion

        #region constructoren

		public DhVloerIsolatieOptieType()
            : base(EPGOptimalisatieOptieType.VloerIsolatie)
        {
            // postcondities
            base.Naam = "Vloerisolatie";

			mTemplate = new DhVloerVlakVast();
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

		public DhVloerVlakVast Template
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
		/// Stays true after adoption, also for a later VerwerkRekenZones call.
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
			DhVloerIsolatieOptie VloerIsolatieOptie = null;

			for (int i = 0; i < RekenZones.Count; i++)
			{
				for (int k = 0; k < RekenZones[i].VloerVlakken.Count; k++)
				{
					if(Voldoet(RekenZones[i].VloerVlakken[k]) == true)
					{
						// Surfaces with a different Rc keep any index they already carried.
						RekenZones[i].VloerVlakken[k].OptieTypeIndex = OptieTypeIndex;

						if(VloerIsolatieOptie == null)
						{
							VloerIsolatieOptie = new DhVloerIsolatieOptie();
							VloerIsolatieOptie.Initialiseer(RekenZones[i].VloerVlakken[k]);
						}
					}
				}
			}

			// Reached when no floor surface was visited; the option then has IsAanwezig false and
			// Rc 0.
			if(VloerIsolatieOptie == null)
			{
				// maak een incompleet vloeropt (zetje)
				VloerIsolatieOptie = new DhVloerIsolatieOptie();
			}

			this.Opties.Add(VloerIsolatieOptie);
		}

		private bool Voldoet(DhVloerVlakVast VloerVlakVast)
		{
			if(IsLeeg == true)
			{
				mFilterRC = true;

				mTemplate = VloerVlakVast;

				return(true);
			}

			// Exact equality: template Rc 3.0 and surface Rc 2.99 do not match.
			if(mFilterRC == true && mTemplate.Rc != VloerVlakVast.Rc)
			{
				return(false);
			}
		
			return(true);
		}

		#endregion
	}
}
