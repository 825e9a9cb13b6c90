/*
 * Turns a source element into a COLLADASource only when its float_array and its technique_common
 * accessor fit together. Create checks each condition in turn and returns null at the first one
 * that fails. The private constructor stores the counts and accessor values Create parsed. The
 * float values themselves are parsed only when SourceArray is first read. By COLLADA's accessor
 * rules, the array holds AccessorCount items of AccessorStride values each, starting at
 * AccessorOffset.
 */
using System;
using System.Diagnostics;
using System.Xml;

namespace DhGeometrieTolk.COLLADA
{
    /// <summary>
    /// COLLADA source
    /// </summary>
    [DebuggerDisplay("COLLADASource, Id={Id}")]
    public sealed class COLLADASource : COLLADABase
    {
        internal const string cElementName = "source";
        private const string cNodeTechniqueCommon = "technique_common";
        private const string cNodeAccessor = "accessor";
        private const string cNodeParam = "param";
        private const string cAttrId = "id";
        private const string cAttrName = "name";
        private const string cAttrCount = "count";
        private const string cAttrSource = "source";
        private const string cAttrOffset = "offset";
        private const string cAttrStride = "stride";
        private const string cNodeFloatArray = "float_array";

        #region Fields

        private double[] mSourceArray;
        /// <summary>
        /// Copied from the float_array count attribute as Create parsed it, independent of how many
        /// values SourceArray later yields.
        /// </summary>
        private readonly uint mSourceArrayLength;
        private readonly uint mAccessorCount;
        private readonly uint mAccessorOffset;
        private readonly uint mAccessorStride = 1;

        #endregion

        #region Properties

        internal override string ElementName => cElementName;

        /// <summary>
        /// SourceArray; the raw flat data
        /// </summary>
        public double[] SourceArray
        {
            get
            {
                // Create has already required a float_array child, so fArray is found here. The
                // parsed array is kept for later reads unless the parse returns null.
                if (mSourceArray == null)
                {
                    //built-in COLLADA source array parser
                    XmlNode fArray = mElement[cNodeFloatArray];
                    mSourceArray = COLLADAFloatArray.Parse(fArray);
                }
                return mSourceArray;
            }
        }

        /// <summary>
        /// [technique_common]/source/float_array, count
        /// </summary>
        public uint SourceArrayLength => mSourceArrayLength;

        /// <summary>
        /// [technique_common]/accessor, count
        /// </summary>
        public uint AccessorCount => mAccessorCount;

        /// <summary>
        /// [technique_common]/accessor, offset; (optional)
        /// </summary>
        public uint AccessorOffset => mAccessorOffset;

        /// <summary>
        /// [technique_common]/accessor, stride; (optional)
        /// </summary>
        public uint AccessorStride => mAccessorStride;

        #endregion

        /// <summary>
        /// Private, so every instance has passed Create's checks. When a null offset is passed,
        /// AccessorOffset stays 0.
        /// </summary>
        private COLLADASource (XmlNode ThisElement, uint SourceArrayLength,
            uint AccessorCount, uint? AccessorOffset, uint? AccessorStride) : 
            base (ThisElement)
        {
            mSourceArrayLength = SourceArrayLength;
            mAccessorCount = AccessorCount;

            if (AccessorOffset.HasValue)
            {
                mAccessorOffset = AccessorOffset.Value;
            }

            if (AccessorStride.HasValue)
            {
                mAccessorStride = AccessorStride.Value;
            }
        }

        internal static COLLADASource Create(XmlNode Node)
        {
            if (Node.Name != cElementName)
            {
                throw new ArgumentException("Wrong node; supplied: \"" + Node.Name + "\" while expecting: \"" + cElementName + "\".");
            }

            // A source holding another array type, such as Name_array, has no float_array and is
            // rejected at this step.
            XmlNode fArray = Node[cNodeFloatArray];
            if (fArray == null)
            {
                return null;
            }

            XmlNode idNode = fArray.Attributes[cAttrId];
            if (idNode == null)
            {
                return null;
            }

            string nodeId = idNode.InnerText;
            // The ?. operator yields null for a missing count, and uint.TryParse returns false for
            // null, so a missing count and an unparsable count both end in null.
            String countStr = fArray.Attributes[cAttrCount]?.InnerText;

            if (!uint.TryParse (countStr, out uint faCount))
            {
                return null;
            }

            XmlNode tclNode = COLLADAReader.GetSingleNode(Node, cNodeTechniqueCommon, cNodeAccessor);
            if (tclNode == null)
            {
                return null;
            }

            XmlNode sourceNode = tclNode.Attributes[cAttrSource];
            if (sourceNode == null)
            {
                return null;
            }

            // The accessor must point at this source's own float_array: source "#pos-array" passes
            // for float_array id "pos-array". An accessor into another array is rejected.
            if (sourceNode.InnerText.TrimStart('#') != nodeId)
            {
                return null;
            }

            countStr = tclNode.Attributes[cAttrCount]?.InnerText;
            if (!uint.TryParse (countStr, out uint acCount))
            {
                return null;
            }

            // accessor/@offset
            XmlNode offsetNode = tclNode.Attributes[cAttrOffset];
            uint? offset = null;
            // An unparsable offset counts as absent and becomes 0 in the constructor.
            if (offsetNode != null && uint.TryParse(offsetNode.InnerText, out uint lOffset))
            {
                offset = lOffset;
            }

            // accessor/@stride
            XmlNode strideNode = tclNode.Attributes[cAttrStride];
            uint? stride = null;
            // An unparsable or missing stride stays null, and the parameter check below then
            // rejects the source.
            if (strideNode != null && uint.TryParse(strideNode.InnerText, out uint lStride))
            {
                stride = lStride;
            }

            // number of named params must equal the stride
            string path = "child::{0}" + cNodeParam + "[@" + cAttrName + "]";
            XmlNodeList nodes = COLLADAReader.SelectNodes(tclNode, path);
            // Only param elements that have a name attribute count. Example: stride 3 with X, Y
            // and Z named passes. Stride 3 with only X and Y named returns null. Because a null
            // stride always fails this check, every accepted source carries an explicit stride.
            if (nodes == null || !stride.HasValue || nodes.Count != stride.Value)
            {
                return null;
            }

            return new COLLADASource (Node, faCount, acCount, offset, stride);
        }
    }
}
