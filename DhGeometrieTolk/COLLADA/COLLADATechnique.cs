/*
 * Wraps one COLLADA technique element and turns its shading model into typed values. The
 * constructor reads the sid once and passes the node that COLLADAReader.GetSingleNode returns for
 * the blinn, constant, lambert and phong names to COLLADATechniqueValues.Create, which picks the
 * matching nested subclass. The base constructor of that class then parses each channel into
 * color, texture or float fields. Id is read from the element on every access, while Asset is
 * parsed on first access and cached.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Xml;

namespace DhGeometrieTolk.COLLADA
{
    [DebuggerDisplay("COLLADATechnique")]
    public sealed class COLLADATechnique
    {
        internal const string cElementName = "technique";


        private const string cAttrId = "id";
        private const string cAttrSid = "sid";


        /// <summary>
        /// Kept after construction because Id and Asset both read the element later.
        /// </summary>
        private readonly XmlNode mElement;
        private readonly string mSid;
        /// <summary>
        /// Set once the asset lookup has run, so a technique without an asset child is not searched
        /// again and Asset keeps returning null.
        /// </summary>
        private bool mIsAssetLoaded;
        private COLLADAAsset mAsset;
        private readonly COLLADATechniqueValues mTechniqueValues;


        /// <summary>
        /// Looked up on every access instead of cached; null when the element carries no id
        /// attribute.
        /// </summary>
        public string Id
        {
            get
            {
                XmlAttribute Attribute = mElement.Attributes[cAttrId];
                return Attribute == null 
                    ? null
                    : Attribute.InnerText;
            }
        }


        public string Sid
        {
            get { return mSid; }
        }


        public COLLADAAsset Asset
        {
            get
            {
                if (!mIsAssetLoaded)
                {
                    // The indexer takes the first child element named asset; if there is none,
                    // mAsset stays null.
                    XmlNode AssetNode = mElement["asset"];
                    if (AssetNode != null)
                        mAsset = new COLLADAAsset(AssetNode);
                    mIsAssetLoaded = true;
                }
                return mAsset;
            }
        }


        public COLLADATechniqueValues TechniqueValues
        {
            get { return mTechniqueValues; }
        }


        /// <summary>
        /// Throws ArgumentException when the element is not named technique; a missing sid
        /// attribute leaves Sid null.
        /// </summary>
        internal COLLADATechnique(XmlNode ThisElement)
        {
            // Validate the supplied node
            if (ThisElement.Name != cElementName)
                throw new ArgumentException("Wrong node; supplied: \"" + ThisElement.Name + "\" while expecting: \"" + cElementName + "\".");

            // Initialize private fields
            mElement = ThisElement;

            // Retrieve the "sid" attribute's value
            XmlAttribute SidAttribute = mElement.Attributes[cAttrSid];
            if (SidAttribute != null)
                mSid = SidAttribute.InnerText;

            // Retrieve the technique values
            {
                // The names come from the subclasses' own constants, so this lookup and Create
                // agree on which elements count as shading models.
                List<string> Node = new List<string>() {COLLADABlinn.cElementName, COLLADAConstant.cElementName, COLLADALambert.cElementName, COLLADAPhong.cElementName};
                XmlNode ValuesNode = COLLADAReader.GetSingleNode(mElement, Node);
                // Without any of the four shading children, TechniqueValues stays null.
                if (ValuesNode != null)
                    this.mTechniqueValues = COLLADATechniqueValues.Create(ValuesNode);
            }
        }

        #region TechniqueValues

        /// <summary>
        /// Base of the four shading models; it alone holds and parses the channel values, and the
        /// subclasses add only a name check. Each color and texture pair holds at most one value,
        /// and anything absent from the element stays null.
        /// </summary>
        public abstract class COLLADATechniqueValues
        {
            private const string cNodeEmission = "emission";
            private const string cNodeAmbient = "ambient";
            private const string cNodeDiffuse = "diffuse";
            private const string cNodeSpecular = "specular";
            private const string cNodeShininess = "shininess";
            private const string cNodeReflective = "reflective";
            private const string cNodeReflectivity = "reflectivity";
            private const string cNodeTransparent = "transparent";
            private const string cNodeTransparency = "transparency";
            private const string cNodeIndexOfRefraction = "index_of_refraction";


            /// <summary>
            /// Nullable so that a channel missing from the element can be told apart from one set
            /// to black or zero.
            /// </summary>
            private readonly Color? mEmissionColor;
            private readonly COLLADATexture mEmissionTexture;

            private readonly Color? mAmbientColor;
            private readonly COLLADATexture mAmbientTexture;

            private readonly Color? mDiffuseColor;
            private readonly COLLADATexture mDiffuseTexture;

            private readonly Color? mSpecularColor;
            private readonly COLLADATexture mSpecularTexture;
            private readonly double? mShininess;

            private readonly Color? mReflectiveColor;
            private readonly COLLADATexture mReflectiveTexture;
            private readonly double? mReflectivity;

            private readonly Color? mTransparentColor;
            private readonly COLLADATexture mTransparentTexture;
            private readonly double? mTransparency;

            private readonly double? mIndexOfRefraction;


            public Color? EmissionColor
            {
                get { return mEmissionColor; }
            }


            public COLLADATexture EmissionTexture
            {
                get { return mEmissionTexture; }
            }


            public Color? AmbientColor
            {
                get { return mAmbientColor; }
            }


            public COLLADATexture AmbientTexture
            {
                get { return mAmbientTexture; }
            }


            public Color? DiffuseColor
            {
                get { return mDiffuseColor; }
            }


            public COLLADATexture DiffuseTexture
            {
                get { return mDiffuseTexture; }
            }


            public Color? SpecularColor
            {
                get { return mSpecularColor; }
            }


            public COLLADATexture SpecularTexture
            {
                get { return mSpecularTexture; }
            }


            public double? Shininess
            {
                get { return mShininess; }
            }


            public Color? ReflectiveColor
            {
                get { return mReflectiveColor; }
            }


            public COLLADATexture ReflectiveTexture
            {
                get { return mReflectiveTexture; }
            }


            public double? Reflectivity
            {
                get { return mReflectivity; }
            }


            public Color? TransparentColor
            {
                get { return mTransparentColor; }
            }


            public COLLADATexture TransparentTexture
            {
                get { return mTransparentTexture; }
            }


            public double? Transparency
            {
                get { return mTransparency; }
            }


            public double? IndexOfRefraction
            {
                get { return mIndexOfRefraction; }
            }


            /// <summary>
            /// Runs before the derived constructor's name check, so the channels are parsed from
            /// whatever element is passed. For each color and texture channel the color is tried
            /// first, and the texture only when no color child exists, so a diffuse element holding
            /// both a color and a texture child sets only DiffuseColor.
            /// </summary>
            protected COLLADATechniqueValues(XmlNode ThisElement)
            {
                if (!TryGetChildValue(ThisElement, cNodeEmission, ref mEmissionColor))
                    TryGetChildValue(ThisElement, cNodeEmission, ref mEmissionTexture);

                if (!TryGetChildValue(ThisElement, cNodeAmbient, ref mAmbientColor))
                    TryGetChildValue(ThisElement, cNodeAmbient, ref mAmbientTexture);

                if (!TryGetChildValue(ThisElement, cNodeDiffuse, ref mDiffuseColor))
                    TryGetChildValue(ThisElement, cNodeDiffuse, ref mDiffuseTexture);

                if (!TryGetChildValue(ThisElement, cNodeSpecular, ref mSpecularColor))
                    TryGetChildValue(ThisElement, cNodeSpecular, ref mSpecularTexture);
                // Shininess, reflectivity, transparency and index_of_refraction are read only from
                // a float child; any other child form leaves them null.
                TryGetChildValue(ThisElement, cNodeShininess, ref mShininess);

                if (!TryGetChildValue(ThisElement, cNodeReflective, ref mReflectiveColor))
                    TryGetChildValue(ThisElement, cNodeReflective, ref mReflectiveTexture);
                TryGetChildValue(ThisElement, cNodeReflectivity, ref mReflectivity);

                if (!TryGetChildValue(ThisElement, cNodeTransparent, ref mTransparentColor))
                    TryGetChildValue(ThisElement, cNodeTransparent, ref mTransparentTexture);
                TryGetChildValue(ThisElement, cNodeTransparency, ref mTransparency);

                TryGetChildValue(ThisElement, cNodeIndexOfRefraction, ref mIndexOfRefraction);
            }


            #region TryGetChildValue

            /// <summary>
            /// Returns true only when both the named child and its color element exist, and leaves
            /// Destination untouched otherwise; the indexer matches the first child element by
            /// name, so later duplicates are ignored.
            /// </summary>
            private bool TryGetChildValue(XmlNode ParentNode, string ChildName, ref Color? Destination) 
            {
                XmlNode ChildNode = ParentNode[ChildName];
                if (ChildNode != null)
                {
                    XmlNode ColorNode = ChildNode["color"];
                    if (ColorNode != null)
                    {
                        Destination = COLLADAColor.Parse(ColorNode);
                        return true;
                    }
                }
                return false;
            }


            /// <summary>
            /// Follows the color overload's pattern, but reads the child's float element through
            /// COLLADAFloat.Parse.
            /// </summary>
            private bool TryGetChildValue(XmlNode ParentNode, string ChildName, ref double? Destination)
            {
                XmlNode ChildNode = ParentNode[ChildName];
                if (ChildNode != null)
                {
                    XmlNode FloatNode = ChildNode["float"];
                    if (FloatNode != null)
                    {
                        Destination = COLLADAFloat.Parse(FloatNode);
                        return true;
                    }
                }
                return false;
            }


            /// <summary>
            /// Follows the same pattern, wrapping the child's texture element in a new
            /// COLLADATexture.
            /// </summary>
            private bool TryGetChildValue(XmlNode ParentNode, string ChildName, ref COLLADATexture Destination)
            {
                XmlNode ChildNode = ParentNode[ChildName];
                if (ChildNode != null)
                {
                    XmlNode TextureNode = ChildNode["texture"];
                    if (TextureNode != null)
                    {
                        Destination = new COLLADATexture(TextureNode);
                        return true;
                    }
                }
                return false;
            }
            #endregion
            /// <summary>
            /// Tests blinn, constant, lambert and phong in that order and throws ArgumentException
            /// for any other element name.
            /// </summary>
            internal static COLLADATechniqueValues Create(XmlNode Node)
            {
                if (Node.Name == COLLADABlinn.cElementName)
                    return new COLLADABlinn(Node);
                if (Node.Name == COLLADAConstant.cElementName)
                    return new COLLADAConstant(Node);
                if (Node.Name == COLLADALambert.cElementName)
                    return new COLLADALambert(Node);
                if (Node.Name == COLLADAPhong.cElementName)
                    return new COLLADAPhong(Node);
                throw new ArgumentException($"Wrong node; supplied: \"{Node.Name}\" while expecting one of : \"{COLLADABlinn.cElementName}\", \"{COLLADAConstant.cElementName}\", \"{COLLADALambert.cElementName}\" or \"{COLLADAPhong.cElementName}\".");
            }
        }


        [DebuggerDisplay("COLLADABlinn")]
        public class COLLADABlinn : COLLADATechniqueValues
        {
            internal const string cElementName = "blinn";


            /// <summary>
            /// The base constructor has already parsed every channel when this name check runs, so
            /// a mismatched element throws only after parsing.
            /// </summary>
            internal COLLADABlinn(XmlNode ThisElement) : base(ThisElement)
            {
                // Validate the supplied node
                if (ThisElement.Name != cElementName)
                    throw new ArgumentException("Wrong node; supplied: \"" + ThisElement.Name + "\" while expecting: \"" + cElementName + "\".");
            }
        }


        [DebuggerDisplay("COLLADAConstant")]
        public class COLLADAConstant : COLLADATechniqueValues
        {
            internal const string cElementName = "constant";


            /// <summary>
            /// As in COLLADABlinn, parsing happens in the base constructor before this check.
            /// </summary>
            internal COLLADAConstant(XmlNode ThisElement) : base(ThisElement)
            {
                // Validate the supplied node
                if (ThisElement.Name != cElementName)
                    throw new ArgumentException("Wrong node; supplied: \"" + ThisElement.Name + "\" while expecting: \"" + cElementName + "\".");
            }
        }


        [DebuggerDisplay("COLLADALambert")]
        public class COLLADALambert : COLLADATechniqueValues
        {
            internal const string cElementName = "lambert";


            /// <summary>
            /// As in COLLADABlinn, parsing happens in the base constructor before this check.
            /// </summary>
            internal COLLADALambert(XmlNode ThisElement) : base(ThisElement)
            {
                // Validate the supplied node
                if (ThisElement.Name != cElementName)
                    throw new ArgumentException("Wrong node; supplied: \"" + ThisElement.Name + "\" while expecting: \"" + cElementName + "\".");
            }
        }


        [DebuggerDisplay("COLLADAPhong")]
        public class COLLADAPhong : COLLADATechniqueValues
        {
            internal const string cElementName = "phong";


            /// <summary>
            /// As in COLLADABlinn, parsing happens in the base constructor before this check.
            /// </summary>
            internal COLLADAPhong(XmlNode ThisElement) : base(ThisElement)
            {
                // Validate the supplied node
                if (ThisElement.Name != cElementName)
                    throw new ArgumentException("Wrong node; supplied: \"" + ThisElement.Name + "\" while expecting: \"" + cElementName + "\".");
            }
        }
        #endregion
    }
}
