/*
 * Wraps a material element and exposes its instance_effect child as a COLLADAInstanceEffect,
 * created the first time InstanceEffect is read.
 */
using System.Diagnostics;
using System.Xml;

namespace DhGeometrieTolk.COLLADA
{
    /// <summary>
    /// COLLADA material
    /// </summary>
    [DebuggerDisplay("COLLADAMaterial, Id={Id}")]
    public sealed class COLLADAMaterial : COLLADABase
    {
        internal const string cElementName = "material";
        private const string cNodeInstanceEffect = "instance_effect";

        private COLLADAInstanceEffect mInstanceEffect;

		internal override string ElementName => cElementName;

		/// <summary>
		/// InstanceEffect
		/// </summary>
		public COLLADAInstanceEffect InstanceEffect
        {
            get
            {
                // Only a found node is cached. When the material has no instance_effect, every
                // access searches again and returns null.
                if (mInstanceEffect == null)
                {
                    XmlNode instanceNode = mElement [cNodeInstanceEffect];
                    if (instanceNode != null)
                    {
						mInstanceEffect = new COLLADAInstanceEffect (instanceNode);
                    }
                }
                return mInstanceEffect;
            }
        }

        internal COLLADAMaterial(XmlNode ThisElement)
            : base(ThisElement)
        {
        }
    }
}
