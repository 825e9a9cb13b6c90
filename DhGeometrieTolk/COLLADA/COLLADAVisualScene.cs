/*
 * Wraps a visual_scene element and lazily exposes its top-level node children as
 * COLLADAVisualSceneNode objects, which build their own subtrees the same way. The list is built
 * on the first read of VisualSceneNodeList and reused for every later read.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Xml;

namespace DhGeometrieTolk.COLLADA {
    [DebuggerDisplay( "COLLADAVisualScene, Id={Id}" )]
    public sealed class COLLADAVisualScene : COLLADABase {

        #region internal constants

        internal const string cElementName = "visual_scene";

        #endregion

        #region private fields

        private ReadOnlyCollection<COLLADAVisualSceneNode> mVisualSceneNodeList;

        #endregion

        #region internal properties

        internal override string ElementName {
            get { return cElementName; }
        }

        #endregion

        #region public properties

        public ReadOnlyCollection<COLLADAVisualSceneNode> VisualSceneNodeList {
            get {
                if ( mVisualSceneNodeList == null ) {
                    List<COLLADAVisualSceneNode> visualSceneNodeList = new List<COLLADAVisualSceneNode>();

                    // The "{0}" argument puts a literal placeholder back into the string, giving
                    // child::{0}node[descendant::{0}instance_geometry|descendant::{0}instance_node].
                    // COLLADAReader.SelectNodes then fills each placeholder with "dns:", bound to
                    // this element's namespace.
                    string xPath = string.Format(
                        "child::{0}{1}" +
                            "[descendant::{0}{2}|descendant::{0}{3}]",
                        "{0}",
                        "node",
                        "instance_geometry",
                        "instance_node"
                        );

                    // Only direct node children with an instance_geometry or instance_node
                    // somewhere beneath them are kept, so a node holding, say, only a camera is
                    // left out.
                    XmlNodeList visualSceneNodes = COLLADAReader.SelectNodes( mElement, xPath );
                    if ( visualSceneNodes != null ) {
                        for ( int k = 0; k < visualSceneNodes.Count; k++ ) {
                            COLLADAVisualSceneNode visualSceneNode = new COLLADAVisualSceneNode( visualSceneNodes[ k ] );
                            visualSceneNodeList.Add( visualSceneNode );
                        }
                    }

                    mVisualSceneNodeList = visualSceneNodeList.AsReadOnly();
                }

                return mVisualSceneNodeList;
            }
        }

        #endregion

        #region constructors

        internal COLLADAVisualScene( XmlNode ThisElement )
            : base( ThisElement ) { }

        #endregion

    }
}
