/*
 * Indexes the geometry elements under a library_geometries node by id and looks them up by id or
 * "#id" url. The dictionary is built on the first read of GeometryDict and then kept. Lookups
 * strip the local reference prefix before TryGetValue, so an unknown id yields null.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml;

namespace DhGeometrieTolk.COLLADA
{
    /// <summary>
    /// COLLADA library_geometries
    /// </summary>
    [DebuggerDisplay("COLLADALibraryGeometries")]
    public sealed class COLLADALibraryGeometries : COLLADABase
    {
        internal const string cElementName = "library_geometries";

        private Dictionary<string, COLLADAGeometry> mGeometryDict;

        internal override string ElementName => cElementName;

        internal Dictionary<string, COLLADAGeometry> GeometryDict
        {
            get
            {
                // Read once and keyed by id; duplicate ids make Add throw ArgumentException.
                if (mGeometryDict == null)
                {
                    mGeometryDict = new Dictionary<string, COLLADAGeometry>();
                    // When GetNodes gives null, the dictionary stays empty and every lookup
                    // returns null.
                    XmlNodeList nodes = COLLADAReader.GetNodes(mElement, COLLADAGeometry.cElementName);
                    if (nodes != null)
                    {
                        for (int x = 0; x < nodes.Count; x++)
                        {
                            COLLADAGeometry geometry = new COLLADAGeometry(nodes[x]);
                            // A geometry without an id attribute has a null Id, which
                            // Dictionary.Add rejects with ArgumentNullException.
                            mGeometryDict.Add(geometry.Id, geometry);
                        }
                    }
                }

                return mGeometryDict;
            }
        }

        internal COLLADALibraryGeometries(XmlNode ThisElement)
            : base(ThisElement)
        {
        }

        /// <summary>
        /// Gets the geometry with the given Id or url ("#id"); null when there is none
        /// </summary>
        public COLLADAGeometry GetGeometry(string Id)
        {
            // A url such as "#g1" and a bare "g1" must reach the same key.
            Id = COLLADAReader.RemoveLocalReferencePrefix(Id);
            GeometryDict.TryGetValue(Id, out COLLADAGeometry ret);
            return ret;
        }
    }
}
