using System;
using DhObject;

namespace Stramien.Indeling
{
    /// <summary>
    /// De vormen waarin de indeling een eigenschap van een instantie en de delen van een cadcode leest.
    /// </summary>
    public static class DhIndelingExtensions
    {
        /// <summary>
        /// De waarde van de eigenschap; heeft de instantie hem niet en includeLowerHierachie, dan die van de eerste
        /// instantie lager in de opbouw die hem wel heeft.
        /// </summary>
        public static T GeefEigenschapWaarde<T>(this DhInstantie instantie, Guid eigenschapId, bool includeLowerHierachie)
        {
            if (instantie.Items[eigenschapId] != null || !includeLowerHierachie) return instantie.GeefEigenschapWaarde<T>(eigenschapId);
            foreach (DhItemOpbouw opbouw in instantie.GeefOpbouwItems())
            {
                for (int i = 0; opbouw.Relatie != null && i < opbouw.Relatie.Count; i++)
                {
                    DhInstantie lager = instantie.Model[opbouw.Relatie[i]] as DhInstantie;
                    if (lager == null) continue;
                    T waarde = lager.GeefEigenschapWaarde<T>(eigenschapId, includeLowerHierachie: true);
                    if (!Equals(waarde, default(T))) return waarde;
                }
            }
            return default(T);
        }

        /// <summary>Het deel van een cadcode voor de '|' (de grondstof); de hele code zonder '|'.</summary>
        public static string GrondstofCadCodePart(this string cadCode)
        {
            int pos = cadCode.IndexOf('|');
            return pos < 0 ? cadCode : cadCode.Substring(0, pos);
        }

        /// <summary>Het deel van een cadcode na de '|' (de wuid); leeg zonder '|'.</summary>
        public static string WuidPart(this string cadCode)
        {
            int pos = cadCode.IndexOf('|');
            return pos < 0 ? "" : cadCode.Substring(pos + 1);
        }
    }
}
