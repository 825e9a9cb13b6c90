/*
 * Comparison items, plus field names paired by index with equality flags.
 */
using System.Collections.Generic;

namespace TelteNor.Models
{
    public class ZoekResultaatVergelijkList : List<ZoekResultaatVergelijkItem>
    {
        public List<string> EigenschapVelden             = new List<string>();
        public List<bool>   EigenschappenGelijk = new List<bool>();

        public void AddVeld(string naam)
        {
            EigenschapVelden.Add(naam);
            // New fields start as equal, and both lists grow together so their indexes stay
            // aligned.
            EigenschappenGelijk.Add(true);
        }
    }
}
