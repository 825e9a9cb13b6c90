using System;
using System.Diagnostics;
using System.Xml;

namespace DhGeometrieTolk.COLLADA
{
    /// <summary>
    /// COLLADA instance_node: a reference to a node in library_nodes
    /// </summary>
    [DebuggerDisplay("COLLADAInstanceNode, Url={Url}")]
    public sealed class COLLADAInstanceNode
    {
        internal const string cElementName = "instance_node";
        private const string cAttrUrl = "url";

        private readonly string mUrl;

        /// <summary>
        /// Url, as written (with the leading '#'); null when absent
        /// </summary>
        public string Url => mUrl;

        internal COLLADAInstanceNode(XmlNode ThisElement)
        {
            if (ThisElement.Name != cElementName)
            {
                throw new ArgumentException("Wrong node; supplied: \"" + ThisElement.Name + "\" while expecting: \"" + cElementName + "\".");
            }

            XmlAttribute attr = ThisElement.Attributes[cAttrUrl];
            if (attr != null)
            {
                mUrl = attr.InnerText;
            }
        }
    }
}
