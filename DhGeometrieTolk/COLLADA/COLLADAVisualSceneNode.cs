/*
 * Wraps one node element of a visual scene and reads several views of it lazily, each on first
 * access and then cached: its geometry and node instances, its transformation elements, the
 * composed transformation matrix and its child nodes. Transformation depends on
 * TransformationList. VisualSceneNodeList creates further COLLADAVisualSceneNode objects, so a
 * scene tree is only built as far as callers walk it. Every list is a read-only wrapper over a
 * list filled once.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Xml;

namespace DhGeometrieTolk.COLLADA {
    [DebuggerDisplay( "COLLADAVisualSceneNode" )]
    public sealed class COLLADAVisualSceneNode : COLLADABase {

        #region internal constants

        internal const string cElementName = "node";

        #endregion

        #region private fields

        private ReadOnlyCollection<COLLADAInstanceGeometry> mInstanceGeometryList;
        private ReadOnlyCollection<COLLADAInstanceNode> mInstanceNodeList;
        private ReadOnlyCollection<ICOLLADATransformation> mTransformationList;
        private COLLADAMatrix mTransformation;
        private ReadOnlyCollection<COLLADAVisualSceneNode> mVisualSceneNodeList;

        #endregion

        #region internal properties

        internal override string ElementName {
            get { return cElementName; }
        }

        #endregion

        #region public properties

        public ReadOnlyCollection<COLLADAInstanceGeometry> InstanceGeometryList {
            get {
                if ( mInstanceGeometryList == null ) {
                    List<COLLADAInstanceGeometry> instanceGeometryList = new List<COLLADAInstanceGeometry>();

                    // Only direct instance_geometry children are read; instances inside nested
                    // nodes belong to those child nodes. When there are none, GetNodes returns
                    // null and the list stays empty.
                    XmlNodeList instanceGeometries = COLLADAReader.GetNodes( mElement, "instance_geometry" );
                    if ( instanceGeometries != null ) {
                        for ( int k = 0; k < instanceGeometries.Count; k++ ) {
                            COLLADAInstanceGeometry instanceGeometry = new COLLADAInstanceGeometry( instanceGeometries[ k ] );
                            instanceGeometryList.Add( instanceGeometry );
                        }
                    }

                    mInstanceGeometryList = instanceGeometryList.AsReadOnly();
                }

                return mInstanceGeometryList;
            }
        }

        public ReadOnlyCollection<COLLADAInstanceNode> InstanceNodeList {
            get {
                if ( mInstanceNodeList == null ) {
                    List<COLLADAInstanceNode> instanceNodeList = new List<COLLADAInstanceNode>();

                    // Same pattern as InstanceGeometryList, for direct instance_node children.
                    XmlNodeList instanceNodes = COLLADAReader.GetNodes( mElement, "instance_node" );
                    if ( instanceNodes != null ) {
                        for ( int k = 0; k < instanceNodes.Count; k++ ) {
                            COLLADAInstanceNode instanceNode = new COLLADAInstanceNode( instanceNodes[ k ] );
                            instanceNodeList.Add( instanceNode );
                        }
                    }

                    mInstanceNodeList = instanceNodeList.AsReadOnly();
                }

                return mInstanceNodeList;
            }
        }

        public ReadOnlyCollection<ICOLLADATransformation> TransformationList {
            get {
                if ( mTransformationList == null ) {
                    List<ICOLLADATransformation> transformationList = new List<ICOLLADATransformation>();

                    // ChildNodes keeps document order, which is the order the transformations are
                    // composed in below. Text, comment and other element nodes also appear here
                    // and are skipped by the switch.
                    XmlNodeList xmlNodeList = mElement.ChildNodes;
                    if ( xmlNodeList != null ) {
                        for ( int k = 0; k < xmlNodeList.Count; k++ ) {
                            XmlNode xmlNode = xmlNodeList[ k ];
                            ICOLLADATransformation transformation;

                            // Name is compared with any prefix included, so only unprefixed scale,
                            // translate, rotate and matrix elements count.
                            switch ( xmlNode.Name ) {
                                case "scale":
                                    transformation = new COLLADAScale( xmlNode );
                                    break;
                                case "translate":
                                    transformation = new COLLADATranslate( xmlNode );
                                    break;
                                case "rotate":
                                    transformation = new COLLADARotate( xmlNode );
                                    break;
                                case "matrix":
                                    transformation = new COLLADAMatrix( xmlNode );
                                    break;
                                default:
                                    // Inside the switch, continue moves on to the next child node
                                    // without adding anything.
                                    continue;
                            }

                            transformationList.Add( transformation );
                        }
                    }

                    mTransformationList = transformationList.AsReadOnly();
                }

                return mTransformationList;
            }
        }

        public COLLADAMatrix Transformation {
            get {
                // The composed matrix is cached, so later reads return the same COLLADAMatrix
                // instance.
                if ( mTransformation == null ) {
                    ReadOnlyCollection<ICOLLADATransformation> transformationList = TransformationList;

                    // A node with no transformation elements gets a matrix from COLLADAMatrix's
                    // parameterless constructor.
                    if ( transformationList.Count == 0 )
                        mTransformation = new COLLADAMatrix();
                    else {
                        COLLADAMatrix transformation = transformationList[ 0 ].ToMatrix();

                        // Matrices are multiplied left to right in document order. For translate,
                        // rotate, scale the result is translate.Multiply(rotate).Multiply(scale);
                        // a single element gives its own ToMatrix result unchanged.
                        for ( int k = 1; k < transformationList.Count; k++ )
                            transformation = transformation.Multiply( transformationList[ k ].ToMatrix() );

                        mTransformation = transformation;
                    }
                }

                return mTransformation;
            }
        }

        public ReadOnlyCollection<COLLADAVisualSceneNode> VisualSceneNodeList {
            get {
                if ( mVisualSceneNodeList == null ) {
                    List<COLLADAVisualSceneNode> visualSceneNodeList = new List<COLLADAVisualSceneNode>();

                    // Builds the same filter as COLLADAVisualScene, with cElementName as the
                    // element. After SelectNodes it reads
                    // child::dns:node[descendant::dns:instance_geometry|descendant::dns:instance_node],
                    // so child nodes with no geometry or node instance beneath them are dropped.
                    string xPath = string.Format(
                        "child::{0}{1}" +
                            "[descendant::{0}{2}|descendant::{0}{3}]",
                        "{0}",
                        cElementName, //Node
                        "instance_geometry",
                        "instance_node"
                        );

                    XmlNodeList visualSceneNodes = COLLADAReader.SelectNodes( mElement, xPath );
                    if ( visualSceneNodes != null ) {
                        for ( int k = 0; k < visualSceneNodes.Count; k++ ) {
                            // Each child is wrapped without reading its contents; its own lists
                            // are built only when first read.
                            COLLADAVisualSceneNode visualSceneNode = new COLLADAVisualSceneNode( visualSceneNodes[ k ] );
                            visualSceneNodeList.Add( visualSceneNode );
                        }
                    }

                    mVisualSceneNodeList = visualSceneNodeList.AsReadOnly();
                }

                return mVisualSceneNodeList;
            }
        }

        public bool HasNodes {
            // Reading HasNodes builds and caches VisualSceneNodeList if that has not happened yet.
            // It counts only the children that pass the instance filter.
            get { return VisualSceneNodeList.Count > 0; }
        }

        #endregion

        #region constructors

        internal COLLADAVisualSceneNode( XmlNode ThisElement )
            : base( ThisElement ) { }

        #endregion

    }
}
