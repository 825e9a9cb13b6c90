/*
 * Wraps a COLLADA image element and reads its image location once, at construction. The document
 * version decides where that location lives. For 1.5.0 files it comes from the ref inside
 * init_from, found through COLLADAReader.GetSingleNode. For other files it is the text of
 * init_from itself. The sid attribute is not stored and is looked up on the element each time it
 * is read.
 */
using System.Diagnostics;
using System.Xml;

namespace DhGeometrieTolk.COLLADA
{
    /// <summary>
    /// COLLADA image
    /// </summary>
    [DebuggerDisplay("COLLADAImage, Id={Id}, Url={Url}")]
    public sealed class COLLADAImage : COLLADABase
    {
        internal const string cElementName = "image";
        private const string cAttrSid = "sid";
        private const string cNodeInitFrom = "init_from";
        private const string cNodeRef = "ref";
        private const string cNodeHex = "hex";

        private readonly string mUrl;

        internal override string ElementName => cElementName;

        /// <summary>
        /// Sid
        /// </summary>
		public string Sid
		{
			get
			{
				// Null when the element has no sid attribute; because nothing is cached, a later
				// change to the XML shows up on the next read.
				XmlAttribute attr = mElement.Attributes[cAttrSid];
				if (attr == null)
					return null;
				else
					return attr.InnerText;
			}
		}

		/// <summary>
		/// Url
		/// </summary>
		public string Url => mUrl;

		internal COLLADAImage(XmlNode ThisElement)
            : base(ThisElement)
        {
            XmlNode child;
            if (COLLADAReader.IsVersion1_5_0(mElement.OwnerDocument))
            {
                child = COLLADAReader.GetSingleNode(mElement, cNodeInitFrom, cNodeRef);
            }
            else
            {
                child = mElement[cNodeInitFrom];
            }

            // With no matching child, Url stays null rather than becoming an empty string.
            if (child != null)
            {
                mUrl = child.InnerText;
            }
        }
    }
}
