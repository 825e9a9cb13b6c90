/*
 * Wraps a profile_COMMON element. The technique child and the sampler2D list are built in the
 * constructor, the asset child on first access of Asset, and the id attribute is read on every
 * access. Any other element name is rejected with ArgumentException before anything is read.
 */
using System;
using System.Diagnostics;
using System.Xml;

namespace DhGeometrieTolk.COLLADA
{
    /// <summary>
    /// COLLADA profile_COMMON
    /// </summary>
    [DebuggerDisplay("COLLADAProfileCommon")]
    public sealed class COLLADAProfileCommon
    {
        internal const string cElementName = "profile_COMMON";
        private const string cAttrId = "id";
        private const string cNodeAsset = "asset";
        private const string cNodeTechnique = "technique";

        private readonly XmlNode mElement;
        /// <summary>
        /// A separate flag is needed because a missing asset leaves mAsset null, and a null check
        /// alone would search for the node on every access.
        /// </summary>
        private bool mIsAssetLoaded;
        private COLLADAAsset mAsset;
        private readonly System.Collections.ObjectModel.ReadOnlyCollection<COLLADASampler2D> mSampler2DList;
        private readonly COLLADATechnique mTechnique;
        
        /// <summary>
        /// Id (required)
        /// </summary>
        public string Id
        {
            get
            {
                XmlAttribute attr = mElement.Attributes[cAttrId];
                if (attr == null)
                    return null;
                else
                    return attr.InnerText;
            }
        }

        /// <summary>
        /// profile_COMMON/asset (optional)
        /// </summary>
        public COLLADAAsset Asset
        {
            get
            {
                if (!mIsAssetLoaded)
                {
                    XmlNode assetNode = mElement [cNodeAsset];
                    if (assetNode != null)
                    {
                        mAsset = new COLLADAAsset (assetNode);
                    }
                    // Set even when no asset node exists, so a null result is cached too.
                    mIsAssetLoaded = true;
                }
                return mAsset;
            }
        }

        /// <summary>
        /// profile_COMMON/newparam[sampler2D]
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyCollection<COLLADASampler2D> Sampler2DList => mSampler2DList;

		/// <summary>
		/// profile_COMMON/technique
		/// </summary>
		public COLLADATechnique Technique => mTechnique;

		internal COLLADAProfileCommon(XmlNode ThisElement)
        {
            if (ThisElement.Name != cElementName)
            {
                throw new ArgumentException("Wrong node; supplied: \"" + ThisElement.Name + "\" while expecting: \"" + cElementName + "\".");
            }

            mElement = ThisElement;

            //technique
            XmlNode tNode = ThisElement[cNodeTechnique];
            // Without a technique child, Technique stays null.
            if (tNode != null)
            {
                mTechnique = new COLLADATechnique(tNode);
            }

            //sampler2D
            mSampler2DList = COLLADASampler2D.Retrieve (mElement);
        }
    }
}
