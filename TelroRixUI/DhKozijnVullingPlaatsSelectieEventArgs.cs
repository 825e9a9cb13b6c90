using System;
using TelroRix;

namespace TelroRixUI
{
    /// <summary>
    /// De vulling die in de vullingen boom gekozen is om te plaatsen, of null.
    /// </summary>
    public class DhKozijnVullingPlaatsSelectieEventArgs : EventArgs
    {
        public DhKozijnVullingPlaatsSelectieEventArgs(DhKozijnVullingKeuzeItem item)
        {
            Item = item;
        }

        public DhKozijnVullingKeuzeItem Item { get; private set; }
    }
}
