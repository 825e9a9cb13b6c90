/*
 * Turns a key into display lines for the specification variants of a group, fetched from the Stabu
 * web service, and returns them with a parallel manufacturer array through a ref parameter. A
 * 13-character key selects one exact variant and lists its versions, with an optional latest-only
 * filter. Any other key, including a 7-character group, yields a fixed header line followed by one
 * line per distinct variant. Each line is made of the code, a version, a six-character date and
 * the upper-cased title.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WebserviceWrapperStabu2OSF.StabuWebserviceRef;

namespace BelroRia
{
    public static class STBSPT
    {
        /// <summary>
        /// Request: "GetVariant"
        /// - KEY = variabel (met trailing '000X00') | 13 (met X)
        /// </summary>
        public static string[] Uitvoeren(string Key,int Filter, ref string[] fabrikanten)
        {
            List<string> results = new List<string>(0);
            List<string> fabs = new List<string>(0);

            // A key ending in this suffix is cut to its 7-character group, so it always takes the
            // group branch below.
            if (Key.EndsWith("000X00")) Key = Key.Substring(0, 7);

            VERSIE_FILTER sFilter = VERSIE_FILTER.GEEN_FILTER;

            // Here the first 7 characters are the group, and the whole key must equal group plus
            // variant with its dots removed.
            if (Key.Length == 13)
            {
                // Only a Filter of 1 limits the result to the latest version; any other value
                // keeps all versions.
                if (Filter == 1) sFilter = VERSIE_FILTER.ALLEEN_LAATSTE;

                GetSpecificatiesResult SpecVar = Catalogus.WebserviceStabu2OSF.Get_SpecificatieVarianten(Key.Substring(0, 7), sFilter);

                if (SpecVar != null)
                {
                    if (SpecVar.Specificaties != null)
                    {
                        foreach (Specificatie item in SpecVar.Specificaties)
                        {
                            if ((item.SpecificatieHeader.SpecificatieGroep + item.SpecificatieHeader.SpecificatieVariant.Replace(".", "")) == Key)
                            {
                                string sV = item.SpecificatieHeader.Versie.ToString().PadLeft(3, '0');
                                // A negative version of four characters is cut to three: -123
                                // becomes "-" plus "23", giving "-23".
                                if (sV.StartsWith("-") && sV.Length == 4)
                                    sV = "-" + sV.Substring(2, 2);

                                // Takes characters 8-9, 3-4 and 0-1 of the date, so a dd-MM-yyyy
                                // string becomes yyMMdd.
                                string sD = item.SpecificatieHeader.Datum.Substring(8, 2) + item.SpecificatieHeader.Datum.Substring(3, 2) + item.SpecificatieHeader.Datum.Substring(0, 2);

                                results.Add(item.SpecificatieHeader.SpecificatieGroep +
                                    item.SpecificatieHeader.SpecificatieVariant.Replace(".", "") + sV + sD + " " + item.SpecificatieHeader.Titel.ToUpper());
                            }
                        }
                    }
                }

            }
            else
            {
                string sTitel = "";
                // The group is queried unfiltered, and only the first record's title is used for
                // the header line.
                GetSpecificatiesResult SpecVar = Catalogus.WebserviceStabu2OSF.Get_SpecificatieVarianten(Key, sFilter);

                if (SpecVar != null)
                {
                    if (SpecVar.Specificaties != null)
                    {
                        foreach (Specificatie item in SpecVar.Specificaties)
                        {
                            sTitel = item.SpecificatieHeader.Titel;
                            break; // alleen eerste record gebruiken
                        }
                    }
                }

                // The header line and its fabs entry are added together, so index 0 of both arrays
                // refers to the same entry.
                results.Add(Key + "000X00101130701 " + sTitel);
                fabs.Add(Key + "000X00101130701 " );

                if (SpecVar != null)
                {
                    if (SpecVar.Specificaties != null)
                    {
                        foreach (Specificatie item in SpecVar.Specificaties)
                        {
                            // Unlike the exact-key branch, the version is padded with spaces: 5
                            // becomes "  5".
                            string sV = item.SpecificatieHeader.Versie.ToString().PadLeft(3, ' ');
                            string sD = item.SpecificatieHeader.Datum.Substring(8, 2) + item.SpecificatieHeader.Datum.Substring(3, 2) + item.SpecificatieHeader.Datum.Substring(0, 2);
                            string sSpecVar = item.SpecificatieHeader.SpecificatieGroep + item.SpecificatieHeader.SpecificatieVariant.Replace(".", "");

                            Boolean check = false;
                           
                            // A variant is skipped when its code prefixes any existing line, so
                            // only the first listed version of each variant is kept, and a code
                            // that prefixes the header line is dropped.
                            foreach ( string vergelijk in results )
                            {
                                if (vergelijk.StartsWith(sSpecVar))
                                    check = true;
                            }

                            if (!check)
                            {
                                // fabs aanvullen
                                results.Add(item.SpecificatieHeader.SpecificatieGroep +
                                    item.SpecificatieHeader.SpecificatieVariant.Replace(".", "") + sV + sD + " " + item.SpecificatieHeader.Titel.ToUpper());
                                // Added only alongside a result line, keeping fabs index-aligned
                                // with results; the code is followed directly by the manufacturer
                                // name.
                                fabs.Add(item.SpecificatieHeader.SpecificatieGroep +
                                    item.SpecificatieHeader.SpecificatieVariant.Replace(".", "") + item.SpecificatieHeader.Fabrikantnaam);
                            }
                        }
                    }
                }
            }

            // The ref array is always replaced, and stays empty for the exact-key branch.
            fabrikanten = fabs.ToArray();
            return results.ToArray();
        }
    }
}
