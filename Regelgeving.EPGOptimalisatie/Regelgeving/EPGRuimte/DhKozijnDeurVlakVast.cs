/*
 * Returns the surface's own U or, when OptieTypeIndex is zero or more, the UWaarde of the
 * DeurOpties entry at that index, taken directly without any conversion from Rc.
 */
using System.Collections.Generic;
using Regelgeving.EPGOptimalisatie;



namespace Regelgeving.EPGRuimte
{
    public class DhKozijnDeurVlakVast: DhConstructieVast
    {
        public DhKozijnDeurVlakVast()
        {
        }
        
        public double GeefUWaarde(List<DhKozijnDeurOptie> DeurOpties)
        {
            double UWaarde = U;

            if (OptieTypeIndex >= 0)
            {
                UWaarde = DeurOpties[OptieTypeIndex].UWaarde;
            }

            return UWaarde;
        }
    }
}
