/*
 * Keeps a list of grid nodes, each identified by a row and a column, and saves that list to XML
 * and restores it from XML. XmlWrite writes one version-stamped element that holds each node's own
 * XML. XmlRead expects that element as the first child of the parent it is given, and appends the
 * nodes it finds.
 */
using System.Collections.Generic;
using System.Linq;
using DhGeometrie;
using LorsaLin;
using System.Xml;

namespace TelroRix
{
    public class DhKozijnGridKnooppunten : DhKozijnList<DhKozijnGridKnooppunt>
    {

        private const string mKlasseNaam = "TelroRix.DhKozijnGridKnooppunten";
        private const int mKlasseVersie = 1;

        internal DhKozijnGridKnooppunten()
        {
        }
        internal DhKozijnGridKnooppunten(XmlNode parentNode)
        {
            XmlRead(parentNode);
        }

        private DhKozijnGridKnooppunten(DhKozijnGridKnooppunten bron)
        {
        }

        internal void Add(int rij, int kolom, DhGePunt punt)
        {
            DhKozijnGridKnooppunt knooppunt = new DhKozijnGridKnooppunt(rij, kolom);
            this.Add(knooppunt);
        }

        internal bool Contains(int rij, int kolom)
        {
                // Linear search over the list that returns true when any node has both the given
                // row and column. Add does not call this, so callers that need unique positions
                // must check first.
                return List().Find(c => c.Rij == rij && c.Kolom == kolom) != null;
        }

        #region Xml
        internal void XmlRead(XmlNode ParentNode)
        {
            // Reads only the first child of ParentNode, which is the element XmlWrite creates, and
            // keeps only children named like a node element; every other child is skipped. Nodes
            // are appended to whatever the list already holds and do not replace it.
            IEnumerable<XmlNode> list = ParentNode.FirstChild.ChildNodes.OfType<XmlNode>();
            foreach (XmlNode node in list.ToList())
            {
                if (node.Name == "TelroRix.DhKozijnGridKnooppunt")
                {
                    DhKozijnGridKnooppunt child = new DhKozijnGridKnooppunt(node);
                    Add(child);
                }
            }
        }
        internal void XmlWrite(XmlNode ParentNode)
        {
            // The element is named after mKlasseNaam, so XmlRead finds it as the first child of
            // the same parent, provided nothing was written before it.
            XmlElement node = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
            DhXml.XmlWriteVersion(node, mKlasseVersie);
            for (int teller = 0; teller < Count; teller++)
                this[teller].XmlWrite(node);
        }
        #endregion
    }
}
