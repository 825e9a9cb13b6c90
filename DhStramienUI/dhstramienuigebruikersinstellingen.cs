/*
 * Keeps a process-wide, lazily loaded list of window settings for the current user, saved as one
 * XML file in the user's configuration folder at the Buro level. The first lookup or update reads
 * the file. When the file does not exist the list stays null, so lookups return null until an
 * update creates the list. Each update adds or replaces one entry by window name and then rewrites
 * the whole file. Reading recreates each entry from the class name DhXml reports for its element,
 * so subclasses come back as their own type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Xml;

using LorsaLin;

namespace DhStramienUI
{
    public class DhStramienUIGebruikersInstellingen
    {
        private const string mKlasseNaam = "DhStramienUI.DhStramienUIGebruikersInstellingen";

        /// <summary>
        /// Null means the list is not loaded yet or no file was found. Each public entry point
        /// tries to load again while it is null.
        /// </summary>
        private static List<DhStramienUIVensterInstellingen> mInstellingen;

        static DhStramienUIGebruikersInstellingen()
        {
            mInstellingen = null;
        }

        public static DhStramienUIVensterInstellingen GeefVensterInstellingen(string VensterNaam)
        {
            // A missing file leaves the list null, so this returns null rather than searching an
            // empty list.
            if(mInstellingen == null) LeesVensterInstellingen();
            if(mInstellingen == null) return null;

            // Matching is by exact window name, and with duplicates the first entry wins. The
            // stored instance itself is returned, so changing it changes the cached list, but
            // nothing is saved until VoegToeOfWijzig runs.
            DhStramienUIVensterInstellingen resultaat = mInstellingen.FirstOrDefault<DhStramienUIVensterInstellingen>(p => p.VensterNaam == VensterNaam);

            return resultaat;
        }

        public static void VoegToeOfWijzig(DhStramienUIVensterInstellingen VensterInstellingen)
        {
            if(mInstellingen == null) LeesVensterInstellingen();
            if(mInstellingen == null) mInstellingen = new List<DhStramienUIVensterInstellingen>();

            DhStramienUIVensterInstellingen resultaat = mInstellingen.FirstOrDefault<DhStramienUIVensterInstellingen>(p => p.VensterNaam == VensterInstellingen.VensterNaam);

            // Replacing in place keeps the entry's position, so the order in the file stays stable
            // across saves.
            if(resultaat == null)  mInstellingen.Add(VensterInstellingen);
            else
            {
                int index = mInstellingen.IndexOf(resultaat);
                mInstellingen[index] = VensterInstellingen;
            }
 
            // Every change rewrites the full file from the in-memory list.
            SchrijfVensterInstellingen();
        }

        private static void SchrijfVensterInstellingen()
        {
            string BestandsNaam = Path.Combine(DhConfiguratie.GeefPadHuidigeGebruiker(DhConfiguratie.NivoType.Buro), "StramienUIInstellingen.xml");

            string BestandsMap = Path.GetDirectoryName(BestandsNaam);
            if (!Directory.Exists(BestandsMap)) Directory.CreateDirectory(BestandsMap);

            // With a null encoding, XmlTextWriter writes UTF-8 and overwrites any existing file.
            XmlTextWriter xmlw = new XmlTextWriter(BestandsNaam, null);

            xmlw.WriteStartDocument();

            System.Xml.XmlDocument xd = new XmlDocument();
            XmlWrite(xd);

            xd.WriteContentTo(xmlw);

            xmlw.WriteEndDocument();
            xmlw.Flush();
            xmlw.Close();
        }

        private static void XmlWrite(XmlNode ParentNode)
        {
            XmlElement xeRoot = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
            DhXml.XmlWriteVersion(xeRoot, 1);

            // Each entry writes its own element, including its base part, under one root that
            // carries the version.
            foreach (DhStramienUIVensterInstellingen instellingen in mInstellingen)
            {
                instellingen.XmlWrite(xeRoot);
            }
        }

        private static void LeesVensterInstellingen()
        {
            string BestandsNaam = Path.Combine(DhConfiguratie.GeefPadHuidigeGebruiker(DhConfiguratie.NivoType.Buro), "StramienUIInstellingen.xml");

            if(!File.Exists(BestandsNaam))
            {
                mInstellingen = null;
                return;
            }

            XmlTextReader xr = new XmlTextReader(BestandsNaam);
            // Resolvers are cleared on both the reader and the document so that no external DTD or
            // entity is fetched while loading.
            xr.XmlResolver = null;

            xr.MoveToContent();

            XmlDocument xd = new XmlDocument();
            xd.XmlResolver = null;
            xd.Load(xr);

            xr.Close();

            XmlRead(xd);
        }

        private static void XmlRead(XmlNode xNode)
        {
            // Any earlier contents are discarded and the list is rebuilt from the file.
            mInstellingen = new List<DhStramienUIVensterInstellingen>();
            XmlElement xeRoot = DhXml.XmlGetElement(xNode);

            int iVersie = DhXml.XmlReadVersion(xeRoot, 1, mKlasseNaam);

            if(iVersie >= 1)
            {
                foreach (XmlNode xInstellingen in xeRoot.ChildNodes)
                {
                    // The type is looked up by the name recorded for each child element and
                    // created with its parameterless constructor. A type that is not a
                    // DhStramienUIVensterInstellingen yields null from the as-cast, which triggers
                    // the exception below.
                    DhStramienUIVensterInstellingen instellingen = Activator.CreateInstance(Type.GetType(DhXml.XmlGetClassName(xInstellingen))) as DhStramienUIVensterInstellingen;
                    if (instellingen == null) throw new DhException("Onverwachte vensterinstellingen in DhStramienUI gebruikersinstellingen");

                    instellingen.XmlRead(xInstellingen);
                    mInstellingen.Add(instellingen);
                }
            }
        }
    }
}
