/*
 * Gives the surface's Rc and U: either its own stored values or, when OptieTypeIndex is zero or
 * more, values derived from the PaneelOpties entry at that index.
 */
using System.Collections.Generic;
using Regelgeving.EPGOptimalisatie;


namespace Regelgeving.EPGRuimte
{
    public class DhKozijnPaneelVlakVast: DhConstructieVast
    {
        public DhKozijnPaneelVlakVast()
        {
        }

        public double GeefRCWaarde(List<DhKozijnPaneelOptie> PaneelOpties)
        {
            double RcWaarde = Rc;

            if (OptieTypeIndex >= 0)
            {
                RcWaarde = PaneelOpties[OptieTypeIndex].RCWaarde;
            }

            return RcWaarde;
        }

        public double GeefUWaarde(List<DhKozijnPaneelOptie> PaneelOpties, bool NEN1068_2012)
        {
            double UWaarde = U;

            if (OptieTypeIndex >= 0)
            {
                // U is computed from the option's RCWaarde through BerekenUWaarde, with the
                // NEN1068_2012 flag passed through unchanged.
                UWaarde = BerekenUWaarde(PaneelOpties[OptieTypeIndex].RCWaarde, NEN1068_2012);
            }

            return UWaarde;
        }
    }
}
