using System.Diagnostics;
using System.Xml;

namespace DhGeometrieTolk.COLLADA
{
    /// <summary>
    /// COLLADA geometry; only a mesh is read
    /// </summary>
    [DebuggerDisplay("COLLADAGeometry, Id={Id}")]
    public sealed class COLLADAGeometry : COLLADABase
    {
        internal const string cElementName = "geometry";

        private COLLADAMesh mMesh;

        internal override string ElementName => cElementName;

        /// <summary>
        /// Mesh; null when the geometry holds another kind (convex_mesh, spline, ...)
        /// </summary>
        public COLLADAMesh Mesh
        {
            get
            {
                if (mMesh == null)
                {
                    XmlNode meshNode = mElement[COLLADAMesh.cElementName];
                    if (meshNode != null)
                    {
                        mMesh = new COLLADAMesh(meshNode);
                    }
                }
                return mMesh;
            }
        }

        internal COLLADAGeometry(XmlNode ThisElement)
            : base(ThisElement)
        {
        }
    }
}
