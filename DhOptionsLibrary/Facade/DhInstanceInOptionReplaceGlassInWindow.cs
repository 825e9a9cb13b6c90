/*
 * Adds glass-replacement data to an option instance copied through the base constructor: a glass
 * area starting at 0, plus lists of the glass in use and the glass choices, both starting null.
 */
using TelroRix;
using System.Collections.Generic;

namespace DhOptionsLibrary.Facade
{
    class DhInstanceInOptionReplaceGlassInWindow : DhInstanceInOption
    {
        public DhInstanceInOptionReplaceGlassInWindow(DhInstanceInOption _inst)
            : base(_inst)
        {
            GlassInUseInWindow = null;
            GlassOptionsForWindow = null;
            GlasOppervlak = 0;
        }
        public double GlasOppervlak { get; set; }
        public List<DhKozijnVullingVastPlaatsing> GlassInUseInWindow { get; set; }
        public List<DhKozijnInbouwElementPlaat> GlassOptionsForWindow { get; set; }
    }
}
