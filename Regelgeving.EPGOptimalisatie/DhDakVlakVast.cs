/*
 * A fixed roof surface gives its own Rc and U, unless OptieTypeIndex is non-negative. In that case
 * the roof-insulation option at that index in DakOpties supplies the Rc.
 */
using System.Collections.Generic;
using LorsaLin;
using DhOplosser;
using DhGebouwModel;
using DhGeometrie;

namespace Regelgeving.EPGOptimalisatie
{
  public class DhDakVlakVast : DhConstructieVast
  {
    private double mReedsGebruikteOppervlakte;

    public DhDakVlakVast()
		{
			mReedsGebruikteOppervlakte = 0;
		}

    public double ReedsGebruikteOppervlakte
    {
      get { return mReedsGebruikteOppervlakte; }
      set { mReedsGebruikteOppervlakte = value; }
    }

    public double GeefRCWaarde(List<DhDakIsolatieOptie> DakOpties)
    {
      double RC = Rc;
      if (OptieTypeIndex >= 0)
        RC = DakOpties[OptieTypeIndex].RCWaarde;
      return RC;
    }

    public double GeefUWaarde(List<DhDakIsolatieOptie> DakOpties, bool NEN1068_2012)
    {
      double U = this.U;
      // U is recomputed from the option's Rc rather than read from the option.
      if (OptieTypeIndex >= 0)
        U = BerekenUWaarde(DakOpties[OptieTypeIndex].RCWaarde, NEN1068_2012);
      return U;
    }
  }
}
