using System;
using System.Collections.Generic;
using CYMELIA;
using LorsaLin;

namespace TelteNor.Models
{
    /// <summary>
    /// Een filter op een eigenschap zoals de gebruiker het opgeeft: de eigenschappen met die naam, het bereik waar de
    /// waarde in moet vallen en de soorten deelobjecten waarop het filter werkt.
    /// </summary>
    public class EigenschapFilter
    {
        public string EigenschapNaam { get; set; }
        public List<EigInfo> Eigs { get; set; } = new List<EigInfo>();
        public DhBereikRegel Bereikcriterium { get; set; }
        public bool MatchAlsSubString { get; set; }
        // Leeg: de sessie vult ze uit Eigs.
        public List<Tuple<Guid, int>> AlleSoortDOItems { get; set; }
        public List<Guid> SoortDOSelectedIds { get; set; } = new List<Guid>();
    }
}
