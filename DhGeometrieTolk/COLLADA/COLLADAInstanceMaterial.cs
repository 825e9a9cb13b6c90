/*
 * Wraps an instance_material element. The constructor rejects any other element name with
 * ArgumentException, then copies the target and symbol attributes into fields once. Sid and Name,
 * by contrast, are looked up on the element at every access. Every missing attribute yields null.
 */
using System;
using System.Diagnostics;
using System.Xml;

namespace DhGeometrieTolk.COLLADA
{
    /// <summary>
    /// COLLADA instance_material
    /// </summary>
    [DebuggerDisplay("COLLADAInstanceMaterial, Symbol={Symbol}, Target={Target}")]
    public sealed class COLLADAInstanceMaterial
    {
        internal const string cElementName = "instance_material";
        private const string cAttrSid = "sid";
        private const string cAttrName = "name";
        private const string cAttrTarget = "target";
        private const string cAttrSymbol = "symbol";

        private readonly XmlNode mElement;
        private readonly string mTarget;
        private readonly string mSymbol;

        /// <summary>
        /// Sid (metadata)
        /// </summary>
        public string Sid
        {
            get
            {
                XmlAttribute attr = mElement.Attributes[cAttrSid];
                if (attr == null)
                    return null;
                else
                    return attr.InnerText;
            }
        }

        /// <summary>
        /// Name (metadata)
        /// </summary>
        public string Name
        {
            get
            {
                XmlAttribute attr = mElement.Attributes[cAttrName];
                if (attr == null)
                    return null;
                else
                    return attr.InnerText;
            }
        }
        /// <summary>
        /// Target
        /// </summary>
        public string Target => mTarget;

		/// <summary>
		/// Symbol
		/// </summary>
		public string Symbol => mSymbol;

		internal COLLADAInstanceMaterial(XmlNode ThisElement)
        {
            if (ThisElement.Name != cElementName)
            {
                throw new ArgumentException("Wrong node; supplied: \"" + ThisElement.Name + "\" while expecting: \"" + cElementName + "\".");
            }

            mElement = ThisElement;

            //target
            XmlAttribute attr = mElement.Attributes[cAttrTarget];
            // In COLLADA, target is a URI reference to a material, written like "#mat1", while
            // symbol is the local name a geometry uses for that material.
            if (attr != null)
            {
                mTarget = attr.InnerText;
            }

            //symbol
            attr = mElement.Attributes[cAttrSymbol];
            // By COLLADA binding rules, this symbol is what a triangles element names in its
            // material attribute (see COLLADATriangles.Material), so the pair links a triangle set
            // to a material.
            if (attr != null)
            {
                mSymbol = attr.InnerText;
            }
        }
    }
}
