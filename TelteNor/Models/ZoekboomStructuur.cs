/*
 * Loads the search tree from Zoekboom.xml into ZoekboomItem objects and hands out the cached list,
 * rereading the file once its write time is newer than the last read. LeesXml walks the top-level
 * elements, LeesNode turns each element into an item, and LeesXmlSub recurses into child elements
 * to fill Subgroepen. The write helpers go the other way, serialising the tree as nested elements.
 * WizardsTonen and XMLPad change how the next read behaves but do not discard the cached list
 * themselves.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

using TelteNor.Helpers;

namespace TelteNor.Models
{
    public class ZoekboomStructuur
    {
        private bool mWizardsTonen = false;
        /// <summary>
        /// The default location comes from the configuration; XMLPad replaces it with another
        /// folder that must contain Zoekboom.xml.
        /// </summary>
        private string mXMLPad = Path.Combine(LorsaLin.DhConfiguratie.GeefZoekboomPad(LorsaLin.DhConfiguratie.NivoType.DigiHuis), "Zoekboom.xml");
        private List<ZoekboomItem> zoekboomGroepen;
        /// <summary>
        /// Write time of the file as seen at the start of the last read, compared with the current
        /// write time to detect edits.
        /// </summary>
        private DateTime LaatstGelezen;
        public ZoekboomStructuur()
        { }

        public List<ZoekboomItem> Zoekboom()
        {
            // Als de xml veranderd is moeten wij deze sowieso opnieuw lezen.
            if (LaatstGelezen < File.GetLastWriteTime(mXMLPad))
            {
                // Discarding the cache forces LeesXml below; when that read fails the list stays
                // null, so callers receive null and the next call tries again.
                zoekboomGroepen = null;
            }

            if (zoekboomGroepen == null)
            {
                LeesXml(); // Is er wel iets om van te lezen ?
            }
            return zoekboomGroepen;
        }

        public string XMLPad
        {
            // Takes a folder and appends the file name; the cached tree is only replaced when the
            // new file is newer than the last read or the cache is empty.
            set { mXMLPad = Path.Combine(value, "Zoekboom.xml"); }
        }

        public bool WizardsTonen
        {
            set { mWizardsTonen = value; }
        }

        /*===========Private Helpers=============*/
        private void SchrijfXml()
        {
            // Opens the configured path and overwrites any existing file.
            XmlTextWriter writer = new XmlTextWriter(mXMLPad, System.Text.Encoding.UTF8);

            // Writes a declaration with standalone set to yes, then indents two spaces per level.
            writer.WriteStartDocument(true);
            writer.Formatting = Formatting.Indented;
            writer.Indentation = 2;
            writer.WriteStartElement("ZoekboomItems");

            // Each top-level item is written and, when it has subgroups, followed by its subtree.
            foreach (ZoekboomItem item in zoekboomGroepen)
            {
                if (item.Subgroepen == null || item.Subgroepen.Count == 0)
                {
                    maakXmlElement(item, writer);
                }
                else
                {
                    maakXmlElement(item, writer);

                    SchrijfXmlSub(item, writer);
                }
            }

            writer.WriteEndElement();
            writer.WriteEndDocument();

            writer.Close();
        }

        private void SchrijfXmlSub(ZoekboomItem ZBI, XmlTextWriter writer)
        {
            foreach (ZoekboomItem item in ZBI.Subgroepen)
            {
                maakXmlElement(item, writer, ZBI);

                // Depth-first, so each subtree is finished before the next sibling starts.
                SchrijfXmlSub(item, writer);
            }
        }

        private void maakXmlElement(ZoekboomItem ZBI, XmlTextWriter writer, ZoekboomItem Ouder = null)
        {
            writer.WriteStartElement("ZoekboomItem");
            writer.WriteAttributeString("naam", ZBI.Naam);
            writer.WriteAttributeString("plaat", ZBI.Plaatje);
            // Taken from the ZoekTerm getter, so a group stores its parent-prefixed name, and
            // every element gets a zoekterm attribute that LeesNode reads through its first
            // branch.
            writer.WriteAttributeString("zoekterm", ZBI.ZoekTerm);

            // Leaves are closed at once; an element with subgroups stays open so its children nest
            // inside it.
            if (ZBI.Subgroepen == null || ZBI.Subgroepen.Count == 0) writer.WriteEndElement();

            // When the item matches the parent's last subgroup by naam, plaat and zoekterm, one
            // more end element is written, closing whichever element is open at that point.
            if (Ouder != null && ZBI.Naam == Ouder.Subgroepen[Ouder.Subgroepen.Count - 1].Naam &&
               ZBI.Plaatje == Ouder.Subgroepen[Ouder.Subgroepen.Count - 1].Plaatje &&
               ZBI.ZoekTerm == Ouder.Subgroepen[Ouder.Subgroepen.Count - 1].ZoekTerm)
            {
                writer.WriteEndElement();
            }
        }

        private void LeesXml()
        {
            DorviNo.DhDbLog.LogTrace("BCBPLAAT_ZOEKBOOMSTRUCTUUR_LEESXML1", DorviNo.DhDbLogSeverity.Debug, "Start lezen.");
            // Stamped before reading, so a file edited during the read is picked up on a later
            // call.
            LaatstGelezen = File.GetLastWriteTime(mXMLPad);

            // lees de xml items in.
            XmlDocument CategorieenDoc = null;
            try
            {
                CategorieenDoc = DhDocument.DhBestandsSysteem.LeesXmlBestand(mXMLPad, true);
            }
            catch (Exception ex)
            {
                // Only a failure to load the document is caught here; exceptions from LeesNode
                // propagate to the caller of Zoekboom.
                DorviNo.DhDbLog.LogError("BCBPLAAT_ZOEKBOOMSTRUCTUUR_LEESXML2", DorviNo.DhDbLogSeverity.Normal, ex.Message.ToString());
                return;
            }


            zoekboomGroepen = new List<ZoekboomItem>();

            // Selects only the top-level ZoekboomItem elements; their descendants are read by
            // LeesXmlSub.
            foreach (XmlNode node in CategorieenDoc.DocumentElement.SelectNodes("/ZoekboomItems/ZoekboomItem"))
            {
                if (node.NodeType != XmlNodeType.Comment)
                {
                    ZoekboomItem newItem = LeesNode(node, null);
                    // A null item is a hidden wizard, and continue also skips its whole subtree.
                    if (newItem == null) continue;

                    zoekboomGroepen.Add(newItem);

                    LeesXmlSub(node, newItem);

                }
            }
            DorviNo.DhDbLog.LogTrace("BCBPLAAT_ZOEKBOOMSTRUCTUUR_LEESXML3", DorviNo.DhDbLogSeverity.Debug, "Einde lezen.");
        }

        private void LeesXmlSub(XmlNode node, ZoekboomItem ZBI)
        {
            // Every child node that is not a comment is treated as a subgroup element.
            foreach (XmlNode SubNode in node.ChildNodes)
            {
                if (SubNode.NodeType != XmlNodeType.Comment)
                {
                    ZoekboomItem newItem = LeesNode(SubNode, ZBI);
                    if (newItem == null) continue;

                    ZBI.Subgroepen.Add(newItem);

                    LeesXmlSub(SubNode, newItem);

                }
            }
        }

        private ZoekboomItem LeesNode(XmlNode Subnode, ZoekboomItem ouder)
        {
            var naam = "";
            var plaat = "";
            var zoekTerm = "";
            var wizard = "";
            var groep = false;

            try
            {
                // naam and plaat are required, and a missing one ends the whole read by throwing;
                // a literal backslash followed by n in the name becomes an HTML line break, e.g.
                // "binnen\ndeuren" becomes "Binnen<br />deuren".
                naam = CapitalizeFirstLetter(Subnode.Attributes["naam"].Value);
                naam = naam.Replace("\\n", "<br />");
            }
            catch (Exception)
            {
                var fout = "Inlezen van 'NAAM' onder " + ouder.Naam + " is niet gelukt. Term niet gevonden.";
                throw (new Exception("Inlezen Zoekboom XML problemen: " + fout));
            }

            try
            {
                plaat = Subnode.Attributes["plaat"].Value;
            }
            catch (Exception)
            {

                var fout = "Inlezen van 'PLAAT' onder " + ouder.Naam + " is niet gelukt. Term niet gevonden.";
                throw (new Exception("Inlezen Zoekboom XML problemen: " + fout));
            }
            try
            {
                // Attributes are tried in the order zoekterm, groep, wizard, and the first one
                // present wins; groep also marks the item as a link-through group, and with none
                // present the term stays empty.
                if (Subnode.Attributes["zoekterm"] != null)
                {
                    zoekTerm = Subnode.Attributes["zoekterm"].Value;
                }
                else if (Subnode.Attributes["groep"] != null)
                {
                    zoekTerm = Subnode.Attributes["groep"].Value;
                    groep = true;
                }
                else if (Subnode.Attributes["wizard"] != null)
                {
                    wizard = Subnode.Attributes["wizard"].Value;
                }
            }
            catch (Exception)
            {
                // The fallback retries the groep attribute once; if that fails too, the read is
                // aborted.
                try
                {
                    zoekTerm = Subnode.Attributes["groep"].Value;
                    groep = true;
                }
                catch (Exception)
                {
                    var fout = "Inlezen van 'ZOEKTERM' onder " + ouder.Naam + " is niet gelukt. Term niet gevonden.";
                    throw (new Exception("Inlezen Zoekboom XML problemen: " + fout));
                }
            }
            // Escapes '+' for use in a query string, e.g. "a+b" becomes "a%2Bb".
            zoekTerm = zoekTerm.Replace("+", "%2B");

            ZoekboomItem result = null;
            if (!string.IsNullOrEmpty(wizard))
            {
                // Wizard items exist only when WizardsTonen was set before this read; otherwise
                // the null result drops them.
                if (mWizardsTonen)
                {
                    result = new ZoekboomWizardItem(naam, plaat, wizard);
                }
                else
                {
                    return null;    // Negeer Wizards
                }
            }
            else
            {
                result = new ZoekboomItem(naam, plaat, zoekTerm);
            }
            // For wizard items this is false, because the wizard branch is only reached when no
            // groep attribute exists.
            result.DoorlinkGroep = groep;

            return result;
        }

        private string CapitalizeFirstLetter(string s)
        {
            if (string.IsNullOrEmpty(s))
                return s;
            if (s.Length == 1)
                return s.ToUpper();
            // Upper-cases only the first character using the current culture, e.g. "deuren"
            // becomes "Deuren"; null and empty are returned unchanged.
            return s.Remove(1).ToUpper() + s.Substring(1);
        }
    } // end class ZoekboomStructuur
} // end namespace
