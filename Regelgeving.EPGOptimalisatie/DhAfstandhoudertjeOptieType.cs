/*
 * Groups the window surfaces of all calculation zones by their glass psi value for the spacer
 * option type. VerwerkRekenZones walks the zones in order and passes each KozijnVlak to Voldoet.
 * The first surface seen becomes the template, and each later surface with the same PsiWaardeGlas
 * is tagged with the option type index. One option is added to Opties per call.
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
	public class DhAfstandhoudertjeOptieType : SelvaToOptieType
	{
		#region privé attributen

		private DhKozijnGlasVlakVast mTemplate;

		/// <summary>
		/// Once the first surface has been adopted, this stays true, including across later
		/// VerwerkRekenZones calls, so a second call keeps comparing against the earlier template.
		/// </summary>
		private bool mFilterPsi;


		#endregion

		#region constructoren

		public DhAfstandhoudertjeOptieType()
			: base(EPGOptimalisatieOptieType.Afstandhoudertje)
		{
			// postcondities
			base.Naam = "Afstandhoudertje";

			mTemplate = new DhKozijnGlasVlakVast();

			mFilterPsi = false;
		}

		#endregion

		#region properties - privé

		private bool IsLeeg
		{
			get
			{
				return (!mFilterPsi);
			}
		}

		#endregion

		#region properties - publiek

		public DhKozijnGlasVlakVast Template
		{
			get
			{
				return (mTemplate);
			}
			set
			{
				mTemplate = value;
			}
		}

		/// <summary>
		/// Setting this to true before processing skips the adopt step, so surfaces are compared
		/// against the empty template built in the constructor.
		/// </summary>
		public bool FilterPsi
		{
			get
			{
				return (mFilterPsi);
			}
			set
			{
				mFilterPsi = value;
			}
		}

		#endregion

		#region methoden

		public void VerwerkRekenZones(List<DhRekenZoneVast> RekenZones, int OptieTypeIndex)
		{
			DhAfstandhoudertjeOptie AfstandhoudertjeOptie = null;

			for(int i=0; i<RekenZones.Count; i++)
			{
				for(int k=0; k<RekenZones[i].KozijnVlakken.Count; k++)
				{
					if(Voldoet(RekenZones[i].KozijnVlakken[k]) == true)
					{
						RekenZones[i].KozijnVlakken[k].AfstandhoudertjeOptieTypeIndex = OptieTypeIndex;

						if(AfstandhoudertjeOptie == null)
						{
							AfstandhoudertjeOptie = new DhAfstandhoudertjeOptie();
							// Only the first matching surface feeds the option; later matches are
							// only tagged.
							AfstandhoudertjeOptie.Initialiseer(RekenZones[i].KozijnVlakken[k]);
						}
					}
				}
			}

			// With no zones or no window surfaces, an uninitialised option is still added, so
			// Opties grows by exactly one per call.
			if(AfstandhoudertjeOptie == null)
			{
				// maak een incompleet khoptie (zetje)
				AfstandhoudertjeOptie = new DhAfstandhoudertjeOptie();
			}

			base.Opties.Add(AfstandhoudertjeOptie);
		}

		private bool Voldoet(DhKozijnGlasVlakVast KozijnGlasVlakVast)
		{
			if(IsLeeg == true)
			{
				mFilterPsi = true;
				mTemplate = KozijnGlasVlakVast;

				return(true);
			}
			else
			{
				// This is an exact double comparison, so 0.05 and 0.0500001 count as different
				// values.
				if(mFilterPsi == true && mTemplate.PsiWaardeGlas != KozijnGlasVlakVast.PsiWaardeGlas)
				{
					return(false);
				}
			}

			return(true);
		}
		#endregion
	}
}
