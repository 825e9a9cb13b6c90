/*
 * Groups the panel surfaces of all calculation zones by Rc value for the frame panel option type.
 * VerwerkRekenZones sends each PaneelVlak to Voldoet, which adopts the first one as the template
 * and afterwards accepts only surfaces with the same Rc. Accepted surfaces are tagged with the
 * option type index. The first accepted one initialises the single option added to Opties on each
 * call.
 */
using System.Collections.Generic;

using DhGebouwModel;

using LorsaLin;
using DhGeometrie;

using Regelgeving.NEN7120Data;

using Regelgeving.NEN7120;

namespace Regelgeving.EPGOptimalisatie
{
    public class DhKozijnPaneelOptieType : SelvaToOptieType
    {
		#region privé attributen

		/// <summary>
		/// Refers to the adopted surface itself; changes to that surface's Rc later also change
		/// what is compared.
		/// </summary>
		private DhKozijnPaneelVlakVast mTemplate;

		// filters
		private bool mFilterRC;
        
        #endregion

		#region constructoren

		public DhKozijnPaneelOptieType()
            : base(EPGOptimalisatieOptieType.KozijnPaneel)
        {
            // postcondities
            base.Naam = "Kozijnpaneel";

			mTemplate = new DhKozijnPaneelVlakVast();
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

		public DhKozijnPaneelVlakVast Template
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
		/// Remains true after the first adoption, so calling VerwerkRekenZones again compares
		/// against the earlier template.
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
			DhKozijnPaneelOptie KhKozijnPaneelOptie = null;

			for (int i = 0; i < RekenZones.Count; i++)
			{
				for (int k = 0; k < RekenZones[i].PaneelVlakken.Count; k++)
				{
					if(Voldoet(RekenZones[i].PaneelVlakken[k]) == true)
					{
						// Rejected panel surfaces keep their previous index.
						RekenZones[i].PaneelVlakken[k].OptieTypeIndex = OptieTypeIndex;

						if(KhKozijnPaneelOptie == null)
						{
							KhKozijnPaneelOptie = new DhKozijnPaneelOptie();
							KhKozijnPaneelOptie.Initialiseer(RekenZones[i].PaneelVlakken[k]);
						}
					}
				}
			}

			// Reached when no panel surface was visited; the option added then has IsAanwezig
			// false and Rc 0.
			if(KhKozijnPaneelOptie == null)
			{
				// maak een incompleet khoptie (zetje)
				KhKozijnPaneelOptie = new DhKozijnPaneelOptie();
			}

			// voeg het khoptie toe aan de opties
			this.Opties.Add(KhKozijnPaneelOptie);
		}

		private bool Voldoet(DhKozijnPaneelVlakVast PaneelVlakVast)
		{
			if(IsLeeg == true)
			{
				mFilterRC = true;

				mTemplate = PaneelVlakVast;

				return(true);
			}

			// Exact equality on doubles: Rc 2.5 against 2.5000001 is a rejection.
			if(mFilterRC == true && mTemplate.Rc != PaneelVlakVast.Rc)
			{
				return(false);
			}
		
			return(true);
		}

		#endregion
	}
}
