using System;
using System.Collections.Generic;
using TelroRix;

namespace TelroRixUI
{
    /// <summary>
    /// De plaatsingen die een bewerking in het ontwerp gewijzigd heeft.
    /// </summary>
    public class DhKozijnPlaatsingGewijzigdEventArgs : EventArgs
    {
        public DhKozijnPlaatsingGewijzigdEventArgs(List<DhKozijnPlaatsing> plaatsingen)
        {
            Plaatsingen = plaatsingen;
        }

        public List<DhKozijnPlaatsing> Plaatsingen { get; private set; }
    }
}
