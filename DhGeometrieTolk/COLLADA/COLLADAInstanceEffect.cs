using System;
using System.Diagnostics;
using System.Xml;

namespace DhGeometrieTolk.COLLADA
{
    /// <summary>
    /// COLLADA instance_effect: a reference to a effect in library_effects
    /// </summary>
    [DebuggerDisplay("COLLADAInstanceEffect, Url={Url}")]
    public sealed class COLLADAInstanceEffect
    {
        internal const string cElementName = "instance_effect";
        private const string cAttrUrl = "url";

        private readonly string mUrl;

        /// <summary>
        /// Url, as written (with the leading '#'); null when absent
        /// </summary>
        public string Url => mUrl;

        internal COLLADAInstanceEffect(XmlNode ThisElement)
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
