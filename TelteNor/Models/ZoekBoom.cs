using System.Collections.Generic;

namespace TelteNor.Models
{
    /// <summary>
    /// Holds the instructions in the order their terms appear in the search string.
    /// </summary>
    public class ZoekBoom
    {
        /// <summary>
        /// De lijst met zoekopdrachten van de zoekboom
        /// </summary>
        public List<ZoekOpdracht> Opdrachten { get; set; } = new List<ZoekOpdracht>();
    }
}
