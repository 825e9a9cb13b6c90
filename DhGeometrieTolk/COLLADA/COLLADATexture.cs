/*
 * Wraps a texture element and copies its texture and texcoord attributes into fields at
 * construction. Any other element name is rejected first with ArgumentException. A missing
 * attribute gives null.
 */
using System;
using System.Diagnostics;
using System.Xml;

namespace DhGeometrieTolk.COLLADA
{
    /// <summary>
    /// COLLADA texture
    /// </summary>
    [DebuggerDisplay("COLLADATexture, Texture={Texture}, TexCoord={TexCoord}")]
    public sealed class COLLADATexture
    {
        internal const string cElementName = "texture";
        private const string cAttrTexture = "texture";
        private const string cAttrTexcoord = "texcoord";

        private readonly XmlNode mElement;
        private readonly string mTexture;
        private readonly string mTexCoord;

        /// <summary>
        /// Texture
        /// </summary>
        public string Texture => mTexture;

		/// <summary>
		/// TexCoord
		/// </summary>
		public string TexCoord => mTexCoord;

		internal COLLADATexture(XmlNode ThisElement)
        {
            if (ThisElement.Name != cElementName)
            {
                throw new ArgumentException("Wrong node; supplied: \"" + ThisElement.Name + "\" while expecting: \"" + cElementName + "\".");
            }

            mElement = ThisElement;

            //texture
            XmlNode attr = mElement.Attributes[cAttrTexture];
            // In COLLADA, the texture attribute names a sampler2D newparam of the effect, like the
            // entries listed by COLLADAProfileCommon.Sampler2DList.
            if (attr != null)
            {
                mTexture = attr.InnerText;
            }

            //texcoord
            attr = mElement.Attributes[cAttrTexcoord];
            // In COLLADA, texcoord is a symbol for a set of texture coordinates, which a material
            // instance binds to a mesh input.
            if (attr != null)
            {
                mTexCoord = attr.InnerText;
            }
        }
    }
}
