/*
 * Reads a COLLADA mesh element into sources and triangle sets on demand, keeping only the XmlNode
 * until a property is read. PerformLazyLoad builds all sources through COLLADASource.Create into
 * both a list and an Id dictionary. TrianglesList builds the triangle sets on first read. Each
 * COLLADATriangles reads its attributes and inputs when constructed, replacing a VERTEX input with
 * the inputs of the vertices element it references. Its index vector p is parsed by COLLADAP only
 * when PArray is read. A caller resolves each input's Source with GetSource and uses its Offset to
 * pick values out of PArray.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Xml;

namespace DhGeometrieTolk.COLLADA
{
    /// <summary>
    /// COLLADA mesh
    /// </summary>
    [DebuggerDisplay("COLLADAMesh")]
    public sealed class COLLADAMesh
    {
        internal const string cElementName = "mesh";
        /// <summary>
        /// Used both to match the vertices element in the triangles XPath and to name a source in
        /// the error thrown by PerformLazyLoad.
        /// </summary>
        private const string cAttrId = "id";

        #region Child Classes

        #region COLLADAInput

        /// <summary>
        /// COLLADA input
        /// </summary>
        [DebuggerDisplay("COLLADAInput, Semantic={Semantic}, Source={Source}, Offset={Offset}")]
        public class COLLADAInput
        {
            internal const string cElementName = "input";
            private const string cAttrOffset = "offset";
            private const string cAttrSemantic = "semantic";
            private const string cAttrSource = "source";
            private const string cAttrSet = "set";

            private readonly XmlNode mElement;
            /// <summary>
            /// Not readonly because COLLADATriangles overwrites it through the internal setter when
            /// it copies a VERTEX input's offset onto the inputs that replace it.
            /// </summary>
            private uint mOffset;
            private readonly InputSemanticOption mSemantic;
            private readonly string mSource;
            private readonly uint? mSet;

            /// <summary>
            /// Offset
            /// </summary>
            public uint Offset
            {
                get => mOffset;
                internal set => mOffset = value;
            }

            /// <summary>
            /// Semantic
            /// </summary>
            public InputSemanticOption Semantic => mSemantic;

            /// <summary>
            /// Source
            /// </summary>
            public string Source => mSource;

            /// <summary>
            /// Set
            /// </summary>
            public uint? Set => mSet;

            internal COLLADAInput(XmlNode ThisElement)
            {
                if (ThisElement.Name != cElementName)
                {
                    throw new ArgumentException("Wrong node; supplied: \"" + ThisElement.Name + "\" while expecting: \"" + cElementName + "\".");
                }

                mElement = ThisElement;

                //offset
                XmlNode attr = mElement.Attributes[cAttrOffset];
                if (attr != null)
                {
                    uint.TryParse(attr.InnerText, out mOffset);
                }

                //semantic
                attr = mElement.Attributes[cAttrSemantic];
                // Enum.TryParse here is case-sensitive and also accepts numeric text such as "16".
                // When it finds no match, the field stays at its default 0, which is VERTEX.
                if (attr != null)
                {
                    Enum.TryParse(attr.InnerText, out mSemantic);
                }

                // source
                attr = mElement.Attributes[cAttrSource];
                if (attr != null)
                {
                    mSource = attr.InnerText;
                }

                //set
                attr = mElement.Attributes[cAttrSet];
                // Once the set attribute is present, Set always gets a value: unparsable text such
                // as "a" becomes 0. Only a missing attribute leaves Set null.
                if (attr != null)
                {
                    uint.TryParse(attr.InnerText, out uint lValue);
                    mSet = lValue;
                }
            }

            /// <summary>
            /// InputSemanticOption
            /// </summary>
            public enum InputSemanticOption
            {
                /// <summary>
                /// BINORMAL
                /// </summary>
                BINOMIAL = 1,

                /// <summary>
                /// BINORMAL
                /// </summary>
                BINORMAL = 1,

                /// <summary>
                /// COLOR
                /// </summary>
                COLOR = 2,

                /// <summary>
                /// CONTINUITY
                /// </summary>
                CONTINUITY = 3,

                /// <summary>
                /// IMAGE
                /// </summary>
                IMAGE = 4,

                /// <summary>
                /// INPUT
                /// </summary>
                INPUT = 5,

                /// <summary>
                /// IN_TANGENT
                /// </summary>
                IN_TANGENT = 6,

                /// <summary>
                /// INTERPOLATION
                /// </summary>
                INTERPOLATION = 7,

                /// <summary>
                /// INV_BIND_MATRIX
                /// </summary>
                INV_BIND_MATRIX = 8,

                /// <summary>
                /// JOINT
                /// </summary>
                JOINT = 9,

                /// <summary>
                /// LINEAR_STEPS
                /// </summary>
                LINEAR_STEPS = 10,

                /// <summary>
                /// MORPH_TARGET
                /// </summary>
                MORPH_TARGET = 11,

                /// <summary>
                /// MORPH_WEIGHT
                /// </summary>
                MORPH_WEIGHT = 12,

                /// <summary>
                /// NORMAL
                /// </summary>
                NORMAL = 13,

                /// <summary>
                /// OUTPUT
                /// </summary>
                OUTPUT = 14,

                /// <summary>
                /// OUT_TANGENT
                /// </summary>
                OUT_TANGENT = 15,

                /// <summary>
                /// POSITION
                /// </summary>
                POSITION = 16,

                /// <summary>
                /// TANGENT
                /// </summary>
                TANGENT = 17,

                /// <summary>
                /// TEXBINORMAL
                /// </summary>
                TEXBINORMAL = 18,

                /// <summary>
                /// TEXCOORD
                /// </summary>
                TEXCOORD = 19,

                /// <summary>
                /// TEXTANGENT
                /// </summary>
                TEXTANGENT = 20,

                /// <summary>
                /// UV
                /// </summary>
                UV = 21,

                /// <summary>
                /// VERTEX
                /// </summary>
                VERTEX = 0,

                /// <summary>
                /// WEIGHT
                /// </summary>
                WEIGHT = 22,
            }
        }

        #endregion

        #region COLLADATriangles

        /// <summary>
        /// COLLADA triangles
        /// </summary>
        [DebuggerDisplay("COLLADATriangles, Count={Count}, Material={mMaterial}")]
        public class COLLADATriangles
        {
            internal const string cElementName = "triangles";
            private const string cAttrName = "name";
            private const string cAttrCount = "count";
            private const string cAttrMaterial = "material";
            private const string cNodeP = "p";

            private readonly XmlNode mElement;
            private readonly string mName;
            private readonly uint mCount;
            private readonly string mMaterial;
            private readonly ReadOnlyCollection<COLLADAInput> mInputList;
            /// <summary>
            /// Filled lazily by PArray; it stays null for as long as the element has no p child.
            /// </summary>
            private uint[] mPArray;

            /// <summary>
            /// Name (optional)
            /// </summary>
            public string Name => mName;

            /// <summary>
            /// Count of triangles in this set
            /// </summary>
            public uint Count => mCount;

            /// <summary>
            /// Material
            /// </summary>
            public string Material => mMaterial;

            /// <summary>
            /// InputList
            /// </summary>
            public ReadOnlyCollection<COLLADAInput> InputList => mInputList;

            /// <summary>
            /// PArray
            /// </summary>
            public uint[] PArray
            {
                get
                {
                    // Parsing happens on the first read only. If COLLADAP.Parse throws, the field
                    // stays null and the next read tries again.
                    if (mPArray == null)
                    {
                        //COLLADA p node
                        XmlNode pNode = mElement[cNodeP];
                        if (pNode != null)
                        {
                            mPArray = COLLADAP.Parse(pNode);
                        }
                    }

                    return mPArray;
                }
            }

            /// <summary>
            /// Reads name, count and material once, then builds the input list, putting the
            /// expanded inputs of the vertices element in place of each VERTEX input.
            /// </summary>
            internal COLLADATriangles(XmlNode ThisElement)
            {
                if (ThisElement.Name != cElementName)
                {
                    throw new ArgumentException("Wrong node; supplied: \"" + ThisElement.Name + "\" while expecting: \"" + cElementName + "\".");
                }

                mElement = ThisElement;

                //name (optional)
                XmlNode attr = mElement.Attributes[cAttrName];
                if (attr != null)
                {
                    mName = attr.InnerText;
                }

                //count (required)
                attr = mElement.Attributes[cAttrCount];
                if (attr != null)
                {
                    // Count is taken as written and is not compared with the length of PArray; a
                    // missing or unparsable count gives 0.
                    uint.TryParse(attr.InnerText, out mCount);
                }

                //material (optional)
                attr = mElement.Attributes[cAttrMaterial];
                if (attr != null)
                {
                    mMaterial = attr.InnerText;
                }

                //inputs
                List <COLLADAInput> lInputList = new List <COLLADAInput> ();
                // Inputs are visited in document order, so InputList keeps that order apart from
                // the expansion below.
                XmlNodeList iList = COLLADAReader.GetNodes(mElement, COLLADAInput.cElementName);
                if (iList != null)
                {
                    for (int x = 0; x < iList.Count; x++)
                    {
                        COLLADAInput lInput = new COLLADAInput (iList [x]);

                        //check access to external vertices
                        if (lInput.Semantic == COLLADAInput.InputSemanticOption.VERTEX)
                        {
                            // Example: source "#mesh-verts" gives id "mesh-verts". The path
                            // becomes ../{0}vertices[@id='mesh-verts']/{0}input, which selects the
                            // input children of the vertices element with that id under the same
                            // mesh.
                            string id = lInput.Source.TrimStart('#');
                            string xPath = "../{0}vertices[@" + cAttrId + "='" + id + "']/{0}" + COLLADAInput.cElementName;
                            XmlNodeList vlist = COLLADAReader.SelectNodes(mElement, xPath);
                            // Each vertices input, such as POSITION, takes the VERTEX input's
                            // offset so it reads the same column of p. With VERTEX at offset 0 and
                            // NORMAL at offset 1, POSITION reads slots 0, 2, 4 and NORMAL reads
                            // slots 1, 3, 5. When no vertices element matches, the VERTEX input
                            // adds nothing to the list.
                            for (int y = 0; y < vlist.Count; y++)
                            {
                                COLLADAInput lV = new COLLADAInput(vlist[y]);
                                lV.Offset = lInput.Offset;
                                lInputList.Add (lV);
                            }
                        }
                        else
                        {
                            lInputList.Add (lInput);
                        }
                    }
                }
                // Read-only so callers cannot change the inputs; GetInput searches this same list.
                mInputList = lInputList.AsReadOnly ();
            }

            /// <summary>
            /// Get input for a semantic
            /// </summary>
            /// <param name="Semantic"></param>
            /// <returns></returns>
            public COLLADAInput GetInput(COLLADAInput.InputSemanticOption Semantic)
            {
				// SingleOrDefault returns null when no input has the semantic. It throws
				// InvalidOperationException when more than one does, for example two TEXCOORD
				// inputs with different sets.
				return mInputList.SingleOrDefault(Input => Input.Semantic == Semantic);
			}
        }

        #endregion

        /// <summary>
        /// COLLADA p vector
        /// </summary>
        internal static class COLLADAP
        {
            /// <summary>
            /// Element name
            /// </summary>
            internal const string cElementName = "p";

            /// <summary>
            /// Parses the p vector into an array
            /// </summary>
            /// <param name="PNode"></param>
            /// <returns></returns>
            public static uint[] Parse (XmlNode PNode)
            {
                // The element must be named p; any other node is rejected before its text is read.
                if (PNode.Name != cElementName)
                {
                    throw new ArgumentException ("Wrong node; supplied: \"" + PNode.Name + "\" while expecting: \"" + cElementName + "\".");
                }

                string pText = PNode.InnerText;
                // Splitting on spaces, tabs and line breaks with empty entries removed means "0
                // 1\n  2" gives [0, 1, 2], and empty text gives an empty array.
                string[] split = pText.Split(new char[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
                int length = split.Length;
                uint[] ret = new uint[length];
                for (int x = 0; x < length; x++)
                {
                    pText = split[x];
                    // Negative numbers, decimals and values above uint.MaxValue all fail here, for
                    // example "-1" or "1.5", and the whole parse throws.
                    if (!uint.TryParse (pText, out uint value))
                    {
                        throw new ArgumentException ("Error in node \"" + cElementName + "\"; supplied: \"" + pText + "\" while expecting an unsigned integer.");
                    }

                    ret [x] = value;
                }
                return ret;
            }
        }

        #endregion

        private readonly XmlNode mElement;
        private ReadOnlyCollection<COLLADASource> mSourceList;
        /// <summary>
        /// Filled together with mSourceList by PerformLazyLoad. SourceList, SourceDict and
        /// GetSource all trigger the same single load.
        /// </summary>
        private Dictionary<string, COLLADASource> mSourceDict;
        private ReadOnlyCollection<COLLADATriangles> mTrianglesList;

        /// <summary>
        /// SourceList
        /// </summary>
        public ReadOnlyCollection<COLLADASource> SourceList
        {
            get
            {
                PerformLazyLoad ();
                return mSourceList;
            }
        }

        internal Dictionary<string, COLLADASource> SourceDict
        {
            get
            {
                PerformLazyLoad ();
                return mSourceDict;
            }
        }

        /// <summary>
        /// TrianglesList
        /// </summary>
        public ReadOnlyCollection<COLLADATriangles> TrianglesList
        {
            get
            {
                // Built once and cached. A mesh without triangles yields an empty list, not null.
                if (mTrianglesList == null)
                {
                    List<COLLADATriangles> list = new List<COLLADATriangles>();
                    XmlNodeList nodes = COLLADAReader.GetNodes(mElement, COLLADATriangles.cElementName);
                    if (nodes != null)
                    {
                        for (int x = 0; x < nodes.Count; x++)
                        {
                            COLLADATriangles triangles = new COLLADATriangles(nodes[x]);
                            list.Add(triangles);
                        }
                    }
                    mTrianglesList = list.AsReadOnly();
                }

                return mTrianglesList;
            }
        }

        /// <summary>
        /// Only checks the element name and stores the node; no sources or triangles are read until
        /// a property asks for them.
        /// </summary>
        internal COLLADAMesh(XmlNode ThisElement)
        {
            if (ThisElement.Name != cElementName)
            {
                throw new ArgumentException("Wrong node; supplied: \"" + ThisElement.Name + "\" while expecting: \"" + cElementName + "\".");
            }

            mElement = ThisElement;
        }

        /// <summary>
        /// Returns the source with a specific id
        /// </summary>
        /// <param name="Id"></param>
        /// <returns></returns>
        public COLLADASource GetSource(string Id)
        {
            // Goes through SourceDict, so the first call loads every source of the mesh. It
            // returns null for an unknown Id.
            Id = COLLADAReader.RemoveLocalReferencePrefix(Id);
            SourceDict.TryGetValue(Id, out COLLADASource ret);
            return ret;
        }

        private void PerformLazyLoad()
        {
            // mSourceList is assigned only after every source has been created, so an exception
            // leaves it null, and the next access rebuilds both collections from scratch.
            if (mSourceList == null)
            {
                mSourceDict = new Dictionary<string, COLLADASource>();
                List<COLLADASource> list = new List<COLLADASource>();
                XmlNodeList nodes = COLLADAReader.GetNodes(mElement, COLLADASource.cElementName);
                if (nodes != null)
                {
                    for (int x = 0; x < nodes.Count; x++)
                    {
                        COLLADASource source = COLLADASource.Create(nodes[x]);
                        // Create returns null for any source it cannot accept. The whole load then
                        // fails with the source's id attribute, or with "<unidentified>" when the
                        // element has none.
                        if (source == null)
                        {
                            XmlNode idNode = nodes[x].Attributes[cAttrId];
                            string id = "<unidentified>";
                            if (idNode != null)
                            {
                                id = idNode.InnerText;
                            }
                            throw new Exception("Unsupported data in \"" + COLLADASource.cElementName + "\" node with ID \"" + id + "\".");
                        }
                        list.Add(source);
                        // Keyed by the Id from COLLADABase; two sources with the same id make Add
                        // throw and abort the load.
                        mSourceDict.Add(source.Id, source);
                    }
                }
                mSourceList = list.AsReadOnly();
            }
        }
    }
}
