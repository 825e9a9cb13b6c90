using System;
using System.Collections.Generic;
using System.Linq;

namespace BelroRia
{
    public static class STBRel
    {
        /// <summary>
        /// Request: "GetGerelateerdePosten"
        /// - Als KEY 7 semi-char bevat, worden alle gerelateerde posten getoond.
        ///   Je kunt hierbij zowel het BrKr ( 0127970 ) bestaand uit 01 + ArtId. (met beginnullen) + Versie, alsook het OSF-bestek-postnr (0127970xxxTTT) opgeven
        /// - bij voorloop-karakters:
        ///   - "Bouwdeel": als KEY 6 semi-chars bevat gaat het dus om een concreet bouwdeel zoals opgenomen in STABU, bv. ( 273020 ). Dit resulteert automatisch in ( 27.30.20 ) brandwerendheid/lambrisering.
        /// </summary>
        public static string[] Uitvoeren(string Key)
        {
            List<string> results = new List<string>(0);

            // A 7- or 13-character key is treated as an item code; any other length is read as a
            // building-part key, whose characters 2 to 7 are used, so the key needs at least 8
            // characters.
            if (Key.Length == 7 || Key.Length == 13)
            {
                WebserviceWrapperStabu2OSF.StabuWebserviceRef.GetGerelateerdePostenResult GerelateerdePosten;

                GerelateerdePosten = Catalogus.WebserviceStabu2OSF.Get_GerelateerdePosten(Key.Substring(0, 7));

                if (GerelateerdePosten != null)
                {

                    if (GerelateerdePosten.Kortteksten != null)
                    {
                        foreach (WebserviceWrapperStabu2OSF.StabuWebserviceRef.BestekPost bpGerelateerdePosten in GerelateerdePosten.Kortteksten)
                        {
                            // Each line is "01", the item id with its dots removed, the version,
                            // "00" and then the title, matching the coded form accepted as a key.
                            results.Add("01" + bpGerelateerdePosten.ItemHeader.Id.Replace(".", "") + bpGerelateerdePosten.ItemHeader.Versie + "00" + bpGerelateerdePosten.ItemHeader.Titel);
                        }
                    }


                }
            }
            else
            {
                // Key characters 2 to 7 are regrouped into dotted pairs, so "xx273020" becomes
                // "27.30.20".
                string sBouwdeel = Key.Substring(2, 2) + "." + Key.Substring(4, 2) + "." + Key.Substring(6, 2);

                WebserviceWrapperStabu2OSF.StabuWebserviceRef.GetWsBouwdelenResult BouwdeelResult;

                BouwdeelResult = Catalogus.WebserviceStabu2OSF.Get_Bouwdelen(sBouwdeel);


                // A null result or a null list yields an empty array rather than an error.
                if (BouwdeelResult != null)
                {
                    if (BouwdeelResult.Bouwdelen != null)
                    {
                        foreach (WebserviceWrapperStabu2OSF.StabuWebserviceRef.WsBouwdeel bouwdeel in BouwdeelResult.Bouwdelen)
                        {
                            // The specification group and the title are joined with no separator.
                            results.Add(bouwdeel.SpecificatieGroep + bouwdeel.Titel);

                        }
                    }


                }
            }

            return results.ToArray();
        }
    }
}
