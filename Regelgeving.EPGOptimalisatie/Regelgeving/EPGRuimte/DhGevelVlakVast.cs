/*
 * Facade surface whose Rc and U come from its own stored values, or from the GevelOpties entry at
 * OptieTypeIndex when that index is zero or more.
 */
using System.Collections.Generic;
using Regelgeving.EPGOptimalisatie;



namespace Regelgeving.EPGRuimte
{
    public class DhGevelVlakVast: DhConstructieVast
    {

        public DhGevelVlakVast()
        {
        }
        
        public double GeefRCWaarde(List<DhGevelIsolatieOptie> GevelOpties)
        {
            double Result = Rc;

            if (OptieTypeIndex >= 0)
            {
                Result = GevelOpties[OptieTypeIndex].RCWaarde;
            }

            return Result;
        }

        public double GeefUWaarde(List<DhGevelIsolatieOptie> GevelOpties, bool NEN1068_2012)
        {
            double UWaardeRet = U;

            if (OptieTypeIndex >= 0)
            {
                // U is recomputed from the option's RCWaarde through BerekenUWaarde rather than
                // read from the option, with the NEN1068_2012 flag passed on.
                UWaardeRet = BerekenUWaarde(GevelOpties[OptieTypeIndex].RCWaarde, NEN1068_2012);
            }

            return UWaardeRet;
        }
    }
}
