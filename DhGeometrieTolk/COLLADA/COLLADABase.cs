using System;
using System.Xml;

namespace DhGeometrieTolk.COLLADA
{
    /// <summary>
    /// Base of the COLLADA elements that carry an id; checks the element name and keeps the node.
    /// </summary>
    public abstract class COLLADABase
    {
        private const string cAttrId = "id";

        protected readonly XmlNode mElement;

        internal abstract string ElementName { get; }

        /// <summary>
        /// Id; null when the id attribute is absent
        /// </summary>
        public string Id
        {
            get
            {
                XmlAttribute attr = mElement.Attributes[cAttrId];
                return attr == null ? null : attr.InnerText;
            }
        }

        internal COLLADABase(XmlNode ThisElement)
        {
            if (ThisElement.Name != ElementName)
            {
                throw new ArgumentException("Wrong node; supplied: \"" + ThisElement.Name + "\" while expecting: \"" + ElementName + "\".");
            }

            mElement = ThisElement;
        }
    }
}
