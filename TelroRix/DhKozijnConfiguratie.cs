/*
 * Lazily loads every XML file in the "Kozijnen" subfolder of the wizards path into a static list
 * of configurations. Each configuration holds the key/value pairs of its Klantspecifiek/add
 * entries under lower-cased keys. ConfigBestand picks the configuration whose KozijnFabrikant or
 * KozijnFabrikantKort matches a manufacturer name, and the Geef methods read single values from
 * it.
 */
using LorsaLin;
using DhDocument;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace TelroRix
{
    public class DhKozijnConfiguratie
    {
        /// <summary>
        /// Stays null until a readable file is found, so a later ConfigBestand call scans again
        /// when none was loaded.
        /// </summary>
        private static List<DhKozijnConfiguratie> mAlleConfiguraties;

        public static string BasisConfiguratieFolder()
        {
            return Path.Combine(DhConfiguratie.GeefWizardsPad(DhConfiguratie.NivoType.DigiHuis), "Kozijnen");
        }

        /// <summary>
        /// A null document gives a configuration without values, for which every lookup returns "".
        /// A duplicate key makes Hashtable.Add throw, and so does a missing key or value attribute.
        /// The exception is swallowed, so pairs read up to that point are kept and the rest are
        /// dropped.
        /// </summary>
        private DhKozijnConfiguratie(XmlDocument basisDoc)
        {
            if (basisDoc == null) { return; }

            try
            {
                XmlNodeList nodes = basisDoc.SelectNodes("Klantspecifiek");

                foreach (XmlNode node in nodes)
                {
                    XmlNodeList nodelist = node.SelectNodes("add");

                    foreach (XmlNode subnode in nodelist)
                    {
                        if (subnode != null && subnode.NodeType != XmlNodeType.Comment)
                        {
                            if (waardes == null) { waardes = new Hashtable(); }
                            string key = subnode.Attributes["key"].Value;
                            string val = subnode.Attributes["value"].Value;
                            waardes.Add(key.ToLower(), val);
                        }
                    }
                }
            }
            catch (System.Exception) { }
        }

        private XmlDocument Doc { get; set; }

        private Hashtable waardes { get; set; }

        /// <summary>
        /// Names are compared ignoring case, full name before short name, for each configuration in
        /// load order. Returns null when nothing was loaded or an exception occurs. When no
        /// configuration matches, an empty configuration is returned instead.
        /// </summary>
        public static DhKozijnConfiguratie ConfigBestand(string fabrikantNaam)
        {
            XmlDocument doc = null;
            try
            {
                LeesAlleConfiguraties();
                if (mAlleConfiguraties == null) { return null; }

                foreach (DhKozijnConfiguratie config in mAlleConfiguraties)
                {
                    if (string.Compare(config.GeefMaxWaardeUitConfig("KozijnFabrikant"), fabrikantNaam, true) == 0)
                    {
                        return config;
                    }
                    if (string.Compare(config.GeefMaxWaardeUitConfig("KozijnFabrikantKort"), fabrikantNaam, true) == 0)
                    {
                        return config;
                    }
                }
            }
            catch (System.Exception) { return null; }

            DhKozijnConfiguratie config1 = new DhKozijnConfiguratie(doc);
            doc = null;
            return config1;
        }

        private static void LeesAlleConfiguraties()
        {
            try
            {
                if (mAlleConfiguraties != null) { return; }

                if (DhBestandsSysteem.DirectoryBestaat(BasisConfiguratieFolder()))
                {
                    foreach (string file in DhBestandsSysteem.GeefBestandenLijst(BasisConfiguratieFolder()))
                    {
                        // Files that do not load as XML come back null and are skipped. Any
                        // exception ends the scan and keeps the configurations already added.
                        XmlDocument doc = DhBestandsSysteem.LeesXmlBestand(file, true);

                        if (doc != null)
                        {
                            if (mAlleConfiguraties == null)
                            {
                                mAlleConfiguraties = new List<DhKozijnConfiguratie>();
                            }
                            mAlleConfiguraties.Add(new DhKozijnConfiguratie(doc));
                        }
                    }
                }
            }
            catch { }
        }

        public string GeefMaxBreedteKozijn()
        {
            return LeesWaardeUitConfig("maxBreedte");
        }

        public string GeefMaxHoogteKozijn()
        {
            return LeesWaardeUitConfig("maxHoogte");
        }

        public string GeefMaxOppervlakteKozijn()
        {
            return LeesWaardeUitConfig("maxOppervlak");
        }

        public string GeefMaxWaardeUitConfig(string key)
        {
            return LeesWaardeUitConfig(key);
        }

        /// <summary>
        /// The key is lower-cased the same way the constructor stores keys, so "maxBreedte" finds
        /// "maxbreedte". Returns "" when no values were read, but null when values exist and the
        /// key is absent.
        /// </summary>
        private string LeesWaardeUitConfig(string key)
        {
            string val = "";

            if (waardes != null)
            {
                val = waardes[key.ToLower()] as string;
            }
            return val;
        }

        public string GeefSjabloonFolder()
        {
            return LeesWaardeUitConfig("Sjablonenmap");
        }
    }
}
