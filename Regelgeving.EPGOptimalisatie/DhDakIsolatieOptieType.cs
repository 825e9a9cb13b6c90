/*
 * Groups roof surfaces from all calculation zones into one roof-insulation option type. The first
 * roof checked while the Rc filter is off becomes the template. After that, a roof joins only when
 * its Rc equals the template's, and each joining roof is tagged with the option-type index.
 */
using System.Collections.Generic;
using LorsaLin;
using DhOplosser;

namespace Regelgeving.EPGOptimalisatie
{
  public class DhDakIsolatieOptieType : SelvaToOptieType
  {
    private DhDakVlakVast mTemplate;
    private bool mFilterRC;

		public DhDakIsolatieOptieType() :
			base(EPGOptimalisatieOptieType.DakIsolatie)
		{
      Naam = "Dakisolatie";
			mTemplate = new DhDakVlakVast();
			mFilterRC = false;
		}

		private bool IsLeeg
		{
			get 
			{
				return !mFilterRC;
			}
		}

		public DhDakVlakVast Template
		{
			get { return mTemplate; }
			set { mTemplate = value; }
		}

		public bool FilterRC
		{
			get { return mFilterRC; }
			set { mFilterRC = value; }
		}

		public void VerwerkRekenZones(List<DhRekenZoneVast> RekenZones, int OptieTypeIndex)
		{
			DhDakIsolatieOptie Optie = null;

			// Exactly one option is added per call. It is initialised from the first matching
			// roof, or left uninitialised when no roof matches.
			for (int Z = 0; Z < RekenZones.Count; ++Z) foreach (DhDakVlakVast DakVlakVast in RekenZones[Z].DakVlakken)
				if (Voldoet(DakVlakVast))
				{
					DakVlakVast.OptieTypeIndex = OptieTypeIndex;
					if (Optie == null)
					{
						Optie = new DhDakIsolatieOptie();
						Optie.Initialiseer(DakVlakVast);
					}
				}

			if (Optie == null)
				Optie = new DhDakIsolatieOptie();
			Opties.Add(Optie);
		}

    private bool Voldoet(DhDakVlakVast DakVlakVast)
    {
      // Voldoet changes state: the first roof seen while unfiltered becomes the template and
      // switches the Rc filter on.
      if (IsLeeg)
      {
        mFilterRC = true;
        mTemplate = DakVlakVast;
        return true;
      }

      if (mFilterRC && mTemplate.Rc != DakVlakVast.Rc)
        return false;

      return true;
    }
	}
}
