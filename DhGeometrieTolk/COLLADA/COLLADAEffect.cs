/*
 * Wraps an effect element and exposes its profile_COMMON children as COLLADAProfileCommon objects.
 * The id check and node storage come from COLLADABase. The list is built only on the first read of
 * ProfileCommonList, so errors in a profile surface then rather than when the effect is created.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Xml;

namespace DhGeometrieTolk.COLLADA
{
    /// <summary>
    /// COLLADA effect; only its profile_COMMON children are read
    /// </summary>
    [DebuggerDisplay("COLLADAEffect, Id={Id}")]
    public sealed class COLLADAEffect : COLLADABase
    {
        internal const string cElementName = "effect";

        private ReadOnlyCollection<COLLADAProfileCommon> mProfileCommonList;

        internal override string ElementName => cElementName;

        /// <summary>
        /// ProfileCommonList; empty when there is no profile_COMMON
        /// </summary>
        public ReadOnlyCollection<COLLADAProfileCommon> ProfileCommonList
        {
            get
            {
                // Built once and cached; later reads return the same read-only collection.
                if (mProfileCommonList == null)
                {
                    List<COLLADAProfileCommon> list = new List<COLLADAProfileCommon>();
                    XmlNodeList nodes = COLLADAReader.GetNodes(mElement, COLLADAProfileCommon.cElementName);
                    // When COLLADAReader.GetNodes returns null the list stays empty instead of
                    // failing.
                    if (nodes != null)
                    {
                        for (int x = 0; x < nodes.Count; x++)
                        {
                            list.Add(new COLLADAProfileCommon(nodes[x]));
                        }
                    }
                    mProfileCommonList = list.AsReadOnly();
                }
                return mProfileCommonList;
            }
        }

        internal COLLADAEffect(XmlNode ThisElement)
            : base(ThisElement)
        {
        }
    }
}
