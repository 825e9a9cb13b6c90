/*
 * For a 16-character key, finds the matching specification variant within its group and returns
 * its manufacturer name and URL. The key is split into a 7-character group, a dotted variant built
 * from characters 7 to 12, and a three-digit version field. Keys of any other length give an empty
 * array.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BelroRia
{
    public static class STBXr
    {
        /// <summary>
        /// Request: "GetSpecificatieFabrikantInformatie"
        /// - KEY = 16 (met X) 
        /// </summary>
        public static string[] Uitvoeren(string Key)
        {
            List<string> results = new List<string>(0);

            if (Key.Length == 16)
            {
                string sSpecGrp = Key.Substring(0, 7);
                string sSpecVar = Key.Substring(7, 3) + "." + Key.Substring(10, 3);

                WebserviceWrapperStabu2OSF.StabuWebserviceRef.GetSpecificatiesResult SpecVar;

                // Convert.ToInt32 throws if these three characters are not a number, before any
                // service call is made.
                int sSpecOmschVers = System.Convert.ToInt32(Key.Substring(13,3));

                SpecVar = Catalogus.WebserviceStabu2OSF.Get_SpecificatieVarianten(sSpecGrp, WebserviceWrapperStabu2OSF.StabuWebserviceRef.VERSIE_FILTER.GEEN_FILTER);
                
                if (SpecVar != null && SpecVar.Specificaties != null)
                {
                    foreach (WebserviceWrapperStabu2OSF.StabuWebserviceRef.Specificatie itemSpecVar in SpecVar.Specificaties)
                    {
                        // The dotted variant is compared as the service returns it; each match
                        // adds three lines: an empty line, the manufacturer and the URL.
                        if (itemSpecVar.SpecificatieHeader.SpecificatieVariant == sSpecVar) 
                        {
                            results.Add("");
                            results.Add(itemSpecVar.SpecificatieHeader.Fabrikantnaam);
                            results.Add(itemSpecVar.SpecificatieHeader.URL);
                        }
                    }
                }
            }

            return results.ToArray();
        }
    }
}
