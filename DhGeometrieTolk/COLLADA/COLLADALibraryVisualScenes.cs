/*
 * Indexes the visual_scene children of a library_visual_scenes element by Id and resolves scene
 * references against that index. The index is built once, on the first read of VisualSceneDict,
 * from the namespace-qualified children that COLLADAReader.GetNodes finds. VisualSceneList and
 * GetVisualScene both read through it.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Xml;

namespace DhGeometrieTolk.COLLADA {
    [DebuggerDisplay( "COLLADALibraryVisualScenes" )]
    public sealed class COLLADALibraryVisualScenes : COLLADABase {

        #region internal constants

        internal const string cElementName = "library_visual_scenes";

        #endregion

        #region private fields

        private Dictionary<string, COLLADAVisualScene> mVisualSceneDict;

        #endregion

        #region internal properties

        internal override string ElementName {
            get { return cElementName; }
        }

        #endregion

        #region public properties

        public ReadOnlyCollection<COLLADAVisualScene> VisualSceneList {
            get { return new List<COLLADAVisualScene>( VisualSceneDict.Values ).AsReadOnly(); }
        }

        internal Dictionary<string, COLLADAVisualScene> VisualSceneDict {
            get {
                if ( mVisualSceneDict == null ) {
                    mVisualSceneDict = new Dictionary<string, COLLADAVisualScene>();

                    // GetNodes returns null rather than an empty list when nothing matches, so a
                    // library without visual_scene children yields an empty dictionary.
                    XmlNodeList visualScenes = COLLADAReader.GetNodes( mElement, "visual_scene" );
                    if ( visualScenes != null ) {
                        for ( int k = 0; k < visualScenes.Count; k++ ) {
                            COLLADAVisualScene visualScene = new COLLADAVisualScene( visualScenes[ k ] );
                            // Dictionary.Add throws on a repeated key, so two visual scenes with
                            // the same Id make this property throw.
                            mVisualSceneDict.Add( visualScene.Id, visualScene );
                        }
                    }
                }

                return mVisualSceneDict;
            }
        }

        #endregion

        #region constructors

        internal COLLADALibraryVisualScenes( XmlNode ThisElement )
            : base( ThisElement ) { }

        #endregion

        #region public methods

        public COLLADAVisualScene GetVisualScene( string Id ) {
            // A reference such as "#Scene" becomes "Scene"; TrimStart drops every leading '#', not
            // just one.
            Id = COLLADAReader.RemoveLocalReferencePrefix( Id );

            COLLADAVisualScene visualScene;
            // An unknown Id leaves visualScene null, and null is returned. A null Id reaches
            // TryGetValue unchanged and makes it throw ArgumentNullException.
            VisualSceneDict.TryGetValue( Id, out visualScene );

            return visualScene;
        }

        #endregion

    }
}
