using System;
using System.Collections.Generic;
using TelroRix;

namespace TelroRixUI
{
    /// <summary>
    /// De plaatsingen die in het ontwerp geselecteerd zijn.
    /// </summary>
    public class DhKozijnPlaatsingSelectieEventArgs : EventArgs
    {
        public DhKozijnPlaatsingSelectieEventArgs(List<DhKozijnPlaatsing> selectie)
        {
            Selectie = selectie;
        }

        public List<DhKozijnPlaatsing> Selectie { get; private set; }
    }
}
