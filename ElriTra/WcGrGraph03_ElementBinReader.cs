using System;
using System.IO;

using DorviNo;

namespace ElriTra
{
    //
    // Basis class voor de elementen (nodes / sentinels / clusters) die we gaan lezen
    internal class WcGrGraphBinFileElement
    {
        internal const int INVALID_DEELGRAPH_ID = -1;
        internal const int INVALID_GRAPH_ELEMENT_ID = -1;

        internal Int32 GraphElementId;
        internal bool IsRoot;
        internal bool IsLeaf;
        internal WcGrGraphElement.eWcGrElementMark ElementMark;
        internal int DeelGraphId;  // In relatie tot het binfile object
        internal Int32 TopSortNr;
        internal Int32 TopSort2RootElmId;
        internal Int32 TopSort2LeafElmId;

        internal Int32[] OuderEdges;
        internal Int32[] KindEdges;

        internal WcGrGraphBinFileElement(BinaryReader BinR)
        {
            // The base fields are read before any subclass field, so derived readers continue at
            // the right stream position.
            GraphElementId = BinR.ReadInt32();
            IsRoot = BinR.ReadBoolean();
            IsLeaf = BinR.ReadBoolean();

            // Stored as 16 bits, unlike the 8-bit marks on edges.
            ElementMark = (WcGrGraphElement.eWcGrElementMark)BinR.ReadInt16();
            DeelGraphId = BinR.ReadInt32();
            TopSortNr = BinR.ReadInt32();
            TopSort2RootElmId = BinR.ReadInt32();
            TopSort2LeafElmId = BinR.ReadInt32();

            OuderEdges = BinReadIntRow(BinR);
            KindEdges = BinReadIntRow(BinR);
        }

        /// <summary>
        /// Length 0 yields null, not an empty array, so callers must handle null for OuderEdges,
        /// KindEdges, BevatNodes and InterneEdges.
        /// </summary>
        internal static Int32[] BinReadIntRow(BinaryReader BinR)
        {
            Int32[] IntRow = null;
            Int32 IntRowLen = BinR.ReadInt32();
            if (IntRowLen != 0)
            {
                IntRow = new Int32[IntRowLen];
                for (int IntRowIndex = 0; IntRowIndex < IntRow.Length; IntRowIndex++)
                    IntRow[IntRowIndex] = BinR.ReadInt32();
            }
            return IntRow;
        }
    }

    //
    // Geen SentinelNodes aanwezig in een materialized DeelGraf (door de evaluator)
    internal class WcGrGraphBinFileSentinelNode : WcGrGraphBinFileElement
    {
        internal WcGrGraphBinFileSentinelNode(BinaryReader BinR) : base(BinR)
        {
        }
    }

    //
    // Nodes kunnen warmecache hebben en berekend zijn; hun ZitInCluster heeft als waarde EvalIndicatorVals.WARM
    internal class WcGrGraphBinFileCluster : WcGrGraphBinFileElement
    {
        internal readonly Int32 GraphClusterId;
        internal bool IsSimpeleRing;               // Deze ring heeft 1 entry, 1 exit, en er kunnen geen ontginningen inzitten.
        internal string ClusterIdHeadStr;   // Zoals ze in het model worden herkend.
        internal Int32[] BevatNodes;        // De Node Id's (de PK's uit de database) die in dit cluster zitten
        internal Int32[] InterneEdges;      // Edges zonder Input kunnen 'dit cluster' niet verlaten

        internal WcGrGraphBinFileCluster(BinaryReader BinR) : base(BinR)
	    {
            GraphClusterId = BinR.ReadInt32();
            IsSimpeleRing = BinR.ReadBoolean();
            ClusterIdHeadStr = WcGrGraphBinFileTools.ReadStringOfNull(BinR);
            BevatNodes = BinReadIntRow(BinR);
            InterneEdges = BinReadIntRow(BinR);
	    }
	}

    //
    // Nodes kunnen warmecache hebben en berekend zijn; hun ZitInCluster heeft als waarde EvalIndicatorVals.WARM
    // Nodes checken de warmecache bij SollKcType == MaxEssentieleKeuzes

    internal class WcGrGraphBinFileNode : WcGrGraphBinFileElement
    {
        /// <summary>
        /// A length of -1 marks a null row, so length 0 gives an empty array, not null.
        /// </summary>
        internal const int NULL_BYTE_ROW = -1;
        /// <summary>
        /// A different marker, -2, is used for the outer length of a 2D row.
        /// </summary>
        internal const int NULL_BYTE_ROW2D = -2;  // # van byte-arrays
        internal const UInt64 NULL_WARMCACHEB_SOLLKC2SIZE = UInt64.MaxValue;

        internal Int32 ZitInCluster;
        internal UInt16 IndexInCluster;
        internal UInt32 MogelijkeWaardenTotaal;
        internal WcGrGraphNodeExtensie.eWcGrApplicatieNodeType ApplicatieNodeType;
        internal string NodeIdHeadStr;
        internal WcGrGraphBinFileApplicatieNode ApplicatieNodeData;
        internal iWcGrApplicatieNode ApplicNode;
        internal WcGrGraphNode.eWcGrEvalNodeCacheType EvalNodeCacheType;
        internal string CachingInfoStr;    // Voor informatie schrijven bij krijgt WarmCaching; tbv nodes wssch een class maken tbv de caching info
        /// <summary>
        /// A maximum value here, NULL_WARMCACHEB_SOLLKC2SIZE, stands for no size.
        /// </summary>
        internal UInt64 SollKc2Size;           // Laat not-in-warmecache open door dit op WcGrCellEval.WarmCache2Size_Bits te zetten.
        internal byte[] AantalGroepenRow;      // Row met byte-breedte (elem 0 = # InputNodeId's, gevolgd door grp-bit-breedtes)
        internal byte[][] InputGroepenInfo;    // Actuele input van een node hoort zich te committen op dit AantalGroepenRow
        internal byte[] EvalNodeKoudCache;     // Ons eerste datamodel accepteert dit (zeker bij krappe SetEvaluates)

        /// <summary>
        /// The order is fixed by the file. ApplicatieNodeType must be read before the application
        /// data, because it selects which reader parses the next bytes.
        /// </summary>
        internal WcGrGraphBinFileNode(BinaryReader BinR)
            : base(BinR)
        {
            ZitInCluster = BinR.ReadInt32();
            IndexInCluster = BinR.ReadUInt16();
            MogelijkeWaardenTotaal = BinR.ReadUInt32();
            ApplicatieNodeType = (WcGrGraphNodeExtensie.eWcGrApplicatieNodeType)BinR.ReadByte();
            NodeIdHeadStr = WcGrGraphBinFileTools.ReadStringOfNull(BinR);
            ApplicatieNodeData = BinReadApplicNodeData(ApplicatieNodeType, BinR);
            EvalNodeCacheType = (WcGrGraphNode.eWcGrEvalNodeCacheType)BinR.ReadByte();
            CachingInfoStr = WcGrGraphBinFileTools.ReadStringOfNull(BinR);
            SollKc2Size = BinR.ReadUInt64();
            AantalGroepenRow = BinReadByteRow(BinR);
            InputGroepenInfo = BinReadByteRow2D(BinR);
            EvalNodeKoudCache = BinReadByteRow(BinR);
        }

        // Inlezen ByteRow's
        internal static byte[] BinReadByteRow(BinaryReader BinR)
        {
            byte[] ByteRow = null;
            Int32 ByteRowLen = BinR.ReadInt32();
            // Any negative length other than -1 makes the array allocation throw.
            if (ByteRowLen != NULL_BYTE_ROW)
            {
                ByteRow = new byte[ByteRowLen];
                for (int ByteRowIndex = 0; ByteRowIndex < ByteRow.Length; ByteRowIndex++)
                    ByteRow[ByteRowIndex] = BinR.ReadByte();
            }
            return ByteRow;
        }

        // Inlezen ByteRow2D's
        internal static byte[][] BinReadByteRow2D(BinaryReader BinR)
        {
            byte[][] ByteRow2D = null;
            Int32 ByteRow2DLen = BinR.ReadInt32();
            if (ByteRow2DLen != NULL_BYTE_ROW2D)
            {
                // Each inner row has its own length prefix and may be null on its own.
                ByteRow2D = new byte[ByteRow2DLen][];
                for (int ByteRowIndex = 0; ByteRowIndex < ByteRow2D.Length; ByteRowIndex++)
                    ByteRow2D[ByteRowIndex] = BinReadByteRow(BinR);
            }
            return ByteRow2D;
        }

        //
        private static WcGrGraphBinFileApplicatieNode BinReadApplicNodeData(WcGrGraphNodeExtensie.eWcGrApplicatieNodeType ApplicatieNodeType, BinaryReader BinR)
        {
            WcGrGraphBinFileApplicatieNode ApplicatieNodeData = null;
            switch (ApplicatieNodeType)
            {
                case WcGrGraphNodeExtensie.eWcGrApplicatieNodeType.KN:
                    ApplicatieNodeData = new WcGrGraphBinFileKeuzeNode(BinR);
                    break;
                case WcGrGraphNodeExtensie.eWcGrApplicatieNodeType.SN:
                    ApplicatieNodeData = new WcGrGraphBinFileSetNode(BinR);
                    break;
                default:
                    // An unknown node type leaves the data null and consumes no bytes, so every
                    // read after this point is out of step.
                    DhDbLog.LogAssert(false, "WG_GBC_N_BINRDAND_NODETP");
                    break;
            }
            return ApplicatieNodeData;
        }

        internal class WcGrGraphBinFileApplicatieNode
        {
            internal Int32 ApplicatieNodeId;
            internal string ApplicatieNodeTag;       // Undecorated Applicatie informatie; type bepaalt hoe deze moet worden uitgewerkt
            internal WcGrGraphBinFileApplicatieNode(BinaryReader BinR)
            {
                ApplicatieNodeId = BinR.ReadInt32();
                ApplicatieNodeTag = WcGrGraphBinFileTools.ReadStringOfNull(BinR);
            }
        }

        internal class WcGrGraphBinFileKeuzeNode : WcGrGraphBinFileApplicatieNode
        {
            internal byte AantalKeuzes;
            internal bool MogelijkeKeuzesIsTypologieAfhankelijk;

            internal WcGrGraphBinFileKeuzeNode(BinaryReader BinR)
                : base(BinR)
            {
                AantalKeuzes = BinR.ReadByte();
                MogelijkeKeuzesIsTypologieAfhankelijk = BinR.ReadBoolean();
            }
        }

        internal class WcGrGraphBinFileSetNode : WcGrGraphBinFileApplicatieNode
        {
            internal byte AantalSets;
            internal byte AantalKeuzes;
            internal bool MogelijkeSetsIsTypologieAfhankelijk;

            internal WcGrGraphBinFileSetNode(BinaryReader BinR)
                : base(BinR)
            {
                AantalSets = BinR.ReadByte();
                AantalKeuzes = BinR.ReadByte();
                MogelijkeSetsIsTypologieAfhankelijk = BinR.ReadBoolean();
            }
        }
    }

    //
    // Niet-ranges en warmecaches worden bekendgemaakt zodat bij eerstvolgende recalc deze gebruikt kunnen indien appropriate
    internal class WcGrGraphBinFileDeelGraph
    {
        internal Int32 DeelGraphId;
        internal Int32 ElmMetMaxTopSortNrId;
        internal Int32 ElmMetMinTopSortNrId;

        internal WcGrGraphBinFileDeelGraph(BinaryReader BinR)
        {
            DeelGraphId = BinR.ReadInt32();
            ElmMetMaxTopSortNrId = BinR.ReadInt32();
            ElmMetMinTopSortNrId = BinR.ReadInt32();
        }
    }
}
