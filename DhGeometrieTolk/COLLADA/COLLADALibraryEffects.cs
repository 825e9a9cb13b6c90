using System.Collections.Generic;
using System.Diagnostics;
using System.Xml;

namespace DhGeometrieTolk.COLLADA
{
    /// <summary>
    /// COLLADA library_effects
    /// </summary>
    [DebuggerDisplay("COLLADALibraryEffects")]
    public sealed class COLLADALibraryEffects : COLLADABase
    {
        internal const string cElementName = "library_effects";

        private Dictionary<string, COLLADAEffect> mEffectDict;

        internal override string ElementName => cElementName;

        internal Dictionary<string, COLLADAEffect> EffectDict
        {
            get
            {
                // Read once and keyed by id; duplicate ids make Add throw ArgumentException.
                if (mEffectDict == null)
                {
                    mEffectDict = new Dictionary<string, COLLADAEffect>();
                    XmlNodeList nodes = COLLADAReader.GetNodes(mElement, COLLADAEffect.cElementName);
                    if (nodes != null)
                    {
                        for (int x = 0; x < nodes.Count; x++)
                        {
                            COLLADAEffect effect = new COLLADAEffect(nodes[x]);
                            mEffectDict.Add(effect.Id, effect);
                        }
                    }
                }

                return mEffectDict;
            }
        }

        internal COLLADALibraryEffects(XmlNode ThisElement)
            : base(ThisElement)
        {
        }

        /// <summary>
        /// Gets the effect with the given Id or url ("#id"); null when there is none
        /// </summary>
        public COLLADAEffect GetEffect(string Id)
        {
            Id = COLLADAReader.RemoveLocalReferencePrefix(Id);
            EffectDict.TryGetValue(Id, out COLLADAEffect ret);
            return ret;
        }
    }
}
