using System.Xml;
using LorsaLin;
using DhDocument;

namespace DhGebouwModel.Modifications
{
    /// <summary>
    /// The history log on all model's modification, serving as a document
    /// </summary>
    public class BuildingModelModificationDocument : DhBasisDocument
    {
        public BuildingModelModificationDocument()
        {
        }

        public BuildingModelModificationDocument(BuildingModelModificationDocument Doc)
            : base(Doc)
        {
        }

        public override IDhBasisObject Copy()
        {
            // Copy relies on the base copy constructor for all state, since this class holds no
            // fields of its own.
            return new BuildingModelModificationDocument(this);
        }

        /// <summary>
        /// To store the state of this object in the Xml Node
        /// </summary>
        /// <param name="ParentNode">Node in which to store this objects state</param>
        public override void XmlOpslaan(XmlNode ParentNode)
        {
            XmlElement node1 = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
            DhXml.XmlWriteVersion(node1, mVersion);
            // The base document state is nested as the first child of the class element.
            base.XmlOpslaan(node1);
        }

        /// <summary>
        /// To read the state of this object from the Xml Node
        /// </summary>
        /// <param name="Node">Node from which to read</param>
        public override void XmlLezen(XmlNode Node)
        {
            XmlElement node1 = DhXml.XmlGetElement(Node);
            int version = DhXml.XmlReadVersion(node1, mVersion, mKlasseNaam);
            if (version >= 1)
            {
                // The base state is read only for version 1 and later, the counterpart of
                // XmlOpslaan.
                base.XmlLezen(node1.ChildNodes[0]);
            }
        }

        /// <summary>
        /// Versie waarin heet resultaat is opgeslagen in xml, moet overeenkomen met die in XmlSchrijf
        /// </summary>
        private const int mVersion = 1;

        /// <summary>
        /// Derived class name, requires registration for creation
        /// </summary>
        private const string mKlasseNaam = "DhGebouwModel.Modifications.BuildingModelModificationDocument";
    }
}
