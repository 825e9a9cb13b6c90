using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Xml;
using System.Xml.Schema;

using DhGeometrieTolk.Properties;

namespace DhGeometrieTolk.COLLADA {

    /// <summary>
    /// Reads a model interchange document whose root element has local name COLLADA; only versions
    /// 1.4.0, 1.4.1 and 1.5.0 are accepted, and every library is read once in the constructor.
    /// </summary>
    [DebuggerDisplay( "COLLADAReader, COLLADAVersion={Version}" )]
    public sealed class COLLADAReader {

        #region private static fields

        /// <summary>
        /// Built once by the static constructor and shared by all instances; 1.4.0 and 1.4.1
        /// documents both validate against this set.
        /// </summary>
        private static readonly XmlSchemaSet mCollada_1_4_1_SchemaSet = null;
        private static readonly XmlSchemaSet mCollada_1_5_SchemaSet = null;
        /// <summary>
        /// Process-wide default used by the Load overloads without a Validate argument; changing it
        /// affects every later load on every thread.
        /// </summary>
        private static bool mValidateAtLoading = true;

        #endregion

        #region private constants

        private const string cCollada_1_4_1_DefaultNamespace = "http://www.collada.org/2005/11/COLLADASchema";
        private const string cCollada_1_5_DefaultNamespace = "http://www.collada.org/2008/03/COLLADASchema";
        /// <summary>
        /// Prefix bound to the base node's namespace URI by the XPath helpers, because XPath 1.0
        /// cannot match default-namespace elements without a prefix.
        /// </summary>
        private const string cDefaultNamespacePrefix = "dns";

        #endregion

        #region private fields

        private readonly XmlDocument mDocument;
        private readonly Version mVersion;
        private readonly COLLADAAsset mAsset;
        private readonly COLLADALibraryEffects mLibraryEffects;
        private readonly COLLADALibraryGeometries mLibraryGeometries;
        private readonly COLLADALibraryImages mLibraryImages;
        private readonly COLLADALibraryMaterials mLibraryMaterials;
        private readonly COLLADALibraryNodes mLibraryNodes;
        private readonly COLLADALibraryVisualScenes mLibraryVisualScenes;
        private readonly COLLADAScene mScene;

        #endregion

        #region public static properties

        /// <summary>
        /// Gets/sets a value for enabling or disabling schema validation during sample loading.
        /// </summary>
        /// <returns>
        /// True, if the new sample should be validated at loading.
        /// </returns>
        public static bool ValidateAtLoading {
            get { return mValidateAtLoading; }
            set { mValidateAtLoading = value; }
        }

        /// <summary>
        /// Gets the file type description of the supported sample format.
        /// </summary>
        /// <returns>
        /// The file type description.
        /// </returns>
        public static string FileTypeDescription {
            get { return "COLLADA"; }
        }

        /// <summary>
        /// Gets the file type extension of the supported sample format.
        /// </summary>
        /// <returns>
        /// The file type extension.
        /// </returns>
        public static string FileTypeExtension {
            get { return ".dae"; }
        }

        #endregion

        #region public properties

        /// <summary>
        /// Gets the version of the sample object.
        /// </summary>
        /// <returns>
        /// The version. Should never be null.
        /// </returns>
        public Version Version {
            get { return mVersion; }
        }

        /// <summary>
        /// Gets the coordinate system and unit of measure to scale the measurements in the file. This element is required.
        /// </summary>
        /// <returns>
        /// The reference to the coordinate system and unit of measure. Can be null.
        /// </returns>
        public COLLADAAsset Asset {
            get { return mAsset; }
        }

        /// <summary>
        /// Gets the lumninance, color and reflectivity of the model.
        /// </summary>
        /// <returns>
        /// The reference to the effect library.
        /// </returns>
        public COLLADALibraryEffects LibraryEffects {
            get { return mLibraryEffects; }
        }

        /// <summary>
        /// Gets the container for the geometry information.
        /// </summary>
        /// <returns>
        /// The reference to the geometry library.
        /// </returns>
        public COLLADALibraryGeometries LibraryGeometries {
            get { return mLibraryGeometries; }
        }

        /// <summary>
        /// Gets the container for the image information.
        /// </summary>
        /// <returns>
        /// The reference to the image library.
        /// </returns>
        public COLLADALibraryImages LibraryImages {
            get { return mLibraryImages; }
        }

        /// <summary>
        /// Gets the container for instances of materials defined in the current namespace.
        /// </summary>
        /// <returns>
        /// The reference to the material library.
        /// </returns>
        public COLLADALibraryMaterials LibraryMaterials {
            get { return mLibraryMaterials; }
        }

        /// <summary>
        /// Gets the container for the node information.
        /// </summary>
        /// <returns>
        /// The reference to the node library.
        /// </returns>
        public COLLADALibraryNodes LibraryNodes {
            get { return mLibraryNodes; }
        }

        /// <summary>
        /// Gets the container for the visual scene information.
        /// </summary>
        /// <returns>
        /// The reference to the visual scene library.
        /// </returns>
        public COLLADALibraryVisualScenes LibraryVisualScenes {
            get { return mLibraryVisualScenes; }
        }

        /// <summary>
        /// Gets the information for a driver that defines a basic scenegraph instance. This element is required.
        /// </summary>
        /// <returns>
        /// The reference to the scene. Can be null.
        /// </returns>
        public COLLADAScene Scene {
            get { return mScene; }
        }

        #endregion

        #region constructors

        /// <summary>
        /// Instantiates a new sample object.
        /// </summary>
        /// <param name="Document">The document containing the sample.</param>
        /// <exception cref="System.Exception">
        /// The supplied document is not a supported file format; a basic validation has failed.
        /// </exception>
        private COLLADAReader( XmlDocument Document ) {
            // The version check runs even when schema validation was skipped, so an unknown
            // version is always rejected here.
            Version version = RetrieveVersion( Document );

            switch ( version.ToString() ) {
                case "1.4.0":
                case "1.4.1":
                case "1.5.0":
                    //Validation has succeeded so far.
                    //The rest of the validation will be done by the XmlDocument.
                    break;
                default:
                    throw new Exception( "Basic version validation has failed; number " + version.ToString() + " is not recognized." );
            }

            mDocument = Document;
            mVersion = version;

            // The indexer matches by qualified name, so a prefixed root child would be missed; a
            // missing element leaves its property null.
            XmlNode asset = mDocument.DocumentElement[ "asset" ];
            if ( asset != null )
                mAsset = new COLLADAAsset( asset );

            XmlNode libEffects = mDocument.DocumentElement[ "library_effects" ];
            if ( libEffects != null )
                mLibraryEffects = new COLLADALibraryEffects( libEffects );

            XmlNode libGeometries = mDocument.DocumentElement[ "library_geometries" ];
            if ( libGeometries != null )
                mLibraryGeometries = new COLLADALibraryGeometries( libGeometries );

            XmlNode libImages = mDocument.DocumentElement[ "library_images" ];
            if ( libImages != null )
                mLibraryImages = new COLLADALibraryImages( libImages );

            XmlNode libMaterials = mDocument.DocumentElement[ "library_materials" ];
            if ( libMaterials != null )
                mLibraryMaterials = new COLLADALibraryMaterials( libMaterials );

            XmlNode libNodes = mDocument.DocumentElement[ "library_nodes" ];
            if ( libNodes != null )
                mLibraryNodes = new COLLADALibraryNodes( libNodes );

            XmlNode libVisualScenes = mDocument.DocumentElement[ "library_visual_scenes" ];
            if ( libVisualScenes != null )
                mLibraryVisualScenes = new COLLADALibraryVisualScenes( libVisualScenes );

            XmlNode scene = mDocument.DocumentElement[ "scene" ];
            if ( scene != null )
                mScene = new COLLADAScene( scene );
        }

        /// <summary>
        /// Reads every bundled schema into memory; any syntax error throws from here, and a
        /// type-initializer failure makes each later use of this class fail.
        /// </summary>
        static COLLADAReader() {
            //For further analyses, review this link:
            //https://msdn.microsoft.com/en-us/library/29c0k97s.aspx

            //Retrieve the XSD:s that make up the supported schema validation:

            //https://www.w3.org/2001/03/xml.xsd
            XmlSchema xmlwXsd;
            // XmlResolver is never consulted for these; each dependency is attached in memory
            // through Includes, so no schema is fetched from the network.
            using ( StringReader reader = new StringReader( Resources.xml_xsd ) ) xmlwXsd =
                XmlSchema.Read( reader, ( sender, e ) => { throw new Exception( "The xsd-file \"xml\" contains a syntax error.", e.Exception ); } );

            //http://www.w3.org/Math/XMLSchema/mathml2/mathml2.xsd
            XmlSchema mathml2;
            using ( StringReader reader = new StringReader( Resources.mathml2_xsd ) ) mathml2 =
                XmlSchema.Read( reader, ( sender, e ) => { throw new Exception( "The xsd-file \"mathml2\" contains a syntax error.", e.Exception ); } );

            // The MathML pieces are includes because they share the mathml2 target namespace; they
            // must be attached before the sets are compiled.
            IncludeSchema( Resources.common__math_xsd, "common/math", mathml2 );

            XmlSchema commonAttribs = IncludeSchema( Resources.common__common_attribs_xsd, "common/common-attribs", mathml2 );
            // xlink has its own namespace, so it is attached to the common attributes schema as an
            // import rather than an include.
            ImportSchema( Resources.common__xlink_href_xsd, "http://www.w3.org/1999/xlink", "common/xlink-href", commonAttribs );

            IncludeSchema( Resources.presentation__common_types_xsd, "presentation/common-types", mathml2 );
            IncludeSchema( Resources.presentation__common_attribs_xsd, "presentation/common-attribs", mathml2 );
            IncludeSchema( Resources.presentation__characters_xsd, "presentation/characters", mathml2 );
            IncludeSchema( Resources.presentation__tokens_xsd, "presentation/tokens", mathml2 );
            IncludeSchema( Resources.presentation__scripts_xsd, "presentation/scripts", mathml2 );
            IncludeSchema( Resources.presentation__space_xsd, "presentation/space", mathml2 );
            IncludeSchema( Resources.presentation__layout_xsd, "presentation/layout", mathml2 );
            IncludeSchema( Resources.presentation__table_xsd, "presentation/table", mathml2 );
            IncludeSchema( Resources.presentation__style_xsd, "presentation/style", mathml2 );
            IncludeSchema( Resources.presentation__error_xsd, "presentation/error", mathml2 );
            IncludeSchema( Resources.presentation__action_xsd, "presentation/action", mathml2 );

            IncludeSchema( Resources.content__common_attrib_xsd, "content/common-attrib", mathml2 );
            IncludeSchema( Resources.content__tokens_xsd, "content/tokens", mathml2 );
            IncludeSchema( Resources.content__arith_xsd, "content/arith", mathml2 );
            IncludeSchema( Resources.content__functions_xsd, "content/functions", mathml2 );
            IncludeSchema( Resources.content__logic_xsd, "content/logic.xsd", mathml2 );
            IncludeSchema( Resources.content__constructs_xsd, "content/constructs", mathml2 );
            IncludeSchema( Resources.content__constants_xsd, "content/constants", mathml2 );
            IncludeSchema( Resources.content__elementary_functions_xsd, "content/elementary-functions", mathml2 );
            IncludeSchema( Resources.content__relations_xsd, "content/relations", mathml2 );
            IncludeSchema( Resources.content__semantics_xsd, "content/semantics", mathml2 );
            IncludeSchema( Resources.content__sets_xsd, "content/sets", mathml2 );
            IncludeSchema( Resources.content__linear_algebra_xsd, "content/linear-algebra", mathml2 );
            IncludeSchema( Resources.content__calculus_xsd, "content/calculus", mathml2 );
            IncludeSchema( Resources.content__vector_calculus_xsd, "content/vector-calculus", mathml2 );
            IncludeSchema( Resources.content__statistics_xsd, "content/statistics", mathml2 );

            //http://www.collada.org/2005/11/COLLADASchema/collada_schema_1_4_1.xsd
            XmlSchema collada141;
            using ( StringReader reader = new StringReader( Resources.collada_schema_1_4_1_xsd ) ) collada141 =
                XmlSchema.Read( reader, ( sender, e ) => { throw new Exception( "The xsd-file \"collada_schema_1_4_1\" contains a syntax error.", e.Exception ); } );

            // The 1.4.1 schema only imports the xml namespace schema; MathML is imported only by
            // the 1.5 schema.
            XmlSchemaImport import = new XmlSchemaImport();
            import.Namespace = xmlwXsd.TargetNamespace;
            import.Schema = xmlwXsd;
            collada141.Includes.Add( import );

            mCollada_1_4_1_SchemaSet = new XmlSchemaSet();
            mCollada_1_4_1_SchemaSet.Add( collada141 );
            // Compile resolves all includes and imports now, so broken references surface at type
            // initialization rather than on first validation.
            mCollada_1_4_1_SchemaSet.Compile();

            //http://www.collada.org/2008/03/COLLADASchema/collada_schema_1_5.xsd
            XmlSchema collada15;
            using ( StringReader reader = new StringReader( Resources.collada_schema_1_5_xsd ) ) collada15 =
                XmlSchema.Read( reader, ( sender, e ) => { throw new Exception( "The xsd-file \"collada_schema_1_5\" contains a syntax error.", e.Exception ); } );

            import = new XmlSchemaImport();
            import.Namespace = xmlwXsd.TargetNamespace;
            import.Schema = xmlwXsd;
            collada15.Includes.Add( import );

            import = new XmlSchemaImport();
            import.Namespace = mathml2.TargetNamespace;
            import.Schema = mathml2;
            collada15.Includes.Add( import );

            mCollada_1_5_SchemaSet = new XmlSchemaSet();
            mCollada_1_5_SchemaSet.Add( collada15 );
            mCollada_1_5_SchemaSet.Compile();
        }

        #endregion

        #region public static methods

        /// <summary>
        /// Loads a sample from supplied filename and then validates it if enabled.
        /// </summary>
        /// <param name="Filename">The sample filename.</param>
        /// <returns>
        /// The sample.
        /// </returns>
        /// <exception cref="System.Exception">
        /// The sample contains invalid data.
        /// </exception>
        public static COLLADAReader Load( string Filename ) {
            return Load( Filename, ValidateAtLoading );
        }

        /// <summary>
        /// Loads a sample from supplied filename and also validates it if requested.
        /// </summary>
        /// <param name="Filename">The sample filename.</param>
        /// <param name="Validate">True, if the sample should be validated after loading.</param>
        /// <returns>
        /// The sample.
        /// </returns>
        /// <exception cref="System.Exception">
        /// The sample contains invalid data.
        /// </exception>
        public static COLLADAReader Load( string Filename, bool Validate ) {
            try {
                XmlDocument document = new XmlDocument();
                // A null resolver keeps external entities and DTDs from being fetched while the
                // document loads.
                document.XmlResolver = null;
                document.Load( Filename );

                if ( Validate )
                    COLLADAReader.Validate( document );

                // Every failure, validation or version, is wrapped in one generic Exception; the
                // cause is only in InnerException.
                return new COLLADAReader( document );
            }
            catch ( Exception e ) {
                throw new Exception( "The COLLADA file could not be loaded.", e );
            }
        }

        /// <summary>
        /// Loads a sample from input stream and then validates it if enabled.
        /// </summary>
        /// <param name="InStream">The sample strem.</param>
        /// <returns>
        /// The sample.
        /// </returns>
        /// <exception cref="System.Exception">
        /// The sample contains invalid data.
        /// </exception>
        public static COLLADAReader Load( Stream InStream ) {
            return Load( InStream, ValidateAtLoading );
        }

        /// <summary>
        /// Loads a sample from input stream and also validates it if requested.
        /// </summary>
        /// <param name="InStream">The sample strem.</param>
        /// <param name="Validate">True, if the sample should be validated after loading.</param>
        /// <returns>
        /// The sample.
        /// </returns>
        /// <exception cref="System.Exception">
        /// The sample contains invalid data.
        /// </exception>
        public static COLLADAReader Load( Stream InStream, bool Validate ) {
            try {
                XmlDocument document = new XmlDocument();
                document.XmlResolver = null;
                document.Load( InStream );

                if ( Validate )
                    COLLADAReader.Validate( document );

                return new COLLADAReader( document );
            }
            catch ( Exception e ) {
                throw new Exception( "The COLLADA file could not be loaded.", e );
            }
        }

        /// <summary>
        /// Loads a sample from a text reader and then validates it if enabled.
        /// </summary>
        /// <param name="TxtReader">The sample text reader.</param>
        /// <returns>
        /// The sample.
        /// </returns>
        /// <exception cref="System.Exception">
        /// The sample contains invalid data.
        /// </exception>
        public static COLLADAReader Load( TextReader TxtReader ) {
            return Load( TxtReader, ValidateAtLoading );
        }

        /// <summary>
        /// Loads a sample from a text reader and also validates it if requested.
        /// </summary>
        /// <param name="TxtReader">The sample text reader.</param>
        /// <param name="Validate">True, if the sample should be validated after loading.</param>
        /// <returns>
        /// The sample.
        /// </returns>
        /// <exception cref="System.Exception">
        /// The sample contains invalid data.
        /// </exception>
        public static COLLADAReader Load( TextReader TxtReader, bool Validate ) {
            try {
                XmlDocument document = new XmlDocument();
                document.XmlResolver = null;
                document.Load( TxtReader );

                if ( Validate )
                    COLLADAReader.Validate( document );

                return new COLLADAReader( document );
            }
            catch ( Exception e ) {
                throw new Exception( "The COLLADA file could not be loaded.", e );
            }
        }

        /// <summary>
        /// Validates an XML document into a sample.
        /// </summary>
        /// <param name="Document">The document containing the sample.</param>
        /// <returns>
        /// The sample.
        /// </returns>
        /// <exception cref="System.Exception">
        /// The supplied document is not a supported file format; a basic validation has failed.
        /// </exception>
        public static COLLADAReader Load( XmlDocument Document ) {
            return Load( Document, ValidateAtLoading );
        }

        /// <summary>
        /// Loads a sample from a document validates it if enabled.
        /// </summary>
        /// <param name="Document">The document containing the sample.</param>
        /// <param name="Validate">True, if the sample should be validated after loading.</param>
        /// <returns>
        /// The sample.
        /// </returns>
        /// <exception cref="System.Exception">
        /// The sample contains invalid data.
        /// </exception>
        public static COLLADAReader Load( XmlDocument Document, bool Validate ) {
            try {
                if ( Document == null )
                    throw new ArgumentNullException( "No document was supplied." );

                // Validate assigns Schemas and adds schema information to the document, so a clone
                // is used to leave the caller's document untouched.
                Document = Document.Clone() as XmlDocument;

                if ( Validate )
                    COLLADAReader.Validate( Document );

                return new COLLADAReader( Document );
            }
            catch ( Exception e ) {
                throw new Exception( "The COLLADA file could not be loaded.", e );
            }
        }

        #endregion

        #region private static methods

        /// <summary>
        /// Picks the schema set from the version attribute and then validates; the first warning or
        /// error aborts, as the handler rethrows.
        /// </summary>
        private static Version Validate( XmlDocument Document ) {
            Version version = RetrieveVersion( Document );

            switch ( version.ToString() ) {
                case "1.4.0":
                case "1.4.1":
                    // Assigning Schemas replaces any set already on the document.
                    Document.Schemas = mCollada_1_4_1_SchemaSet;
                    break;
                case "1.5.0":
                    Document.Schemas = mCollada_1_5_SchemaSet;
                    break;
                default:
                    throw new Exception( "Basic version validation has failed; number " + version.ToString() + " is not recognized." );
            }

            try {
                //Generate schema information based on supplied version attribute.
                //Then see if the supplied document conforms with the presumed schema.
                Document.Validate( ( sender, e ) => { throw e.Exception; } );
            }
            catch ( Exception e ) {
                throw new Exception( "Document schema validation has failed.", e );
            }

            return version;
        }

        private static Version RetrieveVersion( XmlDocument Document ) {
            // local-name() ignores the namespace so the version can be read before the matching
            // schema is known.
            string xpathDefinition = "/*[local-name()='COLLADA']/@version";

            XmlNode versionAttribute = Document.SelectSingleNode( xpathDefinition );
            if ( versionAttribute == null )
                throw new Exception( "Version retrieval has failed; attribute not found." );

            try {
                // Version.Parse needs two to four numeric parts; "1" or text fails and is rethrown
                // without the inner exception.
                return Version.Parse( versionAttribute.InnerText );
            }
            catch ( Exception e ) {
                throw new Exception( "Version retrieval has failed; " + e.Message );
            }
        }

        internal static bool IsVersion1_5_0( XmlNode Node ) {
            try {
                // For a non-document node the owning document supplies the version; a node without
                // one ends in the catch and yields false.
                Version v = RetrieveVersion( Node is XmlDocument ? Node as XmlDocument : Node.OwnerDocument );
                //Revision is intentionally -1 because four-part numbers are invalid and unsupported document versions.
                return v.Minor == 5 && v.Major == 1 && v.Build == 0 && v.Revision == -1;
            }
            catch {
                return false;
            }
        }

        internal static bool IsVersion1_4_x( XmlNode Node ) {
            try {
                Version v = RetrieveVersion( Node is XmlDocument ? Node as XmlDocument : Node.OwnerDocument );
                //Version is 1.4.0 or 1.4.1.
                //Revision is intentionally -1 because four-part numbers are invalid and unsupported document versions.
                return v.Minor == 4 && v.Major == 1 && ( v.Build == 0 || v.Build == 1 ) && v.Revision == -1;
            }
            catch {
                return false;
            }
        }

        /// <summary>
        /// The resource is read into its own schema object and attached as an include of
        /// Destination, so it must share Destination's target namespace.
        /// </summary>
        private static XmlSchema IncludeSchema( string SchemaResource, string SchemaName, XmlSchema Destination ) {
            XmlSchema xSchema;
            using ( StringReader reader = new StringReader( SchemaResource ) ) xSchema =
                XmlSchema.Read( reader, ( sender, e ) => { throw new Exception( "The xsd-file \"" + SchemaName + "\" contains a syntax error.", e.Exception ); } );

            XmlSchemaInclude xInclude = new XmlSchemaInclude();
            xInclude.Schema = xSchema;
            Destination.Includes.Add( xInclude );

            return xSchema;
        }

        /// <summary>
        /// Like IncludeSchema, but attached as an import under SchemaNamespace, for schemas in
        /// another namespace.
        /// </summary>
        private static XmlSchema ImportSchema( string SchemaResource, string SchemaNamespace, string SchemaName, XmlSchema Destination ) {
            XmlSchema xSchema;
            using ( StringReader reader = new StringReader( SchemaResource ) ) xSchema =
                XmlSchema.Read( reader, ( sender, e ) => { throw new Exception( "The xsd-file \"" + SchemaName + "\" contains a syntax error.", e.Exception ); } );

            XmlSchemaImport xImport = new XmlSchemaImport();
            xImport.Namespace = SchemaNamespace;
            xImport.Schema = xSchema;
            Destination.Includes.Add( xImport );

            return xSchema;
        }

        #endregion

        #region internal static methods

        internal static XmlNode GetSingleNode( XmlNode Base, string ChildName ) {
            // Matches by qualified name, unlike the other helpers, which match in the base node's
            // namespace.
            return Base[ ChildName ];
        }

        internal static XmlNode GetSingleNode( XmlNode Base, string ChildName, string GrandchildName ) {
            string xPath = string.Format(
                "child::{0}:{1}/{0}:{2}",
                cDefaultNamespacePrefix,
                ChildName,
                GrandchildName
                );

            // The prefix is bound to Base's own namespace, so children in any other namespace are
            // never found.
            XmlNamespaceManager manager = new XmlNamespaceManager( Base.OwnerDocument.NameTable );
            manager.AddNamespace( cDefaultNamespacePrefix, Base.NamespaceURI );

            return Base.SelectSingleNode( xPath, manager );
        }

        /// <summary>
        /// Builds a union such as "child::dns:a | child::dns:b"; SelectSingleNode returns the first
        /// match in document order, not in list order. An empty list leaves xPath null.
        /// </summary>
        internal static XmlNode GetSingleNode( XmlNode Base, List<string> ChildNames ) {
            string xPath = null;
            foreach ( string item in ChildNames ) {
                if ( xPath != null )
                    xPath += " | ";

                xPath = string.Format(
                    "{0}child::{1}:{2}",
                    xPath,
                    cDefaultNamespacePrefix,
                    item
                    );
            }

            XmlNamespaceManager manager = new XmlNamespaceManager( Base.OwnerDocument.NameTable );
            manager.AddNamespace( cDefaultNamespacePrefix, Base.NamespaceURI );

            return Base.SelectSingleNode( xPath, manager );
        }

        internal static XmlNodeList GetNodes( XmlNode Base, string ChildName ) {
            string xPath = string.Format(
                "child::{0}:{1}",
                cDefaultNamespacePrefix,
                ChildName
                );

            XmlNamespaceManager manager = new XmlNamespaceManager( Base.OwnerDocument.NameTable );
            manager.AddNamespace( cDefaultNamespacePrefix, Base.NamespaceURI );

            XmlNodeList children = Base.SelectNodes( xPath, manager );
            // An empty match gives null rather than an empty list, so callers must null-check.
            if ( children.Count <= 0 )
                return null;

            return children;
        }

        internal static XmlNode GetAttribute( XmlNode Base, string ChildName, string AttributeName ) {
            string xPath = string.Format(
                "child::{0}:{1}/@{2}",
                cDefaultNamespacePrefix,
                ChildName,
                AttributeName
                );

            XmlNamespaceManager manager = new XmlNamespaceManager( Base.OwnerDocument.NameTable );
            manager.AddNamespace( cDefaultNamespacePrefix, Base.NamespaceURI );

            return Base.SelectSingleNode( xPath, manager );
        }

        internal static XmlNode SelectSingleNode( XmlNode Base, string XPath ) {
            // The XPath uses {0} as the prefix placeholder, e.g. "child::{0}node" becomes
            // "child::dns:node"; literal braces must be doubled.
            string normalizedXPath = string.Format( XPath, cDefaultNamespacePrefix + ":" );

            XmlNamespaceManager manager = new XmlNamespaceManager( Base.OwnerDocument.NameTable );
            manager.AddNamespace( cDefaultNamespacePrefix, Base.NamespaceURI );

            return Base.SelectSingleNode( normalizedXPath, manager );
        }

        internal static XmlNodeList SelectNodes( XmlNode Base, string XPath ) {
            string normalizedXPath = string.Format( XPath, cDefaultNamespacePrefix + ":" );

            XmlNamespaceManager manager = new XmlNamespaceManager( Base.OwnerDocument.NameTable );
            manager.AddNamespace( cDefaultNamespacePrefix, Base.NamespaceURI );

            return Base.SelectNodes( normalizedXPath, manager );
        }

        internal static string RemoveLocalReferencePrefix( string Url ) {
            if ( string.IsNullOrWhiteSpace( Url ) )
                return Url;

            // Strips every leading '#', so "#scene" and "##scene" both give "scene".
            return Url.TrimStart( '#' );
        }

        #endregion

    }
}
