/*
 * Wraps a scene element and, in the constructor only, copies the url attribute of its
 * instance_visual_scene child into a string, which GetVisualScene can resolve after stripping the
 * leading '#'.
 */
using System;
using System.Diagnostics;
using System.Xml;

namespace DhGeometrieTolk.COLLADA {

    [DebuggerDisplay( "COLLADAScene, InstanceVisualSceneUrl={InstanceVisualSceneUrl}" )]
    public sealed class COLLADAScene {

        #region internal constants

        internal const string cElementName = "scene";

        #endregion

        #region private constants

        private const string cNodeInstanceVisualScene = "instance_visual_scene";

        private const string cAttrUrl = "url";

        #endregion

        #region private fields

        private readonly XmlNode mElement;
        private readonly string mInstanceVisualSceneUrl;

        #endregion

        #region public properties

        public string InstanceVisualSceneUrl {
            get { return mInstanceVisualSceneUrl; }
        }

        #endregion

        #region constructors

        internal COLLADAScene( XmlNode ThisElement ) {
            // Name includes any namespace prefix, so only an element written exactly as scene
            // passes; anything else throws ArgumentException.
            if ( ThisElement.Name != cElementName )
                throw new ArgumentException( "Wrong node; supplied: \"" + ThisElement.Name + "\" while expecting: \"" + cElementName + "\"." );

            mElement = ThisElement;
            XmlNode instanceVisualScene = mElement[ cNodeInstanceVisualScene ];

            // Without an instance_visual_scene child the url stays null. With one, its url
            // attribute must exist, or reading InnerText throws NullReferenceException.
            if ( instanceVisualScene != null ) {
                XmlNode urlAttribute = instanceVisualScene.Attributes[ cAttrUrl ];
                mInstanceVisualSceneUrl = urlAttribute.InnerText;
            }
        }

        #endregion

    }
}
