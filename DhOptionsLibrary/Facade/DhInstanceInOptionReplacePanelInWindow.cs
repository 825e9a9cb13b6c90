/*
 * Adds panel-replacement data to an option instance copied through the base constructor: a panel
 * area starting at 0, plus lists of the panels in use and the panel choices, both starting null.
 */
using TelroRix;
using System.Collections.Generic;

namespace DhOptionsLibrary.Facade
{
    class DhInstanceInOptionReplacePanelInWindow : DhInstanceInOption
    {
        public DhInstanceInOptionReplacePanelInWindow(DhInstanceInOption _inst)
            : base(_inst)
        {
            PanelsInUseInWindow = null;
            PanelOptionsForWindow = null;
            PaneelOppervlak = 0;
        }
        public double PaneelOppervlak { get; set; }
        public List<DhKozijnVullingVastPlaatsing> PanelsInUseInWindow { get; set; }
        public List<DhKozijnInbouwElementPlaat> PanelOptionsForWindow { get; set; }
    }
}
