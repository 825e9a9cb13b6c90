using System.Collections.Generic;
using System.Diagnostics;
using System.Xml;

namespace DhGeometrieTolk.COLLADA
{
    /// <summary>
    /// COLLADA library_nodes: nodes that instance_node elements refer to
    /// </summary>
    [DebuggerDisplay("COLLADALibraryNodes")]
    public sealed class COLLADALibraryNodes : COLLADABase
    {
        internal const string cElementName = "library_nodes";

        private Dictionary<string, COLLADAVisualSceneNode> mVisualSceneNodeDict;

        internal override string ElementName => cElementName;

        internal Dictionary<string, COLLADAVisualSceneNode> VisualSceneNodeDict
        {
            get
            {
                // Read once and keyed by id; a node without id cannot be referred to and is left
                // out, duplicate ids make Add throw ArgumentException.
                if (mVisualSceneNodeDict == null)
                {
                    mVisualSceneNodeDict = new Dictionary<string, COLLADAVisualSceneNode>();
                    XmlNodeList nodes = COLLADAReader.GetNodes(mElement, COLLADAVisualSceneNode.cElementName);
                    if (nodes != null)
                    {
                        for (int x = 0; x < nodes.Count; x++)
                        {
                            COLLADAVisualSceneNode node = new COLLADAVisualSceneNode(nodes[x]);
                            if (node.Id != null)
                            {
                                mVisualSceneNodeDict.Add(node.Id, node);
                            }
                        }
                    }
                }

                return mVisualSceneNodeDict;
            }
        }

        internal COLLADALibraryNodes(XmlNode ThisElement)
            : base(ThisElement)
        {
        }

        /// <summary>
        /// Gets the node with the given Id or url ("#id"); null when there is none
        /// </summary>
        public COLLADAVisualSceneNode GetVisualSceneNode(string Id)
        {
            Id = COLLADAReader.RemoveLocalReferencePrefix(Id);
            if (Id == null)
            {
                return null;
            }
            VisualSceneNodeDict.TryGetValue(Id, out COLLADAVisualSceneNode ret);
            return ret;
        }
    }
}
