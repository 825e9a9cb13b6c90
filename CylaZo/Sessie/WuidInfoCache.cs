/*
 * Holds sub-object names, a property-value map that starts empty, and a Compleet flag that starts
 * false.
 */
using System.Collections.Generic;

namespace CylaZo.Sessie
{
    public class WuidInfoCache
    {
        public List<string> DeelObjectNamen { get; set; }

        public Dictionary<string, object> EigenschapWaardes { get; set; }

        public bool Compleet { get; set; }

        public WuidInfoCache(List<string> deelObjectNamen)
        {
            DeelObjectNamen = deelObjectNamen;
            EigenschapWaardes = new Dictionary<string, object>();            
        }

    }
}
