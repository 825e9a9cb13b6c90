using System.Collections.Generic;
using System.Text;
using System.Xml;
using LorsaLin;
using DhObject;

namespace DhGebouwModel.Modifications
{
    /// <summary>
    /// Ordered list of applied modifications, which BuildingModelModifier replays to rebuild a
    /// modified model.
    /// </summary>
    public class BuildingModelModificationHistory: DhBasisObject
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public BuildingModelModificationHistory()
        {
            mHistory = new List<BuildingModelModification>();
        }

        /// <summary>
        /// The live list is returned, and BuildingModelModifier appends to it directly.
        /// </summary>
        public List<BuildingModelModification> History
        { 
            get { return mHistory; }
        }

        /// <summary>
        /// Write the state of the object to the Xml Node
        /// <param name="ParentNode">The parent node, it must exist, no contol</param>
        /// </summary>
        public override void XmlWrite(XmlNode ParentNode)
        {
            XmlElement node1 = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
            DhXml.XmlWriteVersion(node1, mVersion);
            base.XmlWrite(node1);
            // Entries are written in list order, so replay order survives a save and load.
            XmlElement Root = DhXml.XmlCreateElement(node1, "History");
            for (int i = 0; i < mHistory.Count; i++)
            {
                mHistory[i].XmlWrite(Root);
            }
        }

        /// <summary>
        /// read the state of this class from the Xml Node
        /// </summary>
        /// <param name="Node">the node from which to read, it must exist, no cntrol</param>
        public override void XmlRead(XmlNode Node)
        {
            XmlElement node1 = DhXml.XmlGetElement(Node);
            int version = DhXml.XmlReadVersion(node1, mVersion, mKlasseNaam);
            if (version >= 1)
            {
                // The base state is the first child and History the second, which matches the
                // write order.
                base.XmlRead(node1.ChildNodes[0]);
                mHistory.Clear();
                XmlNode lijst = DhXml.XmlGetElement(node1, 1, "History", mKlasseNaam);
                for (int i = 0; i < lijst.ChildNodes.Count; i++)
                {
                    XmlNode node2 = lijst.ChildNodes[i];
                    // Each entry is created by its registered class name; an unregistered type
                    // makes the cast yield null and the next line throw.
                    BuildingModelModification bmm = DhRegistratie.Maak(DhXml.XmlGetClassName(node2)) as BuildingModelModification;
                    bmm.XmlRead(node2);
                    mHistory.Add(bmm);
                }
            }
        }

        /// <summary>
        /// Exports the history as a string
        /// </summary>
        /// <returns></returns>
        public string GenerateLog()
        {
            StringBuilder sb = new StringBuilder();
            foreach (BuildingModelModification mod in mHistory)
            {
                sb.Append(mod.LogEntry);
                sb.Append("\n");
            }
            return sb.ToString();
        }

        /// <summary>
        /// The variables associated with history, stored in a vector
        /// </summary>
        private List<BuildingModelModification> mHistory;

        /// <summary>
        /// Versie waarin heet resultaat is opgeslagen in xml, moet overeenkomen met die in XmlSchrijf
        /// </summary>
        private const int mVersion = 1;

        /// <summary>
        /// Derived class name, requires registration for creation
        /// </summary>
        private const string mKlasseNaam = "DhGebouwModel.Modifications.BuildingModelModificationHistory";
    }
}
